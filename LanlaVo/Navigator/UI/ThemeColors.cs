/*
 * Groups WPF brushes as public fields for panel background, font, active-button and border colors.
 */
using System.Windows.Media;
using ZenneZo;

namespace LanlaVo.Navigator.UI
{
    public class ThemeColors
    {
        /// <summary>
        /// No initializer or constructor sets these, so each brush field stays null until assigned.
        /// </summary>
        public Brush PanelBackground;
        public Brush FontColor;
        public Brush InactiveFontColor;
        public Brush ActiveButton;
        public Brush ActiveBorderBrush;
        public Brush InactiveBorderBrush;
    }
}
