/*
 * Edits the single argument of a code-305 event, an index into a five-name list, in a dialog. The
 * constructor builds a default event or takes a copy of the given one. Window_Loaded shows the
 * stored index in the combo box, and OK writes the chosen index back.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._3
{
    /// <summary>
    /// TEWeather.xaml 的交互逻辑
    /// </summary>
    public partial class TEWeather : WToolsBase
    {
        /// <summary>
        /// Null after Cancel; otherwise the edited copy.
        /// </summary>
        public DEvent data;
        public TEWeather(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 305;
                //0-天气序号 0-4
                this.data.args = new string[] { "0" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Same five names, in the same order, as DEvent.ToString shows for code 305.
            comb.ItemsSource = new string[] { RF.T("无"), RF.T("暂停"), RF.T("唤醒"), RF.T("删除"), RF.T("击落") };
            // args[0] must parse as an integer. For example, "2" selects the third name.
            comb.SelectedIndex = int.Parse(data.args[0]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, SelectedIndex is -1, so "-1" is stored.
            data.args[0] = comb.SelectedIndex + "";
            DialogResult = true;
        }
    }
}
