/*
 * Offers three choices; each button stores its index 0, 1 or 2 in SelectIndex and closes with a
 * true result.
 */
using GarneLix.window;
using System.Windows;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// WTextInSelect.xaml 的交互逻辑
    /// </summary>
    public partial class WTextInSelect : WToolsBase
    {
        /// <summary>
        /// Stays -1 if the window closes without a choice button being pressed.
        /// </summary>
        public int SelectIndex;

        public WTextInSelect()
        {
            InitializeComponent();
            SelectIndex = -1;
        }

        private void in1_Click(object sender, RoutedEventArgs e)
        {
            SelectIndex = 0;
            DialogResult = true;
        }

        private void in2_Click(object sender, RoutedEventArgs e)
        {
            SelectIndex = 1;
            DialogResult = true;
        }

        private void in3_Click(object sender, RoutedEventArgs e)
        {
            SelectIndex = 2;
            DialogResult = true;
        }
    }
}
