/*
 * Gives script Int64 handles to ISprite objects and forwards drawing, path and property calls to
 * the sprite behind a handle; calls on an unknown handle are ignored. A sprite is built from a
 * bcof, from a bitmap, or from a blank size and colour. Bcof, bitmap and viewport handles are
 * resolved through the SMain registries main.jbcof, main.jbitmap and main.jviewport each time a
 * call needs them. Each registry has its own handle space, so sprite handle 0 and bitmap handle 0
 * name different objects. Nothing here removes a sprite handle, so disposing a sprite's images
 * leaves the handle registered.
 */
using System;
using System.Collections.Generic;

namespace garneLixGame.js
{
    public class JSprite
    {
        Dictionary<Int64, ISprite> hashMap = null;
        /// <summary>
        /// Next sprite handle; it starts at 0 and only grows, so a handle is never given to a
        /// second sprite.
        /// </summary>
        Int64 max;
        SMain main;
        public JSprite(SMain main)
        {
            max = 0;
            this.main = main;
            hashMap = new Dictionary<Int64, ISprite>();
        }

        /// <summary>
        /// An unknown viewId passes null as the viewport, because JViewport.get returns null for
        /// any handle it does not hold.
        /// </summary>
        public Int64 creatISpriteBCof(Int64 bcofId,Int64 viewId)//创建JISprite
        {
            ISprite jSprite = new ISprite(main.jbcof.get(bcofId), main.jviewport.get(viewId));
            Int64 use = max;
            hashMap.Add(use, jSprite);
            max += 1;
            return use;
        }
        public Int64 creatISpriteBitmap(Int64 bitmapId, Int64 viewId)//创建JISprite
        {
            ISprite jSprite = new ISprite(main.jbitmap.get(bitmapId), main.jviewport.get(viewId));
            Int64 use = max;
            hashMap.Add(use, jSprite);
            max += 1;
            return use;
        }
        /// <summary>
        /// The four colour components are passed in r, g, b, a order, and no viewport is given to
        /// this sprite.
        /// </summary>
        public Int64 creatISpriteSize(int width, int height, int r, int g, int b, int a)//创建JISprite
        {
            ISprite jSprite = new ISprite(width, height, r, g, b, a);
            Int64 use = max;
            hashMap.Add(use, jSprite);
            max += 1;
            return use;
        }
        public void clearBitmap(Int64 id)//清空本精灵
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].clearBitmap();
            }
        }
        public void drawRect(Int64 id, int x, int y, int width, int height, int r, int g, int b, int a)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawRect(x, y, width, height, r, g, b, a);
            }
        }
        public void drawTextQ(Int64 id, string text, int x, int y, int r, int g, int b, int a, int size)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawTextQ(text, x, y, r, g, b, a, size);
            }
        }
        /// <summary>
        /// Script passes type before the position, but ISprite.drawText takes x and y before type,
        /// and this wrapper reorders them. Keep both orders in mind when changing either signature.
        /// </summary>
        public void drawText(Int64 id, string text, int type, int x, int y, int r, int g, int b, int a, Boolean isAutoL, int size)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawText(text, x, y, type, r, g, b, a, isAutoL, size);
            }
        }
        /// <summary>
        /// JavaScript numbers arrive as doubles and are narrowed to float here, so values beyond
        /// float precision are rounded. The bitmap handle is looked up in main.jbitmap on every
        /// call, not once.
        /// </summary>
        public void drawBitmap(Int64 id, Int64 bitmapId, double x, double y, Boolean isDispose)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawBitmap(main.jbitmap.get(bitmapId), (float)x, (float)y, isDispose);
            }
        }
        public void drawBitmapRect(Int64 id, Int64 bitmapId, double x, double y, double width, double height, Boolean isDispose)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawBitmapRect(main.jbitmap.get(bitmapId), (float)x, (float)y, (float)width, (float)height, isDispose);
            }
        }
        public void drawBitmapBCof(Int64 id, Int64 bcofId, double x, double y, Boolean isDispose)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawBitmapBCof(main.jbcof.get(bcofId), (float)x, (float)y, isDispose);
            }
        }
        /// <summary>
        /// This and disposeBitmap leave the handle in the map, so later setters and draws on it
        /// still reach the sprite.
        /// </summary>
        public void disposeMin(Int64 id)//手动释放对应的图片
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].disposeMin();
            }
        }
        public void disposeBitmap(Int64 id)//手动释放对应的图片
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].disposeBitmap();
            }
        }
        public void setBCof(Int64 id, Int64 bcofId)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].setBCof(main.jbcof.get(bcofId));
            }
        }
        public void setBitmap(Int64 id, Int64 bitmapId)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].setBitmap(main.jbitmap.get(bitmapId));
            }
        }
        public void setTiling(Int64 id, Boolean tiling)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].tiling = tiling;
            }
        }
        public void setRHeight(Int64 id, int rHeight)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].RHeight = rHeight;
            }
        }
        public void setRWidth(Int64 id, int rWidth)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].RWidth = rWidth;
            }
        }
        public void setYX(Int64 id, Double yx)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].yx = yx;
            }
        }
        public void setYY(Int64 id, Double yy)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].yy = yy;
            }
        }
        public void setSpeedX(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].speedX = value;
            }
        }
        public void setSpeedY(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].speedY = value;
            }
        }
        public void setASpeedX(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].aSpeedX = value;
            }
        }
        public void setASpeedY(Int64 id, Double value)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].aSpeedY = value;
            }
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
        /// <summary>
        /// Stores a new four-element array in r, g, b, a order instead of editing the current one,
        /// so an array read earlier keeps its old values.
        /// </summary>
        public void setColor(Int64 id, Double r, Double g, Double b, Double a)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].rgba = new Double[] { r, g, b, a };
            }
        }
        public void setLineSpacing(Int64 id, Double ls)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].lineSpacing = ls;
            }
        }
        /// <summary>
        /// Measures text without any sprite handle. The size comes back as one string that script
        /// must split on the comma: width 120 and height 24 give "120,24".
        /// </summary>
        public String getDrawTextSize(string text, Boolean isAutoL, int size, Double ls)
        {
            JSize j = ISprite.getDrawTextSize(text, isAutoL, size, ls);
            return j.width + "," + j.height;
        }
        public void setBlendType(Int64 id, int type)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].blendType = type;
            }
        }
        /// <summary>
        /// Coordinates arrive as float directly, unlike the bitmap draws, which take doubles and
        /// narrow them.
        /// </summary>
        public void drawLine(Int64 id, float x1, float y1, float x2, float y2, int width, int r, int g, int b, int a)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].drawLine(x1, y1, x2, y2, width, r, g, b, a);
            }
        }
        /// <summary>
        /// This, addPath and endPath forward straight to the sprite; any state between the calls is
        /// held by ISprite, and this wrapper keeps none.
        /// </summary>
        public void beginPath(Int64 id)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].beginPath();
            }
        }
        public void addPath(Int64 id, int x, int y)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].addPath(x, y);
            }
        }
        /// <summary>
        /// Takes a line width, then two full colour sets; the first set ends in a1, the second in
        /// a2.
        /// </summary>
        public void endPath(Int64 id, int width, int r1, int g1, int b1, int a1, int r2, int g2, int b2, int a2)
        {
            if (hashMap.ContainsKey(id))
            {
                hashMap[id].endPath(width, r1, g1, b1, a1, r2, g2, b2, a2);
            }
        }
    }
}
