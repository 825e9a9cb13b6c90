/*
 * Creates one frame session, sets its user-settings validation and reads the series licence, then
 * runs one of four modes chosen by the first argument. After the mode has run, every error the
 * session collected is printed; an unknown mode runs nothing but still prints them. The licence
 * mode checks series GUIDs, the template mode builds a frame from an XML template, the layout mode
 * edits a frame grid step by step, and the session mode sets up a store database and starts a
 * session on it. Grid formats a grid as a single line for each of these outputs.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CYMELIA;
using DhDbData;
using DhGeometrie;
using TelroRix;

namespace Examples
{
    /// <summary>
    /// Kozijn licentie GUID...        : the series licence listing (%ProgramData%/SellaVel/Kozijn.sl) and, per series GUID, whether it is licensed.
    /// Kozijn sjabloon FILE           : a frame from a template (XML): its rows and columns, the grid written into a new frame, the fillings.
    /// Kozijn indeling B H K R STAP...: a frame of B x H with K columns and R rows, changed step by step (breed=MM, hoog=MM, links, rechts, boven,
    ///                                  onder, samen=CEL+CEL, herstel=CEL, spiegel), then its geometry, outline, totals and its XML.
    /// Kozijn sessie MAP              : a frame session on a new empty store database in MAP, behind the licence listing: the check of the
    ///                                  frame's base objects in the store, then the start (which reads the series).
    /// </summary>
    public static class Kozijn
    {
        public static void Run(string[] args)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.ZetUserInstellingenValidatie();
            // The licence is read before the dispatch, so every mode, including the session start,
            // sees it.
            sessie.SerieLicentie = DhKozijnSerieLicentie.Lees();
            switch (args[0])
            {
                case "licentie": Licentie(sessie, args.Skip(1)); break;
                case "sjabloon": Sjabloon(sessie, args[1]); break;
                case "indeling": Indeling(sessie, args.Skip(1).ToArray()); break;
                case "sessie": Sessie(sessie, Path.GetFullPath(args[1])); break;
            }
            // Also lists errors recorded while the chosen mode ran.
            foreach (DhKozijnError fout in sessie.Errors.List())
                Console.WriteLine("melding " + fout.Status + " (" + fout.Onderdeel + "): " + fout.Omschrijving);
        }

        static void Licentie(DhKozijnSessie sessie, System.Collections.Generic.IEnumerable<string> series)
        {
            DhKozijnSerieLicentie licentie = sessie.SerieLicentie;
            // IsEmpty is tested before Onbeperkt; each argument is parsed with new Guid, so a
            // malformed GUID throws a FormatException here.
            Console.WriteLine("licentielijst: " + (licentie.IsEmpty ? "geen series" : licentie.Onbeperkt ? "onbeperkt" : "series"));
            foreach (string serie in series)
                Console.WriteLine("serie " + serie + ": " + (licentie.HeeftLicentie(new Guid(serie)) ? "licentie" : "geen licentie"));
        }

        static void Sjabloon(DhKozijnSessie sessie, string bestand)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(bestand);
            // The template starts from a blank document and is then filled from the loaded file.
            DhKozijnSjabloon sjabloon = new DhKozijnSjabloon(new XmlDocument(), false);
            sjabloon.leesBestand(xml);
            // Sizes are printed only when the template yields row and column definitions.
            if (sjabloon.GeefRijKolomDefinities(out var rijen, out var kolommen))
                Console.WriteLine("sjabloon: rijen " + string.Join(" ", rijen.Select(c => c.Afmeting)) + ", kolommen " + string.Join(" ", kolommen.Select(c => c.Afmeting)));
            // A new frame replaces the session's frame, and the template writes its grid into that
            // frame's active segment.
            sessie.Kozijn = new DhKozijn(1, null);
            Console.WriteLine("kozijn uit sjabloon: " + (sjabloon.schrijfKozijn(sessie.Kozijn.ActiefSegment) ? "gemaakt" : "niet compleet"));
            Console.WriteLine(Grid(sessie.Kozijn.ActiefSegment.Grid));
            Console.WriteLine("vullingen: " + sessie.Kozijn.ActiefSegment.Aanzicht.Vullingen.Count);
        }

        static void Indeling(DhKozijnSessie sessie, string[] a)
        {
            // Columns and rows are set in the user settings before the frame is made and stretched
            // to B x H.
            sessie.GebruikerInstellingen.Kolommen = int.Parse(a[2]);
            sessie.GebruikerInstellingen.Rijen = int.Parse(a[3]);
            sessie.Kozijn = new DhKozijn(1, null) { Naam = "voorbeeld", MerkCode = "12" };
            DhKozijnSegment segment = sessie.Kozijn.ActiefSegment;
            sessie.Kozijn.kozijn_Oprekken(segment.Grid, sessie, double.Parse(a[0]), double.Parse(a[1]), true, true, false);
            Console.WriteLine("nieuw: " + Grid(segment.Grid));
            foreach (string stap in a.Skip(4))
            {
                string[] s = stap.Split('=');
                // Finds the first cell whose layout name equals the given name or starts with it
                // followed by "|"; no match throws an exception that is not caught here.
                FrameGridCell Cel(string naam) => segment.Grid.Vlakken.First(c => c.Indeling == naam || c.Indeling.StartsWith(naam + "|"));
                bool gelukt = true;
                switch (s[0])
                {
                    // Only the width is changed; the height is 0 and its flag false, and the
                    // "hoog" case does the reverse.
                    case "breed": sessie.Kozijn.kozijn_Oprekken(segment.Grid, sessie, double.Parse(s[1]), 0, true, false, false); break;
                    case "hoog": sessie.Kozijn.kozijn_Oprekken(segment.Grid, sessie, 0, double.Parse(s[1]), false, true, false); break;
                    case "spiegel": gelukt = segment.Spiegel(); break;
                    // After both merge and restore, the segment processes the changed cells; the
                    // merge's success is printed, the "herstel" step always counts as successful.
                    case "samen": gelukt = segment.Grid.Samenvoegen(s[1].Split('+').Select(Cel).ToList(), out var samen); segment.VerwerkGridAanpassing(segment.Grid.Vlakken); break;
                    case "herstel": segment.Grid.HerstelOrgineel(Cel(s[1])); segment.VerwerkGridAanpassing(segment.Grid.Vlakken); break;
                    // Any other step is parsed, ignoring case, as a direction such as links or
                    // onder and extends the segment by 1 there; an unknown name throws.
                    default: gelukt = segment.Uitbreiden((DhKozijnRichtingEnum)Enum.Parse(typeof(DhKozijnRichtingEnum), s[0], true), 1, new DhGeObjectIds()); break;
                }
                Console.WriteLine(stap + ": " + (gelukt ? "" : "niet gelukt; ") + Grid(segment.Grid));
            }
            DhGeGeometrie geometrie = segment.Aanzicht.GeometrieCompleet;
            DhGeBoundingBox box = geometrie.Model3D.BoundingBox;
            // The size is added only when the 3D bounding box isn't empty.
            Console.WriteLine("geometrie: " + geometrie.Snedes.Count + " sneden, " + geometrie.Model3D.Count + " 3D-elementen" + (box.Empty ? "" : ", " + box.Lengte + " x " + box.Hoogte));
            Console.WriteLine("merk " + sessie.Kozijn.KozijnMerk + ", " + sessie.Kozijn.Breedte + " x " + sessie.Kozijn.Hoogte + ", omtrek " + sessie.Kozijn.Omtrek + " m, oppervlakte " + sessie.Kozijn.Oppervlakte + " m2, profiellengte " + sessie.Kozijn.BerekenTotalen().KozijnProfielLengte + " m");
            XmlDocument xml = new XmlDocument();
            sessie.Kozijn.XmlWrite(xml.AppendChild(xml.CreateElement("Kozijn")));
            // Counts the children of the frame's first XML child as segments, along with the
            // length of the whole XML text.
            Console.WriteLine("xml: " + xml.DocumentElement.FirstChild.ChildNodes.Count + " segment(en), " + xml.OuterXml.Length + " tekens");
        }

        static void Sessie(DhKozijnSessie sessie, string map)
        {
            // Creates MAP when it is missing and makes its full path the support folder.
            DorviNo.DhDbFiler.SupportDirPad = Directory.CreateDirectory(map).FullName;
            // and a building part with the parts the session's series search asks for: the kind "Bouwdeel" and the kenmerk "public"
            Cymelia.MaakCatalogus(map, new[] { "kozijn:buitenkozijn" }, Nieuw =>
            {
                // The catalogue callback makes the series building object and adds five part
                // objects; the first two get fixed GUIDs and the others Guid.Empty.
                var serie = (DhObject.DhBouwObject)Nieuw(DorviNo.DhDbKlasseEnum.BD, "kozijnserie", Guid.Empty);
                foreach (var (dot, id) in new[] { (DorviNo.DhDbKlasseEnum.BDSO, "95b22055-1b43-4856-b9c8-647bf47d56f3"), (DorviNo.DhDbKlasseEnum.BDKM, "e7c4eaf9-1232-4be5-ac54-7ad15ec1e5a4"),
                    (DorviNo.DhDbKlasseEnum.BDMS, null), (DorviNo.DhDbKlasseEnum.BDOPB, null), (DorviNo.DhDbKlasseEnum.BDPA, null) })
                    serie.VoegDeelObjectToe((DhObject.DhDeelObject)Nieuw(dot, "kozijnserie " + dot, id == null ? Guid.Empty : new Guid(id)));
            });
            // Initialises the search on MAP as a test application before the health check reads
            // from the store.
            Zoektocht.Initieer(map, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            bool compleet = DhKozijnHealthChecks.BasisObjectenAanwezig(out var meldingen);
            Console.WriteLine("basisobjecten van kozijnen in het magazijn: " + (compleet ? "compleet" : meldingen.Count + " ontbreken, bijvoorbeeld " + meldingen[0]));
            // A failing start is printed with its type, message and any inner message instead of
            // ending the run.
            try
            {
                // The search session is started before the session itself.
                sessie.StartZoekSessie();
                sessie.StartSessie();
                Console.WriteLine("sessie gestart, series: " + sessie.KozijnSeries.Count);
            }
            catch (Exception e)
            {
                Console.WriteLine("sessie niet gestart: " + e.GetType().Name + ": " + e.Message + (e.InnerException != null ? " (" + e.InnerException.Message + ")" : ""));
            }
        }

        static string Grid(DhKozijnGrid grid)
        {
            // Prints columns x rows and the grid size, then each cell's layout name with its
            // rounded bounds; a single cell of 1000 by 2000 appears as "…[1000x2000]".
            return "grid " + grid.Kolommen + " x " + grid.Rijen + ", " + grid.Breedte + " x " + grid.Hoogte + ": "
                + string.Join(" ", grid.Vlakken.Select(c => c.Indeling + "[" + Math.Round(c.Bounds().Lengte) + "x" + Math.Round(c.Bounds().Hoogte) + "]"));
        }
    }
}
