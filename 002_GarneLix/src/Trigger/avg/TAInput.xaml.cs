/*
 * Edits an input-prompt event with four string arguments: title, message, a "true"/"false"
 * close-button flag and a value id. The constructor uses a default event (code 802) or
 * data.copy(). Loading fills the controls from the arguments, and OK writes them back. Cancel
 * leaves data null for the caller.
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
    /// TAInput.xaml 的交互逻辑
    /// </summary>
    public partial class TAInput : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TAInput(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            inputValue.listType = 2;
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 802;
                this.data.args = new string[] { "标题", "文本", "true", "-1" };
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
            inputTitle.Text = data.args[0];
            inputMsg.Text = data.args[1];
            showCloseButton.IsChecked = data.args[2] == "true" ? true : false;
            // args[3] is parsed as an int id and resolved through RF.FindValue, so a non-numeric
            // entry makes int.Parse throw.
            inputValue.init(RF.FindValue(int.Parse(data.args[3])));
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args[0] = inputTitle.Text;
            data.args[1] = inputMsg.Text;
            // A null IsChecked counts as unchecked and is stored as "false".
            data.args[2] = showCloseButton.IsChecked == true ?
                "true" : "false";
            var value = inputValue.tag as DValue;
            // The first three arguments are already overwritten when this check fails, so data
            // holds those edits while the dialog stays open for another try.
            if (value == null)
            {
                MessageBox.Show(this, RF.T("请选择值"));
                return;
            }

            data.args[3] = value.id + "";
            DialogResult = true;
        }
    }
}
