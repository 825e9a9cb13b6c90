/*
 * Lists the kinds of envelope part, with Dutch and other alternative names mapped onto the same
 * values.
 */
namespace Regelgeving.CommonData
{
    /// <summary>
    /// Bouwdeel (algemeen)
    /// </summary>
    public enum EnvelopePartType
    {
        Unknown,
        Floor,
        Wall,
        Ceiling,
        Window,
        Door,
        Panel,
        Frame,
        Roof,
        /// <summary>
        /// These aliases add no new values, so Wand and GevelOfDeurPaneel both equal Wall, and
        /// Glass equals Window.
        /// </summary>
        Vloer = Floor, GevelOfDeurPaneel = Wall, Vloer_Plafond = Ceiling, Deur = Door, Wand = Wall, Glass = Window
    }
}
