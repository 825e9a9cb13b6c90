/*
 * Wraps one dwelling's dependency graph instance and sends option, material and site-variable
 * choices to a shared graph session, keyed by this wrapper's graph instance id; grid-parameter
 * changes are only stored locally. BatchUpdate is the main entry point. It stores grid parameters,
 * applies site changes, sets neighbour typologies and neighbour changes, and does the dwelling's
 * own changes last, optionally padded with defaults. When the session is activated, own and
 * neighbour writes are gathered as wish values and submitted in one call; otherwise each value is
 * written directly. Queries for the active option, allowed parts and materials read the same
 * session and fall back on the definition's per-typology default flags when the session holds no
 * valid value. Left and right neighbours are other wrappers that, once set, cannot be replaced by
 * a different instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.WoonConnectGraph.Helpers;
using CylaZo.WoonConnectGraph.NodeEvaluators;
using CylaZo.WoonConnectGraph.Sessies;
using CylaZo.WoningInstantie;
using GebouwdeelOptie = CylaZo.BlokDefinitie.GebouwdeelOptie;

namespace CylaZo.WoonConnectGraph
{
	public class DependencyGraphWrapperNieuw : IDependencyGraphWrapper
	{
		private DependencyGraphNieuw mDependencyGraph;
		private Woning mWoningDefinitie;
		/// <summary>
		/// Position in mWoningDefinitie.Typologieen, not a reference: ActieveTypologie resolves it
		/// on every read, so reordering that list changes which typology is active.
		/// </summary>
		private int mTypologieAsIndex;

		public IDependencyGraph DependencyGraph
		{
			get { return mDependencyGraph; }
		}

		public int DependencyGraphWrapperId { get; private set; }

		public GraphSessie GraphSessie { get; private set; }

		public int GraphInstantieId { get; private set; }

		public Dictionary<int, ApplicatieNodesListElement> ApplicatieNodeIds
		{
			get { return mDependencyGraph.ApplicatieNodeIds; }
		}

		public Dictionary<int, ApplicatieEdgesListElement> ApplicatieEdgeIds
		{
			get { return mDependencyGraph.ApplicatieEdgeIds; }
		}

		private Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<DependencyGraphWrapperNieuw>();

		private ObservableDictionary<SiteReferentie, SiteReferentieWaarde> mSiteReferentieWaardes = new ObservableDictionary<SiteReferentie, SiteReferentieWaarde>();
		/// <summary>
		/// Grid-parameter values stay in this wrapper; nothing in this class sends them to
		/// GraphSessie.
		/// </summary>
		private ObservableDictionary<string, int> mStramienParameterWaardes = new ObservableDictionary<string, int>();
		/// <summary>
		/// ZetActieveToestanden sets this to null while it replays entries, and the per-part
		/// UpdateActievetoestandenDictionary overloads check for null, so they leave it alone
		/// during the replay.
		/// </summary>
		private ObservableDictionary<Gebouwbrok, ActieveToestand> mActieveToestanden = new ObservableDictionary<Gebouwbrok, ActieveToestand>();

		/// <summary>
		/// The definition is copied from the graph straight into the field, bypassing the
		/// WoningDefinitie setter, so no definition event handlers are attached here.
		/// </summary>
		public DependencyGraphWrapperNieuw(int id, DependencyGraphNieuw dependencyGraph, int typologieAsIndex, GraphSessie graphSessie, int graphInstantieId)
		{
			DependencyGraphWrapperId = id;
			mTypologieAsIndex = typologieAsIndex;
			mWoningDefinitie = dependencyGraph.WoningDefinitie;
			mDependencyGraph = dependencyGraph;
			GraphInstantieId = graphInstantieId;
			GraphSessie = graphSessie;
		}

		public Woning WoningDefinitie
		{
			get { return mWoningDefinitie; }
			// Handlers are attached only when a different instance is assigned, so reassigning the
			// current one does not subscribe twice. Because the constructor wrote the field
			// directly, assigning that same initial instance attaches nothing.
			set
			{
				Woning tempWoningDefinitie = mWoningDefinitie;

				mWoningDefinitie = value;

				if (!ReferenceEquals(tempWoningDefinitie, mWoningDefinitie))
				{
					mWoningDefinitie.PropertyChanged += WoningDefinitie_PropertyChanged;
					mWoningDefinitie.ActieveOptieChanged += Definitie_ActieveOptieChanged;
					mWoningDefinitie.UpdateActieveOptiesNodig += Definitie_UpdateActieveOptiesNodig;
				}
			}
		}

		public ObservableDictionary<SiteReferentie, SiteReferentieWaarde> SiteReferentieWaardes
		{
			get { return mSiteReferentieWaardes; }
			set
			{
				// Only a new dictionary instance pushes every stored site value back into the
				// session; assigning the same instance does nothing.
				ObservableDictionary<SiteReferentie, SiteReferentieWaarde> tempSiteReferentieWaardes = SiteReferentieWaardes;

				mSiteReferentieWaardes = value;

				if (!ReferenceEquals(tempSiteReferentieWaardes, SiteReferentieWaardes))
				{
					UpdateSiteReferentieWaardesInGraph();
				}
			}
		}

		public ObservableDictionary<string, int> StramienParameterWaardes
		{
			get { return mStramienParameterWaardes; }
			set
			{
				// As with site values, a new instance re-pushes the stored site values through
				// UpdateSiteReferentieWaardesInGraph; the grid parameters themselves are not sent
				// anywhere.
				ObservableDictionary<string, int> tempParamWaardes = this.StramienParameterWaardes;

				mStramienParameterWaardes = value;

				if (!ReferenceEquals(tempParamWaardes, this.StramienParameterWaardes))
				{
					UpdateSiteReferentieWaardesInGraph();
				}
			}
		}

		public Typologie ActieveTypologie
		{
			get
			{
				Typologie actieveTypologie = null;

				// With an empty typology list this returns null. Otherwise ElementAt uses the
				// stored index and throws ArgumentOutOfRangeException when the index is outside
				// the list, for example -1.
				if (mWoningDefinitie.Typologieen.Any())
				{
					actieveTypologie = mWoningDefinitie.Typologieen.ElementAt(mTypologieAsIndex);
				}

				return actieveTypologie;
			}
			set
			{
				// IndexOf gives -1 for a typology that is not in the list, including null. The
				// next read of the getter on a non-empty list then throws.
				mTypologieAsIndex = mWoningDefinitie.Typologieen.IndexOf(value);
			}
		}

		private IDependencyGraphWrapper mLinkerBuur;
		public IDependencyGraphWrapper LinkerBuur
		{
			get { return mLinkerBuur; }
			set
			{
				// A neighbour may be set while none is set, or set again to the same instance.
				// Replacing it with a different one, including null, is logged with this wrapper's
				// id and typology and then throws ApplicationException.
				if (mLinkerBuur != null && !ReferenceEquals(mLinkerBuur, value))
				{
					string tag = "DependencyGraphWrapper: nieuwe linkerbuur anders dan bestaande linkerbuur, dat mag niet";
					LogError(tag);
					throw new ApplicationException(tag);
				}

				mLinkerBuur = value;
			}
		}

		private IDependencyGraphWrapper mRechterBuur;
		public IDependencyGraphWrapper RechterBuur
		{
			get { return mRechterBuur; }
			set
			{
				// Same set-once rule as LinkerBuur.
				if (mRechterBuur != null && !ReferenceEquals(mRechterBuur, value))
				{
					string tag = "DependencyGraphWrapper: nieuwe rechterbuur anders dan bestaande rechterbuur, dat mag niet";
					LogError(tag);
					throw new ApplicationException(tag);
				}

				mRechterBuur = value;
			}
		}

		/// <summary>
		/// The order matters. Grid parameters and site values are written first, and neighbour
		/// typologies are set before neighbour changes. Own changes come last, so the
		/// allowed-checks in AppendDefaultsToWoningChanges see the session as the earlier writes
		/// left it.
		/// </summary>
		public void BatchUpdate(
			Dictionary<int, string> woningChanges,
			bool defaultIfAbsent = false,
			Dictionary<string, string> siteChanges = null,
			string linkerBuurTypologie = null, Dictionary<int, string> linkerbuurChanges = null, string rechterBuurTypologie = null, Dictionary<int, string> rechterbuurChanges = null, Dictionary<string, int> stramienChanges = null)
		{
			if (stramienChanges != null && stramienChanges.Count > 0)
			{
				BatchUpdateStramienChanges(stramienChanges);
			}

			if (siteChanges != null && siteChanges.Count > 0)
			{
				BatchUpdateSiteChanges(siteChanges);
			}

			if (LinkerBuur != null && linkerBuurTypologie != null)
			{
				// Matches the typology by name and falls back to the neighbour's first typology.
				// Example: "B" among [A, C] gives A. A neighbour with no typologies gets null,
				// which stores index -1.
				LinkerBuur.ActieveTypologie = LinkerBuur.WoningDefinitie.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(linkerBuurTypologie)) ??
				                              LinkerBuur.WoningDefinitie.Typologieen.FirstOrDefault();
			}
			if (LinkerBuur != null && linkerbuurChanges != null && linkerbuurChanges.Count > 0)
			{
				BatchUpdateBuurChanges(linkerbuurChanges, LinkerBuur);
			}
			if (RechterBuur != null && rechterBuurTypologie != null)
			{
				RechterBuur.ActieveTypologie = RechterBuur.WoningDefinitie.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(rechterBuurTypologie)) ??
				                               RechterBuur.WoningDefinitie.Typologieen.FirstOrDefault();
			}
			if (RechterBuur != null && rechterbuurChanges != null && rechterbuurChanges.Count > 0)
			{
				BatchUpdateBuurChanges(rechterbuurChanges, RechterBuur);
			}

			// && binds tighter than ||, so defaultIfAbsent alone is enough to run this step, even
			// when woningChanges is null.
			if (defaultIfAbsent || woningChanges != null && woningChanges.Count > 0)
			{
				BatchUpdateWoningChanges(defaultIfAbsent, woningChanges);
			}
		}

		private void BatchUpdateWoningChanges(bool defaultIfAbsent, Dictionary<int, string> woningChanges)
		{
			// A null woningChanges reaches this point only together with defaultIfAbsent, because
			// BatchUpdate checks the count otherwise. That is why it is only replaced here.
			if (defaultIfAbsent)
			{
				if (woningChanges == null)
				{
					woningChanges = new Dictionary<int, string>();
				}
				// Adds defaults directly into the caller's dictionary. When the session is not
				// activated, every option is a candidate. When it is activated, only options the
				// session allows are candidates.
				AppendDefaultsToWoningChanges(woningChanges, zetWaardeGeforceerd: !GraphSessie.Geactiveerd);
			}

			if (woningChanges.Count > 0)
			{
				if (GraphSessie.Geactiveerd)
				{
					BatchUpdateWoningChangesGeactiveerd(woningChanges);
				}
				else
				{
					BatchUpdateWoningChangesNietGeactiveerd(woningChanges);
				}
			}
		}

		private void BatchUpdateWoningChangesGeactiveerd(Dictionary<int, string> woningChanges)
		{
			// Collects the whole batch for this instance and hands it to the session in a single
			// ZetWensWaarden call.
			WensWaardeBuilder wensWaardenBuilder = new WensWaardeBuilder(ApplicatieNodeIds, this.GraphInstantieId);

			foreach (var change in woningChanges)
			{
				// An id that matches no part leaves both casts null, so the change is skipped. The
				// same happens for any Gebouwbrok that is neither a Gebouwdeel nor a
				// Materiaalbrok.
				Gebouwbrok gebouwbrok = mWoningDefinitie.AlleGebouwbrokken.FirstOrDefault(deel => deel.Id == change.Key);

				Gebouwdeel gebouwDeel = gebouwbrok as Gebouwdeel;
				Materiaalbrok materiaalbrok = gebouwbrok as Materiaalbrok;

				if (gebouwDeel != null)
				{
					// First throws InvalidOperationException when no option has the given name.
					GebouwdeelOptie gebouwdeelOptie = gebouwDeel.Opties.First(optie => optie.Naam == change.Value);

					wensWaardenBuilder.AddWensWaarde(gebouwDeel, gebouwdeelOptie);
				}
				else if (materiaalbrok != null)
				{
					// A material name that matches nothing passes null on to the builder.
					Materiaal materiaal = materiaalbrok.AlleMaterialenCached.FirstOrDefault(materiaat => materiaat.Naam == change.Value);

					wensWaardenBuilder.AddWensWaarde(materiaalbrok, materiaal);
				}
			}

			GraphSessie.ZetWensWaarden(wensWaardenBuilder.GeefWensWaarden());
		}

		/// <summary>
		/// Without an activated session, each change is written on its own with metForceer true,
		/// through ZetActieveOptie or ZetActiefMateriaal.
		/// </summary>
		private void BatchUpdateWoningChangesNietGeactiveerd(Dictionary<int, string> woningChanges)
		{
			foreach (var change in woningChanges)
			{
				Gebouwbrok gebouwbrok = mWoningDefinitie.AlleGebouwbrokken.FirstOrDefault(deel => deel.Id == change.Key);

				Gebouwdeel gebouwDeel = gebouwbrok as Gebouwdeel;
				Materiaalbrok materiaalbrok = gebouwbrok as Materiaalbrok;

				if (gebouwDeel != null)
				{
					GebouwdeelOptie gebouwdeelOptie = gebouwDeel.Opties.First(optie => optie.Naam == change.Value);

					ZetActieveOptie(gebouwDeel, gebouwdeelOptie, false, true);
				}
				else if (materiaalbrok != null)
				{
					Materiaal materiaal = materiaalbrok.AlleMaterialenCached.FirstOrDefault(materiaat => materiaat.Naam == change.Value);

					if (materiaal != null)
						ZetActiefMateriaal(materiaalbrok, materiaal, false, true);
					else
					{
						// ik voel dat ik hier niet wil crashen, dus laat ik maar desnoods de eerste van de lijst pakken
						Materiaal eersteMateriaal = materiaalbrok.AlleMaterialenCached.FirstOrDefault();

						// When the material cache is empty, this change is dropped without a
						// write.
						if (eersteMateriaal != null)
							ZetActiefMateriaal(materiaalbrok, eersteMateriaal, false, true);
					}
				}
			}
		}

		/// <summary>
		/// For every enabled part not yet in the changes, picks the option flagged default for the
		/// override typology, then the one flagged default for the typology marked IsStandaard.
		/// Example: candidates [A, B], only B default for the active typology: B's name is added.
		/// Finding no standard typology throws InvalidOperationException, but only once that second
		/// lookup tests a candidate.
		/// </summary>
		private void AppendDefaultsToWoningChanges(Dictionary<int, string> woningChanges, bool zetWaardeGeforceerd)
		{
			// ToList fixes the set of parts before the loop adds keys, so ids added below do not
			// change this selection.
			var gebouwdeelWoningModelItems = mWoningDefinitie.AlleGebouwdelen.Where(deel => !woningChanges.ContainsKey(deel.Id)).ToList();

			foreach (Gebouwdeel gebouwdeel in gebouwdeelWoningModelItems)
			{
				if (gebouwdeel.Uitgeschakeld)
					continue;

				// The Or call counts a left (string) result as not allowed and passes a right
				// result through unchanged.
				List<GebouwdeelOptie> eersteMogelijkeOpties = zetWaardeGeforceerd
					? gebouwdeel.Opties.ToList()
					: gebouwdeel.Opties.Where(optie => IsToegestaan(optie).Or(
						_ => false,
						b => b)).ToList();

				// Sub-parts can be sent back to the first typology; see
				// ValIndienNodigTerugOpStandaardTypologie.
				Typologie overrideTypologie = ValIndienNodigTerugOpStandaardTypologie(ActieveTypologie, gebouwdeel, mWoningDefinitie);

				GebouwdeelOptie gebouwdeelOptieDieDeDefaultIs = eersteMogelijkeOpties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsDefault)
				                                                ?? eersteMogelijkeOpties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);

				// A part with no default option among the candidates gets no entry, and
				// BatchUpdate leaves it untouched.
				if (gebouwdeelOptieDieDeDefaultIs != null)
					woningChanges.Add(gebouwdeel.Id, gebouwdeelOptieDieDeDefaultIs.Naam);
			}

			// Materiaalbrok ids already in the dictionary, whether given by the caller or added by
			// the loop above, are skipped.
			var materiaalbrokMaterialenWoningModelItems = mWoningDefinitie.AlleMateriaalBrokken.Where(brok => !woningChanges.ContainsKey(brok.Id)).ToList();

			foreach (Materiaalbrok materiaalbrok in materiaalbrokMaterialenWoningModelItems)
			{
				if (materiaalbrok.Uitgeschakeld)
					continue;

				List<MateriaalbrokOptie> eersteMogelijkeOpties = zetWaardeGeforceerd
					? materiaalbrok.Opties.ToList()
					: materiaalbrok.Opties.Where(optie => IsToegestaan(optie, false).Or(
						_ => false,
						b => b)).ToList();

				Typologie overrideTypologie = ValIndienNodigTerugOpStandaardTypologie(ActieveTypologie, materiaalbrok, mWoningDefinitie);

				MateriaalbrokOptie materiaalbrokOptieDieDeDefaultIs = eersteMogelijkeOpties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsDefault)
				                                                      ?? eersteMogelijkeOpties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);

				// Unlike parts, a material part without a default option falls back on its first
				// candidate option.
				MateriaalbrokOptie materiaalbrokOptieDieDeFallbackWorden = materiaalbrokOptieDieDeDefaultIs;

				if (materiaalbrokOptieDieDeFallbackWorden == null)
				{
					materiaalbrokOptieDieDeFallbackWorden = eersteMogelijkeOpties.FirstOrDefault();
				}

				// Only the chosen option's DefaultMateriaal name is added. An option without one
				// adds nothing.
				if (materiaalbrokOptieDieDeFallbackWorden?.DefaultMateriaal != null)
					woningChanges.Add(materiaalbrok.Id, materiaalbrokOptieDieDeFallbackWorden.DefaultMateriaal.Naam);
			}
		}

		/// <summary>
		/// Neighbour changes are looked up in this dwelling's own definition and applied to the
		/// neighbour's graph instance.
		/// </summary>
		private void BatchUpdateBuurChanges(Dictionary<int, string> buurChanges, IDependencyGraphWrapper buur)
		{
			// An empty change set writes nothing and does not touch the session.
			if (buurChanges.Any())
			{
				if (GraphSessie.Geactiveerd)
				{
					BatchUpdateBuurChangesGeactiveerd(buurChanges, buur);
				}
				else
				{
					BatchUpdateBuurChangesNietGeactiveerd(buurChanges, buur);
				}
			}
		}

		private void BatchUpdateBuurChangesGeactiveerd(Dictionary<int, string> buurChanges, IDependencyGraphWrapper buur)
		{
			// Uses this wrapper's node ids with the neighbour's instance id. A neighbour of
			// another IDependencyGraphWrapper type makes the as-cast null, so reading
			// GraphInstantieId throws NullReferenceException.
			WensWaardeBuilder wensWaardenBuilder = new WensWaardeBuilder(ApplicatieNodeIds, (buur as DependencyGraphWrapperNieuw).GraphInstantieId);

			foreach (var change in buurChanges)
			{
				// Only Gebouwdelen are looked up, so material ids in neighbour changes are
				// ignored.
				var gebouwDeel = mWoningDefinitie.AlleGebouwdelen.FirstOrDefault(deel => deel.Id == change.Key);

				if (gebouwDeel != null)
				{
					var gebouwdeelOptie = gebouwDeel.Opties.First(optie => optie.Naam == change.Value);

					wensWaardenBuilder.AddWensWaarde(gebouwDeel, gebouwdeelOptie);
				}
			}

			GraphSessie.ZetWensWaarden(wensWaardenBuilder.GeefWensWaarden());
		}

		private void BatchUpdateBuurChangesNietGeactiveerd(Dictionary<int, string> buurChanges, IDependencyGraphWrapper buur)
		{
			foreach (var change in buurChanges)
			{
				if (buur != null)
				{
					var gebouwDeel = mWoningDefinitie.AlleGebouwdelen.FirstOrDefault(g => g.Id == change.Key);

					if (gebouwDeel != null)
					{
						var gebouwdeelOptie = gebouwDeel.Opties.First(o => o.Naam == change.Value);
						m_Logger.Info(gebouwDeel.Naam + ": " + gebouwdeelOptie.Naam);
						// Goes through the neighbour's public ZetActieveOptie, which writes
						// unforced to the neighbour's instance. Own changes in the same mode are
						// forced.
						buur.ZetActieveOptie(gebouwDeel, gebouwdeelOptie, true);
					}
				}
			}
		}

		private void BatchUpdateStramienChanges(Dictionary<string, int> stramienChanges)
		{
			// Upsert: existing names are overwritten and new names are added. Nothing is pushed to
			// the session here.
			foreach (var change in stramienChanges)
			{
				if (StramienParameterWaardes.ContainsKey(change.Key))
				{
					StramienParameterWaardes[change.Key] = change.Value;
				}
				else
				{
					StramienParameterWaardes.Add(change.Key, change.Value);
				}
			}
		}

		private void BatchUpdateSiteChanges(Dictionary<string, string> siteChanges)
		{
			foreach (var change in siteChanges)
			{
				// A name with no matching site reference in the definition is skipped silently.
				var siteRef = mWoningDefinitie.BijzondereReferenties.SiteReferenties.FirstOrDefault(referentie => referentie.Naam == change.Key);

				if (siteRef != null)
				{
					SiteReferentieWaarde siteRefWaarde = null;
					if (!SiteReferentieWaardes.ContainsKey(siteRef))
					{
						siteRefWaarde = new SiteReferentieWaarde();
						SiteReferentieWaardes.Add(new ObservableKeyValuePair<SiteReferentie, SiteReferentieWaarde>(siteRef, siteRefWaarde));
					}
					else
					{
						siteRefWaarde = SiteReferentieWaardes[siteRef];
					}

					if (siteRef.IsNumeriekeOptie)
					{
						// int.Parse throws FormatException for non-numeric text.
						siteRefWaarde.GetalWaarde = int.Parse(change.Value);
					}
					else if (siteRef.IsTekstOptie)
					{
						siteRefWaarde.TekstWaarde = change.Value;
					}
					else
					{
						// Choice-type references need an exact match on a choice value. No match
						// throws DhException before anything is written for this change.
						var actieveKeuze = siteRef.Keuzes.FirstOrDefault(wrapper => wrapper.Value == change.Value);

						if (actieveKeuze == null)
						{
							throw new DhException(string.Format("Sitevariabele met naam {0} bestaat niet", change.Value));
						}

						siteRefWaarde.ActieveKeuze = actieveKeuze;
					}

					// Each site change is pushed to the session right away, before the next one is
					// handled.
					UpdateSiteReferentieWaardeInGraph(siteRef, siteRefWaarde);
				}
			}
		}

		private List<Gebouwbrok> Sort(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			return mDependencyGraph.Sort(gebouwbrokken);
		}

		#region SiteReferentieWaardes

		private void UpdateSiteReferentieWaardesInGraph()
		{
			// Replays every stored site value. Numeric and text values take the forced-defaults
			// route below.
			foreach (var tuple in SiteReferentieWaardes)
			{
				UpdateSiteReferentieWaardeInGraph(tuple.Key, tuple.Value);
			}
		}

		private void UpdateSiteReferentieWaardeInGraph(SiteReferentie siteReferentie, SiteReferentieWaarde siteReferentieWaarde)
		{
			// Numeric and text values have no direct session write. Their effect is computed on a
			// temporary instance instead.
			if (siteReferentie.IsNumeriekeOptie || siteReferentie.IsTekstOptie)
			{
				ForceerOptiesOmdatNumeriekeEnTekstSiteVariabelenNogNietOndersteundWorden(siteReferentie, siteReferentieWaarde);
				return;
			}

			// Choice values go straight to the session by the chosen value, unforced, for this
			// graph instance.
			GraphSessie.ZetWaarde(siteReferentie, siteReferentieWaarde.ActieveKeuze.Value, GraphInstantieId, false);
		}

		private void ForceerOptiesOmdatNumeriekeEnTekstSiteVariabelenNogNietOndersteundWorden(SiteReferentie siteReferentie, SiteReferentieWaarde siteReferentieWaarde)
		{
			// zet alle opties op default
			WoningInstantie.WoningInstantie tempWoningInstantie =
				new WoningInstantie.WoningInstantie(0, WoningDefinitie, new DependencyGraphWrapper(0, WoningDefinitie));
			tempWoningInstantie.BatchUpdate(new Dictionary<int, string>(),
				defaultIfAbsent: true,
				siteChanges: new Dictionary<string, string>
				{
					{siteReferentie.Naam, siteReferentie.IsNumeriekeOptie ? siteReferentieWaarde.GetalWaarde.ToString() : siteReferentieWaarde.TekstWaarde}
				});

			// Selects the parts whose own Vereist, or any of whose options' Vereist, mentions the
			// site variable name.
			var activeGebouwdeelOpties = WoningDefinitie.AlleGebouwdelen.Where(deel => deel.Vereist.Contains(siteReferentie.Naam) || deel.Opties.Any(optie => optie.Vereist?.Contains(siteReferentie.Naam) == true))
				.ToList();

			foreach (var optie in activeGebouwdeelOpties)
			{
				GraphSessie.ZetWaarde(optie, tempWoningInstantie.GeefActieveOptie(optie), GraphInstantieId, true);
			}
		}
		#endregion

		#region Actieve toestanden

		public void UpdateActieveOpties(Gebouwbrok source)
		{
		}

		private void ZetActiefMateriaal(Materiaalbrok materiaalbrok, Materiaal materiaal, bool metUpdate, bool metForceer)
		{
			// Session errors are logged with the part and material names. The bare throw rethrows
			// the original exception with its stack trace.
			try
			{
				GraphSessie.ZetWaarde(materiaalbrok, materiaal, GraphInstantieId, metForceer);
			}
			catch
			{
				LogError("ZetActiefMateriaal|materiaalbrok=" + materiaalbrok.Naam + "|materiaal=" + materiaal.Naam);
				throw;
			}

			UpdateActievetoestandenDictionary();
		}

		/// <summary>
		/// The public overload never forces the write.
		/// </summary>
		public void ZetActiefMateriaal(Materiaalbrok materiaalbrok, Materiaal materiaal, bool metUpdate = true)
		{
			ZetActiefMateriaal(materiaalbrok, materiaal, metUpdate, metForceer: false);
		}

		public void ZetDefaultActiefMateriaal(Materiaalbrok materiaalbrok)
		{
			// 255 is both the value handed to the evaluator and the result that means no default
			// choice. In that case nothing is written.
			var nodeEvaluatorDefaultMaterialen = new NodeDefaultKeuzeBepalerMaterialen(materiaalbrok, WoningDefinitie, 255);
			byte bytekeuze = nodeEvaluatorDefaultMaterialen.BepaalDefaultKeuze(ActieveTypologie.ToByte(materiaalbrok.Opties));

			if (bytekeuze != 255)
			{
				try
				{
					// The cast selects the Gebouwbrok overload of ZetWaarde that takes the byte
					// choice.
					GraphSessie.ZetWaarde((Gebouwbrok)materiaalbrok, bytekeuze, GraphInstantieId, false);
				}
				catch
				{
					LogError("ZetDefaultActiefMateriaal|materiaalbrok=" + materiaalbrok.Naam + "|byteWaarde=" + bytekeuze);
					throw;
				}

				UpdateActievetoestandenDictionary();
			}
		}

		private void ZetActieveOptie(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, bool metUpdate, bool metForceer)
		{
			try
			{
				GraphSessie.ZetWaarde(gebouwdeel, optie, GraphInstantieId, metForceer);
			}
			catch
			{
				LogError("ZetActieveOptie|gebouwdeel=" + gebouwdeel.Naam + "|optie=" + optie.Naam);
				throw;
			}

			UpdateActievetoestandenDictionary();
		}

		public void ZetActieveOptie(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, bool metUpdate = true)
		{
			ZetActieveOptie(gebouwdeel, optie, metUpdate, metForceer: false);
		}

		public void ZetDefaultActieveOptie(Gebouwdeel gebouwdeel)
		{
			var nodeDefaultKeuzeBepaler = new NodeDefaultKeuzeBepalerGebouwdeel(gebouwdeel, WoningDefinitie, 255, "");
			// Same scheme as ZetDefaultActiefMateriaal: a result of 255 skips the write.
			// ActieveTypologie must be non-null, since ToByte is called on it.
			byte bytekeuze = nodeDefaultKeuzeBepaler.BepaalDefaultKeuze(ActieveTypologie.ToByte(gebouwdeel.Opties));

			if (bytekeuze != 255)
			{
				try
				{
					GraphSessie.ZetWaarde((Gebouwbrok)gebouwdeel, bytekeuze, GraphInstantieId, false);
				}
				catch
				{
					LogError("ZetDefaultActieveOptie|gebouwdeel=" + gebouwdeel.Naam + "|byteWaarde=" + bytekeuze);
					throw;
				}

				UpdateActievetoestandenDictionary();
			}
		}

		public void ZetInitieleActieveToestand()
		{
			var aantal = ApplicatieNodeIds.Count;
		}

		public Materiaal GeefActiefMateriaal(Materiaalbrok materiaalbrok)
		{
			return GeefHuidigeOfEerstToegestaneMateriaal(materiaalbrok, GraphInstantieId);
		}

		public GebouwdeelOptie GeefActieveOptie(Gebouwdeel gebouwdeel)
		{
			return GeefHuidigeOfEerstToegestaneOptie(gebouwdeel, GraphInstantieId);
		}

		/// <summary>
		/// Resolves in this order: the session value if valid, then the first option the session
		/// allows in index order, then the typology default flags, then the option at index 0.
		/// Example: options [A, B, C], no valid value, A not allowed, B allowed: gives B.
		/// </summary>
		private GebouwdeelOptie GeefHuidigeOfEerstToegestaneOptie(Gebouwdeel gebouwdeel, int graphInstantieId)
		{
			GebouwdeelOptie gebouwdeelOptie = null;
			if (GraphSessie.IsWaardeValid(gebouwdeel, graphInstantieId))
			{
				gebouwdeelOptie = GraphSessie.GeefWaarde(gebouwdeel, graphInstantieId);
			}
			else
			{
				for (int subOptieIndex = 0;
					subOptieIndex < gebouwdeel.Opties.Count;
					subOptieIndex++)
				{
					GebouwdeelOptie optie = WoonConnectGraphHelper.GeefOptieObvIndexInGebouwdeel(gebouwdeel, subOptieIndex);
					if (GraphSessie.IsToegestaan(gebouwdeel, optie, graphInstantieId))
					{
						gebouwdeelOptie = optie;
						break;
					}
				}

				if (gebouwdeelOptie == null)
				{
					Typologie overrideTypologie = ValIndienNodigTerugOpStandaardTypologie(ActieveTypologie, gebouwdeel, mWoningDefinitie);

					gebouwdeelOptie = gebouwdeel.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsDefault)
					                  ?? gebouwdeel.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);
				}
			}
			if (gebouwdeelOptie == null)
			{
				gebouwdeelOptie = WoonConnectGraphHelper.GeefOptieObvIndexInGebouwdeel(gebouwdeel, 0);
			}
			return gebouwdeelOptie;
		}

		/// <summary>
		/// Resolves in this order: the session value if valid, then the first allowed option. The
		/// first option is preset, so it is used when none is allowed. After that: the option's
		/// DefaultMateriaal, its set's default, the set's first material, and last the first cached
		/// material.
		/// </summary>
		private Materiaal GeefHuidigeOfEerstToegestaneMateriaal(Materiaalbrok materiaalbrok, int graphInstantieId)
		{
			Materiaal materiaal = null;
			if (GraphSessie.IsWaardeValid(materiaalbrok, graphInstantieId))
			{
				materiaal = GraphSessie.GeefWaarde(materiaalbrok, graphInstantieId);
			}
			else
			{
				MateriaalbrokOptie materiaalbrokOptie = materiaalbrok.Opties.FirstOrDefault();

				for (int subOptieIndex = 0;
					subOptieIndex < materiaalbrok.Opties.Count;
					subOptieIndex++)
				{
					MateriaalbrokOptie optie = WoonConnectGraphHelper.GeefOptieObvIndexInMateriaalbrok(materiaalbrok, subOptieIndex);
					if (GraphSessie.IsToegestaan(materiaalbrok, optie, graphInstantieId))
					{
						materiaalbrokOptie = optie;
						break;
					}
				}

				if (materiaalbrokOptie != null)
				{
					materiaal = materiaalbrokOptie.DefaultMateriaal ?? materiaalbrokOptie.MateriaalSet.DefaultMateriaal ?? materiaalbrokOptie.MateriaalSet.Materialen.FirstOrDefault();
				}
			}

			if (materiaal == null)
			{
				materiaal = materiaalbrok.AlleMaterialenCached.FirstOrDefault();
			}
			return materiaal;
		}

		/// <summary>
		/// Lazy iterator, so the session is queried only when the result is enumerated, and again
		/// on each enumeration. Top-level parts come first; parts inside allowed modules follow,
		/// and modules are searched recursively.
		/// </summary>
		public IEnumerable<Gebouwdeel> GeefActieveGebouwdelen(IEnumerable<Gebouwbrok> gebouwbrokken)
		{
			foreach (Gebouwdeel gebouwdeel in gebouwbrokken.OfType<Gebouwdeel>())
			{
				if (IsToegestaan(gebouwdeel).Or(
						_ => false,
						b => b)
					&& GeefActieveOptie(gebouwdeel) != null)
				{
					// The part counts only if the part and its currently resolved option are both
					// allowed.
					if (this.IsToegestaan(GeefActieveOptie(gebouwdeel)).Or(
						    _ => false,
						    b => b))
					{
						yield return gebouwdeel;
					}
				}
			}

			foreach (Gebouwmodule gebouwmodule in gebouwbrokken.OfType<Gebouwmodule>().Where(module => IsToegestaan(module).Or(
				         _ => false,
				         b => b)))
			{
				foreach (Gebouwdeel gebouwdeel in GeefActieveGebouwdelen(gebouwmodule.Gebouwbrokken))
				{
					yield return gebouwdeel;
				}
			}
		}

		public List<Gebouwdeel> GeefToegestaneGebouwdelen()
		{
			// A part is allowed only if it is allowed itself and has at least one allowed option.
			return mWoningDefinitie.AlleGebouwdelen.Where(gebouwdeel => IsToegestaan(gebouwdeel).Or(
					                                      _ => false,
					                                      b => b)
			                                      && gebouwdeel.Opties.Any(optie => IsToegestaan(optie)
				                                      .Or(
					                                      _ => false,
					                                      b => b))).ToList();
		}

		public List<Materiaalbrok> GeefToegestaneMateriaalbrokken()
		{
			return mWoningDefinitie.AlleMateriaalBrokken.Where(materiaalbrok => IsToegestaan(materiaalbrok).Or(
					                                           _ => false,
					                                           b => b)
			                                           && materiaalbrok.Opties.Any(optie => IsToegestaan(optie).Or(
				                                           _ => false,
				                                           b => b))).ToList();
		}

		public List<GebouwdeelOptie> GeefToegestaneOpties(Gebouwdeel gebouwdeel)
		{
			return gebouwdeel.Opties.Where(gebouwdeelOptie => IsToegestaan(gebouwdeelOptie).Or(
				_ => false,
				b => b)).ToList();
		}

		public IEnumerable<Materiaal> GeefToegestaneMaterialen(Materiaalbrok materiaalbrok, bool negeerParentToegestaan = false)
		{
			// Takes the materials of allowed options that have a set and removes duplicates by
			// name, keeping the first. Example: O1 {Steen, Hout} and O2 {Hout, Glas} give Steen,
			// Hout, Glas.
			return materiaalbrok.Opties
				.Where(optie => optie.MateriaalSet != null).Where(optie => IsToegestaan(optie, negeerParentToegestaan).Or(
					_ => false,
					b => b)).SelectMany(optie => optie.MateriaalSet.Materialen, (optie, materiaal) => new {optie, materiaal}).GroupBy(a => a.materiaal.Naam, a => a.materiaal).Select(g => g.First()).ToList();
		}

		public void VerhoogToegestaanCacheNivo()
		{
		}

		public void VerlaagToegestaanCacheNivo()
		{
		}

		/// <summary>
		/// When the definition does not allow typology overrides on every level, a part that has a
		/// parent uses the first typology in the list, whether or not it is marked IsStandaard.
		/// Top-level parts keep the given typology.
		/// </summary>
		private Typologie ValIndienNodigTerugOpStandaardTypologie(Typologie typologie, Gebouwbrok gebouwbrok, Woning definitie)
		{
			if (!definitie.TypologieOverridesOpAlleNiveaus && gebouwbrok.Parent != null)
			{
				return definitie.Typologieen.First();
			}
			return typologie;
		}
		#endregion

		#region Actieve toestanden

		public ObservableDictionary<Gebouwbrok, ActieveToestand> GeefActieveToestanden()
		{
			return mActieveToestanden;
		}

		public void ZetActieveToestanden(ObservableDictionary<Gebouwbrok, ActieveToestand> actieveToestanden)
		{
			// Passing the dictionary already held does nothing. Otherwise every entry is written
			// forced, and the new dictionary is stored afterwards.
			if (!ReferenceEquals(mActieveToestanden, actieveToestanden))
			{
				mActieveToestanden = null;

				foreach (var toestand in actieveToestanden)
				{
					ZetActieveToestandGebouwbrok(toestand);
				}

				this.mActieveToestanden = actieveToestanden;
			}
		}

		private void UpdateActievetoestandenDictionary()
		{
		}

		private void UpdateActievetoestandenDictionary(Gebouwdeel gebouwdeel)
		{
			if (mActieveToestanden != null && mActieveToestanden.ContainsKey(gebouwdeel))
			{
				GebouwdeelOptie gebouwdeelOptie = GeefActieveOptie(gebouwdeel);
				GebouwdeelToestand gebouwdeelToestand = mActieveToestanden[gebouwdeel] as GebouwdeelToestand;
				// The state object is written only when the resolved option is a different
				// instance, which avoids needless change notifications.
				if (!ReferenceEquals(gebouwdeelToestand.ActieveOptie, gebouwdeelOptie))
				{
					gebouwdeelToestand.ActieveOptie = gebouwdeelOptie;
				}
			}
		}

		private void UpdateActievetoestandenDictionary(Materiaalbrok materiaalbrok)
		{
			if (mActieveToestanden != null && mActieveToestanden.ContainsKey(materiaalbrok))
			{
				Materiaal materiaal = GeefActiefMateriaal(materiaalbrok);
				MateriaalbrokToestand materiaalbrokToestand = mActieveToestanden[materiaalbrok] as MateriaalbrokToestand;
				if (!ReferenceEquals(materiaalbrokToestand.ActiefMateriaal, materiaal))
				{
					materiaalbrokToestand.ActiefMateriaal = materiaal;
				}
			}
		}

		private void ZetActieveToestandGebouwbrok(ObservableKeyValuePair<Gebouwbrok, ActieveToestand> actieveToestand)
		{
			// Entries whose key is neither a Gebouwdeel nor a Materiaalbrok are skipped.
			if (actieveToestand.Key is Gebouwdeel)
			{
				ZetActieveToestand(actieveToestand.Key as Gebouwdeel, actieveToestand.Value as GebouwdeelToestand);
			}
			else if (actieveToestand.Key is Materiaalbrok)
			{
				ZetActieveToestand(actieveToestand.Key as Materiaalbrok, actieveToestand.Value as MateriaalbrokToestand);
			}
		}

		private void ZetActieveToestand(Materiaalbrok materiaalbrok, MateriaalbrokToestand materiaalbrokToestand)
		{
			ZetActiefMateriaal(materiaalbrok, materiaalbrokToestand.ActiefMateriaal, metUpdate: true, metForceer: true);
		}

		private void ZetActieveToestand(Gebouwdeel gebouwdeel, GebouwdeelToestand gebouwdeelToestand)
		{
			ZetActieveOptie(gebouwdeel, gebouwdeelToestand.ActieveOptie, metUpdate: true, metForceer: true);
		}
		#endregion

		#region IsToegestaan logica

		public Either<string, bool> IsToegestaan(GebouwdeelOptie optie, HashSet<string> geschiedenis = null)
		{
			// Always returns Right, so the callers' Or calls take the session's boolean. A null
			// argument counts as allowed.
			return Either<string, bool>.Right(optie == null || GraphSessie.IsToegestaan(optie.Parent, optie, GraphInstantieId));
		}

		public Either<string, bool> IsToegestaan(MateriaalbrokOptie optie, bool negeerParentToegestaan = false, HashSet<string> geschiedenis = null)
		{
			return Either<string, bool>.Right(optie == null || GraphSessie.IsToegestaan(optie.Parent, optie, GraphInstantieId));
		}

		public Either<string, bool> IsToegestaan(Gebouwmodule gebouwmodule, HashSet<string> geschiedenis = null)
		{
			return Either<string, bool>.Right(gebouwmodule == null || GraphSessie.IsToegestaan(gebouwmodule, GraphInstantieId));
		}

		public Either<string, bool> IsToegestaan(Materiaalbrok materiaalbrok, HashSet<string> geschiedenis = null)
		{
			return Either<string, bool>.Right(materiaalbrok == null || GraphSessie.IsToegestaan(materiaalbrok, GraphInstantieId));
		}

		public Either<string, bool> IsToegestaan(Gebouwdeel gebouwdeel, HashSet<string> geschiedenis = null)
		{
			return Either<string, bool>.Right(gebouwdeel == null || GraphSessie.IsToegestaan(gebouwdeel, GraphInstantieId));
		}
		#endregion

		public Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist, HashSet<string> geschiedenis = null, bool negeerWarningsVoorExpressiesZonderBlokhaken = false)
		{
			// Uses a new evaluator for each call and passes this wrapper to it, so evaluation
			// reads this instance's session state.
			var nodeEval = new DependencyGraphWrapperNieuwEval();
			return nodeEval.Eval(this, expressie, gebouwbrokMetExpressie, optieReferentie, isVereist, geschiedenis, negeerWarningsVoorExpressiesZonderBlokhaken);
		}

		/// <summary>
		/// Unlike AppendDefaultsToWoningChanges, this looks at every part, disabled ones included,
		/// and judges only the static per-typology flags. It tries the default flag first, then the
		/// IsToegestaan flag, in each case for the override typology and then the standard
		/// typology.
		/// </summary>
		public void MaakDefaultsActief()
		{
			Dictionary<int, string> nieuweWoningChanges = new Dictionary<int, string>();
			foreach (Gebouwdeel gebouwdeel in WoningDefinitie.AlleGebouwdelen)
			{
				Typologie overrideTypologie = ValIndienNodigTerugOpStandaardTypologie(ActieveTypologie, gebouwdeel, mWoningDefinitie);

				GebouwdeelOptie gebouwdeelOptie = gebouwdeel.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsDefault)
				                                  ?? gebouwdeel.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsDefault);

				if (gebouwdeelOptie == null)
				{
					gebouwdeelOptie = gebouwdeel.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsToegestaan)
					                  ?? gebouwdeel.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsToegestaan);
				}

				if (gebouwdeelOptie != null)
					nieuweWoningChanges.Add(gebouwdeel.Id, gebouwdeelOptie.Naam);
			}
			foreach (Materiaalbrok materiaalbrok in WoningDefinitie.AlleMateriaalBrokken)
			{
				Typologie overrideTypologie = ValIndienNodigTerugOpStandaardTypologie(ActieveTypologie, materiaalbrok, mWoningDefinitie);

				MateriaalbrokOptie materiaalbrokOptie = materiaalbrok.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsDefault)
				                                        ?? materiaalbrok.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsDefault)
				                                        ?? materiaalbrok.Opties.FirstOrDefault(optie => optie.DefaultMateriaal != null);


				if (materiaalbrokOptie == null)
				{
					materiaalbrokOptie = materiaalbrok.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(overrideTypologie) && optie.StatusPerTypologie[overrideTypologie].IsToegestaan)
					                     ?? materiaalbrok.Opties.FirstOrDefault(optie => optie.StatusPerTypologie.ContainsKey(WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)) && optie.StatusPerTypologie[WoningDefinitie.Typologieen.First(typologie => typologie.IsStandaard)].IsToegestaan)
					                     ?? materiaalbrok.Opties.FirstOrDefault(optie => optie.DefaultMateriaal != null);
				}

				if (materiaalbrokOptie?.DefaultMateriaal != null)
					nieuweWoningChanges.Add(materiaalbrok.Id, materiaalbrokOptie.DefaultMateriaal.Naam);
			}
			if (nieuweWoningChanges.Any())
			{
				// defaultIfAbsent is false because every part with a usable option already has an
				// entry. The batch then goes through the activated or non-activated path like any
				// other changes.
				this.BatchUpdateWoningChanges(defaultIfAbsent: false, nieuweWoningChanges);
			}
		}

		private void LogError(string tag)
		{
			// Reads ActieveTypologie.Naam, so logging needs an active typology.
			m_Logger.ErrorFormat("{0}|DependencyGraphWrapperId={1}|Typologie={2}", tag, DependencyGraphWrapperId, ActieveTypologie.Naam);
		}

		private void WoningDefinitie_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Typologieen")
			{
				// A changed typology list resets the selection to the first typology. An empty
				// list stores index -1.
				ActieveTypologie = mWoningDefinitie.Typologieen.FirstOrDefault();
			}

			if (e.PropertyName == "ActieveToestanden")
			{
				BijwerkenActieveToestanden();
			}
		}

		private void BijwerkenActieveToestanden()
		{
			// Replays each stored state into the session, unforced.
			foreach (var actieveToestand in mActieveToestanden)
			{
				Gebouwdeel gebouwdeel = actieveToestand.Key as Gebouwdeel;
				Materiaalbrok materiaalbrok = actieveToestand.Key as Materiaalbrok;

				if (gebouwdeel != null)
				{
					GebouwdeelOptie gebouwdeelOptie = (actieveToestand.Value as GebouwdeelToestand).ActieveOptie;
					ZetActieveOptie(gebouwdeel, gebouwdeelOptie, metUpdate: true);
				}
				else if (materiaalbrok != null)
				{
					Materiaal materiaal = (actieveToestand.Value as MateriaalbrokToestand).ActiefMateriaal;
					ZetActiefMateriaal(materiaalbrok, materiaal, metUpdate: true);
				}
			}
		}

		private void Definitie_ActieveOptieChanged(GebouwdeelOptie optie)
		{
			// Forwards the option's parent part to UpdateActieveOpties.
			UpdateActieveOpties(optie.Parent);
		}

		private void Definitie_UpdateActieveOptiesNodig(Gebouwbrok gebouwbrok)
		{
			UpdateActieveOpties(gebouwbrok);
		}
	}
}
