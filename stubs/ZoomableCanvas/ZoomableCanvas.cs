// Stands in for the ZoomableCanvas library (Kael Rowan's ZoomableCanvas, assembly "ZoomableCanvas"), which no
// served package holds. Only what the editor uses: a Canvas whose children are drawn at Scale, each placed at its
// Canvas.Left/Top times Scale.
using System.Windows;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ZoomableCanvas : Canvas
    {
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(double),
            typeof(ZoomableCanvas), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Zoom factor for the children: 1 is actual size, 0.5 half, 2 double.
        /// </summary>
        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double scale = Scale;
            foreach (UIElement child in InternalChildren)
            {
                if (child == null)
                    continue;
                double x = GetLeft(child);
                double y = GetTop(child);
                if (double.IsNaN(x)) x = 0;
                if (double.IsNaN(y)) y = 0;
                // The child keeps its own size; the transform scales it about its top-left corner.
                child.Arrange(new Rect(new Point(x * scale, y * scale), child.DesiredSize));
                child.RenderTransform = scale == 1 ? Transform.Identity : new ScaleTransform(scale, scale);
            }
            return arrangeSize;
        }
    }
}
