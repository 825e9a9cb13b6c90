/*
 * Builds in-memory test objects for the DhInvoeg piece types and gives each one a hard-coded
 * geometry. The public Lees* methods create a list, and for each item they call a ZetTestWaarden*
 * helper. That helper sets fixed property values and a fresh GUID name, then calls the matching
 * Maak*Geometrie builder and passes the result to ZetGeometrie. Each builder registers a fill
 * style and a model definition holding one polygon element, sometimes with a control point and
 * insertion-point placements. It then adds one placement to Model2D5, with copies of that
 * placement in Model3D and in a LinkerAanzicht section. No state is kept between calls, so every
 * call returns new, unshared objects.
 */
using System;
using System.Collections.Generic;

using System.Drawing;

using LorsaLin;
using DhGeometrie;

using TelroRix;
using GalreLin;



namespace DhInvoegen
{
    /// <summary>
    /// Has only static members and no fields, so nothing carries over from one call to the next.
    /// </summary>
    public class DhInvoegTestData
    {
        /// <summary>
        /// Returns four items; the loop counter is passed on as the seed, and its parity picks the
        /// KozijnStijlType, so the list alternates StijlMontage, StijlZonderAanslag, StijlMontage,
        /// StijlZonderAanslag.
        /// </summary>
        public static List<DhInvoegIntermediairOnder> LeesIntermediairsOnder()
        {
            List<DhInvoegIntermediairOnder> TestIntermediairs = new List<DhInvoegIntermediairOnder>();
            // The counter is used only for its parity in ZetTestWaardenIntermediair; the count of
            // 4 gives two items of each stijl type.
            for (int zaad = 0; zaad < 4; zaad++)
            {
                DhInvoegIntermediairOnder Intermediair = new DhInvoegIntermediairOnder();
                ZetTestWaardenIntermediairOnder(Intermediair, zaad);
                TestIntermediairs.Add(Intermediair);
            }
            return TestIntermediairs;
        }

        /// <summary>
        /// Same four-item pattern as LeesIntermediairsOnder, but without the Onder-only StapNummer
        /// and DorpelType values.
        /// </summary>
        public static List<DhInvoegIntermediairBoven> LeesIntermediairsBoven()
        {
            List<DhInvoegIntermediairBoven> TestIntermediairs = new List<DhInvoegIntermediairBoven>();
            for (int zaad = 0; zaad < 4; zaad++)
            {
                DhInvoegIntermediairBoven Intermediair = new DhInvoegIntermediairBoven();
                ZetTestWaardenIntermediairBoven(Intermediair, zaad);
                TestIntermediairs.Add(Intermediair);
            }
            return TestIntermediairs;
        }

        /// <summary>
        /// Same four-item pattern, using the shared intermediair values unchanged.
        /// </summary>
        public static List<DhInvoegIntermediairZijkant> LeesIntermediairsZijkant()
        {
            List<DhInvoegIntermediairZijkant> TestIntermediairs = new List<DhInvoegIntermediairZijkant>();
            for (int zaad = 0; zaad < 4; zaad++)
            {
                DhInvoegIntermediairZijkant Intermediair = new DhInvoegIntermediairZijkant();
                ZetTestWaardenIntermediairZijkant(Intermediair, zaad);
                TestIntermediairs.Add(Intermediair);
            }
            return TestIntermediairs;
        }

        /// <summary>
        /// Returns two items; the loop counter is not passed on, so both get the same property
        /// values and differ only in their GUID Naam and their separate geometry instances.
        /// </summary>
        public static List<DhInvoegVensterbank> LeesVensterbanken()
        {
            List<DhInvoegVensterbank> TestIntermediairs = new List<DhInvoegVensterbank>();
            for (int zaad = 0; zaad < 2; zaad++)
            {
                DhInvoegVensterbank Intermediair = new DhInvoegVensterbank();
                ZetTestWaardenVensterbank(Intermediair);
                TestIntermediairs.Add(Intermediair);
            }
            return TestIntermediairs;
        }

        /// <summary>
        /// Two dorpels with identical settings; only the GUID Naam and the geometry object differ
        /// per item.
        /// </summary>
        public static List<DhInvoegDorpel> LeesDorpels()
        {
            List<DhInvoegDorpel> TestIntermediairs = new List<DhInvoegDorpel>();
            for (int zaad = 0; zaad < 2; zaad++)
            {
                DhInvoegDorpel Intermediair = new DhInvoegDorpel();
                ZetTestWaardenDorpel(Intermediair);
                TestIntermediairs.Add(Intermediair);
            }
            return TestIntermediairs;
        }

