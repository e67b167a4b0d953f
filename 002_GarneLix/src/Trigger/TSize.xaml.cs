/*
 * Edits a rectangle. The constructor splits the given text on commas and parses x, y, width and
 * height only when there are exactly four parts; any part that is not a number stays 0. The values
 * fill four number boxes, and OK reads them back, cut to int.
 */
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger
{
    /// <summary>
    /// 选范围：从 "x,y,width,height" 文本开始，OK 后 x、y、width、height 为编辑后的值
    /// </summary>
    public partial class TSize : WToolsBase
    {
        public int x, y, width, height;

        public TSize(string text)
        {
            InitializeComponent();
            // Null text is treated as empty, which splits into one part and leaves all four values
            // at 0.
            string[] s = (text ?? "").Split(',');
            if (s.Length == 4)
            {
                int.TryParse(s[0], out x);
                int.TryParse(s[1], out y);
                int.TryParse(s[2], out width);
                int.TryParse(s[3], out height);
            }
            xNum.Value = x;
            yNum.Value = y;
            wNum.Value = width;
            hNum.Value = height;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            x = (int)xNum.Value;
            y = (int)yNum.Value;
            width = (int)wNum.Value;
            height = (int)hNum.Value;
            DialogResult = true;
        }
    }
}
