/*
 * Edits a code-707 event with two number boxes and a text box; Window_Loaded fills them from args,
 * and okBtn_Click writes them back in place before closing with a true result.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 界面控件文字（事件 707）
    /// </summary>
    public partial class TUText : WToolsBase
    {
        /// <summary>
        /// 事件 707：args[0] = 控件编号，args[1] = 字号，args[2] = 文字。取消后为 null。
        /// </summary>
        public DEvent data;
        public TUText(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 707;
                this.data.args = new string[] { "0", "18", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            id.Value = int.Parse(data.args[0]);
            // int.Parse throws on a stored size such as "18.5".
            size.Value = int.Parse(data.args[1]);
            text.Text = data.args[2];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The int cast drops any fraction, so 12.9 becomes "12"; a value past the int range
            // throws OverflowException.
            data.args[0] = (int)id.Value + "";
            data.args[1] = (int)size.Value + "";
            // The text is stored exactly as typed, without trimming.
            data.args[2] = text.Text;
            DialogResult = true;
        }
    }
}
