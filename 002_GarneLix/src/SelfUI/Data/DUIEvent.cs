using System;
using System.Collections.Generic;
using GarneLix.Data;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 界面的一个事件（初始化、点击……）执行的事件列表。布局：Int32 数量 + 事件。
    /// </summary>
    [Serializable]
    public class DUIEvent
    {
        public List<DEvent> eventEvents;

        public DUIEvent(ReadData rd)
        {
            eventEvents = new List<DEvent>();
            // A count of zero gives an empty list.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                DEvent e = new DEvent();
                // Each DEvent reads itself from rd in sequence, so save() must write exactly what
                // read() consumes.
                e.read(rd);
                eventEvents.Add(e);
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(eventEvents.Count);
            for (int i = 0; i < eventEvents.Count; i++)
            {
                wd.aByte(eventEvents[i].save());
            }
            return wd.getByts();
        }
    }
}
