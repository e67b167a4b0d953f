/*
 * Dialog that creates a new game project. It proposes an unused folder name under a base path in
 * My Documents, and lets the user pick another base folder and a resolution. The create button
 * reads the path and name on the UI thread, builds the RV.NowProject record and the target folder,
 * and starts Work on a background task. Work runs creatProject, which copies template files from
 * the application folder and writes the project, script, settings and UI data, then dispatches end
 * back to the UI thread. The bp field holds the base folder while the dialog is open and is
 * switched to the application directory once creation starts.
 */
using GarneLix.Data;
using GarneLix.Root;
using garneLix.Data;
using garneLix.DataAvg;
using garneLix.SelfUI.Data;
using garneLix.pinfo;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GarneLix.Contrl;

namespace GarneLix.window
{
    /// <summary>
    /// WNewProject.xaml 的交互逻辑
    /// </summary>
    public partial class WNewProject : Window
    {
        /// <summary>
        /// mWin is used to reach the launch window (wLaunch) and to show the main panel in end.
        /// </summary>
        MainWindow mWin;
        bool isEdit = false;
        /// <summary>
        /// When true and no project is open, loading this dialog closes the launch window and
        /// closeThis opens a new one.
        /// </summary>
        bool showLaunch = false;
        public WNewProject(MainWindow win, bool isLaunch)
        {
            InitializeComponent();
            mWin = win;
            showLaunch = isLaunch;

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // With RV.Is1001 the combo list is replaced by three entries whose order matches
            // indices 0 to 2 in getSelectPix; otherwise c1 keeps its existing items.
            if (GarneLix.Root.RV.Is1001)
            {
                bp = GarneLix.Root.RF.GetMyDocumentsPath() + @"\ThxGal\ThxGalMVChSrc\";
                c1.Items.Clear();
                c1.Items.Add("横版(1280*720)");
                c1.Items.Add("横版(1725*750)");
                c1.Items.Add("竖版(720*1280)");
                c1.SelectedIndex = 0;
            }
            else
            {
                bp = GarneLix.Root.RF.GetMyDocumentsPath() + @"\ThxGal\ThxGalMVSrc\";
            }

            top.title.Text = GarneLix.Root.RF.T("新建工程");
            // Setting pName.Text raises pName_TextChanged, which already calls setPath; the
            // explicit setPath call below still runs if that event did nothing.
            pName.Text = MakeTestName();
             
            // The launch window is closed here only in the same case where closeThis reopens a new
            // one, so cancelling returns the user to it.
            if(GarneLix.Root.RV.NowProject == null && showLaunch)
            {
                mWin.wLaunch.Close();
            }
            setPath();
            GarneLix.Root.RW.DialogWinBack(this);

        }


        private void iFWindowTop_closeEvent()
        {
            closeThis();
        }

        /// <summary>
        /// The full target path is always bp followed by the project name. For example, with bp
        /// "...\ThxGal\ThxGalMVSrc\" and name "游戏工程2" it shows "...\ThxGal\ThxGalMVSrc\游戏工程2". The
        /// null check stops setPath from failing when it runs before pathName is assigned.
        /// </summary>
        private void setPath()
        {
            if (!isEdit && pathName != null)
            {
                pathName.Text = bp + pName.Text;
            }
        }

        private void pName_TextChanged(object sender, TextChangedEventArgs e)
        {
            setPath();
        }

        /// <summary>
        /// The folder picker opens at My Documents. The chosen folder becomes the new bp, and the
        /// displayed path is rebuilt with the current name.
        /// </summary>
        private void pathButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

            fbd.SelectedPath = GarneLix.Root.RF.GetMyDocumentsPath();
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (fbd.SelectedPath.IndexOf(@"\") != (fbd.SelectedPath.Length - 1))
                {
                    bp = fbd.SelectedPath + @"\";
                }
                else
                {
                    bp = fbd.SelectedPath;
                }
                setPath();
            }
        }



