/*
 * Models a 3D extrusion as four parts: a base surface, a path polyline, a base point and an X
 * direction. It builds its outer shell as a start cap, side faces swept along a line segment for
 * the outline and for each hole, and an end cap. The surface-based constructor builds in the
 * plane's local coordinates and then maps the result to global ones. Copy, GeometrieEquals, Write,
 * Read, Dump and BoomViewerInfo all handle the fields in the order Basis, Pad, BasisPunt, XAs and
 * then defer to the base class, so Read depends on that exact order from Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
    //============================================================================
    // Class DhGe3DExtrusie
    //============================================================================
    /// <summary>
    /// Class DhGe3DExtrusie representeert een 3D Extrusie element
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6A6F4AEE-07DD-40F3-9DE3-5DCEEA72200F")]
    public class DhGe3DExtrusie : DhGe3DElement, IDhGeometrie.IDhGe3DExtrusie
    //============================================================================
    {
        /// <summary>
        /// Base profile; MaakExtrusie stores the passed surface itself here, while the caps get
        /// shifted copies of its outline and holes.
        /// </summary>
        private DhGeOppervlak mBasis;
        private DhGePolylijn mPad;
        /// <summary>
        /// Point of the profile that is moved onto the path's start and end points; it is also the
        /// mirror reference in Transformeer.
        /// </summary>
        private DhGePunt mBasisPunt;
        /// <summary>
        /// Direction used as the cap planes' X axis; MaakExtrusie normalises it.
        /// </summary>
        private DhGeRichting mXAs;

        //-------------------
        public DhGe3DExtrusie()
        //-------------------
        {
            // The parts are created empty because Read fills existing objects through their own
            // Read methods rather than assigning new ones.
            mBasis = new DhGeOppervlak();
            mPad = new DhGePolylijn();
            mBasisPunt = new DhGePunt();
            mXAs = DhGeRichting.XAs();
        }

        //---------------------------------------------------------
        public DhGe3DExtrusie(DhGe3DExtrusie Object) : base(Object)
        //---------------------------------------------------------
        {
            // Each part is taken through its own Copy instead of assigning the other object's
            // reference; the Copy method of this class relies on this constructor.
            mBasis = (DhGeOppervlak)Object.mBasis.Copy();
            mPad = (DhGePolylijn)Object.mPad.Copy();
            mBasisPunt = (DhGePunt)Object.mBasisPunt.Copy();
            mXAs = (DhGeRichting)Object.mXAs.Copy();
        }

        //-----------------------------------------------------------
        public DhGe3DExtrusie(DhGeOppervlak Basis, DhGePunt BasisPunt, DhGeLijnSegment Lijn, DhGeRichting XRichting)
        //-----------------------------------------------------------
        {
            // Precondition: the base surface must lie on a DhGeBasisVlakPlat, otherwise the
            // as-cast gives null and the next line fails.
            DhGeBasisVlakPlat Vlak = Basis.BasisVlak as DhGeBasisVlakPlat;
            // The transformation is read before MaakExtrusie, which replaces the fields with the
            // passed objects.
            DhGeTransformatie Trans = Vlak.NaarGlobaal;

            MaakExtrusie(Basis, BasisPunt, Lijn, XRichting);

            // Building happens in local coordinates first, and only the finished extrusion is
            // moved to global coordinates.
            Transformeer(Trans);
        }

        //------------------------------------------------------------------------
        public DhGe3DExtrusie(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) :
            base(Element, AfbInfo)
        //------------------------------------------------------------------------
        {
        }

        //---------------------------------------------------------------
        public override string TypeNaam
        //---------------------------------------------------------------
        {
            get { return "3D Extrusie element"; }
        }

        //---------------------------------------------------------------
        public DhGeOppervlak Basis
        //---------------------------------------------------------------
        {
            get
            {
                return mBasis;
            }
        }

        //---------------------------------------------------------------
        public DhGePolylijn Pad
        //---------------------------------------------------------------
        {
            get
            {
                return mPad;
            }
        }

        //---------------------------------------------------------------
        public DhGePunt BasisPunt
        //---------------------------------------------------------------
        {
            get
            {
                return mBasisPunt;
            }
        }

        //---------------------------------------------------------------
        public DhGeRichting XAs
        //---------------------------------------------------------------
        {
            get
            {
                return mXAs;
            }
        }

        //---------------------
        public override object Copy()
        //---------------------
        {
            // Duplicates through the copy constructor, so the fields and base-class data are
            // carried over.
            return new DhGe3DExtrusie(this);
        }

        //-----------------------------------------------------------
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        //-----------------------------------------------------------
        {
            // A different element type is reported as an "Elementtype" difference, and the result
            // of DoVerschilGevondenFunctie is returned.
            if (!(GeometrieObject is DhGe3DExtrusie))
            {
                return DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
            }

            DhGe3DExtrusie DD = GeometrieObject as DhGe3DExtrusie;

            // Each differing part is recorded under its own name; the method stops only when
            // DoVerschilGevondenFunctie returns false, otherwise it keeps comparing so several
            // differences can be collected.
            if (!mBasis.GeometrieEquals(DD.mBasis, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Basis", this), Verschillen)) return false;

            if (!mPad.GeometrieEquals(DD.mPad, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Pad", this), Verschillen)) return false;

            if (!mBasisPunt.GeometrieEquals(DD.mBasisPunt, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("BasisPunt", this), Verschillen)) return false;

            if (!mXAs.GeometrieEquals(DD.mXAs, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("X-as", this), Verschillen)) return false;

            // Reached only when no earlier check stopped the comparison; the base-class data is
            // compared last.
            return base.GeometrieEquals(GeometrieObject, Verschillen);
        }

        //---------------------------------------------
        public override void Write(BinaryWriter Bestand)
        //---------------------------------------------
        {
            // The version is written first so that Read can reject data in an unknown layout.
            int Versie = 1;
            Bestand.Write(Versie);
            mBasis.Write(Bestand);
            mPad.Write(Bestand);
            mBasisPunt.Write(Bestand);
            mXAs.Write(Bestand);
            // The base data comes after the four parts; Read must follow this same order.
            base.Write(Bestand);
        }

        //--------------------------------------------
        public override void Read(BinaryReader Bestand)
        //--------------------------------------------
        {
            int Versie =  Bestand.ReadInt32();

            // Only version 1 is accepted; for example, 0 or 2 throws before any part is read.
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhGe3DExtrusie onjuist"); 
            }

            // The parts are read into the existing objects in the order Write stored them.
            mBasis.Read(Bestand);
            mPad.Read(Bestand);
            mBasisPunt.Read(Bestand);
            mXAs.Read(Bestand);
            base.Read(Bestand);
        }

        //-------------------------------------------------------
        public override void Dump()
        //-------------------------------------------------------
        {
            // Prints a labelled line for each part, followed by the base-class dump.
            Console.Write("Object: ");
            Console.WriteLine("DhGe3DExtrusie");

            Console.Write("Basis oppervlak: ");
            mBasis.Dump();
            Console.Write("Pad: ");
            mPad.Dump();
            Console.Write("Basis punt: ");
            mBasisPunt.Dump();
            Console.Write("X-richting: ");
            mXAs.Dump();
            base.Dump();
        }

        //-----------------------------------------------------
        public override string BoomViewerInfo
        //-----------------------------------------------------
        {
            get
            {
                // Builds one labelled line for each part and appends the base-class text last.
                StringBuilder sb = new StringBuilder();

                sb.Append("Basis oppervlak: ");
                sb.Append(mBasis.BoomViewerInfo);
                sb.AppendLine();

                sb.Append("Pad: ");
                sb.Append(mPad.BoomViewerInfo);
                sb.AppendLine();

                sb.Append("Basis punt: ");
                sb.Append(mBasisPunt.BoomViewerInfo);
                sb.AppendLine();

                sb.Append("XAs: ");
                sb.Append(mXAs.BoomViewerInfo);
                sb.AppendLine();

                sb.Append(base.BoomViewerInfo);

                return sb.ToString();
            }
        }

        //----------------------------------------------------------
        public override void Transformeer(DhGeTransformatie Trans)
        //----------------------------------------------------------
        {
            // The path and the X direction are moved directly with the given transformation.
            mPad.Transformeer(Trans);
            Trans.Transformeer(mXAs);
            // With a mirroring transformation, the profile outline is not passed through Trans.
            // Instead it is mirrored with SpiegelX relative to the base point, and the plane's
            // orientation flag is inverted.
            if (Trans.IsSpiegeling())
            {
                DhGeTransformatie SpiegelTransformatie = new DhGeTransformatie();

                SpiegelTransformatie .SpiegelX(0, mBasisPunt);
                mBasis.Buitenkant.Transformeer(SpiegelTransformatie);

                // Flipping IsRechtsDraaiend records that the profile's orientation changed through
                // the mirror.
                mBasis.BasisVlak.IsRechtsDraaiend = !mBasis.BasisVlak.IsRechtsDraaiend;
            }

            // The base class then transforms its own data.
            base.Transformeer(Trans);
        }

        //------------------------------------------------------------
        public void MaakExtrusie(DhGeOppervlak Basis, DhGePunt BasisPunt,
            DhGeLijnSegment Lijn, DhGeRichting XRichting)
        //------------------------------------------------------------
        {
            // The passed objects are stored themselves, not copies, so Basis, BasisPunt and
            // XRichting are shared with the caller.
            mBasis = Basis;
            mPad = new DhGePolylijn(Lijn);
            mBasisPunt = BasisPunt;
            mXAs = XRichting;
            mXAs.Normaliseer();

            DhGeOppervlakken Oppervlakken = new DhGeOppervlakken();
            // The caps' Y axis is the result of UitProduct between the path's start direction and
            // XRichting.
            DhGeRichting YAs = Lijn.GeefStartRichting().UitProduct(XRichting);
            // The start cap's plane has its origin at the line's start point, with XRichting and
            // YAs as its axes.
            DhGeOppervlak VlakBegin = new DhGeOppervlak(new DhGeBasisVlakPlat(XRichting,
                YAs, Lijn.BeginPunt));
            // Shifting by -BasisPunt puts the base point at the cap plane's origin. For example,
            // base point (2,3) and outline point (5,3) give the local point (3,0).
            DhGeTransformatie Trans = new DhGeTransformatie();
            Trans.Verplaats(-mBasisPunt);
            // The shift is applied to copies, so the outline and holes of Basis keep their
            // original coordinates.
            VlakBegin.Buitenkant = (DhGePolygoon)Basis.Buitenkant.Copy();
            VlakBegin.Buitenkant.Transformeer(Trans);

            VlakBegin.Gaten = (DhGePolygonen)Basis.Gaten.Copy();
            VlakBegin.Gaten.Transformeer(Trans);
            Oppervlakken.Add(VlakBegin);

            // The side faces of the outer outline are built from the same shift, the line and the
            // normalised X direction.
            DhGeOppervlakken LaatsteOpp = Basis.Buitenkant.MaakExtrusie(Trans, Lijn, mXAs);
            Oppervlakken.AddRange(LaatsteOpp);

            // Each hole adds its own side faces; a profile without holes adds none here.
            for (int i = 0; i < Basis.Gaten.Count; i++)
            {
                DhGeOppervlakken Gat = Basis.Gaten[i].MaakExtrusie(Trans, Lijn, mXAs);
                Oppervlakken.AddRange(Gat);
            }

            // The end cap starts as a copy of the start cap; only its plane is replaced, moving
            // the origin to the line's end point.
            DhGeOppervlak VlakEind = new DhGeOppervlak(VlakBegin);
            DhGeBasisVlakPlat Vlak = new DhGeBasisVlakPlat(XRichting, YAs, Lijn.EindPunt);
            VlakEind.BasisVlak = Vlak;
            Oppervlakken.Add(VlakEind);

            // The shell's surface list is replaced in the order: start cap, outline sides, hole
            // sides, end cap.
            Buitenkant.Oppervlakken = Oppervlakken;
        }
    }
}
