/*
 * Edits a map move event with five args: the mode flag, map, x, y and direction. Load sets the two
 * radio buttons from the flag and parses the four numbers into number boxes. OK writes "false"
 * when the second radio button is checked and "=" otherwise, followed by the four values cut to
 * int. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// 场所移动（事件 207）：args[0] "=" 直接指定 / "false" 由变量指定（其后三项为变量编号），
    /// args[1] 地图，args[2] x，args[3] y，args[4] 方向
    /// </summary>
    public partial class TLMapMove : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLMapMove(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 207;
                this.data.args = new string[] { "=", "0", "0", "0", "0" };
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
            // decimal.Parse throws on text that is not a number, so a loaded event needs numeric
            // args 1 to 4.
            mapNum.Value = decimal.Parse(data.args[1]);
            xNum.Value = decimal.Parse(data.args[2]);
            yNum.Value = decimal.Parse(data.args[3]);
            dirNum.Value = decimal.Parse(data.args[4]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[] { r2.IsChecked == true ? "false" : "=", (int)mapNum.Value + "", (int)xNum.Value + "", (int)yNum.Value + "", (int)dirNum.Value + "" };
            DialogResult = true;
        }
    }
}
