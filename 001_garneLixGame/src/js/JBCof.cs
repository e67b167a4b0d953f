/*
 * Issues Int64 handles, counting up from 0, for BCof wrappers built from the bitmap with the given
 * id in main's jbitmap; get looks a handle back up.
 */
using System;
using System.Collections.Generic;

namespace garneLixGame.js
{
    /// <summary>
    /// Script-facing handle table of BCof pictures; unknown handles give null.
    /// </summary>
    public class JBCof
    {
        Dictionary<Int64, BCof> hashMap = null;
        Int64 max;
        SMain main;
        public JBCof(SMain main)
        {
            max = 0;
            this.main = main;
            hashMap = new Dictionary<Int64, BCof>();
        }
        public Int64 creatBCof(Int64 bitmapId)//由JBitmap的图片创建
        {
            Int64 use = max;
            hashMap.Add(use, new BCof(main.jbitmap.get(bitmapId)));
            // Handles only grow and no entry is ever removed, so each handle stays valid and
            // unique.
            max += 1;
            return use;
        }
        public BCof get(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id];
            }
            return null;
        }
    }
}
