/*
 * Builds a web bundle of the open project, zips it, uploads it and registers it with a remote
 * service, all from a tool window. A click on okBtn checks free space, resets the temp folder,
 * copies the checkbox choices into fields and calls DoPack, which starts packDo on a background
 * thread. packDo makes sure a key exists and optionally submits chapters and shop items. It then
 * gathers the referenced files, copies renamed resources and fixed assets into a build folder,
 * zips it and hands the zip to OneCloud for upload. Progress and the final result reach the window
 * only through Dispatcher.Invoke with updateText and endPackButton, and the upload callbacks end
 * the run by submitting the zip's MD5 hash.
 */
using Ionic.Zip;
using garneLix.Data;
using garneLix.DataAvg;
using garneLix.window;
using garneLix._selviza;
using GarneLix.Data;
using GarneLix.window;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarneLix._selviza
{
    using SelfUI = garneLix.SelfUI;

    /// <summary>
    /// OneWPack.xaml 的交互逻辑
    /// </summary>
    public partial class OneWPack : GarneLix.window.WToolsBase
    {
        public OneWPack()
        {
            InitializeComponent();
            // Reads Root.RV.NowProject.name, so a project must already be loaded when this window
            // is constructed.
            Title = Root.RV.NowProject.name+ "的打包器(1001Novels专用) - by：示例作者";
        }
        //上架商店
        bool isUpShop = false;//是否上架了商品
        //上架故事
        bool isUpStory = false;//是否上架了故事
        /// <summary>
        /// Filled by modToJs only when data.mods exists in the work folder; packDo reads it to fill
        /// the mod placeholders of index.html and to write mod.script. When the file is missing,
        /// the field is left as it was, which is null unless an earlier run loaded it.
        /// </summary>
        private garneLix.Data.DMods mods;

        /// <summary>
        /// These delegate types let the background thread send progress text with a step index, or
        /// a final result text, onto the UI thread.
        /// </summary>
        delegate void update(string text, int index);
        private update updateHandler = null;
        delegate void endPack(string text);
        private endPack endPackHandler = null;
        /// <summary>
        /// Holds the running pack thread so DoPack can abort it before starting another.
        /// </summary>
        System.Threading.Thread packThread;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Only logs the level, nickname, avatar address and remark read from the auth data;
            // nothing is stored.
            DJo json = Root.RN.FindAuthData();
            int level = json.json.Value<int>("level");
            string nick = json.json.Value<string>("nick");
            string avatarurl = json.json.Value<string>("avatarurl");
            string remark = json.json.Value<string>("remark");
            Root.RF.Log("=========================等级=========================" + level);
            Root.RF.Log("=========================昵称=========================" + nick);
            Root.RF.Log("=========================头像=========================" + avatarurl);
            Root.RF.Log("=========================备注=========================" + remark);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Requests a new key and puts it on the project in memory; unlike packDo, it does not
            // call saveProject.
            DJo json = Root.RN.Newbookid();
            string key = json.json.Value<string>("key");
            Root.RF.Log("key" + key);
            Root.RV.NowProject.key = key;
        }
        /// <summary>
        /// 硬盘剩余空间(MB)
        /// </summary>
        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            // Returns free space in MB for one drive letter, or 0 when no drive matches, which
            // callers treat as below their 1024 MB limit.
            long totalSize = new long();
            // Appending ":\\" makes the letter match DriveInfo.Name, e.g. "C" becomes "C:\\".
            // TotalFreeSpace in bytes is divided by 1,048,576, so 2,147,483,648 free bytes gives
            // 2048 MB.
            str_HardDiskName = str_HardDiskName + ":\\";
            System.IO.DriveInfo[] drives = DriveInfo.GetDrives();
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
        /// outPath is the temp folder; endPath is temp plus the last segment of the work folder,
        /// with a trailing backslash until packDo trims it.
        /// </summary>
        string outPath = "";
        string endPath = "";
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            string TempPath = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\";
            // Takes everything before the first colon as the drive letter, e.g.
            // "C:\\tools\\temp\\" gives "C".
            string pathRoot = TempPath.Substring(0, TempPath.IndexOf(':'));
            long sSpace = GetHardDiskSpace(pathRoot);
            if (sSpace < 1024)
            {
                MessageBox.Show("[" + pathRoot + "]盘内存不足1G,无法使用打包功能,请清理[" + pathRoot + "]盘空间后重启软件.");
            }
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }
            outPath = TempPath;
            
            // WorkPath is expected to end with a separator; dropping it lets LastIndexOf find the
            // folder name, e.g. "D:\\games\\demo\\" yields "demo" and endPath
            // "<base>temp\\demo\\".
            string workDir = Root.RV.WorkPath.Substring(0, Root.RV.WorkPath.Length - 1);
            endPath = outPath + workDir.Substring(workDir.LastIndexOf('\\') + 1) + "\\";
            DoPack();
        }
        /// <summary>
        /// nowBucket holds the prefix plus the day string for the debug success text; zipMd5 is the
        /// hash of the finished zip, set before the upload starts and sent later by
        /// Cloud_onSuccess.
        /// </summary>
        string nowBucket = "";
        string zipMd5 = "";
        /// <summary>
        /// 打包
        /// </summary>
        public void DoPack()
        {
            // The handlers are created before the thread starts because packDo passes them to
            // Dispatcher.Invoke from its first line.
            updateHandler = new update(updateText);
            endPackHandler = new endPack(endPackButton);
            if (packThread != null)
            {
                // Aborts any previous run before the field is replaced with the new thread.
                packThread.Abort();
                packThread = null;
            }
            //开始一个新的线程
            packThread = new System.Threading.Thread(packDo);
            // As a background thread it does not keep the process alive on its own.
            packThread.IsBackground = true;
            packThread.Start();
        }
        void updateText(string text, int index)
        {
            // index is the step number sent by packDo and the upload callbacks, from 1 to 7,
            // written straight into packBar.Value.
            packBar.Value = index;
            packMsg.Text = text;
        }
        //完成打包的动作
        void endPackButton(string text)
        {
            // Text carrying the "[错误]" tag is shown in a message box without the tag; Cloud_onFild
            // sends the bare tag, which gives an empty box. Either way the bar resets, the text is
            // shown and okBtn is enabled again, ending the run.
            if (text.IndexOf("[错误]") >= 0)
            {
                string message = text.Replace("[错误]", "");
                MessageBox.Show(message);
            }
            bookID.Text = "当前BOOKID:" + Root.RV.NowProject.key;
            packBar.Value = 0;
            packMsg.Text = text;
            okBtn.IsEnabled = true;
        }
        private void modToJs()
        {
            if (File.Exists(Root.RV.WorkPath + "data.mods"))
            {
                mods = new garneLix.Data.DMods();
                mods.load(Root.RV.WorkPath + "data.mods", false);
            }
        }
        /// <summary>
        /// 开始打包 
        /// </summary>
        private void packDo()
        {
            // packDo runs on a background thread, so every UI change goes through
            // Dispatcher.Invoke with the updateHandler or endPackHandler delegates.
            this.Dispatcher.Invoke(updateHandler, "正在鉴权....", 1);
            //先鉴权一次,如果不成功,就取消
            if (Root.RV.NowProject.getKeyType() != 1)
            {
                // Any key type other than 1 gets a fresh key, which is saved to the project before
                // packing; a failed request ends the run through endPackHandler with the service
                // message.
                DJo json = Root.RN.Newbookid();
                if (json.code == 0)
                {
                    string key = json.json.Value<string>("key");
                    Root.RF.Log("key" + key);
                    Root.RV.NowProject.key = key;
                    Root.RP.saveProject(false);
                }
                else
                {
                    this.Dispatcher.Invoke(endPackHandler, "[错误]" + json.msg);
                    return;
                }
            }
            this.Dispatcher.Invoke(updateHandler, "正在执行剧本上传.....", 2);
            // Chapter and shop submissions run only when their checkbox was ticked at okBtn_Click;
            // a non-zero code stops the whole pack before any file work.
            if (isUpStory)
            {
                DJo json = Root.RN.SubChapter();
                if (json.code == 0)
                {

                }
                else
                {
                    this.Dispatcher.Invoke(endPackHandler, "[错误]" + json.msg);
                    return;
                }
            }
            this.Dispatcher.Invoke(updateHandler, "正在执行商品上传.....", 3);
            if (isUpShop)
            {
                DJo json = Root.RN.SubCommodity();
                if (json.code == 0)
                {

                }
                else
                {
                    this.Dispatcher.Invoke(endPackHandler, "[错误]" + json.msg);
                    return;
                }
            }
            this.Dispatcher.Invoke(updateHandler, "正在执行文件打包.....", 4);
            // Mods must be loaded before index.html is built, since its placeholder values depend
            // on them.
            modToJs();
            //本地打包
            endPath = endPath.Substring(0, endPath.Length - 1);
            //获取需要的文件列表
            List<string> files = getNeedFile();
            foreach (string fi in Root.RP.DirEach(Root.RV.WorkPath + "all.res"))
            {
                files.Add(fi.Replace(Root.RV.WorkPath, ""));
            }
            files.Add("boot.js");
            files.Add("game.cfg");
            string buildPath = endPath + "build";
            string zipFile = endPath + ".zip";
            //删除旧数据
            if (System.IO.File.Exists(zipFile))
            {
                // Old output is removed first so the zip and build folder hold only this run's
                // files.
                File.Delete(zipFile);
            }
            if (Directory.Exists(buildPath))
            {
                Directory.Delete(buildPath, true);
            }
            //创建目录
            Root.RP.DirCreat(buildPath);
            Root.RP.DirCreat(buildPath + "/Data");
            Root.RP.DirCreat(buildPath + "/Logs");
            Root.RP.DirCreat(buildPath + "/Archives");




            // fileMap maps each relative path, written with forward slashes, to its renamed file
            // and is saved as Data/_files.json.
            Dictionary<string, string> fileMap = new Dictionary<string, string>();
            int copied = 0;
            for (int i = 0; i < files.Count; i++)
            {
                // Backslashes become forward slashes so paths built with either separator compare
                // equal as dictionary keys.
                string fileName = files[i].Replace('\\', '/');
                if (File.Exists(Root.RV.WorkPath + fileName))
                {
                    int dIndex = fileName.IndexOf('.');
                    // The dot test passes for any all.res or app.res path, since the folder name
                    // itself has a dot at index 3. ContainsKey skips a file listed twice, so each
                    // source is copied once.
                    if (dIndex > 0 && fileName.IndexOf('/') > 0 && !fileMap.ContainsKey(fileName))
                    {
                        // The first path segment picks the rename prefix; only files under all.res
                        // or app.res are copied into the bundle, everything else listed by
                        // getNeedFile is only checked for existence. Names with no folder, such as
                        // boot.js and game.cfg, are skipped here and copied after the loop.
                        string folder = fileName.Substring(0, fileName.IndexOf('/'));
                        if (folder == "all.res")
                        {
                            string md5 = Root.RF.GetMD5HashFromFile(Root.RV.WorkPath + fileName);
                            // Names are content-hashed and flattened: "all.res/ui/a.png" becomes
                            // "all.<md5>." plus the extension from FileExtensionName, written to
                            // the build root.
                            string newPath = "all." + md5 + "." + Root.RP.FileExtensionName(files[i]);
                            fileMap.Add(fileName, newPath);
                            Root.RP.FileCopy(Root.RV.WorkPath + fileName, buildPath + "/" + newPath);
                            copied++;
                        }
                        else if (folder == "app.res")
                        {
                            string md5 = Root.RF.GetMD5HashFromFile(Root.RV.WorkPath + fileName);
                            string newPath = "app." + md5 + "." + Root.RP.FileExtensionName(files[i]);
                            fileMap.Add(fileName, newPath);
                            Root.RP.FileCopy(Root.RV.WorkPath + fileName, buildPath + "/" + newPath);
                            copied++;
                        }
                    }
                }
            }
            string filesJson = JsonConvert.SerializeObject(fileMap);
            File.WriteAllText(buildPath + "/Data/_files.json", filesJson);
            // Fixed runtime files are copied unchanged to the build root; only data.mods is
            // checked for existence first.
            Root.RP.FileCopy(Root.RV.WorkPath + "boot.js", buildPath + "/boot.js");
            Root.RP.FileCopy(Root.RV.WorkPath + "game.cfg", buildPath + "/game.cfg");
            Root.RP.FileCopy(Root.RV.WorkPath + "unity.asm.js", buildPath + "/unity.asm.js");
            Root.RP.FileCopy(Root.RV.WorkPath + "play.css", buildPath + "/play.css");
            Root.RP.FileCopy(Root.RV.WorkPath + "play.png", buildPath + "/play.png");
            Root.RP.FileCopy(Root.RV.WorkPath + "play.glsl", buildPath + "/play.glsl");
            if (File.Exists(Root.RV.WorkPath + "data.mods"))
            {
                Root.RP.FileCopy(Root.RV.WorkPath + "data.mods", buildPath + "/data.mods");
            }
            // index.html comes from a template inside the app; each Replace changes every
            // occurrence of its placeholder.
            byte[] fileBytes = Root.RF.loadByteFormApp("flib/index.rw");
            string indexHtml = System.Text.Encoding.UTF8.GetString(fileBytes);
            indexHtml = indexHtml.Replace("{key2}", Root.RV.NowProject.key); //替换GameKey
            indexHtml = indexHtml.Replace("{width}", Root.RV.NowProject.gameWidth.ToString()); //替换游戏显示宽度
            indexHtml = indexHtml.Replace("{height}", Root.RV.NowProject.gameHeight.ToString()); //替换游戏显示高度
            // With mods, {mod_zip} becomes "true" and {mod_init_js} the initJs of every mod joined
            // in list order; without mods both get fallback values so no placeholder is left in
            // the page.
            if (mods != null)
            {
                indexHtml = indexHtml.Replace("{mod_zip}", "true");
                StringBuilder sb = new StringBuilder();
                for (int z = 0; z < mods.mods.Count; z++)
                {
                    sb.Append(mods.mods[z].project.js.initJs);
                }
                indexHtml = indexHtml.Replace("{mod_init_js}", sb.ToString()); //MOD初始Js脚本
            }
            else
            {
                indexHtml = indexHtml.Replace("{mod_zip}", "false");
                indexHtml = indexHtml.Replace("{mod_init_js}", "");
            }
            fileBytes = Encoding.UTF8.GetBytes(indexHtml);
            Root.WriteData.writeFile(fileBytes, buildPath + "/index.html");
            // mod.script joins every script of every mod, in mod then script order, with no
            // separator between them.
            if (mods != null)
            {
                StringBuilder modScripts = new StringBuilder();
                for (int z = 0; z < mods.mods.Count; z++)
                {
                    if (mods.mods[z].script.list.Count > 0)
                    {
                        for (int i = 0; i < mods.mods[z].script.list.Count; i++)
                        {
                            modScripts.Append(mods.mods[z].script.list[i].script);
                        }
                    }

                }
                fileBytes = Encoding.UTF8.GetBytes(modScripts.ToString());
                Root.WriteData.writeFile(fileBytes, buildPath + "/mod.script");
            }
            Thread.Sleep(1000);




            Root.RP.FileCopy(Root.RV.WorkPath + "_selviza_/XChangeProta.js", endPath + "/XChangeProta.js");
            Root.RP.DirCreat(buildPath + "/fonts");
            // Fonts are read from the app's own resources, not from the work folder.
            Root.WriteData.writeFile(Root.RF.loadByteFormApp("app/fonts/FZDBSJW.ttf"), buildPath + "/fonts/FZDBSJW.ttf");
            Root.WriteData.writeFile(Root.RF.loadByteFormApp("app/fonts/FZLTBSJW.ttf"), buildPath + "/fonts/FZLTBSJW.ttf");
            Root.WriteData.writeFile(Root.RF.loadByteFormApp("app/fonts/FZLTCHJW.ttf"), buildPath + "/fonts/FZLTCHJW.ttf");
            Root.WriteData.writeFile(Root.RF.loadByteFormApp("app/fonts/FZDBSJW.bmp"), buildPath + "/fonts/FZDBSJW.bmp");
            Root.WriteData.writeFile(Root.RF.loadByteFormApp("app/fonts/FZDBSJW.fnt"), buildPath + "/fonts/FZDBSJW.fnt");
            Root.WriteData.writeFile(Root.RF.loadByteFormApp("app/fonts/FZDBSJW.zfnt"), buildPath + "/fonts/FZDBSJW.zfnt");



            Thread.Sleep(1000);
            // play.unity3d holds an int count followed by that many entries of name, int size and
            // bytes; the names are read only to move past them, and all byte blocks are joined in
            // order.
            Root.ReadData rd = new Root.ReadData(Root.RV.WorkPath + "play.unity3d");
            int dllCount = rd.ReadInt();
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < dllCount; i++)
            {
                string dllName = rd.ReadString();
                int dllSize = rd.ReadInt();
                bytes.AddRange(rd.ReadByte(dllSize));
            }
            byte[] datas = bytes.ToArray();
            // The joined bytes are written as a single file under Data/Managed/Metadata.
            Root.WriteData.writeFile(datas, buildPath + "/Data/Managed/Metadata/global-metadata.dat");
            Root.RP.FileDel(buildPath + "/Data/app.info");






            this.Dispatcher.Invoke(updateHandler, "正在打包资源压缩....", 5);
            // Entry names are stored as UTF-8, so non-ASCII file names keep their text inside the
            // zip.
            ZipFile zip = new ZipFile(System.Text.Encoding.UTF8);
            zip.AddDirectory(endPath + "build");
            zip.Save(zipFile);

            //清除临时文件
            Root.RP.DirDel(endPath + "\\");
            zipMd5 = Root.RF.GetMD5HashFromFile(zipFile);

            this.Dispatcher.Invoke(updateHandler, "正在使用七牛SDK上传.....", 6);

            // Upload credentials are requested from the service on each run; a non-zero code ends
            // the run with its message.
            DJo cosKey = Root.RN.GetCosWKey();

            if (cosKey.code == 0)
            {
                string appId = cosKey.json.Value<string>("appId");
                string wsecertID = cosKey.json.Value<string>("wsecertID");
                string wsertKey = cosKey.json.Value<string>("wsertKey");
                string wregion = cosKey.json.Value<string>("wregion");
                string bucketName = cosKey.json.Value<string>("bucketName");
                string bookPrefix = cosKey.json.Value<string>("bookPrefix");
                string dayTime = cosKey.json.Value<string>("dayTime");
                long wexpired_time = cosKey.json.Value<long>("wexpired_time");
                nowBucket = bookPrefix + dayTime;
                OneCloud cloud = new OneCloud(appId, wsecertID, wsertKey, wregion, bucketName, wexpired_time);
                // The bucketName given to the constructor is replaced by bookPrefix, and dayTime
                // goes to upLoadFileAsync along with the zip path.
                cloud.bucketName = bookPrefix;
                // After upLoadFileAsync is called packDo returns; the run ends later in
                // Cloud_onSuccess or Cloud_onFild, which both call endPackHandler.
                cloud.onUpLoad += Cloud_onUpLoad;
                cloud.onSuccess += Cloud_onSuccess;
                cloud.onFild += Cloud_onFild;
                cloud.upLoadFileAsync(dayTime, zipFile);
            }
            else
            {
                this.Dispatcher.Invoke(endPackHandler, "[错误]" + cosKey.msg);
            }
        }

        private List<string> getNeedFile()
        {
            // Collects relative paths of files the project references: global sounds, CG pictures,
            // BGM covers and music, event lists, animations, chapter and shop images, UI event
            // trees and story events. Prefixes vary between "gamePic", "gamePic\\" and "gamePic/"
            // and are normalised in packDo; duplicates are kept here and dropped there.
            List<string> files = new List<string>();
            files.Add("gamePic" + Root.RV.NowSettingAVG.setAll.titleMusic.file);
            files.Add("gamePic" + Root.RV.NowSettingAVG.setAll.enterSound.file);
            files.Add("gamePic" + Root.RV.NowSettingAVG.setAll.cancelSound.file);
            files.Add("gamePic" + Root.RV.NowSettingAVG.setAll.selectSound.file);
            for (int i = 0; i < Root.RV.NowSettingAVG.setCG.Count; i++)
            {
                DSetCG cg = Root.RV.NowSettingAVG.setCG[i];
                files.Add("gamePic" + "\\" + cg.pic);
            }
            for (int i = 0; i < Root.RV.NowSettingAVG.setBGM.Count; i++)
            {
                DSetBGM bgm = Root.RV.NowSettingAVG.setBGM[i];
                files.Add("gamePic" + "\\" + bgm.cover);
                files.Add("gamePic" + bgm.music);
            }
            for (int i = 0; i < Root.RV.NowSettingAVG.setEvent.Count; i++)
            {
                DSet.DSetEvent ev = Root.RV.NowSettingAVG.setEvent[i];
                files.AddRange(checkEvents(ev.events));
            }
            for (int i = 0; i < Root.RV.NowSettingAVG.setAnim.Count; i++)
            {
                DResAnimBase res = Root.RV.NowSettingAVG.setAnim[i];
                if (res is DResAnimFrame)
                {
                    DResAnimFrame frame = res as DResAnimFrame;
                    files.Add("gamePic/" + frame.file);
                }
                else if (res is DResAnimParticle)
                {
                    DResAnimParticle particle = res as DResAnimParticle;
                    for (int p = 0; p < particle.files.Count; p++)
                    {
                        files.Add("gamePic/" + particle.files[p]);
                    }
                }
            }

            // Chapter pictures and shop icons are added only when Is1001 is set.
            if (Root.RV.Is1001)
            {
                for (int i = 0; i < Root.RV.NowSettingAVG.oneSet.chapters.Count; i++)
                {
                    garneLix._selviza.OneDChapter c2 = Root.RV.NowSettingAVG.oneSet.chapters[i];
                    files.Add("gamePic" + "\\" + c2.pic);
                }

                for (int i = 0; i < Root.RV.NowSettingAVG.oneSet.shops.Count; i++)
                {
                    garneLix._selviza.OneDShop c2 = Root.RV.NowSettingAVG.oneSet.shops[i];
                    files.Add("gamePic" + "\\" + c2.icon);
                }
            }

            // Each UI screen contributes four event lists plus its controls; each custom control
            // contributes three, with no close event.
            for (int i = 0; i < Root.RV.UIs.uis.Count; i++)
            {
                SelfUI.Data.DUIMain data = Root.RV.UIs.uis[i];

                files.AddRange(checkEvents(data.initEvent.eventEvents));
                files.AddRange(checkEvents(data.initAfterEvent.eventEvents));
                files.AddRange(checkEvents(data.updateEvent.eventEvents));
                files.AddRange(checkEvents(data.closeEvent.eventEvents));

                files.AddRange(checkCtrls(data.ctrls));
            }

            for (int i = 0; i < Root.RV.UIs.ctrls.Count; i++)
            {
                SelfUI.Data.DUISelfCtrl data = Root.RV.UIs.ctrls[i];

                files.AddRange(checkEvents(data.initEvent.eventEvents));
                files.AddRange(checkEvents(data.initAfterEvent.eventEvents));
                files.AddRange(checkEvents(data.updateEvent.eventEvents));

                files.AddRange(checkCtrls(data.ctrls));
            }

            for (int i = 0; i < Root.RV.NowProject.storys.Count; i++)
            {
                DStory story = Root.RV.NowProject.storys[i];
                List<DEvent> events;
                // Stories with isHard keep their events directly; the others get events built from
                // their regions by regionsToEvents.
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
        private List<string> checkCtrls(List<SelfUI.Data.DUICtrlBase> ctrls)
        {
            // Only buttons, checks and regions carry event lists; other control types add nothing.
            // Buttons and regions share four events, regions add a long event, and each entry of a
            // check gives a change and a do event.
            List<string> files = new List<string>();
            for (int i = 0; i < ctrls.Count; i++)
            {
                SelfUI.Data.DUICtrlBase ctrl = ctrls[i];
                if (ctrl is SelfUI.Data.DUIButton)
                {
                    SelfUI.Data.DUIButton data = ctrl as SelfUI.Data.DUIButton;
                    files.AddRange(checkEvents(data.clickEvent.eventEvents));
                    files.AddRange(checkEvents(data.downEvent.eventEvents));
                    files.AddRange(checkEvents(data.hoverEvent.eventEvents));
                    files.AddRange(checkEvents(data.leaveEvent.eventEvents));
                }
                else if (ctrl is SelfUI.Data.DUICheck)
                {
                    SelfUI.Data.DUICheck data = ctrl as SelfUI.Data.DUICheck;

                    foreach (SelfUI.Data.DUICheckMin min in data.checks)
                    {
                        files.AddRange(checkEvents(min.changeEvent.eventEvents));
                        files.AddRange(checkEvents(min.doEvent.eventEvents));
                    }
                }
                else if (ctrl is SelfUI.Data.DUIRegion)
                {
                    SelfUI.Data.DUIRegion data = ctrl as SelfUI.Data.DUIRegion;
                    files.AddRange(checkEvents(data.clickEvent.eventEvents));
                    files.AddRange(checkEvents(data.downEvent.eventEvents));
                    files.AddRange(checkEvents(data.hoverEvent.eventEvents));
                    files.AddRange(checkEvents(data.leaveEvent.eventEvents));
                    files.AddRange(checkEvents(data.longEvent.eventEvents));
                }
            }
            return files;
        }
        private List<string> checkEvents(List<DEvent> events)
        {
            // Walks events depth first: each event's own file references are added before those of
            // its nested events, so the list follows the order of the event tree.
            List<string> files = new List<string>();
            for (int i = 0; i < events.Count; i++)
            {
                DEvent evt = events[i];
                // Code 110 takes args[8] only when there are at least 15 args and that entry is
                // not empty.
                if (evt.code == 110)
                {
                    if (evt.args.Length >= 15 && evt.args[8].Length > 0)
                    {
                        files.Add("gamePic" + "\\" + evt.args[8]);
                    }
                }
                if (evt.code == 306)
                {
                    // Code 306 adds args[2] only when args[1] is "bg".
                    if (evt.args[1] == "bg")
                    {
                        files.Add("gamePic" + "\\" + evt.args[2]);
                    }
                }
                // Codes 501 to 504 append args[0] directly after "gamePic" with no separator.
                if (evt.code == 501 || evt.code == 502 || evt.code == 503 || evt.code == 504)
                {
                    files.Add("gamePic" + evt.args[0]);
                }
                if (evt.code == 804)
                {
                    if (evt.args[0].Length > 0)
                    {
                        // Code 804 holds several names joined by '|', e.g. "a.png|b.png" adds
                        // "gamePic/a.png" and "gamePic/b.png".
                        string[] names = evt.args[0].Split('|');
                        for (int q = 0; q < names.Length; q++)
                        {
                            files.Add("gamePic/" + names[q]);
                        }
                    }
                }
                if (evt.events != null && evt.events.Count > 0)
                {
                    files.AddRange(checkEvents(evt.events));
                }
            }
            return files;
        }

        public string projectMissingText()
        {
            // Empty text means a project is open; otherwise the returned text is the message to
            // show.
            if (Root.RV.WorkPath != null)
            {
                return "";
            }
            return "宁还没有选择工程";
        }
        private void Cloud_onFild()
        {
            // The bare tag still takes the error path in endPackButton, so okBtn is enabled again.
            this.Dispatcher.Invoke(endPackHandler, "[错误]");
        }

        private void Cloud_onSuccess()
        {
            this.Dispatcher.Invoke(updateHandler, "正在上传:完成", 7);
            // Registers the uploaded zip by the MD5 hash computed in packDo before the upload
            // began.
            DJo json = Root.RN.Submitbook(zipMd5, "");
            if (json.code == 0)
            {
                // In DEBUG the success text also shows nowBucket, and a message box shows the
                // hash.
                if (Root.RV.DEBUG)
                {
                    this.Dispatcher.Invoke(endPackHandler, "success" + nowBucket);
                    MessageBox.Show(zipMd5);
                }
                else
                {
                    this.Dispatcher.Invoke(endPackHandler, "success");
                }
            }
            else
            {
                this.Dispatcher.Invoke(endPackHandler, "[错误]" + json.msg);
            }
        }

        private void Cloud_onUpLoad(long completed, long total)
        {
            // The percent is completed times 100 over total as a double, e.g. 512 of 2048 gives
            // 25; the step stays 6 until success sets 7.
            this.Dispatcher.Invoke(updateHandler, string.Format("正在上传:进度 {0}%,{1}/{2}", completed * 100.0 / total, completed, total), 6);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Stops below 1024 MB free, then deletes and recreates temp, so zips and build folders
            // from earlier runs are gone before packing starts.
            string TempPath = System.AppDomain.CurrentDomain.BaseDirectory + "temp\\";
            string pathRoot = TempPath.Substring(0, TempPath.IndexOf(':'));
            long sSpace = GetHardDiskSpace(pathRoot);
            if (sSpace < 1024)
            {
                MessageBox.Show("[" + pathRoot + "]盘内存不足1G,无法使用打包功能,请清理[" + pathRoot + "]盘空间后重启软件.");
                return;
            }
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }
            else
            {
                Directory.Delete(TempPath,true);
                Directory.CreateDirectory(TempPath);
            }
            // Checkbox states are copied to fields here on the UI thread, because packDo runs on a
            // background thread and reads only the fields.
            isUpShop = updateShop.IsChecked == true;
            isUpStory = updateStory.IsChecked == true;
            outPath = TempPath;
            // okBtn stays disabled until endPackButton runs at the end of the run.
            okBtn.IsEnabled = false;
            string workDir = Root.RV.WorkPath.Substring(0, Root.RV.WorkPath.Length - 1);
            endPath = outPath + workDir.Substring(workDir.LastIndexOf('\\') + 1) + "\\";
            DoPack();
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Same key-type test as packDo: any value other than 1 means packing will request a
            // new key.
            if (Root.RV.NowProject.getKeyType() != 1)
            {
                bookID.Text = "当前配置中并配置BOOKID,此时打包会强制新建一个新的BOOKID!";
            }
            else
            {
                bookID.Text = "当前BOOKID:" + Root.RV.NowProject.key;
            }
        }

        private void WToolsBase_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+T does not open the dialog.
            if (e.Key == Key.T && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                WTextBox tb = new WTextBox("修改Key", "修改当前工程的KEY", new string[] { }, Root.RV.NowProject.key);
                if (tb.ShowDialog() == true)
                {
                    // The new key changes the project in memory only; nothing here saves it.
                    Root.RV.NowProject.key = tb.RText;
                }
            }
        }
    }
}
