using System;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 按钮。布局：点击、按下、悬停、离开四个事件。
    /// </summary>
    [Serializable]
    public class DUIButton : DUICtrlBase
    {
        public DUIEvent clickEvent;
        public DUIEvent downEvent;
        public DUIEvent hoverEvent;
        public DUIEvent leaveEvent;

        /// <summary>
        /// The kind Int16 is not read here, because DUICtrlBase.read has already consumed it.
        /// </summary>
        public DUIButton(ReadData rd)
        {
            clickEvent = new DUIEvent(rd);
            downEvent = new DUIEvent(rd);
            hoverEvent = new DUIEvent(rd);
            leaveEvent = new DUIEvent(rd);
        }

        protected override short kind()
        {
            // This must stay 1 to match DUICtrlBase.read.
            return 1;
        }

        protected override void writeBody(WriteData wd)
        {
            // Events are written in the same order the constructor reads them.
            wd.aByte(clickEvent.write());
            wd.aByte(downEvent.write());
            wd.aByte(hoverEvent.write());
            wd.aByte(leaveEvent.write());
        }
    }
}
