/*
 * Edits a trigger move event with three args: the mode flag, x and y. Load checks the second radio
 * button only for "false" and the first for anything else, then parses x and y into number boxes.
 * OK writes "false" or "=" from the radio buttons, followed by the two values cut to int. Cancel
 * sets data to null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// 触发器移动（事件 210）：args[0] "=" 直接指定 / "false" 由变量指定（其后两项为变量编号），args[1] x，args[2] y
    /// </summary>
    public partial class TLTriggerMove : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLTriggerMove(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 210;
                this.data.args = new string[] { "=", "0", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            r1.IsChecked = data.args[0] != "false";
            r2.IsChecked = data.args[0] == "false";
            // decimal.Parse throws on text that is not a number, so a loaded event needs numeric x
            // and y.
            xNum.Value = decimal.Parse(data.args[1]);
            yNum.Value = decimal.Parse(data.args[2]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[] { r2.IsChecked == true ? "false" : "=", (int)xNum.Value + "", (int)yNum.Value + "" };
            DialogResult = true;
        }
    }
}
