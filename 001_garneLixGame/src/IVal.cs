/*
 * Holds process-wide settings and shared state in static fields: the game size, the frame
 * rectangle, the UI text table, the loaded mods, the video objects and the base folder for game
 * files. Program.load overwrites the size, text table, base folder and mods from the command line
 * before the form is created.
 */
using garneLixGame.mod;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace garneLixGame
{
	public class IVal
	{
		public static int GWidth = 640;

		public static int GHeight = 480;

		public static Rectangle SceneRect;

		/// <summary>
		/// Starts as language 1, so a table exists before any argument is parsed.
		/// </summary>
		public static Dictionary<string, string> Text = Language(1);

		public static DMods Mod = null;

		public static bool DEBUG = false;

		public static object Voideo = null;

		public static Bitmap VoideoBitmap = null;

		public static VideoCapture VideoCapture = null;

		public static string BasePath = AppDomain.CurrentDomain.BaseDirectory;

		// 1 简体中文（默认），2 繁體中文, as the editor numbers its languages (b.xaml, c.xaml)
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Dictionary<string, string> Language(int language)
		{
			// Only 2 selects the second table; any other number gives the first.
			if (language == 2)
			{
				return new Dictionary<string, string>
				{
					{ "SCRIPT_INIT", "初始化腳本環境" },
					{ "SCRIPT_UNZIP_MAIN", "讀取主腳本" },
					{ "SCRIPT_RUN_MAIN", "運行主腳本" },
					{ "SCRIPT_V8", "V8" },
					{ "SCRIPT_WORD_LOAD", "已加載" },
					{ "SCRIPT_ERROR", "腳本錯誤" }
				};
			}
			return new Dictionary<string, string>
			{
				{ "SCRIPT_INIT", "初始化脚本环境" },
				{ "SCRIPT_UNZIP_MAIN", "读取主脚本" },
				{ "SCRIPT_RUN_MAIN", "运行主脚本" },
				{ "SCRIPT_V8", "V8" },
				{ "SCRIPT_WORD_LOAD", "已加载" },
				{ "SCRIPT_ERROR", "脚本错误" }
			};
		}
	}
}
