/*
 * Takes a snapshot of another IDependencyGraphWrapper's answers so that later queries are served
 * from stored lists and dictionaries instead of a dependency graph. MaakWrapper copies the
 * typology, the dwelling definition and the site reference values, and stores the active parts,
 * active states, allowed parts, material blocks, materials and options. ZetBuren then links the
 * neighbours. The query methods read only these stored fields. Eval passes this object to
 * DependencyGraphWrapperNieuwEval, so expressions are evaluated against the snapshot. Queries
 * given a non-null history, or negeerParentToegestaan set to true, throw ApplicationException.
 */
using Common.Logging;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.WoningInstantie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.WoonConnectGraph
{
    /// <summary>
    /// Fields are filled only through MaakWrapper; an instance built any other way leaves them
    /// null, and most queries would then throw NullReferenceException.
    /// </summary>
    public class DependencyGraphWrapperDisconnect : IDependencyGraphWrapper
    {
        private ILog m_Logger = LogManager.GetLogger<DependencyGraphWrapperDisconnect>();

        private ObservableDictionary<SiteReferentie, SiteReferentieWaarde> m_SiteReferentieWaardes;
        private Typologie m_Typologie;
        private Woning m_WoningDefinitie;
      
        /// <summary>
        /// Taken once over all gebouwbrokken of the dwelling definition, and returned for any
        /// argument.
        /// </summary>
        private List<Gebouwdeel> m_GeefActieveGebouwdelen;
        private ObservableDictionary<Gebouwbrok, ActieveToestand> m_GeefActieveToestanden;
        private List<Gebouwdeel> m_GeefToegestaneGebouwdelen;
        private List<Materiaalbrok> m_GeefToegestaneMateriaalbrokken;
        /// <summary>
        /// A material block missing from this dictionary is treated as having no allowed materials.
        /// </summary>
        private Dictionary<Materiaalbrok, List<Materiaal>> m_GeefToegestaneMaterialen;
        /// <summary>
        /// A part missing from this dictionary is treated as having no allowed options, so
        /// IsToegestaan for it gives false.
        /// </summary>
        private Dictionary<Gebouwdeel, List<GebouwdeelOptie>> m_GeefToegestaneOpties;


        /// <summary>
        /// The neighbours are not copied by MaakWrapper; they stay null until ZetBuren is called.
        /// </summary>
        private IDependencyGraphWrapper m_LinkerBuur;
        private IDependencyGraphWrapper m_RechterBuur;

        /// <summary>
        /// The source is queried only here, so the result reflects the source's state at this
        /// moment and does not follow later changes to it.
        /// </summary>
        public static DependencyGraphWrapperDisconnect MaakWrapper(IDependencyGraphWrapper wrap)
        {
            var kopie = new DependencyGraphWrapperDisconnect();
            kopie.m_Typologie = wrap.ActieveTypologie;
            kopie.m_WoningDefinitie = wrap.WoningDefinitie;
            // Each value gets a new SiteReferentieWaarde with the three fields copied, so changing
            // a value on the copy does not change the source's value objects; the keys are shared.
            kopie.m_SiteReferentieWaardes = new ObservableDictionary<SiteReferentie, SiteReferentieWaarde>();
            foreach (var item in wrap.SiteReferentieWaardes)
            {
                kopie.m_SiteReferentieWaardes.Add(item.Key, new SiteReferentieWaarde() { ActieveKeuze = item.Value.ActieveKeuze, GetalWaarde = item.Value.GetalWaarde, TekstWaarde = item.Value.TekstWaarde });
            }

            kopie.m_GeefActieveGebouwdelen = wrap.GeefActieveGebouwdelen(wrap.WoningDefinitie.AlleGebouwbrokken).ToList<Gebouwdeel>();
            // Stored as returned, with no copy made here, so if the source hands out its own
            // collection, both wrappers see the same instance.
            kopie.m_GeefActieveToestanden = wrap.GeefActieveToestanden();
            kopie.m_GeefToegestaneGebouwdelen = wrap.GeefToegestaneGebouwdelen();
            kopie.m_GeefToegestaneMateriaalbrokken = wrap.GeefToegestaneMateriaalbrokken();
            kopie.m_GeefToegestaneMaterialen = new Dictionary<Materiaalbrok, List<Materiaal>>();
            kopie.m_GeefToegestaneOpties = new Dictionary<Gebouwdeel, List<GebouwdeelOptie>>();

            // Materials are requested with negeerParentToegestaan false, the only mode
            // GeefToegestaneMaterialen accepts on this class.
            foreach (var item in wrap.GeefToegestaneMateriaalbrokken())
            {
                var materialen = wrap.GeefToegestaneMaterialen(item, false);

                // ToList fixes the enumeration now; Dictionary.Add throws ArgumentException if the
                // source list repeats a material block.
                kopie.m_GeefToegestaneMaterialen.Add(item,materialen.ToList());
            }
            foreach (var item in wrap.GeefToegestaneGebouwdelen())
            {
                var opties = wrap.GeefToegestaneOpties(item);
                // Stored as returned, without copying; a repeated part in the source list makes
                // Add throw.
                kopie.m_GeefToegestaneOpties.Add(item, opties);
            }

            return kopie;
        }

        /// <summary>
        /// Accepts only disconnected wrappers. Call it after every snapshot is made, because each
        /// neighbour must already exist to be linked.
        /// </summary>
        public void ZetBuren(DependencyGraphWrapperDisconnect links, DependencyGraphWrapperDisconnect rechts)
        {
            m_LinkerBuur = links;
            m_RechterBuur = rechts;
        }
          
        public ObservableDictionary<string, int> StramienParameterWaardes { get; set; }

        public Typologie ActieveTypologie
        {
            get
            {
                return m_Typologie;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IDependencyGraph DependencyGraph
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IDependencyGraphWrapper LinkerBuur
        {
            get
            {
                return m_LinkerBuur;
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public IDependencyGraphWrapper RechterBuur
        {
            get
            {
                return m_RechterBuur;
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The setter replaces the copied dictionary entirely; the getter hands out the live
        /// dictionary, so edits through it change this snapshot.
        /// </summary>
        public ObservableDictionary<SiteReferentie, SiteReferentieWaarde> SiteReferentieWaardes
        {
            get
            {
                return m_SiteReferentieWaardes;
            }

            set
            {
                m_SiteReferentieWaardes = value;
            }
        }

        public Woning WoningDefinitie
        {
            get
            {
                return m_WoningDefinitie;
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        public void BatchUpdate(Dictionary<int, string> woningChanges, bool defaultIfAbsent = false, Dictionary<string, string> siteChanges = null, string linkerBuurTypologie = null, Dictionary<int, string> linkerbuurChanges = null, string rechterBuurTypologie = null, Dictionary<int, string> rechterbuurChanges = null, Dictionary<string, int> stramienChanges = null)
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, List<string>> BepaalAlleUitsluitingen(Dictionary<int, List<string>> gekozenUitsluitingen)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A fresh evaluator is made on each call. It receives this object, so every lookup done
        /// during evaluation reads the stored snapshot.
        /// </summary>
        public Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrokMetExpressie, GebouwdeelOptie optieReferentie, bool isVereist, HashSet<string> geschiedenis = null, bool negeerWarningsVoorExpressiesZonderBlokhaken = false)
        {
            var evaluator = new DependencyGraphWrapperNieuwEval();
            return evaluator.Eval(this, expressie, gebouwbrokMetExpressie, optieReferentie, isVereist, geschiedenis, negeerWarningsVoorExpressiesZonderBlokhaken);
        }

        /// <summary>
        /// Finds the state entry whose key is the same object as materiaalbrok, using reference
        /// comparison so that no Equals override applies. It then scans the options in order and
        /// returns the first material whose Naam matches the state's Naam. If two options each hold
        /// a material with that name, the one in the earlier option wins. Null means no match.
        /// </summary>
        public Materiaal GeefActiefMateriaal(Materiaalbrok materiaalbrok)
        {
            var toestand = m_GeefActieveToestanden.FirstOrDefault(a => (object)a.Key == (object)materiaalbrok);


            if (toestand == null)
            {
                return null;
            }

            foreach (var optie in materiaalbrok.Opties)
            {
                var materiaal = optie.MateriaalSet.Materialen.FirstOrDefault(m => m.Naam == toestand.Value.Naam);
                if (materiaal != null)
                {
                    return materiaal;
                }
            }

            return null;
        }

        /// <summary>
        /// The argument is ignored; the list computed at snapshot time over all gebouwbrokken is
        /// returned.
        /// </summary>
        public IEnumerable<Gebouwdeel> GeefActieveGebouwdelen(IEnumerable<Gebouwbrok> gebouwbrokken)
        {
            return m_GeefActieveGebouwdelen;
        }

        /// <summary>
        /// Looks up the state by reference identity of the part, then returns the first option
        /// whose Id equals the state's Id. It returns null when no option matches.
        /// </summary>
        public GebouwdeelOptie GeefActieveOptie(Gebouwdeel gebouwdeel)
        {
            var toestand = m_GeefActieveToestanden.FirstOrDefault(a => (object)a.Key == (object)gebouwdeel);


            if (toestand == null)
            {
                return null;
            }

            foreach (var optie in gebouwdeel.Opties)
            {
                if (optie.Id == toestand.Value.Id)
                {
                    return optie;
                }
            }

            return null;
        }

        public ObservableDictionary<Gebouwbrok, ActieveToestand> GeefActieveToestanden()
        {
            return m_GeefActieveToestanden;
        }

        public List<Gebouwdeel> GeefToegestaneGebouwdelen()
        {
            return m_GeefToegestaneGebouwdelen;
        }

        public List<Materiaalbrok> GeefToegestaneMateriaalbrokken()
        {
            return m_GeefToegestaneMateriaalbrokken;
        }

        /// <summary>
        /// Asking for true throws. An unknown block yields a new empty list, not a shared one, so a
        /// caller adding to it affects nothing stored.
        /// </summary>
        public IEnumerable<Materiaal> GeefToegestaneMaterialen(Materiaalbrok materiaalbrok, bool negeerParentToegestaan)
        {
            if (negeerParentToegestaan)
            {
                throw new ApplicationException("Niet ondersteund");
            }

            List<Materiaal> materialen;

            if (m_GeefToegestaneMaterialen.TryGetValue(materiaalbrok, out materialen))
            {
                return materialen;
            }

            return new List<Materiaal>();
        }

        /// <summary>
        /// For a known part, the stored list itself is returned, so changes made by the caller
        /// alter the snapshot; an unknown part gets a new empty list.
        /// </summary>
        public List<GebouwdeelOptie> GeefToegestaneOpties(Gebouwdeel gebouwdeel)
        {
            List<GebouwdeelOptie> opties;

            if (m_GeefToegestaneOpties.TryGetValue(gebouwdeel, out opties))
            {
                return opties;
            }

            return new List<GebouwdeelOptie>();
        }

        /// <summary>
        /// Allowed means at least one allowed option was recorded for the part; for example, a part
        /// with two stored options gives Right(true). Passing a history throws.
        /// </summary>
        public Either<string, bool> IsToegestaan(Gebouwdeel gebouwdeel, HashSet<string> geschiedenis)
        {
            if (geschiedenis != null)
            {
                throw new ApplicationException("Niet ondersteund");
            }

            return Either<string, bool>.Right(GeefToegestaneOpties(gebouwdeel).Count() > 0);
        }

        public Either<string, bool> IsToegestaan(Gebouwmodule gebouwmodule, HashSet<string> geschiedenis)
        {
            throw new ApplicationException("Niet ondersteund");
        }

        /// <summary>
        /// Allowed means at least one allowed material was recorded for the block; an unrecorded
        /// block gives Right(false).
        /// </summary>
        public Either<string, bool> IsToegestaan(Materiaalbrok materiaalbrok, HashSet<string> geschiedenis)
        {
            if (geschiedenis != null)
            {
                throw new ApplicationException("Niet ondersteund");
            }

            return Either<string, bool>.Right(GeefToegestaneMaterialen(materiaalbrok, negeerParentToegestaan: false).Count() > 0);
        }

        /// <summary>
        /// The option's Parent selects the list, and Contains then uses the option type's equality,
        /// so an option whose parent was not recorded gives Right(false).
        /// </summary>
        public Either<string, bool> IsToegestaan(GebouwdeelOptie optie, HashSet<string> geschiedenis)
        {
            if (geschiedenis != null)
            {
                throw new ApplicationException("Niet ondersteund");
            }

            return Either<string, bool>.Right(GeefToegestaneOpties(optie.Parent).Contains(optie));
        }

        public Either<string, bool> IsToegestaan(MateriaalbrokOptie optie, bool negeerParentToegestaan, HashSet<string> geschiedenis)
        {
            throw new NotImplementedException();
        }

        public void MaakDefaultsActief()
        {
            throw new NotImplementedException();
        }

        public void UpdateActieveOpties(Gebouwbrok source)
        {
            throw new NotImplementedException();
        }

        public void VerhoogToegestaanCacheNivo()
        {
            throw new NotImplementedException();
        }

        public void VerlaagToegestaanCacheNivo()
        {
            throw new NotImplementedException();
        }

        public void ZetActiefMateriaal(Materiaalbrok materiaalbrok, Materiaal materiaal, bool metUpdate)
        {
            throw new NotImplementedException();
        }

        public void ZetActieveOptie(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, bool metUpdate = true)
        {
            throw new NotImplementedException();
        }

        public void ZetActieveToestanden(ObservableDictionary<Gebouwbrok, ActieveToestand> actieveToestanden)
        {
            throw new NotImplementedException();
        }

        public void ZetInitieleActieveToestand()
        {
            throw new NotImplementedException();
        }
    }
}
