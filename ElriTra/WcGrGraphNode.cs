/*
 * Wraps one application node, either a choice node or a set node, as an element of the graph. It
 * records the node's cluster membership, its evaluation cache mode flags and the cold-cache
 * grouping tables. The Start/Update methods build a mixed-radix index over the node's inputs from
 * those grouping tables. Start handles the last input and Update handles each earlier one, with a
 * shared InputIndex counting down, so AantalGroepenRow and InputGroepenInfo must be filled before
 * either is called. The second constructor rebuilds the node from a bin-file record, and BinWrite
 * writes the node's fields out in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DorviNo;

namespace ElriTra
{
  /// <summary>
  /// WcGrGraphNode is de logische adapter/vervanger voor een iWcGrApplicatieNode (i.e. voor Keuze- en SetNodes) dat bestaat tijdens
  /// het transformatietraject Woon-ApplicatieGraph --> WcGrGraph --> KostprijsGraph/GewichtberGraph. Verder is het tevens een
  /// rekensom-element in een KostprijsGraph en GewichtberGraph (dvz de rekensom is sommatie over (index)alle keuzes die voor de
  /// Node in geval van die Node de ene keer KeuzeNode dan weer SetNode is). 
  /// 
  /// ToichtOp! Elke subclass van WcGrGraphNode moet het Bin-Write|Read-systeem ondersteunen voor InitFase (en later voor KostFase).
  /// Naast het verhogen van de Versienummer-Constante en het implementeren in VarDbgemInitPickler en VarDbgemKostPickler van de je
  /// eigen Bin-Write|Read-functies. Zie de Class-header van DhDbPickler voor details betreffende het algemene concept van DhDbPickler.
  /// </summary>
  internal class WcGrGraphNode : WcGrGraphElement
  {
    /// <summary>
    /// The KN/SN properties decide by testing this object's runtime type; any other type trips an
    /// assertion and falls back to a default value.
    /// </summary>
    internal iWcGrApplicatieNode ApplicNode;

    /// <summary>
    /// Position of this node in its cluster's BevatNodes array. The cluster constructor assigns it,
    /// and it stays GEEN_INDEX_IN_CLUSTER while the node is unclustered.
    /// </summary>
    internal ushort IndexInCluster = GEEN_INDEX_IN_CLUSTER;

    /// <summary>
    /// Null while the node belongs to no cluster; GeefClusterEnElement and GeefNodeIdStr both
    /// branch on this.
    /// </summary>
    internal WcGrGraphCluster ZitInCluster;


    /// <summary>
    /// Starts at Init; ResetKoudeCacheVelden sets it to Geen instead.
    /// </summary>
    internal eWcGrEvalNodeCacheType EvalNodeCacheType = eWcGrEvalNodeCacheType.Init;

    /// <summary>
    /// Set together with InputGroepenInfo and AantalGroepenRow, and cleared together with them in
    /// ResetKoudeCacheVelden.
    /// </summary>
    internal byte[] EvalNodeKoudCache;
    internal string CachingInfoStr;
    /// <summary>
    /// One entry per input. A null entry means the (corrected) choice itself is the group number;
    /// otherwise the entry maps a choice to its group.
    /// </summary>
    internal byte[][] InputGroepenInfo;

    /// <summary>
    /// Number of groups per input. An input with exactly 1 group adds no digit to the evaluation
    /// product.
    /// </summary>
    internal byte[] AantalGroepenRow;

    /// <summary>
    /// Only the bin-file constructor creates this, and only when SollKc2Size is not ulong.MaxValue;
    /// HaalOpUitEvalNodeWarmCacheB needs it to be non-null.
    /// </summary>
    internal WcGrNodeEvalWarmCacheB NodeEvalWarmCacheB;

    
    // Bij AlleMogelijkeKeuzes cq AlleMogelijkSets = 0 is het aantal mogelijke waarden (MogelijkeWaardenTotaal) ook 0.
    internal const uint MOGELIJKE_WAARDEN_TOTAAL_UNDEFINED = uint.MaxValue;
    /// <summary>
    /// Bit 0 of this value is read by Optie0IsDood.
    /// </summary>
    internal uint MogelijkeWaardenTotaal = MOGELIJKE_WAARDEN_TOTAAL_UNDEFINED;

    internal const byte AANTAL_KEUZES_ONBEPAALD = byte.MaxValue;
    internal const uint OPTIES_UNDEFINED = uint.MaxValue;
    internal const uint OPTIE_NIET_TOEGESTAAN = 1;


    internal readonly WcGrGraphNodeExtensie GraphNodeExtensie;

    private string NodeIdHeadStr;

    /// <summary>
    /// Keeps only the four mode bits, dropping Gegroepeerd, SkipOptie0 and Big.
    /// </summary>
    internal const eWcGrEvalNodeCacheType EVALNODECACHETYPE_MODUSMASK = eWcGrEvalNodeCacheType.Init | eWcGrEvalNodeCacheType.Koud
                                                                                             | eWcGrEvalNodeCacheType.Warm | eWcGrEvalNodeCacheType.NoCache;
    internal const eWcGrEvalNodeCacheType EVALNODECACHETYPE_WARM_OF_NOCACHE = eWcGrEvalNodeCacheType.Warm | eWcGrEvalNodeCacheType.NoCache;
    internal const eWcGrEvalNodeCacheType EVALNODECACHETYPE_KC2 = eWcGrEvalNodeCacheType.Koud | eWcGrEvalNodeCacheType.Gegroepeerd;
    internal const eWcGrEvalNodeCacheType EVALNODECACHETYPE_WC2 = eWcGrEvalNodeCacheType.Warm | eWcGrEvalNodeCacheType.Gegroepeerd;
    /// <summary>
    /// Masks out SkipOptie0 and Big, so the printing and comparison methods below ignore those two
    /// flags.
    /// </summary>
    internal const eWcGrEvalNodeCacheType EVALNODECACHETYPE_MODUS_MET_GROEPEER_MASK = eWcGrEvalNodeCacheType.Init | eWcGrEvalNodeCacheType.Koud
                                                                                                               | eWcGrEvalNodeCacheType.Warm
                                                                                                               | eWcGrEvalNodeCacheType.NoCache
                                                                                                               | eWcGrEvalNodeCacheType.Gegroepeerd;

    /// <summary>
    /// MAX_AANT_NODES_IN_CLUSTER is also ushort.MaxValue, so a real index (at most Count-1) can
    /// never collide with this marker.
    /// </summary>
    internal const ushort GEEN_INDEX_IN_CLUSTER = ushort.MaxValue;

    internal enum eWcGrNodeType : byte
    {
      KN
     ,SN
    }

    /// <summary>
    /// Holds the enum member names in declaration order, so it reads {"KN","SN"}.
    /// </summary>
    internal static readonly string[] NodeTypeAfkos = Enum.GetNames(typeof(eWcGrNodeType));
  
    /// <summary>
    /// Bits 1 to 16 encode the cache mode, optionally combined with Gegroepeerd. SkipOptie0 and Big
    /// are extra flags that lie outside the masks.
    /// </summary>
    [Flags]
    internal enum eWcGrEvalNodeCacheType : byte
    //Let op! Pas  EVALNODECACHETYPE_MODUS_MET_GROEPEER_MASK  hier hierboven aan als je de combi's van enum-waarden
    //die daar bijzitten aanpast, i.e. ze uitbreidt of weer anders wat op mask technische wijze combineert.
    {
      Geen          = 0,
      Init          = 1,
      Koud          = 2,
      Warm          = 4,
      NoCache       = 8,
      Gegroepeerd  = 16,

      SkipOptie0 = 32,
      Big        = 64
    }


    /// <summary>
    /// GraphNodeExtensie must be set before BepaalNodeIdHeadStr, because the head string starts
    /// with its ApplicatieNodeType.
    /// </summary>
    internal WcGrGraphNode(int ElementId,
                            iWcGrApplicatieNode ApplicNode) : base(ElementId)
    //<ctor>
    {
      this.ApplicNode = ApplicNode;
      GraphNodeExtensie = WcGrGraphNodeExtensie.BepaalGraphNodeExtensie(ApplicNode);

      BepaalNodeIdHeadStr();
    }


    /// <summary>
    /// Restores the stored NodeIdHeadStr instead of recomputing it. Only GraphNodeExtensie is
    /// derived again from the restored ApplicNode.
    /// </summary>
    internal WcGrGraphNode(WcGrGraphBinFileNode BinFileNode,
                           WcGrGraphBinFileGraph BinFileGraph,
                           WcGrGraph Graph) : base(BinFileNode, BinFileGraph, Graph)
    //<ctor>
    {
      IndexInCluster     = BinFileNode.IndexInCluster;
      MogelijkeWaardenTotaal= BinFileNode.MogelijkeWaardenTotaal;
      NodeIdHeadStr      = BinFileNode.NodeIdHeadStr;
      ApplicNode         = BinFileNode.ApplicNode;
      GraphNodeExtensie  = WcGrGraphNodeExtensie.BepaalGraphNodeExtensie(BinFileNode.ApplicNode);
      EvalNodeCacheType  = BinFileNode.EvalNodeCacheType;
      CachingInfoStr     = BinFileNode.CachingInfoStr;
      // ulong.MaxValue marks "no warm cache". BinWrite writes -1 as a long in that case, which has
      // the same bit pattern.
      if (BinFileNode.SollKc2Size != ulong.MaxValue)
      {
        NodeEvalWarmCacheB = new WcGrNodeEvalWarmCacheB(Graph.EvalNodeWarmCacheBCommon,
                                                        BinFileNode.SollKc2Size);
      }

      AantalGroepenRow    = BinFileNode.AantalGroepenRow;
      InputGroepenInfo    = BinFileNode.InputGroepenInfo;
      EvalNodeKoudCache   = BinFileNode.EvalNodeKoudCache;
    }



    internal void GeefClusterEnElement(out WcGrGraphCluster Cluster,
                                       out WcGrGraphElement  Element)
    //<summary>Bij Node zit het Element waarvan het deel uitmaakt rechtstreks in het Node-object zelf; en als Node-object tot een
    //Cluster behoort dan is dat Cluster-object het Element  . Bij een geclusterde Node dan is bijpassend Cluster het door deze
    //Methode teruggegeven Cluster-object, en is bijpassend Node het door deze Methode teruggegeven Node-object.</summary>
    {
      Cluster = ZitInCluster;
      if (Cluster == null)
      {
        Element = this;
        return;
      }

      // A clustered node reports its cluster both as Cluster and as Element.
      Element = Cluster;      
    }



    internal string GeefNodeIdStr(WcGrSessie Sessie,
                                  WcGrGraphInstantie GraphInstantie)
    {
      return GeefNodeIdStr(false, //MetTag
                           true,
                           Sessie, GraphInstantie);
    }

    internal string GeefNodeIdStr()
    {
      return GeefNodeIdStr(false, true, null, null);
    }

    internal string GeefNodeIdStr(bool MetTag,
                                  bool MetClusterInfo)
    {
      return GeefNodeIdStr(MetTag, MetClusterInfo, null, null);
    }

    internal string GeefNodeIdStr(bool MetTag,
                                  bool MetClusterInfo,
                                  WcGrSessie Sessie,
                                  WcGrGraphInstantie GraphInstantie)
    {
      // For example, head "KN12*40" in cluster "C3*41#2" at index 1 gives "KN12*40", then the
      // instance/session part, then "<tag>" if MetTag, then "(C3*41#2.1)".
      return NodeIdHeadStr + WcGrGraphElement.GeefInstantieEnSessieIdStr(GraphInstantie, Sessie) + (MetTag ? "<" + ApplicNode.ApplicatieNodeTag + ">" : "")
             + ((MetClusterInfo && ZitInCluster!=null) ? "(" + ZitInCluster.GeefClusterIdStr() + "." + IndexInCluster.ToString() + ")" : "");
    }


    internal void BepaalNodeIdHeadStr()
    {
      // Combines the application node type name, the application node id and this element's id,
      // for example "KN" + 12 + "*" + 40 gives "KN12*40".
      NodeIdHeadStr = GraphNodeExtensie.ApplicatieNodeType.ToString() + ApplicNode.ApplicatieNodeId.ToString() + "*" + GraphElementId.ToString();
    }


    internal eWcGrNodeType NodeType
    {
      get
      {
        if (ApplicNode is WcGrKeuzeNode)
          return eWcGrNodeType.KN;

        if (ApplicNode is WcGrSetNode)
          return eWcGrNodeType.SN;
        
        DhDbLog.LogAssert(false, "WG_GC_N_NODETP_NODETP");
        return eWcGrNodeType.KN;
      }
    }


    internal string EvalNodeCacheType2String()
    {
      return EvalNodeCacheType2String(EvalNodeCacheType);
    }

    internal static string EvalNodeCacheType2String(eWcGrEvalNodeCacheType EvalNodeCacheType)
    {
      // Example: Koud|Gegroepeerd|Big masks to Koud|Gegroepeerd and prints "KC2". Init or Geen
      // match no case and print their enum name.
      EvalNodeCacheType &= EVALNODECACHETYPE_MODUS_MET_GROEPEER_MASK;
      switch (EvalNodeCacheType)
      {
        case eWcGrEvalNodeCacheType.NoCache                   : return "NC";
        case eWcGrEvalNodeCacheType.Koud                      : return "KC1";
        case eWcGrEvalNodeCacheType.Warm                      : return "WC1";
        case eWcGrEvalNodeCacheType.Koud | eWcGrEvalNodeCacheType.Gegroepeerd     : return "KC2";
        case eWcGrEvalNodeCacheType.Warm | eWcGrEvalNodeCacheType.Gegroepeerd     : return "WC2";
      }
      return EvalNodeCacheType.ToString();
    }

    internal static bool ZijnEvalNodeCacheTypesGelijk(eWcGrEvalNodeCacheType EvalNodeCacheType1,
                                                      eWcGrEvalNodeCacheType EvalNodeCacheType2)
    {
      EvalNodeCacheType1 &= EVALNODECACHETYPE_MODUS_MET_GROEPEER_MASK;
      // Two values that differ only in SkipOptie0 or Big count as equal.
      EvalNodeCacheType2 &= EVALNODECACHETYPE_MODUS_MET_GROEPEER_MASK;
      return EvalNodeCacheType1==EvalNodeCacheType2;
    }


    /// <summary>
    /// Seeds the product with the digit of the last input, without any SkipOuderKeuze0 correction.
    /// It then steps InputIndex down so the first Update handles the input before it. A
    /// single-group input seeds 0.
    /// </summary>
    internal void StartKc2EvalProduct(out int Prod,
                                       byte Keuze,
                                       out int InputIndex)
    {
      InputIndex = AantalGroepenRow.Length - 1;
      if (AantalGroepenRow[InputIndex] != 1)
      {
        byte[] GroepenRowInput = InputGroepenInfo[InputIndex];
        if (GroepenRowInput == null)
        {
          Prod = Keuze;
        }
        else
        {
          Prod = GroepenRowInput[Keuze];
        }
      }
      else
      {
        Prod = 0;
      }
      InputIndex--;
    }

    /// <summary>
    /// Same as StartKc2EvalProduct, but with a ulong product for the warm-cache path.
    /// </summary>
    internal void StartWc2EvalProduct(out ulong Prod,
                                       byte Keuze,
                                       out int InputIndex)
    {
      InputIndex = AantalGroepenRow.Length - 1;
      if (AantalGroepenRow[InputIndex] != 1)
      {
        byte[] GroepenRowInput = InputGroepenInfo[InputIndex];
        if (GroepenRowInput == null)
        {
          Prod = Keuze;
        }
        else
        {
          Prod = GroepenRowInput[Keuze];
        }
      }
      else
      {
        Prod = 0;
      }
      InputIndex--;
    }



    /// <summary>
    /// Appends one mixed-radix digit. Example: AantalGroepenRow=[3,1,4], both maps null. Start with
    /// Keuze 2 gives Prod=2 and index 1. Update at index 1 has 1 group, so Prod stays 2. Update at
    /// index 0 with Keuze 1 and correction 0 gives 2*3+1=7.
    /// </summary>
    internal void UpdateKc2EvalProduct(ref int Prod,
                                        byte Keuze,
                                        byte SkipOuderKeuze0Correctie,
                                        ref int InputIndex)
    {
      byte InputAantalGroepen = AantalGroepenRow[InputIndex];
      if (InputAantalGroepen != 1)
      {
        int Correctie = Keuze - SkipOuderKeuze0Correctie;

        byte[] GroepenRowInput = InputGroepenInfo[InputIndex];
        if (GroepenRowInput == null)
        {
          // The correction is only subtracted here; the mapped branch indexes with the raw Keuze.
          Prod = (Prod * InputAantalGroepen) + Correctie;
        }
        else
        {
          Prod = (Prod * InputAantalGroepen) + GroepenRowInput[Keuze];
        }
      }
      InputIndex--;
    }

    /// <summary>
    /// ulong twin of UpdateKc2EvalProduct, with the same digit rules.
    /// </summary>
    internal void UpdateWc2EvalProduct(ref ulong Prod,
                                        byte Keuze,
                                        byte SkipOuderKeuze0Correctie,
                                        ref int InputIndex)
    {
      byte InputAantalGroepen = AantalGroepenRow[InputIndex];
      if (InputAantalGroepen != 1)
      {
        int Correctie = Keuze - SkipOuderKeuze0Correctie;

        byte[] GroepenRowInput = InputGroepenInfo[InputIndex];
        if (GroepenRowInput == null)
        {
          Prod = (Prod * InputAantalGroepen) + (ulong)Correctie;
        }
        else
        {
          Prod = (Prod * InputAantalGroepen) + (uint)GroepenRowInput[Keuze];
        }
      }
      InputIndex--;
    }


    /// <summary>
    /// Returns the same digit that Update would append for this input, and 0 for a single-group
    /// input.
    /// </summary>
    internal byte GeefGroepBijKeuze(byte Keuze,
                                    int InputIndex,
                                    byte SkipOuderKeuze0Correctie)
    {
      if (AantalGroepenRow[InputIndex] != 1)
      {
        byte[] GroepenRowInput = InputGroepenInfo[InputIndex];
        if (GroepenRowInput == null)
        {
          return (byte)(Keuze - SkipOuderKeuze0Correctie);
        }

        return GroepenRowInput[Keuze];
      }

      return 0;
    }

    /// <summary>
    /// Choices of a single-group input always count as being in the same group. Without a map,
    /// equality of the choices themselves decides.
    /// </summary>
    internal bool ZijnGroepenVan2KeuzesGelijk(byte Keuze1,
                                              byte Keuze2,
                                              int InputIndex)
    {
      if (AantalGroepenRow[InputIndex] != 1)
      {
        byte[] GroepenRowInput = InputGroepenInfo[InputIndex];
        if (GroepenRowInput == null)
        {
          return Keuze1 == Keuze2;
        }

        byte Groep1 = GroepenRowInput[Keuze1];
        byte Groep2 = GroepenRowInput[Keuze2];
        return Groep1 == Groep2;
      }

      return true;
    }


    /// <summary>
    /// For a set node this is the number of choices. AantalOpties below returns the number of sets
    /// instead.
    /// </summary>
    internal byte AantalKeuzes
    {
      get
      {
        if (ApplicNode is WcGrKeuzeNode)
          return ((WcGrKeuzeNode)ApplicNode).AantalKeuzes;

        if (ApplicNode is WcGrSetNode)
          return ((WcGrSetNode)ApplicNode).AantalKeuzes;

        DhDbLog.LogAssert(false, "WG_GC_N_AANTKEUZ_NODETP");
        return 0;
      }
    }


    internal byte AantalOpties
    {
      get
      {
        if (ApplicNode is WcGrKeuzeNode)
          return ((WcGrKeuzeNode)ApplicNode).AantalKeuzes;

        if (ApplicNode is WcGrSetNode)
          return ((WcGrSetNode)ApplicNode).AantalSets;

        DhDbLog.LogAssert(false, "WG_GC_N_AANTOPTIE_NODETP");
        return 0;
      }
    }


    /// <summary>
    /// Hands the product, the parent values and the typology to the node's warm cache, passing this
    /// node along.
    /// </summary>
    internal uint HaalOpUitEvalNodeWarmCacheB(ulong Prod, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte Typologie)
    {
      WcGrNodeEvalWarmCacheB NEWCache = NodeEvalWarmCacheB;
      uint Waarde = NEWCache.HaalOpUitEvalNodeWarmCacheB(Prod, OuderNodeWaarden, Typologie, this);
      return Waarde;
    }


    /// <summary>
    /// Returns AlleMogelijkeKeuzes or AlleMogelijkeSets, depending on the node type.
    /// </summary>
    internal uint GeefAlleMogelijkheden()
    {
      if (ApplicNode is WcGrKeuzeNode)
      {
        return ((WcGrKeuzeNode)ApplicNode).AlleMogelijkeKeuzes;
      }
      if (ApplicNode is WcGrSetNode)
      {
        return ((WcGrSetNode)ApplicNode).AlleMogelijkeSets;
      }

      DhDbLog.LogAssert(false, "WG_GC_N_GFALMOGL_NODETP");
      return 0;
    }


    /// <summary>
    /// Sets the mode to Geen and leaves CachingInfoStr and NodeEvalWarmCacheB untouched.
    /// </summary>
    internal void ResetKoudeCacheVelden()
    {
      EvalNodeCacheType = eWcGrEvalNodeCacheType.Geen;
      EvalNodeKoudCache = null;
      InputGroepenInfo  = null;
      AantalGroepenRow  = null;
    }
    

    internal bool Optie0IsDood
    {
      get {
        // The undefined value uint.MaxValue has bit 0 set, so an undefined node reports option 0
        // as alive.
        return (MogelijkeWaardenTotaal & 1) == 0;
      }
    }


    //--Bin-Reading-Writing-Cache-Logica---------------------------------------------(Z-B-S) []----
    internal void BinWrite(BinaryWriter BinW, bool SkipCachingInfo)

    {
      //Fundamenten
      BinWriteElm(BinW);

      // Writes -1 when the node is unclustered, otherwise the cluster's element id.
      BinW.Write(ZitInCluster != null ? ZitInCluster.GraphElementId : -1);
      BinW.Write(IndexInCluster);

      BinW.Write(MogelijkeWaardenTotaal);

      // The order of the writes below is the record layout of a node.
      BinW.Write((byte)GraphNodeExtensie.ApplicatieNodeType);

      WcGrGraphBinFileTools.WriteStringOfNull(NodeIdHeadStr, BinW);

      //Applicatie
      BinWriteApplicNodeData(BinW);

      //Evaluatie
      BinW.Write((byte)EvalNodeCacheType);
      // With SkipCachingInfo set, the string is written as null.
      WcGrGraphBinFileTools.WriteStringOfNull(SkipCachingInfo ? null : CachingInfoStr, BinW);
      // Writes -1 when there is no warm cache.
      BinW.Write(NodeEvalWarmCacheB == null ? -1 : (long)NodeEvalWarmCacheB.SollKc2Size);

      //Evaluatie-->Kold
      BinWriteByteRow(AantalGroepenRow, BinW);
      BinWriteByteRow2D(InputGroepenInfo, BinW);
      BinWriteByteRow(EvalNodeKoudCache, BinW);
    }

    private void BinWriteApplicNodeData(BinaryWriter BinW)

    {
      BinW.Write(ApplicNode.ApplicatieNodeId);

      //Applicatie-Kern
      WcGrGraphBinFileTools.WriteStringOfNull(ApplicNode.ApplicatieNodeTag, BinW);

      // An unknown type is asserted and returns without writing any type-specific data.
      switch (GraphNodeExtensie.ApplicatieNodeType)
      {
        case WcGrGraphNodeExtensie.eWcGrApplicatieNodeType.KN:
          BinWriteKeuzeNodeData(BinW);
          break;

        case WcGrGraphNodeExtensie.eWcGrApplicatieNodeType.SN:
          BinWriteSetNodeData(BinW);
          break;

        default:
          DhDbLog.LogAssert(false, "WG_GC_N_BINWRND_NODETP");
          return;
      }
    }

    private void BinWriteKeuzeNodeData(BinaryWriter BinW)

    {
      WcGrKeuzeNode KeuzeNode = ApplicNode as WcGrKeuzeNode;
      DhDbLog.LogAssert(KeuzeNode!=null, "WG_GC_N_BINWRKND_NODETPKN");

      BinW.Write(KeuzeNode.AantalKeuzes);
      BinW.Write(KeuzeNode.MogelijkeKeuzesIsTypologieAfhankelijk);
    }

    private void BinWriteSetNodeData(BinaryWriter BinW)

    {
      WcGrSetNode SetNode = ApplicNode as WcGrSetNode;
      DhDbLog.LogAssert(SetNode!=null, "WG_GC_N_BINWRSND_NODETPSN");

      BinW.Write(SetNode.AantalSets);
      BinW.Write(SetNode.AantalKeuzes);
      BinW.Write(SetNode.MogelijkeSetsIsTypologieAfhankelijk);
    }


    private static void BinWriteByteRow2D(byte[][] ByteRow2D,
                                          BinaryWriter BinW)
    {
      // Writes -2 for a null outer array, which keeps it distinct from the -1 used for a null row.
      // Each row is then written with BinWriteByteRow.
      BinW.Write(ByteRow2D != null ? ByteRow2D.Length : -2);
      if (ByteRow2D != null)
      {
        for (int v = 0; v < ByteRow2D.Length; v++)
        {
          BinWriteByteRow(ByteRow2D[v], BinW);
        }
      }

    }

    private static void BinWriteByteRow(byte[] ByteRow,
                                        BinaryWriter BinW)
    {
      // Writes an int length prefix, or -1 for null, followed by the bytes one at a time.
      BinW.Write(ByteRow != null ? ByteRow.Length : -1);
      if (ByteRow != null)
      {
        for (int v = 0; v < ByteRow.Length; v++)
        {
          BinW.Write(ByteRow[v]);
        }
      }
    }

  } //class WcGrGraphNode
} //namespace ElriTra
