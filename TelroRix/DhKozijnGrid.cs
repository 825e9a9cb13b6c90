using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using LorsaLin;
using DhGeometrie;
namespace TelroRix
{
    /// <summary>
    /// Basisobject wat een Grid en dus ook kozijnvorm definieert.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Rijen= {Rijen}; Kolommen= {Kolommen}")]
    public class DhKozijnGrid
    {
        /// <summary>
        /// De vorm van een gridvlak (MaakVorm): recht, een schuine of gebogen zijde bij de genoemde hoek, of een boog boven.
        /// </summary>
        public enum RandType { Rechthoek, SchuinLB, SchuinRB, SchuinLO, SchuinRO, BoogLB, BoogRB, BoogLO, BoogRO, BoogB }

        private const string mKlasseNaam = "TelroRix.DhKozijnGrid";
        private const int mKlasseVersie = 1;
        private const double SNEDE_OVERLAP = 1000d;

        private DhGeGeometrie mModel;
        private DhGePolygoon mGat;
        private DhGeTekenStijl mTekenStijl;
        private int mFabrieksKolommen = 1;
        private int mFabrieksRijen = 1;
        private List<DhKozijnGridKolomRij> mRijDefinities = new List<DhKozijnGridKolomRij>();
        private List<DhKozijnGridKolomRij> mKolomDefinities = new List<DhKozijnGridKolomRij>();
        private List<FrameGridCell> mVlakken = new List<FrameGridCell>();
        private List<FrameGridCell> mVormVlakken = new List<FrameGridCell>();
        private DhKozijnOpMaatMaken mMaatBeperkingen = new DhKozijnOpMaatMaken();
        private DhKozijnOpMaatMaakInfo mMaatInfo = new DhKozijnOpMaatMaakInfo();

        public DhKozijnGrid(XmlNode node)
        {
            DefaultSettings();
            XmlRead(node);
            HertekenModel();
        }

        public void MaakVorm(DhGeObjectIds selectie, int vorm)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            var items = sessie.Kozijn.ActiefSegment.SelectieVullingen;
            FrameGridCell vlak = ((items.Count > 0) ? items[0].GeefGridvlak() : sessie.Kozijn.ActiefSegment.SelectieGridVlakken[0]);
            MaakVorm(vlak, vorm);

            List<FrameGridCell> vlakken = new List<FrameGridCell>() { vlak };
            HerberekenVlakken(vlakken);

            HertekenModel();
        }

        public void MaakVorm(FrameGridCell vlak, int vorm)
        {
            var basisPolygoon = MaakPolygoonVorm(vlak, vorm);

            vlak.Vorm = vorm;

            vlak.Verschaal(basisPolygoon, false);

            HertekenModel();
        }

        public DhGePolygoon MaakPolygoonVorm(FrameGridCell vlak, int vorm)
        {
            return MaakPolygoonVorm(vlak.Bounds(), vorm);
        }

        private DhGePolygoon MaakPolygoonVorm(DhGeBoundingBox box, int vorm)
        {
            DhGePolygoon res = null;
            double hoek = 0;
            double dx = 0;
            double dy = 0;
            double rib = 0;



            DhGePunt o = null;
            DhGePunt m = null;
            DhGePunt n = null;



            double r = 0;
            double b = 0;
            double d = 0;
            DhGePunt c = null;
            DhGeBoogSegment boog = null;
            List<DhGeSegment> lijnen = new List<DhGeSegment>();
            switch (vorm)
            {
                case 0: // regulier 

                    DhGePunten punten = new DhGePunten();

                    var p1 = box.LinksOnderVoor;
                    var p2 = box.LinksBovenVoor;
                    var p3 = box.RechtsBovenVoor;
                    var p4 = box.RechtsOnderVoor;

                    punten.Add(p1);
                    punten.Add(p2);
                    punten.Add(p3);
                    punten.Add(p4);

                    res = new DhGePolygoon(punten);

                    break;
                case 1: // of met schuine zijde


                    DhGePunten punten1 = new DhGePunten();

                    var p10 = box.LinksOnderVoor;
                    var p11 = box.RechtsBovenVoor;
                    var p12 = box.RechtsOnderVoor;


                    punten1.Add(p10);
                    punten1.Add(p11);
                    punten1.Add(p12);

                    res = new DhGePolygoon(punten1);


                    break;
                case 2: // vf met schuine zijde

                    DhGePunten punten2 = new DhGePunten();

                    var p20 = box.LinksOnderVoor;
                    var p21 = box.LinksBovenVoor;
                    var p22 = box.RechtsOnderVoor;



                    punten2.Add(p20);
                    punten2.Add(p21);
                    punten2.Add(p22);

                    res = new DhGePolygoon(punten2);



                    break;
                case 3: //  of met schuine zijde
                    DhGePunten punten3 = new DhGePunten();

                    var p30 = box.LinksBovenVoor;
                    var p31 = box.RechtsBovenVoor;
                    var p32 = box.RechtsOnderVoor;

                    punten3.Add(p30);
                    punten3.Add(p31);
                    punten3.Add(p32);

                    res = new DhGePolygoon(punten3);

                    break;
                case 4: // af met schuine zijde

                    DhGePunten punten4 = new DhGePunten();

                    var p40 = box.LinksOnderVoor;
                    var p41 = box.LinksBovenVoor;
                    var p42 = box.RechtsBovenVoor;

                    punten4.Add(p40);
                    punten4.Add(p41);
                    punten4.Add(p42);

                    res = new DhGePolygoon(punten4);


                    break;
                case 5:// of met boog

                    DhGePolygoon b5 = new DhGePolygoon();
                    hoek = DhGeRichting.GradNaarRad(135);
                    dx = box.Hoogte * Math.Cos(hoek);
                    dy = box.Hoogte * Math.Sin(hoek);
                    c = box.RechtsOnderVoor + new DhGePunt(dx, dy, 0);
                    //   direct bereken basispunt voor middenpunt.om rib te bepalen (rib = lijn loodrecht op 1/2 rib..

                    o = box.LinksOnderVoor;
                    m = box.RechtsBovenVoor;
                    d = m.y - o.y;
                    b = m.x - o.x;
                    // The sides are swapped so that b is always the longer one, which keeps rib in
                    // the range 0 to 1.
                    if (d > b)
                    {
                        d = b;
                        b = (m.y - o.y);
                    }
                    // This finds the sagitta ratio for the arc through the lower left and upper
                    // right corners. With b and d being the larger and the smaller side, rib =
                    // (sqrt(d²+b²) - b) / d. For a 1000 x 500 box, rib = (1118 - 1000) / 500 ≈
                    // 0.236. Case 5 negates it so that the arc bulges to the other side of the
                    // diagonal.
                    rib = -(Math.Sqrt(d * d + b * b) - b) / d;

                    // Point n is the midpoint of the diagonal o–m, shifted by rib times the
                    // perpendicular (d, -b) divided by 2. It is used as the middle point of the
                    // three-point arc.
                    n = new DhGePunt((o.x + m.x + rib * d) / 2, (o.y + m.y - rib * b) / 2, 0);

                    boog = new DhGeBoogSegment(box.LinksOnderVoor, n, box.RechtsBovenVoor);

                    b5.Add(boog);
                    b5.AddLijn(box.RechtsBovenVoor, box.RechtsOnderVoor);
                    b5.AddLijn(box.RechtsOnderVoor, box.LinksOnderVoor);

                    res = b5;
                    break;
                case 6:
                    DhGePolygoon b6 = new DhGePolygoon();

                    b6.AddLijn(box.LinksOnderVoor, box.LinksBovenVoor);
                    // eerst full ts met hoek van 45gr
                    hoek = DhGeRichting.GradNaarRad(45);
                    dx = box.Hoogte * Math.Cos(hoek);
                    dy = box.Hoogte * Math.Sin(hoek);
                    c = box.LinksOnderVoor + new DhGePunt(dx, dy, 0);
                    //   direct bereken basispunt voor middenpunt.om rib te bepalen (rib = lijn loodrecht op 1/2 rib..

                    o = box.LinksBovenVoor;
                    m = box.RechtsOnderVoor;
                    d = m.y - o.y;
                    b = m.x - o.x;
                    if (d > b)
                    {
                        d = b;
                        b = (m.y - o.y);
                    }
                    rib = (Math.Sqrt(d * d + b * b) - b) / d;

                    n = new DhGePunt((o.x + m.x + rib * d) / 2, (o.y + m.y - rib * b) / 2, 0);

                    boog = new DhGeBoogSegment(box.LinksBovenVoor, n, box.RechtsOnderVoor);

                    b6.Add(boog);
                    b6.AddLijn(box.RechtsOnderVoor, box.LinksOnderVoor);

                    res = b6;

                    break;

                case 7:// of met boog
                    DhGePolygoon b7 = new DhGePolygoon();

                    hoek = DhGeRichting.GradNaarRad(225);
                    dx = box.Hoogte * Math.Cos(hoek);
                    dy = box.Hoogte * Math.Sin(hoek);
                    c = box.RechtsBovenVoor + new DhGePunt(dx, dy, 0);
                    boog = new DhGeBoogSegment(box.RechtsOnderVoor, c, box.LinksBovenVoor);

                    b7.Add(boog);
                    b7.AddLijn(box.LinksBovenVoor, box.RechtsBovenVoor);
                    b7.AddLijn(box.RechtsBovenVoor, box.RechtsOnderVoor);

                    res = b7;

                    break;
                case 8:// of met boog
                    DhGePolygoon b8 = new DhGePolygoon();

                    b8.AddLijn(box.LinksOnderVoor, box.LinksBovenVoor);
                    b8.AddLijn(box.LinksBovenVoor, box.RechtsBovenVoor);

                    hoek = DhGeRichting.GradNaarRad(315);
                    dx = box.Hoogte * Math.Cos(hoek);
                    dy = box.Hoogte * Math.Sin(hoek);
                    c = box.LinksBovenVoor + new DhGePunt(dx, dy, 0);
                    boog = new DhGeBoogSegment(box.RechtsBovenVoor, c, box.LinksOnderVoor);

                    b8.Add(boog);

                    res = b8;

                    break;

                case 9:


                    DhGePolygoon b9 = new DhGePolygoon();
                    // This is a three-point arc from the lower left corner, through the midpoint
                    // of the top edge, to the lower right corner.
                    boog = new DhGeBoogSegment(box.LinksOnderVoor, (box.LinksBovenVoor + box.RechtsBovenVoor) * 0.50, box.RechtsOnderVoor);
                    b9.Add(boog);
                    b9.AddLijn(box.RechtsOnderVoor, box.LinksOnderVoor);

                    res = b9;

                    break;
                default:
                    break;
            }
        

            // The default case leaves res null for any unknown vorm value, so this call throws
            // there.
            res.Sluit();

            return res;

          }


        /// <summary>
        /// Constructor voor het maken van een leeg itempje.
        /// </summary>
        private DhKozijnGrid(int rijen, int kolommen)
        {
            DefaultSettings();

            mFabrieksKolommen = kolommen;
            mFabrieksRijen = rijen;

            MaakDefinities(rijen, kolommen);
        }

        /// <summary>
        /// Kopieerconstructor.
        /// </summary>
        private DhKozijnGrid(DhKozijnGrid bron)
        {
            if (bron.mGat != null)
            {
                mGat = bron.mGat.Copy() as DhGePolygoon;
            }
            this.mFabrieksKolommen = bron.mFabrieksKolommen;
            this.mFabrieksRijen = bron.mFabrieksRijen;

            foreach (DhKozijnGridKolomRij kol in bron.mKolomDefinities)
            {
                mKolomDefinities.Add(kol.Copy());
            }
            this.mModel = bron.mModel.Copy() as DhGeGeometrie;

            foreach (DhKozijnGridKolomRij rij in bron.mRijDefinities)
            {
                mRijDefinities.Add(rij.Copy());
            }
            this.mTekenStijl = bron.TekenStijl.Copy() as DhGeTekenStijl;

            foreach (FrameGridCell vlak in bron.mVlakken)
            {
                mVlakken.Add(vlak.Copy());
            }

            // If the source has no constraints, this falls back to this object's own field, which
            // is still null here, so it throws.
            this.MaatBeperkingen = bron.MaatBeperkingen != null ? bron.MaatBeperkingen.Clone() : MaatBeperkingen.Clone();
        }

        /// <summary>
        /// Constructor die het grid opbouwt uit een model met gridvlakken.
        /// </summary>
        private DhKozijnGrid(DhGeGeometrie model)
        {
            mModel = model;
            mTekenStijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlGridVlak;

            List<double> hoogtes = new List<double>();
            List<double> breedtes = new List<double>();
            for (int i = 0; i < model.Snedes[0].Count; i++)
            {
                DhGe2DElement element = model.Snedes[0][i] as DhGe2DElement;
                if (element != null)
                {
                    element.StijlObjectId = mTekenStijl.ObjectId;
                    if (!hoogtes.Contains(element.BoundingBox.LinksOnderAchter.y))
                    {
                        hoogtes.Add(element.BoundingBox.LinksOnderAchter.y);
                    }
                    if (!hoogtes.Contains(element.BoundingBox.LinksBovenAchter.y))
                    {
                        hoogtes.Add(element.BoundingBox.LinksBovenAchter.y);
                    }
                    if (!breedtes.Contains(element.BoundingBox.LinksOnderAchter.x))
                    {
                        breedtes.Add(element.BoundingBox.LinksOnderAchter.x);
                    }
                    if (!breedtes.Contains(element.BoundingBox.RechtsOnderAchter.x))
                    {
                        breedtes.Add(element.BoundingBox.RechtsOnderAchter.x);
                    }
                }
            }

            hoogtes.Sort();
            breedtes.Sort();

            // The row count is one less than the number of distinct edge heights: three heights
            // such as 0, 500 and 1200 bound two rows, of 500 and 700. Heights are sorted in
            // ascending order, so each row size is a difference between neighbours.
            mFabrieksRijen = hoogtes.Count - 1;
            for (int r = 0; r < hoogtes.Count - 1; r++)
            {
                mRijDefinities.Add(new DhKozijnGridKolomRij(hoogtes[r + 1] - hoogtes[r]));
            }

            mFabrieksKolommen = breedtes.Count - 1;
            for (int k = 0; k < breedtes.Count - 1; k++)
            {
                mKolomDefinities.Add(new DhKozijnGridKolomRij(breedtes[k + 1] - breedtes[k]));
            }
        }

        #region eigenschappen

        public DhKozijnOpMaatMaakInfo MaatInfo
        {
            get
            {
                return this.mMaatInfo;
            }
            set
            {
                mMaatInfo = value;
            }
        }

        /// <summary>
        /// Buitenkant van het grid.
        /// </summary>
        public DhGePolygoon Buitenkant
        {
            get
            {
                if (HeeftGat)
                    return mGat;
                else
                {
                    DhGeOppervlakken vlakken = new DhGeOppervlakken();
                    foreach (FrameGridCell vlak in Vlakken)
                    {
                        vlakken.Add(vlak.TekenVlak.Oppervlak);
                    }
                    // Without an explicit outline, the outer shape is the union of all cell
                    // surfaces, with its points sorted relative to the origin.
                    return DhKozijnExtensions.SorteerPolylijnPunten(DhGeOppervlak.BepaalVereniging(vlakken).First().Buitenkant, new DhGePunt(0, 0, 0));
                }

            }
        }

        /// <summary>
        /// Het oorspronkelijke aantal kolommen van dit grid
        /// </summary>
        public int FabrieksKolommen
        {
            get
            {
                return mFabrieksKolommen;
            }
        }

        /// <summary>
        /// Het oorspronkelijke aantal rijen van dit grid
        /// </summary>
        public int FabrieksRijen
        {
            get
            {
                return mFabrieksRijen;
            }
        }

        /// <summary>
        /// Geometrie 3D van dit grid. 
        /// </summary>
        public DhGeGeometrie Geometrie3D
        {
            get
            {
                DhGeGeometrie geometrie3D = new DhGeGeometrie();
                DhGe3DModel model3D = new DhGe3DModel();
                geometrie3D.Model2D5 = model3D;
                DhGeTransformatie t = new DhGeTransformatie();
                t.RoteerX(Math.PI / 2);
                foreach (FrameGridCell kgv in Vlakken)
                {

                    DhGePolygoon vlak = kgv.TekenVlak.Oppervlak.Buitenkant.Copy() as DhGePolygoon;
                    vlak = kgv.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(vlak);
                    vlak.Transformeer(t);


                    DhGeTekenStijl ts = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlGridVlakOmlijning;
                    DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(vlak, ts);

                    model3D.Add(ske);
                }

                geometrie3D.AfbeeldDefinities.Add(DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlGridVlakOmlijning);

                return geometrie3D;
            }
        }

        /// <summary>
        /// Kijkt of de grid een omlijning heeft. Zo nee dan is het vorm een rechthoek van de Breedte en Hoogte
        /// </summary>
        public bool HeeftGat
        {
            get
            {
                return mGat != null;
            }
        }

        public string Indeling
        {
            get
            {
                string VstrAantalRijKolommen = "1";
                string VstrRijDefinities = string.Join("-", RijDefinities.Select<DhKozijnGridKolomRij, string>(c => c.Afmeting.ToString()).ToArray());
                string VstrKolomDefinities = string.Join("-", KolomDefinities.Select<DhKozijnGridKolomRij, string>(c => c.Afmeting.ToString()).ToArray());
                string VstrSamenVoegingen = string.Join("-", Vlakken.Select<FrameGridCell, string>(c => c.Indeling).ToArray());
                return ";" + VstrAantalRijKolommen + ";" + VstrRijDefinities + ";" + VstrKolomDefinities + ";" + VstrSamenVoegingen;
            }
        }

        /// <summary>
        ///  Lijst met kolomdefinities van rij 
        /// </summary>
        public List<DhKozijnGridKolomRij> KolomDefinities
        {
            get
            {
                return mKolomDefinities;
            }
            private set
            {
                mKolomDefinities = value;
            }
        }

        /// <summary>
        /// Aantal kolommen.
        /// </summary>
        public int Kolommen
        {
            get
            {
                return mKolomDefinities.Count;
            }
        }

