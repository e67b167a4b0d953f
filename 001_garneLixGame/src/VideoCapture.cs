// Stand-in for the video frame decoder behind IVal.VideoCapture: 001 holds no video library, so no video starts and
// there is no decoding to stop.
using System.Runtime.CompilerServices;

namespace garneLixGame
{
	public class VideoCapture
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
		}
	}
}
