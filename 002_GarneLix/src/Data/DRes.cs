/*
 * Stores the project's library of actors, ARPG actors, animations and blocks as four
 * count-prefixed tables, in that order. Animations are of two kinds, so each record carries a
 * short tag. The reader uses the tag to choose DResAnimFrame or DResAnimParticle, and write emits
 * the tag that matches the runtime type. The reading constructor accepts any path, while write
 * always saves to GameSystem_RES.pdat under RV.WorkPath. The Find methods look entries up by their
 * short id.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.IO;

namespace GarneLix.Data
{
    //RPG/ARPG 资源库
    [Serializable()]
    public class DRes
    {
        public List<DResActor> actors;
        public List<DResActorARPG> actorsARPG;
        public List<DResAnimBase> anims;
        public List<DResBaseBlock> blocks;

        public DRes()
        {
            actors = new List<DResActor>();
            actorsARPG = new List<DResActorARPG>();
            anims = new List<DResAnimBase>();
            blocks = new List<DResBaseBlock>();
        }
        /// <summary>
        /// 文件不存在时各表为空。布局：角色、ARPG角色、动画、图块四个表，每表先写个数；
        /// 动画与 DSetAVG 相同，每个前面一个 short 类型标记（-3310 帧动画，-2801 粒子）。
        /// </summary>
        public DRes(string file) : this()
        {
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                int count = rd.ReadInt();
                for (int i = 0; i < count; i++) actors.Add(new DResActor(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) actorsARPG.Add(new DResActorARPG(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++)
                {
                    // A tag other than the two known values adds no entry.
                    short type = rd.ReadShort();
                    if (type == -3310)
                    {
                        anims.Add(new DResAnimFrame(rd));
                    }
                    else if (type == -2801)
                    {
                        anims.Add(new DResAnimParticle(rd));
                    }
                }
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) blocks.Add(new DResBaseBlock(rd));
            }
        }

        // 保存到工程目录的 GameSystem_RES.pdat（新建工程时读取的同一文件）
        public void write()
        {
            WriteData wd = new WriteData();
            wd.aInt(actors.Count);
            for (int i = 0; i < actors.Count; i++) wd.aByte(actors[i].write());
            wd.aInt(actorsARPG.Count);
            for (int i = 0; i < actorsARPG.Count; i++) wd.aByte(actorsARPG[i].write());
            wd.aInt(anims.Count);
            for (int i = 0; i < anims.Count; i++)
            {
                // The tag goes first so that the reader knows which constructor should parse the
                // bytes that follow.
                if (anims[i] is DResAnimFrame)
                {
                    wd.aShort(-3310);
                    wd.aByte((anims[i] as DResAnimFrame).write());
                }
                else if (anims[i] is DResAnimParticle)
                {
                    wd.aShort(-2801);
                    wd.aByte((anims[i] as DResAnimParticle).write());
                }
            }
            wd.aInt(blocks.Count);
            for (int i = 0; i < blocks.Count; i++) wd.aByte(blocks[i].write());
            // Each call overwrites the whole file.
            WriteData.writeFile(wd.getByts(), RV.WorkPath + "GameSystem_RES.pdat");
        }

        // 以下按 id 查找，找不到返回 null
        public DResActor FindResActor(short id)
        {
            // List.Find returns the first entry with a matching id, or default, which is null for
            // these classes.
            return actors.Find(a => a.id == id);
        }
        public DResActorARPG FindResActorARPG(short id)
        {
            return actorsARPG.Find(a => a.id == id);
        }
        public DResAnimBase FindResAnim(short id)
        {
            return anims.Find(a => a.id == id);
        }
        public DResBaseBlock FindResBlock(short id)
        {
            return blocks.Find(a => a.id == id);
        }
    }
}
