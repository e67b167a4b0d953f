/*
 * Builds a tag and its child tags from JSON, giving each child the parent's id as fid.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace garneLix._selviza
{
    /// <summary>
    /// tag类型
    /// </summary>
    public class OneDTag
    {
        public int id;
        public string name;

        public string desc;

        public List<OneDTagMin> tags;

        /// <summary>
        /// The parameterless constructors leave tags null; only the JToken constructor creates the
        /// list.
        /// </summary>
        public OneDTag()
        {

        }

        /// <summary>
        /// 子tag
        /// </summary>
        public class OneDTagMin
        {
            public int id;
            public string name;
            public int fid;
            public OneDTagMin()
            {

            }
            /// <summary>
            /// fid comes from the caller, not from the JSON; for a parent with id 5, a child entry
            /// with id 9 becomes id 9, fid 5.
            /// </summary>
            public OneDTagMin(JToken json, int fid)
            {
                id = json.Value<int>("id");
                name = json.Value<string>("name");
                this.fid = fid;
            }

        }

        public OneDTag(JToken json)
        {
            tags = new List<OneDTag.OneDTagMin>();
            id = json.Value<int>("id");
            name = json.Value<string>("name");
            desc = json.Value<string>("desc");

            // childTags is used without a null check, so JSON without a "tags" array throws here.
            JArray childTags = json.Value<JArray>("tags");
            for (int i = 0; i < childTags.Count; i++)
            {
                OneDTagMin child = new OneDTagMin(childTags[i], id);
                tags.Add(child);
            }
        }
    }
}
