/*
 * Edits the ordered event list of one DRegion. setData stores the region, and initEventList copies
 * region.events into the ListBox as one ListBoxItem per DEvent, in the same order, followed by one
 * extra end-marker item with code -78 that exists only in the ListBox. Context menus on the
 * toolbar buttons either build a fixed-code event directly or show a modal editor window, and
 * addItems inserts the result at the selected index in both the ListBox and region.events, so the
 * two stay index-aligned. sEdit_Click picks an editor by the event's code and writes the edited
 * arguments back into the same DEvent, while copy, cut, paste and delete work on the selection
 * through the Root.RF clipboard helpers and then rebuild the list. Each edit clears
 * Root.RV.isSave, and the host Popup's StaysOpen is raised while a dialog or menu is opening.
 */
using GarneLix;
using GarneLix.Data;
using garneLix.Data;
using garneLix.DataAvg;
using garneLix.mod;
using garneLix.Trigger;
using GarneLix.Trigger._1;
using GarneLix.Trigger._2;
using GarneLix.Trigger._3;
using GarneLix.Trigger._5;
using GarneLix.Trigger._6;
using GarneLix.Trigger.avg;
using GarneLix.window;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace garneLix.ContrlAVG
{
    using Root = GarneLix.Root;
    /// <summary>
    /// EventPlane.xaml 的交互逻辑
    /// </summary>
    public partial class EventPlane : UserControl
    {
        /// <summary>
        /// Popup that hosts this panel. Every dialog and menu handler sets its StaysOpen to true
        /// while a modal window or context menu takes focus and back to false afterwards, so it
        /// must be assigned before any of those handlers runs.
        /// </summary>
        public Popup pop;
        /// <summary>
        /// Region being edited. Its events list is changed in place, and the ListBox mirrors it
        /// item for item except for the trailing end marker, which exists only in the ListBox.
        /// </summary>
        public DRegion data;
        /// <summary>
        /// Holds the selected index across a rebuild. initEventList resets the selection to row 0,
        /// so paste, delete and cut read the index first and put it back afterwards.
        /// </summary>
        private int oldIndex = 0;
        public EventPlane()
        {
            // Creates b6 and the other named elements from the XAML, so it must run before the
            // constructor touches b6.
            InitializeComponent();
            // The sixth button is shown only in selviza mode, so the control is widened to make room
            // for it. Item widths are taken from Width, so this has to happen before setData
            // builds the list.
            if (Root.RV.Is1001)
            {
                b6.Visibility = Visibility.Visible;
                Width = 362;
            }
            else
            {
                b6.Visibility = Visibility.Collapsed;
                Width = 300;
            }
        }



        /// <summary>
        /// Entry point for showing a region. It must run before any edit handler, because they all
        /// read data and change data.events directly.
        /// </summary>
        public void setData(DRegion data)
        {
            this.data = data;
            initEventList(data.events);
        }

        /// <summary>
        /// Rebuilds the ListBox from scratch, which is why paste, delete and cut also call it. For
        /// events [A, B] the result is [A, B, end]: list index i matches data[i] for i &lt; Count,
        /// and the end item sits at index Count, so addItems can use the selected index directly as
        /// an insert position in the event list.
        /// </summary>
        private void initEventList(List<DEvent> data)
        {
            // Clearing first means repeated calls never duplicate rows.
            list.Items.Clear();

            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                item.Content = data[i];

                // The tooltip shows the event's ToString text. The end item below gets no tooltip.
                item.ToolTip = data[i].ToString();
                // Width was set in the constructor to 300 or 362, so rows come out 295 or 357
                // wide. addItems applies the same rule.
                item.Width = Width - 5;
                list.Items.Add(item);
            }

            //添加最后的 0x
            DEvent end = new DEvent(null, false);
            // This marker goes into the ListBox only, never into data.events. getList filters code
            // -78 out, so copy, cut and delete ignore it, and sEdit_Click has no case for it. When
            // it is selected, addItems appends at the end of the event list.
            end.code = -78;
            ListBoxItem endItem = new ListBoxItem();
            endItem.Content = end;
            endItem.Width = Width - 5;
            list.Items.Add(endItem);
            // Count is at least 1 here because of the end item, so row 0 is always selected after
            // a rebuild. Callers that want another selection set it afterwards.
            if (list.Items.Count > 0)
                list.SelectedIndex = 0;
        }


        /// <summary>
        /// Shared by every menu handler that creates an event. The new event goes in at the
        /// selected index in both the ListBox and data.events, which keeps them aligned. Example:
        /// events [A, B] shown as [A, B, end]. With end selected (index 2), adding C gives [A, B,
        /// C, end] and events [A, B, C]; with A selected (index 0), it gives [C, A, B, end].
        /// </summary>
        private void addItems(DEvent evt)
        {
            ListBoxItem item = new ListBoxItem();
            item.Content = evt;
            item.ToolTip = evt.ToString();

            int index = list.SelectedIndex;
            // With no selection the new event is put at the top.
            if (index < 0)
                index = 0;

            item.Width = Width - 5;
            list.Items.Insert(index, item);
            data.events.Insert(index, evt);
            // Marks the project as having unsaved changes.
            Root.RV.isSave = false;
        }

        #region 事件列表操作
        /// <summary>
        /// Nothing is done on a selection change; the other handlers read the selection at the
        /// moment they run.
        /// </summary>
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the DEvent behind the selected row, or null when nothing is selected. With
        /// several rows selected this uses list.SelectedItem, and it can return the end marker.
        /// </summary>
        private DEvent getNowEvent()
        {
            if (list.SelectedItem == null)
                return null;

            ListBoxItem item = list.SelectedItem as ListBoxItem;
            return item.Content as DEvent;
        }

        /// <summary>
        /// Opens the editor that matches the selected event's code and passes the event itself, so
        /// the window starts from its current values. On OK most branches call evt.updateArgs with
        /// the window's result, so the same DEvent object stays in data.events and only its
        /// contents change; on cancel nothing is written. Codes with no case, such as the
        /// fixed-code events and the end marker, go straight to the refresh after the switch.
        /// </summary>
        private void sEdit_Click(object sender, RoutedEventArgs e)
        {
            DEvent evt = getNowEvent();
            if (evt == null)
                return;

            // Keeps the host popup open while a modal editor has focus; it is lowered again after
            // the switch.
            pop.StaysOpen = true;
            Window owner = Window.GetWindow(this);

            switch (evt.code)
            {
                case 110:
                    {
                        // Unlike the other branches, this one replaces the event's args array with
                        // the result's args directly instead of going through updateArgs.
                        TAMMsg twin = new TAMMsg(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.args = twin.data.args;
                        break;
                    }
                // From here on, each branch hands the editor the existing event and copies the
                // result back through updateArgs.
                case 104:
                    {
                        TMTip twin = new TMTip(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 201:
                    {
                        TLWait twin = new TLWait(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 202:
                    {
                        TLValue twin = new TLValue(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 206:
                    {
                        TLEvent twin = new TLEvent(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 301:
                    {
                        TEFlash twin = new TEFlash(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 302:
                    {
                        TEShock twin = new TEShock(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 303:
                    {
                        TEInColor twin = new TEInColor(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 304:
                    {
                        TEOutColor twin = new TEOutColor(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 305:
                    {
                        TEWeather twin = new TEWeather(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 306:
                    {
                        TEPicShow twin = new TEPicShow(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 307:
                    {
                        TEPicMove twin = new TEPicMove(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 308:
                    {
                        TEPicDel twin = new TEPicDel(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 309:
                    {
                        TEViewMove twin = new TEViewMove(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 311:
                    {
                        TEAnim twin = new TEAnim(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 312:
                    {
                        TEAnimDel twin = new TEAnimDel(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 501:
                case 502:
                case 503:
                case 507:
                    {
                        // The music picker is given the stored path and volume. args[1] goes
                        // through int.Parse, so it has to hold an integer string.
                        WMusicSelect window = new WMusicSelect(evt.args[0], int.Parse(evt.args[1]), false);
                        window.Owner = owner;
                        if (window.ShowDialog() == true)
                        {
                            DEvent ev = new DEvent(null, false);
                            ev.code = evt.code;
                            // The result is rebuilt in the same two-argument form that the music
                            // add handlers create. The first argument is the chosen path with
                            // every occurrence of WorkPath + "static/" removed, so
                            // {WorkPath}static/bgm/a.ogg is stored as bgm/a.ogg; the second is the
                            // volume as text.
                            ev.args = new string[] { window.SelectItem.Replace(Root.RV.WorkPath + "static/", ""), window.SelectVolume + "" };
                            evt.updateArgs(ev);
                        }
                        break;
                    }
                case 504:
                case 505:
                    {
                        // The fade window receives the event's code, 504 or 505, the same values
                        // the add handlers pass.
                        TEMusicFade window = new TEMusicFade(evt.code, evt);
                        window.Owner = owner;
                        if (window.ShowDialog() == true)
                            evt.updateArgs(window.data);
                        break;
                    }
                case 600:
                    {
                        TENode twin = new TENode(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 601:
                    {
                        TEShop twin = new TEShop(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 602:
                    {
                        TEUI twin = new TEUI(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 606:
                    {
                        TEScript twin = new TEScript(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 607:
                    {
                        TEAddItem twin = new TEAddItem(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 608:
                    {
                        TEMainUI twin = new TEMainUI(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 609:
                    {
                        TESelfUI twin = new TESelfUI(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 220:
                    {
                        TACG twin = new TACG(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 221:
                    {
                        TABGM twin = new TABGM(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 222:
                    {
                        TAStoryMove twin = new TAStoryMove(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 313:
                    {
                        TATalkShock twin = new TATalkShock(evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 314:
                    {
                        TAAnim twin = new TAAnim(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 802:
                    {
                        TAInput twin = new TAInput(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 803:
                    {
                        TAUserItem twin = new TAUserItem(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 804:
                    {
                        TALoad twin = new TALoad(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 805:
                    {
                        TAShopItem twin = new TAShopItem(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case 806:
                    {
                        TAWebBGM twin = new TAWebBGM(null, evt);
                        twin.Owner = owner;
                        if (twin.ShowDialog() == true)
                            evt.updateArgs(twin.data);
                        break;
                    }
                case -32286:
                    {
                        // Mod trigger events keep one argument of the form modKeyΦtriggerKey, as
                        // built by Mi2_Click. keys[0] looks up the mod, and keys[1] looks up the
                        // trigger in that mod's project.
                        string[] keys = evt.args[0].Split(new char[] { 'Φ' });
                        DMods.Mod mod = Root.RV.Mods.findMod(keys[0]);
                        // If either lookup fails, no window opens and the event is left as it was.
                        if (mod != null)
                        {
                            DModTrigger trigger = mod.project.FindTrigger(keys[1]);
                            if (trigger != null)
                            {
                                TWMod build = new TWMod(mod.key, trigger, evt);
                                build.Owner = owner;
                                if (build.ShowDialog() == true)
                                    evt.updateArgs(build.data);
                            }
                        }
                        break;
                    }
            }

            ListBoxItem item = list.SelectedItem as ListBoxItem;
            // Assigning the same reference to Content would not count as a change, so clearing it
            // first makes the row redraw the edited event with its new text.
            item.Content = null;
            item.Content = evt;
            pop.StaysOpen = false;
            // This runs for every code, even when the dialog was cancelled or no editor exists for
            // the code, so opening an editor by itself clears isSave.
            Root.RV.isSave = false;
        }

        /// <summary>
        /// Copies the selected events, without the end marker, to the clipboard through
        /// Root.RF.SaveToClipboard. getList always returns a list, so an empty selection stores an
        /// empty list.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            List<DEvent> events = getList();
            if (events != null)
            {
                Root.RF.SaveToClipboard<List<DEvent>>(events);
            }
        }

        /// <summary>
        /// Inserts clipboard events above the selected event. It appends them instead when the end
        /// marker or nothing is selected, because neither is found in data.events and IndexOf
        /// returns -1.
        /// </summary>
        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            List<DEvent> events = Root.RF.LoadForClipboard<List<DEvent>>("");
            if (events != null)
            {
                ListBoxItem item = list.SelectedItem as ListBoxItem;
                DEvent current = item == null ? null : item.Content as DEvent;
                List<DEvent> target = data.events;
                int index = target.IndexOf(current);
                if (index == -1)
                {
                    for (int i = 0; i < events.Count; i++)
                    {
                        target.Add(events[i]);
                    }
                }
                else
                {
                    // Inserting back to front at one index keeps the clipboard order. Example:
                    // events [A, B] with B selected (index 1) and clipboard [X, Y]. Y goes in at
                    // 1, giving [A, Y, B], then X goes in at 1, giving [A, X, Y, B].
                    for (int i = events.Count - 1; i >= 0; i--)
                    {
                        target.Insert(index, events[i]);
                    }
                }
                // The rebuild selects row 0, so the old index is put back. After an insert it
                // points at the first pasted event; after an append from the end marker, for
                // example [A, B] plus [X, Y] with index 2, it selects X.
                oldIndex = list.SelectedIndex;
                initEventList(data.events);
                list.SelectedIndex = oldIndex;
            }
            // isSave is cleared even when the clipboard returned null.
            Root.RV.isSave = false;
        }

        /// <summary>
        /// Removes each selected event from data.events with Remove, which drops the first matching
        /// entry, then rebuilds. Example: [A, B, C] with B selected (index 1) becomes [A, C, end],
        /// and restoring index 1 then selects C.
        /// </summary>
        private void sDel_Click(object sender, RoutedEventArgs e)
        {
            List<DEvent> events = getList();
            if (events != null)
            {
                for (int i = 0; i < events.Count; i++)
                {
                    data.events.Remove(events[i]);
                }
                oldIndex = list.SelectedIndex;
                initEventList(data.events);
                list.SelectedIndex = oldIndex;
            }
            Root.RV.isSave = false;
        }

        /// <summary>
        /// Works like copy followed by delete: the events go to the clipboard first, then they are
        /// removed and the list is rebuilt with the old index restored.
        /// </summary>
        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            List<DEvent> events = getList();
            if (events != null)
            {
                Root.RF.SaveToClipboard<List<DEvent>>(events);
                for (int i = 0; i < events.Count; i++)
                {
                    data.events.Remove(events[i]);
                }
                oldIndex = list.SelectedIndex;
                initEventList(data.events);
                list.SelectedIndex = oldIndex;
                Root.RV.isSave = false;
            }
        }

        /// <summary>
        /// The command handlers forward to the click handlers with null arguments, which those
        /// handlers never read.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            sCopy_Click(null, null);
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            sPast_Click(null, null);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            sDel_Click(null, null);
        }

        /// <summary>
        /// Left empty, so this command does nothing.
        /// </summary>
        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            sCut_Click(null, null);
        }

        /// <summary>
        /// Space opens the editor for the selected row through the same path as sEdit_Click;
        /// e.Handled is left unset.
        /// </summary>
        private void list_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                sEdit_Click(null, null);
            }
        }

        /// <summary>
        /// Collects the DEvents behind all selected rows, in the order list.SelectedItems lists
        /// them, and skips the end marker. The result is never null, and it is empty when nothing
        /// or only the end marker is selected.
        /// </summary>
        private List<DEvent> getList()
        {
            List<DEvent> selected = new List<DEvent>();
            for (int i = 0; i < list.SelectedItems.Count; i++)
            {
                DEvent evt = (list.SelectedItems[i] as ListBoxItem).Content as DEvent;
                if (evt.code != -78)
                {
                    selected.Add(evt);
                }
            }
            return selected;
        }
        #endregion

        #region 基本对话/显示对话25   旁白20
        /// <summary>
        /// Opens b1's context menu anchored to the button. StaysOpen is true only while IsOpen is
        /// being set.
        /// </summary>
        private void b1_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            b1.ContextMenu.PlacementTarget = b1;
            b1.ContextMenu.IsOpen = true;

            pop.StaysOpen = false;
        }

        /// <summary>
        /// Each add handler follows one pattern: raise StaysOpen, show the editor with no existing
        /// event so it starts empty, pass the result to addItems only on OK, then lower StaysOpen.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TAMMsg twin = new TAMMsg(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TMTip ws = new TMTip(null, null);
            ws.Owner = Window.GetWindow(this);

            if (ws.ShowDialog() == true)
            {
                addItems(ws.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            //清除对话框内容
            DEvent msg = new DEvent(null, false);
            // Events that need no settings are built directly with a fixed code and an empty args
            // array. No dialog is shown, so StaysOpen is not touched.
            msg.code = 107;
            msg.args = new string[0];

            addItems(msg);
        }
        #endregion

        #region 基本逻辑11
        /// <summary>
        /// Same anchoring as b1_Click, for b2's menu.
        /// </summary>
        private void b2_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            b2.ContextMenu.PlacementTarget = b2;
            b2.ContextMenu.IsOpen = true;

            pop.StaysOpen = false;
        }

        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TLWait twin = new TLWait(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TLValue value = new TLValue(null, null);
            value.Owner = Window.GetWindow(this);

            if (value.ShowDialog() == true)
            {
                addItems(value.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            //对话分歧
            DEvent msg = new DEvent(null, false);
            msg.code = 205;
            msg.args = new string[0];

            addItems(msg);
        }

        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TLEvent twin = new TLEvent(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses the same window that sEdit_Click opens for code 609.
        /// </summary>
        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TESelfUI twin = new TESelfUI(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }
        #endregion

        #region 劇情指令15
        /// <summary>
        /// Same anchoring as b1_Click, for b4's menu.
        /// </summary>
        private void b4_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            b4.ContextMenu.PlacementTarget = b4;
            b4.ContextMenu.IsOpen = true;

            pop.StaysOpen = false;
        }

        private void MenuItem_Click_9(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TAStoryMove twin = new TAStoryMove(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_10(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TACG twin = new TACG(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_11(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TABGM twin = new TABGM(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses the same window that sEdit_Click opens for code 606.
        /// </summary>
        private void MenuItem_Click_8(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEScript twin = new TEScript(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_33(object sender, RoutedEventArgs e)
        {
            //角色靠边
            DEvent msg = new DEvent(null, false);
            msg.code = 223;
            msg.args = new string[0];

            addItems(msg);
        }
        #endregion

        #region 图像指令9
        /// <summary>
        /// Same anchoring as b1_Click, for b3's menu.
        /// </summary>
        private void b3_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            b3.ContextMenu.PlacementTarget = b3;
            b3.ContextMenu.IsOpen = true;

            pop.StaysOpen = false;
        }

        private void MenuItem_Click_12(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEFlash twin = new TEFlash(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_13(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEShock twin = new TEShock(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Uses the same window that sEdit_Click opens for code 313.
        /// </summary>
        private void MenuItem_Click_14(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TATalkShock twin = new TATalkShock(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_15(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEInColor twin = new TEInColor(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_16(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEOutColor twin = new TEOutColor(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_17(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEWeather twin = new TEWeather(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_18(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEPicShow twin = new TEPicShow(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_19(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEPicMove twin = new TEPicMove(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_20(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEPicDel twin = new TEPicDel(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_21(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TAAnim twin = new TAAnim(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_22(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEAnimDel twin = new TEAnimDel(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_23(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEViewMove twin = new TEViewMove(null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        /// <summary>
        /// Fixed code 310 with no arguments; sEdit_Click has no editor for it.
        /// </summary>
        private void MenuItem_Click_24(object sender, RoutedEventArgs e)
        {
            DEvent msg = new DEvent(null, false);
            msg.code = 310;
            msg.args = new string[0];

            addItems(msg);
        }
        #endregion

        #region 图像指令2 9
        /// <summary>
        /// Rebuilds the mod menu each time the button is clicked, so it reflects the mods loaded at
        /// that moment. It adds one submenu per mod that has at least one trigger, with one item
        /// per trigger, and each trigger item carries [trigger, mod key] in its Tag for Mi2_Click.
        /// </summary>
        private void b5_Click(object sender, RoutedEventArgs e)
        {
            mod_menu.Items.Clear();
            bool found = false;
            if (Root.RV.Mods != null)
            {
                for (int x = 0; x < Root.RV.Mods.mods.Count; x++)
                {
                    if (Root.RV.Mods.mods[x].project.triggers.Count > 0)
                    {
                        found = true;
                        DMods.Mod mod = Root.RV.Mods.mods[x];

                        MenuItem modItem = new MenuItem();
                        modItem.Header = mod.project.name;

                        for (int d = 0; d < mod.project.triggers.Count; d++)
                        {
                            MenuItem triggerItem = new MenuItem();
                            triggerItem.Header = mod.project.triggers[d].name;
                            triggerItem.Click += Mi2_Click;
                            triggerItem.Tag = new object[] { mod.project.triggers[d], mod.key };
                            modItem.Items.Add(triggerItem);
                        }
                        mod_menu.Items.Add(modItem);
                    }
                }
            }

            // When Root.RV.Mods is null or no mod has triggers, a single item with text from
            // Root.RF.T is shown. It has no Click handler, so choosing it adds nothing.
            if (!found)
            {
                MenuItem item = new MenuItem();
                item.Header = Root.RF.T(90862);
                mod_menu.Items.Add(item);
            }

            pop.StaysOpen = true;

            b5.ContextMenu.PlacementTarget = b5;
            b5.ContextMenu.IsOpen = true;

            pop.StaysOpen = false;

        }

        /// <summary>
        /// Adds an event for a mod trigger chosen in the b5 menu. A trigger that declares arguments
        /// opens TWMod so they can be filled in. A trigger without arguments gets an event
        /// directly.
        /// </summary>
        private void Mi2_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            MenuItem triggerItem = sender as MenuItem;
            object[] tag = triggerItem.Tag as object[];
            // The Tag order is fixed by b5_Click: index 0 holds the trigger and index 1 holds the
            // mod key.
            DModTrigger trigger = tag[0] as DModTrigger;
            string modKey = tag[1] as string;//Tag
            if (trigger.args.Count > 0)
            {
                TWMod build = new TWMod(modKey, trigger, null);
                build.Owner = Window.GetWindow(this);

                if (build.ShowDialog() == true)
                {
                    addItems(build.data);

                }
            }
            else
            {
                DEvent triggerEvent = new DEvent(null, false);
                // Uses the same code that sEdit_Click checks before splitting the argument again.
                triggerEvent.code = -32286;
                // For mod key m1 and trigger key t2, the argument is "m1Φt2".
                triggerEvent.args = new string[] { modKey + "Φ" + trigger.key };

                addItems(triggerEvent);
            }
            pop.StaysOpen = false;
        }
        #endregion

        #region 声音指令13
        /// <summary>
        /// The music add handlers open the picker with an empty path and volume 80. They store the
        /// chosen path relative to WorkPath + "static/" and the volume as text. The four handlers
        /// differ only in code (501, 502, 503 and 507), and sEdit_Click edits all four through the
        /// same picker.
        /// </summary>
        private void MenuItem_Click_25(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            WMusicSelect window = new WMusicSelect("", 80, false);
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() == true)
            {
                DEvent ev = new DEvent(null, false);
                ev.code = 501;
                ev.args = new string[] { window.SelectItem.Replace(Root.RV.WorkPath + "static/", ""), window.SelectVolume + "" };
                addItems(ev);
            }

            pop.StaysOpen = false;
        }

        private void MenuItem_Click_26(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            WMusicSelect window = new WMusicSelect("", 80, false);
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() == true)
            {
                DEvent ev = new DEvent(null, false);
                ev.code = 502;
                ev.args = new string[] { window.SelectItem.Replace(Root.RV.WorkPath + "static/", ""), window.SelectVolume + "" };
                addItems(ev);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_27(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            WMusicSelect window = new WMusicSelect("", 80, false);
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() == true)
            {
                DEvent ev = new DEvent(null, false);
                ev.code = 503;
                ev.args = new string[] { window.SelectItem.Replace(Root.RV.WorkPath + "static/", ""), window.SelectVolume + "" };

                addItems(ev);

            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_28(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            WMusicSelect window = new WMusicSelect("", 80, false);
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() == true)
            {
                DEvent ev = new DEvent(null, false);
                ev.code = 507;
                ev.args = new string[] { window.SelectItem.Replace(Root.RV.WorkPath + "static/", ""), window.SelectVolume + "" };

                addItems(ev);

            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_29(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            // The fade window builds the event itself from the code it is given: 504 here and 505
            // in the next handler.
            TEMusicFade window = new TEMusicFade(504, null);
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() == true)
            {
                addItems(window.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_30(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            TEMusicFade window = new TEMusicFade(505, null);
            window.Owner = Window.GetWindow(this);

            if (window.ShowDialog() == true)
            {
                addItems(window.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_31(object sender, RoutedEventArgs e)
        {
            //停止播放BGM
            DEvent ev = new DEvent(null, false);
            // Fixed code 506 with no arguments; sEdit_Click has no editor for it.
            ev.code = 506;
            ev.args = new string[0];
            addItems(ev);
        }

        private void MenuItem_Click_32(object sender, RoutedEventArgs e)
        {
            //暂停背景音乐
            DEvent ev = new DEvent(null, false);
            // Fixed code 508 with no arguments; sEdit_Click has no editor for it.
            ev.code = 508;
            ev.args = new string[0];
            addItems(ev);
        }
        #endregion

        #region 菜单系统指令10

        /// <summary>
        /// b6 is collapsed unless the constructor made it visible, so this menu can only be opened
        /// in that case.
        /// </summary>
        private void b6_Click(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            b6.ContextMenu.PlacementTarget = b6;
            b6.ContextMenu.IsOpen = true;

            pop.StaysOpen = false;
        }

        private void MenuItem_Click_34(object sender, RoutedEventArgs e)
        {
            DEvent ev = new DEvent(null, false);
            // Fixed code 801 with no arguments; like the other fixed-code events, it has no editor
            // in sEdit_Click.
            ev.code = 801;
            ev.args = new string[0];
            addItems(ev);
        }

        private void MenuItem_Click_36(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            // Uses the same window that sEdit_Click opens for code 802.
            TAInput twin = new TAInput(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_35(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            // Uses the same window that sEdit_Click opens for code 803.
            TAUserItem twin = new TAUserItem(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_37(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            // Uses the same window that sEdit_Click opens for code 804.
            TALoad twin = new TALoad(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_38(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            // Uses the same window that sEdit_Click opens for code 805.
            TAShopItem twin = new TAShopItem(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        private void MenuItem_Click_39(object sender, RoutedEventArgs e)
        {
            pop.StaysOpen = true;

            // Uses the same window that sEdit_Click opens for code 806.
            TAWebBGM twin = new TAWebBGM(null, null);
            twin.Owner = Window.GetWindow(this);

            if (twin.ShowDialog() == true)
            {
                addItems(twin.data);
            }
            pop.StaysOpen = false;
        }

        #endregion

    }
}
