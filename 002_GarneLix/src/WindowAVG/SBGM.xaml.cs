/*
 * Edits the list of background music entries held in win.ESet.setBGM. Each list row keeps its
 * entry object in Tag, and selecting a row loads that entry into the detail panel as now. Field
 * handlers then write straight into now and call win.edit(). listInit rebuilds every row and sets
 * the selection, which raises list_SelectionChanged and reloads the panel. The static oldIndex
 * survives new instances, so init reopens the row last selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace garneLix.WindowAVG
{
    public partial class SBGM : UserControl
    {
        public SBGM() :base()
        {
            InitializeComponent();
        }

        WSettingAVG win;
        //列表
        List<DataAvg.DSetBGM> data;
        DataAvg.DSetBGM now;
        //判断开始
        bool isInit = false;
        /// <summary>
        /// Static, so the last selected row is shared by every instance of this page.
        /// </summary>
        static int oldIndex = 0;

        private void EventList_onChange()
        {
            //当列表变化，通知修改
            editor();
        }

        private void editor()
        {
            win.edit();
        }

        private int makeID()
        {
            return win.ESet.MakerBGMId();
        }

        /// <summary>
        /// 初始化   必须在demo本身进行初始化，不能直接初始化 demo
        /// </summary>
        public void init(WSettingAVG win)
        {
            this.win = win;
            data = win.ESet.setBGM;
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        private void initItem(DataAvg.DSetBGM data)
        {
            // Keeps the text and speed handlers from writing the loaded values back as edits.
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.text;
            setPic();
            // Wraps the entry's file in a temporary sound object with volume 100, since the entry
            // stores only the file name.
            DSetSound ds = new DSetSound();
            ds.file = now.music;
            ds.volume = 100;
            win.initMusic(bgmbutton, ds);
            speed.Value = now.speed;

            isInit = false;
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            editor();
            int id = makeID();
            // New ids come from the settings object, and the new row, which is last, is selected.
            data.Add(new DataAvg.DSetBGM(id));
            listInit(data.Count - 1);
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // Returns while win is unset, so a selection before init loads nothing.
           if(list.SelectedItem == null || win == null) return;
            g1.IsEnabled = true;
           ListBoxItem LBI = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(LBI.Tag as DataAvg.DSetBGM);
        }

        public void listInit(int index = 0)
        {
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem s = new ListBoxItem();
                // Row label is the id padded to three digits, a tab, then the name, as in
                // "007\tRain" for id 7.
                s.Content = data[i].id.ToString("000") + "\t" + data[i].name;
                s.Tag = data[i];
                list.Items.Add(s);
            }
            // Setting the index raises list_SelectionChanged, which loads that entry into the
            // panel.
            list.SelectedIndex = index;
        }

        private void list_onCopy(int index)
        {
            if (list.SelectedItem == null) return;
            ListBoxItem LBI = list.SelectedItem as ListBoxItem;
            DataAvg.DSetBGM demo = LBI.Tag as DataAvg.DSetBGM;
            RF.SaveToClipboard(demo);
        }
        private void list_onPast(int index)
        {
            DataAvg.DSetBGM demo = RF.LoadForClipboard<DataAvg.DSetBGM>(strPer.P00004);
            if (demo != null)
            {
                // Gives the pasted entry a fresh id so it does not repeat the id of the copied
                // entry.
                demo.id = makeID();
                data.Add(demo);
                listInit(data.Count - 1);
                editor();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null) return;
            editor();
            ListBoxItem LBI = list.SelectedItem as ListBoxItem;
            DataAvg.DSetBGM demo = LBI.Tag as DataAvg.DSetBGM;
            data.Remove(demo);
            // After a delete, the selection goes back to the first row; with no row left the
            // deleted entry is let go and the detail panel disabled.
            if (data.Count == 0)
            {
                now = null;
                g1.IsEnabled = false;
            }
            listInit();
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.name = name.Text;
            ListBoxItem LBI = list.SelectedItem as ListBoxItem;
            // Updates only this row's label instead of rebuilding the list, so the selection
            // stays.
            LBI.Content = now.id.ToString("000") + "\t" + now.name;
            editor();
        }

        private void pic_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (now == null) return;
            WResSelect win = new WResSelect((int)EResType.pic, now.cover != "", -1, now.cover);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                // Stores the path relative to the picture folder by cutting its prefix, so
                // WorkPath + "material\<pic>\bg.png" becomes "bg.png".
                now.cover = (win.SelectItem as String).Replace(RV.WorkPath + @"material\" + ((int)EResType.pic) + @"\", "");
                setPic();
            }
            else
            {
                // Cancelling with the delete option set clears the cover; a plain cancel keeps it.
                if(win.isDel)
                {
                    now.cover = "";
                    setPic();
                }
            }
        }

        private void setPic()
        {
            String path = RV.WorkPath + @"material\" + ((int)EResType.pic) + @"\";
            // Rebuilds the full path from the same folder prefix that pic_MouseDown removed.
            pic.initBackground(RF.CacheGet(path + now.cover), 10, (int)pic.Width, (int)pic.Height);
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.text = msg.Text;
        }

        private void bgmbutton_Click(object sender, RoutedEventArgs e)
        {
            DSetSound ds = new DSetSound();
            ds.file = now.music;
            ds.volume = 100;
            win.setMusic(ds);
            win.initMusic(bgmbutton, ds);
            // Copies only the chosen file back into the entry; the fixed volume of the wrapper is
            // not stored.
            now.music = ds.file;
            win.edit();
        }

        private void speed_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit) return;
            // The number box value is cast to int to fit the entry's speed field.
            now.speed = (int)speed.Value;
            win.edit();
        }
    }
}
