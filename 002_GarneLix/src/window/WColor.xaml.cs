/*
 * Color dialog whose four number boxes rebuild the preview brush on every change. sColor holds the
 * last brush built, so it is read when the dialog returns true; cancelling leaves the last preview
 * in it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GarneLix.Contrl;

namespace GarneLix.window
{
    /// <summary>
    /// 颜色选择：R、G、B、A（0-255）。OK 后 sColor 是所选颜色的画刷
    /// </summary>
    public partial class WColor : WToolsBase
    {
        public Brush sColor;

        public WColor(Color c)
        {
            InitializeComponent();
            r.Value = c.R;
            g.Value = c.G;
            b.Value = c.B;
            a.Value = c.A;
            // Builds the first brush from the starting color, so sColor is set even if nothing
            // changes.
            number_OnValueChanged(null);
        }

        private static byte part(iFNumberBox box)
        {
            // The value is clamped before the byte cast, so 300 gives 255 and -5 gives 0.
            return (byte)Math.Max(0, Math.Min(255, box.Value));
        }

        private void number_OnValueChanged(iFNumberBox sender)
        {
            sColor = new SolidColorBrush(Color.FromArgb(part(a), part(r), part(g), part(b)));
            preview.Background = sColor;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
