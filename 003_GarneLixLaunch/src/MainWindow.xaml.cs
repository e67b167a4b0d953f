/*
 * Launcher window: it checks that the target executable exists, fetches update settings from the
 * server in the background, and then either sends the user to download a new main version,
 * downloads and unpacks a resource update, or goes straight to starting the target. Work runs on
 * BackgroundWorker threads whose completion handlers run back on the UI thread and chain the next
 * step; each branch ends by starting the target or shutting down. The version, URL and MD5 fields
 * are filled from the config reply and read by next(); downloadLength and downloadedLength are
 * written by HttpDownload and shown by the progress thread.
 */
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GarneLixLaunch
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The launcher's own main version; next() compares it with the server's ver_main.
        /// </summary>
        private int now_ver = 120;
        private bool isDeubg = false;
        /// <summary>
        /// These flags pick the config endpoint in Window_Loaded, checked in the order isDeubg,
        /// isiFVN, isSteam; when is1001 is false, isiFVN also swaps the image and target executable
        /// in the constructor.
        /// </summary>
        private bool isiFVN = true;
        private bool is1001 = false;
        private bool isSteam = false;
        /// <summary>
        /// Fires StartTimer_Tick, which launches the target; it is set up by start().
        /// </summary>
        private DispatcherTimer startTimer = new DispatcherTimer();
        private Thread m_timer;
        private int wait;
        /// <summary>
        /// Total size from the HTTP response (ContentLength, -1 when the server sends none) and
        /// bytes received so far; written by HttpDownload on a worker thread and displayed by
        /// updateGo.
        /// </summary>
        private long downloadLength;
        private long downloadedLength;
        /// <summary>
        /// The program started at the end, whose file version is also compared with the server's
        /// resource version.
        /// </summary>
        private string baseFile = "GarneLix.exe";
        private string ver_tool = "";
        private int server_ver = 0;
        /// <summary>
        /// Dot-separated resource version from the server, compared part by part with ver_tool.
        /// </summary>
        private string server_ver_res = "";
        private string mainUrl = "";
        private string mainMD5 = "";
        private string fileListUrl = "";
        private string fileListMD5 = "";
        private string updateUrl = "";
        private string updateMD5 = "";
        private string msg = "";

        public MainWindow()
        {
            InitializeComponent();
            // Set before anything else reads it, because the file paths here are built as BasePath
            // plus a relative name.
            IVal.BasePath = AppDomain.CurrentDomain.BaseDirectory;
            if (is1001)
            {
            }
            else if (isiFVN)
            {
                image.Source = new BitmapImage(new Uri("pack://application:,,,/GarneLixLaunch;component/Resources/reload2.png"));
                baseFile = "iFVN.exe";
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Topmost = true;
            FileVersionInfo fileVersionInfo = null;
            // Without the target executable there is nothing to launch or compare, so the app
            // exits at once.
            if (File.Exists(IVal.BasePath + baseFile))
            {
                fileVersionInfo = FileVersionInfo.GetVersionInfo(IVal.BasePath + baseFile);
            }
            else
            {
                Application.Current.Shutdown();
                return;
            }
            ver_tool = fileVersionInfo.FileVersion;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += (object o, DoWorkEventArgs ea) =>
            {
                // Delays the request by two seconds, so the window always shows for at least that
                // long.
                Thread.Sleep(2000);
                if (isDeubg)
                {
                    ea.Result = RN.getCofDebug();
                }
                else if (isiFVN)
                {
                    ea.Result = RN.getCofAVG();
                }
                else if (isSteam)
                {
                    ea.Result = RN.getCofSteam();
                }
                else
                {
                    ea.Result = RN.getCof();
                }
            };
            bw.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs ea) => {
                // Error is checked first because reading Result after a DoWork exception throws; a
                // network error from RN.Send, a non-DJo result or a code other than 1 all skip
                // updating and launch the target.
                DJo dJo = ea.Error == null ? ea.Result as DJo : null;
                if (dJo != null && dJo.code == 1)//C api code success is 1
                {
                    server_ver = dJo.json.Value<int>("ver_main");
                    server_ver_res = dJo.json.Value<string>("ver_res");
                    mainUrl = dJo.json.Value<string>("mainURL");
                    mainMD5 = dJo.json.Value<string>("mainMD5");
                    fileListUrl = dJo.json.Value<string>("fileListURL");
                    fileListMD5 = dJo.json.Value<string>("fileListMD5");
                    updateUrl = dJo.json.Value<string>("updateURL");
                    updateMD5 = dJo.json.Value<string>("updateMD5");
                    msg = dJo.json.Value<string>("updateMsg");
                    // Turns the two characters backslash and n in the server text into real line
                    // breaks for the message box.
                    msg = msg.Replace(@"\n", "\r\n");
                    next();
                }
                else
                {
                    start();
                }
            };
            bw.RunWorkerAsync();
        }

        private void next()
        {
            // isup stops the resource update from being offered after the user has declined the
            // main-version download.
            bool isup = false;
            // Example: server ver_main 121 against now_ver 120 asks the user to fetch the new
            // build; OK opens mainUrl and quits, Cancel carries on and starts the old one.
            if (server_ver > now_ver)
            {
                isup = true;
                if (MessageBox.Show(this, "当前garneLix版本过低，需要前去官网下载最新版本，安装后才可启动，点击确定前往官网下载，点击取消直接启动软件\r\n\r\n本次更新内容：\r\n" + msg, "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    openUrl(mainUrl);
                    Application.Current.Shutdown();
                    return;
                }
            }
            // Offered only when the main version is current and compareVer finds a newer resource
            // version.
            if (!isup && compareVer())
            {
                if (MessageBox.Show(this, "garneLix有新的版本需要更新，点击确认将自动开始更新，点击取消运行旧版本\r\n\r\n本次更新内容：\r\n" + msg, "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    label.Content = "果酱准备开始下载更新文件...";
                    bar.IsIndeterminate = true;
                    bar.Visibility = Visibility.Visible;

                    BackgroundWorker fileListWorker = new BackgroundWorker();
                    fileListWorker.DoWork += (object o, DoWorkEventArgs ea) =>
                    {
                        Thread.Sleep(2000);
                        // "1" or "0" carries the download outcome to the completed handler, which
                        // checks it and then the map's MD5 before going on.
                        ea.Result = HttpDownload(fileListUrl, IVal.BasePath + @"update\fmap.b") ? "1" : "0";
                    };
                    fileListWorker.RunWorkerCompleted += (object o, RunWorkerCompletedEventArgs ea) => {
                        if (ea.Result as string == "1")
                        {
                            // The MD5s are compared as exact strings, so the server value must be
                            // the 32 lowercase hex characters that GetMD5HashFromFile returns.
                            if (GetMD5HashFromFile(IVal.BasePath + @"update\fmap.b") == fileListMD5)
                            {

                                bar.IsIndeterminate = false;
                                // Progress thread that refreshes the bar and label every 30 ms
                                // until it is aborted.
                                m_timer = new Thread(new ThreadStart(runAnim));
                                m_timer.IsBackground = true; //支持中途关闭程序
                                m_timer.Start();
                                BackgroundWorker updateWorker = new BackgroundWorker();
                                updateWorker.DoWork += (object oo, DoWorkEventArgs ee) =>
                                {
                                    // Runs without the two-second delay; HttpDownload updates the
                                    // counters the progress thread displays.
                                    ee.Result = HttpDownload(updateUrl, IVal.BasePath + @"update\resdata.r") ? "1" : "0";
                                };
                                updateWorker.RunWorkerCompleted += (object oo, RunWorkerCompletedEventArgs ee) => {
                                    if (ee.Result as string == "0")
                                    {
                                        MessageBox.Show(this, "资源文件获取失败，请重开garneLix再次尝试", "提示");
                                        Application.Current.Shutdown();
                                    }
                                    else if (GetMD5HashFromFile(IVal.BasePath + @"update\resdata.r") == updateMD5)
                                    {
                                        IRWFile read = new IRWFile(@"update\fmap.b");
                                        DFileList list = new DFileList(read);
                                        // Every entry name is checked before anything is written,
                                        // so a single entry resolving outside the base folder
                                        // aborts the whole update with nothing extracted.
                                        if (list.list != null && list.list.Any(f => !IsInsideBase(f.name)))
                                        {
                                            m_timer.Abort();
                                            MessageBox.Show(this, "资源文件损坏，请重开garneLix再次尝试", "提示");
                                            Application.Current.Shutdown();
                                            return;
                                        }
                                        // ReadFile yields entries one at a time, so each file's
                                        // bytes are read from resdata.r and written before the
                                        // next entry is read.
                                        foreach (DFile file in list.ReadFile())
                                        {
                                            IRWFile.WriteFile(file.name, file.bytes);
                                        }
                                        m_timer.Abort();
                                        label.Content = "更新完成";
                                        bar.Visibility = Visibility.Hidden;
                                        MessageBox.Show(this, "garneLix更新完成！", "提示");
                                        start();
                                    }
                                    else
                                    {
                                        m_timer.Abort();
                                        MessageBox.Show(this, "资源文件损坏，请重开garneLix再次尝试", "提示");
                                        Application.Current.Shutdown();
                                    }
                                };
                                updateWorker.RunWorkerAsync();
                            }
                            else
                            {
                                MessageBox.Show(this, "资源文件损坏，请重开garneLix再次尝试", "提示");
                                Application.Current.Shutdown();
                            }

                        }
                        else
                        {
                            MessageBox.Show(this, "资源文件获取失败，请重开garneLix再次尝试", "提示");
                            Application.Current.Shutdown();
                        }
                    };
                    fileListWorker.RunWorkerAsync();
                    // Returns here so the final start() is not reached; the completion handlers
                    // call start() themselves once the update succeeds.
                    return;
                }
            }
            start();
        }

        /// <summary>
        /// Runs on its own thread and marshals each refresh to the UI thread with
        /// Dispatcher.Invoke, because bar and label can only be touched there; it ends when Abort
        /// raises ThreadAbortException, which is swallowed.
        /// </summary>
        public void runAnim()
        {
            try
            {
                while (m_timer.ThreadState != System.Threading.ThreadState.Aborted)
                {
                    Dispatcher.Invoke(new update(updateGo), null);
                    Thread.Sleep(30);
                }
            }
            catch (ThreadAbortException ex)//捕获线程被弹出异常
            {
                //形成线程被抛出异常捕获丢弃
            }
            finally
            {

            }
        }
        private delegate void update();
        public void updateGo()
        {
            bar.Maximum = downloadLength;
            bar.Value = downloadedLength;

            label.Content = "已下载 " + downloadedLength + "/" + downloadLength;
        }

        /// <summary>
        /// Resolves name against BasePath and requires the result to start with the base folder
        /// plus a separator: with base C:\app\, "data\a.bin" passes, "..\x.dll" resolves to
        /// C:\x.dll and fails, and C:\app2\y fails because of the trailing separator. Paths that
        /// can't be resolved also return false.
        /// </summary>
        private static bool IsInsideBase(string name)
        {
            try
            {
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(IVal.BasePath) ? "." : IVal.BasePath);
                if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    basePath += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(IVal.BasePath + name);
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Compares the first three dot-separated parts as numbers, from major down, and returns
        /// true only if the server version is higher: server 1.2.10 against local 1.2.9 gives true,
        /// and equal versions give false. Both strings need at least three integer parts, or the
        /// indexing or int.Parse throws.
        /// </summary>
        private bool compareVer()
        {
            string[] sv = server_ver_res.Split('.');
            string[] bv = ver_tool.Split('.');
            if (int.Parse(sv[0]) < int.Parse(bv[0])) return false;
            else if (int.Parse(sv[0]) > int.Parse(bv[0])) return true;
            else
            {
                if (int.Parse(sv[1]) < int.Parse(bv[1])) return false;
                else if (int.Parse(sv[1]) > int.Parse(bv[1])) return true;
                else
                {
                    if (int.Parse(sv[2]) < int.Parse(bv[2])) return false;
                    else if (int.Parse(sv[2]) > int.Parse(bv[2])) return true;
                    else return false;
                }
            }
        }

        private void start()
        {
            // new TimeSpan(10) is ten ticks, one microsecond, so the tick fires on the
            // dispatcher's next pass rather than inside the current handler.
            this.startTimer.Interval = new TimeSpan(10);
            this.startTimer.Tick += new EventHandler(this.StartTimer_Tick);
            this.startTimer.Start();
        }

        private void StartTimer_Tick(object sender, EventArgs e)
        {
            Process p = new Process();
            if (IVal.StartPath == "")
            {
                // The fixed first argument garneLixLaunch is always passed, followed by any
                // arguments the launcher itself received.
                p.StartInfo.Arguments = @"garneLixLaunch";
            }
            else
            {

                p.StartInfo.Arguments = @"garneLixLaunch " + IVal.StartPath;
            }
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.FileName = IVal.BasePath + baseFile;
            p.Start();
            // Stopped right after the launch so the target is started only once before the
            // launcher shuts down.
            this.startTimer.Stop();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Splits a count of seconds into days, hours, minutes and seconds: 90061 gives 1天1小时1分1秒.
        /// </summary>
        public string timeForDate(int time)
        {
            string date = "";
            date += (time / 60 / 60 / 24).ToString() + "天"
                + (time / 60 / 60 % 24).ToString() + "小时"
                + (time / 60 % 60).ToString() + "分"
                + (time % 60).ToString() + "秒";
            return date;
        }

        /// <summary>
        /// Returns the MAC of the last IP-enabled adapter that WMI lists, an empty string if none
        /// is enabled, or "unknown" if the query fails.
        /// </summary>
        public string GetMacAddress()
        {
            try
            {
                string mac = string.Empty;
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        mac = mo["MacAddress"].ToString();
                    }
                }
                moc = null;
                mc = null;
                return mac;
            }
            catch
            {
                return "unknown";
            }
            finally
            {

            }
        }

        public void openUrl(string url)
        {
            Process p = new Process();
            p.StartInfo.FileName = url;
            p.Start();
        }

        /// <summary>
        /// Downloads into &lt;target folder&gt;\temp\&lt;name&gt;.temp and moves the file to path
        /// only after the whole body has arrived, so path never holds a partial file; path itself
        /// is deleted first, so on any failure the old file is gone and false is returned.
        /// </summary>
        public bool HttpDownload(string url, string path)
        {
            string tempPath = Path.GetDirectoryName(path) + @"\temp";
            Directory.CreateDirectory(tempPath);  //创建临时文件目录
            string tempFile = tempPath + @"\" + Path.GetFileName(path) + ".temp"; //临时文件
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);    //存在则删除
            }
            if (File.Exists(path))
            {
                File.Delete(path);    //存在则删除
            }
            try
            {
                FileStream fs = new FileStream(tempFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                HttpWebRequest httpWebRequest = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                downloadLength = httpWebResponse.ContentLength;
                Stream responseStream = httpWebResponse.GetResponseStream();
                // Reads in 1024-byte chunks; downloadedLength grows by each chunk (the final read
                // of 0 adds nothing), giving the progress thread a running total.
                byte[] bArr = new byte[1024];//初始化缓冲区
                downloadedLength = 0;//已经下载的总长度
                int size = responseStream.Read(bArr, 0, bArr.Length);
                downloadedLength += size;
                while (size > 0)
                {
                    fs.Write(bArr, 0, size);//写入临时文件
                    size = responseStream.Read(bArr, 0, bArr.Length);
                    downloadedLength += size;//已经下载的总长度
                }
                fs.Close();//写文件流关闭
                responseStream.Close();//读取文件流关闭
                File.Move(tempFile, path);//临时文件移动到下载目录
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the file's MD5 as 32 lowercase hex characters; any failure, such as a missing
        /// file, is rethrown as a plain Exception carrying the original message.
        /// </summary>
        public string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
    }
}
