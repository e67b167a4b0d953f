/*
 * Describes a particle animation by a short id, a name and an ordered list of picture file names.
 * They are read and written in that order, with the file count first.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 粒子动画：粒子图片列表。布局：Int16 id，名字，Int32 数量 + 文件名。
    /// </summary>
    [Serializable]
    public class DResAnimParticle : DResAnimBase
    {
        public List<string> files;

        public DResAnimParticle(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
            files = new List<string>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                files.Add(rd.ReadString());
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name ?? "");
            wd.aInt(files.Count);
            for (int i = 0; i < files.Count; i++)
            {
                // Null names are written as empty strings, so the count still matches the strings
                // that follow.
                wd.aString(files[i] ?? "");
            }
            return wd.getByts();
        }
    }
}
