/*
 * Edits an animation-display event (code 311). The target can be "me", the enemy, an actor number
 * or a numeric variable, and the animation is chosen from RV.NowRes.anims. Window_Loaded maps args
 * onto radio buttons and the combo box, and okBtn_Click writes the same five indices back into the
 * copied array, so a loaded event needs at least five args. Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEAnim.xaml 的交互逻辑
    /// </summary>
    public partial class TEAnim : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TEAnim(DMapBase map, DEvent data)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 311;
                //0-编号 1-"=" 直接对象 / "false" 变量 2-"z" 我 / "y" 敌人 / 角色编号（或变量id） 3-动画id（RV.NowRes） 4-"false" 循环
                this.data.args = new string[] { "1", "=", "z", "0", "true" };
            }
            else
            {
                this.data = data.copy();
            }
            // v1 lists only type-0 variables, the numeric kind in TLValue's layout.
            v1.listType = 0;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            num.Value = int.Parse(data.args[0]);
            // args[1] is checked first because in variable mode args[2] holds a variable id, not
            // "z", "y" or an actor number.
            if (data.args[1] == "false")
            {
                tValue.IsChecked = true;
                v1.init(RF.FindValue(int.Parse(data.args[2])));
            }
            else if (data.args[2] == "z")
            {
                tMe.IsChecked = true;
            }
            else if (data.args[2] == "y")
            {
                tEnemy.IsChecked = true;
            }
            else
            {
                tActor.IsChecked = true;
                actor.Value = int.Parse(data.args[2]);
            }
            comb.Items.Clear();
            foreach (DResAnimBase a in RV.NowRes.anims)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = a.id + ":" + a.name;
                cbi.Tag = a.id;
                comb.Items.Add(cbi);
                // An item is selected only when its id text equals args[3]; if none matches,
                // nothing is selected.
                cbi.IsSelected = a.id + "" == data.args[3];
            }
            // The box is checked when args[4] is "false", so the default "true" shows it
            // unchecked.
            loop.IsChecked = data.args[4] == "false";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only variable mode needs a choice here; the other targets always have a value.
            if (tValue.IsChecked == true && v1.tag == null)
            {
                RF.ShowTalks(RF.T("请选择值"));
                return;
            }
            data.args[0] = (int)num.Value + "";
            data.args[1] = tValue.IsChecked == true ? "false" : "=";
            if (tValue.IsChecked == true)
            {
                data.args[2] = (v1.tag as DValue).id + "";
            }
            else if (tMe.IsChecked == true)
            {
                data.args[2] = "z";
            }
            else if (tEnemy.IsChecked == true)
            {
                data.args[2] = "y";
            }
            else
            {
                data.args[2] = (int)actor.Value + "";
            }
            // With no animation chosen, OK keeps the previous args[3].
            if (comb.SelectedItem != null)
            {
                data.args[3] = (comb.SelectedItem as ComboBoxItem).Tag + "";
            }
            data.args[4] = loop.IsChecked == true ? "false" : "true";
            DialogResult = true;
        }
    }
}
