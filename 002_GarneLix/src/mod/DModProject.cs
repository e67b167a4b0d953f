/*
 * Holds a mod project's settings, data tables, triggers, script list, resources and UI, and reads
 * and writes them as one binary block that starts with a marker and a format code. write and
 * load(ReadData) must keep the same field order. load also accepts an older "iFmpv3" marker, which
 * it treats as code 100 with no UI section. save writes a standalone file that includes the
 * trailing overrideUI flag, while DModOut embeds write(false) and reads with load(rd, false).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarneLix.Root;

namespace garneLix.mod
{
    [Serializable]
	public class DModProject
    {
        /// <summary>
        /// This static value is shared by all instances and overwritten by every successful load;
        /// the later checks in load read it, while codeNow keeps the value for this instance.
        /// </summary>
        public static int code = 101;
        public int codeNow;
        public string projectKey;
        public string savePath;
        public string name;
        public string ver;
        public int type;
        public string key;

        public List<DModDllItem> fromDll;
        public bool pPc, pWeb, pAndroid, pIOS, pWexin;
        public string msg;
        public bool isSelfWin;
        public int dllIndex;
        public string dllNameSpace;
        public List<DModData> data;
        public List<DModTrigger> triggers;
        public DModJs js;
        public DModRes res;
        public DModUI uis;

        ReadData rd;
        public DModProject()
        {
            codeNow = 101;
            projectKey = "";
            savePath = "";
            name = RF.T("项目名");
            ver = "1.0.0.0";
            type = -1;
            key = "";
            fromDll = new List<DModDllItem>();
            pPc = true;
            pWeb = false;
            pAndroid = false;
            pIOS = false;
            pWexin = false;
            msg = "";
            isSelfWin = false;
            dllIndex = -1;
            dllNameSpace = "";
            data = new List<DModData>();
            triggers = new List<DModTrigger>();
            js = new DModJs();
            res = new DModRes();
            uis = new DModUI();
            is1001 = false;
            overrideUI = false;
        }
        public string getAutoKey()
        {
            // The key is 8 random characters, then the RF.GetTime() text, then 8 more random
            // characters.
            return getCode(8) + RF.GetTime() + getCode(8);
        }
        public string getCode(int num)
        {
            Random random = new Random();
            string chars = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890%*+-_.";
            string ret = "";
            for (int i = 0; i < num; i++)
            {
                // Next excludes its upper bound, so j stays below Length - 2 and the last two
                // characters of chars are never picked.
                int j = random.Next(0, chars.Length - 2);
                ret = ret + chars.Substring(j, 1);
            }
            return ret;
        }
        /// <summary>
        /// withOverrideUI true adds the trailing overrideUI flag, used for standalone project files. Packages
        /// pass false and store that flag in their own header.
        /// </summary>
        public byte[] write(bool withOverrideUI)
        {
            WriteData writeData = new WriteData();
            writeData.aMString("iFmp5");
            // The code written comes from RV.Is1001 (102, otherwise 101), not from codeNow.
            if (RV.Is1001)
            {
                writeData.aInt(102);
            }
            else
            {
                writeData.aInt(101);
            }
            writeData.aString(projectKey);
            writeData.aString(name);
            writeData.aString(ver);
            writeData.aInt(type);
            writeData.aString(key);
            // Each list is preceded by its count so that load knows how many items to read.
            writeData.aInt(fromDll.Count);
            for (int i = 0; i < fromDll.Count; i++)
            {
                writeData.aByte(fromDll[i].write());
            }
            writeData.aBool(pPc);
            writeData.aBool(pWeb);
            writeData.aBool(pAndroid);
            writeData.aBool(pIOS);
            writeData.aBool(pWexin);
            writeData.aString(msg);
            writeData.aBool(isSelfWin);
            writeData.aInt(dllIndex);
            writeData.aString(dllNameSpace);
            writeData.aInt(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                writeData.aByte(data[i].write());
            }
            writeData.aInt(triggers.Count);
            for (int i = 0; i < triggers.Count; i++)
            {
                writeData.aByte(triggers[i].write());
            }
            writeData.aByte(js.write());
            writeData.aByte(res.write());
            writeData.aByte(uis.write());
            if (withOverrideUI)
            {
                writeData.aBool(overrideUI);
            }
            return writeData.getByts();
        }
        public void save(string path)
        {
            // A standalone project file always carries the trailing overrideUI flag.
            WriteData.writeFile(write(true), path);
        }
        /// <summary>
        /// Returns the first trigger whose key matches, or null; later triggers with the same key
        /// are never reached.
        /// </summary>
        public DModTrigger FindTrigger(string key)
        {
            for (int i = 0; i < triggers.Count; i++)
            {
                if (triggers[i].key == key)
                {
                    return triggers[i];
                }
            }
            return null;
        }
        /// <summary>
        /// load only ever sets is1001 to true, when the format code is 102 or more.
        /// </summary>
        public bool is1001;
        public bool overrideUI;
        public void load(string path)
        {
            ReadData rd = new ReadData(path);
            load(rd);
        }
        public void load(ReadData rd, bool readoverrideUI = true)
        {
            // 5 bytes are read; the 6-character marker "iFmpv3" reads its last character after them. An
            // unknown marker returns with the defaults left in place.
            string marker = rd.ReadMs(5);
            if (marker == "iFmp5")
            {
                code = rd.ReadInt();
                codeNow = code;
            }
            else if (marker == "iFmpv" && rd.ReadMs(1) == "3")
            {
                code = 100;
                codeNow = code;
            }
            else
            {
                return;
            }

            projectKey = rd.ReadString();
            name = rd.ReadString();
            ver = rd.ReadString();
            type = rd.ReadInt();
            key = rd.ReadString();
            // Lists are appended to, so loading into an instance that already holds items adds to
            // them.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                fromDll.Add(new DModDllItem(rd));
            }
            pPc = rd.ReadBool();
            pWeb = rd.ReadBool();
            pAndroid = rd.ReadBool();
            pIOS = rd.ReadBool();
            pWexin = rd.ReadBool();
            msg = rd.ReadString();
            isSelfWin = rd.ReadBool();
            dllIndex = rd.ReadInt();
            dllNameSpace = rd.ReadString();
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                data.Add(new DModData(rd));
            }
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                triggers.Add(new DModTrigger(rd));
            }
            js = new DModJs(rd);
            res = new DModRes(rd);
            // The check uses the static code just set from the marker, so an "iFmpv3" file (code
            // 100) skips the UI section.
            if (code >= 101)
            {
                uis = new DModUI(rd);
                if (readoverrideUI)
                {
                    // Any exception while reading the flag is swallowed and overrideUI stays as it
                    // was, so files that end before the flag still load.
                    try
                    {
                        overrideUI = rd.ReadBool();
                    }
                    catch
                    {

                    }
                }
            }
            else
            {
                uis = new DModUI();
            }

            if (code >= 102)
            {
                is1001 = true;
            }
        }
    }
}
