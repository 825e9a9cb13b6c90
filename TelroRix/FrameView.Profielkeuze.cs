/*
 * Chooses profile sets for frame segments, moves fills onto the active series and maps segments
 * and object ids onto grid cells and placements. BepaalBasisProfiel and GeefDefaultProfiel both
 * apply a preference order to sorted candidates: an exact preferred set, then the same base
 * profile, then a user width, and otherwise the first sorted candidate. Each sort runs between
 * SuspendGeometrieLezen and ResumeGeometrieLezen on the current session. The grid helpers compare
 * profile segments with cell outlines in global coordinates, using distance limits of 150 or 60
 * and a parallel test. Herteken and Herteken3D drop cached views and geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DhGeometrie;
using DhObject;

namespace TelroRix
{
    public partial class FrameView
    {
        /// <summary>
        /// Returns true only when a shared choice is found. On the first path only profielSet is
        /// filled; on the fallback path only basisProfiel is filled. False means both outs are
        /// null, either because the segment has no placements or because no candidate survives the
        /// filtering.
        /// </summary>
        internal bool BepaalBasisProfiel(DhGeSegment segment, DhKozijnProfielSet voorkeur,
            out DhKozijnProfielSet basisProfiel, out DhKozijnProfielSet profielSet)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Errors.Trace("Bepaal basisprofiel over segment " +
                DhWaarde.WaardeToString(eItemWaardeType.DhPunt, segment.BeginPunt) + " - " + DhWaarde.WaardeToString(eItemWaardeType.DhPunt, segment.EindPunt) + ".");

            DateTime tStart = DateTime.Now;
            basisProfiel = null;
            profielSet = null;
            // Doubles as the return value and becomes true only after an out value has been
            // chosen.
            bool doUniekeVolgorde = false;
            List<DhKozijnProfielSet> mogelijkeSets = new List<DhKozijnProfielSet>();

            // With no placements along this segment the method ends at once, with both outs still
            // null.
            List<DhKozijnProfielPlaatsing> profielen = ProfielVerlengden[segment];
            if (profielen.Count == 0)
            {
                return doUniekeVolgorde;
            }
            // Candidates come only from the placement whose own segment equals the requested one.
            // Without such a placement the list stays empty and the base-profile fallback below
            // runs.
            DhKozijnProfielPlaatsing over = profielen.Find(delegate (DhKozijnProfielPlaatsing c) { return c.Segment.EqualsKozijnen(segment); });
            if (over != null)
            {
                mogelijkeSets = over.Varianten.Cast<DhKozijnProfielSet>().ToList();
            }
            DateTime t1 = DateTime.Now;
            // Candidate order matters because every later fallback takes index 0 of the sorted
            // list.
            sessie.SuspendGeometrieLezen();
            mogelijkeSets.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);
            sessie.ResumeGeometrieLezen();
            if (sessie.Trace)
            {
                sessie.Errors.Trace(string.Format("Profielset ({0}) gesorteerd in {1} ms.", mogelijkeSets.Count, (DateTime.Now -
                    t1).TotalMilliseconds));
            }

            // The list includes the placement matched above, so its own variants are also checked
            // against the candidates.
            foreach (DhKozijnProfielPlaatsing profielPlaatsing in profielen)
            {
                List<DhKozijnProfielSetKader> varianten = profielPlaatsing.Varianten.Cast<DhKozijnProfielSetKader>().ToList();
                t1 = DateTime.Now;
                sessie.SuspendGeometrieLezen();
                varianten.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);
                sessie.ResumeGeometrieLezen();
                if (sessie.Trace)
                {
                    sessie.Errors.Trace(string.Format("Profielset ({0}) gesorteerd in {1} ms.", varianten.Count, (DateTime.Now -
                        t1).TotalMilliseconds));
                }
                // Walks backwards so that RemoveAt never shifts an index still to be visited. It
                // keeps only sets for which every placement offers an identical variant. Example:
                // with candidates A, B, C, a first placement offering A and C and a second
                // offering only C, just C remains.
                for (int i = mogelijkeSets.Count - 1; i >= 0; i--)
                {
                    if (varianten.Find(delegate(DhKozijnProfielSetKader c) { return c.IsHetzelfdeAls(mogelijkeSets[i]); }) == null)
                    {
                        mogelijkeSets.RemoveAt(i);
                    }
                }
            }

            if (mogelijkeSets.Count > 0)
            {
                DhKozijnProfielSet bestProfielSet = null;
                // Preference order is an identical set first, then any surviving set with the same
                // base profile.
                if (voorkeur != null)
                {
                    bestProfielSet = mogelijkeSets.Find(delegate (DhKozijnProfielSet c) { return c.IsHetzelfdeAls(voorkeur); });
                    if (bestProfielSet == null)
                    {
                        bestProfielSet = mogelijkeSets.Find(delegate (DhKozijnProfielSet c) { return c.BasisProfiel.Equals(voorkeur.BasisProfiel); });
                    }
                }

                // A width request can only replace a matched preference. Without a preference
                // match, the first sorted candidate is used directly.
                if (bestProfielSet != null)
                {
                    // Zoek naar de eventuele gevraagde gebruikersbreedte
                    DhKozijnProfielSet gevraagdeBreedte = null;
                    // FindAll keeps the placement order, so the first user-chosen placement whose
                    // set is still a candidate decides the width.
                    foreach (DhKozijnProfielPlaatsing gebruikerkeuze in profielen.FindAll(delegate (DhKozijnProfielPlaatsing c) { return c.PlaatsingStatus >= DhKozijnPlaatsingStatusEnum.LijstGebruiker; }))
                    {
                        DhKozijnProfielSet eenMogelijkeSet = mogelijkeSets.Find(delegate (DhKozijnProfielSet c) { return c.IsHetzelfdeAls(gebruikerkeuze.ProfielSet); });
                        if (eenMogelijkeSet != null)
                        {
                            gevraagdeBreedte = eenMogelijkeSet;
                            break;
                        }
                    }

                    if (gevraagdeBreedte == null)
                    {
                        // When no placement carries a user choice, the session's width setting is
                        // tried, using the session's own tolerance.
                        if (sessie.GebruikerInstellingen.ProfielBreedte.HasValue)
                        {
                            gevraagdeBreedte = mogelijkeSets.Find(delegate (DhKozijnProfielSet c) { return c.AanzichtBreedte.EqualsMetTolerantie(sessie.GebruikerInstellingen.ProfielBreedte.Value, sessie.GebruikerInstellingen.ProfielBreedteTolerantie); });
                        }
                    }
                    if (gevraagdeBreedte != null)
                    {
                        bestProfielSet = gevraagdeBreedte;
                    }
                }
                // Reached when there is no preference, no match or no width hit; the first sorted
                // candidate wins.
                if (bestProfielSet == null)
                {
                    bestProfielSet = mogelijkeSets[0];
                }
                profielSet = bestProfielSet;
                doUniekeVolgorde = true;
            }
            else
            {
                // No identical set is shared by all placements, so the comparison is relaxed to
                // base profiles, starting from the first placement's variants.
                mogelijkeSets = profielen[0].Varianten.Cast<DhKozijnProfielSet>().ToList();
                t1 = DateTime.Now;
                sessie.SuspendGeometrieLezen();
                mogelijkeSets.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);
                sessie.ResumeGeometrieLezen();
                if (sessie.Trace)
                {
                    sessie.Errors.Trace(string.Format("Profielset ({0}) gesorteerd in {1} ms.", mogelijkeSets.Count, (DateTime.Now -
                        t1).TotalMilliseconds));
                }
                // Zet de keuzes aan elkaar gelijk, bij overeenkomstige geometrie
                foreach (DhKozijnProfielPlaatsing pPlaats in profielen)
                {
                    List<DhKozijnProfielSetKader> varianten = pPlaats.Varianten.Cast<DhKozijnProfielSetKader>().ToList();
                    t1 = DateTime.Now;
                    sessie.SuspendGeometrieLezen();
                    varianten.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);
                    sessie.ResumeGeometrieLezen();
                    if (sessie.Trace)
                    {
                        sessie.Errors.Trace(string.Format("Profielset ({0}) gesorteerd in {1} ms.", varianten.Count, (DateTime.Now -
                            t1).TotalMilliseconds));
                    }
                    // Same backward intersection as above, but a candidate survives when every
                    // placement has any variant with an equal base profile, whatever its other
                    // parts.
                    for (int i = mogelijkeSets.Count - 1; i >= 0; i--)
                    {
                        if (varianten.Find(delegate(DhKozijnProfielSetKader c) { return c.BasisProfiel.Equals(mogelijkeSets[i].BasisProfiel); }) == null)
                        {
                            mogelijkeSets.RemoveAt(i);
                        }
                    }
                }
                if (mogelijkeSets.Count > 0)
                {
                    if (voorkeur != null)
                    {
                        // Only the base profile of the preference counts here. The out value is a
                        // whole candidate set whose base profile matches.
                        basisProfiel = mogelijkeSets.Find(delegate (DhKozijnProfielSet c) { return c.BasisProfiel.Equals(voorkeur.BasisProfiel); });
                    }
                    if (basisProfiel == null)
                    {
                        basisProfiel = mogelijkeSets[0];
                    }
                    doUniekeVolgorde = true;
                }
            }
            // Reports the total time since tStart, covering all sorting and filtering.
            sessie.Errors.Trace("Basisprofiel over segment " +
                DhWaarde.WaardeToString(eItemWaardeType.DhPunt, segment.BeginPunt) + " - " +
                DhWaarde.WaardeToString(eItemWaardeType.DhPunt, segment.EindPunt) + " bepaald in " +
                        (DateTime.Now - tStart).TotalMilliseconds.Afronden() + " ms.");
            return doUniekeVolgorde;
        }

        /// <summary>
        /// Builds one placement request for each fill of the old view, pointing at the matching
        /// cell in the given grid and at the active segment's series, then places them all at once.
        /// Any exception during this work makes the method return false.
        /// </summary>
        internal bool ConverteerSerie(FrameView oud, DhKozijnGrid grid)
        {
            try
            {
                DhKozijnPlaatsRequests requests = new DhKozijnPlaatsRequests();
                DhKozijnSerie nieuweSerie = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Serie;

                foreach (DhKozijnVullingPlaatsing old in oud.Vullingen)
                {
                    // Finds the cell in the new grid that corresponds to the old fill's position.
                    FrameGridCell gridvlak = old.GeefGridvlak(grid);

                    List<DhKozijnVulling> alleVullingen = new List<DhKozijnVulling>();
                    DhKozijnProfielSet nieuweProfielset = null;
                    List<DhKozijnProfielSet> alleProfielSets = new List<DhKozijnProfielSet>(); ;

                    // The kind of the old fill decides which list of the new series to search:
                    // fixed fills, window or door sashes depending on the turn kind, or stretching
                    // rectangles. Any other kind leaves the list empty.
                    if (old.Vulling is DhKozijnVullingVast)
                    {
                        alleVullingen.AddRange(nieuweSerie.VullingVast);
                    }
                    else if (old.Vulling is DhKozijnVullingDraai)
                    {
                        if ((old.Vulling as DhKozijnVullingDraai).Soort == DhKozijnVullingDraaiSoortEnum.Raam)
                        {
                            alleVullingen.AddRange(nieuweSerie.VullingVleugelRaam);
                        }
                        else
                        {
                            alleVullingen.AddRange(nieuweSerie.VullingVleugelDeur);
                        }
                    }
                    else if (old.Vulling is DhKozijnVullingRekkendeRechthoek)
                    {
                        alleVullingen.AddRange(nieuweSerie.VullingRekkendeRechthoeken);
                    }
                    // An equivalent fill in the new series is preferred, with the first entry of
                    // the list as fallback. With an empty list the fill stays null.
                    DhKozijnVulling nieuweVulling = DhKozijnVulling.Find(old.Vulling, alleVullingen);
                    if (nieuweVulling == null && alleVullingen.Count > 0)
                    {
                        nieuweVulling = alleVullingen.First();
                    }

                    // Profielset zoeken
                    DhKozijnProfielSet oudeProfielSet = null;
                    if (oudeProfielSet != null)
                    {
                        nieuweProfielset = DhKozijnProfielSet.Find(oudeProfielSet, alleProfielSets);
                    }

                    FrameSize overrideAfmeting = null;

                    DhKozijnInbouwElementPlaat ie = null;
                    DhKozijnInbouwElementPlaatType ieType = DhKozijnInbouwElementPlaatType.Onbekend;
                    // The built-in panel comes from a fixed placement, or from the inner placement
                    // of a turning one. A transparent panel is typed Glas and any other is typed
                    // Paneel. Other placements keep null and Onbekend.
                    DhKozijnVullingVastPlaatsing vulvast = old as DhKozijnVullingVastPlaatsing;
                    if (vulvast != null)
                    {
                        ie = vulvast.InbouwElement;
                        ieType =  vulvast.InbouwElement.IsDoorzichtig ? DhKozijnInbouwElementPlaatType.Glas : DhKozijnInbouwElementPlaatType.Paneel;
                    }
                    else
                    {
                        DhKozijnVullingDraaiPlaatsing draai = old as DhKozijnVullingDraaiPlaatsing;
                        if (draai != null)
                        {
                            vulvast = draai.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                            ie = vulvast.InbouwElement;
                            ieType = vulvast.InbouwElement.IsDoorzichtig ? DhKozijnInbouwElementPlaatType.Glas : DhKozijnInbouwElementPlaatType.Paneel;
                        }
                    }
                    // The request keeps the old movement characteristic and passes no size
                    // override, so the size follows the grid cell.
                    DhKozijnPlaatsRequest req = new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(nieuweVulling, nieuweProfielset, ie) { InbouwElementType = ieType }, old.BewegingsKarakteristiek, gridvlak, overrideAfmeting);
                    requests.Add(req);
                }
                List<DhKozijnVullingPlaatsing> groep = null;
                // The success of the whole conversion is what PlaatsVullingen returns. The placed
                // group it hands back through the out parameter is not used here.
                return PlaatsVullingen(requests, out groep, false);
            }
            catch
            {
                return false;
            }
        }

        internal FrameView Copy()
        {
            return new FrameView(this);
        }

        /// <summary>
        /// Picks a default frame profile set from the variants. An identical preferred set comes
        /// first, then the same base profile, then, unless testSponningB is set, a set whose B fit
        /// matches the preference uniquely or by basis. Next comes a filter on user width, and
        /// finally the candidate with the lowest sequence number. plaatsingStatus is DefaultApp
        /// unless the width filter dropped part of the candidates. A chosen set without geometry is
        /// purged from the series and from the caller's list, and the search is repeated.
        /// </summary>
        internal DhKozijnProfielSetKader GeefDefaultProfiel(List<DhKozijnProfielSetKader> varianten, DhGeSegment segment, DhKozijnProfielSet voorkeur, bool testSponningB, DhKozijnVulling vulling, out DhKozijnPlaatsingStatusEnum plaatsingStatus, out DhKozijnProfielSetKader nieuweBasisSet)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Errors.Trace(string.Format("GeefDefaultProfiel uit {0} varianten over segment {1} als tussenprofiel {2}.", varianten.Count, segment.BeginPunt.WaardeToString() + " - " + segment.EindPunt.WaardeToString(), testSponningB));

            DateTime tStart = DateTime.Now;
            nieuweBasisSet = null;
            plaatsingStatus = DhKozijnPlaatsingStatusEnum.DefaultApp;
            DhKozijnProfielSetKader dedefault = null;
            List<DhKozijnProfielSetKader> dedefaults = new List<DhKozijnProfielSetKader>();
            List<DhKozijnProfielSetKader> pProfielen = new List<DhKozijnProfielSetKader>();
            // zoek kandidaten
            if (varianten.Count == 0)
            {
                // Besides guarding the first call, this is where the recursion below stops if
                // every variant turns out to lack geometry.
                throw new DhKozijnException("Kan geen default profiel bepalen zonder variant profielen");
            }
            if (dedefaults.Count == 0)
            {
                // Candidates are a separate list, so sorting and filtering them leaves the
                // caller's variant order alone.
                dedefaults.AddRange(varianten);
            }

            sessie.SuspendGeometrieLezen();

            // Sorteer de kandidaten op gelijke aansluitprofielen
            dedefaults.Sorteer(DhKozijnProfielSet.SorteerOpKaderaansluiting);

            // OrderBy is stable, so this ordering comes first: the lowest VolgNummer among a set's
            // profiles, then fewer profiles. The Kaderaansluiting sort only breaks the remaining
            // ties. Example: a set with numbers {2, 9, 9} comes before one with {3, 5}.
            dedefaults = dedefaults.OrderBy(c => c.Profielen.Min(p => p.VolgNummer)).ThenBy(c => c.Profielen.Count).ToList();

            sessie.ResumeGeometrieLezen();


            // Match met de voorkeurinstelling
            if (voorkeur != null)
            {
                dedefault = dedefaults.Find(delegate (DhKozijnProfielSetKader c) { return c.IsHetzelfdeAls(voorkeur); });
                if (dedefault == null)
                {
                    dedefault = dedefaults.Find(delegate (DhKozijnProfielSetKader c) { return c.BasisProfiel.Equals(voorkeur.BasisProfiel); });
                }
                // The trace calls testSponningB the intermediate profile case. In that case the
                // two B fit matches are skipped and only the preference or width rules apply.
                if (dedefault == null && !testSponningB)
                {
                    dedefault = dedefaults.Find(delegate (DhKozijnProfielSetKader c) { return c.PasvormB.EqualsUniek(voorkeur.PasvormB); });
                }
                if (dedefault == null && !testSponningB)
                {
                    dedefault = dedefaults.Find(delegate (DhKozijnProfielSetKader c) { return c.PasvormB.EqualsBasis(voorkeur.PasvormB); });
                }
            }

            if (dedefault == null)
            {
                // Match met gebruikersbreedte
                List<DhKozijnProfielSetKader> smauling = new List<DhKozijnProfielSetKader>(); ;
                smauling.AddRange(dedefaults);
                if (sessie.GebruikerInstellingen.ProfielBreedte.HasValue)
                {
                    // This filter uses a fixed tolerance of 15 rather than the session's
                    // ProfielBreedteTolerantie that BepaalBasisProfiel uses.
                    double breedte = sessie.GebruikerInstellingen.ProfielBreedte.Value;
                    for (int i = smauling.Count - 1; i >= 0; i--)
                    {
                        if (!smauling[i].AanzichtBreedte.EqualsMetTolerantie(breedte, 15))
                        {
                            smauling.RemoveAt(i);
                        }
                    }
                }
                // If no candidate fits the width, all candidates are kept and the status stays
                // DefaultApp.
                if (smauling.Count > 0)
                {
                    if (smauling.Count != dedefaults.Count)
                    {
                        // Niet alle opties zijn gevuld naar de gebruikersbreedte
                        plaatsingStatus = DhKozijnPlaatsingStatusEnum.DefaultGebruiker;
                    }
                    dedefaults = smauling;
                }
                // The first candidate after ordering by lowest VolgNummer, then by fewest
                // profiles, becomes the default.
                dedefaults = dedefaults.OrderBy(c => c.Profielen.Min(p => p.VolgNummer)).ThenBy(c => c.Profielen.Count).ToList();
                dedefault = dedefaults[0];
            }

            if (pProfielen.Count > 0)
            {
                nieuweBasisSet = pProfielen.Find(delegate (DhKozijnProfielSetKader c) { return c.BasisProfiel == dedefault.BasisProfiel; });
                if (nieuweBasisSet == null)
                {
                    nieuweBasisSet = pProfielen[0];
                }
            }
            // The chosen set's base profile is removed from the active series, and every variant
            // sharing it is removed from the caller's list. The chosen set is among those
            // variants, so each retry has at least one fewer candidate. The retries end either
            // with a set that has geometry or with the empty-list exception.
            if (dedefault.Geometrie == null)
            {
                sessie.Errors.Trace("GeefDefaultProfiel gevonden profiel heeft geen geometrie.");
                sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Geometrie", dedefault.BasisProfiel.Naam + " heeft geen geometrie. Profiel word verwijderd uit lijst met profielen."));
                sessie.ActieveSerie.Kozijnprofielen.Remove(dedefault.BasisProfiel as DhKozijnProfielKader);
                foreach (DhKozijnProfielSetKader pc in varianten.FindAll(delegate (DhKozijnProfielSetKader c) { return c.BasisProfiel == dedefault.BasisProfiel; }))
                {
                    varianten.Remove(pc);
                }
                sessie.Errors.Trace("Default profiel bepaald in " + (DateTime.Now - tStart).TotalMilliseconds.Afronden() + " ms.");
                // Both out values come from the retry, so anything set in this call is replaced.
                return GeefDefaultProfiel(varianten, segment, voorkeur, testSponningB, vulling, out plaatsingStatus, out nieuweBasisSet);
            }
            else
            {
                sessie.Errors.Trace("Default profiel bepaald in " + (DateTime.Now - tStart).TotalMilliseconds.Afronden() + " ms.");
                return dedefault;
            }
        }

        /// <summary>
        /// Returns progress text only in multithread sessions, and an empty string otherwise. While
        /// geometry is still being made, it lists the background thread descriptions once geometry
        /// is optimised, and reports preparation before that.
        /// </summary>
        public string GeefGeometrieVoortgangTekst()
        {
            if (!DhKozijnSessieFactory.Huidig().IsMultiThread) return string.Empty;
            if (!IsGeometrieAanHetMaken) return "Alle geometrie is uitgerekend.";
            if (IsGeometrieGeoptimaliseerd)
            {
                string loopOmschrijving = string.Join(", ", mAchtergrondTheadsGeometrieOmschrijving.ToArray());
                return "Bezig met het genereren van " + loopOmschrijving;
            }
            return "Bezig met het voorbereiden van geometrie";
        }

        /// <summary>
        /// Returns a new list, so callers cannot change the thread descriptions. It is empty unless
        /// the session is multithreaded and geometry is being made.
        /// </summary>
        public List<string> GeefGeometrieRunningThreads()
        {
            List<string> result = new List<string>();
            if (DhKozijnSessieFactory.Huidig().IsMultiThread && IsGeometrieAanHetMaken)
            {
                result.AddRange(mAchtergrondTheadsGeometrieOmschrijving);
            }
            return result;
        }

        /// <summary>
        /// Resolves ids to profile placements by comparing ObjectId with each id. Ids without a
        /// match are skipped, the result follows the id order, and repeated ids give repeated
        /// entries.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> GeefProfielplaatsingen(DhGeObjectIds ids)
        {
            List<DhKozijnProfielPlaatsing> lijst = new List<DhKozijnProfielPlaatsing>();
            for (int i = 0; i < ids.Count; i++)
            {
                DhKozijnProfielPlaatsing profiel = AlleProfielen.Find(delegate(DhKozijnProfielPlaatsing c) { return c.ObjectId == ids[i].Id; });
                if (profiel != null)
                {
                    lijst.Add(profiel);
                }
            }
            return lijst;
        }

        /// <summary>
        /// A fill placement matches when its ObjectIds collection contains the id. The result
        /// follows the id order, so one fill can appear once for each of its ids.
        /// </summary>
        public List<DhKozijnVullingPlaatsing> GeefVullingplaatsingen(DhGeObjectIds ids)
        {
            List<DhKozijnVullingPlaatsing> lijst = new List<DhKozijnVullingPlaatsing>();
            for (int i = 0; i < ids.Count; i++)
            {
                DhGeObjectId id = ids[i];
                DhKozijnVullingPlaatsing vulling = AlleVullingen.Find(delegate(DhKozijnVullingPlaatsing c) { return c.ObjectIds.Contains(id); });
                if (vulling != null)
                {
                    lijst.Add(vulling);
                }
            }
            return lijst;
        }

        /// <summary>
        /// Rescales every fill to the drawing area of its grid cell first, so that
        /// VerwerkMaatwijzigingen works on the updated fill sizes.
        /// </summary>
        internal void Herstel()
        {
            foreach (DhKozijnVullingPlaatsing v in this.Vullingen)
            {
                v.Verschaal(v.GeefGridvlak().TekenVlak);
            }
            VerwerkMaatwijzigingen();
        }

        /// <summary>
        /// Drops the schematic view, every section, plan, cross-section and total component cache,
        /// together with the 3D caches via Herteken3D. It then makes each profile and fill redraw
        /// and starts an empty list of mitre info.
        /// </summary>
        public void Herteken()
        {
            mAanzichtSchematisch = null;
            Herteken3D();
            mGat = null;
            mAchteraanzicht = null;
            mVooraanzicht = null;
            mSnedeVooraanzicht = null;
            mSnedeAchteraanzicht = null;
            mSnedenDoorsneden = null;
            mSnedenPlattegrond = null;
            mPlattegrond = null;
            mDoorsnede = null;
            mTotaalComponent = null;
            foreach (DhKozijnProfielKaderPlaatsing p in this.Profielen)
            {
                p.Herteken();
            }
            foreach (DhKozijnVullingPlaatsing v in this.Vullingen)
            {
                v.Herteken();
            }
            this.mVerstekInfo = new List<DhKozijnVerstekInfo>();
        }

        public void Herteken3D()
        {
            mGeometrie3D = null;
            mGeometrie3DBewerkt = null;
            mGeometrieCompleet = null;
            mGeometrie2D5 = null;
            mIcon = null;
            mIcon2D = null;
        }

        /// <summary>
        /// Needs mAanzichtSchematisch to be set, and directly after Herteken it is null. Existing
        /// turn lines are removed from the front view first, and then lines are drawn for each
        /// fill, or for each inner fill when a fill is divided.
        /// </summary>
        public void HertekenDraaiRichtingen()
        {
            mAanzichtSchematisch.Snedes[SnedeType.VoorAanzicht].VerwijderDraaiRichtingen();
            foreach (DhKozijnVullingPlaatsing vp in this.Vullingen)
            {
                if (vp.IsVerdeeld)
                {
                    foreach (DhKozijnVullingPlaatsing ivp in vp.InnerVullingPlaatsingen)
                    {
                        DhKozijnDraaiRichtingen.AanzichtDraaiLijnTekenen(SnedeType.VoorAanzicht, this.mAanzichtSchematisch, this.mAanzichtSchematisch.Snedes[SnedeType.VoorAanzicht], ivp.BewegingsKarakteristiek, ivp.DraaiLijnAanzicht);
                    }
                }
                else
                {
                    DhKozijnDraaiRichtingen.AanzichtDraaiLijnTekenen(SnedeType.VoorAanzicht, this.mAanzichtSchematisch, this.mAanzichtSchematisch.Snedes[SnedeType.VoorAanzicht], vp.BewegingsKarakteristiek, vp.DraaiLijnAanzicht);
                }
            }
        }

        /// <summary>
        /// Finds the grid cell edge on which a profile segment lies. For every cell outline, an
        /// edge is accepted when the profile midpoint lies within 150 of it, the directions are
        /// nearly parallel and the projected midpoint falls on the edge. Only the first such edge
        /// of each cell is taken. Profile end points are also snapped to outline corners within
        /// 150. One cell gives its edge with the snapped ends. Two cells give the edge closest in
        /// length to the profile, turned along it. Any other count logs an error and returns null.
        /// </summary>
        internal DhGeSegment LigtOpGridVlak(DhGeSegment profielSegment, List<FrameGridCell> vullingvlakken, ref List<FrameGridCell> refVlakken, ref double offset)
        {
            DhGeSegment result = null;
            double profielLengte = profielSegment.Lengte();
            DhGeRichting profielRichting = profielSegment.GeefStartRichting().Genormaliseerd();
            DhGePunt profielTussenPunt = profielSegment.GeefTussenPunt();
            DhGePunt sp = null;
            DhGePunt ep = null;
            // The ref inputs are ignored because both outputs are reset here.
            refVlakken = new List<FrameGridCell>();
            List<DhGeSegment> sec = new List<DhGeSegment>();
            offset = 0;
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            foreach (FrameGridCell vulvlak in vullingvlakken)
            {
                // A null cell is reported as an error and skipped, and the search goes on with the
                // other cells.
                if (vulvlak == null)
                {
                    DhKozijnError e1 = new DhKozijnError(DhKozijnErrorEnum.Fout, "LigtOpGridVlak",
                        "Gridvlak heeft geen waarde!!");
                    sessie.Errors.Add(e1);
                }
                else
                {
                    DhGeOppervlak os = vulvlak.TekenVlak.Oppervlak;
                    foreach (DhGeSegment vulvlakseg in ((DhGePolylijn)os.BasisVlak.TransformeerNaarGlobaal(os.Buitenkant)).Segmenten)
                    {
                        // sp and ep are shared across all cells and every edge, so the last corner
                        // within 150 of an end wins.
                        if (vulvlakseg.BeginPunt.Afstand(profielSegment.BeginPunt) < 150)
                        {
                            sp = vulvlakseg.BeginPunt;
                        }
                        if (vulvlakseg.EindPunt.Afstand(profielSegment.BeginPunt) < 150)
                        {
                            sp = vulvlakseg.EindPunt;
                        }
                        if (vulvlakseg.BeginPunt.Afstand(profielSegment.EindPunt) < 150)
                        {
                            ep = vulvlakseg.BeginPunt;
                        }
                        if (vulvlakseg.EindPunt.Afstand(profielSegment.EindPunt) < 150)
                        {
                            ep = vulvlakseg.EindPunt;
                        }

                        // Taken as an absolute value, so the side of the edge the midpoint lies on
                        // does not matter. offset ends up holding the distance of the last
                        // accepted edge.
                        double os0 = System.Math.Abs(vulvlakseg.BepaalAfstand(profielTussenPunt));
                        if (os0 <= 150)
                        {
                            DhGeRichting richting = vulvlakseg.GeefStartRichting().Genormaliseerd();
                            DhGePunt p = vulvlakseg.Projecteer(profielTussenPunt);
                            // An absolute inner product above 0.9 allows edges up to about 25.8
                            // degrees off, in either direction.
                            if (Math.Abs(profielRichting.InProduct(richting)) > 0.9 && vulvlakseg.PuntOp(p))
                            {
                                refVlakken.Add(vulvlak);
                                sec.Add(vulvlakseg);
                                offset = os0;
                                break;
                            }
                        }
                    }
                }
            }
            if (sec.Count == 0)
            {
                DhKozijnError e2 = new DhKozijnError(DhKozijnErrorEnum.Fout, "LigtOpGridVlak", string.Format("kan segment niet vinden binnen vlakken ({0},{1})", profielTussenPunt.x, profielTussenPunt.y));
                DhKozijnSessieFactory.Huidig().Errors.Add(e2);
            }
            else
            {
                DhGeSegment s = sec[0];
                if (refVlakken.Count == 2)
                {
                    DhGeSegment k = sec[1];
                    DhGeRichting r = s.GeefStartRichting().Genormaliseerd();
                    DhGeRichting l = k.GeefStartRichting().Genormaliseerd();
                    // The cell list is reversed when the first edge does not run in the profile's
                    // direction, with opposite edges included, since their inner product is
                    // negative.
                    if (r.InProduct(profielRichting) < 0.9)
                    {
                        refVlakken.Reverse();
                    }
                    double afsnijdingS = Math.Abs(profielLengte - s.Lengte());
                    double afsnijdingK = Math.Abs(profielLengte - k.Lengte());
                    // The edge whose length is closest to the profile wins. Example: for a profile
                    // 1000 long, an edge of 1000 beats one of 600.
                    result = afsnijdingS < afsnijdingK ? s : k;

                    // The chosen edge is reversed when needed so that it runs the same way as the
                    // profile.
                    if (result.GeefStartRichting().Genormaliseerd().InProduct(profielRichting) < 0.9)
                    {
                        result.DraaiOm();
                    }
                }
                else if (refVlakken.Count == 1)
                {
                    result = s;
                    if (sp != null)
                    {
                        result.BeginPunt = sp;
                    }
                    if (ep != null)
                    {
                        result.EindPunt = ep;
                    }
                }
                else
                {
                    DhKozijnError e3 = new DhKozijnError(DhKozijnErrorEnum.Fout, "LigtOpGridVlak", string.Format("Segment is gekoppeld aan teveel vlakken ({0},{1})", profielTussenPunt.x, profielTussenPunt.y));
                    DhKozijnSessieFactory.Huidig().Errors.Add(e3);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first outline edge of the cell that lies within 60 of the segment midpoint
        /// and is parallel to it, or null when there is none.
        /// </summary>
        internal DhGeSegment LigtOpGridVlakRand(DhGeSegment seg, FrameGridCell gridVlak)
        {
            DhGePunt tseg = seg.GeefTussenPunt();
            DhGeOppervlak os = gridVlak.TekenVlak.Oppervlak;
            foreach (DhGeSegment vulvlakseg in ((DhGePolylijn)os.BasisVlak.TransformeerNaarGlobaal(os.Buitenkant)).Segmenten)
            {
                if (vulvlakseg.BepaalAfstand(tseg) < 60 && seg.IsParallel(vulvlakseg))
                {
                    return vulvlakseg;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the cell outline edge by edge and collects the border profiles lying along each
        /// edge: midpoint within 60 and parallel. On each edge they are ordered by the inner
        /// product of the edge direction with the direction from the edge start to the profile
        /// midpoint. A profile that meets this test for two edges is added twice.
        /// </summary>
        internal List<DhKozijnProfielPlaatsing> SorteerKaderprofielen(List<DhKozijnProfielKaderPlaatsing> randprofielen, FrameGridCell gridVlak)
        {
            DhGeOppervlak os = gridVlak.TekenVlak.Oppervlak;
            DhGePolygoon vlakseg = os.BasisVlak.TransformeerNaarGlobaal(os.Buitenkant);
            List<DhKozijnProfielPlaatsing> result = new List<DhKozijnProfielPlaatsing>();
            foreach (DhGeSegment gridSeg in ((DhGePolylijn)vlakseg).Segmenten)
            {
                IEnumerable<DhKozijnProfielKaderPlaatsing> gevonden = randprofielen.Where(c => gridSeg.BepaalAfstand(c.Segment.GeefTussenPunt()) < 60 && c.Segment.IsParallel(gridSeg));
                gevonden = gevonden.OrderBy(c => gridSeg.GeefStartRichting().InProduct(new DhGeRichting(gridSeg.BeginPunt, c.Segment.GeefTussenPunt())));
                result.AddRange(gevonden);
            }
            return result;
        }
    }
}
