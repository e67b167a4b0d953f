/*
 * Fetches three startup message strings by name from the embedded resource set whose base name is
 * garneLix.Properties.Resources, which differs from this class's own namespace; each property does
 * a fresh lookup on every read.
 */
using System.Reflection;
using System.Resources;

namespace IFA.Properties
{
    /// <summary>
    /// Properties/Resources.resx 里 Steam 版启动信息的强类型访问（资源名 garneLix.Properties.Resources）
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager res = new ResourceManager("garneLix.Properties.Resources", typeof(Resources).Assembly);

        internal static string SteamBuildError { get { return res.GetString("SteamBuildError"); } }
        internal static string SteamError { get { return res.GetString("SteamError"); } }
        internal static string SteamFail { get { return res.GetString("SteamFail"); } }
    }
}
