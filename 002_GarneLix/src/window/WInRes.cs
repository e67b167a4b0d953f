using GarneLix.Data;

namespace GarneLix.window
{
    /// <summary>
    /// 导入资源包（RPG 工程）：与 WInResAVG 相同，把包里的文件写进工程目录
    /// </summary>
    public class WInRes : WInResAVG
    {
        public WInRes(DOutRes res, DRes nowRes) : base(res)
        {
        }
    }
}
