/*
 * Builds the geometry of one interior layout part from a template and writes it into a new target
 * geometry. SamenStellenIndelingDeel drives the work: it picks two database objects out of
 * ObjectenModel by name, has the template analysed into a grid (stramien), and groups the
 * template's partition constructions. It then fills the target in a fixed order: marking
 * definitions, rooms, floors, walls with frames, the stair, the meter cupboard and room
 * calculation planes. While walls are placed, each one is recorded in GeplaatsteObjecten with its
 * thickness and construction name, and the stair and meter-cupboard steps read those records to
 * shift by half a wall thickness, so walls must be made before them. The static helpers walk an
 * object's build items through their relations to child objects and read geometry and values from
 * those children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DorviNo;
using LorsaLin;
using DhObject;
using DhGeometrie;
using FenteNia;
using GalreLin;
using DhGebouwModel;
using DhStramien;

namespace Stramien.Indeling
{
    public partial class DhIndelingDeelArchief : DhIndelingDeel
    {

        /// <summary>
        /// Grid used for coordinate lookups in MaakSchil, MaakTrapGeometrie, the public MaakVloer
        /// and DetermineRoomConstructions. It is set partway through SamenStellenIndelingDeel from
        /// the analysed template's base grid, so those methods need that step to have run first.
        /// </summary>
        public DhStramienObject Stramien;

        /// <summary>
        /// Result of the template analysis. Its Stramien (the template grid) supplies the cell
        /// groups and construction groups, while the Stramien field above supplies point locations.
        /// </summary>
        public DhIndelingSjabloonStramien IndelingSjabloonStramien;

        /// <summary>
        /// These three values are handed to the template analysis. VH is also passed as the height
        /// for room calculation planes. All start at 0 unless set by the caller.
        /// </summary>
        public double BM = 0;
        public double VH = 0;
        public double SD = 0;

        /// <summary>
        /// Searched by SamenStellenIndelingDeel for the two source objects, so it must be set
        /// before that call.
        /// </summary>
        public DhModel ObjectenModel;

        /// <summary>
        /// Source of the wall, frame and floor build items used by SamenStellenIndelingDeel.
        /// </summary>
        public DhDbObject RuimteScheidersObject;
        /// <summary>
        /// Source of the room and meter-cupboard build items.
        /// </summary>
        public DhDbObject RuimteGroepenObject;
        /// <summary>
        /// Stair geometry handed to MaakTrap. When it is null, no stair placement is added.
        /// </summary>
        public DhGeGeometrie TrapGeometrie;

        public object TrapObject;

        /// <summary>
        /// This list and the three after it are passed by ref to the template analysis, which may
        /// fill or replace them.
        /// </summary>
        public List<DhIndelingsDeelConstructie> Afwerkingen = new List<DhIndelingsDeelConstructie>();
        public List<String> RuimteNamen = new List<String>();
        public List<DhIndelingsDeelRuimteGroep> RuimteGroepen = new List<DhIndelingsDeelRuimteGroep>();
        public List<DhIndelingsDeelConstructie> WandenEnVloeren = new List<DhIndelingsDeelConstructie>();
        public DhIndelingsDeelInrichting Trap;
        /// <summary>
        /// One entry per wall construction placed by MaakSchil, holding its thickness and
        /// construction name. MaakSchil, MaakTrapGeometrie and MaakMeterkast search it by name to
        /// derive half-thickness offsets. Nothing here clears it, so entries from earlier calls
        /// remain.
        /// </summary>
        List<DhIndelingObject> GeplaatsteObjecten = new List<DhIndelingObject>();

        /// <summary>
        /// Passes the instance tree to the base class and adds no setup of its own.
        /// </summary>
        public DhIndelingDeelArchief(DhInstantie TeLezenInstantieBoom) : base(TeLezenInstantieBoom)
        {
           
        }

        /// <summary>
        /// Returns the assembled target geometry. SjabloonGeometrie is passed by ref into the
        /// analysis and may come back changed. The caller's VloerenGeometrie list is cleared and
        /// refilled.
        /// </summary>
        public DhGeGeometrie SamenStellenIndelingDeel(DhGeGeometrie SjabloonGeometrie, List<DhGeGeometrie> SchillenGeometrie, List<DhGeGeometrie> VloerenGeometrie)
        {
            DhDbObject IndelingsDeelObject = null;
            DhDbObject BinnenwandIndelingObject = null;

            // Keeps the last object of each class whose name contains the fixed fragment. If none
            // matches, the matching field stays null.
            foreach (DhDbObject Object in ObjectenModel.Objecten)
            {
                if (Object.Klasse == DhDbKlasseEnum.Binnendelen && Object.Naam != null && Object.Naam.Contains("CYLEBEX_indelingsdeel 3 ruimtes begane grond"))
                {
                    IndelingsDeelObject = Object;
                }
                if (Object.Klasse == DhDbKlasseEnum.Ruimten && Object.Naam != null && Object.Naam.Contains("CYLEBEX binnenwandindeling 3 ruimtes"))
                {
                    BinnenwandIndelingObject = Object;
                }

            }

            RuimteScheidersObject = BinnenwandIndelingObject;
            RuimteGroepenObject = IndelingsDeelObject;

            // The analysis fills the ref lists and SjabloonGeometrie and returns the template grid
            // pair. The collision areas it returns are not used further here.
            DhIndelingDeelSjabloonBestaand Maker = new DhIndelingDeelSjabloonBestaand();

            List<DhIndelingsDeelInrichting> CollisieGebieden = null;

            IndelingSjabloonStramien = Maker.AnalyseerSjabloonDhgVoorAanmakenIndelingStramien(Naam, BM, SD, VH, ref SjabloonGeometrie, ref WandenEnVloeren, ref RuimteGroepen, ref CollisieGebieden);

            // Groups constructions whose name contains RuimteScheider by exact name. For example,
            // three constructions named A, A and B give two groups, A with two members and B with
            // one. Each construction's Groep is then set to its group.
            List<DhStramienConstructie> SjabloonConstructies = IndelingSjabloonStramien.Stramien.GeefCellenConstructies(IndelingSjabloonStramien.Stramien.AlleCellen);
            List<DhStramienConstructieGroep> SjabloonSchillen = new List<DhStramienConstructieGroep>();

            foreach (DhStramienConstructie SjabloonConstructie in SjabloonConstructies)
            {
                if (SjabloonConstructie.Naam.Contains("RuimteScheider"))
                {
                    DhStramienConstructieGroep Schil = null;
                    foreach (DhStramienConstructieGroep SjabloonSchil in SjabloonSchillen)
                    {
                        if (SjabloonSchil.Naam == SjabloonConstructie.Naam)
                        {
                            Schil = SjabloonSchil;
                        }
                    }
                    if (Schil == null)
                    {
                        Schil = new DhStramienConstructieGroep(SjabloonConstructie.Naam);
                        SjabloonSchillen.Add(Schil);
                    }
                    SjabloonConstructie.Groep = Schil;
                }
            }

            // The target starts empty and first receives only the marking definitions taken from
            // the template geometry.
            DhGeGeometrie DoelGeo = new DhGeGeometrie();
            DhGeGeometrie MarkeringGeometrie = HaalMarkeringDefinitiesOp(SjabloonGeometrie);
            DoelGeo.MergeDefinities(MarkeringGeometrie);

            // Set here, after the analysis and before any Maak step that looks up point locations.
            Stramien = IndelingSjabloonStramien.IndelingStramien.BasisStramien;


            // Maak Ruimte objecten voor alle ruimten
            MaakRuimtesGeometrie(ref DoelGeo);

            // Maak vloeren
            VloerenGeometrie.Clear();
            // A thickness of 250 is the default. It is kept when the floor object has no dikte
            // item.
            string VloerNaam = "vloer";
            double VloerDikte = 250;
            HaalVloerenGeometrieOp(RuimteScheidersObject, VloerNaam, ref VloerenGeometrie, ref VloerDikte);

            MaakVloer(VloerenGeometrie, VloerDikte, ref DoelGeo);

            // For each partition group, the wall and frame geometry is looked up and placed along
            // that group's constructions. The wall thickness defaults to 100 when no dikte item is
            // found.
            foreach (DhStramienConstructieGroep SjabloonSchil in SjabloonSchillen)
            {
                List<DhStramienConstructie> Constructies = IndelingSjabloonStramien.Stramien.GeefGroepConstructies(SjabloonSchil);
                DhGeGeometrie SchilGebruik = null;
                DhGeGeometrie KozijnGeometrie = null;
                // The name taken from the group is replaced on the next line by a fixed name, so
                // every group looks up the same wall build item.
                string Naam = SjabloonSchil.Naam.Substring(1);
                Naam = "Ruimtescheider R1-R2";
                double WandDikte = 100;


                HaalOpbouwGeometrieWandEnKozijnOp(RuimteScheidersObject, Naam, ref SchilGebruik, ref KozijnGeometrie, ref WandDikte);
                MaakSchil(Constructies, SchilGebruik, KozijnGeometrie, WandDikte, ref DoelGeo);
            }

            // The stair and meter cupboard come after MaakSchil because both read the wall records
            // it leaves in GeplaatsteObjecten.
            MaakTrap(TrapGeometrie, ref DoelGeo);
            MaakMeterkast(RuimteGroepenObject, ref DoelGeo);
            MaakRuimtesRekenvlakken(ref DoelGeo);

            return DoelGeo;
        }


        /// <summary>
        /// For each construction it snaps the end points onto one line, places one parametrised
        /// facade part per qualifying placement in WandGeo along that line, then records the wall.
        /// WandGeo's definitions are merged once at the start.
        /// </summary>
        public DhResultaat MaakSchil(List<DhStramienConstructie> ConstructiesWand, DhGeGeometrie WandGeo, DhGeGeometrie KozijnGeometrie, double DikteWand, ref DhGeGeometrie DoelGeo)
        {
            DoelGeo.MergeDefinities(WandGeo);

            foreach (DhStramienConstructie Constructie in ConstructiesWand)
            {
                // Get height of plane
                double WandDikte = Stramien.GeefStramienPuntLokatie(Constructie.Tot).z - Stramien.GeefStramienPuntLokatie(Constructie.Van).z;
                DhGePunt vanpunt = Stramien.GeefStramienPuntLokatie(Constructie.Van);
                DhGePunt totpunt = Stramien.GeefStramienPuntLokatie(Constructie.Tot);

                // Make sure the points are on a line by snapping them based on the normal axis.
                if (Constructie.Normaal == 0) { totpunt.x = vanpunt.x; totpunt.z = vanpunt.z; }
                if (Constructie.Normaal == 1) { totpunt.y = vanpunt.y; totpunt.z = vanpunt.z; }
                if (Constructie.Normaal == 2) { totpunt.z = vanpunt.z; }

                // Get offset
                bool Clear = false;
                double Offset = 0;

                List<DhStramienConstructie> c = new List<DhStramienConstructie>();
                c.Add(Constructie);

                List<DhStramienKnooplijn> Lijnen = Stramien.GeefConstructiesKnooplijnen(c);

                foreach (DhStramienConstructie DhsConstructieCel in Stramien.GeefKnooplijnenConstructies(Lijnen))
                {
                    for (int i = 0; i < GeplaatsteObjecten.Count && !Clear; i++)
                    {
                        DhIndelingObject Object = GeplaatsteObjecten[i];
                        if (DhsConstructieCel.Groep.Naam.Equals("vloer"))
                        {
                            if (DhsConstructieCel.Normaal == 2) { Offset = Object.Dikte / 2; } else { Offset = 0; }
                            Clear = true;
                        }
                    }
                }

                //
                // Make plane
                //

                DhGePolylijn WandPolyLijn = new DhGePolylijn(vanpunt, totpunt);


                //
                // Draw frames
                //

                foreach (DhGeElement GeometrieElement in WandGeo.Model2D5.Where(x => x is DhGe3DVormvastePlaatsing).ToList())

                {
                    string FrameNaam = ((DhGe3DVormvastePlaatsing)GeometrieElement).Code;

                    if (!FrameNaam.StartsWith("0ON"))
                    {

                        double Lengte = WandPolyLijn.Lengte();
                        double Hoogte = WandDikte;


                        List<DhGeGeometrie> KozijnenGeometrie = new List<DhGeGeometrie>();
                        KozijnenGeometrie.Add(KozijnGeometrie);

                        // A single frame is placed at local x 100 under the reference name
                        // binnenkozijn.
                        DhGePunten KozijnenPlaatsingen = new DhGePunten();
                        KozijnenPlaatsingen.Add(new DhGePunt(100, 0, 0));

                        List<string> KozijnenVerwijzingen = new List<string>();
                        KozijnenVerwijzingen.Add("binnenkozijn");

                        DhGeGeometrie DhgGevelDeel = null;

                        // The part is built from the shared template with breedte set to the line
                        // length and hoogte set to the vertical extent.
                        GeefGeveldeelInstantieGeometrie(KozijnenGeometrie, KozijnenPlaatsingen, WandGeo, KozijnenVerwijzingen, Lengte, Hoogte, ref DhgGevelDeel);

                        DhGePunt GewensteLokatie = null;
                        
                        {


                            // The part's definitions are merged into the target before its 3D
                            // elements are copied in.
                            DoelGeo.MergeDefinities(DhgGevelDeel);

                            // The transform first rotates the X axis onto the wall's start
                            // direction and then moves to the start point. For a wall running
                            // along +Y from (0,2000,0), the part's X axis is turned onto +Y and
                            // then moved to (0,2000,0).
                            DhGeTransformatie HuidigeTransformatieOriginal = new DhGeTransformatie(); // Classe om informatie in op te slaan
                            DhGeRichting GewensteRichting = new DhGeRichting(1, 0, 0); //standaard richting die gewenst is



                            if (WandPolyLijn != null)
                            {
                                GewensteLokatie = WandPolyLijn.GeefStartPunt();
                                GewensteRichting = WandPolyLijn.GeefStartRichting();
                            }

                            //omdat het geveldeel soms op de verkeerde manier wordt gepoot. dit veranderd het naar goed.
                            HuidigeTransformatieOriginal.RoteerRelatief(DhGeRichting.XAs(), GewensteRichting);

                            //verplaast het geveldeel naar de gewenste lokatie
                            HuidigeTransformatieOriginal.Verplaats(GewensteLokatie);


                            // hier wordt de transformatie actief op het geveldeel toegepast, zodat alles in 1 keer gaat en niet 2 keer.

                            DhgGevelDeel.Model3D.Transformeer(HuidigeTransformatieOriginal);
                            // Alles wordt nu in het model gezet.


                            DoelGeo.Model3D.AddRange(DhgGevelDeel.Model3D);


                        }

                    }

                }


                // The record stores the thickness given to this method, not the local extent
                // above. Its offset points back by that thickness along x for normal 0 and along y
                // for normal 1. For normal 2 the offset is left at its default.
                DhIndelingObject NieuwObject = new DhIndelingObject();
                NieuwObject.Dikte = DikteWand;
                NieuwObject.ConstructieNaam = Constructie.Naam;

                if (Constructie.Normaal == 0) { NieuwObject.Offset = new DhGePunt(-DikteWand, 0, 0); }
                if (Constructie.Normaal == 1) { NieuwObject.Offset = new DhGePunt(0, -DikteWand,0); }

                GeplaatsteObjecten.Add(NieuwObject);

            }

            return new DhResultaat();
        }



        /// <summary>
        /// Places the stair at the grid location of the first cell in the group. If the group has
        /// no cells, or the geometry is null, nothing is added.
        /// </summary>
        public DhResultaat MaakTrapGeometrie(DhStramienCelGroep TrapCelGroep, DhGeGeometrie TrapGeometrie, ref DhGeGeometrie DoelGeo)
        {

            // eerste cell van groep gebruiken
            List<DhStramienCel> Cellen = Stramien.GeefGroepCellen(TrapCelGroep);

            if (Cellen.Count > 0)
            {
                DhStramienCel Cel = Cellen[0];

                //
                // Plaats trap
                //

                DhGePunt GewensteLokatie = Stramien.GeefStramienPuntLokatie(Cel.Van);



                // alleen als de trap beschikbaar is...
                if (TrapGeometrie != null)
                {
                    // Get Trap for definitions and models
                    DoelGeo.MergeDefinities(TrapGeometrie);

                    // Archicad export bug: Get trap model part for boundingbox;
                    DhGe2DModel TrapSnede = TrapGeometrie.Snedes[SnedeType.BovenAanzicht];

                    DhGe3DModel TrapModel = new DhGe3DModel();
                    TrapSnede.PlaatsAfhankelijkeElementen(TrapModel);


                    // Change position
                    DhGeBoundingBox bb = TrapModel.BoundingBox;
                    // This moves x so that the model's minimum x lands on the cell start. For
                    // example, an XMin of -150 moves x by +150.
                    GewensteLokatie.x -= bb.XMin;
                    List<DhStramienCel> stramienCellen = new List<DhStramienCel>();
                    stramienCellen.Add(Cel);
                    List<DhStramienConstructie> stramienConstructies = Stramien.GeefCellenConstructies(stramienCellen);
                    // The first constructions-of-the-cell match against a placed wall record moves
                    // y back by half that wall's thickness. For example, a thickness of 100 moves
                    // y by -50. Only one match is applied.
                    bool Klaar = false;
                    for (int i = 0; i < stramienConstructies.Count && !Klaar; i++)
                    {
                        DhStramienConstructie j = stramienConstructies[i];
                        for (int q = 0; q < GeplaatsteObjecten.Count && !Klaar; q++)
                        {
                            DhIndelingObject Object = GeplaatsteObjecten[q];
                            if (j.Naam.Equals(Object.ConstructieNaam))
                            {
                                GewensteLokatie.y -= Object.Dikte / 2;
                                Klaar = true;
                            }
                        }
                    }

                    // Draw in model
                    DhGeTransformatie HuidigeTransformatieOriginal = new DhGeTransformatie(GewensteLokatie);

                    // The placement reuses the code of the first 3D element of the stair geometry,
                    // so that element is expected to be a fixed-shape placement.
                    DhGe3DVormvastePlaatsing Plaatsing = new DhGe3DVormvastePlaatsing((TrapGeometrie.Model3D[0] as DhGe3DVormvastePlaatsing).Code, HuidigeTransformatieOriginal);
                    Plaatsing.SchaalSet = new DhGeSchaalSet(true);

                    DoelGeo.Model3D.Add(Plaatsing);
                }
            }

            return new DhResultaat();
        }



        /// <summary>
        /// Merges the cupboard definitions and adds one fixed-shape placement using the code of its
        /// first 3D element. A null geometry adds nothing.
        /// </summary>
        private DhResultaat MaakMeterkastGeometrie(DhGeGeometrie MeterkastGeometrie, DhGePunt PlaatsingsPuntVan, DhGePunt PlaatsingsPuntTot, double Rotatie, ref DhGeGeometrie DoelGeo)
        {

            if (MeterkastGeometrie != null)
            {

                //
                // Plaats meterkast
                //

                DhGePunt GewensteLokatie = PlaatsingsPuntVan;


                // alleen als de meterkast beschikbaar is...
                if (MeterkastGeometrie != null)
                {
                    // Get meterkast for definitions and models
                    DoelGeo.MergeDefinities(MeterkastGeometrie);

                    DhGeTransformatie HuidigeTransformatieOriginal = new DhGeTransformatie();
                    

                    // Change position


                    if (Rotatie != 0)
                    {
                        // The rotation about Z is applied before the translation, so the cupboard
                        // turns about its own origin and is then moved to the start point.
                        HuidigeTransformatieOriginal.RoteerZ(Rotatie);
                    }

                    if (GewensteLokatie != null)
                    {
                        HuidigeTransformatieOriginal.Verplaats(GewensteLokatie);
                    }



                    // Draw in model


                    DhGe3DVormvastePlaatsing Plaatsing = new DhGe3DVormvastePlaatsing((MeterkastGeometrie.Model3D[0] as DhGe3DVormvastePlaatsing).Code, HuidigeTransformatieOriginal);
                    Plaatsing.SchaalSet = new DhGeSchaalSet(true);

                    DoelGeo.Model3D.Add(Plaatsing);
                }
            }

            return new DhResultaat();
        }

        public DhResultaat MaakRuimte(List<DhStramienCel> CellenRuimte, DhGeGeometrie RuimteGeo, string RuimteNaam, ref DhGeGeometrie DoelGeo)
        {
            return new DhResultaat();
        }

        /// <summary>
        /// Returns a geometry that holds definitions but no model elements. The first planar
        /// placement with code SMARK-T4 is added while the definitions are merged and both cleanup
        /// calls run, and the model list is emptied afterwards.
        /// </summary>
        public static DhGeGeometrie HaalMarkeringDefinitiesOp(DhGeGeometrie GeometrieMetDefinities)
        {
            DhGeGeometrie MarkeringGeometrie = new DhGeGeometrie();

            var markering = GeometrieMetDefinities.Model3D
                .OfType<DhGe2DVlakvormigePlaatsing>()
                .FirstOrDefault(plaatsing => plaatsing.Code == "SMARK-T4");

            MarkeringGeometrie.Model3D.Add(markering);

            MarkeringGeometrie.MergeDefinities(GeometrieMetDefinities);
            MarkeringGeometrie.SchoonAfbeeldDefinitiesOp();
            MarkeringGeometrie.SchoonModelDefinitiesOp();
            MarkeringGeometrie.Model3D.Clear();

            return MarkeringGeometrie;
        }

        /// <summary>
        /// Appends concept constructions to the given list: one Ruimte entry per cell group not
        /// named &lt;leeg&gt;, then Ruimtevlak entries for wall and floor constructions. The list
        /// is only added to and never cleared.
        /// </summary>
        public DhResultaat DetermineRoomConstructions(List<DhIndelingConceptueleConstructie> ConceptueleConstructies)
        {
            DhStramienObject RoomIndeling = Stramien;

            List<DhStramienConstructie> StramienConstructies = new List<DhStramienConstructie>();

            foreach (DhStramienCelGroep RoomGroup in RoomIndeling.CelGroepen)
            {
                if (RoomGroup.Naam != "<leeg>")
                {
                    // Create concept room with number

                    DhIndelingConceptueleConstructie Room = new DhIndelingConceptueleConstructie();
                    Room.Categorie = "Ruimte";
                    Room.Naam = RoomGroup.Naam;

                    List<DhStramienCel> RoomCells = new List<DhStramienCel>();
                    RoomCells.AddRange(RoomIndeling.GeefGroepCellen(RoomGroup));


                    // Determine room surface
                    DhGeOppervlakken RoomOppervlakken = new DhGeOppervlakken();

                    // Each cell adds an axis-aligned rectangle at z 0, spanning its grid bounding
                    // box corners at ZMin. For example, adjacent cells 0..3000 and 3000..5000 in
                    // x, both 0..4000 in y, give two rectangles.
                    foreach (DhStramienCel roomCel in RoomCells)
                    {
                        DhStramienBoundingBox DSbb = roomCel.BepaalStramienBoundingBox();

                        DhGePunt GewensteLokatie2 = RoomIndeling.GeefStramienPuntLokatie(new DhStramienPunt(DSbb.XMin, DSbb.YMin, DSbb.ZMin));
                        DhGePunt GewensteLokatie3 = RoomIndeling.GeefStramienPuntLokatie(new DhStramienPunt(DSbb.XMax, DSbb.YMax, DSbb.ZMin));

                        DhGePunten points = new DhGePunten();
                        points.Add(new DhGePunt(GewensteLokatie2.x, GewensteLokatie2.y, 0));
                        points.Add(new DhGePunt(GewensteLokatie3.x, GewensteLokatie2.y, 0));
                        points.Add(new DhGePunt(GewensteLokatie3.x, GewensteLokatie3.y, 0));
                        points.Add(new DhGePunt(GewensteLokatie2.x, GewensteLokatie3.y, 0));
                        points.Add(new DhGePunt(GewensteLokatie2.x, GewensteLokatie2.y, 0));

                        DhGePolygoon RuimteVlakLijn = new DhGePolygoon(points);
                        RuimteVlakLijn.Sluit();
                        DhGeOppervlak RuimteVlakTemp = new DhGeOppervlak(RuimteVlakLijn);
                        RoomOppervlakken.Add(RuimteVlakTemp);

                    }

                    // The union of the cell rectangles is used as the room surface only when it is
                    // a single surface. In the example above, it becomes one 5000 by 4000
                    // rectangle. Disjoint cells give several surfaces, and the room is then added
                    // without a surface.
                    DhGeOppervlakken Rekenvlakken = DhGeOppervlak.BepaalVereniging(RoomOppervlakken);


                    if (Rekenvlakken.Count == 1)
                    {
                        Room.PlaatsingsOppervlak = Rekenvlakken[0];

                    }

                    ConceptueleConstructies.Add(Room);
                }
            }

            foreach (DhStramienConstructieGroep DhsConstructieGroep in RoomIndeling.ConstructieGroepen)
            {
                if (DhsConstructieGroep.Naam != "<leeg>")
                {
                    StramienConstructies.AddRange(RoomIndeling.GeefGroepConstructies(DhsConstructieGroep));
                    foreach (DhStramienConstructie DhsConstructieCel in StramienConstructies)
                    {

                        // The test checks the construction's own group name for wand and the
                        // current group's name for vloer. Matching constructions take the current
                        // group's name.
                        if (DhsConstructieCel.Groep.Naam.ToLower().Contains("wand") || DhsConstructieGroep.Naam.ToLower().Contains("vloer"))

                        {

                            DhsConstructieCel.Naam = DhsConstructieGroep.Naam;

                            DhGePunt GewensteLokatie = RoomIndeling.GeefStramienPuntLokatie(new DhStramienPunt(DhsConstructieCel.VanX, DhsConstructieCel.VanY, 0));
                            // The top point comes from grid z index 1 and then has its z forced to
                            // 2660. The plane's height therefore runs from the grid z at index 0
                            // up to 2660.
                            DhGePunt GewensteLokatieTot = RoomIndeling.GeefStramienPuntLokatie(new DhStramienPunt(DhsConstructieCel.Tot.x, DhsConstructieCel.Tot.y, 1));
                            GewensteLokatieTot.z = 2660;

                            int NormaalAs = DhsConstructieCel.Normaal;



                            // Create planes
                            DhGePunten points = new DhGePunten();
                            // The plane is drawn in the wall's own 2D frame: (y, z) for normal 0
                            // and (x, z) for normal 1. For example, a normal-1 wall from x 0 to
                            // 3000 with base z 0 gives the rectangle (0,0) to (3000,2660). Other
                            // normals leave the point list empty.
                            if (NormaalAs == 0)
                            {
                                points.Add(new DhGePunt(GewensteLokatie.y, GewensteLokatie.z, 0));
                                points.Add(new DhGePunt(GewensteLokatie.y, GewensteLokatieTot.z, 0));
                                points.Add(new DhGePunt(GewensteLokatieTot.y, GewensteLokatieTot.z, 0));
                                points.Add(new DhGePunt(GewensteLokatieTot.y, GewensteLokatie.z, 0));
                                points.Add(new DhGePunt(GewensteLokatie.y, GewensteLokatie.z, 0));
                            }
                            else if (NormaalAs == 1)
                            {
                                points.Add(new DhGePunt(GewensteLokatie.x, GewensteLokatie.z, 0));
                                points.Add(new DhGePunt(GewensteLokatie.x, GewensteLokatieTot.z, 0));
                                points.Add(new DhGePunt(GewensteLokatieTot.x, GewensteLokatieTot.z, 0));
                                points.Add(new DhGePunt(GewensteLokatieTot.x, GewensteLokatie.z, 0));
                                points.Add(new DhGePunt(GewensteLokatie.x, GewensteLokatie.z, 0));
                            }
                            DhGePolygoon PuntVlakLijn = new DhGePolygoon(points);
                            PuntVlakLijn.Sluit();
                            DhGeOppervlak PuntVlakTemp = new DhGeOppervlak(PuntVlakLijn);


                            DhIndelingConceptueleConstructie VlakLijn = new DhIndelingConceptueleConstructie();

                            VlakLijn.PlaatsingsOppervlak = PuntVlakTemp;
                            VlakLijn.Categorie = "Ruimtevlak";
                            VlakLijn.NaamInSjabloon = DhsConstructieCel.Naam;

                            ConceptueleConstructies.Add(VlakLijn);



                        }

                    }
                }
            }
            return new DhResultaat();
        }




        /// <summary>
        /// Uses only the first floor geometry. It calls the public overload once for each template
        /// construction group named exactly vloer. With an empty list, nothing is added.
        /// </summary>
        private DhResultaat MaakVloer(List<DhGeGeometrie> VloerenGeometrie, double DikteVloer,  ref DhGeGeometrie DoelGeo)
        {
            if (VloerenGeometrie.Count > 0)
            {
                DhGeGeometrie VloerGeometrieBron = VloerenGeometrie[0];
                DoelGeo.MergeDefinities(VloerGeometrieBron);

                for (int i = 0; i < IndelingSjabloonStramien.Stramien.ConstructieGroepen.Count; i++)
                {
                    if (IndelingSjabloonStramien.Stramien.ConstructieGroepen[i].Naam == "vloer")
                    {
                        List<DhStramienConstructie> VloerenConstructies = IndelingSjabloonStramien.Stramien.GeefGroepConstructies(IndelingSjabloonStramien.Stramien.ConstructieGroepen[i]);
                        MaakVloer(VloerenConstructies, VloerenGeometrie, DikteVloer, ref DoelGeo);
                    }
                }
            }


            return new DhResultaat();
        }

        /// <summary>
        /// The cell group named trap is taken from the template grid, and placement then uses the
        /// Stramien field's point locations.
        /// </summary>
        public DhResultaat MaakTrap(DhGeGeometrie TrapGeometrie, ref DhGeGeometrie DoelGeo)
        {
            DhStramienCelGroep TrapCelGroep = IndelingSjabloonStramien.Stramien.GeefCelGroep("trap");
            MaakTrapGeometrie(TrapCelGroep, TrapGeometrie, ref DoelGeo);
            return new DhResultaat();
        }


        /// <summary>
        /// Finds the first construction named meterkast for the start and end points, moves the
        /// start by half a wall thickness, and derives rotation and width. The later steps read
        /// that construction and its start point, so the template must contain it.
        /// </summary>
        private DhResultaat MaakMeterkast(DhDbObject RuimteGroepenObject, ref DhGeGeometrie DoelGeo)
        {
            List<DhStramienConstructie> Constructies = IndelingSjabloonStramien.Stramien.AlleConstructies;
            bool Clear = false;
            DhStramienConstructie ConstructieMeterkast = null;
            double MeterkastBreedte = 0;
            DhGePunt PlaatsingsPuntVan = null;
            DhGePunt PlaatsingsPuntTot = null;

            for (int i = 0; i < Constructies.Count && !Clear; i++)
            {
                DhStramienConstructie Constructie = Constructies[i];
                if (Constructie.Naam.Equals("meterkast"))
                {
                    ConstructieMeterkast = Constructie;

                    PlaatsingsPuntVan = IndelingSjabloonStramien.Stramien.GeefStramienPuntLokatie(Constructie.Van);
                    PlaatsingsPuntTot = IndelingSjabloonStramien.Stramien.GeefStramienPuntLokatie(Constructie.Tot);
                    Clear = true;
                }
            }

            bool Clear2 = false;


            DhStramienCelGroep VanafCelGroup = (DhStramienCelGroep)IndelingSjabloonStramien.Stramien.GeefCelGroep("Meterkast");
            List<DhStramienCel> VanafCelGroupCellen = IndelingSjabloonStramien.Stramien.GeefGroepCellen(VanafCelGroup);

            //Als een meterkast op dezelfde plek ligt als binnenwanden, wordt de offset berekend.

            List<DhStramienConstructie> VanafStramienConstructies = IndelingSjabloonStramien.Stramien.GeefCellenConstructies(VanafCelGroupCellen);

            // Only the first construction of the Meterkast cells that matches a placed wall shifts
            // the start. Both normals 0 and 1 add half the thickness to y.
            for (int j = 0; j < VanafStramienConstructies.Count; j++)
            {
                DhStramienConstructie DhsConstructieCel = VanafStramienConstructies[j];
                for (int q = 0; q < GeplaatsteObjecten.Count && !Clear2; q++)
                {
                    DhIndelingObject Object = GeplaatsteObjecten[q];
                    if (DhsConstructieCel.Naam.Equals(Object.ConstructieNaam))
                    {
                        if (DhsConstructieCel.Normaal == 0) { PlaatsingsPuntVan.y += (Object.Dikte / 2); } else if (DhsConstructieCel.Normaal == 1) { PlaatsingsPuntVan.y += (Object.Dikte / 2); }
                        Clear2 = true;
                    }
                }
            }

            double rotatie = 0;

            // Normal 0 turns the cupboard a quarter turn, π/2 about Z. Other normals leave it
            // unrotated.
            if (ConstructieMeterkast.Normaal == 0)
            {
                rotatie = Math.PI / 2;

            }

            // The width is measured after the shift. For example, with normal 0, a start y of 0
            // shifted by 50 for a 100 wall and an end y of 1200 give a width of 1150.
            if (ConstructieMeterkast.Normaal == 0)
            {
                MeterkastBreedte = PlaatsingsPuntTot.y - PlaatsingsPuntVan.y;
            }
            else if (ConstructieMeterkast.Normaal == 1)
            {
                MeterkastBreedte = PlaatsingsPuntTot.x - PlaatsingsPuntVan.x;
            }

            DhGeGeometrie MeterkastGeometrie = null;
            // The width is written into the cupboard object's breedte item before its geometry is
            // read.
            HaalMeterkastGeometrieOp(RuimteGroepenObject, "meterkast", MeterkastBreedte, ref MeterkastGeometrie);
            MaakMeterkastGeometrie(MeterkastGeometrie, PlaatsingsPuntVan, PlaatsingsPuntTot, rotatie, ref DoelGeo);

            return new DhResultaat();
        }



        /// <summary>
        /// Handles only cell groups whose lower-case name contains ruimte followed by a space. The
        /// build item is looked up by the group name, and the room name may be replaced by the name
        /// stored on the found object.
        /// </summary>
        private DhResultaat MaakRuimtesGeometrie(ref DhGeGeometrie DoelGeo)
        {


            foreach (DhStramienCelGroep DhsCelGroep in IndelingSjabloonStramien.Stramien.CelGroepen)
            {
                if (DhsCelGroep.Naam.ToLower().Contains("ruimte "))
                {

                    // Stap 1: Bepaal stramiencellen die tot de ruimte behoren
                    List<DhStramienCel> RuimteCellen = IndelingSjabloonStramien.Stramien.GeefGroepCellen(DhsCelGroep);


                    // Stap 2: Haal ruimte geometrie op

                    DhGeGeometrie RuimteGeometrie = null;

                    string ObjectNaam = DhsCelGroep.Naam;
                    string RuimteNaam = DhsCelGroep.Naam;

                    DhDbObject RuimteObject = null;

                    HaalOpbouwGeometrieRuimteOp(RuimteGroepenObject, ObjectNaam, ref RuimteObject, ref RuimteGeometrie, ref RuimteNaam);
                    MaakRuimte(RuimteCellen, RuimteGeometrie, RuimteNaam, ref DoelGeo);

                }
            }



            return new DhResultaat();
        }


        /// <summary>
        /// Uses the same group filter and lookup as MaakRuimtesGeometrie, then passes VH as the
        /// height for each room's calculation planes.
        /// </summary>
        private DhResultaat MaakRuimtesRekenvlakken(ref DhGeGeometrie DoelGeo)
        {


            foreach (DhStramienCelGroep DhsCelGroep in IndelingSjabloonStramien.Stramien.CelGroepen)
            {
                if (DhsCelGroep.Naam.ToLower().Contains("ruimte "))
                {

                    // Stap 1: Bepaal stramiencellen die tot de ruimte behoren
                    List<DhStramienCel> RuimteCellen = IndelingSjabloonStramien.Stramien.GeefGroepCellen(DhsCelGroep);


                    // Stap 2: Haal ruimte geometrie op

                    DhGeGeometrie RuimteGeometrie = null;

                    string ObjectNaam = DhsCelGroep.Naam;
                    string RuimteNaam = DhsCelGroep.Naam;

                    DhDbObject RuimteObject = null;

                    HaalOpbouwGeometrieRuimteOp(RuimteGroepenObject, ObjectNaam, ref RuimteObject, ref RuimteGeometrie, ref RuimteNaam);
                    MaakRuimteRekenVlakken(RuimteCellen, RuimteGeometrie, RuimteNaam, VH, ref DoelGeo);

                }
            }



            return new DhResultaat();
        }

        /// <summary>
        /// Builds a floor outline from the grid bounding box of the given constructions at ZMin,
        /// with its four corners in order. Each qualifying planar definition of the first floor
        /// geometry is then laid over that outline.
        /// </summary>
        public DhResultaat MaakVloer(List<DhStramienConstructie> VloerenConstructies, List<DhGeGeometrie> VloerenGeometrie, double DikteVloer, ref DhGeGeometrie DoelGeo)
        {
            DhGeGeometrie vloer = VloerenGeometrie[0];

            DhGeGeometrie VloerGeometrieBron = vloer;
            DoelGeo.MergeDefinities(VloerGeometrieBron);

            DhStramienBoundingBox StramienBBVloer = Stramien.BepaalStramienBoundingBox(VloerenConstructies);

            // Ga vanuit vloerstramienpunt naar vloerpunt
            DhGePunt GewensteLokatie2 = Stramien.GeefStramienPuntLokatie(new DhStramienPunt(StramienBBVloer.XMin, StramienBBVloer.YMin, StramienBBVloer.ZMin));

            DhGePunt GewensteLokatie3 = Stramien.GeefStramienPuntLokatie(new DhStramienPunt(StramienBBVloer.XMax, StramienBBVloer.YMin, StramienBBVloer.ZMin));
            DhGePunt GewensteLokatie4 = Stramien.GeefStramienPuntLokatie(new DhStramienPunt(StramienBBVloer.XMax, StramienBBVloer.YMax, StramienBBVloer.ZMin));
            DhGePunt GewensteLokatie5 = Stramien.GeefStramienPuntLokatie(new DhStramienPunt(StramienBBVloer.XMin, StramienBBVloer.YMax, StramienBBVloer.ZMin));

            DhGePunten np = new DhGePunten();
            np.Add(GewensteLokatie2);
            np.Add(GewensteLokatie3);
            np.Add(GewensteLokatie4);
            np.Add(GewensteLokatie5);
            
            DhGePolygoon rvlp = new DhGePolygoon(np);
        
            rvlp.Sluit();

            DhGeOppervlak RuimteVlak = new DhGeOppervlak(rvlp);


            // ToList snapshots the fixed-shape placements. Codes starting with 0ON are skipped, as
            // in MaakSchil.
            foreach (DhGeElement GeometrieElement in vloer.Model2D5.Where(x => x is DhGe3DVormvastePlaatsing).ToList())
            {
                string FrameNaam = ((DhGe3DVormvastePlaatsing)GeometrieElement).Code;

             
                if (!FrameNaam.StartsWith("0ON"))
                {
                    string GebruikFrameNaam = FrameNaam;

                    DhGeCadCode.SchillenEnum wijer = DhGeCadCode.SchillenEnum.AanzichtSchil;

                   
                    // When a '|' occurs after the first character, the single character just
                    // before it is replaced by the projection code for AanzichtSchil. For example,
                    // AB|C has pos 2, so A is kept, the code is inserted, and |C follows.
                    int pos = GebruikFrameNaam.IndexOf('|');

                    if (pos > 0)
                    {
                        string wijerteken = DhGeCadCode.GeefProjectieTypeCode(wijer);
                        GebruikFrameNaam = GebruikFrameNaam.Substring(0, pos - 1) + wijerteken + GebruikFrameNaam.Substring(pos);
                    }
                
                    // Only definitions that are 2D planar ones are placed, and any other kind of
                    // definition is skipped. The placed elements are added to the target's 3D
                    // model.
                    DhGe2DVlakvormigeDefinitie de = VloerGeometrieBron.ModelDefinities[GebruikFrameNaam] as DhGe2DVlakvormigeDefinitie;


                    if (de != null)
                    {
                        DhGeElementen geometry = de.PlaatsAlsOppervlak(DoelGeo, RuimteVlak);   
                        DoelGeo.Model3D.AddRange(geometry);
                    }
                }
               
             
            }
            
            return new DhResultaat();


        }

        //
        // Specifieke hulp functies
        //


        //
        // Geef de Geveldeelgeometrie op.
        //


        public static DhResultaat GeefGeveldeelInstantieGeometrie(
            List<DhGeGeometrie> KozijnenGeometrie,
            DhGePunten KozijnenPlaatsingen,
            DhGeGeometrie WandGeo,
            List<string> KozijnenVerwijzingen,
            double Lengte,
            double Hoogte,
            ref DhGeGeometrie DhgGevelDeel)
        {
            // Starts as a failed result, which is what is returned if an exception occurs before
            // Parametriseer assigns a result. Exceptions are caught and discarded.
            DhResultaat Resultaat = new DhResultaat(false);
            // A shared template geometry from DhIndelingDeelTestData serves as the source for
            // every facade part.
            DhGeGeometrie Sjabloon = DhIndelingDeelTestData.GevelDeelSjabloon;

            // waarden die nodig zijn voor de parametrisatie van het dhgevledeel
            DhGeGeometrie par = new DhGeGeometrie();
            try
            {
                // The copy's parameters receive breedte and hoogte. When a parameter is missing,
                // it is also added to the shared template, so later calls find it there and only
                // update the copy.
                par.Parameters = (DhGeParameters)Sjabloon.Parameters.Copy();

                if (par.Parameters["breedte"] == null)
                {
                    par.Parameters.Add(new DhGeParameter("breedte", eItemWaardeType.DhDouble, Lengte));
                    Sjabloon.Parameters.Add(new DhGeParameter("breedte", eItemWaardeType.DhDouble, Lengte));
                }
                else if (par.Parameters["breedte"] != null)
                {
                    par.Parameters["breedte"].Waarde = Lengte;


                }

                if (par.Parameters["hoogte"] == null)
                {
                    par.Parameters.Add(new DhGeParameter("hoogte", eItemWaardeType.DhDouble, Hoogte));
                    Sjabloon.Parameters.Add(new DhGeParameter("hoogte", eItemWaardeType.DhDouble, Hoogte));
                }
                else if (par.Parameters["hoogte"] != null)
                {
                    par.Parameters["hoogte"].Waarde = Hoogte;
                }


                Resultaat = par.Parametriseer(Sjabloon);



            }
            catch (Exception)
            {

            }

            // par is created above and never reassigned, so this always hands out the parametrised
            // copy, even after a caught exception.
            if (par != null)
            {
                DhgGevelDeel = par;

            }
            return Resultaat;
        }





        //
        // Haal gevel objecten op
        // 

        public static DhResultaat HaalOpbouwGeometrieWandEnKozijnOp(DhDbObject OuderObject, string Naam, ref DhGeGeometrie GeometrieWand, ref DhGeGeometrie GeometrieKozijn, ref double WandDikte)
        {
            // Only the first build item whose name contains Naam, ignoring case, is used. For each
            // related id, its object becomes the wall. Inside that object, a standaard
            // materialisatie item redirects the wall to its last related object, and a
            // binnenkozijn item gives the frame from its last related object.
            DhDbObject wand_d_model = null;
            DhDbObject kozijn_d_model = null;

            foreach (DhItemOpbouw ItOb in OuderObject.GeefOpbouwItems())
            {
                if (wand_d_model == null && ItOb.Naam.ToLower().Contains(Naam.ToLower()))
                {
                    DhRelatie rel = ItOb.Relatie;

                    if (rel != null)
                    {
                        for (int i = 0; i < rel.Count; i++)
                        {
                            Guid g = rel[i];

                            wand_d_model = ItOb.Model[g];

                            // foreach evaluates the collection once, so reassigning wand_d_model
                            // inside the loop does not change which items are iterated.
                            foreach (DhItemOpbouw ItOb2 in wand_d_model.GeefOpbouwItems())
                            {
                                if (ItOb2.Naam.ToLower().Contains("Standaard materialisatie".ToLower()))

                                {
                                    DhRelatie rel2 = ItOb2.Relatie;
                                    if (rel2 != null)
                                    {
                                        for (int j = 0; j < rel2.Count; j++)
                                        {
                                            Guid g2 = rel2[j];
                                            wand_d_model = ItOb2.Model[g2];
                                        }
                                    }
                                }

                                if (ItOb2.Naam.ToLower().Contains("binnenkozijn".ToLower()))
                                {
                                    DhRelatie rel2 = ItOb2.Relatie;

                                    if (rel2 != null)
                                    {
                                        for (int j = 0; j < rel2.Count; j++)
                                        {
                                            Guid g2 = rel2[j];
                                            kozijn_d_model = ItOb2.Model[g2];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //wand ophalen
            if (wand_d_model != null)
            {
                // Reads the Geometry property first and falls back to Geometry1 when that yields
                // no geometry. The frame is read the same way below.
                DhItem Item = wand_d_model.Items[GalreLin.Property.Geometry(wand_d_model)];

                if (Item != null)
                {
                    GeometrieWand = Item.Waarde as DhGeGeometrie;
                }
                // contro of wel iets gekregen is. als niet is het waarschilijk 3d geometrie en andere formule nodig
                if (GeometrieWand == null)
                {
                    DhItem Item1 = wand_d_model.Items[GalreLin.Property.Geometry1(wand_d_model)];
                    if (Item1 != null)
                    {
                        GeometrieWand = Item1.Waarde as DhGeGeometrie;
                    }
                }

                //wanddikte pakken
                DhItem wand_dikte = wand_d_model.Items["dikte"];

                if (wand_dikte != null)
                {
                    if (wand_dikte.Waarde != null)
                    {
                        // The dikte value is unboxed directly, so it must be a boxed double.
                        // Without the item, the caller's thickness stays as it was.
                        WandDikte = (double)wand_dikte.Waarde;
                    }
                }
            }

            //kozijn ophalen

            if (kozijn_d_model != null)
            {
                DhItem Item = kozijn_d_model.Items[GalreLin.Property.Geometry(kozijn_d_model)];

                if (Item != null)
                {
                    GeometrieKozijn = Item.Waarde as DhGeGeometrie;
                }
                // same as wall
                if (GeometrieKozijn == null)
                {
                    DhItem Item1 = kozijn_d_model.Items[GalreLin.Property.Geometry1(kozijn_d_model)];
                    if (Item1 != null)
                    {
                        GeometrieKozijn = Item1.Waarde as DhGeGeometrie;
                    }

                }
            }

            return new DhResultaat();
        }

        /// <summary>
        /// Uses the first build item whose name contains ObjectNaam, ignoring case, and takes the
        /// last object among its relations. When nothing is found, all ref arguments are left
        /// untouched.
        /// </summary>
        public static DhResultaat HaalOpbouwGeometrieRuimteOp(DhDbObject OuderObject, string ObjectNaam, ref DhDbObject RuimteObject, ref DhGeGeometrie OpbouwGeometrie, ref string RuimteNaam)
        {
            DhDbObject RuimteObjectIntern = null;

            foreach (DhItemOpbouw ItOb in OuderObject.GeefOpbouwItems())
            {
                if (RuimteObjectIntern == null && ItOb.Naam.ToLower().Contains(ObjectNaam.ToLower()))
                {
                    DhRelatie rel = ItOb.Relatie;

                    if (rel != null)
                    {
                        for (int i = 0; i < rel.Count; i++)
                        {
                            Guid g = rel[i];

                            RuimteObjectIntern = ItOb.Model[g];

                           
                        }
                    }
                }
            }

            //Geometrie ophalen
            if (RuimteObjectIntern != null)
            {
                DhItem Item = RuimteObjectIntern.Items[GalreLin.Property.Geometry(RuimteObjectIntern)];

                if (Item != null)
                {
                    OpbouwGeometrie = Item.Waarde as DhGeGeometrie;
                }
         
                if (OpbouwGeometrie == null)
                {
                    DhItem Item1 = RuimteObjectIntern.Items[GalreLin.Property.Geometry1(RuimteObjectIntern)];
                    if (Item1 != null)
                    {
                        OpbouwGeometrie = Item1.Waarde as DhGeGeometrie;
                    }
                }

                // Ruimtenaam uit het object halen

                DhItem RuimteNaamItem = RuimteObjectIntern.Items[GalreLin.Property.Name(RuimteObjectIntern)];
                if (RuimteNaamItem != null)
                {
                    if (RuimteNaamItem.Waarde != null)
                    {
                        // The room name is replaced only when the object carries a non-null name
                        // value. A value that is not a string becomes null through the as cast.
                        RuimteNaam = RuimteNaamItem.Waarde as String;
                    }
                }

                RuimteObject = RuimteObjectIntern;

            }
            return new DhResultaat();
        }


        /// <summary>
        /// Visits every related object of every build item and adds the geometry of each one whose
        /// name contains vloer. Geometries are appended to the list the caller passes in.
        /// </summary>
        public static DhResultaat HaalVloerenGeometrieOp(DhDbObject RuimtescheiderObject, string ObjectNaam, ref List<DhGeGeometrie> VloerenGeometrie, ref double VloerDikte)
        {
            DhDbObject VloerObject = null;

            foreach (DhItemOpbouw ItOb in RuimtescheiderObject.GeefOpbouwItems())
            {
                DhRelatie rel = ItOb.Relatie;
                if (rel != null)
                {
                    for (int i = 0; i < rel.Count; i++)
                    {
                        Guid g = rel[i];

                        VloerObject = ItOb.Model[g];

                        if (VloerObject.Naam.ToLower().Contains("vloer"))
                        {
                            DhItem Item = VloerObject.Items[GalreLin.Property.Geometry(VloerObject)];

                            if (Item != null)
                            {
                                DhGeGeometrie VloergroepGeometrie = Item.Waarde as DhGeGeometrie;
                                if (VloergroepGeometrie != null)
                                {
                                    VloerenGeometrie.Add(VloergroepGeometrie);
                                }
                            }
                        }
                    }
                }
            }
            //vloer ophalen
            if (VloerObject != null)
            {
                DhItem Item = VloerObject.Items[GalreLin.Property.Geometry(VloerObject)];

                if (Item != null)
                {
                    DhGeGeometrie VloerGeometrie = Item.Waarde as DhGeGeometrie;
                    if (VloerGeometrie != null)
                    {

                        VloerenGeometrie.Add(VloerGeometrie);
                    }
                }

                DhItem vloer_dikte = VloerObject.Items["dikte"];

                if (vloer_dikte != null)
                {
                    VloerDikte = (double)vloer_dikte.Waarde;
                }

            }
            return new DhResultaat();
        }


        /// <summary>
        /// Looks two relation levels deep for objects whose lower-case name contains Naam. Naam
        /// itself is not lowered, so it should be given in lower case to match. Each match gets
        /// fixed values for inbouwlengte, draairichting and hoogte, converted from text by item
        /// type, before its geometry is read, and the last match wins.
        /// </summary>
        public static DhResultaat HaalTrapGeometrieOp(DhDbObject RuimteGroepenObject, string Naam, double VerdiepingsHoogte, ref DhGeGeometrie TrapGeometrie)
        {

            foreach (DhItemOpbouw ItOb in RuimteGroepenObject.GeefOpbouwItems())
            {
                DhRelatie rel = ItOb.Relatie;
                if (rel != null)
                {
                    for (int i = 0; i < rel.Count; i++)
                    {
                        Guid g = rel[i];

                        DhDbObject TrapObject = ItOb.Model[g];

                        if (TrapObject != null)
                        {


                            foreach (DhItemOpbouw TrapObjectItemOpbouw in TrapObject.GeefOpbouwItems())
                            {
                                DhRelatie trapobjectrelatie = TrapObjectItemOpbouw.Relatie;
                                if (trapobjectrelatie != null)
                                {
                                    for (int j = 0; j < trapobjectrelatie.Count; j++)
                                    {
                                        Guid h = trapobjectrelatie[j];

                                        DhDbObject ObjectOpbouw = TrapObjectItemOpbouw.Model[h];

                                        if (ObjectOpbouw != null && ObjectOpbouw.Naam.ToLower().Contains(Naam))
                                        {
                                            DhItem InbouwItem = ObjectOpbouw.Items["inbouwlengte"];

                                            if (InbouwItem != null)
                                            {
                                                InbouwItem.Waarde = DhWaarde.WaardeFromString(InbouwItem.WaardeType, "2060");
                                            }

                                            DhItem Trap_draairichtingItem = ObjectOpbouw.Items["draairichting"];

                                            if (Trap_draairichtingItem != null)
                                            {
                                                Trap_draairichtingItem.Waarde = DhWaarde.WaardeFromString(Trap_draairichtingItem.WaardeType, "rechts");
                                            }

                                            DhItem Trap_hoogteItem = ObjectOpbouw.Items["hoogte"];

                                            if (Trap_hoogteItem != null)
                                            {
                                                Trap_hoogteItem.Waarde = DhWaarde.WaardeFromString(Trap_hoogteItem.WaardeType, "2800");
                                            }

                                            DhItem TrapItem = ObjectOpbouw.Items[GalreLin.Property.Geometry(TrapObject)];

                                            if (TrapItem != null)
                                            {
                                                DhGeGeometrie TrapGeoBron = TrapItem.Waarde as DhGeGeometrie;
                                                if (TrapGeoBron != null)
                                                {
                                                    TrapGeometrie = TrapGeoBron;
                                                }
                                            }

                                        }
                                    }
                                }
                            }

                        }


                    }
                }



            }
            return new DhResultaat();
        }


        /// <summary>
        /// Walks the same two relation levels as HaalTrapGeometrieOp, matching lower-case object
        /// names against Naam. On each match, breedte is set to the given width and marked as
        /// changed before the geometry item is read, so the last match's geometry is returned.
        /// </summary>
        public static DhResultaat HaalMeterkastGeometrieOp(DhDbObject RuimteGroepenObject, string Naam, double Breedte, ref DhGeGeometrie MeterkastGeometrie)
        {

            foreach (DhItemOpbouw ItOb in RuimteGroepenObject.GeefOpbouwItems())
            {
                DhRelatie rel = ItOb.Relatie;
                if (rel != null)
                {
                    for (int i = 0; i < rel.Count; i++)
                    {
                        Guid g = rel[i];

                        DhDbObject MeterkastObject = ItOb.Model[g];

                        if (MeterkastObject != null)
                        {

                            foreach (DhItemOpbouw MeterkastItemOpbouw in MeterkastObject.GeefOpbouwItems())
                            {
                                DhRelatie meterkastobjectietkotrelatie = MeterkastItemOpbouw.Relatie;
                                if (meterkastobjectietkotrelatie != null)
                                {
                                    for (int j = 0; j < meterkastobjectietkotrelatie.Count; j++)
                                    {
                                        Guid h = meterkastobjectietkotrelatie[j];

                                        DhDbObject ObjectOpbouw = MeterkastItemOpbouw.Model[h];

                                        if (ObjectOpbouw != null && ObjectOpbouw.Naam.ToLower().Contains(Naam))
                                        {
                                            DhItem MeterkastIetKotItem = ObjectOpbouw.Items["breedte"];

                                            if (MeterkastIetKotItem != null)
                                            {
                                                MeterkastIetKotItem.Waarde = Breedte;
                                                MeterkastIetKotItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                            }

                                            DhItem MeterkastItem = ObjectOpbouw.Items[GalreLin.Property.Geometry(ObjectOpbouw)];

                                            if (MeterkastItem != null)
                                            {
                                                DhGeGeometrie MeterkastGeoBron = MeterkastItem.Waarde as DhGeGeometrie;
                                                if (MeterkastGeoBron != null)
                                                {
                                                    MeterkastGeometrie = MeterkastGeoBron;
                                                }
                                            }

                                        }
                                    }
                                }
                            }

                        }


                    }
                }



            }

            return new DhResultaat();
        }

    }

}
