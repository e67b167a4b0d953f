namespace GarneLix.Data
{
    /// <summary>
    /// 程序目录下的数据目录
    /// </summary>
    public static class DefaultSave
    {
        // 0：场景背景图
        public static string[] GAME_DATA_MANAGE_DIR = new string[] { "scene" };
    }
}
