/*
 * Reads mod data records from an IRWFile in a fixed field order, so each constructor must consume
 * exactly the fields its record holds or every later read goes out of line. DModJs reads a count
 * of DModDllItem entries and then the initJs text that SMain compiles and runs for each mod.
 * DModData may also read a table.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;

namespace garneLixGame.mod
{
	public class DModData
	{
		public string name;

		public DataTable data;

		public bool isNewLine;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModData()
		{
			name = "";
			data = null;
			isNewLine = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModData(IRWFile rd)
		{
			name = "";
			data = null;
			isNewLine = false;
			name = rd.ReadString();
			string marker = rd.ReadString();
			// Only the "dataMap" marker is followed by a table; otherwise data stays null. The
			// first row gives the column names and later rows give the cells, so 2 columns and 3
			// rows yield 2 data rows.
			if (marker == "dataMap")
			{
				data = new DataTable();
				int columnNum = rd.ReadInt();
				int rowNum = rd.ReadInt();
				for (int i = 0; i < rowNum; i++)
				{
					DataRow dataRow = data.NewRow();
					for (int j = 0; j < columnNum; j++)
					{
						string cell = rd.ReadString();
						if (i == 0)
						{
							data.Columns.Add(cell);
						}
						else
						{
							dataRow[j] = cell;
						}
					}
					if (i != 0)
					{
						data.Rows.Add(dataRow);
					}
				}
			}
			// This flag is read whether or not a table was present.
			isNewLine = rd.ReadBool();
		}
	}
	public class DModDllItem
	{
		public string file;

		public int index;

		public bool isCheck;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModDllItem()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModDllItem(IRWFile rd)
		{
			file = rd.ReadString();
			index = rd.ReadInt();
			isCheck = rd.ReadBool();
		}
	}
	public class DModJs
	{
		public List<DModDllItem> js;

		public string initJs;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModJs()
		{
			js = new List<DModDllItem>();
			initJs = "";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DModJs(IRWFile rd)
		{
			js = new List<DModDllItem>();
			initJs = "";
			int count = rd.ReadInt();
			for (int i = 0; i < count; i++)
			{
				js.Add(new DModDllItem(rd));
			}
			initJs = rd.ReadString();
		}
	}
}
