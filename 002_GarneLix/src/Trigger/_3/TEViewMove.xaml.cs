/*
 * Edits a camera-move event (code 309) holding a target X, a target Y and a duration in frames,
 * with a default of (0, 0) over 20 frames. Window_Loaded parses the three args into the boxes,
 * okBtn_Click writes them back in place, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEViewMove.xaml 的交互逻辑
    /// </summary>
    public partial class TEViewMove : WToolsBase
    {
        public DEvent data;
        public TEViewMove(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 309;
                //0,1-镜头位置 X Y 2-时间(帧)
                this.data.args = new string[] { "0", "0", "20" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // int.Parse throws on non-integer text, so a loaded event needs three numeric args.
            xNum.Value = int.Parse(data.args[0]);
            yNum.Value = int.Parse(data.args[1]);
            time.Value = int.Parse(data.args[2]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = (int)xNum.Value + "";
            data.args[1] = (int)yNum.Value + "";
            data.args[2] = (int)time.Value + "";
            DialogResult = true;
        }
    }
}
