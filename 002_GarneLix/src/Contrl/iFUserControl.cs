using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GarneLix.Root;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The account panel in the main window's user pop-up: the signed-in user's name and number.
    /// </summary>
    public class iFUserControl : UserControl
    {
        private TextBlock msg = new TextBlock { Margin = new Thickness(10), Foreground = Brushes.White };

        public iFUserControl()
        {
            Background = new SolidColorBrush(Color.FromRgb(0x19, 0x20, 0x2B));
            Content = msg;
        }

        /// <summary>
        /// Shows RV.TUser as it is now; without a signed-in user the panel is empty.
        /// </summary>
        public void updateMsg()
        {
            if (RV.TUser == null)
                msg.Text = "";
            else
                msg.Text = RV.TUser.username + "\nID: " + RV.TUser.uid;
        }
    }
}
