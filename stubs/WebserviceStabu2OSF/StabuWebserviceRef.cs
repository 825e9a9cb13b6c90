// Stand-in for the service reference WebserviceWrapperStabu2OSF.StabuWebserviceRef (the data types of the
// STABU catalogue web service) that BelroRia reads: only the types, fields and values it uses. Plain
// fields are XML attributes, the form both of the stand-in's answers and of its catalogue file.
using System.Xml.Serialization;

namespace WebserviceWrapperStabu2OSF.StabuWebserviceRef
{
    public enum VERSIE_FILTER { GEEN_FILTER, ALLEEN_LAATSTE, VERSIE_FILTER_BESTEDING }

    public enum TEKST_FILTER { TEKST_BESTEDING }

    public class ItemHeader
    {
        [XmlAttribute] public string Id;
        [XmlAttribute] public string Volgnummer;
        [XmlAttribute] public string Titel;
        [XmlAttribute] public int Versie;
    }

    public class Hoofdstuk { public ItemHeader ItemHeader; }

    public class Paragraaf { public ItemHeader ItemHeader; }

    public class BestekPost { public ItemHeader ItemHeader; }

    public class RubriekBepaling
    {
        [XmlAttribute] public string Volgnummer;
        [XmlAttribute] public string SpecificatieGroep;
        [XmlAttribute] public string Titel;
    }

    public class WsBouwdeel
    {
        [XmlAttribute] public string SpecificatieGroep;
        [XmlAttribute] public string Titel;
    }

    public class SpecificatieHeader
    {
        [XmlAttribute] public string SpecificatieGroep;
        [XmlAttribute] public string SpecificatieVariant;
        [XmlAttribute] public int Versie;
        [XmlAttribute] public string Datum;
        [XmlAttribute] public string Titel;
        [XmlAttribute] public string Fabrikantnaam;
        [XmlAttribute] public string URL;
    }

    public class Schraptekst { [XmlElement("SC")] public string[] SC; }

    public class SpecificatieConcept
    {
        [XmlAttribute] public string Vastetekst;
        [XmlElement("Schraptekst")] public Schraptekst[] Schrapteksten;
        [XmlAttribute] public string Opmerking;
    }

    public class Specificatie
    {
        public SpecificatieHeader SpecificatieHeader;
        [XmlElement("SpecificatieConcept")]
        public SpecificatieConcept[] SpecificatieConcept;
    }

    public class GetHoofdstukkenResult { public Hoofdstuk[] Hoofdstukken; }

    public class GetParagrafenResult { public Paragraaf[] Paragrafen; }

    public class GetBestekPostenResult { public BestekPost[] BestekPosten; }

    public class GetGerelateerdePostenResult { public BestekPost[] Kortteksten; }

    public class GetRubriekBepalingenResult { public RubriekBepaling[] RubriekBepalingen; }

    public class GetWsBouwdelenResult { public WsBouwdeel[] Bouwdelen; }

    public class GetSpecificatiesResult { public Specificatie[] Specificaties; }
}
