using System;
using System.Collections.Generic;
using System.Windows.Media;
using GarneLix.Data;
using GarneLix.Root;

namespace garneLix.DataAvg
{
    /// <summary>
    /// 剧情的区块树（非硬规则剧情）。type 0 的区块装着事件 events；其他区块（标题 type 1、分支 type 1000）
    /// 是一个带 code 和 args 的事件头，子区块在 regions 里。
    /// 布局：Int32 type，Int16 code，Int32 参数数 + 参数，Int32 事件数 + 事件，
    /// Int32 子区块数（-3398 = 没有子区块列表）+ 子区块。
    /// </summary>
    [Serializable]
    public class DRegion
    {
        public int type;
        public short code;
        public string[] args;
        public List<DEvent> events;
        /// <summary>
        /// null = no child list (type 0 blocks), unlike an empty list.
        /// </summary>
        public List<DRegion> regions;
        /// <summary>
        /// Not written by write(); the reader sets it for each child.
        /// </summary>
        public DRegion parent;

        [NonSerialized]
        private object img;
        [NonSerialized]
        private object imgShown;

        /// <summary>
        /// 预览图缓存（DShowData 画出）
        /// </summary>
        public ImageSource image { get { return (ImageSource)img; } set { img = value; } }
        /// <summary>
        /// 列表里显示的预览图
        /// </summary>
        public ImageSource Image { get { return (ImageSource)imgShown; } set { imgShown = value; } }

        public int Deep { get { int deep = 0; DRegion r = this; while (r.parent != null) { deep++; r = r.parent; } return deep; } }

        /// <summary>
        /// autoAdd appends the new block to parent.regions.
        /// </summary>
        public DRegion(DRegion parent, bool autoAdd)
        {
            this.parent = parent;
            type = 0;
            code = 0;
            args = new string[0];
            events = new List<DEvent>();
            regions = null;
            if (autoAdd)
            {
                addParent();
            }
        }

        public DRegion(ReadData rd)
        {
            type = rd.ReadInt();
            code = rd.ReadShort();
            args = new string[rd.ReadInt()];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = rd.ReadString();
            }
            events = new List<DEvent>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                DEvent e = new DEvent();
                e.read(rd);
                events.Add(e);
            }
            count = rd.ReadInt();
            if (count >= 0)
            {
                regions = new List<DRegion>();
                for (int i = 0; i < count; i++)
                {
                    DRegion r = new DRegion(rd);
                    r.parent = this;
                    regions.Add(r);
                }
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(type);
            wd.aShort(code);
            wd.aInt(args.Length);
            for (int i = 0; i < args.Length; i++)
            {
                wd.aString(args[i] ?? "");
            }
            wd.aInt(events.Count);
            for (int i = 0; i < events.Count; i++)
            {
                wd.aByte(events[i].save());
            }
            if (regions == null)
            {
                wd.aInt(-3398);
            }
            else
            {
                wd.aInt(regions.Count);
                for (int i = 0; i < regions.Count; i++)
                {
                    wd.aByte(regions[i].write());
                }
            }
            return wd.getByts();
        }

        /// <summary>
        /// 列表中的文本：type 0 是它的事件，一行一个；其他区块按事件头显示。
        /// </summary>
        public override string ToString()
        {
            if (type == 0)
            {
                return string.Join("\n", events.ConvertAll(e => e.ToString()));
            }
            DEvent head = new DEvent();
            head.code = code;
            head.args = args;
            return head.ToString();
        }

        /// <summary>
        /// Puts this block into parent.regions at index (-1 = at the end); a block without parent is
        /// left alone.
        /// </summary>
        public void addParent(int index = -1)
        {
            if (parent != null)
            {
                if (index == -1)
                {
                    parent.regions.Add(this);
                }
                else
                {
                    parent.regions.Insert(index, this);
                }
            }
        }

        /// <summary>
        /// 区块树转为事件列表：type 0 的区块换成它的事件，其他区块换成一个事件（code、args），子区块成为它的子事件。
        /// keep true hands back the blocks' own event objects (for a look at the scene); false gives
        /// the top events of each block as new events whose parent is the event made for the
        /// enclosing block, so the list can stand as a story's own events.
        /// </summary>
        public static List<DEvent> regionsToEvents(List<DRegion> regions, bool keep = false)
        {
            return toEvents(regions, keep, null);
        }

        private static List<DEvent> toEvents(List<DRegion> regions, bool keep, DEvent parent)
        {
            List<DEvent> list = new List<DEvent>();
            for (int i = 0; i < regions.Count; i++)
            {
                DRegion r = regions[i];
                if (r.type == 0)
                {
                    for (int j = 0; j < r.events.Count; j++)
                    {
                        if (keep)
                        {
                            list.Add(r.events[j]);
                        }
                        else
                        {
                            DEvent e = new DEvent(parent);
                            e.code = r.events[j].code;
                            e.args = r.events[j].args;
                            e.events = r.events[j].events;
                            list.Add(e);
                        }
                    }
                }
                else
                {
                    DEvent e = new DEvent(parent);
                    e.code = r.code;
                    e.args = r.args;
                    if (r.regions != null)
                    {
                        e.events = toEvents(r.regions, keep, e);
                    }
                    list.Add(e);
                }
            }
            return list;
        }

        /// <summary>
        /// For the path to a block (see TListE.findTop): only the events of its type 0 blocks, in
        /// order; the title and branch blocks on the path are the ones being stood in, not run.
        /// </summary>
        public static List<DEvent> regionsToEventsSp(List<DRegion> regions)
        {
            List<DEvent> list = new List<DEvent>();
            for (int i = 0; i < regions.Count; i++)
            {
                if (regions[i].type == 0)
                {
                    list.AddRange(regions[i].events);
                }
            }
            return list;
        }
    }
}
