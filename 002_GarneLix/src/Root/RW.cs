using System.Windows;
using System.Windows.Input;

namespace GarneLix.Root
{
    /// <summary>
    /// 窗口操作
    /// </summary>
    public static class RW
    {
        /// <summary>
        /// 关闭编辑器（win 为 null 时在启动阶段关闭）
        /// </summary>
        public static void CloseMainWin(Window win)
        {
            // The window is hidden at once, and Shutdown then ends the application whatever other
            // windows are open.
            if (win != null) win.Hide();
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 无边框窗口按住鼠标左键拖动
        /// </summary>
        public static void MoveTheWinDown(Window win)
        {
            // DragMove throws unless the left button is down, so this check guards the call.
            if (Mouse.LeftButton == MouseButtonState.Pressed) win.DragMove();
        }

        /// <summary>
        /// 对话框打开期间把所有者窗口调暗，关闭后恢复
        /// </summary>
        public static void DialogWinBack(Window win)
        {
            UIElement back = win.Owner == null ? null : win.Owner.Content as UIElement;
            // With no owner, or owner content that is not a UIElement, nothing is dimmed.
            if (back == null) return;
            // The opacity is captured so it is restored exactly, for example back to 1.0 after the
            // dim to 0.6.
            double opacity = back.Opacity;
            back.Opacity = 0.6;
            win.Closed += (s, e) => back.Opacity = opacity;
        }
    }
}
