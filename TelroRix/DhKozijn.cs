using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhGebouwModel;

namespace TelroRix
{
    /// <summary>
    /// Het kozijn: een of meer tekensegmenten (grid, aanzicht en serie) met de gegevens van het
    /// kozijn als bouwdeel (naam, merk, binnen of buiten) en de instantie waarin het is opgeslagen.
    /// </summary>
    public partial class DhKozijn : DhBasisObject
    {
        private const string mKlasseNaam = "TelroRix.DhKozijn";
        private const int mKlasseVersie = 1;

        private List<DhKozijnSegment> mSegmenten = new List<DhKozijnSegment>();
        private int mActiefSegment;
        private DhInstantie mInstantie;
        private DhKozijnLayout mLayout;
        private string mNaam = string.Empty;
        private string mMerkCode = string.Empty;
        private string mMerkVoorvoegsel;
        private bool mIsBuitenkozijn = true;
        private bool mIsGewijzigd;

        /// <summary>
        /// Een kozijn met het opgegeven aantal standaard segmenten, eventueel voor een bestaande instantie.
        /// </summary>
        public DhKozijn(int aantalSegmenten, DhInstantie instantie)
        {
            mInstantie = instantie;
            for (int i = 0; i < aantalSegmenten; i++)
            {
                mSegmenten.Add(DhKozijnSegment.Default(0, 0));
            }
            if (instantie != null) mNaam = instantie.Naam;
        }

        public DhKozijn(XmlNode node)
        {
            XmlRead(node);
        }

        private DhKozijn(DhKozijn bron)
        {
            mSegmenten = bron.mSegmenten.Select(c => c.Copy()).ToList();
            mActiefSegment = bron.mActiefSegment;
            mInstantie = bron.mInstantie;
            mLayout = bron.mLayout;
            mNaam = bron.mNaam;
            mMerkCode = bron.mMerkCode;
            mMerkVoorvoegsel = bron.mMerkVoorvoegsel;
            mIsBuitenkozijn = bron.mIsBuitenkozijn;
            mIsGewijzigd = bron.mIsGewijzigd;
        }

        #region Properties

        public List<DhKozijnSegment> Segmenten
        {
            get { return mSegmenten; }
        }

        /// <summary>
        /// Het segment dat bewerkt wordt; null zolang het kozijn geen segmenten heeft.
        /// </summary>
        public DhKozijnSegment ActiefSegment
        {
            get { return mActiefSegment >= 0 && mActiefSegment < mSegmenten.Count ? mSegmenten[mActiefSegment] : null; }
        }

        public DhInstantie Instantie
        {
            get { return mInstantie; }
            set { mInstantie = value; }
        }

        /// <summary>
        /// De layout van tekst en maatvoering; zonder eigen keuze die van de sessie.
        /// </summary>
        public DhKozijnLayout Layout
        {
            get { return mLayout ?? (mLayout = DhKozijnSessieFactory.Huidig().LayoutVoorkeur); }
            set { mLayout = value; }
        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value ?? string.Empty; mIsGewijzigd = true; }
        }

        public string MerkCode
        {
            get { return mMerkCode; }
            set { mMerkCode = value ?? string.Empty; mIsGewijzigd = true; }
        }

        /// <summary>
        /// Voorvoegsel van het merk; zonder eigen waarde dat uit de gebruikersinstellingen.
        /// </summary>
        public string MerkVoorvoegsel
        {
            get
            {
                if (mMerkVoorvoegsel == null)
                {
                    DhKozijnGebruiker gebruiker = DhKozijnSessieFactory.Huidig().GebruikerInstellingen as DhKozijnGebruiker;
                    return gebruiker?.MerkVoorvoegsel ?? string.Empty;
                }
                return mMerkVoorvoegsel;
            }
            set { mMerkVoorvoegsel = value; mIsGewijzigd = true; }
        }

        /// <summary>
        /// Het merk zoals het op tekening staat: voorvoegsel en code, bijvoorbeeld "K" en "12" geeft "K12".
        /// </summary>
        public string KozijnMerk
        {
            get { return MerkVoorvoegsel + MerkCode; }
        }

