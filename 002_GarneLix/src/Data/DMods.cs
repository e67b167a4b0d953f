/*
 * Keeps a project's installed mods and moves them to and from disk. load and save use the same
 * layout: a count, then that many Mod records, each a DModProject block, a DScript block and a DUI
 * block in that order. addMod first unpacks the mod's files into the project's res folder, then
 * optionally merges its UI, and only after that lists the mod. As a result, a failed file write
 * leaves mods unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
            /// 布局（与播放器的 data.mods 相同，见 README）：DModProject 块（DModProject.write），DScript 块，DUI 块。
            /// </summary>
            public Mod(ReadData rd, bool readoverrideUI)
            {
                project = new DModProject();
                // The script and UI blocks are read from the same stream right after the project
                // block, so this order must match write.
                project.load(rd, readoverrideUI);
                key = project.key;
                script = new DScript(rd);
                uis = new DUI(rd);
            }
            public Mod(DModOut mod)
            {
                project = mod.project;
                key = project.key;
                script = mod.script;
                uis = mod.uis;
            }
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aByte(project.write(false));
                wd.aByte(script.write());
                wd.aByte(uis.write());
                return wd.getByts();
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
        public void load(string file, bool readoverrideUI)
        {
            ReadData rd = new ReadData(file);
            // The list is replaced rather than appended to, so load discards any mods already
            // held.
            mods = new List<Mod>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                mods.Add(new Mod(rd, readoverrideUI));
            }
        }
        /// <summary>
        /// 加入一个 MOD 包：它附带的文件解到工程的 res 目录（打包时的相对位置），
        /// overrideUI 时它的界面并入工程界面 RV.UIs（由调用者保存）。写文件失败返回 false，不加入。
        /// </summary>
        public bool addMod(DModOut mod, string file, bool overrideUI)
        {
            try
            {
                for (int i = 0; i < mod.files.list.Count; i++)
                {
                    DFileList.DFile f = mod.files.list[i];
                    byte[] data = new byte[f.length];
                    // Each file's bytes are cut from mod.pack starting at point. A file with point
                    // 100 and length 20 takes pack[100] through pack[119].
                    Array.Copy(mod.pack, f.point, data, 0, f.length);
                    // No separator is added after "res", so a name of "/img/a.png" lands at
                    // res/img/a.png.
                    WriteData.writeFile(data, RV.WorkPath + "res" + f.name);
                }
            }
            catch (IOException)
            {
                // Files written before the failure remain on disk; only the mod record is skipped.
                return false;
            }
            if (overrideUI)
            {
                mod.project.uis.addUI(RV.UIs);
            }
            mods.Add(new Mod(mod));
            return true;
        }
        // 写出 MOD 表：个数，然后逐个 MOD
        public void save(string file)
        {
            WriteData wd = new WriteData();
            wd.aInt(mods.Count);
            for (int i = 0; i < mods.Count; i++)
            {
                wd.aByte(mods[i].write());
            }
            WriteData.writeFile(wd.getByts(), file);
        }
        // 按 key 查找，找不到返回 null
        public Mod findMod(string key)
        {
            // With duplicate keys, the first matching mod is returned.
            return mods.Find(m => m.key == key);
        }
    }
}