        /// <summary>
        /// Unlike the other Lees* methods, this has no loop and returns a list with exactly one
        /// latei.
        /// </summary>
        public static List<DhInvoegLatei> LeesLateien()
        {
            List<DhInvoegLatei> TestIntermediairs = new List<DhInvoegLatei>();
            DhInvoegLatei Intermediair = new DhInvoegLatei();
            ZetTestWaardenLatei(Intermediair);
            TestIntermediairs.Add(Intermediair);
            return TestIntermediairs;
        }

        /// <summary>
        /// Two aftimmerlatten with identical settings; the loop counter is unused apart from
        /// counting.
        /// </summary>
        public static List<DhInvoegAftimmerlat> LeesAftimmerlatten()
        {
            List<DhInvoegAftimmerlat> TestIntermediairs = new List<DhInvoegAftimmerlat>();
            for (int zaad = 0; zaad < 2; zaad++)
            {
                DhInvoegAftimmerlat Intermediair = new DhInvoegAftimmerlat();
                ZetTestWaardenAftimmerlat(Intermediair);
                TestIntermediairs.Add(Intermediair);
            }
            return TestIntermediairs;
        }



        /// <summary>
        /// Sets the two fields that only the Onder type has (StapNummer 2, DorpelType 1), then
        /// hands off to the shared intermediair helper for everything else.
        /// </summary>
        private static void ZetTestWaardenIntermediairOnder(DhInvoegIntermediairOnder Onder, int Zaad)
        {
            Onder.StapNummer = 2;
            Onder.DorpelType = 1;

            ZetTestWaardenIntermediair(Onder, Zaad);
        }

        private static void ZetTestWaardenIntermediairBoven(DhInvoegIntermediairBoven Boven, int Zaad)
        {
            ZetTestWaardenIntermediair(Boven, Zaad);
        }

        private static void ZetTestWaardenIntermediairZijkant(DhInvoegIntermediairZijkant Zijkant, int Zaad)
        {
            ZetTestWaardenIntermediair(Zijkant, Zaad);
        }

        /// <summary>
        /// Takes the DhInvoegIntermediair base type, so the Onder, Boven and Zijkant setters all
        /// reuse it; each call builds its own geometry, so no two intermediairs share one.
        /// </summary>
        private static void ZetTestWaardenIntermediair(DhInvoegIntermediair Intermediair, int Zaad)
        {
            // A new GUID per call keeps every Naam unique, even across items built with the same
            // seed.
            Intermediair.Naam = Guid.NewGuid().ToString();
            Intermediair.SchilType = SchilTypeEnum.Spouw;

            // Example: seeds 0 and 2 give remainder 0 and select StijlMontage; seeds 1 and 3 give
            // remainder 1 and select StijlZonderAanslag.
            if ((Zaad % 2) == 0)
            {
                Intermediair.KozijnStijlType = DhKozijnStijlInvoegTypeEnum.StijlMontage;
            }
            else
            {
                Intermediair.KozijnStijlType = DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
            }

            Intermediair.PastVanafP6MinP3 = 0;
            Intermediair.OmzetMagVanafP6MinP3 = 0;
            Intermediair.OmzetMoetVanafP6MinP3 = 0;
            Intermediair.PastNietVanafP6MinP3 = 0;
            Intermediair.Stellat = true;
            Intermediair.MetLood = false;
            // Set to NaN while the matching Binnenkant-Buitenblad distance is 0; any numeric
            // comparison with NaN evaluates false, so code reading it sees a different result than
            // for 0.
            Intermediair.AfstandVoorkantSpouwlatBuitenkantBinnenblad = Double.NaN;
            Intermediair.AfstandVoorkantSpouwlatBinnenkantBuitenblad = 0;

            DhGeGeometrie Geometrie = MaakIntermediairGeometrie();

            // The geometry is attached only after all scalar properties are set.
            Intermediair.ZetGeometrie(Geometrie);
        }

