/*
 * Builds the front frame, the facade part and the saddle roof of a dormer into a given geometry.
 * MaakVoorzijde creates four frame strips (bottom, top, left, right) as flat placements and copies
 * them into the geometry and its floor-plan section. It adds a kinked seal along the left and
 * right strips, then sizes the facade-part model to the window frame, shifts it beside the frame
 * and merges its models and sections in. MaakZadelDak turns four gutter-height corners into roof
 * edges, lets the roof engine compute inner and outer roof planes, and builds each package layer
 * as a blend between polygons cut by geefPolylijnSnede. Both methods fill and return the same
 * GeoIn object they receive.
 */
namespace Stramien.Dakkapel
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using LorsaLin;
    using DhDaken;
    using DhGeometrie;
    using DhGeometrieBewerkingen;
    using TelroRix;
    using DhObject;
    using LantaLio;
    using Stramien.Gevel;
    using DhDakVlak = DhDaken.DhDakVlak;
    using Stramien.Ruimte;

    /// <summary>
    /// Dakkapel object waarmee een 3D model kan worden gemaakt.
    /// </summary>
    public partial class DhDakkapel
    {
        /// <summary>Maakt voorzijde in het geval van Geveldakkapel Links</summary>
        /// <param name="Naam">Naam van de plaatsing</param>
        /// <param name="GeoIn">Gegeven geometrie</param>
        /// <param name="Transformeren">Uitgangssituatie is transformatie=True</param>
        /// <returns>Vlakvormige plaatsing met de gegeven parameters.</returns>
        private DhGe2DVlakvormigePlaatsing MaakVoorFrameLinks(string Naam, DhGeGeometrie GeoIn, bool Transformeren)
        {
            // Registers the base definition for this placement under Naam before the strip
            // geometry is built.
            this.MaakBasisDefinitieVlakVormigVlak(Naam, GeoIn, this.colFrame);
            // The strip width is whichever is larger, the left wall shell or the left connection's
            // length or width. For example, a shell of 120 and a connection width of 90 give d =
            // 120.
            double d = Math.Max(this.DakkapelWandLinks.SchilDikte, this.DakkapelGeveldeelFrame.Aansluitinglinks.LengteOfBreedte);

            DhGePunten lijn = new DhGePunten();

            // With Transformeren the strip is laid out along +y from the left front bottom and top
            // frame points, and is rotated into place below. Without it, the strip is laid out
            // along +x and lifted directly.
            if (Transformeren)
            {
                lijn.Add(this.m_PuntenGevelFrame.LVO);
                lijn.Add(this.m_PuntenGevelFrame.LVB);
                lijn.Add(this.m_PuntenGevelFrame.LVB + new DhGePunt(0, d, 0));
                lijn.Add(this.m_PuntenGevelFrame.LVO + new DhGePunt(0, d, 0));
            }
            else
            {
                // Lifts all four corners by half the connection's shell thickness, so the strip,
                // which has that thickness as its height, is centred on the frame points in z.
                var dpunt = new DhGePunt(0, 0, this.DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte / 2);
                lijn.Add(this.m_PuntenGevelFrame.LVO + dpunt);
                lijn.Add(this.m_PuntenGevelFrame.LVB + dpunt);
                lijn.Add(this.m_PuntenGevelFrame.LVB + new DhGePunt(d, 0, 0) + dpunt);
                lijn.Add(this.m_PuntenGevelFrame.LVO + new DhGePunt(d, 0, 0) + dpunt);
            }

            DhGePolylijn links = new DhGePolylijn(lijn);
            // Closing the polyline makes the four corners one bounded outline for the surface.
            links.Sluit();

            DhGeOppervlak oppLinks = new DhGeOppervlak(new DhGePolygoon(links));
            DhGe2DVlakvormigePlaatsing links2DVlakvorm = new DhGe2DVlakvormigePlaatsing(Naam, oppLinks, new DhGeSchaalSet(true));
            // The lower bound is 0 and the upper bound is the full shell thickness. The strip's
            // thickness is therefore measured from its base plane.
            links2DVlakvorm.HoogteInfo = new DhGeHoogteInfo(0, this.DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte); // Dikte = hoogte in basisvlak-z-richting

            // Rotation comes before translation, about the global origin. The half-thickness lift
            // in z is added afterwards, so the rotation does not move it.
            if (Transformeren)
            {
                DhGeTransformatie rot = new DhGeTransformatie();
                rot.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
                links2DVlakvorm.Transformeer(rot);
                DhGeTransformatie trans = new DhGeTransformatie();
                trans.Verplaats(new DhGePunt(0, 0, this.DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte / 2));
                links2DVlakvorm.Transformeer(trans);
            }

            return links2DVlakvorm;
        }

        /// <summary>Maakt voorzijde in het geval van Geveldakkapel Rechts</summary>
        /// <param name="Naam">Naam van de plaatsing</param>
        /// <param name="GeoIn">Gegeven geometrie</param>
        /// <param name="Transformeren">Uitgangssituatie is transformatie=True</param>
        /// <returns>Vlakvormige plaatsing met de gegeven parameters.</returns>
        private DhGe2DVlakvormigePlaatsing MaakVoorFrameRechts(string Naam, DhGeGeometrie GeoIn, bool Transformeren)
        {
            this.MaakBasisDefinitieVlakVormigVlak(Naam, GeoIn, this.colFrame);
            // Same width rule as the left side, using the right wall and the right connection.
            double d = Math.Max(this.DakkapelWandRechts.SchilDikte, this.DakkapelGeveldeelFrame.Aansluitingrechts.LengteOfBreedte);

            DhGePunten lijn = new DhGePunten();

            if (Transformeren)
            {
                lijn.Add(this.m_PuntenGevelFrame.RVO);
                lijn.Add(this.m_PuntenGevelFrame.RVB);
                // The right strip is built toward -y, the mirror of the left strip's +y.
                lijn.Add(this.m_PuntenGevelFrame.RVB - new DhGePunt(0, d, 0));
                lijn.Add(this.m_PuntenGevelFrame.RVO - new DhGePunt(0, d, 0));
            }
            else
            {
                // Besides the half-thickness lift in z, the corners are also shifted in y by the
                // full shell thickness of the right connection.
                var dpunt = new DhGePunt(0, this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte / 2);
                lijn.Add(this.m_PuntenGevelFrame.RVO + dpunt);
                lijn.Add(this.m_PuntenGevelFrame.RVB + dpunt);
                lijn.Add(this.m_PuntenGevelFrame.RVB - new DhGePunt(d, 0, 0) + dpunt);
                lijn.Add(this.m_PuntenGevelFrame.RVO - new DhGePunt(d, 0, 0) + dpunt);
            }

            DhGePolylijn rechts = new DhGePolylijn(lijn);
            rechts.Sluit();

            DhGeOppervlak oppLinks = new DhGeOppervlak(new DhGePolygoon(rechts));
            DhGe2DVlakvormigePlaatsing rechts2DVlakvorm = new DhGe2DVlakvormigePlaatsing(Naam, oppLinks, new DhGeSchaalSet(true));
            rechts2DVlakvorm.HoogteInfo = new DhGeHoogteInfo(0, this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte); // Dikte = hoogte in basisvlak-z-richting

            if (Transformeren)
            {
                // Same rotate-then-translate order as the left side. Here the translation also
                // carries the y shift by the shell thickness, matching the non-transformed branch.
                DhGeTransformatie rot = new DhGeTransformatie();
                rot.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
                rechts2DVlakvorm.Transformeer(rot);

                DhGeTransformatie trans = new DhGeTransformatie();
                trans.Verplaats(new DhGePunt(0, this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte / 2));
                rechts2DVlakvorm.Transformeer(trans);
            }

            return rechts2DVlakvorm;
        }

        private DhGeGeometrie MaakVoorzijde(DhGeGeometrie GeoIn, bool Transformeren)
        {
            // Maak het frame:

            // 1. Onder:
            DhGe2DVlakvormigePlaatsing OnderFrame2DVlakvorm = this.MaakVoorFrameOnder("VoorFrameOnder", GeoIn, Transformeren);
            // GeoOnder, GeoBoven, GeoLinks and GeoRechts all refer to GeoIn itself. Every frame
            // piece therefore accumulates in one geometry, and the method returns that geometry.
            DhGeGeometrie GeoOnder = GeoIn;
            // A null placement from the bottom-frame builder skips its copy and floor-plan entry,
            // and the other pieces are still built.
            if (OnderFrame2DVlakvorm != null)
            {
                this.Kopieer3DModelAlsVlakvormigePlaatsing(GeoOnder, this.DakkapelGeveldeelFrame.Onderaansluiting.Geometrie, OnderFrame2DVlakvorm, false);
                this.VoegVlakvormigePlaatsingToeAanSnede(OnderFrame2DVlakvorm, GeoOnder.Snedes[SnedeType.Plattegrond]);
            }

            // 2. Boven:
            DhGe2DVlakvormigePlaatsing BovenFrame2DVlakvorm = this.MaakVoorFrameBoven("VoorFrameBoven", GeoIn, Transformeren);
            DhGeGeometrie GeoBoven = GeoIn;
            if (BovenFrame2DVlakvorm != null)
            {
                this.Kopieer3DModelAlsVlakvormigePlaatsing(GeoBoven, this.DakkapelGeveldeelFrame.Bovenaansluiting.Geometrie, BovenFrame2DVlakvorm, false);
                this.VoegVlakvormigePlaatsingToeAanSnede(BovenFrame2DVlakvorm, GeoBoven.Snedes[SnedeType.Plattegrond]);
            }

            // 3. Links:
            DhGe2DVlakvormigePlaatsing LinksFrame2DVlakvorm = this.MaakVoorFrameLinks("VoorFrameLinks", GeoIn, Transformeren);
            DhGeGeometrie GeoLinks = GeoIn;
            if (LinksFrame2DVlakvorm != null)
            {
                this.Kopieer3DModelAlsVlakvormigePlaatsing(GeoLinks, this.DakkapelGeveldeelFrame.Aansluitinglinks.Geometrie, LinksFrame2DVlakvorm, false);
                this.VoegVlakvormigePlaatsingToeAanSnede(LinksFrame2DVlakvorm, GeoLinks.Snedes[SnedeType.Plattegrond]);
                // The outline of the placed strip is read back in global coordinates, so the seal
                // follows the strip's final position after any rotation or lift.
                var p = LinksFrame2DVlakvorm.GlobaalOppervlak.Buitenkant as DhGePolylijn;
                var lijnpunten = p.PolylijnPunten;

                // Voeg geknikte afdichting toe
                var pnts = new DhGePunten();
                // Points 3 and 4 of the strip outline define the edge along which the seal is
                // placed as a line placement in the cross-section.
                pnts.Add(lijnpunten[3]);
                pnts.Add(lijnpunten[4]);
                this.Kopieer3DModelAlsLijnvormigePlaatsing(GeoLinks, this.DakkapelGeveldeelFrame.Aansluitinglinks.Geometrie, pnts, GeoLinks.Snedes[SnedeType.Doorsnede], false);
            }

            // 4. Rechts:
            DhGe2DVlakvormigePlaatsing RechtsFrame2DVlakvorm = this.MaakVoorFrameRechts("VoorFrameRechts", GeoIn, Transformeren);
            DhGeGeometrie GeoRechts = GeoIn;
            if (RechtsFrame2DVlakvorm != null)
            {
                this.Kopieer3DModelAlsVlakvormigePlaatsing(GeoRechts, this.DakkapelGeveldeelFrame.Aansluitingrechts.Geometrie, RechtsFrame2DVlakvorm, false);
                this.VoegVlakvormigePlaatsingToeAanSnede(RechtsFrame2DVlakvorm, GeoRechts.Snedes[SnedeType.Plattegrond]);
                var p = RechtsFrame2DVlakvorm.GlobaalOppervlak.Buitenkant as DhGePolylijn;
                var lijnpunten = p.PolylijnPunten;

                // Voeg geknikte afdichting toe
                var pnts = new DhGePunten();
                pnts.Add(lijnpunten[3]);
                pnts.Add(lijnpunten[4]);
                this.Kopieer3DModelAlsLijnvormigePlaatsing(GeoRechts, this.DakkapelGeveldeelFrame.Aansluitingrechts.Geometrie, pnts, GeoRechts.Snedes[SnedeType.Doorsnede], false);
            }

            // The frame width is the distance between the frame's left and right bottom points. It
            // is used as the facade part's width.
            double orientHoekL = Math.Abs(this.m_PuntenKozijn.LO.Afstand(this.m_PuntenKozijn.RO));
            // Fixed offset of -25 applied to the facade part's position, on the axis across the
            // frame.
            double kwartosteenX = -25;
            DhGeGeometrie modGeo = null;
            double geveldeelBreedte = orientHoekL;
            // Height is the z difference between the frame's right top and right bottom points.
            // For example, 2400 and 900 give 1500.
            double geveldeelHoogte = this.m_PuntenKozijn.RB.z - this.m_PuntenKozijn.RO.z;

            // Stel de op te geven waarden in het Geveldeel in:
            this.DakkapelGeveldeel.Instantie.Items["breedte"].Waarde = geveldeelBreedte;
            this.DakkapelGeveldeel.Instantie.Items["hoogte"].Waarde = geveldeelHoogte;

            // The facade-part geometry is read and merged while this context object is alive. It
            // is disposed when the block ends.
            using (new DhKozijnModuleContextBCB())
            {
                modGeo = this.DakkapelGeveldeel.Geometrie;
                // Without a facade-part model, the geometry is returned with only the frame pieces
                // added above.
                if (modGeo == null)
                {
                    return GeoOnder;
                }

                string Info = "";
                var boundingBoxModel_3D = DhGePlaatsOfVervangGeometrie.GeefBoundingBoxElementenModel3D(modGeo, out Info);
                var boundingBox_3D = boundingBoxModel_3D.GeefBoundingBox(false, false, false, new DhGeSchaalSet(true));

                // GeveldeelModel wordt t.o.v. het kozijn verplaatst:
                DhGePunt vrsch = null;
                // With Transformeren, the x and y of the frame's left bottom point are swapped,
                // and the -25 offset goes on the new y. Without it, the coordinates keep their
                // axes and the offset goes on y. For example, LO = (100, 400, 0) gives (400, 75,
                // 0) in the first case and (100, 375, 0) in the second.
                if (Transformeren)
                {
                    vrsch = new DhGePunt(
                    this.m_PuntenKozijn.LO.y,
                    this.m_PuntenKozijn.LO.x + kwartosteenX,
                    this.m_PuntenKozijn.LO.z);
                }
                else
                {
                    vrsch = new DhGePunt(
                    this.m_PuntenKozijn.LO.x,
                    this.m_PuntenKozijn.LO.y + kwartosteenX,
                    this.m_PuntenKozijn.LO.z);
                }

                // The model is moved by a translation only, so its own orientation is kept.
                modGeo.Transformeer(new DhGeTransformatie(vrsch));  // Verplaats naar het gevraagde punt
                // All three placement offsets stay zero because the model has already been moved
                // to its place.
                double posH = 0;
                double posV = 0;
                double posT = 0;

                // Voeg het geveldeel geometriemodel toe aan de dakkapel
                // Delen gemerged:
                GeoOnder.MergeDefinities(modGeo);

                // Snedes:
                string cadcode = modGeo.Model2D5.GeefInfo("CadCode");
                // The 2.5D and 3D models are each placed under their own CadCode into the matching
                // model of the target geometry.
                DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(modGeo.Model2D5, posH, posV, posT, cadcode, GeoOnder.Model2D5, string.Empty);
                cadcode = modGeo.Model3D.GeefInfo("CadCode");
                DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(modGeo.Model3D, posH, posV, posT, cadcode, GeoOnder.Model3D, string.Empty);
                // Each section of the facade part is mapped, by its section plane, to a section
                // type of the target geometry.
                for (int i = 0; i < modGeo.Snedes.Count; i++)
                {
                    DhGe2DModel model = modGeo.Snedes[i];
                    SnedeType st = DhGe2DModel.BasisVlakNaarSnede(model.SnedeVlak);

                    DhGe2DModel toModel = GeoOnder.Snedes[st];
                    // If the target lacks that section type, an empty section is created and added
                    // before the elements are copied.
                    if (toModel == null)
                    {
                        // A section that is a model definition keeps its code, layer and display
                        // info in the new section. Otherwise a plain 2D model is created with an
                        // empty CadCode.
                        if (model is IDhGeModelDefinitie)
                        {
                            IDhGeModelDefinitie defModel = model as IDhGeModelDefinitie;
                            toModel = new DhGe2DVormvasteDefinitie(model.Info, model.SnedeVlak, defModel.Code, defModel.PlaatsLaag, defModel.PlaatsAfbeeldInfo);
                        }
                        else
                        {
                            toModel = new DhGe2DModel(model.Info, model.SnedeVlak);
                            toModel.ZetInfo("CadCode", string.Empty);
                        }

                        GeoOnder.Snedes.Add(toModel);
                    }

                    // Elements are copied one by one, so later changes to the target do not alter
                    // the facade part's own section.
                    foreach (DhGeElement elem in model)
                    {
                        toModel.Add(elem.Copy() as DhGeElement);
                    }
                }
            }

            return GeoOnder;
        }

        /// <summary>Maakt het zadeldak</summary>
        /// <param name="GeoIn">Gegeven geometrie</param>
        /// <returns>DhGeGeometrie met de gegeven parameter.</returns>
        private DhGeGeometrie MaakZadelDak(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie geo = GeoIn;

            // The roof object starts with zero overhang and zero ridge height. The ridge height is
            // set again just before the calculation.
            DhDakObject DakObject = new DhDakObject()
            { Overstek = 0.0, NokHoogte = 0.0 };

            // Punten om het zadelvlak te maken:
            DhGePunten punten = new DhGePunten();
            punten.Add(this.m_PuntenZadelDak.LAOpGootHoogte); // Linksachter
            punten.Add(this.m_PuntenZadelDak.RAOpGootHoogte); // Rechtsachter
            punten.Add(this.m_PuntenZadelDak.RVOpGootHoogte); // Rechtsvoor
            punten.Add(this.m_PuntenZadelDak.LVOpGootHoogte); // Linksvoor

            // Omtrekpolylijn en -polygoon van het zadeldak:
            DhGePolylijn polylijnOpp = new DhGePolylijn(punten);
            polylijnOpp.Sluit();
            // Reversing the closed outline decides the direction in which the four edges are
            // visited, and each edge's role in the loop below depends on that order.
            polylijnOpp.DraaiOm();

            // Hoofdzadeldakvlak:
            DhGeOppervlak dakOpp = new DhGeOppervlak(new DhGePolygoon(polylijnOpp));

            DhGePolygoon sigokpol = new DhGePolygoon(polylijnOpp);
            double ang = 0.0;
            double len = 0.0;
            double dakDikteLocal = 0.0;
            bool kopgevel = false;
            int WaarVlakken = 0;
            DakObject.DikteDakPakket = dakDikteLocal;
            double vakBeh = 0.0;
            double DakOverstekL = 0.0;

            // WaarVlakken counts the edges 0 to 3, and the count selects each edge's role. Edges 0
            // and 2 are 30° roof slopes, edge 1 is a vertical head gable, and edge 3 is tilted at
            // 180° minus the roof pitch.
            foreach (DhGeSegment segment in sigokpol.Segmenten)
            {
                // Every edge starts from the left roof plane's shell thickness and has its
                // overhang and gable flag reset. The head edges then set the thickness to 0
                // themselves.
                dakDikteLocal = this.DakkapelDakvlakLinks.SchilDikte;
                vakBeh = 0.0;
                DakOverstekL = 0.0;
                kopgevel = false;
                DhGeSegment seg = segment.Copy() as DhGeSegment;
                DhGePunt p0 = seg.BeginPunt;
                DhGePunt p1 = seg.EindPunt;
                DhGeRichting r = seg.GeefStartRichting();
                r.Genormaliseerd();
                bool Nok = true;

                // The extra gutter height vakBeh compensates for the slope. For example, a
                // thickness of 100 and no overhang give 100/cos30° = 115.5. A thickness of 100 and
                // an overhang of 200 give 115.5 − 115.5 = 0.
                if (WaarVlakken == 0)
                {
                    // Hoofddakvlak links:
                    len = 1000; // Wordt verkort!
                    DakOverstekL = this.DakkapelAlgemeen.OverstekLinks;
                    ang = DhGeRichting.GradNaarRad(30);
                    Nok = true;

                    // Lengte van de groot-dakvlakken is: DakDikte/cos(Hoek) - Overstek * tan(Hoek)
                    vakBeh = ((dakDikteLocal / Math.Cos(ang)) - (DakOverstekL * Math.Tan(ang)));
                }

                // This chain is separate from the check for edge 0, so edge 0 falls through it
                // unchanged. Edge 2 repeats the slope and gutter compensation, using the right
                // overhang.
                if (WaarVlakken == 2)
                {
                    // Hoofddakvlak rechts:
                    len = 1000; // Wordt verkort!
                    DakOverstekL = this.DakkapelAlgemeen.OverstekRechts;
                    ang = DhGeRichting.GradNaarRad(30);
                    Nok = true;

                    // Lengte van de groot-dakvlakken is: DakDikte/cos(Hoek) - Overstek * tan(Hoek)
                    vakBeh = ((dakDikteLocal / Math.Cos(ang)) - (DakOverstekL * Math.Tan(ang)));
                }
                else if (WaarVlakken == 1)
                {
                    // Kopvlak (voor):
                    ang = DhGeRichting.GradNaarRad(90);
                    // The front head edge is a vertical gable with no package thickness. Only this
                    // edge is marked as Kopgevel.
                    len = 1000; // Wordt verkort!
                    DakOverstekL = this.DakkapelAlgemeen.OverstekVoor;
                    dakDikteLocal = 0.0;
                    kopgevel = true;
                    Nok = false;
                }
                else if (WaarVlakken == 3)
                {
                    // Kopvlak (achter):
                    len = 1000; // Wordt verkort!
                    // The back edge gets no overhang of its own, so it keeps the 0 set at the
                    // start of the loop. Its angle is derived from the dormer's roof pitch.
                    double DakHelling = this.DakkapelAlgemeen.DakHelling;
                    ang = DhGeRichting.GradNaarRad(180.0 - DakHelling);
                    dakDikteLocal = 0.0;
                    kopgevel = false;
                    Nok = false;
                }

                // Slope edges are flagged visible through Nok, and head edges are not. Each edge
                // gets a single style with its own angle, length and thickness.
                DhDakZijdeStijl dakZijde = new DhDakZijdeStijl()
                {
                    mAng = ang,
                    mLen = len,
                    mIsZichtbaar = Nok,
                    DikteDakPakket = dakDikteLocal,
                    VlakNummer = WaarVlakken
                };

                List<DhDakZijdeStijl> vormen = new List<DhDakZijdeStijl>();
                vormen.Add(dakZijde);

                // The gutter height is raised by vakBeh, which is 0 on the head edges. ZijdeNummer
                // equals the edge's index in Randen, and the roof planes refer back to their edge
                // through that index.
                DhDakVoetlijn dakvlakFromPolygon = new DhDakVoetlijn()
                {
                    ZijdeNummer = WaarVlakken,
                    BeginPunt = p0,
                    EindPunt = p1,
                    Bulge = 0.0,
                    mAantal = 1,
                    InputData = new DhRoofSegmentInputData(seg, 0, DhRoofInputData.LijnData.geen, string.Empty),
                    GootHoogte = this.DakkapelAlgemeen.GootHoogte + vakBeh,
                    Overstek = DakOverstekL,
                    DikteDakPakket = dakDikteLocal,
                    Kopgevel = kopgevel,
                    mVorm = vormen,
                    Hoek = ang
                };

                // The back edge is marked to be left intact by the roof engine.
                if (WaarVlakken == 3)
                {
                    dakvlakFromPolygon.LaatIntact = true; // Dakvlak achter
                }

                // Voeg lijn toe aan lijninformatie dakkapelvlak:
                DakObject.Randen.Add(dakvlakFromPolygon);
                WaarVlakken++; // Rand-nummer
            }

            // Nok:
            double nokH = this.DakkapelAlgemeen.Hoogte;

            // The closed outline also serves as the roof's ground plane for the engine.
            DakObject.mGrondvlakDak = new DhGePolygoon(polylijnOpp);

            // Oppervlak and the maximum ridge height must be set before Bereken is called.
            DhDakRekenfunctie dakRekenEngine = new DhDakRekenfunctie(DakObject);
            dakRekenEngine.Oppervlak = dakOpp;
            dakRekenEngine.ZetMaximaleNokhoogte(nokH);

            DakObject.NokHoogte = nokH;

            dakRekenEngine.Bereken();

            // On a failed calculation, on empty results, or on a mismatch between the two plane
            // lists, the geometry is returned without any roof. Only the mismatch shows a message
            // box.
            if (!dakRekenEngine.BerekeningGelukt)
            {
                return geo;
            }

            List<DhDakVlak> dakvlakkenBoven = dakRekenEngine.DakvlakkenBoven;
            List<DhDakVlak> dakvlakken = dakRekenEngine.Dakvlakken;

            if (dakvlakkenBoven.Count == 0 || dakvlakken.Count == 0)
            {
                return geo;
            }

            // Inner and outer planes are paired by index in the loop below, so both lists must
            // have the same length.
            if (dakvlakkenBoven.Count != dakvlakken.Count)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Error: Aantal contour punten:  onder = {0}, boven = {1}", dakvlakkenBoven.Count, dakvlakken.Count));
                return geo;
            }

            // A black 0.25 line with a solid dark violet fill is added as a display definition
            // under a new id.
            DhGeTekenStijl dakstijl = new DhGeTekenStijl();
            DhGeLijnStijl lijnstijl = new DhGeLijnStijl();
            lijnstijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });
            dakstijl.LijnStijl = lijnstijl;
            DhGeVlakStijl vlakstijl = new DhGeVlakStijl();
            vlakstijl.Add(new DhGeVlakMassief(System.Drawing.Color.DarkViolet, new DhGeSchaalSet(true)));
            dakstijl.VlakStijl = vlakstijl;
            Guid stijlguid = Guid.NewGuid();
            dakstijl.ObjectId = stijlguid;
            geo.AfbeeldDefinities.Add(dakstijl);

            // DakPakket opbouwen dakvlak onder
            for (int i = 0; i < dakvlakken.Count; i++)
            {
                // The package thickness is read from the edge that produced this plane. For the
                // head edges that value is 0.
                double diktePakket = DakObject.Randen[dakvlakken[i].Zijde].DikteDakPakket.Value;
                DhGeOppervlak oppervlakBinnen = dakvlakken[i].Oppervlak;
                DhGeOppervlak oppervlakBuiten = dakvlakkenBoven[i].Oppervlak;

                DhGePolygoon bInnen = oppervlakBinnen.Buitenkant;
                DhGePolygoon bBuiten = oppervlakBuiten.Buitenkant;

                var vlbi = oppervlakBinnen.BasisVlak as DhGeBasisVlakPlat;
                var vlbu = oppervlakBuiten.BasisVlak as DhGeBasisVlakPlat;

                // Both outlines are given the same positive drawing direction, so their corners
                // run the same way.
                if (bBuiten.Tekenrichting() < 0)
                {
                    bBuiten.DraaiOm();
                }

                if (bInnen.Tekenrichting() < 0)
                {
                    bInnen.DraaiOm();
                }

                // This gives the outer plane's orientation relative to the inner plane's local
                // frame. Keeping only the first three columns and a zero origin drops the
                // translation, so bBuiten is only rotated.
                DhGeTransformatie naarGlobaal = vlbu.NaarGlobaal * vlbi.NaarLokaal;
                var vec = naarGlobaal.GeefKolommen();
                naarGlobaal = new DhGeTransformatie(vec[0], vec[1], vec[2], new DhGePunt());
                bBuiten.Transformeer(naarGlobaal);

                // The segment list is rotated by two places, or by three when the first axis is
                // unchanged. This lines up the outer corners with the inner corners, because
                // geefPolylijnSnede and the blends pair points by index.
                if (naarGlobaal.GeefKolommen()[0].x != 1)
                {
                    for (int a = 0; a < 2; a++)
                    {
                        DhGeSegment laatste = bBuiten.Segmenten.Last();
                        bBuiten.RemoveLast();
                        bBuiten.Insert(0, laatste);
                    }
                }
                else
                {
                    for (int a = 0; a < 3; a++)
                    {
                        DhGeSegment laatste = bBuiten.Segmenten.Last();
                        bBuiten.RemoveLast();
                        bBuiten.Insert(0, laatste);
                    }

                    // In the unrotated case, the outer outline is also shifted by the outer
                    // plane's origin seen in the inner local frame. With z cleared, it stays in
                    // the inner plane.
                    var punt = vlbu.Oorsprong * vlbi.NaarLokaal;
                    punt.z = 0;
                    var transpun = new DhGeTransformatie(punt);
                    bBuiten.Transformeer(transpun);
                }

                // The inner outline is rotated by its own base plane's orientation, again without
                // translation, and becomes the surface for the package build-up.
                DhGePunten eggpunts = bInnen.GeefBasisVlak().NaarGlobaal.GeefKolommen();
                DhGeTransformatie transroldhak = new DhGeTransformatie(eggpunts[0], eggpunts[1], eggpunts[2], new DhGePunt());
                bInnen.Transformeer(transroldhak);
                var oppbinnen = new DhGeOppervlak(bInnen);

                // The layer build-up always comes from the left roof plane's settings. The
                // resulting 3D model is moved to global coordinates, and only its definitions are
                // merged into geo.
                DhConstructieDeel model = this.VulPakketOpbouw(this.DakkapelDakvlakLinks, oppbinnen);
                DhGeGeometrie GeoIn_3D = model.Create3DGeometry();
                GeoIn_3D.Model3D.Transformeer(vlbi.NaarGlobaal);
                geo.MergeDefinities(GeoIn_3D);

                DhGeMassiefElement MassObj = null;
                DhGePolygoon MassBuitenkantOld = bBuiten;
                var pakketOpbouw = model.ZoekPakketOpbouw();
                // The solid elements of the build-up supply style and display settings for each
                // layer. They are paired with the layers by index, so there must be at least as
                // many solids as layers.
                DhGeElement[] IsolatieMateriaal = GeoIn_3D.Model3D.Where(c => c is DhGeMassiefElement).ToArray();
                for (int i2 = 0; i2 < pakketOpbouw.Count; i2++)
                {
                    DhSchilLaag pakketDikteOpbouw = pakketOpbouw[i2];
                    DhGeElement pakketDikteMateriaal = IsolatieMateriaal[i2];
                    // The cut height of each layer is its position minus half its thickness. For
                    // example, a position of 150 and a thickness of 100 give a cut at 100.
                    double snedePositie = pakketDikteOpbouw.Positie - (pakketDikteOpbouw.Dikte * 0.5);

                    // geefPolylijnSnede moves the polygon passed as polyBoven in place by the
                    // package thickness on every call, so each layer passes its own copy of
                    // bBuiten.
                    DhGePolygoon MassBuitenkant = geefPolylijnSnede(diktePakket, bInnen, bBuiten.Copy() as DhGePolygoon, snedePositie);

                    // Each layer is a blend from the previous cut outline to the new one, over the
                    // layer's thickness. For the first layer, the previous outline is bBuiten
                    // itself.
                    DhGeBlend model3DgemaakteBlend = new DhGeBlend(MassBuitenkant, MassBuitenkantOld, pakketDikteOpbouw.Dikte);
                    DhGeTransformatie transgemaakteBlend = new DhGeTransformatie(new DhGePunt(0, 0, snedePositie));
                    // The blend is first lifted to its cut height in the local frame and then
                    // taken to global coordinates.
                    model3DgemaakteBlend.Transformeer(transgemaakteBlend * vlbi.NaarGlobaal);
                    MassObj = new DhGeMassiefElement()
                    {
                        Vorm = model3DgemaakteBlend
                    };
                    MassObj.SchaalSet = new DhGeSchaalSet(true);
                    // Style, display and material-override settings come from the matching solid.
                    // The material id and layer come from the build-up layer.
                    MassObj.StijlObjectId = pakketDikteMateriaal.StijlObjectId;
                    MassObj.StijlDefObjectId = pakketDikteMateriaal.StijlDefObjectId;
                    MassObj.MateriaalId = pakketDikteOpbouw.MateriaalId;
                    MassObj.AfbeeldInfo = pakketDikteMateriaal.AfbeeldInfo;
                    MassObj.MateriaalOverschrijven = pakketDikteMateriaal.MateriaalOverschrijven;
                    MassObj.HoogteInfo = new DhGeHoogteInfo(0);
                    MassObj.AfbeeldenIn3D = true;
                    MassObj.Laag = pakketDikteOpbouw.Laag;

                    // This layer's cut becomes the starting outline of the next layer, so
                    // consecutive layers connect.
                    MassBuitenkantOld = MassBuitenkant;
                    geo.Model3D.Add(MassObj);
                }
            }

            return geo;
        }

        /// <summary>GeefPolylijnSnede</summary>
        /// <param name="dakpakketDikte">Dakpakketdikte</param>
        /// <param name="polyOnder">polyOnder</param>
        /// <param name="polyBoven">polyBoven</param>
        /// <param name="snedeDikte">snedeDikte</param>
        /// <returns>DhGePolygoon met de gegeven parameters.</returns>
        private static DhGePolygoon geefPolylijnSnede(double dakpakketDikte, DhGePolygoon polyOnder, DhGePolygoon polyBoven, double snedeDikte)
        {
            // polyBoven is first raised by the full package thickness, so that it lies on the top
            // face of the package.
            DhGeTransformatie trans0 = new DhGeTransformatie(new DhGePunt(0, 0, dakpakketDikte));
            polyBoven.Transformeer(trans0);

            // deler is the cut position as a fraction of the package thickness. For example, a cut
            // at 50 in a package of 200 gives 0.25.
            double deler = snedeDikte / dakpakketDikte;

            DhGePunten pnts = new DhGePunten();

            // The last listed point of polyOnder is not paired. Each remaining point is matched
            // with the polyBoven point at the same index, so polyBoven needs at least as many
            // points.
            for (int i = 0; i < polyOnder.PolylijnPunten.Count - 1; i++)
            {
                DhGePunt punt = polyOnder.PolylijnPunten[i];
                DhGeRichting richting = new DhGeRichting(polyBoven.PolylijnPunten[i] - punt);
                // Each new point starts at the lower point and moves along the direction toward
                // its paired upper point, scaled by deler.
                DhGePunt puntNieuw = punt + (DhGePunt)(richting * deler);
                pnts.Add(puntNieuw);
            }

            // The collected points are closed into a new polygon. polyOnder itself is left
            // unchanged.
            DhGePolygoon geefBooa = new DhGePolygoon(pnts);
            geefBooa.Sluit();

            return geefBooa;
        }
    }
}
