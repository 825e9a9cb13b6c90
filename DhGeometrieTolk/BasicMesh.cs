using System;

namespace DhGeometrieTolk
{
    /// <summary>
    /// Bevat verticescoordinaten en indices van de driehoekmesh voor één lichaam.
    /// De vertices bestaan uit een reeks van coordinaatwaarden (type double) met een fijnstructuur
    /// die wordt bepaald door de aanwezigheid van normaalvector, textuurcoördinaten en tangentvector.
    /// De volgorde is: vertexcoordinaten, normaalvector, textuurcoördinaten, tangentvector.
    /// </summary>
    public class BasicMesh
    {
        private readonly double[] mVerticesData;
        private readonly int[] mIndices;
        private readonly int mStride;
        private readonly int mVertexCoorOffset;
        private readonly int mNormaalOffset;
        private readonly int mTextuurCoorOffset;
        private readonly int mTangentOffset;
        private readonly bool mIsCourant;
        private readonly double[] mBoundingBox;

        /// <summary>
        /// Geeft de opgeslagen vertices terug
        /// waarvan de coordinaten bestaan uit 3, 6, 5, 8 of 11 waarden 
        /// van type double:
        /// -vertexcoordinaten
        /// -vertexcoordinaten en normalen
        /// -vertexcoordinaten en textuurcoordinaten
        /// -vertexcoordinaten, normalen en textuurcoordinaten
        /// -vertexcoordinaten, normalen, textuurcoordinaten en tangenten
        /// </summary>
        public double[] VerticesData
        {
            get { return mVerticesData; }
        }

        /// <summary>
        /// Geeft het aantal vertices in
        /// de data van de driehoeksmesh van dit lichaam.
        /// </summary>
        public int VerticesDataCount
        {
            // The result is always exact, because the constructors reject data whose length is not
            // a multiple of the stride.
            get { return mVerticesData.Length / mStride; }
        }

        /// <summary>
        /// Geeft de opgeslagen indices terug die de driehoek mesh beschrijven 
        /// van dit lichaam.
        /// </summary>
        public int[] Indices
        {
            get { return mIndices; }
        }

        /// <summary>
        /// Geeft het aantal indices in de driehoek mesh van dit lichaam.
        /// </summary>
        public int IndicesCount
        {
            get { return mIndices.Length; }
        }

        /// <summary>
        /// Geeft het aantal driehoeken in de driehoek mesh van dit lichaam.
        /// </summary>
        public int FaceCount
        {
            // Exact, because the constructors require the number of indices to be a multiple of
            // three.
            get { return mIndices.Length / 3; }
        }

        /// <summary>
        /// Geeft het aantal posities in de vertices in de driehoeksmesh voor dit lichaam.
        /// </summary>
        public int Stride
        {
            get { return mStride; }
        }

        /// <summary>
        /// Geeft de offset in de vertices data van de vertexcoordinaten.
        /// </summary>
        public int VertexCoorOffset
        {
            get { return mVertexCoorOffset; }
        }

        /// <summary>
        /// Geeft de offset in de vertices data van de normaalvector.
        /// Bevat negatieve waarde in geval er geen normaalvector aanwezig is.
        /// </summary>
        public int NormaalOffset
        {
            get { return mNormaalOffset; }
        }

        /// <summary>
        /// Geeft de offset in de vertices data van de textuurcoördinaten.
        /// Bevat negatieve waarde in geval er geen textuurcoordinaten aanwezig zijn.
        /// </summary>
        public int TextuurCoorOffset
        {
            get { return mTextuurCoorOffset; }
        }

        /// <summary>
        /// Geeft de offset in de vertices data van de tangentvector.
        /// Bevat negatieve waarde in geval er geen tangentvector aanwezig is.
        /// </summary>
        public int TangentOffset
        {
            get { return mTangentOffset; }
        }

        /// <summary>
        /// Geeft aan of er normalen voorzien zijn bij de vertices.
        /// </summary>
        public bool HeeftNormaal
        {
            // -1 is the only marker for an absent component; the constructors turn every negative
            // offset into it.
            get { return mNormaalOffset != -1; }
        }

        /// <summary>
        /// Geeft aan of er textuurcoordinaten voorzien zijn bij de vertices.
        /// </summary>
        public bool HeeftTextuurCoor
        {
            get { return mTextuurCoorOffset != -1; }
        }

        /// <summary>
        /// Geeft aan of er tangenten voorzien zijn bij de vertices.
        /// </summary>
        public bool HeeftTangent
        {
            get { return mTangentOffset != -1; }
        }

        /// <summary>
        /// Geeft aan of de vertices de kolomnorde "Courant" hebben: eerst alle vertexcoordinaten,
        /// dan de normalen, dan de textuurcoordinaten, ten slotte de tangenten (in voorkomend geval).
        /// Ongeacht de volgorde kunnen de offsets web ingesteld zijn.
        /// </summary>
        public bool IsCourant
        {
            get { return mIsCourant; }
        }

        /// <summary>
        /// Geeft de bounding box van de geometrie terug bij wijze van array met zes elementen:
        /// minimum en maximum van de x-waarden, minimum en maximum van de y-waarden 
        /// en minimum en maximum van de z-waarden.
        /// </summary>
        internal double[] BoundingBox
        {
            // Returns the stored array itself, not a copy.
            get { return mBoundingBox; }
        }

        /// <summary>
        /// Geeft de minimale waarde terug die de vertices aannemen in x-richting.
        /// </summary>
        public double XMin
        {
            get { return mBoundingBox[0]; }
        }

