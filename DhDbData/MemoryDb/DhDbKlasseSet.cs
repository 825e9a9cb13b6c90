using System;
using System.Collections.Generic;
using DorviNo;
using DhDbData.Info;
using DhDbData.Opdrachten;

namespace DhDbData.MemoryDb
{

internal class DhDbKlasseSet
{
	/// <summary>
	/// Slot 0 of Verzameling and VerzamelingBasis stays null. Every loop runs from 1 up to
	/// VERZAMELING_MAX_INDEX, and the enum value is the index.
	/// </summary>
	private const int VERZAMELING_MIN_INDEX					= 1;	// De array index 0 wordt niet gebruikt.
	/// <summary>
	/// Because slot 0 is unused, the array length equals the number of DhDbKlasseEnum values.
	/// Unused only if the enum has a member for 0 and the rest run without gaps from 1.
	/// </summary>
	internal static readonly int VERZAMELING_ARRAY_LEN		= (int)DhDbKlasseEnum.MOD + 1;
	private static readonly int VERZAMELING_MAX_INDEX		= VERZAMELING_ARRAY_LEN - 1;
	/// <summary>
	/// Number of real classes, for example 5 enum values give length 5, max index 4 and 4 classes.
	/// </summary>
	private static readonly int VERZAMELING_AANTAL			= VERZAMELING_MAX_INDEX;
	
	internal DhDbKlasseRec[] Verzameling;

	private bool			 Geinitialiseerd;
	internal int			 AantalBotsZonderIcBo;
	internal int			 AantalDotsZonderIcDo;

	
	internal DhDbMemDbpManager	MemDbpManager;

	
	//============================================================
	//	Zaken die in de basis DB gezet worden.
	//============================================================
	internal static bool										GeinitialiseerdBasis = false;
	/// <summary>
	/// The static base fields are shared by every DhDbKlasseSet and filled only once, by the first
	/// InitDmvDictionary.
	/// </summary>
	internal static Dictionary<Guid, DhDbKlasseBasisRec>		DHashBasis;
	internal static DhDbKlasseBasisRec[]						VerzamelingBasis;
	
	// Arrays met kenmerken van de Deelobjecttypen, ter snelheid in verband met zoeken eigschappen en Oir's en zonder verwijzing naar de
	// lijst van DhDbKlasseBasisRec, die enorm is.
	internal static bool[]						DotTpKanEigsHebben				= null;		// Aangevuld bij init.
	internal static bool[]						DotTpKanEigenEigsHebben			= null;		// Aangevuld bij init.
	internal static bool[]						DotTpKanLeenEigsHebben			= null;		// Aangevuld bij init.
	internal static bool[]						DotTpKanOirsHebben				= null;		// Aangevuld bij init.
	internal static bool[]						DotTpKanEigenOirsHebben			= null;		// Aangevuld bij init.
	internal static bool[]						DotTpKanLeenOirsHebben			= null;		// Aangevuld bij init.
	
	/// <summary>
	/// Stays -1 until BepaalMaxAantDotsInBots has run on the dictionary path.
	/// </summary>
	internal static int							MaxAantDotsInBots = -1;						// In init gevuld.

