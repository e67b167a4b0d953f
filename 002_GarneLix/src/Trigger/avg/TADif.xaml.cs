/*
 * Edits a code-103 choice event as a multi-line text box with one option per line. okBtn_Click
 * drops blank lines, stores the options as args, and rebuilds events with one code-1031 branch per
 * option, matching old branches to options by position.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;

namespace GarneLix.Trigger.avg
{
    /// <summary>
    /// AVG 的显示选项（事件 103）：args 为各选项文字；events 为每个选项一个分支（事件 1031，args[0] 选项文字）。
    /// 打开时的选项取自 events（TListE 把已有分支放在这里），没有分支时取自 args；已有分支保留其下的事件
    /// </summary>
    public partial class TADif : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TADif(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 103;
                this.data.args = new string[] { RF.T("是"), RF.T("否") };
                this.data.events = new List<DEvent>();
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (data.events != null && data.events.Count > 0)
            {
                for (int i = 0; i < data.events.Count; i++)
                {
                    // Each line comes from a branch's args[0], so a branch with no args throws
                    // here.
                    lines.Text += (i > 0 ? "\n" : "") + data.events[i].args[0];
                }
            }
            else
            {
                lines.Text = string.Join("\n", data.args);
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> opts = new List<string>();
            // Splitting on '\n' leaves a trailing '\r' from Windows line ends, which is removed
            // below; leading spaces on kept lines stay.
            foreach (string s in lines.Text.Split('\n'))
            {
                // A whitespace-only line, including a lone '\r', is skipped.
                if (s.Trim().Length > 0)
                {
                    opts.Add(s.TrimEnd('\r'));
                }
            }
            if (opts.Count == 0)
            {
                RF.ShowTalks(RF.T("请至少选择一个有效的数值(字符串)"));
                return;
            }
            List<DEvent> old = data.events;
            data.args = opts.ToArray();
            data.events = new List<DEvent>();
            // With old branches A, B, C and options {X, Y}, X keeps A's events, Y keeps B's, and C
            // is dropped along with its events.
            for (int i = 0; i < opts.Count; i++)
            {
                DEvent b = old != null && i < old.Count ? old[i] : new DEvent(data) { code = 1031, events = new List<DEvent>() };
                b.args = new string[] { opts[i] };
                // This is set for reused branches too, since they now hang under the rebuilt list.
                b.parent = data;
                data.events.Add(b);
            }
            DialogResult = true;
        }
    }
}
