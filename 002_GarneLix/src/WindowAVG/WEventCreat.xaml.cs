/*
 * On OK, builds a new type-0 DRegion from the name and text boxes; cancel closes with false and
 * leaves RData null.
 */
using System.Windows;
using GarneLix.Data;
using GarneLix.window;
using garneLix.DataAvg;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// 新建一个对话区块：OK 后 RData 是一个 type 0 的区块，装着一句台词（事件 110：角色名、台词），
    /// 两项都空时是空区块。调用方把它放进剧情
    /// </summary>
    public partial class WEventCreat : WToolsBase
    {
        public DRegion RData;

        public WEventCreat()
        {
            InitializeComponent();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RData = new DRegion(null, false);
            RData.type = 0;
            // Only exact emptiness counts, so a single space in either box still adds the event.
            if (name.Text != "" || text.Text != "")
            {
                DEvent ev = new DEvent(null, false);
                ev.code = 110;
                // The form fills the first two of fifteen args; the other thirteen are fixed.
                ev.args = new string[] { name.Text, text.Text, "0", "0", "0", "0", "0_0", "0_0", "", "600", "600", "0", "0", "0", "0" };
                RData.events.Add(ev);
            }
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
