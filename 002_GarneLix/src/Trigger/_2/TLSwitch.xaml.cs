/*
 * Edits a switch event with two args: the switch index, and off or on as 0 or 1. Both map straight
 * to combo box indexes: load parses them into SelectedIndex, and OK writes the indexes back as
 * text. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// 开关操作（事件 211）：args[0] 开关序号 0..8，args[1] 0 关 / 1 开
    /// </summary>
    public partial class TLSwitch : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLSwitch(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 211;
                this.data.args = new string[] { "0", "1" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The stored numbers are used as item indexes. For example, args {"3","1"} selects the
            // fourth switch entry and the second state entry.
            sw.SelectedIndex = int.Parse(data.args[0]);
            onOff.SelectedIndex = int.Parse(data.args[1]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.args = new string[] { sw.SelectedIndex + "", onOff.SelectedIndex + "" };
            DialogResult = true;
        }
    }
}
