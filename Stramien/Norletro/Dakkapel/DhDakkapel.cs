/*
 * Builds a dormer's combined 3D and 2D geometry from a building-model instance and its linked part
 * instances. Constructing with an instance runs Analyseer: it takes the dormer type from the
 * instance's sub-object ids, wraps each related build-up item in a typed part object, and then
 * calls BerekenAlleBenodigdePuntenBijDakkapel. The m_Punten* fields are read by the Maak* methods,
 * which assume they hold values by then. Reading Geometrie builds the model step by step into one
 * DhGeGeometrie. The BoeiboordHoogte setter derives per-side fascia heights from the roof
 * thickness and the overhangs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LorsaLin;
using GalreLin;
using DhObject;
using DhGeometrie;
using DhGeometrieBewerkingen;
using Stramien.Geometrie;
using FenteNia;
using System.IO;
using System.Windows;

namespace Stramien.Dakkapel
{
    public partial class DhDakkapel
    {
        #region Constanten
        //Constanten
        private const string OpbouwDakvlakId = "71170079-b672-4cd0-9568-a24451b346d7";
        /// <summary>
        /// Each of these ids is parsed with new Guid in Analyseer() and compared with the ObjectId
        /// of a build-up item, which decides the part wrapper that item becomes.
        /// </summary>
        private const string OpbouwDakvlakLinks = "881363ca-2a33-4b5f-b787-cb06b8579cde";
        private const string OpbouwDakvlakRechts = "5f48f726-c8c0-4577-b7b2-90b5295c647e";
        private const string OpbouwGeveldeel = "8555e0a8-d9a5-4dd6-8aee-a4fbfb65c115";
        private const string OpbouwZijwanglinks = "37b269d9-9bbe-4890-9ca5-3e55314ad149";
        private const string OpbouwZijwangrechts = "433c9879-aa67-45e4-bd27-1da24defd10d";
        private const string Opbouwdakframe = "f4991093-926a-410e-b048-92021b93565f";
        private const string OpbouwGevelframe = "50ed45d9-8e4b-46c2-b4dc-23d2cd588932";
        #endregion
        #region Velden
        private double mDakHoek;
        private double mBoeiboordHoogte;
        /// <summary>
        /// Per-side fascia heights, filled by ZetVerschillendeBoeiboordHoogtesGoed; sides with no
        /// overhang sit lower by the frame's space under the roof package.
        /// </summary>
        private double mBoeiboordHoogteLinks;
        private double mBoeiboordHoogteRechts;
        private double mBoeiboordHoogteVoor;
        private double mDikteDakvlak;
        /// <summary>
        /// The raw height passed to the BoeiboordHoogte setter, possibly lowered by
        /// BBHoogteAanpassenAanDikteDakvlak before the per-side heights are derived from it.
        /// </summary>
        private double mBoeiboordHoogteBinnenGekomen;
        private TypeDakkapel mKapelType;
        private const bool KapelPlatGooien = false;
        /// <summary>
        /// Roof panel width set in MaakDakvlak: width plus both overhangs minus two frame shells
        /// and two mounting spaces, e.g. 2000 + 100 + 100 - (2*20 + 2*5) = 2150.
        /// </summary>
        private double m_DVBreedte;
        /// <summary>
        /// Point sets read by the Maak* methods below; nothing in this class part fills them, so
        /// they must hold values before geometry is built.
        /// </summary>
        private PuntenPositieWang m_PuntenWangLinks;
        private PuntenPositieWang m_PuntenWangRechts;
        private PuntenPositieDakvlak m_PuntenDakvlak;
        private PuntenPlatDakMastiek m_PuntenPlatDakMastiek;
        private PuntenZadelDak m_PuntenZadelDak;
        private PuntenPositieGevelFrame m_PuntenGevelFrame;
        private PuntenPositieKozijn m_PuntenKozijn;
        private PuntenPositieBoeiboord m_PuntenBoeiboordLinks;
        private PuntenPositieBoeiboord m_PuntenBoeiboordRechts;
        private PuntenPositieBoeiboord m_PuntenBoeiboordVoor;
        private PuntenGatDefinitie m_PuntenGatDefinitie;
        private const string DiepteParameterString = "horDrsnDiepte";
        private readonly double rareVasteCorrectieWaarde = 100;
        private double mBreedteLoodSlab = 150;
        private Color colFrame = Color.White;
        private Color colWang = Color.White;
        private Color colBoeiBoord = Color.White;
        /// <summary>
        /// Colours are passed to the base definitions the Maak* methods create, so each part type
        /// gets its own colour in the output.
        /// </summary>
        private Color colDakVlak = Color.FromArgb(255, 255, 50, 50);
        private Color colLoodSlab = Color.DarkGray;
        private double mAftimmerRuimte = 5;
        /// <summary>
        /// Tile layer thickness, subtracted in the sleep-roof fascia height calculation.
        /// </summary>
        private double mDiktePannenLaag = 60;
        /// <summary>
        /// Margin added on top of roof thickness and frame space when the fascia height is limited
        /// by the roof package.
        /// </summary>
        private double mBoeiboordHoogteBovenDakkapel = 45;
        /// <summary>
        /// When false, no lead flashing is added for any dormer type.
        /// </summary>
        private bool ToonLoodSlab = true;
        private System.Globalization.NumberFormatInfo m_NumberFI = new System.Globalization.NumberFormatInfo() { CurrencyDecimalSeparator = "." };

        #endregion
        #region Constructors
        /// <summary>
        /// Leaves every part wrapper null, so Geometrie and the BoeiboordHoogte setter would fail
        /// on a null reference until an instance has been analysed.
        /// </summary>
        public DhDakkapel()
        {
        }
        /// <summary>
        /// KapelType stays at the enum's default unless the instance carries one of the three
        /// roof-type sub-object ids.
        /// </summary>
        public DhDakkapel(DhInstantie Instantie)
        {
            Analyseer(Instantie);
        }

        /// <summary>
        /// The given type is set first so it survives when the instance has no roof-type marker; a
        /// marker found in Analyseer overrides it.
        /// </summary>
        public DhDakkapel(DhInstantie Instantie,TypeDakkapel kapelType)
        {
            KapelType = kapelType;
            Analyseer(Instantie);

        }

        #endregion
        #region Afgeleide objecten
        /// <summary>
        /// Not cached: every read rebuilds the whole geometry through SlaEenKruisEnMaakEenKapel.
        /// </summary>
        public DhGeGeometrie Geometrie
        {
            get
            {
                return SlaEenKruisEnMaakEenKapel();
            }
        }
        #endregion
        #region Parseren dakkkapel
        /// <summary>
        /// Eerst alleen naar een normaal objekt kijken
        /// Daarna de andere dakkapelechten bepalen
        /// </summary>

        private void Analyseer(DhInstantie Instantie)
        {
            DakkapelInstantie = Instantie;
            // Checked in the order flat, sleep, saddle; the first marker found decides the type.
            if (Instantie.GeefDeelObjectIds().Contains(BDGOPB.MetPlatDak))
            {
                KapelType = TypeDakkapel.Plat;
            }
            else if (Instantie.GeefDeelObjectIds().Contains(BDGOPB.MetSleepDak))
            {
                KapelType = TypeDakkapel.Sleep;
            }
            else if (Instantie.GeefDeelObjectIds().Contains(BDGOPB.MetZadelDak))
            {
                KapelType = TypeDakkapel.Zadel;
            }
            // Runs after the type is settled, because DhDakkapelAlgemeen receives mKapelType; the
            // point calculation runs last because it needs the parsed parts.
            Analyseer();
            BerekenAlleBenodigdePuntenBijDakkapel();
        }
        /// <summary>
        /// subinstanties die er onder hangen
        /// </summary>
        private void Analyseer()
        {
            // Items without a relation are skipped, and only the first related id is followed. A
            // part whose id does not occur stays null, and when an id occurs twice the last item
            // wins.
            DakkapelAlgemeen = new DhDakkapelAlgemeen(DakkapelInstantie,mKapelType);
            foreach (DhItemOpbouw itm in DakkapelInstantie.GeefOpbouwItems())
            {
                if (itm.Relatie != null)
                {
                    // The as-cast yields null when the model entry is not a DhInstantie, and that
                    // null is handed to the wrapper constructor.
                    DhInstantie objWijzend = DakkapelInstantie.Model[itm.Relatie[0]] as DhInstantie;
                    if (itm.ObjectId == new Guid(OpbouwDakvlakId))
                    {
                        DakvlakInstantie = new DhDakkapelDakvlak(objWijzend);
                    }
                    else if (itm.ObjectId == new Guid(OpbouwDakvlakLinks))
                    {
                        DakkapelDakvlakLinks = new DhDakkapelDakvlakId(objWijzend);
                        // The same wrapper type serves both sides; IsLinks tells them apart.
                        DakkapelDakvlakLinks.IsLinks = true;
                    }
                    else if (itm.ObjectId == new Guid(OpbouwDakvlakRechts))
                    {
                        DakkapelDakvlakRechts = new DhDakkapelDakvlakId(objWijzend);
                        DakkapelDakvlakRechts.IsLinks = false;
                    }
                    else if (itm.ObjectId == new Guid(OpbouwGeveldeel))
                    {
                        DakkapelGeveldeel = new DhDakkapelGeveldeel(objWijzend);
                    }
                    else if (itm.ObjectId == new Guid(OpbouwGevelframe))
                    {
                        DakkapelGeveldeelFrame = new DhDakkapelGevelFrame(objWijzend);
                    }
                    else if (itm.ObjectId == new Guid(OpbouwZijwanglinks))
                    {
                        DakkapelWandLinks = new DhDakkapelWand(objWijzend);
                        DakkapelWandLinks.IsLinks = true;
                    }
                    else if (itm.ObjectId == new Guid(OpbouwZijwangrechts))
                    {
                        DakkapelWandRechts = new DhDakkapelWand(objWijzend);
                        DakkapelWandRechts.IsLinks = false;
                    }
                    else if (itm.ObjectId == new Guid(Opbouwdakframe))
                    {
                        DakkapelDakFrame = new DhDakkapelDakFrame(objWijzend);
                    }
                }
            }
        }
        #endregion
        #region Private velden
        /// <summary>
        /// De instatie van de dakkapel zelf
        /// </summary>
        private DhInstantie DakkapelInstantie { get; set; }
        /// <summary>
        /// Het dakvlak terwijl er maar 1 is
        /// </summary>
        private DhDakkapelDakvlak DakvlakInstantie { get; set; }
        /// <summary>
        /// Linkerwand
        /// </summary>
        private DhDakkapelWand DakkapelWandLinks { get; set; }
        /// <summary>
        /// rechterwand
        /// </summary>
        private DhDakkapelWand DakkapelWandRechts { get; set; }
        /// <summary>
        /// LinkerID bij platdak
        /// </summary>
        private DhDakkapelDakvlakId DakkapelDakvlakLinks { get; set; }
        /// <summary>
        /// RechterID bij platdak
        /// </summary>
        private DhDakkapelDakvlakId DakkapelDakvlakRechts { get; set; }
        /// <summary>
        /// Het geveldeel zelf
        /// </summary>
        private DhDakkapelGeveldeel DakkapelGeveldeel { get; set; }
        /// <summary>
        /// De kozijnen die in het geveldeel zitten
        /// </summary>
        private DhDakkapelGevelFrame DakkapelGeveldeelFrame { get; set; }
        /// <summary>
        /// Het frame dat onder de deklagen van het dakvlak zit
        /// </summary>
        private DhDakkapelDakFrame DakkapelDakFrame { get; set; }
        /// <summary>
        /// Algemene gegevens van de dakkapel
        /// </summary>
        private DhDakkapelAlgemeen DakkapelAlgemeen { get; set; }
        #endregion
        #region Publieke Eigenschappen die van buiten (bijv cursor) nodig kunnen zijn
        /// <summary>
        /// Om de boeiboordhoogte te bepalen
        /// </summary>
        public double DikteDakvlak
        {
            get { return mDikteDakvlak; }
        }
        /// <summary>
        /// Hoogte onderkant boeiboord vanaf plafond begane grond
        /// </summary>
        public double BoeiboordHoogte
        {
            // Returns the derived height, not the value last assigned to the setter.
            get { return mBoeiboordHoogte; }
            set
            {
                // Order matters: the stored value is first capped by roof thickness, then split
                // per side; the split reads the capped value.
                mBoeiboordHoogteBinnenGekomen = value;
                BBHoogteAanpassenAanDikteDakvlak();
                ZetVerschillendeBoeiboordHoogtesGoed();
            }
        }
        /// <summary>
        /// Het type door de gebruiker aangegeven (enumwaarde)
        /// </summary>
        public TypeDakkapel KapelType
        {
            get
            {
                return mKapelType;
            }
            set
            {
                mKapelType = value;
            }
        }
        /// <summary>
        /// Voor parameters in het geometriebestand nodig
        /// </summary>
        private double BerekendeLengteVoorParametriseren { get; set; }
        #endregion
        #region Private methoden
        /// <summary>
        /// Als de hoogte boeiboord bepaald wordt vanuit het dakvlak, dan kan dat weer
        /// gevolgen hebben voor de berekende boeiboordhoogte.
        /// </summary>

        private void BBHoogteAanpassenAanDikteDakvlak()
        {
            // Only acts when both the requested height and the roof's calculation thickness are
            // positive. E.g. thickness 200, frame space 30 gives 200 + 30 + 45 = 275; a request of
            // 300 becomes 275, while a request of 250 stays 250 unless the dormer is flat, which
            // always takes 275.
            if (mBoeiboordHoogteBinnenGekomen > 0 && DakvlakInstantie.RekenDikte > 0)
            {
                double nieuweWaarde = DakvlakInstantie.RekenDikte + DakkapelDakFrame.BoeiboordRuimteOnderDakPakket + mBoeiboordHoogteBovenDakkapel;
                if (nieuweWaarde < mBoeiboordHoogteBinnenGekomen || mKapelType == TypeDakkapel.Plat)//Wanneer nieuwe waarde kleiner wordt dan gewenste waarde pas dan aanpassen
                {
                    mBoeiboordHoogteBinnenGekomen = nieuweWaarde;
                }
            }
        }
        /// <summary>
        /// Sleep-roof variant: there is no check on the requested height, and the value is always
        /// replaced when the thickness is positive, e.g. 200 + 30 - 60 = 170.
        /// </summary>
        private void BBHoogteAanpassenAanDikteDakvlakSleepDak()
        {
            if (DakvlakInstantie.RekenDikte > 0)
            {
                double nieuweWaarde = DakvlakInstantie.RekenDikte + DakkapelDakFrame.BoeiboordRuimteOnderDakPakket - mDiktePannenLaag;
                mBoeiboordHoogteBinnenGekomen = nieuweWaarde;
            }
        }
        /// <summary>
        /// Deze stelt de verschillende boeiboord hoogtes in op basis van de overstekken
        /// </summary>
        private void ZetVerschillendeBoeiboordHoogtesGoed()
        {
            // Without any overhang all four heights become requested minus frame space, e.g. 275 -
            // 30 = 245. The frame space is then set to 0, so a later call uses 0 there.
            if (DakkapelAlgemeen.OverstekLinks == 0 && DakkapelAlgemeen.OverstekRechts == 0 && DakkapelAlgemeen.OverstekVoor == 0)
            {
                mBoeiboordHoogte = mBoeiboordHoogteBinnenGekomen - DakkapelDakFrame.BoeiboordRuimteOnderDakPakket;
                mBoeiboordHoogteLinks = mBoeiboordHoogteRechts = mBoeiboordHoogteVoor = mBoeiboordHoogte;
                DakkapelDakFrame.BoeiboordRuimteOnderDakPakket = 0;
                return;
            }
            // With some overhang, every height starts at the requested value, and only sides with
            // zero overhang are lowered. The frame space is then set to 30, which later calls of
            // the setter read.
            mBoeiboordHoogte = mBoeiboordHoogteLinks = mBoeiboordHoogteRechts = mBoeiboordHoogteVoor = mBoeiboordHoogteBinnenGekomen;
            if (DakkapelAlgemeen.OverstekLinks == 0) mBoeiboordHoogteLinks = mBoeiboordHoogteBinnenGekomen - DakkapelDakFrame.BoeiboordRuimteOnderDakPakket;
            if (DakkapelAlgemeen.OverstekRechts == 0) mBoeiboordHoogteRechts = mBoeiboordHoogteBinnenGekomen - DakkapelDakFrame.BoeiboordRuimteOnderDakPakket;
            if (DakkapelAlgemeen.OverstekVoor == 0) mBoeiboordHoogteVoor = mBoeiboordHoogteBinnenGekomen - DakkapelDakFrame.BoeiboordRuimteOnderDakPakket;
            DakkapelDakFrame.BoeiboordRuimteOnderDakPakket = 30;
        }
        #endregion
        #region De dakkapel zelf maken
        /// <summary>
        /// De methode die de dakkapel maakt
        /// </summary>
        public DhGeGeometrie SlaEenKruisEnMaakEenKapel()
        {
            // Height is taken from the depth first, since the parts built below read
            // DakkapelAlgemeen.Hoogte.
            DakkapelAlgemeen.Hoogte = GeefHoogteDakkapelBijDiepte();
            DhGeGeometrie geo = new DhGeGeometrie();
            // Loss surfaces are only drawn for flat and sleep dormers.
            if (mKapelType == TypeDakkapel.Plat || mKapelType == TypeDakkapel.Sleep)
            {
                geo = TekenVerliesOpperVlakken(geo);
            }

            MaakBasisDefinitieVlakVormigePlaatsing("SMARK-T4", geo, Color.Red);
            // Adds each of the four section views only when IndexOf reports -1, so later code that
            // indexes geo.Snedes, such as the cross-section shift below, finds an entry.
            if (geo.Snedes.IndexOf(SnedeType.Wand) == -1)
            {
                DhGe2DVormvasteDefinitie wnd = new DhGe2DVormvasteDefinitie();
                wnd.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.Wand);
                wnd.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.Wand);
                geo.Snedes.Add(wnd);
            }
            if (geo.Snedes.IndexOf(SnedeType.Dak) == -1)
            {
                DhGe2DVormvasteDefinitie wnd = new DhGe2DVormvasteDefinitie();
                wnd.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.Dak);
                wnd.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.Dak);
                geo.Snedes.Add(wnd);
            }
            if (geo.Snedes.IndexOf(SnedeType.Plattegrond) == -1)
            {
                DhGe2DVormvasteDefinitie wnd = new DhGe2DVormvasteDefinitie();
                wnd.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.Plattegrond);
                wnd.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.Plattegrond);
                geo.Snedes.Add(wnd);
            }
            if (geo.Snedes.IndexOf(SnedeType.Dwarsdoorsnede) == -1)
            {
                DhGe2DVormvasteDefinitie wnd = new DhGe2DVormvasteDefinitie();
                wnd.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.Dwarsdoorsnede);
                wnd.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.Dwarsdoorsnede);
                geo.Snedes.Add(wnd);
            }

            // Without frame geometry the mounting space becomes 0, which widens m_DVBreedte in
            // MaakDakvlak.
            if (DakkapelDakFrame.Geometrie == null) DakkapelDakFrame.MontageRuimte = 0;
            // Non-saddle dormers get a roof panel and pass true to the cheek and front builders;
            // saddle dormers pass false and use saddle-specific fascia and underside builders.
            // These checks use DakkapelAlgemeen.DakkapelType, while the check above used
            // mKapelType.
            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                geo = MaakDakvlak(geo);
                geo = MaakWangen(geo, true);
                geo = MaakVoorzijde(geo, true);
                geo = MaakBoeiboorden(geo);
            }
            else
            {
                geo = MaakWangen(geo, false);
                geo = MaakVoorzijde(geo, false);
                geo = MaakBoeiboordenZadeldak(geo);
                geo = MaakBuitenzijdeOKDakvlaKZadeldak(geo);
            }
            if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Plat)
            {
                geo = MaakMastiekRand(geo);
                geo = MaakBuitenzijdeOKDakvlak(geo);
            }
            else if (DakkapelAlgemeen.DakkapelType == TypeDakkapel.Sleep)
            {
                geo = MaakBuitenzijdeOKDakvlaKSleepDak(geo);
            }

            // For non-saddle dormers the lead flashing goes in before the hole definition; for
            // saddle dormers the hole definition comes first.
            if (DakkapelAlgemeen.DakkapelType != TypeDakkapel.Zadel)
            {
                if (ToonLoodSlab)
                {
                    geo = MaakLoodslab(geo);
                }
                geo = VoegDhGatDefinitieToe(geo);
                try
                {
                    // Shifts every cross-section element by minus the left wall's shell thickness
                    // along x.
                    DhGeTransformatie gattrans = new DhGeTransformatie();
                    gattrans.Verplaats(new DhGePunt(-DakkapelWandLinks.SchilDikte, 0, 0));
                    foreach (DhGeElement item in geo.Snedes[SnedeType.Dwarsdoorsnede])
                    {
                        item.Transformeer(gattrans);
                    }

                }
                catch (DhException)
                {
                }
            }
            else
            {
                geo = MaakZadelDak(geo);
                geo = MaakTopFrame(geo);
                geo = VoegDhGatDefinitieToe(geo);
                if (ToonLoodSlab)
                {
                    geo = MaakLoodslab(geo);
                }
            }
            // The depth parameter point sits at half the width and half the calculated length,
            // e.g. width 2000 and length 3000 give (1000, 1500, 0).
            MaakParameterPuntHorDrsnvlak(new DhGePunt(DakkapelAlgemeen.Breedte / 2, BerekendeLengteVoorParametriseren / 2, 0), geo, BerekendeLengteVoorParametriseren);
            string TestPad = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"DakkapelTest" + @".dhg");
            geo.NaarDhg(TestPad, false);

            // Every solid and model placement in the 3D model is tagged with the dormer instance's
            // object id, so output parts can be traced back to the instance.
            string ObjId = DakkapelInstantie.ObjectId.ToString();
            foreach (var item in geo.Model3D.Where(x => (x is DhGeMassiefElement) || (x is DhGeModelPlaatsing)))
            {
                if (item is DhGeModelPlaatsing)
                {
                    (item as DhGeModelPlaatsing).ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, ObjId);
                }
                else if (item is DhGeMassiefElement)
                {

                    (item as DhGeMassiefElement).ZetInfo(DhGeCadCode.ObjectVerwijzingCode, ObjId);
                }
            }


            return geo;
        }
        /// <summary>
        /// DhGe2DVlakvormigePlaatsing toevoegen aan geo als gatdefinitie
        /// </summary>
        /// <param name="GeoIn"></param>
        /// <returns></returns>
        private DhGeGeometrie VoegDhGatDefinitieToe(DhGeGeometrie GeoIn)
        {
            // Works on the passed geometry itself and returns the same object. Old hole-definition
            // placements are removed from the 3D and 2.5D models before the views are regenerated
            // and a new outline is added, so repeated builds keep only one hole definition.
            DhGeGeometrie TopFrameGeometrie = GeoIn;
            TopFrameGeometrie.Model3D.VerwijderModelPlaatsingen(DhGeCadCode.GatDefinitieCode, "", "");
            TopFrameGeometrie.Model2D5.VerwijderModelPlaatsingen(DhGeCadCode.GatDefinitieCode, "", "");
            DhGeNabewerking.MaakGatDefinitieWeergaves(TopFrameGeometrie);

            DhGePunten elementenvanontlening = new DhGePunten();
            if (mKapelType != TypeDakkapel.Zadel)
            {
                // Non-saddle outline: a rectangle from VO and AB extended by the hole width along
                // y, which the -90° rotation below turns to lie along x.
                DhGePunt uiteindelijkplusgat = new DhGePunt(0, m_PuntenGatDefinitie.BreedteGat, 0);
                elementenvanontlening.Add(m_PuntenGatDefinitie.VO);
                elementenvanontlening.Add(m_PuntenGatDefinitie.AB);
                elementenvanontlening.Add(m_PuntenGatDefinitie.AB + uiteindelijkplusgat);
                elementenvanontlening.Add(m_PuntenGatDefinitie.VO + uiteindelijkplusgat);
            }
            else
            {
                // Saddle outline: five points, with VO and AB mirrored by the hole width along x
                // around ABM, all shifted 2 units in negative y.
                DhGePunt gatverplaatsen = new DhGePunt(0, -2, 0);
                DhGePunt gatplusbreedte = new DhGePunt(m_PuntenGatDefinitie.BreedteGat, 0, 0);
                elementenvanontlening.Add(m_PuntenGatDefinitie.VO + gatverplaatsen);
                elementenvanontlening.Add(m_PuntenGatDefinitie.AB + gatverplaatsen);
                elementenvanontlening.Add(m_PuntenGatDefinitie.ABM + gatverplaatsen);
                elementenvanontlening.Add(m_PuntenGatDefinitie.AB + gatplusbreedte + gatverplaatsen);
                elementenvanontlening.Add(m_PuntenGatDefinitie.VO + gatplusbreedte + gatverplaatsen);
            }
            DhGePolygoon uiteindelijk = new DhGePolygoon(elementenvanontlening);
            uiteindelijk.Sluit();
            DhGeOppervlak oppervlak = new DhGeOppervlak(uiteindelijk);
            DhGe2DVlakvormigePlaatsing pl = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, oppervlak, new DhGeSchaalSet(true));
            // Depth runs from 0 to minus a third of the hole width, e.g. width 1200 gives -400.
            pl.HoogteInfo = new DhGeHoogteInfo(0, (-m_PuntenGatDefinitie.BreedteGat / 3));
            if (mKapelType != TypeDakkapel.Zadel)
            {
                DhGeTransformatie DaktCompenseren = new DhGeTransformatie();
                DaktCompenseren.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
                pl.Transformeer(DaktCompenseren);
            }
            TopFrameGeometrie.Model3D.Add(pl);
            return TopFrameGeometrie;
        }
        /// <summary>
        /// Het dakvlak maken
        /// </summary>
        private DhGeGeometrie MaakDakvlak(DhGeGeometrie GeoIn)
        {
            // Adds to the passed geometry in place and returns it.
            DhGeGeometrie geo = GeoIn;
            MaakBasisDefinitieVlakVormigVlak("DakVlak", GeoIn, colDakVlak);
            //Nu kan ik de lengte van het plat dak wel gaan bepalen
            double ldkbreedte = DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekLinks + DakkapelAlgemeen.OverstekRechts;
            // The value is stored in m_DVBreedte so other steps can use it; see the field for a
            // worked example.
            m_DVBreedte = ldkbreedte - (2 * DakkapelDakFrame.SchilDikte + 2 * DakkapelDakFrame.MontageRuimte);
            DhGePunt verplaatspuntdv = new DhGePunt(0, 0, 0);
            // Only a flat dormer lifts the panel by the roof part's placement point along z.
            if (mKapelType == TypeDakkapel.Plat)
                verplaatspuntdv.z = DakvlakInstantie.PlaatsingsPunt;
            //Doordat mijn dakvlakken uiteindelijk heel anders lopen
            DhGePunten punten = new DhGePunten();
            // A rectangle spanning LAB to LVB, widened by the panel width along y.
            punten.Add(new DhGePunt(m_PuntenDakvlak.LAB) + verplaatspuntdv);
            punten.Add(new DhGePunt(m_PuntenDakvlak.LAB + new DhGePunt(0, m_DVBreedte, 0))
                + verplaatspuntdv);
            punten.Add(new DhGePunt(m_PuntenDakvlak.LVB + new DhGePunt(0, m_DVBreedte, 0))
                + verplaatspuntdv);
            punten.Add(new DhGePunt(m_PuntenDakvlak.LVB) + verplaatspuntdv);
            DhGePolylijn dakvlakpolygoon = new DhGePolylijn(punten);
            dakvlakpolygoon.Sluit();
            DhGeOppervlak geenechteopp = new DhGeOppervlak(new DhGePolygoon(dakvlakpolygoon));
            DhGeTransformatie terugtransformeren = null;
            // For a sleep dormer the sloped surface is brought into its plane's local frame before
            // the placement is made, and the placement is transformed back to global afterwards.
            if (mKapelType == TypeDakkapel.Sleep)
            {
                DhGeTransformatie trans = (geenechteopp.BasisVlak as DhGeBasisVlakPlat).NaarLokaal;
                terugtransformeren = (geenechteopp.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
                geenechteopp.Transformeer(trans);
            }
            DhGe2DVlakvormigePlaatsing plat1dakvlak = new DhGe2DVlakvormigePlaatsing("DakVlak", geenechteopp, new DhGeSchaalSet(true));
            if (mKapelType == TypeDakkapel.Sleep)
            {
                plat1dakvlak.Transformeer(terugtransformeren);
            }
            plat1dakvlak.HoogteInfo = new DhGeHoogteInfo(0, DakvlakInstantie.RekenDikte);
            var dakcomp2 = new DhGeTransformatie();
            // Moves the panel down by its thickness along the slope normal: at 30° and thickness
            // 200, x shifts by -sin·200 = -100 and z by -cos·200 ≈ -173.2.
            double radiahoek = DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHellingDakkapel);
            double bct = System.Math.Sin(radiahoek) * DakvlakInstantie.RekenDikte;
            double acv = System.Math.Cos(radiahoek) * DakvlakInstantie.RekenDikte;
            dakcomp2.Verplaats(new DhGePunt(-bct, 0, -acv));
            plat1dakvlak.Transformeer(dakcomp2);
            var dakcomp = new DhGeTransformatie();
            // The -90° turn about the origin puts the y-based outline along x, like the hole
            // definition.
            dakcomp.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
            plat1dakvlak.Transformeer(dakcomp);
            // The roof part's own 3D model is copied in as a planar placement along the Y axis
            // using this outline.
            Kopieer3DModelAlsVlakvormigePlaatsing(geo, DakvlakInstantie.Geometrie, plat1dakvlak, DhGeRichting.YAs());
            return geo;
        }
        private DhGeGeometrie MaakDakvlakVanafZijkant(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie geo = GeoIn;
            MaakBasisDefinitieVlakVormigVlak("DakVlak", GeoIn, colDakVlak);
            //Nu kan ik de lengte van het plat dak wel gaan bepalen
            double ldkbreedte = DakkapelAlgemeen.Breedte + DakkapelAlgemeen.OverstekLinks + DakkapelAlgemeen.OverstekRechts;
            m_DVBreedte = ldkbreedte - (2 * DakkapelDakFrame.SchilDikte + 2 * DakkapelDakFrame.MontageRuimte);

            //Doordat mijn dakvlakken uiteindelijk heel anders lopen
            DhGePunten punten = new DhGePunten();
            punten.Add(new DhGePunt(m_PuntenDakvlak.LAB));
            punten.Add(new DhGePunt(m_PuntenDakvlak.LVB));
            punten.Add(new DhGePunt(m_PuntenDakvlak.LVO));
            punten.Add(new DhGePunt(m_PuntenDakvlak.LAO));
            DhGePolylijn dakvlakpolygoon = new DhGePolylijn(punten);
            dakvlakpolygoon.Sluit();
            DhGeOppervlak opp = new DhGeOppervlak(new DhGePolygoon(dakvlakpolygoon));
            DhGe2DVlakvormigePlaatsing plat1dakvlak = new DhGe2DVlakvormigePlaatsing("DakVlak", opp, new DhGeSchaalSet(true));
            plat1dakvlak.HoogteInfo = new DhGeHoogteInfo(0, DakvlakInstantie.RekenDikte);
            var transDak = new DhGeTransformatie();
            transDak.RoteerZ(DhGeRichting.GradNaarRad(-90), new DhGePunt());
            plat1dakvlak.Transformeer(transDak);
            return geo;
        }
        /// <summary>
        /// De TopFrame maken
        /// </summary>
        private DhGeGeometrie MaakTopFrame(DhGeGeometrie GeoIn)
        {
            // Builds the saddle dormer's front top frame as a triangle of the left eave point, the
            // ridge underside at the front and the right eave point, and adds the result to the
            // passed geometry.
            MaakBasisDefinitieVlakVormigVlak("TopFrame", GeoIn, colWang);
            DhGeGeometrie TopFrameGeometrie = GeoIn;

            DhGePunten elementenvanaan = new DhGePunten();
            elementenvanaan.Add(new DhGePunt(m_PuntenZadelDak.LVOpGootHoogte));
            elementenvanaan.Add(new DhGePunt(m_PuntenZadelDak.NokOnderzijdeVoor));
            elementenvanaan.Add(new DhGePunt(m_PuntenZadelDak.RVOpGootHoogte));
            DhGePolygoon TopframeMuur = new DhGePolygoon(elementenvanaan);
            TopframeMuur.Sluit();
            new DhGePolygoon(elementenvanaan);
            // The triangle is moved into the axes of its own base plane (the columns of
            // NaarGlobaal), then shifted in z by minus half the left wall's shell plus the gable
            // frame's shell.
            DhGePunten bsl = TopframeMuur.GeefBasisVlak().NaarGlobaal.GeefKolommen();
            DhGeTransformatie trans = new DhGeTransformatie(bsl[0], bsl[1], bsl[2], new DhGePunt());
            TopframeMuur.Transformeer(trans);
            DhGeTransformatie verplaatsbreedte = new DhGeTransformatie();
            verplaatsbreedte.Verplaats(new DhGePunt(0, 0, (-DakkapelWandLinks.SchilDikte / 2) + DakkapelGeveldeelFrame.SchilDikte));
            TopframeMuur.Transformeer(verplaatsbreedte);
            DhGeOppervlak oppervlakMuur = new DhGeOppervlak(new DhGePolygoon(TopframeMuur));
            // The solid comes from the left wall's build-up applied to this surface. Its
            // definitions are merged first, then its model is shifted by minus the wall's
            // placement point in y before it is added.
            DhGeGeometrie geo = this.VulPakketOpbouw(DakkapelWandLinks, oppervlakMuur).Create3DGeometry();
            TopFrameGeometrie.MergeDefinities(geo);
            double dkv2 = DakkapelWandLinks.Instantie.GeefEigenschapWaarde<double>(Property.BuildingPartPlacementPoint);
            geo.Model3D.Transformeer(new DhGeTransformatie(new DhGePunt(0, -dkv2, 0)));
            TopFrameGeometrie.Model3D.AddRange(geo.Model3D);

            // The same transformed triangle is also added as a planar placement to the plan
            // section.
            DhGe2DVlakvormigePlaatsing tpfr = new DhGe2DVlakvormigePlaatsing("TopFrame", new DhGeOppervlak(new DhGePolygoon(TopframeMuur)), new DhGeSchaalSet(true));
            VoegVlakvormigePlaatsingToeAanSnede(tpfr, TopFrameGeometrie.Snedes[SnedeType.Plattegrond]);
            return TopFrameGeometrie;
        }
        #endregion
    }
}
