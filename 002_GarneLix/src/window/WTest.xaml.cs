/*
 * Shows only a waiting message, whose title and text come from RF.T with fixed keys once the
 * window has loaded.
 */
using System.Windows;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 测试运行中：播放器运行时挡住编辑器，播放器退出时主窗口（Proc_Exited）关闭本窗口
    /// </summary>
    public partial class WTest : WToolsBase
    {
        public WTest()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("提示");
            text.Text = RF.T("等待") + "...";
        }
    }
}
