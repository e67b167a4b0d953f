/*
 * Turns a JSON array of music types into OneMusicType objects. Each type pages through its tracks
 * with repeated POST requests to the label filter endpoint and gathers them in its own list. Each
 * track can then request a play URL from the purchase endpoint. Both requests read the openId and
 * token of Root.RV.TUser at the time of the call.
 */
using GarneLix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace garneLix._selviza
{
    using Root = GarneLix.Root;
    public class OneMusic
    {
        /// <summary>
        /// 音乐类型
        /// </summary>
        public List<OneMusicType> list;

        public OneMusic(JArray json)
        {
            list = new List<OneMusicType>();
            for(int i = 0; i < json.Count; i++)
            {
                list.Add(new OneMusicType(json[i]));
            }
        }

        /// <summary>
        /// Returns the first type whose id equals the given string, or null.
        /// </summary>
        public OneMusicType fineType(string id) {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].id == id)
                {
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 音乐类型
        /// </summary>
        public class OneMusicType
        {
            public string id;
            public string name;



            /// <summary>
            /// offset is the position of the next page and length is the page size; both are sent
            /// with each request, and only offset changes.
            /// </summary>
            public int offset;
            public int length;

            /// <summary>
            /// 是否已经获取全部的数据
            /// </summary>
            public bool isOver;


            /// <summary>
            /// 音乐内容
            /// </summary>
            public List<OneMusicItem> list;

            public OneMusicType(JToken json)
            {
                offset = 0;
                length = 50;
                isOver = false;
                list = new List<OneMusicItem>();

                id = json.Value<string>("id");
                name = json.Value<string>("name");
            }

            /// <summary>
            /// 获取更多的音乐
            /// </summary>
            public bool getItems()
            {
                // Once the last page has been seen, no request is made.
                if (isOver) return true;

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("openId", Root.RV.TUser.openId);
                dic.Add("token", Root.RV.TUser.token);
                dic.Add("label", id);
                dic.Add("offset", offset.ToString() ?? "");
                dic.Add("length", length.ToString() ?? "");
                var reply = Root.RN.SendPostUrlencoded(Root.RN.Get1001BaseUrl() + "main/package/music/filter/label", dic, true);
                if (reply.code == 0)
                {
                    JArray datas = reply.json.Value<JArray>("packageList");
                    // A full page means more may follow, so offset advances; a short page ends
                    // paging. With length 50, replies of 50 and then 12 items leave offset at 50,
                    // isOver true and 62 items in list.
                    if (datas.Count >= length)
                    {
                        offset += length;
                    }
                    else {
                        isOver = true;
                    }
                    for (int i = 0; i < datas.Count; i++)
                    {
                        list.Add(new OneMusicItem(datas[i]));
                    }


                }


                // A non-zero code changes nothing and returns false, so the same page is requested
                // on the next call.
                return isOver;
            }

        }

        public class OneMusicItem
        {
            public string orderId;
            public int packageId;
            public string trackName;
            public string itemId;
            public string img;
            public string artistName;
            public string albumName;
            public string version;
            public string duration;
            public string authorizedArea;
            public string[] tagNames;

            public string url;
            public OneMusicItem(JToken json)
            {
                // These defaults are all replaced by the reads below; a missing string key reads
                // as null.
                orderId = "";
                packageId = 0;
                trackName = "";
                itemId = "";
                img = "";
                artistName = "";
                albumName = "";
                version = "";
                duration = "";
                authorizedArea = "";
                tagNames = null;
                url = "";
                orderId = json.Value<string>("orderId");
                packageId = json.Value<int>("packageId");
                trackName = json.Value<string>("trackName");
                itemId = json.Value<string>("itemId");
                img = json.Value<string>("img");
                artistName = json.Value<string>("artistName");
                albumName = json.Value<string>("albumName");
                version = json.Value<string>("version");
                duration = json.Value<string>("duration");
                authorizedArea = json.Value<string>("authorizedArea");
                // The token must carry a tagNames array; the text of each element becomes one
                // entry of tagNames.
                JArray tagArray = json.Value<JArray>("tagNames");

                tagNames = new string[tagArray.Count];
                for (int i = 0; i < tagArray.Count; i++)
                {
                    tagNames[i] = tagArray[i].ToString();
                }
            }

            /// <summary>
            ///获取播放的url 0试听1背景音乐
            /// </summary>
            public string getPlayUrl(int type = 0)
            {
                // type indexes this array, so 0 requests tryListen and 1 requests
                // useListenMusicFree; any other value throws IndexOutOfRangeException before a
                // request is sent.
                string[] types = new string[] { "tryListen", "useListenMusicFree" };
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("openId", Root.RV.TUser.openId);
                dic.Add("token", Root.RV.TUser.token);

                dic.Add("itemId", itemId);
                dic.Add("purchaseType", types[type]);


                var aa = Root.RN.SendPostUrlencoded(Root.RN.Get1001BaseUrl() + "main/package/music/purchase", dic, true);
                if (aa.code == 0)
                {
                    // On success the playUrl inside data is both stored in url and returned; on a
                    // non-zero code url keeps its previous value and an empty string is returned.
                    url = aa.json.Value<JObject>("data").Value<string>("playUrl");
                    return url;
                }
                return "";
            }
        }

    }
}
