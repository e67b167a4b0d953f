/*
 * Builds a new event with code 412 that holds an enemy id and two switches saved as "true" or
 * "false"; it always starts from defaults. It also hosts enemyForCtrl, the shared helper that
 * fills a combo box with the enemies of RV.NowSetting, which TEAddEnemy and TEBossBar also call.
 * Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 敌人（事件 412）
    /// </summary>
    public partial class TEEnemy : WToolsBase
    {
        /// <summary>
        /// 事件 412：args[0] = 敌人编号，args[1] / args[2] = 两个开关（"true" / "false"）。取消后为 null。
        /// </summary>
        public DEvent data;
        DMapBase map;
        public TEEnemy(DMapBase map)
        {
            InitializeComponent();
            this.map = map;
            this.data = new DEvent();
            this.data.code = 412;
            this.data.args = new string[] { "0", "false", "false" };
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            enemyForCtrl(comb, data.args[0]);
            // The two captions are set here through RF.T, so they show whatever text RF.T returns
            // for these keys.
            c1.Content = RF.T("以我的攻击速度");
            c2.Content = RF.T("添加NIS模式");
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
            // Only an explicit true check counts; an unchecked or indeterminate box stores
            // "false".
            data.args[1] = c1.IsChecked == true ? "true" : "false";
            data.args[2] = c2.IsChecked == true ? "true" : "false";
            DialogResult = true;
        }

        /// <summary>
        /// 数据库的敌人，Tag 为编号；编号为 id 的一项选中
        /// </summary>
        public static void enemyForCtrl(ComboBox cb, string id)
        {
            // Existing items are cleared first, so the box holds only the current enemies. Each
            // Tag keeps en.id in its own type while the Content shows "id:name". The item whose id
            // text equals the id argument is selected, e.g. "5" selects the item shown as "5:"
            // plus the name.
            cb.Items.Clear();
            foreach (DSEnemy en in RV.NowSetting.enemys)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = en.id + ":" + en.name;
                cbi.Tag = en.id;
                cb.Items.Add(cbi);
                cbi.IsSelected = en.id + "" == id;
            }
        }
    }
}
