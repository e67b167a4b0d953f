/*
 * Edits a condition branch as a DIf. The constructor decodes the given event or starts empty, and
 * Window_Loaded puts the type, haveElse and item texts on screen. The add and edit buttons change
 * data.items at once through TIfItemAVG dialogs. The type and haveElse controls are read back into
 * data only on OK, so cancel leaves those two fields as loaded, while item edits already made stay
 * in data.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger
{
    /// <summary>
    /// 条件分歧的编辑窗口：条件的连接方式（以及/或者）、是否有其他情况、条件列表（每项用 TIfItemAVG 编辑）。
    /// OK 后 data 为编辑好的 DIf，调用方用 DIf2DEvent 转为事件
    /// </summary>
    public partial class TIf : WToolsBase
    {
        public DIf data;
        DMapBase map;
        public TIf(DEvent data, DMapBase map)
        {
            InitializeComponent();
            this.map = map;
            this.data = data == null ? new DIf() : DEvent2DIf(data);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Type 0 selects the first entry and any other value selects the second; OK stores the
            // selected index, 0 or 1.
            typeCb.SelectedIndex = data.type == 0 ? 0 : 1;
            haveElse.IsChecked = data.haveElse;
            showList();
        }

        /// <summary>
        /// Rebuilds the rows from data.items, so row i always matches items[i]. editBtn_Click
        /// relies on this when it uses SelectedIndex as the item index.
        /// </summary>
        void showList()
        {
            list.Items.Clear();
            for (int i = 0; i < data.items.Count; i++)
            {
                list.Items.Add(data.items[i].getShowText());
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            TIfItemAVG win = new TIfItemAVG(null);
            win.Owner = this;
            if (win.ShowDialog() == true && win.item != null)
            {
                data.items.Add(win.item);
                showList();
            }
        }

        // 编辑选中的条件；条件窗口的删除返回 null
        private void editBtn_Click(object sender, RoutedEventArgs e)
        {
            int index = list.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            TIfItemAVG win = new TIfItemAVG(data.items[index]);
            win.Owner = this;
            if (win.ShowDialog() == true)
            {
                if (win.item == null)
                {
                    data.items.RemoveAt(index);
                }
                else
                {
                    data.items[index] = win.item;
                }
                showList();
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            data.type = typeCb.SelectedIndex;
            data.haveElse = haveElse.IsChecked == true;
            DialogResult = true;
        }
    }
}
