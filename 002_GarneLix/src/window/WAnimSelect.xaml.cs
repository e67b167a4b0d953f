/*
 * Dialog listing the project's animations with the current one preselected. OK returns the chosen
 * id in SelectId. Delete and Cancel both close with false, so callers tell them apart only by
 * isDel.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 选择工程的一个动画（RV.NowSettingAVG.setAnim，资源面板列出的那些）。SelectId 是所选动画的编号；
    /// hasOld 时可以删除原来的选择（isDel，DialogResult false）
    /// </summary>
    public partial class WAnimSelect : WToolsBase
    {
        public short SelectId;
        public bool isDel = false;

        public WAnimSelect(short id, bool hasOld)
        {
            InitializeComponent();
            Title = RF.T("动画");
            delBtn.IsEnabled = hasOld;
            foreach (DResAnimBase a in RV.NowSettingAVG.setAnim)
            {
                // Shows the id as three digits, so id 7 named walk reads '007:walk'. Tag keeps the
                // id for OK.
                ListBoxItem li = new ListBoxItem { Content = a.id.ToString("000") + ":" + a.name, Tag = a.id };
                list.Items.Add(li);
                if (a.id == id) li.IsSelected = true;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            // Without a selection, OK does nothing and the dialog stays open.
            if (li == null) return;
            SelectId = (short)li.Tag;
            DialogResult = true;
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            isDel = true;
            DialogResult = false;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
