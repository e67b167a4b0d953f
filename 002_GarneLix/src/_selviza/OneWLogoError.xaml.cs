/*
 * Modal error window that shows its constructor's message in errorMessage. Its close button
 * returns false, which OneWLogo checks before showing itself again.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace garneLix._selviza
{
  public partial class OneWLogoError : Window
  {
    private string eroMsg;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public OneWLogoError(string msg)
    {
      cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.UdkBUYdztGF9S();
      InitializeComponent();
      this.eroMsg = msg;
      this.errorMessage.Text = msg;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void closeButton_Click(object sender, RoutedEventArgs e) => this.DialogResult = new bool?(false);
  }
}
