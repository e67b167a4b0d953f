/*
 * Pairs one CSV row describing a portrait part with its image folder and a flag for the extra
 * shadow layer; the constructor stores all three as given.
 */
using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    /// <summary>
    /// 方便型立绘的一个部件：CSV 的一行，与图片所在目录。
    /// </summary>
    public class DShowElement
    {
        public List<string> data;
        public string path;
        /// <summary>
        /// 部件带阴影层（头发）
        /// </summary>
        public bool isS;

        public DShowElement(List<string> data, string path, bool isS)
        {
            this.data = data;
            this.path = path;
            this.isS = isS;
        }
    }
}
