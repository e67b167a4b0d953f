/*
 * Edits event code 411, which holds a number and three flags. Window_Loaded reads args into num
 * and f1 to f3, okBtn_Click writes them back at the same indices, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEBlock.xaml 的交互逻辑
    /// </summary>
    public partial class TEBlock : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TEBlock(DMapBase map, DEvent data)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 411;
                //0-编号 1,2,3-"false" 显示"将窗口" "窗口的" "插画"
                this.data.args = new string[] { "0", "true", "true", "true" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            num.Value = int.Parse(data.args[0]);
            // Each box is checked only when its arg is exactly "false"; any other text, including
            // the default "true", leaves it unchecked.
            f1.IsChecked = data.args[1] == "false";
            f2.IsChecked = data.args[2] == "false";
            f3.IsChecked = data.args[3] == "false";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = (int)num.Value + "";
            // Checked boxes write "false" and unchecked ones write "true", so a round trip keeps
            // the flags but turns any other text into "true".
            data.args[1] = f1.IsChecked == true ? "false" : "true";
            data.args[2] = f2.IsChecked == true ? "false" : "true";
            data.args[3] = f3.IsChecked == true ? "false" : "true";
            DialogResult = true;
        }
    }
}
