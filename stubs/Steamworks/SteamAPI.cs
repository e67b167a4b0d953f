// Stand-in for Steamworks.NET's SteamAPI (the Steam client cannot be had here).
// It answers as if Steam is not running: Init fails, no relaunch is asked for.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            return false;
        }

        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return false;
        }

        public static void RunCallbacks()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
