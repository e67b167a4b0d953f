/*
 * Edits the picture-removal event (code 308), whose single arg is the picture number (default 1).
 * The number round-trips through num, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEPicDel.xaml 的交互逻辑
    /// </summary>
    public partial class TEPicDel : WToolsBase
    {
        public DEvent data;
        public TEPicDel(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 308;
                //0-图片编号
                this.data.args = new string[] { "1" };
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
            // This writes in place, so the copied array must already hold index 0.
            data.args[0] = (int)num.Value + "";
            DialogResult = true;
        }
    }
}
