using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The title bar of the editor's windows: the title, dragging moves the window and × closes it.
    /// </summary>
    public class iFWindowTop : UserControl
    {
        public TextBlock title = new TextBlock();

        private bool closeDef;

        /// <summary>
        /// Raised when × is clicked, before the window closes.
        /// </summary>
        public event System.Action closeEvent;

        public iFWindowTop()
        {
            title.Margin = new Thickness(8, 4, 8, 4);
            title.VerticalAlignment = VerticalAlignment.Center;
            Button close = new Button { Content = "×", Width = 30, Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
            close.Click += Close_Click;
            DockPanel.SetDock(close, Dock.Right);
            DockPanel panel = new DockPanel { Background = Brushes.Transparent };
            panel.Children.Add(close);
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
            if (w == null)
                return;
            closeEvent?.Invoke();
            if (closeDef)
                w.DialogResult = false;
            else
                w.Close();
        }

        private void Panel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window w = Window.GetWindow(this);
            if (w != null && e.ButtonState == MouseButtonState.Pressed)
                w.DragMove();
        }
    }
}
