namespace GarneLix.Contrl
{
    /// <summary>
    /// The editing plane of an action (ARPG) project; it edits maps as the turn-based one does.
    /// </summary>
    public class iFMainPlaneARPG : iFMainPlane
    {
    }
}
