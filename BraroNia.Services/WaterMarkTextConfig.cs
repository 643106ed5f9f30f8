using UnityEngine;

/// <summary>
/// 水印文字配置类
/// 定义水印的样式、位置和内容配置
/// </summary>
public class WaterMarkTextConfig
{
    /// <summary>
    /// 水印位置枚举
    /// </summary>
    public enum Position
    {
        /// <summary>
        /// 左下角
        /// </summary>
        LeftBottom = 1,
        /// <summary>
        /// 右下角
        /// </summary>
        RightBottom = 2
    }

    /// <summary>
    /// 水印文字位置
    /// </summary>
    public Position WatermarkPosition { get; set; } = Position.LeftBottom;

    /// <summary>
    /// 水印文字内容
    /// 格式: "U{uid} P{pid} {env}"
    /// </summary>
    public string WatermarkTextFormat { get; set; } = "U{uid} P{pid} {env}";

    /// <summary>
    /// 左下角位置
    /// </summary>
    public Vector2 LeftBottomOffset { get; set; } = new Vector2(20, 20);

    /// <summary>
    /// 右下角位置
    /// </summary>
    public Vector2 RightBottomOffset { get; set; } = new Vector2(-20, 20);

    /// <summary>
    /// 文字大小
    /// </summary>
    public Vector2 WatermarkSize { get; set; } = new Vector2(400, 80);

    /// <summary>
    /// 字体大小
    /// </summary>
    public int FontSize { get; set; } = 20;

    /// <summary>
    /// 字体颜色
    /// </summary>
    public Color TextColor { get; set; } = new Color(0.3f, 0.3f, 0.3f, 0.8f);
}
