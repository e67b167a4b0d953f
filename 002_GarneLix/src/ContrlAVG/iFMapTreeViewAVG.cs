using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// The project's stories; choosing one raises onSelectMap with it.
    /// </summary>
    public class iFMapTreeViewAVG : TreeView
    {
        public delegate void iFDelegate(DStory map);

        public event iFDelegate onSelectMap;

        public iFMapTreeViewAVG()
        {
            SelectedItemChanged += IFMapTreeViewAVG_SelectedItemChanged;
        }

        /// <summary>
        /// Lists RV.NowProject's stories and selects the one opened last (RV.PInfo.LAST_MAP_ID), else the first.
        /// </summary>
        public void init()
        {
            Items.Clear();
            TreeViewItem select = null;
            foreach (DStory s in RV.NowProject.storys)
            {
                TreeViewItem item = new TreeViewItem { Header = s.id.ToString("000") + ":" + s.name, Tag = s };
                Items.Add(item);
                if (select == null || (RV.PInfo != null && s.id == RV.PInfo.LAST_MAP_ID))
                    select = item;
            }
            if (select != null)
                select.IsSelected = true;
        }

        public void close()
        {
            Items.Clear();
        }

        private void IFMapTreeViewAVG_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem item = e.NewValue as TreeViewItem;
            if (item != null && onSelectMap != null)
                onSelectMap(item.Tag as DStory);
        }
    }
}
