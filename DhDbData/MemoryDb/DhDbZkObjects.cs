using System;
using System.Collections.Generic;
using DorviNo;
using LorsaLin;
using DhDbData;
using static DhDbData.DhDbZoekApi;

namespace DhDbData.MemoryDb
{
    #region Class DhDbZkDeelobjectZoekSpec

    /// <summary>
    /// Zoekspecificatie van een (bedrijven)object
    /// </summary>
    [Obsolete("Gebruik zaken van Zoeken V2.0")]
    public class DhDbZkDeelobjectZoekSpec
    {
        /// <summary>
        /// Id van het (bedrijven)-deelobject waar gezocht moet worden - mag ook een  kfbo zijn
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public Guid DoId;
        /// <summary>
        /// True: overerving volgen - doe het ook:  Ga na bij alle voorvaderen of ze er zijn zo ja: is dan als ouder aan het Deelobject toe te kennen
        /// False: overerving volgen - doe het niet: Ga na bij degenen die als ouder aan het Deelobject zijn toegekend
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public bool Positief;

        /// <summary>
        /// Constructor - vult alle velden echt in, er is dus geen standaardconstructor
        /// Ze lijkt op die van een structure - echter per ruggespraak van .Net gekozen om het als een class op te nemen
        /// </summary>
        /// <param name="DoId">Id van het Deelobject waar gezocht moet worden</param>
        /// <param name="Positief">True: volg overerving, False: volg overerving niet</param>
        /// 
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public DhDbZkDeelobjectZoekSpec(Guid DoId, bool Positief)
        {
            this.DoId = DoId;
            this.Positief = Positief;
        }

    }

    #endregion
    #region Class DhDbZkDeelobjectZoekAfwijzing

    /// <summary>
    /// Geeft de reden dat een (bedrijven)object wordt afgewezen
    /// </summary>
    [Obsolete("Gebruik zaken van Zoeken V2.0")]
    public class DhDbZkDeelobjectZoekAfwijzing
    {
        /// <summary>
        /// Id van het (bedrijven)deelobject dat wordt afgewezen
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public Guid DoId;
        /// <summary>
        /// DhDbZkAfwijsReden (ook null) Deze waarde is ondergebracht in de Class en niet als struct ivm memoryusage
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public DhDbZkAfwijsReden AfwijsReden;

        /// <summary>
        /// Constructor - vult alle velden echt in, er is dus geen standaardconstructor
        /// Ze lijkt op die van een structure - echter per ruggespraak van .Net gekozen om het als een class op te nemen
        /// </summary>
        /// <param name="DoId">Id van het Deelobject dat was afgewezen</param>
        /// <param name="AfwijsReden">Reden van afwijzing of null</param>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public DhDbZkDeelobjectZoekAfwijzing(Guid DoId, DhDbZkAfwijsReden AfwijsReden)
        {
            this.DoId = DoId;
            this.AfwijsReden = AfwijsReden;
        }
    }

    #endregion
    #region Class DhDbZkBotZoekResultaat

    /// <summary>
    /// Elementen van de .BotZoekRes lijst uit DhDbDatabaseZoekResultaat 
    /// Dit object is te gebruiken om na de zoekactie de resultaten te analyseren.
    /// </summary>
    public class DhDbZkBotZoekResultaat
    {
        /// <summary>
        /// Het BO waarin de BOT-instantie zit uit DhDbDatabaseZoekResultaat.BoZoekRes
        /// </summary>
        public int BoIndex;
        /// <summary>
        /// De de BOT-instantie zijn ouder uit DhDbDatabaseZoekResultaat.DoOuders gezien zijn relatie tot de zoekacriteria
        /// </summary>
        public int OuderDoIndex;
        /// <summary>
        /// De hoogste index die zoekbaar is onder de De-Bot-instantie uit DhDbDatabaseZoekResultaat.ZoekbareItems.
        /// Is gelijk aan BotZoekRes.ZoekbareItemIndex+2·aantal zoekbare items of BotZoekRes[BotIndex+1].ZoekbareItemIndex
        /// Dit geeft je het bereik van de zoekbare items onder dit (B)o-(D)eelobject
        /// </summary>
        public int ZoekbaarItemIndex;
        
        /// <summary>
        /// Only this constructor is used internally; the public one with extra bools ignores them
        /// and stores the same three values.
        /// </summary>
        internal DhDbZkBotZoekResultaat(int BoIndex, int OuderDoIndex, int ZoekbaarItemIndex)
        {
            this.BoIndex = BoIndex;
            this.OuderDoIndex = OuderDoIndex;
            this.ZoekbaarItemIndex = ZoekbaarItemIndex;
        }

