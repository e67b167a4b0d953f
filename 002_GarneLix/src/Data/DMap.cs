using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    /// <summary>
    /// RPG/ARPG 的地图：大小和每层每格的图块。只在编辑器内存里，工程文件不存地图。
    /// </summary>
    [Serializable]
    public class DMap : DMapBase
    {
        /// <summary>
        /// 层数，对应地图面板的 PenLevel 0 到 2
        /// </summary>
        public const int Levels = 3;
        public int width;
        public int height;
        /// <summary>
        /// 图块 [层, x, y]，null 为空格
        /// </summary>
        public DBlock[,,] blocks;
        /// <summary>
        /// 撤销记录：每次改动前的 blocks，最后一个是最近的
        /// </summary>
        private List<DBlock[,,]> revokes = new List<DBlock[,,]>();

        public DMap(int width, int height)
        {
            this.width = width;
            this.height = height;
            blocks = new DBlock[Levels, width, height];
        }

        /// <summary>
        /// 一次改动开始前调用：记下现在的图块，Revoke 退回这里
        /// </summary>
        public void RevokeSave()
        {
            revokes.Add((DBlock[,,])blocks.Clone());
        }

        /// <summary>
        /// 把 level 层 (x1,y1) 到 (x2,y2) 围成的矩形（含两端，先后不限）设成编号 id 的图块，id 为 -1 时擦除；地图外的格子不管
        /// </summary>
        public void SetBlocks(int level, int x1, int y1, int x2, int y2, short id)
        {
            for (int x = Math.Max(0, Math.Min(x1, x2)); x <= Math.Min(width - 1, Math.Max(x1, x2)); x++)
            {
                for (int y = Math.Max(0, Math.Min(y1, y2)); y <= Math.Min(height - 1, Math.Max(y1, y2)); y++)
                {
                    blocks[level, x, y] = id < 0 ? null : new DBlock(id);
                }
            }
        }

        /// <summary>
        /// 退回上一次改动前的样子；没有可退的返回 false
        /// </summary>
        public bool Revoke()
        {
            if (revokes.Count == 0) return false;
            blocks = revokes[revokes.Count - 1];
            revokes.RemoveAt(revokes.Count - 1);
            return true;
        }
    }
}
