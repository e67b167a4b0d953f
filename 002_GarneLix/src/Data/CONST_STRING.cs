/*
 * Holds shared separator characters and a folder name as constants.
 */
namespace GarneLix.Data
{
    /// <summary>
    /// 常用字符串
    /// </summary>
    public static class CONST_STRING
    {
        /// <summary>
        /// Because these are const, their values are compiled into every caller, so changing one
        /// requires rebuilding those callers.
        /// </summary>
        public const string COLON = ":";
        public const string SPACE = " ";
        public const string SLASH_RIGHT = "/";
        public const string VERTICAL_LINE = "|";
        // 条件项转字符串时的分隔符（DIfItem.s2DifItem 按它拆分）
        public const string STR_DOT2 = "Φ";
        // 程序目录下的场景数据目录
        public const string STR_SMALL_DATA = "Format/";
    }
}
