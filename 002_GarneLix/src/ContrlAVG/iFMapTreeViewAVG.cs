/*
 * Fills a TreeView with one row per story of RV.NowProject, keeps each row's DStory in its Tag,
 * and forwards selection changes through onSelectMap. The context menu commands edit
 * RV.NowProject.storys in place and then call changed. changed stores the story to select in
 * RV.PInfo.LAST_MAP_ID and rebuilds every row through init, which selects that story. A right
 * click first selects the row under the mouse, so Rename and Delete act on that row through
 * selected().
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// The project's stories; choosing one raises onSelectMap with it. Its context menu makes, renames and deletes
    /// stories (never the start story).
    /// </summary>
    public class iFMapTreeViewAVG : TreeView
    {
        public delegate void iFDelegate(DStory map);

        public event iFDelegate onSelectMap;

        public iFMapTreeViewAVG()
        {
            SelectedItemChanged += IFMapTreeViewAVG_SelectedItemChanged;
            ContextMenu menu = new ContextMenu();
            menu.Items.Add(item("新建剧情", NewStory_Click));
            menu.Items.Add(item("重命名", Rename_Click));
            menu.Items.Add(item("删除", Delete_Click));
            ContextMenu = menu;
        }

        private static MenuItem item(string header, RoutedEventHandler click)
        {
            MenuItem mi = new MenuItem { Header = RF.T(header) };
            mi.Click += click;
            return mi;
        }

        /// <summary>
        /// A right click selects the story under the mouse, so the menu acts on it.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // ContainerFromElement walks up from the clicked element to its TreeViewItem. A click
            // on empty space gives null and leaves the selection as it was.
            TreeViewItem row = ContainerFromElement(this, e.OriginalSource as DependencyObject) as TreeViewItem;
            if (row != null)
                row.IsSelected = true;
            base.OnPreviewMouseRightButtonDown(e);
        }

        private DStory selected()
        {
            TreeViewItem item = SelectedItem as TreeViewItem;
            // Null when nothing is selected. Rename and Delete return early in that case.
            return item == null ? null : item.Tag as DStory;
        }

        /// <summary>
        /// The list is built again with the story select selected, and the project marked unsaved.
        /// </summary>
        private void changed(int select)
        {
            RV.isSave = false;
            // Without PInfo, the wanted id is not stored, so the rebuild falls back to selecting
            // the first story.
            if (RV.PInfo != null)
                RV.PInfo.LAST_MAP_ID = select;
            init();
        }

        private void NewStory_Click(object sender, RoutedEventArgs e)
        {
            // The new id is one more than the largest existing id, and at least 1. With ids 1, 2
            // and 5, the new story gets id 6 and the name Story_6. Gaps left by deletions are not
            // reused.
            int id = 1;
            foreach (DStory s in RV.NowProject.storys)
                if (s.id >= id)
                    id = s.id + 1;
            RV.NowProject.storys.Add(new DStory(id, "Story_" + id));
            changed(id);
        }

        private void Rename_Click(object sender, RoutedEventArgs e)
        {
            DStory story = selected();
            if (story == null) return;
            WTextBox w = new WTextBox(RF.T("重命名"), RF.T("剧情名称"), new string[] { }, story.name);
            w.Owner = Window.GetWindow(this);
            // The name changes only when the dialog returns true. On cancel, changed is not called
            // and the list is not rebuilt.
            if (w.ShowDialog() == true)
            {
                story.name = w.RText;
                changed(story.id);
            }
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            DStory story = selected();
            if (story == null) return;
            // The start story is refused. After any other story is deleted, the start story
            // becomes the selection.
            if (story.id == RV.NowProject.startId)
            {
                MessageBox.Show(RF.T("开始剧情不能删除"));
                return;
            }
            RV.NowProject.storys.Remove(story);
            changed(RV.NowProject.startId);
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
                // The id is padded to three digits, so story 7 named Intro shows as 007:Intro.
                TreeViewItem item = new TreeViewItem { Header = s.id.ToString("000") + ":" + s.name, Tag = s };
                Items.Add(item);
                // The first row is the default. It is replaced by the row whose id equals
                // LAST_MAP_ID, so if no row matches, the first story is selected.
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
            // A cleared selection gives a null NewValue and raises nothing.
            if (item != null && onSelectMap != null)
                onSelectMap(item.Tag as DStory);
        }
    }
}
