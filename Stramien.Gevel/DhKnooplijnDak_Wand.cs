using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using GalreLin;
using LantaLio;

namespace Stramien.Gevel
{
    /// <summary>
    /// Basis voor een knooplijn waar een dak een wand raakt (dakvoet, dakrand, nok van een lessenaarsdak).
    /// Zonder parent tekent hij een voorbeeldwand onder en een voorbeelddak langs de knooplijn; de afgeleide
    /// knooplijnen leggen elke laag terug met de Teruglegging-functies.
    /// </summary>
    public abstract class DhKnooplijnDak_Wand : DhKnooplijn
    {
        public DhKnooplijnDak_Wand(DhInstantie instantie) : base(instantie)
        {
            GhostWand = new DhKnooplijnVoorbeeldWand();
        }

        protected DhKnooplijnVoorbeeldWand GhostWand { get; set; }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            return new List<Guid> { KNSO.KnoopDak_wand };
        }

        public override List<Guid> ParentTypes()
        {
            return RoofGuids.Concat(WallGuids).ToList();
        }

        public override void SetPropertiesAndValues()
        {
        }

        public virtual double HoogteOpstand { get { return 0; } }

        public virtual double TerugleggingDakAfwerking() { return 0; }
        public virtual double TerugleggingDakvlak() { return 0; }
        public virtual double TerugleggingDakConstructie() { return 0; }
        public virtual double TerugleggingIsolatie() { return 0; }
        public virtual double TerugleggingBuitenblad() { return 0; }
        public virtual double TerugleggingBinnenblad() { return 0; }

        private DhInstantie mRoofParent;
        private double mMinOverstek = double.MinValue, mMaxOverstek = double.MaxValue;

        protected DhInstantie RoofParent
        {
            get { return mRoofParent ?? (mRoofParent = GeefParentVanType(StructureItem.BuildingRoofs)); }
        }

        /// <summary>
        /// Het overstek van de knooplijn (overstekmaat), begrensd door het bereik dat de afgeleide knooplijn zet.
        /// </summary>
        public double OverstekMaat
        {
            get { return Math.Min(mMaxOverstek, Math.Max(mMinOverstek, Instantie?.GeefEigenschapWaarde<double>(Property.JointOverhang, 0, true, true) ?? 0)); }
        }

        protected void ZetOverstekBereik(double min, double max)
        {
            mMinOverstek = min;
            mMaxOverstek = max;
        }

        public double DakVlakDikte { get { return SchilDikte - SchilUitlijning; } }
        public double DakConstructieDikte { get { return DakVlakDikte - DakAfwerkingDikte; } }

        /// <summary>
        /// De dikte van de tengels in de opbouw van het dak; 0 zonder dak of tengels.
        /// </summary>
        public double TengelDikte
        {
            get { return RoofParent == null ? 0 : (GeefSchilOpbouw(RoofParent)?.Where(l => l.FunctieInSchil == StructureItem.BuildingPartRoofTengel).Sum(l => l.Dikte) ?? 0); }
        }

        /// <summary>
        /// Een punt boven de knooplijn op de gegeven hoogte loodrecht op het dakvlak, in het assenstelsel van de knooplijn.
        /// </summary>
        private DhGePunt OpDak(double hoogte)
        {
            DhGeTransformatie helling = new DhGeTransformatie();
            helling.RoteerX(Helling);
            return new DhGePunt(0, 0, hoogte) * helling;
        }

        public DhGePunt OnderkantDakvlak { get { return OpDak(0); } }
        public DhGePunt OnderkantDakAfwerking { get { return OpDak(DakVlakDikte - DakAfwerkingDikte); } }
        public DhGePunt BovenkantDakAfwerking { get { return OpDak(DakVlakDikte); } }
        public DhGePunt BinnenkantWand { get { return new DhGePunt(0, GeefOffsetTotBinnenzijdeWand(), 0); } }

