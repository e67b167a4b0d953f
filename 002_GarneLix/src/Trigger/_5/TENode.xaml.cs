/*
 * Edits the event with code 600, whose only arg is free text read from and written back to the
 * node text box. A new event starts with an empty string, and an existing one is edited through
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
    /// 节点（事件 600）
    /// </summary>
    public partial class TENode : WToolsBase
    {
        /// <summary>
        /// 事件 600：args[0] = 节点名。取消后为 null。
        /// </summary>
        public DEvent data;
        public TENode(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 600;
                this.data.args = new string[] { "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            node.Text = data.args[0];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The text is stored exactly as typed, with no trimming and no check for empty input.
            data.args[0] = node.Text;
            DialogResult = true;
        }
    }
}
