/*
 * Edits an event with code 402 that pairs an index into a fixed list of ten named values (args[0])
 * with a number (args[1]). The combo box's SelectedIndex is the stored index, so the list order
 * defines what each stored index means. The dialog starts from defaults or data.copy(), and cancel
 * sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TEValue.xaml 的交互逻辑
    /// </summary>
    public partial class TEValue : WToolsBase
    {
        public DEvent data;
        public TEValue(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 402;
                //0-数值项序号 0-9 1-数值
                this.data.args = new string[] { "0", "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Same ten names, in the same order, as DEvent.ToString shows for code 402.
            comb.ItemsSource = new string[] { RF.T("选择路线"), "大师", RF.T("步数"), RF.T("开始的时间"), RF.T("杀死的数量"), RF.T("最后一次杀死的怪物"), RF.T("获友推荐的道具"), RF.T("使用过的道具"), RF.T("窗口设定为"), RF.T("存储点馆") };
            comb.SelectedIndex = int.Parse(data.args[0]);
            // int.Parse throws if args[1] is not a whole number.
            num.Value = int.Parse(data.args[1]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, SelectedIndex is -1, and "-1" is what gets stored.
            data.args[0] = comb.SelectedIndex + "";
            data.args[1] = (int)num.Value + "";
            DialogResult = true;
        }
    }
}
