/*
 * Edits event code 304, which holds only a duration in frames (default 20). The value round-trips
 * through num, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEOutColor.xaml 的交互逻辑
    /// </summary>
    public partial class TEOutColor : WToolsBase
    {
        public DEvent data;
        public TEOutColor(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 304;
                //0-时间(帧)
                this.data.args = new string[] { "20" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // int.Parse throws if args[0] is not an integer.
            num.Value = int.Parse(data.args[0]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The cast to int drops any fraction before the value is stored as text.
            data.args[0] = (int)num.Value + "";
            DialogResult = true;
        }
    }
}
