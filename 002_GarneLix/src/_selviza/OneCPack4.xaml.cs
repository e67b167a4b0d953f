/*
 * Edits whether the pack updates and its update description, and shows three
 * content/chapter/commodity flags taken from the window. Loading copies `data.isUpdate` and
 * `updateDesc` into `r1` and `msg`, and checks `c1`–`c3` where the window's matching status is 0.
 * `doPage` writes `r1` and the text back, saves, and returns false. The `c1`–`c3` handlers only
 * show a warning; this class does not store their checked state.
 */
using GarneLix.Root;
using System.Windows;
using System.Windows.Controls;

namespace garneLix._selviza
{
    /// <summary>
    /// OneCPack4.xaml 的交互逻辑
    /// </summary>
    public partial class OneCPack4 : UserControl
    {
        private OneWPackMain win;
        private OneDPack data;

        public OneCPack4(OneWPackMain main, OneDPack data)
        {
            InitializeComponent();

            win = main;
            this.data = data;
        }

        public bool doPage()
        {
            // Stored as 2 when `r1` is checked, and as 1 when it is unchecked or indeterminate.
            this.data.isUpdate = r1.IsChecked == true ? 2 : 1;
            this.data.updateDesc = msg.Text;
            this.data.save();
            return false;
        }

        private void msg_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Caps the text at 500 characters. Pasting 520 keeps the first 500 and moves the caret
            // to the end. Setting `Text` raises this handler again, which then finds 500 and only
            // updates the counter.
            if (this.msg.Text.Length > 500)
            {
                this.msg.Text = this.msg.Text.Substring(0, 500);
                this.msg.SelectionStart = this.msg.Text.Length;
            }
            this.sl1.Text = this.msg.Text.Length + " / 500";
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.r1.IsChecked = this.data.isUpdate == 2;
            this.msg.Text = this.data.updateDesc;

            this.c1.IsChecked = win.contentUpdateStatus == 0;
            this.c2.IsChecked = win.chapterUpdateStatus == 0;
            this.c3.IsChecked = win.commodityUpdateStatus == 0;
        }

        //点击了文案框
        private void c1_Click(object sender, RoutedEventArgs e)
        {
            // Warns only when checking the box while its status is 1.
            if (this.c1.IsChecked == true && win.contentUpdateStatus == 1)
            {
                RF.ShowTips("你选择不更新后，该内容将无法再次更新。");
            }
        }
        private void c2_Click(object sender, RoutedEventArgs e)
        {
            if (this.c2.IsChecked == true && win.chapterUpdateStatus == 1)
            {
                RF.ShowTips("你选择不更新后，该内容将无法再次更新。");
            }
        }
        private void c3_Click(object sender, RoutedEventArgs e)
        {
            if (this.c3.IsChecked == true && win.commodityUpdateStatus == 1)
            {
                RF.ShowTips("你选择不更新后，该内容将无法再次更新。");
            }
        }
    }
}
