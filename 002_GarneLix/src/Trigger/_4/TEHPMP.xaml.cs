/*
 * Edits an event with code 403 held as four strings: with no event passed it starts from the
 * defaults below, otherwise it works on data.copy(). Window_Loaded maps the strings onto two radio
 * pairs and two number boxes, OK writes them back, and cancel sets data to null, so callers should
 * read data only after a true result.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEHPMP.xaml 的交互逻辑
    /// </summary>
    public partial class TEHPMP : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TEHPMP(DMapBase map, DEvent data)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 403;
                //0-"=" 角色 / "false" 我 1-角色编号 2-"=" R / "false" G 3-增减量
                this.data.args = new string[] { "false", "0", "=", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the exact string "=" selects the first choice of a pair; any other text, not
            // just "false", selects the second.
            tActor.IsChecked = data.args[0] == "=";
            tMe.IsChecked = data.args[0] != "=";
            // int.Parse throws FormatException if the stored text is not a whole number.
            actor.Value = int.Parse(data.args[1]);
            k1.IsChecked = data.args[2] == "=";
            k2.IsChecked = data.args[2] != "=";
            num.Value = int.Parse(data.args[3]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each pair is saved as "=" or "false", and the number boxes are cast to int and
            // stored as text, e.g. 7 becomes "7".
            data.args[0] = tActor.IsChecked == true ? "=" : "false";
            data.args[1] = (int)actor.Value + "";
            data.args[2] = k1.IsChecked == true ? "=" : "false";
            data.args[3] = (int)num.Value + "";
            DialogResult = true;
        }
    }
}