        /// <summary>
        /// Constructor gebruikt in DhDbDatabaseZoekResultaat
        /// </summary>
        /// <param name="BoIndex">Index in BoZoekRes van de Bo die onder dit DO zit</param>
        /// <param name="OuderDoIndex">Index in DoOuders met gecumuleerde ouders van de DO waar dit Bo aan hangt</param>
        /// <param name="ZoekbaarItemIndex">Index in ZoekbareItems waar deze BoDO onder hangt</param>
        /// <param name="Gewijzigd">Val weg</param>
        /// <param name="Leeg">Val weg</param>
        /// <param name="Virgin">Val weg</param>
        /// <param name="Invalid">Val weg</param>
        [Obsolete("Gebruik constructor zonder bool-parameters Gewijzigd, Leeg, Virgin en Invalid")]
        public DhDbZkBotZoekResultaat(int BoIndex, int OuderDoIndex, int ZoekbaarItemIndex,
            bool Gewijzigd, bool Leeg, bool Virgin, bool Invalid)
        {
            // Gewijzigd, Leeg, Virgin and Invalid are accepted only for compatibility and are
            // never stored.
            this.BoIndex = BoIndex;
            this.OuderDoIndex = OuderDoIndex;
            this.ZoekbaarItemIndex = ZoekbaarItemIndex;
        }

        /// <summary>
        /// Meest eenvoudige eb rondste versie van de vraag hoeveel EBO's voor de BOT zijn gevonden + 1: de fiatteerder
        /// </summary>
        /// <param name="BotIndex">index van de bot in BotZoekRes waarvan de datarecords onderzocht worden</param>
        /// <param name="BotZoekRes">Lijst met resultaten van de zoekactie </param>
        /// <returns>aantal ebo's plus fiatteerder</returns>
        public static int GeefAantEboVoorBotInZoekRes(int BotIndex, List<DhDbZkBotZoekResultaat> BotZoekRes)
        {
            // These checks only log through LogAssert, so execution continues; a null list or
            // out-of-range index will still fail on the indexing below.
            DhDbLog.LogAssert(BotZoekRes != null, "ZKFILTBZR_GNEVBIZR_NOBTZKRS");
            DhDbLog.LogAssert(BotIndex >= 0, "ZKFILTBZR_GNEVBIZR_IDXSML");
            // BotIndex must be strictly below Count - 1 because the next entry is read as the end
            // of this range.
            DhDbLog.LogAssert(BotIndex < BotZoekRes.Count - 1, "ZKFILTBZR_GNEVBIZR_IDXBIG");
            // The difference between two consecutive start indexes gives the count, so BotZoekRes
            // ends with a closing entry and its BoIndex values never decrease; with BoIndex 7 at
            // BotIndex and 11 at BotIndex+1 this returns 4. The last real entry may not be passed
            // because it has no successor.
            return BotZoekRes[BotIndex + 1].BoIndex - BotZoekRes[BotIndex].BoIndex;
        }

    }

    #endregion

    #region Class DhDbZkBoZoekResultaat

    /// <summary>
    /// Base class - Zoekresultaat voor een ZkBo - bevat de informatie van het Bo en de daarbij behorende Dobj-record
    /// </summary>
    public class DhDbZkBoZoekResultaat
    {
        /// <summary>
        /// Het BO zelf
        /// </summary>
        public Guid BoId;
        /// <summary>
        /// EBO die erbij hoort
        /// </summary>
        public Guid EboId;
        /// <summary>
        /// Populariteit
        /// </summary>
        public byte Populariteit;
        /// <summary>
        /// In welke database zit het  DO van het (eerste) BOT
        /// </summary>
        public byte DatabaseIndex;
        /// <summary>
        /// Index in DhDbDatabaseZoekResultaat.DoZoekres - Het Do(-record) met deze Populariteit en Database-index
        ///
        /// </summary>
        public int DoIndex;
        /// <summary>
        /// Totale afstand tot de bron DONA tot  Bestcase 0
        /// </summary>
        public byte AfstandTotBron;
        /// <summary>
        /// Placeholder constructor; the real values are filled in elsewhere or left at their
        /// unknown markers.
        /// </summary>
        internal DhDbZkBoZoekResultaat(int DoIndex)
        {
            BoId = Guid.Empty;
            EboId = Guid.Empty;
            // 255 is the "unknown" marker for Populariteit, DatabaseIndex and AfstandTotBron, so
            // this constructor yields a placeholder that only carries its DoIndex; the Guids stay
            // empty.
            Populariteit = 255;
            DatabaseIndex = 255;
            this.DoIndex = DoIndex;
            // On the 0..254 distance scale 0 is best and 254 worst, and 255 lies outside it as
            // unknown; code comparing distances must treat 255 separately, or an unknown result
            // sorts as the very worst.
            AfstandTotBron = 255;
        }

        //  We rekenen met een hoelheid van AfstandTotBron van 0=beste 254=slechste en 255 betekent : niet bekend

        internal DhDbZkBoZoekResultaat(Guid BoId, Guid EboId, byte Populariteit, byte DatabaseIndex,
                                     int DoIndex, byte AfstandTotBron)
        {
            this.BoId = BoId;
            this.EboId = EboId;
            this.Populariteit = Populariteit;
            this.DatabaseIndex = DatabaseIndex;
            this.DoIndex = DoIndex;
            this.AfstandTotBron = AfstandTotBron;
        }
    }
    #endregion
    #region Class DhDbZkBoMetFiatZoekResultaat
    /// <summary>
    /// Afgeleide class XFBO en FBO - Zoekresultaat voor een ZkFBo - bevat de informatie van het Bo en de daarbij behorende Dobj-record
    /// </summary>
    public class DhDbZkBoMetFiatZoekResultaat : DhDbZkBoZoekResultaat
    {
        /// <summary>
        /// Bot-Associatie record
        /// </summary>
        public int FiatIndex;

