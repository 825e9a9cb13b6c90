using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    /// <summary>
    /// A 4×4 homogeneous matrix stored in one array of 16 doubles, column by column: element (row
    /// r, column k) is at index r + 4 * k. Indices 12, 13 and 14 hold the translation, and index 15
    /// is the homogeneous w by which every transformed point and direction is divided.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3DC2C05F-D4EA-41D5-9529-1F4338F92A14")]
    public class DhGeTransformatie : DhGeObject, IDhGeTransformatie
    {
        private const string mKlasseNaam = "DhGeometrie.DhGeTransformatie";

        /// <summary>
        /// Always exactly 16 elements. The upper-left 3×3 block is the linear part, column 3 is the
        /// translation, and row 3 ends in w. Every new operation is multiplied in on the left, so
        /// it acts after whatever the matrix already does.
        /// </summary>
        private double[] mMatrixCMO;

#region constructors
        public DhGeTransformatie()
            : base()
        {
            mMatrixCMO = new double[16] 
                { 1.0, 0.0, 0.0, 0.0, 
                  0.0, 1.0, 0.0, 0.0, 
                  0.0, 0.0, 1.0, 0.0, 
                  0.0, 0.0, 0.0, 1.0 };
            
        }

        /// <summary>
        /// copy-constructor
        /// </summary>
        public DhGeTransformatie(DhGeTransformatie Ander)
            : base(Ander)
        {
            mMatrixCMO = new double[16];
            // The array is copied so that the copy and the source can be changed independently.
            // Sharing the array would make an edit to one show up in the other.
            Array.Copy(Ander.mMatrixCMO, mMatrixCMO, 16);
        }

        public DhGeTransformatie(DhGePunt X, DhGePunt Y, DhGePunt Z) : this(X, Y, Z, new DhGePunt()) { }

        public DhGeTransformatie(DhGePunt X, DhGePunt Y, DhGePunt Z, DhGePunt T)
            : base()
        {
            // X, Y and Z become the first three columns (the images of the unit axes), and T
            // becomes the translation column. For example, X=(1,0,0), Y=(0,1,0), Z=(0,0,1),
            // T=(5,0,0) gives a pure move of 5 along x.
            mMatrixCMO = new double[16] 
                {    X[0], X[1], X[2], 0.0, 
                     Y[0], Y[1], Y[2], 0.0, 
                     Z[0], Z[1], Z[2], 0.0, 
                     T[0], T[1], T[2], 1.0 };
        }

        public DhGeTransformatie(DhGePunt Verplaatsing)
            : this()
        {
            Verplaats(Verplaatsing);
        }

        /// <summary>
        /// The array is taken over as is, not copied, so callers must pass a new array that they do
        /// not keep using. Anything other than 16 elements is rejected.
        /// </summary>
        private DhGeTransformatie(double[] MatrixCMO)
        {
            if (MatrixCMO == null || MatrixCMO.Length != 16)
            {
                throw new DhException("Geen matrix aangeleverd.");
            }
            mMatrixCMO = MatrixCMO;

        }
        #endregion

#region properties
        public override string TypeNaam
        {
            get
            {
                return "Transformatie";
            }
        }

        public bool IsStandaard
        {
            get
            {
                DhGeTransformatie Transformatie2 = new DhGeTransformatie();
                // The comparison is exact with zero tolerance, so a matrix that only differs from
                // the identity by rounding is not reported as standard.
                return MatrixEquals(mMatrixCMO, Transformatie2.mMatrixCMO, 0.0);
            }
        }
        #endregion
        
    
#region overrides
        public override object Copy()
        {
            return new DhGeTransformatie(this);
        }

        private static bool MatrixEquals(double[] MatrixA, double[] MatrixB, double Tolerantie = 0.0)
        {
            // A negative tolerance is made positive so that a sign mistake by the caller cannot
            // make every comparison fail.
            Tolerantie = Math.Abs(Tolerantie);
            for (int i = 0; i < 16; i++)
            {
                if (Math.Abs(MatrixA[i] - MatrixB[i]) > Tolerantie)
                {
                    return false;
                }
            }
            return true;
        }

        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            DhGeTransformatie Transformatie = GeometrieObject as DhGeTransformatie;
            // An object of another type is reported as a difference. The method returns true only
            // if the difference callback accepts it.
            if (Transformatie == null)
            {
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen) == true;
            }

            // Neem gelijkheid niet te streng : gebruik tolerantie
            for (int i = 0; i < 12; i++)
            {
                // Indices 0 to 11 are the first three columns: the linear part plus their row-3
                // entries. They are compared with the angle tolerance because they hold cosines
                // and sines, not lengths.
                if (Math.Abs(mMatrixCMO[i] - Transformatie.mMatrixCMO[i]) > DhGeRichting.HoekTolerantie)
                {
                    // Each out-of-tolerance element is reported separately. The loop only stops
                    // when the callback returns false, so several differences can be collected in
                    // one call.
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Matrix", this), Verschillen))
                    {
                        return false;
                    }
                }
            }
            for (int i = 12; i < 16; i++)
            {
                // Indices 12 to 15 are the translation and w. These are lengths, so the point
                // tolerance applies.
                if (Math.Abs(mMatrixCMO[i] - Transformatie.mMatrixCMO[i]) > DhGePunt.PuntTolerantie)
                {
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Matrix", this), Verschillen))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public override void Write(BinaryWriter Bestand)
        {
            // The stream starts with a version number, followed by the 16 values in row order.
            // This is the transpose of the in-memory order, so Read must loop the same way.
            int versie = 1;
            Bestand.Write(versie);

            for (int r = 0; r < 4; r++)
            {
                for (int k = 0; k < 4; k++)
                {
                    int i = r + 4 * k;
                    Bestand.Write(mMatrixCMO[i]);
                }
            }
        }

        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only version 1 exists. Any other number is refused before a single value is read, so
            // the matrix is left unchanged.
            if ((Versie < 1) || (Versie > 1))
            {
                throw new DhException("Versienummer bij lezen van DhGeTransformatie onjuist");
            }

            if (Versie >= 1)
            {
                for (int r = 0; r < 4; r++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        int i = r + 4 * k;
                        // Values are written row by row and land at r + 4 * k, which restores the
                        // column-wise layout.
                        mMatrixCMO[i] = Bestand.ReadDouble();
                    }
                }
            }
        }

        public override string ToString()
        {
            string Info = string.Empty;
            for (int r = 0; r < 4; r++)
            {
                // Rows are also separated by "; ", so the text shows 16 values in row order with
                // no visible row break.
                Info = Info + "rij " + r.ToString() + ": ";
                
                for (int k = 0; k < 4; k++)
                {
                    int i = r + 4 * k;
                    Info += mMatrixCMO[i].ToString("F8");
                    if (k < 3)
                        Info += "; ";
                }
                if (r < 3)
                    Info += "; ";
            }
            return Info;
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeTransformatie");

            Console.WriteLine("Matrix: ");
            for (int r = 0; r < 4; r++)
            {
                for (int k = 0; k < 4; k++)
                {
                    {
                        int i = r + 4 * k;
                        Console.Write(" {0,15:F8}", mMatrixCMO[i]);
                    }
                }
                Console.WriteLine();
            }
            base.Dump();
        }
        #endregion

