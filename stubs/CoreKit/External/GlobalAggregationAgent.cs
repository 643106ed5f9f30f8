// Stand-in for CoreKit.External.GlobalAggregationAgent: the pay agent that sells through Google Play and
// PayerMax side by side. It pays like any other agent here (through the hub's BillingStore); a test or
// run installs it with AgentHub.SetPayAgent for the pay type it stands for.
using CoreKit.Agent;
using CoreKit.Config;

namespace CoreKit.External
{
    public class GlobalAggregationAgent : BasePayAgent
    {
        public GlobalAggregationAgent(UniversalSdkType type, BillingStore store) : base(type, store)
        {
        }
    }
}
