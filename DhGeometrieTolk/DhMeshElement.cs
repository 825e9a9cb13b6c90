using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace DhGeometrieTolk
{
    /// <summary>
    /// Mesh element with a bounding box derived from its mesh. Operations it does not support throw
    /// InvalidOperationException or do nothing.
    /// </summary>
    public sealed class DhMeshElement : DhGeElement    
    {

        /// <summary>
        /// Set in every constructor and replaced on Transformeer. Because the constructors reject a
        /// null mesh, it is never null.
        /// </summary>
        private BasicMesh mMesh;
        /// <summary>
        /// This is the element's own style. It is null after the Guid constructor, unless it is set
        /// later.
        /// </summary>
        private DhGeTekenStijl mTekenStijl;

        public BasicMesh Mesh
        {
            get { return mMesh; }
        }

        /// <summary>
        /// The box is only derived from the mesh. Setting it from outside always throws, and the
        /// constructors and Transformeer assign it through the base property.
        /// </summary>
        public override DhGeBoundingBox BoundingBox
        {
            get { return base.BoundingBox; }
            set { throw new InvalidOperationException();  }
        }

        public DhGeTekenStijl TekenStijl
        {
            get { return mTekenStijl; }
            set { mTekenStijl = value; }
        }

        public override string TypeNaam
        {
            get { return "Mesh element"; }
        }

        public override string BoomViewerInfo
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Is gereserveerd voor gebruik vanuit DhWaveFrontOBJtolk door middel toegang -internal- achteraf toe te kennen.
        /// </summary>
        /// <param name="Mesh">Mesh van waaruit het Mesh-element wordt opgebouwd.</param>
        /// <param name="StijlObjectId">ObjectId van de tekenstijl.</param>
        /// <param name="SchaalSet">Eventueel meegegeven schaalset. Zo niet dan standaardschaalset.</param>
        internal DhMeshElement(BasicMesh Mesh, Guid StijlObjectId, DhGeSchaalSet SchaalSet = null)
        {
            // The string goes into the paramName slot of ArgumentNullException.
            if(Mesh == null) throw new ArgumentNullException("Geen mesh aangeleverd.");
            
            // Kopie van mesh met zo min mogelijk transformaties (x100)
            mMesh = Mesh.GetCourant();

            // De boundingbox van de huidige mesh
            // Bestaat uit tuples van (XMin, XMax, YMin, YMax, ZMin, ZMax)
            base.BoundingBox = new DhGeBoundingBox(mMesh.XMin, mMesh.XMax, mMesh.YMin, mMesh.YMax, mMesh.ZMin, mMesh.ZMax);

            // Als er geen schaalset is meegegeven, standaard nemen ...
            base.SchaalSet = SchaalSet ?? new DhGeSchaalSet(true);

            // This constructor sets only the style id and leaves TekenStijl null. Copy relies on
            // this and copies a style afterwards when there is one.
            base.StijlObjectId = StijlObjectId;
        }

        /// <summary>
        /// Is gereserveerd voor gebruik vanuit DhWaveFrontOBJ-tolk door middel van toegang -internal- achteraf toe te kennen.
        /// </summary>
        /// <param name="Mesh">Mesh waarop dit element zal worden gebaseerd. Wordt automatisch geclonded.</param>
        /// <param name="TekenStijl">Tekenstijl van de -meerdere- textures. Wordt automatisch geclonded.</param>
        /// <param name="SchaalSet">Eventueel meegegeven schaalset. Zo niet dan standaardschaalset.</param>
        internal DhMeshElement(BasicMesh Mesh, DhGeTekenStijl TekenStijl, DhGeSchaalSet SchaalSet = null)
        {
            // The string goes into the paramName slot of ArgumentNullException.
            if(Mesh == null) throw new ArgumentNullException("Geen mesh aangeleverd.");
            // A style is required here, because this element carries its own TekenStijl.
            if(TekenStijl == null) throw new ArgumentNullException("Geen tekenstijl aangeleverd.");
            
            // Kopie van mesh met zo min mogelijk transformaties (x100)
            mMesh = Mesh.GetCourant();

            // De boundingbox van de huidige mesh
            // Bestaat uit tuples van (XMin, XMax, YMin, YMax, ZMin, ZMax)
            base.BoundingBox = new DhGeBoundingBox(mMesh.XMin, mMesh.XMax, mMesh.YMin, mMesh.YMax, mMesh.ZMin, mMesh.ZMax);

            // Als er geen schaalset is meegegeven, standaard nemen ...
            base.SchaalSet = SchaalSet ?? new DhGeSchaalSet(true);
            
            // The reference is stored as given, without a copy. Later changes to the passed style
            // therefore show up in this element.
            mTekenStijl = TekenStijl;
        }

        /// <summary>
        /// Builds a style from a single solid colour, without a StijlObjectId.
        /// </summary>
        internal DhMeshElement(BasicMesh Mesh, Color Kleur, DhGeSchaalSet SchaalSet = null)
        {
            if(Mesh == null) throw new ArgumentNullException("Geen mesh aangeleverd.");
            
            // Kopie van mesh met zo min mogelijk transformaties (x100)
            mMesh = Mesh.GetCourant();

            // De boundingbox van de huidige mesh
            // Bestaat uit tuples van (XMin, XMax, YMin, YMax, ZMin, ZMax)
            base.BoundingBox = new DhGeBoundingBox(mMesh.XMin, mMesh.XMax, mMesh.YMin, mMesh.YMax, mMesh.ZMin, mMesh.ZMax);

            // Als er geen schaalset is meegegeven, standaard nemen ...
            base.SchaalSet = SchaalSet ?? new DhGeSchaalSet(true);
            
            // Tekenstijl maken die uit de kleur bestaat met de gevraagde schaalset ...
            DhGeTekenStijl Stijl = new DhGeTekenStijl();
            // The colour surface gets a copy of the element's scale set, so the two do not share
            // one instance.
            Stijl.VlakStijl.Add(new DhGeVlakMassief(Kleur, new DhGeSchaalSet(base.SchaalSet)));

            // Tekenstijl in dit element vastleggen ...
            mTekenStijl = Stijl;
        }

        public override object Copy()
        {
            // The copy goes through the Guid constructor, which calls GetCourant on the copied
            // mesh again, and it gets its own copy of the scale set.
            DhMeshElement Resultaat = new DhMeshElement(mMesh.Copy(), base.StijlObjectId, new DhGeSchaalSet(base.SchaalSet));
            // The style is copied as a new object, so the copy and the original do not share a
            // TekenStijl.
            if(mTekenStijl != null) Resultaat.TekenStijl = new DhGeTekenStijl(mTekenStijl);   // Evt. eigen stijl meekopieren
            return Resultaat;
        }

        public override Boolean OverlaptBox(DhGeBoundingBox Box)
        {
            if(Box == null) throw new ArgumentNullException("Geen bounding box aangeleverd.");
            // The test is done on bounding boxes only, so it can report an overlap where the mesh
            // itself does not touch the box.
            return this.BoundingBox.Overlapt(Box);        // Ervan uitgaande dat een intersectie van de boundingboxes wel opgaat ...
        }

        public override void Transformeer(DhGeTransformatie Trans)
        {
            if (Trans == null) throw new ArgumentNullException("Geen transformatie aangeleverd.");
            // The identity transformation is skipped, so the mesh is not rebuilt and the bounding
            // box keeps its value.
            if(Trans.IsStandaard) return;       // Overslaan bij een identieke ...

            // Mesh hergeneren aan de hand van een andere transform, bounding box herstellen
            Double[] mt = { Trans.GeefVeld(0, 0), Trans.GeefVeld(1, 0), Trans.GeefVeld(2, 0), Trans.GeefVeld(3, 0)
                          , Trans.GeefVeld(0, 1), Trans.GeefVeld(1, 1), Trans.GeefVeld(2, 1), Trans.GeefVeld(3, 1)
                          , Trans.GeefVeld(0, 2), Trans.GeefVeld(1, 2), Trans.GeefVeld(2, 2), Trans.GeefVeld(3, 2)
                          , Trans.GeefVeld(0, 3), Trans.GeefVeld(1, 3), Trans.GeefVeld(2, 3), Trans.GeefVeld(3, 3) };
            // The matrix is filled from GeefVeld(i, j) with i as the inner index, in the order
            // Transformeer on the mesh expects. Changing that order transposes the matrix.
            mMesh       = mMesh.Transformeer(mt);

            // The box is rebuilt after the transformation, because rotation or scaling changes the
            // extents.
            base.BoundingBox = new DhGeBoundingBox(mMesh.XMin, mMesh.XMax, mMesh.YMin, mMesh.YMax, mMesh.ZMin, mMesh.ZMax);

        }

        public override string ToString()
        {
            // The format gives min and max per axis to two decimals, followed by the range of that
            // axis.
            String SMin = String.Format("Bounding box X [{0:F2}, {1:F2}] ({2}), Y [{3:F2}, {4:F2}] ({5}), Z [{6:F2}, {7:F2}] ({8})",
                                        mMesh.XMin, mMesh.XMax, mMesh.XBereik,
                                        mMesh.YMin, mMesh.YMax, mMesh.YBereik,
                                        mMesh.ZMin, mMesh.ZMax, mMesh.ZBereik);

            // "N" writes the Guid as 32 hexadecimal digits without hyphens.
            String Stijl = "StijlObjectId " + StijlObjectId.ToString("N") + "; Tekenstijl-override " +
                            (mTekenStijl != null ? "\"" + mTekenStijl.Naam + "\"" : "<geen>");
                            
            // The "geen " texts include their trailing space so that the sentence reads correctly
            // when a feature is missing.
            return String.Format("Mesh: {0} faces; Heeft {1}normalen; Heeft {2}textuurcoordinaten; Heeft {3}tangenten; {4}; {5}",
                                 mMesh.FaceCount, mMesh.HeeftNormaal ? String.Empty : "geen ", mMesh.HeeftTextuurCoor ? String.Empty : "geen ", mMesh.HeeftTangent ? String.Empty : "geen ",  
                                 SMin, Stijl);
        }

        public override void Dump()
        {
            // Writes without a newline, so whatever the base Dump prints follows on the same line.
            Console.Write(this.ToString());
            base.Dump();
        }

        #region "Niet geïmplementeerde functies"

        public override void Blob2Geo(byte[] blob)
        {
            throw new InvalidOperationException();
        }

        public override void ClearCurrency()
        {
            /* Doe niets ...*/
        }

        /// <summary>
        /// Returns null instead of throwing, so callers must allow a missing result.
        /// </summary>
        public override DhGeElement DeelObleroKlapUit(DhGeObleroKlapStatus KlapStatus,  DhGeRichting HoogteRichting)
        {
            return null;
        }

        public override DhGeElementen GeefVerschil(DhGe0DElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }
        public override DhGeElementen GeefVerschil(DhGe1DElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }
        public override DhGeElementen GeefVerschil(DhGe2DElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }
        public override DhGeElementen GeefVerschil(DhGe3DElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElementen GeefVerschil(DhGeElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElementen GeefVerschil(DhGeElementen AfTeTrekken)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElementen GeefVerschil(DhGeMaatElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElementen GeefVerschil(DhGeTekstElement AfTeTrekken)
        {
            throw new InvalidOperationException();
        }

        public override byte[] Geo2Blob()
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Always reports a difference and adds nothing to Verschillen.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            return false;
        }

        public override DhGeElementen KapAf(DhGeBasisVlakPlat Vlak)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte)
        {
            throw new InvalidOperationException();
        }

        public override DhGeGeometrie NaarDhg()
        {
            throw new InvalidOperationException();
        }

        public override void OverschrijfPlaatsing(DhGeModelPlaatsing Plaatsing,  IDhGeModelDefinitie ModelDefinitie,
                                                  DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
        {
            /* Doe niets ... */
        }

        public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
        {
            throw new InvalidOperationException();
        }

        public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
        {
            throw new InvalidOperationException();
        }

        public override void Read(string BestandsNaam)
        {
            throw new InvalidOperationException();
        }

        public override void Read(BinaryReader Bestand)
        {
            throw new InvalidOperationException();
        }

        public override void ReadCompact(BinaryReader Bestand)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGe0DElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGe1DElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGe2DElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGe3DElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGeElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGeElementen Elementen)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGeMaatElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void SnijEnSplits(DhGeTekstElement AnderElement)
        {
            throw new InvalidOperationException();
        }

        public override void VerwerkAfrondingen(DhGeParameterMotor Motor)
        {
            throw new InvalidOperationException();
        }

        public override void Write(string BestandsNaam)
        {
            throw new InvalidOperationException();
        }

        public override void Write(BinaryWriter Bestand)
        {
            throw new InvalidOperationException();
        }

        public override void WriteCompact(BinaryWriter Bestand)
        {
            throw new InvalidOperationException();
        }

        public override void XmlRead(XmlNode Node)
        {
            throw new InvalidOperationException();
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            throw new InvalidOperationException();
        }

        public override void ZoekTekstParameters(List<string> TekstParameters)
        {
            /* Doe niets ... */
        }
        #endregion

    }
}
