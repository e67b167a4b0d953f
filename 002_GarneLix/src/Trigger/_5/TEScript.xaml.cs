/*
 * Edits the event with code 606, whose only arg is the script text shown in and read from the
 * script box. A new event starts with an empty string, and an existing one is edited through
 * data.copy(). Cancel sets data to null, so callers should read it only after a true result.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._5
{
    /// <summary>
    /// 执行脚本（事件 606）
    /// </summary>
    public partial class TEScript : WToolsBase
    {
        /// <summary>
        /// 事件 606：args[0] = 脚本代码。取消后为 null。
        /// </summary>
        public DEvent data;
        public TEScript(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 606;
                this.data.args = new string[] { "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            script.Text = data.args[0];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The script text is stored as typed; nothing here checks or runs it.
            data.args[0] = script.Text;
            DialogResult = true;
        }
    }
}
