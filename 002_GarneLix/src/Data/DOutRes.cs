/*
 * Holds an exported bundle as a picture directory tree plus one packed byte array, and converts
 * that array to and from a DPack. packFiles builds the array as a CDLIST file table followed by
 * DPack's data. unpack reads those same two parts back in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarneLix.Root;
using garneLix.pack;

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
                // Keeps the empty tree and empty pack set by this().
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
                // Any read failure resets both fields, so a half-read file never leaves picDir
                // filled while pack is missing.
                picDir = new DTreeBase("");
                pack = new byte[0];
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aByte(picDir.write());
            // The length prefix lets the reading constructor take exactly pack.Length bytes back.
            wd.aInt(pack.Length);
            wd.aByte(pack);
            return wd.getByts();
        }

        /// <summary>
        /// 把工程里的文件（完整路径）打成 pack：garneLix.pack.DPack 的布局，文件列表（名字相对 WorkPath）+ 全部数据
        /// </summary>
        public void packFiles(IEnumerable<string> files)
        {
            DPack p = new DPack();
            foreach (string f in files)
            {
                p.addFile(f);
            }
            // Called before fileList and pack are read from p.
            p.ToArray();
            WriteData wd = new WriteData();
            wd.aByte(p.fileList.writeFileList());
            wd.aByte(p.pack);
            pack = wd.getByts();
        }

        /// <summary>
        /// pack 里的文件（DPack.getFile 取出每个文件的数据）
        /// </summary>
        public DPack unpack()
        {
            ReadData rd = new ReadData(pack);
            DPack p = new DPack();
            p.fileList = new DFileList(rd);
            // Everything after the file table becomes p.pack.
            p.pack = rd.ReadByteToEnd();
            return p;
        }
    }
}