	//============================================================
	//	Constanten
	//============================================================
	internal const int							AANT_BOTS		= 20;
	internal const int							BOT_OFFSET		= VERZAMELING_MIN_INDEX;			// De array index 0 wordt niet gebruikt.
	/// <summary>
	/// The Bots take indices 1 to 20 (1 + 20 - 1), so loops over BOT_OFFSET..BOT_LAATSTE visit
	/// exactly AANT_BOTS records.
	/// </summary>
	internal const int							BOT_LAATSTE		= BOT_OFFSET + AANT_BOTS - 1;		// Nog niet helemaal zeker of dit altijd zo blijft...



//==============================================================================================================
internal DhDbKlasseSet(

	DhDbMemDbpManager	MemDbpManager)				// E
{
	this.MemDbpManager		= MemDbpManager;
}
//==============================================================================================================
internal void Init(

	bool	MaakOokDeDoItems)				// E
{
	//--------------------------------------------------------------------------------------------------------------
	//
	//	Onmiddelijk bij de init gevulde datastructuren:
	//		DHashBasis
	//		VerzamelingBasis
	//		DotTpKanEigsHebben
	//		DotTpKanEigenEigsHebben
	//		DotTpKanLeenEigsHebben
	//		DotTpKanOirsHebben
	//		DotTpKanEigenOirsHebben
	//		DotTpKanLeenOirsHebben
	//		MaxAantDotsInBots
	//
	//--------------------------------------------------------------------------------------------------------------

	if (GeinitialiseerdBasis)
	{
		// Later instances copy from the static base instead of reading the dictionary again.
		InitUitBasis(MaakOokDeDoItems);
		return;
	}

	InitDmvDictionary(MaakOokDeDoItems);
}
//==============================================================================================================
private void InitDmvDictionary(

	bool	MaakOokDeDoItems)
{
	DhDbLog.LogAssert(!Geinitialiseerd,		"MDBKLASST_INITDCT_ALINIT1");
	DhDbLog.LogAssert(!GeinitialiseerdBasis,		"MDBKLASST_INITDCT_ALINIT2");


	//--------------------------------------------------------------------------------------------------------------
	//
	//	De array is gealloceerd met inhoud "null". Door deze init zijn de pointers in de array gezet en gealloceerd.
	//
	//--------------------------------------------------------------------------------------------------------------
	List<DhDbObjectType> S_Dmv				= AldeRenDictionary.GeefDictionary();
	int					AantDmvRijen		= S_Dmv.Count;

	Verzameling				= new DhDbKlasseRec[VERZAMELING_ARRAY_LEN];
	DHashBasis				= new Dictionary<Guid, DhDbKlasseBasisRec>(AantDmvRijen);
	VerzamelingBasis		= new DhDbKlasseBasisRec[VERZAMELING_ARRAY_LEN];

	// Counts per class type. MaakRelatieTussenKlasseTypeEnKlasse later sizes the type-to-class
	// arrays from it.
	int[]	AantKlasRecPerKlasTp		= new int[DhDbKlasseTypeSet.VERZAMELING_ARRAY_LEN];	// Init echt default op nul!

	// Set before the loop, because VoegToe asserts that Geinitialiseerd is true.
	Geinitialiseerd		= true;

	for (int i=0; i<S_Dmv.Count; i++)
	{
		DhDbObjectType	DmvRij		= AldeRenDictionary.ObjectType(i);

		//----------------------------------------------------------------------------------------------------------
		//	We gaan gelijk de relatie samenstellen tussen klassetype en het klasserecord. Hier alvast
		//	het aantal klasserecords met hetzelfde klassetype af hakken.
		//----------------------------------------------------------------------------------------------------------
		AantKlasRecPerKlasTp[(int)DmvRij.DbKlasseType]++;

		//----------------------------------------------------------------------------------------------------------
		//	We gaan alleen de Bo's en Bi's gelijk in werking zetten. De Doe's moeten wachten tot na de Bo's.
		//	Ook de basis klassenrecords klaar zetten.
		//----------------------------------------------------------------------------------------------------------
		if (DmvRij.DbKlasseType == DhDbKlasseType.Bouwobject)
		{
			// Bo records are made in this first pass with their real Dot count. Every non-Bo
			// record is only made in the second pass below, after all Bo's exist.
			DhDbKlasseBasisRec	KlassBasisRec	= VoegToeBasisRec(DmvRij);
			VoegToe(KlassBasisRec, DmvRij.AantalDots);
		}
	}

	DhDbLog.LogAssert(true,		"MDBKLASST_INITDCT_OFLOWMASK");

	//--------------------------------------------------------------------------------------------------------------
	//
	//	Toplevel van de hierarchie-zoek methode (welke bot-bot-zoekovergangen zijn er mogelijk):
	//	Doorloop de hierarchieën en zet de Bot-bot-zoekovergangen in de BotNaarBotZoekOvergangenUp en
	//	BotNaarBotZoekOvergangenDown van de basisklasse voor de Bot's.
	//
	//--------------------------------------------------------------------------------------------------------------
	AldeRenKlasseHierarchieEnum		MinStamnr		= AldeRenDictionary.EersteKlasseHierarchieEnum;
	AldeRenKlasseHierarchieEnum		MaxStamnr		= AldeRenDictionary.LaatsteKlasseHierarchieEnum;
	bool[]						ReedsBehandeld		= new bool[((int)MaxStamnr) + 1];
	bool[]						EersteBotInBoHierGeweest	= new bool[AANT_BOTS];

	bool[]						TweedeBotInBoHierGeweest	= new bool[AANT_BOTS];

	for (	AldeRenKlasseHierarchieEnum	StamnrItr	= MinStamnr;
										StamnrItr <= MaxStamnr;
										StamnrItr++)
	{
		if (ReedsBehandeld[(int)StamnrItr])
		{
			continue;		// Stamnr is reeds bij een eerder getraverse stamboom langsgeweest. Wordt tot nu toe niet verwacht, want stamnrs liggen in de basismappen zelf.
		}


		//----------------------------------------------------------------------------------------------------------
		//	De twee bo's waarvan de hierarchie start.
		//----------------------------------------------------------------------------------------------------------
		DhDbObjectType						EersteObjTp		= null;
		DhDbObjectType						TweedeObjTp		= null;

		//----------------------------------------------------------------------------------------------------------
		//	Top down vanaf het Stamnr word de hierarchie-trap ingedaald om de bo's boven en onder te bepalen.
		//----------------------------------------------------------------------------------------------------------
		AldeRenKlasseHierarchieTypeEnum	DummyKlasseHTp;
		AldeRenDictionary.GeefBotZoekHierarchie(StamnrItr, out EersteObjTp, out TweedeObjTp, out DummyKlasseHTp);

		DhDbKlasseEnum						EersteKlasEnum		= EersteObjTp.KlasseEnum;
		DhDbKlasseEnum						TweedeKlasEnum		= TweedeObjTp.KlasseEnum;


		// The Bot enums start at 1, so "- 1" maps them to slots 0..AANT_BOTS-1 of these arrays. A
		// hierarchy is skipped when its upper Bot was already the upper of an earlier one, or its
		// lower Bot already the lower, so each Bot gets at most one down and one up link from
		// here.
		if (EersteBotInBoHierGeweest[(int)EersteKlasEnum- 1] ||
            TweedeBotInBoHierGeweest[(int) TweedeKlasEnum - 1])
		{
			// Neither Geweest array is ever set to true in this loop, so this skip only fires if
			// they are filled elsewhere.
			continue;	// De BotOnder of BotBoven is eerder een keer "gecomsumeerd" in een andere hierarchie. Overslaan, deze 
						// hierarchie komt hier (nu) niet voor.
		}

		{
			DhDbKlasseBasisRec		EersteKlasBasisRec		= VerzamelingBasis[(int)EersteKlasEnum];
			DhDbKlasseBasisRec		TweedeKlasBasisRec		= VerzamelingBasis[(int)TweedeKlasEnum];

			// The link is stored on both sides: the upper Bot learns it may search down to the
			// lower, and the lower that it may search up to the upper.
			EersteKlasBasisRec.BotNaarBotZoekOvergangenDown.SetBot(TweedeKlasEnum);
			TweedeKlasBasisRec.BotNaarBotZoekOvergangenUp.SetBot(EersteKlasEnum);
		}
	}

	// The company Bot must end up with no upward transitions. IsZoekOvergangToegestaanUpNaarBotBed
	// and IsZoekOvergangMogelijkUpNaarBedrijvenEnOfProducten treat it as the top as well.
	DhDbLog.LogAssert(VerzamelingBasis[(int)DhDbKlasseEnum.BedrijfsBot].BotNaarBotZoekOvergangenUp.IsLeeg(),		"MDBKLASST_INITDCT_BEDUPPROP");


	// Second pass: everything that is not a Bo. It runs after the Bo pass and the hierarchy links,
	// so Do's never appear before their Bo's.
	for (int i=0; i<S_Dmv.Count; i++)
	{
		DhDbObjectType				DmvRij		= AldeRenDictionary.ObjectType(i);
		if (DmvRij.DbKlasseType == DhDbKlasseType.Bouwobject)
		{
			continue;			// Was zojuist gedaan
		}

		DhDbKlasseBasisRec			KlassBasisRec	= VoegToeBasisRec(DmvRij);
		// The count is 0 because no Do exists yet when this record is built.
		DhDbKlasseRec				KlassenRec		= VoegToe(KlassBasisRec, 0);
									//------ 0: De Do's bestaan hier toch nog niet...

		if (MaakOokDeDoItems &&
			DmvRij.DbKlasseType == DhDbKlasseType.Deelobject)
		{
			// The item and the class record point to each other. Items are only made for Do's, and
			// only when the caller asks for them.
			DhDbItemRec				DeelobjItem		= MemDbpManager.ItemSet.VoegToe(KlassBasisRec);
			KlassenRec.DeelobjectItem				= DeelobjItem;
			DeelobjItem.HoortBijKlasse				= KlassenRec;
		}
	}


	//--------------------------------------------------------------------------------------------------------------
	//	Traag loze loop, alleen voor helderheid, wanneer alle bo's gezet zijn. De don's kunnen daarna pas in zicht
	//	komen, dat is dan ook de eerste keer dat de Dot's bekeken worden. 
	//--------------------------------------------------------------------------------------------------------------
	for (int BotNr = BOT_OFFSET; BotNr <= BOT_LAATSTE; BotNr++)
	{
		DhDbKlasseRec					BotRec		= Verzameling[BotNr];
		// Passing true also fills the eval order in the shared base records. The basis path passes
		// false because those base records are reused from here.
		VulSpecifiekeDotRollenEnEboEvalOrder(BotRec, true);
	}


	//--------------------------------------------------------------------------------------------------------------
	//	Eerst het klasseTp in het KlasseTp record zetten, nadat het aantal al wel is ingesteld in de loop hierboven.
	//--------------------------------------------------------------------------------------------------------------
	MaakRelatieTussenKlasseTypeEnKlasse(AantKlasRecPerKlasTp);

	//--------------------------------------------------------------------------------------------------------------
	//	Nog een laatste vast behoefte test, heel soms een nuttige assert.
	//--------------------------------------------------------------------------------------------------------------
	CheckKlasseEnums();

	//--------------------------------------------------------------------------------------------------------------
	//	Ten behoevge voor de bewaking van EBO check op maximum aant dots.
	//--------------------------------------------------------------------------------------------------------------
	BepaalMaxAantDotsInBots();


	//--------------------------------------------------------------------------------------------------------------
	//	Heel lichte lock
	//--------------------------------------------------------------------------------------------------------------
	GeinitialiseerdBasis		= true;	// Heel lichte lock


	//--------------------------------------------------------------------------------------------------------------
	//
	//	INIT Van de DotTpKans...-arrays.
	//
	//--------------------------------------------------------------------------------------------------------------
	int							AantDeelobjectTypen				= Enum.GetValues(typeof(DhDbDeelobjectType)).Length;

	// These tables are static and set only on the dictionary path. Instances built from the base
	// reuse them.
	DotTpKanEigsHebben				= new bool[AantDeelobjectTypen];
	DotTpKanEigenEigsHebben			= new bool[AantDeelobjectTypen];
	DotTpKanLeenEigsHebben			= new bool[AantDeelobjectTypen];
	DotTpKanOirsHebben				= new bool[AantDeelobjectTypen];
	DotTpKanEigenOirsHebben			= new bool[AantDeelobjectTypen];
	DotTpKanLeenOirsHebben			= new bool[AantDeelobjectTypen];


	DotTpKanEigsHebben[(int)DhDbDeelobjectType.Deelobject]				= true;
	DotTpKanEigsHebben[(int)DhDbDeelobjectType.Opbouw]			= true;
	DotTpKanEigsHebben[(int)DhDbDeelobjectType.Kenmerk]			= true;
	DotTpKanEigsHebben[(int)DhDbDeelobjectType.GroepsKenmerk]		= true;

	// Own properties are only on ScalairT and GekwalificeerdT. Borrowed ones (Leen) are only on
	// the two relation types. Together they give exactly the four types in DotTpKanEigsHebben.
	DotTpKanEigenEigsHebben[(int)DhDbDeelobjectType.Deelobject]			= true;
	DotTpKanEigenEigsHebben[(int)DhDbDeelobjectType.Opbouw]	= true;

	DotTpKanLeenEigsHebben[(int)DhDbDeelobjectType.Kenmerk]		= true;
	DotTpKanLeenEigsHebben[(int)DhDbDeelobjectType.GroepsKenmerk]	= true;

	DotTpKanOirsHebben[(int)DhDbDeelobjectType.Deelobject]				= true;
	DotTpKanOirsHebben[(int)DhDbDeelobjectType.Opbouw]			= true;
	DotTpKanOirsHebben[(int)DhDbDeelobjectType.Kenmerk]			= true;
	DotTpKanOirsHebben[(int)DhDbDeelobjectType.GroepsKenmerk]		= true;

	// Own Oir's are limited to GekwalificeerdT, while ScalairT can have Oir's without them being
	// own or borrowed.
	DotTpKanEigenOirsHebben[(int)DhDbDeelobjectType.Opbouw]	= true;

	DotTpKanLeenOirsHebben[(int)DhDbDeelobjectType.Kenmerk]		= true;
	DotTpKanLeenOirsHebben[(int)DhDbDeelobjectType.GroepsKenmerk]	= true;

}
//==============================================================================================================
private void InitUitBasis(

	bool	MaakOokDeDoItems)
{

	DhDbLog.LogAssert(!Geinitialiseerd,	"MDBKLASST_INITBAS_ALINIT1");
	DhDbLog.LogAssert(GeinitialiseerdBasis,	"MDBKLASST_INITBAS_ALINIT2");

	//--------------------------------------------------------------------------------------------------------------
	//
	//	De array is gealloceerd met inhoud "null". Door deze init zijn de pointers in de array gezet en gealloceerd.
	//
	//--------------------------------------------------------------------------------------------------------------
	int[]				AantKlasRecPerKlasTp	= new int[DhDbKlasseTypeSet.VERZAMELING_ARRAY_LEN];	// Init echt default op nul!

	Verzameling				= new DhDbKlasseRec[VERZAMELING_ARRAY_LEN];

	Geinitialiseerd		= true;

	// Bots first, with their stored Dot counts, so every Bot record exists before the Do's are
	// added in the next loop.
	for (int BotNr = BOT_OFFSET; BotNr <= BOT_LAATSTE; BotNr++)
	{
		DhDbKlasseBasisRec				KlassBasisRec	= VerzamelingBasis[BotNr];
		VoegToe(KlassBasisRec, KlassBasisRec.AantDeelobjectTypen);
	}


	// Bo's were already added above and are only counted here. A second VoegToe would trip the
	// "already present" assert.
	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbKlasseBasisRec				KlassBasisRec		= VerzamelingBasis[KlasseNr];


		//----------------------------------------------------------------------------------------------------------
		//	We gaan gelijk de relatie samenstellen tussen klassetype en het klasserecord. Hier alvast
		//	het aantal klasserecords met hetzelfde klassetype af hakken.
		//----------------------------------------------------------------------------------------------------------
		AantKlasRecPerKlasTp[(int)KlassBasisRec.KlasseType]++;


		//----------------------------------------------------------------------------------------------------------
		//	Normale don's ed worden nu in de Verzameling gezet. Zonder items zodat EBO nog niet in werking treedt
		//	wat voor de EBOS niet zonder problemen zou gaan.
		//----------------------------------------------------------------------------------------------------------
		if (KlassBasisRec.KlasseType != DhDbKlasseType.Bouwobject)
		{
			DhDbKlasseRec				KlassenRec			= VoegToe(KlassBasisRec, 0);
										//------ 0: De Do's bestaan hier toch nog niet...

			if (MaakOokDeDoItems &&
				KlassBasisRec.KlasseType == DhDbKlasseType.Deelobject)
			{
				DhDbItemRec				DeelobjItem		= MemDbpManager.ItemSet.VoegToe(KlassBasisRec);
				KlassenRec.DeelobjectItem				= DeelobjItem;
				DeelobjItem.HoortBijKlasse				= KlassenRec;
			}
		}
	}


