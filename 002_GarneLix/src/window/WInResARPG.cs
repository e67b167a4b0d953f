using GarneLix.Data;

namespace GarneLix.window
{
    /// <summary>
    /// 导入资源包（ARPG 工程）：与 WInResAVG 相同，把包里的文件写进工程目录
    /// </summary>
    public class WInResARPG : WInResAVG
    {
        public WInResARPG(DOutRes res, DRes nowRes) : base(res)
        {
        }
    }
}
