/*
 * Holds in-memory record types: a per-object-type record that maps each class of its class type to
 * a combined class-and-object-type record, a reusable label buffer, an Id comparer for object
 * records, and one shared scratch area of index rows. The label buffer and scratch rows are sized
 * from DhDbKlasseSet.MaxAantDotsInBots when they are constructed, so that value must be set before
 * the first instance is made. The label buffer is reset with MaakSchoon before each reuse, and the
 * scratch rows are prepared per use with InitDorIndexRow.
 */
using System;
using System.Collections;

using LorsaLin;
using DorviNo;
using ValleZa;

namespace DhDbData
{
namespace MemoryDb
{
    internal class DhDbAlgObjectTypeRec
    {
        internal DhDbAlgObjectTypeRec( DhDbAlgObjectType AlgObjectType )
        {
            this.AlgObjectType = AlgObjectType;
        }

        /// <summary>
        /// Returns the entry of RelatieAoType2KlasseEnAoType at the class's VolgNrInKlasseType,
        /// after asserting that the class belongs to this record's class type, because that
        /// position only means something within one class type. For example, a class at position 2
        /// yields RelatieAoType2KlasseEnAoType[2].
        /// </summary>
        internal DhDbKlasseEnAoTypeRec GeefKlasseEnAoTypeRec(
            DhDbKlasseRec
                KlasseRec
        )
        {
            DhDbLog.LogAssert(
                KlasseTypeRec == KlasseRec.KlasseTypeRec, "MDBAOTPRC_GKLAORC_KLASTP"
            );

            return
                RelatieAoType2KlasseEnAoType[ KlasseRec.KlasseBasisRec.VolgNrInKlasseType ];
        }

        internal DhDbAlgObjectType
            AlgObjectType;
        internal DhDbKlasseTypeRec
            KlasseTypeRec;
        /// <summary>
        /// Stays -1 until a position within the class type is assigned.
        /// </summary>
        internal int
            VolgNrInKlasseType = -1;
        internal bool
            KanDeelobjectItemRelatiesHebben;
        internal bool
            KanDeelobjectRelatiesHebben;
        internal bool
            KanOpbouwItemRelatiesHebben_Opbouw;
        internal bool
            KanOpbouwItemRelatiesHebben_VrijeRelatie;
        internal bool
            KanOpbouwRelatiesHebben_Opbouw;
        internal bool
            KanOpbouwRelatiesHebben_VrijeRelatie;
        internal bool
            KanMax1OpbouwRelatieHebben;
        internal bool
            IsBoAlgobjectTypeVoorFilterMatch;
        internal bool
            IsFboAlgobjectTypeVoorFilterMatch;
        internal bool
            KanEbosHebben;
        internal uint
            AantalAlgObjecten;
        /// <summary>
        /// Indexed by a class's VolgNrInKlasseType, so its length must cover every class position
        /// in KlasseTypeRec.
        /// </summary>
        internal DhDbKlasseEnAoTypeRec[]
            RelatieAoType2KlasseEnAoType;
    };

    internal class DhDbBoLabelData
    {
        /// <summary>
        /// The arrays are sized once from the static MaxAantDotsInBots, and a later change to that
        /// static value does not resize them. DoNamenGoed reserves 5 name slots per position, so a
        /// maximum of 4 gives 20 strings.
        /// </summary>
        internal DhDbBoLabelData()
        {
            MaxAantDotsInBots
                = DhDbKlasseSet.MaxAantDotsInBots;

            AantDoMetNaamGoed
                = new int[ MaxAantDotsInBots ];

            DoNamenGoed
                = new string[ 5 * MaxAantDotsInBots ];

            PivotDotIndexList
                = new System.Collections.Generic.List< int >( 2 );
        }

