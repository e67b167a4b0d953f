/*
 * Find window that searches the events of every story for text. each visits each story's loose
 * events and then each top-level region tree, passing the story, the top-level region or null, and
 * the event. A double-click hands the stored story and region to jump, which selects them in the
 * main window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;

namespace GarneLix.window
{
    /// <summary>
    /// 查找：在工程所有剧情的事件里找文字，双击结果跳到那个剧情和区块
    /// </summary>
    public partial class WFind : WToolsBase
    {
        public WFind()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("查找");
            key.Focus();
        }

        /// <summary>
        /// 依次给出每个剧情、所在的顶层区块（硬规则剧情为 null）和事件（含子事件、区块的事件头）
        /// </summary>
        public static void each(Action<DStory, DRegion, DEvent> act)
        {
            foreach (DStory s in RV.NowProject.storys)
            {
                // Events outside any region are reported with a null region.
                eachEvents(s.events, e => act(s, null, e));
                foreach (DRegion r in s.regions)
                {
                    // Nested regions and their events are reported with this top-level region, not
                    // with the nested one.
                    eachRegion(r, e => act(s, r, e));
                }
            }
        }

        private static void eachRegion(DRegion r, Action<DEvent> act)
        {
            // An event built from the region's code and args, so text in a region's header is
            // found too.
            act(new DEvent { code = r.code, args = r.args });
            eachEvents(r.events, act);
            if (r.regions != null)
            {
                foreach (DRegion c in r.regions)
                {
                    eachRegion(c, act);
                }
            }
        }

        private static void eachEvents(List<DEvent> events, Action<DEvent> act)
        {
            if (events == null) return;
            foreach (DEvent e in events)
            {
                act(e);
                eachEvents(e.events, act);
            }
        }

        private void findBtn_Click(object sender, RoutedEventArgs e)
        {
            list.Items.Clear();
            if (key.Text.Length == 0) return;
            each((s, r, ev) =>
            {
                // The match is case-sensitive against any non-null argument, and events with null
                // args are skipped.
                if (ev.args != null && Array.Exists(ev.args, a => a != null && a.Contains(key.Text)))
                {
                    list.Items.Add(new ListBoxItem { Content = s.name + " : " + ev.ToString().Trim(), Tag = new object[] { s, r } });
                }
            });
        }

        private void list_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (list.SelectedItem == null) return;
            object[] t = (list.SelectedItem as ListBoxItem).Tag as object[];
            jump(t[0] as DStory, t[1] as DRegion);
        }

        /// <summary>
        /// 在主窗口的剧情列表里选中剧情，再在事件列表里选中区块
        /// </summary>
        public static void jump(DStory story, DRegion region)
        {
            // The members below are looked up at run time through dynamic, so a renamed control
            // fails only when jump runs.
            dynamic plane = RV.MainWindow.mainPlaneAVG;
            foreach (TreeViewItem item in plane.mapList.Items)
            {
                if (item.Tag == story)
                {
                    item.IsSelected = true;
                }
            }
            // Without a region, only the story is selected.
            if (region != null)
            {
                plane.eventList.mainList.selectRegion(region);
            }
        }
    }
}
