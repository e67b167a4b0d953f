/*
 * Loads and saves the RPG/ARPG database settings: actors, items, weapons, armour, skills, states,
 * enemies, bullets and event groups, each in its own list. The file constructor reads a version
 * int and then each table as a count followed by that many records. Each record type consumes its
 * own fields from the shared ReadData, and save writes the same sequence through WriteData. The
 * version lives in a static field, so it is shared by every instance and is changed both by
 * reading a file and by To17. The Find methods look records up by id in the loaded lists.
 */
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.IO;

namespace GarneLix.Data
{
    //RPG/ARPG 数据库设定
    [Serializable()]
    public class DSet
    {
        //事件
        [Serializable()]
        public class DSetEvent
        {
            public int id;
            public string name;
            public List<DEvent> events;
            public DSetEvent(int id, string name)
            {
                this.id = id;
                this.name = name;
                events = new List<DEvent>();
            }
            /// <summary>
            /// 读取顺序与 write() 相同：id，name，事件数，然后逐个事件（DEvent.read）。
            /// </summary>
            public DSetEvent(ReadData rd)
            {
                // Each DEvent consumes its own bytes through read, so DEvent.save and DEvent.read
                // must keep the same layout, or every later event and table shifts.
                id = rd.ReadInt();
                name = rd.ReadString();
                events = new List<DEvent>();
                int count = rd.ReadInt();
                for (int i = 0; i < count; i++)
                {
                    DEvent e = new DEvent();
                    e.read(rd);
                    events.Add(e);
                }
            }
            public byte[] write()
            {
                WriteData wd = new WriteData();
                wd.aInt(id);
                wd.aString(name);
                wd.aInt(events.Count);
                for (int i = 0; i < events.Count; i++)
                {
                    wd.aByte(events[i].save());
                }
                return wd.getByts();
            }
        }

        /// <summary>
        /// 设定文件的格式版本：读取文件时取文件里的值，write 时原样写回（17 以上为自定义 UI 版）。
        /// </summary>
        public static int code = 18;
        public List<DSActor> actors;
        public List<DSetItem> items;
        public List<DSetArms> arms;
        public List<DSetArmor> armors;
        public List<DSetSkill> skills;
        public List<DSetState> states;
        public List<DSEnemy> enemys;
        public List<DSetBullet> bullets;
        public List<DSetEvent> events;
        // 系统设定（跳跃、重力等），事件对话框取其值作初值；不写入文件，取默认值
        public garneLix.DataAvg.DSetAll setAll = new garneLix.DataAvg.DSetAll();

        /// <summary>
        /// 文件不存在时各表为空。布局：int code，然后角色、道具、武器、防具、技能、状态、怪物、子弹、
        /// 事件九个表，每表先写个数。
        /// </summary>
        public DSet(string file)
        {
            // All nine lists exist before the file check, so a missing file still gives usable
            // empty tables.
            actors = new List<DSActor>();
            items = new List<DSetItem>();
            arms = new List<DSetArms>();
            armors = new List<DSetArmor>();
            skills = new List<DSetSkill>();
            states = new List<DSetState>();
            enemys = new List<DSEnemy>();
            bullets = new List<DSetBullet>();
            events = new List<DSetEvent>();
            if (File.Exists(file))
            {
                ReadData rd = new ReadData(file);
                // code is static, so reading any settings file replaces the version for every DSet
                // and for the next save; a missing file leaves the earlier value, which starts at
                // 18.
                code = rd.ReadInt();
                // Tables are read in a fixed order that save repeats exactly, each with its own
                // Int32 count; reordering either side misreads every later table.
                int count = rd.ReadInt();
                // With a count of zero or less the loop adds nothing, and that table stays empty.
                for (int i = 0; i < count; i++) actors.Add(new DSActor(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) items.Add(new DSetItem(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) arms.Add(new DSetArms(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) armors.Add(new DSetArmor(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) skills.Add(new DSetSkill(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) states.Add(new DSetState(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) enemys.Add(new DSEnemy(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) bullets.Add(new DSetBullet(rd));
                count = rd.ReadInt();
                for (int i = 0; i < count; i++) events.Add(new DSetEvent(rd));
            }
        }

        // 保存到工程目录的 GameSystem_SET.pdat（新建工程时读取的同一文件）
        public void save()
        {
            // This always writes to the project folder, whatever path the constructor read. setAll
            // is not included, so its changes do not survive a reload.
            WriteData wd = new WriteData();
            wd.aInt(code);
            wd.aInt(actors.Count);
            for (int i = 0; i < actors.Count; i++) wd.aByte(actors[i].write());
            wd.aInt(items.Count);
            for (int i = 0; i < items.Count; i++) wd.aByte(items[i].write());
            wd.aInt(arms.Count);
            for (int i = 0; i < arms.Count; i++) wd.aByte(arms[i].write());
            wd.aInt(armors.Count);
            for (int i = 0; i < armors.Count; i++) wd.aByte(armors[i].write());
            wd.aInt(skills.Count);
            for (int i = 0; i < skills.Count; i++) wd.aByte(skills[i].write());
            wd.aInt(states.Count);
            for (int i = 0; i < states.Count; i++) wd.aByte(states[i].write());
            wd.aInt(enemys.Count);
            for (int i = 0; i < enemys.Count; i++) wd.aByte(enemys[i].write());
            wd.aInt(bullets.Count);
            for (int i = 0; i < bullets.Count; i++) wd.aByte(bullets[i].write());
            wd.aInt(events.Count);
            for (int i = 0; i < events.Count; i++) wd.aByte(events[i].write());
            WriteData.writeFile(wd.getByts(), RV.WorkPath + "GameSystem_SET.pdat");
        }

        // 升级到 17 版设定（开启自定义 UI），保存工程时写入文件
        public void To17()
        {
            // Changes the static value shared by all DSet instances; nothing reaches the file
            // until save runs.
            code = 17;
        }

        // 以下按 id 查找，找不到返回 null
        public DSActor FindActorId(short id)
        {
            // List.Find returns the first entry with the id, so with duplicate ids the later
            // entries are never found.
            return actors.Find(a => a.id == id);
        }
        public DSetItem FindItemId(short id)
        {
            return items.Find(a => a.id == id);
        }
        public DSetArms FindArmsId(short id)
        {
            return arms.Find(a => a.id == id);
        }
        public DSetArmor FindArmorId(short id)
        {
            return armors.Find(a => a.id == id);
        }
        public DSetSkill FindSkillId(short id)
        {
            return skills.Find(a => a.id == id);
        }
        public DSetState FindStateId(short id)
        {
            return states.Find(a => a.id == id);
        }
        public DSEnemy FindEnemy(short id)
        {
            return enemys.Find(a => a.id == id);
        }
        public DSetBullet FindBulletId(short id)
        {
            return bullets.Find(a => a.id == id);
        }
        public DSetEvent FindEventId(int id)
        {
            // Event group ids are Int32, unlike the Int16 ids of the other tables, so this lookup
            // takes an int.
            return events.Find(a => a.id == id);
        }
    }
}