#region operators
        /// <summary>
        /// This computes Trans2 × Trans1. Applying the result to a point does Trans1 first and then
        /// Trans2. For example, a move (1,0,0) * a quarter turn about z sends the origin to
        /// (0,1,0). Both inputs are left unchanged.
        /// </summary>
        public static DhGeTransformatie operator*(DhGeTransformatie Trans1, DhGeTransformatie Trans2)
        {
            double MatrixCMO1 = Trans1.mMatrixCMO[0];
            double MatrixCMO2 = Trans1.mMatrixCMO[1];
            double MatrixCMO3 = Trans1.mMatrixCMO[2];
            double MatrixCMO4 = Trans1.mMatrixCMO[3];
            double MatrixCMO5 = Trans1.mMatrixCMO[4];
            double MatrixCMO6 = Trans1.mMatrixCMO[5];
            double MatrixCMO7 = Trans1.mMatrixCMO[6];
            double MatrixCMO8 = Trans1.mMatrixCMO[7];
            double MatrixCMO9 = Trans1.mMatrixCMO[8];
            double MatrixCMO10 = Trans1.mMatrixCMO[9];
            double MatrixCMO11 = Trans1.mMatrixCMO[10];
            double MatrixCMO12 = Trans1.mMatrixCMO[11];
            double MatrixCMO13 = Trans1.mMatrixCMO[12];
            double MatrixCMO14 = Trans1.mMatrixCMO[13];
            double MatrixCMO15 = Trans1.mMatrixCMO[14];
            double MatrixCMO16 = Trans1.mMatrixCMO[15];

            double MatrixCMO20001 = Trans2.mMatrixCMO[0];
            double MatrixCMO20002 = Trans2.mMatrixCMO[1];
            double MatrixCMO20003 = Trans2.mMatrixCMO[2];
            double MatrixCMO20004 = Trans2.mMatrixCMO[3];
            double MatrixCMO20005 = Trans2.mMatrixCMO[4];
            double MatrixCMO20006 = Trans2.mMatrixCMO[5];
            double MatrixCMO20007 = Trans2.mMatrixCMO[6];
            double MatrixCMO20008 = Trans2.mMatrixCMO[7];
            double MatrixCMO20009 = Trans2.mMatrixCMO[8];
            double MatrixCMO20010 = Trans2.mMatrixCMO[9];
            double MatrixCMO20011 = Trans2.mMatrixCMO[10];
            double MatrixCMO20012 = Trans2.mMatrixCMO[11];
            double MatrixCMO20013 = Trans2.mMatrixCMO[12];
            double MatrixCMO20014 = Trans2.mMatrixCMO[13];
            double MatrixCMO20015 = Trans2.mMatrixCMO[14];
            double MatrixCMO20016 = Trans2.mMatrixCMO[15];

            double[] Resultaat = new double[16] 
                {   MatrixCMO20001*MatrixCMO1 + MatrixCMO20005*MatrixCMO2 + MatrixCMO20009*MatrixCMO3 + MatrixCMO20013*MatrixCMO4, 
                    MatrixCMO20002*MatrixCMO1 + MatrixCMO20006*MatrixCMO2 + MatrixCMO20010*MatrixCMO3 + MatrixCMO20014*MatrixCMO4, 
                    MatrixCMO20003*MatrixCMO1 + MatrixCMO20007*MatrixCMO2 + MatrixCMO20011*MatrixCMO3 + MatrixCMO20015*MatrixCMO4, 
                    MatrixCMO20004*MatrixCMO1 + MatrixCMO20008*MatrixCMO2 + MatrixCMO20012*MatrixCMO3 + MatrixCMO20016*MatrixCMO4, 

                    MatrixCMO20001*MatrixCMO5 + MatrixCMO20005*MatrixCMO6 + MatrixCMO20009*MatrixCMO7 + MatrixCMO20013*MatrixCMO8, 
                    MatrixCMO20002*MatrixCMO5 + MatrixCMO20006*MatrixCMO6 + MatrixCMO20010*MatrixCMO7 + MatrixCMO20014*MatrixCMO8, 
                    MatrixCMO20003*MatrixCMO5 + MatrixCMO20007*MatrixCMO6 + MatrixCMO20011*MatrixCMO7 + MatrixCMO20015*MatrixCMO8, 
                    MatrixCMO20004*MatrixCMO5 + MatrixCMO20008*MatrixCMO6 + MatrixCMO20012*MatrixCMO7 + MatrixCMO20016*MatrixCMO8, 

                    MatrixCMO20001*MatrixCMO9 + MatrixCMO20005*MatrixCMO10 + MatrixCMO20009*MatrixCMO11 + MatrixCMO20013*MatrixCMO12, 
                    MatrixCMO20002*MatrixCMO9 + MatrixCMO20006*MatrixCMO10 + MatrixCMO20010*MatrixCMO11 + MatrixCMO20014*MatrixCMO12, 
                    MatrixCMO20003*MatrixCMO9 + MatrixCMO20007*MatrixCMO10 + MatrixCMO20011*MatrixCMO11 + MatrixCMO20015*MatrixCMO12, 
                    MatrixCMO20004*MatrixCMO9 + MatrixCMO20008*MatrixCMO10 + MatrixCMO20012*MatrixCMO11 + MatrixCMO20016*MatrixCMO12, 

                    MatrixCMO20001*MatrixCMO13 + MatrixCMO20005*MatrixCMO14 + MatrixCMO20009*MatrixCMO15 + MatrixCMO20013*MatrixCMO16, 
                    MatrixCMO20002*MatrixCMO13 + MatrixCMO20006*MatrixCMO14 + MatrixCMO20010*MatrixCMO15 + MatrixCMO20014*MatrixCMO16, 
                    MatrixCMO20003*MatrixCMO13 + MatrixCMO20007*MatrixCMO14 + MatrixCMO20011*MatrixCMO15 + MatrixCMO20015*MatrixCMO16, 
                    MatrixCMO20004*MatrixCMO13 + MatrixCMO20008*MatrixCMO14 + MatrixCMO20012*MatrixCMO15 + MatrixCMO20016*MatrixCMO16 
            };
            
            return new DhGeTransformatie(Resultaat);
        }
        
        public static DhGePunt operator*(DhGeTransformatie Trans, DhGePunt Punt)
        {
            // The point is copied before it is transformed, so the operand stays as it was. The
            // in-place Transformeer methods change their argument.
            DhGePunt Punt2 = new DhGePunt(Punt);
            Trans.Transformeer(Punt2);
            return Punt2;
        }

        public static DhGePunt operator*(DhGePunt Punt, DhGeTransformatie Trans)
        {
            // Operand order does not matter here: the point is transformed by the matrix either
            // way.
            return Trans * Punt;
        }

        public static DhGePunten operator*(DhGeTransformatie Trans, DhGePunten Punten)
        {
            DhGePunten Punten2 = new DhGePunten(Punten);
            Trans.Transformeer(Punten2);
            return Punten2;
        }

        public static DhGePunten operator*(DhGePunten Punten, DhGeTransformatie Trans)
        {
            return Trans * Punten;
        }

        public static DhGeRichting operator*(DhGeTransformatie Trans, DhGeRichting Richting)
        {
            DhGeRichting Richting2 = new DhGeRichting(Richting);
            Trans.Transformeer(Richting2);
            return Richting2;
        }

        public static DhGeRichting operator*(DhGeRichting Richting, DhGeTransformatie Trans)
        {
            return Trans * Richting;
        }

        /// <summary>
        /// All 16 elements are scaled, including w. Points and directions therefore map to the same
        /// results, because every division by w cancels the factor. Inverteer relies on this to
        /// divide the adjugate by the determinant.
        /// </summary>
        public static DhGeTransformatie operator*(double Factor, DhGeTransformatie Trans)
        {
            DhGeTransformatie Trans2 = new DhGeTransformatie(Trans);
            double[] MatrixCMO = Trans2.mMatrixCMO;
            for (int i = 0; i < 16; i++)
            {
                MatrixCMO[i] = Factor * MatrixCMO[i];
            }
            return Trans2;
        }

        public static DhGeTransformatie operator*(DhGeTransformatie Trans, double Factor)
        {
            return Factor * Trans;
        }
        #endregion

