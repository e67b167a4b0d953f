namespace GarneLix.Root
{
    /// <summary>
    /// 模组
    /// </summary>
    public static class RM
    {
        // MOD 文件的扩展名
        public static string modEX = ".avgmod";
    }
}
