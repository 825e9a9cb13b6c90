using System;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// EboCursor is an Int32 array that starts at the anchor point. The verdict depends on BoRec
    /// and the cursor together.
    /// </summary>
    internal interface iDhDbEboCursorDiscriminatorRec
    {
        /// <summary>
        /// <para>Bool die zegt of de databaseobject-record in gezamelijkheid met de Bouwobjectcursor (eindeloze glijder) voldoet aan vereisten.</para>
        /// </summary>
        /// <param name="BoRec"> Bewaker</param>
        /// <param name="EboCursor"> Lopende databaseobject - beginnend op 'ankerpunt'</param>
        /// <returns></returns>
        bool EboVoldoet(DhDbAlgObjectRec BoRec, Int32[] EboCursor);
    } // interface iDhDbEboCursorDiscriminatorRec

    /// <summary>
    /// This variant judges a single DhDbZkEboRec without a cursor.
    /// </summary>
    internal interface iDhDbEboDiscriminatorRec
    {
        bool EboVoldoet(DhDbZkEboRec ZkEboRec);

    } // interface iDhDbEboDiscriminatorRec

} // namespace DhDbData.MemoryDb
