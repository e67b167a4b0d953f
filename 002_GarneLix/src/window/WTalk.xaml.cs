/*
 * show puts msg in the text, makes the window visible and restarts a three-second timer whose tick
 * stops itself and hides the window, so the window stays up three seconds after the latest
 * message.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace GarneLix.window
{
    /// <summary>
    /// 对话窗口：主窗口启动时建好并隐藏（RV.Talks），RF.ShowTalks 显示一句话，几秒后自动隐藏
    /// </summary>
    public partial class WTalk : WToolsBase
    {
        private DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public WTalk()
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
