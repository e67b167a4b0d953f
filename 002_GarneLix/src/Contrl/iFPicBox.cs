using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A picture frame: shows an image fitted into w by h, inset pixels in from each side.
    /// </summary>
    public class iFPicBox : UserControl
    {
        private Image image = new Image();

        public iFPicBox()
        {
            Background = Brushes.Transparent;
            image.Stretch = Stretch.Uniform;
            Content = image;
        }

        public void initBackground(BitmapImage bi, int inset, int w, int h)
        {
            image.Source = bi;
            image.Margin = new Thickness(inset);
            image.MaxWidth = System.Math.Max(0, w - 2 * inset);
            image.MaxHeight = System.Math.Max(0, h - 2 * inset);
        }
    }
}
