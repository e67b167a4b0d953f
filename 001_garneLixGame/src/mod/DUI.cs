using System.Runtime.CompilerServices;

namespace garneLixGame.mod
{
	// Passes over the editor's DUI block (its mod interfaces), which the player does not use:
	// string key, Int32 n × (Int32 id, string name, 4 event lists, controls), Int32 n × (Int32 id, string name, 3 event lists, controls).
	public static class DUI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Pass(IRWFile rd)
		{
			rd.ReadString();
			for (int lists = 4; lists >= 3; lists--)
			{
				int uis = rd.ReadInt();
				for (int i = 0; i < uis; i++)
				{
					rd.ReadInt();
					rd.ReadString();
					PassEventLists(rd, lists);
					int ctrls = rd.ReadInt();
					for (int j = 0; j < ctrls; j++)
					{
						short kind = rd.ReadShort();
						if (kind == 1)
						{
							PassEventLists(rd, 4);
						}
						else if (kind == 2)
						{
							PassEventLists(rd, rd.ReadInt() * 2);
						}
						else if (kind == 3)
						{
							PassEventLists(rd, 5);
						}
					}
				}
			}
		}

		// count event lists: Int32 n × event (Int16 code, Int32 n × string, Int32 child count or -3398, children)
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void PassEventLists(IRWFile rd, int count)
		{
			for (int i = 0; i < count; i++)
			{
				PassEvents(rd, rd.ReadInt());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void PassEvents(IRWFile rd, int count)
		{
			for (int i = 0; i < count; i++)
			{
				rd.ReadShort();
				int args = rd.ReadInt();
				for (int a = 0; a < args; a++)
				{
					rd.ReadString();
				}
				int children = rd.ReadInt();
				if (children > 0)
				{
					PassEvents(rd, children);
				}
			}
		}

		// Int32 n × Int32
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PassInts(IRWFile rd)
		{
			int count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				rd.ReadInt();
			}
		}
	}
}
