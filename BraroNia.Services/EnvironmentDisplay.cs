using CoreKit.Agent;
using UnityEngine;

/// <summary>
/// The watermark: WaterMarkTextConfig's text format filled from the WaterInfo that reaches the
/// agent hub (the environment tag from the core, the player ids from the account SDK).
/// </summary>
public class EnvironmentDisplay : MonoBehaviour
{
    private static EnvironmentDisplay _instance;

    public WaterMarkTextConfig _waterMarkTextConfig = new WaterMarkTextConfig();

    private string _uid;
    private string _pid;
    private string _env;

    /// <summary>
    /// The watermark as it is shown.
    /// </summary>
    public string Text { get; private set; }

    public static EnvironmentDisplay Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject(nameof(EnvironmentDisplay));
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<EnvironmentDisplay>();
            }

            return _instance;
        }
    }

    public static void Init(WaterMarkTextConfig config)
    {
        var display = Instance;
        display._waterMarkTextConfig = config ?? new WaterMarkTextConfig();
        var callback = AgentHub.Instance.Callback;
        callback.onEnvironmentTagChanged -= display.OnWaterInfo;
        callback.onEnvironmentTagChanged += display.OnWaterInfo;
        display.Refresh();
    }

    public static void ClearUserInfoWatermark()
    {
        var display = Instance;
        display._uid = null;
        display._pid = null;
        display.Refresh();
    }

    private void OnWaterInfo(WaterInfo info)
    {
        _env = info.tag ?? _env;
        _uid = info.uid ?? _uid;
        _pid = info.pid ?? _pid;
        Refresh();
    }

    private void Refresh()
    {
        Text = _waterMarkTextConfig.WatermarkTextFormat
            .Replace("{uid}", _uid ?? string.Empty)
            .Replace("{pid}", _pid ?? string.Empty)
            .Replace("{env}", _env ?? string.Empty)
            .Trim();
    }
}
