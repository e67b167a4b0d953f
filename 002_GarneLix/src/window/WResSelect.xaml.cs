/*
 * Picture picker: the constructor scans the project folder recursively for png, jpg, jpeg, bmp and
 * gif files. It lists each by its path relative to RV.WorkPath, with the full path as the tag, and
 * preselects the file whose path ends with the old value. Changing the selection previews the
 * picture through RF.CacheGet, and OK returns the full path in SelectItem.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 选择工程目录里的一张图片。SelectItem 是所选文件的完整路径（调用方去掉自己的目录前缀）；
    /// hasOld 时可以删除原来的选择（isDel，DialogResult false）
    /// </summary>
    public partial class WResSelect : WToolsBase
    {
        public object SelectItem;
        public bool isDel = false;

        public WResSelect(int type, bool hasOld, int id, string old)
        {
            InitializeComponent();
            Title = RF.T("图片文件");
            delBtn.IsEnabled = hasOld;
            if (RV.WorkPath == "" || !Directory.Exists(RV.WorkPath)) return;
            foreach (string f in Directory.GetFiles(RV.WorkPath, "*.*", SearchOption.AllDirectories))
            {
                string ex = Path.GetExtension(f).ToLower();
                if (ex != ".png" && ex != ".jpg" && ex != ".jpeg" && ex != ".bmp" && ex != ".gif") continue;
                ListBoxItem li = new ListBoxItem { Content = f.Substring(RV.WorkPath.Length), Tag = f };
                list.Items.Add(li);
                // Paths are compared with forward slashes and a leading "/", so an old value of
                // "Precut\a.png" matches ".../Precut/a.png" but not ".../XPrecut/a.png".
                if (hasOld && f.Replace('\\', '/').EndsWith("/" + old.Replace('\\', '/'))) li.IsSelected = true;
            }
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            pic.Source = li == null ? null : RF.CacheGet(li.Tag as string, false);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            // OK with no selection keeps the dialog open and leaves SelectItem unset.
            if (li == null) return;
            SelectItem = li.Tag as string;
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
    }
}
