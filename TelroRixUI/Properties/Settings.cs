/*
 * Supplies fixed colours through one shared Default instance; each property only returns a
 * constant system colour and stores nothing.
 */
using System.Drawing;

namespace TelroRixUI.Properties
{
    /// <summary>
    /// De kleuren van de kozijn controls.
    /// </summary>
    internal sealed class Settings
    {
        internal static readonly Settings Default = new Settings();

        internal Color KleurVoorLicht { get { return Color.Gainsboro; } }

        internal Color KleurTekstLicht { get { return Color.DimGray; } }

        internal Color KleurHilite { get { return Color.DarkOrange; } }
    }
}
