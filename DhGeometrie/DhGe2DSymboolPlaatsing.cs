/*
 * Places a 2D symbol through one transformation held relative to the placement's local system,
 * while the inherited point stores where that transformation puts the symbol, in local
 * coordinates. The constructors apply the transformation to that point. Transformeer and both
 * Parametriseer overloads leave the stored local point as it is and instead move or rebuild
 * LokaalStelsel, so the global position changes through the local system alone. Write and Read
 * keep the fields in one fixed order, and GeefLokatieTransformatie returns either the full
 * transformation or only a move to the point, depending on the horizontal flag.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// Placement of a 2D symbol by one transformation, which can optionally always stay horizontal.
    /// </summary>
    [Guid("9ED519CB-E5C0-4264-A98A-79E0A54A15BA")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DSymboolPlaatsing : DhGeModelPlaatsing, IDhGe2DSymboolPlaatsing, IDhGeModelPlaatsing
    {
        private DhGeTransformatie mTransformatie;
        /// <summary>
        /// Stays false unless set, copied or read; the default constructor leaves it false.
        /// </summary>
        private bool mAltijdHorizontaal;

        public DhGe2DSymboolPlaatsing() : base()
        {
            mTransformatie = new DhGeTransformatie();
        }

        /// <summary>
        /// The transformation is copied, so changing one placement's transformation does not change
        /// the copy's.
        /// </summary>
        public DhGe2DSymboolPlaatsing(DhGe2DSymboolPlaatsing Object) : base(Object)
        {
            mTransformatie = Object.mTransformatie.Copy() as DhGeTransformatie;
            mAltijdHorizontaal = Object.mAltijdHorizontaal;
        }

        public DhGe2DSymboolPlaatsing(string ModelCode, DhGeTransformatie Trans) : base(ModelCode)
        {
            // The point is moved before the transformation is stored; the transformation is kept
            // by reference, not copied.
            Trans.Transformeer(base.Punt);
            mTransformatie = Trans;
        }

        /// <summary>
        /// Same as the two-argument constructor, except that the scale set is handed to the base.
        /// </summary>
        public DhGe2DSymboolPlaatsing(string ModelCode, DhGeTransformatie Trans,
                                      DhGeSchaalSet ISchaalSet) : base(ModelCode, ISchaalSet)
        {
            Trans.Transformeer(base.Punt);
            mTransformatie = Trans;
        }

        public override string TypeNaam => "2D Symbool plaatsing";

        public DhGeTransformatie Transformatie
        {
            get => mTransformatie;
            set
            {
                mTransformatie = value;
                // Unlike the constructors, the setter does not move the stored point; it puts it
                // at the image of the origin.
                base.Punt = mTransformatie * new DhGePunt();
            }
        }

        /// <summary>
        /// The getter composes the local transformation with the local-to-global mapping; the
        /// setter stores it back relative to the local system and leaves the stored point where it
        /// is.
        /// </summary>
        public DhGeTransformatie GlobaleTransformatie
        {
            get => mTransformatie * LokaalStelsel.NaarGlobaal;
            set
            {
                mTransformatie = value * LokaalStelsel.NaarLokaal;
                ClearCurrency();
            }
        }

        /// <summary>
        /// With XOR, a mirroring transformation inside an already mirrored base placement gives a
        /// placement that counts as not mirrored.
        /// </summary>
        public override bool PlaatsingIsGespiegeld => base.PlaatsingIsGespiegeld ^ mTransformatie.IsSpiegeling();

        public bool AltijdHorizontaal
        {
            get => mAltijdHorizontaal;
            set
            {
                mAltijdHorizontaal = value;
                ClearCurrency();
            }
        }

        /// <summary>
        /// Gives the global position; base.Punt stays local, and the methods below read base.Punt
        /// wherever they need local values.
        /// </summary>
        public override DhGePunt Punt => LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

        public override object Copy() => new DhGe2DSymboolPlaatsing(this);

        /// <summary>
        /// A placement of another type yields whatever the difference recorder returns. Otherwise
        /// each check logs its difference and returns false only when the recorder asks to stop, so
        /// one call can collect several differences.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject,
                                             DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGe2DSymboolPlaatsing))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
            }

            DhGe2DSymboolPlaatsing lObject = GeometrieObject as DhGe2DSymboolPlaatsing;

            if (!mTransformatie.GeometrieEquals(lObject.mTransformatie, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Transformatie", this), Verschillen))
            {
                return false;
            }

            if (mAltijdHorizontaal != lObject.mAltijdHorizontaal &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Altijd horizontaal", this), Verschillen))
            {
                return false;
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            int lVersie = 1;

            Bestand.Write(lVersie);

            mTransformatie.Write(Bestand);
            // Field order must match Read; version 1 is the only version accepted.
            Bestand.Write(mAltijdHorizontaal);
            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int lVersie = Bestand.ReadInt32();

            // Any version other than 1 throws before anything else is read, which leaves the
            // object unchanged.
            if ((lVersie < 1) || (lVersie > 1))
            {
                throw new DhException("Versienummer bij lezen van DhGe2DSymboolPlaatsing onjuist");
            }

            if (lVersie >= 1)
            {
                mTransformatie.Read(Bestand);
                mAltijdHorizontaal = Bestand.ReadBoolean();
                // The base part comes last, mirroring Write, so base fields follow the flag in the
                // stream.
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGe2DSymboolPlaatsing");
            Console.Write("Transformatie: ");
            mTransformatie.Dump();
            Console.Write("Altijd horizontaal: ");
            Console.WriteLine(mAltijdHorizontaal);
            base.Dump();
        }

        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder lResult = new StringBuilder();

                lResult.Append("Transformatie: ");
                lResult.Append(mTransformatie.BoomViewerInfo);
                lResult.AppendLine();
                lResult.Append("Altijd horizontaal: ");
                lResult.Append(mAltijdHorizontaal);
                lResult.AppendLine();
                lResult.Append(base.BoomViewerInfo);

                return lResult.ToString();
            }
        }

        public override void Transformeer(DhGeTransformatie Trans)
        {
            // These scale factors are filled by LokaalStelsel.Transformeer but not used afterward.
            double lXSchaal = 1;
            double lYSchaal = 1;
            // The global position is taken before the local system changes, since it is needed in
            // the old system's terms.
            DhGePunt lPunt = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

            // Only the origin is moved and no control point exists, otherwise the same steps as in
            // the scalable placement.
            LokaalStelsel.Transformeer(Trans, ref lXSchaal, ref lYSchaal);

            DhGePunt lOverslaat = Trans * lPunt;
            DhGePunt lLokaleOverslaat = LokaalStelsel.TransformeerNaarLokaal(lOverslaat);

            // The origin moves by the local difference between the transformed position and the
            // stored point, so the unchanged local point lands at its transformed global position.
            // For example, with a local system that only translates and a Trans that shifts by (5,
            // 0), the origin shifts by (5, 0).
            LokaalStelsel.Oorsprong = LokaalStelsel.Oorsprong + lLokaleOverslaat - base.Punt;
            ClearCurrency();
        }

        /// <summary>
        /// The reference height is read before ParametriseerHoogteInfo runs on the copy and again
        /// afterward, so both heights can correct the origin. Both reads check this placement's
        /// HoogteInfo for null.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            DhGe2DSymboolPlaatsing lResult = new DhGe2DSymboolPlaatsing(this);
            DhGeTransformatie lLinks, lRechts;
            double lLinkseHoogte = 0;

            if (HoogteInfo != null)
            {
                lLinkseHoogte = HoogteInfo.ReferentieHoogte;
            }

            lResult.ParametriseerHoogteInfo(Motor, out lLinks, out lRechts);

            double lRechtseHoogte = 0;

            if (HoogteInfo != null)
            {
                lRechtseHoogte = lResult.HoogteInfo.ReferentieHoogte;
            }

            // The box holds only the placement point, so the motor decides the stretch from that
            // single point.
            DhGeBoundingBox lBoundingBox = new DhGeBoundingBox(base.Punt);
            DhGePunt lNieuweControleOorsprong = base.Punt.Copy() as DhGePunt;

            // The left transformation from the height step is applied to the local point before it
            // is taken to global coordinates, so the stretch starts from the height-corrected
            // position.
            lLinks.Transformeer(lNieuweControleOorsprong);
            lNieuweControleOorsprong = LokaalStelsel.TransformeerNaarGlobaal(lNieuweControleOorsprong);

            DhGeBasisVlakPlat lNieuwLokaalStelsel =
                LokaalStelsel.Parametriseer(Motor, lBoundingBox) as DhGeBasisVlakPlat;
            DhGePunt lNieuweOorsprong = Motor.RekPunt(lNieuweControleOorsprong);

            // The origin shifts by how far the motor moved the placement point. The new reference
            // height is then taken off along the new normal and the old one added back along the
            // old normal. If the motor leaves the point in place and both heights and normals are
            // equal, the origin stays where it is.
            lNieuwLokaalStelsel.Oorsprong = lNieuwLokaalStelsel.Oorsprong + lNieuweOorsprong -
                                            lNieuweControleOorsprong - lRechtseHoogte * lNieuwLokaalStelsel.Normaal +
                                            lLinkseHoogte * LokaalStelsel.Normaal;
            lResult.LokaalStelsel = lNieuwLokaalStelsel;
            return lResult;
        }

        /// <summary>
        /// This motor variant has no height step: the local system is stretched around the
        /// placement point and the origin shifted by that point's displacement.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGe2DSymboolPlaatsing lResult = new DhGe2DSymboolPlaatsing(this);
            DhGeBoundingBox lBoundingBox = new DhGeBoundingBox(base.Punt);
            DhGePunt lNieuweControleOorsprong = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
            DhGeBasisVlakPlat lNieuwLokaalStelsel =
                LokaalStelsel.Parametriseer(Motor, lBoundingBox) as DhGeBasisVlakPlat;
            DhGePunt lNieuweOorsprong = Motor.RekPunt(lNieuweControleOorsprong);

            lNieuwLokaalStelsel.Oorsprong =
                lNieuwLokaalStelsel.Oorsprong + lNieuweOorsprong - lNieuweControleOorsprong;
            lResult.LokaalStelsel = lNieuwLokaalStelsel;
            return lResult;
        }

        public override DhGeTransformatie GeefLokatieTransformatie()
        {
            // A horizontal symbol keeps only the move to its point and ignores rotation, scale and
            // mirroring from the transformation.
            if (mAltijdHorizontaal)
            {
                // The translation goes to base.Punt, a local point, so the result is a local
                // transformation like the stored one.
                DhGeTransformatie lResult = new DhGeTransformatie();

                lResult.Verplaats(base.Punt);
                return lResult;
            }
            else
            {
                return mTransformatie;
            }
        }

        /// <summary>
        /// The origin mapped by the global transformation, which is the global image of the local
        /// transformation's origin.
        /// </summary>
        public override DhGePunt GeefOorsprong()
        {
            DhGePunt lResult = new DhGePunt();

            GlobaleTransformatie.Transformeer(lResult);

            return lResult;
        }

        /// <summary>
        /// A symbol placement never reports a geometric relation with any container.
        /// </summary>
        public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
        {
            return false;
        }
    }
}
