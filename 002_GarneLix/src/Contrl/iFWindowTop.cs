/*
 * A DockPanel holds × and ? docked right, with the title filling the rest. The bar acts on
 * whichever window hosts it, found with Window.GetWindow at the time of each click or press.
 * Pressing on the bar drags that window. × runs closeEvent, then either closes the window or,
 * after setCloseDef, sets DialogResult to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The title bar of the editor's windows: the title, dragging moves the window and × closes it (raising
    /// closeEvent first); a ? button shows when helpEvent has a handler and raises it.
    /// </summary>
    public class iFWindowTop : UserControl
    {
        public delegate void iFDelegate();

        public event iFDelegate closeEvent;
        public event iFDelegate helpEvent
        {
            // Adding a handler makes the ? button visible. Removing one does not hide it again.
            add { help += value; helpButton.Visibility = Visibility.Visible; }
            remove { help -= value; }
        }

        public TextBlock title = new TextBlock();

        private iFDelegate help;
        private Button helpButton = new Button { Content = "?", Width = 30, Background = Brushes.Transparent, BorderThickness = new Thickness(0), Visibility = Visibility.Collapsed };

        private bool closeDef;

        public iFWindowTop()
        {
            title.Margin = new Thickness(8, 4, 8, 4);
            title.VerticalAlignment = VerticalAlignment.Center;
            Button close = new Button { Content = "×", Width = 30, Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
            close.Click += Close_Click;
            DockPanel.SetDock(close, Dock.Right);
            helpButton.Click += (s, e) => help();
            DockPanel.SetDock(helpButton, Dock.Right);
            // The transparent background makes the empty parts of the bar respond to hit tests, so
            // a drag can start anywhere on it.
            DockPanel panel = new DockPanel { Background = Brushes.Transparent };
            // The order matters: a DockPanel's last child fills the space left over, so title is
            // added last. × is docked first and ends up rightmost, with ? to its left.
            panel.Children.Add(close);
            panel.Children.Add(helpButton);
            panel.Children.Add(title);
            Content = panel;
            panel.MouseLeftButtonDown += Panel_MouseLeftButtonDown;
        }

        /// <summary>
        /// Makes × cancel the dialog (DialogResult false) instead of just closing the window.
        /// </summary>
        public void setCloseDef()
        {
            closeDef = true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Window w = Window.GetWindow(this);
            // When the bar is not inside a window, × does nothing.
            if (w == null)
                return;
            // closeEvent runs while the window is still open.
            if (closeEvent != null)
                closeEvent();
            // DialogResult can be set only on a window shown with ShowDialog, and setting it also
            // closes that window.
            if (closeDef)
                w.DialogResult = false;
            else
                w.Close();
        }

        private void Panel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window w = Window.GetWindow(this);
            // DragMove works only while the left button is held, hence the state check.
            if (w != null && e.ButtonState == MouseButtonState.Pressed)
                w.DragMove();
        }
    }
}
