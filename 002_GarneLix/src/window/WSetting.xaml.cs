/*
 * Settings editor for a copy of RV.NowSetting. The table combo's index picks one of nine lists,
 * whose entries are shown as "id:name" and renamed in place through dynamic access. OK swaps the
 * copy into RV.NowSetting and saves it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 地图工程（回合制 / ARPG）的设置：数据库 RV.NowSetting 的九个表（每项编号 + 名字），选表、选项、改名。
    /// 在副本上编辑，OK 写回并保存 GameSystem_SET.pdat
    /// </summary>
    public partial class WSetting : WToolsBase
    {
        DSet set;
        bool isInit;

        public WSetting()
        {
            InitializeComponent();
            set = RP.Copy(RV.NowSetting);
            table.SelectedIndex = 0;
        }

        private IList now()
        {
            // Combo position i selects tables[i], so the combo's items must follow this same
            // order.
            IList[] tables = { set.actors, set.items, set.arms, set.armors, set.skills, set.states, set.enemys, set.bullets, set.events };
            return tables[table.SelectedIndex];
        }

        private void table_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            list.Items.Clear();
            foreach (dynamic d in now())
                list.Items.Add(new ListBoxItem { Content = d.id + ":" + d.name, Tag = d });
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            name.IsEnabled = li != null;
            // isInit stops name_TextChanged from writing the loaded name back while the box is
            // being filled.
            isInit = true;
            name.Text = li == null ? "" : (string)((dynamic)li.Tag).name;
            isInit = false;
        }

        private void name_TextChanged(object sender, TextChangedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            if (li == null || isInit) return;
            dynamic d = li.Tag;
            d.name = name.Text;
            // The label is rebuilt on each keystroke so the list follows the edit.
            li.Content = d.id + ":" + d.name;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RV.NowSetting = set;
            set.save();
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
