/*
 * Edits the project's list of CG entries: a ListBox shows each entry as its id and name, and the
 * fields below it edit whichever entry is selected. init binds to the list held by the settings
 * window's ESet, so adds, pastes, deletes and field edits change that list directly. Each rebuild
 * goes through listInit, whose SelectedIndex assignment raises list_SelectionChanged, which loads
 * the entry into the fields via initItem. Edits then flow back into now, and some handlers also
 * call editor to report the change to the window.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using garneLix.DataAvg;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// SCG.xaml 的交互逻辑
    /// </summary>
    public partial class SCG : UserControl
    {
        private WSettingAVG win;
        /// <summary>
        /// Same list object as win.ESet.setCG, not a copy, so Add and Remove here change the
        /// project data.
        /// </summary>
        private List<DSetCG> data;
        /// <summary>
        /// Entry being edited; the field handlers do nothing while it is null, as before the first
        /// selection or after the last entry is deleted.
        /// </summary>
        private DSetCG now;
        /// <summary>
        /// True only while initItem fills the fields, so the TextChanged and value handlers skip
        /// writing the values they are being given back into now.
        /// </summary>
        private bool isInit;

        public SCG()
        {
            InitializeComponent();
        }

        #region 数据

        private void EventList_onChange()
        {
            editor();
        }

        private void editor()
        {
            win.edit();
        }

        #endregion

        #region 标签列表

        private int makeID()
        {
            return win.ESet.MakerCGId();
        }

        public void init(WSettingAVG win)
        {
            this.win = win;
            data = win.ESet.setCG;
            // Reselects the index last picked in any instance of this control, since oldIndex is
            // static.
            listInit(oldIndex);
            list.ScrollIntoView(list.SelectedItem);
        }

        private void initItem(DSetCG data)
        {
            isInit = true;
            now = data;
            name.Text = now.name;
            msg.Text = now.text;
            // Setting these buttons goes through r1_Checked, which has no isInit guard, so sGB's
            // enabled state is set to match the loaded type.
            r1.IsChecked = now.type == 0;
            r2.IsChecked = now.type == 1;
            story.init(new DMapSelect(now.mapId));
            jumpTimes.Value = now.autoTimes;
            setPic();
            isInit = false;
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            editor();
            // The new entry takes a fresh id from ESet.MakerCGId and is selected as the last item,
            // e.g. with 4 entries the new one is index 4.
            int id = makeID();
            data.Add(new DSetCG(id));
            listInit(data.Count - 1);
        }

        static int oldIndex = 0;
        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items.Clear in listInit raises this with nothing selected, and selections made
            // before init have no win; both are ignored.
            if (list.SelectedItem == null || win == null)
                return;
            g1.IsEnabled = true;
            var item = list.SelectedItem as ListBoxItem;
            oldIndex = list.SelectedIndex;
            initItem(item.Tag as DSetCG);
        }

        public void listInit(int index = 0)
        {
            // Clearing drops the selection to none, so setting SelectedIndex below raises
            // SelectionChanged and reloads the fields even when the index is unchanged.
            list.Items.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                ListBoxItem item = new ListBoxItem();
                // Label is id, a space, then name, e.g. id 3 named Ending shows as "3 Ending";
                // name_TextChanged keeps it in this form.
                item.Content = data[i].id + " " + data[i].name;
                item.Tag = data[i];
                list.Items.Add(item);
            }
            list.SelectedIndex = index;
        }

        private void list_onCopy(int index)
        {
            // The index argument is not used; the selected entry is the one copied.
            if (list.SelectedItem == null)
                return;
            var item = list.SelectedItem as ListBoxItem;
            DSetCG o = item.Tag as DSetCG;
            RF.SaveToClipboard(o);
        }

        private void list_onPast(int index)
        {
            DSetCG o;
            o = RF.LoadForClipboard<DSetCG>("CG标签");
            if (o != null)
            {
                // The pasted entry gets a new id so it does not share the id of the entry it was
                // copied from.
                o.id = makeID();
                data.Add(o);
                listInit(data.Count - 1);
                editor();
            }
        }

        private void list_onDel(int index)
        {
            if (list.SelectedItem == null)
                return;
            editor();
            var item = list.SelectedItem as ListBoxItem;
            DSetCG o = item.Tag as DSetCG;
            data.Remove(o);
            // After a delete, the first entry is selected; if the list is now empty, index 0
            // selects nothing, so the deleted entry is let go and the editor disabled.
            if (data.Count == 0)
            {
                now = null;
                g1.IsEnabled = false;
            }
            listInit(0);
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            now.name = name.Text;
            // Only the selected item's label is updated, not rebuilt with listInit, so the
            // selection and the fields being typed in are not reloaded.
            var item = list.SelectedItem as ListBoxItem;
            item.Content = now.id + " " + now.name;
            editor();
        }

        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            if (now == null)
                return;
            // Handles both radio buttons, telling them apart by sender; sGB is enabled only for
            // type 1.
            var item = sender as RadioButton;
            if(item == r1)
            {
                sGB.IsEnabled = false;
                now.type = 0;
            }
            else if (item == r2)
            {
                sGB.IsEnabled = true;
                now.type = 1;
            }
        }

        private void story_onSelect(object obj)
        {
            if (now == null)
                return;
            DMapSelect select = obj as DMapSelect;
            // Only the map's id is kept in the entry.
            now.mapId = select.id;
        }

        private void pic_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (now == null)
                return;
            WResSelect win = new WResSelect(9, now.pic != "", -1, now.pic);
            win.Owner = Window.GetWindow(this);
            if (win.ShowDialog() == true)
            {
                // Stored relative to the res folder, e.g. WorkPath + "res/cg/a.png" becomes
                // "cg/a.png"; setPic adds the prefix back.
                now.pic = (win.SelectItem as string).Replace(RV.WorkPath + "res/", "");
                setPic();
            }
            else
            {
                // A cancelled dialog keeps the picture unless deletion was chosen in it, which
                // clears the path.
                if (win.isDel)
                {
                    now.pic = "";
                    setPic();
                }
            }
        }

        private void setPic()
        {
            string path = RV.WorkPath + "res/";
            pic.initBackground(RF.CacheGet(path + now.pic), 10, (int)pic.Width, (int)pic.Height);
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit)
                return;
            now.text = msg.Text;
        }

        private void jumpTimes_OnValueChanged(iFNumberBox sender)
        {
            if (now == null || isInit)
                return;
            // The box's value is truncated to an int.
            now.autoTimes = (int)jumpTimes.Value;
        }

        #endregion
    }
}
