using System;
using System.Collections.Generic;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.mod;
using garneLix.SelfUI.Data;

namespace garneLix.Data
{
    //工程已安装的MOD
    [Serializable]
    public class DMods
    {
        [Serializable]
        public class Mod
        {
            public string key;
            public DModProject project;
            public DScript script;
            public DUI uis;
            /// <summary>
            /// 布局与播放器的 data.mods 相同（见 README）：工程名、DModJs 块、DScript 块。
            /// </summary>
            public Mod(ReadData rd, bool readoverrideUI)
            {
                project = new DModProject();
                project.name = rd.ReadString();
                project.js = new DModJs(rd);
                key = project.key;
                script = new DScript(rd);
                uis = new DUI("");
            }
        }

        public List<Mod> mods;

        public DMods()
        {
            mods = new List<Mod>();
        }
        /// <summary>
        /// 读取 MOD 表：个数，然后逐个 MOD。
        /// </summary>
        public void load(string file, bool flag)
        {
            ReadData rd = new ReadData(file);
            mods = new List<Mod>();
            int l = rd.ReadInt();
            for (int i = 0; i < l; i++)
            {
                mods.Add(new Mod(rd, flag));
            }
        }
        // 按 key 查找，找不到返回 null
        public Mod findMod(string key)
        {
            return mods.Find(m => m.key == key);
        }
    }
}
