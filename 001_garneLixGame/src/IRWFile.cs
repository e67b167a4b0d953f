/*
 * Reads values one after another from a byte array, which is either loaded whole from a file under
 * IVal.BasePath or handed in directly. Each read copies the next bytes and advances pos, so fields
 * must be read in exactly the order they were written. Numbers come through BitConverter in the
 * machine's byte order. A string is an Int32 byte length followed by that many UTF-8 bytes. Static
 * helpers read and write whole files under the same base path.
 */
using System;
using System.IO;
using System.Text;

namespace garneLixGame
{
    public class IRWFile
    {
        private byte[] data;
        private int pos;
        public IRWFile(string fileName)
        {
            FileStream fs;
            BinaryReader br;
            try
            {
                string path = IVal.BasePath + fileName;
                fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                br = new BinaryReader(fs);
                fs.Seek(0, SeekOrigin.Begin);
                data = new byte[fs.Length];
                br.Read(data, 0, data.Length);
                fs.Flush();
                fs.Close();
                br.Close();
                pos = 0;
            }
            catch (Exception ex)
            {
                // If opening or reading fails, the message goes to the console and data is left
                // null.
                Console.WriteLine("* iF2D - ERROR : 接口 IRWFile " + ex.Message);
            }
        }
        public IRWFile(byte[] data)
        {
            this.data = data;
            pos = 0;
        }
        private byte[] Read(int length)
        {
            byte[] temp = new byte[length];
            try
            {
                // A range past the end makes Array.Copy throw; the catch logs it and returns the
                // zero-filled buffer with pos unchanged.
                Array.Copy(data, pos, temp, 0, length);
                pos += length;
                return temp;
            }
            catch (Exception ex)
            {
                Console.WriteLine("* iF2D - ERROR : 接口 IRWFile Read"+ex.Message);
                return temp;
            }
        }
        public Int16 ReadShort()
        {
            return BitConverter.ToInt16(Read(2), 0);
        }
        public Int32 ReadInt()
        {
            return BitConverter.ToInt32(Read(4), 0);
        }
        public Int64 ReadLong()
        {
            return BitConverter.ToInt64(Read(8), 0);
        }
        public string ReadString()
        {
            // An Int32 length of 3 followed by three bytes gives a string decoded from those three
            // bytes, and pos moves 7 in all.
            int length = this.ReadInt();
            return Encoding.UTF8.GetString(Read(length));
        }
        public bool ReadBool()
        {
            // Any nonzero byte reads as true.
            return BitConverter.ToBoolean(Read(1), 0);
        }
        public string ReadMs(int length)
        {
            return Encoding.UTF8.GetString(Read(length));
        }
        public IRWFile ReadObj(int length)
        {
            // The sub-reader gets its own copy of the next length bytes and starts at 0; this
            // reader only skips past them.
            return new IRWFile(Read(length));
        }
        public byte[] ReadByte(int length)
        {
            byte[] temp = new byte[length];
            Array.Copy(data, pos, temp, 0, length);
            pos += length;
            return temp;
        }

        public static String LoadFile(String path)
        {
            try
            {
                return File.ReadAllText(IVal.BasePath + path);
            }
            catch (IOException)
            {
                return "";
            }
        }
        public static void WriteFile(string path, string text)
        {
            File.WriteAllText(IVal.BasePath + path, text);
        }

        public static void WriteFile(string path, byte[] bytes)
        {
            // Missing folders on the way to the target are created before writing.
            Directory.CreateDirectory(Path.GetDirectoryName(IVal.BasePath + path.Replace('\\', Path.DirectorySeparatorChar)));
            File.WriteAllBytes(IVal.BasePath + path, bytes);
        }
    }
}
