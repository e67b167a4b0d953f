/*
 * Process-wide paths: BasePath is set by MainWindow's constructor, StartPath by App startup.
 */
namespace GarneLixLaunch
{
    public class IVal
    {
        public static string BasePath = "";
        public static string StartPath = "";
    }
}
