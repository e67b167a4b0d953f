/*
 * Edits the event with code 609, whose only arg is the key of an interface to open. Window_Loaded
 * lists the project interfaces from RV.UIs under their plain id, then each mod's interfaces under
 * the mod key, an underscore and the id. add() builds every combo box item and selects the one
 * whose key equals args[0]. OK stores the selected key, or keeps the old arg when nothing is
 * selected. Cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._6
{
    /// <summary>
    /// 打开自定义界面（事件 609）：工程的界面（RV.UIs，Font.bin）与 MOD 带来的界面
    /// </summary>
    public partial class TESelfUI : WToolsBase
    {
        /// <summary>
        /// 事件 609：args[0] = 界面 id；MOD 的界面为 "MOD key_id"。取消后为 null。
        /// </summary>
        public DEvent data;
        public TESelfUI(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 609;
                this.data.args = new string[] { "" };
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < RV.UIs.uis.Count; i++)
            {
                add(RV.UIs.uis[i].id + "", RV.UIs.uis[i].id + ": " + RV.UIs.uis[i].name);
            }
            for (int i = 0; i < RV.Mods.mods.Count; i++)
            {
                for (int j = 0; j < RV.Mods.mods[i].uis.uis.Count; j++)
                {
                    // Example: a mod with key "abc" and interface id 3 gives the key "abc_3",
                    // which differs from the project key "3"; the label adds the mod project's
                    // name in brackets.
                    add(RV.Mods.mods[i].key + "_" + RV.Mods.mods[i].uis.uis[j].id, RV.Mods.mods[i].uis.uis[j].name + " [" + RV.Mods.mods[i].project.name + "]");
                }
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            if (comb.SelectedItem != null)
            {
                data.args[0] = (comb.SelectedItem as ComboBoxItem).Tag as string;
            }
            DialogResult = true;
        }

        void add(string id, string name)
        {
            ComboBoxItem item = new ComboBoxItem() { Content = name, Tag = id };
            comb.Items.Add(item);
            // Selection uses string equality, so a stored key found in neither list leaves nothing
            // selected.
            item.IsSelected = id == data.args[0];
        }
    }
}