        public double GeefDikteWand() { return GeefOffsetTotBinnenzijdeWand() - GeefOffsetTotBuitenzijdeWand(); }

        /// <summary>
        /// Afstand van de knooplijn tot de buitenzijde van de wand.
        /// </summary>
        public double GeefOffsetTotBuitenzijdeWand() { return GhostWand.UitlijningBuitenBlad; }

        /// <summary>
        /// Wat het dakvlak langs de helling verder moet doorlopen dan het horizontale overstek, om van de knooplijn
        /// tot voorbij de buitenzijde van de wand te komen; 0 voor een knooplijn die geen dak-wand knooplijn is.
        /// </summary>
        public static double OverstekCorrectieVoorDak(DhInstantie knoopLijn)
        {
            DhKnooplijnDak_Wand kp = DhKnooplijnManager.GeefKnoopLijn(knoopLijn) as DhKnooplijnDak_Wand;
            if (kp == null || Math.Cos(kp.Helling) == 0) return 0;
            return (kp.OverstekMaat + kp.GeefOffsetTotBuitenzijdeWand()) / Math.Cos(kp.Helling) - kp.OverstekMaat;
        }

        public double GeefDikteBuitenBlad() { return GhostWand.DikteBuitenBlad; }
        public double GeefDikteBinnenBlad() { return GhostWand.DikteBinnenBlad; }

