/*
 * Shows a browser of project resources in one panel. A radio choice picks the category: background
 * images, half-body images, animation settings, three music folders, or an online music catalog
 * (shown only when RV.Is1001). Each listing fills resMain with iFImageRadio tiles and rebuilds the
 * dir breadcrumb. Folder tiles open on double-click. File tiles show a hover preview and start a
 * drag onto the main canvas, and music tiles play on double-click. Slow work runs in runAnim,
 * chosen by the shared action and actionArgs fields, on a thread started by startLoad, which hands
 * each tile back to the UI thread through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarneLix.Contrl;
using GarneLix.Data;
using GarneLix.Root;
using garneLix.Root;

namespace garneLix.ContrlAVG
{
    public partial class ResPlane : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Creates the thumbnail queue before any listing runs, since every init method clears or
        /// fills it.
        /// </summary>
        public ResPlane()
        {
            InitializeComponent();
            loadImage =  new Dictionary<string, int[]> ();
        }
        /// <summary>
        /// In main mode, checking res1 raises res1_Checked, so the background folder is listed as
        /// soon as the control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isMain) res1.IsChecked = true;
            if (!RV.Is1001)
            {
                res7.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Rebuilds the breadcrumb from the path relative to root, with rootName as the first crumb.
        /// For example, with root "D:\\P\\Background/" and path "D:\\P\\Background/a\\c\\", the text
        /// "背景\\a\\c\\" splits into 背景, a, c. Empty pieces from doubled or trailing slashes are
        /// dropped.
        /// </summary>
        private void updateDir(string path, string root, string rootName, int type)
        {
            // Clearing first makes every call replace the old crumbs rather than append to them.
            dir.Children.Clear();
            // Both the path and the root are turned to backslashes before the root is removed.
            // This lets a root written with forward slashes match a DirectoryInfo.FullName that
            // uses backslashes.
            string relative = rootName+"\\"+path.Replace('/', '\\').Replace(root.Replace('/', '\\'), "");
            string[] parts = relative.Split('\\');
            List<string> crumbs = new List<string>();
            for (int i = 0; i < parts.Length; i++)
            {
                if(parts[i].Length>0)
                crumbs.Add(parts[i]);
            }
            for (int i = 0; i < crumbs.Count; i++)
            {
                var crumb = new System.Windows.Controls.TextBlock();
                crumb.Text = crumbs[i];
                // The last crumb is the folder now shown, so it stays plain; only the crumbs
                // before it become links.
                if (i == crumbs.Count - 1)
                {

                }
                else
                {
                    crumb.Foreground=Brushes.Blue;
                    crumb.Cursor = System.Windows.Input.Cursors.Hand;
                    crumb.MouseDown+=Tb_MouseDown;
                    // Tb_MouseDown reads this pair back: the category type picks the loader and
                    // the path is the folder to open.
                    crumb.Tag = new object[] { type, makePath(root, crumbs, i, rootName) };
                }

                dir.Children.Add(crumb);
                // A separator follows every crumb, the last one included.
                var separator = new TextBlock();
                separator.Text = "\\";
                separator.Margin = new Thickness(3, 0, 3, 0);
                dir.Children.Add(separator);
            }
        }
        /// <summary>
        /// Joins root baseP and crumbs 0..max, skipping the rootName crumb, each followed by a
        /// backslash. For crumbs 背景, a, c with max 1, this gives baseP + "a\\".
        /// </summary>
        private string makePath(string baseP, List<string> path, int max, string rootName)
        {
            string result = "";
            result += baseP;
            // The bound is inclusive, so crumb i opens the folder made of crumbs 1..i. For i = 0
            // only rootName is in range, which gives baseP itself.
            for (int i = 0; i <= max; i++)
            {
                if (path[i] != rootName)
                {
                    result += path[i] + "\\";
                }
            }
            return result;
        }
        /// <summary>
        /// Opens the folder stored in a clicked crumb's Tag, in the same category it came from.
        /// </summary>
        private void Tb_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var crumb = sender as TextBlock;
            var tag = crumb.Tag as object[];
            int type = (int)tag[0];
            string path = (string)tag[1];
            resMain.Children.Clear();
            if (type == 0)
            {
                initBackGround(path);
            }
            else if (type == 1)
            {
                initHalf(path);
            }
            else if (type == 2)
            {

            }else if (type >= 3 && type <= 5)
            {
                // Types 3 to 5 are also the basePath indexes and choose the music icon inside
                // initMusic.
                initMusic(path,type);
            }
        }
        /// <summary>
        /// One handler serves all the category radios. updateNow also calls it with a null event to
        /// refresh. nowRadio keeps the choice for in_Click, updateNow and Button_Click.
        /// </summary>
        private void res1_Checked(object sender, RoutedEventArgs e)
        {
            resMain.Children.Clear();
            var radio = sender as RadioButton;
            nowRadio = radio;
            // Switching category hides the play bar, unless a track is playing (the stop button is
            // visible). The music branches below show it again.
            if (musicStop.Visibility != Visibility.Visible)
            {
                musicPlay.Visibility = Visibility.Hidden;
            }

            if (radio == res1)
            {
                // Each category folder is RV.WorkPath plus a basePath entry, using the index order
                // of basePath.
                initBackGround(RV.WorkPath + basePath[0]);
            }
            else if (radio == res2)
            {
                initHalf(RV.WorkPath + basePath[1]);
            }
            else if (radio == res3)
            {
                initAnim();
            }
            else if (radio == res4)
            {
                initMusic(RV.WorkPath + basePath[3],3);
                musicPlay.Visibility = Visibility.Visible;
            }
            else if (radio == res5)
            {
                initMusic(RV.WorkPath + basePath[4],4);
                musicPlay.Visibility = Visibility.Visible;
            }
            else if (radio == res6)
            {
                initMusic(RV.WorkPath + basePath[5],5);
                musicPlay.Visibility = Visibility.Visible;
            }
            else if (radio == res7)
            {
                initMusic1001();
                musicPlay.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Builds tiles from the animation list in RV.NowSettingAVG rather than from the folder. A
        /// particle entry shows the whole image of its first file. A frame entry shows only the
        /// rectangle of its first frame. Entries with no files, no frames or a missing file get no
        /// tile.
        /// </summary>
        private void initAnim()
        {
            reLoad();
            for (int i = 0; i < RV.NowSettingAVG.setAnim.Count; i++)
            {
                DResAnimBase anim = RV.NowSettingAVG.setAnim[i];
                if (anim is DResAnimParticle)
                {
                    DResAnimParticle p = anim as DResAnimParticle;
                    if (p.files.Count > 0)
                    {
                        var path = RV.WorkPath + basePath[2] + p.files[0];
                        if (System.IO.File.Exists(path))
                        {
                            BitmapImage bi = RF.CacheGet(path,false);
                            makeAnim(bi, anim, anim.name, new Rect(0, 0, bi.Width, bi.Height));
                        }
                    }
                }
                else
                if (anim is DResAnimFrame)
                {
                    DResAnimFrame f = anim as DResAnimFrame;
                    var path = RV.WorkPath + basePath[2] + f.file;
                    if (System.IO.File.Exists(path))
                    {
                        var bi = RF.CacheGet(path,false);
                        if (f.anims.Count > 0)
                        {
                            makeAnim(bi, f, f.name, f.anims[0].getRect());
                        }
                    }
                }
            }
            // The path and the root are equal here, so the breadcrumb holds one crumb, which is
            // not a link.
            updateDir(RV.WorkPath + basePath[2], RV.WorkPath + basePath[2], RF.T("配置"), 2);
        }
        /// <summary>
        /// Folders are added first and synchronously, so they come before images. Image files are
        /// only queued in loadImage, and their thumbnails are built on the worker thread. Only the
        /// extensions listed are accepted, in any case.
        /// </summary>
        private void initBackGround(string path)
        {
            reLoad();
            var folder = new System.IO.DirectoryInfo(path);
            var files = folder.GetFileSystemInfos();
            foreach (var item in files)
            {
                if (item is System.IO.DirectoryInfo)
                {
                    // Folder tiles are built at once on the UI thread with a shared folder icon;
                    // type 0 makes a double-click reopen this loader on that folder.
                    var bitmap = RF.loadBitmapFormApp("Picture/Button/ButtonFlies.png");
                    string tag;
                    bool isDir = false;
                    tag = item.FullName;
                    isDir = true;
                    makeButton(bitmap, tag, 133, 80, isDir, item.Name, 0);
                }
            }
            foreach (var item in files)
            {
                if (item is System.IO.DirectoryInfo)
                {
                    continue;
                }
                else
                {
                    string ex = RP.FileExtensionName(item.FullName);
                    if (ex == "jpg" || ex == "jpeg" || ex == "png")
                    {
                        // The pair is the tile size handed through runAnim to updateGo. A width of
                        // 133 also tells updateGo to give the tile type 0.
                        loadImage.Add(item.FullName, new int[] { 133, 80 });
                    }
                }
            }
            updateDir(path, RV.WorkPath + basePath[0], RF.T("背景"), 0);
            // The queue is fully filled before the worker starts; action 0 makes runAnim build
            // thumbnails from it.
            action = 0;
            startLoad();
        }
        /// <summary>
        /// Works the same way as initBackGround, but with 80 by 80 tiles, category type 1 and the
        /// Precut root.
        /// </summary>
        private void initHalf(string path)
        {
            reLoad();
            var folder = new System.IO.DirectoryInfo(path);
            var files = folder.GetFileSystemInfos();
            foreach (var item in files)
            {
                if (item is System.IO.DirectoryInfo)
                {
                    var bitmap = RF.CacheLoadApp("Picture/Button/ButtonFlies.png");
                    string tag;
                    bool isDir = false;
                    tag = item.FullName;
                    isDir = true;
                    makeButton(bitmap, tag, 80, 80, isDir, item.Name, 1);
                }
            }
            foreach (var item in files)
            {
                if (item is System.IO.DirectoryInfo)
                {
                    continue;
                }
                else
                {
                    string ex = RP.FileExtensionName(item.FullName);
                    if (ex == "jpg" || ex == "jpeg" || ex == "png")
                    {
                        // A width of 80 makes updateGo give these tiles type 1.
                        loadImage.Add(item.FullName, new int[] { 80, 80 });
                    }
                }
            }
            updateDir(path, RV.WorkPath + basePath[1], RF.T("半身"), 1);
            action = 0;
            startLoad();
        }

        /// <summary>
        /// Animation tiles have a fixed 75 by 75 size. Rect, in absolute pixel units, selects the
        /// part of the bitmap drawn. Type 2 makes the hover popup preview the animation from the
        /// Tag. There is no double-click handler, so these tiles only preview and drag.
        /// </summary>
        private void makeAnim(BitmapImage bitmap, DResAnimBase tag, string name, Rect rect)
        {
            var b = new iFImageRadio();
            b.Image = bitmap;
            b.Style = this.FindResource("RadioBImage") as Style;
            double ratio = 1;
            ratio = 75 / bitmap.Height;
            b.Msg = name;
            b.Width = 75;
            b.Height = 75;
            b.Tag = tag;
            b.type = 2;
            resMain.Children.Add(b);
            b.Units = BrushMappingMode.Absolute;
            b.Rect = rect;
            b.Margin = new Thickness(3);
            b.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
            b.MouseEnter += Iim_MouseEnter;
            b.MouseLeave += Iim_MouseLeave;
            b.PreviewMouseLeftButtonDown += Iim_PreviewMouseLeftButtonDown;
        }
        /// <summary>
        /// Lists the tracks of one online catalog type. If the type has no cached items, a page is
        /// fetched on the worker (action 2) and updateMusic1001 adds the tiles. Otherwise tiles are
        /// built at once from the cached list. All track tiles use type 7.
        /// </summary>
        private void initMusic1001Files(string id)
        {
            reLoad();
            var musics = RV.Music1001.fineType(id);
            if (musics == null||musics.list.Count==0)
            {
                // actionArgs keeps the type id, so later scroll-triggered loads in
                // view_ScrollChanged fetch more of the same type.
                action = 2;
                actionArgs = id;
                startLoad();
            }
            else
            {
                for (int i = 0; i < musics.list.Count; i++)
                {
                    var one = musics.list[i];
                    makeMusic(RF.loadBitmapFormApp("Picture/Button/ButtonMusic.png"), one, false, one.albumName, 7);
                }
            }
            {
                // The breadcrumb here is built by hand: a link back to the catalog types, then the
                // type's name.
                dir.Children.Clear();
                var a = new System.Windows.Controls.TextBlock();
                a.Text = "主目录";
                a.Foreground = Brushes.Blue;
                a.Cursor = System.Windows.Input.Cursors.Hand;
                a.MouseDown += G_MouseDown;
                a.Margin = new Thickness(3, 0, 3, 0);
                dir.Children.Add(a);
                var s = new TextBlock();
                s.Text = "\\" + musics.name;
                s.Margin = new Thickness(3, 0, 3, 0);
                dir.Children.Add(s);
            }
        }

        private void G_MouseDown(object sender, MouseButtonEventArgs e)
        {
            initMusic1001();
        }

        /// <summary>
        /// Lists the online catalog types. The first visit fetches them on the worker (action 1),
        /// which stores RV.Music1001. Later visits build the tiles from that cache. Type 6 makes a
        /// double-click open the type's tracks.
        /// </summary>
        private void initMusic1001()
        {
            reLoad();
            if (RV.Music1001 == null)
            {
                action = 1;
                startLoad();
            }
            else
            {
                for (int i = 0; i < RV.Music1001.list.Count; i++)
                {
                    var bitmap = RF.loadBitmapFormApp("Picture/Button/ButtonFlies.png");
                    string obj = RV.Music1001.list[i].id;
                    bool isDir = true;
                    makeButton(bitmap, obj, 133, 80, isDir, RV.Music1001.list[i].name, 6);
                }
            }
            {
                dir.Children.Clear();
                var a = new System.Windows.Controls.TextBlock();
                a.Text = "主目录";
                a.Margin = new Thickness(3, 0, 3, 0);
                dir.Children.Add(a);
            }
        }

        /// <summary>
        /// Lists a music folder: subfolders first, then only mp3, wav, awc and ogg files, each with
        /// the icon of its category. Unlike the image loaders, every tile is made here on the UI
        /// thread without the worker.
        /// </summary>
        private void initMusic(string path, int index)
        {
            reLoad();
            var folder = new System.IO.DirectoryInfo(path);
            var files = folder.GetFileSystemInfos();
            foreach (var item in files)
            {
                BitmapImage bitmap = null;
                string tag;
                bool isDir = false;
                if (item is System.IO.DirectoryInfo)
                {
                    bitmap = RF.CacheLoadApp("Picture/Button/ButtonFlies.png");
                    tag = item.FullName;
                    isDir = true;
                    makeMusic(bitmap, tag, isDir, item.Name, index);
                }
            }
            foreach (var item in files)
            {
                BitmapImage bitmap = null;
                string tag;
                bool isDir = false;
                if (item is System.IO.DirectoryInfo)
                {
                    continue;
                }
                else
                {
                    string ex = RP.FileExtensionName(item.FullName);
                    if (ex == "mp3" || ex == "wav" || ex == "awc" || ex == "ogg")
                    {
                        if (index == 3)
                        {
                            bitmap = RF.loadBitmapFormApp("Picture/Button/ButtonMusic.png");
                        }
                        else if (index == 4)
                        {
                            bitmap = RF.loadBitmapFormApp("Picture/Button/ButtonME.png");
                        }
                        else if (index == 5)
                        {
                            bitmap = RF.loadBitmapFormApp("Picture/Button/ButtonSound.png");
                        }
                        tag = item.FullName;
                        makeMusic(bitmap, tag, isDir, item.Name, index);
                    }
                }
            }

            // The root crumb name is a translation key built from the index. For example, index 4
            // looks up "音乐文件5".
            updateDir(path, RV.WorkPath + basePath[index], RF.T("音乐文件" + (index + 1)), index);
        }
        /// <summary>
        /// Sizes the tile to height maxH and keeps the bitmap's aspect ratio; maxW plays no part in
        /// the size. For example, a 400 by 300 thumbnail with maxH 80 gives a ratio of 0.2667 and a
        /// tile of about 106.7 by 80. A null bitmap gives no tile and returns null.
        /// </summary>
        private iFImageRadio makeButton(BitmapImage bitmap, object tag, double maxW, double maxH, bool isDir, string name, int type)
        {
            if (bitmap == null) return null;
            var b = new iFImageRadio();
            b.Image = bitmap;
            b.Style = this.FindResource("RadioBImage") as Style;
            double ratio = maxH / bitmap.Height;
            b.Msg = name;
            b.Width = bitmap.Width * ratio;
            b.Height = bitmap.Height * ratio;
            b.Tag = tag;
            b.type = type;
            resMain.Children.Add(b);
            b.Units = BrushMappingMode.Absolute;
            b.Rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            b.Margin = new Thickness(3);
            // Folder tiles only navigate. File tiles get the dark background, the hover preview
            // and the drag start.
            if (isDir)
            {
                b.MouseDoubleClick += Iim_MouseDoubleClick;
            }
            else
            {
                b.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
                b.MouseEnter += Iim_MouseEnter;
                b.MouseLeave += Iim_MouseLeave;
                b.PreviewMouseLeftButtonDown += Iim_PreviewMouseLeftButtonDown;
            }
            return b;
        }

        /// <summary>
        /// A drag starts only while the canvas has a current region of type 0 or a current event.
        /// DoDragDrop blocks until the drop ends, so RV.isDropAvg and showDrop are set before it.
        /// </summary>
        private void Iim_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((RV.MainWindow.mainPlaneAVG.canvas.regionNow != null && RV.MainWindow.mainPlaneAVG.canvas.regionNow.type == 0) || RV.MainWindow.mainPlaneAVG.canvas.eventNow != null)
            {
                var rd = sender as iFImageRadio;
                // 创建拖拽对象数据  
                DropAVGData dropData = new DropAVGData();
                dropData.type = rd.type;
                dropData.data = rd.Tag;
                RV.isDropAvg = true;
                RV.MainWindow.mainPlaneAVG.canvas.showDrop(dropData);
                // 开始拖拽操作  
                DragDrop.DoDragDrop(sender as iFImageRadio, dropData, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Carries a tile's type code and Tag to the canvas. The Tag is a path for types 0, 1 and 3
        /// to 5, a DResAnimBase for 2, and a OneMusicItem for 7.
        /// </summary>
        public class DropAVGData
        {
            public int type;
            public Object data;
        }

        /// <summary>
        /// Music tiles always have height 80, with the width scaled by the same ratio. File tiles
        /// play on double-click. In main mode they also start a drag; otherwise checking a tile
        /// raises onChange with its Tag.
        /// </summary>
        private void makeMusic(BitmapImage bitmap, object tag, bool isDir, string name, int type)
        {
            var b = new iFImageRadio();
            b.Image = bitmap;
            b.Style = this.FindResource("RadioBImage") as Style;
            double ratio = 80 / bitmap.Height;
            b.Msg = name;
            b.Width = bitmap.Width * ratio;
            b.Height = bitmap.Height * ratio;
            b.Tag = tag;
            b.type = type;
            resMain.Children.Add(b);
            b.Units = BrushMappingMode.Absolute;
            b.Rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            b.Margin = new Thickness(3);
            if (isDir)
            {
                b.MouseDoubleClick += Iim_MouseDoubleClick;
            }
            else
            {
                b.Background = new SolidColorBrush(Color.FromRgb(101, 51, 15));
                b.MouseDoubleClick += Iim_MouseDoubleClick1;
                if (isMain)
                    b.PreviewMouseLeftButtonDown += Iim_PreviewMouseLeftButtonDown;
                else
                    b.Checked += Iim_Checked;
            }
        }

        /// <summary>
        /// Passes the checked tile's Tag to onChange subscribers; with no subscriber nothing
        /// happens.
        /// </summary>
        private void Iim_Checked(object sender, RoutedEventArgs e)
        {
            uf?.Invoke(((iFImageRadio)sender).Tag);
        }

        /// <summary>
        /// For an online item, both players are stopped and WPlayer is disposed first. The item is
        /// then played at once if its url is known. If not, action 3 is set and runAnim is called
        /// right here on the UI thread so the url is fetched before playing. Errors while opening
        /// or playing are swallowed.
        /// </summary>
        private void Iim_MouseDoubleClick1(object sender, MouseButtonEventArgs e)
        {
            var o = sender as iFImageRadio;
            if (o.Tag is garneLix._selviza.OneMusic.OneMusicItem)
            {
                garneLix._selviza.OneMusic.OneMusicItem item = o.Tag as garneLix._selviza.OneMusic.OneMusicItem;
                RV.MPlayer.Stop();
                RV.WPlayer?.Stop();
                RV.WPlayer?.Dispose();
                musicPathA.Text = RF.T("播放音乐：") + "Music1001\\" + item.albumName + "\\";
                musicStop.Visibility = Visibility.Visible;
                if (item.url.Length > 0)
                {
                    try
                    {
                        RV.WPlayer = new NAudio.Wave.WaveOut();
                        var a = new NAudio.Wave.AudioFileReader(item.url);
                        RV.WPlayer.Init(a);
                        RV.WPlayer.Play();
                    }
                    catch
                    {

                    }
                }
                else
                {
                    action = 3;
                    actionArgs = item;
                    runAnim();
                }
            }
            else
            {
                string path = o.Tag as string;
                // Double-clicking the file that is playing stops it, so the same tile toggles
                // playback.
                if (path == musicPath)
                {
                    RV.WPlayer?.Stop();
                    RV.MPlayer.Stop();
                    musicPath = null;
                }
                else
                {
                    RV.WPlayer?.Stop();
                    RV.MPlayer.Open(new Uri(o.Tag as string));
                    musicPathA.Text = RF.T("播放音乐：") + "Music1001\\" + System.IO.Path.GetFileName(o.Tag as string) + "\\";
                    musicStop.Visibility = Visibility.Visible;
                    RV.MPlayer.Volume = 80;
                    RV.MPlayer.Play();
                    // The end handler clears musicPath, so after a track finishes, the next
                    // double-click starts it again rather than stopping it.
                    RV.MPlayer.MediaEnded += MPlayer_MediaEnded1;
                    musicPath = path;
                }
            }
        }
        private void MPlayer_MediaEnded1(object sender, EventArgs e)
        {
            musicPath = null;
            // The handler removes itself, so it runs only once for each play that added it.
            RV.MPlayer.MediaEnded -= MPlayer_MediaEnded1;
        }

        private void MPlayer_MediaEnded(object sender, EventArgs e)
        {
            musicPath = null;
        }

        private void Iim_MouseLeave(object sender, MouseEventArgs e)
        {
            // All tiles share one popup resource, so leaving any tile closes it.
            var popup = this.Resources["iFPopup"] as Popup;
            if (popup.IsOpen)
            {
                popup.IsOpen = false;
            }
        }

        private void Iim_MouseEnter(object sender, MouseEventArgs e)
        {
            // The shared popup is closed before it is set up for the new tile, then opened again
            // with its new content. Type 2 tiles preview their animation from the Tag; the others
            // show the tile's own image.
            var tile = sender as iFImageRadio;
            var popup = this.Resources["iFPopup"] as Popup;
            popup.Tag = tile;
            if (popup.IsOpen)
            {
                popup.IsOpen = false;
            }

            popup.PlacementTarget = this;
            var preview = popup.Child as PreviewPic;
            if (preview != null)
            {
                preview.pop = popup;
                if (tile.type == 2)
                {
                    preview.setAnim(tile.Tag as DResAnimBase);
                }
                else
                {
                    preview.setImage(tile.Image);
                }
                popup.IsOpen = true;
            }
        }

        /// <summary>
        /// Opens a folder tile by its type. For types 0, 1 and 3 to 5 the Tag is a full folder
        /// path; for type 6 it is a catalog type id.
        /// </summary>
        private void Iim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            resMain.Children.Clear();
            var o = sender as iFImageRadio;

            if (o.type == 0)
            {
                initBackGround(o.Tag as string);
            }
            else if (o.type == 1)
            {
                initHalf(o.Tag as string);
            }
            else if (o.type == 2)
            {

            }
            else if (o.type == 3)
            {
                initMusic(o.Tag as string, 3);
            }
            else if (o.type == 4)
            {
                initMusic(o.Tag as string, 4);
            }
            else if (o.type == 5)
            {
                initMusic(o.Tag as string, 5);
            }
            else if(o.type== 6)
            {
                initMusic1001Files(o.Tag as string);
            }
        }

        /// <summary>
        /// Opens the selected category's folder through the shell. For the animation category it
        /// opens the settings dialog instead, with oldIndex set before ShowDialog.
        /// </summary>
        private void in_Click(object sender, RoutedEventArgs e)
        {
            if (nowRadio == null) return;
            var rb = nowRadio;
            if (rb == res1)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[0]);
            }
            else if (rb == res2)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[1]);
            }
            else if (rb == res3)
            {
                WindowAVG.WSettingAVG ws = new WindowAVG.WSettingAVG();
                WindowAVG.WSettingAVG.oldIndex = 3;
                ws.Owner = Window.GetWindow(this);
                ws.ShowDialog();
            }
            else if (rb == res4)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[3]);
            }
            else if (rb == res5)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[4]);
            }
            else if (rb == res6)
            {
                System.Diagnostics.Process.Start(RV.WorkPath + basePath[5]);
            }
        }

        private void update_Click(object sender, RoutedEventArgs e)
        {
            updateNow();
        }

        /// <summary>
        /// Lets other code refresh the listing by running the selected radio's handler again; it
        /// does nothing before any category is picked.
        /// </summary>
        public void updateNow()
        {
            if (nowRadio == null) return;
            res1_Checked(nowRadio, null);
        }
        /// <summary>
        /// Typed signatures that let the worker thread pass tile data to the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        delegate void updateA(string name, string id);
        delegate void updateB(string name, garneLix._selviza.OneMusic.OneMusicItem item);
        delegate void updateE(string path, BitmapImage bi, int w, int h);
        public delegate void iFDelegate(object obj);
        /// <summary>
        /// Backing delegate for onChange, which Iim_Checked invokes.
        /// </summary>
        private iFDelegate uf;
        public event iFDelegate onChange
        {
            add { uf += value; }
            remove { uf -= value; }
        }
        /// <summary>
        /// The running worker is aborted before the shared queue and tiles are cleared. Without
        /// this, an old load could keep adding tiles to the new listing.
        /// </summary>
        private void reLoad()
        {
            if (m_timer != null)
            {
                m_timer.Abort();
                m_timer = null;
            }
            System.Threading.Thread.Sleep(50);
            loadImage.Clear();
            resMain.Children.Clear();
        }
        /// <summary>
        /// Folders relative to RV.WorkPath. Indexes 0 to 5 match the tile types of the same number.
        /// </summary>
        string[] basePath = new string[] { "Background/", "Precut/", "Anim/", "MusicBackground/", "MusicME/", "MusicSound/" };
        /// <summary>
        /// Each call makes a new background thread, so it does not keep the process alive. The
        /// thread reads action and actionArgs when it runs.
        /// </summary>
        private void startLoad()
        {
            m_timer = new System.Threading.Thread(runAnim);
            m_timer.IsBackground = true;
            m_timer.Start();
        }
        /// <summary>
        /// Path of the local file MPlayer is playing, or null. Iim_MouseDoubleClick1 compares it to
        /// toggle stop.
        /// </summary>
        public string musicPath;
        /// <summary>
        /// True: music file tiles start drags and res1 is picked on load. False: checking a music
        /// tile raises onChange.
        /// </summary>
        public bool isMain = true;
        /// <summary>
        /// Maps an image path to its tile width and height. The UI thread fills it before
        /// startLoad; runAnim reads it.
        /// </summary>
        Dictionary<string, int[]> loadImage;
        System.Threading.Thread m_timer;
        /// <summary>
        /// Selects the worker's job: 0 builds thumbnails, 1 fetches catalog types, 2 fetches a page
        /// of the type in actionArgs, 3 gets the play url of the item in actionArgs.
        /// </summary>
        int action;
        object actionArgs = "";
        RadioButton nowRadio;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void runAnim()
        {
            // Dispatcher.Invoke blocks the worker until the UI thread has made each tile, so tiles
            // appear one at a time in queue order. An abort from reLoad is caught and logged.
            try
            {
                if (action == 0)
                {
                    foreach (var item in loadImage)
                    {
                        // Thumbnails are cached in RV.CB under the path plus "_max". An existing
                        // entry is refreshed with updateFile when checkFile returns true;
                        // otherwise a new RC is stored.
                        if (RV.CB.ContainsKey(item.Key + "_max"))
                        {
                            RC rc = RV.CB[item.Key + "_max"];
                            if (rc.checkFile(item.Key))
                            {
                                rc.updateFile(item.Key, 0, 400, 0);
                            }
                            updateE ea = new updateE(updateGo);
                            Dispatcher.Invoke(ea, item.Key, rc.bi, item.Value[0], item.Value[1]);
                        }
                        else
                        {
                            RC rc = new RC(item.Key, 0, 400, 0);
                            RV.CB[item.Key + "_max"] = rc;
                            updateE ea = new updateE(updateGo);
                            Dispatcher.Invoke(ea, item.Key, rc.bi, item.Value[0], item.Value[1]);
                        }

                    }
                }
                else if (action == 1)
                {
                    // Only a result with code 0 stores the catalog and adds a tile for each type;
                    // any other code leaves the panel empty.
                    DJo j = RN.getMusicTypeList();
                    if (j.code == 0)
                    {
                        RV.Music1001 = new garneLix._selviza.OneMusic(j.json.Value<Newtonsoft.Json.Linq.JArray>("list"));
                        for (int i = 0; i < RV.Music1001.list.Count; i++)
                        {
                            updateA ea = new updateA(updateAction);
                            Dispatcher.Invoke(ea, RV.Music1001.list[i].name, RV.Music1001.list[i].id);
                        }
                    }
                }
                else if (action == 2)
                {
                    var m = RV.Music1001.fineType(actionArgs as string);
                    if (m != null)
                    {
                        // The count is taken before getItems. If getItems returns true and the
                        // count has not changed, the tip "加载完成" is shown. If a list of 20 grows to
                        // 30, tiles are made for items 20 to 29.
                        int c = m.list.Count;
                        if (m.getItems() && c == m.list.Count)
                        {
                            updateA ea = new updateA(updateOver);
                            Dispatcher.Invoke(ea, "加载完成", "");
                        }
                        else
                        {
                            // Tiles are added only for the items just fetched; the earlier ones
                            // are shown already.
                            for (int i = c; i < m.list.Count; i++)
                            {
                                updateB ea = new updateB(updateMusic1001);
                                Dispatcher.Invoke(ea, m.list[i].albumName, m.list[i]);
                            }
                        }
                    }
                }
                else if (action == 3)
                {
                    var item = actionArgs as garneLix._selviza.OneMusic.OneMusicItem;
                    // getPlayUrl fills item.url before the reader opens it. Any error while
                    // opening or playing is swallowed.
                    item.getPlayUrl(0);
                    try
                    {
                        var r = new NAudio.Wave.AudioFileReader(item.url);
                        RV.WPlayer = new NAudio.Wave.WaveOut();
                        RV.WPlayer.Init(r);
                        RV.WPlayer.Play();
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Threading.ThreadAbortException e)
            {
                RF.Log(e.Message);
            }
            finally
            {

            }
        }
        /// <summary>
        /// Runs on the UI thread and shows the first argument as a tip.
        /// </summary>
        private void updateOver(string s1, string s2)
        {
            RF.ShowTips(s1);
        }
        /// <summary>
        /// Adds one online track tile of type 7; it runs on the UI thread for each item of a
        /// fetched page.
        /// </summary>
        private void updateMusic1001(string name, garneLix._selviza.OneMusic.OneMusicItem item)
        {
            makeMusic(RF.loadBitmapFormApp("Picture/Button/ButtonMusic.png"), item, false, name,7);
        }
        /// <summary>
        /// Adds one catalog type tile of type 6 on the UI thread; the id in its Tag is used to open
        /// the type.
        /// </summary>
        private void updateAction(string name, string id)
        {
            var bitmap = RF.loadBitmapFormApp("Picture/Button/ButtonFlies.png");
            string obj = id;
            bool isDir = true;
            makeButton(bitmap, obj, 133, 80, isDir, name,6);
        }
        /// <summary>
        /// The label is the text after the last backslash; for example, "D:\\P\\Background\\x.png"
        /// gives "x.png". A width of 133 gives type 0, and any other width gives type 1.
        /// </summary>
        private void updateGo(string path, BitmapImage bi, int w, int h)
        {
            makeButton(bi, path, w, h, false, path.Substring(path.LastIndexOf("\\") + 1), w == 133 ? 0 : 1);
        }

        /// <summary>
        /// Paging only applies to an online type listing (action 2). Reaching the bottom starts
        /// another fetch, unless one is still running.
        /// </summary>
        private void view_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (action == 2)
            {
                // A new page is fetched only when no load thread is alive, so a page is never
                // requested twice at once.
                if (IsVerticalScrollBarAtButtom && (m_timer == null || !m_timer.IsAlive))
                {
                    startLoad();
                }
            }
        }
        /// <summary>
        /// True when offset plus viewport equals the extent at a non-zero offset. For example,
        /// offset 600, viewport 400 and extent 1000 give true. Offset 0 gives false, unless the
        /// scroll bar is disabled or hidden, which always gives true.
        /// </summary>
        public bool IsVerticalScrollBarAtButtom
        {
            get
            {
                bool flag = false;

                double verticalOffset = view.VerticalOffset;

                double viewportHeight = view.ViewportHeight;

                double extentHeight = view.ExtentHeight;



                if (verticalOffset != 0)
                {

                    if (verticalOffset + viewportHeight == extentHeight)

                    {

                        flag = true;

                    }

                    else

                    {

                        flag = false;

                    }

                }

                else
                {

                    flag = false;

                }

                if (view.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled || view.VerticalScrollBarVisibility == ScrollBarVisibility.Hidden)
                {

                    flag = true;

                }

                return flag;
            }
        }

        /// <summary>
        /// Stops both players and resets the label. The play bar is hidden again only in the image
        /// and animation categories; in music categories it stays.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RV.WPlayer?.Stop();
            RV.MPlayer.Stop();
            musicPath = null;
            musicPathA.Text = RF.T("没有音乐正在播放");
            musicStop.Visibility = Visibility.Collapsed;
            if (nowRadio == res1)
            {
                musicPlay.Visibility = Visibility.Hidden;
            }
            else if (nowRadio == res2)
            {
                musicPlay.Visibility = Visibility.Hidden;
            }
            else if (nowRadio == res3)
            {
                musicPlay.Visibility = Visibility.Hidden;
            }
        }
    }
}
