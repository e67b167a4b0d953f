using System;
using System.Collections.Generic;

namespace GarneLix.Data
{
    /// <summary>
    /// 登录的用户。uid -1 = 未登录。
    /// The paid state (isActivity, buyItems) comes only from the vendor's server; nothing here sets
    /// it, and a new user is a signed-out, unpaid one.
    /// </summary>
    public class DUser
    {
        public long uid;
        public string userId;
        public string openId;
        public string token;
        public string username;
        public string facePath;
        public int fb;
        public long buyTime;
        public bool isActivity;
        public List<int> buyItems;

        public DUser()
        {
            uid = -1;
            userId = "";
            openId = "";
            token = "";
            username = "";
            facePath = "";
            fb = 0;
            buyTime = -1;
            isActivity = false;
            buyItems = new List<int>();
        }
    }
}
