/*
 * Edits a tip event that holds one string in args[0]. It works on a copy of the given event, or on
 * a new one with empty text, fills the box on load and on OK replaces args with the box text.
 * Cancel sets data to null, so the caller gets no event.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// 显示提示（事件 104）：args[0] 文本
    /// </summary>
    public partial class TMTip : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMTip(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 104;
                this.data.args = new string[] { "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            main.Text = data.args[0];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[] { main.Text };
            DialogResult = true;
        }
    }
}
