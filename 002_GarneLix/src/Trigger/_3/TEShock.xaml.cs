/*
 * Edits a shake event (code 302): the target is the whole screen or a picture number, plus a
 * strength and a duration in frames. Window_Loaded selects r1 or r2 from args[0], okBtn_Click
 * writes the three indices back in place, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEShock.xaml 的交互逻辑
    /// </summary>
    public partial class TEShock : WToolsBase
    {
        public DEvent data;
        public TEShock(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 302;
                //0-震动对象（"=" 整个画面，否则图片编号） 1-强度 2-时间(帧)
                this.data.args = new string[] { "=", "5", "20" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // "=" means the whole screen. Any other value is parsed as a picture number and throws
            // if it is not an integer.
            if (data.args[0] == "=")
            {
                r1.IsChecked = true;
            }
            else
            {
                r2.IsChecked = true;
                pic.Value = int.Parse(data.args[0]);
            }
            power.Value = int.Parse(data.args[1]);
            time.Value = int.Parse(data.args[2]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // pic is read only when r2 is chosen; with r1, its value is discarded.
            data.args[0] = r1.IsChecked == true ? "=" : (int)pic.Value + "";
            data.args[1] = (int)power.Value + "";
            data.args[2] = (int)time.Value + "";
            DialogResult = true;
        }
    }
}
