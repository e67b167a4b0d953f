/*
 * This is a generic single-number dialog. The caller supplies the title, prompt, range, event code
 * and default, and the event holds the number as args[0]. A new event gets the given code and
 * default, while an existing one is edited through data.copy(). OK stores the clamped number, and
 * cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.window;
using System;
using System.Windows;

namespace GarneLix.Trigger._4
{
    /// <summary>
    /// TENum.xaml 的交互逻辑：一个数值的命令（跳跃次数、重力、跳跃初速），code 由调用方给出
    /// </summary>
    public partial class TENum : WToolsBase
    {
        public DEvent data;
        int min;
        int max;
        public TENum(string title, string msg, int min, int max, int code, int def, DEvent data)
        {
            InitializeComponent();
            Title = title;
            // The range is appended to the prompt, e.g. min 1 and max 5 give "msg (1 - 5)".
            this.msg.Text = msg + " (" + min + " - " + max + ")";
            this.min = min;
            this.max = max;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = (short)code;
                //0-数值
                this.data.args = new string[] { def + "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The stored value is loaded without clamping; the range is applied only on OK.
            num.Value = int.Parse(data.args[0]);
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        /// <summary>
        /// Example: with min 0 and max 10, a box value of 12 becomes "10" and -3 becomes "0"; 4
        /// passes through both Math calls unchanged.
        /// </summary>
        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The value is kept within the bounds the caller gave.
            data.args[0] = Math.Max(min, Math.Min(max, (int)num.Value)) + "";
            DialogResult = true;
        }
    }
}
