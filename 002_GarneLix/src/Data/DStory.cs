/*
 * Holds one story scene and converts it to and from bytes. A story keeps both an event list and a
 * region list, and write stores both whatever isHard selects, so switching modes keeps the other
 * content. Revoke restores content from an undo snapshot.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;
using garneLix.DataAvg;

namespace GarneLix.Data
{
    /// <summary>
    /// 剧情（场景）。isHard 为 true 时内容是事件列表 events，否则是区块树 regions。
    /// 布局：Int32 id，名字，bool isHard，Int32 事件数 + 事件，Int32 区块数 + 区块。
    /// </summary>
    [Serializable]
    public class DStory : DMapBase
    {
        public int id;
        public string name;
        public bool isHard;
        public List<DEvent> events;
        public List<DRegion> regions;
        /// <summary>
        /// 本剧情的撤销栈（RF.RevokeSave / RevokeLoad），不存档
        /// </summary>
        [NonSerialized]
        public List<byte[]> revokes;

        /// <summary>
        /// A new story starts in region mode with both lists empty.
        /// </summary>
        public DStory(int id, string name)
        {
            this.id = id;
            this.name = name;
            isHard = false;
            events = new List<DEvent>();
            regions = new List<DRegion>();
        }

        public DStory(ReadData rd)
        {
            id = rd.ReadInt();
            name = rd.ReadString();
            isHard = rd.ReadBool();
            events = new List<DEvent>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                DEvent e = new DEvent();
                e.read(rd);
                events.Add(e);
            }
            regions = new List<DRegion>();
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                // Each DRegion reads its own bytes from the shared reader, so DRegion's write and
                // its reading constructor must agree.
                regions.Add(new DRegion(rd));
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            // A null name is written as an empty string.
            wd.aString(name ?? "");
            wd.aBool(isHard);
            wd.aInt(events.Count);
            for (int i = 0; i < events.Count; i++)
            {
                wd.aByte(events[i].save());
            }
            wd.aInt(regions.Count);
            for (int i = 0; i < regions.Count; i++)
            {
                wd.aByte(regions[i].write());
            }
            return wd.getByts();
        }

        /// <summary>
        /// 撤销：取回快照的内容（编号与名字不变）
        /// </summary>
        public void Revoke(DStory data)
        {
            isHard = data.isHard;
            // The snapshot's lists are taken over, not copied, so the snapshot and this story
            // share them afterwards.
            events = data.events;
            regions = data.regions;
        }
    }
}
