/*
 * Edits an event with code 404: args[0] is a flag stored as "=" or "false", and args[1] is the id
 * of a skill from RV.NowSetting.skills. On load the combo box is rebuilt from that list, with each
 * item's Tag holding the id, and the item whose id text equals args[1] is selected. OK reads the
 * Tag back, and cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TESkill.xaml 的交互逻辑
    /// </summary>
    public partial class TESkill : WToolsBase
    {
        public DEvent data;
        public TESkill(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 404;
                //0-"=" 显示"是技能编号" / "false" 1-技能id（RV.NowSetting）
                this.data.args = new string[] { "=", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            learn.IsChecked = data.args[0] == "=";
            // Clearing first makes the list mirror the current skills instead of appending to any
            // items already there.
            comb.Items.Clear();
            foreach (DSetSkill s in RV.NowSetting.skills)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = s.id + ":" + s.name;
                cbi.Tag = s.id;
                comb.Items.Add(cbi);
                // Matching is by text, so "3" selects skill 3, while "03" or an id not in the list
                // selects nothing.
                cbi.IsSelected = s.id + "" == data.args[1];
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = learn.IsChecked == true ? "=" : "false";
            // With no skill chosen, OK keeps the previous args[1].
            if (comb.SelectedItem != null)
            {
                // The Tag holds the id as set on load, and + "" turns it back into the text form
                // compared above.
                data.args[1] = (comb.SelectedItem as ComboBoxItem).Tag + "";
            }
            DialogResult = true;
        }
    }
}
