/*
 * Edits a code-706 event: Window_Loaded creates a label and a number box for each entry of names,
 * filled from args at the same index, and okBtn_Click writes the boxes back into args by index
 * before closing with a true result.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Contrl;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._7
{
    /// <summary>
    /// 界面控件尺寸（事件 706）
    /// </summary>
    public partial class TUSize : WToolsBase
    {
        /// <summary>
        /// 事件 706：args[0] = 控件编号，args[1] = 宽，args[2] = 高。取消后为 null。
        /// </summary>
        public DEvent data;
        static string[] names = { "UI编号", "宽", "高" };
        List<iFNumberBox> boxes = new List<iFNumberBox>();
        public TUSize(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 706;
                // New events start at id 0 with width and height 100.
                this.data.args = new string[] { "0", "100", "100" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < names.Length; i++)
            {
                iFNumberBox b = new iFNumberBox();
                b.Margin = new Thickness(0, 2, 0, 6);
                // Both read and write use the invariant culture, so the stored text never depends
                // on the locale; non-numeric text throws FormatException.
                b.Value = decimal.Parse(data.args[i], CultureInfo.InvariantCulture);
                pl.Children.Add(new TextBlock() { Text = RF.T(names[i]) });
                pl.Children.Add(b);
                boxes.Add(b);
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < boxes.Count; i++)
            {
                // Once the window has loaded, boxes.Count equals names.Length, so exactly three
                // args are overwritten.
                data.args[i] = boxes[i].Value.ToString(CultureInfo.InvariantCulture);
            }
            DialogResult = true;
        }
    }
}
