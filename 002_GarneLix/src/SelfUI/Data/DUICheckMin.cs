using System;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 选择框的一个选项。布局：改变、执行两个事件。
    /// </summary>
    [Serializable]
    public class DUICheckMin
    {
        public DUIEvent changeEvent;
        public DUIEvent doEvent;

        /// <summary>
        /// An option is not a control, so no kind prefix is written or read.
        /// </summary>
        public DUICheckMin(ReadData rd)
        {
            changeEvent = new DUIEvent(rd);
            doEvent = new DUIEvent(rd);
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            // The order is change, then do, as the constructor reads them.
            wd.aByte(changeEvent.write());
            wd.aByte(doEvent.write());
            return wd.getByts();
        }
    }
}
