/*
 * Builds tab-separated check logs for profile series and saves one picture per profile. CheckSerie
 * writes two rows per profile: a data row filled from the profile's own values and a geometry row
 * filled from the drawn section's markings. CheckSeries writes one row per profile for a whole
 * list of series, with pass/fail checks against profile sets, glazing and fillings. All helpers
 * write into static shared state: a header (mKopRegel), the current row (mLogRegel/mLogRegelGeo),
 * the collected rows, and the marking and fit-shape lists for the current profile. A header
 * builder must therefore run before any row is filled, because every cell is placed by looking up
 * its column name in that header.
 */
using DhGebouwModel;
using LorsaLin;
using DhGeometrie;
using DhObject;
using GalreLin;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Controleert de kozijnprofielen en pasvormen op controle gewenste waardes
    /// </summary>
    /// <example>
    ///		<code>
    ///     DhKozijnControle2Log.CheckSeries(doosSerie.PordukerdoosPasvormenKozijnSeries);
    ///     </code>
    /// </example>
    public class DhKozijnControle2Log
    {
        public DhKozijnControle2Log()
        {
        }

        DhKozijnControle2Log(DhKozijnControle2Log bron)
        {
        }

        /// <summary>
        /// Schrijft een logbestand met alle gegevens en geometriegegevens van de kozijnprofielen in de opgegeven serie.
        /// Tevens wordt per kozijnprofiel een jpg-afbeelding bewaard in de directory Afbeeldingen
        /// </summary>
        /// <param name="Serie">Een collectie van kozijnprofielen.</param>
        public static void CheckSerie(DhKozijnSerie Serie)
        {
            // The shared session is closed and started again with no active series and
            // single-threaded work forced. Each run therefore starts from a clean session before
            // the series under test is made active further down.
            DhKozijnSessieFactory.Huidig().SluitSessie();
            DhKozijnSessieFactory.Huidig().StartSessie(null, false, null);
            DhKozijnSessieFactory.Huidig().ForceerSingleThread = true;
            DhKozijnSessieFactory.Huidig().ActieveSerie = null;

            // New row lists per run, because the lists are static and would otherwise keep rows
            // from an earlier run. MaakUitvoerRegels later pairs these two lists index by index.
            mLogRegels = new List<string[]>();
            mLogRegelsGeo = new List<string[]>();

            // Output goes under the user's Personal folder. Pictures land in the Afbeeldingen
            // subfolder, and the log file itself is written directly in uitvoerDirectory.
            string uitvoerDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Voorbeeld Software", "LOG");
            string afbeeldingDirectory = Path.Combine(uitvoerDirectory, "Afbeeldingen");
            if (!Directory.Exists(afbeeldingDirectory))
            {
                Directory.CreateDirectory(afbeeldingDirectory);
            }
            String logDirectory = Path.Combine(uitvoerDirectory, "LogBestanden");
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }

            // With true, LogBestandNaam gives the "DataCheck_" prefix, which separates this
            // geometry-based log from the "Check_" logs of CheckSeries.
            String resultFile = Path.Combine(uitvoerDirectory, LogBestandNaam(Serie.Naam, true));

            if (!Directory.Exists(uitvoerDirectory))
            {
                Directory.CreateDirectory(uitvoerDirectory);
            }

            // An old log for the same series is removed so that File.WriteAllLines at the end
            // starts from nothing.
            if (File.Exists(resultFile))
            {
                File.Delete(resultFile);
            }

            // Kopregel sets mKopRegel and mKopRegelGeo, which every Plek lookup below depends on.
            // It must run before the first row is sized or filled.
            Kopregel();
            Serie.LeesProfielen();

            // Once the series is active, the helpers reach its data through
            // DhKozijnSessieFactory.Huidig().ActieveSerie. Examples are
            // ControleerVleugelPastOpKader and the glazing checks.
            DhKozijnSessieFactory.Huidig().ActieveSerie = Serie;//bepaal vanuit deze factory de data die gebruikt moet worden

            List<DhKozijnBasisObject> JAObjecten = Serie.GeefAlleProfielen();
            int i = 0;
            foreach (DhKozijnBasisObject prof in JAObjecten)
            {
                // Both rows are sized from their headers, so every cell starts as null. The null
                // checks in the geo helpers rely on this to tell whether a value was found for
                // this profile.
                mLogRegel = new string[mKopRegel.Length];
                mLogRegelGeo = new string[mKopRegelGeo.Length];

                // fill in allemaal de tab Profielserie en Profielnaam
                mLogRegel.SetValue(Serie.Naam, 0);
                mLogRegel.SetValue(prof.Naam, 1);
                mLogRegelGeo.SetValue(prof.Naam, 1);
                // KozijnType takes the text before the first space. A name "ABC 12" puts "ABC" in
                // column 2.
                mLogRegel.SetValue(KozijnType(prof.Naam), 2);//eerste deel v/d profielnaam = type

                // Column 3 is Bron in the data header and GeoBron in the geometry header. It
                // labels which of the two paired rows is which in the output.
                mLogRegel[3] = "Data";
                mLogRegelGeo[3] = "Geometrie";
                if (prof.HeeftGeometrie)
                {
                    // leesAfmetingen without the flag runs in geometry mode. It fills the width,
                    // depth and bounds columns of both rows.
                    leesAfmetingen(prof);

                    // The markings must be collected before any lees* call in this branch. In
                    // geometry mode those calls read mMarkeerVakken and mMarkeerPunten, which
                    // start out null.
                    geoLeesMarkeringen(prof);//leest de markeringen uit het getekende profiel
                    if (prof.AantalSponningVakken > 2)
                    {
                        // The count is written with a trailing "!". Three sponning zones give
                        // "3!", while two or fewer leave the column empty.
                        mLogRegel.SetValue(prof.AantalSponningVakken.ToString() + "!", Plek("AantalSponningVakken", mKopRegel));
                    } //kijkt naar het aantal SponningVakken. Meer dan 2 is niet gewenst, vandaar uitroepteken

                    // Each type test runs on its own, so an object that passes several tests gets
                    // all matching fit shapes written. Within a branch, only the fit shapes the
                    // profile reports having are read.
                    if (prof is DhKozijnProfielFrame)
                    {
                        DhKozijnProfielFrame frame = prof as DhKozijnProfielFrame;
                        if (frame.HeeftPasvormGat)
                        {
                            leesPasvormGat(frame.PasvormGat);

                        }
                        if (frame.HeeftPasvormSponningA)
                        {
                            leesSponningA(frame.PasvormSponningA);
                        }
                    }
                    if (prof is DhKozijnProfielKader)
                    {
                        DhKozijnProfielKader kader = prof as DhKozijnProfielKader;
                        if (kader.HeeftPasvormGat)
                        {
                            leesPasvormGat(kader.PasvormGat);
                        }
                        if (kader.HeeftPasvormSponningA)
                        {
                            leesSponningA(kader.PasvormSponningA);
                        }
                        if (kader.HeeftPasvormSponningB)
                        {
                            leesSponningB(kader.PasvormSponningB);
                        }
                    }
                    if (prof is DhKozijnProfielWissel)
                    {
                        DhKozijnProfielWissel Wissel = prof as DhKozijnProfielWissel;
                        if (Wissel.HeeftPasvormGat)
                        {
                            leesPasvormGat(Wissel.PasvormGat);
                        }
                        if (Wissel.HeeftPasvormSponningA)
                        {
                            leesSponningA(Wissel.PasvormSponningA);
                        }
                        if (Wissel.HeeftPasvormContraA)
                        {
                            leesContraA(Wissel.PasvormContraA);
                        }
                        if (Wissel.HeeftPasvormContraB)
                        {
                            leesContraB(Wissel.PasvormContraB);
                        }
                    }
                    if (prof is DhKozijnProfielStolp)
                    {
                        DhKozijnProfielStolp Stolp = prof as DhKozijnProfielStolp;
                        if (Stolp.HeeftPasvormSponningA)
                        {
                            leesSponningA(Stolp.PasvormSponningA);
                        }
                        if (Stolp.HeeftPasvormSponningB)
                        {
                            leesSponningB(Stolp.PasvormSponningB);
                        }
                    }
                    if (prof is DhKozijnProfielStolpVleugel)
                    {
                        DhKozijnProfielStolpVleugel VleugelStolp = prof as DhKozijnProfielStolpVleugel;
                        if (VleugelStolp.HeeftPasvormSponningA)
                        {
                            leesSponningA(VleugelStolp.PasvormSponningA);
                        }
                        if (VleugelStolp.HeeftPasvormSponningB)
                        {
                            leesSponningB(VleugelStolp.PasvormSponningB);
                        }
                        // Both wing types write PassendeSetProfielen from the angle check: "V"
                        // when all four directions fit, otherwise the summed bit value or "!".
                        ControleerVleugelPastOpKader(prof);
                    }
                    if (prof is DhKozijnProfielVleugel)
                    {
                        DhKozijnProfielVleugel Vleugel = prof as DhKozijnProfielVleugel;
                        if (Vleugel.HeeftPasvormSponningA)
                        {
                            leesSponningA(Vleugel.PasvormSponningA);
                        }
                        if (Vleugel.HeeftPasvormSponningB)
                        {
                            leesSponningB(Vleugel.PasvormSponningB);
                        }
                        if (Vleugel.HeeftPasvormContraB)
                        {
                            leesContraB(Vleugel.PasvormContraB);
                        }
                        // Door and window flags each get their own column, so a wing flagged as
                        // both gets "V" in both.
                        if (Vleugel.IsDeurVleugel)
                        {
                            mLogRegel.SetValue("V", Plek("IsDeurVleugel", mKopRegel));
                        }
                        if (Vleugel.IsRaamVleugel)
                        {
                            mLogRegel.SetValue("V", Plek("IsRaamVleugel", mKopRegel));
                        }
                        ControleerVleugelPastOpKader(prof);
                    }
                    if (prof is DhKozijnProfielGlasroede)
                    {
                        DhKozijnProfielGlasroede Roede = prof as DhKozijnProfielGlasroede;
                        if (Roede.HeeftPasvormSponningA)
                        {
                            leesSponningA (Roede.PasvormSponningA);
                        }
                        if (Roede.HeeftPasvormSponningB)
                        {
                            leesSponningB(Roede.PasvormSponningB);
                        }
                    }
                    if (prof is DhKozijnProfielGlaslat)
                    {
                        DhKozijnProfielGlaslat Lat = prof as DhKozijnProfielGlaslat;
                        if (Lat.HeeftPasvormContraB)
                        {
                            // The glass bead's B-side contra is read without adding it to
                            // mPasvormen. It then writes the column read from the single marking
                            // box.
                            leesContraBGlaslat(Lat.PasvormContraB);
                            if (Lat.PasvormContraB.HeeftGlaszetting)
                            {
                                // The glazing point's x and y are written as "x=..:y=..". The
                                // column name is built from "ContraB" plus the contra's glazing
                                // code.
                                DhGePunt invoegpunt = Lat.PasvormContraB.GlaszettingPunt;
                                string tGlaszetting = "x=" + (invoegpunt.x).Afronden(2) + ":y=" + (invoegpunt.y).Afronden(2);
                                mLogRegel.SetValue(tGlaszetting, Plek("ContraB" + Lat.PasvormContraB.Glaszetting, mKopRegel));
                            }
                        }
                        // SponningA of the glass bead is read only for its glazing point. The
                        // target column is "SponningA" followed by the glazing code.
                        leesGlaszettingGlaslat(Lat.PasvormSponningA, "SponningA");
                    }
                    if (prof is DhKozijnProfielGlaszetting)
                    {
                        leesContraA((prof as DhKozijnProfielGlaszetting).PasvormContraA);
                    }
                    if (prof is DhKozijnProfielTocht)
                    {
                        leesSponningB((prof as DhKozijnProfielTocht).PasvormSponningB);
                    }
                }
                else
                {
                    // A profile without geometry keeps its row, with "!" in the Geometrie column.
                    // The geometry row stays empty apart from name and label.
                    mLogRegel.SetValue("!", Plek("Geometrie", mKopRegel));
                }
                i += 1;
                // Both rows are added for every profile, with or without geometry. This keeps
                // mLogRegels and mLogRegelsGeo the same length, which MaakUitvoerRegels requires.
                mLogRegels.Add(mLogRegel);
                mLogRegelsGeo.Add(mLogRegelGeo);

                // Any existing picture is deleted and the profile section saved again under a name
                // from AfbeeldingBestandNaam, so "/", "+" and "|" in the profile name become "-".
                string resultFileImage = Path.Combine(afbeeldingDirectory, AfbeeldingBestandNaam(prof.Naam));
                if (File.Exists(resultFileImage))
                {
                    File.Delete(resultFileImage);
                }
                prof.Snede.Save(resultFileImage);

            }
            // Header plus two lines per profile: for 3 profiles, 7 lines are written.
            String[] regels = MaakUitvoerRegels();
            File.WriteAllLines(resultFile, regels);
        }

        /// <summary>
        /// Schrijft per fabrikantserie een logbestand met de pasvorminformatie van de kozijnprofielen.
        /// Tevens wordt per kozijnprofiel een jpg-afbeelding bewaard in de directory Afbeeldingen.
        /// </summary>
        /// <param name="FabrikantSeries">Een collectie van fabrikantseries, die weer zelf collecties zijn van kozijnprofielen.</param>
        public static void CheckSeries(List<DhKozijnSerie> FabrikantSeries)
        {
           
            // The same folders as CheckSerie are created. All series in the list share one output
            // folder, with one log file each.
            string uitvoerDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Voorbeeld Software", "LOG");
            string afbeeldingDirectory = Path.Combine(uitvoerDirectory, "Afbeeldingen");
            if (!Directory.Exists(afbeeldingDirectory))
            {
                Directory.CreateDirectory(afbeeldingDirectory);
            }
            String logDirectory = Path.Combine(uitvoerDirectory, "LogBestanden");
            if (!Directory.Exists(logDirectory))
            {
                Directory.CreateDirectory(logDirectory);
            }
            if (!Directory.Exists(uitvoerDirectory))
            {
                Directory.CreateDirectory(uitvoerDirectory);
            }

            // KopregelII sets the shorter header used for all series in this run. Its columns
            // differ from Kopregel, so only Geo=false paths and the check helpers fill it.
            KopregelII();
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            // Each series gets a fresh session and a fresh row list. That way every log file holds
            // only that series' rows, plus its filling rows from CheckVullingRekkendeRechthoek.
            foreach (DhKozijnSerie Serie in FabrikantSeries)
            {
                // breek bestaande sessie af; start nieuwe
                sessie.SluitSessie();
                sessie.StartSessie(null, false, null);
                sessie.ForceerSingleThread = true;
                sessie.ActieveSerie = null;

                mLogRegels = new List<string[]>();

                // With false, the file is named "Check_" plus the cleaned series name plus ".log".
                // Any existing file is deleted first.
                String resultFile = Path.Combine(uitvoerDirectory, LogBestandNaam(Serie.Naam, false));
                if (File.Exists(resultFile))
                {
                    File.Delete(resultFile);
                }

                DhKozijnSessieFactory.Huidig().ActieveSerie = Serie;//bepaal vanuit deze factory de data die gebruikt moet worden
                // If reading ActieveSerie back still gives null, the series could not be made
                // active. A single row with the series name and the error text in Geometrie is
                // logged, and no profiles are read.
                if (DhKozijnSessieFactory.Huidig().ActieveSerie == null)// het bepalen van de juiste serie is niet gelukt
                {
                    mLogRegel = new string[mKopRegel.Length];
                    mLogRegel.SetValue(Serie.Naam, 0);
                    mLogRegel.SetValue("Fout bij lezen serie!", Plek("Geometrie", mKopRegel));
                    mLogRegels.Add(mLogRegel);
                }
                else
                {
                    Serie.LeesProfielen();

                    List<DhKozijnBasisObject> JAObjecten = Serie.GeefAlleProfielen();
                    int i = 0;
                    foreach (DhKozijnBasisObject prof in JAObjecten)
                    {
                        // Each profile is wrapped on its own, so an exception in one profile marks
                        // that row with "!" in Geometrie and moves on to the next profile.
                        try
                        {
                            mLogRegel = new string[mKopRegel.Length];

                            // fill in allemaal de tab Profielserie en Profielnaam
                            mLogRegel.SetValue(Serie.Naam, 0);
                            mLogRegel.SetValue(prof.Naam, 1);
                            mLogRegel.SetValue(KozijnType(prof.Naam), 2);//eerste deel v/d profielnaam = type

                            #region OMKEERBAAR
                            // mPasvormen is reset per profile. Each lees* call below (except the
                            // glass-bead contra) appends the fit shape it reads, in call order.
                            // ControleerPasvormenOmkeerbaar then inspects exactly this profile's
                            // shapes.
                            mPasvormen = new List<DhKozijnPasvorm>();//nodig voor controleren pasvormen voor omkeerbaar
                            #endregion OMKEERBAAR

                            if (prof.HeeftGeometrie)
                            {
                                // With Geo false, leesAfmetingen only checks that geometry exists.
                                // No dimensions or bounds are written, since KopregelII has no
                                // such columns.
                                leesAfmetingen(prof, false);

                                if (prof.AantalSponningVakken > 2)
                                {
                                    mLogRegel.SetValue(prof.AantalSponningVakken.ToString() + "!", Plek("AantalSponningVakken", mKopRegel));
                                } //kijkt naar het aantal SponningVakken. Meer dan 2 is niet gewenst, vandaar uitroepteken

                                // This flag is set only in the Frame branch. It matters only for
                                // an object that also passes the Kader test, whose gat and
                                // SponningA reads and set check are then skipped, so they are not
                                // added twice.
                                Boolean passendeSetVoorGevonden = false;

                                if (prof is DhKozijnProfielFrame)
                                {
                                    DhKozijnProfielFrame frame = prof as DhKozijnProfielFrame;
                                    if (frame.HeeftPasvormGat)
                                    {
                                        leesPasvormGat(frame.PasvormGat, false);

                                    }
                                    if (frame.HeeftPasvormSponningA)
                                    {
                                        leesSponningA(frame.PasvormSponningA, false);
                                    }

                                    // ControleerOpProfielset returns "V" when this profile appears
                                    // in a frame set built from a filling of the series. Any
                                    // object that is neither Kader nor Wissel gets "!".
                                    mLogRegel.SetValue(ControleerOpProfielset(prof), Plek("PassendeSetProfielen", mKopRegel));
                                    passendeSetVoorGevonden = true;
                                }
                                if (prof is DhKozijnProfielKader)
                                {

                                    DhKozijnProfielKader kader = prof as DhKozijnProfielKader;
                                    if (!passendeSetVoorGevonden)
                                    {
                                        if (kader.HeeftPasvormGat)
                                        {

                                            leesPasvormGat(kader.PasvormGat, false);

                                        }
                                        if (kader.HeeftPasvormSponningA)
                                        {
                                            leesSponningA(kader.PasvormSponningA, false);
                                        }

                                        mLogRegel.SetValue(ControleerOpProfielset(prof), Plek("PassendeSetProfielen", mKopRegel));
                                    }

                                    // SponningB of a Kader is read whether or not the frame branch
                                    // already ran, because the frame branch does not read a B
                                    // side.
                                    if (kader.HeeftPasvormSponningB)
                                    {
                                        leesSponningB(kader.PasvormSponningB, false);
                                    }
                                }

                                if (prof is DhKozijnProfielWissel)
                                {
                                    DhKozijnProfielWissel Wissel = prof as DhKozijnProfielWissel;
                                    if (Wissel.HeeftPasvormGat)
                                    {
                                        leesPasvormGat(Wissel.PasvormGat, false);
                                    }
                                    if (Wissel.HeeftPasvormSponningA)
                                    {
                                        leesSponningA(Wissel.PasvormSponningA, false);
                                    }
                                    if (Wissel.HeeftPasvormContraA)
                                    {
                                        leesContraA(Wissel.PasvormContraA, false);
                                    }
                                    if (Wissel.HeeftPasvormContraB)
                                    {
                                        leesContraB(Wissel.PasvormContraB, false);
                                    }
                                }

                                if (prof is DhKozijnProfielStolp)
                                {
                                    DhKozijnProfielStolp Stolp = prof as DhKozijnProfielStolp;
                                    if (Stolp.HeeftPasvormSponningA)
                                    {
                                        leesSponningA(Stolp.PasvormSponningA, false);
                                    }
                                    if (Stolp.HeeftPasvormSponningB)
                                    {
                                        leesSponningB(Stolp.PasvormSponningB, false);
                                    }
                                }

                                if (prof is DhKozijnProfielStolpVleugel)
                                {
                                    DhKozijnProfielStolpVleugel VleugelStolp = prof as DhKozijnProfielStolpVleugel;
                                    if (VleugelStolp.HeeftPasvormSponningA)
                                    {
                                        leesSponningA(VleugelStolp.PasvormSponningA, false);
                                    }
                                    if (VleugelStolp.HeeftPasvormSponningB)
                                    {
                                        leesSponningB(VleugelStolp.PasvormSponningB, false);
                                    }
                                    // For both wing types, this angle check writes
                                    // PassendeSetProfielen, since ControleerOpProfielset is not
                                    // called for wings here.
                                    ControleerVleugelPastOpKader(prof);
                                }

                                if (prof is DhKozijnProfielVleugel)
                                {
                                    DhKozijnProfielVleugel Vleugel = prof as DhKozijnProfielVleugel;
                                    if (Vleugel.HeeftPasvormSponningA)
                                    {
                                        leesSponningA(Vleugel.PasvormSponningA, false);
                                    }
                                    if (Vleugel.HeeftPasvormSponningB)
                                    {
                                        leesSponningB(Vleugel.PasvormSponningB, false);
                                    }
                                    if (Vleugel.HeeftPasvormContraB)
                                    {
                                        leesContraB(Vleugel.PasvormContraB, false);
                                    }
                                    if (Vleugel.IsDeurVleugel)
                                    {
                                        mLogRegel.SetValue("V", Plek("IsDeurVleugel", mKopRegel));
                                    }
                                    if (Vleugel.IsRaamVleugel)
                                    {
                                        mLogRegel.SetValue("V", Plek("IsRaamVleugel", mKopRegel));
                                    }
                                    ControleerVleugelPastOpKader(prof);
                                }

                                if (prof is DhKozijnProfielGlasroede)
                                {
                                    DhKozijnProfielGlasroede Roede = prof as DhKozijnProfielGlasroede;
                                    if (Roede.HeeftPasvormSponningA)
                                    {
                                        leesSponningA(Roede.PasvormSponningA,false);
                                    }
                                    if (Roede.HeeftPasvormSponningB)
                                    {
                                        leesSponningB(Roede.PasvormSponningB, false);
                                    }
                                }
                                if (prof is DhKozijnProfielGlaslat)
                                {
                                    DhKozijnProfielGlaslat Lat = prof as DhKozijnProfielGlaslat;
                                    if (Lat.HeeftPasvormContraB)
                                    {
                                        leesContraBGlaslat(Lat.PasvormContraB, false);
                                    }
                                    // The glass bead logs the glazing code of its SponningA.
                                    // pastGlaslatInSponning writes "V" or "!" depending on whether
                                    // its B-side contra width fits a glazed fit shape of the
                                    // series.
                                    mLogRegel.SetValue(Lat.PasvormSponningA.Glaszetting, Plek("SponningAGlaszetting", mKopRegel));
                                    mLogRegel.SetValue(pastGlaslatInSponning(prof), Plek("GlaslatXPastInEenSponning", mKopRegel));
                                }
                                if (prof is DhKozijnProfielGlaszetting)
                                {
                                    leesContraA((prof as DhKozijnProfielGlaszetting).PasvormContraA, false);
                                }
                                if (prof is DhKozijnProfielTocht)
                                {
                                    leesSponningB((prof as DhKozijnProfielTocht).PasvormSponningB, false);
                                }

                                // These checks run after all fit shapes are collected.
                                // ControleerPasvormenOmkeerbaar needs the complete mPasvormen for
                                // this profile.
                                ControleerPasvormenOmkeerbaar();
                                ControleerVariabeleHoogte(prof);
                            }
                            else
                            {
                                mLogRegel.SetValue("!", Plek("Geometrie", mKopRegel));
                            }
                            i += 1;
                            // The row is added before the picture is saved. If saving fails, the
                            // catch below sets "!" in Geometrie and adds the row again.
                            mLogRegels.Add(mLogRegel);

                            string resultFileImage = Path.Combine(afbeeldingDirectory, AfbeeldingBestandNaam(prof.Naam));
                            if (File.Exists(resultFileImage))
                            {
                                File.Delete(resultFileImage);
                            }
                            prof.Snede.Save(resultFileImage);
                        }
                        catch
                        {
                            mLogRegel.SetValue("!", Plek("Geometrie", mKopRegel));
                            mLogRegels.Add(mLogRegel);
                        }
                    }
                    // With null, the method uses the series already active in the session. It
                    // appends one row per stretching rectangle to this series' rows before the
                    // file is written.
                    CheckVullingRekkendeRechthoek(null);
                }

                // Header plus one line per row, joined by tabs.
                String[] regels = MaakUitvoerRegelsII();
                File.WriteAllLines(resultFile, regels);
            }
        }

        /// <summary>
        /// Voegt voor elke rekkende rechthoek van de actieve serie een logregel toe met de controle van de pasvormen.
        /// </summary>
        /// <param name="Serie"></param>
        public static void CheckVullingRekkendeRechthoek(DhKozijnSerie Serie)
        {
            // A given series is made active and its profiles read. With null, the currently active
            // series is used, as CheckSeries does.
            if (Serie != null)
            {
                DhKozijnSessieFactory.Huidig().ActieveSerie = Serie;//bepaal vanuit deze factory de data die gebruikt moet worden
                Serie.LeesProfielen();
            }
            if (DhKozijnSessieFactory.Huidig().ActieveSerie != null)
            {
                // Rows are built only when VullingRekkendeRechthoeken is non-empty. The loop
                // itself walks RekkendeRechthoeken.
                if(DhKozijnSessieFactory.Huidig().ActieveSerie.VullingRekkendeRechthoeken.Count > 0)
                {
                    foreach (DhKozijnRekkendeRechthoek vulling in DhKozijnSessieFactory.Huidig().ActieveSerie.RekkendeRechthoeken)
                     {
                        // Rows use mKopRegel, so this runs after KopregelII. The columns
                        // VasteVullingDeur and PasvormLinks to PasvormOnder exist only in that
                        // header.
                        mLogRegel = new string[mKopRegel.Length];

                        // fill in allemaal de tab Profielserie en Profielnaam
                        mLogRegel.SetValue(DhKozijnSessieFactory.Huidig().ActieveSerie.Naam, 0);
                        mLogRegel.SetValue(vulling.Naam, 1);
                        mLogRegel.SetValue("rekkenderechthoek", 2);
                        mLogRegel.SetValue(vulling.Naam, Plek("VasteVullingDeur", mKopRegel));

                        
                        DhKozijnPasvorm pasvormLinks = vulling.PasvormLinks;
                        DhKozijnPasvorm pasvormBoven = vulling.PasvormBoven;
                        DhKozijnPasvorm pasvormRechts = vulling.PasvormRechts;
                        DhKozijnPasvorm pasvormOnder = vulling.PasvormOnder;
                        //kijk of de pasvormen ook ergens in passen
                        if (DhKozijnProfielSetKader.Maak(pasvormLinks, null, cToepassingsrichtingen[1], false).Count > 0)
                        {
                            mLogRegel.SetValue("V", Plek("PasvormLinks", mKopRegel));
                        }
                        else
                        {
                            mLogRegel.SetValue("!", Plek("PasvormLinks", mKopRegel));
                        }
                        if (DhKozijnProfielSetKader.Maak(pasvormBoven, null, cToepassingsrichtingen[0], false).Count > 0)
                        {
                            mLogRegel.SetValue("V", Plek("PasvormBoven", mKopRegel));
                        }
                        else
                        {
                            mLogRegel.SetValue("!", Plek("PasvormBoven", mKopRegel));
                        }
                        // The right side gets a second chance at π/2. A right fit shape that
                        // yields no set at 3π/2 but one at π/2 still gets "V".
                        if (DhKozijnProfielSetKader.Maak(pasvormRechts, null, cToepassingsrichtingen[3], false).Count > 0)
                        {
                            mLogRegel.SetValue("V", Plek("PasvormRechts", mKopRegel));
                        }
                        else if (DhKozijnProfielSetKader.Maak(pasvormRechts, null, cToepassingsrichtingen[1], false).Count > 0)
                        {
                            mLogRegel.SetValue("V", Plek("PasvormRechts", mKopRegel));
                        }
                        else
                        {
                            mLogRegel.SetValue("!", Plek("PasvormRechts", mKopRegel));
                        }
                        if (DhKozijnProfielSetKader.Maak(pasvormOnder, null, cToepassingsrichtingen[2], false).Count > 0)
                        {
                            mLogRegel.SetValue("V", Plek("PasvormOnder", mKopRegel));
                        }
                        else
                        {
                            mLogRegel.SetValue("!", Plek("PasvormOnder", mKopRegel));
                        }

                        mLogRegels.Add(mLogRegel);
                    }
                }
            }
        }

        #region Hulpmethoden

        /// <summary>
        /// The name gets "/", "+" and "|" replaced by "-", trailing and leading spaces trimmed, and
        /// ".jpg" appended. For example "A/B+C " becomes "A-B-C.jpg".
        /// </summary>
        static string AfbeeldingBestandNaam(string naam)
        {
            string bestandsnaam = naam;

            if (bestandsnaam.Contains("/"))
            {
                bestandsnaam = bestandsnaam.Replace("/", "-");
            }

            if (bestandsnaam.Contains("+"))
            {
                bestandsnaam = bestandsnaam.Replace("+", "-");
            }

            if (bestandsnaam.Contains("|"))
            {
                bestandsnaam = bestandsnaam.Replace("|", "-");
            }

            return bestandsnaam.Trim() + ".jpg";
        }

        /// <summary>
        /// Als er een Glaszetting aanwezig is, wordt gecontroleerd of er een beglazingsysteem van de serie in past
        /// </summary>
        /// <param name="Pasvorm"></param>
        /// <param name="Tekst"></param>
        static void ControleerGlasPlaatsen(DhKozijnPasvorm Pasvorm, string Tekst)
        {
            // Nothing is written when the fit shape has no glazing, so the column stays empty.
            // Otherwise fixed glazing systems are tried first, then wing glazing systems, and the
            // first one whose contra the shape satisfies gives "V".
            if (Pasvorm.HeeftGlaszetting)
            {
                Boolean gevonden = false;
                foreach (DhKozijnBeglazingsysteem INL in DhKozijnSessieFactory.Huidig().ActieveSerie.BeglazingsystemenVast)
                {
                    if (Pasvorm.VoldoetVoor(INL.PasvormContra))
                    {
                        mLogRegel.SetValue("V", Plek(Tekst, mKopRegel));
                        gevonden = true;
                        break;
                    }
                }
                if (!gevonden)
                {
                    foreach (DhKozijnBeglazingsysteem INL in DhKozijnSessieFactory.Huidig().ActieveSerie.BeglazingsystemenVleugel)
                    {
                        if (Pasvorm.VoldoetVoor(INL.PasvormContra))
                        {
                            mLogRegel.SetValue("V", Plek(Tekst, mKopRegel));
                            gevonden = true;
                            break;
                        }
                    }
                }
                // Only when neither list has a matching system does the column get "!".
                if (!gevonden)
                {
                    mLogRegel.SetValue("!", Plek(Tekst, mKopRegel));
                }

            }
        }

        /// <summary>
        /// Controleert of alle pasvormen van het profiel omkeerbaar zijn
        /// </summary>
        static void ControleerPasvormenOmkeerbaar()
        {
            // Results follow from both flags. "V" needs isOmkeerbaar true and nietAlleZijden
            // false, "!" is written when nietAlleZijden is true, and otherwise the column is left
            // empty. With zero shapes nothing is written.
            Boolean nietAlleZijden = false;
            Boolean isOmkeerbaar = false;
            // A single shape decides alone. If it is reversible the result is "V", otherwise
            // nothing.
            if (mPasvormen.Count == 1)//hier kan sowieso worden gecontroleerd
            {
                if (mPasvormen[0].IsOmkeerbaar)
                {
                    isOmkeerbaar = true;
                }
            }
            else if (mPasvormen.Count == 2)
            {
                // Two shapes: one reversible and one not gives both flags true, so "!" is written.
                // Both reversible gives "V", and neither reversible leaves the column empty.
                if (mPasvormen[0].IsOmkeerbaar != mPasvormen[1].IsOmkeerbaar)
                {
                    nietAlleZijden = true;
                }//verschilt.. niet goed
                if (mPasvormen[0].IsOmkeerbaar || mPasvormen[1].IsOmkeerbaar)
                {
                    isOmkeerbaar = true;
                }
            }
            else if (mPasvormen.Count == 3)
            {
                // With three shapes and a gat first (lees calls add the gat before the sponning
                // and contra sides), the gat is judged apart from the other two. A reversible gat
                // with two non-reversible sides is flagged.
                if (mPasvormen[0].Soort == DhKozijnPasvormSoortEnum.Gat)
                {
                    if (mPasvormen[1].IsOmkeerbaar != mPasvormen[2].IsOmkeerbaar)
                    {
                        nietAlleZijden = true;
                    }
                    if (mPasvormen[0].IsOmkeerbaar && (!mPasvormen[1].IsOmkeerbaar && !mPasvormen[2].IsOmkeerbaar))
                    {
                        nietAlleZijden = true;
                    }
                }
                else
                {
                    // Without a leading gat, three shapes must all agree. All reversible or all
                    // not leaves the flag clear, and any mix sets it.
                    if ((mPasvormen[0].IsOmkeerbaar && mPasvormen[1].IsOmkeerbaar && mPasvormen[2].IsOmkeerbaar) || (!mPasvormen[0].IsOmkeerbaar && !mPasvormen[1].IsOmkeerbaar && !mPasvormen[2].IsOmkeerbaar))
                    {
                        nietAlleZijden = false;
                    }
                    else
                    {
                        nietAlleZijden = true;
                    }
                }
                // Three shapes count as reversible only when all three are. A non-reversible gat
                // with two reversible sides clears both flags, so nothing is written.
                if (mPasvormen[0].IsOmkeerbaar && mPasvormen[1].IsOmkeerbaar && mPasvormen[2].IsOmkeerbaar)
                {
                    isOmkeerbaar = true;
                }
            }
            else if (mPasvormen.Count == 4)
            {
                // Four shapes with a gat first: the three sides must agree with each other. A
                // reversible gat over three non-reversible sides is flagged, and "V" needs all
                // four reversible.
                if (mPasvormen[0].Soort == DhKozijnPasvormSoortEnum.Gat)
                {
                    if ((mPasvormen[1].IsOmkeerbaar && mPasvormen[2].IsOmkeerbaar && mPasvormen[3].IsOmkeerbaar) || (!mPasvormen[1].IsOmkeerbaar && !mPasvormen[2].IsOmkeerbaar && !mPasvormen[3].IsOmkeerbaar))
                    {
                        nietAlleZijden = false;
                    }
                    else
                    {
                        nietAlleZijden = true;
                    }
                    if (mPasvormen[0].IsOmkeerbaar && (!mPasvormen[1].IsOmkeerbaar && !mPasvormen[2].IsOmkeerbaar && !mPasvormen[3].IsOmkeerbaar))
                    {
                        nietAlleZijden = true;
                    }
                    if (mPasvormen[0].IsOmkeerbaar && mPasvormen[1].IsOmkeerbaar && mPasvormen[2].IsOmkeerbaar && mPasvormen[3].IsOmkeerbaar)
                    {
                        isOmkeerbaar = true;
                    }
                }
                else
                {
                    // Four shapes without a gat: all four reversible gives "V", all four not
                    // leaves it empty, and any mix gives "!".
                    if ((mPasvormen[0].IsOmkeerbaar && mPasvormen[1].IsOmkeerbaar && mPasvormen[2].IsOmkeerbaar && mPasvormen[3].IsOmkeerbaar) || (!mPasvormen[0].IsOmkeerbaar && !mPasvormen[1].IsOmkeerbaar && !mPasvormen[2].IsOmkeerbaar && !mPasvormen[3].IsOmkeerbaar))
                    {
                        nietAlleZijden = false;
                    }
                    else
                    {
                        nietAlleZijden = true;
                    }
                    if (mPasvormen[0].IsOmkeerbaar && mPasvormen[1].IsOmkeerbaar && mPasvormen[2].IsOmkeerbaar && mPasvormen[3].IsOmkeerbaar)
                    {
                        isOmkeerbaar = true;
                    }
                }
            }
            else if (mPasvormen.Count > 4)
            {
                // More than four shapes is always flagged with "!".
                nietAlleZijden = true;
            }

            if (isOmkeerbaar && !nietAlleZijden)
            {
                mLogRegel.SetValue("V", Plek("IsOmkeerbaar", mKopRegel));
            }
            else if (nietAlleZijden)
            {
                mLogRegel.SetValue("!", Plek("IsOmkeerbaar", mKopRegel));
            }
        }

        /// <summary>
        /// Returns "V" or "!" for the PassendeSetProfielen column. It tries, in order, a
        /// shared-frame rule, then frame sets built from fixed, window-wing, door-wing and
        /// stretching-rectangle fillings in all four directions, and stops at the first hit.
        /// </summary>
        static string ControleerOpProfielset(DhKozijnBasisObject basis)
        {
            if ((basis is DhKozijnProfielKader) || (basis is DhKozijnProfielWissel))
            {
                // The first test applies only to a Kader, since the Wissel test short-circuits
                // first. It requires no gat, sponnings on both sides that are equal by
                // EqualsBasis, and more than one frame profile in the series whose SponningA is
                // EqualsBasis-equal to this one.
                if (!(basis is DhKozijnProfielWissel) && (!(basis as DhKozijnProfielKader).HeeftPasvormGat && (basis as DhKozijnProfielKader).HeeftPasvormSponningA && (basis as DhKozijnProfielKader).HeeftPasvormSponningB && (basis as DhKozijnProfielKader).PasvormSponningA.EqualsBasis((basis as DhKozijnProfielKader).PasvormSponningB) && (DhKozijnSessieFactory.Huidig().ActieveSerie.Kozijnprofielen.Where(p => p.HeeftPasvormSponningA && p.PasvormSponningA.EqualsBasis((basis as DhKozijnProfielKader).PasvormSponningA))).ToList<DhKozijnProfielKader>().Count > 1))//als frame in een kozijn gebruikt wordt
                {
                    // frame die voor twee kozijnen kan worden gebruikt (zelfde niet-omkeerbare sponning)
                    return "V";
                }
                else
                {
                    if (DhKozijnSessieFactory.Huidig().ActieveSerie.HeefVullingVast)
                    {
                        foreach (DhKozijnVulling vulling in DhKozijnSessieFactory.Huidig().ActieveSerie.VullingVast)
                        {
                            // For every filling and every direction, the filling's fit shape for
                            // that direction builds frame sets. The profile counts as used when a
                            // set holds a profile of exactly the same name, looked up in the A
                            // then B wissel lists for a Wissel and in Profielen otherwise.
                            foreach (double toepassingsrichting in cToepassingsrichtingen)
                            {
                                List<DhKozijnProfielSetKader> sets = DhKozijnProfielSetKader.Maak(vulling.GeefPasvorm(toepassingsrichting), null, toepassingsrichting, false);
                                if (sets.Count > 0)
                                {
                                    foreach (DhKozijnProfielSetKader set in sets)
                                    {
                                        DhKozijnBasisObject profiel = null;
                                        if (basis is DhKozijnProfielWissel)
                                        {
                                            profiel = set.WisselProfielenA.Where(w => w.Naam == basis.Naam).FirstOrDefault<DhKozijnProfielWissel>();
                                            if (profiel == null)
                                            {
                                                profiel = set.WisselProfielenB.Where(w => w.Naam == basis.Naam).FirstOrDefault<DhKozijnProfielWissel>();
                                            }
                                        }
                                        else
                                        {
                                            profiel = set.Profielen.Where(p => p.Naam == basis.Naam).FirstOrDefault<DhKozijnBasisProfiel>();
                                        }
                                        if (profiel != null)
                                        {
                                            return "V";
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (DhKozijnSessieFactory.Huidig().ActieveSerie.HeeftVullingVleugelRaam)
                    {
                        foreach (DhKozijnVulling vulling in DhKozijnSessieFactory.Huidig().ActieveSerie.VullingVleugelRaam)
                        {
                            foreach (double toepassingsrichting in cToepassingsrichtingen)
                            {
                                List<DhKozijnProfielSetKader> sets = DhKozijnProfielSetKader.Maak(vulling.GeefPasvorm(toepassingsrichting), null, toepassingsrichting, false);
                                if (sets.Count > 0)
                                {
                                    foreach (DhKozijnProfielSetKader set in sets)
                                    {
                                        DhKozijnBasisObject profiel = null;
                                        if (basis is DhKozijnProfielWissel)
                                        {
                                            profiel = set.WisselProfielenA.Where(w => w.Naam == basis.Naam).FirstOrDefault<DhKozijnProfielWissel>();
                                            if (profiel == null)
                                            {
                                                profiel = set.WisselProfielenB.Where(w => w.Naam == basis.Naam).FirstOrDefault<DhKozijnProfielWissel>();
                                            }
                                        }
                                        else
                                        {
                                            profiel = set.Profielen.Where(p => p.Naam == basis.Naam).FirstOrDefault<DhKozijnBasisProfiel>();
                                        }
                                        if (profiel != null)
                                        {
                                            return "V";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (DhKozijnSessieFactory.Huidig().ActieveSerie.HeeftVullingVleugelDeur)
                    {
                        foreach (DhKozijnVulling vulling in DhKozijnSessieFactory.Huidig().ActieveSerie.VullingVleugelDeur)
                        {
                            foreach (double toepassingsrichting in cToepassingsrichtingen)
                            {
                                List<DhKozijnProfielSetKader> sets = DhKozijnProfielSetKader.Maak(vulling.GeefPasvorm(toepassingsrichting), null, toepassingsrichting, false);
                                if (sets.Count > 0)
                                {
                                    foreach (DhKozijnProfielSetKader set in sets)
                                    {
                                        DhKozijnBasisObject profiel = null;
                                        if (basis is DhKozijnProfielWissel)
                                        {
                                            // Door fillings match by substring instead of
                                            // equality. A set profile whose name contains this
                                            // profile's name counts as a hit.
                                            profiel = set.WisselProfielenA.Where(w => w.Naam.Contains(basis.Naam)).FirstOrDefault<DhKozijnProfielWissel>();
                                            if (profiel == null)
                                            {
                                                profiel = set.WisselProfielenB.Where(w => w.Naam.Contains(basis.Naam)).FirstOrDefault<DhKozijnProfielWissel>();
                                            }
                                        }
                                        else
                                        {
                                            profiel = set.Profielen.Where(p => p.Naam.Contains(basis.Naam)).FirstOrDefault<DhKozijnBasisProfiel>();
                                        }
                                        if (profiel != null)
                                        {
                                            return "V";
                                        }
                                    }
                                }

                                // Still within each door filling and direction, every door-wing
                                // pivot profile's ContraB, SponningA and SponningB build frame
                                // sets. A hit here is a set whose Naam is contained in this
                                // profile's name, the reverse direction of the check above.
                                foreach (DhKozijnProfielVleugel vleugeldraaiprof in DhKozijnSessieFactory.Huidig().ActieveSerie.VleugelDraaiProfielen)
                                {
                                    if (vleugeldraaiprof.HeeftPasvormContraB)
                                    {
                                        sets = DhKozijnProfielSetKader.Maak(vleugeldraaiprof.PasvormContraB, null, toepassingsrichting, false);
                                        if (sets.Count > 0)
                                        {
                                            DhKozijnProfielSetKader gevondenSet = sets.Where(p => basis.Naam.Contains(p.Naam)).FirstOrDefault<DhKozijnProfielSetKader>();
                                            if (gevondenSet != null)
                                            {
                                                return "V";
                                            }
                                        }
                                    }
                                    if (vleugeldraaiprof.HeeftPasvormSponningA)
                                    {
                                        sets = DhKozijnProfielSetKader.Maak(vleugeldraaiprof.PasvormSponningA, null, toepassingsrichting, false);
                                        if (sets.Count > 0)
                                        {
                                            DhKozijnProfielSetKader gevondenSet = sets.Where(p => basis.Naam.Contains(p.Naam)).FirstOrDefault<DhKozijnProfielSetKader>();
                                            if (gevondenSet != null)
                                            {
                                                return "V";
                                            }
                                        }
                                    }

                                    if (vleugeldraaiprof.HeeftPasvormSponningB)
                                    {
                                        sets = DhKozijnProfielSetKader.Maak(vleugeldraaiprof.PasvormSponningB, null, toepassingsrichting, false);
                                        if (sets.Count > 0)
                                        {
                                            DhKozijnProfielSetKader gevondenSet = sets.Where(p => basis.Naam.Contains(p.Naam)).FirstOrDefault<DhKozijnProfielSetKader>();
                                            if (gevondenSet != null)
                                            {
                                                return "V";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Stretching-rectangle fillings are checked last, with exact name equality as
                    // for fixed and window fillings.
                    if (DhKozijnSessieFactory.Huidig().ActieveSerie.VullingRekkendeRechthoeken.Count > 0)
                    {
                        foreach (DhKozijnVulling vulling in DhKozijnSessieFactory.Huidig().ActieveSerie.VullingRekkendeRechthoeken)
                        {
                            foreach (double toepassingsrichting in cToepassingsrichtingen)
                            {
                                List<DhKozijnProfielSetKader> sets = DhKozijnProfielSetKader.Maak(vulling.GeefPasvorm(toepassingsrichting), null, toepassingsrichting, false);
                                if (sets.Count > 0)
                                {
                                    foreach (DhKozijnProfielSetKader set in sets)
                                    {
                                        DhKozijnBasisObject profiel = null;
                                        if (basis is DhKozijnProfielWissel)
                                        {
                                            profiel = set.WisselProfielenA.Where(w => w.Naam == basis.Naam).FirstOrDefault<DhKozijnProfielWissel>();
                                            if (profiel == null)
                                            {
                                                profiel = set.WisselProfielenB.Where(w => w.Naam == basis.Naam).FirstOrDefault<DhKozijnProfielWissel>();
                                            }
                                        }
                                        else
                                        {
                                            profiel = set.Profielen.Where(p => p.Naam == basis.Naam).FirstOrDefault<DhKozijnBasisProfiel>();
                                        }
                                        if (profiel != null)
                                        {
                                            return "V";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // No filling produced a set containing this profile.
                    return "!";
                }
            }
            else
            {
                return "!";
            }
        }

        /// <summary>
        /// Controleert of alle elementen van het 2.5D-model een variabele hoogte hebben
        /// </summary>
        static void ControleerVariabeleHoogte(DhKozijnBasisObject basis)
        {
            // Walks the 2.5D model elements in order and writes "!" at the first element whose
            // height is not variable. If all are variable, or there are none, nothing is written.
            if (basis.HeeftGeometrie)
            {
                for (int i = 0; i < basis.Geometrie.Model2D5.Count; i++)
                {
                    if (!basis.Geometrie.Model2D5[i].HoogteInfo.ElementHoogteVariabel)
                    {
                        mLogRegel.SetValue("!", Plek("VariabeleHoogte", mKopRegel));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Controleert onder welke hoeken de vleugel op een kader past.
        /// Elke passende hoek telt mee als bit (0 = 1, 90 = 2, 180 = 4, 270 = 8); passen alle hoeken dan wordt V geschreven.
        /// </summary>
        static void ControleerVleugelPastOpKader(DhKozijnBasisObject basis)
        {
            // Bits per fitting direction: index 0 adds 1, index 1 adds 2, index 2 adds 4, index 3
            // adds 8. A wing fitting at 0 and π gets "5", all four give 15 and are written as "V",
            // and none gives "!".
            int hoeken = 0;
            if (basis is DhKozijnProfielVleugel && (basis as DhKozijnProfielVleugel).HeeftPasvormContraB)
            {
                DhKozijnProfielVleugel vleugel = basis as DhKozijnProfielVleugel;
                foreach (double toepassingsrichting in cToepassingsrichtingen)
                {
                    // A direction is tried only when the wing allows it. For each allowed
                    // direction the frame sets come from ContraB, and SponningA and then SponningB
                    // are used only when the previous one yields no set.
                    if (vleugel.KanOnderHoek(toepassingsrichting))
                    {
                        List<DhKozijnProfielSetKader> sets = DhKozijnProfielSetKader.Maak(vleugel.PasvormContraB, null, toepassingsrichting, false);
                        if (sets.Count == 0)
                        {
                            sets = DhKozijnProfielSetKader.Maak(vleugel.PasvormSponningA, null, toepassingsrichting, false);
                        }
                        if (sets.Count == 0)
                        {
                            sets = DhKozijnProfielSetKader.Maak(vleugel.PasvormSponningB, null, toepassingsrichting, false);
                        }
                        if (sets.Count > 0)
                        {
                            // Exact double comparison is sound here because toepassingsrichting is
                            // taken from the same cToepassingsrichtingen array it is compared
                            // with.
                            if (toepassingsrichting == cToepassingsrichtingen[0])
                            {
                                hoeken += 1;
                            }
                            else if (toepassingsrichting == cToepassingsrichtingen[1])
                            {
                                hoeken += 2;
                            }
                            else if (toepassingsrichting == cToepassingsrichtingen[2])
                            {
                                hoeken += 4;
                            }
                            else if (toepassingsrichting == cToepassingsrichtingen[3])
                            {
                                hoeken += 8;
                            }
                        }
                    }
                }
                if (hoeken > 0)
                {
                    if (hoeken == 15)
                    {
                        mLogRegel.SetValue("V", Plek("PassendeSetProfielen", mKopRegel));
                    }
                    else
                    {
                        mLogRegel.SetValue(hoeken.ToString(), Plek("PassendeSetProfielen", mKopRegel));
                    }
                }
                else
                {
                    mLogRegel.SetValue("!", Plek("PassendeSetProfielen", mKopRegel));
                }
            }
            // The stolp wing variant tries SponningA, then SponningB, and uses the same bit sum
            // and "V"/number/"!" output as the wing block above.
            if (basis is DhKozijnProfielStolpVleugel && (basis as DhKozijnProfielStolpVleugel).HeeftPasvormSponningA)
            {
                DhKozijnProfielStolpVleugel stolpVleugel = basis as DhKozijnProfielStolpVleugel;
                foreach (double toepassingsrichting in cToepassingsrichtingen)
                {
                    if (stolpVleugel.KanOnderHoek(toepassingsrichting))
                    {
                        List<DhKozijnProfielSetKader> sets = DhKozijnProfielSetKader.Maak(stolpVleugel.PasvormSponningA, null, toepassingsrichting, false);
                        if (sets.Count == 0)
                        {
                            sets = DhKozijnProfielSetKader.Maak(stolpVleugel.PasvormSponningB, null, toepassingsrichting, false);
                        }
                        if (sets.Count > 0)
                        {
                            if (toepassingsrichting == cToepassingsrichtingen[0])
                            {
                                hoeken += 1;
                            }
                            else if (toepassingsrichting == cToepassingsrichtingen[1])
                            {
                                hoeken += 2;
                            }
                            else if (toepassingsrichting == cToepassingsrichtingen[2])
                            {
                                hoeken += 4;
                            }
                            else if (toepassingsrichting == cToepassingsrichtingen[3])
                            {
                                hoeken += 8;
                            }
                        }
                    }
                }
                if (hoeken > 0)
                {
                    if (hoeken == 15)
                    {
                        mLogRegel.SetValue("V", Plek("PassendeSetProfielen", mKopRegel));
                        return;
                    }
                    mLogRegel.SetValue(hoeken.ToString(), Plek("PassendeSetProfielen", mKopRegel));
                    return;
                }
                mLogRegel.SetValue("!", Plek("PassendeSetProfielen", mKopRegel));
            }
        }

        /// <summary>
        /// Retourneert de bestandsnaam van het logbestand voor de opgegeven serie.
        /// </summary>
        static string LogBestandNaam(string SerieNaam, Boolean Geo)
        {
            // Cleans "/", "+" and "|" to "-" and trims. A series named "X/Y" gives
            // "DataCheck_X-Y.log" with Geo true and "Check_X-Y.log" with Geo false.
            string bestandsnaam = SerieNaam;

            if (bestandsnaam.Contains("/"))
            {
                bestandsnaam = bestandsnaam.Replace("/", "-");
            }

            if (bestandsnaam.Contains("+"))
            {
                bestandsnaam = bestandsnaam.Replace("+", "-");
            }

            if (bestandsnaam.Contains("|"))
            {
                bestandsnaam = bestandsnaam.Replace("|", "-");
            }

            if (Geo)
            {
                return "DataCheck_" + bestandsnaam.Trim() + ".log";
            }
            return "Check_" + bestandsnaam.Trim() + ".log";
        }

        #region geo hulp

        /// <summary>
        /// Leest de begrenzing van het profiel uit de getekende snede en uit de gegevens
        /// </summary>
        /// <param name="basis"></param>
        static void geoLeesBounds2D(DhKozijnBasisObject basis)
        {
            #region Geometrie
            try
            {
                // Geometry part: bounds of the section named "snede naar links" go to the geometry
                // row. Width is the distance between the right-top-front and left-top-front
                // corners, and depth the distance between the right-bottom-front and
                // right-top-front corners.
                DhGeBoundingBox Bnds = basis.Geometrie.ZoekSnede("snede naar links").BoundingBox;

                double Breedte = DhGePunt.Afstand(Bnds.RechtsBovenVoor, Bnds.LinksBovenVoor);
                double Diepte = DhGePunt.Afstand(Bnds.RechtsOnderVoor, Bnds.RechtsBovenVoor);

                mLogRegelGeo.SetValue(Breedte.Afronden(2), Plek("GeoBounds2D Breedte", mKopRegelGeo));
                mLogRegelGeo.SetValue(Diepte.Afronden(2), Plek("GeoBounds2D Diepte", mKopRegelGeo));
                mLogRegelGeo.SetValue(Bnds.XMin.Afronden(2), Plek("GeoBounds2D Xmin", mKopRegelGeo));
                mLogRegelGeo.SetValue(Bnds.XMax.Afronden(2), Plek("GeoBounds2D Xmax", mKopRegelGeo));
                mLogRegelGeo.SetValue(Bnds.YMin.Afronden(2), Plek("GeoBounds2D Ymin", mKopRegelGeo));
                mLogRegelGeo.SetValue(Bnds.YMax.Afronden(2), Plek("GeoBounds2D Ymax", mKopRegelGeo));
            }
            catch
            {
                // A failure anywhere in the geometry part, such as no section by that name, marks
                // GeoGeometrie with "!" and leaves the bounds columns empty.
                mLogRegelGeo.SetValue("!", Plek("GeoGeometrie", mKopRegelGeo));//dan hebben we niet in de goeie laag gezocht
            }
            #endregion Geometrie

            #region Data

            try
            {
                // Data part: the same width, depth and min/max values computed from the profile's
                // own Bounds2D go to the data row. This puts drawn and stored extents side by side
                // in the paired rows.
                DhGeBoundingBox Bnds = basis.Bounds2D;

                double Breedte = DhGePunt.Afstand(Bnds.RechtsBovenVoor, Bnds.LinksBovenVoor);
                double Diepte = DhGePunt.Afstand(Bnds.RechtsOnderVoor, Bnds.RechtsBovenVoor);

                mLogRegel.SetValue(Breedte.Afronden(2), Plek("Bounds2D Breedte", mKopRegel));
                mLogRegel.SetValue(Diepte.Afronden(2), Plek("Bounds2D Diepte", mKopRegel));
                mLogRegel.SetValue(Bnds.XMin.Afronden(2), Plek("Bounds2D Xmin", mKopRegel));
                mLogRegel.SetValue(Bnds.XMax.Afronden(2), Plek("Bounds2D Xmax", mKopRegel));
                mLogRegel.SetValue(Bnds.YMin.Afronden(2), Plek("Bounds2D Ymin", mKopRegel));
                mLogRegel.SetValue(Bnds.YMax.Afronden(2), Plek("Bounds2D Ymax", mKopRegel));
            }
            catch
            {
                // On failure, only the width and depth cells get "!". The min/max cells stay
                // empty.
                mLogRegel.SetValue("!", Plek("Bounds2D Breedte", mKopRegel));
                mLogRegel.SetValue("!", Plek("Bounds2D Diepte", mKopRegel));
            }

            #endregion Data
        }

        /// <summary>
        /// Leest de punten van het gat uit het getekende profiel
        /// </summary>
        static void geoLeesInvoegpuntenGat()
        {
            // Only the first text mapping of each point is inspected. A zero coordinate is written
            // as "0" rather than passed through Afronden. Later points with the same target
            // overwrite earlier ones in the same column.
            foreach (DhGeModelPlaatsing punt in mMarkeerPunten)
            {
                DhStringMapping stringMap = punt.TekstWaardes[0];

                if (stringMap.Doel == "ASDINV05")//VoorkantNegge
                {
                    DhGePunt oPunt = punt.Punt;
                    string x = oPunt.x == 0 ? "0" : oPunt.x.Afronden(2);
                    string y = oPunt.y == 0 ? "0" : oPunt.y.Afronden(2);
                    string coord = "x=" + x + ":y=" + y;
                    mLogRegelGeo.SetValue(coord, Plek("GeoPuntVoorkantNegge", mKopRegelGeo));
                }
                else if (stringMap.Doel == "ASDINV11")//Vensterbank
                {
                    DhGePunt oPunt = punt.Punt;
                    string x = oPunt.x == 0 ? "0" : oPunt.x.Afronden(2);
                    string y = oPunt.y == 0 ? "0" : oPunt.y.Afronden(2);
                    string coord = "x=" + x + ":y=" + y;
                    mLogRegelGeo.SetValue(coord, Plek("GeoPuntVensterbank", mKopRegelGeo));
                }
                else if (stringMap.Doel == "TPA")//TPA
                {
                    DhGePunt oPunt = punt.Punt;
                    // A TPA point is logged for the gat only when x is zero or positive.
                    if (oPunt.x >= 0)
                    {
                        string x = oPunt.x == 0 ? "0" : oPunt.x.Afronden(2);
                        string y = oPunt.y == 0 ? "0" : oPunt.y.Afronden(2);
                        string coord = "x=" + x + ":y=" + y;
                        mLogRegelGeo.SetValue(coord, Plek("GeoPasvormGatTPA", mKopRegelGeo));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the marking points of one side to geometry columns named "Geo" + side + target. A
        /// side containing capital "A" accepts only points with x below 0, and one containing "B"
        /// only points above 0. The test is case-sensitive, so "ContraB" counts as B, and points
        /// exactly at x=0 are skipped for both.
        /// </summary>
        static void geoLeesInvoegpunten(string sponning)
        {
            int puntenTeller = 0;
            foreach (DhGeModelPlaatsing punt in mMarkeerPunten)
            {
                //een punt, meerdere stringmappings
                DhStringMapping stringMap = punt.TekstWaardes[0];
                if (stringMap.Bron.ToLower() == "markering")
                {
                    DhGePunt oPunt = punt.Punt;
                    string x = oPunt.x == 0 ? "0" : oPunt.x.Afronden(2);
                    string y = oPunt.y == 0 ? "0" : oPunt.y.Afronden(2);
                    string coord = "x=" + x + ":y=" + y;
                    string tegenpool = stringMap.Doel;
                    // GzpPz targets get one unnumbered column per side. Any target containing TPA
                    // is either a middle-seal column without a number or a numbered column.
                    switch (tegenpool)
                    {
                        case "GzpPz"://GlaszettingspuntPaspunt
                            if (sponning.Contains("A"))
                            {
                                if (oPunt.x < 0)
                                {
                                    mLogRegelGeo.SetValue(coord, Plek("Geo" + sponning + stringMap.Doel, mKopRegelGeo));
                                }
                            }
                            else if (sponning.Contains("B"))
                            {
                                if (oPunt.x > 0)
                                {
                                    mLogRegelGeo.SetValue(coord, Plek("Geo" + sponning + stringMap.Doel, mKopRegelGeo));
                                }
                            }

                            break;
                        default:
                            {
                                if (tegenpool.Contains("TPA"))//TPA = tegenpool afsluiting
                                {
                                    if (sponning.Contains("A"))
                                    {
                                        if (oPunt.x < 0)
                                        {
                                            if (tegenpool.Contains("Middendichting"))
                                            {// middendichting
                                                mLogRegelGeo.SetValue(coord, Plek("Geo" + sponning + stringMap.Doel, mKopRegelGeo));
                                            }
                                            else
                                            {
                                                // The counter numbers only non-middle-seal TPA
                                                // points of this call. Two such A-side points with
                                                // target "TPA" go to "GeoSponningATPA [1]" and
                                                // "GeoSponningATPA [2]" in the order they appear in
                                                // mMarkeerPunten.
                                                puntenTeller += 1;
                                                mLogRegelGeo.SetValue(coord, Plek("Geo" + sponning + stringMap.Doel + " [" + puntenTeller.ToString() + "]", mKopRegelGeo));
                                            }
                                        }
                                    }
                                    else if (sponning.Contains("B"))
                                    {
                                        if (oPunt.x > 0)
                                        {
                                            if (tegenpool.Contains("Middendichting"))
                                            {// middendichting
                                                mLogRegelGeo.SetValue(coord, Plek("Geo" + sponning + stringMap.Doel, mKopRegelGeo));
                                            }
                                            else
                                            {
                                                puntenTeller += 1;
                                                mLogRegelGeo.SetValue(coord, Plek("Geo" + sponning + stringMap.Doel + " [" + puntenTeller.ToString() + "]", mKopRegelGeo));
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Leest de punten en vakken uit het getekende profiel
        /// </summary>
        static void geoLeesMarkeringen(DhKozijnBasisObject prof)
        {
            // The lists are replaced per profile so markings from the previous profile never leak
            // in. They stay empty when the section cannot be read, because any exception is
            // swallowed.
            mMarkeerPunten = new List<DhGeModelPlaatsing>();
            mMarkeerVakken = new List<DhGeModelPlaatsing>();

            try
            {
                // The section is picked by the profile's Snedetype. Only model placements are
                // considered, and their Code is compared case-insensitively with SMARKVAK for
                // boxes and SMARKPNT for points.
                DhGe2DModel profielSnede = prof.Geometrie.Snedes[prof.Snedetype];
                if (profielSnede != null)
                {
                    for (int i = 0; i < profielSnede.Count; i++)
                    {
                        if (profielSnede[i] is DhGeModelPlaatsing)
                        {
                            if ((profielSnede[i] as DhGeModelPlaatsing).Code.ToLower() == "SMARKVAK".ToLower())
                            {
                                // Markeringen met gelijke inhoud mogen niet tweemaal worden toegevoegd
                                bool dubbeleVorigGevonden = false;
                                foreach (DhGeModelPlaatsing vak in mMarkeerVakken)
                                {
                                    DhGeModelPlaatsing MIH = profielSnede[i] as DhGeModelPlaatsing;
                                    DhStringMappings SML = MIH.TekstWaardes;
                                    DhGePunt GeP = MIH.Punt;
                                    // A placement is skipped when an already collected one has
                                    // equal text mappings and an equal point, as judged by their
                                    // Equals. Drawings that place the same marking twice then add
                                    // it once.
                                    if (vak.TekstWaardes.Equals(SML) && vak.Punt.Equals(GeP))
                                    {
                                        dubbeleVorigGevonden = true;
                                        break;
                                    }
                                }
                                if (dubbeleVorigGevonden == false)
                                {
                                    mMarkeerVakken.Add(profielSnede[i] as DhGeModelPlaatsing);
                                }
                            }
                            else if ((profielSnede[i] as DhGeModelPlaatsing).Code.ToLower() == "SMARKPNT".ToLower())
                            {
                                // Markeringen met gelijke inhoud mogen niet tweemaal worden toegevoegd
                                bool dubbeleVorigGevonden = false;
                                foreach (DhGeModelPlaatsing vak in mMarkeerPunten)
                                {
                                    DhGeModelPlaatsing MIH = profielSnede[i] as DhGeModelPlaatsing;
                                    DhStringMappings SML = MIH.TekstWaardes;
                                    DhGePunt GeP = MIH.Punt;
                                    if (vak.TekstWaardes.Equals(SML) && vak.Punt.Equals(GeP))
                                    {
                                        dubbeleVorigGevonden = true;
                                        break;
                                    }
                                }

                                if (dubbeleVorigGevonden == false)
                                {
                                    mMarkeerPunten.Add(profielSnede[i] as DhGeModelPlaatsing);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Leest de contragegevens aan de A-zijde uit het getekende profiel
        /// </summary>
        static void geoLeesPasvormContraA()
        {
            // Each box uses its first text mapping as the label and its third as the measure. A
            // box counts for the A side when its XMax is 0 or less.
            foreach (DhGeModelPlaatsing vak in mMarkeerVakken)
            {
                DhGeBoundingBox bounds = vak.BoundingBox;
                DhStringMapping tekstGrens = vak.TekstWaardes[0];
                DhStringMapping tekstMaat = vak.TekstWaardes[2];

                if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower().Contains("contra") && bounds.XMax <= 0)
                {
                    // The contra name is the label minus its first seven characters. The measure
                    // text is split on "." and each part parsed and made absolute, so "-20.15"
                    // gives x 20 and y 15.
                    string naamContra = tekstGrens.Doel.Substring(7);
                    mLogRegelGeo.SetValue(naamContra, Plek("GeoContraA", mKopRegelGeo));
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    mLogRegelGeo.SetValue(xwaarde.Afronden(2), Plek("GeoContraAX", mKopRegelGeo));
                    mLogRegelGeo.SetValue(ywaarde.Afronden(2), Plek("GeoContraAY", mKopRegelGeo));
                }
                else if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower() == "tps" && bounds.XMax <= 0)
                {
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    string coord = "x=" + xwaarde.Afronden(2) + ":y=" + ywaarde.Afronden(2);
                    mLogRegelGeo.SetValue(coord, Plek("GeoContraATPS", mKopRegelGeo));
                }
                else if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower() == "tpa" && bounds.XMax <= 0)
                {
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    string coord = "x=" + xwaarde.Afronden(2) + ":y=" + ywaarde.Afronden(2);
                    mLogRegelGeo.SetValue(coord, Plek("GeoContraATPA [1]", mKopRegelGeo));
                }
            }
            // The cell is still null only when no contra box was found on this side for this
            // profile, since the row was created empty. The "!" marks that absence.
            if (mLogRegelGeo[Plek("GeoContraA", mKopRegelGeo)] == null)
            {
                mLogRegelGeo.SetValue("!", Plek("GeoContraA", mKopRegelGeo));
            }
        }

        /// <summary>
        /// Leest de contragegevens aan de B-zijde uit het getekende profiel
        /// </summary>
        static void geoLeesPasvormContraB()
        {
            foreach (DhGeModelPlaatsing vak in mMarkeerVakken)
            {
                DhGeBoundingBox bounds = vak.BoundingBox;
                DhStringMapping tekstGrens = vak.TekstWaardes[0];
                DhStringMapping tekstMaat = vak.TekstWaardes[2];
                // Mirror of the A-side reader, with boxes whose XMax is 0 or more. A box whose
                // XMax is exactly 0 is therefore read by both sides.
                if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower().Contains("contra") && bounds.XMax >= 0)
                {
                    string naamContra = tekstGrens.Doel.Substring(7);
                    mLogRegelGeo.SetValue(naamContra, Plek("GeoContraB", mKopRegelGeo));
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    mLogRegelGeo.SetValue(xwaarde.Afronden(2), Plek("GeoContraBX", mKopRegelGeo));
                    mLogRegelGeo.SetValue(ywaarde.Afronden(2), Plek("GeoContraBY", mKopRegelGeo));
                }
                else if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower() == "tps" && bounds.XMax >= 0)
                {
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    string coord = "x=" + xwaarde.Afronden(2) + ":y=" + ywaarde.Afronden(2);
                    mLogRegelGeo.SetValue(coord, Plek("GeoContraBTPS", mKopRegelGeo));
                }
                else if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower() == "tpa" && bounds.XMax >= 0)
                {
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    string coord = "x=" + xwaarde.Afronden(2) + ":y=" + ywaarde.Afronden(2);
                    mLogRegelGeo.SetValue(coord, Plek("GeoContraBTPA [1]", mKopRegelGeo));
                }
            }
            if (mLogRegelGeo[Plek("GeoContraB", mKopRegelGeo)] == null)
            {
                mLogRegelGeo.SetValue("!", Plek("GeoContraB", mKopRegelGeo));
            }
        }

        /// <summary>
        /// Leest de contragegevens van het glaslat uit het getekende profiel
        /// </summary>
        static void geoLeesPasvormContraBGlaslat()
        {
            // The glass bead contra is read only when the section has exactly one marking box. Its
            // label minus seven characters is the name, and its measure gives X and Y. With zero
            // or several boxes, "!" goes to the TPS column.
            if (mMarkeerVakken.Count == 1)
            {
                DhGeModelPlaatsing modelplaatsing = mMarkeerVakken[0];
                DhGeBoundingBox bounds = modelplaatsing.BoundingBox;
                DhStringMapping tekstGrens = modelplaatsing.TekstWaardes[0];
                string[] maten = modelplaatsing.TekstWaardes[2].Doel.Split('.');
                double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                mLogRegelGeo.SetValue(tekstGrens.Doel.Substring(7), Plek("GeoContraB", mKopRegelGeo));
                mLogRegelGeo.SetValue(xwaarde.Afronden(2), Plek("GeoContraBX", mKopRegelGeo));
                mLogRegelGeo.SetValue(ywaarde.Afronden(2), Plek("GeoContraBY", mKopRegelGeo));
            }
            else
            {
                mLogRegelGeo.SetValue("!", Plek("GeoContraBTPS", mKopRegelGeo));
            }
            // Every marking point goes to a column named "GeoContraB" plus its target, with no
            // side filter, unlike geoLeesInvoegpunten.
            foreach (DhGeModelPlaatsing punt in mMarkeerPunten)
            {
                DhStringMapping stringMap = punt.TekstWaardes[0];

                if (stringMap.Bron.ToLower() == "markering")
                {
                    DhGePunt oPunt = punt.Punt;
                    string x = oPunt.x == 0 ? "0" : oPunt.x.Afronden(2);
                    string y = oPunt.y == 0 ? "0" : oPunt.y.Afronden(2);
                    string coord = "x=" + x + ":y=" + y;
                    mLogRegelGeo.SetValue(coord, Plek("GeoContraB" + stringMap.Doel, mKopRegelGeo));
                }
            }
        }

        /// <summary>
        /// Leest de tekengegevens van het gat uit het getekende profiel
        /// </summary>
        static void geoLeesPasvormGat()
        {
            foreach (DhGeModelPlaatsing vak in mMarkeerVakken)
            {
                DhGeBoundingBox bounds = vak.BoundingBox;
                DhStringMapping tekstGrens = vak.TekstWaardes[0];
                DhStringMapping tekstMaat = vak.TekstWaardes[2];
                // Any box whose label contains "gat" is taken, regardless of source or side, and
                // later boxes overwrite earlier ones.
                if (tekstGrens.Doel.ToLower().Contains("gat"))
                {
                    string templateNaam = "Gat ";
                    // TrimStart treats "Gat " as a set of characters and strips every leading G,
                    // a, t and space. "Gat 40" gives "40".
                    string naamGat = tekstGrens.Doel.TrimStart(templateNaam.ToCharArray());
                    mLogRegelGeo.SetValue(naamGat, Plek("GeoPasvormGat", mKopRegelGeo));
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    mLogRegelGeo.SetValue(xwaarde.Afronden(2), Plek("GeoGatX", mKopRegelGeo));
                    mLogRegelGeo.SetValue(ywaarde.Afronden(2), Plek("GeoGatY", mKopRegelGeo));
                }
            }
            if (mLogRegelGeo[Plek("GeoPasvormGat", mKopRegelGeo)] == null)
            {
                mLogRegelGeo.SetValue("!", Plek("GeoPasvormGat", mKopRegelGeo));
            }
        }

        /// <summary>
        /// Leest de tekengegevens van de links gelegen sponning uit het getekende profiel
        /// </summary>
        static void geoLeesPasvormSponningA()
        {
            foreach (DhGeModelPlaatsing vak in mMarkeerVakken)
            {
                DhGeBoundingBox bounds = vak.BoundingBox;
                DhStringMapping tekstGrens = vak.TekstWaardes[0];
                DhStringMapping tekstMaat = vak.TekstWaardes[2];
                // The A-side sponning is the first marking box entirely left of the axis (XMax
                // below 0) whose label contains "sponning". Its name is the label minus nine
                // characters, and the loop stops at that first box.
                if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower().Contains("sponning") && bounds.XMax < 0)
                {
                    string naamSponning = tekstGrens.Doel.Substring(9);
                    mLogRegelGeo.SetValue(naamSponning, Plek("GeoSponningA", mKopRegelGeo));
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    mLogRegelGeo.SetValue(xwaarde.Afronden(2), Plek("GeoSponningAX", mKopRegelGeo));
                    mLogRegelGeo.SetValue(ywaarde.Afronden(2), Plek("GeoSponningAY", mKopRegelGeo));
                    break;
                }
            }
            if (mLogRegelGeo[Plek("GeoSponningA", mKopRegelGeo)] == null)
            {
                mLogRegelGeo.SetValue("!", Plek("GeoSponningA", mKopRegelGeo));
            }
        }

        /// <summary>
        /// Leest de tekengegevens van de rechts gelegen sponning uit het getekende profiel
        /// </summary>
        static void geoLeesPasvormSponningB()
        {
            foreach (DhGeModelPlaatsing vak in mMarkeerVakken)
            {
                DhGeBoundingBox bounds = vak.BoundingBox;
                DhStringMapping tekstGrens = vak.TekstWaardes[0];
                DhStringMapping tekstMaat = vak.TekstWaardes[2];
                // The B side takes boxes with XMax above 0 and does not stop at the first, so the
                // last matching box in the list wins.
                if (tekstGrens.Bron.ToLower() == "markering" && tekstGrens.Doel.ToLower().Contains("sponning") && bounds.XMax > 0)
                {
                    string naamSponning = tekstGrens.Doel.Substring(9);
                    mLogRegelGeo.SetValue(naamSponning, Plek("GeoSponningB", mKopRegelGeo));
                    string[] maten = tekstMaat.Doel.Split('.');
                    double xwaarde = Math.Abs(Convert.ToDouble(maten[0]));
                    double ywaarde = Math.Abs(Convert.ToDouble(maten[1]));
                    mLogRegelGeo.SetValue(xwaarde.Afronden(2), Plek("GeoSponningBX", mKopRegelGeo));
                    mLogRegelGeo.SetValue(ywaarde.Afronden(2), Plek("GeoSponningBY", mKopRegelGeo));
                }
            }
            if (mLogRegelGeo[Plek("GeoSponningB", mKopRegelGeo)] == null)
            {
                mLogRegelGeo.SetValue("!", Plek("GeoSponningB", mKopRegelGeo));
            }
        }

        /// <summary>
        /// Controleert of een glaslat dieptebereik heeft
        /// </summary>
        static string heeftGlasLatDiepteEenBereik(DhKozijnBasisObject basis)
        {
            // The cast assumes a glass bead. Any other object yields null here, and reading the
            // property then throws.
            if ((basis as DhKozijnProfielGlaslat).HeeftDiepteBereik)
            {
                return "V";
            }
            else
            {
                return "!";
            }
        }

        #endregion geo hulp

        /// <summary>
        /// Kopregels tbv de controle met geometrie
        /// </summary>
        static void Kopregel()
        {
            // The data header, split on ";". Column positions follow this order, and column 3
            // (Bron) holds the row label "Data" or "Geometrie".
            mKopRegel = ("Profielserie;Profielnaam;Profieltype;Bron;Geometrie;"
                    + "IsRaamVleugel;IsDeurVleugel;PassendeSetProfielen;"
                    + "AantalSponningVakken;"
                    + "Breedte;Diepte;Aanzichtbreedte;"
                    + "Bounds2D Breedte;Bounds2D Diepte;Bounds2D Xmin;Bounds2D Xmax;Bounds2D Ymin;Bounds2D Ymax;"
                    + "PasvormGat;PasvormGatType;PasvormGatSoort;PasvormGatIsOmkeerbaar;GatX;GatXmin;GatXmax;GatY;GatYmin;GatYmax;"
                    + "PuntSpouwlat;PuntVensterbank;PuntVoorkantNegge;PasvormGatTPA;"
                    + "SponningA;SponningAType;SponningASoort;SponningAIsOmkeerbaar;SponningAX;SponningAXmin;SponningAXmax;SponningAY;SponningAYmin;SponningAYmax;"
                    + "SponningAGzpPz;SponningAGzpLz;SponningAGzpLzVerb;SponningATPA [1];SponningATPA [2];SponningATPA [3];SponningATPA Middendichting smal;"
                    + "SponningB;SponningBType;SponningBSoort;SponningBIsOmkeerbaar;SponningBX;SponningBXmin;SponningBXmax;SponningBY;SponningBYmin;SponningBYmax;"
                    + "SponningBGzpPz;SponningBGzpLz;SponningBGzpLzVerb;SponningBTPA [1];SponningBTPA [2];SponningBTPA [3];SponningBTPA [4];SponningBTPA Middendichting smal;"
                    + "ContraA;ContraAType;ContraASoort;ContraAIsOmkeerbaar;ContraAX;ContraAXmin;ContraAXmax;ContraAY;ContraAYmin;ContraAYmax;"
                    + "ContraATPA [1];ContraATPA [2];ContraATPS;"
                    + "ContraB;ContraBType;ContraBSoort;ContraBIsOmkeerbaar;ContraBX;ContraBXmin;ContraBXmax;ContraBY;ContraBYmin;ContraBYmax;"
                    + "ContraBTPA [1];ContraBTPA [2];ContraBTPS").Split(';');

            // The geometry header has the same length and order as the data header, each name
            // prefixed with "Geo". Both rows therefore share column indices, and geo helpers
            // address cells as "Geo" + data column name.
            mKopRegelGeo = new string[mKopRegel.Length];
            for (int i = 0; i < mKopRegel.Length; i++)
            {
                mKopRegelGeo[i] = "Geo" + mKopRegel[i];
            }
        }

        /// <summary>
        /// Kopregels tbv de controle van de series
        /// </summary>
        static void KopregelII()
        {
            // Header for CheckSeries rows. It has no Bron column, so Geometrie is column 3, and it
            // holds the pass/fail columns ("V"/"!") plus the four side columns for stretching
            // rectangles.
            mKopRegel = ("Profielserie;Profielnaam;Profieltype;Geometrie;"
                    + "IsRaamVleugel;IsDeurVleugel;IsOmkeerbaar;"
                    + "AantalSponningVakken;"
                    + "PassendeSetProfielen;GlaslatXPastInEenSponning;VariabeleHoogte;"
                    + "PasvormGat;PasvormGatType;PasvormGatIsOmkeerbaar;"
                    + "SponningA;SponningAType;SponningAIsOmkeerbaar;SponningAGlaszetting;SponningAPastGlasIn;"
                    + "SponningB;SponningBType;SponningBIsOmkeerbaar;SponningBGlaszetting;SponningBPastGlasIn;"
                    + "ContraA;ContraAType;ContraAIsOmkeerbaar;"
                    + "ContraB;ContraBType;ContraBIsOmkeerbaar;"
                    + "VasteVullingDeur;PasvormLinks;PasvormBoven;PasvormRechts;PasvormOnder").Split(';');
        }

        /// <summary>
        /// Retourneert het eerste deel van de profielnaam als kozijntype.
        /// </summary>
        static string KozijnType(string VolledigeNaam)
        {
            // A name without spaces is returned whole.
            return VolledigeNaam.Split(' ')[0];
        }

        static void leesAfmetingen(DhKozijnBasisObject basis)
        {
            leesAfmetingen(basis, true);
        }

        static void leesAfmetingen(DhKozijnBasisObject basis, Boolean Geo)
        {
            // Without geometry, "!" goes to Geometrie and nothing else is read. This applies in
            // both modes.
            if (!basis.HeeftGeometrie)
            {
                mLogRegel.SetValue("!", Plek("Geometrie", mKopRegel));
                return;
            };
            if (Geo)
            {
                int kolom = Plek("Aanzichtbreedte", mKopRegel);
                // Each dimension has its own try, so a failing view width still lets width and
                // depth be written. A failed value is shown as "!" in its own cell.
                try
                {
                    mLogRegel.SetValue(basis.AanzichtBreedte.Afronden(2), kolom);
                }
                catch
                {
                    mLogRegel.SetValue("!", kolom);
                }
                kolom = Plek("Breedte", mKopRegel);
                try
                {
                    mLogRegel.SetValue(basis.Breedte.Afronden(2), kolom);
                }
                catch
                {
                    mLogRegel.SetValue("!", kolom);
                }
                kolom = Plek("Diepte", mKopRegel);
                try
                {
                    mLogRegel.SetValue(basis.Diepte.Afronden(2), kolom);
                }
                catch
                {
                    mLogRegel.SetValue("!", kolom);
                }

                try
                {
                    // Bounds failures are already marked inside geoLeesBounds2D. This outer catch
                    // only keeps an unexpected error from stopping the profile.
                    geoLeesBounds2D(basis);
                }
                catch
                {
                }
            }
        }

        static void leesContraA(DhKozijnPasvorm Pasvorm)
        {
            leesContraA(Pasvorm, true);
        }

        static void leesContraA(DhKozijnPasvorm Pasvorm, Boolean Geo)
        {
            #region OMKEERBAAR
            // The shape is recorded for the reversibility check before anything can fail. Even a
            // shape whose values cannot be read still counts in ControleerPasvormenOmkeerbaar.
            mPasvormen.Add(Pasvorm);
            #endregion OMKEERBAAR

            try
            {
                mLogRegel.SetValue(Pasvorm.Naam, Plek("ContraA", mKopRegel));
                mLogRegel.SetValue(Pasvorm.Type.ToStringNL(), Plek("ContraAType", mKopRegel));
                if (Geo)
                {
                    mLogRegel.SetValue(Pasvorm.Soort.ToString(), Plek("ContraASoort", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xgewenst.Afronden(2), Plek("ContraAX", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ygewenst.Afronden(2), Plek("ContraAY", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmin.Afronden(2), Plek("ContraAXmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymin.Afronden(2), Plek("ContraAYmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmax.Afronden(2), Plek("ContraAXmax", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymax.Afronden(2), Plek("ContraAYmax", mKopRegel));
                }
            }
            catch
            {
                // If the name itself was never written, the whole contra gets "!". If the name was
                // written and geometry mode is on, null X or Y values mark just those cells.
                if (mLogRegel[Plek("ContraA", mKopRegel)] == null)
                {
                    mLogRegel.SetValue("!", Plek("ContraA", mKopRegel));
                }
                else if (Geo)
                {
                    if (Pasvorm.X == null)
                    {
                        mLogRegel.SetValue("!", Plek("ContraAX", mKopRegel));
                    }
                    if (Pasvorm.Y == null)
                    {
                        mLogRegel.SetValue("!", Plek("ContraAY", mKopRegel));
                    }
                }
            }
            // "V" for reversible is written outside the try, so it appears even when reading the
            // values failed.
            if (Pasvorm.IsOmkeerbaar)
            {
                mLogRegel.SetValue("V", Plek("ContraAIsOmkeerbaar", mKopRegel));
            }

            // Geometry reading is skipped when the section has no boxes or no points. Both lists
            // must have been set by geoLeesMarkeringen, since a null list throws on Count.
            if (Geo)
            {
                if (mMarkeerVakken.Count > 0)
                {
                    geoLeesPasvormContraA();
                }
                if (mMarkeerPunten.Count > 0)
                {
                    geoLeesInvoegpunten("ContraA");
                }
            }
        }

        static void leesContraB(DhKozijnPasvorm Pasvorm)
        {
            leesContraB(Pasvorm, true);
        }

        static void leesContraB(DhKozijnPasvorm Pasvorm, Boolean Geo)
        {
            #region OMKEERBAAR
            mPasvormen.Add(Pasvorm);
            #endregion OMKEERBAAR

            try
            {
                mLogRegel.SetValue(Pasvorm.Naam, Plek("ContraB", mKopRegel));
                mLogRegel.SetValue(Pasvorm.Type.ToStringNL(), Plek("ContraBType", mKopRegel));
                if (Geo)
                {
                    mLogRegel.SetValue(Pasvorm.Soort.ToString(), Plek("ContraBSoort", mKopRegel));

                    mLogRegel.SetValue(Pasvorm.Xgewenst.Afronden(2), Plek("ContraBX", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmin.Afronden(2), Plek("ContraBXmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmax.Afronden(2), Plek("ContraBXmax", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ygewenst.Afronden(2), Plek("ContraBY", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymin.Afronden(2), Plek("ContraBYmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymax.Afronden(2), Plek("ContraBYmax", mKopRegel));
                }
            }
            catch
            {
                // Unlike ContraA, a failure after the name was written leaves the remaining cells
                // empty, without marking X or Y.
                if (mLogRegel[Plek("ContraB", mKopRegel)] == null)
                {
                    mLogRegel.SetValue("!", Plek("ContraB", mKopRegel));
                }
            }

            if (Pasvorm.IsOmkeerbaar)
            {
                mLogRegel.SetValue("V", Plek("ContraBIsOmkeerbaar", mKopRegel));
            }

            if (Geo)
            {
                if (mMarkeerVakken.Count > 0)
                {
                    geoLeesPasvormContraB();
                }
                if (mMarkeerPunten.Count > 0)
                {
                    geoLeesInvoegpunten("ContraB");
                }
            }
        }

        static void leesContraBGlaslat(DhKozijnPasvorm Pasvorm)
        {
            leesContraBGlaslat(Pasvorm, true);
        }

        /// <summary>
        /// Glass bead contra reader. It does not record the shape in mPasvormen and writes no
        /// reversible flag, so glass beads do not take part in ControleerPasvormenOmkeerbaar
        /// through this side.
        /// </summary>
        static void leesContraBGlaslat(DhKozijnPasvorm Pasvorm, Boolean Geo)
        {
            try
            {
                mLogRegel.SetValue(Pasvorm.Naam, Plek("ContraB", mKopRegel));
                mLogRegel.SetValue(Pasvorm.Type.ToStringNL(), Plek("ContraBType", mKopRegel));
                if (Geo)
                {
                    mLogRegel.SetValue(Pasvorm.Soort.ToString(), Plek("ContraBSoort", mKopRegel));

                    mLogRegel.SetValue(Pasvorm.Xgewenst.Afronden(2), Plek("ContraBX", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmin.Afronden(2), Plek("ContraBXmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmax.Afronden(2), Plek("ContraBXmax", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ygewenst.Afronden(2), Plek("ContraBY", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymin.Afronden(2), Plek("ContraBYmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymax.Afronden(2), Plek("ContraBYmax", mKopRegel));
                }
            }
            catch
            {
                if (mLogRegel[Plek("ContraB", mKopRegel)] == null)
                {
                    mLogRegel.SetValue("!", Plek("ContraB", mKopRegel));
                }
                else if (Geo)
                {
                    if (Pasvorm.X == null)
                    {
                        mLogRegel.SetValue("!", Plek("ContraBX", mKopRegel));
                    }
                    if (Pasvorm.Y == null)
                    {
                        mLogRegel.SetValue("!", Plek("ContraBY", mKopRegel));
                    }
                }
            }

            if (Geo)
            {
                // Called whenever geometry mode is on, without checking that the marking lists are
                // non-empty.
                geoLeesPasvormContraBGlaslat();

            }
        }

        static void leesGlaszettingGlaslat(DhKozijnPasvorm Sponning, string Naam)
        {
            // The target column is the side name plus the glazing code. If that code is GzpPz on
            // SponningA, the column is SponningAGzpPz.
            string sponning = Naam + Sponning.Glaszetting;
            try
            {
                DhGePunt Punt = Sponning.GlaszettingPunt;
                string x = (Punt.x).Afronden(2);
                string y = (Punt.y).Afronden(2);
                // A point with x zero and z non-zero is shifted one axis: y is logged as x and z
                // as y. For example (0, 12, 30) logs x from 12 and y from 30, while (5, 12, 0)
                // logs 5 and 12.
                if (Punt.z != 0 && Punt.x == 0)
                {
                    x = y;
                    y = (Punt.z).Afronden(2);
                }
                string tGlaszetting = "x=" + x + ":y=" + y;
                mLogRegel.SetValue(tGlaszetting, Plek(sponning, mKopRegel));
            }
            catch
            {
                // Any failure, such as a missing glazing point, writes "!" into the target column.
                mLogRegel.SetValue("!", Plek(sponning, mKopRegel));
            }
        }

        static void leesPasvormGat(DhKozijnPasvorm Pasvorm)
        {
            leesPasvormGat(Pasvorm, true);
        }

        static void leesPasvormGat(DhKozijnPasvorm Pasvorm, Boolean Geo)
        {
            #region OMKEERBAAR
            // The gat is added first among a profile's shapes in every branch that reads one.
            // ControleerPasvormenOmkeerbaar relies on this to treat index 0 as the gat when its
            // Soort is Gat.
            mPasvormen.Add(Pasvorm);
            #endregion OMKEERBAAR


            DhGePunt punt = new DhGePunt();
            string coords = string.Empty;
            try
            {
                mLogRegel.SetValue(Pasvorm.Naam, Plek("PasvormGat", mKopRegel));
                mLogRegel.SetValue(Pasvorm.Type.ToStringNL(), Plek("PasvormGatType", mKopRegel));
                if (Geo)
                {
                    mLogRegel.SetValue(Pasvorm.Soort.ToString(), Plek("PasvormGatSoort", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xgewenst.Afronden(2), Plek("GatX", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmin.Afronden(2), Plek("GatXmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmax.Afronden(2), Plek("GatXmax", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ygewenst.Afronden(2), Plek("GatY", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymin.Afronden(2), Plek("GatYmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymax.Afronden(2), Plek("GatYmax", mKopRegel));
                }
                // The reversible flag sits inside the try here, so a failure before it leaves that
                // cell empty while PasvormGat gets "!".
                if (Pasvorm.IsOmkeerbaar)
                {
                    mLogRegel.SetValue("V", Plek("PasvormGatIsOmkeerbaar", mKopRegel));
                }
            }
            catch
            {
                mLogRegel.SetValue("!", Plek("PasvormGat", mKopRegel));
            }
            if (Geo)
            {
                try
                {
                    // Each insertion point is read on its own. A null point leaves the cell empty,
                    // an exception writes "!", and the result is formatted as "x=..:y=..".
                    punt = Pasvorm.GeefInvoegpuntAanhechtingSpouwlat(false);
                    if (punt != null)
                    {
                        coords = "x=" + punt.x.Afronden(2) + ":y=" + punt.y.Afronden(2);
                        mLogRegel.SetValue(coords, Plek("PuntSpouwlat", mKopRegel));
                    }
                }
                catch
                {
                    mLogRegel.SetValue("!", Plek("PuntSpouwlat", mKopRegel));
                }
                try
                {
                    punt = Pasvorm.GeefInvoegpuntVensterbank(false);
                    if (punt != null)
                    {
                        coords = "x=" + punt.x.Afronden(2) + ":y=" + punt.y.Afronden(2);
                        mLogRegel.SetValue(coords, Plek("PuntVensterbank", mKopRegel));
                    }
                }
                catch
                {
                    mLogRegel.SetValue("!", Plek("PuntVensterbank", mKopRegel));
                }
                try
                {
                    punt = Pasvorm.GeefInvoegpuntVoorkantNegge(false);
                    if (punt != null)
                    {
                        coords = "x=" + punt.x.Afronden(2) + ":y=" + punt.y.Afronden(2);
                        mLogRegel.SetValue(coords, Plek("PuntVoorkantNegge", mKopRegel));
                    }
                }
                catch
                {
                    mLogRegel.SetValue("!", Plek("PuntVoorkantNegge", mKopRegel));
                }

                // Both readers walk the marking lists directly, so geoLeesMarkeringen must have
                // run for this profile.
                geoLeesPasvormGat();
                geoLeesInvoegpuntenGat();
            }
        }

        static void leesSponningA(DhKozijnPasvorm Pasvorm)
        {
            leesSponningA(Pasvorm, true);
        }

        static void leesSponningA(DhKozijnPasvorm Pasvorm, Boolean Geo)
        {
            #region OMKEERBAAR
            mPasvormen.Add(Pasvorm);
            #endregion OMKEERBAAR

            try
            {
                mLogRegel.SetValue(Pasvorm.Naam, Plek("SponningA", mKopRegel));
                mLogRegel.SetValue(Pasvorm.Type.ToStringNL(), Plek("SponningAType", mKopRegel));
                if (Geo)
                {
                    mLogRegel.SetValue(Pasvorm.Soort.ToString(), Plek("SponningASoort", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xgewenst.Afronden(2), Plek("SponningAX", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmin.Afronden(2), Plek("SponningAXmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmax.Afronden(2), Plek("SponningAXmax", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ygewenst.Afronden(2), Plek("SponningAY", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymin.Afronden(2), Plek("SponningAYmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymax.Afronden(2), Plek("SponningAYmax", mKopRegel));
                }
            }
            catch
            {
                mLogRegel.SetValue("!", Plek("SponningA", mKopRegel));
            }
            if (Pasvorm.IsOmkeerbaar)
            {
                mLogRegel.SetValue("V", Plek("SponningAIsOmkeerbaar", mKopRegel));
            }
            if (Pasvorm.HeeftGlaszetting)
            {
                if (Geo)
                {
                    try
                    {
                        DhGePunt Punt = Pasvorm.GlaszettingPunt;
                        // When x is zero, the point is read from its y and z instead. (0, 5, 7)
                        // logs x from 5 and y from 7, and (3, 5, 7) logs 3 and 5.
                        string x = Punt.x == 0 ? (Punt.y).Afronden(2) : (Punt.x).Afronden(2);
                        string y = Punt.x == 0 ? (Punt.z).Afronden(2) : (Punt.y).Afronden(2);
                        string tGlaszetting = "x=" + x + ":y=" + y;
                        mLogRegel.SetValue(tGlaszetting, Plek("SponningAGzpPz", mKopRegel));
                    }
                    catch
                    {
                        mLogRegel.SetValue("!", Plek("SponningAGzpPz", mKopRegel));
                    }
                }
                else
                {
                    // Without geometry, the glazing code is logged and the side is checked against
                    // the series' glazing systems.
                    mLogRegel.SetValue(Pasvorm.Glaszetting, Plek("SponningAGlaszetting", mKopRegel));
                    ControleerGlasPlaatsen(Pasvorm, "SponningAPastGlasIn");
                }
            }

            if (Geo)
            {
                // Sponning markings are always read in geometry mode, with no emptiness checks on
                // the marking lists.
                geoLeesPasvormSponningA();
                geoLeesInvoegpunten("SponningA");
            }
        }

        static void leesSponningB(DhKozijnPasvorm Pasvorm)
        {
            leesSponningB(Pasvorm, true);
        }

        static void leesSponningB(DhKozijnPasvorm Pasvorm, Boolean Geo)
        {
            #region OMKEERBAAR
            mPasvormen.Add(Pasvorm);
            #endregion OMKEERBAAR

            try
            {
                mLogRegel.SetValue(Pasvorm.Naam, Plek("SponningB", mKopRegel));
                mLogRegel.SetValue(Pasvorm.Type.ToStringNL(), Plek("SponningBType", mKopRegel));
                if (Geo)
                {
                    mLogRegel.SetValue(Pasvorm.Soort.ToString(), Plek("SponningBSoort", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xgewenst.Afronden(2), Plek("SponningBX", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ygewenst.Afronden(2), Plek("SponningBY", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmin.Afronden(2), Plek("SponningBXmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymin.Afronden(2), Plek("SponningBYmin", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Xmax.Afronden(2), Plek("SponningBXmax", mKopRegel));
                    mLogRegel.SetValue(Pasvorm.Ymax.Afronden(2), Plek("SponningBYmax", mKopRegel));
                }
            }
            catch
            {
                // The name cell gets "!" only when it is still empty, so a failure after the name
                // was written keeps the name visible.
                if (mLogRegel[Plek("SponningB", mKopRegel)] == null)
                {
                    mLogRegel.SetValue("!", Plek("SponningB", mKopRegel));
                }
            }
            if (Pasvorm.IsOmkeerbaar)
            {
                mLogRegel.SetValue("V", Plek("SponningBIsOmkeerbaar", mKopRegel));
            }
            if (Pasvorm.HeeftGlaszetting)
            {
                if (Geo)
                {
                    // There is no try around the glazing point here. A failure in reading it
                    // propagates to the caller, unlike SponningA.
                    DhGePunt Punt = Pasvorm.GlaszettingPunt;
                    string x = Punt.x == 0 ? (Punt.y).Afronden(2) : (Punt.x).Afronden(2);
                    string y = Punt.x == 0 ? (Punt.z).Afronden(2) : (Punt.y).Afronden(2);
                    string tGlaszetting = "x=" + x + ":y=" + y;
                    mLogRegel.SetValue(tGlaszetting, Plek("SponningBGzpPz", mKopRegel));
                }
                else
                {
                    mLogRegel.SetValue(Pasvorm.Glaszetting, Plek("SponningBGlaszetting", mKopRegel));
                    ControleerGlasPlaatsen(Pasvorm, "SponningBPastGlasIn");
                }
            }

            if (Geo)
            {
                geoLeesPasvormSponningB();
                geoLeesInvoegpunten("SponningB");
            }
        }

        /// <summary>
        /// Joins the cells with tabs. Null cells become empty text between tabs because string
        /// concatenation treats null as empty. While the result is still empty, the next cell
        /// replaces it instead of being joined, so ["", "x"] gives "x".
        /// </summary>
        static string MaakRegel(string[] S1, string[] S2)
        {
            string ret = string.Empty;
            foreach (string s in S1)
            {
                if (ret == string.Empty)
                {
                    ret = s;
                }
                else
                {
                    ret = ret + "\t" + s;
                }
            }
            if (S2 != null)
            {
                // Cells of a second row are appended from index 3 on, skipping its first three
                // columns.
                for (int i = 3; i < S2.Length; i++)
                {
                    ret = ret + "\t" + S2[i];
                }
            }
            return ret;
        }

        static string[] MaakUitvoerRegels()
        {
            // Array length is one header line plus two per profile. mLogRegelsGeo must hold at
            // least as many rows as mLogRegels, or indexing j throws. Only the data header is
            // written, not the geometry header.
            string[] ret = new string[mLogRegels.Count * 2 + 1];
            string kopRegel = MaakRegel(mKopRegel, null);
            ret[0] = kopRegel;
            int i = 1;
            for (int j = 0; j < mLogRegels.Count; j++)
            {
                ret[i] = MaakRegel(mLogRegels[j], null);
                i += 1;
                ret[i] = MaakRegel(mLogRegelsGeo[j], null);
                i += 1;
            }

            return ret;
        }

        static string[] MaakUitvoerRegelsII()
        {
            // One header line plus one line per row. This includes the filling rows appended by
            // CheckVullingRekkendeRechthoek.
            string[] ret = new string[mLogRegels.Count + 1];
            string kopRegel = MaakRegel(mKopRegel, null);
            ret[0] = kopRegel;
            int i = 1;
            for (int j = 0; j < mLogRegels.Count; j++)
            {
                ret[i] = MaakRegel(mLogRegels[j], null);
                i += 1;
            }

            return ret;
        }

        /// <summary>
        /// Controleert of de contra van een glaslat past bij een pasvorm met glaszetting van de serie
        /// (vaste beglazing, vleugelbeglazing of sponningen).
        /// Er wordt een tolerantie aangehouden, omdat bv. 41 en 42mm ook wel bij elkaar passen
        /// </summary>
        static string pastGlaslatInSponning(DhKozijnBasisObject basis)
        {
            if (basis is DhKozijnProfielGlaslat)
            {
                if ((basis as DhKozijnProfielGlaslat).HeeftPasvormContraB)
                {
                    // Tolerance of 2 on the glazed shape's desired width. The second test accepts
                    // Xgewenst up to Xmax + 2: with Xmin 38 and Xmax 41, a value of 42 passes (40
                    // ≤ 41) and 44 fails (42 > 41).
                    double Marge = 2;//Afwijking in breedte die nog acceptabel is
                    DhKozijnPasvorm passtGL = (basis as DhKozijnProfielGlaslat).PasvormContraB;

                    //Vast glas
                    foreach (DhKozijnPasvorm kpv in DhKozijnSessieFactory.Huidig().ActieveSerie.PasvormBeglazingVast)
                    {
                        if (kpv.HeeftGlaszetting)
                        {
                            if (kpv.Xgewenst <= passtGL.Xmax && kpv.Xgewenst >= passtGL.Xmin)//EERSTE WAARDES CONTROLE
                            {
                                return "V";
                            }
                            else if (kpv.Xgewenst - Marge <= passtGL.Xmax && kpv.Xgewenst >= passtGL.Xmin)//controle met tolerantie
                            {
                                return "V";
                            }
                        }
                    }

                    //Glas vleugel
                    foreach (DhKozijnPasvorm kpv in DhKozijnSessieFactory.Huidig().ActieveSerie.PasvormBeglazingVleugel)
                    {
                        if (kpv.HeeftGlaszetting)
                        {
                            if (kpv.Xgewenst <= passtGL.Xmax && kpv.Xgewenst >= passtGL.Xmin)//EERSTE WAARDES CONTROLE
                            {
                                return "V";
                            }
                            else if (kpv.Xgewenst - Marge <= passtGL.Xmax && kpv.Xgewenst >= passtGL.Xmin)//controle met tolerantie
                            {
                                return "V";
                            }
                        }
                    }

                    //niet basis pasvormen, maar wellicht wel in sponningen.. daarom ook gecontroleerd
                    foreach (DhKozijnPasvorm kpv in DhKozijnSessieFactory.Huidig().ActieveSerie.PasvormSponningen)
                    {
                        if (kpv.HeeftGlaszetting)
                        {
                            if (kpv.Xgewenst <= passtGL.Xmax && kpv.Xgewenst >= passtGL.Xmin)//EERSTE WAARDES CONTROLE
                            {
                                return "V";
                            }
                            else if (kpv.Xgewenst - Marge <= passtGL.Xmax && kpv.Xgewenst >= passtGL.Xmin)//controle met tolerantie
                            {
                                return "V";
                            }
                        }
                    }
                }
            }

            // Also the result for a non-glass-bead or a glass bead without a B-side contra.
            return "!";
        }

        /// <summary>
        /// Finds the column index by case-insensitive ordinal comparison and returns the first
        /// match. A name missing from the header yields 0, so the value is then written into column
        /// 0.
        /// </summary>
        static int Plek(string Zoek, string[] Gegevens)
        {
            for (int i = 0; i < Gegevens.Length; i++)
            {
                string keyValuePair = Gegevens[i];

                if (Zoek.Equals(keyValuePair, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return 0;
        }

        #region hulp
        /// <summary>
        /// Controleert of het punt (px, py) binnen het vak tussen (x1, y1) en (x2, y2) ligt.
        /// </summary>
        bool PuntPastInVak(string x1, string y1, string x2, string y2, string px, string py)
        {
            double pointx = Convert.ToDouble(px);
            double pointy = Convert.ToDouble(py);
            double vertx1 = Convert.ToDouble(x1);
            double verty1 = Convert.ToDouble(y1);
            double vertx2 = Convert.ToDouble(x2);
            double verty2 = Convert.ToDouble(y2);

            bool ret = false;

            if (pointx >= vertx1 && pointx <= vertx2)
            {
                ret = true;
            }
            if (ret)
            {
                if (pointy >= verty1 && pointy <= verty2)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }

            return ret;
        }
        #endregion hulp

        #endregion Hulpmethoden

        #region instance properties

        const string cKS = "\t";

        /// <summary>
        /// The active header, replaced by Kopregel or KopregelII. Every row is sized from it and
        /// every Plek lookup searches it, so it must match the row being filled.
        /// </summary>
        static string[] mKopRegel;

        static string[] mKopRegelGeo;

        /// <summary>
        /// The row being filled for the current profile or filling. The lees* and Controleer*
        /// helpers write into it without taking it as a parameter.
        /// </summary>
        static string[] mLogRegel;

        static string[] mLogRegelGeo;

        /// <summary>
        /// Application directions in radians: 0, π/2, π and 3π/2. The helpers pick sides by index
        /// and compare loop values with these same elements.
        /// </summary>
        static double[] cToepassingsrichtingen = { 0d, Math.PI / 2d, Math.PI, 3d * Math.PI / 2d, };

        /// <summary>
        /// Rows collected for the current output file. They are replaced at the start of each
        /// CheckSerie run and each series in CheckSeries.
        /// </summary>
        static List<string[]> mLogRegels = new List<string[]>();

        static List<string[]> mLogRegelsGeo = new List<string[]>();

        static List<double[]> mSponningMaten = new List<double[]>();

        /// <summary>
        /// Fit shapes of the current profile in the order they were read. CheckSeries resets it per
        /// profile, and ControleerPasvormenOmkeerbaar reads it.
        /// </summary>
        static List<DhKozijnPasvorm> mPasvormen = new List<DhKozijnPasvorm>();

        #endregion instance properties

        #region instance properties

        /// <summary>
        /// Marking points and boxes of the current profile's section, filled by geoLeesMarkeringen.
        /// They stay null until that method first runs, and the geometry readers need them set.
        /// </summary>
        static List<DhGeModelPlaatsing> mMarkeerPunten = null;

        static List<DhGeModelPlaatsing> mMarkeerVakken = null;

        #endregion instance properties
    }
}
