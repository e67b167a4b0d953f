/*
 * Edits the event with code 608 as a column of checkboxes, one per label built in Window_Loaded.
 * Each box is stored as "=" when checked and "false" otherwise. The dialog starts from nine "="
 * defaults or from data.copy(), and cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// 主界面显示的项目（事件 608）
    /// </summary>
    public partial class TEMainUI : WToolsBase
    {
        /// <summary>
        /// 事件 608：九个开关，"=" 显示，"false" 不显示（顺序同 DEvent.ToString 的名字表）。取消后为 null。
        /// </summary>
        public DEvent data;
        public TEMainUI(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 608;
                this.data.args = new string[] { "=", "=", "=", "=", "=", "=", "=", "=", "=" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string[] ss = { RF.T("睡眠"), RF.T("睡眠"), RF.T("睡眠"), RF.T("睡眠"), RF.T("动画"), RF.T("防盗"), RF.T("医药品"), RF.T("饮料"), RF.T("医药品") };
            for (int i = 0; i < ss.Length; i++)
            {
                // Boxes beyond the stored args load unchecked, e.g. a saved event with only 5 args
                // leaves boxes 6 to 9 unchecked; any value other than "=" also loads unchecked.
                // Each label shows its 1-based position, so index 0 appears as "1. ...".
                pl.Children.Add(new CheckBox() { Content = (i + 1) + ". " + ss[i], IsChecked = i < data.args.Length && data.args[i] == "=", Margin = new Thickness(0, 2, 0, 2) });
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // args is rebuilt with one entry per child of pl, so after OK its length matches the
            // number of boxes, whatever length it had before.
            data.args = new string[pl.Children.Count];
            for (int i = 0; i < data.args.Length; i++)
            {
                data.args[i] = (pl.Children[i] as CheckBox).IsChecked == true ? "=" : "false";
            }
            DialogResult = true;
        }
    }
}
