/*
 * Represents one condition test. type picks the condition family (variable comparison, scene,
 * current character, current list entry, AVG globals), and fuc picks the check within it. An item
 * is stored either as a Φ-separated text line (s2DifItem/if2s) or as binary (ReadData
 * constructor/write), and each pair must keep the same field order. getShowText builds readable
 * text by looking up variables, table entries and AVG chapters or shops in the current RV state.
 * Its output therefore depends on what is loaded when it is called.
 */
using garneLix._selviza;
using GarneLix.Root;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarneLix.Data
{
    [Serializable]
    public class DIfItem
    {
        /// <summary>
        /// Selects the condition family. getShowText handles 0 through 4 and returns an empty
        /// string for any other value.
        /// </summary>
        public int type;
        /// <summary>
        /// Holds a variable index or a table/ID number depending on type and fuc. Table lookups
        /// cast it to short.
        /// </summary>
        public int num1Index;
        /// <summary>
        /// For type 0 it indexes the six operators in fucText, so it must be 0 to 5 there. For the
        /// other types it selects which check is described.
        /// </summary>
        public int fuc;
        public int type2;              //0固定值  1变量值
        /// <summary>
        /// Holds a literal comparison value or a name, kept as a string. For an on/off variable the
        /// value "1" means on.
        /// </summary>
        public string num2;
        /// <summary>
        /// Holds the second variable's index when type2 is 1. Otherwise it is a count, a list index
        /// or a row/item flag, depending on the branch.
        /// </summary>
        public int num2Index;
        /// <summary>
        /// Defaults describe a type 0 comparison of variable 0 using operator "==" against an empty
        /// fixed value.
        /// </summary>
        public DIfItem()
        {
            type = 0;
            num1Index = 0;
            fuc = 0;
            type2 = 0;
            num2 = "";
            num2Index = 0;
        }


        /// <summary>
        /// 点式字符串反序列化
        /// </summary>
        /// <param name="dif"></param>
        /// <returns></returns>
        public static DIfItem s2DifItem(string dif)
        {
            // Needs at least six fields in this order. Fewer raises IndexOutOfRangeException, and
            // a non-numeric field raises FormatException from int.Parse. If num2 itself contains
            // 'Φ', it is split as well and the later fields shift.
            string[] fields = dif.Split(new Char[] { 'Φ' });
            DIfItem item = new DIfItem();
            item.type = int.Parse(fields[0]);
            item.num1Index = int.Parse(fields[1]);
            item.fuc = int.Parse(fields[2]);
            item.type2 = int.Parse(fields[3]);
            item.num2 = fields[4];
            item.num2Index = int.Parse(fields[5]);
            return item;
        }

        /// <summary>
        /// 转点式字符串
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static string if2s(DIfItem item)
        {
            // Writes the same six fields in the same order. The result reads back through
            // s2DifItem only when CONST_STRING.STR_DOT2 is the 'Φ' character that method splits
            // on.
            return item.type.ToString() + CONST_STRING.STR_DOT2 + item.num1Index.ToString() + CONST_STRING.STR_DOT2 + item.fuc.ToString() + CONST_STRING.STR_DOT2 + item.type2.ToString() + CONST_STRING.STR_DOT2 + item.num2 + CONST_STRING.STR_DOT2 + item.num2Index.ToString();
        }

        /// <summary>
        /// Reads four ints, one string and one int, in exactly the order write emits them.
        /// </summary>
        public DIfItem(ReadData rd)
        {
            type = rd.ReadInt();
            num1Index = rd.ReadInt();
            fuc = rd.ReadInt();
            type2 = rd.ReadInt();
            num2 = rd.ReadString();
            num2Index = rd.ReadInt();
        }

        /// <summary>
        /// Mirror of the ReadData constructor. Reordering either side corrupts every later item,
        /// because DIf reads items back to back from the same stream.
        /// </summary>
        public byte[] write()
        {
            var arr = new List<byte>();
            WriteData.writeInt(arr, type);
            WriteData.writeInt(arr, num1Index);
            WriteData.writeInt(arr, fuc);
            WriteData.writeInt(arr, type2);
            WriteData.writeString(arr, num2);
            WriteData.writeInt(arr, num2Index);
            return arr.ToArray();
        }

        /// <summary>
        /// Lets lists and editors show the condition text. Each call repeats all the lookups in
        /// getShowText.
        /// </summary>
        public override string ToString()
        {
            return getShowText();
        }
        /// <summary>
        /// 获取文本
        /// </summary>
        /// <returns></returns>
        public string getShowText()
        {
            // Picks the option list by project game type. The scene-click and camp branches index
            // into it with num2Index or num1Index.
            List<string> dir = null;
            if (RV.NowProject.gameType == 0)
            {
                dir = RI.GAME_DIR_ACT;
            }
            else if(RV.NowProject.gameType == 1)
            {
                dir = RI.GAME_DIR_RPG;
            }
            string text = "";
            // Operator table shared by the type 0 comparison, which indexes it by fuc, and the AVG
            // numeric shop check, which indexes it by type2.
            string[] fucText = { "==", ">=", ">", "<", "<=", "!=" };
            if (type == 0)
            {
                DValue dv = RF.FindValue(num1Index);
                // A missing variable replaces the whole text with the deleted-variable message
                // instead of returning a partial line.
                if (dv == null)
                {
                    return RF.T("变量已删失效");
                }
                text += dv.name;
                // Example: a numeric variable named hp with fuc 1, type2 0 and num2 "10" gives hp,
                // SPACE, ">=", SPACE, 10.
                text += CONST_STRING.SPACE + fucText[fuc] + CONST_STRING.SPACE;
                if (type2 == 0)
                {
                    // dv.type 0 marks an on/off variable. Its literal is shown as on only when
                    // num2 is exactly "1", and as off for any other string, including empty.
                    if (dv.type == 0)
                    {
                        if (num2 == "1")
                        {
                            text += "开启";
                        }
                        else
                        {
                            text += "关闭";
                        }
                    }
                    else
                    {
                        text += num2;
                    }
                }
                else
                {
                    // When type2 is not 0, the right side is a second variable found by num2Index.
                    // If it is missing, the deleted-variable message is returned.
                    DValue dv2 = RF.FindValue(num2Index);
                    if (dv2 == null)
                    {
                        return RF.T("变量已删失效");
                    }
                    text += dv2.name;
                }
            }
            else if (type == 1)
            {
                // Scene conditions print num1Index as the scene ID, then the check chosen by fuc.
                // An unmatched fuc leaves only this prefix.
                text += RF.T("当前场景(ID:") + CONST_STRING.COLON + num1Index.ToString() + CONST_STRING.SPACE;
                if (fuc == 0)
                {
                    text += RF.T("点击") + CONST_STRING.VERTICAL_LINE + dir[num2Index];
                }
                else if (fuc == 1)
                {
                    // Here type2 picks the row wording (0) or the item wording (any other value)
                    // for num2Index.
                    text += "第" + num2Index.ToString() + (type2 == 0 ? RF.T("行") : RF.T("个"));
                }
                else if (fuc == 2)
                {
                    text += RF.T("检查图像") + CONST_STRING.VERTICAL_LINE + num2Index.ToString() + RF.T("个像素是否为空");
                }
                else if (fuc == 3)
                {
                    text += RF.T("检查图像是否已经加载完毕");
                }
            }
            else if (type == 2)
            {
                // Character conditions, where fuc 0 to 8 each append one description after this
                // prefix.
                text += RF.T("当前角色") + CONST_STRING.COLON;
                if (fuc == 0)
                {
                    text += RF.T("数字ID为") + CONST_STRING.VERTICAL_LINE + num1Index.ToString();
                }
                else if (fuc == 1)
                {
                    text += RF.T("名字为") + CONST_STRING.VERTICAL_LINE + num2;
                }
                else if (fuc == 2)
                {
                    // Table IDs are short, so num1Index is cast. In an unchecked context a value
                    // such as 70000 keeps its low 16 bits and becomes 4464.
                    DSetSkill skill = RV.NowSetting.FindSkillId((short)num1Index);
                    if (skill != null)
                    {
                        text += RF.T("技能为") + CONST_STRING.VERTICAL_LINE + skill.name + CONST_STRING.SPACE + RF.T("的角色(从左到右检查)");
                    }
                    else
                    {
                        // An ID absent from the table is reported with the raw num1Index, not the
                        // cast value.
                        text += RF.T("技能不存在表中,ID:") + num1Index.ToString();
                    }
                }
                else if (fuc == 3)
                {
                    DSetArms arms = RV.NowSetting.FindArmsId((short)num1Index);
                    if (arms != null)
                    {
                        text += RF.T("拥有武器") + CONST_STRING.VERTICAL_LINE + arms.name + RF.T("(从左到右检查)");
                    }
                    else
                    {
                        text += RF.T("武器不存在表中,ID:") + num1Index.ToString();
                    }
                }
                else if (fuc == 4)
                {
                    DSetArmor armor = RV.NowSetting.FindArmorId((short)num1Index);
                    if (armor != null)
                    {
                        text += RF.T("拥有军装") + CONST_STRING.VERTICAL_LINE + armor.name + RF.T("(从左到右检查)");
                    }
                    else
                    {
                        text += RF.T("军装不存在表中,ID:") + num1Index.ToString();
                    }
                }
                else if (fuc == 5)
                {
                    text += RF.T("阵营为") + CONST_STRING.VERTICAL_LINE + dir[num1Index];
                }
                else if (fuc == 6)
                {
                    // Unlike the scene branch, the row/item wording here comes from num2Index,
                    // with 0 meaning row.
                    text += "第" + num1Index.ToString() + (num2Index == 0 ? RF.T("行") : RF.T("个"));
                }
                else if (fuc == 7)
                {
                    text += RF.T("检查当前角色") + CONST_STRING.VERTICAL_LINE + num1Index.ToString() + RF.T("个像素是否为空");
                }
                else if (fuc == 8)
                {
                    text += RF.T("当前角色");
                }
            }
            else if (type == 3)
            {
                // Conditions on the current list entry, selected by fuc 0 to 8.
                if (fuc == 0)
                {
                    text += RF.T("第") + num1Index.ToString() + (num2Index == 0 ? RF.T("行") : RF.T("个"));
                }
                else if (fuc == 1)
                {
                    DSetItem item = RV.NowSetting.FindItemId((short)num1Index);
                    if (item != null)
                    {
                        text += RF.T("指定物品") + CONST_STRING.VERTICAL_LINE + item.name + RF.T("(从左到右检查)");
                    }
                    else
                    {
                        text += RF.T("物品不存在表中,ID:") + num1Index.ToString();
                    }
                }
                else if (fuc == 2)
                {
                    DSetArms arms = RV.NowSetting.FindArmsId((short)num1Index);
                    if (arms != null)
                    {
                        text += RF.T("指定武器") + CONST_STRING.VERTICAL_LINE + arms.name + RF.T("(从左到右检查)");
                    }
                    else
                    {
                        text += RF.T("武器不存在表中,ID:") + num1Index.ToString();
                    }
                }
                else if (fuc == 3)
                {
                    DSetArmor armor = RV.NowSetting.FindArmorId((short)num1Index);
                    if (armor != null)
                    {
                        text += RF.T("指定军装") + CONST_STRING.VERTICAL_LINE + armor.name + RF.T("(从左到右检查)");
                    }
                    else
                    {
                        text += RF.T("军装不存在表中,ID:") + num1Index.ToString();
                    }
                }
                else if (fuc == 4)
                {
                    // num2Index 0 selects the note that greater and lesser values also take this
                    // branch. Any other value selects the note that only equality does.
                    if (num2Index == 0)
                    {
                        text += RF.T("当前项") + CONST_STRING.SPACE + num1Index.ToString() + CONST_STRING.SPACE + RF.T("(大于小于都会触发本分支)");
                    }
                    else
                    {
                        text += RF.T("当前项") + CONST_STRING.SPACE + num1Index.ToString() + CONST_STRING.SPACE + RF.T("(有且只有等于触发本分支)");
                    }

                }
                else if (fuc == 5)
                {
                    // Same num2Index rule as fuc 4, applied to the entry name held in num2.
                    if (num2Index == 0)
                    {
                        text += RF.T("当前项名字") + CONST_STRING.SPACE + num2 + CONST_STRING.SPACE + RF.T("(大于小于都会触发本分支)");
                    }
                    else
                    {
                        text += RF.T("当前项名字") + CONST_STRING.SPACE + num2 + CONST_STRING.SPACE + RF.T("(有且只有等于触发本分支)");
                    }
                }
                else if (fuc == 6)
                {
                    // num1Index must be 0 to 4 to index this array. Only the last label is passed
                    // through RF.T.
                    string[] textArray = { "全部已翻开", "全部已阅读", "全部已拥有", "全部已获得", RF.T("全部已收集") };
                    text += RF.T("当前项") + CONST_STRING.VERTICAL_LINE + textArray[num1Index];
                }
                else if (fuc == 7)
                {
                    text += RF.T("当前项是否为") + CONST_STRING.VERTICAL_LINE + num2;
                }
                else if (fuc == 8)
                {
                    // num1Index picks one of nine chapter title image paths, so it must be 0 to 8.
                    string[] textArray = { "ui/chapter/title1.png" , "ui/chapter/title2.png" , "ui/chapter/title3.png" , "ui/chapter/title4.png" , "ui/chapter/title5.png" , "ui/chapter/title6.png" , "ui/chapter/title7.png" , "ui/chapter/title8.png", "ui/chapter/title9.png" };
                    text += RF.T("当前章节") + CONST_STRING.VERTICAL_LINE + textArray[num1Index] + CONST_STRING.SPACE + RF.T("解锁状态是") + "对应的解锁状态";
                }
            }
            else if (type == 4)
            {
                // AVG conditions look up chapters and shops by num1Index in
                // RV.NowSettingAVG.oneSet. A null result appends a deleted marker instead of a
                // name.
                if (fuc == 0)
                {
                    text += "AVG全局变量";
                    OneDChapter chapter = RV.NowSettingAVG.oneSet.findChapter(num1Index);
                    if (chapter == null)
                    {
                        text += "(已删除)";
                    }
                    else
                    {
                        text += CONST_STRING.VERTICAL_LINE + chapter.title + "(数字类型)";
                    }
                }
                else if (fuc == 1)
                {
                    text += "AVG全局条件";
                    OneDShop shop = RV.NowSettingAVG.oneSet.findShop(num1Index);
                    if (shop == null)
                    {
                        text += "(已删除)";
                    }
                    else
                    {
                        text += CONST_STRING.VERTICAL_LINE + shop.name + "(是否开启类型)";
                    }
                }
                else if (fuc == 2)
                {
                    text += "AVG全局条件";
                    OneDShop shop = RV.NowSettingAVG.oneSet.findShop(num1Index);
                    if (shop == null)
                    {
                        text += "(已删除)";
                    }
                    else
                    {
                        // In this branch type2, not fuc, indexes the operator table, and num2Index
                        // is the number compared against. For type2 2 and num2Index 5 the tail
                        // reads ">", SPACE, 5.
                        text += CONST_STRING.VERTICAL_LINE + shop.name + "(数字类型)" + fucText[type2] + CONST_STRING.SPACE + num2Index.ToString();
                    }
                }
            }
            // Any type or fuc not matched above falls through to here with whatever prefix was
            // built, possibly an empty string.
            return text;
        }
    }
}
