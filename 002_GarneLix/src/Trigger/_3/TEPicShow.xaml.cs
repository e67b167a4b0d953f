/*
 * Edits a picture-show event (code 306) whose args match TEPicMove's from index 3 on. The image
 * sits at indices 1 and 2 and is given either as a file under the res folder or as a type-1
 * variable. Window_Loaded maps the args onto controls, fileBtn_Click lets the user pick or clear
 * the file, and okBtn_Click validates and then writes every index back into the copied array.
 * Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEPicShow.xaml 的交互逻辑
    /// </summary>
    public partial class TEPicShow : WToolsBase
    {
        public DEvent data;
        // The chosen picture, relative to the project's res folder (the packer adds it as games/ + file).
        string file = "";
        public TEPicShow(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 306;
                //0-图片编号 1-"image" 图片文件 / "false" 变量 2-文件或变量id 3-原点 "=" / "false"
                //4-坐标 "=" 直接 / "false" 变量 5,6-X Y（或变量id） 7,8-缩放 9-不透明度 10-合成方式 11-"false" 显示"大师"
                this.data.args = new string[] { "1", "image", "", "=", "=", "0", "0", "100", "100", "255", "0", "true" };
            }
            else
            {
                this.data = data.copy();
            }
            // The image picker lists only type-1 variables, and the coordinate pickers list only
            // type-0 variables.
            vFile.listType = 1;
            vx.listType = 0;
            vy.listType = 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            num.Value = int.Parse(data.args[0]);
            // In variable mode, file stays empty, so the file button shows nothing until a file is
            // picked.
            if (data.args[1] == "false")
            {
                rValue.IsChecked = true;
                vFile.init(RF.FindValue(int.Parse(data.args[2])));
            }
            else
            {
                rFile.IsChecked = true;
                file = data.args[2];
            }
            fileBtn.Content = file;
            o1.IsChecked = data.args[3] == "=";
            o2.IsChecked = data.args[3] != "=";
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

        private void fileBtn_Click(object sender, RoutedEventArgs e)
        {
            // The current file, and whether there is one, are passed to WResSelect.
            WResSelect win = new WResSelect(9, file != "", -1, file);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                // The path is stored relative to the res folder. For example, with RV.WorkPath
                // "D:/p/" and a selection of "D:/p/res/pic/a.png", file becomes "pic/a.png".
                file = (win.SelectItem as string).Replace(RV.WorkPath + "res/", "");
            }
            else if (win.isDel)
            {
                // If the dialog was not confirmed but its isDel is set, the file is cleared;
                // otherwise file stays unchanged.
                file = "";
            }
            fileBtn.Content = file;
            // Using the button switches to file mode, whatever the outcome of the dialog.
            rFile.IsChecked = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // In variable mode OK is refused while a variable is missing, as in TAStoryMove.
            if ((rValue.IsChecked == true && vFile.tag == null) || (rPosValue.IsChecked == true && (vx.tag == null || vy.tag == null)))
            {
                RF.ShowTalks(RF.T("请选择值"));
                return;
            }
            // A new event starts with an empty file, so file mode cannot be confirmed until a file
            // is picked. The variable checks above run first.
            if (rFile.IsChecked == true && file == "")
            {
                RF.ShowTalks(RF.T("请选择图片文件"));
                return;
            }
            data.args[0] = (int)num.Value + "";
            if (rValue.IsChecked == true)
            {
                // "image" and "false" are the only values written to args[1]; Window_Loaded treats
                // anything other than "false" as a file.
                data.args[1] = "false";
                data.args[2] = (vFile.tag as DValue).id + "";
            }
            else
            {
                data.args[1] = "image";
                data.args[2] = file;
            }
            data.args[3] = o1.IsChecked == true ? "=" : "false";
            if (rPosValue.IsChecked == true)
            {
                data.args[4] = "false";
                data.args[5] = (vx.tag as DValue).id + "";
                data.args[6] = (vy.tag as DValue).id + "";
            }
            else
            {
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
