/*
 * Answers questions about instances of the shared GebouwModel for the building check currently
 * selected in BouwbesluitType: which property names are relevant, whether an instance counts as
 * decisive, and whether it appears in that check's tree. The building-check value selects
 * per-check code in switch statements. Each FilterIn method chains tests on a single toon flag,
 * and a final Vluchtroute test can turn any true result into false.
 * BerekenBelemmeringenEnOverstekken maps an instance to the Ruimte instances it touches. For each
 * kozijn of those rooms it collects Belemmering and Overstek voorzieningen through
 * GeefBelemmeringenEnOverstekken and hands them to RegelgevingDienst. Housekeeping routines work
 * over every instance in the model: they clear measurement data, apply plus filters or prune
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.IO;
using System.Diagnostics;

using LorsaLin;
using DorviNo;
using DhDbData;
using DhGebouwModel;
using TorleVel;
using DhObject;
using DhImport;
using DhGeometrie;
using DhGeometrieBewerkingen;

namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        /// <summary>
        /// Deze routine is bedoeld voor het tonen van een relevanteeigenschappen scherm.
        /// </summary>
        public List<string> GeefRelevanteEigenschappen(Guid instantieId, BouwbesluitTypeEnum toets)
        {
            // Starts as an empty list, so a toets that no case handles (EPA, for example) returns
            // an empty list rather than null.
            List<string> relevanteEigenschappen = new List<string>();
            switch (toets)
            {
                // Gebouw, ISSO51, Circulariteit and EBuddy all share the general set of relevant
                // properties; only the cases below use a set specific to their check.
                case BouwbesluitTypeEnum.Gebouw:
                case BouwbesluitTypeEnum.ISSO51:
                case BouwbesluitTypeEnum.Circulariteit:
                case BouwbesluitTypeEnum.EBuddy:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappen(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Gebieden:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenGebieden(GebouwModel, instantieId);
                    break;
                // The three EPG-related checks share one property set. Keep this case list in step
                // with ToonInstantie, where ISSO51 is filtered like EPG even though its properties
                // come from the general set above.
                case BouwbesluitTypeEnum.EPG:
                case BouwbesluitTypeEnum.EPGBestaand:
                case BouwbesluitTypeEnum.NTA8800:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenEPG(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Brand:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenBrand(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Daglicht:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenDaglicht(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Geluid:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenGeluid(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Spui:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenSpui(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Ventilatie:
                    relevanteEigenschappen = RegelgevingDienst.GeefRelevanteEigenschappenVentilatie(GebouwModel, instantieId);
                    break;
            }
            return relevanteEigenschappen;
        }

        /// <summary>
        /// Decides whether an instance is decisive for any check that matters now. With
        /// BouwbesluitType Brand the list is [Gebouw, Brand]. With Gebouw active, every entry in
        /// ActieveBouwbesluitToetsen is tried instead.
        /// </summary>
        public bool IsInstantieBepalend(Guid instantieId)
        {
            bool instantieBepalend = false;
            List<BouwbesluitTypeEnum> selectieLijst = new List<BouwbesluitTypeEnum>();
            // The Gebouw view covers all active checks, so it inherits every one of them. A
            // specific check is combined only with Gebouw.
            if (BouwbesluitType == BouwbesluitTypeEnum.Gebouw)
            {
                selectieLijst.AddRange(ActieveBouwbesluitToetsen);
            }
            else
            {
                selectieLijst.Add(BouwbesluitTypeEnum.Gebouw);
                selectieLijst.Add(BouwbesluitType);
            }
            // The loop condition stops at the first check that reports the instance as decisive.
            // Later checks are then not evaluated.
            for (int i = 0; !instantieBepalend && i < selectieLijst.Count; i++)
                instantieBepalend = IsInstantieBepalend(instantieId, selectieLijst[i]);

            return instantieBepalend;
        }

        /// <summary>
        /// Returns false only when a relevant property exists on the instance but its Waarde is
        /// null. Properties the instance lacks are passed over, and an empty relevance list gives
        /// true.
        /// </summary>
        public bool HebbenAlleRelevanteEigenschappenWaarde(Guid instantieId)
        {
            List<string> relevanteEigenschappen = GeefAlleRelevanteEigenschappen(instantieId);
            bool hebbenAllen = true;
            // The hebbenAllen guard ends the scan at the first property that exists without a
            // value.
            for (int i = 0; hebbenAllen && i < relevanteEigenschappen.Count; i++)
            {
                // The outer null test makes the scan skip names that do not resolve to a property
                // of this instance.
                if (GebouwModel.GeefInstantieEigenschap(instantieId, relevanteEigenschappen[i]) != null)
                    if (GebouwModel.GeefInstantieEigenschap(instantieId, relevanteEigenschappen[i])?.Waarde == null)
                    {
                        hebbenAllen = false;
                    }
            }

            return hebbenAllen;
        }

        /// <summary>
        /// Finds the CAD drawing file name through the first GBO of the building object. It
        /// deserializes that GBO's location measurement XML and takes the Bestandsnaam of the first
        /// item. Without a GBO or without measurement data the result is string.Empty.
        /// </summary>
        public string GeefBestandsnaamCADTekening()
        {
            string bestandsnaam = string.Empty;
            DhBasisGuidLijst gboObjecten = GeefGboObjecten(GeefGebouwObject());
            if (gboObjecten.Count > 0)
            {
                // Only the first GBO is used, even when the building object has several.
                Guid gebouwGboId = gboObjecten[0];
                string lokatieMeetData = GebouwModel.GeefInstantieLokatieMeetData(gebouwGboId);
                // An absent or empty measurement string leaves the result at string.Empty, and no
                // deserialization is attempted.
                if (lokatieMeetData != null && lokatieMeetData.Length > 0)
                {
                    // Item1 of the deserialized tuple holds the measured items; only the first
                    // item's file name is returned.
                    var optelitems = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(lokatieMeetData).Item1.ToList();
                    bestandsnaam = optelitems.First().Bestandsnaam;
                }
            }
            return bestandsnaam;
        }

        /// <summary>
        /// Recalculates obstructions and overhangs for every kozijn affected by a change to
        /// instantieId. The instance is first mapped to a set of Ruimte ids (actueleZones). Each
        /// room's kozijnen are then handed to RegelgevingDienst, and the method returns true when
        /// any of those calculations returns true.
        /// </summary>
        public bool BerekenBelemmeringenEnOverstekken(Guid instantieId)
        {
            bool heeftBelemmeringenOfOverstekken = false;
            DhBasisGuidLijst actueleZones = new DhBasisGuidLijst();
            // A changed room is its own only affected zone.
            if (GebouwModelDataExtractor.IsRuimte(GebouwModel, instantieId))
            {
                actueleZones.Add(instantieId);
            }
            else if (GebouwModelDataExtractor.IsBelemmering(GebouwModel, instantieId) || GebouwModelDataExtractor.IsOverstek(GebouwModel, instantieId))
            {
                // Voer gewijzigde belemmering in in tabel actueleZones
                actueleZones.AddRange(GebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.Ruimte));
                // No rooms are linked directly, so the belemmering or overstek is reached through
                // construction instances. The rooms come from each linked BouwdeelConstructie
                // instead.
                if (actueleZones.Count <= 0)
                {
                    // Gewijzigde bel/ovst is in constructie instatie, nu actuele zones bepalen
                    // Eerst ruimten op basis van constructie instantie
                    DhBasisGuidLijst constructieInstanties = GebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.BouwdeelConstructie);
                    foreach (Guid constructieInstantieId in constructieInstanties)
                    {
                        actueleZones.AddRange(GebouwModel.GeefSubInstantieInstanties(constructieInstantieId, DhDbKlasseEnum.Ruimte));
                    }
                }
            }
            else if (ZijnKozijnen(instantieId))
            {
                // A kozijn affects the rooms of its constructions as well as the rooms linked to
                // it directly; BepaalRuimten resolves rooms the same way. Other instance types
                // leave actueleZones empty, and the method then returns false.
                DhBasisGuidLijst constructieInstanties = GebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.BouwdeelConstructie);
                foreach (Guid constructieInstantieId in constructieInstanties)
                {
                    actueleZones.AddRange(GebouwModel.GeefSubInstantieInstanties(constructieInstantieId, DhDbKlasseEnum.Ruimte));
                }
                actueleZones.AddRange(GebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.Ruimte));
            }
            foreach (Guid wijzigRuimteId in actueleZones)
            {
                // Outside zones are skipped, so their kozijnen are never recalculated.
                if (!GebouwModelDataExtractor.IsBuiten(GebouwModel, wijzigRuimteId))
                {
                    DhBasisGuidLijst belemmeringen, overstekken;
                    // Voorzieningen of the room itself serve as the fallback for kozijnen that
                    // have none of their own. The boolean result is not needed because empty lists
                    // are passed on as they are.
                    GeefBelemmeringenEnOverstekken(wijzigRuimteId, out belemmeringen, out overstekken);

                    DhBasisGuidLijst kozijnen;
                    kozijnen = GebouwModelDataExtractor.GeefKozijnen(GebouwModel, wijzigRuimteId);
                    foreach (Guid kozijnId in kozijnen)
                    {
                        DhBasisGuidLijst kozijnBelemmeringen, kozijnOverstekken;
                        // A kozijn whose constructions carry their own belemmeringen or
                        // overstekken is calculated with those lists. Otherwise the room-level
                        // lists from above are used.
                        if (GeefBelemmeringenEnOverstekken(kozijnId, out kozijnBelemmeringen, out kozijnOverstekken))
                        {
                            
                            // heeftBelemmeringenOfOverstekken is only ever set, never cleared, and
                            // the loop keeps running after a true result, so every kozijn is
                            // recalculated and any single true makes the method return true.
                            bool bv = RegelgevingDienst.BerekenBelemmeringenEnOverstekken(GebouwModel, kozijnId, kozijnBelemmeringen, kozijnOverstekken);
                            if (bv)
                                heeftBelemmeringenOfOverstekken = true;
                        }
                        
                        else if (RegelgevingDienst.BerekenBelemmeringenEnOverstekken(GebouwModel, kozijnId, belemmeringen, overstekken))
                        {
                            heeftBelemmeringenOfOverstekken = true;

                        }
                        
                    }
                }
            }
            return heeftBelemmeringenOfOverstekken;
        }

        /// <summary>
        /// Gathers Voorziening sub-instances and sorts them into Belemmeringen and Overstekken.
        /// Both out lists are always new instances. The method returns true when at least one list
        /// is non-empty; unsupported instance types give two empty lists and false.
        /// </summary>
        public bool GeefBelemmeringenEnOverstekken(Guid InstantieId,
                                                   out DhBasisGuidLijst Belemmeringen,
                                                   out DhBasisGuidLijst Overstekken)
        {
            Belemmeringen = new DhBasisGuidLijst();
            Overstekken = new DhBasisGuidLijst();
            DhBasisGuidLijst gevonden = new DhBasisGuidLijst();
            if (GebouwModelDataExtractor.IsKozijn(GebouwModel, InstantieId))
            {
                // A kozijn has no voorzieningen of its own here, so they are collected from every
                // BouwdeelConstructie linked to it.
                DhBasisGuidLijst bouwdelen = GebouwModel.GeefBouwdeelConstructies(InstantieId); // instanties die gekoppeld zijn aan het kozijn
                foreach (Guid bouwdeelId in bouwdelen)
                {
                    gevonden.AddRange(GebouwModel.GeefInstantieSubInstanties(bouwdeelId, DhDbKlasseEnum.Voorziening));
                }
            }
            else if (GebouwModel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.Ruimte ||
                     GebouwModel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.BouwdeelConstructie)
            {
                // For a Ruimte or a BouwdeelConstructie, the direct Voorziening sub-instances form
                // the candidate list.
                gevonden = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Voorziening);
            }
            for (int i = 0; i < gevonden.Count; i++)
            {
                // The two tests are independent, so a voorziening that is both a belemmering and
                // an overstek is added to both lists.
                if (GebouwModelDataExtractor.IsBelemmering(GebouwModel, gevonden[i]))
                {
                    Belemmeringen.Add(gevonden[i]);
                }
                if (GebouwModelDataExtractor.IsOverstek(GebouwModel, gevonden[i]))
                {
                    Overstekken.Add(gevonden[i]);
                }
            }
            return (Belemmeringen.Count > 0 || Overstekken.Count > 0);
        }

        public bool IsRuimte(Guid InstantieId)
        {
            return GebouwModelDataExtractor.IsRuimte(GebouwModel, InstantieId);
        }

        /// <summary>
        /// Treats both ordinary kozijnen and binnendeur kozijnen as kozijnen for mapping instances
        /// to rooms.
        /// </summary>
        public bool ZijnKozijnen(Guid InstantieId)
        {
            return (GebouwModelDataExtractor.IsKozijn(GebouwModel, InstantieId) ||
                    GebouwModelDataExtractor.IsBinnendeurKozijn(GebouwModel, InstantieId));
        }

        /// <summary>
        /// Maps an instance to the Ruimte ids it affects. A room maps to itself. A kozijn maps to
        /// the rooms of its BouwdeelConstructies followed by the rooms linked to it directly. Any
        /// other type gives an empty list.
        /// </summary>
        public DhBasisGuidLijst BepaalRuimten(Guid InstantieId)
        {
            DhBasisGuidLijst actuleRuimten = new DhBasisGuidLijst();

            if (IsRuimte(InstantieId))
            {
                actuleRuimten.Add(InstantieId);
            }
            else if (ZijnKozijnen(InstantieId))
            {
                DhBasisGuidLijst instanties;
                instanties = GebouwModel.GeefSubInstantieInstanties(InstantieId, DhDbKlasseEnum.BouwdeelConstructie);

                for (int i = 0; i < instanties.Count; i++)
                {
                    DhBasisGuidLijst constructieavv;
                    constructieavv = GebouwModel.GeefSubInstantieInstanties(instanties[i], DhDbKlasseEnum.Ruimte);
                    actuleRuimten.AddRange(constructieavv);
                }
                actuleRuimten.AddRange(GebouwModel.GeefSubInstantieInstanties(InstantieId, DhDbKlasseEnum.Ruimte));
            }
            return actuleRuimten;
        }

        /// <summary>
        /// Calls to this method take place only in builds that define the DEBUG_UIT symbol;
        /// elsewhere they are left out entirely.
        /// </summary>
        [Conditional("DEBUG_UIT")]
        private void ProjectModelOpschonen()
        {
            // Walks every instance and removes those with no deel objects and those whose deel
            // objects are all kenmerk entries. For the rest it reads the location measurement
            // data.
            DhBasisGuidLijst instanties = GebouwModel.GeefAlleInstanties();
            for (int i = 0; i < instanties.Count; i++)
            {
                Guid id = instanties[i];
                // instnatie bij algemene file
                DhInstantie instantie = GebouwModel.GeefInstantie(id);
                if (instantie != null)
                {
                    // Instances that resolve to null are skipped without any change.
                    DhDbObjectenLijst doLijst = instantie.GeefDeelObjecten(); // items en files
                    if (doLijst.Count == 0)
                    {
                        // instantie zonder items, doen we niets mee
                        GebouwModel.VerwijderInstantie(id);
                        continue;
                    }
                    else
                    {
                        // kijken of er wat aan informatie bij hoort
                        int intAntalInformatieIds = 0;
                        int intAntalTerugplaatsIds = 0;
                        // Splits the deel objects into kenmerk entries and other entries. Only the
                        // count of other entries decides what happens next.
                        for (int itemIndex = 0; itemIndex < doLijst.Count; itemIndex++)
                        {
                            if (doLijst[itemIndex].IsKenmerk)
                            {
                                intAntalTerugplaatsIds++;
                            }
                            else
                            {
                                intAntalInformatieIds++;
                            }
                        }
                        // Example: three deel objects, all IsKenmerk, give counts of 3 and 0, so
                        // the instance is removed. A single non-kenmerk object keeps it.
                        if (intAntalInformatieIds == 0)
                        {
                            // Niets gedaan met de optelitem maar waarschijnlijk wel informatie in het meetflex
                            GebouwModel.VerwijderInstantie(id);
                            continue;
                        }
                        else
                        {
                            // Informatie id's van MeetData/Lokatie
                            String strLokatie = GebouwModel.GeefInstantieLokatieMeetData(id);
                            // A null deserialization result or an empty item list skips the file
                            // checks.
                            var GeometrieElementenGemeten = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(strLokatie);
                            if (GeometrieElementenGemeten != null)
                            {
                                var items = GeometrieElementenGemeten.Item1.ToList();
                                if (items.Count() > 0)
                                {
                                    foreach (var item in items)
                                    {
                                        var file = new FileInfo(item.Bestandsnaam);
                                        bool toegang = file.Exists; // Check to see that the file was created.
                                    }
                                }
                            }

                        }
                    }
                }

            }
        }


        /// <summary>
        /// Removes all MeetFlex measurement data from the open model. Where the cleared property is
        /// the location property of its instance's object type, that instance's location is reset
        /// to an empty 0D element as well. Without an opened model nothing happens.
        /// </summary>
        private void OpruimenAlleMetingen()
        {
            if (!HeeftModelGeopend)
                return;

            List<DhInstantie> instanties = new List<DhInstantie>();
            // Collects every instance object first so the query below can run over their items in
            // a single pass.
            for (int i = 0; i < GebouwModel.GeefAlleInstanties().Count; i++)
            {
                Guid InstantieId = GebouwModel.GeefAlleInstanties()[i];
                instanties.Add(GebouwModel.GeefInstantie(InstantieId));
            }

            // ToList fixes the selection of properties that hold measurement data before any of
            // them is changed in the loop.
            List<DhItemEigenschap> itemEigenschappen =
                (from instantie in instanties
                 from DhItemEigenschap item in instantie.Items.OfType<DhItemEigenschap>()
                 where !string.IsNullOrEmpty(item.MeetFlexData)
                 select item).ToList();

            foreach (DhItemEigenschap itemEigenschap in itemEigenschappen)
            {
                itemEigenschap.MeetFlexData = string.Empty;
                // Marks the property as changed so the cleared value is treated as a modification.
                itemEigenschap.WijzigStatus = eWijzigStatus.DhGewijzigd;
                // The instance is two levels up the ownership chain from the item property. The
                // as-cast leaves instantie null for any other kind of owner, and the location step
                // is then skipped.
                DhInstantie instantie = itemEigenschap.Ouder.Ouder as DhInstantie;
                if (instantie != null)
                {
                    DhDbObjectType objectType = AldeRenDictionary.ObjectType(instantie.Klasse);
                    if (objectType != null)
                    {
                        Guid lokatieVanInstantie = objectType.LokatieGuid;
                        // Guid.Empty means the object type has no location property, so no
                        // location is reset.
                        if (lokatieVanInstantie != Guid.Empty)
                        {
                            // The location is reset only when the cleared property is the one
                            // registered as this type's location. Clearing other measurement
                            // properties leaves the geometry as it is.
                            if (lokatieVanInstantie == itemEigenschap.ObjectId)
                            {
                                GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, new DhGe0DElement());
                            }
                        }
                    }
                }
            }
            // Flags the whole model as changed once every property has been processed. This
            // happens even when no property held measurement data.
            WijzigStatus = true;
        }

        /// <summary>
        /// preventieve fix ivm plusfilters
        /// </summary>
        private void ProjectModelPlusFiltersToepassen()
        {
            // Applies InstantieManager.PasPlusfilterToe, with false as its second argument, to
            // each instance that GeefInstantie resolves; ids that resolve to null are skipped.
            DhBasisGuidLijst instanties = GebouwModel.GeefAlleInstanties();
            for (int i = 0; i < instanties.Count; i++)
            {
                Guid id = instanties[i];
                // instanties bij algemene file
                DhInstantie instantie = GebouwModel.GeefInstantie(id);
                if (instantie != null)
                {
                    InstantieManager.PasPlusfilterToe(instantie, false);
                }
            }
        }

        /// <summary>
        /// Decides whether an instance appears in the tree for the active check. The instance and
        /// its parent are passed to the matching filter, and Brand also receives the ruimtegroep.
        /// Circulariteit, EBuddy and types not listed, such as Gebouw, keep the default of true and
        /// show every instance.
        /// </summary>
        public bool ToonInstantie(Guid instantieId, Guid parentInstantieId, Guid ruimtegroepId)
        {
            bool toon = true;
            switch (BouwbesluitType)
            {
                case BouwbesluitTypeEnum.Gebieden:
                    toon = FilterInGebieden(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.EPG:
                case BouwbesluitTypeEnum.EPGBestaand:
                case BouwbesluitTypeEnum.ISSO51:
                case BouwbesluitTypeEnum.NTA8800:
                    toon = FilterInEPG(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.EPA:
                    toon = FilterInEPA(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.Brand:
                    toon = FilterInBrand(instantieId, parentInstantieId, ruimtegroepId);
                    break;
                case BouwbesluitTypeEnum.Daglicht:
                    toon = FilterInDaglicht(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.Geluid:
                    toon = FilterInGeluid(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.Spui:
                    toon = FilterInSpui(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.Ventilatie:
                    toon = FilterInVentilatie(instantieId, parentInstantieId);
                    break;
                case BouwbesluitTypeEnum.Circulariteit:
                    break;
                case BouwbesluitTypeEnum.EBuddy:
                    break;
            }
            return toon;
        }

        /// <summary>
        /// Builds the EPG view in stages. Each stage runs only while toon is still false.
        /// Energy-performance groups, the building and GBOs are always shown, and so is a
        /// gebruiksfunctie or bouwwerk-geen-gebouw-zijnde that sits directly under a rekenzone.
        /// After that the instance type decides, and vluchtroutes are hidden at the end.
        /// </summary>
        private bool FilterInEPG(Guid instantieId, Guid parentInstantieId)
        {
            bool toon = RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId);
            if (!toon)
            {
                if (RegelgevingDienst.IsGebouw(GebouwModel, instantieId) || RegelgevingDienst.IsGBO(GebouwModel, instantieId))
                {
                    toon = true;
                }
            }
            if (!toon)
            {
                // extra filter om de zzp-"gebruiksfuncties" te tonen
                if (parentInstantieId != Guid.Empty && RegelgevingDienst.IsRekenzone(GebouwModel, parentInstantieId))
                {
                    if (GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(GebouwModel, instantieId))
                    {
                        toon = true;
                    }
                }
            }

            if (!toon)
            {
                // A Verdieping-typed instance is shown only when it is not a gebruiksfunctie, a
                // bouwwerk geen gebouw zijnde or a brandcompartiment. Those share the Verdieping
                // type but are excluded here.
                if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Verdieping)
                {
                    if (!GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId) && !GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(GebouwModel, instantieId) && !GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantieId))
                    {
                        toon = true;
                    }
                }
                else if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimte ||
                         GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimtedeel ||
                         GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Schil ||
                         GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Voorziening)
                {
                    toon = true;
                    // A room is normally shown, but under a restgebied parent its verwarmd
                    // property decides. For example, an unheated room in a restgebied is hidden.
                    if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimte)
                    {
                        if (parentInstantieId != Guid.Empty && GebouwModelDataExtractor.IsRestgebied(GebouwModel, parentInstantieId))
                        {
                            toon = GebouwModelDataExtractor.GeefEigenschapVerwarmd(GebouwModel, instantieId);
                        }
                    }
                }
                else if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BouwdeelConstructie)
                {
                    // A construction linked to fewer than two rooms is shown. With two or more
                    // rooms it is hidden only when IsBinnenConstructie holds, and an installation
                    // construction is shown in every case. For example, an inner wall between two
                    // rooms is hidden unless it is an installation construction.
                    if (GebouwModel.GeefSubInstantieInstanties(instantieId, DhDbKlasseEnum.Ruimte).Count < 2)
                    {
                        toon = true;
                    }
                    else
                    {
                        if (GebouwModelDataExtractor.IsBinnenConstructie(GebouwModel, instantieId))
                        {
                            // Constructies waarbij de zones aan weerszijde verwarmd worden, niet opnemen
                            toon = false;
                        }
                        else
                        {
                            toon = true;
                        }
                    }
                    if (!toon)
                    {
                        if (GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, instantieId))
                        {
                            toon = true;
                        }
                    }
                }
                else if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Kozijn)
                {
                    // A kozijn with fewer than two rooms above it is shown. Otherwise it is hidden
                    // when it is a binnenkozijn or binnenschil. A hidden kozijn is shown after all
                    // when its parent is an installation construction or a Ruimte.
                    if (GebouwModelDataExtractor.GeefAlleRuimtesNaarBoven(GebouwModel, instantieId).Count < 2)
                    {
                        toon = true;
                    }
                    else
                    {
                        toon = (!GebouwModelDataExtractor.IsBinnenKozijn(GebouwModel, instantieId)) && (!GebouwModelDataExtractor.IsBinnenSchil(GebouwModel, instantieId));
                    }
                    if (!toon)
                    {
                        if (parentInstantieId != Guid.Empty)
                        {
                            if (GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, parentInstantieId) ||
                                GebouwModel.GeefInstantieType(parentInstantieId) == DhDbKlasseEnum.Ruimte)
                            {
                                toon = true;
                            }
                        }
                    }
                }
                else if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Aggegatie)
                {
                    // Aggregations are always shown; any instance type not handled above stays
                    // hidden.
                    toon = true;
                }
            }
            // Vluchtwegen moeten uitgeschakeld worden
            if (toon && RegelgevingDienst.IsVluchtroute(GebouwModel, instantieId))
            {
                toon = false;
            }
            return toon;
        }

        /// <summary>
        /// EPA delegates to FilterInEPG, so any change to the EPG filter also changes EPA.
        /// </summary>
        private bool FilterInEPA(Guid instantieId, Guid parentInstantieId)
        {
            // zelfde als EPG, daar alleen rekengebieden worden gepland.
            return FilterInEPG(instantieId, parentInstantieId);
        }

        /// <summary>
        /// Starts by showing the instance and then hides, in order, restgebieden, functiegebieden,
        /// energy-performance groups, brandcompartimenten, installation constructions and
        /// vluchtroutes. A gebruiksfunctie on a Verdieping is kept only for four function kinds.
        /// </summary>
        private bool FilterInGeluid(Guid instantieId, Guid parentInstantieId)
        {
            bool toon = true;
            toon = !IsInstantie(instantieId, "bouwbesluitgebied", "restgebied", "", "");
            if (toon)
            {
                toon = !IsInstantie(instantieId, "bouwbesluitgebied", "functiegebied", "", "");
            }
            if (toon)
            {
                toon = !RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId);
            }
            if (toon)
            {
                toon = !GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantieId);
            }
            if (toon)
            {
                if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BouwdeelConstructie)
                {
                    toon = !GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, instantieId);
                    if (toon)
                    {
                        if (GebouwModel.GeefInstantieSubInstanties(instantieId, DhDbKlasseEnum.Kozijn).Count > 0)
                        {

                            toon = true;
                        }
                    }
                }
            }
            if (toon)
            {
                if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Kozijn)
                {
                    // instantie is een kozijn, tonen ?
                    if (GebouwModelDataExtractor.IsBuitenKozijn(GebouwModel, instantieId) || GebouwModelDataExtractor.IsBuitenSchil(GebouwModel, instantieId))
                    {
                        toon = true;
                    }
                }
            }
            // A gebruiksfunctie is shown only for a woon-, gezondheidszorg- or onderwijsfunctie,
            // or a bijeenkomstfunctie for kinderopvang. For example, a kantoorfunctie fails all
            // four tests and is hidden.
            if (toon && GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Verdieping && GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId))
            {
                // tonen indien van toepassing
                toon = false;
                if (GebouwModelDataExtractor.IsWoonfunctie(GebouwModel, instantieId))
                {
                    toon = true;
                }
                else if (RegelgevingDienst.IsBijeenkomstfunctieKinderopvang(GebouwModel, instantieId))
                {
                    toon = true;
                }
                else if (GebouwModelDataExtractor.IsGezondheidszorgfunctie(GebouwModel, instantieId))
                {
                    toon = true;
                }
                else if (GebouwModelDataExtractor.IsOnderwijsfunctie(GebouwModel, instantieId))
                {
                    toon = true;
                }
            }

            if (toon && RegelgevingDienst.IsVluchtroute(GebouwModel, instantieId))
            {
                toon = false;
            }
            return toon;
        }

        /// <summary>
        /// Only Verdieping, Ruimte, BouwdeelConstructie, Kozijn and Aggegatie instances can appear
        /// in the Gebieden view. From those it removes belemmeringen, overstekken,
        /// energy-performance groups, brandcompartimenten, installation constructions and
        /// vluchtroutes.
        /// </summary>
        private bool FilterInGebieden(Guid instantieId, Guid parentInstantieId)
        {
            bool toon = GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Verdieping ||
                        GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Ruimte ||
                        GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BouwdeelConstructie ||
                        GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Kozijn ||
                        GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Aggegatie;

            if (toon)
            {
                // Belemmeringen and overstekken can still carry one of the allowed types, so they
                // are excluded separately here.
                toon = !GebouwModelDataExtractor.IsBelemmering(GebouwModel, instantieId) && !GebouwModelDataExtractor.IsOverstek(GebouwModel, instantieId);
            }
            if (toon)
            {
                toon = !RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId);
            }
            if (toon)
            {
                toon = !GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantieId);
            }
            if (toon)
            {
                toon = !GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, instantieId);
            }
            if (toon)
            {
                if (RegelgevingDienst.IsGebouw(GebouwModel, instantieId) || RegelgevingDienst.IsGBO(GebouwModel, instantieId))
                {
                    toon = true;
                }
            }

            if (toon)
            {
                if (GebouwModelDataExtractor.IsGebruiksfunctie(GebouwModel, instantieId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(GebouwModel, instantieId))
                {
                    toon = true;
                }
            }

            if (toon && RegelgevingDienst.IsVluchtroute(GebouwModel, instantieId))
            {
                toon = false;
            }
            return toon;
        }

        /// <summary>
        /// Shows the instance unless a test in the chain hides it: energy-performance groups,
        /// brandcompartimenten, installation constructions, functiegebieden, belemmeringen or
        /// overstekken, and finally vluchtroutes.
        /// </summary>
        private bool FilterInVentilatie(Guid instantieId, Guid parentInstantieId)
        {
            bool toon = !RegelgevingDienst.IsEnergiePrestatieGroep(GebouwModel, instantieId);
            if (toon)
            {
                toon = !GebouwModelDataExtractor.IsBrandcompartiment(GebouwModel, instantieId);
            }
            if (toon)
            {
                toon = !GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, instantieId);
            }
            if (toon)
            {
                toon = !IsInstantie(instantieId, "bouwbesluitgebied", "functiegebied", "", "");
            }
            if (toon)
            {
                toon = !GebouwModelDataExtractor.IsBelemmering(GebouwModel, instantieId) && !GebouwModelDataExtractor.IsOverstek(GebouwModel, instantieId);
            }
            if (toon)
            {
                if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.BouwdeelConstructie && GebouwModel.GeefInstantieSubInstanties(instantieId, DhDbKlasseEnum.Kozijn).Count > 0)
                {
                    toon = true;
                }
            }
            if (toon)
            {
                if (GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Kozijn || GebouwModel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Aggegatie)
                {
                    toon = false;
                    // The ventilation capacity is looked up under two property names: a total and
                    // a per-metre value.
                    if (GebouwModel.GeefInstantieEigenschap(instantieId, "ventilatiecapaciteit") != null || GebouwModel.GeefInstantieEigenschap(instantieId, "ventilatiecapaciteit per m") != null)
                    {
                        toon = true;
                    }
                    if (!toon)
                    {
                        if (GebouwModelDataExtractor.IsBuitenKozijn(GebouwModel, instantieId) || GebouwModelDataExtractor.IsBuitenSchil(GebouwModel, instantieId))
                        {
                            toon = true;
                        }
                        else
                        {
                            toon = true;
                        }
                    }
                }
            }
            // Vluchtwegen moeten uitgeschakeld worden
            if (toon && RegelgevingDienst.IsVluchtroute(GebouwModel, instantieId))
            {
                toon = false;
            }
            return toon;
        }
    }
}
