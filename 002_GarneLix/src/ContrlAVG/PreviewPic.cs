/*
 * Shows a preview in a black-bordered Image no larger than 320 by 320 pixels. setImage shows a
 * still picture. setAnim either cuts a frame animation's sheet into one bitmap per frame and
 * cycles them on a 100 ms timer, or shows a particle animation's first file. Both setters stop the
 * timer first, so frames from an earlier animation never keep playing over the new content. The
 * timer also stops when the control is unloaded, or on a tick after pop has been set and closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GarneLix.Data;
using GarneLix.Root;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// The hover preview of a resource tile: an image, or an animation played frame by frame.
    /// </summary>
    public class PreviewPic : UserControl
    {
        /// <summary>
        /// Optional. When set, each tick checks IsOpen and stops the timer once the popup has
        /// closed.
        /// </summary>
        public Popup pop;

        private Image image = new Image { Stretch = Stretch.Uniform, MaxWidth = 320, MaxHeight = 320 };
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        /// <summary>
        /// Starts empty and is replaced only in setAnim. Timer_Tick takes the index modulo its
        /// length, which is safe because the timer only starts when there are two or more frames.
        /// </summary>
        private BitmapSource[] frames = new BitmapSource[0];
        private int frame;

        public PreviewPic()
        {
            Content = new Border { Background = Brushes.Black, Padding = new Thickness(4), Child = image };
            timer.Tick += Timer_Tick;
            // Without this, the timer would keep ticking after the control leaves the visual tree.
            Unloaded += (s, e) => timer.Stop();
        }

        public void setImage(BitmapImage image)
        {
            timer.Stop();
            this.image.Source = image;
        }

        /// <summary>
        /// A frame animation plays its frames (parts of its file in Anim/) in a loop; a particle animation shows
        /// its first picture.
        /// </summary>
        public void setAnim(DResAnimBase anim)
        {
            timer.Stop();
            image.Source = null;
            if (anim is DResAnimFrame)
            {
                DResAnimFrame f = anim as DResAnimFrame;
                string path = RV.WorkPath + "Anim/" + f.file;
                if (!System.IO.File.Exists(path))
                    return;
                BitmapImage bi = RF.CacheGet(path, false);
                if (bi == null)
                    return;
                frames = new BitmapSource[f.anims.Count];
                for (int i = 0; i < frames.Length; i++)
                {
                    Rect r = f.anims[i].getRect();
                    Int32Rect part = new Int32Rect((int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
                    // A rectangle that is empty, or that reaches past the sheet's right or bottom
                    // edge, falls back to the whole sheet. For example, a 64-wide frame at x 960
                    // on a 1000-pixel sheet has Right 1024, so the full image is shown.
                    frames[i] = r.Width > 0 && r.Height > 0 && r.Right <= bi.PixelWidth && r.Bottom <= bi.PixelHeight
                        ? (BitmapSource)new CroppedBitmap(bi, part) : bi;
                }
                frame = 0;
                if (frames.Length > 0)
                {
                    image.Source = frames[0];
                    // A single frame is shown still.
                    if (frames.Length > 1)
                        timer.Start();
                }
            }
            else if (anim is DResAnimParticle)
            {
                DResAnimParticle p = anim as DResAnimParticle;
                if (p.files.Count > 0 && System.IO.File.Exists(RV.WorkPath + "Anim/" + p.files[0]))
                    image.Source = RF.CacheGet(RV.WorkPath + "Anim/" + p.files[0], false);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (pop != null && !pop.IsOpen)
            {
                timer.Stop();
                return;
            }
            // Wraps back to the first frame: with 4 frames, the index goes 1, 2, 3, 0.
            frame = (frame + 1) % frames.Length;
            image.Source = frames[frame];
        }
    }
}
