using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DhGeometrie;
using DhObject;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Dakkapel SOORT BREEDTE DIEPTE HOOGTE HELLING [GOOTHOOGTE]: a dormer instance (plat or zadel) with its side walls, front part and roof
    /// face, each 50 thick, read by Stramien.Dakkapel.DhDakkapel.GeefVerliesOppervlakken as a room model does; prints the
    /// heat-loss surfaces (area, corner points) of the dormer in a roof face of pitch HELLING
    /// (a zadel dormer's eaves at GOOTHOOGTE).
    /// Dakkapel recept SOORT: the same dormer (2000 x 1500 x 1200, pitch 45) through the recipe step DakkapelMaterialisatie.
    /// </summary>
    public static class Dakkapel
    {
        public static void Run(string[] args)
        {
            if (args[0] == "recept")
            {
                var r = Voer(Maak(args[1], 2000, 1500, 1200, 45, 600), args[1]);
                Console.WriteLine("uitgevoerd: " + r.Resultaat?.Resultaat + " " + r.Resultaat?.Melding + " " + ((r.Variabelen[global::FenteNia.DhReOperatieDakkapelMaterialisatie.DhgUit]?.Waarde as DhGeGeometrie)?.Model3D.Count));
                return;
            }
            double[] m = args.Skip(1).Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            var vlakken = new DhGeOppervlakken();
            new global::Stramien.Dakkapel.DhDakkapel().GeefVerliesOppervlakken(Maak(args[0], m[0], m[1], m[2], m[3], m.Length > 4 ? m[4] : 0), vlakken, new DhGeTransformatie());
            Console.WriteLine("vlakken " + vlakken.Count);
            foreach (DhGeOppervlak v in vlakken)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0:F0}: ", v.Oppervlakte()) + string.Join(" ", v.GlobaleBuitenkant.Select(s => string.Format(CultureInfo.InvariantCulture, "({0:F0},{1:F0},{2:F0})", s.BeginPunt.x, s.BeginPunt.y, s.BeginPunt.z))));
        }

        // the build-up ids of the dormer's parts: roof face, its left and right half (zadel), side walls, front part, front frame, roof frame
        static readonly string[] mDelen = { "71170079-b672-4cd0-9568-a24451b346d7", "881363ca-2a33-4b5f-b787-cb06b8579cde", "5f48f726-c8c0-4577-b7b2-90b5295c647e", "37b269d9-9bbe-4890-9ca5-3e55314ad149", "433c9879-aa67-45e4-bd27-1da24defd10d",
            "8555e0a8-d9a5-4dd6-8aee-a4fbfb65c115", "50ed45d9-8e4b-46c2-b4dc-23d2cd588932", "f4991093-926a-410e-b048-92021b93565f" };

        public static DhInstantie Maak(string soort, double breedte, double diepte, double hoogte, double helling, double goothoogte)
        {
            // the roof face part reads its mastic strip and bitumen profiles from the office's recipe library (Data\Recepten):
            // empty ones in a folder of its own
            string map = Path.Combine(Path.GetTempPath(), "dakkapel");
            DhConfiguratie.ZetBuroPad(map);
            string cad = Path.Combine(DhConfiguratie.GeefReceptenPad(DhConfiguratie.NivoType.Buro), "Bouwdeelgroepen\\CAD");
            Directory.CreateDirectory(Path.GetDirectoryName(cad + "\\x"));
            foreach (string naam in new[] { "vurenhouten mastiekhoek driehoek 55x45mm", "bitumen dakbedekking" })
                new DhGeGeometrie().Write(cad + "\\" + naam + ".dhg");
            var model = new DhModel();
            string[] maten = { "breedte", "diepte", "hoogte", "hellingshoek", "goothoogte" };
            DhInstantie kapel = Knooplijn.Instantie(model, "dakkapel", new[] { soort == "zadel" ? GalreLin.BDGOPB.MetZadelDak : GalreLin.BDGOPB.MetPlatDak },
                maten.Select(n => Trap.Def(model, Guid.NewGuid(), n, eItemWaardeType.DhDouble)).Concat(mDelen.Select(d => Trap.Def(model, new Guid(d), null, null))).ToArray());
            double[] waarden = { breedte, diepte, hoogte, helling, goothoogte };
            for (int i = 0; i < maten.Length; i++) kapel.Items[maten[i]].Waarde = waarden[i];
            foreach (string d in mDelen) Deel(model, kapel, d, d == mDelen[6] ? mFrame : new string[0]);
            return kapel;
        }

        /// <summary>The recipe step DakkapelMaterialisatie on KAPEL of kind SOORT, with its handler from Stramien.Dakkapel.DhDll.</summary>
        public static global::FenteNia.DhReRuntimeRecept Voer(DhInstantie kapel, string soort)
        {
            global::Stramien.Dakkapel.DhDll.Opstarten();
            DorviNo.DhDbLog.SetLogFileDir(Path.Combine(Path.GetTempPath(), "dakkapel"), "LOG", "_VB");
            var recept = new global::FenteNia.DhReRuntimeRecept { Variabelen = new global::FenteNia.DhReVariabelen() };
            recept.Variabelen.Add(new global::FenteNia.DhReVariabele { Naam = "InstantieDakkapel", Waarde = kapel });
            recept.Variabelen.Add(new global::FenteNia.DhReVariabele { Naam = global::FenteNia.DhReOperatieDakkapelMaterialisatie.TypeDakkapel, Waarde = soort, WaardeType = eItemWaardeType.DhString });
            recept.Variabelen.Add(new global::FenteNia.DhReVariabele { Naam = global::FenteNia.DhReOperatieDakkapelMaterialisatie.DhgUit, WaardeType = eItemWaardeType.DhGeometrie });
            new global::FenteNia.DhReOperatieDakkapelMaterialisatie().VoerUit(recept);
            return recept;
        }

        // the front frame's build-up: bottom, right, left and top connection
        static readonly string[] mFrame = { "4764cfa6-5c43-42b7-9031-42df4842a639", "a0100dbb-3571-46ed-9068-ea7930b8684d", "918beb76-94b9-4ff7-991f-74dcfde51c7a", "7f3e1db6-4b2a-4a52-b070-495a798d2064" };

        /// <summary>A part 50 thick in the build-up item ID of OUDER, with parts of its own in the build-up items DELEN.</summary>
        static void Deel(DhModel model, DhInstantie ouder, string id, string[] delen)
        {
            DhInstantie deel = Trap.Instantie(model, "deel", delen.Select(d => Trap.Def(model, new Guid(d), null, null))
                .Append(Trap.Def(model, Guid.Parse("00000000-0000-0000-0000-0000000000d1"), "dikte", eItemWaardeType.DhDouble))
                .Append(Trap.Def(model, Guid.Parse("00000000-0000-0000-0000-0000000000a1"), "geometrie", eItemWaardeType.DhGeometrie)).ToArray());
            deel.Items["dikte"].Waarde = 50.0;
            deel.Items["geometrie"].Waarde = new DhGeGeometrie();
            foreach (string d in delen) Deel(model, deel, d, new string[0]);
            var r = new DhRelatie();
            r.Add(deel.ObjectId);
            ((DhItemOpbouw)ouder.Items[new Guid(id)]).Relatie = r;
        }
    }
}
