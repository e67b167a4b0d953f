/*
 * Edits an event with code 415, where args[0] names a target and args[1] picks one of three modes.
 * The constructor builds defaults or works on data.copy(). Window_Loaded turns the strings into
 * radio buttons and a number box, and okBtn_Click turns them back. Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TELevel.xaml 的交互逻辑
    /// </summary>
    public partial class TELevel : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TELevel(DMapBase map, DEvent data)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 415;
                //0-"z" 我 / "y" 敌人 / 角色编号 1-"=" 看家 / "false" 受潮 / "&" 其他
                this.data.args = new string[] { "z", "=" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // "z" and "y" are the two fixed targets. Any other text is read as an actor number,
            // e.g. "12" checks tActor and sets actor to 12, and non-numeric text makes int.Parse
            // throw.
            if (data.args[0] == "z")
            {
                tMe.IsChecked = true;
            }
            else if (data.args[0] == "y")
            {
                tEnemy.IsChecked = true;
            }
            else
            {
                tActor.IsChecked = true;
                actor.Value = int.Parse(data.args[0]);
            }
            // If args[1] is none of the three codes, no mode button is checked on load, and OK
            // then writes "&" because that is the fallback branch.
            k1.IsChecked = data.args[1] == "=";
            k2.IsChecked = data.args[1] == "false";
            k3.IsChecked = data.args[1] == "&";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // tMe is tested first, then tEnemy, so the number box is stored only when neither
            // fixed target is checked.
            data.args[0] = tMe.IsChecked == true ? "z" : tEnemy.IsChecked == true ? "y" : (int)actor.Value + "";
            data.args[1] = k1.IsChecked == true ? "=" : k2.IsChecked == true ? "false" : "&";
            DialogResult = true;
        }
    }
}
