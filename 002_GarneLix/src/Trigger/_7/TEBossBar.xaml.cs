/*
 * Builds a new event with code 413 whose only arg is an enemy id chosen from the list that
 * TEEnemy.enemyForCtrl fills. It always starts from the default "0" rather than from an existing
 * event. OK stores the selected item's Tag as text or keeps "0" when nothing is selected, and
 * cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// BOSS 血条（事件 413）
    /// </summary>
    public partial class TEBossBar : WToolsBase
    {
        /// <summary>
        /// 事件 413：args[0] = 敌人编号。取消后为 null。
        /// </summary>
        public DEvent data;
        DMapBase map;
        public TEBossBar(DMapBase map)
        {
            InitializeComponent();
            this.map = map;
            this.data = new DEvent();
            this.data.code = 413;
            this.data.args = new string[] { "0" };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TEEnemy.enemyForCtrl(comb, data.args[0]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (comb.SelectedItem != null)
            {
                data.args[0] = (comb.SelectedItem as ComboBoxItem).Tag + "";
            }
            DialogResult = true;
        }
    }
}
