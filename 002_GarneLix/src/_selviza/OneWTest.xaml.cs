/*
 * Builds a packaged copy of the open project and uploads it as a zip. A button derives the output
 * folder from the work folder name. DoPack then starts a background thread running packDo, which
 * writes index.html from a template with the game size and mod scripts filled in, an index.js of
 * all mod scripts, fonts and runtime files, and a resource.bin of raw project data. packDo then
 * zips the w/ subfolder and uploads it with credentials taken from a returned response. Status
 * text reaches the window through updateHandler and the Dispatcher, so DoPack must assign it
 * before the thread runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Newtonsoft.Json;

using Ionic.Zip;

using GarneLix.Root;
using GarneLix.window;
using GarneLix.Data;
using garneLix.Data;
using garneLix._selviza;
namespace GarneLix._selviza
{
    /// <summary>
    /// 制作项目弹窗
    /// </summary>
    public partial class OneWTest : WToolsBase
    {
        /// <summary>
        /// Null until a mods file is found; modToJs assigns it only when the file exists, so a
        /// later run without the file keeps the previous value.
        /// </summary>
        private DMods mods;
        private update updateHandler = null;
        /// <summary>
        /// DoPack aborts any earlier worker before starting another, so at most one pack runs from
        /// this window.
        /// </summary>
        private Thread packThread;

        public OneWTest()
        {
            updateHandler = null;
            outPath = "";
            endPath = "";
            InitializeComponent();
        }
        /// <summary>
        /// Reads the user id as an int and the role, request time and sign as strings from the
        /// returned json, and logs each.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DJo d = RN.FindAuthData();
            int userid = d.json.Value<int>("userid");
            string roleid = d.json.Value<string>("roleid");
            string wtime = d.json.Value<string>("request_time");
            string sign = d.json.Value<string>("sign");
            RF.Log("userid:" + userid);
            RF.Log("roleid:" + roleid);
            RF.Log("wtime:" + wtime);
            RF.Log("sign:" + sign);
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DJo d = RN.Newbookid();
            string bookid = d.json.Value<string>("bookid");
            RF.Log("bookid" + bookid);
            RV.NowProject.key = bookid;
        }
        /// <summary>
        /// Both paths must end with a separator, because packDo cuts the last character off
        /// endPath; each run therefore needs endPath freshly set by Button_Click_2.
        /// </summary>
        private string outPath;
        private string endPath;
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            outPath = "D://garnelixEx/";
            string workDir = RV.WorkPath.Substring(0, RV.WorkPath.Length - 1);
            string endFileName = workDir.Substring(workDir.LastIndexOf("\\") + 1) + "/";
            endPath = outPath + endFileName;
            DoPack();
        }
        public void DoPack()
        {


            // Must be set before the thread starts, since every status message from packDo goes
            // through it.
            updateHandler = new update(updateText);
            if (packThread != null)
            {
                packThread.Abort();
                packThread = null;
            }
            // IsBackground lets the process exit without waiting for a pack in progress.
            packThread = new Thread(packDo)
            {
                IsBackground = true
            };
            packThread.Start();
        }
        private delegate void update(string text);
        /// <summary>
        /// Sets a WPF control, so it must run on the UI thread; the worker reaches it only through
        /// Dispatcher.Invoke.
        /// </summary>
        private void updateText(string text)
        {
            this.text.Text = text;
        }
        private void modToJs()
        {
            if (File.Exists(RV.WorkPath + RV.ProMods))
            {
                mods = new DMods();
                mods.load(RV.WorkPath + RV.ProMods, false);
            }
        }
        private void packDo()
        {
            this.Dispatcher.Invoke(updateHandler, "开始拷贝工程");
            modToJs();
            //删除文件尾部的/
            endPath = endPath.Substring(0, endPath.Length - 1);
            RP.DirCop(RV.WorkPath, endPath + "/w/", true, null);
            //输出index.html文件
            byte[] bytes = RF.loadByteFormApp("template/index.html");
            string readCode = Encoding.UTF8.GetString(bytes);
            //替换尺寸
            readCode = readCode.Replace("[$gameWidth$]", RV.NowProject.gameWidth.ToString());
            readCode = readCode.Replace("[$gameHeight$]", RV.NowProject.gameHeight.ToString());
            // With mods loaded, [$WTest$] becomes a script src pointing to index.js and [$addmod$]
            // gets each mod's initJs in list order; without mods both placeholders are cleared so
            // no literal markers stay in the page.
            if (mods != null)
            {
                readCode = readCode.Replace("[$WTest$]", "src=\"index.js\"");
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < mods.mods.Count; i++)
                {
                    sb.Append(mods.mods[i].project.js.initJs);
                }
                readCode = readCode.Replace("[$addmod$]", sb.ToString());
            }
            else
            {
                readCode = readCode.Replace("[$WTest$]", "");
                readCode = readCode.Replace("[$addmod$]", "");
            }
            bytes = Encoding.UTF8.GetBytes(readCode);
            WriteData.writeFile(bytes, endPath + "/index.html");
            // index.js is every script of every mod joined in mod order, then list order, with
            // nothing inserted between them.
            if (mods != null)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < mods.mods.Count; i++)
                {
                    if (mods.mods[i].script.list.Count > 0)
                    {
                        for (int j = 0; j < mods.mods[i].script.list.Count; j++)
                        {
                            sb.Append(mods.mods[i].script.list[j].script);
                        }
                    }
                }
                bytes = Encoding.UTF8.GetBytes(sb.ToString());
                WriteData.writeFile(bytes, endPath + "/index.js");
            }
            //End 输出index.html文件
            Thread.Sleep(1000);
            RP.FileCopy(RV.WorkPath + RV.ProTemplate, endPath + "/template/default.png");
            RP.DirCreat(endPath + "/fonts");
            WriteData.writeFile(
                RF.loadByteFormApp("template/fonts/RobotoCondensed-Regular.ttf"),
                endPath + "/fonts/RobotoCondensed-Regular.ttf"
                );
            WriteData.writeFile(
                RF.loadByteFormApp("template/fonts/Inconsolata-Light.ttf"),
                endPath + "/fonts/Inconsolata-Light.ttf"
                );
            WriteData.writeFile(
                RF.loadByteFormApp("nwjs-temp/Contents/Resources/node.bin"),
                endPath + "/node.exe"
                );
            WriteData.writeFile(
                RF.loadByteFormApp("nwjs-temp/Contents/Resources/nw.pak"),
                endPath + "/nw.pak"
                );
            Thread.Sleep(1000);
            //通过全文串行打包资源
            ReadData file = new ReadData(RV.WorkPath + RV.Pro);
            // The project file holds a count, then that many entries of name, length and data;
            // names are read only to advance the position, and resource.bin gets the data bytes
            // back to back with no names or lengths.
            int count = file.ReadInt();
            List<byte> list = new List<byte>();
            for (int i = 0; i < count; i++)
            {
                //名字
                file.ReadString();
                //长度
                int dataLength = file.ReadInt();
                //数据
                list.AddRange(file.ReadByte(dataLength));
            }
            //生成资源文件
            WriteData.writeFile(list.ToArray(), endPath + "/resource.bin");
            //end 通过全文串行打包资源
            RP.FileDel(endPath + "/w/settings.js");
            this.Dispatcher.Invoke(updateHandler, "工程拷贝结束");
            //开始压缩
            ZipFile zipfile = new ZipFile(System.Text.Encoding.UTF8);
            //添加文件夹
            zipfile.AddDirectory(endPath + "/w/");
            //指定生成的压缩包文件
            string zipPath = endPath + ".zip";
            zipfile.Save(zipPath);
            RP.DirDel(endPath + "/");
            this.Dispatcher.Invoke(updateHandler, "压缩包生成完毕");
            //上传文件
            DJo d = RN.GetCosWKey();
            // A code of 0 means the response carries upload credentials; any other code shows its
            // msg as the status and nothing is uploaded.
            if (d.code == 0)
            {
                string secretId = d.json.Value<string>("SecretId");
                string secretKey = d.json.Value<string>("SecretKey");
                string token = d.json.Value<string>("Token");
                string region = d.json.Value<string>("Region");
                string appId = d.json.Value<string>("AppId");
                string bucketName = d.json.Value<string>("Name");
                long outtime = d.json.Value<long>("overTime");
                string key = d.json.Value<string>("Key");
                OneCloud cloud = new OneCloud(secretId, secretKey, token, region, appId, outtime);
                cloud.bucketName = bucketName;
                cloud.onUpLoad += Cloud_onUpLoad;
                cloud.onSuccess += Cloud_onSuccess;
                cloud.upLoadFileAsync(key, zipPath);
            }
            else
            {
                this.Dispatcher.Invoke(updateHandler, d.msg);
            }
        }

        private void Cloud_onSuccess()
        {
            this.Dispatcher.Invoke(updateHandler, "上传成功");
        }

        /// <summary>
        /// Multiplying by 100.0 makes the division floating point, e.g. 512 of 2048 shows 25%; a
        /// total of 0 gives NaN or infinity rather than an exception.
        /// </summary>
        private void Cloud_onUpLoad(long completed, long total)
        {
            this.Dispatcher.Invoke(updateHandler, string.Format("总进度{0}%", completed * 100.0 / total));            
        }
    }
}