        public bool IsBuitenkozijn
        {
            get { return mIsBuitenkozijn; }
            set { mIsBuitenkozijn = value; mIsGewijzigd = true; }
        }

        public bool IsGewijzigd
        {
            get { return mIsGewijzigd || mSegmenten.Any(c => c.Aanzicht != null && c.Aanzicht.IsGewijzigd); }
            set { mIsGewijzigd = value; }
        }

        /// <summary>
        /// Naam van de serie van het actieve segment, of een lege tekst.
        /// </summary>
        public string kozijnSerie
        {
            get { return ActiefSegment?.Serie?.Naam ?? string.Empty; }
        }

        /// <summary>
        /// Totale breedte van het grid in mm.
        /// </summary>
        public double Breedte
        {
            get { return ActiefSegment?.Grid != null ? ActiefSegment.Grid.Breedte : 0; }
        }

        public double Hoogte
        {
            get { return ActiefSegment?.Grid != null ? ActiefSegment.Grid.Hoogte : 0; }
        }

        /// <summary>
        /// Omtrek van de buitenkant in m.
        /// </summary>
        public double Omtrek
        {
            get { return BepaalBuitenkant()?.Lengte() / 1000 ?? 0; }
        }

        /// <summary>
        /// Oppervlakte van de buitenkant in m².
        /// </summary>
        public double Oppervlakte
        {
            get { return BepaalBuitenkant()?.Oppervlakte() / 1000 / 1000 ?? 0; }
        }

        /// <summary>
        /// Of er een brandwerendheidseis (WBDBO) is opgegeven; "N.V.T." betekent geen eis.
        /// </summary>
        public bool HeeftEisBrandwerend
        {
            get { return !string.IsNullOrEmpty(DhKozijnSymboolVeiligheid.WBDBO) && DhKozijnSymboolVeiligheid.WBDBO != "N.V.T."; }
        }

        #endregion

        #region Methodes

        public override IDhBasisObject Copy()
        {
            return new DhKozijn(this);
        }

        /// <summary>
        /// Herstelt na undo of redo de grids en aanzichten van alle segmenten.
        /// </summary>
        public void Herstel()
        {
            foreach (DhKozijnSegment segment in mSegmenten)
            {
                segment.Herstel();
            }
        }

        /// <summary>
        /// De cadcode van een snede van dit kozijn: soort snede, merk en definitie, bijvoorbeeld
        /// "VoorAanzicht_K12_{guid}".
        /// </summary>
        public string BepaalCadcode(SnedeType snede, string definitie)
        {
            string merk = string.IsNullOrEmpty(KozijnMerk) ? mNaam : KozijnMerk;
            return string.Format("{0}_{1}_{2}", snede, merk, definitie);
        }

        /// <summary>
        /// Totalen van profiellengtes (m) en vullingoppervlaktes (m²) over alle segmenten.
        /// </summary>
        public DhKozijnTotalen BerekenTotalen()
        {
            DhKozijnTotalen totalen = new DhKozijnTotalen();
            foreach (DhKozijnSegment segment in mSegmenten.Where(c => c.Aanzicht != null))
            {
                foreach (DhKozijnProfielPlaatsing profiel in segment.Aanzicht.AlleProfielen)
                {
                    double lengte = profiel.Segment.Lengte() / 1000;
                    if (profiel is DhKozijnProfielKaderPlaatsing) totalen.KozijnProfielLengte += lengte;
                    else if (profiel is DhKozijnProfielVleugelPlaatsing)
                    {
                        if ((profiel.ProfielSet.BasisProfiel as DhKozijnProfielVleugel)?.IsDeurVleugel == true) totalen.DeurProfielLengte += lengte;
                        else totalen.RaamProfielLengte += lengte;
                    }
                    else if (profiel is DhKozijnProfielGlasroedePlaatsing) totalen.GlasroedesProfielLengte += lengte;
                    else if (profiel is DhKozijnProfielTochtPlaatsing) totalen.TochtprofielenProfielLengte += lengte;
                    else if (profiel.ProfielSet.BasisProfiel is DhKozijnProfielGlaslat) totalen.GlaslattenProfielLengte += lengte;
                    else if (profiel.ProfielSet.BasisProfiel is DhKozijnProfielGlaszetting) totalen.GlaszettingProfielLengte += lengte;
                }
                foreach (DhKozijnVullingVastPlaatsing vulling in segment.Aanzicht.AlleVullingen.OfType<DhKozijnVullingVastPlaatsing>())
                {
                    if (vulling.InbouwElement == null) continue;
                    if (vulling.InbouwElement.IsDoorzichtig)
                    {
                        totalen.GlasOppervlak += vulling.Oppervlakte;
                        totalen.ZichtbaarGlasOppervlak += vulling.DaglichtOppervlak;
                    }
                    else
                    {
                        totalen.PaneelOppervlak += vulling.Oppervlakte;
                        totalen.ZichtbaarPaneelOppervlak += vulling.DaglichtOppervlak;
                    }
                }
            }
            return totalen;
        }

