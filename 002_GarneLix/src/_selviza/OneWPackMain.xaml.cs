/*
 * Runs a four-step wizard that builds a ZIP package of the current project and uploads it once a
 * background server check passes. Window_Loaded loads the pack data and starts a BackgroundWorker;
 * for key type 1 the worker asks the server for update status and book info, and the completion
 * handler shows the first page or an error. b1 and b2 move selectIndex through updateIndex, which
 * swaps a fresh page into mg. On the last step b2 empties the PackMaster folder, reads the
 * OneCPack4 checkboxes and starts packDo on a background thread. packDo syncs book data, chapters
 * and shop, copies referenced files under MD5 names, writes templated scripts, zips, uploads, and
 * Cloud_onSuccess submits the ZIP's MD5. Progress and results reach the UI only through
 * Dispatcher.Invoke with updateHandler and endPackHandler, which DoPack creates before the thread
 * starts.
 */
using GarneLix.window;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Input;
using System.Text;
using garneLix.SelfUI.Data;
using Ionic.Zip;
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.Contrl;
using garneLix.DataAvg;

namespace garneLix._selviza
{
    /// <summary>
    /// Interaction logic for OneWPackMain.xaml
    /// </summary>
    public partial class OneWPackMain : Window
    {
        /// <summary>
        /// Loaded in Window_Loaded and handed to every wizard page. packDo serializes it against
        /// oldData, sends it to the server, replaces its roles and saves it.
        /// </summary>
        public OneDPack data;
        public List<OneDTag> tag;
        /// <summary>
        /// Server copy of the book, loaded by FindWork_DoWork for key type 1 only. When it stays
        /// null, packDo compares two empty strings and skips the setAvgBookInfo call.
        /// </summary>
        public OutPackData oldData;
        public OneWPackMain()
        {
            InitializeComponent();
            tag = new List<OneDTag>();
        }

        /// <summary>
        /// Page now shown in mg. b2_Click calls doPage on it, and the packing code reads the
        /// OneCPack4 checkboxes from it.
        /// </summary>
        UIElement nowPage = null;
        /// <summary>
        /// Wizard step. b1_Click and b2_Click keep it within 0..3, and updateIndex maps each value
        /// to one page.
        /// </summary>
        int selectIndex = 0;
        BackgroundWorker findWork;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The buttons stay disabled from here until FindWork_RunWorkerCompleted gets a "1"
            // result. pendingBrush must be read before any setTitle(…, 0) call, because that case
            // assigns it.
            data = OneDPack.load();
            pendingBrush = (t2.BorderBrush as ImageBrush);
            enbaleND(false);
            findWork = new BackgroundWorker();
            findWork.RunWorkerCompleted += FindWork_RunWorkerCompleted;
            findWork.DoWork += FindWork_DoWork;
            // Both handlers are attached before RunWorkerAsync, so a quick result still reaches
            // the completion handler.
            findWork.RunWorkerAsync();
        }
        /// <summary>
        /// These three values are set from the status reply only when the call succeeds and isUp is
        /// false. Otherwise they keep 0.
        /// </summary>
        public int contentUpdateStatus = 0;
        public int chapterUpdateStatus = 0;
        public int commodityUpdateStatus = 0;

