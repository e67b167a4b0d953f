/*
 * Preview bar that toggles playback of one audio file through the shared RV.WPlayer. The static
 * nowBar marks which bar is playing, so starting one bar stops any other and resets its button.
 * The url is handed to AudioFileReader as the file to open.
 */
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace garneLix.shop.ctrl
{
    /// <summary>
    /// 集市的试听条：名字与播放/停止，经 RV.WPlayer 播放已下载的试听文件
    /// </summary>
    public partial class SCMusicBar : UserControl
    {
        private readonly string url;
        /// <summary>
        /// 正在播放的试听条
        /// </summary>
        private static SCMusicBar nowBar;

        public SCMusicBar(string name, string url)
        {
            InitializeComponent();
            this.url = url;
            title.Text = name;
        }

        private void Play_Click(object sender, RoutedEventArgs e)
        {
            // This is read before the reset below clears nowBar. Clicking the bar that is playing
            // then only stops it.
            bool playing = nowBar == this;
            RV.WPlayer?.Stop();
            RV.WPlayer?.Dispose();
            RV.WPlayer = null;
            if (nowBar != null)
            {
                nowBar.play.Content = "▶";
                nowBar = null;
            }
            if (playing)
            {
                return;
            }
            try
            {
                // If opening or playing fails, nothing is left playing and the bar keeps showing
                // ▶.
                RV.WPlayer = new NAudio.Wave.WaveOut();
                RV.WPlayer.Init(new NAudio.Wave.AudioFileReader(url));
                RV.WPlayer.Play();
                nowBar = this;
                play.Content = "■";
            }
            catch
            {
                RV.WPlayer = null;
            }
        }
    }
}