        internal DhDbZkBoMetFiatZoekResultaat(int DoIndex, int FiatIndex)
            : base(DoIndex)
        {
            // FiatIndex is set on top of the placeholder base, so an entry can already point at
            // its approval record while its Bo data is still unknown.
            this.FiatIndex = FiatIndex;

        }
        internal DhDbZkBoMetFiatZoekResultaat(Guid BoId, Guid EboId, byte Populariteit, byte DatabaseIndex,
                                            int DoIndex, int FiatIndex, byte AfstandTotBron)
            : base(BoId, EboId, Populariteit, DatabaseIndex, DoIndex, AfstandTotBron)
        {

            this.FiatIndex = FiatIndex;
        }
    }

    #endregion

    #region Class DhDbZkBedEboZoekResultaat
    /// <summary>
    /// Afgeleide class EBO  - Zoekresultaat voor een ZkFBo - bevat de informatie van het Ebo en de daarbij behorende Dobj-record
    /// </summary>
    public class DhDbZkBedEboZoekResultaat : DhDbZkBoZoekResultaat
    {

        /// <summary>
        /// Verzameling van BOT-DO's die bij de Ebo horen
        /// Alleen gevuld indien bij gevonden kenmerken BOT die Ebo hoort
        /// </summary>
        public sDhDbBotVerzameling VerbondenProductBots;

        /// <summary>
        /// VerbondenProductBots is only filled when the found properties belong to this Ebo's BOT;
        /// otherwise whatever the caller passes is stored unchanged.
        /// </summary>
        internal DhDbZkBedEboZoekResultaat(int DoIndex, sDhDbBotVerzameling VerbondenProductBots)
            : base(DoIndex)
        {
            this.VerbondenProductBots = VerbondenProductBots;
        }
        internal DhDbZkBedEboZoekResultaat(Guid BoId, Guid EboId, byte Populariteit, byte DatabaseIndex,
                                         int DoIndex, sDhDbBotVerzameling VerbondenProductBots, byte AfstandTotBron)
            : base(BoId, EboId, Populariteit, DatabaseIndex, DoIndex, AfstandTotBron)
        {
            this.VerbondenProductBots = VerbondenProductBots;
        }
    }
    #endregion
    #region Class DhDbZkBedEboMetFiatZoekResultaat
    /// <summary>
    /// Afgeleide class EBO met FCC - Zoekresultaat voor een ZkFBo - bevat de informatie van het Ebo en de KFBO en
    /// de daarbij behorende Dobj-records
    /// </summary>
    public class DhDbZkBedEboMetFiatZoekResultaat : DhDbZkBoMetFiatZoekResultaat
    {

        /// <summary>
        /// Verzameling van BOT-DO's die bij de Ebo horen
        /// Alleen gevuld indien bij gevonden kenmerken BOT die Ebo hoort
        /// </summary>
        public sDhDbBotVerzameling VerbondenProductBots;

        internal DhDbZkBedEboMetFiatZoekResultaat(Guid BoId, Guid EboId, byte Populariteit, byte DatabaseIndex,
                                             int DoIndex, int FiatIndex, sDhDbBotVerzameling VerbondenProductBots,
                                             byte AfstandTotBron)
            : base(BoId, EboId, Populariteit, DatabaseIndex,
                 DoIndex, FiatIndex, AfstandTotBron)
        {
            this.VerbondenProductBots = VerbondenProductBots;
        }
    }

    #endregion

    #region Class DhDbBotSoortDoSetInZoekResultaat

    /// <summary>
    /// Informatieobjectje met een BOT in deze database en een zijn SOORT-DO indexreferentie 
    /// Wordt afgeleverd in de .BotSoortDoRes van DhDbDatabaseSoortDoSet en is bedoeld om
    /// de beschikbaarheid van de SOORT-DO'S in bepaalde databases tegelijk te laten zien
    /// </summary>

    public class DhDbBotSoortDoSetInZoekResultaat
    {
        /// <summary>
        /// De BOT
        /// </summary>
        public DhDbKlasseEnum Bot;
        /// <summary>
        /// De Soort DO-index in DhDbDatabaseZoekResultaat.SoortDos
        /// </summary>
        public int SoortDoIndex;

        internal DhDbBotSoortDoSetInZoekResultaat(DhDbKlasseEnum Bot, int SoortDoIndex)
        {
            this.Bot = Bot;
            this.SoortDoIndex = SoortDoIndex;
        }
    }

    #endregion
    #region Class DhDbSoortDoInZoekResultaat
    /// <summary>
    /// Informatieobjectje met een SOORT-DO en zijn Id, beste afstand en populariteit.
    /// Wordt afgeleverd in .SoortDos van DhDbDatabaseSoortDoSet. 
    /// </summary>

    public class DhDbSoortDoInZoekResultaat
    {
        /// <summary>
        /// Het SOORT-DO
        /// </summary>
        public Guid SoortDoId;

