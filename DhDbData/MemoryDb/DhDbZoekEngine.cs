using System;
using DorviNo;
using LorsaLin;
using ValleZa;
using DhDbData;
using DhDbData.MemoryDb;
using static DhDbData.DhDbZoekApi;

namespace DhDbData.MemoryDb
{
    #region class DhDbZoekEngine
    internal class DhDbZoekEngine
    {
    }
    #endregion
    #region structure sDhDbKfboEigEnDoOfBoEigEvalInfo
    /// <summary>
    /// Struct niet langer in gebruik - werd gebruikt in DhDbZoekEngine
    /// </summary>
    internal struct sDhDbKfboEigEnDoOfBoEigEvalInfo
    {
        internal DhDbEigenschapRec KfboEigRec;
        internal DhDbEigenschapEvalInfo DoOfBoEigEvalInfo;
        internal sDhDbKfboEigEnDoOfBoEigEvalInfo(DhDbEigenschapRec KfboEigRec,
                                                    DhDbEigenschapEvalInfo DoOfBoEigEvalInfo)
        {
            this.KfboEigRec = KfboEigRec;
            this.DoOfBoEigEvalInfo = DoOfBoEigEvalInfo;
        }
        public override int GetHashCode()
        {
            // The hash combines the two references' own hashes while Equals compares by reference
            // identity, which agrees only as long as neither type overrides GetHashCode with value
            // semantics.
            return KfboEigRec.GetHashCode() ^ DoOfBoEigEvalInfo.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            if (obj is sDhDbKfboEigEnDoOfBoEigEvalInfo)
            {
                sDhDbKfboEigEnDoOfBoEigEvalInfo MetMe = (sDhDbKfboEigEnDoOfBoEigEvalInfo)obj;
                // Equality means both members are the very same instances, not equal contents.
                return object.ReferenceEquals(this.KfboEigRec, MetMe.KfboEigRec)
                     && object.ReferenceEquals(this.DoOfBoEigEvalInfo, MetMe.DoOfBoEigEvalInfo);
            }
            return false;
        }
    }
    #endregion
    #region structure sDhDbItemRecMetAantal

    /// <summary>
    /// Struct niet langer in gebruik - werd gebruikt in DhDbZoekEngine
    /// </summary>
    internal struct sDhDbItemRecMetAantal
    {
        internal DhDbItemRec ItemRec;
        internal int Aantal;
        internal sDhDbItemRecMetAantal(DhDbItemRec ItemRec, int Aantal)
        {
            this.ItemRec = ItemRec;
            this.Aantal = Aantal;
        }
    }
    #endregion
    #region  structure sDhDbZkDnOrRec
    /// <summary>
    /// Struct niet langer in gebruik - werd gebruikt in DhDbZoekEngine
    /// </summary>    
    internal struct sDhDbZkDnOrRec
    {
        internal iDhDbZkXBoRec ZkXBoRec;
        internal AldeRenOpbouwRelatieRec OrRec;
        internal sDhDbZkDnOrRec(iDhDbZkXBoRec ZkXBoRec, AldeRenOpbouwRelatieRec OrRec)
        {
            this.ZkXBoRec = ZkXBoRec;
            this.OrRec = OrRec;
        }
    }
    #endregion
    #region  structure sDhDbZkUpOrRec
    /// <summary>
    /// Struct niet langer in gebruik - werd gebruikt in DhDbZoekEngine
    /// </summary>
    internal struct sDhDbZkUpOrRec
    {
        internal DhDbZkUpOirRec ZkUpOirRec;
        internal AldeRenOpbouwRelatieRec OrRec;
        internal sDhDbZkUpOrRec(DhDbZkUpOirRec ZkUpOirRec, AldeRenOpbouwRelatieRec OrRec)
        {
            this.ZkUpOirRec = ZkUpOirRec;
            this.OrRec = OrRec;
        }
    }
    #endregion
    #region  structure sDhDbZkEboRefRec
    /// <summary>
    /// Struct niet langer in gebruik - werd gebruikt in DhDbZoekEngine
    /// </summary>                        
    internal struct sDhDbZkEboRefRec
    {
        internal DhDbZkBoRec ZkBoRec;
        internal ushort EboNr;
        internal sDhDbZkEboRefRec(DhDbZkBoRec ZkBoRec, ushort EboNr)
        {
            this.ZkBoRec = ZkBoRec;
            this.EboNr = EboNr;
        }
    }
    #endregion 

