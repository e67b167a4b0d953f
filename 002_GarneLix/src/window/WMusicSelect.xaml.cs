/*
 * Music picker that scans the whole project folder recursively for audio files, showing each path
 * relative to RV.WorkPath and tagging it with the full path. Play previews the selection on the
 * shared RV.MPlayer at the slider volume, and closing the window stops it. OK returns the full
 * path plus the volume clamped to 0-100.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 选择工程目录里的一个音乐文件和音量（0-100）。SelectItem 是所选文件的完整路径；
    /// hasOld 时可以删除原来的选择（isDel，DialogResult false）。▶ 用 RV.MPlayer 试听
    /// </summary>
    public partial class WMusicSelect : WToolsBase
    {
        public string SelectItem;
        public int SelectVolume;
        public bool isDel = false;

        public WMusicSelect(string file, int volume, bool hasOld)
        {
            InitializeComponent();
            Title = RF.T("播放音乐：");
            delBtn.IsEnabled = hasOld;
            this.volume.Value = volume;
            // Without a project folder the list stays empty, so OK can never succeed.
            if (RV.WorkPath == "" || !Directory.Exists(RV.WorkPath)) return;
            foreach (string f in Directory.GetFiles(RV.WorkPath, "*.*", SearchOption.AllDirectories))
            {
                string ex = Path.GetExtension(f).ToLower();
                // The extension is lowercased first, so "A.MP3" matches too.
                if (ex != ".mp3" && ex != ".ogg" && ex != ".wav" && ex != ".wma" && ex != ".mid") continue;
                ListBoxItem li = new ListBoxItem { Content = f.Substring(RV.WorkPath.Length), Tag = f };
                list.Items.Add(li);
                // Slashes are normalised on both sides and a leading "/" is required, so an old
                // file "bgm/a.mp3" matches ".../Music/bgm/a.mp3" but not ".../Music/xbgm/a.mp3".
                if (hasOld && f.Replace('\\', '/').EndsWith("/" + file.Replace('\\', '/'))) li.IsSelected = true;
            }
        }

        private void play_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            if (li == null || RV.MPlayer == null) return;
            RV.MPlayer.Open(new Uri(li.Tag as string));
            // The slider value is clamped to 0-100 and divided by 100, so 75 becomes 0.75.
            RV.MPlayer.Volume = Math.Max(0, Math.Min(100, (double)volume.Value)) / 100;
            RV.MPlayer.Play();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            if (li == null) return;
            SelectItem = li.Tag as string;
            SelectVolume = (int)Math.Max(0, Math.Min(100, volume.Value));
            DialogResult = true;
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            isDel = true;
            DialogResult = false;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (RV.MPlayer != null) RV.MPlayer.Stop();
        }
    }
}
