using System.Windows;

namespace GarneLix.window
{
    /// <summary>
    /// 工具窗口基类：编辑器的对话框都从这里派生
    /// </summary>
    public class WToolsBase : Window
    {
    }
}
