/*
 * Builds a new event with code 414 that places an enemy at X, Y. Unlike most dialogs here, it
 * takes no existing event and always starts from defaults. The enemy list comes from
 * TEEnemy.enemyForCtrl. OK copies the chosen id, the two coordinates and the enemy's name from
 * RV.NowSetting into args. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 在地图上添加敌人（事件 414）
    /// </summary>
    public partial class TEAddEnemy : WToolsBase
    {
        /// <summary>
        /// 事件 414：args[0] = 敌人编号，args[1] = X，args[2] = Y，args[3] = 敌人名字。取消后为 null。
        /// </summary>
        public DEvent data;
        DMapBase map;
        public TEAddEnemy(DMapBase map)
        {
            InitializeComponent();
            this.map = map;
            this.data = new DEvent();
            this.data.code = 414;
            this.data.args = new string[] { "0", "0", "0", "" };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // args[0] is "0" here, so enemy 0 is preselected if the database has one.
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
                ComboBoxItem item = comb.SelectedItem as ComboBoxItem;
                data.args[0] = item.Tag + "";
                // The name is looked up by id at OK time and saved with the id in args[3]; with
                // nothing selected, both keep their defaults.
                data.args[3] = RV.NowSetting.FindEnemy((short)item.Tag).name;
            }
            // The coordinates are written even when no enemy is selected.
            data.args[1] = (int)x.Value + "";
            data.args[2] = (int)y.Value + "";
            DialogResult = true;
        }
    }
}