#region BoomViewer
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder info = new StringBuilder();
                for (int r = 0; r < 4; r++)
                {
                    info.AppendLine();
                    for (int k = 0; k < 4; k++)
                    {
                        int i = r + 4 * k;
                        info.AppendFormat(" {0,15:F8}", mMatrixCMO[i]);
                    }
                }
                return info.ToString();
            }
        }
        #endregion

#region properties

        /// <summary>
        /// Each column is divided by w, so the result holds the images of the axes and the origin
        /// in actual units. If w is 0 the coordinates become infinite or NaN.
        /// </summary>
        public DhGePunten GeefKolommen()
        {
            double w = mMatrixCMO[15];

            DhGePunten Kolommen = new DhGePunten(4);
            DhGePunt Kolom1 = new DhGePunt();
            Kolom1.x = mMatrixCMO[0] / w;
            Kolom1.y = mMatrixCMO[1] / w;
            Kolom1.z = mMatrixCMO[2] / w;
            Kolommen.Add(Kolom1);

            DhGePunt Kolom2 = new DhGePunt();
            Kolom2.x = mMatrixCMO[4] / w;
            Kolom2.y = mMatrixCMO[5] / w;
            Kolom2.z = mMatrixCMO[6] / w;
            Kolommen.Add(Kolom2);

            DhGePunt Kolom3 = new DhGePunt();
            Kolom3.x = mMatrixCMO[8] / w;
            Kolom3.y = mMatrixCMO[9] / w;
            Kolom3.z = mMatrixCMO[10] / w;
            Kolommen.Add(Kolom3);

            DhGePunt Kolom4 = new DhGePunt();
            Kolom4.x = mMatrixCMO[12] / w;
            Kolom4.y = mMatrixCMO[13] / w;
            Kolom4.z = mMatrixCMO[14] / w;
            Kolommen.Add(Kolom4);

            return Kolommen;
        }

        /// <summary>
        /// Expects rij and kolom in 0 to 3. Outside that range the index can run past the array or
        /// land on another element.
        /// </summary>
        public double GeefVeld(int rij, int kolom)
        {
            int i = rij + 4 * kolom;
            return mMatrixCMO[i];
        }
        #endregion

