/*
 * Edits a code-314 event. Window_Loaded lists every animation in RV.NowSettingAVG.setAnim in the
 * combo box with its id as Tag, selects the stored one through setForCtrl, and fills the number
 * boxes and the check box. okBtn_Click will not close until an animation is selected, then
 * rebuilds all five args.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// 显示动画（AVG，事件 314）：args[0] 编号，args[1] 动画编号（NowSettingAVG 的动画），args[2] x，args[3] y，
    /// args[4] 只播放一次（"false" 为循环播放）
    /// </summary>
    public partial class TAAnim : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TAAnim(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 314;
                this.data.args = new string[] { "1", "0", "0", "0", "false" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < RV.NowSettingAVG.setAnim.Count; i++)
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Content = RV.NowSettingAVG.setAnim[i].id + ":" + RV.NowSettingAVG.setAnim[i].name;
                cbi.Tag = RV.NowSettingAVG.setAnim[i].id;
                comb.Items.Add(cbi);
            }
            // short.Parse throws on a stored id outside the short range.
            RV.NowSettingAVG.setForCtrl(comb, short.Parse(data.args[1]));
            idNum.Value = decimal.Parse(data.args[0]);
            xNum.Value = decimal.Parse(data.args[2]);
            yNum.Value = decimal.Parse(data.args[3]);
            // Any value except exactly "false" checks the box, so "False" counts as checked.
            once.IsChecked = data.args[4] != "false";
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Without a selection there is no id to store, so a message is shown and the dialog
            // stays open.
            if (comb.SelectedItem == null)
            {
                RF.ShowTalks(RF.T("未设置动画"));
                return;
            }
            // Numbers are truncated to int, and the flag is always written in lower case.
            data.args = new string[] { (int)idNum.Value + "", RV.NowSettingAVG.selelctForCtrl(comb) + "", (int)xNum.Value + "", (int)yNum.Value + "", once.IsChecked == true ? "true" : "false" };
            DialogResult = true;
        }
    }
}
