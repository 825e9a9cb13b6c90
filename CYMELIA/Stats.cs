using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace CYMELIA
{
    /// <summary>
    /// Statistieken over DBB-gebruik.
    /// NOTE: Elke instantie heeft een unieke ID, dus twee instanties met dezelfde ID zijn dus de á facto dezelfde instantie.
    /// </summary>
    public class Stats
    {
        /// <summary>
        /// Default instantie.
        /// </summary>
        private static Stats mDefault = new Stats();

        /// <summary>
        /// De default static instantie
        /// </summary>
        public static Stats Default
        {
            get { return mDefault; }
        }

        /// <summary>
        /// Hash van string-ID's naar Stat objecten. The stats in deze hashtable
        /// zijn per definitie unique.
        /// </summary>
        private Hashtable mStatsTable = new Hashtable();

        /// <summary>
        /// Versie van het XML-output formaat.
        /// </summary>
        private const int cHuidigeVersie = 1;

        #region XML-output

        /// <summary>
        /// Root-element van de XML-output.
        /// </summary>
        private const string cRootElem = "statsfile";

        /// <summary>
        /// Versie-attribuut
        /// </summary>
        private const string cVersionAttr = "version";

        /// <summary>
        /// Elem voor controle token
        /// </summary>
        private const string cSessionElem = "session";

        /// <summary>
        /// Elem voor bron van de stat
        /// </summary>
        private const string cSourceElem = "source";

        /// <summary>
        /// Elem met een lijst van alle statistieken.
        /// </summary>
        private const string cListElem = "stats";

        /// <summary>
        /// Max aantal tekens van 'bron'
        /// </summary>
        private const int cMaxLength = 255;

        /// <summary>
        /// Tijdstip van aanmaak van deze stats-lijst (UTC).
        /// </summary>
        private DateTime mSessionStart;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Stats()
        {
            mSessionStart = DateTime.UtcNow;
        }

        /// <summary>
        /// Versie van de stats.
        /// </summary>
        public static int HuidigeVersie
        {
            get { return cHuidigeVersie; }
        }
        #endregion

        #region Hashtable-compatibele interface

        /// <summary>
        /// Geef of zet de statistiek behorend bij deze ID.
        /// </summary>
        public Stat this[string ID]
        {
            get
            {
                if (string.IsNullOrEmpty(ID))
                    throw new CYMELIAArgumentException("ID is null of leeg.");

                return mStatsTable[ID] as Stat;
            }
            set
            {
                if (string.IsNullOrEmpty(ID))
                    throw new CYMELIAArgumentException("ID is null of leeg.");


                // NULL-waarde betekent dat deze ID uit de hashtable verwijderd wordt
                if (value == null)
                {
                    if (mStatsTable.ContainsKey(ID))
                        mStatsTable.Remove(ID);
                }
                else
                    mStatsTable[ID] = value;
            }
        }

        /// <summary>
        /// Voeg een nieuwe statistiek toe
        /// </summary>
        public void Add(Stat AnyStat)
        {
            if (AnyStat == null)
                throw new CYMELIAArgumentNullException("Argument is null.");

            // Forwarden naar de indexer
            this[AnyStat.ID] = AnyStat;
        }

        /// <summary>
        /// Verwijder deze statistiek uit de lijst
        /// </summary>
        public void Remove(Stat AnyStat)
        {
            if (AnyStat == null)
                throw new CYMELIAArgumentNullException("Argument is null.");

            Remove(AnyStat.ID);
        }

        /// <summary>
        /// Verwijder deze statistiek uit de lijst
        /// </summary>
        public void Remove(string ID)
        {
            if (string.IsNullOrEmpty(ID))
                throw new CYMELIAArgumentException("ID is null of leeg.");

            // Forwarden naar de indexer
            this[ID] = null;
        }

        /// <summary>
        /// Peil of deze statistiek voorkomt in de lijst
        /// </summary>
        public bool Contains(Stat AnyStat)
        {
            if (AnyStat == null)
                throw new CYMELIAArgumentNullException("Argument is null.");

            return Contains(AnyStat.ID);
        }

        /// <summary>
        /// Peil of deze statistiek (geïdentificeerd met ID) voorkomt in de lijst
        /// </summary>
        public bool Contains(string ID)
        {
            if (string.IsNullOrEmpty(ID))
                throw new CYMELIAArgumentException("ID is null of leeg.");

            return mStatsTable.ContainsKey(ID);
        }

        /// <summary>
        /// Verwijder alle statistieken uit de lijst
        /// </summary>
        public void Clear()
        {
            mStatsTable.Clear();

            // En ga opnieuw de statistieken verzamelen
            mSessionStart = DateTime.UtcNow;
        }
        #endregion

        #region XML

        /// <summary>
        /// Geef een XML-representatie van de gehele statistieklijst
        /// </summary>
        public XmlDocument ToXml(string Source)
        {
            XmlDocument Doc = new XmlDocument();

            // Schrijf XML-header
            Doc.AppendChild(Doc.CreateXmlDeclaration("1.0", null, null));

            // Schrijf comment
            Doc.AppendChild(Doc.CreateComment("Stats@DBB file   DO NOT EDIT"));

            // Root-element
            XmlElement RootElem = Doc.CreateElement(cRootElem);
            RootElem.SetAttribute(cVersionAttr, HuidigeVersie.ToString());

            // Controle-informatie
            XmlElement SessionElem = Doc.CreateElement(cSessionElem);
            DateTimeFormatInfo enUK = CultureInfo.GetCultureInfo("nl-NL").DateTimeFormat;
            SessionElem.SetAttribute("start", mSessionStart.ToString("g", enUK));
            SessionElem.SetAttribute("end", DateTime.UtcNow.ToString("g", enUK));
            RootElem.AppendChild(SessionElem);

            // Bron van de statistieken
            XmlElement SourceElem = Doc.CreateElement(cSourceElem);
            if (Source == null)
                Source = string.Empty;
            if (Source.Length > cMaxLength)
                Source = Source.Substring(0, cMaxLength);
            SourceElem.InnerText = Source;
            RootElem.AppendChild(SourceElem);

            // Maak een nieuw element met als inhoud alle statistieken
            XmlElement ListElem = Doc.CreateElement(cListElem);
            foreach (Stat Item in mStatsTable.Values)
                ListElem.AppendChild(Item.ToXml(Doc));

            RootElem.AppendChild(ListElem);

            Doc.AppendChild(RootElem);

            return Doc;
        }
        #endregion
    }

    /// <summary>
    /// Abstracte baseklasse voor statistieken
    /// </summary>
    public abstract class Stat
    {
        /// <summary>
        /// Gebruiksvriendelijk langere omschrijving, indien van toepassing. Kan lege string bezitten.
        /// </summary>
        protected string mDescription = string.Empty;

        /// <summary>
        /// Unique ID van deze stat.
        /// </summary>
        protected string mID;

        /// <summary>
        /// Lege constructor voor afgeleide klassen.
        /// </summary>
        protected Stat()
        {
        }

        /// <summary>
        /// Constructor met de unieke ID van deze stat.
        /// </summary>
        protected Stat(string ID)
        {
            if (string.IsNullOrEmpty(ID))
                throw new CYMELIAArgumentException("ID is null of leeg.");
            mID = ID;
        }

        /// <summary>
        /// <see cref="Stat">Zie Stat.</see>
        /// </summary>
        protected Stat(string ID, string Description)
            : this(ID)
        {
            this.Description = Description;
        }

        /// <summary>
        /// Zet deze stat om in een XML-element.
        /// </summary>
        public abstract XmlElement ToXml(XmlDocument Doc);

        /// <summary>
        /// <see cref="Stat.ID">Zie mID.</see>
        /// </summary>
        public string ID
        {
            get { return this.mID; }
        }

        /// <summary>
        /// Gebruiksvriendelijk omschrijving van deze statistiek (mag ook lege string of NULL zijn).
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = (value != null) ? value : string.Empty; }
        }

        /// <summary>
        /// Twee statistieken zijn gelijk als ze van hetzelfde type zijn en dezelfde ID hebben.
        /// </summary>    
        public override bool Equals(object obj)
        {
            // Defensive programming...
            if (obj == null)
                return false;
            if (this == obj)
                return true;
            if (this.GetType() != obj.GetType())
                return false;

            Stat StatObj = obj as Stat;
            return this.mID == StatObj.mID;
        }

        /// <summary>
        /// Geen speciale implementatie nodig.
        /// </summary>    
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Statistiek die een lijst met strings op kan bergen
    /// </summary>
    public class ListStat : Stat
    {
        /// <summary>
        /// Versienummer van het element
        /// </summary>
        private const int cHuidigeVersie = 0;

        /// <summary>
        /// Versienummer van het element
        /// </summary>
        public static int HuidigeVersie
        {
            get { return cHuidigeVersie; }
        }
        /// <summary>
        /// Element-tag.
        /// </summary>
        protected const string cStatElem = "liststat";

        /// <summary>
        /// Attribuutnaam met het versienummer.
        /// </summary>
        private const string cVersieAttr = "versie";

        /// <summary>
        /// Bevat de items van deze ListStat
        /// </summary>
        private List<string> mItems = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>        
        public ListStat(string ID)
            : base(ID)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>        
        public ListStat(string ID, string Description)
            : base(ID, Description)
        {
        }

        /// <summary>
        /// Voeg een item toe
        /// </summary>
        public void Add(string Item)
        {
            mItems.Add(Item);
        }

        /// <summary>
        /// Voeg een lijst met items toe
        /// </summary>
        public void AddRange(List<string> Items)
        {
            if (Items == null)
                throw new CYMELIAArgumentNullException("Aangeleverde lijst is null.");

            foreach (string Item in Items)
                Add(Item);
        }

        /// <summary>
        /// Verwijder alle items uit de lijst
        /// </summary>
        public void Clear()
        {
            mItems.Clear();
        }

        /// <summary>
        /// Zet om in XML-formaat
        /// </summary>
        public override XmlElement ToXml(XmlDocument Doc)
        {
            if (Doc == null)
                throw new CYMELIAArgumentNullException("Geen document aangeleverd.");

            XmlElement Stats = Doc.CreateElement(cStatElem);
            Stats.SetAttribute(cVersieAttr, cHuidigeVersie.ToString());

            XmlElement Temp = Doc.CreateElement("description");
            Temp.AppendChild(Doc.CreateCDataSection(Description));
            Stats.AppendChild(Temp);

            foreach (string Item in mItems)
            {
                Temp = Doc.CreateElement("item");
                Temp.AppendChild(Doc.CreateCDataSection(Item));
                Stats.AppendChild(Temp);
            }

            return Stats;
        }
    }
}
