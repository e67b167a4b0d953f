/*
 * Dialog that keeps a URL and opens it when its hyperlink is clicked. Two buttons close it, and
 * only one sets a dialog result.
 */
using System.Windows;
using System.Windows.Navigation;

namespace garneLix._selviza
{
    /// <summary>
    /// OneWPackOver.xaml 的交互逻辑
    /// </summary>
    public partial class OneWPackOver : Window
    {
        private string url;
        public OneWPackOver(string url)
        {
            InitializeComponent();
            this.url = url;
        }

        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog and makes that call return
        /// false.
        /// </summary>
        private void closeButton_Click(object sender, RoutedEventArgs e) { this.DialogResult = false; }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The hyperlink's own target is ignored, and the URL given to the constructor is
            // opened instead.
            GarneLix.Root.RF.openUrl(url);
        }

        private void b2_Click(object sender, RoutedEventArgs e)
        {
            // Closing this way sets no DialogResult.
            this.Close();
        }
    }
}
