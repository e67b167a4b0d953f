/*
 * Holds one chapter's record, titled from its id, and orders chapters by ascending id through
 * CompareTo.
 */
using System;

namespace garneLix._selviza
{
    [Serializable]
    public class OneDChapter : Object, IComparable
    {
        public int id;
        public string title;
        public long updateTime;
        public string msg;
        public string pic;

        public int shopId;
        public int storyId;

        public bool isTestOpen;
        
        /// <summary>
        /// Sets defaults, then overwrites id and builds the title from it; storyId starts at 1 and
        /// isTestOpen at true.
        /// </summary>
        public OneDChapter(int id):base()
        {
            this.id = 0;
            title = "";
            updateTime = 0;
            msg = "";
            pic = "";
            this.shopId = 0;
            this.storyId = 1;
            isTestOpen = true;
            this.id = id;
            title = "第"+string.Format("{0}",id) + "章";
        }


        public int CompareTo(object obj)
        {
           
            // Ids 3 and 5 give -1. A null or non-chapter argument makes c null, so the id access
            // throws and the catch returns 0.
            try
            {
                OneDChapter c = obj as OneDChapter;
                if (this.id > c.id)
                {
                    return 1;
                }
                else if (this.id < c.id)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }
    }
}
