/*
 * Context menu clicks and key presses both go through call, which raises the matching event with
 * SelectedIndex. The list never copies, pastes or deletes items itself; handlers do that by index.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix.Contrl
{
    /// <summary>
    /// A list with copy, paste and delete in its context menu (and Ctrl+C, Ctrl+V, Delete); each raises its event
    /// with the selected index (-1 when nothing is selected).
    /// </summary>
    public class iFListBase : ListBox
    {
        public delegate void iFDelegate(int index);

        public event iFDelegate onCopy;
        public event iFDelegate onPast;
        public event iFDelegate onDel;

        public iFListBase()
        {
            ContextMenu menu = new ContextMenu();
            menu.Items.Add(item("复制", "Ctrl+C", (s, e) => call(onCopy)));
            menu.Items.Add(item("粘贴", "Ctrl+V", (s, e) => call(onPast)));
            menu.Items.Add(item("删除", "Del", (s, e) => call(onDel)));
            ContextMenu = menu;
        }

        /// <summary>
        /// InputGestureText only shows the shortcut in the menu. The keys themselves are handled in
        /// OnKeyDown.
        /// </summary>
        private static MenuItem item(string header, string gesture, RoutedEventHandler click)
        {
            MenuItem mi = new MenuItem { Header = header, InputGestureText = gesture };
            mi.Click += click;
            return mi;
        }

        /// <summary>
        /// With no handler attached, the action is ignored.
        /// </summary>
        private void call(iFDelegate d)
        {
            if (d != null)
                d(SelectedIndex);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            // The bitwise test also accepts Ctrl with other modifiers, such as Ctrl+Shift+C.
            // Delete is matched with or without modifiers.
            if (ctrl && e.Key == Key.C)
                call(onCopy);
            else if (ctrl && e.Key == Key.V)
                call(onPast);
            else if (e.Key == Key.Delete)
                call(onDel);
            else
            {
                // Any other key keeps the ListBox's own handling, such as arrow navigation, and
                // stays unhandled.
                base.OnKeyDown(e);
                return;
            }
            // Marking the three shortcuts handled keeps them from reaching the ListBox and its
            // parents.
            e.Handled = true;
        }
    }
}
