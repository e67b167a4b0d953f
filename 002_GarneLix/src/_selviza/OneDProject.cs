/*
 * Holds the project's chapters and shop items. It looks them up by id, gives out the next free id
 * for each list, and turns chapters into signed summaries. save writes the whole object as JSON to
 * config.data under Root.RV.WorkPath, and load reads it back from the same path.
 */
using GarneLix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

namespace garneLix._selviza
{
    using Root = GarneLix.Root;
    [Serializable]
    public class OneDProject
    {
        // 章节
        public List<OneDChapter> chapters;
        // 商品
        public List<OneDShop> shops;


        public OneDProject()
        {
            chapters = new List<OneDChapter>();
            shops = new List<OneDShop>();
        }

        /// <summary>
        /// A reduced copy of a chapter plus a sign value. The nonce and timestamp that go into the
        /// signed dictionary are not kept on the object, so the serialized summary carries sign but
        /// not them.
        /// </summary>
        public class OneDChapterMin
        {
            public int id;
            public string title;
            public string desc;
            public long updateTime;

            public string sign;
            public OneDChapterMin(OneDChapter data)
            {
                id = 0;
                title = "";
                desc = "";
                updateTime = 0;

                // The defaults above are overwritten at once. desc comes from the chapter's msg
                // field, and a null data throws on the first read.
                id = data.id;
                title = data.title;
                desc = data.msg;
                updateTime = data.updateTime;

                Dictionary<string, string> list = new Dictionary<string, string>();
                list.Add("version", "1.0");
                list.Add("nonce", Root.RN.MakerNonce());
                list.Add("timestamp", Root.RF.GetTime1001().ToString() ?? "");

                list.Add("id", id.ToString() ?? "");
                list.Add("title", title);
                list.Add("desc", desc);
                list.Add("updateTime", updateTime.ToString() ?? "");

                // The dictionary holds version, nonce, timestamp and the four copied fields; the
                // keys are fixed and distinct, so Add cannot meet a duplicate.
                sign = Root.RN.MakeSgin(list);

                if (Root.RV.DEBUG)
                {
                    Root.RF.Log("OneDChapterMin:" + JsonConvert.SerializeObject(this));
                }

            }
        }

        /// <summary>
        /// 找到章节
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OneDChapter findChapter(int id)
        {
            // Linear scan that returns the first chapter with a matching id, so with duplicate ids
            // the later ones are never found; null when nothing matches.
            for (int i = 0; i < chapters.Count; i++)
            {
                if (chapters[i].id == id)
                {
                    return chapters[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 找到商品
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OneDShop findShop(int id)
        {
            for (int i = 0; i < shops.Count; i++)
            {
                if (shops[i].id == id)
                {
                    return shops[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 制作新的id
        /// </summary>
        public int MakeChapterId()
        {
            // The result is one more than the largest chapter id, or 1 for an empty list; for ids
            // 3, 1, 7 the loop moves id to 4, skips 1, then moves to 8.
            int id = 1;
            for (int i = 0; i < chapters.Count; i++)
            {
                if (chapters[i].id >= id)
                {
                    id = chapters[i].id + 1;
                }
            }
            return id;
        }
        public int MakeShopId()
        {
            // Same rule as MakeChapterId with a floor of 100001: an empty list gives 100001, and
            // ids 100001 and 100005 give 100006.
            int id = 100001;
            for (int i = 0; i < shops.Count; i++)
            {
                if (shops[i].id >= id)
                {
                    id = shops[i].id + 1;
                }
            }
            return id;

        }

        public string GetChapterJson()
        {
            List<OneDChapterMin> datas = new List<OneDChapterMin>();
            for (int i = 0; i < chapters.Count; i++)
            {
                // A new summary per chapter, so MakerNonce, GetTime1001 and MakeSgin run again for
                // every chapter on every call.
                OneDChapterMin min = new OneDChapterMin(chapters[i]);
                datas.Add(min);
            }
            return JsonConvert.SerializeObject(datas);
        }

        public List<OneDChapterMin> GetChapterMin()
        {
            List<OneDChapterMin> datas = new List<OneDChapterMin>();
            for (int i = 0; i < chapters.Count; i++)
            {
                OneDChapterMin min = new OneDChapterMin(chapters[i]);
                datas.Add(min);
            }
            return datas;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void save()
        {

            string path = Root.RV.WorkPath + "\\config.data";
            if (File.Exists(path) == false)
            {
                FileStream  stream = new FileStream(path, System.IO.FileMode.Create, FileAccess.ReadWrite);
                stream.Close();
            }
                  
            File.WriteAllText(path, JsonConvert.SerializeObject(this));

        }


        public static OneDProject load()
        {
            string path = Root.RV.WorkPath + "\\config.data";

            if (File.Exists(path))
            {
                // Newtonsoft.Json builds the object through the parameterless constructor, then
                // replaces both lists with the stored ones.
                return JsonConvert.DeserializeObject<OneDProject>(File.ReadAllText(path));
            }
            // A missing file yields an empty project with both lists created.
            return new OneDProject();
        }

    }
}
