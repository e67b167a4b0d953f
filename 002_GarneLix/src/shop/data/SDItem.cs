/*
 * Shop item record. The JSON constructor fills the summary fields from the list reply, and
 * SWIndex.DefShopItem fills the rest when details arrive. loadPreviewPics splits preview_file into
 * picture and music addresses.
 */
using GarneLix.Root;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace garneLix.shop.data
{
    /// <summary>
    /// 集市物品：列表给出概要（new SDItem(json)），详情由 SWIndex.DefShopItem 填满（isComplete）。
    /// preview_file / preview_name 是以 '|' 分隔的预览地址与名字。
    /// </summary>
    public class SDItem
    {
        /// <summary>
        /// Key of the item in RV.ShopItems.
        /// </summary>
        public int id;
        /// <summary>
        /// 属性：集市列表按名字显示（DisplayMemberPath 只绑定属性）
        /// </summary>
        public string Name { get; set; } = "";
        /// <summary>
        /// type, sort1 and sort2 are compared with the category tree positions when the shop lists
        /// items by category.
        /// </summary>
        public int type;
        public int sort1;
        public int sort2;
        public int price;
        public string username = "";
        public string TypeName = "";
        public string msg = "";
        public string suffix = "";
        public long file_size;
        public string preview_file = "";
        public string preview_name = "";
        public int time_upload;
        public int time_update;
        public int times_browse;
        /// <summary>
        /// 作者开放了文件分享（use_type 1），下载后可直接入库
        /// </summary>
        public bool isCanUse;
        /// <summary>
        /// 详情已取回
        /// </summary>
        public bool isComplete;
        /// <summary>
        /// 预览中的图片与音乐地址
        /// </summary>
        public List<string> previewPics = new List<string>();
        public List<string> previewMusic = new List<string>();

        public SDItem()
        {
        }

        /// <summary>
        /// Missing fields become 0 or empty. The detail fields keep their defaults until
        /// DefShopItem runs.
        /// </summary>
        public SDItem(JObject json)
        {
            id = json.Value<int>("id");
            Name = json.Value<string>("name") ?? "";
            type = json.Value<int?>("type") ?? 0;
            sort1 = json.Value<int?>("sort1") ?? 0;
            sort2 = json.Value<int?>("sort2") ?? 0;
            price = json.Value<int?>("price") ?? 0;
            username = json.Value<string>("username") ?? "";
        }

        /// <summary>
        /// 按扩展名把预览分成图片与音乐
        /// </summary>
        public void loadPreviewPics()
        {
            previewPics.Clear();
            previewMusic.Clear();
            // For example, 'a.png|b.mp3|' gives pictures [a.png] and music [b.mp3]. The length
            // check drops the empty entry after the last '|'.
            foreach (string url in preview_file.Split('|'))
            {
                string ext = RP.FileExtensionName(url);
                if (ext == "mp3" || ext == "wav")
                {
                    previewMusic.Add(url);
                }
                else if (url.Length > 0)
                {
                    previewPics.Add(url);
                }
            }
        }

        /// <summary>
        /// Only the picture list is cleared. The music addresses stay until loadPreviewPics runs
        /// again.
        /// </summary>
        public void disposePrePic()
        {
            previewPics.Clear();
        }
    }
}
