/*
 * Edits the project's animation list in place. initAVG stores the owning settings window and the
 * shared list. listInit rebuilds the ListBox with each item tagged by its animation, and select
 * copies the chosen one's name into the name box. Every add, delete or rename goes straight into
 * the shared list and calls win.edit, so initAVG must run before any handler fires.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using garneLix.WindowAVG;

namespace GarneLix.Res
{
    /// <summary>
    /// The settings page of the project's animations (RAnim.xaml): the list, add (a new frame animation), the
    /// chosen one's name to edit, and delete.
    /// </summary>
    public partial class RAnim : UserControl
    {
        private WSettingAVG win;
        private List<DResAnimBase> anims;
        /// <summary>
        /// True while the code itself rewrites the list or the name box, so Name_TextChanged does
        /// not treat those edits as user renames.
        /// </summary>
        private bool isInit;

        public RAnim()
        {
            InitializeComponent();
        }

        public void initAVG(WSettingAVG win, List<DResAnimBase> anims)
        {
            this.win = win;
            this.anims = anims;
            listInit(0);
        }

        private void listInit(int index)
        {
            isInit = true;
            list.Items.Clear();
            foreach (DResAnimBase a in anims)
                list.Items.Add(new ListBoxItem { Content = label(a), Tag = a });
            isInit = false;
            // Keeps the selection near the old position. After deleting the last of three items,
            // index 2 becomes Min(2, 1) = 1. An empty list gets -1, and select then disables the
            // editors.
            list.SelectedIndex = list.Items.Count == 0 ? -1 : System.Math.Min(index, list.Items.Count - 1);
            select();
        }

        private static string label(DResAnimBase a)
        {
            return a.id.ToString("000") + ":" + a.name;
        }

        private DResAnimBase now()
        {
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            return item == null ? null : item.Tag as DResAnimBase;
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            select();
        }

        private void select()
        {
            DResAnimBase a = now();
            isInit = true;
            name.Text = a == null ? "" : a.name;
            isInit = false;
            name.IsEnabled = del.IsEnabled = a != null;
        }

        private void Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            DResAnimBase a = now();
            if (isInit || a == null)
                return;
            a.name = name.Text;
            (list.SelectedItem as ListBoxItem).Content = label(a);
            win.edit();
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // The new id is one more than the largest existing id, or 1 for an empty list; for
            // example, ids 1, 4 and 2 give 5.
            short id = 1;
            foreach (DResAnimBase a in anims)
                if (a.id >= id) id = (short)(a.id + 1);
            anims.Add(new DResAnimFrame(id, ""));
            win.edit();
            listInit(anims.Count - 1);
        }

        private void list_onDel(int index)
        {
            Del_Click(null, null);
        }

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            DResAnimBase a = now();
            if (a == null)
                return;
            // Taken before the removal so the rebuilt list selects the item that moves into this
            // place.
            int index = list.SelectedIndex;
            anims.Remove(a);
            win.edit();
            listInit(index);
        }
    }
}
