/*
 * Edits a code-708 event by splitting its args into an id box and cond, a separate code-203 event
 * holding everything after args[0]. ifBtn_Click hands cond to TIf and refreshes the button
 * caption, and okBtn_Click joins the id and cond's args into a new args array.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 界面控件的条件（事件 708）
    /// </summary>
    public partial class TUIf : WToolsBase
    {
        /// <summary>
        /// 事件 708：args[0] = 控件编号，其后为条件分歧（事件 203）的参数（TIf 的写法）。取消后为 null。
        /// </summary>
        public DEvent data;
        /// <summary>
        /// Set in Window_Loaded; okBtn_Click and ifBtn_Click both read it, so both need the window
        /// to have loaded first.
        /// </summary>
        DEvent cond;
        public TUIf(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 708;
                this.data.args = new string[] { "0", "0", "False" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            id.Value = int.Parse(data.args[0]);
            cond = new DEvent();
            cond.code = 203;
            cond.args = new string[data.args.Length - 1];
            // For example, args {"3","0","False"} gives cond.args {"0","False"}.
            System.Array.Copy(data.args, 1, cond.args, 0, cond.args.Length);
            ifBtn.Content = TIf.DEvent2DIf(cond).getShowText();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[cond.args.Length + 1];
            data.args[0] = (int)id.Value + "";
            cond.args.CopyTo(data.args, 1);
            DialogResult = true;
        }

        private void ifBtn_Click(object sender, RoutedEventArgs e)
        {
            TIf win = new TIf(cond, null);
            win.Owner = this;
            // Only an accepted TIf result is written into cond; cancelling leaves cond and the
            // caption unchanged.
            if (win.ShowDialog() == true)
            {
                TIf.DIf2DEvent(win.data, cond);
                ifBtn.Content = TIf.DEvent2DIf(cond).getShowText();
            }
        }
    }
}
