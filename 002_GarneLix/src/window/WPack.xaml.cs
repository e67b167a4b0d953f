/*
 * Packs the current game into a chosen folder. After the checks pass, it stops RV.WPlayer, runs
 * RF.GroupScript and saves the project. It then copies the AndPack player from beside the editor,
 * every top-level project folder except Backup, and the project's top-level files into the target.
 */
using System;
using System.IO;
using System.Windows;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 打包：把播放器（编辑器旁的 AndPack，ff.exe 及它载入的文件）和工程的游戏文件写进选定的目录。
    /// 在那里不带参数启动 ff.exe，播放器以自己的目录为游戏目录，就运行这个游戏。
    /// </summary>
    public partial class WPack : WToolsBase
    {
        public WPack()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("打包") + " - " + RV.NowProject.name;
        }

        private void pathBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path.Text = fbd.SelectedPath;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            string player = AppDomain.CurrentDomain.BaseDirectory + @"AndPack\";
            // Trailing slashes are trimmed and one backslash is added, so "D:\Out\" and "D:\Out"
            // both become "D:\Out\".
            string to = path.Text.TrimEnd('\\', '/') + @"\";
            // 目标在工程目录里会把自己也复制进去
            if (path.Text.Length == 0 || to.StartsWith(RV.WorkPath) || !File.Exists(player + "ff.exe"))
            {
                MessageBox.Show(this, RF.T("获取打包数据失败"), RF.T("提示"));
                return;
            }
            RV.WPlayer?.Stop();
            RF.GroupScript();
            // Saving before the copy makes the copied project files match the editor's current
            // state.
            RP.saveProject(false);
            RP.DirCop(player, to);
            foreach (string d in Directory.GetDirectories(RV.WorkPath))
            {
                // 备份不属于游戏
                if (Path.GetFileName(d) != "Backup")
                {
                    RP.DirCop(d, to + Path.GetFileName(d));
                }
            }
            // These files are copied after the player with overwrite on, so a project file sharing
            // a name with a player file replaces it.
            foreach (string f in Directory.GetFiles(RV.WorkPath))
            {
                File.Copy(f, to + Path.GetFileName(f), true);
            }
            MessageBox.Show(this, RF.T("打包完成"), RF.T("提示"));
            DialogResult = true;
        }

        private void androidBtn_Click(object sender, RoutedEventArgs e)
        {
            GarneLix.pack.PAndroid pa = new GarneLix.pack.PAndroid();
            pa.Owner = this;
            pa.ShowDialog();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
