using System;
using DhDbData.MemoryDb;

namespace DhDbData
{
    /// <summary>
    /// <para>Enum wordt gebruikt om de opsomming van velden binnen een SQL-voegToe-statement te specificeren.</para>
    /// </summary>
    public enum VeldenOpsomming
    {
        /// <summary>
        /// <para> Normale opsomming:</para>
        /// <para> (V1_Voor_Par, V2_Voor_Par, ... Vn_Voor_Par)
        /// </para>
        /// </summary>
        KommaGescheiden = 0,
        /// <summary>
        /// <para> Opsomming met parameter-suffix: </para>
        /// <para> (V1_Voor_Par, V2_Voor_Par, ... Vn_Voor_Par,
		///  V1_Voor_Par_P, V2_Voor_Par_P, ... Vn_Voor_Par_P)</para>
        /// Niet handig t.b.v. Microsofts Provider.
        /// </summary>
        KommaGescheidenParameter,
        /// <summary>
        /// <para> Opsomming met velden met waarde-deel: </para>
        /// <para> V1 = @V1_P ,... ,Vn = @Vn_P
        /// </para>
        /// </summary>
        KommaGescheidenWaardeIsParameter,
        /// <summary>
        /// <para> Net als vertigen 'KommaGescheidenWaardeIsParameter', maar dan gescheiden door 'AND'.</para>
        /// </summary>
        AndGescheidenWaardeIsParameter,
        /// <summary>
        /// <para> Net als vertigen 'KommaGescheidenWaardeIsParameter', maar dan gescheiden door 'OR'.</para>
        /// </summary>
        OrGescheidenIsNietNull
    }
}
