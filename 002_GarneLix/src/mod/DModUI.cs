/*
 * Wraps one DUI block for a mod. The block is created empty or read from data, written back
 * through the same DUI, and can be merged into another DUI.
 */
using System;
using GarneLix.Root;
using garneLix.SelfUI.Data;

namespace garneLix.mod
{
    //MOD 自带的界面，存为一个 DUI 块
    [Serializable]
    public class DModUI
    {
        public DUI ui;

        public DModUI()
        {
            ui = new DUI("");
        }
        public DModUI(ReadData rd)
        {
            ui = new DUI(rd);
        }
        public byte[] write()
        {
            return ui.write();
        }
        // 把 MOD 的界面与控件加入给定的 DUI
        public void addUI(DUI target)
        {
            // The entries are appended rather than replaced, so the target's own entries stay
            // first and duplicates are not filtered.
            target.uis.AddRange(ui.uis);
            target.ctrls.AddRange(ui.ctrls);
        }
    }
}
