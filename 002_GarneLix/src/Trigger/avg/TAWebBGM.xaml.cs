/*
 * Edits a code-806 event with two text boxes: Window_Loaded copies args[0] and args[1] into them,
 * and okBtn_Click stores both back in a new two-element args array and closes with a true result.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// 网络音乐（事件 806）：args[0] 音乐的网址，args[1] 下载后的名字
    /// </summary>
    public partial class TAWebBGM : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TAWebBGM(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 806;
                this.data.args = new string[] { "", "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Throws if args has fewer than two entries.
            url.Text = data.args[0];
            name.Text = data.args[1];
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both texts are saved exactly as typed, untrimmed.
            data.args = new string[] { url.Text, name.Text };
            DialogResult = true;
        }
    }
}
