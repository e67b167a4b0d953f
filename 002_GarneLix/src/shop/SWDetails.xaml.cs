/*
 * Shows one shop item in detail and drives its buy, download and use actions. On load, a
 * BackgroundWorker fetches or completes the item data, then the completion handler fills the
 * labels, creates preview placeholders and starts a background thread that fills them through the
 * Dispatcher. The flags isBuyOver and isDownOver decide what ChangeButton shows and what
 * Button_Click_1 does when the main button is pressed; they are set from the purchase list,
 * running download tasks and TInfo.downPack. Purchases and downloads run on BackgroundWorkers, and
 * a DispatcherTimer polls the download task until it ends, then re-reads the flags and refreshes
 * the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using static garneLix.shop.SWIndex;
using garneLix.Data;
using GarneLix.Data;
using GarneLix.window;
using static GarneLix.Root.RA;
using garneLix.shop.ctrl;
using static GarneLix.Root.RF;
using static GarneLix.Root.RP;
using static GarneLix.Root.RV;
using static GarneLix.Root.RN;
using garneLix._selviza;
using static garneLix._selviza.OneDownTask;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using static System.Environment;
using System.Web;

namespace garneLix.shop
{
    using garneLix.shop.data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;

    /// <summary>
    /// SWDetails.xaml 的交互逻辑
    /// </summary>
    public partial class SWDetails : UserControl
    {
        /// <summary>
        /// Parent view, used as the owner of every message box and as the target of reLast,
        /// updateFB when leaving or after a purchase.
        /// </summary>
        private SWMain main;

        /// <summary>
        /// The item shown; Woker_DoWork may fill it in place through DefShopItem before any field
        /// is read for display.
        /// </summary>
        private SDItem data;

        /// <summary>
        /// True once the item counts as owned; with isDownOver false the main button starts a
        /// download instead of a purchase.
        /// </summary>
        private bool isBuyOver = false;
        /// <summary>
        /// True only when TInfo.downPack has an entry for this id and that file exists on disk; it
        /// takes priority over isBuyOver in both ChangeButton and Button_Click_1.
        /// </summary>
        private bool isDownOver = false;

        /// <summary>
        /// Local path of the downloaded file, taken from TInfo.downPack whenever isDownOver becomes
        /// true; the use actions read it.
        /// </summary>
        private string selfFile;

        /// <summary>
        /// Thumbnail controls in the same order as the entries of preview_file, so updateImage can
        /// address them by index.
        /// </summary>
        private List<Image> images;

        /// <summary>
        /// Background thread that downloads the previews; kept so a second load can stop an earlier
        /// one before starting again.
        /// </summary>
        private Thread loadImage = null;

        /// <summary>
        /// Polls the download task every 100 ms; created either on load, when a task is already
        /// running, or on the first download.
        /// </summary>
        private DispatcherTimer timer;

        public SWDetails(SDItem data, SWMain main)
        {
            // Both flags start false, so the button shows the purchase state until the load
            // completes and recomputes them.
            InitializeComponent();
            this.data = data;
            this.main = main;
            isBuyOver = false;
            isDownOver = false;
            images = new List<Image>();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The item's preview pictures are released before main.reLast is called.
            data.disposePrePic();
            main.reLast();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Data is fetched off the UI thread; the completion handler runs back on the UI
            // thread, so it may touch controls.
            BackgroundWorker getData = new BackgroundWorker();
            getData.DoWork += Woker_DoWork;
            getData.RunWorkerCompleted += Woker_RunWorkerCompleted;
            getData.RunWorkerAsync();
        }

        private void Woker_DoWork(object sender, DoWorkEventArgs e)
        {
            // An item already complete only needs its preview pictures; otherwise the details are
            // fetched by id and merged into data, and the reply code is passed on as the result.
            if (data.isComplete)
            {
                data.loadPreviewPics();
                e.Result = 1;
            }
            else
            {
                DJo reply = ShopDetails(data.id);
                if (reply.code == 1)
                {
                    DefShopItem(data, reply.json);
                    e.Result = reply.code;
                }
                else
                {
                    e.Result = reply.code;
                }
            }
        }

        private void Woker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a result of 1 counts as success; any other code leaves the page on the failure
            // text.
            if ((int)e.Result == 1)
            {
                // Stops a loader still running from an earlier load, so two threads never fill the
                // same placeholders.
                if (loadImage != null && loadImage.IsAlive)
                {
                    loadImage.Abort();
                    loadImage = null;
                }
                // Builds a breadcrumb from the category tree: type selects the root, sort1 the
                // child, sort2 the grandchild, followed by the item name, as "A > B > Name".
                name.Text = trees[data.type].children[data.sort1].path + " > " + trees[data.type].children[data.sort1].children[data.sort2].path + " > " + data.Name;
                user.Text = T("来自集市用户：") + data.username;
                time1.Text += StampToDateTime(data.time_upload.ToString() ?? "").ToShortDateString();
                if (data.time_update > 0)
                {
                    time2.Text += StampToDateTime(data.time_update.ToString() ?? "").ToShortDateString();
                }
                else
                {
                    // Without an update time its line is collapsed, and the scroll area grows by
                    // 15 to take the freed space.
                    time2.Visibility = Visibility.Collapsed;
                    sv.Height += 15;
                }

                times1.Text += data.times_browse.ToString();
                userType.Text += data.TypeName;
                // Bytes to megabytes, rounded to three places: 1,572,864 bytes gives 1.5MB, and
                // 1,000,000 bytes gives 0.954MB.
                fileSize.Text += Math.Round((data.file_size * 1.0) / 1024 / 1024, 3).ToString() + "MB";
                suffix.Text += data.suffix;
                text.Text = data.msg;

                price.Text =  T("价格：") + data.price.ToString() + " " + T("币");

                // Types 0 and 2 show a picture gallery; every other type shows the music panel
                // instead.
                if (data.type == 0 || data.type == 2)//游戏和图片
                {
                    picG.Visibility = Visibility.Visible;
                    mimage.Source = CacheLoadApp("loading.jpg");
                    // One placeholder per '|'-separated entry in preview_file, so "a.jpg|b.png"
                    // gives two thumbnails; loadImageDo later replaces them by the same index.
                    for (var i = 0; i < data.preview_file.Split('|').Length; i++)
                    {
                        Image image = new Image();
                        image.Source = CacheLoadApp("loading.jpg");
                        image.Height = 108;
                        image.Width = 192;
                        image.VerticalAlignment = VerticalAlignment.Center;
                        image.Margin = new Thickness(5, 0, 0, 5);
                        // Hovering a thumbnail copies its picture into the large preview.
                        image.MouseEnter += Image_MouseEnter;
                        images.Add(image);
                        pics.Children.Add(image);
                    }
                }
                else
                {
                    musicG.Visibility = Visibility.Visible;
                }

                // When Is1001 is set, the item is treated as owned without checking the purchase
                // list.
                if (Is1001)
                {
                    isBuyOver = true;
                    isDownOver = TInfo.downPack.ContainsKey(data.id) && File.Exists(TInfo.downPack[data.id]);
                    if (isDownOver)
                    {
                        selfFile = TInfo.downPack[data.id];
                    }
                }
                else
                {
                    // A download already running for this id disables the button and starts
                    // polling, so the page picks up its progress.
                    if (FindDownTask(data.id) != null)
                    {
                        buy.IsEnabled = false;
                        timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromMilliseconds(100);
                        timer.Tick += Timer_Tick;
                        timer.Start();
                    }
                    else if (TUser.buyItems.IndexOf(data.id) >= 0)
                    {
                        isBuyOver = true;
                        isDownOver = TInfo.downPack.ContainsKey(data.id) && File.Exists(TInfo.downPack[data.id]);
                        if (isDownOver)
                        {
                            selfFile = TInfo.downPack[data.id];
                        }
                    }
                }

                // The button is set from the flags before the content is shown and before the
                // previews start loading.
                ChangeButton();
                mainGrid.Visibility = Visibility;

                loadImage = new Thread(loadImageDo);
                loadImage.IsBackground = true;
                loadImage.Start();
            }
            else
            {
                load.Text = T("加载失败...");
            }
        }

        /// <summary>
        /// Runs on the loader thread and hands each finished preview to the UI thread with
        /// Dispatcher.Invoke, because controls can only be changed there.
        /// </summary>
        private void loadImageDo()
        {
            // Any exception ends the loop quietly; thumbnails not reached yet keep their loading
            // picture.
            try
            {
                if (data.type == 0 || data.type == 2)
                {
                    update up = new update(updateImage);
                    string[] urls = data.preview_file.Split('|');
                    for (int i = 0; i < urls.Length; i++)
                    {
                        // Only picture extensions are loaded, but the loop index i is still passed
                        // on, so for "a.jpg|b.txt|c.png" the files land in slots 0 and 2.
                        if (FileExtensionName(urls[i]) == "jpg" || FileExtensionName(urls[i]) == "png" || FileExtensionName(urls[i]) == "gif" || FileExtensionName(urls[i]) == "jpeg")
                        {
                            BitmapImage bitmap = LoadWebImage(urls[i]);
                            this.Dispatcher.Invoke(up, i, bitmap);
                        }
                    }
                }
                else
                {
                    update2 up = new update2(updateMusic);
                    string[] urls = data.preview_file.Split('|');
                    // Display names are matched to the music urls by position in preview_name.
                    string[] names = data.preview_name.Split('|');
                    for (int i = 0; i < urls.Length; i++)
                    {
                        if (FileExtensionName(urls[i]) == "mp3" || FileExtensionName(urls[i]) == "wav")
                        {
                            string name = "";
                            // When preview_name has fewer entries than preview_file, the name is
                            // the part after the last '/' of previewMusic[i], e.g. "x/y/song.mp3"
                            // gives "song.mp3".
                            if (names.Length > i)
                            {
                                name = names[i];
                            }
                            else
                            {
                                name = data.previewMusic[i].Substring(data.previewMusic[i].LastIndexOf("/") + 1);
                            }
                            string music = LoadWebMusic(urls[i]);
                            this.Dispatcher.Invoke(up, name,music);
                        }
                    }
                }
            }
            catch
            { }
           
        }

        /// <summary>
        /// Delegate types let the loader thread marshal its arguments through Dispatcher.Invoke.
        /// </summary>
        private delegate void update(int index,BitmapImage image);

        private void updateImage(int index,BitmapImage image)
        {
            // The first preview also becomes the initial large picture, replacing its loading
            // placeholder.
            if (index == 0)
            {
                mimage.Source = image;
            }

            // The bound check skips indexes that have no placeholder.
            if (index < images.Count)
                images[index].Source = image;
        }

        private delegate void update2(string name, string url);

        /// <summary>
        /// Each loaded track gets its own player bar in the music panel, in loading order.
        /// </summary>
        private void updateMusic(string name,string url)
        {
            SCMusicBar bar = new SCMusicBar(name,url);
            musicP.Children.Add(bar);
        }

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            mimage.Source = (sender as Image).Source;
        }

        /// <summary>
        /// Turns the vertical mouse wheel into horizontal scrolling of the thumbnail strip; wheel
        /// up moves left.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer viewer = sender as ScrollViewer;
            if (e.Delta > 0)
                viewer.LineLeft();
            else
                viewer.LineRight();
            // Marking the event handled keeps any outer scroll viewer from also scrolling
            // vertically.
            e.Handled = true;
        }

        /// <summary>
        /// One button with three actions: use the downloaded file, start a download once owned, or
        /// ask to buy.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (isDownOver)
            {
                // A downloaded file still cannot be used when the owner has not shared it.
                if(!data.isCanUse)
                {
                    MessageBox.Show(main, T("该用户未开放该资源文件分享，无法直接入库使用"), T("提示"));
                    return;
                }

                // The suffix is matched by substring, so "avgkey" also matches inside a longer
                // suffix; a key package is written as a .showpack under the Script folder of the
                // application directory, named from pack.key.
                if (data.suffix.IndexOf("avgkey") >= 0)
                {
                    string file = selfFile;
                    DShowPack pack = new DShowPack(file);
                    string path = AppDomain.CurrentDomain.BaseDirectory;
                    Directory.CreateDirectory(path + @"\Script\");
                    pack.write(path + @"\Script\" + ToFileName(pack.key + ".showpack"));
                    MessageBox.Show(main, T("脚本导出成功！\n可替换到游戏中对应的项目目录中，无需重启重新加载旧节点即可"), T("提示"));
                    this.buy.IsEnabled = false;
                    this.buy.Content = T("已完成");
                }
                else if (data.suffix.IndexOf("avgres") >= 0)
                {
                    string file = selfFile;
                    DOutRes outRes = new DOutRes(file);
                    // An archive with an empty pack does nothing; otherwise the import dialog
                    // depends on the project's gameType, 0, 1 or 2, and any other value does
                    // nothing.
                    if (outRes.pack.Length > 0)
                    {
                        if (NowProject.gameType == 0)
                        {
                            WInRes win = new WInRes(outRes, NowRes);
                            win.Owner = main;
                            if (win.ShowDialog() == true)
                            {
                                MessageBox.Show(main, T("添加成功！"), T("提示"));
                                this.buy.IsEnabled = false;
                                this.buy.Content = T("已完成");
                            }
                        }
                        else if (NowProject.gameType == 1)
                        {
                            WInResARPG win = new WInResARPG(outRes, NowRes);
                            win.Owner = main;
                            if (win.ShowDialog() == true)
                            {
                                MessageBox.Show(main, T("添加成功！"), T("提示"));
                                this.buy.IsEnabled = false;
                                this.buy.Content = T("已完成");
                            }
                        }
                        else if (NowProject.gameType == 2)
                        {
                            WInResAVG win = new WInResAVG(outRes, NowSettingAVG);
                            win.Owner = main;
                            if (win.ShowDialog() == true)
                            {
                                MessageBox.Show(main, T("添加成功！"), T("提示"));
                                this.buy.IsEnabled = false;
                                this.buy.Content = T("已完成");
                            }
                        }
                    }
                }
                else if (data.suffix.IndexOf("avgmod") >= 0)
                {
                    string file = selfFile;
                    garneLix.mod.DModOut mod = new garneLix.mod.DModOut(file);
                    // The mod list is created the first time one is needed.
                    if (Mods == null)
                    {
                        Mods = new DMods();
                    }

                    // Mods are matched by their project key to detect a reinstall.
                    DMods.Mod installed = Mods.findMod(mod.project.key);

                    if (installed == null)
                    {
                        // Three cases for a new mod. One that overrides the UI needs a warning
                        // confirmation, is added with the flag true, and also saves UIs. One with
                        // its own resource files needs a different confirmation. Any other mod is
                        // added at once.
                        if (mod.overrideUI)
                        {
                            if (MessageBox.Show(Window.GetWindow(this), T("该MOD会忽略MOD系统规则，强制移植到您的游戏中，请确认是否添加为游戏MOD？"), T("提示"),
                            MessageBoxButton.OKCancel,
                            MessageBoxImage.Warning) == MessageBoxResult.OK)
                            {
                                if (Mods.addMod(mod, file, true))
                                {
                                    Mods.save(WorkPath + ProMods);
                                    UIs.save();
                                    MessageBox.Show(main, T("添加成功！"), T("提示"));
                                    this.buy.IsEnabled = false;
                                    this.buy.Content = T("已安装");
                                }
                            }
                        }
                        else if (mod.project.res.outFile.Count > 0)
                        {
                            if (MessageBox.Show(Window.GetWindow(this), T("该MOD附带素材资源，演出平台运行时会自动下载，请确认是否添加为游戏MOD？"), T("提示"),
                               MessageBoxButton.OKCancel,
                               MessageBoxImage.Warning) == MessageBoxResult.OK)
                            {
                                if (Mods.addMod(mod, file, false))
                                {
                                    Mods.save(WorkPath + ProMods);
                                    MessageBox.Show(main, T("添加成功！"), T("提示"));
                                    this.buy.IsEnabled = false;
                                    this.buy.Content = T("已安装");
                                }
                            }
                        }
                        else
                        {
                            if (Mods.addMod(mod, file, false))
                            {
                                Mods.save(WorkPath + ProMods);
                                MessageBox.Show(main, T("添加成功！"), T("提示"));
                                this.buy.IsEnabled = false;
                                this.buy.Content = T("已安装");
                            }
                        }
                    }
                    else
                    {
                        if (MessageBox.Show(Window.GetWindow(this), T("该MOD已添加过，再次添加将覆盖旧MOD，确定继续吗？"), T("提示"),
                               MessageBoxButton.OKCancel,
                               MessageBoxImage.Warning) == MessageBoxResult.OK)
                        {
                            // The old entry is removed before adding, so the list never holds two
                            // mods with one key.
                            Mods.mods.Remove(installed);

                            if (Mods.addMod(mod, file, false))
                            {
                                Mods.save(WorkPath + ProMods);
                                MessageBox.Show(main, T("添加成功！"), T("提示"));
                                this.buy.IsEnabled = false;
                                this.buy.Content = T("已安装");
                            }
                        }
                    }

                }
                else if (data.sort1 == 1 || (data.sort1 == 0 && (data.suffix.IndexOf(".jpg") >= 0 || data.suffix.IndexOf(".png") >= 0 || data.suffix.IndexOf(".gif") >= 0 || data.suffix.IndexOf(".jpeg") >= 0)))
                {
                    // Backslashes become '/' so LastIndexOf("/") finds the file name:
                    // "C:\dl\a.png" gives "/a.png", copied over any same-named file in
                    // res\pictures.
                    selfFile = selfFile.Replace(@"\", "/");
                    string file = selfFile;
                    File.Copy(file, WorkPath + @"\res\pictures" + file.Substring(file.LastIndexOf(@"/")), true);
                    this.buy.IsEnabled = false;
                    this.buy.Content = T("已安装");
                }
                else if (data.sort1 == 2 || (data.sort1 == 3 && (data.suffix.IndexOf(".jpg") >= 0 || data.suffix.IndexOf(".png") >= 0 || data.suffix.IndexOf(".gif") >= 0 || data.suffix.IndexOf(".jpeg") >= 0)))
                {
                    selfFile = selfFile.Replace(@"\", "/");
                    string file = selfFile;
                    // Same copy as the picture case, but into res\music.
                    File.Copy(file, WorkPath + @"\res\music" + file.Substring(file.LastIndexOf(@"/")), true);
                    this.buy.IsEnabled = false;
                    this.buy.Content = T("已安装");
                }
                else
                {
                    selfFile = selfFile.Replace(@"\", "/");
                    string file = selfFile;
                    // For any other file, the folder that holds it is opened through the shell,
                    // e.g. "C:/dl/x.zip" opens "C:/dl/".
                    string folder = file.Substring(0, file.LastIndexOf("/") + 1);
                    System.Diagnostics.Process.Start(folder);
                }
            }
            else if (isBuyOver)
            {
                // Owned but not yet on disk: asks the server for a download link.
                BackgroundWorker downWork = new BackgroundWorker();
                downWork.RunWorkerCompleted += DownWork_RunWorkerCompleted;
                downWork.DoWork += DownWork_DoWork;
                downWork.RunWorkerAsync();
            }
            else
            {
                // Unshared items get an extra confirmation before the price confirmation.
                if (!data.isCanUse)
                {
                    if (MessageBox.Show(main, T("该用户未开放该资源文件分享，购买后无法直接入库使用，确定继续购买吗？"), T("提示"), MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                if (MessageBox.Show(main, T("您确定要花费") + " " + data.price.ToString() + " " + T("购买集市资源") + data.Name + "？", T("提示"), MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                {
                    // The button is disabled right away so the purchase cannot be sent twice while
                    // the request runs.
                    buy.IsEnabled = false;
                    buy.Content = T("购买中");
                    //购买
                    BackgroundWorker buyWork = new BackgroundWorker();
                    buyWork.RunWorkerCompleted += BuyWork_RunWorkerCompleted;
                    buyWork.DoWork += BuyWork_DoWork;
                    buyWork.RunWorkerAsync();
                }
            }
        }

        #region 购买

        private void DownWork_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs off the UI thread; the reply goes to DownWork_RunWorkerCompleted unchanged.
            DJo doc = DownItem(TUser.token, data.id);
            e.Result = doc;
        }

        private void DownWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DJo doc = (DJo)e.Result;
            // Negative codes only show a message; only code 1 carries a url and starts a download.
            switch (doc.code)
            {
                case -1:
                    MessageBox.Show(main, T("用户未登录"), T("提示"));
                    break;
                case -2:
                    MessageBox.Show(main, T("该资源已被下架"), T("提示"), MessageBoxButton.OK, MessageBoxImage.Error);
                    break;
                case -3:
                    MessageBox.Show(main, T("未购买该资源"), T("提示"));
                    break;
                case -4:
                    MessageBox.Show(main, T("提交参数异常"), T("提示"));
                    break;
                case 1:
                    string url = doc.json.Value<string>("url");
                    // The file name is the item name plus the suffix without dots, cleaned by
                    // ToFileName: name "Forest" and suffix ".png" give "Forest.png" in
                    // TInfo.downPath.
                    string path = TInfo.downPath + ToFileName(data.Name + @"." + data.suffix.Replace(@".",""));
                    DirCreat(TInfo.downPath);
                    // The same Is1001 flag used on load picks which download queue takes the task,
                    // and Timer_Tick polls that same queue.
                    if(Is1001)
                    {
                        OneDownTask.DoDownTask(data.id, path, url);
                    }
                    else
                    {
                        DoDownTask(data.id, path, url);
                    }
                    
                    // Both buttons stay disabled until Timer_Tick sees the task finish.
                    buy.IsEnabled = false;
                    reDown.IsEnabled = false;
                    // The existing timer is reused after a re-download; Tick stops it without
                    // clearing it, so this only creates one the first time and starts it each time.
                    if (timer == null)
                    {
                        timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromMilliseconds(100);
                        timer.Tick += Timer_Tick;
                    }
                    timer.Start();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The two branches differ only in which queue is asked for the task. While the task
        /// exists, it shows progress; once it is gone, the flags are re-read from TInfo.downPack,
        /// the buttons come back, and polling stops.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (Is1001)
            {
                var down = OneDownTask.FindDownTask(data.id);
                if (down == null)
                {
                    bar.Visibility = Visibility.Hidden;
                    isDownOver = TInfo.downPack.ContainsKey(data.id) && File.Exists(TInfo.downPack[data.id]);
                    if (isDownOver)
                    {
                        selfFile = TInfo.downPack[data.id];
                    }
                    buy.IsEnabled = true;
                    reDown.IsEnabled = true;
                    ChangeButton();
                    timer.Stop();
                }
                else
                {
                    bar.Visibility = Visibility.Visible;
                    // Progress as a percentage of the size from the item data: 2,097,152 of
                    // 8,388,608 bytes gives 25, shown as "25%".
                    bar.Value = down.now * 100 / data.file_size;
                    buy.Content = bar.Value.ToString() + "%";
                }
            }
            else
            {
                var down = FindDownTask(data.id);
                if (down == null)
                {
                    bar.Visibility = Visibility.Hidden;
                    isDownOver = TInfo.downPack.ContainsKey(data.id) && File.Exists(TInfo.downPack[data.id]);
                    if (isDownOver)
                    {
                        selfFile = TInfo.downPack[data.id];
                    }
                    buy.IsEnabled = true;
                    reDown.IsEnabled = true;
                    ChangeButton();
                    timer.Stop();
                }
                else
                {
                    bar.Visibility = Visibility.Visible;
                    bar.Value = down.now * 100 / data.file_size;
                    buy.Content = bar.Value.ToString() + "%";
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread. On success it stores the new balance and rebuilds the purchase
        /// list from the reply, then sets isBuyOver for the completion handler.
        /// </summary>
        private void BuyWork_DoWork(object sender, DoWorkEventArgs e)
        {
            DJo doc = BuyItem(TUser.token, data.id);
            if (doc.code == 1)
            {
                TUser.fb = doc.json.Value<int>("fb");
                var buy = doc.json.GetValue("buy");
                if(buy != null)
                {
                    TUser.buyItems.Clear();
                    // The list comes as comma-separated ids, "3,7,12" giving 3, 7, 12; an empty
                    // string splits to one empty entry, so the list stays empty.
                    string[] upkey = doc.json.Value<string>("buy").Split(',');
                    if(upkey[0].Length > 0)
                    {
                        for(int i=0;i<upkey.Length;i++)
                        {
                            TUser.buyItems.Add(int.Parse(upkey[i]));
                        }
                    }
                }

                if(TUser.buyItems.IndexOf(data.id)>=0)
                {
                    isBuyOver = true;
                }
            }
            e.Result = doc.code;
        }

        private void BuyWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The button is re-enabled whatever the result. Each known failure code gets its own
            // message, and ChangeButton then shows the state isBuyOver was left in.
            int code = (int)e.Result;
            buy.IsEnabled = true;
            if (code == 1)
            {
                MessageBox.Show(main, T("购买成功！"), T("提示"));
                // On success both the parent's balance and the main window's user display are
                // refreshed.
                main.updateFB();
                MainWindow.updateUser();
            }
            else if (code == -1)
            {
                MessageBox.Show(main, T("您的账户最近有可疑操作,请重新登陆后再试"), T("提示"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (code == -2)
            {
                MessageBox.Show(main, T("您的账户余额不足，无法兑换"), T("提示"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (code == -3)
            {
                MessageBox.Show(main, T("所兑换的物品不见了,您的兑换券未扣除"), T("提示"));
            }
            else if (code == -4)
            {
                MessageBox.Show(main, T("参数异常"), T("提示"));
            }

            ChangeButton();
        }

        /// <summary>
        /// Replaces every character the platform forbids in file names with '_': "a:b?" gives
        /// "a_b_". A name made only of dots and spaces, such as "..", gets a leading '_' and
        /// becomes "_..".
        /// </summary>
        private static string ToFileName(string value)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                value = value.Replace(c, '_');
            }
            if (value.Trim('.', ' ').Length == 0)
            {
                value = "_" + value;
            }
            return value;
        }

        /// <summary>
        /// Fetches a fresh link and downloads again, through the same handlers as the first
        /// download.
        /// </summary>
        private void reDown_Click(object sender, RoutedEventArgs e)
        {
            BackgroundWorker downWork = new BackgroundWorker();
            downWork.RunWorkerCompleted += DownWork_RunWorkerCompleted;
            downWork.DoWork += DownWork_DoWork;
            downWork.RunWorkerAsync();
        }

        /// <summary>
        /// Sets the main button from the flags, checked in order: downloaded, then owned, then not
        /// owned.
        /// </summary>
        private void ChangeButton()
        {
            if (isDownOver)
            {
                buy.Style = FindResource("RedButton") as Style;
                // Package and key suffixes, and picture suffixes in sort1 0 to 3, get the use
                // label; mod suffixes get their own label; everything else gets the file-location
                // label.
                if (data.suffix.IndexOf("avgres") >= 0 || data.suffix.IndexOf("avgkey") >= 0
                     || ((data.sort1 == 0 || data.sort1 == 1 || data.sort1 == 2 || data.sort1 == 3) && (data.suffix.IndexOf(".jpg") >= 0 || data.suffix.IndexOf(".png") >= 0 || data.suffix.IndexOf(".gif") >= 0 || data.suffix.IndexOf(".jpeg") >= 0)))
                {
                    buy.Content = T("入库使用");
                }
                else if (data.suffix.IndexOf("avgmod") >= 0)
                {
                    buy.Content = T("回放");
                }
                else
                {
                    buy.Content = T("文件位置");
                }

                // Re-download is offered only once a local file exists.
                reDown.Visibility = Visibility.Visible;
            }
            else if (isBuyOver)
            {
                buy.Style = FindResource("RedButton") as Style;
                buy.Content = T("开始下载");
                reDown.Visibility = Visibility.Hidden;
            }
            else
            {
                buy.Style = FindResource("WhiteButton") as Style;
                buy.Content = T("获取所有权");
                reDown.Visibility = Visibility.Hidden;
            }
        }
    }
}
