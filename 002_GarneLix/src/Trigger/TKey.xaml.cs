/*
 * Records the last key pressed while the dialog is open. PreviewKeyDown stores its virtual key
 * code in code and shows the key name and number; OK and cancel only set DialogResult.
 */
using GarneLix.window;
using System.Windows;
using System.Windows.Input;

namespace GarneLix.Trigger
{
    /// <summary>
    /// 选按键：按下的键的虚拟键码（与播放器 IInput.isKeyDown 用的 Windows Forms Keys 值相同）放在 code
    /// </summary>
    public partial class TKey : WToolsBase
    {
        public int code = 0;

        public TKey()
        {
            InitializeComponent();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Alt combinations arrive as Key.System, so the real key is taken from SystemKey. For
            // example, Alt+F gives F, code 70.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            code = KeyInterop.VirtualKeyFromKey(key);
            keyText.Text = key + " (" + code + ")";
            e.Handled = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
