/*
 * Replaces parts of a measured frame's build-up with parts taken from a source frame.
 * VerwerkProfielOpbouwSOLRADEXKozijn first sets the profile branch from the source colour. It then
 * collects per-infill data into DhGebouwModelKozijnVerzamelData entries and swaps the grille,
 * window, door, glazing and panel branches, setting each local branch variable to null once it has
 * been replaced. Branches still set after that pass go to ControleerOpDefaultWaardes, which resets
 * each one through ZetOpbouwTerugNaarDefaultOpbouw from a single temporary default "Kozijn"
 * instance that is removed afterwards. Finally the branches are looked up again and the collected
 * values are written onto their instances.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        /// <summary>
        /// Bepaal de SOLRADEX profielen
        /// Haal informatie uit het kozijn
        /// Bepaal de samenstelling per kozijnprofiel aan de hand van de informatie uit het bronkozijn. 
        /// Verzamel deze informatie in een DhGebouwModelKozijnVerzamelData.
        /// Vergelijk deze informatie met de opbouw , het meegegeven meetobject
        /// Vervang de delen in de opbouw waar nodig
        /// </summary>
        private bool VerwerkProfielOpbouwSOLRADEXKozijn(DhInstantie teMetenInstantie, DhInstantie BronKozijn, out List<DhGebouwModelKozijnVerzamelData> kozijnGegevensVerzameld)
        {
            // gedaan turns true as soon as any one replacement succeeds and becomes the return
            // value; it does not say which branches changed.
            bool gedaan = false;
            kozijnGegevensVerzameld = new List<DhGebouwModelKozijnVerzamelData>();
            // This is the build-up tree of the measured instance. Every branch below is found by a
            // substring test on its build-up item name, taking the first match.
            OpbouwboomController.OpbouwTak opbouwboomController = new OpbouwboomController.OpbouwTak(teMetenInstantie, true);
            // If no build-up item name contains "kozijnprofiel", only the profile step is skipped;
            // collection and replacement still run.
            OpbouwboomController.OpbouwTak opbouwTakProfiel = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("kozijnprofiel")).ToList().FirstOrDefault();
            if (opbouwTakProfiel != null)
            {
                // The profile colour is read from the source frame's item with this fixed id. If
                // that item is missing the method returns false at once, before any data is
                // collected, so the out list stays empty and nothing else is touched.
                DhItem itmKleur = BronKozijn.Items[new Guid("4e51d6cd-f2ed-4cb1-a4f9-12f87bb459b5")];
                if (itmKleur == null)
                {
                    return gedaan;
                }
                // A null value skips only the profile replacement; the rest of the method still
                // runs.
                if (itmKleur.Waarde != null)
                {
                    string kleur = itmKleur.Waarde.ToString().ToLower();
                    if (VerwerkOpbouwVervangen(opbouwTakProfiel, teMetenInstantie, kleur))
                    {
                        gedaan = true;
                    }
                }
            }
            // This is the collection pass: nothing is replaced in this loop. It fills
            // kozijnGegevensVerzameld with an entry per infill and per grille, and those entries
            // are used at the end of the method.
            List<DhInstantie> bronKozijnVullingen = GeefOpbouwInstanties(BronKozijn.ObjectId, "vullingen");
            foreach (DhInstantie bronVulling in bronKozijnVullingen)
            {
                // The infill's entry kv also receives the glass data found beneath it, so window,
                // door and fixed infills carry their glass code in their own entry.
                DhGebouwModelKozijnVerzamelData kv = DhGebouwModelKozijnVerzamelData.Add(bronVulling, this, kozijnGegevensVerzameld);
                DhGebouwModelKozijnVerzamelData.LeesGegevensBasis(kv, bronVulling);
                // For window and door infills the glass sits two levels down (infill, then
                // sub-infill, then glass), and grilles may hang on the sub-infill. Glass data is
                // read into kv once for each sub-infill that has glass.
                if ((bronVulling.Naam.ToLower().Contains("raam") || bronVulling.Naam.ToLower().Contains("deur")))
                {
                    List<DhInstantie> bronVullingenVullingen = GeefOpbouwInstanties(bronVulling.ObjectId, "vullingen");
                    foreach (DhInstantie bronVullingVulling in bronVullingenVullingen)
                    {
                        List<DhInstantie> bronRoosters = GeefOpbouwInstanties(bronVullingVulling.ObjectId, "roosters");
                        foreach (DhInstantie bronRooster in bronRoosters)
                        {
                            DhGebouwModelKozijnVerzamelData kr = DhGebouwModelKozijnVerzamelData.Add(bronRooster, this, kozijnGegevensVerzameld);
                            if (kr != null)
                            {
                                DhGebouwModelKozijnVerzamelData.LeesGegevensBasis(kr, bronRooster);
                            }
                        }
                        DhInstantie bronVullingenVullingenGlas = GeefOpbouwInstantie(bronVullingVulling.ObjectId, "vullingen");
                        if (bronVullingenVullingenGlas != null)
                        {
                            DhGebouwModelKozijnVerzamelData.LeesGlasGegevens(kv, bronVullingVulling, bronVullingenVullingenGlas);
                        }
                    }
                }
                // Grilles attached directly to the infill are collected whatever the infill type.
                List<DhInstantie> bronRoostersVanVulling = GeefOpbouwInstanties(bronVulling.ObjectId, "roosters");
                foreach (DhInstantie bronRooster in bronRoostersVanVulling)
                {
                    DhGebouwModelKozijnVerzamelData kr = DhGebouwModelKozijnVerzamelData.Add(bronRooster, this, kozijnGegevensVerzameld);
                    if (kr != null)
                    {
                        DhGebouwModelKozijnVerzamelData.LeesGegevensBasis(kr, bronRooster);
                    }
                }
                // A fixed infill has its glass only one level down, directly beneath the infill
                // itself.
                if (kv.Naam == "vast")
                {
                    DhInstantie bronVullingenVullingenGlas = GeefOpbouwInstantie(bronVulling.ObjectId, "vullingen");
                    if (bronVullingenVullingenGlas != null)
                    {
                        DhGebouwModelKozijnVerzamelData.LeesGlasGegevens(kv, bronVulling, bronVullingenVullingenGlas);
                    }
                }
            }

            // This is the replacement pass. One result controller, set to clear old project
            // instances, is shared by every replacement and default reset in this call.
            ResultaatController OpbouwkeuzeRsCntrllr = new ResultaatController();
            OpbouwkeuzeRsCntrllr.WisOudeProjectInstanties = true;
            // Each branch variable is set to null once its replacement succeeds. Null then means
            // handled: later infills skip that branch, and it is kept out of the default reset
            // below.
            OpbouwboomController.OpbouwTak opbouwTakPaneel = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("panelen")).ToList().FirstOrDefault();
            OpbouwboomController.OpbouwTak opbouwTakGlas = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("beglazing")).ToList().FirstOrDefault();
            OpbouwboomController.OpbouwTak opbouwTakRooster = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("ventilatierooster")).ToList().FirstOrDefault();
            OpbouwboomController.OpbouwTak opbouwTakRaam = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("raam")).ToList().FirstOrDefault();
            OpbouwboomController.OpbouwTak opbouwTakDeur = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("deur")).ToList().FirstOrDefault();
            foreach (DhInstantie bronVulling in bronKozijnVullingen)
            {
                // Only the first grille of each infill is used here, and it is copied into the
                // measured instance's model before replacing. After the first success the grille
                // branch is nulled, so later infills and nested grilles skip it.
                DhInstantie bronRooster = GeefOpbouwInstantie(bronVulling.ObjectId, "roosters");
                if ((bronRooster != null) && (opbouwTakRooster != null))
                {
                    DhInstantie newBronRooster = InstantieManager.MaakInstantie(Zoektocht.Model, bronRooster, DhInstantiesModel.GeefInstantiesModel(teMetenInstantie));
                    if (newBronRooster != null)
                    {
                        if (VervangOpbouwInstantie(opbouwTakRooster, newBronRooster, teMetenInstantie, OpbouwkeuzeRsCntrllr))
                        {
                            gedaan = true;
                            opbouwTakRooster = null;
                        }
                    }
                }
                if (bronVulling.Naam.ToLower().Contains("raam"))
                {
                    // The window key comes from the first collected entry named "raam", which is
                    // not necessarily the entry of this infill.
                    DhGebouwModelKozijnVerzamelData kd = kozijnGegevensVerzameld.Where(x => x.Naam == "raam").ToList().FirstOrDefault();
                    if (opbouwTakRaam != null && kd != null)
                    {
                        // The colour key is taken from the glass code, from "HR" up to the next
                        // space. For example "dubbel HR++ glas" gives "hr++". If "HR" is absent,
                        // the code is skipped.
                        int begin = kd.GlasCode.IndexOf("HR");
                        if (begin >= 0)
                        {
                            string kleur = kd.GlasCode.Substring(begin);
                            begin = kleur.IndexOf(" ");
                            if (begin > 0)
                            {
                                kleur = kleur.Substring(0, begin);
                            }
                            if (!String.IsNullOrEmpty(kleur))
                            {
                                if (VerwerkOpbouwVervangen(opbouwTakRaam, teMetenInstantie, kleur.ToLower()))
                                {
                                    gedaan = true;
                                    // After a successful window replacement, window and glass are
                                    // marked as handled so no separate glazing replacement or
                                    // default reset follows.
                                    opbouwTakGlas = null;
                                    opbouwTakRaam = null;
                                }
                            }
                        }
                    }
                    // Grilles beneath the window's sub-infills follow the same first-success-only
                    // rule as the direct grille above.
                    List<DhInstantie> bronVullingenVan = GeefOpbouwInstanties(bronVulling.ObjectId, "vullingen");
                    foreach (DhInstantie bronVullingVan in bronVullingenVan)
                    {
                        List<DhInstantie> bronVulingenVanVullingRoosters = GeefOpbouwInstanties(bronVullingVan.ObjectId, "roosters");
                        foreach (DhInstantie bronRoosters in bronVulingenVanVullingRoosters)
                        {
                            if ((bronRoosters != null) && (opbouwTakRooster != null))
                            {
                                DhInstantie newBronRooster = InstantieManager.MaakInstantie(Zoektocht.Model, bronRoosters, DhInstantiesModel.GeefInstantiesModel(teMetenInstantie));
                                if (newBronRooster != null)
                                {
                                    if (VervangOpbouwInstantie(opbouwTakRooster, newBronRooster, teMetenInstantie, OpbouwkeuzeRsCntrllr))
                                    {
                                        gedaan = true;
                                        opbouwTakRooster = null;
                                    }
                                }
                            }
                        }
                    }
                }
                // Doors use the fixed key "soleerd" rather than a value read from the source
                // frame.
                if (bronVulling.Naam.ToLower().Contains("deur"))
                {
                    string kleur = "soleerd";
                    if (VerwerkOpbouwVervangen(opbouwTakDeur, teMetenInstantie, kleur))
                    {
                        gedaan = true;
                        opbouwTakDeur = null;
                    }
                }
                // For glass or panels, a third-level infill is used as the glass source when one
                // exists. Without it, the second level is either a panel (its name contains
                // "paneel") or is itself the glass source. A glass source is passed as an instance
                // instead of a key.
                DhInstantie bronVullingVulling = GeefOpbouwInstantie(bronVulling.ObjectId, "vullingen");
                if (bronVullingVulling != null)
                {
                    DhInstantie bronVullingVullingVulling = GeefOpbouwInstantie(bronVullingVulling.ObjectId, "vullingen");
                    if (bronVullingVullingVulling != null)
                    {
                        if ((opbouwTakGlas != null) && VerwerkOpbouwVervangen(opbouwTakGlas, teMetenInstantie, null, bronVullingVullingVulling))
                        {
                            gedaan = true;
                            opbouwTakGlas = null;
                        }
                    }
                    else if (opbouwTakPaneel != null)
                    {
                        // This test is reached only when a panel branch exists, so a second-level
                        // glass source is used only if the measured frame also has a panel branch.
                        // Panels get the fixed key "variabel".
                        if (bronVullingVulling.Naam.ToLower().Contains("paneel"))
                        {
                            if (opbouwTakPaneel != null)
                            {
                                string kleur = "variabel";
                                if (VerwerkOpbouwVervangen(opbouwTakPaneel, teMetenInstantie, kleur))
                                {
                                    gedaan = true;
                                    opbouwTakPaneel = null;
                                }
                            }
                        }
                        else if ((opbouwTakGlas != null) && (bronVullingVulling != null))
                        {
                            if (VerwerkOpbouwVervangen(opbouwTakGlas, teMetenInstantie, null, bronVullingVulling))
                            {
                                gedaan = true;
                                opbouwTakGlas = null;
                            }
                        }
                    }
                }
            }

            // Branches still non-null were not replaced for any infill, and they go back to the
            // default build-up. For example, a source without grilles leaves the grille branch
            // set, so it gets the default grille, provided its build-up item has no default
            // relation of its own.
            ControleerOpDefaultWaardes(teMetenInstantie, OpbouwkeuzeRsCntrllr, opbouwTakPaneel, opbouwTakGlas, opbouwTakRooster, opbouwTakRaam, opbouwTakDeur);

            // Handled branches are looked up again in the tree built at the start, so every kind
            // that exists gets a branch for writing the collected values, whether it was replaced
            // or reset.
            if (opbouwTakRooster == null)
            {
                opbouwTakRooster = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("ventilatierooster")).ToList().FirstOrDefault();
            }
            if (opbouwTakGlas == null)
            {
                opbouwTakGlas = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("beglazing")).ToList().FirstOrDefault();
            }
            if (opbouwTakPaneel == null)
            {
                opbouwTakPaneel = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("panelen")).ToList().FirstOrDefault();
            }
            if (opbouwTakRaam == null)
            {
                opbouwTakRaam = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("raam")).ToList().FirstOrDefault();
            }
            if (opbouwTakDeur == null)
            {
                opbouwTakDeur = opbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains("deur")).ToList().FirstOrDefault();
            }
            // Each collected entry writes its property values onto the branch that matches its
            // name. Names outside the five cases, and kinds without a branch, are skipped. Several
            // entries with the same name all write to the same branch, in list order.
            foreach (DhGebouwModelKozijnVerzamelData kd in kozijnGegevensVerzameld)
            {
                OpbouwboomController.OpbouwTak t = null;
                switch (kd.Naam)
                {
                    case "vast":
                        t = opbouwTakGlas;
                        break;
                    case "deur":
                        t = opbouwTakDeur;
                        break;
                    case "raam":
                        t = opbouwTakRaam;
                        break;
                    case "paneel":
                        t = opbouwTakPaneel;
                        break;
                    case "rooster":
                        t = opbouwTakRooster;
                        break;
                }
                if (t != null)
                {
                    kd.WijzigInstantieEigenschapWaardes(t.Instantie, GebouwModel);
                }
            }
            // This flag is set on every path that reaches here, even when nothing was replaced.
            GebouwModelDataExtractor.ZetIsBCBKozijnModuleKozijn(teMetenInstantie, true);
            return gedaan;
        }

        /// <summary>
        /// Resets to default each build-up item of the measured instance that has no default
        /// relation of its own and whose kind still has a branch passed in; a null branch means the
        /// kind was already handled.
        /// </summary>
        private void ControleerOpDefaultWaardes(DhInstantie teMetenInstantie, ResultaatController OpbouwkeuzeRsCntrllr, OpbouwboomController.OpbouwTak opbouwTakPaneel, OpbouwboomController.OpbouwTak opbouwTakGlas, OpbouwboomController.OpbouwTak opbouwTakRooster, OpbouwboomController.OpbouwTak opbouwTakRaam, OpbouwboomController.OpbouwTak opbouwTakDeur)
        {
            DhInstantie defaultInstantie = null;
            foreach (var item in teMetenInstantie.GeefOpbouwItems())
            {
                DhItemOpbouw itmOpbouw = item as DhItemOpbouw;
                if (itmOpbouw != null)
                {
                    if (!itmOpbouw.HeeftEigenDefaultRelatie)
                    {
                        string opbouw = "";
                        OpbouwboomController.OpbouwTak tak = null;
                        // The name tests run in a fixed order, and the first match with a non-null
                        // branch wins. An item whose name contains none of the five keywords, or
                        // whose branch is null, is left unchanged.
                        if (itmOpbouw.Naam.Contains("ventilatierooster") && (opbouwTakRooster != null))
                        {
                            tak = opbouwTakRooster;
                            opbouw = "ventilatierooster";
                        }
                        else if (itmOpbouw.Naam.Contains("beglazing") && (opbouwTakGlas != null))
                        {
                            tak = opbouwTakGlas;
                            opbouw = "beglazing";
                        }
                        else if (itmOpbouw.Naam.Contains("panelen") && (opbouwTakPaneel != null))
                        {
                            tak = opbouwTakPaneel;
                            opbouw = "panelen";
                        }
                        else if (itmOpbouw.Naam.Contains("raam") && (opbouwTakRaam != null))
                        {
                            tak = opbouwTakRaam;
                            opbouw = "raam";
                        }
                        else if (itmOpbouw.Naam.Contains("deur") && (opbouwTakDeur != null))
                        {
                            tak = opbouwTakDeur;
                            opbouw = "deur";
                        }
                        if ((String.IsNullOrEmpty(opbouw) == false) && (tak != null))
                        {
                            // One default frame instance is created on the first reset and reused
                            // for all later resets in this call.
                            if (defaultInstantie == null)
                            {
                                defaultInstantie = DhGebouwModelFactory.MaakInstantie("Kozijn", GebouwModel);
                            }
                            ZetOpbouwTerugNaarDefaultOpbouw(teMetenInstantie, OpbouwkeuzeRsCntrllr, tak, opbouw, defaultInstantie);
                        }
                    }
                }
            }
            // The temporary default frame is removed together with its whole tree once the loop
            // ends, but only if one was created.
            if (defaultInstantie != null)
            {
                GebouwModel.VerwijderInstantieBoom(defaultInstantie.ObjectId, true);
                defaultInstantie = null;
            }
        }

        /// <summary>
        /// Copies the matching part of the default frame into the measured instance's model and
        /// replaces the given branch with it. Despite its parameter name, it is called for all five
        /// kinds.
        /// </summary>
        private void ZetOpbouwTerugNaarDefaultOpbouw(DhInstantie teMetenInstantie, ResultaatController OpbouwkeuzeRsCntrllr, OpbouwboomController.OpbouwTak opbouwTakRooster, string opbouw, DhInstantie defaultInstantie)
        {
            OpbouwboomController.OpbouwTak defaultopbouwboomController = new OpbouwboomController.OpbouwTak(defaultInstantie, true);

            // The default frame's branch is chosen by the same substring match on the build-up
            // item name, taking the first match.
            OpbouwboomController.OpbouwTak defaultOpbouwTakItem = defaultopbouwboomController.InstantieOpbouwItms.Where(x => x.OpbouwItm.Naam.Contains(opbouw)).ToList().FirstOrDefault();
            DhInstantie defaultBronRooster = InstantieManager.MaakInstantie(Zoektocht.Model, defaultOpbouwTakItem.Instantie, DhInstantiesModel.GeefInstantiesModel(teMetenInstantie));
            // The result of this replacement is not used, so a reset never changes the caller's
            // gedaan flag.
            VervangOpbouwInstantie(opbouwTakRooster, defaultBronRooster, teMetenInstantie, OpbouwkeuzeRsCntrllr);
        }
    }
}
