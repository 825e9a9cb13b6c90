/*
 * Describes one sill (dorpel) option and inserts its geometry into a frame opening. IsGeschikt
 * decides whether the sill fits a requested type and opening length, and ZetGeometrie attaches a
 * template container and checks that it resolves to a 3D model, a 2D5 model and a left-view
 * section. VoegGeometrieToe then works out one placement point from the solution points and the
 * frame-post type. It places the 3D model, the 2D5 model and the left section with that point in
 * the target container. Along the way PasHoogteBuitenbladAan may lower the inner-outer-leaf
 * solution point under the placed 3D model and, if that happened, under the 2D5 model too.
 */
using DhGeometrie;
using LorsaLin;
using TelroRix;
using DhObject;

namespace DhInvoegen
{
    public class DhInvoegDorpel
    {
        private string mNaam;
        /// <summary>
        /// Template geometry set by ZetGeometrie; Geef3DDefinitie and Geef2DDefinitie read it, so
        /// it must be set before they are called.
        /// </summary>
        private DhGeGeometrie mGeometrieContainer;
        private int mDorpelType;
        private double mMinimaleTotaalMaat;
        private double mMaximaleTotaalMaat;
        /// <summary>
        /// Added to the requested length in IsGeschikt and subtracted from the fixed total size in
        /// VoegGeometrieToe.
        /// </summary>
        private double mOndergrensWel;
        private double mBovengrensWel;
        private double mOndermaatStelruimte;
        private double mBovenmaatStelruimte;
        private double mOndermaatTOVOnderkantKozijn;
        private double mOndermaatTOVOnderkantSpouwlat;
        private double mBovenmaatTOVOnderkantSpouwlat;
        /// <summary>
        /// Rotation in degrees; it is converted with GradNaarRad before use.
        /// </summary>
        private double mRotatie;
        private bool mMagMetLood;

        private DhInstantie mInstantie;

        public DhInvoegDorpel()
        {
            mNaam = "";
            mGeometrieContainer = null;
            mMinimaleTotaalMaat = 0.0;
            mMaximaleTotaalMaat = 0.0;
            mOndergrensWel = 0.0;
            mBovengrensWel = 0.0;
            mOndermaatStelruimte  = 0.0;
            mBovenmaatStelruimte = 0.0;
            mDorpelType = 0;
            mRotatie = 0.0;
            mOndermaatTOVOnderkantKozijn = 0.0;
            mOndermaatTOVOnderkantSpouwlat = 0.0;
            mBovenmaatTOVOnderkantSpouwlat = 0.0;
            mMagMetLood = true;
            mInstantie = null;
        }
        /// <summary>
        /// Copies every field; the geometry container and the instance are shared by reference, not
        /// duplicated.
        /// </summary>
        public DhInvoegDorpel(DhInvoegDorpel Dorpel)
        {
            mNaam = Dorpel.mNaam;
            mGeometrieContainer = Dorpel.mGeometrieContainer;
            mMinimaleTotaalMaat = Dorpel.mMinimaleTotaalMaat;
            mMaximaleTotaalMaat = Dorpel.mMaximaleTotaalMaat;
            mOndergrensWel = Dorpel.mOndergrensWel;
            mBovengrensWel = Dorpel.mBovengrensWel;
            mOndermaatStelruimte = Dorpel.mOndermaatStelruimte;
            mBovenmaatStelruimte = Dorpel.mBovenmaatStelruimte;
            mDorpelType = Dorpel.mDorpelType;
            mRotatie = Dorpel.mRotatie;
            mOndermaatTOVOnderkantKozijn = Dorpel.mOndermaatTOVOnderkantKozijn;
            mOndermaatTOVOnderkantSpouwlat = Dorpel.mOndermaatTOVOnderkantSpouwlat;
            mBovenmaatTOVOnderkantSpouwlat = Dorpel.mBovenmaatTOVOnderkantSpouwlat;
            mMagMetLood = Dorpel.mMagMetLood;
            mInstantie = Dorpel.mInstantie;
        }
        public string Naam { get { return mNaam; } set { mNaam = value; } }
        public double MinimaleTotaalMaat { get { return mMinimaleTotaalMaat; } set { mMinimaleTotaalMaat = value; } }
        public double MaximaleTotaalMaat { get { return mMaximaleTotaalMaat; } set { mMaximaleTotaalMaat = value; } }
        public double OndergrensWel { get { return mOndergrensWel; } set { mOndergrensWel = value; } }
        public double BovengrensWel { get { return mBovengrensWel; } set { mBovengrensWel = value; } }
        public double OndermaatStelruimte { get { return mOndermaatStelruimte; } set { mOndermaatStelruimte = value; } }
        public double BovenmaatStelruimte { get { return mBovenmaatStelruimte; } set { mBovenmaatStelruimte = value; } }
        public int DorpelType { get { return mDorpelType; } set { mDorpelType = value; } }
        public double Rotatie { get { return mRotatie; } set { mRotatie = value; } }
        public double OndermaatTOVOnderkantKozijn { get { return mOndermaatTOVOnderkantKozijn; } set { mOndermaatTOVOnderkantKozijn = value; } }
        public double OndermaatTOVOnderkantSpouwlat { get { return mOndermaatTOVOnderkantSpouwlat; } set { mOndermaatTOVOnderkantSpouwlat = value; } }
        public double BovenmaatTOVOnderkantSpouwlat { get { return mBovenmaatTOVOnderkantSpouwlat; } set { mBovenmaatTOVOnderkantSpouwlat = value; } }
        public bool MagMetLood { get { return mMagMetLood; } set { mMagMetLood = value; } }
        public DhInstantie Instantie { get { return mInstantie; } set { mInstantie = value; } }

