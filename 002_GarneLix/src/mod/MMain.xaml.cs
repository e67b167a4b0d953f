/*
 * Window that lists the project's installed mods from RV.Mods and lets the user add a mod file or
 * delete the selected one. Each successful change is saved to the project's mod list file at once.
 * The list is then redrawn from RV.Mods, so the displayed rows stay in the same order as
 * RV.Mods.mods.
 */
using GarneLix.Root;
using Microsoft.Win32;
using System.Windows;

namespace garneLix.mod
{
    /// <summary>
    /// 模组管理：工程已安装的 MOD（RV.Mods），添加 MOD 文件、删除，保存到 data.mods
    /// </summary>
    public partial class MMain : Window
    {
        public MMain()
        {
            InitializeComponent();
            show();
        }

        void show()
        {
            list.Items.Clear();
            for (int i = 0; i < RV.Mods.mods.Count; i++)
            {
                list.Items.Add(RV.Mods.mods[i].project.name + "  " + RV.Mods.mods[i].project.ver);
            }
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = RF.T("mod") + "|*" + RM.modEX;
            ofd.InitialDirectory = RV.WorkPath + "mod";
            if (ofd.ShowDialog(this) != true)
            {
                return;
            }
            DModOut mod = new DModOut(ofd.FileName);
            // A mod whose project key is already installed is replaced only after the user
            // confirms. The old entry is taken out first, so the key appears only once.
            garneLix.Data.DMods.Mod old = RV.Mods.findMod(mod.project.key);
            if (old != null)
            {
                if (MessageBox.Show(this, RF.T("该MOD已添加过，再次添加将覆盖旧MOD，确定继续吗？"), RF.T("提示"), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    return;
                }
                RV.Mods.mods.Remove(old);
            }
            // Saving happens only when addMod reports success. A mod that overrides the UI also
            // causes RV.UIs to be saved.
            if (RV.Mods.addMod(mod, ofd.FileName, mod.overrideUI))
            {
                RV.Mods.save(RV.WorkPath + RV.ProMods);
                if (mod.overrideUI)
                {
                    RV.UIs.save();
                }
            }
            show();
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            if (list.SelectedIndex < 0)
            {
                return;
            }
            // The selected row index is used directly as the mods index. This holds because show
            // fills the list in RV.Mods order.
            RV.Mods.mods.RemoveAt(list.SelectedIndex);
            RV.Mods.save(RV.WorkPath + RV.ProMods);
            show();
        }

        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
