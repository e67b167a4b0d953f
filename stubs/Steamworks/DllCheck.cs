// Stand-in for Steamworks.NET's DllCheck: there is no native steam_api library to check, so
// nothing is found wrong with it.
namespace Steamworks
{
    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }
}
