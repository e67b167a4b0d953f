/*
 * Edits a code-313 event with three number boxes; Window_Loaded fills them from args, and
 * okBtn_Click replaces args with the three values and closes with a true result.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// 对话框震动（AVG，事件 313）：args[0] 强度，args[1] 速度，args[2] 帧数
    /// </summary>
    public partial class TATalkShock : WToolsBase
    {
        public DEvent data;
        public TATalkShock(DEvent data = null)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 313;
                this.data.args = new string[] { "5", "5", "30" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // decimal.Parse uses the current culture here and throws on text that is not a number.
            power.Value = decimal.Parse(data.args[0]);
            speed.Value = decimal.Parse(data.args[1]);
            frames.Value = decimal.Parse(data.args[2]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The int casts drop fractions, so 5.7 is stored as "5".
            data.args = new string[] { (int)power.Value + "", (int)speed.Value + "", (int)frames.Value + "" };
            DialogResult = true;
        }
    }
}
