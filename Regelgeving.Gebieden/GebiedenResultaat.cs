using System;
using System.Collections.Generic;


namespace Regelgeving.Gebieden
{
    /// <summary>
    /// Klasse waarin alle resultaatinformatie van de gebiedtool wordt opgeslagen
    /// </summary>
    internal class GebiedenResultaat
    {
        private List<GebruiksfunctieInfo> mGebruiksfuncties = null; // List met alle gebruiksfuncties
        private List<GebiedInfo> mGebieden = null; // List met alle gebieden die DigitalBUILDER terug geeft
        private List<RuimteInfo> mRuimtes = null; // List met informatie over de ruimtes die zijn geselecteerd voor het bepalen van de plafondhoogte
        private string mExtraMelding = "";

        /// <summary>
        /// Constructor, wordt bij het aanmaken van een nieuwe instance 
        /// aangeroepen
        /// </summary>
        public GebiedenResultaat()
        {
            // Starts every list empty rather than null, so a new result can be filled with Add and
            // enumerated straight away; an empty list means nothing was found.
            mGebruiksfuncties = new List<GebruiksfunctieInfo>();
            mGebieden = new List<GebiedInfo>();
            mRuimtes = new List<RuimteInfo>();
            mExtraMelding = "";
        }


        /// <summary>
        /// Destructor
        /// </summary>
        ~GebiedenResultaat()
        {
        }


        /// <summary>
        /// Geef het gevraagde gebouwtype
        /// </summary>
        internal string GebouwTypeNaam { get; set; }


        /// <summary>
        /// Geef alle gebruiksfuncties die voorkomen in de als input opgegeven gebieden
        /// </summary>
        internal List<GebruiksfunctieInfo> Gebruiksfuncties
        {
            get { return mGebruiksfuncties; }
            // Stores the caller's list itself, not a copy, so later changes through either
            // reference show in both; assigning null leaves no list here.
            set { mGebruiksfuncties = value; }
        }


        /// <summary>
        /// Geef alle gebieden die het resultaat van de gebieden rekentool vormen
        /// </summary>
        internal List<GebiedInfo> Gebieden
        {
            get { return mGebieden; }
            // Same as Gebruiksfuncties: the passed list is kept by reference and replaces the one
            // made in the constructor.
            set { mGebieden = value; }
        }


        /// <summary>
        /// Geef alle ruimtes die het resultaat van de gebieden rekentool vormen
        /// </summary>
        internal List<RuimteInfo> Ruimtes
        {
            get { return mRuimtes; }
            // The assigned list is kept by reference; items added afterwards by the caller also
            // appear here.
            set { mRuimtes = value; }
        }


        /// <summary>
        /// Geef de inhoud van de eventuele extra melding
        /// </summary>
        internal string ExtraMelding
        {
            get { return mExtraMelding; }
            set { mExtraMelding = value; }
        }


        /// <summary>
        /// Geef aan dat er een gemeenschappelijk functie aanwezig is
        /// </summary>
        internal bool GemeenschappelijkFunctieAanwezig { get; set; }


        /// <summary>
        /// Gef de Guid van het eventueel gemeenschappelijk functie
        /// </summary>
        internal Guid GemeenschappelijkFunctieId { get; set; }


        /// <summary>
        /// Geef het aantal gemeenschappelijke toiletruimten
        /// </summary>
        internal int AantalGemeenschappelijkeToiletruimten { get; set; }
        
        
        /// <summary>
        /// Geef het aantal gemeenschappelijke badruimten
        /// </summary>
        internal int AantalGemeenschappelijkeBadruimten { get; set; }
    }
}
