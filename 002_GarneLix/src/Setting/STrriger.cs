using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using garneLix.WindowAVG;

namespace GarneLix.Setting
{
    /// <summary>
    /// The settings page of the project's common events (triggers): the list, the chosen one's name to edit, and
    /// delete. The events themselves are edited in the story editor.
    /// </summary>
    public class STrriger : UserControl
    {
        private WSettingAVG win;
        private List<DSet.DSetEvent> events;
        private ListBox list = new ListBox { Margin = new Thickness(5) };
        private TextBox name = new TextBox { Margin = new Thickness(5) };
        private Button del = new Button { Content = "删除", Margin = new Thickness(5) };
        private bool isInit;

        public STrriger()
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

        public void initAVG(WSettingAVG win)
        {
            this.win = win;
            events = win.ESet.setEvent;
            listInit(0);
        }

        private void listInit(int index)
        {
            isInit = true;
            list.Items.Clear();
            foreach (DSet.DSetEvent a in events)
                list.Items.Add(new ListBoxItem { Content = label(a), Tag = a });
            isInit = false;
            list.SelectedIndex = list.Items.Count == 0 ? -1 : System.Math.Min(index, list.Items.Count - 1);
            select();
        }

        private static string label(DSet.DSetEvent a)
        {
            return a.id.ToString("000") + ":" + a.name;
        }

        private DSet.DSetEvent now()
        {
            ListBoxItem item = list.SelectedItem as ListBoxItem;
            return item == null ? null : item.Tag as DSet.DSetEvent;
        }

        private void select()
        {
            DSet.DSetEvent a = now();
            isInit = true;
            name.Text = a == null ? "" : a.name;
            isInit = false;
            name.IsEnabled = del.IsEnabled = a != null;
        }

        private void Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            DSet.DSetEvent a = now();
            if (isInit || a == null)
                return;
            a.name = name.Text;
            (list.SelectedItem as ListBoxItem).Content = label(a);
            win.edit();
        }

        private void Del_Click(object sender, RoutedEventArgs e)
        {
            DSet.DSetEvent a = now();
            if (a == null)
                return;
            int index = list.SelectedIndex;
            events.Remove(a);
            win.edit();
            listInit(index);
        }
    }
}