        /// <summary>
        /// Geeft de maximale waarde terug die de vertices aannemen in x-richting.
        /// </summary>
        public double XMax
        {
            get { return mBoundingBox[1]; }
        }

        /// <summary>
        /// Geeft de minimale waarde terug die de vertices aannemen in y-richting.
        /// </summary>
        public double YMin
        {
            get { return mBoundingBox[2]; }
        }

        /// <summary>
        /// Geeft de maximale waarde terug die de vertices aannemen in y-richting.
        /// </summary>
        public double YMax
        {
            get { return mBoundingBox[3]; }
        }

        /// <summary>
        /// Geeft de minimale waarde terug die de vertices aannemen in z-richting.
        /// </summary>
        public double ZMin
        {
            get { return mBoundingBox[4]; }
        }

        /// <summary>
        /// Geeft de maximale waarde terug die de vertices aannemen in z-richting.
        /// </summary>
        public double ZMax
        {
            get { return mBoundingBox[5]; }
        }

        /// <summary>
        /// Geeft de bereik  in x-richting over de opgeslagen vertices.
        /// </summary>
        public double XBereik
        {
            get { return (mBoundingBox[1] - mBoundingBox[0]); }
        }

        /// <summary>
        /// Geeft de bereik in y-richting over de opgeslagen vertices.
        /// </summary>
        public double YBereik
        {
            get { return (mBoundingBox[3] - mBoundingBox[2]); }
        }

        /// <summary>
        /// Geeft de bereik in z-richting over de opgeslagen vertices.
        /// </summary>
        public double ZBereik
        {
            get { return (mBoundingBox[5] - mBoundingBox[4]); }
        }

