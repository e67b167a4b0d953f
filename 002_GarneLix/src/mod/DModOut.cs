/*
 * Builds and reads a mod package. Its layout is an optional "iFm6" header with the code and
 * overrideUI, then the project, the scripts, the UI, a file table, and last the raw bytes of every
 * packed file. write copies the project's scripts and UI into this object and appends each
 * referenced file's bytes through writeFile. It then writes the table and the packed bytes, and
 * returns the path of the first missing file, or null once saved. The path constructor reads the
 * same layout back and keeps the trailing bytes in pack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GarneLix;
using GarneLix.Root;
using GarneLix.Data;
using garneLix.Data;
using garneLix.SelfUI.Data;

namespace garneLix.mod
{
	public class DModOut
    {
        public int code;
        public DModProject project;
        public DFileList files;
        public DUI uis;
        public DScript script;
        public byte[] pack;
        public bool overrideUI;
        public DModOut(DModProject modProject)
        {
            code = 1;
            project = new DModProject();
            files = new DFileList();
            overrideUI = false;
            project = modProject;
            script = new DScript();
            uis = new DUI("");
        }
        public DModOut(string path)
        {
            code = 1;
            project = new DModProject();
            files = new DFileList();
            overrideUI = false;
            ReadData rd = new ReadData(path);
            string header = rd.ReadMs(4);
            if (header== "iFm6")
            {
                code = rd.ReadInt();
                overrideUI = rd.ReadBool();
            }
            else
            {
                //重置
                rd.pos -= 4;
                overrideUI = false;
            }

            project = new DModProject();
            project.load(rd,false);
            script = new DScript(rd);

            // The UI section exists only when the project's format code is at least 101; older
            // packages get an empty DUI.
            if (project.codeNow >= 101)
            {
                uis = new DUI(rd);
            }
            else
            {
                uis = new DUI("");
            }

            files = new DFileList(rd);
            // Everything left is the packed file data that the DFileList entries point into by
            // offset.
            this.pack = rd.ReadByteToEnd();
        }
        /// <summary>
        /// Offset in packBytes where the next file goes; it starts at 0 on a new instance.
        /// </summary>
        private int pos;
        private List<byte> packBytes;
        public string write(string path)
        {
            // packBytes collects the packed bytes, but pos is not reset here, so offsets keep growing if
            // write is called again on the same instance.
            overrideUI = project.overrideUI;
            packBytes = new List<byte>();
            WriteData writeData = new WriteData();
            writeData.aMString("iFm6");
            writeData.aInt(code);
            writeData.aBool(overrideUI);

            writeData.aByte(project.write(false));
            for (int i = 0; i < project.js.js.Count; i++)
            {
                // Each js entry's index picks a script from RV.NowScript.list, and the script is
                // appended to script.list.
                script.list.Add(RV.NowScript.list[project.js.js[i].index]);
            }//转移脚本
            writeData.aByte(script.write());
            // A new DUI is filled from project.uis and then written.
            uis = new DUI("");
            project.uis.addUI(uis);
            writeData.aByte(uis.write());
            //文件部分，最后有用
            for (int i = 0; i < project.fromDll.Count; i++)
            {
                string file = project.fromDll[i].getFile();
                // The saved name keeps the leading backslash, so "C:\a\b.dll" is stored as
                // "\b.dll".
                bool isSuccess = writeFile(file, file.Substring(file.LastIndexOf("\\")));
                if (!isSuccess)
                {
                    // Returning here leaves the package file at path unwritten.
                    return file;
                }
            }
            for (int i = 0; i < project.res.outFile.Count; i++)
            {
                string file = project.res.outFile[i];
                // Resource paths are stored relative to the work folder by removing RV.WorkPath +
                // "res".
                bool isSuccess = writeFile(file, file.Replace(RV.WorkPath + "res", ""));
                if (!isSuccess)
                {
                    return file;
                }
            }
            if (project.res.resFile != "")
            {
                string file = project.res.resFile;
                bool isSuccess = writeFile(file, file.Substring(file.LastIndexOf("\\")));
                if (!isSuccess)
                {
                    return file;
                }
            }
            // The table is written after every writeFile call so that it holds all entries, and
            // the packed bytes follow it.
            writeData.aByte(files.writeFileList());

            pack = packBytes.ToArray();
            writeData.aByte(pack);
            WriteData.writeFile(writeData.getByts(), path);
            return null;
        }
        /// <summary>
        /// Adds the file's bytes to packBytes and records its offset and length. For example, files of 100
        /// and 50 bytes get points 0 and 100. Returns false if the file is missing.
        /// </summary>
        private bool writeFile(string path, string savePath)
        {
            if (File.Exists(path))
            {
                ReadData rd = new ReadData(path);
                DFileList.DFile thisFile = new DFileList.DFile();
                thisFile.path = path;
                thisFile.name = savePath;
                thisFile.point = pos;
                thisFile.length = (int)rd.getLength();
                packBytes.AddRange(rd.getData());
                pos += thisFile.length;
                files.list.Add(thisFile);
                return true;
            }
            return false;
        }
    }
}
