/*
 * Gives direction and action labels; each action getter maps an index to a name and returns the
 * translated unknown label outside its array.
 */
using System.Collections.Generic;

namespace GarneLix.Root
{
    /// <summary>
    /// 游戏里的方向和动作名
    /// </summary>
    public static class RI
    {
        // 横版（回合制/ACT）只有左右，RPG 四方向
        public static List<string> GAME_DIR_ACT = new List<string>() { "左", "右" };
        public static List<string> GAME_DIR_RPG = new List<string>() { "下", "左", "右", "上" };

        private static readonly string[] ACTION = new string[] { "站立", "行走", "跑步", "跳跃", "攻击", "受伤", "死亡" };
        private static readonly string[] ACTION_ARPG = new string[] { "站立", "行走", "攻击", "受伤", "死亡" };

        public static string GET_GAME_ACTION_TYPE(int type)
        {
            return type >= 0 && type < ACTION.Length ? ACTION[type] : RF.T("未知");
        }

        public static string GET_GAME_ACTION_TYPE_ARPG(int type)
        {
            // The ARPG list has no run or jump, so index 2 means attack here but run in ACTION,
            // and index 5 falls outside this list.
            return type >= 0 && type < ACTION_ARPG.Length ? ACTION_ARPG[type] : RF.T("未知");
        }
    }
}
