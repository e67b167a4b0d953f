/*
 * Runs the editor's main window. At startup it loads the saved tool settings and language, shows
 * one of three start dialogs, then opens a project and builds the editing plane that matches the
 * project's game type: an RPG map plane, an ARPG map plane, or an AVG story plane. The three plane
 * fields, RV.NowProject and RV.isSave are the shared state most handlers check. Most map-tool
 * handlers return early unless a map plane exists, the AVG tools need the AVG plane, and closing
 * or switching a project asks for confirmation unless RV.isSave is set. Menu items, toolbar
 * buttons and keyboard command bindings mostly forward to a few shared methods such as
 * MOpenProject, MCreatProject, Revoke, MenuItem_Click_9 and Tool_Pack_Click. Test runs save the
 * project, start an external player process and keep a modal WTest window open until that process
 * exits, while a background thread renews the login token every five minutes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using GarneLix.window;
using garneLix;
using Microsoft.Win32;
using GarneLix.Root;
using GarneLix.Data;
using Newtonsoft.Json.Linq;
using GarneLix.Contrl;
using System.Threading;
using System.Diagnostics;
using garneLix.mod;
using garneLix.window;
using System.Windows.Interop;
using System.Drawing.Text;
using NAudio.Wave;
using System.Windows.Threading;
using Steamworks;
using System.Security.Policy;
using System.Web;
using garneLix.WindowAVG;
using garneLix.AVGMakerActor;
using garneLix.DataAvg;
using garneLix.SelfUI;

namespace GarneLix
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        //窗口对象
        public WLaunch wLaunch;

        /// <summary>
        /// Set only on the start path used when the build is neither Steam nor selviza; the other
        /// paths keep their login dialogs in locals.
        /// </summary>
        public WLogo wLogin;

        /// <summary>
        /// Created in StartProject and read inside runToekn itself as the loop condition, so it
        /// must be assigned before the thread body runs; Start is called after the assignment,
        /// which keeps that order.
        /// </summary>
        public Thread tokenThread;
        /// <summary>
        /// RPG模式的地图编辑平面
        /// </summary>
        public iFMainPlane mainPlane;

        /// <summary>
        /// ARPG模式的地图编辑平面
        /// </summary>
        public iFMainPlaneARPG mainPlaneARPG;

        /// <summary>
        /// AVG模式的编辑平面
        /// </summary>
        public garneLix.ContrlAVG.MainPlane mainPlaneAVG;

        /// <summary>
        /// 用户插件页面
        /// </summary>
        public iFUserControl mainUser;

        /// <summary>
        /// 还原时的窗口位置和大小
        /// </summary>
        Rect rcnormal;

        public MainWindow()
        {
            // RV.TInfo must be loaded before setLanguage, because setLanguage reads
            // RV.TInfo.language. Both run before InitializeComponent, so the language dictionary
            // is already merged into the application resources when the XAML is loaded.
            RV.TInfo = DTools.load();
            setLanguage();
            InitializeComponent();
            SourceInitialized += MainWindow_SourceInitialized;
        }

        /// <summary>
        /// The window handle exists only once SourceInitialized fires. WindowInteropHelper.Handle
        /// is still zero in the constructor, so the message hook can't be added there.
        /// </summary>
        void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            IntPtr hWnd = helper.Handle;
            HwndSource source = HwndSource.FromHwnd(hWnd);
            source.AddHook(new HwndSourceHook(Hook));
        }

        /// <summary>
        /// Runs for every Win32 message sent to this window. On message 0x200, the Win32 mouse-move
        /// message, a pending AVG drop indicator is hidden through canvas.hideDrop and the
        /// RV.isDropAvg flag is cleared, so the hide happens once per drop. The hook returns
        /// IntPtr.Zero and never sets handled, so WPF still processes every message as usual.
        /// </summary>
        private IntPtr Hook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg == 0x200)
            {
                if (RV.isDropAvg && mainPlaneAVG != null)
                {
                    mainPlaneAVG.canvas.hideDrop();
                    RV.isDropAvg = false;
                }
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Steam开启了
        /// </summary>
        DispatcherTimer steam_timer;

        /// <summary>
        /// Kept in a field so the delegate handed to Steamworks stays referenced and isn't
        /// collected while native code may still call it.
        /// </summary>
        SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
        /// <summary>
        /// Has the SteamAPIWarningMessageHook_t shape; it forwards each Steam warning or debug line
        /// to RF.Log unchanged and ignores nSeverity.
        /// </summary>
        static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText)
        {
            RF.Log(pchDebugText.ToString());
        }
        /// <summary>
        /// Timer callback on the UI thread. SteamAPI.RunCallbacks delivers queued Steamworks
        /// callbacks and must be called repeatedly, so nothing is pumped until RV.SteamInit is
        /// true.
        /// </summary>
        private void Steam_timer_Tick(object sender, EventArgs e)
        {
            if (!RV.SteamInit)
                return;

            SteamAPI.RunCallbacks();
        }

        /// <summary>
        /// Startup runs in a fixed order: language, fonts, shared helper windows and collections,
        /// RV.MainWindow, window size, menus disabled, then the modal start dialog. The start
        /// dialog blocks here, so everything it or StartProject reads through RV must already be
        /// set up above it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //主页面初始化
            Popup popup = this.Resources["userpopup"] as Popup;
            // The user popup lives in the window resources. Its child is kept in mainUser, and
            // Menu_User_Click later fetches the same popup again to open it.
            mainUser = popup.Child as iFUserControl;
            // In selviza mode a language of 0 (never chosen) is forced to 2 and saved, so no language
            // dialog is shown. In other modes, 0 opens the picker below.
            if (RV.Is1001)
            {
                if (RV.TInfo.language == 0)
                {
                    RV.TInfo.language = 2;
                    setLanguage();
                    RV.TInfo.save();
                }
            }
            else
            {
                //从来不用过
                if (RV.TInfo.language == 0)
                {
                    WLanguage wl = new WLanguage();
                    wl.Owner = this;
                    var wll = wl.ShowDialog();
                    if (wll == true)
                    {
                        //关了
                        setLanguage();
                    }
                    //保存
                    RV.TInfo.save();
                }
            }
            // RV.fonts is reset to an empty collection on every start. The selviza branch loads
            // its bundled font into a separate local collection rather than into RV.fonts.
            RV.fonts = new PrivateFontCollection();
            //自定义自带的字体
            if (RV.Is1001)
            {
                // The font file is read from the program's install folder. Families[0] is the
                // first family in that file, and a copy is written into the project work path so
                // the project has the font with it.
                var fpath = AppDomain.CurrentDomain.BaseDirectory + "script/selviza/WuLiFont.ttf";
                PrivateFontCollection fontCollection = new PrivateFontCollection();
                fontCollection.AddFontFile(fpath);
                RV.Font = fontCollection.Families[0];
                //复制附加字体
                RP.FileCopy(fpath, RV.WorkPath + "\\WuLiFont.ttf");

                // RV.WPlayer is created only in the selviza build, so it stays null elsewhere;
                // that is why the test-run methods call RV.WPlayer?.Stop() with a null check.
                RV.WPlayer = new WaveOut();
            }
            else
            {
                // Other builds use the family name of the system's default font and add no font
                // file.
                RV.Font = new System.Drawing.FontFamily(System.Drawing.SystemFonts.DefaultFont.Name);
            }
            //初始化字体库
            RV.FontIndex = new Dictionary<string, string>();
            // RF.InitFonts runs after RV.FontIndex is created, because it starts from that empty
            // dictionary.
            RF.InitFonts();

            //初始化提示和对话窗口
            RV.Tips = new WTips();
            // Each helper window is shown once and then hidden, so a live window already exists
            // before any later tip or talk call needs it; the two windows are reused rather than
            // rebuilt.
            RV.Tips.Show();
            RV.Tips.Visibility = Visibility.Hidden;
            RV.Talks = new WTalk();
            RV.Talks.Show();
            RV.Talks.Visibility = Visibility.Hidden;
            //初始化地图剪切板
            RV.MapCut = new List<byte[]>();
            //初始化音乐播放器
            RV.MPlayer = new System.Windows.Media.MediaPlayer();
            //初始化商店物品
            RV.ShopItems = new Dictionary<int, garneLix.shop.data.SDItem>();

            // RV.MainWindow is set before the maximize call and the start dialogs, so code reached
            // from those dialogs can find this window through RV.
            RV.MainWindow = this;
            // Restores the maximized state saved last time. btnMaximize_Click records the current
            // bounds in rcnormal first, so restoring later returns to the size the XAML gave the
            // window.
            if (RV.TInfo.isMaxWin)
            {
                btnMaximize_Click(null, null);
            }
            //主界面不显示
            VisibleMainPlane(false);

            //初始化ComboBox
            RV.CB = new Dictionary<string, garneLix.Root.RC>();
            RV.CBB = new Dictionary<string, garneLix.Root.RC>();

            // Three start paths: the Steam build uses a Steam login dialog, the selviza build its own
            // login dialog, and every other build WLogo. In each, a true dialog result goes on to
            // StartProject and anything else closes the main window.
            if (RV.IsSteam)
            {
                this.Title = "garneLix AVG";
                mainTitle.Content = "garneLix AVG";
                // When Steam initialization failed, the user sees a message and the window closes
                // without any project being opened.
                if (RV.SteamInit)
                {
                    WSteamLogin tt = new WSteamLogin();
                    tt = new WSteamLogin();
                    tt.Owner = this;
                    var tl = tt.ShowDialog();
                    if (tl == true)
                    {
                        //运行工程
                        StartProject();
                    }
                    else
                    {
                        //关闭窗口
                        RW.CloseMainWin(this);
                    }
                }
                else
                {
                    MessageBox.Show("Steam init FAIL, please exit the program.");
                    RW.CloseMainWin(this);
                }
            }
            else
            {
                if (RV.Is1001)
                {
                    this.Title = RF.T("1001issue") ;
                    mainTitle.Content= RF.T("1001issue");
                    //显示首页登录窗口
                    garneLix._selviza.OneWLogo tlogin = new garneLix._selviza.OneWLogo();
                    tlogin.Owner = this;
                    var tl = tlogin.ShowDialog();
                    if (tl == true)
                    {
                        //运行工程
                        StartProject();
                    }
                    else
                    {
                        //关闭窗口
                        RW.CloseMainWin(this);
                    }

                }
                else
                {
                    this.Title = "garneLix AVG";
                    mainTitle.Content = "garneLix AVG";
                    //显示首页登录窗口
                    wLogin = new WLogo(true);
                    wLogin.Owner = this;
                    var tl = wLogin.ShowDialog();
                    if (tl == true)
                    {
                        //运行工程
                        StartProject();
                    }
                    else
                    {
                        //关闭窗口
                        RW.CloseMainWin(this);
                    }
                }
            }
        }

        /// <summary>
        /// 该窗口获取到的网址
        /// </summary>
        /// <param name="win"></param>
        /// <param name="url"></param>
        private void Web_onUrl(WWebWPF win, string url)
        {
            // RN.Send returns a DJo. Only code 0 logs the user in; any other code leaves RV.TUser
            // unchanged and the web window open.
            DJo js = RN.Send(url);
            if (js.code == 0)
            {
                garneLix._selviza.OneQQUser qu = new garneLix._selviza.OneQQUser();
                string token = js.json.Value<string>("access_token");
                string openId = js.json.Value<string>("openId");
                string userId = js.json.Value<string>("openId");
                qu.Get_qqUserInfo(token, win.listArray);
                RF.Log("写入值");
                // Only whether the token is empty is logged; the token value itself is masked with
                // asterisks.
                RF.Log("token:" + (string.IsNullOrEmpty(token) ? "" : "******"));
                RF.Log("openId:" + openId);
                RF.Log("userId:" + userId);
                RV.TUser = new DUser();
                RV.TUser.facePath = qu.figureurl_qq_2;
                RV.TUser.username = qu.nickname;
                // The fixed buyTime of -999 and uid of 1001 are stored as they are. Because
                // updateUser tests only uid < 0, a uid of 1001 shows the nickname as the menu
                // header.
                RV.TUser.buyTime = -999;
                RV.TUser.uid = 1001L;
                RV.TUser.token = token;
                RV.TUser.openId = openId;
                RV.TUser.userId = userId;
                updateUser();
                win.Close();
            }
        }

        private void Web_onGetCookie(WWeb win, string cookie, string url)
        {
            // Acts only when the URL contains the given marker and the cookie string has the named
            // entry. Otherwise the call does nothing.
            if (url.IndexOf("login-portal.example") >= 0)
            {
                var cookies = RF.CookieDecode(cookie);
                if (cookies.ContainsKey("R5223909_18_userinfo"))
                {
                    // The entry is URL-decoded and then split on '&', and the value after '=' in
                    // the first two pairs is taken. For example "a=1&b=2" gives contact "1" and
                    // alias "2". A value with fewer than two pairs, or a pair without '=', makes
                    // the indexing throw.
                    var w = HttpUtility.UrlDecode(cookies["R5223909_18_userinfo"]).Split('&');
                    var contact = w[0].Split('=')[1];
                    var alias = w[1].Split('=')[1];
                    RF.Log("写入值:" + contact + "," + alias);
                }
            }
        }
        /// <summary>
        /// 开始项目展示，设置好工作路径后触发，统一操作
        /// </summary>
        private void StartProject()
        {
            // A non-empty RV.startPath opens that project directly. Otherwise the modal WLaunch
            // picker handles project choice. Either way the token thread is started afterwards.
            if (RV.startPath != null && RV.startPath != "")
            {//直接开启项目
                //读取项目
                if (RP.openProject(RV.startPath))
                {
                    int listedIndex = -1;
                    // Looks up the opened project in the recent list by projectKey. If the key
                    // appears more than once, the loop keeps the last matching index.
                    for (int i = 0; i < RV.TInfo.oldpj.Count; i++)
                    {
                        DTools.pjmin pj = RV.TInfo.oldpj[i];
                        if (pj.projectKey == RV.NowProject.key)
                        {
                            listedIndex = i;
                        }
                    }
                    if (listedIndex == -1)
                    {//没有打开过
                        DTools.pjmin recent = new DTools.pjmin();
                        recent.Name = RV.NowProject.name;
                        recent.setTime();
                        recent.projectKey = RV.NowProject.key;
                        recent.workPath = RV.WorkPath;
                        // A project opened for the first time goes to the front of the recent
                        // list. For example, with [A, B, C], opening a new project D gives [D, A,
                        // B, C]. The list is saved right away.
                        RV.TInfo.oldpj.Insert(0, recent);
                        RV.TInfo.save();
                    }
                    else
                    {//打开过了
                        // A project already in the list moves to the front. For example, with [A,
                        // B, C], opening B finds index 1; removing it leaves [A, C], and inserting
                        // it at the front gives [B, A, C].
                        DTools.pjmin recent = RV.TInfo.oldpj[listedIndex];
                        RV.TInfo.oldpj.RemoveAt(listedIndex);
                        RV.TInfo.oldpj.Insert(0, recent);
                        RV.TInfo.save();
                    }
                    //关闭原来的编辑页面
                    if (mainPlane != null) mainPlane.close();
                    if (mainPlaneARPG != null) mainPlaneARPG.close();
                    if (mainPlaneAVG != null) mainPlaneAVG.close();
                    //开放保存按钮
                    VisibleMainPlane(true);
                }
            }
            else
            {//选择项目状态
                // WLaunch gets this window so that it can start the project itself. ShowDialog
                // blocks until the picker closes, and only then does the token thread start.
                wLaunch = new WLaunch(this);
                wLaunch.Owner = this;
                wLaunch.ShowDialog();
            }

            //启动Token读取线程
            tokenThread = new Thread(runToekn);
            tokenThread.IsBackground = true;
            tokenThread.Start();
        }

        /// <summary>
        /// 启动Token读取线程方法
        /// </summary>
        public void runToekn()
        {
            try
            {
                // The selviza build never renews tokens, so the thread returns at once.
                if (RV.Is1001)
                    return;
                while (tokenThread.ThreadState != System.Threading.ThreadState.Aborted)
                {
                    Console.WriteLine("更新账号登录状态");
                    // Users with uid -1 are skipped. The thread keeps sleeping and checking, so
                    // renewal starts again once a login sets a different uid.
                    if (RV.TUser.uid != -1)
                    {
                        //进行账户更新
                        bool st = RN.NextToken(RV.TUser.token);
                        update upd = new update(updateGo);
                        // RN.NextToken runs on this worker thread. The result is marshalled to the
                        // UI thread with Dispatcher.Invoke, because updateGo changes RV.TUser and
                        // the menu header.
                        this.Dispatcher.Invoke(upd, st);
                    }
                    // 300000 ms is 5 minutes. The first check happens right after start, and the
                    // next one comes 5 minutes later.
                    Thread.Sleep(300000);//5分钟一次
                }

            }
            catch (ThreadAbortException e)
            {
                RF.Log(e.Message);
            }
        }
        /// <summary>
        /// A delegate type with the shape of updateGo, so Dispatcher.Invoke can pass the bool
        /// result as its argument.
        /// </summary>
        private delegate void update(bool bl);
        /// <summary>
        /// 真实更新状态
        /// </summary>
        public void updateGo(bool bl)
        {
            // A failed renewal resets the user to a logged-out state (uid -1, fb 0, buyTime -1 and
            // the "notLogin" text) and refreshes the menu header. Because uid is now -1, the token
            // thread skips further renewals.
            if (bl)
            {
                Console.WriteLine("更新成功");
            }
            else
            {
                RV.TUser.uid = -1;
                RV.TUser.username = RF.T("notLogin");
                RV.TUser.fb = 0;
                RV.TUser.buyTime = -1;
                updateUser();
                Console.WriteLine("Token失效，修改账户状态为未登录");
            }
        }

        /// <summary>
        /// 设置界面可见性
        /// </summary>
        /// <param name="vis"></param>
        public void VisibleMainPlane(bool vis)
        {
            // Every project-dependent menu and toolbar control is enabled or disabled together.
            // Calling this with false, as Window_Loaded does, disables all of them until a project
            // is open.
            Menu_Save.IsEnabled = vis;
            Menu_Close.IsEnabled = vis;
            Menu_Back.IsEnabled = vis;
            Menu_Set.IsEnabled = vis;
            Menu_Value.IsEnabled = vis;
            Menu_Res.IsEnabled = vis;
            Menu_Run.IsEnabled = vis;
            Menu_Pack.IsEnabled = vis;
            Menu_Mod.IsEnabled = vis;
            Menu_OpenProject.IsEnabled = vis;
            Tool_Save.IsEnabled = vis;
            Tool_Back.IsEnabled = vis;
            Tools1.IsEnabled = vis;
            Tools2.IsEnabled = vis;
            Tools3.IsEnabled = vis;
            penMode.IsEnabled = vis;
            levelMode.IsEnabled = vis;
            Tools5.IsEnabled = vis;
            Tool_Set.IsEnabled = vis;
            Tool_Value.IsEnabled = vis;
            Tool_Res.IsEnabled = vis;
            Tool_Run.IsEnabled = vis;
            Tool_RunPhone.IsEnabled = vis;
            Tool_Pack.IsEnabled = vis;
            Tool_Zoom1.IsEnabled = vis;
            Tool_Zoom2.IsEnabled = vis;
            Tool_ZoomCombo.IsEnabled = vis;
            Tool_Script.IsEnabled = vis;
            Tool_Mod.IsEnabled = vis;
            Tool_Stop.IsEnabled = vis;
            Tool_UI.IsEnabled = vis;
            if (vis)
            {
                // The status bar starts with the zoom entry currently selected in ToolZc, so
                // ToolZc must have a selected item at this point.
                bottom_title.Content = RF.T("mapSize") + ToolZc.SelectedItem.ToString();
                //根据模式显示
                if (RV.NowProject.gameType == 0)
                {//回合制
                    // gameType 0 gets the RPG map plane. init runs after the plane has been added
                    // to mainG.
                    mainPlane = new iFMainPlane();
                    mainG.Children.Add(mainPlane);
                    mainPlane.init();

                    Tools4.Visibility = Visibility.Collapsed;
                    level3.Content = RF.T("toolLevel3");
                    level2.Content = RF.T("toolLevel2");
                    level1.Content = RF.T("toolLevel1");
                    Tools2.IsChecked = true;
                    bottom_stack_1.Visibility = Visibility.Visible;
                }
                else if (RV.NowProject.gameType == 1)
                {
                    // gameType 1 gets the ARPG plane and is the only mode that shows Tools4. The
                    // three layer buttons get different labels in this mode.
                    mainPlaneARPG = new iFMainPlaneARPG();
                    mainG.Children.Add(mainPlaneARPG);
                    mainPlaneARPG.init();

                    Tools4.Visibility = Visibility.Visible;
                    level3.Content = RF.T("toolLevel6");
                    level2.Content = RF.T("toolLevel5");
                    level1.Content = RF.T("toolLevel4");
                    Tools2.IsChecked = true;
                    bottom_stack_1.Visibility = Visibility.Visible;
                }
                // This check is separate from the chain above, so for types 0 and 1 the else
                // branch below also runs and restores the map-mode toolbar after the plane is
                // built.
                if (RV.NowProject.gameType == 2)
                {
                    // In the AVG mode the six key gestures are moved to F19, so S, B, E, Z, T and
                    // V no longer trigger the map commands. The else branch puts those letters
                    // back when a map project is opened.
                    key1.Key = Key.F19;
                    key2.Key = Key.F19;
                    key3.Key = Key.F19;
                    key4.Key = Key.F19;
                    key6.Key = Key.F19;
                    key11.Key = Key.F19;
                    Tools1.Visibility = Visibility.Collapsed;
                    Tools2.Visibility = Visibility.Collapsed;
                    Tools3.Visibility = Visibility.Collapsed;
                    Tools4.Visibility = Visibility.Collapsed;
                    Tools5.Visibility = Visibility.Collapsed;
                    penMode.Visibility = Visibility.Collapsed;
                    levelMode.Visibility = Visibility.Collapsed;
                    Tool_Res.Visibility = Visibility.Collapsed;
                    l3.Visibility = Visibility.Collapsed;
                    l2.Visibility = Visibility.Collapsed;
                    bottom_stack_1.Visibility = Visibility.Collapsed;
                    bottom_stack_2.Visibility = Visibility.Visible;
                    Tool_Find.Visibility = Visibility.Visible;
                    Tool_Replace.Visibility = Visibility.Visible;
                    Tool_Maker.Visibility = Visibility.Visible;
                    Menu_Res.Visibility = Visibility.Collapsed;

                    // The AVG plane is added to mainG and initialized after the toolbar changes.
                    // Its find, replace and actor-maker tools are shown only in this mode.
                    mainPlaneAVG = new garneLix.ContrlAVG.MainPlane();
                    mainG.Children.Add(mainPlaneAVG);
                    mainPlaneAVG.init();
                }
                else
                {
                    // Map modes bind the six gestures to the S, B, E, Z, T and V keys again and
                    // hide the AVG-only tools.
                    key1.Key = Key.S;
                    key2.Key = Key.B;
                    key3.Key = Key.E;
                    key4.Key = Key.Z;
                    key6.Key = Key.T;
                    key11.Key = Key.V;
                    Tools1.Visibility = Visibility.Visible;
                    Tools2.Visibility = Visibility.Visible;
                    Tools3.Visibility = Visibility.Visible;
                    if (RV.NowProject.gameType == 1)
                        Tools4.Visibility = Visibility.Visible;
                    Tools5.Visibility = Visibility.Visible;
                    penMode.Visibility = Visibility.Visible;
                    levelMode.Visibility = Visibility.Visible;
                    Tool_Res.Visibility = Visibility.Visible;
                    l3.Visibility = Visibility.Visible;
                    l2.Visibility = Visibility.Visible;
                    bottom_stack_1.Visibility = Visibility.Visible;
                    bottom_stack_2.Visibility = Visibility.Collapsed;
                    Menu_Res.Visibility = Visibility.Visible;
                    Tool_Find.Visibility = Visibility.Collapsed;
                    Tool_Replace.Visibility = Visibility.Collapsed;
                    Tool_Maker.Visibility = Visibility.Collapsed;
                }


                // The activation reminder takes priority. The self-code message appears only for
                // activated users for whom RF.NoSelfProject returns true.
                if (!RV.TUser.isActivity)
                {//没有激活
                    var d = new WBuyTips();
                    d.Owner = this;
                    d.ShowDialog();
                }
                else if (RF.NoSelfProject())
                {//包含了Self代码
                    MessageBox.Show(RF.T("noSelfProject"));
                }
                // Map projects whose settings code is below 17 hide the UI editor, and
                // MenuItem_Click_11 then offers the upgrade at once. If the user accepts, Tool_UI
                // is shown again.
                if (RV.NowProject.gameType < 2 && DSet.code < 17)
                {
                    Tool_UI.Visibility = Visibility.Collapsed;
                    MenuItem_Click_11(null, null);
                }
                //绘图工具
                switch (RV.PInfo.LAST_PEN)
                {
                    // Restores the last drawing tool. Setting IsChecked raises the matching
                    // _Checked handler, which pushes the pen to the plane. LAST_PEN 5 selects
                    // Tools4, whose handler stores 5. Value 3 selects no button here, so the
                    // earlier Tools2 choice stays for map modes. Unknown values fall back to
                    // Tools2.
                    case 0:
                        Tools1.IsChecked = true;
                        break;
                    case 1:
                        Tools2.IsChecked = true;
                        break;
                    case 2:
                        Tools3.IsChecked = true;
                        break;
                    case 3:
                        break;
                    case 4:
                        Tools5.IsChecked = true;
                        break;
                    case 5:
                        Tools4.IsChecked = true;
                        break;
                    default:
                        Tools2.IsChecked = true;
                        break;
                }
            }
            else
            {
                bottom_stack_1.Visibility = Visibility.Hidden;
                bottom_stack_2.Visibility = Visibility.Hidden;
                // Removing the planes from the grid takes them off screen; the plane fields are
                // then cleared, so checks that test all three planes see no plane open.
                mainG.Children.Clear();//清楚编辑平面
                if (mainPlane != null)
                {
                    mainPlane = null;
                }
                if (mainPlaneARPG != null)
                {
                    mainPlaneARPG = null;
                }
                if (mainPlaneAVG != null)
                {
                    mainPlaneAVG = null;
                }
            }
            // Only the map planes have their Visibility set here. After the false branch these
            // fields are already null, so this affects only planes created by a true call.
            if (mainPlane != null) mainPlane.Visibility = vis ? Visibility.Visible : Visibility.Hidden;
            if (mainPlaneARPG != null) mainPlaneARPG.Visibility = vis ? Visibility.Visible : Visibility.Hidden;
        }

        #region 菜单逻辑处理


        /// <summary>
        /// 设置界面改变大小的部分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // The window counts as maximized when its width is the work area plus the 2 px
                // btnMaximize_Click adds, as in sizeWin_Click.
                if (this.ActualWidth - 2 == SystemParameters.WorkArea.Width)
                {
                    btnNormal_Click(null, null);
                }
                else
                {
                    btnMaximize_Click(null, null);
                }
            }
            else
            {
                // Any press other than a double click starts moving the window through
                // RW.MoveTheWinDown.
                RW.MoveTheWinDown(this);
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeWin_Click(object sender, RoutedEventArgs e)
        {

            // Pen and tool settings in RV.PInfo are saved before the unsaved-project check, so
            // they are kept even if the user cancels closing.
            if (RV.PInfo != null) RV.PInfo.Save();
            if ((mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) || RV.NowProject == null || RV.isSave)
            {
                RW.CloseMainWin(this);
                return;
            }
            if (MessageBox.Show(this, RF.T("dlogCloseTips"), RF.T("dlogCloseTi"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                RW.CloseMainWin(this);
                return;
            }
        }
        /// <summary>
        /// 还原和最大化改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sizeWin_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same 2 px width rule as Grid_MouseDown. For example, a 1920-wide work area
            // counts as maximized when ActualWidth is 1922.
            if (this.ActualWidth - 2 == SystemParameters.WorkArea.Width)
            {
                btnNormal_Click(null, null);
                return;
            }
            btnMaximize_Click(null, null);
        }
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void minWin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }
        #endregion

        /// <summary>
        /// 关闭菜单子项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 打包菜单项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            Tool_Pack_Click(null, null);
        }

        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            // The window is maximized by hand rather than through WindowState. It is placed at
            // (-1, -1) and made 2 px larger than the work area in each direction. For example, a
            // 1920×1040 work area gives a 1922×1042 window that goes 1 px past every edge. The
            // earlier bounds are saved in rcnormal first.
            rcnormal = new Rect(this.Left, this.Top, this.Width, this.Height);
            this.Left = -1;
            this.Top = -1;
            var workArea = SystemParameters.WorkArea;
            this.Width = workArea.Width + 2;
            this.Height = workArea.Height + 2;
            RV.TInfo.isMaxWin = true;
            RV.TInfo.save();
        }

        /// <summary>
        /// 还原
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            // Restores the bounds that the last btnMaximize_Click stored. Before any maximize,
            // rcnormal is an empty Rect, so this gives a zero size at (0, 0).
            this.Left = rcnormal.Left;
            this.Top = rcnormal.Top;
            this.Width = rcnormal.Width;
            this.Height = rcnormal.Height;
            RV.TInfo.isMaxWin = false;
            RV.TInfo.save();
        }

        /// <summary>
        /// 窗口大小发生变化触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A window that grows more than 10 px beyond the work area in either direction, for
            // example to 1940 wide on a 1920 work area, is returned to Normal state and then sized
            // with the hand-made maximize above.
            if (this.ActualHeight - 10 > SystemParameters.WorkArea.Height || this.ActualWidth - 10 > SystemParameters.WorkArea.Width)
            {
                this.WindowState = WindowState.Normal;
                btnMaximize_Click(null, null);
            }
        }

        /// <summary>
        /// 创建项目方法
        /// </summary>
        private void MCreatProject()
        {
            // Creating a project first closes the current one (asking about unsaved changes) and
            // hides the planes. It stops if the user cancels.
            if (!closeProject(true)) return;
            // RV.NowProject is cleared before WNewProject opens, so while the dialog is up no
            // project counts as open.
            RV.NowProject = null;
            //新建项目
            WNewProject np = new WNewProject(this, false);
            np.Owner = this;
            if (mainPlane != null) mainPlane.close();
            if (mainPlaneARPG != null) mainPlaneARPG.close();
            if (mainPlaneAVG != null) mainPlaneAVG.close();
            np.ShowDialog();
        }

        /// <summary>
        /// 打开项目方法
        /// </summary>
        private void MOpenProject()
        {
            // Unsaved changes are confirmed before RP.openProject loads the new project, so
            // cancelling the prompt leaves the current project as it is.
            if (!closeProject(false)) return;
            //读取项目
            if (RP.openProject(null))
            {
                VisibleMainPlane(false);
                int listedIndex = -1;
                for (int i = 0; i < RV.TInfo.oldpj.Count; i++)
                {
                    DTools.pjmin pj = RV.TInfo.oldpj[i];
                    if (pj.projectKey == RV.NowProject.key)
                    {
                        listedIndex = i;
                    }
                }
                if (listedIndex == -1)
                {//没有打开过
                    DTools.pjmin recent = new DTools.pjmin();
                    recent.Name = RV.NowProject.name;
                    recent.setTime();
                    recent.projectKey = RV.NowProject.key;
                    recent.workPath = RV.WorkPath;
                    RV.TInfo.oldpj.Insert(0, recent);
                    RV.TInfo.save();
                }
                else
                {//打开过了
                    DTools.pjmin recent = RV.TInfo.oldpj[listedIndex];
                    RV.TInfo.oldpj.RemoveAt(listedIndex);
                    RV.TInfo.oldpj.Insert(0, recent);
                    RV.TInfo.save();
                }
                //关闭原来的编辑页面
                if (mainPlane != null) mainPlane.close();
                if (mainPlaneARPG != null) mainPlaneARPG.close();
                if (mainPlaneAVG != null) mainPlaneAVG.close();
                //开放保存按钮
                VisibleMainPlane(true);
            }
        }

        /// <summary>
        /// 设置地图放大比例
        /// </summary>
        /// <param name="index"></param>
        private void MZoomMap(int index)
        {
            // The AVG plane has its own zoom, set in zoom_SelectionChanged, so only the map planes
            // respond here.
            if (mainPlane == null && mainPlaneARPG == null) return;
            // Each index maps to a zoom factor in steps of 0.25. Index 0 gives 0.25, index 3 gives
            // 1 and index 7 gives 2, so the ToolZc entries must match this order.
            double[] zooms = new double[] { 0.25, 0.5, 0.75, 1, 1.25, 1.5, 1.75, 2 };
            if (mainPlane != null) mainPlane.mapPlane.setZoom(zooms[index]);
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.setZoom(zooms[index]);
        }

        /// <summary>
        /// 主页的关闭工程方法
        /// </summary>
        /// <returns></returns>
        private bool closeProject(bool hidePlanes)
        {
            // Returns true when there is nothing to close. It returns false only when the user
            // cancels the unsaved-changes prompt. With hidePlanes true the planes are removed
            // before returning; MOpenProject passes false so the current plane stays until the new
            // project has opened.
            if ((mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) || RV.NowProject == null) return true;
            //先将项目保存一遍
            RV.PInfo.Save();
            // RV.isSave decides whether to ask; the prompt appears only when it is false.
            if (RV.isSave)
            {
                if (hidePlanes)
                {
                    VisibleMainPlane(false);
                }
                return true;
            }
            // OK discards the unsaved project changes. Cancel leaves the project and its planes
            // exactly as they were.
            if (MessageBox.Show(this, RF.T("dlogCloseTips"), RF.T("dlogCloseTi"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                if (hidePlanes)
                {
                    VisibleMainPlane(false);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 撤销
        /// </summary>
        private void Revoke()
        {
            // Undo goes to whichever plane is open: the map plane undoes the last map change and
            // the AVG plane undoes the last story change.
            if (RV.NowProject == null) return;
            if (mainPlane != null)
                mainPlane.mapPlane.RevokeMap();
            if (mainPlaneARPG != null)
                mainPlaneARPG.mapPlane.RevokeMap();
            if(mainPlaneAVG!=null)
                mainPlaneAVG.RevokeStory();
        }
        /// <summary>
        /// 打开项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void iFImageButton_Click_1(object sender, RoutedEventArgs e)
        {
            MOpenProject();
        }


        /// <summary>
        /// 点击创建项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void iFImageButton_Click(object sender, RoutedEventArgs e)
        {
            MCreatProject();
        }

        /// <summary>
        /// 改变地图缩放比例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Applies the new zoom first. The last zoom index is stored and the status text
            // updated only for a real selection and once bottom_title exists, which guards against
            // the event firing while the XAML is still loading.
            MZoomMap(ToolZc.SelectedIndex);
            if (ToolZc.SelectedIndex >= 0 && bottom_title != null)
            {
                RV.PInfo.LAST_SIZE = ToolZc.SelectedIndex;
                bottom_title.Content = RF.T("mapSize") + ToolZc.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// 放大图像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Zoom1_Click(object sender, RoutedEventArgs e)
        {
            // Changing SelectedIndex raises ComboBox_SelectionChanged, which applies the zoom.
            // Each step adds 0.25 to the factor.
            ToolZc.SelectedIndex += 1;
        }

        /// <summary>
        /// 缩小图像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Zoom2_Click(object sender, RoutedEventArgs e)
        {
            // Stops at index 0, so the smallest zoom is 0.25.
            if (ToolZc.SelectedIndex > 0)
            {
                ToolZc.SelectedIndex -= 1;
            }
        }


        /// <summary>
        /// 工具点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tools1_Checked(object sender, RoutedEventArgs e)
        {
            // Tools1 disables the pen-mode and layer choices and hides the points panel. It stores
            // 0 as the last pen so that VisibleMainPlane restores it next time.
            if (mainPlane == null && mainPlaneARPG == null) return;
            penMode.IsEnabled = false;
            levelMode.IsEnabled = false;
            RV.PInfo.LAST_PEN = 0;
            if (mainPlane != null) mainPlane.mapPlane.SetPen = 0;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.SetPen = 0;
            points.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 工具点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tools2_Checked(object sender, RoutedEventArgs e)
        {
            // Tools2 and Tools3 turn the pen-mode and layer choices back on and label the pen mode
            // for the tool. They store 1 and 2 as the pen number.
            if (mainPlane == null && mainPlaneARPG == null) return;
            penMode.IsEnabled = true;
            levelMode.IsEnabled = true;
            penModeName.Content = RF.T("toolRadio2");
            RV.PInfo.LAST_PEN = 1;
            if (mainPlane != null) mainPlane.mapPlane.SetPen = 1;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.SetPen = 1;
            points.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 工具点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tools3_Checked(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null) return;
            penMode.IsEnabled = true;
            levelMode.IsEnabled = true;
            penModeName.Content = RF.T("toolRadio3");
            RV.PInfo.LAST_PEN = 2;
            if (mainPlane != null) mainPlane.mapPlane.SetPen = 2;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.SetPen = 2;
            points.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 工具点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tools4_Checked(object sender, RoutedEventArgs e)
        {
            // Stores pen number 3 without changing the enabled state of the pen-mode or layer
            // controls.
            if (mainPlane == null && mainPlaneARPG == null) return;
            RV.PInfo.LAST_PEN = 3;
            if (mainPlane != null) mainPlane.mapPlane.SetPen = 3;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.SetPen = 3;
            points.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 工具点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tools5_Checked(object sender, RoutedEventArgs e)
        {
            // Tools5, pen 4, is the only tool that shows the points panel, and it disables both
            // pen-mode and layer choices.
            if (mainPlane == null && mainPlaneARPG == null) return;
            RV.PInfo.LAST_PEN = 4;
            if (mainPlane != null) mainPlane.mapPlane.SetPen = 4;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.SetPen = 4;
            penMode.IsEnabled = false;
            levelMode.IsEnabled = false;
            points.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 打开设置窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Set_Click(object sender, RoutedEventArgs e)
        {
            // AVG projects (gameType 2) get the AVG settings window and map projects get the map
            // one. RV.NowProject must be set, which VisibleMainPlane ensures by enabling this
            // button only with a project open.
            if (RV.NowProject.gameType == 2)
            {
                WSettingAVG ws = new WSettingAVG();
                ws.Owner = this;
                ws.ShowDialog();
            }
            else
            {
                WSetting ws = new WSetting();
                ws.Owner = this;
                ws.ShowDialog();
            }
        }

        /// <summary>
        /// 修改数值定义窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Value_Click(object sender, RoutedEventArgs e)
        {
            WValue wv = new WValue(false,-1);
            wv.Owner = this;
            wv.ShowDialog();
        }

        /// <summary>
        /// 点击菜单按钮编辑资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Res_Click(object sender, RoutedEventArgs e)
        {
            WRes wr = new WRes();
            wr.Owner = this;
            wr.ShowDialog();
        }

        /// <summary>
        /// 快捷键创建项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CB_NewProject(object sender, ExecutedRoutedEventArgs e)
        {
            MCreatProject();
        }

        /// <summary>
        /// 快捷键打开创建项目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CB_OpenProject(object sender, ExecutedRoutedEventArgs e)
        {
            MOpenProject();
        }

        /// <summary>
        /// 快捷键保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Saving through the shortcut calls the same RP.saveProject(true) as the toolbar and
            // menu save.
            RP.saveProject(true);
        }

        /// <summary>
        /// 快捷键保存测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every shortcut in this window uses the same rule: it works only with a project open
            // and while RV.lockTools is false.
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_CanExecute_1(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_Executed_1(object sender, ExecutedRoutedEventArgs e)
        {
            // The tool shortcuts only check a toolbar button; the button's Checked handler then
            // does the actual work, so both paths behave the same.
            Tools1.IsChecked = true;
        }

        private void CommandBinding_CanExecute_2(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_Executed_2(object sender, ExecutedRoutedEventArgs e)
        {
            Tools2.IsChecked = true;
        }

        private void CommandBinding_CanExecute_3(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_Executed_3(object sender, ExecutedRoutedEventArgs e)
        {
            Tools3.IsChecked = true;
        }

        /// <summary>
        /// 绘制大图快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_CanExecute_4(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        /// <summary>
        /// 绘制大图快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_Executed_4(object sender, ExecutedRoutedEventArgs e)
        {
            Tool_Zoom1_Click(null, null);
        }

        private void CommandBinding_CanExecute_5(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_Executed_5(object sender, ExecutedRoutedEventArgs e)
        {
            Tool_Zoom2_Click(null, null);
        }

        private void CommandBinding_CanExecute_6(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_Executed_6(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CommandBinding_CanExecute_7(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }
        private void CommandBinding_Executed_7(object sender, ExecutedRoutedEventArgs e)
        {
            Revoke();
        }

        private void CommandBinding_Executed_8(object sender, ExecutedRoutedEventArgs e)
        {
            Tools5.IsChecked = true;
        }

        private void CommandBinding_CanExecute_8(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void Menu_OpenProject_Click(object sender, RoutedEventArgs e)
        {
            if (RV.WorkPath == null) return;
            // Opens the project work folder through the shell. Nothing happens when no work path
            // is set.
            Process.Start(RV.WorkPath);
        }

        private void CommandBinding_CanExecute_9(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_CanExecute_10(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RV.NowProject != null && !RV.lockTools;
        }

        private void CommandBinding_Executed_9(object sender, ExecutedRoutedEventArgs e)
        {
            penMode1.IsChecked = true;
        }

        private void CommandBinding_Executed_10(object sender, ExecutedRoutedEventArgs e)
        {
            penMode2.IsChecked = true;
        }

        private void penMode1_Checked(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null) return;
            // Pen mode 0 or 1 goes to whichever map plane is open; the AVG plane isn't affected.
            if (mainPlane != null) mainPlane.mapPlane.PenMode = 0;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.PenMode = 0;
        }

        private void penMode2_Checked(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null) return;
            if (mainPlane != null) mainPlane.mapPlane.PenMode = 1;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.PenMode = 1;
        }

        /// <summary>
        /// 保存工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Save_Click(object sender, RoutedEventArgs e)
        {
            RP.saveProject(true);
        }

        private void level1_Checked(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null) return;
            // Layer 0, 1 or 2 goes to the open map plane. The button labels come from toolLevel1–3
            // for RPG and toolLevel4–6 for ARPG.
            if (mainPlane != null) mainPlane.mapPlane.PenLevel = 0;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.PenLevel = 0;
        }

        private void level2_Checked(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null) return;
            if (mainPlane != null) mainPlane.mapPlane.PenLevel = 1;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.PenLevel = 1;
        }

        private void level3_Checked(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null) return;
            if (mainPlane != null) mainPlane.mapPlane.PenLevel = 2;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.PenLevel = 2;
        }

        /// <summary>
        /// 本机测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Run_Click(object sender, RoutedEventArgs e)
        {
            // The run button only opens its context menu; the menu items start the actual test.
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            //弹出本机菜单
            Tool_Run.ContextMenu.IsOpen = true;
            //标识AVG模式
            var item = Tool_Run.ContextMenu.Items[2] as MenuItem;
            // The third context-menu item is shown only while the AVG plane is open.
            if (item != null)
            {
                item.Visibility = mainPlaneAVG == null ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        private void Proc_Exited(object sender, EventArgs e)
        {
            // Process.Exited is raised off the UI thread, so the close of the WTest dialog is
            // passed to the dispatcher.
            doThis closeHandler = new doThis(closeTest);
            this.Dispatcher.Invoke(closeHandler, null);
        }
        private delegate void doThis();

        private void closeTest()
        {
            // Closing wtest ends the ShowDialog call in the method that started the test, so that
            // method can continue. wtest is cleared so a later exit finds nothing to close.
            if (wtest != null)
            {
                wtest.Close();
                wtest = null;
            }
        }
        /// <summary>
        /// 手机测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private WTest wtest = null;
        /// <summary>
        /// Runs the mobile player (aa.exe) and follows the same steps as MenuItem_Click_10:
        /// activation check, stop audio, build scripts, save without prompting, start the process,
        /// then block on WTest until the process exits.
        /// </summary>
        private void Tool_RunPhone_Click(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            RF.HideTips();
            if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_run"))) return;
            try
            {
                // RV.WPlayer exists only in the selviza build, hence the null check. RV.MPlayer is
                // always created in Window_Loaded.
                RV.WPlayer?.Stop();//停止播放
                RV.MPlayer.Stop();//停止播放
                RF.GroupScript();//先生成脚本
                RP.saveProject(false);
                string bpath = AppDomain.CurrentDomain.BaseDirectory;
                Process pro1 = new Process();
                pro1.StartInfo.FileName = bpath + @"AndPack\aa.exe";
                // The arguments are the quoted work path with forward slashes, the game width and
                // height, and the language number. For example, C:\work\demo at 960×540 with
                // language 2 gives "C:/work/demo" 960 540 2.
                pro1.StartInfo.Arguments = "\"" + RV.WorkPath.Replace("\\", "/") + "\" " + RV.NowProject.gameWidth + " " + RV.NowProject.gameHeight + " " + RV.TInfo.language;
                // Exited fires only when EnableRaisingEvents is true, and the handler is attached
                // before Start.
                pro1.EnableRaisingEvents = true;//允许进程终止
                pro1.Exited += Proc_Exited;//子进程结束时
                pro1.Start();
                wtest = new WTest();
                wtest.Owner = this;
                wtest.ShowDialog();
            }
            catch
            {
                // Any exception from the steps above, such as a missing player executable, shows
                // the same "notrunerr" message.
                MessageBox.Show(this, RF.T("notrunerr"));
            }
        }

        /// <summary>
        /// 关于页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            WAbout wa = new WAbout();
            wa.Owner = this;
            wa.ShowDialog();
        }

        /// <summary>
        /// 打包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Pack_Click(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            // The selviza build packs through its own window without the activation and self-code
            // checks.
            if (RV.Is1001)
            {
                garneLix._selviza.OneWPackMain wpm = new garneLix._selviza.OneWPackMain();
                wpm.Owner = this;
                wpm.ShowDialog();
            }
            else
            {
                // Non-selviza packing needs activation and is refused when RF.NoSelfProject
                // returns true, before WPack opens.
                if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_pack")))
                {
                    return;
                }
                if (RF.NoSelfProject())
                {
                    MessageBox.Show(RF.T("noSelfProject"));
                    return;
                }
                WPack wp = new WPack();
                wp.Owner = this;
                wp.ShowDialog();
            }
        }

        /// <summary>
        /// 教程页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Teach_Click(object sender, RoutedEventArgs e)
        {
            // When RV.open_self_pay is "A" a fixed help page opens; otherwise the page stored in
            // RV.teachUrl opens. The help, feedback, FAQ and shop buttons below use the same
            // switch.
            if (RV.open_self_pay == "A")
            {
                RF.openUrl("http://help.example/html");
            }
            else
            {
                RF.openUrl(RV.teachUrl);
            }
        }
        /// <summary>
        /// 菜单新建工程方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_New_Click(object sender, RoutedEventArgs e)
        {
            MCreatProject();
        }

        /// <summary>
        /// 菜单打开工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Open_Click(object sender, RoutedEventArgs e)
        {
            MOpenProject();
        }

        /// <summary>
        /// 点击菜单的保存工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Save_Click(object sender, RoutedEventArgs e)
        {
            RP.saveProject(true);
        }

        /// <summary>
        /// 菜单关闭工程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Close_Click(object sender, RoutedEventArgs e)
        {
            // RV.NowProject is cleared only when closeProject succeeds, so cancelling the prompt
            // keeps the project open.
            if (closeProject(true))
            {
                RV.NowProject = null;
            }
        }

        /// <summary>
        /// 菜单退出程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menus_Exit_Click(object sender, RoutedEventArgs e)
        {
            RW.CloseMainWin(this);
        }

        /// <summary>
        /// 撤销地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Back_Click(object sender, RoutedEventArgs e)
        {
            Revoke();
        }

        /// <summary>
        /// 菜单撤销地图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Back_Click(object sender, RoutedEventArgs e)
        {
            Revoke();
        }

        /// <summary>
        /// 工程设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Set_Click(object sender, RoutedEventArgs e)
        {
            Tool_Set_Click(null, null);
        }

        /// <summary>
        /// 菜单定义变量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Value_Click(object sender, RoutedEventArgs e)
        {
            Tool_Value_Click(null, null);
        }

        /// <summary>
        /// 菜单资源窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_Res_Click(object sender, RoutedEventArgs e)
        {
            Tool_Res_Click(null, null);
        }

        private void Menu_Run_Click(object sender, RoutedEventArgs e)
        {
            MenuItem_Click_9(null, null);
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_Executed_11(object sender, ExecutedRoutedEventArgs e)
        {
            Menu_OpenProject_Click(null, null);
        }

        private void Tool_Script_Click(object sender, RoutedEventArgs e)
        {
            WScript ws = new WScript();
            ws.Owner = this;
            ws.ShowDialog();
        }

        /// <summary>
        /// 打开商店
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Stop_Click(object sender, RoutedEventArgs e)
        {
            // With RV.open_self_pay set to "A" the shop button opens the help page instead of the
            // shop window.
            if (RV.open_self_pay == "A")
            {
                RF.openUrl("http://help.example/html");
            }
            else
            {
                garneLix.shop.SWMain sw = new garneLix.shop.SWMain();
                sw.Owner = this;
                sw.ShowDialog();
            }
        }

        private void CommandBinding_Executed_12(object sender, ExecutedRoutedEventArgs e)
        {
            MenuItem_Click_9(null, null);
        }

        /// <summary>
        /// 开通账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            WBuyCode wb = new WBuyCode();
            wb.Owner = this;
            bool? b = wb.ShowDialog();
            // The menu header is refreshed only when the code window reports success.
            if (b == true)
            {
                updateUser();
            }
        }

        /// <summary>
        /// 问题反馈
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            if (RV.open_self_pay == "A")
            {
                RF.openUrl("http://help.example/html");
            }
            else
            {
                RF.openUrl("http://www.community.example/club/forum.php?mod=viewthread&tid=19");
            }
        }

        /// <summary>
        /// 常见问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            if (RV.open_self_pay == "A")
            {
                RF.openUrl("http://help.example/html");
            }
            else
            {
                RF.openUrl("http://www.community.example/club/forum.php?mod=viewthread&tid=18");
            }
        }

        private void Tool_Mod_Click(object sender, RoutedEventArgs e)
        {
            // Mod tools need an open plane of any type and activation. RF.NoActivity receives the
            // "noActri_mod" message key for the check.
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_mod"))) return;
            MMain mm = new MMain();
            mm.Owner = this;
            mm.ShowDialog();
        }

        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            Tool_Mod_Click(null, null);
        }

        /// <summary>
        /// 制作模组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_mod"))) return;
            // MWMake with null starts a new mod; MenuItem_Click_7 passes a chosen file path to
            // edit an existing one.
            MWMake m = new MWMake(null);
            m.Owner = this;
            m.ShowDialog();
        }

        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_mod"))) return;
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            // The filter alternates label and pattern, giving two entries: files with the RM.modEX
            // extension and all files.
            ofd.Filter = RF.T("mod") + "|*" + RM.modEX + "|" + RF.T("anyFile") + "|*.*";
            ofd.Title = RF.T("mod");
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = ofd.FileName;
                MWMake m = new MWMake(path);
                m.Owner = this;
                m.ShowDialog();
            }
        }

        private void bottom_b1_Click(object sender, RoutedEventArgs e)
        {
            Tool_Zoom1_Click(null, null);
        }

        private void bottom_b2_Click(object sender, RoutedEventArgs e)
        {
            Tool_Zoom2_Click(null, null);
        }

        /// <summary>
        /// 快捷选中工具按钮4
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandBinding_Executed_13(object sender, ExecutedRoutedEventArgs e)
        {
            Tools4.IsChecked = true;
        }

        /// <summary>
        /// 工具点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tools4_Checked_1(object sender, RoutedEventArgs e)
        {
            // Tools4 stores pen number 5, labels the pen mode "toolRadio3_2", and allows pen modes
            // but not layers. Unlike Tools4_Checked it also runs when only the AVG plane is open.
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            penMode.IsEnabled = true;
            levelMode.IsEnabled = false;
            penModeName.Content = RF.T("toolRadio3_2");
            RV.PInfo.LAST_PEN = 5;
            if (mainPlane != null) mainPlane.mapPlane.SetPen = 5;
            if (mainPlaneARPG != null) mainPlaneARPG.mapPlane.SetPen = 5;
            points.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 手动修改语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_8(object sender, RoutedEventArgs e)
        {
            WLanguage dialog = new WLanguage();
            dialog.Owner = this;
            // The language dialog may change RV.TInfo.language itself, so the old value is kept to
            // put back if the dialog is cancelled.
            int oldLanguage = RV.TInfo.language;
            var result = dialog.ShowDialog();
            if (result == true)
            {
                //关了
                if (MessageBox.Show("修改语言后需要手动重开软件，是否现在就重开？", "确认", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    RV.TInfo.save();
                    // Restart starts a new process and CloseMainWin then closes this one. The
                    // settings are saved first so the new process starts in the chosen language.
                    System.Windows.Forms.Application.Restart();
                    RW.CloseMainWin(this);
                }
                else
                {
                    oldLanguage = RV.TInfo.language;
                }
            }
            else
            {
                // A cancelled dialog restores the previous language in memory. Choosing "No" on
                // the restart prompt keeps the new value without a save here.
                RV.TInfo.language = oldLanguage;
            }
        }

        private void setLanguage()
        {
            ResourceDictionary dic = new ResourceDictionary();

            // Language 1 and every unknown value load b.xaml, and 2 loads c.xaml. The 0 of a first
            // run therefore also gets b.xaml until a choice is made.
            if (RV.TInfo.language == 1)
            {
                dic.Source = new Uri("resources/b.xaml", UriKind.Relative);
            }
            else if (RV.TInfo.language == 2)
            {
                dic.Source = new Uri("resources/c.xaml", UriKind.Relative);
            }
            else
            {//不存在的就直接中文
                dic.Source = new Uri("resources/b.xaml", UriKind.Relative);
            }

            // The language dictionary always occupies slot 0 of the merged dictionaries. Replacing
            // that slot keeps repeated calls from piling up dictionaries, but any other dictionary
            // placed at slot 0 would be replaced too.
            if (Application.Current.Resources.MergedDictionaries.Count > 0)
            {
                Application.Current.Resources.MergedDictionaries[0] = dic;
            }
            else
            {
                Application.Current.Resources.MergedDictionaries.Add(dic);
            }
        }

        /// <summary>
        /// 更新玩家信息
        /// </summary>
        public void updateUser()
        {
            // A negative uid, such as the -1 set by updateGo, shows the logged-out text; otherwise
            // the stored username is shown.
            if (RV.TUser.uid < 0)
            {
                Menu_User.Header = RF.T("notLogin");
            }
            else
            {
                Menu_User.Header = RV.TUser.username;
            }
        }

        /// <summary>
        /// 点击菜单第二个显示面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_User_Click(object sender, RoutedEventArgs e)
        {
            Popup popup = this.Resources["userpopup"] as Popup;
            iFUserControl control = popup.Child as iFUserControl;
            if (control != null)
            {
                // The popup is opened before updateMsg refreshes the control's user details.
                popup.IsOpen = true;
                control.updateMsg();
            }
        }

        /// <summary>
        /// 从菜单启动测试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_9(object sender, RoutedEventArgs e)
        {
            // Runs the desktop player (ff.exe) with the same arguments as the mobile run. It has
            // no activation check, and it builds scripts and saves before the try block, so errors
            // there aren't caught by it. avgTest_Click relies on it returning only after the test
            // window closes.
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            RF.GroupScript();//先生成脚本
            RP.saveProject(false);
            RF.HideTips();
            try
            {
                RV.WPlayer?.Stop();//停止播放
                RV.MPlayer.Stop();//停止播放
                string basePath = AppDomain.CurrentDomain.BaseDirectory;
                Process player = new Process();
                player.StartInfo.FileName = basePath + @"AndPack\ff.exe";
                player.StartInfo.Arguments = "\"" + RV.WorkPath.Replace("\\", "/") + "\" " + RV.NowProject.gameWidth + " " + RV.NowProject.gameHeight + " " + RV.TInfo.language;
                player.EnableRaisingEvents = true;//允许进程终止
                player.Exited += Proc_Exited;//子进程结束时
                player.Start();
                wtest = new WTest();
                wtest.Owner = this;
                wtest.ShowDialog();
            }
            catch
            {
                MessageBox.Show(this, RF.T("notrunerr"));
            }
        }

        /// <summary>
        /// 手机调试
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click_10(object sender, RoutedEventArgs e)
        {
            // Identical to Tool_RunPhone_Click and reached through CommandBinding_Executed_14.
            if (mainPlane == null && mainPlaneARPG == null && mainPlaneAVG == null) return;
            RF.HideTips();
            if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_run"))) return;
            try
            {
                RV.WPlayer?.Stop();//停止播放
                RV.MPlayer.Stop();//停止播放
                RF.GroupScript();//先生成脚本
                RP.saveProject(false);
                string bpath = AppDomain.CurrentDomain.BaseDirectory;
                Process pro1 = new Process();
                pro1.StartInfo.FileName = bpath + @"AndPack\aa.exe";
                pro1.StartInfo.Arguments = "\"" + RV.WorkPath.Replace("\\", "/") + "\" " + RV.NowProject.gameWidth + " " + RV.NowProject.gameHeight + " " + RV.TInfo.language;
                pro1.EnableRaisingEvents = true;//允许进程终止
                pro1.Exited += Proc_Exited;//子进程结束时
                pro1.Start();
                wtest = new WTest();
                wtest.Owner = this;
                wtest.ShowDialog();
            }
            catch
            {
                MessageBox.Show(this, RF.T("notrunerr"));
            }
        }

        private void CommandBinding_Executed_14(object sender, ExecutedRoutedEventArgs e)
        {
            MenuItem_Click_10(null, null);
        }

        private void Tool_UI_Click(object sender, RoutedEventArgs e)
        {
            WUIMain ww = new WUIMain();
            ww.Owner = this;
            ww.ShowDialog();
        }

        private void MenuItem_Click_11(object sender, RoutedEventArgs e)
        {
            // Settings at code 17 or higher only get an information message. Lower codes are
            // offered the upgrade through RV.NowSetting.To17(), after which the UI editor button
            // is shown.
            if (DSet.code >= 17)
            {
                MessageBox.Show(this, RF.T("uiClose1"), RF.T("dlogCloseTi"));
            }
            else
            {
                if (MessageBox.Show(this, RF.T("uiClose2"), RF.T("dlogCloseTi"), MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
                {
                    RV.NowSetting.To17();
                    Tool_UI.Visibility = Visibility.Visible;
                    MessageBox.Show(this, RF.T("uiClose3"), RF.T("dlogCloseTi"));
                }
            }
        }
        private void zoom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Zoom for the AVG plane is stored on the plane as an index, and zoomCanvas applies
            // it. A cleared selection (-1) or no AVG plane does nothing.
            if (zoom.SelectedIndex < 0 || mainPlaneAVG == null) return;
            mainPlaneAVG.zoomIndex = zoom.SelectedIndex;
            mainPlaneAVG.zoomCanvas();
        }
        //快捷键方向选择事件
        public void CommandBinding_Executed_15(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainPlaneAVG != null)
            {
                // The up and down shortcuts move the selection in the AVG event list and do
                // nothing in map modes.
                mainPlaneAVG.eventList.SelectMoveUp();
            }
        }
        public void CommandBinding_Executed_16(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainPlaneAVG != null)
            {
                mainPlaneAVG.eventList.SelectMoveDown();
            }
        }

        /// <summary>
        /// 打开搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Find_Click(object sender, RoutedEventArgs e)
        {
            if (mainPlaneAVG != null)
            {
                WFind wf = new WFind();
                wf.Owner = this;
                wf.ShowDialog();
            }
        }
        /// <summary>
        /// 打开替换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tool_Replace_Click(object sender, RoutedEventArgs e)
        {
            if (mainPlaneAVG != null)
            {
                WReplace wr = new WReplace();
                wr.Owner = this;
                wr.ShowDialog();
            }
        }

        private void Tool_Maker_Click(object sender, RoutedEventArgs e)
        {
            if (RF.NoActivity(Window.GetWindow(this), RF.T("noActri_mod"))) return;
            if (mainPlaneAVG != null)
            {
                // After the actor maker closes, res.updateNow refreshes the AVG resource panel so
                // newly made actors appear without reopening the project.
                WActorMakerAVG wam = new WActorMakerAVG();
                wam.Owner = this;
                wam.ShowDialog();
                //刷新资源
                mainPlaneAVG.res.updateNow();
            }
        }

        private void CommandBinding_Executed_17(object sender, ExecutedRoutedEventArgs e)
        {
            Tool_Find_Click(null, null);
        }

        private void CommandBinding_Executed_18(object sender, ExecutedRoutedEventArgs e)
        {
            Tool_Replace_Click(null, null);
        }

        private void CommandBinding_Executed_19(object sender, ExecutedRoutedEventArgs e)
        {
            avgTest_Click(null, null);
        }

        private void avgTest_Click(object sender, RoutedEventArgs e)
        {
            // Tests from the current scene. startId is set temporarily to the scene id, and
            // MenuItem_Click_9 saves and runs with it. Because that call blocks until the test
            // window closes, the original startId is then put back and saved. For example, startId
            // 1 while on scene 7 runs from 7 and stores 1 again.
            if (mainPlaneAVG != null && mainPlaneAVG.nowMap != null)
            {
                //以当前场景作为起点进行测试
                int oldStartId = RV.NowProject.startId;
                RV.NowProject.startId = mainPlaneAVG.nowMap.id;
                MenuItem_Click_9(null,null);
                RV.NowProject.startId = oldStartId;
                RP.saveProject(false);
            }
        }

        private void CommandBinding_Executed_20(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainPlaneAVG != null)
            {
                // Calls toHard on the AVG event list; nothing happens without an AVG plane.
                mainPlaneAVG.eventList.toHard();
            }
        }
        /// <summary>
        /// 更新文本字数
        /// </summary>
        public void updateTextNumber()
        {
            // Sums the counted characters of every story and shows the total in the status bar;
            // without a project it shows the "noD" text.
            if (RV.NowProject == null)
            {
                bottomName.Content = RF.T("noD") + "";
            }
            else
            {
                int all = 0;
                //剧集部分获取
                for (int i = 0; i < RV.NowProject.storys.Count; i++)
                {
                    var story = RV.NowProject.storys[i];
                    List<DEvent> events = null;
                    // Stories with isHard set keep their events directly. For the others, the
                    // events are first built from their regions with DRegion.regionsToEvents.
                    if (story.isHard)
                    {
                        events = story.events;
                    }
                    else
                    {
                        events = DRegion.regionsToEvents(story.regions);
                    }
                    all += getTextNumberForEvents(events);
                }
                try
                {
                    bottomName.Content = RF.T("haveD") + all;
                }
                catch (Exception e)
                {

                }
            }
        }
        /// <summary>
        /// 递归获取事件中字符数量
        /// </summary>
        /// <param name="events"></param>
        /// <returns></returns>
        public int getTextNumberForEvents(List<DEvent> events)
        {
            // Counts characters in the text arguments of event codes 110, 103, 104, 105 and 113
            // and recurses into nested events, so text inside child events is counted too. Other
            // codes add nothing themselves.
            int count = 0;
            for (int j = 0; j < events.Count; j++)
            {
                var devent = events[j];
                if (devent.code == 110)
                {//台词
                    // Code 110 adds the lengths of its first two arguments. For example, args
                    // "Ann" and "Hello" add 3 + 5 = 8.
                    count += devent.args[0].Length + devent.args[1].Length;
                }
                if (devent.code == 103)
                {//文字板
                    // Codes 103 and 113 count all arguments joined together. For example, "ab" and
                    // "cd" add 4.
                    count += string.Join("", devent.args).Length;
                }
                if (devent.code == 104)
                {//文字块
                    count += devent.args[0].Length;
                }
                if (devent.code == 105)
                {//浮动文字
                    count += devent.args[0].Length;
                }
                if (devent.code == 113)
                {//备忘录
                    count += string.Join("", devent.args).Length;
                }
                // Child lists are counted with the same rules. A null child list is skipped, and
                // an empty one adds 0.
                if (devent.events != null && devent.events.Count >= 0)
                {
                    count += getTextNumberForEvents(devent.events);
                }
            }
            return count;
        }

        /// <summary>
        /// 剧本窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Menu_ProjectSet_Click(object sender, RoutedEventArgs e)
        {
            // The project settings window opens only while the AVG plane has a current scene.
            if (mainPlaneAVG != null && mainPlaneAVG.nowMap != null)
            {
                WProjectSet wp = new WProjectSet();
                wp.Owner = this;
                wp.ShowDialog();
            }
        }
    }
}
