/*
 * Groups six public WPF brush fields for panel, font, button and border colours, read and assigned
 * directly with no defaults or checks.
 */
using System.Windows.Media;

namespace LanlaVo.Invalshoek.UI {
    public class ThemeColors {
        public System.Windows.Media.Brush PanelBackground;
        public System.Windows.Media.Brush FontColor;
        public System.Windows.Media.Brush InactiveFontColor;
        public System.Windows.Media.Brush ActiveButton;
        public System.Windows.Media.Brush ActiveBorderBrush;
        public System.Windows.Media.Brush InactiveBorderBrush;
        }
    }
