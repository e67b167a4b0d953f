/*
 * Edits a screen-flash event (code 301): a duration in frames and an RGBA colour, defaulting to 20
 * frames of opaque white. Window_Loaded parses the five args into the boxes, okBtn_Click writes
 * them back at the same indices, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEFlash.xaml 的交互逻辑
    /// </summary>
    public partial class TEFlash : WToolsBase
    {
        public DEvent data;
        public TEFlash(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 301;
                //0-时间(帧) 1,2,3,4-颜色 R G B A
                this.data.args = new string[] { "20", "255", "255", "255", "255" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each int.Parse throws on non-integer text, so a loaded event needs five numeric
            // args.
            time.Value = int.Parse(data.args[0]);
            cr.Value = int.Parse(data.args[1]);
            cg.Value = int.Parse(data.args[2]);
            cb.Value = int.Parse(data.args[3]);
            ca.Value = int.Parse(data.args[4]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Values are cast to int before being stored as text, and they are written in place at
            // indices 0 to 4.
            data.args[0] = (int)time.Value + "";
            data.args[1] = (int)cr.Value + "";
            data.args[2] = (int)cg.Value + "";
            data.args[3] = (int)cb.Value + "";
            data.args[4] = (int)ca.Value + "";
            DialogResult = true;
        }
    }
}
