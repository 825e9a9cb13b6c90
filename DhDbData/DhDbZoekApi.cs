/*
 * Runs search sub-commands against the partitions of an in-memory database. Callers build objects
 * derived from iDhDbZoekDeelOpdracht and pass them, with a search-session id, to
 * VerwerkZoekDeelOpdrachten. That method holds DhDbDataManager.LOCK_OBJECT and sends each object
 * to VerwerkZoekDeelOpdracht, which switches on the command's enum value and calls a handler; most
 * handlers loop over the session's partition sessions. Handlers move the session's
 * SessieZoekStatus between Virgin, VirginMetCriteria, CriteriaActief, NegatiefCriteriaActief and
 * Gepropageerd. Commands that return data append one entry per partition to a shared list, and a
 * static field marks the partition in progress so a failure can clean it up.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using ValleZa;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;

namespace DhDbData
{
	/// <summary>
	/// Deze class biedt publieke methoden om via het IODA-framework de DhDb te benaderen voor zoekopdrachten.
	/// Belangrijk: alleen bepaalde combinaties van deelopdrachten leveren corrrecte zoekresultaten op, zoals:
	/// - Reset
	/// - (Negatief) DeelObjectCriterium plus evt. deelCriteria van bovennature
	/// - BereikCriteriumMetSoortDos plus evt. deelCriteria van bovennature
	/// - Propageer
	/// - GeefZoekResultaat indien zoekstatus reeds gepropageerd is
	/// </summary>
	public partial class DhDbZoekApi
	{
		#region Enums, nested classes etc.

		/// <summary>
		/// Delegate ten behoeve van plusfilter op Dynamische Bereiken voor een Eigenschap van Kant-en-klaar Bouwdeel Onderdeel.
		/// Wordt bij initialisatie opgegeven en levert het dynamische bereik voor de opgegeven eigenschap.
		/// </summary>
		/// <param name="EboId">Bouwdeel-onderdeel</param>
		/// <param name="BoId">Bouwobject van bedoeld KfbO</param>
		/// <param name="DoIds">Deelobject-ids van bedoeld KfbO</param>
		/// <param name="EigItemId">Eigenschap</param>
		/// <returns>Gevraagd Dynamische Bereik</returns>

		public delegate DhBereik DhDbEvalueerDynBereikVoorEbo(Guid EboId, Guid BoId, Guid[] DoIds, Guid EigItemId);


		/// <summary>
		/// Delegate ten behoeve van plusfilter op recepten voor een Eigenschap van Kant-en-klaar Bouwdeel Onderdeel.
		/// Wordt bij initialisatie opgegeven en levert de evaluatie van het recept voor de opgegeven eigenschap.
		/// </summary>
		/// <param name="EboId">Bouwdeel-onderdeel</param>
		/// <param name="BoId">Bouwobject van bedoeld KfbO</param>
		/// <param name="DoIds">Deelobject-ids van bedoeld KfbO</param>
		/// <param name="EigItemId">Eigenschap</param>
		/// <returns>Evaluatie van gevraagd recept</returns>

		public delegate object DhDbEvalueerReceptVoorEbo(Guid EboId, Guid BoId, Guid[] DoIds, Guid EigItemId);


		/// <summary>
		/// Structuurtje voor verwerking Bouwobjecttype-criteria.
		/// </summary>

		public struct sDhDbBotVerzameling
		{
			/// <summary>
			/// Mask with only bit 3 set. SetBot sets this bit for an enum value of 4, because the
			/// bit index is the value minus one.
			/// </summary>
			private const uint BEDRIJF_MASK  = 0x00000008;
			/// <summary>
			/// Bitwise complement of BEDRIJF_MASK: every bit except bit 3. HeeftProductBots
			/// therefore reports any set type other than the one stored in bit 3.
			/// </summary>
			private const uint PRODUCT_MASK  = 0xFFFFFFF7;

			/// <summary>
			/// Bij elke bit hoort 1 Bouwobjecttype (DhDbKlasseEnum, samenvattende types niet toegestaan).
			/// </summary>

			private uint BotVerzameling;

			/// <summary>
			/// Equals the bit width of the uint set, so enum values 1 to 32 map to bits 0 to 31.
			/// Any other value gets no bit of its own, because C# uses only the low five bits of a
			/// uint shift count: 33 lands on bit 0, and 0 (shift -1) lands on bit 31.
			/// </summary>
			internal const int MAX_AANT_BOTS_TOEGESTAAN = 32;

			/// <summary>
			/// Zet het opgegeven type op waar
			/// </summary>
			/// <param name="Bot">Bouwobjecttype</param>

			public void SetBot(DhDbKlasseEnum Bot)
			{
				// The bit index is the enum value minus one. For a value of 3 this ORs in 1 << 2 =
				// 4. Setting a type that is already set changes nothing.
				this.BotVerzameling |= ((uint) 1 << ((int) Bot-1));
			}


			/// <summary>
			/// Zet het opgegeven type op onwaar
			/// </summary>
			/// <param name="Bot">Bouwobjecttype</param>

			public void UnsetBot(DhDbKlasseEnum Bot)
			{
				// Clears the same bit SetBot sets, by ANDing with that bit's complement. Other
				// bits stay as they are, and clearing an unset type changes nothing.
				this.BotVerzameling &= ~((uint) 1 << ((int) Bot-1));
			}


			/// <summary>
			/// Geef de waarde van het opgegeven type terug
			/// </summary>
			/// <param name="Bot">Bouwobjecttype</param>
			/// <returns>Boven/onder-waarde</returns>

			public bool GetBot(DhDbKlasseEnum Bot)
			{
				// Shifts the chosen bit down to position 0 and tests it. With BotVerzameling =
				// 0b1010, a value of 2 tests bit 1 and returns true, and a value of 3 tests bit 2
				// and returns false.
				return (((this.BotVerzameling >> ((int) Bot-1)) & 1) != 0);
			}


			/// <summary>
			/// Wist alle bouwobjecttypen
			/// </summary>

			public void MaakLeeg()
			{
				// Clears all 32 types at once, after which IsLeeg returns true and NaarString
				// returns leeg.
				this.BotVerzameling= 0;
			}


			/// <summary>
			/// Test of de verzameling leeg is
			/// </summary>
			/// <returns>true als leeg, false indien er minimaal 1 BOT is aangezet</returns>

			public bool IsLeeg()
			{
				return (this.BotVerzameling == 0);
			}


			/// <summary>
			/// Geeft aan of de verzameling andere typen dan het bedrijftype bevat
			/// </summary>

			public bool HeeftProductBots()
			{
				// Example: a set holding only bit 3 gives 0x8 & 0xFFFFFFF7 = 0, so the result is
				// false. Adding bit 0 gives 0x9 & 0xFFFFFFF7 = 1, so the result is true.
				return ((this.BotVerzameling & PRODUCT_MASK) != 0);
			}


			/// <summary>
			/// Kijkt of twee verzamelingen overlappen, d.w.z. ten minste een gemeenschappelijk element hebben
			/// </summary>
			/// <returns>true indien overlap</returns>

			public bool HeeftOverlap(sDhDbBotVerzameling AndereBotVerzameling)
			{
				// Tests all 32 bits in one AND. Two sets with no bit in common, including any
				// empty set, give false.
				return ((this.BotVerzameling & AndereBotVerzameling.BotVerzameling) != 0);
			}


			/// <summary>
			/// Geeft de inhoud terug in de vorm van een string, ter fatsoenering van een loglijn.
			/// </summary>

			public string NaarString()
			{
				// An empty set returns the word leeg instead of a bare separator.
				if (this.BotVerzameling == 0)
					return "leeg";
				
				// Bit 0 is named with the enum value one above K00_LayerKlasse. Each loop step
				// then moves one bit and one enum value on together.
				DhDbKlasseEnum CurBotEnum= DhDbKlasseEnum.K00_LayerKlasse + 1;
				string BotVerzamelingStr= "|";
				uint ResterendeBits= this.BotVerzameling;
				// The loop stops once no higher bits remain, so it runs once for each bit up to
				// the highest set one. Example: 0b101 runs three times and yields |A|C|, where A
				// and C are the enum values one and three above K00_LayerKlasse.
				do
				{
					if ((ResterendeBits & 0x01) != 0)
						BotVerzamelingStr += CurBotEnum.ToString() +"|";
					ResterendeBits >>= 1;
					CurBotEnum++;
				}
				while (ResterendeBits != 0);
				
				return BotVerzamelingStr;
			}
		}


		/// <summary>
		/// Soorten zoekdeelopdrachten.
		/// </summary>

		public enum DhDbZoekDeelOpdrachtEnum
		{
			/// <summary>
			/// The integer values of this enum index
			/// DhDbGlobals.MAAK_ZOEKDUMP_BIJ_ZOEKDEELOPDRACHTTYPE in VerwerkZoekDeelOpdracht.
			/// Members are numbered from 0 in declaration order, so a new member needs a longer
			/// global array. The static constructor of iDhDbZoekDeelOpdracht asserts this.
			/// </summary>
			Onbepaald= 0,

			Reset,
			/// <summary>
			/// This value is also used for negative filtering built with
			/// DhDbDeelObjectCriteriumZoekDeelOpdracht and IsPositiefDoCriterium false.
			/// NegatiefDeelObjectCriterium belongs to the separate negative class and goes to
			/// another handler.
			/// </summary>
			DeelObjectCriterium,
			NegatiefDeelObjectCriterium,
			BereikCriteriumMetSoortDos,
			Propageer,
			GeefZoekResultaat,
			GeefGefilterdeProductenSet,
			GeefSoortDoSetVoorEigItem,
			/// <summary>
			/// The opbouw, opbouwpunt, Nlsfb and omvattende-producten commands reset the session
			/// first and leave it Gepropageerd, so they need no separate Propageer.
			/// </summary>
			ZoekVanuitOpbouw,
			ZoekVanuitOpbouwPunt,
			ZoekVanuitNlsfbWaarde,
			ZoekOmvattendeProducten,
			GeefDoInfo,
			GeefEigenschapInfo
		}


		/// <summary>
		/// Abstracte class ter rationalisatie van de zoekdeelopdrachten.
		/// Omvat "MaakZoekDump"-flag als property (in plaats van extra constructor).
		/// </summary>

		public abstract class iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Backing field read directly by VerwerkZoekDeelOpdracht. When it is true, a dump is
			/// made after this command, whatever the per-type table and
			/// DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF say.
			/// </summary>
			internal bool mMaakZoekDump;
			public bool MaakZoekDump
			{
				get { return this.mMaakZoekDump; }
				set { this.mMaakZoekDump= value; }
			}

			/// <summary>
			/// Each subclass returns a fixed value. VerwerkZoekDeelOpdracht dispatches on it and
			/// casts with as, so a subclass whose value does not match its own type reaches its
			/// handler as null.
			/// </summary>
			public abstract DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get;
			}


			/// <summary>
			/// These flags are copied from DhDbGlobals once, when the type is first used. Later
			/// changes to the globals do not reach them.
			/// </summary>
			internal static readonly bool ToonEboIdsInZoekDump;
			internal static readonly bool ToonVolgNummersInZoekDump;
			internal static readonly bool ToonRelatiesBijEbosKort;
			internal static readonly bool ToonRelatiesBijEbosLang;
			internal static readonly bool GroepeerRelatiesPerBovenEboInZoekDump;
			internal static readonly bool MaakOokKnoopEnTakFilesBijZoekDump;
			internal static readonly bool ToonBijHotrelatiesOokHot2NietHot;
			internal static readonly bool ToonBijHotrelatiesOokNietHot2Hot;
			internal static readonly bool[] MaakZoekDumpBijZoekDeelOpdrachtType;


			/// <summary>
			/// Runs before the class or its statics are first used. It checks that data-manager
			/// initialisation has happened, then copies the globals into the readonly fields.
			/// </summary>
			static iDhDbZoekDeelOpdracht()
			{
				DhDbDataManager.CheckInitialisatieIsGedaan();

				ToonEboIdsInZoekDump= DhDbGlobals.ZOEKDUMP_TOON_EBO_IDS;
				ToonVolgNummersInZoekDump= DhDbGlobals.ZOEKDUMP_TOON_VOLGNUMMERS;
				ToonRelatiesBijEbosKort= DhDbGlobals.ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_KORT;
				ToonRelatiesBijEbosLang= DhDbGlobals.ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_LANG;
				GroepeerRelatiesPerBovenEboInZoekDump= DhDbGlobals.ZOEKDUMP_TOON_GROEPEER_RELATIES_PER_BOVENEBO;
				MaakOokKnoopEnTakFilesBijZoekDump= DhDbGlobals.ZOEKDUMP_MET_KNP_EN_TAK_FILES;
				ToonBijHotrelatiesOokHot2NietHot= DhDbGlobals.ZOEKDUMP_TOON_BIJ_HOTRELATIES_OOK_HOT2NIETHOT;
				ToonBijHotrelatiesOokNietHot2Hot= DhDbGlobals.ZOEKDUMP_TOON_BIJ_HOTRELATIES_OOK_NIETHOT2HOT;
				MaakZoekDumpBijZoekDeelOpdrachtType= DhDbGlobals.MAAK_ZOEKDUMP_BIJ_ZOEKDEELOPDRACHTTYPE;

				// Guards the array lookup in VerwerkZoekDeelOpdracht. The enum has 15 values (0 to
				// 14), so the table needs at least 15 entries, or a lookup for the last members
				// would fall outside it.
				DhDbLog.LogAssert(Enum.GetValues(typeof(DhDbZoekDeelOpdrachtEnum)).Length <= MaakZoekDumpBijZoekDeelOpdrachtType.Length, "ZOEKAPIDLOPDR_SCTR_ENUMLEN");
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt de zoekstatus terug in standaard opstartconditie (Virgin).
		/// </summary>

		public class DhDbResetZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Carries no parameters. VerwerkZoekDeelOpdracht turns it into a Reset of the session
			/// with API-gebruiker as cause, and that reset is skipped when the session is already
			/// Virgin.
			/// </summary>
			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.Reset; }
			}
		}


		/// <summary>
		/// Deze deelopdracht propageert evt. aanwezige (negatief) DeelObjectCriteria en plusfilters,
		/// en maakt het systeem bovendien klaar om de actuele (op)zoekstatus hierna terug te geven.
		/// </summary>

		public class DhDbPropageerZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Handled by Propageer, which passes the dump decision on to the non-virgin
			/// per-partition propagation as its extra-dump flag.
			/// </summary>
			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.Propageer; }
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt zoekresultaten terug voor eerdere deelopdrachtgroepen.
		/// Is BotKlasseEnums gevuld, dan wordt deze lijst bij de eerste DHDB-partitie gecontroleerd.
		/// </summary>

		public class DhDbGeefZoekResultaatZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// De bouwobjecttypen voor het zoekresultaat.
			/// BELANGRIJK: Alle opgegeven types MOETEN bouwobjecttypen zijn!
			/// </summary>

			internal List<DhDbKlasseEnum> BotKlasseEnums;


			/// <summary>
			/// Geeft aan of retourbedrijven en producten ook een SoortDeelObject-Id kunnen bevatten.
			/// </summary>

			internal bool MetOuderDos;


			/// <summary>
			/// Geeft aan of retourbedrijven en producten ook ZoekbareItem-lijsten moeten terugkrijgen.
			/// </summary>

			internal bool MetZoekbareItems;

			
			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.GeefZoekResultaat; }
			}


			/// <summary>
			/// Stores the list reference as given, without copying. Null and an empty list both
			/// mean no type check, which GeefZoekResultaat passes on as BotKlasseEnumTrivialSort.
			/// </summary>
			public DhDbGeefZoekResultaatZoekDeelOpdracht(List<DhDbKlasseEnum> BotKlasseEnums, bool MetOuderDos, bool MetZoekbareItems)
			{
				this.BotKlasseEnums= BotKlasseEnums;
				this.MetOuderDos= MetOuderDos;
				this.MetZoekbareItems= MetZoekbareItems;
			}


			/// <summary>
			/// Builds the suffix for the trace line. A null or empty BotKlasseEnums prints allen;
			/// otherwise each type is wrapped in bars, so two types A and B start the text with
			/// ,BOTs=|A|B| before the two flags.
			/// </summary>
			internal string GeefParameterString()
			{
				string BotKlasseEnumsStr;
				if (this.BotKlasseEnums == null || this.BotKlasseEnums.Count == 0)
					BotKlasseEnumsStr= "allen";
				else
				{
					BotKlasseEnumsStr= '|'.ToString();
					for (int i= 0; i < this.BotKlasseEnums.Count; i++)
						BotKlasseEnumsStr += this.BotKlasseEnums[i].ToString() +"|";
				}

				return ",BOTs=" +BotKlasseEnumsStr +
					",MetOuderDos=" +DhDbTools.Bool2String(this.MetOuderDos) +
					",MetZoekbareItems=" +DhDbTools.Bool2String(this.MetZoekbareItems);
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt diverse informatie over het opgegeven DeelObjecttype terug.
		/// </summary>

		public class DhDbGeefDoInfoZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// GeefDoInfo asserts that this is a Deelobject class and passes its bouwobjecttype to
			/// every partition.
			/// </summary>
			internal DhDbKlasseEnum DotKlasseEnum;
			internal bool MetBasisInfo;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.GeefDoInfo; }
			}


			public DhDbGeefDoInfoZoekDeelOpdracht(DhDbKlasseEnum DotKlasseEnum, bool MetBasisInfo)
			{
				this.DotKlasseEnum = DotKlasseEnum;
				this.MetBasisInfo = MetBasisInfo;
			}


			/// <summary>
			/// Log suffix of the form ,DOT=X,MetBasisInfo= followed by the flag text from
			/// DhDbTools.Bool2String.
			/// </summary>
			internal string GeefParameterString()
			{
				return ",DOT=" + DotKlasseEnum.ToString() +
					",MetBasisInfo=" +DhDbTools.Bool2String(this.MetBasisInfo);
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt diverse informatie over het opgegeven Eigenschap-item terug, voor gespecificeerde DO(s).
		/// </summary>

		public class DhDbGeefEigenschapInfoZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// De klasse van het zoekeigenschapitem
			/// </summary>
		
			internal DhDbKlasseEnum EigItemKlasseEnum;

			/// <summary>
			/// Het zoekeigenschapitem
			/// </summary>
		
			internal Guid ZoekEigItemId;


			/// <summary>
			/// De id's van de deelobjecten waarop de op te zoeken eigenschapwaarden betrekking hebben
			/// </summary>

			internal List<Guid> SoortDoIds;


			/// <summary>
			/// Geeft aan of ook frequenties van unieke waarden gegeven moeten worden
			/// </summary>

			internal bool MetWaardeFrequenties;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.GeefEigenschapInfo; }
			}


			/// <summary>
			/// Stores SoortDoIds by reference. The constructor accepts an empty or null list, but
			/// GeefEigenschapInfo asserts against both when the command runs.
			/// </summary>
			public DhDbGeefEigenschapInfoZoekDeelOpdracht(DhDbKlasseEnum EigItemKlasseEnum, Guid ZoekEigItemId, List<Guid> SoortDoIds, bool MetWaardeFrequenties)
			{
				this.EigItemKlasseEnum = EigItemKlasseEnum;
				this.ZoekEigItemId = ZoekEigItemId;
				this.SoortDoIds = SoortDoIds;
				this.MetWaardeFrequenties = MetWaardeFrequenties;
			}


			/// <summary>
			/// A null or empty SoortDoIds prints geen; otherwise the ids are bar-separated, for
			/// example ,SoortDos=|id1|id2|.
			/// </summary>
			internal string GeefParameterString()
			{
				string KlasEnumStr= this.EigItemKlasseEnum.ToString();
				string ZoekEigItemIdStr= this.ZoekEigItemId.ToString();
				string SoortDoInfoStr;
				if (this.SoortDoIds == null || this.SoortDoIds.Count == 0)
					SoortDoInfoStr = "geen";
				else
				{
					SoortDoInfoStr = '|'.ToString();
					for (int i= 0; i < this.SoortDoIds.Count; i++)
						SoortDoInfoStr += this.SoortDoIds[i].ToString() +"|";
				}

				return ",Klas=" +KlasEnumStr +
					",EigItem=" +ZoekEigItemIdStr +
					",SoortDos=" +SoortDoInfoStr +
					",MetFreq=" +DhDbTools.Bool2String(this.MetWaardeFrequenties);
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt de gefilterde set van producten terug.
		/// </summary>

		public class DhDbGeefGefilterdeProductenSetZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// De bouwobjecttypen waarmee wordt gefilterd, leeg kan ook, en betekent dan alle typen
			/// </summary>

			internal List<DhDbKlasseEnum> BotKlasseEnums;

			
			/// <summary>
			/// De bedrijven waarmee wordt gefilterd, leeg kan ook, en betekent dan alle bedrijven
			/// </summary>

			internal List<Guid> BedrijfIds;

			
			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.GeefGefilterdeProductenSet; }
			}


			/// <summary>
			/// Both lists are kept by reference, so changing them before the command runs changes
			/// what is filtered.
			/// </summary>
			public DhDbGeefGefilterdeProductenSetZoekDeelOpdracht(List<DhDbKlasseEnum> BotKlasseEnums, List<Guid> BedrijfIds)
			{
				this.BotKlasseEnums= BotKlasseEnums;
				this.BedrijfIds= BedrijfIds;
			}


			/// <summary>
			/// Each list prints allen when null or empty, and bar-separated values otherwise. With
			/// one type A and no companies the result is ,BOTs=|A|,BEDs=allen.
			/// </summary>
			internal string GeefParameterString()
			{
				string BotKlasseEnumsStr;
				if (this.BotKlasseEnums == null || this.BotKlasseEnums.Count == 0)
					BotKlasseEnumsStr= "allen";
				else
				{
					BotKlasseEnumsStr= '|'.ToString();
					for (int i= 0; i < this.BotKlasseEnums.Count; i++)
						BotKlasseEnumsStr += this.BotKlasseEnums[i].ToString() +"|";
				}

				string BedrijfIdsStr= null;
				BedrijfIdsStr= ",BEDs=";
				if (this.BedrijfIds == null || this.BedrijfIds.Count == 0)
					BedrijfIdsStr += "allen";
				else
				{
					BedrijfIdsStr += '|'.ToString();
					for (int i= 0; i < this.BedrijfIds.Count; i++)
						BedrijfIdsStr += this.BedrijfIds[i].ToString() +"|";
				}

				return ",BOTs=" +BotKlasseEnumsStr +BedrijfIdsStr;
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt de set van soort-deelobjecten terug waarbij de eigenschap-items met
		/// de opgegeven Ids voorkomen.
		/// </summary>

		public class DhDbGeefSoortDoSetVoorEigItemZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// De klassen van de eigenschap-items waarop gefilterd wordt
			/// </summary>
		
			internal List<DhDbKlasseEnum> EigItemKlasseEnums;

			/// <summary>
			/// De eigenschap-items waarop gefilterd wordt
			/// </summary>
		
			internal List<Guid> EigItemIds;
			
			
			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.GeefSoortDoSetVoorEigItem; }
			}


			/// <summary>
			/// GeefSoortDoSetVoorEigItem throws when either list is null or empty, or when their
			/// counts differ.
			/// </summary>
			public DhDbGeefSoortDoSetVoorEigItemZoekDeelOpdracht(List<DhDbKlasseEnum> EigItemKlasseEnums, List<Guid> EigItemIds)
			{
				this.EigItemKlasseEnums= EigItemKlasseEnums;
				this.EigItemIds= EigItemIds;
			}


			/// <summary>
			/// An empty list prints geen here, not allen as in the product filter. Example output:
			/// ,Klas=|A|B|,ITEMs=|id1|id2|.
			/// </summary>
			internal string GeefParameterString()
			{
				string EigItemKlasseEnumsStr;
				if (this.EigItemKlasseEnums == null || this.EigItemKlasseEnums.Count == 0)
					EigItemKlasseEnumsStr = "geen";
				else
				{
					EigItemKlasseEnumsStr= '|'.ToString();
					for (int i= 0; i < this.EigItemKlasseEnums.Count; i++)
						EigItemKlasseEnumsStr += this.EigItemKlasseEnums[i].ToString() +"|";
				}

				string EigItemIdsStr= null;
				EigItemIdsStr= ",ITEMs=";
				if (this.EigItemIds == null || this.EigItemIds.Count == 0)
					EigItemIdsStr += "geen";
				else
				{
					EigItemIdsStr += '|'.ToString();
					for (int i= 0; i < this.EigItemIds.Count; i++)
						EigItemIdsStr += this.EigItemIds[i].ToString() +"|";
				}

				return ",Klas=" +EigItemKlasseEnumsStr +EigItemIdsStr;
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt resultaten terug waarbij gekeken wordt naar de onderliggende bouwobjecten
		/// van de opbouw vanaf BovenObjectMetOpbouwId t/m OpbouwItemId.
		/// 
		/// Wanneer deze opdracht gebruikt wordt, hebben eerdere deelopdrachten geen nut, omdat de gehele zoekstatus
		/// wordt teruggezet voor dit soort zoekacties.
		/// </summary>

		public class DhDbZoekVanuitOpbouwZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Het bouwobject met een opbouw
			/// </summary>
			internal Guid BovenObjectMetOpbouwId;


			/// <summary>
			/// Het item in de opbouw van BovenObjectMetOpbouwId
			/// </summary>
			internal Guid OpbouwItemId;

			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.ZoekVanuitOpbouw; }
			}


			/// <summary>
			/// ZoekVanuitOpbouw resets the session, sets BegonnenMetOpbouwZoeken and leaves the
			/// status Gepropageerd, so GeefZoekResultaat can follow directly.
			/// </summary>
			public DhDbZoekVanuitOpbouwZoekDeelOpdracht(Guid BovenObjectMetOpbouwId, Guid OpbouwItemId)
			{
				this.BovenObjectMetOpbouwId = BovenObjectMetOpbouwId;
				this.OpbouwItemId = OpbouwItemId;
			}


			/// <summary>
			/// Log suffix with the upper object shown as AlgObj and the opbouw item as Item.
			/// </summary>
			internal string GeefParameterString()
			{
				return ",AlgObj=" + this.BovenObjectMetOpbouwId.ToString() +
					",Item=" + this.OpbouwItemId.ToString();
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt resultaten terug waarbij gekeken wordt naar de opbouw vanaf 'BovenObjectMetOpbouwId'
		/// via 'OpbouwItemId' t/m het object met Id 'OnderBouwobjectId'.
		/// 
		/// Wanneer deze opdracht gebruikt wordt, hebben eerdere deelopdrachten geen nut, omdat de gehele zoekstatus wordt
		/// teruggezet voor dit soort zoekacties.
		/// </summary>

		public class DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Het bouwobject met een opbouw
			/// </summary>
			internal Guid BovenObjectMetOpbouwId;


			/// <summary>
			/// Het item in de opbouw van BovenObjectMetOpbouwId
			/// </summary>
			internal Guid OpbouwItemId;


			/// <summary>
			/// Het onderliggende bouwobject van bij BovenObjectMetOpbouwId, alwaar de opbouw eindigt 
			/// </summary>
			internal Guid OnderBouwobjectId;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.ZoekVanuitOpbouwPunt; }
			}


			/// <summary>
			/// Handled like the plain opbouw search, with the extra end object passed on to every
			/// partition.
			/// </summary>
			public DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht(Guid BovenObjectMetOpbouwId, Guid OpbouwItemId, Guid OnderBouwobjectId)
			{
				this.BovenObjectMetOpbouwId = BovenObjectMetOpbouwId;
				this.OpbouwItemId = OpbouwItemId;
				this.OnderBouwobjectId = OnderBouwobjectId;
			}


			/// <summary>
			/// The upper and lower objects are shown as AlgObjUp and AlgObjDown.
			/// </summary>
			internal string GeefParameterString()
			{
				return ",AlgObjUp=" + this.BovenObjectMetOpbouwId.ToString() +
					",Item=" + this.OpbouwItemId.ToString() +
					",AlgObjDown=" + this.OnderBouwobjectId.ToString();
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt resultaten terug waarbij gekeken wordt naar de Bouwobjecten die bij de opgegeven
		/// NlsfbWaarde horen.
		/// 
		/// Wanneer deze opdracht gebruikt wordt, hebben eerdere deelopdrachten geen nut, omdat de gehele zoekstatus
		/// wordt teruggezet voor dit soort zoekacties.
		/// </summary>

		public class DhDbZoekVanuitNlsfbWaardeZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// De te zoeken Nlsfb-waarde
			/// </summary>
			internal string NlsfbWaarde;

			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.ZoekVanuitNlsfbWaarde; }
			}


			/// <summary>
			/// The value is stored without any check.
			/// </summary>
			public DhDbZoekVanuitNlsfbWaardeZoekDeelOpdracht(string NlsfbWaarde)
			{
				this.NlsfbWaarde = NlsfbWaarde;
			}


			internal string GeefParameterString()
			{
				// A null NlsfbWaarde shows as empty brackets, because concatenating null gives an
				// empty string.
				return ",Nlsfb=[" + this.NlsfbWaarde + "]";
			}
		}


		/// <summary>
		/// Deze deelopdracht brengt producten terug die de compositie (DOs en gezette eigenschappen) van het BO omvatten.
		/// 
		/// Wanneer deze opdracht gebruikt wordt, hebben eerdere deelopdrachten geen nut, omdat de gehele zoekstatus
		/// wordt teruggezet voor dit soort zoekacties.
		/// </summary>

		public class DhDbZoekOmvattendeProductenZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Het bouwobject waar gezocht wordt op omvattende producten
			/// </summary>
			internal Guid BoId;


			/// <summary>
			/// De deelobjecten waaruit de compositie bestaat
			/// 2 types bruikbaar: enkel dit, danwel EboInBoNr
			/// </summary>
			internal List<Guid> DoIds;


			/// <summary>
			/// Een gezette eigenschap in de compositie
			/// </summary>
			public class DhDbGezetteEigenschap
			{
				/// <summary>
				/// De EigenschapId
				/// </summary>
				public Guid EigItemId;


				/// <summary>
				/// De opgegeven ingestelde waarde van de eigenschap; hou hierbij rekening met bijzondere matchingwaardes,
				/// zoals DhDbGezetteEigenschap.WaardeMatchtAltijd.
				/// </summary>
				public object Waarde;


				// -------------------------------------------------------------
				// Bijzondere matchingwaarden
				// -------------------------------------------------------------

				/// <summary>
				/// Deze matchingwaarde levert altijd match
				/// </summary>
				public static readonly object WaardeMatchtAltijd = eDhDbSpeciaalMatching.MatchtAltijd;

				/// <summary>
				/// Deze matchingwaarde levert altijd een mismatch
				/// </summary>
				public static readonly object WaardeMatchtNooit = eDhDbSpeciaalMatching.MatchtNooit;

				/// <summary>
				/// Internal, so code outside the assembly cannot name these values. It must pass
				/// WaardeMatchtAltijd or WaardeMatchtNooit, which hold them boxed.
				/// </summary>
				internal enum eDhDbSpeciaalMatching
				{
					MatchtAltijd,

					MatchtNooit
				}


				/// <summary>
				/// Waarde is an object, so it can hold either an ordinary value or one of the two
				/// matching sentinels.
				/// </summary>
				public DhDbGezetteEigenschap(Guid EigItemId, object Waarde)
				{
					this.EigItemId = EigItemId;
					this.Waarde = Waarde;
				}
			}


			/// <summary>
			/// De gezette eigenschappen in de compositie
			/// </summary>
			internal List<DhDbGezetteEigenschap> GezetteEigenschappen;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.ZoekOmvattendeProducten; }
			}


			// Alternatief voor DoIds:

			/// <summary>
			/// Het volgnummer van het onderdeel binnen het Bo
			/// </summary>
			internal int EboInBoNr= -1;


			/// <summary>
			/// DoIds form of the search. EboInBoNr keeps its default of -1, which
			/// GeefParameterString reads as a request to print the DoIds.
			/// </summary>
			public DhDbZoekOmvattendeProductenZoekDeelOpdracht(Guid BoId, List<Guid> DoIds, List<DhDbGezetteEigenschap> GezetteEigenschappen)
			{
				this.BoId= BoId;
				this.DoIds= DoIds;
				this.GezetteEigenschappen= GezetteEigenschappen;
			}


			/// <summary>
			/// Onderdeel-number form. DoIds is set to null, and EboInBoNr is printed instead when
			/// it is 0 or higher.
			/// </summary>
			public DhDbZoekOmvattendeProductenZoekDeelOpdracht(Guid BoId, int EboInBoNr, List<DhDbGezetteEigenschap> GezetteEigenschappen)
			{
				this.BoId= BoId;
				this.DoIds= null;
				this.EboInBoNr= EboInBoNr;
				this.GezetteEigenschappen= GezetteEigenschappen;
			}


			/// <summary>
			/// The form is chosen by EboInBoNr &gt;= 0. Example: BoId B with EboInBoNr 2 gives
			/// ,BO=B,EBO=2; the list form with no DoIds gives ,BO=B,DOs=|geen|.
			/// GezetteEigenschappen are not printed.
			/// </summary>
			internal string GeefParameterString()
			{
				string ParamStr= ",BO=" +this.BoId.ToString();
				if (this.EboInBoNr >= 0)
					ParamStr += ",EBO=" +this.EboInBoNr.ToString();
				else
				{
					ParamStr += ",DOs=|";
					if (this.DoIds == null || this.DoIds.Count == 0)
						ParamStr += "geen|";
					else
					{
						for (int i= 0; i < this.DoIds.Count; i++)
							ParamStr += this.DoIds[i].ToString() +"|";
					}
				}

				return ParamStr;
			}
		}


		/// <summary>
		/// Deze deelopdracht filtert op Bouwobjecten met de opgegeven deelobjecten van het opgegeven deelobjecttype.
		/// </summary>

		public class DhDbDeelObjectCriteriumZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Het deelobjecttype (allemaal NIET-samenvattende deelobjecten!)
			/// </summary>
			internal DhDbKlasseEnum DotKlasseEnum;


			/// <summary>
			/// Of het (sub)criterium bedoeld is voor positief (default) of negatief filteren
			/// </summary>
			
			internal bool IsPositiefDoCriterium;


			/// <summary>
			/// De deelobjecten die moeten matchen
			/// </summary>
			internal Guid[] DoIds;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.DeelObjectCriterium; }
			}


			/// <summary>
			/// params lets callers list ids inline. Calling with no ids gives an empty array, while
			/// passing null explicitly stores null; both print geen in the log.
			/// </summary>
			public DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum DotKlasseEnum, bool IsPositiefDoCriterium, params Guid[] DoIds)
			{
				this.DotKlasseEnum = DotKlasseEnum;
				this.IsPositiefDoCriterium = IsPositiefDoCriterium;
				this.DoIds = DoIds;
			}


			/// <summary>
			/// Returns the full log text and, through VastParamStr, the part without the DO list.
			/// PasDoZoekCriteriumToe logs the full text and passes the fixed part to every
			/// partition.
			/// </summary>
			internal string GeefParameterString(out string VastParamStr)
			{
				string DoIdsStr;
				if (this.DoIds == null || this.DoIds.Length == 0)
					DoIdsStr= "geen";
				else
				{
					DoIdsStr= '|'.ToString();
					for (int i= 0; i < this.DoIds.Length; i++)
						DoIdsStr += this.DoIds[i].ToString() +"|";
				}

				// The fixed part starts with DOT= and no leading comma, unlike the range
				// criterion's fixed part.
				VastParamStr= "DOT=" +DotKlasseEnum.ToString() +
					",Pos=" +DhDbTools.Bool2String(this.IsPositiefDoCriterium);

				return VastParamStr +
					",DOs=" +DoIdsStr;
			}
		}


		/// <summary>
		/// Deze deelopdracht filtert negatief op Bouwobjecten met de opgegeven deelobjecten van het opgegeven deelobjecttype.
		/// </summary>

		public class DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// Het deelobjecttype (allemaal NIET-samenvattende deelobjecten!)
			/// </summary>
			internal DhDbKlasseEnum DotKlasseEnum;


			/// <summary>
			/// De deelobjecten die niet mogen matchen
			/// </summary>
			internal Guid[] DoIds;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.NegatiefDeelObjectCriterium; }
			}


			/// <summary>
			/// The negative variant has no sign flag. It is routed to
			/// PasNegatiefDoZoekCriteriumToe, which asserts unless the session is Gepropageerd or
			/// already NegatiefCriteriaActief.
			/// </summary>
			public DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum DotKlasseEnum, params Guid[] DoIds)
			{
				this.DotKlasseEnum = DotKlasseEnum;
				this.DoIds = DoIds;
			}


			/// <summary>
			/// Same layout as the positive criterion, without the Pos flag in the fixed part.
			/// </summary>
			internal string GeefParameterString(out string VastParamStr)
			{
				string DoIdsStr;
				if (this.DoIds == null || this.DoIds.Length == 0)
					DoIdsStr= "geen";
				else
				{
					DoIdsStr= '|'.ToString();
					for (int i= 0; i < this.DoIds.Length; i++)
						DoIdsStr += this.DoIds[i].ToString() +"|";
				}

				VastParamStr= "DOT=" +DotKlasseEnum.ToString();

				return VastParamStr +
					",DOs=" +DoIdsStr;
			}
		}


		/// <summary>
		/// Deze deelopdracht filtert op het opgegeven eigenschap-item bij de opgegeven soort-deelobjecten (minimaal 1),
		/// waarbij de waarden van dat item getoetst worden aan het opgegeven bereikcriterium.
		/// </summary>

		public class DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht : iDhDbZoekDeelOpdracht
		{
			/// <summary>
			/// De klasse van het eigenschap-item
			/// </summary>
			internal DhDbKlasseEnum EigItemKlasseEnum;


			/// <summary>
			/// Het eigenschap-item waarvan de waarden bekeken worden
			/// </summary>
			internal Guid ZoekEigItemId;


			/// <summary>
			/// De id's van de deelobjecten van de eigenschap waarop het criterium getoetst wordt
			/// </summary>
			internal List<Guid> SoortDoIds;


			/// <summary>
			/// Criterium
			/// </summary>
			internal DhBereikRegel BereikCriterium;


			/// <summary>
			/// Als == true, dan matcht elke string die de (enige) string-waarde uit het BereikCriterium bevat.
			/// Als == false, dan matcht elke string die voldoet aan het BereikCriterium.
			/// </summary>
			internal bool MatchAlsSubString;


			public override DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum
			{
				get { return DhDbZoekDeelOpdrachtEnum.BereikCriteriumMetSoortDos; }
			}


			/// <summary>
			/// Stores all values as given. PasBereikCriteriumMetSoortDosToe later asserts that
			/// SoortDoIds has entries and that BereikCriterium is set; for substring matching it
			/// also asserts that the criterion is a DhBereikLijst with exactly one non-empty
			/// string.
			/// </summary>
			public DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht(DhDbKlasseEnum EigItemKlasseEnum, Guid ZoekEigItemId, List<Guid> SoortDoIds, DhBereikRegel BereikCriterium, bool MatchAlsSubString)
			{
				this.EigItemKlasseEnum = EigItemKlasseEnum;
				this.ZoekEigItemId = ZoekEigItemId;
				this.SoortDoIds = SoortDoIds;
				this.BereikCriterium = BereikCriterium;
				this.MatchAlsSubString = MatchAlsSubString;
			}


			/// <summary>
			/// VastParamStr holds the class, the criterion and the substring flag, and begins with
			/// a comma. The item id and the DO list are added only to the full string.
			/// </summary>
			internal string GeefParameterString(out string VastParamStr)
			{
				string EigItemKlasseEnumStr= this.EigItemKlasseEnum.ToString();
				string ZoekEigItemIdStr= this.ZoekEigItemId.ToString();
				string MatchAlsSubStringStr= DhDbTools.Bool2String(this.MatchAlsSubString);
				string SoortDoIdsStr;
				if (this.SoortDoIds == null || this.SoortDoIds.Count == 0)
					SoortDoIdsStr= "geen";
				else
				{
					SoortDoIdsStr= '|'.ToString();
					for (int i= 0; i < this.SoortDoIds.Count; i++)
						SoortDoIdsStr += this.SoortDoIds[i].ToString() +"|";
				}

				// The criterion is rendered by DhDbBereik.BereikRegelToString with x as its second
				// argument.
				string BereikCriteriumStr= DhDbBereik.BereikRegelToString(BereikCriterium, "x");

				VastParamStr= ",Klas=" +EigItemKlasseEnumStr +
					",[" +BereikCriteriumStr +"]" +
					",SubStrMatch=" +MatchAlsSubStringStr;

				return VastParamStr +
					",EigItem=" +ZoekEigItemIdStr +
					",SoortDos=" +SoortDoIdsStr;
			}
		}

		#endregion

		#region Statics ('Methods')

		/// <summary>
		/// Deze constructor wordt één keer aangeroepen bij het laden van de dll
		/// </summary>

		static DhDbZoekApi()
		{
			// Read once. When it is true, VerwerkZoekDeelOpdrachten checks session and partition
			// marks before the first sub-command and again after each one.
			CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN = DhDbGlobals.CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN;

			// Ten-minute interval built from LOG_CACHE_STATISTIEKEN_TIJDINTERVAL_MINUTEN. The
			// first statistics line is not due until ten minutes after the type is initialised.
			LOG_CACHE_STATISTIEKEN_TIJDINTERVAL= new TimeSpan(0, LOG_CACHE_STATISTIEKEN_TIJDINTERVAL_MINUTEN, 0);
			LogCacheStatistiekenTijdstip= DateTime.UtcNow +LOG_CACHE_STATISTIEKEN_TIJDINTERVAL;

			DhDbDataManager.CheckInitialisatieIsGedaan();
		}


		/// <summary>
		/// Deze functie roep z.s.m na de initialisatie aan, met de callback-functies.
		/// </summary>

		public static void Initialiseer(DhDbEvalueerReceptVoorEbo EvalueerReceptVoorEbo, DhDbEvalueerDynBereikVoorEbo EvalueerDynBereikVoorEbo, out List<DhDbZkBotZoekMap> BotZoekMap, out List<DhDbZkDotZoekMap> DotZoekMap)
		{
			// Runs under the same global lock as the search methods here, so registration does not
			// interleave with them. The callbacks go to DhDbMemDbpZoekLib, and the two search maps
			// come back through the out parameters.
			lock (DhDbDataManager.LOCK_OBJECT)
				DhDbMemDbpZoekLib.InitialiseerVoorZoeken(EvalueerReceptVoorEbo, EvalueerDynBereikVoorEbo, out BotZoekMap, out DotZoekMap);
		}


		/// <summary>
		/// Marked Obsolete, so callers get a compile warning naming the replacement. At run time
		/// the method only raises an assertion in the log.
		/// </summary>
		[Obsolete("Gebruik functie GeefDatabasePartitieGroepIdBijZoekSessieId")]
		public static Guid GeefDatabaseGroepIdBijZoekSessieId(Guid ZoekSessieId)
		{
			DhDbLog.LogAssert(false, "ZOEKAPI_GFDBGBZS_OBSOLETE");
			return Guid.Empty;			// Dummy om compiler gelukkig te maken
		}


		/// <summary>
		/// Looks the session up under the lock and returns the Id of its DatabasePartitieGroep.
		/// </summary>
		public static Guid GeefDatabasePartitieGroepIdBijZoekSessieId(Guid ZoekSessieId)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
			{
				DhDbZoekSessie2 CurZoekSessie;
				try
				{
					CurZoekSessie= DhDbZoekSessie2Set.GeefZoekSessie(ZoekSessieId);
				}
				catch (Exception e)
				{
					// Any failure of the lookup is wrapped with the session id in the message.
					throw new DhDbException("ZOEKAPI_GFDBPGBZS_ERROR", DhDbLogSeverity.Error,
						"Kan ZoekSessie=" +ZoekSessieId +" niet vinden", e);
				}

				return CurZoekSessie.DatabasePartitieGroep.Id;
			}
		}


		/// <summary>
		/// Maakt een zoekdump voor alle zoeksessies van alle databasepartitiegroepen.
		/// </summary>

		public static void MaakZoekDumpVoorAlleZoekSessies()
		{
			// Walks every partition group and its ZoekSessieHash while holding the lock the search
			// methods also take.
			lock (DhDbDataManager.LOCK_OBJECT)
			{
				DhDbLog.LogTrace("ZOEKAPI_MKZKDMPAZS_START", DhDbLogSeverity.Toegelaten, "Maak ZoekDump voor alle ZoekSessies");

				string FilenaamRapportStam, DirpadRapport;
				// One stem is computed for the whole run, so every session's dump shares one
				// timestamp. The dumps are told apart by group tag, session tag and session name.
				BepaalZoekDumpFilePadStam(out FilenaamRapportStam, out DirpadRapport);

				foreach (KeyValuePair<Guid, DhDbDBPartitieGroep> KeyValue in DhDbDBPartitieGroepSet.DBPartitieGroepHash)
					foreach (KeyValuePair<Guid, DhDbZoekSessie2> ZS_KeyValue in KeyValue.Value.ZoekSessieHash)
					{
						DhDbZoekSessie2 CurZoekSessie= ZS_KeyValue.Value;

						string FilenaamRapport= BepaalZoekDumpFilePad(CurZoekSessie, FilenaamRapportStam);
						// Index -1 dumps every partition of the session, and false is passed as
						// ProdBotSetBijBedEboOnbetrouwbaar.
						MaakZoekDumpVoor1ZoekSessie(CurZoekSessie, false, -1, FilenaamRapport, DirpadRapport);
					}
			}
		}


		/// <summary>
		/// Levert de initiele set van bedrijven met hun deelobjecten voor de opgegeven databasepartitie.
		/// </summary>
		/// <param name="BedBoResLst">De bedrijven</param>
		/// <param name="DoResLst">De deelobjecten</param>
		/// <param name="DbPartitieSpecId">Specificatie van de databasepartitie</param>
		/// <param name="Niveau">Niveau binnen de databasepartitie</param>
		
		public static void GeefInitieleBedrijvenSet(out List<DhDbZkInitieleBedrijfInfo> BedBoResLst, out List<DhDbZkDoZoekResultaat> DoResLst, Guid DbPartitieSpecId, byte Niveau = 0)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
			{
				try
				{
					DhDbDBPartitie CurDbp = null;
					// Resolves the partition from spec and level. Niveau is passed by ref, so the
					// value after this call is the one that applies.
					DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out CurDbp);

					DhDbMemDbpZoekLib.GeefInitieleBedrijvenSet(CurDbp.MemDbpManager, out BedBoResLst, out DoResLst);
				}
				catch (Exception e)
				{
					// Any exception in resolving the partition or fetching the set ends here, and
					// the out lists are then not returned to the caller.
					throw new DhDbException("ZOEKAPI_GFINIBEDSET_FAAL", DhDbLogSeverity.Error,
						"Ophalen initiele bedrijvenset faalt", e);
				}
			}
		}


		/// <summary>
		/// Onderstaande functie verwerkt de opgegeven zoekdeelopdrachten voor de opgegeven ZoekSessie.
		/// </summary>

		public static List<iDhDbDatabaseZoekResultaat> VerwerkZoekDeelOpdrachten(Guid ZoekSessieId, List<iDhDbZoekDeelOpdracht> ZoekDeelOpdrachten)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
				try
				{
					// Only the first call after start, or after ResetDynamischeTracelevels, logs
					// its start here. The level then drops to HyperVerbose, which makes this check
					// fail, so later calls skip the block.
					if (TraceLevelVerwerkZoekDeelOpdrachten == DhDbLogSeverity.Toegelaten)
					{
						DhDbLog.LogTrace("ZOEKAPI_VWZKDOPD1_START", TraceLevelVerwerkZoekDeelOpdrachten, "Verwerk ZoekDeelOpdrachten");
						TraceLevelVerwerkZoekDeelOpdrachten= TraceLevelRegulierVerwerkZoekDeelOpdrachten;
					}

					// Stays null unless a result-returning sub-command allocates it. A list
					// holding only Reset, criteria and Propageer therefore returns null.
					List<iDhDbDatabaseZoekResultaat> ZoekResultaat= null;

					// A missing session throws inside the try and is wrapped with the session id.
					DhDbZoekSessie2 CurZoekSessie= DhDbZoekSessie2Set.GeefZoekSessie(ZoekSessieId);

					if (CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN)
						CurZoekSessie.ControleerMemDbpEnZoekSessieStatus("Vooraf zoeken");

					// A null or empty list skips the statistics and the counter, and returns null.
					if (ZoekDeelOpdrachten != null && ZoekDeelOpdrachten.Count > 0)
					{
						for (int i= 0; i < ZoekDeelOpdrachten.Count; i++)
						{
							iDhDbZoekDeelOpdracht CurZoekDeelOpdracht= ZoekDeelOpdrachten[i];

							// Sub-commands run in list order because each one changes the session
							// status that the next one checks. A failure throws out of the loop,
							// so the sub-commands after it are not run.
							VerwerkZoekDeelOpdracht(CurZoekDeelOpdracht, CurZoekSessie, ref ZoekResultaat);

							if (CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN)
								CurZoekSessie.ControleerMemDbpEnZoekSessieStatus("Na zoek." +CurZoekDeelOpdracht.ZoekDeelOpdrachtEnum.ToString());
						}

						// Plus-filter statistics are processed only after every sub-command has
						// succeeded; on failure the catch resets them instead.
						DhDbMemDbpZoekSessie.VerwerkPlusFilterStatistieken();
						// Counts sub-commands, not calls: a list of three adds 3.
						NZoekOpdracht+= (uint) ZoekDeelOpdrachten.Count;

						LogEvtCacheStatistieken();
					}

					// Each result-returning sub-command appends one entry per partition, in
					// partition order. Example with two partitions and the list Propageer,
					// GeefZoekResultaat, GeefDoInfo: four entries, first the search results for
					// partitions 0 and 1, then the DO info for 0 and 1.
					return ZoekResultaat;
				}
				catch (Exception e)
				{
					// Runs for any failure, including one already cleaned up and wrapped by
					// VerwerkZoekDeelOpdracht; that exception is wrapped once more here.
					DhDbMemDbpZoekSessie.ResetPlusFilterStatistieken();

					throw new DhDbException("ZOEKAPI_VWZKDOPD1_EXCEP", DhDbLogSeverity.Error,
						"Fout in VerwerkZoekDeelOpdrachten: ZS=" +ZoekSessieId, e);
				}
		}


		/// <summary>
		/// Array form of the list overload, with the same steps. Calling it with no sub-commands
		/// gives an empty array, so it returns null.
		/// </summary>
		public static List<iDhDbDatabaseZoekResultaat> VerwerkZoekDeelOpdrachten(Guid ZoekSessieId, params iDhDbZoekDeelOpdracht[] ZoekDeelOpdrachten)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
				try
				{
					if (TraceLevelVerwerkZoekDeelOpdrachten == DhDbLogSeverity.Toegelaten)
					{
						DhDbLog.LogTrace("ZOEKAPI_VWZKDOPD2_START", TraceLevelVerwerkZoekDeelOpdrachten, "Verwerk ZoekDeelOpdrachten");
						TraceLevelVerwerkZoekDeelOpdrachten= TraceLevelRegulierVerwerkZoekDeelOpdrachten;
					}

					List<iDhDbDatabaseZoekResultaat> ZoekResultaat= null;

					DhDbZoekSessie2 CurZoekSessie= DhDbZoekSessie2Set.GeefZoekSessie(ZoekSessieId);

					if (CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN)
						CurZoekSessie.ControleerMemDbpEnZoekSessieStatus("Vooraf zoeken");

					if (ZoekDeelOpdrachten != null && ZoekDeelOpdrachten.Length > 0)
					{
						for (int i= 0; i < ZoekDeelOpdrachten.Length; i++)
						{
							iDhDbZoekDeelOpdracht CurZoekDeelOpdracht= ZoekDeelOpdrachten[i];

							VerwerkZoekDeelOpdracht(CurZoekDeelOpdracht, CurZoekSessie, ref ZoekResultaat);

							if (CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN)
								CurZoekSessie.ControleerMemDbpEnZoekSessieStatus("Na zoek." +CurZoekDeelOpdracht.ZoekDeelOpdrachtEnum.ToString());
						}

						DhDbMemDbpZoekSessie.VerwerkPlusFilterStatistieken();
						NZoekOpdracht+= (uint) ZoekDeelOpdrachten.Length;

						LogEvtCacheStatistieken();
					}
					return ZoekResultaat;
				}
				catch (Exception e)
				{
					DhDbMemDbpZoekSessie.ResetPlusFilterStatistieken();

					throw new DhDbException("ZOEKAPI_VWZKDOPD2_EXCEP", DhDbLogSeverity.Error,
						"Fout in VerwerkZoekDeelOpdrachten: ZS=" +ZoekSessieId, e);
				}
		}


		public static bool BouwobjectHeeftExact1Ebo(Guid BouwobjectId, Guid DbPartitieSpecId, byte Niveau = 0)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
			{
				try
				{
					DhDbDBPartitie CurDbp = null;
					// Resolves the partition as GeefInitieleBedrijvenSet does. The error text
					// reports Niveau as it stands after this call.
					DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out CurDbp);

					DhDbMemDbpManager CurMemDbpManager= CurDbp.MemDbpManager;

					// Answers from the resolved partition's MemDbpManager.
					return DhDbMemDbpZoekLib.BouwobjectHeeftExact1Ebo(BouwobjectId, CurMemDbpManager);
				}
				catch (Exception e)
				{
					throw new DhDbException("ZOEKAPI_BOHE1EBO_ERROR", DhDbLogSeverity.Error,
						"Fout in : BouwobjectHeeftExact1Ebo: BO=" +BouwobjectId +",DBs=" +DbPartitieSpecId +",nivo=" +Niveau, e);
				}
			}
		}


		/// <summary>
		/// Bepaalt de fiatteerder van het opgegeven Ebo in de opbouw van het opgegeven bovenobject.
		/// </summary>
		/// <param name="BovenObjectMetOpbouwId">Het bouwobject met de opbouw</param>
		/// <param name="OpbouwItemId">Het item in de opbouw</param>
		/// <param name="DoelEboBoId">Het bouwobject van het doel-Ebo</param>
		/// <param name="DoelEboDoIds">De deelobjecten van het doel-Ebo</param>
		/// <param name="EboInBronDb">Geeft aan of het Ebo in de brondatabase voorkomt</param>
		/// <param name="Gevonden">Geeft aan of de fiatteerder gevonden is</param>
		/// <param name="DbPartitieSpecId">Specificatie van de databasepartitie</param>
		/// <param name="Niveau">Niveau binnen de databasepartitie</param>
		/// <returns>Id van de fiatteerder</returns>

		public static Guid GeefFiatteerderVanEboInOpbouw(Guid BovenObjectMetOpbouwId, Guid OpbouwItemId, Guid DoelEboBoId, Guid[] DoelEboDoIds, bool EboInBronDb, out bool Gevonden, Guid DbPartitieSpecId, byte Niveau = 0)
		{
			lock (DhDbDataManager.LOCK_OBJECT)
			{
				DhDbMemDbpManager CurMemDbpManager;

				// The first try only resolves the partition, and its failure is wrapped without
				// cleanup. A failure inside the search library goes to the second catch, which
				// clears the library state first.
				try
				{
					DhDbDBPartitie CurDbp = null;
					DhDbKluis2Manager.BepaalDbpUitDbpSpecEnNiveau(DbPartitieSpecId, ref Niveau, false, out CurDbp);

					CurMemDbpManager = CurDbp.MemDbpManager;
				}
				catch (Exception e)
				{
					throw new DhDbException("ZOEKAPI_GFTVEBIO_EXCEP1", DhDbLogSeverity.Error,
						"Kan DatabasePartitie niet bepalen: " +DbPartitieSpecId +",nivo=" +Niveau, e);
				}

				try
				{
					Guid FiatterderId;

					// With the Ebo in the source database there is one source, and Gevonden is set
					// true before the call. Otherwise the two-source lookup sets Gevonden itself.
					if (EboInBronDb)
					{
						Gevonden= true;

						FiatterderId= DhDbMemDbpZoekLib.GeefFiatteerderVanEboInOpbouw1Bron(CurMemDbpManager, BovenObjectMetOpbouwId, OpbouwItemId, DoelEboBoId, DoelEboDoIds);
					}
					else
						FiatterderId= DhDbMemDbpZoekLib.GeefFiatteerderVanEboInOpbouw2Bronnen(CurMemDbpManager, BovenObjectMetOpbouwId, OpbouwItemId, DoelEboBoId, DoelEboDoIds, out Gevonden);

					return FiatterderId;
				}
				catch (Exception e)
				{
					// Clears the search library's static state before the error is rethrown.
					DhDbMemDbpZoekLib.MaakAllesSchoonNaExceptionStatic();

					throw new DhDbException("ZOEKAPI_GFTVEBIO_EXCEP2", DhDbLogSeverity.Error,
						"Fout in functie GeefFiatteerderVanEboInOpbouw", e);
				}
			}
		}

		#endregion

		#region Statics ('Methods') 2

		private static void VerwerkZoekDeelOpdracht(iDhDbZoekDeelOpdracht CurZoekDeelOpdracht, DhDbZoekSessie2 ZoekSessie, ref List<iDhDbDatabaseZoekResultaat> ZoekResultaat)
		{
			// The static marker is cleared before dispatch and again in finally. Handlers set it
			// to each partition session before working on it, so on failure it names the partition
			// in progress, or is null when the failure came before any partition.
			CurMemDbpZoekSessieGLOBAL = null;

			DhDbZoekDeelOpdrachtEnum ZoekDeelOpdrachtEnum= DhDbZoekDeelOpdrachtEnum.Onbepaald;

			try
			{
				// Read inside the try, so a failing getter is also cleaned up. Until this line
				// runs, the error text shows Onbepaald.
				ZoekDeelOpdrachtEnum= CurZoekDeelOpdracht.ZoekDeelOpdrachtEnum;
				
				// && binds tighter than ||, so this reads flag || (table[type] &&
				// !ZOEKEN_VANUIT_HC_ACTIEF). The per-command flag forces a dump, while the
				// per-type table is ignored when ZOEKEN_VANUIT_HC_ACTIEF is set. An enum value
				// beyond the table throws and is handled as a failed sub-command.
				bool MaakZoekDump= CurZoekDeelOpdracht.mMaakZoekDump ||
					iDhDbZoekDeelOpdracht.MaakZoekDumpBijZoekDeelOpdrachtType[(int) ZoekDeelOpdrachtEnum] && !DhDbGlobals.ZOEKEN_VANUIT_HC_ACTIEF
				;

				switch (ZoekDeelOpdrachtEnum)
				{
					case DhDbZoekDeelOpdrachtEnum.Reset:
						Reset(ZoekSessie, "API-gebruiker");
						break;

					case DhDbZoekDeelOpdrachtEnum.DeelObjectCriterium:
						// as yields null when the object is not this class, and the handler
						// asserts on that null.
						PasDoZoekCriteriumToe(ZoekSessie, CurZoekDeelOpdracht as DhDbDeelObjectCriteriumZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.NegatiefDeelObjectCriterium:
						PasNegatiefDoZoekCriteriumToe(ZoekSessie, CurZoekDeelOpdracht as DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.BereikCriteriumMetSoortDos:
						PasBereikCriteriumMetSoortDosToe(ZoekSessie, CurZoekDeelOpdracht as DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.Propageer:
						Propageer(ZoekSessie, MaakZoekDump);
						break;

					case DhDbZoekDeelOpdrachtEnum.GeefZoekResultaat:
						// Only commands that return data allocate the list, and each of them
						// appends to that same list.
						AlloceerZonodigZoekResultaat(ZoekSessie, ref ZoekResultaat);
						GeefZoekResultaat(ZoekResultaat, ZoekSessie, CurZoekDeelOpdracht as DhDbGeefZoekResultaatZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.GeefGefilterdeProductenSet:
						AlloceerZonodigZoekResultaat(ZoekSessie, ref ZoekResultaat);
						GeefGefilterdeProductenSet(ZoekResultaat, ZoekSessie, CurZoekDeelOpdracht as DhDbGeefGefilterdeProductenSetZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.GeefSoortDoSetVoorEigItem:
						AlloceerZonodigZoekResultaat(ZoekSessie, ref ZoekResultaat);
						GeefSoortDoSetVoorEigItem(ZoekResultaat, ZoekSessie, CurZoekDeelOpdracht as DhDbGeefSoortDoSetVoorEigItemZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.ZoekVanuitOpbouw:
						ZoekVanuitOpbouw(ZoekSessie, CurZoekDeelOpdracht as DhDbZoekVanuitOpbouwZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.ZoekVanuitOpbouwPunt:
						ZoekVanuitOpbouwPunt(ZoekSessie, CurZoekDeelOpdracht as DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.ZoekVanuitNlsfbWaarde:
						ZoekVanuitNlsfbWaarde(ZoekSessie, CurZoekDeelOpdracht as DhDbZoekVanuitNlsfbWaardeZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.ZoekOmvattendeProducten:
						ZoekOmvattendeProducten(ZoekSessie, CurZoekDeelOpdracht as DhDbZoekOmvattendeProductenZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.GeefDoInfo:
						AlloceerZonodigZoekResultaat(ZoekSessie, ref ZoekResultaat);
						GeefDoInfo(ZoekResultaat, ZoekSessie, CurZoekDeelOpdracht as DhDbGeefDoInfoZoekDeelOpdracht);
						break;

					case DhDbZoekDeelOpdrachtEnum.GeefEigenschapInfo:
						AlloceerZonodigZoekResultaat(ZoekSessie, ref ZoekResultaat);
						GeefEigenschapInfo(ZoekResultaat, ZoekSessie, CurZoekDeelOpdracht as DhDbGeefEigenschapInfoZoekDeelOpdracht);
						break;

					default:
						// Reached by an enum value with no case here, such as Onbepaald.
						DhDbLog.LogAssert(false, "ZOEKAPI_VWZKDLOPD_ZKDLOPENM");
						break;
				}

				// The dump is made after the handler has changed the state, and it covers every
				// partition (index -1).
				if (MaakZoekDump)
					DhDbZoekApi.MaakZoekDump(ZoekSessie, false, -1);
			}
			catch (Exception e)
			{
				// Clears the partition in progress and the static search variables, then resets
				// the session with cause exception, before the error is rethrown.
				MaakAllesSchoonNaException(ZoekSessie, CurMemDbpZoekSessieGLOBAL);

				throw new DhDbException("ZOEKAPI_VWZKDLOPD_EXCEP", DhDbLogSeverity.Error,
						"Fout bij verwerken ZoekDeelOpdracht: " +ZoekDeelOpdrachtEnum.ToString(), e);
			}
			finally
			{
				CurMemDbpZoekSessieGLOBAL= null;
			}
		}


		private static void AlloceerZonodigZoekResultaat(DhDbZoekSessie2 ZoekSessie, ref List<iDhDbDatabaseZoekResultaat> ZoekResultaat)
		{
			// Allocates lazily, with room for two blocks of one entry per partition; with three
			// partitions the capacity is 6.
			if (ZoekResultaat == null)
				ZoekResultaat= new List<iDhDbDatabaseZoekResultaat>(2*ZoekSessie.MemDbpZoekSessieList.Count);
		}


		/// <summary>
		/// Zet de actuele zoekstatus terug in virgin-toestand.
		/// </summary>

		private static void Reset(DhDbZoekSessie2 ZoekSessie, string OorzaakTag)
		{
			DhDbLog.LogTrace("ZOEKAPI_RESET_RESET", DhDbLogSeverity.HyperVerbose, "ZK-Reset" + ZoekSessie.GeefZoekSessieTag());

			// ZoekSessie.Reset is skipped when the status is already Virgin, so repeated resets do
			// no work.
			if (ZoekSessie.SessieZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin)
				ZoekSessie.Reset(OorzaakTag);
		}


		/// <summary>
		/// Propageer huidige (Not)-DO-criteria en plusfilters. Tevens worden de lokale zoekresultaten beschikbaar gesteld.
		/// </summary>

		private static void Propageer(DhDbZoekSessie2 ZoekSessie, bool MaakZoekDumpVoorExtraPropagaties)
		{
			DhDbLog.LogTrace("ZOEKAPI_PROPAG_PROPAG", DhDbLogSeverity.HyperVerbose, "ZK-Propageer" + ZoekSessie.GeefZoekSessieTag());

			// Propageer zoekstatus bij relevante procedures
			switch (ZoekSessie.SessieZoekStatus)
			{
				// No criteria have been set, so each partition session is emptied rather than
				// propagated.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin:
					for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
					{
						CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
						CurMemDbpZoekSessieGLOBAL.MaakMemDbZoekSessieLeeg();
					}

					ZoekSessie.VoerVirginPropagatieUitInBedrijfModus = false;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
					// Bedrijf mode holds if the session flag survived the criteria, which clear it
					// for any criterion outside K04_Bedrijf, or if the global constant forces it.
					bool VoerVirginPropagatieUitInBedrijfModus= ZoekSessie.VoerVirginPropagatieUitInBedrijfModus ||
						DhDbMemDbpZoekSessie.PROPAGEER_VIRGIN_ALTIJD_IN_BEDRIJF_MODUS;
					// The one cache is shared by all partitions within this propagation.
					DhDbPlusFilterCache PlusFilterCache= new DhDbPlusFilterCache();		// Bij elke VirginPropagatie een nieuwe aanmaken!
					
					for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
					{
						CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
						CurMemDbpZoekSessieGLOBAL.PropageerVirgin(VoerVirginPropagatieUitInBedrijfModus, DbPartitieIndex, PlusFilterCache);
					}

					ZoekSessie.VoerVirginPropagatieUitInBedrijfModus = false;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
					// Both active states use the same per-partition call. The sign tells
					// PropageerNonVirgin whether the new criteria were negative.
					bool IsNegatiefCrit= (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief);

					bool AfstandenOpnieuwBepalenNaVirginPropagatie= false;
					if (IsNegatiefCrit)
					{
						// For negative criteria, AfstandenOpnieuwBepalenNaVirginPropagatie is held
						// aside and set false while the partitions propagate, then restored
						// afterwards. Positive criteria leave it unchanged during the loop.
						AfstandenOpnieuwBepalenNaVirginPropagatie= ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie;
						ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie= false;
					}

					for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
					{
						CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
						CurMemDbpZoekSessieGLOBAL.PropageerNonVirgin(IsNegatiefCrit, MaakZoekDumpVoorExtraPropagaties, DbPartitieIndex);
					}

					if (IsNegatiefCrit)
						ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie= AfstandenOpnieuwBepalenNaVirginPropagatie;
					break;

				// Already propagated, so nothing is recomputed, but the steps after the switch
				// still run.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
					break;

				default:
					DhDbLog.LogAssert(false, "ZOEKAPI_PROPAG_ZKSESSTAT");
					break;
			}

			// Outside the negative state, the flag survives only if no non-MatGroep criterion came
			// in since the last propagation. Example: flag true, then a DO criterion on any class
			// other than K67_MatGroep sets ErWasNonMatgrsCriterium, so the flag becomes false
			// here.
			if (ZoekSessie.SessieZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief)
				ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie= ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie && !ZoekSessie.ErWasNonMatgrsCriterium;

			// Cleared so the next round of criteria is judged on its own.
			ZoekSessie.ErWasNonMatgrsCriterium= false;

			// Every propagation ends in Gepropageerd. GeefDoInfo and GeefEigenschapInfo require
			// this status, and new criteria move it on to CriteriaActief or
			// NegatiefCriteriaActief.
			ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;

			// Each partition records the step in its history for later dumps.
			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
				ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex].OpdrachtHistorieVoorZoekDump.Add("Propageer");
		}


		/// <summary>
		/// Wordt aangeroepen vanuit VerwerkZoekDeelOpdracht
		/// </summary>

		private static void PasDoZoekCriteriumToe(DhDbZoekSessie2 ZoekSessie, DhDbDeelObjectCriteriumZoekDeelOpdracht DoCriterium)
		{
			DhDbLog.LogAssert(DoCriterium != null, "ZOEKAPI_PDOZKCT_ZKDLOPDTP");

			string Dummy;
			DhDbLog.LogTrace("ZOEKAPI_PDOZKCT_PDOZKCT", DhDbLogSeverity.HyperVerbose, "ZK-ZoekMetDoCriterium," +DoCriterium.GeefParameterString(out Dummy) +ZoekSessie.GeefZoekSessieTag());

			// Class records are looked up by enum value in the global VerzamelingBasis. The class
			// must be a Deelobject class, and its BotKlasseEnum decides bedrijf mode further down.
			DhDbKlasseBasisRec CurBasisKlasseRec= DhDbKlasseSet.VerzamelingBasis[(int) DoCriterium.DotKlasseEnum];

			DhDbLog.LogAssert(CurBasisKlasseRec != null, "ZOEKAPI_PDOZKCT_NOTKLAS");
			DhDbLog.LogAssert(CurBasisKlasseRec.KlasseType == DhDbKlasseType.Deelobject, "ZOEKAPI_PDOZKCT_NOTDOT");

			// Virgin accepts only positive criteria, and NegatiefCriteriaActief accepts none. A
			// negative criterion built with this class therefore belongs in VirginMetCriteria,
			// Gepropageerd or CriteriaActief.
			if (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin)
				DhDbLog.LogAssert(DoCriterium.IsPositiefDoCriterium, "ZOEKAPI_PDOZKCT_NOTPOSDO");
			else if (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief)
				DhDbLog.LogAssert(false, "ZOEKAPI_PDOZKCT_STTSNCAC");

			// Any class other than K67_MatGroep marks the session, which makes the next Propageer
			// clear AfstandenOpnieuwBepalenNaVirginPropagatie.
			if (DoCriterium.DotKlasseEnum != DhDbKlasseEnum.K67_MatGroep)
				ZoekSessie.ErWasNonMatgrsCriterium= true;

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				// Dummy carries the fixed parameter text from GeefParameterString to each
				// partition.
				CurMemDbpZoekSessieGLOBAL.PasDoZoekCriteriumToe(CurBasisKlasseRec, DoCriterium, DbPartitieIndex, Dummy);
			}

			//
			// Evt. actie op basis van oorsponkelijke status ondernemen
			//
			switch (ZoekSessie.SessieZoekStatus)
			{
				// The status switch runs after the partitions have taken the criterion. The first
				// criterion on a Virgin session gives VirginMetCriteria, and a criterion on a
				// propagated session gives CriteriaActief.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin:
					ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria;

					// Bedrijf mode stays possible only while every criterion since the reset
					// belongs to the K04_Bedrijf bouwobjecttype.
					if (CurBasisKlasseRec.BotKlasseEnum != DhDbKlasseEnum.K04_Bedrijf)
						ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
					if (CurBasisKlasseRec.BotKlasseEnum != DhDbKlasseEnum.K04_Bedrijf)
						ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
					ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
					break;

				default:
					DhDbLog.LogAssert(false, "ZOEKAPI_PDOZKCT_ZKSESSTAT");
					break;
			}
		}


		/// <summary>
		/// Wordt aangeroepen vanuit VerwerkZoekDeelOpdracht
		/// </summary>

		private static void PasNegatiefDoZoekCriteriumToe(DhDbZoekSessie2 ZoekSessie, DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht NegDoCriterium)
		{
			DhDbLog.LogAssert(NegDoCriterium != null, "ZOEKAPI_PNDOZKCT_ZKDLOPDTP");

			string Dummy;
			DhDbLog.LogTrace("ZOEKAPI_PNDOZKCT_PDOZKCT", DhDbLogSeverity.HyperVerbose, "ZK-ZoekMetNegDoCriterium," +NegDoCriterium.GeefParameterString(out Dummy) +ZoekSessie.GeefZoekSessieTag());

			DhDbKlasseBasisRec CurBasisKlasseRec= DhDbKlasseSet.VerzamelingBasis[(int) NegDoCriterium.DotKlasseEnum];

			DhDbLog.LogAssert(CurBasisKlasseRec != null, "ZOEKAPI_PNDOZKCT_NOTKLAS");
			DhDbLog.LogAssert(CurBasisKlasseRec.KlasseType == DhDbKlasseType.Deelobject, "ZOEKAPI_PNDOZKCT_NOTDOT");

			// Negative criteria need a propagated session. Virgin, VirginMetCriteria and
			// CriteriaActief are asserted against, which leaves Gepropageerd and
			// NegatiefCriteriaActief.
			if (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin ||
				ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria ||
				ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief)
			{
				DhDbLog.LogAssert(false, "ZOEKAPI_PNDOZKCT_ZKSESSTAT1");
			}

			if (NegDoCriterium.DotKlasseEnum != DhDbKlasseEnum.K67_MatGroep)
				ZoekSessie.ErWasNonMatgrsCriterium= true;

			// The flag is held in a local and set false while the partitions apply the criterion,
			// then put back, as Propageer does for negative propagation.
			bool VoerVirginPropagatieUitInBedrijfModusBuiten= ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie;
			ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie= false;

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				CurMemDbpZoekSessieGLOBAL.PasNegatiefDoZoekCriteriumToe(CurBasisKlasseRec, NegDoCriterium, DbPartitieIndex, Dummy);
			}

			ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie= VoerVirginPropagatieUitInBedrijfModusBuiten;
			// Evt. actie op basis van oorsponkelijke status ondernemen
			switch (ZoekSessie.SessieZoekStatus)
			{
				// The first negative criterion after a propagation switches the session to
				// NegatiefCriteriaActief, and further ones keep it there.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
					ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
					break;

				default:
					DhDbLog.LogAssert(false, "ZOEKAPI_PNDOZKCT_ZKSESSTAT2");
					break;
			}
		}


		/// <summary>
		/// Filteren op EigenschapItem: Gaat na of de opgegeven eigenschap voldoet aan het opgegeven criterium
		/// Wordt aangeroepen vanuit VerwerkZoekDeelOpdracht
		/// </summary>

		private static void PasBereikCriteriumMetSoortDosToe(DhDbZoekSessie2 ZoekSessie, DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht BereikCriterium)
		{
			DhDbLog.LogAssert(BereikCriterium != null, "ZOEKAPI_PBRCRTSDT_ZKDLOPDTP");

			string Dummy;
			DhDbLog.LogTrace("ZOEKAPI_PBRCRTSDT_PBRCRTT", DhDbLogSeverity.HyperVerbose, "ZK-ZoekMetEigCriteriumMetSoortDos" +BereikCriterium.GeefParameterString(out Dummy) +ZoekSessie.GeefZoekSessieTag());
			
			DhDbLog.LogAssert(BereikCriterium.SoortDoIds != null, "ZOEKAPI_PBRCRTSDT_NULLSODO");
			DhDbLog.LogAssert(BereikCriterium.SoortDoIds.Count > 0, "ZOEKAPI_PBRCRTSDT_NOSODO");
			DhDbLog.LogAssert(BereikCriterium.BereikCriterium != null, "ZOEKAPI_PBRCRTSDT_NOBRCRT");
			
			// Substring matching works on a single search string, so the criterion must be a list
			// holding exactly one non-empty string.
			if (BereikCriterium.MatchAlsSubString)
			{
				DhDbLog.LogAssert(BereikCriterium.BereikCriterium is DhBereikLijst, "ZOEKAPI_PBRCRTSDT_NOTBRLST");
				DhBereikLijst CurBereikLijst= (DhBereikLijst) BereikCriterium.BereikCriterium;
				DhDbLog.LogAssert(CurBereikLijst.Waarden.Count == 1, "ZOEKAPI_PBRCRTSDT_NVALU");
				object SubStringBereikObjectkTmp= CurBereikLijst.Waarden[0];
				DhDbLog.LogAssert(SubStringBereikObjectkTmp != null, "ZOEKAPI_PBRCRTSDT_VALUNULL");
				DhDbLog.LogAssert(SubStringBereikObjectkTmp is string, "ZOEKAPI_PBRCRTSDT_VALUNTSTR");
				DhDbLog.LogAssert(((string) SubStringBereikObjectkTmp) != string.Empty, "ZOEKAPI_PBRCRTSDT_VALULGSTR");
			}

			DhDbKlasseEnum CurEigItemKlasseEnum= BereikCriterium.EigItemKlasseEnum;
			DhDbKlasseBasisRec BasisKlasseRecTmp= DhDbKlasseSet.VerzamelingBasis[(int) CurEigItemKlasseEnum];
			DhDbLog.LogAssert(BasisKlasseRecTmp != null, "ZOEKAPI_PBRCRTSDT_NOTKLAS");

			DhDbKlasseBasisRec CurEigBasisKlasseRec;
			// A Bouwobject class stands for itself, and a Deelobject class for its bouwobjecttype.
			// The resolved record decides IsBedrijfEigItem, while the partitions still receive the
			// original record BasisKlasseRecTmp.
			if (BasisKlasseRecTmp.KlasseType == DhDbKlasseType.Bouwobject)
				CurEigBasisKlasseRec= BasisKlasseRecTmp;
			else if (BasisKlasseRecTmp.KlasseType == DhDbKlasseType.Deelobject)
				CurEigBasisKlasseRec= BasisKlasseRecTmp.BotKlasseBasisRec;
			else
			{
				DhDbLog.LogAssert(false, "ZOEKAPI_PBRCRTSDT_NOTDTBT");
				CurEigBasisKlasseRec= null;			// Dummy om compiler gelukkig te maken
			}

			bool IsBedrijfEigItem= (CurEigBasisKlasseRec.KlasseEnum == DhDbKlasseEnum.K04_Bedrijf);

			// Same marking as for DO criteria: any property class other than K67_MatGroep sets
			// ErWasNonMatgrsCriterium.
			if (CurEigItemKlasseEnum != DhDbKlasseEnum.K67_MatGroep)
				ZoekSessie.ErWasNonMatgrsCriterium= true;

			// A range criterion needs a DO criterion before it, so Virgin is asserted against, and
			// it cannot join a negative round.
			if (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin)
				DhDbLog.LogAssert(false, "ZOEKAPI_PBRCRTSDT_VRGBRCRT");
			else if (ZoekSessie.SessieZoekStatus == DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief)
				DhDbLog.LogAssert(false, "ZOEKAPI_PBRCRTSDT_STTSNCAC");

			// A lowercase copy of the criterion is made once and passed to every partition
			// together with the original command.
			DhBereikRegel BreRegCriterium= DhDbBereik.MaakBereikRegelLowercase(BereikCriterium.BereikCriterium);

			// One fresh property map is shared by all partitions, for this criterion only.
			Dictionary<Guid, DhDbEigenschapEvalInfo> EigenschappenMap= AlloceerAoId2EvalInfoDHash();

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				CurMemDbpZoekSessieGLOBAL.PasBereikCriteriumMetSoortDosToe(BasisKlasseRecTmp, BereikCriterium, BreRegCriterium, EigenschappenMap, DbPartitieIndex, Dummy);
			}

			//
			// Evt. actie op basis van oorsponkelijke status ondernemen
			//
			switch (ZoekSessie.SessieZoekStatus)
			{
				// A property outside the bedrijf bouwobjecttype ends bedrijf mode while the
				// session is still VirginMetCriteria.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
					if (!IsBedrijfEigItem)
						ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
					// As with DO criteria, a criterion on a propagated session gives
					// CriteriaActief.
					ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief;
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
					break;

				default:
					DhDbLog.LogAssert(false, "ZOEKAPI_PBRCRTSDT_ZKSESSTAT");
					break;
			}
		}


		private static Dictionary<Guid, DhDbEigenschapEvalInfo> AlloceerAoId2EvalInfoDHash()
		{
			// A fresh dictionary for each call, with room for 100 entries before it grows.
			Dictionary<Guid, DhDbEigenschapEvalInfo> AoEvalInfoDHash= new Dictionary<Guid, DhDbEigenschapEvalInfo>(100);

			return AoEvalInfoDHash;
		}


		/// <summary>
		/// Zoekresultaat vaststellen voor elke DHDB-partitie.
		/// Als er BotKlasseEnums zijn opgegeven, dan worden deze bij de eerste partitie gecontroleerd.
		/// </summary>

		private static void GeefZoekResultaat(List<iDhDbDatabaseZoekResultaat> ZoekResList, DhDbZoekSessie2 ZoekSessie, DhDbGeefZoekResultaatZoekDeelOpdracht GeefZoekResultaatZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(GeefZoekResultaatZoekDeelOpdracht != null, "ZOEKAPI_GFZKRS_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_GFZKRS_GFZKRS", DhDbLogSeverity.HyperVerbose, "ZK-GeefZoekResultaat" +GeefZoekResultaatZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());

			// True when no types are requested. No type check is made in that case, and the flag
			// is passed to each partition.
			bool BotKlasseEnumTrivialSort= (GeefZoekResultaatZoekDeelOpdracht.BotKlasseEnums == null || GeefZoekResultaatZoekDeelOpdracht.BotKlasseEnums.Count == 0);
			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL= ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];

				// Types are checked once, against the KlasseSet of partition 0, before anything is
				// added. An unknown or non-bouwobject type throws a Warning DhDbException, which
				// VerwerkZoekDeelOpdracht wraps after resetting the session.
				if (DbPartitieIndex == 0 && !BotKlasseEnumTrivialSort)
				{
					for (int CurBotIndex = 0; CurBotIndex < GeefZoekResultaatZoekDeelOpdracht.BotKlasseEnums.Count; CurBotIndex++)
					{
						DhDbKlasseEnum CurBouwobjectType= GeefZoekResultaatZoekDeelOpdracht.BotKlasseEnums[CurBotIndex];
						DhDbKlasseRec CurKlasseRec= CurMemDbpZoekSessieGLOBAL.MemDbpManager.KlasseSet.Verzameling[(int)CurBouwobjectType];

						if (CurKlasseRec == null)
							throw new DhDbException("ZOEKAPI_GFZKRS_NOKLAS", DhDbLogSeverity.Warning, "Bouwobjecttype onbekend: " +CurBouwobjectType.ToString(), null);

						if (CurKlasseRec.KlasseBasisRec.KlasseType != DhDbKlasseType.Bouwobject)
							throw new DhDbException("ZOEKAPI_GFZKRS_NOBOT", DhDbLogSeverity.Warning, "Bouwobjecttype fout: " +CurBouwobjectType.ToString() +" " +CurKlasseRec.KlasseBasisRec.KlasseType.ToString(), null);
					}
				}

				// No status check is made here; each partition builds its own result object, and
				// these are added in partition order.
				DhDbDatabaseZoekResultaat CurZoekResultaat = CurMemDbpZoekSessieGLOBAL.GeefZoekResultaat(DbPartitieIndex, GeefZoekResultaatZoekDeelOpdracht, BotKlasseEnumTrivialSort);
				ZoekResList.Add((iDhDbDatabaseZoekResultaat) CurZoekResultaat);
			}
		}


		private static void GeefDoInfo(List<iDhDbDatabaseZoekResultaat> ZoekResList, DhDbZoekSessie2 ZoekSessie, DhDbGeefDoInfoZoekDeelOpdracht GeefDoInfoZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(GeefDoInfoZoekDeelOpdracht != null, "ZOEKAPI_GFDOINFO_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_GFDOINFO_GFDOINFO", DhDbLogSeverity.HyperVerbose, "ZK-GeefDoInfo" +GeefDoInfoZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());

			DhDbKlasseEnum DotKlasseEnum= GeefDoInfoZoekDeelOpdracht.DotKlasseEnum;
			DhDbKlasseBasisRec CurBasisKlasseRec= DhDbKlasseSet.VerzamelingBasis[(int) DotKlasseEnum];
			DhDbLog.LogAssert(CurBasisKlasseRec != null, "ZOEKAPI_GFDOINFO_NOTKLAS");
			DhDbLog.LogAssert(CurBasisKlasseRec.KlasseType == DhDbKlasseType.Deelobject, "ZOEKAPI_GFDOINFO_NOTDOT");

			// Asserts unless the session is Gepropageerd, so after any criterion a Propageer must
			// come first.
			if (ZoekSessie.SessieZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd)
				DhDbLog.LogAssert(false, "ZOEKAPI_GFDOINFO_ZKSSSTAT");

			// The bouwobjecttype of the Deelobject class is passed to every partition.
			DhDbKlasseEnum BotKlasseEnum= CurBasisKlasseRec.BotKlasseBasisRec.KlasseEnum;

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];

				DhDbDatabaseDoInfo CurZoekResultaat = CurMemDbpZoekSessieGLOBAL.GeefDoInfo(GeefDoInfoZoekDeelOpdracht, BotKlasseEnum, DbPartitieIndex);

				ZoekResList.Add((iDhDbDatabaseZoekResultaat) CurZoekResultaat);
			}
		}


		private static void GeefEigenschapInfo(List<iDhDbDatabaseZoekResultaat> ZoekResList, DhDbZoekSessie2 ZoekSessie, DhDbGeefEigenschapInfoZoekDeelOpdracht GeefEigenschapInfoZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(GeefEigenschapInfoZoekDeelOpdracht != null, "ZOEKAPI_GFEIGINFO_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_GFEIGINFO_GFDOINFO", DhDbLogSeverity.HyperVerbose, "ZK-GeefEigInfo" +GeefEigenschapInfoZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());
			
			DhDbLog.LogAssert(GeefEigenschapInfoZoekDeelOpdracht.SoortDoIds != null, "ZOEKAPI_GFEIGINFO_NULLSODO");
			DhDbLog.LogAssert(GeefEigenschapInfoZoekDeelOpdracht.SoortDoIds.Count > 0, "ZOEKAPI_GFEIGINFO_NOSODO");

			DhDbKlasseEnum CurEigItemKlasseEnum= GeefEigenschapInfoZoekDeelOpdracht.EigItemKlasseEnum;
			DhDbKlasseBasisRec CurBasisKlasseRec= DhDbKlasseSet.VerzamelingBasis[(int) CurEigItemKlasseEnum];
			DhDbLog.LogAssert(CurBasisKlasseRec != null, "ZOEKAPI_GFEIGINFO_NOTKLAS");

			// Same status rule as GeefDoInfo: the session must be Gepropageerd.
			if (ZoekSessie.SessieZoekStatus != DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd)
				DhDbLog.LogAssert(false, "ZOEKAPI_GFEIGINFO_ZKSSSTAT");

			// One map is shared across the partitions, fresh for each command. The partitions get
			// the class record without resolving it to its bouwobjecttype.
			Dictionary<Guid, DhDbEigenschapEvalInfo> AoEvalInfoDHash= AlloceerAoId2EvalInfoDHash();

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];

				DhDbDatabaseEigenschapInfo CurZoekResultaat = CurMemDbpZoekSessieGLOBAL.GeefEigenschapInfo(CurBasisKlasseRec, GeefEigenschapInfoZoekDeelOpdracht, AoEvalInfoDHash, DbPartitieIndex);

				ZoekResList.Add((iDhDbDatabaseZoekResultaat) CurZoekResultaat);
			}
		}


		private static void GeefGefilterdeProductenSet(List<iDhDbDatabaseZoekResultaat> ZoekResList, DhDbZoekSessie2 ZoekSessie, DhDbGeefGefilterdeProductenSetZoekDeelOpdracht GeefGefilterdeProductenSetZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(GeefGefilterdeProductenSetZoekDeelOpdracht != null, "ZOEKAPI_GGFPRDST_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_GGFPRDST_GGFPRDST", DhDbLogSeverity.HyperVerbose, "ZK-GeefGefilterdeProductenSet" +GeefGefilterdeProductenSetZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());

			switch (ZoekSessie.SessieZoekStatus)
			{
				// Without propagated criteria nothing is filtered, so one empty result object is
				// built and the same reference is added once per partition.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin:
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
					DhDbDatabaseZoekResultaat LeegZoekResultaat = DhDbMemDbpZoekSessie.LeverLeegZoekResultaatOp(false, false);
					for (int i = 0; i < ZoekSessie.MemDbpZoekSessieList.Count; i++)
						ZoekResList.Add((iDhDbDatabaseZoekResultaat) LeegZoekResultaat);
					break;

				// Every non-virgin state asks each partition, including NegatiefCriteriaActief and
				// a CriteriaActief session not yet propagated.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
					for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
					{
						CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];

						DhDbDatabaseZoekResultaat CurZoekResultaat = CurMemDbpZoekSessieGLOBAL.GeefGefilterdeProductenSet(ZoekSessie, GeefGefilterdeProductenSetZoekDeelOpdracht, DbPartitieIndex);

						ZoekResList.Add((iDhDbDatabaseZoekResultaat) CurZoekResultaat);
					}
					break;

				default:
					DhDbLog.LogAssert(false, "ZOEKAPI_GGFPRDST_ZKSESSTAT");
					break;
			}
		}


		/// <summary>
		/// De soortDoIds die bij de opgegeven eigenschapitems horen.
		/// </summary>
		
		private static void GeefSoortDoSetVoorEigItem(List<iDhDbDatabaseZoekResultaat> ZoekResList, DhDbZoekSessie2 ZoekSessie, DhDbGeefSoortDoSetVoorEigItemZoekDeelOpdracht GeefSoortDoSetVoorEigItemZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(GeefSoortDoSetVoorEigItemZoekDeelOpdracht != null, "ZOEKAPI_GSDSVEI_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_GSDSVEI_GSDSVEI", DhDbLogSeverity.HyperVerbose, "ZK-GeefSoortDoSetVoorEigItem" +GeefSoortDoSetVoorEigItemZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());

			// These checks throw with Warning severity rather than asserting. Example: two classes
			// with one item give the count message with (2) and (1).
			if (GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums == null || GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums.Count == 0)
				throw new DhDbException("ZOEKAPI_GSDSVEI_NOKLAS", DhDbLogSeverity.Warning, "Geen KlasseEnums opgegeven", null);
			if (GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemIds == null || GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemIds.Count == 0)
				throw new DhDbException("ZOEKAPI_GSDSVEI_NOITMS", DhDbLogSeverity.Warning, "Geen eigenschap-items opgegeven", null);
			if (GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums.Count != GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemIds.Count)
				throw new DhDbException("ZOEKAPI_GSDSVEI_NKLSNITM", DhDbLogSeverity.Warning, "Aantallen Klassen (" +GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums.Count +") en eigenschap-items (" +GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemIds.Count +") zijn ongelijk", null);


			// Bit set of the bouwobjecttypes seen so far, used only to reject two items that
			// resolve to the same bouwobjecttype.
			sDhDbBotVerzameling BotVerzameling= new sDhDbBotVerzameling();

			for (int i= 0; i < GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums.Count; i++)
			{
				DhDbKlasseEnum CurEigItemKlasseEnum= GeefSoortDoSetVoorEigItemZoekDeelOpdracht.EigItemKlasseEnums[i];
				DhDbKlasseBasisRec CurBasisKlasseRec= DhDbKlasseSet.VerzamelingBasis[(int) CurEigItemKlasseEnum];
				DhDbLog.LogAssert(CurBasisKlasseRec != null, "ZOEKAPI_GSDSVEI_NOTKLAS");

				DhDbKlasseBasisRec CurEigBasisKlasseRec;
				// Resolves each class as PasBereikCriteriumMetSoortDosToe does. Example: two
				// Deelobject classes of the same bouwobjecttype both map to it, and the second
				// throws BOT meermaals opgegeven.
				if (CurBasisKlasseRec.KlasseType == DhDbKlasseType.Bouwobject)
					CurEigBasisKlasseRec= CurBasisKlasseRec;
				else if (CurBasisKlasseRec.KlasseType == DhDbKlasseType.Deelobject)
					CurEigBasisKlasseRec= CurBasisKlasseRec.BotKlasseBasisRec;
				else
				{
					DhDbLog.LogAssert(false, "ZOEKAPI_GSDSVEI_NOTDTBT");
					CurEigBasisKlasseRec= null;			// Dummy om compiler gelukkig te maken
				}

				DhDbKlasseEnum CurEigenschapBouwobjectTypeEnum= CurEigBasisKlasseRec.KlasseEnum;
				if (BotVerzameling.GetBot(CurEigenschapBouwobjectTypeEnum))
					throw new DhDbException("ZOEKAPI_GSDSVEI_BOTDBL", DhDbLogSeverity.Warning, "BOT meermaals opgegeven: " +CurEigenschapBouwobjectTypeEnum.ToString(), null);
				
				BotVerzameling.SetBot(CurEigenschapBouwobjectTypeEnum);
			}

			switch (ZoekSessie.SessieZoekStatus)
			{
				// Virgin gives one shared empty result per partition. VirginMetCriteria and the
				// positive states ask each partition, and NegatiefCriteriaActief is asserted
				// against.
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Virgin:
					DhDbDatabaseSoortDoSet LeegZoekResultaat = DhDbMemDbpZoekSessie.LeverLeegZoekResultaatOpVoorSoortDoSetVoorEigItem();
					for (int i = 0; i < ZoekSessie.MemDbpZoekSessieList.Count; i++)
						ZoekResList.Add((iDhDbDatabaseZoekResultaat) LeegZoekResultaat);
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.VirginMetCriteria:
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd:
				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.CriteriaActief:

					for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
					{
						CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];

						DhDbDatabaseSoortDoSet CurZoekResultaat= CurMemDbpZoekSessieGLOBAL.GeefSoortDoSetVoorEigItem(ZoekSessie, GeefSoortDoSetVoorEigItemZoekDeelOpdracht, DbPartitieIndex);

						ZoekResList.Add((iDhDbDatabaseZoekResultaat) CurZoekResultaat);
					}
					break;

				case DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.NegatiefCriteriaActief:
					DhDbLog.LogAssert(false, "ZOEKAPI_GSDSVEI_ZKSESSTAT1");
					break;

				default:
					DhDbLog.LogAssert(false, "ZOEKAPI_GSDSVEI_ZKSESSTAT2");
					break;
			}
		}


		/// <summary>
		/// Zet eerst de zoekstatus terug (Reset) en zoekt dan vanuit de opgegeven opbouw.
		/// </summary>
		
		private static void ZoekVanuitOpbouw(DhDbZoekSessie2 ZoekSessie, DhDbZoekVanuitOpbouwZoekDeelOpdracht ZoekVanuitOpbouwZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(ZoekVanuitOpbouwZoekDeelOpdracht != null, "ZOEKAPI_ZKVUOPBW_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_ZVOPBOUW_ZVOPBOU", DhDbLogSeverity.HyperVerbose, "ZK-ZoekVanuitOpbouw" +ZoekVanuitOpbouwZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());
			
			// Resets first, so earlier criteria do not restrict this search.
			Reset(ZoekSessie, "zoeken vanuit opbouw");

			// ErWasNonMatgrsCriterium is true while the partitions search, and is cleared
			// afterwards together with the other mode flags.
			ZoekSessie.ErWasNonMatgrsCriterium= true;

			// Only the two opbouw searches set this; the Nlsfb and omvattende-producten searches
			// leave it as it was.
			ZoekSessie.BegonnenMetOpbouwZoeken= true;

			// Each partition is given the same fresh cache for this one search.
			DhDbPlusFilterCache PlusFilterCache= new DhDbPlusFilterCache();		// Bij elke zoekopbouw een nieuwe aanmaken!

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				CurMemDbpZoekSessieGLOBAL.ZoekVanuitOpbouw(ZoekVanuitOpbouwZoekDeelOpdracht, DbPartitieIndex, PlusFilterCache);
			}

			// The search itself serves as the propagation, so the status goes straight to
			// Gepropageerd and result commands can follow. A later Propageer finds nothing to
			// recompute.
			ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;

			ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie = false;
			ZoekSessie.ErWasNonMatgrsCriterium= false;
			ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
		}


		/// <summary>
		/// Zet eerst de zoekstatus terug (Reset) en zoekt dan vanuit het opgegeven opbouwpunt.
		/// </summary>

		private static void ZoekVanuitOpbouwPunt(DhDbZoekSessie2 ZoekSessie, DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht ZoekVanuitOpbouwPuntZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(ZoekVanuitOpbouwPuntZoekDeelOpdracht != null, "ZOEKAPI_ZKVUOPBWP_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_ZVOPBOUWP_ZVOPBOU", DhDbLogSeverity.HyperVerbose, "ZK-ZoekVanuitOpbouwPunt" +ZoekVanuitOpbouwPuntZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());

			// Same sequence as ZoekVanuitOpbouw, with the opbouwpunt command passed to each
			// partition.
			Reset(ZoekSessie, "zoeken vanuit opbouwpunt");

			ZoekSessie.ErWasNonMatgrsCriterium= true;

			ZoekSessie.BegonnenMetOpbouwZoeken= true;

			DhDbPlusFilterCache PlusFilterCache= new DhDbPlusFilterCache();		// Bij elke zoekopbouw een nieuwe aanmaken!

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL= ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				CurMemDbpZoekSessieGLOBAL.ZoekVanuitOpbouwPunt(ZoekVanuitOpbouwPuntZoekDeelOpdracht, DbPartitieIndex, PlusFilterCache);
			}

			ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;

			ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie = false;
			ZoekSessie.ErWasNonMatgrsCriterium= false;
			ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
		}


		/// <summary>
		/// Zet eerst de zoekstatus terug (Reset) en zoekt dan vanuit de opgegeven NlsfbWaarde.
		/// </summary>

		private static void ZoekVanuitNlsfbWaarde(DhDbZoekSessie2 ZoekSessie, DhDbZoekVanuitNlsfbWaardeZoekDeelOpdracht ZoekVanuitNlsfbWaardeZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(ZoekVanuitNlsfbWaardeZoekDeelOpdracht != null, "ZOEKAPI_ZKVUNLSFB_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_ZKVNLSFBW_ZKVNLSFBWRD", DhDbLogSeverity.HyperVerbose, "ZK-ZoekVanuitNlsfbWaarde" +ZoekVanuitNlsfbWaardeZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());
			
			// Same sequence as the opbouw searches, but without setting BegonnenMetOpbouwZoeken.
			Reset(ZoekSessie, "zoeken vanuit Nlsfb-waarde");

			ZoekSessie.ErWasNonMatgrsCriterium= true;

			DhDbPlusFilterCache PlusFilterCache= new DhDbPlusFilterCache();		// Bij elke zoekopbouw een nieuwe aanmaken!

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				CurMemDbpZoekSessieGLOBAL.ZoekVanuitNlsfbWaarde(ZoekVanuitNlsfbWaardeZoekDeelOpdracht, DbPartitieIndex, PlusFilterCache);
			}

			ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;

			ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie = false;
			ZoekSessie.ErWasNonMatgrsCriterium= false;
			ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
		}


		private static void ZoekOmvattendeProducten(DhDbZoekSessie2 ZoekSessie, DhDbZoekOmvattendeProductenZoekDeelOpdracht ZoekOmvattendeProductenZoekDeelOpdracht)
		{
			DhDbLog.LogAssert(ZoekOmvattendeProductenZoekDeelOpdracht != null, "ZOEKAPI_ZKOMVPROD_ZKDLOPDTP");

			DhDbLog.LogTrace("ZOEKAPI_ZKOMVPROD_ZKOMVPROD", DhDbLogSeverity.HyperVerbose, "ZK-ZoekOmvattendeProducten" +ZoekOmvattendeProductenZoekDeelOpdracht.GeefParameterString() +ZoekSessie.GeefZoekSessieTag());
			
			// Same sequence as the Nlsfb search, with the composition command passed to each
			// partition.
			Reset(ZoekSessie, "zoeken naar omvattende producten");

			ZoekSessie.ErWasNonMatgrsCriterium= true;

			DhDbPlusFilterCache PlusFilterCache= new DhDbPlusFilterCache();		// Bij elke zoekopbouw een nieuwe aanmaken!

			for (int DbPartitieIndex = 0; DbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; DbPartitieIndex++)
			{
				CurMemDbpZoekSessieGLOBAL = ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];
				CurMemDbpZoekSessieGLOBAL.ZoekOmvattendeProducten(ZoekOmvattendeProductenZoekDeelOpdracht, DbPartitieIndex, PlusFilterCache);
			}

			ZoekSessie.SessieZoekStatus = DhDbMemDbpZoekSessieBot.DhDbBotZoekStatusEnum.Gepropageerd;

			ZoekSessie.AfstandenOpnieuwBepalenNaVirginPropagatie = false;
			ZoekSessie.ErWasNonMatgrsCriterium= false;
			ZoekSessie.VoerVirginPropagatieUitInBedrijfModus= false;
		}


		/// <summary>
		/// Builds a fresh stem and file name for this one session. A DbPartitieIndex of -1 dumps
		/// every partition.
		/// </summary>
		internal static void MaakZoekDump(DhDbZoekSessie2 ZoekSessie, bool ProdBotSetBijBedEboOnbetrouwbaar, int DbPartitieIndex)
		{
			string FilenaamRapportStam, DirpadRapport;
			BepaalZoekDumpFilePadStam(out FilenaamRapportStam, out DirpadRapport);

			string FilenaamRapport= BepaalZoekDumpFilePad(ZoekSessie, FilenaamRapportStam);
			MaakZoekDumpVoor1ZoekSessie(ZoekSessie, ProdBotSetBijBedEboOnbetrouwbaar, DbPartitieIndex, FilenaamRapport, DirpadRapport);
		}


		private static string BepaalZoekDumpFilePad(DhDbZoekSessie2 ZoekSessie, string FilenaamRapportStam)
		{
			// Example: stem ZOEKDUMP_T, group tag G, session tag S and name N give
			// ZOEKDUMP_T_GS_N; the two tags are joined without a separator.
			string FilenaamRapport= FilenaamRapportStam + "_" + ZoekSessie.DatabasePartitieGroep.KluisObjectNrTag + ZoekSessie.KluisObjectNrTag + "_" + ZoekSessie.Naam;

			return FilenaamRapport;
		}


		private static void BepaalZoekDumpFilePadStam(out string FilenaamRapport, out string DirpadRapport)
		{
			// Keeps stems distinct within one timestamp value. Three dumps with the same timestamp
			// get T, T_1 and T_2, and a new timestamp restarts the count at 0 with no suffix. The
			// counter is static and shared by all dumps.
			string Timestamp = DhDbTools.GeefTimeStampHMSM();
			if (Timestamp == LaatsteZoekDumpTimeStamp)
			{
				LaatsteZoekDumpTimeStampVolgNummer++;
				Timestamp +=  "_" + LaatsteZoekDumpTimeStampVolgNummer.ToString();
			}
			else
			{
				LaatsteZoekDumpTimeStamp= Timestamp;
				LaatsteZoekDumpTimeStampVolgNummer= 0;
			}
			FilenaamRapport= "ZOEKDUMP_" + Timestamp;

			// The dump directory is the log directory.
			DirpadRapport= DhDbFiler.GeefLogDirPad();
			DhDbFiler.PathCombine(DirpadRapport, FilenaamRapport);
		}


		private static void MaakZoekDumpVoor1ZoekSessie(DhDbZoekSessie2 ZoekSessie, bool ProdBotSetBijBedEboOnbetrouwbaar, int DbPartitieIndex, string FilenaamRapport, string DirpadRapport)
		{
			const string RAPPORT_EXTENSIE= ".xls";

			// A single-partition session names its file after the session alone. With several
			// partitions each file gets _DBP plus its index, for example _DBP1 for the second
			// partition.
			bool ErIs1Dbp= (ZoekSessie.MemDbpZoekSessieList.Count == 1);

			string ZoekSessieTag= ZoekSessie.GeefZoekSessieTag();

			// A negative index dumps all partitions in order; otherwise only the given one is
			// dumped.
			if (DbPartitieIndex < 0)
			{
				for (int CurDbPartitieIndex = 0; CurDbPartitieIndex < ZoekSessie.MemDbpZoekSessieList.Count; CurDbPartitieIndex++)
					MaakZoekDumpVoor1Dbp(CurDbPartitieIndex, ErIs1Dbp, DirpadRapport, FilenaamRapport, RAPPORT_EXTENSIE, ProdBotSetBijBedEboOnbetrouwbaar, ZoekSessie, ZoekSessieTag);
			}
			else
				MaakZoekDumpVoor1Dbp(DbPartitieIndex, ErIs1Dbp, DirpadRapport, FilenaamRapport, RAPPORT_EXTENSIE, ProdBotSetBijBedEboOnbetrouwbaar, ZoekSessie, ZoekSessieTag);
		}


		private static void MaakZoekDumpVoor1Dbp(int DbPartitieIndex, bool ErIs1Dbp, string DirpadRapport, string FilenaamRapport, string RAPPORT_EXTENSIE, bool ProdBotSetBijBedEboOnbetrouwbaar, DhDbZoekSessie2 ZoekSessie, string ZoekSessieTag)
		{
			DhDbMemDbpZoekSessie CurMemDbpZoekSessie= ZoekSessie.MemDbpZoekSessieList[DbPartitieIndex];

			string RapportNrTag;
			if (ErIs1Dbp)
				RapportNrTag= FilenaamRapport;
			else
				RapportNrTag= FilenaamRapport + "_DBP" + DbPartitieIndex.ToString();

			// The .xls extension goes in as a separate argument, and the partition session writes
			// the file.
			CurMemDbpZoekSessie.MaakZoekDump(DirpadRapport, RapportNrTag, RAPPORT_EXTENSIE, ProdBotSetBijBedEboOnbetrouwbaar, DbPartitieIndex, ZoekSessieTag);
		}


		internal static void ResetDynamischeTracelevels()
		{
			// Puts the level back so that the next VerwerkZoekDeelOpdrachten call logs its start
			// once more.
			TraceLevelVerwerkZoekDeelOpdrachten= DhDbLogSeverity.Toegelaten;
		}


		/// <summary>
		/// Zet onderstaande objecten terug naar beginstatus in het geval van een exception
		/// </summary>
		private static void MaakAllesSchoonNaException(DhDbZoekSessie2 ZoekSessie, DhDbMemDbpZoekSessie CurMemDbZoekSessie)
		{
			// The partition session and the static variables are cleared before the session reset.
			// The partition session may be null when the failure came before any partition was
			// reached.
			DhDbMemDbpZoekSessie.MaakAllesSchoonNaExceptionInCurrentMemDbZoekSessieEnStaticVars(CurMemDbZoekSessie);

			ZoekSessie.Reset("exception");
		}


		/// <summary>
		/// Logt periodiek de statistieken van de caches.
		/// </summary>
		private static void LogEvtCacheStatistieken()
		{
			DateTime CurTimestamp= DateTime.UtcNow;
			// Checked only after each non-empty batch, so the gap between two lines can exceed ten
			// minutes when no searches arrive.
			if (CurTimestamp > LogCacheStatistiekenTijdstip)
			{
				// The next due time counts from now, not from the previous due time.
				LogCacheStatistiekenTijdstip= CurTimestamp +LOG_CACHE_STATISTIEKEN_TIJDINTERVAL;
				
				// Each group prints counters separated by slashes (pairs, except four for P3),
				// formatted with N0 thousands separators. The counters are not reset here, so the
				// values are running totals.
				DhDbLog.LogTrace("ZOEKAPI_LGECACSTT_STATS", DhDbLogSeverity.Toegelaten, "PlusFilter-cache statistieken: #opdr=" +NZoekOpdracht.ToString("N0")
					+",P1=" +DhDbPlusFilterCache.NRaakEig2EvalInfoDHash.ToString("N0") +"/" +DhDbPlusFilterCache.NMisEig2EvalInfoDHash.ToString("N0")
					+",P2=" +DhDbPlusFilterCache.NRaakKfboEig2BereikRegelDHash.ToString("N0") +"/" +DhDbPlusFilterCache.NMisKfboEig2BereikRegelDHash.ToString("N0")
					+",P3=" +DhDbPlusFilterCache.NAanwezigKfboEigEnDoEig2MatchDHash.ToString("N0") +"/" +DhDbPlusFilterCache.NAfwezigKfboEigEnDoEig2MatchDHash.ToString("N0") +"/" +DhDbPlusFilterCache.NRaakKfboEigEnDoEig2MatchDHash.ToString("N0") +"/" +DhDbPlusFilterCache.NMisKfboEigEnDoEig2MatchDHash.ToString("N0")
					+",P4=" +DhDbPlusFilterCache.NRaakKfboHeeftFilterendeEigsDHash.ToString("N0") +"/" +DhDbPlusFilterCache.NMisKfboHeeftFilterendeEigsDHash.ToString("N0")
					+",EM=" +DhDbEigenschapEvalInfo.NRaakLaatsteMatchKfboEigOpDoOfBoEig.ToString("N0")  +"/" +DhDbEigenschapEvalInfo.NMisLaatsteMatchKfboEigOpDoOfBoEig.ToString("N0")
					+",EI=" +NRaakAo2EvalInfoDHash.ToString("N0")  +"/" +NMisAo2EvalInfoDHash.ToString("N0")
				);
			}
		}

		#endregion

		#region Class-vars

		// -------------------------------------------------------------
		// Initiele waarden van 'readonly' variabelen kunnen niet in 'const' gezet worden,
		// oa omdat globals uitgelezen worden, en worden daarom in de static constructor gezet!
		// -------------------------------------------------------------

		private static readonly bool CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN;

		#endregion

		#region Class-vars: ('To-repair-bij-zoekmankement-detectie-functionaliteit')

		/// <summary>
		/// The partition session being processed, shared by all handlers. It is set before each
		/// per-partition call and read by the failure cleanup in VerwerkZoekDeelOpdracht; the
		/// public entry points change it only under DhDbDataManager.LOCK_OBJECT.
		/// </summary>
		private static DhDbMemDbpZoekSessie CurMemDbpZoekSessieGLOBAL= null;
		/// <summary>
		/// The last stem timestamp and its sequence number, used by BepaalZoekDumpFilePadStam.
		/// </summary>
		private static string LaatsteZoekDumpTimeStamp= null;
		private static int LaatsteZoekDumpTimeStampVolgNummer= 0;

		/// <summary>
		/// volatile, so a change by ResetDynamischeTracelevels is read fresh by the next call.
		/// Toegelaten means the next call logs its start.
		/// </summary>
		private static volatile DhDbLogSeverity TraceLevelVerwerkZoekDeelOpdrachten= DhDbLogSeverity.Toegelaten;
		private const DhDbLogSeverity TraceLevelRegulierVerwerkZoekDeelOpdrachten= DhDbLogSeverity.HyperVerbose;

		// Variabelen voor statistieken
		internal static uint NMisAo2EvalInfoDHash, NRaakAo2EvalInfoDHash;
		/// <summary>
		/// Running total of processed sub-commands, shown as #opdr in the statistics line.
		/// </summary>
		private static uint NZoekOpdracht;

		private const int LOG_CACHE_STATISTIEKEN_TIJDINTERVAL_MINUTEN= 10;
		/// <summary>
		/// Set in the static constructor from the minute constant, because a TimeSpan cannot be a
		/// const.
		/// </summary>
		private static readonly TimeSpan LOG_CACHE_STATISTIEKEN_TIJDINTERVAL;
		/// <summary>
		/// The next moment, in UTC, at which the statistics line is due.
		/// </summary>
		private static DateTime LogCacheStatistiekenTijdstip;
		#endregion
	}
}
