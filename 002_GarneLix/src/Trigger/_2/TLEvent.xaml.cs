/*
 * Edits a call-event event that stores one common event id in args[0]. On load, the combo box gets
 * the project's common events: the AVG settings fill it for game type 2, and otherwise it is built
 * here from NowSetting. Each item's Tag holds the id, and the item whose Tag text equals the
 * stored arg is selected. OK refuses an empty selection with a message; otherwise it writes the
 * selected Tag as text. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// 调用事件（事件 206）：args[0] 公共事件编号（AVG 工程取自 NowSettingAVG，其余取自 NowSetting）
    /// </summary>
    public partial class TLEvent : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLEvent(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 206;
                this.data.args = new string[] { "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RV.NowProject.gameType == 2)
            {
                RV.NowSettingAVG.eventForCtlr(comb);
            }
            else
            {
                for (int i = 0; i < RV.NowSetting.events.Count; i++)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Content = RV.NowSetting.events[i].id + ":" + RV.NowSetting.events[i].name;
                    cbi.Tag = RV.NowSetting.events[i].id;
                    comb.Items.Add(cbi);
                }
            }
            for (int i = 0; i < comb.Items.Count; i++)
            {
                ComboBoxItem item = comb.Items[i] as ComboBoxItem;
                // The comparison is done as text. If no item matches, nothing is selected, and OK
                // then asks for a choice.
                if (item.Tag.ToString() == data.args[0])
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
            if (comb.SelectedItem == null)
            {
                RF.ShowTalks(RF.T("未设置事件"));
                return;
            }
            data.args = new string[] { (comb.SelectedItem as ComboBoxItem).Tag + "" };
            DialogResult = true;
        }
    }
}
