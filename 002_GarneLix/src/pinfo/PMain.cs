/*
 * Editor state for one project. Load reads it and Save writes it as a fixed sequence of values
 * with no field names, so both methods have to list the fields in the same order. The file path
 * comes from RV.WorkPath at the time of each call. Only the number of entries in blocks is kept,
 * because the entries carry no data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarneLix.Root;

namespace garneLix.pinfo
{
    /// <summary>
    /// 项目的编辑信息，保存在 WorkPath 下的 PInfo.pdat。
    /// 布局：Int32 区块提示数，左、中、右半身 (Int32 dx, dy)，bool isUpdateScript，
    /// Int32 LAST_MAP_ID、LAST_PEN、LAST_SIZE，安卓打包的六个字符串。
    /// </summary>
    [Serializable]
    public class PMain
    {
        public List<PClassify> blocks;
        public PHalf leftHalf;
        public PHalf centerHalf;
        public PHalf rightHalf;
        /// <summary>
        /// 打开项目时用模板更新脚本
        /// </summary>
        public bool isUpdateScript;
        public int LAST_MAP_ID;
        public int LAST_PEN;
        public int LAST_SIZE;
        public PPack pack;

        public PMain()
        {
            blocks = new List<PClassify>();
            leftHalf = new PHalf();
            centerHalf = new PHalf();
            rightHalf = new PHalf();
            isUpdateScript = false;
            LAST_MAP_ID = 0;
            LAST_PEN = 0;
            LAST_SIZE = 0;
            pack = new PPack();
        }

        /// <summary>
        /// The path is recomputed on each call, so changing RV.WorkPath changes where Load and Save
        /// go.
        /// </summary>
        private static string FileName()
        {
            return RV.WorkPath + "PInfo.pdat";
        }

        /// <summary>
        /// A project without the file gets the defaults.
        /// </summary>
        public static PMain Load()
        {
            PMain p = new PMain();
            // Without the file, every field keeps the constructor's value, including PPack's
            // defaults.
            if (!File.Exists(FileName()))
            {
                return p;
            }
            ReadData rd = new ReadData(FileName());
            // Recreates as many empty PClassify entries as were counted, since only the count is
            // stored.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                p.blocks.Add(new PClassify());
            }
            // The order is left, center, right, with dx before dy in each, matching Save.
            PHalf[] halfs = { p.leftHalf, p.centerHalf, p.rightHalf };
            for (int i = 0; i < halfs.Length; i++)
            {
                halfs[i].dx = rd.ReadInt();
                halfs[i].dy = rd.ReadInt();
            }
            p.isUpdateScript = rd.ReadBool();
            p.LAST_MAP_ID = rd.ReadInt();
            p.LAST_PEN = rd.ReadInt();
            p.LAST_SIZE = rd.ReadInt();
            // The six strings follow in this fixed order, which Save writes in the same sequence.
            p.pack.AndroidIcon = rd.ReadString();
            p.pack.AndroidPackKey = rd.ReadString();
            p.pack.AndroidPackName = rd.ReadString();
            p.pack.AndroidPackVer = rd.ReadString();
            p.pack.AndroidPackVerCode = rd.ReadString();
            p.pack.pathAndroid = rd.ReadString();
            return p;
        }

        public void Save()
        {
            WriteData wd = new WriteData();
            wd.aInt(blocks.Count);
            PHalf[] halfs = { leftHalf, centerHalf, rightHalf };
            for (int i = 0; i < halfs.Length; i++)
            {
                wd.aInt(halfs[i].dx);
                wd.aInt(halfs[i].dy);
            }
            wd.aBool(isUpdateScript);
            wd.aInt(LAST_MAP_ID);
            wd.aInt(LAST_PEN);
            wd.aInt(LAST_SIZE);
            // Null strings are written as empty strings, so the file always holds six string
            // entries here.
            wd.aString(pack.AndroidIcon ?? "");
            wd.aString(pack.AndroidPackKey ?? "");
            wd.aString(pack.AndroidPackName ?? "");
            wd.aString(pack.AndroidPackVer ?? "");
            wd.aString(pack.AndroidPackVerCode ?? "");
            wd.aString(pack.pathAndroid ?? "");
            WriteData.writeFile(wd.getByts(), FileName());
        }
    }
}
