/*
 * Keeps the editor's own settings, loads them from a fixed file in the program folder and writes
 * them back. load starts from the defaults and overwrites them field by field, in the same order
 * save writes them. A missing file or any read error gives the defaults. Recent-project entries
 * carry a time string set from the local clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 编辑器自己的设置，保存在编辑器目录下的 Tools.ifset（布局见 README）：
    /// Int32 language，bool isMaxWin，downPath，Int32 数量 + (Int32 id, 路径) downPack，
    /// Int32 数量 + (Name, projectKey, workPath, time) oldpj。
    /// </summary>
    public class DTools
    {
        /// <summary>
        /// 0 = not chosen yet (MainWindow then asks), 1 English, 2 Chinese...
        /// </summary>
        public int language;
        public bool isMaxWin;
        /// <summary>
        /// 集市下载目录
        /// </summary>
        public string downPath;
        /// <summary>
        /// 已下载的集市资源：编号 → 本地文件
        /// </summary>
        public Dictionary<int, string> downPack;
        /// <summary>
        /// 最近打开的项目，最新的在前
        /// </summary>
        public List<pjmin> oldpj;

        public DTools()
        {
            language = 0;
            isMaxWin = false;
            // The default download folder sits under the program folder and ends with a backslash.
            downPath = AppDomain.CurrentDomain.BaseDirectory + @"Download\";
            downPack = new Dictionary<int, string>();
            oldpj = new List<pjmin>();
        }

        private static string FileName()
        {
            // Built on the program's base directory, so these settings belong to the editor
            // install, not to a project.
            return AppDomain.CurrentDomain.BaseDirectory + "Tools.ifset";
        }

        /// <summary>
        /// A missing or unreadable settings file gives the defaults.
        /// </summary>
        public static DTools load()
        {
            DTools t = new DTools();
            if (!File.Exists(FileName()))
            {
                return t;
            }
            try
            {
                ReadData rd = new ReadData(FileName());
                t.language = rd.ReadInt();
                t.isMaxWin = rd.ReadBool();
                t.downPath = rd.ReadString();
                int count = rd.ReadInt();
                for (int i = 0; i < count; i++)
                {
                    int id = rd.ReadInt();
                    // The indexer is used, so a repeated id keeps the later path instead of
                    // throwing as Add would.
                    t.downPack[id] = rd.ReadString();
                }
                count = rd.ReadInt();
                for (int i = 0; i < count; i++)
                {
                    pjmin p = new pjmin();
                    p.Name = rd.ReadString();
                    p.projectKey = rd.ReadString();
                    p.workPath = rd.ReadString();
                    p.time = rd.ReadString();
                    t.oldpj.Add(p);
                }
                return t;
            }
            catch
            {
                // Any failure discards the partly read object and returns fresh defaults, so
                // half-loaded settings are not returned.
                return new DTools();
            }
        }

        public void save()
        {
            WriteData wd = new WriteData();
            wd.aInt(language);
            wd.aBool(isMaxWin);
            // Null strings are written as empty ones, so every entry keeps its fixed number of
            // fields.
            wd.aString(downPath ?? "");
            wd.aInt(downPack.Count);
            // The pairs are written in enumeration order; load rebuilds the map by key, so that
            // order does not matter.
            foreach (KeyValuePair<int, string> kv in downPack)
            {
                wd.aInt(kv.Key);
                wd.aString(kv.Value ?? "");
            }
            wd.aInt(oldpj.Count);
            for (int i = 0; i < oldpj.Count; i++)
            {
                wd.aString(oldpj[i].Name ?? "");
                wd.aString(oldpj[i].projectKey ?? "");
                wd.aString(oldpj[i].workPath ?? "");
                wd.aString(oldpj[i].time ?? "");
            }
            WriteData.writeFile(wd.getByts(), FileName());
        }

        /// <summary>
        /// 最近项目
        /// </summary>
        public class pjmin
        {
            public string Name;
            public string projectKey;
            public string workPath;
            /// <summary>
            /// 最后打开的时间
            /// </summary>
            public string time;

            public void setTime()
            {
                // Local time to the minute in 24-hour form; because it is text, it is saved and
                // loaded exactly as written.
                time = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            }
        }
    }
}
