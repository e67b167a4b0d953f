/*
 * Edits an event with code 405 whose four args choose a target, an actor number, one of two
 * actions and a state id from RV.NowSetting.states. Window_Loaded sets the radio pairs and the
 * number box and rebuilds the state combo box, with each item's id in its Tag. okBtn_Click writes
 * the controls back to the same positions. The dialog starts from defaults or data.copy(), and
 * cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEState.xaml 的交互逻辑
    /// </summary>
    public partial class TEState : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TEState(DMapBase map, DEvent data)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 405;
                //0-"=" 角色 / "false" 我 1-角色编号 2-"=" 解除 / "false" 添加 3-状态id（RV.NowSetting）
                this.data.args = new string[] { "false", "0", "false", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // "=" selects the first option of each pair; any other text selects the second.
            tActor.IsChecked = data.args[0] == "=";
            tMe.IsChecked = data.args[0] != "=";
            // The actor number is loaded and saved even when the fixed target is chosen, so after
            // OK args[1] always holds the box value.
            actor.Value = int.Parse(data.args[1]);
            k1.IsChecked = data.args[2] == "=";
            k2.IsChecked = data.args[2] != "=";
            comb.Items.Clear();
            foreach (DSetState s in RV.NowSetting.states)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = s.id + ":" + s.name;
                cbi.Tag = s.id;
                comb.Items.Add(cbi);
                // Selection is by text equality with args[3]; an id with no match leaves nothing
                // selected.
                cbi.IsSelected = s.id + "" == data.args[3];
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = tActor.IsChecked == true ? "=" : "false";
            data.args[1] = (int)actor.Value + "";
            data.args[2] = k1.IsChecked == true ? "=" : "false";
            // With no state chosen, OK keeps the previous args[3].
            if (comb.SelectedItem != null)
            {
                data.args[3] = (comb.SelectedItem as ComboBoxItem).Tag + "";
            }
            DialogResult = true;
        }
    }
}