        /// <summary>
        /// Rekt het kozijn op naar de opgegeven breedte en/of hoogte en verwerkt de gewijzigde vlakken
        /// in het aanzicht, tenzij alleen het grid gevraagd is.
        /// </summary>
        public void kozijn_Oprekken(DhKozijnGrid grid, DhKozijnSessie sessie, double breedte, double hoogte, bool breedteAanpassen, bool hoogteAanpassen, bool alleenGrid)
        {
            List<FrameGridCell> gewijzigd = new List<FrameGridCell>();
            if (breedteAanpassen && breedte > 0) gewijzigd.AddRange(grid.VeranderGridBreedte(breedte) ?? new List<FrameGridCell>());
            if (hoogteAanpassen && hoogte > 0) gewijzigd.AddRange(grid.VeranderGridHoogte(hoogte) ?? new List<FrameGridCell>());
            if (!alleenGrid && gewijzigd.Count > 0)
            {
                DhKozijnSegment segment = mSegmenten.FirstOrDefault(c => c.Grid == grid) ?? ActiefSegment;
                segment.VerwerkGridAanpassing(gewijzigd.Distinct().ToList());
            }
            mIsGewijzigd = true;
        }

        /// <summary>
        /// Parametriseert een profiel van de actieve serie naar breedte en dikte.
        /// </summary>
        public void ParametriseerProfielen(DhKozijnProfiel profiel, double breedte, double dikte, bool kopie, bool overig)
        {
            ActiefSegment?.Serie?.Parametriseer(profiel, breedte, dikte, kopie, overig);
        }

        /// <summary>
        /// Leest het kozijn uit een instantie: het opgeslagen kozijn-xml als dat er is, anders het
        /// grid en de plaatsingen van de instantie zelf.
        /// </summary>
        public void Lees(DhInstantie instantie, DhGebouwModel.DhGebouwModel project, bool alsOnderlegger)
        {
            mInstantie = alsOnderlegger ? null : instantie;
            mNaam = instantie.Naam;
            mMerkCode = instantie.GeefEigenschapWaarde<string>(new Guid(DhKozijnConst.Bouwdeel.Eigenschap.KozijnMerk), mMerkCode) ?? string.Empty;
            DhExterneReferentie referentie = instantie.Items[new Guid(DhKozijnConst.Bouwdeel.Eigenschap.Xml)]?.Waarde as DhExterneReferentie;
            DhKozijn opgeslagen = referentie?.Document?.Inhoud as DhKozijn;
            mSegmenten.Clear();
            mActiefSegment = 0;
            if (opgeslagen != null)
            {
                mSegmenten.AddRange(opgeslagen.Segmenten.Select(c => c.Copy()));
                mMerkVoorvoegsel = opgeslagen.mMerkVoorvoegsel;
                mIsBuitenkozijn = opgeslagen.mIsBuitenkozijn;
            }
            else
            {
                mSegmenten.Add(new DhKozijnSegment(instantie, project));
            }
            mIsGewijzigd = false;
        }

