/*
 * Holds a list of DModDllItem entries plus an init string. They are written as a count, each
 * item's bytes, then the string, and the ReadData constructor reads them back in that same order.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace garneLix.mod
{
    [Serializable]
    public class DModJs
    {
        public List<DModDllItem> js;
        public string initJs;

        public DModJs()
        {
            js = new List<DModDllItem>();
            initJs = "";
        }
        public DModJs(GarneLix.Root.ReadData rd)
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
        public byte[] write()
        {
            GarneLix.Root.WriteData writeData = new GarneLix.Root.WriteData();
            writeData.aInt(js.Count);
            for (int i = 0; i < js.Count; i++)
            {
                // Items are written back to back in list order, as the reader takes them one by
                // one.
                writeData.aByte(js[i].write());
            }
            writeData.aString(initJs);

            return writeData.getByts();
        }
    }
}
