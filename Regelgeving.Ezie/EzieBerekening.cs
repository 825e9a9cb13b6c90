/*
 * Runs an Ezie energy calculation for one dwelling: it copies a building-model template read from
 * a project file, fills the copy with the values in an EzieInvoer, and passes the copy to
 * Berekening, whose EzieUitvoer becomes the result. VoerBerekeningUit holds a process-wide lock
 * and first calls OpenProjectModel, which opens and caches the template in a static field on first
 * use and then makes a fresh copy for this run. It then calls VerwerkInvoer, which walks the
 * copy's space-group tree to find anchor instances, sets properties on them, adds construction,
 * person, appliance and lamp instances, and links installation template instances to a
 * climate-system construction. The properties supply the run's inputs: ProjectPad must name an
 * existing file or the run returns false, and Uitvoer is only replaced after a run that succeeds.
 */
using CYMELIA;
using LorsaLin;
using DhDbData;
using DhDocument;
using DhGebouwModel;
using DhGeometrie;
using Regelgeving.EzieData;
using Regelgeving.NEN7120;
using System;
using System.Collections.Generic;
using System.IO;

namespace Regelgeving.Ezie
{

	/// <summary>
	/// Holds the input, the output, the file locations and the per-run model copy for one
	/// calculation; the template model and the lock are static, so they are shared by all instances
	/// in the process.
	/// </summary>
	public class EzieBerekening
	{
		#region Private and protected members

		/// <summary>
		/// The input being calculated; VerwerkInvoer also writes glazing percentages back into its
		/// Gebouw part.
		/// </summary>
		private EzieInvoer mInvoer;
		/// <summary>
		/// Result of the last successful run; a failed run leaves the previous value in place.
		/// </summary>
		private EzieUitvoer mUitvoer;
		/// <summary>
		/// Template model shared by every instance; it is opened from the first existing ProjectPad
		/// and reused afterwards for as long as its Open call succeeded, whatever path later
		/// instances hold.
		/// </summary>
		private static DhGebouwModelInfo msBronProjectModel;
		/// <summary>
		/// Working copy of the template for the current run; every property change and added
		/// instance goes here, and it is closed at the end of VoerBerekeningUit.
		/// </summary>
		private DhGebouwModelInfo mProjectModel;

		/// <summary>
		/// Folder passed to Zoektocht.Initieer by OpenMagazijn; nothing happens there unless the
		/// folder exists.
		/// </summary>
		private string mMagazijnMap;
		private string mProjectPad;
		private string mProgrammaMap;
		/// <summary>
		/// Climate file name handed unchanged to Berekening.KlimaatBestand.
		/// </summary>
		private string mKlimaatBestand;

		/// <summary>
		/// Weather-station number handed unchanged to Berekening.KlimaatStation.
		/// </summary>
		private int mWeerstationNummer;

		/// <summary>
		/// Static lock object, so calculations from different instances never run at the same time;
		/// this also serialises the first creation of the shared template.
		/// </summary>
		private static object mEzieLock = new object();

		#endregion Private and protected members

		#region Constructors

		/// <summary>
		/// Starts with an empty input and output and empty path strings; the paths must be set
		/// through the properties before a run.
		/// </summary>
		public EzieBerekening()
		{
			mInvoer = new EzieInvoer();
			mUitvoer = new EzieUitvoer();
			mProjectModel = null;
			mMagazijnMap = string.Empty;
			mProjectPad = string.Empty;
			mProgrammaMap = string.Empty;
			mKlimaatBestand = string.Empty;
		}

		/// <summary>
		/// Takes a prepared input; the path fields keep their default values until they are set
		/// through the properties.
		/// </summary>
		public EzieBerekening(EzieInvoer Invoer)
		{
			mInvoer = Invoer;
			mUitvoer = new EzieUitvoer();
		}

		#endregion Constructors

		#region Public functions

		/// <summary>
		/// Koppelen van een magazijn (omgeving, producten).
		/// </summary>
		/// <remarks>
		/// Het koppelen van een magazijn hoeft slechts één keer gedaan te worden.
		/// </remarks>
		public void OpenMagazijn()
		{
			// Only an existing folder is passed on; for a missing folder the call does nothing.
			// OpenMagazijn is the only place in this class that calls Zoektocht.Initieer, while
			// OpenProjectModel later reads Zoektocht.DBProjectID and Zoektocht.Model.
			if (Directory.Exists(mMagazijnMap)) {
				Zoektocht.Initieer(mMagazijnMap, DhDbDataManager.DhDbApplicatieType.Applicatie);
			}
		}

		/// <summary>
		/// Voer een Ezie berekening uit met de ingelezen invoer zoals gedefinieerd in de
		/// eigenschap Invoer.
		/// </summary>
		/// <returns></returns>
		public bool VoerBerekeningUit()
		{
			// Returns true only when the template copy was made and all input was applied; in
			// every other case mUitvoer keeps its previous value.
			bool result = false;
			// Everything inside runs under the shared static lock, so a second caller waits until
			// the first has finished and closed its model copy.
			lock (mEzieLock) {
				DateTime t_i = DateTime.Now;
				// Switched on before the model is opened, so it is in effect for all file checks
				// made during the run.
				DhBestandsSysteem.GebruikBestandBestaatCache(true);
				// Without a copy of the template nothing is calculated and the method returns
				// false.
				if (OpenProjectModel()) {
					if (VerwerkInvoer()) {
						// The calculation receives the filled model copy together with the climate
						// file and station number; its EzieUitvoer replaces mUitvoer.
						Berekening B = new Berekening();
						B.Gebouwmodel = mProjectModel.GebouwModel;
						B.EzieInput = mInvoer;
						B.KlimaatBestand = mKlimaatBestand;
						B.KlimaatStation = mWeerstationNummer;
						mUitvoer = B.VoerEzieBerekeningUit();
						result = true;
					}
					// The copy is closed whether or not VerwerkInvoer succeeded, so every run
					// starts from a fresh copy of the unchanged template.
					if (mProjectModel != null) {
						mProjectModel.Sluiten();
					}
				}
				// Elapsed wall time in milliseconds is written to the console for every run,
				// including failed ones.
				Console.WriteLine((DateTime.Now - t_i).TotalMilliseconds.ToString());
			}
			return result;
		}

		/// <summary>
		/// Zet de instanties van het bronnen gebouwmodel in een nieuw gebouwmodel.
		/// </summary>
		/// <returns></returns>
		private bool OpenProjectModel()
		{
			// Produces a fresh mProjectModel copied from the cached template; returns false when
			// the project file is missing or the template cannot be opened.
			bool result = false;
			// The project path must name an existing file even when the template is already
			// cached.
			if (File.Exists(mProjectPad) && !string.IsNullOrEmpty(mProjectPad)) {
				// First use in the process: the template is built from the project file, its
				// project info is read and it is opened against Zoektocht.Model.
				if (msBronProjectModel == null) {
					msBronProjectModel = new DhGebouwModelInfo(mProjectPad, Zoektocht.DBProjectID);
					msBronProjectModel.LezenProjectInfo();
					// If opening fails, msBronProjectModel is cleared so a later call tries to
					// open the template again.
					if (msBronProjectModel.Open(Zoektocht.Model, false).Resultaat) {
						result = true;
					} else {
						msBronProjectModel = null;
					}
				} else {
					// Template already cached by an earlier run, possibly from another instance,
					// so it is used as is.
					result = true;
				}
				if (result) {
					Dictionary<Guid, Guid> InstantieMap;
					// A new model is built from the shared template so changes made by this run
					// never reach the template; the returned old-to-new instance map is not used
					// afterwards.
					mProjectModel = new DhGebouwModelInfo(msBronProjectModel, out InstantieMap);
				}
			}
			return result;
		}

