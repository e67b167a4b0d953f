using System;
using GarneLix.Root;

namespace garneLix.SelfUI.Data
{
    /// <summary>
    /// 界面控件的基类。每个控件前写一个 Int16 种类：0 基本控件，1 按钮，2 选择框，3 区域。
    /// </summary>
    [Serializable]
    public class DUICtrlBase
    {
        public DUICtrlBase()
        {
        }

        /// <summary>
        /// Each subclass returns its own value, and read() must map that value back to the same
        /// class.
        /// </summary>
        protected virtual short kind()
        {
            return 0;
        }

        protected virtual void writeBody(WriteData wd)
        {
        }

        public byte[] write()
        {
            WriteData wd = new WriteData();
            // The kind comes before the body so that read() can pick the class before reading the
            // body.
            wd.aShort(kind());
            writeBody(wd);
            return wd.getByts();
        }

        public static DUICtrlBase read(ReadData rd)
        {
            short k = rd.ReadShort();
            if (k == 1)
            {
                return new DUIButton(rd);
            }
            if (k == 2)
            {
                return new DUICheck(rd);
            }
            if (k == 3)
            {
                return new DUIRegion(rd);
            }
            // Kind 0 or any unknown value yields a plain control and reads no body bytes.
            return new DUICtrlBase();
        }
    }
}
