using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using garneLix.WindowAVG;

namespace GarneLix.Res
{
    /// <summary>
    /// The settings page of the project's animations: the list, the chosen one's name to edit, and delete.
    /// </summary>
    public class RAnim : UserControl
    {
        private WSettingAVG win;
        private List<DResAnimBase> anims;
        private ListBox list = new ListBox { Margin = new Thickness(5) };
        private TextBox name = new TextBox { Margin = new Thickness(5) };
        private Button del = new Button { Content = "删除", Margin = new Thickness(5) };
        private bool isInit;

        public RAnim()
        {
            DockPanel side = new DockPanel { Width = 240 };
            DockPanel.SetDock(del, Dock.Bottom);
            side.Children.Add(del);
            side.Children.Add(list);
            StackPanel edit = new StackPanel();
            edit.Children.Add(new TextBlock { Text = "名称", Margin = new Thickness(5) });
            edit.Children.Add(name);
            DockPanel main = new DockPanel();
            DockPanel.SetDock(side, Dock.Left);
            main.Children.Add(side);
            main.Children.Add(edit);
            Content = main;
            list.SelectionChanged += (s, e) => select();
            name.TextChanged += Name_TextChanged;
            del.Click += Del_Click;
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

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            DResAnimBase a = now();
            if (a == null)
                return;
            int index = list.SelectedIndex;
            anims.Remove(a);
            win.edit();
            listInit(index);
        }
    }
}
