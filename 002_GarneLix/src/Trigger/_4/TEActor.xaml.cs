/*
 * Edits event code 406, which names an actor from RV.NowSetting.actors and carries one flag. The
 * combo box is filled on load, the flag checkbox is checked when args[1] is "false", and
 * okBtn_Click writes both values back into the copied array. Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEActor.xaml 的交互逻辑
    /// </summary>
    public partial class TEActor : WToolsBase
    {
        public DEvent data;
        public TEActor(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 406;
                //0-角色id（RV.NowSetting） 1-"false" 显示"自动定位"
                this.data.args = new string[] { "0", "true" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            comb.Items.Clear();
            foreach (DSActor a in RV.NowSetting.actors)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = a.id + ":" + a.name;
                cbi.Tag = a.id;
                comb.Items.Add(cbi);
                // Selection works by comparing the id as text with args[0]; if no actor matches,
                // nothing is selected.
                cbi.IsSelected = a.id + "" == data.args[0];
            }
            auto.IsChecked = data.args[1] == "false";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no actor chosen, OK keeps the previous args[0].
            if (comb.SelectedItem != null)
            {
                data.args[0] = (comb.SelectedItem as ComboBoxItem).Tag + "";
            }
            // A checked box stores "false" and an unchecked one stores "true", so the default
            // "true" loads as unchecked.
            data.args[1] = auto.IsChecked == true ? "false" : "true";
            DialogResult = true;
        }
    }
}
