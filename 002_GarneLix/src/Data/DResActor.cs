/*
 * Holds one actor resource's short id and name, and converts them to and from bytes in that same
 * order.
 */
using GarneLix.Root;
using System;

namespace GarneLix.Data
{
    //角色资源
    [Serializable()]
    public class DResActor
    {
        /// <summary>
        /// Matched by DRes.FindResActor.
        /// </summary>
        public short id;
        public string name;
        /// <summary>
        /// 读取顺序与 write() 相同：id，name。
        /// </summary>
        public DResActor(ReadData rd)
        {
            id = rd.ReadShort();
            name = rd.ReadString();
        }
        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aShort(id);
            wd.aString(name);
            return wd.getByts();
        }
    }
}
