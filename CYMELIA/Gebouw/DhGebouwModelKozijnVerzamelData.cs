/*
 * Collects per-category totals for the fillings of a window frame (window, fixed, panel, door,
 * grille) and writes them back onto a building-model instance. Add sorts a filling into a category
 * by substrings of its name and returns the single shared entry for that category in the target
 * list, creating it on first use. LeesGegevensBasis and LeesGlasGegevens then add the filling's
 * area, perimeter, length, daylight and glass area and U/ZTA pairs onto that entry.
 * WijzigInstantieEigenschapWaardes writes the totals to a target instance, taking the U/ZTA pair
 * with the lowest U value.
 */
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.Gebouw
{
    /// <summary>
    /// One instance holds the running totals of a single category, identified by Naam; the list
    /// passed to Add keeps at most one entry per category name.
    /// </summary>
    internal class DhGebouwModelKozijnVerzamelData
    {
        public const string RaamCode = "raam";
        public const string VastCode = "vast";
        public const string DeurCode = "deur";
        public const string PaneelCode = "paneel";
        public const string RoosterCode = "rooster";

        /// <summary>
        /// Both constructors start from zero totals, an empty U/ZTA list and empty strings, so the
        /// accumulating methods can add to them without null checks.
        /// </summary>
        public DhGebouwModelKozijnVerzamelData()
        {
            InitaliseerStandaardWaarden();
        }
        /// <summary>
        /// Only the title is stored; it becomes Naam, which Add later uses to find this entry
        /// again.
        /// </summary>
        public DhGebouwModelKozijnVerzamelData(DhInstantie vullingOpbouw, string titel)
        {
            InitaliseerStandaardWaarden();
            Naam = titel;
        }
        private void InitaliseerStandaardWaarden()
        {
            DagLichtOppervlakte = 0;
            GlasOppervlakte = 0;
            Oppervlakte = 0;
            Omtrek = 0;
            Lengte = 0;
            UenZtaWaarde = new List<Tuple<double, double>>();
            Naam = string.Empty;
            GlasCode = string.Empty;
        }

        public string Naam { get; set; }
        public double DagLichtOppervlakte { get; set; }
        public double GlasOppervlakte { get; set; }
        public double Oppervlakte { get; set; }
        public double Omtrek { get; set; }
        public string GlasCode { get; set; }
        public double Lengte { get; set; }
        public List<Tuple<double, double>> UenZtaWaarde { get; set; }

        /// <summary>
        /// Writes each total only when it is nonzero and the target has that property.
        /// GlasOppervlakte and GlasCode are never written here. Any exception from a lookup or a
        /// write ends the method silently, so properties after the failing one are left unchanged.
        /// </summary>
        public void WijzigInstantieEigenschapWaardes(DhInstantie doelInstantie, DhGebouwModel.DhGebouwModel gebouwController)
        {
            try
            {
                if (DagLichtOppervlakte != 0 && (doelInstantie.Items["daglichtoppervlakte"] != null))
                {
                    gebouwController.WijzigInstantieEigenschapWaarde(doelInstantie.ObjectId, "daglichtoppervlakte", DagLichtOppervlakte);
                }
                if (Omtrek != 0 && (doelInstantie.Items["omtrek"] != null))
                {
                    gebouwController.WijzigInstantieEigenschapWaarde(doelInstantie.ObjectId, "omtrek", Omtrek);
                }
                if (Oppervlakte != 0 && (doelInstantie.Items["oppervlakte"] != null))
                {
                    gebouwController.WijzigInstantieEigenschapWaarde(doelInstantie.ObjectId, "oppervlakte", Oppervlakte);
                }
                if (Lengte != 0 && (doelInstantie.Items["lengte"] != null))
                {
                    gebouwController.WijzigInstantieEigenschapWaarde(doelInstantie.ObjectId, "lengte", Lengte);
                }
                // The U and ZTA properties are written together, and only when the target has both
                // of them.
                if (UenZtaWaarde.Count != 0 && (doelInstantie.Items["U-waarde"] != null) && (doelInstantie.Items["ZTA waarde"] != null))
                {
                    // Tuples compare by Item1 and then by Item2, so after sorting the first pair
                    // has the lowest U value, with ties broken by the lower ZTA. For example,
                    // (1.8, 0.6) and (1.1, 0.5) sort to (1.1, 0.5) first. The sort reorders the
                    // stored list in place.
                    UenZtaWaarde.Sort();
                    gebouwController.WijzigInstantieEigenschapWaarde(doelInstantie.ObjectId, "U-waarde", UenZtaWaarde.First().Item1);
                    gebouwController.WijzigInstantieEigenschapWaarde(doelInstantie.ObjectId, "ZTA waarde", UenZtaWaarde.First().Item2);
                }
            }
            catch
            {
                //Do nothing instantie eigenschapwaarde opslaan gaat fout...
            }
        }
        /// <summary>
        /// Sums the daylight area of every entry, and returns 0 for a null or empty list.
        /// </summary>
        public static double VerzameldeDaglichtOppervlakte(List<DhGebouwModelKozijnVerzamelData> lijst)
        {
            double som = 0;
            if (lijst == null)
            {
                return som;
            }
            foreach (var item in lijst)
            {
                som += item.DagLichtOppervlakte;
            }
            return som;
        }
        /// <summary>
        /// Starts at 1.0 and lowers it to the ZTA of each entry's lowest-U pair when that ZTA is
        /// positive and smaller. For example, first pairs (1.1, 0.5) and (1.4, 0.3) give 0.3. A
        /// null list, an empty list, or ZTA values that are all zero or at least 1.0 give 1.0.
        /// </summary>
        public static double LaagsteZTAwaarde(List<DhGebouwModelKozijnVerzamelData> lijst)
        {
            var min = 1.0;
            if (lijst == null)
            {
                return min;
            }
            foreach (var item in lijst)
            {
                if (item.UenZtaWaarde.Count != 0)
                {
                    // Sorting here reorders each entry's own list, just as
                    // WijzigInstantieEigenschapWaardes does.
                    item.UenZtaWaarde.Sort();
                    if (item.UenZtaWaarde.First().Item2 > 0 && min > item.UenZtaWaarde.First().Item2)
                    {
                        min = item.UenZtaWaarde.First().Item2;
                    }
                }
            }
            return min;
        }
        /// <summary>
        /// True only when the property exists and has a value. The value's type is not checked, yet
        /// callers unbox it as a double.
        /// </summary>
        public static bool EigenschapsWaardeValide(DhItem teControlerenEigenschap)
        {
            if (teControlerenEigenschap == null)
            {
                return false;
            }
            if (teControlerenEigenschap.Waarde == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same check as EigenschapsWaardeValide, but on DefaultWaarde; LeesGlasGegevens uses it as
        /// the fallback when Waarde is null.
        /// </summary>
        public static bool EigenschapsDefaultWaardeValide(DhItem teControlerenEigenschap)
        {
            if (teControlerenEigenschap == null)
            {
                return false;
            }
            if (teControlerenEigenschap.DefaultWaarde == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Classifies the filling by its lowercased name, testing "raam", then "vast", then "deur",
        /// then "rooster"; the first match wins, so a name containing both "raam" and "deur" counts
        /// as a window. Returns the existing entry with that category name, or adds a new one to
        /// doel. Returns null when no category matches.
        /// </summary>
        public static DhGebouwModelKozijnVerzamelData Add(DhInstantie leesVulling, DhGebouwController gebouwController, List<DhGebouwModelKozijnVerzamelData> doel)
        {
            DhGebouwModelKozijnVerzamelData result = null;
            // Looks up the filling's composition under "vullingen". It decides panel versus glass
            // for fixed fillings and supplies the glass code for windows.
            var vullingOpbouw = gebouwController.GeefOpbouwInstantie(leesVulling.ObjectId, @"vullingen");
            if (leesVulling.Naam.ToLower().Contains(RaamCode))
            {
                result = doel.Where(x => x.Naam == RaamCode).ToList().FirstOrDefault();
                if (result == null)
                {
                    result = new DhGebouwModelKozijnVerzamelData(vullingOpbouw, RaamCode);
                    // The glass code comes from the composition nested one level further down. It
                    // is set only when the window entry is first created, so later windows do not
                    // change it.
                    var InvullingGlas = vullingOpbouw != null ? gebouwController.GeefOpbouwInstantie(vullingOpbouw.ObjectId, @"vullingen") : null;
                    if (InvullingGlas != null)
                    {
                        result.GlasCode = InvullingGlas.Naam;
                    }
                    doel.Add(result);
                }
            }

            else if (leesVulling.Naam.ToLower().Contains(VastCode))
            {
                // A fixed filling with a composition is a panel if the composition name contains
                // "paneel", otherwise glass if it contains "glas". When it contains neither, the
                // result stays null and nothing is added.
                if (vullingOpbouw != null)
                {
                    if (vullingOpbouw.Naam.ToLower().Contains(PaneelCode))
                    {
                        result = doel.Where(x => x.Naam == PaneelCode).ToList().FirstOrDefault();
                        if (result == null)
                        {
                            result = new DhGebouwModelKozijnVerzamelData(vullingOpbouw, PaneelCode);
                            doel.Add(result);
                        }
                    }
                    else if (vullingOpbouw.Naam.ToLower().Contains("glas"))
                    {
                        result = doel.Where(x => x.Naam == VastCode).ToList().FirstOrDefault();
                        if (result == null)
                        {
                            result = new DhGebouwModelKozijnVerzamelData(vullingOpbouw, VastCode);
                            doel.Add(result);
                        }
                    }
                }
                else
                {
                    // A fixed filling without any composition counts as fixed glazing.
                    result = doel.Where(x => x.Naam == VastCode).ToList().FirstOrDefault();
                    if (result == null)
                    {
                        result = new DhGebouwModelKozijnVerzamelData(leesVulling, VastCode);
                        doel.Add(result);
                    }
                }
            }
            else if (leesVulling.Naam.ToLower().Contains(DeurCode))
            {
                result = doel.Where(x => x.Naam == DeurCode).ToList().FirstOrDefault();
                if (result == null)
                {
                    result = new DhGebouwModelKozijnVerzamelData(leesVulling, DeurCode);
                    doel.Add(result);
                }
            }
            else if (leesVulling.Naam.ToLower().Contains(RoosterCode))
            {
                result = doel.Where(x => x.Naam == RoosterCode).ToList().FirstOrDefault();
                if (result == null)
                {
                    result = new DhGebouwModelKozijnVerzamelData(leesVulling, RoosterCode);
                    doel.Add(result);
                }
            }

            return result;
        }

        /// <summary>
        /// wijzigt de kozijngegevens van het wegschrijfitem op basis van lees vulling en indien variabele opbouw hebt gevonden.
        /// </summary>
        /// <param name="wegSchrijfItem"></param>
        /// <param name="leesVulling"></param>
        public static void LeesGegevensBasis(DhGebouwModelKozijnVerzamelData wegSchrijfItem, DhInstantie leesVulling)
        {
            if (wegSchrijfItem == null || leesVulling == null)
            {
                return;
            }
            double nieuweWaarde = 0;
            DhItem item = leesVulling.Items["oppervlakte"];
            if (EigenschapsWaardeValide(item))
            {
                nieuweWaarde = (double)item.Waarde;
                wegSchrijfItem.Oppervlakte += nieuweWaarde;
            }
            item = leesVulling.Items["omtrek"];
            if (EigenschapsWaardeValide(item))
            {
                nieuweWaarde = (double)item.Waarde;
                wegSchrijfItem.Omtrek += nieuweWaarde;
            }
            item = leesVulling.Items["lengte"];
            if (EigenschapsWaardeValide(item))
            {
                nieuweWaarde = (double)item.Waarde;
                wegSchrijfItem.Lengte += nieuweWaarde;
            }
        }
        /// <summary>
        /// Wijzigt de kozijngegevens van het kozijn op basis van leesvulling isvan het type glas.
        /// </summary>
        /// <param name="wegSchrijfItem"></param>
        /// <param name="leesVulling"></param>
        public static void LeesGlasGegevens(DhGebouwModelKozijnVerzamelData wegSchrijfItem, DhInstantie leesVulling, DhInstantie genesteVulling)
        {
            if (wegSchrijfItem == null || leesVulling == null)
            {
                return;
            }
            double nieuweWaarde = 0;
            DhItem item = leesVulling.Items["daglichtoppervlakte"];
            if (EigenschapsWaardeValide(item))
            {
                nieuweWaarde = (double)item.Waarde;
                wegSchrijfItem.DagLichtOppervlakte += nieuweWaarde;
            }
            item = leesVulling.Items["glasoppervlakte"];
            if (EigenschapsWaardeValide(item))
            {
                nieuweWaarde = (double)item.Waarde;
                wegSchrijfItem.GlasOppervlakte += nieuweWaarde;
            }
            DhItem itemU = null;
            // A missing or empty U or ZTA value becomes 0, falling back to DefaultWaarde first.
            // Without a nested filling no pair is added.
            double UWaaarde = 0;
            // For example, a U-waarde whose Waarde is null but whose DefaultWaarde is 1.6 yields
            // 1.6.
            if (itemU == null && genesteVulling != null)
            {
                itemU = genesteVulling.Items["U-waarde"];
            }
            if (EigenschapsWaardeValide(itemU))
            {
                UWaaarde = (double)itemU.Waarde;
            }
            else if (EigenschapsDefaultWaardeValide(itemU))
            {
                UWaaarde = (double)itemU.DefaultWaarde;
            }

            DhItem itemZTA = null;
            double ZTAWaaarde = 0;
            // ZTA follows the same lookup and fallback order as the U value above.
            if (itemZTA == null && genesteVulling != null)
            {
                itemZTA = genesteVulling.Items["ZTA waarde"];
            }

            if (EigenschapsWaardeValide(itemZTA))
            {
                ZTAWaaarde = (double)itemZTA.Waarde;
            }
            else if (EigenschapsDefaultWaardeValide(itemZTA))
            {
                ZTAWaaarde = (double)itemZTA.DefaultWaarde;
            }
            if (genesteVulling != null)
            {
                wegSchrijfItem.UenZtaWaarde.Add(Tuple.Create(UWaaarde, ZTAWaaarde));
            }
        }
    }
}
