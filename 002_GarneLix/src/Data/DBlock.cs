using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Windows;

namespace GarneLix.Data
{
    /// <summary>
    /// 地图上的一格图块
    /// </summary>
    [Serializable]
    public class DBlock
    {
        /// <summary>
        /// 一格的边长（像素）
        /// </summary>
        public const int Size = 48;
        /// <summary>
        /// 按图块资源的 drawType 取图块图片里画出来的那一格（图片像素）；0 为单格图块
        /// </summary>
        public static Rect[] AutoRectU = { new Rect(0, 0, Size, Size) };
        /// <summary>
        /// 图块资源编号（工程 DRes 的 blocks）
        /// </summary>
        public short id;
        /// <summary>
        /// 这一格的事件，null 为没有
        /// </summary>
        public List<DEvent> trigger;

        public DBlock(short id)
        {
            this.id = id;
        }

        /// <summary>
        /// 这一格的图块资源；所有地图共用工程的图块资源，map 只是所在的地图
        /// </summary>
        public DResBaseBlock GetResBlock(DMap map)
        {
            return RV.NowRes.FindResBlock(id);
        }
    }
}
