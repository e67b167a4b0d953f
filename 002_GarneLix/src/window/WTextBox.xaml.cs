/*
 * Offers items in the text control's list and starts it at def. OK copies the control's text into
 * RText and sets DialogResult to true, and Cancel sets it to false, so RText stays null unless OK
 * was pressed.
 */
using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// 输入一行文字（可从 items 中选），初始为 def。OK 后 RText 是输入的文字
    /// </summary>
    public partial class WTextBox : WToolsBase
    {
        public string RText;

        public WTextBox(string title, string msg, string[] items, string def)
        {
            InitializeComponent();
            Title = title;
            this.msg.Text = msg;
            foreach (string s in items) text.Items.Add(s);
            text.Text = def;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RText = text.Text;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
