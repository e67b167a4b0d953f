using System.Windows.Controls;

namespace garneLix.ContrlAVG
{
    /// <summary>
    /// The strip above the story list in MainPlane; nothing is placed in it from code.
    /// </summary>
    public class EventSet : UserControl
    {
    }
}
