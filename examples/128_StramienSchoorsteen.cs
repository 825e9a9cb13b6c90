using System;
using System.Globalization;
using System.Linq;
using DhGeometrie;
using DhObject;
using FenteNia;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Schoorsteen BREEDTE DIEPTE HOOGTE [-zonderuit]: a masonry chimney instance (part kind GemetseldeSchoorsteen) run through the recipe
    /// operation Schoorsteen (DhReOperatieSchoorsteen, handled by 128 after Stramien.Schoorsteen.DhDll.Opstarten); prints the elements of the
    /// geometry in DhgUit and of its definitions. -zonderuit leaves the variable DhgUit out of the recipe.
    /// </summary>
    public static class Schoorsteen
    {
        public static void Run(string[] args)
        {
            var maten = args.Where(a => a != "-zonderuit").Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            DhReRuntimeRecept recept = Voer(maten[0], maten[1], maten[2], !args.Contains("-zonderuit"));
            Console.WriteLine("uitgevoerd: " + (recept.Resultaat?.Resultaat ?? false) + " " + recept.Resultaat?.Melding);
            var geo = recept.Variabelen[DhReOperatieGebouw.DhgUit]?.Waarde as DhGeGeometrie;
            if (geo == null) return;
            Console.WriteLine("elementen " + geo.Model3D.Count);
            foreach (IDhGeModelDefinitie d in geo.ModelDefinities)
            {
                Console.WriteLine($"  definitie {d.Code.Substring(0, Math.Min(6, d.Code.Length))}...: " + string.Join(", ", d.Elementen.Cast<object>().Select(e => e.GetType().Name)));
            }
        }

        const string Metselwerk = "02c5aa39-d180-43c4-baf4-049fc2ed7a91";

        public static DhReRuntimeRecept Voer(double breedte, double diepte, double hoogte, bool uit)
        {
            global::Stramien.Schoorsteen.DhDll.Opstarten();
            var model = new DhModel();
            var maten = new[] { GalreLin.Property.PartWidth, GalreLin.Property.PartDepth, GalreLin.Property.PartHeight };
            // the kind of chimney is one of the instance's part objects
            DhInstantie schoorsteen = Knooplijn.Instantie(model, "gemetselde schoorsteen", new[] { GalreLin.ODOPB.GemetseldeSchoorsteen },
                maten.Select(m => Trap.Def(model, m, null, eItemWaardeType.DhDouble)).Append(Trap.Def(model, new Guid(Metselwerk), null, null)).ToArray());
            // the masonry outer leaf, 100 thick, in the chimney's build-up
            Trap.Deel(model, schoorsteen, Metselwerk, "metselwerk", GalreLin.Property.PartThickness, 100);
            // its material is a solid, which the chimney's wall takes its shape in
            var metselwerk = new DhGeGeometrie();
            var steen = new DhGePolygoon(new DhGePunten { new DhGePunt(0, 0, 0), new DhGePunt(100, 0, 0), new DhGePunt(100, 100, 0) });
            steen.Sluit();
            metselwerk.Model3D.Add(new DhGeMassiefElement(new DhGeSchaalSet(true)) { Vorm = new DhGeExtrudedPolygon(steen, 100, new DhGeTransformatie()) });
            ((DhInstantie)model[((DhItemOpbouw)schoorsteen.Items[new Guid(Metselwerk)]).Relatie[0]]).Items["geometrie"].Waarde = metselwerk;
            schoorsteen.Items[maten[0]].Waarde = breedte;
            schoorsteen.Items[maten[1]].Waarde = diepte;
            schoorsteen.Items[maten[2]].Waarde = hoogte;

            var recept = new DhReRuntimeRecept { Variabelen = new DhReVariabelen() };
            recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieSchoorsteen.Instantie, Waarde = schoorsteen });
            if (uit)
                recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieGebouw.DhgUit, WaardeType = eItemWaardeType.DhGeometrie });
            new DhReOperatieSchoorsteen().VoerUit(recept);
            return recept;
        }
    }
}
