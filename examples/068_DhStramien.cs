/*
 * Builds one grid object from three comma-separated spacing lists, then exercises it in one of
 * four modes picked by the first argument. Run starts the libraries before any grid exists. Maak
 * then sets the line count per axis and fills each spacing as a number or a formula. Raster,
 * Model, Magazijn and Editor each work on that one grid, and only Magazijn also takes a folder.
 * Everything is reported on the console.
 */
using System;
using System.IO;
using System.Linq;
using DhGeometrie;
using DhObject;
using DhStramien;
using DhStramienUI;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Stramien raster MATENX MATENY MATENZ [GROEP=x-y-z,...]...: a grid from the spacings (comma separated; a spacing may be a formula of the
    ///                          parameters LengteX/Y/Z = 1000), its counts, sizes, groups, neighbours, surfaces, cells moved into groups,
    ///                          a sub-grid placed inside and outside it, and its 3D and 2D drawing.
    /// Stramien model MATENX MATENY MATENZ: the grid written into an object model and read back; a component group linked to the front facade.
    /// Stramien magazijn MAP MATENX MATENY MATENZ: a store MAP/magazijn.xml with two grids and two buildings (the first uses the first grid), saved and opened.
    /// Stramien editor MATENX MATENY MATENZ: the cells editor's view model: sizes, new, copied, moved and removed cell groups, split-off cells.
    /// </summary>
    public static class Stramien
    {
        /// <summary>
        /// The index a points at the first spacing argument. In "magazijn out 3000 4000 2800" the
        /// folder takes args[1], so a is 2 and the spacings are args[2] to args[4]; in every other
        /// mode a is 1.
        /// </summary>
        public static void Run(string[] args)
        {
            // Both startup calls come before Maak constructs the first grid object.
            DhStramien.DhDll.Opstarten();
            new DhDocument.DhDocument().DhDllOpstarten();
            int a = args[0] == "magazijn" ? 2 : 1;
            DhStramienObject s = Maak(args[a], args[a + 1], args[a + 2]);
            // An unknown mode still builds the grid but prints nothing, because no case matches.
            switch (args[0])
            {
                // Group arguments start after the mode and the three spacings; "A=0-0-0,1-0-0"
                // splits into the name A and its cell list.
                case "raster": Raster(s, args.Skip(4).Select(g => g.Split('=')).ToArray()); break;
                case "model": Model(s); break;
                case "magazijn": Magazijn(args[1], s); break;
                case "editor": Editor(s); break;
            }
        }

        /// <summary>
        /// Each axis gets one line more than it has spacings, so "3000,4000" gives NX = 3; the name
        /// joins the raw strings with '|'.
        /// </summary>
        static DhStramienObject Maak(string x, string y, string z)
        {
            var s = new DhStramienObject { Naam = "Stramien " + x + "|" + y + "|" + z };
            Zet(s, x, n => s.NX = n, s.MatenX);
            Zet(s, y, n => s.NY = n, s.MatenY);
            Zet(s, z, n => s.NZ = n, s.MatenZ);
            return s;
        }

        /// <summary>
        /// The count is set through the callback before the loop, which indexes lijst[i] for every
        /// spacing and so relies on the list holding at least that many entries by then.
        /// </summary>
        static void Zet(DhStramienObject s, string maten, Action<int> aantal, System.Collections.Generic.List<DhStramienMaat> lijst)
        {
            string[] m = maten.Split(',');
            aantal(m.Length + 1);
            for (int i = 0; i < m.Length; i++)
            {
                // Parsing uses the invariant culture, so "2.5" reads as two and a half on any
                // system; text that is not a number, such as "LengteX/2", is kept as a formula.
                if (double.TryParse(m[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double w)) lijst[i].Waarde = w;
                else lijst[i].Expressie = m[i];
            }
            // Called after every axis, so Maak computes the sizes three times.
            s.BerekenMaten(null);
        }

        /// <summary>
        /// The "0.##" format drops trailing zeros, so a point prints as (1500, 0, 2800.5).
        /// </summary>
        static string P(DhGePunt p) => $"({p.x:0.##}, {p.y:0.##}, {p.z:0.##})";

        static void Raster(DhStramienObject s, string[][] groepen)
        {
            Console.WriteLine($"{s.Naam}: lijnen {s.NX}x{s.NY}x{s.NZ}, cellen {s.AantalCellen}, constructies {s.AantalConstructies}, knooplijnen {s.AantalKnooplijnen}");
            Console.WriteLine($"maten X {string.Join(" ", s.MatenX)} Y {string.Join(" ", s.MatenY)} Z {string.Join(" ", s.MatenZ)}; totaal {s.GeefTotaalMaatX()} x {s.GeefTotaalMaatY()} x {s.GeefTotaalMaatZ()}");
            // Indices NX-1, NY-1 and NZ-1 select the last line on each axis; the fractional
            // indices 0.5, 0.5 ask for the spot halfway between the first two lines.
            Console.WriteLine("verste punt " + P(s.GeefStramienPuntLokatie(new DhStramienPunt(s.NX - 1, s.NY - 1, s.NZ - 1))) + ", punt (0.5, 0.5, 0) " + P(s.GeefStramienPuntLokatie(new DhStramienPunt(0.5, 0.5))));
            foreach (DhStramienConstructieGroep g in s.ConstructieGroepen)
            {
                var opp = g.GeefOppervlakken(s);
                // The section type comes back through the out parameter and is printed only when
                // the group lies in one plane.
                bool vlak = g.LigtInEenVlak(s, out SnedeType st, out DhStramienPunt h);
                Console.WriteLine($"  constructiegroep {g.Naam}: {s.GeefGroepConstructies(g).Count} constructies, {opp.Count} oppervlak(ken) {string.Join(" + ", opp.Cast<DhGeOppervlak>().Select(o => o.Oppervlakte().ToString("0")))}, {(vlak ? st.ToString() : "niet in een vlak")}");
            }
            // A cell "1-0-2" becomes Cellen[1][0][2]; non-numeric text or an index beyond the grid
            // throws, and the exception ends the run.
            foreach (string[] g in groepen)
                s.ZetCellenGroep(g[1].Split(',').Select(c => c.Split('-').Select(int.Parse).ToArray()).Select(c => s.Cellen[c[0]][c[1]][c[2]]).ToList(), g[0]);
            foreach (DhStramienCelGroep g in s.CelGroepen)
                Console.WriteLine($"  celgroep {g.Naam}: cellen {string.Join(" ", s.GeefGroepCellen(g).Select(c => c.Naam))}, plaatsing {(g.Plaatsing == null ? "geen" : g.Plaatsing.Van + " - " + g.Plaatsing.Tot)}");
            var buren = new System.Collections.Generic.List<DhStramienCel>();
            var wanden = new System.Collections.Generic.List<DhStramienConstructie>();
            // The neighbours of the first cell and the constructions between them are added to the
            // two lists passed in.
            s.GeefBuurCellen(s.Cellen[0][0][0], buren, wanden);
            Console.WriteLine($"buren van cel C-0-0-0: {string.Join(" ", buren.Select(c => c.Naam))} via {string.Join(" ", wanden.Select(c => c.Naam))}; volgende groepnaam {s.GeefUniekeCelGroepNaam()}");

            var sub = new DhStramienObject { NX = 2, NY = 2, NZ = 2, Naam = "sub" };
            var binnen = new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(1, 0, 0), Tot = new DhStramienPunt(s.NX - 1, 1, 1), Orientatie = DhStramienPlaatsing.OrientatieEnumType.Achter };
            foreach (DhStramienPlaatsing pl in new DhStramienPlaatsing[] { binnen, binnen.NaarUitwendig() })
            {
                // Each placement gets fresh standard parameters, so values filled in for the first
                // one do not carry over to the second.
                var par = DhStramienParameters.MaakStandaardParameters();
                pl.VulParametersIn(s, par);
                // The sub-grid is drawn anew for each placement and its 2.5D model is then moved
                // by PlaatsModel; the bounding box shows where it ended up.
                var geo = new StramienGeometrie3D(sub);
                geo.Teken(false);
                DhGe3DModel m = geo.Container.Model2D5;
                pl.PlaatsModel(s, sub, par, m);
                var bb = m.GeefBoundingBox(false, false, false, new DhGeSchaalSet(true));
                Console.WriteLine($"{pl}: parameters {string.Join(" ", par.Cast<DhStramienParameter>().Select(p => p.Naam + "=" + p.Waarde))}; substramien van {P(bb.LinksOnderVoor)} tot {P(bb.RechtsBovenAchter)}");
            }
            var geo3 = new StramienGeometrie3D(s);
            geo3.Teken(false);
            var geo2 = new StramienGeometrie2D(s);
            // The 2D drawing is made per construction group, and each resulting section is printed
            // with its element count.
            foreach (DhStramienConstructieGroep g in s.ConstructieGroepen) geo2.Teken(g, false);
            Console.WriteLine($"3D: {geo3.Container.Model2D5.Count} elementen; 2D: {string.Join(", ", geo2.Container.Snedes.Cast<DhGe2DModel>().Select(m => m.SnedeNaam + " " + m.Count))}");
        }

        static void Model(DhStramienObject s)
        {
            var model = new DhModel();
            // The second object is built from the part object the write produced, so everything
            // printed next comes from what was stored.
            s.SchrijfNaarModel(model);
            var gelezen = new DhStramienObject(s.DeelObject);
            // Only constructions and node lines that carry a building object are counted.
            Console.WriteLine($"in het model: {gelezen.Naam} {gelezen.NX}x{gelezen.NY}x{gelezen.NZ}, maten X {string.Join(" ", gelezen.MatenX)}, {gelezen.AlleConstructies.Count(c => c.BouwObject != null)} constructies, {gelezen.AlleKnooplijnen.Count(k => k.BouwObject != null)} knooplijnen, groepen {string.Join(", ", gelezen.ConstructieGroepen.Select(g => g.Naam))}");
            // First throws when no group is named "voorgevel"; Model does not catch that.
            var voorgevel = gelezen.ConstructieGroepen.First(g => g.Naam == "voorgevel");
            Guid bouwdeelgroep = Guid.NewGuid();
            DhStramienDb.KoppelBouwdeelgroep(gelezen, voorgevel, bouwdeelgroep, null);
            // The list is read back right after linking the new Guid, and the output says whether
            // that Guid is among the results.
            var lijst = DhStramienDb.GeefBouwdeelgroepen(gelezen, voorgevel, out DhStramienPlaatsingInwendig pl);
            Console.WriteLine($"voorgevel gekoppeld: {lijst.Count} bouwdeelgroep(en), {(lijst.Contains(bouwdeelgroep) ? "de gekoppelde" : "een andere")}, plaatsing {pl}");
            // Linking through an empty grid object is expected to fail; only DhException is caught
            // and printed.
            try { DhStramienDb.KoppelBouwdeelgroep(new DhStramienObject(), voorgevel, bouwdeelgroep, null); }
            catch (DhException e) { Console.WriteLine("los stramien: " + e.Message); }
        }

        static void Magazijn(string map, DhStramienObject s)
        {
            string bestand = Path.Combine(Path.GetFullPath(map), "magazijn.xml");
            var mag = new DhStramienMagazijn(bestand);
            var tweede = new DhStramienObject { Naam = "Tweede", NX = 2, NY = 2, NZ = 2 };
            mag.VoegStramienToe(s);
            mag.VoegStramienToe(tweede);
            var gebouw = new DhGebouw { Naam = "Woning" };
            // Only the first building refers to the grid s; the second grid and the second
            // building stay unlinked.
            gebouw.StramienDeelObjecten.Add(s);
            mag.VoegGebouwToe(gebouw);
            mag.VoegGebouwToe(new DhGebouw { Naam = "Schuur" });
            // The store is saved first, then the cache is emptied and a second store object opens
            // the same file, so the listing comes from that second object.
            mag.OpslaanMagazijn();
            DhDocument.DhDocumentBeheer.VerwijderCache();
            var open = new DhStramienMagazijn(bestand);
            Console.WriteLine("openen: " + open.OpenMagazijn().Resultaat + ", status " + open.WijzigStatus);
            foreach (DhStramienObject st in open.GeefAlleStramienen())
                Console.WriteLine($"  stramien {st.Naam} {st.NX}x{st.NY}x{st.NZ} maten X {string.Join(" ", st.MatenX)}, {st.CelGroepen.Count} celgroepen; mag weg: {open.MagStramienVerwijderdWorden(st)}");
            foreach (DhGebouw g in open.GeefAlleGebouwen())
                Console.WriteLine($"  gebouw {g.Naam}: stramienen {string.Join(", ", g.StramienDeelObjecten.Select(x => x.Naam))}; mag weg: {open.MagGebouwVerwijderdWorden(g)}");
            // A missing file is reported through the result's Melding rather than an exception.
            var fout = new DhStramienMagazijn(Path.Combine(Path.GetFullPath(map), "bestaatniet.xml"));
            Console.WriteLine("bestaatniet.xml: " + fout.OpenMagazijn().Melding);
        }

        static void Editor(DhStramienObject s)
        {
            // The parameters view model is set in the initializer, so it is in place before
            // Stramien is assigned.
            var vm = new CellenStramienViewModel { StramienParameters = new ParametersViewModel() };
            vm.Stramien = s;
            Console.WriteLine($"NX {vm.NX} NY {vm.NY} NZ {vm.NZ}: {vm.Cellen.Count} cellen, groepen {string.Join(", ", vm.CelGroepen)}");
            // The first two cells form a new group, which is copied and moved up, after which the
            // first group of s is moved up as well.
            var nieuw = vm.VoegCelGroepToe(vm.Cellen.Take(2).ToList());
            var kopie = vm.KopieerCelGroep(nieuw.CelGroep);
            vm.CelGroepNaarBoven(nieuw.CelGroep);
            vm.CelGroepNaarBoven(s.CelGroepen[0]);
            Console.WriteLine($"groep {nieuw.Naam} met {string.Join(" ", s.GeefGroepCellen(nieuw.CelGroep).Select(c => c.Naam))}, kopie {kopie.Naam}; volgorde {string.Join(", ", vm.CelGroepen)}");
            vm.VerwijderCelGroep(nieuw.CelGroep);
            Console.WriteLine($"na verwijderen: {string.Join(", ", vm.CelGroepen)}");
            // Changing NX through the view model is followed by printing the cell count and groups
            // again.
            vm.NX = vm.NX + 1;
            Console.WriteLine($"NX {vm.NX}: {vm.Cellen.Count} cellen, groepen {string.Join(", ", vm.CelGroepen)}");
            var groep = new CelGroepViewModel();
            groep.ZetCelGroep(s.CelGroepen[0], s);
            // One cell is split off the first group of s; the print shows what remains and the
            // cell count of every group.
            groep.SplitsCellenAf(groep.Cellen.Take(1).ToList());
            Console.WriteLine($"afgesplitst uit {s.CelGroepen[0].Naam}: {groep.Cellen.Count} cellen over, groepen {string.Join(", ", s.CelGroepen.Select(g => g.Naam + "(" + s.GeefGroepCellen(g).Count + ")"))}");
        }
    }
}
