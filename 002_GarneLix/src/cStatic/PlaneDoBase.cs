using GarneLix.Data;

namespace GarneLix.cStatic
{
    /// <summary>
    /// 编辑面板共用的状态
    /// </summary>
    public static class PlaneDoBase
    {
        /// <summary>
        /// 工程用自定义界面（设定版本 17 以上）时为 true，事件选择窗口才显示界面页
        /// </summary>
        public static bool haveUI
        {
            get { return DSet.code >= 17; }
        }
    }
}
