/*
 * Shows the message passed to the constructor in the errorMessage text block.
 */
using System.Windows;

namespace garneLix.window
{
    /// <summary>
    /// 错误提示窗口：显示捕获到的异常信息
    /// </summary>
    public partial class WError : Window
    {
        public WError(string msg)
        {
            InitializeComponent();
            errorMessage.Text = msg;
        }
    }
}