#region Methods
        public void ZetStandaard()
        {
            // A new array replaces the old one. Nothing else refers to the old array, because the
            // private constructor is only fed new arrays.
            mMatrixCMO = new double[16] 
                { 1.0, 0.0, 0.0, 0.0, 
                  0.0, 1.0, 0.0, 0.0, 
                  0.0, 0.0, 1.0, 0.0, 
                  0.0, 0.0, 0.0, 1.0 };           
        }

        public void Verplaats(DhGePunt Punt)
        {
            // The move is multiplied by w because points are divided by w later. For example, with
            // w = 0.5 (after a scale of 2), a move of 3 adds 1.5 to index 12, which again comes
            // out as 3.
            double Factor = mMatrixCMO[15];
            mMatrixCMO[12] = mMatrixCMO[12] + Punt.x * Factor;
            mMatrixCMO[13] = mMatrixCMO[13] + Punt.y * Factor;
            mMatrixCMO[14] = mMatrixCMO[14] + Punt.z * Factor;
        }

        public void VerplaatsRelatief(DhGePunt PuntVan, DhGePunt PuntNaar)
        {
            DhGeRichting Richting = new DhGeRichting(PuntVan, PuntNaar);
            Verplaats(Richting);
        }

        public void Roteer(DhGeRichting RotatieAs, double Hoek)
        {
            // The axis is turned into the x axis (first about z, then about y), the rotation is
            // done about x, and the two steps are then undone in reverse order. Changing this
            // order gives a rotation about a different axis.
            double HoekZ = RotatieAs.HoekX();
            RoteerZ(-HoekZ);

            double HoekY = RotatieAs.HoekZ();
            RoteerY(HoekY);

            RoteerX(Hoek);

            RoteerY(-HoekY);
            RoteerZ(HoekZ);
        }

        public void Roteer(DhGeRichting RotatieAs, double Hoek, DhGePunt MiddelPunt)
        {
            // The pivot is moved to the origin first, because the rotation itself always goes
            // through the origin. Afterwards the pivot is moved back. The pivot overloads of the
            // mirror and scale methods follow the same pattern.
            Verplaats(-MiddelPunt);
            Roteer(RotatieAs, Hoek);
            Verplaats(MiddelPunt);
        }

        public void RoteerZ(double Hoek)
        {
            // This multiplies a z rotation in on the left, so it acts on rows 0 and 1 in every
            // column, the translation included. Row 3 and w stay as they are, so the scale does
            // not change.
            double SinHoekZ = Math.Sin(Hoek);
            double CosHoekZ = Math.Cos(Hoek);
            double MatrixCMO1 = mMatrixCMO[0];
            double MatrixCMO2 = mMatrixCMO[1];
            double MatrixCMO5 = mMatrixCMO[4];
            double MatrixCMO6 = mMatrixCMO[5];
            double MatrixCMO9 = mMatrixCMO[8];
            double MatrixCMO10 = mMatrixCMO[9];
            double MatrixCMO13 = mMatrixCMO[12];
            double MatrixCMO14 = mMatrixCMO[13];
            mMatrixCMO[0] = CosHoekZ * MatrixCMO1 - SinHoekZ * MatrixCMO2;
            mMatrixCMO[1] = SinHoekZ * MatrixCMO1 + CosHoekZ * MatrixCMO2;
            mMatrixCMO[4] = CosHoekZ * MatrixCMO5 - SinHoekZ * MatrixCMO6;
            mMatrixCMO[5] = SinHoekZ * MatrixCMO5 + CosHoekZ * MatrixCMO6;
            mMatrixCMO[8] = CosHoekZ * MatrixCMO9 - SinHoekZ * MatrixCMO10;
            mMatrixCMO[9] = SinHoekZ * MatrixCMO9 + CosHoekZ * MatrixCMO10;
            mMatrixCMO[12] = CosHoekZ * MatrixCMO13 - SinHoekZ * MatrixCMO14;
            mMatrixCMO[13] = SinHoekZ * MatrixCMO13 + CosHoekZ * MatrixCMO14;
        }

        public void RoteerZ(double Hoek, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            RoteerZ(Hoek);
            Verplaats(MiddelPunt);
        }

        public void RoteerX(double Hoek)
        {
            double SinHoekX = Math.Sin(Hoek);
            double CosHoekX = Math.Cos(Hoek);
            double MatrixCMO2 = mMatrixCMO[1];
            double MatrixCMO3 = mMatrixCMO[2];
            double MatrixCMO6 = mMatrixCMO[5];
            double MatrixCMO7 = mMatrixCMO[6];
            double MatrixCMO10 = mMatrixCMO[9];
            double MatrixCMO11 = mMatrixCMO[10];
            double MatrixCMO14 = mMatrixCMO[13];
            double MatrixCMO15 = mMatrixCMO[14];
            mMatrixCMO[1] = CosHoekX * MatrixCMO2 - SinHoekX * MatrixCMO3;
            mMatrixCMO[2] = SinHoekX * MatrixCMO2 + CosHoekX * MatrixCMO3;
            mMatrixCMO[5] = CosHoekX * MatrixCMO6 - SinHoekX * MatrixCMO7;
            mMatrixCMO[6] = SinHoekX * MatrixCMO6 + CosHoekX * MatrixCMO7;
            mMatrixCMO[9] = CosHoekX * MatrixCMO10 - SinHoekX * MatrixCMO11;
            mMatrixCMO[10] = SinHoekX * MatrixCMO10 + CosHoekX * MatrixCMO11;
            mMatrixCMO[13] = CosHoekX * MatrixCMO14 - SinHoekX * MatrixCMO15;
            mMatrixCMO[14] = SinHoekX * MatrixCMO14 + CosHoekX * MatrixCMO15;
        }

        public void RoteerX(double Hoek, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            RoteerX(Hoek);
            Verplaats(MiddelPunt);
        }

        public void RoteerY(double Hoek)
        {
            double SinHoekY = Math.Sin(Hoek);
            double CosHoekY = Math.Cos(Hoek);
            double MatrixCMO1 = mMatrixCMO[0];
            double MatrixCMO3 = mMatrixCMO[2];
            double MatrixCMO5 = mMatrixCMO[4];
            double MatrixCMO7 = mMatrixCMO[6];
            double MatrixCMO9 = mMatrixCMO[8];
            double MatrixCMO11 = mMatrixCMO[10];
            double MatrixCMO13 = mMatrixCMO[12];
            double MatrixCMO15 = mMatrixCMO[14];

            mMatrixCMO[0] = CosHoekY * MatrixCMO1 + SinHoekY * MatrixCMO3;
            mMatrixCMO[2] = -SinHoekY * MatrixCMO1 + CosHoekY * MatrixCMO3;
            mMatrixCMO[4] = CosHoekY * MatrixCMO5 + SinHoekY * MatrixCMO7;
            mMatrixCMO[6] = -SinHoekY * MatrixCMO5 + CosHoekY * MatrixCMO7;
            mMatrixCMO[8] = CosHoekY * MatrixCMO9 + SinHoekY * MatrixCMO11;
            mMatrixCMO[10] = -SinHoekY * MatrixCMO9 + CosHoekY * MatrixCMO11;
            mMatrixCMO[12] = CosHoekY * MatrixCMO13 + SinHoekY * MatrixCMO15;
            mMatrixCMO[14] = -SinHoekY * MatrixCMO13 + CosHoekY * MatrixCMO15;
        }

        public void RoteerY(double Hoek, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            RoteerY(Hoek);
            Verplaats(MiddelPunt);
        }

        public void RoteerRelatief(DhGeRichting RichtingVan, DhGeRichting RichtingNaar)
        {
            // Equal directions need no change.
            if (RichtingVan.Equals(RichtingNaar))
            {
                return;
            }
            else if (RichtingVan.Equals(-RichtingNaar))
            {
                // For opposite directions the cross product is zero and gives no axis, so a mirror
                // is used instead of a rotation. This reverses handedness, and IsSpiegeling then
                // returns true.
                Spiegel(RichtingVan);
            }
            else
            {
                // The cross product gives an axis perpendicular to both directions, and rotating
                // about it by the angle between them turns RichtingVan into RichtingNaar.
                DhGeRichting RotatieAs = RichtingVan.UitProduct(RichtingNaar);
                double Hoek = RichtingVan.Hoek(RichtingNaar);
                Roteer(RotatieAs, Hoek);
            }
        }

        public void RoteerRelatief(DhGeRichting RichtingVan, DhGeRichting RichtingNaar, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            RoteerRelatief(RichtingVan, RichtingNaar);
            Verplaats(MiddelPunt);
        }

        public void Spiegel(DhGeRichting Normaal)
        {
            double HoekZ = Normaal.HoekX();
            RoteerZ(-HoekZ);

            double HoekY = Normaal.HoekZ();
            RoteerY(HoekY);
            // With an angle of 0, SpiegelY negates only x. By this point the normal has been
            // turned onto the x axis, so this mirrors in the plane perpendicular to the normal.
            SpiegelY(0.0);
            RoteerY(-HoekY);

            RoteerZ(HoekZ);
        }
        
        public void Spiegel(DhGeRichting Normaal, DhGePunt VlakPunt)
        {
            Verplaats(-VlakPunt);
            Spiegel(Normaal);
            Verplaats(VlakPunt);
        }

        public void SpiegelZ(double HoekX)
        {
            // The doubled angle is needed for a mirror line at HoekX in the xy plane, whose matrix
            // is [cos 2a, sin 2a; sin 2a, -cos 2a]. With HoekX = 0, x stays and y changes sign.
            // SpiegelX and SpiegelY work the same way in their own planes.
            double SinHoekX = Math.Sin(2 * HoekX);
            double CosHoekX = Math.Cos(2 * HoekX);
            double MatrixCMO1 = mMatrixCMO[0];
            double MatrixCMO2 = mMatrixCMO[1];
            double MatrixCMO5 = mMatrixCMO[4];
            double MatrixCMO6 = mMatrixCMO[5];
            double MatrixCMO9 = mMatrixCMO[8];
            double MatrixCMO10 = mMatrixCMO[9];
            double MatrixCMO13 = mMatrixCMO[12];
            double MatrixCMO14 = mMatrixCMO[13];

            mMatrixCMO[0] = CosHoekX * MatrixCMO1 + SinHoekX * MatrixCMO2;
            mMatrixCMO[1] = SinHoekX * MatrixCMO1 - CosHoekX * MatrixCMO2;
            mMatrixCMO[4] = CosHoekX * MatrixCMO5 + SinHoekX * MatrixCMO6;
            mMatrixCMO[5] = SinHoekX * MatrixCMO5 - CosHoekX * MatrixCMO6;
            mMatrixCMO[8] = CosHoekX * MatrixCMO9 + SinHoekX * MatrixCMO10;
            mMatrixCMO[9] = SinHoekX * MatrixCMO9 - CosHoekX * MatrixCMO10;
            mMatrixCMO[12] = CosHoekX * MatrixCMO13 + SinHoekX * MatrixCMO14;
            mMatrixCMO[13] = SinHoekX * MatrixCMO13 - CosHoekX * MatrixCMO14;
        }

        public void SpiegelZ(double HoekX, DhGePunt VlakPunt)
        {
            Verplaats(-VlakPunt);
            SpiegelZ(HoekX);
            Verplaats(VlakPunt);
        }

        public void SpiegelX(double HoekY)
        {
            double SinHoekY = Math.Sin(2 * HoekY);
            double CosHoekY = Math.Cos(2 * HoekY);
            double MatrixCMO2 = mMatrixCMO[1];
            double MatrixCMO3 = mMatrixCMO[2];
            double MatrixCMO6 = mMatrixCMO[5];
            double MatrixCMO7 = mMatrixCMO[6];
            double MatrixCMO10 = mMatrixCMO[9];
            double MatrixCMO11 = mMatrixCMO[10];
            double MatrixCMO14 = mMatrixCMO[13];
            double MatrixCMO15 = mMatrixCMO[14];
            mMatrixCMO[1] = CosHoekY * MatrixCMO2 + SinHoekY * MatrixCMO3;
            mMatrixCMO[2] = SinHoekY * MatrixCMO2 - CosHoekY * MatrixCMO3;
            mMatrixCMO[5] = CosHoekY * MatrixCMO6 + SinHoekY * MatrixCMO7;
            mMatrixCMO[6] = SinHoekY * MatrixCMO6 - CosHoekY * MatrixCMO7;
            mMatrixCMO[9] = CosHoekY * MatrixCMO10 + SinHoekY * MatrixCMO11;
            mMatrixCMO[10] = SinHoekY * MatrixCMO10 - CosHoekY * MatrixCMO11;
            mMatrixCMO[13] = CosHoekY * MatrixCMO14 + SinHoekY * MatrixCMO15;
            mMatrixCMO[14] = SinHoekY * MatrixCMO14 - CosHoekY * MatrixCMO15;
        }

        public void SpiegelX(double HoekY, DhGePunt VlakPunt)
        {
            Verplaats(-VlakPunt);
            SpiegelX(HoekY);
            Verplaats(VlakPunt);
        }

        public void SpiegelY(double HoekZ)
        {
            double SinHoekZ = Math.Sin(2 * HoekZ);
            double CosHoekZ = Math.Cos(2 * HoekZ);
            double MatrixCMO1 = mMatrixCMO[0];
            double MatrixCMO3 = mMatrixCMO[2];
            double MatrixCMO5 = mMatrixCMO[4];
            double MatrixCMO7 = mMatrixCMO[6];
            double MatrixCMO9 = mMatrixCMO[8];
            double MatrixCMO11 = mMatrixCMO[10];
            double MatrixCMO13 = mMatrixCMO[12];
            double MatrixCMO15 = mMatrixCMO[14];

            mMatrixCMO[0] = -CosHoekZ * MatrixCMO1 + SinHoekZ * MatrixCMO3;
            mMatrixCMO[2] = SinHoekZ * MatrixCMO1 + CosHoekZ * MatrixCMO3;
            mMatrixCMO[4] = -CosHoekZ * MatrixCMO5 + SinHoekZ * MatrixCMO7;
            mMatrixCMO[6] = SinHoekZ * MatrixCMO5 + CosHoekZ * MatrixCMO7;
            mMatrixCMO[8] = -CosHoekZ * MatrixCMO9 + SinHoekZ * MatrixCMO11;
            mMatrixCMO[10] = SinHoekZ * MatrixCMO9 + CosHoekZ * MatrixCMO11;
            mMatrixCMO[12] = -CosHoekZ * MatrixCMO13 + SinHoekZ * MatrixCMO15;
            mMatrixCMO[14] = SinHoekZ * MatrixCMO13 + CosHoekZ * MatrixCMO15;
        }

        public void SpiegelY(double HoekZ, DhGePunt VlakPunt)
        {
            Verplaats(-VlakPunt);
            SpiegelY(HoekZ);
            Verplaats(VlakPunt);
        }

        public void Schaal(double Factor)
        {
            // Dividing w scales points uniformly about the origin. For example, Factor 2 takes w
            // from 1 to 0.5, so (1,0,0) maps to (2,0,0). A Factor of 0 makes w infinite, and
            // points then collapse to the origin.
            mMatrixCMO[15] = mMatrixCMO[15] / Factor;
        }

        public void Schaal(double Factor, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            Schaal(Factor);
            Verplaats(MiddelPunt);
        }

        public void SchaalX(double Factor)
        {
            // This scales row 0, the translation included, so x is scaled after the existing
            // transformation. SchaalY and SchaalZ do the same for rows 1 and 2.
            mMatrixCMO[0] = Factor * mMatrixCMO[0];
            mMatrixCMO[4] = Factor * mMatrixCMO[4];
            mMatrixCMO[8] = Factor * mMatrixCMO[8];
            mMatrixCMO[12] = Factor * mMatrixCMO[12];
        }

        public void SchaalX(double Factor, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            SchaalX(Factor);
            Verplaats(MiddelPunt);
        }

        public void SchaalY(double Factor)
        {
            mMatrixCMO[1] = Factor * mMatrixCMO[1];
            mMatrixCMO[5] = Factor * mMatrixCMO[5];
            mMatrixCMO[9] = Factor * mMatrixCMO[9];
            mMatrixCMO[13] = Factor * mMatrixCMO[13];
        }

        public void SchaalY(double Factor, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            SchaalY(Factor);
            Verplaats(MiddelPunt);
        }

        public void SchaalZ(double Factor)
        {
            mMatrixCMO[2] = Factor * mMatrixCMO[2];
            mMatrixCMO[6] = Factor * mMatrixCMO[6];
            mMatrixCMO[10] = Factor * mMatrixCMO[10];
            mMatrixCMO[14] = Factor * mMatrixCMO[14];
        }

        public void SchaalZ(double Factor, DhGePunt MiddelPunt)
        {
            Verplaats(-MiddelPunt);
            SchaalZ(Factor);
            Verplaats(MiddelPunt);
        }

        public DhGeTransformatie Inverteer()
        {
            // The inverse is the adjugate divided by the determinant. It is returned as a new
            // object and this matrix stays unchanged.
            DhGeTransformatie Adjunct = BepaalAdjunct();
            double determinant = BepaalDeterminant();
            // Below an absolute determinant of 1e-7 the matrix is treated as singular and an
            // exception is thrown, so the caller never gets infinite or NaN elements.
            if (Math.Abs(determinant) < 0.0000001)
            {
                throw new DhException("Transformatie kan niet geïnverteerd worden");
            }

            return (1.0 / determinant) * Adjunct;
        }

        public void Schakel3DUit()
        {
            // Zeroing row 2 makes every transformed point and direction get z = 0, which projects
            // onto the xy plane. After this the matrix cannot be inverted.
            mMatrixCMO[2] = 0.0;
            mMatrixCMO[6] = 0.0;
            mMatrixCMO[10] = 0.0;
            mMatrixCMO[14] = 0.0;
        }

        public double BepaalSchaal()
        {
            // This is the uniform scale set through Schaal. For example, after Schaal(2) w is 0.5
            // and this returns 2. Per-axis factors from SchaalX, SchaalY and SchaalZ are not
            // included.
            return 1.0 / mMatrixCMO[15];
        }

        public bool IsSpiegeling()
        {
            // A negative determinant of the linear 3×3 block means handedness is reversed. w is
            // not part of the block, so a positive uniform scale does not affect the result.
            double DeterminantRotatie = Determinant3(mMatrixCMO[0], mMatrixCMO[1], mMatrixCMO[2], 
                                                     mMatrixCMO[4], mMatrixCMO[5], mMatrixCMO[6],
                                                     mMatrixCMO[8], mMatrixCMO[9], mMatrixCMO[10]);            
            return DeterminantRotatie < 0.0;
        }
        #endregion

