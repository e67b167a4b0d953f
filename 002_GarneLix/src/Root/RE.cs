/*
 * Maps each event code to its list label and derives a display colour for each code from the same
 * keys. EText is filled first, and MakeColor then walks its keys once, so EColor holds exactly one
 * entry for each EText code. A code added to EText gets its colour automatically when the class
 * first loads. When colouring, four-digit codes are placed in the group of their first three
 * digits.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace GarneLix.Root
{
    /// <summary>
    /// 事件表：每个事件编号在列表中的颜色和名字
    /// EText[code][0] 是名字，后面的项是要接在名字后面显示的参数序号
    /// </summary>
    public static class RE
    {
        /// <summary>
        /// Keys must be distinct, because a repeated key in this initializer throws when the class
        /// is first used. After the name come argument positions as digit strings; for 110 the
        /// label is its name followed by arguments 0 and 1. Different codes may share a name, as
        /// 312 and 314 do.
        /// </summary>
        public static Dictionary<short, string[]> EText = new Dictionary<short, string[]>()
        {
            { 0, new string[] { "" } },
            { -77, new string[] { "其他事件块" } },
            { -78, new string[] { "事件块结束" } },
            // 消息
            { 101, new string[] { "对话" } },
            { 102, new string[] { "显示文本: ", "0" } },
            { 103, new string[] { "显示选项: ", "0" } },
            { 1031, new string[] { "选项: ", "0" } },
            { 104, new string[] { "显示提示: ", "0" } },
            { 105, new string[] { "显示对话框: ", "0" } },
            { 106, new string[] { "关闭对话" } },
            { 107, new string[] { "关闭文本" } },
            { 110, new string[] { "对话: ", "0", "1" } },
            { 113, new string[] { "备忘录: ", "0" } },
            // 逻辑
            { 201, new string[] { "等待" } },
            { 202, new string[] { "变量操作" } },
            { 203, new string[] { "条件分歧: " } },
            { 2032, new string[] { "其他情况" } },
            { 204, new string[] { "循环" } },
            { 205, new string[] { "跳出循环" } },
            { 206, new string[] { "调用事件" } },
            { 207, new string[] { "场所移动" } },
            { 208, new string[] { "返回标题" } },
            { 209, new string[] { "结束游戏" } },
            { 210, new string[] { "触发器移动" } },
            { 211, new string[] { "开关操作" } },
            { 220, new string[] { "解锁CG" } },
            { 221, new string[] { "解锁BGM" } },
            { 222, new string[] { "剧情跳转" } },
            { 223, new string[] { "返回标题" } },
            // 画面
            { 301, new string[] { "画面闪烁" } },
            { 302, new string[] { "画面震动" } },
            { 303, new string[] { "画面淡入" } },
            { 304, new string[] { "画面淡出" } },
            { 305, new string[] { "天气" } },
            { 306, new string[] { "显示图片" } },
            { 307, new string[] { "移动图片" } },
            { 308, new string[] { "删除图片" } },
            { 309, new string[] { "镜头移动" } },
            { 310, new string[] { "镜头复位" } },
            { 311, new string[] { "对话框震动" } },
            { 312, new string[] { "删除动画" } },
            { 313, new string[] { "显示动画" } },
            { 314, new string[] { "删除动画" } },
            // 角色
            { 401, new string[] { "移动" } },
            { 402, new string[] { "数值操作" } },
            { 403, new string[] { "HP/MP" } },
            { 404, new string[] { "技能" } },
            { 405, new string[] { "状态" } },
            { 406, new string[] { "角色" } },
            { 407, new string[] { "装备" } },
            { 408, new string[] { "跳跃次数: ", "0" } },
            { 409, new string[] { "重力: ", "0" } },
            { 410, new string[] { "跳跃初速: ", "0" } },
            { 411, new string[] { "通行设置" } },
            { 412, new string[] { "敌人" } },
            { 413, new string[] { "BOSS血条" } },
            { 414, new string[] { "添加敌人" } },
            { 415, new string[] { "等级" } },
            { 4101, new string[] { "战斗" } },
            { 4102, new string[] { "战斗" } },
            { 4106, new string[] { "战斗" } },
            { 4107, new string[] { "状态" } },
            { 4111, new string[] { "解释行动类型" } },
            { 4118, new string[] { "战斗" } },
            { 4121, new string[] { "更新行动类型" } },
            // 音乐
            { 501, new string[] { "播放BGM: ", "0", "1" } },
            { 502, new string[] { "播放BGS: ", "0", "1" } },
            { 503, new string[] { "播放SE: ", "0", "1" } },
            { 504, new string[] { "BGM淡出" } },
            { 505, new string[] { "BGS淡出" } },
            { 506, new string[] { "停止SE" } },
            { 507, new string[] { "播放语音: ", "0", "1" } },
            { 508, new string[] { "停止语音" } },
            // 系统
            { 600, new string[] { "节点" } },
            { 601, new string[] { "节点" } },
            { 602, new string[] { "商店" } },
            { 603, new string[] { "金钱: ", "0" } },
            { 604, new string[] { "存档" } },
            { 605, new string[] { "读档" } },
            { 606, new string[] { "脚本" } },
            { 607, new string[] { "打开界面" } },
            { 608, new string[] { "主界面" } },
            { 609, new string[] { "物品" } },
            // 界面
            { 701, new string[] { "脚本" } },
            { 702, new string[] { "自定义界面" } },
            { 703, new string[] { "关闭界面" } },
            { 704, new string[] { "界面移动" } },
            { 705, new string[] { "界面释放" } },
            { 706, new string[] { "检查索引" } },
            { 707, new string[] { "界面图片" } },
            { 708, new string[] { "界面尺寸" } },
            { 709, new string[] { "刷新界面" } },
            { 710, new string[] { "界面文字" } },
            // AVG
            { 801, new string[] { "打开面板" } },
            { 802, new string[] { "输入" } },
            { 803, new string[] { "用户物品" } },
            { 804, new string[] { "读取" } },
            { 805, new string[] { "商店物品" } },
            { 806, new string[] { "网络音乐" } },
        };

        // 按编号的百位分组上色
        public static Dictionary<short, Color> EColor = MakeColor();

        /// <summary>
        /// Runs from EColor's static initializer. It depends on EText being declared above it,
        /// because static fields initialize in textual order and EText would still be null if the
        /// two were swapped.
        /// </summary>
        private static Dictionary<short, Color> MakeColor()
        {
            Dictionary<short, Color> d = new Dictionary<short, Color>();
            // Only the keys are read; the label texts play no part in the colour.
            foreach (short code in EText.Keys)
            {
                // Picks the hundreds group. Negative codes go to group 0, and codes of 1000 and up
                // drop their last digit first. So 1031 gives 103 and then 1, 4101 gives 410 and
                // then 4, and 2032 gives 2, while -77 and 0 both give 0 and fall to the grey
                // default.
                int g = code < 0 ? 0 : (code >= 1000 ? code / 10 : code) / 100;
                Color c;
                // Groups 1 to 8 follow the section order of EText, from messages through to AVG;
                // any other group is grey.
                switch (g)
                {
                    case 1: c = Color.FromRgb(0, 102, 204); break;
                    case 2: c = Color.FromRgb(153, 51, 153); break;
                    case 3: c = Color.FromRgb(0, 128, 128); break;
                    case 4: c = Color.FromRgb(204, 102, 0); break;
                    case 5: c = Color.FromRgb(0, 140, 60); break;
                    case 6: c = Color.FromRgb(170, 40, 40); break;
                    case 7: c = Color.FromRgb(90, 90, 200); break;
                    case 8: c = Color.FromRgb(200, 60, 130); break;
                    default: c = Color.FromRgb(100, 100, 100); break;
                }
                // Add cannot meet a duplicate here because the keys come from a dictionary and are
                // already unique.
                d.Add(code, c);
            }
            return d;
        }
    }
}
