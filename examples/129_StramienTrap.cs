using System;
using System.Globalization;
using System.Linq;
using DhGebouwModel.Grid;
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
    /// Trap woning DAK.txt [-boven] [EIGENSCHAP=WAARDE...]: a straight and a quarter-turn stair so in the ground floor (-boven: the top storey) of
    /// Woning's dwelling (see InWoning): per stair its treads (a step per rise) and rise, and the stair openings that the dwelling's update puts in the floors.
    /// </summary>
    public static class Trap
    {
        static readonly Guid[] mIds = { new Guid("9189db17-0fef-47f2-9788-69caa917d1fa"), new Guid("56107afb-f602-4d56-91c5-703a5f26b97a"),
            new Guid("cae02bda-2702-4591-93ed-585ad42ce63c"), new Guid("c2c123b1-e132-4ea7-b872-003a713b7a77"), new Guid("a4b944dd-cfb5-4d59-8ed7-9534fc947b01") };
        static readonly string[] mNamen = { "aantrede", "hoogte", "optreden", "breedte", "draairichting" };

        public static void Run(string[] args)
        {
            if (args[0] == "woning")
            {
                var (model, woning, recepten) = InWoning(args[1], args.Contains("-boven"), args.Skip(2).Where(a => a != "-boven").ToArray());
                foreach (var r in recepten)
                {
                    var trap = (DhInstantie)r.Variabelen[DhReOperatieTrap.Instantie].Waarde;
                    Console.WriteLine(trap.Naam + ": " + (!r.Resultaat.Resultaat ? r.Resultaat.Melding
                        : Treden(r) + " treden, optrede " + Math.Round((trap.GeefEigenschapWaarde<double?>(mIds[1], null) ?? 2900) / Treden(r), 1)));
                }
                foreach (var laag in new global::Stramien.Gebouw.DhGebouw(woning).BuildingLayers)
                    foreach (var gat in model.GeefInstantie(laag.LayoutId).GetSubInstances(GalreLin.StructureItem.ConstructionOpenings))
                        Console.WriteLine("laag " + laag.BuildingLayerNumber + ": " + model.GeefInstantieNaam(gat.ObjectId) + " " + Woninggrid.Polygoon(gat.GetGridSurface()));
                return;
            }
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
            return Voer(Uitrusten(model, Instantie(model, naam, Defs(model)), eigenschappen), uit);
        }

        /// <summary>
        /// The dwelling of Woning from DAK.txt with a straight and a quarter-turn stair of the store (whose kind holds 129's items) on the ground floor,
        /// each run through the operation Trap, whose geometry becomes the stair's (as the catalogue's recipe on it would make it); then the
        /// dwelling's update (DwellingSanitizer), which opens the floor above each stair.
        /// </summary>
        public static (DhGebouwModel.DhProjectMagazijn, DhInstantie, DhReRuntimeRecept[]) InWoning(string dak, bool boven, params string[] eigenschappen)
        {
            var (model, magazijn) = Woning.Start();
            global::Stramien.Trap.DhDll.Opstarten();
            DhDbObject soort = magazijn[GalreLin.BDSO.Trap];
            DhItem stijl = Def(magazijn, Guid.Parse("00000000-0000-0000-0000-0000000000a2"), "afbeeldstijl", eItemWaardeType.DhAfbeeldStijl);
            foreach (DhItem def in Defs(magazijn).Append(stijl))
                if (soort.Items[def.ObjectId] == null) soort.Items.Add(def.MaakAfhankelijkItem(def));
            var woning = Woning.Maak(model, magazijn, dak);
            model.ModelType = InstantiesModelType.Stramien;
            var lagen = new global::Stramien.Gebouw.DhGebouw(woning).BuildingLayers;
            var onder = model.GeefInstantie((boven ? lagen.Last() : lagen[0]).LayoutId);
            var trappen = new[] { GalreLin.DhInstanceCreator.InstantiateBuildingPart(new DhBasisGuidLijst { GalreLin.BD.DichteTrapRechteSteektrapHoutVariabel, GalreLin.BDSO.Trap,
                GalreLin.BDOPB.DichteTrap, GalreLin.BDPAT.Empty, GalreLin.BDMS.Empty, GalreLin.BDKM.HoutVariabel }, model, magazijn, "rechte steektrap"),
                GalreLin.DhInstanceCreator.InstantiateStairsClosedLowerQuarterTurningLeft(model, magazijn, "trap met onderkwart") };
            var recepten = trappen.Select((trap, k) =>
            {
                // the material (drawing style) of the stair is its building object's
                DhDbObject bo = trap.Model[trap.BronVerwijzing];
                if (bo.Items["afbeeldstijl"] == null) bo.Items.Add(stijl.MaakAfhankelijkItem(stijl));
                bo.Items["afbeeldstijl"].Waarde = trap.Items["afbeeldstijl"].Waarde = new DhGeAfbeeldstijlDefinitie();
                trap.Naam = k == 0 ? "rechte steektrap" : "trap met onderkwart";
                DhReRuntimeRecept r = Voer(Uitrusten(trap.Model, trap, eigenschappen), true);
                trap.ZetEigenschap(GalreLin.Property.BuildingPartGeometry, r.Variabelen[DhReOperatieGebouw.DhgUit].Waarde);
                trap.SetGridPlacement(new DhStramien.DhStramien0DPlaatsing(DhGebouwModel.Grid.GridConstructionCreator.SimpleGridLocation(0.05 + 0.9 * k, 0.3 + 0.2 * k, 0), DhStramien.eReferentiePunt.Standaard, 0));
                onder.AddStructureItem(GalreLin.StructureItem.ConstructionPhysicalObjects, trap);
                return r;
            }).ToArray();
            global::Stramien.Gebouw.DwellingSanitizer.UpdateDwelling(woning, model, magazijn);
            return (model, woning, recepten);
        }

        /// <summary>The number of treads, the top tread included (a step per rise), in the stair's geometry from the recipe r.</summary>
        public static int Treden(DhReRuntimeRecept r) => ((DhGeGeometrie)r.Variabelen[DhReOperatieGebouw.DhgUit].Waarde).ModelDefinities
            .Cast<IDhGeModelDefinitie>().Single(d => d.Code.StartsWith("#Z")).Elementen.OfType<DhGeMassiefElement>().Count(e => e.GeefInfo("trap") == "trede");

        /// <summary>The recipe operation Trap on the stair trap.</summary>
        public static DhReRuntimeRecept Voer(DhInstantie trap, bool uit)
        {
            var recept = new DhReRuntimeRecept { Variabelen = new DhReVariabelen() };
            recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieTrap.Instantie, Waarde = trap });
            if (uit)
                recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieGebouw.DhgUit, WaardeType = eItemWaardeType.DhGeometrie });
            new DhReOperatieTrap().VoerUit(recept);
            return recept;
        }

        /// <summary>The items that 129 reads of a stair, as the catalogue's stair kind holds them.</summary>
        internal static DhItem[] Defs(DhModel model)
        {
            var typen = new[] { eItemWaardeType.DhDouble, eItemWaardeType.DhDouble, eItemWaardeType.DhInt, eItemWaardeType.DhDouble, eItemWaardeType.DhString };
            return mIds.Select((id, k) => Def(model, id, null, typen[k])).Concat(mDelen.Select(d => Def(model, new Guid(d), null, null)))
                .Concat(new[] { "ccdee6a9-110e-4977-a224-e17036a04807", "56dc6e89-90fb-4fbc-a256-4b6a62c1d52f" }.Select(g => Def(model, new Guid(g), null, eItemWaardeType.DhGeometrie))).ToArray();
        }

        /// <summary>The values and parts (tread, top tread, stringer) that 129 reads, as the catalogue's stair kind gives them, on trap.</summary>
        public static DhInstantie Uitrusten(DhModel model, DhInstantie trap, params string[] eigenschappen)
        {
            foreach (var a in eigenschappen.Select(a => a.Split('=')))
            {
                int k = Array.IndexOf(mNamen, a[0]);
                trap.Items[mIds[k]].Waarde = k == 2 ? (object)int.Parse(a[1]) : k == 4 ? (object)a[1] : double.Parse(a[1], CultureInfo.InvariantCulture);
            }
            Deel(model, trap, mDelen[0], "trede", GalreLin.Property.PartThickness, 40);
            Deel(model, trap, mDelen[1], "weltrede", GalreLin.Property.PartDepth, 250);
            Deel(model, trap, mDelen[2], "boom", GalreLin.Property.PartThickness, 40);
            return trap;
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
