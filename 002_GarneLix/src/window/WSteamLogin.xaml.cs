/*
 * Steam login: on load, the window tries RN.LoginSteam with the current Steam ID and closes with
 * success when the reply has code 1 and JSON. Otherwise it shows the message and reveals the
 * register form. OK registers a name, password and email tied to the same Steam ID. Either
 * successful reply is parsed by WLogo.ReadUser into RV.TUser.
 */
using GarneLix.Data;
using GarneLix.Root;
using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// Steam 版登录：以 Steam 账户登录（RN.LoginSteam），尚未绑定账号时注册（RN.RegisterSteam）
    /// </summary>
    public partial class WSteamLogin : WToolsBase
    {
        private string steamID;

        public WSteamLogin()
        {
            InitializeComponent();
            steamID = Steamworks.SteamUser.GetSteamID().ToString();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DJo dJo = RN.LoginSteam(steamID);
            if (dJo.code == 1 && dJo.json != null)
            {
                RV.TUser = WLogo.ReadUser(dJo.json);
                DialogResult = true;
                return;
            }
            msg.Text = dJo.msg;
            register.Visibility = Visibility.Visible;
            okBtn.IsEnabled = true;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            DJo dJo = RN.RegisterSteam(username.Text, password.Password, email.Text, steamID);
            if (dJo.code == 1 && dJo.json != null)
            {
                RV.TUser = WLogo.ReadUser(dJo.json);
                DialogResult = true;
                return;
            }
            msg.Text = dJo.msg;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
