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
            /// 布局与 DModOut 包的前三块相同：工程、脚本，工程版本 101 起再有 UI 块。key 取工程的 key。
            /// </summary>
            public Mod(ReadData rd, bool readoverrideUI)
            {
                project = new DModProject();
                project.load(rd, readoverrideUI);
                key = project.key;
                script = new DScript(rd);
                if (project.codeNow >= 101)
                {
                    uis = new DUI(rd);
                }
                else
                {
                    uis = new DUI("");
                }
            }
        }

        public List<Mod> mods;

        public DMods()
        {
            mods = new List<Mod>();
        }
        /// <summary>
        /// 读取 MOD 表：个数，然后逐个 MOD。flag 传给 DModProject.load：false 时工程块不带尾部的
        /// overrideUI（与 DModOut 包中的工程块相同）。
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
