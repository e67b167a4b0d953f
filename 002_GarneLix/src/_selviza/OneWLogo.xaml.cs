/*
 * Login dialog that opens a web window with parameters from RN.GetQQAuthparas and sends the URL
 * that window reports through RN.Send. On success it fills RV.TUser, refreshes the main window and
 * returns true. On failure it shows OneWLogoError instead. The close button returns false.
 */
using GarneLix.Data;
using GarneLix.Root;
using GarneLix.window;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace garneLix._selviza
{
  public partial class OneWLogo : Window
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OneWLogo()
    {
      cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.UdkBUYdztGF9S();
      InitializeComponent();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void closeButton_Click(object sender, RoutedEventArgs e) => this.DialogResult = new bool?(false);

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void qqButon_Click(object sender, RoutedEventArgs e)
    {
      string qqAuthparas = RN.GetQQAuthparas();
      // With no parameters the click does nothing and no web window opens.
      if (qqAuthparas == null)
        return;
      WWebWPF wwebWpf = new WWebWPF("", qqAuthparas);
      wwebWpf.Owner = (Window) this;
      wwebWpf.exitUrl = RN.Get1001BaseUrl() + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 98526);
      // The handler is attached before ShowDialog because ShowDialog blocks until the web window
      // closes.
      wwebWpf.onUrl += new WWebWPF.iFDelegate(this.Web_onUrl);
      wwebWpf.ShowDialog();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void wxButon_Click(object sender, RoutedEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Web_onUrl(WWebWPF win, string url)
    {
      DJo jo = RN.Send(url);
      // A code of 0 marks success; any other code is shown as jo.msg in an error dialog.
      if (jo.code == 0)
      {
        OneQQUser oneQqUser = new OneQQUser();
        string token = ((JToken) jo.json).Value<string>((object) btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 810));
        string str = ((JToken) jo.json).Value<string>((object) btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 824));
        string userId = ((JToken) jo.json).Value<string>((object) btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 840));
        oneQqUser.Get_qqUserInfo(token, win.listArray);
        RF.Log(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 856));
        // The token's value is never logged, only "***" when it is present.
        RF.Log(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 880) + (string.IsNullOrEmpty(token) ? "" : "***"));
        RF.Log(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 896) + str);
        RF.Log(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA((object) 914) + userId);
        RV.TUser = new DUser();
        RV.TUser.facePath = oneQqUser.figureurl_qq_2;
        RV.TUser.username = oneQqUser.nickname;
        RV.TUser.buyTime = -999L;
        RV.TUser.uid = 1001L;
        RV.TUser.token = token;
        RV.TUser.openId = str;
        RV.TUser.userId = userId;
        // Queued on the application dispatcher: the user is refreshed before the web window closes
        // and the result is set.
        Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
        {
          RV.MainWindow.updateUser();
          win.Close();
          this.DialogResult = new bool?(true);
        }));
      }
      else
        Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
        {
          win.Close();
          // This dialog is hidden by making it fully transparent while the error dialog is open.
          this.Opacity = 0.0;
          OneWLogoError oneWlogoError = new OneWLogoError(jo.msg);
          oneWlogoError.Owner = (Window) this;
          bool? nullable = oneWlogoError.ShowDialog();
          bool flag = false;
          // Opacity is restored only when the error dialog returns exactly false, as its close
          // button does; null or true leaves this window invisible.
          if (!(nullable.GetValueOrDefault() == flag & nullable.HasValue))
            return;
          this.Opacity = 1.0;
        }));
    }
  }
}
