using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using BelvoRia;
using DhGeometrie;

namespace Examples
{
    /// <summary>
    /// WebGL INVOER.txt MAP [ID] : the WebGL export. Reads a model from INVOER.txt, one element a line:
    ///   blok KLEUR x,y,z dx,dy,dz          lijn KLEUR x,y,z x,y,z ...          punt KLEUR x,y,z
    ///   kopie dx,dy,dz                     (one more instance of the whole model, moved)
    /// serialises it with ConversieWebGL as fragment ID (default a new GUID) to MAP/model.json, writes the
    /// viewer scripts (SchrijfScripts) and MAP/index.html that shows the fragment, and prints a summary.
    /// </summary>
    public static class WebGL
    {
        public static void Run(string[] args)
        {
            var webgl = new ConversieWebGL();
            var kopieen = new List<DhGeTransformatie>();
            webgl.AfbeeldDefinities = new DhGeDefinities();
            webgl.Model = Lees(args[0], webgl.AfbeeldDefinities, kopieen);
            if (kopieen.Count > 0) kopieen.Insert(0, new DhGeTransformatie());
            string json = webgl.Serialiseer(args.Length > 2 ? args[2] : Guid.NewGuid().ToString("N"), kopieen.Count > 0 ? kopieen : null);
            if (json == null) { Console.WriteLine("niets te tonen"); return; }
            Directory.CreateDirectory(args[1]);
            File.WriteAllText(Path.Combine(args[1], "model.json"), json);
            ConversieWebGL.SchrijfScripts(args[1], ConversieWebGL.Toepassing.Online3DViewer);
            File.WriteAllText(Path.Combine(args[1], "index.html"),
                "<!DOCTYPE html><html><body style=\"margin:0\"><canvas id=\"c\" width=\"800\" height=\"600\"></canvas>\n" +
                "<script src=\"gl-matrix.min.js\"></script><script src=\"WebGLQuery.min.js\"></script><script src=\"WebGLViewer.min.js\"></script>\n" +
                "<script>var v = new WebGLViewer(document.getElementById('c')); v.voegToe(" + json + "); v.teken();</script></body></html>\n");
            Console.WriteLine(json.Length + " tekens naar " + ConversieWebGL.NaarURL(Path.GetFullPath(Path.Combine(args[1], "model.json"))));
            Console.WriteLine(json.Substring(0, json.IndexOf(",\"itemsOpaak\"") is int i && i > 0 ? i : Math.Min(json.Length, 300)));
            Console.WriteLine("scripts: " + string.Join(", ", Directory.GetFiles(args[1], "*.js").Select(Path.GetFileName).OrderBy(n => n)));
        }

        /// <summary>
        /// The elements of INVOER.txt, each with a drawing style of its colour in Definities; kopie lines
        /// give moves in Kopieen. Also used by the Aanzicht3D example.
        /// </summary>
        public static List<DhGeElement> Lees(string Bestand, DhGeDefinities Definities, List<DhGeTransformatie> Kopieen)
        {
            var elementen = new List<DhGeElement>();
            foreach (string regel in File.ReadAllLines(Bestand))
            {
                string[] d = regel.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (d.Length < 2 || d[0].StartsWith("#")) continue;
                if (d[0] == "kopie") { Kopieen.Add(new DhGeTransformatie(Punt(d[1]))); continue; }
                List<DhGePunt> p = d.Skip(2).Select(Punt).ToList();
                DhGeElement e;
                switch (d[0])
                {
                    case "blok": e = new DhGe3DElement(p[0], new DhGeRichting(p[1].x, 0, 0), new DhGeRichting(0, p[1].y, 0), new DhGeRichting(0, 0, p[1].z)); break;
                    case "lijn": e = new DhGe1DElement(new DhGePolylijn(p)); break;
                    case "punt": e = new DhGeReferentiePunt(p[0]) { Kleur = Color.FromName(d[1]) }; break;
                    default: Console.WriteLine("onbekende regel: " + regel); continue;
                }
                var stijl = new DhGeTekenStijl();
                stijl.VlakStijl.Add(new DhGeVlakMassief(Color.FromName(d[1])));
                stijl.LijnStijl.Add(new DhGeSchaalLijnStijl(d[0] == "blok" ? Color.Black : Color.FromName(d[1]), new DhGeSchaalSet(true)));
                Definities.Add(stijl);
                e.StijlObjectId = stijl.ObjectId;
                e.SchaalSet = new DhGeSchaalSet(true);
                elementen.Add(e);
            }
            return elementen;
        }

        static DhGePunt Punt(string t)
        {
            double[] c = t.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new DhGePunt(c[0], c[1], c.Length > 2 ? c[2] : 0);
        }
    }
}
