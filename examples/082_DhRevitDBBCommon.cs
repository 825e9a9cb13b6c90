using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;
using DhBerichtenService;
using DhRevitDBBCommon;
using DhRevitDBBCommon.Annotation;
using DhRevitDBBCommon.Family;
using DhRevitDBBCommon.Materialen;
using DhRevitDBBCommon.Wanden;
using SolbeDex;
using ZenneZo;

namespace Examples
{
    /// <summary>
    /// RevitDBBCommon wanden PROJECT: 082's Revit-to-Dhg conversion of each wall of a project opened in the host (RevitHost.Open):
    /// its volume (DhRvRevitToDhg.VolumeGeometrie: footprint and extrusion, mm) and its location line and the line across its
    /// thickness from its layers (DhRvWanden.MaakLocatieLijn on ElementMetLagen.GeefOpbouw).
    /// RevitDBBCommon patroon PROJECT PATROON.pat NAAM...: per NAAM a BCB material (DhRvMatNaamgeving) made in the project, a new raw-material
    /// id stored in it and read back (DhRvMatData, extensible storage), and given the
    /// hatch pattern of the .pat text (DhRvMaterialen.ZetArceerPatroonOpMateriaal); the fill patterns of the project are listed.
    /// RevitDBBCommon codes CODE...: what BCBCodering makes of each code.
    /// RevitDBBCommon arcering PROJECT SCHAAL HOEK:AFSTAND[:abs]...: a Dh drawing style with these hatches (degrees, mm; relative
    /// spacings are divided by SCHAAL, absolute ones kept) made into a Revit drafting fill pattern (DhRvMaterialen.TekenStijlNaarArceerPatroonElem).
    /// RevitDBBCommon lijnen X,Y;X,Y[;X,Y]...: each Dhg segment of the line (three points with "boog:" in front: an arc through the
    /// middle one) as a Revit curve (DhRvLines.MaakCurve, each starting where the previous ended); a segment too short for Revit is skipped.
    /// RevitDBBCommon plaatsing CATEGORIE:ACTIE...: how a library placement message of that Revit category and placement action
    /// (eRevitPlaatsingsActie), with an empty key note, becomes a Revit element (DhRvTemplateFunctionData): conversion, family template, system family, hosting.
    /// </summary>
    public static class RevitDBBCommon
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;
        static string P(DhGePunt p) => string.Format(C, "{0:0.#},{1:0.#},{2:0.#}", p.x, p.y, p.z);

        public static void Run(string[] args)
        {
            switch (args[0])
            {
                case "wanden": Wanden(new RevitHost().Open(args[1])); break;
                case "patroon": Patroon(new RevitHost().Open(args[1]), File.ReadAllText(args[2]), args.Skip(3).ToArray()); break;
                case "codes":
                    foreach (var code in args.Skip(1))
                        Console.WriteLine(code + ": BOT " + BCBCodering.AFIsHDHBOTCode(code) + ", geometrie " + BCBCodering.IsHDHGeometrieCode(code)
                            + ", zelf tekenen " + BCBCodering.IsZelfTekenen(code) + ", schil " + BCBCodering.IsSchilCode(code) + ", HDH-schil " + BCBCodering.IsHDHSchilCode(code));
                    break;
                case "arcering": Arcering(new RevitHost().Open(args[1]), double.Parse(args[2], C), args.Skip(3).ToArray()); break;
                case "lijnen":
                    XYZ vorige = null;
                    foreach (var lijn in args.Skip(1))
                    {
                        var p = lijn.Replace("boog:", "").Split(';').Select(xy => xy.Split(',').Select(double.Parse).ToArray()).Select(xy => new DhGePunt(xy[0], xy[1], 0)).ToList();
                        var segmenten = lijn.StartsWith("boog:") ? new DhGeSegment[] { new DhGeBoogSegment(p[0], p[1], p[2]) }
                            : p.Skip(1).Select((q, i) => (DhGeSegment)new DhGeLijnSegment(p[i], q)).ToArray();
                        foreach (var segment in segmenten)
                        {
                            var curve = DhRvLines.MaakCurve(segment, -1, vorige);
                            Console.WriteLine(curve == null ? "te kort: " + segment.Lengte().ToString("0.###", C) + " mm" : curve.GetType().Name + " " + P(GeoConv.ToDhGePunt(curve.GetEndPoint(0)))
                                + " -> " + P(GeoConv.ToDhGePunt(curve.GetEndPoint(1))) + ", " + Utils.FToM(curve.Length).ToString("0.#", C) + " mm");
                            vorige = curve?.GetEndPoint(1) ?? vorige;
                        }
                    }
                    break;
                case "plaatsing":
                    foreach (var regel in args.Skip(1).Select(a => a.Split(':')))
                    {
                        var bericht = new DhBerichtPlaatsingNaarRevit { RevitCategory = regel[0], KeyNote = "", PlaatsingsActie = (DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie)Enum.Parse(typeof(DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie), regel[1]) };
                        var d = new DhRvTemplateFunctionData(bericht, null, "", regel[0], "", "", false, false);
                        Console.WriteLine(string.Join(":", regel) + ": " + (d.InvoerOk ? "" : "niet ") + "bepaald, " + d.DhCategoryNaam + ", " + d.ConversieFunctie + ", sjabloon '"
                            + d.FamilySjabloonNaam + "'" + (d.IsSystemFamily ? ", systeemfamilie" : "") + ", " + d.HostedPlaatsing);
                    }
                    break;
                default: throw new ArgumentException("wanden, patroon, arcering, codes, lijnen of plaatsing");
            }
        }

