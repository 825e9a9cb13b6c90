/*
 * Holds the input for a calculation as a tree of mutable data objects. The root EzieInvoer owns
 * one building, one installations object and one usage object, plus a climate table name. The
 * building owns lists of construction parts and two kinds of thermal-bridge records, and it can
 * hold a conservatory that repeats those same three lists. Every property here is a plain get/set
 * over a private field with no checks, so negative numbers, out-of-range percentages or null lists
 * are stored exactly as given. Constructors fill in defaults, so a newly built tree has empty
 * lists and empty strings instead of nulls; the conservatory is the one exception and starts null.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving.EzieData
{
	/// <summary>
	/// Root of the input tree. The constructor creates each of its three sub-objects, so a fresh
	/// instance can be walked without null checks, for example Gebouw.Constructiedelen. That
	/// guarantee holds only until a caller assigns null through one of the setters.
	/// </summary>
	public class EzieInvoer
	{
		private EzieInvoerGebouw mGebouw;

		/// <summary>
		/// The setter stores the caller's reference and does not copy it, so two roots given the
		/// same building object share every later change to it.
		/// </summary>
		public EzieInvoerGebouw Gebouw
		{
			get { return mGebouw; }
			set { mGebouw = value; }
		}

		private EzieInvoerInstallaties mInstallaties;

		public EzieInvoerInstallaties Installaties
		{
			get { return mInstallaties; }
			set { mInstallaties = value; }
		}

		private EzieInvoerGebruik mGebruik;

		public EzieInvoerGebruik Gebruik
		{
			get { return mGebruik; }
			set { mGebruik = value; }
		}

		/// <summary>
		/// Starts as an empty string, not null. Code that checks for "no table chosen" sees an
		/// empty value here, not a missing one.
		/// </summary>
		private string mKlimaatTabel;

		public string KlimaatTabel
		{
			get { return mKlimaatTabel; }
			set { mKlimaatTabel = value; }
		}

		public EzieInvoer()
		{
			mGebouw = new EzieInvoerGebouw();
			mInstallaties = new EzieInvoerInstallaties();
			mGebruik = new EzieInvoerGebruik();
			mKlimaatTabel = String.Empty;
		}
	}

	/// <summary>
	/// Building-level input. Each of its lists starts empty and Serre starts null. The description
	/// is an empty string, and the numeric fields start at zero, except the dwelling count.
	/// </summary>
	public class EzieInvoerGebouw
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		/// <summary>
		/// Defaults to 0. Nothing here derives this value from the construction parts, so it stays
		/// independent of Constructiedelen unless a caller sets it.
		/// </summary>
		private double mAgTotaal;

		public double AgTotaal
		{
			get { return mAgTotaal; }
			set { mAgTotaal = value; }
		}

		/// <summary>
		/// Defaults to 1, while AantalBouwlagen defaults to 0. A default building therefore counts
		/// as one dwelling with no floor count entered.
		/// </summary>
		private int mAantalWooneenheden;

		public int AantalWooneenheden
		{
			get { return mAantalWooneenheden; }
			set { mAantalWooneenheden = value; }
		}

		private int mAantalBouwlagen;

		public int AantalBouwlagen
		{
			get { return mAantalBouwlagen; }
			set { mAantalBouwlagen = value; }
		}

		/// <summary>
		/// Set explicitly in the constructor, together with Ligging and Luchtlekheid. The default
		/// does not depend on which enum member has the underlying value zero.
		/// </summary>
		private EzieBouwtype mBouwtype;

		public EzieBouwtype Bouwtype
		{
			get { return mBouwtype; }
			set { mBouwtype = value; }
		}

		private EzieLigging mLigging;

		public EzieLigging Ligging
		{
			get { return mLigging; }
			set { mLigging = value; }
		}

		private EzieLuchtlekheid mLuchtlekheid;

		public EzieLuchtlekheid Luchtlekheid
		{
			get { return mLuchtlekheid; }
			set { mLuchtlekheid = value; }
		}

		/// <summary>
		/// Lengte, Hoogte and Breedte have no initial value in the constructor, so they hold the
		/// double default of 0 until set.
		/// </summary>
		private double mLengte;

		public double Lengte
		{
			get { return mLengte; }
			set { mLengte = value; }
		}

		private double mHoogte;

		public double Hoogte
		{
			get { return mHoogte; }
			set { mHoogte = value; }
		}

		private double mBreedte;

		public double Breedte
		{
			get { return mBreedte; }
			set { mBreedte = value; }
		}

		/// <summary>
		/// Geveltype and Gebouwtype are not set in the constructor. They start as whichever enum
		/// member has the underlying value zero, unlike Bouwtype, Ligging and Luchtlekheid, which
		/// are chosen explicitly.
		/// </summary>
		private EzieGeveltype mGeveltype;

		public EzieGeveltype Geveltype
		{
			get { return mGeveltype; }
			set { mGeveltype = value; }
		}

		private EzieGebouwtype mGebouwtype;

		public EzieGebouwtype Gebouwtype
		{
			get { return mGebouwtype; }
			set { mGebouwtype = value; }
		}

		/// <summary>
		/// Construction parts that belong directly to the building. Parts on a conservatory go in
		/// Serre.Constructiedelen, which is a separate list. Replacing this list through the setter
		/// keeps the caller's list object, so later changes to that list show up here.
		/// </summary>
		private List<EzieInvoerConstructiedeel> mConstructiedelen;

		public List<EzieInvoerConstructiedeel> Constructiedelen
		{
			get { return mConstructiedelen; }
			set { mConstructiedelen = value; }
		}

		/// <summary>
		/// The LD and LS thermal bridges are kept in two separate lists of different types. A
		/// consumer must read both lists to see every bridge on the building.
		/// </summary>
		private List<EzieInvoerKoudebrugLD> mKoudebruggenLD;

		public List<EzieInvoerKoudebrugLD> KoudebruggenLD
		{
			get { return mKoudebruggenLD; }
			set { mKoudebruggenLD = value; }
		}

		private List<EzieInvoerKoudebrugLS> mKoudebruggenLS;

		public List<EzieInvoerKoudebrugLS> KoudebruggenLS
		{
			get { return mKoudebruggenLS; }
			set { mKoudebruggenLS = value; }
		}

		/// <summary>
		/// Left null by the constructor, unlike the lists. Any code that reaches into Serre's lists
		/// has to handle the null case first.
		/// </summary>
		private EzieInvoerSerre mSerre;

		public EzieInvoerSerre Serre
		{
			get { return mSerre; }
			set { mSerre = value; }
		}

		/// <summary>
		/// The four glass percentages all start at 0.0. Nothing makes them add up to any total or
		/// stay within 0 to 100.
		/// </summary>
		private double mPercentageBlankEnkelGlas;

		public double PercentageBlankEnkelGlas
		{
			get { return mPercentageBlankEnkelGlas; }
			set { mPercentageBlankEnkelGlas = value; }
		}

		private double mPercentageBlankDubbelGlas;

		public double PercentageBlankDubbelGlas
		{
			get { return mPercentageBlankDubbelGlas; }
			set { mPercentageBlankDubbelGlas = value; }
		}

		private double mPercentageReflecterendGlas;

		public double PercentageReflecterendGlas
		{
			get { return mPercentageReflecterendGlas; }
			set { mPercentageReflecterendGlas = value; }
		}

		private double mPercentageOverigGlas;

		public double PercentageOverigGlas
		{
			get { return mPercentageOverigGlas; }
			set { mPercentageOverigGlas = value; }
		}

		/// <summary>
		/// Starts at 0, like the per-part Ggl values on EzieInvoerConstructiedeel.
		/// </summary>
		private double mGglOverig;

		public double GglOverig
		{
			get { return mGglOverig; }
			set { mGglOverig = value; }
		}

		/// <summary>
		/// The field name mAwsBuren backs the property ScheidingsoppervlakBuren. A search for one
		/// name will not find the other.
		/// </summary>
		private double mAwsBuren;

		public double ScheidingsoppervlakBuren
		{
			get { return mAwsBuren; }
			set { mAwsBuren = value; }
		}

		private double mUwaardeBuren;

		public double UwaardeBuren
		{
			get { return mUwaardeBuren; }
			set { mUwaardeBuren = value; }
		}

		/// <summary>
		/// Sets every field, including ones that already default to zero or null. This makes the
		/// initial state readable in one place.
		/// </summary>
		public EzieInvoerGebouw()
		{
			mOmschrijving = String.Empty;
			mAgTotaal = 0;
			mAantalWooneenheden = 1;
			mAantalBouwlagen = 0;
			mBouwtype = EzieBouwtype.Traditioneel;
			mLigging = EzieLigging.Gemiddeld;
			mLuchtlekheid = EzieLuchtlekheid.Gemiddeld;
			mConstructiedelen = new List<EzieInvoerConstructiedeel>();
			mKoudebruggenLD = new List<EzieInvoerKoudebrugLD>();
			mKoudebruggenLS = new List<EzieInvoerKoudebrugLS>();
			mSerre = null;
			mPercentageBlankEnkelGlas = 0.0;
			mPercentageBlankDubbelGlas = 0.0;
			mPercentageReflecterendGlas = 0.0;
			mPercentageOverigGlas = 0.0;
			mGglOverig = 0;
			mAwsBuren = 0;
			mUwaardeBuren = 0;
		}
	}

	/// <summary>
	/// One construction part. The same type is used in both the building's list and the
	/// conservatory's list. Most numeric fields default to 0; Helling and the two shading factors
	/// do not.
	/// </summary>
	public class EzieInvoerConstructiedeel
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private EzieConstructiedeelType mConstructiedeelType;

		public EzieConstructiedeelType ConstructiedeelType
		{
			get { return mConstructiedeelType; }
			set { mConstructiedeelType = value; }
		}

		private EzieBegrenzing mBegrenzing;

		public EzieBegrenzing Begrenzing
		{
			get { return mBegrenzing; }
			set { mBegrenzing = value; }
		}

		/// <summary>
		/// Stored for every part whatever its type or boundary. Nothing here ties it to a
		/// particular Begrenzing value.
		/// </summary>
		private double mHoogteKruipruimte;

		public double HoogteKruipruimte
		{
			get { return mHoogteKruipruimte; }
			set { mHoogteKruipruimte = value; }
		}

		private double mOppervlakte;

		public double Oppervlakte
		{
			get { return mOppervlakte; }
			set { mOppervlakte = value; }
		}

		private double mHelling;

		public double Helling
		{
			get { return mHelling; }
			set { mHelling = value; }
		}

		private EzieOrientatie mOrientatie;

		public EzieOrientatie Orientatie
		{
			get { return mOrientatie; }
			set { mOrientatie = value; }
		}

		/// <summary>
		/// RcWaarde and UWaarde are stored independently and both start at 0. Nothing keeps the two
		/// consistent with each other.
		/// </summary>
		private double mRcWaarde;

		public double RcWaarde
		{
			get { return mRcWaarde; }
			set { mRcWaarde = value; }
		}

		private double mUWaarde;

		public double UWaarde
		{
			get { return mUWaarde; }
			set { mUWaarde = value; }
		}

		/// <summary>
		/// Kept apart from Oppervlakte, and nothing checks that it is no larger than Oppervlakte.
		/// </summary>
		private double mOppervlakteGlas;

		public double OppervlakteGlas
		{
			get { return mOppervlakteGlas; }
			set { mOppervlakteGlas = value; }
		}

		private double mGgl;

		public double Ggl
		{
			get { return mGgl; }
			set { mGgl = value; }
		}

		private EzieZonwering mZonwering;

		public EzieZonwering Zonwering
		{
			get { return mZonwering; }
			set { mZonwering = value; }
		}

		private double mBeschaduwingsreductiefactorWarmte;

		public double BeschaduwingsreductiefactorWarmte
		{
			get { return mBeschaduwingsreductiefactorWarmte; }
			set { mBeschaduwingsreductiefactorWarmte = value; }
		}

		private double mBeschaduwingsreductiefactorKoude;

		public double BeschaduwingsreductiefactorKoude
		{
			get { return mBeschaduwingsreductiefactorKoude; }
			set { mBeschaduwingsreductiefactorKoude = value; }
		}

		/// <summary>
		/// By default a part is a Wand bounded by Buiten and facing N, with zero area and no
		/// shading type.
		/// </summary>
		public EzieInvoerConstructiedeel()
		{
			mOmschrijving = String.Empty;
			mConstructiedeelType = EzieConstructiedeelType.Wand;
			mBegrenzing = EzieBegrenzing.Buiten;
			mHoogteKruipruimte = 0;
			mOppervlakte = 0;
			// Helling starts at 90 rather than 0. Code that reads a default part gets 90 here,
			// while every other numeric field except the two shading factors reads 0.
			mHelling = 90;
			mOrientatie = EzieOrientatie.N;
			mRcWaarde = 0;
			mUWaarde = 0;
			mOppervlakteGlas = 0;
			mGgl = 0;
			mZonwering = EzieZonwering.Geen;
			// Both shading factors start at 1, not 0. A part whose shading is never set therefore
			// carries 1 in both fields.
			mBeschaduwingsreductiefactorWarmte = 1;
			mBeschaduwingsreductiefactorKoude = 1;
		}
	}

	/// <summary>
	/// Thermal bridge with one length and a single coefficient.
	/// </summary>
	public class EzieInvoerKoudebrugLD
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private double mLengte;

		public double Lengte
		{
			get { return mLengte; }
			set { mLengte = value; }
		}

		private double mWarmtedoorgangscoefficient;

		public double Warmtedoorgangscoefficient
		{
			get { return mWarmtedoorgangscoefficient; }
			set { mWarmtedoorgangscoefficient = value; }
		}

		public EzieInvoerKoudebrugLD()
		{
			mOmschrijving = String.Empty;
			mLengte = 0;
			mWarmtedoorgangscoefficient = 0;
		}
	}

	/// <summary>
	/// Thermal bridge with a length, separate coefficients for Grond and Buiten, and a
	/// ventilation-opening area. All of these start at 0.
	/// </summary>
	public class EzieInvoerKoudebrugLS
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private double mLengte;

		public double Lengte
		{
			get { return mLengte; }
			set { mLengte = value; }
		}

		private double mWarmtedoorgangscoefficientGrond;

		public double WarmtedoorgangscoefficientGrond
		{
			get { return mWarmtedoorgangscoefficientGrond; }
			set { mWarmtedoorgangscoefficientGrond = value; }
		}

		private double mWarmtedoorgangscoefficientBuiten;

		public double WarmtedoorgangscoefficientBuiten
		{
			get { return mWarmtedoorgangscoefficientBuiten; }
			set { mWarmtedoorgangscoefficientBuiten = value; }
		}

		private double mOppervlakteVentilatieopeningen;

		public double OppervlakteVentilatieopeningen
		{
			get { return mOppervlakteVentilatieopeningen; }
			set { mOppervlakteVentilatieopeningen = value; }
		}

		public EzieInvoerKoudebrugLS()
		{
			mOmschrijving = String.Empty;
			mLengte = 0;
			mWarmtedoorgangscoefficientGrond = 0;
			mWarmtedoorgangscoefficientBuiten = 0;
			mOppervlakteVentilatieopeningen = 0;
		}
	}

	/// <summary>
	/// Conservatory attached to a building. Its constructor creates its own empty lists, so once
	/// attached it can be iterated without null checks, unless a setter replaces a list with null.
	/// </summary>
	public class EzieInvoerSerre
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private List<EzieInvoerConstructiedeel> mConstructiedelen;

		public List<EzieInvoerConstructiedeel> Constructiedelen
		{
			get { return mConstructiedelen; }
			set { mConstructiedelen = value; }
		}

		private List<EzieInvoerKoudebrugLD> mKoudebruggenLD;

		public List<EzieInvoerKoudebrugLD> KoudebruggenLD
		{
			get { return mKoudebruggenLD; }
			set { mKoudebruggenLD = value; }
		}

		private List<EzieInvoerKoudebrugLS> mKoudebruggenLS;

		public List<EzieInvoerKoudebrugLS> KoudebruggenLS
		{
			get { return mKoudebruggenLS; }
			set { mKoudebruggenLS = value; }
		}

		/// <summary>
		/// The two percentages and Ggl start at 0. Nothing limits their range.
		/// </summary>
		private double mPercentageGeveloppervlak;

		public double PercentageGeveloppervlak
		{
			get { return mPercentageGeveloppervlak; }
			set { mPercentageGeveloppervlak = value; }
		}

		private double mPercentageTransparanteDelen;

		public double PercentageTransparanteDelen
		{
			get { return mPercentageTransparanteDelen; }
			set { mPercentageTransparanteDelen = value; }
		}

		private double mGgl;

		public double Ggl
		{
			get { return mGgl; }
			set { mGgl = value; }
		}

		public EzieInvoerSerre()
		{
			mOmschrijving = String.Empty;
			mConstructiedelen = new List<EzieInvoerConstructiedeel>();
			mKoudebruggenLD = new List<EzieInvoerKoudebrugLD>();
			mKoudebruggenLS = new List<EzieInvoerKoudebrugLS>();
			mPercentageGeveloppervlak = 0;
			mPercentageTransparanteDelen = 0;
			mGgl = 0;
		}
	}

	/// <summary>
	/// Usage input. Its four lists of persons, lighting, appliances and cooking appliances start
	/// empty. The percentages and counts start at 0, and the shower-head and toilet settings are
	/// set to explicit enum members.
	/// </summary>
	public class EzieInvoerGebruik
	{
		private List<EzieInvoerPersoon> mPersonen;

		public List<EzieInvoerPersoon> Personen
		{
			get { return mPersonen; }
			set { mPersonen = value; }
		}

		private List<EzieInvoerVerlichting> mVerlichting;

		public List<EzieInvoerVerlichting> Verlichting
		{
			get { return mVerlichting; }
			set { mVerlichting = value; }
		}

		private List<EzieInvoerApparaat> mApparaten;

		public List<EzieInvoerApparaat> Apparaten
		{
			get { return mApparaten; }
			set { mApparaten = value; }
		}

		/// <summary>
		/// Holds EzieInvoerKookApparaat items, which are a different type from the Apparaten items.
		/// Cooking appliances are kept in their own list.
		/// </summary>
		private List<EzieInvoerKookApparaat> mKookApparaten;

		public List<EzieInvoerKookApparaat> KookApparaten
		{
			get { return mKookApparaten; }
			set { mKookApparaten = value; }
		}

		private double mPercentageBinnendeurenOpen;

		public double PercentageBinnendeurenOpen
		{
			get { return mPercentageBinnendeurenOpen; }
			set { mPercentageBinnendeurenOpen = value; }
		}

		private double mPercentageGordijnenOpen;

		public double PercentageGordijnenOpen
		{
			get { return mPercentageGordijnenOpen; }
			set { mPercentageGordijnenOpen = value; }
		}

		private double mPercentageZonweringOpen;

		public double PercentageZonweringOpen
		{
			get { return mPercentageZonweringOpen; }
			set { mPercentageZonweringOpen = value; }
		}

		/// <summary>
		/// The three counts are typed double rather than int, so fractional values can be stored.
		/// </summary>
		private double mAantalKeerNatReinigen;

		public double AantalKeerNatReinigen
		{
			get { return mAantalKeerNatReinigen; }
			set { mAantalKeerNatReinigen = value; }
		}

		private double mAantalKeerHandafwas;

		public double AantalKeerHandafwas
		{
			get { return mAantalKeerHandafwas; }
			set { mAantalKeerHandafwas = value; }
		}

		private double mAantalKeerHandwas;

		public double AantalKeerHandwas
		{
			get { return mAantalKeerHandwas; }
			set { mAantalKeerHandwas = value; }
		}

		private double mGebruikDouche;

		public double GebruikDouche
		{
			get { return mGebruikDouche; }
			set { mGebruikDouche = value; }
		}

		private EzieDouchekopType mTypeDouchekop;

		public EzieDouchekopType TypeDouchekop
		{
			get { return mTypeDouchekop; }
			set { mTypeDouchekop = value; }
		}

		private double mGebruikBad;

		public double GebruikBad
		{
			get { return mGebruikBad; }
			set { mGebruikBad = value; }
		}

		/// <summary>
		/// The field name mTypeSpoelbegrenzerToilet backs the property TypeSpoelbegrenzer, whose
		/// name drops the Toilet suffix.
		/// </summary>
		private EzieSpoelbegrenzerType mTypeSpoelbegrenzerToilet;

		public EzieSpoelbegrenzerType TypeSpoelbegrenzer
		{
			get { return mTypeSpoelbegrenzerToilet; }
			set { mTypeSpoelbegrenzerToilet = value; }
		}

		public EzieInvoerGebruik()
		{
			mPersonen = new List<EzieInvoerPersoon>();
			mVerlichting = new List<EzieInvoerVerlichting>();
			mApparaten = new List<EzieInvoerApparaat>();
			mKookApparaten = new List<EzieInvoerKookApparaat>();
			mPercentageBinnendeurenOpen = 0;
			mPercentageGordijnenOpen = 0;
			mPercentageZonweringOpen = 0;
			mAantalKeerNatReinigen = 0;
			mAantalKeerHandafwas = 0;
			mAantalKeerHandwas = 0;
			mGebruikDouche = 0;
			mTypeDouchekop = EzieDouchekopType.Traditioneel;
			mGebruikBad = 0;
			mTypeSpoelbegrenzerToilet = EzieSpoelbegrenzerType.Geen;
		}
	}

	/// <summary>
	/// One person entry. Its presence, internal heat and cold and hot water figures all start at 0,
	/// so an unfilled entry adds nothing to any sum of these fields.
	/// </summary>
	public class EzieInvoerPersoon
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private double mAanwezigheid;

		public double Aanwezigheid
		{
			get { return mAanwezigheid; }
			set { mAanwezigheid = value; }
		}

		private double mInterneWarmte;

		public double InterneWarmte
		{
			get { return mInterneWarmte; }
			set { mInterneWarmte = value; }
		}

		private double mGebruikKoudWater;

		public double GebruikKoudWater
		{
			get { return mGebruikKoudWater; }
			set { mGebruikKoudWater = value; }
		}

		private double mGebruikWarmWater;

		public double GebruikWarmWater
		{
			get { return mGebruikWarmWater; }
			set { mGebruikWarmWater = value; }
		}

		public EzieInvoerPersoon()
		{
			mOmschrijving = String.Empty;
			mAanwezigheid = 0;
			mInterneWarmte = 0;
			mGebruikKoudWater = 0;
			mGebruikWarmWater = 0;
		}
	}

	/// <summary>
	/// Lighting entry. Aantal is an integer count while Vermogen is a double. Buitenverlichting
	/// starts false, so new entries count as indoor lighting unless flagged.
	/// </summary>
	public class EzieInvoerVerlichting
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private bool mBuitenverlichting;

		public bool Buitenverlichting
		{
			get { return mBuitenverlichting; }
			set { mBuitenverlichting = value; }
		}

		private int mAantal;

		public int Aantal
		{
			get { return mAantal; }
			set { mAantal = value; }
		}

		private double mVermogen;

		public double Vermogen
		{
			get { return mVermogen; }
			set { mVermogen = value; }
		}

		private double mPercentageInterneWarmte;

		public double PercentageInterneWarmte
		{
			get { return mPercentageInterneWarmte; }
			set { mPercentageInterneWarmte = value; }
		}

		private double mGebruik;

		public double Gebruik
		{
			get { return mGebruik; }
			set { mGebruik = value; }
		}

		public EzieInvoerVerlichting()
		{
			mOmschrijving = String.Empty;
			mBuitenverlichting = false;
			mAantal = 0;
			mVermogen = 0;
			mPercentageInterneWarmte = 0;
			mGebruik = 0;
		}
	}

	/// <summary>
	/// Appliance entry. GebruikAantal is read together with GebruikType and GebruikFrequentie,
	/// which default to Keer and Dagelijks. The four consumption fields and the internal-heat
	/// percentage start at 0.
	/// </summary>
	public class EzieInvoerApparaat
	{
		private String mOmschrijving;

		public String Omschrijving
		{
			get { return mOmschrijving; }
			set { mOmschrijving = value; }
		}

		private EzieApparaatType mApparaatType;

		public EzieApparaatType ApparaatType
		{
			get { return mApparaatType; }
			set { mApparaatType = value; }
		}

		private double mGebruikAantal;

		public double GebruikAantal
		{
			get { return mGebruikAantal; }
			set { mGebruikAantal = value; }
		}

		private EzieGebruikType mGebruikType;

		public EzieGebruikType GebruikType
		{
			get { return mGebruikType; }
			set { mGebruikType = value; }
		}

		private EzieGebruikFrequentie mGebruikFrequentie;

		public EzieGebruikFrequentie GebruikFrequentie
		{
			get { return mGebruikFrequentie; }
			set { mGebruikFrequentie = value; }
		}

		private double mVerbruikAardgas;

		public double VerbruikAardgas
		{
			get { return mVerbruikAardgas; }
			set { mVerbruikAardgas = value; }
		}

		private double mVerbruikElektriciteit;

		public double VerbruikElektriciteit
		{
			get { return mVerbruikElektriciteit; }
			set { mVerbruikElektriciteit = value; }
		}

		private double mVerbruikKoudWater;

		public double VerbruikKoudWater
		{
			get { return mVerbruikKoudWater; }
			set { mVerbruikKoudWater = value; }
		}

		private double mVerbruikWarmWater;

		public double VerbruikWarmWater
		{
			get { return mVerbruikWarmWater; }
			set { mVerbruikWarmWater = value; }
		}

		private double mPercentageInterneWarmte;

		public double PercentageInterneWarmte
		{
			get { return mPercentageInterneWarmte; }
			set { mPercentageInterneWarmte = value; }
		}

		public EzieInvoerApparaat()
		{
			mOmschrijving = String.Empty;
			mApparaatType = EzieApparaatType.Overig;
			mGebruikAantal = 0;
			mGebruikType = EzieGebruikType.Keer;
			mGebruikFrequentie = EzieGebruikFrequentie.Dagelijks;
			mVerbruikAardgas = 0;
			mVerbruikElektriciteit = 0;
			mVerbruikKoudWater = 0;
			mVerbruikWarmWater = 0;
			mPercentageInterneWarmte = 0;
		}
	}
}
