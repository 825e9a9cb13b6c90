/*
 * Keeps a frame view's profiles, fillings and their relations consistent while it is edited, and
 * summarises which kinds of filling it contains. A profile replacement goes through
 * VervangProfielPlaatsingen, which sends each request to VervangProfielPlaatsing for frame
 * placements or VervangProfielPlaatsingGenest for nested ones, then applies the variant and
 * frame-joint methods and rescales the affected fillings. The shared collections are Profielen,
 * Vullingen, Relaties, ProfielVerlengden (placements grouped by segment) and ProfielenUitlijnen,
 * which replacements and removals fill and Uitlijnen empties. Most edits open a session history
 * action and close it as succeeded or failed, and they set the view's changed flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    /// Geeft het aanzicht van een kozijn.
    /// </summary>
    public partial class FrameView
    {
        /// <summary>
        /// Geeft overzicht van welke typen glas toegepast zijn.
        /// </summary>
        /// <returns>Object met booleaneigen van welk typen toegepast zijn.</returns>
        public FrameView.ToegepastOnderdelenOverzicht VullingenOverzicht()
        {
            // Flags are only ever OR-ed or set to true inside the loop and never reset, so a
            // single matching filling is enough to turn a flag on.
            FrameView.ToegepastOnderdelenOverzicht overzicht = new FrameView.ToegepastOnderdelenOverzicht();
            foreach (DhKozijnVullingPlaatsing vullingPlaatsing in this.Vullingen)
            {
                // A fixed placement counts as fixed glass when its insert is transparent and as a
                // panel otherwise. For example, one clear and one opaque fixed filling turn on
                // both Vastglas and Panelen.
                if (vullingPlaatsing is DhKozijnVullingVastPlaatsing)
                {
                    DhKozijnVullingVastPlaatsing vastPlaatsing = vullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    overzicht.Vastglas = overzicht.Vastglas || vastPlaatsing.InbouwElement.IsDoorzichtig;
                    overzicht.Panelen = overzicht.Panelen || !vastPlaatsing.InbouwElement.IsDoorzichtig;
                    overzicht.Roosters = overzicht.Roosters || vastPlaatsing.HeeftVentilatierooster;
                    overzicht.Roedes = overzicht.Roedes || vastPlaatsing.GlasroedePlaatsingen.Count > 0;
                }
                else if (vullingPlaatsing is DhKozijnVullingDraaiPlaatsing)
                {
                    DhKozijnVullingDraaiPlaatsing draaiplaatsing = vullingPlaatsing as DhKozijnVullingDraaiPlaatsing;
                    // The cast assumes that a turn placement always carries a
                    // DhKozijnVullingDraai. Any kind other than Raam is counted as a door.
                    if (((DhKozijnVullingDraai)draaiplaatsing.Vulling).Soort == DhKozijnVullingDraaiSoortEnum.Raam)
                    {
                        overzicht.Ramen = true;
                    }
                    else
                    {
                        overzicht.Deuren = true;
                    }
                    // For the inner fixed filling of a sash, only vents, glazing bars and opaque
                    // panels are counted. Transparent inner glass does not turn on Vastglas. A
                    // non-fixed inner filling is ignored.
                    DhKozijnVullingVastPlaatsing itemvullingvastplaats = draaiplaatsing.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    if (itemvullingvastplaats != null)
                    {
                        overzicht.Roosters = overzicht.Roosters || itemvullingvastplaats.HeeftVentilatierooster;
                        overzicht.Roedes = overzicht.Roedes || itemvullingvastplaats.GlasroedePlaatsingen.Count > 0;
                        overzicht.Panelen = overzicht.Panelen || !itemvullingvastplaats.InbouwElement.IsDoorzichtig;
                    }
                }
                else if (vullingPlaatsing.Vulling is DhKozijnVullingRekkendeRechthoek)
                {
                    if (((DhKozijnVullingRekkendeRechthoek)vullingPlaatsing.Vulling).Soort == DhKozijnVullingDraaiSoortEnum.Raam)
                    {
                        overzicht.Ramen = true;
                    }
                    else
                    {
                        overzicht.Deuren = true;
                    }
                }
            }
            return overzicht;
        }

        /// <summary>
        /// Vervangen van profielplaatsing mislukt.
        /// </summary>
        /// <param name="oudePlaatsing">Oude plaatsing</param>
        /// <param name="verzoekPlaatsing">Nieuw gekozen plaatsing</param>
        /// <param name="verzoeken">Add niet gekozen varianten.</param>
        /// <returns>True als succesvol anders false.</returns>
        public bool ProbeerProfielVervangen(
            DhKozijnProfielPlaatsing oudePlaatsing,
            DhKozijnProfielPlaatsing verzoekPlaatsing, out DhKozijnVervangRequests verzoeken)
        {
            // Stays null on the early false return and when the exception is thrown. It is set
            // only once a request is actually built.
            verzoeken = null;

            // Only frame placements are handled. Any other placement type throws before anything
            // is changed.
            if (oudePlaatsing is DhKozijnProfielKaderPlaatsing)
            {
                // When the replaced profile is not an intermediate profile, or has no vulling,
                // only side A is filled, from the requested set's side A, and side B stays null.
                DhKozijnPasvorm pasvormA = verzoekPlaatsing.ProfielSet.PasvormA;
                DhKozijnPasvorm pasvormB = null;
                bool draaiomsegment = false;
                // For an intermediate profile that borders a filling, one side keeps the old shape
                // and the other takes the requested shape. Which side is kept depends on the
                // profile's orientation relative to that filling.
                if (oudePlaatsing.IsTussenPlaatsing)
                {
                    // The filling is found through the relation of the requested placement, not
                    // the old one. If there is no relation or no filling, only side A from the
                    // request is used.
                    DhKozijnVullingPlaatsing vullingPlaatsing = verzoekPlaatsing.Relatie?.ZitInVulling;
                    if (vullingPlaatsing != null)
                    {
                        // Counter-clockwise: the old A side is kept and the requested B side is
                        // taken, and draaiomsegment tells GeefDefaultProfiel that the segment is
                        // reversed. Otherwise the requested A side stays and the old B side is
                        // kept.
                        if (oudePlaatsing.IsTegenDeKlok(vullingPlaatsing))
                        {
                            pasvormA = oudePlaatsing.ProfielSet.PasvormA;
                            pasvormB = verzoekPlaatsing.ProfielSet.PasvormB;
                            draaiomsegment = true;
                        }
                        else
                        {
                            pasvormB = oudePlaatsing.ProfielSet.PasvormB;
                        }
                    }
                }

                // The angle of the segment's start direction is passed to Maak so the generated
                // variants match the profile's orientation.
                double richting = oudePlaatsing.Segment.GeefStartRichting().HoekX();
                List<DhKozijnProfielSetKader> oudeVarianten = DhKozijnProfielSetKader.Maak(pasvormA, pasvormB, richting, false);
                // When no variant can be made from the two shapes, nothing is changed and
                // verzoeken stays null.
                if (oudeVarianten.Count == 0)
                {
                    return false;
                }

                // kies een default profielset
                DhKozijnPlaatsingStatusEnum plaatsstatus = DhKozijnPlaatsingStatusEnum.DefaultApp;
                DhKozijnProfielSetKader vervangProfiel = null;

                // The preference is determined with an empty list of frame placements, so only the
                // segment itself steers the choice.
                DhKozijnProfielSet voorkeur = BepaalDefaultProfielVoorkeur(oudePlaatsing.Segment, new List<DhKozijnProfielKaderPlaatsing>(), null);
                // Picks the default set among the variants and also returns its placement status.
                // The vervangProfiel output is not used further here.
                DhKozijnProfielSetKader defaultprofiel = GeefDefaultProfiel(oudeVarianten, oudePlaatsing.Segment, voorkeur, draaiomsegment, null, out plaatsstatus, out vervangProfiel);

                // A single request with the Verlengd joint method and the Selectie profile method.
                verzoeken = new DhKozijnVervangRequests
                {
                    MethodeKaderaansluiting = DhKozijnVervangMethodeKaderaansluiting.Verlengd,
                    MethodeProfiel = DhKozijnVervangMethodeProfiel.Selectie
                };

                // The request carries every variant, cast to the base set type, and keeps the old
                // alignment and the status chosen above.
                DhKozijnVervangRequest request = new DhKozijnVervangRequest(
                    oudePlaatsing, defaultprofiel, oudeVarianten.Cast<DhKozijnProfielSet>().ToList(), oudePlaatsing.Uitlijning, plaatsstatus);
                verzoeken.Add(request);
                // The outcome of the whole replacement pipeline is returned, and the list of new
                // placements is dropped. verzoeken stays filled for the caller even when this
                // returns false.
                bool ok = this.VervangProfielPlaatsingen(verzoeken, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen);

                return ok;
            }
            else
            {
                // onmogelijk te vervangen door user interface.
                throw new DhKozijnException("Probeer profiel vervangen niet geimplementeerd voor geneste vullingen.");
            }
        }

        /// <summary>
        /// Het uitlijnen van profielen in het kozijn.
        /// </summary>
        public void Uitlijnen()
        {
            // Collects only the placements whose alignment actually changed, so only their
            // neighbouring fillings are rescaled later.
            List<DhKozijnProfielPlaatsing> verlengdeprofielen = new List<DhKozijnProfielPlaatsing>();
            if (this.ProfielenUitlijnen.Count > 0)
            {
                // The pending list is copied and the loop works from that copy.
                List<DhKozijnProfielPlaatsing> teVerlengenProfielen = new List<DhKozijnProfielPlaatsing>();
                foreach (DhKozijnProfielPlaatsing profielPlaatsing in this.ProfielenUitlijnen)
                {
                    teVerlengenProfielen.Add(profielPlaatsing);
                }

                foreach (DhKozijnProfielPlaatsing teverlengenplaatsing in teVerlengenProfielen)
                {
                    // Gets every placement that shares the segment of the queued placement,
                    // through the segment-keyed map kept by VerwerkMaatwijzigingen and the
                    // replacement methods.
                    List<DhKozijnProfielPlaatsing> verlengdePlaatsingen = this.ProfielVerlengden[teverlengenplaatsing.Segment];
                    DhKozijnProfielUitlijningEnum uitlijning = DhKozijnProfielUitlijningEnum.Binnen;
                    // If any placement on the segment is intermediate, every placement on it gets
                    // Midden, otherwise Binnen. For example, a segment with one outer and one
                    // intermediate placement sets both to Midden.
                    DhKozijnProfielPlaatsing testplaatsing = verlengdePlaatsingen.Find(pp => pp.IsTussenPlaatsing);
                    if (testplaatsing != null)
                    {
                        uitlijning = DhKozijnProfielUitlijningEnum.Midden;
                    }

                    foreach (DhKozijnProfielPlaatsing verlengdeplaatsing in verlengdePlaatsingen)
                    {
                        // Placements that already have the target alignment are skipped, so they
                        // do not cause a rescale.
                        if (verlengdeplaatsing.Uitlijning.Uitlijning != uitlijning)
                        {
                            verlengdeplaatsing.Uitlijning.Uitlijning = uitlijning;
                            verlengdeprofielen.Add(verlengdeplaatsing);
                        }
                    }
                }
            }

            // The queue is emptied even when it was empty or nothing changed, so each queued
            // placement is aligned at most once per call.
            this.ProfielenUitlijnen.Clear();

            if (this.Profielen.Count > 0)
            {
                // Acts as a set, so a filling that borders several realigned profiles is rescaled
                // only once.
                List<DhKozijnVullingPlaatsing> gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();
                foreach (DhKozijnProfielPlaatsing profielPlaatsing in verlengdeprofielen)
                {
                    DhKozijnPlaatsingRelatie relatie = profielPlaatsing.Relatie;
                    if (relatie != null)
                    {
                        foreach (DhKozijnVullingPlaatsing vullingPlaatsing in relatie.AangrenzendeVullingen)
                        {
                            if (!gewijzigdeVullingen.Contains(vullingPlaatsing))
                            {
                                gewijzigdeVullingen.Add(vullingPlaatsing);
                            }
                        }
                    }
                }

                for (int i = 0; i < gewijzigdeVullingen.Count; i++)
                {
                    // Verschaal recomputes each filling against the new profile positions.
                    gewijzigdeVullingen[i].Verschaal();
                }
            }
        }

        /// <summary>
        /// Bijwerken kozijnmerk
        /// </summary>
        /// <param name="kozijnmerk">Nieuw kozijnmerk</param>
        public void UpdateKozijnmerk(string kozijnmerk)
        {
            // Records whether any of the three views changed, so the costly full update runs at
            // most once.
            bool gewijzigd = false;
            // A view without a model is skipped, and only views whose geometry actually changed
            // are refreshed.
            if (this.mVooraanzicht != null && this.mVooraanzicht.Model != null)
            {
                if (DhKozijnGeometrieHelper.UpdateKozijnmerk(this.mVooraanzicht.Geometrie, kozijnmerk))
                {
                    this.mVooraanzicht.Ververs();
                    gewijzigd = true;
                }
            }

            if (this.mPlattegrond != null && this.mPlattegrond.Model != null)
            {
                if (DhKozijnGeometrieHelper.UpdateKozijnmerk(this.mPlattegrond.Geometrie, kozijnmerk))
                {
                    this.mPlattegrond.Ververs();
                    gewijzigd = true;
                }
            }

            if (this.mDoorsnede != null && this.mDoorsnede.Model != null)
            {
                if (DhKozijnGeometrieHelper.UpdateKozijnmerk(this.mDoorsnede.Geometrie, kozijnmerk))
                {
                    this.mDoorsnede.Ververs();
                    gewijzigd = true;
                }
            }

            // Only after at least one view changed is the cached total component dropped, so that
            // UpdateGeometrieCompleet rebuilds it with the new mark.
            if (gewijzigd)
            {
                this.mTotaalComponent = null;
                this.UpdateGeometrieCompleet();
            }
        }

        /// <summary>
        /// Opdeling aanpassen van een vulling. Beschikbaar voor de macrolaag.
        /// </summary>
        /// <remarks>NIET GEBRUIKEN BINNEN DH 3.5</remarks>
        /// <param name="vulling">te opdelen vulling.</param>
        /// <param name="horizontaal">Aantal horizontale verdelingen.</param>
        /// <param name="verticaal">Aantal verticale verdelingen.</param>
        /// <returns>True woords alles correct verwerkt.</returns>
        public bool VerdeelVulling(DhKozijnVullingPlaatsing vulling, int horizontaal, int verticaal)
        {
            // This overload always divides without a choice item, and it sets IsGewijzigd
            // only when the division succeeds, so an earlier change flag is kept.
            bool verdeeld = vulling.Verdeel(horizontaal, verticaal, (DhKozijnVullingKeuzeItem)null);
            // Unlike the other overload, this one does not reject a 1 by 1 division and does not
            // cancel running geometry calculations. The counts go straight to Verdeel.
            this.IsGewijzigd = this.IsGewijzigd || verdeeld;
            return verdeeld;
        }

        /// <summary>
        /// Opdeling aanpassen van een vulling. Beschikbaar voor de macrolaag.
        /// </summary>
        /// <remarks>NIET GEBRUIKEN BINNEN DH 3.5</remarks>
        /// <param name="vulling">te opdelen vulling.</param>
        /// <param name="horizontaal">Aantal horizontale verdelingen.</param>
        /// <param name="verticaal">Aantal verticale verdelingen.</param>
        /// <param name="verdeelprofiel">profiel bij verdeling. Bij null default profiel, bij default gapprofiel.</param>
        /// <param name="keuzeitem">Verdeel meesturen bij gwenste tussenprofielen</param>
        /// <returns>True als aanpasssing correct verwerkt is.</returns>
        public bool VerdeelVulling(DhKozijnVullingPlaatsing vulling, int horizontaal, int verticaal, DhKozijnProfiel verdeelprofiel, DhKozijnVullingKeuzeItem keuzeitem = null)
        {
            // A division of 1 by 1 or less means no split. For example, (1,1) and (0,1) return
            // false with nothing touched, while (2,1) goes on. Only the case where both counts are
            // at most 1 is rejected.
            if (horizontaal <= 1 && verticaal <= 1)
            {
                return false;
            }

            // Running geometry calculations are cancelled before the filling changes, so they do
            // not work on stale data.
            this.AnnuleerGeometrieBerekeningen();
            // The filling does the split itself. A null profile means the default profile, and
            // keuzeitem is passed through unchanged.
            bool verdeeld = vulling.Verdeel(horizontaal, verticaal, verdeelprofiel, keuzeitem);
            if (verdeeld)
            {
                this.IsGewijzigd = true;
            }

            return verdeeld;
        }

        /// <summary>
        /// Method wordt gebruikt door UI-macro's.
        /// </summary>
        /// <remarks>HET WORDT NIET AANGERADEN DEZE METHODE EN HIEROP AANSLUITENDEN TE GEBRUIKEN. </remarks>
        /// <param name="oudePlaatsing" >Te vervangen plaatsing.</param>
        /// <param name="nieuwProfiel">Nieuw te hanteren profielset.</param>
        /// <param name="nieuweVarianten">Nieuwe varianten.</param>
        /// <param name="uitlijning">Uitlijning voor profielplaatsing.</param>
        /// <param name="plaatsStatus">Nieuwe status.</param>
        /// <param name="nieuwePlaatsingen">Added als output aan nieuwe plaatsingen.</param>
        /// <param name="gewijzigdeVullingen">Vullingen die aangepast moeten worden.</param>
        /// <returns>True geeft correct uitgevoerd de aanpassing weer.</returns>
        internal bool VervangProfielPlaatsing(
            DhKozijnProfielKaderPlaatsing oudePlaatsing,
            DhKozijnProfielSet nieuwProfiel,
            List<DhKozijnProfielSet> nieuweVarianten,
            DhKozijnProfielUitlijning uitlijning,
            DhKozijnPlaatsingStatusEnum plaatsStatus,
            out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen,
            out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen)
        {
            // The view is redrawn before the replacement starts.
            this.Herteken();

            // Opens a history action for the current session. The success path closes it with
            // EindActieGelukt and the catch closes it with EindActieMislukt.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Geschiedenis.BeginActie("profielvervanging " + oudePlaatsing.ToepassingOmschrijving);
            bool gewijzigd = false;
            // Both out lists are assigned before the try, so they are valid when the catch
            // returns.
            nieuwePlaatsingen = new List<DhKozijnProfielPlaatsingVervanging>();
            gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();
            try
            {
                // The new placement is built from the old one, with the new set, its variants and
                // the given alignment, and takes the requested status.
                DhKozijnProfielKaderPlaatsing nieuwePlaatsing = new DhKozijnProfielKaderPlaatsing(nieuwProfiel, nieuweVarianten, oudePlaatsing, uitlijning);
                nieuwePlaatsing.PlaatsingStatus = plaatsStatus;
                nieuwePlaatsingen.Add(new DhKozijnProfielPlaatsingVervanging(oudePlaatsing, nieuwePlaatsing, nieuweVarianten));

                // The new placement takes the old one's slot in Profielen, so the order of
                // profiles is kept.
                int index = this.Profielen.IndexOfProfiel(oudePlaatsing);
                this.Profielen[index] = nieuwePlaatsing;

                List<DhKozijnProfielPlaatsing> overslaan = new List<DhKozijnProfielPlaatsing>();
                gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();

                // In this method the list holds exactly the one replacement added above.
                foreach (DhKozijnProfielPlaatsingVervanging profielPlaatsingVervanging in nieuwePlaatsingen)
                {
                    // The intermediate flag is carried over, because Uitlijnen and the relations
                    // depend on it.
                    profielPlaatsingVervanging.NieuwePlaatsing.IsTussenPlaatsing = profielPlaatsingVervanging.OudePlaatsing.IsTussenPlaatsing;
                    overslaan.Add(profielPlaatsingVervanging.OudePlaatsing);
                    // Relations and the segment map are repointed from the old placement to the
                    // new one, which keeps lookups by segment working.
                    this.Relaties.Replace(profielPlaatsingVervanging.OudePlaatsing, profielPlaatsingVervanging.NieuwePlaatsing);
                    this.ProfielVerlengden.Replace(profielPlaatsingVervanging.OudePlaatsing.Segment, profielPlaatsingVervanging.OudePlaatsing, profielPlaatsingVervanging.NieuwePlaatsing);
                    if (profielPlaatsingVervanging.NieuwePlaatsing is DhKozijnProfielKaderPlaatsing)
                    {
                        // Queued so that the next Uitlijnen call recalculates its alignment.
                        this.ProfielenUitlijnen.Add(profielPlaatsingVervanging.NieuwePlaatsing as DhKozijnProfielKaderPlaatsing);
                    }

#pragma warning disable CS0618 // Type or member is obsolete
                    // The new placement's relation exists here because Relaties was repointed just
                    // above. Neighbouring fillings are collected once each.
                    foreach (DhKozijnVullingPlaatsing vullingPlaatsing in profielPlaatsingVervanging.NieuwePlaatsing.Relatie.AangrenzendeVullingen)
                    {
                        if (!gewijzigdeVullingen.Contains(vullingPlaatsing))
                        {
                            gewijzigdeVullingen.Add(vullingPlaatsing);
                        }
                    }
#pragma warning restore CS0618 // Type or member is obsolete
                }

                // Afterwards the old placement is removed and the new one appears once in
                // Profielen, whatever the slot assignment above already did.
                foreach (DhKozijnProfielPlaatsingVervanging profielPlaatsingVervanging in nieuwePlaatsingen)
                {
                    this.Profielen.Remove(profielPlaatsingVervanging.OudePlaatsing as DhKozijnProfielKaderPlaatsing);
                    if (!this.Profielen.Contains(profielPlaatsingVervanging.NieuwePlaatsing))
                    {
                        this.Profielen.Add(profielPlaatsingVervanging.NieuwePlaatsing as DhKozijnProfielKaderPlaatsing);
                    }
                }

                if (gewijzigd)
                {
                    this.mAanzichtSchematischOpnieuw = true;
                }

                sessie.Geschiedenis.EindActieGelukt();
                // The view is marked as changed whenever the replacement finishes without an
                // exception.
                this.IsGewijzigd = true;
                return gewijzigd;
            }
            catch (Exception exc)
            {
                // The exception goes to the session's error list, the history action is closed as
                // failed, and false is returned. The out lists keep whatever had been collected.
                sessie.Errors.Exception(exc);
                sessie.Geschiedenis.EindActieMislukt();
                return false;
            }
        }

        /// <summary>
        /// Vervangen geneste profielen.
        /// </summary>
        /// <param name="oudePlaatsing">Te vervangen plaatsing.</param>
        /// <param name="nieuwProfiel">Nieuw te hanteren profielset.</param>
        /// <param name="nieuweVarianten">Nieuwe varianten.</param>
        /// <param name="uitlijning">Uitlijning voor profielplaatsing.</param>
        /// <param name="plaatsStatus">Nieuwe status.</param>
        /// <param name="methode">gekozen methode. Bij alleen selectie ook verlening van aansluitende profielen.</param>
        /// <param name="nieuwePlaatsingen">Added als output aan nieuwe plaatsingen.</param>
        /// <param name="gewijzigdeVullingen">Vullingen die aangepast moeten worden.</param>
        /// <param name="overslaan">Kan het programma overslaan bij het verder verwerken.</param>
        /// <returns>True geeft correct uitgevoerd de aanpassing weer.</returns>
        internal bool VervangProfielPlaatsingGenest(
            DhKozijnProfielPlaatsing oudePlaatsing,
            DhKozijnProfielSet nieuwProfiel,
            List<DhKozijnProfielSet> nieuweVarianten,
            DhKozijnProfielUitlijning uitlijning,
            DhKozijnPlaatsingStatusEnum plaatsStatus,
            DhKozijnVervangMethodeProfiel methode,
            out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen,
            out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen,
            out List<DhKozijnProfielPlaatsing> overslaan)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            bool gewijzigd = false;
            // The outputs are initialised first, so they are valid even when no filling holds the
            // old placement.
            nieuwePlaatsingen = new List<DhKozijnProfielPlaatsingVervanging>();
            overslaan = new List<DhKozijnProfielPlaatsing>();
            // Frame placements are refused before any redraw or history action, and must go
            // through VervangProfielPlaatsing.
            if (oudePlaatsing is DhKozijnProfielKaderPlaatsing)
            {
#pragma warning disable S112 // General or reserved exceptions should never be thrown
                throw new DhKozijnException("Een kaderprofiel kan niet genest zijn. Gebruik " + nameof(this.VervangProfielPlaatsing) + ".");
#pragma warning restore S112 // General or reserved exceptions should never be thrown
            }

            this.Herteken();

            sessie.Geschiedenis.BeginActie("profielvervanging " + oudePlaatsing.ToepassingOmschrijving);

            // The first filling that holds the old placement handles it, and the loop then stops.
            foreach (DhKozijnVullingPlaatsing vullingPlaatsing in this.Vullingen)
            {
                if (vullingPlaatsing.HeeftProfielPlaatsing(oudePlaatsing))
                {
                    // Glazing bars are not replaced as placements. A bar of the active series
                    // whose KenmerkNaam equals the new set's name is put on the glazing system,
                    // and the filling is divided again. Find yields null when no name matches.
                    // gewijzigd stays false, so the history action closes as failed.
                    if (oudePlaatsing is DhKozijnProfielGlasroedePlaatsing)
                    {
                        DhKozijnVullingVastPlaatsing vullingVastPlaatsing = vullingPlaatsing as DhKozijnVullingVastPlaatsing;
                        DhKozijnProfielGlasroede glasroede = sessie.ActieveSerie.Glasroeden.Find(c => c.KenmerkNaam == nieuwProfiel.Naam);
                        vullingVastPlaatsing.Beglazingsysteem.Glasroede = glasroede;
                        // The current division's Width and Height are passed as the two counts, so
                        // the grid layout is kept and only the bar changes.
                        vullingVastPlaatsing.Verdeel(vullingVastPlaatsing.mVerdeling.Width, vullingVastPlaatsing.mVerdeling.Height, glasroede);
                        gewijzigd = false;
                        break;
                    }

                    // For other nested profiles the filling does the replacement and fills the new
                    // placements and the placements to skip.
                    gewijzigd = vullingPlaatsing.VervangPlaatsing(oudePlaatsing.Segment, nieuwProfiel, nieuweVarianten, plaatsStatus, methode, out nieuwePlaatsingen, out overslaan);
                    break;
                }

                // Reached for fillings that do not hold the old placement. A sash whose inner
                // fixed filling is divided and has bars gets the bar looked up by the new name,
                // and the loop goes on to the next filling.
                if (vullingPlaatsing is DhKozijnVullingDraaiPlaatsing)
                {
                    DhKozijnVullingDraaiPlaatsing vullingdraaiplaatsing = vullingPlaatsing as DhKozijnVullingDraaiPlaatsing;
                    DhKozijnVullingVastPlaatsing vullingvastplaatsing = vullingdraaiplaatsing.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing;
                    if (vullingvastplaatsing != null && vullingvastplaatsing.IsVerdeeld && vullingvastplaatsing.GlasroedePlaatsingen.Count > 0)
                    {
                        DhKozijnProfielGlasroede glasroede = sessie.ActieveSerie.Glasroeden.Find(c => c.KenmerkNaam == nieuwProfiel.Naam);
                        vullingvastplaatsing.Beglazingsysteem.Glasroede = glasroede;
                        vullingvastplaatsing.Verdeel(vullingvastplaatsing.mVerdeling.Width, vullingvastplaatsing.mVerdeling.Height, glasroede);
                        gewijzigd = false;
                    }
                }
            }

            {
                List<DhKozijnProfielPlaatsing> overslaantemp = new List<DhKozijnProfielPlaatsing>();
                gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();
                // Each replacement is repointed in Relaties. The filling that contains the new
                // placement, taken from its relation, is collected once.
                foreach (DhKozijnProfielPlaatsingVervanging profielPlaatsingVervanging in nieuwePlaatsingen)
                {
                    overslaantemp.Add(profielPlaatsingVervanging.OudePlaatsing);
                    this.Relaties.Replace(profielPlaatsingVervanging.OudePlaatsing, profielPlaatsingVervanging.NieuwePlaatsing);
                    DhKozijnVullingPlaatsing vullingsPlaatsing = this.Relaties[profielPlaatsingVervanging.NieuwePlaatsing].ZitInVulling;
                    if (!gewijzigdeVullingen.Contains(vullingsPlaatsing))
                    {
                        gewijzigdeVullingen.Add(vullingsPlaatsing);
                    }
                }
            }

            // The history action closes as succeeded only when the filling reported a change.
            // Otherwise it closes as failed.
            if (gewijzigd)
            {
                this.mAanzichtSchematischOpnieuw = true;
                sessie.Geschiedenis.EindActieGelukt();
            }
            else
            {
                sessie.Geschiedenis.EindActieMislukt();
            }

            // The view is marked as changed in either case.
            this.IsGewijzigd = true;
            return gewijzigd;
        }

        /// <summary>
        /// Vervangen van profielplaatsing.
        /// </summary>
        /// <param name="verzoeken">Verzoek op basis welke vervang opdracht verwerkt kan worden.</param>
        /// <param name="nieuwePlaatsingen">Gewijzigde profielen.</param>
        /// <returns>Returns <c>true</c> bij succes.</returns>
        public bool VervangProfielPlaatsingen(DhKozijnVervangRequests verzoeken, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen)
        {
            // Geometry calculations are cancelled before any placement is swapped.
            this.AnnuleerGeometrieBerekeningen();

            nieuwePlaatsingen = new List<DhKozijnProfielPlaatsingVervanging>();
            List<DhKozijnProfielPlaatsingVervanging> wijzigingen = new List<DhKozijnProfielPlaatsingVervanging>();
            List<DhKozijnVullingPlaatsing> gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();
            List<DhKozijnVullingPlaatsing> tmpVullingen = new List<DhKozijnVullingPlaatsing>();
            List<DhKozijnProfielPlaatsing> overslaan = new List<DhKozijnProfielPlaatsing>();

            // vervang enkel de profielplaatsingen in het aanzicht.
            foreach (DhKozijnVervangRequest request in verzoeken)
            {
                // per verzoek
                List<DhKozijnProfielPlaatsingVervanging> tmpPlaatsingen = new List<DhKozijnProfielPlaatsingVervanging>();
                // Reset for each request, so each request contributes only its own fillings.
                tmpVullingen = new List<DhKozijnVullingPlaatsing>();
                // Each request is routed by the type of its old placement. The methods' boolean
                // results are ignored, and success is judged by the collected replacements.
                if (request.Oud is DhKozijnProfielKaderPlaatsing)
                {
                    // kaderprofiel
                    this.VervangProfielPlaatsing(
                        request.Oud as DhKozijnProfielKaderPlaatsing,
                        request.Profiel,
                        request.Varianten,
                        request.Uitlijning,
                        request.PlaatsStatus,
                        out tmpPlaatsingen,
                        out tmpVullingen);
                }
                else
                {
                    // geneste profiel
                    this.VervangProfielPlaatsingGenest(
                        request.Oud,
                        request.Profiel,
                        request.Varianten,
                        request.Uitlijning,
                        request.PlaatsStatus,
                        verzoeken.MethodeProfiel,
                        out tmpPlaatsingen,
                        out tmpVullingen,
                        out overslaan);
                }

                // Replacements and fillings from all requests are gathered before the follow-up
                // steps.
                nieuwePlaatsingen.AddRange(tmpPlaatsingen);
                gewijzigdeVullingen.AddRange(tmpVullingen);
            }

            //// veranderen kaderaansluitingen
            tmpVullingen = new List<DhKozijnVullingPlaatsing>();
            // The new placements from every request, used below to find the frame profiles
            // involved.
            List<DhKozijnProfielPlaatsing> gewijzigdeProfielen = nieuwePlaatsingen.Select(c => c.NieuwePlaatsing).ToList();

            // van variant wisselen
            if (gewijzigdeProfielen.OfType<DhKozijnProfielKaderPlaatsing>().ToList().Count > 0)
            {
                // Runs only when a frame profile was replaced, and passes the set of the first
                // changed placement as the target.
                this.VerwerkProfielWijzigingen(verzoeken.MethodeProfiel, gewijzigdeProfielen, gewijzigdeProfielen[0].ProfielSet, out wijzigingen, out tmpVullingen);
            }

            // van methode wisselen
            List<DhKozijnProfielKaderPlaatsing> kaderprofielen = gewijzigdeProfielen.OfType<DhKozijnProfielKaderPlaatsing>().ToList();
            if (kaderprofielen.Count > 0)
            {
                wijzigingen = new List<DhKozijnProfielPlaatsingVervanging>();
                // The requested joint method is applied to the frame profiles. Its replacements
                // and fillings are appended to the totals.
                this.VerwerkKaderaansluiting(verzoeken.MethodeKaderaansluiting, kaderprofielen, out wijzigingen, out tmpVullingen);
                nieuwePlaatsingen.AddRange(wijzigingen);
                gewijzigdeVullingen.AddRange(tmpVullingen);
            }

            // gewijzigde vullingen kan dubbele vullingen bevatten.
            for (int i = gewijzigdeVullingen.Count - 1; i >= 0; i--)
            {
                // Walking from the end, an entry is dropped while another with the same ObjectId
                // remains, so the first occurrence survives. For example, A,B,A: at index 2 A
                // occurs twice and is removed, leaving A,B. Null entries match each other this way
                // too.
                List<DhKozijnVullingPlaatsing> vullingen = gewijzigdeVullingen.FindAll(c => c?.ObjectId == gewijzigdeVullingen[i]?.ObjectId);
                if (vullingen.Count > 1)
                {
                    gewijzigdeVullingen.RemoveAt(i);
                }
            }

            gewijzigdeVullingen.Distinct();
            // Each remaining filling is rescaled once, and null entries are skipped by the
            // null-conditional call.
            gewijzigdeVullingen.ForEach(c => c?.Verschaal());
            // True when any replacement was produced, including those from the frame-joint step.
            return nieuwePlaatsingen.Count != 0;
        }

        /// <summary>
        /// Bijwerken van de oude gegevens, ook voor maatwijzigingen.
        /// </summary>
        public void VerwerkMaatwijzigingen()
        {
            // The segment map is rebuilt from scratch, so it matches Profielen after size changes.
            // The foreach casts every entry to a frame placement.
            this.ProfielVerlengden.Clear();

            // werk volledige collectie van verlengprofielen bij.
            foreach (DhKozijnProfielKaderPlaatsing plaatsing in this.Profielen)
            {
                this.ProfielVerlengden.Add(plaatsing.Segment, plaatsing);
            }

            // Redrawn after the map is complete.
            this.Herteken();
        }

        #region  Toepassing verwijderen

        /// <summary>
        /// Verwijder de plaatsing uit het aanzicht.
        /// </summary>
        /// <param name="plaatsing">Te verwijderen plaatsing</param>
        /// <param name="delButton">True als geëist door de user interface.</param>
        /// <returns>Een waarde die aangeeft of de verwijdering succesvol is</returns>
        public bool VerwijderPlaatsing(DhKozijnPlaatsing plaatsing, bool delButton = false)
        {
            // The out overload assigns its own lists, so these only satisfy the call and their
            // contents are discarded.
            List<DhKozijnPlaatsing> verwijderd = new List<DhKozijnPlaatsing>();
            List<DhKozijnPlaatsing> aangepast = new List<DhKozijnPlaatsing>();
            return this.VerwijderPlaatsing(plaatsing, out verwijderd, out aangepast, delButton);
        }

        /// <summary>
        /// Verwijder de plaatsing uit het aanzicht. als het element verwijderd is, wordt het in een lijst teruggegeven
        /// </summary>
        /// <param name="plaatsing">Te verwijderen plaatsing</param>
        /// <param name="verwijderd">Verwijderde plaatsing</param>
        /// <param name="aangepast">Aangepaste plaatsing</param>
        /// <param name="delButton">True als geëist door de user interface.</param>
        /// <returns>Een waarde die aangeeft of de verwijdering succesvol is</returns>
        public bool VerwijderPlaatsing(DhKozijnPlaatsing plaatsing, out List<DhKozijnPlaatsing> verwijderd, out List<DhKozijnPlaatsing> aangepast, bool delButton)
        {
            // Geometry calculations are cancelled before anything is removed.
            this.AnnuleerGeometrieBerekeningen();

            verwijderd = new List<DhKozijnPlaatsing>();
            aangepast = new List<DhKozijnPlaatsing>();
            bool gewijzigd = false;
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Geschiedenis.BeginActie("Verwijderen van " + plaatsing.ToepassingOmschrijving);
            try
            {
                // For profile placements nothing is removed here. Glazing bars and astragal
                // profiles only report success, and other profile kinds return false.
                if (plaatsing is DhKozijnProfielPlaatsing)
                {
                    if (plaatsing is DhKozijnProfielGlasroedePlaatsing || plaatsing is DhKozijnProfielStolpPlaatsing)
                    {
                        gewijzigd = true;
                    }
                }
                else if (plaatsing is DhKozijnVullingPlaatsing)
                {
                    DhKozijnVullingPlaatsing vullingPlaatsing = plaatsing as DhKozijnVullingPlaatsing;
                    // A merged grid cell is restored to its original cells only when the removal
                    // comes from the user interface. It is restored on the active segment of the
                    // session's frame.
                    FrameGridCell gridvak = vullingPlaatsing.GeefGridvlak();
                    if (gridvak.IsSamengevoegd)
                    {
                        if (delButton)
                        {
                            DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.HerstelOrgineel(gridvak);
                        }
                    }

                    List<DhKozijnPlaatsing> totverwijderd = new List<DhKozijnPlaatsing>();
                    List<DhKozijnPlaatsing> totaangepast = new List<DhKozijnPlaatsing>();
                    // Removing the filling from the relations yields the placements that disappear
                    // along with it and the placements that must be adjusted.
                    this.Relaties.Remove(vullingPlaatsing, out totverwijderd, out totaangepast);
                    verwijderd.AddRange(totverwijderd);
                    aangepast.AddRange(totaangepast);

                    // alle kaderplaatsingen op het kozijn
                    List<DhKozijnProfielKaderPlaatsing> kozijnprofielen = new List<DhKozijnProfielKaderPlaatsing>();
                    foreach (DhKozijnProfielPlaatsing profielPlaatsing in sessie.Aanzicht.AlleProfielen)
                    {
                        if (profielPlaatsing is DhKozijnProfielKaderPlaatsing && !profielPlaatsing.IsTussenPlaatsing)
                        {
                            kozijnprofielen.Add(profielPlaatsing as DhKozijnProfielKaderPlaatsing);
                        }
                    }

                    // verwijder de plaatsingen
                    foreach (DhKozijnPlaatsing plaatsingen in verwijderd)
                    {
                        if (plaatsingen is DhKozijnProfielKaderPlaatsing)
                        {
                            DhKozijnProfielKaderPlaatsing kaderPlaatsing = plaatsingen as DhKozijnProfielKaderPlaatsing;
                            this.Profielen.Remove(kaderPlaatsing);
                            this.ProfielVerlengden.Remove(kaderPlaatsing.Segment, kaderPlaatsing);
                        }
                        else if (plaatsingen is DhKozijnVullingPlaatsing)
                        {
                            DhKozijnVullingPlaatsing vullingPlaats = plaatsingen as DhKozijnVullingPlaatsing;
                            this.Vullingen.Remove(vullingPlaats);
                        }
                    }

                    // bijgewerkt de aangepaste plaatsingen
                    foreach (DhKozijnPlaatsing plaats in aangepast)
                    {
                        // An adjusted frame placement becomes an outer profile bordering its first
                        // remaining filling. Its intermediate flag is cleared and it is aligned
                        // Binnen.
                        if (plaats is DhKozijnProfielKaderPlaatsing)
                        {
                            DhKozijnProfielKaderPlaatsing kozijnkaderPlaatsing = plaats as DhKozijnProfielKaderPlaatsing;
                            DhKozijnVullingPlaatsing vullingPlaatsing2 = plaats.Relatie.AangrenzendeVullingen[0];
                            kozijnkaderPlaatsing.IsTussenPlaatsing = false;
                            kozijnkaderPlaatsing.Uitlijning.Uitlijning = DhKozijnProfielUitlijningEnum.Binnen;

                            // When the profile runs counter-clockwise relative to that filling,
                            // its segment is reversed so it faces the filling.
                            if (kozijnkaderPlaatsing.IsTegenDeKlok(vullingPlaatsing2))
                            {
                                kozijnkaderPlaatsing.Segment.DraaiOm();
                            }

                            if (plaats.Relatie.AangrenzendeVullingen.Count > 0)
                            {
                                // Contra copies of both shapes form the cache key, and that cache
                                // entry is removed.
                                DhKozijnPasvorm pasvormA = kozijnkaderPlaatsing.ProfielSet.PasvormA.Copy(DhKozijnPasvormSoortEnum.Contra);
                                DhKozijnPasvorm pasvormB = kozijnkaderPlaatsing.ProfielSet.PasvormB.Copy(DhKozijnPasvormSoortEnum.Contra);
                                DhKozijnProfielSetCacheKey cachekey = new DhKozijnProfielSetCacheKey(pasvormA, pasvormB);
                                DhKozijnSessieFactory.Huidig().Cache.Remove(cachekey);
                                // The copied segment is the fallback when the filling segment
                                // cannot be found. In that case an error is logged and the work
                                // continues.
                                DhGeSegment kozijnrootsegment = kozijnkaderPlaatsing.Segment.Copy() as DhGeSegment;
                                string indeling = vullingPlaatsing2.GeefGridvlak().Indeling;

                                // colecteer
                                DhGeSegment roots = (DhGeSegment)kozijnkaderPlaatsing.geefSegmentVulling(vullingPlaatsing2);
                                if (roots == null)
                                {
                                    roots = kozijnrootsegment;
                                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, nameof(this.VerwijderPlaatsing), "GeefSegmentVulling heeft geen waarde."));
                                }

                                // The reversed segment's direction steers the variants made below.
                                double richting = kozijnkaderPlaatsing.Segment.GeefStartRichting().HoekX();

#pragma warning disable CS0618 // Type or member is obsolete
                                // Side B becomes the default gap shape, while side A keeps its
                                // contra copy.
                                pasvormB = DhKozijnPasvorm.DefaultGat;

                                List<DhKozijnProfielSet> varianten = DhKozijnProfielSetKader.Maak(pasvormA, pasvormB, richting, false).Cast<DhKozijnProfielSet>().ToList();
#pragma warning restore CS0618 // Type or member is obsolete
                                // Prefers a set matching the surrounding outer frame profiles.
                                // Without one, the first variant is used through a temporary
                                // placement, which requires at least one variant.
                                DhKozijnProfielSet voorkeur = this.BepaalDefaultProfielVoorkeur2(roots, kozijnprofielen, null);
                                if (voorkeur == null)
                                {
                                    DhKozijnProfielKaderPlaatsing plaatsingk = new DhKozijnProfielKaderPlaatsing(varianten[0], varianten, plaats as DhKozijnProfielPlaatsing);
                                    voorkeur = plaatsingk.ProfielSet;
                                }

                                // The profile is replaced through the normal pipeline with the
                                // Verlengd and Selectie methods. That pipeline opens its own
                                // history action inside this one.
                                DhKozijnVervangRequests requests = new DhKozijnVervangRequests
                                {
                                    MethodeKaderaansluiting = DhKozijnVervangMethodeKaderaansluiting.Verlengd,
                                    MethodeProfiel = DhKozijnVervangMethodeProfiel.Selectie
                                };

                                DhKozijnVervangRequest request = new DhKozijnVervangRequest(kozijnkaderPlaatsing, voorkeur, varianten, kozijnkaderPlaatsing.Uitlijning, kozijnkaderPlaatsing.PlaatsingStatus);
                                requests.Add(request);
                                this.VervangProfielPlaatsingen(requests, out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen);
                                // With exactly one replacement the new placement is taken over,
                                // and Binnen and the outer flag are set again on it.
                                if (nieuwePlaatsingen.Count == 1)
                                {
                                    kozijnkaderPlaatsing = nieuwePlaatsingen[0].NieuwePlaatsing as DhKozijnProfielKaderPlaatsing;
                                    kozijnkaderPlaatsing.Uitlijning.Uitlijning = DhKozijnProfielUitlijningEnum.Binnen;
                                    kozijnkaderPlaatsing.IsTussenPlaatsing = false;
                                }

                                DhKozijnPlaatsingRelatie relatieKader = kozijnkaderPlaatsing.Relatie;
                                DhKozijnVullingPlaatsing aangrenzendeVulling = relatieKader.AangrenzendeVullingen[0];
                                aangrenzendeVulling.GeefGridvlak();
                                relatieKader.GeefRandVorige(aangrenzendeVulling);
                                relatieKader.GeefRandVolgende(aangrenzendeVulling);
                            }

                            // Queued for the next Uitlijnen and redrawn right away.
                            this.ProfielenUitlijnen.Add(kozijnkaderPlaatsing);
                            kozijnkaderPlaatsing.Herteken();
                        }
                    }

                    // The whole view is redrawn once, after all removed and adjusted placements
                    // are processed.
                    this.Herteken();
                    gewijzigd = true;
                }

                // The backing field is set directly, for every call that reaches this point,
                // including profile kinds that return false.
                this.mIsGewijzigd = true;

                sessie.Geschiedenis.EindActieGelukt();

                return gewijzigd;
            }
            catch (Exception e)
            {
                // On an exception the error is logged, the history action closes as failed, and
                // false is returned. Out lists keep what was collected.
                sessie.Errors.Exception(e);
                sessie.Geschiedenis.EindActieMislukt();
                return false;
            }
        }
        #endregion
    }
}
