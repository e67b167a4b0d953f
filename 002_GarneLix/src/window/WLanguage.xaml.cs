/*
 * Language picker: the constructor preselects the second combo entry when the saved language is 2,
 * and OK parses the chosen item's string Tag into RV.TInfo.language.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 选择编辑器的语言（1 简体中文，2 繁体中文）。OK 把它写进 RV.TInfo.language，调用方保存并应用
    /// </summary>
    public partial class WLanguage : WToolsBase
    {
        public WLanguage()
        {
            InitializeComponent();
            // Any other saved value keeps the XAML default selection.
            if (RV.TInfo.language == 2) comb.SelectedIndex = 1;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RV.TInfo.language = int.Parse((comb.SelectedItem as ComboBoxItem).Tag as string);
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
