/*
 * Collects related instances from the building model and links or unlinks instances in it, most
 * methods choosing their work from the instance type that GebouwModel reports for an id. The query
 * methods walk nested room groups recursively and merge the hits into DhBasisGuidLijst results,
 * checking Contains before merging nested results so each id appears once. The linking methods get
 * the regulation service from RegelgevingFactory and return false when there is none. After a
 * successful change they raise InstantieKoppelingAangebracht or InstantiesOntKoppeld, unless the
 * static SuspendUpdate flag is set. Further methods compute floor areas, read a position polyline
 * from stored XML, decide whether an item may move between trees, add instances, and save or close
 * the project with a prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using CYMELIA.RegelgevingDienst;

namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        #region Op te vragen gebouwinformatie

        #region Constructies
        /// <summary>
        /// Gathers constructions for four instance types. A room group yields the constructions of
        /// every room in it and in its nested groups, a room yields its own, a building yields its
        /// "stramien constructies", and a construction yields just itself. Any other type, or
        /// Guid.Empty, gives an empty list.
        /// </summary>
        public DhBasisGuidLijst GeefAlleConstructies(System.Guid instantieId)
        {
            // Rooms whose constructions are collected below. The list stays empty for a building
            // or construction id, so those two cases are handled only by the type checks that
            // follow.
            DhBasisGuidLijst AlleRuimtesLijst = new DhBasisGuidLijst();

            //Fout afvangen
            if (instantieId == Guid.Empty)
                return AlleRuimtesLijst;
            else if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.ruimteGroep)
                AlleRuimtesLijst = this.GeefAlleRuimtegroepRuimtes(instantieId);
            else if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimte)
                AlleRuimtesLijst.Add(instantieId);

            DhBasisGuidLijst alleConstructies = new DhBasisGuidLijst();

            // The building's constructions are added in one go without a Contains check. The rooms
            // list is empty in this case, so the loop below adds nothing to them.
            if(GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Gebouw)
                alleConstructies.AddRange(GebouwModel.GeefGebouwConstructies(instantieId, "stramien constructies"));
            // A construction id comes back as itself. Its rooms list is empty, so nothing else is
            // added.
            if(GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.ConstructieObject)
                alleConstructies.Add(instantieId);

            foreach (Guid ruimteId in AlleRuimtesLijst)
            {
                foreach (Guid id in GebouwModel.GeefRuimteConstructies(ruimteId))
                {
                    // A construction returned for more than one room is kept once, in first-seen
                    // order. Each check is a linear search of the list built so far.
                    if (!alleConstructies.Contains(id))
                        alleConstructies.Add(id);
                }
            }
            return alleConstructies;
        }
        #endregion

        #region Knooplijnen
        /// <summary>
        /// Widens the id to its constructions through GeefAlleConstructies, then collects the node
        /// lines that GeefConstructieGatKnooplijnen returns for each construction. Every id type
        /// accepted there works here too, and any other type gives an empty list.
        /// </summary>
        public DhBasisGuidLijst GeefAlleKnooplijnen(System.Guid instantieId)
        {
            DhBasisGuidLijst alleKnooplijnen = new DhBasisGuidLijst();

            DhBasisGuidLijst alleConstructies = GeefAlleConstructies(instantieId);
            foreach (Guid constructieId in alleConstructies)
            {
                foreach (Guid knooplijnid in GebouwModel.GeefConstructieGatKnooplijnen(constructieId))
                {
                    // Node lines reached through several constructions are added once.
                    if (!alleKnooplijnen.Contains(knooplijnid))
                        alleKnooplijnen.Add(knooplijnid);
                }
            }
            return alleKnooplijnen;
        }
        #endregion

        #region ruimtes- en ruimtegroepen
        /// <summary>
        /// Recursively flattens a room group into its rooms, depth first. Rooms of nested groups
        /// are appended before the group's own direct rooms. A non-group id returns an empty list,
        /// which also ends the recursion. Duplicates are not filtered here; GeefAlleConstructies
        /// deduplicates the constructions afterwards.
        /// </summary>
        private DhBasisGuidLijst GeefAlleRuimtegroepRuimtes(System.Guid instantieId)
        {
            DhBasisGuidLijst AlleRuimtesLijst = new DhBasisGuidLijst();

            if (GebouwModel.GeefInstantieType(instantieId) != DhDbKlasseEnum.ruimteGroep) return AlleRuimtesLijst;

            DhBasisGuidLijst SubInstantieLijst = GebouwModel.GeefInstantieSubInstanties(instantieId, DhDbKlasseEnum.ruimteGroep);
            for (int i = 0; i < SubInstantieLijst.Count; i++)
            {
                AlleRuimtesLijst.AddRange(GeefAlleRuimtegroepRuimtes(SubInstantieLijst[i]));
            }
            // Only direct Ruimte sub-instances are added here. Rooms further down arrive through
            // the recursive calls above.
            AlleRuimtesLijst.AddRange(GebouwModel.GeefInstantieSubInstanties(instantieId, DhDbKlasseEnum.Ruimte));

            return AlleRuimtesLijst;
        }
        #endregion

        #region Brandcompartimenten, vluchtroutes en vluchtdeuren
        /// <summary>
        /// Walks every nested room group below the id. It keeps those that IsBrandcompartiment,
        /// IsBeschermdSubBrandcompartiment, IsSubBrandcompartiment or IsVluchtroute accepts,
        /// listing each group before the groups inside it. Unlike GeefBrandcompartimentIds, groups
        /// accepted only by IsVluchtroute are included.
        /// </summary>
        public DhBasisGuidLijst GeefBrandCompartimenten(System.Guid InstantieId)
        {
            DhBasisGuidLijst BrandCompLijst = new DhBasisGuidLijst();
            DhBasisGuidLijst SubInstantieLijst = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.ruimteGroep);
            for (int i = 0; i < SubInstantieLijst.Count; i++)
            {
                if (GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, SubInstantieLijst[i]) ||
                    GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(GebouwModel, SubInstantieLijst[i]) ||
                    GebouwModelDataExtractor.IsSubBrandcompartiment(GebouwModel, SubInstantieLijst[i]) ||
                    RegelgevingDienst.IsVluchtroute(GebouwModel, SubInstantieLijst[i]))
                {
                    if (!BrandCompLijst.Contains(SubInstantieLijst[i]))
                        BrandCompLijst.Add(SubInstantieLijst[i]);
                }

                // The recursion runs for every subgroup, matched or not, so a matching group
                // nested inside a non-matching one is still found. It stops at groups that have no
                // room-group sub-instances.
                DhBasisGuidLijst tmpLijst = GeefBrandCompartimenten(SubInstantieLijst[i]);

                for (int j = 0; j < tmpLijst.Count; j++)
                {
                    if (!BrandCompLijst.Contains(tmpLijst[j]))
                        BrandCompLijst.Add(tmpLijst[j]);
                }
            }

            return BrandCompLijst;
        }

        /// <summary>
        /// Uses the same recursive walk as GeefBrandCompartimenten but keeps only the groups that
        /// RegelgevingDienst.IsVluchtroute accepts.
        /// </summary>
        public DhBasisGuidLijst GeefVluchtRoutes(System.Guid InstantieId)
        {
            DhBasisGuidLijst RoutesLijst = new DhBasisGuidLijst();
            DhBasisGuidLijst SubInstantieLijst = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.ruimteGroep);
            for (int i = 0; i < SubInstantieLijst.Count; i++)
            {
                if (RegelgevingDienst.IsVluchtroute(GebouwModel, SubInstantieLijst[i]))
                {
                    if (!RoutesLijst.Contains(SubInstantieLijst[i]))
                        RoutesLijst.Add(SubInstantieLijst[i]);
                }

                DhBasisGuidLijst tmpLijst = GeefVluchtRoutes(SubInstantieLijst[i]);

                for (int j = 0; j < tmpLijst.Count; j++)
                {
                    if (!RoutesLijst.Contains(tmpLijst[j]))
                        RoutesLijst.Add(tmpLijst[j]);
                }
            }

            return RoutesLijst;
        }


        /// <summary>
        /// Returns the first id, in the order GeefGebruiksfunctieIds lists them, that
        /// IsGemeenschappelijkeFunctie accepts. Returns Guid.Empty when none does or the list is
        /// empty.
        /// </summary>
        public System.Guid GeefGemeenschappelijkFunctie(System.Guid InstantieId)
        {
            System.Guid Id = System.Guid.Empty;
            DhBasisGuidLijst FuncLijst = GeefGebruiksfunctieIds(InstantieId);
            for (int i = 0; i < FuncLijst.Count; i++)
            {
                if (RegelgevingDienst.IsGemeenschappelijkeFunctie(GebouwModel, FuncLijst[i]))
                {
                    Id = FuncLijst[i];
                    break;
                }
            }
            return Id;
        }

        /// <summary>
        /// Uses the same walk as GeefBrandCompartimenten but without the IsVluchtroute test. A
        /// directly matching group is appended without a Contains check, while ids coming back from
        /// the recursion are checked against the list built so far.
        /// </summary>
        public DhBasisGuidLijst GeefBrandcompartimentIds(System.Guid InstantieId)
        {
            DhBasisGuidLijst BrandCompLijst = new DhBasisGuidLijst();
            DhBasisGuidLijst SubInstantieLijst = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.ruimteGroep);
            for (int i = 0; i < SubInstantieLijst.Count; i++)
            {
                if (GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, SubInstantieLijst[i]) || GebouwModelDataExtractor.IsSubBrandcompartiment(GebouwModel, SubInstantieLijst[i]) || GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(GebouwModel, SubInstantieLijst[i]))
                    BrandCompLijst.Add(SubInstantieLijst[i]);

                DhBasisGuidLijst tmpLijst = GeefBrandcompartimentIds(SubInstantieLijst[i]);

                for (int j = 0; j < tmpLijst.Count; j++)
                {
                    if (!BrandCompLijst.Contains(tmpLijst[j]))
                        BrandCompLijst.Add(tmpLijst[j]);
                }
            }

            return BrandCompLijst;
        }

        /// <summary>
        /// Uses the same recursive walk, keeping groups for which IsEnergiePrestatieGroep holds.
        /// Matches at each level are appended directly; nested results are added only when not yet
        /// present.
        /// </summary>
        public DhBasisGuidLijst GeefEnergiePresatieGroepIds(System.Guid InstantieId)
        {
            DhBasisGuidLijst EnergieLijst = new DhBasisGuidLijst();
            DhBasisGuidLijst SubInstantieLijst = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.ruimteGroep);
            for (int i = 0; i < SubInstantieLijst.Count; i++)
            {
                if (RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, SubInstantieLijst[i]))
                    EnergieLijst.Add(SubInstantieLijst[i]);

                DhBasisGuidLijst tmpLijst = GeefEnergiePresatieGroepIds(SubInstantieLijst[i]);

                for (int j = 0; j < tmpLijst.Count; j++)
                {
                    if (!EnergieLijst.Contains(tmpLijst[j]))
                        EnergieLijst.Add(tmpLijst[j]);
                }
            }

            return EnergieLijst;
        }
        #endregion

        #region Oppervlaktes
        /// <summary>
        /// Takes all surfaces of the geometry, keeps the lowest horizontal ones through
        /// GeefLaagsteHorizontaleOppervlakken, and sums their areas with the overload below.
        /// </summary>
        public Double BepaalOppervlakte(DhGeGeometrie geometrie)
        {
            DhGeOppervlakken laagsteHorzOpp = this.GeefLaagsteHorizontaleOppervlakken(this.GeefOppervlakken(geometrie));
            return BepaalOppervlakte(laagsteHorzOpp);
        }
        public Double BepaalOppervlakte(DhGeOppervlakken oppervlakken)
        {
            Double oppervlakte = 0.0;

            for (int i = 0; i < oppervlakken.Count; i++)
            {
                oppervlakte += oppervlakken[i].Oppervlakte();
            }
            // The summed area is divided by 1000 × 1000. For example, surfaces of 2,000,000 and
            // 500,000 give 2.5. An empty collection gives 0.
            return oppervlakte / (1000 * 1000);
        }
        #endregion

        #region Positie
        /// <summary>
        /// Reads the position XML stored for the instance and deserializes it. It then scans the
        /// 2.5D model in each item's first measurement for one-dimensional elements and returns the
        /// polyline of the last one found. Returns null when there is no XML or no 1D element.
        /// </summary>
        public DhGePolylijn GeefPositieInstantie(System.Guid instantieId)
        {
            DhGePolylijn instantiePolylijn = null;
            double wanddikte = 0;
            String positieXML = GebouwModel.GeefInstantieLokatieMeetData(instantieId);
            // Null or empty XML skips all parsing and leaves the result null.
            if ((positieXML != null) && (positieXML.Length > 0))
            {
                var positieTuple = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(positieXML);
                var optelItems = positieTuple.Item2;
                foreach (OptelItem oi in optelItems)
                {
                    DhMeetwaarde meetwaarde = oi.Items.First();
                    if ((meetwaarde != null) && (meetwaarde.Inhoud != null) && (meetwaarde.Inhoud.Container != null))
                    {
                        DhGeGeometrie geometrie = meetwaarde.Inhoud.Container;
                        if (geometrie.Model2D5.Count > 0)
                        {
                            DhGeElementen elementen = geometrie.Model2D5;
                            for (int i = 0; i < elementen.Count; i++)
                            {
                                DhGeElement element = elementen[i];
                                if (element is DhGe1DElement)
                                {
                                    DhGe1DElement lijn = (DhGe1DElement)element;
                                    // Splits the first ';'-separated part of the layer name on
                                    // '='. A name like "wd=200;a" gives ["wd", "200"], and the
                                    // second part is parsed into wanddikte. TryParse leaves 0 when
                                    // the text is not a number.
                                    String[] splits = elementen[i].Laag.Naam.Split(new Char[] { ';' })[0].Split(new Char[] { '=' });
                                    if (splits[0] == "wd")
                                    {
                                        double.TryParse(splits[1], out wanddikte);
                                    }
                                    // Each 1D element overwrites the result, so when the geometry
                                    // holds several lines the last one wins.
                                    instantiePolylijn = lijn.Polylijn;
                                    DhGeRichting startrichting = instantiePolylijn.GeefStartRichting();
                                    double ingangshoogte = instantiePolylijn.GeefStartPunt().z;
                                }
                            }
                        }
                    }
                }
            }
            return instantiePolylijn;
        }
        /// <summary>
        /// Shows the save prompt with closing false, which offers only Yes and No. The user cannot
        /// cancel, and the return value is dropped.
        /// </summary>
        public void GeopendProjectOpslaan()
        {
            GeopendProjectOpslaan(false);
        }

        #endregion

        /// <summary>
        /// Asks whether to save when WijzigStatus is set and the project has a path, and saves
        /// through ProjectModelOpslaan on Yes. Returns true only when closing was true and the user
        /// pressed Cancel; Sluit uses this to abort the close.
        /// </summary>
        public bool GeopendProjectOpslaan(bool closing)
        {
            bool Cancel = false;
            if (WijzigStatus && !String.IsNullOrEmpty(GebouwModelInfo.ProjectPad))
            {
                MessageBoxButtons btnMsg = MessageBoxButtons.YesNo;
                // Cancel is offered only while closing, so only then can this method return true.
                if (closing)
                    btnMsg = MessageBoxButtons.YesNoCancel;
                DialogResult antwoord = MessageBox.Show("Wilt u de wijzigingen bewaren?", "Het SyveNex Project is gewijzigd", btnMsg);
                if (antwoord == DialogResult.Yes)
                    this.ProjectModelOpslaan();
                else if (antwoord == DialogResult.Cancel)
                {
                    Cancel = true;
                }
            }
            // The change flag is cleared on Yes and on No but kept on Cancel, and it is also
            // cleared when there is no project path.
            if (!Cancel)
                WijzigStatus = false;
            return Cancel;
        }

        #region Koppelfuncties

        /// <summary>
        /// Links through the regulation service's general KoppelInstanties. Being static, it works
        /// on the model passed in. It reports success through the static
        /// InstantieKoppelingAangebracht event, which stays silent while SuspendUpdate is true.
        /// </summary>
        public static bool KoppelInstantiesAlgemeen(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();

            if (regelgevingDienst == null)
                return false;

            bool resultaat = regelgevingDienst.KoppelInstanties(gebouwModel, parentId, childId);

            if (resultaat && !SuspendUpdate)
            {
                if (InstantieKoppelingAangebracht != null)
                {
                    InstantieKoppelingAangebracht(parentId, childId);
                }
            }

            return resultaat;
        }
        /// <summary>
        /// Chooses EPG or general linking from BouwbesluitType and raises
        /// InstantieKoppelingAangebracht at most once per call.
        /// </summary>
        public bool KoppelInstanties(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            bool resultaat = false;

            if (RegelgevingFactory.GeefRegelgevingDienst() == null)
                return false;

            //Bewaar of er al een transactie begeleid wordt, of dat wij het moeten doen.
            bool verklaarTransactieGevuldSuspendUpdate = SuspendUpdate;
            // If SuspendUpdate was false, it is set for the duration of the static call so that
            // call raises no event. Restoring it afterwards lets this method raise the single
            // event itself. If it was already true, a surrounding caller owns the suppression and
            // no event is raised here.
            if (!verklaarTransactieGevuldSuspendUpdate)
            {
                SuspendUpdate = true;
            }

            // EPG and EPGBestaand go to KoppelInstantiesEPG; every other BouwbesluitType goes to
            // the general linking.
            switch (BouwbesluitType)
            {
                case BouwbesluitTypeEnum.EPG:
                case BouwbesluitTypeEnum.EPGBestaand:
                    resultaat = KoppelInstantiesEPG(GebouwModel, parentId, childId);
                    break;
                default:
                    resultaat = KoppelInstantiesAlgemeen(GebouwModel, parentId, childId);
                    break;
            }

            // The flag is restored before the event check so nesting works: an outer caller that
            // had set SuspendUpdate still sees it set, and no event fires here.
            SuspendUpdate = verklaarTransactieGevuldSuspendUpdate;

            if (resultaat && !SuspendUpdate)
            {
                if (InstantieKoppelingAangebracht != null)
                {
                    InstantieKoppelingAangebracht(parentId, childId);
                }
            }

            return resultaat;
        }

        /// <summary>
        /// Links a door to a room through the service's KoppelInstantiesBrandVluchtroutes. Raises
        /// InstantieKoppelingAangebracht on success unless SuspendUpdate is set.
        /// </summary>
        public static bool KoppelVluchtdeurAanRuimte(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();

            if (regelgevingDienst == null)
                return false;

            bool resultaat = regelgevingDienst.KoppelInstantiesBrandVluchtroutes(gebouwModel, parentId, childId);
            if (resultaat && !SuspendUpdate)
            {
                if (InstantieKoppelingAangebracht != null)
                {
                    InstantieKoppelingAangebracht(parentId, childId);
                }
            }

            return resultaat;
        }

        /// <summary>
        /// Removes the cRelatieVluchtdeurRuimte relation between child and parent directly on the
        /// model; the service is only checked for presence. Any exception from the model is
        /// swallowed and reported as false, and then no event is raised.
        /// </summary>
        public static bool OntKoppelVluchtdeurVanRuimte(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
            if (regelgevingDienst == null)
                return false;

            bool resultaat = false;
            try
            {
                gebouwModel.OntkoppelBouwdeel(childId, cRelatieVluchtdeurRuimte, parentId);
                resultaat = true;
            }
            catch
            { }

            if (resultaat && !SuspendUpdate)
            {
                if (InstantiesOntKoppeld != null)
                {
                    InstantiesOntKoppeld(parentId, childId);
                }
            }

            return resultaat;
        }


        /// <summary>
        /// Links with the cRelatieVluchtdeurBeschermdSubBC relation, but only when the parent is a
        /// Ruimte and the child a BouwdeelObject. Other type pairs, and any exception, give false
        /// without an event.
        /// </summary>
        public static bool KoppelVluchtdeurAanBeschermdSubBC(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
            if (regelgevingDienst == null)
                return false;

            bool resultaat = false;
            try
            {
                DhDbKlasseEnum parentInstType = gebouwModel.GeefInstantieType(parentId);
                DhDbKlasseEnum childInstType = gebouwModel.GeefInstantieType(childId);
                if (parentInstType == DhDbKlasseEnum.Ruimte && childInstType == DhDbKlasseEnum.BouwdeelObject)
                {
                    gebouwModel.KoppelBouwdeel(childId, cRelatieVluchtdeurBeschermdSubBC, parentId);
                    resultaat = true;
                }
            }
            catch
            { }

            if (resultaat && !SuspendUpdate)
            {
                if (InstantieKoppelingAangebracht != null)
                {
                    InstantieKoppelingAangebracht(parentId, childId);
                }
            }

            return resultaat;
        }
        /// <summary>
        /// Works like KoppelVluchtdeurAanBeschermdSubBC but uses the cRelatieVluchtdeurSubBC
        /// relation, with the same Ruimte/BouwdeelObject restriction.
        /// </summary>
        public static bool KoppelVluchtdeurAanSubBC(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
            if (regelgevingDienst == null)
                return false;

            bool resultaat = false;
            try
            {
                DhDbKlasseEnum parentInstType = gebouwModel.GeefInstantieType(parentId);
                DhDbKlasseEnum childInstType = gebouwModel.GeefInstantieType(childId);
                if (parentInstType == DhDbKlasseEnum.Ruimte && childInstType == DhDbKlasseEnum.BouwdeelObject)
                {
                    gebouwModel.KoppelBouwdeel(childId, cRelatieVluchtdeurSubBC, parentId);
                    resultaat = true;
                }
            }
            catch
            { }

            if (resultaat && !SuspendUpdate)
            {
                if (InstantieKoppelingAangebracht != null)
                {
                    InstantieKoppelingAangebracht(parentId, childId);
                }
            }

            return resultaat;
        }
        /// <summary>
        /// Removes the cRelatieVluchtdeurSubBC relation. Types are not checked here, exceptions are
        /// swallowed into false, and InstantiesOntKoppeld fires only on success.
        /// </summary>
        public static bool OntKoppelVluchtdeurVanSubBC(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
            if (regelgevingDienst == null)
                return false;

            bool resultaat = false;
            try
            {
                gebouwModel.OntkoppelBouwdeel(childId, cRelatieVluchtdeurSubBC, parentId);
                resultaat = true;
            }
            catch
            { }

            if (resultaat && !SuspendUpdate)
            {
                if (InstantiesOntKoppeld != null)
                {
                    InstantiesOntKoppeld(parentId, childId);
                }
            }

            return resultaat;
        }
        /// <summary>
        /// Counterpart for cRelatieVluchtdeurBeschermdSubBC, with the same swallowing of exceptions
        /// and the same event rule.
        /// </summary>
        public static bool OntKoppelVluchtdeurVanBeschermdSubBC(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();
            if (regelgevingDienst == null)
                return false;

            bool resultaat = false;
            try
            {
                gebouwModel.OntkoppelBouwdeel(childId, cRelatieVluchtdeurBeschermdSubBC, parentId);
                resultaat = true;
            }
            catch
            { }

            if (resultaat && !SuspendUpdate)
            {
                if (InstantiesOntKoppeld != null)
                {
                    InstantiesOntKoppeld(parentId, childId);
                }
            }

            return resultaat;
        }

        public bool IsVluchtdeur(System.Guid InstantieId)
        {
            // Only the instance type is checked, so every BouwdeelObject counts, whether or not
            // any door relation exists.
            return GebouwModel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.BouwdeelObject;
        }

        /// <summary>
        /// EPG variant of KoppelInstantiesAlgemeen. It delegates to the service's
        /// KoppelInstantiesEPG and follows the same event rule.
        /// </summary>
        public static bool KoppelInstantiesEPG(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();

            if (regelgevingDienst == null)
                return false;

            bool resultaat = regelgevingDienst.KoppelInstantiesEPG(gebouwModel, parentId, childId);
            if (resultaat && !SuspendUpdate)
            {
                if (InstantieKoppelingAangebracht != null)
                {
                    InstantieKoppelingAangebracht(parentId, childId);
                }
            }

            return resultaat;
        }

        /// <summary>
        /// Unlinks with alleRelaties set, so for a door under a room its three door relations are
        /// removed as well.
        /// </summary>
        public static bool OntkoppelInstanties(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId)
        {
            return OntkoppelInstanties(gebouwModel, parentId, childId, true);
        }

        /// <summary>
        /// Chooses the model's unlink call from the parent and child instance types. A pair not
        /// listed, such as a Ruimte parent with a Ruimte child, leaves the model untouched and
        /// returns false. Either id being Guid.Empty returns false before any lookup. A DhException
        /// from the model is rethrown after resetting the result; other exception types are not
        /// caught here.
        /// </summary>
        public static bool OntkoppelInstanties(DhGebouwModel.DhGebouwModel gebouwModel, Guid parentId, Guid childId, bool alleRelaties)
        {
            bool resultaat = false;

            if (parentId == Guid.Empty || childId == Guid.Empty)
                return false;

            DhDbKlasseEnum parentInstType = gebouwModel.GeefInstantieType(parentId);
            DhDbKlasseEnum childInstType = gebouwModel.GeefInstantieType(childId);
            try
            {
                if (parentInstType == DhDbKlasseEnum.ruimteGroep)
                {
                    if (childInstType == DhDbKlasseEnum.ruimteGroep)
                    {
                        gebouwModel.OntkoppelRuimtegroep(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.Ruimte)
                    {
                        gebouwModel.OntkoppelRuimte(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.AktiviteitVolumeObject)
                    {
                        gebouwModel.OntkoppelAktiviteit(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.Ruimte)
                {
                    if (childInstType == DhDbKlasseEnum.ConstructieObject)
                    {
                        gebouwModel.OntkoppelConstructie(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.BouwdeelObject)
                    {
                        // The plain Bouwdeel link is always removed. With alleRelaties, the SubBC,
                        // BeschermdSubBC and Ruimte door relations between the same pair are
                        // removed too.
                        gebouwModel.OntkoppelBouwdeel(childId, parentId);
                        if (alleRelaties)
                        {
                            gebouwModel.OntkoppelBouwdeel(childId, cRelatieVluchtdeurSubBC, parentId);
                            gebouwModel.OntkoppelBouwdeel(childId, cRelatieVluchtdeurBeschermdSubBC, parentId);
                            gebouwModel.OntkoppelBouwdeel(childId, cRelatieVluchtdeurRuimte, parentId);
                        }
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.OnderdeelObject)
                    {
                        gebouwModel.OntkoppelOnderdeel(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.finishVolumeObject)
                    {
                        gebouwModel.OntkoppelInstantie(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.ConstructieObject)
                {
                    if (childInstType == DhDbKlasseEnum.BouwdeelObject)
                    {
                        gebouwModel.OntkoppelBouwdeel(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.finishVolumeObject)
                    {
                        gebouwModel.OntkoppelInstantie(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.GatVlakObject)
                    {
                        gebouwModel.OntkoppelGat(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.KnooplijnObject)
                    {
                        gebouwModel.OntkoppelKnooplijn(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.GatVlakObject)
                {
                    if (childInstType == DhDbKlasseEnum.BouwdeelObject)
                    {
                        gebouwModel.OntkoppelBouwdeel(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.KnooplijnObject)
                    {
                        gebouwModel.OntkoppelKnooplijn(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.KnooplijnObject)
                {
                    if (childInstType == DhDbKlasseEnum.BouwdeelObject)
                    {
                        gebouwModel.OntkoppelBouwdeel(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.OnderdeelObject)
                    {
                        gebouwModel.OntkoppelOnderdeel(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.OnderdeelObject)
                {
                    if (childInstType == DhDbKlasseEnum.MateriaalObject)
                    {
                        gebouwModel.OntkoppelMateriaal(childId, parentId);
                        resultaat = true;
                    }
                    else if (childInstType == DhDbKlasseEnum.OnderdeelObject)
                    {
                        gebouwModel.OntkoppelOnderdeel(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.BouwdeelObject)
                {
                    if (childInstType == DhDbKlasseEnum.OnderdeelObject)
                    {
                        gebouwModel.OntkoppelOnderdeel(childId, parentId);
                        resultaat = true;
                    }
                }
                else if (parentInstType == DhDbKlasseEnum.AktiviteitVolumeObject)
                {
                    if (childInstType == DhDbKlasseEnum.PersoonObject)
                    {
                        gebouwModel.OntkoppelPersoon(childId, parentId);
                        resultaat = true;
                    }
                }
                // The event is raised inside the try, so it fires only after the model call
                // returned without throwing.
                if (resultaat && !SuspendUpdate)
                {
                    if (InstantiesOntKoppeld != null)
                    {
                        InstantiesOntKoppeld(parentId, childId);
                    }
                }
            }
            catch (DhException ex)
            {
                resultaat = false;
                throw ex;
            }


            return resultaat;
        }

        public bool IsKoppelenToegestaan(System.Guid parentId, System.Guid childId)
        {
            // Passes Int32.MinValue unchanged to the regulation service as the child limit.
            return IsKoppelenToegestaan(parentId, childId, Int32.MinValue);
        }

        /// <summary>
        /// Asks the regulation service whether childId may be placed under parentId; returns false
        /// when no service is available. For EPG, EPGBestaand, EPA, ISSO51 and NTA8800 the
        /// service's MagOpbouwEPG decides, and for all other types MagOpbouw. The limit is passed
        /// through without being checked here.
        /// </summary>
        public bool IsKoppelenToegestaan(System.Guid parentId, System.Guid childId, Int32 maxAantalKinderenToegestaan)
        {
            bool magToegevoegdWorden = false;

            IRegelgevingDienst regelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();

            if (regelgevingDienst != null)
            {
                switch (BouwbesluitType)
                {
                    case BouwbesluitTypeEnum.EPG:
                    case BouwbesluitTypeEnum.EPGBestaand:
                    case BouwbesluitTypeEnum.EPA:
                    case BouwbesluitTypeEnum.ISSO51:
                    case BouwbesluitTypeEnum.NTA8800:
                        magToegevoegdWorden = regelgevingDienst.MagOpbouwEPG(GebouwModel, parentId, childId, maxAantalKinderenToegestaan);
                        break;
                    default:
                        magToegevoegdWorden = regelgevingDienst.MagOpbouw(GebouwModel, parentId, childId, maxAantalKinderenToegestaan);
                        break;
                }
            }
            return magToegevoegdWorden;
        }

        #endregion

        /// <summary>
        /// Decides from the source and target tree types whether bronId may be moved to doelId. A
        /// root element never moves, and a combination not listed stays false.
        /// </summary>
        public bool IsVerplaatsenMogelijk(System.Guid bronId, System.Guid doelId, BoomType bronboomType, BoomType doelboomType)
        {
            if (IsRootElement(bronId))
                return false;

            bool isMogelijk = false;

            switch (bronboomType)
            {
                // From Volumes, moves are allowed within Volumes and to Werkplaats. To Vlakken,
                // only a BouwdeelObject that IsRuimteScheidendBouwdeel accepts may move, and only
                // onto a ConstructieObject.
                case BoomType.Volumes:
                    if (doelboomType == BoomType.Volumes)
                        isMogelijk = true;
                    else if (doelboomType == BoomType.Vlakken)
                    {
                        if (GebouwModel.GeefInstantieType(bronId) == DhDbKlasseEnum.BouwdeelObject && GebouwModelDataExtractor.IsRuimteScheidendBouwdeel(GebouwModel, bronId) && GebouwModel.GeefInstantieType(doelId) == DhDbKlasseEnum.ConstructieObject)
                        {
                            isMogelijk = true;
                        }
                    }
                    else if (doelboomType == BoomType.Werkplaats)
                        isMogelijk = true;
                    break;
                // From Vlakken, moves are allowed within Vlakken and to Werkplaats. To Volumes,
                // only a ConstructieObject may move, and only onto a Ruimte.
                case BoomType.Vlakken:
                    if (doelboomType == BoomType.Volumes)
                    {
                        if (GebouwModel.GeefInstantieType(bronId) == DhDbKlasseEnum.ConstructieObject && GebouwModel.GeefInstantieType(doelId) == DhDbKlasseEnum.Ruimte)
                        {
                            isMogelijk = true;
                        }
                    }
                    else if (doelboomType == BoomType.Vlakken)
                        isMogelijk = true;
                    else if (doelboomType == BoomType.Werkplaats)
                        isMogelijk = true;
                    break;
                // Lijnen items may move only to Lijnen or Werkplaats.
                case BoomType.Lijnen:
                    if (doelboomType == BoomType.Lijnen || doelboomType == BoomType.Werkplaats)
                        isMogelijk = true;
                    break;
                // From Werkplaats the source type decides. Room groups and rooms may move only to
                // Volumes. A BouwdeelObject may move to Volumes only when it is not
                // room-separating, and to Vlakken only onto a ConstructieObject. Every other type
                // may move to any target tree, including Lijnen.
                case BoomType.Werkplaats:
                    if (GebouwModel.GeefInstantieType(bronId) == DhDbKlasseEnum.ruimteGroep || GebouwModel.GeefInstantieType(bronId) == DhDbKlasseEnum.Ruimte)
                    {
                        isMogelijk = (doelboomType == BoomType.Volumes);
                    }
                    else if (GebouwModel.GeefInstantieType(bronId) == DhDbKlasseEnum.BouwdeelObject)
                    {
                        // A room-separating BouwdeelObject aimed at Volumes fails this test and
                        // also the Vlakken branch, so the result stays false. A non-separating one
                        // aimed at Vlakken still reaches the ConstructieObject check.
                        if (!GebouwModelDataExtractor.IsRuimteScheidendBouwdeel(GebouwModel, bronId) && doelboomType == BoomType.Volumes)
                        {
                            isMogelijk = true;
                        }
                        else if (doelboomType == BoomType.Vlakken)
                        {
                            if (GebouwModel.GeefInstantieType(doelId) == DhDbKlasseEnum.ConstructieObject)
                            {
                                isMogelijk = true;
                            }
                        }
                    }
                    else
                    {
                        isMogelijk = true;
                    }
                    break;
                default:
                    break;
            }
            return isMogelijk;
        }

        /// <summary>
        /// Makes sure a project model is open, creating one with ProjectModelNieuw when the info,
        /// its model or an opened model is missing, then hands the instance on. A subscriber of
        /// InstantieToegevoegd decides the result alone. Without one, the instance is moved or
        /// copied into the model and, if that yields a copy, the copy's properties are shown.
        /// </summary>
        private bool VoegInstantieToe(DhInstantie instantie, bool initieelGebouwMakenViaWizard)
        {

            if (GebouwModelInfo == null)
            {
                ProjectModelNieuw(initieelGebouwMakenViaWizard);
            }

            if (GebouwModelInfo.GebouwModel == null)
            {
                ProjectModelNieuw(initieelGebouwMakenViaWizard);
            }

            // Each of these checks may call ProjectModelNieuw. The combined test below still
            // returns false if no model is open after these attempts.
            if (!GebouwModelInfo.GebouwModel.HeeftModelGeopend)
                ProjectModelNieuw(initieelGebouwMakenViaWizard);

            // is er een model geopend dan...
            if (GebouwModelInfo != null && GebouwModelInfo.GebouwModel != null && GebouwModelInfo.GebouwModel.HeeftModelGeopend)
            {
                if (InstantieToegevoegd != null)
                {
                    // With several subscribers, the multicast delegate returns the last handler's
                    // value.
                    return InstantieToegevoegd(instantie);
                }
                else
                {
                    // A null copy means nothing was added, and the method reports false. The
                    // properties request uses the copy's ObjectId, not the original instance's.
                    DhInstantie kopieInstantie = VerplaatsInstantieBoomOfKopieerBinnenGebouwmodel(instantie);
                    if (kopieInstantie != null)
                    {

                        StartToonEigenschappenVerzoek(kopieInstantie.ObjectId);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        public bool VoegInstantieToe(DhInstantie instantie)
        {
            return VoegInstantieToe(instantie, false);
        }

        public bool AutomatischKoppelen { get; set; }

        /// <summary>
        /// Closes without a Cancel option, so the user can only choose to save or discard.
        /// </summary>
        public void Sluit()
        {
            Sluit(false);
        }
        /// <summary>
        /// Offers to save and, unless the user cancelled, clears the properties view, closes the
        /// model info and resets the Bouwbesluit checks before raising the close notification.
        /// Returns true when the close was cancelled, so a caller can abort its own closing.
        /// </summary>
        public bool Sluit(bool closing)
        {
            bool cancel = GeopendProjectOpslaan(closing);
            if (!cancel)
            {
                // Het huidige project sluiten en het gebouw verwijderen
                if (GebouwModelInfo != null)
                {
                    // Guid.Empty asks the properties view to show nothing, and this happens before
                    // the model is closed.
                    StartToonEigenschappenVerzoek(Guid.Empty);

                    GebouwModelInfo.Sluiten();

                    HerstelAlleBouwbesluitToetsen();
                }

                // Raised even when there is no GebouwModelInfo, as long as the user did not
                // cancel.
                OnSluitenProject();
            }
            return cancel;
        }
        #endregion
    }
}
