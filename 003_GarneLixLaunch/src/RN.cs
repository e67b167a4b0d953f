/*
 * Sends GET requests to the config server and turns each JSON reply into a DJo; the getCof methods
 * differ only in the script they call, and Window_Loaded picks one by its flags.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GarneLixLaunch
{
    public class RN
    {
        public static String baseUrl = "https://bbs.vendor.example/garnelix/";

        /// <summary>
        /// map holds alternating keys and values and must have an even, nonzero length: ("ver",
        /// "1") with "scof.php" builds baseUrl + "scof.php?ver=1". Only the values are URL-encoded.
        /// </summary>
        public static DJo Send( String url, params String[] map)
        {
            String arg = "";
            for (int i = 0; i < map.Length; i++)
            {
                arg += ("&" + map[i] + "=" + WebUtility.UrlEncode(map[i + 1]));
                i++;
            }
            arg = arg.Substring(1);
            arg = "?" + arg;
            string requestUrl = baseUrl + url + arg;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(requestUrl);
            request.Method = "GET";
            // Network and HTTP errors thrown here are not caught and reach the caller; only a
            // reply that isn't a JSON object becomes the failure DJo.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            System.IO.Stream stream = response.GetResponseStream();
            StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.GetEncoding("utf-8"));
            string responseContent = streamReader.ReadToEnd();
            streamReader.Close();
            stream.Close();
            try
            {
                return new DJo((JObject)JsonConvert.DeserializeObject(responseContent));
            }
            catch (Exception)
            {
                return new DJo();
            }
        }
        public static DJo getCofDebug()
        {
            return Send("scof_debug.php", "ver", "1");
        }
        public static DJo getCofAVG()
        {
            return Send("scof_avg.php", "ver", "1");
        }
        public static DJo getCof()
        {
            return Send("scof.php", "ver", "1");
        }
        public static DJo getCofSteam()
        {
            DJo dJo = Send("scof_steam.php", "ver", "1");
            return dJo;
        }
        /// <summary>
        /// Returns the reply's time value as text when code is 1, otherwise the server's message.
        /// </summary>
        public static String LoginForMac(string mac)
        {
            DJo data = Send("test.php", "mac", mac);
            if (data.code == 1)
            {
                //用户登录成功
                return data.json.Value<int>("time").ToString() ?? "";
            }
            else 
            {
                //用户登录失败
                return data.msg;
            }
        }
    }
}
