using System.Runtime.CompilerServices;

namespace garneLixGame.mod
{
	// DModProject: string name, then DModJs (Int32 count × DModDllItem, string initJs)
	public class DModProject
	{
		public string name;

		public DModJs js;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModProject(IRWFile rd)
		{
			name = rd.ReadString();
			js = new DModJs(rd);
		}
	}
}
