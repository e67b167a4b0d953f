/*
 * Describes a frame animation as one sheet file plus a list of rectangles, one per frame, and
 * serializes it. The ReadData constructor and write keep the same field order. write replaces a
 * null name or file with an empty string so the record can still be read back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 帧动画：一张图 file，每帧是图中的一块。
    /// 布局：Int16 id，名字，file，Int32 帧数，每帧 Int32 x、y、width、height。
    /// </summary>
    [Serializable]
    public class DResAnimFrame : DResAnimBase
    {
        public string file;
        public List<DResAnimFrameItem> anims;

        public DResAnimFrame(short id, string name)
        {
            this.id = id;
            this.name = name;
            // A new animation starts with no sheet and no frames.
            file = "";
            anims = new List<DResAnimFrameItem>();
        }

        public DResAnimFrame(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
            file = rd.ReadString();
            anims = new List<DResAnimFrameItem>();
            // Each frame then takes four Int32 values (x, y, width, height), so 3 frames occupy 12
            // values after the count.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                DResAnimFrameItem item = new DResAnimFrameItem();
                item.x = rd.ReadInt();
                item.y = rd.ReadInt();
                item.width = rd.ReadInt();
                item.height = rd.ReadInt();
                anims.Add(item);
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name ?? "");
            wd.aString(file ?? "");
            wd.aInt(anims.Count);
            for (int i = 0; i < anims.Count; i++)
            {
                wd.aInt(anims[i].x);
                wd.aInt(anims[i].y);
                wd.aInt(anims[i].width);
                wd.aInt(anims[i].height);
            }
            return wd.getByts();
        }

        /// <summary>
        /// 一帧在图中的位置
        /// </summary>
        [Serializable]
        public class DResAnimFrameItem
        {
            public int x, y, width, height;

            /// <summary>
            /// Builds a WPF Rect from the stored pixel values. For example, x 64, y 0, width 32,
            /// height 32 gives Right 96 and Bottom 32, which PreviewPic checks against the sheet
            /// size.
            /// </summary>
            public Rect getRect()
            {
                return new Rect(x, y, width, height);
            }
        }
    }
}
