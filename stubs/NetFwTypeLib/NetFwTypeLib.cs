// Stand-in for the Windows Firewall COM interop (NetFwTypeLib, made by tlbimp from FirewallAPI.dll): only the
// interfaces and enums that ISocket.AddRuleForInbound names. The objects come from Type.GetTypeFromProgID,
// which needs Windows.
using System.Collections;

namespace NetFwTypeLib
{
    public enum NET_FW_RULE_DIRECTION_
    {
        NET_FW_RULE_DIR_IN = 1,
        NET_FW_RULE_DIR_OUT = 2
    }

    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_BLOCK = 0,
        NET_FW_ACTION_ALLOW = 1
    }

    public interface INetFwRule
    {
        string Name { get; set; }
        string Description { get; set; }
        NET_FW_RULE_DIRECTION_ Direction { get; set; }
        int Protocol { get; set; }
        string ApplicationName { get; set; }
        NET_FW_ACTION_ Action { get; set; }
        bool Enabled { get; set; }
    }

    public interface INetFwRules : IEnumerable
    {
        void Add(INetFwRule rule);
    }

    public interface INetFwPolicy2
    {
        INetFwRules Rules { get; }
    }
}
