/// <summary>
/// 混淆器留下的字符串表。原文被加密在发布的程序里，这里不解码：只把编号当文字返回。
/// </summary>
internal class btFy13pd5uf4WC4h18
{
    internal static class kgbOBx7BanbFa22Hp9
    {
        /// <summary>
        /// Returns id.ToString(), so 7 gives "7"; a null id throws NullReferenceException.
        /// </summary>
        internal static string ol99ukmDA(object id)
        {
            return id.ToString();
        }
    }
}
