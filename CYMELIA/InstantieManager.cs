/*
 * Builds instance trees from building objects and deelobject selections, adjusts their property
 * values and keeps them in instance models. Every MaakInstantie overload reduces its input to a
 * BOID plus deelobject ids and ends in the one that checks the combination, adds the instance,
 * applies knijpfilter plus values and then instantiates each build-up item, recursing through
 * InstantieerOpbouwItem and InstantieerEnkelvoudigBO. Default children are checked with a
 * ZoekController and a static result cache, and replaced when they fail. Two static stores are
 * shared: ms_EnkelvoudigBOInstanties, which WisInstantie prunes, and the validity cache. Other
 * members propagate values between trees, write search values into properties and encode a company
 * reference.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using TorleVel;

namespace CYMELIA
{
    /// <summary>
    /// Doel: het beheren van instantiebomen.
    /// </summary>
    public static class InstantieManager
    {
        /// <summary>
        /// Systeemeigenschap met als waarde BOID van bedrijf.
        /// </summary>
        const string cBedrIDEigSysNaam = "__@@bedrid__tijdelijke_systeemeigenschap__608145CB-CB5F-4237-94C4-02D5D93998CB";

        /// <summary>
        /// Walks an existing instance tree top-down and reapplies knijpfilter plus values to every
        /// child. Each child gets its values before the recursive call descends into it, so a whole
        /// subtree is handled parent first. Children whose build-up item has no warehouse
        /// counterpart in Zoektocht.Model are neither updated nor descended into.
        /// </summary>
        public static void PasPlusfilterToe(DhInstantie instantie, bool EboInBronDb)
        {
            // The object type of the instance's class is what IsSpecialeInstantieRelatie needs to
            // recognise the build-up items that must not be followed.
            DhDbObjectType ot = AldeRenDictionary.ObjectType(instantie.Klasse);
            // vul plusfilter waarden in bij items op basis van bovenliggend knijpfilter
            {
                foreach (DhItemOpbouw item in instantie.GeefOpbouwItems())
                {
                    // Indien relatief of locatie overslaan
                    if (!item.IsSpecialeInstantieRelatie(ot))
                    {
                        DhRelatie instrelatie = item.Relatie;
                        if (instrelatie != null)
                        {
                            // A build-up item can relate to several child instances; each of them
                            // is handled separately with the same warehouse item.
                            for (Int32 index = 0; index < instrelatie.Count; index++)
                            {
                                Guid G = instrelatie[index];
                                // Relation entries that do not resolve to a DhInstantie in the
                                // instance's own model are skipped without an error.
                                DhInstantie childInstance = instantie.Model[G] as DhInstantie;
                                if (childInstance != null)
                                {
                                    // The warehouse item is always looked up in Zoektocht.Model
                                    // here, not in a model passed by the caller.
                                    DhItemOpbouw MagazijnItem = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, item);
                                    if (MagazijnItem != null)
                                    {
                                        // The grandparent of the warehouse build-up item is used
                                        // as the OpbouwDOID; passing Guid.Empty as knijpfilter id
                                        // on the next line makes ZetKnijpfilterPlusWaarden ask
                                        // DhDbZoekApi which fiatteerder applies, instead of using
                                        // a fixed filter.
                                        Guid FromBouwObjectId = MagazijnItem.Ouder.Ouder.ObjectId;
                                        ZetKnijpfilterPlusWaarden(Zoektocht.Model, childInstance.BronVerwijzing, childInstance.GeefDeelObjectIds(), Guid.Empty, FromBouwObjectId, item.ObjectId, childInstance, EboInBronDb);
                                        PasPlusfilterToe(childInstance, EboInBronDb);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maakt instantie (instantieboom) op basis van DO-selectie
        /// </summary>
        /// <returns>Instantie</returns>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, EBOVerzInfo.EBOInfo EBO, DhInstantiesModel InstantiesModel, Guid knijpFilterPlusId = default(Guid), List<DOSel> PreSelectieDOs = null, DhInstantie bronInstantie = null, Guid? OpbouwDOID = null, Guid? OpbouwItemID = null)
        {
            // Copies the deelobject ids in the order GeefDOs returns them; this order is what
            // later ends up in the instance and in cache keys built from it.
            DhBasisGuidLijst DeelObjectenIds = new DhBasisGuidLijst();
            foreach (DOInfo doInfo in EBO.GeefDOs())
            {
                DeelObjectenIds.Add(doInfo.ID);
            }

            // Forwards every optional argument unchanged, so this overload differs from the core
            // one only in taking an EBO instead of a BOID and id list.
            return MaakInstantie(magazijnModel, EBO.BOID, DeelObjectenIds, knijpFilterPlusId, InstantiesModel, PreSelectieDOs, bronInstantie, OpbouwDOID, OpbouwItemID);
        }

        /// <summary>
        /// Maakt instantie (instantieboom) op basis van DO-selectie
        /// </summary>
        /// <returns>Instantie</returns>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, EBOVerzInfo.EBOInfo EBO)
        {
            DhBasisGuidLijst DeelObjectenIds = new DhBasisGuidLijst();
            foreach (DOInfo doInfo in EBO.GeefDOs())
            {
                DeelObjectenIds.Add(doInfo.ID);
            }

            // Uses Zoektocht.ProjectMagazijn as the target model, with no knijpfilter,
            // pre-selection or source instance; the overload therefore needs an initiated
            // Zoektocht.
            return MaakInstantie(magazijnModel, EBO.BOID, DeelObjectenIds, Guid.Empty, Zoektocht.ProjectMagazijn, null, null);
        }

        /// <summary>
        /// Maakt instantie (instantieboom) op basis van DO-selectie
        /// </summary>
        /// <returns>Instantie</returns>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, EBOVerzInfo.EBOInfo EBO, Guid knijpFilterPlusId, List<DOSel> PreSelectieDOs = null)
        {
            DhBasisGuidLijst DeelObjectenIds = new DhBasisGuidLijst();
            foreach (DOInfo doInfo in EBO.GeefDOs())
            {
                DeelObjectenIds.Add(doInfo.ID);
            }

            // Same as the previous overload but lets the caller pass a knijpfilter id and a
            // pre-selection, still targeting Zoektocht.ProjectMagazijn.
            return MaakInstantie(magazijnModel, EBO.BOID, DeelObjectenIds, knijpFilterPlusId, Zoektocht.ProjectMagazijn, PreSelectieDOs);
        }

        /// <summary>
        /// Maakt instantie (instantieboom) op basis van DO-set
        /// </summary>
        /// <returns>Instantie</returns>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs)
        {
            // Shortest entry point: no knijpfilter, no pre-selection, no source instance, target
            // model Zoektocht.ProjectMagazijn.
            return MaakInstantie(magazijnModel, BOID, DOIDs, Guid.Empty, Zoektocht.ProjectMagazijn);
        }

        /// <summary>
        /// Variant without knijpfilter id that keeps the remaining optional arguments, used when
        /// the caller has a target model but no filter.
        /// </summary>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs, DhInstantiesModel InstantiesModel, List<DOSel> PreSelectieDOs = null, DhInstantie bronInstantie = null, Guid? OpbouwDOID = null, Guid? OpbouwItemID = null)
        {
            return MaakInstantie(magazijnModel, BOID, DOIDs, Guid.Empty, InstantiesModel, PreSelectieDOs, bronInstantie, OpbouwDOID, OpbouwItemID);
        }

        /// <summary>
        /// Maakt instantie (instantieboom) op basis van DO-set
        /// </summary>
        /// <param name="BOID">ObjectID van te instantieren BO</param>
        /// <param name="DOIDs">ObjectIDs van te instantieren DO</param>
        /// <param name="InstantiesModel">Model waaraan nieuwe instantie moet worden toegevoegd</param>
        /// <param name="PreSelectieDOs"></param>
        /// <param name="bronInstantie">Indien deze functie recursief wordt toegepast, dan moet de "vader"instantie hier worden meegegeven om wederzijdse recursie te voorkomen (pseudo-XY).</param>
        /// <returns>Instantie</returns>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs, Guid knijpFilterPlusId, DhInstantiesModel InstantiesModel, List<DOSel> PreSelectieDOs = null, DhInstantie bronInstantie = null, Guid? OpbouwDOID = null, Guid? OpbouwItemID = null)
        {
            // Controleer in welke combinaties een bouwobject kan worden geinstantieerd
            ControleerBouwObjectConsistentie(magazijnModel, BOID, DOIDs, knijpFilterPlusId != Guid.Empty);

            // The consistency check above throws before this line, so an invalid BO/deelobject
            // combination never leaves a half-made instance in the model. VoegInstantieToe returns
            // only the new id; the instance object is fetched back with it.
            Guid newInstanceId = InstantiesModel.VoegInstantieToe(BOID, DOIDs);
            DhInstantie Inst = InstantiesModel.GeefInstantie(newInstanceId);

            // Defaults to true when Zoektocht is not initiated; otherwise it is true only when the
            // given warehouse is the very same model object as Zoektocht.Model. The flag is handed
            // on as EboInBronDb.
            bool magazijnIsZoektochtmagazijn = true;
            if (Zoektocht.IsGeinitieerd)
            {
                magazijnIsZoektochtmagazijn = magazijnModel == Zoektocht.Model;
            }
            SchrijfBOenDOInfoNaarConsole(Inst, BOID, DOIDs);
            // Filter values are written before the build-up items are instantiated, so the whole
            // top-level instance is finished before any children are created for it.
            ZetKnijpfilterPlusWaarden(magazijnModel, BOID, DOIDs, knijpFilterPlusId, OpbouwDOID, OpbouwItemID, Inst, magazijnIsZoektochtmagazijn);
            // Starts the recursion: each build-up item of the new instance may in turn call
            // MaakInstantie for its child, passing bronInstantie down so children of a copied tree
            // can follow the source.
            InstantieerEnkelvoudigeBOs(magazijnModel, Inst, InstantiesModel, bronInstantie, PreSelectieDOs);

            return Inst;
        }

        /// <summary>
        /// Works in two phases: first decide which knijpfilter plus applies (given explicitly, or
        /// resolved through DhDbZoekApi), then copy each property setting of that filter onto the
        /// instance item with the same ObjectId. Items the filter has but the instance lacks are
        /// ignored.
        /// </summary>
        private static void ZetKnijpfilterPlusWaarden(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs, Guid knijpFilterPlusId, Guid? OpbouwDOID, Guid? OpbouwItemID, DhInstantie Inst, bool EboInBronDb)
        {

            // The database lookup is only tried when no filter id was given and an OpbouwDOID is
            // known; with both empty the method does nothing.
            if ((knijpFilterPlusId == Guid.Empty) && OpbouwDOID.HasValue)
            {
                // The search API takes a plain Guid array, so the id list is copied element by
                // element in the same order.
                Guid[] DeelObjectIds = new Guid[DOIDs.Count];
                for (Int32 index = 0; index < DOIDs.Count; index++)
                {
                    DeelObjectIds[index] = DOIDs[index];
                }

                try
                {
                    bool WasGrondslagOk;
                    // OpbouwItemID.Value throws when OpbouwItemID is null; that exception is
                    // caught below and simply means no filter is applied.
                    knijpFilterPlusId = DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(OpbouwDOID.Value, OpbouwItemID.Value, BOID, DeelObjectIds, EboInBronDb, out WasGrondslagOk, magazijnModel.DatabaseId);
                    // A fiatteerder found without a valid basis is discarded, so only a confirmed
                    // filter reaches the second phase.
                    if (!WasGrondslagOk)
                    {
                        knijpFilterPlusId = Guid.Empty;
                    }
                }
                catch (Exception)
                {
                    // Any failure during the lookup leaves the instance without filter values;
                    // instance creation continues rather than failing.
                    knijpFilterPlusId = Guid.Empty;
                }
            }

            if (knijpFilterPlusId != Guid.Empty)
            {
                bool isWaardeVeranderd = false;
                // The filter is looked up in the warehouse passed in; when it is not a
                // DhBouwObject there, the else branch below throws, so an unknown explicit id
                // stops the whole MaakInstantie call.
                DhBouwObject knijpFilterPlus = magazijnModel[knijpFilterPlusId] as DhBouwObject;
                if (knijpFilterPlus != null)
                {
                    if (Trace.Listeners.Count > 0)
                    {
                        String insnm = Inst.Naam;
                    }

                    // Only property items of the filter are applied; they are matched to the
                    // instance purely by ObjectId.
                    foreach (DhItem instKnijpItem in knijpFilterPlus.Items)
                    {
                        if (instKnijpItem is DhItemEigenschap)
                        {
                            DhItemEigenschap eig = instKnijpItem as DhItemEigenschap;
                            DhItem instItem = Inst.Items[instKnijpItem.ObjectId];
                            if (instItem != null)
                            {
                                // An own method takes precedence over an own value. Only the
                                // method path and the dynamic-range path set isWaardeVeranderd, so
                                // only those trigger the status recalculation after the loop.
                                if (eig.HeeftEigenWaarde)
                                {
                                    if (eig.HeeftEigenMethode)
                                    {
                                        instItem.Methode = eig.Methode.Copy() as DhMethode;
                                        isWaardeVeranderd = true;
                                    }
                                    else
                                    {
                                        // The value is converted to the instance item's value
                                        // type. AutomatischGezet marks it as filter-set, which
                                        // PropageerInstantieEigenschappen later uses to skip it
                                        // when copying values to another tree.
                                        instItem.Waarde = DhWaarde.Copy(instItem.WaardeType, eig.Waarde);
                                        instItem.AutomatischGezet = true;
                                        instItem.WaardeStatus = eItemWaardeStatus.DhInvoer;
                                    }

                                    instItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                }

                                if (eig.HeeftEigenDynamischBereikMethode)
                                {
                                    instItem.DynamischBereikMethode = eig.DynamischBereikMethode.Copy() as DhMethode;

                                    isWaardeVeranderd = true;
                                }

                                if (eig.HeeftEigenForfaitaireWaarde)
                                {
                                    instItem.ForfaitaireWaarde = DhWaarde.Copy(instItem.WaardeType, instKnijpItem.ForfaitaireWaarde);
                                    instItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                }

                                // Ranges only narrow. Example: an item without bouwkundig, courant
                                // or dynamic range simply receives a copy of the filter range as
                                // its bouwkundig range; an item with bouwkundig 0..100 and a
                                // filter range of 20..200 gets the BepaalDoorsnede result of the
                                // two. A dynamic range on the item is not narrowed here.
                                if (eig.HeeftEigenBouwkundigBereik)
                                {
                                    DhBereik instKnijpFilterPlusBerich = eig.BouwkundigBereik;
                                    if (instItem.BouwkundigBereik == null && instItem.CourantBereik == null && instItem.DynamischBereik == null)
                                    {
                                        instItem.BouwkundigBereik = instKnijpFilterPlusBerich.Copy() as DhBereik;
                                    }
                                    else
                                    {
                                        if (instItem.BouwkundigBereik != null)
                                        {
                                            instItem.BouwkundigBereik = instKnijpFilterPlusBerich.BepaalDoorsnede(instItem.BouwkundigBereik);
                                        }
                                        if (instItem.CourantBereik != null)
                                        {
                                            instItem.CourantBereik = instKnijpFilterPlusBerich.BepaalDoorsnede(instItem.CourantBereik);
                                        }
                                    }
                                }

                                // Default handling runs after the ranges were narrowed above, so
                                // the range checks below already see the filter's restrictions.
                                // Three cases follow: no value and no default, an existing
                                // default, or a value without default.
                                if (eig.HeeftEigenDefaultWaarde)
                                {
                                    // Item has neither value nor default: the filter default is
                                    // taken over as is, without a range check.
                                    if (instItem.Waarde == null && instItem.DefaultWaarde == null)
                                    {
                                        instItem.DefaultWaarde = DhWaarde.Copy(instItem.WaardeType, eig.DefaultWaarde);
                                        instItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                        continue;
                                    }
                                    else if (instItem.DefaultWaarde != null)
                                    {
                                        // Existing default that differs from the filter's: it is
                                        // replaced only if the filter default passes the combined
                                        // ranges of the instance item, so a default outside the
                                        // item's own limits is never forced in.
                                        if (!DhWaarde.Equals(instItem.WaardeType, instItem.DefaultWaarde, eig.DefaultWaarde))
                                        {
                                            // instElem kan een doelEigenschap zijn, maar kan ook een afvangEigenschap zijn! Check dan ook de upstream bereiken en correctie geven als nodig (plusfilter)
                                            if (VoldoetWaardeAanBereik(BepaalDoorsnedeBereiken(instItem as DhItemEigenschap), instItem.WaardeType, eig.DefaultWaarde))
                                            {
                                                instItem.DefaultWaarde = DhWaarde.Copy(instItem.WaardeType, eig.DefaultWaarde);
                                                instItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                            }
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        // Remaining case: the item has a value but no default.
                                        // When the check fails, StrengsteBereik supplies a
                                        // corrected value; a null correction leaves the item
                                        // unchanged.
                                        Object CorrigeerdeWaarde = null;
                                        if (!VoldoetWaardeAanBereiken(instItem, instItem.DefaultWaarde))
                                        {
                                            CorrigeerdeWaarde = instItem.StrengsteBereik.CorrigeerWaarde(instItem.DefaultWaarde, instItem.WaardeType);
                                            if (CorrigeerdeWaarde != null)
                                            {
                                                instItem.DefaultWaarde = DhWaarde.Copy(instItem.WaardeType, CorrigeerdeWaarde);
                                                instItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    throw new ApplicationException("Knijpfilter Plus niet gevonden in het magazijn");
                }

                // The status recalculation runs once after all items are processed rather than per
                // item; the false argument is passed through unchanged.
                if (isWaardeVeranderd)
                {
                    Inst.BepaalItemWaardeStatussen(false);
                }
            }
        }

        /// <summary>
        /// Zet de zoekwaarde op alle passende plaatsen in
        /// </summary>
        /// <param name="Inst"></param>
        /// <param name="InstantiesModel"></param>
        /// <param name="EigenschapID"></param>
        /// <param name="EigSelelectie"></param>
        public static void ZetGezochteEigenschapsWaardeVoorAlles(DhInstantie Inst, DhInstantiesModel InstantiesModel, Guid EigenschapID, EigSel EigSelelectie)
        {
            // Collects first and applies afterwards, so the tree is not changed while
            // GeefInstantieBoomOngesorteerd is being walked.
            DhBasisGuidLijst InstanceIDsVoorWaardeZet = new DhBasisGuidLijst();

            //Check of de passende classificaties gezocht zijn
            if (EigSelelectie.SoortDOSelectedItems.Count > 0 || EigSelelectie.IsNLSfBEigSel)
            {
                //Check de child-deelobjecten van de parent-instantie
                foreach (Guid InstantiesModelId in InstantiesModel.GeefInstantieBoomOngesorteerd(Inst.ObjectId))
                {
                    // Every instance in the tree below Inst, itself included as far as
                    // GeefInstantieBoomOngesorteerd returns it, is checked on its own deelobjects.
                    foreach (DhDbObject dbo in (Inst.Model[InstantiesModelId] as DhInstantie).GeefDeelObjecten())
                    {
                        // An instance qualifies when any of its deelobjects is among the Item1 ids
                        // of the selection, or unconditionally for an NLSfB selection; the break
                        // adds each instance only once even if several deelobjects match.
                        if (EigSelelectie.SoortDOSelectedItems.Select(x => x.Item1).ToList().Contains(dbo.ObjectId) || EigSelelectie.IsNLSfBEigSel)
                        {
                            InstanceIDsVoorWaardeZet.Add(InstantiesModelId);
                            break;
                        }
                    }
                }
            }

            foreach (Guid instid in InstanceIDsVoorWaardeZet)
            {
                // Instances that lack the property are skipped inside
                // ZetGezochteEigenschapsWaarde, so the property id need not exist in every
                // collected instance.
                ZetGezochteEigenschapsWaarde(Inst.Model[instid] as DhInstantie, EigenschapID, EigSelelectie);
            }
        }

        /// <summary>
        /// Zet de juiste zoekwaarde op de eigenschap die aan de zoekvraag voldoet
        /// </summary>
        /// <param name="Inst"></param>
        /// <param name="EigenschapID"></param>
        /// <param name="EigSelectie"></param>
        public static void ZetGezochteEigenschapsWaarde(DhInstantie Inst, Guid EigenschapID, EigSel EigSelectie)
        {
            // Missing instance or an item that is not a property with this id ends the call
            // quietly.
            if (Inst == null) return;
            DhItemEigenschap eig = Inst.Items[EigenschapID] as DhItemEigenschap;
            if (eig == null) return;

            Object NieuweWaardeDynamisch = null, MinGewenstGetal = null, MaxGewenstGetal = null;
            // The search criterion gives the bounds the user asked for; either may be null for an
            // open-ended search.
            object DoelMin = EigSelectie.Bereikcriterium.GeefMinimum();
            object DoelMax = EigSelectie.Bereikcriterium.GeefMaximum();

            if (DoelMin != null)
            {
                // For an interval the bound is converted to the property's value type, whether or
                // not it is inclusive; for a list the list's own minimum is used without
                // conversion.
                if (EigSelectie.Bereikcriterium is DhBereikInterval)
                {
                    if ((EigSelectie.Bereikcriterium as DhBereikInterval).InclusiefMinimum)
                    {
                        MinGewenstGetal = DhWaarde.Copy(eig.WaardeType, DoelMin);
                    }
                    else
                    {
                        MinGewenstGetal = DhWaarde.Copy(eig.WaardeType, DoelMin);
                    }
                }
                else if (EigSelectie.Bereikcriterium is DhBereikLijst)
                {
                    MinGewenstGetal = (EigSelectie.Bereikcriterium as DhBereikLijst).GeefMinimum();
                }
            }
            if (DoelMax != null)
            {
                // Same treatment for the upper bound: interval bounds are converted to the
                // property type, a list supplies its own maximum.
                if (EigSelectie.Bereikcriterium is DhBereikInterval)
                {
                    if ((EigSelectie.Bereikcriterium as DhBereikInterval).InclusiefMaximum)
                    {
                        MaxGewenstGetal = DhWaarde.Copy(eig.WaardeType, DoelMax);
                    }
                    else
                    {
                        MaxGewenstGetal = DhWaarde.Copy(eig.WaardeType, DoelMax);
                    }
                }
                else if (EigSelectie.Bereikcriterium is DhBereikLijst)
                {
                    MaxGewenstGetal = (EigSelectie.Bereikcriterium as DhBereikLijst).GeefMaximum();
                }
            }

            bool gebruikVoorNuAlGezet = false;
            // The lower bound wins when present. Examples: criterion 2..8 gives 2; only a maximum
            // of 8 gives 8; 5..5 gives 5 and sets gebruikVoorNuAlGezet; no bounds at all gives
            // null.
            if (MinGewenstGetal != null)
            {
                if (MaxGewenstGetal != null)
                {
                    if (DhWaarde.Equals(eig.WaardeType, MinGewenstGetal, MaxGewenstGetal))
                    {
                        NieuweWaardeDynamisch = MinGewenstGetal;
                        // With equal bounds the searched value is exact, so the range correction
                        // further down is skipped and an existing value may be overwritten at the
                        // end.
                        gebruikVoorNuAlGezet = true; //Dan kan er niet van waarde worden veranderd, omdat het getal gelijk is aan de current waarde
                    }
                    else
                    {
                        NieuweWaardeDynamisch = MinGewenstGetal;
                    }
                }
                else
                {
                    NieuweWaardeDynamisch = MinGewenstGetal;
                }
            }
            else
            {
                NieuweWaardeDynamisch = MaxGewenstGetal;
            }

            // Check dynamisch bereik en daarna doelbereiktypen.
            bool DefVldEis = false;
            DhBereik dynBereik = null;
            // Wrapping the criterion in a range of the matching category lets it be combined with
            // the property's dynamic range through BepaalDoorsnede.
            DhBereik dynBereikWaardeCriterium = new DhBereik(eBereikKategorie.DhDynamisch);
            dynBereikWaardeCriterium.Add(EigSelectie.Bereikcriterium);

            if ((eig.DynamischBereik != null) && (dynBereikWaardeCriterium.Count > 0))
            {
                dynBereik = eig.DynamischBereik.BepaalDoorsnede(dynBereikWaardeCriterium);
                if ((dynBereik != null) && (eig.DefaultWaarde != null))
                {
                    DefVldEis = dynBereik.VoldoetWaarde(eig.DefaultWaarde, eig.WaardeType);
                }
            }

            DhBereik doelBereik = null;
            DhBereik doelBereikWaardeCriterium = new DhBereik(eBereikKategorie.DhBouwkundig);
            doelBereikWaardeCriterium.Add(EigSelectie.Bereikcriterium);

            if ((eig.BouwkundigBereik != null) && (doelBereikWaardeCriterium.Count > 0))
            {
                // This result overwrites the dynamic check, so when a bouwkundig range exists it
                // decides DefVldEis on its own.
                doelBereik = eig.BouwkundigBereik.BepaalDoorsnede(doelBereikWaardeCriterium);
                if ((doelBereik != null) && (eig.DefaultWaarde != null))
                {
                    DefVldEis = doelBereik.VoldoetWaarde(eig.DefaultWaarde, eig.WaardeType);
                }
            }

            DhBereik actBereik = null;
            DhBereik doelActBereikWaardeCriterium = new DhBereik(eBereikKategorie.DhCourant);
            doelActBereikWaardeCriterium.Add(EigSelectie.Bereikcriterium);

            if ((eig.CourantBereik != null) && (doelActBereikWaardeCriterium.Count > 0))
            {
                actBereik = eig.CourantBereik.BepaalDoorsnede(doelActBereikWaardeCriterium);
                // The courant check can only turn DefVldEis to true; it never undoes a positive
                // earlier result.
                if ((actBereik != null) && (eig.DefaultWaarde != null) && !DefVldEis)
                {
                    DefVldEis = actBereik.VoldoetWaarde(eig.DefaultWaarde, eig.WaardeType);
                }
            }

            if (!gebruikVoorNuAlGezet)
            {
                // A value outside the property's ranges is corrected by the first available
                // combined range in the order dynamic, courant, bouwkundig; a value inside them is
                // corrected by the search criterion alone.
                if (!VoldoetWaardeAanBereiken(eig, NieuweWaardeDynamisch))
                {
                    if (eig.DynamischBereik != null && dynBereik != null)
                    {
                        NieuweWaardeDynamisch = dynBereik.CorrigeerWaarde(NieuweWaardeDynamisch, eig.WaardeType);
                    }
                    else if (eig.CourantBereik != null && actBereik != null)
                    {
                        NieuweWaardeDynamisch = actBereik.CorrigeerWaarde(NieuweWaardeDynamisch, eig.WaardeType);
                    }
                    else if (eig.BouwkundigBereik != null && doelBereik != null)
                    {
                        NieuweWaardeDynamisch = doelBereik.CorrigeerWaarde(NieuweWaardeDynamisch, eig.WaardeType);
                    }
                }
                else
                {
                    NieuweWaardeDynamisch = EigSelectie.Bereikcriterium.CorrigeerWaarde(NieuweWaardeDynamisch, eig.WaardeType);
                }
            }

            // Only an existing default that fails the combined ranges is replaced; a property
            // without default does not get one here.
            if ((eig.DefaultWaarde != null) && !DefVldEis)
            {
                eig.DefaultWaarde = DhWaarde.Copy(eig.WaardeType, NieuweWaardeDynamisch);
                eig.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }

            // The value itself is written only for a fixed-status property that has no value yet,
            // or when an exact value was searched, and only when it actually differs, so no
            // needless DhGewijzigd status appears.
            if ((eig.Waarde == null || gebruikVoorNuAlGezet) && (eig.WaardeStatus == eItemWaardeStatus.DhVast) && !DhWaarde.Equals(eig.WaardeType, eig.Waarde, NieuweWaardeDynamisch))
            {
                eig.Waarde = DhWaarde.Copy(eig.WaardeType, NieuweWaardeDynamisch);
                eig.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }


        /// <summary>
        /// Kijkt of waarde op het instantieitem aan alle bereiken voldoet
        /// </summary>
        /// <param name="instantieItem"></param>
        /// <param name="waarde"></param>
        /// <returns></returns>
        internal static bool VoldoetWaardeAanBereiken(DhItem instantieItem, Object waarde)
        {
            // Only numeric value types are checked; every other type counts as conforming. Ranges
            // are tried in the order dynamic, courant, bouwkundig, absoluut and the first failure
            // decides the result; a null range passes.
            if ((instantieItem.WaardeType != eItemWaardeType.DhDouble) && (instantieItem.WaardeType != eItemWaardeType.DhDouble) && (instantieItem.WaardeType != eItemWaardeType.DhInt))
            {
                return true;
            }

            bool Retour = true;

            if (!VoldoetWaardeAanBereik(instantieItem.DynamischBereik, instantieItem.WaardeType, waarde)) Retour = false;
            if (Retour && !VoldoetWaardeAanBereik(instantieItem.CourantBereik, instantieItem.WaardeType, waarde)) Retour = false;
            if (Retour && !VoldoetWaardeAanBereik(instantieItem.BouwkundigBereik, instantieItem.WaardeType, waarde)) Retour = false;
            if (Retour && !VoldoetWaardeAanBereik(instantieItem.AbsoluutBereik, instantieItem.WaardeType, waarde)) Retour = false;

            return Retour;
        }

        /// <summary>
        /// Checks one range. Double, int and string values are tested, all other types pass, and a
        /// null range always passes, so callers can hand in an item's range without testing it for
        /// null.
        /// </summary>
        internal static bool VoldoetWaardeAanBereik(DhBereik bereik, eItemWaardeType WaardeType, Object waarde)
        {
            if (WaardeType != eItemWaardeType.DhDouble &&
                WaardeType != eItemWaardeType.DhDouble &&
                WaardeType != eItemWaardeType.DhInt &&
                WaardeType != eItemWaardeType.DhString &&
                WaardeType != eItemWaardeType.DhInt)
            {
                return true;
            }

            bool Retour = true;
            if ((bereik != null) && (!bereik.VoldoetWaarde(waarde, WaardeType))) Retour = false;

            return Retour;
        }

        /// <summary>
        /// Guards MaakInstantie. A knijpfilter may only be instantiated when a knijpfilter plus id
        /// was given. Every requested deelobject id must be one of the BO's evaluated deelobjects:
        /// with requested {A, B} and evaluated {A, C}, B is left over and an exception is thrown.
        /// An empty request always passes.
        /// </summary>
        private static void ControleerBouwObjectConsistentie(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs, bool isKnijpfilter)
        {
            // Controleer of het aangeleverde BO wel een valide combinatie van geavalueerde elementen heeft.
            // Dit geldt voor alle BO's behalve een knijpfilter, de aangeleverde deelobjecten worden gebruikt om de knijpfilter te filteren

            DhBouwObject BO = magazijnModel[BOID] as DhBouwObject;

            if (BO is DhKnijpFilter && !isKnijpfilter)
            {
                throw new ApplicationException("Aangeleverde bouwobject is een knijpfilter. Deze kan niet geinstantieerd worden");
            }

            DhDbObjectenLijst dbObjectenLijst = BO.GeefGeevalueerdeDeelObjecten();

            // Works on a copy so removing matched ids leaves the caller's list intact.
            DhBasisGuidLijst DeelObjectenIds = DOIDs.Copy();
            foreach (DhDbObject dbo in dbObjectenLijst)
            {
                if (DeelObjectenIds.Contains(dbo.ObjectId))
                {
                    DeelObjectenIds.Remove(dbo.ObjectId);
                }
            }

            if (DeelObjectenIds.Count != 0)
            {
                throw new ApplicationException("MaakInstantie: Ongeldige combinatie van deelobjecten aangetroffen");
            }
        }


        /// <summary>
        /// Only compiled into calls when the DEBUG_UIT symbol is defined. The lines are written as
        /// C# statements so they can be pasted to rebuild the same deelobject list, with the BOID
        /// listed first.
        /// </summary>
        [Conditional("DEBUG_UIT")]
        private static void SchrijfBOenDOInfoNaarConsole(DhInstantie Inst, Guid BOID, DhBasisGuidLijst DOIDs)
        {
            Console.WriteLine(string.Format("{0}:", Inst.Naam));
            Console.WriteLine(string.Format("DeelObjIds.Add(new Guid(\"{0}\"));", BOID));
            for (Int32 index = 0; index < DOIDs.Count; index++)
            {
                Console.WriteLine(string.Format("DeelObjIds.Add(new Guid(\"{0}\"));", DOIDs[index]));
            }
        }

        /// <summary>
        /// Calls to this helper only exist in builds that define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        static void SchrijfNaarConsole(string melding)
        {
            Console.WriteLine(melding);
        }


        /// <summary>
        /// Maakt instantie van bouwobject op basis van dezelfde deelobjecten als van de bron-instantie. Gebruikt DhInstantiesModel.
        /// </summary>
        /// <param name="BronInstantie"></param>
        /// <returns></returns>
        public static DhInstantie MaakInstantie(DhModel magazijnModel, DhInstantie BronInstantie, DhInstantiesModel InstantiesModel)
        {
            // Reuses the source instance's building object and deelobject ids, with no knijpfilter
            // and without passing the source on, so the new tree's children are chosen from the
            // warehouse rather than copied from the source.
            DhDbObjectenLijst deelobjecten = BronInstantie.GeefDeelObjecten();
            DhBasisGuidLijst deelobjectids = new DhBasisGuidLijst();
            for (Int32 index = 0; index < deelobjecten.Count; index++)
            {
                deelobjectids.Add(deelobjecten[index].ObjectId);
            }

            return MaakInstantie(magazijnModel, BronInstantie.BronVerwijzing, deelobjectids, Guid.Empty, InstantiesModel);
        }

        /// <summary>
        /// Pairs each build-up item of the new instance with the source's build-up item of the same
        /// ObjectId, null when there is no source or no match, and instantiates it.
        /// </summary>
        private static void InstantieerEnkelvoudigeBOs(DhModel magazijnModel, DhInstantie Instantie, DhInstantiesModel InstantiesModel, DhInstantie bronInstantie, List<DOSel> PreSelectieDOs)
        {
            // Instantieer deelbouwobjecten
            foreach (DhItemOpbouw OpbouwItm in Instantie.GeefOpbouwItems())
            {
                DhItemOpbouw bronOpbouwItm = null;
                if (bronInstantie != null)
                {
                    bronOpbouwItm = bronInstantie.Items[OpbouwItm.ObjectId] as DhItemOpbouw;
                }

                InstantieerOpbouwItem(magazijnModel, InstantiesModel, OpbouwItm, PreSelectieDOs, bronOpbouwItm);
            }
        }

        /// <summary>
        /// Decides whether a relation BO may be instantiated for a source instance. Every
        /// deelobject of the source must occur exactly once by id among the BO's evaluated
        /// deelobjects; for a knijpfilter it must also occur once in the second list, or its class
        /// must be absent there. For a plain BO one id match is enough. A source without
        /// deelobjects is always allowed.
        /// </summary>
        private static bool IsInstantieToegestaan(DhBouwObject BO, DhInstantie broninstantie)
        {
            DhKnijpFilter Knijpfilter = BO as DhKnijpFilter;
            DhDbObjectenLijst plusFilterObjenLijst = new DhDbObjectenLijst();
            DhDbObjectenLijst doelInstantieObjecten = new DhDbObjectenLijst();

            List<DhDeelObject> geevalueerdePlusFilterDossen = new List<DhDeelObject>();
            List<DhDeelObject> geevalueerdeInstantieDossen = new List<DhDeelObject>();

            if (Knijpfilter != null)
            {
                // Both lists are filled only for a knijpfilter; for a plain BO the second list
                // stays empty and is not used.
                doelInstantieObjecten = Knijpfilter.GeefGeevalueerdeDeelObjecten();
                plusFilterObjenLijst = BO.GeefGeevalueerdeDeelObjecten();
            }
            else
            {
                plusFilterObjenLijst = BO.GeefGeevalueerdeDeelObjecten();
            }

            for (Int32 index = 0; index < plusFilterObjenLijst.Count; index++)
            {
                geevalueerdePlusFilterDossen.Add(plusFilterObjenLijst[index] as DhDeelObject);
            }

            for (Int32 index = 0; index < doelInstantieObjecten.Count; index++)
            {
                geevalueerdeInstantieDossen.Add(doelInstantieObjecten[index] as DhDeelObject);
            }

            foreach (DhDeelObject deelobject in broninstantie.GeefDeelObjecten())
            {
                IEnumerable<DhDeelObject> alleBrondeelobjectenInKnijpFilterIds = geevalueerdePlusFilterDossen.Where(kfi => kfi.ObjectId == deelobject.ObjectId);

                if (Knijpfilter != null)
                {
                    IEnumerable<DhDeelObject> IdsInKnijpFilterPlusEnInInstantie = geevalueerdeInstantieDossen.Where(kfi => kfi.ObjectId == deelobject.ObjectId);
                    IEnumerable<DhDeelObject> KlassenInknijpFilterPlusEnInInstantie = geevalueerdeInstantieDossen.Where(kfi => kfi.KlasseId == deelobject.KlasseId);

                    // Example for a knijpfilter: source deelobject D of class K is accepted when D
                    // appears once in both lists, or once in the first list while no deelobject of
                    // class K appears in the second; any other outcome rejects the whole BO
                    // immediately.
                    if ((IdsInKnijpFilterPlusEnInInstantie.Count() == 1 && alleBrondeelobjectenInKnijpFilterIds.Count() == 1) ||
                        (alleBrondeelobjectenInKnijpFilterIds.Count() == 1 && KlassenInknijpFilterPlusEnInInstantie.Count() == 0))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (alleBrondeelobjectenInKnijpFilterIds.Count() == 0)
                    {
                        return false;
                    }
                }
            }

            return true;

        }

        /// <summary>
        /// Instantieer het op Instantie gedefinieerde opbouwitem. Als er één default is, wordt die geinstantieerd, anders de eerste die passend is bij het deelobjectbereik
        /// </summary>
        /// <param name="InstantiesModel"></param>
        /// <param name="OpbouwItm"></param>
        public static void InstantieerOpbouwItem(DhModel magazijnModel, DhInstantiesModel InstantiesModel, DhItemOpbouw OpbouwItm, List<DOSel> PreSelectieDOs, DhItemOpbouw bronOpbouwItm)
        {
            // Chooses what to instantiate for one build-up item: a single enkelvoudig relation is
            // taken directly; otherwise the defaults, or a candidate matched to the source
            // instance. Gekozen records that a step already produced a child, so later steps are
            // skipped.
            bool Gekozen = false;
            DhItemOpbouw MagazijnOpbouwItem = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(magazijnModel, OpbouwItm);
            // Without a warehouse counterpart, or when that counterpart relates to nothing, the
            // item is left without children.
            if (MagazijnOpbouwItem == null)
            {
                return;
            }

            if (MagazijnOpbouwItem.Relatie == null || MagazijnOpbouwItem.Relatie.Count == 0)
            {
                return;
            }

            // The list holds one entry per child of the source's build-up item; a single null
            // entry stands for no source, so the loops below still run exactly once.
            List<DhInstantie> broninstanties = new List<DhInstantie>();
            if (bronOpbouwItm != null && bronOpbouwItm.Relatie != null && bronOpbouwItm.Relatie.Count > 0)
            {
                for (Int32 index = 0; index < bronOpbouwItm.Relatie.Count; index++)
                {
                    DhInstantie bronModelInstantie = bronOpbouwItm.Model[bronOpbouwItm.Relatie[index]] as DhInstantie;
                    broninstanties.Add(bronModelInstantie);
                }
            }
            else
            {
                broninstanties.Add(null);
            }

            //Singe item is direct de instantie
            if (!Gekozen && MagazijnOpbouwItem.Relatie.Count == 1)
            {
                Object magazijnRelatieItem = magazijnModel[MagazijnOpbouwItem.Relatie[0]];
                if (magazijnRelatieItem != null && magazijnRelatieItem is DhBouwObject && IsBOEnkelvoudig(magazijnRelatieItem as DhBouwObject))
                {
                    foreach (DhInstantie broninstantie in broninstanties)
                    {
                        Guid instantieid = InstantieerEnkelvoudigBO(magazijnModel, OpbouwItm, magazijnRelatieItem as DhBouwObject, InstantiesModel, false, PreSelectieDOs, true, Guid.Empty, broninstantie);
                        ms_EnkelvoudigBOInstanties.Add(instantieid);
                        Gekozen = true;
                    }
                }
            }

            // Instantieer defaults
            if (!Gekozen && MagazijnOpbouwItem.GeefAantalDefaults() > 0)
            {
                List<DhBouwObject> enkelvoudigeMagazijnDefaults = new List<DhBouwObject>();
                bool eerste = true;
                // Only relations marked as default whose BO is enkelvoudig are candidates;
                // defaults with several possible EBOs are not instantiated automatically.
                for (Int32 index = 0; index < MagazijnOpbouwItem.Relatie.Count; index++)
                {
                    Object m = magazijnModel[MagazijnOpbouwItem.Relatie[index]];
                    DhBouwObject bo = m as DhBouwObject;
                    if (MagazijnOpbouwItem.IsDefault(bo.ObjectId) && IsBOEnkelvoudig(m as DhBouwObject))
                    {
                        enkelvoudigeMagazijnDefaults.Add(m as DhBouwObject);
                    }
                }
                // Copying from a source cannot decide between several defaults, so that
                // combination is rejected outright.
                if (bronOpbouwItm != null && enkelvoudigeMagazijnDefaults.Count() > 1)
                {
                    throw new ApplicationException("Kopieren van instantie op basis van een andere instantie werkt niet samen met meerdere defaults");
                }
                foreach (DhInstantie broninstantie in broninstanties)
                {
                    // The source-based choice is tried first; only when it produces nothing are
                    // the defaults themselves instantiated for that source entry.
                    if (!InstantieerOpbouwItemVanuitBronInstantie(magazijnModel, InstantiesModel, OpbouwItm, PreSelectieDOs, ref Gekozen, MagazijnOpbouwItem, enkelvoudigeMagazijnDefaults, ref eerste, broninstantie))
                    {
                        foreach (DhBouwObject MagazijnDefInstantie in enkelvoudigeMagazijnDefaults)
                        {
                            Guid knijpfilterplusId = Guid.Empty;
                            // A knijpfilter default is applied as knijpfilter plus only when the
                            // item has more than one default. Example with defaults D1 and D2: D1
                            // is created with eerste true and clears existing children, D2 with
                            // eerste false is appended, and both are registered as defaults.
                            if (MagazijnOpbouwItem.GeefAantalDefaults() > 1 && MagazijnDefInstantie is DhKnijpFilter)
                            {
                                knijpfilterplusId = MagazijnDefInstantie.ObjectId;
                            }

                            InstantieerEnkelvoudigBO(magazijnModel, OpbouwItm, MagazijnDefInstantie, InstantiesModel, true, PreSelectieDOs, eerste, knijpfilterplusId, broninstantie);
                            Gekozen = true;
                            eerste = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false at once without a source, letting the caller fall back to the defaults.
        /// Otherwise it either copies a single knijpfilter default that covers the source, or
        /// instantiates the first relation BO that IsInstantieToegestaan accepts for the source.
        /// </summary>
        private static bool InstantieerOpbouwItemVanuitBronInstantie(DhModel magazijnModel, DhInstantiesModel InstantiesModel, DhItemOpbouw OpbouwItm, List<DOSel> PreSelectieDOs, ref bool opbouwGekozen, DhItemOpbouw magazijnOpbouwItem, List<DhBouwObject> enkelvoudigeDefaults, ref bool eerste, DhInstantie broninstantie)
        {
            bool Gekozen = false;

            if (broninstantie != null)
            {
                if (enkelvoudigeDefaults.Count() == 1)
                {
                    DhKnijpFilter knfi = enkelvoudigeDefaults[0] as DhKnijpFilter;
                    // The default is used directly only when GeefDoorsnede of its evaluated
                    // deelobjects with the source's deelobjects has as many entries as the source
                    // has deelobjects. It is passed as its own knijpfilter plus and without a
                    // source instance.
                    if ((knfi != null) && (
                        knfi.GeefGeevalueerdeDeelObjecten().GeefDoorsnede(broninstantie.GeefDeelObjecten()).Count == broninstantie.GeefDeelObjecten().Count))
                    {
                        // In the rare case that the default can simply be copied, do so
                        InstantieerEnkelvoudigBO(magazijnModel, OpbouwItm, enkelvoudigeDefaults[0], InstantiesModel, true, PreSelectieDOs, eerste, enkelvoudigeDefaults[0].ObjectId, null);
                        opbouwGekozen = true;
                        eerste = false;
                        Gekozen = true;
                    }
                }
                if (!Gekozen)
                {
                    for (Int32 index = 0; index < magazijnOpbouwItem.Relatie.Count; index++)
                    {
                        Object m2 = magazijnModel[magazijnOpbouwItem.Relatie[index]];
                        DhBouwObject magazijnRelatieBouwobject = m2 as DhBouwObject;

                        // Once Gekozen is set the remaining relations are still looped over but no
                        // longer instantiated, so at most one candidate is created per source.
                        if (!Gekozen && IsInstantieToegestaan(magazijnRelatieBouwobject, broninstantie))
                        {
                            Guid knijpfilterplusId = Guid.Empty;
                            if (magazijnRelatieBouwobject is DhKnijpFilter)
                            {
                                knijpfilterplusId = magazijnRelatieBouwobject.ObjectId;
                            }
                            DhBasisGuidLijst dhGuidLijst = broninstantie.GeefDeelObjectIds();
                            // The candidate gets the source's deelobject ids and the source itself
                            // as bronInstantie, so its own build-up items are matched against the
                            // source's children during the recursive call.
                            DhInstantie em = MaakInstantie(magazijnModel, magazijnRelatieBouwobject.ObjectId, dhGuidLijst, knijpfilterplusId, InstantiesModel, new List<DOSel>(), broninstantie, magazijnOpbouwItem.Ouder.Ouder.ObjectId, OpbouwItm.ObjectId);
                            if (OpbouwItm.Relatie == null)
                            {
                                OpbouwItm.Relatie = new DhRelatie();
                            }
                            // Unlike InstantieerEnkelvoudigBO, this path appends to the relation
                            // without clearing existing children.
                            OpbouwItm.Relatie.Add(em.ObjectId);
                            OpbouwItm.Vastgelegd = true;
                            OpbouwItm.WijzigStatus = eWijzigStatus.DhNieuw;
                            Gekozen = true;
                        }
                    }
                }
            }
            return Gekozen;
        }

        /// <summary>
        /// Creates the child for one warehouse BO and links it to the build-up item. Its
        /// deelobjects are the BO's evaluated deelobjects; for a knijpfilter the pinched building
        /// object is instantiated with the filter's deelobjects. Default instances are validated
        /// and possibly swapped before linking.
        /// </summary>
        private static Guid InstantieerEnkelvoudigBO(DhModel magazijnModel, DhItemOpbouw OpbouwItm, DhBouwObject PseudoEBO, DhInstantiesModel InstantiesModel, bool IsDefaultInstantie, List<DOSel> PreSelectieDOs, bool VerwijderBestaandeRelatie, Guid knijpFilterPlusId, DhInstantie bronInstantie)
        {
            // Instantie object
            DhBasisGuidLijst deelobjectIds = new DhBasisGuidLijst(PseudoEBO.GeefGeevalueerdeDeelObjecten());

            Guid LookupBOGUID = PseudoEBO.ObjectId;
            if (PseudoEBO is DhKnijpFilter)
            {
                LookupBOGUID = (PseudoEBO as DhKnijpFilter).GeknepenBouwObjectId;
            }

            // The warehouse counterpart supplies the grandparent id used as OpbouwDOID for the
            // filter lookup in MaakInstantie.
            DhItemOpbouw bronOpbouw = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(magazijnModel, OpbouwItm);

            DhInstantie OpbouwInstantie = MaakInstantie(magazijnModel, LookupBOGUID, deelobjectIds, knijpFilterPlusId, InstantiesModel, new List<DOSel>(), bronInstantie, bronOpbouw.Ouder.Ouder.ObjectId, OpbouwItm.ObjectId);
            // May return a different instance than the one just made, if the default proved
            // invalid; the replaced one is then already wiped.
            OpbouwInstantie = MaakDefaultInstantieGeldig(magazijnModel, OpbouwItm, InstantiesModel, IsDefaultInstantie, knijpFilterPlusId, bronOpbouw, OpbouwInstantie, PreSelectieDOs);

            if (OpbouwItm.Relatie != null)
            {
                // Existing children are removed back to front so RemoveAt does not shift entries
                // still to be visited; each removed child's tree is wiped from the instance model.
                // The new instance is not yet in the relation and is therefore never removed here.
                if (VerwijderBestaandeRelatie)
                {
                    for (Int32 index = OpbouwItm.Relatie.Count - 1; index >= 0; index--)
                    {
                        Guid RelatieId = OpbouwItm.Relatie[index];
                        OpbouwItm.Relatie.RemoveAt(index);
                        WisInstantie(RelatieId, InstantiesModel);
                    }
                    OpbouwItm.Relatie = null;
                }
            }

            if (OpbouwItm.Relatie == null)
            {
                OpbouwItm.Relatie = new DhRelatie();
            }
            OpbouwItm.Relatie.Add(OpbouwInstantie.ObjectId);

            // The item is marked as fixed and new so the link is treated as a change of the
            // instance.
            OpbouwItm.Vastgelegd = true;
            OpbouwItm.WijzigStatus = eWijzigStatus.DhNieuw;

            if (IsDefaultInstantie)
            {
                OpbouwItm.VoegDefaultToe(OpbouwInstantie.ObjectId);
            }

            return OpbouwInstantie.ObjectId;
        }

        /// <summary>
        /// Keeps a default child only if it passes two checks: the knijpfilter plus that applies to
        /// its build-up item, and a search-based validity check through a ZoekController.
        /// Non-defaults and items without known deelobject info are returned untouched. When only
        /// the first check fails, the instance is also returned unchanged.
        /// </summary>
        private static DhInstantie MaakDefaultInstantieGeldig(DhModel magazijnModel, DhItemOpbouw OpbouwItm, DhInstantiesModel InstantiesModel, bool IsDefaultInstantie, Guid knijpFilterPlusId, DhItemOpbouw bronOpbouw, DhInstantie OpbouwInstantie, List<DOSel> PreSelectieDOs)
        {
            if (!IsDefaultInstantie)
            {
                return OpbouwInstantie;
            }

            DOInfo OpbouwDO = null;
            if ((bronOpbouw != null) && (bronOpbouw.DbObject != null))
            {
                // The build-up item's database object is looked up in DOInfo.DOBijDOID; without a
                // match no validity check can be built.
                OpbouwDO = DOInfo.DOBijDOID[bronOpbouw.DbObject.ObjectId] as DOInfo;
            }
            if ((OpbouwDO == null) || (OpbouwDO.ID == Guid.Empty))
            {
                return OpbouwInstantie;
            }

            // Check 1: de default instantie moet voldoen aan de context-knijpfilter-plus
            bool GeldigeDefaultInstantie = VoldoetOpbouwInstantieAanKnijpfilterPlus(magazijnModel, OpbouwItm, OpbouwInstantie, OpbouwDO);

            if (GeldigeDefaultInstantie)
            {
                // Check 2: is de bron-instantie geldig, gegeven de gegeven parameters?
                BepaalGeldigheidVanInstantieParameters voldoetVraag = new BepaalGeldigheidVanInstantieParameters(OpbouwDO.ID, OpbouwItm.ObjectId, PreSelectieDOs, OpbouwInstantie.BronVerwijzing, OpbouwInstantie.GeefDeelObjectIds());

                // The result is cached per parameter set, so repeated defaults with the same
                // build-up item, pre-selection, BO and deelobjects query the search only once.
                bool? huidigeVoldoetPrecisUitCache = BepaalGeldigheidVanInstantieCache(voldoetVraag);
                if (huidigeVoldoetPrecisUitCache == null)
                {
                    GeldigeDefaultInstantie = BepaalGeldigheidVanInstantie(voldoetVraag);
                    RegistreerGeldigheidVanInstantieInCache(voldoetVraag, GeldigeDefaultInstantie);
                }
                else
                {
                    GeldigeDefaultInstantie = huidigeVoldoetPrecisUitCache.Value;
                }

                if (!GeldigeDefaultInstantie)
                {
                    // De default instantie bleek niet geldig. Kies een andere.
                    ZoekController ZkCntrllr = MaakZoekController(voldoetVraag);
                    // An invalid default is replaced by the first EBO of the first collection
                    // after both are sorted by the controller. The replacement is created with the
                    // same knijpfilter plus id, but without pre-selection or source instance.
                    List<EBOVerzInfo> VerzamelingLijst = GeefActieveEBOsVoorGeldigeOpbouw(ZkCntrllr);
                    if (!GeldigeDefaultInstantie)
                    {
                        ZkCntrllr.Sorteer(VerzamelingLijst);

                        // We pakken altijd de eerste voor het gemak; het is er OK.
                        List<EBOVerzInfo.EBOInfo> LeesLijst = VerzamelingLijst[0].EBOs.ToList();
                        ZkCntrllr.Sorteer(LeesLijst);
                        DhInstantie Instantie = MaakInstantie(magazijnModel, LeesLijst[0], InstantiesModel, knijpFilterPlusId);

                        if (Instantie != null)
                        {
                            // Verwijder de bestaande default instantie en volg deze andere.
                            WisInstantie(OpbouwInstantie.ObjectId, InstantiesModel);
                            OpbouwInstantie = Instantie;
                        }
                    }
                    // The controller session is closed on every path that created it, whether or
                    // not a replacement was made.
                    ZkCntrllr.SluitSessie();
                }
            }
            return OpbouwInstantie;
        }

        /// <summary>
        /// TryAdd keeps the first result stored for a key; a later call with an equal key does not
        /// change it.
        /// </summary>
        private static void RegistreerGeldigheidVanInstantieInCache(BepaalGeldigheidVanInstantieParameters voldoetVraag, bool voldoet)
        {
            // The switch is initialised to true and nothing in this class changes it, so caching
            // is in effect.
            if (!GebruikBepaalGeldigheidVanInstantieCache) return;
            ms_BepaalGeldigheidVanInstantieCache.TryAdd(voldoetVraag, voldoet);
        }

        /// <summary>
        /// Returns null both when caching is off and when the key is not stored, which makes the
        /// caller compute and register the result.
        /// </summary>
        private static bool? BepaalGeldigheidVanInstantieCache(BepaalGeldigheidVanInstantieParameters voldoetVraag)
        {
            if (!GebruikBepaalGeldigheidVanInstantieCache) return null;

            bool voldoetInCache;
            if (ms_BepaalGeldigheidVanInstantieCache.TryGetValue(voldoetVraag, out voldoetInCache))
            {
                return voldoetInCache;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Is de instantie voor deze opbouw geldig?
        /// </summary>
        private static bool BepaalGeldigheidVanInstantie(BepaalGeldigheidVanInstantieParameters voldoetVraag)
        {
            bool Voldoet = true;
            ZoekController zc = MaakZoekController(voldoetVraag);
            List<EBOVerzInfo> VerzamelingLijst = GeefActieveEBOsVoorGeldigeOpbouw(zc);
            if (VerzamelingLijst.Count > 0)
            {
                Voldoet = false; // Verander naar unknown

                foreach (EBOVerzInfo verz in VerzamelingLijst)
                {
                    foreach (EBOVerzInfo.EBOInfo EBO in verz.EBOs)
                    {
                        if (!Voldoet)
                        {
                            if (EBO.BOID == voldoetVraag.InstantieBronBOId)
                            {
                                // OK, de bron-bouwobject-ids kloppen, kijk nog of alle delobjectIDs ook in de instantie aanwezig zijn
                                if (EBO.GeefDOs().Select(d => d.ID).All(voldoetVraag.InstantieDeelObjecten.Contains))
                                {
                                    Voldoet = true;
                                }
                            }
                        }
                    }
                }
            }
            zc.SluitSessie();
            return Voldoet;
        }

        private static List<EBOVerzInfo> GeefActieveEBOsVoorGeldigeOpbouw(ZoekController OpbouwkeuzeZkCntrllr)
        {
            // All BOT ids from BOTInfo.BOTDOTDOBoom are passed, so the controller is asked about
            // every BOT type at once.
            List<Guid> BOTIds = BOTInfo.BOTDOTDOBoom.ConvertAll(new Converter<BOTInfo, Guid>((ConvBOT) => ConvBOT.ID));
            return OpbouwkeuzeZkCntrllr.GeefActieveEBOs(BOTIds);
        }

        private static ZoekController MaakZoekController(BepaalGeldigheidVanInstantieParameters voldoetVraag)
        {
            // Each controller opens a session; both callers close it with SluitSessie after use.
            return new ZoekController(voldoetVraag.OpbouwDeelObjectId, voldoetVraag.OpbouwItemId, voldoetVraag.PreDOSelectie, false);
        }


        private static bool VoldoetOpbouwInstantieAanKnijpfilterPlus(DhModel magazijnModel, DhItemOpbouw OpbouwItm, DhInstantie DefaultOpbouwInstantie, DOInfo OpbouwDO)
        {
            bool Retour = true;

            // Default instantie moet natuurlijk voldoen aan de context-knijpfilter-plus
            Guid OpbouwItemInstantieBronId = DefaultOpbouwInstantie.BronVerwijzing;
            DhBasisGuidLijst deelobjectIds = DefaultOpbouwInstantie.GeefDeelObjectIds();
            Guid[] DeelObjectIds = new Guid[deelobjectIds.Count];
            for (Int32 index = 0; index < deelobjectIds.Count; index++)
            {
                DeelObjectIds[index] = deelobjectIds[index];
            }

            // Same warehouse comparison as in MaakInstantie: true when Zoektocht is not initiated,
            // otherwise true only for Zoektocht.Model itself. Unlike ZetKnijpfilterPlusWaarden,
            // this lookup is not wrapped in a try, so its exceptions reach the caller.
            bool MagazijnIsZoektochtMagazijn = true;
            if (Zoektocht.IsGeinitieerd)
            {
                MagazijnIsZoektochtMagazijn = magazijnModel == Zoektocht.Model;
            }
            // The default fails only when a fiatteerder was found with a valid basis and
            // ControleerFiatteerder returns false; otherwise it counts as conforming.
            Guid OpbouwItmKnijpFltrPlusId = DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(OpbouwDO.ID, OpbouwItm.ObjectId, OpbouwItemInstantieBronId, DeelObjectIds, MagazijnIsZoektochtMagazijn, out bool WasGrondslagOk, magazijnModel.DatabaseId);

            if (WasGrondslagOk && OpbouwItmKnijpFltrPlusId != Guid.Empty)
            {
                // ControleerFiatteerder returns true when the filter is satisfied, so this result
                // is used as it is, which reports the default as failing exactly when it does not
                // satisfy the filter.
                Retour = ControleerFiatteerder(OpbouwItemInstantieBronId, deelobjectIds, new Dictionary<Guid, DhBouwObject>(), OpbouwItmKnijpFltrPlusId);
            }
            return Retour;
        }

        /// <summary>
        /// Is dit BO kandidaat voor de default instantie
        /// </summary>
        /// <param name="BO"></param>
        /// <returns></returns>
        static bool IsBOEnkelvoudig(DhBouwObject BO)
        {
            if (BO.ObjectType == DhDbAlgObjectType.Bouwobject)
            {
                if (Zoektocht.IsGeinitieerd)
                {
                    return DhDbZoekApi.BouwobjectHeeftExact1Ebo(BO.ObjectId, Zoektocht.DBProjectID);
                }
                else
                {
                    return HeeftBouwObjectExact1Ebo(BO);
                }
            }
            else if (BO.ObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
            {
                return HeeftKnijpfilterExact1Ebo(BO as DhKnijpFilter);
            }

            return false;
        }


        /// <summary>
        /// Checks a BO with given deelobjects against a knijpfilter plus by building a temporary
        /// instance in Zoektocht.ProjectMagazijn and comparing its items with the filter's
        /// properties; the temporary instance is wiped before returning. The filter is always
        /// looked up in Zoektocht.Model.
        /// </summary>
        public static bool ControleerFiatteerder(Guid bouwobjectId, DhBasisGuidLijst deelobjecten, Dictionary<Guid, DhBouwObject> geinstantieerdePlusFilters, Guid fiatteerder)
        {
            DhBouwObject plusFilter = Zoektocht.Model[fiatteerder] as DhBouwObject;

            bool VoldoetAanKnijpFilterPlus = true;

            DhInstantie PseudoInstantie = null;
            // Kijk met PseudoInstantie De witte/zwarte lijst(ItemWaarde) tov de Knijpfilter'plus'
            foreach (DhItemEigenschap EigKnfltrPls in plusFilter.Items.OfType<DhItemEigenschap>())
            {
                // Only filter properties with an own value or own bouwkundig range take part;
                // others cannot reject the BO.
                if (EigKnfltrPls.HeeftEigenWaarde || EigKnfltrPls.HeeftEigenBouwkundigBereik)
                {
                    DhItem InstItm = null;

                    DhBereik KnfltrPlsDynamisch = new DhBereik();
                    DhBereik KnfltrPlsBouwkundigBereik = new DhBereik();

                    // The temporary instance is created lazily, so a filter without relevant
                    // properties never creates one.
                    if (PseudoInstantie == null)
                    {
                        Guid ID = Zoektocht.ProjectMagazijn.VoegInstantieToe(bouwobjectId, deelobjecten);
                        PseudoInstantie = Zoektocht.ProjectMagazijn.GeefInstantie(ID);
                    }

                    if (PseudoInstantie.Items.Contains(EigKnfltrPls.ObjectId))
                    {
                        InstItm = PseudoInstantie.Items[EigKnfltrPls.ObjectId];
                        // Items with an own method, or whose status is neither DhVast nor
                        // DhInvoer, are not compared.
                        if (!InstItm.HeeftEigenMethode)
                        {
                            if (InstItm.WaardeStatus == eItemWaardeStatus.DhVast || InstItm.WaardeStatus == eItemWaardeStatus.DhInvoer)
                            {
                                // Despite its name, KnfltrPlsDynamisch holds the filter property's
                                // combined ranges, and KnfltrPlsBouwkundigBereik those of the
                                // temporary instance item.
                                KnfltrPlsDynamisch = BepaalDoorsnedeBereiken(EigKnfltrPls as DhItemEigenschap);
                                KnfltrPlsBouwkundigBereik = BepaalDoorsnedeBereiken(InstItm as DhItemEigenschap);
                                if (EigKnfltrPls.HeeftEigenWaarde && !EigKnfltrPls.HeeftEigenMethode)
                                {
                                    // Value case: a filter value of null fails. A set instance
                                    // value must equal the filter value, except for colour values,
                                    // which are not compared; without an instance value the filter
                                    // value must fit the instance item's combined ranges.
                                    Object waarde = EigKnfltrPls.Waarde;
                                    if (waarde == null)
                                    {
                                        VoldoetAanKnijpFilterPlus = false;
                                    }

                                    if (VoldoetAanKnijpFilterPlus)
                                    {
                                        if (InstItm.Waarde != null)
                                        {
                                            if (InstItm.WaardeType != eItemWaardeType.DhKleur)
                                            {
                                                VoldoetAanKnijpFilterPlus = DhWaarde.Equals(InstItm.WaardeType, waarde, InstItm.Waarde);
                                            }
                                        }
                                        else
                                        {
                                            VoldoetAanKnijpFilterPlus = VoldoetWaardeAanBereik(KnfltrPlsBouwkundigBereik, InstItm.WaardeType, waarde);
                                        }
                                    }
                                }
                                else if (EigKnfltrPls.HeeftEigenBouwkundigBereik)
                                {
                                    // Range case: an instance value must fit the filter's combined
                                    // ranges; without a value, the BepaalDoorsnede result of both
                                    // combined ranges must be non-empty.
                                    if (InstItm.Waarde != null)
                                    {
                                        VoldoetAanKnijpFilterPlus = VoldoetWaardeAanBereik(KnfltrPlsDynamisch, InstItm.WaardeType, InstItm.Waarde);
                                    }
                                    else if (KnfltrPlsBouwkundigBereik != null && KnfltrPlsDynamisch != null)
                                    {
                                        DhBereik doorsnede = KnfltrPlsDynamisch.BepaalDoorsnede(KnfltrPlsBouwkundigBereik);
                                        if (doorsnede == null || doorsnede.Count == 0)
                                        {
                                            VoldoetAanKnijpFilterPlus = false;
                                        }
                                    }
                                }
                                // The first failing property ends the check; the remaining
                                // properties are not examined.
                                if (!VoldoetAanKnijpFilterPlus)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // WisInstantie without a model uses Zoektocht.ProjectMagazijn, the same model the
            // temporary instance was added to.
            if (PseudoInstantie != null)
            {
                InstantieManager.WisInstantie(PseudoInstantie.ObjectId);
            }
            return VoldoetAanKnijpFilterPlus;
        }

        /// <summary>
        /// Folds the four ranges of a property in the order absoluut, bouwkundig, courant, dynamic
        /// through BepaalDoorsnede, skipping null ones. With no range set the result is null; with
        /// only one set, that range object itself is returned.
        /// </summary>
        private static DhBereik BepaalDoorsnedeBereiken(DhItemEigenschap itemEigenschap)
        {
            DhBereik mooiBereik = null;

            if (itemEigenschap.AbsoluutBereik != null)
            {
                mooiBereik = itemEigenschap.AbsoluutBereik;
            }

            if (itemEigenschap.BouwkundigBereik != null)
            {
                if (mooiBereik != null)
                {
                    mooiBereik = mooiBereik.BepaalDoorsnede(itemEigenschap.BouwkundigBereik);
                }
                else
                {
                    mooiBereik = itemEigenschap.BouwkundigBereik;
                }
            }

            if (itemEigenschap.CourantBereik != null)
            {
                if (mooiBereik != null)
                {
                    mooiBereik = mooiBereik.BepaalDoorsnede(itemEigenschap.CourantBereik);
                }
                else
                {
                    mooiBereik = itemEigenschap.CourantBereik;
                }
            }

            if (itemEigenschap.DynamischBereik != null)
            {
                if (mooiBereik != null)
                {
                    mooiBereik = mooiBereik.BepaalDoorsnede(itemEigenschap.DynamischBereik);
                }
                else
                {
                    mooiBereik = itemEigenschap.DynamischBereik;
                }
            }
            return mooiBereik;
        }

        /// <summary>
        /// True when the deelobjects hold exactly one deelobject per deelobject item of the BO.
        /// Example for a BO with two deelobject items: {A of class K1, B of class K2} gives true;
        /// {A and C of K1, B of K2} or {A of K1} give false. Entries that are not DhDeelObject are
        /// ignored.
        /// </summary>
        private static bool HeeftExact1Ebo(DhBouwObject BO, DhDbObjectenLijst deelobjecten)
        {
            bool EboSpeciaal = false;

            // Groepeer deelobjecten.
            var deelobjectgroepen = deelobjecten.OfType<DhDeelObject>().GroupBy(DO => DO.KlasseId);

            // Check aantal deelobjectsoorten.
            Int32 aantsoorten = BO.GeefDeelObjectItems().Count;
            if (deelobjectgroepen.Count() != aantsoorten)
            {
                EboSpeciaal = false;
            }
            else
            {
                // Check of alle deelobjecten uniek zijn.
                EboSpeciaal = deelobjectgroepen.All(dot => dot.Count() == 1);
            }

            return EboSpeciaal;
        }

        // Wrapper rond HeeftExact1Ebo.
        public static bool HeeftBouwObjectExact1Ebo(DhBouwObject BO)
        {
            // A plain building object is judged on all its deelobjects.
            DhDbObjectenLijst alledeelobjecten = BO.GeefDeelObjecten();
            return HeeftExact1Ebo(BO, alledeelobjecten);
        }

        // Wrapper rond HeeftExact1Ebo.
        public static bool HeeftKnijpfilterExact1Ebo(DhKnijpFilter Knijpfilter)
        {
            // A knijpfilter is judged on its evaluated deelobjects against the pinched building
            // object; a missing pinched object or one that is itself a filter gives false.
            if (Knijpfilter == null)
            {
                return false;
            }

            DhBouwObject Bouwobject = Knijpfilter.GeknepenBouwObject;
            if (Bouwobject != null)
            {
                if (Bouwobject.IsFilter)
                {
                    return false;
                }
                else
                {
                    DhDbObjectenLijst Deelobjecten = Knijpfilter.GeefGeevalueerdeDeelObjecten();
                    return HeeftExact1Ebo(Bouwobject, Deelobjecten);
                }
            }
            return false;
        }


        /// <summary>
        /// Maakt instantie aan die met MaakInstantieVoorEigenschap herleidt kan worden naar bijbehorende Bedrijf-BO. 
        /// Gebruik deze procedure om standaard-instanties op bedrijf aan te maken.
        /// </summary>
        /// <param name="Bedr">Bedrijf.</param>
        /// <returns></returns>
        public static DhInstantie MaakInstantie(BedrInfo Bedr)
        {
            if (Bedr == null)
            {
                throw new CYMELIAArgumentNullException("Geen bedrijf aangeleverd.");
            }

            // The instance is built on its own and not added to any instance model;
            // IsBedrijfverwijzing accepts only instances without a Model and with exactly one
            // item, which is this shape.
            DhInstantieDefinitie Instantie = new DhInstantieDefinitie();
            DhItemEigenschap Eig = new DhItemEigenschap();
            // The item gets a fresh ObjectId; the lookups elsewhere find it by name, not by id.
            Eig.ObjectId = Guid.NewGuid();
            Eig.Naam = cBedrIDEigSysNaam;
            Eig.WaardeType = eItemWaardeType.DhString;
            // The BOID is stored in Guid string form, which GeefBedrijfverwijzing parses back with
            // new Guid.
            Eig.Waarde = Bedr.BOID.ToString();

            Instantie.VoegItemToe(Eig);
            return Instantie;
        }

        /// <summary>
        /// Kijkt of gegeven instantie wordt gebruikt voor bedrijfverwijzingen. Returnwaarde is true als dat het geval is.
        /// </summary>
        /// <param name="Instantie">Instantie.</param>
        /// <returns></returns>
        public static bool IsBedrijfverwijzing(DhInstantie Instantie)
        {
            // All four conditions must hold; any instance that lives in a model, or has extra
            // items, is not a company reference.
            if (Instantie == null) return false;
            if (Instantie.Model != null) return false;
            if (Instantie.Items.Count != 1) return false;
            if (Instantie.Items[cBedrIDEigSysNaam] == null) return false;

            return true;
        }

        /// <summary>
        /// Geeft BOID van bedrijf van gegeven instantie. Indien dit niet gaat, wordt er een fout gegooid.
        /// </summary>
        /// <param name="Instantie">Instantie.</param>
        /// <returns></returns>
        public static BedrInfo GeefBedrijfverwijzing(DhInstantie Instantie)
        {
            if (Instantie == null) return null;
            // Null is returned both for a null instance and for an ordinary instance; only a
            // malformed company reference throws.
            if (!IsBedrijfverwijzing(Instantie)) return null;
            string ID = Instantie.Items[cBedrIDEigSysNaam].Waarde as string;
            if (string.IsNullOrEmpty(ID))
            {
                throw new CYMELIAException("Bedrijf-ID is niet aanwezig.");
            }

            BedrInfo Retour = null;
            try
            {
                // An unparseable id raises CYMELIAException. A valid id with no known company
                // returns null rather than throwing.
                Guid BOID = new Guid(ID);
                // The dictionary entry is cast with as, so an entry of another type also yields
                // null.
                Retour = BedrInfo.BedrBijBOID[BOID] as BedrInfo;

                // Hier geen exception op BOID. Alternatief bedr heeft ID.
            }
            catch (Exception ex)
            {
                throw new CYMELIAException("Bedrijf-ID is niet geldig.", ex);
            }
            return Retour;
        }

        /// <summary>
        /// Kijkt of een OpbouwItem.
        /// </summary>
        /// <param name="opbouwItem"></param>
        /// <param name="instantie"></param>
        /// <returns></returns>
        public static bool IsDefaultInstantie(DhItemOpbouw opbouwItem, DhInstantie instantie)
        {
            // Only forwards to the build-up item's own default registry.
            return opbouwItem.IsDefault(instantie.ObjectId);
        }

        /// <summary>
        /// Geeft aan of de gegven instantie door InstantieManager is geinstantieerd.
        /// </summary>
        /// <param name="InstantieID">ID van instantie.</param>
        /// <returns></returns>
        public static bool IsEnkelvoudigBO(Guid InstantieID)
        {
            // True only for instances created through the single-relation path of
            // InstantieerOpbouwItem and not wiped since; defaults created in the other paths are
            // not registered.
            return ms_EnkelvoudigBOInstanties.Contains(InstantieID);
        }

        /// <summary>
        /// Shared by every instance model handled by this class; WisInstantie removes ids of wiped
        /// trees.
        /// </summary>
        static List<Guid> ms_EnkelvoudigBOInstanties = new List<Guid>();

        /// <summary>
        /// Copies user-entered values from one tree to another. A source value is copied only when
        /// it is an own, not automatically set value, the target has the same item with the same
        /// value type, the value fits all target ranges, and the target has no value yet. Build-up
        /// items with exactly one child on both sides are followed recursively; location items are
        /// copied when missing.
        /// </summary>
        public static void PropageerInstantieEigenschappen(DhInstantie doel, DhInstantie bron)
        {
            if (bron == null) return;
            if (doel == null) return;

            //Eerst alle instantiewaarden
            foreach (DhItem bronItem in bron.Items)
            {
                if (bronItem is DhItemEigenschap bronEigenschap)
                {
                    // Values set by a knijpfilter plus carry AutomatischGezet and are therefore
                    // never propagated.
                    if (bronEigenschap.HeeftEigenWaarde && !bronEigenschap.AutomatischGezet)
                    {
                        if (doel.Items.Contains(bronEigenschap.ObjectId))
                        {
                            DhItemEigenschap doelEigenschap = doel.Items[bronEigenschap.ObjectId] as DhItemEigenschap;
                            // A type mismatch is only traced; the item is skipped and propagation
                            // continues.
                            if (doelEigenschap != null && doelEigenschap.WaardeType != bronEigenschap.WaardeType)
                            {
                                Trace.WriteLine("Propageren van item waarden, ongelijke waardetypen");
                            }
                            else if (VoldoetAanBereik(bronEigenschap, doelEigenschap))
                            {
                                // Existing target values are never overwritten; together with the
                                // value, MeetFlexData is copied and the item ends with status
                                // DhNieuw.
                                if (doelEigenschap.Waarde == null)
                                {
                                    doelEigenschap.Waarde = DhWaarde.Copy(bronEigenschap.WaardeType, bronEigenschap.Waarde);
                                    doelEigenschap.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                    doelEigenschap.MeetFlexData = bronEigenschap.MeetFlexData;
                                    doelEigenschap.WijzigStatus = eWijzigStatus.DhNieuw;
                                }
                            }
                        }
                    }
                }
                else if (bronItem is DhItemOpbouw bronOpbouw)
                {
                    if (doel.Items.Contains(bronItem.ObjectId))
                    {
                        if (doel.Items[bronItem.ObjectId] is DhItemOpbouw doelOpbouw)
                        {
                            // Child trees are only paired when each side has exactly one child;
                            // with several children no pairing is attempted.
                            if (doelOpbouw.Relatie != null && doelOpbouw.Relatie.Count == 1 && bronOpbouw.Relatie != null && bronOpbouw.Relatie.Count == 1)
                            {
                                DhInstantie bronChild = bron.Model[bronOpbouw.Relatie[0]] as DhInstantie;
                                DhInstantie doelChild = doel.Model[doelOpbouw.Relatie[0]] as DhInstantie;
                                if (bronChild != null && doelChild != null)
                                {
                                    PropageerInstantieEigenschappen(doelChild, bronChild);
                                }
                            }
                        }
                        else
                        {
                            Trace.WriteLine("Propageren van item waarden, bron is opbouw, doel niet");
                        }
                    }
                }
            }

            // The object type of the source class supplies the item ids of the location and
            // relative location.
            DhDbObjectType autocadlokatie = AldeRenDictionary.ObjectType(bron.Klasse);

            DhItem locatieItem = bron.Items[autocadlokatie.LokatieGuid];
            if (locatieItem != null)
            {
                //Er bestaan nog geen doellocaties; kopier ze
                if (doel.Items[autocadlokatie.LokatieGuid] == null)
                {
                    DhItem doelLocatieItem = locatieItem.Copy() as DhItem;
                    doel.Items.Add(doelLocatieItem);
                    doelLocatieItem.WijzigStatus = eWijzigStatus.DhNieuw;
                }
            }
            DhItem relatieveLocatieItem = bron.Items[autocadlokatie.RelatieveLokatieGuid];
            if (relatieveLocatieItem != null)
            {
                //Er bestaan nog geen doellocaties; kopier ze
                if (doel.Items[autocadlokatie.RelatieveLokatieGuid] == null)
                {
                    DhItem doelRelatieveLocatieItem = relatieveLocatieItem.Copy() as DhItem;
                    doel.Items.Add(doelRelatieveLocatieItem);
                    doelRelatieveLocatieItem.WijzigStatus = eWijzigStatus.DhNieuw;
                }
            }
        }

        /// <summary>
        /// The source value is checked against each of the target's four ranges; null ranges pass.
        /// Unlike VoldoetWaardeAanBereik there is no filter on value type here.
        /// </summary>
        private static bool VoldoetAanBereik(DhItemEigenschap bronEigenschap, DhItemEigenschap doelEigenschap)
        {
            if (!VoldoetAanBereikType(doelEigenschap.AbsoluutBereik, bronEigenschap)) return false;
            if (!VoldoetAanBereikType(doelEigenschap.BouwkundigBereik, bronEigenschap)) return false;
            if (!VoldoetAanBereikType(doelEigenschap.CourantBereik, bronEigenschap)) return false;
            if (!VoldoetAanBereikType(doelEigenschap.DynamischBereik, bronEigenschap)) return false;

            return true;
        }

        private static bool VoldoetAanBereikType(DhBereik bereik, DhItemEigenschap bronEigenschap)
        {
            if (bereik != null && !bereik.VoldoetWaarde(bronEigenschap.Waarde, bronEigenschap.WaardeType)) return false;
            return true;
        }

        /// <summary>
        /// Verwijder een default instantie.
        /// </summary>
        /// <param name="opbouwItem"></param>
        /// <param name="instantie"></param>
        public static void VerwijderDefaultInstantie(DhItemOpbouw opbouwItem, DhInstantie instantie)
        {
            // Only VerwijderDefault is called; nothing in this method wipes the instance.
            opbouwItem.VerwijderDefault(instantie.ObjectId);
        }

        /// <summary>
        /// Verwijder de instantie instantie uit het gegeven magazijn.
        /// </summary>
        /// <param name="InstantieID"></param>
        /// <param name="InstantiesModel"></param>
        public static bool WisInstantie(Guid InstantieID, DhInstantiesModel InstantiesModel)
        {
            // Returns false without a model, and refuses when HeeftSubInstantieInstanties reports
            // sub-instances, removing nothing. Otherwise every instance of the tree from
            // GeefInstantieBoom is removed, and also dropped from ms_EnkelvoudigBOInstanties.
            if (InstantiesModel == null)
            {
                return false;
            }

            if (InstantiesModel.HeeftSubInstantieInstanties(InstantieID)) return false;
            DhBasisGuidLijst Boom = InstantiesModel.GeefInstantieBoom(InstantieID);
            foreach (Guid GID in Boom)
            {
                InstantiesModel.VerwijderInstantie(GID);
                ms_EnkelvoudigBOInstanties.Remove(GID);
            }
            return true;
        }

        /// <summary>
        /// Verwijder de instantie instantie uit het huidige project.
        /// </summary>
        /// <param name="InstantieID"></param>
        /// <returns></returns>
        public static bool WisInstantie(Guid InstantieID)
        {
            // Uses the project warehouse, so Zoektocht must be initiated.
            return WisInstantie(InstantieID, Zoektocht.ProjectMagazijn);
        }

        /// <summary>
        /// Programmatische hook. Gooit een event als een nieuwe instantie aangemaakt wordt
        /// </summary>
        public static void InitieerGebouwModelHook()
        {
            // Each call adds another handler to the static event, so the handler would run once
            // per call; the hook should be installed once.
            DhInstantiesModel.MaakInstantieEvent += new DhInstantiesModel.MaakInstantieCallback(DhInstantieManagerMaakInstantieCallback.MaakInstatieProcedure);
        }
        /// <summary>
        /// Switch read by both cache helpers; when false every validity question goes to the
        /// search.
        /// </summary>
        private static Boolean GebruikBepaalGeldigheidVanInstantieCache { get; set; } = true;
        /// <summary>
        /// Concurrent dictionary keyed by the full parameter set; entries are never removed in this
        /// class, so a result stays valid for the rest of the process.
        /// </summary>
        static ConcurrentDictionary<BepaalGeldigheidVanInstantieParameters, bool> ms_BepaalGeldigheidVanInstantieCache = new ConcurrentDictionary<BepaalGeldigheidVanInstantieParameters, bool>();

        /// <summary>
        /// Cache key for a validity question. Two keys are equal when build-up deelobject, build-up
        /// item and BO id match, the pre-selections match position by position with the same sign,
        /// term and deelobject ids in any order, and the instance deelobject ids match as a set.
        /// </summary>
        [DebuggerDisplay("OpbouwDO={OpbouwDeelObjectId}, OpbouwItem={OpbouwItemId}, InstantieBronBOId={InstantieBronBOId}, InstantieDeelObjecten=#{InstantieDeelObjecten.Count()}={InstantieDeelObjecten[0]},{InstantieDeelObjecten[1]},{InstantieDeelObjecten[2]},{InstantieDeelObjecten[3]}{InstantieDeelObjecten[4]}, PreDOSelectie={PreDOSelectie.Count()}")]
        private class BepaalGeldigheidVanInstantieParameters
        {
            /// <summary>
            /// The instance deelobject ids are copied into a new list, while the pre-selection list
            /// is kept by reference, so it must not be changed while the key sits in the cache.
            /// </summary>
            public BepaalGeldigheidVanInstantieParameters(Guid opbouwDeelObjectId, Guid opbouwItemId, List<DOSel> preSelectieDOs, Guid bronVerwijzing, DhBasisGuidLijst dhGuidLijst)
            {
                OpbouwDeelObjectId = opbouwDeelObjectId;
                OpbouwItemId = opbouwItemId;
                PreDOSelectie = preSelectieDOs;
                InstantieBronBOId = bronVerwijzing;
                InstantieDeelObjecten = new List<Guid>();
                foreach (Guid guid in dhGuidLijst)
                {
                    InstantieDeelObjecten.Add(guid);
                }

            }

            public Guid OpbouwDeelObjectId { get; private set; }
            public Guid OpbouwItemId { get; private set; }
            public List<DOSel> PreDOSelectie { get; private set; }
            public Guid InstantieBronBOId { get; private set; }
            public List<Guid> InstantieDeelObjecten { get; private set; }

            /// <summary>
            /// Counts are compared before containment, so a list cannot pass only by being a
            /// superset of the other.
            /// </summary>
            public override Boolean Equals(Object obj)
            {
                BepaalGeldigheidVanInstantieParameters x = (BepaalGeldigheidVanInstantieParameters)obj;
                if (!OpbouwDeelObjectId.Equals(x.OpbouwDeelObjectId)) return false;
                if (!OpbouwItemId.Equals(x.OpbouwItemId)) return false;

                if (PreDOSelectie == null != (x.PreDOSelectie == null)) return false;
                if (PreDOSelectie != null)
                {
                    if (PreDOSelectie.Count() != x.PreDOSelectie.Count()) return false;
                    for (Int32 i = 0; i < PreDOSelectie.Count(); i++)
                    {
                        DOSel LinkerSel = PreDOSelectie[i];
                        DOSel RechterSel = x.PreDOSelectie[i];
                        if (LinkerSel.IsNegatief != RechterSel.IsNegatief) return false;
                        if (LinkerSel.Term != RechterSel.Term) return false;
                        List<Guid> RechterSelIDs = RechterSel.DOs.Select(d => d.ID).ToList();
                        if (RechterSelIDs.Count() != LinkerSel.DOs.Count()) return false;
                        if (!LinkerSel.DOs.Select(g => g.ID).All(RechterSelIDs.Contains)) return false;
                    }
                }
                if (!InstantieBronBOId.Equals(x.InstantieBronBOId)) return false;
                if (InstantieDeelObjecten.Count() != x.InstantieDeelObjecten.Count()) return false;
                if (!InstantieDeelObjecten.All(x.InstantieDeelObjecten.Contains)) return false;
                return true;
            }
            /// <summary>
            /// XOR-combining makes the hash independent of the order of the deelobject ids and
            /// pre-selection entries, as Equals compares those ids without regard to order.
            /// </summary>
            public override Int32 GetHashCode()
            {
                Int32 Code = OpbouwItemId.GetHashCode() ^ OpbouwDeelObjectId.GetHashCode() ^ InstantieBronBOId.GetHashCode();
                foreach (Guid g in InstantieDeelObjecten)
                {
                    Code = Code ^ g.GetHashCode();
                }
                if (PreDOSelectie != null)
                {
                    foreach (DOSel x in PreDOSelectie)
                    {
                        foreach (DOInfo y in x.DOs)
                        {
                            Code = Code ^ y.ID.GetHashCode();
                        }
                        Code = Code ^ x.IsNegatief.GetHashCode();
                        Code = Code ^ x.Term.GetHashCode();
                    }
                }
                return Code;
            }
        }
    }
}
