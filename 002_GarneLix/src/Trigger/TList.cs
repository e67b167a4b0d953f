/*
 * Shows a tree of events as a flat list. init walks the lists depth-first, adding one row per
 * event and, after each list, an end row (code -77) whose parent is that list's owner. Each
 * insert, replace or delete changes the events lists behind the rows; changed() then rebuilds all
 * rows, keeps the selected row number, marks the project unsaved and raises onChange. End rows are
 * built anew on every rebuild and act as insertion points. makeShowNow reads the rows in display
 * order to build the scene up to an event.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;

namespace GarneLix.Trigger
{
    /// <summary>
    /// 硬规则剧情的事件列表：事件树按深度优先一行一个事件，每个子事件列表（与最外层列表）之后有一行结束行（事件 -77，
    /// parent 为该列表的主人，不在列表中）。选中时 onSelect，插入、修改、删除后 onChange。
    /// 双击结束行（或空白处）用 TEventSelect 插入事件，双击事件行修改它，Delete 键删除选中的事件。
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
            MouseDoubleClick += TList_MouseDoubleClick;
            KeyDown += TList_KeyDown;
        }

        private void TList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Finds the row holding the clicked element. A click on empty space gives null and
            // clears the selection, so the new event is inserted at the end of the outer list.
            ListBoxItem lbi = ContainerFromElement(this, e.OriginalSource as DependencyObject) as ListBoxItem;
            SelectedItem = lbi;
            DEvent now = lbi == null ? null : lbi.Content as DEvent;
            // An end row or no row means insert; an event row means replace.
            bool insert = now == null || now.code == -77;
            TEventSelect w = insert ? new TEventSelect(map) : new TEventSelect(map, now);
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() != true || w.RData == null)
                return;
            if (insert)
            {
                InsertEvent(new List<DEvent>() { w.RData }, 0);
                return;
            }
            // Replaces the event at its own index in the list that holds it, so its siblings keep
            // their order and the new event takes its parent.
            List<DEvent> target = now.parent == null ? events : now.parent.events;
            w.RData.parent = now.parent;
            target[target.IndexOf(now)] = w.RData;
            changed();
        }

        private void TList_KeyDown(object sender, KeyEventArgs e)
        {
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DEvent now = lbi == null ? null : lbi.Content as DEvent;
            // Delete is ignored on end rows and when nothing is selected.
            if (e.Key != Key.Delete || now == null || now.code == -77)
                return;
            (now.parent == null ? events : now.parent.events).Remove(now);
            changed();
            e.Handled = true;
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
            // owner is null for the outermost list, so that end row has no parent, and inserting
            // there goes into events.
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
            // Example: with the selected event at index 2 in its list, index 0 inserts at 2
            // (before it) and index 1 inserts at 3 (after it). An end row, or no selection, puts
            // the events at the end.
            int at = now == null ? -1 : target.IndexOf(now);
            at = at == -1 ? target.Count : System.Math.Min(at + index, target.Count);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].parent = owner;
                target.Insert(at + i, list[i]);
            }
            changed();
        }

        /// <summary>
        /// Rows built again at the same selected row number; the project is unsaved and onChange raised.
        /// </summary>
        private void changed()
        {
            // The row number is kept rather than the item, because init replaces every item.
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
            // Walks rows in display order, so events inside earlier branches also count as before
            // evt; end rows are left out.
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
            // Setting Content to null and back makes the row draw the same event again after its
            // fields changed in place.
            lbi.Content = null;
            lbi.Content = et;
        }
    }
}
