using System;
using Newtonsoft.Json.Linq;

namespace GarneLix.Data
{
    /// <summary>
    /// 服务器应答：code、msg、data（json）。
    /// Callers take code 0 (or 1 for the older API) as success, so an answer without a code and a
    /// failed request both get -1.
    /// </summary>
    public class DJo
    {
        public int code;
        public string msg;
        public JObject json;

        public DJo(JObject json)
        {
            code = json["code"] == null ? -1 : json.Value<int>("code");
            msg = json.Value<string>("msg");
            this.json = json["data"] as JObject;
        }

        /// <summary>
        /// 请求失败
        /// </summary>
        public DJo(string msg)
        {
            code = -1;
            this.msg = msg;
            json = null;
        }
    }
}
