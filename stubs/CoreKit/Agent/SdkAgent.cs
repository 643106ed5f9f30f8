// Stand-in for CoreKit.Agent.SdkAgent and AgentConfig: the base of CoreKit's native agents, which the
// hub names as the sender of each callback.
using CoreKit.Config;

namespace CoreKit.Agent
{
    public class AgentConfig
    {
        public UniversalSdkType universalType;
    }

    public class SdkAgent
    {
        public AgentConfig agentConfig;
    }
}
