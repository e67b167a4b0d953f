/*
 * Dialog that sends the trimmed activation code. On reply code 1 it closes with true; otherwise it
 * shows the reply message and stays open for another try.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// 输入激活码：RN.CodeActivity 接受（code 1）时返回 true，调用方随后刷新用户
    /// </summary>
    public partial class WBuyCode : WToolsBase
    {
        public WBuyCode()
        {
            InitializeComponent();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DJo dJo = RN.CodeActivity(code.Text.Trim());
            if (dJo.code == 1)
            {
                DialogResult = true;
            }
            else
            {
                msg.Text = dJo.msg;
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
