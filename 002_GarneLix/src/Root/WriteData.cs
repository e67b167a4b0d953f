using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GarneLix.Root
{
    /// <summary>
    /// 二进制写入，格式与 ReadData 相同。
    /// </summary>
    public class WriteData
    {
        /// <summary>
        /// Bytes accumulate in call order. A reader must call the matching Read methods in the same
        /// order.
        /// </summary>
        private List<byte> bytes = new List<byte>();

        public void aBool(bool v)
        {
            writeBool(bytes, v);
        }
        public void aShort(short v)
        {
            writeShort(bytes, v);
        }
        public void aInt(int v)
        {
            writeInt(bytes, v);
        }
        public void aString(string v)
        {
            writeString(bytes, v);
        }
        // 不带长度的字符串（文件头标记）
        public void aMString(string v)
        {
            // No length is written, so the reader must know the byte count, for example ReadMs(4)
            // for a 4-byte marker.
            bytes.AddRange(Encoding.UTF8.GetBytes(v));
        }
        public void aByte(byte[] v)
        {
            bytes.AddRange(v);
        }
        public byte[] getByts()
        {
            // This returns a copy, so later writes do not change it.
            return bytes.ToArray();
        }

        public static void writeBool(List<byte> arr, bool v)
        {
            // A bool is one byte, 1 or 0.
            arr.AddRange(BitConverter.GetBytes(v));
        }
        public static void writeShort(List<byte> arr, short v)
        {
            arr.AddRange(BitConverter.GetBytes(v));
        }
        public static void writeInt(List<byte> arr, int v)
        {
            arr.AddRange(BitConverter.GetBytes(v));
        }
        // null 写成空字符串（DSetMessage 等的默认值里有 null）
        public static void writeString(List<byte> arr, string v)
        {
            // Null and "" both write a zero length, so null reads back as "".
            byte[] b = Encoding.UTF8.GetBytes(v ?? "");
            // For example, "ab" writes 02 00 00 00 61 62.
            writeInt(arr, b.Length);
            arr.AddRange(b);
        }
        // 写入文件，目录不存在时先建立
        public static void writeFile(byte[] data, string path)
        {
            string dir = Path.GetDirectoryName(path);
            // A bare file name has no directory part, so nothing is created.
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // Any existing file is replaced.
            File.WriteAllBytes(path, data);
        }
    }
}
