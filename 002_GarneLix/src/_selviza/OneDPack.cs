/*
 * Keeps the pack's editable details, saves and reads them as JSON in a fixed file under the work
 * path, and maps them into OutPackData for export. OneDPackActor is the role record that
 * OneCtrlPack2 edits and that both classes carry in their role lists.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace garneLix._selviza
{
    public class OneDPack
    {
        public string bookId;
        public string name;
        public string intro;
        public string cover;
        public string introMedias;
        public string circleIntro;
        public List<OneDTag.OneDTagMin> tags;
        public string appIcon;
        public List<OneDPackActor> roles;
        public int isUpdate;
        public string updateDesc;//更新描述

        public OneDPack()
        {
            bookId = "0";
            // Defaults the pack name to the current project's name.
            name = GarneLix.Root.RV.NowProject.name;
            intro = "";
            cover = "";
            introMedias = "";
            circleIntro = "";
            tags = new List<OneDTag.OneDTagMin>();
            appIcon = "";
            roles = new List<OneDPackActor>();
            isUpdate = 0;
            updateDesc = "";
        }

        public void save()
        {
            string path = GarneLix.Root.RV.WorkPath + "/Story/001/pack.json";
            // Creates the file when missing; WriteAllText then replaces its whole content with the
            // serialized fields.
            if (!System.IO.File.Exists(path))
            {
                System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                stream.Close();
            }
            System.IO.File.WriteAllText(path, JsonConvert.SerializeObject(this));
        }

        public static OneDPack load()
        {
            string path = GarneLix.Root.RV.WorkPath + "/Story/001/pack.json";
            if (System.IO.File.Exists(path))
            {
                return JsonConvert.DeserializeObject<OneDPack>(System.IO.File.ReadAllText(path));
            }
            else
            {
                // With no saved file, this returns a fresh pack with defaults rather than null.
                return new OneDPack();
            }
        }

        public OutPackData toOutData()
        {
            OutPackData d = new OutPackData();
            // Key type 0 maps to bookId 0; any other type parses the project key as an integer.
            if (GarneLix.Root.RV.NowProject.getKeyType() == 0)
            {
                d.bookId = 0;
            }
            else
            {
                d.bookId = int.Parse(GarneLix.Root.RV.NowProject.key);
            }
            
            d.name = name;
            d.intro = intro;
            d.cover = cover;
            // The single introMedias string becomes a one-element list holding a type 1 media.
            d.introMedias.Add(new OutPackData.OutPackDataMedias(introMedias));
            d.circleIntro = circleIntro;
            for (int i = 0; i < tags.Count; i++)
            {
                d.tags.Add(new OutPackData.OutPackDataTag(tags[i]));
            }
            // Shares the same role list, so later changes to roles also show in the output object.
            d.roleList = roles;
            d.appIcon = appIcon;
            d.status = isUpdate;
            // Portrait gives 2 and anything else gives 1: 720x1280 yields 2, while 1280x720 or a
            // square size yields 1.
            if(GarneLix.Root.RV.NowProject.gameWidth < GarneLix.Root.RV.NowProject.gameHeight)
            {
                d.orientation = 2;
            }
            else
            {
                d.orientation = 1;
            }
            return d;
        }

    }




    public class OutPackData
    {
        public class OutPackDataMedias
        {
            public int type;
            public string picUrl;
            public OutPackDataMedias(string url)
            {
                type = 1;
                picUrl = "";
                picUrl = url;
            }
        }
        public class OutPackDataTag
        {
            public int id;
            public string name;
            /// <summary>
            /// Gives the JSON deserializer a parameterless constructor to use.
            /// </summary>
            public OutPackDataTag()
            {

            }
            public OutPackDataTag(OneDTag.OneDTagMin t)
            {
                id = t.id;
                name = t.name;
            }
        }

        public OutPackData()
        {
            introMedias = new List<OutPackDataMedias>();
            tags = new List<OutPackDataTag>();
        }

        public static OutPackData load(JToken json)
        {
            // Removes every occurrence of a fixed prefix from the whole JSON text, values
            // included, before deserializing.
            string jsonStr = json.ToString().Replace("k1789947_", "");            
            return JsonConvert.DeserializeObject<OutPackData>(jsonStr);
        }

        public int bookId;
        public string name;
        public string intro;
        public string cover;
        public List<OutPackDataMedias> introMedias;
        public string circleIntro;
        public List<OutPackDataTag> tags;
        public List<OneDPackActor> roleList;
        public string appIcon;
        public int status;
        public int orientation;
    }

    public class OneDPackActor
    {
        public int id;
        public string name;
        public string intro;
        public string avatar;
        public string pic;
        public int weight;

        /// <summary>
        /// Empty strings rather than null let OneCtrlPack2 test avatar and pic with .Length
        /// directly.
        /// </summary>
        public OneDPackActor()
        {
            id = 0;
            name = "";
            intro = "";
            avatar = "";
            pic = "";
            weight = 0;
        }
    }
}
