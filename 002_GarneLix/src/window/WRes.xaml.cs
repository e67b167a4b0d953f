/*
 * Resource manager with a fixed list of six resource folders under RV.WorkPath. Selecting a type
 * refills the file list through updateFiles. Selecting a picture previews it, and double-clicking
 * any other file plays it with NAudio on RV.WPlayer. Import copies chosen files into the current
 * folder, and delete removes the selected file. stop releases the open reader when a file is
 * deleted, when new playback starts and when the window closes.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 资源管理：工程目录下各类资源目录里的文件（与资源面板 ResPlane 同样的目录）。
    /// 导入把文件复制进当前目录，删除删掉文件；选中图片时预览，双击声音用 RV.WPlayer 播放。
    /// </summary>
    public partial class WRes : WToolsBase
    {
        /// <summary>
        /// basePath and names are parallel arrays: entry i of names labels folder i, so both must
        /// keep the same length and order.
        /// </summary>
        string[] basePath = new string[] { "Background/", "Precut/", "Anim/", "MusicBackground/", "MusicME/", "MusicSound/" };
        string[] names = new string[] { "背景", "半身", "动画", "音乐文件1", "音乐文件2", "音乐文件3" };

        public WRes()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("资源");
            for (int i = 0; i < basePath.Length; i++)
            {
                // Tag holds the absolute folder path with its trailing slash, and updateFiles
                // strips that prefix from each listed file.
                types.Items.Add(new ListBoxItem { Content = RF.T(names[i]), Tag = RV.WorkPath + basePath[i] });
            }
            types.SelectedIndex = 0;
        }

        /// <summary>
        /// This assumes a type is selected, which Window_Loaded ensures by selecting index 0.
        /// </summary>
        string dir { get { return (types.SelectedItem as ListBoxItem).Tag as string; } }

        private void updateFiles()
        {
            files.Items.Clear();
            view.Source = null;
            if (!Directory.Exists(dir)) return;
            foreach (string f in RP.DirEach(dir))
            {
                files.Items.Add(new ListBoxItem { Content = f.Substring(dir.Length), Tag = f });
            }
        }

        private void types_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateFiles();
        }

        string file { get { return files.SelectedItem == null ? null : (files.SelectedItem as ListBoxItem).Tag as string; } }

        private bool isPic(string f)
        {
            // The extension is compared without a dot; only png, jpg, jpeg and bmp count as
            // pictures, and every other file is treated as sound.
            string ex = RP.FileExtensionName(f);
            return ex == "png" || ex == "jpg" || ex == "jpeg" || ex == "bmp";
        }

        private void files_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            view.Source = file != null && isPic(file) ? RF.CacheGet(file, false) : null;
        }

        private void files_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (file == null || isPic(file)) return;
            // Both players are stopped and the previous reader is closed before a new WaveOut is
            // made, so only one sound plays at a time.
            RV.MPlayer?.Stop();
            stop();
            RV.WPlayer?.Dispose();
            try
            {
                RV.WPlayer = new NAudio.Wave.WaveOut();
                reader = new NAudio.Wave.AudioFileReader(file);
                RV.WPlayer.Init(reader);
                RV.WPlayer.Play();
            }
            catch
            {
                MessageBox.Show(this, RF.T("加载失败..."), RF.T("提示"));
            }
        }

        private void inBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Multiselect = true;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The type's folder may not exist yet, which is also when the list shows nothing.
                Directory.CreateDirectory(dir);
                foreach (string f in ofd.FileNames)
                {
                    RP.FileCopy(f, dir + Path.GetFileName(f));
                }
                updateFiles();
            }
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            if (file == null) return;
            stop();
            RP.FileDel(file);
            updateFiles();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            stop();
        }

        // 播放中的文件（停止时关闭，文件才能删除）
        NAudio.Wave.AudioFileReader reader;

        private void stop()
        {
            RV.WPlayer?.Stop();
            reader?.Dispose();
            reader = null;
        }
    }
}
