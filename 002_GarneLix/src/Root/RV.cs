/*
 * Holds the editor's shared state as static fields: the loaded project and its parts, the
 * signed-in user, file names inside a project, fonts, image caches, players and the
 * character-appearance tables. Nothing here loads itself; other code assigns these fields, and
 * readers such as RF expect them to be set. Fields for WPF windows and players are stored as
 * object behind casting properties, so the class can load where those types are absent.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using GarneLix.Data;
using garneLix.Data;
using garneLix.DataAvg;
using garneLix.Root;
using garneLix.SelfUI.Data;
using garneLix.pinfo;
using garneLix._selviza;

namespace GarneLix.Root
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public static class RV
    {
        // 版本开关：调试、selviza(AVG1001) 版、Steam 版
        public static bool DEBUG = false;
        public static bool Is1001 = false;
        public static bool IsSteam = false;
        public static bool SteamInit = false;

        // 启动参数给出的工程路径
        public static string startPath = "";
        // 当前工程目录（以 \ 结尾）
        public static string WorkPath = "";
        public static DProject NowProject;
        public static DScript NowScript;
        public static DSet NowSetting;
        public static DSetAVG NowSettingAVG;
        public static DRes NowRes;
        public static DUI UIs;
        public static DMods Mods;
        public static PMain PInfo;
        public static DTools TInfo;
        public static DUser TUser;

        // 编辑器主窗口（字段存成 object，和 MPlayer 一样：不用界面的代码在没有 WPF 的地方也能载入 RV）
        public static GarneLix.MainWindow MainWindow { get { return (GarneLix.MainWindow)mainWindow; } set { mainWindow = value; } }
        /// <summary>
        /// Kept as object so that loading RV does not resolve the MainWindow type; the property
        /// casts it back on each read.
        /// </summary>
        private static object mainWindow;

        public static bool isSave = true;
        public static bool isDropAvg = false;
        public static bool lockTools = false;

        // 工程里的文件名
        public static string Pro = "qiufen.fires";
        public static string ProMods = "data.mods";
        public static string ProTemplate = "play.png";

        public static string open_self_pay = "";
        public static string teachUrl = "http://help.example/html";

        // 字体
        public static FontFamily Font;
        public static PrivateFontCollection fonts;
        /// <summary>
        /// Maps a family name to a font file path; RF.InitFonts fills it with the first file seen
        /// for each name.
        /// </summary>
        public static Dictionary<string, string> FontIndex = new Dictionary<string, string>();

        // 图片缓存
        public static Dictionary<string, RC> CB = new Dictionary<string, RC>();
        /// <summary>
        /// A path-keyed RC cache used by RF.CacheGet; an entry is reread when its file's write time
        /// changes.
        /// </summary>
        public static Dictionary<string, RC> CBB = new Dictionary<string, RC>();

        public static List<byte[]> MapCut = new List<byte[]>();

        // 音乐播放（字段类型用 object，使本类不依赖 WPF 也能加载）
        public static System.Windows.Media.MediaPlayer MPlayer { get { return (System.Windows.Media.MediaPlayer)mPlayer; } set { mPlayer = value; } }
        private static object mPlayer;
        public static NAudio.Wave.WaveOut WPlayer;
        public static OneMusic Music1001;
        public static Dictionary<int, garneLix.shop.data.SDItem> ShopItems = new Dictionary<int, garneLix.shop.data.SDItem>();

        // 提示窗口和对话窗口（主窗口启动时建好，RF.ShowTips / ShowTalks / HideTips 显示和隐藏）
        public static GarneLix.window.WTips Tips { get { return (GarneLix.window.WTips)tips; } set { tips = value; } }
        /// <summary>
        /// Both backing fields must be set before RF.ShowTips, ShowTalks or HideTips run, since
        /// those methods cast and call through them.
        /// </summary>
        private static object tips;
        public static GarneLix.window.WTalk Talks { get { return (GarneLix.window.WTalk)talks; } set { talks = value; } }
        private static object talks;

        // 角色形象展示
        public static Dictionary<string, DShow> ShowBase;
        public static List<DShowElement>[] HairInfo;
        public static List<DShowElement>[] FaceInfo;
        public static List<DShowElement>[] ClothesInfo;
        public static List<DShowElement>[] TrousersInfo;
        public static List<DShowElement>[] ShoesInfo;
        public static List<DShowElement>[] AccessoriesInfo;
        public static List<DShowElement>[] ArmsInfo;
        public static List<DShowElement> AtkInfo;
        public static List<DShowElement> ShootInfo;
    }
}
