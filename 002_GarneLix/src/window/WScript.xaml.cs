/*
 * Script editor that works on a copy of RV.NowScript; only OK puts the copy back and marks the
 * project unsaved. The selected item is edited through nameBox and code, whose change handlers
 * write straight into it. Each code change is also mirrored into a separate TextDocument. There,
 * brace foldings are computed and listed by line range, and choosing one selects that block and
 * scrolls to it.
 */
using System.Windows;
using System.Windows.Controls;
using GarneLix.Data;
using GarneLix.Root;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;

namespace GarneLix.window
{
    /// <summary>
    /// 脚本编辑：工程的脚本（RV.NowScript，测试运行前由 RF.GroupScript 写出）。
    /// 在副本上编辑，确定后交回 RV.NowScript，随工程保存。右侧列出代码的折叠块（大括号），点击选中该块。
    /// </summary>
    public partial class WScript : WToolsBase
    {
        DScript script;
        TextDocument document = new TextDocument();
        FoldingManager foldingManager;
        BraceFoldingStrategy foldingStrategy = new BraceFoldingStrategy();

        public WScript()
        {
            InitializeComponent();
            script = RP.Copy(RV.NowScript);
            // The folding manager is bound to the private document, not to the code box, and
            // serves only to compute foldings.
            foldingManager = new FoldingManager(document);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = RF.T("脚本");
            updateList(0);
        }

        private void updateList(int index)
        {
            list.Items.Clear();
            foreach (DScript.DScriptItem item in script.list)
            {
                list.Items.Add(new ListBoxItem { Content = item.name, Tag = item });
            }
            // This clamps to the last item after a delete at the end. For example, deleting item 3
            // of 3 asks for index 2 with two items left and gets 1; with no items it yields -1.
            list.SelectedIndex = index < list.Items.Count ? index : list.Items.Count - 1;
            code.IsEnabled = nameBox.IsEnabled = list.SelectedIndex >= 0;
            // Both boxes are cleared when the list is empty; their handlers then see now as null
            // and write nothing back.
            if (list.SelectedIndex < 0) nameBox.Text = code.Text = "";
        }

        DScript.DScriptItem now
        {
            get { return list.SelectedItem == null ? null : (list.SelectedItem as ListBoxItem).Tag as DScript.DScriptItem; }
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (now == null) return;
            nameBox.Text = now.name;
            code.Text = now.script ?? "";
        }

        private void nameBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now == null) return;
            now.name = nameBox.Text;
            (list.SelectedItem as ListBoxItem).Content = now.name;
        }

        private void code_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (now != null) now.script = code.Text;
            document.Text = code.Text;
            foldingStrategy.UpdateFoldings(foldingManager, document);
            folds.Items.Clear();
            foreach (NewFolding f in foldingManager.AllFoldings)
            {
                // Lines are shown counting from 1; EndOffset - 1 is the block's last character, so
                // the end line is the one that holds it.
                folds.Items.Add(new ListBoxItem { Content = RF.T("行") + " " + (line(f.StartOffset) + 1) + " - " + (line(f.EndOffset - 1) + 1), Tag = f });
            }
        }

        private void folds_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (folds.SelectedItem == null) return;
            NewFolding f = (folds.SelectedItem as ListBoxItem).Tag as NewFolding;
            code.Focus();
            code.Select(f.StartOffset, f.EndOffset - f.StartOffset);
            code.ScrollToLine(line(f.StartOffset));
        }

        // 位置所在的行（从 0 数起）
        private int line(int offset)
        {
            return code.Text.Substring(0, offset).Split('\n').Length - 1;
        }

        private void addBtn_Click(object sender, RoutedEventArgs e)
        {
            // The new name uses the count before adding, so a list of two gets "Script3"; names
            // can repeat after deletes.
            script.list.Add(new DScript.DScriptItem { name = "Script" + (script.list.Count + 1), script = "" });
            updateList(script.list.Count - 1);
        }

        private void delBtn_Click(object sender, RoutedEventArgs e)
        {
            if (now == null) return;
            int index = list.SelectedIndex;
            script.list.Remove(now);
            updateList(index);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            RV.NowScript = script;
            RV.isSave = false;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
