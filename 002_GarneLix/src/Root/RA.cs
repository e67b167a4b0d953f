namespace GarneLix.Root
{
    /// <summary>
    /// 集市（shop/SWDetails.xaml.cs 以 using static 引入，本身没有被调用的成员）
    /// </summary>
    public static class RA
    {
    }
}
