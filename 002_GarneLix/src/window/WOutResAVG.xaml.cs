/*
 * Export dialog: r1 shows a checkable tree of project resources. OK walks that tree, mirrors each
 * checked folder into a DTreeBase tree under picDir, and collects each checked file's tag. If at
 * least one file is checked and a save path is chosen, the files are packed into the DOutRes and
 * its bytes are written to an .ifp file.
 */
using System.Collections.Generic;
using System.Windows;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 导出资源：勾选工程里的文件，写成 DOutRes 资源包（WSettingAVG 的导入读取它）
    /// </summary>
    public partial class WOutResAVG : WToolsBase
    {
        public WOutResAVG()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("导出资源");
            r1.init(9, new DRes(), null);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DOutRes outRes = new DOutRes();
            outRes.picDir = new DTreeBase(RF.T("默认目录"));
            List<string> files = new List<string>();
            foreach (TTreeData d in r1.getTreeData())
            {
                each(d, outRes.picDir, files);
            }
            // Checked folders alone do not make an export; nothing happens when no file is
            // checked.
            if (files.Count == 0)
            {
                return;
            }
            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = "iF Pack File | *.ifp";
            if (sfd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            outRes.packFiles(files);
            WriteData.writeFile(outRes.write(), sfd.FileName);
            DialogResult = true;
        }

        /// <summary>
        /// 勾选的目录记入 picDir（名字相对 WorkPath），勾选的文件记入 files
        /// </summary>
        private void each(TTreeData data, DTreeBase dir, List<string> files)
        {
            // Nodes without a tag are folders. A checked folder becomes a child of dir, and its
            // descendants are added under it. An unchecked folder is skipped, but its children
            // still go under the current dir.
            if (data.tag == null && data.IsCheckSelect)
            {
                DTreeBase subDir = new DTreeBase(data.Name.Replace(RV.WorkPath, ""));
                dir.children.Add(subDir);
                dir = subDir;
            }
            else if (data.tag != null && data.IsCheckSelect)
            {
                files.Add(data.tag as string);
            }
            foreach (TTreeData c in data.Children)
            {
                each(c, dir, files);
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