        /// <summary>
        /// Geeft het middelpunt terug van het omhullende kubus
        /// in x-,y- en z-richting waarbinnen alle vertices liggen.
        /// </summary>
        public double[] Centrum
        {
            // A new array is created on each call, so changing it does not affect the bounding
            // box.
            get { return new double[] { 0.5 * (mBoundingBox[0] + mBoundingBox[1]), 0.5 * (mBoundingBox[2] + mBoundingBox[3]), 0.5 * (mBoundingBox[4] + mBoundingBox[5]) }; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="VerticesData">De vertices: de fijnstructuur is bepaald
        /// door de stride en de offsets.</param>
        /// <param name="Indices">De indices: de list van indices moet een veelvoud van drie hebben:
        /// elk drietal beschrijft een driehoek.</param>
        /// <param name="Stride">Het aantal posities tussen opeenvolgende vertices:
        /// 3 bij alleen vertexcoördinaten,
        /// 6 bij vertexcoördinaten plus normalen,
        /// 5 bij vertexcoördinaten plus textuurcoördinaten,
        /// 8 bij vertexcoördinaten, normalen en tecturcoördinaten,
        /// 11 bij vertexcoördinaten, normalen, textuurcoördinaten en tangent.</param>
        /// <param name="VertexCoorOffset">De positie in de VerticesData waar de vertex-coördinaten van elke vertex beginnen.</param>
        /// <param name="NormaalOffset">De positie in de VerticesData waar de normalen van elke vertex beginnen,
        /// indien niet aanwezig negatief.</param>
        /// <param name="TextuurCoorOffset">De positie in de VerticesData waar de textuurcoördinaten van elke vertex beginnen,
        /// indien niet aanwezig negatief.</param>
        /// <param name="TangentOffset">De positie in de VerticesData waar de tangenten van elke vertex beginnen,
        /// indien niet aanwezig negatief.</param>
        /// <param name="BoundingBox">De omhullende kubus in de vorm van een array met 6 elementen: 
        /// x-min, x-max, y-min, y-max, z-min, z-max. Indien de array null is, wordt deze alsnog berekend binnen de constructor.</param>
        /// <exception cref="System.ArgumentNullException">Bij aanlevering van een null in plaats van een array.</exception>
        /// <exception cref="System.ArgumentException">Bij inconsistentie van de data.</exception>
        internal BasicMesh(double[] VerticesData, int[] Indices, int Stride, int VertexCoorOffset, int NormaalOffset, int TextuurCoorOffset, int TangentOffset,
            double[] BoundingBox)
        {
            //Validatie van de data.
            //Controleren dat er informatie beschikbaar is.
            if (VerticesData == null || Indices == null)
                throw new ArgumentNullException("Geen verticesdata en indices aangeleverd.");
            //Indices controleren op verhouding: IndiesCount moet een 3*(aantal driehoeken) zijn.
            if (Indices.Length % 3 != 0)
                throw new ArgumentException("Vertices zijn geen veelvoud van driehoeken: " + Indices.Length.ToString() + " indices.");
            //Stride controleren.
            if (Stride < 3)
                throw new ArgumentException("Ongeldige stride aangeleverd: waarde " + Stride.ToString() + ".");
            //VerticesData controleren op verhouding: VerticesDataCountmoet een 3*Stride
            if (VerticesData.Length % Stride != 0)
                throw new ArgumentException("Vertices zijn geen veelvoud van stride: " + VerticesData.Length.ToString() + " coordinaten bij stride " + Stride.ToString() + ".");
            //Controleren of er drie vertices zijn.
            if (VerticesData.Length / Stride < 3)
                throw new ArgumentException("Onvoldoende vertices aangeleverd: " + (VerticesData.Length / Stride).ToString() + " vertices.");
            // Every negative offset is reduced to -1, because the Heeft properties and
            // ValideerOffsets only test for exactly -1.
            VertexCoorOffset = (VertexCoorOffset < 0) ? -1 : VertexCoorOffset;
            NormaalOffset = (NormaalOffset < 0) ? -1 : NormaalOffset;
            TextuurCoorOffset = (TextuurCoorOffset < 0) ? -1 : TextuurCoorOffset;
            TangentOffset = (TangentOffset < 0) ? -1 : TangentOffset;
            if (!ValideerOffsets(VertexCoorOffset, NormaalOffset, TextuurCoorOffset, TangentOffset, Stride, out mIsCourant))
                throw new ArgumentException("Offsets en stride zijn niet consistent.");

            // The arrays are stored as given, without copying. Changes the caller makes to them
            // later show up in this mesh.
            mVerticesData = VerticesData;
            mIndices = Indices;
            mStride = Stride;
            mVertexCoorOffset = VertexCoorOffset;
            mNormaalOffset = NormaalOffset;
            mTextuurCoorOffset = TextuurCoorOffset;
            mTangentOffset = TangentOffset;
            // A supplied bounding box is used as it is, without checking it against the vertices.
            if (BoundingBox == null)
                mBoundingBox = BepaalBoundingBox();
            else
                mBoundingBox = BoundingBox;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="VertexCoor">De vertexcoordinaten die zijn samengesteld uit achtereenvolgens de x,y en z-waarden.
        /// De lengte van de lijst is een drievoud.</param>
        /// <param name="Normalen">De normalen die zijn samengesteld uit achtereenvolgens de x,y en z-waarden.
        /// De lengte van de lijst is een drievoud.</param>
        /// <param name="TextuurCoor">De textuurcoördinaten die zijn samengesteld uit achtereenvolgens de x en y-waarden.
        /// De lengte van de lijst is een tweevoud.</param>
        /// <param name="Tangenten">De tangenten die zijn samengesteld uit achtereenvolgens de x,y en z-waarden.
        /// De lengte van de lijst is een drievoud.</param>
        /// <param name="Indices">De indices: de list van indices moet een veelvoud van drie hebben:
        /// elk drietal beschrijft een driehoek.</param>
        /// <param name="BoundingBox">De omhullende kubus in de vorm van een array met 6 elementen: 
        /// x-min, x-max, y-min, y-max, z-min, z-max. Indien de array null is, wordt deze alsnog berekend binnen de constructor.</param>
        /// <exception cref="System.ArgumentNullException">Bij aanlevering van een null in plaats van een array.</exception>
        /// <exception cref="System.ArgumentException">Bij inconsistentie van de data.</exception>
        internal BasicMesh(double[] VertexCoor, double[] Normalen, double[] TextuurCoor, double[] Tangenten, int[] Indices, double[] BoundingBox)
        {
            //Validatie van de data.
            //Controleren dat er informatie beschikbaar is.
            if (VertexCoor == null || Indices == null)
                throw new ArgumentNullException("Geen vertexcoordinaten en indices aangeleverd.");
            //Indices controleren op verhouding: IndiesCount moet een 3*(aantal driehoeken) zijn.
            if (Indices.Length % 3 != 0)
                throw new ArgumentException("Vertices zijn geen veelvoud van driehoeken: " + Indices.Length.ToString() + " indices.");
            //VertexCoor controleren op verhouding: lengte moet veelvoud van drie
            if (VertexCoor.Length % 3 != 0)
                throw new ArgumentException("Vertexcoordinaten bevatten geen veelvoud van 3 coordinaten: " + VertexCoor.Length.ToString() + ".");
            // The number of vertices is taken from the coordinates; every other array that is
            // supplied must match it.
            int lAantalVertices = VertexCoor.Length / 3;
            if (Normalen != null)
            {
                //Controleren op verhouding: lengte moet veelvoud van drie
                if (Normalen.Length % 3 != 0)
                    throw new ArgumentException("Normalen bevatten geen veelvoud van 3 coordinaten: " + Normalen.Length.ToString() + ".");
                if ((Normalen.Length / 3) != lAantalVertices)
                    throw new ArgumentException("Ongelijk aantal vertices voor vertexcoordinaten en normalen: " + lAantalVertices.ToString() + " en " + (Normalen.Length / 3).ToString() + ".");
            }
            if (TextuurCoor != null)
            {
                //Controleren op verhouding: lengte moet veelvoud van twee
                if (TextuurCoor.Length % 2 != 0)
                    throw new ArgumentException("Textuurcoordinaten bevatten geen veelvoud van 2 coordinaten: " + TextuurCoor.Length.ToString() + ".");
                if ((TextuurCoor.Length / 2) != lAantalVertices)
                    throw new ArgumentException("Ongelijk aantal vertices voor vertexcoordinaten en textuurcoordinaten: " + lAantalVertices.ToString() + " en " + (TextuurCoor.Length / 2).ToString() + ".");
            }
            if (Tangenten != null)
            {
                //Controleren op verhouding: lengte moet veelvoud van drie
                if (Tangenten.Length % 3 != 0)
                    throw new ArgumentException("Tangenten bevatten geen veelvoud van 3 coordinaten: " + Tangenten.Length.ToString() + ".");
                if ((Tangenten.Length / 3) != lAantalVertices)
                    throw new ArgumentException("Ongelijk aantal vertices voor vertexcoordinaten en tangenten: " + lAantalVertices.ToString() + " en " + (Tangenten.Length / 3).ToString() + ".");
            }

            //OffSets en stride instellen.
            bool lIsNormaalAanwezig = Normalen != null;
            bool lIsTextuurCoorAanwezig = TextuurCoor != null;
            bool lIsTangentAanwezig = Tangenten != null;
            // Packed Courant layout: positions, then normals, then texture coordinates, then
            // tangents. Example with everything present: normal offset 3, texture offset 6,
            // tangent offset 8, stride 11. With only texture coordinates: texture offset 3, stride
            // 5.
            mVertexCoorOffset = 0;
            mStride = 3;
            mNormaalOffset = -1;
            if (lIsNormaalAanwezig)
            {
                mNormaalOffset = mStride;
                mStride += 3;
            }
            mTextuurCoorOffset = -1;
            if (lIsTextuurCoorAanwezig)
            {
                mTextuurCoorOffset = mStride;
                mStride += 2;
            }
            mTangentOffset = -1;
            if (lIsTangentAanwezig)
            {
                mTangentOffset = mStride;
                mStride += 3;
            }
            if (!ValideerOffsets(mVertexCoorOffset, mNormaalOffset, mTextuurCoorOffset, mTangentOffset, mStride, out mIsCourant))
                throw new ArgumentException("Offsets en stride zijn niet consistent.");
            //Data vertices samenstellen.
            mVerticesData = new double[lAantalVertices * mStride];
            for (int i = 0; i < lAantalVertices; i++)
            {
                // The source index i*3 also serves normals and tangents, which likewise have three
                // values per vertex. Texture coordinates have two and use i*2.
                int lVertexCoorOffset = i * 3;
                int lVerticesDataOffset = i * mStride;
                Array.Copy(VertexCoor, lVertexCoorOffset, mVerticesData, lVerticesDataOffset + mVertexCoorOffset, 3);
                if (lIsNormaalAanwezig)
                    Array.Copy(Normalen, lVertexCoorOffset, mVerticesData, lVerticesDataOffset + mNormaalOffset, 3);
                if (lIsTextuurCoorAanwezig)
                    Array.Copy(TextuurCoor, i * 2, mVerticesData, lVerticesDataOffset + mTextuurCoorOffset, 2);
                if (lIsTangentAanwezig)
                    Array.Copy(Tangenten, lVertexCoorOffset, mVerticesData, lVerticesDataOffset + mTangentOffset, 3);
            }

            mIndices = Indices;
            if (BoundingBox == null)
                mBoundingBox = BepaalBoundingBox();
            else
                mBoundingBox = BoundingBox;
        }

        /// <summary>
        /// Geeft aan of de transformatiematrix een spiegeling bevat, dat wil zeggen
        /// of de determinant van de matrix negatief is.
        /// </summary>
        /// <param name="TransformatieMatrix">De transformatiematrix in kolomnorde.
        /// Moet een array bevatten met 16 elementen.</param>
        /// <returns>True bij een spiegeling.</returns>
        /// <exception cref="ArgumentException">Bij een ongeldige transformatiematrix.</exception>
        protected static bool IsSpiegeling(double[] TransformatieMatrix)
        {
            // Only the shape of the matrix is checked. The values themselves are not.
            if(TransformatieMatrix==null || TransformatieMatrix.Length!=16)
                throw new ArgumentException("Ongeldige transformatiematrix aangeleverd.");
            // The sign of the full 4×4 determinant decides. With a last row of 0, 0, 0, 1 this
            // equals the sign of the 3×3 linear part.
            return (BerekenDeterminant(TransformatieMatrix) < 0);
        }

        /// <summary>
        /// Berekent de determinant van een 4x4-matrix in kolomnorde opgeslagen als array met 16 elementen.
        /// </summary>
        /// <param name="Matrix">De matrix, opgeslagen in kolomnorde als array met 16 elementen</param>
        /// <returns>De determinant.</returns>
        private static double BerekenDeterminant(double[] Matrix)
        {
            //Elementen toewijzen vanwege leesbaarheid.
            double m00 = Matrix[0], m01 = Matrix[1], m02 = Matrix[2], m03 = Matrix[3],
                m10 = Matrix[4], m11 = Matrix[5], m12 = Matrix[6], m13 = Matrix[7],
                m20 = Matrix[8], m21 = Matrix[9], m22 = Matrix[10], m23 = Matrix[11],
                m30 = Matrix[12], m31 = Matrix[13], m32 = Matrix[14], m33 = Matrix[15];
            //Berekenen van de determinant door ontwikkelen naar de laatste kolom. 
            return (
                m30 * m21 * m12 * m03 - m20 * m31 * m12 * m03 - m30 * m11 * m22 * m03 + m10 * m31 * m22 * m03 +
                m20 * m11 * m32 * m03 - m10 * m21 * m32 * m03 - m30 * m21 * m02 * m13 + m20 * m31 * m02 * m13 +
                m30 * m01 * m22 * m13 - m00 * m31 * m22 * m13 - m20 * m01 * m32 * m13 + m00 * m21 * m32 * m13 +
                m30 * m11 * m02 * m23 - m10 * m31 * m02 * m23 - m30 * m01 * m12 * m23 + m00 * m31 * m12 * m23 +
                m10 * m01 * m32 * m23 - m00 * m11 * m32 * m23 - m20 * m11 * m02 * m33 + m10 * m21 * m02 * m33 +
                m20 * m01 * m12 * m33 - m00 * m21 * m12 * m33 - m10 * m01 * m22 * m33 + m00 * m11 * m22 * m33);
        }

        /// <summary>
        /// Deep copy: the vertices, indices and bounding box are all duplicated, and the copy is
        /// validated again through the constructor.
        /// </summary>
        public BasicMesh Copy()
        {
            double[] lVerticesData = new double[mVerticesData.Length];
            Array.Copy(mVerticesData, lVerticesData, mVerticesData.Length);
            int[] lIndices = new int[mIndices.Length];
            Array.Copy(mIndices, lIndices, mIndices.Length);
            double[] lBoundingBox = new double[mBoundingBox.Length];
            Array.Copy(mBoundingBox, lBoundingBox, mBoundingBox.Length);
            // Stride and offsets stay the same, so the copy has exactly the same layout as this
            // mesh.
            return new BasicMesh(lVerticesData, lIndices, mStride, mVertexCoorOffset, mNormaalOffset, mTextuurCoorOffset, mTangentOffset, lBoundingBox);
        }

        /// <summary>
        /// Creëert een kopie van het BasicMesh-object, waarbij specificaties met betrekking
        /// tot de aanwezigheid van eventuele normaal, textuurcoordinaat en tangent worden
        /// meegegeven.
        /// </summary>
        /// <param name="MetNormaal">True: met de kopie wordt een normaal meegeleverd.</param>
        /// <param name="MetTextuurCoor">True: met de kopie wordt een textuurcoordinaat meegeleverd.</param>
        /// <param name="MetTangent">True: met de kopie wordt een tangent meegeleverd.</param>
        /// <returns>De gevraagde kopie.</returns>
        public BasicMesh Copy(bool MetNormaal, bool MetTextuurCoor, bool MetTangent)
        {
            //Validatie van de aanleveringsspecificaties: geen textuurcoor als er geen normaal is,
            //geen tangent als er geen textuurcoor is.
            MetNormaal = MetNormaal && HeeftNormaal;
            // A component can only be kept if this mesh has it. Example: asking for tangents on a
            // mesh without tangents simply gives a copy without them.
            MetTextuurCoor = MetTextuurCoor && HeeftTextuurCoor;
            MetTangent = MetTangent && HeeftTangent;
            // As a result, a mesh that has texture coordinates but no normals is copied with
            // positions only.
            if (!MetNormaal)
                MetTextuurCoor = false;
            if (!MetTextuurCoor)
                MetTangent = false;

            //Als de opvraging overeenkomt met de opbouw van deze instantie en de vertices
            //courant opgebouwd zijn, kan er een kopie gemaakt worden.
            if (MetNormaal == HeeftNormaal && MetTextuurCoor == HeeftTextuurCoor && MetTangent == HeeftTangent && IsCourant)
                return Copy();
            //Nieuwe offsets vaststellen.
            int lNormaalOffset = -1;
            int lTextuurCoorOffset = -1;
            int lTangentOffset = -1;
            // The copy always gets the packed Courant layout, whatever the layout of this mesh is.
            int lVertexCoorOffset = 0;
            int lStride = 3;
            if (MetNormaal)
            {
                lNormaalOffset = lStride;
                lStride += 3;
            }
            if (MetTextuurCoor)
            {
                lTextuurCoorOffset = lStride;
                lStride += 2;
            }
            if (MetTangent)
            {
                lTangentOffset = lStride;
                lStride += 3;
            }
            //Nieuwe vertices samenstellen.
            int lAantalVertices = VerticesDataCount;
            double[] lVerticesData = new double[lAantalVertices * lStride];
            for (int i = 0; i < lAantalVertices; i++)
            {
                int lOriginalOffset = i * mStride;
                int lKopieOffset = i * lStride;
                // Reads are based on this mesh's offsets and writes on the new offsets, which
                // reorders the values within each vertex.
                Array.Copy(mVerticesData, lOriginalOffset + mVertexCoorOffset, lVerticesData, lKopieOffset + lVertexCoorOffset, 3);
                if (MetNormaal)
                    Array.Copy(mVerticesData, lOriginalOffset + mNormaalOffset, lVerticesData, lKopieOffset + lNormaalOffset, 3);
                if (MetTextuurCoor)
                    Array.Copy(mVerticesData, lOriginalOffset + mTextuurCoorOffset, lVerticesData, lKopieOffset + lTextuurCoorOffset, 2);
                if (MetTangent)
                    Array.Copy(mVerticesData, lOriginalOffset + mTangentOffset, lVerticesData, lKopieOffset + lTangentOffset, 3);
            }
            int[] lIndices = new int[mIndices.Length];
            Array.Copy(mIndices, lIndices, mIndices.Length);
            double[] lBoundingBox = new double[mBoundingBox.Length];
            Array.Copy(mBoundingBox, lBoundingBox, mBoundingBox.Length);
            return new BasicMesh(lVerticesData, lIndices, lStride, lVertexCoorOffset, lNormaalOffset, lTextuurCoorOffset, lTangentOffset, lBoundingBox);
        }

        /// <summary>
        /// Geeft een deepcopy van dit lichaam met vertices waarin de coordinaten in de kolomvolgorde "Courant" staan:
        /// eerst alle vertexcoordinaten, dan de normalen, dan de textuurcoordinaten, ten slotte de tangenten (in voorkomend geval).
        /// Zo ja, geeft dit object zelfsterug. Anders wordt een nieuw object gecreëerd.
        /// </summary>
        /// <returns>Deep copy met vertices in de courante kolomvolgorde.</returns>
        public BasicMesh GetCourant()
        {
            // Returns this same instance, not a copy, so changes to its arrays also affect this
            // mesh.
            if (mIsCourant)
                return this;
            else
                return Copy(true, true, true);
        }

        /// <summary>
        /// Geeft alle vertex-coordinaten terug zonder tussenvoegsels met normalen etc.,
        /// in de vorm: per vertex achtereenvolgens de x-, y- en z-coordinaat.
        /// </summary>
        public double[] GetVertexCoors()
        {
            int lAantalVertices = VerticesDataCount;
            double[] lWaarden = new double[lAantalVertices * 3];
            for (int i = 0; i < lAantalVertices; i++)
            {
                int lOriginalOffset = i * mStride;
                int lKopieOffset = i * 3;
                // Only the three position values of each vertex are copied, starting at the vertex
                // coordinate offset within that vertex's stride.
                Array.Copy(mVerticesData, lOriginalOffset + mVertexCoorOffset, lWaarden, lKopieOffset, 3);
            }
            return lWaarden;
        }

        /// <summary>
        /// Transformeert deze driehoeksmesh met behulp van een transformatiematrix
        /// en geeft vervolgens de getransformeerde nieuwe driehoeksmesh terug.
        /// </summary>
        /// <param name="TransformatieMatrix">De transformatiematrix.</param>
        /// <returns>De nieuwe driehoeksmesh.</returns>
        /// <exception cref="ArgumentException">Bij problemen met de aangeleverde transformatiematrix.</exception>
        public BasicMesh Transformeer(double[] TransformatieMatrix)
        {
            if (TransformatieMatrix == null || TransformatieMatrix.Length != 16)
                throw new ArgumentException("Ongeldige transformatiematrix aangeleverd.");

            //Bij een eenheidsmatrix volstaat een kopie.
            Func<double, bool> lIsEen = Waarde => Math.Abs(Waarde - 1) < 0.000001;
            Func<double, bool> lIsNul = Waarde => Math.Abs(Waarde) < 0.000001;
            double[] m = TransformatieMatrix;
            // Column-major identity test with a tolerance of 1e-6 per element. Example: m[12] =
            // 0.0000005 still counts as zero, so a tiny translation is dropped and a plain copy is
            // returned.
            if (lIsEen(m[0]) && lIsNul(m[4]) && lIsNul(m[8]) && lIsNul(m[12]) &&
                lIsNul(m[1]) && lIsEen(m[5]) && lIsNul(m[9]) && lIsNul(m[13]) &&
                lIsNul(m[2]) && lIsNul(m[6]) && lIsEen(m[10]) && lIsNul(m[14]) &&
                lIsNul(m[3]) && lIsNul(m[7]) && lIsNul(m[11]) && lIsEen(m[15]))
                return Copy();

            //Indices enzo geval van spiegeling aanpassen. Is van belang vanwege scharnierende vlakken,
            //collision-detection in fysica etc.
            int[] lIndices = new int[mIndices.Length];
            Array.Copy(mIndices, lIndices, mIndices.Length);
            // A negative determinant means a mirroring, which reverses the orientation of every
            // triangle. Swapping the second and third index of each triple restores the original
            // winding, so front faces and outward normals keep matching.
            if (IsSpiegeling(TransformatieMatrix))
                for (int i = 0; i < lIndices.Length; i += 3)
                {
                    int lTemp = lIndices[i+1];
                    lIndices[i+1] = lIndices[i+2];
                    lIndices[i+2] = lTemp;
                }
            //Allereerst de vertices transformeren.
            double[] lVerticesData = new double[mVerticesData.Length];
            Array.Copy(mVerticesData, lVerticesData, mVerticesData.Length);
            int lAantalVertices = VerticesDataCount;

            // The mesh always holds at least three vertices, so these start values are always
            // replaced. Double.MinValue is the most negative double, not the smallest positive
            // one.
            double lMinX = Double.MaxValue;
            double lMinY = Double.MaxValue;
            double lMinZ = Double.MaxValue;
            double lMaxX = Double.MinValue;
            double lMaxY = Double.MinValue;
            double lMaxZ = Double.MinValue;
            double lX, lY, lZ, lXNieuw, lYNieuw, lZNieuw;
            for (int i = 0, VertexCoorOffset = mVertexCoorOffset; i < lAantalVertices; i++, VertexCoorOffset += mStride)
            {
                lX = lVerticesData[VertexCoorOffset];
                lY = lVerticesData[VertexCoorOffset + 1];
                lZ = lVerticesData[VertexCoorOffset + 2];
                // Column-major: the translation sits in m[12], m[13] and m[14]. m[3], m[7], m[11]
                // and m[15] are never read, so no perspective division takes place. Example: with
                // m[12] = 5 and an otherwise identity matrix, x = 1 becomes 6.
                lXNieuw = m[0] * lX + m[4] * lY + m[8] * lZ + m[12];
                lYNieuw = m[1] * lX + m[5] * lY + m[9] * lZ + m[13];
                lZNieuw = m[2] * lX + m[6] * lY + m[10] * lZ + m[14];
                lVerticesData[VertexCoorOffset] = lXNieuw;
                lVerticesData[VertexCoorOffset + 1] = lYNieuw;
                lVerticesData[VertexCoorOffset + 2] = lZNieuw;
                //BoundingBox: extremen van alle coordinaatwaarden
                //(want vertices hoeven niet te liggen op 
                //gehele coordinaatgrenzen na transformatie)
                lMinX = Math.Min(lMinX, lXNieuw);
                lMaxX = Math.Max(lMaxX, lXNieuw);
                lMinY = Math.Min(lMinY, lYNieuw);
                lMaxY = Math.Max(lMaxY, lYNieuw);
                lMinZ = Math.Min(lMinZ, lZNieuw);
                lMaxZ = Math.Max(lMaxZ, lZNieuw);
            }
            // The bounding box is recomputed from the transformed positions, because transforming
            // the old box would not give a tight box after a rotation.
            double[] lBoundingBox = new double[] { lMinX, lMaxX, lMinY, lMaxY, lMinZ, lMaxZ };

            //Daarna evt. normaal, tangent transformeren mits niet null-normaal.
            bool lDoeNormaalTangentTransformatie = false;
            if (HeeftNormaal)
            {
                // Each of the first three columns of the matrix is divided by its own length.
                // Example: a column (2, 0, 0) becomes (1, 0, 0), so a scaling along an axis does
                // not change the length of tangents.
                double[] lNormaalTransformatieMatrix = new double[9];
                //Eerste rij normalize.
                double lX1 = m[0], lY1 = m[1], lZ1 = m[2];
                double lK1 = Math.Sqrt(lX1 * lX1 + lY1 * lY1 + lZ1 * lZ1);
                lNormaalTransformatieMatrix[0] = lX1 / lK1;
                lNormaalTransformatieMatrix[1] = lY1 / lK1;
                lNormaalTransformatieMatrix[2] = lZ1 / lK1;
                //Tweede rij normalize
                lX1 = m[4];
                lY1 = m[5];
                lZ1 = m[6];
                lK1 = Math.Sqrt(lX1 * lX1 + lY1 * lY1 + lZ1 * lZ1);
                lNormaalTransformatieMatrix[3] = lX1 / lK1;
                lNormaalTransformatieMatrix[4] = lY1 / lK1;
                lNormaalTransformatieMatrix[5] = lZ1 / lK1;
                //Derde rij normalize
                lX1 = m[8];
                lY1 = m[9];
                lZ1 = m[10];
                lK1 = Math.Sqrt(lX1 * lX1 + lY1 * lY1 + lZ1 * lZ1);
                lNormaalTransformatieMatrix[6] = lX1 / lK1;
                lNormaalTransformatieMatrix[7] = lY1 / lK1;
                lNormaalTransformatieMatrix[8] = lZ1 / lK1;
                // Normals use the inverse transpose of the linear part: the cofactor matrix
                // divided by the determinant, stored in column order.
                double[] lM = TransformatieMatrix;
                double[] lInversTransponent = new double[9];
                lInversTransponent[0] = lM[5] * lM[10] - lM[9] * lM[6];
                lInversTransponent[1] = lM[8] * lM[6] - lM[4] * lM[10];
                lInversTransponent[2] = lM[4] * lM[9] - lM[8] * lM[5];
                lInversTransponent[3] = lM[9] * lM[2] - lM[1] * lM[10];
                lInversTransponent[4] = lM[0] * lM[10] - lM[8] * lM[2];
                lInversTransponent[5] = lM[8] * lM[1] - lM[0] * lM[9];
                lInversTransponent[6] = lM[1] * lM[6] - lM[5] * lM[2];
                lInversTransponent[7] = lM[4] * lM[2] - lM[0] * lM[6];
                lInversTransponent[8] = lM[0] * lM[5] - lM[4] * lM[1];
                double lDet = lM[0] * lInversTransponent[0] + lM[4] * lInversTransponent[3] + lM[8] * lInversTransponent[6];
                for (int k = 0; k < 9; k++)
                    lInversTransponent[k] /= lDet;
                lDoeNormaalTangentTransformatie = true;
                //Bij een eenheidsmatrix is geen transformatie van normalen en tangenten nodig.
                m = lNormaalTransformatieMatrix;
                // The 3×3 matrix is tested against the identity in column-major order, with the
                // same 1e-6 tolerance. A pure translation or a uniform scaling ends up here, and
                // the normals and tangents are then left as they were copied.
                if (lIsEen(m[0]) && lIsNul(m[3]) && lIsNul(m[6]) &&
                    lIsNul(m[1]) && lIsEen(m[4]) && lIsNul(m[7]) &&
                    lIsNul(m[2]) && lIsNul(m[5]) && lIsEen(m[8]) &&
                    lIsNul(TransformatieMatrix[0] - TransformatieMatrix[5]) && lIsNul(TransformatieMatrix[0] - TransformatieMatrix[10]))
                    lDoeNormaalTangentTransformatie = false;

                if (lDoeNormaalTangentTransformatie)
                {
                    for (int i = 0, NormaalOffset = mNormaalOffset; i < lAantalVertices; i++, NormaalOffset += mStride)
                    {
                        lX = lVerticesData[NormaalOffset];
                        lY = lVerticesData[NormaalOffset + 1];
                        lZ = lVerticesData[NormaalOffset + 2];
                        // The normals use the inverse transpose and are brought back to unit
                        // length. Translation does not apply to directions.
                        lXNieuw = lInversTransponent[0] * lX + lInversTransponent[3] * lY + lInversTransponent[6] * lZ;
                        lYNieuw = lInversTransponent[1] * lX + lInversTransponent[4] * lY + lInversTransponent[7] * lZ;
                        lZNieuw = lInversTransponent[2] * lX + lInversTransponent[5] * lY + lInversTransponent[8] * lZ;
                        double lLengte = Math.Sqrt(lXNieuw * lXNieuw + lYNieuw * lYNieuw + lZNieuw * lZNieuw);
                        if (lLengte > 0)
                        {
                            lXNieuw /= lLengte;
                            lYNieuw /= lLengte;
                            lZNieuw /= lLengte;
                        }
                        lVerticesData[NormaalOffset] = lXNieuw;
                        lVerticesData[NormaalOffset + 1] = lYNieuw;
                        lVerticesData[NormaalOffset + 2] = lZNieuw;
                    }
                    // Tangents are only transformed inside the normal branch. A mesh with tangents
                    // but without normals therefore keeps its tangents unchanged.
                    if (HeeftTangent)
                    {
                        for (int i = 0, TangentOffset = mTangentOffset; i < lAantalVertices; i++, TangentOffset += mStride)
                        {
                            lX = lVerticesData[TangentOffset];
                            lY = lVerticesData[TangentOffset + 1];
                            lZ = lVerticesData[TangentOffset + 2];
                            lXNieuw = m[0] * lX + m[3] * lY + m[6] * lZ;
                            lYNieuw = m[1] * lX + m[4] * lY + m[7] * lZ;
                            lZNieuw = m[2] * lX + m[5] * lY + m[8] * lZ;
                            lVerticesData[TangentOffset] = lXNieuw;
                            lVerticesData[TangentOffset + 1] = lYNieuw;
                            lVerticesData[TangentOffset + 2] = lZNieuw;
                        }
                    }
                }
            }
            // The result keeps this mesh's stride and offsets, so a non-Courant layout stays
            // non-Courant.
            return new BasicMesh(lVerticesData, lIndices, mStride, mVertexCoorOffset, mNormaalOffset, mTextuurCoorOffset, mTangentOffset, lBoundingBox);
        }

        /// <summary>
        /// Controleert of de offsets en de stride consistent zijn, en bepaalt of de vertices
        /// de courante kolomvolgorde hebben.
        /// </summary>
        private bool ValideerOffsets(int VertexCoorOffset, int NormaalOffset, int TextuurCoorOffset, int TangentOffset, int Stride, out bool IsCourant)
        {
            IsCourant = false;
            // Positions are required; a layout without vertex coordinates is rejected whatever the
            // other offsets are.
            if (Stride < 3 || VertexCoorOffset == -1)
                return false;
            int[] lVolgorde = new int[] { VertexCoorOffset, NormaalOffset, TextuurCoorOffset, TangentOffset };
            int[] lAantalWaarden = new int[] { 3, 3, 2, 3 };
            // Sorting the offsets with their value counts lets each present component be checked
            // against the next one in memory. Absent components (-1) sort to the front and are
            // skipped. Example for offsets 0, 3, 6, 8 with counts 3, 3, 2, 3: the ends are 3, 6, 8
            // and 11, so nothing overlaps and stride 11 is enough.
            Array.Sort(lVolgorde, lAantalWaarden);
            for (int i = 0; i < lVolgorde.Length; i++)
                if (lVolgorde[i] != -1)
                {
                    int lEindePositie = lVolgorde[i] + lAantalWaarden[i];
                    if (i < lVolgorde.Length - 1)
                    {
                        // Overlap test: a component may not run into the next component's start.
                        // Gaps between components are allowed here.
                        if (lEindePositie > lVolgorde[i + 1])
                            return false;
                    }
                    else if (lEindePositie > Stride)
                        return false;
                }
            bool lIsVertexCoorOffsetKorrekt = VertexCoorOffset != -1;
            bool lIsNormaalOffsetkorrekt = NormaalOffset != -1;
            bool lIsTextuurCoorOffsetKorrekt = TextuurCoorOffset != -1;
            bool lIsTangentOffsetKorrekt = TangentOffset != -1;
            // This is the stride that a packed layout with exactly the present components would
            // have. A layout is only Courant when the real stride equals this sum, so padding
            // makes a mesh non-Courant while it still passes validation.
            int lOpgevraagdeStride = 0;
            if (lIsVertexCoorOffsetKorrekt)
                lOpgevraagdeStride += 3;
            if (lIsNormaalOffsetkorrekt)
                lOpgevraagdeStride += 3;
            if (lIsTextuurCoorOffsetKorrekt)
                lOpgevraagdeStride += 2;
            if (lIsTangentOffsetKorrekt)
                lOpgevraagdeStride += 3;
            // The checks below only narrow IsCourant down. Returning true means the layout is
            // consistent, not that it is Courant.
            IsCourant = lIsVertexCoorOffsetKorrekt;
            IsCourant &= !lIsNormaalOffsetkorrekt || NormaalOffset > VertexCoorOffset;
            IsCourant &= ((!lIsTextuurCoorOffsetKorrekt) ^ (lIsNormaalOffsetkorrekt && TextuurCoorOffset > NormaalOffset));
            IsCourant &= ((!lIsTangentOffsetKorrekt) ^ (lIsTextuurCoorOffsetKorrekt && TangentOffset > TextuurCoorOffset));
            IsCourant &= lOpgevraagdeStride == Stride;
            return true;
        }

        /// <summary>
        /// This reads mVerticesData, mStride and mVertexCoorOffset, so the constructors must set
        /// those fields before calling it.
        /// </summary>
        private double[] BepaalBoundingBox()
        {
            int lAantalVertices = VerticesDataCount;
            double lMinX = Double.MaxValue;
            double lMinY = Double.MaxValue;
            double lMinZ = Double.MaxValue;
            double lMaxX = Double.MinValue;
            double lMaxY = Double.MinValue;
            double lMaxZ = Double.MinValue;
            double lX, lY, lZ;
            for (int i = 0, VertexCoorOffset = mVertexCoorOffset; i < lAantalVertices; i++, VertexCoorOffset += mStride)
            {
                lX = mVerticesData[VertexCoorOffset];
                lY = mVerticesData[VertexCoorOffset + 1];
                lZ = mVerticesData[VertexCoorOffset + 2];
                lMinX = Math.Min(lMinX, lX);
                lMaxX = Math.Max(lMaxX, lX);
                lMinY = Math.Min(lMinY, lY);
                lMaxY = Math.Max(lMaxY, lY);
                lMinZ = Math.Min(lMinZ, lZ);
                lMaxZ = Math.Max(lMaxZ, lZ);
            } 
            return new double[] { lMinX, lMaxX, lMinY, lMaxY, lMinZ, lMaxZ };
        }

        public float[] GetVerticesDataAsFloat()
        {
            // Each double is cast to float, which loses precision. Values beyond the float range
            // become infinity. The layout stays the same as in VerticesData.
            return Array.ConvertAll<double, float>(mVerticesData, D => (float)D);
        }
    }
}
