/*
 * Holds a named table of strings plus a new-line flag, and converts it to and from the GarneLix
 * binary stream. The ReadData constructor and write() must mirror each other. The name comes
 * first, then a "dataMap" or "notMap" marker string. For a table, a column count follows, then a
 * row count that includes one header row of column names, then the cells row by row. The bool
 * comes last. ToString shortens long names for display according to their byte width.
 */
using System;
using System.Linq;
using System.Text;
using GarneLix;
using GarneLix.Root;

namespace garneLix.mod
{
    /// <summary>
    /// A null data field is written with the "notMap" marker and comes back as null.
    /// </summary>
    [Serializable]
	public class DModData
    {
        public string name;
        public System.Data.DataTable data;
        public bool isNewLine;

        public DModData()
        {
            name = "";
            data = null;
            isNewLine = false;
        }
        public DModData(ReadData rd)
        {
            name = "";
            data = null;
            isNewLine = false;
            name = rd.ReadString();
            // The marker string is consumed either way, and any value other than "dataMap" leaves
            // data null.
            if (rd.ReadString() == "dataMap")
            {
                data = new System.Data.DataTable();
                int columnNum = rd.ReadInt();//有几列
                // rowNum counts the header row, so a stored table with 3 data rows has rowNum 4.
                int rowNum = rd.ReadInt();//有几行
                for (int r = 0; r < rowNum; r++)
                {
                    // A row object is also made on the header pass but is added only when r is not
                    // 0. Later rows are made after row 0 has created every column.
                    System.Data.DataRow dr = data.NewRow();//添加一行数据
                    for (int c = 0; c < columnNum; c++)
                    {
                        string readStr = rd.ReadString();
                        System.Console.WriteLine(readStr);
                        if (r == 0)
                        {
                            //首行作为列名
                            data.Columns.Add(readStr);
                        }
                        else
                        {
                            // Cells are set by column index, which relies on row 0 having added
                            // exactly columnNum columns.
                            dr[c] = readStr;
                        }
                    }
                    if (r != 0)
                    {
                        data.Rows.Add(dr);
                    }
                }
            }
            isNewLine = rd.ReadBool();
        }
        public byte[] write()
        {
            WriteData writeData = new WriteData();
            writeData.aString(name);
            if (data == null)
            {
                writeData.aString("notMap");
            }
            else
            {
                writeData.aString("dataMap");
                writeData.aInt(data.Columns.Count);
                // The extra one is the header row, written before the cells, which matches rowNum
                // on read.
                writeData.aInt(data.Rows.Count + 1);
                for (int c = 0; c < data.Columns.Count; c++)
                {
                    writeData.aString(data.Columns[c].ToString());
                }
                for (int r = 0; r < data.Rows.Count; r++)
                {
                    for (int c = 0; c < data.Columns.Count; c++)
                    {
                        writeData.aString(data.Rows[r][c].ToString());
                    }
                }
            }
            writeData.aBool(isNewLine);

            return writeData.getByts();
        }
        public override string ToString()
        {
            string ret = "";
            // Names over 19 bytes in Encoding.Default are cut to about 18 bytes' worth of
            // characters plus an ellipsis. An empty name gives a 0/0 ratio but never reaches
            // Substring, because its byte count is not over 19.
            int byteCount = Encoding.Default.GetByteCount(name);
            int len = name.Length;
            // charsPerByte is characters per byte. A 10-character name taking 20 bytes gives 0.5, so 18 *
            // 0.5 keeps 9 characters.
            float charsPerByte = len * 1.0f / byteCount * 1.0f;
            if (Encoding.Default.GetByteCount(name) > 19)
            {
                ret = name.Substring(0, (int)(18 * charsPerByte)) + "…";
            }
            else
            {
                ret = name;
            }
            return ret;
        }
    }
}
