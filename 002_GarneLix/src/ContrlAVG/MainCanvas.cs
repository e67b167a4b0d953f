using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// The scene preview of the main panel: the picture of the selected region, at the game's size and zoomed by
    /// Scale, with a hint over it while a resource is dragged from ResPlane.
    /// </summary>
    public class MainCanvas : ZoomableCanvas
    {
        public DEvent eventNow;
        public DRegion regionNow;

        private Image view = new Image { Stretch = Stretch.Fill };
        private Border drop = new Border
        {
            Background = new SolidColorBrush(Color.FromArgb(80, 255, 255, 255)),
            BorderBrush = Brushes.White,
            BorderThickness = new Thickness(3),
            Visibility = Visibility.Hidden
        };

        public void init()
        {
            Children.Clear();
            Panel.SetZIndex(drop, 1);
            Children.Add(view);
            Children.Add(drop);
            regionNow = null;
            eventNow = null;
            view.Source = null;
            updateSelf();
        }

        /// <summary>
        /// Sizes the preview to the project's game size (after the settings change) and shows the region again.
        /// </summary>
        public void updateSelf()
        {
            Width = RV.NowProject.gameWidth;
            Height = RV.NowProject.gameHeight;
            view.Width = drop.Width = Width;
            view.Height = drop.Height = Height;
            if (regionNow != null)
                view.Source = regionNow.Image;
        }

        /// <summary>
        /// Shows the scene at region: dsd builds the region's picture (or brings it up to date).
        /// </summary>
        public void updateDraw(DShowData dsd, DRegion region)
        {
            regionNow = region;
            if (region.image == null)
                dsd.makerImage(region);
            else
                dsd.updateImage(region);
            region.Image = region.image;
            view.Source = region.Image;
        }

        /// <summary>
        /// Marks the canvas as the target while data (a ResPlane.DropAVGData) is dragged from the resource panel.
        /// </summary>
        public void showDrop(object data)
        {
            drop.Visibility = Visibility.Visible;
        }

        public void hideDrop()
        {
            drop.Visibility = Visibility.Hidden;
        }
    }
}
