// Stand-in for NAudio.WinForms' WaveOut (the NAudio.WinForms package is not served here).
// It plays through NAudio.WinMM's WaveOutEvent, which has the same Init/Play/Stop/Dispose.
namespace NAudio.Wave
{
    public class WaveOut : WaveOutEvent
    {
    }
}
