/*
 * Edits a message box event. The first field is the text, and each non-blank line of the second
 * field is one button label. On OK, args becomes the text followed by the labels, and events is
 * rebuilt with one 1031 branch per button. Old branches are reused by position so their child
 * events survive; extra old branches are dropped and missing ones are created empty. Cancel sets
 * data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// 显示对话框（事件 105）：args[0] 文本，其后各按钮文字；events 为每个按钮一个分支（事件 1031，args[0] 按钮文字），
    /// 已有分支保留其下的事件
    /// </summary>
    public partial class TMBox : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMBox(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 105;
                this.data.args = new string[] { "", RF.T("确认") };
                this.data.events = new List<DEvent>();
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            main.Text = data.args.Length > 0 ? data.args[0] : "";
            for (int i = 1; i < data.args.Length; i++)
            {
                // Labels are joined with a newline between them, none before the first.
                lines.Text += (i > 1 ? "\n" : "") + data.args[i];
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> args = new List<string>() { main.Text };
            foreach (string s in lines.Text.Split('\n'))
            {
                if (s.Trim().Length > 0)
                {
                    args.Add(s.TrimEnd('\r'));
                }
            }
            List<DEvent> old = data.events;
            data.args = args.ToArray();
            data.events = new List<DEvent>();
            for (int i = 1; i < args.Count; i++)
            {
                // Reuse is by position. With old branches A and B and new labels B, C, D, the
                // branch holding A's events is relabelled B, B's becomes C, and D gets a new empty
                // branch.
                DEvent b = old != null && i - 1 < old.Count ? old[i - 1] : new DEvent(data) { code = 1031, events = new List<DEvent>() };
                b.args = new string[] { args[i] };
                b.parent = data;
                data.events.Add(b);
            }
            DialogResult = true;
        }
    }
}
