using System.Runtime.CompilerServices;

namespace garneLixGame.mod
{
	// DModProject: the editor's DModProject.write(false) block. The player keeps name and js and passes over the rest.
	public class DModProject
	{
		public string name;

		public DModJs js;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModProject(IRWFile rd)
		{
			rd.ReadMs(5);
			int code = rd.ReadInt();
			rd.ReadString();
			name = rd.ReadString();
			rd.ReadString();
			rd.ReadInt();
			rd.ReadString();
			int num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				new DModDllItem(rd);
			}
			for (int i = 0; i < 5; i++)
			{
				rd.ReadBool();
			}
			rd.ReadString();
			rd.ReadBool();
			rd.ReadInt();
			rd.ReadString();
			num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				new DModData(rd);
			}
			num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				rd.ReadString();
				rd.ReadString();
				rd.ReadString();
				DUI.PassInts(rd);
				DUI.PassInts(rd);
			}
			js = new DModJs(rd);
			num = rd.ReadInt();
			for (int i = 0; i < num; i++)
			{
				rd.ReadString();
			}
			rd.ReadString();
			rd.ReadBool();
			rd.ReadBool();
			if (code >= 101)
			{
				DUI.Pass(rd);
			}
		}
	}
}
