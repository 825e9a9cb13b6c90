/*
 * Two routines of the graph's input-group and cache work. A worker-thread entry unpacks its
 * parameter object and runs the hypervlak-part processing. If that crashes, it pulls the
 * BinaryWalkCursor's emergency brake, marks every choice row as a group of one, and builds a
 * context string. A per-node routine resets or reuses the node's cold and warm cache state and
 * lets VulEvalNodeKoudCacheVanNode fill the cold cache. It then sets up or drops the warm cache
 * object according to the node's resulting cache type. Across calls, it tracks the node with the
 * longest cold cache through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ElriTra
{
  public partial class WcGrGraph
  {
    // Thread-startfunctie voor het verwerken van hypervlak-parts bij de inputgroepen-analyse
    private void VerwerkHypervlakParts_MTS(Object Obj)
    {
      // The thread start hands over a plain Object, so the cast uses as; a wrong type gives null
      // and is reported as a fault instead of an InvalidCastException.
      WcGrVerwerkHypervlakPartsParameters_MTS Parameters = Obj as WcGrVerwerkHypervlakPartsParameters_MTS;
      if (Parameters == null)
      {
        throw new DorviNo.DhDbException("WG_GR_G_VWHVPTHRD_HTHREADPARAM", DorviNo.DhDbLogSeverity.Fault, ApplicatieGraphIdStr,
            "Crash in hulpthread voor verwerken hypervlak-parts bij inputgroepen-analyse: type van parameter is fout", null);

      }

      try
      {
        // The evaluation count is written through out straight into Parameters.AantalEvals.Getal,
        // so the result stays on the parameter object shared with the starting code.
        VerwerkHypervlakParts_MT(Parameters.ThreadNr, Parameters.Node, Parameters.AantalPart, Parameters.AantalInputCombinatiesVanHypervlak, Parameters.PivotIndex,
          Parameters.PivotInputGroepenInfo, Parameters.Typologie, Parameters.TypologieIndex, Parameters.NBits, Parameters.AantalThreads,
          Parameters.InputGroepenInfoList, Parameters.OuderNodeWaarden, Parameters.InputKeuzeRow, Parameters.KeuzeIsGroepMet1KeuzeRow, Parameters.GroepPerKeuzeRow,
          Parameters.BinaryWalkCursor, out Parameters.AantalEvals.Getal, Parameters.Tuning);
      }
      catch (Exception E)
      {
        // Failsafe noodrem
        try
        {
          // Each recovery step sits in its own try, so a failure in one is only logged and the
          // later steps still run.
          Parameters.BinaryWalkCursor.GebruikNoodrem();
        }
        catch (Exception Ex)
        {
          DorviNo.DhDbLog.LogError("WG_GR_G_VWHVPTHRD_THREADBWCR", DorviNo.DhDbLogSeverity.Fault, ApplicatieGraphIdStr,
            "Kan de noodrem van de BinaryWalkCursor niet gebruiken [" + Ex.Message + "]");
        }
        try
        {
          // Every row is set to true, which the log text below calls faking all choices as G1, so
          // no row is left with the value it had when the crash happened.
          for (int i = 0; i < Parameters.KeuzeIsGroepMet1KeuzeRow.Length; i++)
          {
            // Om race conditions (er is maar 1 thread die hier gaat schrijven) te voorkomen moeten we volatile schrijven
            Volatile.Write(ref Parameters.KeuzeIsGroepMet1KeuzeRow[i], true);
          }
        }
        catch (Exception Ex)
        {
          DorviNo.DhDbLog.LogError("WG_GR_G_VWHVPTHRD_THREADALLG1", DorviNo.DhDbLogSeverity.Fault, ApplicatieGraphIdStr,
            "Kan niet alle keuzes als G1 faken [" + Ex.Message + "]");
        }

        String ExtraInfoStr = null;
        try
        {
          // Pivot and thread go in first and the node label is prepended afterwards; with pivot 3,
          // thread 1 and node label N7 the result is ",node=N7,pivot=3,thread=1", and if
          // GeefNodeIdStr throws the pivot/thread part is still kept.
          ExtraInfoStr = ",pivot=" + Parameters.PivotIndex.ToString() + ",thread=" + Parameters.ThreadNr.ToString();
          String NodeLabel = Parameters.Node.GeefNodeIdStr();
          ExtraInfoStr = ",node=" + NodeLabel + ExtraInfoStr;
        }
        catch (Exception Ex)
        {
          DorviNo.DhDbLog.LogError("WG_GR_G_VWHVPTHRD_THREADINFO", DorviNo.DhDbLogSeverity.Fault,
            "Kan info-string niet maken bij Exception [" + Ex.Message + "]");
        }

        new DorviNo.DhDbException("WG_GR_G_VWHVPTHRD_HTHREADEXEP", DorviNo.DhDbLogSeverity.Fault, ApplicatieGraphIdStr,
          "Crash in hulpthread voor verwerken hypervlak-parts bij inputgroepen-analyse" + ExtraInfoStr, E);
      }
    } // VerwerkHypervlakParts_MTS()

    private void RegelEvalNodeCacheVanNodeSub(WcGrGraphNode Node, bool MagInfoInOudeCacheHergebruiken,
      List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, ref int EvalNodeKoudCacheWorstCaseLengte,
      ref WcGrGraphNode EvalNodeKoudCacheWorstCaseNode)
    {
      WcGrGraphNode.eWcGrEvalNodeCacheType NodeCacheTypeOrg = Node.EvalNodeCacheType;
      bool WasWarm = ((NodeCacheTypeOrg & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0);
      // Old cold-cache information is reused only when the caller allows it and the previous type
      // had the Koud flag; otherwise the cold-cache fields start from scratch.
      bool MagInfoInOudeKoudeCacheHergebruiken = MagInfoInOudeCacheHergebruiken && ((NodeCacheTypeOrg & WcGrGraphNode.eWcGrEvalNodeCacheType.Koud) != 0);
      if (!MagInfoInOudeKoudeCacheHergebruiken)
      {
        Node.ResetKoudeCacheVelden();
      }

      Node.CachingInfoStr = null;
      Node.MogelijkeWaardenTotaal = MOGELIJKE_WAARDEN_GROEP_VAN_1;

      // A previously warm node keeps its warm cache object, reset, so it can be reused below
      // without a new allocation.
      if (WasWarm)
      {
        Node.NodeEvalWarmCacheB.Reset();
      }
      else
      {
        // Het garbage-collecten van de WarmCache context-pointers te maken

        Node.NodeEvalWarmCacheB = null;
      }

      ulong KoudCache2Size;
      try
      {
        // KoudCache2Size comes out of the fill and is used below as the size for the warm cache
        // object.
        VulEvalNodeKoudCacheVanNode(Node, MagInfoInOudeKoudeCacheHergebruiken, InputGroepenInfoList, OuderNodeWaarden, out KoudCache2Size);
      }
      catch (Exception E)
      {
        string NodeLabel = Node.GeefNodeIdStr();
        throw new DorviNo.DhDbException("WG_GR_G_RENDCAVNS_EXCEP", DorviNo.DhDbLogSeverity.Fault, ApplicatieGraphIdStr,
          "Fout bij berekenen KoudCache (KC1/groepen-analyse/KC2) van Node " + NodeLabel, E);
      }

      // Node.EvalNodeCacheType is read anew here rather than NodeCacheTypeOrg, so the branch
      // follows the type present after the fill; a root node is asserted never to end up warm or
      // NoCache.
      if ((Node.EvalNodeCacheType & (WcGrGraphNode.eWcGrEvalNodeCacheType.Warm | WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)) != 0)
      {
        DorviNo.DhDbLog.LogAssert(!Node.IsRoot, "WG_GR_G_RENDCAVNS_ROOTKCACH");

        bool IsWarm = ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0);
        // WarmCacheContext-velden berekenen

        if (IsWarm)
        {
          if (WasWarm)
          {
            // The object kept from the earlier reset only needs the new KC2 size; a fresh one is
            // built from the shared EvalNodeWarmCacheBCommon only when the node was not warm
            // before.
            Node.NodeEvalWarmCacheB.SollKc2Size = KoudCache2Size;
          }
          else
          {
            // Het maken van de WarmCache context-pointers

            Node.NodeEvalWarmCacheB = new WcGrNodeEvalWarmCacheB(EvalNodeWarmCacheBCommon, KoudCache2Size);
          }
        }
        else
        {
          // Het garbage-collecten van de WarmCache context-pointers te maken

          Node.NodeEvalWarmCacheB = null;
        }

        if (Node.ZitInCluster != null)
        {
          // Om te zorgen dat de cluster-logica en de Node-logica hetzelfde begrip van zaken hebben controleren we dat ook. Dit is wel een puur
          // diagnostiche check, vandaar ook geen exceptie maar alleen een waarschuwing ter ondersteuning.

          if (IsWarm)
          {
            DorviNo.DhDbLog.LogWarning("WG_GR_G_RENDCAVNS_WRMCHCLSND", DorviNo.DhDbLogSeverity.SoftFault, ApplicatieGraphIdStr,
              "Node " + Node.GeefNodeIdStr(true, true) + " is WarmCached (KoudCache-size=" + Node.NodeEvalWarmCacheB.GeefSollKc2SizeStr() +
              ") maar zit in Cluster " + Node.ZitInCluster.GeefClusterIdStr());
          }
          else
          {
            DorviNo.DhDbLog.LogWarning("WG_GR_G_RENDCAVNS_NOCHCLSND", DorviNo.DhDbLogSeverity.SoftFault, ApplicatieGraphIdStr,
              "Node " + Node.GeefNodeIdStr(true, true) + " is NoCached maar zit in Cluster " + Node.ZitInCluster.GeefClusterIdStr());
          }
        }
      }
      else
      {
        // Het garbage-collecten van de WarmCache context-pointers te maken

        Node.NodeEvalWarmCacheB = null;

        // Bijhouden van de grootste KoudCache

        int EvalNodeKoudCacheLengte = Node.EvalNodeKoudCache.Length;
        // Strict comparison keeps the first node on ties: with a worst case of 10, a node of
        // length 12 becomes the new worst case, while one of length 10 changes nothing.
        if (EvalNodeKoudCacheLengte > EvalNodeKoudCacheWorstCaseLengte)
        {
          EvalNodeKoudCacheWorstCaseLengte = EvalNodeKoudCacheLengte;
          EvalNodeKoudCacheWorstCaseNode = Node;
        }
      }

      // Init counts as not yet having a type, so a node's first assignment is not traced as a
      // change.
      if ((NodeCacheTypeOrg != WcGrGraphNode.eWcGrEvalNodeCacheType.Init) &&
        (!WcGrGraphNode.ZijnEvalNodeCacheTypesGelijk(NodeCacheTypeOrg, Node.EvalNodeCacheType)))
      {
        DorviNo.DhDbLog.LogTrace("WG_GR_G_RENDCAVNS_WYZCACHTP", DorviNo.DhDbLogSeverity.Debug, ApplicatieGraphIdStr,
          "CacheType gewijzigd voor Node " + Node.GeefNodeIdStr() + ": van " +
          WcGrGraphNode.EvalNodeCacheType2String(NodeCacheTypeOrg) + " naar " + Node.EvalNodeCacheType2String());
      }
    } // RegelEvalNodeCacheVanNodeSub()
  }
}
