/*
 * Hosts the browser control web. The constructor's address is opened once the window has loaded,
 * each completed load is passed on through onGetCookie, and the control is disposed as the window
 * closes.
 */
using System;
using System.Windows;
using System.Windows.Navigation;

namespace GarneLix.window
{
    /// <summary>
    /// 网页窗口：每打开一页，把该页的 Cookie 与地址交给 onGetCookie（登录门户读取用户信息）
    /// </summary>
    public partial class WWeb : WToolsBase
    {
        public string nowURL = "";

        public event iFCookie onGetCookie;

        public WWeb(string title, string url)
        {
            InitializeComponent();
            Title = title;
            nowURL = url;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            web.Navigate(nowURL);
        }

        private void web_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Loads without an address are not reported.
            if (e.Uri == null) return;
            string cookie = "";
            try
            {
                // Application.GetCookie throws when the address has no cookie; the handlers then
                // receive an empty string.
                cookie = Application.GetCookie(e.Uri);
            }
            catch (Exception)
            {
                // 该页没有 Cookie
            }
            onGetCookie?.Invoke(this, cookie, e.Uri.ToString());
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            web.Dispose();
        }

        public delegate void iFCookie(WWeb win, string cookie, string url);
    }
}
