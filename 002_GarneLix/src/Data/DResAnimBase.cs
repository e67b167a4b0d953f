using System;

namespace GarneLix.Data
{
    /// <summary>
    /// 动画资源的基类（帧动画 DResAnimFrame、粒子动画 DResAnimParticle）
    /// </summary>
    [Serializable]
    public class DResAnimBase
    {
        public short id;
        public string name;
    }
}
