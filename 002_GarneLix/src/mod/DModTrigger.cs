/*
 * Holds one command supplied by a mod: key, name, display template, color and argument types. It
 * is built with defaults or read from ReadData, and write() emits the same fields in the same
 * order, so the reader and the writer must change together.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace garneLix.mod
{
    //MOD 提供的事件指令
    [Serializable]
    public class DModTrigger
    {
        //指令参数
        [Serializable]
        public class DModTriggerArg
        {
            public int type;
        }

        public string key;
        public string name;
        // 显示格式，{n} 处填入第 n 个参数
        public string text;
        // 显示颜色 R,G,B
        public List<int> color;
        public List<DModTriggerArg> args;

        public DModTrigger()
        {
            key = "";
            name = "";
            text = "";
            // Defaults to three components, all 0.
            color = new List<int>() { 0, 0, 0 };
            args = new List<DModTriggerArg>();
        }
        /// <summary>
        /// 读取顺序与 write() 相同：key，name，text，颜色个数与各分量，参数个数与各参数的 type。
        /// </summary>
        public DModTrigger(ReadData rd)
        {
            key = rd.ReadString();
            name = rd.ReadString();
            text = rd.ReadString();
            color = new List<int>();
            // Each list is preceded by its count, so a color of any length round-trips, not only
            // three components.
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                color.Add(rd.ReadInt());
            }
            args = new List<DModTriggerArg>();
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                DModTriggerArg arg = new DModTriggerArg();
                arg.type = rd.ReadInt();
                args.Add(arg);
            }
        }
        /// <summary>
        /// For example, color {255,0,0} with one arg of type 2 writes key, name and text, then 3,
        /// 255, 0, 0, then 1, 2; a null list throws.
        /// </summary>
        public byte[] write()
        {
            WriteData writeData = new WriteData();
            writeData.aString(key);
            writeData.aString(name);
            writeData.aString(text);
            writeData.aInt(color.Count);
            for (int i = 0; i < color.Count; i++)
            {
                writeData.aInt(color[i]);
            }
            writeData.aInt(args.Count);
            for (int i = 0; i < args.Count; i++)
            {
                writeData.aInt(args[i].type);
            }
            return writeData.getByts();
        }
    }
}
