/*
 * Reads and writes the CDLIST table that locates each packed file by a point and a length.
 * writeFileList emits fields in the same order the reading constructor consumes them, so a written
 * table reads back with the same names, points and lengths.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 文件列表（与启动器的 CDLIST 相同）：标记 "CDLIST"，Int32 版本，Int32 数量，
    /// 每个文件 Int32 from、Int32 point、Int32 length、字符串 name。
    /// point/length 指向列表之后的打包数据。
    /// </summary>
    [Serializable]
    public class DFileList
    {
        public List<DFile> list;

        public DFileList()
        {
            list = new List<DFile>();
        }

        public DFileList(ReadData rd)
        {
            list = new List<DFile>();
            // Any other marker leaves the list empty instead of throwing, and nothing further is
            // read.
            string detect = rd.ReadMs(6);
            if (detect.Equals("CDLIST"))
            {
                rd.ReadInt();//版本
                int size = rd.ReadInt();
                for (int i = 0; i < size; i++)
                {
                    DFile dFile = new DFile();
                    // The from value is read and discarded. writeFileList writes 0 in its place.
                    rd.ReadInt();//from
                    dFile.point = rd.ReadInt();
                    dFile.length = rd.ReadInt();
                    dFile.name = rd.ReadString();
                    list.Add(dFile);
                }
            }
        }

        public byte[] writeFileList()
        {
            WriteData wd = new WriteData();
            wd.aMString("CDLIST");
            // The version value is written but never checked when the table is read back.
            wd.aInt(1);//版本
            wd.aInt(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                wd.aInt(0);//from
                wd.aInt(list[i].point);
                wd.aInt(list[i].length);
                wd.aString(list[i].name);
            }
            return wd.getByts();
        }

        [Serializable]
        public class DFile
        {
            /// <summary>
            /// 源文件（只在打包时使用，不写入列表）
            /// </summary>
            public string path;
            public string name;
            public int point;
            public int length;
        }
    }
}
