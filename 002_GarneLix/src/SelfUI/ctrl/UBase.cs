using System.Windows.Input;

namespace garneLix.SelfUI.ctrl
{
    /// <summary>
    /// Base of the preview sprites: the mouse-down event of the drawn element.
    /// </summary>
    public class UBase
    {
        public delegate void iFDelegate(UBase uCtrl, MouseButtonEventArgs e);

        public event iFDelegate onDown;

        protected void callDown(MouseButtonEventArgs e)
        {
            if (onDown != null)
                onDown(this, e);
        }
    }
}
