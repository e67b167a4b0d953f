/*
 * Offset pair that PMain stores as two Int32 values, dx then dy.
 */
using System;

namespace garneLix.pinfo
{
    /// <summary>
    /// 半身像（左、中、右）的偏移
    /// </summary>
    [Serializable]
    public class PHalf
    {
        public int dx;
        public int dy;
    }
}
