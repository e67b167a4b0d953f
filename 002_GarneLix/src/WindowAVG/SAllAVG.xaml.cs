/*
 * Binds the project-wide settings page to the editor window's settings data and to the open
 * project: name, resolution, game type, the three UI selections, the system sounds, the title
 * music, the canvas options and the work font. init must run first, since it stores the window and
 * data that every handler reads. While init fills the controls, isInit makes the change handlers
 * return so that filling does not write back or raise edits. After that, each control handler
 * writes its value into the data and calls win.edit().
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneLix;
using GarneLix.Root;
using GarneLix.Data;

namespace garneLix.WindowAVG
{
    /// <summary>
    /// SAllAVG.xaml 的交互逻辑
    /// </summary>
    public partial class SAllAVG : UserControl
    {
        WSettingAVG win;
        /// <summary>
        /// Settings object shared with win.ESet, so writes here change the window's data directly.
        /// </summary>
        DataAvg.DSetAll data;
        /// <summary>
        /// True only while init selects the UI combo boxes, so their SelectionChanged handlers
        /// ignore the change.
        /// </summary>
        bool isInit = false;

        public SAllAVG() :base()
        {
            InitializeComponent();
            // In selviza mode the render group (canvas zoom and window option) is hidden and the
            // game-UI group gets a different header.
            if(RV.Is1001)
            {
                Rendering.Visibility = Visibility.Collapsed;
                menu_g.Header = "游戏界面与流程";
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void init(WSettingAVG win)
        {
            this.win = win;
            data = win.ESet.setAll;
            win.initUI(title_ui);
            win.initUI(msgif_ui);
            win.initUI(menu_ui);
            isInit = true;
            gName.Text = RV.NowProject.name;
            gPX.Text = RV.NowProject.gameWidth + " X " + RV.NowProject.gameHeight;
            //兼容开始
            if(RV.NowProject.gameType == 0)
            {
                gType.Text = "未知";
            }
            else if (RV.NowProject.gameType == 1)
            {
                gType.Text = "单机";
            }
            else if (RV.NowProject.gameType == 2)
            {
                gType.Text = "STEAM";
            }
            //兼容结束
            win.initMusic(s1, data.enterSound);
            win.initMusic(s2, data.cancelSound);
            win.initMusic(s3, data.selectSound);
            win.initMusic(titleMusihButton, data.titleMusic);
            // titleFile is stored as a string: title_ui_SelectionChanged writes it as the text of the item's
            // int Tag. The default path ("/data/system/titles.dat") is no id, so no UI is selected.
            int titleId;
            win.SelectUI(title_ui, int.TryParse(data.titleFile, out titleId) ? titleId : -1);
            win.SelectUI(msgif_ui, data.MsgIfid);
            win.SelectUI(menu_ui, data.MenuId);
            isInit = false;

            // key[20] holds the zoom combo index and key[21] a 0/1 flag for the window checkbox,
            // the same encoding the two handlers below write.
            canvas_zoom.SelectedIndex = data.key[20];
            canvas_gw.IsChecked = data.key[21] == 1;

            //刷新字体选项
            String fileN = RV.WorkPath + @"font.ttf";
            // Falls back to a fixed value when the work folder has no font.ttf, so the comparison
            // with P00003 below fails and the built-in item is not preselected.
            String fileMD5 = strPer.P00002;
            if (System.IO.File.Exists(fileN))
            {
                fileMD5 = RF.GetMD5HashFromFile(fileN);
            }
            if (RV.Is1001)
            {
                ComboBoxItem CB1 = new ComboBoxItem();
                CB1.Content = "【偷袭侠】默认字体";
                // The font handler recognises this item by this Tag value alone, so the string
                // must match the one it compares.
                CB1.Tag = "久谦萌芽0.124";//不要改就让他在这里作为提示
                font.Items.Add(CB1);
                if (fileMD5 == strPer.P00003)
                {
                    CB1.IsSelected = true;
                }
            }
            // Lists installed fonts by name in descending key order, after the optional built-in
            // item.
            var order = RV.FontIndex.OrderByDescending(objDic => objDic.Key);
            foreach (var c in order)
            {
                ComboBoxItem CB1 = new ComboBoxItem();
                CB1.Content = c.Key;
                // When the work font matches the built-in one, no named font is preselected, so
                // two items are never both marked.
                if (fileMD5 != strPer.P00003 && RV.Font.Name == c.Key)
                {
                    CB1.IsSelected = true;
                }
                font.Items.Add(CB1);
            }
        }

        private void gName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Also returns before init, when data is still null.
            if (data == null || isInit) return;
            RV.NowProject.name = gName.Text;
            win.edit();
        }

        private void s1_Click(object sender, RoutedEventArgs e)
        {
            // setMusic edits the sound object in place; initMusic then refreshes the button so it
            // shows the new choice.
            win.setMusic(data.enterSound);
            win.initMusic(s1, data.enterSound);
            win.edit();
        }

        private void s2_Click(object sender, RoutedEventArgs e)
        {
            win.setMusic(data.cancelSound);
            win.initMusic(s2, data.cancelSound);
            win.edit();
        }

        private void s3_Click(object sender, RoutedEventArgs e)
        {
            win.setMusic(data.selectSound);
            win.initMusic(s3, data.selectSound);
            win.edit();
        }

        private void canvas_zoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit) return;
            // A negative index means no selection, which has no valid zoom value to store.
            if (canvas_zoom.SelectedIndex< 0) return;
            data.key[20] = (short)canvas_zoom.SelectedIndex;
            win.edit();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (data == null || isInit) return;
            data.key[21] = (short)((canvas_gw.IsChecked == true) ? 1 : 0);
            win.edit();
        }

        private void title_ui_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit) return;
            ComboBoxItem Item = title_ui.SelectedItem as ComboBoxItem;
            if (Item == null) return;
            // Stored as text, so a Tag of 3 becomes "3"; init parses it back with int.TryParse.
            data.titleFile = (int)Item.Tag + "";
            win.edit();
        }

        private void msg_ctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void msgif_ctrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit) return;
            ComboBoxItem Item = msgif_ui.SelectedItem as ComboBoxItem;
            if (Item == null) return;
            data.MsgIfid = (int)Item.Tag;
            win.edit();
        }

        private void menu_ui_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (data == null || isInit) return;
            ComboBoxItem Item = menu_ui.SelectedItem as ComboBoxItem;
            if (Item == null) return;
            data.MenuId = (int)Item.Tag;
            win.edit();
        }

        private void font_onClick(object obj)
        {
           
        }

        private void font_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (font.SelectedItem == null) return;
            ComboBoxItem Item = font.SelectedItem as ComboBoxItem;
            // Items built from FontIndex have no Tag, so the as-cast yields null and they take the
            // else branch.
            if (Item.Tag as string == "久谦萌芽0.124")
            {
                //加载内置字体
                String fileN = System.AppDomain.CurrentDomain.BaseDirectory + @"garnelix\font.ttf";
                System.Drawing.Text.PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection();
                pfc.AddFontFile(fileN);
                // Uses the first family of the loaded file as the active font, then copies the
                // file into the project as its font.ttf.
                RV.Font = pfc.Families[0];
                RP.FileCopy(fileN, RV.WorkPath + @"font.ttf");
            }
            else
            {
                String itemName = Item.Content as String;
                RV.Font = new System.Drawing.FontFamily(itemName);
                // FontIndex maps a font name to its file path, which is copied over the project's
                // font.ttf.
                RP.FileCopy(RV.FontIndex[itemName], RV.WorkPath + @"font.ttf");
            }

        }

        private void titleMusihButton_Click(object sender, RoutedEventArgs e)
        {
            win.setMusic(data.titleMusic);
            win.initMusic(titleMusihButton, data.titleMusic);
            win.edit();
        }
    }
}
