/*
 * Shows a tree of DRegion objects as a flat ListBox. Each region gets a row, and a region with a
 * child list is followed by the rows of its descendants. Unless its code is one that isAddItem
 * excludes, that run of rows ends with an extra end row whose DRegion has type and code -77.
 * Selecting a row also selects its whole subtree, and makeShowNow rebuilds the chain of events
 * leading up to the region and hands it to the main canvas to draw. Insert, cut, paste and delete
 * call RevokeSave, change the lists reachable from evets, then either splice rows in or clear and
 * rebuild every row, and raise onChange. A background thread polls the shared countdown
 * updateWait, which scrolling and edits set, and when it runs out refreshes the images of the rows
 * around the viewport on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using garneLix.DataAvg;
using garneLix.WindowAVG;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger;
using GarneLix.Trigger.avg;
using GarneLix.Trigger._1;

namespace garneLix.ContrlAVG
{
    public partial class TListE : ListBox
    {
        /// <summary>
        /// Row whose editor button and hint were last shown, so updateVisibleE can hide them again
        /// when the selection moves.
        /// </summary>
        ListBoxItem lastItem=null;
        /// <summary>
        /// Top-level region list from init; edits change this list, or a parent's regions list, in
        /// place, so the caller's model changes with it.
        /// </summary>
        List<DRegion> evets = null;

        public delegate void iFDelegate();
        /// <summary>
        /// Raised after the region model changes. The insert dialog path raises it only on OK, but
        /// editorEvent raises it whether or not its dialog was accepted.
        /// </summary>
        public event iFDelegate onChange = null;

        /// <summary>
        /// Background thread running updateImageRun for the lifetime of the control.
        /// </summary>
        Thread updateImageThread = null;
        /// <summary>
        /// Story passed to RevokeSave before model changes and to the for and dif dialogs.
        /// </summary>
        public DStory map = null;

        /// <summary>
        /// Last vertical scroll offset seen, so ListBox_ScrollChanged reacts only when the offset
        /// really moves.
        /// </summary>
        public double tempOff = 0;
        /// <summary>
        /// Countdown in ticks of the background loop, each about 10 ms: -1 means idle, and reaching
        /// 0 triggers one image refresh. For example, 10 after a scroll gives roughly 100 ms of
        /// quiet before refreshing.
        /// </summary>
        public int updateWait = -1;
        /// <summary>
        /// True while the UI-thread refresh pass runs; the background loop does not count down
        /// while it is set.
        /// </summary>
        public bool loc = false;
        bool isSelect0 = false;
        /// <summary>
        /// Index that reSelection selects on its next timer tick, after the rows have been rebuilt.
        /// </summary>
        public int oldIndex = -1;
        bool isAdd = false;
        List<object> ctrlItems = null;
        /// <summary>
        /// When true, further SelectionChanged events skip the editor-button update and canvas
        /// redraw. Input previews and edits reset it, so there is one redraw per user action.
        /// </summary>
        public bool isUpdate = false;
        /// <summary>
        /// Public flag that other code sets; the next mouse press consumes it and requests an image
        /// refresh.
        /// </summary>
        public bool isUpdateList = false;

        /// <summary>
        /// Matches addItemAt's signature so addInit can queue it through Dispatcher.BeginInvoke
        /// with an index and a list.
        /// </summary>
        public delegate void RefAction(int arg1, List<DRegion> evts);

        public TListE()
        {
            InitializeComponent();
            ctrlItems = new List<object>();
            if (updateImageThread == null)
            {
                // The thread starts here, before init, and stays idle until updateWait is set
                // above 0; as a background thread it does not keep the process alive.
                updateImageThread = new Thread(updateImageRun);
                updateImageThread.IsBackground = true;
                updateImageThread.Start();
            }
        }
        /// <summary>
        /// Builds every row at once from list. When isSelect0 is set, a one-shot 10 ms timer then
        /// selects row 0 and requests an image refresh.
        /// </summary>
        public void init(DStory map, List<DRegion> list, bool isSelect0)
        {
            this.map = map;
            evets = list;
            // Clearing first leaves Items.Count at 0, so the 50-row check in InsterEvent cannot
            // cancel this rebuild.
            Items.Clear();
            InsterEvent(-1, addEvent(evets, null));
            isUpdate = false;

            this.isSelect0 = isSelect0;
            if (isSelect0)
            {
                DispatcherTimer timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(10);
                timer.Tick += Timer_Tick;
                timer.Start();
            }
        }

        /// <summary>
        /// Rebuilds the rows for the evets set by an earlier init, but queues each row on the
        /// dispatcher instead of adding it directly. A ThreadAbortException raised during the walk
        /// is swallowed.
        /// </summary>
        public void initRun()
        {
            try
            {
                addInit(evets, null);
                if (isSelect0)
                {
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromMilliseconds(10);
                    timer.Tick += Timer_Tick;
                    timer.Start();
                }
            }
            catch (ThreadAbortException tA)
            {

            }
        }

        /// <summary>
        /// Same flattening walk as addEvent, but each row is posted at Render priority rather than
        /// returned. Posts at one priority run in the order queued, so the rows arrive in tree
        /// order.
        /// </summary>
        private void addInit(List<DRegion> evts, DRegion parent, bool needAdd = true)
        {
            for (int i = 0; i < evts.Count; i++)
            {
                // The index and the list are passed as delegate arguments, so addItemAt reads
                // evts[i] when it runs on the UI thread rather than capturing the loop variable.
                Dispatcher.BeginInvoke(DispatcherPriority.Render, (RefAction)addItemAt, i, new object[] { evts });
                if (evts[i].regions != null)
                    addInit(evts[i].regions, evts[i], isAddItem(evts[i]));
            }
            // End row closing this list; its parent is set so an insert on it lands at the end of
            // that parent's list.
            if (needAdd)
            {
                DRegion line = new DRegion(null, false);
                line.type = -77;
                line.code = -77;
                line.parent = parent;

                Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(delegate
                {
                    ListBoxItem endRow = new ListBoxItem();
                    endRow.Style = FindResource("Log_Style_Right") as Style;
                    endRow.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                    endRow.Content = line;
                    Items.Add(endRow);
                }));
            }
        }

        /// <summary>
        /// Row style follows the region type: 1000 or more (branch headers) gets Log_Style_Right,
        /// any other non-zero type gets Log_Style_Bottom, and 0 gets Log_Style.
        /// </summary>
        private void addItemAt(int index, List<DRegion> evtsD)
        {
            ListBoxItem lbi = new ListBoxItem();
            lbi.Content = evtsD[index];
            lbi.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
            if (evtsD[index].type >= 1000) lbi.Style = FindResource("Log_Style_Right") as Style;
            else if (evtsD[index].type != 0) lbi.Style = FindResource("Log_Style_Bottom") as Style;
            else lbi.Style = FindResource("Log_Style") as Style;
            Items.Add(lbi);
        }

        /// <summary>
        /// Endless polling loop, one pass every 10 ms. When updateWait counts down from a positive
        /// value to 0, the loop finds the rows near the viewport and refreshes their images.
        /// </summary>
        public void updateImageRun()
        {
            while (true)
            {
                Thread.Sleep(10);
                // The countdown is paused while a refresh pass is running (loc), so a new request
                // cannot start a second pass on top of it.
                if (updateWait > 0 && !loc)
                {
                    updateWait--;
                    if (updateWait == 0)
                    {
                        // Goes back to idle before the pass, so a request made during the pass
                        // starts a new countdown.
                        updateWait = -1;
                        // startIndex is the first row whose top is at or below 30 px above the
                        // viewport. endStartIndex is the first row at least 30 px below it. The 30
                        // px margin also refreshes rows just outside the view.
                        // The rows and their offsets are read on the UI thread.
                        int startIndex = -1, endStartIndex = -1;
                        // Invoke blocks until the UI thread has computed both indices, so the
                        // BeginInvoke below sees their final values.
                        this.Dispatcher.Invoke(new Action(delegate
                        {
                        for (int i = 0; i < Items.Count; i++)
                        {
                            ListBoxItem lbi = Items[i] as ListBoxItem;
                            Vector offset = VisualTreeHelper.GetOffset(lbi);
                            if (offset.Y >= -30 && startIndex == -1)
                                startIndex = i;
                            if (offset.Y >= ActualHeight + 30)
                            {
                                endStartIndex = i;
                                break;
                            }
                        }

                        // If no row lies below the margin, the range falls back to the last row
                        // index.
                        if (endStartIndex == -1)
                            endStartIndex = Items.Count - 1;
                        }));
                        // Queued rather than blocking, so the background loop keeps ticking; loc
                        // is set on the UI thread for the length of the pass.
                        this.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            loc = true;
                            try
                            {
                                for (int i = startIndex; i < endStartIndex; i++)
                                {
                                    ListBoxItem lbi = Items[i] as ListBoxItem;
                                    if (lbi.Content is DRegion)
                                        updateImageRegion(lbi.Content as DRegion);
                                }
                            }
                            catch { }
                            loc = false;
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Requests a refresh on the next background tick, about 10 ms later. All callers share the
        /// one countdown, so several requests close together produce one pass.
        /// </summary>
        public void updateImage(int index)
        {
            updateWait = 1;
        }

        /// <summary>
        /// Builds the event chain for the region without drawing it on the canvas, then has that
        /// data create the region's image if it has none, or update the existing one.
        /// </summary>
        private void updateImageRegion(DRegion region)
        {
            DShowData dsd = makeShowNow(region, false);
            if (region.image == null)
                dsd.makerImage(region);
            else
                dsd.updateImage(region);
            region.Image = region.image;
        }

        /// <summary>
        /// One-shot timer handler used by init and initRun: selects the first row, requests an
        /// image refresh, and stops its own timer.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            SelectedIndex = 0;
            updateImage(0);
            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
        }

        /// <summary>
        /// Moves the editor button and the animated hint from the previous selection to the current
        /// one. Both are found by name in the row template and skipped if the template lacks them.
        /// </summary>
        private void updateVisibleE()
        {
            if (lastItem != null)
            {
                Button lastEdit = (Button)lastItem.Template.FindName("editor", lastItem);
                if (lastEdit != null) lastEdit.Visibility = Visibility.Collapsed;
                TextBlock lastHint = (TextBlock)lastItem.Template.FindName("editor2", lastItem);
                if (lastHint != null)
                {
                    lastHint.Visibility = Visibility.Collapsed;
                    // Passing null to BeginAnimation removes the running margin animation so the
                    // hidden hint stops animating.
                    lastHint.BeginAnimation(FrameworkElement.MarginProperty, null);
                }
            }
            if (SelectedItem == null)
            {
                lastItem = null;
                return;
            }

            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DRegion region = lbi.Content as DRegion;
            Button editButton = (Button)lbi.Template.FindName("editor", lbi);
            if (editButton != null)
            {
                // The editor button is shown only for regions with codes 0 to 999; negative codes
                // (end rows) and 1000 or more (branch headers) get none.
                editButton.Visibility = (region.code >= 0 && region.code < 1000) ? Visibility.Visible : Visibility.Collapsed;

                TextBlock hint = (TextBlock)lbi.Template.FindName("editor2", lbi);
                if (hint != null)
                {
                    // The hint is shown only on a code-0 region while fewer than two blocks exist
                    // in RV.PInfo, and its text is replaced only when exactly one exists.
                    if (region.code == 0 && RV.PInfo.blocks.Count < 2)
                        hint.Visibility = Visibility.Visible;
                    if(RV.PInfo.blocks.Count==1)
                    {
                        hint.Text = RF.T("添加事件区块");
                    }

                    // Swings the right margin 75 → 55 → 75 over 1.6 seconds and repeats without
                    // end until updateVisibleE removes it.
                    ThicknessAnimationUsingKeyFrames thicknessAnimation = new ThicknessAnimationUsingKeyFrames();
                    thicknessAnimation.KeyFrames.Add(new LinearThicknessKeyFrame(new Thickness(0, 5, 75, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0))));
                    thicknessAnimation.KeyFrames.Add(new LinearThicknessKeyFrame(new Thickness(0, 5, 55, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.8))));
                    thicknessAnimation.KeyFrames.Add(new LinearThicknessKeyFrame(new Thickness(0, 5, 75, 0), KeyTime.FromTimeSpan(TimeSpan.FromSeconds(1.6))));
                    thicknessAnimation.RepeatBehavior = RepeatBehavior.Forever;
                    hint.BeginAnimation(FrameworkElement.MarginProperty, thicknessAnimation);
                }
            }
            lastItem = lbi;
        }

        /// <summary>
        /// Opens the editor that matches the selected region's type. Type 0 regions get the
        /// main_user popup instead of a dialog.
        /// </summary>
        private void editor_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedItem == null) return;
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DRegion et = lbi.Content as DRegion;

            Window owner = Window.GetWindow(this);
            editorEvent(et, owner);

            // Setting Content to the same object again raises no change, so it is cleared first to
            // force the row template to bind to the edited region again.
            lbi.Content = null;
            lbi.Content = et;

            if (et.type == 0)
            {
                Popup pop = Resources["main_user"] as Popup;
                // Closing first lets the popup reopen at the new row with the new region in Tag,
                // which main_user_Opened hands to the EventPlane.
                if (pop.IsOpen)
                    pop.IsOpen = false;
                pop.PlacementTarget = lbi;
                EventPlane ep = pop.Child as EventPlane;
                if (ep != null)
                {
                    ep.pop = pop;
                    pop.Tag = et;
                    pop.StaysOpen = false;
                    pop.IsOpen = true;
                    // Each opening while fewer than two blocks exist adds one and saves, which in
                    // time ends the hint condition in updateVisibleE.
                    if (RV.PInfo.blocks.Count < 2)
                    {
                        RV.PInfo.blocks.Add(new pinfo.PClassify());
                        RV.PInfo.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Extends the selection to each selected region's subtree, and then, once per user action
        /// as guarded by isUpdate, updates the editor button and redraws the canvas.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedItem == null) return;
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DRegion et = lbi.Content as DRegion;
            // selectEvent adds rows to SelectedItems while this loop runs; Count is read on every
            // pass, so the added rows get their subtrees selected as well.
            for (int i = 0; i < SelectedItems.Count; i++)
            {
                if (SelectedItems[i] != SelectedItem)
                {
                    ListBoxItem other = SelectedItems[i] as ListBoxItem;
                    DRegion otherRegion = other.Content as DRegion;
                    selectEvent(otherRegion, other);
                }
            }
            selectEvent(et, lbi);
            if (!isUpdate)
            {
                updateVisibleE();
                makeShowNow(et);
            }
            isUpdate = true;
        }

        /// <summary>
        /// Collects every event that runs before and including evt and wraps them in a DShowData.
        /// With updateNow it also draws the result on the main canvas. Returns null for a null
        /// region.
        /// </summary>
        public DShowData makeShowNow(DRegion evt, bool updateNow = true)
        {
            if (evt == null) return null;
            List<DRegion> top = new List<DRegion>();
            List<DRegion> before = new List<DRegion>();
            List<DEvent> all = new List<DEvent>();
            findTop(top, evt);

            if (top.Count > 0)
            {
                DRegion topRegion = top[0];

                // before holds the top-level regions that come ahead of evt's top-level ancestor.
                for (int i = 0; i < evets.Count; i++)
                {
                    if (evets[i] == topRegion)
                        break;
                    before.Add(evets[i]);
                }

                // Example: evets [A, B], with B.regions [X type 0, Y type 1000, Z]; selecting Z
                // gives top [B, X, Z] and before [A]. The data is then A's events followed by the
                // path B, X, Z.
                all.AddRange(DRegion.regionsToEvents(before, true));
                all.AddRange(DRegion.regionsToEventsSp(top));

                DShowData dsd = new DShowData(all);
                if (updateNow)
                    RV.MainWindow.mainPlaneAVG.canvas.updateDraw(dsd, evt);

                return dsd;
            }
            else
                return null;
        }

        /// <summary>
        /// Fills list with the path from the top level down to region. At each level it keeps only
        /// the type-0 siblings that come before the node, plus the node itself; at the top level it
        /// keeps just the ancestor. Inserts go at the front so the outer levels come first.
        /// </summary>
        private void findTop(List<DRegion> list, DRegion region)
        {
            if (region.parent == null)
                list.Insert(0, region);
            else
            {
                int idx = 0;
                for (int i = 0; i < region.parent.regions.Count; i++)
                {
                    // Siblings of other types, such as branch headers, are left out of the path.
                    if (region.parent.regions[i].type == 0 || region.parent.regions[i] == region)
                    {
                        list.Insert(idx, region.parent.regions[i]);
                        idx++;
                    }
                    if (region.parent.regions[i] == region)
                        break;
                }
                findTop(list, region.parent);
            }
        }
        private void ListBox_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Flattens evts into rows in tree order: each region, then its descendants. When needAdd
        /// is true it also adds one end row for the list. A single inserted region is passed with
        /// needAdd false so it gets no end row of its own, while its children still get theirs.
        /// </summary>
        private List<ListBoxItem> addEvent(List<DRegion> evts, DRegion parent, bool needAdd = true)
        {
            List<ListBoxItem> rows = new List<ListBoxItem>();
            for (int i = 0; i < evts.Count; i++)
            {
                ListBoxItem lbi = new ListBoxItem();
                lbi.Content = evts[i];
                lbi.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                if (evts[i].type >= 1000) lbi.Style = FindResource("Log_Style_Right") as Style;
                else if (evts[i].type != 0) lbi.Style = FindResource("Log_Style_Bottom") as Style;
                else lbi.Style = FindResource("Log_Style") as Style;
                rows.Add(lbi);
                // A child list gets its end row only when isAddItem accepts its owner; getEvent
                // uses the same rule, which keeps its counts equal to the rows built here.
                if (evts[i].regions != null)
                    rows.AddRange(addEvent(evts[i].regions, evts[i], isAddItem(evts[i])));
            }
            // The -77 end row belongs to no list. Its parent field is the only link back, so an
            // insert on it can find the list to append to.
            if (needAdd)
            {
                DRegion line = new DRegion(null, false);
                line.type = -77;
                line.code = -77;
                line.parent = parent;

                ListBoxItem endRow = new ListBoxItem();
                endRow.Style = FindResource("Log_Style_Right") as Style;
                endRow.PreviewMouseDoubleClick += Ll_PreviewMouseDoubleClick;
                endRow.Content = line;

                rows.Add(endRow);
            }
                
            return rows;
        }

        /// <summary>
        /// Draws deep vertical lines into the grid named grid inside the row's Content presenter,
        /// each spanning the grid's height at x = 5 + deep × 10. Nothing is drawn when that grid is
        /// missing.
        /// </summary>
        private void addLine(ListBoxItem item, int deep)
        {
            ContentPresenter cp = (ContentPresenter)item.Template.FindName("Content", item);
            Grid rGrid = cp.FindName("grid") as Grid;
            if (rGrid != null)
                for (int i = 0; i < deep; i++)
                {
                    Line line = new Line();
                    line.X1 = 5 + deep * 10; line.X2 = 5 + deep * 10; line.Y1 = 0; line.Y2 = rGrid.Height;
                    line.StrokeThickness = 1;
                    line.Stroke = Brushes.Black;
                    rGrid.Children.Add(line);
                }
        }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedItem == null) return;
            ListBoxItem selected = SelectedItem as ListBoxItem;
            // A double-click on a row has already run that row's PreviewMouseDoubleClick.
            if (ContainerFromElement(e.OriginalSource as DependencyObject) != null) return;
            // A double-click elsewhere in the list is forwarded to the selected row's
            // PreviewMouseDoubleClick, so it acts as insert.
            MouseButtonEventArgs doubleClick = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
            doubleClick.RoutedEvent = ListBoxItem.PreviewMouseDoubleClickEvent;
            selected.RaiseEvent(doubleClick);
        }

        /// <summary>
        /// Puts rows into the list. Index -1 appends them in order; any other index inserts them in
        /// front of the row at that index, keeping their order.
        /// </summary>
        private void InsterEvent(int index, List<ListBoxItem> list)
        {
            // Once there are 50 rows or more, RF.NoActivity is asked with a message, and a true
            // result cancels the insert. Full rebuilds clear Items first, so they are never
            // stopped here.
            if (Items.Count >= 50 && RF.NoActivity(Window.GetWindow(this), RF.T("预览画面显示的内容超过50行。\n请确认中列运作没有拖累程序。")))
                return;
            if (index == -1)
                for (int i = 0; i < list.Count; i++)
                    Items.Add(list[i]);
            else
                for (int i = list.Count - 1; i >= 0; i--)
                    Items.Insert(index, list[i]);
        }

        /// <summary>
        /// Inserts a new region from the WEventCreat dialog in front of the clicked row's region,
        /// in the same sibling list. On an end row it goes at the end of that list. Branch headers
        /// (code 1000 or more) ignore the double-click.
        /// </summary>
        private void Ll_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem lbi = sender as ListBoxItem;
            DRegion et = lbi.Content as DRegion;
            if (et.code >= 1000) return;
            List<DRegion> siblings = null;
            if (et.parent == null)
            {
                siblings = evets;
            }
            else
                siblings = et.parent.regions;

            // End rows are in no list, so index is -1 for them, which turns the insert below into
            // an append.
            int index = siblings.IndexOf(et);
            int row = Items.IndexOf(lbi);
            Window owner = Window.GetWindow(this);
            WEventCreat ec = new WEventCreat();
            ec.Owner = owner;
            // The model is left untouched when the dialog is cancelled.
            if (ec.ShowDialog() == true)
            {
                RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                DRegion created = ec.RData;
                created.parent = et.parent;
                // Top-level inserts go into evets directly; nested ones go through addParent with
                // the same index, -1 included.
                if (created.parent == null)
                {
                    if (index == -1)
                        evets.Add(created);
                    else
                        evets.Insert(index, created);
                }
                else
                    created.addParent(index);

                isUpdate = false;

                // The new rows go at the clicked row's position, so they appear just above it,
                // matching the model insert before et.
                InsterEvent(row, addEvent(new List<DRegion>() { created }, created.parent, false));
                // reSelection applies this on its timer tick, after the rows have been inserted.
                oldIndex = SelectedIndex - 1;
                reSelection();

                updateImage(0);
                if (onChange != null)
                    onChange();
            }
        }

        /// <summary>
        /// Requires a selected row. Wraps the event e in a new type-0 region, puts it after the
        /// selected region in its sibling list (or at the end of the list for an end row), and
        /// selects the new row.
        /// </summary>
        public void InsertRegion(DEvent e)
        {
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DRegion et = lbi.Content as DRegion;
            if (et.code >= 1000) return;
            RV.MainWindow.mainPlaneAVG.RevokeSave(map);
            List<DRegion> siblings = null;
            if (et.parent == null)
            {
                siblings = evets;
            }
            else
                siblings = et.parent.regions;

            int index = siblings.IndexOf(et);
            // The new row goes after the selected row and the rows under it; on an end row
            // (index -1) it goes before that row, as the end of its list.
            int row = Items.IndexOf(lbi) + (index == -1 ? 0 : 1 + getEvent(et, isAddItem(et)).Count());
            DRegion region = new DRegion(null, false);
            region.type = 0;
            e.args[1] = "";
            region.events.Add(e);
            region.parent = et.parent;
            if (region.parent == null)
            {
                if (index == -1)
                    evets.Add(region);
                else
                    evets.Insert(index + 1, region);
            }
            else
                region.addParent(index == -1 ? -1 : index + 1);

            isUpdate = false;

            // row matches index + 1 in the model (or the end of the list), so the new row sits
            // directly after the selected region.
            InsterEvent(row, addEvent(new List<DRegion>() { region }, region.parent, false));
            // row is where the new row was inserted, so this selects the new region.
            SelectedIndex = row;

            updateImage(0);
            if (onChange != null)
                onChange();
        }

        /// <summary>
        /// Makes the selected row bind to its region again, after the region was changed in place.
        /// Requires a selected row.
        /// </summary>
        public void updateNowSelect()
        {
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            DRegion et = lbi.Content as DRegion;
            lbi.Content = null;
            lbi.Content = et;
        }

        /// <summary>
        /// Adds every row under the region's own row to the selection. Example: children [P, Q] and
        /// an end row give 3 from getEvent, so rows r+1 to r+3 are selected, where r is the
        /// region's row.
        /// </summary>
        private void selectEvent(DRegion evt, ListBoxItem lbi)
        {
            if (evt.regions != null)
            {
                int index = Items.IndexOf(lbi) + 1;
                int last = index;
                foreach (DRegion et in getEvent(evt, isAddItem(evt)))
                {
                    last++;
                }
                // last starts at the first child row and counts one past the last, so it is stepped
                // back to the last child row.
                last--;
                for (int i = index; i <= last; i++)
                {
                    if (SelectedItems.IndexOf(Items[i]) == -1)
                    {
                        SelectedItems.Add(Items[i]);
                    }
                }

            }
        }

        /// <summary>
        /// Yields one item per row that addEvent builds below et: each descendant in tree order,
        /// and null for each end row. Counting it gives the size of et's block of rows.
        /// </summary>
        private IEnumerable<DRegion> getEvent(DRegion et, bool isAdd)
        {
            if (et.regions != null)
            {
                for (int i = 0; i < et.regions.Count; i++)
                {
                    yield return et.regions[i];
                    foreach (DRegion child in getEvent(et.regions[i], isAddItem(et.regions[i])))
                    {
                        yield return child;
                    }
                }
                if (isAdd)
                    yield return null;
            }
        }

        private bool canCtrl()
        {
            return SelectedItem != null;
        }

        /// <summary>
        /// Picks the regions to copy, cut or delete. It walks the rows from the topmost selected
        /// row down and takes the selected ones, in list order. It keeps only regions at the
        /// shallowest selected depth, because their children go with them.
        /// </summary>
        private List<DRegion> getCtrlList()
        {
            List<DRegion> ctrls = new List<DRegion>();
            // The large starting values are replaced on the first pass; callers check canCtrl
            // first, so at least one row is selected.
            int minIndex = 999999999, minDeep = 999999999;
            for (int i = 0; i < SelectedItems.Count; i++)
            {
                int index = Items.IndexOf(SelectedItems[i]);
                if (index < minIndex)
                    minIndex = index;
                DRegion et = (SelectedItems[i] as ListBoxItem).Content as DRegion;
                if (et.Deep < minDeep)
                    minDeep = et.Deep;
            }
            // If the topmost selected row is a branch header or an end row, nothing is picked and
            // the calling action does nothing.
            DRegion top = (Items[minIndex] as ListBoxItem).Content as DRegion;
            if (top.code >= 1000 || top.code == -77)
                return null;
            for (int i = minIndex; i < Items.Count; i++)
            {
                if (!SelectedItems.Contains(Items[i])) continue;
                DRegion et = (Items[i] as ListBoxItem).Content as DRegion;
                // Deeper selected regions are skipped because they already go with their picked
                // ancestor.
                if (et.Deep != minDeep) continue;
                if (et.code == -77) continue;
                ctrls.Add(et);
            }

            return ctrls;
        }

        /// <summary>
        /// Enables the edit, copy, cut, delete and insert items only when a row is selected. Paste
        /// also needs the clipboard to hold the TriA_EventDataList data format.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;
            for (int i = 0; i < cm.Items.Count; i++)
            {
                if (cm.Items[i] is MenuItem)
                {
                    MenuItem mi = cm.Items[i] as MenuItem;
                    if ((mi.Name == "sEditor") || (mi.Name == "sCopy") || (mi.Name == "sCut") || (mi.Name == "sDel") || (mi.Name == "sIns"))
                    {
                        mi.IsEnabled = canCtrl();
                    }
                    else if (mi.Name == "sPast")
                    {
                        mi.IsEnabled = canCtrl() && Clipboard.ContainsData("pf;TriA_EventDataList");
                    }
                }
            }
        }

        /// <summary>
        /// Each command handler forwards to the matching menu handler after the same selection
        /// check that the menu uses.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl()) return;
            sEditor_Click(null, null);
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl()) return;
            sCopy_Click(null, null);
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl()) return;
            sPast_Click(null, null);
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl()) return;
            sDel_Click(null, null);
        }

        /// <summary>
        /// Select-all needs no selection, so it has no canCtrl check.
        /// </summary>
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            SelectAll();
        }

        private void CommandBinding_Executed_5(object sender, ExecutedRoutedEventArgs e)
        {
            if (!canCtrl()) return;
            sCut_Click(null, null);
        }

        /// <summary>
        /// Acts as a double-click on the selected row; passing null event arguments works because
        /// that handler never reads them.
        /// </summary>
        private void sIns_Click(object sender, RoutedEventArgs e)
        {
            Ll_PreviewMouseDoubleClick(SelectedItem, null);
        }

        private void sEditor_Click(object sender, RoutedEventArgs e)
        {
            editor_Click(null, null);
        }

        /// <summary>
        /// Serialises each picked region with write() and puts the list of byte arrays on the
        /// clipboard as one item.
        /// </summary>
        private void sCopy_Click(object sender, RoutedEventArgs e)
        {
            List<DRegion> picked = getCtrlList();
            if (picked != null)
            {
                List<byte[]> bytes = new List<byte[]>();
                for (int i = 0; i < picked.Count; i++)
                {
                    bytes.Add(picked[i].write());
                }
                RF.SaveToClipboard(bytes);
            }
        }

        /// <summary>
        /// Copies like sCopy, then removes the picked regions from their lists and rebuilds all
        /// rows. The previous selected index is restored on the next timer tick.
        /// </summary>
        private void sCut_Click(object sender, RoutedEventArgs e)
        {
            List<DRegion> picked = getCtrlList();
            if (picked != null)
            {
                List<byte[]> bytes = new List<byte[]>();
                for (int i = 0; i < picked.Count; i++)
                {
                    bytes.Add(picked[i].write());
                }
                RF.SaveToClipboard(bytes);
                RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                // Removing a region removes its whole subtree with it, which is why getCtrlList
                // keeps only the shallowest picks.
                for (int i = 0; i < picked.Count; i++)
                {
                    if (picked[i].parent == null)
                        evets.Remove(picked[i]);
                    else
                        picked[i].parent.regions.Remove(picked[i]);
                }
                isUpdate = false;
                oldIndex = SelectedIndex;

                Items.Clear();
                InsterEvent(-1, addEvent(evets, null));
                reSelection();
                updateImage(0);
                if (onChange != null)
                    onChange();
            }
        }

        /// <summary>
        /// Reads regions back from the clipboard and inserts them in front of the selected region,
        /// in its sibling list, or appends them there when an end row is selected. Then it rebuilds
        /// every row.
        /// </summary>
        private void sPast_Click(object sender, RoutedEventArgs e)
        {
            // The row-limit check runs before anything changes, so a cancel here leaves the model
            // as it was.
            if (Items.Count >= 50 && RF.NoActivity(Window.GetWindow(this), RF.T("预览画面显示的内容超过50行。\n请确认中列运作没有拖累程序。")))
                return;
            List<byte[]> bts = RF.LoadForClipboard<List<byte[]>>("TriA_EventDataList");
            List<DRegion> ls = null;
            if (bts != null)
            {
                ls = new List<DRegion>();
                for (int i = 0; i < bts.Count; i++)
                {
                    // Each byte array becomes a new DRegion through ReadData, the reverse of the
                    // write() calls in copy and cut.
                    ls.Add(new DRegion(new ReadData(bts[i])));
                }
            }
            if (ls != null)
            {
                if (ls != null)
                {
                    RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                    ListBoxItem lbi = SelectedItem as ListBoxItem;
                    DRegion et = lbi.Content as DRegion;
                    if (et.code >= 1000) return;
                    List<DRegion> temp = null;
                    DRegion tedr = null;
                    if (et.parent == null)
                    {
                        temp = evets;
                    }
                    else
                    {
                        tedr = et.parent;
                        temp = et.parent.regions;
                    }

                    int index = temp.IndexOf(et);
                    // An end row's region is in no list, so the pasted regions are appended;
                    // otherwise they are inserted backwards at one index, which keeps their
                    // clipboard order in front of et.
                    if (index == -1)
                    {
                        for (int i = 0; i < ls.Count; i++)
                        {
                            ls[i].parent = tedr;
                            temp.Add(ls[i]);
                        }
                    }
                    else
                        for (int i = ls.Count - 1; i >= 0; i--)
                        {
                            ls[i].parent = tedr;
                            temp.Insert(index, ls[i]);
                        }

                    // The same index is selected again after the rebuild, which now holds the
                    // first pasted row.
                    oldIndex = SelectedIndex;

                    Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                    reSelection();
                    updateImage(0);
                    if (onChange != null)
                        onChange();
                }
            }
        }

        /// <summary>
        /// Removes the picked regions, with their subtrees, from their lists and rebuilds all rows,
        /// restoring the previous selected index on the next tick.
        /// </summary>
        private void sDel_Click(object sender, RoutedEventArgs e)
        {
            List<DRegion> picked = getCtrlList();
            if (picked != null)
            {
                RV.MainWindow.mainPlaneAVG.RevokeSave(map);
                for (int i = 0; i < picked.Count; i++)
                {
                    if (picked[i].parent == null)
                        evets.Remove(picked[i]);
                    else
                        picked[i].parent.regions.Remove(picked[i]);
                }
                isUpdate = false;

                oldIndex = SelectedIndex;

                Items.Clear();
                InsterEvent(-1, addEvent(evets, null));
                reSelection();
                updateImage(0);
                if (onChange != null)
                    onChange();
            }
        }

        private void sAll_Click(object sender, RoutedEventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Applies oldIndex through a one-shot 10 ms timer, so the selection is set after the
        /// current handler has finished rebuilding the rows.
        /// </summary>
        public void reSelection()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += Timer_Tick1;
            timer.Start();
        }

        private void Timer_Tick1(object sender, EventArgs e)
        {
            SelectedIndex = oldIndex;

            DispatcherTimer timer = sender as DispatcherTimer;
            timer.Stop();
        }

        /// <summary>
        /// On the first Ctrl key-down of a press, records the current selection in ctrlItems; isAdd
        /// stops repeats until a key is released.
        /// </summary>
        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                if (!isAdd)
                {
                    for (int i = 0; i < SelectedItems.Count; i++)
                    {
                        ctrlItems.Add(SelectedItems[i]);
                    }
                    isAdd = true;
                }
            }
            // Any key press lets the next selection change redraw the canvas.
            isUpdate = false;
        }

        /// <summary>
        /// Resets the redraw guard and consumes isUpdateList, requesting one image refresh if it
        /// was set.
        /// </summary>
        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            isUpdate = false;
            if(isUpdateList)
            {
                isUpdateList = false;
                updateImage(0);
            }
        }

        private void ListBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            isUpdate = false;
        }

        private void ListBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            isAdd = false;
        }

        /// <summary>
        /// Regions with these codes get no end row under their children; addEvent and getEvent both
        /// use this so row counts stay in step.
        /// </summary>
        private bool isAddItem(DRegion et)
        {
            return et.code != 203 && et.code != 103 && et.code != 105 && et.code != 401 && et.code != 411 && et.code != 113;
        }
        private bool isEditItem(DRegion et)
        {
            return et.code != 106 && et.code != 107;
        }

        /// <summary>
        /// Edits a for (1), if (2), box (4) or dif (5) region through its dialog. It builds a
        /// temporary DEvent from the region's code and args; on OK it copies the new args back,
        /// makes the branch child regions match the dialog, and rebuilds every row. Other types
        /// change nothing here.
        /// </summary>
        private void editorEvent(DRegion evt, Window owner)
        {
            if (evt.type == 1)//for
            {
                DEvent head = new DEvent(null, false);
                head.code = evt.code;
                head.args = evt.args;
                head.events = new List<DEvent>();
                TMDif tm = new TMDif(map, head);
                tm.Owner = owner;
                if (tm.ShowDialog() == true)
                {
                    // When the dialog returns fewer args, branches from that count on are removed,
                    // from the end down: 3 branches and 2 args remove branch 2.
                    if (tm.data.args.Length < evt.args.Length)
                        for (int i = evt.regions.Count - 1; i >= tm.data.args.Length; i--)
                            evt.regions.RemoveAt(i);

                    evt.args = tm.data.args;
                    // Branch i gets a new type-1000 region, with an empty child list, when it does
                    // not exist yet. An existing branch keeps its children and only has its args
                    // replaced by the single arg at i.
                    for (int i = 0; i < tm.data.events.Count; i++)
                    {
                        if (evt.regions.Count - 1 < i)
                        {
                            DRegion branch = new DRegion(evt, false);
                            branch.type = 1000;
                            branch.code = tm.data.events[i].code;
                            branch.args = tm.data.events[i].args;
                            branch.regions = new List<DRegion>();
                            evt.regions.Add(branch);
                        }
                        else
                            evt.regions[i].args = new string[] { tm.data.args[i] };
                    }

                    Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
            }
            else if (evt.type == 2)//if
            {
                // The if dialog edits only the condition and whether an else exists; the region's
                // args come from converting the dialog data back to a DEvent.
                DEvent head = new DEvent(null, false);
                head.code = evt.code;
                head.args = evt.args;
                head.events = new List<DEvent>();
                TIf ti = new TIf(head, null);
                ti.Owner = owner;
                if (ti.ShowDialog() == true)
                {
                    DEvent edited = TIf.DIf2DEvent(ti.data, head);
                    evt.args = edited.args;
                    // Turning the else off removes the second branch together with its children.
                    if (!ti.data.haveElse && evt.regions.Count == 2)
                    {
                        evt.regions.RemoveAt(1);
                        Items.Clear();
                        InsterEvent(-1, addEvent(evets, null));
                    }
                    else if (ti.data.haveElse && evt.regions.Count == 1)
                    {
                        // Turning the else on adds an empty branch with code 2032 as the second
                        // child.
                        DRegion branch = new DRegion(evt, false);
                        branch.type = 1000;
                        branch.code = 2032;
                        branch.regions = new List<DRegion>();
                        evt.regions.Add(branch);

                        Items.Clear();
                        InsterEvent(-1, addEvent(evets, null));
                    }
                }
            }
            else if (evt.type == 4)//box
            {
                // Branch count follows the dialog's event list: 3 branches and 2 events remove
                // branch 2. Each remaining branch takes its event's args.
                DEvent head = new DEvent(null, false);
                head.code = evt.code;
                head.args = evt.args;
                head.events = new List<DEvent>();
                TMBox tm = new TMBox(null, head);
                tm.Owner = owner;
                if (tm.ShowDialog() == true)
                {
                    if (tm.data.events.Count < evt.regions.Count)
                        for (int i = evt.regions.Count - 1; i >= tm.data.events.Count; i--)
                            evt.regions.RemoveAt(i);

                    evt.args = tm.data.args;
                    for (int i = 0; i < tm.data.events.Count; i++)
                    {
                        if (evt.regions.Count - 1 < i)
                        {
                            DRegion branch = new DRegion(evt, false);
                            branch.type = 1000;
                            branch.code = tm.data.events[i].code;
                            branch.args = tm.data.events[i].args;
                            branch.regions = new List<DRegion>();
                            evt.regions.Add(branch);
                        }
                        else
                            evt.regions[i].args = tm.data.events[i].args;
                    }

                    Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
            }
            else if (evt.type == 5)//dif
            {
                DEvent head = new DEvent(null, false);
                head.code = evt.code;
                head.args = evt.args;
                head.events = new List<DEvent>();

                // Unlike the other types, the dif head carries one event per existing branch, so
                // the dialog starts with the current branch codes and args.
                for (int i = 0; i < evt.regions.Count; i++)
                {
                    DEvent branchEvent = new DEvent(null, false);
                    branchEvent.code = evt.regions[i].code;
                    branchEvent.args = evt.regions[i].args;
                    branchEvent.events = new List<DEvent>();

                    head.events.Add(branchEvent);
                }

                TADif td = new TADif(map, head);
                td.Owner = owner;
                if (td.ShowDialog() == true)
                {
                    // Trimming runs only when the dialog returns fewer events than branches were
                    // sent in.
                    if (td.data.events.Count < head.events.Count)
                        for (int i = evt.regions.Count - 1; i >= td.data.events.Count; i--)
                            evt.regions.RemoveAt(i);

                    evt.args = td.data.args;
                    for (int i = 0; i < td.data.events.Count; i++)
                    {
                        if (evt.regions.Count - 1 < i)
                        {
                            DRegion branch = new DRegion(evt, false);
                            branch.type = 1000;
                            branch.code = td.data.events[i].code;
                            branch.args = td.data.events[i].args;
                            branch.regions = new List<DRegion>();
                            evt.regions.Add(branch);
                        }
                        else
                            evt.regions[i].args = RP.Copy(td.data.events[i].args);
                    }

                    Items.Clear();
                    InsterEvent(-1, addEvent(evets, null));
                }
            }
            // Redraws the canvas for the edited region; type 0 is drawn again when its popup
            // closes.
            if (evt.type != 0)
                makeShowNow(evt, true);

            if (onChange != null)
                onChange();
        }

        /// <summary>
        /// Moves keyboard focus to the b1 element of the EventPlane when the popup loads.
        /// </summary>
        private void main_user_Loaded(object sender, RoutedEventArgs e)
        {
            Popup pop = sender as Popup;
            EventPlane ep = pop.Child as EventPlane;
            ep.b1.Focus();
        }

        /// <summary>
        /// Hands the region stored in Tag by editor_Click to the EventPlane each time the popup
        /// opens.
        /// </summary>
        private void main_user_Opened(object sender, EventArgs e)
        {
            Popup pop = sender as Popup;
            EventPlane ep = pop.Child as EventPlane;
            ep.setData(pop.Tag as DRegion);
        }

        /// <summary>
        /// After the popup closes, binds the edited row again, updates the editor button and hint,
        /// requests an image refresh and redraws the canvas. It does nothing without a selected
        /// region.
        /// </summary>
        private void main_user_Closed(object sender, EventArgs e)
        {
            ListBoxItem lbi = SelectedItem as ListBoxItem;
            if (lbi == null) return;
            DRegion et = lbi.Content as DRegion;
            if (et == null) return;
            updateNowSelect();
            updateVisibleE();
            updateImage(0);
            makeShowNow(et);
        }

        private void editor_Click_1(object sender, RoutedEventArgs e)
        {
            if (!canCtrl()) return;
            editor_Click(null, null);
        }

        private void ListBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            isUpdate = false;
        }

        /// <summary>
        /// Selects and scrolls to the row showing region, after a 20 ms delay so rows rebuilt just
        /// before this call are in place.
        /// </summary>
        public void selectRegion(DRegion region)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(20);
            timer.Tick += Timer_Tick2;
            timer.Tag = region;
            timer.Start();
            
        }

        private void Timer_Tick2(object sender, EventArgs e)
        {

            DispatcherTimer timer = sender as DispatcherTimer; 
            for (int i = 0; i < Items.Count; i++)
            {
                ListBoxItem lbi = Items[i] as ListBoxItem;
                DRegion region = lbi.Content as DRegion;
                // Tag is typed object, so this compares references: only the row holding that
                // exact region object matches.
                if (region == timer.Tag)
                {
                    SelectedItem = lbi;
                    ScrollIntoView(lbi);
                }
            }
            timer.Stop();
        }

        /// <summary>
        /// Each scroll step restarts the countdown at 10, so images refresh about 100 ms after
        /// scrolling stops, not on every step.
        /// </summary>
        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (tempOff != e.VerticalOffset)
            {
                tempOff = e.VerticalOffset;
                updateWait = 10;
            }
        }
    }
}
