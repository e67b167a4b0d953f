/*
 * Gathers static helpers the editor calls from many places: text lookup, account checks, logging,
 * file, hash and time utilities, font indexing, image loading, clipboard transfer and a bounded
 * undo stack for each story. Images go through a path-keyed cache of RC entries in RV.CBB, and
 * RC.Load reads the whole file first. Most state lives in RV, so these methods expect
 * RV.NowProject, RV.TUser, RV.Tips and RV.Talks to be set before they run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using GarneLix.Data;
using garneLix.Root;

namespace GarneLix.Root
{
    /// <summary>
    /// 公共方法
    /// 注意：本类不能有 WPF 类型的静态字段（否则 Mono 下整个类都无法加载）
    /// </summary>
    public static class RF
    {
        /// <summary>
        /// Undo snapshots kept per story; saving the 31st drops the oldest, so at most 30 remain.
        /// </summary>
        private const int RevokeMax = 30;

        /// <summary>
        /// 多语言：从合并进来的语言字典取文字，没有的 key 本身就是文字
        /// </summary>
        public static string T(string key)
        {
            // Returns the key itself when no WPF application is running or the resource is missing
            // or not a string, so untranslated keys still show readable text.
            string text = Application.Current == null ? null : Application.Current.TryFindResource(key) as string;
            return text ?? key;
        }

        /// <summary>
        /// 数字编号的文字（混淆器留下的编号，原文不可得）
        /// </summary>
        public static string T(int key)
        {
            // Gives the number's decimal text, with no lookup.
            return key.ToString();
        }

        /// <summary>
        /// 生成脚本：把工程脚本写成播放器读取的 Scripts.rvdata2
        /// （Int32 数量，然后每个脚本的名字和代码字符串）
        /// </summary>
        public static void GroupScript()
        {
            // The file name is joined directly to WorkPath, which relies on WorkPath ending in a
            // separator.
            WriteData.writeFile(RV.NowScript.write(), RV.WorkPath + "Scripts.rvdata2");
        }

        /// <summary>
        /// 激活检查：账户未激活时显示 msg 并返回 true（调用方就此返回）
        /// 只有厂商服务器给出的已激活账户才能通过
        /// </summary>
        public static bool NoActivity(Window owner, string msg)
        {
            // Passes only when a user is logged in and marked activated; a null TUser counts as
            // not activated.
            if (RV.TUser != null && RV.TUser.isActivity)
            {
                return false;
            }
            if (owner != null)
            {
                MessageBox.Show(owner, msg, T("提示"));
            }
            else
            {
                MessageBox.Show(msg, T("提示"));
            }
            return true;
        }

        /// <summary>
        /// 当前工程不是当前账户建立的
        /// </summary>
        public static bool NoSelfProject()
        {
            // A missing user always counts as a foreign project. Otherwise the owner string is
            // compared with the text of the user's uid, and RV.NowProject must not be null here.
            return RV.TUser == null || RV.NowProject.owner != RV.TUser.uid.ToString();
        }

        public static DValue FindValue(int id)
        {
            // A linear search by id that returns null when no project or value list is loaded or
            // no id matches.
            if (RV.NowProject == null || RV.NowProject.values == null) return null;
            foreach (DValue v in RV.NowProject.values)
            {
                if (v.id == id) return v;
            }
            return null;
        }

        public static void Log(string msg)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + msg);
        }

        public static void openUrl(string url)
        {
            try
            {
                // Failures such as a bad address are caught and logged, so no exception reaches
                // the caller.
                Process.Start(url);
            }
            catch (Exception e)
            {
                Log(e.Message);
            }
        }

        // 提示：在提示窗口 RV.Tips 里短暂显示一条消息（可在任何线程调用）
        public static void ShowTips(string msg)
        {
            // Invoke runs the call on the UI thread and blocks the caller until it finishes;
            // RV.Tips must already exist.
            Application.Current.Dispatcher.Invoke(() => RV.Tips.show(msg));
        }

        // 对话：在对话窗口 RV.Talks 里短暂显示一条消息
        public static void ShowTalks(string msg)
        {
            Application.Current.Dispatcher.Invoke(() => RV.Talks.show(msg));
        }

        public static void HideTips()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                RV.Tips.Visibility = Visibility.Hidden;
                RV.Talks.Visibility = Visibility.Hidden;
            });
        }

        // ---- 文件与路径 ----
        public static string GetMyDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        public static bool IsExistDir(string path)
        {
            return Directory.Exists(path);
        }

        public static void CreateDir(string path)
        {
            Directory.CreateDirectory(path);
        }

        // 程序目录下的文件
        public static byte[] loadByteFormApp(string path)
        {
            // BaseDirectory ends with a separator, so path is given relative to the program
            // folder.
            return File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + path);
        }

        public static string GetMD5HashFromFile(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (MD5 md5 = MD5.Create())
            {
                // The hex text is 32 lowercase characters, two for each byte of the 16-byte
                // digest.
                return ToHex(md5.ComputeHash(fs));
            }
        }

        public static string MD5Encrypt(string s)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(s)));
            }
        }

        private static string ToHex(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// 服务器令牌的解密算法不在源码中：原样返回
        /// </summary>
        public static string Decrypt(char[] data)
        {
            // Returns the characters unchanged as a string.
            return new string(data);
        }

        public static Dictionary<string, string> CookieDecode(string cookie)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string part in cookie.Split(';'))
            {
                int i = part.IndexOf('=');
                // Skips parts with no '=' or with '=' first, which would give an empty name. A
                // later duplicate name overwrites an earlier one. For example, "a=1; b=x%20y"
                // gives a=1 and b=x y.
                if (i <= 0) continue;
                dic[part.Substring(0, i).Trim()] = Uri.UnescapeDataString(part.Substring(i + 1).Trim());
            }
            return dic;
        }

        public static string intToCharToASCII(int code)
        {
            // The cast keeps only the low 16 bits as one UTF-16 unit, so 65 gives "A".
            return ((char)code).ToString();
        }

        // ---- 时间（Unix 秒）----
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string GetTime()
        {
            return GetTime1001().ToString();
        }

        public static long GetTime1001()
        {
            return GetTimeData(DateTime.Now);
        }

        public static long GetTimeData(DateTime t)
        {
            // Converts to UTC before subtracting, and the cast drops fractions, so a time 90.9
            // seconds after the epoch gives 90.
            return (long)(t.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime GetTimeText(long t)
        {
            // The inverse of GetTimeData at whole-second precision, returned as local time.
            return Epoch.AddSeconds(t).ToLocalTime();
        }

        // ---- 字体 ----
        /// <summary>
        /// 字体名 → 字体文件，列出系统字体目录中的字体
        /// </summary>
        public static void InitFonts()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            if (dir == "" || !Directory.Exists(dir)) return;
            foreach (string file in Directory.GetFiles(dir))
            {
                string ex = Path.GetExtension(file).ToLower();
                if (ex != ".ttf" && ex != ".otf") continue;
                // A file that fails to load is logged and skipped, so one bad font does not stop
                // the scan.
                try
                {
                    using (PrivateFontCollection pfc = new PrivateFontCollection())
                    {
                        pfc.AddFontFile(file);
                        foreach (System.Drawing.FontFamily f in pfc.Families)
                        {
                            // The first file found for a family name wins; later files with the
                            // same name are ignored.
                            if (!RV.FontIndex.ContainsKey(f.Name)) RV.FontIndex.Add(f.Name, file);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log(e.Message);
                }
            }
        }

        /// <summary>
        /// 载入工程字体 font.ttf，没有就用系统默认字体
        /// </summary>
        public static void ReadFont()
        {
            string file = RV.WorkPath + "font.ttf";
            if (File.Exists(file))
            {
                PrivateFontCollection pfc = new PrivateFontCollection();
                pfc.AddFontFile(file);
                RV.Font = pfc.Families[0];
            }
            else
            {
                RV.Font = new System.Drawing.FontFamily(System.Drawing.SystemFonts.DefaultFont.Name);
            }
        }

        // ---- 图片 ----
        public static Bitmap LoadBitmap(string path)
        {
            if (!File.Exists(path)) return null;
            // Reading into memory first leaves the file unlocked, and a missing file gives null.
            return new Bitmap(new MemoryStream(File.ReadAllBytes(path)));
        }

        public static BitmapImage LoadBitmapImage(string path, int w, int h)
        {
            return RC.Load(path, w, h, 0);
        }

        public static BitmapImage loadBitmapFormApp(string path)
        {
            return RC.Load(AppDomain.CurrentDomain.BaseDirectory + path, 0, 0, 0);
        }

        public static BitmapImage LoadUrlImage(string url)
        {
            // Unlike RC.Load, this image is not frozen and loads from the address itself.
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = new Uri(url);
            bi.EndInit();
            return bi;
        }

        /// <summary>
        /// 图片缓存（RV.CBB），文件变化时重新读取；cache 为 false 时不进缓存
        /// </summary>
        public static BitmapImage CacheGet(string path, bool cache = true)
        {
            RC rc;
            if (RV.CBB.TryGetValue(path, out rc))
            {
                // A changed file is reloaded at full size with no rotation, replacing the bitmap
                // inside the same RC.
                if (rc.checkFile(path)) rc.updateFile(path, 0, 0, 0);
                return rc.bi;
            }
            rc = new RC(path, 0, 0, 0);
            // With cache false the image is still built but not stored, so each such call reads
            // the file again.
            if (cache) RV.CBB[path] = rc;
            return rc.bi;
        }

        public static void CacheLoad(string path)
        {
            // Warms the cache only for files that exist, so missing paths do not leave entries
            // with a null bitmap.
            if (File.Exists(path)) CacheGet(path);
        }

        public static BitmapImage CacheLoadApp(string path)
        {
            return CacheGet(AppDomain.CurrentDomain.BaseDirectory + path);
        }

        // ---- 剪贴板（按类型名存放序列化数据）----
        public static void SaveToClipboard<T>(T data)
        {
            // The clipboard format name is the type's full name, so LoadForClipboard must be
            // called with the same T to find the data.
            Clipboard.SetData(typeof(T).FullName, RP.Serialize(data));
        }

        /// <summary>
        /// 剪贴板里没有这个类型的数据时返回 default
        /// </summary>
        public static T LoadForClipboard<T>(string format)
        {
            try
            {
                // format only labels the log line; the lookup uses typeof(T).FullName. Non-string
                // data or any failure yields default(T).
                string s = Clipboard.GetData(typeof(T).FullName) as string;
                if (s == null) return default(T);
                return RP.Deserialize<T>(s);
            }
            catch (Exception e)
            {
                Log(format + " " + e.Message);
                return default(T);
            }
        }

        // ---- 撤销（每个剧情一个撤销栈 DStory.revokes，每条是该剧情的存档数据）----
        public static void RevokeSave(DStory story)
        {
            if (story == null) return;
            if (story.revokes == null) story.revokes = new List<byte[]>();
            story.revokes.Add(story.write());
            // Each entry is the story's full write() output at the time of the call; past 30
            // entries the oldest is dropped.
            if (story.revokes.Count > RevokeMax) story.revokes.RemoveAt(0);
        }

        public static ReadData RevokeLoad(DStory story)
        {
            if (story.revokes == null || story.revokes.Count == 0) return null;
            // Pops the newest snapshot, last in first out; a missing or empty stack gives null.
            byte[] d = story.revokes[story.revokes.Count - 1];
            story.revokes.RemoveAt(story.revokes.Count - 1);
            return new ReadData(d);
        }
    }
}
