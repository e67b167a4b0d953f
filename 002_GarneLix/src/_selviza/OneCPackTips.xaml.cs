/*
 * Fills a tip panel with two text lines and an optional image, collapsing each part that is empty
 * or missing. `title1` and `title2` must not be null, because their `Length` is read.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace garneLix._selviza
{
    /// <summary>
    /// OneCPackTips.xaml 的交互逻辑
    /// </summary>
    public partial class OneCPackTips : UserControl
    {
        public OneCPackTips()
        {
            InitializeComponent();
        }

        public void setMain(string title1, string title2, BitmapImage bitmap, double px = 0)
        {
            this.text1.Text = title1;
            this.text2.Text = title2;
            if (bitmap == null)
            {
                this.image.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.image.Visibility = Visibility.Visible;

                this.image.Source = bitmap;
                // A `px` of 0 shows the bitmap at its pixel size; any other value divides both
                // sides by it. For example, a 500×500 bitmap with `px` of 2.5 is shown at 200×200.
                if (px == 0)
                {
                    this.image.Width = bitmap.PixelWidth;
                    this.image.Height = bitmap.PixelHeight;
                }
                else
                {
                    this.image.Width = bitmap.PixelWidth * 1.0f / px;
                    this.image.Height = bitmap.PixelHeight * 1.0f / px;
                }
            }

            if (title1.Length <= 0)
            {
                this.text1.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.text1.Visibility = Visibility.Visible;
            }

            if (title2.Length <= 0)
            {
                this.text2.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.text2.Visibility = Visibility.Visible;
            }
        }
    }
}
