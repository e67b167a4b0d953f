/*
 * Holds a list of output file paths, one resource file path and two flags. They are written as a
 * count, each path, the resource path, then the flags, and the ReadData constructor reads them in
 * the same order.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace garneLix.mod
{
    [Serializable]
	public class DModRes
    {
        public List<string> outFile;
        public string resFile;

        public bool isSelfDir;
        public bool isAutoInput;

        public DModRes()
        {
            outFile = new List<string>();
            resFile = "";
            isSelfDir = false;
            isAutoInput = false;
        }
        /// <summary>
        /// An empty list is written as count 0 and reads back empty; DModOut.write packs resFile
        /// only when it is not "".
        /// </summary>
        public DModRes(ReadData rd)
        {
            outFile = new List<string>();
            resFile = "";
            isSelfDir = false;
            isAutoInput = false;
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                outFile.Add(rd.ReadString());
            }
            resFile = rd.ReadString();
            isSelfDir = rd.ReadBool();
            isAutoInput = rd.ReadBool();
        }
        public byte[] write()
        {
            WriteData writeData = new WriteData();
            writeData.aInt(outFile.Count);
            for (int i = 0; i < outFile.Count; i++)
            {
                writeData.aString(outFile[i]);
            }
            writeData.aString(resFile);
            writeData.aBool(isSelfDir);
            writeData.aBool(isAutoInput);
            return writeData.getByts();
        }
    }
}
