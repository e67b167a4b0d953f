/*
 * Builds a signed Android apk from the open project through a WPF tool window. On load, the form
 * is filled from the saved settings in RV.PInfo.pack. Pressing OK checks the names, saves every
 * field, copies them into private fields, and starts packDo on a background thread. packDo unpacks
 * a template, adds the project files, fills in the manifest and icons, and runs the Android tools
 * in order. It reports progress to updateBar through the Dispatcher, and a failing tool sends its
 * error back to the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GarneLix.Root;
using GarneLix.window;
using garneLix.pinfo;
using garneLix.pack;
using System.Threading;
using System.IO;

namespace GarneLix.pack
{
    /// <summary>
    /// PAndroid.xaml 的交互逻辑
    /// </summary>
    public partial class PAndroid : WToolsBase
    {
        /// <summary>
        /// These copies of the form values are read by packDo on the background thread, which must
        /// not touch the controls. okBtn_Click fills them before the thread starts.
        /// </summary>
        private string iconS;
        private string packS;
        private string nameS;
        private string verS;
        private string pathS;
        private string verCode;

        /// <summary>
        /// Only the latest build thread is kept; the window stays disabled while it runs.
        /// </summary>
        private Thread packThread;

        /// <summary>
        /// Holds the chosen aVer entry for packDo. Index 1 lowers minSdkVersion in the manifest.
        /// </summary>
        int selectIndex;

        /// <summary>
        /// Every string field starts empty, so the checks in setIcon and packDo never meet null
        /// before the first save.
        /// </summary>
        public PAndroid()
        {
            InitializeComponent();
            iconS = "";
            packS = "";
            nameS = "";
            verS = "";
            pathS = "";
            verCode = "";
            selectIndex = 0;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            // A saved icon goes through the same png and 144×144 checks as a new one. Only when it
            // passes does iconS hold it again, so the next save keeps it.
            if (File.Exists(RV.PInfo.pack.AndroidIcon))
            {
                setIcon(RV.PInfo.pack.AndroidIcon);
            }
            // A newly generated key is saved straight away, so later openings show the same key
            // and don't make a new one. Its eight letters are split by a dot into the two
            // segments that Android needs.
            if (RV.PInfo.pack.AndroidPackKey == "")
            {
                packKey.Text = getPackKey(8).Insert(4, ".");
                RV.PInfo.pack.AndroidPackKey = packKey.Text;
                RV.PInfo.Save();
            }
            else
            {
                packKey.Text = RV.PInfo.pack.AndroidPackKey;
            }
            // An empty saved name falls back to the project name. The version code only falls back
            // to "1" when it was never saved at all (null), not when it is empty.
            packName.Text = RV.PInfo.pack.AndroidPackName == "" ? RV.NowProject.name : RV.PInfo.pack.AndroidPackName;
            if (RV.PInfo.pack.AndroidPackVerCode != null)
            {
                vCode.Text = RV.PInfo.pack.AndroidPackVerCode;
            }
            else
            {
                vCode.Text = "1";
            }
            string[] vers = RV.PInfo.pack.AndroidPackVer.Split('.');
            for (int i = 0; i < vers.Length; i++)
            {
                var box = this.FindName("v" + (i + 1).ToString()) as System.Windows.Controls.TextBox;
                box.Text = vers[i];
            }
            path.Text = RV.PInfo.pack.pathAndroid;
        }

        /// <summary>
        /// Builds num characters, each chosen from 52 upper and lower case letters. random.Next(52)
        /// returns 0 to 51, so every index is valid.
        /// </summary>
        private string getPackKey(int num)
        {
            string letters = "qazxswedcvfrtgbnhyujmkiolpQAZXSWEDCVFRTGBNHYUJMKIOLP";
            Random random = new Random();
            string packKey = "";
            for (int i = 0; i < num; i++)
            {
                packKey += letters[random.Next(52)].ToString();
            }
            return packKey;
        }

        private void v1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");
            // Input holding any non-digit is marked handled and dropped, so only digits can be
            // typed.
            e.Handled = re.IsMatch(e.Text);
        }

        private void pathButton_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folder = new FolderBrowserDialog();
            folder.SelectedPath = RF.GetMyDocumentsPath();
            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A backslash is added unless the first backslash is already the last character.
                // "C:\" is kept as it is, while "D:\Out" becomes "D:\Out\", so file names can be
                // joined straight on.
                if (!(folder.SelectedPath.IndexOf(@"\") == folder.SelectedPath.Length - 1))
                {
                    path.Text = folder.SelectedPath + @"\";
                }
                else
                {
                    path.Text = folder.SelectedPath;
                }
                RV.PInfo.pack.pathAndroid = path.Text;
                RV.PInfo.Save();
            }
        }

        private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenFileDialog ofdlg = new OpenFileDialog();
            ofdlg.Filter = RF.T("图片文件") + "|*.png;";
            ofdlg.Multiselect = false;
            ofdlg.Title = RF.T("请选择图片文件");
            if (ofdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // iconS is cleared first, so a picked file that fails the checks in setIcon leaves
                // no icon to be packed.
                iconS = "";
                setIcon(ofdlg.FileName);
            }
        }

        /// <summary>
        /// The icon is accepted only when the file exists, has a png extension, loads, and is
        /// exactly 144×144 pixels. Only then is iconS set and the help hint hidden; any other case
        /// returns early with a message.
        /// </summary>
        private void setIcon(string iconPath)
        {
            if (!File.Exists(iconPath))
                return;
            if (RP.FileExtensionName(iconPath).ToLower() != "png")
            {
                System.Windows.MessageBox.Show(this, RF.T("请选择格式为png的底图"), RF.T("提示"));
                return;
            }
            else
            {
                icon.Fill = null;
                var img = RF.LoadBitmapImage(iconPath, 0, 0);
                if (img == null)
                {
                    System.Windows.MessageBox.Show(this, RF.T("获取图片失败"), RF.T("提示"));
                    return;
                }
                else if (img.PixelWidth != 144 || img.PixelHeight != 144)
                {
                    System.Windows.MessageBox.Show(this, RF.T("所选图片尺寸不对，请使用144*144像素的图片"), RF.T("提示"));
                    return;
                }
                else
                {
                    iconS = iconPath;

                    ImageBrush brush = new ImageBrush();
                    brush.ImageSource = img;
                    icon.Fill = brush;
                    help.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both the app name and the package key must be non-empty and free of every character
            // in IsFileNameValid's list. For example, "my game" fails because of the space, while
            // "ab.cd" passes.
            if (!IsFileNameValid(packName.Text) || !IsFileNameValid(packKey.Text))
            {
                System.Windows.MessageBox.Show(RF.T("包名验证失败，") + "Android要求包名至少两级，且必须由字母、数字和下划线组成，如com.example");
                packName.Focus();
                return;
            }

            // The window stays disabled until updateBar receives 100 or a step fails, so a second
            // build can't start while one is running.
            this.IsEnabled = false;
            
            // Saving happens before the build, so the values stay even when the build fails.
            RV.PInfo.pack.AndroidIcon = iconS;
            packS = RV.PInfo.pack.AndroidPackKey = packKey.Text;
            nameS = RV.PInfo.pack.AndroidPackName = packName.Text;
            verS = RV.PInfo.pack.AndroidPackVer = v1.Text + "." + v2.Text + "." + v3.Text + "." + v4.Text;
            pathS = RV.PInfo.pack.pathAndroid = path.Text;
            verCode = RV.PInfo.pack.AndroidPackVerCode = vCode.Text;
            RV.PInfo.Save();
            selectIndex = aVer.SelectedIndex;

            // Exceptions from packDo are caught here and reported on the UI thread through
            // Dispatcher.Invoke.
            packThread = new Thread(() =>
            {
                try
                {
                    packDo();
                }
                catch (Exception err)
                {
                    // A step that fails ends the build: the window is enabled again and says why.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.IsEnabled = true;
                        System.Windows.MessageBox.Show(this, RF.T("打包失败") + "\n" + err.Message, RF.T("提示"));
                    });
                }
            });
            // As a background thread it doesn't keep the process alive when the app closes
            // mid-build.
            packThread.IsBackground = true;
            packThread.Start();
        }
        /// <summary>
        /// Returns false for null or empty input, or as soon as any listed character or sequence is
        /// found.
        /// </summary>
        bool IsFileNameValid(string name)
        {
            bool isValid = true; //default setting 
            string[] samples = { " ", @"\", ">", "-", "?", ":", "<", "/", "*", "\"", "--", "|", "：", "（", "）", "—", "？", "&", "^", "%" };
            if (string.IsNullOrEmpty(name))
                isValid = false;
            else
                for (int i = 0; i < samples.Length; i++)
                {
                    if (name.Contains(samples[i]))
                    {
                        isValid = false;
                        break;
                    }
                }

            return isValid;
        }

        /// <summary>
        /// Dispatcher.Invoke takes a Delegate plus its arguments, so updateBar is wrapped in this
        /// typed delegate to be called with an int.
        /// </summary>
        private delegate void update(int num);
        /// <summary>
        /// Runs on the UI thread. Any value of 100 or more ends a build: the window is enabled
        /// again, a message is shown, and the output folder opens through the shell.
        /// </summary>
        private void updateBar(int num)
        {
            bar.Value = num;
            if (!(num < 100))
            {
                this.IsEnabled = true;
                System.Windows.MessageBox.Show(this, RF.T("打包完成"), RF.T("提示"));
                System.Diagnostics.Process.Start(path.Text);
            }
        }

        private void packDo()
        {
            update updatedelegate = updateBar;
            this.Dispatcher.Invoke(updatedelegate, 0);
            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            string workPath = RV.WorkPath;
            // The template is unpacked into an "Android" folder beside the executable, and all
            // later steps read and write there.
            string temp = appPath + @"Android\";
            string outputPath = pathS;

            // The path gets the same trailing-backslash rule as pathButton_Click, and the folder
            // is created if it is missing.
            if (outputPath.IndexOf(@"\") != outputPath.Length - 1)
            {
                outputPath += @"\";
            }
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }
            DPack template = new DPack(appPath + "Pack.data");
            if (template == null)
            {
                System.Windows.MessageBox.Show(this, RF.T("获取打包数据失败"));
                return;
            }
            // Entries whose data comes back null are skipped. For each other entry its parent
            // folder is created first: "…\Android\res\x.png" creates "…\Android\res\".
            for (int i = 0; i < template.fileList.list.Count; i++)
            {
                byte[] data = template.getFile(template.fileList.list[i]);
                if (data != null)
                {
                    string target = temp + template.fileList.list[i].name;
                    Directory.CreateDirectory(target.Substring(0, target.LastIndexOf(@"\") + 1));
                    WriteData.writeFile(data, target);
                }
            }
            this.Dispatcher.Invoke(updatedelegate, 10);
            string assets = temp + @"src\assets\";
            Directory.CreateDirectory(assets + @"Data");
            Dictionary<string, string> filesList = new Dictionary<string, string>();
            int nowFile = 0;
            DPack pack = new DPack();
            // Each file under the top-level ".target" folder is copied to assets\Data under a
            // running number with its extension. For example, the third one found,
            // ".target\bg.png", becomes "Data\2.png", and filesList records which copy belongs to
            // which name. Files in other subfolders, and top-level files that aren't exe, go into
            // pack instead.
            foreach (string file in RP.DirEach(workPath))
            {
                string name = file.Replace(workPath, "");
                if (name.IndexOf(@"\") >= 0)
                {
                    string folder = name.Substring(0, name.IndexOf(@"\"));
                    if (folder != ".target")
                    {
                        pack.addFile(file);
                    }
                    else
                    {
                        string copyName = @"Data\" + nowFile.ToString() + "." + RP.FileExtensionName(file);
                        File.Copy(file, assets + copyName, true);
                        filesList.Add(name, copyName);
                        nowFile++;
                    }
                }
                else
                {
                    if (RP.FileExtensionName(name) != "exe")
                    {
                        pack.addFile(file);
                    }
                }
            }
            pack.ToArray();
            WriteData.writeFile(pack.pack, assets + @"Data\pack.bin");
            pack.pack = new byte[] { };
            pack.writeFile(assets + @"Data\list.pack");
            // The project's Windows Main.exe is also placed in the assets, as main.bin.
            RP.FileCopy(RV.WorkPath + @".Win32\Main.exe", assets + @"Data\main.bin");

            //写入文件列表
            WriteData wd = new WriteData();
            // filelist.bin holds the entry count, then one original name and copy name pair per
            // entry, written in the dictionary's enumeration order.
            wd.aInt(filesList.Count);
            foreach (KeyValuePair<string, string> kvp in filesList)
            {
                wd.aString(kvp.Key);
                wd.aString(kvp.Value);
            }
            WriteData.writeFile(wd.getByts(), assets + @"Data\filelist.bin");

            this.Dispatcher.Invoke(updatedelegate, 20);

            //写入Manifest参数
            string manifest = File.ReadAllText(temp + @"AndroidManifest.xml");
            // The template manifest holds placeholder words that are replaced by the saved fields.
            manifest = manifest.Replace(@"java_package_name", packS);
            manifest = manifest.Replace(@"java_android_name", nameS);
            manifest = manifest.Replace(@"java_version_name", verS);
            manifest = manifest.Replace(@"java_version_code", verCode);
            // A taller than wide game uses the vertical style; equal sides count as horizontal.
            manifest = manifest.Replace(@"java_screen_style", RV.NowProject.gameHeight > RV.NowProject.gameWidth ? @"style/SceneFullyVertical" : @"style/SceneFullyHorizontal");
            // Only index 1 changes the minimum SDK to 19; any other index writes back 21.
            if (selectIndex == 1)
            {
                manifest = manifest.Replace(@"android:minSdkVersion=""21""", @"android:minSdkVersion=""19""");
            }
            else
            {
                manifest = manifest.Replace(@"android:minSdkVersion=""21""", @"android:minSdkVersion=""21""");
            }

            File.Delete(temp + @"AndroidManifest.xml");
            File.WriteAllText(temp + @"AndroidManifest.xml", manifest, System.Text.Encoding.UTF8);

            //写入图标
            if (iconS != "" && File.Exists(iconS))
            {
                // The same 144×144 image is copied into all four density folders. With no valid
                // icon, the template's own icons stay.
                File.Copy(iconS, temp + @"res\drawable-ldpi\icon.png", true);
                File.Copy(iconS, temp + @"res\drawable-mdpi\icon.png", true);
                File.Copy(iconS, temp + @"res\drawable-hdpi\icon.png", true);
                File.Copy(iconS, temp + @"res\drawable-xhdpi\icon.png", true);
            }

            this.Dispatcher.Invoke(updatedelegate, 30);

            appPath += @"Pack\";
            string javaExe = appPath + @"jre\bin\java.exe";
            string javacExe = appPath + @"jre\bin\javac.exe";
            string signExe = appPath + @"jre\bin\jarsigner.exe";
            // The apk is named after the app name and written into the output folder, with ".apk"
            // added by the build and sign steps.
            string apkPath = outputPath + nameS;
            // A package key of "ab.cd" gives "gen\ab\cd\", where the first aapt step writes
            // R.java.
            string genPath = @"gen\" + packS.Replace(@".", @"\") + @"\";
            // The build steps must run in this order, because each one uses what the step before
            // it wrote. First aapt generates R.java, then javac compiles it into bin. Next dx
            // turns bin and libs into classes.dex, and aapt packs the res folder and the assets
            // into resources.ap_. ApkBuilder then joins the results into the apk, and jarsigner
            // signs it last. Each path is quoted, so a folder name with a space stays one argument.
            startcmd(@"cmd.exe", @"""" + appPath + @"aapt.exe"" package -f -m -J """ + temp + @"gen"" -M """ + temp + @"AndroidManifest.xml"" -I """ + appPath + @"android.jar"" -S """ + temp + @"res""", @"Log.txt");
            this.Dispatcher.Invoke(updatedelegate, 40);
            startcmd(@"cmd.exe", @"""" + javacExe + @""" -encoding UTF-8 -bootclasspath """ + appPath + @"android.jar"" -d """ + temp + @"bin"" """ + temp + @".\" + genPath + @"R.java""", @"Log.txt");
            this.Dispatcher.Invoke(updatedelegate, 50);
            startcmd(@"cmd.exe", @"""" + appPath + @"dx.bat"" --dex --output=""" + temp + @"bin\classes.dex"" """ + temp + @"bin"" """ + temp + @"libs""", @"Log.txt");
            this.Dispatcher.Invoke(updatedelegate, 60);
            startcmd(@"cmd.exe", @"""" + appPath + @"aapt.exe"" package -f -M """ + temp + @"AndroidManifest.xml"" -I """ + appPath + @"android.jar"" -A """ + temp + @"src\assets"" -S """ + temp + @"res"" -F """ + temp + @"bin\resources.ap_""", @"Log.txt");
            this.Dispatcher.Invoke(updatedelegate, 70);
            startcmd(@"cmd.exe", @"""" + javaExe + @""" -classpath """ + appPath + @"sdklib.jar"" com.android.sdklib.build.ApkBuilderMain """ + apkPath + @".apk"" -u -z """ + temp + @"bin\resources.ap_"" -f """ + temp + @"bin\classes.dex"" -rf """ + temp + @"src"" -rj """ + temp + @"libs"" -nf """ + temp + @"libs""", @"Log.txt");
            this.Dispatcher.Invoke(updatedelegate, 80);
            startcmd(@"cmd.exe", @"""" + signExe + @""" -keystore """ + appPath + @"debug.keystore"" -storepass KEYSTORE_PASSWORD -keypass KEY_PASSWORD """ + apkPath + @".apk"" androiddebugkey", @"Log.txt");
            this.Dispatcher.Invoke(updatedelegate, 90);

            // The unpacked template is removed only after every step has passed; a thrown step
            // skips this.
            Directory.Delete(temp, true);
            this.Dispatcher.Invoke(updatedelegate, 100);
        }


        /// <summary>
        /// Runs argument as one command line in a hidden cmd by writing it to standard input with
        /// "&amp;exit" appended, so cmd quits after that line. It returns the collected standard
        /// output. Any error is logged to the console and rethrown to the caller.
        /// </summary>
        public static string startcmd(string command, string argument, string file)
        {
            try
            {
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = @"cmd.exe";
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.CreateNoWindow = true;
                proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                proc.Start();
                proc.StandardInput.WriteLine(argument + "&exit");
                proc.StandardInput.AutoFlush = true;
                // Standard error is read alongside, so a tool that writes much of it can't fill
                // that pipe and wait while ReadToEnd waits for it.
                var error = proc.StandardError.ReadToEndAsync();
                string output = proc.StandardOutput.ReadToEnd();
                proc.WaitForExit();
                // exit with no code leaves cmd with the tool's error level, so a tool that failed
                // ends the build with what it wrote to standard error.
                if (proc.ExitCode != 0)
                    throw new Exception(error.Result);
                proc.Close();
                return output;
            }
            catch (Exception err)
            {
                System.Console.WriteLine(err);
                throw;
            }
        }

        /// <summary>
        /// 拖入图片文件设置图标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Only the first dropped file is used, and setIcon decides whether it is accepted.
            string fileName = ((System.Array)e.Data.GetData(System.Windows.DataFormats.FileDrop)).GetValue(0).ToString();
            setIcon(fileName);
        }
        /// <summary>
        ///显示鼠标被拖动进来的状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // Dragged files show the link cursor, and anything else is refused.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = System.Windows.DragDropEffects.Link;
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }
        }
    }
}
