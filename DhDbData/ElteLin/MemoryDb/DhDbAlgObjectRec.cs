/*
 * Holds one general object of the in-memory database: its ids, name, type, popularity, its links
 * to a tree parent, a definition object and a pinch object, and the queue heads through which
 * related records hang off it. Three constructors build a record from a database row, from a
 * binary file stream, or from a DhDbAlgObject. Wherever the record joins the memory database, it
 * is first linked to its class-and-type pair, because every later class or type lookup reads
 * through that link. The filter-match methods give building objects a slot in per-class lists and
 * reuse freed indexes. The binary methods write full records or differences against an older
 * record, and read them back in the same field order. The part-object methods treat each relation
 * slot as one digit of a mixed-radix number to step through member combinations, and MaakBoLabel
 * builds a text label in a static scratch area.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DorviNo;
using DhDbData.Opdrachten.AlgObject;
using System.Diagnostics;
using ValleZa;


namespace DhDbData.MemoryDb
{
internal class DhDbAlgObjectRec
{
	/// <summary>
	/// Primary key. It is used for DHash lookups, for the Id comparer, and as the first value
	/// written by BinWrite; it also appears in every generated label as "{id}".
	/// </summary>
	internal Guid Id;

	/// <summary>
	/// Partition key. Only the multi-partition row path and the third constructor set it to a real
	/// value; the binary reader always leaves it Guid.Empty.
	/// </summary>
	internal Guid Tid;
	/// <summary>
	/// Sequence number. Zero means not yet assigned: Wijzig copies a new value and indexes the
	/// object only on the change from zero to non-zero.
	/// </summary>
	internal uint VolgNr;

	internal Guid KlasseId;

	/// <summary>
	/// Required when read from a row. MaakAlgObjStrNaamEnSynoniemen treats null, "" and a single
	/// space as having no name and then appends the id.
	/// </summary>
	internal string Naam;
	internal string Synoniemen;

	/// <summary>
	/// Stored as a byte in rows and files. It also serves as the index into
	/// AlgObjectTypeSet.Verzameling and is cast to the long and short text enums in the string
	/// builders.
	/// </summary>
	internal DhDbAlgObjectType AlgObjectType;
	/// <summary>
	/// Kept within POPULARITEIT_MINIMUM..POPULARITEIT_MAXIMUM (0..99) by the constants below, with
	/// 255 reserved; several label and filter rules compare it against thresholds.
	/// </summary>
	internal byte Populariteit;
	/// <summary>
	/// Starts as both target applications. The row constructor resets it to Geen and adds one flag
	/// per true column, so a row with both columns false ends as Geen.
	/// </summary>
	internal DhDbAlgObject.eDhDbDoelApplicaties DoelApplicaties = DhDbAlgObject.eDhDbDoelApplicaties.BCB | DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX;

	/// <summary>
	/// Tree parent. Guid.Empty means none; otherwise the record is meant to be linked into the
	/// parent's QOmvatBoomkinderen queue.
	/// </summary>
	internal Guid BoomouderAlgObjectId;

	/// <summary>
	/// Holds either an internal or an external object id, as DefinitieBouwobjectIsIntern says. Only
	/// a non-empty internal id gets a queue link to the definition object.
	/// </summary>
	internal Guid DefinitieBouwobjectId;
	internal Guid KnijpObjectId;

	/// <summary>
	/// In memory only the pinch-filter bit is kept here. BinReadVlaggen moves the
	/// external-definition bit out into DefinitieBouwobjectIsIntern, and BinWriteVlaggen puts it
	/// back when writing.
	/// </summary>
	internal byte Vlaggen;
	internal const byte VLAGBIT_DEFINITIE_BOUWOBJECT_IS_EXTERN = 0x01;
	internal bool DefinitieBouwobjectIsIntern = true;
	internal const byte VLAGBIT_KFBO_FILTERT_NIET_OP_EIGS = 0x02;
	/// <summary>
	/// The two NOT constants are the byte complements of the bits above (0xFE is ~0x01 and 0xFD is
	/// ~0x02), used with &amp; to clear one bit.
	/// </summary>
	internal const byte VLAGBIT_NOT_DEFINITIE_BOUWOBJECT_IS_EXTERN = 0xFE;
	internal const byte VLAGBIT_NOT_KFBO_FILTERT_NIET_OP_EIGS = 0xFD;

	internal DhDbNlsfbCodeOorsprong NlsfbCodeOorsprong;

	/// <summary>
	/// Interned in every constructor path that keeps it, so equal flex strings across many records
	/// share one instance.
	/// </summary>
	internal string FlexData = string.Empty;

	/// <summary>
	/// Two top values are reserved as markers: uint.MaxValue means not yet determined and
	/// uint.MaxValue - 1 means no properties exist. Real positions must therefore be at most
	/// uint.MaxValue - 2, which is ONZOEKBARE_EIG_FILEPOS_MAX_VALUE.
	/// </summary>
	internal uint OnzoekbareEigFilePos = uint.MaxValue;
	internal const uint ONZOEKBARE_EIG_FILEPOS_ONBEPAALD = uint.MaxValue;
	internal const uint ONZOEKBARE_EIG_FILEPOS_BESTAAN_NIET = uint.MaxValue - 1;
	private const uint ONZOEKBARE_EIG_FILEPOS_MAX_VALUE = ONZOEKBARE_EIG_FILEPOS_BESTAAN_NIET - 1;

	/// <summary>
	/// Without CYLEBEX information in the database these three fields keep the default date and
	/// null strings.
	/// </summary>
	internal DateTime CYLEBEX_datum = DhDbAlgObject.CYLEBEX_DATUM_QUATANO;
	internal string CYLEBEX_gebruiker;
	internal string CYLEBEX_opmerking;

	internal const uint TECH_ID_ONBEPAALD = uint.MaxValue;
	/// <summary>
	/// Index into disc-stored property data. The binary reader hands it out from a running counter,
	/// and HeeftEigenschappen treats any value other than TECH_ID_ONBEPAALD as having properties.
	/// </summary>
	internal uint TechId = TECH_ID_ONBEPAALD;

	internal const uint FILTERMATCHVOLGNR_QUATANO = uint.MaxValue;
	/// <summary>
	/// Place of this object in its class's FboList or BoList; FILTERMATCHVOLGNR_QUATANO means it
	/// has no place. The add methods assert this value before assigning a slot.
	/// </summary>
	internal uint FilterMatchVolgNr = FILTERMATCHVOLGNR_QUATANO;
	internal const bool FILTERMATCHTEEVALUEREN_DEFAULT = true;
	/// <summary>
	/// Starts true and is set back to true on every removal, so a re-add always meets the add
	/// methods' assertion that the flag is set.
	/// </summary>
	internal bool FilterMatchTeEvalueren = FILTERMATCHTEEVALUEREN_DEFAULT;

	/// <summary>
	/// This record's membership in its class-and-type pair queue; QHead.Data is the
	/// DhDbKlasseEnAoTypeRec. GeefKlasseRec, GeefAlgObjectTypeRec and the counters in Verwijder all
	/// depend on it.
	/// </summary>
	internal DhDbQueueItem QHoortBijKlasseEnAoType;
	/// <summary>
	/// QHoortBij fields are this record's entries in another record's queue; QOmvat fields are
	/// heads of queues that this record owns.
	/// </summary>
	internal DhDbQueueItem QHoortBijBoomouder;
	/// <summary>
	/// Created only for Deelobject records, so only a part object can be a tree parent that accepts
	/// children.
	/// </summary>
	internal DhDbQueueItem QOmvatBoomkinderen;
	internal DhDbQueueItem QHoortBijDefinitieBouwobject;
	/// <summary>
	/// The parent's QOmvatKnijpFilters is created on first use and set back to null when its last
	/// member leaves.
	/// </summary>
	internal DhDbQueueItem QHoortBijKnijpObject;
	internal DhDbQueueItem QOmvatInstantieBouwobjecten;

	/// <summary>
	/// Null unless the object type allows part-object item relations; its length is the class's
	/// part-object type count.
	/// </summary>
	internal DhDbDeelobjectItemRelatieRec[] DeelobjectItemRelatieRow;
	internal byte AantalDeelobjectItemRelaties = 255;

	internal DhDbQueueItem QOmvatDeelobjectRelaties;

	/// <summary>
	/// May be null. GeefOirRecMetGegevenItem returns null in that case, and the difference writer
	/// temporarily creates a head when one side lacks it.
	/// </summary>
	internal DhDbQueueItem QOmvatOpbouwItemRelaties;
	internal DhDbQueueItem QOmvatOpbouwRelaties;

	internal DhDbQueueItem QOmvatKnijpFilters;

	internal DhDbQueueItem QOmvatEigenschappen;

	internal DhDbQueueItem QOmvatAlgObjectClusterRelaties;

	/// <summary>
	/// Scratch value for search and report passes, used either as a bit set (the MZ, DO, M and BO
	/// constants below) or as a counter (MarkeerAlsGetal and its increment and decrement). Several
	/// constant groups reuse the same bits, for example DO_IN_BOOMOUDERBOOM, DO_IN_KFBO and
	/// M_HEEFT_GEVULDE_EIG are all 1, so a pass must clear its bits before another group uses Mark.
	/// </summary>
	internal uint Mark = 0;

	/// <summary>
	/// One static label scratch object shared by all records; InitBoLabelData creates it and
	/// MaakBoLabel clears and refills it on each call.
	/// </summary>
	internal static DhDbBoLabelData BoLabelData;

	internal const uint MZ_DO_IN_DO_CRITERIUM_GEBRUIKT = 0x00000001;
	internal const uint MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT = 0x00000002;
	internal const uint MZ_GKDO_IN_NLSFB_CRITERIUM_GEBRUIKT = 0x00000004;
	/// <summary>
	/// Combined masks are bitwise ORs of single bits; for example 0x02 | 0x04 gives 0x06, which
	/// tests for either kind of NLSFB use.
	/// </summary>
	internal const uint MZ_XDO_IN_NLSFB_CRITERIUM_GEBRUIKT = MZ_BDO_IN_NLSFB_CRITERIUM_GEBRUIKT | MZ_GKDO_IN_NLSFB_CRITERIUM_GEBRUIKT;
	internal const uint MZ_DO_IN_BEREIK_CRITERIUM_GEBRUIKT = 0x00000008;
	internal const uint MZ_DO_IN_GEEF_EIG_INFO_GEBRUIKT = 0x00000010;
	internal const uint MZ_DO_IN_XFBO = 0x00000020;
	internal const uint MZ_BEDRIJF_BO_DOET_MEE = 0x00000040;

	internal const uint MZ_DO_IN_FILTER0 = 0x00000080;
	internal const uint MZ_DO_IN_FILTER1 = 0x00000100;
	internal const uint MZ_DO_IN_FILTER01 = MZ_DO_IN_FILTER0 | MZ_DO_IN_FILTER1;

	internal const uint MZ_RESTSET_DO = 0x00000200;
	internal const uint MZ_OUDER_VAN_RESTSET_DO = 0x00000400;
	internal const uint MZ_OUDER_DO_MET_MEERDERE_KINDEREN = 0x00000800;
	internal const uint MZ_OUDER_DO_DIE_NIET_DISCRIMINEREND_IS = 0x00001000;

	internal const uint MZ_AO_ZOEKBAREITEMS_VERWERKT = 0x00002000;

	internal const uint MZ_RESTSET_OF_OUDER_DO = MZ_RESTSET_DO | MZ_OUDER_VAN_RESTSET_DO;
	internal const uint MZ_RESTSET_OF_OUDER_OF_ZOEKBAARITEM_DO = MZ_RESTSET_OF_OUDER_DO | MZ_AO_ZOEKBAREITEMS_VERWERKT;
	/// <summary>
	/// C# constants may refer to constants declared later in the class, so this resolves to 0x200 |
	/// 0x400 | 0x800 = 0xE00.
	/// </summary>
	internal const uint MZ_RESTSET_OF_OUDER_DO_OF_MEERDERE_KINDEREN = MZ_RESTSET_DO | MZ_OUDER_VAN_RESTSET_DO_MET_MEERDERE_KINDEREN;
	internal const uint MZ_OUDER_VAN_RESTSET_DO_MET_MEERDERE_KINDEREN = MZ_OUDER_VAN_RESTSET_DO | MZ_OUDER_DO_MET_MEERDERE_KINDEREN;

	internal const uint MZ_RESTSET_OF_OUDER_DO_OF_NIET_DISCRIMINEREND = MZ_RESTSET_OF_OUDER_DO | MZ_OUDER_DO_DIE_NIET_DISCRIMINEREND_IS;
	/// <summary>
	/// Resolves to 0x200 | 0x400 | 0x800 | 0x1000 | 0x2000 = 0x3E00.
	/// </summary>
	internal const uint MZ_RESTSET_OF_OUDER_EN_ZO_OF_ZOEKBAARITEM_DO = MZ_RESTSET_OF_OUDER_DO | MZ_OUDER_DO_MET_MEERDERE_KINDEREN | MZ_OUDER_DO_DIE_NIET_DISCRIMINEREND_IS | MZ_AO_ZOEKBAREITEMS_VERWERKT;

	internal const uint MZ_AO_HEEFT_EVT_RELEVANTE_EIG = 0x00004000;

	internal const uint MZ_DO_IN_FILTER0_TBV_PLUSFILTER = 0x00008000;
	internal const uint MZ_DO_IN_FILTER1_TBV_PLUSFILTER = 0x00010000;
	internal const uint MZ_DO_IN_FILTER01_TBV_PLUSFILTER = MZ_DO_IN_FILTER0_TBV_PLUSFILTER | MZ_DO_IN_FILTER1_TBV_PLUSFILTER;

	/// <summary>
	/// This group starts again at bit 0x01 and so overlaps the MZ bits above; it cannot share a
	/// pass with them.
	/// </summary>
	internal const uint DO_IN_BOOMOUDERBOOM = 0x00000001;
	internal const uint DO_IN_BOOMOUDERLOOP = 0x00000002;
	internal const uint DO_IN_BOOMOUDERLOOPSTAART = 0x00000004;
	internal const uint DO_IN_BOOMOUDERLOOP_OF_STAART = 0x00000008;
	internal const uint DO_IN_BOOMOUDERBOOM_TEPRINTEN = 0x00000010;

	internal const uint DO_IN_KFBO = 0x00000001;

	internal const uint M_HEEFT_GEVULDE_EIG = 0x00000001;
	internal const uint M_HEEFT_LEGE_EIG = 0x00000002;
	internal const uint M_DO_ZIT_IN_BO_MET_ACTIEVE_POP = 0x00000004;
	internal const uint M_DO_ZIT_IN_BO_MET_INACTIEVE_POP = 0x00000008;
	//
	internal const uint M_HEEFT_EIG = M_HEEFT_GEVULDE_EIG | M_HEEFT_LEGE_EIG;
	internal const uint M_DO_ZIT_IN_BO = M_DO_ZIT_IN_BO_MET_ACTIEVE_POP | M_DO_ZIT_IN_BO_MET_INACTIEVE_POP;

	internal const uint BASISDO_HEEFT_NLSFB_EIG = 0x00000001;
	internal const uint BO_HEEFT_ERGENS_NLSFB = 0x00000002;

	internal const uint M_BASISDO_HEEFT_CADCODE_EIG = 0x00000001;

	/// <summary>
	/// Each property has a presence bit and a file-reference bit; the masks below pair them, so
	/// M_EIG_BedrijfsFoto_MASK is 0x1 | 0x2 = 0x3.
	/// </summary>
	internal const uint M_HEEFT_EIG_BedrijfsFoto = 1 << 0;
	internal const uint M_HEEFT_EIG_MET_FILEREF_BedrijfsFoto = 1 << 1;
	internal const uint M_HEEFT_EIG_BedrijfsLogo = 1 << 2;
	internal const uint M_HEEFT_EIG_MET_FILEREF_BedrijfsLogo = 1 << 3;
	internal const uint M_HEEFT_EIG_BedrijfsProfiel = 1 << 4;
	internal const uint M_HEEFT_EIG_MET_FILEREF_BedrijfsProfiel = 1 << 5;
	internal const uint M_HEEFT_EIG_UitgebreidTonen = 1 << 6;
	internal const uint M_HEEFT_EIG_MET_WAARDE_TRUE_UitgebreidTonen = 1 << 7;
	internal const uint M_HEEFT_EIG_Url = 1 << 8;
	internal const uint M_EIG_BedrijfsFoto_MASK = M_HEEFT_EIG_BedrijfsFoto | M_HEEFT_EIG_MET_FILEREF_BedrijfsFoto;
	internal const uint M_EIG_BedrijfsLogo_MASK = M_HEEFT_EIG_BedrijfsLogo | M_HEEFT_EIG_MET_FILEREF_BedrijfsLogo;
	internal const uint M_EIG_BedrijfsProfiel_MASK = M_HEEFT_EIG_BedrijfsProfiel | M_HEEFT_EIG_MET_FILEREF_BedrijfsProfiel;

	/// <summary>
	/// Merge progress bits. The mask 0x01 | 0x02 = 0x03 tests for either stage.
	/// </summary>
	internal const uint M_START_VERWERKEN_BIJ_DB_MERGEN = 0x01;
	internal const uint M_KLAAR_VERWERKEN_BIJ_DB_MERGEN = 0x02;
	internal const uint M_DB_MERGEN_MASK = M_START_VERWERKEN_BIJ_DB_MERGEN | M_KLAAR_VERWERKEN_BIJ_DB_MERGEN;

	/// <summary>
	/// These two values fill almost every bit of Mark and are meant to be compared as whole numbers
	/// set through MarkeerAlsGetal, not combined with the bit masks.
	/// </summary>
	internal const uint MZ_AFGEKEURD_VOOR_GEEF_SOORT_DO_SET = 0xFFFFFFFF;
	internal const uint MZ_GOEDGEKEURD_VOOR_GEEF_SOORT_DO_SET = 0xFFFFFFFE;


	/// <summary>
	/// Popularity limits 0 and 99, with 255 reserved; 255 is also the largest value of the byte
	/// field Populariteit.
	/// </summary>
	internal const int POPULARITEIT_MINIMUM = 0;
	internal const int POPULARITEIT_MAXIMUM = 99;
	internal const int POPULARITEIT_GERESERVEERD = 255;

	/// <summary>
	/// The paying-company limit is 90, so the variant that excludes archive objects is 90 - 3 = 87.
	/// </summary>
	internal const int POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX = 90;
	internal const int POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_EXCL_ARCHIEF_MAX = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX - 3;

	/// <summary>
	/// POPULARITEIT_BO_RAAMKRAAM is 90 + 3 = 93, so this minimum is 94, and the maximum on the next
	/// line is the same 94.
	/// </summary>
	internal const int POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN = POPULARITEIT_BO_RAAMKRAAM + 1;
	internal const int POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MAX = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN;


	//----------------
	// popularity-cat
	//----------------

	internal const int POPULARITEIT_BO_MAX_VoorRapporteerEigsVanBosInBotRapportage = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;
	/// <summary>
	/// Each constant in this group is an upper bound, lower bound or skip value that one report or
	/// health check compares with Populariteit. Several are derived from 90 (the paying limit) or
	/// 99 (the maximum), so changing those bases moves them all.
	/// </summary>
	internal const int POPULARITEIT_BO_LAAG_VOOR_MERKMATCH_MAX_VoorCadCodeHealtCheck = 91;

	internal const int POPULARITEIT_BO_HOOG_VOOR_MERKMATCH_MIN_VoorCadCodeHealtCheck = 95;
	internal const int POPULARITEIT_SKIP_BO_VOOR_MERKMATCH_VoorCadCodeHealtCheck_NotUsed = POPULARITEIT_MAXIMUM;

	internal const int POPULARITEIT_SKIP_BO_VoorGeefEbosMetGeometrieRapportage = POPULARITEIT_MAXIMUM;

	internal const int POPULARITEIT_BO_GROOTSTE_RELEVANTE_VoorRapporteerVullingStatistiekRapportage = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;

	internal const int POPULARITEIT_BO_RELEVANT_MAX_VoorCheckOverlappendeBosHealtCheck = 92;
	internal const int POPULARITEIT_BO_RELEVANT_MAX_VOOR_EBO_STATISTIEK_VoorCheckOverlappendeBosHealtCheck = 92;

	internal const int POPULARITEIT_BO_MAX_VoorRapporteerVullingPerbedPerSo = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;
	internal const int POPULARITEIT_BO_MAX_VoorRapporteerCadCodesPerEbo = 92;
	internal const int POPULARITEIT_BO_TOCHWEL_VoorRapporteerCadCodesPerEbo = 95;
	internal const int POPULARITEIT_BO_MAX_VoorVolgNummers = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MAX;

	internal const int POPULARITEIT_BO_MAX_VoorBepalenZoekbareItemsInZoekResultaat = 89;
	internal const int POPULARITEIT_BO_MAX_VoorBepalenZoekbareItemsInZoekResultaatBijOpbouwZoeken = 92;
	internal const int POPULARITEIT_BO_SKIP_VoorBepalenZoekbareItemsInZoekResultaatBijOpbouwZoeken = 90;

	internal const int POPULARITEIT_BO_MAX_VOOR_FILTERMATCH = 91;

	internal const int POPULARITEIT_BO_LAAG_VOOR_MET_BEDRIJF_VERBONDEN_PRODUCT_BOTS_MAX = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;
	internal const int POPULARITEIT_BO_HOOG_VOOR_MET_BEDRIJF_VERBONDEN_PRODUCT_BOTS_MIN = 93;

	internal const int POPULARITEIT_BO_LAAG_VOOR_HOOFDOBJECT_MAX = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;
	internal const int POPULARITEIT_BO_HOOG_VOOR_HOOFDOBJECT_MIN = 93;

	internal const int POPULARITEIT_BO_MAX_VOOR_GeefEigenschapInfo = 92;
	internal const int POPULARITEIT_BO_SKIP_VOOR_GeefEigenschapInfo = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;

	internal const int POPULARITEIT_BO_MAX_VOOR_GeefSoortDoSetVoorEigItem = 92;
	internal const int POPULARITEIT_BO_SKIP_VOOR_GeefSoortDoSetVoorEigItem = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX;

	internal const int POPULARITEIT_BO_MAX_VOOR_LaagBoPopCat_Bij_MaakBoLabel = 92;

	internal const int POPULARITEIT_BO_NORMAAL_VOOR_DATARELEASE = 0;
	internal const int POPULARITEIT_BO_VOOR_BOUWPLANTOETS_VOOR_DATARELEASE = 10;
	/// <summary>
	/// 94 - 6 gives a data-release range of 88 to 94.
	/// </summary>
	internal const int POPULARITEIT_BO_MIN_VOOR_DATARELEASE = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN - 6;
	internal const int POPULARITEIT_BO_MAX_VOOR_DATARELEASE = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MAX;

	/// <summary>
	/// Evaluates to 93; it is declared after its users, which is allowed for constants.
	/// </summary>
	internal const int POPULARITEIT_BO_RAAMKRAAM = POPULARITEIT_VAN_BETALEND_BEDRIJF_BO_MAX + 3;

	internal const int POPULARITEIT_BO_MAX_VOOR_FABRIKANT_PRESENTATIE = 87;
	internal const int POPULARITEIT_BO_BUITENLAND_PRODUCT_VOOR_FABRIKANT_PRESENTATIE = 93;

	internal const int POPULARITEIT_BO_LAAG_VOOR_ARCHIEF_BO = 88;
	internal const int POPULARITEIT_BO_HOOG_VOOR_ARCHIEF_BO = 90;
	internal const int POPULARITEIT_BO_LAAG_VOOR_ARCHIEF_BO_ZICHTBAAR = POPULARITEIT_BO_LAAG_VOOR_ARCHIEF_BO;
	/// <summary>
	/// 88 + 1 gives 89, so visible archive objects span 88 to 89.
	/// </summary>
	internal const int POPULARITEIT_BO_HOOG_VOOR_ARCHIEF_BO_ZICHTBAAR = POPULARITEIT_BO_LAAG_VOOR_ARCHIEF_BO_ZICHTBAAR + 1;

	internal const int POPULARITEIT_BO_VOOR_ARCHIEFOBJECT_ONZICHTBAAR = 90;
	internal const int POPULARITEIT_BO_ARCHIEF_BO_OUDER_DAN_JAAR = POPULARITEIT_BO_VOOR_ARCHIEFOBJECT_ONZICHTBAAR;


	//----------------
	// popularity-cat
	//----------------

	internal const int POPULARITEIT_ZOEKBAAR_D0_MAX = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 3;
	/// <summary>
	/// POPULARITEIT_ZOEKBAAR_D0_MAX is 94 + 3 = 97, which this health-check bound reuses.
	/// </summary>
	internal const int POPULARITEIT_DO_NAAM_UNIEK_MAX_Hoofdgroep_VoorCheckDeelobjectNamenEnItemNamenZijnUniekHealthCheck = POPULARITEIT_ZOEKBAAR_D0_MAX;
	internal const int POPULARITEIT_DO_NAAM_UNIEK_2_Nevengroep_VoorCheckDeelobjectNamenEnItemNamenZijnUniekHealthCheck = 98;

	internal const int POPULARITEIT_SKIP_DO_VoorCadCodeHealtCheck = POPULARITEIT_MAXIMUM;

	/// <summary>
	/// 94 + 2 = 96; the matching brand-check bounds on the following lines are 96 and 98.
	/// </summary>
	internal const int POPULARITEIT_DO_RAPPORTEREN_MAX_VoorRapporteerEigenschappenPerSoortDoRapportage = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 2;

	internal const int POPULARITEIT_SOORT_DO_MAX_VoorCheckMerkenZijnUniekEnBekendHealthCheck = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 2;
	internal const int POPULARITEIT_BEDNM_DO_MAX_VoorCheckMerkenZijnUniekEnBekendHealthCheck = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 4;

	internal const int POPULARITEIT_DO_APART_MELDEN_VoorCheckOngebruikteDeelobjectenHealthCheck = 99;

	internal const int POPULARITEIT_SOORT_DO_MAX_VoorRapporteerVullingPerbedPerSo = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 2;
	internal const int POPULARITEIT_BEDNM_DO_MAX_VoorRapporteerCadCodesPerEbo = POPULARITEIT_BEDNM_DO_MAX_VoorCheckMerkenZijnUniekEnBekendHealthCheck;

	/// <summary>
	/// The sequence-number pass takes part objects up to 98 and skips those at 95.
	/// </summary>
	internal const int POPULARITEIT_DO_MAX_VoorVolgNummers = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 4;
	internal const int POPULARITEIT_DO_SKIP_VoorVolgNummers = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 1;

	internal const int POPULARITEIT_DO_MAG_IN_UITSLUITEND_DODE_OBJECTEN_VOORKOMEN = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN;

	internal const int POPULARITEIT_DO_LAAG_VOOR_DATARELEASE_MAX = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN;
	/// <summary>
	/// The data-release bounds for part objects are 94 and 97.
	/// </summary>
	internal const int POPULARITEIT_DO_HOOG_VOOR_DATARELEASE_MIN = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 3;

	internal const int POPULARITEIT_DO_MAX_VOOR_NLSFB_EIG_VERPLICHT_AAN_BASISDO = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 4;

	internal const int POPULARITEIT_DO_MAX_BEDNM_EIGITEM_VoorCheckBestandReferenties = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 4;
	internal const int POPULARITEIT_DO_MAX_MATGRS_VoorCheckCadCodes = POPULARITEIT_VAN_NIET_BETALEND_BEDRIJF_BO_MIN + 4;


	/// <summary>
	/// Fixed once by the static constructor; every reader path uses it to decide whether flex data
	/// is kept.
	/// </summary>
	private static readonly bool LEES_FLEXDATA_ALGOBJECTEN_IN;

	/// <summary>
	/// Name prefix for special search objects; the prefix includes its trailing space.
	/// </summary>
	internal const string SPECIALE_BO_NAAM_ZOEKOBJECT_START = "ZOEKOBJECT ";

	
	/// <summary>
	/// The initialization check runs before the global setting is copied, and the copied value then
	/// stays fixed for the life of the process.
	/// </summary>
	static DhDbAlgObjectRec()
	{
		DhDbDataManager.CheckInitialisatieIsGedaan();
		LEES_FLEXDATA_ALGOBJECTEN_IN = DorviNo.DhDbGlobals.LEES_FLEXDATA_ALGOBJECTEN_IN;
	}
	
	/// <summary>
	/// Column layout without partitions: Id 0, VolgNr 1, KlasseId 2, Naam 3, Synoniemen 4, type 5,
	/// popularity 6, flex 7, tree parent 8, internal definition 9, external definition 10, pinch
	/// object 11, BCB 12, CYLEBEX 13, and then date, user and remark at 14 to 16. With partitions
	/// each index from VolgNr on is 2 higher, so Naam moves from column 3 to column 5. Any
	/// exception is wrapped with the id read so far, which is Guid.Empty if the failure comes
	/// before it is set.
	/// </summary>
	internal DhDbAlgObjectRec(
				object[] Velden,
				bool VeldenInclCylebexInfo,
				DhDbAlgObjectSet AlgObjectSet,
				DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
	{
		// In a multi-partition database the rows start with an extra partition key column, so
		// every later column index shifts by 2.
		bool IsTrueMultiPartitieDb = AlgObjectSet.MemDbpManager.IsMultiPartitieDb;
		try
		{
			var VeldenProviderOffsetIndex = 0;
			if(IsTrueMultiPartitieDb)
			{
				this.Tid = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
				this.Id = DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);
				VeldenProviderOffsetIndex = 2;
			}
			else
			{
				this.Tid = Guid.Empty;
				this.Id = DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
			}

			this.VolgNr = (uint) DhDbDataManager.GeefInt32VeldWaarde(Velden[1+VeldenProviderOffsetIndex],
						true/*WaardeMoetZijnIngevuld*/, 0);

			this.KlasseId = DhDbDataManager.GeefGuidVeldWaarde(Velden[2+VeldenProviderOffsetIndex]);

			this.Naam = DhDbDataManager.GeefStringVeldWaarde(Velden[3+VeldenProviderOffsetIndex],
						true/*WaardeMoetZijnIngevuld*/);
			this.Synoniemen = DhDbDataManager.GeefStringVeldWaarde(Velden[4+VeldenProviderOffsetIndex],
						false/*WaardeMoetZijnIngevuld*/);

			this.AlgObjectType = (DhDbAlgObjectType) DhDbDataManager.GeefByteVeldWaarde(Velden[5+VeldenProviderOffsetIndex], DbSoort);
			this.Populariteit = DhDbDataManager.GeefByteVeldWaarde(Velden[6+VeldenProviderOffsetIndex], DbSoort);

			// A null value from the row becomes String.Empty, so FlexData is never null after this
			// block.
			if(LEES_FLEXDATA_ALGOBJECTEN_IN)
			{
				this.FlexData = DhDbDataManager.GeefStringVeldWaarde(Velden[7+VeldenProviderOffsetIndex],
						false/*WaardeMoetZijnIngevuld*/);
				if(FlexData == null)
				{
					this.FlexData = String.Empty;
				}
				else
				{
					this.FlexData = DhDbMemDbpManager.StringInterner.Intern(this.FlexData);
				}
			}
			else
			{
				this.FlexData = String.Empty;
			}

			this.BoomouderAlgObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[8+VeldenProviderOffsetIndex]);
			Guid DbDefBosId = DhDbDataManager.GeefGuidVeldWaarde(Velden[9+VeldenProviderOffsetIndex]);
			// The index reuses the constant POPULARITEIT_BO_VOOR_BOUWPLANTOETS_VOOR_DATARELEASE,
			// whose value 10 equals the column offset, so changing that constant moves this column
			// read.
			Guid DbDefBosExternalId = DhDbDataManager.GeefGuidVeldWaarde(Velden[DhDbAlgObjectRec.POPULARITEIT_BO_VOOR_BOUWPLANTOETS_VOOR_DATARELEASE+VeldenProviderOffsetIndex]);
			// Example: with an empty external id the internal column is used, even when it is also
			// empty, which leaves the object without a definition.
			if(DbDefBosExternalId == Guid.Empty)
			{
				this.DefinitieBouwobjectId = DbDefBosId;
				this.DefinitieBouwobjectIsIntern = true;
			}
			else
			{
				// A row may give only one of the internal and external definition ids; having both
				// is refused.
				if(DbDefBosId != Guid.Empty)
				{
					throw new DhDbException("MDBAOBJRC_CTR1_2DEFBOS", DhDbLogSeverity.Error,
									"AlgObject " + Id.ToString() + " heeft in DB 2 DefinitieBouwobjectIds", null);
				}
				this.DefinitieBouwobjectId = DbDefBosExternalId;
				this.DefinitieBouwobjectIsIntern = false;
			}
			this.KnijpObjectId = DhDbDataManager.GeefGuidVeldWaarde(Velden[11+VeldenProviderOffsetIndex]);

			bool DbIsVoorBcb = DhDbDataManager.GeefBoolVeldWaarde(Velden[12+VeldenProviderOffsetIndex], DbSoort);
			bool DbIsVoorCylebex = DhDbDataManager.GeefBoolVeldWaarde(Velden[13+VeldenProviderOffsetIndex], DbSoort);

			// The initial field value is discarded here; only the two row columns decide the
			// target applications.
			DoelApplicaties = DhDbAlgObject.eDhDbDoelApplicaties.Geen;
			if(DbIsVoorBcb)
			{
				DoelApplicaties |= DhDbAlgObject.eDhDbDoelApplicaties.BCB;
			}
			if(DbIsVoorCylebex)
			{
				DoelApplicaties |= DhDbAlgObject.eDhDbDoelApplicaties.CYLEBEX;
			}

			// The three CYLEBEX columns are read only when the caller states that the row has them
			// and the manager reports the information is present; otherwise indices 14 to 16 are
			// never touched.
			if(VeldenInclCylebexInfo && AlgObjectSet.MemDbpManager.CylebexInfoAanwezig)
			{
				DateTime DbCylebexDatum = DhDbDataManager.GeefDateTimeVeldWaarde(Velden[14+VeldenProviderOffsetIndex],
								true,
								DhDbAlgObject.CYLEBEX_DATUM_QUATANO
								);
				this.CYLEBEX_datum = DhDbAlgObject.MaakValideCylebexDatum(DbCylebexDatum);
				this.CYLEBEX_gebruiker = DhDbDataManager.GeefStringVeldWaarde(Velden[15+VeldenProviderOffsetIndex],
								true/*WaardeMoetZijnIngevuld*/);
				this.CYLEBEX_opmerking = DhDbDataManager.GeefStringVeldWaarde(Velden[16+VeldenProviderOffsetIndex],
								true/*WaardeMoetZijnIngevuld*/);
			}
			else
			{
				this.CYLEBEX_datum = DhDbAlgObject.CYLEBEX_DATUM_QUATANO;
				this.CYLEBEX_gebruiker = null;
				this.CYLEBEX_opmerking = null;
			}

			// The pinch-filter bit is never set from a row, and the external-definition state is
			// kept in its own bool rather than in Vlaggen.
			Vlaggen = 0;

			// The link to the class and object type must exist before GeefAlgObjectTypeRec and
			// GeefKlasseRec are called below.
			this.QHoortBijKlasseEnAoType = AlgObjectSet.MemDbpManager.KlasseEnAoTypeSet.VoegToeAlgObjectRec(this);

			// A record of any other type has no child queue, so attaching a child to it would fail
			// on null.
			if(AlgObjectType == DhDbAlgObjectType.Deelobject)
			{
				this.QOmvatBoomkinderen = DhDbQueueItem.MaakQHead(this);
			}
			this.QOmvatInstantieBouwobjecten = DhDbQueueItem.MaakQHead(this);

			DhDbAlgObjectTypeRec AoTypeRec = this.GeefAlgObjectTypeRec();
			if(AoTypeRec.KanDeelobjectItemRelatiesHebben)
			{
				DhDbKlasseRec BotKlasRec = this.GeefKlasseRec();
				DorviNo.DhDbLog.LogAssert(BotKlasRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_CTR1_NOTXBO");
				// There is one slot per part-object type of the class;
				// AantalDeelobjectItemRelaties counts filled slots, and the object counts as
				// complete when they are equal. The default of 255 marks objects that have no
				// slots.
				DeelobjectItemRelatieRow = new DhDbDeelobjectItemRelatieRec[(int) BotKlasRec.KlasseBasisRec.AantDeelobjectTypen];
				this.AantalDeelobjectItemRelaties = 0;
			}

			if(AoTypeRec.KanDeelobjectRelatiesHebben)
			{
				this.QOmvatDeelobjectRelaties = DhDbQueueItem.MaakQHead(this);
			}

			// This constructor links only the class-and-type queue; the tree, definition and pinch
			// links stay null here, and the filter-match lists are not touched.
			this.QOmvatEigenschappen = DhDbQueueItem.MaakQHead(this);

			this.QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);
			this.QOmvatAlgObjectClusterRelaties = DhDbQueueItem.MaakQHead(this);
		}
		catch(Exception Ex)
		{
			throw new DhDbException("MDBAOBJRC_CTR1_CTRERR", DhDbLogSeverity.Error, "Aanmaken AlgObject faalt: [" + this.Id.ToString() + "]", Ex);
		}
	}
	
	/// <summary>
	/// Reads one record in the same field order BinWrite uses. A memory-segment record holds all
	/// fields, an optional file position, properties, and part-object and building relations. A
	/// disc-segment record holds only properties. NaarMemDb decides whether the record joins the
	/// memory database. CurAlgObjTechId is a counter shared across all records read and is narrowed
	/// to uint when assigned.
	/// </summary>
	internal DhDbAlgObjectRec(
				BinaryReader BinR,
				bool NaarMemDb,
				bool GenereerOnzoekbareEigHash,
				bool VoorMemDbSegment,
				DhDbMemDbpManager MemDbpManager,
				ref ulong CurAlgObjTechId,
				DhDbBinDeltaFileRecordKop DFileRecKop)
	{
		// In a delta file the id comes from the record header and is not repeated in the record
		// body.
		if(DFileRecKop == null)
		{
			this.Id = DorviNo.DhDbFiler.BinFileReadGuidFlat(BinR);
		}
		else
		{
			this.Id = DFileRecKop.AlgObjectId1;
		}
		this.Tid = System.Guid.Empty;
		//
		if(VoorMemDbSegment)
		{
			// VolgNr, KlasseId, Naam, Synoniemen, type, popularity, target applications, flags and
			// flex must be read in exactly this order to stay aligned with the writer.
			this.VolgNr = DorviNo.DhDbFiler.BinFileRead7BitsCodeUint(BinR);
			this.KlasseId = DorviNo.DhDbFiler.BinFileReadGuidFlat(BinR);
			this.Naam = DorviNo.DhDbFiler.BinFileReadStringMarked(BinR, false/*WaardeMagLeegZijn*/);
			this.Synoniemen = DorviNo.DhDbFiler.BinFileReadStringMarked(BinR, false/*WaardeMagLeegZijn*/);
			this.AlgObjectType = (DhDbAlgObjectType) BinR.ReadByte();
			this.Populariteit = BinR.ReadByte();
			this.DoelApplicaties = (DhDbAlgObject.eDhDbDoelApplicaties) BinR.ReadByte();
			BinReadVlaggen(BinR);

			this.FlexData = DorviNo.DhDbFiler.BinFileReadStringMarked(BinR, false/*WaardeMagLeegZijn*/);
			// Flex data is read in every case so the stream stays aligned; it is kept only when
			// the setting asks for it.
			if(!LEES_FLEXDATA_ALGOBJECTEN_IN)
			{
				this.FlexData = String.Empty;
			}
			else if(NaarMemDb)
			{
				this.FlexData = DhDbMemDbpManager.StringInterner.Intern(this.FlexData);
			}

			this.BoomouderAlgObjectId = DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR);
			this.DefinitieBouwobjectId = DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR);
			this.KnijpObjectId = DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR);

			this.CYLEBEX_datum = DhDbAlgObject.CYLEBEX_DATUM_QUATANO;
			this.CYLEBEX_gebruiker = null;
			this.CYLEBEX_opmerking = null;

			// A delta record has no file position, so TechId stays undefined for it.
			if(DFileRecKop == null)
			{
				this.OnzoekbareEigFilePos = BinR.ReadUInt32();
				DorviNo.DhDbLog.LogAssert(this.OnzoekbareEigFilePos != System.UInt32.MaxValue, "MDBAOBJRC_CTR2_NOFILEPOS");
				// Only objects with properties on disk get a technical id, and the shared counter
				// moves on only then.
				if(NaarMemDb && this.OnzoekbareEigFilePos != DhDbAlgObjectRec.ONZOEKBARE_EIG_FILEPOS_BESTAAN_NIET)
				{
					this.TechId = (uint) CurAlgObjTechId;
					CurAlgObjTechId++;
				}
			}

			// The property and cluster queue heads exist before EigenschapSet.BinRead is given
			// this record further down.
			this.QOmvatEigenschappen = DhDbQueueItem.MaakQHead(this);
			this.QOmvatAlgObjectClusterRelaties = DhDbQueueItem.MaakQHead(this);

			// Only records that join the memory database get the class-and-type link. A record
			// read otherwise has QHoortBijKlasseEnAoType null, so GeefKlasseRec and
			// GeefAlgObjectTypeRec assert on it, and MaakAlgObjStr falls back to the dictionary.
			if(NaarMemDb)
			{
				this.QHoortBijKlasseEnAoType = MemDbpManager.KlasseEnAoTypeSet.VoegToeAlgObjectRec(this);

				DhDbAlgObjectTypeRec AoTypeRec = this.GeefAlgObjectTypeRec();
				if(AoTypeRec.KanDeelobjectItemRelatiesHebben)
				{
					DhDbKlasseRec BotKlasRec = this.GeefKlasseRec();
					DorviNo.DhDbLog.LogAssert(BotKlasRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Bouwobject,
									"MDBAOBJRC_CTR2_NOTXBO1");
					this.DeelobjectItemRelatieRow = new DhDbDeelobjectItemRelatieRec[(int) BotKlasRec.KlasseBasisRec.AantDeelobjectTypen];
					this.AantalDeelobjectItemRelaties = 0;
				}

				if(AoTypeRec.KanDeelobjectRelatiesHebben)
				{
					this.QOmvatDeelobjectRelaties = DhDbQueueItem.MaakQHead(this);
				}

				if(AlgObjectType == DhDbAlgObjectType.Deelobject)
				{
					this.QOmvatBoomkinderen = DhDbQueueItem.MaakQHead(this);
				}
				this.QOmvatInstantieBouwobjecten = DhDbQueueItem.MaakQHead(this);

				this.QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);
			}
			else
			{
				// The pair is only looked up, not joined, so the pair counters are not raised; the
				// lookup is still needed to size the part-object relation row.
				DhDbKlasseEnAoTypeRec KlasAndAotRec = MemDbpManager.KlasseEnAoTypeSet.VindKlasseEnAoTypeRec(this);
				if(KlasAndAotRec.AoTypeRec.KanDeelobjectItemRelatiesHebben)
				{
					DhDbKlasseRec KlasRec = KlasAndAotRec.KlasRec;
					DorviNo.DhDbLog.LogAssert(KlasRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Bouwobject,
									"MDBAOBJRC_CTR2_NOTXBO2");
					this.DeelobjectItemRelatieRow = new DhDbDeelobjectItemRelatieRec[(int) KlasRec.KlasseBasisRec.AantDeelobjectTypen];
					this.AantalDeelobjectItemRelaties = 0;
				}
			}

			// Hash generation is always off in this branch, whatever the caller passed in
			// GenereerOnzoekbareEigHash.
			MemDbpManager.EigenschapSet.BinRead(BinR, this, NaarMemDb, false/*GenereerOnzoekbareEigHash quatano*/);

			MemDbpManager.DeelobjectItemRelatieSet.BinRead(BinR, this, NaarMemDb);
			MemDbpManager.OpbouwItemRelatieSet.BinRead(BinR, this, NaarMemDb);
		}
		else
		{
			// The disc-segment record holds only Id and properties, so no class link or other
			// queue heads are made. TechId takes the counter's value before the properties are
			// read.
			this.QOmvatEigenschappen = DhDbQueueItem.MaakQHead(this);
			this.TechId = (uint) CurAlgObjTechId;

			MemDbpManager.EigenschapSet.BinRead(BinR, this, NaarMemDb, GenereerOnzoekbareEigHash);
			// A technical id is used only if properties were actually read with hash generation;
			// otherwise it is reset to the undefined value and the counter is not advanced.
			if(GenereerOnzoekbareEigHash && this.QOmvatEigenschappen != this.QOmvatEigenschappen.Next)
			{
				CurAlgObjTechId++;
			}
			else
			{
				this.TechId = System.UInt32.MaxValue;
			}
		}
	}

	/// <summary>
	/// Builds a record from an application object. Any tree parent, internal definition object and
	/// pinch object it names must already be in AlgObjectSet.DHash. The class-and-type link is made
	/// first so the type lookups further down work, then the links to other records, then the
	/// record's own queue heads, and last its filter-match place.
	/// </summary>
	internal DhDbAlgObjectRec(DhDbAlgObject AlgObj, Guid Tid, DhDbAlgObjectSet AlgObjectSet)
	{
		this.Id = AlgObj.Id;
		this.Tid = Tid;
		//
		this.VolgNr = AlgObj.VolgNr;
		this.KlasseId = AlgObj.KlasseId;
		this.Naam = AlgObj.Naam;
		this.Synoniemen = AlgObj.Synoniemen;
		this.AlgObjectType = AlgObj.AlgObjectType;
		this.Populariteit = AlgObj.Populariteit;

		this.DoelApplicaties = AlgObj.DoelApplicaties;

		// Copied before DefinitieBouwobjectId so the linking test below sees the matching pair.
		this.DefinitieBouwobjectIsIntern = AlgObj.DefinitieBouwobjectIsIntern;
		this.FlexData = AlgObj.mFlexData;
		this.FlexData = DhDbMemDbpManager.StringInterner.Intern(this.FlexData);
		this.BoomouderAlgObjectId = AlgObj.BoomouderAlgObjectId;
		this.DefinitieBouwobjectId = AlgObj.DefinitieBouwobjectId;
		this.KnijpObjectId = AlgObj.KnijpObjectId;

		this.Vlaggen = 0;

		if(AlgObjectSet.MemDbpManager.CylebexInfoAanwezig)
		{
			this.CYLEBEX_datum = AlgObj.mCYLEBEX_datum;
			this.CYLEBEX_gebruiker = AlgObj.CYLEBEX_gebruiker;
			this.CYLEBEX_opmerking = AlgObj.CYLEBEX_opmerking;
		}
		else
		{
			this.CYLEBEX_datum = DhDbAlgObject.CYLEBEX_DATUM_QUATANO;
			this.CYLEBEX_gebruiker = null;
			this.CYLEBEX_opmerking = null;
		}

		this.QHoortBijKlasseEnAoType = AlgObjectSet.MemDbpManager.KlasseEnAoTypeSet.VoegToeAlgObjectRec(this);

		if(this.BoomouderAlgObjectId != Guid.Empty)
		{
			DhDbAlgObjectRec Ouder;
			// Parents must already be in DHash; a missing parent is only logged by the assert,
			// after which the next line fails on null.
			AlgObjectSet.DHash.TryGetValue(this.BoomouderAlgObjectId, out Ouder);
			DorviNo.DhDbLog.LogAssert(Ouder != null, "MDBAOBJRC_CTR3_NOTEXST1");
			// The parent must be a Deelobject; no other type gets QOmvatBoomkinderen.
			this.QHoortBijBoomouder = Ouder.QOmvatBoomkinderen.VoegAanQToe(this);
		}
		// An external definition id refers to no record in DHash, so only an internal non-empty id
		// is linked.
		if(this.DefinitieBouwobjectIsIntern && this.DefinitieBouwobjectId != Guid.Empty)
		{
			DhDbAlgObjectRec Ouder;
			AlgObjectSet.DHash.TryGetValue(this.DefinitieBouwobjectId, out Ouder);
			DorviNo.DhDbLog.LogAssert(Ouder != null, "MDBAOBJRC_CTR3_NOTEXST2");
			this.QHoortBijDefinitieBouwobject = Ouder.QOmvatInstantieBouwobjecten.VoegAanQToe(this);
		}
		if(this.KnijpObjectId != Guid.Empty)
		{
			DhDbAlgObjectRec Ouder;
			AlgObjectSet.DHash.TryGetValue(this.KnijpObjectId, out Ouder);
			DorviNo.DhDbLog.LogAssert(Ouder != null, "MDBAOBJRC_CTR3_NOTEXST3");
			// A pinch filter queue exists only while it has members; it is made on first use and
			// removed when it becomes empty.
			if(Ouder.QOmvatKnijpFilters == null)
			{
				Ouder.QOmvatKnijpFilters = DhDbQueueItem.MaakQHead(Ouder);
			}
			this.QHoortBijKnijpObject = Ouder.QOmvatKnijpFilters.VoegAanQToe(this);
		}

		if(this.AlgObjectType == DhDbAlgObjectType.Deelobject)
		{
			this.QOmvatBoomkinderen = DhDbQueueItem.MaakQHead(this);
		}
		this.QOmvatInstantieBouwobjecten = DhDbQueueItem.MaakQHead(this);
		DhDbAlgObjectTypeRec AoTypeRec = this.GeefAlgObjectTypeRec();
		if(AoTypeRec.KanDeelobjectItemRelatiesHebben)
		{
			DhDbKlasseRec BotKlasRec = this.GeefKlasseRec();
			DorviNo.DhDbLog.LogAssert(BotKlasRec.KlasseTypeRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_CTR3_NOTXBO");
			this.DeelobjectItemRelatieRow = new DhDbDeelobjectItemRelatieRec[(int) BotKlasRec.KlasseBasisRec.AantDeelobjectTypen];
			this.AantalDeelobjectItemRelaties = 0;
		}

		if(AoTypeRec.KanDeelobjectRelatiesHebben)
		{
			this.QOmvatDeelobjectRelaties = DhDbQueueItem.MaakQHead(this);
		}

		// This call runs after the part-object row is set up. Passing false means a type that is
		// not FBO is skipped quietly, and the BO list is left to
		// VoegToeZonodigBoAanFilterMatchAdmin.
		this.VoegToeZonodigFboAanFilterMatchAdmin(false, AlgObjectSet.MemDbpManager, AoTypeRec);

		this.QOmvatEigenschappen = DhDbQueueItem.MaakQHead(this);

		this.QOmvatObjectMappings = DhDbQueueItem.MaakQHead(this);
		this.QOmvatAlgObjectClusterRelaties = DhDbQueueItem.MaakQHead(this);
	}

	/// <summary>
	/// Gives an FBO-type object a place in its class's FboList, but only once the manager's
	/// filter-match info is set up. FboListHerbruikbareEnTeEvaluerenIndexen holds both freed
	/// indexes and indexes waiting for evaluation; a free one is taken from its end. Example: with
	/// no free index and FboList.Count 5, the object gets number 5 and is appended; with free index
	/// 2, slot 2 must be null and is filled.
	/// </summary>
	private void VoegToeZonodigFboAanFilterMatchAdmin(bool MoetFboZijn, DhDbMemDbpManager MemDbpManager, DhDbAlgObjectTypeRec AoTypeRec)
	{
		if(MemDbpManager.FilterMatchInfoInBotsZijnGeinitialiseerd)
		{
			if(AoTypeRec.IsFboAlgobjectTypeVoorFilterMatch)
			{
				DorviNo.DhDbLog.LogAssert(this.FilterMatchVolgNr == DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO, "MDBAOBJRC_VTZFBAFMA_HASVNR");
				DorviNo.DhDbLog.LogAssert(this.FilterMatchTeEvalueren, "MDBAOBJRC_VTZFBAFMA_TEEVAL");
				//
				DhDbKlasseRec BotmeffenRec = this.GeefKlasseRec();
				DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_VTZFBAFMA_KLSNOTBOT");
				//
				bool HerbruikbareIndexExists;
				// A freed index is reused first so the list does not grow; only when none is free
				// is the object appended at the end.
				uint UsableIndex = BotmeffenRec.KlasseBotFilterMatchInfo.FboListHerbruikbareEnTeEvaluerenIndexen.Remove1OpNAbRelatieLaatste(
								true/*UpdateArrayLengte*/, out HerbruikbareIndexExists);
				if(HerbruikbareIndexExists)
				{
					this.FilterMatchVolgNr = UsableIndex;
					DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBotFilterMatchInfo.FboList.ElementRow[UsableIndex] == null,
									"MDBAOBJRC_VTZFBAFMA_FBOVNRUSD");
					BotmeffenRec.KlasseBotFilterMatchInfo.FboList.ElementRow[UsableIndex] = this;
				}
				else
				{
					this.FilterMatchVolgNr = (uint) BotmeffenRec.KlasseBotFilterMatchInfo.FboList.Count;
					BotmeffenRec.KlasseBotFilterMatchInfo.FboList.Add1OpNRelatie(this, MemDbpManager.MemDbpGlobals.FilterMatchBoListResizeInfo);
				}
				this.FilterMatchTeEvalueren = true;
				//
				if(!BotmeffenRec.KlasseBotFilterMatchInfo.IsEersteEvaluatie)
				{
					BotmeffenRec.KlasseBotFilterMatchInfo.FboListHerbruikbareEnTeEvaluerenIndexen.Add1OpNAbRelatie(this.FilterMatchVolgNr,
									false/*UpdateArrayLengte*/, MemDbpManager.MemDbpGlobals.FboListHerbruikbareEnTeEvaluerenIndexenResizeInfo);
				}
			}
			else if (MoetFboZijn)
			{
				DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VTZFBAFMA_NOTFBO");
			}
		}
	}

	/// <summary>
	/// The BoList counterpart of the FBO method above, for building objects. Only an object with
	/// every part-object slot filled is placed, and MoetBoZijn turns a wrong type into an assertion
	/// only for such complete objects.
	/// </summary>
	internal void VoegToeZonodigBoAanFilterMatchAdmin(bool MoetBoZijn, DhDbMemDbpManager MemDbpManager)
	{
		if(MemDbpManager.FilterMatchInfoInBotsZijnGeinitialiseerd)
		{
			DhDbKlasseRec BotmeffenRec = this.GeefKlasseRec();
			DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_VTZBAFMA_KLSNOTBOT");
			// A building object takes part in filter matching only when all its part-object slots
			// are filled.
			if(this.AantalDeelobjectItemRelaties == BotmeffenRec.KlasseBasisRec.AantDeelobjectTypen)
			{
				if(this.GeefAlgObjectTypeRec().IsBoAlgobjectTypeVoorFilterMatch)
				{
					DorviNo.DhDbLog.LogAssert(this.FilterMatchVolgNr == DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO, "MDBAOBJRC_VTZBAFMA_HASVNR");
					DorviNo.DhDbLog.LogAssert(this.FilterMatchTeEvalueren, "MDBAOBJRC_VTZBAFMA_TEEVAL");
					//
					bool HerbruikbareIndexExists;
					uint UsableIndex = BotmeffenRec.KlasseBotFilterMatchInfo.BoListHerbruikbareEnTeEvaluerenIndexen.Remove1OpNAbRelatieLaatste(
									true/*UpdateArrayLengte*/, out HerbruikbareIndexExists);
					if(HerbruikbareIndexExists)
					{
						this.FilterMatchVolgNr = UsableIndex;
						DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBotFilterMatchInfo.BoList.ElementRow[UsableIndex] == null,
										"MDBAOBJRC_VTZBAFMA_FBOVNRUSD");
						BotmeffenRec.KlasseBotFilterMatchInfo.BoList.ElementRow[UsableIndex] = this;
					}
					else
					{
						this.FilterMatchVolgNr = (uint) BotmeffenRec.KlasseBotFilterMatchInfo.BoList.Count;
						BotmeffenRec.KlasseBotFilterMatchInfo.BoList.Add1OpNRelatie(this, MemDbpManager.MemDbpGlobals.FilterMatchBoListResizeInfo);
					}
					this.FilterMatchTeEvalueren = true;
					//
					if(!BotmeffenRec.KlasseBotFilterMatchInfo.IsEersteEvaluatie)
					{
						BotmeffenRec.KlasseBotFilterMatchInfo.BoListHerbruikbareEnTeEvaluerenIndexen.Add1OpNAbRelatie(this.FilterMatchVolgNr,
										false/*UpdateArrayLengte*/, MemDbpManager.MemDbpGlobals.BoListHerbruikbareEnTeEvaluerenIndexenResizeInfo);
					}
				}
				else if (MoetBoZijn)
				{
					DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VTZBAFMA_NOTBO");
				}
			}
		}
	}

	/// <summary>
	/// Reads properties from a disc-segment record into a record that must already be in DHash.
	/// LastEigQI returns the queue's last item, the head's Prev, as it stood before the read; for
	/// an empty queue it is the head itself.
	/// </summary>
	internal static DhDbAlgObjectRec BinReadDiscDbAlgObj(
				BinaryReader BinR,
				out DhDbQueueItem LastEigQI,
				DhDbMemDbpManager MemDbpManager)
	{
		Guid AlgObjectId = DorviNo.DhDbFiler.BinFileReadGuidFlat(BinR);
		DhDbAlgObjectRec AlgObjectRec;
		MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgObjectId, out AlgObjectRec);
		DorviNo.DhDbLog.LogAssert(AlgObjectRec != null, "MDBAOBJRC_BNREADDBAO_AONOTEXST");

		LastEigQI = AlgObjectRec.QOmvatEigenschappen.Prev;

		MemDbpManager.EigenschapSet.BinRead(BinR, AlgObjectRec, true/*VanMemDb*/, false/*GenereerOnzoekbareEigHash quatano*/);
		return AlgObjectRec;
	}

	/// <summary>
	/// Detaches the record from everything it belongs to. The filter-match removal comes first
	/// because it looks up the class through QHoortBijKlasseEnAoType, which is removed near the
	/// end. It removes only from the FBO list and passes false, so a BO-type object keeps its
	/// BoList slot. Queues that this record owns, such as its children or instances, are left as
	/// they are.
	/// </summary>
	internal void Verwijder(DhDbMemDbpManager MemDbpManager)
	{
		VerwijderZonodigFboUitFilterMatchAdmin(false, MemDbpManager);

		DhDbKlasseRec Klasse = this.GeefKlasseRec();
		// The class's ItemContainer reference is cleared only when it points at this record.
		if(Klasse.ItemContainer == this)
		{
			Klasse.ItemContainer = null;
		}

		if(this.QHoortBijBoomouder != null)
		{
			this.QHoortBijBoomouder.VerwijderUitQ();
		}
		if(this.QHoortBijDefinitieBouwobject != null)
		{
			this.QHoortBijDefinitieBouwobject.VerwijderUitQ();
		}
		if(this.QHoortBijKnijpObject != null)
		{
			DhDbAlgObjectRec OuderRec = (DhDbAlgObjectRec) this.QHoortBijKnijpObject.QHead.Data;
			this.QHoortBijKnijpObject.VerwijderUitQ();
			if(OuderRec.QOmvatKnijpFilters.IsQHeadLeeg())
			{
				OuderRec.QOmvatKnijpFilters = null;
			}
		}

		// The pair, its class and its type each keep their own object count, and all three are
		// lowered before the record leaves the pair queue.
		DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = (DhDbKlasseEnAoTypeRec) this.QHoortBijKlasseEnAoType.QHead.Data;
		KlasseEnAoTypeRec.AantalAlgObjecten--;
		KlasseEnAoTypeRec.KlasRec.AantalAlgObjecten--;
		KlasseEnAoTypeRec.AoTypeRec.AantalAlgObjecten--;
		this.QHoortBijKlasseEnAoType.VerwijderUitQ();

		MemDbpManager.NlsfbAdmin.VerwijderAlgObjectUitNlsfbAdmin(this);
	}

	/// <summary>
	/// Frees this object's FboList slot and returns its index to the shared index list. A BO-type
	/// object with a number is left alone unless MoetVoldoen asks for an assertion. Afterwards the
	/// number is undefined and FilterMatchTeEvalueren is true again, which matches what the add
	/// methods assert.
	/// </summary>
	private void VerwijderZonodigFboUitFilterMatchAdmin(bool MoetVoldoen, DhDbMemDbpManager MemDbpManager)
	{
		if(this.FilterMatchVolgNr != DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO)
		{
			DorviNo.DhDbLog.LogAssert(MemDbpManager.FilterMatchInfoInBotsZijnGeinitialiseerd, "MDBAOBJRC_VRWZFBOUFMA_NOTZOEK");
			DhDbKlasseRec BotmeffenRec = this.GeefKlasseRec();
			DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_VRWZFBOUFMA_KLSNOTBO");
			if(this.GeefAlgObjectTypeRec().IsFboAlgobjectTypeVoorFilterMatch)
			{
				DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBotFilterMatchInfo.FboList.ElementRow[this.FilterMatchVolgNr] == this, "MDBAOBJRC_VRWZFBOUFMA_FMNOTTHS");
				BotmeffenRec.KlasseBotFilterMatchInfo.FboList.ElementRow[this.FilterMatchVolgNr] = null;
				// An index that is already queued for evaluation is moved to the free part of the
				// same list; otherwise it is added as a free index.
				if(!BotmeffenRec.KlasseBotFilterMatchInfo.IsEersteEvaluatie && this.FilterMatchTeEvalueren)
				{
					BotmeffenRec.KlasseBotFilterMatchInfo.FboListHerbruikbareEnTeEvaluerenIndexen.SwapSubSet1OpNAbRelatieWaarde(
									this.FilterMatchVolgNr, false, true);
				}
				else
				{
					BotmeffenRec.KlasseBotFilterMatchInfo.FboListHerbruikbareEnTeEvaluerenIndexen.Add1OpNAbRelatie(this.FilterMatchVolgNr,
									true/*UpdateArrayLengte*/, MemDbpManager.MemDbpGlobals.FboListHerbruikbareEnTeEvaluerenIndexenResizeInfo);
				}
				this.FilterMatchVolgNr = DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO;
				this.FilterMatchTeEvalueren = true;
			}
			else if (MoetVoldoen)
			{
				DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VRWZFBOUFMA_NOTFBO");
			}
		}
		else if (MoetVoldoen)
		{
			DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VRWZFBOUFMA_NOTVNR");
		}
	}

	/// <summary>
	/// Frees a BoList slot. It acts only when the object is complete, since only complete objects
	/// are placed. With MoetVoldoen, an incomplete object, a wrong type or a missing number is
	/// reported through an assertion.
	/// </summary>
	internal void VerwijderZonodigBoUitFilterMatchAdmin(bool MoetVoldoen, DhDbMemDbpManager MemDbpManager)
	{
		if(this.FilterMatchVolgNr != DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO)
		{
			DorviNo.DhDbLog.LogAssert(MemDbpManager.FilterMatchInfoInBotsZijnGeinitialiseerd, "MDBAOBJRC_VRWZBOUFMA_NOTZOEK");
			DhDbKlasseRec BotmeffenRec = this.GeefKlasseRec();
			DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_VRWZBOUFMA_KLSNOTBO");
			if(BotmeffenRec.KlasseBasisRec.AantDeelobjectTypen == this.AantalDeelobjectItemRelaties)
			{
				if(this.GeefAlgObjectTypeRec().IsBoAlgobjectTypeVoorFilterMatch)
				{
					DorviNo.DhDbLog.LogAssert(BotmeffenRec.KlasseBotFilterMatchInfo.BoList.ElementRow[this.FilterMatchVolgNr] == this,
									"MDBAOBJRC_VRWZBOUFMA_FMNOTTHS");
					BotmeffenRec.KlasseBotFilterMatchInfo.BoList.ElementRow[this.FilterMatchVolgNr] = null;
					if(!BotmeffenRec.KlasseBotFilterMatchInfo.IsEersteEvaluatie && this.FilterMatchTeEvalueren)
					{
						BotmeffenRec.KlasseBotFilterMatchInfo.BoListHerbruikbareEnTeEvaluerenIndexen.SwapSubSet1OpNAbRelatieWaarde(
										this.FilterMatchVolgNr, false, true);
					}
					else
					{
						BotmeffenRec.KlasseBotFilterMatchInfo.BoListHerbruikbareEnTeEvaluerenIndexen.Add1OpNAbRelatie(this.FilterMatchVolgNr,
										true/*UpdateArrayLengte*/, MemDbpManager.MemDbpGlobals.BoListHerbruikbareEnTeEvaluerenIndexenResizeInfo);
					}
					this.FilterMatchVolgNr = DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO;
					this.FilterMatchTeEvalueren = true;
				}
				else if (MoetVoldoen)
				{
					DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VRWZFBOUFMA_NOTBO");
				}
			}
			else if (MoetVoldoen)
			{
				DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VRWZBOUFMA_NOTCMPLT");
			}
		}
		else if (MoetVoldoen)
		{
			DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_VRWZBOUFMA_NOTVNR");
		}
	}

	internal void ZetZonodigAlsTeEvaluerenInFilterMatchAdmin(DhDbMemDbpManager MemDbpManager)
	{
		// An object is queued again only if it holds a place and is not already marked, so an
		// index is never added twice.
		if(!this.FilterMatchTeEvalueren && this.FilterMatchVolgNr != DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO)
		{
			this.FilterMatchTeEvalueren = true;

			DhDbAlgObjectTypeRec AoTypeRec = this.GeefAlgObjectTypeRec();
			// The class must be a building-object class. A BO type uses the BoList index list;
			// anything else must be FBO type and uses the FboList one.
			DhDbKlasseRec KlasseRec = this.GeefKlasseRec();
			DorviNo.DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_ZTEVIFMA_KLNOTBOT");
			if(AoTypeRec.IsBoAlgobjectTypeVoorFilterMatch)
			{
				KlasseRec.KlasseBotFilterMatchInfo.BoListHerbruikbareEnTeEvaluerenIndexen.Add1OpNAbRelatie(this.FilterMatchVolgNr, false/*UpdateArrayLengte*/,
								MemDbpManager.MemDbpGlobals.BoListHerbruikbareEnTeEvaluerenIndexenResizeInfo);
			}
			else
			{
				DorviNo.DhDbLog.LogAssert(AoTypeRec.IsFboAlgobjectTypeVoorFilterMatch, "MDBAOBJRC_ZTEVIFMA_NOTFBO");
				KlasseRec.KlasseBotFilterMatchInfo.FboListHerbruikbareEnTeEvaluerenIndexen.Add1OpNAbRelatie(this.FilterMatchVolgNr, false/*UpdateArrayLengte*/,
							MemDbpManager.MemDbpGlobals.FboListHerbruikbareEnTeEvaluerenIndexenResizeInfo);
			}
		}
	}

	/// <summary>
	/// Applies changes from an application object. Mode Alles does all parts; the Boomouder,
	/// Definitie and KnijpObject modes each update only their own link. Each link is redone only
	/// when its id, or for the definition also the internal flag, has changed.
	/// </summary>
	internal void Wijzig(DhDbAlgObject AlgObj, DhDbWijzigModusAlgObject WijzigModus, DhDbAlgObjectSet AlgObjectSet)
	{
		if(WijzigModus == DhDbWijzigModusAlgObject.Alles)
		{
			// The sequence number is set only once, from 0 to a value, and the object is then
			// added to the indexes.
			if(this.VolgNr == 0 && AlgObj.VolgNr != 0)
			{
				this.VolgNr = AlgObj.VolgNr;
				AlgObjectSet.VoegToeAanIndexen(this, false/*UitInstantieIdLijst*/, true/*InMdBijResetMarkEnGuidMetWaarden*/);
			}
			this.Naam = AlgObj.Naam;
			this.Synoniemen = AlgObj.Synoniemen;
			this.FlexData = AlgObj.mFlexData;
			this.FlexData = DhDbMemDbpManager.StringInterner.Intern(this.FlexData);
			this.Populariteit = AlgObj.Populariteit;
			this.DoelApplicaties = AlgObj.DoelApplicaties;

			// Unlike the constructors, this method does not reset the CYLEBEX fields when the
			// information is absent; they keep their old values.
			if(AlgObjectSet.MemDbpManager.CylebexInfoAanwezig)
			{
				this.CYLEBEX_datum = AlgObj.mCYLEBEX_datum;
				this.CYLEBEX_gebruiker = AlgObj.CYLEBEX_gebruiker;
				this.CYLEBEX_opmerking = AlgObj.CYLEBEX_opmerking;
			}

			// The order of steps matters: the filter-match removal still reads the old type
			// through the current class link, the counters belong to the old pair, and the new
			// pair is joined only after AlgObjectType has changed.
			if (this.AlgObjectType != AlgObj.AlgObjectType)
			{
				DhDbAlgObjectTypeRec OudAoTypeRec = this.GeefAlgObjectTypeRec();
				DhDbAlgObjectTypeRec NieuwAoTypeRec = AlgObjectSet.MemDbpManager.AlgObjectTypeSet.Verzameling[(int) AlgObj.AlgObjectType];

				// When both the old and the new type belong to the same filter-match list the
				// existing place is kept; otherwise the object is removed from the old list and
				// added to the new one after the type change.
				bool IsHetHeelaal = true;
				// Example: an object placed in BoList whose new type is also a BO type keeps its
				// slot, and IsHetHeelaal becomes false. If the new type is FBO, it is removed from
				// BoList now and added to FboList below. An object with no place keeps
				// IsHetHeelaal true and may be added for its new type.
				if(this.FilterMatchVolgNr != DhDbAlgObjectRec.FILTERMATCHVOLGNR_QUATANO)
				{
					if(OudAoTypeRec.IsBoAlgobjectTypeVoorFilterMatch)
					{
						if(NieuwAoTypeRec.IsBoAlgobjectTypeVoorFilterMatch)
						{
							IsHetHeelaal = false;
						}
						else
						{
							this.VerwijderZonodigBoUitFilterMatchAdmin(true, AlgObjectSet.MemDbpManager);
						}
					}
					else
					{
						DorviNo.DhDbLog.LogAssert(OudAoTypeRec.IsFboAlgobjectTypeVoorFilterMatch, "MDBAOBJRC_WIJZIG_FILMATNRERR");
						if(NieuwAoTypeRec.IsFboAlgobjectTypeVoorFilterMatch)
						{
							IsHetHeelaal = false;
						}
						else
						{
							this.VerwijderZonodigFboUitFilterMatchAdmin(true, AlgObjectSet.MemDbpManager);
						}
					}
				}

				// The counters of the old class and type pair are lowered before the object is
				// moved to the new pair.
				DhDbKlasseEnAoTypeRec OldKlasAndAotRec = (DhDbKlasseEnAoTypeRec) this.QHoortBijKlasseEnAoType.QHead.Data;
				OldKlasAndAotRec.AantalAlgObjecten--;
				OldKlasAndAotRec.KlasRec.AantalAlgObjecten--;
				OldKlasAndAotRec.AoTypeRec.AantalAlgObjecten--;

				this.QHoortBijKlasseEnAoType.VerwijderUitQ();

				this.AlgObjectType = AlgObj.AlgObjectType;

				this.QHoortBijKlasseEnAoType = AlgObjectSet.MemDbpManager.KlasseEnAoTypeSet.VoegToeAlgObjectRec(this);

				if(IsHetHeelaal)
				{
					if(NieuwAoTypeRec.IsBoAlgobjectTypeVoorFilterMatch)
					{
						this.VoegToeZonodigBoAanFilterMatchAdmin(true, AlgObjectSet.MemDbpManager);
					}
					else if(NieuwAoTypeRec.IsFboAlgobjectTypeVoorFilterMatch)
					{
						this.VoegToeZonodigFboAanFilterMatchAdmin(true, AlgObjectSet.MemDbpManager, NieuwAoTypeRec);
					}
				}
			}
		}

		if(WijzigModus == DhDbWijzigModusAlgObject.Alles || WijzigModus == DhDbWijzigModusAlgObject.Boomouder)
		{
			if(this.BoomouderAlgObjectId != AlgObj.BoomouderAlgObjectId)
			{
				if(this.QHoortBijBoomouder != null)
				{
					this.QHoortBijBoomouder.VerwijderUitQ();
					this.QHoortBijBoomouder = null;
				}
				this.BoomouderAlgObjectId = AlgObj.BoomouderAlgObjectId;
				if(this.BoomouderAlgObjectId != Guid.Empty)
				{
					DhDbAlgObjectRec NieuweOuder;
					AlgObjectSet.DHash.TryGetValue(this.BoomouderAlgObjectId, out NieuweOuder);
					DorviNo.DhDbLog.LogAssert(NieuweOuder != null, "MDBAOBJRC_WIJZIG_BMOUDRNOTEXST");
					this.QHoortBijBoomouder = NieuweOuder.QOmvatBoomkinderen.VoegAanQToe(this);
				}
			}
		}

		if(WijzigModus == DhDbWijzigModusAlgObject.Alles || WijzigModus == DhDbWijzigModusAlgObject.Definitie)
		{
			// Going by the assertions: when there is no definition link the old definition must
			// have been external or empty, and when there is a link it must have been internal.
			if(this.DefinitieBouwobjectId != AlgObj.DefinitieBouwobjectId || 
							this.DefinitieBouwobjectIsIntern != AlgObj.DefinitieBouwobjectIsIntern)
			{
				if(this.QHoortBijDefinitieBouwobject == null)
				{
					DorviNo.DhDbLog.LogAssert(!this.DefinitieBouwobjectIsIntern || this.DefinitieBouwobjectId == Guid.Empty,
									"MDBAOBJRC_WIJZIG_DEFSTTS1");
				}
				else
				{
					this.QHoortBijDefinitieBouwobject.VerwijderUitQ();
					this.QHoortBijDefinitieBouwobject = null;
					DorviNo.DhDbLog.LogAssert(this.DefinitieBouwobjectIsIntern, "MDBAOBJRC_WIJZIG_DEFSTTS2");
				}
				this.DefinitieBouwobjectId = AlgObj.DefinitieBouwobjectId;
				this.DefinitieBouwobjectIsIntern = AlgObj.DefinitieBouwobjectIsIntern;
				if(this.DefinitieBouwobjectIsIntern && this.DefinitieBouwobjectId != Guid.Empty)
				{
					DhDbAlgObjectRec NieuweOuder;
					AlgObjectSet.DHash.TryGetValue(this.DefinitieBouwobjectId, out NieuweOuder);
					DorviNo.DhDbLog.LogAssert(NieuweOuder != null, "MDBAOBJRC_WIJZIG_DEFNOTEXST");
					this.QHoortBijDefinitieBouwobject = NieuweOuder.QOmvatInstantieBouwobjecten.VoegAanQToe(this);
				}
			}
		}

		if(WijzigModus == DhDbWijzigModusAlgObject.Alles || WijzigModus == DhDbWijzigModusAlgObject.KnijpObject)
		{
			if(this.KnijpObjectId != AlgObj.KnijpObjectId)
			{
				if(this.QHoortBijKnijpObject != null)
				{
					DhDbAlgObjectRec OuderRec = (DhDbAlgObjectRec) this.QHoortBijKnijpObject.QHead.Data;
					this.QHoortBijKnijpObject.VerwijderUitQ();
					this.QHoortBijKnijpObject = null;
					// The pinch parent's filter queue exists only while it has members, so it is
					// dropped as soon as it becomes empty.
					if(OuderRec.QOmvatKnijpFilters.IsQHeadLeeg())
					{
						OuderRec.QOmvatKnijpFilters = null;
					}
				}
				this.KnijpObjectId = AlgObj.KnijpObjectId;
				if(this.KnijpObjectId != Guid.Empty)
				{
					DhDbAlgObjectRec NieuweOuder;
					AlgObjectSet.DHash.TryGetValue(this.KnijpObjectId, out NieuweOuder);
					DorviNo.DhDbLog.LogAssert(NieuweOuder != null, "MDBAOBJRC_WIJZIG_KNONOTEXST");
					if(NieuweOuder.QOmvatKnijpFilters == null)
					{
						NieuweOuder.QOmvatKnijpFilters = DhDbQueueItem.MaakQHead(NieuweOuder);
					}
					this.QHoortBijKnijpObject = NieuweOuder.QOmvatKnijpFilters.VoegAanQToe(this);
				}
			}
		}
	}

	/// <summary>
	/// These capability queries read flags from the type record through the class-and-type link, so
	/// they cannot be used on records read for the disc segment.
	/// </summary>
	internal bool KanDeelobjectItemRelatiesHebben()
	{
		return this.GeefAlgObjectTypeRec().KanDeelobjectItemRelatiesHebben;
	}
	internal bool KanDeelobjectRelatiesHebben()
	{
		return this.GeefAlgObjectTypeRec().KanDeelobjectRelatiesHebben;
	}
	/// <summary>
	/// Only the Opbouw and VrijeRelatie item types have an answer; any other type raises an
	/// assertion and returns false.
	/// </summary>
	internal bool KanOpbouwItemRelatiesHebben(DhDbItemType OirItemType)
	{
		DhDbAlgObjectTypeRec AoTypeRec = this.GeefAlgObjectTypeRec();
		switch(OirItemType)
		{
			case DhDbItemType.Opbouw:
			{
				return AoTypeRec.KanOpbouwItemRelatiesHebben_Opbouw;
			}
			case DhDbItemType.VrijeRelatie:
			{
				return AoTypeRec.KanOpbouwItemRelatiesHebben_VrijeRelatie;
			}
			default:
			{
				DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_KNOIRHBN_ITEMTP");
				return false;
			}
		}
	}
	internal bool KanOpbouwRelatiesHebben(DhDbItemType OrItemType)
	{
		DhDbAlgObjectTypeRec AoTypeRec = this.GeefAlgObjectTypeRec();
		switch(OrItemType)
		{
			case DhDbItemType.Opbouw:
			{
				return AoTypeRec.KanOpbouwRelatiesHebben_Opbouw;
			}
			case DhDbItemType.VrijeRelatie:
			{
				return AoTypeRec.KanOpbouwRelatiesHebben_VrijeRelatie;
			}
			default:
			{
				DorviNo.DhDbLog.LogAssert(false, "MDBAOBJRC_KNORHBN_ITEMTP");
				return false;
			}
		}
	}
	internal bool KanMax1OpbouwRelatieHebben()
	{
		return this.GeefAlgObjectTypeRec().KanMax1OpbouwRelatieHebben;
	}
	internal bool KanEbosHebben()
	{
		return this.GeefAlgObjectTypeRec().KanEbosHebben;
	}
	/// <summary>
	/// This uses the same test as KanEbosHebben.
	/// </summary>
	internal bool KanAlsBoOptredenBijHetZoeken()
	{
		return this.GeefAlgObjectTypeRec().KanEbosHebben;
	}
	/// <summary>
	/// Allows a type change only from one of the seven building-object-like types to another. For
	/// example, Bouwobject to FilterBouwobject passes the first test and then also needs the same
	/// class type record; a Deelobject gives false for any new type.
	/// </summary>
	internal bool MagAlgObjectTypeWijzigenIn(DhDbAlgObjectType NieuwAlgObjectType, DhDbMemDbpManager MemDbpManager)
	{
		bool OkVoorBoAchtige = false;
		switch(this.AlgObjectType)
		{
			case DhDbAlgObjectType.Bouwobject:
			case DhDbAlgObjectType.InstantieDefinitieBouwobject:
			case DhDbAlgObjectType.InstantiePlaatsingBouwobject:
			case DhDbAlgObjectType.FilterBouwobject:
			case DhDbAlgObjectType.KnijpFilterBouwobject:
			case DhDbAlgObjectType.InstantieFilterBouwobject:
			case DhDbAlgObjectType.SjabloonBouwobject:
			{
				switch(NieuwAlgObjectType)
				{
					case DhDbAlgObjectType.Bouwobject:
					case DhDbAlgObjectType.InstantieDefinitieBouwobject:
					case DhDbAlgObjectType.InstantiePlaatsingBouwobject:
					case DhDbAlgObjectType.FilterBouwobject:
					case DhDbAlgObjectType.KnijpFilterBouwobject:
					case DhDbAlgObjectType.InstantieFilterBouwobject:
					case DhDbAlgObjectType.SjabloonBouwobject:
					{
						OkVoorBoAchtige = true;
						break;
					}
					default:
					{
						break;
					}
				}
				break;
			}
		}
		bool OkVoorBotAchtige;
		if(OkVoorBoAchtige)
		{
			DhDbAlgObjectTypeRec OudAoTypeRec = MemDbpManager.AlgObjectTypeSet.Verzameling[(int) this.AlgObjectType];
			DhDbAlgObjectTypeRec NieuwAoTypeRec = MemDbpManager.AlgObjectTypeSet.Verzameling[(int) NieuwAlgObjectType];
			// A type change is allowed only among building-object-like types that share the same
			// class type.
			OkVoorBotAchtige = (OudAoTypeRec.KlasseTypeRec == NieuwAoTypeRec.KlasseTypeRec);
		}
		else
		{
			OkVoorBotAchtige = false;
		}
		return OkVoorBotAchtige;
	}

	/// <summary>
	/// Both getters need QHoortBijKlasseEnAoType; they go through the pair record at the head of
	/// that queue.
	/// </summary>
	internal DhDbKlasseRec GeefKlasseRec()
	{
		DorviNo.DhDbLog.LogAssert(this.QHoortBijKlasseEnAoType != null, "MDBAOBJRC_GFKLRC_NOKLAO");
		return ((DhDbKlasseEnAoTypeRec) this.QHoortBijKlasseEnAoType.QHead.Data).KlasRec;
	}
	internal DhDbAlgObjectTypeRec GeefAlgObjectTypeRec()
	{
		DorviNo.DhDbLog.LogAssert(this.QHoortBijKlasseEnAoType != null, "MDBAOBJRC_GFAOTPRC_NOKLAO");
		return ((DhDbKlasseEnAoTypeRec) this.QHoortBijKlasseEnAoType.QHead.Data).AoTypeRec;
	}
	/// <summary>
	/// For a part object the caller passes false and gets the building-object class that owns it;
	/// in every case the result must be a building-object class.
	/// </summary>
	internal DhDbKlasseRec GeefBot(bool IsEenBoAchtige)
	{
		DhDbKlasseRec KlasseRec;
		if(IsEenBoAchtige)
		{
			KlasseRec = this.GeefKlasseRec();
		}
		else
		{
			DhDbKlasseRec VanKlasseRec = this.GeefKlasseRec();
			DorviNo.DhDbLog.LogAssert(VanKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "MDBAOBJRC_GFBOT1_DOTERR");
			KlasseRec = VanKlasseRec.BouwobjectKlasse;
		}
		DorviNo.DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_GFBOT1_BOTERR");
		return KlasseRec;
	}
	/// <summary>
	/// Works out the same result without a hint: a part-object class is replaced by its
	/// building-object class, and any other class type must already be a building-object class.
	/// </summary>
	internal DhDbKlasseRec GeefBot()
	{
		DhDbKlasseRec KlasseRec = this.GeefKlasseRec();
		if(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
		{
			KlasseRec = KlasseRec.BouwobjectKlasse;
		}
		else
		{
			DorviNo.DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBAOBJRC_GFBOT2_BOTERR");
		}
		return KlasseRec;
	}

	/// <summary>
	/// Record layout: unless the action is Opsomming, a table byte and an action byte come first,
	/// followed by Id. A Verwijder record ends there. A Wijzig record then holds the marked fields
	/// only. VoegToe and Opsomming records hold the full fields (memory segment only), then for
	/// Opsomming a file position, then the property count and properties, and for the memory
	/// segment the part-object and building relations.
	/// </summary>
	internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, bool BronHeeftAlleEigs, bool VoorMemDbSegment, DhDbAlgObjectRec DefaultRec,
					DhDbMemDbpManager MemDbpManager)
	{
		if(Actie != DhDbBinFileActie.Opsomming)
		{
			BinW.Write((byte) DhDbMemDbpTabellen.AlgObject);
			BinW.Write((byte) Actie);
			if(VoorMemDbSegment && Actie != DhDbBinFileActie.Wijzig)
			{
				string AoAsStr = this.MaakAlgObjStrMetType();

				string MsgSp1 = ": AO " + this.Populariteit.ToString() + AoAsStr;
				if(Actie == DhDbBinFileActie.VoegToe)
				{
					DorviNo.DhDbLog.LogTrace("MDBAOBJRC_BINW_TOEVOEG", DhDbLogSeverity.Trace, "Toegevoegd" + MsgSp1);
				}
				else if(Actie == DhDbBinFileActie.Verwijder)
				{
					DorviNo.DhDbLog.LogTrace("MDBAOBJRC_BINW_VERWIJD", DhDbLogSeverity.Trace, "Verwijderd" + MsgSp1);
				}
			}
		}
		DorviNo.DhDbFiler.BinFileWriteGuidFlat(BinW, this.Id);

		// A change record stops after the fields; property and relation changes are written
		// separately by BinWriteVerschillen.
		if(Actie == DhDbBinFileActie.Wijzig)
		{
			DorviNo.DhDbLog.LogAssert(VoorMemDbSegment, "MDBAOBJRC_BINW_EIGMOD");
			// In a change record each field is written with the base value as reference, so the
			// reader can leave unchanged fields as they are.
			DorviNo.DhDbFiler.BinFileWrite7BitsCodeUintMarked(BinW, this.VolgNr, DefaultRec.VolgNr);
			DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.KlasseId, DefaultRec.KlasseId);
			DorviNo.DhDbFiler.BinFileWriteStringMarked(BinW, this.Naam, DefaultRec.Naam, true);
			DorviNo.DhDbFiler.BinFileWriteStringMarked(BinW, this.Synoniemen, DefaultRec.Synoniemen, true);
			BinW.Write((byte) this.AlgObjectType);
			BinW.Write(this.Populariteit);
			BinW.Write((byte) this.DoelApplicaties);
			BinWriteVlaggen(BinW);
			DorviNo.DhDbFiler.BinFileWriteStringMarked(BinW, this.FlexData, DefaultRec.FlexData, true);
			DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.BoomouderAlgObjectId, DefaultRec.BoomouderAlgObjectId);
			DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.DefinitieBouwobjectId, DefaultRec.DefinitieBouwobjectId);
			DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.KnijpObjectId, DefaultRec.KnijpObjectId);
		}
		else if(Actie != DhDbBinFileActie.Verwijder)
		{
			if(VoorMemDbSegment)
			{
				DorviNo.DhDbFiler.BinFileWrite7BitsCodeUint(BinW, this.VolgNr);
				DorviNo.DhDbFiler.BinFileWriteGuidFlat(BinW, this.KlasseId);
				DorviNo.DhDbFiler.BinFileWriteStringMarked(BinW, this.Naam, false/*WaardeMagLeegZijn*/);
				DorviNo.DhDbFiler.BinFileWriteStringMarked(BinW, this.Synoniemen, false/*WaardeMagLeegZijn*/);
				BinW.Write((byte) this.AlgObjectType);
				BinW.Write(this.Populariteit);
				BinW.Write((byte) this.DoelApplicaties);
				BinWriteVlaggen(BinW);
				DorviNo.DhDbFiler.BinFileWriteStringMarked(BinW, this.FlexData, false/*WaardeMagLeegZijn*/);
				DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.BoomouderAlgObjectId);
				DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.DefinitieBouwobjectId);
				DorviNo.DhDbFiler.BinFileWriteGuidMarked(BinW, this.KnijpObjectId);
			}

			// When the source holds all properties, they are divided between the memory segment
			// and the disc segment by BepaalEigVoorMemDbTbvBinWrite, and only those of the segment
			// being written are counted. Otherwise every queued property is counted.
			uint AantEigs;
			if(BronHeeftAlleEigs)
			{
				AantEigs = 0;
				for(DhDbQueueItem QI = this.QOmvatEigenschappen.Next; QI != QI.QHead; QI = QI.Next)
				{
					DhDbEigenschapRec EigRec = (DhDbEigenschapRec) QI.Data;
					// Passing false keeps the counting pass from clearing plus-filter flags. The
					// writing pass further down clears them only when writing the memory segment,
					// and it reads each flag before clearing it, so that call still sorts the
					// property correctly; a later call for the same property would see the flag
					// gone.
					bool RecInEersteSegAfschikken = this.BepaalEigVoorMemDbTbvBinWrite(EigRec, false);

					// Only properties that belong to the segment being written are counted, so the
					// count matches the loop that writes them below.
					if(VoorMemDbSegment == RecInEersteSegAfschikken)
					{
						AantEigs++;
					}
				}
			}
			else
			{
				AantEigs = DhDbQueueItem.TelAantalQItemsInQueue(this.QOmvatEigenschappen);
			}

			if(Actie == DhDbBinFileActie.Opsomming)
			{
				uint OnzoekbareEigFilePos = 0;
				if(VoorMemDbSegment)
				{
					if(BronHeeftAlleEigs)
					{
						OnzoekbareEigFilePos = this.OnzoekbareEigFilePos;
					}
					else
					{
						// When the source does not hold all properties, positions written in the
						// earlier pass are replayed in the same order through a shared index, so
						// both passes must visit objects in the same order.
						OnzoekbareEigFilePos = DhDbAlgObjectSet.OnzoekbareEigFilePosities[DhDbAlgObjectSet.OnzoekbareEigFilePositiesIndex];
						DhDbAlgObjectSet.OnzoekbareEigFilePositiesIndex += 1;
					}
					DorviNo.DhDbLog.LogAssert(OnzoekbareEigFilePos != System.UInt32.MaxValue, "MDBAOBJRC_BINW_NOFILEPOS");
					BinW.Write(OnzoekbareEigFilePos);
				}
				else
				{
					// An object without properties stores the "does not exist" sentinel instead of
					// a file position.
					if(AantEigs == 0)
					{
						OnzoekbareEigFilePos = DhDbAlgObjectRec.ONZOEKBARE_EIG_FILEPOS_BESTAAN_NIET;
					}
					else
					{
						// The stored position is relative to the property hash section;
						// subtracting 16 is part of that offset calculation, and the result must
						// stay below the two reserved sentinel values.
						Int64 OnzoekbareEigFilePosSigned = BinW.BaseStream.Position - MemDbpManager.EigenschapSet.OnzoekbareEigenschapHashFilePosOffset
										- 16;
						DorviNo.DhDbLog.LogAssert(OnzoekbareEigFilePosSigned <= DhDbAlgObjectRec.ONZOEKBARE_EIG_FILEPOS_MAX_VALUE,
										"MDBAOBJRC_BINW_OFLOWFILPOS");
						OnzoekbareEigFilePos = (UInt32) OnzoekbareEigFilePosSigned;
					}

					if(BronHeeftAlleEigs)
					{
						this.OnzoekbareEigFilePos = OnzoekbareEigFilePos;
					}
					else
					{
						// The disc pass appends to this static list, and the memory pass reads it
						// back through OnzoekbareEigFilePositiesIndex, so the list and the index
						// form state shared between both passes.
						DhDbAlgObjectSet.OnzoekbareEigFilePosities.Add(OnzoekbareEigFilePos);
					}
				}
			}

			DorviNo.DhDbFiler.BinFileWriteAantal(BinW, AantEigs);

			// Example: with properties P1 (memory), P2 (disc) and P3 (memory), writing the memory
			// segment gives AantEigs 2; the loop writes P1, steps over P2 and writes P3.
			DhDbQueueItem EigQi = this.QOmvatEigenschappen;
			int EigIndex = 0;
			// The loop advances through the queue until AantEigs matching properties have been
			// written; properties of the other segment are skipped without counting.
			while(EigIndex<AantEigs)
			{
				EigQi = EigQi.Next;
				DhDbEigenschapRec EigRec = (DhDbEigenschapRec) EigQi.Data;

				bool RecHoortBijdeAfschikBron;
				if(BronHeeftAlleEigs)
				{
					bool EigInIeersteSegAfscgichten = VoorMemDbSegment;
					bool EigWelkeMemdbfileHoortErbij = this.BepaalEigVoorMemDbTbvBinWrite(EigRec, EigInIeersteSegAfscgichten);
					RecHoortBijdeAfschikBron = (EigInIeersteSegAfscgichten == EigWelkeMemdbfileHoortErbij);
				}
				else
				{
					RecHoortBijdeAfschikBron = true;
				}

				if(RecHoortBijdeAfschikBron)
				{
					EigRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, null, VoorMemDbSegment, MemDbpManager);
					EigIndex++;
				}
			}

			if(VoorMemDbSegment)
			{
				MemDbpManager.OutputBinFileBoekhouding.NAlgObjectInMemDbSegment += 1;
				if(MemDbpManager.AlgObjectTypeSet.Verzameling[(int) this.AlgObjectType].KanDeelobjectItemRelatiesHebben)
				{
					// The count written is AantalDeelobjectItemRelaties, and the loop that follows
					// writes only non-null slots, in slot order; the reader expects the two to
					// agree.
					UInt32 AantDoir = this.AantalDeelobjectItemRelaties;
					DorviNo.DhDbFiler.BinFileWriteAantal(BinW, AantDoir);
					for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
					{
						DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
						if(DoirRec != null)
						{
							DoirRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, MemDbpManager);
						}
					}
				}
				else
				{
					DorviNo.DhDbFiler.BinFileWriteAantal(BinW, 0);
				}

				// Building relations are written in queue order, and the count is taken from the
				// same queue immediately before.
				UInt32 AantOir = DhDbQueueItem.TelAantalQItemsInQueue(this.QOmvatOpbouwItemRelaties);
				DorviNo.DhDbFiler.BinFileWriteAantal(BinW, AantOir);
				DhDbQueueItem OirQi = this.QOmvatOpbouwItemRelaties;
				for(int OirIndex = 0; OirIndex<AantOir; OirIndex++)
				{
					OirQi = OirQi.Next;
					DhDbOpbouwItemRelatieRec OirRec = (DhDbOpbouwItemRelatieRec) OirQi.Data;
					OirRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, null, MemDbpManager);
				}
			}
			else
			{
				MemDbpManager.OutputBinFileBoekhouding.NAlgObjectInDiscDbSegment += 1;
				if(AantEigs != 0)
				{
					MemDbpManager.OutputBinFileBoekhouding.NAlgObjMetOnzoekbareEigs += 1;
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the property belongs to the first segment, the one that goes to the memory
	/// database. For types other than pinch filters any one condition suffices: the plus-filter
	/// flag, the searchable flag, bit 0x01 of the item flags, or an item-container object type.
	/// </summary>
	private bool BepaalEigVoorMemDbTbvBinWrite(DhDbEigenschapRec EigRec, bool WisEvtPlusFilterVlagInEig)
	{
		bool EigPlusFilterVlagIsGezet = ((EigRec.EigVlaggen & DhDbEigenschap.VLAGBIT_PLUSFILTER_EIG) != 0);
		if(WisEvtPlusFilterVlagInEig && EigPlusFilterVlagIsGezet)
		{
			EigRec.Onmarkeer(DhDbEigenschap.VLAGBIT_PLUSFILTER_EIG);
		}

		bool RecHoortBijeerstsegmentvansubzool;
		if(this.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
		{
			// For a pinch filter object, a property goes in the first segment only if it has both
			// the plus filter and plus flags and the object does not set the "does not filter on
			// properties" bit.
			RecHoortBijeerstsegmentvansubzool =
							(
								EigPlusFilterVlagIsGezet && ((this.Vlaggen & DhDbAlgObjectRec.VLAGBIT_KFBO_FILTERT_NIET_OP_EIGS) == 0) &&
								((EigRec.EigVlaggen & DhDbEigenschap.VLAGBIT_ZOEKBAAR) != 0)
							);
		}
		else
		{
			RecHoortBijeerstsegmentvansubzool = EigPlusFilterVlagIsGezet;
			if(!RecHoortBijeerstsegmentvansubzool)
			{
				RecHoortBijeerstsegmentvansubzool = (((EigRec.EigVlaggen & DhDbEigenschap.VLAGBIT_ZOEKBAAR) != 0));
			}
			if(!RecHoortBijeerstsegmentvansubzool)
			{
				// Bit 0x01 of the item's flags also places the property in the first segment.
				RecHoortBijeerstsegmentvansubzool = ((((DhDbItemRec) EigRec.QHoortBijItem.QHead.Data).ItemVlaggen
								& 0x01) != 0);
			}
			if(!RecHoortBijeerstsegmentvansubzool)
			{
				RecHoortBijeerstsegmentvansubzool = (this.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject ||
								this.AlgObjectType == DhDbAlgObjectType.ItemContainerBouwobject);
			}
		}

		return RecHoortBijeerstsegmentvansubzool;
	}

	/// <summary>
	/// Mirror of BinReadVlaggen. Example: a pinch filter with Vlaggen 0x02 and an external
	/// definition writes 0x03, while a normal object with an internal definition writes 0.
	/// </summary>
	private void BinWriteVlaggen(BinaryWriter BinW)
	{
		byte DbVlaggen = 0;
		// Only pinch filter objects keep their own flag bits in the file; other types write just
		// the external-definition bit.
		if(this.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
		{
			DbVlaggen = this.Vlaggen;
		}
		if(!DefinitieBouwobjectIsIntern)
		{
			DbVlaggen |= DhDbAlgObjectRec.VLAGBIT_DEFINITIE_BOUWOBJECT_IS_EXTERN;
		}
		BinW.Write(DbVlaggen);
	}

	/// <summary>
	/// DefaultRec is the older version of the same object. The field comparison covers exactly the
	/// fields a change record writes; Tid, TechId and the CYLEBEX fields are not compared. Property
	/// differences are written for both segments, relation differences only for the memory segment.
	/// </summary>
	internal void BinWriteVerschillen(BinaryWriter BinW, bool VoorMemDbSegment, DhDbAlgObjectRec DefaultRec,
					DhDbMemDbpManager MemDbpManager)
	{
		if(VoorMemDbSegment)
		{
			// The full record is written as a change only when at least one stored field differs
			// from the base record.
			if(this.FlexData != DefaultRec.FlexData ||
							this.AlgObjectType != DefaultRec.AlgObjectType ||
							this.Synoniemen != DefaultRec.Synoniemen ||
							this.Naam != DefaultRec.Naam ||
							this.Populariteit != DefaultRec.Populariteit ||
							this.DefinitieBouwobjectIsIntern != DefaultRec.DefinitieBouwobjectIsIntern ||
							this.Vlaggen != DefaultRec.Vlaggen ||
							this.BoomouderAlgObjectId != DefaultRec.BoomouderAlgObjectId ||
							this.DefinitieBouwobjectId != DefaultRec.DefinitieBouwobjectId ||
							this.KnijpObjectId != DefaultRec.KnijpObjectId ||
							this.DoelApplicaties != DefaultRec.DoelApplicaties ||
							this.KlasseId != DefaultRec.KlasseId ||
							this.VolgNr != DefaultRec.VolgNr
							)
			{
				this.BinWrite(BinW, DhDbBinFileActie.Wijzig, false, VoorMemDbSegment, DefaultRec, MemDbpManager);
			}
		}
		this.BinWriteVerschillenEigenschappen(BinW, DefaultRec, VoorMemDbSegment, MemDbpManager);

		if(VoorMemDbSegment)
		{
			if(MemDbpManager.AlgObjectTypeSet.Verzameling[(int) this.AlgObjectType].KanDeelobjectItemRelatiesHebben)
			{
				this.BinWriteVerschillenDeelobjectItemRelaties(BinW, DefaultRec, MemDbpManager);
			}
			this.BinWriteVerschillenOpbouwItemRelaties(BinW, DefaultRec, MemDbpManager);
		}
	}
	/// <summary>
	/// Merges the two property queues, old and new, both in item id order. Each pass refills
	/// whichever side is empty, compares the two current items, and writes a delete, an add or a
	/// field difference; the loop ends when both sides are exhausted. Example: old items A and C
	/// against new items B and C give: A &lt; B so A is deleted, C &gt; B so B is added, C = C so
	/// the differences are written.
	/// </summary>
	private void BinWriteVerschillenEigenschappen(BinaryWriter BinW, DhDbAlgObjectRec OldRec, bool VoorMemDbSegment, DhDbMemDbpManager MemDbpManager)
	{
		DhDbQueueItem OldQi = OldRec.QOmvatEigenschappen;
		DhDbQueueItem Qi = this.QOmvatEigenschappen;

		DhDbQueueItem OldPoppeniteNw = OldQi.Next;
		DhDbQueueItem Nw = Qi.Next;

		DhDbEigenschapRec OldRunHub = null;
		DhDbEigenschapRec NewRunHub = null;

		bool RoundFlaarsIndex = true;
		do
		{
			bool SchipVanNahKegemalsf = false;
			bool SchipVanOldKamallevlankte = false;

			if(OldRunHub == null && OldPoppeniteNw != OldQi)
			{
				OldRunHub = (DhDbEigenschapRec) OldPoppeniteNw.Data;
				OldPoppeniteNw = OldPoppeniteNw.Next;
			}
			if(NewRunHub == null && Nw != Qi)
			{
				NewRunHub = (DhDbEigenschapRec) Nw.Data;
				Nw = Nw.Next;
			}

			if(OldRunHub != null && NewRunHub != null)
			{
				Guid OldRunHubAoId;
				Guid OldRunHubItemId;
				// Full property records carry their ids directly; other property records reach
				// them through the heads of their object and item queues.
				if(OldRunHub is DhDbEigenschapFullRec)
				{
					OldRunHubAoId = ((DhDbEigenschapFullRec) OldRunHub).AlgObjectId;
					OldRunHubItemId = ((DhDbEigenschapFullRec) OldRunHub).EigenschapItemId;
				}
				else
				{
					OldRunHubAoId = ((DhDbAlgObjectRec) OldRunHub.QHoortBijAlgObject.QHead.Data).Id;
					OldRunHubItemId = ((DhDbItemRec) OldRunHub.QHoortBijItem.QHead.Data).Id;
				}

				Guid NewRunHubAoId;
				Guid NewRunHubItemId;
				if(NewRunHub is DhDbEigenschapFullRec)
				{
					NewRunHubAoId = ((DhDbEigenschapFullRec) NewRunHub).AlgObjectId;
					NewRunHubItemId = ((DhDbEigenschapFullRec) NewRunHub).EigenschapItemId;
				}
				else
				{
					NewRunHubAoId = ((DhDbAlgObjectRec) NewRunHub.QHoortBijAlgObject.QHead.Data).Id;
					NewRunHubItemId = ((DhDbItemRec) NewRunHub.QHoortBijItem.QHead.Data).Id;
				}

				DorviNo.DhDbLog.LogAssert(OldRunHubAoId == NewRunHubAoId, "MDBAOBJRC_BWVEIG_AOIDERR");
				// Both queues must be sorted by item id: a smaller old id means an old property
				// that is gone (delete), and a larger one means a new property (add).
				int RunHubAoIdsCompareResult = OldRunHubItemId.CompareTo(NewRunHubItemId);
				if(RunHubAoIdsCompareResult<0)
				{
					SchipVanNahKegemalsf = true;
				}
				else if(RunHubAoIdsCompareResult>0)
				{
					SchipVanOldKamallevlankte = true;
				}
				else
				{
					NewRunHub.BinWriteVerschillen(BinW, OldRunHub, VoorMemDbSegment, MemDbpManager);
					OldRunHub = null;
					NewRunHub = null;
				}
			}
			else if(OldRunHub != null)
			{
				SchipVanNahKegemalsf = true;
			}
			else if(NewRunHub != null)
			{
				SchipVanOldKamallevlankte = true;
			}
			else
			{
				RoundFlaarsIndex = false;
			}

			if(SchipVanNahKegemalsf)
			{
				OldRunHub.BinWrite(BinW, DhDbBinFileActie.Verwijder, null, VoorMemDbSegment, MemDbpManager);
				OldRunHub = null;
			}
			else if(SchipVanOldKamallevlankte)
			{
				NewRunHub.BinWrite(BinW, DhDbBinFileActie.VoegToe, null, VoorMemDbSegment, MemDbpManager);
				NewRunHub = null;
			}
		} while(RoundFlaarsIndex);
	}
	/// <summary>
	/// Relations are compared slot by slot, so both rows must have the same length, which the
	/// assertions check. An empty new slot writes a delete, an empty old slot writes an add, and
	/// two filled slots write their differences.
	/// </summary>
	private void BinWriteVerschillenDeelobjectItemRelaties(BinaryWriter BinW, DhDbAlgObjectRec OldRec, DhDbMemDbpManager MemDbpManager)
	{
		DorviNo.DhDbLog.LogAssert(this.DeelobjectItemRelatieRow != null, "MDBAOBJRC_BWVDOIR_NODOIRRWN");
		DorviNo.DhDbLog.LogAssert(OldRec.DeelobjectItemRelatieRow != null, "MDBAOBJRC_BWVDOIR_NODOIRRWO");
		DorviNo.DhDbLog.LogAssert(this.DeelobjectItemRelatieRow.Length == OldRec.DeelobjectItemRelatieRow.Length, "MDBAOBJRC_BWVDOIR_DOIRRWLN");
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec NewRec = this.DeelobjectItemRelatieRow[DoirIndex];
			DhDbDeelobjectItemRelatieRec OldRec2 = OldRec.DeelobjectItemRelatieRow[DoirIndex];
			if(NewRec == null)
			{
				if(OldRec2 != null)
				{
					OldRec2.BinWrite(BinW, DhDbBinFileActie.Verwijder, MemDbpManager);
				}
			}
			else if(OldRec2 == null)
			{
				NewRec.BinWrite(BinW, DhDbBinFileActie.VoegToe, MemDbpManager);
			}
			else
			{
				NewRec.BinWriteVerschillen(BinW, OldRec2, MemDbpManager);
			}
		}
	}
	/// <summary>
	/// When only one side has a building-relation queue, an empty head is made for the other side
	/// so the merge below can run the same way. Afterwards any head that ends up empty, including
	/// one that was empty before the call, is set back to null.
	/// </summary>
	private void BinWriteVerschillenOpbouwItemRelaties(BinaryWriter BinW, DhDbAlgObjectRec OldRec, DhDbMemDbpManager MemDbpManager)
	{
		DhDbQueueItem OldQi = OldRec.QOmvatOpbouwItemRelaties;
		DhDbQueueItem Qi = this.QOmvatOpbouwItemRelaties;
		if(OldQi == null && Qi == null)
		{
			return;
		}
		else if(OldQi == null)
		{
			OldQi = DhDbQueueItem.MaakQHead(OldRec);
			OldRec.QOmvatOpbouwItemRelaties = OldQi;
		}
		else if(Qi == null)
		{
			Qi = DhDbQueueItem.MaakQHead(this);
			this.QOmvatOpbouwItemRelaties = Qi;
		}

		DhDbQueueItem OldPoppeniteNw = OldQi.Next;
		DhDbQueueItem Nw = Qi.Next;

		DhDbOpbouwItemRelatieRec OldRunHub = null;
		DhDbOpbouwItemRelatieRec NewRunHub = null;

		bool RoundFlaarsIndex = true;
		do
		{
			bool SchipVanNahKegemalsf = false;
			bool SchipVanOldKamallevlankte = false;

			if(OldRunHub == null && OldPoppeniteNw != OldQi)
			{
				OldRunHub = (DhDbOpbouwItemRelatieRec) OldPoppeniteNw.Data;
				OldPoppeniteNw = OldPoppeniteNw.Next;
			}
			if(NewRunHub == null && Nw != Qi)
			{
				NewRunHub = (DhDbOpbouwItemRelatieRec) Nw.Data;
				Nw = Nw.Next;
			}

			if(OldRunHub != null && NewRunHub != null)
			{
				DorviNo.DhDbLog.LogAssert(OldRunHub.BovenObjectId == NewRunHub.BovenObjectId, "MDBAOBJRC_BWVOIR_ODOIDERR");
				// The same merge as for properties, ordered by building item id.
				int CompareResult = OldRunHub.OpbouwItemId.CompareTo(NewRunHub.OpbouwItemId);
				if(CompareResult<0)
				{
					SchipVanNahKegemalsf = true;
				}
				else if(CompareResult>0)
				{
					SchipVanOldKamallevlankte = true;
				}
				else
				{
					NewRunHub.BinWriteVerschillen(BinW, OldRunHub, MemDbpManager);
					OldRunHub = null;
					NewRunHub = null;
				}
			}
			else if(OldRunHub != null)
			{
				SchipVanNahKegemalsf = true;
			}
			else if(NewRunHub != null)
			{
				SchipVanOldKamallevlankte = true;
			}
			else
			{
				RoundFlaarsIndex = false;
			}

			if(SchipVanNahKegemalsf)
			{
				OldRunHub.BinWrite(BinW, DhDbBinFileActie.Verwijder, null, MemDbpManager);
				OldRunHub = null;
			}
			else if(SchipVanOldKamallevlankte)
			{
				NewRunHub.BinWrite(BinW, DhDbBinFileActie.VoegToe, null, MemDbpManager);
				NewRunHub = null;
			}
		} while(RoundFlaarsIndex);

		if(OldQi.IsQHeadLeeg())
		{
			OldRec.QOmvatOpbouwItemRelaties = null;
		}
		if(Qi.IsQHeadLeeg())
		{
			this.QOmvatOpbouwItemRelaties = null;
		}
	}

	/// <summary>
	/// Applies one object's part of a delta file. The change record is read only when the current
	/// header names the AlgObject table, and the fields must be read in the order of the Wijzig
	/// branch of BinWrite. Each marked read gets the current field by ref so that an unchanged
	/// value can stay. The property reader and, for the memory segment, the relation readers then
	/// take their records using DFileRecKop.
	/// </summary>
	internal void BinVerwerkVerschilFile(BinaryReader BinR, bool VoorMemDbSegment, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbMemDbpManager MemDbpManager)
	{
		if(DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObject)
		{
			DorviNo.DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig, "MDBAOBJRC_BVVF_ACTERR");
			DorviNo.DhDbLog.LogAssert(VoorMemDbSegment, "MDBAOBJRC_BVVF_EIGMOD");
			DorviNo.DhDbFiler.BinFileRead7BitsCodeUintMarked(BinR, ref this.VolgNr);
			DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR, ref this.KlasseId);
			DorviNo.DhDbFiler.BinFileReadStringMarked(BinR, ref this.Naam, true/*WaardeMagLeegZijn*/);
			DorviNo.DhDbFiler.BinFileReadStringMarked(BinR, ref this.Synoniemen, true/*WaardeMagLeegZijn*/);
			this.AlgObjectType = (DhDbAlgObjectType) BinR.ReadByte();
			this.Populariteit = BinR.ReadByte();
			this.DoelApplicaties = (DhDbAlgObject.eDhDbDoelApplicaties) BinR.ReadByte();
			BinReadVlaggen(BinR);
			DorviNo.DhDbFiler.BinFileReadStringMarked(BinR, ref this.FlexData, true/*WaardeMagLeegZijn*/);

			// Flex data is always read to keep the stream aligned, even when it is then thrown
			// away.
			if(!LEES_FLEXDATA_ALGOBJECTEN_IN)
			{
				this.FlexData = String.Empty;
			}

			DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR, ref this.BoomouderAlgObjectId);
			DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR, ref this.DefinitieBouwobjectId);
			DorviNo.DhDbFiler.BinFileReadGuidMarked(BinR, ref this.KnijpObjectId);
			// The next record header is read here because the property and relation readers below
			// expect it to be current.
			DFileRecKop.Read(BinR);
		}

		MemDbpManager.EigenschapSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this);

		if(VoorMemDbSegment)
		{
			MemDbpManager.DeelobjectItemRelatieSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this, MemDbpManager);

			MemDbpManager.OpbouwItemRelatieSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this);
		}
	}

	/// <summary>
	/// Example: a stored byte 0x03 gives DefinitieBouwobjectIsIntern false and Vlaggen 0x02, while
	/// 0x02 gives true and leaves Vlaggen as 0x02.
	/// </summary>
	private void BinReadVlaggen(BinaryReader BinR)
	{
		this.Vlaggen = BinR.ReadByte();
		if((this.Vlaggen & DhDbAlgObjectRec.VLAGBIT_DEFINITIE_BOUWOBJECT_IS_EXTERN) == 0)
		{
			this.DefinitieBouwobjectIsIntern = true;
		}
		else
		{
			this.DefinitieBouwobjectIsIntern = false;
			// The external bit is moved into DefinitieBouwobjectIsIntern and cleared from Vlaggen,
			// so Vlaggen in memory never holds it.
			this.Vlaggen &= DhDbAlgObjectRec.VLAGBIT_NOT_DEFINITIE_BOUWOBJECT_IS_EXTERN;
		}
	}

	/// <summary>
	/// Comparison delegates for sorting: a negative result puts the first object before the second,
	/// zero means equal.
	/// </summary>
	internal static int CompareAlgObjectsOpId(DhDbAlgObjectRec AlgObj1, DhDbAlgObjectRec AlgObj2)
	{
		int NrOrd = AlgObj1.Id.CompareTo(AlgObj2.Id);
		return NrOrd;
	}

	/// <summary>
	/// Orders by class abbreviation and then by name, using string.CompareTo, which compares with
	/// the current culture. Both objects need their class link.
	/// </summary>
	internal static int CompareAlgObjectsOpDotAfkoEnNaam(DhDbAlgObjectRec AlgObj1, DhDbAlgObjectRec AlgObj2)
	{
		DhDbKlasseRec AlgObj1KlasRec = AlgObj1.GeefKlasseRec();
		DhDbKlasseRec AlgObj2KlasRec = AlgObj2.GeefKlasseRec();
		int NrOrd = AlgObj1KlasRec.KlasseBasisRec.NaamAfkorting.CompareTo(AlgObj2KlasRec.KlasseBasisRec.NaamAfkorting);
		if(NrOrd == 0)
		{
			NrOrd = AlgObj1.Naam.CompareTo(AlgObj2.Naam);
		}
		return NrOrd;
	}
	/// <summary>
	/// The enum value of the type decides first; abbreviation and name only break ties.
	/// </summary>
	internal static int CompareAlgObjectsOpAoTypeEnDotAfkoEnNaam(DhDbAlgObjectRec AlgObj1, DhDbAlgObjectRec AlgObj2)
	{
		int NrOrd = AlgObj1.AlgObjectType.CompareTo(AlgObj2.AlgObjectType);
		if(NrOrd == 0)
		{
			DhDbKlasseRec AlgObj1KlasRec = AlgObj1.GeefKlasseRec();
			DhDbKlasseRec AlgObj2KlasRec = AlgObj2.GeefKlasseRec();
			NrOrd = AlgObj1KlasRec.KlasseBasisRec.NaamAfkorting.CompareTo(AlgObj2KlasRec.KlasseBasisRec.NaamAfkorting);
			if(NrOrd == 0)
			{
				NrOrd = AlgObj1.Naam.CompareTo(AlgObj2.Naam);
			}
		}
		return NrOrd;
	}

	internal static int CompareAlgObjectsOpNaam(DhDbAlgObjectRec AlgObj1, DhDbAlgObjectRec AlgObj2)
	{
		int NrOrd = AlgObj1.Naam.CompareTo(AlgObj2.Naam);
		return NrOrd;
	}

	/// <summary>
	/// Casts the type value to another enum whose member names serve as the text. A value with no
	/// matching member comes out as its number, as Enum.ToString does.
	/// </summary>
	internal string MaakAlgObjTypeStr()
	{
		string Str = ((DhDbAlgObjectTypeLangStr) this.AlgObjectType).ToString();
		return Str;
	}

	internal string MaakAlgObjStr()
	{
		string Str = MaakAlgObjStr(false, false, false);
		return Str;
	}

	internal string MaakAlgObjStrMetType()
	{
		string Str = MaakAlgObjStr(true, false, false);
		return Str;
	}

	/// <summary>
	/// With a class link it uses the class abbreviation; without one it looks the class up in the
	/// dictionary and throws if that fails. For an incomplete object, or one that cannot have
	/// combinations, the result is type text, then "[name abbreviation]", then the popularity if
	/// asked, then "&lt;synonyms&gt;" if asked, then "{id}". The semicolon replacement runs before
	/// the type text and id are added.
	/// </summary>
	internal string MaakAlgObjStr(bool AoTypeLang, bool MetSynoniemen, bool MetPopulariteit)
	{
		bool GeenKlasseEnAoType = (this.QHoortBijKlasseEnAoType == null);
		string KlasNaamAfko;
		if(GeenKlasseEnAoType)
		{
			DorviNo.DhDbObjectType FilterObjPro = DorviNo.AldeRenDictionary.ObjectType(this.KlasseId);
			if(FilterObjPro == null)
			{
				throw new DhDbException("MDBAOBJRC_MKAOSTR_NOKLAS", DhDbLogSeverity.Error,
								"Klasse met id {" + this.KlasseId.ToString() + "} bestaat niet in dictionary", null);
			}
			KlasNaamAfko = FilterObjPro.Afkorting;
		}
		else
		{
			KlasNaamAfko = this.GeefKlasseRec().KlasseBasisRec.NaamAfkorting;
		}

		string MquerySomenStrMetAoTypeCode;

		// The building-object label is used only for complete objects; all others get a bracketed
		// name with class abbreviation, type and id.
		if(!GeenKlasseEnAoType && this.KanEbosHebben() && this.AantalDeelobjectItemRelaties == this.DeelobjectItemRelatieRow.Length)
		{
			MquerySomenStrMetAoTypeCode = this.MaakBoLabel();

			if(MetPopulariteit)
			{
				MquerySomenStrMetAoTypeCode += this.Populariteit.ToString();
			}
		}
		else
		{
			MquerySomenStrMetAoTypeCode = "[" + this.Naam + " " + KlasNaamAfko + "]";

			if(MetPopulariteit)
			{
				MquerySomenStrMetAoTypeCode += this.Populariteit.ToString();
			}

			if(MetSynoniemen)
			{
				MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode + "<" + this.Synoniemen + ">";
			}

			string AoTypeStrPart;
			if(AoTypeLang)
			{
				DhDbAlgObjectTypeLangStr LangStr = (DhDbAlgObjectTypeLangStr) this.AlgObjectType;
				AoTypeStrPart = LangStr.ToString();
			}
			else
			{
				DhDbAlgObjectTypeKortStr ShortStr = (DhDbAlgObjectTypeKortStr) this.AlgObjectType;
				AoTypeStrPart = ShortStr.ToString();
			}

			// Semicolons are replaced by commas, so the text never holds a semicolon.
			MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode.Replace(';', ',');
			MquerySomenStrMetAoTypeCode = AoTypeStrPart + MquerySomenStrMetAoTypeCode + "{" + this.Id.ToString() + "}";
		}

		return MquerySomenStrMetAoTypeCode;
	}

	/// <summary>
	/// Example: short type text T, name N and synonyms S give "[T N &lt;S&gt;]". A part object with
	/// popularity 98 or 99 gets curly brackets, and a missing name adds "{id}" right after the
	/// type. Only null synonyms are left out; an empty string still adds " &lt;&gt;".
	/// </summary>
	internal string MaakAlgObjStrNaamEnSynoniemen()
	{
		char OpenDotsBrakme, CloseDotsBrakme;
		// Part objects with popularity above 97 get curly brackets instead of square ones.
		if(this.AlgObjectType == DhDbAlgObjectType.Deelobject && this.Populariteit > 97)
		{
			OpenDotsBrakme = '{';
			CloseDotsBrakme = '}';
		}
		else
		{
			OpenDotsBrakme = '[';
			CloseDotsBrakme = ']';
		}

		string AoTypeCode;
		DhDbAlgObjectTypeKortStr ShortStr = (DhDbAlgObjectTypeKortStr) this.AlgObjectType;
		AoTypeCode = ShortStr.ToString();

		string MquerySomenStrMetAoTypeCode = OpenDotsBrakme + AoTypeCode + " " + this.Naam;
		if(string.IsNullOrEmpty(this.Naam) || (this.Naam == " "))
		{
			MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode + "{" + this.Id.ToString() + "}";
		}

		if(this.Synoniemen != null)
		{
			MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode + " <" + this.Synoniemen + ">";
		}
		MquerySomenStrMetAoTypeCode += CloseDotsBrakme;

		MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode.Replace(';', ',');

		return MquerySomenStrMetAoTypeCode;
	}

	/// <summary>
	/// Example: with Mark 0x80 and Mask 0x180, an object that already has bit 0x100 is not added to
	/// the list but still receives bit 0x80.
	/// </summary>
	internal void Markeer(uint Mark, uint Mask, List<DhDbAlgObjectRec> AoLijst)
	{
		// This adds the object to the list when none of the Mask bits are set, but always sets the
		// Mark bits.
		if((this.Mark & Mask) == 0)
		{
			AoLijst.Add(this);
		}
		this.Mark = this.Mark | Mark;
	}

	/// <summary>
	/// The object is added and marked in one step only when none of the Mark bits are set, so a
	/// list collects each object at most once per mark.
	/// </summary>
	internal void Markeer(uint Mark, List<DhDbAlgObjectRec> AoLijst)
	{
		if((this.Mark & Mark) == 0)
		{
			AoLijst.Add(this);
			this.Mark = this.Mark | Mark;
		}
	}

	/// <summary>
	/// Same as the overload above, but also returns whether the object was newly added.
	/// </summary>
	internal bool MarkeerAlsNodig(uint Mark, List<DhDbAlgObjectRec> AoLijst)
	{
		bool LetUitEenInterleg = ((this.Mark & Mark) == 0);
		if(LetUitEenInterleg)
		{
			AoLijst.Add(this);
			this.Mark = this.Mark | Mark;
		}
		return LetUitEenInterleg;
	}

	internal void Markeer(uint Mark)
	{
		this.Mark = this.Mark | Mark;
	}

	/// <summary>
	/// Counter mode: the whole value is overwritten, which wipes any bit marks.
	/// </summary>
	internal void MarkeerAlsGetal(uint MarkGetal)
	{
		this.Mark = MarkGetal;
	}

	internal void MarkeerAlsGetalIncrement()
	{
		this.Mark = this.Mark + 1;
	}

	internal void MarkeerAlsGetalDecrement()
	{
		this.Mark = this.Mark - 1;
	}
	internal static void MarkeerAlgObjecten(List<DhDbAlgObjectRec> AoLijst, uint Mark)
	{
		for(int AoRecIndex = 0; AoRecIndex<AoLijst.Count; AoRecIndex++)
		{
			AoLijst[AoRecIndex].Mark = AoLijst[AoRecIndex].Mark | Mark;
		}
	}

	internal void OnMarkeer(uint Mask)
	{
		this.Mark = this.Mark & ~Mask;
	}

	/// <summary>
	/// Returns true only when at least one Mask bit was set and has now been cleared.
	/// </summary>
	internal bool OnmarkeerAlsNodig(uint Mask)
	{
		bool HetHeeftMagNogVeel = ((this.Mark & Mask) != 0);
		if(HetHeeftMagNogVeel)
		{
			this.Mark = this.Mark & ~Mask;
		}
		return HetHeeftMagNogVeel;
	}

	internal void OnMarkeer()
	{
		this.Mark = 0;
	}

	internal void OnMarkeerAlsGetal()
	{
		this.Mark = 0;
	}

	/// <summary>
	/// Clears only the Mask bits on each listed object; with Purge the list is emptied afterwards,
	/// but the objects themselves stay as they are.
	/// </summary>
	internal static void OnMarkeerAlgObjecten(List<DhDbAlgObjectRec> AoLijst, uint Mask, bool Purge)
	{
		var NotMask = ~Mask;
		for(int AoRecIndex = 0; AoRecIndex<AoLijst.Count; AoRecIndex++)
		{
			AoLijst[AoRecIndex].Mark = AoLijst[AoRecIndex].Mark & NotMask;
		}
		if(Purge)
		{
			AoLijst.Clear();
		}
	}

	internal static void OnMarkeerAlgObjecten(DhDbAlgObjectRec[] AoRow, uint Mask)
	{
		var NotMask = ~Mask;
        foreach(var AoRec in AoRow)
		{
			AoRec.Mark = AoRec.Mark & NotMask;
		}
	}

	internal static void OnMarkeerAlgObjecten(List<DhDbAlgObjectRec> AoLijst, bool Purge)
	{
		for(int AoRecIndex = 0; AoRecIndex<AoLijst.Count; AoRecIndex++)
		{
			AoLijst[AoRecIndex].Mark = 0;
		}
		if(Purge)
		{
			AoLijst.Clear();
		}
	}

	/// <summary>
	/// Both bounds are inclusive, so LoIndex 2 and HiIndex 4 reset three objects.
	/// </summary>
	internal static void OnMarkeerAlgObjecten(List<DhDbAlgObjectRec> AoLijst, int LoIndex, int HiIndex)
	{
		for(int AoRecIndex = LoIndex; AoRecIndex<=HiIndex; AoRecIndex++)
		{
			AoLijst[AoRecIndex].Mark = 0;
		}
	}

	/// <summary>
	/// True only when the object is complete and every slot has exactly one member, that is when
	/// GeefAantalEbo would return 1. With the type check requested, an object whose type cannot
	/// have combinations raises a severe exception instead.
	/// </summary>
	internal bool BouwobjectHeeftExact1Ebo(bool CheckAlgObjectType)
	{
		if(CheckAlgObjectType)
		{
			if(!this.KanEbosHebben())
			{
				string AlgObjAlsStr = this.MaakAlgObjStrMetType();
				//
				throw new DhDbException("MDBAOBJRC_BOHE1EBO_NOTBO", DhDbLogSeverity.Severe,
								"AlgObject " + AlgObjAlsStr + " is geen bouwobject of sjabloon of instantie: " + this.AlgObjectType.ToString(), null);
			}
		}
		if(this.DeelobjectItemRelatieRow == null)
		{
			return false;
		}
		if(this.AantalDeelobjectItemRelaties != this.DeelobjectItemRelatieRow.Length)
		{
			return false;
		}
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			DorviNo.DhDbLog.LogAssert(DoirRec != null, "MDBAOBJRC_BOHE1EBO_NODOIR");
			if(!(DoirRec.QDeelobjectRelatieMemberSet.Count == 1))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Fills KladBlok.PermutatieRow with the slot indexes sorted by member count. Example with
	/// AantDots 3 and counts 1, 3 and 2: slot 0 goes to the front (entry 0); slot 1 goes to the
	/// back (entry 2); slot 2 is compared with slot 1's count 3, is not larger, and goes to entry
	/// 1. The result is 0, 2, 1, giving counts 1, 2, 3. Returning early marks the object incomplete
	/// and leaves KladBlok partly written.
	/// </summary>
	internal void SorteerDoirsBinnenBoNaarVullingOplopend(DhDbKladblokVoorSorterenDoirsBinnenBo KladBlok, int AantDots, bool MultiNDoirAchteraan,
					out int AantMultiNDoir, out bool IsIncompleteBo)
	{
		AantMultiNDoir = 0;

		// Unsigned arithmetic: when every slot has several members the back pointer drops below 0
		// and wraps to uint.MaxValue, and the final check's + 1 wraps back to 0 to equal the front
		// pointer of 0.
		uint EerstVolgendePivotPlek = (uint) (AantDots-1);
		IsIncompleteBo = false;
		uint EerstOpgeslagenPermuatPlek = 0;
		uint BspVulIngVslPivot_IndexIsPermutatieIndex = EerstVolgendePivotPlek;

		if(this.AantalDeelobjectItemRelaties != this.DeelobjectItemRelatieRow.Length)
		{
			IsIncompleteBo = true;
			return;
		}

		uint DapkIndex = 0;
		uint AantDapk = (uint) AantDots;
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			DorviNo.DhDbLog.LogAssert(DoirRec != null, "MDBAOBJRC_SDBBNVO_NODOIR");
			uint AantDot = (uint) (DoirRec.QDeelobjectRelatieMemberSet.Count);
			if(AantDot == 0)
			{
				IsIncompleteBo = true;
				return;
			}
			if(AantDot == 1)
			{
				KladBlok.AantDoPerDoirRow[DapkIndex] = AantDot;
				KladBlok.PermutatieRow[EerstOpgeslagenPermuatPlek] = DapkIndex;
				EerstOpgeslagenPermuatPlek++;
			}
			else
			{
				if(MultiNDoirAchteraan && DoirRec.HoortBijItem.HoortBijKlasse.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Tekst)
				{
					AantMultiNDoir = AantMultiNDoir + 1;
					// Adding 1000000000 sorts text relations with several members after all others
					// while keeping their relative order by count.
					AantDot += 1000000000;
				}
				KladBlok.AantDoPerDoirRow[DapkIndex] = AantDot;
				uint BubbelInVslPivot = EerstVolgendePivotPlek;
				// Insertion from the back: relations with one member fill the permutation from the
				// front, and relations with several members fill it from the back in ascending
				// count, so both ends meet exactly when all relations are placed.
				while(BubbelInVslPivot<BspVulIngVslPivot_IndexIsPermutatieIndex && AantDot > KladBlok.AantDoPerDoirRow[KladBlok.PermutatieRow[BubbelInVslPivot+1]])
				{
					KladBlok.PermutatieRow[BubbelInVslPivot] = KladBlok.PermutatieRow[BubbelInVslPivot+1];
					BubbelInVslPivot++;
				}
				KladBlok.PermutatieRow[BubbelInVslPivot] = DapkIndex;
				EerstVolgendePivotPlek--;
			}
			DapkIndex++;
		}
		// Fewer filled slots than AantDots also counts as an incomplete object.
		if(DapkIndex < AantDapk)
		{
			IsIncompleteBo = true;
			return;
		}
		// The two fill pointers must meet; otherwise AantDots did not match the number of
		// relations.
		DorviNo.DhDbLog.LogAssert(EerstVolgendePivotPlek + 1 == EerstOpgeslagenPermuatPlek, "MDBAOBJRC_SDBBNVO_PTRERR");
	}

	/// <summary>
	/// Sorts slots like the method above after adjusting the counts. The base relation is capped at
	/// 2, while group-characteristic, header and other multi-member relations get at least + 1, so
	/// they reach 3 or more. A multi-member base relation therefore comes first among the
	/// multi-member ones. With GKDoirApart, other relations get + 1000000000 so they sort last.
	/// </summary>
	internal void SorteerDoirsBinnenBoNaarFunctieEnVullingOplopend(DhDbKladblokVoorSorterenDoirsBinnenBo KladBlok, int AantDots,
					DhDbKlasseRec BasisDotRec,
					bool GKDoirApart,
					out int BasisTelIndex,
					out int KritiekeTelIndex,
					out bool IsIncompleteBo)
	{
		BasisTelIndex = -1;
		KritiekeTelIndex = -1;
		IsIncompleteBo = false;

		if(this.AantalDeelobjectItemRelaties != this.DeelobjectItemRelatieRow.Length)
		{
			IsIncompleteBo = true;
			return;
		}

		uint EerstVolgendePivotPlek = (uint) (AantDots-1);
		uint EerstOpgeslagenPermuatPlek = 0;
		uint BspVulIngVslPivot_IndexIsPermutatieIndex = EerstVolgendePivotPlek;

		int BasisTelIndexTmp = -1;
		int KritiekeTelIndexTmp = -1;
		int GkKnipTelIndexTmp = -1;

		uint DapkIndex = 0;
		uint AantDapk = (uint) AantDots;
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			DorviNo.DhDbLog.LogAssert(DoirRec != null, "MDBAOBJRC_SDBBNFEVO_NODOIR");
			uint AantDot = (uint) (DoirRec.QDeelobjectRelatieMemberSet.Count);
			if(AantDot == 0)
			{
				IsIncompleteBo = true;
				return;
			}
			DhDbKlasseRec DoirBasisDotRec = DoirRec.HoortBijItem.HoortBijKlasse;
			if(DoirBasisDotRec == BasisDotRec)
			{
				// The base relation is capped at 2 so it counts as multiple without outranking
				// others by its real member count.
				if(AantDot > 2)
				{
					AantDot = 2;
				}
				KladBlok.DoirMarksRow[DapkIndex] = DhDbKladblokVoorSorterenDoirsBinnenBo.MARK_DOR_IS_BASISDOTREFERENTIE;
				BasisTelIndexTmp = (int) DapkIndex;
			}
			else if(DoirBasisDotRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerk)
			{
				if(AantDot > 1)
				{
					AantDot = AantDot + 1;
				}
				KladBlok.DoirMarksRow[DapkIndex] = DhDbKladblokVoorSorterenDoirsBinnenBo.MARK_DOR_IS_GKDOTREFERENTIE;
				GkKnipTelIndexTmp = (int) DapkIndex;
			}
			else if(DoirBasisDotRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Kopregel)
			{
				if(AantDot > 1)
				{
					AantDot = AantDot + 1;
				}
				KladBlok.DoirMarksRow[DapkIndex] = DhDbKladblokVoorSorterenDoirsBinnenBo.MARK_DOR_IS_KOPDOTREFERENTIE;
				KritiekeTelIndexTmp = (int) DapkIndex;
			}
			else if(AantDot > 1)
			{
				if(GKDoirApart)
				{
					AantDot = AantDot + 1000000000;
				}
				else
				{
					AantDot = AantDot + 1;
				}
				KladBlok.DoirMarksRow[DapkIndex] = DhDbKladblokVoorSorterenDoirsBinnenBo.MARK_DOR_IS_NORMAAL;
			}
			KladBlok.AantDoPerDoirRow[DapkIndex] = AantDot;

			if(AantDot == 1)
			{
				KladBlok.PermutatieRow[EerstOpgeslagenPermuatPlek] = DapkIndex;
				EerstOpgeslagenPermuatPlek++;
			}
			else
			{
				uint BubbelInVslPivot = EerstVolgendePivotPlek;
				while(BubbelInVslPivot<BspVulIngVslPivot_IndexIsPermutatieIndex && AantDot > KladBlok.AantDoPerDoirRow[KladBlok.PermutatieRow[BubbelInVslPivot+1]])
				{
					KladBlok.PermutatieRow[BubbelInVslPivot] = KladBlok.PermutatieRow[BubbelInVslPivot+1];
					BubbelInVslPivot++;

				}
				KladBlok.PermutatieRow[BubbelInVslPivot] = DapkIndex;
				EerstVolgendePivotPlek--;
			}
			DapkIndex++;
		}
		if(DapkIndex < AantDapk)
		{
			IsIncompleteBo = true;
			return;
		}
		DorviNo.DhDbLog.LogAssert(EerstVolgendePivotPlek + 1 == EerstOpgeslagenPermuatPlek, "MDBAOBJRC_SDBBNFEVO_PTRERR");

		// Example: permutation 0, 2, 1 gives the inverse 0, 2, 1 again: slot 0 at place 0, slot 2
		// at place 1, slot 1 at place 2.
		for(uint KladPlek = 0; KladPlek < AantDots; KladPlek++)
		{
			// The inverse permutation maps each relation index to its sorted place, so the base
			// and critical positions can be read in sorted order.
			KladBlok.AntiPermutatieRow[KladBlok.PermutatieRow[KladPlek]] = KladPlek;
		}

		// A relation of the base class must exist. Without GKDoirApart, KritiekeTelIndex stays -1.
		DorviNo.DhDbLog.LogAssert(BasisTelIndexTmp != -1, "MDBAOBJRC_SDBBNFEVO_NOBASDOIR");
		BasisTelIndex = (int) KladBlok.AntiPermutatieRow[BasisTelIndexTmp];

		// With GKDoirApart the critical index is the latest sorted place among the base, header
		// and group-characteristic relations.
		if(GKDoirApart)
		{
			KritiekeTelIndex = BasisTelIndex;
			if(KritiekeTelIndexTmp != -1)
			{
				uint KanKritiekeTelIndex = KladBlok.AntiPermutatieRow[KritiekeTelIndexTmp];
				if(KanKritiekeTelIndex > KritiekeTelIndex)
				{
					KritiekeTelIndex = (int) KanKritiekeTelIndex;
				}
			}
			if(GkKnipTelIndexTmp != -1)
			{
				uint Kriteeeekje = KladBlok.AntiPermutatieRow[GkKnipTelIndexTmp];
				if(Kriteeeekje > KritiekeTelIndex)
				{
					KritiekeTelIndex = (int) Kriteeeekje;
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 when the row is missing or not all slots are filled.
	/// </summary>
	internal int GeefAantalEbo(bool CheckOfEbosMagHebben)
	{
		if(CheckOfEbosMagHebben)
		{
			DorviNo.DhDbLog.LogAssert(this.KanEbosHebben(), "MDBAOBJRC_GFNEBO_KNEBOHB");
		}
		if(this.DeelobjectItemRelatieRow == null || this.AantalDeelobjectItemRelaties != this.DeelobjectItemRelatieRow.Length)
		{
			return 0;
		}
		int AantEbo = 1;
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			// The number of combinations is the product of member counts per relation; for counts
			// 2, 3 and 1 this gives 6, and an empty relation gives 0.
			AantEbo *= this.DeelobjectItemRelatieRow[DoirIndex].QDeelobjectRelatieMemberSet.Count;
		}
		return AantEbo;
	}

	/// <summary>
	/// Digit k is decoded from slot EboPermutatie[k], or from slot k when no permutation is given,
	/// but results go to the slot's own index in EboCursor and EboDoRecRow. Both arrays must be at
	/// least as long as the row; EboCursor may be null.
	/// </summary>
	internal void GeefEboBijEboNr(int EboNr, int[] EboCursor, DhDbAlgObjectRec[] EboDoRecRow, int[] EboPermutatie)
	{
		int Aant = EboNr;
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			int DoirIndexAltIdx;
			if(EboPermutatie == null)
			{
				DoirIndexAltIdx = DoirIndex;
			}
			else
			{
				DoirIndexAltIdx = EboPermutatie[DoirIndex];
			}
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndexAltIdx];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			// EboNr is decoded as a mixed-radix number with the first relation as the lowest
			// digit; for counts 2 and 3, EboNr 5 gives digits 1 and 2.
			int Nr = Aant % AantRmQi;
			Aant /= AantRmQi;
			if(EboCursor != null)
			{
				EboCursor[DoirIndexAltIdx] = Nr;
			}
			DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[Nr];
			EboDoRecRow[DoirIndexAltIdx] = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;
		}
		// A leftover quotient means EboNr was not below the product of the member counts.
		DorviNo.DhDbLog.LogAssert(Aant == 0, "MDBAOBJRC_GFEBBBEBN1_TOBIG");
	}

	/// <summary>
	/// Shorter form of the overload above, without permutation and cursor, decoding in slot order.
	/// </summary>
	internal void GeefEboBijEboNr(int EboNr, DhDbAlgObjectRec[] EboDoRecRow)
	{
		int Aant = EboNr;
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			int Nr = Aant % AantRmQi;
			Aant /= AantRmQi;
			DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[Nr];
			EboDoRecRow[DoirIndex] = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;
		}
		DorviNo.DhDbLog.LogAssert(Aant == 0, "MDBAOBJRC_GFEBBBEBN2_TOBIG");
	}

	/// <summary>
	/// Example: two slots with members shown as s1 and s2 give "|s1|s2|"; each member is text from
	/// MaakAlgObjStr.
	/// </summary>
	internal string GeefEboStringBijEboNr(int EboNr)
	{
		string EboAlsStr = "|";
		int Aant = EboNr;
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			int Nr = Aant % AantRmQi;
			Aant /= AantRmQi;
			DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[Nr];
			DhDbAlgObjectRec EboDoRec = ((DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data);
			string EboDoAsStr = EboDoRec.MaakAlgObjStr();
			EboAlsStr = EboAlsStr + EboDoAsStr + "|";
		}
		DorviNo.DhDbLog.LogAssert(Aant == 0, "MDBAOBJRC_GFEBSTRBEBN_TOBIG");
		return EboAlsStr;
	}

	/// <summary>
	/// Example: counts 2 and 3, EboNr 5, DotIndex 1: the first digit is 5 % 2 = 1 with quotient 2,
	/// the second is 2 % 3 = 2, so member 2 of slot 1 is returned.
	/// </summary>
	internal DhDbAlgObjectRec GeefDoBijEboNrEnBijDotIndex(int EboNr, byte DotIndex)
	{
		DhDbDeelobjectItemRelatieRec DoirRec = null;
		int Nr = -1;
		int Aant = EboNr;
		// Only the digits up to and including DotIndex are decoded; the higher digits of EboNr are
		// not needed to find this member.
		for(int DoirIndex = 0; DoirIndex <= DotIndex; DoirIndex++)
		{
			DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			Nr = Aant % AantRmQi;
			Aant /= AantRmQi;
		}
		DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[Nr];
		DhDbAlgObjectRec EboDoRec = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;
		return EboDoRec;
	}

	/// <summary>
	/// This gives the inverse of GeefEboBijEboNr only when both are given the same permutation.
	/// </summary>
	internal int GeefEboNrBijEboCursor(int[] EboCursor, int[] EboPermutatie)
	{
		int Hoog = EboPermutatie[this.DeelobjectItemRelatieRow.Length-1];
		int EboNr = EboCursor[Hoog];
		for(int DoirIndex = this.DeelobjectItemRelatieRow.Length-2; DoirIndex >= 0; DoirIndex--)
		{
			Hoog = EboPermutatie[DoirIndex];
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[Hoog];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			// This is the inverse of GeefEboBijEboNr: the digits are folded from the highest
			// relation down, so cursor digits 1 and 2 with counts 2 and 3 give 2*2+1 = 5.
			EboNr = EboNr * AantRmQi + EboCursor[Hoog];
		}
		return EboNr;
	}

	/// <summary>
	/// Unpermuted inverse: the last slot is the highest digit.
	/// </summary>
	internal int GeefEboNrBijEboCursor(int[] EboCursor)
	{
		int EboNr = EboCursor[this.DeelobjectItemRelatieRow.Length-1];
		for(int DoirIndex = this.DeelobjectItemRelatieRow.Length-2; DoirIndex >= 0; DoirIndex--)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			EboNr = EboNr * AantRmQi + EboCursor[DoirIndex];
		}
		return EboNr;
	}

	/// <summary>
	/// Sets every digit to 0, the combination with EboNr 0, and returns false for an object that is
	/// not complete.
	/// </summary>
	internal bool GeefEersteEbo(int[] EboCursor, bool CheckOfEbosMagHebben)
	{
		if(CheckOfEbosMagHebben)
		{
			DorviNo.DhDbLog.LogAssert(this.KanEbosHebben(), "MDBAOBJRC_GF1EEBO_KNEBOHB");
		}
		if(this.DeelobjectItemRelatieRow == null || this.AantalDeelobjectItemRelaties != this.DeelobjectItemRelatieRow.Length)
		{
			return false;
		}
		for(int DoirIndex = 0; DoirIndex < this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			EboCursor[DoirIndex] = 0;
		}
		return true;
	}

	/// <summary>
	/// Resets cursor and statuses without any completeness check, so the row must be fully filled.
	/// </summary>
	internal void GeefEersteEboNietGefilterd(int[] EboCursor, DhDbDotStatusVanBoOnderXfbo[] DotStatusRow)
	{
		for(int DoirIndex = 0; DoirIndex < this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DotStatusRow[DoirIndex] = DhDbDotStatusVanBoOnderXfbo.NietGefilterd;
			EboCursor[DoirIndex] = 0;
			DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) this.DeelobjectItemRelatieRow[DoirIndex].QDeelobjectRelatieMemberSet.MemberRow[0];
		}
	}

	/// <summary>
	/// The status values and MZ_DO_IN_XFBO marks it reads are of the kind MarkeerDosVanXfbo sets.
	/// Each filtered slot must start on a marked member: a single-member slot fails if its member
	/// is unmarked, and a multi-member slot takes the first marked member or fails when it has
	/// none. True means every slot has a valid start.
	/// </summary>
	internal bool GeefEersteEboOnderXfbo(int[] EboCursor, DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderKfboRow, bool CheckOfEbosMagHebben)
	{
		if(CheckOfEbosMagHebben)
		{
			DorviNo.DhDbLog.LogAssert(this.KanEbosHebben(), "MDBAOBJRC_GF1EEBOK_KNEBOHB");
		}
		if(this.DeelobjectItemRelatieRow == null || this.AantalDeelobjectItemRelaties != this.DeelobjectItemRelatieRow.Length)
		{
			return false;
		}
		for(int DoirIndex = 0; DoirIndex < this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			// A non-zero status marks a relation whose members are restricted by the filter; the
			// first member with MZ_DO_IN_XFBO becomes the start position.
			bool DoirIsNietDiscriminerend = (byte)DotStatusVanBoOnderKfboRow[DoirIndex] != 0;
			if(!DoirIsNietDiscriminerend || AantRmQi == 1)
			{
				EboCursor[DoirIndex] = 0;
				DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[0];
				DhDbAlgObjectRec EboDoRec = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;
				if(DoirIsNietDiscriminerend)
				{
					bool DoIsGefilterd = (EboDoRec.Mark & DhDbAlgObjectRec.MZ_DO_IN_XFBO) != 0;
					if(!DoIsGefilterd)
					{
						return false;
					}
					else
					{
						DotStatusVanBoOnderKfboRow[DoirIndex] = DhDbDotStatusVanBoOnderXfbo.GefilterdSingleDo;
					}
				}
			}
			else
			{
				int DoirDoNr = 0;
				DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[0];
				DhDbAlgObjectRec EboDoRec = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;
				while(true)
				{
					if((EboDoRec.Mark & DhDbAlgObjectRec.MZ_DO_IN_XFBO) != 0)
					{
						EboCursor[DoirIndex] = DoirDoNr;
						// A slot recorded as having at most one member is recorded as a filtered
						// single member once its match is found.
						if(DotStatusVanBoOnderKfboRow[DoirIndex] == DhDbDotStatusVanBoOnderXfbo.GefilterdMaxSingleDo)
						{
							DotStatusVanBoOnderKfboRow[DoirIndex] = DhDbDotStatusVanBoOnderXfbo.GefilterdSingleDo;
						}
						break;
					}
					DoirDoNr++;
					if(DoirDoNr == AantRmQi)
					{
						return false;
					}
					DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[DoirDoNr];
					EboDoRec = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Fixes one digit to the position of the given relation within its slot, taken from its owner
	/// reference's IndexNr.
	/// </summary>
	internal void ZetDoVastInEbo(int[] EboCursor, int DotIndex, DhDbDeelobjectRelatieRec DorRec)
	{
		int DoIndex = DorRec.QDeelobjectItemRelatieOwnerRef.IndexNr;
		EboCursor[DotIndex] = DoIndex;
	}

	/// <summary>
	/// DotNrLocked names a slot that is never changed and always passes the carry on; a number that
	/// matches no slot locks nothing. Example: counts 2 and 3 with cursor 1, 0: slot 0 is at its
	/// last member and resets to 0, slot 1 is at 0 and moves to 1, giving 0, 1.
	/// </summary>
	internal bool GeefVolgendeEbo(int[] EboCursor, int[] EboPermutatie, int DotNrLocked)
	{
		bool DoirxIsAanBeurt = false;
		int AantDoirRows = this.DeelobjectItemRelatieRow.Length;
		int DoirNrAlt_IndexIsPermutatieIndex = 0;
		int DoirNr;
		bool DoirNrLost;
		DhDbDeelobjectItemRelatieRec DoirRec;
		while(true)
		{
			if(EboPermutatie == null)
			{
				DoirNr = DoirNrAlt_IndexIsPermutatieIndex;
			}
			else
			{
				DoirNr = EboPermutatie[DoirNrAlt_IndexIsPermutatieIndex];
			}
			DoirNrLost = (DoirNr == DotNrLocked);
			DoirRec = this.DeelobjectItemRelatieRow[DoirNr];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			// The cursor works like an odometer: the first position that is not at its last member
			// and not locked is advanced, and every position before it is reset to zero.
			if(EboCursor[DoirNr] != AantRmQi-1 && !DoirNrLost)
			{
				break;
			}

			if(AantRmQi != 1 && !DoirNrLost)
			{
				EboCursor[DoirNr] = 0;
				_ = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[0];
			}
			// When the last position has also rolled over, every combination has been visited and
			// false is returned.
			if(DoirNrAlt_IndexIsPermutatieIndex == AantDoirRows-1)
			{
				DoirxIsAanBeurt = false;
				return false;
			}
			else
			{
				DoirNrAlt_IndexIsPermutatieIndex++;
			}
		}

		EboCursor[DoirNr]++;
		_ = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[EboCursor[DoirNr]];
		DoirxIsAanBeurt = true;
		return DoirxIsAanBeurt;
	}

	/// <summary>
	/// Unfiltered slots step through every member; filtered slots step only to members marked
	/// MZ_DO_IN_XFBO, wrapping to the first marked member and passing the carry on. On its first
	/// advance a Gefilterd slot becomes GefilterdMultiDo when a second marked member turns up.
	/// Returns false once the last slot in permutation order has also carried over.
	/// </summary>
	internal bool GeefVolgendeEboOnderXfbo(int[] EboCursor, int[] EboPermutatie, DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderKfboRow)
	{
		bool DoirxIsAanBeurt = false;
		int AantDoirRows = this.DeelobjectItemRelatieRow.Length;
		int DoirNrAlt_IndexIsPermutatieIndex = 0;
		while(true)
		{
			int DoirNr;
			if(EboPermutatie == null)
			{
				DoirNr = DoirNrAlt_IndexIsPermutatieIndex;
			}
			else
			{
				DoirNr = EboPermutatie[DoirNrAlt_IndexIsPermutatieIndex];
			}
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirNr];
			int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
			bool DoirhnwIstWel = false;
			// Relations with one member or a single filtered member never advance and always pass
			// the carry on.
			if(AantRmQi == 1 || DotStatusVanBoOnderKfboRow[DoirNr] == DhDbDotStatusVanBoOnderXfbo.GefilterdSingleDo)
			{
				DoirhnwIstWel = true;
			}
			else if(DotStatusVanBoOnderKfboRow[DoirNr] == DhDbDotStatusVanBoOnderXfbo.NietGefilterd)
			{
				EboCursor[DoirNr]++;
				if(EboCursor[DoirNr] == AantRmQi)
				{
					EboCursor[DoirNr] = 0;
					DoirhnwIstWel = true;
				}
				_ = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[EboCursor[DoirNr]];
			}
			else
			{
				int DorIndex = EboCursor[DoirNr];
				bool DorIndexGevonden = true;
				while(true)
				{
					DorIndex++;
					if(DorIndex == AantRmQi)
					{
						DoirhnwIstWel = true;
						// A filtered relation that wraps without a second match is downgraded to a
						// single member, and its cursor keeps the one match found.
						if(DotStatusVanBoOnderKfboRow[DoirNr] == DhDbDotStatusVanBoOnderXfbo.Gefilterd)
						{
							DotStatusVanBoOnderKfboRow[DoirNr] = DhDbDotStatusVanBoOnderXfbo.GefilterdSingleDo;
							DorIndexGevonden = false;
							break;
						}
						DorIndex = 0;
					}
					DhDbAlgObjectRec TestDoRec = (DhDbAlgObjectRec) ((DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[DorIndex]).QHoortBijDeelobject.QHead.Data;
					if((TestDoRec.Mark & DhDbAlgObjectRec.MZ_DO_IN_XFBO) != 0)
					{
						if(DotStatusVanBoOnderKfboRow[DoirNr] == DhDbDotStatusVanBoOnderXfbo.Gefilterd)
						{
							DotStatusVanBoOnderKfboRow[DoirNr] = DhDbDotStatusVanBoOnderXfbo.GefilterdMultiDo;
						}
						break;
					}
				}
				if(DorIndexGevonden)
				{
					EboCursor[DoirNr] = DorIndex;
				}
			}
			if(!DoirhnwIstWel)
			{
				DoirxIsAanBeurt = true;
				break;
			}

			if(DoirNrAlt_IndexIsPermutatieIndex == AantDoirRows-1)
			{
				DoirxIsAanBeurt = false;
				break;
			}
			DoirNrAlt_IndexIsPermutatieIndex++;
		}
		return DoirxIsAanBeurt;
	}

	/// <summary>
	/// Reads the member at each cursor digit in slot order; every cursor value must be below its
	/// slot's member count.
	/// </summary>
	internal void BepaalEboDosVanuitEboCursor(int[] EboCursor, DhDbAlgObjectRec[] EboDoRecRow)
	{
		for(int DiorIndex = 0; DiorIndex < this.DeelobjectItemRelatieRow.Length; DiorIndex++)
		{
			DhDbDeelobjectItemRelatieRec DiorRec = this.DeelobjectItemRelatieRow[DiorIndex];
			DhDbDeelobjectRelatieRec DiorEisRec = (DhDbDeelobjectRelatieRec) DiorRec.QDeelobjectRelatieMemberSet.MemberRow[EboCursor[DiorIndex]];
			EboDoRecRow[DiorIndex] = (DhDbAlgObjectRec) DiorEisRec.QHoortBijDeelobject.QHead.Data;
		}
	}

	/// <summary>
	/// Sets one status per slot: an empty slot is NietGefilterd, a single member gives
	/// GefilterdMaxSingleDo, more members give Gefilterd. Every member part object gets
	/// MZ_DO_IN_XFBO, which stays set until OnMarkeerDosVanXfbo on this object clears it.
	/// </summary>
	internal void MarkeerDosVanXfbo(DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderKfboRow)
	{
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			if(DoirRec == null)
			{
				DotStatusVanBoOnderKfboRow[DoirIndex] = DhDbDotStatusVanBoOnderXfbo.NietGefilterd;
			}
			else
			{
				int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
				if(AantRmQi == 1)
				{
					DotStatusVanBoOnderKfboRow[DoirIndex] = DhDbDotStatusVanBoOnderXfbo.GefilterdMaxSingleDo;
				}
				else
				{
					DotStatusVanBoOnderKfboRow[DoirIndex] = DhDbDotStatusVanBoOnderXfbo.Gefilterd;
				}
				for(int DorIndex = 0; DorIndex<AantRmQi; DorIndex++)
				{
					DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[DorIndex];
					((DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data).Markeer(DhDbAlgObjectRec.MZ_DO_IN_XFBO);
				}
			}
		}
	}

	/// <summary>
	/// Moves the slots with a non-zero status to the front of the permutation and returns their
	/// count in PivotIndex. Example with four slots whose statuses are zero, non-zero, zero,
	/// non-zero: 0, 1, 2, 3 becomes 1, 0, 2, 3 and then 1, 3, 2, 0, with PivotIndex 2. If KmPlek is
	/// 3, it then moves to the front: 3, 1, 2, 0.
	/// </summary>
	internal static void MaakPermutatieMetFilterendeDotsVooraan(DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderXfboRow, int[] EboPermutatie, int AantDots,
					int KmPlek, out int PivotIndex)
	{
		int NieuweKmPlek = -1;
		PivotIndex = 0;
		ZetDefaultPermutatie(EboPermutatie);
		for(int PermInd = 0; PermInd<AantDots; PermInd++)
		{
			DhDbDotStatusVanBoOnderXfbo DotStatus = DotStatusVanBoOnderXfboRow[PermInd];
			if((byte) DotStatus != 0)
			{
				if(PermInd>PivotIndex)
				{
					int Swap = EboPermutatie[PivotIndex];
					EboPermutatie[PivotIndex] = EboPermutatie[PermInd];
					EboPermutatie[PermInd] = Swap;
				}
				if(EboPermutatie[PivotIndex] == KmPlek)
				{
					NieuweKmPlek = PivotIndex;
				}
				PivotIndex++;
			}
		}
		// The relation at KmPlek is moved to position 0 when it is among the filtering relations.
		if(KmPlek >= 0)
		{
			if((byte) DotStatusVanBoOnderXfboRow[KmPlek] != 0)
			{
				if(NieuweKmPlek != 0)
				{
					EboPermutatie[NieuweKmPlek] = EboPermutatie[0];
					EboPermutatie[0] = KmPlek;
				}
			}
		}
	}

	internal void OnMarkeerDosVanXfbo()
	{
		for(int DoirIndex = 0; DoirIndex<this.DeelobjectItemRelatieRow.Length; DoirIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DoirIndex];
			if(DoirRec != null)
			{
				int AantRmQi = DoirRec.QDeelobjectRelatieMemberSet.Count;
				for(int DorIndex = 0; DorIndex<AantRmQi; DorIndex++)
				{
					DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[DorIndex];
					((DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data).OnMarkeer(DhDbAlgObjectRec.MZ_DO_IN_XFBO);
				}
			}
		}
	}

	/// <summary>
	/// Fills the whole array with the identity, so its length, not the slot count, decides how far
	/// it goes.
	/// </summary>
	internal static void ZetDefaultPermutatie(int[] EboPermutatie)
	{
		for(int DoirIndex = 0; DoirIndex<EboPermutatie.Length; DoirIndex++)
		{
			EboPermutatie[DoirIndex] = DoirIndex;
		}
	}

	/// <summary>
	/// Linear scan returning the first building relation whose item is OpbItemRec, or null when
	/// there is none or the queue does not exist.
	/// </summary>
	internal DhDbOpbouwItemRelatieRec GeefOirRecMetGegevenItem(DhDbItemRec OpbItemRec)
	{
		DorviNo.DhDbLog.LogAssert(OpbItemRec.ItemType == DhDbItemType.Opbouw, "MDBAOBJRC_GFOIRMGI_OPBITMTP");
		if(this.QOmvatOpbouwItemRelaties == null)
		{
			return null;
		}
		else
		{
			for(DhDbQueueItem QI = this.QOmvatOpbouwItemRelaties.Next; QI != QI.QHead; QI = QI.Next)
			{
				DhDbOpbouwItemRelatieRec OirRec = (DhDbOpbouwItemRelatieRec) QI.Data;
				DhDbItemRec TestItemRec = (DhDbItemRec) OirRec.QHoortBijItem.QHead.Data;
				if(TestItemRec == OpbItemRec)
				{
					return OirRec;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Creates the shared scratch object once; later calls keep the existing instance.
	/// </summary>
	internal static void InitBoLabelData()
	{
		if(DhDbAlgObjectRec.BoLabelData == null)
		{
			DhDbAlgObjectRec.BoLabelData = new DhDbBoLabelData();
		}
	}

	internal string MaakBoLabel()
	{
		string MquerySomenStrMetAoTypeCode = MaakBoLabel(DhDbBoLabelData.MAX_MAX_AANT_DO_IN_LABEL);
		return MquerySomenStrMetAoTypeCode;
	}
	/// <summary>
	/// Collects the usable member names per slot in the shared scratch object, picks a category,
	/// and appends slot groups until MaxAantDoInBoLabel names are used. The label starts with the
	/// class enum name, plus the popularity when it is above 92. It needs a complete object and a
	/// prior call to InitBoLabelData.
	/// </summary>
	internal string MaakBoLabel(int MaxAantDoInBoLabel)
	{
		DorviNo.DhDbLog.LogAssert(this.KanEbosHebben(), "MDBAOBJRC_MKBOLAB_AOTPBO");
		DorviNo.DhDbLog.LogAssert(this.DeelobjectItemRelatieRow != null, "MDBAOBJRC_MKBOLAB_LIKEBO");
		DorviNo.DhDbLog.LogAssert(this.DeelobjectItemRelatieRow.Length == this.AantalDeelobjectItemRelaties, "MDBAOBJRC_MKBOLAB_BOCOMPLT");
		DorviNo.DhDbLog.LogAssert(MaxAantDoInBoLabel <= DhDbBoLabelData.MAX_MAX_AANT_DO_IN_LABEL, "MDBAOBJRC_MKBOLAB_MXNTDO");

		// BoLabelData is shared and static, so this method is not reentrant and InitBoLabelData
		// must have run first.
		DhDbAlgObjectRec.BoLabelData.MaakSchoon();
		DhDbAlgObjectRec.BoLabelData.BoId = this.Id;
		DhDbAlgObjectRec.BoLabelData.MaxAantDoInBoLabel = MaxAantDoInBoLabel;

		DhDbKlasseBasisRec BotBasisRec = this.GeefKlasseRec().KlasseBasisRec;
		DhDbAlgObjectRec.BoLabelData.BotKlasEnum = BotBasisRec.KlasseEnum;
		int BotTagLengte = BotBasisRec.KlasseEnum.ToString().Length;

		DhDbAlgObjectRec.BoLabelData.AantDot = BotBasisRec.AantDeelobjectTypen;
		DhDbAlgObjectRec.BoLabelData.SoortDotIndex = BotBasisRec.SoortDotVoorEigZoeken.DotInBotItemIdVolgNr;
		if(BotBasisRec.GroepsKenmerkDot != null)
		{
			DhDbAlgObjectRec.BoLabelData.GkmDotIndex = BotBasisRec.GroepsKenmerkDot.DotInBotItemIdVolgNr;
		}

		for(int DotIndex = 0; DotIndex<DhDbAlgObjectRec.BoLabelData.AantDot; DotIndex++)
		{
			DhDbDeelobjectItemRelatieRec DoirRec = this.DeelobjectItemRelatieRow[DotIndex];
			for(int DoRecIndex = 0; DoRecIndex<DoirRec.QDeelobjectRelatieMemberSet.Count; DoRecIndex++)
			{
				DhDbDeelobjectRelatieRec DorRec = (DhDbDeelobjectRelatieRec) DoirRec.QDeelobjectRelatieMemberSet.MemberRow[DoRecIndex];
				DhDbAlgObjectRec DorDoRec = (DhDbAlgObjectRec) DorRec.QHoortBijDeelobject.QHead.Data;

				string DotNaamGoed = DorDoRec.Naam;
				// Only names that are neither empty nor a single space count. Names are stored in
				// a flat array at DotIndex * MaxAantDoInBoLabel + n, so with a maximum of 4 the
				// third name of slot 2 goes to index 10.
				if(DotNaamGoed.Length != 0 && DotNaamGoed != " ")
				{
					int RunWordt = DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[DotIndex];
					// Only the first MaxAantDoInBoLabel names per relation are stored, but the
					// count keeps going so labels can show that more exist.
					if(RunWordt < MaxAantDoInBoLabel)
					{
						DhDbAlgObjectRec.BoLabelData.DoNamenGoed[DotIndex*MaxAantDoInBoLabel + RunWordt] = DotNaamGoed;
					}
					DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[DotIndex]++;
				}
			}
		}

		// A negative group-characteristic index means the class has none; its count is then 0, and
		// VerwerkDosInDoirVoorBoLabel skips the negative index when it appears in the pivot list.
		if(DhDbAlgObjectRec.BoLabelData.GkmDotIndex<0)
		{
			DhDbAlgObjectRec.BoLabelData.AantGkm = 0;
		}
		else
		{
			DhDbAlgObjectRec.BoLabelData.AantGkm = DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[DhDbAlgObjectRec.BoLabelData.GkmDotIndex];
		}

		DhDbAlgObjectRec.BoLabelData.AantSo = DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[DhDbAlgObjectRec.BoLabelData.SoortDotIndex];

		int AantaalSoortEnTabel = DhDbAlgObjectRec.BoLabelData.AantSo + DhDbAlgObjectRec.BoLabelData.AantGkm;

		int PopDeuk;
		string AlsStrPart;
		// Popularity above 92 adds the number to the label and puts the group-characteristic
		// relation first.
		if(this.Populariteit <= 92)
		{
			PopDeuk = 1;
			AlsStrPart = null;
		}
		else
		{
			PopDeuk = 3;
			AlsStrPart = this.Populariteit.ToString();
		}
		// Categories: at popularity 92 or less, soort and group-characteristic names that fit
		// together give 101 (soort first); exactly one group-characteristic name gives 102 (group
		// characteristic first); otherwise 103. Above 92 they give 201 when they fit and 202 with
		// only the group characteristic.
		if(PopDeuk == 1)
		{
			if(AantaalSoortEnTabel <= MaxAantDoInBoLabel)
			{
				DhDbAlgObjectRec.BoLabelData.BoCat = 101;
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.SoortDotIndex);
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.GkmDotIndex);
			}
			else if(DhDbAlgObjectRec.BoLabelData.AantGkm == 1)
			{
				DhDbAlgObjectRec.BoLabelData.BoCat = 102;
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.GkmDotIndex);
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.SoortDotIndex);
			}
			else
			{
				DhDbAlgObjectRec.BoLabelData.BoCat = 103;
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.SoortDotIndex);
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.GkmDotIndex);
			}
		}
		else
		{
			if(AantaalSoortEnTabel <= MaxAantDoInBoLabel)
			{
				DhDbAlgObjectRec.BoLabelData.BoCat = 201;
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.GkmDotIndex);
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.SoortDotIndex);
			}
			else
			{
				DhDbAlgObjectRec.BoLabelData.BoCat = 202;
				DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Add(DhDbAlgObjectRec.BoLabelData.GkmDotIndex);
			}
		}

		string MquerySomenStrMetAoTypeCode = BotBasisRec.KlasseEnum.ToString() + AlsStrPart;

		int DoNameAddCount = 0;
		int PivotIndex;
		for(PivotIndex = 0; PivotIndex < DhDbAlgObjectRec.BoLabelData.PivotDotIndexList.Count; PivotIndex++)
		{
			VerwerkDosInDoirVoorBoLabel(DhDbAlgObjectRec.BoLabelData.PivotDotIndexList[PivotIndex],
							BotBasisRec, BotTagLengte, MaxAantDoInBoLabel, ref MquerySomenStrMetAoTypeCode, ref DoNameAddCount);
			if(DoNameAddCount == MaxAantDoInBoLabel)
			{
				break;
			}
		}
		// Second pass, used only when at least one more name fits: slots with exactly one named
		// member. Slots already done hold negative counts and so never match 1.
		if(DoNameAddCount <= (MaxAantDoInBoLabel - 1))
		{
			for(int DotIndex = 0; DotIndex < DhDbAlgObjectRec.BoLabelData.AantDot; DotIndex++)
			{
				if(DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[DotIndex] == 1)
				{
					VerwerkDosInDoirVoorBoLabel(DotIndex,
							BotBasisRec, BotTagLengte, MaxAantDoInBoLabel, ref MquerySomenStrMetAoTypeCode, ref DoNameAddCount);
					if(DoNameAddCount == MaxAantDoInBoLabel)
					{
						break;
					}
				}
			}
		}

		// Remaining room is filled from the relation with the fewest named members, as long as at
		// least two more names fit.
		while(DoNameAddCount <= (MaxAantDoInBoLabel - 2))
		{
			// MaxAantDoRecs starts at int.MaxValue and ends holding the smallest positive count.
			// Done slots (negative) and nameless slots (zero) are skipped, and the loop stops when
			// no slot is left.
			int DotIndexMetMaxAantNaamGoed = -1;
			int MaxAantDoRecs = int.MaxValue;
			for(int DotIndex = 0; DotIndex<DhDbAlgObjectRec.BoLabelData.AantDot; DotIndex++)
			{
				int AantDoRecs = DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[DotIndex];
				if(AantDoRecs < MaxAantDoRecs && AantDoRecs > 0)
				{
					DotIndexMetMaxAantNaamGoed = DotIndex;
					MaxAantDoRecs = AantDoRecs;
				}
			}
			if(DotIndexMetMaxAantNaamGoed >= 0)
			{
				VerwerkDosInDoirVoorBoLabel(DotIndexMetMaxAantNaamGoed,
								BotBasisRec, BotTagLengte, MaxAantDoInBoLabel, ref MquerySomenStrMetAoTypeCode, ref DoNameAddCount);
			}
			else
			{
				break;
			}
		}

		// Semicolons are replaced before the id is appended, so the text part never contains one.
		MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode.Replace(';', ',');
		MquerySomenStrMetAoTypeCode = MquerySomenStrMetAoTypeCode + "{" + this.Id.ToString() + "}";

		return MquerySomenStrMetAoTypeCode;
	}

	/// <summary>
	/// Appends "[suffix:name1|name2...]" for one slot and marks the slot done. RunWordt is the full
	/// named count, but reading stays within the names stored for the slot: AantDoInLabel rises
	/// with DoIndex, and the loop stops at MaxAantDoInBoLabel.
	/// </summary>
	private static void VerwerkDosInDoirVoorBoLabel(int PivotDotIndex, DhDbKlasseBasisRec BotKlasseBasisRec, int BotTagLengte, int MaxAantDoInBoLabel,
					ref string LabelStr, ref int AantDoInLabel)
	{
		if(PivotDotIndex >= 0)
		{
			int RunWordt = DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[PivotDotIndex];
			if(RunWordt>0)
			{
				// The count is made negative to mark the relation as done, so later passes skip
				// it.
				DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[PivotDotIndex] = -DhDbAlgObjectRec.BoLabelData.AantDoMetNaamGoed[PivotDotIndex];

				DorviNo.DhDbKlasseEnum DotKlassEnum = BotKlasseBasisRec.OmvatDeelobjectBasisKlassen[PivotDotIndex].KlasseEnum;
				string DotAlsStr = DotKlassEnum.ToString();
				// The relation's class name begins with the building class name; that prefix is
				// cut off.
				DotAlsStr = DotAlsStr.Substring(BotTagLengte);
				LabelStr = LabelStr + "[" + DotAlsStr + ":";
				for(int DoIndex = 0; DoIndex < RunWordt; DoIndex++)
				{
					if(AantDoInLabel == MaxAantDoInBoLabel)
					{
						// "|*" marks names left out once the label limit is reached.
						LabelStr = LabelStr + "|*";
						break;
					}
					else
					{
						if(DoIndex > 0)
						{
							LabelStr = LabelStr + "|";
						}
						string DoNaam = DhDbAlgObjectRec.BoLabelData.DoNamenGoed[PivotDotIndex * MaxAantDoInBoLabel + DoIndex];
						// A few fixed placeholder names for material, manufacturer and
						// window-frame element slots are shown as short "#" codes; every other
						// name is shown as it is.
						switch(DotKlassEnum)
						{
							case DorviNo.DhDbKlasseEnum.Materiaal:
							{
								switch(DoNaam)
								{
									case "vrij tekenen met dikte":
									{
										DoNaam = "#VT-Dikte";
										break;
									}
									case "vrij tekenen materialen":
									{
										DoNaam = "#VT-Mat";
										break;
									}
								}
								break;
							}
							case DorviNo.DhDbKlasseEnum.Fabrikant:
							{
								if(DoNaam == "fabrikant")
								{
									DoNaam = "#FBR";
								}
								break;
							}
							case DorviNo.DhDbKlasseEnum.RaamKraamElement:
							{
								if(DoNaam == "raamkraamelement")
								{
									DoNaam = "#RKE";
								}
								break;
							}
							default: break;
						}
						LabelStr = LabelStr + DoNaam;
						AantDoInLabel++;
					}
				}
				LabelStr = LabelStr + "]";
			}
		}
	}

	internal bool HeeftEigenschappen()
	{
		// A technical id counts as having properties because those properties are kept on disk
		// rather than in the queue.
		return ((!DhDbQueueItem.IsQHeadNullOfLeeg(this.QOmvatEigenschappen)) || (this.TechId != DhDbAlgObjectRec.TECH_ID_ONBEPAALD));
	}

	internal DhDbQueueItem QOmvatObjectMappings
	{
		get
		{
			// This always returns the shared empty queue, and assignments are ignored.
			return DhDbQueueItem.LegeQueue;
		}
		set
		{
		}
	}
}
}
