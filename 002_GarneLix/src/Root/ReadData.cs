using System;
using System.IO;
using System.Text;

namespace GarneLix.Root
{
    /// <summary>
    /// 二进制读取：小端 Int16/Int32，bool 占一字节，字符串为 Int32 字节长度加 UTF-8。
    /// 读过末尾会抛出异常（DSetAVG 读最后一块时靠这个回到默认值）。
    /// </summary>
    public class ReadData
    {
        private byte[] data;
        /// <summary>
        /// This is the next byte to read. It is public so callers can note the position or move it.
        /// </summary>
        public int pos;

        // 读取整个文件（绝对路径）
        public ReadData(string file)
        {
            data = File.ReadAllBytes(file);
            pos = 0;
        }
        public ReadData(byte[] data)
        {
            // The array is used as given, not copied.
            this.data = data;
            pos = 0;
        }
        private byte[] Read(int length)
        {
            byte[] temp = new byte[length];
            // This throws when fewer than length bytes remain, and pos is then left unchanged.
            Array.Copy(data, pos, temp, 0, length);
            pos += length;
            return temp;
        }
        public byte[] getData()
        {
            return data;
        }
        public long getLength()
        {
            return data.Length;
        }
        public short ReadShort()
        {
            // BitConverter follows the machine byte order. The little-endian layout holds on
            // little-endian machines.
            return BitConverter.ToInt16(Read(2), 0);
        }
        public int ReadInt()
        {
            return BitConverter.ToInt32(Read(4), 0);
        }
        public string ReadString()
        {
            // The length is in bytes, not characters: "ab中" is 5 bytes.
            int length = ReadInt();
            return Encoding.UTF8.GetString(Read(length));
        }
        public bool ReadBool()
        {
            // Any nonzero byte reads as true.
            return BitConverter.ToBoolean(Read(1), 0);
        }
        // 读取不带长度的定长字符串（文件头标记）
        public string ReadMs(int length)
        {
            return Encoding.UTF8.GetString(Read(length));
        }
        public byte[] ReadByte(int length)
        {
            return Read(length);
        }
        public byte[] ReadByteToEnd()
        {
            // This returns the remaining bytes, or an empty array at the end.
            return Read(data.Length - pos);
        }
    }
}
