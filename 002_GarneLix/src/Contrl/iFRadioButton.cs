using System.Windows.Controls;

namespace GarneLix.Contrl
{
    /// <summary>
    /// The editor's radio buttons; callers set Content and GroupName.
    /// </summary>
    public class iFRadioButton : RadioButton
    {
    }
}
