/*
 * On OK, parses the text box into list with one entry per non-blank line, then closes with a true
 * result.
 */
using System.Collections.Generic;
using System.Windows;
using GarneLix.window;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// 导入台词：每个非空行一句，“角色：台词”（全角或半角冒号，没有冒号时角色为空）。
    /// OK 后 list 每项是 { 角色, 台词 }
    /// </summary>
    public partial class WTextIN : WToolsBase
    {
        public List<string[]> list = new List<string[]>();

        public WTextIN()
        {
            InitializeComponent();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            foreach (string line in text.Text.Split('\n'))
            {
                // Trim also removes the '\r' left over from splitting on '\n'.
                string l = line.Trim();
                if (l == "") continue;
                // The first colon of either width splits the line, so "A:B:C" gives speaker "A"
                // and line "B:C"; a leading colon gives an empty speaker.
                int i = l.IndexOfAny(new char[] { '：', ':' });
                list.Add(i < 0 ? new string[] { "", l } : new string[] { l.Substring(0, i).Trim(), l.Substring(i + 1).Trim() });
            }
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
