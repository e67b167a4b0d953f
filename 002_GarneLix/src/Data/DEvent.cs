/*
 * Turns a tree of scripted event records into one-line display strings and colours for a tree
 * view, and reads and writes that tree in a binary project format. Each DEvent holds a numeric
 * code, a string argument array and an optional list of children that point back through parent;
 * Deep walks those parent links, and DeepText and TextColor build the indent glyphs and the brush
 * from the depth and code. ToString branches on code, parses argument strings into ids and looks
 * them up in the current project, setting or resource data so it can show names instead of
 * numbers, in most branches falling back to a generic label when a lookup returns null. FMod and
 * makeGameDataText are helpers used by that text builder. read and save must mirror each other
 * field for field, including the negative child count that stands for a null child list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using garneLix.DataAvg;

namespace GarneLix.Data
{
    /// <summary>
    /// Node of an event tree. A node with events == null is a leaf whose child list is absent,
    /// which save and read keep distinct from an empty list; a node with a parent is expected to
    /// appear in that parent's events list, which addParent and read arrange.
    /// </summary>
    [Serializable]
    public class DEvent
    {
        /// <summary>
        /// Selects the ToString branch and is the key used for the Root.RE.EColor and Root.RE.EText
        /// lookups in the colour and fallback text paths.
        /// </summary>
        public short code;
        /// <summary>
        /// Arguments are stored as strings and parsed per code: flags are compared with literals
        /// such as "=", "false", "&amp;", "R", "z" and "y", and ids go through int.Parse or
        /// short.Parse, so a non-numeric value where an id is expected throws a FormatException
        /// while building text.
        /// </summary>
        public string[] args;
        /// <summary>
        /// Child events; null and an empty list are different states, since save writes a negative
        /// marker for null and a real count, possibly zero, otherwise.
        /// </summary>
        public List<DEvent> events;
        /// <summary>
        /// Back link used by Deep to count nesting and by addParent to insert into the parent's
        /// list; the root has null here.
        /// </summary>
        public DEvent parent;
        


        // 獲取當前事件的深度
        public int Deep { get { int deep = 0;DEvent e = this;while (true) {if (e.parent == null) { break; } deep++; e = e.parent; }; return deep; } }

        // 獲取UI的左側偏移
        public Thickness LeftText { get => new Thickness(10, 0, 0, 0); }
        // 獲取UI的顏色
        public SolidColorBrush TextColor { get { if (code == -32286) { string[] parts = args[0].Split('Φ');garneLix.Data.DMods.Mod m = Root.RV.Mods.findMod(parts[0]);if (m == null) { return Brushes.Black; } garneLix.mod.DModTrigger mt = m.project.FindTrigger(parts[1]);if (mt == null) { return Brushes.Black; } return new SolidColorBrush(Color.FromRgb((byte)mt.color[0], (byte)mt.color[1], (byte)mt.color[2])); } return new SolidColorBrush(Root.RE.EColor[code]); } } // 獲取當前事件在UI上要展示的顏色
        // 獲取復數TAB
        public string DeepText { get { string prefix = "";int depth = Deep;for (int i = 0; i < depth; i++) { if (i == depth - 1) { if (code == -77) { prefix += "└"; } else { prefix += "│"; } } else { prefix += "│"; } }; return prefix; } }
        // 獲取的文本描述,用於TreeView 中
        public string EventText { get { return ToString(); } }
        
        // 事件轉文本,一個事件使用一行
        public override string ToString()
        {
            // Each branch builds value, though the module branch may instead return early; codes
            // with no branch of their own fall to the table-driven else at the end.
            string value = "";
            // Codes -77 and -78 render fixed block-end text without reading args, so they work
            // with an empty args array.
            if (code == -77)
            {
                value = "    │" + Root.RF.T("当前事件结束关键词： 其他事件块");
            }
            else if (code == -78)
            {
                value = "│   └" + "当前事件块结束";
            }
            else if (code == 101)
            {
                // Needs at least four args: args[1] picks between a fixed label and args[2], and
                // args[3] is always appended.
                value = Root.RF.T("文档内容编号") + ": ";
                if (args[1] == "false")
                {
                    value += Root.RF.T("文本指针管理块") + ", ID";
                }
                else
                {
                    value += args[2] + "";
                }
                value += args[3];
            }
            else if (code == 201)
            {
                value = Root.RF.T("显示文档内容") + ": " + args[0] + Root.RF.T("行");
            }
            else if (code == 202)
            {
                value = Root.RF.T("内容接受值") + ": ";
                // args[0] is the id of a value record; its type field then decides how args[1]
                // onward are read, and a null lookup leaves only the prefix and the showText
                // output.
                DValue v = Root.RF.FindValue(int.Parse(args[0]));
                value += ": " + DValue.showText(v) + "";
                if (v != null)
                {
                    // Type 0: args[1] is the operator flag and args[2] the operand; for "false"
                    // and "&" args[2] is another value id that is looked up and shown.
                    if (v.type == 0)
                    {
                        if (args[1] == "=")
                        {
                            // Both results of the ternary carry the same label and differ only by
                            // the leading space.
                            value += args[2] == "false" ? " " + Root.RF.T("是一个数值") + "" : Root.RF.T("是一个数值") + "";
                        }
                        else if (args[1] == "false")
                        {
                            value += " " + Root.RF.T("是一个内容接受值") + ": " + DValue.showText(Root.RF.FindValue(int.Parse(args[2]))) + "" + Root.RF.T("");
                        }
                        else if (args[1] == "&")
                        {
                            value += " " + Root.RF.T("是一个内容接受值") + ": " + DValue.showText(Root.RF.FindValue(int.Parse(args[2]))) + "" + Root.RF.T("包含");
                        }
                    }
                    else if (v.type == 1)
                    {
                        // Type 1: args[1] indexes this six-entry table, so it must be 0..5;
                        // args[2] is the flag and args[3] onward the operand.
                        string[] names = { "内部程序值", "文档内容编号", "GameData", "局部文本值", "自定义属性值", "标记" };
                        value += " " + names[int.Parse(args[1])] + " ";
                        if (args[2] == "=")
                        {
                            value += args[3];
                        }
                        else if (args[2] == "false")
                        {
                            value += ": " + DValue.showText(Root.RF.FindValue(int.Parse(args[3]))) + "";
                        }
                        else if (args[2] == "&")
                        {
                            value += Root.RF.T("包含") + ": " + args[3] + ", " + args[4] + "]";
                        }
                        else if (args[2] == "R")
                        {
                            // The "R" form passes three shorts (args[3], args[4], args[5]) to
                            // makeGameDataText; for example "0","12","0" shows the name of item 12
                            // followed by the ownership label.
                            value += makeGameDataText(short.Parse(args[3]), short.Parse(args[4]), short.Parse(args[5]));
                        }
                    }
                    else if (v.type == 2)
                    {
                        value += " " + Root.RF.T("根据目标值决定执行的类型") + ": " + args[1];
                    }
                }
            }
            else if (code == 203)
            {
                // Uses only the first entry of the EText row as a prefix and lets the condition
                // object built from this event produce the rest, so the arg layout here is
                // whatever DEvent2DIf expects.
                string[] names = Root.RE.EText[code];
                value = names[0];
                value += Trigger.TIf.DEvent2DIf(this).getShowText();
            }
            else if (code == 206)
            {
                value = Root.RF.T("调用事件编号") + ": ";
                DSet.DSetEvent e = null;
                // gameType 2 looks the event id up in NowSettingAVG; any other game type uses
                // NowSetting.
                if (Root.RV.NowProject.gameType == 2)
                {
                    e = Root.RV.NowSettingAVG.FindEventId(int.Parse(args[0]));
                }
                else
                {
                    e = Root.RV.NowSetting.FindEventId(int.Parse(args[0]));
                }
                if (e != null)
                {
                    value += ": " + e.name + "";
                }
                else
                {
                    value += Root.RF.T("未设置事件编号");
                }
            }
            else if (code == 207)
            {
                // args[4] is shown first, then args[0] chooses between two labels for the same
                // triple args[1..3]; any other flag value adds nothing after args[4].
                value = Root.RF.T("归类") + ": " + args[4] + "";
                if (args[0] == "=")
                {
                    value += Root.RF.T("事件ID") + " [" + args[1] + ", " + args[2] + ", " + args[3] + "]";
                }
                else if (args[0] == "false")
                {
                    value += Root.RF.T("事件指针") + " [" + args[1] + ", " + args[2] + ", " + args[3] + "]";
                }
            }
            else if (code == 210)
            {
                value = Root.RF.T("揭示停留帧") + ": ";
                // Same pattern as code 207 with a pair instead of a triple.
                if (args[0] == "=")
                {
                    value += Root.RF.T("事件ID") + " [" + args[1] + ", " + args[2] + "]";
                }
                else if (args[0] == "false")
                {
                    value += Root.RF.T("事件指针") + " [" + args[1] + ", " + args[2] + "]";
                }
            }
            else if (code == 211)
            {
                value = Root.RF.T("等待") + ": ";
                // args[0] must be 0..8 to index this nine-entry table, and args[1] must be 0 or 1
                // for the Off/On pair.
                string[] names = { "一帧", "两帧", "三帧", "四帧", "五帧", "六帧", "七帧", "八帧", "归零圈" };
                value += " " + names[int.Parse(args[0])];
                string[] onOff = { "Off", "On" };
                value += " " + Root.RF.T("是一个数值") + " " + onOff[int.Parse(args[1])];
            }
            else if (code == 220)
            {
                // CG and BGM ids are looked up in NowSettingAVG whatever the project's game type;
                // a missing record shows the unknown label instead of the id.
                DSetCG cg = Root.RV.NowSettingAVG.FindCGId(int.Parse(args[0]));
                string cgName = Root.RF.T("未知");
                if (cg != null)
                {
                    cgName = cg.name;
                }
                value = Root.RF.T("载入CG编号") + ": " + cgName;
            }
            else if (code == 221)
            {
                DSetBGM bgm = Root.RV.NowSettingAVG.FindBGMId(int.Parse(args[0]));
                string bgmName = Root.RF.T("未知");
                if (bgm != null)
                {
                    bgmName = bgm.name;
                }
                value = Root.RF.T("载入BGM编号") + ": " + bgmName;
            }
            else if (code == 222)
            {
                value = Root.RF.T("载入记录") + ": ";
                // With "false", args[1] is a story id looked up in the project and shown
                // zero-padded to four digits, so id 7 appears as "0007"; if no story matches, only
                // the prefix remains. Any other flag shows args[1] raw.
                if (args[0] == "false")
                {
                    DStory s = Root.RV.NowProject.findStory(int.Parse(args[1]));
                    if (s != null)
                    {
                        value += s.id.ToString("0000") + ": " + s.name;
                    }
                }
                else
                {
                    value += Root.RF.T("记录编号") + "[" + args[1] + "]";
                }
            }
            else if (code == 301)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + ": " + args[0] + ", ";
                value += Root.RF.T("选择项") + ": " + args[1] + ", " + args[2] + ", " + args[3] + ", " + args[4] + "]";
            }
            else if (code == 302)
            {
                // The "=" form leaves args[0] out of the text; otherwise args[0], args[1] and
                // args[2] are all shown.
                if (args[0] == "=")
                {
                    value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + " " + Root.RF.T("将窗口") + ": " + args[1] + ", " + Root.RF.T("窗口设定为") + ": " + args[2] + "]";
                }
                else
                {
                    value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + ": " + args[0] + ", " + Root.RF.T("将窗口") + ": " + args[1] + ", " + Root.RF.T("窗口设定为") + ": " + args[2] + "]";
                }
            }
            else if (code == 303)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + ": " + args[0] + ", " + Root.RF.T("选择项") + ": " + args[1] + ", " + args[2] + ", " + args[3] + ", " + args[4] + "]";
            }
            else if (code == 304)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + ": " + args[0] + "]";
            }
            else if (code == 305)
            {
                // args[0] indexes this five-entry table, so it must be 0..4.
                string[] names = { Root.RF.T("无"), Root.RF.T("暂停"), Root.RF.T("唤醒"), Root.RF.T("删除"), Root.RF.T("击落") };
                value = Root.RF.T("条件选项") + ": " + names[int.Parse(args[0])];
            }
            else if (code == 306)
            {
                // Needs twelve args (indices 0..11); args[1], args[3], args[4] and args[11] are
                // flags that choose labels, the rest are shown as they are.
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("编号") + "[" + args[0] + ": " + (args[1] == "false" ? Root.RF.T("记录编号") + "[" : "[") + args[2] + ": " + (args[3] == "=" ? Root.RF.T("整体扫描") : Root.RF.T("事件扫描")) + " " + Root.RF.T("坐标") + (args[4] == "false" ? Root.RF.T("记录编号") + "[" : "[") + args[5] + ", " + args[6] + ": " + Root.RF.T("反色") + "[" + args[7] + ": " + args[8] + ": " + Root.RF.T("锁") + "[" + args[9] + ": " + Root.RF.T("锁上") + "[" + args[10] + ": " + (args[11] == "false" ? Root.RF.T("大师") : "");
            }
            else if (code == 307)
            {
                // Same twelve-argument layout as code 306, except args[2] is a flag choosing
                // between two texts rather than a shown value.
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("编号") + "[" + args[0] + ": " + Root.RF.T("弹窗") + "[" + args[1] + ": " + (args[2] == "false" ? Root.RF.T("显示文档内容") : Root.RF.T("")) + " " + (args[3] == "=" ? Root.RF.T("整体扫描") : Root.RF.T("事件扫描")) + " " + Root.RF.T("坐标") + (args[4] == "false" ? Root.RF.T("记录编号") + "[" : "[") + args[5] + ", " + args[6] + ": " + Root.RF.T("反色") + "[" + args[7] + ": " + args[8] + ": " + Root.RF.T("锁") + "[" + args[9] + ": " + Root.RF.T("锁上") + "[" + args[10] + ": " + (args[11] == "false" ? Root.RF.T("大师") : "");
            }
            else if (code == 308)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("编号") + "[" + args[0] + "]";
            }
            else if (code == 309)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + "[" + args[0] + ", " + args[1] + ": " + Root.RF.T("弹窗") + "[" + args[2] + "]";
            }
            else if (code == 311)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("编号") + ": " + args[0] + "] ";
                // args[1] "=" means args[2] is a target code, where "z" and "y" pick fixed labels
                // and anything else is shown as a numbered character; "false" shows args[2] after
                // a different label.
                if (args[1] == "=")
                {
                    if (args[2] == "z")
                    {
                        value += Root.RF.T("我") + " ";
                    }
                    else if (args[2] == "y")
                    {
                        value += Root.RF.T("敌人") + " ";
                    }
                    else
                    {
                        value += Root.RF.T("角色") + Root.RF.T("编号") + ": " + args[2] + "] ";
                    }
                }
                else if (args[1] == "false")
                {
                    value += Root.RF.T("将角色") + ": " + args[2] + "] ";
                }
                // args[3] is an animation id looked up in NowRes; code 314 resolves its animation
                // through the AVG setting instead.
                DResAnimBase anim = Root.RV.NowRes.FindResAnim(short.Parse(args[3]));
                if (anim != null)
                {
                    value += Root.RF.T("动画") + ": " + anim.name + "";
                }
                else
                {
                    value += Root.RF.T("未设置动画风格");
                }
                // args[4] equal to "false" adds the loop label; any other value adds nothing.
                if (args[4] == "false")
                {
                    value += Root.RF.T("循环");
                }
            }
            else if (code == 313)
            {
                if (args[0] == "=")
                {
                    value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + " " + Root.RF.T("将窗口") + ": " + args[1] + ", " + Root.RF.T("窗口设定为") + ": " + args[2] + "]";
                }
                else
                {
                    value = Root.RF.T("条件选项") + ": " + Root.RF.T("弹窗") + ": " + args[0] + ", " + Root.RF.T("将窗口") + ": " + args[1] + ", " + Root.RF.T("窗口设定为") + ": " + args[2] + "]";
                }
            }
            else if (code == 314)
            {
                value = Root.RF.T("条件选项") + ": " + Root.RF.T("编号") + ": " + args[0] + "] ";
                // The animation id is resolved through NowSettingAVG.FindAnimId, and args[2] and
                // args[3] are then appended as raw values.
                DResAnimBase anim = Root.RV.NowSettingAVG.FindAnimId(short.Parse(args[1]));
                if (anim != null)
                {
                    value += Root.RF.T("动画") + ": " + anim.name + "] ";
                }
                else
                {
                    value += Root.RF.T("未设置动画风格");
                }
                value += args[2] + ", " + args[3];
                if (args[4] == "false")
                {
                    value += Root.RF.T("循环");
                }
            }
            else if (code == 401)
            {
                value = Root.RF.T("设置窗口");
                // args[0] uses the same "z"/"y"/number target encoding as code 311, and args[1..3]
                // are independent "false" flags, each adding its own label, so all three can
                // appear together.
                if (args[0] == "z")
                {
                    value += Root.RF.T("我") + ": ";
                }
                else if (args[0] == "y")
                {
                    value += Root.RF.T("敌人") + ": ";
                }
                else
                {
                    value += Root.RF.T("角色") + Root.RF.T("编号") + "[" + args[0] + ": ";
                }
                if (args[1] == "false")
                {
                    value += Root.RF.T("将窗口") + ": ";
                }
                if (args[2] == "false")
                {
                    value += Root.RF.T("窗口的") + ": ";
                }
                if (args[3] == "false")
                {
                    value += Root.RF.T("插画");
                }
            }
            else if (code == 411)
            {
                value = Root.RF.T("设置事件窗口");
                // Same flag handling as code 401, but the target is shown as the raw args[0] in
                // brackets.
                value += "[" + args[0] + "]";
                if (args[1] == "false")
                {
                    value += Root.RF.T("将窗口") + ": ";
                }
                if (args[2] == "false")
                {
                    value += Root.RF.T("窗口的") + ": ";
                }
                if (args[3] == "false")
                {
                    value += Root.RF.T("插画");
                }
            }
            else if (code == 4101)
            {
                value = Root.RF.T("初始化行动值") + ": ";
                // args[0] indexes this eight-entry table (0..7); args[2] "=" shows one label and
                // any other value shows the other.
                string[] names = { Root.RF.T("睡眠值"), Root.RF.T("睡眠倒计时"), Root.RF.T("饥饿值"), Root.RF.T("饥饿倒计时"), Root.RF.T("饱食值"), Root.RF.T("饱食倒计时"), Root.RF.T("饮料值"), Root.RF.T("饮料倒计时") };
                value += names[int.Parse(args[0])] + "[" + args[1] + ": " + (args[2] == "=" ? Root.RF.T("否") : Root.RF.T("是"));
            }
            else if (code == 4102)
            {
                value = Root.RF.T("更新怪物数据") + ": ";
                value += " 随" + args[0] + " 是 " + args[1] + ": " + (args[2] == "=" ? Root.RF.T("否") : Root.RF.T("是"));
            }
            else if (code == 4106)
            {
                value = Root.RF.T("设置控制角色") + ": ";
                // gameType 0 resolves the actor through FindResActor and 1 through
                // FindResActorARPG; any other game type leaves only the prefix.
                if (Root.RV.NowProject.gameType == 0)
                {
                    DResActor actor = Root.RV.NowRes.FindResActor(short.Parse(args[0]));
                    if (actor != null)
                    {
                        value += actor.name;
                    }
                    else
                    {
                        value += Root.RF.T("未设置控制角色") + "[" + args[0] + "]";
                    }
                }
                else if (Root.RV.NowProject.gameType == 1)
                {
                    DResActorARPG actor = Root.RV.NowRes.FindResActorARPG(short.Parse(args[0]));
                    if (actor != null)
                    {
                        value += actor.name;
                    }
                    else
                    {
                        value += Root.RF.T("未设置控制角色") + "[" + args[0] + "]";
                    }
                }
            }
            else if (code == 4107)
            {
                value = Root.RF.T("状态") + ": ";
                // The list is the game type's direction names followed by four fixed entries, so
                // the valid range of args[0] depends on gameType; with an N-entry direction list,
                // index N is the first fixed entry.
                List<string> names = new List<string>();
                if (Root.RV.NowProject.gameType == 0)
                {
                    names.AddRange(Root.RI.GAME_DIR_ACT);
                } else if (Root.RV.NowProject.gameType == 1)
                {
                    names.AddRange(Root.RI.GAME_DIR_RPG);
                }
                names.Add(Root.RF.T("不存檔"));
                names.Add(Root.RF.T("缓存空間A"));
                names.Add(Root.RF.T("缓存空間B"));
                names.Add(Root.RF.T("缓存空間C"));
                value += names[int.Parse(args[0])];
            }
            else if (code == 4111)
            {
                value = Root.RF.T("解释行动类型") + ": ";
                // gameType picks the name lookup for the action id; other game types add nothing
                // after the prefix. Code 4121 below repeats this with a different prefix.
                if (Root.RV.NowProject.gameType == 0)
                {
                    value += Root.RI.GET_GAME_ACTION_TYPE(int.Parse(args[0]));
                }
                else if (Root.RV.NowProject.gameType == 1)
                {
                    value += Root.RI.GET_GAME_ACTION_TYPE_ARPG(int.Parse(args[0]));
                }
            } else if (code == 4121)
            {
                value = Root.RF.T("更新行动类型") + ": ";
                if (Root.RV.NowProject.gameType == 0)
                {
                    value += Root.RI.GET_GAME_ACTION_TYPE(int.Parse(args[0]));
                }
                else if (Root.RV.NowProject.gameType == 1)
                {
                    value += Root.RI.GET_GAME_ACTION_TYPE_ARPG(int.Parse(args[0]));
                }
            }
            else if (code == 4118)
            {
                value = Root.RF.T("初始化碰撞判定面板") + ": ";
                // The block id is parsed as a short; a missing block shows the fallback label with
                // the raw id.
                DResBaseBlock block = Root.RV.NowRes.FindResBlock(short.Parse(args[0]));
                if (block != null)
                {
                    value += block.name;
                }
                else
                {
                    value += Root.RF.T("未设置碰撞判定面板") + "[" + args[0] + "]";
                }
            }
            else if (code == 402)
            {
                // args[0] indexes this ten-entry table (0..9); one entry is a literal not passed
                // through T.
                string[] names = { Root.RF.T("选择路线"), "大师", Root.RF.T("步数"), Root.RF.T("开始的时间"), Root.RF.T("杀死的数量"), Root.RF.T("最后一次杀死的怪物"), Root.RF.T("获友推荐的道具"), Root.RF.T("使用过的道具"), Root.RF.T("窗口设定为"), Root.RF.T("存储点馆") };
                value = Root.RF.T("发动家") + ": " + names[int.Parse(args[0])] + "[" + args[1] + "]";
            }
            else if (code == 403)
            {
                value = Root.RF.T("设置战斗行动");
                // args[0] "=" names a character by args[1]; any other value shows the self label
                // and ignores args[1]. args[2] "=" shows R, anything else G, then args[3] in
                // brackets.
                if (args[0] == "=")
                {
                    value += Root.RF.T("将角色") + args[1] + " ";
                }
                else
                {
                    value += Root.RF.T("我") + " ";
                }

                value += (args[2] == "=" ? "R" : "G") + "[" + args[3] + "]";
            }
            else if (code == 404)
            {
                value = Root.RF.T("设置战斗行动技能") + ": ";
                value += args[0] == "=" ? Root.RF.T("是技能编号") : Root.RF.T("");
                // The skill lookup uses args[1] as a short; args[0] only chooses whether a leading
                // label is shown.
                DSetSkill skill = Root.RV.NowSetting.FindSkillId(short.Parse(args[1]));
                if (skill != null)
                {
                    value += "[" + skill.name + "]";
                }
                else
                {
                    value += Root.RF.T("") + "[" + args[1] + "]";
                }
            }
            else if (code == 405)
            {
                value = Root.RF.T("设置战斗行动增益") + ": ";
                // Target encoding matches code 403; args[2] chooses between the remove and add
                // labels and args[3] is the state id.
                if (args[0] == "=")
                {
                    value += Root.RF.T("将角色") + args[1] + " ";
                }
                else
                {
                    value += Root.RF.T("我") + " ";
                }
                value += args[2] == "=" ? Root.RF.T("解除") : Root.RF.T("添加");
                DSetState state = Root.RV.NowSetting.FindStateId(short.Parse(args[3]));
                if (state != null)
                {
                    value += "[" + state.name + "]";
                }
                else
                {
                    value += Root.RF.T("") + "[" + args[3] + "]";
                }
            }
            else if (code == 406)
            {
                value = Root.RF.T("设置战场图块") + ": ";
                DSActor actor = Root.RV.NowSetting.FindActorId(short.Parse(args[0]));
                if (actor != null)
                {
                    // args[1] "false" adds the auto-position label after the actor name.
                    value += "[" + actor.name + ": " + (args[1] == "false" ? Root.RF.T("自动定位") : "");
                } else
                {
                    value += Root.RF.T("角色不存在") + "[" + args[0] + "]";
                }
            }
            else if (code == 407)
            {
                // args[0] decides both the category label and which table args[1] is looked up in:
                // "=" uses arms, anything else armor.
                value = Root.RF.T("战斗获取资源包") + ": " + (args[0] == "=" ? Root.RF.T("武器") : Root.RF.T("防盗")) + " ";

                if (args[0] == "=")
                {
                    DSetArms arms = Root.RV.NowSetting.FindArmsId(short.Parse(args[1]));
                    if (arms != null)
                    {
                        value += "[" + arms.name + "]";
                    }
                    else
                    {
                        value += Root.RF.T("武器编号") + "[" + args[1] + "]";
                    }
                }
                else
                {
                    DSetArmor armor = Root.RV.NowSetting.FindArmorId(short.Parse(args[1]));
                    if (armor != null)
                    {
                        value += "[" + armor.name + "]";
                    }
                    else
                    {
                        value += Root.RF.T("防盗编号") + "[" + args[1] + "]";
                    }
                }
            }
            else if (code == 412)
            {
                // args[1] and args[2] are each "false"/other flags choosing between two labels.
                value = Root.RF.T("更新角色战斗能力") + "[" + args[0] + ": ";
                value += args[1] == "false" ? Root.RF.T("以子弹") : Root.RF.T("以我的攻击速度");
                value += " ";
                value += args[2] == "false" ? Root.RF.T("全部恢复") : Root.RF.T("添加NIS模式");
            }
            else if (code == 413)
            {
                value = Root.RF.T("设置战斗模式") + "[" + args[0] + ": ";
            }
            else if (code == 414)
            {
                value = Root.RF.T("设置战斗行动面板") + "[" + args[3] + ": " + Root.RF.T("本次进入战场") + "[" + args[1] + ", " + args[2] + "]";
            }
            else if (code == 415)
            {
                value = Root.RF.T("动画") + " ";
                if (args[0] == "z")
                {
                    value += "[" + Root.RF.T("我") + "]";
                }
                else if (args[0] == "y")
                {
                    value += "[" + Root.RF.T("敌人") + "]";
                }
                else
                {
                    value += Root.RF.T("角色") + Root.RF.T("编号") + "[" + args[0] + "]";
                }

                value += " " + Root.RF.T("编号") + ": ";
                if (args[1] == "=")
                {
                    value += Root.RF.T("看家");
                }
                else if (args[1] == "false")
                {
                    value += Root.RF.T("受潮");
                }
                else if (args[1] == "&")
                {
                    value += Root.RF.T("");
                }

                value += "]";
            }
            else if (code == 601)
            {
                value = Root.RF.T("战斗获得道具") + ": ";
                // Unlike most codes, args here is a variable-length list; each entry is "kind|id",
                // split on '|', where kind "=" is an item, "false" arms and "&" armor, so "=|5"
                // shows item 5's name. Entries with any other kind add nothing.
                for (int i = 0; i < args.Length; i++)
                {
                    string[] s = args[i].Split('|');
                    if (s[0] == "=")
                    {
                        DSetItem item = Root.RV.NowSetting.FindItemId(short.Parse(s[1]));
                        if (item != null)
                        {
                            value += item.name + ": ";
                        }
                        else
                        {
                            value += Root.RF.T("未设置道具") + "[" + s[1] + "]";
                        }
                    }
                    else if (s[0] == "false")
                    {
                        DSetArms arms = Root.RV.NowSetting.FindArmsId(short.Parse(s[1]));
                        if (arms != null)
                        {
                            value += arms.name + ": ";
                        }
                        else
                        {
                            value += Root.RF.T("未设置武器") + "[" + s[1] + "]";
                        }
                    }
                    else if (s[0] == "&")
                    {
                        DSetArmor armor = Root.RV.NowSetting.FindArmorId(short.Parse(s[1]));
                        if (armor != null)
                        {
                            value += armor.name + ": ";
                        }
                        else
                        {
                            value += Root.RF.T("未设置防盗") + "[" + s[1] + "]";
                        }
                    }
                }
            }
            else if (code == 602)
            {
                // args[0] indexes this four-entry table (0..3).
                string[] names = { Root.RF.T("战斗"), Root.RF.T("BOSS战斗"), Root.RF.T("归类战斗"), Root.RF.T("枯木死战") };
                value = Root.RF.T("战斗") + ": " + names[int.Parse(args[0])];
            }
            else if (code == 607)
            {
                value = Root.RF.T("战斗失败并获得物资") + ": ";
                // Same kind encoding as code 601, but read from args[0] and args[1] directly
                // instead of a split string; args[2] is appended as the reason.
                if (args[0] == "=")
                {
                    DSetItem item = Root.RV.NowSetting.FindItemId(short.Parse(args[1]));
                    if (item != null)
                    {
                        value += item.name + ": ";
                    }
                    else
                    {
                        value += Root.RF.T("未设置道具") + "[" + args[1] + "]";
                    }
                }
                else if (args[0] == "false")
                {
                    DSetArms arms = Root.RV.NowSetting.FindArmsId(short.Parse(args[1]));
                    if (arms != null)
                    {
                        value += arms.name + ": ";
                    }
                    else
                    {
                        value += Root.RF.T("未设置武器") + "[" + args[1] + "]";
                    }
                }
                else if (args[0] == "&")
                {
                    DSetArmor armor = Root.RV.NowSetting.FindArmorId(short.Parse(args[1]));
                    if (armor != null)
                    {
                        value += armor.name + ": ";
                    }
                    else
                    {
                        value += Root.RF.T("未设置防盗") + "[" + args[1] + "]";
                    }
                }
                value += " " + Root.RF.T("因为") + "[" + args[2] + "]";
            }
            else if (code == 608)
            {
                value = Root.RF.T("战斗准备好了知识物资吗") + ": ";
                string[] names = { Root.RF.T("睡眠"), Root.RF.T("睡眠"), Root.RF.T("睡眠"), Root.RF.T("睡眠"), Root.RF.T("动画"), Root.RF.T("防盗"), Root.RF.T("医药品"), Root.RF.T("饮料"), Root.RF.T("医药品") };
                // pickedCount counts arguments equal to "=", and picked collects their labels,
                // each followed by ", ".
                int pickedCount = 0;
                string picked = "";
                // Each argument is a flag matched by position to names. More than nine arguments
                // would index past the table.
                for (int i = 0; i < args.Length; i++)
                {
                    if (args[i] == "=")
                    {
                        picked += names[i] + ", ";
                        pickedCount += 1;
                    }
                }
                // None picked shows one label, every argument picked shows another, and a partial
                // pick lists the picked labels; for args {"=","x","="} the output is the labels at
                // indices 0 and 2.
                if (pickedCount == 0)
                {
                    value += Root.RF.T("添加有医药品也要做点");
                }
                else if (pickedCount >= args.Length)
                {
                    value += Root.RF.T("已确定准备好了一切");
                }
                else
                {
                    value += picked;
                }
            }
            else if (code == 609)
            {
                // Starts with a default label and overwrites it with each match, so when both
                // loops match, the last mod match wins.
                string uiName = Root.RF.T("已确定");
                for (int i = 0; i < Root.RV.UIs.uis.Count; i++)
                {
                    // Project UIs match when args[0] equals the UI id as text, e.g. "3".
                    if (args[0] == Root.RV.UIs.uis[i].id.ToString() + "")
                    {
                        uiName = Root.RV.UIs.uis[i].name;
                    }
                }
                for (int i = 0; i < Root.RV.Mods.mods.Count; i++)
                {
                    garneLix.SelfUI.Data.DUI uis = Root.RV.Mods.mods[i].uis;
                    for (int j = 0; j < uis.uis.Count; j++)
                    {
                        // Mod UIs match on the mod key, an underscore and the UI id, so key "abc"
                        // with id 3 matches "abc_3", and the mod project's name is added in
                        // brackets.
                        if (args[0] == Root.RV.Mods.mods[i].key + "_" + uis.uis[j].id)
                        {
                            uiName = uis.uis[j].name + " [" + Root.RV.Mods.mods[i].project.name + "]";
                        }
                    }
                }
                value = string.Format(Root.RF.T("设置战斗UI编号: {0} 为展示的UI"), uiName);
            }
            else if (code == 701)
            {
                // The format receives args 0, 1, 4, 5, 6, 7, 9 and 8 in that order, so {0}..{5}
                // show args 0, 1, 4, 5, 6 and 7; string.Format ignores the two extra values, but
                // args[8] and args[9] are still read, so args needs at least ten entries.
                value = string.Format(Root.RF.T("开始后: {0}回合随机增加: {1}-{2}行动值 回合{3}行动值 -{4}之间 {5}行动值"), args[0], args[1], args[4], args[5], args[6], args[7], args[9], args[8]);
            }
            else if (code == 702)
            {
                value = string.Format(Root.RF.T("回合{0}显示结束"), args[0]);
            }
            else if (code == 704)
            {
                value = string.Format(Root.RF.T("切换UI编号: {0} 动画编号: {1}"), args[0], args[1]);
            }
            else if (code == 705)
            {
                string more = args[2];
                // With args[1] "R" the data part shows args[2] and args[3]; otherwise only
                // args[2]. args[1] itself is never shown.
                if (args[1] == "R")
                {
                    more = args[2] + ", " + args[3];
                }
                value = string.Format(Root.RF.T("更新战斗属性UI编号: {0} 数据: {1}"), args[0], more);
            }
            else if (code == 706)
            {
                value = string.Format(Root.RF.T("切换角色状态UI编号: {0} NIS: {1} 状态: {2}"), args[0], args[1], args[2]);
            }
            else if (code == 707)
            {
                value = string.Format(Root.RF.T("获得角色图标UI编号: {0} 数据: {1}"), args[0], args[2]);
            }
            else if (code == 708)
            {
                // Drops args[0] (the UI id) and renders the remaining args as a temporary code-203
                // event, so the log text reuses the condition text builder; for args {"4","a","b"}
                // the condition sees {"a","b"}. Needs args.Length >= 1, else the array size is
                // negative and the allocation throws.
                string[] newArgs = new string[args.Length - 1];
                for (int i = 0; i < newArgs.Length; i++)
                {
                    newArgs[i] = args[i + 1];
                }
                // The temporary event has no parent and is not added to any tree.
                DEvent e = new DEvent();
                e.code = 203;
                e.args = newArgs;
                value = string.Format(Root.RF.T("发送战斗Log文本内容UI编号: {0} 数据: {1}"), args[0], Trigger.TIf.DEvent2DIf(e).getShowText());
            }
            else if (code == 710)
            {
                value = string.Format(Root.RF.T("开关角色图标显示UI编号: {0} 数据: {1}"), args[0], args[2]);
            }
            else if (code == 801)
            {
                // Codes 801 to 806 use fixed strings that are not passed through Root.RF.T.
                value = "游戏结束信号";
            }
            else if (code == 802)
            {
                value = string.Format("转换文本 {0} = {1} ({2})", args[0], args[1], args[3]);
            }
            else if (code == 803)
            {
                // args[0] "=" shows B, any other value shows I, followed by args[1] and args[2].
                value = string.Format("读取切片QR码给 {0} {1} {2} I=F B=V", args[0] == "=" ? "B" : "I", args[1], args[2]);
            } else if (code == 804)
            {
                // {0} appears twice, so args[0] is shown twice and only one argument is needed.
                value = String.Format("读写资料 B = {0} ({0})", args[0]);
            } else if (code == 805)
            {
                value = string.Format("保存资料 {0}", args[0]);
            } else if (code == 806)
            {
                value = string.Format("下载图片 {0} -> {1}", args[0], args[1]);
            } else if (code == -32286)
            {
                // args[0] holds two keys separated by 'Φ': the mod key and the trigger key inside
                // that mod. TextColor does the same lookup to pick the trigger's colour.
                string[] parts = args[0].Split('Φ');
                garneLix.Data.DMods.Mod m = Root.RV.Mods.findMod(parts[0]);
                // An unknown mod or trigger returns the fallback label at once instead of the
                // partly built value.
                if (m == null) { return Root.RF.T("未知模块"); }
                garneLix.mod.DModTrigger mt = m.project.FindTrigger(parts[1]);
                if (mt == null) { return Root.RF.T("未知模块"); }
                value += mt.name;
                // Remaining args are formatted one by one with the trigger's argument type at the
                // same position (args[i + 1] with mt.args[i]), then inserted into the trigger's
                // own format text; a type-3 argument "false" fills its slot with ON.
                if (args.Length > 1)
                {
                    value += ": ";
                    string[] datas = new string[args.Length - 1];
                    for (int i = 0; i < datas.Length; i++)
                    {
                        datas[i] = FMod(args[i + 1], mt.args[i].type);
                    }
                    value += string.Format(mt.text, datas);
                }
            }
            #region old
            else
            {
                // Table-driven rendering: entry 0 of the EText row is the prefix and every later
                // entry is an index into args written as text. For a row {"P","2","0"} the result
                // is "P" + args[2] + ", " + args[0]; newlines in args become spaces so the text
                // stays on one line.
                string[] names = Root.RE.EText[code];
                value = names[0];
                for (int i = 1; i < names.Length; i++)
                {
                    // The last index gets no trailing separator.
                    if (i == names.Length - 1)
                    {
                        value += args[int.Parse(names[i])].Replace("\n", " ");
                    }
                    else
                    {
                        value += args[int.Parse(names[i])].Replace("\n", " ") + ", ";
                    }
                }
            }
            #endregion
            return value;
        }
        // 獲取模塊的描述文字
        string FMod(string value, int type)
        {
            // Maps one module argument to display text by its type code. Types 0, 1, 2, 4, 5, 10,
            // 11, 12 and 16 return the value unchanged, type 7 returns "", and any type not listed
            // returns "".
            if (type == 0)
            {
                return value;
            }
            else if (type == 1)
            {
                return value;
            }
            else if (type == 2)
            {
                return value;
            }
            else if (type == 3)// 开关
            {
                // Switch values show "ON" only for the string "false"; every other string,
                // including "true", shows "OFF".
                return value == "false" ? "ON" : "OFF";
            }
            else if (type == 4)
            {
                return value;
            }
            else if (type == 5)
            {
                return value;
            }
            else if (type == 6)// 方向
            {
                // Direction names come from the list for the current game type; for game types
                // other than 0 and 1 the list stays empty.
                List<string> dirNames = new List<string>();
                if (Root.RV.NowProject.gameType == 0)
                {
                    dirNames.AddRange(Root.RI.GAME_DIR_ACT);
                }
                else if (Root.RV.NowProject.gameType == 1)
                {
                    dirNames.AddRange(Root.RI.GAME_DIR_RPG);
                }
                // value is a zero-based index into the direction list.
                return dirNames[int.Parse(value)];
            }
            else if (type == 7)
            {
                return "";
            }
            else if (type == 8)
            {
                string text = "";
                // Same "z"/"y"/number target encoding as ToString codes 311 and 401, including the
                // trailing ": ".
                if (value == "z")
                {
                    text = Root.RF.T("我") + ": ";
                }
                else if (value == "y")
                {
                    text = Root.RF.T("敌人") + ": ";
                }
                else
                {
                    text = Root.RF.T("角色") + Root.RF.T("编号") + "[" + value + ": ";
                }
                return text;
            }
            else if (type == 9)// 游戏动作
            {
                return Root.RF.T("游戏动作") + Root.RF.T("编号") + "[" + value + "]";
            }
            else if (type == 10)
            {
                return value;
            }
            else if (type == 11)
            {
                return value;
            }
            else if (type == 12)
            {
                return value;
            }
            else if (type == 13)// 角色资源
            {
                // Types 13 to 15 look ids up in NowRes, while types 21 to 29 use NowSetting; each
                // of these lookups parses value as a short and shows a fallback label when nothing
                // is found.
                DResActor actor = Root.RV.NowRes.FindResActor(short.Parse(value));
                if (actor == null)
                {
                    return Root.RF.T("未知角色");
                }
                else
                {
                    return actor.name;
                }
            }
            else if (type == 14)// 图块资源
            {
                DResBaseBlock block = Root.RV.NowRes.FindResBlock(short.Parse(value));
                if (block == null)
                {
                    return Root.RF.T("未设置碰撞判定面板");
                }
                else
                {
                    return block.name;
                }
            }
            else if (type == 15)// 动画资源
            {
                DResAnimBase anim = Root.RV.NowRes.FindResAnim(short.Parse(value));
                if (anim == null)
                {
                    return Root.RF.T("未设置动画");
                }
                else
                {
                    return anim.name;
                }
            }
            else if (type == 16)
            {
                return value;
            }
            else if (type == 17)
            {
                // Types 17 to 20 all resolve value as an int value id and return its name, with
                // the same fallback.
                DValue variable = Root.RF.FindValue(int.Parse(value));
                if (variable == null)
                {
                    return Root.RF.T("未知接受值");
                }
                else
                {
                    return variable.name;
                }
            }
            else if (type == 18)
            {
                DValue variable = Root.RF.FindValue(int.Parse(value));
                if (variable == null)
                {
                    return Root.RF.T("未知接受值");
                }
                else
                {
                    return variable.name;
                }
            }
            else if (type == 19)
            {
                DValue variable = Root.RF.FindValue(int.Parse(value));
                if (variable == null)
                {
                    return Root.RF.T("未知接受值");
                }
                else
                {
                    return variable.name;
                }
            }
            else if (type == 20)
            {
                DValue variable = Root.RF.FindValue(int.Parse(value));
                if (variable == null)
                {
                    return Root.RF.T("未知接受值");
                }
                else
                {
                    return variable.name;
                }
            }
            else if (type == 21)// 角色
            {
                DSActor actor = Root.RV.NowSetting.FindActorId(short.Parse(value));
                if (actor == null)
                {
                    return Root.RF.T("未知角色");
                }
                else
                {
                    return actor.name;
                }
            }
            else if (type == 22)// 道具
            {
                DSetItem item = Root.RV.NowSetting.FindItemId(short.Parse(value));
                if (item == null)
                {
                    return Root.RF.T("未设置道具");
                }
                else
                {
                    return item.name;
                }
            }
            else if (type == 23)// 武器
            {
                DSetArms arms = Root.RV.NowSetting.FindArmsId(short.Parse(value));
                if (arms == null)
                {
                    return Root.RF.T("未知武器");
                }
                else
                {
                    return arms.name;
                }
            }
            else if (type == 24)// 防盗
            {
                DSetArmor armor = Root.RV.NowSetting.FindArmorId(short.Parse(value));
                if (armor == null)
                {
                    return Root.RF.T("未知防盗");
                }
                else
                {
                    return armor.name;
                }
            }
            else if (type == 25)// 怪物
            {
                DSEnemy enemy = Root.RV.NowSetting.FindEnemy(short.Parse(value));
                if (enemy == null)
                {
                    return Root.RF.T("未知怪物");
                }
                else
                {
                    return enemy.name;
                }
            }
            else if (type == 26)// 状态
            {
                DSetState state = Root.RV.NowSetting.FindStateId(short.Parse(value));
                if (state == null)
                {
                    return Root.RF.T("未知状态");
                }
                else
                {
                    return state.name;
                }
            }
            else if (type == 27)// 技能
            {
                DSetSkill skill = Root.RV.NowSetting.FindSkillId(short.Parse(value));
                if (skill == null)
                {
                    return Root.RF.T("未设置技能");
                }
                else
                {
                    return skill.name;
                }
            }
            else if (type == 28)// 子弹
            {
                DSetBullet bullet = Root.RV.NowSetting.FindBulletId(short.Parse(value));
                if (bullet == null)
                {
                    return Root.RF.T("未知子弹设定");
                }
                else
                {
                    return bullet.name;
                }
            }
            else if (type == 29)// 事件
            {
                // The event lookup here parses a short and uses NowSetting, unlike ToString code
                // 206, which switches to NowSettingAVG for game type 2.
                DSet.DSetEvent setEvent = Root.RV.NowSetting.FindEventId(short.Parse(value));
                if (setEvent == null)
                {
                    return Root.RF.T("未设置事件");
                }
                else
                {
                    return setEvent.name;
                }
            }
            return "";
        }
        // 獲取GAMEDATA模型的描述
        public static string makeGameDataText(short type, short s1, short s2)
        {
            // Builds the readable form of a GameData reference: type picks the category, s1 is the
            // id or sub-selector and s2 the field. Types 0 to 3 and the matched type-5 cases
            // return directly; types 4 and 6 accumulate into text, and anything unmatched returns
            // the empty text.
            string text = "";
            if (type == 0)
            {
                // Types 0, 1 and 2 use s1 as an item, arms or armor id and append the ownership
                // label; s2 is ignored.
                DSetItem item = Root.RV.NowSetting.FindItemId(s1);
                if (item != null)
                {
                    return item.name + " " + Root.RF.T("是否拥有");
                }
                else
                {
                    return Root.RF.T("未设置道具");
                }
            }
            else if (type == 1)
            {
                DSetArms arms = Root.RV.NowSetting.FindArmsId(s1);
                if (arms != null)
                {
                    return arms.name + " " + Root.RF.T("是否拥有");
                }
                else
                {
                    return Root.RF.T("未知武器");
                }
            }
            else if (type == 2)
            {
                DSetArmor armor = Root.RV.NowSetting.FindArmorId(s1);
                if (armor != null)
                {
                    return armor.name + " " + Root.RF.T("是否拥有");
                }
                else
                {
                    return Root.RF.T("未知防盗");
                }
            }
            else if (type == 3)
            {
                // s1 indexes this eleven-entry table, so it must be 0..10; two entries are the
                // literals R and G.
                string[] names = { Root.RF.T("步数"), Root.RF.T("开始的时间"), "R", "G", Root.RF.T("杀死的数量"), Root.RF.T("最后一次杀死的怪物"), Root.RF.T("获友推荐的道具"), Root.RF.T("使用过的道具"), Root.RF.T("窗口设定为"), Root.RF.T("存储点馆"), Root.RF.T("选择路线") };
                return Root.RF.T("自定义") + names[s1];
            }
            else if (type == 4)
            {
                // s1 -10 and -20 are special targets; any other s1 is shown as a character number
                // padded to four digits, so 25 becomes "0025".
                if (s1 == -10)
                {
                    text += Root.RF.T("我");
                }
                else if (s1 == -20)
                {
                    text += Root.RF.T("敌人");
                }
                else
                {
                    text = text + Root.RF.T("角色") + s1.ToString("0000");
                }
                text += ": ";
                // s2 0 and 1 pick the X and Y coordinate and 2 the state label; other values leave
                // only the target and ": ".
                if (s2 == 0)
                {
                    text = text + "X" + Root.RF.T("坐标");
                }
                else if (s2 == 1)
                {
                    text = text + "Y" + Root.RF.T("坐标");
                }
                else if (s2 == 2)
                {
                    text += Root.RF.T("状态");
                }
            }
            else if (type == 5)
            {
                // s1 0..3 each return a label; any other s1 falls out of the branch and returns
                // "".
                if (s1 == 0)
                {
                    return Root.RF.T("当前场景") + Root.RF.T("编号");
                }
                else if (s1 == 1)
                {
                    return Root.RF.T("动画");
                }
                else if (s1 == 2)
                {
                    return Root.RF.T("动态数据");
                }
                else if (s1 == 3)
                {
                    return Root.RF.T("图块");
                }
            }
            else if (type == 6)
            {
                // Unlike type 4, s1 is shown without padding and has no special negative values.
                text = text + Root.RF.T("将角色") + ": " + s1.ToString() + ": ";
                if (s2 == 0)
                {
                    text = text + "X" + Root.RF.T("坐标");
                }
                else if (s2 == 1)
                {
                    text = text + "Y" + Root.RF.T("坐标");
                }
                else if (s2 == 2)
                {
                    text += Root.RF.T("状态");
                }
            }
            return text;
        }
        #region 构造方法
        /// <summary>
        /// Creates an empty event with code 0 and no args; events starts null, so a new node counts
        /// as a leaf until a list is assigned.
        /// </summary>
        public DEvent(DEvent parent = null, bool autoAdd = false)
        {
            this.parent = parent;
            code = 0;
            args = new string[0];
            events = null;
            // autoAdd appends this node to parent.events at once; the parent's list must already
            // exist.
            if (autoAdd)
            {
                addParent();
            }
        }

        // 自动将当前事件添加到父级事件
        public void addParent(int index = -1)
        {
            // No parent means nothing happens. index -1 appends; any other index goes through
            // List.Insert, which throws ArgumentOutOfRangeException outside 0..Count.
            // parent.events must be non-null.
            if (parent != null)
            {
                if (index == -1)
                {
                    parent.events.Add(this);
                }
                else
                {
                    parent.events.Insert(index, this);
                }
            }
        }

        // 按照文件格式读取事件
        public void read(Root.ReadData rd)
        {
            // Reads in the same order save writes: code as short, arg count, each arg string, then
            // child count.
            code = rd.ReadShort();
            int argCount = rd.ReadInt();
            args = new string[argCount];
            for (int i = 0; i < args.Length; i++)
            {
                args[i] = rd.ReadString();
            }
            // A negative child count marks a node with a null child list and leaves events
            // untouched; zero or more creates a fresh list, even when empty.
            int childCount = rd.ReadInt();
            if (childCount >= 0)
            {
                events = new List<DEvent>();
                for (int i = 0; i < childCount; i++)
                {
                    // Each child is built with this as parent and read recursively before being
                    // added, so nested children are filled depth first and keep their saved order.
                    DEvent e = new DEvent(this);
                    e.read(rd);
                    e.parent = this;
                    events.Add(e);
                }
            }
        }

        // 将当前事件按照工程的格式保存
        public byte[] save()
        {
            // Writes code, arg count, each arg, then the child count followed by each child's
            // bytes recursively, the exact layout read expects.
            List<byte> bytes = new List<byte>();
            Root.WriteData.writeShort(bytes, code);
            Root.WriteData.writeInt(bytes, args.Length);
            for (int i = 0; i < args.Length; i++)
            {
                Root.WriteData.writeString(bytes, args[i]);
            }
            if (events == null)
            {
                // A null child list is written as a fixed negative count, which read treats as no
                // list; an empty list is written as 0 and restores as an empty list.
                Root.WriteData.writeInt(bytes, -3398);
            }
            else
            {
                Root.WriteData.writeInt(bytes, events.Count);
                for (int i = 0; i < events.Count; i++)
                {
                    bytes.AddRange(events[i].save());
                }
            }
            return bytes.ToArray();
        }

        // 複製
        public DEvent copy()
        {
            // The copy shares the original's parent reference but is not added to that parent's
            // events list.
            DEvent value = new DEvent();
            value.code = code;
            // args and events go through Root.RP.Copy; a null events list stays null on the copy.
            value.args = Root.RP.Copy(args);
            if (events != null)
            {
                value.events = Root.RP.Copy(events);
            }
            value.parent = parent;
            return value;
        }
        #endregion
        #region Methods
        // 將最簡資訊以外的應用於這個事件的參數
        public void updateArgs(DEvent evt)
        {
            // Assigns the other event's array reference, so both events then share the same args
            // array; code, events and parent are unchanged.
            args = evt.args;
        }

        // 在此事件之後更新所有其他事件
        public void updateEvents(DEvent evt)
        {
            // Takes over the other event's child list by reference; the children's parent fields
            // keep whatever they pointed to before.
            events = evt.events;
        }
        #endregion
    }

}
