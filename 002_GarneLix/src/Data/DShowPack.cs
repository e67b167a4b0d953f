/*
 * Reads a downloaded pack as a key string followed by every remaining byte, and write rebuilds
 * that layout at a new path with the payload unchanged.
 */
using System;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 集市下载的演出脚本包（.showpack）：字符串 key，然后是脚本数据直到文件末尾。
    /// </summary>
    public class DShowPack
    {
        public string key;
        private byte[] data;

        public DShowPack(string file)
        {
            ReadData rd = new ReadData(file);
            key = rd.ReadString();
            data = rd.ReadByteToEnd();
        }

        public void write(string path)
        {
            WriteData wd = new WriteData();
            wd.aString(key ?? "");
            wd.aByte(data);
            WriteData.writeFile(wd.getByts(), path);
        }
    }
}
