/*
 * Edits a command with code 221 whose only argument is an integer id picked from a combo box that
 * RV.NowSettingAVG.bgmForCtrl fills. The constructor either builds a default command or works on a
 * copy of the given one. On load, the item whose Tag equals args[0] is selected. OK writes the
 * selected Tag back, and Cancel sets data to null.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    public partial class TABGM
    {
        public DEvent data;
        DMapBase map;
        public TABGM(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 221;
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
            RV.NowSettingAVG.bgmForCtrl(comb);
            for (int i = 0; i < comb.Items.Count; i++)
            {
                ComboBoxItem item = comb.Items[i] as ComboBoxItem;
                // Each Tag supplied by bgmForCtrl must be a boxed int. With the default "-1",
                // nothing is preselected unless some item's Tag is -1.
                if ((int)item.Tag == int.Parse(data.args[0]))
                {
                    item.IsSelected = true;
                }
            }
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // A null data tells the caller that the edit was cancelled.
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, args[0] keeps its previous value, so a new command stays "-1".
            if (comb.SelectedItem != null)
            {
                ComboBoxItem item = comb.SelectedItem as ComboBoxItem;
                data.args[0] = item.Tag + "";

            }

            this.DialogResult = true;
        }
    }
}
