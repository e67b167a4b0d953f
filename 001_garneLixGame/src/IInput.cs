/*
 * Keeps static input state that the form's events write and the game reads: a 256-slot key table,
 * the mouse position and a mouse-up flag.
 */
using System.Runtime.CompilerServices;

namespace garneLixGame
{
	public class IInput
	{
		private static bool[] keys = new bool[256];

		public static bool onMouseUp = false;

		public static int mouseX = 0;

		public static int mouseY = 0;

		// keyCode: System.Windows.Forms.Keys (VK) value, e.g. 27 = Esc
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isKeyDown(int keyCode)
		{
			return keyCode >= 0 && keyCode < 256 && keys[keyCode];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void setKey(int keyCode, bool down)
		{
			// Only the low 8 bits index the table, so a code of 256 or more lands in slot code &
			// 255.
			keys[keyCode & 255] = down;
		}
	}
}
