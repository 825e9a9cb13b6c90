/*
 * Holds a three-dimensional grid of NX by NY by NZ lines with its spacings, its faces
 * (constructies) indexed by normal direction, its edges (knooplijnen) indexed by direction, its
 * cells, and the construction groups, cell groups and sub-grid relations attached to them. Setting
 * NX, NY or NZ resizes the spacings, edges, faces and cells together, keeping objects whose
 * indices still fit and creating the missing ones, with standard groups for faces and cells.
 * Neighbour queries convert between cells, faces and edges by index arithmetic on these jagged
 * arrays. The grid is loaded and saved either as XML or through a database model, and each loader
 * fills the arrays first and then relinks construction groups by name.
 */
using DorviNo;
using DhGeometrie;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DhStramien
{
    /// <summary>
    /// Derives from LorsaLin.DhBasisObject and overrides its XmlWrite and XmlRead; the ObjectId
    /// that both of them use comes from the base class.
    /// </summary>
    public class DhStramienObject : LorsaLin.DhBasisObject
    {
        private string mNaam;
        /// <summary>
        /// Number of grid lines along X; the other sizes follow from it: NX-1 spacings and cells
        /// along X, and NX positions for X-normal faces and for Y and Z edges.
        /// </summary>
        private int mNX;
        /// <summary>
        /// Number of grid lines along Y, with the same role along Y as mNX has along X.
        /// </summary>
        private int mNY;
        private int mNZ;
        /// <summary>
        /// Origin and angle of the grid, filled from the model items 'nulpunt' and 'hoek' in
        /// LeesUitModel and written back to them in SchrijfNaarModel.
        /// </summary>
        private DhStramienPlaatsingOnafhankelijk mPlaatsing;
        /// <summary>
        /// Each entry is the distance between two consecutive X lines; MaatTot adds them up to turn
        /// a line index into a coordinate.
        /// </summary>
        private List<DhStramienMaat> mMatenX;    // lengte NX-1
        private List<DhStramienMaat> mMatenY;    // lengte NY-1
        private List<DhStramienMaat> mMatenZ;    // lengte NZ-1
        /// <summary>
        /// Parameter set the spacings are computed from when BerekenMaten gets null; whenever it is
        /// replaced, its Ouder is pointed back at this grid.
        /// </summary>
        private DhStramienParameters mParameters;
        /// <summary>
        /// Faces perpendicular to X, shaped [NX][NY-1][NZ-1]: one for each X line and each Y-Z cell
        /// span.
        /// </summary>
        private List<List<List<DhStramienConstructie>>> mConstructiesX; // eerste index is vanX!
        /// <summary>
        /// Faces perpendicular to Y, shaped [NX-1][NY][NZ-1].
        /// </summary>
        private List<List<List<DhStramienConstructie>>> mConstructiesY; // eerste index is vanX!
        /// <summary>
        /// Faces perpendicular to Z, shaped [NX-1][NY-1][NZ].
        /// </summary>
        private List<List<List<DhStramienConstructie>>> mConstructiesZ; // eerste index is vanX!
        /// <summary>
        /// Edges running along X, shaped [NX-1][NY][NZ]: one for each X spacing at each crossing of
        /// a Y line and a Z line.
        /// </summary>
        private List<List<List<DhStramienKnooplijn>>> mKnooplijnenX; // eerste index is vanX!
        /// <summary>
        /// Edges running along Y, shaped [NX][NY-1][NZ].
        /// </summary>
        private List<List<List<DhStramienKnooplijn>>> mKnooplijnenY; // eerste index is vanX!
        /// <summary>
        /// Edges running along Z, shaped [NX][NY][NZ-1].
        /// </summary>
        private List<List<List<DhStramienKnooplijn>>> mKnooplijnenZ; // eerste index is vanX!
        /// <summary>
        /// Cells, shaped [NX-1][NY-1][NZ-1]; cell (i,j,k) spans lines i..i+1, j..j+1 and k..k+1,
        /// and the neighbour queries rely on that.
        /// </summary>
        private List<List<List<DhStramienCel>>> mCellen; // eerste index is vanX!

        /// <summary>
        /// Construction groups, shared by reference among the faces that belong to them; a lookup
        /// by name takes the first match.
        /// </summary>
        private List<DhStramienConstructieGroep> mConstructieGroepen;
        /// <summary>
        /// Cell groups; the cells of a group decide the box that GeefDefaultCelGroepPlaatsing
        /// computes for it.
        /// </summary>
        private List<DhStramienCelGroep> mCelGroepen;
        /// <summary>
        /// Relations to sub-grids; SchrijfSubstramienenNaarModel writes and prunes them by name.
        /// </summary>
        private List<DhSubstramienRelatie> mSubstramienRelaties;

        /// <summary>
        /// Database part object the grid is stored in. It stays null until the grid is read from a
        /// model or written to one, and while it is set the Klasse setter refuses a different
        /// class.
        /// </summary>
        private DhDeelObject mDeelObject;
        private DhInstantie mInstantie; // is Instantie null dan is bestaat dit stramien nog niet in db!
        /// <summary>
        /// Database class used when SchrijfNaarModel has to create a new DhDeelObject for this
        /// grid.
        /// </summary>
        private DhDbKlasseEnum mKlasseEnum;

        // constructor voor nieuw aan te maken stramien
        public DhStramienObject()
        {
            // A new grid starts with one line per axis, which has no spacings, faces, edges or
            // cells, so the empty lists below already match its shape: every loop over them has a
            // zero-length dimension.
            mNaam = "Nieuw";
            mNX = 1;
            mNY = 1;
            mNZ = 1;
            mPlaatsing = new DhStramienPlaatsingOnafhankelijk();
            mMatenX = new List<DhStramienMaat>();
            mMatenY = new List<DhStramienMaat>();
            mMatenZ = new List<DhStramienMaat>();
            mParameters = DhStramienParameters.MaakStandaardParameters(1000);
            mParameters.Ouder = this;
            mConstructiesX = new List<List<List<DhStramienConstructie>>>();
            mConstructiesY = new List<List<List<DhStramienConstructie>>>();
            mConstructiesZ = new List<List<List<DhStramienConstructie>>>();
            mKnooplijnenX = new List<List<List<DhStramienKnooplijn>>>();
            mKnooplijnenY = new List<List<List<DhStramienKnooplijn>>>();
            mKnooplijnenZ = new List<List<List<DhStramienKnooplijn>>>();
            mCellen = new List<List<List<DhStramienCel>>>();
            mConstructieGroepen = new List<DhStramienConstructieGroep>();
            mCelGroepen = new List<DhStramienCelGroep>();
            mSubstramienRelaties = new List<DhSubstramienRelatie>();
            mDeelObject = null;
            mInstantie = null;
            // Class given to the part object that SchrijfNaarModel creates when it first stores
            // this grid.
            mKlasseEnum = DhDbKlasseEnum.db_stramien;
        }
        /// <summary>
        /// Builds the same empty one-line grid as the parameterless constructor, but with the
        /// database class chosen by the caller.
        /// </summary>
        public DhStramienObject(DhDbKlasseEnum Klasse)
        {
            mNaam = "Nieuw";
            mNX = 1;
            mNY = 1;
            mNZ = 1;
            mPlaatsing = new DhStramienPlaatsingOnafhankelijk();
            mMatenX = new List<DhStramienMaat>();
            mMatenY = new List<DhStramienMaat>();
            mMatenZ = new List<DhStramienMaat>();
            mParameters = DhStramienParameters.MaakStandaardParameters(1000);
            mParameters.Ouder = this;
            mConstructiesX = new List<List<List<DhStramienConstructie>>>();
            mConstructiesY = new List<List<List<DhStramienConstructie>>>();
            mConstructiesZ = new List<List<List<DhStramienConstructie>>>();
            mKnooplijnenX = new List<List<List<DhStramienKnooplijn>>>();
            mKnooplijnenY = new List<List<List<DhStramienKnooplijn>>>();
            mKnooplijnenZ = new List<List<List<DhStramienKnooplijn>>>();
            mCellen = new List<List<List<DhStramienCel>>>();
            mConstructieGroepen = new List<DhStramienConstructieGroep>();
            mCelGroepen = new List<DhStramienCelGroep>();
            mSubstramienRelaties = new List<DhSubstramienRelatie>();
            mDeelObject = null;
            mInstantie = null;
            mKlasseEnum = Klasse;
        }
        // constructor voor gewijzigd stramien
        public DhStramienObject(DhDbObject DatabaseObject)
        {
            // Builds the whole grid from a stored database object, which may be an instance or a
            // part object; LeesUitModel does the work.
            LeesUitModel(DatabaseObject);
        }
        public DhDbKlasseEnum Klasse
        {
            get { return mKlasseEnum; }
            set
            {
                // Once the grid is bound to a stored part object, only the class that object
                // already has is accepted; before that, any class may be set.
                if (mDeelObject != null && value != mDeelObject.Klasse)
                {
                    throw new LorsaLin.DhException("Je kunt de klasse van een stramien dat in het magazijn staat niet wijzigen!");
                }
                mKlasseEnum = value;
            }
        }
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }
        /// <summary>
        /// Setting NX resizes the spacings, edges, faces and cells. mNX is assigned first because
        /// the standard group names and default cell boxes computed during the resize read the new
        /// count. Example: going from 3 to 4 adds one spacing, X faces at X index 3 and cells at X
        /// index 2. Assigning the current value changes nothing, because each Update method returns
        /// early when old and new counts match. Values below 1 are not supported, because
        /// UpdateMatenX would then get a negative start index for RemoveRange.
        /// </summary>
        public int NX
        {
            get { return mNX; }
            set
            {
                int NXOud = mNX;
                int NXNieuw = value;
                mNX = value;
                UpdateMatenX(NXOud, NXNieuw);
                UpdateKnooplijnen(NXOud, NXNieuw, mNY, mNY, mNZ, mNZ);
                UpdateConstructies(NXOud, NXNieuw, mNY, mNY, mNZ, mNZ);
                UpdateCellen(NXOud, NXNieuw, mNY, mNY, mNZ, mNZ);
            }
        }
        /// <summary>
        /// Runs the same resize sequence as NX, along Y.
        /// </summary>
        public int NY
        {
            get { return mNY; }
            set
            {
                int NYOud = mNY;
                int NYNieuw = value;
                mNY = value;
                UpdateMatenY(NYOud, NYNieuw);
                UpdateKnooplijnen(mNX, mNX, NYOud, NYNieuw, mNZ, mNZ);
                UpdateConstructies(mNX, mNX, NYOud, NYNieuw, mNZ, mNZ);
                UpdateCellen(mNX, mNX, NYOud, NYNieuw, mNZ, mNZ);
            }
        }
        /// <summary>
        /// Runs the same resize sequence as NX, along Z.
        /// </summary>
        public int NZ
        {
            get { return mNZ; }
            set
            {
                int NZOud = mNZ;
                int NZNieuw = value;
                mNZ = value;
                UpdateMatenZ(NZOud, NZNieuw);
                UpdateKnooplijnen(mNX, mNX, mNY, mNY, NZOud, NZNieuw);
                UpdateConstructies(mNX, mNX, mNY, mNY, NZOud, NZNieuw);
                UpdateCellen(mNX, mNX, mNY, mNY, NZOud, NZNieuw);
            }
        }
        /// <summary>
        /// Only the reference is fixed: the field itself is returned, so changes made through it
        /// affect this grid and are what SchrijfNaarModel writes.
        /// </summary>
        public DhStramienPlaatsingOnafhankelijk Plaatsing   // niet wijzigbaar
        {
            get { return mPlaatsing; }
        }
        /// <summary>
        /// The live list is returned, which lets VoegMatenToe overwrite entries by index on a new
        /// grid; adding or removing entries directly would break the NX-1 length that the NX setter
        /// keeps.
        /// </summary>
        public List<DhStramienMaat> MatenX  // niet wijzigbaar
        {
            get { return mMatenX; }
        }
        public List<DhStramienMaat> MatenY  // niet wijzigbaar
        {
            get { return mMatenY; }
        }
        public List<DhStramienMaat> MatenZ  // niet wijzigbaar
        {
            get { return mMatenZ; }
        }
        public DhStramienParameters Parameters  // niet wijzigbaar!
        {
            get { return mParameters; }
        }
        /// <summary>
        /// Live jagged array, indexed as described at the fields; a slot is null when a loader
        /// found nothing for it.
        /// </summary>
        public List<List<List<DhStramienConstructie>>> ConstructiesX
        {
            get { return mConstructiesX; }
        }
        public List<List<List<DhStramienConstructie>>> ConstructiesY
        {
            get { return mConstructiesY; }
        }
        public List<List<List<DhStramienConstructie>>> ConstructiesZ
        {
            get { return mConstructiesZ; }
        }
        /// <summary>
        /// Flattens the three face arrays into a new list: X-normal faces first, then Y, then Z,
        /// each in i, j, k order. Null slots are passed on as null, and the relinking in XmlRead
        /// and LeesUitModel dereferences every entry, so those loaders expect every slot to be
        /// filled. The count equals AantalConstructies.
        /// </summary>
        public List<DhStramienConstructie> AlleConstructies
        {
            get
            {
                List<DhStramienConstructie> lst = new List<DhStramienConstructie>(); ;
                for (int i = 0; i < mNX; i++)
                {
                    for (int j = 0; j < mNY - 1; j++)
                    {
                        for (int k = 0; k < mNZ - 1; k++)
                        {
                            lst.Add(mConstructiesX[i][j][k]);
                        }
                    }
                }
                for (int i = 0; i < mNX - 1; i++)
                {
                    for (int j = 0; j < mNY; j++)
                    {
                        for (int k = 0; k < mNZ - 1; k++)
                        {
                            lst.Add(mConstructiesY[i][j][k]);
                        }
                    }
                }
                for (int i = 0; i < mNX - 1; i++)
                {
                    for (int j = 0; j < mNY - 1; j++)
                    {
                        for (int k = 0; k < mNZ; k++)
                        {
                            lst.Add(mConstructiesZ[i][j][k]);
                        }
                    }
                }
                return lst;
            }
        }
        public List<List<List<DhStramienKnooplijn>>> KnooplijnenX
        {
            get { return mKnooplijnenX; }
        }
        public List<List<List<DhStramienKnooplijn>>> KnooplijnenY
        {
            get { return mKnooplijnenY; }
        }
        public List<List<List<DhStramienKnooplijn>>> KnooplijnenZ
        {
            get { return mKnooplijnenZ; }
        }
        /// <summary>
        /// Flattens the edge arrays in X, Y, Z order with the same loop bounds as their shapes;
        /// XmlWrite and VerwijderUitModel go through this list, and its count equals
        /// AantalKnooplijnen.
        /// </summary>
        public List<DhStramienKnooplijn> AlleKnooplijnen
        {
            get
            {
                List<DhStramienKnooplijn> lst = new List<DhStramienKnooplijn>(); ;
                for (int i = 0; i < mNX - 1; i++)
                {
                    for (int j = 0; j < mNY; j++)
                    {
                        for (int k = 0; k < mNZ; k++)
                        {
                            lst.Add(mKnooplijnenX[i][j][k]);
                        }
                    }
                }
                for (int i = 0; i < mNX; i++)
                {
                    for (int j = 0; j < mNY - 1; j++)
                    {
                        for (int k = 0; k < mNZ; k++)
                        {
                            lst.Add(mKnooplijnenY[i][j][k]);
                        }
                    }
                }
                for (int i = 0; i < mNX; i++)
                {
                    for (int j = 0; j < mNY; j++)
                    {
                        for (int k = 0; k < mNZ - 1; k++)
                        {
                            lst.Add(mKnooplijnenZ[i][j][k]);
                        }
                    }
                }
                return lst;
            }
        }
        public List<List<List<DhStramienCel>>> Cellen
        {
            get { return mCellen; }
        }
        /// <summary>
        /// Flattens the cell array in i, j, k order; the group lookups and XmlWrite use it.
        /// </summary>
        public List<DhStramienCel> AlleCellen
        {
            get
            {
                List<DhStramienCel> lst = new List<DhStramienCel>(); ;
                for (int i = 0; i < mNX - 1; i++)
                {
                    for (int j = 0; j < mNY - 1; j++)
                    {
                        for (int k = 0; k < mNZ - 1; k++)
                        {
                            lst.Add(mCellen[i][j][k]);
                        }
                    }
                }
                return lst;
            }
        }
        public List<DhStramienConstructieGroep> ConstructieGroepen
        {
            get { return mConstructieGroepen; }
        }
        public List<DhStramienCelGroep> CelGroepen
        {
            get { return mCelGroepen; }
        }
        public List<DhSubstramienRelatie> SubstramienRelaties
        {
            get { return mSubstramienRelaties; }
        }
        /// <summary>
        /// Example: NX=3, NY=2, NZ=4 gives 2*1*3 = 6 cells; a grid with a single line on any axis
        /// has no cells.
        /// </summary>
        public int AantalCellen
        {
            get { return (mNX - 1) * (mNY - 1) * (mNZ - 1); }
        }
        /// <summary>
        /// With a=NX-1, b=NY-1, c=NZ-1 the face arrays hold (a+1)bc, a(b+1)c and ab(c+1) faces,
        /// which add up to 3abc+ab+ac+bc. Example: NX=NY=NZ=2 gives 3+1+1+1 = 6, the faces of one
        /// cube.
        /// </summary>
        public int AantalConstructies
        {
            get { return 3 * (mNX - 1) * (mNY - 1) * (mNZ - 1) + (mNX - 1) * (mNY - 1) + (mNX - 1) * (mNZ - 1) + (mNY - 1) * (mNZ - 1); }
        }
        /// <summary>
        /// Sum of a(b+1)(c+1), (a+1)b(c+1) and (a+1)(b+1)c with a=NX-1, b=NY-1, c=NZ-1. Example:
        /// NX=NY=NZ=2 gives 3+2+2+2+1+1+1 = 12, the edges of one cube.
        /// </summary>
        public int AantalKnooplijnen
        {
            get { return 3 * (mNX - 1) * (mNY - 1) * (mNZ - 1) + 2 * (mNX - 1) * (mNY - 1) + 2 * (mNX - 1) * (mNZ - 1) + 2 * (mNY - 1) * (mNZ - 1) + (mNX - 1) + (mNY - 1) + (mNZ - 1); }
        }
        public DhDeelObject DeelObject
        {
            get { return mDeelObject; }
        }
        /// <summary>
        /// Set only when the grid was read from a DhInstantie; SchrijfNaarModel, VerwijderUitModel
        /// and EqualsIdsInDb then use it in preference to the part object.
        /// </summary>
        public DhInstantie Instantie
        {
            get { return mInstantie; }
        }

        /// <summary>
        /// Writes a version-3 element whose child sections XmlRead looks up by name. Faces, edges
        /// and cells go through the flattening properties, so every slot must hold an object. The
        /// Cellen and CelGroepen sections are read back only for version 3 and up.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement lObjectNode = LorsaLin.DhXml.XmlCreateElement(ParentNode, "VelvaVan");
            LorsaLin.DhXml.XmlWriteVersion(lObjectNode, 3);
            LorsaLin.DhXml.XmlWriteAttribute(lObjectNode, "ObjectId", this.ObjectId);
            LorsaLin.DhXml.XmlWriteAttribute(lObjectNode, "Naam", mNaam);
            LorsaLin.DhXml.XmlWriteAttribute(lObjectNode, "NX", mNX);
            LorsaLin.DhXml.XmlWriteAttribute(lObjectNode, "NY", mNY);
            LorsaLin.DhXml.XmlWriteAttribute(lObjectNode, "NZ", mNZ);
            XmlElement lNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "Plaatsing");
            mPlaatsing.XmlWrite(lNode);
            XmlElement lMatenNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "MatenX");
            foreach (DhStramienMaat lMaat in mMatenX)
            {
                lMaat.XmlWrite(lMatenNode);
            }
            XmlElement lMatenNode2 = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "MatenY");
            foreach (DhStramienMaat lMaat in mMatenY)
            {
                lMaat.XmlWrite(lMatenNode2);
            }
            XmlElement lMatenNode3 = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "MatenZ");
            foreach (DhStramienMaat lMaat in mMatenZ)
            {
                lMaat.XmlWrite(lMatenNode3);
            }
            XmlElement lParamNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "Parameters");
            mParameters.XmlWrite(lParamNode);
            XmlElement lKLNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "Knooplijnen");
            foreach (DhStramienKnooplijn lKL in this.AlleKnooplijnen)
            {
                lKL.XmlWrite(lKLNode);
            }
            XmlElement lCNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "Constructies");
            foreach (DhStramienConstructie lC in this.AlleConstructies)
            {
                lC.XmlWrite(lCNode);
            }
            XmlElement lCelGroepNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "ConstructieGroepen");
            foreach (DhStramienConstructieGroep lConstructieGroep in mConstructieGroepen)
            {
                lConstructieGroep.XmlWrite(lCelGroepNode);
            }
            XmlElement lCelNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "Cellen");
            foreach (DhStramienCel lC in this.AlleCellen)
            {
                lC.XmlWrite(lCelNode);
            }
            XmlElement lCGNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "CelGroepen");
            foreach (DhStramienCelGroep lCelGroep in mCelGroepen)
            {
                lCelGroep.XmlWrite(lCGNode);
            }
            XmlElement lSubstramienRelatiesNode = LorsaLin.DhXml.XmlCreateElement(lObjectNode, "SubstramienRelaties");
            foreach (DhSubstramienRelatie lSubstramienRelatie in mSubstramienRelaties)
            {
                lSubstramienRelatie.XmlWrite(lSubstramienRelatiesNode);
            }
        }
        /// <summary>
        /// Reads the element written by XmlWrite. Counts and spacings come first, because the
        /// Initialiseer methods size their arrays from mNX, mNY and mNZ; each stored edge, face and
        /// cell is then dropped into the slot given by its direction and start indices. A version-1
        /// element has no parameters and a version-2 element has no cells, which are then rebuilt
        /// with standard groups. Finally, group references are replaced by the objects in the group
        /// lists so that reference comparisons work.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlNode lObjectNode = LorsaLin.DhXml.XmlGetElement(Node);
            int lDb_LeesSchrijfVersie = LorsaLin.DhXml.XmlReadVersion(lObjectNode, 3, "VelvaVan");
            if (lDb_LeesSchrijfVersie >= 1)
            {
                ObjectId = LorsaLin.DhXml.XmlReadGuid(lObjectNode, "ObjectId", "VelvaVan");
                mNaam = LorsaLin.DhXml.XmlReadString(lObjectNode, "Naam", "VelvaVan");
                mNX = LorsaLin.DhXml.XmlReadInt(lObjectNode, "NX", "VelvaVan");
                mNY = LorsaLin.DhXml.XmlReadInt(lObjectNode, "NY", "VelvaVan");
                mNZ = LorsaLin.DhXml.XmlReadInt(lObjectNode, "NZ", "VelvaVan");
                XmlNode lNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, 0, "Plaatsing", "VelvaVan");
                mPlaatsing = new DhStramienPlaatsingOnafhankelijk();
                // The placement data sits in the first child of the Plaatsing element, not in the
                // element itself.
                mPlaatsing.XmlRead(lNode.FirstChild);
                XmlNode lMatenNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "MatenX", "VelvaVan");
                mMatenX = new List<DhStramienMaat>();
                foreach (XmlNode lMatenParent in lMatenNode.ChildNodes)
                {
                    DhStramienMaat lMaat = new DhStramienMaat();
                    lMaat.XmlRead(lMatenParent);
                    mMatenX.Add(lMaat);
                    lMaat.Ouder = this;
                }
                XmlNode lMatenNode2 = LorsaLin.DhXml.XmlGetElement(lObjectNode, "MatenY", "VelvaVan");
                mMatenY = new List<DhStramienMaat>();
                foreach (XmlNode lMatenParent in lMatenNode2.ChildNodes)
                {
                    DhStramienMaat lMaat = new DhStramienMaat();
                    lMaat.XmlRead(lMatenParent);
                    mMatenY.Add(lMaat);
                    lMaat.Ouder = this;
                }
                XmlNode lMatenNode3 = LorsaLin.DhXml.XmlGetElement(lObjectNode, "MatenZ", "VelvaVan");
                mMatenZ = new List<DhStramienMaat>();
                foreach (XmlNode lMatenParent in lMatenNode3.ChildNodes)
                {
                    DhStramienMaat lMaat = new DhStramienMaat();
                    lMaat.XmlRead(lMatenParent);
                    mMatenZ.Add(lMaat);
                    lMaat.Ouder = this;
                }

                // The counts are already known, so this makes null-filled arrays of the right
                // shape; any edge missing from the XML leaves its slot null.
                InitialiseerKnooplijnen();
                XmlNode lKLNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "Knooplijnen", "VelvaVan");
                foreach (XmlNode lKLParent in lKLNode.ChildNodes)
                {
                    DhStramienKnooplijn lKL = new DhStramienKnooplijn();
                    lKL.XmlRead(lKLParent);
                    // Richting 0, 1 and 2 select the X, Y and Z edge arrays; any other value
                    // leaves the edge unplaced, although its Ouder is still set.
                    switch (lKL.Richting)
                    {
                        case 0:
                            mKnooplijnenX[(int)lKL.VanX][(int)lKL.VanY][(int)lKL.VanZ] = lKL;
                            break;
                        case 1:
                            mKnooplijnenY[(int)lKL.VanX][(int)lKL.VanY][(int)lKL.VanZ] = lKL;
                            break;
                        case 2:
                            mKnooplijnenZ[(int)lKL.VanX][(int)lKL.VanY][(int)lKL.VanZ] = lKL;
                            break;
                    }
                    lKL.Ouder = this;
                }

                InitialiseerConstructies();
                XmlNode lCNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "Constructies", "VelvaVan");
                foreach (XmlNode lCParent in lCNode.ChildNodes)
                {
                    DhStramienConstructie lC = new DhStramienConstructie();
                    lC.XmlRead(lCParent);
                    // Normaal selects the face array the same way, and the start indices are cast
                    // to int to index it.
                    switch (lC.Normaal)
                    {
                        case 0:
                            mConstructiesX[(int)lC.VanX][(int)lC.VanY][(int)lC.VanZ] = lC;
                            break;
                        case 1:
                            mConstructiesY[(int)lC.VanX][(int)lC.VanY][(int)lC.VanZ] = lC;
                            break;
                        case 2:
                            mConstructiesZ[(int)lC.VanX][(int)lC.VanY][(int)lC.VanZ] = lC;
                            break;
                    }
                    lC.Ouder = this;
                }

                // Groups are read after the faces; the relinking step below swaps each face's own
                // group reference for one of these objects.
                XmlNode lCelGroepNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "ConstructieGroepen", "VelvaVan");
                mConstructieGroepen = new List<DhStramienConstructieGroep>();
                foreach (XmlNode lConstructieGroepParent in lCelGroepNode.ChildNodes)
                {
                    DhStramienConstructieGroep lConstructieGroep = new DhStramienConstructieGroep();
                    lConstructieGroep.XmlRead(lConstructieGroepParent);
                    mConstructieGroepen.Add(lConstructieGroep);
                    lConstructieGroep.Ouder = this;
                }

                // Prepares the cell slots for the version-3 branch; for older versions
                // UpdateCellen below rebuilds the array itself.
                InitialiseerCellen();
                if (lDb_LeesSchrijfVersie >= 3)
                {
                    XmlNode lCelNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "Cellen", "VelvaVan");
                    foreach (XmlNode lCelParent in lCelNode.ChildNodes)
                    {
                        DhStramienCel lCel = new DhStramienCel();
                        lCel.XmlRead(lCelParent);
                        mCellen[lCel.VanX][lCel.VanY][lCel.VanZ] = lCel;
                        lCel.Ouder = this;
                    }
                    XmlNode lCelGroepNode2 = LorsaLin.DhXml.XmlGetElement(lObjectNode, "CelGroepen", "VelvaVan");
                    mCelGroepen = new List<DhStramienCelGroep>();
                    foreach (XmlNode lCelGroepParent in lCelGroepNode2.ChildNodes)
                    {
                        DhStramienCelGroep lCelGroep = new DhStramienCelGroep();
                        lCelGroep.XmlRead(lCelGroepParent);
                        mCelGroepen.Add(lCelGroep);
                        lCelGroep.Ouder = this;
                    }
                }
                else
                {
                    // With old counts of 0, the copy loop runs zero times and the creation test is
                    // true for every slot, so every cell is made new and put in its 'Z=k' group.
                    // Example: NX=3, NY=2, NZ=3 gives 2*1*2 = 4 cells in groups 'Z=0' and 'Z=1'.
                    UpdateCellen(0, mNX, 0, mNY, 0, mNZ);
                }

                XmlNode lSubRelNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "SubstramienRelaties", "VelvaVan");
                mSubstramienRelaties = new List<DhSubstramienRelatie>();
                foreach (XmlNode lSubRelParent in lSubRelNode.ChildNodes)
                {
                    DhSubstramienRelatie lSubstramienRelatie = new DhSubstramienRelatie();
                    lSubstramienRelatie.XmlRead(lSubRelParent);
                    mSubstramienRelaties.Add(lSubstramienRelatie);
                    lSubstramienRelatie.Ouder = this;
                }
            }

            // Parameters are read outside the version-1 block; a version-1 element gets the
            // default set instead.
            if (lDb_LeesSchrijfVersie >= 2)
            {
                XmlNode lParamNode = LorsaLin.DhXml.XmlGetElement(lObjectNode, "Parameters", "VelvaVan");
                mParameters = new DhStramienParameters();
                mParameters.XmlRead(lParamNode.FirstChild);
            }
            else
            {
                mParameters = DhStramienParameters.MaakStandaardParameters(1000);
            }
            mParameters.Ouder = this;

            // ronddraaien pointers
            foreach (DhStramienConstructie Constructie in AlleConstructies)
            {
                // Matching is by name, so two groups with the same name collapse onto the first in
                // the list, and a face whose group name has no match ends up with a null group.
                DhStramienConstructieGroep groep = mConstructieGroepen.FirstOrDefault(g => g.Naam == Constructie.Groep.Naam);
                Constructie.Groep = groep;
            }
            foreach (DhStramienCel Cel in AlleCellen)
            {
                // Same relinking for cells, through GeefCelGroep. It must come before the
                // placement step below, because GeefDefaultCelGroepPlaatsing compares cell groups
                // by reference.
                DhStramienCelGroep groep = GeefCelGroep(Cel.Groep.Naam);
                Cel.Groep = groep;
            }
            foreach (DhStramienCelGroep CelGroep in mCelGroepen)
            {
                // A group read without a placement gets the default box of its cells; a group with
                // no cells gets null back and stays without one.
                if (CelGroep.Plaatsing == null)
                    CelGroep.Plaatsing = GeefDefaultCelGroepPlaatsing(CelGroep);
            }
        }
        /// <summary>
        /// Collects the four boundary edges of each given face, without duplicates and in order of
        /// first appearance. An X-normal face at (x,y,z) spans y..y+1 and z..z+1, so its edges are
        /// the Y edges at (x,y,z) and (x,y,z+1) and the Z edges at (x,y,z) and (x,y+1,z); the other
        /// normals follow the same pattern. The bounds tests keep each lookup inside the shape of
        /// the array it reads, and null slots are skipped. Example: X face (2,0,1) gives
        /// Y[2][0][1], Y[2][0][2], Z[2][0][1] and Z[2][1][1].
        /// </summary>
        public List<DhStramienKnooplijn> GeefConstructiesKnooplijnen(List<DhStramienConstructie> _Constructies)
        {
            List<DhStramienKnooplijn> lKnooplijnen = new List<DhStramienKnooplijn>();
            foreach (DhStramienConstructie Constructie in _Constructies)
            {
                int lX = (int)Constructie.VanX;
                int lY = (int)Constructie.VanY;
                int lZ = (int)Constructie.VanZ;
                if (Constructie.Normaal == 0)
                {
                    if (lX < mNX && lY < mNY - 1 && lZ < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenY[lX][lY][lZ];
                        // Contains keeps the result distinct, so an edge shared by two given faces
                        // appears once; the cost grows with the square of the result size.
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX && lY < mNY - 1 && lZ + 1 < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenY[lX][lY][lZ + 1];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX && lY < mNY && lZ < mNZ - 1)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenZ[lX][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX && lY + 1 < mNY && lZ < mNZ - 1)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenZ[lX][lY + 1][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                }
                else if (Constructie.Normaal == 1)
                {
                    // For a Y-normal face, the edges run along X at z and z+1 and along Z at x and
                    // x+1.
                    if (lX < mNX - 1 && lY < mNY && lZ < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenX[lX][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX - 1 && lY < mNY && lZ + 1 < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenX[lX][lY][lZ + 1];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX && lY < mNY && lZ < mNZ - 1)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenZ[lX][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX + 1 < mNX && lY < mNY && lZ < mNZ - 1)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenZ[lX + 1][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                }
                else if (Constructie.Normaal == 2)
                {
                    // For a Z-normal face, the edges run along X at y and y+1 and along Y at x and
                    // x+1.
                    if (lX < mNX - 1 && lY < mNY && lZ < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenX[lX][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX - 1 && lY + 1 < mNY && lZ < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenX[lX][lY + 1][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX < mNX && lY < mNY - 1 && lZ < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenY[lX][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                    if (lX + 1 < mNX && lY < mNY - 1 && lZ < mNZ)
                    {
                        DhStramienKnooplijn lKnooplijn = mKnooplijnenY[lX + 1][lY][lZ];
                        if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                        {
                            lKnooplijnen.Add(lKnooplijn);
                        }
                    }
                }
            }
            return lKnooplijnen;
        }
        /// <summary>
        /// Reverse of GeefConstructiesKnooplijnen: for each edge it collects the up to four faces
        /// containing it, two in each plane through the edge. An X edge at (x,y,z) lies in the Y
        /// faces at (x,y,z) and (x,y,z-1) and in the Z faces at (x,y,z) and (x,y-1,z). Lower
        /// neighbours need an extra &gt;= 0 test, so an edge on the outside of the grid gives fewer
        /// faces. Example: X edge (0,0,0) in a grid of 3x3x3 lines gives only Y[0][0][0] and
        /// Z[0][0][0].
        /// </summary>
        public List<DhStramienConstructie> GeefKnooplijnenConstructies(List<DhStramienKnooplijn> _Knooplijnen)
        {
            List<DhStramienConstructie> lConstructies = new List<DhStramienConstructie>();
            foreach (DhStramienKnooplijn Knooplijn in _Knooplijnen)
            {
                int lX = (int)Knooplijn.VanX;
                int lY = (int)Knooplijn.VanY;
                int lZ = (int)Knooplijn.VanZ;
                if (Knooplijn.Richting == 0)
                {
                    if (lX < mNX - 1 && lY < mNY && lZ < mNZ - 1)
                    {
                        DhStramienConstructie lConstructie = mConstructiesY[lX][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    // The lZ - 1 >= 0 test keeps an edge on the lowest Z line from indexing slot
                    // -1.
                    if (lX < mNX - 1 && lY < mNY && lZ - 1 < mNZ - 1 && lZ - 1 >= 0)
                    {
                        DhStramienConstructie lConstructie = mConstructiesY[lX][lY][lZ - 1];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX < mNX - 1 && lY < mNY - 1 && lZ < mNZ)
                    {
                        DhStramienConstructie lConstructie = mConstructiesZ[lX][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX < mNX - 1 && lY - 1 < mNY - 1 && lZ < mNZ && lY - 1 >= 0)
                    {
                        DhStramienConstructie lConstructie = mConstructiesZ[lX][lY - 1][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                }
                else if (Knooplijn.Richting == 1)
                {
                    // A Y edge at (x,y,z) lies in the X faces at (x,y,z) and (x,y,z-1) and in the
                    // Z faces at (x,y,z) and (x-1,y,z).
                    if (lX < mNX && lY < mNY - 1 && lZ < mNZ - 1)
                    {
                        DhStramienConstructie lConstructie = mConstructiesX[lX][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX < mNX && lY < mNY - 1 && lZ - 1 < mNZ - 1 && lZ - 1 >= 0)
                    {
                        DhStramienConstructie lConstructie = mConstructiesX[lX][lY][lZ - 1];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX < mNX - 1 && lY < mNY - 1 && lZ < mNZ)
                    {
                        DhStramienConstructie lConstructie = mConstructiesZ[lX][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX - 1 < mNX - 1 && lY < mNY - 1 && lZ < mNZ && lX - 1 >= 0)
                    {
                        DhStramienConstructie lConstructie = mConstructiesZ[lX - 1][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                }
                else if (Knooplijn.Richting == 2)
                {
                    // A Z edge at (x,y,z) lies in the X faces at (x,y,z) and (x,y-1,z) and in the
                    // Y faces at (x,y,z) and (x-1,y,z).
                    if (lX < mNX && lY < mNY - 1 && lZ < mNZ - 1)
                    {
                        DhStramienConstructie lConstructie = mConstructiesX[lX][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX < mNX && lY - 1 < mNY - 1 && lZ < mNZ - 1 && lY - 1 >= 0)
                    {
                        DhStramienConstructie lConstructie = mConstructiesX[lX][lY - 1][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX < mNX - 1 && lY < mNY && lZ < mNZ - 1)
                    {
                        DhStramienConstructie lConstructie = mConstructiesY[lX][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                    if (lX - 1 < mNX - 1 && lY < mNY && lZ < mNZ - 1 && lX - 1 >= 0)
                    {
                        DhStramienConstructie lConstructie = mConstructiesY[lX - 1][lY][lZ];
                        if (lConstructie != null && !lConstructies.Contains(lConstructie))
                        {
                            lConstructies.Add(lConstructie);
                        }
                    }
                }
            }
            return lConstructies;
        }
        /// <summary>
        /// Collects the six faces bounding each cell (X faces at x and x+1, Y faces at y and y+1, Z
        /// faces at z and z+1) without duplicates, so two adjacent cells share one face in the
        /// result. A cell of this grid needs no bounds tests, because its index is at most N-2 and
        /// each face array has N positions along its normal. Example: cells (0,0,0) and (1,0,0)
        /// give 11 faces, since X[1][0][0] is shared.
        /// </summary>
        public List<DhStramienConstructie> GeefCellenConstructies(List<DhStramienCel> _Cellen)
        {
            List<DhStramienConstructie> lConstructies = new List<DhStramienConstructie>();
            foreach (DhStramienCel Cel in _Cellen)
            {
                int VanX = Cel.VanX;
                int VanY = Cel.VanY;
                int VanZ = Cel.VanZ;
                DhStramienConstructie lConstructie = mConstructiesX[VanX][VanY][VanZ];
                if (lConstructie != null && !lConstructies.Contains(lConstructie))
                {
                    lConstructies.Add(lConstructie);
                }
                lConstructie = mConstructiesX[VanX + 1][VanY][VanZ];
                if (lConstructie != null && !lConstructies.Contains(lConstructie))
                {
                    lConstructies.Add(lConstructie);
                }
                lConstructie = mConstructiesY[VanX][VanY][VanZ];
                if (lConstructie != null && !lConstructies.Contains(lConstructie))
                {
                    lConstructies.Add(lConstructie);
                }
                lConstructie = mConstructiesY[VanX][VanY + 1][VanZ];
                if (lConstructie != null && !lConstructies.Contains(lConstructie))
                {
                    lConstructies.Add(lConstructie);
                }
                lConstructie = mConstructiesZ[VanX][VanY][VanZ];
                if (lConstructie != null && !lConstructies.Contains(lConstructie))
                {
                    lConstructies.Add(lConstructie);
                }
                lConstructie = mConstructiesZ[VanX][VanY][VanZ + 1];
                if (lConstructie != null && !lConstructies.Contains(lConstructie))
                {
                    lConstructies.Add(lConstructie);
                }
            }
            return lConstructies;
        }
        /// <summary>
        /// Finds the one or two cells a face separates: the cell at the face's own start index and
        /// the cell one step back along the normal, each kept only when it lies inside the cell
        /// array. Example: the Z face (1,1,0) on the bottom line gives only cell (1,1,0), because
        /// stepping back makes z equal to -1; the Z face (1,1,1) gives (1,1,1) and (1,1,0) when NZ
        /// is at least 3.
        /// </summary>
        public List<DhStramienCel> GeefConstructiesCellen(List<DhStramienConstructie> _Constructies)
        {
            List<DhStramienCel> lCellen = new List<DhStramienCel>();
            foreach (DhStramienConstructie Constructie in _Constructies)
            {
                int x = (int)Constructie.VanX;
                int y = (int)Constructie.VanY;
                int z = (int)Constructie.VanZ;
                // Start indices of a face are at least 0, so only the upper bounds are tested
                // here; a face on the last line has no cell on this side.
                if (x < mNX - 1 && y < mNY - 1 && z < mNZ - 1)
                {
                    DhStramienCel lCel = mCellen[x][y][z];
                    if (lCel != null && !lCellen.Contains(lCel))
                    {
                        lCellen.Add(lCel);
                    }
                }
                // Steps back across the face along its normal to reach the cell on the other side.
                switch (Constructie.Normaal)
                {
                    case 0: x--; break;
                    case 1: y--; break;
                    case 2: z--; break;
                }
                if (x >= 0 && x < mNX - 1 && y >= 0 && y < mNY - 1 && z >= 0 && z < mNZ - 1)
                {
                    DhStramienCel lCel = mCellen[x][y][z];
                    if (lCel != null && !lCellen.Contains(lCel))
                    {
                        lCellen.Add(lCel);
                    }
                }
            }
            return lCellen;
        }
        /// <summary>
        /// Collects the up to four cells around each edge: the cell at the edge's start index and
        /// the cells shifted by -1 in one or both of the two axes across the edge. Each candidate
        /// is kept only if it lies inside the cell array, so an edge on the outside gives one or
        /// two cells. Example: Z edge (1,1,0) in a grid of 3x3x2 lines gives cells (1,1,0),
        /// (0,1,0), (1,0,0) and (0,0,0).
        /// </summary>
        public List<DhStramienCel> GeefKnooplijnenCellen(List<DhStramienKnooplijn> _Knooplijnen)
        {
            List<DhStramienCel> lCellen = new List<DhStramienCel>();
            foreach (DhStramienKnooplijn Knooplijn in _Knooplijnen)
            {
                int x = (int)Knooplijn.VanX;
                int y = (int)Knooplijn.VanY;
                int z = (int)Knooplijn.VanZ;
                if (x < mNX - 1 && y < mNY - 1 && z < mNZ - 1)
                {
                    DhStramienCel lCel = mCellen[x][y][z];
                    if (lCel != null && !lCellen.Contains(lCel))
                    {
                        lCellen.Add(lCel);
                    }
                }
                int x1, x2, x3, y1, y2, y3, z1, z2, z3;
                // The three shifted positions are the neighbours across the edge; the axis along
                // the edge is never shifted.
                switch (Knooplijn.Richting)
                {
                    case 0:
                        x1 = x; y1 = y - 1; z1 = z;
                        x2 = x; y2 = y; z2 = z - 1;
                        x3 = x; y3 = y - 1; z3 = z - 1;
                        break;
                    case 1:
                        x1 = x - 1; y1 = y; z1 = z;
                        x2 = x; y2 = y; z2 = z - 1;
                        x3 = x - 1; y3 = y; z3 = z - 1;
                        break;
                    case 2:
                        x1 = x - 1; y1 = y; z1 = z;
                        x2 = x; y2 = y - 1; z2 = z;
                        x3 = x - 1; y3 = y - 1; z3 = z;
                        break;
                    default:
                        // Any direction other than 0, 1 or 2 throws instead of returning a partial
                        // result.
                        throw new LorsaLin.DhException("Illegale richting van knooplijn");
                }
                if (x1 >= 0 && x1 < mNX - 1 && y1 >= 0 && y1 < mNY - 1 && z1 >= 0 && z1 < mNZ - 1)
                {
                    DhStramienCel lCel = mCellen[x1][y1][z1];
                    if (lCel != null && !lCellen.Contains(lCel))
                    {
                        lCellen.Add(lCel);
                    }
                }
                if (x2 >= 0 && x2 < mNX - 1 && y2 >= 0 && y2 < mNY - 1 && z2 >= 0 && z2 < mNZ - 1)
                {
                    DhStramienCel lCel = mCellen[x2][y2][z2];
                    if (lCel != null && !lCellen.Contains(lCel))
                    {
                        lCellen.Add(lCel);
                    }
                }
                if (x3 >= 0 && x3 < mNX - 1 && y3 >= 0 && y3 < mNY - 1 && z3 >= 0 && z3 < mNZ - 1)
                {
                    DhStramienCel lCel = mCellen[x3][y3][z3];
                    if (lCel != null && !lCellen.Contains(lCel))
                    {
                        lCellen.Add(lCel);
                    }
                }
            }
            return lCellen;
        }
        /// <summary>
        /// Collects the twelve edges of each cell, four per direction at the corner offsets in the
        /// two other axes, and drops the duplicates that adjacent cells share. As in
        /// GeefCellenConstructies, a cell of this grid needs no bounds tests, since each +1 stays
        /// within the N positions that the edge arrays have across the edge.
        /// </summary>
        public List<DhStramienKnooplijn> GeefCellenKnooplijnen(List<DhStramienCel> _Cellen)
        {
            List<DhStramienKnooplijn> lKnooplijnen = new List<DhStramienKnooplijn>();
            foreach (DhStramienCel Cel in _Cellen)
            {
                int VanX = Cel.VanX;
                int VanY = Cel.VanY;
                int VanZ = Cel.VanZ;
                DhStramienKnooplijn lKnooplijn = mKnooplijnenX[VanX][VanY][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenX[VanX][VanY + 1][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenX[VanX][VanY][VanZ + 1];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenX[VanX][VanY + 1][VanZ + 1];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenY[VanX][VanY][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenY[VanX + 1][VanY][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenY[VanX][VanY][VanZ + 1];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenY[VanX + 1][VanY][VanZ + 1];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenZ[VanX][VanY][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenZ[VanX + 1][VanY][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenZ[VanX][VanY + 1][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
                lKnooplijn = mKnooplijnenZ[VanX + 1][VanY + 1][VanZ];
                if (lKnooplijn != null && !lKnooplijnen.Contains(lKnooplijn))
                {
                    lKnooplijnen.Add(lKnooplijn);
                }
            }
            return lKnooplijnen;
        }
        /// <summary>
        /// Matches by reference, so it relies on faces sharing the group objects held in
        /// mConstructieGroepen, which the loaders and ZetConstructieGroep maintain.
        /// </summary>
        public List<DhStramienConstructie> GeefGroepConstructies(DhStramienConstructieGroep Groep)
        {
            return AlleConstructies.FindAll(c => (c.Groep == Groep));
        }
        /// <summary>
        /// Puts a face in the group with the given name, creating and registering a group when no
        /// name matches; an existing group is reused, so faces stay comparable by reference.
        /// </summary>
        public void ZetConstructieGroep(DhStramienConstructie Constructie, string Groep)
        {
            DhStramienConstructieGroep lGroep = mConstructieGroepen.FirstOrDefault(g => g.Naam == Groep); ;
            if (lGroep == null)
            {
                lGroep = new DhStramienConstructieGroep(Groep);
                mConstructieGroepen.Add(lGroep);
                lGroep.Ouder = this;
            }
            Constructie.Groep = lGroep;
        }
        /// <summary>
        /// List form of ZetConstructieGroep: the group is looked up or created once and every given
        /// face shares it. An empty list still creates the group when the name is new.
        /// </summary>
        public void ZetConstructiesGroep(List<DhStramienConstructie> Constructies, string Groep)
        {
            DhStramienConstructieGroep lGroep = mConstructieGroepen.FirstOrDefault(g => g.Naam == Groep); ;
            if (lGroep == null)
            {
                lGroep = new DhStramienConstructieGroep(Groep);
                mConstructieGroepen.Add(lGroep);
            }
            foreach (DhStramienConstructie Constructie in Constructies)
            {
                Constructie.Groep = lGroep;
                lGroep.Ouder = this;
            }
        }
        /// <summary>
        /// Compares the group by reference against every cell.
        /// </summary>
        public List<DhStramienCel> GeefGroepCellen(DhStramienCelGroep Groep)
        {
            return AlleCellen.FindAll(c => (c.Groep == Groep));
        }
        /// <summary>
        /// Returns the cells whose group is any of the given groups, in AlleCellen order; each cell
        /// appears once even when a group is listed twice.
        /// </summary>
        public List<DhStramienCel> GeefGroepCellen(List<DhStramienCelGroep> Groepen)
        {
            return AlleCellen.Where(c => Groepen.Any(x => c.Groep == x)).ToList();
        }
        /// <summary>
        /// Appends to the caller's lists, without clearing them, each existing neighbour of the
        /// cell in the six axis directions together with the face between the two. Both lists grow
        /// in step, so the n-th face separates the cell from the n-th neighbour. Cell indices run
        /// from 0 to N-2, hence the tests against 0 and N-2. Example: corner cell (0,0,0) in a grid
        /// of 3x3x3 lines gets three neighbours, with faces X[1][0][0], Y[0][1][0] and Z[0][0][1].
        /// </summary>
        public void GeefBuurCellen(DhStramienCel Cel, List<DhStramienCel> BuurCellen, List<DhStramienConstructie> BuurConstructies)
        {
            if (Cel.VanX > 0)
            {
                BuurCellen.Add(mCellen[Cel.VanX - 1][Cel.VanY][Cel.VanZ]);
                // The face shared with the lower neighbour lies on the cell's own start line; the
                // face shared with the upper neighbour lies on start+1.
                BuurConstructies.Add(mConstructiesX[Cel.VanX][Cel.VanY][Cel.VanZ]);
            }
            if (Cel.VanX < mNX - 2)
            {
                BuurCellen.Add(mCellen[Cel.VanX + 1][Cel.VanY][Cel.VanZ]);
                BuurConstructies.Add(mConstructiesX[Cel.VanX + 1][Cel.VanY][Cel.VanZ]);
            }
            if (Cel.VanY > 0)
            {
                BuurCellen.Add(mCellen[Cel.VanX][Cel.VanY - 1][Cel.VanZ]);
                BuurConstructies.Add(mConstructiesY[Cel.VanX][Cel.VanY][Cel.VanZ]);
            }
            if (Cel.VanY < mNY - 2)
            {
                BuurCellen.Add(mCellen[Cel.VanX][Cel.VanY + 1][Cel.VanZ]);
                BuurConstructies.Add(mConstructiesY[Cel.VanX][Cel.VanY + 1][Cel.VanZ]);
            }
            if (Cel.VanZ > 0)
            {
                BuurCellen.Add(mCellen[Cel.VanX][Cel.VanY][Cel.VanZ - 1]);
                BuurConstructies.Add(mConstructiesZ[Cel.VanX][Cel.VanY][Cel.VanZ]);
            }
            if (Cel.VanZ < mNZ - 2)
            {
                BuurCellen.Add(mCellen[Cel.VanX][Cel.VanY][Cel.VanZ + 1]);
                BuurConstructies.Add(mConstructiesZ[Cel.VanX][Cel.VanY][Cel.VanZ + 1]);
            }
        }
        /// <summary>
        /// Returns 'Groep n', with n one more than the highest number found after 'Groep ' in the
        /// existing cell group names; names of any other form are ignored. Example: 'Groep 2',
        /// 'Groep 7' and 'Z=0' give 'Groep 8', and with no numbered groups the result is 'Groep 1'.
        /// A lower number that is free is not reused.
        /// </summary>
        public string GeefUniekeCelGroepNaam()
        {
            int NieuwsteNummer = 0;
            foreach (DhStramienCelGroep Groep in mCelGroepen)
            {
                if (Groep.Naam.StartsWith("Groep "))
                {
                    // 6 is the length of 'Groep ', so the rest of the name is the candidate
                    // number.
                    string lNummerString = Groep.Naam.Substring(6);
                    if (LorsaLin.DhWaarde.Check(LorsaLin.eItemWaardeType.DhInt, lNummerString).Resultaat)
                    {
                        int lNummer = (int)LorsaLin.DhWaarde.WaardeFromString(LorsaLin.eItemWaardeType.DhInt, lNummerString);
                        if (lNummer > NieuwsteNummer)
                        {
                            NieuwsteNummer = lNummer;
                        }
                    }
                }
            }
            return "Groep " + LorsaLin.DhWaarde.WaardeToString(LorsaLin.eItemWaardeType.DhInt, NieuwsteNummer + 1);
        }
        /// <summary>
        /// First cell group with exactly this name, or null; ZetCelGroep and ZetCellenGroep create
        /// the group when null comes back.
        /// </summary>
        public DhStramienCelGroep GeefCelGroep(string Naam)
        {
            return mCelGroepen.FirstOrDefault(g => g.Naam == Naam); ;
        }
        // in udt
        public void ZetCelGroep(DhStramienCel Cel, string Groep)
        {
            // Moves one cell to the named group, creating the group if needed, and keeps default
            // placements in step. A group whose placement equals the box computed from its cells
            // gets that box recomputed after the move, because the box depends on which cells
            // belong to the group. Both checks run before the move, while membership still matches
            // the stored placements. A group left without cells gets null from
            // GeefDefaultCelGroepPlaatsing. A new cell with no group yet gives false for its old
            // group.
            DhStramienCelGroep lStandaardGroep = Cel.Groep;
            bool lStandaardDefault = HeeftCelGroepDefaultPlaatsing(lStandaardGroep);  // onthoud hier want verderop veranderen we de Plaatsing van de standaardGroep

            DhStramienCelGroep lGroep = GeefCelGroep(Groep);
            if (lGroep == null)
            {
                lGroep = new DhStramienCelGroep(Groep);
                mCelGroepen.Add(lGroep);
                lGroep.Ouder = this;
            }
            bool lGroepDefault = HeeftCelGroepDefaultPlaatsing(lGroep);    // onthoud hier want straks veranderen we de plaatsing van lGroep

            Cel.Groep = lGroep;

            // plaatsingen eventueel aanpassen
            if (lStandaardDefault)
                lStandaardGroep.Plaatsing = GeefDefaultCelGroepPlaatsing(lStandaardGroep);
            // A placement that differs from the default is left alone; only groups that were on
            // their default follow the new membership.
            if (lGroepDefault)
                lGroep.Plaatsing = GeefDefaultCelGroepPlaatsing(lGroep);
        }
        // in udt
        public void ZetCellenGroep(List<DhStramienCel> Cellen, string Groep)
        {
            // Gathers, once each, the source groups that are on their default placement before
            // anything moves; afterwards their placements would no longer match their cell sets.
            List<DhStramienCelGroep> lVanGroepen = new List<DhStramienCelGroep>();
            foreach (DhStramienCel Cel in Cellen)
            {
                if (!lVanGroepen.Contains(Cel.Groep) && HeeftCelGroepDefaultPlaatsing(Cel.Groep))
                    lVanGroepen.Add(Cel.Groep);
            }

            DhStramienCelGroep lGroep = GeefCelGroep(Groep);
            if (lGroep == null)
            {
                lGroep = new DhStramienCelGroep(Groep);
                mCelGroepen.Add(lGroep);
                lGroep.Ouder = this;
            }
            bool lGroepDefault = HeeftCelGroepDefaultPlaatsing(lGroep);    // onthoud hier want straks veranderen we de plaatsing van lGroep

            // Every cell is moved before any placement is recomputed, so each box is built once,
            // from the final membership.
            foreach (DhStramienCel Cel in Cellen)
            {
                Cel.Groep = lGroep;
            }

            // plaatsingen eventueel aanpassen
            foreach (DhStramienCelGroep Groep2 in lVanGroepen)
            {
                // A source group emptied by the move gets a null placement here.
                Groep2.Plaatsing = GeefDefaultCelGroepPlaatsing(Groep2);
            }
            if (lGroepDefault)
                lGroep.Plaatsing = GeefDefaultCelGroepPlaatsing(lGroep);
        }
        public bool HeeftGebouwVerwijzing(DhGebouw Gebouw)
        {
            return false;
        }
        /// <summary>
        /// Recomputes every spacing from this grid's own parameters, then turns each grid
        /// coordinate into a distance with MaatTot, so fractional coordinates land between lines.
        /// Example: X spacings 3000 and 4000 with x = 1.5 give 3000 + 0.5*4000 = 5000.
        /// </summary>
        public DhGePunt GeefStramienPuntLokatie(DhStramienPunt StramienPunt)
        {
            BerekenMaten(null);
            double lX = MaatTot(mMatenX, StramienPunt.x);
            double lY = MaatTot(mMatenY, StramienPunt.y);
            double lZ = MaatTot(mMatenZ, StramienPunt.z);
            return new DhGePunt(lX, lY, lZ);
        }
        /// <summary>
        /// Returns a copy of BasisPunt moved one spacing along the given direction, using the
        /// spacing whose index is the point's coordinate in that direction cast to int, with the
        /// value last computed. That index must be below N-1 on that axis; a direction outside 0 to
        /// 2 returns the unchanged copy.
        /// </summary>
        public DhGePunt GeefVolgendePunt(DhStramienPunt StramienPunt, DhGePunt BasisPunt, int Richting)
        {
            DhGePunt lPunt = BasisPunt.Copy() as DhGePunt;
            switch (Richting)
            {
                case 0: lPunt.x += mMatenX[(int)StramienPunt.x].Waarde; break;
                case 1: lPunt.y += mMatenY[(int)StramienPunt.y].Waarde; break;
                case 2: lPunt.z += mMatenZ[(int)StramienPunt.z].Waarde; break;
            }
            return lPunt;
        }
        /// <summary>
        /// Null means the grid's own parameters; the results stay in each spacing's Waarde for
        /// later reads, such as in GeefVolgendePunt.
        /// </summary>
        public void BerekenMaten(DhStramienParameters StramienParameters)
        {
            BerekenMatenX(StramienParameters);
            BerekenMatenY(StramienParameters);
            BerekenMatenZ(StramienParameters);
        }
        /// <summary>
        /// Length of the whole X axis: after recomputing, MaatTot with index NX adds all NX-1
        /// spacings in full. Example: spacings 3000, 4000 and 5000 give 12000.
        /// </summary>
        public double GeefTotaalMaatX(DhStramienParameters PlaatsParameters = null)
        {
            BerekenMatenX(PlaatsParameters);
            return MaatTot(mMatenX, mNX);
        }
        public double GeefTotaalMaatY(DhStramienParameters PlaatsParameters = null)
        {
            BerekenMatenY(PlaatsParameters);
            return MaatTot(mMatenY, mNY);
        }
        public double GeefTotaalMaatZ(DhStramienParameters PlaatsParameters = null)
        {
            BerekenMatenZ(PlaatsParameters);
            return MaatTot(mMatenZ, mNZ);
        }
        public DhStramienParameters BerekenSubstramienParameters(DhSubstramienRelatie SubstramienRelatie, DhStramienObject SubGebouwStramien, DhStramienPlaatsing Plaatsing)
        {
            DhStramienParameters lSubParameters = SubstramienRelatie.Parameters.Copy() as DhStramienParameters;
            lSubParameters.ZetWijzigbaar(true);   // het geeft niet dat deze niet in de database past, het gaat alleen om waardes

            if (SubGebouwStramien != null)
            {
                // vul eventuele ontbrekende standaard subparameters in
                foreach (DhStramienParameter GebouwPar in SubGebouwStramien.Parameters)
                {
                    DhStramienParameter SubPar = lSubParameters[GebouwPar.Naam];
                    if (SubPar == null)
                    {
                        DhStramienParameter Kopie = GebouwPar.Copy() as DhStramienParameter;
                        Kopie.Wijzigbaar = true;
                        lSubParameters.Add(Kopie);
                    }
                    else if (!SubPar.HeeftWaarde)
                    {
                        SubPar.Waarde = GebouwPar.Waarde;
                    }
                }
            }

            if (Plaatsing != null)
                Plaatsing.VulParametersIn(this, lSubParameters);

            return lSubParameters;
        }
        /// <summary>
        /// Picks the view from the side of the grid's middle the point lies on, with integer
        /// division for the middle. Example: NX = 5 gives 5/2 = 2, so x = 1 gives a left view and x
        /// = 2 a right view. Normals outside 0 to 2 return the three-dimensional view.
        /// </summary>
        public SnedeType GeefAanzicht(int Normaal, DhStramienPunt Punt)
        {
            switch (Normaal)
            {
                case 0:
                    if (Punt.x < mNX / 2)
                        return SnedeType.LinkerAanzicht;
                    else
                        return SnedeType.RechterAanzicht;
                case 1:
                    if (Punt.y < mNY / 2)
                        return SnedeType.VoorAanzicht;
                    else
                        return SnedeType.AchterAanzicht;
                case 2:
                    if (Punt.z < mNZ / 2)
                        return SnedeType.OnderAanzicht;
                    else
                        return SnedeType.BovenAanzicht;
                default: return SnedeType.DrieD; // kan niet
            }
        }
        /// <summary>
        /// Unites the grid boxes of the faces; an empty list returns the box as freshly
        /// constructed.
        /// </summary>
        public DhStramienBoundingBox BepaalStramienBoundingBox(List<DhStramienConstructie> Constructies)
        {
            DhStramienBoundingBox lBB = new DhStramienBoundingBox();
            foreach (DhStramienConstructie Constructie in Constructies)
            {
                lBB.Verenig(Constructie.BepaalStramienBoundingBox());
            }
            return lBB;
        }
        /// <summary>
        /// True when the face lies on the first or last line along its normal. Example: with NX =
        /// 4, X faces at x = 0 and x = 3 are outside faces.
        /// </summary>
        public bool GrenstConstructieAanBuitenkant(DhStramienConstructie Constructie)
        {
            switch (Constructie.Normaal)
            {
                case 0: return Constructie.VanX == 0 || Constructie.VanX == mNX - 1;
                case 1: return Constructie.VanY == 0 || Constructie.VanY == mNY - 1;
                case 2: return Constructie.VanZ == 0 || Constructie.VanZ == mNZ - 1;
                default: throw new LorsaLin.DhException("Gaan we de stramien op een nog hoger plan brengen?");
            }
        }
        /// <summary>
        /// The default box is computed with the group's current orientation, so the old orientation
        /// is put back first to test whether the placement was the default under it. Then the new
        /// orientation is set and, if the placement had been the default, it is replaced by the
        /// default for the new orientation. The group must already have a placement.
        /// </summary>
        public void VerwerkCelGroepOrientatie(DhStramienCelGroep CelGroep, DhStramienPlaatsing.OrientatieEnumType OudeOrientatie, DhStramienPlaatsing.OrientatieEnumType NieuweOrientatie)
        {
            CelGroep.Plaatsing.Orientatie = OudeOrientatie;
            bool Default = HeeftCelGroepDefaultPlaatsing(CelGroep);
            CelGroep.Plaatsing.Orientatie = NieuweOrientatie;
            if (Default)
                CelGroep.Plaatsing = GeefDefaultCelGroepPlaatsing(CelGroep);
        }
        /// <summary>
        /// Moves every cell of the group to its "Z=k" standard group and then removes the group,
        /// unless it is itself the standard group that its cells return to.
        /// The result is true only when the move made the group count change, meaning a standard
        /// group had to be created.
        /// </summary>
        public bool VerwijderCelGroep(DhStramienCelGroep CelGroep)
        {
            // onthoud hoeveel groepen er zijn
            int n = mCelGroepen.Count;
            // ken alle Cellen uit de Groep toe aan hun standaardgroep
            foreach (DhStramienCel Cel in GeefGroepCellen(CelGroep))
            {
                // GeefGroepCellen returns a separate list, so moving cells inside this loop does
                // not disturb the iteration; the standard group depends on each cell's Z index, so
                // cells from several floors go back to several 'Z=k' groups.
                DhStramienCelGroep StandaardGroep = GeefStandaardGroep(Cel);
                ZetCelGroep(Cel, StandaardGroep.Naam);
            }
            // kijk of Groep verwijderd was en verwijder hem
            bool Result = (n != mCelGroepen.Count);
            if (!AlleCellen.Any(c => c.Groep == CelGroep))
                mCelGroepen.Remove(CelGroep);
            return Result;
        }
        /// <summary>
        /// Fills the grid from a database object; for an instance, the part object is the
        /// instance's first db_stramien sub-object. Counts, origin and angle come from named items
        /// with defaults, spacings from the 'maat' items, and faces and edges from the stored
        /// relations; faces whose groups share a name are then made to share one group object.
        /// Cells are not read from the model. They are rebuilt with their 'Z=k' standard groups, so
        /// cell groups set earlier do not come back by this path.
        /// </summary>
        private void LeesUitModel(DhDbObject DatabaseObject)
        {
            if (DatabaseObject is DhInstantie)
            {
                mInstantie = DatabaseObject as DhInstantie;
                // Takes the first of the instance's db_stramien sub-objects, so the instance must
                // have one.
                mDeelObject =  mInstantie.GeefDeelObjecten(DhDbKlasseEnum.db_stramien)[0] as DhDeelObject;
            }
            else
            {
                mDeelObject = DatabaseObject as DhDeelObject;
                mInstantie = null;
            }
            mNaam = DatabaseObject.Naam;
            mKlasseEnum = DatabaseObject.Klasse;
            // nx, ny, nz
            DhItem lItem;
            lItem = DhStramienDb.ZekerItem(DatabaseObject, "aantal lijnen x", LorsaLin.eItemWaardeType.DhInt, 0);
            mNX = (int)lItem.Waarde;
            lItem = DhStramienDb.ZekerItem(DatabaseObject, "aantal lijnen y", LorsaLin.eItemWaardeType.DhInt, 0);
            mNY = (int)lItem.Waarde;
            lItem = DhStramienDb.ZekerItem(DatabaseObject, "aantal lijnen z", LorsaLin.eItemWaardeType.DhInt, 0);
            mNZ = (int)lItem.Waarde;
            mPlaatsing = new DhStramienPlaatsingOnafhankelijk();
            DhItemEigenschap lOorsprongItem = DhStramienDb.ZekerItem(DatabaseObject, "nulpunt", LorsaLin.eItemWaardeType.DhPunt, new DhGePunt()) as DhItemEigenschap;
            mPlaatsing.Oorsprong = lOorsprongItem.Waarde as DhGePunt;
            lItem = DhStramienDb.ZekerItem(DatabaseObject, "hoek", LorsaLin.eItemWaardeType.DhDouble, 0.0);
            mPlaatsing.Hoek = (double)lItem.Waarde;
            mParameters = new DhStramienParameters();
            mParameters.LeesUitModel(DatabaseObject, "");
            // maten
            mMatenX = LeesMatenUitModel(DatabaseObject, "x", mNX);
            mMatenY = LeesMatenUitModel(DatabaseObject, "y", mNY);
            mMatenZ = LeesMatenUitModel(DatabaseObject, "z", mNZ);

            // constructies
            mConstructieGroepen = new List<DhStramienConstructieGroep>();
            // The counts must be read before this call, because it sizes the face and edge arrays
            // from them.
            LeesConstructiesEnKnooplijnenUitModel(DatabaseObject);
            // The first face seen with a given group name supplies the shared group object, and
            // later faces with that name are pointed at it, so reference comparisons such as
            // GeefGroepConstructies work.
            foreach (DhStramienConstructie Constructie in AlleConstructies)
            {
                DhStramienConstructieGroep constructieGroep = mConstructieGroepen.FirstOrDefault(g => g.Naam == Constructie.Groep.Naam);
                if (constructieGroep == null)
                {
                    constructieGroep = Constructie.Groep;
                    mConstructieGroepen.Add(constructieGroep);
                }
                else
                {
                    Constructie.Groep = constructieGroep;
                }
            }
            // substramienen
            mSubstramienRelaties = LeesSubstramienenUitModel(DatabaseObject);

            // cellen
            mCellen = new List<List<List<DhStramienCel>>>();
            mCelGroepen = new List<DhStramienCelGroep>();
            // With old counts of 0, every cell is created new and gets its 'Z=k' group;
            // mCelGroepen was just emptied, so those groups are created here.
            UpdateCellen(0, mNX, 0, mNY, 0, mNZ);
        }
        /// <summary>
        /// Writes the grid into the model object it came from, taking the instance before the part
        /// object; a grid never stored gets a new part object of its class, added to the model.
        /// Each item is fetched through ZekerItem, given its value and marked changed. Then
        /// parameters, spacings, faces with their edges, and sub-grid relations follow.
        /// </summary>
        public void SchrijfNaarModel(DhModel Model)
        {
            DhDbObject lDbObjInstantieOfDeel;
            if (mInstantie != null)
            {
                lDbObjInstantieOfDeel = mInstantie;
            }
            else if (mDeelObject != null)
            {
                lDbObjInstantieOfDeel = mDeelObject;
            }
            else // hiervoor worden Deelobject en Instantie gecreeerd!
            {
                // From here on mDeelObject is set, so a later call writes into this same object
                // instead of adding another.
                mDeelObject = new DhDeelObject(mKlasseEnum);
                lDbObjInstantieOfDeel = mDeelObject;
                Model.VoegObjectToe(mDeelObject);
                mDeelObject.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
            }
            lDbObjInstantieOfDeel.Naam = mNaam;
            lDbObjInstantieOfDeel.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            DhItemEigenschap lItem;
            lItem = DhStramienDb.ZekerItem(lDbObjInstantieOfDeel, "aantal lijnen x", LorsaLin.eItemWaardeType.DhInt, 0);
            lItem.Waarde = mNX;
            lItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            lItem = DhStramienDb.ZekerItem(lDbObjInstantieOfDeel, "aantal lijnen y", LorsaLin.eItemWaardeType.DhInt, 0);
            lItem.Waarde = mNY;
            lItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            lItem = DhStramienDb.ZekerItem(lDbObjInstantieOfDeel, "aantal lijnen z", LorsaLin.eItemWaardeType.DhInt, 0);
            lItem.Waarde = mNZ;
            lItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            DhItemEigenschap lOorsprongItem = DhStramienDb.ZekerItem(lDbObjInstantieOfDeel, "nulpunt", LorsaLin.eItemWaardeType.DhPunt, new DhGePunt()) as DhItemEigenschap;
            lOorsprongItem.Waarde = mPlaatsing.Oorsprong;
            lOorsprongItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            lItem = DhStramienDb.ZekerItem(lDbObjInstantieOfDeel, "hoek", LorsaLin.eItemWaardeType.DhDouble, 0.0);
            lItem.Waarde = mPlaatsing.Hoek;
            lItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            mParameters.SchrijfNaarModel(lDbObjInstantieOfDeel, "");
            SchrijfMatenNaarModel(lDbObjInstantieOfDeel, "x", mMatenX);
            SchrijfMatenNaarModel(lDbObjInstantieOfDeel, "y", mMatenY);
            SchrijfMatenNaarModel(lDbObjInstantieOfDeel, "z", mMatenZ);
            SchrijfConstructiesEnKnooplijnenNaarModel(lDbObjInstantieOfDeel);
            SchrijfSubstramienenNaarModel(lDbObjInstantieOfDeel);
        }
        /// <summary>
        /// Removes the grid from the model. A grid that was never stored returns at once; otherwise
        /// every edge, face and sub-grid relation is removed first, and then the stored object
        /// itself, by its id.
        /// </summary>
        public void VerwijderUitModel()
        {
            DhDbObject lDbObjInstantieOfDeel;
            if (mInstantie != null)
            {
                lDbObjInstantieOfDeel = mInstantie;
            }
            else if (mDeelObject != null)
            {
                lDbObjInstantieOfDeel = mDeelObject;
            }
            else
            {
                return;
            }
            DhModel Model = lDbObjInstantieOfDeel.Model;
            foreach (DhStramienKnooplijn Knooplijn in AlleKnooplijnen)
            {
                Knooplijn.VerwijderUitModel();
            }
            foreach (DhStramienConstructie Constructie in AlleConstructies)
            {
                Constructie.VerwijderUitModel();
            }
            foreach (DhSubstramienRelatie Relatie in mSubstramienRelaties)
            {
                Relatie.VerwijderUitModel(lDbObjInstantieOfDeel);
            }
            Model.VerwijderObject(lDbObjInstantieOfDeel.ObjectId);
        }
        /// <summary>
        /// Default placement for one face: its box from Van to Tot, with the corners ordered for
        /// the view that GeefAanzicht picks from the face's normal and start point.
        /// </summary>
        public DhStramienPlaatsingInwendig GeefDefaultConstructiePlaatsing(DhStramienConstructie Constructie)
        {
            DhStramienPlaatsingInwendig Plaatsing = new DhStramienPlaatsingInwendig();
            DhStramienBoundingBox bb = new DhStramienBoundingBox(Constructie.Van, Constructie.Tot);
            SnedeType st = GeefAanzicht(Constructie.Normaal, Constructie.Van);
            return GeefDefaultCPlaatsing(bb, st);
        }
        /// <summary>
        /// Same as for one face, but the box spans every face of the group and the view comes from
        /// the first of them, so the group must contain at least one face.
        /// </summary>
        public DhStramienPlaatsingInwendig GeefDefaultConstructieGroepPlaatsing(DhStramienConstructieGroep Groep)
        {
            DhStramienPlaatsingInwendig Plaatsing = new DhStramienPlaatsingInwendig();
            List<DhStramienConstructie> lijst = GeefGroepConstructies(Groep);
            DhStramienBoundingBox bb = BepaalStramienBoundingBox(lijst);
            SnedeType st = GeefAanzicht(lijst[0].Normaal, lijst[0].Van);
            return GeefDefaultCPlaatsing(bb, st);
        }
        /// <summary>
        /// Two grids match when their stored objects have the same id, taking the instance id
        /// before the part object id; a grid without a part object never matches, not even itself.
        /// </summary>
        public bool EqualsIdsInDb(DhStramienObject Stramien)
        {
            if (mDeelObject == null || Stramien.mDeelObject == null) return false;
            Guid ObjectId;
            if (mInstantie != null)
                ObjectId = mInstantie.ObjectId;
            else
                ObjectId = mDeelObject.ObjectId; ;
            Guid StramienObjectId;
            if (Stramien.mInstantie != null)
                StramienObjectId = Stramien.mInstantie.ObjectId;
            else
                StramienObjectId = Stramien.mDeelObject.ObjectId;
            return ObjectId.Equals(StramienObjectId);
        }
        /// <summary>
        /// Tests whether the absolute difference is within fuzz, inclusive. Example: 1.0000005 and
        /// 1 count as equal at the default 1e-6.
        /// </summary>
        private static bool Fequal(double i, double j, double fuzz = 0.000001)
        {
            if (fuzz >= Math.Abs(i - j)) return true;
            return false;
        }
        /// <summary>
        /// Splits the spacing list at the absolute coordinate waardeLijn, measured from the first
        /// line. It walks the spacings keeping a running total. In the spacing that reaches past
        /// the coordinate, lLijn is the part before the coordinate and lAfstand the part after it,
        /// and the spacing is replaced by those two. Example: [3000, 4000] at 5000 becomes [3000,
        /// 2000, 2000]. A coordinate of 0, one already on a line, or one at or beyond the total
        /// length leaves the list unchanged.
        /// </summary>
        private void VoegenMatenToe(ref System.Collections.Generic.List<double> matenLijst, double waardeLijn)
        {
            double lScheidingsstreepjesTot = 0;
            int i = 0;
            double lLijn = waardeLijn;

            // lijn en lijst zijn al gescheiden
            if (Fequal(lLijn, 0, 0.000001))
                return;
            while (i < matenLijst.Count)
            {
                // True for the first spacing whose end lies past the coordinate, which is the
                // spacing containing it.
                if (matenLijst[i] + lScheidingsstreepjesTot > waardeLijn)
                {
                    double lAfstand = matenLijst[i] - lLijn;

                    // lAfstand equal to the spacing means lLijn is 0: the coordinate sits on the
                    // spacing's start line, so no split is made.
                    if (Fequal(lAfstand, 0, 0.000001) || lAfstand.Equals(matenLijst[i]))
                        break;
                    if (lAfstand < 0)
                    {
                        int j = i + 1;

                        if (j < matenLijst.Count && Math.Abs(lAfstand) < matenLijst[j])  // insert element daarna
                        {
                            matenLijst[j] = matenLijst[j] - Math.Abs(lAfstand);
                            matenLijst.Insert(j, Math.Abs(lAfstand));
                        }
                    }
                    else
                    {
                        // The two parts replace the old spacing in order, so lLijn + lAfstand
                        // equals the old value and the list keeps its sum.
                        matenLijst[i] = lAfstand;
                        matenLijst.Insert(i, lLijn);
                    }
                    return;
                }
                // Moves to the next spacing; lLijn becomes the coordinate's distance from that
                // spacing's start.
                lScheidingsstreepjesTot += matenLijst[i];
                lLijn -= matenLijst[i];
                i++;
            }
        }
        /// <summary>
        /// Returns a new grid with extra lines at the distinct X, Y and Z coordinates of the given
        /// points, or null when no coordinate adds a line. The new grid keeps only this grid's name
        /// and the split spacings: faces, edges and cells are created fresh by the count setters
        /// with standard groups, and this grid is not changed. Example: X spacings [3000, 4000]
        /// with points at x = 5000 give X spacings [3000, 2000, 2000] and NX = 4.
        /// </summary>
        public DhStramienObject VoegMatenToe(DhGePunten lijst)
        {
            // lijsten met maten van dit stramien worden gelezen
            List<double> nmatenLijstX = MatenX.Select(x => x.Waarde).ToList();
            List<double> nmatenLijstY = MatenY.Select(x => x.Waarde).ToList();
            List<double> nmatenLijstZ = MatenZ.Select(x => x.Waarde).ToList();
            int lNX = MatenX.Count();
            int lNY = MatenY.Count();
            int lNZ = MatenZ.Count();

            // Distinct avoids splitting twice at one coordinate; each split recomputes positions
            // from the current list, so later coordinates still fall in the right spacing.
            IOrderedEnumerable<double> ontdubbeldegelegenhedenpunt_X = lijst.Select(p => p.x).Distinct().OrderBy(c => c);
            IOrderedEnumerable<double> ontdubbeldegelegenhedenpunt_Y = lijst.Select(p => p.y).Distinct().OrderBy(c => c);
            IOrderedEnumerable<double> ontdubbeldegelegenhedenpunt_Z = lijst.Select(p => p.z).Distinct().OrderBy(c => c);
            //Alle ruimten die in deze lijst voorkomen, worden op het maten-lijstje gezet, in de juiste volgorde!
            foreach (var item in ontdubbeldegelegenhedenpunt_X)
            {
                VoegenMatenToe(ref nmatenLijstX, item);
            }
            foreach (var item in ontdubbeldegelegenhedenpunt_Y)
            {
                VoegenMatenToe(ref nmatenLijstY, item);
            }
            foreach (var item in ontdubbeldegelegenhedenpunt_Z)
            {
                VoegenMatenToe(ref nmatenLijstZ, item);
            }
            DhStramienObject uitbreideStramien = new DhStramienObject();
            // Setting the count makes the setter add blank spacings, which the loops below
            // overwrite with the computed values.
            uitbreideStramien.NX = nmatenLijstX.Count + 1;
            uitbreideStramien.NY = nmatenLijstY.Count + 1;
            uitbreideStramien.NZ = nmatenLijstZ.Count + 1;
            // vullen maten
            for (int j = 0; j < nmatenLijstX.Count; j++)
            {
                uitbreideStramien.MatenX[j] = new DhStramienMaat() { Waarde = nmatenLijstX[j] };
            }
            for (int j = 0; j < nmatenLijstY.Count; j++)
            {
                uitbreideStramien.MatenY[j] = new DhStramienMaat() { Waarde = nmatenLijstY[j] };
            }
            for (int j = 0; j < nmatenLijstZ.Count; j++)
            {
                uitbreideStramien.MatenZ[j] = new DhStramienMaat() { Waarde = nmatenLijstZ[j] };
            }

            bool ErIsIetsVeranderd = false;

            // Compares the spacing counts before and after; each split adds one entry, so equal
            // counts mean no split happened on any axis.
            if (lNX != uitbreideStramien.MatenX.Count)
                ErIsIetsVeranderd = true;
            if (lNY != uitbreideStramien.MatenY.Count)
                ErIsIetsVeranderd = true;
            if (lNZ != uitbreideStramien.MatenZ.Count)
                ErIsIetsVeranderd = true;

            if (!ErIsIetsVeranderd)
                return null;
            uitbreideStramien.Naam = Naam;
            return uitbreideStramien;
        }
        /// <summary>
        /// Keeps the X spacings at NX-1 entries: growing appends blank spacings owned by this grid,
        /// and shrinking drops spacings from the end. Example: going from 3 to 5 lines appends two
        /// (i = 2 and 3); going from 5 to 3 removes entries 2 and 3.
        /// </summary>
        private void UpdateMatenX(int NXOud, int NXNieuw)
        {
            for (int i = NXOud - 1; i < NXNieuw - 1; i++)
            {
                DhStramienMaat Maat = new DhStramienMaat();
                mMatenX.Add(Maat);
                Maat.Ouder = this;
            }
            if (NXOud > NXNieuw)
                mMatenX.RemoveRange(NXNieuw - 1, NXOud - NXNieuw);
        }
        /// <summary>
        /// Same as UpdateMatenX, for the Y spacings.
        /// </summary>
        private void UpdateMatenY(int NYOud, int NYNieuw)
        {
            for (int i = NYOud - 1; i < NYNieuw - 1; i++)
            {
                DhStramienMaat Maat = new DhStramienMaat();
                mMatenY.Add(Maat);
                Maat.Ouder = this;
            }
            if (NYOud > NYNieuw)
                mMatenY.RemoveRange(NYNieuw - 1, NYOud - NYNieuw);
        }
        private void UpdateMatenZ(int NZOud, int NZNieuw)
        {
            for (int i = NZOud - 1; i < NZNieuw - 1; i++)
            {
                DhStramienMaat Maat = new DhStramienMaat();
                mMatenZ.Add(Maat);
                Maat.Ouder = this;
            }
            if (NZOud > NZNieuw)
                mMatenZ.RemoveRange(NZNieuw - 1, NZOud - NZNieuw);
        }
        /// <summary>
        /// Replaces the three face arrays with null-filled ones shaped [NX][NY-1][NZ-1],
        /// [NX-1][NY][NZ-1] and [NX-1][NY-1][NZ] from the current counts. The old arrays are left
        /// intact, and UpdateConstructies relies on that to copy from them.
        /// </summary>
        private void InitialiseerConstructies()
        {
            mConstructiesX = new List<List<List<DhStramienConstructie>>>();
            for (int i = 0; i < mNX; i++)
            {
                List<List<DhStramienConstructie>> lX = new List<List<DhStramienConstructie>>();
                for (int j = 0; j < mNY - 1; j++)
                {
                    List<DhStramienConstructie> lY = new List<DhStramienConstructie>();
                    for (int k = 0; k < mNZ - 1; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mConstructiesX.Add(lX);
            }
            mConstructiesY = new List<List<List<DhStramienConstructie>>>();
            for (int i = 0; i < mNX - 1; i++)
            {
                List<List<DhStramienConstructie>> lX = new List<List<DhStramienConstructie>>();
                for (int j = 0; j < mNY; j++)
                {
                    List<DhStramienConstructie> lY = new List<DhStramienConstructie>();
                    for (int k = 0; k < mNZ - 1; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mConstructiesY.Add(lX);
            }
            mConstructiesZ = new List<List<List<DhStramienConstructie>>>();
            for (int i = 0; i < mNX - 1; i++)
            {
                List<List<DhStramienConstructie>> lX = new List<List<DhStramienConstructie>>();
                for (int j = 0; j < mNY - 1; j++)
                {
                    List<DhStramienConstructie> lY = new List<DhStramienConstructie>();
                    for (int k = 0; k < mNZ; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mConstructiesZ.Add(lX);
            }
        }
        /// <summary>
        /// Replaces the three edge arrays with null-filled ones shaped [NX-1][NY][NZ],
        /// [NX][NY-1][NZ] and [NX][NY][NZ-1]; the old arrays stay intact for UpdateKnooplijnen to
        /// copy from.
        /// </summary>
        private void InitialiseerKnooplijnen()
        {
            mKnooplijnenX = new List<List<List<DhStramienKnooplijn>>>();
            for (int i = 0; i < mNX - 1; i++)
            {
                List<List<DhStramienKnooplijn>> lX = new List<List<DhStramienKnooplijn>>();
                for (int j = 0; j < mNY; j++)
                {
                    List<DhStramienKnooplijn> lY = new List<DhStramienKnooplijn>();
                    for (int k = 0; k < mNZ; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mKnooplijnenX.Add(lX);
            }
            mKnooplijnenY = new List<List<List<DhStramienKnooplijn>>>();
            for (int i = 0; i < mNX; i++)
            {
                List<List<DhStramienKnooplijn>> lX = new List<List<DhStramienKnooplijn>>();
                for (int j = 0; j < mNY - 1; j++)
                {
                    List<DhStramienKnooplijn> lY = new List<DhStramienKnooplijn>();
                    for (int k = 0; k < mNZ; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mKnooplijnenY.Add(lX);
            }
            mKnooplijnenZ = new List<List<List<DhStramienKnooplijn>>>();
            for (int i = 0; i < mNX; i++)
            {
                List<List<DhStramienKnooplijn>> lX = new List<List<DhStramienKnooplijn>>();
                for (int j = 0; j < mNY; j++)
                {
                    List<DhStramienKnooplijn> lY = new List<DhStramienKnooplijn>();
                    for (int k = 0; k < mNZ - 1; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mKnooplijnenZ.Add(lX);
            }
        }
        /// <summary>
        /// Replaces the cell array with a null-filled one shaped [NX-1][NY-1][NZ-1]; the old array
        /// stays intact for UpdateCellen.
        /// </summary>
        private void InitialiseerCellen()
        {
            mCellen = new List<List<List<DhStramienCel>>>();
            for (int i = 0; i < mNX - 1; i++)
            {
                List<List<DhStramienCel>> lX = new List<List<DhStramienCel>>();
                for (int j = 0; j < mNY - 1; j++)
                {
                    List<DhStramienCel> lY = new List<DhStramienCel>();
                    for (int k = 0; k < mNZ - 1; k++)
                    {
                        lY.Add(null);
                    }
                    lX.Add(lY);
                }
                mCellen.Add(lX);
            }
        }
        /// <summary>
        /// Rebuilds the face arrays for new counts. It keeps a reference to the old arrays, makes
        /// new null-filled ones, copies every old face whose indices fit the new shape, and creates
        /// a face with its standard group in each slot outside the old shape. Faces that no longer
        /// fit are dropped. Example: NX going from 3 to 4 with NY = NZ = 2 creates X face (3,0,0),
        /// named 'rechtergevel' because 3 equals NX-1, while X face (2,0,0) keeps the group it had.
        /// </summary>
        private void UpdateConstructies(int NXOud, int NXNieuw, int NYOud, int NYNieuw, int NZOud, int NZNieuw)
        {
            // voer alleen als de maten NX of NY of NZ veranderd zijn
            if (NXOud == NXNieuw && NYOud == NYNieuw && NZOud == NZNieuw) return;
            // onthoud de constructies en knooplijnen oud
            List<List<List<DhStramienConstructie>>> OudConstructiesX = mConstructiesX;
            List<List<List<DhStramienConstructie>>> OudConstructiesY = mConstructiesY;
            List<List<List<DhStramienConstructie>>> OudConstructiesZ = mConstructiesZ;
            InitialiseerConstructies();
            // kopiëer de oude waardes
            for (int i = 0; i < NXOud; i++)
            {
                for (int j = 0; j < NYOud - 1; j++)
                {
                    for (int k = 0; k < NZOud - 1; k++)
                    {
                        // Old slots are read within the old shape, and new slots are written only
                        // where the index also fits the new shape.
                        if (OudConstructiesX[i][j][k] != null && i < NXNieuw && j < NYNieuw - 1 && k < NZNieuw - 1)
                        {
                            mConstructiesX[i][j][k] = OudConstructiesX[i][j][k];
                        }
                    }
                }
            }
            for (int i = 0; i < NXOud - 1; i++)
            {
                for (int j = 0; j < NYOud; j++)
                {
                    for (int k = 0; k < NZOud - 1; k++)
                    {
                        if (OudConstructiesY[i][j][k] != null && i < NXNieuw - 1 && j < NYNieuw && k < NZNieuw - 1)
                        {
                            mConstructiesY[i][j][k] = OudConstructiesY[i][j][k];
                        }
                    }
                }
            }
            for (int i = 0; i < NXOud - 1; i++)
            {
                for (int j = 0; j < NYOud - 1; j++)
                {
                    for (int k = 0; k < NZOud; k++)
                    {
                        if (OudConstructiesZ[i][j][k] != null && i < NXNieuw - 1 && j < NYNieuw - 1 && k < NZNieuw)
                        {
                            mConstructiesZ[i][j][k] = OudConstructiesZ[i][j][k];
                        }
                    }
                }
            }
            // Ontbrekende constructies worden toegevoegd
            for (int i = 0; i < NXNieuw; i++)
            {
                for (int j = 0; j < NYNieuw - 1; j++)
                {
                    for (int k = 0; k < NZNieuw - 1; k++)
                    {
                        // Slots inside the old shape are skipped even when null, so only the grown
                        // part gets new faces.
                        if (i >= NXOud || j >= NYOud - 1 || k >= NZOud - 1)
                        {
                            DhStramienConstructie c = new DhStramienConstructie(0, i, j, k);
                            // The standard group name depends on the new counts, which mNX, mNY
                            // and mNZ already hold.
                            c.Groep = GeefStandaardGroep(c);
                            mConstructiesX[i][j][k] = c;
                            c.Ouder = this;
                        }
                    }
                }
            }
            for (int i = 0; i < NXNieuw - 1; i++)
            {
                for (int j = 0; j < NYNieuw; j++)
                {
                    for (int k = 0; k < NZNieuw - 1; k++)
                    {
                        if (i >= NXOud - 1 || j >= NYOud || k >= NZOud - 1)
                        {
                            DhStramienConstructie c = new DhStramienConstructie(1, i, j, k);
                            c.Groep = GeefStandaardGroep(c);
                            mConstructiesY[i][j][k] = c;
                            c.Ouder = this;
                        }
                    }
                }
            }
            for (int i = 0; i < NXNieuw - 1; i++)
            {
                for (int j = 0; j < NYNieuw - 1; j++)
                {
                    for (int k = 0; k < NZNieuw; k++)
                    {
                        if (i >= NXOud - 1 || j >= NYOud - 1 || k >= NZOud)
                        {
                            DhStramienConstructie c = new DhStramienConstructie(2, i, j, k);
                            c.Groep = GeefStandaardGroep(c);
                            mConstructiesZ[i][j][k] = c;
                            c.Ouder = this;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same rebuild as UpdateConstructies, for the edge arrays: old edges that fit are kept,
        /// slots outside the old shape get new edges, and edges have no groups to assign.
        /// </summary>
        private void UpdateKnooplijnen(int NXOud, int NXNieuw, int NYOud, int NYNieuw, int NZOud, int NZNieuw)
        {
            // voer alleen als de maten NX of NY of NZ veranderd zijn
            if (NXOud == NXNieuw && NYOud == NYNieuw && NZOud == NZNieuw) return;
            // onthoud de knooplijnen oud en initialiseer nieuwe array
            List<List<List<DhStramienKnooplijn>>> OudKnooplijnenX = mKnooplijnenX;
            List<List<List<DhStramienKnooplijn>>> OudKnooplijnenY = mKnooplijnenY;
            List<List<List<DhStramienKnooplijn>>> OudKnooplijnenZ = mKnooplijnenZ;
            InitialiseerKnooplijnen();
            // kopiëer de oude waardes
            for (int i = 0; i < NXOud - 1; i++)
            {
                for (int j = 0; j < NYOud; j++)
                {
                    for (int k = 0; k < NZOud; k++)
                    {
                        if (OudKnooplijnenX[i][j][k] != null && i < NXNieuw - 1 && j < NYNieuw && k < NZNieuw)
                        {
                            mKnooplijnenX[i][j][k] = OudKnooplijnenX[i][j][k];
                        }
                    }
                }
            }
            for (int i = 0; i < NXOud; i++)
            {
                for (int j = 0; j < NYOud - 1; j++)
                {
                    for (int k = 0; k < NZOud; k++)
                    {
                        if (OudKnooplijnenY[i][j][k] != null && i < NXNieuw && j < NYNieuw - 1 && k < NZNieuw)
                        {
                            mKnooplijnenY[i][j][k] = OudKnooplijnenY[i][j][k];
                        }
                    }
                }
            }
            for (int i = 0; i < NXOud; i++)
            {
                for (int j = 0; j < NYOud; j++)
                {
                    for (int k = 0; k < NZOud - 1; k++)
                    {
                        if (OudKnooplijnenZ[i][j][k] != null && i < NXNieuw && j < NYNieuw && k < NZNieuw - 1)
                        {
                            mKnooplijnenZ[i][j][k] = OudKnooplijnenZ[i][j][k];
                        }
                    }
                }
            }
            // ontbrekende knooplijnen worden toegevoegd
            for (int i = 0; i < NXNieuw - 1; i++)
            {
                for (int j = 0; j < NYNieuw; j++)
                {
                    for (int k = 0; k < NZNieuw; k++)
                    {
                        if (i >= NXOud - 1 || j >= NYOud || k >= NZOud)
                        {
                            DhStramienKnooplijn kl = new DhStramienKnooplijn(0, i, j, k);
                            mKnooplijnenX[i][j][k] = kl;
                            kl.Ouder = this;
                        }
                    }
                }
            }
            for (int i = 0; i < NXNieuw; i++)
            {
                for (int j = 0; j < NYNieuw - 1; j++)
                {
                    for (int k = 0; k < NZNieuw; k++)
                    {
                        if (i >= NXOud || j >= NYOud - 1 || k >= NZOud)
                        {
                            DhStramienKnooplijn kl = new DhStramienKnooplijn(1, i, j, k);
                            mKnooplijnenY[i][j][k] = kl;
                            kl.Ouder = this;
                        }
                    }
                }
            }
            for (int i = 0; i < NXNieuw; i++)
            {
                for (int j = 0; j < NYNieuw; j++)
                {
                    for (int k = 0; k < NZNieuw - 1; k++)
                    {
                        if (i >= NXOud || j >= NYOud || k >= NZOud - 1)
                        {
                            DhStramienKnooplijn kl = new DhStramienKnooplijn(2, i, j, k);
                            mKnooplijnenZ[i][j][k] = kl;
                            kl.Ouder = this;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same rebuild for cells, with one extra step. New cells are put in their 'Z=k' groups
        /// only after all of them exist, because ZetCelGroep computes default placements by reading
        /// the Groep of every cell in the array, so no slot may still be null.
        /// </summary>
        private void UpdateCellen(int NXOud, int NXNieuw, int NYOud, int NYNieuw, int NZOud, int NZNieuw)
        {
            // voer alleen als de maten NX of NY of NZ veranderd zijn
            if (NXOud == NXNieuw && NYOud == NYNieuw && NZOud == NZNieuw) return;
            // onthoud de cellen oud
            List<List<List<DhStramienCel>>> OudCellen = mCellen;
            InitialiseerCellen();
            // kopiëer de oude waardes
            for (int i = 0; i < NXOud - 1; i++)
            {
                for (int j = 0; j < NYOud - 1; j++)
                {
                    for (int k = 0; k < NZOud - 1; k++)
                    {
                        if (OudCellen[i][j][k] != null && i < NXNieuw - 1 && j < NYNieuw - 1 && k < NZNieuw - 1)
                        {
                            mCellen[i][j][k] = OudCellen[i][j][k];
                        }
                    }
                }
            }
            // ontbrekende cellen worden toegevoegd
            for (int i = 0; i < NXNieuw - 1; i++)
            {
                for (int j = 0; j < NYNieuw - 1; j++)
                {
                    for (int k = 0; k < NZNieuw - 1; k++)
                    {
                        if (i >= NXOud - 1 || j >= NYOud - 1 || k >= NZOud - 1)
                        {
                            DhStramienCel Cel = new DhStramienCel(i, j, k);
                            mCellen[i][j][k] = Cel;
                            Cel.Ouder = this;
                        }
                    }
                }
            }
            // Update Groepen
            for (int i = 0; i < NXNieuw - 1; i++)
            {
                for (int j = 0; j < NYNieuw - 1; j++)
                {
                    for (int k = 0; k < NZNieuw - 1; k++)
                    {
                        if (i >= NXOud - 1 || j >= NYOud - 1 || k >= NZOud - 1)
                        {
                            DhStramienCelGroep Groep = GeefStandaardGroep(mCellen[i][j][k]);
                            // Goes through ZetCelGroep, so a 'Z=k' group on its default placement
                            // gets it recomputed to include the new cell.
                            ZetCelGroep(mCellen[i][j][k], Groep.Naam);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Standard group of a face, chosen by its normal and position: the outer lines get fixed
        /// names and inner lines get a name with the line index. Example with NZ = 4: Z faces at z
        /// = 0, 2 and 3 go to 'begane grond', 'verdieping 2' and 'dak'. A missing group is created
        /// and registered, so repeated calls share one object per name.
        /// </summary>
        private DhStramienConstructieGroep GeefStandaardGroep(DhStramienConstructie Constructie)
        {
            string GroepsNaam = "onbekend";
            switch (Constructie.Normaal)
            {
                case 0:
                    if (Constructie.VanX == 0)
                        GroepsNaam = "linkergevel";
                    else if (Constructie.VanX == mNX - 1)
                        GroepsNaam = "rechtergevel";
                    else
                        GroepsNaam = "tussengevel " + Constructie.VanX.ToString();
                    break;
                case 1:
                    if (Constructie.VanY == 0)
                        GroepsNaam = "voorgevel";
                    else if (Constructie.VanY == mNY - 1)
                        GroepsNaam = "achtergevel";
                    else
                        GroepsNaam = "dwarsgevel " + Constructie.VanY.ToString();
                    break;
                case 2:
                    if (Constructie.VanZ == 0)
                        GroepsNaam = "begane grond";
                    else if (Constructie.VanZ == mNZ - 1)
                        GroepsNaam = "dak";
                    else
                        GroepsNaam = "verdieping " + Constructie.VanZ.ToString();
                    break;
                default:
                    throw new LorsaLin.DhException("Ik vind drie dimensies al moeilijk genoeg");
            }
            DhStramienConstructieGroep Groep = mConstructieGroepen.FirstOrDefault(c => c.Naam == GroepsNaam);
            if (Groep == null)
            {
                Groep = new DhStramienConstructieGroep(GroepsNaam);
                mConstructieGroepen.Add(Groep);
                Groep.Ouder = this;
            }
            return Groep;
        }
        /// <summary>
        /// Standard group of a cell, named from its Z index, such as 'Z=2'; it is created and
        /// registered when missing.
        /// </summary>
        private DhStramienCelGroep GeefStandaardGroep(DhStramienCel Cel)
        {
            string StandaardNaam = "Z=" + Cel.VanZ.ToString();
            DhStramienCelGroep Groep = mCelGroepen.FirstOrDefault(c => c.Naam == StandaardNaam);
            if (Groep == null)
            {
                Groep = new DhStramienCelGroep(StandaardNaam);
                mCelGroepen.Add(Groep);
                Groep.Ouder = this;
            }
            return Groep;
        }
        /// <summary>
        /// Recomputes each X spacing from the given parameters, or from the grid's own parameters
        /// when none are given.
        /// </summary>
        private void BerekenMatenX(DhStramienParameters StramienParameters)
        {
            foreach (DhStramienMaat Maat in mMatenX)
            {
                if (StramienParameters == null)
                    Maat.Bereken(mParameters);
                else
                    Maat.Bereken(StramienParameters);
            }
        }
        private void BerekenMatenY(DhStramienParameters StramienParameters)
        {
            foreach (DhStramienMaat Maat in mMatenY)
            {
                if (StramienParameters == null)
                    Maat.Bereken(mParameters);
                else
                    Maat.Bereken(StramienParameters);
            }
        }
        private void BerekenMatenZ(DhStramienParameters StramienParameters)
        {
            foreach (DhStramienMaat Maat in mMatenZ)
            {
                if (StramienParameters == null)
                    Maat.Bereken(mParameters);
                else
                    Maat.Bereken(StramienParameters);
            }
        }
        /// <summary>
        /// Computes the default placement of a cell group: a grid box uniting every member cell
        /// from its start point to start+1 on each axis, with Van and Tot picked as opposite
        /// corners according to the group's orientation, or front when it has no placement yet.
        /// Example: cells (1,0,0) and (2,0,0) give the box x 1..3, y 0..1, z 0..1, so Voor yields
        /// Van (1,0,0) and Tot (3,1,1), and Achter yields Van (3,1,0) and Tot (1,0,1). A group with
        /// no cells returns null.
        /// </summary>
        private DhStramienPlaatsingInwendig GeefDefaultCelGroepPlaatsing(DhStramienCelGroep CelGroep)
        {
            DhStramienPlaatsingInwendig lPlaatsing = new DhStramienPlaatsingInwendig();
            DhStramienBoundingBox lBB = new DhStramienBoundingBox();
            int lAantal = 0;
            for (int i = 0; i < mNX - 1; i++)
            {
                for (int j = 0; j < mNY - 1; j++)
                {
                    for (int k = 0; k < mNZ - 1; k++)
                    {
                        // Compares by reference over every slot, so every cell slot must be filled
                        // and the groups must be the registered objects.
                        if (mCellen[i][j][k].Groep == CelGroep)
                        {
                            DhStramienPunt lVan = mCellen[i][j][k].Van;
                            // A cell covers one grid unit on each axis, so its far corner is its
                            // start plus 1.
                            DhStramienPunt Tot = new DhStramienPunt(lVan.x + 1, lVan.y + 1, lVan.z + 1);
                            lBB.Verenig(lVan);
                            lBB.Verenig(Tot);
                            lAantal++;
                        }
                    }
                }
            }
            if (lAantal > 0)
            {
                // A group without a placement yet is laid out facing front.
                if (CelGroep.Plaatsing == null)
                    lPlaatsing.Orientatie = DhStramienPlaatsing.OrientatieEnumType.Voor;
                else
                    lPlaatsing.Orientatie = CelGroep.Plaatsing.Orientatie;
                switch (lPlaatsing.Orientatie)
                {
                    case DhStramienPlaatsing.OrientatieEnumType.Voor:
                        lPlaatsing.Van = new DhStramienPunt(lBB.XMin, lBB.YMin, lBB.ZMin);
                        lPlaatsing.Tot = new DhStramienPunt(lBB.XMax, lBB.YMax, lBB.ZMax);
                        break;
                    case DhStramienPlaatsing.OrientatieEnumType.Achter:
                        lPlaatsing.Van = new DhStramienPunt(lBB.XMax, lBB.YMax, lBB.ZMin);
                        lPlaatsing.Tot = new DhStramienPunt(lBB.XMin, lBB.YMin, lBB.ZMax);
                        break;
                    case DhStramienPlaatsing.OrientatieEnumType.Links:
                        lPlaatsing.Van = new DhStramienPunt(lBB.XMin, lBB.YMax, lBB.ZMin);
                        lPlaatsing.Tot = new DhStramienPunt(lBB.XMax, lBB.YMin, lBB.ZMax);
                        break;
                    case DhStramienPlaatsing.OrientatieEnumType.Rechts:
                        lPlaatsing.Van = new DhStramienPunt(lBB.XMax, lBB.YMin, lBB.ZMin);
                        lPlaatsing.Tot = new DhStramienPunt(lBB.XMin, lBB.YMax, lBB.ZMax);
                        break;
                    default: throw new LorsaLin.DhException("Er was een tijd dat we maar vier orientaties hadden...");
                }
                return lPlaatsing;
            }
            return null;
        }
        /// <summary>
        /// A group counts as being on its default placement when it has none, or when the start
        /// corner of its placement equals that of the computed default; Tot is not compared. A null
        /// group counts as not default, as does a group with a placement but no cells.
        /// </summary>
        private bool HeeftCelGroepDefaultPlaatsing(DhStramienCelGroep CelGroep)
        {
            if (CelGroep == null) return false;
            if (CelGroep.Plaatsing == null) return true;
            // The default is computed with the group's current orientation, which is why
            // VerwerkCelGroepOrientatie puts the old orientation back before asking.
            DhStramienPlaatsingInwendig lDefaultPlaatsing = GeefDefaultCelGroepPlaatsing(CelGroep);
            if (lDefaultPlaatsing == null) return false;   // leeg is geen default
            if (lDefaultPlaatsing.Van.x != CelGroep.Plaatsing.Van.x)// dus defaultplaatsing.van.x is niet gelijk aan van.x
                return false;
            if (lDefaultPlaatsing.Van.y != CelGroep.Plaatsing.Van.y)
                return false;
            if (lDefaultPlaatsing.Van.z != CelGroep.Plaatsing.Van.z)
                return false;
            return true;
        }
        /// <summary>
        /// Collects the spacings stored as double items named 'maat' plus the direction and a
        /// 1-based index, such as 'maat x3', placing each at its index minus one. The list grows to
        /// the highest index found, and gaps stay null. Example: items 'maat x1' and 'maat x3' give
        /// [m1, null, m3].
        /// </summary>
        private List<DhStramienMaat> LeesMatenUitModel(DhDbObject DatabaseObject, string Richting, int AantalLijnen)
        {
            List<DhStramienMaat> MatenLijst = new List<DhStramienMaat>();
            foreach (DhItem item in DatabaseObject.Items)
            {
                if (item.Naam.StartsWith("maat " + Richting) && item is DhItemEigenschap)
                {
                    if (item.WaardeType == LorsaLin.eItemWaardeType.DhDouble)
                    {
                        // Everything after 'maat ' and the direction is taken as the index; names
                        // whose rest does not pass the integer check are skipped.
                        string lIndexString = item.Naam.Substring("maat ".Length + Richting.Length);
                        if (LorsaLin.DhWaarde.Check(LorsaLin.eItemWaardeType.DhInt, lIndexString).Resultaat)
                        {
                            int lIndex = (int)LorsaLin.DhWaarde.WaardeFromString(LorsaLin.eItemWaardeType.DhInt, lIndexString);
                            DhStramienMaat lMaat = new DhStramienMaat();
                            lMaat.LeesUitModel(item);
                            lMaat.Ouder = this;
                            // Pads with null so the slot at index-1 exists even when items come
                            // out of order.
                            while (lIndex > MatenLijst.Count)
                            {
                                MatenLijst.Add(null);
                            }
                            MatenLijst[lIndex - 1] = lMaat;
                        }
                    }
                }
            }
            // aan het eind kan de lijst kleiner zijn dan binnengegeven
            return MatenLijst;
        }
        /// <summary>
        /// Writes each spacing to its 'maat' item by 1-based index. It reads the stored items first
        /// to know how many there were and removes those past the current count. Example: with 4
        /// stored and 2 current, it writes 'maat x1' and 'maat x2' and removes 'maat x3' and 'maat
        /// x4'.
        /// </summary>
        private void SchrijfMatenNaarModel(DhDbObject DatabaseObject, string Richting, List<DhStramienMaat> Maten)
        {
            List<DhStramienMaat> lMaten = LeesMatenUitModel(DatabaseObject, Richting, -1);
            for (int index = 0; index < Maten.Count; index++)
            {
                string lNaam = "maat " + Richting + (index + 1).ToString();
                DhItem lItem = DhStramienDb.ZekerItem(DatabaseObject, lNaam, LorsaLin.eItemWaardeType.DhDouble, (double)0.0);
                Maten[index].SchrijfNaarModel(lItem);
            }
            //verwijder de maten indien er meer maten waren
            for (int index = Maten.Count; index < lMaten.Count; index++)
            {
                string lNaam = "maat " + Richting + (index + 1).ToString();
                DhItem lItem = DhStramienDb.ZekerItem(DatabaseObject, lNaam, LorsaLin.eItemWaardeType.DhDouble, 0.0);
                DatabaseObject.VerwijderItem(lItem);
            }
        }
        /// <summary>
        /// Reads the stored faces and places each in the array chosen by its normal, at its start
        /// indices; then it reads the edges stored with each face and places them too. An edge
        /// shared by several faces is read once per face, each time as a new object, so its slot
        /// ends up with the one read last. Slots with nothing stored stay null.
        /// </summary>
        private void LeesConstructiesEnKnooplijnenUitModel(DhDbObject DatabaseObject)
        {
            List<DhStramienConstructie> StraalsConstructies = LeesConstructiesUitModel(DatabaseObject);
            InitialiseerConstructies();
            InitialiseerKnooplijnen();
            foreach (DhStramienConstructie lStraalsConstructie in StraalsConstructies)
            {
                int lIndex = lStraalsConstructie.Normaal;
                switch (lIndex)
                {
                    case 0:
                        mConstructiesX[(int)lStraalsConstructie.VanX][(int)lStraalsConstructie.VanY][(int)lStraalsConstructie.VanZ] = lStraalsConstructie;
                        break;
                    case 1:
                        mConstructiesY[(int)lStraalsConstructie.VanX][(int)lStraalsConstructie.VanY][(int)lStraalsConstructie.VanZ] = lStraalsConstructie;
                        break;
                    case 2:
                        mConstructiesZ[(int)lStraalsConstructie.VanX][(int)lStraalsConstructie.VanY][(int)lStraalsConstructie.VanZ] = lStraalsConstructie;
                        break;
                }
                lStraalsConstructie.Ouder = this;
                foreach (DhStramienKnooplijn lStraalsKnooplijn in LeesKnooplijnenVanConstructie(lStraalsConstructie))
                {
                    lIndex = lStraalsKnooplijn.Richting;
                    switch (lIndex)
                    {
                        case 0:
                            mKnooplijnenX[(int)lStraalsKnooplijn.VanX][(int)lStraalsKnooplijn.VanY][(int)lStraalsKnooplijn.VanZ] = lStraalsKnooplijn;
                            break;
                        case 1:
                            mKnooplijnenY[(int)lStraalsKnooplijn.VanX][(int)lStraalsKnooplijn.VanY][(int)lStraalsKnooplijn.VanZ] = lStraalsKnooplijn;
                            break;
                        case 2:
                            mKnooplijnenZ[(int)lStraalsKnooplijn.VanX][(int)lStraalsKnooplijn.VanY][(int)lStraalsKnooplijn.VanZ] = lStraalsKnooplijn;
                            break;
                    }
                    lStraalsKnooplijn.Ouder = this;
                }
            }
        }
        /// <summary>
        /// Wraps each id in the 'stramien constructies' relation as a face built from the model
        /// object with that id; without a relation the list is empty.
        /// </summary>
        private List<DhStramienConstructie> LeesConstructiesUitModel(DhDbObject DatabaseObject)
        {
            // read
            List<DhStramienConstructie> StraalsConstructies = new List<DhStramienConstructie>();
            DhRelatie Relatie = DhStramienDb.ZekerOpbouwRelatie(DatabaseObject, "stramien constructies").Relatie;
            if (Relatie != null)
            {
                for (int i = 0; i < Relatie.Count; i++)
                {
                    Guid GebouwdObjectId = Relatie[i];
                    DhStramienConstructie SoloConstructie = new DhStramienConstructie(DatabaseObject.Model[GebouwdObjectId] as DhBouwObject);
                    StraalsConstructies.Add(SoloConstructie);
                }
            }
            return StraalsConstructies;
        }
        /// <summary>
        /// Reads the edges listed in a stored face's 'stramien knooplijnen' relation; a face not
        /// yet stored has none. For an instance the relation is looked up on the instance alone,
        /// otherwise on the Kenmerk with the Soort passed along.
        /// </summary>
        private List<DhStramienKnooplijn> LeesKnooplijnenVanConstructie(DhStramienConstructie Constructie)
        {
            List<DhStramienKnooplijn> StraalsKnooplijnen = new List<DhStramienKnooplijn>();
            if (Constructie.BouwObject == null) return StraalsKnooplijnen;
            //hier wordt gekeken naar het bouwobject, waarin dan weer wordt gekeken naar de relatie, waarin id's zitten van andere bouw objecten!  
            DhDbObject DatabaseObject;
            DhDbObject DatabaseObject2;
            if (Constructie.Instantie == null)
            {
                DatabaseObject = Constructie.Kenmerk;
                DatabaseObject2 = Constructie.Soort;
            }
            else
            {
                DatabaseObject = Constructie.Instantie;
                DatabaseObject2 = null;
            }
            DhRelatie Relatie = DhStramienDb.ZekerOpbouwRelatie(DatabaseObject, "stramien knooplijnen", DatabaseObject2).Relatie;
            if (Relatie != null)
            {
                for (int i = 0; i < Relatie.Count; i++)
                {
                    Guid GebouwdObjectId = Relatie[i];
                    DhStramienKnooplijn SoloKnooplijn = new DhStramienKnooplijn(DatabaseObject.Model[GebouwdObjectId] as DhBouwObject);
                    StraalsKnooplijnen.Add(SoloKnooplijn);
                }
            }
            return StraalsKnooplijnen;
        }
        /// <summary>
        /// Synchronises the model with the faces and edges in memory. It first reads what is
        /// stored, then writes each face and edge, adding new ones and crossing matched ones off
        /// the stored lists. Next it rewrites each face's edge relation to hold exactly its current
        /// four edges. Finally it removes every stored face or edge that found no match in memory.
        /// </summary>
        private void SchrijfConstructiesEnKnooplijnenNaarModel(DhDbObject DatabaseObject)
        {
            // Stored faces; the ones matched below are removed from this list, and what is left at
            // the end no longer exists in memory.
            List<DhStramienConstructie> DbConstructies = LeesConstructiesUitModel(DatabaseObject);
            List<DhStramienKnooplijn> DbKnooplijnen = new List<DhStramienKnooplijn>();
            DhItemOpbouw ItemRelatie = DhStramienDb.ZekerOpbouwRelatie(DatabaseObject, "stramien constructies");
            foreach (DhStramienConstructie SolorStraalsConstructie in AlleConstructies)
            {
                // Collects the stored edges of every face; an edge stored with several faces
                // appears several times, which the backward removal below handles.
                List<DhStramienKnooplijn> StraalsKnooplijnen = LeesKnooplijnenVanConstructie(SolorStraalsConstructie);
                DbKnooplijnen.AddRange(StraalsKnooplijnen);
                // A face with no model object is new: it is added to the model and its id is
                // appended to the grid's relation.
                if (SolorStraalsConstructie.BouwObject == null)
                {
                    DhBouwObject r = DhStramienDb.VoegConstructieToe(DatabaseObject.Model, SolorStraalsConstructie) as DhBouwObject;
                    SolorStraalsConstructie.SchrijfNaarModel(r);
                    ItemRelatie.Relatie.Add(r.ObjectId);
                }
                else
                {
                    // Writes to the instance when there is one, otherwise to the building object.
                    DhBouwObject lBouwObject = SolorStraalsConstructie.Instantie;
                    if (lBouwObject == null) lBouwObject = SolorStraalsConstructie.BouwObject;
                    SolorStraalsConstructie.SchrijfNaarModel(lBouwObject);
                    for (int i = 0; i < DbConstructies.Count; i++)
                    {
                        // Only the first stored face that matches by database id is crossed off.
                        if (SolorStraalsConstructie.EqualsIdsInDb(DbConstructies[i]))
                        {
                            DbConstructies.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            foreach (DhStramienKnooplijn lSolorSavedKnooplijn in AlleKnooplijnen)
            {
                if (lSolorSavedKnooplijn.BouwObject == null)
                {
                    DhBouwObject lDBO = DhStramienDb.VoegKnooplijnToe(DatabaseObject.Model, lSolorSavedKnooplijn) as DhBouwObject;
                    lSolorSavedKnooplijn.SchrijfNaarModel(lDBO);
                }
                else
                {
                    DhBouwObject lBouwObject = lSolorSavedKnooplijn.Instantie;
                    if (lBouwObject == null) lBouwObject = lSolorSavedKnooplijn.BouwObject;
                    lSolorSavedKnooplijn.SchrijfNaarModel(lBouwObject);
                    // Walks backwards and removes every match, because the same edge was collected
                    // once for each face it belongs to; removing from the end keeps the remaining
                    // indices valid.
                    for (int i = DbKnooplijnen.Count - 1; i >= 0; i--)
                    {
                        if (lSolorSavedKnooplijn.EqualsIdsInDb(DbKnooplijnen[i]))
                        {
                            DbKnooplijnen.RemoveAt(i);
                        }
                    }
                }
            }
            // Rewrites each face's edge relation. Relatie2 is a snapshot: entries for current
            // edges are blanked in it and missing edges are appended to the live relation. Every
            // index still non-empty in the snapshot then belongs to an edge the face no longer
            // has, and is removed.
            foreach (DhStramienConstructie SolorSavedConstructie in AlleConstructies)
            {
                List<DhStramienConstructie> DbConstructies2 = new List<DhStramienConstructie>();
                DbConstructies2.Add(SolorSavedConstructie);
                List<DhStramienKnooplijn> Knooplijnen2 = GeefConstructiesKnooplijnen(DbConstructies2);
                DhDbObject lDatabaseObject;
                DhDbObject lDatabaseObject2;
                // Looks up the same relation as LeesKnooplijnenVanConstructie: on the Kenmerk with
                // the Soort passed along, or on the instance alone.
                if (SolorSavedConstructie.Instantie == null)
                {
                    lDatabaseObject2 = SolorSavedConstructie.Kenmerk;
                    lDatabaseObject = SolorSavedConstructie.Soort;
                }
                else
                {
                    lDatabaseObject2 = SolorSavedConstructie.Instantie;
                    lDatabaseObject = null;
                }
                DhRelatie lItemRelatie = DhStramienDb.ZekerOpbouwRelatie(lDatabaseObject2, "stramien knooplijnen", lDatabaseObject).Relatie;
                DhRelatie Relatie2 = new DhRelatie(lItemRelatie);

                // alle gevonden waarden in de Relatie vervangen door Guid.Empty
                foreach (DhStramienKnooplijn lKnooplijn in Knooplijnen2)
                {
                    DhBouwObject BouwObject = lKnooplijn.Instantie;
                    if (BouwObject == null) BouwObject = lKnooplijn.BouwObject;
                    // An edge id missing from the relation is appended past the snapshot's length,
                    // so the removal loop below never reaches it.
                    int lIndex = lItemRelatie.IndexOf(BouwObject.ObjectId);
                    if (lIndex < 0)
                    {
                        lItemRelatie.Add(BouwObject.ObjectId); // hier noodzakelijk, want Knooplijn is nieuw toegevoegd!
                    }
                    else
                    {
                        Relatie2[lIndex] = Guid.Empty;
                    }
                }
                // Goes backwards so lower indices stay valid while removing; the snapshot matches
                // the live relation index for index up to its length, so each index points at the
                // same entry in both.
                for (int i = Relatie2.Count - 1; i >= 0; i--)
                {
                    if (!Relatie2[i].Equals(Guid.Empty))
                    {
                        lItemRelatie.RemoveAt(i);
                    }
                }
            }
            // Stored edges and faces that matched nothing in memory are removed from the model,
            // edges first.
            foreach (DhStramienKnooplijn Knooplijn in DbKnooplijnen)
            {
                Knooplijn.VerwijderUitModel();
            }
            foreach (DhStramienConstructie Constructie in DbConstructies)
            {
                Constructie.VerwijderUitModel();
            }
        }
        /// <summary>
        /// Builds a sub-grid relation for each building item whose name starts with 'sub '.
        /// </summary>
        private List<DhSubstramienRelatie> LeesSubstramienenUitModel(DhDbObject StramienObject)
        {
            DhItemLijst Lijst = StramienObject.GeefOpbouwItems();
            List<DhSubstramienRelatie> Lijst2 = new List<DhSubstramienRelatie>();
            for (int i = 0; i < Lijst.Count; i++)
            {
                DhItemOpbouw Item = Lijst[i] as DhItemOpbouw;
                if (Item.Naam.StartsWith("sub "))
                {
                    DhSubstramienRelatie Relatie = new DhSubstramienRelatie();
                    Relatie.LeesUitModel(StramienObject, Item);
                    Lijst2.Add(Relatie);
                }
            }
            return Lijst2;
        }
        /// <summary>
        /// Writes every current sub-grid relation and crosses off the stored one with the same
        /// name, then removes the stored relations left over, which no longer exist in memory.
        /// </summary>
        private void SchrijfSubstramienenNaarModel(DhDbObject StramienObject)
        {
            List<DhSubstramienRelatie> lijst = LeesSubstramienenUitModel(StramienObject);
            for (int i = 0; i < mSubstramienRelaties.Count; i++)
            {
                mSubstramienRelaties[i].SchrijfNaarModel(StramienObject);
                for (int j = 0; j < lijst.Count; j++)
                {
                    if (mSubstramienRelaties[i].Naam.Equals(lijst[j].Naam))
                    {
                        lijst.RemoveAt(j);
                        break;
                    }
                }
            }
            for (int j = 0; j < lijst.Count; j++)
            {
                lijst[j].VerwijderUitModel(StramienObject);
            }
        }
        /// <summary>
        /// Orders the box corners into Van and Tot for a view: front, right, bottom and top go from
        /// the minimum corner to the maximum, back swaps X and Y, and left swaps only Y. Any other
        /// view, such as the three-dimensional one, returns the placement with Van and Tot as
        /// constructed.
        /// </summary>
        private DhStramienPlaatsingInwendig GeefDefaultCPlaatsing(DhStramienBoundingBox BB, SnedeType SType)
        {
            DhStramienPlaatsingInwendig Plaatsing = new DhStramienPlaatsingInwendig();
            switch (SType)
            {
                case SnedeType.VoorAanzicht:
                    Plaatsing.Van = new DhStramienPunt(BB.XMin, BB.YMin, BB.ZMin);
                    Plaatsing.Tot = new DhStramienPunt(BB.XMax, BB.YMax, BB.ZMax);
                    break;
                case SnedeType.AchterAanzicht:
                    Plaatsing.Van = new DhStramienPunt(BB.XMax, BB.YMax, BB.ZMin);
                    Plaatsing.Tot = new DhStramienPunt(BB.XMin, BB.YMin, BB.ZMax);
                    break;
                case SnedeType.LinkerAanzicht:
                    Plaatsing.Van = new DhStramienPunt(BB.XMin, BB.YMax, BB.ZMin);
                    Plaatsing.Tot = new DhStramienPunt(BB.XMax, BB.YMin, BB.ZMax);
                    break;
                case SnedeType.RechterAanzicht:
                    Plaatsing.Van = new DhStramienPunt(BB.XMin, BB.YMin, BB.ZMin);
                    Plaatsing.Tot = new DhStramienPunt(BB.XMax, BB.YMax, BB.ZMax);
                    break;
                case SnedeType.OnderAanzicht:
                case SnedeType.BovenAanzicht:
                    Plaatsing.Van = new DhStramienPunt(BB.XMin, BB.YMin, BB.ZMin);
                    Plaatsing.Tot = new DhStramienPunt(BB.XMax, BB.YMax, BB.ZMax);
                    break;
            }
            return Plaatsing;
        }
        private static double MaatTot(List<DhStramienMaat> Maten, double IndexTot)
        {
            double Lengte = 0;
            for (int i = 0; i < IndexTot && i < Maten.Count; i++)
            {
                if (i + 1 < IndexTot)
                {
                    Lengte += Maten[i].Waarde;
                }
                else
                {
                    // Reached only at the index i where IndexTot is at most i+1; the factor
                    // IndexTot - i is 1 when IndexTot is a whole number.
                    Lengte += (IndexTot - i) * Maten[i].Waarde;
                }
            }
            return Lengte;
        }
    }
}
