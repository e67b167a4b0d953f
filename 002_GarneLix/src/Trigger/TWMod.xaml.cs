/*
 * Edits one MOD command event. It takes the MOD key, the command description and an existing event
 * or none, and Window_Loaded adds one labelled text box per command argument. OK rebuilds args
 * from scratch: the MOD key and command key joined by Φ come first, then each box's text. The arg
 * count therefore follows the command's current argument list. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.window;
using garneLix.mod;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace garneLix.Trigger
{
    /// <summary>
    /// 一个 MOD 指令的参数：指令文字里的每个 {n} 一个输入框
    /// </summary>
    public partial class TWMod : WToolsBase
    {
        /// <summary>
        /// -32286 事件：args[0] = MOD key Φ 指令 key，后面按指令参数的顺序每个参数一项。取消后为 null。
        /// </summary>
        public DEvent data;
        string modKey;
        DModTrigger trigger;
        List<TextBox> boxes = new List<TextBox>();
        public TWMod(string modKey, DModTrigger trigger, DEvent data)
        {
            InitializeComponent();
            this.modKey = modKey;
            this.trigger = trigger;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = (short)EventType.EvtMod;
                this.data.args = new string[] { modKey + "Φ" + trigger.key };
            }
            else
            {
                // A copy is edited, so the caller's event stays unchanged until it takes data
                // after OK.
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            name.Text = trigger.name;
            text.Text = trigger.text;
            for (int i = 0; i < trigger.args.Count; i++)
            {
                TextBox b = new TextBox();
                b.Margin = new Thickness(0, 4, 0, 4);
                // Boxes beyond the stored args start empty. For example, a stored event with two
                // args fills box 0 and leaves box 1 blank.
                b.Text = i + 1 < data.args.Length ? data.args[i + 1] : "";
                pl.Children.Add(new TextBlock() { Text = "{" + i + "}" });
                pl.Children.Add(b);
                boxes.Add(b);
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            string[] args = new string[boxes.Count + 1];
            args[0] = modKey + "Φ" + trigger.key;
            for (int i = 0; i < boxes.Count; i++)
            {
                args[i + 1] = boxes[i].Text;
            }
            data.args = args;
            DialogResult = true;
        }
    }
}
