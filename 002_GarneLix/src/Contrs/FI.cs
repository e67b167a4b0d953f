/*
 * Looks up text for an ELanguage value by its member name: key.ToString() is passed to RF.T, and
 * that result is returned.
 */
using GarneLix.Data;
using GarneLix.Root;

namespace GarneLix.Contrs
{
    /// <summary>
    /// 按 ELanguage 取语言字典里的文字（键是枚举名）
    /// </summary>
    public static class FI
    {
        public static string GetTransLanguage(ELanguage key)
        {
            return RF.T(key.ToString());
        }
    }
}
