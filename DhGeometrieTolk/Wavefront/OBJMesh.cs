/*
 * Extends the base mesh with the name of its material and three flags recording how its normal
 * vectors came about. Each copy or transform hands the geometry work to the BasicMesh method of
 * the same name. The returned data is wrapped in a new OBJMesh that carries the material name and
 * flags along. Because these methods hide the base ones rather than override them, a caller
 * holding the mesh as a BasicMesh gets the base result, without material name or flags.
 */
namespace DhGeometrieTolk.Wavefront
{
    [System.Diagnostics.DebuggerDisplay("Wavefront OBJ Mesh, MateriaalNaam={MateriaalNaam}")]
    public sealed class OBJMesh : BasicMesh
    {
        private readonly string mMateriaalNaam;
        private readonly bool mIsNormaalOrigineel;
        private readonly bool mIsNormaalBerekend;
        private readonly bool mIsNormaalGeinterpoleerd;

        public string MateriaalNaam { get { return mMateriaalNaam; } }

        /// <summary>
        /// Geeft aan of het een originele normaalvector is.
        /// </summary>
        public bool IsNormaalOrigineel { get { return mIsNormaalOrigineel; } }
        /// <summary>
        /// Geeft aan of de normaalvector berekend was.
        /// </summary>
        public bool IsNormaalBerekend { get { return mIsNormaalBerekend; } }
        /// <summary>
        /// Geeft aan of de normaalvector werd geinterpoleerd.
        /// </summary>
        public bool IsNormaalGeinterpoleerd { get { return mIsNormaalGeinterpoleerd; } }

        #region Constructoren
        /// <summary>
        /// Geometry arguments go straight to the base constructor; the material name and the three
        /// normal flags are stored as given, without checks against each other or against whether
        /// the mesh has normals.
        /// </summary>
        internal OBJMesh(double[] VerticesData,
                             int[] Indices,
                             int Stride, int VertexCoorOffset, int NormaalOffset, int TextuurCoorOffset, int TangentOffset,
                             double[] BoundingBox, string MateriaalNaam,
                             bool IsNormaalOrigineel, bool IsNormaalBerekend, bool IsNormaalGeinterpoleerd)
            : base(VerticesData, Indices, Stride, VertexCoorOffset, NormaalOffset, TextuurCoorOffset, TangentOffset, BoundingBox)
        {
            mMateriaalNaam = MateriaalNaam;

            this.mIsNormaalOrigineel = IsNormaalOrigineel;
            this.mIsNormaalBerekend = IsNormaalBerekend;
            this.mIsNormaalGeinterpoleerd = IsNormaalGeinterpoleerd;
        }
        #endregion

        #region Functies die mesh-gegeven kopiëren of transformeren
        /// <summary>
        /// Builds the new mesh from the arrays and layout that base.Copy returns; the material name
        /// and the three flags are carried over unchanged.
        /// </summary>
        public new OBJMesh Copy()
        {
            BasicMesh temp = base.Copy();

            return new OBJMesh(temp.VerticesData, temp.Indices,
                               temp.Stride, temp.VertexCoorOffset, temp.NormaalOffset, temp.TextuurCoorOffset, temp.TangentOffset,
                               temp.BoundingBox,
                               mMateriaalNaam,
                               mIsNormaalOrigineel, mIsNormaalBerekend, mIsNormaalGeinterpoleerd);
        }
        /// <summary>
        /// When the resulting copy has no normals, for instance with MetNormaal false, all three
        /// flags are cleared, so none of them describes a normal that is no longer there; otherwise
        /// they keep their values.
        /// </summary>
        public new OBJMesh Copy(bool MetNormaal, bool MetTextuurCoor, bool MetTangent)
        {
            BasicMesh temp = base.Copy(MetNormaal, MetTextuurCoor, MetTangent);

            bool IsNormaalOrigineelCopy = mIsNormaalOrigineel && temp.HeeftNormaal;
            bool IsNormaalBerekendCopy = mIsNormaalBerekend && temp.HeeftNormaal;
            bool IsNormaalGeinterpoleerdCopy = mIsNormaalGeinterpoleerd && temp.HeeftNormaal;

            return new OBJMesh(temp.VerticesData, temp.Indices,
                               temp.Stride, temp.VertexCoorOffset, temp.NormaalOffset, temp.TextuurCoorOffset, temp.TangentOffset,
                               temp.BoundingBox,
                               mMateriaalNaam,
                               IsNormaalOrigineelCopy, IsNormaalBerekendCopy, IsNormaalGeinterpoleerdCopy);
        }
        /// <summary>
        /// The flags are carried over unchanged while the base transform supplies the new vertex
        /// data, layout and bounding box.
        /// </summary>
        public new OBJMesh Transformeer(double[] TransformatieMatrix)
        {
            BasicMesh temp = base.Transformeer(TransformatieMatrix);

            return new OBJMesh(temp.VerticesData, temp.Indices,
                               temp.Stride, temp.VertexCoorOffset, temp.NormaalOffset, temp.TextuurCoorOffset, temp.TangentOffset,
                               temp.BoundingBox,
                               mMateriaalNaam,
                               mIsNormaalOrigineel, mIsNormaalBerekend, mIsNormaalGeinterpoleerd);
        }
        #endregion
    }
}
