/*
 * Gathers validation items and derives an overall result from them. Each RegelgevingValidatieItem
 * carries a ValidatieResultaatEnum plus a message, a source, and numeric or worded requirement and
 * achieved values. RegelgevingValidatie filters Items by result into Fouten, Waarschuwingen and
 * Meldingen, and Resultaat picks the most severe result present. The filtered lists are rebuilt
 * from the current Items on every read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving
{
    public class RegelgevingValidatie
    {
        private List<RegelgevingValidatieItem> mItems = new List<RegelgevingValidatieItem>();
        /// <summary>
        /// The setter replaces the whole list; a null list makes the filtering properties throw
        /// ArgumentNullException from Where.
        /// </summary>
        public List<RegelgevingValidatieItem> Items { get { return mItems; } set { mItems = value; } }

        /// <summary>
        /// Severity order is Fout, Waarschuwing, Informatie, then OK: one Fout outweighs any number
        /// of warnings, and an empty Items gives OK. Each check builds its filtered list anew.
        /// </summary>
        public ValidatieResultaatEnum Resultaat
        {
            get
            {
                if (Fouten.Count > 0)
                    return ValidatieResultaatEnum.Fout;
                else if (Waarschuwingen.Count > 0)
                    return ValidatieResultaatEnum.Waarschuwing;
                else if (Meldingen.Count > 0)
                    return ValidatieResultaatEnum.Informatie;
                else
                    return ValidatieResultaatEnum.OK;
            }
        }
        /// <summary>
        /// Returns a new list on each read, so adding to it does not change Items.
        /// </summary>
        public List<RegelgevingValidatieItem> Fouten
        {
            get
            {
                return Items.Where(c => c.Resultaat == ValidatieResultaatEnum.Fout).ToList();
            }
        }
        public List<RegelgevingValidatieItem> Waarschuwingen
        {
            get
            {
                return Items.Where(c => c.Resultaat == ValidatieResultaatEnum.Waarschuwing).ToList();
            }
        }
        public List<RegelgevingValidatieItem> Meldingen
        {
            get
            {
                return Items.Where(c => c.Resultaat == ValidatieResultaatEnum.Informatie).ToList();
            }
        }
    }

    /// <summary>
    /// Base values 0 to 3 in rising severity. The later names are aliases, so an item made with
    /// Error or Onjuist counts among Fouten.
    /// </summary>
    public enum ValidatieResultaatEnum { 
        OK,
        Informatie,
        Waarschuwing,
        Fout,
        INFORMATIE = Informatie, VALIDATIE_FOUT = Fout, Rapportage = Informatie, Warning = Waarschuwing, Error = Fout,
        Juist = OK, Onjuist = Fout, MoetVerbeteren = Waarschuwing, Afwijkend = Fout, Onvolledig = Waarschuwing,
        HeeftFouten = Fout, VoldoetAanEisen = OK, GeefInformatie = Informatie, Voldoet = OK, Opmerking = Waarschuwing
    }

    /// <summary>
    /// One finding. The result, message, calculation, part and source are fixed by the constructor,
    /// while Eis, Gehaald, their worded forms, Gebruiksfunctie and ArtikelNummer can be set later.
    /// </summary>
    public class RegelgevingValidatieItem
    {
        private ValidatieResultaatEnum mResult;
        public ValidatieResultaatEnum Resultaat { get { return mResult; } }
        // bv. "maximale warmteverliesvlak te klein: 30.30"
        private string mMelding = string.Empty;
        public string Melding { get { return mMelding; } }
        // voor debugging: welke berekening heeft het probleem veroorzaakt
        private string mBerekening = string.Empty;
        public string Berekening { get { return mBerekening; } }
        // waar het probleem in het (DigiHuis) onderdeel op slaat, bv "Kozijn: 4"
        private string mOnderdeel = string.Empty;
        public string Onderdeel { get { return mOnderdeel; } }
        // equivalent van Onderdeel, wellicht te verouderen
        private object mBron;
        public object Bron { get { return mBron; } }
        // eisen opgelegd aan dit onderdeel in getalswaarden
        public double Eis { get; set; }
        // aan eis voldaan in getalswaarden
        public double Gehaald { get; set; }
        // eisen opgelegd aan dit onderdeel in woorden (indien getalswaarden niet mogelijk)
        public string EisUitleg { get; set; }
        // aan eis voldaan in woorden (indien getalswaarden niet mogelijk)
        public string GehaaldUitleg { get; set; }
        // gebruiksfunctie waar deze melding over gaat
        public string Gebruiksfunctie { get; set; }
        public string ArtikelNummer { get; set; }

        /// <summary>
        /// Every overload reaches this base constructor through this(...). It sets EisUitleg,
        /// GehaaldUitleg, Gebruiksfunctie and ArtikelNummer to empty strings and leaves Eis and
        /// Gehaald at 0.
        /// </summary>
        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron)
        {
            mResult = resultaat;
            mMelding = melding;
            mBerekening = berekening;
            mOnderdeel = onderdeel;
            mBron = bron;
            EisUitleg = string.Empty;
            GehaaldUitleg = string.Empty;
            Gebruiksfunctie = string.Empty;
            ArtikelNummer = string.Empty;
        }

        /// <summary>
        /// Numeric form. Each longer overload chains to the shorter one, so the base defaults are
        /// set first and then overwritten.
        /// </summary>
        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron, double eis, double gehaald)
            : this(resultaat, melding, berekening, onderdeel, bron)
        {
            Eis = eis; Gehaald = gehaald;
        }

        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron, double eis, double gehaald, string gebruiksfunctie)
            : this(resultaat, melding, berekening, onderdeel, bron, eis, gehaald)
        {
            Gebruiksfunctie = gebruiksfunctie;
        }

        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron, double eis, double gehaald, string gebruiksfunctie, string artikelnummer)
            : this(resultaat, melding, berekening, onderdeel, bron, eis, gehaald, gebruiksfunctie)
        {
            ArtikelNummer = artikelnummer;
        }


        /// <summary>
        /// Worded form for requirements without a number: Eis and Gehaald stay 0 and the texts go
        /// to EisUitleg and GehaaldUitleg.
        /// </summary>
        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron, string eis, string gehaald)
            : this(resultaat, melding, berekening, onderdeel, bron)
        {
            EisUitleg = eis; GehaaldUitleg = gehaald;
            Gebruiksfunctie = string.Empty;
        }

        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron, string eis, string gehaald, string gebruiksfunctie)
            : this(resultaat, melding, berekening, onderdeel, bron, eis, gehaald)
        {
            Gebruiksfunctie = gebruiksfunctie;
        }

        public RegelgevingValidatieItem(ValidatieResultaatEnum resultaat, string melding, string berekening, string onderdeel, object bron, string eis, string gehaald, string gebruiksfunctie, string artikelnummer)
            : this(resultaat, melding, berekening, onderdeel, bron, eis, gehaald, gebruiksfunctie)
        {
            ArtikelNummer = artikelnummer;
        }
    }

}
