/*
 * Shared data and web helpers for the shop windows. It holds the category tree filled from the
 * shop index reply, the step that completes an item from a details reply, and downloads of preview
 * images and music. Images are decoded fully and frozen, so a background thread can load them.
 * Music is cached in a temp folder under a hash of its address.
 */
using GarneLix.Root;
using garneLix.shop.data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Media.Imaging;

namespace garneLix.shop
{
    /// <summary>
    /// 集市的公共数据与网络读取（SWDetails 以 using static 引入）
    /// </summary>
    public static class SWIndex
    {
        /// <summary>
        /// 分类树：类型 → 一级分类 → 二级分类，由 ShopIndex 的 trees 给出
        /// </summary>
        public static List<STree> trees = new List<STree>();

        public class STree
        {
            public string path;
            public List<STree> children = new List<STree>();

            /// <summary>
            /// Builds the whole subtree recursively. A missing path becomes empty, and a missing or
            /// non-array children value leaves no children.
            /// </summary>
            public STree(JToken json)
            {
                path = json.Value<string>("path") ?? "";
                JArray list = json["children"] as JArray;
                if (list != null)
                {
                    foreach (JToken j in list)
                    {
                        children.Add(new STree(j));
                    }
                }
            }
        }

        /// <summary>
        /// 用 ShopDetails 的应答填满物品
        /// </summary>
        public static void DefShopItem(SDItem item, JObject json)
        {
            item.id = json.Value<int>("id");
            item.Name = json.Value<string>("name") ?? "";
            // Missing numeric fields read as null and fall back to 0.
            item.type = json.Value<int?>("type") ?? 0;
            item.sort1 = json.Value<int?>("sort1") ?? 0;
            item.sort2 = json.Value<int?>("sort2") ?? 0;
            item.price = json.Value<int?>("price") ?? 0;
            item.username = json.Value<string>("username") ?? "";
            item.TypeName = json.Value<string>("type_name") ?? "";
            item.msg = json.Value<string>("msg") ?? "";
            item.suffix = json.Value<string>("suffix") ?? "";
            item.file_size = json.Value<long?>("file_size") ?? 0;
            item.preview_file = json.Value<string>("preview_file") ?? "";
            item.preview_name = json.Value<string>("preview_name") ?? "";
            item.time_upload = json.Value<int?>("time_upload") ?? 0;
            item.time_update = json.Value<int?>("time_update") ?? 0;
            item.times_browse = json.Value<int?>("times_browse") ?? 0;
            // Only a use_type of exactly 1 counts; a missing use_type or any other value gives
            // false.
            item.isCanUse = json.Value<int?>("use_type") == 1;
            // Runs after preview_file is set, so the split uses the new value; isComplete is set
            // last.
            item.loadPreviewPics();
            item.isComplete = true;
        }

        /// <summary>
        /// 在后台线程读取网络图片；冻结后可交给界面线程
        /// </summary>
        public static BitmapImage LoadWebImage(string url)
        {
            using (WebClient web = new WebClient())
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the whole stream during EndInit, so the image no longer needs the
                // stream afterwards.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(web.DownloadData(url));
                image.EndInit();
                // A frozen image can be used by threads other than the one that created it.
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// 把试听音乐下载到临时目录，返回本地文件
        /// </summary>
        public static string LoadWebMusic(string url)
        {
            string dir = Path.Combine(Path.GetTempPath(), "garneLixShop");
            Directory.CreateDirectory(dir);
            // The name is the MD5 of the address plus its extension. The same address therefore
            // maps to the same file, and a repeat request skips the download.
            string file = Path.Combine(dir, RF.MD5Encrypt(url) + "." + RP.FileExtensionName(url));
            if (!File.Exists(file))
            {
                using (WebClient web = new WebClient())
                {
                    web.DownloadFile(url, file);
                }
            }
            return file;
        }

        /// <summary>
        /// Unix 时间戳（秒）转本地时间；无法解析时为 1970-01-01
        /// </summary>
        public static DateTime StampToDateTime(string stamp)
        {
            // A failed parse leaves 0, which is the Unix epoch. For example, '86400' gives
            // 1970-01-02 00:00 UTC, shown in local time.
            long.TryParse(stamp, out long seconds);
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }
    }
}
