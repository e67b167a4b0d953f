/*
 * Edits a wait event (code 201) whose only arg is a frame count, with a default of 60; Cancel
 * leaves data null.
 */
using GarneLix.Data;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// 等待（事件 201）：args[0] 帧数
    /// </summary>
    public partial class TLWait : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLWait(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 201;
                this.data.args = new string[] { "60" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int v;
            // If args[0] is not an integer, TryParse leaves v at 0 and the box shows 0 instead of
            // throwing.
            int.TryParse(data.args[0], out v);
            num.Value = v;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // The whole args array is replaced, so any extra entries in a loaded event are
            // dropped.
            data.args = new string[] { (int)num.Value + "" };
            DialogResult = true;
        }
    }
}