        /// <summary>
        /// De beste afstand tot het bron-DO/Recept bij deze SOORT-DO. 0 (bron-DO himself) is het beste
        /// </summary>
        public byte BesteAfstandTotBron;

        /// <summary>
        /// De populariteit van deze SOORT-DO
        /// </summary>
        public byte Populariteit;

        internal DhDbSoortDoInZoekResultaat(Guid SoortDoId, byte BesteAfstandTotBron, byte Populariteit)
        {
            this.SoortDoId = SoortDoId;
            this.BesteAfstandTotBron = BesteAfstandTotBron;
            this.Populariteit = Populariteit;
        }
    }

    #endregion
    #region Class DhDbZkInitieleBedrijfInfo

    /// <summary>
    /// Vulling voor lstInitieleBedrijven - voor uitgesloten zoeken naar bedrijven
    /// </summary>
    public class DhDbZkInitieleBedrijfInfo
    {

        /// <summary>
        /// Id van bedrijf
        /// </summary>
        public Guid BoId;
        /// <summary>
        /// Naam van het bedrijf
        /// </summary>
        public string Naam;
        /// <summary>
        /// Synoniemen
        /// </summary>
        public string Synoniemen;
        /// <summary>
        /// Populariteit
        /// </summary>
        public byte Populariteit;
        /// <summary>
        /// Vlaggen van het Bedrijf
        /// </summary>
        public DhDbBedrijfVlaggenEnum BedrijfVlaggen;
        /// <summary>
        /// Verkorte naam?
        /// </summary>
        public string VerkorteNaam;
        /// <summary>
        /// Index in lstBedDos
        /// </summary>
        public int DoIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="BoId">Id van bedrijf</param>
        /// <param name="Naam">Naam van het bedrijf</param>
        /// <param name="Synoniemen">Synoniemen</param>
        /// <param name="Populariteit">Populariteit</param>
        /// <param name="BedrijfVlaggen">Vlaggen van het Bedrijf</param>
        /// <param name="VerkorteNaam">Verkorte naam?</param>
        /// <param name="DoIndex">Index in lstBedDos</param>
        internal DhDbZkInitieleBedrijfInfo(Guid BoId, string Naam, string Synoniemen, byte Populariteit,
            DhDbBedrijfVlaggenEnum BedrijfVlaggen, string VerkorteNaam, int DoIndex)
        {
            this.BoId = BoId;
            this.Naam = Naam;
            this.Synoniemen = Synoniemen;
            this.Populariteit = Populariteit;
            this.BedrijfVlaggen = BedrijfVlaggen;
            this.VerkorteNaam = VerkorteNaam;
            this.DoIndex = DoIndex;
        }

        /// <summary>
        /// Constructor die zelf de velden opvult uit het Bo
        /// </summary>
        /// <param name="BedBoRec">Het recordje met info van het Bo</param>
        /// <param name="VerkorteNaam">De verkorte naam van het Bo</param>
        /// <param name="DoIndex">De index in de lijst van DO's die achter een BOT hangen</param>
        internal DhDbZkInitieleBedrijfInfo(DhDbAlgObjectRec BedBoRec, string VerkorteNaam, int DoIndex)
        {
            // BedBoRec must not be null; every field except VerkorteNaam and DoIndex is copied
            // from it.
            this.BoId = BedBoRec.Id;
            this.Naam = BedBoRec.Naam;
            this.Synoniemen = BedBoRec.Synoniemen;
            this.Populariteit = BedBoRec.Populariteit;
            // The raw Vlaggen value is cast straight to the flag enum, so any bit set in the
            // record carries over even if it has no named member.
            this.BedrijfVlaggen = (DhDbBedrijfVlaggenEnum)BedBoRec.Vlaggen;
            this.VerkorteNaam = VerkorteNaam;
            this.DoIndex = DoIndex;
        }
    }

    #endregion

    #region  Class DhDbZkDoZoekResultaat
    /// <summary>
    /// Zoekresultaat van het (Bedrijven)Deelobjectrecord met zijn Dobj-Id en zijn populariteit
    /// </summary>
    public class DhDbZkDoZoekResultaat
    {
        /// <summary>
        /// Ook wel Dobj-Id en de SKey binnen DhDbDatabaseZoekResultaat.DoZoekres genoemd (Deelobject Object)
        /// </summary>
        public Guid DoId;
        /// <summary>
        /// Geordende populariteit ook wel Pop genoemd  
        /// </summary>
        public byte Populariteit;

        internal DhDbZkDoZoekResultaat(Guid DoId, byte Populariteit)
        {
            this.DoId = DoId;
            this.Populariteit = Populariteit;
        }
        internal DhDbZkDoZoekResultaat(DhDbAlgObjectRec DoRec)
        {
            this.DoId = DoRec.Id;
            this.Populariteit = DoRec.Populariteit;
        }
    }

    #endregion
    #region Class DhDbZkItemZoekResultaat

    /// <summary>
    /// Zoekresultaat van een Item record
    /// Item   is het Id (SKey) van het ITEM        
    /// </summary>
    public class DhDbZkItemZoekResultaat
    {
        /// <summary>
        /// Het Item(-Id)
        /// </summary>
        public Guid ItemId;
        /// <summary>
        /// Niet op gebruikt
        /// </summary>
        [Obsolete("Is niet meer in gebruik")]
        public byte BesteBoPopulariteit = 255;

