/*
 * Builds and sends HTTP requests for account, shop, resource and project-publishing endpoints, and
 * wraps each JSON reply in a DJo. Endpoint methods collect fields, mostly from RV.TUser and
 * RV.NowProject, and hand them either to Send for a GET with a query string or to
 * SendPostUrlencoded for a POST with a form or JSON body. SendPostUrlencoded can sign a request
 * through MakerNonce and MakeSgin. The static URL fields, the NoceIndex counter and the RV.DEBUG
 * and RV.Is1001 flags are shared by all calls and decide which host a request goes to. The three
 * transport methods catch failures, show them in a MessageBox and return null or an error DJo, so
 * callers see codes rather than exceptions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using garneLix._selviza;
using GarneLix.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace GarneLix.Root
{
    /// <summary>
    /// All members are static, so the URL fields and NoceIndex are shared by every caller on every
    /// thread.
    /// </summary>
    public class RN
    {
        /// <summary>
        /// Put in front of relative endpoint names by GetUrl and Send when RV.Is1001 is false;
        /// Login and RegisterSteam add it directly whatever the flag says.
        /// </summary>
        public static String baseUrl = "https://api.avg-platform.example/App/System/";
        /// <summary>
        /// Full-URL prefix used by the Is1001 branches of ShopIndex, ShopDetails, DownItem and
        /// LookShop, and always by LookShop1001; it uses http where baseUrl uses https.
        /// </summary>
        public static String baseUrlRes1001 = "http://api.avg-platform.example/App/System/";

        // 1001的QQ根地址
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String Get1001BaseUrl()
        {
            // RV.DEBUG picks the test host, so every method built on Get1001BaseUrl() moves
            // between hosts together when the flag changes.
            if (RV.DEBUG)
            {
                return "https://1001api-test.example/QQ/Home/";
            }
            else
            {
                return "https://1001api.avg-platform.example/QQ/Home/";
            }
        }

        //请求参数
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String GetQQAuthparas()
        {
            // An absolute URL is passed to Send, which uses it unchanged only when RV.Is1001 is
            // true and otherwise puts baseUrl in front of it; the query becomes ?type=1.
            DJo dJO = Send(Get1001BaseUrl() + "GetUrlParams/", "type", "1");

            // Success here is code 0, while the relative endpoints further down treat code 1 as
            // success.
            if (dJO.code == 0)
            {
                return ((JToken)dJO.json).Value<String>("siteUrl");
            }

            // Any other code gives null, so callers must handle a missing site URL.
            return null;
        }

        //第4个
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindAuthData()
        {
            // Each signed call starts with openId and token; SendPostUrlencoded then adds appId,
            // nonce, timeStamp and sgin to this same dictionary.
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            // needSgin is true and no lenKey is given, so the whole dictionary is signed and sent
            // as a form body.
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetAuthData/", dic, true);
            return dJO;
        }

        //第1个
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo Newbookid()
        {
            // The size string follows orientation: 1280x720 gives 800*600 and 720x1280 gives
            // 600*800. A square project keeps 800*600, because only a strictly smaller width
            // switches it.
            String size = "800*600";
            if (RV.NowProject.gameWidth < RV.NowProject.gameHeight)
            {
                size = "600*800";
            }

            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("name", RV.NowProject.name);
            dic.Add("size", size);
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "PostProjectKey/", dic, true);
            return dJO;
        }

        //第2个
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo GetCosWKey()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            // RV.NowProject.key is read at call time, so it has to hold the project's key before
            // this and the later key-based calls run.
            dic.Add("key", RV.NowProject.key);
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetCosWKey/", dic, true);
            return dJO;
        }

        //最后一步提交参数
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo Submitbook(String md5, String log)
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("key", RV.NowProject.key);
            dic.Add("name", RV.NowProject.name);
            dic.Add("md5", md5);
            // log is added only when it is not empty. A null log throws NullReferenceException
            // here, outside SendPostUrlencoded's catch, so pass an empty string when there is no
            // log.
            if (log.Length > 0) { dic.Add("log", log); }
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "SubmitBook/", dic, true);
            return dJO;
        }

       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo SubChapter()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("key", RV.NowProject.key);

            // GetChapterMin supplies the reduced chapter list. The same list is serialized into
            // the form entry and also passed as the JSON body value.
            List<garneLix._selviza.OneDProject.OneDChapterMin> chapterJson = RV.NowSettingAVG.oneSet.GetChapterMin();
            // The serialized string must exist under chapterJson because SendPostUrlencoded
            // substitutes lenKey only for keys already in the dictionary. It swaps in the count
            // for the signature and the list object for the body.
            dic.Add("chapterJson", JsonConvert.SerializeObject(chapterJson));
            
            // With 3 chapters, the signature covers chapterJson=3 while the JSON body carries
            // chapterJson as a 3-element array; isJson true makes the body JSON.
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "PostChapter/", dic, true,"chapterJson",chapterJson,chapterJson.Count,true);
            return dJO;
        }

        //SubCommodity
 		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo SubCommodity()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("key", RV.NowProject.key);

            // signDo runs on each element before serialization, so whatever it sets is included in
            // the form entry and in the JSON body.
            List<OneDShop> chapterJson = RV.NowSettingAVG.oneSet.shops;
            for (int i = 0; i < chapterJson.Count; i++)
            {
                chapterJson[i].signDo();
            }

            dic.Add("postJson", JsonConvert.SerializeObject(chapterJson));

            // Same substitution as SubChapter, under the key postJson: the element count is signed
            // and the list itself is sent.
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "PostProducts/", dic, true, "postJson", chapterJson, chapterJson.Count, true);
            return dJO;
        }

        //getMusicTypeList
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo getMusicTypeList()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);

            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetMusicTypeList/", dic, true);
            return dJO;
        }

        //getATMDPackageMusicList
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo getATMDPackageMusicList()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            // Paging is fixed: only the first page of 20 music entries is requested.
            dic.Add("type", "music");
            dic.Add("page",  "1");
            dic.Add("size", "20");

            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "PostATMDPackageList/", dic, true);
            return dJO;
        }

        //GetAvgTags
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo getAvgTags()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);

            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetAvgTags/", dic, true);
            return dJO;
        }

        //GetAssetCosKey  获取资源上传cos的key 和 key前缀 支持图片 视频 音频 三种资源上传
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo getAvgrEscosKey(String fileName)
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            // Only file_name identifies the asset; no project key is sent with it.
            dic.Add("file_name", fileName);

            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetAssetCosKey/", dic, true);
            return dJO;
        }



        //发布作品
        //更新作品信息
 		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo setAvgBookInfo(OneDPack data)
        {
            // toOutData converts the pack first. Because no lenKey is given, the serialized JSON
            // string itself is signed and sent as the postJson form field.
            OutPackData outPackData = data.toOutData();
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("postJson", JsonConvert.SerializeObject(outPackData));

            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "PostAvgProject/", dic, true);
            return dJO;
        }

        //获取作品发布信息
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo getAvgBookInfo()
        {
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("key", RV.NowProject.key);

            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetAvgGameInfo/", dic, true);
            return dJO;
        }

        //获取作品发布进度 getBookUpdateStatus
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo getBookUpdateStatus()
        {
            // Same signed key-based call as getAvgBookInfo, sent to the upload schedule endpoint.
            Dictionary<String, String> dic = new Dictionary<string, string>();
            dic.Add("openId", RV.TUser.openId);
            dic.Add("token", RV.TUser.token);
            dic.Add("key", RV.NowProject.key);
            
            DJo dJO = SendPostUrlencoded(Get1001BaseUrl() + "GetBookUploadSchedule/", dic, true);
            return dJO;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String GetUrl(String url, params String[] map)
        {
            // map is read as key, value pairs, so the count must be even. An odd count makes map[i
            // + 1] throw IndexOutOfRangeException before the try block, and the exception reaches
            // the caller.
            String add = "";
            for (int i = 0; i < map.Length; i++)
            {
                // Only values are URL-encoded and keys are appended raw. For example, ("phone", "1
                // 2") becomes &phone=1+2.
                add +="&"+ map[i] + "=" + WebUtility.UrlEncode(map[i + 1]);
                i += 1;
            }
            // The leading & is dropped and ? is added. A pair of empty strings, as in FindNum and
            // ShopIndex, gives the query ?=.
            if (map.Length > 0)
            {
                add = add.Substring(1);
                add = "?" + add;
            }
            String u = "";

            // With RV.Is1001 the url is taken as absolute; otherwise it is a path appended to
            // baseUrl.
            if (RV.Is1001)
            {
                u = url + add;
            }
            else
            {
                u = baseUrl + url + add;
            }

            // Only the part before ? is passed to RF.Log, so query values such as tokens are left
            // out of it.
            RF.Log(u.Split('?')[0]);

			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(u);
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
            req.KeepAlive = false;
            req.Method = "GET";
            try
            {
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();

                StreamReader read = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));
                String ss = read.ReadToEnd();
                read.Close();
                resStream.Close();
                return ss;
            }
            catch (Exception e)
            {
                // Any exception from the request or the read is shown in a MessageBox with its
                // stack trace and turned into null, so callers of GetUrl must check for null.
                System.Windows.MessageBox.Show(e.Message + "\n" + e.StackTrace + "\n" + e.Source);
                return null;
            }
        }

        /// <summary>
        /// Builds the URL and sends the GET exactly as GetUrl does, but parses the reply as a JSON
        /// object and wraps it in DJo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo Send(String url, params String[] map)
        {
            String add = "";
            for (int i = 0; i < map.Length; i++)
            {
                add +="&"+ map[i] + "=" + WebUtility.UrlEncode(map[i + 1]);
                i += 1;
            }
            if (map.Length > 0)
            {
                add = add.Substring(1);
                add = "?" + add;
            }
            String u = "";

            if (RV.Is1001)
            {
                u = url + add;
            }
            else
            {
                u = baseUrl + url + add;
            }
            RF.Log(u.Split('?')[0]);

			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(u);
            req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
            req.KeepAlive = false;
            req.Method = "GET";
            try
            {
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();

                StreamReader read = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));
                String ss = read.ReadToEnd();
                read.Close();
                resStream.Close();
                // The reply must be a JSON object; an array or another token makes the cast throw,
                // and the catch below turns that into an error DJo.
                JObject JsonObject = (JObject)JsonConvert.DeserializeObject(ss);
                return new DJo(JsonObject);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message + "\n" + e.StackTrace + "\n" + e.Source);

                // On failure a DJo built from a message string is returned instead of null, so
                // callers always get a DJo back.
                return new DJo("网络错误");
            }
        }


        /// <summary>
        /// Sends dic as a POST body, either form-encoded or JSON, and can add signature fields
        /// first. lenKey, lenValue and len let one entry be signed as a count but sent as a full
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo SendPostUrlencoded(String url, Dictionary<String, String> dic, bool needSgin, String lenKey = "", Object lenValue = null, int len = 0, bool isJson = false)
        {
            String ss = "";
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                if(isJson) {
                   req.ContentType = "application/json";
                }else {
                   req.ContentType = "application/x-www-form-urlencoded";
                }
                
                
                
                // Signing changes the caller's dictionary by calling Add. A dictionary that
                // already holds appId, nonce, timeStamp or sgin, or one reused across calls,
                // throws ArgumentException, which the catch reports like a network failure.
                if (needSgin)
                {
                    dic.Add("appId","YOUR_APP_ID");
                    dic.Add("nonce",MakerNonce());
                    dic.Add("timeStamp",(RF.GetTime1001() + "")??"");

                    String sgin = "";
                    // The signature is computed with lenKey's value swapped for len, and the old
                    // value is then put back. If lenKey is empty or not in the dictionary, the
                    // dictionary is signed as it is.
                    if (lenKey.Length > 0 && dic.ContainsKey(lenKey))
                    {
                        String oldlen = dic[lenKey];
                        dic[lenKey] = (len + "") ?? "";
                        sgin = MakeSgin(dic);
                        dic[lenKey] = oldlen;
                    }
                    else
                    {
                        sgin = MakeSgin(dic);
                    }
                    
                    // sgin is added after MakeSgin has run, so the signature never covers itself.
                    dic.Add("sgin", sgin);
                }


                byte[] bs = null;

                if (isJson)
                {
                    // Copying into an object dictionary lets lenKey hold lenValue itself, so it
                    // serializes as nested JSON, an array for a list, rather than as a quoted
                    // string.
                    Dictionary<string, object> havedatadic = new Dictionary<string, object>();
                    foreach (KeyValuePair<String, String> kv in dic)
                    {
                        havedatadic[kv.Key] = kv.Value;
                    }
                    if (lenKey.Length > 0 && havedatadic.ContainsKey(lenKey))
                    {
                         havedatadic[lenKey] = lenValue;
                    }
                    String reqJson = JsonConvert.SerializeObject(havedatadic);
                    if (RV.DEBUG)
                    {
                        RF.Log("请求地址:" + url);
                        RF.Log("参数:" + reqJson);
                    }
                    bs = Encoding.UTF8.GetBytes(reqJson.ToString());
                }
                else
                {
                    // The form body keeps the dictionary's enumeration order, not the sorted order
                    // used for signing. Keys are raw and values are URL-encoded, so a token of a+b
                    // becomes token=a%2Bb.
                    StringBuilder strTemp = new StringBuilder();
                    int i = 0;
                    foreach (KeyValuePair<String, String> kv in dic)
                    {
                        if (i > 0) strTemp.Append("&");
                        strTemp.AppendFormat("{0}={1}", kv.Key, WebUtility.UrlEncode(kv.Value));
                        i++;
                    }
                    bs = Encoding.UTF8.GetBytes(strTemp.ToString());
                    if (RV.DEBUG)
                    {
                        RF.Log("请求地址:" + url);
                        RF.Log("参数:" + strTemp.ToString());
                    }
                }
               
                // ContentLength has to be set before GetRequestStream. It is the byte count of the
                // UTF-8 body, which can exceed the character count for non-ASCII text.
                req.ContentLength = bs.Length;

                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                    reqStream.Close();
                }

                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                Stream resStream = res.GetResponseStream();
                using (StreamReader read = new StreamReader(resStream, Encoding.UTF8))
                {
                    ss = read.ReadToEnd();
                }
                // Same JSON-object requirement as Send; a reply that is not an object ends in the
                // catch.
                JObject JsonObject = (JObject)JsonConvert.DeserializeObject(ss);
                return new DJo(JsonObject);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message + "\n" + e.StackTrace + "\n" + e.Source);
                return new DJo("网络错误");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakeSgin(Dictionary<String, String> dic)
        {
            // Entries are sorted by key with the default string comparer, so the signature does
            // not depend on insertion order.
            var sorted = dic.OrderBy(objDic => objDic.Key);
            int i = 0;
            StringBuilder strTemp = new StringBuilder();
            
            foreach (KeyValuePair<String, String> kv in sorted)
            {
                if (i > 0) strTemp.Append("&");
                // Values are joined raw here; encoding happens once, over the whole string, below.
                strTemp.AppendFormat("{0}={1}", kv.Key, kv.Value);
                i++;
            }
            // The signing key is appended last as key=..., after the sorted entries. A dictionary
            // field also named key, as in GetCosWKey, keeps its sorted place, so key then appears
            // twice in the source string.
            strTemp.AppendFormat("&{0}={1}", "key", "YOUR_SIGN_KEY");
            // The whole string is URL-encoded and then upper-cased, which capitalizes both the hex
            // escapes and every letter of keys and values before hashing. For example, a=b c
            // becomes a%3db+c and then A%3DB+C.
            string mysgin = HttpUtility.UrlEncode(strTemp.ToString()).ToUpper();
            if (RV.DEBUG)
            {
                RF.Log("签名源:" + strTemp.ToString());
                RF.Log("签名:" + mysgin);    
            }

            // The upper-cased string goes to RF.MD5Encrypt, and its result is what
            // SendPostUrlencoded adds as sgin.
            return RF.MD5Encrypt(mysgin);
        }

        //生成 nonce
        public static int NoceIndex = 0;
        /// <summary>
        /// The nonce is whole seconds since the Unix epoch taken in local time, then four random
        /// lowercase letters, then the incremented NoceIndex. For example, time 12345, letters qkzb
        /// and index 7 give 12345qkzb7.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string MakerNonce()
        {
            string[] chars = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };

            // A new Random is created on each call. Because NoceIndex grows by one per call,
            // nonces made within the same second still differ even if the letters repeat.
            Random z = new Random();

            DateTime Jan1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Dividing by 1000 and casting to long truncates the value to whole seconds.
            long time = (long)((DateTime.Now - Jan1970).TotalMilliseconds / 1000);
            NoceIndex++;
            return time + chars[z.Next(chars.Length)] + chars[z.Next(chars.Length)] + chars[z.Next(chars.Length)] + chars[z.Next(chars.Length)] + NoceIndex;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetCode(String phone)
        {
            // This is a relative endpoint, resolved against baseUrl unless RV.Is1001 is set.
            // Success is code 1; any other code passes dJO.msg to RF.ShowTips and returns false.
            DJo dJO = Send("SendInputCode",
                "phone", phone);
            if (dJO.code == 1)
            {
                return true;
            }
            RF.ShowTips(dJO.msg);
            return false;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo CodeActivity(String code)
        {
            // The token is taken from RV.TUser rather than from a parameter.
            DJo dJO = Send("codeActivity",
                "token", (RV.TUser.token),
                "code", code);
            return dJO;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo Login(String username, String password)
        {
            // Posts to baseUrl whatever RV.Is1001 says, with needSgin false, so no appId, nonce,
            // timeStamp or sgin is added; the fields go out as a form body.
            DJo dJO = SendPostUrlencoded(baseUrl + "Login", new Dictionary<String, String> {
                { "username", username },
                { "password", password } }, false);
            return dJO;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LoginSteam(String steamID)
        {
            // Sent as a GET query with the steamID as the only parameter.
            DJo dJO = Send("LoginSteam",
                "steamID", steamID);
            return dJO;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo RegisterSteam(String name, String pass, String email, String steamID)
        {
            // Same unsigned form post as Login, with email and steamID added.
            DJo dJO = SendPostUrlencoded(baseUrl + "Register", new Dictionary<String, String> {
                { "username", name },
                { "password", pass },
                { "email", email },
                { "steamID", steamID } }, false);
            return dJO;
        }



        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindRName(String token)
        {
            DJo dJO = Send("findRName",
                "token", (token));
            // Any code other than 1 returns null, so callers must check for null rather than
            // reading code.
            if (dJO.code == 1)
            {
                return dJO;
            }
            return null;
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetRName(String token, String name, String code, String phone, String p1, String p2, String p3)
        {

            // All seven fields go out as query parameters, and only code 1 counts as success.
            DJo dJO = Send("RegisterCheckup",
                "token", (token),
                "name", name,
                "code", code,
                "phone", phone,
                "p1", p1,
                "p2", p2,
                "p3", p3);
            if (dJO.code == 1)
            {
                return true;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool NextToken(String token)
        {
            DJo dJO = Send("NextToken",
                "token", (token));
            if (dJO.code == 1)
            {
                // The returned token is decrypted and split on _. It passes only when the first
                // part is token and the third equals RV.TUser.uid, so token_x_42 passes when uid
                // is 42. Fewer than three parts throws IndexOutOfRangeException, which nothing
                // here catches.
                String t = ((JToken)dJO.json).Value<String>("token");
                String de = RF.Decrypt(t.ToCharArray());
                String[] des = de.Split('_');
                if (des[0] == "token" && des[2] == (RV.TUser.uid + ""))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static String RegisterOrLogin(String phone, String code, String uk)
        {
            DJo dJO = Send("RegisterOrLogin",
                "phone", phone,
                "code", code,
                "uk", uk);
            if (dJO.code == 1)
            {
                // On success this returns the reply's code field as a string, separate from the
                // numeric status; on failure it shows the message and returns null.
                return ((JToken)dJO.json).Value<String>("code");
            }
            else
            {
                RF.ShowTips(dJO.msg);
                return null;
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int UpRes(String token, int type, String name, String msg, float price, int sole, int sort1, int sort2, String keyword, int copyright_ascription, String copyright_file, string disclaimer,
            String icon, String preview_file,
            String file, String suffix, int id, long file_size, string preview_name, int useType, int language)
        {
            // Numbers become strings by concatenation, so price follows the current culture's
            // float format. The useType parameter is sent under the name use_type.
            DJo dJO = Send("UpRes",
                "token", token,
                "type", (type) + "",
                "name", name,
                "msg", msg,
                "price", (price) + "",
                "sole", (sole) + "",
                "sort1", (sort1) + "",
                "sort2", (sort2) + "",
                "keyword", keyword,
                "copyright_ascription", (copyright_ascription) + "",
                "copyright_file", (copyright_file),
                "disclaimer", disclaimer,
                "icon", (icon),
                "preview_file", (preview_file),
                "file", (file),
                "suffix", (suffix),
                "id", (id) + "",
                "file_size", (file_size) + "",
                "preview_name", preview_name,
                "use_type",  (useType)  + "",
                "language",  (language)  + ""
                );

            // Both branches return dJO.code, so the result is the server status, with 1 meaning
            // success.
            if (dJO.code == 1)
            {
                return 1;
            }
            else
            {
                return dJO.code;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindSelfShop(String token)
        {
            // The DJo is returned unchecked, so the caller reads its code.
            DJo dJO = Send("FindSellShop",
                "token", (token));

            return dJO;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo ShopIndex()
        {
            DJo dJO = null;

            // Under RV.Is1001 the absolute ShopIndex URL is used. Otherwise gameType 2 picks
            // ShopIndex3 for language 2 and ShopIndex2 for anything else, and other game types
            // pick ShopIndex4 for language 2 and ShopIndex1 otherwise; gameType 1 with language 3
            // goes to ShopIndex1/.
            if (RV.Is1001)
            {
                dJO = Send(baseUrlRes1001 + "ShopIndex/",
                    "", "");
            }
            else
            {
                if (RV.NowProject.gameType == 2)
                {
                    if (RV.TInfo.language == 1)
                    {
                        dJO = Send("ShopIndex2/",
                            "", "");
                    }
                    else if (RV.TInfo.language == 2)
                    {
                        dJO = Send("ShopIndex3/",
                            "", "");
                    }
                    else
                    {
                        dJO = Send("ShopIndex2/",
                            "", "");
                    }
                }
                else
                {
                    if (RV.TInfo.language == 1)
                    {
                        dJO = Send("ShopIndex1/",
                            "", "");
                    }
                    else if (RV.TInfo.language == 2)
                    {
                        dJO = Send("ShopIndex4/",
                            "", "");
                    }
                    else
                    {
                        dJO = Send("ShopIndex1/",
                            "", "");
                    }
                }
            }
            
            return dJO;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo ShopDetails(int id)
        {
            if (RV.Is1001)
            {
                DJo dJO = Send(baseUrlRes1001 + "ShopDetails/", "id", id + "");
                // The Is1001 endpoint reports success as 0. Rewriting it to 1 lets callers test
                // code == 1 on either branch.
                if (dJO.code == 0) dJO.code = 1;
                return dJO;
            }
            else
            {
                DJo dJO = Send("ShopDetails/", "id", id + "");
                return dJO;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo BuyItem(String token, int id)
        {
            // Token and item id are sent as a GET query, and the reply is returned unchecked.
            DJo dJO = Send("BuyItem",
                "token", (token),
                "id", (id + ""));

            return dJO;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo DownItem(String token, int id)
        {
            if (RV.Is1001)
            {
                DJo dJO = Send(baseUrlRes1001 + "DowItem/", "token", (token), "id", (id + ""));
                // Same 0-to-1 rewrite as ShopDetails, so both branches share one success code.
                if (dJO.code == 0) dJO.code = 1;
                return dJO;
            }
            else
            {
                DJo dJO = Send("DowItem/", "token", (token), "id", (id + ""));
                return dJO;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindNum()
        {
            DJo dJO = Send("findNum",
                "", "");
            return dJO;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo GetMeMoney(String token, float money, String name, String bank_name, String bank_card)
        {
            // money is formatted with the current culture's float formatting when it is
            // concatenated.
            DJo dJO = Send("GetMeMoney",
                "token", (token),
                "money_get", (money + ""),
                "name", name,
                "bank_name", bank_name,
                "bank_card", bank_card);
            return dJO;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LookShop(int action, int page, int type, int sort1, int sort2, String key, int uid, int userType, int language)
        {
            if (RV.Is1001)
            {
                // The page number is sent under key and the search text under keys.
                DJo dJO = Send(baseUrlRes1001 + "LookShop/",
                        "act", (action + ""),
                        "key", (page + ""),
                        "type", (type + ""),
                        "sort1", (sort1 + ""),
                        "sort2", (sort2 + ""),
                        "keys", key,
                        "uid", (uid + ""),
                        "userType", (userType + ""),
                        "language", (language + "")
                );
                // Same 0-to-1 rewrite of the success code as the other Is1001 branches.
                if (dJO.code == 0) dJO.code = 1;
                return dJO;
            }
            else
            {
                DJo dJO = Send("LookShop/",
                        "act", (action + ""),
                        "key", (page + ""),
                        "type", (type + ""),
                        "sort1", (sort1 + ""),
                        "sort2", (sort2 + ""),
                        "keys", key,
                        "uid", (uid + ""),
                        "userType", (userType + ""),
                        "language", (language + "")

                );
                return dJO;
            }


        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LookShop1001(int action, int page, int type, int size, int sort1, int sort2, String key, int uid, int userType, int language)
        {
            // Always uses the absolute baseUrlRes1001 URL, whatever RV.Is1001 says; Send keeps it
            // unchanged only when Is1001 is true. This overload also sends size, which LookShop
            // does not.
            DJo dJO = Send(baseUrlRes1001 + "LookShop/",
                       "act", (action + ""),
                       "key", (page + ""),
                       "type", (type + ""),
                       "size", (size + ""),
                       "sort1", (sort1 + ""),
                       "sort2", (sort2 + ""),
                       "keys", key,
                       "uid", (uid + ""),
                       "userType", (userType + ""),
                       "language", (language + "")

            );
            // Rewrites success code 0 to 1 to match the other shop queries.
            if (dJO.code == 0) dJO.code = 1;
            return dJO;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo LookShop(int action, int page, String keys)
        {
            if (RV.Is1001)
            {
                // This short form sends only act, the page under key, and the search text under
                // keys.
                DJo dJO = Send(baseUrlRes1001 + "LookShop/",
                        "act", (action + ""),
                        "key", (page + ""),
                        "keys", keys

                );
                if (dJO.code == 0) dJO.code = 1;
                return dJO;
            }
            else
            {
                DJo dJO = Send("LookShop/",
                        "act", (action + ""),
                        "key", (page + ""),
                        "keys", keys

                );
                return dJO;
            }

        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DJo FindOrder(String token)
        {
            // A GET with only the token; the caller checks the returned code.
            DJo dJO = Send("FindOrder",
                "token", (token));
            return dJO;
        }
    }
}
