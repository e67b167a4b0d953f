/*
 * Edits the event with code 601, whose args are a variable-length list of "kind|id" keys, one per
 * selected good. goods() builds those keys, with display names, from the items, arms and armors in
 * RV.NowSetting, and TEAddItem uses it too. Window_Loaded shows one checkbox per good, checked
 * when its key is already in args. OK rebuilds args from the checked boxes in list order, and
 * cancel sets data to null.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneLix.Trigger._5
{
    /// <summary>
    /// 商店（事件 601）：出售的物品、武器、军装
    /// </summary>
    public partial class TEShop : WToolsBase
    {
        /// <summary>
        /// 事件 601：每个商品一项 "种类|编号"（"=" 物品，"false" 武器，"&amp;" 军装）。取消后为 null。
        /// </summary>
        public DEvent data;
        public TEShop(DEvent data)
        {
            InitializeComponent();
            if (data == null)
            {
                this.data = new DEvent();
                this.data.code = 601;
                // An empty array means no goods are selected yet.
                this.data.args = new string[0];
            }
            else
            {
                this.data = data.copy();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A list copy of args allows a simple Contains check for each good.
            List<string> have = new List<string>(data.args);
            foreach (string[] g in goods())
            {
                list.Items.Add(new CheckBox() { Content = g[1], Tag = g[0], IsChecked = have.Contains(g[0]) });
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            data = null;
            DialogResult = false;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            List<string> args = new List<string>();
            // The new args follow goods() order, not the old order, and keys with no matching good
            // are dropped. Example: old args {"false|2", "=|1"} come back as {"=|1", "false|2"} if
            // both stay checked.
            foreach (CheckBox c in list.Items)
            {
                if (c.IsChecked == true)
                {
                    args.Add(c.Tag as string);
                }
            }
            data.args = args.ToArray();
            DialogResult = true;
        }

        /// <summary>
        /// 数据库的物品、武器、军装：{ "种类|编号", 名字 }，种类的写法同 DEvent 601 / 607
        /// </summary>
        public static List<string[]> goods()
        {
            // Items come first, then arms, then armors. The prefixes "=", "false" and "&" mark the
            // kind, so "=|3" and "false|3" are separate goods with the same id.
            List<string[]> l = new List<string[]>();
            foreach (DSetItem i in RV.NowSetting.items)
            {
                l.Add(new string[] { "=|" + i.id, RF.T("物品") + ": " + i.name });
            }
            foreach (DSetArms i in RV.NowSetting.arms)
            {
                l.Add(new string[] { "false|" + i.id, RF.T("武器") + ": " + i.name });
            }
            foreach (DSetArmor i in RV.NowSetting.armors)
            {
                l.Add(new string[] { "&|" + i.id, RF.T("军装") + ": " + i.name });
            }
            return l;
        }
    }
}