        /// <summary>
        /// Constructor - eerste parameter invullen, BesteBoPopulariteit is vervallen
        /// </summary>
        /// <param name="ItemId">Het Item(-Id)</param>
        /// <param name="BesteBoPopulariteit">Vervallen, wordt genegeerd</param>
        [Obsolete("Gebruik constructor zonder parameter BesteBoPopulariteit")]
        public DhDbZkItemZoekResultaat(Guid ItemId, byte BesteBoPopulariteit)
        {
            // BesteBoPopulariteit is ignored; the field keeps its initializer value 255.
            this.ItemId = ItemId;
        }

        internal DhDbZkItemZoekResultaat(Guid ItemId)
        {
            this.ItemId = ItemId;
        }
    }

    #endregion
    #region class DhDbZkBotZoekMap
    /// <summary>
    /// Informatie over de zoekresultaten van de BOTS die bij aanvang van het zoeken zijn geadresseerd
    /// in de Lordelix.Bedrijven.Database.BotZoekMap
    /// </summary>
    public class DhDbZkBotZoekMap
    {
        /// <summary>
        /// Id van de BOT
        /// </summary>
        public Guid BotId;
        /// <summary>
        /// Klasse-Enum tYpe vd BOT
        /// </summary>
        public DhDbKlasseEnum BotKlasseEnum;
        /// <summary>
        /// Index van DO-record in DhDbDambse.DoZoekres indien gevonden anders -1
        /// </summary>
        public int DotIndex;
        
        internal DhDbZkBotZoekMap(Guid BotId, DhDbKlasseEnum BotKlasseEnum, int DotIndex)
        {
            this.BotId = BotId;
            this.BotKlasseEnum = BotKlasseEnum;
            this.DotIndex = DotIndex;
        }

        /// <summary>
        /// Geef de index van een BO met die Bo-Id in de gegeven BotMap
        /// </summary>
        ///  <param name="BotId">Id van het gezochte Bo</param>
        /// <param name="BotMap">De DatabaseBotMap Van referentiepunten van Bot-id's naar DO's</param>
        /// <returns>
        /// De index van het Bo in BotMap;
        /// een DhDbException indien niet gevonden
        /// </returns>
        public static int GeefBotIndexInBotMap(Guid BotId, List<DhDbZkBotZoekMap> BotMap)
        {
            DhDbLog.LogAssert(BotMap != null, "ZKFILTBZM_GBIIBM_NOBOTMAP");
            // Every entry of BotMap is compared; a BotId not found ends in the exception below,
            // so an empty map always throws.
            for (int IndexBot = 0; IndexBot < BotMap.Count; IndexBot++)
            {
                if (BotMap[IndexBot].BotId == BotId)
                {
                    return IndexBot;
                }
            }
          // A missing BotId is reported by throwing with severity Stop rather than returning -1,
          // so callers need no negative-index check but must expect the exception.
          throw new DhDbException("ZKFILTBZM_GBIIBM_NOTBOT", DhDbLogSeverity.Stop, "BOT bestaat niet: " + BotId.ToString());
        }
    }
    #endregion

    #region class DhDbZkDotZoekMap
    /// <summary>
    /// Informatie over de zoekresultaten van de SOORT-DO's die bij aanvang van het zoeken zijn geadresseerd
    /// in de Lordelix.Bedrijven.Database.DotZoekMap
    /// </summary>
    public class DhDbZkDotZoekMap
    {
        /// <summary>
        /// Id of het DO
        /// </summary>
        public Guid DotId;
        /// <summary>
        /// KlasseEnum van dit DO
        /// </summary>
        public DhDbKlasseEnum DotKlasseEnum;

        internal DhDbZkDotZoekMap(Guid DotId, DhDbKlasseEnum DotKlasseEnum)
        {
            this.DotId = DotId;
            this.DotKlasseEnum = DotKlasseEnum;
        }


    }
    #endregion

