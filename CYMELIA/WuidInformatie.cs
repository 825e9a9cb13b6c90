namespace CYMELIA
{
    using DhObject;
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Linq;


    /// <summary>
    /// Weergegeven values van de BO bij de steekproef
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    [DataContract]
    public class WuidInformatie
    {
        [DataMember]
        public string Naam { get; private set; }

        [DataMember]
        public string Wuid { get; private set; }

        [DataMember]
        public List<string> DeelObjecten { get; private set; }

        [DataMember]
        public Dictionary<string, object> Eigenschappen { get; private set; }

        private List<string> mMateriaalCodes = new List<string>();

        /// <summary>
        /// Lijst met materiaalcodes.
        /// </summary>
        [DataMember]
        public List<string> MateriaalCodes { get { return mMateriaalCodes; } set { mMateriaalCodes = value; } }

        [DataMember]
        public WuidGebruik Gebruik { get; private set; }

        public WuidInformatie() { }

        public WuidInformatie(String naam, String wuid, List<string> deelObjecten, Dictionary<string, object> eigenschappen, List<string> materiaalCodes = null, WuidGebruik gebruik = null)
        {
            Naam = naam;
            Wuid = wuid;
            DeelObjecten = deelObjecten;
            Eigenschappen = eigenschappen;
            // With a null argument the list from the field initialiser is kept, so MateriaalCodes
            // is never null after this constructor.
            if (materiaalCodes != null) MateriaalCodes = materiaalCodes;
            Gebruik = gebruik;
        }

        public WuidInformatie Copy()
        {
            // Copy gives the copy its own lists and dictionary, so changing them leaves this
            // instance as it was. Property values in Eigenschappen and the items in the lists are
            // shared, not copied. It throws if DeelObjecten or Eigenschappen is null.
            return new WuidInformatie(Naam, Wuid, DeelObjecten.ToList(), Eigenschappen.ToDictionary(kv => kv.Key, kv => kv.Value), MateriaalCodes.ToList(), Gebruik?.Copy());
        }

        public override bool Equals(object obj)
        {
            // Two instances are equal when their Wuid strings match, so Naam, properties and
            // materials are not compared.
            var other = obj as WuidInformatie;
            if (other != null && string.Equals(other.Wuid, Wuid)) return true;
            return false;
        }

        public override int GetHashCode()
        {
            // Throws when Wuid is null, for example after the parameterless constructor. Keep this
            // consistent with Equals.
            return Wuid.GetHashCode();
        }
    }

    /// <summary>
    /// Houdt bij in welke omgeving het wuid gebruikt wordt
    /// </summary>
    [DataContract]
    public class WuidGebruik
    {
        /// <summary>
        /// These members have a DataMember attribute, so a DataContract serialiser keeps them.
        /// </summary>
        [DataMember]
        public bool GebruiktIn3D { get; set; }
        [DataMember]
        public bool GebruiktIn2D { get; set; }

        [DataMember]
        public List<string> Bestanden { get; set; } = new List<string>();
        [DataMember]
        public List<string> CadCodes{ get; set; } = new List<string>();

        /// <summary>
        /// Standaard contructor
        /// </summary>
        public WuidGebruik()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gebruiktIn3D">Wordt gebruikt in de 3D visualisatie</param>
        /// <param name="gebruiktIn2D">Wordt gebruikt in 2D documenten</param>
        /// <param name="cadCodes">dh cadCodes die gebruikt worden</param>
        /// <param name="bestanden">De gerelateerde bestanden/files waren het wuid ingezet is</param>
        public WuidGebruik(bool gebruiktIn3D, bool gebruiktIn2D, List<string> cadCodes, List<String> bestanden = null)
        {
            GebruiktIn3D = gebruiktIn3D;
            GebruiktIn2D = gebruiktIn2D;
            // CadCodes is taken as passed and may become null here. Copy then throws on
            // CadCodes.ToList().
            CadCodes = cadCodes;

            // With a null argument the empty initial list is kept, so Bestanden stays non-null.
            if (bestanden != null) Bestanden = bestanden;
        }

        public WuidGebruik Copy()
        {
            return new WuidGebruik(GebruiktIn3D, GebruiktIn2D, CadCodes.ToList(), Bestanden.ToList());
        }

    }
}
