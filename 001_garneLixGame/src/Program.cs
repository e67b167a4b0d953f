/*
 * Entry point: applies command-line settings to IVal, reads data.mods if the game folder has one,
 * then runs the game window.
 */
using garneLixGame.mod;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace garneLixGame
{
	public static class Program
	{
		// garneLixGame.exe "<game folder>" <width> <height> <language>, as the editor's test run starts it
		[STAThread]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Main(string[] args)
		{
			load(args);
			Application.EnableVisualStyles();
			Application.Run(new GameForm());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void load(string[] args)
		{
			if (args.Length > 0)
			{
				// Trailing slashes are trimmed and one separator is added, so "game/" and "game"
				// give the same base.
				IVal.BasePath = args[0].TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
			}
			// Width and height are taken only when both are present; a non-numeric value makes
			// int.Parse throw.
			if (args.Length > 2)
			{
				IVal.GWidth = int.Parse(args[1]);
				IVal.GHeight = int.Parse(args[2]);
			}
			if (args.Length > 3)
			{
				IVal.Text = IVal.Language(int.Parse(args[3]));
			}
			IVal.Mod = File.Exists(IVal.BasePath + "data.mods") ? new DMods(new IRWFile("data.mods")) : null;
		}
	}
}
