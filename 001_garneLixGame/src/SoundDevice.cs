// Stand-in for the sound device: the player has no audio output here (NAudio's WaveOut and WPF's MediaPlayer need
// Windows, and Mono's SoundPlayer waits forever without a sound card), so a sound handed to it is taken and not heard.
using System.Runtime.CompilerServices;

namespace garneLixGame
{
	public class SoundDevice
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Play(byte[] sound, int volume, int rate)
		{
		}
	}
}
