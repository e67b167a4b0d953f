/*
 * Converts a condition branch between its stored event form and the DIf that the editor works on.
 * args[0] and args[1] hold the type and the haveElse flag, and each further arg holds one
 * condition in DIfItem's string form, so a round trip keeps the conditions in order.
 */
using GarneLix.Data;
using System.Collections.Generic;

namespace GarneLix.Trigger
{
    /// <summary>
    /// 条件分支（事件 203）与 DIf 的互相转换。参数：args[0] 为 type，args[1] 为 haveElse，
    /// 其后每个条件一项（DIfItem.if2s 的点式字符串）。编辑窗口部分不在此文件。
    /// </summary>
    public partial class TIf
    {
        public static DIf DEvent2DIf(DEvent evt)
        {
            DIf dif = new DIf();
            dif.type = int.Parse(evt.args[0]);
            dif.haveElse = bool.Parse(evt.args[1]);
            for (int i = 2; i < evt.args.Length; i++)
            {
                dif.items.Add(DIfItem.s2DifItem(evt.args[i]));
            }
            return dif;
        }

        // evt 为空时新建一个 203 事件
        public static DEvent DIf2DEvent(DIf dif, DEvent evt = null)
        {
            if (evt == null)
            {
                evt = new DEvent();
                evt.code = 203;
            }
            List<string> args = new List<string>();
            args.Add(dif.type.ToString());
            args.Add(dif.haveElse.ToString());
            for (int i = 0; i < dif.items.Count; i++)
            {
                args.Add(DIfItem.if2s(dif.items[i]));
            }
            // The whole args array is replaced, while the event's code and other fields are kept.
            evt.args = args.ToArray();
            return evt;
        }
    }
}
