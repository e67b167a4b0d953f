using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Data;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A tree of the files of one resource type with a check box on each node. The first node is the type's folder.
    /// </summary>
    public class iFResTreeView : TreeView
    {
        private ObservableCollection<TTreeData> datas = new ObservableCollection<TTreeData>();

        /// <summary>
        /// Folders of the resource types under the project folder: 0 to 5 as ResPlane's tiles (background,
        /// portrait, animation, the three music folders); every other type is a picture under res/.
        /// </summary>
        public static readonly string[] typeDirs = new string[] { "Background", "Precut", "Anim", "MusicBackground", "MusicME", "MusicSound" };

        /// <summary>
        /// Lists the folder of resource type type. The files that res's animations use start checked; x is taken
        /// in the callers' form.
        /// </summary>
        public void init(int type, DRes res, object x)
        {
            datas.Clear();
            Items.Clear();
            string dir = RV.WorkPath + (type >= 0 && type < typeDirs.Length ? typeDirs[type] : "res");
            if (string.IsNullOrEmpty(RV.WorkPath) || !Directory.Exists(dir))
                return;
            TTreeData root = new TTreeData { Name = dir };
            fill(root, dir);
            if (res != null)
                foreach (DResAnimBase a in res.anims)
                    check(root, a is DResAnimFrame ? new string[] { (a as DResAnimFrame).file } : (a as DResAnimParticle).files.ToArray());
            datas.Add(root);
            Items.Add(makeItem(root, dir));
        }

        private void check(TTreeData node, string[] files)
        {
            foreach (TTreeData c in node.Children)
            {
                if (c.tag != null && System.Array.IndexOf(files, c.Name) >= 0)
                    c.IsCheckSelect = true;
                check(c, files);
            }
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
