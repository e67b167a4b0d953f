/*
 * Edits the event with code 602, storing the position of the chosen entry in a fixed list of four
 * labels as args[0]. A new event defaults to "0"; otherwise data.copy() is edited. Cancel sets
 * data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// 打开系统界面（事件 602）
    /// </summary>
    public partial class TEUI : WToolsBase
    {
        /// <summary>
        /// 事件 602：args[0] = 界面序号 0..3。取消后为 null。
        /// </summary>
        public DEvent data;
        public TEUI(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 602;
                this.data.args = new string[] { "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string[] ss = { RF.T("战斗"), RF.T("BOSS战斗"), RF.T("归类战斗"), RF.T("枯木死战") };
            foreach (string s in ss)
            {
                comb.Items.Add(s);
            }
            // args[0] is used directly as the index, so the label order fixes what each stored
            // number means, e.g. "1" selects the second label.
            comb.SelectedIndex = int.Parse(data.args[0]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, SelectedIndex is -1, which is stored as "-1".
            data.args[0] = comb.SelectedIndex + "";
            DialogResult = true;
        }
    }
}
