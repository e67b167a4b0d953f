/*
 * Holds an RGBA colour as four Int16 channels and moves it between the binary layout, hex text
 * from message markup and a text colour marker. The constructors default to opaque white, so
 * failed parsing falls back to white.
 */
using System;
using System.Globalization;
using GarneLix.Root;

namespace garneLix.DataAvg
{
    /// <summary>
    /// 颜色。布局：Int16 R、G、B、A。
    /// </summary>
    [Serializable]
    public class DColor
    {
        public short R, G, B, A;

        /// <summary>
        /// 白色
        /// </summary>
        public DColor()
        {
            R = G = B = A = 255;
        }

        public DColor(int r, int g, int b)
        {
            R = (short)r;
            G = (short)g;
            B = (short)b;
            A = 255;
        }

        public DColor(short r, short g, short b, short a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        /// <summary>
        /// Hex text as the message markup carries it: "RRGGBB" or "RRGGBBAA". Text that is not
        /// such a colour gives white.
        /// </summary>
        public DColor(string text) : this()
        {
            int v;
            if (text == null || (text.Length != 6 && text.Length != 8) || !int.TryParse(text.Substring(0, 6), NumberStyles.HexNumber, null, out v))
            {
                return;
            }
            // For "FF8000", v is 0xFF8000, giving R 255, G 128 and B 0; A stays 255 unless two
            // more hex digits follow, as in "FF800080", which gives A 128.
            R = (short)((v >> 16) & 0xFF);
            G = (short)((v >> 8) & 0xFF);
            B = (short)(v & 0xFF);
            // If the alpha digits fail to parse, the colour keeps its RGB values and stays opaque.
            if (text.Length == 8 && int.TryParse(text.Substring(6, 2), NumberStyles.HexNumber, null, out v))
            {
                A = (short)v;
            }
        }

        public DColor(ReadData rd)
        {
            R = rd.ReadShort();
            G = rd.ReadShort();
            B = rd.ReadShort();
            A = rd.ReadShort();
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(R);
            wd.aShort(G);
            wd.aShort(B);
            wd.aShort(A);
            return wd.getByts();
        }

        /// <summary>
        /// 文本中的颜色标记 "#cRRGGBBAAe"（大写十六进制，所以不含结束符 e）
        /// </summary>
        public string TColor()
        {
            // Casting to byte keeps only the low eight bits, so channels are expected to be in
            // 0–255; white gives "#cFFFFFFFFe".
            return "#c" + ((byte)R).ToString("X2") + ((byte)G).ToString("X2") + ((byte)B).ToString("X2") + ((byte)A).ToString("X2") + "e";
        }
    }
}
