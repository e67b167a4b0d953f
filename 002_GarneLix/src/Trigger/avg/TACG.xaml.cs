/*
 * Edits one trigger event whose only argument is the Tag of an entry picked in a combo box, with
 * the entries supplied by RV.NowSettingAVG.cgForCtrl. The constructor starts from a default event
 * (code 220, argument "-1") or from data.copy(). The Loaded handler preselects the stored entry.
 * OK writes the choice back, while Cancel sets data to null, so the caller should read data after
 * the dialog closes.
 */
using GarneLix;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Trigger.avg;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// TACG.xaml 的交互逻辑
    /// </summary>
    public partial class TACG : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TACG(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 220;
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

        void init()
        {
            RV.NowSettingAVG.cgForCtrl(comb);
            for (int i = 0; i < comb.Items.Count; i++)
            {
                var item = comb.Items[i] as ComboBoxItem;
                // Each item's Tag is cast to int and compared with args[0]. With the default "-1",
                // nothing is preselected unless an entry carries that tag.
                if ((int)item.Tag == int.Parse(data.args[0]))
                {
                    item.IsSelected = true;
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (comb.SelectedItem != null)
            {
                var item = comb.SelectedItem as ComboBoxItem;
                // If nothing is selected, args[0] keeps its loaded value. For example, "-1" passes
                // through unchanged.
                data.args[0] = item.Tag + "";
            }

            DialogResult = true;
        }
    }
}