        /// <summary>
        /// Eigenschap die aangeeft in hoeverre de maat van het kozijn kan worden aangepast. Indien ja, dan kan het kozijn
        /// vergroot of verkleind worden bv d.m.v. het toevoegen of verwijderen van een rij of kolom.
        /// </summary>
        public DhKozijnOpMaatMaken MaatBeperkingen
        {
            get { return this.mMaatBeperkingen; }
            set { this.mMaatBeperkingen = value; }
        }

        /// <summary>
        /// Eigenschap die aangeeft hoe de breedte van het kozijn te berekenen is
        /// </summary>
        public DhKozijnMaatstatusEnum MaatStatusBreedte
        {
            set
            {
                if (mMaatInfo == null)
                {
                    mMaatInfo = new DhKozijnOpMaatMaakInfo();
                }
                mMaatInfo.MaatStatusBreedte = value;
            }
            get
            {
                return mMaatInfo.MaatStatusBreedte;
            }
        }

        /// <summary>
        ///  Eigenschap die aangeeft hoe de hoogte van het kozijn te berekenen is
        /// </summary>
        public DhKozijnMaatstatusEnum MaatStatusHoogte
        {
            set
            {
                if (mMaatInfo == null)
                {
                    mMaatInfo = new DhKozijnOpMaatMaakInfo();
                }
                mMaatInfo.MaatStatusHoogte = value;
            }
            get
            {
                return mMaatInfo.MaatStatusHoogte;
            }
        }

        /// <summary>
        /// Model met vlakken. 
        /// </summary>
        public DhGeGeometrie Model
        {
            get
            {
                return mModel;
            }
            private set
            {
                mModel = value;
            }
        }

        /// <summary>
        /// Alle koppelids van de grid.
        /// </summary>
        public DhGeObjectIds ObjectIds
        {
            get
            {
                DhGeObjectIds ids = new DhGeObjectIds();
                foreach (FrameGridCell vlak in Vlakken)
                {
                    ids.Add(vlak.TekenVlak.KoppelId);
                }
                return ids;
            }
        }

        /// <summary>
        /// Lijst met rijdefinities.
        /// </summary>
        public List<DhKozijnGridKolomRij> RijDefinities
        {
            get
            {
                return mRijDefinities;
            }
            private set
            {
                mRijDefinities = value;
            }
        }

        /// <summary>
        /// Aantal rijen.
        /// </summary>
        public int Rijen
        {
            get
            {
                return mRijDefinities.Count;
            }
        }

        /// <summary>
        /// Tekenstijl van grid.
        /// </summary>
        public DhGeTekenStijl TekenStijl
        {
            get
            {
                return mTekenStijl;
            }
            private set
            {
                mTekenStijl = value;
            }
        }

        /// <summary>
        /// Lijst met alle gridvlakken.
        /// </summary>
        public List<FrameGridCell> Vlakken
        {
            get
            {
                // Every read sorts the list in place with FrameGridCell.Sorteer, so callers always
                // see the sorted order.
                mVlakken.Sort(FrameGridCell.Sorteer);
                return mVlakken;
            }
            private set
            {
                mVlakken = value;
            }
        }

        /// <summary>
        /// De maximale actuele breedte van het kozijn.
        /// </summary>
        public double Breedte
        {
            get { 
                DhGeBoundingBox pBox = BepaalGridMaten();
                return pBox.Lengte;
            }
        }

        /// <summary>
        /// De maximale actuele hoogte van het kozijn.
        /// </summary>
        public double Hoogte
        {
            get { 
                DhGeBoundingBox pBox = BepaalGridMaten();
                return pBox.Hoogte;
            }
        }
       


        #endregion

        /// <summary>
        /// Bepaal knooppunt aan de hand van coordinaat.
        /// </summary>
        internal DhKozijnGridKnooppunt BepaalKnooppunt(DhGePunt globaalKnooppunt)
        {
            double breedte = 0;
            double hoogte = 0;
            int rij = 0;
            int kol = 0;


            // The loop counts columns until the cumulative width reaches x, so the result is
            // 1-based: a point inside the first column gives 1. A point beyond the grid gives the
            // column count.
            while (breedte < globaalKnooppunt.x && kol < KolomDefinities.Count)
            {
                breedte += KolomDefinities[kol].Afmeting;
                kol++;
            }

            while (hoogte < globaalKnooppunt.y && rij < RijDefinities.Count)
            {
                hoogte += RijDefinities[rij].Afmeting;
                rij++;
            }

            DhKozijnGridKnooppunt bepaaldKnooppunt = new DhKozijnGridKnooppunt(rij, kol);
            return bepaaldKnooppunt;
        }

        /// <summary>
        /// Bepaal alle (horizontaal verlopende) snedelijnen
        /// </summary>
        /// <returns></returns>
        public List<DhGePolylijn> BepaalSnijLijnenHorizontaal()
        {
            List<DhGePolylijn> t = new List<DhGePolylijn>();

            double hoogte = Buitenkant.BoundingBox.LinksOnderVoor.y;
            for (int i = 0; i < Rijen; i++)
            {
                DhGePunten punten = new DhGePunten();
                hoogte += RijDefinities[i].Afmeting;
                // Each line runs through the middle of its row and stretches far past the frame on
                // both sides, so it is sure to cross every cell in that row.
                punten.Add(new DhGePunt(-1000000, hoogte - RijDefinities[i].Afmeting / 2, 0));
                punten.Add(new DhGePunt(1000000, hoogte - RijDefinities[i].Afmeting / 2, 0));

                t.Add(new DhGePolylijn(punten));
            }
            return t;

        }

