/*
 * Sets the base path, starts the library, then queries the Revit and IFC application objects for
 * each keyword after the first argument, and finally prints the full list of each database reader.
 * Every query runs inside Toon, so a failing reader prints FOUT with its message and the rest
 * still run. Lijst walks a reader's GetFirst/GetNext cursor until null and sorts the lines, so the
 * printed order does not depend on read order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhAppDhInfoLos;
using IDhAppDhInfoLos;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// AppInfo BASISMAP TREFWOORD...: reads the files in BASISMAP\Data\Database (Revit
    /// parameters XML, IFCPSet folder, material text tables, priority groups) and prints what the
    /// registered applications and the readers give back for each keyword.
    /// </summary>
    public static class AppInfo
    {
        public static void Run(string[] args)
        {
            // The base path is set before Opstarten and before any reader or application object is
            // created.
            DhConfiguratie.ZetDigiHuisPad(args[0]);
            DhAppDhInfoLos.DhDll.Opstarten();
            // Both casts expect the registry to return these concrete types for the two enum
            // values; any other type throws InvalidCastException here, outside every Toon guard,
            // and ends the run.
            var Revit = (DhApplicatieRevit)DhApplicatieRegistratie.GeefApplicatie(DhApplicatieEnum.DhRevit);
            var Ifc = (DhApplicatieIFC)DhApplicatieRegistratie.GeefApplicatie(DhApplicatieEnum.DhIFC);
            foreach (string Trefwoord in args.Skip(1))
            {
                // The first parameter's info is shown only when at least one parameter came back;
                // for an empty result nothing follows the bar.
                Toon("Revit " + Trefwoord, () => { var V = Revit.GeefParameters(Trefwoord); return Namen(V) + " | " + (V.Count > 0 ? V[0].GeefInfo() : ""); });
                Toon("IFC " + Trefwoord, () =>
                {
                    var V = Ifc.GeefParameters(Trefwoord);
                    var Sets = Ifc.GeefPropertySets(V, Trefwoord);
                    // Only the first property set is used to filter the parameters; with no sets
                    // the line ends after an empty set list.
                    return Namen(V) + " | sets: " + string.Join(", ", Sets) + (Sets.Count > 0 ? " | " + Sets[0] + ": " + Namen(Ifc.FilterOpPropertySets(V, Sets[0])) : "");
                });
            }
            // Each reader is constructed outside Toon, so a constructor exception is not caught;
            // only the cursor walk and the formatting are guarded.
            var B = new DhBouwdelenDbInfo(); Toon("Bouwdelen", () => Lijst(B.GetFirst, B.GetNext, i => i.BouwdeelId + " " + i.Omschrijving + " " + i.CadCode));
            var O = new DhOnderdelenDbInfo(); Toon("Onderdelen", () => Lijst(O.GetFirst, O.GetNext, i => i.OnderdeelId + " " + i.Omschrijving + " " + i.CadCode));
            var G = new DhGrondstoffenDbInfo(); Toon("Grondstoffen", () => Lijst(G.GetFirst, G.GetNext, i => i.GrondstofId + " " + i.Omschrijving + " alfa " + i.ALFACode + " steen " + i.Steenachtig));
            // The ?. gives null for an unknown code, so the line then ends with "21.1: " and
            // nothing after it.
            var L = new DhLagenDbInfo(); Toon("Lagen", () => Lijst(L.GetFirst, L.GetNext, i => i.Code + " " + i.Omschrijving + " " + i.RevitInfo) + " | 21.1: " + L.GeefLagenInfo("21.1")?.Omschrijving);
            var S = new DhSferenDbInfo(); Toon("Sferen", () => Lijst(S.GetFirst, S.GetNext, i => i.SfeerId + " " + i.Omschrijving) + " | S2: " + S.GeefSferenInfo("S2")?.Omschrijving);
            // A null AlfaCodesInGroepen prints "geen"; groups are separated by semicolons and
            // codes within a group by commas.
            Toon("Voorrangsregels", () => string.Join("; ", new DhVoorrangsRegelsDBInfo().AlfaCodesInGroepen?.Select(g => string.Join(",", g)) ?? new[] { "geen" }));
        }

        static string Namen(DhBasisVariabelen V)
        {
            return string.Join(", ", Enumerable.Range(0, V.Count).Select(i => V[i].Naam + " (" + V[i].WaardeType + ")"));
        }

        /// <summary>
        /// The class constraint lets null mark the end of the cursor: Eerste starts the walk and
        /// Volgende is called until it returns null, so an empty reader gives an empty string.
        /// </summary>
        static string Lijst<T>(Func<T> Eerste, Func<T> Volgende, Func<T, string> Tekst) where T : class
        {
            var Regels = new List<string>();
            for (T i = Eerste(); i != null; i = Volgende()) Regels.Add(Tekst(i));
            return string.Join("; ", Regels.OrderBy(r => r));
        }

        static void Toon(string Naam, Func<string> Job)
        {
            // When present, the inner exception's message is appended in parentheses after the
            // outer one.
            try { Console.WriteLine(Naam + ": " + Job()); }
            catch (Exception e) { Console.WriteLine(Naam + ": FOUT " + e.Message + (e.InnerException != null ? " (" + e.InnerException.Message + ")" : "")); }
        }
    }
}
