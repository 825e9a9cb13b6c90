/*
 * Reads a 2D model and its style definitions once, then gives the same model and styles to three
 * SVG converters in turn: a viewer, an editor and a print plot. Each XmlDocument they produce goes
 * to Bewaar, which saves it in the output folder, loads it back and prints a summary of its
 * contents. The viewer and editor refer to their scripts through the relative location "scripts",
 * so the script files are written to that subfolder beside the SVG files. Two calls sit in try
 * blocks that print the messages of a FormatException and an IndexOutOfRangeException.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using DhGeometrie;
using EvviFen;

namespace Examples
{
    /// <summary>
    /// Svg2D INVOER.txt MAP : the 2D model of INVOER.txt (format of Tekening2D) exported to SVG:
    ///   MAP/weergave.svg  viewer document (ConversieSvgView: navigation, navigation UI theme 3, selection),
    ///                     with its scripts written to MAP/scripts (SchrijfScripts);
    ///   MAP/editor.svg    editor document (ConversieSvgEdit) plus the fragment of the first element;
    ///   MAP/plot.svg and MAP/plot.html  print document (ConversieSvgPlot, A4 landscape in mm) and its HTML page.
    /// Each file is read back and summed up. Also tried: a fragment with an invalid id and UI theme 7.
    /// </summary>
    public static class Svg2D
    {
        public static void Run(string[] args)
        {
            DhGeDefinities stijlen;
            DhGe2DModel model = Tekening2D.Lees(args[0], out stijlen);
            // The scripts subfolder must exist before SchrijfScripts writes into it;
            // CreateDirectory also creates map itself when it is missing.
            string map = args[1], scripts = Path.Combine(map, "scripts");
            Directory.CreateDirectory(scripts);

            var weergave = new ConversieSvgView(800, 600) { SelectieToestaan = true, AchtergrondKleur = Color.White, SelectieKleur = Color.Orange, Titel = "Plattegrond" };
            weergave.Modellen.Add(new DeelModel(model));
            weergave.AfbeeldDefinities = stijlen;
            weergave.NavigatieUI = new ConversieSvg.NavigatieUI(3) { PrimaireKleur = Color.DarkGreen };
            // The callback sets Locatie to "scripts", a path relative to map, so the saved SVG
            // points at the folder the scripts are written to next.
            Bewaar(weergave.Serialiseer(a => a.Locatie = "scripts"), map, "weergave.svg");
            ConversieSvgView.SchrijfScripts(scripts);
            Console.WriteLine("scripts: " + string.Join(", ", Directory.GetFiles(scripts).Select(f => Path.GetFileName(f) + " " + new FileInfo(f).Length)));

            var editor = new ConversieSvgEdit(800, 600) { AchtergrondKleur = Color.White };
            editor.Modellen.Add(new DeelModel(model));
            editor.AfbeeldDefinities = stijlen;
            Bewaar(editor.Serialiseer(a => a.Locatie = "scripts"), map, "editor.svg");
            // The string overload is given the ObjectId of the model's first element and returns a
            // single XmlElement, whose selid and box attributes are printed.
            XmlElement fragment = editor.Serialiseer(model[0].ObjectId);
            Console.WriteLine($"fragment selid={fragment.GetAttribute("selid")}: {fragment.SelectNodes("*").Count} element(en), box {fragment.GetAttribute("x")},{fragment.GetAttribute("y")} {fragment.GetAttribute("width")}x{fragment.GetAttribute("height")}");
            try { editor.Serialiseer("_fout"); }
            catch (FormatException e) { Console.WriteLine("fragment _fout: " + e.Message); }
            try { new ConversieSvg.NavigatieUI(7); }
            catch (IndexOutOfRangeException e) { Console.WriteLine("thema 7: " + e.Message); }

            var plot = new ConversieSvgPlot(297, 210) { Model = model, AfbeeldDefinities = stijlen, Titel = "Plattegrond" };
            plot.ZetZoomGeheel();
            Bewaar(plot.Serialiseer(out string html), map, "plot.svg");
            // Serialiseer handed back an HTML template through its out parameter; string.Format
            // puts "plot.svg" in as argument 0, so the page names the SVG saved beside it.
            File.WriteAllText(Path.Combine(map, "plot.html"), string.Format(html, "plot.svg"));
            Console.WriteLine("plot.html: " + File.ReadAllText(Path.Combine(map, "plot.html")));
        }

        static void Bewaar(XmlDocument doc, string map, string naam)
        {
            string bestand = Path.Combine(map, naam);
            doc.Save(bestand);
            var terug = new XmlDocument();
            // Loading the saved file back makes the summary describe what reached disk rather than
            // the in-memory document.
            terug.Load(bestand);
            var ns = new XmlNamespaceManager(terug.NameTable);
            ns.AddNamespace("s", "http://www.w3.org/2000/svg");
            XmlElement wortel = terug.DocumentElement;
            Console.WriteLine($"{naam}: {new FileInfo(bestand).Length} bytes, {wortel.Name} {wortel.GetAttribute("width")}x{wortel.GetAttribute("height")} viewBox \"{wortel.GetAttribute("viewBox")}\", "
                + $"{terug.GetElementsByTagName("path").Count} paden, {terug.GetElementsByTagName("line").Count} lijnen, {terug.SelectNodes("//*[@selidi]").Count} selecteerbaar, "
                + $"scripts [{string.Join(" ", terug.GetElementsByTagName("script").Cast<XmlElement>().Select(s => s.GetAttribute("xlink:href") == "" ? "(in document)" : s.GetAttribute("xlink:href")))}], "
                + $"navigatie-UI {terug.SelectNodes("//*[@nav]").Count} knoppen");
        }
    }
}
