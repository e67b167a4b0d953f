// Stand-in for Steamworks.NET's Packsize: the struct packing check has no native side here and
// passes.
namespace Steamworks
{
    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }
}
