/*
 * Edits a command with code 804 that lists files chosen in the r1 tree. When OK is pressed,
 * eachTree walks the tree depth-first from the first root node. It collects the tag paths of
 * checked nodes and strips the work-path prefix from each one. As it walks, eachTree also mirrors
 * the checked untagged nodes as a DTreeBase hierarchy under r.picDir. Cancel sets data to null.
 */
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.Data;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger.avg
{
    public partial class TALoad
    {
        /// <summary>
        /// Null after cancel; on OK args[0] holds the checked file paths relative to the work path,
        /// joined by '|' (the packers split 804's files on '|').
        /// </summary>
        public DEvent data;
        DMapBase map;
        public TALoad(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 804;
                this.data.args = new string[] { "" };
            }
            else
            {
                this.data = data.copy();
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            init();

        }
        private void init()
        {
            r1.init(9,new DRes(),null);
        }
        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            this.DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            string text = "";

            DOutRes r = new DOutRes();

            ObservableCollection<TTreeData> datas = r1.getTreeData();
            r.picDir = new DTreeBase(RF.T("默认目录"));
            // Only datas[0] is walked, so the tree needs at least one root, and any later roots
            // are ignored.
            foreach (TTreeData i in eachTree(datas[0], r.picDir))
            {
                if (i.tag != null && i.IsCheckSelect)
                {
                    // Every occurrence of the prefix is removed. For example, with work path C:\w,
                    // "C:\w\img\a.png" becomes "img\a.png".
                    string path = (i.tag as string).Replace(RV.WorkPath + "\\", "");
                    text += path + '|';
                }
            }
            // Drops the trailing '|': "a|b|" becomes "a|b"; nothing checked leaves an empty
            // string.
            if (text.Length > 0)
            {
                text = text.Substring(0, text.Length-1);
            }
            data.args[0] = text;
            this.DialogResult = true;
        }

        /// <summary>
        /// Yields each node before its descendants. A checked node with a null tag becomes a new
        /// DTreeBase, named after the node minus the work path, under dir, and it is passed as dir
        /// to its children. Other nodes pass dir through unchanged.
        /// </summary>
        private IEnumerable eachTree(TTreeData data, DTreeBase dir)
        {
            DTreeBase d1 = dir;
            if (data.tag is null && data.IsCheckSelect)
            {
                d1 = new DTreeBase(data.Name.Replace(RV.WorkPath, ""));
                if (dir != null)
                {
                    dir.children.Add(d1);
                }
            }
            yield return data;
            for (int i = 0; i < data.Children.Count; i++)
            {
                foreach (TTreeData d in eachTree(data.Children[i], d1))
                {
                    yield return d;
                }
            }
        }
    }
}
