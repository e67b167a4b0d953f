/*
 * Notice for an inactive account that offers the activation dialog.
 */
using GarneLix.Root;
using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// 账户未激活的提示：可转到激活码窗口（WBuyCode）
    /// </summary>
    public partial class WBuyTips : WToolsBase
    {
        public WBuyTips()
        {
            InitializeComponent();
            msg.Text = RF.T("noActri_run");
        }

        private void codeBtn_Click(object sender, RoutedEventArgs e)
        {
            WBuyCode wb = new WBuyCode();
            wb.Owner = this;
            // Only a successful activation refreshes the main window's user, if a main window
            // exists, and closes this notice with true. Cancelling the activation leaves the
            // notice open.
            if (wb.ShowDialog() == true)
            {
                RV.MainWindow?.updateUser();
                DialogResult = true;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