        public static void Wanden(Autodesk.Revit.DB.Document doc)
        {
            foreach (Wall wand in new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>())
            {
                foreach (var extrusie in DhRvRevitToDhg.VolumeGeometrie(wand))
                    Console.WriteLine("wand " + wand.Id + " volume: " + string.Join(" ", extrusie.Basis.Buitenkant.PolylijnPunten.Cast<DhGePunt>().Select(P))
                        + " extrusie " + P(extrusie.Pad.GeefStartPunt()) + " -> " + P(extrusie.Pad.GeefEindPunt()));
                DhGeLijnSegment dwars = null;
                var lijn = DhRvWanden.MaakLocatieLijn(doc, wand, null, ElementMetLagen.GeefOpbouw(doc, wand), wand.Location as LocationCurve, null, ref dwars);
                Console.WriteLine("  locatielijn " + P(lijn.GeefStartPunt()) + " -> " + P(lijn.GeefEindPunt()) + ", dwars " + P(dwars.BeginPunt) + " -> "
                    + P(dwars.EindPunt) + " (" + dwars.Lengte().ToString("0.#", C) + " mm)");
            }
        }

        public static void Patroon(Autodesk.Revit.DB.Document doc, string patroon, string[] namen)
        {
            foreach (var naam in namen)
            {
                string materiaalNaam = DhRvMatNaamgeving.GeefSystematischeMateriaalNaam(Guid.Empty, naam);
                Material materiaal;
                using (var t = new Transaction(doc, "materiaal"))
                {
                    t.Start();
                    materiaal = doc.GetElement(Material.Create(doc, materiaalNaam)) as Material;
                    DhRvMatData.ZetBELNELORMateriaalIdInMaterial(doc, materiaal.Id, Guid.NewGuid());
                    t.Commit();
                }
                Guid id = Guid.Empty;
                DhRvMatData.GeefBELNELORGrondstofDataUitMaterial(doc, materiaal, ref id);
                DhRvMaterialen.ZetArceerPatroonOpMateriaal(doc, materiaal, patroon, naam == namen[0] ? "" : naam);
                var fpe = doc.GetElement(materiaal.SurfaceForegroundPatternId) as FillPatternElement;
                Console.WriteLine("materiaal " + materiaal.Name + " (grondstof " + id + "): patroon " + (fpe == null ? "(geen)" : fpe.Name + ", " + string.Join("; ", fpe.GetFillPattern().GetFillGrids().Select(g => string.Format(C, "{0:0.#} graden, afstand {1:0.#} mm", g.Angle * 180 / Math.PI, Utils.FToM(g.Offset))))));
            }
        }

        public static FillPatternElement Arcering(Autodesk.Revit.DB.Document doc, double schaal, string[] arceringen)
        {
            var stijl = new DhGeTekenStijl();
            foreach (var a in arceringen.Select(a => a.Split(':')))
                stijl.VlakStijl.Add(new DhGeVlakArcering(new DhGeSchaalSet(true))
                {
                    Hoek = DhGeRichting.GradNaarRad(double.Parse(a[0], C)), RepeteerLoodrecht = double.Parse(a[1], C), AfstandAbsoluut = a.Length > 2,
                    LijnStijl = { new DhGeSchaalLijnStijl(System.Drawing.Color.Blue) }
                });
            FillPatternElement patroon;
            using (var t = new Transaction(doc, "arcering"))
            {
                t.Start();
                DhRvMaterialen.TekenStijlNaarArceerPatroonElem(doc, stijl, "BCB_arcering", FillPatternTarget.Drafting, 0, schaal, out patroon, out Color kleur);
                t.Commit();
            }
            Console.WriteLine(patroon == null ? "geen arceerpatroon" : patroon.Name + ": " + string.Join("; ", patroon.GetFillPattern().GetFillGrids().Select(g =>
                string.Format(C, "{0:0.#} graden, afstand {1:0.###} mm", g.Angle * 180 / Math.PI, Utils.FToM(g.Offset)))));
            return patroon;
        }
    }
}
