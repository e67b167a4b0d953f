/*
 * Holds a user's QQ profile and fills it by calling QQ's OAuth endpoints. An access token is cut
 * from a callback URL fragment, exchanged at graph.qq.com for an openid, and both are then sent to
 * get_user_info, whose JSON sets the nickname and avatar properties. The token and openid helpers
 * are protected and reached from Get_qqUserInfo or a subclass, so the order is token, then openid,
 * then profile. Return code, message, gender and location properties are plain holders that no
 * method here assigns.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace garneLix._selviza
{
    public class OneQQUser
    {
        /// <summary>
        /// Hiding every backing field from debugger variable windows leaves only the public
        /// properties visible when inspecting an instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _ret;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _msg;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _isLost;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _nickname;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _gender;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _province;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _city;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _year;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _figureurl;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _figureurl2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _figureurlQq2;

        /// <summary>
        /// 返回码
        /// </summary>
        public int ret
        {
            get => _ret;
            set => _ret = value;
        }
        /// <summary>
        /// 接收申请登录后，返回对应的说明（接口调用请求不作为错误处理，说明：以下错误信息仅作为用户提示使用）
        ///  1002 : 获取token失败
        ///  1004：授权登录被拒绝
        ///  1006: 信的用户昵称格式错
        ///  1008: 信的用户头像格式错
        ///  1012：取帐号信息失败
        /// </summary>
        public string msg
        {
            get => _msg;
            set => _msg = value;
        }
        /// <summary>
        /// 帐号是否可用，1为不可用，0为可用，正常情况下请使用OpenID和AccessToken与QQ服务进行调用，
        ///  不要依赖此值检查帐号的状态，防止特殊情况下QQ帐号状态更改后不能及时获取反馈
        /// </summary>
        public string is_lost
        {
            get => _isLost;
            set => _isLost = value;
        }
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string nickname
        {
            get => _nickname;
            set => _nickname = value;
        }
        /// <summary>
        /// 用户性别，men或者women
        /// </summary>
        public string gender
        {
            get => _gender;
            set => _gender = value;
        }
        /// <summary>
        /// 用户所在省份
        /// </summary>
        public string province
        {
            get => _province;
            set => _province = value;
        }
        /// <summary>
        /// 用户所在城市
        /// </summary>
        public string city
        {
            get => _city;
            set => _city = value;
        }
        /// <summary>
        /// 用户年份
        /// </summary>
        public string year
        {
            get => _year;
            set => _year = value;
        }
        /// <summary>
        /// 用户头像40*40
        /// </summary>
        public string figureurl
        {
            get => _figureurl;
            set => _figureurl = value;
        }
        /// <summary>
        /// 用户头像50*50
        /// </summary>
        public string figureurl_2
        {
            get => _figureurl2;
            set => _figureurl2 = value;
        }
        /// <summary>
        /// 用户在QQ空间的头像（100×100 像素）
        /// </summary>
        public string figureurl_qq_2
        {
            get => _figureurlQq2;
            set => _figureurlQq2 = value;
        }

        /// <summary>
        /// 抽取url上的token信息
        /// </summary>
        /// <param name="listArray"></param>
        /// <returns></returns>
        protected string Get_AccessToken(List<string> listArray)
        {
            string urlmessage = "";
            // Only the first entry containing "#access_token=" is used, and later matches are
            // ignored.
            foreach (string str in listArray)
            {
                if (str.Contains("#access_token="))
                {
                    urlmessage = str;
                    break;
                }
            }
            // No matching entry yields null, unlike the empty string returned below when the token
            // cannot be delimited.
            if (string.IsNullOrEmpty(urlmessage))
                return null;

            string accessToken = "";
            // The token runs from the first '=' in the whole string to the last '&'; for
            // "cb#access_token=ABC&expires_in=5", '=' is at 15 and '&' at 19, giving length 3 and
            // "ABC".
            int tokenStart = urlmessage.IndexOf("=");
            int accessEnd = urlmessage.LastIndexOf('&');
            // Without an '&' after the '=', LastIndexOf returns -1 or an earlier index, the check
            // fails and an empty string is returned.
            if (tokenStart < accessEnd)
            {
                int tokenLength = accessEnd - tokenStart - 1;
                accessToken = urlmessage.Substring(tokenStart + 1, tokenLength);
            }
            return accessToken;
        }
        /// <summary>
        /// 处理获取到的token_openid信息
        /// </summary>
        /// <returns></returns>
        protected string Get_OpenID(string Access_token)
        {
            string text = GarneLix.Root.RN.GetUrl("https://graph.qq.com/oauth2.0/me?access_token=" + Access_token);
            if (text == null)
                return null;

            // The slice starts at the word openid itself, not at any brace before it, and ends at
            // the first '}' in the response.
            int start = text.IndexOf("openid");
            if (start < 0)
                return null;
            int end = text.IndexOf("}");
            int length = 0;
            // If '}' is missing or comes before "openid", length stays 0 and only one character is
            // taken, which the JSON parse below rejects.
            if (start < end)
            {
                length = end - start;
            }
            string openid = text.Substring(start, length + 1);
            // Any parse failure or missing key is swallowed and reported as null, the same as a
            // failed request.
            try
            {
                JObject jObject = (JObject)JsonConvert.DeserializeObject(openid);
                string qq_openid = jObject.Value<string>("openid");
                return qq_openid;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 获取QQ的个性资料
        /// </summary>
        /// <param name="token">获取到的token</param>
        public void Get_qqUserInfo(string token, List<string> listArray)
        {
            string access_Token = token;
            //验证是否有效Token信息
            string openid = "";
            // A null or empty token skips the lookup and leaves openid as an empty string, so it
            // passes the null check below.
            if (access_Token != null && access_Token.Length > 0)
            {
                openid = Get_OpenID(access_Token);
            }
            // Returning here leaves every property untouched, so callers cannot tell a failed
            // lookup from a profile that was never loaded.
            if (openid == null)
                return;

            //获取QQ个性信息
            string userInformationString = GarneLix.Root.RN.GetUrl("https://graph.qq.com/user/get_user_info?access_token=" + access_Token + "&oauth_consumer_key=YOUR_QQ_APP_ID&openid=" + openid);
            if (userInformationString != null)
            {
                //显示QQ个性信息
                JObject jObject = (JObject)JsonConvert.DeserializeObject(userInformationString);
                // Missing keys come back as null from Value<string>, overwriting any earlier
                // value.
                nickname = jObject.Value<string>("nickname");
                figureurl = jObject.Value<string>("figureurl");
                figureurl_2 = jObject.Value<string>("figureurl_2");
                figureurl_qq_2 = jObject.Value<string>("figureurl_qq_2");
            }
        }

    }
}
