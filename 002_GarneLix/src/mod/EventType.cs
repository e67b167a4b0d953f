namespace garneLix.mod
{
    // 事件编号中 MOD 用到的部分
    public enum EventType : short
    {
        // MOD 指令：args[0] = MOD key + "Φ" + 指令 key，后面每个参数一项
        EvtMod = -32286
    }
}
