using System.Windows.Media;

namespace LanlaVo.Kozijnen.UI;

/// <summary>
/// Container for theme-specific colors.
/// </summary>
public class ThemeColors
{
    /// <summary>
    /// The background color used for panels.
    /// </summary>
    public Brush PanelBackground;
    /// <summary>
    /// The font color for most text.
    /// </summary>
    public Brush FontColor;
    /// <summary>
    /// The font color for inactive toggle button text.
    /// </summary>
    public Brush InactiveFontColor;
    /// <summary>
    /// The background color for active toggle buttons.
    /// </summary>
    public Brush ActiveButton;
    /// <summary>
    /// The border color for active toggle buttons.
    /// </summary>
    public Brush ActiveBorderBrush;
    /// <summary>
    /// The border color for inactive toggle buttons.
    /// </summary>
    public Brush InactiveBorderBrush;
}
