/*
 * Turns a tree key into a document type and id, then reads the matching stored record to give its
 * tree text and file path. The constructor parses the id before it checks the type letter. Naam
 * and Pad read the record again on every access, so they return whatever is stored at that moment.
 */
using System;

namespace GarraVio.Model
{
    /// <summary>
    /// Document achter een sleutel uit de regelgevingboom: een letter voor het type en het id,
    /// bijvoorbeeld "B42" voor artikel 42 en "T42" voor zijn toelichting
    /// </summary>
    public class Document
    {
        public String Key;
        public int Id;
        public DocumentType DocumentType;

        public Document(String key)
        {
            Key = key;
            // The id is parsed first, so a tail that is not a number throws FormatException before
            // the type letter is checked. A folder key such as "M7" parses to 7 but matches no
            // type, so it ends in the ArgumentException below.
            Id = Convert.ToInt32(key.Substring(1));
            foreach (DocumentType t in Enum.GetValues(typeof(DocumentType)))
            {
                if (DocumentTypeNaarPrefix(t) == key.Substring(0, 1))
                {
                    DocumentType = t;
                    return;
                }
            }
            throw new ArgumentException("Onbekend documenttype: " + key);
        }

        public static String DocumentTypeNaarPrefix(DocumentType type)
        {
            switch (type)
            {
                case DocumentType.Artikel:
                    return "B";
                case DocumentType.ArtikelToelichting:
                    return "T";
                case DocumentType.DiverseRegelgeving:
                    return "D";
                // With four DocumentType values, only DiverseRegelgevingStructuur reaches this
                // branch and gets "S".
                default:
                    return "S";
            }
        }

        /// <summary>
        /// De tekst van het document in de boom
        /// </summary>
        public String Naam
        {
            get
            {
                switch (DocumentType)
                {
                    case DocumentType.Artikel:
                        return Artikel.Read(Id).TekstWeergave;
                    case DocumentType.ArtikelToelichting:
                        return Artikel.Read(Id).TekstWeergaveToelichting;
                    case DocumentType.DiverseRegelgeving:
                        return DiverseRegelgeving.Read(Id).Titel;
                    default:
                        // The last '/' segment is the title: "A/B/C" gives "C".
                        String[] delen = DivRegelgevingStructuur.Read(Id).Structuur.Split('/');
                        return delen[delen.Length - 1];
                }
            }
        }

        /// <summary>
        /// Het pad van het documentbestand, zoals de zoekresultaten het ook geven
        /// </summary>
        public String Pad
        {
            get
            {
                switch (DocumentType)
                {
                    case DocumentType.Artikel:
                        return Artikel.Read(Id).Pad;
                    case DocumentType.ArtikelToelichting:
                        return Artikel.Read(Id).PadToelichting;
                    case DocumentType.DiverseRegelgeving:
                        DiverseRegelgeving dr = DiverseRegelgeving.Read(Id);
                        return dr.Map + "/" + dr.Bestandsnaam;
                    default:
                        DivRegelgevingStructuur ds = DivRegelgevingStructuur.Read(Id);
                        // These documents are stored under the extra "DivStruc/" folder, ahead of
                        // their Map.
                        return "DivStruc/" + ds.Map + "/" + ds.Bestandsnaam;
                }
            }
        }
    }
}
