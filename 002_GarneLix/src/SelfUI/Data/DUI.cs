using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 项目的界面与自定义控件，保存在 WorkPath 下的 Font.bin。
    /// 布局：key，Int32 界面数 + 界面（DUIMain），Int32 自定义控件数 + 控件（DUISelfCtrl）。
    /// </summary>
    [Serializable]
    public class DUI
    {
        public string key;
        public List<DUIMain> uis;
        public List<DUISelfCtrl> ctrls;

        /// <summary>
        /// A new project starts with no interfaces and no custom controls.
        /// </summary>
        public DUI(string key)
        {
            this.key = key;
            uis = new List<DUIMain>();
            ctrls = new List<DUISelfCtrl>();
        }

        public DUI(ReadData rd)
        {
            // The read order must match write(): the key, then the interfaces, then the controls.
            key = rd.ReadString();
            uis = new List<DUIMain>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                uis.Add(new DUIMain(rd));
            }
            ctrls = new List<DUISelfCtrl>();
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                ctrls.Add(new DUISelfCtrl(rd));
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            // A null key is stored as "", so it reads back as "".
            wd.aString(key ?? "");
            wd.aInt(uis.Count);
            for (int i = 0; i < uis.Count; i++)
            {
                wd.aByte(uis[i].write());
            }
            wd.aInt(ctrls.Count);
            for (int i = 0; i < ctrls.Count; i++)
            {
                wd.aByte(ctrls[i].write());
            }
            return wd.getByts();
        }

        public void save()
        {
            // WorkPath must end with a separator. For example, "C:\p\" gives "C:\p\Font.bin".
            WriteData.writeFile(write(), RV.WorkPath + "Font.bin");
        }
    }
}
