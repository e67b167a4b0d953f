using System;

namespace garneLix.pinfo
{
    /// <summary>
    /// 已添加过的事件区块（只计数，用于提示）
    /// </summary>
    [Serializable]
    public class PClassify
    {
    }
}
