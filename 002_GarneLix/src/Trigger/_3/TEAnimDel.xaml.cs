/*
 * Edits the event (code 312) that removes an animation by the number it was given when shown.
 * args[0] round-trips through the num box, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEAnimDel.xaml 的交互逻辑
    /// </summary>
    public partial class TEAnimDel : WToolsBase
    {
        public DEvent data;
        public TEAnimDel(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 312;
                //0-动画编号（显示动画时给的编号）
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
            // This writes into the existing array, so args must already have an entry at index 0.
            data.args[0] = (int)num.Value + "";
            DialogResult = true;
        }
    }
}
