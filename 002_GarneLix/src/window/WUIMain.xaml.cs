/*
 * The selection drives everything here. updateList rebuilds the left list from ui, and picking an
 * entry fills nameBox and evs with its own events and its child controls' events. Picking an event
 * hands that event's list to plane. Adding and deleting change ui's lists and then call
 * updateList, and the name box writes straight into the selected entry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GarneLix.Root;
using garneLix.DataAvg;
using garneLix.SelfUI.Data;

namespace GarneLix.window
{
    /// <summary>
    /// 自定义界面：工程的界面与自定义控件（RV.UIs，Font.bin）。添加、改名、删除；选一个事件（界面的或其中控件的），
    /// 在事件面板 EventPlane 里编辑它的事件列表。在副本上编辑，确定后交回 RV.UIs 并 DUI.save()。
    /// </summary>
    public partial class WUIMain : WToolsBase
    {
        /// <summary>
        /// This is the working set that every handler reads and changes; it comes from
        /// RP.Copy(RV.UIs), and only okBtn_Click assigns it to RV.UIs.
        /// </summary>
        DUI ui;

        public WUIMain()
        {
            InitializeComponent();
            ui = RP.Copy(RV.UIs);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("自定义界面");
            plane.pop = new Popup();
            updateList(null);
        }

        /// <summary>
        /// Rebuilds the list from ui, UIs first and then custom controls, with each item keeping
        /// its object in Tag; it then selects select, or the first item if select is null or gone.
        /// </summary>
        private void updateList(object select)
        {
            list.Items.Clear();
            foreach (DUIMain m in ui.uis)
            {
                list.Items.Add(new ListBoxItem { Content = RF.T("界面") + " " + m.id + ":" + m.name, Tag = m });
            }
            foreach (DUISelfCtrl c in ui.ctrls)
            {
                list.Items.Add(new ListBoxItem { Content = RF.T("控件") + " " + c.id + ":" + c.name, Tag = c });
            }
            foreach (ListBoxItem item in list.Items)
            {
                // Matched by reference, so select must be the very object held in ui; setting
                // IsSelected raises list_SelectionChanged, which fills the name and event fields.
                if (item.Tag == select) item.IsSelected = true;
            }
            if (list.SelectedIndex < 0 && list.Items.Count > 0) list.SelectedIndex = 0;
            nameBox.IsEnabled = evs.IsEnabled = plane.IsEnabled = list.SelectedIndex >= 0;
            // With nothing to select, list_SelectionChanged returns at once, so the name box, the
            // event box and plane are blanked here instead.
            if (list.SelectedIndex < 0)
            {
                nameBox.Text = "";
                evs.Items.Clear();
                plane.setData(new DRegion(null, false));
            }
        }

        object now { get { return list.SelectedItem == null ? null : (list.SelectedItem as ListBoxItem).Tag; } }

        /// <summary>
        /// A UI adds four own events, the last being close; a custom control adds three. After
        /// that, buttons, regions and check groups add their events, labelled by 1-based position,
        /// and other controls add none. For example, a UI with a DUIButton and a two-item DUICheck
        /// gets 4 + 4 + 2 × 2 = 12 entries.
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null) return;
            evs.Items.Clear();
            List<DUICtrlBase> ctrls;
            if (now is DUIMain)
            {
                DUIMain m = now as DUIMain;
                nameBox.Text = m.name;
                addEv("初始化", m.initEvent);
                addEv("初始化后", m.initAfterEvent);
                addEv("更新", m.updateEvent);
                addEv("关闭", m.closeEvent);
                ctrls = m.ctrls;
            }
            else
            {
                DUISelfCtrl c = now as DUISelfCtrl;
                nameBox.Text = c.name;
                addEv("初始化", c.initEvent);
                addEv("初始化后", c.initAfterEvent);
                addEv("更新", c.updateEvent);
                ctrls = c.ctrls;
            }
            for (int i = 0; i < ctrls.Count; i++)
            {
                string p = RF.T("控件") + (i + 1) + " ";
                if (ctrls[i] is DUIButton)
                {
                    DUIButton b = ctrls[i] as DUIButton;
                    addEv(p + RF.T("点击"), b.clickEvent);
                    addEv(p + RF.T("按下"), b.downEvent);
                    addEv(p + RF.T("悬停"), b.hoverEvent);
                    addEv(p + RF.T("离开"), b.leaveEvent);
                }
                else if (ctrls[i] is DUIRegion)
                {
                    DUIRegion r = ctrls[i] as DUIRegion;
                    addEv(p + RF.T("点击"), r.clickEvent);
                    addEv(p + RF.T("按下"), r.downEvent);
                    addEv(p + RF.T("悬停"), r.hoverEvent);
                    addEv(p + RF.T("离开"), r.leaveEvent);
                    addEv(p + RF.T("长按"), r.longEvent);
                }
                else if (ctrls[i] is DUICheck)
                {
                    List<DUICheckMin> checks = (ctrls[i] as DUICheck).checks;
                    for (int j = 0; j < checks.Count; j++)
                    {
                        addEv(p + RF.T("选择项") + (j + 1) + " " + RF.T("改变"), checks[j].changeEvent);
                        addEv(p + RF.T("选择项") + (j + 1) + " " + RF.T("执行"), checks[j].doEvent);
                    }
                }
            }
            // Clearing evs above left it with no selection, so choosing index 0 always raises
            // evs_SelectionChanged and loads the first event into plane; index 0 exists because
            // every entry adds at least three own events.
            evs.SelectedIndex = 0;
        }

        private void addEv(string text, DUIEvent ev)
        {
            // The label the caller built is passed whole through RF.T again, and the DUIEvent
            // rides along in Tag for evs_SelectionChanged.
            evs.Items.Add(new ComboBoxItem { Content = RF.T(text), Tag = ev });
        }

        /// <summary>
        /// 事件面板编辑区块的事件列表：给它一个以这个事件列表为 events 的区块，改动直接落在列表上
        /// </summary>
        private void evs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while list_SelectionChanged clears evs.
            if (evs.SelectedItem == null) return;
            DRegion r = new DRegion(null, false);
            r.events = ((evs.SelectedItem as ComboBoxItem).Tag as DUIEvent).eventEvents;
            plane.setData(r);
        }

        private void nameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This also runs when list_SelectionChanged or updateList sets nameBox.Text, and then
            // it writes back the same name. With nothing selected, now is null and neither branch
            // runs.
            if (now is DUIMain)
            {
                (now as DUIMain).name = nameBox.Text;
                (list.SelectedItem as ListBoxItem).Content = RF.T("界面") + " " + (now as DUIMain).id + ":" + nameBox.Text;
            }
            else if (now is DUISelfCtrl)
            {
                (now as DUISelfCtrl).name = nameBox.Text;
                (list.SelectedItem as ListBoxItem).Content = RF.T("控件") + " " + (now as DUISelfCtrl).id + ":" + nameBox.Text;
            }
        }

        /// <summary>
        /// 新的界面/控件按 Font.bin 的布局读出：id（现有最大 id + 1）、名字、events 个空事件列表、没有子控件
        /// </summary>
        private ReadData empty(int id, string name, int events)
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            wd.aString(name);
            // i runs from 0 to events inclusive, so events + 1 zero ints follow the name: five for
            // a UI (4) and four for a control (3).
            for (int i = 0; i <= events; i++)
            {
                wd.aInt(0);
            }
            return new ReadData(wd.getByts());
        }

        private void addUIBtn_Click(object sender, RoutedEventArgs e)
        {
            int id = 1;
            // The new id is one above the largest in use, or 1 for an empty list; ids 1 and 3 give
            // 4, and freed ids are not reused.
            foreach (DUIMain m in ui.uis) if (m.id >= id) id = m.id + 1;
            // 4 and 3 match the number of own events list_SelectionChanged reads for a UI and for
            // a custom control.
            DUIMain n = new DUIMain(empty(id, "UI" + id, 4));
            ui.uis.Add(n);
            updateList(n);
        }

        private void addCtrlBtn_Click(object sender, RoutedEventArgs e)
        {
            int id = 1;
            foreach (DUISelfCtrl c in ui.ctrls) if (c.id >= id) id = c.id + 1;
            DUISelfCtrl n = new DUISelfCtrl(empty(id, "Ctrl" + id, 3));
            ui.ctrls.Add(n);
            updateList(n);
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            // Removes the selected object from whichever list holds it; updateList(null) then
            // falls back to the first remaining entry.
            if (now is DUIMain) ui.uis.Remove(now as DUIMain);
            else if (now is DUISelfCtrl) ui.ctrls.Remove(now as DUISelfCtrl);
            updateList(null);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // ui itself becomes RV.UIs before save is called on it; cancelBtn_Click never touches
            // RV.UIs.
            RV.UIs = ui;
            RV.UIs.save();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
