/*
 * Models a planar element with four corners as two bottom and two top points held in a local
 * frame, plus a height range, and regenerates its outline surface from them. The point-based and
 * face-based constructors set the frame and points and then call MaakVlak. MaakVlak spans
 * axis-aligned rectangles at the bottom and top heights in local x and y and joins their corners.
 * It then drops zero-length edges, merges edges where Versmelt allows, and turns what is left into
 * a closed polygon in global coordinates assigned to Oppervlak. Both Parametriseer overloads do
 * the same on a copy after moving the points, while Transformeer applies any scale the frame
 * reports to the stored points. MaakExtrusie hands the shape to DhGe3DPiramide when BepaalDimensie
 * reports three dimensions, and Write and Read must keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using LorsaLin;
using DhDocument;
using DhEval;
using IDhGeometrie;

namespace DhGeometrie
{
    [ClassInterface(ClassInterfaceType.None), Guid("E06AA6C1-335A-4AD9-890F-79207157A946")]
    public class DhGe2DPiramide: DhGe2DElement, IDhGe2DPiramide
    {
        /// <summary>
        /// Local frame of the element. The point constructor passes the first bottom point as
        /// origin, sets X toward the rotation point, and sets Y to the global Z axis crossed with
        /// X, so Y is perpendicular to global Z.
        /// </summary>
        private DhGeBasisVlakPlat mLokaalStelsel;
        /// <summary>
        /// Bottom points in local coordinates. MaakVlak reads only their x and y and takes every
        /// corner's z from its height arguments.
        /// </summary>
        private DhGePunt mPunt1Onder;
        private DhGePunt mPunt2Onder;
        /// <summary>
        /// Top points in local coordinates, used like the bottom pair. MaakVlak joins the corners
        /// built from them to the matching corners of the bottom rectangle.
        /// </summary>
        private DhGePunt mPunt1Boven;
        private DhGePunt mPunt2Boven;
        /// <summary>
        /// Carried through copying, comparison, Write and Read, Dump and BoomViewerInfo; MaakVlak
        /// does not use it.
        /// </summary>
        private bool mGespiegeld;

        /// <summary>
        /// Allocates empty frame and point objects without building an outline. Read fills these
        /// same instances in place, so they must exist before it is called.
        /// </summary>
        public DhGe2DPiramide()
        {
            mLokaalStelsel = new DhGeBasisVlakPlat();
            mPunt1Onder = new DhGePunt();
            mPunt2Onder = new DhGePunt();
            mPunt1Boven = new DhGePunt();
            mPunt2Boven = new DhGePunt();
            mGespiegeld = false;
        }
        /// <summary>
        /// Deep copy: the frame and points are duplicated through Copy, so the new element can be
        /// transformed or parametrised without changing the source.
        /// </summary>
        public DhGe2DPiramide(DhGe2DPiramide Object) : base (Object)
        {
            mLokaalStelsel = Object.mLokaalStelsel.Copy() as DhGeBasisVlakPlat;
            mPunt1Onder = Object.mPunt1Onder.Copy() as DhGePunt;
            mPunt2Onder = Object.mPunt2Onder.Copy() as DhGePunt;
            mPunt1Boven = Object.mPunt1Boven.Copy() as DhGePunt;
            mPunt2Boven = Object.mPunt2Boven.Copy() as DhGePunt;
            mGespiegeld = Object.mGespiegeld;
        }
        /// <summary>
        /// Builds the element from global points. Normaal enters only the dimension test; the frame
        /// comes from the first bottom point and the rotation point.
        /// </summary>
        public DhGe2DPiramide(DhGePunt Punt1OnderGlobaal, DhGePunt Punt2OnderGlobaal, DhGePunt Punt1BovenGlobaal, DhGePunt Punt2BovenGlobaal, 
            DhGePunt RotatiePuntGlobaal, DhGeHoogteInfo Hoogte, DhGeRichting Normaal)
        {
            // MaakExtrusie uses the same BepaalDimensie test to switch to DhGe3DPiramide; here a
            // result of 3 is rejected with an exception.
            if (DhGe3DPiramide.BepaalDimensie(Punt1OnderGlobaal, Punt2OnderGlobaal, Punt1BovenGlobaal, Punt2BovenGlobaal, 
                RotatiePuntGlobaal, Hoogte, Normaal) == 3)
            {
                throw new DhException("Illegale constructie van een 2D-piramide");
            }

            // The first bottom point is passed as the frame origin, and the rotation point lies
            // along the frame's X direction from it.
            DhGeRichting X = new DhGeRichting(Punt1OnderGlobaal, RotatiePuntGlobaal);
            DhGeRichting Y = DhGeRichting.ZAs().UitProduct(X);
            mLokaalStelsel = new DhGeBasisVlakPlat(X, Y, Punt1OnderGlobaal);

            mPunt1Onder = mLokaalStelsel.TransformeerNaarLokaal(Punt1OnderGlobaal);
            mPunt2Onder = mLokaalStelsel.TransformeerNaarLokaal(Punt2OnderGlobaal);
            mPunt1Boven = mLokaalStelsel.TransformeerNaarLokaal(Punt1BovenGlobaal);
            mPunt2Boven = mLokaalStelsel.TransformeerNaarLokaal(Punt2BovenGlobaal);
            HoogteInfo = Hoogte;
            mGespiegeld = false;

            // Without HoogteInfo both heights are 0. A variable element height uses only
            // ReferentieHoogte, giving bottom and top at the same height. Otherwise
            // GeefAfbeeldHoogte yields a bottom and a second value that is added to it, e.g. 2 and
            // 3 give MaakVlak(2, 5).
            double OnderHoogte = 0;
            double BovenHoogte = 0;
            if (HoogteInfo != null)
            {
                if (HoogteInfo.ElementHoogteVariabel)
                {
                    OnderHoogte = HoogteInfo.ReferentieHoogte;
                }
                else
                {
                    HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);
                }
            }
            MaakVlak(OnderHoogte, OnderHoogte + BovenHoogte);
        }
        /// <summary>
        /// Rebuilds the element from a planar face whose global outline has at least five points.
        /// Is2DPiramide applies the same edge tests, and the exception below is thrown when they
        /// fail.
        /// </summary>
        public DhGe2DPiramide(DhGe2DElement VlakElement) : base(VlakElement)
        {
            DhGePunten Punten = VlakElement.Oppervlak.BasisVlak.TransformeerNaarGlobaal(VlakElement.Oppervlak.Buitenkant.PolylijnPunten);
            // Edges run between consecutive outline points 0 to 4. An edge counts as horizontal
            // when the z of its direction is below HoekTolerantie.
            DhGeRichting Richt1 = new DhGeRichting(Punten[0], Punten[1]);
            DhGeRichting Richt2 = new DhGeRichting(Punten[1], Punten[2]);
            DhGeRichting Richt3 = new DhGeRichting(Punten[2], Punten[3]);
            DhGeRichting Richt4 = new DhGeRichting(Punten[3], Punten[4]);
            // Edges 0→1 and 2→3 are horizontal and antiparallel, so X runs along edge 0→1 from
            // Punten[0]. Points 0 and 1 form the bottom pair and points 3 and 2 the top pair, so
            // Punt2Boven is the end of edge 1→2 that starts at Punt2Onder. Height is the z rise
            // from point 1 to point 2, e.g. z 0 to 3 gives HoogteInfo(0, 3) and MaakVlak(0, 3).
            if (Math.Abs(Richt1.z) < DhGeRichting.HoekTolerantie && Math.Abs(Richt3.z) < DhGeRichting.HoekTolerantie &&
                    Richt1.Equals(-Richt3))
            {
                DhGeRichting Y = DhGeRichting.ZAs().UitProduct(Richt1);
                mLokaalStelsel = new DhGeBasisVlakPlat(Richt1, Y, Punten[0]);
                HoogteInfo = new DhGeHoogteInfo(0, Punten[2].z - Punten[1].z);

                mPunt1Onder = mLokaalStelsel.TransformeerNaarLokaal(Punten[0]);
                // Local z is cleared because MaakVlak takes every corner's height from its
                // arguments, not from the stored points.
                mPunt1Onder.z = 0;
                mPunt2Onder = mLokaalStelsel.TransformeerNaarLokaal(Punten[1]);
                mPunt2Onder.z = 0;
                mPunt1Boven = mLokaalStelsel.TransformeerNaarLokaal(Punten[3]);
                mPunt1Boven.z = 0;
                mPunt2Boven = mLokaalStelsel.TransformeerNaarLokaal(Punten[2]);
                mPunt2Boven.z = 0;
                MaakVlak(0, Punten[2].z - Punten[1].z);
                return;
            }
            // Same construction shifted by one edge. Edges 1→2 and 3→4 are horizontal, points 1
            // and 2 are the bottom pair, 0 and 3 the top pair, and the height is the z rise from
            // point 2 to point 3.
            if (Math.Abs(Richt2.z) < DhGeRichting.HoekTolerantie && Math.Abs(Richt4.z) < DhGeRichting.HoekTolerantie &&
                    Richt2.Equals(-Richt4))
            {
                DhGeRichting Y = DhGeRichting.ZAs().UitProduct(Richt2);
                mLokaalStelsel = new DhGeBasisVlakPlat(Richt2, Y, Punten[1]);
                HoogteInfo = new DhGeHoogteInfo(0, Punten[3].z - Punten[2].z);

                mPunt1Onder = mLokaalStelsel.TransformeerNaarLokaal(Punten[1]);
                mPunt1Onder.z = 0;
                mPunt2Onder = mLokaalStelsel.TransformeerNaarLokaal(Punten[2]);
                mPunt2Onder.z = 0;
                mPunt1Boven = mLokaalStelsel.TransformeerNaarLokaal(Punten[0]);
                mPunt1Boven.z = 0;
                mPunt2Boven = mLokaalStelsel.TransformeerNaarLokaal(Punten[3]);
                mPunt2Boven.z = 0;
                MaakVlak(0, Punten[3].z - Punten[2].z);
                return;
            }
            // Reached when neither pair of opposite edges is both horizontal and antiparallel.
            throw new DhException("Niet op Is2DPiramide getest bij de 2D-element " +
                "constructor van DhGe2DPiramide");
        }

        //Element aan Element van typen met een zelfde structuur kan uitgebreid worden met een Afbeeldinfo
        public DhGe2DPiramide(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) : base(Element, AfbInfo)
        {
        }

        //eigenschappen

        public override string TypeNaam 
        { 
            get 
            {
                return ("2D Piramide");
            }
        }

        public override bool IsPiramideAchtig { get { return true; } }

        public DhGeBasisVlakPlat LokaalStelsel 
        { 
            get 
            {
                return (mLokaalStelsel);
            }
        }
        public DhGePunt Punt1Onder 
        {
            get 
            { 
                return (mPunt1Onder);
            }
        }
        public DhGePunt Punt2Onder 
        { 
            get 
            {
                return (mPunt2Onder);
            }
        }
        public DhGePunt Punt1Boven 
        { 
            get 
            {
                return (mPunt1Boven);
            }
        }
        public DhGePunt Punt2Boven 
        {
            get 
            { 
                return (mPunt2Boven);
            }
        }

        /// <summary>
        /// Global corners are recomputed from the frame on every read, so they follow Transformeer
        /// without separate state.
        /// </summary>
        public DhGePunt GlobaalPunt1Onder 
        {
            get 
            { 
                return (mLokaalStelsel.TransformeerNaarGlobaal(mPunt1Onder));
            }
        }
        public DhGePunt GlobaalPunt2Onder 
        {
            get 
            { 
                return (mLokaalStelsel.TransformeerNaarGlobaal(mPunt2Onder));
            }
        }
        public DhGePunt GlobaalPunt1Boven 
        {
            get 
            {
                return (mLokaalStelsel.TransformeerNaarGlobaal(mPunt1Boven));
            }
        }
        public DhGePunt GlobaalPunt2Boven 
        {
            get 
            { 
                return (mLokaalStelsel.TransformeerNaarGlobaal(mPunt2Boven));
            }
        }

        /// <summary>
        /// Returns the point 100 local units along the frame X axis from the first bottom point. It
        /// lies in the direction of the rotation point used at construction, not necessarily on
        /// that point itself.
        /// </summary>
        public DhGePunt GlobaalRotatiePunt
        {
            get 
            { 
                return (mLokaalStelsel.TransformeerNaarGlobaal(mPunt1Onder + new DhGePunt(100, 0, 0)));
            }
        }

        public bool Gespiegeld
        { 
            get 
            {
                return mGespiegeld; 
            }
            set
            {
                mGespiegeld = value; 
            }
        }

        public override object Copy()
        {
            DhGe2DPiramide Copy = new DhGe2DPiramide(this);
            return Copy;
        }

        /// <summary>
        /// Compares type, frame, the four points, the mirror flag and then inherited state. Each
        /// difference is reported through DoVerschilGevondenFunctie, and comparison stops early
        /// only when that call returns false, so several differences can be collected in
        /// Verschillen.
        /// </summary>
        public override Boolean GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A different type cannot be compared field by field, so the callback's answer becomes
            // the result directly.
            if (!(GeometrieObject is DhGe2DPiramide))
                return (DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen));
            DhGe2DPiramide Cast = GeometrieObject as DhGe2DPiramide;

            if (!mLokaalStelsel.GeometrieEquals(Cast.mLokaalStelsel, Verschillen) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("LokaalStelsel", this), Verschillen))
                return false;

            if (!mPunt1Onder.GeometrieEquals(Cast.mPunt1Onder, Verschillen) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Punt1 onder", this), Verschillen))
                return false;

            if (!mPunt2Onder.GeometrieEquals(Cast.mPunt2Onder, Verschillen) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Punt2 onder", this), Verschillen))
                return false;

            if (!mPunt1Boven.GeometrieEquals(Cast.mPunt1Boven, Verschillen) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Punt1 boven", this), Verschillen))
                return false;

            if (!mPunt2Boven.GeometrieEquals(Cast.mPunt2Boven, Verschillen) &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Punt2 boven", this), Verschillen))
                return false;

            if (mGespiegeld != Cast.mGespiegeld &&
                    !DoVerschilGevondenFunctie(new DhResultaat("Gespiegeld", this), Verschillen))
                return false;

            // When every field here matched or was accepted, the inherited fields decide the
            // result.
            return (base.GeometrieEquals(GeometrieObject, Verschillen));
        }

        /// <summary>
        /// Version 2 layout is: version, frame, bottom points 1 and 2, top points 1 and 2, mirror
        /// flag, then inherited data. Read must consume the same order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            Int32 Versie = 2;
            Bestand.Write(Versie);
            mLokaalStelsel.Write(Bestand);
            mPunt1Onder.Write(Bestand);
            mPunt2Onder.Write(Bestand);
            mPunt1Boven.Write(Bestand);
            mPunt2Boven.Write(Bestand);
            Bestand.Write(mGespiegeld);
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            // Only versions 1 and 2 are accepted; anything else throws before more of the stream
            // is read.
            Int32 Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 2)
                throw new DhException("Versienummer bij lezen van DhGe2DPiramide onjuist");

            // Version 1 streams hold the same fields without the mirror flag. These calls fill the
            // existing frame and point objects created by the constructor.
            if (Versie >= 1)
            {
                mLokaalStelsel.Read(Bestand);
                mPunt1Onder.Read(Bestand);
                mPunt2Onder.Read(Bestand);
                mPunt1Boven.Read(Bestand);
                mPunt2Boven.Read(Bestand);
            }
            if (Versie >= 2)
            {
                mGespiegeld = Bestand.ReadBoolean();
            }
            else
            {
                // Version 1 data gets an unmirrored element.
                mGespiegeld = false;
            }
            // Inherited data comes last in both versions, matching Write.
            if (Versie >= 1)
                base.Read(Bestand);
        }
        /// <summary>
        /// Writes a readable listing of the fields to the console, followed by the inherited dump.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGe2DPiramide");
            Console.Write("Lokaal stelsel: ");
            mLokaalStelsel.Dump();
            Console.Write("Punt 1 onder: ");
            mPunt1Onder.Dump();
            Console.Write("Punt 2 onder: ");
            mPunt2Onder.Dump();
            Console.Write("Punt 1 boven: ");
            mPunt1Boven.Dump();
            Console.Write("Punt 2 boven: ");
            mPunt2Boven.Dump();
            Console.Write("Spiegelvlag: ");
            Console.WriteLine(mGespiegeld);
            base.Dump();
        }
        public override string BoomViewerInfo
        {
            get
            {
                // Builds one line per field group, then appends the inherited text.
                System.Text.StringBuilder InfoStrBldr = new System.Text.StringBuilder();
                InfoStrBldr.Append("Lokaal stelsel: ");
                InfoStrBldr.Append(mLokaalStelsel.BoomViewerInfo);
                InfoStrBldr.AppendLine();
                InfoStrBldr.Append("Punten onder: ");
                InfoStrBldr.Append(mPunt1Onder.BoomViewerInfo);
                InfoStrBldr.Append(" en ");
                InfoStrBldr.Append(mPunt2Onder.BoomViewerInfo);
                InfoStrBldr.AppendLine();
                InfoStrBldr.Append("Punten boven: ");
                InfoStrBldr.Append(mPunt1Boven.BoomViewerInfo);
                InfoStrBldr.Append(" en ");
                InfoStrBldr.Append(mPunt2Boven.BoomViewerInfo);
                InfoStrBldr.AppendLine();
                InfoStrBldr.Append("Gespiegeld: ");
                InfoStrBldr.Append(mGespiegeld);
                InfoStrBldr.AppendLine();
                InfoStrBldr.Append(base.BoomViewerInfo);
                return (InfoStrBldr.ToString());
            }
        }
        /// <summary>
        /// Transforms the frame and lets it report how much its X and Y axes were scaled. Any
        /// reported scale is then applied to the stored local points, e.g. SchaalX 2 turns a local
        /// x of 3 into 6.
        /// </summary>
        public override void Transformeer(DhGeTransformatie Trans)
        {
            double SchaalX = 1;
            double SchaalY = 1;
            mLokaalStelsel.Transformeer(Trans, ref SchaalX, ref SchaalY);
            // Factors within HoekTolerantie of 1 count as unscaled and leave the points untouched.
            if (Math.Abs(SchaalX - 1) > DhGeRichting.HoekTolerantie ||
                    Math.Abs(SchaalY - 1) > DhGeRichting.HoekTolerantie)
            {
                DhGeTransformatie SchaalTrans = new DhGeTransformatie();
                SchaalTrans.SchaalX(SchaalX);
                SchaalTrans.SchaalY(SchaalY);
                // The points are changed in place, so references obtained earlier from Punt1Onder
                // and the other point properties see the new values.
                SchaalTrans.Transformeer(mPunt1Onder);
                SchaalTrans.Transformeer(mPunt2Onder);
                SchaalTrans.Transformeer(mPunt1Boven);
                SchaalTrans.Transformeer(mPunt2Boven);
            }
            // The outline is not rebuilt here; only base.Transformeer runs after the points are
            // updated.
            base.Transformeer(Trans);
        }

        /// <summary>
        /// Returns a parametrised copy and leaves this element unchanged. Global corners are taken
        /// from the old frame, the frame is parametrised over the box of the bottom points, and
        /// each corner is moved by Motor.RekPunt. The results are expressed in the new frame before
        /// the outline is rebuilt.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            DhGe2DPiramide Obj = new DhGe2DPiramide(this);
            if (Obj.HoogteInfo != null)
            {
                // The height info is parametrised against the original frame origin and normal,
                // before the copy's frame is replaced.
                Obj.HoogteInfo.Parametriseer(mLokaalStelsel.Oorsprong, mLokaalStelsel.Normaal, Motor);
            }
            // These global corners must come from the original frame, because the copy's frame
            // changes in the next steps.
            DhGePunt PtOG1 = mLokaalStelsel.NaarGlobaal * mPunt1Onder;
            DhGePunt PtOG2 = mLokaalStelsel.NaarGlobaal * mPunt2Onder;
            DhGePunt PtBG1 = mLokaalStelsel.NaarGlobaal * mPunt1Boven;
            DhGePunt PtBG2 = mLokaalStelsel.NaarGlobaal * mPunt2Boven;
            // The box spans only the two bottom points in local coordinates and is what the frame
            // parametrisation receives.
            DhGeBoundingBox BB = new DhGeBoundingBox(mPunt1Onder, mPunt2Onder);
            Obj.mLokaalStelsel = mLokaalStelsel.Parametriseer(Motor, BB) as DhGeBasisVlakPlat;
            PtOG1 = Motor.RekPunt(PtOG1);
            PtOG2 = Motor.RekPunt(PtOG2);
            PtBG1 = Motor.RekPunt(PtBG1);
            PtBG2 = Motor.RekPunt(PtBG2);
            // Stretched global points are brought back into the new frame, so the stored local
            // points match Obj.mLokaalStelsel.
            Obj.mPunt1Onder = Obj.mLokaalStelsel.NaarLokaal * PtOG1;
            Obj.mPunt2Onder = Obj.mLokaalStelsel.NaarLokaal * PtOG2;
            Obj.mPunt1Boven = Obj.mLokaalStelsel.NaarLokaal * PtBG1;
            Obj.mPunt2Boven = Obj.mLokaalStelsel.NaarLokaal * PtBG2;
            // Same height rule as the point constructor, applied to the copy's HoogteInfo after
            // its parametrisation.
            double OnderHoogte = 0;
            double BovenHoogte = 0;
            if (Obj.HoogteInfo != null)
            {
                if (Obj.HoogteInfo.ElementHoogteVariabel)
                {
                    OnderHoogte = Obj.HoogteInfo.ReferentieHoogte;
                }
                else
                {
                    Obj.HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);
                }
            }
            Obj.MaakVlak(OnderHoogte, OnderHoogte + BovenHoogte);
            return (Obj);
        }

        /// <summary>
        /// Same steps as the other overload for this motor type, except that HoogteInfo is not
        /// parametrised.
        /// </summary>
        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            DhGe2DPiramide Obj = new DhGe2DPiramide(this);
            DhGePunt PtOG1 = mLokaalStelsel.NaarGlobaal * mPunt1Onder;
            DhGePunt PtOG2 = mLokaalStelsel.NaarGlobaal * mPunt2Onder;
            DhGePunt PtBG1 = mLokaalStelsel.NaarGlobaal * mPunt1Boven;
            DhGePunt PtBG2 = mLokaalStelsel.NaarGlobaal * mPunt2Boven;
            DhGeBoundingBox BB = new DhGeBoundingBox(mPunt1Onder, mPunt2Onder);
            Obj.mLokaalStelsel = mLokaalStelsel.Parametriseer(Motor, BB) as DhGeBasisVlakPlat;
            PtOG1 = Motor.RekPunt(PtOG1);
            PtOG2 = Motor.RekPunt(PtOG2);
            PtBG1 = Motor.RekPunt(PtBG1);
            PtBG2 = Motor.RekPunt(PtBG2);
            Obj.mPunt1Onder = Obj.mLokaalStelsel.NaarLokaal * PtOG1;
            Obj.mPunt2Onder = Obj.mLokaalStelsel.NaarLokaal * PtOG2;
            Obj.mPunt1Boven = Obj.mLokaalStelsel.NaarLokaal * PtBG1;
            Obj.mPunt2Boven = Obj.mLokaalStelsel.NaarLokaal * PtBG2;
            double OnderHoogte = 0;
            double BovenHoogte = 0;
            if (Obj.HoogteInfo != null)
            {
                if (Obj.HoogteInfo.ElementHoogteVariabel)
                {
                    OnderHoogte = Obj.HoogteInfo.ReferentieHoogte;
                }
                else
                {
                    Obj.HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);
                }
            }
            Obj.MaakVlak(OnderHoogte, OnderHoogte + BovenHoogte);
            return (Obj);
        }

        /// <summary>
        /// Extrudes between RefHoogte and RefHoogte + Hoogte. If the corners, rotation point and
        /// these heights span three dimensions, the result is a new DhGe3DPiramide built from this
        /// element. Otherwise this element's outline is rebuilt at those heights and the element
        /// itself is returned, changed in place. Either way the list holds one element.
        /// </summary>
        public override DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte)
        {
            DhGeHoogteInfo Hoogtes = new DhGeHoogteInfo(RefHoogte, Hoogte);
            DhGeElementen Resultaat = new DhGeElementen();
            if (DhGe3DPiramide.BepaalDimensie(GlobaalPunt1Onder, GlobaalPunt2Onder, GlobaalPunt1Boven, GlobaalPunt2Boven,
                    GlobaalRotatiePunt, Hoogtes, mLokaalStelsel.Normaal) == 3)
            {
                DhGe3DPiramide Obj3D = new DhGe3DPiramide(this, Hoogtes);
                Resultaat.Add(Obj3D);
            }
            else
            {
                MaakVlak(RefHoogte, RefHoogte + Hoogte);
                Resultaat.Add(this);
            }
            return (Resultaat);
        }

        /// <summary>
        /// Decides whether a face fits the DhGe2DElement constructor. It requires a flat basis
        /// plane, no holes, five outline points with four segments, not all edges horizontal, and
        /// one pair of opposite edges horizontal and antiparallel.
        /// </summary>
        public static Boolean Is2DPiramide(DhGeOppervlak Oppervlak)
        {
            //Basisvlak?
            if (!(Oppervlak.BasisVlak is DhGeBasisVlakPlat))
                return (false);
            //Geen gaten
            if (Oppervlak.Gaten.Count > 0)
                return (false);
            //4 punten
            if (Oppervlak.Buitenkant.PolylijnPunten.Count != 5)
                return (false);
            //4 segmenten
            if (Oppervlak.Buitenkant.GeefSegmentTypes().Count != 4)
                return (false);
            DhGePunten Punten = Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant.PolylijnPunten);
            DhGeRichting Richt1 = new DhGeRichting(Punten[0], Punten[1]);
            DhGeRichting Richt2 = new DhGeRichting(Punten[1], Punten[2]);
            DhGeRichting Richt3 = new DhGeRichting(Punten[2], Punten[3]);
            DhGeRichting Richt4 = new DhGeRichting(Punten[3], Punten[4]);
            // A face whose four edges are all horizontal is rejected.
            if (Math.Abs(Richt1.z) < DhGeRichting.HoekTolerantie && Math.Abs(Richt3.z) < DhGeRichting.HoekTolerantie &&
                    Math.Abs(Richt2.z) < DhGeRichting.HoekTolerantie && Math.Abs(Richt4.z) < DhGeRichting.HoekTolerantie)
                return (false);
            // Edges 0→1 and 2→3 take precedence. When both are horizontal but not antiparallel,
            // the other pair is not tried and the result is false.
            if (Math.Abs(Richt1.z) < DhGeRichting.HoekTolerantie && Math.Abs(Richt3.z) < DhGeRichting.HoekTolerantie)
            {
                if (Richt1.Equals(-Richt3))
                    return (true);
            }
            else if (Math.Abs(Richt2.z) < DhGeRichting.HoekTolerantie && Math.Abs(Richt4.z) < DhGeRichting.HoekTolerantie &&
                    Richt2.Equals(-Richt4))
                return (true);
            return (false);
        }

        /// <summary>
        /// The height direction is the frame normal.
        /// </summary>
        public override DhGeRichting GeefHoogteRichting()
        {
            return (mLokaalStelsel.Normaal);
        }

        /// <summary>
        /// Rebuilds Oppervlak from the local points. Each pair spans an axis-aligned rectangle in
        /// local x and y, the bottom at OnderHoogte and the top at BovenHoogte, and four edges join
        /// matching corners. Flat shapes give degenerate rectangles, so zero-length edges are
        /// skipped, overlapping edges are merged, and the outline is chosen by how many edges
        /// remain.
        /// </summary>
        private void MaakVlak(double OnderHoogte, double BovenHoogte)
        {
            // Corners go around the rectangle. For example, Punt1Onder (0, 0) and Punt2Onder (4,
            // 0) give (0,0), (4,0), (4,0), (0,0), so only two of the four bottom edges are kept
            // and they lie on each other.
            DhGePunt PtOG1 = new DhGePunt(mPunt1Onder.x, mPunt1Onder.y, OnderHoogte);
            DhGePunt PtOG2 = new DhGePunt(mPunt2Onder.x, mPunt1Onder.y, OnderHoogte);
            DhGePunt PtOG3 = new DhGePunt(mPunt2Onder.x, mPunt2Onder.y, OnderHoogte);
            DhGePunt PtOG4 = new DhGePunt(mPunt1Onder.x, mPunt2Onder.y, OnderHoogte);
            DhGePunt PtBG1 = new DhGePunt(mPunt1Boven.x, mPunt1Boven.y, BovenHoogte);
            DhGePunt PtBG2 = new DhGePunt(mPunt2Boven.x, mPunt1Boven.y, BovenHoogte);
            DhGePunt PtBG3 = new DhGePunt(mPunt2Boven.x, mPunt2Boven.y, BovenHoogte);
            DhGePunt PtBG4 = new DhGePunt(mPunt1Boven.x, mPunt2Boven.y, BovenHoogte);
            List<DhGeLijnSegment> Lijnen = new List<DhGeLijnSegment>();
            if (!PtOG1.Equals(PtOG2))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG1, PtOG2);
                Lijnen.Add(Lijn);
            }
            if (!PtOG2.Equals(PtOG3))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG2, PtOG3);
                Lijnen.Add(Lijn);
            }
            if (!PtOG3.Equals(PtOG4))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG3, PtOG4);
                Lijnen.Add(Lijn);
            }
            if (!PtOG4.Equals(PtOG1))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG4, PtOG1);
                Lijnen.Add(Lijn);
            }
            if (!PtBG1.Equals(PtBG2))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtBG1, PtBG2);
                Lijnen.Add(Lijn);
            }
            if (!PtBG2.Equals(PtBG3))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtBG2, PtBG3);
                Lijnen.Add(Lijn);
            }
            if (!PtBG3.Equals(PtBG4))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtBG3, PtBG4);
                Lijnen.Add(Lijn);
            }
            if (!PtBG4.Equals(PtBG1))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtBG4, PtBG1);
                Lijnen.Add(Lijn);
            }
            // These edges join corner k of the bottom rectangle to corner k of the top one.
            if (!PtOG1.Equals(PtBG1))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG1, PtBG1);
                Lijnen.Add(Lijn);
            }
            if (!PtOG2.Equals(PtBG2))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG2, PtBG2);
                Lijnen.Add(Lijn);
            }
            if (!PtOG3.Equals(PtBG3))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG3, PtBG3);
                Lijnen.Add(Lijn);
            }
            if (!PtOG4.Equals(PtBG4))
            {
                DhGeLijnSegment Lijn = new DhGeLijnSegment(PtOG4, PtBG4);
                Lijnen.Add(Lijn);
            }
            // Repeats full passes until no pair merges. After a merge, InxB steps back so the
            // segment that moved into the removed slot is still compared, and the merged segment
            // replaces Lijnen[InxA].
            bool Versmolten = true;
            while (Versmolten)
            {
                Versmolten = false;
                for (int InxA = 0; InxA < Lijnen.Count; InxA++)
                {
                    for (int InxB = InxA + 1; InxB < Lijnen.Count; InxB++)
                    {
                        DhGeLijnSegment Lijn = Lijnen[InxA].Versmelt(Lijnen[InxB]);
                        if (Lijn != null)
                        {
                            Lijnen.RemoveAt(InxB);
                            InxB--;
                            Lijnen[InxA] = Lijn;
                            Versmolten = true;
                        }
                    }
                }
            }
            DhGePunten Punten = new DhGePunten();
            // No edges left means all corners coincide. A small triangle along the frame X and Y
            // axes from that point keeps the polygon non-empty.
            if (Lijnen.Count == 0)
            {
                Punten.Add(PtOG1);
                Punten.Add(PtOG1 + (DhGePunt)mLokaalStelsel.XAs);
                Punten.Add(PtOG1 + (DhGePunt)mLokaalStelsel.XAs + (DhGePunt)mLokaalStelsel.YAs);
            }
            else if (Lijnen.Count == 1)
            {
                // A single edge gets a third point offset from its start by DhGeRichting.YAs(), or
                // by XAs() when the edge runs parallel to Y, so the three points are not
                // collinear.
                Punten.Add(Lijnen[0].BeginPunt);
                Punten.Add(Lijnen[0].EindPunt);
                DhGeRichting RichtLijn1 = Lijnen[0].GeefEindRichting();
                RichtLijn1.Normaliseer();
                DhGeRichting RichtLohoriz;
                if (RichtLijn1.IsParallel(DhGeRichting.YAs()))
                {
                    RichtLohoriz = DhGeRichting.XAs();
                }
                else
                {
                    RichtLohoriz = DhGeRichting.YAs();
                }
                Punten.Add(Lijnen[0].BeginPunt + (DhGePunt)RichtLohoriz);
            }
            else if (Lijnen.Count <= 3)
            {
                // Two or three edges give a triangle: the first edge's ends plus the end of the
                // second edge that is not shared with the first.
                Punten.Add(Lijnen[0].BeginPunt);
                Punten.Add(Lijnen[0].EindPunt);
                DhGePunt Punt = Lijnen[1].BeginPunt;
                if (Punt.Equals(Lijnen[0].BeginPunt) || Punt.Equals(Lijnen[0].EindPunt))
                    Punt = Lijnen[1].EindPunt;
                Punten.Add(Punt);
            }
            else if (Lijnen.Count == 4)
            {
                // Four edges: take the first edge's ends, then the ends of the first later edge
                // that shares no endpoint with it, i.e. the opposite side.
                Punten.Add(Lijnen[0].BeginPunt);
                Punten.Add(Lijnen[0].EindPunt);
                int InxB = 1;
                bool Found = false;
                while (!Found && InxB < 4)
                {
                    if (Lijnen[InxB].BeginPunt.Equals(Lijnen[0].BeginPunt) || Lijnen[InxB].BeginPunt.Equals(Lijnen[0].EindPunt) ||
                        Lijnen[InxB].EindPunt.Equals(Lijnen[0].BeginPunt) || Lijnen[InxB].EindPunt.Equals(Lijnen[0].EindPunt))
                        InxB++;
                    else
                        Found = true;
                }
                Punten.Add(Lijnen[InxB].BeginPunt);
                Punten.Add(Lijnen[InxB].EindPunt);
                DhGeLijnSegment LijnD1 = new DhGeLijnSegment(Punten[0], Punten[1]);
                DhGeLijnSegment LijnD2 = new DhGeLijnSegment(Punten[2], Punten[3]);
                // If the first and opposite edges intersect, points 1 and 2 swap; otherwise, if
                // segments 1→2 and 3→0 cross, points 2 and 3 swap. Example: (0,0)-(4,0) with
                // (0,2)-(4,2) gives a crossing 1→2 and 3→0, and the swap yields (0,0), (4,0),
                // (4,2), (0,2).
                if (LijnD1.Snij(LijnD2).Count > 0)
                {
                    DhGePunt PuntTemp = Punten[1];
                    Punten[1] = Punten[2];
                    Punten[2] = PuntTemp;
                }
                else
                {
                    LijnD1 = new DhGeLijnSegment(Punten[1], Punten[2]);
                    LijnD2 = new DhGeLijnSegment(Punten[3], Punten[0]);
                    if (LijnD1.Snij(LijnD2).Count > 0)
                    {
                        DhGePunt PuntTemp = Punten[2];
                        Punten[2] = Punten[3];
                        Punten[3] = PuntTemp;
                    }
                }
            }
            else
            {
                // Five or more edges: only edges whose two ends both lie on the sides of their
                // common bounding box in local x or y are kept. The kept edges are then chained
                // end to end into a point list.
                DhGeBoundingBox BB = new DhGeBoundingBox();
                for (int InxA = 0; InxA < Lijnen.Count; InxA++)
                {
                    BB += Lijnen[InxA].BerekenBoundingBox();
                }
                //Verwijder lijnen op het midden
                for (int InxA = Lijnen.Count - 1; InxA >= 0; InxA--)
                {
                    Boolean Verwijder = false;
                    // An end counts as on the box when its x is within PuntTolerantie of XMin or
                    // XMax, or its y is within PuntTolerantie of YMin or YMax. Edges where this
                    // flag stays false are removed.
                    if (Math.Abs(Lijnen[InxA].BeginPunt.x - BB.XMin) < DhGePunt.PuntTolerantie ||
                        Math.Abs(Lijnen[InxA].BeginPunt.x - BB.XMax) < DhGePunt.PuntTolerantie ||
                        Math.Abs(Lijnen[InxA].BeginPunt.y - BB.YMin) < DhGePunt.PuntTolerantie ||
                        Math.Abs(Lijnen[InxA].BeginPunt.y - BB.YMax) < DhGePunt.PuntTolerantie)
                    {
                        if (Math.Abs(Lijnen[InxA].EindPunt.x - BB.XMin) < DhGePunt.PuntTolerantie ||
                            Math.Abs(Lijnen[InxA].EindPunt.x - BB.XMax) < DhGePunt.PuntTolerantie ||
                            Math.Abs(Lijnen[InxA].EindPunt.y - BB.YMin) < DhGePunt.PuntTolerantie ||
                            Math.Abs(Lijnen[InxA].EindPunt.y - BB.YMax) < DhGePunt.PuntTolerantie)
                        {
                            Verwijder = true;
                        }
                    }
                    if (!Verwijder)
                        Lijnen.RemoveAt(InxA);
                }
                // The chain starts with the first edge. Each step appends the far end of an edge
                // that touches the last point and removes that edge.
                Punten.Add(Lijnen[0].BeginPunt);
                Punten.Add(Lijnen[0].EindPunt);
                Lijnen.RemoveAt(0);
                while (Lijnen.Count > 0)
                {
                    int InxA = 0;
                    bool Found = false;
                    while (InxA < Lijnen.Count && !Found)
                    {
                        if (Lijnen[InxA].BeginPunt.Equals(Punten.Last))
                        {
                            Found = true;
                            Punten.Add(Lijnen[InxA].EindPunt);
                        }
                        else if (Lijnen[InxA].EindPunt.Equals(Punten.Last))
                        {
                            Found = true;
                            Punten.Add(Lijnen[InxA].BeginPunt);
                        }
                        if (Found)
                            Lijnen.RemoveAt(InxA);
                        else
                            InxA++;
                    }
                    // When no edge touches the last point, a closed chain ends the walk by
                    // dropping the unused edges. An open chain loses its last point, and the
                    // search continues from the point before it.
                    if (!Found)
                    {
                        //Polygoon gesloten ?
                        if (Punten[0].Equals(Punten.Last))
                            Lijnen.Clear();
                        else
                            Punten.RemoveLast();
                    }
                }
            }
            // The local points are moved into global coordinates in place before the polygon is
            // made.
            mLokaalStelsel.NaarGlobaal.Transformeer(Punten);
            DhGePolygoon Polygoon = new DhGePolygoon(Punten);
            // The polygon is closed and wrapped in a new DhGeOppervlak that replaces the element's
            // current surface.
            Polygoon.Sluit();
            DhGeOppervlak Opp = new DhGeOppervlak(Polygoon);
            Oppervlak = Opp;
        }
    }
}
