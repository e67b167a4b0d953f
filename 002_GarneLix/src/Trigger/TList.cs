using System.Collections.Generic;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;

namespace GarneLix.Trigger
{
    /// <summary>
    /// 硬规则剧情的事件列表：事件树按深度优先一行一个事件，每个子事件列表（与最外层列表）之后有一行结束行（事件 -77，
    /// parent 为该列表的主人，不在列表中）。选中时 onSelect，插入后 onChange。
    /// </summary>
    public class TList : ListBox
    {
        public delegate void iFDelegate();
        public event iFDelegate onChange = null;
        public event iFDelegate onSelect = null;

        DMapBase map;
        List<DEvent> events;

        public TList()
        {
            SelectionChanged += TList_SelectionChanged;
        }

        private void TList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItem != null && onSelect != null)
                onSelect();
        }

        public void init(DMapBase map, List<DEvent> events)
        {
            this.map = map;
            this.events = events;
            Items.Clear();
            addRows(events, null);
        }

        private void addRows(List<DEvent> list, DEvent owner)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Items.Add(new ListBoxItem() { Content = list[i] });
                if (list[i].events != null)
                    addRows(list[i].events, list[i]);
            }
            DEvent end = new DEvent(owner);
            end.code = -77;
            Items.Add(new ListBoxItem() { Content = end });
        }

        /// <summary>
        /// Puts list into the selected row's list, index places after the selected row (0: in its place, the
        /// selected row moves down); on an end row the events go to the end of that row's list. The selection
        /// stays at the same row number.
        /// </summary>
        public void InsertEvent(List<DEvent> list, int index)
        {
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DEvent now = lbi == null ? null : lbi.Content as DEvent;
            DEvent owner = now == null ? null : now.parent;
            List<DEvent> target = owner == null ? events : owner.events;
            int at = now == null ? -1 : target.IndexOf(now);
            at = at == -1 ? target.Count : System.Math.Min(at + index, target.Count);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].parent = owner;
                target.Insert(at + i, list[i]);
            }
            int selected = SelectedIndex;
            init(map, events);
            SelectedIndex = selected;
            RV.isSave = false;
            if (onChange != null)
                onChange();
        }

        /// <summary>
        /// The scene up to evt: every event before it in the list and evt itself; with updateNow the main plane
        /// shows it.
        /// </summary>
        public DShowData makeShowNow(DEvent evt, bool updateNow)
        {
            if (evt == null) return null;
            List<DEvent> all = new List<DEvent>();
            for (int i = 0; i < Items.Count; i++)
            {
                DEvent e = (Items[i] as ListBoxItem).Content as DEvent;
                if (e.code != -77)
                    all.Add(e);
                if (e == evt)
                    break;
            }
            DShowData dsd = new DShowData(all);
            if (updateNow)
            {
                RV.MainWindow.mainPlaneAVG.canvas.eventNow = evt;
                RV.MainWindow.mainPlaneAVG.canvas.updateDraw(dsd, new DRegion(null, false));
            }
            return dsd;
        }

        public void updateNowSelect()
        {
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            if (lbi == null) return;
            object et = lbi.Content;
            lbi.Content = null;
            lbi.Content = et;
        }
    }
}
