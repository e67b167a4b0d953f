/*
 * Shows a label and keeps an arbitrary object `obj`. Clicking its image raises `onClose` with that
 * object, so the owner can tell which item to remove.
 */
using System.Windows;
using System.Windows.Controls;

namespace garneLix._selviza
{
    /// <summary>
    /// OneCtrlPack1.xaml 的交互逻辑
    /// </summary>
    public partial class OneCtrlPack1 : UserControl
    {
        private string nowText;

        public object obj;

        public event ifdel onClose;

        public delegate void ifdel(object obj);

        public OneCtrlPack1(string label, object obj)
        {
            InitializeComponent();
            this.obj = obj;
            this.text.Text = label;
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // With no subscriber, a click does nothing.
            if (onClose != null)
            {
                onClose(this.obj);
            }
        }
    }
}
