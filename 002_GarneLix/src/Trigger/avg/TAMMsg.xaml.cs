/*
 * Edits a message event (default code 110) whose argument array carries name, text, speed index,
 * box position and a display flag in slots 0–5. Slots 3 and 4 encode the position in one of two
 * ways. A preset keeps the same keyword in both slots, while custom coordinates store the x and y
 * numbers. init decodes the arguments into radio buttons and number boxes, c_Checked enables the
 * matching panel, and okBtn_Click encodes them again. Cancel sets data to null.
 */
using GarneLix;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger.avg;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TAMMsg.xaml 的交互逻辑
    /// </summary>
    public partial class TAMMsg : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TAMMsg(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 110;
                this.data.args = new string[] { //0-名字 1-内容 2-速度 3,4-框框位置 5-是否cg显示（false表示使用集视图）
                    "", "",
                    "0", "false", "false", "true",
                    "<none>",
                    "<none>", "",
                "Top", "Top","false","false","false","false"};
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();
        }

        void init()
        {
            name.Text = data.args[0];
            main.Text = data.args[1];
            speed.SelectedIndex = int.Parse(data.args[2]);
            // args[3] chooses the mode: "Bottom", "Top" and "false" select preset mode with cpoint
            // index 0, 1 or 2, and any other text is parsed as x, with args[4] as y. The default
            // "false" therefore opens on preset index 2.
            if (data.args[3] == "Bottom")
            {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 0;
            }
            else if (data.args[3] == "Top")
            {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 1;
            }
            else if (data.args[3] == "false")
            {
                r1.IsChecked = true;
                cpoint.SelectedIndex = 2;
            }
            else
            {
                r2.IsChecked = true;
                xNum.Value = int.Parse(data.args[3]);
                yNum.Value = int.Parse(data.args[4]);
            }

            cc.IsChecked = data.args[5] == "true" ? true : false;
        }

        private void c_Checked(object sender, RoutedEventArgs e)
        {
            // r1 enables the preset list; any other radio button enables the coordinate panel mm
            // instead.
            var c = sender as RadioButton;
            if (c == r1)
            {
                cpoint.IsEnabled = true;
                mm.IsEnabled = false;
            }
            else
            {
                cpoint.IsEnabled = false;
                mm.IsEnabled = true;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = name.Text;
            data.args[1] = main.Text;
            data.args[2] = speed.SelectedIndex + "";
            if (r1.IsChecked == true)
            {
                // This order must match both the cpoint entries and the mapping in init, or a
                // saved preset will reload as a different one.
                string[] tp = new string[] { "Bottom", "Top", "false" };
                // Preset mode writes the keyword into both slots, so slot 4 holds "Top" rather
                // than a number.
                data.args[3] = data.args[4] = tp[cpoint.SelectedIndex];
            }
            else
            {
                data.args[3] = xNum.Value + "";
                data.args[4] = yNum.Value + "";
            }
            // Only slots 0–5 are written, so slots 6 onward keep whatever was loaded or defaulted.
            data.args[5] = cc.IsChecked.Value ? "true" : "false";
            DialogResult = true;
        }

    }
}
