using System.Drawing;

namespace TorleVel.Kleurruimten
{
    /// <summary>
    /// Vertegenwoordigt een kleur in willekeurige kleurenmodellen.
    /// </summary>
    public abstract class Kleurruimte
    {
        // velden ---------------------------------------
        private Color mColor = Color.Empty;

        #region ----- properties -----
        /// <summary>
        /// Persistente naam die kan worden opgeslagen.
        /// </summary>
        public abstract string Naam { get; }

        /// <summary>
        /// Kleur.
        /// </summary>
        public Color Color
        {
            get { return mColor; }
            protected set { mColor = value; }
        }

        #endregion ----- properties -----

        #region ----- subs and functions -----
        /// <summary>
        /// Testt of de opgegeven kleur dezelfde is als deze.
        /// </summary>
        /// <param name="Kleur">Te testen kleur.</param>
        /// <returns>Wanneer de opgegeven kleur dezelfde is, true anders false.</returns>
        public bool Equals(Kleurruimte Kleur)
        {
            // Colours match only when they are of the same concrete type and give the same Naam. A
            // CMY colour and a CMYK colour showing the same RGB are therefore not equal.
            if (Kleur == null) return false;
            // tests his dezelfde type/class is als Kleur.
            if (GetType() != Kleur.GetType()) return false;
            // Ruimte tests met de Naam property omdat deze persistent is
            return Naam.Equals(Kleur.Naam);
        }

        /// <summary>
        /// Retourneert de naam van de kleur.
        /// </summary>
        /// <returns>Naam van deze kleur.</returns>
        public override string ToString()
        {
            // Gives the same text as Naam, so the colour shows in its saved form wherever it is
            // displayed as a string.
            return Naam;
        }

        #endregion ----- subs and functions -----
    }
}
