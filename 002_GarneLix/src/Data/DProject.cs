using System;
using System.Collections.Generic;
using System.IO;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 项目文件 Game.ifproj（布局见 README）：标记 "IFPJ"，Int32 版本，名字，key，owner，
    /// Int32 gameType、gameWidth、gameHeight、startId，Int32 变量数 + 变量，Int32 剧情数 + 剧情。
    /// </summary>
    [Serializable]
    public class DProject
    {
        public string name;
        public string key;
        public string owner;
        public int gameType;
        public int gameWidth;
        public int gameHeight;
        /// <summary>
        /// 游戏开始的剧情编号
        /// </summary>
        public int startId;
        public List<DValue> values;
        public List<DStory> storys;

        /// <summary>
        /// 读入的文件，write() 写回这里；新项目为 null，写到 WorkPath 下的 Game.ifproj
        /// </summary>
        private string file;

        /// <summary>
        /// file null makes a new project of the given type with one empty story; otherwise the
        /// project is read from file (type is then taken from the file).
        /// </summary>
        public DProject(string file, int type)
        {
            name = "";
            key = "";
            owner = "";
            gameType = type;
            gameWidth = 1280;
            gameHeight = 720;
            startId = 1;
            values = new List<DValue>();
            storys = new List<DStory>();
            if (file == null)
            {
                storys.Add(new DStory(1, "Story_1"));
                return;
            }
            this.file = file;
            ReadData rd = new ReadData(file);
            if (rd.ReadMs(4) != "IFPJ")
            {
                // Not a project file: gameType -1 is refused by RP.openProject.
                gameType = -1;
                return;
            }
            rd.ReadInt();//版本
            name = rd.ReadString();
            key = rd.ReadString();
            owner = rd.ReadString();
            gameType = rd.ReadInt();
            gameWidth = rd.ReadInt();
            gameHeight = rd.ReadInt();
            startId = rd.ReadInt();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                values.Add(new DValue(rd));
            }
            count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                storys.Add(new DStory(rd));
            }
        }

        public void write()
        {
            WriteData wd = new WriteData();
            wd.aMString("IFPJ");
            wd.aInt(1);//版本
            wd.aString(name ?? "");
            wd.aString(key ?? "");
            wd.aString(owner ?? "");
            wd.aInt(gameType);
            wd.aInt(gameWidth);
            wd.aInt(gameHeight);
            wd.aInt(startId);
            wd.aInt(values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                wd.aByte(values[i].write());
            }
            wd.aInt(storys.Count);
            for (int i = 0; i < storys.Count; i++)
            {
                wd.aByte(storys[i].write());
            }
            if (file == null)
            {
                file = RV.WorkPath + "Game.ifproj";
            }
            WriteData.writeFile(wd.getByts(), file);
        }

        public DStory findStory(int id)
        {
            for (int i = 0; i < storys.Count; i++)
            {
                if (storys[i].id == id)
                {
                    return storys[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 1: the key is a book id given by the server (all digits); 0: a key made locally.
        /// </summary>
        public int getKeyType()
        {
            int id;
            if (int.TryParse(key, out id))
            {
                return 1;
            }
            return 0;
        }
    }
}
