/*
 * Declares the contract for a service that checks a DhGebouwModel against regulation topics, runs
 * energy-performance calculations and answers questions about which instances may be built under
 * which. Most members take the model as their first argument, and many also take a
 * RegelgevingRapport. Many return a bool and pass findings back through an out
 * RegelgevingValidatie. Many members come as overloads, where each later form adds options or
 * extra outputs. The small interfaces at the end define the shapes of ventilation points,
 * temperature-energy pairs and EPG starting points handed back through the service's out
 * parameters.
 */
using System;
using System.Collections.Generic;

using LorsaLin;
using DorviNo;
using DhGeometrie;
using Regelgeving;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;

namespace CYMELIA.RegelgevingDienst {
	using DhGebouwModel;

	/// <summary>
	/// Members are grouped by #region per topic. Results beyond the return value come back only
	/// through out parameters, so a caller must supply a variable for each one, even one it
	/// ignores.
	/// </summary>
	public interface IRegelgevingDienst {
		/// <summary>
		/// The return type is a non-nullable Guid, so this signature cannot return null for an item
		/// that is not found. The class enum and the property-type string together select one item.
		/// </summary>
		Guid GeefItemId(DhDbKlasseEnum Klasse, string bouwbesluitEigenschapType);

		/// <summary>
		/// Returns every id for one class enum as a List&lt;Guid&gt;, without the string filter
		/// that the single-item lookup above takes.
		/// </summary>
		List<Guid> GeefItemIds(DhDbKlasseEnum klasseEnum);

		/// <summary>
		/// Looks up ids by a calculation-type string and returns them in the model's own
		/// DhBasisGuidLijst type rather than a List&lt;Guid&gt;.
		/// </summary>
		DhBasisGuidLijst GeefDeelObjectIds(string bouwbesluitBerekeningType);

		/// <summary>
		/// Declared void, so there is no return value to report failure. Both the single BOID and
		/// the DOIDs list come back through out parameters, and the implementation must assign
		/// both.
		/// </summary>
		void GeefBouwobjectEnDeelobjecten(string bouwbesluitInstantieType, out Guid BOID, out DhBasisGuidLijst DOIDs);

