/*
 * Story picker: lists every story of the current project as "id:name" and preselects the one whose
 * id matches the passed DMapSelect. On OK, data is replaced with a new DMapSelect for the chosen
 * id that keeps the incoming x and y.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 选择工程的一个剧情（RV.NowProject.storys）。OK 后 data 是所选剧情（坐标沿用传入的）
    /// </summary>
    public partial class WMapSelectAVG : WToolsBase
    {
        public DMapSelect data;

        public WMapSelectAVG(DMapSelect sel)
        {
            InitializeComponent();
            Title = RF.T("当前场景");
            data = sel;
            foreach (DStory s in RV.NowProject.storys)
            {
                ListBoxItem li = new ListBoxItem { Content = s.id + ":" + s.name, Tag = s.id };
                list.Items.Add(li);
                if (s.id == sel.id) li.IsSelected = true;
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            ListBoxItem li = list.SelectedItem as ListBoxItem;
            // With nothing selected, OK does nothing and the dialog stays open.
            if (li == null) return;
            data = new DMapSelect((int)li.Tag, data.x, data.y);
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