	//--------------------------------------------------------------------------------------------------------------
	//
	//	Traag loze loop, nadat alle dots en eventueel don's gezet zijn.
	//
	//--------------------------------------------------------------------------------------------------------------
	for (int BotNr = BOT_OFFSET; BotNr <= BOT_LAATSTE; BotNr++)
	{
		DhDbKlasseRec					BotRec		= Verzameling[BotNr];
		// false, so the shared base records made on the dictionary path are not written again.
		VulSpecifiekeDotRollenEnEboEvalOrder(BotRec, false);
	}


	//--------------------------------------------------------------------------------------------------------------
	//	Eerst het klasseTp in het KlasseTp record zetten, nadat het aantal al wel is ingesteld in de loop hierboven.
	//--------------------------------------------------------------------------------------------------------------
	MaakRelatieTussenKlasseTypeEnKlasse(AantKlasRecPerKlasTp);


	//--------------------------------------------------------------------------------------------------------------
	//	Nog een laatste behoefte test, heel soms een nuttige assert.
	//--------------------------------------------------------------------------------------------------------------
	CheckKlasseEnums();
}
//==============================================================================================================
private void MaakRelatieTussenKlasseTypeEnKlasse(

	int[]			AantKlasRecPerKlasTp)
{


	//--------------------------------------------------------------------------------------------------------------
	//
	//	Eerst het klasseTp in het KlasseTp record zetten, nadat het aantal al wel is ingesteld in de loop hierboven.
	//
	//	Null het aantal in de array, zodat er straks in de volgende loop door opzoek naar de row-index gebruik kan 
	//	worden gemaakt.
	//--------------------------------------------------------------------------------------------------------------
	for ( int		i = 1;
					i <= DhDbKlasseTypeSet.VERZAMELING_MAX_INDEX;
					i++)
	{
		// First pass: an exact-size array per class type, then the counter goes back to 0 so the
		// second pass can use it as the next free slot.
		DhDbKlasseTypeRec		KlassTpRec		= MemDbpManager.KlasseTypeSet.Verzameling[i];
		int						Aant			= AantKlasRecPerKlasTp[i];
		KlassTpRec.RelatieKlasseType2KlasseRec = new DhDbKlasseRec[Aant];

		AantKlasRecPerKlasTp[i]					= 0;
	}

	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbKlasseRec			KlassRec		= Verzameling[KlasseNr];

		int					KlassTpRecInd			= (int)KlassRec.KlasseBasisRec.KlasseType;
		DhDbLog.LogAssert(KlassRec.KlasseTypeRec == null,	"MDBKLASST_MKRLKTK_KLASTPRC");
		KlassRec.KlasseTypeRec = MemDbpManager.KlasseTypeSet.Verzameling[KlassTpRecInd];

		// Classes are stored in each type array in the order of rising KlasseEnum. For example,
		// the third class of a type gets index 2.
		int					KlassRecInd			= AantKlasRecPerKlasTp[KlassTpRecInd];
		DhDbLog.LogAssert(KlassRec.KlasseTypeRec.RelatieKlasseType2KlasseRec[KlassRecInd] == null,	"MDBKLASST_MKRLKTK_RELATI");
		KlassRec.KlasseTypeRec.RelatieKlasseType2KlasseRec[KlassRecInd] = KlassRec;


        //----------------------------------------------------------------------------------------------------------
        //	Dit is slordig het VolgNrInKlasseType in het basisklasserecord wordt hier gezet, kan beter.
        //----------------------------------------------------------------------------------------------------------
        if (!GeinitialiseerdBasis)
		{
			KlassRec.KlasseBasisRec.VolgNrInKlasseType	= KlassRecInd;
		}

		AantKlasRecPerKlasTp[KlassTpRecInd]++;
	}

}
//==============================================================================================================
private void VulSpecifiekeDotRollenEnEboEvalOrder(

	DhDbKlasseRec			BotRec,				// E
	bool					OokVoorBasisKlassen)	// E
{
	//--------------------------------------------------------------------------------------------------------------
	//
	//	Voordat het record in gebruik wordt genomen moet nog de volgorde bepaald worden waarin de deelobjectklassen
	//	geevaluateerd worden wanneer er een item in de bot wordt gezet. De don's met eigenschappen moeten als laatste
	//	komen omdat het dan het handigst is daarvoor de comutes (Combi's) te gaan evalueren.
	//
	//--------------------------------------------------------------------------------------------------------------
	int						o					= 0;
	// The order is filled from both ends: Kenmerk, GroepsKenmerk and GekwalificeerdT from the
	// front with o, ScalairT from the back with p. Other Deelobject types are not placed, and the
	// closing assert checks that the two ends meet.
	int						p					= BotRec.OmvatDeelobjectKlassenEboEvalOrder.Length	-1;
	DhDbKlasseBasisRec		KlassBasisRec		= BotRec.KlasseBasisRec;


	//--------------------------------------------------------------------------------------------------------------
	//	De locatie van het Kenmerk en GroepsKenmerk in een bot zitten niet in de index verzameling van de 
	//	Omvat deelobjectklassen. Wellicht kan dat nuttig zijn. Ze worden als deelobjectklasse gezet in het botrecord.
	//	Ze zijn als eerste item toegevoegd dus we gaan ook eerste in de EBO Evaluatie order.
	//--------------------------------------------------------------------------------------------------------------
	if (BotRec.KenmerkDot != null)
	{
		BotRec.OmvatDeelobjectKlassenEboEvalOrder[o]													= BotRec.KenmerkDot;
		if (OokVoorBasisKlassen)
		{
			KlassBasisRec.OmvatDeelobjectBasisKlassenEboEvalOrder[o]									= BotRec.KenmerkDot.KlasseBasisRec;
		}
		o++;
	}

	if (BotRec.GroepsKenmerkDot != null)
	{
		BotRec.OmvatDeelobjectKlassenEboEvalOrder[o]													= BotRec.GroepsKenmerkDot;
		if (OokVoorBasisKlassen)
		{
			KlassBasisRec.OmvatDeelobjectBasisKlassenEboEvalOrder[o]									= BotRec.GroepsKenmerkDot.KlasseBasisRec;
		}
		o++;
	}

	if (OokVoorBasisKlassen)
	{
		DhDbLog.LogAssert(KlassBasisRec.SoortDotVoorEigZoeken != null, "MDBKLASST_VSDREEEO_NOSODOT1");
	}
	DhDbLog.LogAssert(BotRec.SoortDotVoorEigZoeken != null, "MDBKLASST_VSDREEEO_NOSODOT2");
	for (int i=0; i<BotRec.OmvatDeelobjectKlassen.Length; i++)
	{
		DhDbKlasseRec			OmvattendeKlasRec		= BotRec.OmvatDeelobjectKlassen[i];
		// Every contained class takes over the Bot's Kenmerk, GroepsKenmerk and search Dot, so
		// lookups can read them straight from the Do.
		OmvattendeKlasRec.KenmerkDot					= BotRec.KenmerkDot;
		OmvattendeKlasRec.GroepsKenmerkDot				= BotRec.GroepsKenmerkDot;
		OmvattendeKlasRec.SoortDotVoorEigZoeken			= BotRec.SoortDotVoorEigZoeken;
		DhDbKlasseBasisRec		OmvattendeKlasBasisRec	= null;
		if (OokVoorBasisKlassen)
		{
			OmvattendeKlasBasisRec						= KlassBasisRec.OmvatDeelobjectBasisKlassen[i];
			OmvattendeKlasBasisRec.KenmerkDot			= KlassBasisRec.KenmerkDot;
			OmvattendeKlasBasisRec.GroepsKenmerkDot		= KlassBasisRec.GroepsKenmerkDot;
			OmvattendeKlasBasisRec.SoortDotVoorEigZoeken= KlassBasisRec.SoortDotVoorEigZoeken;
		}


		if (OmvattendeKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Opbouw)
		{
			BotRec.OmvatDeelobjectKlassenEboEvalOrder[o]		= OmvattendeKlasRec;
			if (OokVoorBasisKlassen)
			{
				KlassBasisRec.OmvatDeelobjectBasisKlassenEboEvalOrder[o]
																= OmvattendeKlasBasisRec;
			}
			o++;
		}
		else
		if (OmvattendeKlasRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.Deelobject)
		{
			BotRec.OmvatDeelobjectKlassenEboEvalOrder[p]		= OmvattendeKlasRec;
			if (OokVoorBasisKlassen)
			{
				KlassBasisRec.OmvatDeelobjectBasisKlassenEboEvalOrder[p]
																= OmvattendeKlasBasisRec;
			}
			p--;
		}
	}

	// o == p+1 means every slot was filled exactly once. Any leftover or overlap means the Dot
	// count did not match the array length.
	DhDbLog.LogAssert(o == p+1,		"MDBKLASST_VSDREEEO_INDXEN");

}
//==============================================================================================================
internal void Reset()
{
	// Only the instance state is cleared. The static base data and GeinitialiseerdBasis stay, so
	// the next Init takes the base path.
	Verzameling				= null;

	AantalBotsZonderIcBo	= 0;
	AantalDotsZonderIcDo	= 0;

	Geinitialiseerd			= false;
	
}
//==============================================================================================================
internal void CheckRelaties(

	bool		AlleenKlasseRelaties)
{
	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbKlasseRec			KlassRec	= Verzameling[KlasseNr];

		if (! AlleenKlasseRelaties)
		{
			DhDbLog.LogAssert(KlassRec.RelatieKlasse2KlasseEnAoType != null,		"MDBKLASST_CHKRELS_KLAOARR");
			for (int j=0; j<KlassRec.RelatieKlasse2KlasseEnAoType.Length; j++)
			{
				DhDbKlasseEnAoTypeRec		KlassObjRec		= KlassRec.RelatieKlasse2KlasseEnAoType[j];
				DhDbLog.LogAssert(KlassObjRec != null,		"MDBKLASST_CHKRELS_KLAO");
			}
		}

		if (KlassRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject)
		{
			DhDbKlasseRec			BotRec		= KlassRec;
			DhDbLog.LogAssert(BotRec.OmvatDeelobjectKlassen != null,		"MDBKLASST_CHKRELS_DOTARR");
			for (int j=0; j<BotRec.OmvatDeelobjectKlassen.Length; j++)
			{
				DhDbKlasseRec			DotRec		= BotRec.OmvatDeelobjectKlassen[j];
				DhDbLog.LogAssert(DotRec != null,		"MDBKLASST_CHKRELS_DOT");
			}
		}

	}


}
//==============================================================================================================
internal void CheckKlasseEnums()
{
	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbLog.LogAssert(Verzameling[KlasseNr] != null,		"MDBKLASST_CHKKLENM_GAT");
	}
	// The base array is only checked on the dictionary path. After that it is only read.
	if (!GeinitialiseerdBasis)
	{
		for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
		{
			DhDbLog.LogAssert(VerzamelingBasis[KlasseNr] != null,		"MDBKLASST_CHKKLENM_GATBAS");
		}
	}
}
//==============================================================================================================
internal DhDbKlasseRec VoegToe(
			
	DhDbKlasseBasisRec		KlasseBRec,				// E
	int						AantDots)				// E
{

	DhDbLog.LogAssert(Geinitialiseerd,	"MDBKLASST_VOTO4_NOINIT");
	DhDbKlasseRec			KlasseRec			= new DhDbKlasseRec(KlasseBRec, AantDots, this);

	int						i					= (int)KlasseBRec.KlasseEnum;
	// Each KlasseEnum may be added only once per instance.
	DhDbLog.LogAssert(Verzameling[i] == null,	"MDBKLASST_VOTO4_ISERAL3");
	Verzameling[i]								= KlasseRec;


	//--------------------------------------------------------------------------------------------------------------
	//	Benodigd voor stap 2.5 uit het manual:
	//
	//	"Neem alle indexen van objecttypen van het soort concept-enabled aan."
	//
	//	Ik ga de Bo's nu verwerken, omdat ze "aan" zijn ("aan" = minimaal 1 Item).
	//	De Do's kunnen nog niet in zicht zijn, dat komt na de Bo's, gelet op volgordelijkheid EBO's.
	//--------------------------------------------------------------------------------------------------------------
	if (KlasseBRec.KlasseType == DhDbKlasseType.Bouwobject)
	{
		// Counters start for every Bo and Do. Nothing here lowers them.
		AantalBotsZonderIcBo++;
	}
	else
	if (KlasseBRec.KlasseType == DhDbKlasseType.Deelobject)
	{
		AantalDotsZonderIcDo++;
	}

	return KlasseRec;
}
//==============================================================================================================
private static DhDbKlasseBasisRec VoegToeBasisRec(
			
	DhDbObjectType				KlasObjTp)				// E
{
	DhDbKlasseBasisRec		KlasseBasisRec		= new DhDbKlasseBasisRec(KlasObjTp);

	int						i					= (int)KlasseBasisRec.KlasseEnum;
	DhDbLog.LogAssert(VerzamelingBasis[i] == null,	"MDBKLASST_VOTO4_ISERAL1");
	VerzamelingBasis[i]							= KlasseBasisRec;

	// Dictionary.Add throws on a duplicate Id, so every class Id in the dictionary must be unique.
	DHashBasis.Add(KlasseBasisRec.Id, KlasseBasisRec);

	return KlasseBasisRec;
}
//==============================================================================================================
internal DhDbLocatieInfo BestaatDoorUser(
	Guid					Id			)			// E: Id
{
	//--------------------------------------------------------------------------------------------------------------
	DhDbLog.LogTrace("MDBKLASST_BESTUS_START",	DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser,
			"Bestaat Klasse " + Id.ToString());
	// After this first call, the trace level drops to Error, so later calls only trace at that
	// level.
	DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser	= DhDbLogSeverity.Error;
	//--------------------------------------------------------------------------------------------------------------
	

	DhDbLog.LogAssert(Geinitialiseerd,	"MDBKLASST_BESTUS_NOINIT");
	// Only the base hash is checked. Classes never exist in the alternative level.
	return new DhDbLocatieInfo
			{ InDefaultNivo			= DHashBasis.ContainsKey(Id),
			  InAlternatiefNivo		= DhDbInDbNivo.False };
}
//==============================================================================================================
internal DhDbInfoKlasse LeesDoorUser(
	Guid					Id			)			// E: Id
{
	//--------------------------------------------------------------------------------------------------------------
	DhDbLog.LogTrace("MDBKLASST_LEESUS_START",	AldeRenOpdrachtLees.TraceLevelMemDbDoorUser,
			"Lees Klasse " + Id.ToString());
	AldeRenOpdrachtLees.TraceLevelMemDbDoorUser	= DhDbLogSeverity.Error;
	//--------------------------------------------------------------------------------------------------------------
	

	DhDbLog.LogAssert(Geinitialiseerd,	"MDBKLASST_LEESUS_NOINIT");
	DhDbKlasseRec			KlasseRec	= GeefKlasseRec(Id);

	if (KlasseRec == null)
	{
		return null;
	}
	return KlasRec2InfoKlas(KlasseRec);

}
//==============================================================================================================
internal List<DhDbInfoKlasse> LeesLijstDoorUser(

	DhDbKlasseType				KlasseType	)			// E: Kan oak KlasseType.Onbepaald zijn.
{
	//--------------------------------------------------------------------------------------------------------------
	DhDbLog.LogTrace("MDBKLASST_LELYUS_START",	AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser,
			"LeesLijst Klasse: KlasseType=" + KlasseType.ToString());
	AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser	= DhDbLogSeverity.Error;
	//--------------------------------------------------------------------------------------------------------------
	

	DhDbLog.LogAssert(Geinitialiseerd,	"MDBKLASST_LELYUS_NOINIT");
	List<DhDbInfoKlasse>	InfoKlasList;

	// Onbepaald returns every class in enum order. A real type returns only the classes linked to
	// it, in the order set by MaakRelatieTussenKlasseTypeEnKlasse.
	if (KlasseType == DhDbKlasseType.Onbepaald)
	{
		InfoKlasList			= new List<DhDbInfoKlasse>(VERZAMELING_AANTAL);
		for (int i=VERZAMELING_MIN_INDEX; i<VERZAMELING_ARRAY_LEN; i++)
		{
			DhDbInfoKlasse		Info	= KlasRec2InfoKlas(Verzameling[i]);
			InfoKlasList.Add(Info);
		}
	}
	else
	{
		InfoKlasList			= new List<DhDbInfoKlasse>();
		DhDbKlasseTypeRec		KlassTpRec	= MemDbpManager.KlasseTypeSet.Verzameling[(int)KlasseType];
		for (int i=0; i<KlassTpRec.RelatieKlasseType2KlasseRec.Length; i++)
		{
			DhDbInfoKlasse	Info			= KlasRec2InfoKlas(KlassTpRec.RelatieKlasseType2KlasseRec[i]);
			InfoKlasList.Add(Info);
		}

	}

	return InfoKlasList;
}
//==============================================================================================================
private static DhDbInfoKlasse KlasRec2InfoKlas(
	DhDbKlasseRec			KlasRec)			// E
{

	DhDbKlasse				DbKlas		= new DhDbKlasse(KlasRec);
	DhDbInfoKlasse			InfoKlas	= new DhDbInfoKlasse();


	InfoKlas.Record						= DbKlas;
	InfoKlas.LocatieInfo				= new DhDbLocatieInfo();
	InfoKlas.LocatieInfo.InDefaultNivo	= true;
	InfoKlas.LocatieInfo.InAlternatiefNivo
										= DhDbInDbNivo.False;

	return InfoKlas;
}
//==============================================================================================================
internal byte GeefMarkeringenAlleKlassen()
{
	//----------------------------------------------------------------------------------------------------------
	//	Returns de OR van de markeringen van alle klassen.
	//----------------------------------------------------------------------------------------------------------

	if (DhDbKlasseRec.MARK_IN_KLASSEREC_IS_DUMMY)
	{
		return 0;
	}

	byte					Markeringen		= 0;

	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbKlasseRec			KlasseRec		= Verzameling[KlasseNr];

		// The marks are a bit set: the OR shows which mark bits are in use on any class.
		Markeringen									|= KlasseRec.Mark;
	}
	return	Markeringen;
}
//==============================================================================================================
internal int OnMarkeerAlleKlassenEnTel()
{
	//----------------------------------------------------------------------------------------------------------
	//	Returns aantal gemarkeerde items en unmarkeert de gemarkeerde items weer.
	//----------------------------------------------------------------------------------------------------------
	
	if (DhDbKlasseRec.MARK_IN_KLASSEREC_IS_DUMMY)
	{
		return 0;
	}

	int						AantGemarkeerd		= 0;

	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbKlasseRec			KlasseRec		= Verzameling[KlasseNr];

		// Counts classes with any mark bit set and clears them, so a second call returns 0.
		if (KlasseRec.Mark != 0)
		{
			AantGemarkeerd++;
			KlasseRec.Mark							= 0;
		}
	}
	return	AantGemarkeerd;
}
//==============================================================================================================
internal void Dump(

	string				FilePad)			// I
{

	for (int KlasseNr = 1; KlasseNr <= VERZAMELING_MAX_INDEX; KlasseNr++)
	{
		DhDbKlasseRec			KlasseRec		= Verzameling[KlasseNr];
		DhDbLog.LogAssert(KlasseRec != null,		"MDBKLASST_DUMP_MISKLAS");
		KlasseRec.Dump(FilePad);
	}
}
//==============================================================================================================
internal void BepaalMaxAantDotsInBots()
{
	// Only on the dictionary path. The maximum is static and starts at -1, so running it twice
	// would only repeat the same result.
	DhDbLog.LogAssert(!GeinitialiseerdBasis,	"MDBKLASST_BPMXNDT_ALGEDAAN");

	for (int BotNr = BOT_OFFSET; BotNr <= BOT_LAATSTE; BotNr++)
	{
		DhDbKlasseBasisRec				KlassBasisRec		= VerzamelingBasis[BotNr];
		if (KlassBasisRec.AantDeelobjectTypen > MaxAantDotsInBots)
		{
			MaxAantDotsInBots		= KlassBasisRec.AantDeelobjectTypen;
		}
	}
}
//==============================================================================================================
internal DhDbKlasseRec GeefKlasseRec(
			
	Guid					Id)				// E
{
	DhDbKlasseBasisRec		KlasseBasisRec;
	// An unknown Id leaves the out value null, and the method returns null.
	DHashBasis.TryGetValue(Id, out KlasseBasisRec);
	if (KlasseBasisRec == null)
	{
		return null;
	}
	return Verzameling[ (int) KlasseBasisRec.KlasseEnum];
}
//==============================================================================================================
internal static bool IsZoekOvergangToegestaanUpVoorEenOpbouwRelatie(

	DhDbKlasseEnum				OnderBotKlasseEnum,				// E
	DhDbKlasseEnum				BovenBotKlasseEnum)				// E
{
	return VerzamelingBasis[(int)OnderBotKlasseEnum].BotNaarBotZoekOvergangenUp.GetBot(BovenBotKlasseEnum);

}
//==============================================================================================================
internal static DhDbMemDbpZoekSessie.DhDbPropagatieUpModus IsZoekOvergangToegestaanUpNaarProductBot(

	DhDbKlasseEnum		OnderBotKlasseEnum)			// E
{
	if (VerzamelingBasis[(int)OnderBotKlasseEnum].BotNaarBotZoekOvergangenUp.HeeftProductBots())
	{
		return DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.UpViaOpbouw;
	}
	return DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.Geen;
}
//==============================================================================================================
internal DhDbMemDbpZoekSessie.DhDbPropagatieUpModus IsZoekOvergangToegestaanUpNaarBotBed(

	DhDbKlasseEnum				OnderBotKlasseEnum)				// E
{
	DhDbMemDbpZoekSessie.DhDbPropagatieUpModus		 PropagatieModusUp		= DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.Geen;
	if (OnderBotKlasseEnum != DhDbKlasseEnum.BedrijfsBot)
	{
		// Without a MerkEigItem, a Bot may search up to an abstract company. With one, only an
		// explicit Bot-to-company link allows going up.
		if (Verzameling[(int)OnderBotKlasseEnum].MerkEigItem == null)
		{
			PropagatieModusUp	|= DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.UpNaarAbstractBedrijf;
		}
		else
		if (VerzamelingBasis[(int)OnderBotKlasseEnum].BotNaarBotZoekOvergangenUp.GetBot(DhDbKlasseEnum.BedrijfsBot))
		{
			PropagatieModusUp	|= DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.UpViaOpbouw;
		}
	}
	return PropagatieModusUp;
}
//==============================================================================================================
internal static bool IsZoekOvergangToegestaanDown(

	DhDbKlasseEnum				BovenBotKlasseEnum,				// E
	DhDbKlasseEnum				OnderBotKlasseEnum)				// E
{
	return VerzamelingBasis[(int)BovenBotKlasseEnum].BotNaarBotZoekOvergangenDown.GetBot(OnderBotKlasseEnum);

}
//==============================================================================================================
internal DhDbMemDbpZoekSessie.DhDbPropagatieUpModus IsZoekOvergangMogelijkUpNaarBedrijvenEnOfProducten(

	DhDbKlasseEnum				OnderBotKlasseEnum)				// E
{
	DhDbMemDbpZoekSessie.DhDbPropagatieUpModus		 PropagatieModusUp		= DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.Geen;

	// The company Bot is the top and never gets an upward mode.
	if (OnderBotKlasseEnum != DhDbKlasseEnum.BedrijfsBot)
	{
		if (!VerzamelingBasis[(int)OnderBotKlasseEnum].BotNaarBotZoekOvergangenUp.IsLeeg())
		{
			PropagatieModusUp	|= DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.UpViaOpbouw;
		}
		// Both bits can be set together: an upward link and a missing MerkEigItem.
		if (Verzameling[(int)OnderBotKlasseEnum].MerkEigItem == null)
		{
			PropagatieModusUp	|= DhDbMemDbpZoekSessie.DhDbPropagatieUpModus.UpNaarAbstractBedrijf;
		}
	}
	return PropagatieModusUp;
}
//==============================================================================================================
internal static bool IsZoekOvergangMogelijkDown(

	DhDbKlasseEnum				BovenBotKlasseEnum)				// E
{
	return ! VerzamelingBasis[(int)BovenBotKlasseEnum].BotNaarBotZoekOvergangenDown.IsLeeg();
}
//==================================================================================================================
}//	Class DhDbKlasseSet
}//	Namespace DhDbData.MemoryDb
