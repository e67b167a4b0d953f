namespace GarneLix.Data
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum EResType
    {
        pic,
    }
}
