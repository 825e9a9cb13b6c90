/*
 * Describes a revolved solid: a sweep whose profile turns about an axis segment from a start angle
 * to an end angle, with its own sketch plane on top of what DhGeSweep holds. Copying, comparison,
 * binary storage and the tree-view text handle the axis, both angles and the sketch plane first,
 * then hand over to the sweep base. The two Parametriseer overloads run identical steps for two
 * motor types. Each moves the profile into global coordinates, lets the motor reshape it and moves
 * it back. Depending on whether the profile's area changed, the result becomes either a shifted
 * profile transformation or a shift of the sketch plane and the transformation.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using RDFEngine;

namespace DhGeometrie
{
    [ComVisible(false)]
    public class DhGeRevolve : DhGeSweep
    {
        private double mStartHoek;
        private double mEindHoek;
        /// <summary>
        /// By default the axis runs from the origin along x to (1, 0, 0).
        /// </summary>
        private DhGeLijnSegment mAs = new DhGeLijnSegment(new DhGePunt(), new DhGePunt(1, 0, 0));
        private DhGeTransformatie mSketchPlane = new DhGeTransformatie();

        public DhGeRevolve()
        {
        }

        /// <summary>
        /// The sketch plane is copied, while the axis is assigned straight from the source.
        /// </summary>
        public DhGeRevolve(DhGeRevolve Object)
            : base(Object)
        {
            mAs = Object.mAs;
            mStartHoek = Object.mStartHoek;
            mEindHoek = Object.mEindHoek;
            mSketchPlane = Object.mSketchPlane.Copy() as DhGeTransformatie;
        }

        public DhGeRevolve(DhGePolygoon profiel, DhGePolylijn pad, DhGeTransformatie transformatie, DhGeTransformatie padTransformatie, DhGeTransformatie profielTransformatie, DhGeTransformatie sketchPlane, DhGeLijnSegment rotatieAs, double starthoek, double eindhoek)
            : base(profiel, pad, transformatie, padTransformatie, profielTransformatie)
        {
            mAs = rotatieAs;
            mStartHoek = starthoek;
            mEindHoek = eindhoek;
            mSketchPlane = sketchPlane;
        }

        public DhGeLijnSegment As
        {
            get
            {
                return mAs;
            }
            set
            {
                mAs = value;
            }
        }

        public double StartHoek
        {
            get
            {
                return mStartHoek;
            }
            set
            {
                mStartHoek = value;
            }
        }

        public double EindHoek
        {
            get
            {
                return mEindHoek;
            }
            set
            {
                mEindHoek = value;
            }
        }

        public DhGeTransformatie SketchPlane
        {
            get
            {
                return mSketchPlane;
            }
            set
            {
                mSketchPlane = value;
            }
        }

        public override string TypeNaam
        {
            get
            {
                return "Revolve";
            }
        }

        /// <summary>
        /// When the partner is not a revolve, the type difference is reported and, if comparing
        /// goes on, only the base-level data is compared. Otherwise the axis end points, both
        /// angles (within DhGeRichting.HoekTolerantie) and the sketch plane are checked, each
        /// difference handled as in the base class, before base.GeometrieEquals runs.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if (!(GeometrieObject is DhGeRDFEngineConcept))
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            DhGeRDFEngineConcept Object = (GeometrieObject as DhGeRDFEngineConcept).GeometrieEqualsConcept;

            if (!(Object is DhGeRevolve))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Concepttype", this), Verschillen))
                {
                    return false;
                }
                return base.GeometrieEquals(GeometrieObject, Verschillen);
            }
            DhGeRevolve rev = Object as DhGeRevolve;
            if (!mAs.BeginPunt.GeometrieEquals(rev.mAs.BeginPunt, Verschillen))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Beginpunt", this), Verschillen))
                {
                    return false;
                }
            }
            if (!mAs.EindPunt.GeometrieEquals(rev.mAs.EindPunt, Verschillen))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Eindpunt", this), Verschillen))
                {
                    return false;
                }
            }
            if (Math.Abs(mStartHoek - rev.mStartHoek) > DhGeRichting.HoekTolerantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Starthoek", this), Verschillen))
                {
                    return false;
                }
            }
            if (Math.Abs(mEindHoek - rev.mEindHoek) > DhGeRichting.HoekTolerantie)
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Eindhoek", this), Verschillen))
                {
                    return false;
                }
            }
            if (!mSketchPlane.GeometrieEquals(rev.mSketchPlane, Verschillen))
            {
                if (!DoVerschilGevondenFunctie(new DhResultaat("Sketch plane", this), Verschillen))
                {
                    return false;
                }
            }
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        public override object Copy()
        {
            return new DhGeRevolve(this);
        }

        /// <summary>
        /// Only version 1 is accepted. Fields come in the order Write emits them: axis begin and
        /// end point, start and end angle, sketch plane, then the sweep data.
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            int version = Bestand.ReadInt32();
            if (version != 1)
            {
                throw new DhException("Versienummer bij lezen DhGeRevolve is onjuist");
            }
            if (version >= 1)
            {
                DhGePunt beginpunt = new DhGePunt();
                DhGePunt eindpunt = new DhGePunt();
                beginpunt.Read(Bestand);
                eindpunt.Read(Bestand);
                mAs = new DhGeLijnSegment(beginpunt, eindpunt);
                mStartHoek = Bestand.ReadDouble();
                mEindHoek = Bestand.ReadDouble();
                // The sketch plane is read into the existing object rather than a new one.
                mSketchPlane.Read(Bestand);
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// This order must stay matched with Read.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int version = 1;
            Bestand.Write(version);
            mAs.BeginPunt.Write(Bestand);
            mAs.EindPunt.Write(Bestand);
            Bestand.Write(mStartHoek);
            Bestand.Write(mEindHoek);
            mSketchPlane.Write(Bestand);
            base.Write(Bestand);
        }

        /// <summary>
        /// Levert door de parametriseermotor aangepast construct op. De aanpassing bestaat uit het Profiel Transformeren
        /// met a.ProfielTransformatie, Nabewerken met Motor en T-1*a.ProfielTransformatie.
        /// </summary>
        /// <param name="Motor"></param>
        /// <returns></returns>
        public override DhGeRDFEngineConcept Parametriseer(DhGeParameterMotor Motor)
        {
            // Works on a copy, so this revolve stays unchanged and the adjusted copy is returned.
            DhGeRevolve Object = Copy() as DhGeRevolve;
            // Het verschil van de waarde $d ^ (Transformatie * Profieltransformatie) in Object
            // met de waarde van $d ^ (Transformatie * Profieltransformatie) in this is het bedrag
            // waarmee Transformatie aangepast moet worden. Hierbij wordt er van uit gegaan dat
            // Profieltransformatie wordt losgelaten of extra wordt verzwaard in het profiel.
            // (Vanwege dit laatste heeft de profieltransformatie invloed op het oppervlak. Dit feit wordt opgevangen.)
            // 1) We bepalen het oppervlak van Object.Profiel
            // 2) We gaan uit het huidige transformatiestelsel door Transformatie naar het globale stelsel gebaseerd op
            // Profieltransformatie te transformeren.
            DhGePolygoon OrigineelProfiel = Object.Profiel.Copy() as DhGePolygoon;
            // Area before reshaping; it is compared with the area afterwards to choose how the
            // result is applied.
            double OrigineelOppervlak = OrigineelProfiel.Oppervlakte();
            // a maps local to global coordinates. b keeps only a's three axis columns with a zero
            // origin, so passing the profile's start point through b gives its rotated position. a
            // is then shifted by the opposite of that point.
            DhGeTransformatie a = GeefTransformatieNaarGlobaal();
            DhGePunten pts = a.GeefKolommen();
            DhGeTransformatie b = new DhGeTransformatie(pts[0], pts[1], pts[2], new DhGePunt());
            DhGePunt Punt = OrigineelProfiel.GeefStartPunt().Copy() as DhGePunt;
            b.Transformeer(Punt);
            a.Verplaats(-Punt);

            // Into global coordinates: first the profile's own transformation, then the shifted
            // global transformation. The motor reshapes the profile there.
            OrigineelProfiel.Transformeer(Object.ProfielTransformatie);
            OrigineelProfiel.Transformeer(a);
            OrigineelProfiel = OrigineelProfiel.Parametriseer(Motor);
            // The inverses are applied in reverse order, which brings the reshaped profile back to
            // the coordinates of Object.Profiel so its first vertex can be compared with the
            // original one.
            OrigineelProfiel.Transformeer(a.Inverteer());
            OrigineelProfiel.Transformeer(Object.ProfielTransformatie.Inverteer());
            double NieuwOppervlak = OrigineelProfiel.Oppervlakte();
            // Displacement of the first vertex caused by the motor, in profile coordinates.
            DhGePunt OrigPunt = (OrigineelProfiel.PolylijnPunten[0] - Object.Profiel.PolylijnPunten[0]);
            DhGeTransformatie ProfielTrans = ProfielTransformatie.Copy() as DhGeTransformatie;
            DhGeTransformatie PadTrans = PadTransformatie.Copy() as DhGeTransformatie;
            // An area change beyond DhGePunt.PuntTolerantie is treated as a reshape: the reshaped
            // profile is kept and the profile transformation is shifted by the first-vertex
            // displacement. For example, an area that grows from 200 to 250 takes this branch.
            if (Math.Abs(OrigineelOppervlak - NieuwOppervlak) > DhGePunt.PuntTolerantie)
            {
                ProfielTrans.Verplaats(OrigPunt);
            }
            else
            {
                // Equal area is treated as a pure move: the profile is restored from the original
                // and the displacement goes into the sketch plane and the overall transformation
                // instead. For example, an area of 200 before and after, with the first vertex
                // moved by (5, 0, 0), ends here. Each target gets the displacement passed through
                // its own transformation with the translation column removed, so only its axes
                // apply.
                DhGePunt NPol = new DhGePunt(OrigPunt);
                DhGePunt NTrans = new DhGePunt(OrigPunt);
                DhGeTransformatie GBSketchPlane = SketchPlane.Copy() as DhGeTransformatie;
                GBSketchPlane.Verplaats(-GBSketchPlane.GeefKolommen()[3]);
                GBSketchPlane.Transformeer(NPol);
                Object.SketchPlane.Verplaats(NPol);
                DhGeTransformatie GBTrans = Transformatie.Copy() as DhGeTransformatie;
                GBTrans.Verplaats(-GBTrans.GeefKolommen()[3]);
                GBTrans.Transformeer(NTrans);
                Object.Transformatie.Verplaats(NTrans);
                OrigineelProfiel = Object.Profiel.Copy() as DhGePolygoon;
            }
            // Both transformations are copies of this revolve's values, so on the area-change
            // branch only the profile transformation differs from the source.
            Object.ProfielTransformatie = ProfielTrans;
            Object.PadTransformatie = PadTrans;
            Object.Profiel = OrigineelProfiel;
            return Object;
        }

        /// <summary>
        /// Levert door de Oblero aangepast construct op. De aanpassing bestaat uit het Profiel Transformeren
        /// met a.ProfielTransformatie, Nabewerken met Motor en T-1*a.ProfielTransformatie.
        /// </summary>
        /// <param name="Motor"></param>
        /// <returns></returns>
        public override DhGeRDFEngineConcept Parametriseer(DhGeObleroParameterMotor Motor)
        {
            // Same steps as the DhGeParameterMotor overload; only the motor type handed to the
            // profile's Parametriseer differs, so a change to one needs the same change in the
            // other to keep them in step.
            DhGeRevolve Object = Copy() as DhGeRevolve;
            // Het verschil van de waarde $d ^ (Transformatie * Profieltransformatie) in Object
            // met de waarde van $d ^ (Transformatie * Profieltransformatie) in this is het bedrag
            // waarmee Transformatie aangepast moet worden. Hierbij wordt er van uit gegaan dat
            // Profieltransformatie wordt losgelaten of extra wordt verzwaard in het profiel.
            // (Vanwege dit laatste heeft de profieltransformatie invloed op het oppervlak. Dit feit wordt opgevangen.)
            // 1) We bepalen het oppervlak van Object.Profiel
            // 2) We gaan uit het huidige transformatiestelsel door Transformatie naar het globale stelsel gebaseerd op
            // Profieltransformatie te transformeren.
            DhGePolygoon OrigineelProfiel = Object.Profiel.Copy() as DhGePolygoon;
            double OrigineelOppervlak = OrigineelProfiel.Oppervlakte();
            DhGeTransformatie a = GeefTransformatieNaarGlobaal();
            DhGePunten pts = a.GeefKolommen();
            DhGeTransformatie b = new DhGeTransformatie(pts[0], pts[1], pts[2], new DhGePunt());
            DhGePunt Punt = OrigineelProfiel.GeefStartPunt().Copy() as DhGePunt;
            b.Transformeer(Punt);
            a.Verplaats(-Punt);

            OrigineelProfiel.Transformeer(Object.ProfielTransformatie);
            OrigineelProfiel.Transformeer(a);
            OrigineelProfiel = OrigineelProfiel.Parametriseer(Motor);
            OrigineelProfiel.Transformeer(a.Inverteer());
            OrigineelProfiel.Transformeer(Object.ProfielTransformatie.Inverteer());
            double NieuwOppervlak = OrigineelProfiel.Oppervlakte();
            DhGePunt OrigPunt = (OrigineelProfiel.PolylijnPunten[0] - Object.Profiel.PolylijnPunten[0]);
            DhGeTransformatie ProfielTrans = ProfielTransformatie.Copy() as DhGeTransformatie;
            DhGeTransformatie PadTrans = PadTransformatie.Copy() as DhGeTransformatie;
            if (Math.Abs(OrigineelOppervlak - NieuwOppervlak) > DhGePunt.PuntTolerantie)
            {
                ProfielTrans.Verplaats(OrigPunt);
            }
            else
            {
                DhGePunt NPol = new DhGePunt(OrigPunt);
                DhGePunt NTrans = new DhGePunt(OrigPunt);
                DhGeTransformatie GBSketchPlane = SketchPlane.Copy() as DhGeTransformatie;
                GBSketchPlane.Verplaats(-GBSketchPlane.GeefKolommen()[3]);
                GBSketchPlane.Transformeer(NPol);
                Object.SketchPlane.Verplaats(NPol);
                DhGeTransformatie GBTrans = Transformatie.Copy() as DhGeTransformatie;
                GBTrans.Verplaats(-GBTrans.GeefKolommen()[3]);
                GBTrans.Transformeer(NTrans);
                Object.Transformatie.Verplaats(NTrans);
                OrigineelProfiel = Object.Profiel.Copy() as DhGePolygoon;
            }
            Object.ProfielTransformatie = ProfielTrans;
            Object.PadTransformatie = PadTrans;
            Object.Profiel = OrigineelProfiel;
            return Object;
        }

        /// <summary>
        /// The sketch plane is post-multiplied by Trans so it moves with the geometry, and then the
        /// sweep base handles its own data.
        /// </summary>
        public override void VerwerkTransformatie(DhGeTransformatie Trans)
        {
            SketchPlane = SketchPlane * Trans;
            base.VerwerkTransformatie(Trans);
        }

        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("As: van ");
                sb.Append(mAs.BeginPunt.BoomViewerInfo);
                sb.Append(" tot: ");
                sb.Append(mAs.EindPunt.BoomViewerInfo);
                sb.AppendLine();
                sb.Append("Starthoek: ");
                sb.Append(mStartHoek);
                sb.Append("; Eindhoek ");
                sb.Append(mEindHoek);
                sb.AppendLine();
                sb.Append("Sketch plane: ");
                sb.Append(mSketchPlane.BoomViewerInfo);
                sb.AppendLine();
                sb.Append(base.BoomViewerInfo);
                return sb.ToString();
            }
        }
    }
}