		/// <summary>
		/// Transfers the input into the model copy in a fixed order: locate anchor instances, set
		/// building and usage properties, add constructions and thermal bridges, derive glazing
		/// shares, then set up ventilation, hot tap water, heating, cooling, PV, persons,
		/// appliances and lighting. Returns false only when there is no opened model copy.
		/// </summary>
		private bool VerwerkInvoer()
		{
			bool result = false;
			// The model must exist and report an opened model, otherwise nothing is changed and
			// false is returned.
			if (mProjectModel != null && mProjectModel.GebouwModel.HeeftModelGeopend) {
				// Each anchor id stays Guid.Empty when the template has no matching instance; in
				// every search below a later match overwrites an earlier one, so the last match
				// found wins.
				Guid BuitenBodemId = Guid.Empty;
				Guid BuitenLuchtId = Guid.Empty;
				Guid BuitenWaterId = Guid.Empty;
				Guid SterkGeventileerdeSerreId = Guid.Empty;
				Guid GebouwTypeId = Guid.Empty;

				Guid KlimaatsysteemId = Guid.Empty;
				Guid WoonfunctieId = Guid.Empty;
				Guid WooneenheidId = Guid.Empty;
				Guid KruipruimteId = Guid.Empty;
				Guid VerblijfsruimteId = Guid.Empty;
				Guid AktiviteitId = Guid.Empty;


				// Every environment instance is a space group whose spaces are sorted into outside
				// ground, outside air and outside water; constructions later connect to these by
				// their boundary type.
				DhBasisGuidLijst lOIds = new DhBasisGuidLijst();
				lOIds.Add(DeelObjectIds.Omgeving);
				DhBasisGuidLijst OmgevingenIds = mProjectModel.GebouwModel.GeefAlleInstanties(lOIds);
				for (int i = 0; i < OmgevingenIds.Count; i++) {
					DhBasisGuidLijst Ruimten = mProjectModel.GebouwModel.GeefRuimtegroepRuimtes(OmgevingenIds[i]);
					for (int j = 0; j < Ruimten.Count; j++) {
						// Gebouwmodel is the property that returns mProjectModel.GebouwModel, so
						// these checks look at the same model as the direct calls around them.
						if (RegelgevingDataExtractor.IsBuitenBodem(Gebouwmodel, Ruimten[j])) {
							BuitenBodemId = Ruimten[j];
						} else if (RegelgevingDataExtractor.IsBuitenLucht(Gebouwmodel, Ruimten[j])) {
							BuitenLuchtId = Ruimten[j];
						} else {
							if (RegelgevingDataExtractor.IsBuitenWater(Gebouwmodel, Ruimten[j])) {
								BuitenWaterId = Ruimten[j];
							}
						}
					}
				}

				DhBasisGuidLijst BouwlagenIds;
				lOIds = new DhBasisGuidLijst();
				lOIds.Add(DeelObjectIds.GebouwType);
				// Every instance of the building-type object is visited; GebouwTypeId ends as the
				// last one, and it receives the building dimensions below.
				BouwlagenIds = mProjectModel.GebouwModel.GeefAlleInstanties(lOIds);
				for (int i = 0; i < BouwlagenIds.Count; i++) {
					Guid BouwlaagId = BouwlagenIds[i];
					GebouwTypeId = BouwlaagId;

					// Descends building type, GBO group, then either an unheated zone or an
					// energy-building group; each level is filtered by a RegelgevingDataExtractor
					// or GebouwModelDataExtractor test.
					DhBasisGuidLijst SubRuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepSubRuimtegroepen(BouwlagenIds[i]);
					for (int j = 0; j < SubRuimtegroepen.Count; j++) {
						if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, SubRuimtegroepen[j])) {
							DhBasisGuidLijst GBORuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepSubRuimtegroepen(SubRuimtegroepen[j]);
							for (int k = 0; k < GBORuimtegroepen.Count; k++) {
								// Unheated zones supply the crawl-space and strongly ventilated
								// sunroom spaces that constructions with those boundaries link to.
								if (GebouwModelDataExtractor.IsOnverwarmdeZone(mProjectModel.GebouwModel, GBORuimtegroepen[k])) {
									DhBasisGuidLijst OnverwarmdeZoneRuimten = mProjectModel.GebouwModel.GeefRuimtegroepRuimtes(GBORuimtegroepen[k]);
									for (int l = 0; l < OnverwarmdeZoneRuimten.Count; l++) {
										if (GebouwModelDataExtractor.IsKruipruimte(mProjectModel.GebouwModel, OnverwarmdeZoneRuimten[l])) {
											KruipruimteId = OnverwarmdeZoneRuimten[l];
										} else if (GebouwModelDataExtractor.IsSterkGeventileerdeSerre(mProjectModel.GebouwModel, OnverwarmdeZoneRuimten[l])) {
											SterkGeventileerdeSerreId = OnverwarmdeZoneRuimten[l];
										}
									}
								} else if (GebouwModelDataExtractor.IsEnergiegebouw(mProjectModel.GebouwModel, GBORuimtegroepen[k])) {
									DhBasisGuidLijst EnergiegebouwRuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepSubRuimtegroepen(GBORuimtegroepen[k]);
									for (int l = 0; l < EnergiegebouwRuimtegroepen.Count; l++) {
										// Inside a klimatiseringszone the rekenzone becomes
										// WooneenheidId, its woonfunctie becomes WoonfunctieId,
										// and the searches continue down to the residence space
										// and the living activity.
										if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, EnergiegebouwRuimtegroepen[l])) {
											DhBasisGuidLijst KlimaatzoneRuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepSubRuimtegroepen(EnergiegebouwRuimtegroepen[l]);
											for (int m = 0; m < KlimaatzoneRuimtegroepen.Count; m++) {
												if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, KlimaatzoneRuimtegroepen[m])) {
													WooneenheidId = KlimaatzoneRuimtegroepen[m];
													DhBasisGuidLijst RekenzoneRuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepSubRuimtegroepen(KlimaatzoneRuimtegroepen[m]);
													for (int n = 0; n < RekenzoneRuimtegroepen.Count; n++) {
														if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, RekenzoneRuimtegroepen[n])) {
															WoonfunctieId = RekenzoneRuimtegroepen[n];
															DhBasisGuidLijst UseCaseRuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneRuimtegroepen[n]);
															for (int o = 0; o < UseCaseRuimtegroepen.Count; o++) {
																DhBasisGuidLijst UseCaseRuimten = mProjectModel.GebouwModel.GeefRuimtegroepRuimtes(UseCaseRuimtegroepen[o]);
																for (int p = 0; p < UseCaseRuimten.Count; p++) {
																	// The residence space found here is where every
																	// construction, appliance and lamp added later is
																	// linked.
																	if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, UseCaseRuimten[p])) {
																		VerblijfsruimteId = UseCaseRuimten[p];
																	}
																}
															}

															// The living activity is what the person instances
															// added near the end are linked to.
															DhBasisGuidLijst AktiviteitIds = this.mProjectModel.GebouwModel.GeefRuimtegroepAktiviteiten(RekenzoneRuimtegroepen[n]);
															for (int o = 0; o < AktiviteitIds.Count; o++) {
																if (RegelgevingDataExtractor.IsAktiviteitWonen(Gebouwmodel, AktiviteitIds[o])) {
																	AktiviteitId = AktiviteitIds[o];
																}
															}
														}
													}
												}
											}
											// The spaces of the same klimatiseringszone are
											// searched for an installation room; its last
											// installation construction becomes KlimaatsysteemId,
											// to which the ventilation, tap-water, heating,
											// cooling and PV systems are linked.
											DhBasisGuidLijst InstallatieRuimtegroepen = mProjectModel.GebouwModel.GeefRuimtegroepRuimtes(EnergiegebouwRuimtegroepen[l]);
											for (int m = 0; m < InstallatieRuimtegroepen.Count; m++) {
												if (GebouwModelDataExtractor.IsInstallatieRuimte(mProjectModel.GebouwModel, InstallatieRuimtegroepen[m])) {
													DhBasisGuidLijst InstallatieRuimteConstructies = mProjectModel.GebouwModel.GeefRuimteConstructies(InstallatieRuimtegroepen[m]);
													for (int n = 0; n < InstallatieRuimteConstructies.Count; n++) {
														if (GebouwModelDataExtractor.IsInstallatieConstructie(mProjectModel.GebouwModel, InstallatieRuimteConstructies[n])) {
															KlimaatsysteemId = InstallatieRuimteConstructies[n];
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				// Building dimensions are multiplied by 1000 before they are stored, so a width of
				// 5.4 becomes 5400; the north direction and the variant are fixed values, not
				// taken from the input.
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GebouwTypeId, "breedte", mInvoer.Gebouw.Breedte * 1000);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GebouwTypeId, "hoogte", mInvoer.Gebouw.Hoogte * 1000);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GebouwTypeId, "lengte", mInvoer.Gebouw.Lengte * 1000);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GebouwTypeId, "noordrichting", 90d);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GebouwTypeId, "uitvoering", "tussenligging hellend dak");

				// Dwelling-level values go on the rekenzone held in WooneenheidId.
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "aantal wooneenheden", mInvoer.Gebouw.AantalWooneenheden);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "bouwtype W", mInvoer.Gebouw.Bouwtype.ToStringNL());
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "gebruiksoppervlakte", mInvoer.Gebouw.AgTotaal);
				// Heating and ventilation properties are only written when that installation part
				// is present in the input; otherwise the template values remain.
				if (mInvoer.Installaties.Verwarming != null) {
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "thermostaat instelling", mInvoer.Installaties.Verwarming.Thermostaatinstelling);
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "percentage onverwarmd vloeroppervlakte", mInvoer.Installaties.Verwarming.PercentageOnverwarmd);
					// The number of setback days is multiplied by 52, the weeks in a year, so 2
					// days becomes 104.
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "thermostaatverlaging", mInvoer.Installaties.Verwarming.AantalDagenThermostaatverlaging * 52);
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "nachtverlaging thermostaat", mInvoer.Installaties.Verwarming.AantalUurThermostaatverlaging);
				}
				if (mInvoer.Installaties.Ventilatie != null) {
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "percentage open ramen", mInvoer.Installaties.Ventilatie.PercentageRamenOpen);
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "dagelijkse spuiventilatie", mInvoer.Installaties.Ventilatie.UrenRamenOpen);
					// The specific air permeability is only written when positive; zero or a
					// negative value keeps the template's value.
					if (mInvoer.Installaties.Ventilatie.qv10Spec > 0) {
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WooneenheidId, "specifieke luchtdoorlatendheid", mInvoer.Installaties.Ventilatie.qv10Spec);
					}
				}

				// Usage settings go on the woonfunctie; the floor area is written here and on the
				// rekenzone.
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WoonfunctieId, "gebruiksoppervlakte", mInvoer.Gebouw.AgTotaal);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WoonfunctieId, "percentage binnendeuren open", mInvoer.Gebruik.PercentageBinnendeurenOpen);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WoonfunctieId, "percentage gordijnen/luiken open", mInvoer.Gebruik.PercentageGordijnenOpen);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WoonfunctieId, "percentage zonwering open", mInvoer.Gebruik.PercentageZonweringOpen);
				mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WoonfunctieId, "wekelijks nat reinigen", mInvoer.Gebruik.AantalKeerNatReinigen);

				// Area sums by slope and by glazing U-value, filled while the constructions are
				// walked.
				double Opp0_5 = 0;
				double Opp5_75 = 0;
				double Opp75_105 = 0;
				double OppTotaal = 0;
				double OppGlasTotaal = 0;
				double OppGlas0_28 = 0;
				double OppGlas28_47 = 0;
				double OppGlas47 = 0;
				Guid KlimaatGevelId = Guid.Empty;
				// Makes sure the ground-perimeter cold bridges are added only once, however many
				// floors the input has.
				bool PerimetersToegevoegd = false;

				// Each construction part gets a new calculation-construction instance linked to
				// the residence space and, by its boundary type, to one outside space; a boundary
				// type not listed here is linked to the residence space only.
				foreach (EzieInvoerConstructiedeel Constructie in mInvoer.Gebouw.Constructiedelen) {
					Guid RekenconstructieId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Rekenconstructie, null);
					mProjectModel.GebouwModel.KoppelConstructie(RekenconstructieId, VerblijfsruimteId);
					if (Constructie.Begrenzing == EzieBegrenzing.Buiten) {
						mProjectModel.GebouwModel.KoppelConstructie(RekenconstructieId, BuitenLuchtId);
					} else if (Constructie.Begrenzing == EzieBegrenzing.Kruipruimte) {
						mProjectModel.GebouwModel.KoppelConstructie(RekenconstructieId, KruipruimteId);
					} else if (Constructie.Begrenzing == EzieBegrenzing.Grond) {
						mProjectModel.GebouwModel.KoppelConstructie(RekenconstructieId, BuitenBodemId);
					} else if (Constructie.Begrenzing == EzieBegrenzing.SterkGeventileerdeRuimte) {
						mProjectModel.GebouwModel.KoppelConstructie(RekenconstructieId, SterkGeventileerdeSerreId);
					} else if (Constructie.Begrenzing == EzieBegrenzing.Water) {
						mProjectModel.GebouwModel.KoppelConstructie(RekenconstructieId, BuitenWaterId);
					}
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(RekenconstructieId, "naam", Constructie.Omschrijving);
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(RekenconstructieId, "oppervlakte", Constructie.Oppervlakte);
					// The orientation is converted by ToHoekLokaal before it is stored as the
					// local angle.
					mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(RekenconstructieId, "hoek lokaal", Constructie.Orientatie.ToHoekLokaal());

					// The type decides which building part is added under the calculation
					// construction: wall, frame with glass, roof or floor; any other type gets no
					// building part.
					if (Constructie.ConstructiedeelType == EzieConstructiedeelType.Wand) {
						Guid WandId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Wand);
						// The first wall becomes the wall that receives all linear cold bridges
						// after the loop.
						if (KlimaatGevelId == Guid.Empty) {
							KlimaatGevelId = WandId;
						}
						mProjectModel.GebouwModel.KoppelBouwdeel(WandId, RekenconstructieId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WandId, "naam", Constructie.Omschrijving);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WandId, "Rc-waarde", Constructie.RcWaarde);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WandId, "hellingshoek", Constructie.Helling);
						// Only walls strictly between 75 and 105 degrees count in Opp75_105, so 75
						// and 105 themselves are left out of it; every wall counts in OppTotaal.
						if (Constructie.Helling > 75 && Constructie.Helling < 105) {
							Opp75_105 = Opp75_105 + Constructie.Oppervlakte;
						}
						OppTotaal = OppTotaal + Constructie.Oppervlakte;
					} else if (Constructie.ConstructiedeelType == EzieConstructiedeelType.Raam) {
						Guid KozijnId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Kozijn);
						mProjectModel.GebouwModel.KoppelBouwdeel(KozijnId, RekenconstructieId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KozijnId, "naam", Constructie.Omschrijving);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KozijnId, "oppervlakte", Constructie.Oppervlakte);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KozijnId, "hellingshoek", Constructie.Helling);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KozijnId, "beweegbare zonwering", Constructie.Zonwering.ToString());
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KozijnId, "U-waarde", Constructie.UWaarde);
						OppGlasTotaal = OppGlasTotaal + Constructie.Oppervlakte;
						// Bins: below 2.8, from 2.8 up to and including 4.7, and above 4.7; for
						// example U 2.8 goes to OppGlas28_47 and U 4.71 to OppGlas47.
						if (Constructie.UWaarde < 2.8) {
							OppGlas0_28 = OppGlas0_28 + Constructie.Oppervlakte;
						} else if (Constructie.UWaarde <= 4.7) {
							OppGlas28_47 = OppGlas28_47 + Constructie.Oppervlakte;
						} else {
							OppGlas47 = OppGlas47 + Constructie.Oppervlakte;
						}

						Guid GlasId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Glas);
						mProjectModel.GebouwModel.KoppelOnderdeel(GlasId, "glas", KozijnId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GlasId, "daglichtoppervlakte", Constructie.OppervlakteGlas);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GlasId, "ZTA waarde", Constructie.Ggl);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GlasId, "U-waarde", Constructie.UWaarde);
					} else if (Constructie.ConstructiedeelType == EzieConstructiedeelType.Dak) {
						Guid DakId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Dak);
						mProjectModel.GebouwModel.KoppelBouwdeel(DakId, RekenconstructieId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(DakId, "naam", Constructie.Omschrijving);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(DakId, "Rc-waarde", Constructie.RcWaarde);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(DakId, "hellingshoek", Constructie.Helling);
						// Roof slopes above 5 and up to 75 go to Opp5_75, slopes up to and
						// including 5 to Opp0_5, and steeper roofs to neither; every roof counts
						// in OppTotaal.
						if (Constructie.Helling > 5 && Constructie.Helling <= 75) {
							Opp5_75 = Opp5_75 + Constructie.Oppervlakte;
						} else if (Constructie.Helling <= 5) {
							Opp0_5 = Opp0_5 + Constructie.Oppervlakte;
						}
						OppTotaal = OppTotaal + Constructie.Oppervlakte;
					} else if (Constructie.ConstructiedeelType == EzieConstructiedeelType.Vloer) {
						Guid VloerId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Vloer);
						mProjectModel.GebouwModel.KoppelBouwdeel(VloerId, RekenconstructieId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VloerId, "naam", Constructie.Omschrijving);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VloerId, "Rc-waarde", Constructie.RcWaarde);
						// Every floor writes its crawl-space height, multiplied by 1000, to the
						// same crawl-space instance, so the value from the last floor in the list
						// remains.
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KruipruimteId, "hoogte", Constructie.HoogteKruipruimte * 1000);

						// The full list of ground-perimeter cold bridges is added once, under the
						// first floor element.
						if (!PerimetersToegevoegd) {
							PerimetersToegevoegd = true;
							// All KoudebruggenLS entries are attached to the first floor, each
							// with its length multiplied by 1000 and both its outside and ground
							// psi values.
							foreach (EzieInvoerKoudebrugLS Koudebrug in mInvoer.Gebouw.KoudebruggenLS) {
								Guid PerimeterId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Perimeter);
								mProjectModel.GebouwModel.KoppelOnderdeel(PerimeterId, VloerId);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(PerimeterId, "naam", Koudebrug.Omschrijving);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(PerimeterId, "lengte", Koudebrug.Lengte * 1000);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(PerimeterId, "psi-waarde", Koudebrug.WarmtedoorgangscoefficientBuiten);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(PerimeterId, "psi-waarde grond", Koudebrug.WarmtedoorgangscoefficientGrond);
							}
						}
					}
				}
				// Linear cold bridges need a wall to hang on; when the input has no wall,
				// KoudebruggenLD is ignored entirely.
				if (KlimaatGevelId != Guid.Empty) {
					foreach (EzieInvoerKoudebrugLD Koudebrug in mInvoer.Gebouw.KoudebruggenLD) {
						Guid KoudebrugId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Koudebrug);
						mProjectModel.GebouwModel.KoppelOnderdeel(KoudebrugId, KlimaatGevelId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KoudebrugId, "naam", Koudebrug.Omschrijving);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KoudebrugId, "lengte", Koudebrug.Lengte * 1000);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(KoudebrugId, "psi-waarde", Koudebrug.Warmtedoorgangscoefficient);
					}
				}
				// Shares are only computed when there is glazing, which avoids dividing by zero;
				// with areas 6 (U 1.2), 3 (U 3.0) and 1 (U 5.2) the total is 10, giving reflective
				// 60, double 30, single 10, and a remainder of 0 for the rest.
				if (OppGlasTotaal > 0) {
					mInvoer.Gebouw.PercentageBlankEnkelGlas = OppGlas47 / OppGlasTotaal * 100;
					mInvoer.Gebouw.PercentageBlankDubbelGlas = OppGlas28_47 / OppGlasTotaal * 100;
					mInvoer.Gebouw.PercentageReflecterendGlas = OppGlas0_28 / OppGlasTotaal * 100;
					mInvoer.Gebouw.PercentageOverigGlas = (OppGlasTotaal - OppGlas47 - OppGlas28_47 - OppGlas0_28) / OppGlasTotaal * 100;
				}

				// WTWId stays empty unless a heat-recovery variant is chosen and its template part
				// exists.
				Guid VentilatiesysteemId = Guid.Empty;
				Guid WTWId = Guid.Empty;
				if (mInvoer.Installaties.Ventilatie != null) {
					// Maps each variant to one of the fixed ventilation-system template instances;
					// a variant not listed leaves the id empty and skips all ventilation settings
					// below.
					switch (mInvoer.Installaties.Ventilatie.Systeemvariant) {
						case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_met_doorspoelen_met_open_ramen:
						case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_zonder_ventilator:
						case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_met_windvang:
						case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_met_infiltratielucht:
							VentilatiesysteemId = EzieInstantieIds.VentilatiesysteemNatToeNatAf;
							break;
						case EzieVentilatieSysteem.Systeem_B_Natuurlijke_toevoer_met_ventilator:
						case EzieVentilatieSysteem.Systeem_C_Natuurlijke_toevoer_met_centrale_regeling:
						case EzieVentilatieSysteem.Systeem_D_Mechanische_toevoer:
							VentilatiesysteemId = EzieInstantieIds.VentilatiesysteemMechToeNatAf;
							break;
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Brink:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Cool_Breeze:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Lemmens:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Indevesni:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Peha:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Vestilia:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_VHbouw:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Siebe:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Minkta:
						case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Wagro:
							VentilatiesysteemId = EzieInstantieIds.VentilatiesysteemNatToeMechAf;
							break;
						case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_Brink:
						case EzieVentilatieSysteem.Systeem_D_CO2_tijd_en_CO2_gestuurd_zone_Wagro_ECDC_II:
						case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_Cool_Breeze:
						case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_Vestilia:
						case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_II_Vestilia:
							VentilatiesysteemId = EzieInstantieIds.VentilatiesysteemMechToeMechAfZonderWTW;
							break;
						case EzieVentilatieSysteem.Systeem_C_met_WTW_centraal:
						case EzieVentilatieSysteem.Systeem_C_met_WTW_centraal_Brink:
						case EzieVentilatieSysteem.Systeem_C_met_WTW_centraal_Vestilia:
							VentilatiesysteemId = EzieInstantieIds.VentilatiesysteemMechToeMechAfMetWTW;
							// For the central and decentral heat-recovery templates, the first
							// heat-recovery part found under the system receives the bypass and
							// efficiency settings.
							DhBasisGuidLijst WTWLijst = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(VentilatiesysteemId, "WTW centraal");
							if (WTWLijst.Count > 0) {
								WTWId = WTWLijst[0];
							}
							break;
						case EzieVentilatieSysteem.Systeem_C_met_WTW_decentraal:
							VentilatiesysteemId = EzieInstantieIds.VentilatiesysteemMechToeMechAfDecMetWTW;
							DhBasisGuidLijst DecWTWLijst = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(VentilatiesysteemId, "WTW decentraal");
							if (DecWTWLijst.Count > 0) {
								WTWId = DecWTWLijst[0];
							}
							break;
					}
					if (VentilatiesysteemId != Guid.Empty) {
						// Sets the control mode for each variant as a fixed text; variants sharing
						// a template instance can still get different control modes.
						switch (mInvoer.Installaties.Ventilatie.Systeemvariant) {
							case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_met_doorspoelen_met_open_ramen:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "handmatig");
								break;
							case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_zonder_ventilator:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruksturing toevoer Δp=< 1 Pa");
								break;
							case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_met_windvang:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruksturing toevoer 1 <Δp=< 5 Pa");
								break;
							case EzieVentilatieSysteem.Systeem_A_Natuurlijke_toevoer_met_infiltratielucht:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruksturing toevoer 5 <Δp=< 10 Pa");
								break;
							case EzieVentilatieSysteem.Systeem_B_Natuurlijke_toevoer_met_ventilator:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "handmatig");
								break;
							case EzieVentilatieSysteem.Systeem_C_Natuurlijke_toevoer_met_centrale_regeling:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "tijdsturing");
								break;
							case EzieVentilatieSysteem.Systeem_D_Mechanische_toevoer:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "CO2-sturing");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Brink:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "handmatig");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Cool_Breeze:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruksturing toevoer Δp=< 1 Pa");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Lemmens:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruksturing toevoer 1 <Δp=< 5 Pa");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Indevesni:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruksturing toevoer 5 <Δp=< 10 Pa");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Peha:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "tijdsturing");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Vestilia:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruk(toevoer)sturing met tijdsturing afvoer");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_VHbouw:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "tijdsturing toe- en afvoer");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Siebe:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruk(toevoer)sturing met CO2-sturing afvoer");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Minkta:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "CO2-sturing");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_CO2_regeling_Wagro:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "winddruk(toevoer)sturing met CO2-sturing afvoer per VR");
								break;
							case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_Brink:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "handmatig");
								break;
							case EzieVentilatieSysteem.Systeem_D_CO2_tijd_en_CO2_gestuurd_zone_Wagro_ECDC_II:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "CO2-sturing");
								break;
							case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_Cool_Breeze:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "tijdsturing");
								break;
							case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_Vestilia:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "tijdsturing (2 of meer zones)");
								break;
							case EzieVentilatieSysteem.Systeem_D_CO2_winddrukgestuurd_II_Vestilia:
							case EzieVentilatieSysteem.Systeem_C_met_WTW_decentraal:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "CO2-sturing (2 of meer zones)");
								break;
							case EzieVentilatieSysteem.Systeem_C_met_WTW_centraal:
							case EzieVentilatieSysteem.Systeem_C_met_WTW_centraal_Brink:
							case EzieVentilatieSysteem.Systeem_C_met_WTW_centraal_Vestilia:
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VentilatiesysteemId, "bediening", "geen");
								break;
						}
						// The input's airtightness class goes on the first distribution-system
						// part, if the template has one.
						DhBasisGuidLijst DistributiesysteemLijst = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(VentilatiesysteemId, "distributiesysteem");
						if (DistributiesysteemLijst.Count > 0) {
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(DistributiesysteemLijst[0], "luchtdichtheidsklasse", mInvoer.Installaties.Ventilatie.Luchtdichtheidsklasse.ToString());
						}

						if (WTWId != Guid.Empty) {
							// The bypass share is divided by 100, so 25 becomes 0.25.
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WTWId, "bypassaandeel", mInvoer.Installaties.Ventilatie.Bypassaandeel / 100);
							DhBasisGuidLijst WTWIds = mProjectModel.GebouwModel.GeefOnderdeelSubOnderdelen(WTWId, "WTW");
							// Efficiency is written only when exactly one heat-recovery sub-part
							// exists; zero or several leave it untouched.
							if (WTWIds.Count == 1) {
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(WTWIds[0], "rendement", mInvoer.Installaties.Ventilatie.WTWRendement);
							}
						}

						// Ventilation is linked to the climate-system construction only after all
						// its settings are in place.
						mProjectModel.GebouwModel.KoppelBouwdeel(VentilatiesysteemId, KlimaatsysteemId);
					}
				}

				// Set to true when the preferent tap-water generator uses external heat delivery;
				// the heating section reads it to choose the shared external-delivery instance.
				bool Collectief = false;
				Guid TapwaterSysteemId = Guid.Empty;

				if (mInvoer.Installaties.Tapwater != null) {
					// Name of the relation holding the tap-water delivery part; external heat
					// delivery uses its own relation name.
					string AAS_Naam = "afgiftesysteem";
					// Only preferent generators choose the system; with several preferent
					// generators of known type the last one decides, and unknown types leave the
					// choice unchanged.
					foreach (EzieInvoerTapwaterOpwekker EzieTapwaterOpwekker in mInvoer.Installaties.Tapwater.Opwekkers) {
						if (EzieTapwaterOpwekker.Preferent) {
							switch (EzieTapwaterOpwekker.SysteemType) {
								case EzieTapwaterSysteemType.Elektrische_boiler:
									TapwaterSysteemId = EzieInstantieIds.TapwatersysteemElektroboiler;
									break;
								case EzieTapwaterSysteemType.Externe_warmtelevering:
									TapwaterSysteemId = EzieInstantieIds.KlimaatsysteemExterneWarmtelevering;
									AAS_Naam = "afgiftesysteem warmtapwater";
									Collectief = true;
									break;
								case EzieTapwaterSysteemType.Geiser:
									TapwaterSysteemId = EzieInstantieIds.TapwatersysteemGeiser;
									break;
								case EzieTapwaterSysteemType.CW_Hulpaansteking_elektrisch:
								case EzieTapwaterSysteemType.CW_Hulpaansteking_gas:
									TapwaterSysteemId = EzieInstantieIds.TapwatersysteemCW;
									break;
								case EzieTapwaterSysteemType.Combiketel_doorstroomgedeelte_CW:
								case EzieTapwaterSysteemType.Combiketel_opslaggedeelte_CW_Hulpaansteking_elektrisch:
								case EzieTapwaterSysteemType.Combiketel_opslaggedeelte_CW_Hulpaansteking_gas:
									TapwaterSysteemId = EzieInstantieIds.TapwatersysteemCombiCW;
									break;
								case EzieTapwaterSysteemType.Warmtepompboiler_H2O:
								case EzieTapwaterSysteemType.Warmtepompboiler_CO2:
									TapwaterSysteemId = EzieInstantieIds.TapwatersysteemWarmtepompboiler;
									break;
								default:
									break;
							}
						}
					}
					if (TapwaterSysteemId != Guid.Empty) {
						// The individual-system flag comes from the input's Collectief setting,
						// not from the local Collectief variable set above.
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(TapwaterSysteemId, "individueel systeem", !mInvoer.Installaties.Tapwater.Collectief);
						mProjectModel.GebouwModel.KoppelBouwdeel(TapwaterSysteemId, KlimaatsysteemId);

						// Preferent generators write to the first preferent device of the chosen
						// system and all others to its first additional device, so with several
						// additional generators the last one's values remain.
						foreach (EzieInvoerTapwaterOpwekker EzieTapwaterOpwekker in mInvoer.Installaties.Tapwater.Opwekkers) {
							Guid OpwekkerId = Guid.Empty;
							if (EzieTapwaterOpwekker.Preferent) {
								DhBasisGuidLijst lTapwaterOpwekkerIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(TapwaterSysteemId, "opwekkingstoestel, preferent");
								if (lTapwaterOpwekkerIds.Count > 0) {
									OpwekkerId = lTapwaterOpwekkerIds[0];
								}
							} else {
								DhBasisGuidLijst lTapwaterOpwekkerIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(TapwaterSysteemId, "additioneel toestel");
								if (lTapwaterOpwekkerIds.Count > 0) {
									OpwekkerId = lTapwaterOpwekkerIds[0];
								}
							}
							if (OpwekkerId != Guid.Empty) {
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "opwekkingsrendement tapwater", EzieTapwaterOpwekker.Opwekkingsrendement);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "energiedrager", EzieTapwaterOpwekker.Brandstof.ToStringNL());
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "CW-klasse", EzieTapwaterOpwekker.CWKlasse.ToStringNL());

							}
						}

						// Delivery settings are only written when the template has the delivery
						// part under the relation named in AAS_Naam.
						DhBasisGuidLijst lTapwaterSysteemIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(TapwaterSysteemId, AAS_Naam);
						if (lTapwaterSysteemIds.Count > 0) {
							// Kitchen pipe diameter is binned: up to 8, above 8 up to 10, and
							// above 10; a diameter of 9 gives the middle class.
							if (mInvoer.Installaties.Tapwater.LeidingdiameterKeuken <= 8) {
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lTapwaterSysteemIds[0], "diameter leiding aanrecht", "diameter <= 8mm");
							} else if (mInvoer.Installaties.Tapwater.LeidingdiameterKeuken <= 10) {
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lTapwaterSysteemIds[0], "diameter leiding aanrecht", "8 < diameter <= 10mm");
							} else {
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lTapwaterSysteemIds[0], "diameter leiding aanrecht", "diameter > 10mm");
							}
							// Pipe lengths are multiplied by 1000, so 4.5 becomes 4500.
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lTapwaterSysteemIds[0], "leidinglengte aanrecht", mInvoer.Installaties.Tapwater.LeidinglengteKeuken * 1000);
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lTapwaterSysteemIds[0], "leidinglengte badruimte", mInvoer.Installaties.Tapwater.LeidinglengteBad * 1000);
						}

						// A positive shower heat-recovery efficiency links the fixed shower-drain
						// template, with the efficiency multiplied by 100 (0.4 becomes 40);
						// otherwise every shower heat-recovery part already linked to the system
						// is unlinked.
						if (mInvoer.Installaties.Tapwater.RendementDWTW > 0) {
							Guid DouchepijpWTWId = EzieInstantieIds.TapwaterDouchepijpWTW;
							mProjectModel.GebouwModel.KoppelOnderdeel(DouchepijpWTWId, "douche WTW", TapwaterSysteemId);
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(DouchepijpWTWId, "rendement", mInvoer.Installaties.Tapwater.RendementDWTW * 100);
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(DouchepijpWTWId, "uitvoering", mInvoer.Installaties.Tapwater.TypeDWTW.ToStringNL());


						} else {
							DhBasisGuidLijst DouchepijpenWTW = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(TapwaterSysteemId, "douche WTW");
							for (int i = 0; i < DouchepijpenWTW.Count; i++) {
								mProjectModel.GebouwModel.OntkoppelOnderdeel(DouchepijpenWTW[i], "douche WTW", TapwaterSysteemId);
							}
						}

						// With a solar collector, the afterheater type picks the solar-system
						// template and the first collector under it gets area, slope, orientation
						// and certificate; without one, any linked solar system is unlinked.
						if (mInvoer.Installaties.Tapwater.Zonnecollector != null) {
							Guid ZonneenergiesysteemId = Guid.Empty;
							if (mInvoer.Installaties.Tapwater.Zonnecollector.Naverwarmer == EzieNaverwarmerType.Voorverwarmer) {
								ZonneenergiesysteemId = EzieInstantieIds.ZonneboilerNaverwarmerLos;
							} else if (mInvoer.Installaties.Tapwater.Zonnecollector.Naverwarmer == EzieNaverwarmerType.NaverwarmingElektriciteit) {
								ZonneenergiesysteemId = EzieInstantieIds.ZonneboilerNaverwarmerElektrisch;
							} else if (mInvoer.Installaties.Tapwater.Zonnecollector.Naverwarmer == EzieNaverwarmerType.NaverwarmingGas) {
								ZonneenergiesysteemId = EzieInstantieIds.ZonneboilerNaverwarmerGas;
							}
							if (ZonneenergiesysteemId != Guid.Empty) {
								mProjectModel.GebouwModel.KoppelOnderdeel(ZonneenergiesysteemId, "zonne-energiesysteem", TapwaterSysteemId);
								DhBasisGuidLijst ZonnecollectorIds = mProjectModel.GebouwModel.GeefOnderdeelSubOnderdelen(ZonneenergiesysteemId, "zonnecollector");
								if (ZonnecollectorIds.Count > 0) {
									mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ZonnecollectorIds[0], "apertuuroppervlakte", mInvoer.Installaties.Tapwater.Zonnecollector.Collectoroppervlakte);
									mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ZonnecollectorIds[0], "hellingshoek", mInvoer.Installaties.Tapwater.Zonnecollector.Hellingshoek);
									mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ZonnecollectorIds[0], "oriëntatie", mInvoer.Installaties.Tapwater.Zonnecollector.Orientatie.ToString());
									mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ZonnecollectorIds[0], "zonnekeur certificaat", mInvoer.Installaties.Tapwater.Zonnecollector.Zonnekeur);
								}
							}
						} else {
							DhBasisGuidLijst ZonneenergiesystemenIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(TapwaterSysteemId, "zonne-energiesysteem");
							for (int i = 0; i < ZonneenergiesystemenIds.Count; i++) {
								mProjectModel.GebouwModel.OntkoppelOnderdeel(ZonneenergiesystemenIds[i], "zonne-energiesysteem", TapwaterSysteemId);
							}
						}
					}
				}

				// Chosen from the last preferent heating generator of known type and stays empty
				// when none matches.
				Guid VerwarmingssysteemId = Guid.Empty;

				if (mInvoer.Installaties.Verwarming != null) {
					foreach (EzieInvoerVerwarmingOpwekker EzieVerwarmingOpwekker in mInvoer.Installaties.Verwarming.Opwekkers) {
						if (EzieVerwarmingOpwekker.Preferent) {
							switch (EzieVerwarmingOpwekker.ToestelType) {
								// External heat delivery shares the combined climate-system
								// instance when tap water also uses it; otherwise a heating-only
								// instance is used.
								case EzieVerwarmingToestelType.Externe_warmtelevering:
									if (Collectief) {
										VerwarmingssysteemId = EzieInstantieIds.KlimaatsysteemExterneWarmtelevering;
									} else {
										VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemExterneWarmtelevering;
									}
									break;
								case EzieVerwarmingToestelType.Direct_gestookt_gas_gestookte_luchtverwarmer:
									VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemDirectLucht;
									break;
								case EzieVerwarmingToestelType.ETA_HR_104:
								case EzieVerwarmingToestelType.HRe_107:
								case EzieVerwarmingToestelType.HR_Ketel_Anders_OIV:
								case EzieVerwarmingToestelType.Combi_Ketel:
									VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemGasHR;
									break;
								// For heat pumps the source picks the template; a source not
								// listed leaves the previous choice.
								case EzieVerwarmingToestelType.Warmtepomp:
								case EzieVerwarmingToestelType.Warmtepomp_elektrische_compressie:
									switch (EzieVerwarmingOpwekker.BronWarmtepomp) {
										case EzieWarmtepompBron.Bodem:
											VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemWarmtepompBodemWater;
											break;
										case EzieWarmtepompBron.Buitenlucht:
											VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemWarmtepompLuchtWater;
											break;
										case EzieWarmtepompBron.Grondwater:
											VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemWarmtepompGrondwaterWater;
											break;
									}
									break;
								case EzieVerwarmingToestelType.WKK_Zonder_hulpwarmteopwekking:
									VerwarmingssysteemId = EzieInstantieIds.VerwarmingssysteemWKK;
									break;
								default:
									break;
							}
						}
					}

					// The system is linked to the climate-system construction, and each generator
					// then writes to the first preferent or first additional device in the same
					// way as for tap water.
					if (VerwarmingssysteemId != Guid.Empty) {
						mProjectModel.GebouwModel.KoppelBouwdeel(VerwarmingssysteemId, KlimaatsysteemId);
						foreach (EzieInvoerVerwarmingOpwekker EzieVerwarmingOpwekker in mInvoer.Installaties.Verwarming.Opwekkers) {
							Guid OpwekkerId = Guid.Empty;
							if (EzieVerwarmingOpwekker.Preferent) {
								DhBasisGuidLijst lVerwarmingOpwekkerIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(VerwarmingssysteemId, "opwekkingstoestel, preferent");
								if (lVerwarmingOpwekkerIds.Count > 0) {
									OpwekkerId = lVerwarmingOpwekkerIds[0];
								}
							} else {
								DhBasisGuidLijst lVerwarmingOpwekkerIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(VerwarmingssysteemId, "additioneel toestel");
								if (lVerwarmingOpwekkerIds.Count > 0) {
									OpwekkerId = lVerwarmingOpwekkerIds[0];
								}
							}
							if (OpwekkerId != Guid.Empty) {
								// Heat pumps get a supply-temperature class in steps of 5 from 30
								// up to 60 degrees; 42 gives "40 < T <= 45°C", and anything above
								// 60 keeps the "T <= 70°C" default.
								if (EzieVerwarmingOpwekker.ToestelType == EzieVerwarmingToestelType.Warmtepomp || EzieVerwarmingOpwekker.ToestelType == EzieVerwarmingToestelType.Warmtepomp_elektrische_compressie) {
									string Temperatuurniveau = "T <= 70°C";
									if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 30) {
										Temperatuurniveau = "T <= 30°C";
									} else if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 35) {
										Temperatuurniveau = "30 < T <= 35°C";
									} else if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 40) {
										Temperatuurniveau = "35 < T <= 40°C";
									} else if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 45) {
										Temperatuurniveau = "40 < T <= 45°C";
									} else if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 50) {
										Temperatuurniveau = "45 < T <= 50°C";
									} else if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 55) {
										Temperatuurniveau = "50 < T <= 55°C";
									} else if (EzieVerwarmingOpwekker.Aanvoertemperatuur <= 60) {
										Temperatuurniveau = "55 < T <= 60°C";
									}
									mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "temperatuurniveau", Temperatuurniveau);
								} else {
									// All other generators get HT, or LT when the input marks a
									// low-temperature system.
									string Temperatuurniveau = "HT";
									if (mInvoer.Installaties.Verwarming.LTSysteem) {
										Temperatuurniveau = "LT";
									}
									mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "temperatuurniveau", Temperatuurniveau);
								}
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "opwekkingsrendement verwarming", EzieVerwarmingOpwekker.Opwekkingsrendement);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "energiedrager", EzieVerwarmingOpwekker.Brandstof.ToStringNL());
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "nominaal vermogen", EzieVerwarmingOpwekker.NominaalVermogen);
								mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(OpwekkerId, "ondergrens van de modulatie", EzieVerwarmingOpwekker.OndergrensModulatie);
							}
						}

						// The relation to the distribution part is named differently per template,
						// so the plain name is tried first and the heating-specific one second;
						// when neither exists the pump settings are skipped.
						string Afgifte = "distributiesysteem";
						if (!HeeftRelatie(VerwarmingssysteemId, Afgifte)) {
							Afgifte = "distributiesysteem verwarming";
						}
						if (HeeftRelatie(VerwarmingssysteemId, Afgifte)) {
							DhBasisGuidLijst lVerwarmingssysteemIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(VerwarmingssysteemId, Afgifte);

							if (lVerwarmingssysteemIds.Count > 0) {
								if (HeeftRelatie(lVerwarmingssysteemIds[0], "circulatiepomp")) {
									DhBasisGuidLijst lCirculatiepompen = mProjectModel.GebouwModel.GeefOnderdeelSubOnderdelen(lVerwarmingssysteemIds[0], "circulatiepomp");
									for (int i = 0; i < lCirculatiepompen.Count; i++) {
										string s1 = string.Empty;
										string s2 = string.Empty;
										string s3 = string.Empty;
										string s4 = string.Empty;
										string s5 = string.Empty;
										// The fifth name returned by GeefOnderdeelDeelObjecten is
										// compared in lower case; a pump whose name contains
										// "hoofdcirculatiepomp" takes the main-pump control
										// setting, every other pump the additional-pump setting.
										mProjectModel.GebouwModel.GeefOnderdeelDeelObjecten(lCirculatiepompen[i], out s1, out s2, out s3, out s4, out s5);
										bool Pompregeling = false;
										if (s5.ToLower().Contains("hoofdcirculatiepomp")) {
											Pompregeling = mInvoer.Installaties.Verwarming.PompregelingHoofdpomp;
										} else {
											Pompregeling = mInvoer.Installaties.Verwarming.PompregelingAanvullendePomp;
										}
										mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lCirculatiepompen[i], "regeling pomp", Pompregeling);
									}
								}
							}
						}
					}
				}

				// Cooling is only linked when a known system type is chosen and its generation
				// efficiency is positive.
				Guid KoelsysteemId = Guid.Empty;
				if (mInvoer.Installaties.Koeling != null) {
					switch (mInvoer.Installaties.Koeling.SysteemType) {
						case EzieKoelSysteemType.Absorptiekoeling:
							KoelsysteemId = EzieInstantieIds.KoelsysteemAbsorptie;
							break;
						case EzieKoelSysteemType.Compressiekoeling:
							// Compression cooling has separate templates for electricity and for
							// every other fuel.
							if (mInvoer.Installaties.Koeling.Brandstof == EzieBrandstof.Elektriciteit) {
								KoelsysteemId = EzieInstantieIds.KoelsysteemCompressieElektrisch;
							} else {
								KoelsysteemId = EzieInstantieIds.KoelsysteemCompressieGas;
							}
							break;
						case EzieKoelSysteemType.Dauwpuntkoeling:
							KoelsysteemId = EzieInstantieIds.KoelsysteemDauwpunt;
							break;
						case EzieKoelSysteemType.ExterneKoudelevering:
							KoelsysteemId = EzieInstantieIds.KoelsysteemExterneKoudelevering;
							break;
					}
					if (KoelsysteemId != Guid.Empty && mInvoer.Installaties.Koeling.Opwekkingsrendement > 0) {
						mProjectModel.GebouwModel.KoppelBouwdeel(KoelsysteemId, KlimaatsysteemId);
						DhBasisGuidLijst lKoelsysteemIds = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(KoelsysteemId, "opwekkingstoestel, preferent");
						if (lKoelsysteemIds.Count > 0) {
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lKoelsysteemIds[0], "opwekkingsrendement koeling", mInvoer.Installaties.Koeling.Opwekkingsrendement);
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lKoelsysteemIds[0], "energiedrager", mInvoer.Installaties.Koeling.Brandstof.ToStringNL());
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lKoelsysteemIds[0], "gebruikstemperatuur", mInvoer.Installaties.Koeling.Thermostaatinstelling);
						}
					}
				}

				// The PV system is always the fixed template instance; it is linked whenever PV
				// input exists, but panel values are only set when the template has a panels part.
				if (mInvoer.Installaties.PVsysteem != null) {

					Guid PVsysteemId = EzieInstantieIds.PVSysteem;
					mProjectModel.GebouwModel.KoppelBouwdeel(PVsysteemId, KlimaatsysteemId);
					DhBasisGuidLijst lPanelen = mProjectModel.GebouwModel.GeefBouwdeelOnderdelen(PVsysteemId, "panelen");
					if (lPanelen.Count > 0) {
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lPanelen[0], "oppervlakte", mInvoer.Installaties.PVsysteem.Oppervlakte);
						// The width is fixed at 2000 and the length derived so that width times
						// length equals the area times 1,000,000: 10 m² gives 10 × 1,000,000 /
						// 2000 = 5000.
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lPanelen[0], "breedte", 2000d);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lPanelen[0], "lengte", mInvoer.Installaties.PVsysteem.Oppervlakte * 1000000 / 2000);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lPanelen[0], "hellingshoek", mInvoer.Installaties.PVsysteem.Hellingshoek);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lPanelen[0], "oriëntatie", mInvoer.Installaties.PVsysteem.Orientatie.ToString());
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(lPanelen[0], "Watt-piek vermogen per m²", mInvoer.Installaties.PVsysteem.Piekvermogen);
					}
				}

				// Person type comes from a case-insensitive substring of the description, checked
				// in the order kind, jongere, volwassene, senior; a description matching none is
				// skipped.
				foreach (EzieInvoerPersoon EzieGebruiksgroep in mInvoer.Gebruik.Personen) {
					Guid GebruikerId = Guid.Empty;
					if (EzieGebruiksgroep.Omschrijving.ToLower().Contains("kind")) {
						GebruikerId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.PersoonKind);
					} else if (EzieGebruiksgroep.Omschrijving.ToLower().Contains("jongere")) {
						GebruikerId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.PersoonJongere);
					} else if (EzieGebruiksgroep.Omschrijving.ToLower().Contains("volwassene")) {
						GebruikerId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.PersoonVolwassene);
					} else if (EzieGebruiksgroep.Omschrijving.ToLower().Contains("senior")) {
						GebruikerId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.PersoonSenior);
					}
					if (GebruikerId != Guid.Empty) {
						mProjectModel.GebouwModel.KoppelPersoon(GebruikerId, AktiviteitId);
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(GebruikerId, "gemiddeld aantal uren thuis per dag", EzieGebruiksgroep.Aanwezigheid);
					}
				}

				// Only the five listed appliance types get an instance; any other type is skipped.
				foreach (EzieInvoerApparaat EzieApparaat in mInvoer.Gebruik.Apparaten) {
					Guid ApparaatId = Guid.Empty;
					switch (EzieApparaat.ApparaatType) {
						case EzieApparaatType.Koelkast:
							ApparaatId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Koelkast);
							break;
						case EzieApparaatType.Wasmachine:
							ApparaatId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Wasmachine);
							break;
						case EzieApparaatType.Wasdroger:
							ApparaatId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Wasdroger);
							break;
						case EzieApparaatType.Televisie:
							ApparaatId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Televisie);
							break;
						case EzieApparaatType.Computer:
							ApparaatId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Computer);
							break;
					}

					if (ApparaatId != Guid.Empty) {
						mProjectModel.GebouwModel.KoppelOnderdeel(ApparaatId, VerblijfsruimteId);
						// Consumption is divided by 1000, so 150 becomes 0.15.
						mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ApparaatId, "vermogen", EzieApparaat.VerbruikElektriciteit / 1000);
						// Only human-activity use with yearly or daily frequency, and unattended
						// use with weekly frequency, set a usage value; any other combination
						// leaves the template default.
						if (EzieApparaat.GebruikType == EzieGebruikType.Menselijke_activiteit && EzieApparaat.GebruikFrequentie == EzieGebruikFrequentie.Jaarlijks) {
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ApparaatId, "jaarlijks gebruik", EzieApparaat.GebruikAantal);
						} else if (EzieApparaat.GebruikType == EzieGebruikType.Onbeheerd && EzieApparaat.GebruikFrequentie == EzieGebruikFrequentie.Wekelijks) {
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ApparaatId, "wekelijks gebruik", EzieApparaat.GebruikAantal);
						}
						if (EzieApparaat.GebruikType == EzieGebruikType.Menselijke_activiteit && EzieApparaat.GebruikFrequentie == EzieGebruikFrequentie.Dagelijks) {
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(ApparaatId, "dagelijks gebruik", EzieApparaat.GebruikAantal);
						}
					}
				}

				// One lamp instance is added per counted lamp, so Aantal 3 adds three; zero or a
				// negative count adds none, and each lamp gets its daily use and its power divided
				// by 1000.
				foreach (EzieInvoerVerlichting EzieVerlichting in mInvoer.Gebruik.Verlichting) {
					for (int i = 0; i < EzieVerlichting.Aantal; i++) {
						Guid VerlichtingId = Guid.Empty;
						if (EzieVerlichting.Buitenverlichting) {
							VerlichtingId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Plafondlamp);
						} else {
							VerlichtingId = mProjectModel.GebouwModel.VoegInstantieToe(EzieObjectIds.Plafondlamp);
						}
						if (VerlichtingId != Guid.Empty) {
							mProjectModel.GebouwModel.KoppelOnderdeel(VerlichtingId, VerblijfsruimteId);
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VerlichtingId, "dagelijks gebruik", EzieVerlichting.Gebruik);
							mProjectModel.GebouwModel.WijzigInstantieEigenschapWaarde(VerlichtingId, "vermogen", EzieVerlichting.Vermogen / 1000);
						}
					}
				}
				result = true;
			}
			return result;
		}

		/// <summary>
		/// True when the named relation is among the relation names of the instance; it is used to
		/// choose between the two distribution relation names and to check for pumps.
		/// </summary>
		private bool HeeftRelatie(Guid InstantieId, string RelatieNaam)
		{
			return mProjectModel.GebouwModel.GeefInstantieRelatieNamen(InstantieId).Contains(RelatieNaam);
		}

		#endregion Public functions

		#region Public properties

		/// <summary>
		/// Input for the next run; VerwerkInvoer also writes the glazing percentages back into it.
		/// </summary>
		public EzieInvoer Invoer { get => mInvoer; set => mInvoer = value; }

		/// <summary>
		/// Result of the last successful run.
		/// </summary>
		public EzieUitvoer Uitvoer { get => mUitvoer; set => mUitvoer = value; }

		public string MagazijnMap { get => mMagazijnMap; set => mMagazijnMap = value; }

		public string ProjectPad { get => mProjectPad; set => mProjectPad = value; }

		/// <summary>
		/// Setting this also passes the folder to DhConfiguratie as the general program path.
		/// </summary>
		public string ProgrammaMap {
			get => mProgrammaMap;
			set {
				mProgrammaMap = value;
				DhConfiguratie.ZetAlgemeenProgrammaPad(mProgrammaMap);
			}
		}

		public string KlimaatBestand { get => mKlimaatBestand; set => mKlimaatBestand = value; }

		public int WeerstationNummer { get => mWeerstationNummer; set => mWeerstationNummer = value; }

		/// <summary>
		/// Returns the current working copy; before the first OpenProjectModel it dereferences a
		/// null mProjectModel, and after a run the copy has already been closed.
		/// </summary>
		public DhGebouwModel.DhGebouwModel Gebouwmodel => mProjectModel.GebouwModel;
		#endregion Public properties

	}
}
