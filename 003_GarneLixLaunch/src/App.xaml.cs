/*
 * Stores the startup arguments in IVal.StartPath, joined by single spaces, so the main window can
 * append them when it launches the target program; with no arguments it stays empty.
 */
using System.Windows;

namespace GarneLixLaunch
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string[] startArgs = e.Args;
            if (startArgs.Length > 1)
            {
                IVal.StartPath = "";
                for (int i = 0; i < startArgs.Length; i++)
                {
                    IVal.StartPath += startArgs[i] + " ";
                }
                // Drops the trailing space the loop adds: ["a", "b c"] becomes "a b c", so the
                // original quoting is lost.
                IVal.StartPath = IVal.StartPath.Substring(0, IVal.StartPath.Length - 1);
            }
            else if (startArgs.Length == 1)
            {
                IVal.StartPath = startArgs[0];
            }
            else
            {
                IVal.StartPath = "";
            }
        }
    }
}
