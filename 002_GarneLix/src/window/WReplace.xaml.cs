/*
 * Replace dialog: the AVG main panel's RevokeSave runs first, then WFind.each visits every event.
 * Each non-null argument containing the key text has all its occurrences replaced. The count shown
 * is the number of arguments changed, not occurrences. The open map's event list is then reloaded
 * to show the new text.
 */
using System.Windows;
using GarneLix.Root;

namespace GarneLix.window
{
    /// <summary>
    /// 替换：把工程所有剧情的事件参数里的文字换掉（与 WFind 查找的是同样的事件）
    /// </summary>
    public partial class WReplace : WToolsBase
    {
        public WReplace()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("替换");
            key.Focus();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Contains is true for every string when the key is empty, so an empty key is refused.
            if (key.Text.Length == 0) return;
            int n = 0;
            dynamic plane = RV.MainWindow.mainPlaneAVG;
            plane.RevokeSave();
            WFind.each((s, r, ev) =>
            {
                for (int i = 0; ev.args != null && i < ev.args.Length; i++)
                {
                    if (ev.args[i] != null && ev.args[i].Contains(key.Text))
                    {
                        ev.args[i] = ev.args[i].Replace(key.Text, to.Text);
                        n++;
                    }
                }
            });
            if (plane.nowMap != null)
            {
                plane.eventList.init(plane.nowMap, false);
            }
            MessageBox.Show(this, n + " " + RF.T("个"), RF.T("提示"));
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
