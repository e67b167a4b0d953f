/*
 * Edits a variable-assignment event (code 202) in a dialog. The constructor starts from a default
 * event or a copy of the given one. Window_Loaded reads args into the controls, and okBtn_Click
 * writes them back in the layout that matches the chosen variable's type. Picking a variable in v1
 * narrows v2 to variables of the same type, and Cancel leaves data null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;

namespace GarneLix.Trigger._2
{
    /// <summary>
    /// 变量操作（事件 202）：args[0] 变量编号，后面按变量类型（DEvent.ToString 的读法）：
    /// 数值 {id, "=", 常量} 或 {id, "false", 变量编号}；文本 {id, "0", "=", 常量} 或 {id, "0", "false", 变量编号}；
    /// 类型 2 {id, 值}
    /// </summary>
    public partial class TLValue : WToolsBase
    {
        public DEvent data;
        DMapBase map;
        public TLValue(DMapBase map, DEvent data = null)
        {
            InitializeComponent();
            this.map = map;
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 202;
                // The default is the numeric layout, with variable id 0 and constant 0.
                this.data.args = new string[] { "0", "=", "0" };
            }
            else
            {
                this.data = data.copy();
            }
            v1.onSelect += V1_onSelect;
        }

        // 换了变量后，右边的变量只列同类型的
        private void V1_onSelect(object obj)
        {
            // v2 is cleared so that a variable of the old type cannot stay selected as the source.
            v2.listType = (obj as DValue).type;
            v2.init(null);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DValue v = RF.FindValue(int.Parse(data.args[0]));
            v1.init(v);
            r1.IsChecked = true;
            if (v == null)
            {
                // If no variable is found, only v1 is set and r1 stays checked.
                return;
            }
            v2.listType = v.type;
            // Text variables (type 1) carry an extra "0" before the mode, so the mode sits at
            // index 2. For example, {"5","0","false","7"} gives modeIndex 2, selects r2 and loads
            // variable 7 into v2.
            int modeIndex = v.type == 1 ? 2 : 1;
            if (v.type == 2)
            {
                num.Text = data.args[1];
            }
            else if (data.args[modeIndex] == "false")
            {
                r2.IsChecked = true;
                v2.init(RF.FindValue(int.Parse(data.args[modeIndex + 1])));
            }
            else
            {
                num.Text = data.args[modeIndex + 1];
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DValue v = v1.tag as DValue;
            DValue source = v2.tag as DValue;
            if (v == null || (v.type != 2 && r2.IsChecked == true && source == null))
            {
                RF.ShowTalks(RF.T("你还没有选择变量"));
                return;
            }
            string mode = r2.IsChecked == true ? "false" : "=";
            string value = r2.IsChecked == true ? source.id + "" : num.Text;
            // For example, numeric variable 3 with constant "10" gives {"3","=","10"}, while a
            // text variable gives {"3","0","=","10"}. Type 2 ignores the mode and stores only
            // num.Text.
            if (v.type == 2)
            {
                data.args = new string[] { v.id + "", num.Text };
            }
            else if (v.type == 1)
            {
                data.args = new string[] { v.id + "", "0", mode, value };
            }
            else
            {
                data.args = new string[] { v.id + "", mode, value };
            }
            DialogResult = true;
        }
    }
}
