/*
 * Three string constants, each equal to its own name and referenced by that name.
 */
namespace garneLix
{
    /// <summary>
    /// 编号字符串（原文在发布的程序里，这里只用编号本身）
    /// </summary>
    public static class strPer
    {
        public const string P00002 = "P00002";
        public const string P00003 = "P00003";
        public const string P00004 = "P00004";
    }
}
