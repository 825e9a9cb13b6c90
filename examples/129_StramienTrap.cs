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
    /// Trap NAAM [EIGENSCHAP=WAARDE...] [-zonderuit]: a stair instance (name e.g. "rechte steektrap", "trap met onderkwart") with its tread,
    /// top tread and stringer parts run through the recipe operation Trap (DhReOperatieTrap, handled by 129 after Stramien.Trap.DhDll.Opstarten):
    /// the geometry in the variable DhgUit, its sections and definitions. EIGENSCHAP: aantrede, hoogte, optreden, breedte, draairichting (l/r).
    /// -zonderuit leaves the variable DhgUit out of the recipe.
    /// </summary>
    public static class Trap
    {
        static readonly Guid[] mIds = { new Guid("9189db17-0fef-47f2-9788-69caa917d1fa"), new Guid("56107afb-f602-4d56-91c5-703a5f26b97a"),
            new Guid("cae02bda-2702-4591-93ed-585ad42ce63c"), new Guid("c2c123b1-e132-4ea7-b872-003a713b7a77"), new Guid("a4b944dd-cfb5-4d59-8ed7-9534fc947b01") };
        static readonly string[] mNamen = { "aantrede", "hoogte", "optreden", "breedte", "draairichting" };

        public static void Run(string[] args)
        {
            DhReRuntimeRecept recept = Voer(args[0], !args.Contains("-zonderuit"), args.Skip(1).Where(a => a != "-zonderuit").ToArray());
            Console.WriteLine("uitgevoerd: " + (recept.Resultaat?.Resultaat ?? false) + " " + recept.Resultaat?.Melding);
            var geo = recept.Variabelen[DhReOperatieGebouw.DhgUit]?.Waarde as DhGeGeometrie;
            if (geo == null) return;
            Console.WriteLine("snedes " + string.Join(", ", geo.Snedes.Cast<DhGe2DModel>().Select(s => s.SnedeNaam)));
            foreach (IDhGeModelDefinitie d in geo.ModelDefinities)
                Console.WriteLine($"  definitie {d.Code.Substring(0, Math.Min(3, d.Code.Length))}...: {d.Elementen.Count} elementen");
        }

        /// <summary>The stair NAAM with its parts in a new object model, run through the operation Trap; DhgUit only when uit.</summary>
        public static DhReRuntimeRecept Voer(string naam, bool uit, params string[] eigenschappen)
        {
            global::Stramien.Trap.DhDll.Opstarten();
            var model = new DhModel();
            var typen = new[] { eItemWaardeType.DhDouble, eItemWaardeType.DhDouble, eItemWaardeType.DhInt, eItemWaardeType.DhDouble, eItemWaardeType.DhString };
            DhInstantie trap = Instantie(model, naam, mIds.Select((id, k) => Def(model, id, null, typen[k])).Concat(mDelen.Select(d => Def(model, new Guid(d), null, null)))
                .Concat(new[] { "ccdee6a9-110e-4977-a224-e17036a04807", "56dc6e89-90fb-4fbc-a256-4b6a62c1d52f" }.Select(g => Def(model, new Guid(g), null, eItemWaardeType.DhGeometrie))).ToArray());
            foreach (var a in eigenschappen.Select(a => a.Split('=')))
            {
                int k = Array.IndexOf(mNamen, a[0]);
                trap.Items[mIds[k]].Waarde = k == 2 ? (object)int.Parse(a[1]) : k == 4 ? (object)a[1] : double.Parse(a[1], CultureInfo.InvariantCulture);
            }
            Deel(model, trap, mDelen[0], "trede", GalreLin.Property.PartThickness, 40);
            Deel(model, trap, mDelen[1], "weltrede", GalreLin.Property.PartDepth, 250);
            Deel(model, trap, mDelen[2], "boom", GalreLin.Property.PartThickness, 40);

            var recept = new DhReRuntimeRecept { Variabelen = new DhReVariabelen() };
            recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieTrap.Instantie, Waarde = trap });
            if (uit)
                recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieGebouw.DhgUit, WaardeType = eItemWaardeType.DhGeometrie });
            new DhReOperatieTrap().VoerUit(recept);
            return recept;
        }

        static readonly string[] mDelen = { "cf748f3f-034c-4618-9170-859acfec323e", "97338239-283e-4841-bf61-286f7c3e3894", "f8413521-f673-4ada-b758-6709cb63bbff" };

        internal static DhItem Def(DhModel model, Guid id, string naam, eItemWaardeType? type)
        {
            var container = model.GeefItemContainer(DorviNo.DhDbKlasseEnum.BDSO).Items;
            var def = container[id] as DhItem;
            if (def == null)
                container.Add(def = type == null ? new DhItemOpbouw { ObjectId = id, Naam = "deel " + id.ToString().Substring(0, 4) } : (DhItem)new DhItemEigenschap(id) { Naam = naam ?? id.ToString(), WaardeType = type.Value });
            return def;
        }

        internal static DhInstantie Instantie(DhModel model, string naam, params DhItem[] defs)
        {
            var bo = (DhBouwObject)Nieuw(model, DorviNo.DhDbKlasseEnum.BD, naam);
            DhDbObject soort = Nieuw(model, DorviNo.DhDbKlasseEnum.BDSO, "soort " + naam);
            foreach (DhItem def in defs.Append(Def(model, Guid.Parse("00000000-0000-0000-0000-0000000000a2"), "afbeeldstijl", eItemWaardeType.DhAfbeeldStijl)))
                if (soort.Items[def.ObjectId] == null) soort.Items.Add(def.MaakAfhankelijkItem(def));
            bo.VoegDeelObjectToe((DhDeelObject)soort);
            var delen = new DhBasisGuidLijst();
            delen.Add(soort.ObjectId);
            var i = new DhInstantieDefinitie(model, bo.ObjectId, delen) { Naam = naam };
            if (model[i.ObjectId] == null) model.Objecten.Add(i);
            // the material (drawing style) of an instance is its building object's
            i.Items["afbeeldstijl"].Waarde = new DhGeAfbeeldstijlDefinitie();
            bo.Items["afbeeldstijl"].Waarde = new DhGeAfbeeldstijlDefinitie();
            return i;
        }

        internal static void Deel(DhModel model, DhInstantie trap, string id, string naam, Guid maat, double waarde)
        {
            DhInstantie deel = Instantie(model, naam, Def(model, maat, null, eItemWaardeType.DhDouble), Def(model, Guid.Parse("00000000-0000-0000-0000-0000000000a1"), "geometrie", eItemWaardeType.DhGeometrie),
                Def(model, Guid.Parse("00000000-0000-0000-0000-0000000000a2"), "afbeeldstijl", eItemWaardeType.DhAfbeeldStijl));
            deel.Items["afbeeldstijl"].Waarde = new DhGeAfbeeldstijlDefinitie();
            DhDbObject bo = model[deel.GeefGeoMateriaalId()];
            bo.Items["afbeeldstijl"].Waarde = new DhGeAfbeeldstijlDefinitie();
            deel.Items[maat].Waarde = waarde;
            deel.Items["geometrie"].Waarde = new DhGeGeometrie();
            var r = new DhRelatie();
            r.Add(deel.ObjectId);
            ((DhItemOpbouw)trap.Items[new Guid(id)]).Relatie = r;
        }

        internal static DhDbObject Nieuw(DhModel model, DorviNo.DhDbKlasseEnum klasse, string naam)
        {
            DhDbObject o = DhModel.MaakObject(klasse);
            o.NaamTaalRegel = "";
            o.Naam = naam;
            model.Objecten.Add(o);
            return o;
        }

    }
}