		/// <summary>
		/// This is the check pattern used by every Voldoet member: the bool is the overall verdict,
		/// and the detailed findings come back in Resultaten.
		/// </summary>
		bool VoldoetGebieden(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		#region Bouwbesluit / NTA8800

		bool VoldoetNTA8800(DhGebouwModel Model, bool Nieuwbouw, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);
		/// <summary>
		/// Same check as the overload above, plus an explicit int Versie and a Maatwerkadvies flag.
		/// </summary>
		bool VoldoetNTA8800(DhGebouwModel Model, bool Nieuwbouw, int Versie, bool Maatwerkadvies, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		#endregion
		#region Gebouw

		/// <summary>
		/// The three EPG overloads differ only in how the norm is selected: not at all, by the
		/// NEN1068_2012 flag, or by an int NormVersie.
		/// </summary>
		bool VoldoetEPG(DhGebouwModel Model, bool UitgebreideBerekening, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);
		bool VoldoetEPG(DhGebouwModel Model, bool UitgebreideBerekening, bool NEN1068_2012, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);
		bool VoldoetEPG(DhGebouwModel Model, bool UitgebreideBerekening, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		bool VoldoetDaglicht(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		bool VoldoetGeluid(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		bool VoldoetVentilatie(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);
		/// <summary>
		/// Besides the verdict, this overload returns the supply and exhaust points as lists typed
		/// by IVentilatieToevoer and IVentilatieAfvoer, declared at the end of this file.
		/// </summary>
		bool VoldoetVentilatie(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out List<IVentilatieToevoer> ToevoerPunten, out List<IVentilatieAfvoer> AfvoerPunten);

		bool VoldoetSpui(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		bool VoldoetBrand(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		#endregion
		#region EBuddy

		/// <summary>
		/// Parameter names switch to English here. This overload takes a building Guid and two
		/// switches, UseEBuddy and UseISSO51, and returns totals as IEBuddyResults along with the
		/// validation.
		/// </summary>
		bool ExecuteEBuddy(DhGebouwModel Model, Guid GebouwId, bool UseEBuddy, bool UseISSO51, RegelgevingRapport Report, out IEBuddyResults Totals, out RegelgevingValidatie Results);

		/// <summary>
		/// Takes no building Guid and no switches, unlike ExecuteEBuddy.
		/// </summary>
		bool ExecuteEBuddyCalculation(DhGebouwModel Model, RegelgevingRapport Report, out IEBuddyResults Totals, out RegelgevingValidatie Results);

		#endregion
		#region MWA / Warmtevraag

		/// <summary>
		/// Returns the default IMWAData profiles keyed by a string name.
		/// </summary>
		Dictionary<string, IMWAData> GetDefaultMWAProfiles();

		/// <summary>
		/// Takes an array of temperature-energy pairs and returns a second array of calculated
		/// pairs. The bool reports whether the calculation succeeded.
		/// </summary>
		bool CalculateFittingGraphLines(ITemperatureEnergyPair[] monthlyTemperatureEnergy, out ITemperatureEnergyPair[] calculatedPairs);

		/// <summary>
		/// Produces, from the model and an IMWAData parameter set, both the monthly pairs and the
		/// calculated pairs. The monthly output has the same type as the input of
		/// CalculateFittingGraphLines.
		/// </summary>
		bool CalculateMWAandFittingGraphLines(DhGebouwModel buildingModel, IMWAData parametersMWA, out ITemperatureEnergyPair[] monthlyTemperatureEnergy, out ITemperatureEnergyPair[] calculatedPairs);

		#endregion
		#region Energieprestatie

		/// <summary>
		/// Returns totals as IEzieUitvoer and a CO2 emission double, alongside the validation.
		/// </summary>
		bool VoerEzieBerekeningUit(DhGebouwModel Model, bool UitgebreideBerekening, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2emissie, out RegelgevingValidatie Resultaten);

		bool VoerEzieMixBerekeningUit(DhGebouwModel Model, bool UitgebreideBerekening, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2emissie, out RegelgevingValidatie Resultaten);

		/// <summary>
		/// Same outputs as the first VoerEzieBerekeningUit, with the NEN1068_2012 norm flag added.
		/// </summary>
		bool VoerEzieBerekeningUit(DhGebouwModel Model, bool UitgebreideBerekening, bool NEN1068_2012, RegelgevingRapport Rapport, out IEzieUitvoer Totalen, out double CO2emissie, out RegelgevingValidatie Resultaten);

		/// <summary>
		/// The BerekenEPC overloads grow step by step. This one returns EPC, total use, gas,
		/// electricity, CO2 and a label string.
		/// </summary>
		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double CO2emissie, out string Energielabel);

		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, bool NEN1068_2012, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double CO2emissie, out string Energielabel);

		/// <summary>
		/// Adds heat and the two production figures, ProductieEPG and ProductieNietEPG, to the
		/// shorter overloads' outputs.
		/// </summary>
		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie, out string Energielabel);

		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, bool NEN1068_2012, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie, out string Energielabel);

		/// <summary>
		/// Takes an int NormVersie and an InclOverigVerbruik flag instead of the bool norm flag. It
		/// returns no Energielabel, unlike the overloads above.
		/// </summary>
		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, bool InclOverigVerbruik, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie);

		/// <summary>
		/// Packs all results into one EPGResultaat. The validation out parameter is named Meldingen
		/// here.
		/// </summary>
		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Meldingen, out EPGResultaat Resultaat);

		/// <summary>
		/// Returns the results as a string-keyed dictionary of doubles instead of separate out
		/// values.
		/// </summary>
		bool BerekenEPC(DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out Dictionary<string, double> Uitvoer);

		/// <summary>
		/// The only member in this region that returns an int panel count rather than a bool. It
		/// takes an EPCEis target and the same energy outputs as the NormVersie BerekenEPC
		/// overload.
		/// </summary>
		int BepaalAantalPVPanelen(DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, double EPCEis, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten, out double EPC, out double TotaalEnergiegebruik, out double Aardgas, out double Elektriciteit, out double Warmte, out double ProductieEPG, out double ProductieNietEPG, out double CO2emissie);

		/// <summary>
		/// Fills a RegelgevingEpgUitgangspunten through the out parameter. It takes no
		/// RegelgevingRapport and gives no validation output.
		/// </summary>
		bool BepaalEpgUitgangspunten(DhGebouwModel Model, out RegelgevingEpgUitgangspunten Uitgangspunten);

		string GeefEpgVersieNummer();

		#endregion
		#region Energielabel

		/// <summary>
		/// The index is the double return value, and the label comes back as an out string.
		/// </summary>
		double BerekenEpgEnergieIndex(DhGebouwModel Model, bool UitgebreidRekenen, int NormVersie, RegelgevingRapport Rapport, out string Energielabel, out RegelgevingValidatie Resultaten);

		/// <summary>
		/// Adds the OppervlaktesOmrekenen flag to the overload above.
		/// </summary>
		double BerekenEpgEnergieIndex(DhGebouwModel Model, bool UitgebreidRekenen, bool OppervlaktesOmrekenen, int NormVersie, RegelgevingRapport Rapport, out string Energielabel, out RegelgevingValidatie Resultaten);

		/// <summary>
		/// Takes a building Guid and returns an EPGResultaat instead of a label string.
		/// </summary>
		double BerekenEpgEnergieIndex(DhGebouwModel Model, Guid GebouwId, bool UitgebreidRekenen, bool OppervlaktesOmrekenen, int NormVersie, RegelgevingRapport Rapport, out RegelgevingValidatie Meldingen, out EPGResultaat Resultaat);

		/// <summary>
		/// EPA counterpart of the EPG index. Its label and findings come back in Label and
		/// Opmerkingen.
		/// </summary>
		double BerekenEPAEnergieIndex(DhGebouwModel Model, bool Uitgebreid, RegelgevingRapport Rapport, out string Label, out RegelgevingValidatie Opmerkingen);

		/// <summary>
		/// Because overwrite defaults to true, a caller that omits it asks for overwriting.
		/// </summary>
		bool SchrijfEPGXmlExport(DhGebouwModelInfo ProjectGegevens, bool overwrite = true);

		/// <summary>
		/// Same optional overwrite rule as SchrijfEPGXmlExport.
		/// </summary>
		bool SchrijfEPCheckXmlExport(DhGebouwModelInfo ProjectGegevens, bool overwrite = true);

		/// <summary>
		/// One overload works from a CSJ_code string alone; the other works from the model and a
		/// building Guid. Both also take LabelModellenPad.
		/// </summary>
		string BepaalDefinitiefEnergieLabel(string CSJ_code, string LabelModellenPad);

		string BepaalDefinitiefEnergieLabel(DhGebouwModel Model, Guid GebouwId, string LabelModellenPad);

		/// <summary>
		/// Returns a label string and also a list of four-string tuples through Kenmerken.
		/// </summary>
		string BepaalKenmerkenDefinitiefEnergieLabel(DhGebouwModel Model, Guid GebouwId, string LabelModellenPad, out List<Tuple<string, string, string, string>> Kenmerken);

		/// <summary>
		/// Unlike the definitive-label members, this takes no LabelModellenPad.
		/// </summary>
		string BepaalVoorlopigEnergieLabel(DhGebouwModel Model, Guid GebouwId);

		#endregion
		#region Overig

		/// <summary>
		/// Returns the result as a double rather than a bool, with findings through Resultaten.
		/// </summary>
		double BerekenISSO51Aansluitvermogen(DhGebouwModel Model, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		/// <summary>
		/// Returns CircularityResults directly and gives the findings through the out parameter.
		/// </summary>
		CircularityResults BerekenCirculariteit(DhGebouwModel Model, Guid GebouwId, RegelgevingRapport Rapport, out RegelgevingValidatie Resultaten);

		#endregion
		#region Opbouw

		/// <summary>
		/// Answers with the class type of the parent of the given child id.
		/// </summary>
		DhDbKlasseEnum GeefParentKlasseType(DhGebouwModel Model, Guid childId);

		bool MagOpbouw(DhGebouwModel Model, Guid OuderId, Guid KindId);
		/// <summary>
		/// Overload that adds a limit on how many children the parent may have.
		/// </summary>
		bool MagOpbouw(DhGebouwModel Model, Guid OuderId, Guid KindId, int maxAantalKinderenToegestaan);
		/// <summary>
		/// Links a child instance to a parent. The bool return reports the outcome.
		/// </summary>
		bool KoppelInstanties(DhGebouwModel Model, Guid OuderId, Guid KindId);

		/// <summary>
		/// EPG variants with the same shapes as MagOpbouw and KoppelInstanties above.
		/// </summary>
		bool MagOpbouwEPG(DhGebouwModel Model, Guid OuderId, Guid KindId);
		bool MagOpbouwEPG(DhGebouwModel Model, Guid OuderId, Guid KindId, int maxAantalKinderenToegestaan);
		bool KoppelInstantiesEPG(DhGebouwModel Model, Guid OuderId, Guid KindId);

		/// <summary>
		/// Returns two string[,] tables through out parameters, OpbouwZelfdeNivo and
		/// OpbouwOnderNivo. The per-topic variants below share this exact signature.
		/// </summary>
		void GeefMogelijkeOpbouw(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwGebieden(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwEPG(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwDaglicht(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwVentilatie(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwGeluid(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwSpui(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

		void GeefMogelijkeOpbouwBrand(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

        void GeefMogelijkeOpbouwBrandVluchtroutes(DhGebouwModel Model, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo);

        /// <summary>
        /// Returns a DhGeGeometrie for one instance rather than a bool or id.
        /// </summary>
        DhGeGeometrie GeefTeTonenGeometrieBrand(DhGebouwModel Model, Guid InstantieId);

		bool KoppelInstantiesBrand(DhGebouwModel Model, Guid OuderId, Guid KindId);

        bool KoppelInstantiesBrandVluchtroutes(DhGebouwModel Model, Guid OuderId, Guid KindId);

        #endregion
        #region Klasse type

        /// <summary>
        /// Each Is member answers a yes/no question about one instance, identified by Guid within
        /// the given model.
        /// </summary>
        bool IsGebouw(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsGBO(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsBijeenkomstfunctie(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsBijeenkomstfunctieKinderopvang(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsEnergiePrestatieGroep(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsBrandcompartiment(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsSubBrandcompartiment(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsBeschermdSubBrandcompartiment(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsRekenzone(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsVerblijfsruimte(DhGebouwModel Model, Guid RuimteId);

		bool IsLuchtBuitenBuitengeluid(DhGebouwModel Model, Guid RuimteId);

		bool IsGemeenschappelijkeFunctie(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsFunctiegebied(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsVerkeersruimte(DhGebouwModel Model, Guid ruimteId);

		bool IsBadruimte(DhGebouwModel Model, Guid ruimteId);

		bool IsToiletruimte(DhGebouwModel Model, Guid ruimteId);

		bool IsRekenconstructie(DhGebouwModel Model, Guid constructieId);
		
		bool IsBinnendeurKozijn(DhGebouwModel Model, Guid KozijnId);

		bool IsSOLRADEXKozijn(DhGebouwModel Model, Guid KozijnId);

		bool IsAbstractKozijn(DhGebouwModel Model, Guid KozijnId);

		bool IsSchil(DhGebouwModel Model, Guid SchilId);

		/// <summary>
		/// The IsBepalend variants mirror the topic split used by the Voldoet and
		/// GeefMogelijkeOpbouw members, with an extra EPA variant.
		/// </summary>
		bool IsBepalend(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendGebieden(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendEPG(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendBrand(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendDaglicht(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendGeluid(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendSpui(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendVentilatie(DhGebouwModel Model, Guid InstantieId);

		bool IsBepalendEPA(DhGebouwModel Model, Guid InstantieId);

		/// <summary>
		/// Returns a List&lt;string&gt; for one instance. The per-topic variants below share this
		/// signature.
		/// </summary>
		List<string> GeefRelevanteEigenschappen(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenGebieden(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenEPG(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenBrand(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenDaglicht(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenGeluid(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenSpui(DhGebouwModel Model, Guid InstantieId);

		List<string> GeefRelevanteEigenschappenVentilatie(DhGebouwModel Model, Guid InstantieId);

		#endregion
		#region Bestaande Bouw

		/// <summary>
		/// Takes two DhBasisGuidLijst arguments as inputs rather than outputs, and returns only a
		/// bool.
		/// </summary>
		bool BerekenBelemmeringenEnOverstekken(DhGebouwModel Model, Guid Bouwdeel, DhBasisGuidLijst Belemmeringen, DhBasisGuidLijst Overstekken);

		/// <summary>
		/// Whole-model form. The overload below restricts it to one building Guid.
		/// </summary>
		bool BerekenAlleBelemmeringenEnOverstekken(DhGebouwModel Model);

		bool BerekenAlleBelemmeringenEnOverstekken(DhGebouwModel Model, Guid GebouwId);

		#endregion
		#region Brand

		/// <summary>
		/// Returns a DhBasisGuidLijst of ids for one function id.
		/// </summary>
		DhBasisGuidLijst GeefGebieden(DhGebouwModel Model, Guid FunctieId);

		bool IsVluchtroute(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsOmgeving(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsLoopafstandGecorrigeerd(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsLoopafstandWerkelijk(DhGebouwModel Model, Guid RuimtegroepId);

		bool IsBuitenwand(DhGebouwModel Model, Guid WandId);

		bool IsDak(DhGebouwModel Model, Guid DakId);

		bool IsBeganeGrondvloer(DhGebouwModel Model, Guid VloerId);

		/// <summary>
		/// Works on two DhGeOppervlakken alone, without a model, and returns a single
		/// DhGeOppervlakken.
		/// </summary>
		DhGeOppervlakken BepaalDoorsnedeOppervlakkenHorizontaleVlakken(DhGeOppervlakken oppervlakken1, DhGeOppervlakken oppervlakken2);

		/// <summary>
		/// Returns the chosen polygons as a List&lt;DhGePolygoon&gt; from one DhGeOppervlakken.
		/// </summary>
		List<DhGePolygoon> GeefLaagsteHorizontalePolygonen(DhGeOppervlakken oppervlakken);

		#endregion
	}

	/// <summary>
	/// This is the element type of the arrays used by CalculateFittingGraphLines and
	/// CalculateMWAandFittingGraphLines. Both properties are settable doubles.
	/// </summary>
	public interface ITemperatureEnergyPair {
		double Temperature { get; set; }
		double Energy { get; set; }
	}

	/// <summary>
	/// Exhaust point: a name plus three settable flow doubles, NaarBuiten, NaarOverstroom and
	/// VanOverstroom.
	/// </summary>
	public interface IVentilatieAfvoer {
		string Naam { get; set; }
		double NaarBuiten { get; set; }
		double NaarOverstroom { get; set; }
		double VanOverstroom { get; set; }
	}

	/// <summary>
	/// Supply point: a name, a RoosterNaam, a Lengte and a Capaciteit, all settable.
	/// </summary>
	public interface IVentilatieToevoer {
		string Naam { get; set; }
		string RoosterNaam { get; set; }
		double Lengte { get; set; }
		double Capaciteit { get; set; }
	}

	/// <summary>
	/// Output type of BepaalEpgUitgangspunten. It holds eight EpgUitgangspunt lists for the
	/// building elements and five string lists, from Verwarming to Algemeen.
	/// </summary>
	public interface RegelgevingEpgUitgangspunten {
		List<EpgUitgangspunt> Gevels { get; set; }
		List<EpgUitgangspunt> Vloeren { get; set; }
		List<EpgUitgangspunt> Daken { get; set; }
		List<EpgUitgangspunt> Kozijnen { get; set; }
		List<EpgUitgangspunt> Deuren { get; set; }
		List<EpgUitgangspunt> BeglazingU { get; set; }
		List<EpgUitgangspunt> BeglazingZTA { get; set; }
		List<EpgUitgangspunt> PVPanelen { get; set; }
		List<string> Verwarming { get; set; }
		List<string> Tapwater { get; set; }
		List<string> Koeling { get; set; }
		List<string> Ventilatie { get; set; }
		List<string> Algemeen { get; set; }
	}

}
