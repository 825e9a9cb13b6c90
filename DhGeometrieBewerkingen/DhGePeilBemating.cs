/*
 * Places level markers (peilmaten) as symbol placements with leader lines in a 2D model, and can
 * derive those levels from layer-tagged elements of a 3D model. An instance holds the target
 * model, the geometry that stores the definitions, and the placement settings. Plaats creates the
 * leader-line style and the marker symbol definition on first use, then hands everything to the
 * static PlaatsPeilmaten. The static DoelTekeningType chooses the layer code for every element
 * created afterwards, for all instances at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// The instance keeps the target model and geometry between calls, so that repeated Plaats
    /// calls reuse one leader-line style and one marker symbol.
    /// </summary>
    public class DhGePeilBemating
    {


        /// <summary>
        /// The drawing type chosen here selects the layer prefix that NLSfbCode returns.
        /// </summary>
        public enum TekeningType
        {
            Ontwerp,
            Bestek,
            Werk,
            Verkoop

        }

        /// <summary>
        /// Returns false and adds nothing when there are no levels, the model or symbol is null, or
        /// the counts of levels and texts differ. Otherwise each level gets a symbol placement and
        /// a short horizontal leader line, and a vertical line then joins them.
        /// </summary>
        private static bool PlaatsPeilmaten(List<Double> peilMaten, Double xPositie, List<String> peilTeksten, Boolean spiegelen, DhGeAfbeeldstijlDefinitie aanhaalLijnDef, DhGe2DSymboolDefinitie symboolDefinitie, DhGe2DModel doelModel, DhGeGeometrie doelGeometrie, Double offset = 600.0)
        {
            if (peilMaten.Count == 0)
            {
                return false;
            }

            if (peilTeksten.Count < 0)
            {
                return false;   
            }

            if (doelModel == null)
            {
                return false;
            }

            if (symboolDefinitie == null)
            {
                return false;   
            }

            // Levels and texts are paired by index, so a count mismatch is rejected before
            // anything is added.
            if (peilTeksten.Count != peilMaten.Count)
            {
                return false;
            }
            for (int i = 0; i < peilMaten.Count; i++)
            {
                Double peilMaat = peilMaten[i];
                String teksten = peilTeksten[i];
                // With xPositie 1000 and offset 600, the marker sits at x 1600, or at x 400 when
                // spiegelen is set, and always at y equal to the level.
                DhGePunt doelPunt = new DhGePunt(xPositie + offset, peilMaat, 0.0);
              
                if (spiegelen == true)
                {
                    doelPunt = new DhGePunt(xPositie - offset, peilMaat, 0.0);
                }

                DhGeTransformatie doelTransformatie = new DhGeTransformatie(doelPunt);
                String symboolCode = symboolDefinitie.Code;
                // A non-empty text switches the placement to a per-text copy of the symbol; null
                // or empty keeps the shared definition.
                if (!String.IsNullOrEmpty(teksten))
                {
                    symboolCode = MaakSymboolOverride(symboolDefinitie, teksten, doelGeometrie);
                }

                DhGe2DSymboolPlaatsing doelPlaatsing = new DhGe2DSymboolPlaatsing(symboolCode, doelTransformatie);
                doelPlaatsing.SchaalSet = new DhGeSchaalSet(true);
                doelPlaatsing.Laag = LaagSymboolSymbolen;
                // When spiegelen is false this stays a default transformation, so the Transformeer
                // call below is applied either way.
                DhGeTransformatie spiegelTransformatie = new DhGeTransformatie();

                if (spiegelen == true)
                {
                    spiegelTransformatie.SpiegelY(0.0,doelPunt);
                }

                doelPlaatsing.Transformeer(spiegelTransformatie);
                doelModel.Add(doelPlaatsing);
                // The leader runs from the measured line at xPositie to the marker point, on the
                // same height.
                DhGe1DElement aanhaalLijn = MaakAanhaalLijn(new DhGePunt(xPositie, peilMaat, 0.0),doelPunt,aanhaalLijnDef);
                doelModel.Add(aanhaalLijn);

            }
            // The vertical line uses the first and last entries in list order, not the minimum and
            // maximum, so it spans the whole range only when the levels are sorted.
            Double aanhaalXPositie = xPositie + offset;
            if (spiegelen == true)
            {
                aanhaalXPositie = xPositie - offset;
            }

            doelModel.Add(MaakAanhaalLijn(new DhGePunt(aanhaalXPositie, peilMaten.First(), 0.0), new DhGePunt(aanhaalXPositie, peilMaten.Last(), 0.0), aanhaalLijnDef));
            return true;

        }

        /// <summary>
        /// The style and symbol stay null here on purpose, and Plaats fills them lazily. The Offset
        /// of 600 matches the default of PlaatsPeilmaten.
        /// </summary>
        public DhGePeilBemating(DhGe2DModel doelModel, DhGeGeometrie doelGeometrie)
        {
            Spiegelen = false;
            Positie = 0.0;
            Offset = 600.0;
            this.AanhaalLijnStijl = null;
            this.SymboolDefinitie = null;
            this.Model = doelModel;
            this.Geometrie = doelGeometrie;
        }

        /// <summary>
        /// Returns the result of PlaatsPeilmaten, and false means nothing was added to the model.
        /// The style and symbol created here are stored, so a later call reuses them.
        /// </summary>
        public Boolean Plaats( List<Double> peilMaten, List<String> peilTeksten)
        {
            // The new style is registered in the geometry's display definitions before use, so the
            // ObjectId set on leader lines refers to a definition that exists.
            if (AanhaalLijnStijl == null)
            {
                DhGeAfbeeldstijlDefinitie aanhaalLijnstyl = MaakAanhaalLijnStijl();
                this.Geometrie.AfbeeldDefinities.Add(aanhaalLijnstyl);
                AanhaalLijnStijl = aanhaalLijnstyl;
            }

            // MaakPeilSymbool returns an existing definition with the default name if the geometry
            // already has one.
            if (SymboolDefinitie == null)
            {
                DhGe2DSymboolDefinitie symboolDefinitie = MaakPeilSymbool(this.Geometrie);
                SymboolDefinitie = symboolDefinitie;
            }

            return PlaatsPeilmaten(peilMaten, Positie, peilTeksten, Spiegelen, AanhaalLijnStijl, SymboolDefinitie, this.Model, this.Geometrie, Offset);
        }

        /// <summary>
        /// Imports a symbol from an external geometry into model and returns the merged copy found
        /// by code. Null inputs, an external geometry without sections, a first section without a
        /// symbol placement, or a placement without a 2D symbol definition all give null.
        /// </summary>
        public static DhGe2DSymboolDefinitie LeesDefinitieInModel(DhGeGeometrie externeDefinitie, DhGeGeometrie model)
        {
            if (externeDefinitie == null)
            {
                return null;
            }

            if (model == null)
            {
                return null;
            }

            if (externeDefinitie.Snedes.Count == 0)
            {
                return null;
            }

            // Only the first section is searched, and within it only the first symbol placement.
            DhGe2DSymboolPlaatsing symboolPlaatsing = externeDefinitie.Snedes.FirstOrDefault().Where( iets => iets is DhGe2DSymboolPlaatsing).ToList().FirstOrDefault() as DhGe2DSymboolPlaatsing;

            if (symboolPlaatsing == null)
            {
                return null;
            }
            
            DhGe2DSymboolDefinitie symboolDefinitie = symboolPlaatsing.ZoekModelDefinitie() as DhGe2DSymboolDefinitie;

            if (symboolDefinitie == null)
            {
                return null;
            }

           // Before merging, the text of every text element in every 2D model definition is
           // overwritten with the same format string as MaatVoeringFormatTekst, so imported
           // markers show the same label as the built-in one.
           foreach (IDhGeModelDefinitie iets in externeDefinitie.ModelDefinities.Where(x => x is DhGe2DModelDefinitie))
           {
              foreach (DhGeElement element in (iets as DhGe2DModelDefinitie).Where(y => y is DhGeTekstElement))
              {
                (element as DhGeTekstElement).Tekst = "{%f[{%Y}*1000.0]:0:0}";
              }
           }

            model.MergeDefinities(externeDefinitie);
            // The lookup happens after the merge, so the result belongs to model and not to the
            // external geometry.
            symboolDefinitie = model.ModelDefinities[symboolDefinitie.Code] as DhGe2DSymboolDefinitie;
            return symboolDefinitie;

        }

        /// <summary>
        /// Returns null for a null or empty model. If no element is on StramienLaag, the result is
        /// the freshly constructed box with nothing added.
        /// </summary>
        public static DhGeBoundingBox GeefBoundingBoxStramien(DhGe2DModel model)
        {
            if (model == null)
            {
                return null;
            }

            if (model.Count == 0)
            {
                return null;
            }

            DhGeBoundingBox doelBoundingBox = new DhGeBoundingBox();
            foreach (DhGeElement element in model)
            {
                // String.Compare without options is case-sensitive and culture-aware, so only an
                // exact layer name adds to the box.
                if (String.Compare(element.Laag.Naam,StramienLaag) == 0)
                {
                    doelBoundingBox += element.BoundingBox;
                }
            }

            return doelBoundingBox;
        }

        /// <summary>
        /// Returns null for a null or empty model, otherwise the sorted list of all rounded floor
        /// tops, plus the highest gutter top and the highest roof top. For example, floor tops 0.2
        /// and 2999.6, gutter tops 5600 and 5800.4, and a roof top 9000 give [0, 3000, 5800, 9000].
        /// </summary>
        public static List<Double> BepaalPeilmatenUit3DModel(DhGe3DModel bronModel)
        {
            if (bronModel == null)
            {
                return null;
            }

            if (bronModel.Count == 0)
            {
                return null;
            }

            List<Double> hoogteLijstVloer = new List<double>();
            List<Double> hoogteLijstGoot = new List<double>();
            List<Double> hoogteLijstDak = new List<double>();
            foreach (DhGeElement element in bronModel)
            {
                String laagNaam = element.Laag.Naam;
                // A layer matches when its name equals the constant or its lowercase name occurs
                // inside the lowercase constant. The checks run in the order floor, gutter, roof,
                // so the first match wins.
                if (String.Compare(laagNaam, VloerLaag) == 0 || VloerLaag.ToLower().Contains(laagNaam.ToLower()))
                {
                    // Math.Round defaults to rounding halves to even, so a top of 2500.5 becomes
                    // 2500.
                    Double hoogte = Math.Round(element.BoundingBox.ZMax);
                    // Removing before adding keeps each rounded height at most once, placed at its
                    // latest position.
                    hoogteLijstVloer.Remove(hoogte);
                    hoogteLijstVloer.Add(hoogte);

                }
                else if (String.Compare(laagNaam, GootLaag) == 0 || GootLaag.ToLower().Contains(laagNaam.ToLower()))
                {
                    Double hoogte = Math.Round(element.BoundingBox.ZMax);
                    hoogteLijstGoot.Remove(hoogte);
                    hoogteLijstGoot.Add(hoogte);

                }
                else if (String.Compare(laagNaam, DakLaag) == 0 || DakLaag.ToLower().Contains(laagNaam.ToLower()))
                {
                    Double hoogte = Math.Round(element.BoundingBox.ZMax);
                    hoogteLijstDak.Remove(hoogte);
                    hoogteLijstDak.Add(hoogte);
                }
            }

            List<Double> uniekeHoogteLijstVloer = new List<double>();
            foreach (Double hoogte in hoogteLijstVloer)
            {
                if (!uniekeHoogteLijstVloer.Contains(hoogte))
                {
                    uniekeHoogteLijstVloer.Add(hoogte);
                }
            }

            // Only the highest gutter and the highest roof are kept, and a category with no
            // elements adds nothing.
            if (hoogteLijstGoot.Count != 0)
            {
                hoogteLijstGoot.Sort();
                uniekeHoogteLijstVloer.Add(hoogteLijstGoot.Last());
            }

            if (hoogteLijstDak.Count != 0)
            {
                hoogteLijstDak.Sort();
                uniekeHoogteLijstVloer.Add(hoogteLijstDak.Last());
            }

            // The final sort gives an ascending order, which the first and last entries used by
            // PlaatsPeilmaten rely on.
            uniekeHoogteLijstVloer.Sort();

            return uniekeHoogteLijstVloer;
        }
        /// <summary>
        /// The line holds only the style's ObjectId, so the style must also be registered in the
        /// geometry, as Plaats does.
        /// </summary>
        private static DhGe1DElement MaakAanhaalLijn(DhGePunt startpunt, DhGePunt eindpunt, DhGeAfbeeldstijlDefinitie afbeeldstijl)
        {
            DhGePolylijn doelPolyLijn = new DhGePolylijn(startpunt, eindpunt);
            DhGe1DElement doelAanhaalLijn = new DhGe1DElement(doelPolyLijn);
            doelAanhaalLijn.SchaalSet = new DhGeSchaalSet(true);
            doelAanhaalLijn.Laag = LaagAanhaalLijnen;
            doelAanhaalLijn.StijlDefObjectId = afbeeldstijl.ObjectId;

            return doelAanhaalLijn;
        }

        /// <summary>
        /// Builds a black dash-dot line style of thickness 0.18 under a new GUID, but does not
        /// register it, so the caller has to add it to a geometry.
        /// </summary>
        public static DhGeAfbeeldstijlDefinitie MaakAanhaalLijnStijl()
        {
            DhGeDefinities doelDefinities = new DhGeDefinities();
            DhGeTekenStijlDefinitie doelStijlDef = new DhGeTekenStijlDefinitie();
            DhGeTekenStijl doelTekenStijl = new DhGeTekenStijl();
            doelTekenStijl.LijnStijl = new DhGeLijnStijl();
            DhGeSchaalLijnStijl doelLijnStijl = new DhGeSchaalLijnStijl(System.Drawing.Color.FromArgb(255, 0, 0, 0), new DhGeSchaalSet(true));
            doelLijnStijl.LijnType = System.Drawing.Drawing2D.DashStyle.DashDot;
            doelLijnStijl.Dikte = 0.18;
            doelTekenStijl.LijnStijl.Add(doelLijnStijl);
            doelStijlDef.TekenStijl = doelTekenStijl;
            doelDefinities.Add(doelStijlDef);
            DhGeAfbeeldstijlDefinitie doelAfbeeldStijl = new DhGeAfbeeldstijlDefinitie(Guid.NewGuid().ToString(), doelDefinities);

            return doelAfbeeldStijl;
        }

        /// <summary>
        /// Reuses a definition already stored under DefaultPeilmaatSymboolNaam. Otherwise it builds
        /// the symbol, registers it and its own solid line style in OudeGeometrie, and returns it.
        /// </summary>
        public static DhGe2DSymboolDefinitie MaakPeilSymbool(DhGeGeometrie OudeGeometrie)
        {
            // The existing entry is cast with as, so an entry of another definition type under
            // this name yields null.
            if (OudeGeometrie.ModelDefinities[DefaultPeilmaatSymboolNaam] != null)
            {
                return OudeGeometrie.ModelDefinities[DefaultPeilmaatSymboolNaam] as DhGe2DSymboolDefinitie;
            }

            DhGe2DSymboolDefinitie doelSymboolDefinitie = new DhGe2DSymboolDefinitie(DefaultPeilmaatSymboolNaam);
            doelSymboolDefinitie.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht);

            // The origin is the insertion point that PlaatsPeilmaten places at each level.
            DhGeReferentiePunt doelReferentiePunt = new DhGeReferentiePunt(new DhGePunt(0.0, 0.0, 0.0)) ;
            doelReferentiePunt.SchaalSet = new DhGeSchaalSet(true);
            doelReferentiePunt.Kleur = System.Drawing.Color.FromArgb(255,0,0);
            doelReferentiePunt.WeergaveStatus = WeergaveStatusType.Informatief;

            // This solid black style of thickness 0.18 is separate from the dash-dot leader style.
            // It is added to the geometry only when a new symbol is built.
            DhGeDefinities aanhaalStijlDefinities = new DhGeDefinities();
            DhGeTekenStijlDefinitie aanhaalStijlDef = new DhGeTekenStijlDefinitie();
            DhGeTekenStijl aanhaalStijlTekenStijl = new DhGeTekenStijl();
            aanhaalStijlTekenStijl.LijnStijl = new DhGeLijnStijl();
            DhGeSchaalLijnStijl aanhaalStijlLijnStijl = new DhGeSchaalLijnStijl(System.Drawing.Color.FromArgb(255,0,0,0), new DhGeSchaalSet(true));
            aanhaalStijlLijnStijl.Dikte = 0.18;
            aanhaalStijlTekenStijl.LijnStijl.Add(aanhaalStijlLijnStijl);
            aanhaalStijlDef.TekenStijl = aanhaalStijlTekenStijl;
            aanhaalStijlDefinities.Add(aanhaalStijlDef);
            DhGeAfbeeldstijlDefinitie doelAfbeeldstijlDefinitie = new DhGeAfbeeldstijlDefinitie(Guid.NewGuid().ToString(), aanhaalStijlDefinities);

            OudeGeometrie.AfbeeldDefinities.Add(doelAfbeeldstijlDefinitie);

            // One leg runs from the origin up and to the right to (120, 245).
            DhGePunten linkeLijnPunten = new DhGePunten();
            linkeLijnPunten.Add(new DhGePunt(0.0, 0.0, 0.0));
            linkeLijnPunten.Add(new DhGePunt(120.0, 245.0, 0.0));

            DhGePolylijn linkeLijnPolylijn = new DhGePolylijn(linkeLijnPunten);
            DhGe1DElement linkeLijnElement = new DhGe1DElement(linkeLijnPolylijn);
            linkeLijnElement.SchaalSet = new DhGeSchaalSet(true);
            linkeLijnElement.Laag = LaagSymboolLijnen;
            linkeLijnElement.StijlDefObjectId = doelAfbeeldstijlDefinitie.ObjectId;

            // This polyline runs down from (0, 385) to the origin, then up and to the left to
            // (-120, 245), and then horizontally to the right at y 245.
            DhGePunten rechteLijnPunten = new DhGePunten();
            rechteLijnPunten.Add(new DhGePunt(0.0, 385.0, 0.0));
            rechteLijnPunten.Add(new DhGePunt(0.0, 0.0, 0.0));
            rechteLijnPunten.Add(new DhGePunt(-120.0, 245.0, 0.0));
            rechteLijnPunten.Add(new DhGePunt(1452.5009765625, 245.0, 0.0));

            DhGePolylijn rechteLijnPolylijn = new DhGePolylijn(rechteLijnPunten);
            DhGe1DElement rechteLijnElement = new DhGe1DElement(rechteLijnPolylijn);
            rechteLijnElement.SchaalSet = new DhGeSchaalSet(true);
            rechteLijnElement.Laag = LaagSymboolLijnen;
            rechteLijnElement.StijlDefObjectId = doelAfbeeldstijlDefinitie.ObjectId;

            // The label is placed above the horizontal line at (120, 300), bottom-left aligned,
            // with a fixed height of 1.8 mm.
            DhGeTekstElement doelTekstElement = new DhGeTekstElement(MaatVoeringFormatTekst,new DhGePunt(120.0, 300.0, 0.0));
            doelTekstElement.SchaalSet = new DhGeSchaalSet(true);
            doelTekstElement.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Links;
            doelTekstElement.VerticaleUitlijning = DhGeVerticaleUitlijning.Onder;
            doelTekstElement.Laag = LaagSymboolTeksten;
            doelTekstElement.WeergaveStatus = WeergaveStatusType.Informatief;
            doelTekstElement.TekstStijl.HoogteAbsoluut = true;
            doelTekstElement.TekstStijl.HoogteInMm = 1.8;
            doelTekstElement.TekstStijl.RegelAfstand = 2;
            doelSymboolDefinitie.Add(doelReferentiePunt);
            doelSymboolDefinitie.Add(linkeLijnElement);
            doelSymboolDefinitie.Add(rechteLijnElement);
            doelSymboolDefinitie.Add(doelTekstElement);
            OudeGeometrie.ModelDefinities.Add(doelSymboolDefinitie);

            return doelSymboolDefinitie;

        }

        /// <summary>
        /// Returns the code of a copy of the source symbol whose text elements show tekst. The code
        /// is the source code with tekst appended, so a repeated text reuses the copy already
        /// registered.
        /// </summary>
        private static String MaakSymboolOverride(DhGe2DSymboolDefinitie symboolDefinitieBron, String tekst, DhGeGeometrie Geometrie) 
        {
            String doelCode = symboolDefinitieBron.Code + tekst;
            if (Geometrie.ModelDefinities[doelCode] != null)
            {
                return doelCode;
            }

            DhGe2DSymboolDefinitie doelSymboolDefinitie = new DhGe2DSymboolDefinitie(symboolDefinitieBron); 
            doelSymboolDefinitie.Code = doelCode;
            // Each "%s" in the text becomes the level format string, so "vloer %s" keeps the level
            // value after the word.
            foreach (DhGeTekstElement textElement in doelSymboolDefinitie.Elementen.Where(y => y is DhGeTekstElement))
            {
                String doelTekst = tekst;
                doelTekst = doelTekst.Replace("%s",MaatVoeringFormatTekst);
                textElement.Tekst = doelTekst;
            }

            Geometrie.ModelDefinities.Add(doelSymboolDefinitie);

            return doelSymboolDefinitie.Code;
        }

        private static List<double> BepaalKozijnPeilMaten2DModel(DhGe2DModel bronmodel)
        {

            return null;
        }

        /// <summary>
        /// Elements on this layer define the bounding box returned by GeefBoundingBoxStramien.
        /// </summary>
        private static String StramienLaag
        {
            get
            {
                return "NLSfb EA.Symbool";
            }
        }

        /// <summary>
        /// The floor, gutter and roof layer names are matched in BepaalPeilmatenUit3DModel.
        /// </summary>
        private static String VloerLaag
        {
            get
            {
                return "NLSfb 23.Standaard";
            }
        }

        private static String GootLaag
        {
            get
            {
                return "NLSfb 52.Standaard";
            }
        }

        private static String DakLaag
        {
            get
            {
                return "NLSfb 27.Standaard";
            }
        }

        /// <summary>
        /// Each read builds a new layer object, and its name depends on DoelTekeningType at that
        /// moment. All four layer properties give the same name.
        /// </summary>
        private static DhGeLaag LaagAanhaalLijnen
        {
            get
            {
                return new DhGeLaag("NLSfb " + NLSfbCode() + ".Maat");
            }
        }

        private static DhGeLaag LaagSymboolLijnen
        {
            get
            {
                return new DhGeLaag("NLSfb " + NLSfbCode() + ".Maat");
            }
        }

        private static DhGeLaag LaagSymboolTeksten
        {
            get
            {
                return new DhGeLaag("NLSfb " + NLSfbCode() + ".Maat");
            }
        }

        private static DhGeLaag LaagSymboolSymbolen
        {
            get
            {
                return new DhGeLaag("NLSfb " + NLSfbCode() + ".Maat");
            }
        }

        /// <summary>
        /// Maps the drawing type to the layer code, and any unlisted value falls back to the design
        /// code.
        /// </summary>
        private static String NLSfbCode()
        {
            switch (DoelTekeningType)
            {
                case TekeningType.Bestek:
                    return "YB";
                case TekeningType.Ontwerp:
                    return "YA";
                case TekeningType.Werk:
                    return "YD";
                case TekeningType.Verkoop:
                    return "YC";
                default:
                    return "YA";

            }
        }

        /// <summary>
        /// Used as the symbol label and substituted for "%s" in override texts.
        /// </summary>
        private static String MaatVoeringFormatTekst
        {
            get
            {
                return "{%f[{%Y}*1000.0]:0:0}";
            }
        }

        private static String DefaultPeilmaatSymboolNaam
        {
            get
            {
                return "DefaultPeilmaatSymbool";
            }
        }


        /// <summary>
        /// This value is static and so shared by all instances, and it changes the layers of
        /// everything created after it is set.
        /// </summary>
        public static TekeningType DoelTekeningType { get; set; }

        /// <summary>
        /// The x coordinate of the measured line where the leaders start.
        /// </summary>
        public double Positie { get; set; }

        /// <summary>
        /// When set, markers go to the left of Positie and are mirrored.
        /// </summary>
        public bool Spiegelen { get; set; }

        /// <summary>
        /// The horizontal distance from Positie to the markers.
        /// </summary>
        public double Offset { get; set; }

        public DhGe2DModel Model { get; set; }

        /// <summary>
        /// Stays null until Plaats fills it, unless it is assigned beforehand, for example with the
        /// result of LeesDefinitieInModel.
        /// </summary>
        public DhGe2DSymboolDefinitie SymboolDefinitie { get; set; }

        public DhGeAfbeeldstijlDefinitie AanhaalLijnStijl { get; set; }

        public DhGeGeometrie Geometrie { get; set; }

    }


}
