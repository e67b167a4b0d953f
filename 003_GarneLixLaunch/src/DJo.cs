/*
 * Wraps the server's JSON reply envelope; callers treat code 1 as success and read their settings
 * from the nested data object.
 */
using Newtonsoft.Json.Linq;

namespace GarneLixLaunch
{
    public class DJo
    {
        public DJo(JObject json)
        {
            code = json.Value<int>("code");
            msg = json.Value<string>("msg");
            time = json.Value<int>("time");
            this.json = json.Value<JObject>("data");
        }
        /// <summary>
        /// Failure value used when a reply can't be parsed; code -1 makes every success check fail.
        /// </summary>
        public DJo()
        {
            code = -1;
            msg = "网络异常请求失败";
            time = 0;
            json = null;
        }
        public int code;
        public string msg;
        public int time;
        public JObject json;
    }
}
