/*
 * Launch window that lists recently opened projects from RV.TInfo.oldpj, each tagged with its
 * pjmin record. Every way of opening goes through open(). If RP.openProject succeeds, open() moves
 * the project's recent entry to the front of the list, or creates one there. It then refreshes the
 * entry's name, path and time, saves TInfo, shows the main panel and closes.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 选择工程：最近打开的工程（RV.TInfo.oldpj）、打开工程文件、新建工程（WNewProject）。
    /// 打开的工程移到最近列表最前，然后主窗口显示它
    /// </summary>
    public partial class WLaunch : WToolsBase
    {
        MainWindow main;

        public WLaunch(MainWindow main)
        {
            InitializeComponent();
            this.main = main;
            Title = RF.T("游戏工程");
            foreach (DTools.pjmin pj in RV.TInfo.oldpj)
                list.Items.Add(new ListBoxItem { Content = pj.Name + "    " + pj.time + "\n" + pj.workPath, Tag = pj });
            // Index 0 is the most recently opened project, because open() always inserts there.
            list.SelectedIndex = 0;
        }

        private void open(string file)
        {
            if (!RP.openProject(file)) return;
            // Entries are matched by project key, not path, so a moved project keeps a single
            // entry.
            DTools.pjmin mi = RV.TInfo.oldpj.Find(p => p.projectKey == RV.NowProject.key);
            if (mi == null)
            {
                mi = new DTools.pjmin();
                mi.projectKey = RV.NowProject.key;
            }
            // Removing and then inserting at 0 reorders an existing entry; for a new one, Remove
            // finds nothing.
            RV.TInfo.oldpj.Remove(mi);
            mi.Name = RV.NowProject.name;
            mi.workPath = RV.WorkPath;
            mi.setTime();
            RV.TInfo.oldpj.Insert(0, mi);
            RV.TInfo.save();
            main.VisibleMainPlane(true);
            Close();
        }

        private void openBtn_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            if (li == null) return;
            // WNewProject stores the folder without a separator at its end, an opened project with one
            open(System.IO.Path.Combine((li.Tag as DTools.pjmin).workPath, "Game.ifproj"));
        }

        private void openFileBtn_Click(object sender, RoutedEventArgs e)
        {
            open(null);
        }

        private void newBtn_Click(object sender, RoutedEventArgs e)
        {
            // WNewProject closes this window when it opens, and shows a new one if it is cancelled
            WNewProject np = new WNewProject(main, true);
            np.Owner = main;
            np.ShowDialog();
        }
    }
}
