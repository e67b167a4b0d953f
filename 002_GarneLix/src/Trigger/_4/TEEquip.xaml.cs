/*
 * Edits event code 407, which picks either a weapon or an armour from RV.NowSetting. Window_Loaded
 * sets the k1/k2 kind from args[0], and k_Checked rebuilds the combo box for the current kind.
 * okBtn_Click stores the kind and the selected id back into the copied array, and Cancel leaves
 * data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEEquip.xaml 的交互逻辑
    /// </summary>
    public partial class TEEquip : WToolsBase
    {
        public DEvent data;
        public TEEquip(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 407;
                //0-"=" 武器 / "false" 防具 1-武器或防具id（RV.NowSetting）
                this.data.args = new string[] { "=", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any args[0] other than "=" is read as armour.
            k1.IsChecked = data.args[0] == "=";
            k2.IsChecked = data.args[0] != "=";
        }

        // The list follows the kind: weapons for k1, armours for k2; the stored id is selected when it is in it.
        private void k_Checked(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps the two lists from piling up when the kind changes.
            comb.Items.Clear();
            if (k1.IsChecked == true)
            {
                foreach (DSetArms a in RV.NowSetting.arms)
                {
                    addItem(a.id, a.name);
                }
            }
            else
            {
                foreach (DSetArmor a in RV.NowSetting.armors)
                {
                    addItem(a.id, a.name);
                }
            }
        }

        void addItem(short id, string name)
        {
            ComboBoxItem cbi = new ComboBoxItem();
            cbi.Content = id + ":" + name;
            cbi.Tag = id;
            comb.Items.Add(cbi);
            // Both lists compare against the same args[1], so switching kind selects the item with
            // that id in the other list if one exists. For example, args[1] "3" selects armour 3
            // after switching to k2.
            cbi.IsSelected = id + "" == data.args[1];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // "=" means weapon and "false" means armour.
            data.args[0] = k1.IsChecked == true ? "=" : "false";
            // With nothing chosen, OK keeps the previous args[1].
            if (comb.SelectedItem != null)
            {
                data.args[1] = (comb.SelectedItem as ComboBoxItem).Tag + "";
            }
            DialogResult = true;
        }
    }
}
