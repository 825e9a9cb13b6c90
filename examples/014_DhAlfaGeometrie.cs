using System;
using System.IO;
using DhAlfaGeometrie;
using DhDocument;
using DhGeometrie;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Alfa UIT.dwg TEKENING... [NAAM=WAARDE...] : plays the CAD host's part by pointing DhAlfaParamAPI at the
    /// AlfaParamUI.arx beside this program, reads each drawing into a DhAlfaGeometrieContainer (block name and
    /// bounding box), parametrises the first with the NAAM=WAARDE pairs, merges the others into it moved
    /// 100 along x, saves it through a DhAlfaGeometrieDocument as UIT.dwg, empties the document cache and reads that
    /// document back.
    /// </summary>
    public static class Alfa
    {
        public static void Run(string[] args)
        {
            DhAlfaGeometrie.DhDll.Opstarten();
            DhAlfaParamAPI.SetDynamicDllPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlfaParamUI.arx"));
            DhAlfaGeometrieContainer eerste = null;
            var parameters = new DhGeParameters();
            for (int i = 1; i < args.Length; i++)
            {
                int j = args[i].IndexOf('=');
                if (j > 0) { parameters.Add(new DhGeParameter(args[i].Substring(0, j), eItemWaardeType.DhString, args[i].Substring(j + 1))); continue; }
                var alfa = new DhAlfaGeometrieContainer();
                alfa.Read(args[i]);
                Console.WriteLine(args[i] + ": blok '" + alfa.BlockNaam + "' " + Box(alfa));
                if (alfa.BlockNaam == "") continue;
                if (eerste == null) { eerste = alfa; continue; }
                alfa.Transformeer(new DhGeTransformatie(new DhGeRichting(100, 0, 0)));
                eerste.StelSamen(SnedeType.BovenAanzicht, alfa, SnedeType.BovenAanzicht);
                Console.WriteLine("samengesteld met " + alfa.BlockNaam + ": " + Box(eerste));
            }
            if (eerste == null) return;
            DhAlfaGeometrieContainer instantie;
            DhResultaat r = eerste.Parametriseer(parameters, out instantie);
            Console.WriteLine("parametriseren (" + parameters.Count + " parameters): " + r.Resultaat + " " + r.Melding.Trim() + ", instantie '" + instantie.BlockNaam + "' " + Box(instantie));
            var document = new DhAlfaGeometrieDocument();
            document.BestandsNaam = args[0];
            document.Inhoud = eerste;
            document.Opslaan();
            DhDocumentBeheer.VerwijderCache();
            var gelezen = new DhAlfaGeometrieDocument();
            gelezen.BestandsNaam = args[0];
            r = gelezen.Lezen();
            var inhoud = gelezen.Inhoud as DhAlfaGeometrieContainer;
            Console.WriteLine("document " + args[0] + " gelezen: " + r.Resultaat + " " + r.Melding + (inhoud == null ? "" : " blok '" + inhoud.BlockNaam + "' " + Box(inhoud)));
        }

        static string Box(DhAlfaGeometrieContainer alfa)
        {
            DhGeBoundingBox b = alfa.GeefBoundingBox(false, false, false, null);
            return Punt(b.LinksOnderVoor) + " - " + Punt(b.RechtsBovenAchter);
        }

        static string Punt(DhGePunt p) { return "(" + p.x + ", " + p.y + ", " + p.z + ")"; }
    }
}
