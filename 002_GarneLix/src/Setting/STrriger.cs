/*
 * Keeps the list box, the name box and the event list in step with the common events taken from
 * the settings window. initAVG binds the collection and builds the rows, and each selection change
 * loads the chosen entry's name and events into the editors. Edits write straight into the
 * selected DSetEvent, either its name or the events list that the event list changes in place, and
 * then call win.edit(). Add and delete change the collection and rebuild every row through
 * listInit, which keeps the selection at the same row number where that row still exists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using garneLix.WindowAVG;

namespace GarneLix.Setting
{
    /// <summary>
    /// The settings page of the project's common events (triggers), STrriger.xaml: the list, add, the chosen
    /// one's name to edit, its events edited in the event list (TList, as the story editor's), and delete.
    /// </summary>
    public partial class STrriger : UserControl
    {
        private WSettingAVG win;
        /// <summary>
        /// The same list object as win.ESet.setEvent, so adding and removing here changes the
        /// settings data directly.
        /// </summary>
        private List<DSet.DSetEvent> events;
        /// <summary>
        /// True while code fills the rows or the name box, so that Name_TextChanged does not take
        /// that as a user edit.
        /// </summary>
        private bool isInit;

        public STrriger()
        {
            InitializeComponent();
        }

        public void initAVG(WSettingAVG win)
        {
            this.win = win;
            events = win.ESet.setEvent;
            listInit(0);
        }

        private void listInit(int index)
        {
            isInit = true;
            list.Items.Clear();
            foreach (DSet.DSetEvent a in events)
                list.Items.Add(new ListBoxItem { Content = label(a), Tag = a });
            isInit = false;
            // Clamps the wanted row. After deleting the last of 3 rows, index 2 becomes min(2, 1)
            // = 1; an empty list selects nothing.
            list.SelectedIndex = list.Items.Count == 0 ? -1 : System.Math.Min(index, list.Items.Count - 1);
            // Loads the selected row into the editors; with nothing selected, it clears and
            // disables them.
            select();
        }

        private static string label(DSet.DSetEvent a)
        {
            // Three-digit id, then the name. For example, id 7 named Start shows as 007:Start.
            return a.id.ToString("000") + ":" + a.name;
        }

        private DSet.DSetEvent now()
        {
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            return item == null ? null : item.Tag as DSet.DSetEvent;
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            select();
        }

        private void select()
        {
            DSet.DSetEvent a = now();
            isInit = true;
            name.Text = a == null ? "" : a.name;
            isInit = false;
            name.IsEnabled = del.IsEnabled = eventList.IsEnabled = a != null;
            // With nothing selected, the event list gets a new empty list, so its edits touch no
            // stored data.
            eventList.init(null, a == null ? new List<DEvent>() : a.events);
        }

        private void Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            DSet.DSetEvent a = now();
            if (isInit || a == null)
                return;
            a.name = name.Text;
            (list.SelectedItem as ListBoxItem).Content = label(a);
            win.edit();
        }

        // The event list changes its events in place; any edit in it may have changed them.
        private void eventList_Changed(object sender, RoutedEventArgs e)
        {
            if (now() != null)
                win.edit();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // The new id is one above the largest id in use, starting at 1. Ids 1, 4 and 2 give 5;
            // gaps are not reused.
            int id = 1;
            foreach (DSet.DSetEvent a in events)
                if (a.id >= id) id = a.id + 1;
            events.Add(new DSet.DSetEvent(id, ""));
            win.edit();
            listInit(events.Count - 1);
        }

        private void list_onDel(int index)
        {
            Del_Click(null, null);
        }

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            DSet.DSetEvent a = now();
            if (a == null)
                return;
            // The index is read before removal, so the rebuild selects the row that moved up into
            // this place, or the new last row.
            int index = list.SelectedIndex;
            events.Remove(a);
            win.edit();
            listInit(index);
        }
    }
}