#region Transformations

        public void Transformeer(DhGePunt Punt)
        {
            double w = mMatrixCMO[15];
            double x = Punt.x;
            double y = Punt.y;
            double z = Punt.z;

            // The point is treated as (x, y, z, 1) and the result is divided by w. Row 3 of the
            // first three columns is not used here.
            Punt.x = (mMatrixCMO[0] * x + mMatrixCMO[4] * y + mMatrixCMO[8] * z + mMatrixCMO[12]) / w;
            Punt.y = (mMatrixCMO[1] * x + mMatrixCMO[5] * y + mMatrixCMO[9] * z + mMatrixCMO[13]) / w;
            Punt.z = (mMatrixCMO[2] * x + mMatrixCMO[6] * y + mMatrixCMO[10] * z + mMatrixCMO[14]) / w;
        }

        public void Transformeer(DhGeRichting Richting)
        {
            double w = mMatrixCMO[15];
            double x = Richting.x;
            double y = Richting.y;
            double z = Richting.z;

            // A direction has no position, so the translation column is left out. It is still
            // divided by w, so a uniform scale changes its length.
            Richting.x = (mMatrixCMO[0] * x + mMatrixCMO[4] * y + mMatrixCMO[8] * z) / w;
            Richting.y = (mMatrixCMO[1] * x + mMatrixCMO[5] * y + mMatrixCMO[9] * z) / w;
            Richting.z = (mMatrixCMO[2] * x + mMatrixCMO[6] * y + mMatrixCMO[10] * z) / w;
        }

        public void Transformeer(DhGePunten Punten)
        {
            for (int i = 0; i < Punten.Count; i++)
            {
                Transformeer(Punten[i]);
            }
        }
        #endregion 

