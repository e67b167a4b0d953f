/*
 * A scene that, apart from video handling, only reacts to mouse releases: each release switches
 * nowKey between "host" and "Client" and calls JFuc.PlayVoid with the new key's name. The other
 * handlers have empty bodies, and findIp only prints its address and port.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace garneLixGame
{
	public class SText : SceneBase
	{
		private ISprite sp;

		private string nowKey = "host";

		private Dictionary<string, string> keys = new Dictionary<string, string>();

		private string selfKey = "";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void init()
		{
			IVal.SceneRect = new System.Drawing.Rectangle(0, 0, IVal.GWidth, IVal.GHeight);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void drawNameList()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void closeDraw()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void update()
		{
			// Escape during a video stops capture and calls the media-ended handler, the same way
			// SMain does.
			if (IVal.Voideo != null)
			{
				if (IVal.VoideoBitmap != null && IInput.isKeyDown((int)System.Windows.Forms.Keys.Escape))
				{
					IVal.VideoCapture.Stop();
					js.JFuc.VoideoSound_MediaEnded(null, null);
				}
			}
			else if (IInput.onMouseUp)
			{
				// Clearing the flag makes each release toggle only once; a nowKey value other than
				// these two would never change.
				IInput.onMouseUp = false;
				if (nowKey == "host")
				{
					js.JFuc.PlayVoid("Client", 100, 1);
					nowKey = "Client";
				}
				else if (nowKey == "Client")
				{
					js.JFuc.PlayVoid("host", 100, 1);
					nowKey = "host";
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void findIp(string ip, int port)
		{
			Console.WriteLine(ip + ":" + port);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Socket_getMessage1(int type, string fkey, string args1, string args2)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Socket_getMessage(int type, string fkey, string args1, string args2)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void dispose()
		{
		}
	}
}
