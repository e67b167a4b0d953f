/*
 * Window for building a new mod package from the open project, or editing an existing one. The
 * constructor fills the controls from a new DModProject or from one read from a mod file. OK
 * rebuilds the project's scripts, triggers and UI from the controls and writes a DModOut to the
 * path. Triggers are edited as text, one per line, in the same format the constructor produces and
 * OK parses.
 */
using GarneLix.Root;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace garneLix.mod
{
    /// <summary>
    /// 制作模组：把工程的脚本、初始化脚本和指令做成 MOD 包（DModOut）。
    /// path 为 null 时新建，写到工程的 mod 目录（模组管理从那里添加）；否则编辑并写回该 MOD 文件。
    /// </summary>
    public partial class MWMake : Window
    {
        DModProject project;
        string path;
        public MWMake(string path)
        {
            InitializeComponent();
            this.path = path;
            // A new project belongs to the open project and gets its key from getAutoKey. An
            // existing mod keeps its own key.
            if (path == null)
            {
                project = new DModProject();
                project.projectKey = RV.NowProject.key;
                project.key = project.getAutoKey();
            }
            else
            {
                DModOut mod = new DModOut(path);
                project = mod.project;
                project.overrideUI = mod.overrideUI;
            }
            modName.Text = project.name;
            modVer.Text = project.ver;
            modMsg.Text = project.msg;
            initJs.Text = project.js.initJs;
            // Adds one checkbox per project script, checked when the saved js list holds that
            // script's index. OK relies on the checkbox order matching RV.NowScript.list.
            for (int i = 0; i < RV.NowScript.list.Count; i++)
            {
                scripts.Items.Add(new CheckBox() { Content = RV.NowScript.list[i].name, IsChecked = project.js.js.Any(j => j.index == i) });
            }
            // Each trigger becomes 'key|name|text|colors|arg types', with the colors and the arg
            // types joined by commas.
            triggers.Text = string.Join("\n", project.triggers.Select(t => t.key + "|" + t.name + "|" + t.text + "|" + string.Join(",", t.color) + "|" + string.Join(",", t.args.Select(a => a.type))));
            withUI.IsChecked = project.uis.ui.uis.Count > 0;
            overrideUI.IsChecked = project.overrideUI;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            project.name = modName.Text;
            project.ver = modVer.Text;
            project.msg = modMsg.Text;
            project.js = new DModJs();
            project.js.initJs = initJs.Text;
            for (int i = 0; i < scripts.Items.Count; i++)
            {
                if ((scripts.Items[i] as CheckBox).IsChecked == true)
                {
                    project.js.js.Add(new DModDllItem() { Name = RV.NowScript.list[i].name, index = i, IsCheck = true });
                }
            }
            List<DModTrigger> list = new List<DModTrigger>();
            // Lines with fewer than five fields or an empty key are skipped. A '\r' left by
            // Windows line ends is trimmed first.
            foreach (string line in triggers.Text.Split('\n'))
            {
                string[] parts = line.Trim('\r').Split('|');
                if (parts.Length < 5 || parts[0] == "")
                {
                    continue;
                }
                DModTrigger t = new DModTrigger() { key = parts[0], name = parts[1], text = parts[2] };
                int n;
                // Color parts that don't parse become 0, and the list is padded or cut to three
                // entries. For example, '255,x' gives [255,0,0] and '1,2,3,4' gives [1,2,3].
                t.color = parts[3].Split(',').Select(c => int.TryParse(c, out n) ? n : 0).Concat(new int[3]).Take(3).ToList();
                // Argument types that don't parse are dropped instead of zeroed, so '1,a,3' gives
                // types 1 and 3.
                t.args = parts[4].Split(',').Where(c => int.TryParse(c, out n)).Select(c => new DModTrigger.DModTriggerArg() { type = int.Parse(c) }).ToList();
                list.Add(t);
            }
            project.triggers = list;
            project.uis = new DModUI();
            // When the box is unchecked or there is no RV.UIs, the mod carries an empty DModUI.
            if (withUI.IsChecked == true && RV.UIs != null)
            {
                project.uis.ui = RV.UIs;
            }
            project.overrideUI = overrideUI.IsChecked == true;
            // A new mod gets a file named after the name text in the workspace mod folder. Once
            // set, the field keeps that path if the write fails and OK is pressed again.
            if (path == null)
            {
                path = RV.WorkPath + "mod\\" + project.name + RM.modEX;
            }
            project.savePath = path;
            // A non-null result is a message to show. The window then stays open so the input can
            // be corrected.
            string miss = new DModOut(project).write(path);
            if (miss != null)
            {
                MessageBox.Show(this, miss, RF.T("提示"));
                return;
            }
            DialogResult = true;
        }
    }
}