        /// <summary>
        /// True when minimum and maximum total size agree within PuntTolerantie and the size is
        /// above that tolerance, so two zero sizes do not count as fixed.
        /// </summary>
        public bool HeeftVasteTotaalMaat
        {
            get { return System.Math.Abs(mMaximaleTotaalMaat - mMinimaleTotaalMaat) < DhGePunt.PuntTolerantie && (mMaximaleTotaalMaat > DhGePunt.PuntTolerantie); }
        }

        public override string ToString()
        {
            return mNaam;
        }
        /// <summary>
        /// Checks the type first and accepts any fixed-size sill of that type. Otherwise the needed
        /// length is P1MinP10 plus mOndergrensWel, and a maximum of zero or less means no upper
        /// bound. Example: minimum 1000, maximum 0, P1MinP10 950, OndergrensWel 60 gives 1010,
        /// which is accepted.
        /// </summary>
        public bool IsGeschikt(int GevraagdDorpelType, double P1MinP10)
        {
            if (mDorpelType != GevraagdDorpelType)
            {
                return false;
            }
            if (HeeftVasteTotaalMaat)
            {
                return true;
            }
            double DorpelLengte = P1MinP10 + mOndergrensWel;
            if (mMinimaleTotaalMaat <= DorpelLengte && (mMaximaleTotaalMaat <= 0 || DorpelLengte <= mMaximaleTotaalMaat))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The container stays assigned even when the method returns false; the result only reports
        /// whether all three definitions resolve.
        /// </summary>
        public bool ZetGeometrie(DhGeGeometrie Container)
        {
            mGeometrieContainer = Container;
            if (Geef3DDefinitie(DhGe3DModelType.ModelType3D) == null)
            {
                return false;
            }
            if (Geef3DDefinitie(DhGe3DModelType.ModelType2D5) == null)
            {
                return false;
            }
            if (Geef2DDefinitie(SnedeType.LinkerAanzicht) == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the placement point first, then stops quietly if no template geometry is set.
        /// Otherwise it merges the template definitions into Container and adds the 3D, 2D5 and
        /// left-section placements in that order, throwing DhException when a definition cannot be
        /// resolved.
        /// </summary>
        public void VoegGeometrieToe(DhGeGeometrie Container, DhInvoegKant InvoegKant, DhInvoegPunten OplossingsPunten)
        {
            // Axis-swapping transform that is combined with the local rotation and offset for the
            // 3D and 2D5 placements only; the section placement does not use it.
            DhGeTransformatie TransformN = new DhGeTransformatie((DhGePunt)(-DhGeRichting.ZAs()), (DhGePunt)DhGeRichting.YAs(), (DhGePunt)DhGeRichting.XAs(), new DhGePunt());
            DhGePunt VoorkantSpouwlat = OplossingsPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
            // The distance in y between the outer face of the outer leaf and the front of the
            // cavity batten.
            double SpouwlatDikte = System.Math.Abs(OplossingsPunten.GeefPunt(InvoegPuntType.BuitenkantBuitenblad).y - VoorkantSpouwlat.y);
            double AfstandVanVoorkantSpouwlat = mOndermaatStelruimte;
            // A fixed-size sill narrower than that distance is pushed back by the shortfall.
            // Example: maximum 200, OndergrensWel 60, Stelruimte 10 gives width 150; with a
            // distance of 180 the offset becomes 10 + 30 = 40.
            if (HeeftVasteTotaalMaat)
            {
                double Breedte = mMaximaleTotaalMaat - mOndergrensWel + mOndermaatStelruimte;
                if (Breedte < SpouwlatDikte - DhGePunt.PuntTolerantie)
                {
                    AfstandVanVoorkantSpouwlat += (SpouwlatDikte - Breedte);
                }
            }

            double DorpelHoogteOpening = mOndermaatTOVOnderkantSpouwlat;
            // Only these three post types limit the sill height relative to the frame's bottom. If
            // the sill would sit above the frame placement by more than
            // mOndermaatTOVOnderkantKozijn, it is lowered by the excess, but never below
            // mBovenmaatTOVOnderkantSpouwlat.
            if (InvoegKant.KozijnStijlType == DhKozijnStijlInvoegTypeEnum.StijlInmetsel || InvoegKant.KozijnStijlType == DhKozijnStijlInvoegTypeEnum.StijlNBvT || InvoegKant.KozijnStijlType == DhKozijnStijlInvoegTypeEnum.StijlDeVries)
            {
                double DorpelHoogte = VoorkantSpouwlat.z + DorpelHoogteOpening;
                DhGePunt PlaatsingKozijn = OplossingsPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn);
                double HoogteVanOnderKozijn = DorpelHoogte - PlaatsingKozijn.z;
                if (HoogteVanOnderKozijn > mOndermaatTOVOnderkantKozijn + DhGePunt.PuntTolerantie)
                {
                    // Example: batten z 0, opening 50, frame z 20, limit 10 gives height 30 above
                    // the frame, so the opening drops by 20 to 30; with a floor of 40 it is raised
                    // to 40.
                    DorpelHoogteOpening += mOndermaatTOVOnderkantKozijn - HoogteVanOnderKozijn;
                    if (DorpelHoogteOpening < mBovenmaatTOVOnderkantSpouwlat - DhGePunt.PuntTolerantie)
                    {
                        DorpelHoogteOpening = mBovenmaatTOVOnderkantSpouwlat;
                    }
                }
            }

            // The x stays 0; y sits the computed offset in front of the batten and z is raised by
            // the opening height.
            DhGePunt DorpelPlaatsing = new DhGePunt(0, VoorkantSpouwlat.y, VoorkantSpouwlat.z) + new DhGePunt(0, -AfstandVanVoorkantSpouwlat, DorpelHoogteOpening);

            if (mGeometrieContainer == null)
            {
                return;
            }

            // Gives the template's material the instance's source reference before the definitions
            // are merged into the target.
            if (mInstantie != null)
            {
                mGeometrieContainer.ZetNietLeegMateriaal(new DhGeObjectId(mInstantie.BronVerwijzing));
            }
            Container.MergeDefinities(mGeometrieContainer);
            IDhGeModelDefinitie Definitie = Geef3DDefinitie(DhGe3DModelType.ModelType3D);
            if (Definitie == null)
            {
                throw new DhException("3D model van dorpel heeft geen modelplaatsing");
            }

            // The placement class follows the kind of definition found. Both get an identity
            // transform and a default scale set, and are positioned only by the transform applied
            // below.
            DhGeModelPlaatsing Plaatsing = null;
            if (Definitie is DhGe2DVormvasteDefinitie)
            {
                Plaatsing = new DhGe2DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            }
            else if(Definitie is DhGe3DVormvasteDefinitie)
            {
                Plaatsing = new DhGe3DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            }
            // The placement spans heights from 0 up to the length of the side's extrusion segment.
            Plaatsing.HoogteInfo = new DhGeHoogteInfo(0.0, InvoegKant.ExtrusieSegment.Lengte());

            DhGeTransformatie MaatVoorPlaatsing = new DhGeTransformatie();
            // Rotation is set before the translation, both on the same transform, and the result
            // is combined with TransformN.
            MaatVoorPlaatsing.RoteerZ(DhGeRichting.GradNaarRad(mRotatie));
            MaatVoorPlaatsing.Verplaats(DorpelPlaatsing);
            Plaatsing.Transformeer(TransformN * MaatVoorPlaatsing);
            DhInvoeging.ZetTekstWaarde(Plaatsing, InvoegKant.KnoopLijn, mInstantie);
            Container.Model3D.Add(Plaatsing);
            // Lowering the inner-leaf point happens against the 3D placement; its result decides
            // whether the 2D5 placement is also checked.
            bool Modelaangepast = PasHoogteBuitenbladAan(Plaatsing, Container, OplossingsPunten);

            Definitie = Geef3DDefinitie(DhGe3DModelType.ModelType2D5);
            if (Definitie == null)
            {
                throw new DhException("2D5 model van dorpel heeft geen modelplaatsing");
            }
            if (Definitie is DhGe2DVormvasteDefinitie)
            {
                Plaatsing = new DhGe2DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            }
            else if (Definitie is DhGe3DVormvasteDefinitie)
            {
                Plaatsing = new DhGe3DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            }
            Plaatsing.HoogteInfo = new DhGeHoogteInfo(0.0, InvoegKant.ExtrusieSegment.Lengte());
            Plaatsing.Transformeer(TransformN * MaatVoorPlaatsing);
            DhInvoeging.ZetTekstWaarde(Plaatsing, InvoegKant.KnoopLijn, mInstantie);
            Container.Model2D5.Add(Plaatsing);
            // The second call can only lower the point further, because PasHoogteBuitenbladAan
            // writes only a lower height.
            if (Modelaangepast)
            {
                PasHoogteBuitenbladAan(Plaatsing, Container, OplossingsPunten);
            }
            Definitie = Geef2DDefinitie(SnedeType.LinkerAanzicht);
            if (Definitie == null)
            {
                throw new DhException("Snede naar links van dorpel heeft geen modelplaatsing");
            }
            // The left section is looked up in the target container and created and added when
            // missing.
            DhGe2DModel Snede1 = Container.Snedes[SnedeType.LinkerAanzicht];
            if (Snede1 == null)
            {
                Snede1 = new DhGe2DModel(SnedeType.LinkerAanzicht);
                Container.Snedes.Add(Snede1);
            }
            Plaatsing = new DhGe2DVormvastePlaatsing(Definitie.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));
            // The same world placement point is brought into the section's local coordinates and
            // flattened to z 0. Only the rotation is applied, without TransformN.
            DhGePunt DorpelPlaatsingLokaal = Snede1.TransformeerNaarLokaal(DorpelPlaatsing);
            DorpelPlaatsingLokaal.z = 0.0;
            DhGeTransformatie MaatVoorPlaatsingLokaal = new DhGeTransformatie();
            MaatVoorPlaatsingLokaal.RoteerZ(DhGeRichting.GradNaarRad(mRotatie));
            MaatVoorPlaatsingLokaal.Verplaats(DorpelPlaatsingLokaal);
            Plaatsing.Transformeer(MaatVoorPlaatsingLokaal);
            DhInvoeging.ZetTekstWaarde(Plaatsing, InvoegKant.KnoopLijn, mInstantie);
            Snede1.Add(Plaatsing);
        }

        /// <summary>
        /// Resolves a definition only when the chosen model holds exactly one element and that
        /// element is a model placement with a non-empty code. The code is then looked up in the
        /// template's ModelDefinities, and null comes back if the lookup is not a 3D shape-fixed
        /// definition.
        /// </summary>
        private DhGe3DVormvasteDefinitie Geef3DDefinitie(DhGe3DModelType ModelType)
        {
            string Code = "";
            DhGeElementen Model;
            if (ModelType == DhGe3DModelType.ModelType2D5)
            {
                Model = mGeometrieContainer.Model2D5;
            }
            else
            {
                Model = mGeometrieContainer.Model3D;
            }
            if (Model.Count == 1 && Model[0] is DhGeModelPlaatsing)
            {
                Code = (Model[0] as DhGeModelPlaatsing).Code;
            }
            if (string.IsNullOrEmpty(Code))
            {
                return null;
            }
            return mGeometrieContainer.ModelDefinities[Code] as DhGe3DVormvasteDefinitie;
        }
        /// <summary>
        /// Same rule as Geef3DDefinitie for a section, which may also be missing entirely; the
        /// result must be a 2D shape-fixed definition.
        /// </summary>
        private DhGe2DVormvasteDefinitie Geef2DDefinitie(SnedeType SnedeType)
        {
            string Code = "";
            DhGeElementen Snede = mGeometrieContainer.Snedes[SnedeType];
            if (Snede != null && Snede.Count == 1 && Snede[0] is DhGeModelPlaatsing)
            {
                Code = (Snede[0] as DhGeModelPlaatsing).Code;
            }
            if (string.IsNullOrEmpty(Code))
            {
                return null;
            }
            return mGeometrieContainer.ModelDefinities[Code] as DhGe2DVormvasteDefinitie;
        }

        /// <summary>
        /// Intersects each split part of the placement with the infinite vertical line through x 0,
        /// y 0. Intersections are taken from the global polyline of line-shaped parts or the outer
        /// boundary of area-shaped parts.
        /// </summary>
        private bool PasHoogteBuitenbladAan(DhGeModelPlaatsing Plaatsing, DhGeGeometrie Container, DhInvoegPunten Oplossing)
        {
            DhGePunt Punt = Oplossing.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
            DhGeElementen Elementen = Plaatsing.Splits();
            DhGeLijnSegment Lijn = new DhGeLijnSegment(new DhGePunt(), new DhGePunt(0.0, 0.0, 100.0));
            foreach (DhGeElement El in Elementen)
            {
                DhGePunten Snijpunten = new DhGePunten();
                if (El is DhGe2DLijnvormigePlaatsing)
                {
                    Snijpunten = (El as DhGe2DLijnvormigePlaatsing).GlobalePolylijn.SnijOneindig(Lijn);
                }
                else if (El is DhGe2DVlakvormigePlaatsing)
                {
                    Snijpunten = (El as DhGe2DVlakvormigePlaatsing).GlobaalOppervlak.Buitenkant.SnijOneindig(Lijn);
                }
                if (Snijpunten.Count > 0)
                {
                    double Hoogte = double.NaN;
                    // Takes the lowest intersection minus 10; for intersections at 120 and 95 the
                    // candidate is 85.
                    foreach (DhGePunt SnijPunt in Snijpunten)
                    {
                        if (double.IsNaN(Hoogte) || SnijPunt.z - 10 < Hoogte)
                        {
                            Hoogte = SnijPunt.z - 10;
                        }
                    }
                    if (!double.IsNaN(Hoogte))
                    {
                        // Only a candidate below the current inner-outer-leaf point is stored. The
                        // method then returns true at once, so later parts are not checked; parts
                        // that do not lower the point let the loop continue.
                        if (Hoogte < Punt.z)
                        {
                            Punt.z = Hoogte;
                            Oplossing.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, Punt);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
