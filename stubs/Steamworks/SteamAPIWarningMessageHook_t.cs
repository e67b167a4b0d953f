// Stand-in for Steamworks.NET's warning hook delegate type.
namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, System.Text.StringBuilder pchDebugText);
}
