using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace garneLix.SelfUI.ctrl
{
    /// <summary>
    /// Text measuring for the message preview (UMessage), with the same font USprite draws with.
    /// Sizes are in pixels. Uses System.Drawing only.
    /// </summary>
    public static class IFont
    {
        private static readonly Bitmap measureBitmap = new Bitmap(1, 1);
        private static readonly Graphics measure = Graphics.FromImage(measureBitmap);
        private static readonly Dictionary<int, Font> fonts = new Dictionary<int, Font>();
        private static FontFamily family;

        /// <summary>
        /// The font for a pixel size; fonts are kept, one per size.
        /// </summary>
        internal static Font getFont(int fontSize)
        {
            lock (fonts)
            {
                if (fontSize < 1)
                    fontSize = 1;
                Font f;
                if (!fonts.TryGetValue(fontSize, out f))
                {
                    if (family == null)
                    {
                        try
                        {
                            family = new FontFamily("Microsoft YaHei");
                        }
                        catch (ArgumentException)
                        {
                            family = FontFamily.GenericSansSerif;
                        }
                    }
                    f = new Font(family, fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                    fonts.Add(fontSize, f);
                }
                return f;
            }
        }

        /// <summary>
        /// Measuring and drawing both use this format, so the pen advances by what is drawn. Spaces count.
        /// </summary>
        internal static StringFormat format()
        {
            StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return sf;
        }

        /// <summary>
        /// Width of the text at fontSize; 0 for an empty string.
        /// </summary>
        public static double getWidth(string ch, int fontSize)
        {
            if (string.IsNullOrEmpty(ch))
                return 0;
            Font f = getFont(fontSize);
            lock (measure)
            {
                using (StringFormat sf = format())
                {
                    return measure.MeasureString(ch, f, PointF.Empty, sf).Width;
                }
            }
        }

        /// <summary>
        /// Line height at fontSize. It does not depend on the text, so an empty string gives the height of a line.
        /// </summary>
        public static double getHeight(string ch, int fontSize)
        {
            Font f = getFont(fontSize);
            lock (measure)
            {
                return f.GetHeight(measure);
            }
        }

        /// <summary>
        /// Splits a message into the pieces that wrap as a whole: a run of Latin letters, digits and signs (a word,
        /// and with it any markup such as "#cFF0000e" or "&lt;br&gt;"), a single wide (CJK) character or a single
        /// white-space character. "Hi 你好" gives "Hi", " ", "你", "好".
        /// </summary>
        public static string[] toGroups(string msg)
        {
            List<string> groups = new List<string>();
            if (string.IsNullOrEmpty(msg))
                return groups.ToArray();
            StringBuilder word = new StringBuilder();
            foreach (char c in msg)
            {
                if (char.IsWhiteSpace(c) || isWide(c))
                {
                    if (word.Length > 0)
                    {
                        groups.Add(word.ToString());
                        word.Clear();
                    }
                    groups.Add(c.ToString());
                }
                else
                {
                    word.Append(c);
                }
            }
            if (word.Length > 0)
                groups.Add(word.ToString());
            return groups.ToArray();
        }

        private static bool isWide(char c)
        {
            // CJK and full-width ranges start at U+2E80; the private-use area holds the preview's own markers.
            return c >= 0x2E80 && (c < 0xE000 || c > 0xF8FF);
        }
    }
}
