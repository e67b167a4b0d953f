/*
 * A WPF panel for editing a project's chapter list. init attaches it to its owner window, fills
 * the shop picker and rebuilds the list. Selecting a row loads that chapter into the fields
 * through initItem. Each field handler then writes its value straight into the selected chapter
 * and calls editor so the owner window records the change. The chapter list is the owner's own
 * list, so add, paste, delete and reorder change the project data directly. The bottom button
 * checks the project key type and a remote status, then submits the chapters.
 */
using GarneLix.Contrl;
using GarneLix.Contrs;
using GarneLix.Root;
using GarneLix._selviza;
using garneLix._selviza;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// SChapter.xaml 的交互逻辑
    /// </summary>
    public partial class SChapter : UserControl
    {
        /// <summary>
        /// Owner window, set by init; list_SelectionChanged ignores selections while it is still
        /// null.
        /// </summary>
        WSettingAVG win;
        /// <summary>
        /// The same list object as win.ESet.oneSet.chapters, not a copy, so the up and down
        /// handlers and this field see the same order.
        /// </summary>
        List<OneDChapter> data;
        /// <summary>
        /// Chapter currently shown in the fields; every edit handler returns while it is null.
        /// </summary>
        OneDChapter now = null;
        /// <summary>
        /// True while initItem fills the controls, so the change events those assignments raise do
        /// not write back into the chapter or mark the project edited.
        /// </summary>
        bool isInit = false;
        public SChapter()
        {
            InitializeComponent();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void EventList_onChange()
        {
            editor();
        }

        void editor()
        {
            win.edit();
        }

        int makeID()
        {
            return win.ESet.oneSet.MakeChapterId();
        }

        public void init(WSettingAVG win)
        {
            // Must run before the panel is used, because the add and paste handlers and makeID all
            // go through win.
            this.win = win;
            data = win.ESet.oneSet.chapters;

            // Index 0 is a "none" entry with no Tag, and every later entry carries a shop of type
            // 2; initItem and cshop_SelectionChanged both rely on this layout.
            cshop.Items.Clear();
            ComboBoxItem cboxA = new ComboBoxItem();
            cboxA.Content = FI.GetTransLanguage(GarneLix.Data.ELanguage.BASE_None);
            cshop.Items.Add(cboxA);
            for (int i = 0; i < win.ESet.oneSet.shops.Count; i++)
            {
                if (win.ESet.oneSet.shops[i].type == 2)
                {
                    ComboBoxItem cbox = new ComboBoxItem();
                    cbox.Tag = win.ESet.oneSet.shops[i];
                    cbox.Content = win.ESet.oneSet.shops[i].name;
                    cshop.Items.Add(cbox);
                }
            }

            // Reselects the row kept in the static oldIndex, so reopening the panel returns to the
            // chapter last selected.
            listInit(oldIndex);
            list.SelectedIndex = oldIndex;

            // Projects whose key type is not 1 cannot use the update button, and the notice text
            // is shown instead.
            if (RV.NowProject.getKeyType() != 1)
            {
                updateButton.IsEnabled = false;
                updateText.Visibility = Visibility.Visible;
            }
        }

        private void initItem(OneDChapter data)
        {
            isInit = true;
            now = data;
            cid.Text = FI.GetTransLanguage(GarneLix.Data.ELanguage.BASE_BigID) + now.id.ToString();
            cname.Text = now.title;
            cmsg.Text = now.msg;

            // The story id is wrapped with zero extra values only so the field can show its text
            // form.
            GarneLix.Data.DMapSelect storydata = new GarneLix.Data.DMapSelect(now.storyId, 0, 0);
            cstory.setText(storydata.ToString());

            // Starts on "none" and skips index 0 because it has no Tag. A shopId that matches no
            // listed shop leaves "none" shown; since isInit is set, the chapter's shopId is not
            // overwritten.
            cshop.SelectedIndex = 0;
            for (int i = 0; i < cshop.Items.Count; i++)
            {
                ComboBoxItem c = (ComboBoxItem)cshop.Items[i];
                if (i > 0)
                {
                    OneDShop d = (OneDShop)c.Tag;
                    if (d.id == now.shopId)
                    {
                        cshop.SelectedIndex = i;
                        break;
                    }
                }
            }

            // An updateTime of 0 means no time is set; timeDel_Click stores the same value.
            if (now.updateTime == 0)
            {
                ctime.setText(FI.GetTransLanguage(GarneLix.Data.ELanguage.ATime_NotTime));
            }
            else
            {
                ctime.setText(RF.GetTimeText(now.updateTime).ToString("yyyy-M-d HH:mm:ss"));
            }

            //图片
            setPic();

            ctest.IsChecked = now.isTestOpen;


            isInit = false;
        }


        private void add_Click(object sender, RoutedEventArgs e)
        {
            editor();


            // The new chapter is appended and listInit selects the last row, which loads it into
            // the fields through list_SelectionChanged.
            int id = makeID();
            data.Add(new OneDChapter(id));

            listInit(data.Count - 1);
        }

        /// <summary>
        /// Static, so it is shared by every instance and outlives this one. It holds the list row,
        /// which matches the chapter's index in data because listInit adds rows in data order.
        /// </summary>
        static int oldIndex = 0;
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // listInit clears the items, which raises this event with no selected item, so a null
            // check is needed.
            if (list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;

            ListBoxItem item = list.SelectedItem as ListBoxItem;

            oldIndex = list.SelectedIndex;

            initItem((OneDChapter)item.Tag);
        }


        public void listInit(int index = 0)
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                // The id is padded to two digits: id 7 titled "Intro" shows as "07.Intro", while
                // id 123 shows all three digits.
                item.Content = data[i].id.ToString("00") + "." + data[i].title;
                item.Tag = data[i];
                list.Items.Add(item);
            }

            list.SelectedIndex = index;

        }

        private void list_onCopy(int index)
        {
            // The index argument is not used; the selected row decides what is copied.
            if (list.SelectedItem == null) return;
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            OneDChapter data = item.Tag as OneDChapter;

            RF.SaveToClipboard(data);
        }

        private void list_onPast(int index)
        {
            OneDChapter data = RF.LoadForClipboard<OneDChapter>("_selviza.OneDChapter");
            if (data != null)
            {
                // The pasted chapter gets a fresh id so it does not share one with the chapter it
                // was copied from.
                data.id = makeID();

                this.data.Add(data);
                listInit(this.data.Count - 1);

                editor();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;
            editor();

            ListBoxItem item = list.SelectedItem as ListBoxItem;
            OneDChapter del = (OneDChapter)item.Tag;
            data.Remove(del);

            // After a delete the list is rebuilt and the first row is selected; with no row left
            // the deleted chapter is let go and the editor disabled.
            if (data.Count == 0)
            {
                now = null;
                g1.IsEnabled = false;
            }
            listInit();
        }

        private void icon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (now == null) return;


            // Opens the resource picker for kind 9, telling it whether the chapter already has a
            // picture.
            GarneLix.window.WResSelect Select = new GarneLix.window.WResSelect(9, now.pic != "", -1, now.pic);
            Select.Owner = Window.GetWindow(this);
            if (Select.ShowDialog() == true)
            {
                // Only the part after the work path plus the AVG folder is stored; setPic adds
                // that prefix back when loading.
                now.pic = (Select.SelectItem as string).Replace(RV.WorkPath + RP.AVG, "");
                setPic();
            }
            else
            {
                // A cancelled dialog clears the picture only when the user asked for deletion.
                if (Select.isDel)
                {
                    now.pic = "";
                    setPic();
                }
            }

            // Marks the project edited whatever the dialog result.
            editor();
        }

        private void setPic()
        {
            String PicPath = RV.WorkPath + RP.AVG;
            // The image comes from RF.CacheGet using the rebuilt full path.
            icon.initBackground(RF.CacheGet(PicPath + now.pic, false), 10, 412, 220);
        }

        private void cstory_onClick(object obj)
        {
            // The field's text changes only when the dialog returns true.
            if (this.now == null || isInit) return;

            GarneLix.Data.DMapSelect storydata = new GarneLix.Data.DMapSelect(now.storyId, 0, 0);
            GarneLix.window.WMapSelectAVG Select = new GarneLix.window.WMapSelectAVG(storydata);

            Select.Owner = Window.GetWindow(this);
            if (Select.ShowDialog() == true)
            {
                now.storyId = Select.data.id;
                cstory.setText(Select.data.ToString());
            }

            editor();
        }

        /// <summary>
        /// Only marks the project edited; the time dialog is opened by ctime_onClick_1.
        /// </summary>
        private void ctime_onClick(object obj)
        {
            editor();
        }

        private void cname_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;

            now.title = cname.Text;

            // The row text is updated in place in the same "00." format, so the list is not
            // rebuilt and the selection stays.
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            item.Content = now.id.ToString("00") + "." + now.title;

            editor();
        }

        private void cmsg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.msg = cmsg.Text;

            editor();
        }

        private void cshop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the items in init sets SelectedIndex to -1, so that case is skipped.
            if (now == null || isInit || cshop.SelectedIndex == -1) return;

            if (cshop.SelectedIndex == 0)
            {
                // Index 0 is the "none" entry, stored as shopId 0.
                now.shopId = 0;
            }
            else
            {
                ComboBoxItem c = (ComboBoxItem)cshop.SelectedItem;
                OneDShop d = (OneDShop)c.Tag;
                now.shopId = d.id;
            }

            editor();
        }

        private void ctest_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            editor();

            // IsChecked is nullable; comparing with true turns a null state into false.
            now.isTestOpen = ctest.IsChecked == true;
        }

        private void upChapter_Click(object sender, RoutedEventArgs e)
        {
            // The first row is already at the top, so nothing moves.
            if (now == null || isInit || oldIndex < 1) return;
            editor();

            // Chapter ids follow list order but can have gaps left by deletes, so the chapter above
            // this one is the previous row (oldIndex - 1); the two ids are swapped before sorting
            // so the pair changes places.
            OneDChapter up = win.ESet.oneSet.chapters[oldIndex - 1];
            // Example: with ids 1, 2, 5 and row 2 selected, the selected chapter takes id 2 and
            // the one above takes 5 before the sort.
            int upId = up.id;
            up.id = now.id;
            now.id = upId;
            win.ESet.oneSet.chapters.Sort();

            // Selecting the target row reloads the fields and updates oldIndex through
            // list_SelectionChanged.
            listInit(oldIndex - 1);
        }

        private void downChapter_Click(object sender, RoutedEventArgs e)
        {
            // The last row cannot move down.
            if (now == null || isInit || oldIndex >= win.ESet.oneSet.chapters.Count - 1) return;
            editor();

            // The chapter below this one is the next row (oldIndex + 1); the guard above keeps that
            // index inside the list. The two ids are swapped, as in upChapter_Click.
            OneDChapter down = win.ESet.oneSet.chapters[oldIndex + 1];
            int downId = down.id;
            down.id = now.id;
            now.id = downId;
            win.ESet.oneSet.chapters.Sort();

            // Selects the row the chapter moved to, which also updates oldIndex.
            listInit(oldIndex + 1);
        }

        private void ctime_onClick_1(object obj)
        {
            if (now == null || isInit) return;

            OneWTime wtime = new OneWTime(now.updateTime);
            wtime.Owner = Window.GetWindow(this);
            if (wtime.ShowDialog() == true)
            {
                DateTime time = wtime.selectTime;
                // The picked DateTime is converted by RF.GetTimeData into the stored number that
                // initItem turns back into text.
                now.updateTime = RF.GetTimeData(time);
                ctime.setText(RF.GetTimeText(now.updateTime).ToString("yyyy-M-d HH:mm:ss"));

                // Only a confirmed dialog marks the project edited.
                editor();
            }
        }

        private void timeDel_Click(object sender, RoutedEventArgs e)
        {
            if (now == null || isInit) return;
            editor();

            now.updateTime = 0;
            ctime.setText(FI.GetTransLanguage(GarneLix.Data.ELanguage.ATime_NotTime));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //检查是否能                                              
            win.application();
            // The key type is checked after win.application() runs, so that call happens even when
            // submission is refused.
            if (RV.NowProject.getKeyType() != 1)
            {
                MessageBox.Show(FI.GetTransLanguage(GarneLix.Data.ELanguage.UpdateNot01));
                return;
            }

            GarneLix.Data.DJo backStatus = RN.getBookUpdateStatus();
            // A status code of 0 means the query worked. A value of 1 in the field named by
            // RootKey02 stops submission with a notice.
            if (backStatus.code == 0)
            {
                int isUpdate = backStatus.json.Value<int>(FI.GetTransLanguage(GarneLix.Data.ELanguage.RootKey02));
                if (isUpdate == 1)
                {
                    MessageBox.Show(FI.GetTransLanguage(GarneLix.Data.ELanguage.UpdateNot02));
                    return;
                }
            }
            else
            {
                // Any other code stops submission, showing the code and the returned message.
                MessageBox.Show(FI.GetTransLanguage(GarneLix.Data.ELanguage.UpdateNot03) + backStatus.code.ToString() + "，" + backStatus.msg);
                return;
            }
            // Runs only after both checks pass; the result code decides between the start notice
            // and the error message.
            GarneLix.Data.DJo back = RN.SubChapter();
            if (back.code == 0)
            {
                MessageBox.Show(FI.GetTransLanguage(GarneLix.Data.ELanguage.UpdateStart), FI.GetTransLanguage(GarneLix.Data.ELanguage.DIR_Tip));
            }
            else
            {
                MessageBox.Show(FI.GetTransLanguage(GarneLix.Data.ELanguage.UpdateReturn) + back.msg, FI.GetTransLanguage(GarneLix.Data.ELanguage.UpdateError));
            }
        }
    }
}
