/*
 * Holds shared helpers and small data carriers for turning couplings and flat placements into
 * building-model instances and geometry. MaakVlakVanT4 turns a flat placement into a global
 * polygon with a thickness. For a cross-section it stands a rectangle on the drawn baseline;
 * otherwise it re-orients the drawn outline. ZijgevelVlakken uses it to sort side-facade surfaces
 * into left and right sets by the x part of their normals. Two methods, one for glass and one for
 * windows or doors, read serialized measurement geometry, shift it by the frame's global corner
 * into frame-local coordinates and write it back. The other small methods pass instance creation,
 * coupling and property or location changes straight to the building model.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CYMELIA;
using CYMELIA.Gebouw;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using CylaZo.BlokDefinitie;

namespace CylaZo.Analyse
{
    /// <summary>
    ///     Verzameling hulpfuncties die gebruikt worden bij het bouwen en repareren van gebouwmodellen.
    /// </summary>
    public partial class Snuffelaar {
        /// <summary>
        /// Static, so every Snuffelaar writes to the same logger; Log sends each line to it at Info
        /// level.
        /// </summary>
        private static Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<Snuffelaar>();

        /// <summary>
        /// Static and settable from outside, so a change applies to every Snuffelaar at once; it
        /// starts as true.
        /// </summary>
        public static bool GebruikReparatieWuidCache { get; set; } = true;

        /// <summary>
        /// Static string-to-string map shared by all Snuffelaar instances; the concurrent
        /// dictionary allows reads and writes from several threads at the same time without a
        /// separate lock.
        /// </summary>
        private static ConcurrentDictionary<string, string> ms_ReparatieWuids = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Part of a room or room group with its heights, area, volume and vertical extrusion. The
        /// first constructor stores the values as given; the second derives them from a flat
        /// placement.
        /// </summary>
        private class RuimteOfRuimteGroepDeel {
            public double ReferentieHoogte { get; }
            public double ElementHoogte { get; }
            public double Oppervlakte { get; }
            public double Inhoud { get; }
            public DhGe3DExtrusie Extrusie { get; }

            public RuimteOfRuimteGroepDeel(double referentieHoogte, double elementHoogte, double oppervlakte, double inhoud, DhGe3DExtrusie extrusie) {
                this.ReferentieHoogte = referentieHoogte;
                this.ElementHoogte = elementHoogte;
                this.Oppervlakte = oppervlakte;
                this.Inhoud = inhoud;
                this.Extrusie = extrusie;
            }

            /// <summary>
            /// Set only by the placement constructor; a part made with the value constructor keeps
            /// this null, so code that needs the outline cannot count on it there.
            /// </summary>
            public DhGePolygoon Vlak { get; }

            // A part read from a flat placement: its global outline, extruded from its level plus the reference height over the element height.
            public RuimteOfRuimteGroepDeel(DhGe2DVlakvormigePlaatsing plaatsing) {
                // The outline goes from its base plane to global coordinates first and then
                // through the placement's own transform; swapping the two steps would apply the
                // placement transform to plane-local points.
                this.Vlak = plaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(plaatsing.Oppervlak.Buitenkant);
                this.Vlak.Transformeer(plaatsing.NaarGlobaal);
                // Without HoogteInfo both heights become 0, which makes Inhoud 0 and the extrusion
                // flat.
                this.ReferentieHoogte = plaatsing.HoogteInfo?.ReferentieHoogte ?? 0;
                this.ElementHoogte = plaatsing.HoogteInfo?.ElementHoogte ?? 0;
                this.Oppervlakte = this.Vlak.Oppervlakte();
                // Volume is area times element height, e.g. an outline of area 12 with element
                // height 2.6 gives 31.2.
                this.Inhoud = this.Oppervlakte * this.ElementHoogte;
                // The bottom of the solid is the lowest z of the outline raised by the reference
                // height; e.g. ZMin 2.8 and ReferentieHoogte 0.1 give onder 2.9, and with
                // ElementHoogte 2.6 the top lies at 5.5.
                var onder = this.Vlak.BoundingBox.ZMin + this.ReferentieHoogte;
                var profiel = new DhGePolygoon(this.Vlak);
                // A copy is moved down so its lowest point lies at z 0, while Vlak keeps its
                // global height; the extrusion path then supplies the whole vertical position, so
                // ZMin is not counted twice.
                profiel.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, -this.Vlak.BoundingBox.ZMin)));
                // The profile is swept along a vertical segment from onder to onder plus the
                // element height.
                this.Extrusie = new DhGe3DExtrusie(new DhGeOppervlak(new DhGeBasisVlakPlat(), profiel), new DhGePunt(), new DhGeLijnSegment(new DhGePunt(0, 0, onder), new DhGePunt(0, 0, onder + this.ElementHoogte)), DhGeRichting.XAs());
            }
        }

        /// <summary>
        /// Room instance with its outline and its vertical range from Onder to Boven; the
        /// constructor does not set Konstruktie, so it stays null until assigned.
        /// </summary>
        private class Ruimte {
            public DhInstantie Instantie { get; }
            public DhGePolygoon Polygoon { get; }
            public double Onder { get; }
            public double Boven { get; }
            public string Konstruktie { get; set; }

            public Ruimte(DhInstantie instantie, DhGePolygoon polygoon, double onder, double boven) {
                this.Instantie = instantie;
                this.Polygoon = polygoon;
                this.Onder = onder;
                this.Boven = boven;
            }
        }

        /// <summary>
        /// Instantie in het gebouwmodel die verwijst naar een instantie in een andere model.
        /// </summary>
        [DebuggerDisplay("{naam}")]
        public partial class GebouwModelInstantie {
            /// <summary>
            /// Only Maak, which fills the instance and name, and MaakVoorKozijnWuid, which fills
            /// only Wuid, create objects; the private constructor blocks creation from outside the
            /// class.
            /// </summary>
            private DhInstantie m_Instantie;
            private string m_Naam;
            private bool? m_IsKozijn;

            private GebouwModelInstantie() {
            }

            public static GebouwModelInstantie Maak(DhInstantie instantie, string naam) {
                return new GebouwModelInstantie() {instantie = instantie, naam = naam};
            }

            /// <summary>
            /// Only Wuid is set here, so the instance and name keep their defaults.
            /// </summary>
            public static GebouwModelInstantie MaakVoorKozijnWuid(string Wuid) {
                return new GebouwModelInstantie() {Wuid = Wuid};
            }

            /// <summary>
            /// The private setter lets only code inside the class assign Wuid, as
            /// MaakVoorKozijnWuid does.
            /// </summary>
            public string Wuid { get; private set; }
        }

        /// <summary>
        /// Result of a coupling search: the couplings found plus three durations, one each for
        /// placement info, SMARK couplings and Wuid couplings.
        /// </summary>
        private class ZoekKoppelingInformatie {
            public List<Koppeling> Koppelingen { get; }
            public double DuurPlaatsingsInfo { get; }
            public double DuurSmarkKoppelingen { get; }
            public double DuurWuidKoppelingen { get; }

            public ZoekKoppelingInformatie(List<Koppeling> koppelingen, double duurPlaatsingsInfo, double duurSmarkKoppelingen, double duurWuidKoppelingen) {
                this.Koppelingen = koppelingen;
                this.DuurPlaatsingsInfo = duurPlaatsingsInfo;
                this.DuurSmarkKoppelingen = duurSmarkKoppelingen;
                this.DuurWuidKoppelingen = duurWuidKoppelingen;
            }
        }

        /// <summary>
        /// Links a named building part and its relation to an optional model instance; Plaatsingen
        /// holds the placements that ZijgevelVlakken turns into surfaces.
        /// </summary>
        [DebuggerDisplay("{Type}: {Naam} {Instantie} (uit {Relatie})")]
        public class Koppeling {
            private DhInstantie m_Instantie;
            public string Naam { get; set; }
            public Gebouwdeel Gebouwdeel { get; set; }
            public string Relatie { get; set; }

            /// <summary>
            /// Instantie met relatie naar het gebouwdeel.
            /// </summary>
            public DhInstantie Instantie {
                get { return m_Instantie; }
                set { m_Instantie = value; }
            }

            public bool IsVerblijfsgebied { get; set; }
            public string Type { get; set; }
            /// <summary>
            /// True exactly when Instantie is non-null, so assigning null through the setter marks
            /// the coupling as unmapped again.
            /// </summary>
            public bool Gemapped => m_Instantie != null;

            public List<DhGeModelPlaatsing> Plaatsingen { get; set; }
            public Snuffelaar.ToestelType ToestelType { get; set; }
            public Koppeling ToestelRuimte { get; set; }

            /// <summary>
            /// ToestelType and ToestelRuimte are not set here and keep their defaults until
            /// assigned.
            /// </summary>
            public Koppeling(string naam, Gebouwdeel gebouwdeel, string relatie, DhInstantie instantie, bool isVerblijfsgebied, string type, List<DhGeModelPlaatsing> plaatsingen) {
                this.Naam = naam;
                this.Gebouwdeel = gebouwdeel;
                this.Relatie = relatie;
                this.m_Instantie = instantie;
                this.IsVerblijfsgebied = isVerblijfsgebied;
                this.Type = type;
                this.Plaatsingen = plaatsingen;
            }
        }

        private DhInstantie MaakVerblijfsgebied(string naam, DhInstantie woonfunctie, DhGebouwModel.DhGebouwModel gebouwModel) {
            // MaakInstantie creates an instance of type Verblijfsgebied in the model, and its naam
            // item then receives the given name.
            var verblijfsgebied = MaakInstantie("Verblijfsgebied", gebouwModel);
            ((DhDbObject) verblijfsgebied).Items["naam"].Waarde = naam;
            // With a null woonfunctie the new instance is returned unlinked. Otherwise its
            // ObjectId goes first and the woonfunctie's second, the onder and boven order named by
            // the KoppelInstantie wrapper.
            if (woonfunctie != null) {
                gebouwModel.KoppelInstantie(((DhBasisObject) verblijfsgebied).ObjectId, ((DhBasisObject) woonfunctie).ObjectId);
            }

            return verblijfsgebied;
        }

        private Zijvlakken ZijgevelVlakken(List<Koppeling> koppelingen) {
            // Only couplings of Type Constructie whose name contains zijgevel are used; the match
            // is case-sensitive.
            var zijvlakken = koppelingen.Where(k => k.Type == "Constructie" && k.Naam.Contains("zijgevel")).ToList();
            // Each flat placement of such a coupling becomes a surface with thickness through
            // MaakVlakVanT4, called as non-frame; OfType skips other placement kinds.
            var zijvlakken2 = zijvlakken.SelectMany(zijgevel => zijgevel.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>().Select(plaatsing => {
                                                                                                                                   var vlakMetDikte = MaakVlakVanT4(plaatsing, false, zijgevel);
                                                                                                                                   var opp = new DhGeOppervlak(vlakMetDikte.Vlak);
                                                                                                                                   return new ZijvlakMetKoppeling(zijgevel, opp, vlakMetDikte.Dikte);
                                                                                                                               })).ToList();
            // Sides are split by the x part of the plane normal: below minus the tolerance goes
            // left, above it goes right. So (-1, 0, 0) is left, (0.7, 0.7, 0) is right, and (0, 1,
            // 0) lands in neither list and is dropped.
            var linkerZijvlakken = zijvlakken2.Where(opp => (opp.Vlak.BasisVlak as DhGeBasisVlakPlat).Normaal.x < -DhGePunt.PuntTolerantie).ToList();
            var rechterZijvlakken = zijvlakken2.Where(opp => (opp.Vlak.BasisVlak as DhGeBasisVlakPlat).Normaal.x > DhGePunt.PuntTolerantie).ToList();
            return new Zijvlakken(linkerZijvlakken, rechterZijvlakken);
        }

        /// <summary>
        /// A side surface with the coupling it was built from and the thickness MaakVlakVanT4
        /// returned for it.
        /// </summary>
        [DebuggerDisplay("{Koppeling.Naam} ({Koppeling.Gebouwdeel.Naam})")]
        private class ZijvlakMetKoppeling {
            public Koppeling Koppeling { get; set; }
            public DhGeOppervlak Vlak { get; set; }
            public double Dikte { get; set; }

            public ZijvlakMetKoppeling(Koppeling koppeling, DhGeOppervlak vlak, double dikte) {
                this.Koppeling = koppeling;
                this.Vlak = vlak;
                this.Dikte = dikte;
            }
        }

        /// <summary>
        /// Left and right side surfaces as sorted by ZijgevelVlakken.
        /// </summary>
        private class Zijvlakken {
            public List<ZijvlakMetKoppeling> Linkerzijvlakken { get; set; }
            public List<ZijvlakMetKoppeling> Rechterzijvlakken { get; set; }

            public Zijvlakken(List<ZijvlakMetKoppeling> linkerZijvlakken, List<ZijvlakMetKoppeling> rechterZijvlakken) {
                this.Linkerzijvlakken = linkerZijvlakken;
                this.Rechterzijvlakken = rechterZijvlakken;
            }
        }

        /// <summary>
        /// Schrijft de regels naar het logbestand.
        /// </summary>
        /// <param name="regels"></param>
        private void Log(IEnumerable<string> regels) {
            // Lines are logged one by one in the given order, each as its own Info entry.
            foreach (var regel in regels) {
                m_Logger.Info(regel);
            }
        }

        /// <summary>
        /// Bepaalt de hoek (in graden counter clockwise vanaf het oosten) van de tweede richting -v2- ten opzichte van de eerste richting -v1-.
        /// </summary>
        private static double HoekCCW(DhGeRichting v1, DhGeRichting v2) {
            // Atan2 of the cross and dot products of the x and y parts gives the signed angle from
            // v1 to v2, converted to degrees; z is ignored. E.g. v1 (1, 0) and v2 (0, 1) give
            // cross 1 and dot 0, so 90; v2 (0, -1) gives -90, which the next step turns into 270.
            var hoek = 360.0 / (2 * Math.PI) * Math.Atan2((v1.x * v2.y) - (v1.y * v2.x), v1.x * v2.x + v1.y * v2.y);
            // Negative results are raised by 360, so clockwise turns come out as large
            // counterclockwise angles.
            if (hoek < 0)
                hoek += 360.0;
            return hoek;
        }

        /// <summary>
        /// Haalt de opbouw-doelinstantie uit een opbouwreferentie. Meestal is deze instantie opbouwInstantie zelf, maar het kan ook zo zijn dat een opbouwitem een relatie heeft naar een instantie van het type opbouw.
        /// </summary>
        /// <param name="opbouwReferentie"></param>
        /// <param name="opbouwInstantie"></param>
        /// <returns></returns>
        private DhInstantie GeefOpbouwInstantie(string opbouwReferentie, DhInstantie opbouwInstantie, DhInstantiesModel InstantiesModel) {
            // The reference may hold several item names separated by #, and they are followed in
            // order as a chain.
            var opbouwNamen = opbouwReferentie.Split('#');
            foreach (var opbouwItemNaam in opbouwNamen) {
                // A name is followed only when the current instance has an opbouw item of that
                // name whose value is a non-empty relation; the first related instance then
                // becomes current. Otherwise the current instance stays and the next name is tried
                // on it. E.g. a#b with X.a pointing to Y and Y.b to Z returns Z; if X has no item
                // a, b is looked up on X itself.
                if (opbouwInstantie.Items[opbouwItemNaam] is DhItemOpbouw opbouwItem && opbouwItem.Waarde != null && opbouwItem.Waarde is DhRelatie && (opbouwItem.Waarde as DhRelatie).Count > 0) {
                    var relatie = (opbouwItem.Waarde as DhRelatie)[0];
                    opbouwInstantie = InstantiesModel.GeefInstantie(relatie);
                }
            }

            return opbouwInstantie;
        }

        /// <summary>
        /// Verplaatst de geometrie van de meetwaarden van het glas naar de lokale coördinaten van het kozijn.
        /// </summary>
        /// <param name="kozijn"></param>
        private static void FixPositieGlasVlakkenGlas(DhGebouwModel.DhGebouwModel gebouwModel, DhInstantie kozijn) {
            // The first opbouw item named glas or beglazing is used; without such an item, or
            // without a relation on it, nothing changes.
            var glasOpbouwItem = kozijn.GeefOpbouwItems().OfType<DhItemOpbouw>().FirstOrDefault(opbouw => opbouw.Naam == "glas" || opbouw.Naam == "beglazing");
            if (glasOpbouwItem != null) {
                if (glasOpbouwItem.Relatie != null && glasOpbouwItem.Relatie.Count > 0) {
                    // Reads the stored measurement data of the first related instance's location
                    // and splits it into optel items and the second part returned by the
                    // serializer.
                    var meetFlexDataGlas = gebouwModel.GeefInstantieLokatieMeetData(glasOpbouwItem.Relatie[0]);
                    var opties = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(meetFlexDataGlas);
                    if (opties.Item1.Any()) {
                        foreach (var oi in opties.Item1) {
                            foreach (var mw in oi.Items) {
                                if (mw.Inhoud != null) {
                                    // Each value with content is shifted by minus the frame's
                                    // global lower-left-front corner, e.g. corner (1200, 0, 300)
                                    // moves a point at (1500, 0, 900) to (300, 0, 600). The shift
                                    // is applied again on every call, so two calls move the
                                    // geometry twice.
                                    var kozijnGlobaal = gebouwModel.GeefInstantieLokatie(kozijn.ObjectId).BoundingBox.LinksOnderVoor;
                                    var verplaatsTransformatie = new DhGeTransformatie();
                                    verplaatsTransformatie.Verplaats(-kozijnGlobaal);
                                    mw.Inhoud.Container.Model2D5.Transformeer(verplaatsTransformatie);
                                }
                            }
                        }

                        // The first optel item supplies the property, scale factor and value to
                        // measure for the new serialized data, which replaces the stored
                        // measurement data; with no optel items nothing is written.
                        var eersteOptelItem = opties.Item1.First();
                        var serialized = OptelItemSerializer.SerializeNaarXML(opties.Item1, opties.Item2, eersteOptelItem.Eigenschap, eersteOptelItem.SchaalFactor, eersteOptelItem.TeMetenWaarde, eersteOptelItem.TeMetenWaardeType);
                        gebouwModel.WijzigInstantieLokatieMeetData(glasOpbouwItem.Relatie[0], serialized);
                    }
                }
            }
        }

        /// <summary>
        /// Verplaatst de geometrie van de meetwaarden van de daglichtoppervlakte van het opbouwitem met naam <paramref name="opbouwItemNaam"/> naar de lokale coördinaten van het kozijn.
        /// </summary>
        /// <param name="opbouwItemNaam">Naam van het opbouwitem</param> 
        /// <param name="kozijn"></param>
        private static void FixPositieGlasVlakkenRaamOfDeur(string opbouwItemNaam, DhGebouwModel.DhGebouwModel gebouwModel, DhInstantie kozijn) {
            // Same shift as the method above for glas or beglazing, but here the data comes from
            // the daglichtoppervlakte property of the instance the named opbouw item points to.
            var opbouwItem = kozijn.GeefOpbouwItems().OfType<DhItemOpbouw>().FirstOrDefault(opbouw => opbouw.Naam == opbouwItemNaam);
            if (opbouwItem != null) {
                if (opbouwItem.Relatie != null && opbouwItem.Relatie.Count > 0) {
                    var itemEigenschapDaglichtoppervlakteRaam = gebouwModel.GeefInstantie(opbouwItem.Relatie[0]).Items["daglichtoppervlakte"] as DhItemEigenschap;
                    var meetFlexData = itemEigenschapDaglichtoppervlakteRaam.MeetFlexData;
                    var opties2 = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(meetFlexData);
                    if (opties2.Item1.Any()) {
                        foreach (var oi in opties2.Item1) {
                            foreach (var mw in oi.Items) {
                                if (mw.Inhoud != null) {
                                    // Shifts by minus the frame's global lower-left-front corner;
                                    // every call shifts again.
                                    var kozijnGlobaal = gebouwModel.GeefInstantieLokatie(kozijn.ObjectId).BoundingBox.LinksOnderVoor;
                                    var verplaatsTransformatie = new DhGeTransformatie();
                                    verplaatsTransformatie.Verplaats(-kozijnGlobaal);
                                    mw.Inhoud.Container.Model2D5.Transformeer(verplaatsTransformatie);
                                }
                            }
                        }

                        var eersteOptelItem = opties2.Item1.First();
                        var serialized = OptelItemSerializer.SerializeNaarXML(opties2.Item1, opties2.Item2, eersteOptelItem.Eigenschap, eersteOptelItem.SchaalFactor, eersteOptelItem.TeMetenWaarde, eersteOptelItem.TeMetenWaardeType);
                        // The result is stored back on the property item itself, not through the
                        // model's location measurement data as in the glass variant.
                        itemEigenschapDaglichtoppervlakteRaam.MeetFlexData = serialized;
                    }
                }
            }
        }

        /// <summary>
        /// Soms heeft een polygoon aan het begin en eind twee lijnsegmenten die in dezelfde richting liggen; die worden samengevoegd tot één segment.
        /// We bewerken een kopie van dit polygoon.
        /// </summary>
        private DhGePolygoon SchoonPolyOp(DhGePolygoon poly) {
            var polyKopie = poly.Copy() as DhGePolygoon;
            // Opschonen runs on the copy before the merge check, so the check sees the cleaned
            // segments.
            polyKopie.Opschonen();
            // Merges only when the last and first segments are both straight and the last one's
            // end direction equals the first one's start direction. E.g. for points
            // (5,0),(10,0),(10,10),(0,10),(0,0) the first segment runs (5,0) to (10,0) and the
            // last (0,0) to (5,0), both along +x, so they merge into (0,0) to (10,0) and four
            // segments remain.
            if (polyKopie[0] is DhGeLijnSegment && polyKopie[polyKopie.Count - 1] is DhGeLijnSegment && polyKopie[polyKopie.Count - 1].GeefEindRichting().Genormaliseerd().Equals(polyKopie[0].GeefStartRichting().Genormaliseerd())) {  //moet gelijk georiënteerd zijn
                polyKopie[0] = new DhGeLijnSegment(polyKopie[polyKopie.Count - 1].BeginPunt, polyKopie[0].EindPunt);
                polyKopie.RemoveLast();
            }

            return polyKopie;
        }

        public static VlakMetDikte MaakVlakVanT4(DhGe2DVlakvormigePlaatsing plaatsing, bool isKozijn, Koppeling koppeling) {
            DhGePolygoon vlak;
            try {
                // Height threshold above which a placement without Tekenwijze counts as a
                // cross-section: 200 for frames, 500 otherwise.
                var isErgHoog = isKozijn ? 200 : 500;
                bool isDoorsnede;
                // Tekenwijze is looked up with a capital first, and in lower case when that gives
                // null.
                var tekenWijze = plaatsing?.TekstWaardes["Tekenwijze"] ?? plaatsing?.TekstWaardes["tekenwijze"];
                // Without a Tekenwijze, an element height above the threshold means cross-section,
                // e.g. a wall with ElementHoogte 2800 qualifies and a frame with 150 does not.
                // With a Tekenwijze, only the value doorsnede counts, in any casing.
                if (string.IsNullOrEmpty(tekenWijze)) {
                    isDoorsnede = plaatsing.HoogteInfo != null && plaatsing.HoogteInfo.ElementHoogte > isErgHoog;
                } else {
                    isDoorsnede = tekenWijze?.Equals("doorsnede", StringComparison.InvariantCultureIgnoreCase) ?? false;
                }

                // Horizontal means the normal points straight up within tolerance; a downward
                // normal counts as not horizontal.
                var isHorizontaal = Math.Abs(plaatsing.Normaal.z - 1.0) < DhGePunt.PuntTolerantie;
                var basisVlakkenOffsetTransformatie = new DhGeTransformatie();

                // Moves along the normal by the reference height, e.g. normal (0, 0, 1) with
                // ReferentieHoogte 300 lifts by 300; without HoogteInfo the shift is zero.
                basisVlakkenOffsetTransformatie.Verplaats(plaatsing.Normaal * (plaatsing.HoogteInfo == null ? 0 : plaatsing.HoogteInfo.ReferentieHoogte));

                vlak = null;
                var vlakDikte = 0d;
                if (isDoorsnede) {

                    var segs = plaatsing.Oppervlak.Buitenkant.Segmenten;
                    // A cross-section must have a four-sided outline; any other count throws, and
                    // the catch at the end wraps that error too.
                    if (segs.Count != 4) {
                        throw new DhException($"SMARK-T4 vlak \"{koppeling.Naam}\" is in doorsnede getekend maar heeft {segs.Count} segmenten i.p.v. 4");
                    }

                    DhGePunt a;
                    DhGePunt b;
                    // The shorter of the first two sides becomes the thickness and the baseline
                    // follows the longer side. With lengths 100, 3000, 100, 3000 the first side is
                    // shorter, so the thickness is 100 and the baseline is the fourth side, from
                    // its start to the start of the first. Otherwise the baseline is the first
                    // side and the second gives the thickness.
                    if (segs[0].Lengte() < segs[1].Lengte()) {
                        a = segs[3].BeginPunt;
                        b = segs[0].BeginPunt;
                        vlakDikte = segs[0].Lengte();
                    } else {
                        a = segs[0].BeginPunt;
                        b = segs[1].BeginPunt;
                        vlakDikte = segs[1].Lengte();
                    }

                    var baseline = new DhGeLijnSegment(a, b);
                    // The baseline passes through the same chain as outlines elsewhere: base plane
                    // to global, then the placement transform, then the reference-height offset.
                    var doorsnedeVlak = plaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(new DhGePolylijn(baseline));
                    doorsnedeVlak.Transformeer(plaatsing.NaarGlobaal);
                    doorsnedeVlak.Transformeer(basisVlakkenOffsetTransformatie);
                    var p1 = doorsnedeVlak.PolylijnPunten[0];
                    var p2 = doorsnedeVlak.PolylijnPunten[1];
                    // The rectangle stands on the baseline and rises by the element height along
                    // the normal. With an explicit doorsnede value, HoogteInfo must exist here,
                    // since it is read without a null check.
                    var p3 = p2 + (plaatsing.Normaal * plaatsing.HoogteInfo.ElementHoogte);
                    var p4 = p1 + (plaatsing.Normaal * plaatsing.HoogteInfo.ElementHoogte);
                    // Horizontal pieces keep the baseline order for right-turning placements and
                    // reverse the winding otherwise. Vertical pieces also pick the starting corner
                    // by which baseline end is higher.
                    if (isHorizontaal) {
                        // Horizontaal
                        if (plaatsing.IsRechtsDraaiend) {
                            vlak = new DhGePolygoon(new[] {p1, p2, p3, p4});
                        } else {
                            vlak = new DhGePolygoon(new[] {p2, p1, p4, p3});
                        }
                    } else {
                        // Verticaal
                        if (p1.z > p2.z) {
                            // links boven
                            if (plaatsing.IsRechtsDraaiend) {
                                vlak = new DhGePolygoon(new[] {p2, p3, p4, p1});
                            } else {
                                vlak = new DhGePolygoon(new[] {p3, p2, p1, p4});
                            }
                        } else {
                            // links onder
                            if (plaatsing.IsRechtsDraaiend) {
                                vlak = new DhGePolygoon(new[] {p4, p1, p2, p3});
                            } else {
                                vlak = new DhGePolygoon(new[] {p1, p4, p3, p2});
                            }
                        }
                    }
                } else {
                    if (isKozijn) {
                        var hogerSegment = plaatsing.Oppervlak.Buitenkant.Segmenten.OrderBy(seg => Math.Max(seg.BeginPunt.y, seg.EindPunt.y)).First().Copy() as DhGeSegment;
                        // Geen hoekige lijnen in kozijnen
                        if (hogerSegment.BeginPunt.x < hogerSegment.EindPunt.x) {
                            hogerSegment.EindPunt.y = hogerSegment.BeginPunt.y;
                        } else {
                            hogerSegment.BeginPunt.y = hogerSegment.EindPunt.y;
                        }
                    }

                    // The drawing direction is read from the untransformed outline, before the
                    // transforms below.
                    var wasLinksDraaiend = plaatsing.Oppervlak.Buitenkant.Tekenrichting() > 0;
                    vlak = plaatsing.Oppervlak.BasisVlak.TransformeerNaarGlobaal(plaatsing.Oppervlak.Buitenkant);
                    // Only the first piece of a self-intersecting outline is kept; the other
                    // pieces are dropped.
                    vlak = vlak.SplitsZelfSnijdend().First();
                    vlak.Opschonen();
                    vlak.Transformeer(plaatsing.NaarGlobaal);
                    // With the looser angle tolerance of 0.001, the polygon is reversed when its
                    // own normal points against the placement normal, so afterwards both face the
                    // same way.
                    DhGeometrieBewerking.MetAangepasteHoekTolerantie(0.001, () => {
                                                                                 if (plaatsing.Normaal.InProduct((new DhGeOppervlak(vlak).BasisVlak as DhGeBasisVlakPlat).Normaal) < 0) {
                                                                                     vlak.DraaiOm();
                                                                                 }
                                                                             });

                    // An outline drawn with positive direction is then reversed once more, so its
                    // final winding is opposite to the placement normal.
                    if (wasLinksDraaiend)
                        vlak.DraaiOm();
                    // The offset is a pure translation, so applying it after the orientation steps
                    // leaves the winding unchanged.
                    vlak.Transformeer(basisVlakkenOffsetTransformatie);
                    // Finds the segment whose highest point is lowest; the strict comparison keeps
                    // the first on ties, e.g. zMax values 3, 0, 0, 3 pick index 1.
                    var i = 0;
                    var min = double.MaxValue;
                    for (var j = 0; j < vlak.Segmenten.Count; j++) {
                        var seg = vlak.Segmenten[j];
                        var zMax = seg.BerekenBoundingBox().ZMax;
                        if (zMax < min) {
                            min = zMax;
                            i = j;
                        }
                    }

                    // The points are rotated so the polygon starts at that segment; when it is
                    // already first, the polygon stays as is.
                    if (i != 0) {
                        vlak = new DhGePolygoon(vlak.PolylijnPunten.Init().Skip(i).Concat(vlak.PolylijnPunten.Take(i)));
                    }

                    if (plaatsing.TekstWaardes != null) {
                        // Takes the first mapping whose source is Markering or starts with $ and
                        // whose target is neither empty nor only spaces; later mappings are not
                        // checked even if they would match.
                        var hasDakkapelzijwang = plaatsing.TekstWaardes.Cast<DhStringMapping>().FirstOrDefault(mapping => {
                                                                                                                     if (mapping.Bron == "Markering" || mapping.Bron.StartsWith("$")) {
                                                                                                                         if (!string.IsNullOrEmpty(mapping.Doel)) {
                                                                                                                             return !mapping.Doel.All(c => c == ' ');
                                                                                                                         }
                                                                                                                     }

                                                                                                                     return false;
                                                                                                                 });
                        // Only targets that start with dakkapel zijwang affect the orientation.
                        if (hasDakkapelzijwang != null && hasDakkapelzijwang.Doel.StartsWith("dakkapel zijwang")) {
                            var normaal = (new DhGeOppervlak(vlak).BasisVlak as DhGeBasisVlakPlat).Normaal;
                            // True when the placement maps its local x axis to negative global x,
                            // so the block is mirrored in x.
                            var isnegativxblock = (plaatsing.NaarGlobaal * DhGeRichting.XAs()).x < 0;
                            // Each test reads as (sign test on the normal) == mirrored. For links
                            // in an unmirrored block, a normal with x above 0 gives false == false
                            // and is reversed, while x below 0 is kept, so the side ends up facing
                            // -x. A mirrored block reverses the other case. Rechts, voor and
                            // achter work the same way, ending at +x, -y and +y.
                            if (hasDakkapelzijwang.Doel.EndsWith("links") && normaal.x < 0 == isnegativxblock ||
                                hasDakkapelzijwang.Doel.EndsWith("rechts") && normaal.x > 0 == isnegativxblock ||
                                hasDakkapelzijwang.Doel.EndsWith("voor") && normaal.y < 0 == isnegativxblock ||
                                hasDakkapelzijwang.Doel.EndsWith("achter") && normaal.y > 0 == isnegativxblock) {
                                vlak.DraaiOm();
                            }
                        }
                    }

                    // Outside a cross-section the thickness is the element height, or 0 without
                    // HoogteInfo.
                    vlakDikte = plaatsing.HoogteInfo == null ? 0 : plaatsing.HoogteInfo.ElementHoogte;
                }

                return new VlakMetDikte(vlak, vlakDikte);
            } catch (Exception e) {
                // Any failure, including the segment-count check above, is rethrown with the
                // coupling name and relation, keeping the original as the inner exception.
                throw new DhException($"Er was een probleem bij het verwerken van de SMARK-T4 '{koppeling.Naam}' in {koppeling.Relatie}.dhg", e);
            }
        }

        /// <summary>
        /// Ruimt de map <paramref name="uitvoerPad"/> op (indien de map bestaat).
        /// </summary>
        /// <param name="uitvoerPad"></param>
        private void RuimOp(string uitvoerPad) {
            // A missing folder is left alone.
            if (Directory.Exists(uitvoerPad)) {
                // All files in the folder and its subfolders are deleted first; an error there is
                // not caught and stops the cleanup.
                var files = Directory.GetFiles(uitvoerPad, "*", SearchOption.AllDirectories);
                foreach (var file in files) {
                    File.Delete(file);
                }

                try {
                    // Failures when removing the folder tree itself are swallowed, so the folder
                    // may still exist afterwards.
                    Directory.Delete(uitvoerPad, true);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Maak een bouwbesluitinstantie met het juiste instantietype (Bouwbesluitinstantietype) aan het gebouwModel.InstantiesModel.
        /// </summary>
        private DhInstantie MaakInstantie(string bouwbesluitInstantieType, DhInstantiesModel InstantiesModel) {
            // Creation is left entirely to DhGebouwModelFactory.
            return DhGebouwModelFactory.MaakInstantie(bouwbesluitInstantieType, InstantiesModel);
        }

        /// <summary>
        /// Koppelt twee DhInstanties (Onder en Boven) aan elkaar via de InstantiesModel van gebouwModel
        /// </summary>
        private void KoppelInstantie(DhGebouwModel.DhGebouwModel gebouwModel, Guid InstantieOnderId, Guid InstantieBovenId) {
            // Passes both ids on unchanged, in onder then boven order.
            gebouwModel.KoppelInstantie(InstantieOnderId, InstantieBovenId);
        }

        /// <summary>
        /// Wijzig een eigenschapwaarde van de instantie met <paramref name="InstantieId"/> en eigenschap met <paramref name="EigenschapId"/>.
        /// </summary>
        private bool WijzigInstantieEigenschapWaarde(DhGebouwModel.DhGebouwModel gebouwModel, Guid InstantieId, Guid EigenschapId, object Waarde) {
            // Returns the model's result unchanged.
            return gebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, EigenschapId, Waarde);
        }

        /// <summary>
        /// Wijzigt de lokatie van het geometriemodel behorende bij <paramref name="ObjectId"/> naar de geometrie uit <paramref name="Element"/>
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="ObjectId">Het ObjectId van het geometriemodel.</param>
        /// <param name="Element">Het element met geometrie en positie/oriëntatie</param>
        private void WijzigInstantieLokatie(DhGebouwModel.DhGebouwModel gebouwModel, Guid ObjectId, DhGeElement Element) {
            // Hands the element to the model unchanged.
            gebouwModel.WijzigInstantieLokatie(ObjectId, Element);
        }

        /// <summary>
        /// Wijzigt de lokatie van het geometriemodel behorende bij <paramref name="ObjectId"/> naar de
        /// geometrie en positie/oriëntatie die in <paramref name="MeetData"/> is opgeslagen.
        /// </summary>
        /// <param name="gebouwModel"></param>
        /// <param name="ObjectId"></param>
        /// <param name="MeetData"></param>
        private bool WijzigInstantieLokatieMeetData(DhGebouwModel.DhGebouwModel gebouwModel, Guid ObjectId, string MeetData) {
            // Returns the model's result unchanged.
            return gebouwModel.WijzigInstantieLokatieMeetData(ObjectId, MeetData);
        }
    }
}
