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

		public static Dictionary<string, string> Text = Language(1);

		public static DMods Mod = null;

		public static bool DEBUG = false;

		public static object Voideo = null;

		public static Bitmap VoideoBitmap = null;

		public static VideoCapture VideoCapture = null;

		public static string BasePath = AppDomain.CurrentDomain.BaseDirectory;

		// 1 中文（默认），2 English, as the editor numbers its languages
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Dictionary<string, string> Language(int language)
		{
			if (language == 2)
			{
				return new Dictionary<string, string>
				{
					{ "SCRIPT_INIT", "Initialising the script host" },
					{ "SCRIPT_UNZIP_MAIN", "Reading the main scripts" },
					{ "SCRIPT_RUN_MAIN", "Running the main scripts" },
					{ "SCRIPT_V8", "V8" },
					{ "SCRIPT_WORD_LOAD", "loaded" },
					{ "SCRIPT_ERROR", "Script error" }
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
