/*
 * Keeps the project's list of named scripts. Both the file constructor and the ReadData
 * constructor fill the list through read, and write produces the same layout again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 项目脚本列表。布局与游戏的 Scripts.rvdata2 相同：Int32 数量，然后每个脚本一个名字和一段代码
    /// （字符串为 Int32 字节长度加 UTF-8）。
    /// </summary>
    [Serializable]
    public class DScript
    {
        public List<DScriptItem> list;

        public DScript()
        {
            list = new List<DScriptItem>();
        }

        /// <summary>
        /// A missing file gives an empty list.
        /// </summary>
        public DScript(string file)
        {
            list = new List<DScriptItem>();
            if (File.Exists(file))
            {
                read(new ReadData(file));
            }
        }

        public DScript(ReadData rd)
        {
            list = new List<DScriptItem>();
            read(rd);
        }

        /// <summary>
        /// Reads exactly the stored count of name and code pairs; a count of zero or less adds
        /// none.
        /// </summary>
        private void read(ReadData rd)
        {
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                DScriptItem item = new DScriptItem();
                item.name = rd.ReadString();
                item.script = rd.ReadString();
                list.Add(item);
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                // A null name or code is written as an empty string, so every item still writes
                // two strings and the count stays right.
                wd.aString(list[i].name ?? "");
                wd.aString(list[i].script ?? "");
            }
            return wd.getByts();
        }

        [Serializable]
        public class DScriptItem
        {
            public string name;
            public string script;
        }
    }
}
