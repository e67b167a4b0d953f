/*
 * Login dialog: OK sends the typed name and password through RN.Login. When the code isn't 1 or no
 * JSON came back, it shows the reply's message and stays open; otherwise it stores the parsed user
 * in RV.TUser. ReadUser is shared with the Steam login window.
 */
using GarneLix.Data;
using GarneLix.Root;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// 登录：RN.Login 成功（code 1）后按应答写入 RV.TUser 并返回 true
    /// </summary>
    public partial class WLogo : WToolsBase
    {
        public WLogo(bool isStart)
        {
            InitializeComponent();
            // 启动时的登录，取消即退出编辑器
            if (isStart)
            {
                cancelBtn.Content = RF.T("退出");
            }
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DJo dJo = RN.Login(username.Text, password.Password);
            if (dJo.code != 1 || dJo.json == null)
            {
                msg.Text = dJo.msg;
                return;
            }
            RV.TUser = ReadUser(dJo.json);
            DialogResult = true;
        }

        /// <summary>
        /// 登录应答：uid、token、username、fb、buyTime、isActivity 与以逗号分隔的已购物品 buy
        /// </summary>
        public static DUser ReadUser(JObject json)
        {
            DUser user = new DUser();
            user.uid = json.Value<long>("uid");
            user.token = json.Value<string>("token") ?? "";
            user.username = json.Value<string>("username") ?? "";
            // Missing fields get defaults: token and username become "", fb becomes 0 and buyTime
            // becomes -1; isActivity is true only for exactly 1.
            user.fb = json.Value<int?>("fb") ?? 0;
            user.buyTime = json.Value<long?>("buyTime") ?? -1;
            user.isActivity = json.Value<int?>("isActivity") == 1;
            // A buy value of "3,,7,x" yields items 3 and 7, because empty and non-numeric parts
            // are dropped; a missing field adds nothing.
            foreach (string id in (json.Value<string>("buy") ?? "").Split(','))
            {
                if (int.TryParse(id, out int i)) user.buyItems.Add(i);
            }
            return user;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
