using System;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 区域。布局：点击、按下、悬停、离开、长按五个事件。
    /// </summary>
    [Serializable]
    public class DUIRegion : DUICtrlBase
    {
        public DUIEvent clickEvent;
        public DUIEvent downEvent;
        public DUIEvent hoverEvent;
        public DUIEvent leaveEvent;
        public DUIEvent longEvent;

        /// <summary>
        /// The kind Int16 has already been consumed by DUICtrlBase.read.
        /// </summary>
        public DUIRegion(ReadData rd)
        {
            clickEvent = new DUIEvent(rd);
            downEvent = new DUIEvent(rd);
            hoverEvent = new DUIEvent(rd);
            leaveEvent = new DUIEvent(rd);
            // This long-press event is the only layout difference from DUIButton.
            longEvent = new DUIEvent(rd);
        }

        protected override short kind()
        {
            // This must stay 3 to match DUICtrlBase.read.
            return 3;
        }

        protected override void writeBody(WriteData wd)
        {
            wd.aByte(clickEvent.write());
            wd.aByte(downEvent.write());
            wd.aByte(hoverEvent.write());
            wd.aByte(leaveEvent.write());
            wd.aByte(longEvent.write());
        }
    }
}
