// Stand-in for Steamworks.NET's SteamUser and CSteamID (the Steam client cannot be had here).
// With Steam not running no user is signed in to it: the id is the nil id 0.
namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong value)
        {
            m_SteamID = value;
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(0);
        }
    }
}
