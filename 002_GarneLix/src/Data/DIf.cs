/*
 * Describes a compound condition: a list of DIfItem tests joined by one mode, with binary
 * save/load and display text. The ReadData constructor reads fields in exactly the order write
 * emits them: type, haveElse, item count, then each item's own bytes. Both sides must change
 * together. getShowText joins the item texts with an "and" word when type is 0 and an "or" word
 * for any other type. It shows a no-condition text when there are no items.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    //如果
    [Serializable]
    public class DIf
    {
        public int type;
        public bool haveElse;
        public List<DIfItem> items;

        /// <summary>
        /// Defaults give an empty "and" condition that has an else branch.
        /// </summary>
        public DIf()
        {
            type = 0;
            haveElse = true;
            items = new List<DIfItem>();
        }

        public DIf(ReadData rd)
        {
            items = new List<DIfItem>();
            type = rd.ReadInt();
            haveElse = rd.ReadBool();
            // The count comes first so the loop knows how many DIfItem records follow back to back
            // in the stream.
            int count = rd.ReadInt();
            for (int a = 0; a < count; a++)
            {
                items.Add(new DIfItem(rd));
            }
        }

        public byte[] write()
        {
            var arr = new List<byte>();
            WriteData.writeInt(arr, type);
            WriteData.writeBool(arr, haveElse);
            WriteData.writeInt(arr, items.Count);
            for (int a = 0; a < items.Count; a++)
            {
                arr.AddRange(items[a].write());
            }
            return arr.ToArray();
        }

        /// <summary>
        /// 获取文本
        /// </summary>
        /// <returns></returns>
        public string getShowText()
        {
            string text = "";
            if (items.Count > 0)
            {
                for (int a = 0; a < items.Count; a++)
                {
                    text += items[a].getShowText();
                    // The connector goes only between items. With type 0 and items a, b, c the
                    // text is a, and, b, and, c, and each connector is padded with SPACE on both
                    // sides.
                    if (a != items.Count - 1)
                    {
                        if (type == 0)
                        {
                            text += CONST_STRING.SPACE + RF.T("以及") + CONST_STRING.SPACE;
                        }
                        else
                        {
                            text += CONST_STRING.SPACE + RF.T("或者") + CONST_STRING.SPACE;
                        }
                    }
                }
            }
            else
            {
                text += CONST_STRING.SPACE + RF.T("无条件") + CONST_STRING.SPACE;
            }
            return text;
        }
    }
}
