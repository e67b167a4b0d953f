/*
 * Opens, upgrades, saves and backs up game projects for the editor, and holds CSV, serialization
 * and file-system helpers. openProject fills the shared RV state in a fixed order: work path,
 * project, project info, AVG settings, script, mods, fonts and UI data. saveProject writes that
 * state back and copies the result into a timestamped Backup subfolder, so it needs a project that
 * openProject has loaded. infoLoad builds the character-part tables, with readShow and readShow2
 * reading CSV text that LoadCSV turns into rows. The copy and delete helpers serve both the
 * upgrade path and other callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using GarneLix.Data;
using garneLix.Data;
using garneLix.DataAvg;
using garneLix.SelfUI.Data;
using garneLix.pinfo;

namespace GarneLix.Root
{
    public class RP
    {
        public static string AVG = "Background/"; // AVG 背景图目录（相对工程目录）
        /// <summary>
        /// 打开项目
        /// </summary>
        public static bool openProject(string projectFile)
        {
            // A null projectFile asks the user through a file dialog. Cancelling returns false
            // before any RV state is touched.
            string file = "";
            if (projectFile == null)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // The filter has three entries: both project file names together, then each one
                // alone. The semicolon separates patterns within one entry.
                openFileDialog.Filter = "所有支持的游戏目录文件|Game.ifproj;wwebadv.ifproj|" + RF.T("garneLix游戏文件") + "|Game.ifproj|" +
                "AdvWeb游戏文件|wwebadv.ifproj";
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    file = openFileDialog.FileName;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                file = projectFile;
            }
            try
            {
                string appDir = System.AppDomain.CurrentDomain.BaseDirectory;
                // Forward slashes become backslashes so that LastIndexOf finds the folder.
                // WorkPath keeps the trailing separator, because every later path is WorkPath plus
                // a bare name: "C:/G/Game.ifproj" gives "C:\G\". A path with no separator gives an
                // empty WorkPath.
                file = file.Replace("/", @"\");
                RV.WorkPath = file.Substring(0, file.LastIndexOf(@"\") + 1);
                // Any exception from loading here or later in the try lands in the catch, which
                // clears NowProject.
                RV.NowProject = new DProject(file, 0);///项目文件加载
                RV.PInfo      = PMain.Load();
                // Projects whose gameType is below 2 are refused. NowProject is reset so the
                // caller never sees a half-opened project as current, although WorkPath and PInfo
                // are already set.
                if (RV.NowProject.gameType < 2)
                {
                    RV.NowProject = null;
                    System.Windows.MessageBox.Show(RF.T("游戏文件不完善，请重新建立项目，或在建立项目中更新游戏文件。"), RF.T("项目错误"));
                    return false;
                }
                bool isNeedAvgSetUpdate = false;///是否需要AVG升级
                // The upgrade check runs only when not in selviza mode and a Config.tmp exists; a
                // short version of 0 at the start of that file marks an old AVG project.
                if (!RV.Is1001 && File.Exists(RV.WorkPath + "Config.tmp"))
                {
                    ReadData rd        = new ReadData(RV.WorkPath + "Config.tmp");
                    int      version   = rd.ReadShort();
                    isNeedAvgSetUpdate = version == 0;
                }
                if (isNeedAvgSetUpdate)
                {
                    // OK runs the upgrade, which overwrites files in the work path. Cancel makes
                    // openProject return false from the else branch.
                    if (System.Windows.MessageBox.Show(RV.MainWindow, RF.T("这个项目是老版AVG游戏，但继续使用将会升级到最新播放器（不可恢复），是否继续？\n如果不继续，游戏仍可正常建立和导出。"), RF.T("提示"), MessageBoxButton.OKCancel, MessageBoxImage.Warning)
                        == MessageBoxResult.OK)
                    {
                        // Only setMessage is taken from the template. All other existing settings
                        // stay as they are before saving. The template folder comes from the
                        // resolution: 1280×720 gives "Format\AVGSets1280_720", with "_EN" added
                        // when language is 1.
                        RV.NowSettingAVG = new DSetAVG(RV.WorkPath + "Config.tmp");
                        ///播放器配置
                        string                 configDir = "Format\\AVGSets" + RV.NowProject.gameWidth.ToString() + "_" + RV.NowProject.gameHeight.ToString();
                        if (RV.TInfo.language == 1) { configDir += "_EN"; }
                        DSetAVG template  = new DSetAVG(appDir + configDir + "/Config.tmp");
                        RV.NowSettingAVG.setMessage = template.setMessage;
                        RV.NowSettingAVG.save();
                        ///字体
                        string fontDir = "Format/AVGSets" + RV.NowProject.gameWidth.ToString() + "_" + RV.NowProject.gameHeight.ToString();
                        if (RV.TInfo.language == 1) { fontDir += "_EN"; }
                        // The project's Font.bin is replaced by the template's. It is then read
                        // back as UI data and stamped with the project key before saving.
                        FileCopy(appDir + fontDir + "/Font.bin", RV.WorkPath + "Font.bin");
                        ///UI控制
                        RV.UIs     = new DUI(new ReadData(RV.WorkPath + "Font.bin"));
                        RV.UIs.key = RV.NowProject.key;
                        RV.UIs.save();
                        ///导出内容
                        string dataDir = "Format\\AVGSets_EN";
                        if (RV.TInfo.language == 1) { dataDir += "_EN"; }
                        FileCopy(appDir + dataDir + "/Data.ifVad", RV.WorkPath + "Data.ifVad");
                        // Unlike FileCopy, DirCop throws when the template video folder is
                        // missing. That sends the whole open into the catch.
                        DirCop(appDir + "Format/AVGSets" + RV.NowProject.gameWidth.ToString() + "_" + RV.NowProject.gameHeight.ToString() + "/video", RV.WorkPath + "video");

                        RV.NowScript = new DScript(RV.WorkPath + "Data.ifVad");
                        DSet.code    = 18;
                        ///模板更新
                        if (File.Exists(appDir + "Format/AVGSets_EN_2_1/RCommon.ifMux"))
                        {
                            FileCopy(appDir + "Format/AVGSets_EN_2_1/RCommon.ifMux", RV.WorkPath + "Script/RCommon.ifMux");
                        }
                        if (File.Exists(appDir + "Format/AVGSets_EN_2_1/RLer.ifMux"))
                        {
                            FileCopy(appDir + "Format/AVGSets_EN_2_1/RLer.ifMux", RV.WorkPath + "Script/RLer.ifMux");
                        }
                        System.Windows.MessageBox.Show(RV.MainWindow, RF.T("已更新为最新AVG架构。"), RF.T("提示"));
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    RV.NowSettingAVG = new DSetAVG(RV.WorkPath + "Config.tmp");
                    ///模板更新
                    string path = "Format/AVGSets_EN_2_1/";
                    // When isUpdateScript is set, the template RCommon.ifMux is written over
                    // Data.ifVad. The script loaded next then comes from that template.
                    if (RV.PInfo.isUpdateScript)
                    {
                        FileCopy(System.AppDomain.CurrentDomain.BaseDirectory + path + "RCommon.ifMux", RV.WorkPath + "Data.ifVad");
                    }
                    
                    ///载入脚本
                    RV.NowScript = new DScript(RV.WorkPath + "Data.ifVad");
                    DSet.code    = 18;
                }

                
                if (RV.Is1001)
                {
                    RV.MainWindow.mainTitle.Content = "garneLix" + " Studio (AVG1001) - " + RV.NowProject.name;
                }
                else
                {
                    RV.MainWindow.mainTitle.Content = "garneLix" + " Studio - " + RV.NowProject.name;
                }

                // Mods always starts empty, so a project without data.mods never keeps mods
                // from a project opened earlier.
                RV.Mods = new DMods();
                if (File.Exists(RV.WorkPath + RV.ProMods))
                {
                    RV.Mods.load(RV.WorkPath + RV.ProMods, false);
                }
                else
                {
                    RV.Mods = new DMods();
                }
                ///字体载入，必须先于任何文字操作
                RF.ReadFont();
                // Font.bin is kept when its key is one of the generic AVG keys or the project's
                // gameType is 2, and it then takes the project key. A file with a different key is
                // replaced by a fresh DUI for the project key, as is a missing file.
                RV.UIs = null;
                if (File.Exists(RV.WorkPath + "Font.bin"))
                {
                    RV.UIs = new DUI(new ReadData(RV.WorkPath + "Font.bin"));
                    if (RV.UIs.key == "AVG" || RV.UIs.key == "AVGWeb" || RV.UIs.key == "w2-abg" || RV.NowProject.gameType == 2)
                    {
                        RV.UIs.key = RV.NowProject.key;
                    }
                    else
                    if (RV.UIs.key != RV.NowProject.key)
                    {
                        RV.UIs = new DUI(RV.NowProject.key);
                    }
                }
                else
                {
                    RV.UIs = new DUI(RV.NowProject.key);
                }

                if (RV.UIs != null)
                {
                    // saveProject never saves UIs, so key changes made above are written here.
                    RV.UIs.save();
                }

                RV.MainWindow.updateTextNumber();
                return true;
            }
            catch
            {
                RV.NowProject = null;
                System.Windows.MessageBox.Show(RF.T("游戏文件不完善，请重新建立项目"), RF.T("项目错误"));
                return false;
            }
        }

        /// <summary>
        /// 保存工程
        /// </summary>
        public static void saveProject(bool showTip = true)
        {
            // Needs NowProject and NowScript from a successful openProject. Other project types
            // also need NowRes and NowSetting.
            RV.isSave = true;
            RV.NowProject.write();
            WriteData.writeFile(RV.NowScript.write(), RV.WorkPath + "Data.ifVad");
            // Projects with gameType 2 save only their AVG settings. Other types save resources
            // and settings, plus PInfo when it was loaded.
            if (RV.NowProject.gameType == 2)
            {
                RV.NowSettingAVG.save();
            }
            else
            {
                RV.NowRes.write();
                RV.NowSetting.save();
                if (RV.PInfo!=null)
                    RV.PInfo.Save();
            }

            if (showTip)
            {
                RF.ShowTips(RV.NowProject.name + " - " + RF.T("项目已经成功保存"));
            }
            RV.MainWindow.updateTextNumber();
            string backupDir = RV.WorkPath + "Backup";
            if (!System.IO.Directory.Exists(backupDir))
            {
                System.IO.Directory.CreateDirectory(backupDir);
            }
            // One folder per second, in the form yyyyMMdd_HHmmss. Two saves within the same second
            // share a folder, and the overwrite flag lets the later copies replace the earlier
            // ones.
            backupDir += @"\" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss");
            if (!System.IO.Directory.Exists(backupDir))
            {
                System.IO.Directory.CreateDirectory(backupDir); 
            }
            
            //备份
            // Nothing writes Info.xml or Resources.xml; an absent one is not backed up.
            if (File.Exists(RV.WorkPath + "Info.xml"))
                File.Copy(RV.WorkPath + "Info.xml", backupDir + "/Info.xml",true);
            if (File.Exists(RV.WorkPath + "Resources.xml"))
                File.Copy(RV.WorkPath + "Resources.xml", backupDir + "/Resources.xml",true);
            // These three copies have no existence check or catch, so a missing Config.tmp or
            // Font.bin throws to the caller after the project is already saved. Config.tmp is
            // stored under the name UISettng.rmsf.
            File.Copy(RV.WorkPath + "Data.ifVad", backupDir + "/Data.ifVad",true);
            File.Copy(RV.WorkPath + "Config.tmp", backupDir + "/UISettng.rmsf", true);
            File.Copy(RV.WorkPath + "Font.bin", backupDir + "/Font.bin", true);
            if (File.Exists(RV.WorkPath + RV.ProMods))
                File.Copy(RV.WorkPath + RV.ProMods, backupDir + "/" + RV.ProMods, true);
            
        }

        /// <summary>
        /// 载入应用程序初始信息
        /// </summary>
        public static void infoLoad()
        {
            // Each of the eleven part names loads its own Config.xml into ShowBase under that
            // name. Dictionary.Add would throw on a repeated name.
            string appDir = System.AppDomain.CurrentDomain.BaseDirectory;
            RV.ShowBase = new Dictionary<string, DShow>();
            string[] keys = new string[] { "Eyes", "EyesShadow", "Face", "FaceS", "Hair", "HairS", "Clothes", "Trousers", "Shoes", "Accessories", "Arms" };
            for (int i = 0; i < keys.Length; i++)
            {
                DShow show = new DShow();
                show.read(appDir + "Format/show/images/" + keys[i] + "/Config.xml", appDir + "Format/show/images/");
                RV.ShowBase.Add(keys[i], show);
            }
            ///步骤2：读取方便型立绘配置数据
            RV.HairInfo       = new List<DShowElement>[2];
            RV.FaceInfo       = new List<DShowElement>[2];
            RV.ClothesInfo    = new List<DShowElement>[2];
            RV.TrousersInfo   = new List<DShowElement>[2];
            RV.ShoesInfo      = new List<DShowElement>[2];
            RV.AccessoriesInfo = new List<DShowElement>[2];
            RV.ArmsInfo = new List<DShowElement>[2];
            RV.AtkInfo        = new List<DShowElement>();
            RV.ShootInfo      = new List<DShowElement>();
            // All seven parts read the same CSVs, "RShow_0" and "RShow_1". Only the image folder
            // differs, and only Hair passes isS as true.
            readShow(RV.HairInfo, appDir, "RShow", "Hair", true);
            readShow(RV.FaceInfo, appDir, "RShow", "Face");
            readShow(RV.ClothesInfo, appDir, "RShow", "Clothes");
            readShow(RV.TrousersInfo, appDir, "RShow", "Trousers");
            readShow(RV.ShoesInfo, appDir, "RShow", "Shoes");
            readShow(RV.AccessoriesInfo, appDir, "RShow", "Accessories");
            readShow(RV.ArmsInfo, appDir, "RShow", "Arms");
            readShow2(RV.AtkInfo, appDir, "RShow/Atk.csv", "Atk");
            readShow2(RV.ShootInfo, appDir, "RShow/Shoot.csv", "Shoot");
        }

        /// <summary>
        /// For index i, the CSV named csv + "_" + i gives rows. Each row's images are resolved
        /// under "Format/show/&lt;i&gt;\&lt;part&gt;\", e.g. "Format/show/0\Hair\".
        /// </summary>
        private static void readShow(List<DShowElement>[] info, string appDir, string csv, string part, bool isS = false)
        {
            for (int i = 0; i < info.Length; i++)
            {
                info[i] = new List<DShowElement>();
                string csvData = "";
                // In debug builds loose files are read with the system default encoding. Otherwise
                // the same text comes from embedded resources, and a missing resource gives null,
                // which LoadCSV cannot split.
                if (RV.DEBUG)
                {
                    csvData = System.IO.File.ReadAllText(appDir + csv + "_" + i + ".csv", System.Text.Encoding.Default);
                }
                else
                {
                    Assembly      entryAssembly = Assembly.GetEntryAssembly();
                    ResourceManager res = new System.Resources.ResourceManager("garneLix.Properties.Resources", entryAssembly);
                    ///路径修改设置
                    csvData = res.GetString(csv + "_" + i);
                }

                List<List<string>> rows = LoadCSV(csvData);
                for (int j = 0; j < rows.Count; j++)
                {
                    info[i].Add(new DShowElement(rows[j], appDir + "Format/show/" + i + @"\" + part + @"\", isS));
                }
            }
        }

        /// <summary>
        /// Reads one CSV into one list. Release builds use the relative path, such as
        /// "RShow/Atk.csv", as the resource name. Images resolve under "Format/show/&lt;part&gt;\".
        /// </summary>
        private static void readShow2(List<DShowElement> info, string appDir, string csv, string part)
        {
            string csvData = "";
            if (RV.DEBUG)
            {
                csvData = System.IO.File.ReadAllText(appDir + csv, System.Text.Encoding.Default);
            }
            else
            {
                Assembly      entryAssembly = Assembly.GetEntryAssembly();
                ResourceManager res = new System.Resources.ResourceManager("garneLix.Properties.Resources", entryAssembly);
                csvData = res.GetString(csv);
            }

            List<List<string>> rows = LoadCSV(csvData);
            for (int j = 0; j < rows.Count; j++)
            {
                info.Add(new DShowElement(rows[j], appDir + "Format/show/" + part + @"\", false));
            }
        }

        ///深度拷贝组件
        public static T Copy<T>(T source)
        {
            // The copy is a full round trip through BinaryFormatter, so the result shares no
            // objects with source. Every reachable type must be serializable, or the call throws.
            using (Stream objectStream = new MemoryStream())
            {
                IFormatter formatter = new BinaryFormatter();
                formatter.Serialize(objectStream, source);
                objectStream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(objectStream);
            }
        }

        ///序列化对象
        public static string Serialize<T>(T obj)
        {
            // The object graph is stored as Base64 text. Any failure is rethrown as a plain
            // Exception carrying only a localized prefix and the original message.
            try
            {
                IFormatter formatter = new BinaryFormatter();
                MemoryStream memStream = new MemoryStream();
                formatter.Serialize(memStream, obj);
                memStream.Position = 0;
                byte[] bytes = new byte[memStream.Length];
                memStream.Read(bytes, 0, bytes.Length);
                memStream.Flush();
                memStream.Close();
                return System.Convert.ToBase64String(bytes);
            }
            catch (Exception e)
            {
                throw new Exception(RF.T("序列化失败,原因:") + e.Message);
            }
        }

        ///反序列化对象
        public static T Deserialize<T>(string str)
        {
            // This reverses Serialize. Bad Base64 or a type mismatch in the cast is rethrown the
            // same way.
            try
            {
                IFormatter formatter = new BinaryFormatter();
                byte[] bytes = System.Convert.FromBase64String(str);
                MemoryStream memStream = new MemoryStream(bytes);
                T obj = (T)formatter.Deserialize(memStream);
                memStream.Flush();
                memStream.Close();
                return obj;
            }
            catch (Exception e)
            {
                throw new Exception(RF.T("序列化失败,原因:") + e.Message);
            }
        }

        ///CSV加载模式
        public static List<List<string>> LoadCSV(string csv, bool isOne = false)
        {
            // Lines are split on "\n" only, so CRLF text leaves "\r" on each line's last field.
            // The first line is treated as a header and skipped unless isOne is true.
            List<List<string>> data = new List<List<string>>();
            string[] csvArray = Regex.Split(csv, "\n");
            for (int i = 0; i < csvArray.Length; i++)
            {
                ///如果要忽略第一行
                if (!isOne)
                {
                    if (i == 0)
                    {
                        continue;
                    }
                }
                if (csvArray[i] == "") { continue; }
                ///只取以逗号分割的行
                string[] fields = csvArray[i].Split(',');
                if (fields.Length > 1)
                {
                    List<string> row = new List<string>();
                    for (int j = 0; j < fields.Length; j++)
                    {
                        row.Add(fields[j]);
                    }

                    data.Add(row);
                }
            }

            return data;
        }

        /// <summary>
        /// 创建一个目录
        /// </summary>
        /// <param name="path">目录的绝对路径</param>
        public static bool DirCreat(string path)
        {
            // Returns true only when this call created the folder. An existing folder or any
            // exception gives false.
            try
            {
                if (Directory.Exists(path))
                {
                    return false;
                }

                Directory.CreateDirectory(path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除所有文件
        /// </summary>
        /// <param name="path">路径</param>
        public static bool DirDel(string path)
        {
            // A missing path throws on listing and returns false. A failure midway also returns
            // false but leaves whatever was already deleted gone.
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                FileSystemInfo[] infos = di.GetFileSystemInfos();
                foreach (var item in infos)
                {
                    if (item is DirectoryInfo)
                    {
                        DirectoryInfo subDir = new DirectoryInfo(item.FullName);
                        subDir.Delete(true);
                    }
                    else
                    {
                        File.Delete(item.FullName);
                    }
                }

                di.Delete(true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 文件夹更名
        /// </summary>
        public static bool DirChangeName(string path, string toPath)
        {
            // Succeeds only when the source exists and the target does not. MoveTo errors, such as
            // a target on another volume, return false.
            try
            {
                if (Directory.Exists(path))
                {
                    if (!Directory.Exists(toPath))
                    {
                        DirectoryInfo di = new DirectoryInfo(path);
                        di.MoveTo(toPath);
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 复制文件夹跟文件夹下的所有文件及子文件夹
        /// </summary>
        /// <param name="srcPath">被复制的文件夹</param>
        /// <param name="destPath">复制到的文件夹</param>
        /// <param name="recursion">是否为递归调用，如果为false则是直接复制目录内文件到当前目录</param>
        /// <param name="noCopy">不筛选的文件夹</param>
        public static void DirCop(string srcPath, string destPath, bool recursion = true, List<string> noCopy = null)
        {
            // destPath is created first, which does nothing if it exists. Existing files are
            // overwritten.
            if (noCopy == null)
            {
                noCopy = new List<string>();
            }

            try
            {
                Directory.CreateDirectory(destPath);
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                FileSystemInfo[] fileInfos = dir.GetFileSystemInfos();
                foreach (FileSystemInfo fileSystemInfo in fileInfos)
                {
                    // Subfolders are created even when recursion is false, but their contents are
                    // copied only when it is true. The recursive call does not pass noCopy, so the
                    // name filter applies only to files directly in srcPath.
                    if (fileSystemInfo is DirectoryInfo)
                    {
                        if (!Directory.Exists(destPath + @"\" + fileSystemInfo.Name))
                        {
                            Directory.CreateDirectory(destPath + @"\" + fileSystemInfo.Name);
                        }

                        if (recursion)
                        {
                            DirCop(fileSystemInfo.FullName, destPath + @"\" + fileSystemInfo.Name);
                        }
                    }
                    else
                    {
                        // Names are matched exactly and case-sensitively against the file name
                        // without its folder.
                        if (noCopy.IndexOf(fileSystemInfo.Name) < 0)
                        {
                            File.Copy(fileSystemInfo.FullName, destPath + @"\" + fileSystemInfo.Name, true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Yields full paths of files only, depth first, with each subfolder's files before later
        /// entries. Nothing runs until enumeration starts, so a missing folder throws on the first
        /// MoveNext rather than here.
        /// </summary>
        public static IEnumerable<string> DirEach(string srcPath)
        {
            DirectoryInfo dir = new DirectoryInfo(srcPath);
            FileSystemInfo[] fileInfos = dir.GetFileSystemInfos();
            foreach (FileSystemInfo fileSystemInfo in fileInfos)
            {
                if (fileSystemInfo is DirectoryInfo)
                    foreach (var file in DirEach(fileSystemInfo.FullName))
                        yield return file;
                else
                    yield return fileSystemInfo.FullName;
            }
        }

        /// <summary>
        /// Returns true only when the file existed and was deleted. A missing file or a delete
        /// error gives false.
        /// </summary>
        public static bool FileDel(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false without copying when the source is missing or both strings are equal.
        /// Paths that differ only by slash or case are not caught, and File.Copy errors such as a
        /// missing target folder reach the caller.
        /// </summary>
        public static bool FileCopy(string srcFile, string toFile)
        {
            if (File.Exists(srcFile))
            {
                if (srcFile != toFile)
                {
                    File.Copy(srcFile, toFile,true);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the text after the last dot, lower-cased, so "a/b.PNG" gives "png". With no dot,
        /// LastIndexOf is -1 and the whole path comes back lower-cased. A dot in a folder name, as
        /// in "a.b/c", gives "b/c".
        /// </summary>
        public static string FileExtensionName(string filepath)
        {
            return filepath.Substring(filepath.LastIndexOf(@".") + 1, filepath.Length - filepath.LastIndexOf(@".") - 1).ToLower();
        }
    }
}
