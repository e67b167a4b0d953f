/*
 * Edits a command with code 805 whose argument is a shop id. On load, init adds one combo item per
 * entry in RV.NowSettingAVG.oneSet.shops, in list order, with the shop id as Tag and the name as
 * Content. It then preselects the item whose id equals args[0]. OK writes the selected id back,
 * and Cancel sets data to null so the caller can tell that nothing was accepted.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    public partial class TAShopItem
    {
        public DEvent data;
        DMapBase map;
        public TAShopItem(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            // A new command starts with no shop (-1); an existing one is copied so
            // cancelling leaves the caller's command unchanged.
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 805;
                this.data.args = new string[] { "-1" };
            }
            else
            {
                this.data = data.copy();
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();

        }
        private void init()
        {
            for (int i = 0; i < RV.NowSettingAVG.oneSet.shops.Count; i++)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Tag = RV.NowSettingAVG.oneSet.shops[i].id;
                item.Content = RV.NowSettingAVG.oneSet.shops[i].name;
                comb.Items.Add(item);
            }
            // With the default "-1", nothing is preselected unless some shop has id -1.
            for (int i = 0; i < comb.Items.Count; i++)
            {
                ComboBoxItem item = comb.Items[i] as ComboBoxItem;
                // args[0] must parse as an integer, and every item's Tag must be an int shop id.
                if ((int)item.Tag == int.Parse(data.args[0]))
                {
                    item.IsSelected = true;
                }
            }
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // The caller sees null and keeps its own command.
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, args[0] keeps its old value, so a new command remains "-1".
            if (comb.SelectedItem != null)
            {
                ComboBoxItem item = comb.SelectedItem as ComboBoxItem;
                data.args[0] = item.Tag + "";

            }

            this.DialogResult = true;
        }
    }
}
