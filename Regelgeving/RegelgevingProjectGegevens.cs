using System;
using System.Collections.Generic;

namespace Regelgeving
{
    /// <summary>
    /// Project gegevens 
    /// </summary>
    public class RegelgevingProjectGegevens
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RegelgevingProjectGegevens()
        {
            // Starts with an empty building and empty lists so callers can add to them without
            // null checks; the setters can still replace them with null.
            this.mGebouwGegevens = new RegelgevingGebouwGegevens();
            this.mVergelijkbareGebouwen = new List<RegelgevingGebouwGegevens>();
            this.mGelijkwaardigheidsverklaringen = new List<Gelijkwaardigheidsverklaring>();
        }

        /// <summary>
        /// Project omschrijving
        /// </summary>
        public string Omschrijving { get { return this.mOmschrijving; } set { this.mOmschrijving = value; } }

        /// <summary>
        /// Project informatie 
        /// </summary>
        public string ProjectInformatie { get { return this.mProjectInformatie; } set { this.mProjectInformatie = value; } }

        /// <summary>
        /// Project opdrachtgever
        /// </summary>
        public string Opdrachtgever { get { return this.mOpdrachtgever; } set { this.mOpdrachtgever = value; } }

        /// <summary>
        /// Contactpersoon project opdrachtgever
        /// </summary>
        public string Contactpersoon { get { return this.mContactpersoon; } set { this.mContactpersoon = value; } }

        /// <summary>
        /// Achitect
        /// </summary>
        public string Achitect { get { return this.mArchitect; } set { this.mArchitect = value; } }

        /// <summary>
        /// Project plaats
        /// </summary>
        public string Plaats { get { return this.mPlaats; } set { this.mPlaats = value; } }

        /// <summary>
        /// Project werknummer
        /// </summary>
        public string Werknummer { get { return this.mWerknummer; } set { this.mWerknummer = value; } }

        /// <summary>
        /// Project datum
        /// </summary>
        public System.DateTime Datum { get { return this.mDatum; } set { this.mDatum = value; } }

        /// <summary>
        /// Datum van laaste wijziging 
        /// </summary>
        public System.DateTime WijzigDatum { get { return this.mWijzigDatum; } set { this.mWijzigDatum = value; } }

        /// <summary>
        /// Opname (ook) op basis van bouwtekeningen
        /// </summary>
        public bool OpnameObvBouwtekening { get { return this.mOpnameObvBouwtekening; } set { this.mOpnameObvBouwtekening = value; } }

        /// <summary>
        /// Opname (ook) op basis van observatie
        /// </summary>
        public bool OpnameObvObservatie { get { return this.mOpnameObvObservatie; } set { this.mOpnameObvObservatie = value; } }

        /// <summary>
        /// Opname (ook) o basis van informatie eigenaar/informatie dossier
        /// </summary>
        public bool OpnameObvInfoEigenaar { get { return this.mOpnameObvInfoEigenaar; } set { this.mOpnameObvInfoEigenaar = value; } }

        /// <summary>
        /// Datum bezoek ter plaatste
        /// </summary>
        public System.DateTime Bezoekdatum { get { return this.mBezoekdatum; } set { this.mBezoekdatum = value; } }

        /// <summary>
        /// Datum opname
        /// </summary>
        public System.DateTime Opnamedatum { get { return this.mOpnamedatum; } set { this.mOpnamedatum = value; } }

        /// <summary>
        /// Datum afmelding
        /// </summary>
        public System.DateTime Afmelddatum { get { return this.mAfmelddatum; } set { this.mAfmelddatum = value; } }

        /// <summary>
        /// Afmeldnummer
        /// </summary>
        public string Afmeldnummer { get { return this.mAfmeldnummer; } set { this.mAfmeldnummer = value; } }

        /// <summary>
        /// Certificaathouder
        /// </summary>
        public string Certificaathouder { get { return this.mCertificaathouder; } set { this.mCertificaathouder = value; } }

        /// <summary>
        /// Inschrijfnummer
        /// </summary>
        public string Inschrijfnummer { get { return this.mInschrijfnummer; } set { this.mInschrijfnummer = value; } }

        /// <summary>
        /// Adviseur
        /// </summary>
        public string Adviseur { get { return this.mAdviseur; } set { this.mAdviseur = value; } }

        /// <summary>
        /// Adviseur registratienummer
        /// </summary>
        public string AdviseurNummer { get { return this.mAdviseurNummer; } set { this.mAdviseurNummer = value; } }

        /// <summary>
        /// De opnemer
        /// </summary>
        public string Opnemer { get { return this.mOpnemer; } set { this.mOpnemer = value; } }

        /// <summary>
        /// De opnemer registratienummer
        /// </summary>
        public string OpnemerNummer { get { return this.mOpnemerNummer; } set { this.mOpnemerNummer = value; } }

        /// <summary>
        /// BAG-Verblijfsobject-ID
        /// </summary>
        public string BAGVerblijfsobjectId { get { return this.mBAGVerblijfsobjectId; } set { this.mBAGVerblijfsobjectId = value; } }

        /// <summary>
        /// Gebouwgegevens
        /// </summary>
        public RegelgevingGebouwGegevens GebouwGegevens { get { return this.mGebouwGegevens; } set { this.mGebouwGegevens = value; } }

        /// <summary>
        /// Vergelijkbare gebouwen
        /// </summary>
        public List<RegelgevingGebouwGegevens> VergelijkbareGebouwen { get { return this.mVergelijkbareGebouwen; } set { this.mVergelijkbareGebouwen = value; } }

        /// <summary>
        /// Gelijkwaardigheidsverklaringen
        /// </summary>
        public List<Gelijkwaardigheidsverklaring> Gelijkwaardigheidsverklaringen { get { return this.mGelijkwaardigheidsverklaringen; } set { this.mGelijkwaardigheidsverklaringen = value; } }

        #region privé members

        /// <summary>
        /// Backing fields; the DateTime fields default to DateTime.MinValue until set, and the
        /// strings and bools to null and false.
        /// </summary>
        string mOmschrijving;
        string mProjectInformatie;
        string mOpdrachtgever;
        string mContactpersoon;
        /// <summary>
        /// Exposed through the property named Achitect, so code that binds by property name must
        /// use that spelling.
        /// </summary>
        string mArchitect;
        string mWerknummer;
        string mPlaats;
        System.DateTime mDatum;
        System.DateTime mWijzigDatum;
        bool mOpnameObvBouwtekening;
        bool mOpnameObvObservatie;
        bool mOpnameObvInfoEigenaar;
        System.DateTime mBezoekdatum;
        System.DateTime mOpnamedatum;
        System.DateTime mAfmelddatum;
        string mAfmeldnummer;
        string mCertificaathouder;
        string mInschrijfnummer;
        string mAdviseur;
        string mAdviseurNummer;
        string mOpnemer;
        string mOpnemerNummer;
        string mBAGVerblijfsobjectId;
        RegelgevingGebouwGegevens mGebouwGegevens;
        List<RegelgevingGebouwGegevens> mVergelijkbareGebouwen;
        List<Gelijkwaardigheidsverklaring> mGelijkwaardigheidsverklaringen;

        #endregion

    }
}
