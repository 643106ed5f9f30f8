// Stand-in for CoreKit.External.GlobalAggregationAgent: the pay agent that sells through Google Play and
// PayerMax side by side. It would pay like any other agent here (through the hub's BillingStore); the hub
// makes only plain store agents, so none is installed.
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