        /// <summary>
        /// Afstand van de buitenzijde van de wand (de knooplijn) tot de binnenzijde van het binnenblad.
        /// </summary>
        public double GeefOffsetTotBinnenzijdeWand()
        {
            return GeefOffsetTotBuitenzijdeWand() + GhostWand.Uitlijning + GhostWand.DikteBinnenBlad;
        }

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            if (Parent != null) return;
            string codeBuitenBlad = "buitenblad", codeBinnenBlad = "binnenblad", codeIsolatie = "wandisolatie", codeNaIsolatie = "naisolatie";
            string codeDakVlak = "dakvlak", codeDakConstructie = "dakconstructie", codeLijnSegment = "lijnsegment";
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(codeBuitenBlad, doelGeometrie, DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakBuitenKleur, true));
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(codeBinnenBlad, doelGeometrie, DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakBinnenKleur, true));
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(codeIsolatie, doelGeometrie, DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakIsolatieKleur, true));
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(codeNaIsolatie, doelGeometrie, DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.WandVlakIsolatieKleur, true));
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(codeDakVlak, doelGeometrie, DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakVlakKleur, true));
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(codeDakConstructie, doelGeometrie, DhKnooplijnGeometrie.MaakDakVlakTekenStijl(doelGeometrie, DhKnooplijnGeometrie.DakConstructieKleur, true));
            DhGeometrieBewerking.MaakBasisDefinitieLijnvormig(codeLijnSegment, doelGeometrie, null);

            doelGeometrie.Model3D.AddRange(VoorbeeldWandVorm(codeBuitenBlad, codeBinnenBlad, codeIsolatie, codeNaIsolatie, codeLijnSegment));
            doelGeometrie.Model3D.AddRange(VoorbeeldDakVorm(codeDakVlak, codeDakConstructie, codeNaIsolatie, codeLijnSegment));

            DhGe2DLijnvormigePlaatsing lijn = new DhGe2DLijnvormigePlaatsing(codeLijnSegment, new DhGePolylijn(new DhGeLijnSegment(StramienKnooplijn)), new DhGeSchaalSet());
            lijn.WeergaveStatus = WeergaveStatusType.Tekenhulp;
            doelGeometrie.Model3D.Add(lijn);
        }

        /// <summary>
        /// Een voorbeeldwand van 1000 hoog onder de knooplijn: buitenblad, isolatie in de spouw en binnenblad,
        /// elk teruggelegd vanaf de knooplijn.
        /// </summary>
        protected virtual DhGeElementen VoorbeeldWandVorm(string codeBuitenBlad, string codeBinnenBlad, string codeIsolatie, string codeNaIsolatie, string CodeLijnSegment)
        {
            DhGeLijnSegment lijn = new DhGeLijnSegment(StramienKnooplijn);
            DhGe3DModel model = new DhGe3DModel();
            model.Add(WandBlad(lijn, codeBuitenBlad, 0, GhostWand.DikteBuitenBlad, TerugleggingBuitenblad()));
            model.Add(WandBlad(lijn, codeIsolatie, GhostWand.DikteBuitenBlad + GhostWand.DikteLuchtSpouw - GhostWand.DikteIsolatie, GhostWand.DikteIsolatie, TerugleggingIsolatie()));
            model.Add(WandBlad(lijn, codeBinnenBlad, GhostWand.Uitlijning, GhostWand.DikteBinnenBlad, TerugleggingBinnenblad()));
            return model;
        }

        private DhGe2DVlakvormigePlaatsing WandBlad(DhGeLijnSegment lijn, string code, double vanaf, double dikte, double teruglegging)
        {
            DhGePunten punten = new DhGePunten();
            punten.Add(lijn.BeginPunt + new DhGePunt(0, 0, -teruglegging));
            punten.Add(lijn.EindPunt + new DhGePunt(0, 0, -teruglegging));
            punten.Add(lijn.EindPunt + new DhGePunt(0, 0, -1000));
            punten.Add(lijn.BeginPunt + new DhGePunt(0, 0, -1000));
            DhGePolygoon polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            DhGe2DVlakvormigePlaatsing blad = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
            blad.HoogteInfo = new DhGeHoogteInfo(0, -dikte);
            blad.Transformeer(new DhGeTransformatie(new DhGePunt(0, vanaf, 0)));
            return blad;
        }

        /// <summary>
        /// Een voorbeelddak van 1000 diep onder de helling van het dak: dakvlak op de constructie, elk teruggelegd
        /// vanaf de knooplijn.
        /// </summary>
        protected virtual DhGeElementen VoorbeeldDakVorm(string codeDakVlak, string codeDakConstructie, string codeNaIsolatie, string CodeLijnSegment)
        {
            DhGeLijnSegment lijn = new DhGeLijnSegment(StramienKnooplijn);
            DhGe3DModel model = new DhGe3DModel();
            double afwerking = DakAfwerkingDikte;
            model.Add(DakLaag(lijn, codeDakVlak, 0, afwerking, TerugleggingDakvlak() + TerugleggingDakAfwerking()));
            model.Add(DakLaag(lijn, codeDakConstructie, -afwerking, SchilDikte - SchilUitlijning - afwerking, TerugleggingDakConstructie()));
            DhGeTransformatie helling = new DhGeTransformatie();
            helling.RoteerX(Helling);
            model.Transformeer(helling);
            model.Transformeer(CorrigeerOverstek());
            return model;
        }

        private DhGe2DVlakvormigePlaatsing DakLaag(DhGeLijnSegment lijn, string code, double hoogte, double dikte, double teruglegging)
        {
            DhGePunten punten = new DhGePunten();
            punten.Add(lijn.BeginPunt + new DhGePunt(0, teruglegging, 0));
            punten.Add(lijn.EindPunt + new DhGePunt(0, teruglegging, 0));
            punten.Add(lijn.EindPunt + new DhGePunt(0, 1000, 0));
            punten.Add(lijn.BeginPunt + new DhGePunt(0, 1000, 0));
            DhGePolygoon polygoon = new DhGePolygoon(punten);
            polygoon.Sluit();
            DhGe2DVlakvormigePlaatsing laag = new DhGe2DVlakvormigePlaatsing(code, new DhGeOppervlak(polygoon), new DhGeSchaalSet());
            laag.HoogteInfo = new DhGeHoogteInfo(hoogte, -dikte);
            return laag;
        }
    }
}
