/*
 * Decides which model instances each check view (Spui, Daglicht, Brand) shows, keeps one list of
 * faulty instance ids per check, deletes instances together with the instances built up under
 * them, and runs a search-and-replace of one item value across comparable instances. ZoekEnVervang
 * finds the pattern instance, walks a snapshot of every instance in its model and asks the user
 * per match through the UI factory. It then writes the value or builds a new built-up instance,
 * and raises EigenschapVeranderd with the suspend flags set. Afterwards PasSerieNamenAan renames
 * changed instances whose name collides with an unchanged series, and the check and refresh
 * callbacks run. Opruimen and VerwijderFouteInstantie work on the per-check lists that Initieer
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        /// <summary>
        /// Each test runs only while toon is still true, so the first excluding test decides.
        /// Energy groups, fire compartments, installation constructions, obstructions and overhangs
        /// are hidden. Gebruiksfuncties, bouwdelen and dimension lines are narrowed to the cases
        /// below, and escape routes are hidden last.
        /// </summary>
        private bool FilterInSpui(Guid instantieId, Guid parentInstantieId)
        {
            var toon = !RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId);
            if (toon) toon = !GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantieId); 
            if (toon) toon = !GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel,instantieId);
            if (toon) toon = !GebouwModelDataExtractor.IsBelemmering(GebouwModel, instantieId) && !GebouwModelDataExtractor.IsOverstek(GebouwModel, instantieId);
            if (toon && (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimtegroep))
            {
                //Gebruiksfunctie moet woon,kinderdagverblijf of onderwijsbasis zijn.
                if (GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId))
                {
                    // A gebruiksfunctie starts hidden and is shown only for a woonfunctie,
                    // childcare bijeenkomstfunctie or basisonderwijs; a ruimtegroep that is not a
                    // gebruiksfunctie keeps the value it had.
                    toon = false;
                    if (GebouwModelDataExtractor.IsWoonfunctie(GebouwModel, instantieId))
                        toon = true;
                    else if (RegelgevingDienst.IsBijeenkomstfunctieKinderopvang(GebouwModel, instantieId))
                        toon = true;
                    else if (GebouwModelDataExtractor.IsOnderwijsfunctieBasisonderwijs(GebouwModel, instantieId)) 
                        toon = true;

                }
            }
            if (toon && GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Bouwdeel)
            {
                //bouwdeel moet een kozijn zijn
                toon = GebouwModelDataExtractor.IsKozijn(GebouwModel, instantieId);
            }
            if (toon && GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.DimensieLijn)
            {
                //dimensielijn moet bij opbouw een kozijn hebben
                var objecten = GeefRelaties(instantieId);
                // The loop stops at the first related kozijn; a dimension line with no relations
                // stays false and is hidden.
                toon = false;
                for (int i = 0; (!toon) && i < objecten.Count; i++)
                {
                    toon = GebouwModelDataExtractor.IsKozijn(GebouwModel, objecten[i]);
                }
            }
            if (toon)
            {
                // Applies to every instance that passed all earlier tests, whatever its type.
                toon = !RegelgevingDienst.IsVluchtroute(GebouwModel, instantieId);
            }
            return toon;
        }

        /// <summary>
        /// Same chain pattern as FilterInSpui, but it also hides restgebied and functiegebied
        /// groups, does not test obstructions or overhangs, and allows a wider set of
        /// gebruiksfuncties.
        /// </summary>
        private bool FilterInDaglicht(Guid instantieId, Guid parentInstantieId)
        {
            var toon = true;

            //restgebied filteren
            toon = !IsInstantie(instantieId, "bouwbesluitgebied", "restgebied", "", "");

            //functiegebied filteren
            if (toon)
                toon = !IsInstantie(instantieId, "bouwbesluitgebied", "functiegebied", "", "");

            if (toon) toon = !RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId);
            if (toon) toon = !GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantieId);
            if (toon) toon = !GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, instantieId);
            if (toon && GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Bouwdeel)
            {
                //bouwdeel moet een kozijn zijn
                toon = GebouwModelDataExtractor.IsKozijn(GebouwModel, instantieId);
            }
            if (toon && GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.DimensieLijn)
            {
                //dimensielijn moet bij opbouw een kozijn hebben
                var objecten = GeefRelaties(instantieId);
                toon = false;
                for (int i = 0; (!toon) && i < objecten.Count; i++)
                {
                    toon = GebouwModelDataExtractor.IsKozijn(GebouwModel, objecten[i]);
                }
            }
            // A ruimtegroep that is not a gebruiksfunctie skips this block and stays shown.
            if (toon && GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimtegroep && GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId))
            {
                //Een gebruiksfunctie wordt alleen getoond als deze:
                // -Woonfunctie is
                // -Bijeenkomstfunctie en kinderopvang is
                // -Celfunctie of in cellengebouw gelegen is
                // -Gezondheidszorgfunctie is
                // -Kantoorfunctie is
                // -Onderwijsfunctie is
                toon = false;

                // Every branch sets true, so the else-if order only decides how many checks run
                // before the first match.
                if (GebouwModelDataExtractor.IsWoonfunctie(GebouwModel, instantieId))
                    toon = true;
                else if (RegelgevingDienst.IsBijeenkomstfunctieKinderopvang(GebouwModel, instantieId))
                    toon = true;
                else if (GebouwModelDataExtractor.IsCelfunctie(GebouwModel, instantieId) || GebouwModelDataExtractor.IsCelfunctieGelegenInCellenGebouw(GebouwModel, instantieId))
                    toon = true;
                else if (GebouwModelDataExtractor.IsGezondheidszorgfunctie(GebouwModel, instantieId))
                    toon = true;
                else if (GebouwModelDataExtractor.IsKantoorfunctie(GebouwModel, instantieId))
                    toon = true;
                else if (GebouwModelDataExtractor.IsOnderwijsfunctie(GebouwModel, instantieId))
                    toon = true;
            }
            if (toon)
            {
                toon = !RegelgevingDienst.IsVluchtroute(GebouwModel, instantieId);
            }
            return toon;
        }

        /// <summary>
        /// Space-like instances (ruimte, verblijfsgebied, restgebied, functiegebied) are hidden
        /// under a fire compartment, a sub or protected sub compartment, or an escape route.
        /// Otherwise they fall through to the geometric overlap test with ruimtegroepId.
        /// Gebruiksfuncties are hidden under a GBO or fire compartment. All other instances are
        /// shown unless they are an energy group or installation construction. An empty parent id
        /// skips every parent test.
        /// </summary>
        private bool FilterInBrand(Guid instantieId, Guid parentInstantieId, Guid ruimtegroepId)
        {
            if
                (
                GebouwModelDataExtractor.IsRuimte(GebouwModel, instantieId) ||
                GebouwModelDataExtractor.IsVerblijfsgebied(GebouwModel, instantieId) ||
                GebouwModelDataExtractor.IsRestgebied(GebouwModel, instantieId) ||
                RegelgevingDienst.IsFunctiegebied(GebouwModel, instantieId)
                )
            {
                if (parentInstantieId != Guid.Empty && GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, parentInstantieId))
                    return false;

                if (parentInstantieId != Guid.Empty && GebouwModelDataExtractor.IsSubBrandcompartiment(GebouwModel, parentInstantieId))
                    return false;

                if (parentInstantieId != Guid.Empty && GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(GebouwModel, parentInstantieId))
                    return false;

                if (parentInstantieId != Guid.Empty && RegelgevingDienst.IsVluchtroute(GebouwModel, parentInstantieId))
                    return false;

                // Returns before the overlap test, so a verkeersruimte directly under an omgeving
                // is shown even when it does not overlap the ruimtegroep.
                if (parentInstantieId != Guid.Empty && RegelgevingDienst.IsVerkeersruimte(GebouwModel, instantieId) && RegelgevingDienst.IsOmgeving(GebouwModel, parentInstantieId))
                    return true;

                return (ToonRuimteBinnenRuimtegroep(instantieId, ruimtegroepId));
            }
            else if (GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId))
            {
                if (parentInstantieId != Guid.Empty && RegelgevingDienst.IsGBO(GebouwModel, parentInstantieId))
                    return false;

                if (parentInstantieId != Guid.Empty && GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, parentInstantieId))
                    return false;
            }
            else
            {
                return (!RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId) && !GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, instantieId));
            }
            // Reached only by a gebruiksfunctie whose parent is neither a GBO nor a fire
            // compartment.
            return true;
        }

        /// <summary>
        /// Determine whether a ruimte overlaps the given ruimtegroep and should be shown
        /// </summary>
        /// <param name="instantieId">Id of the selected instantie</param>
        /// <param name="ruimtegroepId">Id of the ruimtegroep which should prevail</param>
        /// <returns>true or false</returns>
        private bool ToonRuimteBinnenRuimtegroep(Guid instantieId, Guid ruimtegroepId)
        {

            // Throws when no building model is open instead of returning a visibility answer.
            if (GebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");

            var toonInstantie = true;
            // Only a Ruimte with a non-empty ruimtegroepId is tested; every other case keeps true
            // and is shown.
            if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimte && ruimtegroepId != Guid.Empty)
            {

                // The measured geometry is read from the location XML stored on the instance;
                // Item1 of the result holds the measured items.
                IEnumerable<OptelItem> optelItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(GebouwModel.GeefInstantieLokatieMeetData(instantieId)).Item1.ToList();

                // A ruimte without measured items cannot be tested and stays shown.
                if (optelItems.Count() > 0)
                {

                    DhGe3DElement geometrieRuimte = null;
                    VerwerkGemetenGeometrie(optelItems.ToList(), out geometrieRuimte);
                    // The outer surfaces of the ruimte are taken as its ceiling side for the
                    // intersection below.
                    DhGeOppervlakken ruimtePlafondOppervlakken = geometrieRuimte.Buitenkant.Oppervlakken;

                    // The ruimtegroep's measured items reuse the same variable; if the group has
                    // none, the ruimte stays shown.
                    optelItems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(GebouwModel.GeefInstantieLokatieMeetData(ruimtegroepId)).Item1.ToList();
                    if (optelItems.Count() > 0)
                    {

                        DhGe3DElement geometrieRuimtegroep = null;
                        VerwerkGemetenGeometrie(optelItems.ToList(), out geometrieRuimtegroep);
                        DhGeOppervlakken ruimtegroepVloerOppervlakken = geometrieRuimtegroep.Buitenkant.Oppervlakken;

                        // Intersects the horizontal faces of the ruimte's outer surfaces with
                        // those of the ruimtegroep.
                        DhGeOppervlakken doorsnedeOppervlakken = BepaalDoorsnedeOppervlakkenHorizontaleVlakken(ruimtePlafondOppervlakken, ruimtegroepVloerOppervlakken);

                        // Once both geometries exist, the answer rests only on the intersection;
                        // for example, two stacked volumes whose horizontal faces share no area
                        // give zero surfaces and the ruimte is hidden.
                        toonInstantie = false;
                        if (doorsnedeOppervlakken.Count > 0)
                            toonInstantie = true;
                    }
                }
            }
            return toonInstantie;
        }

        /// <summary>
        /// Determine if a subbrandcompartiment already exist
        /// </summary>
        /// <param name="instantieId">Id of the selected instance</param>
        /// <returns>Id of the instance</returns>
        private Guid ZoekSubbrandcompartiment(Guid instantieId)
        {
            // Depth-first search over ruimtegroep sub-instances for the first sub fire
            // compartment, protected sub fire compartment or escape route; Guid.Empty means none
            // was found.
            Guid instantie = Guid.Empty;
            var subInstanties = GebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.Ruimtegroep);
            // The loop condition stops at the first hit, including one returned by a recursive
            // call.
            for (int i = 0; i < subInstanties.Count && instantie == Guid.Empty; i++)
            {
                if (RegelgevingDienst.IsSubBrandcompartiment(GebouwModel, subInstanties[i])
                    || RegelgevingDienst.IsBeschermdSubBrandcompartiment(GebouwModel, subInstanties[i])
                    || RegelgevingDienst.IsVluchtroute(GebouwModel, subInstanties[i]))
                    instantie = subInstanties[i];
                else if (!GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, subInstanties[i]))
                {
                    // Gebruiksfuncties are not searched further down; other groups are, and an
                    // empty result lets the loop move on to the next sibling.
                    instantie = ZoekSubbrandcompartiment(subInstanties[i]);
                }
            }

            return instantie;
        }

        /// <summary>
        /// Check if the instance has a certain type
        /// </summary>
        /// <param name="instantieId">Selected instance</param>
        /// <param name="type">type of the instance</param>
        /// <returns></returns>
        private bool IsInstantie(Guid instantieId, string soort, string type, string opbouw, string kenmerk)
        {
            // Throws when no model is open; an id that does not exist in the model simply does not
            // match.
            if (GebouwModel == null) throw new DhException("Er is nog geen gebouwmodel geopend");

            if (!GebouwModel.BestaatInstantie(instantieId)) return false;

            var b = false;
            var sa = "";
            var ta = "";
            var oa = "";
            var ka = "";
            // Only ruimtegroep and ruimte instances supply the four parts; other types keep empty
            // strings and so fail any non-empty criterion.
            var instantieType = GebouwModel.GeefInstantieType(instantieId);
            if (instantieType == DhDbKlasseEnum.Ruimtegroep)
            {
                GebouwModel.GeefRuimtegroepDeelObjecten(instantieId, out sa, out ta, out oa, out ka);
            }
            else if (instantieType == DhDbKlasseEnum.Ruimte)
            {
                GebouwModel.GeefRuimteDeelObjecten(instantieId, out sa, out ta, out oa, out ka);
            }
            // Each criterion is optional: a null or empty argument matches anything, otherwise the
            // part is compared after ToLower, so "RestGebied" matches "restgebied".
            if ((string.IsNullOrEmpty(soort) || sa.ToLower() == soort.ToLower()))
            {
                if ((string.IsNullOrEmpty(type) || ta.ToLower() == type.ToLower()))
                {
                    if ((string.IsNullOrEmpty(opbouw) || oa.ToLower() == opbouw.ToLower()))
                    {
                        if ((string.IsNullOrEmpty(kenmerk) || ka.ToLower() == kenmerk.ToLower()))
                        {
                            b = true;
                        }
                    }
                }
            }
            return b;
        }

        public void Initieer()
        {
            // Replaces any earlier dictionary, and the lists in it, with one empty list for each
            // of the thirteen checks listed here.
            mBouwbesluitFouteInstantiesIds = new Dictionary<BouwbesluitTypeEnum, DhBasisGuidLijst>();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Gebieden] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EPG] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EPGBestaand] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EPA] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.ISSO51] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.NTA8800] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EBuddy] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Circulariteit] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Brand] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Daglicht] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Geluid] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Spui] = new DhBasisGuidLijst();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Ventilatie] = new DhBasisGuidLijst();
        }

        public void Opruimen()
        {
            // Empties the lists but keeps the same list objects, so references handed out by the
            // indexer stay valid and become empty; each key used here is one that Initieer adds.
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Gebieden].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EPG].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EPGBestaand].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EPA].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.ISSO51].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.NTA8800].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.EBuddy].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Circulariteit].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Brand].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Daglicht].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Geluid].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Spui].Clear();
            mBouwbesluitFouteInstantiesIds[BouwbesluitTypeEnum.Ventilatie].Clear();
        }

        /// <summary>
        /// Gives the live list for a check, so callers that add or remove ids change the stored
        /// state directly.
        /// </summary>
        public DhBasisGuidLijst this[BouwbesluitTypeEnum toets]
        {
            get
            {
                // Returns null for a check with no list, and for any check while the dictionary is
                // empty.
                if (mBouwbesluitFouteInstantiesIds.Count > 0 && mBouwbesluitFouteInstantiesIds.ContainsKey(toets))
                    return mBouwbesluitFouteInstantiesIds[toets];
                else
                    return null;
            }
        }

        /// <summary>
        /// Removes the id from the list of every active check; checks without a list are skipped.
        /// </summary>
        public void VerwijderFouteInstantie(Guid selectedObjectId)
        {
            //Opschonen instanties die behandeld zijn. Voorkomt dat onjuiste instanties in de lijsten achterblijven
            foreach (var toets in ActieveBouwbesluitToetsen)
            {
                // Indexer result may be null for an active check that Initieer did not register.
                if (this[toets] != null)
                {
                    if (this[toets].Contains(selectedObjectId))
                    {
                        this[toets].Remove(selectedObjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for an unknown id. It drops the id from the fault lists outside the Gebouw
        /// view and unlinks every related object. With allesVerwijderen it deletes those related
        /// objects the same way, and finally removes the instance's built-up tree including the
        /// instance itself.
        /// </summary>
        public void VerwijderInstantieDiep(Guid instantieId, bool allesVerwijderen = true)
        {
            if (!GebouwModel.BestaatInstantie(instantieId))
                return;

            if (BouwbesluitType != BouwbesluitTypeEnum.Gebouw)
                VerwijderFouteInstantie(instantieId);

            // The related objects are fetched once before the loop, so unlinking inside the loop
            // does not shorten the list being walked.
            var objecten = GeefRelaties(instantieId);
            if (objecten.Count > 0)
            {
                for (int j = 0; j < objecten.Count; j++)
                {
                    // Unlinking happens before the recursive delete of the related object.
                    OntkoppelInstanties(GebouwModel, instantieId, objecten[j]);
                    if (allesVerwijderen)
                        VerwijderInstantieDiep(objecten[j], allesVerwijderen);
                }
            }
            VerwijderAlleOpbouwInstantiesVanInstantie(instantieId,true);
        }

        public void VerwijderOpbouwInstantiesVanInstantie(Guid instantieId)
        {
            // Returns early when no model is open and a real id is given.
            if (!HeeftModelGeopend && instantieId != Guid.Empty) return;

            // An id that does not resolve to an instance leaves the model untouched.
            var instantie = GebouwModel.GeefInstantie(instantieId);
            if (instantie == null) return;

            if (BouwbesluitType != BouwbesluitTypeEnum.Gebouw)
                VerwijderFouteInstantie(instantieId);

            //verwijderen van de onderliggende instanties.
            DhItemLijst items = instantie.GeefOpbouwItems();
            // Only built-up items with a value carry related instances to delete.
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i] as DhItemOpbouw;
                if (item.Waarde!=null)
                {

                    var relatie = item.Relatie;
                    if (relatie != null && relatie.Count > 0)
                    {
                        // Walks the relation backwards because relatie.Remove shrinks the list;
                        // walking forwards would skip the entry after each removed one.
                        for (int r = relatie.Count - 1; r >= 0; r--)
                        {
                            Guid instantieIdVerwijderen = relatie[r];
                            // Children are cleared recursively first, so the deepest instances go
                            // before their parents; ids already gone from the model are left in
                            // the relation.
                            if (GebouwModel.BestaatInstantie(instantieIdVerwijderen))
                            {
                                //recursief verwijderen
                                VerwijderOpbouwInstantiesVanInstantie(instantieIdVerwijderen);
                                //verwijderen relatie'vakje' (muis items)
                                relatie.Remove(instantieIdVerwijderen);
                                //Verwijderen uit model
                                GebouwModel.VerwijderInstantie(instantieIdVerwijderen);
                                // Marks the built-up item as changed so the emptied relation is
                                // treated as a modification.
                                item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            }
                        }
                    }
                }
            }   
        }

        /// <summary>
        /// Leaves the tree deletion to the model; with the default rootVerwijderen false the
        /// instance itself stays, while VerwijderInstantieDiep passes true.
        /// </summary>
        public void VerwijderAlleOpbouwInstantiesVanInstantie(Guid instantieId, bool rootVerwijderen = false)
        {
            if (!HeeftModelGeopend && instantieId != Guid.Empty) return;
            if (!GebouwModel.BestaatInstantie(instantieId)) return;

            if (BouwbesluitType != BouwbesluitTypeEnum.Gebouw)
                VerwijderFouteInstantie(instantieId);

            GebouwModel.VerwijderInstantieBoom(instantieId, rootVerwijderen);
        }

        /// <summary>
        /// The instance that owns the original item sits two Ouder levels above the item.
        /// </summary>
        private void ZoekEnVervang(DhItem origineelItem, object oudeWaardeBron, object nieuweWaardeBron)
        {
            DhInstantie bronInstantie = origineelItem.Ouder.Ouder as DhInstantie;

            // Resolves the instance used as search pattern; without one nothing is replaced.
            DhInstantie instantieZoek= ZoekInstantieVoorVervangen(bronInstantie);
            if (instantieZoek == null)
                return;

            var nieuweZoekInstantie = nieuweWaardeBron as DhInstantie;
            // A built-up item can only be replaced by an instance, so any other new value stops
            // the operation.
            if (origineelItem is DhItemOpbouw && nieuweZoekInstantie == null)
            {
                Trace.WriteLine("ZoekEnvervang: Item is opbouw, maar waarde is geen instantie?");
                return;
            }

            // The pattern instance is listed first so its name also takes part in the series
            // renaming.
            var aangepasteInstanties = new List<DhInstantie>();
            aangepasteInstanties.Add(instantieZoek);

            var aanpassenGeaccepteerd = false;
            var alleDefaultsAanpassen = false;
            // Enumerates a list taken up front, so instances created or wiped while replacing
            // built-up values do not alter the sequence being walked.
            foreach (var instantie in instantieZoek.Model.Objecten.OfType<DhInstantie>().ToList())
            {
                if (IsZelfdeZoekEnVervangInstantie(instantie, instantieZoek))
                {
                    var nieuwItem = GeefItemVoorZoekEnVervang(instantie, instantieZoek, origineelItem);
                    // Only comparable instances whose corresponding item still holds the old value
                    // are candidates.
                    if (nieuwItem != null && ZoekEnVervangIsGelijkeWaarde(nieuwItem, oudeWaardeBron))
                    {
                        // After the user answers OK, all further matches are changed without
                        // asking.
                        if (!alleDefaultsAanpassen)
                        {
                            // The location text is the node name in quotes followed by its place
                            // in the model, passed the depth argument 2.
                            var huidigePlek = string.Format("'{0}', ", GeefInstantieNodeNaam(instantie.ObjectId));
                            huidigePlek += GeefPlekInModel(instantie, 2);

                            var huidigeWaardeTekst = string.Empty;
                            if (oudeWaardeBron != null)
                                huidigeWaardeTekst = oudeWaardeBron.ToString();
                            //Indien de hoofddialoog nog niet opgestart is, default waarde gebruiken
                            if (string.IsNullOrEmpty(huidigeWaardeTekst) && origineelItem.ForfaitaireWaarde != null)
                                huidigeWaardeTekst = origineelItem.ForfaitaireWaarde.ToString();
                            // The shown current value falls back from the old value to the
                            // flat-rate value and then to the default, taking the first non-empty
                            // text.
                            if (string.IsNullOrEmpty(huidigeWaardeTekst) && origineelItem.DefaultWaarde != null)
                                huidigeWaardeTekst = origineelItem.DefaultWaarde.ToString();

                            var oudeWaardeTekst = string.Empty;
                            // A null new value turns the question into a wipe instead of a
                            // replacement.
                            if (nieuweWaardeBron != null)
                                oudeWaardeTekst = string.Format("Wilt u waarde '{0}' vervangen door '{1}' in object:", huidigeWaardeTekst.ToString(), nieuweWaardeBron.ToString());
                            else
                                oudeWaardeTekst = string.Format("Wilt u waarde '{0}' wissen in object:", huidigeWaardeTekst.ToString());

                            // No skips this instance, OK changes it and all later matches, and
                            // Abort stops the loop while the changes already made still go through
                            // series renaming and the check. Any other answer changes only this
                            // instance.
                            var resultaat = ToonZoekEnVervangDialoog(huidigePlek, oudeWaardeTekst);
                            if (resultaat == DialogResult.No)
                                continue;
                            if (resultaat == DialogResult.OK)
                                alleDefaultsAanpassen = true;
                            if (resultaat == DialogResult.Abort)
                                break;
                        }

                        // Recorded for the series renaming after the loop.
                        aangepasteInstanties.Add(instantie);
                        //aanpassen waarde
                        if (origineelItem is DhItemOpbouw)
                            ZoekEnVervangZetNieuweOpbouw(nieuweZoekInstantie, nieuwItem);
                        else
                            ZoekEnVervangZetNieuweWaarde(origineelItem, nieuweWaardeBron, nieuwItem);

                        if (EigenschapVeranderd != null)
                        {
                            // The flags hold back screen updates, selection, calculation and list
                            // refresh while the handler runs; afterwards they are set to false,
                            // not restored to earlier values.
                            SuspendUpdate = true;
                            SuspendSelection = true;
                            UitstellenBerekening = true;
                            SuspendUpdateInstantieLijst = true;

                            EigenschapVeranderd(this.ActieveResultaatController, nieuwItem);

                            SuspendUpdate = false;
                            SuspendSelection = false;
                            UitstellenBerekening = false;
                            SuspendUpdateInstantieLijst = false;
                        }
                        // Status is set after the handler, so the item ends up marked as changed
                        // whatever the handler did.
                        nieuwItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        // At least one instance changed, which triggers the check and refresh
                        // below.
                        aanpassenGeaccepteerd = true;
                        //default aanpassen
                        ResetDefaultInstanties(nieuwItem.Ouder.Ouder as DhInstantie, instantie);
                    }
                }
            }

            //serie namen aanpassen (indien relevant)
            PasSerieNamenAan(instantieZoek, instantieZoek.Model, aangepasteInstanties);

            // The check and the refresh run once for the whole operation, and only when something
            // changed.
            if (aanpassenGeaccepteerd)
            {
                //Toets uitvoeren
                if (VoerToetsUit != null)
                    VoerToetsUit();
                //VernieuwSamenvatting ivm bewaartaxonomie (s73, s1.9)
                if (Ververs != null)
                    Ververs();
            }

        }

        /// <summary>
        /// Tonen van de zoek en vervang dialoog door de Viewer
        /// </summary>
        private DialogResult ToonZoekEnVervangDialoog(string kandidaatTekst,string vervangTekst)
        {
            // Without a UI factory the answer is Abort, so ZoekEnVervang stops at the first
            // candidate and changes nothing.
            if (GebouwModelUIFactory==null)
            return DialogResult.Abort;

            return GebouwModelUIFactory.ToonZoekEnVervangDialoog(kandidaatTekst, vervangTekst);
        }
        /// <summary>
        /// Abort when no UI factory is set; otherwise the factory's wizard result.
        /// </summary>
        private DialogResult ToonGebouwModelWizardDialog(DhGebouwModelInfo GebouwModelInfo)
        {
            if (GebouwModelUIFactory == null)
                return DialogResult.Abort;

            return GebouwModelUIFactory.ToonGebouwModelWizard(GebouwModelInfo);
        }

        /// <summary>
        /// Returns an empty string when no UI factory is set.
        /// </summary>
        public string ToonProjectOpenDialoog(string LaatsteGebouwModelInfo) 
        {
            if (GebouwModelUIFactory == null)
                return string.Empty;

            return GebouwModelUIFactory.ToonProjectOpenDialoog(LaatsteGebouwModelInfo);
        }

        /// <summary>
        /// Returns an empty string when no UI factory is set; otherwise the factory's chosen save
        /// name.
        /// </summary>
        public string ToonProjectOpslaanDialoog(bool opslaanAls, string voorstelProjectNaam)
        {
            if (GebouwModelUIFactory == null)
                return string.Empty;

            return GebouwModelUIFactory.ToonProjectOpslaanDialoog(opslaanAls, voorstelProjectNaam);
        }

        /// <summary>
        /// Does nothing when no UI factory is set.
        /// </summary>
        public void ToonCYMELIAExceptionDialog(Exception exception)
        {
            if (GebouwModelUIFactory != null)
                GebouwModelUIFactory.ToonCYMELIAExceptionDialog(exception);
        }

        /// <summary>
        /// True only for an instance still in the model that is either a kozijn or a schil; a
        /// removed instance gives false.
        /// </summary>
        private bool ZoekEnVervangIsJuistBouwdeel(DhInstantie bronInstantie)
        {
            //Kozijn kan direct gevonden worden, anders omdat het bij een bouwdeel zit.
            if (this.GebouwModel.BestaatInstantie(bronInstantie.ObjectId))
            {
                //kozijn
                if (GebouwModelDataExtractor.IsKozijn(GebouwModel, bronInstantie.ObjectId))
                    return true;
                //bouwdeel
                if (RegelgevingDienst.IsSchil(GebouwModel, bronInstantie.ObjectId))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The value and status are always written; the flexible measuring data is copied only when
        /// both items are property items, and otherwise only a trace message records it.
        /// </summary>
        private static void ZoekEnVervangZetNieuweWaarde(DhItem origineelItem, object nieuweWaardeBron, DhItem doelItem)
        {
            doelItem.Waarde = nieuweWaardeBron;
            doelItem.WijzigStatus = eWijzigStatus.DhGewijzigd;

            var gewensteItem = doelItem as DhItemEigenschap;
            var srcItem = origineelItem as DhItemEigenschap;
            if (gewensteItem != null && srcItem != null)
            {
                gewensteItem.MeetFlexData = srcItem.MeetFlexData;
            }
            else
            {
                Trace.WriteLine("ZoekEnVervang: Eigenschappen zijn niet beiden item eigenschappen?");
            }
        }

        /// <summary>
        /// Replaces the target's single related instance with a fresh instance built from
        /// bronInstantie, carrying over properties from the old one before wiping it.
        /// </summary>
        private static void ZoekEnVervangZetNieuweOpbouw(DhInstantie bronInstantie, DhItem doelItem)
        {
            var doelOpbouw = doelItem as DhItemOpbouw;

            DhInstantie oudeInstantie = null;
            // An old instance is taken only when the item has a value and exactly one related id;
            // otherwise nothing is propagated or wiped.
            if (doelOpbouw.Waarde != null && doelOpbouw.Relatie.Count == 1)
                oudeInstantie = doelItem.Model[doelOpbouw.Relatie[0]] as DhInstantie;

            DhInstantie nieuweInstantie;
            var relatie = new DhRelatie();
            // The item is marked fixed and new before its relation is replaced.
            doelOpbouw.Vastgelegd = true;
            doelOpbouw.WijzigStatus = eWijzigStatus.DhNieuw;

            // The new instance is made in Zoektocht.Model from the source instance's instances
            // model.
            nieuweInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, bronInstantie, DhInstantiesModel.GeefInstantiesModel(bronInstantie));
            relatie.Add(nieuweInstantie.ObjectId);
            // A new relation holding only the new id replaces the old one.
            doelOpbouw.Relatie = relatie;
            // Properties are propagated before the old instance is wiped, because propagation
            // reads from it.
            InstantieManager.PropageerInstantieEigenschappen(nieuweInstantie, oudeInstantie);
            if (oudeInstantie != null)
                InstantieManager.WisInstantie(oudeInstantie.ObjectId, DhInstantiesModel.GeefInstantiesModel(oudeInstantie));
        }

        /// <summary>
        /// Prevents changed instances from sharing a name with an unchanged comparable series. If
        /// changed instances are named "A" and an unchanged comparable instance is also "A", all
        /// changed "A"s get the free name from ZoekVrijeSerieNaam. Names that occur only among the
        /// changed instances are kept.
        /// </summary>
        private void PasSerieNamenAan(DhInstantie bronInstantie, DhModel model, List<DhInstantie> aangepasteInstanties)
        {
            //voorbereiding serie namen aanpassen (indien relevant).
            var instanties = model.Objecten.OfType<DhInstantie>().ToList();
            // Both maps group instances by exact name text, using the dictionary's default string
            // comparison.
            var instantieSeries = new Dictionary<string, List<DhInstantie>>();
            var huidigeSeries = new Dictionary<string, List<DhInstantie>>();

            //indexeren van alle series in de aanpassingen
            foreach (var instantie in aangepasteInstanties)
                BepaalSerieInstanties(instantieSeries, instantie);

            //kijken of er geen overeenkomstige series zijn.
            if (instantieSeries.Count == 0)
                return;
            //indexeren van alle series in het model
            foreach (var instantie in instanties)
            {
                // Changed instances are excluded so a series is never matched against itself.
                if (!aangepasteInstanties.Contains(instantie) && IsZelfdeZoekEnVervangInstantie(bronInstantie, instantie))
                    BepaalSerieInstanties(huidigeSeries, instantie);
            }

            // Calculation and list refresh stay suspended while names are rewritten and are set to
            // false afterwards.
            UitstellenBerekening = true;
            SuspendUpdateInstantieLijst = true;
            //overlopen series in de aanpassingen, check of een corresponderende serie bestaat
            foreach (var serieNaam in instantieSeries.Keys)
            {
                // All changed instances sharing the name get one common new name, keeping them
                // together as a series.
                var serieInstanties = instantieSeries[serieNaam];
                List<DhInstantie> overeenkomstigeHuidigeSerieInstanties;
                if (huidigeSeries.TryGetValue(serieNaam, out overeenkomstigeHuidigeSerieInstanties))
                {
                    //corresponderende serie bestaat. Nieuwe naam voor serie vaststellen.
                    var nieuweSerieNaam = ZoekVrijeSerieNaam(instanties, serieNaam);

                    //naam aanpassen voor alle instanties in de aanpassingen
                    foreach (var instantie in serieInstanties)
                    {
                        var itemNaam = instantie.Items["naam"] as DhItemEigenschap;
                        // Only a string-typed name item can receive the new series name.
                        if (itemNaam != null && itemNaam.WaardeType == eItemWaardeType.DhString)
                        {
                            itemNaam.Waarde = nieuweSerieNaam;
                            itemNaam.WijzigStatus = eWijzigStatus.DhGewijzigd;
                            // EigenschapVeranderd is called here only when a handler is
                            // subscribed, as in ZoekEnVervang.
                            if (EigenschapVeranderd != null)
                                EigenschapVeranderd(this.ActieveResultaatController, itemNaam);
                        }
                    }
                }
            }
            UitstellenBerekening = false;
            SuspendUpdateInstantieLijst = false;
        }

        /// <summary>
        /// Adds the instance to the list for its name, creating the list on first use; an instance
        /// without a non-empty string name is not indexed.
        /// </summary>
        private static void BepaalSerieInstanties(Dictionary<string, List<DhInstantie>> instantieSeries, DhInstantie instantie)
        {
            var itemNaam = instantie.Items["naam"] as DhItemEigenschap;
            if (itemNaam != null && itemNaam.WaardeType == eItemWaardeType.DhString && itemNaam.Waarde is string)
            {
                var naam = (string)itemNaam.Waarde;
                if (!string.IsNullOrEmpty(naam))
                {
                    List<DhInstantie> overeenkomstigeInstanties;
                    if (!instantieSeries.TryGetValue(naam, out overeenkomstigeInstanties))
                        overeenkomstigeInstanties = new List<DhInstantie>();
                    overeenkomstigeInstanties.Add(instantie);
                    // Writing back is needed for a newly created list; for an existing one it
                    // stores the same reference.
                    instantieSeries[naam] = overeenkomstigeInstanties;
                }
            }
        }

    }
}
