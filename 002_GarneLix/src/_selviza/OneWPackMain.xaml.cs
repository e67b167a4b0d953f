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
        public OneDPack data;
        public List<OneDTag> tag;
        public OutPackData oldData;
        public OneWPackMain()
        {
            InitializeComponent();
            tag = new List<OneDTag>();
        }

        UIElement nowPage = null;
        int selectIndex = 0;
        BackgroundWorker findWork;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            data = OneDPack.load();
            ib = (t2.BorderBrush as ImageBrush);
            // The navigation buttons stay disabled until the server check finishes and the first
            // page loads.
            enbaleND(false);
            findWork = new BackgroundWorker();
            findWork.RunWorkerCompleted += FindWork_RunWorkerCompleted;
            findWork.DoWork += FindWork_DoWork;
            findWork.RunWorkerAsync();
        }
        public int contentUpdateStatus = 0;
        public int chapterUpdateStatus = 0;
        public int commodityUpdateStatus = 0;

        private void FindWork_DoWork(object sender, DoWorkEventArgs e)
        {

            // Only projects with key type 1 check with the server. Every other project goes
            // straight to "1", and oldData stays null.
            if (RV.NowProject.getKeyType() == 1)
            {
                var v = RN.getBookUpdateStatus();
                if (v.code == 0)
                {
                    var isUp = (bool)v.json.Value<bool>("isUp");
                    if (isUp)
                    {
                        e.Result = "0";
                        return;
                    }
                    contentUpdateStatus = (int)v.json.Value<int>("contentUpdateStatus");
                    chapterUpdateStatus = (int)v.json.Value<int>("chapterUpdateStatus");
                    commodityUpdateStatus = (int)v.json.Value<int>("commodityUpdateStatus");
                }
                else
                {
                    e.Result = "更新分析失败:" + v.code + ":" + v.msg;
                }
                var d = RN.getAvgBookInfo();
                if (d.code == 0)
                {

                    e.Result = "1";
                    oldData = OutPackData.load(d.json.Value<JToken>("data"));
                }
                else
                {
                    e.Result = "获取所有数据失败" + d.code + ":" + d.msg;
                    return;
                }
            }
            else
            {
                e.Result = "1";
            }
        }

        private void FindWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker's result is a small string protocol. "1" means go on to the first page,
            // "0" means the client must be updated first, and any other string is error text shown
            // as is.
            if ((string)e.Result == "1")
            {
                mg.Children.Clear();
                var c1 = new OneCPack1(this, data);
                mg.Children.Add(c1);
                nowPage = c1;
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

            if (selectIndex < 3)
            {
                selectIndex++;
                updateIndex();
            }
            else
            {
                // On the last page, packing starts only after the confirmation box is ticked.
                if (c4.IsChecked == false)
                {
                    RF.ShowTips("请认真确认内容与标签是否已经完备无误后再打包~（°∀°）ﾉ");
                    return;
                }
                string outpath = System.AppDomain.CurrentDomain.BaseDirectory + "PackMaster\\";
                // Takes the drive letter in front of ":\". BaseDirectory has to sit on a lettered
                // drive for this to work.
                string pp = outpath.Substring(0, outpath.IndexOf(@":\"));
                long yu = GetHardDiskSpace(pp);
                // The free space is in MB, so 1024 means 1 GB. GetHardDiskSpace returns 0 when no
                // drive name matches, which also blocks packing.
                if (yu < 1024)
                {
                    MessageBox.Show("硬盘(" + pp + ")剩余空间不足,请清理硬盘至1G以上然后再次尝试打包~");
                    return;
                }
                if (!Directory.Exists(outpath))
                {
                    Directory.CreateDirectory(outpath);
                }
                else
                {
                    // Any earlier output is wiped, so every pack starts from an empty PackMaster
                    // folder.
                    Directory.Delete(outpath, true);
                    Directory.CreateDirectory(outpath);
                }
                if (nowPage is OneCPack4)
                {
                    // The page-4 options are read here on the UI thread, because packDo runs on a
                    // worker thread and must not touch these controls.
                    isUpPack = ((OneCPack4)nowPage).c1.IsChecked == true;
                    isUpStory = ((OneCPack4)nowPage).c2.IsChecked == true;
                    isUpShop = ((OneCPack4)nowPage).c3.IsChecked == true;
                }
                outPath = outpath;
                // Both buttons stay disabled until endPackButton turns them back on.
                b1.IsEnabled = false;
                b2.IsEnabled = false;
                // RV.WorkPath ends with one separator and uses '\', as RP.openProject sets it. For
                // example, "D:\proj\Story1\" gives ppp "D:\proj\Story1" and endPath = outPath +
                // "Story1/".
                string ppp = RV.WorkPath.Substring(0, RV.WorkPath.Length - 1);
                endPath = outPath + ppp.Substring(ppp.LastIndexOf(@"\") + 1) + @"/";
                DoPack();
            }
        }
        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            long totalSize = 0;
            str_HardDiskName = str_HardDiskName + @":\";
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    // Integer division down to whole MB. For example, 5,368,709,120 bytes gives
                    // 5120.
                    totalSize = drive.TotalFreeSpace / (1024 * 1024);
                }
            }
            return totalSize;
        }

        public void DoPack()
        {
            u = new update(updateText);
            ep = new endPack(endPackButton);
            // Only one pack thread runs at a time. A pack that is still running is aborted before
            // a new one starts.
            if (m_timer != null)
            {
                m_timer.Abort();
                m_timer = null;
            }
            m_timer = new Thread(packDo);
            // As a background thread, it does not keep the process alive after the window closes.
            m_timer.IsBackground = true;
            m_timer.Start();
        }

        void updateText(string text, int index)
        {
            if (nowPage is OneCPack4)
            {
                OneCPack4 d = nowPage as OneCPack4;
                // The bar assumes 8 steps over 500 px. For example, step 6 gives 6/8 × 500 = 375
                // px.
                d.packLine.Width = ((double)index / (double)8) * 500;
                d.packText.Text = text;
            }
        }
        public string endUrl = "";

        void endPackButton(string text)
        {
            // packDo and this handler talk only through message text. The "初始化异常" prefix means
            // "also show a box", and "请下载" means the pack succeeded.
            if (text.IndexOf("初始化异常") >= 0)
            {
                string ss = text.Replace("初始化异常", "");
                MessageBox.Show(ss);
            }
            

            if (nowPage is OneCPack4)
            {
                OneCPack4 d = nowPage as OneCPack4;
                d.packLine.Width = 0;
                d.packText.Text = text;
            }
            b1.IsEnabled = true;
            b2.IsEnabled = true;
            // Only the success messages from Cloud_onSuccess contain "请下载". The result window
            // opens with the URL stored there.
            if (text.IndexOf("请下载") >= 0)
            {
                OneWPackOver ow = new OneWPackOver(endUrl);
                ow.ShowDialog();
            }
        }
        private delegate void endPack(string text);
        private delegate void update(string text, int index);
        Thread m_timer = null;
        bool isUpPack = false;
        bool isUpShop = false;
        bool isUpStory = false;
        public string outPath = "";
        public string endPath = "";
        garneLix.Data.DMods mods = null;
        update u = null;
        endPack ep = null;
        void packDo()
        {
            // packDo runs off the UI thread, so all progress and end messages go through
            // Dispatcher.Invoke.
            Dispatcher.Invoke(u, new object[] { "打ZIP包第一步：更新数据文件", 1 });
            string load1 = "";
            string load2 = "";
            // When oldData is null, both strings stay empty and compare equal. So the book-info
            // upload below is skipped for projects that never loaded server data.
            if (oldData != null)
            {
                load1 = JsonConvert.SerializeObject(oldData);
                load2 = JsonConvert.SerializeObject(data.toOutData());
            }
            // The book info is sent only when the local data, serialized, differs from the copy
            // the server returned.
            if (load1 != load2)
            {
                DJo v = RN.setAvgBookInfo(data);
                if (v.code == 0)
                {
                    JToken book = (JToken)(v.json.Value<JToken>("data")?.ToString() ?? "");

                    var bdata = OutPackData.load(book);
                    RF.Log("故事包id = " + bdata.bookId.ToString());
                    // The bookId from the server becomes the project key. It is later written into
                    // device_main.js in place of the ★~selviza~★ placeholder, so it must be saved
                    // before that step.
                    RV.NowProject.key = bdata.bookId.ToString();
                    data.roles = bdata.roleList;
                    data.save();

                    RP.saveProject(false);
                }
                else
                {
                    // Error texts that start with "初始化异常" get that marker stripped in
                    // endPackButton and are also shown in a message box.
                    Dispatcher.Invoke(ep, new object[] { "初始化异常" + v.msg });
                    return;
                }
            }
            Dispatcher.Invoke(u, new object[] { "打ZIP包第二步：更新章节，上架，活动，等操作", 2 });
            if (isUpStory)
            {
                DJo v = RN.SubChapter();
                if (v.code == 0)
                {

                }
                else
                {
                    Dispatcher.Invoke(ep, new object[] { "章节更新异常" + v.msg });
                    return;
                }
            }
            Dispatcher.Invoke(u, new object[] { "打ZIP包第三步：更新商店", 3 });
            if (isUpShop)
            {
                DJo v = RN.SubCommodity();
                if (v.code == 0)
                {

                }
                else
                {
                    Dispatcher.Invoke(ep, new object[] { "商店同步异常" + v.msg });
                    return;
                }
            }
            Dispatcher.Invoke(u, new object[] { "打ZIP包第四步：更新修改器", 4 });
            modToJs();

            // Dropping the trailing '/' turns "…/Story1/" into "…/Story1". The staging folder then
            // becomes "…/Story1packages" and the archive "…/Story1.zip".
            endPath = endPath.Substring(0, endPath.Length - 1);
            var files = getNeedFile();
            // Every file under "games" is included, whether or not it is referenced.
            foreach (var f in RP.DirEach(RV.WorkPath + "games"))
            {
                files.Add(f.Replace(RV.WorkPath, ""));
            }
            // These two scripts also get hashed copies in the loop. Lines 433 and 434 then copy
            // them again under their original paths.
            files.Add(@"game/app/script/e4c512e2.custom.js");
            files.Add(@"game/app/app.config.js");
            string newValue = endPath + "packages";
            string zipFile = endPath + ".zip";
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            if (Directory.Exists(newValue))
            {
                Directory.Delete(newValue, true);
            }
            RP.DirCreat(newValue);
            RP.DirCreat(newValue + @"/game");
            RP.DirCreat(newValue + @"/game/routes");
            RP.DirCreat(newValue + @"/game/system");
            Dictionary<string, string> pics = new Dictionary<string, string>();
            int n = 0;
            for (int i = 0; i < files.Count; i++)
            {
                var zipName = files[i].Replace('\\', '/');
                if (File.Exists(RV.WorkPath + zipName))
                {
                    // Entries with no '.' after the first character are skipped, and so are
                    // repeats of a path already handled. The category is the text before the first
                    // '/'.
                    if (zipName.IndexOf(".") > 0 && !pics.ContainsKey(zipName))
                    {
                        // Only "games" and "game" entries are copied here. "audios/..." entries
                        // fall through without a copy.
                        string type = zipName.Substring(0, zipName.IndexOf("/"));
                        if (type == "games")
                        {
                            string md5 = RF.GetMD5HashFromFile(RV.WorkPath + zipName);
                            // Each file is stored under its content MD5 plus its extension. Two
                            // sources with the same bytes end up in one stored file.
                            string md5name = @"games/" + md5 + "." + RP.FileExtensionName(files[i]);
                            pics.Add(zipName, md5name);
                            RP.FileCopy(RV.WorkPath + zipName, newValue + "/" + md5name);
                            n++;
                        }
                        else if (type == "game")
                        {
                            string md5 = RF.GetMD5HashFromFile(RV.WorkPath + zipName);
                            string md5name = @"game/" + md5 + "." + RP.FileExtensionName(files[i]);
                            pics.Add(zipName, md5name);
                            RP.FileCopy(RV.WorkPath + zipName, newValue + "/" + md5name);
                            n++;
                        }
                    }
                }
            }
            // files.json maps each original relative path to its hashed name, so the packed game
            // can find assets.
            string picLoad = JsonConvert.SerializeObject(pics);
            File.WriteAllText(newValue + "/files.json", picLoad);
            RP.FileCopy(RV.WorkPath + @"game/app/script/e4c512e2.custom.js", newValue + @"/game/app/script/e4c512e2.custom.js");
            RP.FileCopy(RV.WorkPath + @"game/app/app.config.js", newValue + @"/game/app/app.config.js");
            RP.FileCopy(RV.WorkPath + @"game/app/script/iFHttp.js", newValue + @"/game/app/script/iFHttp.js");
            RP.FileCopy(RV.WorkPath + @"game/app/index.html", newValue + @"/game/app/index.html");
            RP.FileCopy(RV.WorkPath + @"game/app/manual.html", newValue + @"/game/app/manual.html");
            RP.FileCopy(RV.WorkPath + @"game/app/main.js", newValue + @"/game/app/main.js");

            if (File.Exists(RV.WorkPath + RV.ProMods))
            {
                RP.FileCopy(RV.WorkPath + RV.ProMods, newValue + @"/game/app/script/iFMod.js");
            }

            // device_main.js is a template. Its ★~…~★ placeholders are replaced with the project
            // key, the game size and the mod settings.
            var func = RF.loadByteFormApp("iFChip/selviza/device_main.js");
            var string1 = Encoding.UTF8.GetString(func);
            string1 = string1.Replace(@"★~selviza~★", RV.NowProject.key);
            string1 = string1.Replace(@"★~width~★", RV.NowProject.gameWidth.ToString());
            string1 = string1.Replace(@"★~height~★", RV.NowProject.gameHeight.ToString());
            if (mods != null)
            {
                string1 = string1.Replace(@"★~use_mod~★", "1");
                StringBuilder s3 = new StringBuilder();
                // The init scripts of all mods are joined in list order, with no separator, into
                // the ★~mod_js~★ slot.
                for (int i = 0; i < mods.mods.Count; i++)
                {
                    s3.Append(mods.mods[i].project.js.initJs);
                }
                string1 = string1.Replace(@"★~mod_js~★", s3.ToString());
            }
            else
            {
                string1 = string1.Replace(@"★~use_mod~★", "0");
                string1 = string1.Replace(@"★~mod_js~★", "");
            }
            func = Encoding.UTF8.GetBytes(string1);
            WriteData.writeFile(func, newValue + @"/game/app/script/device_main.js");
            // routes/index.js is written only when data.mods exists. It holds every mod script in
            // mod order, then script order.
            if (mods != null)
            {
                StringBuilder s4 = new StringBuilder();
                for (int i = 0; i < mods.mods.Count; i++)
                {
                    if (mods.mods[i].script.list.Count > 0)
                    {
                        for (int j = 0; j < mods.mods[i].script.list.Count; j++)
                        {
                            s4.Append(mods.mods[i].script.list[j].script);
                        }
                    }
                }
                func = Encoding.UTF8.GetBytes(s4.ToString());
                WriteData.writeFile(func, newValue + @"/game/routes/index.js");
            }

            Thread.Sleep(1000);
            RP.FileCopy(RV.WorkPath + "sdk.dll", endPath + "微信SDK.dll");
            RP.DirCreat(newValue + @"/game/system/second");
            {
                WriteData.writeFile(RF.loadByteFormApp("first/20000.m4a"), newValue + @"/game/system/second/20000.m4a");
                WriteData.writeFile(RF.loadByteFormApp("first/20000.webm"), newValue + @"/game/system/second/20000.webm");
            }
            {
                WriteData.writeFile(RF.loadByteFormApp("first/20010.m4a"), newValue + @"/game/system/second/20010.m4a");
                WriteData.writeFile(RF.loadByteFormApp("first/20010.webm"), newValue + @"/game/system/second/20010.webm");
            }
            {
                WriteData.writeFile(RF.loadByteFormApp("first/20020.m4a"), newValue + @"/game/system/second/20020.m4a");
                WriteData.writeFile(RF.loadByteFormApp("first/20020.webm"), newValue + @"/game/system/second/20020.webm");
            }
            Thread.Sleep(1000);
            // qiufen.fires is read as: a count, then for each entry a string (discarded), a
            // length, and that many bytes. The output keeps only the joined bytes.
            var rr = new ReadData(RV.WorkPath + "qiufen.fires");
            var num = rr.ReadInt();
            var list = new List<byte>();
            for (var i = 0; i < num; i++)
            {
                rr.ReadString();
                var ll = rr.ReadInt();
                list.AddRange(rr.ReadByte(ll));
            }
            var pos = list.ToArray();
            WriteData.writeFile(pos, newValue + @"/game/system/second/qiufen.fires");
            RP.FileDel(newValue + "/packages.svpackage");

            Dispatcher.Invoke(u, new object[] { "打ZIP包第五步：准备压缩ZIP包", 5 });

            ZipFile z = new ZipFile(System.Text.Encoding.UTF8);
            z.AddDirectory(endPath + "packages");
            z.Save(zipFile);
            // The staging folder is deleted after zipping. The MD5 is taken from the finished
            // archive, and that is the value reported to the server.
            RP.DirDel(endPath + @"/");
            zipMd5 = RF.GetMD5HashFromFile(zipFile);

            Dispatcher.Invoke(u, new object[] { "打ZIP包第六步：准备上传ZIP包", 6 });
            var cc = RN.GetCosWKey();
            if (cc.code == 0)
            {
                var secretId = cc.json.Value<string>("SecretId");
                var secretKey = cc.json.Value<string>("SecretKey");
                var region = cc.json.Value<string>("Region");
                var bucketName = cc.json.Value<string>("BucketName");
                var appId = cc.json.Value<string>("AppId");
                var ossBucket = cc.json.Value<string>("OssBucket");
                var ossKN = cc.json.Value<string>("OssKN");
                var timeOut = cc.json.Value<long>("TimeOut");

                nowBucket = ossBucket + ossKN;

                OneCloud sv = new OneCloud(secretId, secretKey, region, bucketName, appId, timeOut);
                // The constructor got BucketName, but the upload goes to OssBucket under key
                // OssKN. nowBucket is that combination, shown only in debug mode.
                sv.bucketName = ossBucket;
                sv.onUpLoad += Cloud_onUpLoad;
                sv.onSuccess += Cloud_onSuccess;
                sv.onFild += Cloud_onFild;
                // The upload is asynchronous, so packDo returns here. The pack goes on or ends in
                // Cloud_onSuccess or Cloud_onFild.
                sv.upLoadFileAsync(ossKN, zipFile);
            }
            else
            {
                Dispatcher.Invoke(ep, new object[] { "初始化异常" + cc.msg });
                return;
            }
        }

        /// <summary>
        /// Fires when the upload fails. The "初始化异常" prefix makes endPackButton show a message box.
        /// </summary>
        private void Cloud_onFild()
        {
            Dispatcher.Invoke(ep, new object[] { "初始化异常" });
        }
        string nowBucket = "";
        string zipMd5 = "";
        /// <summary>
        /// Runs after the upload has finished. It reports the archive MD5 and update description,
        /// and stores the returned download URL for the result window.
        /// </summary>
        private void Cloud_onSuccess()
        {
            Dispatcher.Invoke(u, new object[] { "打ZIP包第七步：补充ZIP包信息到服务器", 7 });
            var a = RN.Submitbook(zipMd5, data.updateDesc);
            if (a.code == 0)
            {
                endUrl = a.json.Value<string>("url");
                if (RV.DEBUG)
                {
                    Dispatcher.Invoke(ep, new object[] { "上传SDK成功，请下载" + nowBucket });
                    MessageBox.Show(zipMd5);
                }
                else
                {
                    Dispatcher.Invoke(ep, new object[] { "上传SDK成功，请下载" });
                }
            }
            else
            {
                Dispatcher.Invoke(ep, new object[] { "上传SDK详情异常" + a.msg });
                return;
            }
        }

        private void Cloud_onUpLoad(long completed, long total)
        {
            // The percentage is computed in double, so a total of 0 gives a non-finite value
            // instead of an exception. For example, 50 of 200 shows 25.00%.
            Dispatcher.Invoke(u, new object[] { string.Format("打ZIP包第六步：继续上传ZIP包:({0:f2}%)({1}/{2})", completed * 100.0 / total, completed, total), 6 });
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
        /// Collects relative paths of media in use. The list can contain duplicates and empty
        /// names, which the pack loop filters out.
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
                    var a = ani as DResAnimFrame;
                    files.Add(@"games/" + a.file);
                }
                else if (ani is DResAnimParticle)
                {
                    var b = ani as DResAnimParticle;
                    for (int j = 0; j < b.files.Count; j++)
                    {
                        files.Add(@"games/" + b.files[j]);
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
                DUIMain d = RV.UIs.uis[i];
                files.AddRange(checkEvents(d.initEvent.eventEvents));
                files.AddRange(checkEvents(d.initAfterEvent.eventEvents));
                files.AddRange(checkEvents(d.updateEvent.eventEvents));
                files.AddRange(checkEvents(d.closeEvent.eventEvents));
                files.AddRange(checkCtrls(d.ctrls));
            }
            for (int i = 0; i < RV.UIs.ctrls.Count; i++)
            {
                DUISelfCtrl ctrl = RV.UIs.ctrls[i];
                files.AddRange(checkEvents(ctrl.initEvent.eventEvents));
                files.AddRange(checkEvents(ctrl.initAfterEvent.eventEvents));
                files.AddRange(checkEvents(ctrl.updateEvent.eventEvents));
                files.AddRange(checkCtrls(ctrl.ctrls));
            }
            for (int i = 0; i < RV.NowProject.storys.Count; i++)
            {
                DStory story = RV.NowProject.storys[i];
                List<DEvent> events = null;
                // Hard stories keep their events directly. Other stories are first converted from
                // their regions.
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

        private List<string> checkCtrls(List<DUICtrlBase> ctrls)
        {
            List<string> files = new List<string>();
            for (int i = 0; i < ctrls.Count; i++)
            {
                DUICtrlBase ctrl = ctrls[i];
                if (ctrl is DUIButton)
                {
                    DUIButton b = ctrl as DUIButton;
                    files.AddRange(checkEvents(b.clickEvent.eventEvents));
                    files.AddRange(checkEvents(b.downEvent.eventEvents));
                    files.AddRange(checkEvents(b.hoverEvent.eventEvents));
                    files.AddRange(checkEvents(b.leaveEvent.eventEvents));
                }
                else if (ctrl is DUICheck)
                {
                    DUICheck b = ctrl as DUICheck;
                    foreach (var c in b.checks)
                    {
                        files.AddRange(checkEvents(c.changeEvent.eventEvents));
                        files.AddRange(checkEvents(c.doEvent.eventEvents));
                    }
                }
                else if (ctrl is DUIRegion)
                {
                    DUIRegion d = ctrl as DUIRegion;
                    files.AddRange(checkEvents(d.clickEvent.eventEvents));
                    files.AddRange(checkEvents(d.downEvent.eventEvents));
                    files.AddRange(checkEvents(d.hoverEvent.eventEvents));
                    files.AddRange(checkEvents(d.leaveEvent.eventEvents));
                    files.AddRange(checkEvents(d.longEvent.eventEvents));
                }
            }
            return files;
        }
        private List<string> checkEvents(List<DEvent> events)
        {
            List<string> files = new List<string>();
            for (int i = 0; i < events.Count; i++)
            {
                DEvent eve = events[i];
                if (eve.code == 110)
                {
                    // For code 110, the file is args[8], used only when there are at least 15 args
                    // and that entry is non-empty.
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
                        // For code 804, args[0] is a '|'-separated list. For example,
                        // "a.png|b.png" adds two entries.
                        var a = eve.args[0].Split(new char[] { '|' });
                        for (int j = 0; j < a.Length; j++)
                        {
                            files.Add(@"games/" + a[j]);
                        }
                    }
                }
                // Nested event lists are searched recursively, so media used only inside child
                // events is still found.
                if (eve.events != null && eve.events.Count > 0)
                {
                    files.AddRange(checkEvents(eve.events));
                }
            }
            return files;
        }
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
                // Lines past the current step are dashed. An empty DoubleCollection, as on other
                // steps, draws a solid line.
                l1.StrokeDashArray = new DoubleCollection() { 3 };
                l2.StrokeDashCap = PenLineCap.Flat;
                l2.StrokeDashArray = new DoubleCollection() { 3 };
                l3.StrokeDashCap = PenLineCap.Flat;
                l3.StrokeDashArray = new DoubleCollection() { 3 };
                var c1 = new OneCPack1(this, data);
                mg.Children.Add(c1);
                nowPage = c1;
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
                var c1 = new OneCPack2(this, data);
                mg.Children.Add(c1);
                nowPage = c1;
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
                var c1 = new OneCPack3(this, data);
                mg.Children.Add(c1);
                nowPage = c1;
                this.packMsg.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (selectIndex == 3)
            {
                b1.Visibility = System.Windows.Visibility.Visible;
                b2.Margin = new System.Windows.Thickness(30, 0, 0, 0);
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
                var c1 = new OneCPack4(this, data);
                mg.Children.Add(c1);
                nowPage = c1;
                this.packMsg.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Type 0 marks a step not reached yet, 1 a finished step, and 2 the current step,
        /// following how updateIndex calls it.
        /// </summary>
        void setTitle(Border border, int type)
        {
            if (type == 0)
            {
                border.BorderThickness = new Thickness(0, 0, 0, 0);
                // ib is the ImageBrush read from t2 in Window_Loaded. It must be set before any
                // type-0 call.
                border.BorderBrush = ib;
                SolidColorBrush sib2 = new SolidColorBrush();
                sib2.Color = Color.FromArgb(0, 0, 0, 0);
                border.Background = sib2;
                border.BorderThickness = new Thickness(2, 2, 2, 2);
            }
            else if (type == 1)
            {
                SolidColorBrush sib = new SolidColorBrush();
                sib.Color = Color.FromArgb(255, 0, 0, 0);
                border.BorderThickness = new Thickness(2, 2, 2, 2);
                border.BorderBrush = sib;
                SolidColorBrush sib2 = new SolidColorBrush();
                sib2.Color = Color.FromArgb(0, 0, 0, 0);
                border.Background = sib2;
            }
            else if (type == 2)
            {
                SolidColorBrush sib2 = new SolidColorBrush();
                sib2.Color = Color.FromArgb(255, 255, 255, 255);
                border.BorderThickness = new Thickness(2, 2, 2, 2);
                SolidColorBrush sib = new SolidColorBrush();
                sib.Color = Color.FromArgb(255, 0, 0, 0);
                border.BorderBrush = sib;
                border.Background = sib2;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.T && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                // Ctrl+T lets the project key be entered by hand; it is kept only when the dialog
                // returns true.
                WTextBox w = new WTextBox("功能", "请输入入库码", new string[] { }, RV.NowProject.key);
                var a = w.ShowDialog();
                if ((bool)a == true)
                {
                    RV.NowProject.key = w.RText;
                }
            }
        }

        public void showTips(UIElement ele, string t1, string t2, BitmapImage image, double px = 0)
        {
            Popup popup = this.Resources["popTips1"] as Popup;
            // The popup is closed before it is moved to a new target, and StaysOpen is turned off
            // once open so a click elsewhere closes it.
            if (popup.IsOpen)
            {
                popup.IsOpen = false;
            }
            popup.PlacementTarget = ele;
            OneCPackTips p = popup.Child as OneCPackTips;
            if (p != null)
            {
                p.setMain(t1, t2, image, px);
                popup.IsOpen = true;
                popup.Focus();
                popup.StaysOpen = false;
            }
        }

        //以下为公用方法~
        public Tuple<string, string> selectFile(string b, int w, int h, int kb)
        {
            System.Windows.Forms.OpenFileDialog a = new System.Windows.Forms.OpenFileDialog();
            a.Filter = "图片文件(" + b + ")|" + b;
            if (a.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FileInfo f = new FileInfo(a.FileName);
                // The limit is in KB. For example, kb = 200 allows up to 204,800 bytes.
                if (f.Length > kb * 1024)
                {
                    MessageBox.Show("文件过大！你需要选择小于" + kb + "KB的图片！");
                    return null;
                }
                else
                {
                    BitmapImage b1 = RF.LoadBitmapImage(a.FileName, 0, 0);
                    if (b1 != null)
                    {
                        // The image must match the requested pixel size exactly. On success the
                        // path is returned with the file's MD5.
                        if (b1.PixelWidth != w || b1.PixelHeight != h)
                        {
                            MessageBox.Show("图片尺寸错误！图片尺寸宽" + w + "高" + h);
                            return null;
                        }
                        else
                        {
                            Tuple<string, string> r = new Tuple<string, string>(a.FileName, RF.GetMD5HashFromFile(a.FileName));
                            return r;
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

        public void enbaleND(bool b)
        {
            b1.IsEnabled = b;
            b2.IsEnabled = b;
        }
        ImageBrush ib;

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RW.MoveTheWinDown(this);
        }

    }
}
