/*
 * Edits the event with code 607 using TEShop.goods(), whose entries carry a "kind|id" key and a
 * display name. On load, the key built from args[0] and args[1] selects the matching entry. OK
 * splits the selected key back into those two args and stores the quantity in args[2]. The dialog
 * starts from defaults or data.copy(), and cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._5
{
    /// <summary>
    /// 获得物品、武器或军装（事件 607）
    /// </summary>
    public partial class TEAddItem : WToolsBase
    {
        /// <summary>
        /// 事件 607：args[0] = 种类（"=" 物品，"false" 武器，"&amp;" 军装），args[1] = 编号，args[2] = 数量。取消后为 null。
        /// </summary>
        public DEvent data;
        public TEAddItem(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 607;
                this.data.args = new string[] { "=", "0", "1" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (string[] g in TEShop.goods())
            {
                ComboBoxItem item = new ComboBoxItem() { Content = g[1], Tag = g[0] };
                goods.Items.Add(item);
                // Example: args "false" and "4" form "false|4", which matches the arms entry with
                // id 4.
                item.IsSelected = g[0] == data.args[0] + "|" + data.args[1];
            }
            // The quantity is parsed with int.Parse and throws on non-numeric text.
            num.Value = int.Parse(data.args[2]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK keeps the previous kind and id.
            if (goods.SelectedItem != null)
            {
                // Splitting on '|' gives the kind and the id, e.g. "&|2" becomes "&" and "2".
                string[] s = ((goods.SelectedItem as ComboBoxItem).Tag as string).Split('|');
                data.args[0] = s[0];
                data.args[1] = s[1];
            }
            data.args[2] = (int)num.Value + "";
            DialogResult = true;
        }
    }
}
