/*
 * Draws the game's sprites. Each sprite holds a bitmap that callers can paint into with
 * rectangles, text, lines, polygons and other bitmaps. On creation it adds itself to a viewport's
 * items or to IViewport.top. Once per frame, IViewport.render calls draw, which moves the sprite
 * by its speed and acceleration and paints the bitmap through a transform and a colour matrix for
 * tint and opacity. For blendType 1 or 2 it adds or subtracts pixel by pixel into the frame. Each
 * method that paints into or disposes the bitmap locks IViewport.top, the lock render holds, so
 * changes never overlap a frame being drawn.
 */
using garneLixGame.js;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace garneLixGame
{
	public class ISprite
	{
		/// <summary>
		/// The bitmap is held by reference, not copied, so painting into it changes it for anyone
		/// else holding it; null makes draw skip the sprite.
		/// </summary>
		private Bitmap bitmap;

		/// <summary>
		/// Collects points for endPath; addPath appends to it and beginPath starts a fresh list.
		/// </summary>
		private List<PointF> path = new List<PointF>();

		public bool tiling = false, visible = true, mirror = false;

		// RWidth, RHeight: shown (or tiled) size, 0 = the bitmap's own
		public int RWidth = 0, RHeight = 0, Z = 0, blendType = 0;

		// yx, yy: origin (pivot of position, zoom and angle); speed and aSpeed are added every frame
		public double yx, yy, speedX, speedY, aSpeedX, aSpeedY, x, y;

		// angle in degrees (clockwise), opacity 0..1
		public double zoomX = 1, zoomY = 1, angle = 0, opacity = 1, lineSpacing = 1.2;

		// r, g, b, a (0..255): colour laid over the picture with strength a
		public double[] rgba = null;

		/// <summary>
		/// A 1×1 surface kept only for measuring text, so layout needs no bitmap of its own. It is
		/// used only under the IViewport.top lock.
		/// </summary>
		private static Graphics measure = Graphics.FromImage(new Bitmap(1, 1));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ISprite(BCof bcof, IViewport vp)
			: this(bcof?.bitmap, vp)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ISprite(Bitmap bmp, IViewport vp)
		{
			bitmap = bmp;
			// The sprite is added under the render lock, so render never sees the list change
			// mid-frame. A null vp puts the sprite on the top level.
			lock (IViewport.top)
			{
				(vp == null ? IViewport.top : vp.items).Add(this);
			}
		}

		/// <summary>
		/// Creates a width × height bitmap filled with one ARGB colour and places the sprite on the
		/// top level.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ISprite(int width, int height, int r, int g, int b, int a)
			: this(new Bitmap(width, height), null)
		{
			using (Graphics gr = Graphics.FromImage(bitmap))
			{
				gr.Clear(Color.FromArgb(a, r, g, b));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Graphics open()
		{
			Graphics g = Graphics.FromImage(bitmap);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TextRenderingHint = TextRenderingHint.AntiAlias;
			return g;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void clearBitmap()
		{
			lock (IViewport.top)
			{
				using (Graphics g = open())
				{
					g.Clear(Color.Transparent);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawRect(int x, int y, int width, int height, int r, int g, int b, int a)
		{
			lock (IViewport.top)
			{
				using (Graphics gr = open())
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(a, r, g, b)))
				{
					gr.FillRectangle(brush, x, y, width, height);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawTextQ(string text, int x, int y, int r, int g, int b, int a, int size)
		{
			lock (IViewport.top)
			{
				using (Graphics gr = open())
				using (Font font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(a, r, g, b)))
				{
					gr.DrawString(text, font, brush, x, y, StringFormat.GenericTypographic);
				}
			}
		}

		// type: 0 plain, 1 shadow, 2 outline (black); r, g, b, a: text colour; isAutoL: wrap at the bitmap's right edge
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawText(string text, int x, int y, int type, int r, int g, int b, int a, bool isAutoL, int size)
		{
			lock (IViewport.top)
			{
				// The wrap width is the room from x to the bitmap's right edge; passing 0 turns
				// wrapping off in layout.
				List<string> lines = layout(text, isAutoL ? bitmap.Width - x : 0, size);
				using (Graphics gr = open())
				using (Font font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(a, r, g, b)))
				using (SolidBrush effect = new SolidBrush(Color.FromArgb(a, 0, 0, 0)))
				{
					for (int i = 0; i < lines.Count; i++)
					{
						float ly = y + (float)(i * size * lineSpacing);
						// d walks a 3×3 grid of offsets (d % 3 − 1, d / 3 − 1). Type 1 draws the
						// black copy only at d = 8, one pixel right and down. Type 2 draws it at
						// all eight neighbours, skipping the centre d = 4.
						for (int d = 0; d < 9; d++)
						{
							if ((type == 1 && d == 8) || (type == 2 && d != 4))
							{
								gr.DrawString(lines[i], font, effect, x + d % 3 - 1, ly + d / 3 - 1, StringFormat.GenericTypographic);
							}
						}
						// The coloured text is drawn last, so the shadow or outline stays behind
						// it.
						gr.DrawString(lines[i], font, brush, x, ly, StringFormat.GenericTypographic);
					}
				}
			}
		}

		// Lines of text as drawText lays them out: split at '\n', and where maxWidth > 0 wrapped before the
		// first character that passes it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<string> layout(string text, int maxWidth, int size)
		{
			List<string> lines = new List<string>();
			foreach (string line in text.Split('\n'))
			{
				string rest = line;
				// A one-character remainder is never split, so a character wider than maxWidth
				// still gets its own line.
				while (maxWidth > 0 && rest.Length > 1 && width(rest, size) > maxWidth)
				{
					int n = 1;
					// n grows while the first n + 1 characters still fit, so each piece and the
					// remainder keep at least one character. With 30-pixel characters and maxWidth
					// 100, "abcdef" gives "abc" and then "def".
					while (n < rest.Length - 1 && width(rest.Substring(0, n + 1), size) <= maxWidth)
					{
						n++;
					}
					lines.Add(rest.Substring(0, n));
					rest = rest.Substring(n);
				}
				lines.Add(rest);
			}
			return lines;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float width(string text, int size)
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
			{
				return measure.MeasureString(text, font, PointF.Empty, StringFormat.GenericTypographic).Width;
			}
		}

		// Size of the text as drawText lays it out; isAutoL wraps at the game width.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static JSize getDrawTextSize(string text, bool isAutoL, int size, double ls)
		{
			// This wraps at IVal.GWidth rather than at a bitmap's edge, and uses ls rather than a
			// sprite's lineSpacing.
			lock (IViewport.top)
			{
				List<string> lines = layout(text, isAutoL ? IVal.GWidth : 0, size);
				JSize j = new JSize();
				foreach (string line in lines)
				{
					j.width = Math.Max(j.width, (int)Math.Ceiling(width(line, size)));
				}
				// Three lines at size 20 and ls 1.2 give (3 − 1) × 20 × 1.2 + 20 = 68; the last
				// line counts only its size.
				j.height = (int)Math.Ceiling((lines.Count - 1) * size * ls + size);
				return j;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawBitmap(Bitmap bmp, float x, float y, bool isDispose)
		{
			drawBitmapRect(bmp, x, y, bmp.Width, bmp.Height, isDispose);
		}

		// Draws bmp stretched into the target rectangle x, y, width, height.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawBitmapRect(Bitmap bmp, float x, float y, float width, float height, bool isDispose)
		{
			lock (IViewport.top)
			{
				using (Graphics g = open())
				{
					g.DrawImage(bmp, x, y, width, height);
				}
				// With isDispose the source is freed after drawing, so the caller must not use bmp
				// afterwards.
				if (isDispose)
				{
					bmp.Dispose();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawBitmapBCof(BCof b, float x, float y, bool isDispose)
		{
			drawBitmap(b.bitmap, x, y, isDispose);
		}

		// Lets go of the picture without disposing it (a picture shared through JBitmap or JBCof lives on).
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void disposeMin()
		{
			bitmap = null;
		}

		// Disposes the picture; the sprite stays and shows nothing until setBitmap or setBCof.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void disposeBitmap()
		{
			lock (IViewport.top)
			{
				bitmap?.Dispose();
				bitmap = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setBCof(BCof b)
		{
			// A null BCof leaves the sprite with no picture.
			bitmap = b?.bitmap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void setBitmap(Bitmap bmp)
		{
			bitmap = bmp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void drawLine(float x1, float y1, float x2, float y2, int width, int r, int g, int b, int a)
		{
			lock (IViewport.top)
			{
				using (Graphics gr = open())
				using (Pen pen = new Pen(Color.FromArgb(a, r, g, b), width))
				{
					gr.DrawLine(pen, x1, y1, x2, y2);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void beginPath()
		{
			path = new List<PointF>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addPath(int x, int y)
		{
			path.Add(new PointF(x, y));
		}

		// Fills the collected polygon with colour 2, then strokes it width wide with colour 1.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void endPath(int width, int r1, int g1, int b1, int a1, int r2, int g2, int b2, int a2)
		{
			// With fewer than two points nothing is drawn and the list is kept, so later addPath
			// calls extend it.
			if (path.Count < 2)
			{
				return;
			}
			lock (IViewport.top)
			{
				using (Graphics gr = open())
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(a2, r2, g2, b2)))
				using (Pen pen = new Pen(Color.FromArgb(a1, r1, g1, b1), width))
				{
					gr.FillPolygon(brush, path.ToArray());
					// A width of 0 or less skips the outline and leaves only the fill.
					if (width > 0)
					{
						gr.DrawPolygon(pen, path.ToArray());
					}
				}
			}
		}

		// One frame: moves by its speed (after adding the acceleration), then draws with the graphics' current
		// transform and clip; blendType 1 adds, 2 subtracts the colours from what is under it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void draw(Graphics g, Bitmap frame, float alpha)
		{
			// The sprite moves before the visibility check, so a hidden sprite or one without a
			// picture keeps travelling.
			speedX += aSpeedX;
			speedY += aSpeedY;
			x += speedX;
			y += speedY;
			if (!visible || bitmap == null)
			{
				return;
			}
			// An RWidth or RHeight of 0 or less falls back to the bitmap's own size.
			int w = RWidth > 0 ? RWidth : bitmap.Width;
			int h = RHeight > 0 ? RHeight : bitmap.Height;
			// GDI+ applies these transforms to each point in reverse order. The point is shifted
			// by −yx, −yy, then zoomed, then rotated, then moved to x, y, so the sprite scales and
			// turns around its origin.
			GraphicsState state = g.Save();
			g.TranslateTransform((float)x, (float)y);
			g.RotateTransform((float)angle);
			g.ScaleTransform((float)zoomX, (float)zoomY);
			g.TranslateTransform((float)-yx, (float)-yy);
			// Maps each point px to w − px, flipping the picture across half its shown width
			// inside the zoomed and rotated space.
			if (mirror)
			{
				g.TranslateTransform(w, 0);
				g.ScaleTransform(-1, 1);
			}
			// t is the tint strength: an rgba alpha of 255 gives t = 1, which replaces the
			// picture's colour with the tint, and 0 leaves the picture unchanged.
			float t = rgba == null ? 0 : (float)(rgba[3] / 255);
			ColorMatrix cm = new ColorMatrix();
			// Each channel becomes channel × (1 − t) + tint × t. For a tint of red 255 at alpha
			// 128 over a red value of 0, red comes out at about 128.
			cm.Matrix00 = cm.Matrix11 = cm.Matrix22 = 1 - t;
			if (rgba != null)
			{
				cm.Matrix40 = (float)(rgba[0] / 255) * t;
				cm.Matrix41 = (float)(rgba[1] / 255) * t;
				cm.Matrix42 = (float)(rgba[2] / 255) * t;
			}
			// The sprite's opacity is multiplied by the alpha passed down from enclosing
			// viewports: 0.5 inside a viewport at 0.5 gives 0.25.
			cm.Matrix33 = (float)opacity * alpha;
			using (ImageAttributes ia = new ImageAttributes())
			{
				ia.SetColorMatrix(cm);
				if (blendType == 0)
				{
					paint(g, w, h, ia);
				}
				else
				{
					// For blending, the sprite is painted onto a transparent, frame-sized layer
					// with the same transform and clip, and that layer is then combined with the
					// frame pixel by pixel.
					using (Bitmap layer = new Bitmap(frame.Width, frame.Height))
					{
						using (Graphics lg = Graphics.FromImage(layer))
						{
							lg.Transform = g.Transform;
							lg.Clip = g.Clip;
							paint(lg, w, h, ia);
						}
						// Pending drawing is pushed into the frame bitmap before blend locks and
						// reads its pixels.
						g.Flush();
						// blendType 1 adds; any other nonzero value subtracts.
						blend(frame, layer, blendType == 1 ? 1 : -1);
					}
				}
			}
			g.Restore(state);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void paint(Graphics g, int w, int h, ImageAttributes ia)
		{
			if (tiling)
			{
				ia.SetWrapMode(WrapMode.Tile);
				// With tiling, w × h sets the area filled with repeats of the whole bitmap rather
				// than a stretched copy.
				using (TextureBrush tb = new TextureBrush(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), ia))
				{
					g.FillRectangle(tb, (float)yx, (float)yy, w, h);
				}
			}
			else
			{
				// Without tiling, the top-left w × h source pixels are drawn unscaled, so a size
				// smaller than the bitmap crops it.
				g.DrawImage(bitmap, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel, ia);
			}
		}

		// frame colour += sign × layer colour × layer alpha, per channel, kept in 0..255
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void blend(Bitmap frame, Bitmap layer, int sign)
		{
			Rectangle r = new Rectangle(0, 0, frame.Width, frame.Height);
			// Both bitmaps are read as 32-bit ARGB ints with blue in the low byte, so s = 0, 8 and
			// 16 visit blue, green and red, and alpha in the top byte is left as it is.
			BitmapData fd = frame.LockBits(r, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData ld = layer.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			int[] f = new int[r.Width * r.Height];
			int[] l = new int[f.Length];
			Marshal.Copy(fd.Scan0, f, 0, f.Length);
			Marshal.Copy(ld.Scan0, l, 0, l.Length);
			for (int i = 0; i < f.Length; i++)
			{
				// A fully transparent layer pixel (a = 0) skips the inner loop and leaves the
				// frame pixel untouched.
				int a = (l[i] >> 24) & 255;
				for (int s = 0; s < 24 && a > 0; s += 8)
				{
					// A frame value of 200 and a layer value of 100 at a = 255 give 300 with sign
					// 1, clamped to 255, and 100 with sign −1.
					int c = ((f[i] >> s) & 255) + sign * ((l[i] >> s) & 255) * a / 255;
					f[i] = (f[i] & ~(255 << s)) | (Math.Max(0, Math.Min(255, c)) << s);
				}
			}
			Marshal.Copy(f, 0, fd.Scan0, f.Length);
			frame.UnlockBits(fd);
			layer.UnlockBits(ld);
		}
	}
}
