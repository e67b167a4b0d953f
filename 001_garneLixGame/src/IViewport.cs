using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;

namespace garneLixGame
{
	public class IViewport
	{
		public enum Type
		{
			Rectangle,
			Round
		}

		// 屏幕上的精灵和视口（没有父视口的），也是绘制用的锁
		public static List<object> top = new List<object>();

		public List<object> items = new List<object>();

		private IViewport parent;

		public double x, y, ox, oy;

		public int Z, width, height;

		public Type showType = Type.Rectangle;

		public double zoomX = 1, zoomY = 1, angle = 0, opacity = 1;

		public bool visible = true, mirror = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IViewport(int x, int y, int width, int height, IViewport parent)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.parent = parent;
			lock (top)
			{
				(parent == null ? top : parent.items).Add(this);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void dispose()
		{
			lock (top)
			{
				(parent == null ? top : parent.items).Remove(this);
			}
		}

		// Draws everything on the screen into frame, each list in Z order (equal Z in creation order).
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void render(Graphics g, Bitmap frame)
		{
			lock (top)
			{
				drawItems(g, frame, top, 1f);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void drawItems(Graphics g, Bitmap frame, List<object> list, float alpha)
		{
			foreach (object item in list.OrderBy(o => o is ISprite ? ((ISprite)o).Z : ((IViewport)o).Z).ToList())
			{
				if (item is ISprite)
				{
					((ISprite)item).draw(g, frame, alpha);
				}
				else
				{
					((IViewport)item).draw(g, frame, alpha);
				}
			}
		}

		// x, y, angle (degrees, clockwise), zoom and mirror place the viewport; it clips its contents to its
		// rectangle or ellipse, shifts them by -ox, -oy and passes its opacity (0..1) on to them.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void draw(Graphics g, Bitmap frame, float alpha)
		{
			if (!visible)
			{
				return;
			}
			GraphicsState state = g.Save();
			g.TranslateTransform((float)x, (float)y);
			g.RotateTransform((float)angle);
			g.ScaleTransform((float)zoomX, (float)zoomY);
			if (mirror)
			{
				g.TranslateTransform(width, 0);
				g.ScaleTransform(-1, 1);
			}
			using (GraphicsPath clip = new GraphicsPath())
			{
				if (showType == Type.Round)
				{
					clip.AddEllipse(0, 0, width, height);
				}
				else
				{
					clip.AddRectangle(new Rectangle(0, 0, width, height));
				}
				g.SetClip(clip, CombineMode.Intersect);
			}
			g.TranslateTransform((float)-ox, (float)-oy);
			drawItems(g, frame, items, alpha * (float)opacity);
			g.Restore(state);
		}
	}
}
