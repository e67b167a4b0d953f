using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace garneLixGame.mod
{
	// data.mods: Int32 count, then count × Mod
	public class DMods
	{
		public List<Mod> mods;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DMods(IRWFile rd)
		{
			mods = new List<Mod>();
			int count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				mods.Add(new Mod(rd));
			}
		}

		// Mod: DModProject, DScript, then the mod's DUI (as the editor's DMods.Mod.write)
		public class Mod
		{
			public DModProject project;

			public DScript script;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Mod(IRWFile rd)
			{
				project = new DModProject(rd);
				script = new DScript(rd);
				DUI.Pass(rd);
			}
		}
	}
}
