// Stand-in for the STABU catalogue web service itself (the server behind WebserviceStabu2OSF): an HTTP
// listener on 127.0.0.1 that answers the wrapper's calls from a catalogue file, for runs and tests. The file
// is the XML of StabuCatalogus below, e.g.
//   <StabuCatalogus Naam="STABU" Versie="2024">
//     <Hoofdstuk><ItemHeader Volgnummer="21" Titel="BETONWERK" Versie="1" />
//       <Paragraaf><ItemHeader Volgnummer="41" Titel="..." Versie="1" />
//         <Artikel><ItemHeader Volgnummer="01" Titel="..." Versie="2" />
//           <Rubriek Volgnummer="1" SpecificatieGroep="2141011" Titel="..." /><Gerelateerd>0121410</Gerelateerd>
//     ... <Specificatie><SpecificatieHeader SpecificatieGroep="2141011" SpecificatieVariant="111.001" Versie="1"
//           Datum="01-02-2024" Titel="..." /><SpecificatieConcept Vastetekst="Sterkteklasse: #">
//           <Schraptekst><SC>C20/25</SC><SC>C30/37</SC></Schraptekst></SpecificatieConcept></Specificatie>
//     <Bouwdeel Code="27.30.20" SpecificatieGroep="D273020" Titel="..." />
// Ids are numbered from the tree (21, 21.41, 21.41.01). Articles and paragraphs are asked by their id, bouwdelen
// by code, related posts by a key listed under Gerelateerd; both version filters other than GEEN_FILTER keep
// the highest version of each variant. Tokens are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using WebserviceWrapperStabu2OSF.StabuWebserviceRef;

namespace WebserviceStabu2OSF
{
    public class StabuCatalogus
    {
        [XmlAttribute] public string Naam;
        [XmlAttribute] public string Versie;
        [XmlElement("Hoofdstuk")] public CatalogusItem[] Hoofdstukken;
        [XmlElement("Specificatie")] public Specificatie[] Specificaties;
        [XmlElement("Bouwdeel")] public CatalogusBouwdeel[] Bouwdelen;
    }

    public class CatalogusItem
    {
        public ItemHeader ItemHeader;
        [XmlElement("Paragraaf")] public CatalogusItem[] Paragrafen;
        [XmlElement("Artikel")] public CatalogusItem[] Artikelen;
        [XmlElement("Rubriek")] public RubriekBepaling[] Rubrieken;
        [XmlElement("Gerelateerd")] public string[] Gerelateerd;
    }

    public class CatalogusBouwdeel : WsBouwdeel { [XmlAttribute] public string Code; }

    public class StabuWebserviceServer : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly StabuCatalogus mCatalogus;
        private readonly List<CatalogusItem> mItems = new List<CatalogusItem>();

        public string Url { get; }

        /// <summary>Reads the catalogue file and listens on 127.0.0.1:Poort (0: a free port).</summary>
        public StabuWebserviceServer(string CatalogusBestand, int Poort = 0)
        {
            using (var Bestand = File.OpenRead(CatalogusBestand))
                mCatalogus = (StabuCatalogus)new XmlSerializer(typeof(StabuCatalogus)).Deserialize(Bestand);
            Nummer(mCatalogus.Hoofdstukken, "");
            if (Poort == 0)
            {
                var Vrij = new TcpListener(IPAddress.Loopback, 0);
                Vrij.Start();
                Poort = ((IPEndPoint)Vrij.LocalEndpoint).Port;
                Vrij.Stop();
            }
            mListener.Prefixes.Add("http://127.0.0.1:" + Poort + "/");
            mListener.Start();
            Url = "http://127.0.0.1:" + Poort + "/webservicestabu2osfv2/StabuWebservice.asmx";
            new Thread(Luister) { IsBackground = true }.Start();
        }

        public void Dispose() { mListener.Close(); }

        private void Nummer(CatalogusItem[] Items, string Ouder)
        {
            foreach (var Item in Items ?? new CatalogusItem[0])
            {
                Item.ItemHeader.Id = Ouder + Item.ItemHeader.Volgnummer;
                mItems.Add(Item);
                Nummer(Item.Paragrafen, Item.ItemHeader.Id + ".");
                Nummer(Item.Artikelen, Item.ItemHeader.Id + ".");
            }
        }