        /// <summary>
        /// Sets every bound and offset to 0 and allows lood; only MaximaleTotaalMaat is non-zero.
        /// </summary>
        private static void ZetTestWaardenDorpel(DhInvoegDorpel Dorpel)
        {
            Dorpel.Naam = Guid.NewGuid().ToString();

            Dorpel.BovengrensWel = 0;
            Dorpel.BovenmaatStelruimte = 0;
            Dorpel.BovenmaatTOVOnderkantSpouwlat = 0;
            Dorpel.DorpelType = 1;
            Dorpel.MagMetLood = true;
            Dorpel.OndergrensWel = 0;
            Dorpel.OndermaatStelruimte = 0;
            Dorpel.OndermaatTOVOnderkantKozijn = 0;
            Dorpel.OndermaatTOVOnderkantSpouwlat = 0;
            Dorpel.Rotatie = 0;
            Dorpel.MinimaleTotaalMaat = 0;
            // With the minimum at 0 and the maximum at 100, the allowed total size runs from 0 to
            // 100.
            Dorpel.MaximaleTotaalMaat = 100;

            DhGeGeometrie Geometrie = MaakDorpelGeometrie();

            Dorpel.ZetGeometrie(Geometrie);
        }

        /// <summary>
        /// Only Naam and Breedte 15 are set; everything else keeps the type's defaults.
        /// </summary>
        private static void ZetTestWaardenVensterbank(DhInvoegVensterbank Vensterbank)
        {
            Vensterbank.Naam = Guid.NewGuid().ToString();
            Vensterbank.Breedte = 15;


            DhGeGeometrie Geometrie = MaakVensterbankGeometrie();

            Vensterbank.ZetGeometrie(Geometrie);
        }

        /// <summary>
        /// Disables both height questions and both height changes, and sets both latei heights to
        /// 0, with LateiType 1 and the Spouw shell type shared with the intermediairs.
        /// </summary>
        private static void ZetTestWaardenLatei(DhInvoegLatei Latei)
        {

            Latei.Naam = Guid.NewGuid().ToString();
            Latei.BinnenbladVerlagerMogelijk = false;
            Latei.BuitenbladVerhogerMogelijk = false;
            Latei.ExtraVerplaatsingVoorkantSpouwlat = 0;
            Latei.HoogteVragenBinnenblad = false;
            Latei.HoogteVragenBuitenblad = false;
            Latei.LateiHoogteBinnen = 0;
            Latei.LateiHoogteBuiten = 0;
            Latei.LateiType = 1;
            Latei.SchilType = SchilTypeEnum.Spouw;


            DhGeGeometrie Geometrie = MaakLateiGeometrie();

            Latei.ZetGeometrie(Geometrie);
        }

        /// <summary>
        /// Mirrors the vensterbank setter: a GUID Naam and Breedte 15, then its own geometry.
        /// </summary>
        private static void ZetTestWaardenAftimmerlat(DhInvoegAftimmerlat Aftimmerlat)
        {
            Aftimmerlat.Naam = Guid.NewGuid().ToString();
            Aftimmerlat.Breedte = 15;


            DhGeGeometrie Geometrie = MaakAftimmerlatGeometrie();

            Aftimmerlat.ZetGeometrie(Geometrie);
        }

        /// <summary>
        /// Builds a parametric definition with a red L-shaped outline, a control point, and
        /// AansluitingKozijn and VoorkantSpouwlat insertion points. Of the builders here, it is the
        /// only one that reorients its placement afterwards.
        /// </summary>
        private static DhGeGeometrie MaakIntermediairGeometrie()
        {
            DhGeGeometrie Geometrie = new DhGeGeometrie();

            //  Model-definitie
            DhGe2DObleroParametrischeDefinitie Definitie = new DhGe2DObleroParametrischeDefinitie("Intermediair");

            // The style is registered in AfbeeldDefinities, and the element below refers to it
            // through Stijl.ObjectId rather than holding it directly.
            DhGeTekenStijl Stijl = new DhGeTekenStijl();
            DhGeVlakMassief VlakStijl = new DhGeVlakMassief(Color.Red, new DhGeSchaalSet(true));
            Stijl.VlakStijl.Add(VlakStijl);
            Geometrie.AfbeeldDefinities.Add(Stijl);

            // Outline runs (100,0), (100,100), (50,100), (50,50), (0,50), with the parameterless
            // point opening and closing the polygon.
            DhGePunten Punten = new DhGePunten();
            Punten.Add(new DhGePunt());
            Punten.Add(new DhGePunt(100, 0, 0));
            Punten.Add(new DhGePunt(100, 100, 0));
            Punten.Add(new DhGePunt(50, 100, 0));
            Punten.Add(new DhGePunt(50, 50, 0));
            Punten.Add(new DhGePunt(0, 50, 0));
            Punten.Add(new DhGePunt());

            DhGe2DElement Element = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(Punten)), new DhGeSchaalSet(true));
            Element.HoogteInfo = new DhGeHoogteInfo(0);
            Element.StijlObjectId = Stijl.ObjectId;
            Element.MateriaalOverschrijven = false;
            Definitie.Add(Element);