#region XmlRead/XmlWrite

        public override void XmlRead(XmlNode Node)
        {
            XmlElement XmlNode = DhXml.XmlGetElement(Node);

            int versie = DhXml.XmlReadVersion(XmlNode, 1, mKlasseNaam);
            if (versie == 1)
            {
                // If the attribute is missing, the matrix is left unchanged instead of being
                // reset.
                if (DhXml.XmlExistsAttribute(XmlNode, "Matrix"))
                {
                    string MatrixStr = DhXml.XmlReadString(XmlNode, "Matrix", mKlasseNaam);
                    string[] MatrixStrArr = MatrixStr.Split(';');
                    for (int r = 0; r < 4; r++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            // Sixteen values separated by ";" in row order are expected. Fewer
                            // fields cause an index error, and extra fields are ignored. A fixed
                            // culture is used so that the decimal separator does not depend on the
                            // machine.
                            double value = Convert.ToDouble(MatrixStrArr[r * 4 + k], DhCultureInfo.Standaard.NumberFormat);
                            int i = r + 4 * k;
                            mMatrixCMO[i] = value;
                        }
                    }
                }
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement XmlNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(XmlNode, 1);
            string MatrixStr = string.Empty;
            string delim = string.Empty;
            double value = 0.0;
            for (int r = 0; r < 4; r++)
            {
                for (int k = 0; k < 4; k++)
                {
                    int i = r + 4 * k;
                    value = mMatrixCMO[i];
                    // The fixed culture keeps the decimal separator from clashing with the ";"
                    // delimiter and makes the output readable on any machine.
                    MatrixStr = MatrixStr + delim + value.ToString(DhCultureInfo.Standaard.NumberFormat);
                    delim = ";";
                }
            }
            DhXml.XmlWriteAttribute(XmlNode, "Matrix", MatrixStr);
        }
        #endregion 

