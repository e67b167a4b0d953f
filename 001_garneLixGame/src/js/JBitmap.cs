/*
 * Keeps bitmaps under Int64 handles, numbered from 0 in the order they are created or loaded.
 * Callers pass the handle back to get.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace garneLixGame.js
{
    /// <summary>
    /// Script-facing handle table of bitmaps; unknown handles give null.
    /// </summary>
    public class JBitmap
    {
        Dictionary<Int64, Bitmap> hashMap = null;
        Int64 max;
        public JBitmap()
        {
            max = 0;
            hashMap = new Dictionary<Int64, Bitmap>();
        }
        public Int64 creatBitmap(int width, int height)//创建空白图片
        {
            return add(new Bitmap(width, height));
        }
        public Int64 loadBitmap(string file)//读取游戏目录中的图片
        {
            // The file name is taken relative to IVal.BasePath; a missing or unreadable image
            // makes the Bitmap constructor throw, and no handle is used up.
            return add(new Bitmap(IVal.BasePath + file));
        }
        private Int64 add(Bitmap bitmap)
        {
            Int64 use = max;
            // Add cannot hit an existing key, because max only grows.
            hashMap.Add(use, bitmap);
            max += 1;
            return use;
        }
        public Bitmap get(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id];
            }
            return null;
        }
    }
}
