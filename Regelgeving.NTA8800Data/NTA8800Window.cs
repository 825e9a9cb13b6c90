/*
 * Holds the input for one window of a zone, built on EnvelopePart: the g_gl values and F_fr_wi, an
 * obstruction type for heating and one for cooling, with one set of front, side and overhang
 * dimensions, the sun blind choices, and the opening values for summer night ventilation. Both
 * constructors give each window its own 12-entry monthly array.
 */
using Regelgeving.CommonData;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Window of a zone with glazing, obstruction, sun blind and summer night ventilation values.
    /// </summary>
    public class NTA8800Window : EnvelopePart
    {
        public NTA8800Window()
        {
            // A fresh array per object, so filling one window's months never changes another
            // window's; all entries start at 0.
            f_H_sh_obst = new double[12];
        }

        /// <summary>
        /// Only the EnvelopePart members come from Source; every window-only value starts at 0 or
        /// at its enum's zero member, and the array is allocated here just as in the other
        /// constructor.
        /// </summary>
        public NTA8800Window(EnvelopePart Source) : base(Source)
        {
            f_H_sh_obst = new double[12];
        }

        public double g_gl { get; set; }
        public double g_gl_alt { get; set; }
        public double g_gl_dif { get; set; }
        public double F_fr_wi { get; set; }

        public TypeOfObstruction ObstructionTypeHeating { get; set; }
        public TypeOfObstruction ObstructionTypeCooling { get; set; }
        public double b_b { get; set; }
        public double h_b { get; set; }
        public double h_o { get; set; }
        public double ObstructionDistance { get; set; }
        public double ObstructionHeight { get; set; }
        public double ObstructionLeftDepth { get; set; }
        public double ObstructionLeftDistance { get; set; }
        public double ObstructionLeftHeight { get; set; }
        public double ObstructionRightDepth { get; set; }
        public double ObstructionRightDistance { get; set; }
        public double ObstructionRightHeight { get; set; }
        public double OverhangDepth { get; set; }
        public double OverhangHeight { get; set; }
        /// <summary>
        /// Obstruction factor for heating per month.
        /// </summary>
        public double[] f_H_sh_obst { get; set; }

        public SunBlindsType SunBlinds { get; set; }
        public SunBlindsColorType SunBlindsColor { get; set; }
        public SunBlindsControlType SunBlindsControl { get; set; }

        public SummerNightVentilationType SummerNightVentilation { get; set; }
        public double OpeningAngle { get; set; }
        public double A_w_max { get; set; }
        public double h_w_fa { get; set; }
        public double h_w_path { get; set; }
    }
}