            // The control point at (100,100) is the same coordinate as the single placement point
            // given at the Model Plaatsing step.
            DhGeControlePunt ControlePunt = new DhGeControlePunt(new DhGePunt(100, 100, 0), new DhGeSchaalSet(true));
            Definitie.Add(ControlePunt);

            // MaakInvoegPunt returns both a placement and its empty definition; the definition
            // goes into Geometrie.ModelDefinities, while the placement goes into this parametric
            // definition and refers to that definition by the same code.
            DhGe2DVormvasteDefinitie ModelDefinitieAansluitPunt;
            DhGe2DVormvastePlaatsing AansluitPunt = MaakInvoegPunt(InvoegPuntType.AansluitingKozijn, out ModelDefinitieAansluitPunt);
            Geometrie.ModelDefinities.Add(ModelDefinitieAansluitPunt);
            Definitie.Add(AansluitPunt);

            DhGe2DVormvasteDefinitie ModelDefinitieSpouwlat;
            DhGe2DVormvastePlaatsing Spouwlat = MaakInvoegPunt(InvoegPuntType.VoorkantSpouwlat, out ModelDefinitieSpouwlat);
            Geometrie.ModelDefinities.Add(ModelDefinitieSpouwlat);
            Definitie.Add(Spouwlat);

            // The parametric definition is registered after its element, control point and both
            // insertion placements have been added to it.
            Geometrie.ModelDefinities.Add(Definitie);

            //  Model Plaatsing
            DhGePunten PuntenPlaats = new DhGePunten();
            PuntenPlaats.Add(new DhGePunt(100, 100, 0));
            // Refers to the definition by Definitie.Code; PuntenPlaats holds one point, (100,100),
            // matching the control point.
            DhGe2DObleroParametrischePlaatsing Plaatsing = new DhGe2DObleroParametrischePlaatsing(Definitie.Code, new DhGeTransformatie(), PuntenPlaats, new DhGeSchaalSet(true));
            // Built from the Y, Z and X axes, in that order, with a parameterless origin point; it
            // is applied to the placement before any copies are made.
            DhGeTransformatie TransformatieOmkeren = new DhGeTransformatie(DhGeRichting.YAs(), DhGeRichting.ZAs(), DhGeRichting.XAs(), new DhGePunt());
            Plaatsing.Transformeer(TransformatieOmkeren);

            // Model2D5 holds the original placement, while Model3D and the section each get their
            // own Copy, so all three carry the reorientation applied just above.
            Geometrie.Model2D5.Add(Plaatsing);
            Geometrie.Model3D.Add(Plaatsing.Copy() as DhGeModelPlaatsing);

            //  Model-snede
            DhGe2DModel ModelSnede = new DhGe2DModel(SnedeType.LinkerAanzicht);
            ModelSnede.Add(Plaatsing.Copy() as DhGeModelPlaatsing);
            Geometrie.Snedes.Add(ModelSnede);

