/*
 * Holds the styling and content constants that the render methods share: colours, fonts, line
 * definitions and the catalogue of improvement measures. All of them are public static fields or
 * properties, so a change affects every report rendered afterwards in the process. Fonts and lines
 * are created once, when their class is first used, while each Maatregelen property builds a new
 * Maatregel on every read. RenderAdvies counts the Opmerking1 flag of the listed measures to
 * decide whether to print its note about choosing one heating option.
 */
using AlbeNia;
using Regelgeving.Rapportage;
using System.Drawing;

namespace Regelgeving.EPA
{
    public partial class EnergieLabel
    {
        /// <summary>
        /// V3 is the light grey of the side columns and of the range row in the index table; V22 is
        /// the text colour of measure names on the advice page.
        /// </summary>
        public class Kleur
        {
            public static Color V3 = Color.FromArgb(229, 229, 229);

            public static Color V10 = Color.FromArgb(229, 229, 229);

            public static Color V22 = Color.White;

        }
        /// <summary>
        /// Static field initializers run in text order, so FontFamily is set before the fonts below
        /// read it. Assigning FontFamily later does not change fonts already created, and every
        /// Font here is shared by all reports.
        /// </summary>
        public class Lettertype
        {
            /// <summary>Het lettertype dat in het gehele document wordt gebruikt.</summary>
            public static string FontFamily = "Arial";

