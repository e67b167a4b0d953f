using System;
using System.IO;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 导出的资源包：图片目录树 picDir，然后是打包的数据 pack（Int32 长度 + 字节）。
    /// A missing or unreadable file gives an empty pack, which the callers ignore.
    /// </summary>
    [Serializable]
    public class DOutRes
    {
        public DTreeBase picDir;
        public byte[] pack;

        public DOutRes()
        {
            picDir = new DTreeBase("");
            pack = new byte[0];
        }

        public DOutRes(string file) : this()
        {
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                ReadData rd = new ReadData(file);
                picDir = new DTreeBase(rd);
                pack = rd.ReadByte(rd.ReadInt());
            }
            catch
            {
                picDir = new DTreeBase("");
                pack = new byte[0];
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aByte(picDir.write());
            wd.aInt(pack.Length);
            wd.aByte(pack);
            return wd.getByts();
        }
    }
}
