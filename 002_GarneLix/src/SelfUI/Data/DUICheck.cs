using System;
using System.Collections.Generic;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 选择框组。布局：Int32 数量 + 每个选项（DUICheckMin）。
    /// </summary>
    [Serializable]
    public class DUICheck : DUICtrlBase
    {
        public List<DUICheckMin> checks;

        /// <summary>
        /// The kind Int16 has already been consumed by DUICtrlBase.read.
        /// </summary>
        public DUICheck(ReadData rd)
        {
            checks = new List<DUICheckMin>();
            int count = rd.ReadInt();
            for (int i = 0; i < count; i++)
            {
                checks.Add(new DUICheckMin(rd));
            }
        }

        protected override short kind()
        {
            // This must stay 2 to match DUICtrlBase.read.
            return 2;
        }

        protected override void writeBody(WriteData wd)
        {
            // A count of zero writes only the Int32 and reads back as an empty list.
            wd.aInt(checks.Count);
            for (int i = 0; i < checks.Count; i++)
            {
                wd.aByte(checks[i].write());
            }
        }
    }
}
