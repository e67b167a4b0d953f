/*
 * A sound setting made of a file name and a volume; the default is an empty file name at volume
 * 100.
 */
using System;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 音效设定：文件与音量。布局：字符串 file，Int16 volume。
    /// </summary>
    [Serializable]
    public class DSetSound
    {
        public string file;
        public short volume;

        public DSetSound()
        {
            file = "";
            volume = 100;
        }

        public DSetSound(ReadData rd)
        {
            file = rd.ReadString();
            volume = rd.ReadShort();
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            // A null file is written as an empty string, so the layout always holds both fields.
            wd.aString(file ?? "");
            wd.aShort(volume);
            return wd.getByts();
        }
    }
}