        /// <summary>
        /// Clears the arrays in place over their full allocated length rather than reallocating
        /// them, so one instance can be reused. It then restores the unset markers: -1 for counts
        /// and indexes, 255 for BoCat, the default enum value and an empty Guid.
        /// </summary>
        internal void MaakSchoon()
        {
            System.Array.Clear( AantDoMetNaamGoed, 0, MaxAantDotsInBots );
            System.Array.Clear( DoNamenGoed, 0, 5 * MaxAantDotsInBots );

            PivotDotIndexList.Clear();

            AantDot             = -1;
            SoortDotIndex       = -1;
            GkmDotIndex         = -1;
            AantGkm             = -1;
            AantSo              = -1;
            BoCat               = 255;
            BotKlasEnum         = default( DhDbKlasseEnum );
            BoId                = Guid.Empty;
            MaxAantDoInBoLabel  = -1;
        }

        internal const int MAX_MAX_AANT_DO_IN_LABEL = 5;
        internal const int DEFAULT_MAX_AANT_DO_IN_LABEL = 5;

        internal int                                MaxAantDotsInBots;
        internal int[]                              AantDoMetNaamGoed;
        internal string[]                           DoNamenGoed;
        internal System.Collections.Generic.List<int>       PivotDotIndexList;
        internal int                                AantDot = -1;
        internal int                                SoortDotIndex = -1;
        internal int                                GkmDotIndex = -1;
        internal int                                AantGkm = -1;
        internal int                                AantSo = -1;
        internal byte                               BoCat = 255;
        internal DorviNo.DhDbKlasseEnum        BotKlasEnum;
        internal Guid                               BoId = Guid.Empty;
        internal int MaxAantDoInBoLabel = -1;
    };

    internal class DhDbCompareAlgObjectsOpId
        : System.Collections.Generic.IComparer<DhDbAlgObjectRec>
    {
        /// <summary>
        /// Orders records by ascending Id, and both arguments must be non-null because Id is read
        /// directly.
        /// </summary>
        public int
            Compare(
                DhDbAlgObjectRec AlgObj1,
                DhDbAlgObjectRec AlgObj2
            )
        {
            return AlgObj1.Id.CompareTo( AlgObj2.Id );
        }
    };

    internal partial class DhDbKladblokVoorSorterenDoirsBinnenBo
    {
        internal const int DOR_INDEX_ONGEINITIALISEERD = -1;

        internal int[]                              DorIndexRow;
        internal uint[]                             PermutatieRow;
        internal uint[]                             AntiPermutatieRow;
        internal uint[]                             AantDoPerDoirRow;
        internal byte[]                             DoirMarksRow;

        /// <summary>
        /// Created on the first call to GeefKladblokVoorSorterenDoirsBinnenBo.
        /// </summary>
        private static DhDbKladblokVoorSorterenDoirsBinnenBo Kladblok;

// BEGIN Singleton

        private DhDbKladblokVoorSorterenDoirsBinnenBo()
        {
            int IMaxAantDotsInBots = DhDbKlasseSet.MaxAantDotsInBots;
            DorIndexRow       = new int[ IMaxAantDotsInBots ];
            PermutatieRow     = new uint[ IMaxAantDotsInBots ];
            AntiPermutatieRow = new uint[ IMaxAantDotsInBots ];
            AantDoPerDoirRow  = new uint[ IMaxAantDotsInBots ];
            DoirMarksRow      = new byte[ IMaxAantDotsInBots ];
        }

        internal static DhDbKladblokVoorSorterenDoirsBinnenBo
            GeefKladblokVoorSorterenDoirsBinnenBo()
        {
            // Later calls return the same instance, so every caller shares these rows, and their
            // contents carry over from one use to the next.
            if ( Kladblok == null )
                Kladblok = new DhDbKladblokVoorSorterenDoirsBinnenBo();

            return Kladblok;
        }

// END Singleton

        internal void Reset()
        {
        }

        /// <summary>
        /// Marks only the first AantDots entries as uninitialised and leaves later entries as they
        /// were. AantDots must not exceed the MaxAantDotsInBots value used at construction, or the
        /// write goes past the end of the array.
        /// </summary>
        internal void InitDorIndexRow( int AantDots )
        {
            for ( int i = 0; i < AantDots; i++ )
                DorIndexRow[ i ] = DOR_INDEX_ONGEINITIALISEERD;
        }
    };
} // end of namespace MemoryDb
} // end of namespace DhDbData
