/*
 * Edits a command with code 803 that has three arguments: a mode ("0" for a shop, "1" for a
 * value), the id of that shop or value, and a number taken from num. The constructor lists only
 * shops of type 3, storing each OneDShop object as the item's Tag. When there are none, it adds a
 * plain placeholder string instead. init restores the radio buttons, the shop or value, and the
 * number from args. r1_Checked enables whichever input matches the chosen mode, and OK validates
 * that input before writing all three args.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TAUserItem.xaml 的交互逻辑
    /// </summary>
    public partial class TAUserItem
    {
        public DEvent data;
        DMapBase map;
        public TAUserItem(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            val1.listType=1;
            this.map = map;
            for (int i = 0; i < RV.NowSettingAVG.oneSet.shops.Count; i++)
            {
                if (RV.NowSettingAVG.oneSet.shops[i].type==3)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Tag = RV.NowSettingAVG.oneSet.shops[i];
                    item.Content = RV.NowSettingAVG.oneSet.shops[i].name;
                    shops.Items.Add(item);
                }
            }
            // The placeholder is a string, not a ComboBoxItem, so shops_SelectionChanged and
            // okBtn_Click both treat it as no valid shop.
            if (!(shops.Items.Count>0))
            {
                shops.Items.Add("(没有公共商店)");
            }
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 803;
                // The defaults are mode 0 (shop), id 0 and number 1.
                this.data.args = new string[] {"0","0","1" };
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
            // A mode other than "0" or "1" leaves both radio buttons unchecked and falls into the
            // value branch below.
            r1.IsChecked =data.args[0]=="0"?true:false;
            r2.IsChecked =data.args[0]=="1"?true:false;
            if (data.args[0] == "0")
            {
                // args[1] and args[2] must both parse as integers, or int.Parse throws.
                selectShop(shops, int.Parse(data.args[1]));
            }
            else
            {
                val1.init(RF.FindValue(int.Parse(data.args[1])));
            }
            num.Value = int.Parse(data.args[2]);
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = r1.IsChecked==true?"0":"1";
            if (r1.IsChecked==true)
            {
                // Rejecting here returns before DialogResult is set, so the window stays open for
                // correction. args[0] has already been overwritten, but only on the copy.
                if (shops.SelectedItem==null || !(shops.SelectedItem is ComboBoxItem))
                {
                    MessageBox.Show(this, "至少选择一个有效的店铺");
                    return;
                }
                data.args[1] = ((shops.SelectedItem as ComboBoxItem).Tag as garneLix._selviza.OneDShop).id + "";
            }
            else
            {
                // Anything in val1.tag that is not a DValue yields null and is rejected in the
                // same way.
                DValue v = val1.tag as DValue;
                if (v == null)
                {
                    MessageBox.Show(this,RF.T("请至少选择一个有效的数值(字符串)"));
                    return;
                }
                data.args[1] = v.id + "";

            }
            data.args[2] = num.Value + "";
           

            this.DialogResult = true;
        }

        private void shops_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting the placeholder string clears the selection, so it can never stay chosen.
            if (shops.SelectedItem == null) return;
            if (!(shops.SelectedItem is ComboBoxItem))
            {
                shops.SelectedItem = null;
            }
        }

        /// <summary>
        /// Starts from index 0 and searches only from index 1 onward. For example, with shops [A id
        /// 5, B id 7], id 7 selects index 1, while id 5 or an unknown id leaves index 0 selected.
        /// With only the placeholder present, the loop body never casts it.
        /// </summary>
        private void selectShop(ComboBox c,int id)
        {
            c.SelectedIndex = 0;
            for (int i = 0; i < c.Items.Count; i++)
            {
                ComboBoxItem item = c.Items[i] as ComboBoxItem;
                if (i>0)
                {
                    var shop= item.Tag as garneLix._selviza.OneDShop;
                    if (shop.id==id)
                    {
                        c.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reads r1.IsChecked instead of assuming it is true, so that exactly one of shops and val1
        /// stays enabled.
        /// </summary>
        private void r1_Checked(object sender, RoutedEventArgs e)
        {
            if (r1.IsChecked==true)
            {
                shops.IsEnabled = true;
                val1.IsEnabled = false;
            }
            else
            {
                shops.IsEnabled = false;
                val1.IsEnabled = true;
            }
        }
    }
}
