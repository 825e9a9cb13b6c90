/*
 * Dispatches on args[0] to one exercise per subject. Revit wall layers, phases and transactions
 * run on a document from RevitHost.Open. DWG drawings and materials are built by
 * DhDhgToDwgConversie and turned back into .dhg files by PrototypeDwgToDhg. Licence checks run
 * against a local LicentieServer. Help links are fetched over HTTP from an in-process
 * HttpListener. The DWG and material cases set LocalAppData to the given folder before any
 * conversion. Lengths read from Revit are in feet and printed in millimetres through Mm. Decimal
 * numbers are parsed and printed with the invariant culture C.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using DhGeometrie;
using DorlaLor;
using LicenseService;
using ZenneZo;
using ZenneZo.Helpers;
using ZenneZo.UI;
using Color = Autodesk.Revit.DB.Color;

namespace Examples
{
    /// <summary>
    /// ZenneZo lagen|fasen|transactie PROJECT: 063's Revit helpers on a project opened in the host (RevitHost.Open): the layers of
    /// each wall (ElementMetLagen), the phases (Phases), a DBBTransaction that raises the walls and is rolled back, then one
    /// that marks them and is committed.
    /// ZenneZo dwg MAP KLEUR:X,Y;X,Y;X,Y...: the polygons (R,G,B, mm) drawn by DhDhgToDwgConversie into a DWG (RealDWG stand-in,
    /// with LocalAppData = MAP), filled and as lines only, via DXF, and converted back to a .dhg by PrototypeDwgToDhg.
    /// ZenneZo dhg TEKENING.dwg / ZenneZo materiaal MAP BITMAP NAAM [SCHAAL]: a DWG of the stand-in to .dhg; a material DWG from a bitmap, beside it and in MAP
    /// (MAP/Temp receives the copy of the bitmap) with a texture of that scale.
    /// ZenneZo licentie: LicentieAfhandeling's checks against the refusing licence server stand-in.
    /// ZenneZo help LINKS.txt NR... (under xvfb-run -a): serves LINKS.txt (lines NR TAB TAAL TAB URL, NR zero-padded to 8 digits) on 127.0.0.1 as HelpLink.txt,
    /// points DH_HELPLINK_URL at it (unless set), fetches it (ASDVRHelp), prints each link and runs the update check
    /// (VersionUpdate; its dialog, when shown, is listed and closed).
    /// </summary>
    public static class ZenneZo
    {
        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        public static void Run(string[] args)
        {
            // Each Revit case opens the project in a new host. An unknown word ends in an
            // ArgumentException that lists the choices.
            switch (args[0])
            {
                case "lagen": Lagen(new RevitHost().Open(args[1])); break;
                case "fasen": Fasen(new RevitHost().Open(args[1])); break;
                case "transactie": Transactie(new RevitHost().Open(args[1])); break;
                case "dwg": Dwg(args[1], args.Skip(2)); break;
                case "dhg": Dhg(args[1]); break;
                case "materiaal":
                    Environment.SetEnvironmentVariable("LocalAppData", Path.GetFullPath(args[1]));
                    string bitmap = Path.GetFullPath(args[2]);
                    // Directory and file name are joined with a backslash, whatever the platform's
                    // separator is.
                    var m = new DhDhgToDwgConversie { BitmapPad = Path.GetDirectoryName(bitmap) + "\\" + Path.GetFileName(bitmap), MateriaalNaam = args[3] };
                    Console.WriteLine("materiaal " + args[3] + ": " + m.MaakMateriaalInDWG() + " " + m.DwgPad);
                    // The scale defaults to 1. The textured material gets its own name of material
                    // plus scale, so scale 0.5 on "Hout" gives "Hout 0.5".
                    double schaal = args.Length > 4 ? double.Parse(args[4], C) : 1;
                    var textuur = new DhGeVlakTexture { BestandsNaam = bitmap, SchaalFactorX = schaal, SchaalFactorY = schaal };
                    var stempel = new DhDhgToDwgConversie { BitmapPad = m.BitmapPad, MateriaalNaam = args[3] + " " + schaal.ToString(C) };
                    Console.WriteLine("met textuur: " + stempel.MaakMateriaalInDWG(null, textuur, null, null) + " " + stempel.DwgPad);
                    break;
                case "licentie": Licentie(); break;
                case "help": Help(args[1], args.Skip(2).Select(int.Parse)); break;
                default: throw new ArgumentException("lagen, fasen, transactie, dwg, dhg, materiaal, licentie of help");
            }
        }

        /// <summary>
        /// Revit lengths are in feet, and one foot is 304.8 mm, so 0.5 prints as 152.4.
        /// </summary>
        static string Mm(double voet) => (voet * 304.8).ToString("0.#", C);
        /// <summary>
        /// Prints X and Y only; Z is dropped.
        /// </summary>
        static string P(XYZ p) => "(" + Mm(p.X) + "," + Mm(p.Y) + ")";

        static void Lagen(Autodesk.Revit.DB.Document doc)
        {
            foreach (Wall wand in new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>())
            {
                Console.WriteLine("wand " + wand.Id + " " + wand.WallType.Name + ", dikte " + Mm(wand.Width));
                // Only the first entry returned per wall is printed, both here and in the material
                // listing below.
                foreach (var laag in ElementMetLagen.GeefOpbouw(doc, wand, true)[0].curveList)
                    Console.WriteLine("  laag " + laag.materialName + " " + laag.function + " " + laag.dikte.ToString("0.###", C) + " mm" + (laag.InCore ? " kern" : "")
                        + " " + P(laag.curve.GetEndPoint(0)) + "-" + P(laag.curve.GetEndPoint(1)));
                foreach (var laag in ElementMetLagen.GeefOpbouwElementMetLagen(doc, wand)[0].LagenList)
                    Console.WriteLine("  materiaal " + (doc.GetElement(laag.matId)?.Name ?? "(geen)") + " " + P(laag.curve.GetEndPoint(0)) + "-" + P(laag.curve.GetEndPoint(1)));
            }
        }

        static void Fasen(Autodesk.Revit.DB.Document doc)
        {
            foreach (string naam in Phases.GetPhasesAsStrings(doc))
            {
                ElementId id = Phases.GetPhaseId(naam, doc);
                Console.WriteLine("fase " + naam + ": " + Phases.PhaseStatus(doc, id) + ", code " + Phases.SectionUserPhaseExtension(id, doc) + " " + Phases.SectionPhaseExtension(naam));
            }
            Console.WriteLine("standaardfasen: " + Phases.SOLRADEXStandaardFasesBeschikbaar(doc) + ", nieuw: " + Phases.GetPhaseName(doc, Phases.GetPhaseId("nieuw", doc))
                + ", onbekend: " + (Phases.GetPhaseId("onbekend", doc)?.ToString() ?? "geen"));
        }

        static void Transactie(Autodesk.Revit.DB.Document doc)
        {
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
            // This is a delegate, so each call reads the heights anew and the same line can show
            // them before and after the rollback.
            Func<string> hoogten = () => string.Join(" ", wanden.Select(w => w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsValueString()));
            // Start is called here before any transaction is created, to print what it returns in
            // that case.
            Console.WriteLine("start zonder transactie: " + DBBTransaction.Start("Ophogen"));
            DBBTransaction.CreateSOLRADEX(doc, "Ophogen");
            Console.WriteLine(DBBTransaction.CurrentTransaction.GetName() + " gestart: " + DBBTransaction.Start());
            // Adds one foot to each wall's user height inside the open transaction.
            foreach (Wall w in wanden) w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() + 1);
            // Concatenation evaluates left to right, so the first hoogten() runs before RollBack
            // and the second after it, showing raised and restored heights on one line.
            Console.WriteLine("hoogten " + hoogten() + ", teruggedraaid (fouten " + DBBTransaction.HasErrors() + ", " + DBBTransaction.RollBack().Resultaten.Count + " meldingen): " + hoogten());
            DBBTransaction.Create(doc, "Merken");
            DBBTransaction.Start();
            // Marks run W1, W2 and onward in collector order.
            for (int i = 0; i < wanden.Count; i++) wanden[i].get_Parameter(BuiltInParameter.ALL_MODEL_MARK).Set("W" + (i + 1));
            // A null TransactionList prints as 0.
            Console.WriteLine(DBBTransaction.CurrentTransaction.GetName() + " vastgelegd (fouten " + DBBTransaction.HasErrors() + "): " + DBBTransaction.Commit().Resultaten.Count + " meldingen, stapel " + (DBBTransaction.TransactionList?.Count ?? 0));
            Console.WriteLine("merken " + string.Join(" ", wanden.Select(w => w.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString())));
        }

        static void Dwg(string map, IEnumerable<string> polygonen)
        {
            Environment.SetEnvironmentVariable("LocalAppData", Path.GetFullPath(map));
            var lijnen = new List<DhGePolylijn>();
            var kleuren = new List<Color>();
            foreach (string[] d in polygonen.Select(p => p.Split(':')))
            {
                // Colour parts are parsed as bytes, so each must be 0 to 255.
                // "255,0,0:0,0;1000,0;1000,500" is one red triangle.
                byte[] k = d[0].Split(',').Select(byte.Parse).ToArray();
                kleuren.Add(new Color(k[0], k[1], k[2]));
                // Points are written as X,Y and placed at Z 0.
                lijnen.Add(new DhGePolylijn(d[1].Split(';').Select(p => p.Split(',').Select(x => double.Parse(x, C)).ToArray()).Select(p => new DhGePunt(p[0], p[1], 0))));
            }
            // One conversion object serves both drawings, and DwgPad is read after each call.
            var conversie = new DhDhgToDwgConversie { MateriaalNaam = "", Filename = "tekening", FilenameBase = "tekening", GebruikViaDXF = true };
            Console.WriteLine("gevuld: " + conversie.MaakTekeningInDWG(lijnen, kleuren) + " " + conversie.DwgPad + ", " + conversie.DxfPad);
            Console.WriteLine("via dxf: " + conversie.MaakTekeningViaImportDxf(Path.GetDirectoryName(conversie.DwgPad), Path.GetFileNameWithoutExtension(conversie.DwgPad)) + " " + conversie.DwgPad);
            Dhg(conversie.DwgPad);
            // Appending FileNameAanvullingLines gives the line-only drawing a file name different
            // from the filled one.
            conversie.Filename += DhDhgToDwgConversie.FileNameAanvullingLines;
            Console.WriteLine("lijnen: " + conversie.MaakTekeningInDWG(lijnen, kleuren, true) + " " + conversie.DwgPad);
            Dhg(conversie.DwgPad);
        }

        static void Dhg(string dwg)
        {
            var omzetting = new PrototypeDwgToDhg(Path.GetFullPath(dwg));
            Console.WriteLine("naar dhg: " + omzetting.Converteer() + " " + omzetting.DhgPad);
            // An empty DhgPad means there is no .dhg to read, so the listing is skipped.
            if (string.IsNullOrEmpty(omzetting.DhgPad)) return;
            var doc = new DhGeDocument();
            doc.ForceerBestandsNaam(omzetting.DhgPad);
            Console.WriteLine("  gelezen: " + doc.Lezen().Resultaat);
            DhGeGeometrie g = ((DhGeInhoud)doc.Inhoud).Container;
            // Lists every element of every section with its code, text, layer, and either the
            // points of a line element or the area of a surface element, as each applies.
            foreach (DhGeElement e in g.Snedes.Cast<DhGeElementen>().SelectMany(s => s.Cast<DhGeElement>()))
                Console.WriteLine("  " + e.TypeNaam + " " + (e as DhGeModelPlaatsing)?.Code + (e is DhGeTekstElement t ? " \"" + t.Tekst + "\"" : "") + " laag " + e.Laag?.Naam
                    + (e is DhGe2DLijnvormigePlaatsing l ? " " + string.Join(" ", l.Polylijn.PolylijnPunten.Select(p => p.x.ToString(C) + "," + p.y.ToString(C))) : "")
                    + (e is DhGe2DVlakvormigePlaatsing v ? " oppervlakte " + v.Oppervlak.Oppervlakte().ToString("0.##", C) : ""));
            Console.WriteLine("  definities: " + string.Join(" ", g.ModelDefinities.Cast<IDhGeModelDefinitie>().Select(d => d.Code)));
        }

        static void Licentie()
        {
            using (var server = new LicentieServer())
            {
                // The registration endpoint points at the local server before any check, and the
                // using block disposes the server afterwards.
                Registratie.Default.WCFUrl = server.Eindpunt;
                LicentieAfhandeling.JaNeeQuatano heeft, hier;
                string bericht;
                bool ok = LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out heeft, out hier, out bericht);
                Console.WriteLine("SOLRADEX (" + LicentieAfhandeling.LicentieNaamSOLRADEX + "): " + (ok ? "gelicentieerd" : "niet gelicentieerd") + ", licentie " + heeft + ", op deze pc " + hier + " - " + bericht);
                ok = LicentieAfhandeling.ControleerCYLEBEXVoorRevitLicentie(out heeft, out hier, out bericht);
                Console.WriteLine("CYLEBEX (" + LicentieAfhandeling.LicentieNaamCYLEBEX + "): " + (ok ? "gelicentieerd" : "niet gelicentieerd") + ", licentie " + heeft + ", op deze pc " + hier);
                // AantalAanroepen is the number of requests the two checks made to the local
                // server.
                Console.WriteLine("aanroepen van de licentieserver: " + server.AantalAanroepen);
            }
        }

        static void Help(string links, IEnumerable<int> nummers)
        {
            // The file's lines are rejoined with CRLF and served as UTF-8, whatever line endings
            // the file had.
            using (var luisteraar = Dienst(System.Text.Encoding.UTF8.GetBytes(string.Join("\r\n", File.ReadAllLines(links))), out string url))
            {
                // An existing DH_HELPLINK_URL wins; the local server's URL is used only when the
                // variable is unset.
                if (Environment.GetEnvironmentVariable("DH_HELPLINK_URL") == null) Environment.SetEnvironmentVariable("DH_HELPLINK_URL", url);
                Console.WriteLine("helplinks van " + Environment.GetEnvironmentVariable("DH_HELPLINK_URL"));
                ASDVRHelp.HaalLinksVanServer();
                foreach (int nr in nummers) Console.WriteLine("link " + nr + ": " + ASDVRHelp.GeefLink(nr));
                // A Windows Forms timer only ticks while this thread pumps messages, for instance
                // while a dialog from the update check is open, which is when it can find and
                // close that dialog.
                var klok = new System.Windows.Forms.Timer { Interval = 300 };
                klok.Tick += (s, e) =>
                {
                    // OpenForms is copied into an ArrayList first, because closing a form changes
                    // the live collection being iterated.
                    foreach (Form f in new ArrayList(Application.OpenForms))
                        if (f is NewVersionUpdate n && n.Visible) { Console.WriteLine("dialoog: " + n.Text + " - " + n.MainInstruction + " - " + NewVersionUpdate.LinkLabelURL); n.Close(); }
                };
                klok.Start();
                Console.WriteLine("updatecontrole: " + VersionUpdate.ControleerEnToonMeldingNieuwereVersie() + ", dialoog getoond " + VersionUpdate.DialoogIsGetoond);
                klok.Stop();
            }
        }

        /// <summary>Serves inhoud on http://127.0.0.1:PORT/HelpLink.txt until disposed.</summary>
        public static HttpListener Dienst(byte[] inhoud, out string url)
        {
            var l = new HttpListener();
            // The port is random, from 20000 to 39999. A port already in use makes Start throw.
            int poort = 20000 + new Random().Next(20000);
            // The prefix covers the whole port while the URL carries a path. Any path ending in
            // /HelpLink.txt gets the content and every other path gets 404.
            url = "http://127.0.0.1:" + poort + "/trevi/helpdoc/HelpLink.txt";
            l.Prefixes.Add("http://127.0.0.1:" + poort + "/");
            l.Start();
            // A background thread, so it doesn't keep the process alive.
            new Thread(() =>
            {
                // IsListening turns false once the listener is closed, and a pending GetContext
                // then throws. The empty catch swallows that and any request error, so the loop
                // either exits or serves the next request.
                while (l.IsListening)
                    try
                    {
                        HttpListenerContext c = l.GetContext();
                        c.Response.StatusCode = c.Request.Url.AbsolutePath.EndsWith("/HelpLink.txt") ? 200 : 404;
                        if (c.Response.StatusCode == 200) c.Response.OutputStream.Write(inhoud, 0, inhoud.Length);
                        c.Response.Close();
                    }
                    catch (Exception) { }
            }) { IsBackground = true }.Start();
            return l;
        }
    }
}
