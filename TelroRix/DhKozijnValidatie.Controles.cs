/*
 * Checks the profiles of window-frame series against a set of static on/off flags and collects
 * every finding as a DhKozijnError in the current session's Errors list. For each serie,
 * VoerValidatieUit reads the serie and runs the per-profile checks in a fixed order; each check
 * returns at once when its flag is off. It then checks glazing profiles against the whole profile
 * list. valideerVoorRegressie switches every flag on and walks the serie tree, then deduplicates
 * and filters the collected errors into a tab-separated text file. StartValidatie wraps all of
 * this in a fresh session that it closes again. All state is static, so every caller shares the
 * flags, the cancel flag and the running flag.
 */
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace TelroRix {
    /// <summary>
    /// Every member is static, so the class is used without an instance and a setting made by one
    /// caller stays in force for the next.
    /// </summary>
    public static class DhKozijnValidatie {

        /// <summary>
        /// Progress callback; VoerValidatieUit calls it once per profile as (profile name, -1, -1),
        /// and valideerVoorRegressieIntern calls it once per serie as (serie name, index so far,
        /// total series).
        /// </summary>
        public delegate void Voortgang(string watDan, int welke, int max);
        public delegate void VoortgangVeranderdDelegate(object sender, DhKozijnValidatieVoortgangEventArgs e);
        public delegate void ValidateVeranderdDelegate(object sender, DhKozijnValidatieVeranderdEventArgs e);


        /// <summary>
        /// Raised after a profile's checks finish, but only when MeldVoortgang is true; the sender
        /// is the profile and the argument carries a whole-number percentage.
        /// </summary>
        public static event VoortgangVeranderdDelegate VoortgangVeranderd;


        /// <summary>
        /// Raised with null as sender and the serie, once with true before a serie is validated and
        /// once with false afterwards, including when the serie's validation hit an exception.
        /// </summary>
        public static event ValidateVeranderdDelegate ValidatieVeranderd;



        /// <summary>
        /// Each mControle* flag switches one check on; all start false and are only changed through
        /// their properties, so a check does nothing until a caller or valideerVoorRegressie turns
        /// it on.
        /// </summary>
        private static bool mControleAanzichtbreedte = false;
        private static bool mControleGeometrie = false;
        private static bool mControleGlaszettingpunten = false;
        private static bool mControlePasvormType = false;
        private static bool mControleSmarkpunten = false;
        private static bool mControleSmarkvakken = false;
        private static bool mControleVariabelHoogte = false;
        private static bool mControleVleugelOpKader = false;
        private static bool mControleTochtprofielPunt = false;
        private static bool mControlePerformance = false;
        private static bool mControleZaagZelfSnijdend = false;
        private static bool mControleDrieDZelfsnijdend = false;
        /// <summary>
        /// Application directions in radians, for 0, 90, 180 and 270 degrees in that order;
        /// ControleerRekkendeRechthoekPastOpKader picks them by index, so the order of this array
        /// must not change.
        /// </summary>
        private static double[] mToepassingsrichtingen = { 0, System.Math.PI / 2, System.Math.PI, System.Math.PI * 3 / 2 };
        /// <summary>
        /// Backs IsRunning; set true while a validation runs and reset in finally blocks.
        /// </summary>
        private static bool mIsRunning = false;
        /// <summary>
        /// Read through MeldVoortgang; when false the VoortgangVeranderd event is never raised,
        /// even if handlers are attached.
        /// </summary>
        private static bool mMeldVoorgang = false;
        /// <summary>
        /// This flag is set by Annuleer and is cleared when a running validation stops on it.
        /// </summary>
        private static bool mValidatieAnnuleren = false;

        /// <summary>
        /// Start validatie, laad serie indien nodig
        /// </summary>
        /// <param name="uitvoerBestand"></param>
        /// <param name="aantalGevondenFouten"></param>
        /// <param name="prog"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool StartValidatie(string uitvoerBestand, out int aantalGevondenFouten, Voortgang prog = null, DoWorkEventArgs e = null) {
            // A new session is created per call, and a function returning it is registered with
            // the factory; every Huidig() call below comes after this registration.
            DhKozijnSessie kozsessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => kozsessie);

            // The user settings, search session, session and single-thread mode are all set up
            // before validation starts, and the session is torn down again in reverse order below.
            DhKozijnSessieFactory.Huidig().ZetUserInstellingen(TelroRix.DhKozijnGebruiker.Validatie);
            DhKozijnSessieFactory.Huidig().StartZoekSessie();
            DhKozijnSessieFactory.Huidig().StartSessie(null, false, null);
            DhKozijnSessieFactory.Huidig().ForceerSingleThread = true;

            bool ret;
            aantalGevondenFouten = 0;

            // The count returned is the number of lines written to the output file after
            // deduplication and filtering, not the raw number of errors collected.
            aantalGevondenFouten = valideerVoorRegressie(uitvoerBestand, prog, e);

            // Because warnings and notices are filtered out of the file, a run that found only
            // those still counts as passed and returns true.
            ret = aantalGevondenFouten == 0;

            // Each teardown step has its own try so a failure in one does not skip the others; any
            // exception is dropped and has no effect on the return value.
            try {
                DhKozijnSessieFactory.Huidig().KozijnSeries.Clear();
            }
            catch (Exception) {
                //Ignore
            }

            try {
                DhKozijnSessieFactory.Huidig().SluitZoekSessie();
            }
            catch (Exception) {
                //Ignore
            }


            try {
                DhKozijnSessieFactory.Huidig().SluitSessie();
            }
            catch (Exception) {
                //Ignore
            }

            // True only when no error line was written, as worked out right after validation; the
            // teardown steps cannot change it.
            return ret;
        }

        /// <summary>
        /// Als TRUE dan wordt er gecontroleerd of er geometrie is in elk profiel
        /// </summary>
        public static bool ControleerOpGeometrieAanwezig {
            // Read by ControleerGeometrie; profiles without geometry are then reported as Fout.
            get { return mControleGeometrie; }
            set { mControleGeometrie = value; }
        }

        /// <summary>
        /// Als TRUE dan wordt er gecontroleerd of de techniek strikt de verspringing aartsen en stolpen voorziet
        /// </summary>
        public static bool ControleerOpPasvormType {
            // Read by ControleerPasvormType.
            get { return mControlePasvormType; }
            set { mControlePasvormType = value; }
        }

        /// <summary>
        /// Als TRUE dan wordt er gecontroleerd of alle aanzichten nog kloppen
        /// </summary>
        public static bool ControleerOpAanzichtbreedte {
            // Read by ControleerAanzichtBreedte.
            get { return mControleAanzichtbreedte; }
            set { mControleAanzichtbreedte = value; }
        }

        public static bool ControleerOpSmarkvakken {
            // Read by ControleerSmarkvakken, which compares each filled fit with the marker boxes
            // in the geometry.
            get { return mControleSmarkvakken; }
            set { mControleSmarkvakken = value; }
        }

        public static bool ControleerVleugelOpKader {
            // Read by ControleerVleugelPastOpKader and by ControleerRekkendeRechthoekPastOpKader,
            // so one flag switches both frame-fit checks.
            get { return mControleVleugelOpKader; }
            set { mControleVleugelOpKader = value; }
        }

        public static bool ControleerOpSmarkpunten {
            // Read by ControleerSmarkPunten, which only acts on frame profiles with a hole fit.
            get { return mControleSmarkpunten; }
            set { mControleSmarkpunten = value; }
        }

        public static bool ControleerOpGlaszettingpunten {
            // Read by ControleerGlaszettingpunten and by ControleerGlaszettingToepassing, so one
            // flag switches both glazing checks.
            get { return mControleGlaszettingpunten; }
            set { mControleGlaszettingpunten = value; }
        }

        public static bool ControleerOpTochtprofielPunten {
            // Read by ControleerTochtprofielenOpPunt.
            get { return mControleTochtprofielPunt; }
            set { mControleTochtprofielPunt = value; }
        }

        public static bool ControleerOpVariabeleHoogte {
            // Read by ControleerVariabeleHoogte.
            get { return mControleVariabelHoogte; }
            set { mControleVariabelHoogte = value; }
        }

        public static bool ControleerOpPerformance {
            // Read by ControleerPerformance, which reports missing own width and depth values.
            get { return mControlePerformance; }
            set { mControlePerformance = value; }
        }

        public static bool IsRunning {
            // Reflects mIsRunning; this property has no setter, so only the validation methods
            // change it.
            get { return mIsRunning; }
        }

        public static bool ControleerOpZaagGeometrieZelfSnijdend {
            // Read by ControleerZaagGeometrieZelfSnijdend; when on, that check forces geometry to
            // be built for each profile.
            get { return mControleZaagZelfSnijdend; }
            set { mControleZaagZelfSnijdend = value; }
        }

        public static bool ControleerOpGeometrie3DZelfSnijdend {
            // Read by ControleerDrieDZelfsnijdend; when on, that check also forces geometry for
            // each profile.
            get { return mControleDrieDZelfsnijdend; }
            set { mControleDrieDZelfsnijdend = value; }
        }

        public static bool MeldVoortgang {
            // Gates the VoortgangVeranderd event only; the Voortgang callback passed as a
            // parameter is called whatever this is set to.
            get { return mMeldVoorgang; }
            set { mMeldVoorgang = value; }
        }

        /// <summary>
        /// Breekt huidige validatie af.
        /// </summary>
        public static void Annuleer() { mValidatieAnnuleren = true; }

        /// <summary>
        /// Voer validatie uit op alle profielen uit de geladen serie.
        /// </summary>
        public static void VoerValidatieUit(DoWorkEventArgs e = null) {
            // Validates the session's active serie, clearing earlier errors first so the list
            // holds only this run's findings.
            mIsRunning = true;
            try {
                DhKozijnSessieFactory.Huidig().Errors.Clear();
                // The inner overload catches its own exceptions per profile and per serie; the
                // empty catch here covers failures outside it, such as a missing active serie.
                VoerValidatieUit(DhKozijnSessieFactory.Huidig().ActieveSerie, null, e);
                // The stretching-rectangle check runs once for the whole serie after all profiles,
                // and only when it has at least one such rectangle.
                if (DhKozijnSessieFactory.Huidig().ActieveSerie.RekkendeRechthoeken.Count > 0) { ControleerRekkendeRechthoekPastOpKader(); }
            }
            catch { }
            finally {
                mIsRunning = false;
            }
        }

        /// <summary>
        /// Voer validatie uit op alle profielen in een specifieke serie
        /// </summary>
        /// <param name="serie"></param>
        public static void VoerValidatieUit(DhKozijnSerie serie, Voortgang progressie = null, DoWorkEventArgs e = null) {
            // Handlers learn that validation of this serie is starting before any state is
            // changed.
            if (ValidatieVeranderd != null) {
                ValidatieVeranderd(null, new DhKozijnValidatieVeranderdEventArgs(serie, true));
            }

            mIsRunning = true;
            // The caller's single-thread setting is saved and single-thread mode forced for the
            // run, and the finally block puts the saved value back.
            Boolean origForceerThreadSafeState = DhKozijnSessieFactory.Huidig().ForceerSingleThread;
            DhKozijnSessieFactory.Huidig().ForceerSingleThread = true;
            try {
                // Set as the active serie first, because ControleerVleugelPastOpKader reads the
                // active serie rather than the one passed in.
                DhKozijnSessieFactory.Huidig().ActieveSerie = serie;
                // The serie is read before its profiles are listed, so the list below reflects the
                // loaded data.
                serie.Lees();

                //Vraag alle profielen op in deze serie
                List<DhKozijnBasisObject> alleProfielen = serie.GeefAlleProfielen();

                //Voor alle profielen vraag deze uit en voer alle controles uit.
                for (int aant = 0; aant < alleProfielen.Count; aant++) {
                    // Annuleer sets e.Cancel, resets the flag and stops checking the remaining
                    // profiles.
                    if (mValidatieAnnuleren) {
                        // Only the profile loop is left; the glazing check below and the closing
                        // ValidatieVeranderd event still run for this serie. A flag set while
                        // nothing is running stays set until the next loop reaches this check,
                        // which then stops before its first profile.
                        if (e != null) e.Cancel = true;
                        mValidatieAnnuleren = false;
                        break;
                    }

                    DhKozijnBasisObject profiel = alleProfielen[aant];

                    //De GUI kan een progress bar updaten met huidige positie
                    if (progressie != null) { progressie(profiel.Naam, -1, -1); }

                    // The checks run in this order for each profile; an exception in one skips the
                    // remaining checks for that profile only, and the loop continues with the next
                    // profile.
                    try {
                        ControleerGeometrie(profiel);
                        ControleerPasvormType(profiel);
                        ControleerAanzichtBreedte(profiel);
                        ControleerSmarkvakken(profiel);
                        ControleerVleugelPastOpKader(profiel);
                        ControleerSmarkPunten(profiel);
                        ControleerGlaszettingpunten(profiel);
                        ControleerTochtprofielenOpPunt(profiel);
                        ControleerVariabeleHoogte(profiel);
                        ControleerPerformance(profiel);
                        ControleerZaagGeometrieZelfSnijdend(profiel);
                        ControleerDrieDZelfsnijdend(profiel);

                        // Progress is reported after the checks, so a profile whose checks throw
                        // reports none.
                        if (MeldVoortgang && VoortgangVeranderd != null) {
                            double huidig = Convert.ToDouble(aant);
                            double aantalprofielen = Convert.ToDouble(alleProfielen.Count);
                            // Uses the index before it is incremented, so the value never reaches
                            // 100: with four profiles it reports 0, 25, 50 and 75. Convert.ToInt32
                            // rounds to the nearest whole number, so with three profiles the
                            // second report is 33.33 and becomes 33.
                            double resultaat = (((huidig) / (aantalprofielen)) * 100);
                            VoortgangVeranderd(profiel, new DhKozijnValidatieVoortgangEventArgs(Convert.ToInt32(resultaat)));
                        }
                    }
                    catch (Exception exp) {
                        // The exception message becomes part of the description, so the profile
                        // still appears in the report even though some of its checks did not run.
                        DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Profiel", $"{profiel.Naam} veroorzaakt error! {exp.Message}", profiel);
                        DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                    }
                }

                //Alleen voor glaszettingsprofielen kijken of er aansluitende montageprofielen zijn.
                foreach (DhKozijnProfielGlaszetting profiel in serie.Glaszettingsprofielen) {
                    // The cast to DhKozijnProfiel throws if any profile in the list is not of that
                    // type. That exception is caught by the outer catch, which records it and ends
                    // this loop.
                    ControleerGlaszettingToepassing(profiel, alleProfielen.Cast<DhKozijnProfiel>().ToList());
                }

            }
            catch (Exception ex) {
                // Anything that escapes the per-profile handling, such as a failure in Lees or in
                // the glazing loop, ends the serie's validation and is recorded once against the
                // serie.
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Serie", $"{serie.Naam} veroorzaakt error! {ex.Message}", serie));
            }
            finally {
                mIsRunning = false;
                // Runs on success and on failure, so a thrown exception neither leaves
                // single-thread mode forced nor leaves the running flag set.
                DhKozijnSessieFactory.Huidig().ForceerSingleThread = origForceerThreadSafeState;
            }

            // Raised after the finally block, so handlers see the restored single-thread setting.
            if (ValidatieVeranderd != null) {
                ValidatieVeranderd(null, new DhKozijnValidatieVeranderdEventArgs(serie, false));
            }
        }

        /// <summary>
        /// Check alle profielen in kozijn op een pasvorm type. Sluitkw = geen, Spie = SB + verplicht SA
        /// </summary>
        /// <param name="basis">Kan een kamerprofiel, stolp, vleugel, wissel, passtuk zijn met sluitkw en spie</param>
        private static void ControleerPasvormType(DhKozijnBasisObject basis) {
            // Each type branch below asks the profile for its missing fits; only the first branch
            // whose type matches runs, and at most one error is added per profile.
            if(!ControleerOpPasvormType) { return; }

            List<string> foutmeldingen = new List<string>();
            DhKozijnSessie session = DhKozijnSessieFactory.Huidig();

            // The profile types are tested in this order, so a profile that matched several of
            // them would be handled by the first match only.
            if(basis is DhKozijnProfielKader) {
                DhKozijnProfielKader kader = basis as DhKozijnProfielKader;
                // OntbrekendePasvormen returns true when fits are missing and fills the list with
                // their descriptions; these are joined with ", " into a single Fout message.
                if (kader.OntbrekendePasvormen(out foutmeldingen)) {
                    string joinMelding = string.Join(", ", foutmeldingen.ToArray());
                    session.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Pasvormen", $"{basis.Naam} heeft geen pasvorm(en): {joinMelding}", "Pasvorm type", "Validatie", basis));
                    return;
                }
            }
            else if(basis is DhKozijnProfielWissel) {
                DhKozijnProfielWissel wissel = basis as DhKozijnProfielWissel;
                if (wissel.OntbrekendePasvormen(out foutmeldingen)) {
                    string joinMelding = string.Join(", ", foutmeldingen.ToArray());
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Pasvormen", $"{basis.Naam} heeft geen pasvorm(en): {joinMelding}", "Pasvorm type", "Validatie", basis));
                    return;
                }
            }
            else if(basis is DhKozijnProfielStolpVleugel) {
                DhKozijnProfielStolpVleugel stolpvlg = basis as DhKozijnProfielStolpVleugel;
                if (stolpvlg.OntbrekendePasvormen(out foutmeldingen)) {
                    string joinMelding = string.Join(", ", foutmeldingen.ToArray());
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Pasvormen", $"{basis.Naam} heeft geen pasvorm(en): {joinMelding}", "Pasvorm type", "Validatie", basis));
                    return;
                }
            }
            else if(basis is DhKozijnProfielStolp) {
                DhKozijnProfielStolp stolp = basis as DhKozijnProfielStolp;
                if (stolp.OntbrekendePasvormen(out foutmeldingen)) {
                    string joinMelding = string.Join(", ", foutmeldingen.ToArray());
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Pasvormen", $"{basis.Naam} heeft geen pasvorm(en): {joinMelding}", "Pasvorm type", "Validatie", basis));
                    return;
                }
            }
            else if(basis is DhKozijnProfielGlaslat) {
                DhKozijnProfielGlaslat stolp = basis as DhKozijnProfielGlaslat;
                if (stolp.OntbrekendePasvormen(out foutmeldingen)) {
                    string joinMelding = string.Join(", ", foutmeldingen.ToArray());
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Pasvormen", $"{basis.Naam} heeft geen pasvorm(en): {joinMelding}", "Pasvorm type", "Validatie", basis));
                    return;
                }
            }
            else if(basis is DhKozijnProfielGlasroede) {
                DhKozijnProfielGlasroede grd = basis as DhKozijnProfielGlasroede;
                if (grd.OntbrekendePasvormen(out foutmeldingen)) {
                    string joinMelding = string.Join(", ", foutmeldingen.ToArray());
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Pasvormen", $"{basis.Naam} heeft geen pasvorm(en): {joinMelding}", "Pasvorm type", "Validatie", basis));
                    return;
                }
            }
        }

        /// <summary>
        /// Check alle profielen in kozijn op een aanzichtbreedte.
        /// </summary>
        /// <param name="basis">Kan een kamerprofiel, stolp, vleugel, wissel, passtuk zijn met sluitkw en spie</param>
        private static void ControleerAanzichtBreedte(DhKozijnBasisObject basis) {
            // All findings here are Fout except those for switch profiles, which are reported as
            // Waarschuwing.
            if (ControleerOpAanzichtbreedte) {
                if (basis is DhKozijnProfielKader || basis is DhKozijnProfielWissel || basis is DhKozijnProfielVleugel
                    || basis is DhKozijnProfielStolp || basis is DhKozijnProfielStolpVleugel || basis is DhKozijnProfielGlaslat) {
                    // The width is read from the instance's item list by a fixed key; a missing
                    // item and an item without a value are both treated as no width.
                    DhItem item = basis.Instantie.Items[new Guid("b16f90cd-94d7-41a8-98bc-439e009cd8b9")];
                    if (item == null || item.Waarde == null) {
                        DhKozijnErrorEnum type = DhKozijnErrorEnum.Fout;
                        // For switch profiles a missing width is only a warning, while every other
                        // listed type gets a Fout.
                        if (basis is DhKozijnProfielWissel) {
                            type = DhKozijnErrorEnum.Waarschuwing;
                        }
                        DhKozijnError error = new DhKozijnError(type, "Eigenschap", basis.Naam + " heeft geen aanzichtbreedte!", "Aanzichtbreedte", "Validatie", basis);
                        DhKozijnSessieFactory.Huidig().Errors.Add(error);
                    }
                }

                if (basis is DhKozijnProfielKader) {
                    DhKozijnProfielKader kader = basis as DhKozijnProfielKader;
                    //Als het kaderprofiel omkeerbaar is verwachten we ook een intern aanzichtbreedte
                    if (kader.IsOmkeerbaar(false) || kader.IsOmkeerbaar(true)) {
                        // A reversible frame, on either side, must also have an internal width,
                        // stored under a second fixed key.
                        DhItem item = basis.Instantie.Items[new Guid("7e15e159-742a-402e-80a5-af507b62f8d3")];
                        if (item == null || item.Waarde == null) {
                            DhKozijnError error = new DhKozijnError(DhKozijnErrorEnum.Fout, "Eigenschap", basis.Naam + " heeft geen aanzichtbreedte intern!", "Aanzichtbreedte", "Validatie", basis);
                            DhKozijnSessieFactory.Huidig().Errors.Add(error);
                        }
                    }
                }

                if (basis is DhKozijnProfielWissel) {
                    DhKozijnProfielWissel wissel = basis as DhKozijnProfielWissel;
                    //Als het wisselprofielprofiel omkeerbaar is verwachten we ook een intern aanzichtbreedte
                    if (wissel.IsOmkeerbaar(false) || wissel.IsOmkeerbaar(true)) {
                        // Same internal-width check as for frames, but for switch profiles a
                        // missing value is a warning.
                        DhItem item = basis.Instantie.Items[new Guid("7e15e159-742a-402e-80a5-af507b62f8d3")];
                        if (item == null || item.Waarde == null) {
                            DhKozijnError error = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Eigenschap", basis.Naam + " heeft geen aanzichtbreedte intern!", "Aanzichtbreedte", "Validatie", basis);
                            DhKozijnSessieFactory.Huidig().Errors.Add(error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controleer of een profiel geometrie heeft (aanwezig)
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerGeometrie(DhKozijnBasisObject basis) {
            // Any exception while reading HeeftGeometrie is swallowed, so a profile that cannot be
            // inspected gets no finding from this check.
            if (ControleerOpGeometrieAanwezig) {
                try {
                    //Controle geometrie
                    if (!basis.HeeftGeometrie) {
                        // The error is tagged with the profile, so the regression report can show
                        // its name and source reference.
                        DhKozijnError error = new DhKozijnError(DhKozijnErrorEnum.Fout, "Profiel", $"{basis.Naam} heeft geen geometrie.", "Geometrie aanwezig", "Validatie", basis);
                        DhKozijnSessieFactory.Huidig().Errors.Add(error);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Controleer of de vlak- en lijnvormige elementen in de geometrie een variabele hoogte hebben
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerVariabeleHoogte(DhKozijnBasisObject basis) {
            // Only planar and linear placements that carry height info are checked; other
            // elements, and elements without height info, are skipped.
            if (ControleerOpVariabeleHoogte) {
                try {
                    if (basis.HeeftGeometrie) {
                        // Walks the 2.5D model in order, so the first element found without
                        // variable height is the one named in the error.
                        for (int i = 0; i < basis.Geometrie.Model2D5.Count; i++) {
                            DhGeElement element = basis.Geometrie.Model2D5[i];
                            if (element.HoogteInfo != null) {
                                if (element is DhGe2DVlakvormigePlaatsing || element is DhGe2DLijnvormigePlaatsing) {
                                    if (!element.HoogteInfo.ElementHoogteVariabel) {
                                        DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Geometrie", $"{element.BoomViewerNaam} in {basis.Naam} heeft geen variabele hoogte.", "Variabele hoogte", "Validatie", basis);
                                        DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                                        // Stops after the first such element, so a profile gets at
                                        // most one variable-height error however many elements are
                                        // fixed in height.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch {
                    // Any exception during the walk, such as a missing model, becomes a single
                    // Fout saying the height could not be checked.
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Variabele element hoogte", $"Kan variabele element hoogte niet controleren van profiel {basis.Naam}", "Variabele hoogte", "Validatie", basis));
                }
            }
        }

        /// <summary>
        /// Controleer alle Smarkvakken of het pasvorm type in ons systeem ook aanwezig is in het Oblero bestand.
        /// </summary>
        /// <param name="basis"></param>
        private static void VergelijkSmarkVakType(DhKozijnBasisObject basis, DhKozijnPasvorm pasvorm) {
            // The expected caption is the fit's kind followed by a space and its trimmed name; for
            // a kind "X" and name " ab " it becomes "X ab". It is compared case-insensitively
            // below.
            string besturingsTeksten = pasvorm.Naam.Trim();
            string verwachtCaption = pasvorm.Soort.ToString().Trim() + " " + besturingsTeksten;
            string zoekCaption;
            string foundCaption = string.Empty;
            bool gevonden = false;
            bool zoekenLinks = true;

            // Rebate B and the two stile-B fits sit on the right of the profile, so their marker
            // boxes are searched where the box reaches x ≥ 0; every other fit is searched on the
            // left, where XMin ≤ 0.
            switch (pasvorm.Pasvorm) {
                case DhKozijnPasvormEnum.SponningB:
                case DhKozijnPasvormEnum.StomeStolpB:
                case DhKozijnPasvormEnum.VerspringingStolpB:
                    zoekenLinks = false;
                    break;
            }

            try {
                //Probeer in geometrie de smarkvakken te vinden
                if (basis.HeeftGeometrie) {
                    // Each marker box on the searched side is tested until one matches; the
                    // captions of the ones that do not match are gathered for the error text.
                    foreach (DhGeModelPlaatsing smarkvak in basis.MarkeerVakken) {
                        // The marker box is cast with as, and only its bounding box is used to
                        // decide which side of the profile it lies on.
                        DhGeBoundingBox box = DhKozijnGeometrieHelper.GeefBoundingBox(smarkvak as DhGe2DObleroParametrischePlaatsing);

                        // Glazing beads skip the side test, so all of their marker boxes are
                        // compared whatever their position.
                        if (basis is DhKozijnProfielGlaslat || (zoekenLinks && box.XMin <= 0) || (!zoekenLinks && box.XMax >= 0)) {

                            // Only the first text value of the marker box is read; a box without
                            // text values throws, and that ends in the catch below.
                            zoekCaption = smarkvak.TekstWaardes[0].Doel;
                            if (zoekCaption.ToLower() == verwachtCaption.ToLower()) {
                                gevonden = true;
                                break;
                            }
                            // Builds a list such as "Gevonden pasvorm(en): A, B" from the captions
                            // seen before the match or the end of the list.
                            if (foundCaption == string.Empty) {
                                foundCaption = "Gevonden pasvorm(en): " + zoekCaption;
                            }
                            else
                                foundCaption += ", " + zoekCaption;
                        }
                    }

                    // With nothing on the searched side the message says "geen", so the report
                    // always states what was found.
                    if (!gevonden) {
                        if (foundCaption == string.Empty)
                            foundCaption = "Gevonden pasvorm(en): geen";

                        // The error is tagged with the fit, not the profile, so the report takes
                        // its name and reference from the fit's instance.
                        string foutcaption = $"{pasvorm.Parent.Naam} - Pasvorm {pasvorm.Pasvorm.ToString()}, type {verwachtCaption} niet gevonden in geometrie! {foundCaption}.";
                        DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkvakken", foutcaption, "Smarkvak type", "Validatie", pasvorm);
                        DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                    }
                }
                else {
                    // A profile without geometry gets a Fout here instead of a comparison.
                    DhKozijnError error = new DhKozijnError(DhKozijnErrorEnum.Fout, "Geometrie", "Profiel " + basis.Naam + " heeft geen geometrie.", basis);
                    DhKozijnSessieFactory.Huidig().Errors.Add(error);
                }
            }
            catch {
                // Any failure while searching is reported as missing geometry for the fit's
                // parent, without a tag, so its report line has empty name and id fields.
                string foutcaption = $"{pasvorm.Parent.Naam} - Geen geometrie gevonden.";
                DhKozijnError error = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkvakken", foutcaption);
                DhKozijnSessieFactory.Huidig().Errors.Add(error);
            }
        }

        /// <summary>
        /// Controleer de pasvormen van een profiel tegen de smarkvakken in de geometrie
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerSmarkvakken(DhKozijnBasisObject basis) {
            // Each fit is checked twice: first its measurements against its marker box, then its
            // caption against the captions of the boxes. The fits checked depend on which profile
            // types the object casts to.
            if (ControleerOpSmarkvakken) {
                DhKozijnProfiel profiel = basis as DhKozijnProfiel;
                // Rebate A is checked for any profile cast that has it.
                if (profiel != null && profiel.HeeftPasvormSponningA) {
                    VergelijkPasvormMetGeometrie(profiel.PasvormSponningA);
                    VergelijkSmarkVakType(basis, profiel.PasvormSponningA);
                }

                DhKozijnProfielFrame frame = basis as DhKozijnProfielFrame;
                if (frame != null && frame.HeeftPasvormGat) {
                    VergelijkPasvormMetGeometrie(frame.PasvormGat);
                    VergelijkSmarkVakType(basis, frame.PasvormGat);
                }

                DhKozijnProfielKader kader = basis as DhKozijnProfielKader;
                if (kader != null) {
                    if (kader.HeeftPasvormSponningB) {
                        VergelijkPasvormMetGeometrie(kader.PasvormSponningB);
                        VergelijkSmarkVakType(basis, kader.PasvormSponningB);
                    }

                    int aantalSponningen = 0;
                    if (kader.HeeftPasvormSponningA) {
                        aantalSponningen++;
                    }
                    if (kader.HeeftPasvormSponningB) {
                        aantalSponningen++;
                    }
                    // Only fewer rebate boxes than filled rebate fits is an error: with A and B
                    // filled (2) and one rebate box in the geometry, the message reads "2 gevuld
                    // en 1 in geometrie". More boxes than fits passes.
                    if (basis.AantalSponningVakken < aantalSponningen) {
                        string foutcaption = $"{basis.Naam} - heeft ongelijk aantal sponning smarkvakken. {aantalSponningen} gevuld en {basis.AantalSponningVakken} in geometrie.";
                        DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkvakken", foutcaption, basis);
                        DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                    }
                }

                DhKozijnProfielVleugel vleugel = basis as DhKozijnProfielVleugel;
                if (vleugel != null) {
                    if (vleugel.HeeftPasvormSponningB) {
                        VergelijkPasvormMetGeometrie(vleugel.PasvormSponningB);
                        VergelijkSmarkVakType(basis, vleugel.PasvormSponningB);
                    }
                    if (vleugel.HeeftPasvormContraB) {
                        VergelijkPasvormMetGeometrie(vleugel.PasvormContraB);
                        VergelijkSmarkVakType(basis, vleugel.PasvormContraB);
                    }

                    int aantalSponningen = 0;
                    if (vleugel.HeeftPasvormSponningA) {
                        aantalSponningen++;
                    }
                    if (vleugel.HeeftPasvormSponningB) {
                        aantalSponningen++;
                    }
                    // Same rebate-count rule as for frames, applied to sash profiles.
                    if (basis.AantalSponningVakken < aantalSponningen) {
                        string foutcaption = $"{basis.Naam} - heeft ongelijk aantal sponning smarkvakken. {aantalSponningen} gevuld en {basis.AantalSponningVakken} in geometrie.";
                        DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkvakken", foutcaption, basis);
                        DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                    }
                }

                DhKozijnProfielGlaslat glaslat = basis as DhKozijnProfielGlaslat;
                if (glaslat != null && glaslat.HeeftPasvormContraB) {
                    VergelijkPasvormMetGeometrie(glaslat.PasvormContraB);
                    VergelijkSmarkVakType(basis, glaslat.PasvormContraB);
                }

                DhKozijnProfielGlasroede glasroede = basis as DhKozijnProfielGlasroede;
                if (glasroede != null && glasroede.HeeftPasvormSponningB) {
                    VergelijkPasvormMetGeometrie(glasroede.PasvormSponningB);
                    VergelijkSmarkVakType(basis, glasroede.PasvormSponningB);
                }

                DhKozijnProfielStolp stolp = basis as DhKozijnProfielStolp;
                if (stolp != null && stolp.HeeftPasvormSponningB) {
                    VergelijkPasvormMetGeometrie(stolp.PasvormSponningB);
                    VergelijkSmarkVakType(basis, stolp.PasvormSponningB);
                }
            }
        }

        /// <summary>
        /// Pasvormen komen niet altijd overeen met markeervakken in geometrie. Extra controleren op positie
        /// </summary>
        /// <param name="pasvorm"></param>
        private static void VergelijkPasvormMetGeometrie(DhKozijnPasvorm pasvorm) {
            // Without a placement nothing can be measured, and the else branch reports that the
            // marker box was not found.
            if (pasvorm.Plaatsing != null) {
                bool xmatch = true;
                bool ymatch = true;
                // Both axes allow a 0.05 margin. The placement's height is compared with X and its
                // depth with Y.
                double TOLERANTIE = 0.05;

                // When X has a range, the height must lie in it, or lie in it after being moved by
                // 0.05 either way. For a range 10–20 and a height of 20.03, the direct test fails
                // but 19.98 lies inside, so X matches.
                if (pasvorm.X.StrengsteBereik != null) {
                    if (!pasvorm.X.StrengsteBereik.VoldoetWaarde(pasvorm.Plaatsing.Hoogte, LorsaLin.eItemWaardeType.DhDouble)) {
                        bool plus = pasvorm.X.StrengsteBereik.VoldoetWaarde(pasvorm.Plaatsing.Hoogte - TOLERANTIE, LorsaLin.eItemWaardeType.DhDouble);
                        bool min = pasvorm.X.StrengsteBereik.VoldoetWaarde(pasvorm.Plaatsing.Hoogte + TOLERANTIE, LorsaLin.eItemWaardeType.DhDouble);
                        if (!plus && !min) {
                            xmatch = false;
                        }
                    }
                }
                else {
                    // Without a range the absolute desired X must equal the height within 0.05.
                    if (Math.Abs(pasvorm.Xgewenst).EqualsMetTolerantie(pasvorm.Plaatsing.Hoogte, TOLERANTIE) == false) {
                        xmatch = false;
                    }
                }

                if (pasvorm.Y.StrengsteBereik != null) {
                    // A range with a minimum of zero or more is compared with the depth as it is,
                    // widened by 0.05 either way.
                    if ((double)pasvorm.Y.StrengsteBereik.GeefMinimum() >= 0) {
                        //geen - min - plus waarde
                        if (!pasvorm.Y.StrengsteBereik.VoldoetWaarde(pasvorm.Plaatsing.Diepte, LorsaLin.eItemWaardeType.DhDouble)) {
                            bool plus = pasvorm.Y.StrengsteBereik.VoldoetWaarde(pasvorm.Plaatsing.Diepte - TOLERANTIE, LorsaLin.eItemWaardeType.DhDouble);
                            bool min = pasvorm.Y.StrengsteBereik.VoldoetWaarde(pasvorm.Plaatsing.Diepte + TOLERANTIE, LorsaLin.eItemWaardeType.DhDouble);
                            if (!plus && !min) {
                                ymatch = false;
                            }
                        }
                    }
                    else {
                        // A range with a negative minimum is compared with the negated depth,
                        // widened by 0.05 either way. For a range from -12 to -8 and a depth of
                        // 10, -10 lies inside, so Y matches.
                        if (!pasvorm.Y.StrengsteBereik.VoldoetWaarde(-pasvorm.Plaatsing.Diepte, LorsaLin.eItemWaardeType.DhDouble)
                            && !pasvorm.Y.StrengsteBereik.VoldoetWaarde(-pasvorm.Plaatsing.Diepte + TOLERANTIE, LorsaLin.eItemWaardeType.DhDouble)
                            && !pasvorm.Y.StrengsteBereik.VoldoetWaarde(-pasvorm.Plaatsing.Diepte - TOLERANTIE, LorsaLin.eItemWaardeType.DhDouble)
                            ) {
                            ymatch = false;
                        }
                    }
                }
                else {
                    // Without a range the absolute desired Y must equal the depth within 0.05.
                    if (Math.Abs(pasvorm.Ygewenst).EqualsMetTolerantie(pasvorm.Plaatsing.Diepte, TOLERANTIE) == false) {
                        ymatch = false;
                    }
                }

                // The message shows only the axes that failed, giving the desired and measured
                // values for each.
                if (!xmatch || !ymatch) {
                    string caption = "";
                    if (!xmatch && !ymatch) {
                        caption = $"{pasvorm.Parent.Naam} - Pasvorm {pasvorm.Pasvorm.ToString()} heeft afwijkende maten [x={pasvorm.Xgewenst}, y={pasvorm.Ygewenst}], geometrie [x={pasvorm.Plaatsing.Hoogte}, y={pasvorm.Plaatsing.Diepte}].";
                    }
                    else if (!xmatch) {
                        caption = $"{pasvorm.Parent.Naam} - Pasvorm {pasvorm.Pasvorm.ToString()} heeft afwijkende maten [x={pasvorm.Xgewenst}], geometrie [x={pasvorm.Plaatsing.Hoogte}].";
                    }
                    else if (!ymatch) {
                        caption = $"{pasvorm.Parent.Naam} - Pasvorm {pasvorm.Pasvorm.ToString()} heeft afwijkende maten [y={pasvorm.Ygewenst}], geometrie [y={pasvorm.Plaatsing.Diepte}].";
                    }
                    DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkvakken", caption, pasvorm);
                    DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                }
            }
            else {
                string caption = $"{pasvorm.Parent.Naam} - Kan pasvorm {pasvorm.Pasvorm.ToString()} niet controleren. Plaatsing SMARKVAK niet gevonden.";
                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkvakken", caption, pasvorm);
                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
            }
        }

        /// <summary>
        /// Extra controle, of er bij een vleugel nog een bijbehorend kaderprofiel is met dezelfde draai, we kijken naar eigen pasvormren in het vleugelprofiel
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerVleugelPastOpKader(DhKozijnBasisObject basis) {
            // Runs only when the active serie has a sash-rotation filling. For each of the four
            // directions the sash can be placed at, at least one of its fits must yield a set of
            // frame profiles; the directions that yield none are listed in one warning.
            if (ControleerVleugelOpKader) {
                try {
                    if (DhKozijnSessieFactory.Huidig().ActieveSerie.HeeftVullingVleugelDraai) {
                        string fouttoepassing = string.Empty;
                        if (basis is DhKozijnProfielVleugel) {
                            // The loop follows the order of mToepassingsrichtingen, so the degrees
                            // appear in the message in the order 0, 90, 180, 270.
                            foreach (double rand in mToepassingsrichtingen) {
                                if (((DhKozijnProfielVleugel)basis).KanOnderHoek(rand)) {
                                    //Eerst contraboord kijken, als dat niet beschikbaar is dan sponningA kijken enz.
                                    List<DhKozijnProfielSetKader> set = DhKozijnProfielSetKader.Maak(((DhKozijnProfielVleugel)basis).PasvormContraB, null, rand);
                                    // Contra B is tried first; if it yields no set, rebate A is
                                    // tried, then rebate B. A direction fails only when all three
                                    // yield nothing.
                                    if (set.Count == 0) { set = DhKozijnProfielSetKader.Maak(((DhKozijnProfielVleugel)basis).PasvormSponningA, null, rand); }
                                    if (set.Count == 0) { set = DhKozijnProfielSetKader.Maak(((DhKozijnProfielVleugel)basis).PasvormSponningB, null, rand); }

                                    // The exact equality tests work because rand is taken from the
                                    // same array values these expressions produce.
                                    if (set.Count == 0) {
                                        if (rand == System.Math.PI / 2) {
                                            fouttoepassing += ", 90";
                                        }
                                        else if (rand == 0) {
                                            fouttoepassing += ", 0";
                                        }
                                        else if (rand == System.Math.PI * 3 / 2) {
                                            fouttoepassing += ", 270";
                                        }
                                        else if (rand == System.Math.PI) {
                                            fouttoepassing += ", 180";
                                        }
                                    }
                                }
                            }
                        }
                        // This is a separate if rather than an else, so an object that passes both
                        // type tests is checked by both blocks and adds to the same list.
                        if (basis is DhKozijnProfielStolpVleugel) {
                            foreach (double rand in mToepassingsrichtingen) {
                                if (((DhKozijnProfielStolpVleugel)basis).KanOnderHoek(rand)) {
                                    //Eerst sponningA kijken, als dat niet beschikbaar is dan sponningB.
                                    List<DhKozijnProfielSetKader> set = DhKozijnProfielSetKader.Maak(((DhKozijnProfielStolpVleugel)basis).PasvormSponningA, null, rand);
                                    if (set.Count == 0) { set = DhKozijnProfielSetKader.Maak(((DhKozijnProfielStolpVleugel)basis).PasvormSponningB, null, rand); }

                                    if (set.Count == 0) {
                                        if (rand == System.Math.PI / 2) {
                                            fouttoepassing += ", 90";
                                        }
                                        else if (rand == 0) {
                                            fouttoepassing += ", 0";
                                        }
                                        else if (rand == System.Math.PI * 3 / 2) {
                                            fouttoepassing += ", 270";
                                        }
                                        else if (rand == System.Math.PI) {
                                            fouttoepassing += ", 180";
                                        }
                                    }
                                }
                            }
                        }

                        // Every entry starts with ", ", so the message reads for example
                        // "toepassingsrichting, 90, 270 graden".
                        if (!string.IsNullOrEmpty(fouttoepassing)) {
                            if (fouttoepassing.Length > 0) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Vleugelprofielen", basis.Naam + " - Geen passende set kaderprofielen gevonden voor toepassingsrichting" + fouttoepassing + " graden");
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    // The exception goes to the error list's own exception handling, and a Fout
                    // naming the profile is added as well.
                    DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                    DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Vleugelprofielen", $"Kan vleugelprofiel controle niet uitvoeren op {basis}!", basis);
                    DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                }
            }
        }

        /// <summary>
        /// Extra controle, of er voor elke pasvorm van een rekkende rechthoek in de actieve serie een passende set kaderprofielen is
        /// </summary>
        private static void ControleerRekkendeRechthoekPastOpKader() {
            // Each stretching rectangle's four fits are checked in fixed directions: left at 90
            // degrees, top at 0, right at 270 and then 90, bottom at 180. A missing set at the
            // bottom is a warning; the other sides give Fout.
            if (ControleerVleugelOpKader) {
                if (DhKozijnSessieFactory.Huidig().ActieveSerie.RekkendeRechthoeken.Count > 0) {
                    foreach (DhKozijnRekkendeRechthoek rekkendeRechthoek in DhKozijnSessieFactory.Huidig().ActieveSerie.RekkendeRechthoeken) {
                        // Index 1 of mToepassingsrichtingen is π/2, that is 90 degrees.
                        List<DhKozijnProfielSetKader> set = DhKozijnProfielSetKader.Maak(rekkendeRechthoek.PasvormLinks, null, mToepassingsrichtingen[1]);

                        if (set.Count == 0) {
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkenderechthoek", $"{rekkendeRechthoek.Naam} - Geen passende set kaderprofielen gevonden voor pasvorm links {rekkendeRechthoek.PasvormLinks.Naam}");
                            DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                        }

                        set = DhKozijnProfielSetKader.Maak(rekkendeRechthoek.PasvormBoven, null, mToepassingsrichtingen[0]);
                        if (set.Count == 0) {
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkenderechthoek", $"{rekkendeRechthoek.Naam} - Geen passende set kaderprofielen gevonden voor pasvorm boven {rekkendeRechthoek.PasvormBoven.Naam}");
                            DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                        }

                        // Right is first tried at 270 degrees (index 3) and then at 90 degrees
                        // before it counts as missing.
                        set = DhKozijnProfielSetKader.Maak(rekkendeRechthoek.PasvormRechts, null, mToepassingsrichtingen[3]);
                        if (set.Count == 0) {
                            set = DhKozijnProfielSetKader.Maak(rekkendeRechthoek.PasvormRechts, null, mToepassingsrichtingen[1]);
                        }
                        if (set.Count == 0) {
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkenderechthoek", $"{rekkendeRechthoek.Naam} - Geen passende set kaderprofielen gevonden voor pasvorm rechts {rekkendeRechthoek.PasvormRechts.Naam}");
                            DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                        }

                        set = DhKozijnProfielSetKader.Maak(rekkendeRechthoek.PasvormOnder, null, mToepassingsrichtingen[2]);
                        if (set.Count == 0) {
                            set = DhKozijnProfielSetKader.Maak(rekkendeRechthoek.PasvormOnder, null, mToepassingsrichtingen[2]);
                        }
                        if (set.Count == 0) {
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Rekkenderechthoek", $"{rekkendeRechthoek.Naam} - Geen passende set kaderprofielen gevonden voor pasvorm onder {rekkendeRechthoek.PasvormOnder.Naam}");
                            DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controleer of profiel op goede punten ligt om naar te smarken. Invoegpunten zijn skp's die times staan op onderstaande punten
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerSmarkPunten(DhKozijnBasisObject basis) {
            // Only frame profiles with a hole fit are checked. Both insertion points must lie on
            // the expected edge of the profile's 2D bounding box, compared on y only, within 0.05.
            if (ControleerOpSmarkpunten) {
                double TOLERANTIE = 0.05;

                if (basis is DhKozijnProfielFrame) {
                    //Bij een gat verwachten we een SMARKPNT1 en SMARKPNT2 meegeïmporteerd te worden
                    DhKozijnProfielFrame frame = basis as DhKozijnProfielFrame;
                    if (frame.HeeftPasvormGat) {
                        try {
                            // Any failure in getting the fit, the points or the bounds ends in the
                            // catch below as one Fout for the profile.
                            DhKozijnPasvorm gat = frame.PasvormGat;
                            DhGePunt punt1 = gat.GeefInvoegpuntVoorkantNegge();
                            DhGePunt punt2 = gat.GeefInvoegpuntVensterbank();
                            DhGeBoundingBox box = frame.Bounds2D;

                            //SMARKPNT1 moet onderlangs in het profiel liggen, dus linksonder voor in boundingbox
                            if (!punt1.y.EqualsMetTolerantie(box.LinksOnderVoor.y, TOLERANTIE)) {
                                // A front-edge point off the bottom of the box is a Fout. It is
                                // added without a tag, so its regression line has empty name and
                                // id fields.
                                string foutcaption = $"{basis.Naam} InvoegpuntVoorkantNegge [x ={punt1.x.ToString()}, y={punt1.y.ToString()}]" +
                                    $" staat niet op buitenkant profiel [y={box.LinksOnderVoor.y.ToString()}]";
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkpunten", foutcaption);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                            // A sill point that is not level with the top of the box is only a
                            // warning.
                            if (!punt2.y.EqualsMetTolerantie(box.RechtsBovenVoor.y, TOLERANTIE)) {
                                string foutcaption = $"{basis.Naam} InvoegpuntVensterbank [x ={punt2.x.ToString()}, y={punt2.y.ToString()}]" +
                                    $" staat niet op binnenkant profiel [y={box.RechtsBovenVoor.y.ToString()}]";
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Smarkpunten", foutcaption, basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                        catch {
                            DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Smarkpunten", basis.Naam + " invoegpunten niet kunnen bepalen.", basis);
                            DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check alle profielen of een SMARKPNT is gevonden in de geometrie op de glaszetting. Dit is een optionele controle
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerGlaszettingpunten(DhKozijnBasisObject basis) {
            // For each matching profile type, every rebate fit that has glazing must also have a
            // glazing point in the geometry. Frames get warnings; all other types get Fout. The
            // type tests are separate ifs, so an object matching several types is checked under
            // each one.
            if (ControleerOpGlaszettingpunten) {
                if (basis is DhKozijnProfielGlaslat) {
                    DhKozijnProfielGlaslat profiel = basis as DhKozijnProfielGlaslat;
                    if (profiel.HeeftPasvormSponningA) {
                        if (profiel.PasvormSponningA.HeeftGlaszetting) {
                            if (profiel.PasvormSponningA.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
                if (basis is DhKozijnProfielGlasroede) {
                    DhKozijnProfielGlasroede profiel = basis as DhKozijnProfielGlasroede;
                    if (profiel.HeeftPasvormSponningA) {
                        if (profiel.PasvormSponningA.HeeftGlaszetting) {
                            if (profiel.PasvormSponningA.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie bij sponning A.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                    if (profiel.HeeftPasvormSponningB) {
                        if (profiel.PasvormSponningB.HeeftGlaszetting) {
                            if (profiel.PasvormSponningB.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie bij sponning B.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
                if (basis is DhKozijnProfielStolpVleugel) {
                    DhKozijnProfielStolpVleugel profiel = basis as DhKozijnProfielStolpVleugel;
                    if (profiel.HeeftPasvormSponningA) {
                        if (profiel.PasvormSponningA.HeeftGlaszetting) {
                            if (profiel.PasvormSponningA.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
                if (basis is DhKozijnProfielVleugel) {
                    DhKozijnProfielVleugel profiel = basis as DhKozijnProfielVleugel;
                    if (profiel.HeeftPasvormSponningA) {
                        if (profiel.PasvormSponningA.HeeftGlaszetting) {
                            if (profiel.PasvormSponningA.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
                if (basis is DhKozijnProfielWissel) {
                    DhKozijnProfielWissel profiel = basis as DhKozijnProfielWissel;
                    if (profiel.HeeftPasvormSponningA) {
                        if (profiel.PasvormSponningA.HeeftGlaszetting) {
                            if (profiel.PasvormSponningA.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
                // For frames, both rebate A and rebate B are checked, and a missing point is a
                // warning rather than a Fout.
                if (basis is DhKozijnProfielKader) {
                    DhKozijnProfielKader profiel = basis as DhKozijnProfielKader;
                    if (profiel.HeeftPasvormSponningA) {
                        if (profiel.PasvormSponningA.HeeftGlaszetting) {
                            if (profiel.PasvormSponningA.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie bij sponning A.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                    if (profiel.HeeftPasvormSponningB) {
                        if (profiel.PasvormSponningB.HeeftGlaszetting) {
                            if (profiel.PasvormSponningB.GlaszettingPunt == null) {
                                DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Glaszettingpunt", $"{basis.Naam} heeft geen glaszettingspunt in geometrie bij sponning B.", "Glaszettingspunten", "Validatie", basis);
                                DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check alle glaszettingsprofielen op deze methode. Controlled of er aansluitende montageprofielen zijn waar ze naar toe smarken
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerGlaszettingToepassing(DhKozijnProfielGlaszetting basis, List<DhKozijnProfiel> alleProfielen) {
            // Called once per glazing profile after all per-profile checks of the serie. A missing
            // match is a warning naming the glazing that was looked for.
            if (ControleerOpGlaszettingpunten) {
                // A glazing profile needs a profile whose rebate-A glazing equals its own contra-A
                // glazing. The `==` comparison depends on that type's equality. Profiles whose
                // PasvormSponningA is null are skipped.
                DhKozijnProfiel eerste = alleProfielen.FirstOrDefault(c => c.PasvormSponningA != null && c.PasvormSponningA.Glaszetting == basis.PasvormContraA.Glaszetting);
                // The search runs over the serie's full profile list, which includes the glazing
                // profile itself, so a profile whose own rebate-A glazing equals its contra-A
                // glazing finds itself.
                if (eerste == null) {
                    DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Glaszettingsprofiel", $"Kan geen montageprofiel vinden met glaszetting {basis.PasvormContraA.Glaszetting} bij profiel {basis.Naam}.", "Glaszetting toepassing", "Validatie", basis);
                    DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                }
            }
        }

        /// <summary>
        /// Controleer of een tochtprofiel een smarkpunt heeft. Dan kunnen we deze automatisch bekrachtpuntigen
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerTochtprofielenOpPunt(DhKozijnBasisObject basis) {
            // Only draught-strip profiles are checked, and a missing Tochtpunt gives one Fout with
            // "SMARKPNT" in the message.
            if (ControleerOpTochtprofielPunten) {
                if (basis is DhKozijnProfielTocht) {
                    DhKozijnProfielTocht profieltocht = basis as DhKozijnProfielTocht;
                    if (profieltocht.Tochtpunt == null) {
                        DhKozijnError fout = new DhKozijnError(DhKozijnErrorEnum.Fout, "Tochtprofielen", string.Format("Tochtprofiel {0} heeft geen {1}.", basis.Naam, "SMARKPNT"), "Tochtpunten", "Validatie", basis);
                        DhKozijnSessieFactory.Huidig().Errors.Add(fout);
                    }
                }
            }
        }

        /// <summary>
        /// Controleer of een profiel de eigenschappen breedte en diepte heeft. Deze
        /// worden gebruikt om de performance van het systeem te verhogen
        /// </summary>
        /// <param name="basis"></param>
        private static void ControleerPerformance(DhKozijnBasisObject basis) {
            // Gathers the missing own width and depth into one message, for example "breedte,
            // diepte" when both are absent, so a profile gets at most one performance error.
            if (ControleerOpPerformance) {
                try {
                    List<string> ontbreekt = new List<string>();

                    if (!basis.HeeftEigenBreedte) {
                        ontbreekt.Add("breedte");
                    }

                    if (!basis.HeeftEigenDiepte) {
                        ontbreekt.Add("diepte");
                    }

                    if (ontbreekt.Count > 0) {
                        DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Performance", $"{basis.Naam} heeft ontbrekende geometrische eigenschappen: {string.Join(", ", ontbreekt.ToArray())}", "Performance", "Validatie", basis));
                    }
                }
                catch (Exception ex) {
                    // Any exception while reading the properties becomes a Fout that includes the
                    // exception message.
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Performance", $"Fout opgetreden bij performance controle van {basis.Naam}, {ex.Message}", "Performance", "Validatie", basis));
                }
            }
        }

        /// <summary>
        /// Forces geometry to be built, then checks the outline of each planar placement in the saw
        /// geometry. Checking stops at the first self-intersecting outline, so a profile gets at
        /// most one Fout here; without saw geometry it gets a warning.
        /// </summary>
        private static void ControleerZaagGeometrieZelfSnijdend(DhKozijnBasisObject basis) {
            if (ControleerOpZaagGeometrieZelfSnijdend) {
                basis.ForceerGeometrie();

                DhKozijnSessie session = DhKozijnSessieFactory.Huidig();
                DhGeGeometrie z = basis.ZaagGeometrie;

                if (z != null) {
                    foreach (DhGe2DVlakvormigePlaatsing plaat in z.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>().ToList()) {
                        if (plaat.Oppervlak.Buitenkant.IsZelfSnijdend()) {
                            // This error has no tag, so its regression line has empty name and id
                            // fields and only the description tells profiles apart.
                            session.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Zaaggeometrie", $"Profiel {basis.Naam} bevat zelfsnijdende polygonen in de zaaggeometrie. Oppervlakte: {plaat.Oppervlak.Buitenkant.Oppervlakte()}"));
                            break;
                        }
                    }
                }
                else {
                    session.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Zaaggeometrie", $"Kan zaaggeometrie niet controleren van profiel {basis.Naam}."));
                }
            }
        }

        /// <summary>
        /// Kijk of de geometrie nog goed in elkaar zit, of aansluit :)
        /// </summary>
        private static void ControleerDrieDZelfsnijdend(DhKozijnBasisObject basis) {
            // Checks the holes of every planar placement in the profile's geometry, but not their
            // outlines. The break only leaves the loop over holes, so each placement can add at
            // most one Fout.
            if (ControleerOpGeometrie3DZelfSnijdend) {
                DhKozijnSessie session = DhKozijnSessieFactory.Huidig();
                // Geometry is forced before it is read, so the null test below only catches
                // profiles for which none could be built.
                basis.ForceerGeometrie();
                DhGeGeometrie d = basis.Geometrie;

                if (d != null) {
                    foreach (DhGe2DVlakvormigePlaatsing plaat in d.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>().ToList()) {
                        foreach (DhGePolygoon gat in plaat.Oppervlak.Gaten) {
                            if (gat.IsZelfSnijdend()) {
                                // The error is tagged with the hole polygon rather than the
                                // profile, so the regression report gives it empty name and id
                                // fields.
                                session.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "3D geometrie", $"Profiel {basis.Naam} bevat zelfsnijdende polygonen in de geometrie. Oppervlakte gat: {gat.Oppervlakte()}", gat));
                                break;
                            }
                        }
                    }
                }
                else {
                    session.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "3D geometrie", $"Kan geometrie niet controleren van profiel {basis.Naam}."));
                }
            }
        }

        /// <summary>
        /// Voer controles uit op alles uitmaakt van een serie. Dit gebeurd standaard bij het importeren, maar kan ook tijdens het 
        /// samenstellen. We zetten de volgende eigenschappen aan:
        /// * ControleerOpGeometrieAanwezig
        /// * ControleerOpPasvormType
        /// * ControleerOpAanzichtbreedte
        /// * ControleerOpSmarkvakken
        /// * ControleerOpSmarkpunten
        /// * ControleerVleugelOpKader
        /// * ControleerOpGlaszettingpunten
        /// * ControleerOpTochtprofielPunten
        /// * ControleerOpVariabeleHoogte
        /// * ControleerOpPerformance
        /// * ControleerOpZaagGeometrieZelfSnijdend
        /// * ControleerOpGeometrie3DZelfSnijdend
        /// </summary>
        /// <returns>Het aantal gevonden fouten in de volgendeo vorm:
        /// Waarschuwing \t Type \t Item \t Naam \t Nieuw\Handmatig id \t omschrijving</returns>
        public static int valideerVoorRegressie(string uitvoerBestand, Voortgang progressie, DoWorkEventArgs bgwEvent = null) {
            // Turns on every check before running, and leaves them on afterwards for any later
            // call in the same process.
            ControleerOpGeometrieAanwezig = true;
            ControleerOpPasvormType = true;
            ControleerOpAanzichtbreedte = true;
            ControleerOpSmarkvakken = true;
            ControleerOpSmarkpunten = true;
            ControleerVleugelOpKader = true;
            ControleerOpGlaszettingpunten = true;
            ControleerOpTochtprofielPunten = true;
            ControleerOpVariabeleHoogte = true;
            ControleerOpPerformance = true;
            ControleerOpGeometrie3DZelfSnijdend = true;
            ControleerOpZaagGeometrieZelfSnijdend = true;

            // Returns the number of lines written to uitvoerBestand, or 0 when no errors were
            // collected.
            return valideerVoorRegressieIntern(uitvoerBestand, progressie, bgwEvent);
        }

        /// <summary>
        /// Voer de configuratie-controles uit op alles uitmaakt van een serie. Dit gebeurd standaard bij het importeren, maar kan ook tijdens het 
        /// samenstellen. 
        /// </summary>
        /// <returns>Het aantal gevonden fouten in de volgendeo vorm:
        /// Waarschuwing \t Type \t Item \t Naam \t Nieuw\Handmatig id \t omschrijving</returns>
        public static int valideerVoorRegressieConfiguratie(string uitvoerBestand, Voortgang progressie, DoWorkEventArgs bgwEvent = null) {
            // Unlike valideerVoorRegressie this sets no flags, so only the checks already switched
            // on by the caller run.
            return valideerVoorRegressieIntern(uitvoerBestand, progressie, bgwEvent);
        }

        /// <summary>
        /// Voer validatie uit alle geladen configuraties
        /// </summary>
        /// <returns></returns>
        private static int valideerVoorRegressieIntern(string uitvoerBestand, Voortgang progressie, DoWorkEventArgs bgwEvent = null) {
            // Clears errors once for the whole run, so the list ends up holding the findings of
            // every serie validated below.
            int foutRegels = 0;
            DhKozijnSessieFactory.Huidig().Errors.Clear();

            // Builds the serie tree; each top-level item's children carry a serie in Tag, and
            // these are what get validated.
            List<DhKozijnSerieBoomItem> boom = DhKozijnSerieBoomItem.MerkSerieBoom("", "");

            // With an empty tree no file is written and 0 is returned.
            if (boom.Count == 0) {
                return foutRegels;
            }

            // Counts all children first so the progress callback can be given a total, for example
            // 2 groups of 3 series gives 6.
            int maxSeries = 0;
            foreach (DhKozijnSerieBoomItem bt in boom) {
                foreach (DhKozijnSerieBoomItem btItem in bt.Kinderen) {
                    maxSeries += 1;
                }
            }

            //Voor alle geladen series voer controle uit.
            int teller = 0;
            foreach (DhKozijnSerieBoomItem bt in boom) {
                foreach (DhKozijnSerieBoomItem btItem in bt.Kinderen) {
                    // Progress is reported before each serie with the number already done, so the
                    // values run 0 to max-1.
                    if (progressie != null) { progressie(btItem.Tag.Naam, teller, maxSeries); }
                    // A run cancelled through Annuleer (bgwEvent.Cancel) validates no further
                    // series.
                    VoerValidatieUit(btItem.Tag, progressie, bgwEvent);
                    teller += 1;
                    // Both loops end once Cancel is set. Without a DoWorkEventArgs, Annuleer stops
                    // only the current serie's profile loop, and the remaining series still run.
                    if (bgwEvent != null && bgwEvent.Cancel) { break; }
                }
                if (bgwEvent != null && bgwEvent.Cancel) { break; }
            }

            //Alle fouten die gevonden zijn in dit project
            if (DhKozijnSessieFactory.Huidig().Errors.Count != 0) {
                List<string> foutmeldingen = new List<string>();

                //Verwijder dubbele entries, wat we gaan doen is de validatielijst opbreken in foutgroeperingen en niet eindeloos alle individuele fouten per profiel per kozijn. Geeft veeel overzicht
                //We controleren aan de hand van item, tag en omschrijving
                for (int f = 0; f < DhKozijnSessieFactory.Huidig().Errors.Count; f++) {
                    // Each collected error is turned into a tab-separated line and kept only if an
                    // identical line is not already in the list; the comparison is linear, so the
                    // work grows with the square of the number of errors.
                    bool dubbele = false;
                    DhKozijnError tVergelijk = DhKozijnSessieFactory.Huidig().Errors[f];

                    string tagvalue = "";
                    string name = "";

                    // The tag's type decides the id and name columns. A serie gives only its Id, a
                    // profile or a fit gives its instance's source reference and name, and any
                    // other or missing tag leaves both empty.
                    if (tVergelijk.Tag as DhKozijnSerie != null) {
                        tagvalue = ((DhKozijnSerie)tVergelijk.Tag).Id.ToString();
                    }
                    else if (tVergelijk.Tag as DhKozijnBasisObject != null) {
                        tagvalue = ((DhKozijnBasisObject)tVergelijk.Tag).Instantie.BronVerwijzing.ToString();
                        name = ((DhKozijnBasisObject)tVergelijk.Tag).Instantie.Naam;
                    }
                    else if (tVergelijk.Tag as DhKozijnPasvorm != null) {
                        tagvalue = ((DhKozijnPasvorm)tVergelijk.Tag).Instantie.BronVerwijzing.ToString();
                        name = ((DhKozijnPasvorm)tVergelijk.Tag).Instantie.Naam;
                    }

                    // The first column is the status name; a status outside the three listed keeps
                    // the default "Fout".
                    string toAddErrorLogging = "Fout";
                    switch (tVergelijk.Status) {
                        case DhKozijnErrorEnum.Fout:
                            toAddErrorLogging = $@"Fout";
                            break;
                        case DhKozijnErrorEnum.Melding:
                            toAddErrorLogging = $@"Melding";
                            break;
                        case DhKozijnErrorEnum.Waarschuwing:
                            toAddErrorLogging = $@"Waarschuwing";
                            break;
                    }
                    // Produces for example "Fout\tKozijn\tProfiel\t<name>\t<id>\t<description>".
                    // Because the whole line is the dedup key, two errors differ when any column
                    // differs.
                    string foutmelding = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}", toAddErrorLogging, "Kozijn", "Profiel", name, tagvalue, tVergelijk.Omschrijving);
                    // string.Compare returning 0 means the texts are equal, so only exact
                    // duplicates are dropped.
                    for (int c = 0; c < foutmeldingen.Count; c++) {
                        if (string.Compare(foutmeldingen[c], foutmelding) == 0) {
                            dubbele = true;
                            break;
                        }
                    }
                    if (!dubbele)
                        foutmeldingen.Add(foutmelding);
                }

                //1) Alle koppelprofielen met een foute max lengte mogen eruit
                //2) Alle koppelprofielen met een fout mens lengte mogen eruit
                //3) Alle stolpvleugelprofielen met een frame error gaan eruit
                //Eerst alle meldingen filteren die niet in dit rijtje voorkomen (kan ook met regexp, maar is niet echt nodig op dit moment)

                string[] fouten = new string[] { "koppelprofiel", "hoekprofiel", "stolpvleugelprofiel", "melding", "waarschuwing" };

                //Geef resultaat terug aan de hand van het bestand wat in eerste parameter is meegegeven
                using (StreamWriter fileLog = new StreamWriter(uitvoerBestand)) {
                    // A line is written only if its lowercased text contains none of the words in
                    // fouten. Every line with status Melding or Waarschuwing starts with that
                    // word, so only Fout lines can reach the file, and only if their text does not
                    // mention those profile kinds. For example, from three unique lines,
                    // "Fout…koppelprofiel…", "Waarschuwing…" and "Fout…geen geometrie.", only the
                    // last is written and the count is 1.
                    for (int f = 0; f < foutmeldingen.Count; f++) {
                        //Alles toch naar lowercase
                        string toLowerCaseForCheck = foutmeldingen[f].ToLower();

                        // The keyword test runs on a lowercased copy, while the original text is
                        // what gets written.
                        bool doelNietGevonden = true;
                        foreach (string fout in fouten) {
                            if (toLowerCaseForCheck.Contains(fout)) {
                                doelNietGevonden = false;
                                break;
                            }
                        }

                        //Voeg resultaat toe.
                        if (doelNietGevonden) {
                            // The writer overwrites uitvoerBestand. It is opened only when errors
                            // were collected, so a clean run leaves any existing file as it was.
                            fileLog.WriteLine(foutmeldingen[f]);
                            foutRegels += 1;
                        }
                    }
                }
            }

            // With no collected errors this returns 0; otherwise it returns the number of lines
            // written, which is 0 when every line was filtered out.
            return DhKozijnSessieFactory.Huidig().Errors.Count == 0 ? 0 : foutRegels;
        }


    }
}