        public int GeefRijDoorHoogte(double hoogte)
        {

            double som = 0;
            for (int i = 0; i < Rijen; i++)
            {
                som += RijDefinities[i].Afmeting;
                // This returns the 0-based index of the first row whose top edge lies above
                // hoogte. If hoogte is at or beyond the total, it returns -1.
                if (som > hoogte)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Bepaal alle (verticaal verlopende) snedelijnen
        /// </summary>
        /// <returns></returns>
        public List<DhGePolylijn> BepaalSnijLijnenVerticaal()
        {
            List<DhGePolylijn> t = new List<DhGePolylijn>();

            double breedte = Buitenkant.BoundingBox.LinksOnderVoor.x;
            for (int i = 0; i < Kolommen; i++)
            {
                DhGePunten punten = new DhGePunten();
                breedte += KolomDefinities[i].Afmeting;
                punten.Add(new DhGePunt(breedte - KolomDefinities[i].Afmeting / 2, -1000000, 0));
                punten.Add(new DhGePunt(breedte - KolomDefinities[i].Afmeting / 2, 1000000, 0));

                t.Add(new DhGePolylijn(punten));
            }
            return t;
        }

        /// <summary>
        /// Overload voor copy constructor
        /// </summary>
        public DhKozijnGrid Copy()
        {
            return new DhKozijnGrid(this);
        }

        /// <summary>
        /// Bepaal alle (verticaal verlopende) doorsnedes.
        /// </summary>
        public DhKozijnSneden GeefSnedenDoorsnede()
        {
            DhKozijnSneden doorsneden = new DhKozijnSneden();

            double afstand = 0;
            for (int i = 0; i < KolomDefinities.Count; i++)
            {
                double breedte = KolomDefinities[i].Afmeting / 2 + afstand;
                DhGePunten punten = new DhGePunten();
                // SNEDE_OVERLAP extends each section line past the frame on both ends, so it fully
                // crosses the frame.
                punten.Add(new DhGePunt(breedte, -1 * SNEDE_OVERLAP, 0));
                punten.Add(new DhGePunt(breedte, Hoogte + SNEDE_OVERLAP, 0));
                DhGePolylijn sl = new DhGePolylijn(punten);

                DhKozijnSnedeDoorsnede sn = new DhKozijnSnedeDoorsnede(DhKozijnSessieFactory.Huidig().Kozijn, i, sl);
                doorsneden.Add(sn);
                afstand += KolomDefinities[i].Afmeting;
            }

            return doorsneden;

        }

        /// <summary>
        /// Bepaal alle (hirzontaal verlopende) plattegrondsneden.
        /// </summary>
        public DhKozijnSneden GeefSnedenPlattegrond()
        {
            DhKozijnSneden plattegronden = new DhKozijnSneden();
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            double afstand = 0;
            for (int i = 0; i < RijDefinities.Count; i++)
            {
                double hoogte = RijDefinities[i].Afmeting / 2 + afstand;
                DhGePunten punten = new DhGePunten();
                punten.Add(new DhGePunt(-1 * SNEDE_OVERLAP, hoogte, 0));
                punten.Add(new DhGePunt(Breedte + SNEDE_OVERLAP, hoogte, 0));
                DhGePolylijn sl = new DhGePolylijn(punten);

                DhKozijnSnedePlattegrond sn = new DhKozijnSnedePlattegrond(sessie.Kozijn, i, sl);
                plattegronden.Add(sn);
                afstand += RijDefinities[i].Afmeting;
            }

            return plattegronden;

        }

        /// <summary>
        /// Kijkt of de opgegeven gridvlakken samengevoegd kunnen worden.
        /// </summary>
        /// <param name="vlakken">De te testen vlakken</param>
        /// <returns>Ja, indien samenvoegen mogelijk is.</returns>
        public bool KanSamenvoegen(List<FrameGridCell> vlakken)
        {
            List<FrameGridCell> nieuwelijst = new List<FrameGridCell>();
            return SamenvoegenIntern(vlakken, out nieuwelijst);
        }

        /// <summary>
        /// Kijkt of vlakken kunnen worden gesplitst. Ten minste 1 moet kunnen worden gesplitst. 
        /// </summary>
        /// <returns>Ja, in geval van 1 of meer gridvakken (door samenvoeging) dat te splitsen is</returns>
        public bool KanSplitsen(DhGeObjectIds ids)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                FrameGridCell vlak = Vlakken.Find(c => c.TekenVlak.ObjectId.Id == ids[i].Id);
                if (vlak != null)
                {
                    if (vlak.KanSplitsen)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Kijkt of vlakken kunnen worden gesplitst. Ten minste 1 moet kunnen worden gesplitst. 
        /// </summary>
        /// <returns>Ja, in geval van 1 of meer gridvakken (door samenvoeging) dat te splitsen is</returns>
        public bool KanSplitsen(List<FrameGridCell> vlakken)
        {
            for (int i = 0; i < vlakken.Count; i++)
            {
                FrameGridCell vlak = vlakken[i];
                if (vlak != null)
                {
                    if (vlak.KanSplitsen)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Herstel vlak die is samengevoegd. 
        /// </summary>
        public void herstelOrgineel_old(DhGeObjectId id)
        {
            FrameGridCell vlak = Vlakken.Find(c => c.TekenVlak.ObjectId.Id == id.Id);
            if (vlak != null)
            {
                if (vlak.KanSplitsen)
                {
                    List<FrameGridCell> uitlopers = vlak.Splits();

                    mVlakken.Remove(vlak);
                    mVlakken.AddRange(uitlopers);

                    HertekenModel();
                }
            }
        }

        /// <summary>
        /// Herstel vlak die is samengevoegd. 
        /// </summary>
        public void HerstelOrgineel(DhGeObjectId id)
        {
            // van de splits in 1 vlak bij samenvoeging moet de originele status worden hersteld

            FrameGridCell vlak = Vlakken.Find(c => c.TekenVlak.ObjectId.Id == id.Id);
            if (vlak != null)
            {
                if (vlak.KanSplitsen)
                {
                    // look ahead: alle samenvoegingen worden losgelaten. Er kan echter wel een vul aan vast zitten; die blijft dan gewoon op zijn positie van linksonder (0,0)
                    // zou dat voor een ongewenste situatie kunnen zorgen? Bv een raam die geplaatst staat over 2 vakjes, de split wordt teruggedraait, technisch kan het raam nog wel in 1 stuk geplaatst
                    // zijn over de twee vlakken, maar is dit gewenst?

                    List<FrameGridCell> uitlopers = new List<FrameGridCell>();

                    foreach (FrameGridCell vl in vlak.SamengevoegdeVlakken)
                    {
                        // Cells are rebuilt from the stored parts of the merge, using polygons
                        // derived from the current row and column sizes.
                        DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(MaakPolygoon(vl.RijBegin, vl.KolomBegin, vl.RijEind, vl.KolomEind), TekenStijl);
                        uitlopers.Add(new FrameGridCell(vl.RijBegin, vl.KolomBegin, vl.RijEind, vl.KolomEind, ske));
                    }

                    Vlakken.Remove(vlak);
                    Vlakken.AddRange(uitlopers);


                    HertekenModel();
                }
            }
        }

        /// <summary>
        ///  Herstel samengevoegd vlak.
        /// </summary>
        public void HerstelOrgineel(FrameGridCell vlak)
        {
            if (vlak != null)
            {
                if (vlak.KanSplitsen)
                {
                    List<FrameGridCell> uitlopers = GeefHerstellijst(vlak);

                    Vlakken.Remove(vlak);
                    Vlakken.AddRange(uitlopers);

                    HertekenModel();
                }
            }
        }

        /// <summary>
        /// Berekent van een te splitsen Gridvlak (samengevoegd van meerdere losse gridvlakken) de resulterende lijst met gridvlakken.
        /// Berekent losse gridvlakken incl afmetingen met vulling, knooppunten en teken informatie. Van deze vlakken zijn dus geen samenvoegingen.
        /// </summary>
        /// <param name="vlak">Te splitsen gridvlak.</param>
        /// <returns>Lijst met berekende gridvlakken (gesplitst).</returns>
        public List<FrameGridCell> GeefHerstellijst(FrameGridCell vlak)
        {
            List<FrameGridCell> gridvlakken = new List<FrameGridCell>();
            if (vlak != null)
            {
                if (vlak.KanSplitsen)
                {
                    double startKol = KolomBegin(vlak.KolomBegin);
                    double startRij = RijBegin(vlak.RijBegin);


                    double kol = startKol;
                    double rij = startRij;

                    // Atomic cells are laid out row by row from the merged cell's origin, with x
                    // reset at the start of each row.
                    for (int r = vlak.RijBegin; r <= vlak.RijEind; r++)
                    {
                        kol = startKol;
                        for (int k = vlak.KolomBegin; k <= vlak.KolomEind; k++)
                        {
                            DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(DhKozijnGeometrieHelper.MaakPolygoon(new DhGePunt(kol, rij), KolomDefinities[k].Afmeting, RijDefinities[r].Afmeting), TekenStijl);
                            FrameGridCell vl = new FrameGridCell(r, k, ske);
                            if (HeeftGat)
                                vl.SnijMetBuitenkant(Buitenkant);
                            gridvlakken.Add(vl);

                            kol += KolomDefinities[k].Afmeting;
                        }
                        rij += RijDefinities[r].Afmeting;
                    }
                }
            }
            return gridvlakken;
        }

        /// <summary>
        /// Berekend rij index van breedte
        /// </summary>
        /// <param name="rij"></param>
        /// <returns></returns>
        public double RijBegin(int rij)
        {
            double optelsom = 0;
            for (int i = 0; i < rij; i++)
            {
                optelsom += RijDefinities[i].Afmeting;
            }

            return optelsom;
        }

        /// <summary>
        /// Berekend rij indes van breedte + 1 afmeting, nodig voor berekening van knooppunt
        /// </summary>
        /// <param name="rij"></param>
        /// <returns></returns>
        public double RijEind(int rij)
        {
            double optelsom = 0;
            for (int i = 0; i <= rij; i++)
            {
                optelsom += RijDefinities[i].Afmeting;
            }

            return optelsom;
        }

        /// <summary>
        /// Berekend kolom index van hoogte.
        /// </summary>
        /// <param name="kolom"></param>
        /// <returns></returns>
        public double KolomBegin(int kolom)
        {
            double optelsom = 0;
            for (int i = 0; i < kolom; i++)
            {
                optelsom += KolomDefinities[i].Afmeting;
            }

            return optelsom;
        }

        /// <summary>
        /// Berekend kolom index van hoogte + 1 afmeting
        /// </summary>
        /// <param name="kolom"></param>
        /// <returns></returns>
        public double KolomEind(int kolom)
        {
            double optelsom = 0;
            for (int i = 0; i <= kolom; i++)
            {
                optelsom += KolomDefinities[i].Afmeting;
            }

            return optelsom;
        }

        /// <summary>
        /// Geef alle vlakken die overeenkomen met de opgegeven ObjectIds-lijst.
        /// </summary>
        /// <param name="ids">Ids die aan bepaalde vlakken toegewezen zijn.</param>
        /// <returns>Lijst met gridvlakken. Click niet gevonden elementen wordt overgeslagen.</returns>
        public List<FrameGridCell> GeefVlakken(DhGeObjectIds ids)
        {
            List<FrameGridCell> vlakken = new List<FrameGridCell>();
            for (int i = 0; i < ids.Count; i++)
            {
                FrameGridCell kgv = Vlakken.Find(c => c.TekenVlak.KoppelId.Id == ids[i].Id);
                if (kgv != null)
                {
                    vlakken.Add(kgv);
                }
            }
            return vlakken;
        }

        /// <summary>
        /// Vertaal lijst ids naar polygonenlijst
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public DhGePolygonen Polygonen(DhGeObjectIds ids)
        {
            DhGePolygonen polys = new DhGePolygonen();
            for (int i = 0; i < ids.Count; i++)
            {
                FrameGridCell kgv = Vlakken.Find(c => c.TekenVlak.KoppelId.Id == ids[i].Id);
                if (kgv != null)
                {
                    polys.Add(kgv.TekenVlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(kgv.TekenVlak.Oppervlak.Buitenkant));
                }
            }
            return polys;
        }

        /// <summary>
        /// Resets het grid tot een lege toestand, met als standaardafmetingen de standaard celafmetingen (hoogte en breedte zoals geconfigureerd).
        /// </summary>
        public void ResetNaarLeeg()
        {
            ResetGrid();
        }

        /// <summary>
        /// Resets het grid terug tot de oorspronkelijke toestand, met namelijk het oorspronkelijke aantal rijen, kolommen en de originele celafmetingen.
        /// </summary>
        public void ResetNaarOrigineel()
        {
            mRijDefinities = new List<DhKozijnGridKolomRij>();
            mKolomDefinities = new List<DhKozijnGridKolomRij>();
            MaakDefinities(mFabrieksRijen, mFabrieksKolommen);

            ResetGrid();
        }

        public void ResetNaarAfstanden(List<double> afstandenVerticaal, List<double> afstandenHorizontaal, bool relatief =false)
        {

            if (afstandenHorizontaal == null)
            {
                afstandenHorizontaal = new List<double>();
            }
            if (afstandenVerticaal == null)
            {
                afstandenVerticaal = new List<double>();
            }

            // If a list is empty, the current total width or height is used as a single row or
            // column.
            if (afstandenHorizontaal.Count <= 0)
            {
                afstandenHorizontaal.Add(this.Breedte);
            }

            if (afstandenVerticaal.Count <= 0)
            {
                afstandenVerticaal.Add(this.Hoogte);
            }

            mRijDefinities = new List<DhKozijnGridKolomRij>();
            mKolomDefinities = new List<DhKozijnGridKolomRij>();
            // MaakDefinities first fills the grid with the default sizes from the user settings,
            // and these are overwritten right below.
            MaakDefinities(afstandenVerticaal.Count, afstandenHorizontaal.Count);

            double oprel = 0; // oprel is bewaarder van relatief tov 0 (absolute hoogte)

            for (int vert = 0; vert < afstandenVerticaal.Count; vert++)
            {
                if (!relatief)
                {
                    // In absolute mode, each value is a cumulative coordinate and the row size is
                    // the difference from the previous one. For example, 500, 1200 and 2000 give
                    // rows of 500, 700 and 800.
                    oprel = afstandenVerticaal[vert] - oprel;
                    RijDefinities[vert].Afmeting = oprel;
                    oprel = afstandenVerticaal[vert];
                }
                else
                RijDefinities[vert].Afmeting = afstandenVerticaal[vert];
            }

             oprel = 0; // oprel is bewaarder van relatief tov 0 (absolute breedte)

            for (int hor = 0; hor < afstandenHorizontaal.Count; hor++)
            {
                if (!relatief)
                {
                    oprel = afstandenHorizontaal[hor] - oprel;
                    KolomDefinities[hor].Afmeting = oprel;
                    oprel = afstandenHorizontaal[hor];
                }
                else
                    KolomDefinities[hor].Afmeting = afstandenHorizontaal[hor];
            }
            ResetGrid();
        }


    /// <summary>
    /// Samenvoegt de opgegeven gridvlakken tot 1 of meer nieuwe, grotere gridvlakken.
    /// </summary>
    /// <param name="vlakken">Lijst met te samen te voegen vlakken.</param>
    /// <param name="nieuweVlakken">Lijst met gewijzigde vlakken, die gevarieerd of groter kunnen zijn dan de oorspronkelijke lijst.</param>
    /// <returns>Ja, indien het samenvoegen van de vlakken geslaagd is.</returns>
    public bool Samenvoegen(List<FrameGridCell> vlakken, out List<FrameGridCell> nieuweVlakken)
        {
            // Samenvoeging meervoudig, bij N-van-1 moeten vlakken uitgefilterd worden en parents worden achergehouden
            if (!SamenvoegenIntern(vlakken, out nieuweVlakken))
            {
                return false;
            }
            else
            {
                foreach (FrameGridCell nv in nieuweVlakken)
                {
                    foreach (FrameGridCell kgv in nv.SamengevoegdeVlakken)
                    {
                        mVlakken.Remove(kgv);
                    }
                    mVlakken.Add(nv);
                }
                HertekenModel();
                return true;
            }

        }

        /// <summary>
        /// Samenvoegen van vlakken met opgegeven Ids in de lijst.
        /// </summary>
        /// <param name="ids">Elementattributen zonder kwaliteitscode uit de lijst (met behulp van click in 3d) moeten gezocht worden op hun eigen Id
        /// Met behulp van het tekenObject, kan de gridvlakken in de lijst worden gevonden. Met behulp van deze lijst kan, vervolgens, door samenvoeging
        /// eencombinatie van gridvlakken worden gemaakt.</param>
        /// <param name="nieuweVlakken">De lijst met gewijzigde vlakken, die gevarieerd of groter kunnen zijn dan de oorspronkelijke lijst.</param>
        /// <returns>Ja, indien het samenvoegen van de vlakken geslaagd is.</returns>
        public bool Samenvoegen(DhGeObjectIds ids, out List<FrameGridCell> nieuweVlakken)
        {
            List<FrameGridCell> uitErgens = new List<FrameGridCell>();
            for (int i = 0; i < ids.Count; i++)
            {
                FrameGridCell vlak = Vlakken.Find(c => c.TekenVlak.KoppelId.Id == ids[i].Id);
                if (vlak != null)
                {
                    uitErgens.Add(vlak);
                }
            }

            return Samenvoegen(uitErgens, out nieuweVlakken);
        }

        /// <summary>
        /// Spiegel (kolomgewijs) het grid en de daarin aanwezige gridvlakken.
        /// </summary>
        public void Spiegel()
        {
            // Mirroring reverses the column sizes, maps each column index k to (Kolommen - 1 - k)
            // and swaps begin and end when needed. For example, with 4 columns, a cell spanning
            // columns 0 to 1 becomes one spanning 2 to 3.
            KolomDefinities.Reverse();
            int maxKolomIndex = Kolommen - 1;
            foreach (FrameGridCell vlak in Vlakken)
            {
                vlak.KolomBegin = maxKolomIndex - vlak.KolomBegin;
                vlak.KolomEind = maxKolomIndex - vlak.KolomEind;
                if (vlak.KolomBegin > vlak.KolomEind)
                {
                    int k = vlak.KolomBegin;
                    vlak.KolomBegin = vlak.KolomEind;
                    vlak.KolomEind = k;
                }
                vlak.BepaalKnooppunten();
            }
            Update();
        }

       
        /// <summary>
        /// Splits een vlak van het grid in aparte (atomaire) gridvlakken.
        /// </summary>
        /// <param name="vlak">Betreffend vlak.</param>
        /// <param name="nieuwevlakken">De lijst van gesplitste vlakken van het grid.</param>
        /// <returns>Ja, indien de splitsing geslaagd is.</returns>
        public bool Splitsen(FrameGridCell vlak, out List<FrameGridCell> nieuwevlakken)
        {
            nieuwevlakken = new List<FrameGridCell>();
            if (vlak.KanSplitsen)
            {
                int aantalHor = (vlak.KolomEind - vlak.KolomBegin) + 1;
                int aantalVert = (vlak.RijEind - vlak.RijBegin) + 1;
                return Splitsen(vlak, aantalHor, aantalVert, out nieuwevlakken);
            }
            return false;
        }

        /// <summary>
        /// Splits een vlak van het grid in aparte (atomaire) gridvlakken.
        /// </summary>
        /// <param name="id">Id van het te splitsen vlak.</param>
        /// <param name="nieuwevlakken">De lijst van nieuwe vlakken na de splitsing.</param>
        /// <returns>Ja, indien de splitsing geslaagd is.</returns>
        public bool Splitsen(DhGeObjectId id, out List<FrameGridCell> nieuwevlakken)
        {
            FrameGridCell vlak = Vlakken.Find(c => c.TekenVlak.ObjectId.Id == id.Id);
            return Splitsen(vlak, out nieuwevlakken);
        }

        /// <summary>
        /// Splits meerder vlakken van het grid in aparte (atomaire) gridvlakken.
        /// </summary>
        /// <param name="ids">Ids van de te splitsen vlakken.</param>
        /// <param name="nieuwevlakken">De lijst van nieuwe vlakken na de splitsing.</param>
        /// <returns>Ja, indien alle geselecteerde vlakken geslaagd zijn.</returns>
        public bool Splitsen(DhGeObjectIds ids, out List<FrameGridCell> nieuwevlakken)
        {
            List<FrameGridCell> geheleNieuweLijst = new List<FrameGridCell>();
            List<FrameGridCell> nieuwVlak = new List<FrameGridCell>();
            for (int i = 0; i < ids.Count; i++)
            {
                if (Splitsen(ids[i], out nieuwVlak))
                {
                    geheleNieuweLijst.AddRange(nieuwVlak);
                }
            }
            nieuwevlakken = geheleNieuweLijst;
            return (nieuwevlakken.Count > 0);
        }

        /// <summary>
        /// Uitbreiden van een gridvlak in het grid in de opgegeven richting en met het opgegeven aantal.
        /// </summary>
        /// <param name="richting">Richting waarin het vlak uitgebreid dient te worden.</param>
        /// <param name="aantal">Het aantal cellen waarmee het grid en het vak uitgebreid worden.</param>
        /// <param name="gewijzigdevlakken">De lijst van vlakken, die door de uitbreiding gewijzigd zijn worden.</param>
        /// <param name="selectieIds">De vlakken waarop de uitbreiding wordt uitgevoert, hun Ids.</param>
        /// <returns>Ja, indien de uitbreiding geslaagd is.</returns>
        public bool Uitbreiden(DhKozijnRichtingEnum richting, int aantal, out  List<FrameGridCell> gewijzigdevlakken, DhGeObjectIds selectieIds)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            DhKozijnSegment segment = sessie.Kozijn.ActiefSegment;


            gewijzigdevlakken = new List<FrameGridCell>();

            List<FrameGridCell> pSplitsLijst = new List<FrameGridCell>();

            // erg ingewikkeld, maar de bedoeling is dat de nieuwe gridvlakken de juiste afmetingen krijgen, dus eerst intern vergroten..
            double oudeBreedte = Breedte;
            double oudeHoogte = Hoogte;
            // The old average cell size is the unit. Every row and column is rescaled by the ratio
            // new average / old average, so relative proportions survive when a cell is added. For
            // example, width 1000 over 4 columns with one added gives 250 → 200, and a column of
            // 300 becomes 240.
            double oudeCelBreedte = oudeBreedte / Kolommen;
            double oudeCelHoogte = oudeHoogte / Rijen;

            // eerst nieuwe breedte berekenen..
            if (MaatStatusBreedte != DhKozijnMaatstatusEnum.Vast)
            {
                if (richting == DhKozijnRichtingEnum.Links || richting == DhKozijnRichtingEnum.Rechts)
                {
                    oudeBreedte += oudeCelBreedte;
                }
            }
            if (MaatStatusHoogte != DhKozijnMaatstatusEnum.Vast)
            {
                if (richting == DhKozijnRichtingEnum.Onder || richting == DhKozijnRichtingEnum.Boven)
                {
                    oudeHoogte += oudeCelHoogte;
                }
            }

            int nieuweAantalKol = Kolommen;
            // The direction is tested as a bit flag, so a value that combines Links and Rechts
            // adds two columns.
            if ((int)DhKozijnRichtingEnum.Links == ((int)richting & (int)DhKozijnRichtingEnum.Links))
            {
                nieuweAantalKol++;
            }
            if ((int)DhKozijnRichtingEnum.Rechts == ((int)richting & (int)DhKozijnRichtingEnum.Rechts))
            {
                nieuweAantalKol++;
            }

            int nieuweAantalRijen = Rijen;
            if ((int)DhKozijnRichtingEnum.Onder == ((int)richting & (int)DhKozijnRichtingEnum.Onder))
            {
                nieuweAantalRijen++;
            }
            if ((int)DhKozijnRichtingEnum.Boven == ((int)richting & (int)DhKozijnRichtingEnum.Boven))
            {
                nieuweAantalRijen++;
            }

            double nieuweCelBreedte = oudeBreedte / nieuweAantalKol;
            double nieuweCelHoogte = oudeHoogte / nieuweAantalRijen;

            for (int rij = 0; rij < RijDefinities.Count; rij++)
            {
                double oud = RijDefinities[rij].Afmeting / oudeCelHoogte;
                RijDefinities[rij].Afmeting = (nieuweCelHoogte * oud);
            }

            for (int kol = 0; kol < KolomDefinities.Count; kol++)
            {
                double oud = KolomDefinities[kol].Afmeting / oudeCelBreedte;
                KolomDefinities[kol].Afmeting = (nieuweCelBreedte * oud);
            }

            if ((int)DhKozijnRichtingEnum.Links == ((int)richting & (int)DhKozijnRichtingEnum.Links))
            {
                // Adding at the left first shifts the existing cells right by aantal columns, so
                // the new columns at index 0 do not collide with them.
                SchuifKolommen(0, aantal);
                VoegKolomtoe(0, aantal, nieuweCelBreedte, out pSplitsLijst);
            }

            if ((int)DhKozijnRichtingEnum.SplitsHorizontaal == ((int)richting & (int)DhKozijnRichtingEnum.SplitsHorizontaal))
            {
                DhKozijnVullingPlaatsing uitvulling = null;
                FrameGridCell splitsGridVlak = null;
                if (segment.SelectieVullingenParents.Count == 1)
                {
                    uitvulling = segment.SelectieVullingenParents.First<DhKozijnVullingPlaatsing>();
                    splitsGridVlak = uitvulling.GeefGridvlak();
                }
                else if (segment.SelectieGridVlakken.Count == 1)
                {
                    splitsGridVlak = segment.SelectieGridVlakken[0];
                }
                else
                {
                    return false;
                }
                int kolOpSplitsen = splitsGridVlak.KolomBegin;

                // With no selected filling, or when the cell cannot be split by column, the
                // selected column is halved. The new column inserted right after it gets the other
                // half.
                if (uitvulling == null || !splitsGridVlak.KanKolomSplitsen)
                {
                    // eerst alle kolommen vanaf geselecteerde omschuiven..
                    SchuifKolommenOp(kolOpSplitsen + 1);

                    // dit gebeurt ook in PasVlakAan: bepaal nieuwe verdeling van afmeting in twee rijen/kolommen vakken
                    double nieuwkol = KolomDefinities[kolOpSplitsen].Afmeting / 2.0;
                    KolomDefinities[kolOpSplitsen].Afmeting = nieuwkol;

                    VoegKolomtoe(kolOpSplitsen + 1, aantal, nieuwkol, out pSplitsLijst);

                    foreach (DhKozijnVullingPlaatsing voorSchuif in sessie.Aanzicht.Vullingen)
                    {
                        FrameGridCell gv;
                        if (voorSchuif.VullingOuder == null)
                        {
                            gv = voorSchuif.GeefGridvlak();
                            if (gv != null)
                            {
                                // A filling whose cell ended at the split column is merged with
                                // the new cell in its row, so that it still covers the same width.
                                if (gv.KolomEind == kolOpSplitsen)
                                {
                                    FrameGridCell nv = pSplitsLijst.Find(c => c.RijBegin == gv.RijBegin);
                                    List<FrameGridCell> tesamenVoegen = new List<FrameGridCell> { nv, gv };
                                    List<FrameGridCell> nieuw = new List<FrameGridCell>();
                                    Samenvoegen(tesamenVoegen, out nieuw);
                                    Vlakken.Remove(gv);
                                    Vlakken.Remove(nv);
                                    voorSchuif.Verschaal(nieuw[0].TekenVlak);
                                }
                                else if (gv.KolomEind > kolOpSplitsen && gv.KolomBegin <= kolOpSplitsen)
                                {
                                    FrameGridCell oud = pSplitsLijst.Find(c => c.RijBegin == gv.RijBegin);
                                    pSplitsLijst.Remove(oud);

                                    var ske = DhKozijnGeometrieHelper.MaakVlak(MaakPolygoon(gv.RijBegin, gv.KolomBegin, gv.RijEind, gv.KolomEind), TekenStijl);
                                    FrameGridCell nieuwVlak = new FrameGridCell(gv.RijBegin, gv.KolomBegin, gv.RijEind, gv.KolomEind, ske);
                                    nieuwVlak.SamengevoegdeVlakken = GeefHerstellijst(nieuwVlak);
                                    Vlakken.Remove(oud);
                                    Vlakken.Remove(gv);
                                    Vlakken.Add(nieuwVlak);
                                    voorSchuif.Verschaal(nieuwVlak.TekenVlak);
                                    gewijzigdevlakken.Add(nieuwVlak); // vooral voor de 3D-positie
                                }
                            }
                        }
                    }
                }
                HerberekenVlakken(gewijzigdevlakken);
                gewijzigdevlakken.AddRange(pSplitsLijst);
                // The selected filling is removed and placed again in every atomic cell of its
                // former area, using a profile set derived at 90 degrees.
                if (uitvulling != null)
                {
                    List<FrameGridCell> herstellijst = GeefHerstellijst(uitvulling.GeefGridvlak());
                    
                    sessie.Aanzicht.VerwijderPlaatsing(uitvulling, true);
                    sessie.Aanzicht.Herteken();
                    List<DhKozijnProfielSetKader> sk = DhKozijnProfielSetKader.Maak(uitvulling.Vulling.GeefPasvorm(DhGeRichting.GradNaarRad(90)), null, DhGeRichting.GradNaarRad(90), false);
                    DhKozijnProfielSet s = (sk != null && sk.Count > 0) ? sk[0] : null;
                    DhKozijnPlaatsRequests plaatsRequests = new DhKozijnPlaatsRequests();
                    foreach (FrameGridCell cel in herstellijst)
                    {
                        FrameGridCell vlak = Vlakken.Find(c => c.Indeling == cel.Indeling);
                        FrameSize afm = (uitvulling.IsVerdeeld ? new FrameSize(uitvulling.mVerdeling) : null);
                        DhKozijnPlaatsRequest request = new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(uitvulling, s), uitvulling.BewegingsKarakteristiek, vlak, afm);
                        plaatsRequests.Add(request);
                    }
                    sessie.Aanzicht.PlaatsVullingen(plaatsRequests);
                }
                HertekenModel();
                return true;
            }
            if ((int)DhKozijnRichtingEnum.SplitsVertikaal == ((int)richting & (int)DhKozijnRichtingEnum.SplitsVertikaal))
            {
                DhKozijnVullingPlaatsing uitvulling = null;
                FrameGridCell splitsGridVlak = null;
                if (segment.SelectieVullingenParents.Count == 1)
                {
                    uitvulling = segment.SelectieVullingenParents.First<DhKozijnVullingPlaatsing>();
                    splitsGridVlak = uitvulling.GeefGridvlak();
                }
                else if (segment.SelectieGridVlakken.Count == 1)
                {
                    splitsGridVlak = segment.SelectieGridVlakken[0];
                }
                else
                {
                    return false;
                }

                int rijOpSplitsen = splitsGridVlak.RijBegin;

                if (uitvulling == null || !splitsGridVlak.KanRijSplitsen)
                {
                    // eerst alle rijen vanaf geselecteerde omschuiven..
                    SchuifRijenOp(rijOpSplitsen + 1);

                    // dit gebeurt ook in PasVlakAan: bepaal nieuwe verdeling van afmeting in twee rijen/kolommen vakken
                    double nieuweRij = RijDefinities[rijOpSplitsen].Afmeting / 2.0;
                    RijDefinities[rijOpSplitsen].Afmeting = nieuweRij;

                    VoegRijToe(rijOpSplitsen + 1, aantal, nieuweRij, out pSplitsLijst);

                    foreach (DhKozijnVullingPlaatsing voorSchuif in sessie.Aanzicht.AlleVullingen)
                    {
                        FrameGridCell gv;
                        if (voorSchuif.VullingOuder == null)
                        {
                            gv = voorSchuif.GeefGridvlak();
                            if (gv != null)
                            {

                                if (gv.RijEind == rijOpSplitsen)
                                {
                                    FrameGridCell nv = pSplitsLijst.Find(c => c.KolomBegin == gv.KolomBegin);
                                    List<FrameGridCell> tesamenVoegen = new List<FrameGridCell> { nv, gv };
                                    List<FrameGridCell> nieuw = new List<FrameGridCell>();
                                    Samenvoegen(tesamenVoegen, out nieuw);
                                    Vlakken.Remove(gv);
                                    Vlakken.Remove(nv);
                                    voorSchuif.Verschaal(nieuw[0].TekenVlak);
                                }
                                else if (gv.RijEind > rijOpSplitsen && gv.RijBegin <= rijOpSplitsen)
                                {
                                    FrameGridCell oud = pSplitsLijst.Find(c => c.KolomBegin == gv.KolomBegin);
                                    pSplitsLijst.Remove(oud);

                                    var ske = DhKozijnGeometrieHelper.MaakVlak(MaakPolygoon(gv.RijBegin, gv.KolomBegin, gv.RijEind, gv.KolomEind), TekenStijl);
                                    FrameGridCell nieuwVlak = new FrameGridCell(gv.RijBegin, gv.KolomBegin, gv.RijEind, gv.KolomEind, ske);
                                    nieuwVlak.SamengevoegdeVlakken = GeefHerstellijst(nieuwVlak);
                                    Vlakken.Remove(oud);
                                    Vlakken.Remove(gv);
                                    Vlakken.Add(nieuwVlak);
                                    voorSchuif.Verschaal(ske);
                                    gewijzigdevlakken.Add(nieuwVlak); // vooral voor de 3D-positie
                                }
                            }
                        }
                    }
                }

                HerberekenVlakken(gewijzigdevlakken);
                gewijzigdevlakken.AddRange(pSplitsLijst);
                if (uitvulling != null)
                {
                    List<FrameGridCell> herstellijst = GeefHerstellijst(uitvulling.GeefGridvlak());

                    sessie.Aanzicht.VerwijderPlaatsing(uitvulling, true);
                    sessie.Aanzicht.Herteken();
                    // This is the same re-placement as in the horizontal split, but with the
                    // profile set derived at 0 degrees.
                    List<DhKozijnProfielSetKader> sk = DhKozijnProfielSetKader.Maak(uitvulling.Vulling.GeefPasvorm(DhGeRichting.GradNaarRad(0)), null, DhGeRichting.GradNaarRad(0), false);
                    DhKozijnProfielSet s = (sk != null && sk.Count > 0) ? sk[0] : null;
                    DhKozijnPlaatsRequests plaatsRequests = new DhKozijnPlaatsRequests();
                    foreach (FrameGridCell cel in herstellijst)
                    {
                        FrameGridCell vlak = Vlakken.Find(c => c.Indeling == cel.Indeling);
                        FrameSize afm = (uitvulling.IsVerdeeld ? new FrameSize(uitvulling.mVerdeling) : null);
                        DhKozijnPlaatsRequest request = new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(uitvulling, s), uitvulling.BewegingsKarakteristiek, vlak, afm);
                        plaatsRequests.Add(request);
                    }
                    sessie.Aanzicht.PlaatsVullingen(plaatsRequests);
                }
                HertekenModel();
                return true;
            }
            if ((int)DhKozijnRichtingEnum.Rechts == ((int)richting & (int)DhKozijnRichtingEnum.Rechts))
            {
                VoegKolomtoe(Kolommen, aantal, nieuweCelBreedte, out pSplitsLijst);
            }
            if ((int)DhKozijnRichtingEnum.Onder == ((int)richting & (int)DhKozijnRichtingEnum.Onder))
            {
                // Adding at the bottom first shifts the existing cells up by aantal rows, so the
                // new rows at index 0 do not collide with them.
                SchuifRijen(0, aantal);
                VoegRijToe(0, aantal, nieuweCelHoogte, out pSplitsLijst);
            }
            if ((int)DhKozijnRichtingEnum.Boven == ((int)richting & (int)DhKozijnRichtingEnum.Boven))
            {
                VoegRijToe(Rijen, aantal, nieuweCelHoogte, out pSplitsLijst);

            }
            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();
            return true;
        }

        /// <summary>
        /// Uitsnijden van het grid.
        /// </summary>
        /// <returns>Ja, indien het uitsnijden geslaagd is.</returns>
        public bool Uitsnijden(out List<FrameGridCell> gewijzigdevlakken)
        {
            gewijzigdevlakken = new List<FrameGridCell>();
            try
            {
                // bepaal huidige breedte hoogte; reden is dat let op bij onregelmatig oppassen, degene die al opgepast zijn
                // niet tot 25% verkeerd opgepast worden..
                double oudeBreedte = this.Breedte;
                double oudeHoogte = this.Hoogte;


                int buitenste_rij_begin = Int32.MaxValue;
                int buitenste_rij_eind = Int32.MinValue;
                int buitenste_kol_begin = Int32.MaxValue;
                int buitenste_kol_eind = Int32.MinValue;
                List<FrameGridCell> oplijst = new List<FrameGridCell>();
                foreach (FrameGridCell kgv in Vlakken)
                {
                    if (kgv.GeefVulling() != null)
                    {
                        // bepaal ind. van buitenste
                        if (kgv.RijBegin < buitenste_rij_begin)
                        {
                            buitenste_rij_begin = kgv.RijBegin;
                        }

                        if (kgv.RijEind > buitenste_rij_eind)
                        {
                            buitenste_rij_eind = kgv.RijEind;
                        }

                        if (kgv.KolomBegin < buitenste_kol_begin)
                        {
                            buitenste_kol_begin = kgv.KolomBegin;
                        }

                        if (kgv.KolomEind > buitenste_kol_eind)
                        {
                            buitenste_kol_eind = kgv.KolomEind;
                        }
                    }
                }

                // If no cell has a filling, the start stays at Int32.MaxValue. Nothing is trimmed
                // and the method returns false.
                if (buitenste_rij_begin == Int32.MaxValue)
                {
                    return false;
                }

                // Eerst aan de achterkant... Verwijderen daar
                for (int i = RijDefinities.Count - 1; i > buitenste_rij_eind; i--)
                {
                    if (i > 0)
                    {
                        RijDefinities.RemoveAt(i);
                    }
                }

                for (int i = KolomDefinities.Count - 1; i > buitenste_kol_eind; i--)
                {
                    if (i > 0)
                    {
                        KolomDefinities.RemoveAt(i);
                    }
                }

                // nu vanaf voren (en opschuiven).
                for (int i = buitenste_rij_begin - 1; i >= 0; i--)
                {
                    RijDefinities.RemoveAt(i);
                }

                for (int i = buitenste_kol_begin - 1; i >= 0; i--)
                {
                    KolomDefinities.RemoveAt(i);
                }

                // nu gridvlakken opzoeken... vanaf de begingrens (max)
                foreach (FrameGridCell vlak in mVlakken)
                {
                    if (vlak.RijBegin >= buitenste_rij_begin &&
                        vlak.RijEind <= buitenste_rij_eind &&
                        vlak.KolomBegin >= buitenste_kol_begin &&
                        vlak.KolomEind <= buitenste_kol_eind)
                    {
                        oplijst.Add(vlak);
                    }

                }

                // overzetten.. oude weggooien
                mVlakken = oplijst;

                // Cells keep their old indexes until this point. A shift of minus the first kept
                // index moves them back so that the first kept row or column becomes 0.
                if (buitenste_rij_begin > 0)
                {
                    SchuifRijen(0, -buitenste_rij_begin);
                }

                if (buitenste_kol_begin > 0)
                {
                    SchuifKolommen(0, -buitenste_kol_begin);
                }

                // The old outer size was captured before trimming. When the total width or height
                // has status Vast, the remaining variable rows and columns are stretched back to
                // that size.
                VerschaalRijenEnKolommen(oudeBreedte, oudeHoogte);
                HerberekenVlakken(gewijzigdevlakken);
                HertekenModel();

                MaatBeperkingen.KozijnBreedte = this.Breedte;
                MaatBeperkingen.KozijnHoogte = this.Hoogte;


                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Update de grid met de nieuwe gridafmetingen.
        /// </summary>
        /// <param name="nieuweRijDefs">Lijst van nieuwe rijdefinities.</param>
        /// <param name="nieuweKolomDefs">Lijst van nieuwe kolomdefinities.</param>
        /// <returns>Ja, indien het updaten geslaagd is.</returns>
        public bool UpdateRijKolomDefinities(List<DhKozijnGridKolomRij> nieuweRijDefs, List<DhKozijnGridKolomRij> nieuweKolomDefs)
        {
            if (nieuweRijDefs.Count != RijDefinities.Count || nieuweKolomDefs.Count != KolomDefinities.Count)
            {
                throw new DhKozijnException("Kan grid definities niet bijwerken omdat het aantal rijen en kolommen niet gelijk zijn.");
            }
            // A copy is kept so that the old row and column sizes can be restored if one of the
            // merges cannot be rebuilt.
            DhKozijnGrid oudGrid = this.Copy();

            List<FrameGridCell> origineleVlakken = Vlakken.ToList<FrameGridCell>();

            RijDefinities = nieuweRijDefs;
            KolomDefinities = nieuweKolomDefs;

            // The grid is rebuilt from scratch with the new sizes. Merged cells are then restored
            // by matching each part on Locatie.
            ResetNaarLeeg();
            foreach (FrameGridCell oudvlak in origineleVlakken)
            {
                if (oudvlak.IsSamengevoegd)
                {
                    FrameGridCell gridOudVlak = Vlakken.Find(c => c.Locatie.Equals(oudvlak.Locatie));
                    if (gridOudVlak != null)
                    {
                        List<FrameGridCell> samengevoegde = oudvlak.SamengevoegdeVlakken.ToList<FrameGridCell>();
                        List<FrameGridCell> gridSamengevoegde = new List<FrameGridCell>();
                        foreach (FrameGridCell oud in samengevoegde)
                        {
                            FrameGridCell gridOud = Vlakken.Find(c => c.Locatie.Equals(oud.Locatie));
                            if (gridOud != null)
                                gridSamengevoegde.Add(gridOud);
                        }
                        List<FrameGridCell> nieuw;
                        if (!Samenvoegen(gridSamengevoegde, out nieuw))
                        {
                            // gewijzigde grid terugzetten op oude waarden
                            RijDefinities = oudGrid.RijDefinities;
                            KolomDefinities = oudGrid.KolomDefinities;
                            Vlakken = origineleVlakken;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Update het grid.
        /// </summary>
        /// <returns>Ja</returns>
        public bool Update()
        {
            List<FrameGridCell> gewijzigdevlakken = new List<FrameGridCell>();
            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();
            return true;
        }

        /// <summary>
        /// Verander de breedte van het grid (alle kolommen samen).
        /// </summary>
        /// <param name="NieuweBreedte">De nieuwe breedte.</param>
        /// <returns>Lijst van vlakken die zijn aangepast.</returns>
        public List<FrameGridCell> VeranderGridBreedte(double? NieuweBreedte)
        {
            List<FrameGridCell> gewijzigdevlakken = new List<FrameGridCell>();

            if (NieuweBreedte == null)
                return gewijzigdevlakken;

            int AantalKol = KolomDefinities.Count;

            double HuidigeBreedte = this.Breedte;
            double HuidigeCelBreedte = HuidigeBreedte / AantalKol;
            // The factor equals new width / current width. For example, current 1000, new 1200
            // gives 1.2, so a 400 column becomes 480.
            double AanpassingsFactor = NieuweBreedte.Value / AantalKol / HuidigeCelBreedte;

            for (int i = 0; i < AantalKol; i++)
            {
                KolomDefinities[i].Afmeting = KolomDefinities[i].Afmeting * AanpassingsFactor;

            }


            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();

            return gewijzigdevlakken;
        }

        /// <summary>
        /// Verander de hoogte van het grid (alle rijen samen).
        /// </summary>
        /// <param name="NieuweHoogte">De nieuwe hoogte.</param>
        public List<FrameGridCell> VeranderGridHoogte(double? NieuweHoogte)
        {
            List<FrameGridCell> gewijzigdevlakken = new List<FrameGridCell>();

            if (NieuweHoogte == null)
                return gewijzigdevlakken;

            int AantalRijen = RijDefinities.Count;

            double HuidigeHoogte = this.Hoogte;
            double HuidigeCelHoogte = HuidigeHoogte / AantalRijen;
            double AanpassingsFactor = NieuweHoogte.Value / AantalRijen / HuidigeCelHoogte;

            for (int i = 0; i < AantalRijen; i++)
            {
                RijDefinities[i].Afmeting = RijDefinities[i].Afmeting * AanpassingsFactor;
            }

            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();

            return gewijzigdevlakken;
        }

        /// <summary>
        /// Verander de hoogte en breedte van het grid tot de opgegeven afmetingen.
        /// </summary>
        /// <param name="vlak">Gridvlak.</param>
        /// <param name="horizontaal">True als de breedte aangepast moet worden.</param>
        /// <param name="verticaal">True als de hoogte aangepast moet worden.</param>
        /// <param name="breedte">De nieuwe breedte.</param>
        /// <param name="hoogte">De nieuwe hoogte.</param>
        /// <param name="vasteKolommen">Lijst van kolommen, die niet aangepast mogen worden.</param>
        /// <param name="vasteRijen">Lijst van rijen, die niet aangepast mogen worden.</param>
        /// <returns>Lijst van vlakken die zijn aangepast.</returns>
        public List<FrameGridCell> VeranderMaat(FrameGridCell vlak, bool horizontaal, bool verticaal, double? breedte, double? hoogte, List<bool> vasteKolommen = null, List<bool> vasteRijen = null)
        {
            List<FrameGridCell> gewijzigdevlakken = new List<FrameGridCell>();
            if (horizontaal && breedte != null)
            {
                int AantalKol = vlak.KolomEind - vlak.KolomBegin + 1;

                double NieuweBreedte = breedte.Value;

                for (int i = vlak.KolomBegin; i <= vlak.KolomEind; i++)
                {
                    // Fixed columns keep their size and are subtracted first. The remaining width
                    // is divided equally over the free columns. For example, 1000 over 3 columns
                    // with one fixed at 400 gives 300 each for the other two. If all of them are
                    // fixed, this divides by zero.
                    if (vasteKolommen != null && vasteKolommen[i])
                    {
                        AantalKol--;
                        NieuweBreedte -= KolomDefinities[i].Afmeting;
                    }
                }

                double NieuweCelBreedte = NieuweBreedte / AantalKol;

                for (int i = vlak.KolomBegin; i <= vlak.KolomEind; i++)
                {
                    if (!(vasteKolommen != null && vasteKolommen[i]))
                        KolomDefinities[i].Afmeting = NieuweCelBreedte;
                    else
                    {
                        KolomDefinities[i].MaatStatus = DhKozijnMaatstatusEnum.Vast;
                    }
                }
            }
            if (verticaal && hoogte != null)
            {
                int AantalRijen = vlak.RijEind - vlak.RijBegin + 1;

                double NieuweHoogte = hoogte.Value;

                for (int i = vlak.RijBegin; i <= vlak.RijEind; i++)
                {
                    if (vasteRijen != null && vasteRijen[i])
                    {
                        AantalRijen--;
                        NieuweHoogte -= RijDefinities[i].Afmeting;
                    }
                }

                double NieuweCelHoogte = NieuweHoogte / AantalRijen;
                for (int i = vlak.RijBegin; i <= vlak.RijEind; i++)
                {
                    if (!(vasteRijen != null && vasteRijen[i]))
                        RijDefinities[i].Afmeting = NieuweCelHoogte;
                    else
                    {
                        RijDefinities[i].MaatStatus = DhKozijnMaatstatusEnum.Vast;
                    }
                }
            }

            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();

            return gewijzigdevlakken;
        }

        /// <summary>
        /// Wijzig de MaatStatus van een gridvlak.
        /// </summary>
        /// <param name="vlak">De te wijzigen vlak.</param>
        /// <param name="horizontaal">True als de horizontal status moet veranderen.</param>
        /// <param name="verticaal">True als de verticale status moet veranderen.</param>
        /// <param name="shorizontool">De nieuwe horizontale maatstatus.</param>
        /// <param name="sverticaal">De nieuwe verticale maatstatus.</param>
        /// <returns>Lijst met gewijzigde vlakken.</returns>
        public List<FrameGridCell> VeranderMaatStatus(FrameGridCell vlak, bool horizontaal, bool verticaal, DhKozijnMaatstatusEnum shorizontool, DhKozijnMaatstatusEnum sverticaal)
        {
            List<FrameGridCell> gewijzigdevlakken = new List<FrameGridCell>();
            if (horizontaal)
            {
                int max = vlak.KolomEind - vlak.KolomBegin + 1;
                for (int j = vlak.KolomBegin; j < vlak.KolomBegin + max; j++)
                {
                    KolomDefinities[j].MaatStatus = shorizontool;
                }
            }
            if (verticaal)
            {
                int max = vlak.RijEind - vlak.RijBegin + 1;
                for (int j = vlak.RijBegin; j < vlak.RijBegin + max; j++)
                {
                    RijDefinities[j].MaatStatus = sverticaal;
                }
            }

            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();
            return gewijzigdevlakken;
        }

        /// <summary>
        /// Kijkt of het grid kleiner gemaakt kan worden in de opgegeven richting met de opgegeven aantal stappen.
        /// </summary>
        /// <param name="richting">De richting waarin het grid verkleind dient te worden.</param>
        /// <param name="aantal">Het aantal cellen waarmee het grid verkleind dient te worden.</param>
        /// <returns>Ja, indien het grid kleiner kan worden.</returns>
        public bool KanVerkleinen(DhKozijnRichtingEnum richting, int aantal)
        {
            int eersteRij = 0;
            int laatsteRij = RijDefinities.Count - 1;
            int eersteKolom = 0;
            int laatsteKolom = KolomDefinities.Count - 1;

            switch (richting)
            {
                case DhKozijnRichtingEnum.Boven:
                    // The cells inside the band that would be removed are collected. If one of
                    // them holds a filling, shrinking is refused.
                    eersteRij = (laatsteRij - (aantal - 1));
                    break;
                case DhKozijnRichtingEnum.Onder:
                    laatsteRij = (eersteRij + (aantal - 1));
                    break;
                case DhKozijnRichtingEnum.Links:
                    laatsteKolom = (eersteKolom + (aantal - 1));
                    break;
                case DhKozijnRichtingEnum.Rechts:
                    eersteKolom = (laatsteKolom - (aantal - 1));
                    break;

                case DhKozijnRichtingEnum.Links | DhKozijnRichtingEnum.Rechts:
                    break;
            }

            List<FrameGridCell> teverwijderenVlakken = mVlakken.FindAll(c =>
                c.RijBegin >= eersteRij && c.RijEind <= laatsteRij &&
                c.KolomBegin >= eersteKolom && c.KolomEind <= laatsteKolom
                );

            foreach (FrameGridCell vlak in teverwijderenVlakken)
            {
                if (vlak.GeefVulling() != null)
                {
                    return false;
                }
            }

            // A grid must keep at least one row and one column.
            if (KolomDefinities.Count == 1)
            {
                if (DhKozijnExtensions.IsHorizontaal(richting))
                    return false;
            }

            if (RijDefinities.Count == 1)
            {
                if (DhKozijnExtensions.IsVerticaal(richting))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Verklein het grid met gridvlakken in de opgegeven richting met het opgegeven aantal.
        /// </summary>
        /// <param name="richting"> De richting waarin dit grid verkleint dient te worden</param>
        /// <param name="aantal">Het aantal cellen waarmee het grid verkleind dient te worden.</param>
        /// <param name="gewijzigdevlakken">Lijst van vlakken die zullen worden aangepast.</param>
        /// <returns>Ja, als de verkleining geslaagd is.</returns>
        public bool Verkleinen(DhKozijnRichtingEnum richting, int aantal, out List<FrameGridCell> gewijzigdevlakken)
        {
            gewijzigdevlakken = new List<FrameGridCell>();

            if (!KanVerkleinen(richting, aantal))
            {
                return false;
            }

            double oudeBreedte = Breedte;
            double oudeHoogte = Hoogte;

            switch (richting)
            {
                case DhKozijnRichtingEnum.Boven:
                    // Cells over the rows to remove are dropped before the sizes are. For bottom
                    // and left, the remaining cells are then shifted back by aantal.
                    VerwijderRij(RijDefinities.Count - aantal, aantal);
                    RijDefinities.RemoveRange(RijDefinities.Count - aantal, aantal);
                    break;
                case DhKozijnRichtingEnum.Onder:
                    VerwijderRij(0, aantal);
                    SchuifRijen(aantal, -aantal);
                    RijDefinities.RemoveRange(0, aantal);


                    break;
                case DhKozijnRichtingEnum.Links:
                    VerwijderKolom(0, aantal);
                    SchuifKolommen(aantal, -aantal);
                    KolomDefinities.RemoveRange(0, aantal);
                    break;
                case DhKozijnRichtingEnum.Rechts:
                    VerwijderKolom(KolomDefinities.Count - aantal, aantal);
                    KolomDefinities.RemoveRange(KolomDefinities.Count - aantal, aantal);
                    break;

                case DhKozijnRichtingEnum.Links | DhKozijnRichtingEnum.Rechts:
                    break;
            }

            VerschaalRijenEnKolommen(oudeBreedte, oudeHoogte);

            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();
            return true;
        }

        /// <summary>
        /// Een of meerdere vullingen kunnen oppassen.. vandaar dat dit niet ingebakken mag worden in grid
        /// invoerMaatInfo = indien niet geselecteerd = de eigenschappen van de op te passen vulling, en wordt daarmee gegenereerd.
        /// </summary>
        /// <param name="InvoerMaatInfo"></param>
        /// <param name="selectedVullingen"></param>
        /// <returns></returns>
        public bool VerwerkMaatBeperkingen(DhKozijnOpMaatMaakInfo InvoerMaatInfo, List<DhKozijnVullingPlaatsing> selectedVullingen)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            bool gelijkeBreedte = true;
            bool gelijkeHoogte = true;
            // The name suggests a selection, but the flag is true only when nothing is selected:
            // no filling list and no selected grid cells. In that case the frame's total sizes are
            // enforced.
            bool geselecteerdevullingen = (selectedVullingen == null && sessie.Kozijn.ActiefSegment.SelectieGridVlakken.Count == 0);

            sessie.Geschiedenis.BeginActie("Verwerken maatbeperkingen");

            if (InvoerMaatInfo != null)
            {
                if (selectedVullingen != null && selectedVullingen.Count > 0)
                {
                    // controleer of alle vullingen dezelfde afmeting hebben
                    int cbx = -1;
                    int cby = -1;
                    foreach (DhKozijnVullingPlaatsing vp in selectedVullingen)
                    {
                        FrameGridCell gridVulling = vp.GeefGridvlak();
                        if (gridVulling != null)
                        {
                            // The span is taken as end minus begin, so 0 means a single column.
                            // When spans differ, only the first selection is treated as equal
                            // width.
                            int cx = gridVulling.KolomEind - gridVulling.KolomBegin;
                            int cy = gridVulling.RijEind - gridVulling.RijBegin;

                            if (cbx == -1)
                            {
                                cbx = cx;
                            }

                            if (cby == -1)
                            {
                                cby = cy;
                            }

                            if (cbx != cx)
                            {
                                gelijkeBreedte = false;
                            }

                            if (cby != cy)
                            {
                                gelijkeHoogte = false;
                            }
                        }
                    }
                }
                else
                {
                    List<FrameGridCell> gv = sessie.Kozijn.ActiefSegment.SelectieGridVlakken;
                    int cbx = -1;
                    int cby = -1;
                    foreach (FrameGridCell gridVulling in gv)
                    {
                        if (gridVulling != null)
                        {
                            int cx = gridVulling.KolomEind - gridVulling.KolomBegin;
                            int cy = gridVulling.RijEind - gridVulling.RijBegin;

                            if (cbx == -1)
                            {
                                cbx = cx;
                            }

                            if (cby == -1)
                            {
                                cby = cy;
                            }

                            if (cbx != cx)
                            {
                                gelijkeBreedte = false;
                            }

                            if (cby != cy)
                            {
                                gelijkeHoogte = false;
                            }
                        }
                    }
                }
            }

            // alle vlakken trekken hieraan: zelfde afmeting als zelfde rij/kol
            MaatBeperkingen.KozijnBreedte = -1;
            MaatBeperkingen.KozijnHoogte = -1;

            // With false, no file is created and this returns null, so the logging below does
            // nothing.
            TextWriter tw = Getfilename(false);

            MaatBeperkingen.ClearVullingen();

            string vstr = "";

            if (geselecteerdevullingen || mMaatBeperkingen.KozijnTotaalMaat.BreedteOpSlot)
            {
                MaatBeperkingen.KozijnBreedte = MaatBeperkingen.KozijnTotaalMaat.BreedteKozijn;
            }

            if (geselecteerdevullingen || mMaatBeperkingen.KozijnTotaalMaat.HoogteOpSlot)
            {
                MaatBeperkingen.KozijnHoogte = MaatBeperkingen.KozijnTotaalMaat.HoogteKozijn;
            }
            string strtekenen = "lo-x \t lo-y \t ro-x \t ro-y \t lb-x \t lb-y \t rb-x \t rb-y \t br \t ho \t mbr \t mho \t mxb \t mxh \t status br \t status ho \t afg.stat.br \t afg.stat.h \t";

            if (tw != null)
                tw.WriteLine(strtekenen);

            // Per vulling van het grid ophalen wat er op dit moment wat is / is toegestaan..
            foreach (FrameGridCell vlak in Vlakken)
            {
                vstr = "";

                DhKozijnMaatBepalingVulling gridVulling = new DhKozijnMaatBepalingVulling();
                gridVulling.Oud = vlak.TekenVlak.BoundingBox;
                // Every cell gets a minimum size of 100 in both directions before the constraints
                // are solved.
                gridVulling.MinBreedte = 100.0;
                gridVulling.MinHoogte = 100.0;
                gridVulling.Id = vlak.TekenVlak.ObjectId.Id;
                gridVulling.GridVlak = vlak;

                if (InvoerMaatInfo != null)
                {
                    BepaalBreedte(InvoerMaatInfo, selectedVullingen, vlak, gridVulling, gelijkeBreedte);
                    BepaalHoogte(InvoerMaatInfo, selectedVullingen, vlak, gridVulling, gelijkeHoogte);
                }
                else
                {
                    DhKozijnVullingPlaatsing uitvulling = vlak.GeefVulling();
                    if (uitvulling != null)
                    {
                        BepaalBreedte(uitvulling.MaatInfo, selectedVullingen, vlak, gridVulling, gelijkeBreedte);
                        BepaalHoogte(uitvulling.MaatInfo, selectedVullingen, vlak, gridVulling, gelijkeHoogte);
                    }
                }

                // info voor maatbepaling wordt toegevoegd aan maatbeperkingen. deze wordt verderop berekend, met bv confictconroles
                MaatBeperkingen.Vullingen.Add(gridVulling);

                // mogelijke juist te berekenen breedte/hoogte
                vstr = SchrijfVullingAfmetingen(tw, vstr, gridVulling);
            }

            SchrijfKozijnAfmeting(tw);

            bool statusBreedteVast = false, statusHoogteVast = false;
            bool gelukt = MaatBeperkingen.BerekenMaten(out statusBreedteVast, out statusHoogteVast);

            if (gelukt)
            {
                // veranderd in berekende vulling
                List<DhKozijnMaatBepalingVulling> vullingen = MaatBeperkingen.GeefVullingen();

                try
                {
                    DhKozijnSegment kozijnSegment = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment;


                    {
                        List<FrameGridCell> wijzig = new List<FrameGridCell>();
                        double[] nk = new double[KolomDefinities.Count + 1];
                        double[] nr = new double[RijDefinities.Count + 1];

                        // Each filling writes its left and right column edges and its bottom and
                        // top row edges. When several fillings share an edge, the one processed
                        // last wins.
                        foreach (var v in vullingen)
                        {
                            // bepaal nieuwe afmetingen kolommen & rijen.
                            nk[v.GridVlak.KolomBegin] = v.Nieuw.LinksOnderVoor.x;
                            nk[v.GridVlak.KolomBegin + v.GridVlak.Kolommen] = v.Nieuw.RechtsBovenVoor.x;
                            nr[v.GridVlak.RijBegin] = v.Nieuw.LinksOnderVoor.y;
                            nr[v.GridVlak.RijBegin + v.GridVlak.Rijen] = v.Nieuw.RechtsBovenVoor.y;
                        }

                        int hg = 0;
                        double factor = 1;
                        // The nk array holds a boundary coordinate for each column edge, where 0
                        // means "not set". Each set edge closes a span that starts at the previous
                        // set edge hg, and every column in that span gets an equal share, never
                        // less than 1. For example, if nk[0] = 0 and nk[3] = 900 while nk[1] and
                        // nk[2] are unset, columns 0 to 2 each get 300.
                        for (int i = 1; i < nk.Length; i++)
                        {
                            double brc = nk[hg];
                            double brd = nk[i];
                            if (brd != 0)
                            {
                                factor = Math.Max(((brd - brc) / (i - hg)), 1);
                                for (int j = hg; j < i; j++)
                                {
                                    KolomDefinities[j].Afmeting = factor;
                                }
                                hg = i;
                            }
                        }
                        hg = 0;
                        factor = 1;
                        // This loop starts at i = 0, unlike the column loop. An edge at nr[0] that
                        // is not zero gives i - hg = 0, which is a division by zero in double
                        // arithmetic, and the inner loop then runs zero times.
                        for (int i = 0; i < nr.Length; i++)
                        {
                            double brc = nr[hg];
                            double brd = nr[i];
                            if (brd != 0)
                            {
                                factor = Math.Max(((brd - brc) / (i - hg)), 1);
                                for (int j = hg; j < i; j++)
                                {
                                    RijDefinities[j].Afmeting = factor;
                                }
                                hg = i;
                            }
                        }
                        HerberekenVlakken(wijzig);
                        kozijnSegment.VerwerkGridAanpassing(wijzig);
                        HertekenModel();
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }

                // nieuwe min/max waarden zijn berekend, specifieke breedte/hoogte waarden berekend - deze waarden worden gereturned

                MaatInfo.DisplayBreedte = Breedte;
                MaatInfo.DisplayHoogte = Hoogte;
                MaatStatusBreedte = MaatInfo.MaatStatusBreedte;
                MaatStatusHoogte = MaatInfo.MaatStatusHoogte;
            }

            if (tw != null)
                tw.Close();

            sessie.Geschiedenis.EindActieGelukt();
            return gelukt;
        }

        /// <summary>
        /// Lezen grid van xml.
        /// </summary>
        internal void XmlRead(XmlNode ParentNode)
        {
            // The grid's data sits under the first child node, and all sections are looked up from
            // there.
            XmlNode node = ParentNode.FirstChild; // alle standaard childknopen, zoals klassenaam en version overslaan

            mRijDefinities = new List<DhKozijnGridKolomRij>();
            mKolomDefinities = new List<DhKozijnGridKolomRij>();
            mVlakken = new List<FrameGridCell>();

            XmlNode rijdef = node.SelectSingleNode("RijDefinities");
            for (int r = 0; r < rijdef.ChildNodes.Count; r++)
            {
                mRijDefinities.Add(new DhKozijnGridKolomRij(rijdef.ChildNodes[r]));
            }

            XmlNode kdef = node.SelectSingleNode("KolomDefinities");

            for (int k = 0; k < kdef.ChildNodes.Count; k++)
            {
                mKolomDefinities.Add(new DhKozijnGridKolomRij(kdef.ChildNodes[k]));
            }

            XmlNode vlnode = node.SelectSingleNode("Vlakken");
            for (int v = 0; v < vlnode.ChildNodes.Count; v++)
            {
                FrameGridCell kgv = new FrameGridCell(vlnode.ChildNodes[v]);
                // Each cell's link id is set to its own object id, and the style is set to the
                // grid's current drawing style.
                kgv.TekenVlak.KoppelId = kgv.TekenVlak.ObjectId;
                kgv.TekenVlak.StijlObjectId = this.TekenStijl.ObjectId;
                mVlakken.Add(kgv);

            }

            mMaatBeperkingen = new DhKozijnOpMaatMaken();
            mMaatBeperkingen.XmlRead(node);
            mGat = FrameXml.XmlReadPolygoon(node, "Buitenkant");

            // After reading, the factory size is taken to be the size that was read, so
            // ResetNaarOrigineel returns to the loaded layout.
            mFabrieksKolommen = KolomDefinities.Count;
            mFabrieksRijen = RijDefinities.Count;
        }

        /// <summary>
        /// Wegschrijven van eigenschappen grid naar xml.
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(node, mKlasseVersie);
            DhXml.XmlWriteAttribute(node, "Rijen", RijDefinities.Count);
            DhXml.XmlWriteAttribute(node, "Kolommen", KolomDefinities.Count);
            XmlElement rijdefs = DhXml.XmlCreateElement(node, "RijDefinities");
            foreach (DhKozijnGridKolomRij rij in RijDefinities)
            {
                rij.XmlWrite(rijdefs);
            }

            XmlElement kdefs = DhXml.XmlCreateElement(node, "KolomDefinities");
            foreach (DhKozijnGridKolomRij kol in KolomDefinities)
            {
                kol.XmlWrite(kdefs);
            }

            XmlElement vl = DhXml.XmlCreateElement(node, "Vlakken");
            foreach (FrameGridCell vlak in Vlakken)
            {
                vlak.XmlWrite(vl);
            }

            MaatBeperkingen.XmlWrite(node);

            if (HeeftGat)
            {
                FrameXml.XmlWrite(node, Buitenkant, "Buitenkant");
            }
        }

        /// <summary>
        /// Zet een eventueel gat. 
        /// </summary>
        internal void ZetGat(DhGePolygoon gat)
        {
            mGat = gat;
            List<FrameGridCell> gewijzigdevlakken = new List<FrameGridCell>();
            HerberekenVlakken(gewijzigdevlakken);
            HertekenModel();
        }

        /// <summary>
        /// Bepaalt de omsluitende maten van alle gridvlakken.
        /// </summary>
        private DhGeBoundingBox BepaalGridMaten()
        {
            DhGeBoundingBox box = new DhGeBoundingBox();
            foreach (FrameGridCell vlak in Vlakken)
            {
                box += vlak.TekenVlak.BoundingBox;
            }
            return box;
        }

        /// <summary>
        /// Bepaalt de breedte van een te berekenen vulling.
        /// </summary>
        /// <param name="InvoerMaatInfo">De meegegeven vullingsinvoer.</param>
        /// <param name="selectedVulingPlaatsingen">De vulling plaatsing lijst.</param>
        /// <param name="vlak">Het betreffende vlak.</param>
        /// <param name="gridVulling">De te berekenen betreffende gridvulling.</param>
        private static void BepaalBreedte(DhKozijnOpMaatMaakInfo InvoerMaatInfo, List<DhKozijnVullingPlaatsing> selectedVulingPlaatsingen, FrameGridCell vlak, DhKozijnMaatBepalingVulling gridVulling, bool gelijkeBreedte = true)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            List<FrameGridCell> selectWipLijst = sessie.Kozijn.ActiefSegment.SelectieGridVlakken;
            IEnumerable<FrameGridCell> uitvullingen = sessie.Kozijn.ActiefSegment.SelectieVullingenParents.Select<DhKozijnVullingPlaatsing, FrameGridCell>(c => c.GeefGridvlak());
            // This adds to the session's own selection list on every call, so the same entries
            // pile up when the method is called repeatedly.
            selectWipLijst.AddRange(uitvullingen);

            DhKozijnOpMaatMaakInfo info = vlak.MaatInfo;

            if ((selectWipLijst != null && selectWipLijst.Contains(vlak)) && gelijkeBreedte)
            {
                if (InvoerMaatInfo.DisplayBreedte != null)
                {
                    gridVulling.Breedte = InvoerMaatInfo.DisplayBreedte.Value;

                    if (InvoerMaatInfo.MeetMethodeBreedte == DhKozijnMeetMethode.HartOpHart)
                    {
                        // In HOH measuring mode, the entered size is converted by adding the
                        // difference between the HOH size and the dag size of the cell.
                        gridVulling.Breedte += info.HohBreedte.Value - info.DagBreedte.Value;
                    }

                    info.UIBreedte = gridVulling.Breedte;
                    gridVulling.StatusBreedte = ((InvoerMaatInfo.MaatStatusBreedte == DhKozijnMaatstatusEnum.Vast) ? DhKozijnMaatstatusEnum.Vast : DhKozijnMaatstatusEnum.Variabel);
                }
            }
            else
            {
                if (vlak.GeefVulling() != null)
                {
                    //  invulling nog wel bekijken ivm min/max..
                    gridVulling.Breedte = ((int)info.MaatStatusBreedte <= (int)DhKozijnMaatstatusEnum.UitvulMaat) ? 0 : info.HohBreedte.Value;
                    gridVulling.StatusBreedte = info.MaatStatusBreedte;
                }
                else
                {
                    gridVulling.Breedte = 0;
                    gridVulling.StatusBreedte = DhKozijnMaatstatusEnum.UitvulMaat;
                }
            }

            gridVulling.AfgeleidBreedte = gridVulling.StatusBreedte;
        }

        private static void BepaalBreedte_org(DhKozijnOpMaatMaakInfo InvoerMaatInfo, List<DhKozijnVullingPlaatsing> selectedVulingPlaatsingen, FrameGridCell vlak, DhKozijnMaatBepalingVulling gridVulling, bool gelijkeBreedte = true)
        {
            DhKozijnVullingPlaatsing up = vlak.GeefVulling();
            if (up != null)
            {
                // als de versie in uitvulling pas aangebracht is, houdt deze informatie dan ook achter in deze aangepaste kopie..
                DhKozijnOpMaatMaakInfo info = up.MaatInfo;

                if ((selectedVulingPlaatsingen != null && selectedVulingPlaatsingen.Contains(up)) && gelijkeBreedte)
                {
                    if (InvoerMaatInfo.DisplayBreedte != null)
                    {
                        gridVulling.Breedte = InvoerMaatInfo.DisplayBreedte.Value;

                        if (InvoerMaatInfo.MeetMethodeBreedte == DhKozijnMeetMethode.HartOpHart)
                        {
                            gridVulling.Breedte += info.HohBreedte.Value - info.DagBreedte.Value;
                        }

                        info.UIBreedte = gridVulling.Breedte;
                        gridVulling.StatusBreedte = ((InvoerMaatInfo.MaatStatusBreedte == DhKozijnMaatstatusEnum.Vast) ? DhKozijnMaatstatusEnum.Vast : DhKozijnMaatstatusEnum.Variabel);
                    }

                }
                else
                {
                    gridVulling.Breedte = ((int)info.MaatStatusBreedte <= (int)DhKozijnMaatstatusEnum.UitvulMaat) ? 0 : info.HohBreedte.Value;
                    gridVulling.StatusBreedte = info.MaatStatusBreedte;
                }
            }
            else
            {
                gridVulling.Breedte = 0;
                gridVulling.StatusBreedte = DhKozijnMaatstatusEnum.UitvulMaat;
            }

            gridVulling.AfgeleidBreedte = gridVulling.StatusBreedte;
        }

        /// <summary>
        /// Bepaalt de hoogte van een te berekenen vulling.
        /// </summary>
        /// <param name="InvoerMaatInfo">De meegegeven vullingsinvoer.</param>
        /// <param name="selectedVulingPlaatsingen">De vulling plaatsing lijst.</param>
        /// <param name="vlak">Het betreffende vlak.</param>
        /// <param name="gridVulling">De te berekenen betreffende gridvulling.</param>
        private static void BepaalHoogte(DhKozijnOpMaatMaakInfo InvoerMaatInfo, List<DhKozijnVullingPlaatsing> selectedVulingPlaatsingen, FrameGridCell vlak, DhKozijnMaatBepalingVulling gridVulling, bool gelijkeHoogte = true)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            List<FrameGridCell> selectWipLijst = sessie.Kozijn.ActiefSegment.SelectieGridVlakken;

            IEnumerable<FrameGridCell> uitvullingen = sessie.Kozijn.ActiefSegment.SelectieVullingenParents.Select<DhKozijnVullingPlaatsing, FrameGridCell>(c => c.GeefGridvlak());
            selectWipLijst.AddRange(uitvullingen);
            DhKozijnOpMaatMaakInfo info = vlak.MaatInfo;

            if ((selectWipLijst != null && selectWipLijst.Contains(vlak)) && gelijkeHoogte)
            {
                if (InvoerMaatInfo.DisplayHoogte != null)
                {
                    gridVulling.Hoogte = InvoerMaatInfo.DisplayHoogte.Value;

                    if (InvoerMaatInfo.MeetMethodeHoogte == DhKozijnMeetMethode.HartOpHart)
                    {
                        gridVulling.Hoogte += info.HohHoogte.Value - info.DagHoogte.Value;
                    }

                    info.UIHoogte = gridVulling.Hoogte;
                    gridVulling.StatusHoogte = ((InvoerMaatInfo.MaatStatusHoogte == DhKozijnMaatstatusEnum.Vast) ? DhKozijnMaatstatusEnum.Vast : DhKozijnMaatstatusEnum.Variabel);
                }
            }
            else
            {
                if (vlak.GeefVulling() != null)
                {
                    //  invulling nog wel bekijken ivm min/max..
                    gridVulling.Hoogte = ((int)info.MaatStatusHoogte <= (int)DhKozijnMaatstatusEnum.UitvulMaat) ? 0 : info.HohHoogte.Value;
                    gridVulling.StatusHoogte = info.MaatStatusHoogte;
                }
                else
                {
                    gridVulling.Hoogte = 0;
                    gridVulling.StatusHoogte = DhKozijnMaatstatusEnum.UitvulMaat;
                }
            }

            gridVulling.AfgeleidHoogte = gridVulling.StatusHoogte;
        }

        private static void BepaalHoogte_org(DhKozijnOpMaatMaakInfo InvoerMaatInfo, List<DhKozijnVullingPlaatsing> selectedVulingPlaatsingen, FrameGridCell vlak, DhKozijnMaatBepalingVulling gridVulling, bool gelijkeHoogte = true)
        {
            DhKozijnVullingPlaatsing up = vlak.GeefVulling();
            if (up != null)
            {
                // als de versie in uitvulling pas aangebracht is, houdt deze informatie dan ook achter in deze aangepaste kopie..
                DhKozijnOpMaatMaakInfo info = up.MaatInfo;

                if ((selectedVulingPlaatsingen != null && selectedVulingPlaatsingen.Contains(up)) && gelijkeHoogte)
                {
                    if (InvoerMaatInfo.DisplayHoogte != null)
                    {
                        gridVulling.Hoogte = InvoerMaatInfo.DisplayHoogte.Value;

                        if (InvoerMaatInfo.MeetMethodeHoogte == DhKozijnMeetMethode.HartOpHart)
                        {
                            gridVulling.Hoogte += info.HohHoogte.Value - info.DagHoogte.Value;
                        }

                        info.UIHoogte = gridVulling.Hoogte;
                        gridVulling.StatusHoogte = ((InvoerMaatInfo.MaatStatusHoogte == DhKozijnMaatstatusEnum.Vast) ? DhKozijnMaatstatusEnum.Vast : DhKozijnMaatstatusEnum.Variabel);
                    }
                }
                else
                {
                    gridVulling.Hoogte = ((int)info.MaatStatusHoogte <= (int)DhKozijnMaatstatusEnum.UitvulMaat) ? 0 : info.HohHoogte.Value;
                    gridVulling.StatusHoogte = info.MaatStatusHoogte;
                }
            }
            else
            {
                gridVulling.Hoogte = 0;
                gridVulling.StatusHoogte = DhKozijnMaatstatusEnum.UitvulMaat;
            }

            gridVulling.AfgeleidHoogte = gridVulling.StatusHoogte;
        }

        /// <summary>
        /// Een specifiek Gridvlak bevat een DhGeBoundingBox waar alles van op afgestemd wordt, de berekeningen verderop:
        /// Het gridvlak is bepalend voor het vlak dat een vulling zal bevatten.
        /// Intern is breedte de X hoogte de Y
        /// </summary>
        /// <param name="horizontaal">Het aantal kolommen.</param>
        /// <param name="verticaal">Het aantal rijen.</param>
        /// <returns></returns>
        internal static DhKozijnGrid DefaultSegment(int horizontaal, int verticaal)
        {
            // The private constructor takes rows first, so the arguments are swapped here.
            DhKozijnGrid grid = new DhKozijnGrid(verticaal, horizontaal);
            grid.ResetNaarOrigineel();
            return grid;
        }

        /// <summary>
        /// Nieuw grid, gecreeerd met de door name aangebrachte oppassingswijze.
        /// </summary>
        /// <param name="indeling">De geconstructeerde indeling van een grid op basis van de gevraagde samenvoegingen.</param>
        /// <returns>Nieuw kozijn.</returns>
        internal static DhKozijnGrid Nieuw(string indeling)
        {
            string[] keystring = null;
            string[] rijenafmetingen=null;
            string[] kolomafmetingen = null;
            string[] samengevoegd = null;
            // A leading ';' selects the newer format: ";n;rows;columns;merges", with sizes
            // separated by '-'. Without it, the older format "rows|columns" is used, with ';'
            // inside each part. In the newer format, n = 0 leaves the size arrays null, and the
            // loops below would then throw.
            if (indeling.StartsWith(";"))
            {
                // nieuwe manier
                keystring = (indeling.Split(new char[] { ';' }));                
                if(Convert.ToInt32(keystring.GetValue(1)) > 0)
                {
                    rijenafmetingen = keystring.GetValue(2).ToString().Split(new char[] { '-' });
                    kolomafmetingen = keystring.GetValue(3).ToString().Split(new char[] { '-' });
                    samengevoegd = keystring.GetValue(4).ToString().Split(new char[] { '-' });
                }                
            }
            else
            {
                keystring = (indeling.Split(new char[] { '|' }));
                rijenafmetingen = keystring.GetValue(0).ToString().Split(new char[] { ';' });
                kolomafmetingen = keystring.GetValue(1).ToString().Split(new char[] { ';' });
            }
            
            List<DhKozijnGridKolomRij> rd = new List<DhKozijnGridKolomRij>();
            List<DhKozijnGridKolomRij> kd = new List<DhKozijnGridKolomRij>();

            for (int r = 0; r < rijenafmetingen.Length; r++)
            {
                DhKozijnGridKolomRij kgkr= new DhKozijnGridKolomRij((double)DhWaarde.WaardeFromString(LorsaLin.eItemWaardeType.DhDouble, (rijenafmetingen.GetValue(r) as string), DhCultureInfo.Standaard));
                rd.Add(kgkr);
            }
            
            for (int r = 0; r < kolomafmetingen.Length; r++ )
            {
                DhKozijnGridKolomRij kgkk = new DhKozijnGridKolomRij((double)DhWaarde.WaardeFromString(LorsaLin.eItemWaardeType.DhDouble, (kolomafmetingen.GetValue(r) as string), DhCultureInfo.Standaard));            
                kd.Add(kgkk);
            }

            
            DhKozijnGrid vDhKozijnGrid = Nieuw(rd,kd);

            if (samengevoegd != null)
            {
                for (int r = 0; r < samengevoegd.Length; r++)
                {
                    string r0c0 = samengevoegd.GetValue(r).ToString();
                    // A merge token is "locations joined by '|'", optionally followed by 'V' and a
                    // shape number. The first location identifies the cell that receives the
                    // shape.
                    var huidigevs = r0c0.Split(new char[] { 'V' }).ToList<string>();
                    r0c0 = huidigevs[0];
                    var sars = r0c0.Split(new char[] { '|' }).ToList<string>();
                    var kgv = vDhKozijnGrid.Vlakken.Find(c => c.Locatie == sars[0]);
                    if (kgv != null)
                    {
                        kgv.Vorm = huidigevs.Count() > 1 ? int.Parse(huidigevs[1]) : 0;

                        if (kgv.Vorm > 0)
                        {
                            vDhKozijnGrid.MaakVorm(kgv, kgv.Vorm);
                        }

                        if (sars.Count > 1)
                        {
                            List<FrameGridCell> ll = new List<FrameGridCell>();
                            foreach (var z00 in sars)
                            {
                                kgv = vDhKozijnGrid.Vlakken.Find(c => c.Locatie == z00);
                                if (kgv != null)
                                {
                                    ll.Add(kgv);
                                }
                            }
                            List<FrameGridCell> ff;
                            vDhKozijnGrid.Samenvoegen(ll, out ff);
                        }


                    }
                    else
                    {
                        DhKozijnError err = new DhKozijnError(DhKozijnErrorEnum.Fout, "Nieuw (grid)", "Griddata fout" + sars[0] + ", kan gridvlak niet vinden");
                        DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                        sessie.Errors.Add(err);
                    }
                }
            }

                return vDhKozijnGrid;
            
        }

        /// <summary>
        /// maak nieuw grid met gegeven rij en kolomafmetingen
        /// </summary>
        /// <param name="rijDefinities"></param>
        /// <param name="kolomDefinities"></param>
        /// <returns></returns>
        public static DhKozijnGrid Nieuw(List<DhKozijnGridKolomRij> rijDefinities, List<DhKozijnGridKolomRij> kolomDefinities)
        {
            DhKozijnGrid vDhKozijnGrid = new DhKozijnGrid(rijDefinities.Count, kolomDefinities.Count);
            // The caller's lists are used as they are, not copied, so later changes to them affect
            // this grid.
            vDhKozijnGrid.mRijDefinities = rijDefinities;
            vDhKozijnGrid.mKolomDefinities = kolomDefinities;
            vDhKozijnGrid.ResetNaarLeeg();
            return vDhKozijnGrid;
        }

        /// <summary>
        /// Maak een leeg definitie object met de meegegeven velden.
        /// </summary>
        /// <param name="rijen">Het aantal rijen dat dit grid zal hebben.</param>
        /// <param name="kolommen">Het aantal kolommen dat dit grid zal hebben.</param>
        /// <returns>Nieuw definitie object.</returns>
        public static DhKozijnGrid Nieuw(int rijen, int kolommen)
        {
            double cbRij = (double)DhKozijnSessieFactory.Huidig().GebruikerInstellingen.GridCelHoogte;
            double cbKol = (double)DhKozijnSessieFactory.Huidig().GebruikerInstellingen.GridCelBreedte;
            return Nieuw(rijen, kolommen, cbRij, cbKol);
        }

        /// <summary>
        /// Maak een leeg grid met alle rijen en kolommen van gelijke afmetingen.
        /// </summary>
        /// <param name="rijen"></param>
        /// <param name="kolommen"></param>
        /// <param name="rijAfmeting"></param>
        /// <param name="kolomAfmeting"></param>
        /// <returns></returns>
        public static DhKozijnGrid Nieuw(int rijen, int kolommen, double rijAfmeting, double kolomAfmeting)
        {
            List<DhKozijnGridKolomRij> rd = new List<DhKozijnGridKolomRij>();
            List<DhKozijnGridKolomRij> kd = new List<DhKozijnGridKolomRij>();

            for (int r = 0; r < rijen; r++)
            {
                DhKozijnGridKolomRij rij = new DhKozijnGridKolomRij(rijAfmeting);
                rd.Add(rij);
            }

            for (int k = 0; k < kolommen; k++)
            {
                DhKozijnGridKolomRij rij = new DhKozijnGridKolomRij(kolomAfmeting);
                kd.Add(rij);
            }

            return Nieuw(rd, kd);
        }

        /// <summary>
        /// Maak een nieuw grid met een bepaald aantal rijen en kolommen.
        /// </summary>
        /// <param name="buitenkant">De buitenkant van het grid.</param>
        /// <param name="rijen">Het aantal rijen dat dit grid zal hebben.</param>
        /// <param name="kolommen">Het aantal kolommen dat dit grid zal hebben.</param>
        /// <returns></returns>
        public static DhKozijnGrid Nieuw(DhGePolygoon buitenkant, int rijen, int kolommen)
        {
            DhKozijnGrid vDhKozijnGrid = new DhKozijnGrid(rijen, kolommen);
            vDhKozijnGrid.ResetNaarLeeg();
            vDhKozijnGrid.ZetGat(buitenkant);
            return vDhKozijnGrid;
        }

        /// <summary>
        /// maak een grid uit geometrie - dit genereert uit het bestaande model
        /// </summary>
        /// <param name="geometrie"></param>
        /// <returns></returns>
        internal static DhKozijnGrid Lees(DhGeGeometrie geometrie)
        {
            DhGeGeometrie newgeo = new DhGeGeometrie();
            DhGe2DModel df = new DhGe2DModel();
            newgeo.Snedes.Add(df);

            // schaalset controle!
            DhGePolygoon gat = null;
            for (int i = 0; i < geometrie.Model3D.Count; i++)
            {
                if (geometrie.Model3D[i] is DhGe2DElement)
                {
                    if (((geometrie.Model3D[i] as DhGe2DElement).SchaalSet.AllFalse))
                        df.Add(geometrie.Model3D[i]);
                }
                if (geometrie.Model3D[i] is DhGe1DElement)
                {
                    if (((geometrie.Model3D[i] as DhGe1DElement).SchaalSet.AllFalse))
                        gat = new DhGePolygoon((geometrie.Model3D[i] as DhGe1DElement).Polylijn);
                }
            }

            // Only 2D elements and 1D outlines with an all-false SchaalSet are taken over. If
            // there are no such 2D elements, the grid cannot be built.
            if (newgeo.Snedes[0].Count == 0)
                throw new DhKozijnException("Geen gridvlakken gevonden in de geometrie. Kan grid niet aanmaken.");

            DhKozijnGrid grid = new DhKozijnGrid(newgeo);
            if (gat != null)
            {
                grid.ZetGat(gat);
            }
            return grid;
        }
        
        /// <summary>
        /// Schrijft de oude en berekende afmetingen van een vulling als regel naar de opgegeven writer.
        /// </summary>
        /// <param name="tw"></param>
        /// <param name="vstr"></param>
        /// <param name="vulling"></param>
        /// <returns></returns>
        private static string SchrijfVullingAfmetingen(System.IO.TextWriter tw, string vstr, DhKozijnMaatBepalingVulling vulling)
        {
            if (tw != null)
            {
                vstr += vulling.Oud.LinksOnderVoor.x.ToString("N0") + "\t";
                vstr += vulling.Oud.LinksOnderVoor.y.ToString("N0") + "\t";
                vstr += vulling.Oud.RechtsOnderVoor.x.ToString("N0") + "\t";
                vstr += vulling.Oud.RechtsOnderVoor.y.ToString("N0") + "\t";
                vstr += vulling.Oud.LinksBovenVoor.x.ToString("N0") + "\t";
                vstr += vulling.Oud.LinksBovenVoor.y.ToString("N0") + "\t";
                vstr += vulling.Oud.RechtsBovenVoor.x.ToString("N0") + "\t";
                vstr += vulling.Oud.RechtsBovenVoor.y.ToString("N0") + "\t";

                vstr += vulling.Breedte.ToString("N0") + "\t";
                vstr += vulling.Hoogte.ToString("N0") + "\t";
                vstr += vulling.MinBreedte.ToString("N0") + "\t";
                vstr += vulling.MinHoogte.ToString("N0") + "\t";
                vstr += vulling.MaxBreedte.ToString("N0") + "\t";
                vstr += vulling.MaxHoogte.ToString("N0") + "\t";
                vstr += vulling.StatusBreedte.ToString() + "\t";
                vstr += vulling.StatusHoogte.ToString() + "\t";
                vstr += vulling.AfgeleidBreedte.ToString() + "\t";
                vstr += vulling.AfgeleidHoogte.ToString();

                tw.WriteLine(vstr);
            }
            return vstr;
        }

        /// <summary>
        /// Geeft een writer voor het vastleggen van de maatberekening, of null.
        /// </summary>
        /// <param name="ookechtdoen">Indien nee, wordt geen bestand aangemaakt.</param>
        /// <returns></returns>
        private static TextWriter Getfilename(bool ookechtdoen = true)
        {
            if (!Directory.Exists("c:\\temp"))
            {
                return null;
            }

            TextWriter writer = null;
            if (!ookechtdoen)
            {
                return writer;
            }

            int volgnummer = 1;
            // Numbered log files are tried until a free name is found. The number is increased
            // only after the name has been built, so the first step checks maten1 twice.
            string bestandsnaam = string.Format("c:\\temp\\maten{0}.txt", volgnummer);
            while (File.Exists(bestandsnaam))
            {
                bestandsnaam = string.Format("c:\\temp\\maten{0}.txt", volgnummer);
                volgnummer++;
            }

            writer = new StreamWriter(bestandsnaam);
            return writer;
        }

        /// <summary>
        /// Schrijft de totale kozijnbreedte en -hoogte naar de opgegeven writer.
        /// </summary>
        /// <param name="tw"></param>
        private void SchrijfKozijnAfmeting(System.IO.TextWriter tw)
        {
            if (tw != null)
            {
                tw.WriteLine(MaatBeperkingen.KozijnBreedte.ToString("N0"));
                tw.WriteLine(MaatBeperkingen.KozijnHoogte.ToString("N0"));
            }
        }

        #region private part

        #region Handige private routines

        /// <summary>
        /// Controleer of er lege kolommen en rijen zijn (zonder gridvlakken).
        /// </summary>
        /// <param name="heeftLegeKolommen">Ja, indien er minstens 1 lege kolom is.</param>
        /// <param name="heeftLegeRijen">Ja, indien er minstens 1 lege rij is.</param>
        private void ControleerLegeRijenKolommen(out bool heeftLegeKolommen, out bool heeftLegeRijen)
        {
            List<bool> LeeglijstKolom = new List<bool>();
            List<bool> LeeglijstRij = new List<bool>();

            //begin met beide lijsten te vullen met 'true'
            for (int k = 0; k < KolomDefinities.Count; k++)
            {
                LeeglijstKolom.Add(true);
            }

            for (int r = 0; r < RijDefinities.Count; r++)
            {
                LeeglijstRij.Add(true);
            }

            //loop door de gridvlakken heen en als ergens een vulling in zit, zet dat de kolom/rijlijsten op 'false'
            foreach (FrameGridCell vlak in Vlakken)
            {
                if (vlak.GeefVulling() != null)
                {
                    for (int r = vlak.RijBegin; r <= vlak.RijEind; r++)
                    {
                        LeeglijstRij[r] = false;
                    }
                    for (int k = vlak.KolomBegin; k <= vlak.KolomEind; k++)
                    {
                        LeeglijstKolom[k] = false;
                    }
                }
            }

            //loop alle rijen/kolommen af op zoek naar eentje nog op 'true' staat.
            heeftLegeKolommen = false;
            foreach (bool kol in LeeglijstKolom)
            {
                if (kol == true)
                {
                    heeftLegeKolommen = true;
                    break;
                }
            }
            heeftLegeRijen = false;
            foreach (bool rij in LeeglijstRij)
            {
                if (rij == true)
                {
                    heeftLegeRijen = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Vul eerst de set variabelen met het default gedrag.
        /// </summary>
        private void DefaultSettings()
        {
            MaatStatusBreedte = DhKozijnMaatstatusEnum.Variabel;
            MaatStatusHoogte = DhKozijnMaatstatusEnum.Variabel;
            TekenStijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlGridVlak;
        }

        /// <summary>
        /// Geef de oorsprong van het opgegeven vlak.
        /// </summary>
        /// <param name="rij">Rij begin.</param>
        /// <param name="kolom">Kolom begin.</param>
        /// <returns></returns>
        public DhGePunt GeefOorsprongVlak(int rij, int kolom)
        {
            // rijafmeting = hoogte; kolomafmeting = breedte
            double x = 0, y = 0;
            for (int i = 0; i < rij; i++)
            {
                y += RijDefinities[i].Afmeting;
            }

            for (int j = 0; j < kolom; j++)
            {
                x += KolomDefinities[j].Afmeting;
            }
            return new DhGePunt(x, y);
        }

        /// <summary>
        /// Geef de oorsprong van het opgegeven vlak.
        /// </summary>
        /// <param name="vlak">Het betreffende vlak.</param>
        /// <returns></returns>
        public DhGePunt GeefOorsprongVlak(FrameGridCell vlak)
        {
            // rijafmeting = hoogte; kolomafmeting = breedte
            double x = 0, y = 0;
            for (int i = 0; i < vlak.RijBegin; i++)
            {
                y += RijDefinities[i].Afmeting;
            }

            for (int j = 0; j < vlak.KolomBegin; j++)
            {
                x += KolomDefinities[j].Afmeting;
            }
            return new DhGePunt(x, y);
        }

        private DhGePolygoon GeefPolygoon(int rijBegin, int kolomBegin, int rijEind, int kolomEind)
        {
            // rijafmeting = hoogte; kolomafmeting = breedte
            DhGePunt pct = new DhGePunt(0, 0, 0);
            if (kolomBegin > kolomEind)
            {
                int k = kolomBegin;
                kolomBegin = kolomEind;
                kolomEind = k;
            }

            if (rijBegin > rijEind)
            {
                int k = rijBegin;
                rijBegin = rijEind;
                rijEind = k;
            }


            // Only the cell that starts exactly at (rijBegin, kolomBegin) counts. If no cell
            // starts there, an exception is thrown.
            FrameGridCell vlak = Vlakken.Find(c => c.RijBegin == rijBegin && c.KolomBegin == kolomBegin);
            if (vlak == null)
            {
                throw new DhKozijnException(string.Format("Kan gridvlak niet vinden bij opgegeven definities [R{0}C{1}]", rijBegin, kolomBegin));
            }

            DhGePunten puntenlijst = new DhGePunten();
            DhKozijnGridKnooppunten knooppunten = new DhKozijnGridKnooppunten();
            puntenlijst.Add(pct);

            // The loops walk the outline counterclockwise from the local origin: up the left side,
            // right along the top, down the right side and back along the bottom. For each step
            // they record the grid node it reaches, so puntenlijst[i + 1] belongs to
            // knooppunten[i].
            for (int r = rijBegin; r <= rijEind; r++)
            {
                pct = new DhGePunt(pct.x, pct.y + RijDefinities[r].Afmeting, pct.z);

                knooppunten.Add(new DhKozijnGridKnooppunt(r + 1, kolomBegin));

                puntenlijst.Add(pct);
            }
            for (int k = kolomBegin; k <= kolomEind; k++)
            {
                pct = new DhGePunt(pct.x + KolomDefinities[k].Afmeting, pct.y, pct.z);

                knooppunten.Add(new DhKozijnGridKnooppunt(rijEind + 1, k + 1));

                puntenlijst.Add(pct);
            }
            for (int r = rijEind; r >= rijBegin; r--)
            {
                pct = new DhGePunt(pct.x, pct.y - RijDefinities[r].Afmeting, pct.z);

                knooppunten.Add(new DhKozijnGridKnooppunt(r, kolomEind + 1));

                puntenlijst.Add(pct);
            }

            for (int k = kolomEind; k >= kolomBegin; k--)
            {
                pct = new DhGePunt(pct.x - KolomDefinities[k].Afmeting, pct.y, pct.z);

                knooppunten.Add(new DhKozijnGridKnooppunt(rijBegin, k));

                puntenlijst.Add(pct);
            }

            DhGePunten puntenNieuw = new DhGePunten();
            puntenNieuw.Add(new DhGePunt(0, 0, 0));
            // Only the corners that are knooppunten of the cell are kept. Intermediate grid nodes
            // along a merged edge are dropped, leaving the polygon with just its real corners.
            for (int i = 0; i < knooppunten.Count; i++)
            {
                if (vlak.Knooppunten.Contains(knooppunten[i].Rij, knooppunten[i].Kolom))
                {
                    puntenNieuw.Add(puntenlijst[i + 1]);
                }
            }



            DhGePolygoon poly=null;
            if (vlak.Vorm == 0)
            {
                poly = new DhGePolygoon(puntenNieuw);
            }
            else
            {
                // The shape is made from this grid's current row and column sizes.
                poly = MaakPolygoonVorm(new DhGeBoundingBox(KolomBegin(vlak.KolomBegin), KolomEind(vlak.KolomEind), RijBegin(vlak.RijBegin), RijEind(vlak.RijEind), 0, 0), vlak.Vorm);
            }

            return poly;
        }

        /// <summary>
        /// Maak een polygoon die het opgegeven vlak weergeeft. 
        /// </summary>
        /// <param name="rijBegin"></param>
        /// <param name="kolomBegin"></param>
        /// <param name="rijEind"></param>
        /// <param name="kolomEind"></param>
        /// <returns></returns>
        public DhGePolygoon MaakPolygoon(int rijBegin, int kolomBegin, int rijEind, int kolomEind)
        {
            double breedte = 0;
            double hoogte = 0;
            // rijafmeting = hoogte; kolomafmeting = breedte

            if (kolomBegin > kolomEind)
            {
                int k = kolomBegin;
                kolomBegin = kolomEind;
                kolomEind = k;
            }

            if (rijBegin > rijEind)
            {
                int k = rijBegin;
                rijBegin = rijEind;
                rijEind = k;
            }


            DhGePunt basispunt = GeefOorsprongVlak(rijBegin, kolomBegin);

            for (int k = kolomBegin; k <= kolomEind; k++)
            {
                breedte += KolomDefinities[k].Afmeting;
            }

            for (int r = rijBegin; r <= rijEind; r++)
            {
                hoogte += RijDefinities[r].Afmeting;
            }


            DhGePolygoon vierkant = DhKozijnGeometrieHelper.MaakPolygoon(basispunt, breedte, hoogte);

            return vierkant;
        }

        /// <summary>
        /// Geef een polygoon terug die een vierkant (breedte/hoogte) op de opgegeven locatie (in de orde van het grid).
        /// </summary>
        /// <param name="rijBegin"></param>
        /// <param name="kolomBegin"></param>
        /// <param name="breedte"></param>
        /// <param name="hoogte"></param>
        /// <returns></returns>
        public DhGePolygoon MaakPolygoon(int rijBegin, int kolomBegin, double breedte, double hoogte)
        {
            DhGePunt basispunt = GeefOorsprongVlak(rijBegin, kolomBegin);

            DhGePolygoon vierkant = DhKozijnGeometrieHelper.MaakPolygoon(basispunt, breedte, hoogte);
            return vierkant;
        }

        /// <summary>
        /// Bepaal de buitenkant van het grid door alle vlakken samen te voegen; deze vormt het gat.
        /// </summary>
        public void MaakGat()
        {
            List<FrameGridCell> samen = new List<FrameGridCell>();
            SamenvoegenIntern(Vlakken, out samen);

            // This assumes that all cells merge into one. samen[0] is then the full outline. A
            // single cell is not merged, so its own outline is used.
            mGat = Vlakken.Count == 1 ? Vlakken[0].Buitenkant : samen[0].Buitenkant;
        }


        /// <summary>
        /// Herberekent de vorm en positie van alle gridvlakken.
        /// </summary>
        public void HerberekenVlakken(List<FrameGridCell> gewijzigdevlakken)
        {
            List<FrameGridCell> vlakkenCopy = Vlakken.ToList<FrameGridCell>();

            for (int i = 0; i < vlakkenCopy.Count(); ++i)
            {
                FrameGridCell vlak = vlakkenCopy[i];
                // Each polygon is rebuilt from the current row and column sizes. The loop works on
                // a copy of the list, so that Verschaal and Verplaats cannot disturb the
                // enumeration.
                DhGePolygoon vormnieuw = GeefPolygoon(vlak.RijBegin, vlak.KolomBegin, vlak.RijEind, vlak.KolomEind);
                vlak.Verschaal(vormnieuw, HeeftGat);

                if (HeeftGat)
                {
                    if (vlak.SnijMetBuitenkant(Buitenkant))
                    {
                        gewijzigdevlakken.Add(vlak);
                    }
                }

                DhGePunt oorspronkelijkeOorsprong = GeefOorsprongVlak(vlak.RijBegin, vlak.KolomBegin);
                // For a vorm 7 cell, the origin is moved right by the bounding width. This puts
                // its reference point at the right edge instead of the left.
                if (vlak.Vorm == 7)
                {
                    oorspronkelijkeOorsprong += new DhGePunt(vlak.Bounds().Lengte, 0, 0);
                }
                vlak.Verplaats(oorspronkelijkeOorsprong);

                // Every cell is added here, so one that was also cut by the outline ends up in the
                // list twice.
                gewijzigdevlakken.Add(vlak);
            }
        }

        internal void Herstel()
        {
            foreach (FrameGridCell kgv in Vlakken)
            {
                kgv.TekenVlak.StijlObjectId = this.TekenStijl.ObjectId;
            }
        }


        /// <summary>
        /// Methode om het grid te hertekenen.
        /// </summary>
        public void HertekenModel()
        {
            DhGeGeometrie newGeometrie = new DhGeGeometrie();
            DhGe2DModel model2D = new DhGe2DModel();
            newGeometrie.Snedes.Add(model2D);
            newGeometrie.AfbeeldDefinities.Add(TekenStijl);

            foreach (FrameGridCell vlak in Vlakken)
            {
                model2D.Add(vlak.TekenVlak);
            }
            Model = newGeometrie;
        }

        /// <summary>
        /// Maak de verschillende types definities aan.
        /// </summary>
        private void MaakDefinities(int rijen, int kolommen)
        {
          IDhKozijnUser pInstellingen= DhKozijnSessieFactory.Huidig().GebruikerInstellingen;
           
            double cbKol = Convert.ToDouble(pInstellingen.GridCelBreedte);
            double cbRij = Convert.ToDouble(pInstellingen.GridCelHoogte);

            mRijDefinities.Clear();
            for (int i = 0; i < rijen; ++i)
            {
                mRijDefinities.Add(new DhKozijnGridKolomRij(cbRij));
            }


            mKolomDefinities.Clear();
            for (int i = 0; i < kolommen; ++i)
            {
                mKolomDefinities.Add(new DhKozijnGridKolomRij(cbKol));
            }
        }

        /// <summary>
        /// Reset het griddata object tot zijn begintoestand.
        /// </summary>
        private void ResetGrid()
        {
            // Size info and constraints are reset together with the cells.
            mMaatInfo = new DhKozijnOpMaatMaakInfo();
            mMaatBeperkingen = new DhKozijnOpMaatMaken();

            List<FrameGridCell> newLijst = new List<FrameGridCell>();

            double LinksOnderBreedte = 0.0;
            double LinksOnderHoogte = 0.0;
            for (int r = 0; r < Rijen; r++)
            {
                LinksOnderBreedte = 0.0;

                for (int k = 0; k < Kolommen; k++)
                {

                    DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(DhKozijnGeometrieHelper.MaakPolygoon(new DhGePunt(LinksOnderBreedte, LinksOnderHoogte), KolomDefinities[k].Afmeting, RijDefinities[r].Afmeting), TekenStijl);

                    // Every rebuilt cell is atomic, one per row and column. Merges and shapes are
                    // not kept.
                    FrameGridCell vlak = new FrameGridCell(r, k, ske);
                    if (HeeftGat)
                        vlak.SnijMetBuitenkant(this.Buitenkant);
                    newLijst.Add(vlak);
                    LinksOnderBreedte += KolomDefinities[k].Afmeting;
                }
                LinksOnderHoogte += RijDefinities[r].Afmeting;

            }
            mVlakken = newLijst;
            HertekenModel();

        }

        /// <summary>
        /// Samenvoegen van alle opgegeven vlakken.
        /// </summary>
        /// <param name="vlakken">De te tesamen te voegen vlakken.</param>
        /// <param name="nieuweVlakken">De nieuw te plaatsen vlakken na samenvoeging.</param>
        /// <returns>Ja, bij geslaagde samenvoeging zo niet Nee, hierna wordt teruggevallen op de oorspronkelijke vlakken</returns>
        public bool SamenvoegenIntern(List<FrameGridCell> vlakken, out List<FrameGridCell> nieuweVlakken)
        {
            nieuweVlakken = new List<FrameGridCell>();

            // With fewer than two cells there is nothing to merge, and the result is false with an
            // empty list.
            if (vlakken.Count < 2)
            {
                return false;
            }

            bool gelukt = false;
            List<FrameGridCell> sortedVlakken = new List<FrameGridCell>();
            List<FrameGridCell> samengevoegdAlgemeen = new List<FrameGridCell>();
          

            sortedVlakken.AddRange(vlakken);
            sortedVlakken.Sort(FrameGridCell.Sorteer);
            bool nocomb = true;
            try
            {
                while (sortedVlakken.Count > 0)
                {

                    nocomb = false;
                    int i = 1;
                    // Cell 0 is tried against each remaining cell in turn. After a merge, the
                    // merged cell replaces cell 0 and the search starts over, so it keeps growing
                    // for as long as a neighbour fits.
                    while(i < sortedVlakken.Count)
                    {
                        FrameGridCell nieuwvlak;
                        if (sortedVlakken[0].Samenvoegen(sortedVlakken[i], out nieuwvlak,TekenStijl))
                        {
                            sortedVlakken.RemoveAt(i);
                            sortedVlakken.RemoveAt(0);
                            sortedVlakken.Insert(0, nieuwvlak);
                            nocomb = true;                          
                            break;
                        }
                        i++;
                    }

                    // No remaining cell could be merged with cell 0, so cell 0 is final. It moves
                    // to the result list and the loop carries on with the next cell.
                    if (nocomb == false)
                    {
                        samengevoegdAlgemeen.Add(sortedVlakken[0]);
                        sortedVlakken.RemoveAt(0);
                        nocomb = true;
                    }
                }

                nieuweVlakken = samengevoegdAlgemeen;

                // The merge counts as successful only when at least one pair was combined, that
                // is, when fewer cells come out than went in. Any exception is caught and turns
                // into an empty list with false.
                gelukt = (nieuweVlakken.Count != vlakken.Count);
            }
            catch
            {
                nieuweVlakken = new List<FrameGridCell>();
                gelukt = false;
            }

            return gelukt;
        }

        private void SchuifKolommen(int startIndex, int aantal)
        {
            foreach (FrameGridCell vlak in Vlakken)
            {
                if (vlak.KolomBegin >= startIndex)
                {
                    vlak.SchuifOp(0, aantal);
                }
            }
        }

        /// <summary>
        /// Schuif bij het begin van de kolom op.
        /// </summary>
        /// <param name="startIndex"></param>
        private void SchuifKolommenOp(int startIndex)
        {
            foreach (FrameGridCell vlak in Vlakken)
            {
                vlak.SchuifKolomOp(startIndex);
            }
        }

        private void SchuifRijen(int startIndex, int aantal)
        {
            foreach (FrameGridCell vlak in Vlakken)
            {
                if (vlak.RijBegin >= startIndex)
                {
                    vlak.SchuifOp(aantal, 0);
                }
            }
        }

        /// <summary>
        /// Schuift rij op..
        /// </summary>
        /// <param name="startIndex"></param>
        private void SchuifRijenOp(int startIndex)
        {
            foreach (FrameGridCell vlak in Vlakken)
            {
                vlak.SchuifRijOp(startIndex);
            }
        }

        /// <summary>
        /// Splits het opgegeven te vlak in aantHor kolommen en aantVert rijen.
        /// </summary>
        /// <param name="vlak">Betreffend vlak.</param>
        /// <param name="aantalHor">Het aantal horizontale cellen waarin gesplitst dient te worden.</param>
        /// <param name="aantalVert">Het aantal verticale cellen waarin gesplitst dient te worden.</param>
        /// <param name="nieuwevlakken">De nieuw samengevoegde vlakken.</param>
        /// <returns>Ja, indien het splitsen geslaagd is.</returns>
        private bool Splitsen(FrameGridCell vlak, int aantalHor, int aantalVert, out List<FrameGridCell> nieuwevlakken)
        {
            nieuwevlakken = null;
            List<FrameGridCell> teplaatsenvlakken = new List<FrameGridCell>();
            if (aantalHor <= 1 && aantalVert <= 1)
                return false;

            foreach (FrameGridCell samengevoegd in vlak.SamengevoegdeVlakken)
            {
                DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(MaakPolygoon(samengevoegd.RijBegin, samengevoegd.KolomBegin, samengevoegd.RijEind, samengevoegd.KolomEind), TekenStijl);
                teplaatsenvlakken.Add(new FrameGridCell(samengevoegd.RijBegin, samengevoegd.KolomBegin, samengevoegd.RijEind, samengevoegd.KolomEind, ske));
            }

            Vlakken.Remove(vlak);
            Vlakken.AddRange(teplaatsenvlakken);
            HertekenModel();

            nieuwevlakken = teplaatsenvlakken;
            return true;

        }

        /// <summary>
        /// Splits het gridvlak met het opgegeven id in aantHor kolommen en aantVert rijen.
        /// </summary>
        /// <param name="id">Het id van het te splitsen vlak.</param>
        /// <param name="aantalHor">Het aantal horizontale cellen waarin gesplitst dient te worden.</param>
        /// <param name="aantalVert">Het aantal verticale cellen waarin gesplitst dient te worden.</param>
        /// <param name="nieuwevlakken">De lijst van de nieuwe vlakken.</param>
        /// <returns>Ja, indien het splitsen geslaagd is.</returns>
        private bool Splitsen(DhGeObjectId id, int aantalHor, int aantalVert, out List<FrameGridCell> nieuwevlakken)
        {
            FrameGridCell vlak = Vlakken.Find(c => c.TekenVlak.ObjectId.Id == id.Id);
            return Splitsen(vlak, aantalHor, aantalVert, out nieuwevlakken);
        }

        /// <summary>
        /// Berekent op basis van aanwezige  definities de status, bij voorkeur vast. Maar 
        /// indien basis niet vast..? Een kolom/rij moet vast zijn.
        /// </summary>
        private void UpdateRijKolomStatussen()
        {
            foreach (FrameGridCell def in Vlakken)
            {
                DhKozijnVullingPlaatsing up = def.GeefVulling();
                if (up != null)
                {
                    // een gekozen vulling kan (in theorie) over grenzen verdwijnen - die status.. daar gaat nog niet 
                    // naartoe gekeken worden - ook niet als er een vaste maat is bv...
                    if ((def.Kolommen == 1) && ((int)KolomDefinities[def.KolomBegin].MaatStatus < (int)up.MaatInfo.MaatStatusBreedte))
                    {
                        DhKozijnMaatstatusEnum statmaatbr = up.MaatInfo.MaatStatusBreedte;
                    }

                    if ((def.Rijen == 1) && ((int)RijDefinities[def.RijBegin].MaatStatus < (int)up.MaatInfo.MaatStatusHoogte))
                    {
                        DhKozijnMaatstatusEnum statmaath = up.MaatInfo.MaatStatusHoogte;
                    }
                }

            }
        }
     
        /// <summary>
        /// Wijzigt de rij/kolom definities met de nieuw opgegeven waarden in de specifieke vulling (rij of kolom mag maar niet beide)
        /// </summary>
        /// <param name="vulling">De vulling met informatie die ten grondslag ligt aan het aanpassingsbesluit (resultaat van berekening met bibliotheek).</param>
        private void WijzigRijKolomDefinitie(DhKozijnMaatBepalingVulling vulling)
        {
            if (vulling.GridVlak.Rijen <= 1)
            {
                RijDefinities[vulling.GridVlak.RijBegin].Afmeting = vulling.Nieuw.Lengte;
            }
        }

       

        /// <summary>
        /// Verschaalt de variabele rijen en kolommen zodat een vaste totaalmaat behouden blijft.
        /// </summary>
        /// <param name="oorspronkelijkeBreedte">.</param>
        /// <param name="oorspronkelijkeHoogte">.</param>
        private void VerschaalRijenEnKolommen(double oorspronkelijkeBreedte, double oorspronkelijkeHoogte)
        {
            // The fixed-status columns keep their size. The rest are scaled so that the sum
            // returns to the old width. For example, old width 1000, fixed 300 and variable 500
            // give a factor of 1.4.
            if (MaatStatusBreedte == DhKozijnMaatstatusEnum.Vast)
            {
                double vasteBreedte = KolomDefinities.Where(c => c.MaatStatus == DhKozijnMaatstatusEnum.Vast).Select(c => c.Afmeting).Sum();
                double variabeleBreedte = KolomDefinities.Where(c => c.MaatStatus != DhKozijnMaatstatusEnum.Vast).Select(c => c.Afmeting).Sum();
                double scaleFactorVariabeleBreedtes = (oorspronkelijkeBreedte - vasteBreedte) / variabeleBreedte;

                foreach (DhKozijnGridKolomRij kolom in KolomDefinities)
                {
                    if (kolom.MaatStatus != DhKozijnMaatstatusEnum.Vast)
                    {
                        // verander afmeting kolom
                        kolom.Afmeting = kolom.Afmeting * scaleFactorVariabeleBreedtes;
                    }
                }

            }

            if (MaatStatusHoogte == DhKozijnMaatstatusEnum.Vast)
            {
               double vasteHoogte = RijDefinities.Where(c => c.MaatStatus == DhKozijnMaatstatusEnum.Vast).Select(c => c.Afmeting).Sum();
               double variabeleHoogte = RijDefinities.Where(c => c.MaatStatus != DhKozijnMaatstatusEnum.Vast).Select(c => c.Afmeting).Sum();
               double scaleFactorVariabeleHoogtes = (oorspronkelijkeHoogte - vasteHoogte) / variabeleHoogte;

               foreach (DhKozijnGridKolomRij rij in RijDefinities)
               {
                   if (rij.MaatStatus != DhKozijnMaatstatusEnum.Vast)
                   {
                       // verander afmeting rij
                       rij.Afmeting = rij.Afmeting * scaleFactorVariabeleHoogtes;
                   }
               }
            }          
        }

        /// <summary>
        /// Methode waarin de eventuele wijzigingen (min/max) in de aanwezige vlakken wordt voorzien. 
        /// Hierin wordt gecontroleerd of vasteKolommen of vasteRijen default zijn, zoniet als 0 wordt gevonden moet het vlak wat begrensd is door vaste lijn(tjes) niet veranderd mogen worden.
        /// </summary>
        /// <param name="vul">DhKozijnMaatBepalingVulling, het object wat naast afmetingen ook opmaakt.</param>
        /// <param name="kolommen">De lijst met kolom verander informatie.</param>
        /// <param name="rijen">De lijst met rij verander informatie.</param>
        /// <param name="vasteKolommen">List[bool];bevat alle kolommen die niet mogen worden aangepast.</param>
        /// <param name="vasteRijen">List[bool];bevat alle rijen die niet mogen worden </param>
        private void VerwerkVlakken(DhKozijnMaatBepalingVulling vul, List<DhKozijnGridKolomRij> kolommen, List<DhKozijnGridKolomRij> rijen, List<bool> vasteKolommen, List<bool> vasteRijen)
        {
            double breedte = -1;
            double hoogte = -1;

            // A size change is taken only when it exceeds one unit. It is abandoned when any
            // spanned column already differs from the target definitions, and a Vast filling then
            // pins those columns.
            if (Math.Abs(vul.Nieuw.Lengte - vul.Oud.Lengte) > 1)
            {
                breedte = vul.Nieuw.Lengte;
                for (int k = vul.GridVlak.KolomBegin; k <= vul.GridVlak.KolomEind; k++)
                {
                    // controle op samengevoegde vlakken die horizontaal not meer veranderd mogen worden
                    if (KolomDefinities[k].Afmeting != kolommen[k].Afmeting)
                    {
                        // afmetingen verschillen, nog een stapje teruggaan. vasteKolommen moet ingevuld worden.
                        breedte = -1;
                        break;
                    }
                }
            }
            if (vul.StatusBreedte == DhKozijnMaatstatusEnum.Vast && breedte == -1)
            {
                for (int k = vul.GridVlak.KolomBegin; k <= vul.GridVlak.KolomEind; k++)
                {
                    vasteKolommen[k] = true;
                }
            }
            if (Math.Abs(vul.Nieuw.Hoogte - vul.Oud.Hoogte) > 1)
            {
                hoogte = vul.Nieuw.Hoogte;
                for (int r = vul.GridVlak.RijBegin; r <= vul.GridVlak.RijEind; r++)
                {
                    // controle op samengevoegde vlakken die verticaal not meer veranderd mogen worden
                    if (RijDefinities[r].Afmeting != rijen[r].Afmeting)
                    {
                        // afmetingen verschillen, nog een stapje teruggaan. vasteRijen moet ingevuld worden.
                        hoogte = -1;
                        break;
                    }
                }
            }
            if (vul.StatusHoogte == DhKozijnMaatstatusEnum.Vast && hoogte == -1)
            {
                for (int r = vul.GridVlak.RijBegin; r <= vul.GridVlak.RijEind; r++)
                {
                    vasteRijen[r] = true;
                }
            }
            vul.GridVlak.PasVlakAan(breedte, hoogte, vasteKolommen, vasteRijen);
            vul.GridVlak.GeefVulling();

        }

        /// <summary>
        /// Verwijderen van alle in deze lijn aangrenzende kolommen..
        /// </summary>
        /// <param name="index"></param>
        /// <param name="aantal"></param>
        private void VerwijderKolom(int index, int aantal)
        {
            foreach (FrameGridCell gv in Vlakken.FindAll(c => (c.KolomBegin < index + aantal && c.KolomEind >= index && c.Kolommen > 1)))
            {
                List<FrameGridCell> uitlopers = gv.Splits();
                mVlakken.Remove(gv);
                mVlakken.AddRange(uitlopers);
            }

            // This runs after merged cells overlapping the removed columns have been split, so the
            // cells removed here are the atomic ones in the removed columns.
            for (int i = index; i < index + aantal; i++)
            {
                foreach (FrameGridCell gv in Vlakken.FindAll(c => c.KolomBegin == i && (c.Kolommen == 1 || c.Kolommen < aantal - (index - 1))))
                {
                    mVlakken.Remove(gv);
                }

            }
        }

        /// <summary>
        /// Voeg een kolom toe.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="aantal"></param>
        /// <param name="afmeting"></param>
        /// <param name="nieuweVlakken"></param>
        private void VoegKolomtoe(int index, int aantal, double afmeting, out List<FrameGridCell> nieuweVlakken)
        {
            nieuweVlakken = new List<FrameGridCell>();
            for (int i = 0; i < aantal; i++)
            {
                KolomDefinities.Insert(index + i, new DhKozijnGridKolomRij(afmeting));
                List<FrameGridCell> newLijst = new List<FrameGridCell>();
                for (int r = 0; r < Rijen; r++)
                {
                    // The new cell is drawn as a square with afmeting as both width and height.
                    // HerberekenVlakken later reshapes it from the real row and column sizes.
                    DhGePolygoon vlakPoly = DhKozijnGeometrieHelper.MaakPolygoon(GeefOorsprongVlak(r, index + i), afmeting, afmeting);
                    DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(vlakPoly, TekenStijl);
                    newLijst.Add(new FrameGridCell(r, (index + i), ske));

                }
                Vlakken.AddRange(newLijst);
                nieuweVlakken.AddRange(newLijst);

            }
        }

        /// <summary>
        /// Verwijder een rij.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="aantal"></param>
        private void VerwijderRij(int index, int aantal)
        {
            foreach (FrameGridCell gv in Vlakken.FindAll(c => (c.RijBegin < index + aantal && c.RijEind >= index && c.Rijen > 1)))
            {
                List<FrameGridCell> uitlopers = gv.Splits();
                mVlakken.Remove(gv);
                mVlakken.AddRange(uitlopers);
            }

            for (int i = index; i < index + aantal; i++)
            {

                foreach (FrameGridCell gv in Vlakken.FindAll(c => c.RijBegin == i && (c.Rijen == 1 || c.Rijen < aantal - (index - 1))))
                {
                    mVlakken.Remove(gv);
                }
            }
        }

        /// <summary>
        /// Voeg de rij.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="aantal"></param>
        /// <param name="afmeting"></param>
        /// <param name="nieuweVlakken"></param>
        private void VoegRijToe(int index, int aantal, double afmeting, out List<FrameGridCell> nieuweVlakken)
        {
            nieuweVlakken = new List<FrameGridCell>();
            for (int i = 0; i < aantal; i++)
            {
                // rijafmeting = hoogte, kolomafmeting = breedte
                RijDefinities.Insert(index + i, new DhKozijnGridKolomRij(afmeting));
                List<FrameGridCell> newLijst = new List<FrameGridCell>();
                for (int r = 0; r < Kolommen; r++)
                {
                    // let op de b/h hier..
                    DhGePolygoon vlakPoly = DhKozijnGeometrieHelper.MaakPolygoon(GeefOorsprongVlak(index + i, r), afmeting, afmeting);
                    DhGe2DElement ske = DhKozijnGeometrieHelper.MaakVlak(vlakPoly, TekenStijl);
                    newLijst.Add(new FrameGridCell((index + i), r, ske));
                }
                mVlakken.AddRange(newLijst);
                nieuweVlakken.AddRange(newLijst);
            }
        }

        #endregion
        #endregion

    }
}
