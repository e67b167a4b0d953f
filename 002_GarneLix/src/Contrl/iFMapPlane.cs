using GarneLix.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The map editing plane: draws the current map and changes its cells with the mouse, as the
    /// main window's toolbar sets the tool (SetPen), the way of painting (PenMode) and the layer
    /// (PenLevel).
    /// </summary>
    public class iFMapPlane : UserControl
    {
        /// <summary>
        /// Tool: 0 select, 1 pen, 2 eraser, 3 and 5 area, 4 events. Only the pen and the eraser
        /// change cells.
        /// </summary>
        public int SetPen;
        /// <summary>
        /// 0 paints every cell the mouse passes over; 1 fills the rectangle between the cells where
        /// the button went down and up.
        /// </summary>
        public int PenMode;
        /// <summary>
        /// The layer the pen and the eraser work on (0 to 2).
        /// </summary>
        public int PenLevel;
        /// <summary>
        /// Id of the resource block the pen paints; -1 while none is chosen.
        /// </summary>
        public short PenBlock = -1;
        public DMap map;
        private Canvas canvas = new Canvas();
        private bool down;
        private int downX, downY;

        public iFMapPlane()
        {
            // Empty cells show as a grid.
            canvas.Background = new DrawingBrush(new GeometryDrawing(new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C)), new Pen(Brushes.Gray, 1), new RectangleGeometry(new Rect(0, 0, DBlock.Size, DBlock.Size))))
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, DBlock.Size, DBlock.Size),
                ViewportUnits = BrushMappingMode.Absolute
            };
            canvas.HorizontalAlignment = HorizontalAlignment.Left;
            canvas.VerticalAlignment = VerticalAlignment.Top;
            canvas.MouseLeftButtonDown += canvas_MouseLeftButtonDown;
            canvas.MouseMove += canvas_MouseMove;
            canvas.MouseLeftButtonUp += canvas_MouseLeftButtonUp;
            Content = new ScrollViewer { HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, Content = canvas };
        }

        public void init(DMap map)
        {
            this.map = map;
            canvas.Width = map.width * DBlock.Size;
            canvas.Height = map.height * DBlock.Size;
            draw();
        }

        public void close()
        {
            map = null;
            canvas.Children.Clear();
        }

        public void setZoom(double z)
        {
            canvas.LayoutTransform = new ScaleTransform(z, z);
        }

        /// <summary>
        /// Undoes the last change of the map.
        /// </summary>
        public void RevokeMap()
        {
            if (map != null && map.Revoke()) draw();
        }

        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (map == null || !(SetPen == 2 || (SetPen == 1 && PenBlock >= 0))) return;
            Point p = e.GetPosition(canvas);
            downX = (int)(p.X / DBlock.Size);
            downY = (int)(p.Y / DBlock.Size);
            // One press, with all it paints until the button goes up, is one undo step.
            map.RevokeSave();
            down = true;
            canvas.CaptureMouse();
            if (PenMode == 0) paint(downX, downY, downX, downY);
        }

        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!down || PenMode != 0) return;
            Point p = e.GetPosition(canvas);
            int x = (int)(p.X / DBlock.Size), y = (int)(p.Y / DBlock.Size);
            // Painted again only when the mouse reaches another cell.
            if (x == downX && y == downY) return;
            downX = x;
            downY = y;
            paint(x, y, x, y);
        }

        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!down) return;
            down = false;
            canvas.ReleaseMouseCapture();
            Point p = e.GetPosition(canvas);
            if (PenMode == 1) paint(downX, downY, (int)(p.X / DBlock.Size), (int)(p.Y / DBlock.Size));
        }

        private void paint(int x1, int y1, int x2, int y2)
        {
            map.SetBlocks(PenLevel, x1, y1, x2, y2, SetPen == 1 ? PenBlock : (short)-1);
            draw();
        }

        /// <summary>
        /// Draws the cells of all layers, lowest first.
        /// </summary>
        private void draw()
        {
            canvas.Children.Clear();
            for (int level = 0; level < DMap.Levels; level++)
            {
                for (int x = 0; x < map.width; x++)
                {
                    for (int y = 0; y < map.height; y++)
                    {
                        DBlock b = map.blocks[level, x, y];
                        DResBaseBlock res = b == null ? null : b.GetResBlock(map);
                        if (res == null) continue;
                        Rectangle r = new Rectangle { Width = DBlock.Size, Height = DBlock.Size };
                        r.Fill = new ImageBrush(res.getBitmapImage()) { ViewboxUnits = BrushMappingMode.Absolute, Viewbox = DBlock.AutoRectU[res.drawType] };
                        Canvas.SetLeft(r, x * DBlock.Size);
                        Canvas.SetTop(r, y * DBlock.Size);
                        canvas.Children.Add(r);
                    }
                }
            }
        }
    }
}
