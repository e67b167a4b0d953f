/*
 * Edits a fade event whose code the caller passes in, with one decimal arg for the fade time. At
 * load, one label and one iFNumberBox are built per entry in names, and the boxes are kept in
 * boxes so OK can write box i back to args[i]. Values are parsed and written with the invariant
 * culture. The dialog starts from defaults or data.copy(), and cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using GarneLix.Contrl;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._5
{
    /// <summary>
    /// BGM / BGS 淡出（事件 504 / 505，由调用者给出）
    /// </summary>
    public partial class TEMusicFade : WToolsBase
    {
        /// <summary>
        /// 事件 504 / 505：args[0] = 淡出时间（秒）。取消后为 null。
        /// </summary>
        public DEvent data;
        /// <summary>
        /// Its length sets how many boxes are built and how many leading args are read and written.
        /// </summary>
        static string[] names = { "淡出时间(秒)" };
        List<iFNumberBox> boxes = new List<iFNumberBox>();
        public TEMusicFade(int code, DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = (short)code;
                this.data.args = new string[] { "1" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < names.Length; i++)
            {
                iFNumberBox b = new iFNumberBox();
                b.Margin = new Thickness(0, 2, 0, 6);
                // The invariant culture keeps "1.5" meaning one and a half under any machine
                // locale. args must have at least names.Length entries, or indexing throws.
                b.Value = decimal.Parse(data.args[i], CultureInfo.InvariantCulture);
                pl.Children.Add(new TextBlock() { Text = RF.T(names[i]) });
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
            for (int i = 0; i < boxes.Count; i++)
            {
                // Writing with the same culture gives text that the load step parses back, e.g.
                // 2.5 is stored as "2.5".
                data.args[i] = boxes[i].Value.ToString(CultureInfo.InvariantCulture);
            }
            DialogResult = true;
        }
    }
}