    #region Class DhDbDatabaseZoekResultaat
    /// <summary>
    /// iDhDbDatabaseZoekResultaat  Binnen de Zoekengine
    /// Zoekresultaat van de database 
    /// Gebruikt voor een zgn Gevorderd Zoeken- niet voor het Eigenschappen bereikmatchen
    /// </summary>
    public class DhDbDatabaseZoekResultaat : iDhDbDatabaseZoekResultaat
    {
        /// <summary>
        /// lijst met MatchedBo-records.
        /// Deze CompareBotGebruiken om de gerelateerde informatie op te vragen
        /// BotZoekRes met Start BotIndex en einde BotIndex van de daarbij behorende BoZosekRes van de Bot DO-instantie
        /// en zijn zoekbareitems
        /// </summary>
        public List<DhDbZkBotZoekResultaat> BotZoekRes;
        /// <summary>
        /// lijst met IndexRec- records in alle DB objecten waar gezocht is verwijzend naar specifieke DhDbDatabaseZoek.DOZoekRes
        /// id en populariteit en lijst met  geconstateerde DhDbDatabaseZoek.Afwijzingen
        /// </summary>
        public List<DhDbZkBoZoekResultaat> BoZoekRes;
        /// <summary>
        /// lijst met Afwijsrec Pop en Ids van de DO's met populariteit
        /// </summary>
        public List<DhDbZkDoZoekResultaat> DoZoekRes;
        /// <summary>
        /// Id lijst met Ids van niet bevestigde  Fiatteerders 
        /// </summary>
        public List<Guid> FiatteerdersRes;
        /// <summary>
        /// lijst met  geconstateerde DhDbDatabaseZoek.Deze Bron database DO's
        /// </summary>
        public List<DhDbZkDoZoekResultaat> OuderDos;
        /// <summary>
        /// lijst met Itemid en populariteit van de DO records waarvan de DhDbDatabaseZoek.ZoekbareItems in de database aanwezig zijn
        /// </summary>
        public List<DhDbZkItemZoekResultaat> ZoekbareItems;
        /// <summary>
        /// Val weg
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public List<DhDbZkDeelobjectZoekAfwijzing> Afwijzingen; 
        /// <summary>
        /// No longer used
        /// </summary>
        [Obsolete("Is niet meer in gebruik")]
        public List<Guid> BetrokkenBedrijven;
        /// <summary>
        /// Niet Geïmplementeerd
        /// </summary>
        [Obsolete("Is niet meer in gebruik")]
        public bool NlsfbWaardeGevonden;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhDbDatabaseZoekResultaat()
        {
        }

    }


    #endregion

    #region class DhDbZkDoBasisInfo
    /// <summary>
    /// Informatie over de msa's basis-info, deze is onderdeel van DhDbZkDoInfo.
    /// </summary>
    public class DhDbZkDoBasisInfo
    {
        /// <summary>
        /// Het SOORT-DO heeft optioneel Naam en Synoniemen. 
        /// Alleen tijdens ZetDatabaseRecept worden deze Naam en Synoniemen gevuld
        /// Bij ReceptSoortMatch is Naam = null en Synoniemen = ""
        /// </summary>
        public string Naam;
        /// <summary>
        /// Het SOORT-DO heeft optioneel Naam en Synoniemen.
        /// Alleen tijdens ZetDatabaseRecept worden deze Naam en Synoniemen gevuld.
        /// Bij ReceptSoortMatch is Naam = null en Synoniemen = ""
        /// </summary>
        public string Synoniemen;
        /// <summary>
        /// Populariteit van het SOORT-DO
        /// </summary>
        public byte Populariteit;

        internal DhDbZkDoBasisInfo(string Naam, string Synoniemen, byte Populariteit)
        {
            this.Naam = Naam;
            this.Synoniemen = Synoniemen;
            this.Populariteit = Populariteit;
        }
    }
    #endregion

    #region class DhDbZkDoInfo
    /// <summary>
    /// Informatie over de msa's in een database behorend bij een SOORT-DO.
    /// Wordt gebruikt in de .DoInfoList van DhDbDatabaseDoInfo
    /// </summary>
    public class DhDbZkDoInfo
    {
        /// <summary>
        /// Id van het SOORT-DO
        /// </summary>
        public Guid Id;
        /// <summary>
        /// Frequentie: geeft aan in hoeveel msa's dit DO wordt gebruikt
        /// </summary>
        public int Frequentie;
        /// <summary>
        /// Hierin kun je eventueel de overige info over het SOORT-DO (Naam, Synoniemen en Populariteit) nalezen
        /// </summary>
        public DhDbZkDoBasisInfo ZkDoBasisInfo;

        internal DhDbZkDoInfo(Guid Id, int Frequentie, DhDbZkDoBasisInfo ZkDoBasisInfo)
        {
            this.Id = Id;
            this.Frequentie = Frequentie;
            this.ZkDoBasisInfo = ZkDoBasisInfo;
        }
    }
    #endregion


    #region class DhDbDatabaseDoInfo
    /// <summary>
    /// iDhDbDatabaseZoekResultaat speciaal aangemaakt voor CompareSoort-functies bij diverse attributen
    /// 
    /// Variabelen: Lijstje Van DoInfo
    /// </summary>
    public class DhDbDatabaseDoInfo : iDhDbDatabaseZoekResultaat
    {
        /// <summary>
        /// lijst met SOORT-DO-informaties
        /// </summary>
        public List<DhDbZkDoInfo> DoInfoList;
 
        /// <summary>
        /// Constructor in intern
        /// 
        /// </summary>
        /// <param name="StartCapacity">Initieel aantal plaatsen te reserveren voor Ints
        /// </param>
        internal DhDbDatabaseDoInfo(int StartCapacity)
        {
            // A negative capacity would make the List constructor throw
            // ArgumentOutOfRangeException, so negative input falls back to the default capacity
            // instead.
            if (StartCapacity < 0)
            {
                DoInfoList = new List<DhDbZkDoInfo>();
            }
            else
            {
                DoInfoList = new List<DhDbZkDoInfo>(StartCapacity);
            }
        }

        /// <summary>
        /// Shared empty instance; because DoInfoList is a public mutable list, adding to it would
        /// alter every holder of this instance.
        /// </summary>
        internal static readonly DhDbDatabaseDoInfo LeegDatabaseDoInfo = new DhDbDatabaseDoInfo(0);

    }
    #endregion
    #region class DhDbZkWaardeInfo

