/*
 * Edits a code-705 event with an id box and two text boxes; the mode argument has no control of
 * its own and is derived from whether the region text is blank.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 界面控件图片（事件 705）
    /// </summary>
    public partial class TUPictrue : WToolsBase
    {
        /// <summary>
        /// 事件 705：args[0] = 控件编号，args[1] = "R"（取图片的一块）或 "F"（整张），args[2] = 图片文件，args[3] = 区域 "x,y,宽,高"。取消后为 null。
        /// </summary>
        public DEvent data;
        public TUPictrue(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 705;
                this.data.args = new string[] { "0", "F", "", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            id.Value = int.Parse(data.args[0]);
            file.Text = data.args[2];
            // The region is shown only in "R" mode, so a region stored on an "F" event is dropped
            // on OK.
            rect.Text = data.args[1] == "R" ? data.args[3] : "";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // For example, region " 0,0,32,32 " saves as "R" with "0,0,32,32", while a blank
            // region saves "F" and "".
            data.args = new string[] { (int)id.Value + "", rect.Text.Trim() == "" ? "F" : "R", file.Text, rect.Text.Trim() };
            DialogResult = true;
        }
    }
}