        private void Luister()
        {
            while (true)
            {
                HttpListenerContext Context;
                try { Context = mListener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    var w = Enumerable.Range(0, 4).Select(i => Context.Request.QueryString["w" + i] ?? "").ToArray();
                    object Antwoord = Beantwoord(Context.Request.Url.Segments.Last(), w);
                    Context.Response.ContentType = "text/xml";
                    new XmlSerializer(Antwoord.GetType()).Serialize(Context.Response.OutputStream, Antwoord);
                }
                catch (Exception e)
                {
                    Context.Response.StatusCode = e is KeyNotFoundException ? 404 : 500;
                }
                Context.Response.Close();
            }
        }

        private IEnumerable<CatalogusItem> Onder(string Id)
        {
            return mItems.Where(i => i.ItemHeader.Id.StartsWith(Id + ".") && i.ItemHeader.Id.Length == Id.Length + 3);
        }

        private object Beantwoord(string Methode, string[] w)
        {
            var Specificaties = (mCatalogus.Specificaties ?? new Specificatie[0]).Where(s => s.SpecificatieHeader.SpecificatieGroep == w[0]);
            switch (Methode)
            {
                case "Get_CatalogusNaam": return mCatalogus.Naam;
                case "Get_CatalogusVersie": return mCatalogus.Versie;
                case "Get_Hoofdstukken":
                    return new GetHoofdstukkenResult { Hoofdstukken = mItems.Where(i => i.ItemHeader.Id.Length == 2).Select(i => new Hoofdstuk { ItemHeader = i.ItemHeader }).ToArray() };
                case "Get_Paragrafen":
                    return new GetParagrafenResult { Paragrafen = Onder(w[0]).Select(i => new Paragraaf { ItemHeader = i.ItemHeader }).ToArray() };
                case "Get_Artikelen":
                case "Get_Kortteksten":
                    return new GetBestekPostenResult { BestekPosten = Onder(w[0]).Select(i => new BestekPost { ItemHeader = i.ItemHeader }).ToArray() };
                case "Get_Bepalingen":
                case "Get_Rubrieken":
                    return new GetRubriekBepalingenResult { RubriekBepalingen = mItems.FirstOrDefault(i => i.ItemHeader.Id == w[0])?.Rubrieken };
                case "Get_GerelateerdePosten":
                    return new GetGerelateerdePostenResult { Kortteksten = mItems.Where(i => i.Gerelateerd != null && i.Gerelateerd.Contains(w[0])).Select(i => new BestekPost { ItemHeader = i.ItemHeader }).ToArray() };
                case "Get_Bouwdelen":
                    return new GetWsBouwdelenResult { Bouwdelen = (mCatalogus.Bouwdelen ?? new CatalogusBouwdeel[0]).Where(b => b.Code == w[0]).Select(b => new WsBouwdeel { SpecificatieGroep = b.SpecificatieGroep, Titel = b.Titel }).ToArray() };
                case "Get_SpecificatieVarianten":
                    if ((VERSIE_FILTER)Enum.Parse(typeof(VERSIE_FILTER), w[1]) != VERSIE_FILTER.GEEN_FILTER)
                        Specificaties = Specificaties.GroupBy(s => s.SpecificatieHeader.SpecificatieVariant).Select(g => g.OrderByDescending(s => s.SpecificatieHeader.Versie).First());
                    return new GetSpecificatiesResult { Specificaties = Specificaties.Select(s => new Specificatie { SpecificatieHeader = s.SpecificatieHeader }).ToArray() };
                case "Get_SpecificatieVariant_Tekst":
                    return new GetSpecificatiesResult { Specificaties = Specificaties.Where(s => s.SpecificatieHeader.SpecificatieVariant == w[1] && s.SpecificatieHeader.Versie.ToString() == w[2]).ToArray() };
                default: throw new KeyNotFoundException(Methode);
            }
        }
    }
}