        /// <summary>
        /// Runs on a worker thread. Its result string sets the outcome: "0" means the client must
        /// update, "1" means continue, and any other text is an error shown in find.
        /// </summary>
        private void FindWork_DoWork(object sender, DoWorkEventArgs e)
        {

            // Only key type 1 does the server checks. Any other key type goes straight to "1" and
            // leaves oldData null.
            if (RV.NowProject.getKeyType() == 1)
            {
                var status = RN.getBookUpdateStatus();
                if (status.code == 0)
                {
                    var isUp = status.json.Value<bool>("isUp");
                    if (isUp)
                    {
                        e.Result = "0";
                        return;
                    }
                    contentUpdateStatus = status.json.Value<int>("contentUpdateStatus");
                    chapterUpdateStatus = status.json.Value<int>("chapterUpdateStatus");
                    commodityUpdateStatus = status.json.Value<int>("commodityUpdateStatus");
                }
                else
                {
                    // A failed status call only sets this message. The book-info call below still
                    // runs, and if it succeeds it overwrites the message with "1".
                    e.Result = "更新分析失败:" + status.code + ":" + status.msg;
                }
                var bookInfo = RN.getAvgBookInfo();
                if (bookInfo.code == 0)
                {

                    e.Result = "1";
                    // oldData is the baseline that packDo later compares against data.toOutData().
                    oldData = OutPackData.load(bookInfo.json.Value<JToken>("data"));
                }
                else
                {
                    e.Result = "获取所有数据失败" + bookInfo.code + ":" + bookInfo.msg;
                    return;
                }
            }
            else
            {
                e.Result = "1";
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it can touch controls directly. The result is always a string
        /// set by FindWork_DoWork.
        /// </summary>
        private void FindWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((string)e.Result == "1")
            {
                // Shows the step-0 page the same way updateIndex does for index 0, but leaves the
                // title borders and connector lines as they are.
                mg.Children.Clear();
                var page = new OneCPack1(this, data);
                mg.Children.Add(page);
                nowPage = page;
                this.packMsg.Visibility = System.Windows.Visibility.Hidden;
                this.enbaleND(true);
            }
            else if ((string)e.Result == "0")
            {
                this.find.Text = "客户端有更新，此时无法打包，请先更新软件";
            }
            else
            {
                find.Text = (string)e.Result;
            }
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void b1_Click(object sender, RoutedEventArgs e)
        {
            // Going back stops at step 0. The back button is also collapsed there.
            if (selectIndex > 0)
            {
                selectIndex--;
                updateIndex();
            }
        }

        private void b2_Click(object sender, RoutedEventArgs e)
        {
            if (nowPage != null)
            {
                // Pages are called through dynamic, so every page type placed in nowPage must have
                // doPage(). A true result keeps the wizard on the current page.
                if (((dynamic)nowPage).doPage())
                {
                    return;
                }
            }

            // Steps 0 to 2 only advance. Step 3 is the last, and clicking here again starts
            // packing.
            if (selectIndex < 3)
            {
                selectIndex++;
                updateIndex();
            }
            else
            {
                // c4 is the final confirmation checkbox. Packing cannot start until it is ticked.
                if (c4.IsChecked == false)
                {
                    RF.ShowTips("请认真确认内容与标签是否已经完备无误后再打包~（°∀°）ﾉ");
                    return;
                }
                string outpath = System.AppDomain.CurrentDomain.BaseDirectory + "PackMaster\\";
                // Takes the drive letter from the base directory. For example,
                // "D:\Tools\PackMaster\" gives "D".
                string drive = outpath.Substring(0, outpath.IndexOf(@":\"));
                long freeSpace = GetHardDiskSpace(drive);
                // GetHardDiskSpace returns megabytes, so 1024 here means 1 GB, which matches the
                // message.
                if (freeSpace < 1024)
                {
                    MessageBox.Show("硬盘(" + drive + ")剩余空间不足,请清理硬盘至1G以上然后再次尝试打包~");
                    return;
                }
                // The folder is recreated empty on every pack, so output from an earlier run
                // cannot end up in this package.
                if (!Directory.Exists(outpath))
                {
                    Directory.CreateDirectory(outpath);
                }
                else
                {
                    Directory.Delete(outpath, true);
                    Directory.CreateDirectory(outpath);
                }
                // At step 3, updateIndex always sets nowPage to OneCPack4. The three flags then
                // decide whether packDo also syncs the pack, the story and the shop.
                if (nowPage is OneCPack4)
                {
                    isUpPack = ((OneCPack4)nowPage).c1.IsChecked == true;
                    isUpStory = ((OneCPack4)nowPage).c2.IsChecked == true;
                    isUpShop = ((OneCPack4)nowPage).c3.IsChecked == true;
                }
                outPath = outpath;
                // Both buttons stay disabled until endPackButton runs on the UI thread and enables
                // them again.
                b1.IsEnabled = false;
                b2.IsEnabled = false;
                // RV.WorkPath ends with one separator and uses '\', as RP.openProject sets it. For
                // example, "D:\proj\Story1\" gives workDir "D:\proj\Story1" and endPath = outPath +
                // "Story1/".
                string workDir = RV.WorkPath.Substring(0, RV.WorkPath.Length - 1);
                endPath = outPath + workDir.Substring(workDir.LastIndexOf(@"\") + 1) + @"/";
                DoPack();
            }
        }
        /// <summary>
        /// Takes a drive letter without a colon and returns that drive's free space in whole
        /// megabytes. It returns 0 when no drive matches. For example, "D" becomes "D:\" to match
        /// DriveInfo.Name, and 5,368,709,120 free bytes give 5120.
        /// </summary>
        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            long totalSize = 0;
            str_HardDiskName = str_HardDiskName + @":\";
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    totalSize = drive.TotalFreeSpace / (1024 * 1024);
                }
            }
            return totalSize;
        }

        /// <summary>
        /// The handlers must exist before the thread starts, because packDo calls them through
        /// Dispatcher.Invoke from its first line on.
        /// </summary>
        public void DoPack()
        {
            updateHandler = new update(updateText);
            endPackHandler = new endPack(endPackButton);
            if (packThread != null)
            {
                packThread.Abort();
                packThread = null;
            }
            packThread = new Thread(packDo);
            // As a background thread it does not keep the process alive after the window closes.
            packThread.IsBackground = true;
            packThread.Start();
        }

        /// <summary>
        /// Progress is index/8 of a 500-pixel bar. Step 4 gives 250 pixels, and the last step (7)
        /// gives 437.5, so the bar never fills completely.
        /// </summary>
        void updateText(string text, int index)
        {
            if (nowPage is OneCPack4)
            {
                OneCPack4 page = nowPage as OneCPack4;
                page.packLine.Width = ((double)index / 8) * 500;
                page.packText.Text = text;
            }
        }
        /// <summary>
        /// Cloud_onSuccess sets this before it reports a "请下载" message, so OneWPackOver gets the
        /// URL from the same run.
        /// </summary>
        public string endUrl = "";

        /// <summary>
        /// This is the end handler for every outcome of packDo and the upload callbacks. The text
        /// decides what else happens.
        /// </summary>
        void endPackButton(string text)
        {
            if (text.IndexOf("初始化异常") >= 0)
            {
                // Messages with the "初始化异常" prefix also pop up with the prefix removed. A bare
                // prefix, as Cloud_onFild sends, shows an empty box.
                string message = text.Replace("初始化异常", "");
                MessageBox.Show(message);
            }
            

            if (nowPage is OneCPack4)
            {
                OneCPack4 page = nowPage as OneCPack4;
                page.packLine.Width = 0;
                page.packText.Text = text;
            }
            b1.IsEnabled = true;
            b2.IsEnabled = true;
            // Only the success messages from Cloud_onSuccess contain "请下载", so the download window
            // opens only after a successful submit.
            if (text.IndexOf("请下载") >= 0)
            {
                OneWPackOver overWindow = new OneWPackOver(endUrl);
                overWindow.ShowDialog();
            }
        }
        /// <summary>
        /// Signatures that match endPackButton and updateText, so Dispatcher.Invoke can pass the
        /// argument arrays to them.
        /// </summary>
        private delegate void endPack(string text);
        private delegate void update(string text, int index);
        Thread packThread = null;
        /// <summary>
        /// Copied from the OneCPack4 checkboxes in b2_Click right before packing. They stay false
        /// if that page was never shown.
        /// </summary>
        bool isUpPack = false;
        bool isUpShop = false;
        bool isUpStory = false;
        public string outPath = "";
        /// <summary>
        /// Set in b2_Click with a trailing '/'. packDo cuts that slash off and uses the rest as the
        /// base for the packages folder and the .zip name.
        /// </summary>
        public string endPath = "";
        /// <summary>
        /// Filled by modToJs only when the project's mod file exists. It stays null otherwise.
        /// </summary>
        garneLix.Data.DMods mods = null;
        update updateHandler = null;
        endPack endPackHandler = null;
        /// <summary>
        /// Runs on packThread. Any failing server step reports through endPackHandler and returns.
        /// Once the upload starts, the rest continues in the cloud callbacks.
        /// </summary>
        void packDo()
        {
            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第一步：更新数据文件", 1 });
            string oldJson = "";
            string newJson = "";
            // Book info is sent only when the serialized server copy differs from the local data.
            // A null oldData makes both strings empty and skips the send.
            if (oldData != null)
            {
                oldJson = JsonConvert.SerializeObject(oldData);
                newJson = JsonConvert.SerializeObject(data.toOutData());
            }
            if (oldJson != newJson)
            {
                DJo reply = RN.setAvgBookInfo(data);
                if (reply.code == 0)
                {
                    // The reply's data field is turned into its string form and wrapped as a
                    // JToken. A missing field gives an empty string.
                    JToken book = (JToken)(reply.json.Value<JToken>("data")?.ToString() ?? "");

                    var bookData = OutPackData.load(book);
                    RF.Log("故事包id = " + bookData.bookId.ToString());
                    // The bookId from the server becomes the project key. It is later written into
                    // device_main.js in place of the ★~selviza~★ placeholder, so it must be saved
                    // before that step.
                    RV.NowProject.key = bookData.bookId.ToString();
                    // The server's role list replaces the local one, and both the pack data and
                    // the project are saved before packing goes on.
                    data.roles = bookData.roleList;
                    data.save();

                    RP.saveProject(false);
                }
                else
                {
                    Dispatcher.Invoke(endPackHandler, new object[] { "初始化异常" + reply.msg });
                    return;
                }
            }
            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第二步：更新章节，上架，活动，等操作", 2 });
            if (isUpStory)
            {
                // Only a non-zero code matters here; success needs no further action.
                DJo reply = RN.SubChapter();
                if (reply.code == 0)
                {

                }
                else
                {
                    Dispatcher.Invoke(endPackHandler, new object[] { "章节更新异常" + reply.msg });
                    return;
                }
            }
            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第三步：更新商店", 3 });
            if (isUpShop)
            {
                DJo reply = RN.SubCommodity();
                if (reply.code == 0)
                {

                }
                else
                {
                    Dispatcher.Invoke(endPackHandler, new object[] { "商店同步异常" + reply.msg });
                    return;
                }
            }
            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第四步：更新修改器", 4 });
            // modToJs has to run before the device_main template below, because the mod
            // placeholders depend on whether mods was set.
            modToJs();

            // For example, with outPath "D:\Tools\PackMaster\" and project folder Story1, endPath
            // becomes "D:\Tools\PackMaster\Story1", packagesPath becomes
            // "D:\Tools\PackMaster\Story1packages", and zipFile becomes
            // "D:\Tools\PackMaster\Story1.zip".
            endPath = endPath.Substring(0, endPath.Length - 1);
            // The list holds the referenced assets plus everything under the games folder and two
            // app scripts. Duplicates are allowed here and are filtered by fileMap below.
            var files = getNeedFile();
            foreach (var f in RP.DirEach(RV.WorkPath + "games"))
            {
                // Removing RV.WorkPath leaves paths relative to the project, such as games\bg.png.
                // The copy loop turns these into '/' form.
                files.Add(f.Replace(RV.WorkPath, ""));
            }
            files.Add(@"game/app/script/e4c512e2.custom.js");
            files.Add(@"game/app/app.config.js");
            string packagesPath = endPath + "packages";
            string zipFile = endPath + ".zip";
            // An old zip or packages folder from an earlier run is removed first, so neither one
            // mixes with this run's output.
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            if (Directory.Exists(packagesPath))
            {
                Directory.Delete(packagesPath, true);
            }
            RP.DirCreat(packagesPath);
            RP.DirCreat(packagesPath + @"/game");
            RP.DirCreat(packagesPath + @"/game/routes");
            RP.DirCreat(packagesPath + @"/game/system");
            // Maps each relative path to its hashed name inside the package. It also skips a path
            // the second time it appears.
            Dictionary<string, string> fileMap = new Dictionary<string, string>();
            int copied = 0;
            for (int i = 0; i < files.Count; i++)
            {
                // Normalizes separators so keys match whether the path came from settings ('/') or
                // from DirEach ('\').
                var zipName = files[i].Replace('\\', '/');
                if (File.Exists(RV.WorkPath + zipName))
                {
                    // An entry is used only if the file exists, its name has a dot after the first
                    // character, and it is not already mapped. Missing files are skipped without a
                    // message.
                    if (zipName.IndexOf(".") > 0 && !fileMap.ContainsKey(zipName))
                    {
                        // The first path segment picks the branch. Entries under audios/ or any
                        // other top folder pass the checks but are neither mapped nor copied.
                        string type = zipName.Substring(0, zipName.IndexOf("/"));
                        if (type == "games")
                        {
                            // The content hash becomes the file name. For example, games/bg.png
                            // with hash H is copied as games/H.png, so two files with the same
                            // content share one packaged file.
                            string md5 = RF.GetMD5HashFromFile(RV.WorkPath + zipName);
                            string md5name = @"games/" + md5 + "." + RP.FileExtensionName(files[i]);
                            fileMap.Add(zipName, md5name);
                            RP.FileCopy(RV.WorkPath + zipName, packagesPath + "/" + md5name);
                            copied++;
                        }
                        else if (type == "game")
                        {
                            string md5 = RF.GetMD5HashFromFile(RV.WorkPath + zipName);
                            string md5name = @"game/" + md5 + "." + RP.FileExtensionName(files[i]);
                            fileMap.Add(zipName, md5name);
                            RP.FileCopy(RV.WorkPath + zipName, packagesPath + "/" + md5name);
                            copied++;
                        }
                    }
                }
            }
            string filesJson = JsonConvert.SerializeObject(fileMap);
            // Stores the original-to-hashed name map next to the hashed files in the package root.
            File.WriteAllText(packagesPath + "/files.json", filesJson);
            // These app files are copied under their original paths, apart from the hashed ones.
            // The first two were also added to files, but their "game" type gives them a hashed
            // copy as well.
            RP.FileCopy(RV.WorkPath + @"game/app/script/e4c512e2.custom.js", packagesPath + @"/game/app/script/e4c512e2.custom.js");
            RP.FileCopy(RV.WorkPath + @"game/app/app.config.js", packagesPath + @"/game/app/app.config.js");
            RP.FileCopy(RV.WorkPath + @"game/app/script/iFHttp.js", packagesPath + @"/game/app/script/iFHttp.js");
            RP.FileCopy(RV.WorkPath + @"game/app/index.html", packagesPath + @"/game/app/index.html");
            RP.FileCopy(RV.WorkPath + @"game/app/manual.html", packagesPath + @"/game/app/manual.html");
            RP.FileCopy(RV.WorkPath + @"game/app/main.js", packagesPath + @"/game/app/main.js");

            // Same existence check as modToJs, so iFMod.js is packaged exactly when mods is set.
            if (File.Exists(RV.WorkPath + RV.ProMods))
            {
                RP.FileCopy(RV.WorkPath + RV.ProMods, packagesPath + @"/game/app/script/iFMod.js");
            }

            // The template comes from the application's own resources, and its ★~…~★ placeholders
            // are replaced with the project key, the game size and the mod data.
            var fileBytes = RF.loadByteFormApp("iFChip/selviza/device_main.js");
            var deviceMain = Encoding.UTF8.GetString(fileBytes);
            deviceMain = deviceMain.Replace(@"★~selviza~★", RV.NowProject.key);
            deviceMain = deviceMain.Replace(@"★~width~★", RV.NowProject.gameWidth.ToString());
            deviceMain = deviceMain.Replace(@"★~height~★", RV.NowProject.gameHeight.ToString());
            if (mods != null)
            {
                deviceMain = deviceMain.Replace(@"★~use_mod~★", "1");
                StringBuilder modInitJs = new StringBuilder();
                // Each mod's initJs is joined in list order with no separator between them.
                for (int i = 0; i < mods.mods.Count; i++)
                {
                    modInitJs.Append(mods.mods[i].project.js.initJs);
                }
                deviceMain = deviceMain.Replace(@"★~mod_js~★", modInitJs.ToString());
            }
            else
            {
                deviceMain = deviceMain.Replace(@"★~use_mod~★", "0");
                deviceMain = deviceMain.Replace(@"★~mod_js~★", "");
            }
            fileBytes = Encoding.UTF8.GetBytes(deviceMain);
            WriteData.writeFile(fileBytes, packagesPath + @"/game/app/script/device_main.js");
            // routes/index.js is written only when data.mods exists. It holds every mod script in
            // mod order, then script order.
            if (mods != null)
            {
                StringBuilder modScripts = new StringBuilder();
                for (int i = 0; i < mods.mods.Count; i++)
                {
                    if (mods.mods[i].script.list.Count > 0)
                    {
                        for (int j = 0; j < mods.mods[i].script.list.Count; j++)
                        {
                            modScripts.Append(mods.mods[i].script.list[j].script);
                        }
                    }
                }
                fileBytes = Encoding.UTF8.GetBytes(modScripts.ToString());
                WriteData.writeFile(fileBytes, packagesPath + @"/game/routes/index.js");
            }

            Thread.Sleep(1000);
            // The DLL is copied beside the packages folder in PackMaster, not inside it, so it is
            // not in the ZIP.
            RP.FileCopy(RV.WorkPath + "sdk.dll", endPath + "微信SDK.dll");
            RP.DirCreat(packagesPath + @"/game/system/second");
            {
                WriteData.writeFile(RF.loadByteFormApp("first/20000.m4a"), packagesPath + @"/game/system/second/20000.m4a");
                WriteData.writeFile(RF.loadByteFormApp("first/20000.webm"), packagesPath + @"/game/system/second/20000.webm");
            }
            {
                WriteData.writeFile(RF.loadByteFormApp("first/20010.m4a"), packagesPath + @"/game/system/second/20010.m4a");
                WriteData.writeFile(RF.loadByteFormApp("first/20010.webm"), packagesPath + @"/game/system/second/20010.webm");
            }
            {
                WriteData.writeFile(RF.loadByteFormApp("first/20020.m4a"), packagesPath + @"/game/system/second/20020.m4a");
                WriteData.writeFile(RF.loadByteFormApp("first/20020.webm"), packagesPath + @"/game/system/second/20020.webm");
            }
            Thread.Sleep(1000);
            // The file holds an int count and then count records, each a string, an int length and
            // that many bytes. Only the bytes are kept and joined, so two records of 10 and 20
            // bytes give a 30-byte output.
            var reader = new ReadData(RV.WorkPath + "qiufen.fires");
            var count = reader.ReadInt();
            var bytes = new List<byte>();
            for (var i = 0; i < count; i++)
            {
                reader.ReadString();
                var length = reader.ReadInt();
                bytes.AddRange(reader.ReadByte(length));
            }
            WriteData.writeFile(bytes.ToArray(), packagesPath + @"/game/system/second/qiufen.fires");
            RP.FileDel(packagesPath + "/packages.svpackage");

            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第五步：准备压缩ZIP包", 5 });

            // UTF-8 keeps non-ASCII entry names readable in the archive. Only the packages folder
            // is added.
            ZipFile zip = new ZipFile(System.Text.Encoding.UTF8);
            zip.AddDirectory(endPath + "packages");
            zip.Save(zipFile);
            RP.DirDel(endPath + @"/");
            // The MD5 is kept in a field because Cloud_onSuccess sends it to the server after the
            // asynchronous upload.
            zipMd5 = RF.GetMD5HashFromFile(zipFile);

            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第六步：准备上传ZIP包", 6 });
            // The server supplies the upload settings. nowBucket joins bucket and object name and
            // is shown only in the DEBUG success message.
            var cosKey = RN.GetCosWKey();
            if (cosKey.code == 0)
            {
                var secretId = cosKey.json.Value<string>("SecretId");
                var secretKey = cosKey.json.Value<string>("SecretKey");
                var region = cosKey.json.Value<string>("Region");
                var bucketName = cosKey.json.Value<string>("BucketName");
                var appId = cosKey.json.Value<string>("AppId");
                var ossBucket = cosKey.json.Value<string>("OssBucket");
                var ossKN = cosKey.json.Value<string>("OssKN");
                var timeOut = cosKey.json.Value<long>("TimeOut");

                nowBucket = ossBucket + ossKN;

                OneCloud cloud = new OneCloud(secretId, secretKey, region, bucketName, appId, timeOut);
                // The bucket passed to the constructor is replaced by OssBucket before the upload
                // starts.
                cloud.bucketName = ossBucket;
                cloud.onUpLoad += Cloud_onUpLoad;
                cloud.onSuccess += Cloud_onSuccess;
                cloud.onFild += Cloud_onFild;
                // The upload runs asynchronously and packDo returns here. Progress, success and
                // failure arrive through the three handlers, which all reach the UI through
                // Dispatcher.Invoke.
                cloud.upLoadFileAsync(ossKN, zipFile);
            }
            else
            {
                Dispatcher.Invoke(endPackHandler, new object[] { "初始化异常" + cosKey.msg });
                return;
            }
        }

        private void Cloud_onFild()
        {
            // Sends only the prefix, so endPackButton shows an empty message box and then the
            // prefix as page text.
            Dispatcher.Invoke(endPackHandler, new object[] { "初始化异常" });
        }
        string nowBucket = "";
        string zipMd5 = "";
        /// <summary>
        /// Registers the uploaded ZIP by its MD5 and the update description. On success the
        /// returned url goes into endUrl before the message that opens OneWPackOver.
        /// </summary>
        private void Cloud_onSuccess()
        {
            Dispatcher.Invoke(updateHandler, new object[] { "打ZIP包第七步：补充ZIP包信息到服务器", 7 });
            var reply = RN.Submitbook(zipMd5, data.updateDesc);
            if (reply.code == 0)
            {
                endUrl = reply.json.Value<string>("url");
                if (RV.DEBUG)
                {
                    Dispatcher.Invoke(endPackHandler, new object[] { "上传SDK成功，请下载" + nowBucket });
                    MessageBox.Show(zipMd5);
                }
                else
                {
                    Dispatcher.Invoke(endPackHandler, new object[] { "上传SDK成功，请下载" });
                }
            }
            else
            {
                Dispatcher.Invoke(endPackHandler, new object[] { "上传SDK详情异常" + reply.msg });
                return;
            }
        }

        private void Cloud_onUpLoad(long completed, long total)
        {
            // The percentage is computed in double. For example, 512 of 2048 shows "25.00%". A
            // total of 0 gives NaN or infinity instead of an exception.
            Dispatcher.Invoke(updateHandler, new object[] { string.Format("打ZIP包第六步：继续上传ZIP包:({0:f2}%)({1}/{2})", completed * 100.0 / total, completed, total), 6 });
        }
        /// <summary>
        /// mods stays null when data.mods does not exist, and packDo uses that null check to pick
        /// the no-mod template values.
        /// </summary>
        private void modToJs()
        {
            if (File.Exists(RV.WorkPath + RV.ProMods))
            {
                mods = new garneLix.Data.DMods();
                mods.load(RV.WorkPath + RV.ProMods, false);
            }
        }
        /// <summary>
        /// Collects project-relative paths of assets referenced by settings, UI events, controls
        /// and stories. Nothing here checks existence or duplicates. An empty file name yields a
        /// bare prefix such as "audios/", which File.Exists rejects in packDo.
        /// </summary>
        List<string> getNeedFile()
        {
            List<string> files = new List<string>();
            files.Add(@"audios/" + RV.NowSettingAVG.setAll.titleMusic.file);
            files.Add(@"audios/" + RV.NowSettingAVG.setAll.enterSound.file);
            files.Add(@"audios/" + RV.NowSettingAVG.setAll.cancelSound.file);
            files.Add(@"audios/" + RV.NowSettingAVG.setAll.selectSound.file);
            for (int i = 0; i < RV.NowSettingAVG.setCG.Count; i++)
            {
                DSetCG cg = RV.NowSettingAVG.setCG[i];
                files.Add(@"games/" + cg.pic);
            }
            for (int i = 0; i < RV.NowSettingAVG.setBGM.Count; i++)
            {
                DSetBGM bgm = RV.NowSettingAVG.setBGM[i];
                files.Add(@"games/" + bgm.cover);
                files.Add(@"audios/" + bgm.music);
            }
            for (int i = 0; i < RV.NowSettingAVG.setEvent.Count; i++)
            {
                DSet.DSetEvent eve = RV.NowSettingAVG.setEvent[i];
                files.AddRange(checkEvents(eve.events));
            }
            for (int i = 0; i < RV.NowSettingAVG.setAnim.Count; i++)
            {
                DResAnimBase ani = RV.NowSettingAVG.setAnim[i];
                if (ani is DResAnimFrame)
                {
                    var frame = ani as DResAnimFrame;
                    files.Add(@"games/" + frame.file);
                }
                else if (ani is DResAnimParticle)
                {
                    var particle = ani as DResAnimParticle;
                    for (int j = 0; j < particle.files.Count; j++)
                    {
                        files.Add(@"games/" + particle.files[j]);
                    }
                }
            }
            // Chapter and shop images are collected only in selviza mode.
            if (RV.Is1001)
            {
                for (int i = 0; i < RV.NowSettingAVG.oneSet.chapters.Count; i++)
                {
                    OneDChapter one = RV.NowSettingAVG.oneSet.chapters[i];
                    files.Add(@"games/" + one.pic);
                }
                for (int i = 0; i < RV.NowSettingAVG.oneSet.shops.Count; i++)
                {
                    OneDShop shop = RV.NowSettingAVG.oneSet.shops[i];
                    files.Add(@"games/" + shop.icon);
                }
            }
            for (int i = 0; i < RV.UIs.uis.Count; i++)
            {
                DUIMain ui = RV.UIs.uis[i];
                files.AddRange(checkEvents(ui.initEvent.eventEvents));
                files.AddRange(checkEvents(ui.initAfterEvent.eventEvents));
                files.AddRange(checkEvents(ui.updateEvent.eventEvents));
                files.AddRange(checkEvents(ui.closeEvent.eventEvents));
                files.AddRange(checkCtrls(ui.ctrls));
            }
            for (int i = 0; i < RV.UIs.ctrls.Count; i++)
            {
                DUISelfCtrl ctrl = RV.UIs.ctrls[i];
                files.AddRange(checkEvents(ctrl.initEvent.eventEvents));
                files.AddRange(checkEvents(ctrl.initAfterEvent.eventEvents));
                files.AddRange(checkEvents(ctrl.updateEvent.eventEvents));
                files.AddRange(checkCtrls(ctrl.ctrls));
            }
            // Stories with isHard set give their events directly. Any other story's regions are
            // turned into events first, and an empty result adds nothing.
            for (int i = 0; i < RV.NowProject.storys.Count; i++)
            {
                DStory story = RV.NowProject.storys[i];
                List<DEvent> events = null;
                if (story.isHard)
                {
                    events = story.events;
                }
                else
                {
                    events = DRegion.regionsToEvents(story.regions, false);
                }
                if (events != null && events.Count > 0)
                {
                    files.AddRange(checkEvents(events));
                }
            }
            return files;
        }

        /// <summary>
        /// Only buttons, check groups and regions contribute paths, through their event lists. Any
        /// other control type adds nothing.
        /// </summary>
        private List<string> checkCtrls(List<DUICtrlBase> ctrls)
        {
            List<string> files = new List<string>();
            for (int i = 0; i < ctrls.Count; i++)
            {
                DUICtrlBase ctrl = ctrls[i];
                if (ctrl is DUIButton)
                {
                    DUIButton button = ctrl as DUIButton;
                    files.AddRange(checkEvents(button.clickEvent.eventEvents));
                    files.AddRange(checkEvents(button.downEvent.eventEvents));
                    files.AddRange(checkEvents(button.hoverEvent.eventEvents));
                    files.AddRange(checkEvents(button.leaveEvent.eventEvents));
                }
                else if (ctrl is DUICheck)
                {
                    DUICheck check = ctrl as DUICheck;
                    foreach (var item in check.checks)
                    {
                        files.AddRange(checkEvents(item.changeEvent.eventEvents));
                        files.AddRange(checkEvents(item.doEvent.eventEvents));
                    }
                }
                else if (ctrl is DUIRegion)
                {
                    DUIRegion region = ctrl as DUIRegion;
                    files.AddRange(checkEvents(region.clickEvent.eventEvents));
                    files.AddRange(checkEvents(region.downEvent.eventEvents));
                    files.AddRange(checkEvents(region.hoverEvent.eventEvents));
                    files.AddRange(checkEvents(region.leaveEvent.eventEvents));
                    files.AddRange(checkEvents(region.longEvent.eventEvents));
                }
            }
            return files;
        }
        /// <summary>
        /// Walks the events recursively through eve.events and reads asset names from fixed
        /// argument positions for each code. A code can match more than one check, since the ifs
        /// are not chained with else.
        /// </summary>
        private List<string> checkEvents(List<DEvent> events)
        {
            List<string> files = new List<string>();
            for (int i = 0; i < events.Count; i++)
            {
                DEvent eve = events[i];
                if (eve.code == 110)
                {
                    // Code 110 counts only when there are at least 15 arguments and args[8] is not
                    // empty.
                    if (eve.args.Length >= 15 && eve.args[8].Length > 0)
                    {
                        files.Add(@"games/" + eve.args[8]);
                    }
                }
                if (eve.code == 306)
                {
                    if (eve.args[1] == "image")
                    {
                        files.Add(@"games/" + eve.args[2]);
                    }
                }
                if (eve.code == 501 || eve.code == 502 || eve.code == 503 || eve.code == 504)
                {
                    files.Add(@"audios/" + eve.args[0]);
                }
                if (eve.code == 804)
                {
                    if (eve.args[0].Length > 0)
                    {
                        // The argument holds names separated by '|'. For example, "a.png|b.png"
                        // adds games/a.png and games/b.png.
                        var names = eve.args[0].Split(new char[] { '|' });
                        for (int j = 0; j < names.Length; j++)
                        {
                            files.Add(@"games/" + names[j]);
                        }
                    }
                }
                if (eve.events != null && eve.events.Count > 0)
                {
                    files.AddRange(checkEvents(eve.events));
                }
            }
            return files;
        }
        /// <summary>
        /// Each step sets the buttons, the title states (2 current, 1 done, 0 pending) and the
        /// connector lines, then creates a new page. Anything a page keeps only in its own fields
        /// is lost when the user leaves it.
        /// </summary>
        void updateIndex()
        {
            mg.Children.Clear();
            if (selectIndex == 0)
            {
                b1.Visibility = System.Windows.Visibility.Collapsed;
                b2.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                b2.Content = "打包ZIP";
                setTitle(t1, 2);
                setTitle(t2, 0);
                setTitle(t3, 0);
                setTitle(t4, 0);

                l1.StrokeDashCap = PenLineCap.Flat;
                // A {3} dash array draws a dashed line for a connector not yet reached. The empty
                // DoubleCollection(1) used on later steps draws it solid.
                l1.StrokeDashArray = new DoubleCollection() { 3 };
                l2.StrokeDashCap = PenLineCap.Flat;
                l2.StrokeDashArray = new DoubleCollection() { 3 };
                l3.StrokeDashCap = PenLineCap.Flat;
                l3.StrokeDashArray = new DoubleCollection() { 3 };
                var page = new OneCPack1(this, data);
                mg.Children.Add(page);
                nowPage = page;
                this.packMsg.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (selectIndex == 1)
            {
                b1.Visibility = System.Windows.Visibility.Visible;
                b2.Margin = new System.Windows.Thickness(30, 0, 0, 0);
                b2.Content = "打包ZIP";
                setTitle(t1, 1);
                setTitle(t2, 2);
                setTitle(t3, 0);
                setTitle(t4, 0);

                l1.StrokeDashCap = PenLineCap.Flat;
                l1.StrokeDashArray = new DoubleCollection(1);
                l2.StrokeDashCap = PenLineCap.Flat;
                l2.StrokeDashArray = new DoubleCollection() { 3 };
                l3.StrokeDashCap = PenLineCap.Flat;
                l3.StrokeDashArray = new DoubleCollection() { 3 };
                var page = new OneCPack2(this, data);
                mg.Children.Add(page);
                nowPage = page;
                this.packMsg.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (selectIndex == 2)
            {
                b1.Visibility = System.Windows.Visibility.Visible;
                b2.Margin = new System.Windows.Thickness(30, 0, 0, 0);
                b2.Content = "打包ZIP";
                setTitle(t1, 1);
                setTitle(t2, 1);
                setTitle(t3, 2);
                setTitle(t4, 0);

                l1.StrokeDashCap = PenLineCap.Flat;
                l1.StrokeDashArray = new DoubleCollection(1);
                l2.StrokeDashCap = PenLineCap.Flat;
                l2.StrokeDashArray = new DoubleCollection(1);
                l3.StrokeDashCap = PenLineCap.Flat;
                l3.StrokeDashArray = new DoubleCollection() { 3 };
                var page = new OneCPack3(this, data);
                mg.Children.Add(page);
                nowPage = page;
                this.packMsg.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (selectIndex == 3)
            {
                b1.Visibility = System.Windows.Visibility.Visible;
                b2.Margin = new System.Windows.Thickness(30, 0, 0, 0);
                // On the last step b2 acts as the start button, and b2_Click packs instead of
                // advancing.
                b2.Content = "等待打包";
                setTitle(t1, 1);
                setTitle(t2, 1);
                setTitle(t3, 1);
                setTitle(t4, 2);

                l1.StrokeDashCap = PenLineCap.Flat;
                l1.StrokeDashArray = new DoubleCollection(1);
                l2.StrokeDashCap = PenLineCap.Flat;
                l2.StrokeDashArray = new DoubleCollection(1);
                l3.StrokeDashCap = PenLineCap.Flat;
                l3.StrokeDashArray = new DoubleCollection(1);
                var page = new OneCPack4(this, data);
                mg.Children.Add(page);
                nowPage = page;
                this.packMsg.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Type 0 shows the pending image border on a transparent background, type 1 a black
        /// border, and type 2 a black border on a white fill. Other values leave the border
        /// unchanged.
        /// </summary>
        void setTitle(Border border, int type)
        {
            if (type == 0)
            {
                border.BorderThickness = new Thickness(0, 0, 0, 0);
                // pendingBrush is the ImageBrush read from t2 in Window_Loaded. It must be set before any
                // type-0 call.
                border.BorderBrush = pendingBrush;
                SolidColorBrush background = new SolidColorBrush();
                background.Color = Color.FromArgb(0, 0, 0, 0);
                border.Background = background;
                border.BorderThickness = new Thickness(2, 2, 2, 2);
            }
            else if (type == 1)
            {
                SolidColorBrush borderBrush = new SolidColorBrush();
                borderBrush.Color = Color.FromArgb(255, 0, 0, 0);
                border.BorderThickness = new Thickness(2, 2, 2, 2);
                border.BorderBrush = borderBrush;
                SolidColorBrush background = new SolidColorBrush();
                background.Color = Color.FromArgb(0, 0, 0, 0);
                border.Background = background;
            }
            else if (type == 2)
            {
                SolidColorBrush background = new SolidColorBrush();
                background.Color = Color.FromArgb(255, 255, 255, 255);
                border.BorderThickness = new Thickness(2, 2, 2, 2);
                SolidColorBrush borderBrush = new SolidColorBrush();
                borderBrush.Color = Color.FromArgb(255, 0, 0, 0);
                border.BorderBrush = borderBrush;
                border.Background = background;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Fires only for Ctrl alone; Ctrl+Shift+T does not match. A key set here is
            // overwritten if packDo later stores a bookId from the server.
            if (e.Key == Key.T && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                WTextBox dialog = new WTextBox("功能", "请输入入库码", new string[] { }, RV.NowProject.key);
                var result = dialog.ShowDialog();
                if ((bool)result == true)
                {
                    RV.NowProject.key = dialog.RText;
                }
            }
        }

        public void showTips(UIElement ele, string title1, string title2, BitmapImage image, double px = 0)
        {
            // One shared popup resource is reused. Closing it first lets it reopen at the new
            // target. It opens only if its child is OneCPackTips, and StaysOpen false closes it on
            // an outside click.
            Popup popup = this.Resources["popTips1"] as Popup;
            if (popup.IsOpen)
            {
                popup.IsOpen = false;
            }
            popup.PlacementTarget = ele;
            OneCPackTips tips = popup.Child as OneCPackTips;
            if (tips != null)
            {
                tips.setMain(title1, title2, image, px);
                popup.IsOpen = true;
                popup.Focus();
                popup.StaysOpen = false;
            }
        }

        //以下为公用方法~
        public Tuple<string, string> selectFile(string pattern, int width, int height, int kb)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "图片文件(" + pattern + ")|" + pattern;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileInfo info = new FileInfo(dialog.FileName);
                if (info.Length > kb * 1024)
                {
                    MessageBox.Show("文件过大！你需要选择小于" + kb + "KB的图片！");
                    return null;
                }
                else
                {
                    BitmapImage bitmap = RF.LoadBitmapImage(dialog.FileName, 0, 0);
                    if (bitmap != null)
                    {
                        if (bitmap.PixelWidth != width || bitmap.PixelHeight != height)
                        {
                            MessageBox.Show("图片尺寸错误！图片尺寸宽" + width + "高" + height);
                            return null;
                        }
                        else
                        {
                            return new Tuple<string, string>(dialog.FileName, RF.GetMD5HashFromFile(dialog.FileName));
                        }
                    }
                    else
                    {
                        MessageBox.Show("图片进程错误！需要选择jpg,jpeg,bmp或gif格式图片");
                        return null;
                    }
                }
            }

            return null;
        }

        public void enbaleND(bool enabled)
        {
            // Enables or disables both wizard buttons together.
            b1.IsEnabled = enabled;
            b2.IsEnabled = enabled;
        }
        ImageBrush pendingBrush;

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the user drag the window by pressing the mouse on the grid.
            RW.MoveTheWinDown(this);
        }

    }
}
