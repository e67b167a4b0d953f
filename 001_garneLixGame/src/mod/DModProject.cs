/*
 * Reads one project record from the shared reader in a fixed field order, so the reader ends on
 * whatever record follows.
 */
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
			// Five leading bytes are read as text and dropped.
			rd.ReadMs(5);
			// This number decides the optional tail: a value of 101 or more means a DUI block
			// follows.
			int code = rd.ReadInt();
			rd.ReadString();
			name = rd.ReadString();
			rd.ReadString();
			rd.ReadInt();
			rd.ReadString();
			int count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				// These objects are built only to advance the reader and are not kept.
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
			count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				new DModData(rd);
			}
			count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				rd.ReadString();
				rd.ReadString();
				rd.ReadString();
				DUI.PassInts(rd);
				DUI.PassInts(rd);
			}
			js = new DModJs(rd);
			count = rd.ReadInt();
			for (int i = 0; i < count; i++)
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
