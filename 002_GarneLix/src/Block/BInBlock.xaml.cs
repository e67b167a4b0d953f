/*
 * A UserControl that floats on a Canvas at a given point and shows one block's image, cropped from
 * its source bitmap. It can toggle between an expanded 62×80 panel and a collapsed 20×20 button.
 * Delete, image click and double-click are re-raised as events that carry the control itself. init
 * must run before update, because update reads the block data and the map it stores.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GarneLix.Block
{
    /// <summary>
    /// BInBlock.xaml 的交互逻辑
    /// </summary>
    public partial class BInBlock : UserControl
    {
        public DBlock data;
        bool status;
        private BitmapImage image;

        public BitmapImage Image
        {
            get { return image; }
            set { image = value; }
        }
        /// <summary>
        /// Map passed to GetResBlock to find the block's resource image; it is set by init.
        /// </summary>
        DMap map;
        /// <summary>
        /// Canvas anchor for the expanded state; the collapsed state is placed relative to it.
        /// </summary>
        Point point;
        public event iFDelegate onDel;
        public event iFDelegate onSelect;
        public event iFDelegate onEvent;
        public DBlock FB;
        public bool isSelect;

        public Dictionary<DBlock, BInBlock> other;
        public BInBlock()
        {
            isSelect = false;
            InitializeComponent();
        }

        /// <summary>
        /// Stores the block, the map and the anchor, then draws the image and places the control at
        /// p. status starts true (expanded), so the first toSatus call collapses the control.
        /// </summary>
        public void init(DBlock bb, DBlock fb, DMap map, Point p, Dictionary<DBlock, BInBlock> others)
        {
            data = bb;
            this.map = map;
            FB = fb;
            this.point = p;
            status = true;
            update();
            Canvas.SetLeft(this, p.X);
            Canvas.SetTop(this, p.Y);
            // The expanded z-index is one higher than the collapsed one, so an open panel sits
            // above collapsed ones.
            Panel.SetZIndex(this, 100000001);
            this.other = others;
        }


        public void update()
        {
            // The event marker shows when the block has a trigger and the main plane's pen is 4.
            // It also shows whenever the ARPG plane exists with a pen of 4 or more, whether or not
            // the block has a trigger.
            if ((data.trigger != null && RV.MainWindow.mainPlane != null && RV.MainWindow.mainPlane.mapPlane.SetPen == 4) || (RV.MainWindow.mainPlaneARPG != null && RV.MainWindow.mainPlaneARPG.mapPlane.SetPen >= 4))
            {
                blockEvent.Visibility = Visibility.Visible;
            }
            else
            {
                blockEvent.Visibility = Visibility.Collapsed;
            }
            // The ImageBrush is created once and reused, so later update calls only swap its
            // source and viewbox.
            if (blockImage.Fill == null)
            {
                blockImage.Fill = new ImageBrush();
            }
            ImageBrush brush = blockImage.Fill as ImageBrush;
            brush.ImageSource = data.GetResBlock(map).getBitmapImage();
            brush.ViewboxUnits = BrushMappingMode.Absolute;
            // With absolute units, the Viewbox is a pixel rectangle from AutoRectU, chosen by the
            // resource's drawType.
            brush.Viewbox = DBlock.AutoRectU[data.GetResBlock(map).drawType];
        }
        private void zoom_Click(object sender, RoutedEventArgs e)
        {
            toSatus();
        }
        public void toSatus()
        {
            status = !status;
            if (status)
            {
                b1.Visibility = Visibility.Visible;
                b2.Visibility = Visibility.Visible;
                this.Width = 62;
                this.Height = 80;
                zoom.Margin = new Thickness(0, 0, 3, 0);
                Canvas.SetLeft(this, point.X);
                Canvas.SetTop(this, point.Y);
                zoom.Content = "▼";
                Panel.SetZIndex(this, 100000001);
            }
            else
            {
                b1.Visibility = Visibility.Collapsed;
                b2.Visibility = Visibility.Collapsed;
                this.Height = 20;
                this.Width = 20;
                zoom.Margin = new Thickness(0, 0, 0, 0);
                // The collapsed button moves to the panel's lower area: with the anchor at (100,
                // 50) it goes to (120, 130).
                Canvas.SetLeft(this, point.X + 20);
                Canvas.SetTop(this, point.Y + 80);
                zoom.Content = "▶";
                Panel.SetZIndex(this, 100000000);
            }
        }

        private void del_Click(object sender, RoutedEventArgs e)
        {
            onDel?.Invoke(this);
        }

        private void blockImage_Click(object sender, RoutedEventArgs e)
        {
            onSelect?.Invoke(this);
        }

        public delegate void iFDelegate(BInBlock data);

        private void Button_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            onEvent?.Invoke(this);
        }
    }
}
