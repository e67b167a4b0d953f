/*
 * Stores a named folder tree and serialises it recursively. Each node writes its name, its child
 * count and then each child's full subtree, and the reader rebuilds the tree in the same
 * depth-first order.
 */
using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 目录树的一个节点。布局：名字，Int32 子节点数 + 子节点。
    /// </summary>
    [Serializable]
    public class DTreeBase
    {
        public string name;
        public List<DTreeBase> children;

        public DTreeBase(string name)
        {
            this.name = name;
            children = new List<DTreeBase>();
        }

        public DTreeBase(ReadData rd)
        {
            name = rd.ReadString();
            children = new List<DTreeBase>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                // Each child reads its entire subtree before the next sibling starts.
                children.Add(new DTreeBase(rd));
            }
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            wd.aString(name ?? "");
            wd.aInt(children.Count);
            for (int i = 0; i < children.Count; i++)
            {
                wd.aByte(children[i].write());
            }
            return wd.getByts();
        }
    }
}