#region private Methods

        private DhGeTransformatie BepaalAdjunct()
        {
            double a1 = this.mMatrixCMO[0];
            double a2 = this.mMatrixCMO[4];
            double a3 = this.mMatrixCMO[8];
            double a4 = this.mMatrixCMO[12];

            double b1 = this.mMatrixCMO[1];
            double b2 = this.mMatrixCMO[5];
            double b3 = this.mMatrixCMO[9];
            double b4 = this.mMatrixCMO[13];

            double c1 = this.mMatrixCMO[2];
            double c2 = this.mMatrixCMO[6];
            double c3 = this.mMatrixCMO[10];
            double c4 = this.mMatrixCMO[14];

            double d1 = this.mMatrixCMO[3];
            double d2 = this.mMatrixCMO[7];
            double d3 = this.mMatrixCMO[11];
            double d4 = this.mMatrixCMO[15];

            // Each entry is a signed 3×3 cofactor. The adjugate is the transpose of the cofactor
            // matrix, and that transpose comes from the index order in which the cofactors are
            // listed here.
            DhGeTransformatie Adjunct = new DhGeTransformatie(new double[]{
                                Determinant3(b2, c2, d2, b3, c3, d3, b4, c4, d4),
                              - Determinant3(b1, c1, d1, b3, c3, d3, b4, c4, d4),
                                Determinant3(b1, c1, d1, b2, c2, d2, b4, c4, d4),
                              - Determinant3(b1, c1, d1, b2, c2, d2, b3, c3, d3),

                              -Determinant3(a2, c2, d2, a3, c3, d3, a4, c4, d4),
                                 Determinant3(a1, c1, d1, a3, c3, d3, a4, c4, d4),
                               -Determinant3(a1, c1, d1, a2, c2, d2, a4, c4, d4),
                                 Determinant3(a1, c1, d1, a2, c2, d2, a3, c3, d3),

                               Determinant3(a2, b2, d2, a3, b3, d3, a4, b4, d4),
                              -Determinant3(a1, b1, d1, a3, b3, d3, a4, b4, d4),
                               Determinant3(a1, b1, d1, a2, b2, d2, a4, b4, d4),
                              -Determinant3(a1, b1, d1, a2, b2, d2, a3, b3, d3),

                              -Determinant3(a2, b2, c2, a3, b3, c3, a4, b4, c4),
                               Determinant3(a1, b1, c1, a3, b3, c3, a4, b4, c4),
                              -Determinant3(a1, b1, c1, a2, b2, c2, a4, b4, c4),
                               Determinant3(a1, b1, c1, a2, b2, c2, a3, b3, c3) 
            });

            return Adjunct;
        }

        private double BepaalDeterminant()
        {
            double a1 = this.mMatrixCMO[0];
            double a2 = this.mMatrixCMO[4];
            double a3 = this.mMatrixCMO[8];
            double a4 = this.mMatrixCMO[12];

            double b1 = this.mMatrixCMO[1];
            double b2 = this.mMatrixCMO[5];
            double b3 = this.mMatrixCMO[9];
            double b4 = this.mMatrixCMO[13];

            double c1 = this.mMatrixCMO[2];
            double c2 = this.mMatrixCMO[6];
            double c3 = this.mMatrixCMO[10];
            double c4 = this.mMatrixCMO[14];

            double d1 = this.mMatrixCMO[3];
            double d2 = this.mMatrixCMO[7];
            double d3 = this.mMatrixCMO[11];
            double d4 = this.mMatrixCMO[15];

            // Cofactor expansion along the first column.
            double Determinant =
                  a1 * (Determinant3(b2, c2, d2, b3, c3, d3, b4, c4, d4))
                - a2 * (Determinant3(b1, c1, d1, b3, c3, d3, b4, c4, d4))
                + a3 * (Determinant3(b1, c1, d1, b2, c2, d2, b4, c4, d4))
                - a4 * (Determinant3(b1, c1, d1, b2, c2, d2, b3, c3, d3));

            return Determinant;
        }

        private static double Determinant3(double a1, double a2, double a3, double b1, double b2,
            double b3, double c1, double c2, double c3)
        {
            double det = a1 * Determinant2(b2, b3, c2, c3)
                       - b1 * Determinant2(a2, a3, c2, c3)
                       + c1 * Determinant2(a2, a3, b2, b3);

            return det;
        }

        private static double Determinant2(double a1, double a2, double b1, double b2)
        {
            return a1 * b2 - a2 * b1;
        }
        #endregion
    }
}
