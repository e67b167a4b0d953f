/*
 * Shows four caller-supplied strings in a two-column Item/Data grid built when the window loads.
 * Each entry is split on '|'. The first part goes to Item and the second to Data, and any further
 * parts are dropped. Entries without '|' get an empty Data cell. Line breaks in d3 are replaced
 * with "<br>" before display.
 */
using System.Data;
using System.Windows.Controls;
using GarneLix.window;
using garneLix.DataAvg;
using garneLix.Game;
using Microsoft.Win32;
namespace garneLix.WindowAVG
{
    /// <summary>
    /// WTextInT.xaml 的交互逻辑
    /// </summary>
    public partial class WTextInT : WToolsBase
    {
        /// <summary>
        /// Kept from the constructor and read only in WToolsBase_Loaded.
        /// </summary>
        private string d1, d2, d3, d4;
        public WTextInT(string dif1, string dif2, string dif3, string dif4)
        {
            InitializeComponent();
            d1 = dif1;
            d2 = dif2;
            d3 = dif3;
            d4 = dif4;
        }

        private void WToolsBase_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //构造表结构
            DataTable data = new DataTable();
            DataColumn col0 = new DataColumn("Item");
            data.Columns.Add(col0);

            DataColumn col1 = new DataColumn("Data");
            data.Columns.Add(col1);

            string[] dd = new string[]{
                "属性|值",
                "难度等级|",
                d1+"活动模式|"+d2+"|带扣除相关属性",
                d3.Replace("\n","<br>"),
                "成就|",
                d3.Replace("\n","<br>"),
                "打开一次应用程序|",
                d4
            };

            for (int i = 0; i < dd.Length; i++)
            {
                // For example, with d1 "A" and d2 "B", the entry "A活动模式|B|带扣除相关属性" splits into
                // three parts. Item is "A活动模式" and Data is "B", and the third part is not shown. A
                // '|' inside d1, d2, d3 or d4 would shift the columns.
                string[] s = dd[i].Split('|');
                DataRow row = data.NewRow();
                row[0] = s[0];
                if (s.Length > 1)
                {
                    row[1] = s[1];
                }
                else
                {
                    // Entries made only of d3 or d4, with no '|', land entirely in Item.
                    row[1] = "";
                }
                data.Rows.Add(row);
            }



            // 设置该数据表为DataGrid的数据源
            table.ItemsSource = data.DefaultView;
        }
    }
}
