/// <summary>
/// 混淆器的初始化入口。没有保护层要启动，调用什么都不做。
/// </summary>
internal class cJxwT5Abi5ieaPFhYb
{
    internal static class VGBw0HDkD6ecRxNgrT
    {
        /// <summary>
        /// The body is empty, so a call returns at once with no effect.
        /// </summary>
        internal static void UdkBUYdztGF9S()
        {
        }
    }
}
