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
            DOutRes r = new DOutRes();
            r.picDir = new DTreeBase(RF.T("默认目录"));
            List<string> files = new List<string>();
            foreach (TTreeData d in r1.getTreeData())
            {
                each(d, r.picDir, files);
            }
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
            r.packFiles(files);
            WriteData.writeFile(r.write(), sfd.FileName);
            DialogResult = true;
        }

        /// <summary>
        /// 勾选的目录记入 picDir（名字相对 WorkPath），勾选的文件记入 files
        /// </summary>
        private void each(TTreeData data, DTreeBase dir, List<string> files)
        {
            if (data.tag == null && data.IsCheckSelect)
            {
                DTreeBase d1 = new DTreeBase(data.Name.Replace(RV.WorkPath, ""));
                dir.children.Add(d1);
                dir = d1;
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
