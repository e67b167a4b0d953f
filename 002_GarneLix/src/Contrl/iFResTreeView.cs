using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A tree of the project folder's files with a check box on each node. The first node is the project folder.
    /// </summary>
    public class iFResTreeView : TreeView
    {
        private ObservableCollection<TTreeData> datas = new ObservableCollection<TTreeData>();

        /// <summary>
        /// Lists the project folder (RV.WorkPath). type, res and x are taken in the callers' form; the tree does
        /// not depend on them.
        /// </summary>
        public void init(int type, DRes res, object x)
        {
            datas.Clear();
            Items.Clear();
            if (string.IsNullOrEmpty(RV.WorkPath) || !Directory.Exists(RV.WorkPath))
                return;
            TTreeData root = new TTreeData { Name = RV.WorkPath };
            fill(root, RV.WorkPath);
            datas.Add(root);
            Items.Add(makeItem(root, RV.WorkPath));
        }

        public ObservableCollection<TTreeData> getTreeData()
        {
            return datas;
        }

        private void fill(TTreeData node, string dir)
        {
            foreach (string d in Directory.GetDirectories(dir))
            {
                TTreeData c = new TTreeData { Name = d };
                fill(c, d);
                node.Children.Add(c);
            }
            foreach (string f in Directory.GetFiles(dir))
            {
                node.Children.Add(new TTreeData { Name = Path.GetFileName(f), tag = f });
            }
        }

        private TreeViewItem makeItem(TTreeData node, string label)
        {
            CheckBox cb = new CheckBox { Content = label };
            cb.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsCheckSelect") { Source = node, Mode = BindingMode.TwoWay });
            TreeViewItem item = new TreeViewItem { Header = cb, Tag = node };
            foreach (TTreeData c in node.Children)
            {
                item.Items.Add(makeItem(c, c.tag == null ? Path.GetFileName(c.Name) : c.Name));
            }
            return item;
        }
    }
}
