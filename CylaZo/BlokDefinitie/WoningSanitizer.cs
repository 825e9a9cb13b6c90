/*
 * Repairs a loaded Woning model in place so that its internal references agree with each other.
 * The static Sanitize creates a one-use instance holding the model, its file path and the
 * edit-mode flag. The private Sanitize then runs a fixed sequence of passes over the model. The
 * early passes restore Parent links and drop bricks with duplicate Ids. That way the later passes,
 * which look bricks, options, typologies, material sets, camera standpoints and viewing angles up
 * by Id, name or instance, work against one consistent tree. A dangling reference is either
 * cleared, rebound to the model's own instance, or replaced by the first available entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Common.Logging;
using CylaZo.Dependencies;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using LorsaLin;

namespace CylaZo.BlokDefinitie
{
    public class WoningSanitizer
    {
        /// <summary>
        /// The model being repaired; every pass reads and mutates it directly and nothing is
        /// returned.
        /// </summary>
        private Woning mWoning;
        /// <summary>
        /// Path of the model file, used only to find the viewing-angle definitions in the same
        /// directory; when it is null or the file is missing, that pass is skipped.
        /// </summary>
        private string mWoningPad;
        /// <summary>
        /// Decides how duplicate option Ids inside one Gebouwdeel are handled: renumbered when
        /// true, a DhException when false.
        /// </summary>
        private bool mEditMode;

        private static ILog m_Logger = LogManager.GetLogger<WoningSanitizer>();

        /// <summary>
        /// Entry point; the given Woning is changed in place by a throwaway instance.
        /// </summary>
        public static void Sanitize(Woning woning, string woningPad, BtwOverrides btwOverrides, bool editMode = false)
        {
            new WoningSanitizer(woning, woningPad, btwOverrides, editMode).Sanitize(btwOverrides);
        }

        private WoningSanitizer(Woning woning, string woningPad, BtwOverrides btwOverrides, bool editMode = false)
        {
            mWoning = woning;
            mWoningPad = woningPad;
            mEditMode = editMode;
        }

        private void Sanitize(BtwOverrides btwOverrides)
        {
            // Duplicates go right after a first parent pass so that later passes, including the
            // parent fix and the highest-id scan, see only one brok per Id.
            SanitizeParents(mWoning.Gebouwbrokken);
            SanitizeDubbeleGebouwbrokken();
            // Walks the tree again after the duplicate removals so every remaining brok and option
            // gets its Parent from the pruned structure.
            SanitizeParents(mWoning.Gebouwbrokken);
            SanitizeGebouwbrokken();
            SantizeGebouwdeelGroepen();
            SanitizeAfbeeldVolgordes();
            SanitizeMateriaalSets();
            SanitizeMaterialisatieRegels();
            SanitizeMateriaalbrokken();
            // Runs after every pass that can remove bricks, so the stored highest Id reflects only
            // bricks still in the tree.
            SanitizeHoogsteGebouwbrokId();
            SanitizeFavorieten();
            SanitizeSiteReferenties();
            SanitizeInvalshoeken();
            SanitizeElementenLijst(btwOverrides);
            SanitizeOptieSetCollecties();
            SanitizeAdviesLinks();
        }

        /// <summary>
        /// For each option's advice link, clears the default option when the linked Gebouwdeel no
        /// longer owns it, or clears the default material when the linked Materiaalbrok no longer
        /// offers it; links to other brok kinds are left untouched.
        /// </summary>
        private void SanitizeAdviesLinks()
        {
            foreach (var gebouwdeel in mWoning.AlleGebouwdelen)
            {
                foreach (var optie in gebouwdeel.Opties)
                {
                    foreach (var adviesLink in optie.AdviesLinks)
                    {
                        if (adviesLink.Gebouwbrok is Gebouwdeel gebouwdeelAdviesLink
                            && gebouwdeelAdviesLink.Opties.Contains(adviesLink.StandaardGebouwdeelOptie) == false)
                        {
                            adviesLink.StandaardGebouwdeelOptie = null;
                        }
                        else if (adviesLink.Gebouwbrok is Materiaalbrok materiaalbrokAdviesLink
                            && materiaalbrokAdviesLink.AlleMaterialen.Contains(adviesLink.StandaardMateriaal) == false)
                        {
                            adviesLink.StandaardMateriaal = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cleans every existing option-set collection first, then adds a Zorg collection when the
        /// model has none; the three new sets hold no choices, so they need no cleaning.
        /// </summary>
        private void SanitizeOptieSetCollecties()
        {
            foreach (var o in mWoning.OptieSetCollecties)
            {
                SanitizeOptieSetCollectie(o.Value);
            }

            if (!mWoning.OptieSetCollecties.ContainsKey(OptieSetType.Zorg))
            {
                var namen = new[] { "Zorglabel A", "Zorglabel B", "Zorglabel C" };
                mWoning.OptieSetCollecties.Add(OptieSetType.Zorg,
                    new OptieSetCollectie(new ObservableCollection<OptieSet>(namen.Select(naam => new OptieSet(naam, new ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>())))));
            }
        }

        private void SanitizeOptieSetCollectie(OptieSetCollectie optieSetCollectie)
        {
            foreach (var hl in optieSetCollectie.OptieSets)
            {
                SanitizeOptieSet(hl);
            }
        }

        private void SanitizeOptieSet(OptieSet optieSet)
        {
            // Keeps only choices whose Gebouwdeel Id still exists in the model; the stored key
            // object itself is kept and not swapped for the model's instance.
            optieSet.OptieKeuzes = new ObservableDictionary<Gebouwdeel, ObservableCollection<GebouwdeelOptie>>(optieSet.OptieKeuzes.Where(kv => mWoning.AlleGebouwdelen.Any(gebouwdeel => gebouwdeel.Id == kv.Key.Id)));
            foreach (var optieset in optieSet.OptieKeuzes)
            {
                // Iterates a copy of each option list so Remove is allowed inside the loop; an
                // option is dropped when its Id is absent from the key Gebouwdeel's own options.
                foreach (var optie in optieset.Value.ToList())
                {
                    if (optieset.Key.Opties.All(o => o.Id != optie.Id))
                    {
                        optieset.Value.Remove(optie);
                    }
                }
            }
        }

        private void SanitizeGebouwbrokken()
        {
            foreach (var gebouwbrok in mWoning.AlleGebouwbrokken)
            {
                FixOntbrekendePersistenceId(gebouwbrok);

                VerwijderVerweesdeCameras(gebouwbrok);

                // A fresh list per brok, so the renaming in HernoemDubbeleOpties only compares
                // options within the same Gebouwdeel.
                var gebouwbrokIds = new List<string>();
                if (gebouwbrok is Gebouwdeel gebouwdeel)
                {
                    SanitizeGebouwdeel(gebouwbrok, gebouwbrokIds);
                }
                else if (gebouwbrok is Materiaalbrok materiaalbrok)
                {
                    SanitizeMateriaalbrok(gebouwbrok);
                }
            }
        }

        private void SanitizeElementenLijst(BtwOverrides btwOverrides)
        {
            mWoning.ElementenLijst.Sanitize(btwOverrides);
        }

        /// <summary>
        /// Recursively assigns Parent from the enclosing module: top-level bricks get null, bricks
        /// inside a Gebouwmodule get that module, and every option of a Gebouwdeel gets that
        /// Gebouwdeel.
        /// </summary>
        private void SanitizeParents(IEnumerable<Gebouwbrok> gebouwbrokken, object currentParent = null)
        {
            foreach (var gebouwbrok in gebouwbrokken)
            {
                // currentParent is typed object, so the as-cast yields null at the top level,
                // where no parent is passed.
                gebouwbrok.Parent = currentParent as Gebouwmodule;

                if (gebouwbrok is Gebouwmodule gebouwmodule)
                {
                    SanitizeParents(gebouwmodule.Gebouwbrokken, gebouwbrok);
                }
                else if (gebouwbrok is Gebouwdeel gebouwdeel)
                {
                    foreach (var optie in gebouwdeel.Opties)
                    {
                        optie.Parent = gebouwbrok as Gebouwdeel;
                    }
                }
            }
        }


        private void SanitizeInvalshoeken()
        {
            if (mWoningPad == null || !File.Exists(mWoningPad))
            {
                return;
            }

            // Loads the definitions stored in the directory that holds the model file.
            var invalshoeken = InvalshoekStorage.LeesInvalshoeken(Path.GetDirectoryName(mWoningPad));
            foreach (var camera in mWoning.CameraStandpunten)
            {
                // Prefers the name on the current definition and falls back to the older
                // Invalshoek property, so a lost reference can still be matched by name.
                var invalshoek3D = camera.Invalshoek3D?.Definitie?.Naam ?? camera.Invalshoek?.Naam;
                var invalshoek2D = camera.Invalshoek2DTekenwerk?.Definitie?.Naam ?? camera.Invalshoek2D?.Naam;

                if (invalshoeken.All(i => i.Naam != camera.Invalshoek3D?.Naam))
                {
                    // Runs when the current 3D angle's name is not among the loaded ones. It takes
                    // the first angle whose name contains the old name followed by " (", e.g. old
                    // "Voorgevel" matches "Voorgevel (hoog)". Otherwise it takes the first loaded
                    // angle, or null when none were loaded.
                    camera.Invalshoek3D = invalshoeken.FirstOrDefault(invalshoek => invalshoek.Naam.Contains($"{invalshoek3D} (")) ?? invalshoeken.FirstOrDefault();
                }

                if (invalshoeken.All(i => i.Naam != camera.Invalshoek2DTekenwerk?.Naam))
                {
                    // Same rule for the 2D drawing angle, using the name derived for 2D.
                    camera.Invalshoek2DTekenwerk = invalshoeken.FirstOrDefault(invalshoek => invalshoek.Naam.Contains($"{invalshoek2D} (")) ?? invalshoeken.FirstOrDefault();
                }
            }

            foreach (var weergave in mWoning.Weergaves)
            {
                // A Weergave stores only a name. It is replaced by the first loaded name
                // containing it, or by the first loaded name when it is null or unmatched, and
                // becomes null when no angles were loaded.
                weergave.Invalshoek = invalshoeken.FirstOrDefault(invalshoek => weergave.Invalshoek != null && invalshoek.Naam.Contains(weergave.Invalshoek))?.Naam ?? invalshoeken.FirstOrDefault()?.Naam;
            }
        }

        private void SanitizeSiteReferenties()
        {
            mWoning.BijzondereReferenties.SiteReferenties = new ObservableCollection<SiteReferentie>(VerwijderDubbeleSiteReferenties(mWoning.BijzondereReferenties.SiteReferenties));
        }

        private IEnumerable<SiteReferentie> VerwijderDubbeleSiteReferenties(IEnumerable<SiteReferentie> siteReferenties)
        {
            // GroupBy keeps groups in order of first appearance, so the first reference per Naam
            // survives and the original order is preserved.
            return siteReferenties.GroupBy(referentie => referentie.Naam).Select(groep => groep.First());
        }

        private void SanitizeDubbeleGebouwbrokken()
        {
            // Groups are materialised with ToList before any removal so the removals do not
            // disturb the enumeration of AlleGebouwbrokken; in each group the first brok
            // encountered is kept.
            var dubbeleBrokken = mWoning.AlleGebouwbrokken.GroupBy(brok => brok.Id).Where(groep => groep.Skip(1).Any()).ToList();
            foreach (var dubbeleBrok in dubbeleBrokken)
            {
                var teVerwijderen = dubbeleBrok.Skip(1);
                foreach (var brok in teVerwijderen)
                {
                    // The log shows the brok's path joined with backslashes.
                    m_Logger.Warn("Dubbel gebouwbrok verwijderd: " + String.Join("\\", brok.GeefPad()));
                    // A top-level duplicate has a null Parent here and is removed from the
                    // model's own list.
                    if (brok.Parent != null)
                        brok.Parent.Gebouwbrokken.Remove(brok);
                    else
                        mWoning.Gebouwbrokken.Remove(brok);
                }
            }
        }

        private void SanitizeHoogsteGebouwbrokId()
        {
            // E.g. Ids 3, 7 and 5 give 7; an empty tree gives 0.
            if (mWoning.AlleGebouwbrokken.Any())
            {
                mWoning.HoogsteGebouwbrokId = mWoning.AlleGebouwbrokken.Select(gebouwbrok => gebouwbrok.Id).Max();
            }
            else
            {
                mWoning.HoogsteGebouwbrokId = 0;
            }
        }

        private void SanitizeFavorieten()
        {
            // An empty favourites list is filled from all modules. Otherwise only favourites whose
            // path still resolves to a Gebouwmodule are kept, then sorted.
            if (!mWoning.Favorieten.Any())
            {
                mWoning.UpdateFavorieten(mWoning.AlleGebouwmodules, NotifyCollectionChangedAction.Add);
            }
            else
            {
                mWoning.Favorieten = new ObservableCollection<Favoriet>(mWoning.Favorieten.Where(favoriet => DependencyGraphHelper.ZoekPad(favoriet.Pad, mWoning.Gebouwbrokken, mWoning.Gebouwbrokken, false) is Gebouwmodule));
                mWoning.SorteerFavorieten();
            }
        }

        private void SanitizeMaterialisatieRegels()
        {
            foreach (var materialisatieRegel in mWoning.MaterialisatieRegels)
            {
                // Null entries are dropped from the rule's Gebouwdelen.
                materialisatieRegel.Gebouwdelen = materialisatieRegel.Gebouwdelen.Where(gebouwdeel => gebouwdeel != null).ToList();

                // Strips a trailing ".dha" extension, e.g. "Basis.dha" becomes "Basis"; values
                // without that ending are kept, and null stays null.
                materialisatieRegel.Afbeeldstijl = materialisatieRegel.Afbeeldstijl == null ? null : Regex.Replace(materialisatieRegel.Afbeeldstijl, @"\.dha$", "");
                materialisatieRegel.Afbeeldstijl2D = materialisatieRegel.Afbeeldstijl2D == null ? null : Regex.Replace(materialisatieRegel.Afbeeldstijl2D, @"\.dha$", "");
            }
        }

        /// <summary>
        /// Runs after SanitizeGebouwbrokken, which only replaces sets not held by the model; here
        /// options that still have no set get the first set, or stay null when the model has none.
        /// </summary>
        private void SanitizeMateriaalbrokken()
        {
            foreach (var materiaalbrok in mWoning.AlleMateriaalBrokken)
            {
                foreach (var materiaalOptie in materiaalbrok.Opties.ToList())
                {
                    if (materiaalOptie.MateriaalSet == null)
                    {
                        materiaalOptie.MateriaalSet = mWoning.MateriaalSets.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Model-level group cleanup runs first, then each group gets its camera check and
        /// duplicate removal.
        /// </summary>
        private void SantizeGebouwdeelGroepen()
        {
            mWoning.SanitizeGebouwdeelGroepen();

            foreach (var groep in mWoning.GebouwdeelGroepen)
            {
                SanitizeGebouwdeelGroep(groep);
            }
        }

        private void SanitizeMateriaalSets()
        {
            foreach (var materiaalSet in mWoning.MateriaalSets)
            {
                foreach (var materiaal in materiaalSet.Materialen)
                {
                    // Materials without a persistence id get a new Guid.
                    if (materiaal.PersistenceId == Guid.Empty)
                        materiaal.PersistenceId = Guid.NewGuid();
                }

                // Zet van oudere modellen Ids van materialen
                if (materiaalSet.HoogsteMateriaalId == 0)
                {
                    // With HoogsteMateriaalId at 0, three materials become Ids 1, 2 and 3 and the
                    // counter ends at 3; a set without materials stays at 0 and is revisited on
                    // the next run.
                    foreach (var mateiaal in materiaalSet.Materialen)
                    {
                        materiaalSet.HoogsteMateriaalId++;
                        mateiaal.Id = materiaalSet.HoogsteMateriaalId;
                    }
                }
            }
        }

        /// <summary>
        /// Two passes over every drawing order. The first rebinds entries to the model's Gebouwdeel
        /// instances. The second drops entries that still point to no known Gebouwdeel.
        /// </summary>
        private void SanitizeAfbeeldVolgordes()
        {
            if(mWoning.AfbeeldVolgordes.ContainsKey(null))
                mWoning.AfbeeldVolgordes.RemoveKey(null);

            List<Gebouwdeel> gebouwdelen = mWoning.AlleGebouwdelen.ToList();

            foreach (var kv in mWoning.AfbeeldVolgordes)
            {
                // The flattened non-group entries are copied with ToList so Remove is allowed; an
                // entry without a Gebouwdeel is removed from the top-level list.
                foreach (var info in kv.Value.SelectMany(info => info.GeefAlleNietGroepen()).ToList())
                {
                    if (info.Gebouwdeel == null)
                    {
                        kv.Value.Remove(info);
                        continue;
                    }

                    // Rebinds by Id, falling back to name. E.g. an entry for Id 12 named "Dak",
                    // where the model only has "Dak" with Id 40, is rebound to Id 40 and survives
                    // the second pass. With neither match the reference stays as is.
                    var gebouwdeel = gebouwdelen.FirstOrDefault(g => g.Id == info.Gebouwdeel.Id);
                    if (gebouwdeel == null)
                    {
                        var gebouwdeelOpNaam = gebouwdelen.FirstOrDefault(g => g.Naam == info.Gebouwdeel.Naam);
                        if (gebouwdeelOpNaam != null)
                        {
                            // vooralsnog geldt dat de naam uniek is binnen een afbeeldvolgorde
                            info.Gebouwdeel = gebouwdeelOpNaam;
                        }
                    }
                    else
                    {
                        info.Gebouwdeel = gebouwdeel;
                    }
                }
            }

            foreach (var kv in mWoning.AfbeeldVolgordes)
            {
                foreach (var info in kv.Value.Where(info => info.IsGroep).ToList())
                {
                    foreach (var kind in info.Kinderen.ToList())
                    {
                        // Group children whose Gebouwdeel is null or whose Id is unknown are
                        // removed from their group.
                        if (kind.Gebouwdeel == null || !gebouwdelen.Any(g => g.Id == kind.Gebouwdeel.Id))
                        {
                            info.Kinderen.Remove(kind);
                        }
                    }
                }

                foreach (var afbeeldInfo in kv.Value.Where(info => !info.IsGroep).ToList())
                {
                    // Top-level non-group entries whose Gebouwdeel Id is unknown are removed;
                    // name-rebound entries already carry a model Id here.
                    if (!gebouwdelen.Any(g => g.Id == afbeeldInfo.Gebouwdeel.Id))
                    {
                        kv.Value.Remove(afbeeldInfo);
                    }
                }
            }
        }

        private void SanitizeGebouwdeelGroep(GebouwdeelGroep groep)
        {
            SanitizeGebouwdeelGroepCameraStandpunt(groep);
            VerwijderDubbeleGebouwbrokken(groep);
        }

        private void SanitizeMateriaalbrok(Gebouwbrok gebouwbrok)
        {
            var materiaalbrok = gebouwbrok as Materiaalbrok;
            // Keeps only typologies the model contains, then swaps each key for the model's
            // instance with the same ID; First needs such an instance to exist.
            materiaalbrok.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(materiaalbrok.AfbeeldnamenPerTypologie.Where(kv => mWoning.Typologieen.Contains(kv.Key)));
            foreach (var kv in materiaalbrok.AfbeeldnamenPerTypologie.ToList())
            {
                kv.Key = mWoning.Typologieen.First(typologie => typologie.ID == kv.Key.ID);
            }

            foreach (var materiaalOptie in materiaalbrok.Opties)
            {
                // A set not held by the model is replaced by the model's set with the same name,
                // else by the first set.
                if (materiaalOptie.MateriaalSet != null && !mWoning.MateriaalSets.Contains(materiaalOptie.MateriaalSet))
                {
                    materiaalOptie.MateriaalSet = mWoning.MateriaalSets.FirstOrDefault(set => set.Naam == materiaalOptie.MateriaalSet.Naam) ?? mWoning.MateriaalSets.FirstOrDefault();
                }

                // Fills a missing default only when a set exists, using its first material, or
                // null when the set is empty.
                if (materiaalOptie.MateriaalSet != null && materiaalOptie.DefaultMateriaal == null)
                {
                    materiaalOptie.DefaultMateriaal = materiaalOptie.MateriaalSet.Materialen.FirstOrDefault();
                }
                materiaalOptie.AfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(materiaalOptie.AfbeeldingenPerTypologie.Where(kv => mWoning.Typologieen.Contains(kv.Key)));
                materiaalOptie.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(materiaalOptie.AfbeeldnamenPerTypologie.Where(kv => mWoning.Typologieen.Contains(kv.Key)));

                foreach (var kv in materiaalOptie.AfbeeldnamenPerTypologie.ToList())
                {
                    kv.Key = mWoning.Typologieen.First(typologie => typologie.ID == kv.Key.ID);
                }
                foreach (var kv in materiaalOptie.AfbeeldingenPerTypologie.ToList())
                {
                    kv.Key = mWoning.Typologieen.First(typologie => typologie.ID == kv.Key.ID);
                }
            }
        }

        private void SanitizeGebouwdeel(Gebouwbrok gebouwbrok, List<string> voorkomendeOptieNamen)
        {
            var gebouwdeel = gebouwbrok as Gebouwdeel;
            // Typology filtering must come before FixTypologieVerwijzingen, whose First call needs
            // a model typology with each remaining key's ID.
            gebouwdeel.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(gebouwdeel.AfbeeldnamenPerTypologie.Where(kv => mWoning.Typologieen.Contains(kv.Key)));

            FixTypologieVerwijzingen(gebouwdeel);

            foreach (GebouwdeelOptie gebouwdeelOptie in gebouwdeel.Opties)
            {
                SanitizeGebouwdeelOptie(gebouwdeelOptie, voorkomendeOptieNamen);
            }

            // Runs after every option is sanitized, so duplicate Ids are judged on the final
            // option list.
            FixGebouwdeelOptieIds(mEditMode, gebouwdeel);

            // Called last, once option names and Ids are settled.
            gebouwdeel.UpdateReceptVariabele();
        }

        private static void FixGebouwdeelOptieIds(bool editMode, Gebouwdeel gebouwdeel)
        {
            // E.g. Ids 1, 2, 2 with HoogsteOptieId 2: in edit mode the second 2 becomes 3 and the
            // counter ends at 3. Outside edit mode the DhException aborts all remaining passes.
            if (gebouwdeel.Opties.Select(optie => optie.Id).GroupBy(x => x).Any(group => group.Skip(1).Any()))
            {
                if (editMode == true)
                {
                    m_Logger.Warn($"In gebouwdeeel {gebouwdeel.Naam} zijn meerdere opties aangetroffen met dezelfde Id. Dit is automatisch opgelost.");
                    var gebouwdeeloptieids = new System.Collections.Generic.HashSet<int>();
                    foreach (var optie in gebouwdeel.Opties)
                    {
                        if (gebouwdeeloptieids.Contains(optie.Id))
                        {
                            gebouwdeel.HoogsteOptieId++;
                            optie.Id = gebouwdeel.HoogsteOptieId;
                        }
                        gebouwdeeloptieids.Add(optie.Id);
                    }
                }
                else
                {
                    throw new DhException($"In gebouwdeeel {gebouwdeel.Naam} zijn meerdere opties aangetroffen met dezelfde Id");
                }
            }
        }

        private void SanitizeGebouwdeelOptie(GebouwdeelOptie optie, List<string> voorkomendeOptieNamen)
        {
            FixOntbrekendePersistenceId(optie);

            VerwijderVerweesdeIcoonGeneratieCameraStandpunten(optie);

            optie.AfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(optie.AfbeeldingenPerTypologie.Where(kv => mWoning.Typologieen.Contains(kv.Key)));
            optie.AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(optie.AfbeeldnamenPerTypologie.Where(kv => mWoning.Typologieen.Contains(kv.Key)));

            FixTypologieVerwijzingen(optie);

            HernoemDubbeleOpties(optie, voorkomendeOptieNamen);

            optie.Sanitize();
        }

        private static void HernoemDubbeleOpties(GebouwdeelOptie optie, List<string> voorkomendeOptieNamen)
        {
            // E.g. a second "Deur" becomes "Deur_kopie"; the resulting name is what gets recorded.
            if (voorkomendeOptieNamen.Contains(optie.Naam))
            {
                optie.Naam = optie.Naam + "_kopie";
            }
            voorkomendeOptieNamen.Add(optie.Naam);
        }

        private void FixTypologieVerwijzingen(GebouwdeelOptie optie)
        {
            // First requires a model typology with each key's ID; SanitizeGebouwdeelOptie filters
            // the dictionaries before calling this.
            foreach (var kv in optie.AfbeeldnamenPerTypologie.ToList())
            {
                kv.Key = mWoning.Typologieen.First(typologie => typologie.ID == kv.Key.ID);
            }

            foreach (var kv in optie.AfbeeldingenPerTypologie.ToList())
            {
                kv.Key = mWoning.Typologieen.First(typologie => typologie.ID == kv.Key.ID);
            }
        }

        private void VerwijderVerweesdeIcoonGeneratieCameraStandpunten(GebouwdeelOptie optie)
        {
            // A standpoint not among the model's cameras is cleared; a null standpoint is left as
            // is.
            if (optie.IcoonGeneratieSettings.Standpunt != null && !mWoning.CameraStandpunten.Contains(optie.IcoonGeneratieSettings.Standpunt))
            {
                optie.IcoonGeneratieSettings.Standpunt = null;
            }
        }

        private static void FixOntbrekendePersistenceId(GebouwdeelOptie optie)
        {
            if (optie.PersistenceId == Guid.Empty)
                optie.PersistenceId = Guid.NewGuid();
        }

        private void FixTypologieVerwijzingen(Gebouwdeel gebouwdeel)
        {
            foreach (var kv in gebouwdeel.AfbeeldnamenPerTypologie.ToList())
            {
                kv.Key = mWoning.Typologieen.First(typologie => typologie.ID == kv.Key.ID);
            }
        }

        private void VerwijderVerweesdeCameras(Gebouwbrok gebouwbrok)
        {
            // A Gebouwdeel or Materiaalbrok whose standpoint is not in the model gets the first
            // standpoint; First needs at least one standpoint in the model. Other brok kinds are
            // untouched.
            if (gebouwbrok is Gebouwdeel)
            {
                if (!mWoning.CameraStandpunten.Contains((gebouwbrok as Gebouwdeel).CameraStandpunt))
                {
                    (gebouwbrok as Gebouwdeel).CameraStandpunt = mWoning.CameraStandpunten.First();
                }
            }
            else if (gebouwbrok is Materiaalbrok)
            {
                if (!mWoning.CameraStandpunten.Contains((gebouwbrok as Materiaalbrok).CameraStandpunt))
                {
                    (gebouwbrok as Materiaalbrok).CameraStandpunt = mWoning.CameraStandpunten.First();
                }
            }
        }

        private static void FixOntbrekendePersistenceId(Gebouwbrok gebouwbrok)
        {
            if (gebouwbrok.PersistenceId == Guid.Empty)
                gebouwbrok.PersistenceId = Guid.NewGuid();
        }

        private static void VerwijderDubbeleGebouwbrokken(GebouwdeelGroep groep)
        {
            // Distinct keeps the first occurrence of each brok under its default equality and
            // preserves order.
            groep.Gebouwbrokken = new ObservableCollection<Gebouwbrok>(groep.Gebouwbrokken.Distinct());
        }

        private void SanitizeGebouwdeelGroepCameraStandpunt(GebouwdeelGroep groep)
        {
            // Same camera rule as for bricks: the first model standpoint replaces an unknown one.
            if (!mWoning.CameraStandpunten.Contains(groep.CameraStandpunt))
            {
                groep.CameraStandpunt = mWoning.CameraStandpunten.First();
            }
        }
    }
}
