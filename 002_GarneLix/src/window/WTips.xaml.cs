/*
 * show puts msg in the text, makes the window visible and restarts a two-second timer whose tick
 * stops itself and hides the window, so the window stays up two seconds after the latest message.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace GarneLix.window
{
    /// <summary>
    /// 提示窗口：主窗口启动时建好并隐藏（RV.Tips），RF.ShowTips 显示一条消息，几秒后自动隐藏
    /// </summary>
    public partial class WTips : WToolsBase
    {
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };

        public WTips()
        {
            InitializeComponent();
            timer.Tick += (s, e) => { timer.Stop(); Visibility = Visibility.Hidden; };
        }

        public void show(string msg)
        {
            text.Text = msg;
            Visibility = Visibility.Visible;
            timer.Stop();
            timer.Start();
        }
    }
}