    /// <summary>
    /// Informatie over een bereikeigenschap, deze is onderdeel van een DhDbDatabaseEigenschapInfo
    /// </summary>
    public class DhDbZkWaardeInfo
    {
        /// <summary>
        /// Eigenschap waarde
        /// </summary>
        public object Waarde;
        /// <summary>
        /// Hoeveel maal deze waarde in de msa voorkwam - bij wijze van 'popularity'
        /// </summary>
        public int Frequentie;
        /// <summary>
        /// Geeft aan of deze waarde in een bereikinterval zit
        /// </summary>
        public bool ZitInInterval;
        internal DhDbZkWaardeInfo(DhDbVerenigdBereik.DhDbDiscreetBereikElement DiscreetBereikElement, bool MetWaardeFrequenties)
        {
            Waarde = DiscreetBereikElement.Waarde;
            // Without frequencies, Frequentie is set to -1 so a real count of 0 can be told apart
            // from "not requested", and ZitInInterval is forced to false.
            if (MetWaardeFrequenties)
            {
                Frequentie = DiscreetBereikElement.Frequentie;
                ZitInInterval = DiscreetBereikElement.ZitInInterval;
            }
            else
            {
                Frequentie = -1;
                ZitInInterval = false;
            }

        }
    }
    #endregion

    #region class DhDbDatabaseEigenschapInfo
    /// <summary>
    /// Informatie over een eigenschap in een bestaande database
    /// 
    /// </summary>
    public class DhDbDatabaseEigenschapInfo : iDhDbDatabaseZoekResultaat
    {
        /// <summary>
        /// De Bereikspecificaties van het bereik in de database.
        /// Default ends (einde onder, eind boven) zitten hier altijd in indien ze aanwezig zijn, anders zitten in de persoonlijke Default ends.
        /// Deze zijn dan het persoonlijke universum.
        /// Ook is dit leeg bij een create-eigenschap enz, zie ook variabele AbstracteEboMetLegeEigAanwezig
        /// </summary>
        public DhBereik BereikIntervallen;
        /// <summary>
        /// Bereik met enkelvoudige (discrete) waarden in de database
        /// </summary>
        public List<DhDbZkWaardeInfo> WaardenLijst;
        /// <summary>
        /// Tijdens het vragen van de informatie gebruikt - soort waarden (L,S,D,I,N)
        /// </summary>
        public eItemWaardeType WaardeType;
        /// <summary>
        /// Geeft aan of er in de database EBO's zijn met die eigenschap zonder bereikdefinitie meer (i.c.m. DhDbDatabaseEigenschapInfo.BereikIntervallen.IsGevuld)
        /// </summary>
        public bool AbstracteEboMetLegeEigAanwezig;
        /// <summary>
        /// Omgedoopt tot AbstracteEboMetLegeEigAanwezig om semantiek beter te onderbouwen
        /// </summary>
        [Obsolete("Gebruik variabele AbstracteEboMetLegeEigAanwezig")]
        public bool AbstracteEboAanwezig;

        /// <summary>
        /// The parameterless form delegates to the non-empty setup.
        /// </summary>
        internal DhDbDatabaseEigenschapInfo()
            : this(false)
        {
        }

        internal DhDbDatabaseEigenschapInfo(bool Leeg)
            : base()
        {
            // The empty form creates zero-capacity containers with category GeheelGetal; the
            // normal form builds the range from the category alone and leaves the list at default
            // capacity.
            if (Leeg)
            {
                BereikIntervallen = new DhBereik(0)
                {
                    Kategorie = eBereikKategorie.DhVoldoet
                };
                WaardenLijst = new List<DhDbZkWaardeInfo>(0);
            }
            else
            {
                BereikIntervallen = new DhBereik(eBereikKategorie.DhVoldoet);
                WaardenLijst = new List<DhDbZkWaardeInfo>();
            }
        }

        /// <summary>
        /// Shared empty instance returned for empty results; its range and list are mutable and
        /// shared, so they must not be filled.
        /// </summary>
        internal static readonly DhDbDatabaseEigenschapInfo LeegDatabaseEigenschapInfo = new DhDbDatabaseEigenschapInfo(true);

    }
    #endregion

    #region class DhDbDatabaseSoortDoSet

    /// <summary>
    /// iDhDbDatabaseZoekResultaat speciaal aangemaakt voor het Aanleveren van een verzameling van een SOORT-DO- set
    /// in een database zonder alles of (bijv. bij ParallelSelect) elders op te slaan.
    /// Bijv. in ZOEKEN.dbDoRec
    /// Variabelen: VerzamelingSoortDos,		//Informatie over alle benodigde SOORT-DO's (ook die wel DO's zijn maar inmiddels SOORT-DO's zijn geworden)
    ///	 		 	VerzamelingBotSoortDos	//alle BOT's met welke Do's ze refereren
    /// </summary>
    public class DhDbDatabaseSoortDoSet : iDhDbDatabaseZoekResultaat
    {
        /// <summary>
        /// Bevat de informatie van het DO en zijn ordinaalnummer en wat gebruikt kan worden
        /// in de structuur BotSoortDoRes
        /// </summary>
        public List<DhDbSoortDoInZoekResultaat> DoSoortDoRes;
        /// <summary>
        /// Bevat de informatie van  BOT met referentie naar DhBotSoortDoSetDatabaseInZoekResultaat.SoortDos
        /// </summary>
        public List<DhDbBotSoortDoSetInZoekResultaat> BotSoortDoRes;