    #region class DhDbMatchKfboEigOpDoOfBoEig
    /// <summary>
    /// In Zoekapi-sourceforge obsolete variant DhDbZkKfboEigFilter
    /// NIet gebruikt indertijd t.b.v. ZkFilterSteek2 gebruikt
    /// </summary>
    internal class DhDbMatchKfboEigOpDoOfBoEig
    {
        internal eDhDbEigMatch WaardeMatch;
        internal eDhDbEigMatch BBereikMatch;
        internal eDhDbEigMatch CBereikMatch;
        internal DhDbEigenschapRec KfboEigRec;
        internal DhDbMatchKfboEigOpDoOfBoEig(DhDbEigenschapRec KfboEigRec)
        {
            this.KfboEigRec = KfboEigRec;
        }


    }
    #endregion
    #region class DhDbEboHandlingKladblok
    /// <summary>
    /// Niet langer in gebruik - voorheen ingezet bij DhDbDatabase.DhDbZkStubActie.StubSteek(), nu slinger
    /// </summary>
    internal class DhDbEboHandlingKladblok
    {
        internal DhDbDotStatusVanBoOnderXfbo[] DotStatusVanBoOnderXfboRow;
        internal DhDbAlgObjectRec[] EboDoRecRow;
        internal int[] EboCursor;
        internal int[] EboPermutatie;

        internal DhDbEboHandlingKladblok() { }
        /// <summary>
        /// Nulstellen
        /// </summary>
        internal void Clear()
        {
            // Only EboDoRecRow is cleared, and only its contents; the other arrays and their
            // lengths are left as they are so they can be reused.
            if (EboDoRecRow != null)
            {
                Array.Clear(EboDoRecRow, 0, EboDoRecRow.Length);
            }
        }
    }
    #endregion
    #region class DhDbZkDnOirRec
    /// <summary>
    /// Niet langer in gebruik - voorheen ingezet bij DhDbDatabase.DhDbZkStubActie.StubSteek(), nu slinger   
    /// </summary>
    internal class DhDbZkDnOirRec : iDhDbZkOirRec
    {
        internal DhDbOpbouwItemRelatieRec OirRec;
        internal DorviNo.DhDbRelaties.sDhDbR1NElementSet<sDhDbZkDnOrRec> ZkDnOrSet;

        internal DhDbZkDnOirRec(DhDbOpbouwItemRelatieRec OirRec)
        {
            this.OirRec = OirRec;
        }
    }
    #endregion
    #region class DhDbZkUpOirRec
    /// <summary>
    /// Niet langer in gebruik - voorheen ingezet bij DhDbDatabase.DhDbZkStubActie.StubSteek(), nu slinger               
    /// </summary>
    internal class DhDbZkUpOirRec : iDhDbZkOirRec
    {
        internal DhDbOpbouwItemRelatieRec OirRec;
        internal DorviNo.DhDbRelaties.sDhDbR1NElementSet<DhDbZkEboRec> ZkEboSet;
        internal byte Mark;

        internal const byte M_BOVENEBOS_ZIJN_GEEVALUEERD = 0x01;

        internal DhDbZkUpOirRec(DhDbOpbouwItemRelatieRec OirRec)
        {
            this.OirRec = OirRec;
        }
        /// <summary>
        /// Markeer sets the given bits and leaves other bits unchanged, so
        /// M_BOVENEBOS_ZIJN_GEEVALUEERD can be combined with other marks.
        /// </summary>
        internal void Markeer(byte Mark)
        { this.Mark |= Mark; }
        /// <summary>
        /// OnMarkeer clears only the bits in Mask; the cast back to byte is needed because ~ on a
        /// byte yields an int.
        /// </summary>
        internal void OnMarkeer(byte Mask)
        { Mark &= (byte)~Mask; }


    }



    #endregion
    #region class DhDbZkFboRec
    /// <summary>
    /// Niet langer in gebruik - voorheen ingezet bij DhDbDatabase.DhDbZkStubActie.StubSteek(), nu slinger              
    /// </summary>
    internal class DhDbZkFboRec : iDhDbZkXBoRec, iDhDbZkXFBoRec
    {
        internal DhDbAlgObjectRec FboRec;
        internal DorviNo.DhDbRelaties.sDhDbR1NElementSet<sDhDbZkEboRefRec> ZkEboRefSet;
        internal Boolean DirectOnderOr;

        internal DhDbZkFboRec(DhDbAlgObjectRec FboRec)
        {
            this.FboRec = FboRec;
        }

    }
    #endregion
    #region class  DhDbZkKfboRec
    /// <summary>
    /// Niet langer in gebruik - voorheen ingezet bij DhDbDatabase.DhDbZkStubActie.StubSteek(), nu slinger    
    /// </summary>
    internal class DhDbZkKfboRec : iDhDbZkXBoRec, iDhDbZkXFBoRec
    {
        internal DhDbAlgObjectRec KfboRec;
        internal DorviNo.DhDbRelaties.sDhDbR1NElementSet<DhDbZkEboRec> ZkEboSet;

        internal DhDbZkKfboRec(DhDbAlgObjectRec KfboRec)
        {
            this.KfboRec = KfboRec;
        }

    }
    #endregion

}
