/*
 * Reads a semicolon-separated building description line by line and builds an IFC2X3 model through
 * DhIfcCommonInstances, linking each new object to its parent with an aggregation or containment
 * relation. It then saves the model, opens the saved file again and prints each project, site,
 * building, storey and element instance, with the storey, property values and material that
 * Relaties finds for it. The lines depend on their order: a site uses the project id, a building
 * the site's placement, a storey the building and an element a storey named earlier. A failing
 * line is printed and the loop goes on with the next one. The kleur and instantie lines only print
 * a result, while wuid lines are collected and shortened at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DhGeometrie;
using PelveNor;
using WUIDService;

namespace Examples
{
    /// <summary>
    /// Ifc INVOER.txt UIT.ifc: exports the building of INVOER.txt to IFC through the IFC builders of PelveNor
    /// (the engine is the stand-in of stubs/IFCEngine), opens UIT.ifc again and lists what it holds. Lines,
    /// fields separated by ';':
    ///   project;NAAM;BESCHRIJVING    site;NAAM;BREEDTE-GRADEN;MINUTEN;SECONDEN;LENGTE-GRADEN;MINUTEN;SECONDEN;HOOGTE
    ///   gebouw;NAAM;ADRES;POSTCODE;PLAATS;LAND    bouwlaag;NAAM;PEIL
    ///   element;IFC-KLASSE;BOUWLAAG;SOLRADEX-LAAG;OMSCHRIJVING;X;Y;Z[;MATERIAAL[;NAAM=WAARDE...]]
    ///     (NL-SfB layer from the SOLRADEX layer, the class and the description, kept in the property set)
    ///   kleur;R;G;B (to CIE-Lab and back)    instantie;WUID;NAAM (the name kept for the WUID)
    ///   wuid;WUID (shortened through the WUID service; see the ShortWUID example)
    /// </summary>
    public static class Ifc
    {
        public static void Run(string[] args)
        {
            // Creates an empty model for the IFC2X3 schema; this handle is shared by the cache and
            // every builder call, and it is closed once the model has been saved.
            long model = DhIfcDll.sdaiCreateModelBN(0, "", "IFC2X3");
            var cache = new DhIfcCacheManager(model, "Dh");
            var nlsfb = new NLSfBAssigner();
            // Stays 0 until a project line has been read, so a site line that comes earlier passes
            // 0 as the relating project.
            long project = 0;
            DhIfcProductIds site = null, gebouw = null;
            // Storeys are kept by name so that element lines can find their id and placement; a
            // repeated name replaces the entry, but the earlier storey stays in the model.
            var bouwlagen = new Dictionary<string, DhIfcProductIds>();
            var wuids = new List<string>();
            // Blank lines are skipped, and Split keeps empty fields, so each field keeps its
            // position; the same file is read again later to collect the element classes.
            foreach (string[] v in File.ReadAllLines(args[0]).Where(r => r.Trim() != "").Select(r => r.Split(';')))
            {
                // A missing field, a number that doesn't parse, an unknown storey or a null site
                // or building throws, and the catch below prints the line and the error type, then
                // moves on.
                try
                {
                    // A line whose first field matches no case is ignored without any message.
                    switch (v[0])
                    {
                        case "project":
                            project = DhIfcCommonInstances.Project(v[1], v[2], cache);
                            break;
                        case "site":
                            // Fields 2 to 7 are six whole numbers, degrees, minutes and seconds of
                            // the latitude and then of the longitude; "site;S;52;5;0;4;18;0;0"
                            // gives g = {52,5,0,4,18,0}, and field 8 is the elevation.
                            var g = v.Skip(2).Take(6).Select(long.Parse).ToArray();
                            site = DhIfcCommonInstances.Site(v[1], new DhIfcCompoundPlaneAngleMeasure(g[0], g[1], g[2]), new DhIfcCompoundPlaneAngleMeasure(g[3], g[4], g[5]), double.Parse(v[8], CultureInfo.InvariantCulture), cache);
                            DhIfcCommonInstances.RelAggregates("Project", "", project, site.Id, cache);
                            break;
                        case "gebouw":
                            // The building gets a single address line and is placed relative to
                            // the site's placement; a building line read before any site line
                            // throws on the null site.
                            gebouw = DhIfcCommonInstances.Building(v[1], new[] { v[2] }, v[3], v[4], v[5], site.PlacementId, cache);
                            DhIfcCommonInstances.RelAggregates("Site", "", site.Id, gebouw.Id, cache);
                            break;
                        case "bouwlaag":
                            // The invariant culture makes "3000.5" parse with a decimal point
                            // whatever the machine's locale.
                            double peil = double.Parse(v[2], CultureInfo.InvariantCulture);
                            // The storey is moved only along Z, relative to the building's
                            // placement, so a storey at level 3000 lies 3000 above the building's
                            // origin.
                            long plaats = DhIfcCommonInstances.LocalPlacement(new DhGeTransformatie(new DhGePunt(0, 0, peil)), gebouw.PlacementId, cache);
                            bouwlagen[v[1]] = new DhIfcProductIds(DhIfcCommonInstances.BuildingStorey(v[1], plaats, peil, cache), plaats);
                            DhIfcCommonInstances.RelAggregates("Gebouw", "", gebouw.Id, bouwlagen[v[1]].Id, cache);
                            break;
                        case "element":
                            // Fields 5 to 7 are X, Y and Z, applied relative to the storey's
                            // placement.
                            var xyz = v.Skip(5).Take(3).Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();
                            var laag = bouwlagen[v[2]];
                            var element = DhIfcCommonInstances.Product(v[1], v[4], new DhGeTransformatie(new DhGePunt(xyz[0], xyz[1], xyz[2])), laag.PlacementId, cache);
                            DhIfcCommonInstances.RelContainedInSpatialStructure("Bouwlaag", element.Id, laag.Id, cache);
                            // The NL-SfB layer is derived from the SOLRADEX layer, the class and
                            // the description; a null result is stored as an empty value and
                            // printed as "(geen)".
                            string nlsfbLaag = nlsfb.GeefLaag(v[3], v[1], v[4]);
                            var eigenschappen = new List<DhIfcProperty> { new DhIfcProperty("NL-SfB", nlsfbLaag ?? "") };
                            // Fields from index 9 on are NAAM=WAARDE pairs. A numeric value
                            // becomes a real with unit "mm" ("Dikte=100" gives 100 mm), and any
                            // other value stays text. A field without "=" throws after the element
                            // and its storey relation have already been made.
                            foreach (string[] e in v.Skip(9).Select(t => t.Split('=')))
                                eigenschappen.Add(double.TryParse(e[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? new DhIfcProperty(e[0], d, "mm") : new DhIfcProperty(e[0], e[1]));
                            DhIfcCommonInstances.RelDefinesByProperties("Eigenschappen", element.Id, DhIfcCommonInstances.PropertySet("Pset_Dh", element.Id, eigenschappen, cache), cache);
                            // A material is attached only when field 8 exists; an empty field 8
                            // still creates a material with an empty name.
                            if (v.Length > 8)
                                DhIfcCommonInstances.RelAssociatesMaterial("Materiaal", element.Id, DhIfcCommonInstances.Material(v[8], cache), cache);
                            Console.WriteLine($"{v[1]} {v[4]} op {v[2]}: NL-SfB {nlsfbLaag ?? "(geen)"}");
                            break;
                        case "kleur":
                            // The colour is converted to CIE-Lab and then back to RGB, so the
                            // printed pair shows how closely the round trip returns the input.
                            var lab = LabConverter.RGBtoLab(int.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]));
                            Console.WriteLine($"kleur {v[1]},{v[2]},{v[3]}: Lab {lab.Item1:F1} {lab.Item2:F1} {lab.Item3:F1}, terug {LabConverter.LabtoRGB(lab.Item1, lab.Item2, lab.Item3)}");
                            break;
                        case "instantie":
                            Console.WriteLine($"instantie {v[1]}: naam {InstantieVanWuidCache.GeefNaam(v[1], new DhObject.DhInstantieDefinitie { Naam = v[2] })}");
                            break;
                        case "wuid":
                            wuids.Add(v[1]);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(string.Join(";", v) + ": " + e.GetType().Name + ": " + e.Message);
                }
            }
            // The model is saved before it is closed; the handle is not used after that.
            DhIfcDll.sdaiSaveModelBN(model, args[1]);
            DhIfcDll.sdaiCloseModel(model);

            // Reopens the written file, so the listing shows what was actually stored, not the
            // in-memory model.
            long terug = DhIfcDll.sdaiOpenModelBN(0, args[1], "IFC2X3");
            Console.WriteLine($"{args[1]} gelezen:");
            // The four spatial classes come first, followed by each element class from the input,
            // upper-cased to match them; Distinct lists a class used by several elements only
            // once.
            foreach (string klasse in new[] { "IFCPROJECT", "IFCSITE", "IFCBUILDING", "IFCBUILDINGSTOREY" }.Concat(File.ReadAllLines(args[0]).Where(r => r.StartsWith("element;")).Select(r => r.Split(';')[1].ToUpperInvariant())).Distinct())
            {
                long lijst = DhIfcDll.sdaiGetEntityExtentBN(terug, klasse);
                for (long i = 0; i < DhIfcDll.sdaiGetMemberCount(lijst); i++)
                {
                    long instantie = 0;
                    // Reads the i-th member of the extent as an instance handle into instantie.
                    DhIfcDll.engiGetAggrElement(lijst, i, DhIfcDll.sdaiINSTANCE, ref instantie);
                    Console.WriteLine($"  {klasse} {DhIfcDll.sdaiGetStringAttrBN(instantie, "Name")} (GlobalId {DhIfcDll.sdaiGetStringAttrBN(instantie, "GlobalId")})" + Relaties(terug, instantie));
                }
            }

            if (wuids.Count > 0)
            {
                WUIDServiceHost host = null;
                // A local service host is started, its certificate trusted and its endpoint set in
                // the variable only when no service URL is configured; such a host is disposed
                // after shortening.
                if (Environment.GetEnvironmentVariable("DH_WUID_SERVICE_URL") == null)
                {
                    host = new WUIDServiceHost();
                    host.VertrouwCertificaat();
                    Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", host.Eindpunt);
                }
                foreach (var kort in DhWuidShortener.ShortenWuids(wuids))
                    Console.WriteLine($"wuid {kort.Key.Substring(0, 12)}.. ({kort.Key.Length} tekens): {kort.Value}");
                host?.Dispose();
            }
        }

        /// <summary>The storey that contains the element and the values of its property sets.</summary>
        static string Relaties(long model, long instantie)
        {
            // Walks every instance of the three relation classes in the whole model and adds one
            // text part for each relation that lists this instance among its members. The work
            // therefore grows with the number of relations, and the result is empty when nothing
            // refers to the instance.
            string tekst = "";
            foreach (string relatie in new[] { "IFCRELCONTAINEDINSPATIALSTRUCTURE", "IFCRELDEFINESBYPROPERTIES", "IFCRELASSOCIATESMATERIAL" })
            {
                long lijst = DhIfcDll.sdaiGetEntityExtentBN(model, relatie);
                for (long i = 0; i < DhIfcDll.sdaiGetMemberCount(lijst); i++)
                {
                    long rel = 0, lid = 0;
                    DhIfcDll.engiGetAggrElement(lijst, i, DhIfcDll.sdaiINSTANCE, ref rel);
                    // Containment relations list their members in RelatedElements, while the
                    // property and material relations use RelatedObjects.
                    long leden = DhIfcDll.sdaiGetAggregationAttrBN(rel, relatie.EndsWith("STRUCTURE") ? "RelatedElements" : "RelatedObjects");
                    bool hoortErbij = false;
                    // The loop does not stop at the first match; the |= keeps the flag true once a
                    // member read without error equals the instance.
                    for (long j = 0; j < DhIfcDll.sdaiGetMemberCount(leden); j++)
                        hoortErbij |= DhIfcDll.engiGetAggrElement(leden, j, DhIfcDll.sdaiINSTANCE, ref lid) != 0 && lid == instantie;
                    if (!hoortErbij) continue;
                    if (relatie.EndsWith("STRUCTURE"))
                        tekst += ", in " + DhIfcDll.sdaiGetStringAttrBN(DhIfcDll.sdaiGetInstanceAttrBN(rel, "RelatingStructure"), "Name");
                    else if (relatie.EndsWith("MATERIAL"))
                        tekst += ", materiaal " + DhIfcDll.sdaiGetStringAttrBN(DhIfcDll.sdaiGetInstanceAttrBN(rel, "RelatingMaterial"), "Name");
                    else
                    {
                        // Follows the relation to its property set and takes its HasProperties
                        // list.
                        long waarden = DhIfcDll.sdaiGetAggregationAttrBN(DhIfcDll.sdaiGetInstanceAttrBN(rel, "RelatingPropertyDefinition"), "HasProperties");
                        for (long j = 0; j < DhIfcDll.sdaiGetMemberCount(waarden); j++)
                        {
                            long eigenschap = 0, getal = 0;
                            DhIfcDll.engiGetAggrElement(waarden, j, DhIfcDll.sdaiINSTANCE, ref eigenschap);
                            // Reads the value as text first; when that yields null, it reads it as
                            // a real, whose 64 bits arrive in getal and are turned back into a
                            // double, so 100 prints as "100". It falls back to "?" when neither
                            // read succeeds.
                            string waarde = DhIfcDll.sdaiGetStringAttrBN(eigenschap, "NominalValue")
                                ?? (DhIfcDll.sdaiGetAttrBN(eigenschap, "NominalValue", DhIfcDll.sdaiREAL, ref getal) != 0 ? BitConverter.Int64BitsToDouble(getal).ToString(CultureInfo.InvariantCulture) : "?");
                            tekst += $", {DhIfcDll.sdaiGetStringAttrBN(eigenschap, "Name")}={waarde}";
                        }
                    }
                }
            }
            // Each part begins with ", ", for example ", in Verdieping 1, NL-SfB=21, Dikte=100,
            // materiaal Beton", which is appended after the name and GlobalId.
            return tekst;
        }
    }
}
