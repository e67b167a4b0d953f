/*
 * Edits a choice event in which each non-blank line of the text box is one option. OK refuses an
 * empty option list with a message and leaves the dialog open. Otherwise args becomes the options
 * and events gets one 1031 branch per option; the i-th old branch is reused for option i so its
 * child events stay, extras are dropped and missing ones are created empty. Cancel sets data to
 * null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;

namespace GarneLix.Trigger._1
{
    /// <summary>
    /// 显示选项（事件 103）：args 为各选项文字；events 为每个选项一个分支（事件 1031，args[0] 选项文字），
    /// 已有分支保留其下的事件
    /// </summary>
    public partial class TMDif : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TMDif(DMapBase map, DEvent data = null)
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
            lines.Text = string.Join("\n", data.args);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> opts = new List<string>();
            foreach (string s in lines.Text.Split('\n'))
            {
                if (s.Trim().Length > 0)
                {
                    // Blank lines are skipped, but kept lines lose only a trailing \r, so their
                    // surrounding spaces stay.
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
            for (int i = 0; i < opts.Count; i++)
            {
                DEvent b = old != null && i < old.Count ? old[i] : new DEvent(data) { code = 1031, events = new List<DEvent>() };
                b.args = new string[] { opts[i] };
                b.parent = data;
                data.events.Add(b);
            }
            DialogResult = true;
        }
    }
}