        /// <summary>
        /// Slaat het kozijn op in de eigen instantie, of in de doelinstantie als die gegeven is.
        /// </summary>
        public bool OpslaanAls(DhInstantie doelInstantie, out DhKozijnDocument document)
        {
            DhInstantie instantie;
            return OpslaanAls(doelInstantie, null, out document, out instantie);
        }

        public bool OpslaanAls(DhInstantie doelInstantie, DhGebouwModel.DhGebouwModel project, out DhKozijnDocument document, out DhInstantie instantie)
        {
            DhInstantiesModel model = (DhInstantiesModel)project ?? doelInstantie?.Model?.InstantiesModel as DhInstantiesModel ?? DhKozijnSessieFactory.Huidig().KozijnModel;
            if (doelInstantie != null) mInstantie = doelInstantie;
            return OpslaanIn(model, out document, out instantie, doelInstantie == null && mInstantie == null);
        }

        /// <summary>
        /// Schrijft profielen, vullingen en kozijngegevens in een instantie van het model; een nieuwe
        /// kozijninstantie wordt gemaakt als er nog geen is of als daarom gevraagd wordt. Het kozijn
        /// zelf gaat als document mee, zodat het later weer gelezen kan worden.
        /// </summary>
        public bool OpslaanIn(DhInstantiesModel model, out DhKozijnDocument document, out DhInstantie instantie, bool nieuweInstantie)
        {
            document = null;
            instantie = null;
            if (model == null || ActiefSegment == null) return false;
            DhKozijnInstantieManager.HuidigInstantieModel = model;
            instantie = (nieuweInstantie || mInstantie == null)
                ? (mIsBuitenkozijn ? DhKozijnInstantieManager.MaakInstantieBuitenKozijn() : DhKozijnInstantieManager.MaakInstantieBinnenKozijn())
                : mInstantie;
            if (instantie == null) return false;

            DhItemOpbouw profielen = instantie.Items[new Guid(DhKozijnConst.Bouwdeel.OpbouwItem.Profielsamenstelling)] as DhItemOpbouw;
            DhItemOpbouw vullingen = instantie.Items[new Guid(DhKozijnConst.Bouwdeel.OpbouwItem.Vullingen)] as DhItemOpbouw;
            foreach (DhKozijnSegment segment in mSegmenten)
            {
                if (!segment.OpslaanIn(model, profielen, vullingen, instantie)) return false;
            }

            if (!string.IsNullOrEmpty(mNaam)) instantie.WijzigNaam(mNaam);
            DhKozijnInstantieManager.ZetEigenschapWaarde(instantie, new Guid(DhKozijnConst.Bouwdeel.Eigenschap.KozijnMerk), KozijnMerk, true);
            DhKozijnInstantieManager.ZetEigenschapWaarde(instantie, new Guid(DhKozijnConst.Bouwdeel.Eigenschap.Breedte), Breedte, true);
            DhKozijnInstantieManager.ZetEigenschapWaarde(instantie, new Guid(DhKozijnConst.Bouwdeel.Eigenschap.Hoogte), Hoogte, true);
            DhKozijnInstantieManager.ZetEigenschapWaarde(instantie, new Guid(DhKozijnConst.Bouwdeel.Eigenschap.KozijnSerie), kozijnSerie, true);

            document = new DhKozijnDocument();
            document.Inhoud = Copy() as DhKozijn;
            mInstantie = instantie;
            mIsGewijzigd = false;
            return true;
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            DhXml.XmlWriteAttribute(node, "Naam", mNaam);
            DhXml.XmlWriteAttribute(node, "MerkCode", mMerkCode);
            if (mMerkVoorvoegsel != null) DhXml.XmlWriteAttribute(node, "MerkVoorvoegsel", mMerkVoorvoegsel);
            DhXml.XmlWriteAttribute(node, "IsBuitenkozijn", mIsBuitenkozijn);
            DhXml.XmlWriteAttribute(node, "ActiefSegment", mActiefSegment);
            foreach (DhKozijnSegment segment in mSegmenten)
            {
                segment.XmlWrite(node);
            }
        }

