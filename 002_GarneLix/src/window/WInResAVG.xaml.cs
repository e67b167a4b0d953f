/*
 * Imports a resource pack. The constructor unpacks the DOutRes once into a DPack. Window_Loaded
 * lists each packed file as a pre-checked box tagged with its DFile. OK recreates the pack's
 * folder tree under RV.WorkPath, then writes every checked file to its stored relative name. A
 * trailing " *" on a label marks a file that already exists in the project and will be
 * overwritten.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.DataAvg;
using garneLix.pack;

namespace GarneLix.window
{
    /// <summary>
    /// 导入资源包（DOutRes）：列出包里的文件，把勾选的写进工程目录（原来的相对位置），包里的目录也建好。
    /// 资源面板按目录列出资源，文件放进去就加入了资源列表。
    /// </summary>
    public partial class WInResAVG : WToolsBase
    {
        DOutRes res;
        DPack pack;

        public WInResAVG(DOutRes res, DSetAVG set) : this(res)
        {
        }

        protected WInResAVG(DOutRes res)
        {
            InitializeComponent();
            this.res = res;
            pack = res.unpack();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("iF_AVG.WindowAVG.WSettingAVG.t1.res.input.title");
            foreach (DFileList.DFile f in pack.fileList.list)
            {
                CheckBox cb = new CheckBox();
                cb.Content = f.name + (File.Exists(RV.WorkPath + f.name) ? " *" : "");
                cb.Tag = f;
                cb.IsChecked = true;
                list.Items.Add(cb);
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the children of picDir are walked, so the root node's own name never becomes a
            // folder.
            foreach (DTreeBase d in res.picDir.children)
            {
                makeDir(d);
            }
            foreach (CheckBox cb in list.Items)
            {
                byte[] bin = pack.getFile(cb.Tag as DFileList.DFile);
                // A checked box whose DFile yields no bytes from the pack is skipped.
                if (cb.IsChecked == true && bin != null)
                {
                    WriteData.writeFile(bin, RV.WorkPath + (cb.Tag as DFileList.DFile).name);
                }
            }
            DialogResult = true;
        }

        private void makeDir(DTreeBase dir)
        {
            // Each node name is taken as relative to RV.WorkPath; CreateDirectory also makes
            // missing parents and does nothing for a folder that already exists.
            Directory.CreateDirectory(RV.WorkPath + dir.name);
            foreach (DTreeBase d in dir.children)
            {
                makeDir(d);
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
