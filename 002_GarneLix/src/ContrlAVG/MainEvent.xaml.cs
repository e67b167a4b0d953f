/*
 * Edits the events of one story in one of two modes: a hard mode with a flat event list, and a
 * region mode with a list of regions that each hold events. init uses the story's isHard flag to
 * pick which list is shown, and most later calls (import, selection moves, inserts, refresh)
 * branch on the same flag held in data. Text and spreadsheet imports call RevokeSave on the main
 * plane, append dialogue (code 110), title (103) and branch (1031) items to the story, and then
 * rebuild the visible list through updateListBig. toHard turns the regions into events once and
 * runs init again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarneLix.Root;
using GarneLix.Data;
using GarneLix.Trigger;
using garneLix.DataAvg;
using garneLix.WindowAVG;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// onChange 改动
    /// onSelect 选择
    /// </summary>
    public partial class MainEvent : UserControl
    {
        /// <summary>
        /// Story being edited. init sets it, and most members read it, so init has to run before
        /// they are used.
        /// </summary>
        DStory data;
        /// <summary>
        /// Item that eventList_onSelect last showed, so a repeated selection of the same item is
        /// not shown again.
        /// </summary>
        ListBoxItem lastSelected = null;
        public MainEvent()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Both lists are collapsed first, and then only the one that matches story.isHard is shown
        /// and filled. Hard mode always starts on the first event; isSelect0 is passed only to the
        /// region list. The toHard button is hidden for hard stories because the conversion only
        /// runs one way.
        /// </summary>
        public void init(DStory story,bool isSelect0)
        {
            data = story;
            this.eventList.Visibility = Visibility.Collapsed;
            this.mainList.Visibility = Visibility.Collapsed;
            if (story.isHard)
            {
                this.toHardButton.Visibility = Visibility.Collapsed;
                this.eventList.Visibility = Visibility.Visible;
                eventList.init(null, story.events);
                eventList.SelectedIndex = 0;
            }
            else
            {
                this.toHardButton.Visibility = Visibility.Visible;
                this.mainList.Visibility = Visibility.Visible;
                mainList.init(story, story.regions, isSelect0);
            }
        }

        #region 从文本中导入
        /// <summary>
        /// When RV.Is1001 is set, a chooser dialog picks easy text, hard text or spreadsheet import
        /// by index 0, 1 or 2. Otherwise easy text import runs directly. A cancelled dialog or any
        /// other index does nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (RV.Is1001)
            {
                WTextInSelect winSelect = new WTextInSelect();
                winSelect.Owner = Window.GetWindow(this);
                if (winSelect.ShowDialog() == true)
                {
                    if (winSelect.SelectIndex == 0)
                    {
                        TextInEasy();
                    }
                    else if (winSelect.SelectIndex == 1)
                    {
                        TextInHard();
                    }
                    else if (winSelect.SelectIndex == 2)
                    {
                        TextInExcel();
                    }
                }
            }
            else
            {
                TextInEasy();
            }
        }
        private void TextInHard()
        {
            
        }


        /// <summary>
        /// Reads the spreadsheet rows in order as a flat stream of codes and rebuilds the nesting
        /// from them. Code 100 adds a dialogue, 110 opens a title whose options come from splitting
        /// s2, 111 opens the branch for one option of the current title, and 112 closes the current
        /// title. events (or regions) holds the list that new items are appended to.
        /// </summary>
        private void TextInExcel()
        {
            WTextInExcel w = new WTextInExcel();
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                List<WTextInExcel.iFExcelData> list = w.list;
                // The snapshot is taken before anything changes, so RevokeStory can restore the
                // state from before the whole import.
                RV.MainWindow.mainPlaneAVG.RevokeSave();

                //硬规则开始
                List<DEvent> events = data.events;
                // titleEvent is the innermost open title (code 103) and branchEvent the innermost open
                // branch (code 1031) that new items attach to.
                DEvent titleEvent = null;
                DEvent branchEvent = null;
                if (data.isHard)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        WTextInExcel.iFExcelData item = list[i];
                        if (item.code == 100)
                        {
                            // s1 and s2 fill the first two args, and the other thirteen are fixed
                            // defaults. The enclosing branch, or null at the top level, goes to
                            // the constructor.
                            DEvent dialogue = new DEvent(branchEvent, false);
                            dialogue.code = 110;
                            dialogue.args = new string[]{
                            item.s1,item.s2,"0","0","0","0","0_0","0_0","","600","600","0","0","0","0"
                            };
                            events.Add(dialogue);
                        }
                        else if (item.code == 110)
                        {
                            DEvent eventTitle = new DEvent(null, false);
                            eventTitle.code = 103;
                            // Options are split on a single character built from 60009. Their
                            // positions are the 1-based numbers that later 111 rows point to.
                            eventTitle.args = item.s2.Split(new char[] { RF.intToCharToASCII(60009).ToCharArray()[0] });
                            eventTitle.events = new List<DEvent>();
                            // The title keeps the enclosing branch (null at the top level) so that
                            // a 112 row can climb back to it.
                            eventTitle.parent = branchEvent;
                            titleEvent = eventTitle;
                            events.Add(eventTitle);
                            // Later rows go into the title's own list until a 111 row switches to
                            // a branch.
                            events = eventTitle.events;
                        }
                        else if (item.code == 111)
                        {
                            DEvent eventBranch = new DEvent(titleEvent, true);
                            eventBranch.code = 1031;
                            // The regex removes a lone asterisk, or an asterisk followed by digits
                            // and another asterisk. For example "*1*2" loses "*1*" and leaves "2",
                            // and "2*" leaves "2". Anything left that is not an integer makes
                            // int.Parse throw.
                            string optionText = System.Text.RegularExpressions.Regex.Replace(item.s1, "\\*(\\d+\\*)?", "");
                            int option = int.Parse(optionText);
                            // Option 2 takes args[1] of the title as the branch's only arg. This
                            // needs an earlier 110 row to have set titleEvent.
                            eventBranch.args = new string[] { titleEvent.args[option - 1]};
                            eventBranch.events = new List<DEvent>();
                            events = eventBranch.events;
                            branchEvent = eventBranch;
                        }
                        else if (item.code == 112)
                        {
                            // If the closed title sits inside a branch, both pointers go up one
                            // level: that branch becomes current again, and its parent becomes the
                            // current title. Otherwise all state goes back to the story's
                            // top-level list.
                            if (titleEvent.parent != null && titleEvent.parent.code == 1031)
                            {
                                branchEvent = titleEvent.parent;
                                titleEvent = titleEvent.parent.parent;
                                events = branchEvent.events;
                            }else
                            {
                                events = data.events;
                                branchEvent = null;
                                titleEvent = null;
                            }
                        }
                    }
                    updateListBig(data);
                }
                else
                {
                    // Same walk as the hard path, but with DRegion items. Dialogue regions (type
                    // 0) wrap one code 110 event, titles are type 1 and branches are type 1000.
                    List<DRegion> regions = data.regions;
                    DRegion titleRegion = null;
                    DRegion branchRegion = null;
                    for (int i = 0; i < list.Count; i++)
                    {
                        WTextInExcel.iFExcelData item = list[i];
                        if (item.code == 100)
                        {
                            DRegion dialogue = new DRegion(branchRegion, false);
                            dialogue.type = 0;
                            DEvent dialogueEvent = new DEvent(null, false);
                            dialogueEvent.code = 110;
                            dialogueEvent.args = new string[]{
                            item.s1,item.s2,"0","0","0","0","0_0","0_0","","600","600","0","0","0","0"
                            };
                            dialogue.events.Add(dialogueEvent);
                            regions.Add(dialogue);
                        }
                        else if (item.code == 110)
                        {
                            DRegion title = new DRegion(null, false);
                            title.type = 1;
                            title.code = 103;
                            title.args = item.s2.Split(new char[] { RF.intToCharToASCII(60009).ToCharArray()[0] });
                            title.regions = new List<DRegion>();
                            title.parent = branchRegion;
                            titleRegion = title;
                            regions.Add(title);
                            regions = title.regions;
                        }
                        else if (item.code == 111)
                        {
                            DRegion branch = new DRegion(titleRegion, true);
                            branch.type = 1000;
                            branch.code = 1031;
                            string optionText = System.Text.RegularExpressions.Regex.Replace(item.s1, "\\*(\\d+\\*)?", "");
                            int option = int.Parse(optionText);
                            // Same 1-based lookup as the hard path: option 3 picks
                            // titleRegion.args[2].
                            branch.args = new string[] { titleRegion.args[option - 1] };
                            branch.regions = new List<DRegion>();
                            regions = branch.regions;
                            branchRegion = branch;
                        }
                        else if (item.code == 112)
                        {
                            // Same climb as the hard path, using the region's parent chain.
                            if (titleRegion.parent != null && titleRegion.parent.code == 1031)
                            {
                                branchRegion = titleRegion.parent;
                                titleRegion = titleRegion.parent.parent;
                                regions = branchRegion.regions;
                            }
                            else
                            {
                                regions = data.regions;
                                branchRegion = null;
                                titleRegion = null;
                            }
                        }
                    }
                    updateListBig(data);
                }
            }

        }
        /// <summary>
        /// Each returned row becomes one dialogue built from its first two cells and appended at
        /// the top level; nothing is nested. In hard mode the eighth arg is "60", where the region
        /// path and the spreadsheet import use "0_0".
        /// </summary>
        private void TextInEasy()
        {
            WTextIN w = new WTextIN();
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                RV.MainWindow.mainPlaneAVG.RevokeSave();
                // An empty result still records the snapshot above but skips the rebuild.
                if (w.list.Count > 0)
                {
                    if (data.isHard)
                    {
                        for (int i = 0; i < w.list.Count; i++)
                        {
                            DEvent dialogue = new DEvent(null, false);
                            dialogue.code = 110;
                            dialogue.args = new string[]{
                            w.list[i][0],w.list[i][1],"0","0","0","0","0_0","60","","600","600","0","0","0","0"
                            };
                            data.events.Add(dialogue);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < w.list.Count; i++)
                        {
                            DRegion dialogue = new DRegion(null, false);
                            dialogue.type = 0;
                            DEvent dialogueEvent = new DEvent(null, false);
                            dialogueEvent.code = 110;
                            dialogueEvent.args = new string[]{
                            w.list[i][0],w.list[i][1],"0","0","0","0","0_0","0_0","","600","600","0","0","0","0"
                            };
                            dialogue.events.Add(dialogueEvent);
                            // Region rows go into the region list of mainList's map, not into
                            // data.regions directly.
                            mainList.map.regions.Add(dialogue);
                        }
                    }
                    updateListBig(data);
                }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the visible list from the story and keeps the selected position. The index is
        /// read before init and put back afterwards, because init replaces the items. In region
        /// mode, isUpdate is cleared and the image refreshed before reSelection applies oldIndex
        /// again.
        /// </summary>
        public void updateListBig(DStory story)
        {
            if (data.isHard)
            {
                int last = eventList.SelectedIndex;
                eventList.init(null, story.events);
                eventList.SelectedIndex = last;
            }
            else
            {
                int last = mainList.SelectedIndex;
                mainList.init(story, story.regions, false);
                mainList.isUpdate = false;
                mainList.updateImage(0);

                mainList.oldIndex = last;
                mainList.reSelection();
            }
        }
        /// <summary>
        /// Moves the selection up one item and stops at the first one.
        /// </summary>
        public void SelectMoveUp()
        {
            if (data.isHard)
            {
                if (eventList.SelectedIndex > 0)
                    eventList.SelectedIndex--;
            }
            else
            {
                // isUpdate is cleared before changing the index, as in updateListBig.
                if (mainList.SelectedIndex > 0)
                {
                    mainList.isUpdate = false;
                    mainList.SelectedIndex--;
                }
            }
        }
        public void SelectMoveDown()
        {
            if (data.isHard)
            {
                if (eventList.SelectedIndex < eventList.Items.Count)
                    eventList.SelectedIndex++;
            }
            else
            {
                if (mainList.SelectedIndex < mainList.Items.Count)
                {
                    mainList.isUpdate = false;
                    mainList.SelectedIndex++;
                }
            }
        }
        /// <summary>
        /// Hard mode redraws the selected entry right away. Region mode only sets isUpdateList and
        /// leaves the refresh to mainList.
        /// </summary>
        public void updateListNow()
        {
            if (data.isHard)
                eventList.updateNowSelect();
            else
            {
                mainList.isUpdateList = true;
            }
        }
        public void updateNowSelect()
        {
            if (data.isHard)
                eventList.updateNowSelect();
            else
                mainList.updateNowSelect();
        }

        /// <summary>
        /// Hard mode wraps the event in a one-item list for InsertEvent, then moves the selection
        /// forward by DIndex, so DIndex 1 selects the entry one past the old selection. Region mode
        /// passes the event to InsertRegion and ignores DIndex.
        /// </summary>
        public void Insert(DEvent evt, int DIndex = 0)
        {
            if (data.isHard)
            {
                List<DEvent> list = new List<DEvent>();
                list.Add(evt);
                eventList.InsertEvent(list, DIndex);
                if (DIndex != 0)
                {
                    eventList.SelectedIndex += DIndex;
                }
            }
            else
            {
                mainList.InsertRegion(evt);
            }
        }


        /// <summary>
        /// Refreshes the image before making the region the shown one. The DEvent overload does the
        /// same in the event list without an image refresh.
        /// </summary>
        public void updateSelf(DRegion region)
        {
            mainList.updateImage(0);
            mainList.makeShowNow(region, true);
        }
        public void updateSelf(DEvent evt)
        {
            eventList.makeShowNow(evt, true);
        }


        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            toHard();
        }

        /// <summary>
        /// Returns at once for a story that is already hard. After the user confirms, the regions
        /// are flattened into data.events and isHard is set. init then rebuilds the control so the
        /// event list replaces the region list and the button is hidden. data.regions is not
        /// cleared here.
        /// </summary>
        public void toHard()
        {
            if (data.isHard)return;
            if (MessageBox.Show(RF.T("这个操作无法恢复，请问你是否确定要转化为硬规则地图"), RF.T("确认"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                data.events = garneLix.DataAvg.DRegion.regionsToEvents(data.regions, false);
                data.isHard = true;
                init(data, true);
            }
        }

        /// <summary>
        /// Any edit in the event list records a snapshot through the main plane.
        /// </summary>
        private void eventList_onChange()
        {
            RV.MainWindow.mainPlaneAVG.RevokeSave();
        }

        /// <summary>
        /// A selection of the item already shown is ignored. A new selection is shown through
        /// makeShowNow with its DEvent content.
        /// </summary>
        private void eventList_onSelect()
        {
            if (lastSelected != eventList.SelectedItem)
            {
                lastSelected = eventList.SelectedItem as ListBoxItem;
                eventList.makeShowNow(lastSelected.Content as DEvent, true);
            }
        }
    }
}