            return Geometrie;
        }

        /// <summary>
        /// Looks up the code for the requested type via DhInvoegPunten.VanTypeNaarCode and creates
        /// an empty definition and an identity-transform placement under that code. The caller must
        /// add the definition to ModelDefinities and may move the placement.
        /// </summary>
        private static DhGe2DVormvastePlaatsing MaakInvoegPunt(InvoegPuntType PuntType, out DhGe2DVormvasteDefinitie Definitie)
        {
            string Code = DhInvoegPunten.VanTypeNaarCode(PuntType);
            Definitie = new DhGe2DVormvasteDefinitie(Code);
            DhGe2DVormvastePlaatsing Plaatsing = new DhGe2DVormvastePlaatsing(Code, new DhGeTransformatie(), new DhGeSchaalSet(true));

            return Plaatsing;
        }

        /// <summary>
        /// Builds a fixed-shape (vormvaste) blue outline with no control point, no insertion points
        /// and no placement point list.
        /// </summary>
        private static DhGeGeometrie MaakDorpelGeometrie()
        {
            DhGeGeometrie Geometrie = new DhGeGeometrie();

            //  Model-definitie
            DhGe2DVormvasteDefinitie Definitie = new DhGe2DVormvasteDefinitie("dorpel");

            DhGeTekenStijl Stijl = new DhGeTekenStijl();
            DhGeVlakMassief VlakStijl = new DhGeVlakMassief(Color.Blue, new DhGeSchaalSet(true));
            Stijl.VlakStijl.Add(VlakStijl);
            Geometrie.AfbeeldDefinities.Add(Stijl);

            // Stepped outline: (50,0), (50,50), (100,50), (100,25), (150,25), (150,100), (0,100),
            // closed by the parameterless point.
            DhGePunten Punten = new DhGePunten();
            Punten.Add(new DhGePunt());
            Punten.Add(new DhGePunt(50, 0, 0));
            Punten.Add(new DhGePunt(50, 50, 0));
            Punten.Add(new DhGePunt(100, 50, 0));
            Punten.Add(new DhGePunt(100, 25, 0));
            Punten.Add(new DhGePunt(150, 25, 0));
            Punten.Add(new DhGePunt(150, 100, 0));
            Punten.Add(new DhGePunt(0, 100, 0));
            Punten.Add(new DhGePunt());

            DhGe2DElement Element = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(Punten)), new DhGeSchaalSet(true));
            Element.HoogteInfo = new DhGeHoogteInfo(0);
            Element.StijlObjectId = Stijl.ObjectId;
            Element.MateriaalOverschrijven = false;
            Definitie.Add(Element);

            //  Model-plaatsing
            Geometrie.ModelDefinities.Add(Definitie);
            // Uses the fixed-shape placement, which takes no point list, unlike the parametric
            // placements in the other builders.
            DhGe2DVormvastePlaatsing Plaatsing = new DhGe2DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            Geometrie.Model2D5.Add(Plaatsing);
            Geometrie.Model3D.Add(Plaatsing.Copy() as DhGeModelPlaatsing);

            //  Model-snede
            DhGe2DModel ModelSnede = new DhGe2DModel(SnedeType.LinkerAanzicht);
            ModelSnede.Add(Plaatsing.Copy() as DhGeModelPlaatsing);
            Geometrie.Snedes.Add(ModelSnede);

            return Geometrie;
        }

        /// <summary>
        /// Builds a green parametric definition like the intermediair, but moves its two insertion
        /// points onto corners of the outline and leaves the placement unrotated.
        /// </summary>
        private static DhGeGeometrie MaakLateiGeometrie()
        {
            DhGeGeometrie Geometrie = new DhGeGeometrie();

            //  Model-definitie
            DhGe2DObleroParametrischeDefinitie Definitie = new DhGe2DObleroParametrischeDefinitie("latei");

            DhGeTekenStijl Stijl = new DhGeTekenStijl();
            DhGeVlakMassief VlakStijl = new DhGeVlakMassief(Color.Green, new DhGeSchaalSet(true));
            Stijl.VlakStijl.Add(VlakStijl);
            Geometrie.AfbeeldDefinities.Add(Stijl);

            // Outline: (50,0), (50,50), (100,50), (100,100), (50,100), (50,75), (0,75), closed by
            // the parameterless point.
            DhGePunten Punten = new DhGePunten();
            Punten.Add(new DhGePunt());
            Punten.Add(new DhGePunt(50, 0, 0));
            Punten.Add(new DhGePunt(50, 50, 0));
            Punten.Add(new DhGePunt(100, 50, 0));
            Punten.Add(new DhGePunt(100, 100, 0));
            Punten.Add(new DhGePunt(50, 100, 0));
            Punten.Add(new DhGePunt(50, 75, 0));
            Punten.Add(new DhGePunt(0, 75, 0));
            Punten.Add(new DhGePunt());

            DhGe2DElement Element = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(Punten)), new DhGeSchaalSet(true));
            Element.HoogteInfo = new DhGeHoogteInfo(0);
            Element.StijlObjectId = Stijl.ObjectId;
            Element.MateriaalOverschrijven = false;
            Definitie.Add(Element);

            DhGeControlePunt ControlePunt = new DhGeControlePunt(new DhGePunt(100, 100, 0), new DhGeSchaalSet(true));
            Definitie.Add(ControlePunt);

            DhGe2DVormvasteDefinitie ModelDefinitieAansluitPunt;
            DhGe2DVormvastePlaatsing AansluitPunt = MaakInvoegPunt(InvoegPuntType.BinnenkantBuitenblad, out ModelDefinitieAansluitPunt);
            Geometrie.ModelDefinities.Add(ModelDefinitieAansluitPunt);
            // A fresh transform is moved by (50,50) and then applied, so the BinnenkantBuitenblad
            // point lands on the outline corner (50,50).
            DhGeTransformatie TrafoBinnen = new DhGeTransformatie();
            TrafoBinnen.Verplaats(new DhGePunt(50, 50, 0));
            AansluitPunt.Transformeer(TrafoBinnen);
            Definitie.Add(AansluitPunt);

            DhGe2DVormvasteDefinitie ModelDefinitieSpouwlat;
            DhGe2DVormvastePlaatsing Spouwlat = MaakInvoegPunt(InvoegPuntType.BuitenkantBinnenblad, out ModelDefinitieSpouwlat);
            Geometrie.ModelDefinities.Add(ModelDefinitieSpouwlat);
            // Moves the BuitenkantBinnenblad point by (100,50), onto the outline corner (100,50).
            DhGeTransformatie TrafoBuiten = new DhGeTransformatie();
            TrafoBuiten.Verplaats(new DhGePunt(100, 50, 0));
            Spouwlat.Transformeer(TrafoBuiten);
            Definitie.Add(Spouwlat);

            Geometrie.ModelDefinities.Add(Definitie);

            //  Model Plaatsing
            DhGePunten OribePunten = new DhGePunten();
            OribePunten.Add(new DhGePunt(100, 100, 0));
            // The single placement point (100,100) matches the control point, and no reorientation
            // follows, unlike the intermediair placement.
            DhGe2DObleroParametrischePlaatsing Plaatsing = new DhGe2DObleroParametrischePlaatsing(Definitie.Code, new DhGeTransformatie(), OribePunten, new DhGeSchaalSet(true));

            Geometrie.Model2D5.Add(Plaatsing);
            Geometrie.Model3D.Add(Plaatsing.Copy() as DhGeModelPlaatsing);

            //  Model-snede
            DhGe2DModel ModelSnede = new DhGe2DModel(SnedeType.LinkerAanzicht);
            ModelSnede.Add(Plaatsing.Copy() as DhGeModelPlaatsing);
            Geometrie.Snedes.Add(ModelSnede);

            return Geometrie;
        }

        /// <summary>
        /// Builds a yellow parametric definition whose control point, EindAftimmerlat insertion
        /// point and placement point all sit at (200,0).
        /// </summary>
        private static DhGeGeometrie MaakVensterbankGeometrie()
        {
            DhGeGeometrie Geometrie = new DhGeGeometrie();

            //  Model-definitie
            DhGe2DObleroParametrischeDefinitie Definitie = new DhGe2DObleroParametrischeDefinitie("vensterbank");

            DhGeTekenStijl Stijl = new DhGeTekenStijl();
            DhGeVlakMassief VlakStijl = new DhGeVlakMassief(Color.Yellow, new DhGeSchaalSet(true));
            Stijl.VlakStijl.Add(VlakStijl);
            Geometrie.AfbeeldDefinities.Add(Stijl);

            // This outline starts and ends at (0,50) instead of the origin: (50,50), (50,0),
            // (100,0), (100,50), (200,50), (200,100), (0,100).
            DhGePunten Punten = new DhGePunten();
            Punten.Add(new DhGePunt(0, 50, 0));
            Punten.Add(new DhGePunt(50, 50, 0));
            Punten.Add(new DhGePunt(50, 0, 0));
            Punten.Add(new DhGePunt(100, 0, 0));
            Punten.Add(new DhGePunt(100, 50, 0));
            Punten.Add(new DhGePunt(200, 50, 0));
            Punten.Add(new DhGePunt(200, 100, 0));
            Punten.Add(new DhGePunt(0, 100, 0));
            Punten.Add(new DhGePunt(0, 50, 0));

            DhGe2DElement Element = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(Punten)), new DhGeSchaalSet(true));
            Element.HoogteInfo = new DhGeHoogteInfo(0);
            Element.StijlObjectId = Stijl.ObjectId;
            Element.MateriaalOverschrijven = false;
            Definitie.Add(Element);

            // (200,0) is the lower-right corner of the outline's bounding box, which spans x 0 to
            // 200 and y 0 to 100.
            DhGeControlePunt ControlePunt = new DhGeControlePunt(new DhGePunt(200, 0, 0), new DhGeSchaalSet(true));
            Definitie.Add(ControlePunt);

            DhGe2DVormvasteDefinitie ModelDefinitieEind;
            DhGe2DVormvastePlaatsing Eind = MaakInvoegPunt(InvoegPuntType.EindAftimmerlat, out ModelDefinitieEind);
            Geometrie.ModelDefinities.Add(ModelDefinitieEind);
            // Moves the EindAftimmerlat placement from the identity position to (200,0), the same
            // point as the control point.
            DhGeTransformatie TrafoBinnen = new DhGeTransformatie();
            TrafoBinnen.Verplaats(new DhGePunt(200, 0, 0));
            Eind.Transformeer(TrafoBinnen);
            Definitie.Add(Eind);

            Geometrie.ModelDefinities.Add(Definitie);

            //  Model Plaatsing
            DhGePunten OribePunten = new DhGePunten();
            OribePunten.Add(new DhGePunt(200, 0, 0));
            // Takes (200,0) as its one placement point, matching the control point.
            DhGe2DObleroParametrischePlaatsing Plaatsing = new DhGe2DObleroParametrischePlaatsing(Definitie.Code, new DhGeTransformatie(), OribePunten, new DhGeSchaalSet(true));

            Geometrie.Model2D5.Add(Plaatsing);
            Geometrie.Model3D.Add(Plaatsing.Copy() as DhGeModelPlaatsing);

            //  Model-snede
            DhGe2DModel ModelSnede = new DhGe2DModel(SnedeType.LinkerAanzicht);
            ModelSnede.Add(Plaatsing.Copy() as DhGeModelPlaatsing);
            Geometrie.Snedes.Add(ModelSnede);

            return Geometrie;
        }

        /// <summary>
        /// Builds an orange fixed-shape 50 by 25 rectangle with no control point and no insertion
        /// points, placed with an identity transform.
        /// </summary>
        private static DhGeGeometrie MaakAftimmerlatGeometrie()
        {
            DhGeGeometrie Geometrie = new DhGeGeometrie();

            //  Model-definitie

            DhGe2DVormvasteDefinitie Definitie = new DhGe2DVormvasteDefinitie("aftimmerlat");

            DhGeTekenStijl Stijl = new DhGeTekenStijl();
            DhGeVlakMassief VlakStijl = new DhGeVlakMassief(Color.Orange, new DhGeSchaalSet(true));
            Stijl.VlakStijl.Add(VlakStijl);
            Geometrie.AfbeeldDefinities.Add(Stijl);

            // Explicit (0,0,0) points open and close the rectangle; the other corners are (50,0),
            // (50,25) and (0,25).
            DhGePunten Punten = new DhGePunten();
            Punten.Add(new DhGePunt(0, 0, 0));
            Punten.Add(new DhGePunt(50, 0, 0));
            Punten.Add(new DhGePunt(50, 25, 0));
            Punten.Add(new DhGePunt(0, 25, 0));
            Punten.Add(new DhGePunt(0, 0, 0));

            DhGe2DElement Element = new DhGe2DElement(new DhGeOppervlak(new DhGePolygoon(Punten)), new DhGeSchaalSet(true));
            Element.HoogteInfo = new DhGeHoogteInfo(0);
            Element.StijlObjectId = Stijl.ObjectId;
            Element.MateriaalOverschrijven = false;
            Definitie.Add(Element);

            Geometrie.ModelDefinities.Add(Definitie);

            //  Model Plaatsing

            DhGe2DVormvastePlaatsing Plaatsing = new DhGe2DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));

            // As in every builder, the 2.5D model keeps the placement, while Model3D and the
            // LinkerAanzicht section each get their own copy.
            Geometrie.Model2D5.Add(Plaatsing);
            Geometrie.Model3D.Add(Plaatsing.Copy() as DhGeModelPlaatsing);

            //  Model-snede
            DhGe2DModel ModelSnede = new DhGe2DModel(SnedeType.LinkerAanzicht);
            ModelSnede.Add(Plaatsing.Copy() as DhGeModelPlaatsing);
            Geometrie.Snedes.Add(ModelSnede);

            return Geometrie;
        }
    }
}
