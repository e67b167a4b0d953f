/*
 * Packs several files into one file. addFile records paths, and ToArray reads the files into one
 * byte array, recording each file's offset and length. writeFile stores the file list followed by
 * that array, and the file constructor reads the same two parts back in that order. getFile cuts a
 * single file's bytes out of the array. ToArray has to run after the last addFile and before
 * writeFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarneLix.Data;
using GarneLix.Root;

namespace garneLix.pack
{
    /// <summary>
    /// 打包文件：文件列表（DFileList，CDLIST），然后是所有文件的数据直到文件末尾。
    /// 文件名是相对 WorkPath 的路径。
    /// </summary>
    public class DPack
    {
        public DFileList fileList;
        public byte[] pack;

        public DPack()
        {
            fileList = new DFileList();
            pack = new byte[0];
        }

        public DPack(string file)
        {
            ReadData rd = new ReadData(file);
            fileList = new DFileList(rd);
            pack = rd.ReadByteToEnd();
        }

        /// <summary>
        /// Records the file; its bytes are taken in ToArray.
        /// </summary>
        public void addFile(string file)
        {
            DFileList.DFile f = new DFileList.DFile();
            f.path = file;
            // With WorkPath 'C:\p\', the file 'C:\p\img\a.png' is named 'img\a.png'. A file
            // outside that folder keeps only its file name, 'a.png'.
            f.name = file.StartsWith(RV.WorkPath) ? file.Substring(RV.WorkPath.Length) : Path.GetFileName(file);
            fileList.list.Add(f);
        }

        /// <summary>
        /// 把加入的文件连成 pack，并记下每个文件的位置和长度
        /// </summary>
        public void ToArray()
        {
            List<byte> all = new List<byte>();
            for (int i = 0; i < fileList.list.Count; i++)
            {
                DFileList.DFile f = fileList.list[i];
                byte[] data = File.ReadAllBytes(f.path);
                // Offsets count from the start of pack. Files of 10 and 4 bytes get points 0 and
                // 10, and the pack is 14 bytes long.
                f.point = all.Count;
                f.length = data.Length;
                all.AddRange(data);
            }
            pack = all.ToArray();
        }

        /// <summary>
        /// The file's bytes, or null when they lie outside the pack.
        /// </summary>
        public byte[] getFile(DFileList.DFile file)
        {
            // With a 14-byte pack, point 10 with length 4 returns four bytes, while point 12 with
            // length 4 returns null.
            if (file.point < 0 || file.length < 0 || file.point + file.length > pack.Length)
            {
                return null;
            }
            byte[] data = new byte[file.length];
            Array.Copy(pack, file.point, data, 0, file.length);
            return data;
        }

        public void writeFile(string path)
        {
            WriteData wd = new WriteData();
            wd.aByte(fileList.writeFileList());
            wd.aByte(pack);
            WriteData.writeFile(wd.getByts(), path);
        }
    }
}
