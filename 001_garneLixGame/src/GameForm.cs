/*
 * Runs the game in a WinForms window. A timer, paced by a stopwatch, calls step, which updates the
 * scene and redraws the frame bitmap. OnPaint stretches that bitmap over the client area. Key and
 * mouse events write into IInput's static fields, and the scene reads them on its next update. The
 * constructor creates and initialises the scene, OnLoad starts the clock and the timer, and
 * closing the form stops the timer before the scene is disposed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace garneLixGame
{
	public class GameForm : Form
	{
		public SceneBase scene;

		public Bitmap frame;

		private Timer timer = new Timer();

		private Stopwatch clock = new Stopwatch();

		private long frames = 0;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameForm()
		{
			scene = new SMain();
			scene.init();
			frame = new Bitmap(IVal.SceneRect.Width, IVal.SceneRect.Height);
			Text = "garneLix";
			Icon = Properties.Resources.garnelixexe;
			ClientSize = IVal.SceneRect.Size;
			DoubleBuffered = true;
			timer.Interval = 5;
			timer.Tick += timer_Tick;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			clock.Start();
			timer.Start();
		}

		// 60 frames a second by the clock (a WinForms timer alone runs slower); at most 3 frames to catch up.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void timer_Tick(object sender, EventArgs e)
		{
			// Frames owed since the clock started: after 1000 ms, 1000 × 60 / 1000 = 60.
			long due = clock.ElapsedMilliseconds * 60 / 1000;
			if (frames >= due)
			{
				return;
			}
			// If frames is 50 and due is 60, frames jumps to 57, so three steps run and the other
			// seven frames are dropped.
			frames = Math.Max(frames, due - 3);
			while (frames < due)
			{
				frames++;
				step();
			}
			// Invalidate runs once after all steps, so only the last frame computed in this tick
			// is painted.
			Invalidate();
		}

		// One frame: the scene's update, then the frame drawn.
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void step()
		{
			scene.update();
			using (Graphics g = Graphics.FromImage(frame))
			{
				g.Clear(Color.Black);
				IViewport.render(g, frame);
				if (IVal.Voideo != null && IVal.VoideoBitmap != null)
				{
					g.DrawImage(IVal.VoideoBitmap, 0, 0, frame.Width, frame.Height);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(frame, ClientRectangle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnKeyDown(KeyEventArgs e)
		{
			IInput.setKey((int)e.KeyCode, true);
			base.OnKeyDown(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnKeyUp(KeyEventArgs e)
		{
			IInput.setKey((int)e.KeyCode, false);
			base.OnKeyUp(e);
		}

		// Mouse positions are in game pixels, whatever the window's size.
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// With a 1280-wide window and a 640-wide frame, e.X of 640 maps to 320. Math.Max(1, …)
			// avoids a division by zero when the client area has no size.
			IInput.mouseX = e.X * frame.Width / Math.Max(1, ClientSize.Width);
			IInput.mouseY = e.Y * frame.Height / Math.Max(1, ClientSize.Height);
			base.OnMouseMove(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The position is updated first, so the release is recorded where the button came up.
			OnMouseMove(e);
			IInput.onMouseUp = true;
			base.OnMouseUp(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The timer stops before dispose, so no tick can step a scene that is already
			// disposed.
			timer.Stop();
			scene.dispose();
			base.OnFormClosed(e);
		}
	}
}
