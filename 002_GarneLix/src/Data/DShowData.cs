/*
 * Builds a region's preview picture. The constructor finds the last dialogue line among the
 * events, and draw renders it over a dark, game-sized background into a frozen bitmap. makerImage
 * and updateImage both assign that bitmap to the region.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Root;
using garneLix.DataAvg;

namespace GarneLix.Data
{
    /// <summary>
    /// 场景到某一区块为止的内容：依次执行过的事件，与最后一句对话（事件 110：名字、文本）。
    /// makerImage/updateImage draw the region's preview picture from it.
    /// </summary>
    public class DShowData
    {
        public List<DEvent> events;
        public string name;
        public string text;

        public DShowData(List<DEvent> events)
        {
            this.events = events;
            name = "";
            text = "";
            // Each matching event overwrites the one before, so the last code-110 event with at
            // least two args wins; with none, name and text stay empty.
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].code == 110 && events[i].args.Length > 1)
                {
                    name = events[i].args[0];
                    text = events[i].args[1];
                }
            }
        }

        public void makerImage(DRegion region)
        {
            region.image = draw();
        }

        public void updateImage(DRegion region)
        {
            region.image = draw();
        }

        /// <summary>
        /// Game-sized picture: dark background, the last line of dialogue at the bottom.
        /// </summary>
        private ImageSource draw()
        {
            int w = RV.NowProject == null ? 1280 : RV.NowProject.gameWidth;
            int h = RV.NowProject == null ? 720 : RV.NowProject.gameHeight;
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, w, h));
                // For 1280×720 the translucent band covers y 504 to 720, the font size is 720/24 =
                // 30, and the text starts at (64, 518.4), limited to 1152 by 201.6.
                dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(160, 40, 40, 40)), null, new Rect(0, h * 0.7, w, h * 0.3));
                // An empty name leaves out the name line, so the text starts at the top of the
                // band.
                FormattedText ft = new FormattedText((name == "" ? "" : name + "\n") + text, CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Microsoft YaHei"), h / 24d, Brushes.White);
                ft.MaxTextWidth = w * 0.9;
                ft.MaxTextHeight = h * 0.28;
                dc.DrawText(ft, new Point(w * 0.05, h * 0.72));
            }
            RenderTargetBitmap bmp = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(visual);
            // Freezing makes the bitmap read-only and usable from other threads.
            bmp.Freeze();
            return bmp;
        }
    }
}
