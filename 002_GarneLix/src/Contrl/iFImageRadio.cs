using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A resource tile: the part Rect (in Units) of Image with the caption Msg. The fields are set after the tile
    /// is created, so the picture is built when the tile is loaded.
    /// </summary>
    public class iFImageRadio : RadioButton
    {
        public BitmapImage Image;
        public string Msg;
        public Rect Rect;
        public int type;
        public BrushMappingMode Units = BrushMappingMode.RelativeToBoundingBox;

        public iFImageRadio()
        {
            Loaded += IFImageRadio_Loaded;
        }

        private void IFImageRadio_Loaded(object sender, RoutedEventArgs e)
        {
            Grid g = new Grid();
            if (Image != null)
            {
                ImageBrush brush = new ImageBrush(Image);
                brush.Stretch = Stretch.Uniform;
                if (!Rect.IsEmpty && Rect.Width > 0 && Rect.Height > 0)
                {
                    brush.ViewboxUnits = Units;
                    brush.Viewbox = Rect;
                }
                g.Children.Add(new Border { Background = brush });
            }
            if (!string.IsNullOrEmpty(Msg))
            {
                g.Children.Add(new TextBlock
                {
                    Text = Msg,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Background = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)),
                    Foreground = Brushes.White
                });
            }
            ToolTip = Msg;
            Content = g;
        }
    }
}