        internal DhDbDatabaseSoortDoSet(int AantBot, int AantDo)
        {
            // One slot more than the given count is reserved, so with AantBot 3 the list starts
            // with room for 4 entries, enough for a closing entry without growing; a negative
            // count falls back to the default capacity to avoid the List constructor exception.
            if (AantBot >= 0)
            {
                BotSoortDoRes = new List<DhDbBotSoortDoSetInZoekResultaat>(AantBot + 1);
            }
            else
            {
                BotSoortDoRes = new List<DhDbBotSoortDoSetInZoekResultaat>();
            }
            // Same rule as above for the SOORT-DO list: AantDo + 1 slots, or the default capacity
            // when negative.
            if (AantDo >= 0)
            {
                DoSoortDoRes = new List<DhDbSoortDoInZoekResultaat>(AantDo + 1);
            }
            else
            {
                DoSoortDoRes = new List<DhDbSoortDoInZoekResultaat>();
            }
        }
    }
    #endregion

    #region Class DhDbEigenschapZoekCriterium
    /// <summary>
    /// Omgedoopt naar en verplaatst naar DhDbEigenschapReceptSoortMatch
    /// Zoekresultaat voor een Eb
    /// </summary>
    [Obsolete("Gebruik zaken van Zoeken V2.0")]
    public class DhDbEigenschapZoekCriterium
    {
        /// <summary>
        /// Het ZOEKITEM (beter: Eigenschap)-ID
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public Guid ZoekItemId;
        /// <summary>
        /// Hoort het bereik van de Eigenschap-Specifcatie 
        /// </summary>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public DhBereikRegel BereikCriterium;
        /// <summary>
        /// Construct a.h.v. het Eigenschap Id
        /// </summary>
        /// <param name="ZoekItemId">Id van de Eigenschap</param>
        /// <param name="BereikCriterium">Bereik van de Eigenschap</param>
        [Obsolete("Gebruik zaken van Zoeken V2.0")]
        public DhDbEigenschapZoekCriterium(System.Guid ZoekItemId, DhBereikRegel BereikCriterium)
        {
            this.ZoekItemId = ZoekItemId;
            this.BereikCriterium = BereikCriterium;
        }

    }
    #endregion

    #region Class DhDbZkFilter
    /// <summary>
    /// Base class 
    /// </summary>
    [Obsolete("Deze class is vervallen")]
    public class DhDbZkFilter
    {
        /// <summary>
        /// Methodepointer voor het evalueren van een dynamisch bereik voor de ZkFilterSteek zonder Receptuur
        /// Te Instantiëren met DhDbZkFilter_xxxx.fEvalueerDynBereikVoorEbo
        /// </summary>
        /// <param name="EboId">Id van de Ebo waarvan de eigenschap moet worden geëvalueerd</param>
        /// <param name="BoId">Id van het Bo waarvan de eigenschap moet worden geëvalueerd</param>
        /// <param name="DoIds">Id's van de Dobj-ID's van de DhDbProductGroepBot-instantie waarvan de eigenschap geldt
        /// De meest rechtse is het Id van de PGR-BOt zelf, daarvoor bevindt zich de Id van het BotDoId enz</param>
        /// <param name="EigItemId">Id van de eigenschap die op deze Ebo wordt geëvalueerd</param>
        /// <returns>Het dynamische bereik</returns>
        [Obsolete("Gebruik de delegate in DhDbZoekApi")]
        public delegate DhBereik DhDbEvalueerDynBereikVoorEbo(Guid EboId, Guid BoId, Guid[] DoIds, Guid EigItemId);


        /// <summary>
        /// Methodepointer voor het evalueren van Recepten voor de ZkFilterSteek zonder Receptuur
        /// Te Instantiëren met DhDbZkFilter_xxxx.fEvalueerReceptVoorEbo
        /// </summary>
        /// <param name="EboId">Id van de Ebo waarvan de eigenschap moet worden geëvalueerd</param>
        /// <param name="BoId">Id van het Bo waarvan de eigenschap moet worden geëvalueerd</param>
        /// <param name="DoIds">Id's van het Dobj-ID's van de DhDbProductGroepBot-instantie waarvan de eigenschap geldt
        /// De meest rechtse is het Id van de PGR-BOt zelf, daarvoor bevindt zich de Id-BotDoId enz</param>
        /// <param name="EigItemId">Id van de eigenschap die op deze Ebo wordt geëvalueerd</param>
        /// <returns>Het recept</returns>
        [Obsolete("Gebruik de delegate in DhDbZoekApi")]
        public delegate object DhDbEvalueerReceptVoorEbo(Guid EboId, Guid BoId, Guid[] DoIds, Guid EigItemId);


    }
    #endregion
}
