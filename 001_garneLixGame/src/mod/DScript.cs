using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace garneLixGame.mod
{
	// DScript: the Scripts.rvdata2 layout, Int32 count, then count × (string name, string script)
	public class DScript
	{
		public List<Item> list;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DScript(IRWFile rd)
		{
			list = new List<Item>();
			int count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				Item item = new Item();
				item.name = rd.ReadString();
				item.script = rd.ReadString();
				list.Add(item);
			}
		}

		public class Item
		{
			public string name;

			public string script;
		}
	}
}
