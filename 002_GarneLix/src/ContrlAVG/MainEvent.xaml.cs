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
        /// Story currently shown; set by init and read by every other member to choose between the
        /// event list and the region list.
        /// </summary>
        DStory data;
        /// <summary>
        /// Last event-list item handled by eventList_onSelect, so re-raised selection of the same
        /// item does not refresh the view again.
        /// </summary>
        ListBoxItem lbi = null;
        public MainEvent()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only one of the two lists is ever visible: eventList for a story with isHard set,
        /// mainList otherwise. isSelect0 is passed on to mainList only.
        /// </summary>
        public void init(DStory story,bool isSelect0)
        {
            data = story;
            // Both lists are hidden first so that re-initialising a story after toHard leaves only
            // the matching list visible.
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
        /// The import chooser is offered only when RV.Is1001 is set; otherwise the plain text
        /// import runs directly.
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
        /// Spreadsheet rows are read as a flat list in which codes 110, 111 and 112 open a title,
        /// open one of its branches and close it, so nesting is rebuilt by moving the insertion
        /// target list.
        /// </summary>
        private void TextInExcel()
        {
            WTextInExcel w = new WTextInExcel();
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true)
            {
                List<WTextInExcel.iFExcelData> list = w.list;
                // Undo state is saved before any row is added, so one undo reverts the whole
                // import.
                RV.MainWindow.mainPlaneAVG.RevokeSave();

                //硬规则开始
                List<DEvent> events = data.events;
                // preEvent is the innermost open title (code 103) and preEvent2 the innermost open
                // branch (code 1031) that new items attach to.
                DEvent preEvent = null;
                DEvent preEvent2 = null;
                if (data.isHard)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        WTextInExcel.iFExcelData item = list[i];
                        if (item.code == 100)
                        {
                            // Code 100 rows become a code 110 event whose first two arguments are
                            // the two row cells and the rest fixed values.
                            DEvent dpCG = new DEvent(preEvent2, false);
                            dpCG.code = 110;
                            dpCG.args = new string[]{
                            item.s1,item.s2,"0","0","0","0","0_0","0_0","","600","600","0","0","0","0"
                            };
                            events.Add(dpCG);
                        }
                        else if (item.code == 110)
                        {
                            DEvent eventTitle = new DEvent(null, false);
                            eventTitle.code = 103;
                            // Row text is split on one separator character to give the title's
                            // option list.
                            eventTitle.args = item.s2.Split(new char[] { RF.intToCharToASCII(60009).ToCharArray()[0] });
                            eventTitle.events = new List<DEvent>();
                            eventTitle.parent = preEvent2;
                            preEvent = eventTitle;
                            events.Add(eventTitle);
                            // Later rows go inside this title until a 111 row selects a branch.
                            events = eventTitle.events;
                        }
                        else if (item.code == 111)
                        {
                            DEvent eventComment = new DEvent(preEvent, true);
                            eventComment.code = 1031;
                            // Strips a leading star or a star-number-star marker so only the
                            // number remains; for "*3*2" the result is "2". int.Parse throws if
                            // anything else is left.
                            string s = System.Text.RegularExpressions.Regex.Replace(item.s1, "\\*(\\d+\\*)?", "");
                            int n = int.Parse(s);
                            // The branch number is 1-based, so 2 picks the title's second option.
                            // A 111 row before any 110 row, or a number beyond the options,
                            // throws.
                            eventComment.args = new string[] { preEvent.args[n - 1]};
                            eventComment.events = new List<DEvent>();
                            events = eventComment.events;
                            preEvent2 = eventComment;
                        }
                        else if (item.code == 112)
                        {
                            // Closing a title returns to the enclosing branch when the title
                            // itself sits inside one, otherwise back to the story's top-level
                            // list.
                            if (preEvent.parent != null && preEvent.parent.code == 1031)
                            {
                                preEvent2 = preEvent.parent;
                                // Steps from the branch to its own title, so a following 111 row
                                // picks an option of the outer title.
                                preEvent = preEvent.parent.parent;
                                events = preEvent2.events;
                            }else
                            {
                                events = data.events;
                                preEvent2 = null;
                                preEvent = null;
                            }
                        }
                    }
                    updateLisgBig(data);
                }
                else
                {
                    // Same nesting rules as the hard branch, but built from regions: type 0 holds
                    // a dialogue event, type 1 is a title, type 1000 a branch.
                    List<DRegion> regions = data.regions;
                    DRegion preRegion = null;
                    DRegion preRegion2 = null;
                    for (int i = 0; i < list.Count; i++)
                    {
                        WTextInExcel.iFExcelData item = list[i];
                        if (item.code == 100)
                        {
                            DRegion dpCG = new DRegion(preRegion2, false);
                            dpCG.type = 0;
                            DEvent id = new DEvent(null, false);
                            id.code = 110;
                            id.args = new string[]{
                            item.s1,item.s2,"0","0","0","0","0_0","0_0","","600","600","0","0","0","0"
                            };
                            dpCG.events.Add(id);
                            regions.Add(dpCG);
                        }
                        else if (item.code == 110)
                        {
                            DRegion Title = new DRegion((DRegion)null, false);
                            Title.type = 1;
                            Title.code = 103;
                            Title.args = item.s2.Split(new char[] { RF.intToCharToASCII(60009).ToCharArray()[0] });
                            Title.regions = new List<DRegion>();
                            Title.parent = preRegion2;
                            preRegion = Title;
                            regions.Add(Title);
                            regions = Title.regions;
                        }
                        else if (item.code == 111)
                        {
                            DRegion Comment = new DRegion(preRegion, true);
                            Comment.type = 1000;
                            Comment.code = 1031;
                            // Same marker stripping and 1-based option lookup as for events.
                            string s = System.Text.RegularExpressions.Regex.Replace(item.s1, "\\*(\\d+\\*)?", "");
                            int n = int.Parse(s);
                            Comment.args = new string[] { preRegion.args[n - 1] };
                            Comment.regions = new List<DRegion>();
                            regions = Comment.regions;
                            preRegion2 = Comment;
                        }
                        else if (item.code == 112)
                        {
                            if (preRegion.parent != null && preRegion.parent.code == 1031)
                            {
                                preRegion2 = preRegion.parent;
                                preRegion = preRegion.parent.parent;
                                regions = preRegion2.regions;
                            }
                            else
                            {
                                regions = data.regions;
                                preRegion2 = null;
                                preRegion = null;
                            }
                        }
                    }
                    updateLisgBig(data);
                }
            }

        }
        /// <summary>
        /// Each imported line yields one dialogue event; list[i][0] and list[i][1] are its first
        /// two arguments. Nothing is added and no list refresh happens when the list is empty, but
        /// undo state is still saved.
        /// </summary>
        private void TextInEasy()
        {
            WTextIN WTextIN = new WTextIN();
            WTextIN.Owner = Window.GetWindow(this);
            if (WTextIN.ShowDialog() == true)
            {
                RV.MainWindow.mainPlaneAVG.RevokeSave();
                if (WTextIN.list.Count > 0)
                {
                    if (data.isHard)
                    {
                        for (int i = 0; i < WTextIN.list.Count; i++)
                        {
                            DEvent eid = new DEvent(null, false);
                            eid.code = 110;
                            eid.args = new string[]{
                            WTextIN.list[i][0],WTextIN.list[i][1],"0","0","0","0","0_0","60","","600","600","0","0","0","0"
                            };
                            data.events.Add(eid);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < WTextIN.list.Count; i++)
                        {
                            DRegion dpCG = new DRegion((DRegion)null, false);
                            dpCG.type = 0;
                            DEvent id = new DEvent(null, false);
                            id.code = 110;
                            id.args = new string[]{
                            WTextIN.list[i][0],WTextIN.list[i][1],"0","0","0","0","0_0","0_0","","600","600","0","0","0","0"
                            };
                            dpCG.events.Add(id);
                            // Regions are added to mainList.map.regions rather than data.regions
                            // directly.
                            mainList.map.regions.Add(dpCG);
                        }
                    }
                    updateLisgBig(data);
                }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the visible list from the story while keeping the previous selection index.
        /// </summary>
        public void updateLisgBig(DStory story)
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
                // isUpdate is cleared before rebuilding images and reselecting the previous index.
                mainList.isUpdate = false;
                mainList.updateImage(0);

                mainList.oldIndex = last;
                mainList.reSelection();
            }
        }
        public void SelectMoveUp()
        {
            if (data.isHard)
            {
                if (eventList.SelectedIndex > 0)
                    eventList.SelectedIndex--;
            }
            else
            {
                // isUpdate is cleared before changing the index, as in updateLisgBig.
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
        /// In hard mode a nonzero DIndex also moves the selection by that many rows after
        /// inserting. In region mode DIndex is ignored.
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
        /// Replaces the events with ones built from the regions and sets isHard. No path here turns
        /// a story back, which the confirmation text warns about.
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

        private void eventList_onChange()
        {
            RV.MainWindow.mainPlaneAVG.RevokeSave();
        }

        private void eventList_onSelect()
        {
            // Skips the refresh when the selected item has not changed.
            if (lbi != eventList.SelectedItem)
            {
                lbi = eventList.SelectedItem as ListBoxItem;
                eventList.makeShowNow(lbi.Content as DEvent, true);
            }
        }
    }
}
