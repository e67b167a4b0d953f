using System;

namespace GarneLix.Data
{
    /// <summary>
    /// 地图（剧情）的基类
    /// </summary>
    [Serializable]
    public class DMapBase
    {
    }
}
