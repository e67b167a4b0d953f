/*
 * Each part is loaded through RF.LoadBitmap from RV.WorkPath plus its path, and the parts are then
 * drawn in list order onto one new bitmap, so later parts cover earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GarneLix.Root;

namespace garneLix.AVGMakerActor.data
{
    /// <summary>
    /// 角色制作：叠在一起的部件图片（相对工程目录的路径），先加的在下面，都从左上角画起
    /// </summary>
    [Serializable]
    public class DActorMaker
    {
        public List<string> parts = new List<string>();

        /// <summary>
        /// 叠好的图片，大小是最大的部件的宽和高
        /// </summary>
        public Bitmap make()
        {
            List<Bitmap> bs = parts.ConvertAll(p => RF.LoadBitmap(RV.WorkPath + p));
            // Starting at 1 makes an empty parts list give a blank 1 by 1 bitmap. Parts of 100x50
            // and 80x120 give 100x120.
            int w = 1, h = 1;
            foreach (Bitmap b in bs)
            {
                w = Math.Max(w, b.Width);
                h = Math.Max(h, b.Height);
            }
            Bitmap r = new Bitmap(w, h);
            using (Graphics g = Graphics.FromImage(r))
            {
                foreach (Bitmap b in bs)
                {
                    g.DrawImage(b, 0, 0, b.Width, b.Height);
                    // Each part is disposed once drawn, so the caller owns only the returned
                    // bitmap.
                    b.Dispose();
                }
            }
            return r;
        }
    }
}
