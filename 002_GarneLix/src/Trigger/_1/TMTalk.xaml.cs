/*
 * Edits a dialogue event with four args: the name, whether a number is used, the number and the
 * text. Load maps them onto the controls, and OK writes all four back, with the flag as "true" or
 * "false" and the number cut to int. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// 对话（事件 101）：args[0] 名字，args[1] 是否用编号（"true"/"false"，"false" 为文本指针），args[2] 编号，args[3] 内容
    /// </summary>
    public partial class TMTalk : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMTalk(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 101;
                this.data.args = new string[] { "", "true", "0", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = data.args[0];
            // Any flag other than "false" counts as checked, and a number that does not parse
            // shows as 0.
            useId.IsChecked = data.args[1] != "false";
            int v;
            int.TryParse(data.args[2], out v);
            id.Value = v;
            main.Text = data.args[3];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[] { name.Text, useId.IsChecked == true ? "true" : "false", (int)id.Value + "", main.Text };
            DialogResult = true;
        }
    }
}
