/*
 * Keeps one selected variable, now, and binds the name, type and value fields to it. Selecting a
 * list item loads the fields under isInit, and each field's change handler writes straight into
 * now. Adding gives a new variable an id one above the largest and selects it; OK hands the whole
 * values list to the project.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 工程的变量（RV.NowProject.values）：添加、改名、改类型（0 开关，1 数值，2 文本）和初始值。
    /// 在副本上编辑，OK 才写回工程；打开时选中编号为 id 的变量
    /// </summary>
    public partial class WValue : WToolsBase
    {
        List<DValue> values;
        DValue now;
        /// <summary>
        /// True while list_SelectionChanged copies now into the fields, so the three change
        /// handlers skip writing those values back.
        /// </summary>
        bool isInit;

        public WValue(bool isSelect, int id)
        {
            InitializeComponent();
            Title = RF.T("变量");
            values = RP.Copy(RV.NowProject.values);
            foreach (DValue v in values)
            {
                ListBoxItem li = new ListBoxItem { Content = DValue.showText(v), Tag = v };
                list.Items.Add(li);
                // Preselects the variable whose id equals id; with no match, nothing is selected.
                if (v.id == id) li.IsSelected = true;
            }
        }

        private void add_Click(object sender, RoutedEventArgs e)
        {
            DValue v = new DValue();
            v.id = 1;
            foreach (DValue o in values)
                if (o.id >= v.id) v.id = o.id + 1;
            values.Add(v);
            ListBoxItem li = new ListBoxItem { Content = DValue.showText(v), Tag = v };
            list.Items.Add(li);
            // Selecting the new item raises list_SelectionChanged, which loads it into the fields.
            li.IsSelected = true;
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            now = li == null ? null : li.Tag as DValue;
            edit.IsEnabled = now != null;
            if (now == null) return;
            isInit = true;
            vname.Text = now.name;
            vtype.SelectedIndex = now.type;
            vvalue.Text = now.value;
            isInit = false;
        }

        private void vname_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.name = vname.Text;
            (list.SelectedItem as ListBoxItem).Content = DValue.showText(now);
        }

        private void vtype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.type = vtype.SelectedIndex;
        }

        private void vvalue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null || isInit) return;
            now.value = vvalue.Text;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RV.NowProject.values = values;
            // Clears RV.isSave after values is handed over; Cancel changes neither.
            RV.isSave = false;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
