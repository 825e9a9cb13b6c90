// Stand-in for the client wrapper WebserviceStabu2OSF.WebserviceStabu2OSF around the STABU catalogue web
// service, called by BelroRia (Catalogus.cs, belroria.cs, STB*.cs). Each call is an HTTP GET of
// URL/METHODE?w0=..&w1=.. whose answer is the result type as XML (XmlSerializer); the tokens go along as
// headers. StabuWebserviceServer beside it answers these calls from a catalogue file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using WebserviceWrapperStabu2OSF.StabuWebserviceRef;

namespace WebserviceStabu2OSF
{
    public class WebserviceStabu2OSF
    {
        private readonly string mUrl;
        private string mSoftwarehousetoken = "";
        private string mWebserviceUser = "";

        public WebserviceStabu2OSF(string Url) { mUrl = Url.TrimEnd('/'); }

        public void SetSoftwarehousetoken(string Token) { mSoftwarehousetoken = Token; }

        public void UpdateWebserviceUser(string Token) { mWebserviceUser = Token; }

        public string Get_CatalogusNaam() { return Vraag<string>("Get_CatalogusNaam"); }

        public string Get_CatalogusVersie() { return Vraag<string>("Get_CatalogusVersie"); }

        public GetHoofdstukkenResult Get_Hoofdstukken(string Catalogus) { return Vraag<GetHoofdstukkenResult>("Get_Hoofdstukken", Catalogus); }

        public GetParagrafenResult Get_Paragrafen(string Hoofdstuk) { return Vraag<GetParagrafenResult>("Get_Paragrafen", Hoofdstuk); }

        public GetBestekPostenResult Get_Artikelen(string Paragraaf) { return Vraag<GetBestekPostenResult>("Get_Artikelen", Paragraaf); }

        public GetBestekPostenResult Get_Kortteksten(string Paragraaf) { return Vraag<GetBestekPostenResult>("Get_Kortteksten", Paragraaf); }

        public GetRubriekBepalingenResult Get_Bepalingen(string Artikel) { return Vraag<GetRubriekBepalingenResult>("Get_Bepalingen", Artikel); }

        public GetRubriekBepalingenResult Get_Rubrieken(string Artikel) { return Vraag<GetRubriekBepalingenResult>("Get_Rubrieken", Artikel); }

        public GetGerelateerdePostenResult Get_GerelateerdePosten(string Sleutel) { return Vraag<GetGerelateerdePostenResult>("Get_GerelateerdePosten", Sleutel); }

        public GetWsBouwdelenResult Get_Bouwdelen(string Bouwdeel) { return Vraag<GetWsBouwdelenResult>("Get_Bouwdelen", Bouwdeel); }

        public GetSpecificatiesResult Get_SpecificatieVarianten(string SpecificatieGroep, VERSIE_FILTER Filter)
        {
            return Vraag<GetSpecificatiesResult>("Get_SpecificatieVarianten", SpecificatieGroep, Filter.ToString());
        }

        public GetSpecificatiesResult Get_SpecificatieVariant_Tekst(string SpecificatieGroep, string Variant, string Versie, TEKST_FILTER Filter)
        {
            return Vraag<GetSpecificatiesResult>("Get_SpecificatieVariant_Tekst", SpecificatieGroep, Variant, Versie, Filter.ToString());
        }

        private T Vraag<T>(string Methode, params string[] Waarden)
        {
            string Url = mUrl + "/" + Methode + "?" + string.Join("&", Waarden.Select((w, i) => "w" + i + "=" + Uri.EscapeDataString(w ?? "")));
            using (var Client = new WebClient())
            {
                Client.Headers["Softwarehousetoken"] = mSoftwarehousetoken;
                Client.Headers["WebserviceUser"] = mWebserviceUser;
                return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(Client.DownloadData(Url)));
            }
        }
    }
}