        /// <summary>
        /// Counts up from 1 until the candidate folder under the default base path does not exist.
        /// If "游戏工程1" and "游戏工程2" are present, it returns "游戏工程3". It checks only the default path,
        /// not a folder chosen later with pathButton.
        /// </summary>
        private string MakeTestName()
        {
            int a = 1;
            while (true)
            {
                string s = "";
                if (GarneLix.Root.RV.Is1001)
                {
                    s = GarneLix.Root.RF.GetMyDocumentsPath() + @"\ThxGal\ThxGalMVChSrc\" + GarneLix.Root.RF.T("游戏工程") + a.ToString();
                }
                else
                {
                    s = GarneLix.Root.RF.GetMyDocumentsPath() + @"\ThxGal\ThxGalMVSrc\" + GarneLix.Root.RF.T("游戏工程") + a.ToString();
                }
                if (!GarneLix.Root.RF.IsExistDir(s))
                {
                    return GarneLix.Root.RF.T("游戏工程") + a.ToString();
                }
                a++;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // closeThis may reopen the launch window with ShowDialog, which blocks until that
            // window closes, so Close on this dialog runs only after that.
            closeThis(); 
            Close();
        }

        public void closeThis()
        {
            if(GarneLix.Root.RV.NowProject == null && showLaunch)
            {
                mWin.wLaunch = null;
                mWin.wLaunch = new WLaunch(mWin);
                mWin.wLaunch.Owner = mWin;
                mWin.wLaunch.ShowDialog();
            }
        }

        /// <summary>
        /// The text fields are copied to pathMain and nameMain here because Work runs off the UI
        /// thread and cannot read WPF controls. Disabling mainPanel stops a second click while the
        /// background task runs.
        /// </summary>
        private void creatButton_Click(object sender, RoutedEventArgs e)
        {
            mainPanel.IsEnabled = false;
            waitText.Visibility = Visibility.Visible;
            waitBar.Visibility = Visibility.Visible;
            pathMain = pathName.Text;
            nameMain = pName.Text;
            GarneLix.Root.RV.NowProject = new DProject(null, 2);
            GarneLix.Root.RV.NowProject.name = nameMain;
            GarneLix.Root.RV.NowProject.key = MakerKey();
            // gameType is set to 2 here, so creatProject takes the copyAVG branch for projects
            // made from this dialog.
            GarneLix.Root.RV.NowProject.gameType = 2;
            // WorkPath gets a trailing backslash because every later file path is formed as
            // WorkPath + name.
            GarneLix.Root.RV.WorkPath = pathMain + @"\";
            GarneLix.Root.RV.NowProject.owner = GarneLix.Root.RV.TUser.uid.ToString() ?? "" ;
            GarneLix.Root.RF.CreateDir(pathMain);
            // The resolution must be read here on the UI thread, since it comes from c1 and
            // creatProject uses it later.
            var size = getSelectPix();
            GarneLix.Root.RV.NowProject.gameWidth = size.Item1;
            GarneLix.Root.RV.NowProject.gameHeight = size.Item2;
            // The handler returns right away; end runs later to close the dialog.
            Task.Factory.StartNew(Work);
        }

        private void creatProject()
        {
            
            System.IO.Directory.CreateDirectory(GarneLix.Root.RV.WorkPath);
            // From here on bp is the application directory, so the copy methods resolve template
            // paths such as bp + "\ThxGal\Template\Test" against the install folder, not the
            // chosen target.
            bp = AppDomain.CurrentDomain.BaseDirectory ;
            if (GarneLix.Root.RV.NowProject.gameType == 0)
            {
                copyAct();
            }
            else if (GarneLix.Root.RV.NowProject.gameType == 1)
            {
                copyARPG();
            }
            else if (GarneLix.Root.RV.NowProject.gameType == 2)
            {
                // The size becomes a suffix such as "1920x1080", which picks the template folders
                // MainAVG1920x1080, UI1920x1080 and Main1920x1080.
                copyAVG(GarneLix.Root.RV.NowProject.gameWidth.ToString() + "x" + GarneLix.Root.RV.NowProject.gameHeight.ToString());
            }
            // The new project is inserted at index 0 of the oldpj list, so it comes first in that
            // list, and the list is saved right away.
            GarneLix.Data.DTools.pjmin recent = new GarneLix.Data.DTools.pjmin();
            recent.Name = nameMain;
            recent.setTime();
            recent.projectKey = GarneLix.Root.RV.NowProject.key;
            recent.workPath = pathMain;
            GarneLix.Root.RV.TInfo.oldpj.Insert(0, recent);
            GarneLix.Root.RV.TInfo.save();
            GarneLix.Root.RV.NowProject.write();
            // RP.openProject reads the scripts from Data.ifVad, as RP.saveProject writes them.
            GarneLix.Root.WriteData.writeFile(GarneLix.Root.RV.NowScript.write(), GarneLix.Root.RV.WorkPath + "Data.ifVad");
            GarneLix.Root.RV.Mods = new DMods();
            GarneLix.Root.RV.PInfo = new PMain();
            GarneLix.Root.RV.PInfo.Save();
            // DUI reads GameSystem.pdat, which copyAVG (or copyRes with isUI) has already copied
            // into WorkPath, so this must run after the copy step. The key is then set to the
            // project's key before saving.
            GarneLix.Root.RV.UIs = new DUI(new ReadData(GarneLix.Root.RV.WorkPath + @"GameSystem.pdat"));
            GarneLix.Root.RV.UIs.key = GarneLix.Root.RV.NowProject.key;
            GarneLix.Root.RV.UIs.save();

        }

        /// <summary>
        /// The ACT and ARPG variants differ only in their script and resource template folders.
        /// Each builds NowRes, NowSetting and NowScript from files that copyRes has just written.
        /// </summary>
        private void copyAct()
        {
            GarneLix.Root.RP.DirCop(bp + @"\ThxGal\Template\Test", GarneLix.Root.RV.WorkPath + @"Test\", true,null);
            GarneLix.Root.RP.DirCop(bp + @"\ThxGal\Template\Script", GarneLix.Root.RV.WorkPath + @"Script", true, null);
            copyRes(@"\ThxGal\Template\Main");
            GarneLix.Root.RV.NowRes = new DRes(GarneLix.Root.RV.WorkPath + @"GameSystem_RES.pdat");
            GarneLix.Root.RV.NowSetting = new DSet(GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
            GarneLix.Root.RV.NowScript = new DScript(GarneLix.Root.RV.WorkPath + @"Script\Story_1.json");

        }

        private void copyARPG()
        {
            GarneLix.Root.RP.DirCop(bp + @"\ThxGal\Template\Test", GarneLix.Root.RV.WorkPath + @"Test\", true, null);
            GarneLix.Root.RP.DirCop(bp + @"\ThxGal\Template\ScriptARPG", GarneLix.Root.RV.WorkPath + @"Script", true, null);
            copyRes(@"\ThxGal\Template\MainARPG");
            GarneLix.Root.RV.NowRes = new DRes(GarneLix.Root.RV.WorkPath + @"GameSystem_RES.pdat");
            GarneLix.Root.RV.NowSetting = new DSet(GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
            GarneLix.Root.RV.NowScript = new DScript(GarneLix.Root.RV.WorkPath + @"Script\Story_1.json");
        }

        private void copyAVG(string resolution)
        {
            GarneLix.Root.RP.DirCop(bp + @"\ThxGal\Template\Test", GarneLix.Root.RV.WorkPath + @"Test\", true, null);
            // The resolution-specific template becomes the Script folder. copyRes then writes
            // Script\Story_1.json, so it must run after this copy.
            GarneLix.Root.RP.DirCop(bp + @"\ThxGal\Template\MainAVG" + resolution, GarneLix.Root.RV.WorkPath + @"Script", true, null);
            // With isRes and isUI false, only the story script is copied from the template; the UI
            // and settings files come from the resolution-specific folders below.
            copyRes(@"\ThxGal\Template\MainAVG",false,false);
            // The resource folders the resource panel (ResPlane) lists; the template has none.
            foreach (string d in GarneLix.Contrl.iFResTreeView.typeDirs)
                System.IO.Directory.CreateDirectory(GarneLix.Root.RV.WorkPath + d);
            GarneLix.Root.RV.NowScript = new DScript(GarneLix.Root.RV.WorkPath + @"Script\Story_1.json");
            
            var folder = @"\UI" + resolution;
            // For language 1 an "En" suffix is added to the folder name, for example UI1280x720En.
            // Any other language uses the folder without a suffix.
            if (GarneLix.Root.RV.TInfo.language == 1)
            {
                folder += "En";
            }
            GarneLix.Root.RP.FileCopy(bp + @"\ThxGal\Template\MainAVG" + folder + @"\GameSystem.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem.pdat");

            folder = @"\Main" + resolution;
            if (GarneLix.Root.RV.TInfo.language == 1)
            {
                folder += "En";
            }
            GarneLix.Root.RP.FileCopy(bp + @"\ThxGal\Template\MainAVG" + folder + @"\GameSystem_SET.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
            GarneLix.Root.RV.NowSettingAVG = new DSetAVG(GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
            DSet.code = 18;
            // The background image is copied only when the template provides one.
            if (System.IO.File.Exists(bp + @"\ThxGal\Template\AVGBack.pbmp"))
            {
                GarneLix.Root.RP.FileCopy(bp + @"\ThxGal\Template\AVGBack.pbmp", GarneLix.Root.RV.WorkPath + @"AVGBack.pbmp");
            }

        }
        /// <summary>
        /// Language 1 and any value other than 2 both use the En files; language 2 uses the Jap
        /// files. The story script is always copied, while isRes and isUI control the resource,
        /// settings and UI files.
        /// </summary>
        private void copyRes(string templateDir,bool isRes = true, bool isUI = true)
        {
            if (GarneLix.Root.RV.TInfo.language == 1)
            {
                if (isRes) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_RESEn.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_RES.pdat");
                GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystemEn.pdat", GarneLix.Root.RV.WorkPath + @"Script\Story_1.json");
                if(isUI)GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_SETEn.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
                if(isUI) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_UIEn.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem.pdat");
            }
            else if (GarneLix.Root.RV.TInfo.language == 2)
            {
                if (isRes) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_RESJap.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_RES.pdat");
                GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystemJap.pdat", GarneLix.Root.RV.WorkPath + @"Script\Story_1.json");
                if (isUI) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_SETJap.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
                if (isUI) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_UIJap.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem.pdat");
            }
            else
            {
                if (isRes) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_RESEn.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_RES.pdat");
                GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystemEn.pdat", GarneLix.Root.RV.WorkPath + @"Script\Story_1.json");
                if (isUI) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_SETEn.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem_SET.pdat");
                if (isUI) GarneLix.Root.RP.FileCopy(bp + templateDir + @"\GameSystem_UIEn.pdat", GarneLix.Root.RV.WorkPath + @"GameSystem.pdat");
            }
        }

        /// <summary>
        /// This runs on the UI thread through the Dispatcher. It sets the main window title from
        /// the project name, shows the main panel, and closes this dialog.
        /// </summary>
        private void end()
        {
            if (GarneLix.Root.RV.Is1001)
            {
                GarneLix.Root.RV.MainWindow.mainTitle.Content = "SAVerLy ThxGalAct - " + GarneLix.Root.RV.NowProject.name;
            }
            else
            {
                GarneLix.Root.RV.MainWindow.mainTitle.Content = "TLLGame2 - " + GarneLix.Root.RV.NowProject.name;
            }
            mWin.VisibleMainPlane(true);
            Close();
        }
        
        /// <summary>
        /// Work itself runs on the task started in creatButton_Click. It blocks that thread, not
        /// the UI thread, while creatProject runs.
        /// </summary>
        private void Work()
        {
            Task task = new Task(creatProject);
            task.Start();
            task.Wait();
            // creatProject has finished by this point because of task.Wait above. end changes the
            // main window and closes this dialog, so it is marshalled back to the UI thread.
            this.Dispatcher.BeginInvoke(new Action(end));
        }

        /// <summary>
        /// bp holds the base folder of the target path while the dialog is open; creatProject
        /// replaces it with the application directory.
        /// </summary>
        string bp = "";
        private string pathMain = "";
        private string nameMain = "";


        /// <summary>
        /// Builds "project", then milliseconds since 1970-01-01 (that date converted to local time,
        /// so the difference is taken against DateTime.Now), then "_" and four symbols drawn from
        /// 36 characters. An example result is "project123456789_K3ZA". The random part gives 36^4
        /// = 1,679,616 combinations.
        /// </summary>
        private string MakerKey()
        {

            string[] word ={ "0","1", "2", "3","4", "5", "6", "7","8","9",
                            "A", "B", "C", "D", "E", "F",
            "G", "H", "I", "J", "K", "L", "M", "N", "O", "P",
            "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z",
            };

            Random random = new Random();
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(
                new System.DateTime(1970, 1, 1));
            long millis = (long)(DateTime.Now - startTime).TotalMilliseconds;
            return "project" + millis.ToString() + "_" + word[random.Next(word.Length)] + word[random.Next(word.Length)] 
                + word[random.Next(word.Length)] + word[random.Next(word.Length)] ;
        }
        /// <summary>
        /// 获取选择分辨率的分辨率
        /// </summary>
        /// <returns>长宽组</returns>
        private Tuple<int,int> getSelectPix()
        {
            // An index outside 0 to 3 leaves both values at 0. The selviza list has only three items,
            // so index 3 there cannot come from those items.
            int w = 0, h = 0;
            // Index 1 gives 1725x750, which copyAVG turns into the suffix "1725x750".
            if (GarneLix.Root.RV.Is1001)
            {
                if(c1.SelectedIndex == 0)
                {
                    w = 1280;h = 720;
                }
                else if (c1.SelectedIndex == 1)
                {
                    w = 1725; h = 750;
                }
                else if (c1.SelectedIndex == 2)
                {
                    w = 720; h = 1280;
                }
                else if (c1.SelectedIndex == 3)
                {
                    w = 750; h = 1725;
                }
                return Tuple.Create(w,h);
            }
            else
            {
                // Without Is1001, index 2 gives 1920x1080. creatProject then calls
                // copyAVG("1920x1080").
                if (c1.SelectedIndex == 0)
                {
                    w = 960; h = 540;
                }
                else if (c1.SelectedIndex == 1)
                {
                    w = 1280; h = 720;
                }
                else if (c1.SelectedIndex == 2)
                {
                    w = 1920; h = 1080;
                }
                else if (c1.SelectedIndex == 3)
                {
                    w = 540; h = 960;
                }
                return Tuple.Create(w, h);
            }
        }
    }
}
