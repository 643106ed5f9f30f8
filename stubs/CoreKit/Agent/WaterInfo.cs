// Stand-in for CoreKit.Agent.WaterInfo: the environment tag and player shown in the hub's watermark.
namespace CoreKit.Agent
{
    public class WaterInfo
    {
        public string tag;
        public string pid;
        public string uid;
    }
}
