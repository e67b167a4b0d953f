using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 自定义控件。布局：Int32 id，名字，初始化、初始化后、更新三个事件，Int32 控件数 + 控件。
    /// </summary>
    [Serializable]
    public class DUISelfCtrl
    {
        public int id;
        public string name;
        public DUIEvent initEvent;
        public DUIEvent initAfterEvent;
        public DUIEvent updateEvent;
        public List<DUICtrlBase> ctrls;

        /// <summary>
        /// This differs from DUIMain in having no close event, so the two layouts are not
        /// interchangeable.
        /// </summary>
        public DUISelfCtrl(ReadData rd)
        {
            id = rd.ReadInt();
            name = rd.ReadString();
            initEvent = new DUIEvent(rd);
            initAfterEvent = new DUIEvent(rd);
            updateEvent = new DUIEvent(rd);
            ctrls = new List<DUICtrlBase>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                ctrls.Add(DUICtrlBase.read(rd));
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            // A null name is stored as "", so it reads back as "".
            wd.aString(name ?? "");
            wd.aByte(initEvent.write());
            wd.aByte(initAfterEvent.write());
            wd.aByte(updateEvent.write());
            wd.aInt(ctrls.Count);
            for (int i = 0; i < ctrls.Count; i++)
            {
                wd.aByte(ctrls[i].write());
            }
            return wd.getByts();
        }
    }
}
