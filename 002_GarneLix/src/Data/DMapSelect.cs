using System;
using GarneLix.Root;

namespace GarneLix.Data
{
    /// <summary>
    /// 选中的剧情（地图）编号与坐标
    /// </summary>
    [Serializable]
    public class DMapSelect
    {
        public int id;
        public int x;
        public int y;

        public DMapSelect()
        {
            id = 0;
            x = 0;
            y = 0;
        }

        public DMapSelect(int id, int x = 0, int y = 0)
        {
            this.id = id;
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// "id:name" of the story, or the "none" text when no story has this id.
        /// </summary>
        public override string ToString()
        {
            DStory story = RV.NowProject == null ? null : RV.NowProject.findStory(id);
            if (story == null)
            {
                return RF.T("无");
            }
            return story.id + ":" + story.name;
        }
    }
}
