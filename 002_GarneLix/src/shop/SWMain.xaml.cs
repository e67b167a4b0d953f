/*
 * Shop window. On load it fetches the shop index on a background worker, then builds the category
 * tree and merges the listed items into RV.ShopItems. Each tree node's Tag holds its position as
 * type, first sort and second sort. Selecting a node lists the items whose type and sort numbers
 * equal those positions. Double-clicking an item swaps the list for an SWDetails view, and reLast
 * swaps back.
 */
using GarneLix.Data;
using GarneLix.Root;
using garneLix.shop.data;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace garneLix.shop
{
    /// <summary>
    /// 集市：ShopIndex 给出分类树与物品，按分类列出，双击打开详情（SWDetails）
    /// </summary>
    public partial class SWMain : Window
    {
        public SWMain()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            updateFB();
            BackgroundWorker getData = new BackgroundWorker();
            // The request runs off the UI thread. RunWorkerCompleted is raised back on the UI
            // thread, so the handler can update controls.
            getData.DoWork += (s, a) => a.Result = RN.ShopIndex();
            getData.RunWorkerCompleted += GetData_RunWorkerCompleted;
            getData.RunWorkerAsync();
        }

        private void GetData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Error is checked first because reading Result after a failed worker throws.
            DJo reply = e.Error == null ? e.Result as DJo : null;
            // 旧接口 1 为成功，1001 的接口 0 为成功
            if (reply == null || (reply.code != 1 && reply.code != 0) || reply.json == null)
            {
                load.Text = RF.T("加载失败...");
                return;
            }
            load.Visibility = Visibility.Collapsed;
            SWIndex.trees.Clear();
            // A reply without trees or list is treated as empty instead of failing.
            foreach (JToken j in reply.json["trees"] ?? new JArray())
            {
                SWIndex.trees.Add(new SWIndex.STree(j));
            }
            foreach (JObject j in (reply.json["list"] ?? new JArray()).OfType<JObject>())
            {
                SDItem item = new SDItem(j);
                // An id already in RV.ShopItems keeps its existing object, so an item completed
                // earlier is not replaced by the summary.
                if (!RV.ShopItems.ContainsKey(item.id))
                {
                    RV.ShopItems[item.id] = item;
                }
            }
            sorts.Items.Clear();
            for (int t = 0; t < SWIndex.trees.Count; t++)
            {
                sorts.Items.Add(TreeNode(SWIndex.trees[t], new int[] { t }));
            }
            showItems(new int[0]);
        }

        /// <summary>
        /// Tag 是节点的位置：类型、一级、二级分类
        /// </summary>
        private TreeViewItem TreeNode(SWIndex.STree tree, int[] at)
        {
            TreeViewItem node = new TreeViewItem() { Header = tree.path, Tag = at };
            // Recursion stops at depth three. A root has [t], its children have [t,i], and its
            // grandchildren have [t,i,j] with no nodes below them.
            for (int i = 0; i < tree.children.Count && at.Length < 3; i++)
            {
                node.Items.Add(TreeNode(tree.children[i], at.Concat(new int[] { i }).ToArray()));
            }
            return node;
        }

        private void showItems(int[] at)
        {
            items.Items.Clear();
            foreach (SDItem item in RV.ShopItems.Values.OrderBy(i => i.id))
            {
                int[] of = { item.type, item.sort1, item.sort2 };
                // An item matches when every given position equals the item's field. For example,
                // [] lists all items, and [2,1] lists type 2 with sort1 1 and any sort2.
                if (at.Where((v, i) => of[i] != v).Count() == 0)
                {
                    items.Items.Add(item);
                }
            }
        }

        private void Sorts_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (sorts.SelectedItem is TreeViewItem node)
            {
                showItems((int[])node.Tag);
            }
        }

        private void Items_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (items.SelectedItem is SDItem item)
            {
                // A new details view is created on every double-click, and reLast drops it.
                details.Content = new SWDetails(item, this);
                listG.Visibility = Visibility.Collapsed;
                details.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 从详情回到列表
        /// </summary>
        public void reLast()
        {
            details.Content = null;
            details.Visibility = Visibility.Collapsed;
            listG.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示账户余额
        /// </summary>
        public void updateFB()
        {
            fb.Text = RV.TUser.username + "  " + RV.TUser.fb + " " + RF.T("币");
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Stops any preview still playing when the shop closes.
            RV.WPlayer?.Stop();
        }
    }
}
