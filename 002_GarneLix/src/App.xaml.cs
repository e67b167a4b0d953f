/*
 * Starts and stops the application. On startup it hooks unobserved task exceptions and requires a
 * command-line argument. It reads a start path after "-pwd", initialises Steamworks when
 * Root.RV.IsSteam is set, and only then points StartupUri at the main window. Root.RV holds state
 * shared across handlers: startPath, and SteamInit, which the exit handler reads to decide whether
 * to shut Steam down. Unhandled exceptions from tasks or the dispatcher are shown in a WError
 * dialog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Runtime.CompilerServices;

namespace GarneLix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private const uint SteamAppId = 0u;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // SteamInit is set only after SteamAPI.Init succeeds, so Shutdown runs only for a
            // session that was initialised.
            if (Root.RV.SteamInit)
            {
                Steamworks.SteamAPI.Shutdown();
            }
            // Exit(0) ends the process with code 0 even if other threads are still running.
            Environment.Exit(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 初始化异常捕获
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            // 参数处理
            string[] args = e.Args;
            // With no first argument nothing else can be parsed. The traditional-character message
            // is used when Is1001 is set, and the app shuts down before StartupUri is assigned.
            if (args.Length == 0 || e.Args[0] == "")
            {
                if (Root.RV.Is1001)
                {
                    MessageBox.Show(@"請在QuestRoot包含LOADERCORE.DLL的根目錄啟動CRG");
                }
                else
                {
                    MessageBox.Show(@"请在QuestRoot包含LOADERCORE.DLL的根目录启动CRG");
                }
                Application.Current.Shutdown();
                return;
            }
            // The launcher puts "garneLixLaunch" before the arguments it was started with.
            if (args[0] == "garneLixLaunch" && args.Length > 1 && args[1] == "-pwd")
            {
                // Dropping the marker lets the "-pwd" branch below handle both forms, e.g.
                // ["garneLixLaunch","-pwd","D:\x"] becomes ["-pwd","D:\x"].
                args = args.Skip(1).ToArray();
            }
            if (args[0] == "-pwd")
            {
                // A path containing spaces arrives split into several arguments, which are
                // rejoined with one space each, e.g. ["-pwd","C:\My","Games"] gives "C:\My Games".
                if (args.Length > 2)
                {
                    Root.RV.startPath = "";
                    for (int i = 1; i < args.Length; i++)
                    {
                        Root.RV.startPath += args[i] + " ";
                    }
                    // Removes the trailing space the loop appends after the last token.
                    Root.RV.startPath = Root.RV.startPath.Substring(0,Root.RV.startPath.Length-1);
                }
                else if (args.Length == 2)
                {
                    Root.RV.startPath = args[1];
                }
                else
                {
                    Root.RV.startPath = "";
                }
            }

            // steam版初始化
            if (Root.RV.IsSteam)
            {
                try
                {
                    if (!Steamworks.Packsize.Test())
                    {
                        MessageBox.Show(IFA.Properties.Resources.SteamBuildError);

                        Root.RW.CloseMainWin(null);

                    }

                    if (!Steamworks.DllCheck.Test())
                    {
                        MessageBox.Show(IFA.Properties.Resources.SteamError);
                        Root.RW.CloseMainWin(null);
                    }

                    // When Steam reports that it will relaunch the app, this instance closes its
                    // window instead of initialising.
                    if (Steamworks.SteamAPI.RestartAppIfNecessary((Steamworks.AppId_t)SteamAppId))
                    {
                        Root.RW.CloseMainWin(null);
                    }
                    else
                    {
                        bool SteamInitResult = Steamworks.SteamAPI.Init();
                        if (!SteamInitResult)
                        {
                            Root.RF.Log(IFA.Properties.Resources.SteamFail);
                            Root.RW.CloseMainWin(null);
                            return;
                        }
                        Root.RV.SteamInit = true;
                    }
                }
                catch (Exception)
                {
                    // Any exception from the Steam checks closes the main window instead of
                    // propagating.
                    Root.RW.CloseMainWin(null);
                }
            }
            // Assigned last so the main window loads only after argument parsing and Steam setup;
            // paths that return earlier leave it unset.
            StartupUri = new Uri("/iFVN;component/src/MainWindow.xaml", UriKind.Relative);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            string message = "捕获到异常：";
            message += e.Exception.Message+"\n";
            message += e.Exception.StackTrace;
            garneLix.window.WError eWin = new garneLix.window.WError(message);
            eWin.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            string message = "捕获到异常：";
            message += e.Exception.Message + "\n";
            message += e.Exception.StackTrace;
            garneLix.window.WError eWin = new garneLix.window.WError(message);
            eWin.ShowDialog();
            // Marking the exception handled keeps the application running after the dialog closes.
            e.Handled = true;
        }
    }
}
