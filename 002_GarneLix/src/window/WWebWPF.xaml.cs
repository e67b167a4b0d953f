/*
 * Hosts a browser control in a window that opens the URL given to the constructor once loaded and
 * logs the URI of each later navigation. When exitUrl is non-empty, each navigating URI is
 * recorded in listArray, and any URI containing exitUrl raises onUrl so the caller can react.
 * SetIE writes a per-executable browser emulation value to the current user's registry. Closing
 * the window disposes the browser control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace GarneLix.window
{
    /// <summary>
    /// WWebWPF.xaml 的交互逻辑
    /// </summary>
    public partial class WWebWPF : Window
    {
        /// <summary>
        /// Holds the starting address from the constructor, which the load handler navigates to.
        /// </summary>
        public string nowURL = "";

        /// <summary>
        /// Raised with this window and the full URI whenever a navigating URI contains exitUrl.
        /// </summary>
        public event iFDelegate onUrl;
        /// <summary>
        /// Holds the substring matched against each navigating URI; while it is empty, nothing is
        /// recorded and onUrl never fires.
        /// </summary>
        public string exitUrl = "";
        /// <summary>
        /// Holds every URI navigated to while exitUrl was non-empty, in arrival order, duplicates
        /// included.
        /// </summary>
        public List<String> listArray = new List<string>();

        public WWebWPF(String title,string url)
        {
            InitializeComponent();
            this.Title = title;
            nowURL = url;
        }

        private void WToolsBase_Loaded(object sender, RoutedEventArgs e)
        {
            web.Navigate(nowURL);

            web.Navigating += Web_Navigating;
            web.Navigated += Web_Navigated;
        }

        private void Web_Navigated(object sender, NavigationEventArgs e)
        {
        }

        private void Web_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            //是否退出登录
            Root.RF.Log(e.Uri.ToString());
            // Recording comes before the match check, so the matching URI is already in listArray
            // when onUrl handlers run.
            if (exitUrl.Length > 0)
            {
                listArray.Add(e.Uri.ToString());
            }

            // This is a plain substring test anywhere in the URI, and the navigation is not
            // cancelled when it matches.
            if (exitUrl.Length > 0 && e.Uri.ToString().IndexOf(exitUrl) >= 0)
            {
                onUrl?.Invoke(this, e.Uri.ToString());
                return;
            }
        }

        private void web_LoadCompleted(object sender, NavigationEventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Frees the hosted browser as the window closes, so the control must not be used after
            // this.
            web.Dispose();
        }
        private void QuickLoginQQ()
        {
        }


        /// <summary>
        /// Each member maps to a browser emulation number in SetIE, and the standard and forced
        /// variants get distinct numbers.
        /// </summary>
        private enum IeVersion
        {
            强制ie10,
            标准ie10,
            强制ie9,
            标准ie9,
            强制ie8,
            标准ie8,
            标准ie7
        }
        private void SetIE(IeVersion ver)
        {

            // The registry value is named by this application name, so the setting affects only
            // this executable.
            String exeName = System.AppDomain.CurrentDomain.SetupInformation.ApplicationName;//获取软件名称

            int FormBrowserVer = 0;
            switch (ver)
            {
                case IeVersion.标准ie7:
                    FormBrowserVer = 7000;
                    break;
                case IeVersion.标准ie8:
                    FormBrowserVer = 8000;
                    break;
                case IeVersion.强制ie8:
                    FormBrowserVer = 8888;
                    break;
                case IeVersion.标准ie9:
                    FormBrowserVer = 9000;
                    break;
                case IeVersion.强制ie9:
                    FormBrowserVer = 9999;
                    break;
                case IeVersion.标准ie10:
                    FormBrowserVer = 10000;
                    break;
                case IeVersion.强制ie10:
                    FormBrowserVer = 10001;
                    break;
                default:
                    // This branch is reached only by integers cast to IeVersion outside the
                    // defined members.
                    FormBrowserVer = 8000;
                    break;
            }


            RegistryKey masterKey = Microsoft.Win32.Registry.CurrentUser; //创建或打开"HKEY_CURRENT_USER"注册表根节点

            //  创建或打开CurrentUser下的特定路径"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION""
            RegistryKey key1 = masterKey.CreateSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION");
            if (key1 != null)
            {
                key1.Close();
                key1.Dispose();
            }
            //重新打开KEY,填写相关信息
            RegistryKey subKey = masterKey.OpenSubKey("Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION", true);

            if (subKey != null)
                subKey.SetValue(exeName, FormBrowserVer, RegistryValueKind.DWord);



        }

        private void web_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private static Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        private static Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E");


        /// <summary>
        /// Declares the COM IServiceProvider interface by its fixed IID; PreserveSig makes
        /// QueryService return the HRESULT as an int rather than throw, with the result object in
        /// ppvObject.
        /// </summary>
        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
        public interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.I4)]
            [PreserveSig]
            int QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out Object ppvObject);
        }

        /// <summary>
        /// Defines the signature of onUrl, which receives the raising window and the matched URI
        /// string.
        /// </summary>
        public delegate void iFDelegate(WWebWPF win,String url);
    }
}
