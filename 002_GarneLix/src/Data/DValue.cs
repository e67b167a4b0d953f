/*
 * Describes one project variable (id, name, type and initial value as text), converts it to and
 * from bytes, and formats it for display.
 */
using System;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 项目变量（内容接受值）。type 0 数值，1 文本，2 类型值；value 是初始值的文本形式。
    /// </summary>
    [Serializable]
    public class DValue
    {
        public int id;
        public string name;
        public int type;
        public string value;

        public DValue()
        {
            id = 0;
            name = "";
            type = 0;
            // The text "0" fits the default type 0, a number.
            value = "0";
        }

        public DValue(ReadData rd)
        {
            id = rd.ReadInt();
            name = rd.ReadString();
            type = rd.ReadInt();
            value = rd.ReadString();
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aInt(id);
            // Null strings are written as empty ones, so all four fields always appear.
            wd.aString(name ?? "");
            wd.aInt(type);
            wd.aString(value ?? "");
            return wd.getByts();
        }

        /// <summary>
        /// 预览用的当前文本值
        /// </summary>
        public string getStringValue()
        {
            // Never returns null, so previews can append it directly.
            return value ?? "";
        }

        /// <summary>
        /// "id:name"; a deleted value (null from FindValue) shows as invalid.
        /// </summary>
        public static string showText(DValue v)
        {
            if (v == null)
            {
                return RF.T("变量已删失效");
            }
            // For id 3 named "hp" this gives "3:hp".
            return v.id + ":" + v.name;
        }
    }
}
