/*
 * Edits a picture-move event (code 307) with twelve args: picture number, duration, a wait flag,
 * origin, a position given directly or by two numeric variables, scale X and Y, opacity, blend and
 * one more flag. Window_Loaded maps each index onto a control, and okBtn_Click writes the same
 * indices back into the copied array, so a loaded event needs all twelve. Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEPicMove.xaml 的交互逻辑
    /// </summary>
    public partial class TEPicMove : WToolsBase
    {
        public DEvent data;
        public TEPicMove(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 307;
                //0-图片编号 1-时间(帧) 2-"false" 显示"显示文档内容" 3-原点 "=" / "false"
                //4-坐标 "=" 直接 / "false" 变量 5,6-X Y（或变量id） 7,8-缩放 9-不透明度 10-合成方式 11-"false" 显示"大师"
                this.data.args = new string[] { "1", "20", "true", "=", "=", "0", "0", "100", "100", "255", "0", "true" };
            }
            else
            {
                this.data = data.copy();
            }
            // Both position pickers list only type-0 variables.
            vx.listType = 0;
            vy.listType = 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            num.Value = int.Parse(data.args[0]);
            time.Value = int.Parse(data.args[1]);
            wait.IsChecked = data.args[2] == "false";
            // Any args[3] other than "=" selects o2, and OK then stores "false" for it.
            o1.IsChecked = data.args[3] == "=";
            o2.IsChecked = data.args[3] != "=";
            // In variable mode, args[5] and args[6] are variable ids; otherwise they are
            // coordinates. Either way they are parsed as integers.
            if (data.args[4] == "false")
            {
                rPosValue.IsChecked = true;
                vx.init(RF.FindValue(int.Parse(data.args[5])));
                vy.init(RF.FindValue(int.Parse(data.args[6])));
            }
            else
            {
                rPos.IsChecked = true;
                xNum.Value = int.Parse(data.args[5]);
                yNum.Value = int.Parse(data.args[6]);
            }
            zx.Value = int.Parse(data.args[7]);
            zy.Value = int.Parse(data.args[8]);
            opacity.Value = int.Parse(data.args[9]);
            blend.Value = int.Parse(data.args[10]);
            flag.IsChecked = data.args[11] == "false";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // In variable mode OK is refused while a variable is missing, as in TAStoryMove.
            if (rPosValue.IsChecked == true && (vx.tag == null || vy.tag == null))
            {
                RF.ShowTalks(RF.T("请选择值"));
                return;
            }
            data.args[0] = (int)num.Value + "";
            data.args[1] = (int)time.Value + "";
            // Flags are stored inverted: a checked box writes "false" and an unchecked one writes
            // "true".
            data.args[2] = wait.IsChecked == true ? "false" : "true";
            data.args[3] = o1.IsChecked == true ? "=" : "false";
            if (rPosValue.IsChecked == true)
            {
                data.args[4] = "false";
                data.args[5] = (vx.tag as DValue).id + "";
                data.args[6] = (vy.tag as DValue).id + "";
            }
            else
            {
                // For example, a direct position of X 100 and Y 50 stores "=", "100" and "50" at
                // indices 4 to 6.
                data.args[4] = "=";
                data.args[5] = (int)xNum.Value + "";
                data.args[6] = (int)yNum.Value + "";
            }
            data.args[7] = (int)zx.Value + "";
            data.args[8] = (int)zy.Value + "";
            data.args[9] = (int)opacity.Value + "";
            data.args[10] = (int)blend.Value + "";
            data.args[11] = flag.IsChecked == true ? "false" : "true";
            DialogResult = true;
        }
    }
}