            /// <summary>Titel op de voorpagina, "Energielabel woning".</summary>
            public static Font V1 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Tekst na de titel op de voorpagina, "Afgegeven conform ... gebouwen".</summary>
            public static Font V2 = new Font(FontFamily, 9f, FontStyle.Italic);
            /// <summary>Tekst boven het label: "Veel besparingsmogelijkheden".</summary>
            public static Font V4 = new Font(FontFamily, 8f);
            /// <summary>Label letter (groot).</summary>
            public static Font V6 = new Font(FontFamily, 36f);
            /// <summary>Toelichting bij labelklasse (lettertype kleiner).</summary>
            public static Font V6toelichting = new Font(FontFamily, 9f);
            /// <summary>Tekst onder het label: "Weinig besparingsmogelijkheden".</summary>
            public static Font V7 = new Font(FontFamily, 8f);
            /// <summary>Uw woning.</summary>
            public static Font V8 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Kop-deel van de blokjes met bouwkenmerken.</summary>
            public static Font V10Kop = new Font(FontFamily, 9f, FontStyle.Bold);
            /// <summary>Invul-deel van de blokjes met bouwkenmerken.</summary>
            public static Font V10Invul = new Font(FontFamily, 9f);
            /// <summary>Kop-deel van de blokjes met adresgegevens.</summary>
            public static Font V11Kop = new Font(FontFamily, 9f, FontStyle.Bold);
            /// <summary>Invul-deel van de blokjes met adresgegevens.</summary>
            public static Font V11Invul = new Font(FontFamily, 9f);
            /// <summary>Tekst bij representatief gebouw.</summary>
            public static Font V13 = new Font(FontFamily, 9f, FontStyle.Italic);
            /// <summary>
            /// Heading of the third block on the first page, the standard energy use.
            /// </summary>
            public static Font V14 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Tekst bij Standaard energiegebruik voor uw woning.</summary>
            public static Font V15 = new Font(FontFamily, 9f, FontStyle.Italic);
            /// <summary>Opsomming bij het standaard energiegebruik.</summary>
            public static Font V16 = new Font(FontFamily, 8f);
            /// <summary>Getal bij Standaard energiegebruik.</summary>
            public static Font V17Groot = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Kop bij Standaard energiegebruik.</summary>
            public static Font V17Energie = new Font(FontFamily, 9f, FontStyle.Bold);
            /// <summary>Eenheid bij Standaard energiegebruik.</summary>
            public static Font V17Eenheid = new Font(FontFamily, 9f);
            /// <summary>Advies voor uw woning.</summary>
            public static Font V18 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Advies voor uw woning. Een goed moment.</summary>
            public static Font V19 = new Font(FontFamily, 9f);
            /// <summary>www.vrom.nl/energielabel.</summary>
            public static Font V19link = new Font(FontFamily, 9f, FontStyle.Bold);
            /// <summary>Overige tekst bij Advies</summary>
            public static Font V20 = new Font(FontFamily, 9f);
            /// <summary>Uitleg bij een maatregel.</summary>
            public static Font V21 = new Font(FontFamily, 9f);
            /// <summary>Titel van een maatregel.</summary>
            public static Font V21eerste = new Font(FontFamily, 9f, FontStyle.Italic);
            /// <summary>
            /// Measure name inside the box on the advice page; it is drawn in Kleur.V22.
            /// </summary>
            public static Font V22 = new Font(FontFamily, 10f, FontStyle.Bold);
            public static Font V24 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Opmerking bij de maatregelen.</summary>
            public static Font V25 = new Font(FontFamily, 9f);
            /// <summary>BIJLAGE</summary>
            public static Font V26 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>Energie-index</summary>
            public static Font V27 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>
            /// Introductory text above the class table in the index chapter.
            /// </summary>
            public static Font V28 = new Font(FontFamily, 9f, FontStyle.Italic);
            /// <summary>Energieklasse tabel, letter.</summary>
            public static Font V29 = new Font(FontFamily, 48f, FontStyle.Bold);
            /// <summary>Energieklasse tabel, getal.</summary>
            public static Font V29index = new Font(FontFamily, 8f);
            /// <summary>Energieklasse tabel, "+" getal.</summary>
            public static Font V29super = new Font(FontFamily, 17f);
            /// <summary>
            /// Energy index under the highlighted class, printed with two decimals.
            /// </summary>
            public static Font V30 = new Font(FontFamily, 17f, FontStyle.Bold);
            /// <summary>
            /// The (energie-index) caption under that number.
            /// </summary>
            public static Font V30index = new Font(FontFamily, 8.5f);
            /// <summary>
            /// Body text of the disclaimer in the index chapter.
            /// </summary>
            public static Font V31 = new Font(FontFamily, 9f, FontStyle.Italic);
            /// <summary>Disclaimer titel.</summary>
            public static Font V31Titel = new Font(FontFamily, 9f, FontStyle.Bold);
            public static Font V32 = new Font(FontFamily, 9f, FontStyle.Italic);
        }
        /// <summary>
        /// Line definitions used as row borders: L1–L3 on the first page, L4 on the advice page, L6
        /// under the note row and L7–L9 in the index chapter. Each is black and 1.5 points wide,
        /// except L6 at 0.3 points.
        /// </summary>
        public class Lijn
        {
            public static LijnDef L1 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L2 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L3 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L4 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L5 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L6 = new LijnDef(new Eenheid(0.3, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L7 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L8 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
            public static LijnDef L9 = new LijnDef(new Eenheid(1.5, EenheidTypeEnum.Punten), Color.Black);
        }

        /// <summary>
        /// Catalogue of measures to put in Gegevens.Verbeteringen. Each property returns a new
        /// Maatregel on every read, so adding the same property twice yields two separate rows.
        /// Editing an added entry never changes what the next read returns.
        /// </summary>
        public class Maatregelen
        {
            public static Maatregel VloerIsolatie
            {
                get { return new Maatregel() { Naam = "Vloerisolatie", Titel = "Isolatie (of andere verbetering van de isolatie) van de begane grondvloer.", Uitleg = "Isolatie van de begane grondvloer kan op verschillende manieren gebeuren en is voornamelijk afhankelijk van de aan- of afwezigheid van een kruipruimte. Door isolatie van de begane grondvloer wordt energie bespaard in uw woning. Daarnaast kan ook het wooncomfort verbeteren doordat de vloer minder koud aanvoelt." }; }
            }

            public static Maatregel Dakisolatie
            {
                get { return new Maatregel() { Naam = "Dakisolatie", Titel = "Isolatie (of verdere verbetering van de isolatie) van het dak.", Uitleg = "Isolatie van het dak kan op verschillende manieren gebeuren. Voorbeelden hiervan zijn het aanbrengen van isolatie aan de binnenzijde of buitenzijde van het dak en isolatie van de vloer van de zolderverdieping. Doordat warmte opstijgt kan warmte via een slecht geïsoleerd dak verloren gaan. Door het dak te isoleren beperkt u dit en wordt energie bespaard in uw woning." }; }
            }

            public static Maatregel HRplusplusGlas
            {
                get { return new Maatregel() { Naam = "HR++ glas", Titel = "Toepassing van HR++ glas", Uitleg = "HR++ glas  is een speciaal type dubbel glas. Het heeft een zeer goede isolerende werking. Door toepassing van HR++ glas wordt energie bespaard in uw woning. Het wooncomfort kan ook verbeteren doordat u minder last heeft van de koudeval van ramen en geluid van buiten." }; }
            }

            /// <summary>
            /// Opmerking1 is set on this measure, on Warmtepomp and on HR107Ketel. Listing two or
            /// more of these adds the note row in RenderAdvies.
            /// </summary>
            public static Maatregel HR107CombiKetel
            {
                get { return new Maatregel() { Naam = "HR-107 combiketel", Titel = "Toepassing van een HR-107 combiketel voor verwarming en warm water.", Uitleg = "Een HR-107 combiketel is een zuining CV-ketel waarmee de woning verwarmd kan worden. Daarnaast verwarmt de combiketel het water voor de kranen en douche op een energiezuinige manier.", Opmerking1 = true }; }
            }

            public static Maatregel Zonneboiler
            {
                get { return new Maatregel() { Naam = "Zonneboiler", Titel = "Toepassing van een zonnecollector en zonneboiler voor warm water.", Uitleg = "Een zonnecollector op het dak vangt warmte van de zon op en warmt daarmee kraanwater op. Dit warme water wordt in een boilervat opgeslagen en kan gebruikt worden voor douchen etc. Hierdoor hoeft de CV-ketel minder vaak aan om het kraanwater te verwarmen en wordt energie bespaard. Als het kraanwater in het boilervat te koud is, zorgt de CV-ketel voor de naverwarming van het water." }; }
            }

            public static Maatregel Warmtepomp
            {
                get { return new Maatregel() { Naam = "Warmtepomp", Titel = "Toepassing van een warmtepomp voor verwarming.", Uitleg = "Een warmtepomp is een modern type verwarmingstoestel dat gebruikt maakt van warmte uit de bodem of de (buiten)lucht om een woning te verwarmen. De warmtepomp gebruikt alleen elektriciteit en is energiezuinig. Warmtepompen zijn vooral goed toepasbaar in goed geïsoleerde nieuwe woningen of grondig gerenoveerde bestaande woningen. Een gasaansluiting kan bij een warmtepomp komen te vervallen.", Opmerking1 = true }; }
            }

            public static Maatregel Kierdichting
            {
                get { return new Maatregel() { Naam = "Kierdichting", Titel = "Toepassing van naad- en kierdichting.", Uitleg = "Door de kieren en naden in muren, daken, ramen en deuren dicht te maken, wordt voorkomen dat er door tocht onnodig warmte verloren gaat uit de woning. Dit bespaart energie en leidt tot een hoger wooncomfort. Zorg er wel voor dat er in de woning nog voldoende geventileerd wordt zodat schimmels en schadelijke (verbrandings)gassen geen kans krijgen." }; }
            }

            public static Maatregel Gevelisolatie
            {
                get { return new Maatregel() { Naam = "Gevelisolatie", Titel = "Isolatie (of verdere verbetering van de isolatie) van de buitenmuren.", Uitleg = "Isolatie van de buitenmuren kan op verschillende manieren gebeuren. Voorbeelden hiervan zijn het aanbrengen van spouwisolatie, isolatie aan de binnenzijde of isolatie aan de buitenzijde van de muur. Door de buitenmuren te isoleren wordt energie bespaard in uw woning. Het wooncomfort kan ook verbeteren doordat de buitenmuren minder koud aanvoelen." }; }
            }

            public static Maatregel IsolatieCVleidingen
            {
                get { return new Maatregel() { Naam = "Isolatie CV-leidingen", Titel = "Isoaltie van de CV-leidingen die in onverwarmde ruimten aanwezig zijn.", Uitleg = "Wanneer CV-leidingen door ruimten lopen die niet verwarmd worden (zoals bijvoorbeeld door bergingen en garages), kan veel warmte verloren gaan. Door deze leidingen te isoleren wordt dit warmteverlies tegengegaan." }; }
            }

            /// <summary>
            /// The third flagged measure; the note text in RenderAdvies names it together with
            /// HR107CombiKetel and Warmtepomp.
            /// </summary>
            public static Maatregel HR107Ketel
            {
                get { return new Maatregel() { Naam = "HR-107 ketel", Titel = "Toepassing van een HR-107 ketel voor verwarming", Uitleg = "Een HR-107 ketel is een zuinige CV-ketel. Met deze ketel kan de woning verwarmd worden. Het water voor de kranen en douche wordt in deze gevallen verwarmd met een ander toestel (bijvoorbeeld een geiser of elektrische boiler). Een HR-107 combiketel is een zuinig toestel voor verwarming én warmwater.", Opmerking1 = true }; }
            }

            public static Maatregel IsolatieCirculatieleiding
            {
                get { return new Maatregel() { Naam = "Isolatie circulatieleiding", Titel = "Isolatie van de circulatieleiding voor warm water.", Uitleg = "Warm watercirculatieleidingen komen voor in woningen met een gezamenlijke installatie voor de verwarming van kraamwater. Als deze leidingen niet geïsoleerd zijn, gaat veel warmte verloren. Door isolatie van deze leidingen kan veel energie bespaard worden." }; }
            }

            public static Maatregel Warmtepompboiler
            {
                get { return new Maatregel() { Naam = "Warmtepompboiler", Titel = "Toepassing van een warmtepompboiler voor warm water.", Uitleg = "Een warmtepompboiler gebruikt de warmte uit de ventilatieafzuiglucht om kraanwater te verwarmen. Dit water kan vervolgens gebruikt worden voor douchen etc. Een warmtepompboiler kan niet toegepast worden in woningen waarin al warmteterug-winning (WTW) uit de ventilatieafzuiglucht wordt gebruikt." }; }
            }

            public static Maatregel Warmteterugwinning
            {
                get { return new Maatregel() { Naam = "Warmteterugwinning", Titel = "Toepassing van warmteterugwinning (WTW) uit de ventilatieafzuiglucht.", Uitleg = "Bij een ventilatiesysteem met warmteterugwinning wordt warme lucht uit de woning afgezogen. De warmte die in de lucht zit wordt in het ventilatietoestel overgedragen op de verse toevoerlucht (zonder dat de luchtstromen elkaar raken). De ventilatielucht wordt hierdoor verwarmd zonder hulp van de CV-ketel. Dat bespaart veel energie. Dit systeem is alleen toepasbaar in woningen met gebalanceerde ventilatie." }; }
            }
        }
        /// <summary>
        /// One improvement measure. Titel is the italic heading and Uitleg the body text in column
        /// 1 of the advice table; Naam is the short label in the box in column 3.
        /// </summary>
        public class Maatregel
        {
            public string Uitleg { get; set; }
            public string Titel { get; set; }

            public string Naam { get; set; }
            /// <summary>
            /// Internal, so only this assembly can set it. It is false unless a Maatregelen
            /// property sets it, and RenderAdvies prints its note when more than one listed measure
            /// has it.
            /// </summary>
            internal bool Opmerking1 { get; set; }
        }
    }
}