        /// <summary>
        /// Leest het kozijn uit zijn eigen element of uit het element dat het als eerste kind heeft.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlNode node = Node.Name == mKlasseNaam ? Node : Node.FirstChild;
            DhXml.XmlReadVersion(node, mKlasseVersie, mKlasseNaam);
            mNaam = node.Attributes["Naam"]?.Value ?? string.Empty;
            mMerkCode = node.Attributes["MerkCode"]?.Value ?? string.Empty;
            mMerkVoorvoegsel = node.Attributes["MerkVoorvoegsel"]?.Value;
            mIsBuitenkozijn = DhXml.XmlReadBool(node, "IsBuitenkozijn", mKlasseNaam);
            mActiefSegment = DhXml.XmlReadInt(node, "ActiefSegment", mKlasseNaam);
            mSegmenten.Clear();
            foreach (XmlNode segmentNode in node.ChildNodes)
            {
                mSegmenten.Add(new DhKozijnSegment(segmentNode));
            }
        }

        private DhGePolygoon BepaalBuitenkant()
        {
            DhKozijnSegment segment = ActiefSegment;
            if (segment?.Grid == null) return null;
            return segment.HeeftBuitenkant ? segment.Buitenkant : segment.Grid.MaakPolygoon(0, 0, segment.Grid.Rijen - 1, segment.Grid.Kolommen - 1);
        }

        #endregion

        #region Statische methodes

        /// <summary>
        /// Een ontwerpkozijn is een kozijn-instantie waarvan het grid is opgeslagen; een vrij kozijn
        /// heeft geen grid.
        /// </summary>
        public static bool IsOntwerpKozijn(DhInstantie instantie)
        {
            if (instantie == null || !instantie.IsKozijn()) return false;
            string grid = instantie.GeefEigenschapWaarde<string>(new Guid(DhKozijnConst.Bouwdeel.Eigenschap.KozijnGrid), null);
            return !string.IsNullOrEmpty(grid);
        }


        /// <summary>
        /// Verzekert dat een kozijn-instantie een kozijn is dat uit zijn geometrie te lezen valt: het grid wordt uit
        /// de geometrie gelezen (bij een ontwerpkozijn alleen als alsOntwerpKozijn). DhException als de instantie
        /// geen kozijn is of geen geometrie heeft.
        /// </summary>
        public static DhKozijnGrid VerzekerKozijnVanGeometrie(DhInstantie instantie, bool alsOntwerpKozijn = true)
        {
            if (instantie == null || !instantie.IsKozijn()) throw new DhException("Geen kozijn");
            if (IsOntwerpKozijn(instantie) && !alsOntwerpKozijn) return null;
            DhGeGeometrie geometrie = instantie.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.BuildingPartGeometry, null);
            if (geometrie == null) throw new DhException("Kozijn " + instantie.Naam + " heeft geen geometrie");
            return DhKozijnGrid.Lees(geometrie);
        }

        /// <summary>
        /// Rekt het kozijn van een instantie op naar breedte en hoogte en slaat het weer in de instantie op; met
        /// metVullingen worden ook de vullingen en posities van de gewijzigde vlakken verwerkt.
        /// </summary>
        public static void Oprekken(DhInstantie instantie, double breedte, double hoogte, DhInstantiesModel model, bool metVullingen)
        {
            DhKozijn kozijn = new DhKozijn(0, instantie);
            kozijn.Lees(instantie, model as DhGebouwModel.DhGebouwModel, false);
            if (kozijn.ActiefSegment == null) return;
            kozijn.kozijn_Oprekken(kozijn.ActiefSegment.Grid, DhKozijnSessieFactory.Huidig(), breedte, hoogte, true, true, !metVullingen);
            kozijn.OpslaanIn(model, out DhKozijnDocument document, out DhInstantie opgeslagen, false);
        }

        #endregion
    }
}
