/*
 * Keeps script-visible Int64 handles for IViewport objects. A viewport is created from a rectangle
 * and another viewport looked up by handle. Its position, zoom, angle, opacity, visibility and
 * display shape are set through its handle, and dispose frees it. JSprite resolves viewport
 * handles through get, so a disposed or never-created handle reaches it as null. Setters on an
 * unknown handle do nothing.
 */
using System;
using System.Collections.Generic;

namespace garneLixGame.js
{
    public class JViewport
    {
        Dictionary<Int64, IViewport> hashMap = null;
        /// <summary>
        /// Next handle; it only grows, so a handle removed by dispose is never handed out again and
        /// stays unknown for good.
        /// </summary>
        Int64 max;
        SMain main;
        public JViewport(SMain main)
        {
            max = 0;
            this.main = main;
            hashMap = new Dictionary<Int64, IViewport>();
        }

        /// <summary>
        /// The last argument is resolved with get, so a handle never returned here, such as -1,
        /// passes null. The new view still gets the next handle.
        /// </summary>
        public Int64 creatView(int x,int y,int width,int height,Int64 id)
        {
            IViewport jViewport = new IViewport( x,y,width,height,get(id));
            Int64 use = max;
            hashMap.Add(use, jViewport);
            max += 1;
            return use;
        }

        public IViewport get(Int64 id)//获取视口
        {
            if (hashMap.ContainsKey(id))
            {
                return hashMap[id];
            }
            return null;
        }
        public void setX(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].x = value;
            }
        }
        public void setY(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].y = value;
            }
        }
        public void setZ(Int64 id, int value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].Z = value;
            }
        }
        public void setOX(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].ox = value;
            }
        }
        public void setOY(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].oy = value;
            }
        }
        public void setWidth(Int64 id, int value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].width = value;
            }
        }
        public void setHeight(Int64 id, int value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].height = value;
            }
        }
        public void dispose(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                // The viewport is disposed and its handle dropped, so later calls treat it as unknown.
                hashMap[id].dispose();
                hashMap.Remove(id);
            }
        }
        public void setType(Int64 id, int type)
        {
            if (hashMap.ContainsKey(id))
            {
                // Only 0 selects Rectangle; any other value, such as 2 or -1, selects Round.
                if (type == 0)
                {
                    hashMap[id].showType = IViewport.Type.Rectangle;
                }
                else
                {
                    hashMap[id].showType = IViewport.Type.Round;
                }
            }
        }
        public void setZoomX(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].zoomX = value;
            }
        }
        public void setZoomY(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].zoomY = value;
            }
        }
        public void setAngle(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].angle = value;
            }
        }
        public void setOpacity(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].opacity = value;
            }
        }
        public void setVisible(Int64 id, Boolean value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].visible = value;
            }
        }
        public void setMirror(Int64 id, Boolean value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].mirror = value;
            }
        }
    }
}
