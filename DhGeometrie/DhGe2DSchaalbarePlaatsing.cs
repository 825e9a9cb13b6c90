/*
 * A placement of a scalable 2D definition, holding a local transformation, a Y-scale mode, a
 * control point in local coordinates and a fold status. Each setter calls ClearCurrency so
 * anything derived from the old values is recomputed. GeefSchaalTransformatie turns the distance
 * between the control point and the placement point into X and Y factors;
 * DhGe2DSchaalbareDefinitie.BewerkVorm uses those factors to size its elements. Transformeer and
 * both Parametriseer overloads move the local coordinate system and re-express the control point
 * in it. Write and Read use a version-2 layout and still read version 1.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    [Guid("EBE1C191-242C-4EC7-A998-D06454E50FD4")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGe2DSchaalbarePlaatsing : DhGeModelPlaatsing, IDhGe2DSchaalbarePlaatsing, IDhGeModelPlaatsing
    {
        private DhGeTransformatie mTransformatie;
        private double mYSchaal;
        private DhGePunt mControlePunt;
        private DhGeObleroKlapStatus mKlapStatus;

        public DhGe2DSchaalbarePlaatsing() : base()
        {
            mTransformatie = new DhGeTransformatie();
            // A negative YSchaal makes GeefSchaalTransformatie return the transformation without
            // any scaling.
            mYSchaal = -1;
            mControlePunt = new DhGePunt();
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        public DhGe2DSchaalbarePlaatsing(DhGe2DSchaalbarePlaatsing Object) : base(Object)
        {
            // Transformation and control point are copied so the two placements do not share them.
            mTransformatie = Object.mTransformatie.Copy() as DhGeTransformatie;
            mYSchaal = Object.mYSchaal;
            mControlePunt = Object.mControlePunt.Copy() as DhGePunt;
            mKlapStatus = Object.mKlapStatus;
        }

        public DhGe2DSchaalbarePlaatsing(string ModelCode, DhGeTransformatie Trans) : base(ModelCode)
        {
            // The transformation object is stored by reference and also applied to the placement
            // point.
            mTransformatie = Trans;
            Trans.Transformeer(base.Punt);
            // The control point is the same object as base.Punt, so it coincides with it and
            // GeefSchaalTransformatie applies no scaling.
            mControlePunt = base.Punt;
            mYSchaal = -1;
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        public DhGe2DSchaalbarePlaatsing(string ModelCode, DhGeTransformatie Trans,
                                         DhGePunt ControlPunt, double YSchaal) : base(ModelCode)
        {
            mTransformatie = Trans;
            Trans.Transformeer(base.Punt);
            // The control point is stored as passed, without a copy.
            mControlePunt = ControlPunt;
            mYSchaal = YSchaal;
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        public DhGe2DSchaalbarePlaatsing(string ModelCode, DhGeTransformatie Trans,
                                         DhGeSchaalSet ISchaalSet) : base(ModelCode, ISchaalSet)
        {
            // Like the constructors above, the passed transformation is stored and also moves the
            // placement point.
            mTransformatie = Trans;
            Trans.Transformeer(base.Punt);
            mControlePunt = base.Punt;
            mYSchaal = -1;
            mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
        }

        public override string TypeNaam => "2D Schaalbare plaatsing";

        public DhGeTransformatie Transformatie
        {
            get => mTransformatie;
            // Each assignment applies the new transformation to the placement point again, on top
            // of its current position.
            set
            {
                mTransformatie = value;
                mTransformatie.Transformeer(base.Punt);
                ClearCurrency();
            }
        }

        public DhGeTransformatie GlobaleTransformatie
        {
            // The setter multiplies by NaarLokaal to undo the NaarGlobaal of the getter; unlike
            // Transformatie it does not move the placement point.
            get => mTransformatie * LokaalStelsel.NaarGlobaal;
            set
            {
                mTransformatie = value * LokaalStelsel.NaarLokaal;
                ClearCurrency();
            }
        }

        /// <summary>
        /// XOR: a mirroring transformation flips the inherited mirror state, so two mirrors cancel
        /// out.
        /// </summary>
        public override bool PlaatsingIsGespiegeld => base.PlaatsingIsGespiegeld ^ mTransformatie.IsSpiegeling();

        public double YSchaal
        {
            get => mYSchaal;
            set
            {
                mYSchaal = value;
                ClearCurrency();
            }
        }

        public DhGePunt ControlePunt
        {
            get => mControlePunt;
            set
            {
                mControlePunt = value;
                ClearCurrency();
            }
        }

        public DhGePunt GlobaalControlePunt
        {
            get => LokaalStelsel.TransformeerNaarGlobaal(mControlePunt);
            set
            {
                mControlePunt = LokaalStelsel.TransformeerNaarLokaal(value);
                ClearCurrency();
            }
        }

        public override DhGeObleroKlapStatus KlapStatus
        {
            get => mKlapStatus;
            set
            {
                mKlapStatus = value;
                ClearCurrency();
            }
        }

        /// <summary>
        /// Exposes the point in global coordinates, while base.Punt keeps the local value the
        /// calculations in this class work with.
        /// </summary>
        public override DhGePunt Punt => LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

        public override object Copy() => new DhGe2DSchaalbarePlaatsing(this);

        /// <summary>
        /// Each difference is reported through DoVerschilGevondenFunctie; the comparison stops with
        /// false only when that call returns false, and otherwise continues so later differences
        /// are also collected.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject,
                                             DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGe2DSchaalbarePlaatsing))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
            }

            DhGe2DSchaalbarePlaatsing lObject = GeometrieObject as DhGe2DSchaalbarePlaatsing;

            if (!mTransformatie.GeometrieEquals(lObject.mTransformatie, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Transformatie", this), Verschillen))
            {
                return false;
            }

            // YSchaal is compared against the angle tolerance rather than checked for exact
            // equality.
            if (Math.Abs(mYSchaal - lObject.mYSchaal) > DhGeRichting.HoekTolerantie &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("YSchaal", this), Verschillen))
            {
                return false;
            }

            if (!mControlePunt.GeometrieEquals(lObject.mControlePunt, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Controlepunt", this), Verschillen))
            {
                return false;
            }

            if (mKlapStatus != lObject.mKlapStatus &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Klapstatus", this), Verschillen))
            {
                return false;
            }

            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Layout: version, transformation, YSchaal as double, control point, fold status as
            // int, then the base data; Read must consume fields in this same order.
            int lVersie = 2;

            Bestand.Write(lVersie);

            mTransformatie.Write(Bestand);
            Bestand.Write(mYSchaal);
            mControlePunt.Write(Bestand);
            int lKlapStatus = (int) mKlapStatus;

            Bestand.Write(lKlapStatus);

            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int lVersie = Bestand.ReadInt32();

            if ((lVersie < 1) || (lVersie > 2))
            {
                throw new DhException("Versienummer bij lezen van DhGe2DSchaalbarePlaatsing onjuist");
            }

            if (lVersie >= 1)
            {
                mTransformatie.Read(Bestand);
                mYSchaal = Bestand.ReadDouble();
                mControlePunt.Read(Bestand);
            }

            // Version 1 data has no fold status, so it falls back to Ongeklapt.
            if (lVersie >= 2)
            {
                int lKlapStatus = Bestand.ReadInt32();

                mKlapStatus = (DhGeObleroKlapStatus) lKlapStatus;
            }
            else
            {
                mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
            }

            if (lVersie >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGe2DSchaalbarePlaatsing");
            Console.Write("Transformatie: ");
            mTransformatie.Dump();
            Console.Write("Y Schaal: ");
            Console.WriteLine(mYSchaal.ToString());
            Console.Write("Controle punt: ");
            mControlePunt.Dump();
            Console.Write("Klapstatus: ");
            Console.WriteLine(mKlapStatus.ToString());
            base.Dump();
        }

        public override DhGePunt GeefOorsprong()
        {
            // The local origin (0, 0, 0) taken through the global transformation gives the
            // placement's origin in global coordinates.
            DhGePunt lResult = new DhGePunt();

            GlobaleTransformatie.Transformeer(lResult);

            return lResult;
        }

        public override string BoomViewerInfo
        {
            get
            {
                System.Text.StringBuilder lResult = new System.Text.StringBuilder();

                lResult.Append("Transformatie: ");
                lResult.Append(mTransformatie.BoomViewerInfo);
                lResult.AppendLine();
                lResult.Append("YSchaal: ");
                lResult.Append(mYSchaal);
                lResult.AppendLine();
                lResult.Append("Controlepunt: ");
                lResult.Append(mControlePunt.BoomViewerInfo);
                lResult.AppendLine();
                lResult.Append("Klapstatus: ");
                lResult.Append(mKlapStatus);
                lResult.AppendLine();
                lResult.Append(base.BoomViewerInfo);

                return lResult.ToString();
            }
        }

        /// <summary>
        /// Works in global coordinates: the control point is moved by Trans, and the local system
        /// is transformed as well.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            double lXSchaal = 1;
            double lYSchaal = 1;
            DhGePunt lPunt = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
            DhGePunt lControlePunt = LokaalStelsel.TransformeerNaarGlobaal(mControlePunt);

            Trans.Transformeer(lControlePunt);
            LokaalStelsel.Transformeer(Trans, ref lXSchaal, ref lYSchaal);

            // The transformed placement point is expressed in the updated local system. The origin
            // is then shifted by its difference from base.Punt instead of changing base.Punt
            // itself.
            DhGePunt lOverslaat = Trans * lPunt;
            DhGePunt lLokaleOverslaat = LokaalStelsel.TransformeerNaarLokaal(lOverslaat);

            LokaalStelsel.Oorsprong = LokaalStelsel.Oorsprong + lLokaleOverslaat - base.Punt;
            // Converted after the origin shift, so the stored control point is relative to the
            // final local system.
            mControlePunt = LokaalStelsel.TransformeerNaarLokaal(lControlePunt);
            ClearCurrency();
        }

        /// <summary>
        /// The height parameterisation on the copy yields a transformation applied before
        /// stretching (lLinks) and one applied after (lRechts). The control point and placement
        /// point are both taken through lLinks and then to global coordinates before the motor
        /// stretches them.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            DhGe2DSchaalbarePlaatsing lResult = new DhGe2DSchaalbarePlaatsing(this);
            DhGeTransformatie lLinks, lRechts;
            double lLinkseHoogte = 0;

            if (HoogteInfo != null)
            {
                lLinkseHoogte = HoogteInfo.ReferentieHoogte;
            }

            lResult.ParametriseerHoogteInfo(Motor, out lLinks, out lRechts);

            double lRechtseHoogte = 0;

            // The new height is only read when the original has height info; otherwise both
            // heights stay 0.
            if (HoogteInfo != null)
            {
                lRechtseHoogte = lResult.HoogteInfo.ReferentieHoogte;
            }

            DhGeTransformatie lKlapTransformatie = lLinks * LokaalStelsel.NaarGlobaal;
            DhGePunt lNieuwControlePunt = mControlePunt.Copy() as DhGePunt;

            lKlapTransformatie.Transformeer(lNieuwControlePunt);

            // The box spanned by the local control point and placement point lets the local system
            // parameterise itself for this extent.
            DhGeBoundingBox lBoundingBox = new DhGeBoundingBox(mControlePunt, base.Punt);
            DhGePunt lNieuweControleOorsprong = base.Punt.Copy() as DhGePunt;

            lLinks.Transformeer(lNieuweControleOorsprong);
            lNieuweControleOorsprong = LokaalStelsel.TransformeerNaarGlobaal(lNieuweControleOorsprong);
            DhGeBasisVlakPlat lNieuwLokaalStelsel =
                LokaalStelsel.Parametriseer(Motor, lBoundingBox) as DhGeBasisVlakPlat;
            DhGePunt lNieuweOorsprong = Motor.RekPunt(lNieuweControleOorsprong);

            // The origin follows the stretched placement point, and the height change is corrected
            // along the normals: the new height is removed along the new normal and the old height
            // added back along the old one.
            lNieuwLokaalStelsel.Oorsprong = lNieuwLokaalStelsel.Oorsprong + lNieuweOorsprong -
                                            lNieuweControleOorsprong - lRechtseHoogte * lNieuwLokaalStelsel.Normaal +
                                            lLinkseHoogte * LokaalStelsel.Normaal;
            lResult.LokaalStelsel = lNieuwLokaalStelsel;

            DhGePunt lNieuwControlePuntTemp = Motor.RekPunt(lNieuwControlePunt);

            lResult.ControlePunt = lResult.LokaalStelsel.TransformeerNaarLokaal(lNieuwControlePuntTemp);

            // lRechts is applied last to the control point that was already converted to the new
            // local system.
            lRechts.Transformeer(lResult.ControlePunt);
            return lResult;
        }

        /// <summary>
        /// Same as the height-aware overload without the height steps: the origin follows where the
        /// motor moves the global placement point, and the control point is stretched and
        /// re-expressed locally.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGe2DSchaalbarePlaatsing lResult = new DhGe2DSchaalbarePlaatsing(this);
            DhGePunt lNieuwControlePunt = LokaalStelsel.TransformeerNaarGlobaal(mControlePunt);
            DhGeBoundingBox lBoundingBox = new DhGeBoundingBox(mControlePunt, base.Punt);
            DhGePunt lNieuweControleOorsprong = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
            DhGeBasisVlakPlat lNieuwLokaalStelsel =
                LokaalStelsel.Parametriseer(Motor, lBoundingBox) as DhGeBasisVlakPlat;
            DhGePunt lNieuweOorsprong = Motor.RekPunt(lNieuweControleOorsprong);

            lNieuwLokaalStelsel.Oorsprong =
                lNieuwLokaalStelsel.Oorsprong + lNieuweOorsprong - lNieuweControleOorsprong;
            lResult.LokaalStelsel = lNieuwLokaalStelsel;
            DhGePunt lNieuwControlePuntTemp = Motor.RekPunt(lNieuwControlePunt);

            lResult.ControlePunt = lResult.LokaalStelsel.TransformeerNaarLokaal(lNieuwControlePuntTemp);
            return lResult;
        }

        /// <summary>
        /// Example: control point 6 from the placement point, ControleAfstand 2, gives X factor 3.
        /// YSchaal 0 gives Y 3, YSchaal 1 gives Y 1, and YSchaal 0.5 gives Y 1.5. Both factors are
        /// applied on top of mTransformatie. A ControleAfstand of zero gives an infinite or NaN
        /// factor rather than an exception.
        /// </summary>
        public DhGeTransformatie GeefSchaalTransformatie(double ControleAfstand)
        {
            if (mControlePunt.Equals(base.Punt) || (mYSchaal < 0))
            {
                return mTransformatie;
            }

            double lXSchaal = mControlePunt.Afstand(base.Punt) / ControleAfstand;
            double lYSchaal = 0;

            // The values 0 and 1 are modes matched by exact comparison; any other value is a
            // multiplier on the X factor.
            if (mYSchaal == 0)
            {
                lYSchaal = lXSchaal;
            }
            else if (mYSchaal == 1)
            {
                lYSchaal = 1;
            }
            else
            {
                lYSchaal = lXSchaal * mYSchaal;
            }

            DhGeTransformatie lTrans = new DhGeTransformatie();

            lTrans.SchaalX(lXSchaal);
            lTrans.SchaalY(lYSchaal);

            return lTrans * mTransformatie;
        }

        public DhGeTransformatie GeefGlobaleSchaalTransformatie(double ControleAfstand)
        {
            return GeefSchaalTransformatie(ControleAfstand) * LokaalStelsel.NaarGlobaal;
        }

        public DhGeTransformatie GeefKlapTransformatie()
        {
            return GeefKlapTransformatie(mKlapStatus);
        }

        /// <summary>
        /// Measures how long unit X and Y become under mTransformatie and divides those lengths
        /// out. Example: a transformation that stretches X by 2 is combined with an X scale of 0.5.
        /// The result is then combined with the fold transformation for the current status.
        /// </summary>
        public override DhGeTransformatie GeefLokatieTransformatie()
        {
            DhGeRichting lXAs = DhGeRichting.XAs();

            mTransformatie.Transformeer(lXAs);

            DhGeRichting lYAs = DhGeRichting.YAs();

            mTransformatie.Transformeer(lYAs);

            DhGeTransformatie lMaatVormingTransformatie = new DhGeTransformatie();

            lMaatVormingTransformatie.SchaalX(1 / lXAs.Lengte());
            lMaatVormingTransformatie.SchaalY(1 / lYAs.Lengte());

            return GeefKlapTransformatie(mKlapStatus) * lMaatVormingTransformatie * mTransformatie;
        }
    }
}
