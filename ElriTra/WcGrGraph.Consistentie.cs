using System;
using System.Collections.Generic;

using System.Diagnostics.CodeAnalysis;

using DorviNo;


namespace ElriTra {
  //--------------------------------------------------------------------------


  //##################
  //### WcGrGraph  ###
  //##################
  public partial class WcGrGraph {


    //--------------------------------------------------------------------------
    // Consistentie
    //--------------------------------------------------------------------------

     //++++++++++++++++++++++++++++++++++++++++++++++++++
     //+ ControleerConsistentieGraphIntern              +
     //++++++++++++++++++++++++++++++++++++++++++++++++++
     int
    ControleerConsistentieGraphIntern (string         Tag, 
                                       int            GraphInstantieId, 
                                       WcGrSessie     Sessie, 
                                       bool           GeefExceptionBijFouten)
    {
      WcGrGraphInstantie           gi = null;
      string                       loggingInfo;

      if (Sessie == null)
      {
        loggingInfo = ",geen Sessie-check";
      }
      else
      { 
        loggingInfo = ",Sessie=" + Sessie.ApplicatieSessieIdStr +
                      ",SesActief=" + DhDbTools.Bool2String (Sessie.IsActief) +
                      ",GI=";

        if (GraphInstantieId < 0)
        {
          loggingInfo += "all";
        }
        else
        {
          DhDbLog.LogAssert (GraphInstantieId < Sessie.GraphInstanties.Length, "WG_GR_G_CONCONGRI_GIIDBIG");

          gi = Sessie.GraphInstanties[GraphInstantieId];

          loggingInfo += GraphInstantieId;
        }
      }


      int                          loggingLevel;

#     if TRACE
        loggingLevel = 1;
#     else
        loggingLevel = 0;
#     endif

      DhDbLog.LogTrace ("WG_GR_G_CONCONGRI_START", DhDbLogSeverity.Debug16, ApplicatieGraphIdStr,
                        "Controle Graph, start, [" + Tag + "]" + loggingInfo);

      bool                         actieveCheckSes = (loggingLevel != 0 && IsGecondenseerd && Sessie != null);

      int                          nCheckErr = 0;
      int                          nCheckErr0 = 0;
      int                          nNode = 0;
      int                          nCluster = 0;
      int                          nRingCluster = 0;
      int                          nElemGat = 0;
      int                          nClusterTussenNodes = 0;
      int                          nClusterGat = 0;
      int                          nEdge = 0;
      int                          nEdgeGat = 0;
      int                          nDeelGraph = 0;
      int                          nDeelGraphGat = 0;
      int                          nMacroElem = 0;
      int                          nMicroElem = 0;
      int                          nMicroElemElemList = 0;
      int                          nMicroElemClusterList = 0;
      int                          nMacroElemTopSort = 0;
      int                          nMicroElemTopSort = 0;
      int                          nSessieTot = 0;
      int                          nSessieActief = 0;


      foreach (WcGrSessieSet sesSet in SessieSetList)
      {
        sesSet.ControleerConsistentieUitsluitingen (ref nCheckErr);

        int                         nSesActTot = 0;

        foreach (WcGrSessie loopGrSes in sesSet.SessieList)
        {
          if (loopGrSes.IsActief)
          {
            nSesActTot++;
          }
          else
          {
            nCheckErr += DhDbLog.LogCheckConditie (loopGrSes.UndoBuffer == null, "WG_GR_G_CONCONGRI_SESUNDOBF");
          }
        }

        nCheckErr += DhDbLog.LogCheckConditie (nSesActTot == sesSet.AantalActieveSessies, "WG_GR_G_CONCONGRI_SESENACTSES");

        nSessieTot     += sesSet.SessieList.Count;
        nSessieActief  += nSesActTot;
      }

      nCheckErr += DhDbLog.LogCheckConditie (AantalSessies       == nSessieTot, "WG_GR_G_CONCONGRI_NSES");
      nCheckErr += DhDbLog.LogCheckConditie (AantalActieveSessies== nSessieActief, "WG_GR_G_CONCONGRI_NACTSES");

      nCheckErr += DhDbLog.LogCheckConditie (AantNodes + AantClusters + 2 + ElementFreeList.Count  == ElementList.Count,
                                             "WG_GR_G_CONCONGRI_ELTLSTSOM");
      nCheckErr += DhDbLog.LogCheckConditie (AantClusters              + ClusterFreeList.Count == ClusterList.Count,
                                             "WG_GR_G_CONCONGRI_CLSLSTSOM");
      nCheckErr += DhDbLog.LogCheckConditie (SuperRoot != null        , "WG_GR_G_CONCONGRI_NOSR");
      nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf != null        , "WG_GR_G_CONCONGRI_NOSL");
      nCheckErr += DhDbLog.LogCheckConditie (SuperRoot.GraphElementId == 0, "WG_GR_G_CONCONGRI_SRID");
      nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf.GraphElementId == 1, "WG_GR_G_CONCONGRI_SLID");
      nCheckErr += DhDbLog.LogCheckConditie ((Object)ElementList[0]   == SuperRoot, "WG_GR_G_CONCONGRI_ELTLSTSR"); // lint !e1720 - waarschuwing afdrukken, niet forceren
      nCheckErr += DhDbLog.LogCheckConditie ((Object)ElementList[1]   == SuperLeaf, "WG_GR_G_CONCONGRI_ELTLSTSL"); // lint !e1720 - waarschuwing afdrukken, niet forceren
      nCheckErr += DhDbLog.LogCheckConditie (!SuperRoot.IsRoot, "WG_GR_G_CONCONGRI_SRROOT");
      nCheckErr += DhDbLog.LogCheckConditie (!SuperRoot.IsLeaf, "WG_GR_G_CONCONGRI_SRLEAF");
      nCheckErr += DhDbLog.LogCheckConditie (!SuperLeaf.IsRoot, "WG_GR_G_CONCONGRI_SLROOT");
      nCheckErr += DhDbLog.LogCheckConditie (!SuperLeaf.IsLeaf, "WG_GR_G_CONCONGRI_SLLEAF");
      nCheckErr += DhDbLog.LogCheckConditie (SuperRoot.QOmvatOuderEdges.IsQHeadLeeg (), "WG_GR_G_CONCONGRI_SROUDR");
      nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf.QOmvatKindEdges .IsQHeadLeeg (), "WG_GR_G_CONCONGRI_SLKIND");

      if (IsGecondenseerd)
      {
        CheckEdgeTypenEnAantal (SuperRoot, IsOuder: false, WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeRoot, MinAantal: 0,  MaxAantal: -1, nError: ref nCheckErr);
        CheckEdgeTypenEnAantal (SuperLeaf, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeLeaf, MinAantal: 0,  MaxAantal: -1, nError: ref nCheckErr);
      }
      else
      {
        nCheckErr += DhDbLog.LogCheckConditie (ClusterList.Count == 0, "WG_GR_G_CONCONGRI_CLSLSTLG");
        nCheckErr += DhDbLog.LogCheckConditie (AantClusters == 0, "WG_GR_G_CONCONGRI_0CLUSTR");
        nCheckErr += DhDbLog.LogCheckConditie (SuperRoot.QOmvatKindEdges .IsQHeadLeeg (), "WG_GR_G_CONCONGRI_SRKIND");
        nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf.QOmvatOuderEdges.IsQHeadLeeg (), "WG_GR_G_CONCONGRI_SLOUDR");
      }


      if (IsGecondenseerd)
      {
        nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf.TopSortNr == 1, "WG_GR_G_CONCONGRI_SLTSNR");

        CheckTopSortNr (SuperRoot, ref nCheckErr);

        nCheckErr += DhDbLog.LogCheckConditie (SuperRoot.TopSort2Root == null, "WG_GR_G_CONCONGRI_SRTSUP");
        nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf.TopSort2Leaf == null, "WG_GR_G_CONCONGRI_SLTSDN");
        nCheckErr += DhDbLog.LogCheckConditie (SuperRoot.TopSort2Leaf != null, "WG_GR_G_CONCONGRI_SRTSDN");
        nCheckErr += DhDbLog.LogCheckConditie (SuperLeaf.TopSort2Root != null, "WG_GR_G_CONCONGRI_SLTSUP");

        nMacroElemTopSort = 2;

        WcGrGraphElement        curElem = SuperLeaf.TopSort2Root;

        for ( ; (Object)curElem != (Object)SuperRoot && curElem != null; curElem = curElem.TopSort2Root)
        {
          nMacroElemTopSort++;

          nCheckErr += DhDbLog.LogCheckConditie (curElem.TopSort2Root != null, "WG_GR_G_CONCONGRI_TSUPREF0");
          nCheckErr += DhDbLog.LogCheckConditie (curElem.TopSort2Leaf != null, "WG_GR_G_CONCONGRI_TSDNREF0");
          nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem.TopSort2Root.TopSort2Leaf == (Object)curElem, "WG_GR_G_CONCONGRI_TSUPREF");
          nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem.TopSort2Leaf.TopSort2Root == (Object)curElem, "WG_GR_G_CONCONGRI_TSDNREF");


          CheckTopSortNr (curElem, ref nCheckErr);


          if (curElem is WcGrGraphCluster)
          {
            WcGrGraphCluster tmpClus = (WcGrGraphCluster)curElem;

            nMicroElemTopSort += tmpClus.BevatNodes.Length;
          }
          else if (curElem is WcGrGraphNode)
          {
            WcGrGraphNode tmpNode = (WcGrGraphNode)curElem;

            nCheckErr += DhDbLog.LogCheckConditie (tmpNode.ZitInCluster == null, "WG_GR_G_CONCONGRI_TSCLSNOD");
          }
          else
          {
            DhDbLog.LogAssert (false, "WG_GR_G_CONCONGRI_TSELMTP");
          }


          if ((Object)curElem.TopSort2Root.DeelGraph != (Object)curElem.DeelGraph)
          {
            // curElem is begin van DeelGraph. Voorganger is niet in dezelde DeelGraph

            if ((Object)curElem.TopSort2Root != SuperRoot)
            {
              nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem.TopSort2Root == curElem.TopSort2Root.DeelGraph.ElmMetMinTopSortNr, "WG_GR_G_CONCONGRI_TSDGMIN1");
            }

            nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem == curElem.DeelGraph.ElmMetMaxTopSortNr, "WG_GR_G_CONCONGRI_TSDGMAX1");
          }

          if ((Object)curElem.TopSort2Leaf.DeelGraph != curElem.DeelGraph)
          {
            // curElem is eind van DeelGraph. Opvolger is niet in dezelde DeelGraph

            if ((Object)curElem.TopSort2Leaf != SuperLeaf)
            {
              nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem.TopSort2Leaf == curElem.TopSort2Leaf.DeelGraph.ElmMetMaxTopSortNr, "WG_GR_G_CONCONGRI_TSDGMAX2");
            }

            nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem == curElem.DeelGraph.ElmMetMinTopSortNr, "WG_GR_G_CONCONGRI_TSDGMIN2");
          }
        }

        nCheckErr += DhDbLog.LogCheckConditie ((Object)curElem == (Object)SuperRoot, "WG_GR_G_CONCONGRI_TSENDSR");
      }



      for (int nId = 0; nId < ElementList.Count; nId++)
      {
        WcGrGraphElement        loopElem = ElementList[nId];

        if (loopElem == null)
        {
          nElemGat++;
        }
        else if (loopElem is WcGrGraphSentinelNode)
        {
          nMacroElem++;

          nCheckErr += DhDbLog.LogCheckConditie (loopElem.GraphElementId == 0 ||
                                                 loopElem.GraphElementId == 1, "WG_GR_G_CONCONGRI_SNODELID");
          nCheckErr += DhDbLog.LogCheckConditie (loopElem.DeelGraph == null, "WG_GR_G_CONCONGRI_SNDGNL");
        }
        else if (loopElem is WcGrGraphCluster)
        {
          nClusterTussenNodes++;

          WcGrGraphCluster waarCluster = ( WcGrGraphCluster ) loopElem;
          nMacroElem++;

          nMicroElemElemList += waarCluster.BevatNodes.Length;

          nCheckErr += DhDbLog.LogCheckConditie (waarCluster.GraphElementId == nId, "WG_GR_G_CONCONGRI_CLSTREID");
          nCheckErr += DhDbLog.LogCheckConditie ((Object)waarCluster == (Object)ClusterList[waarCluster.GraphClusterId], "WG_GR_G_CONCONGRI_CLSTRLIST");

          if (IsGecondenseerd)
          {
            nCheckErr0 = nCheckErr;
            nCheckErr += DhDbLog.LogCheckConditie (waarCluster.DeelGraph != null, "WG_GR_G_CONCONGRI_CLDGNL");
            if (nCheckErr0 == nCheckErr)
            {
              nCheckErr += DhDbLog.LogCheckConditie (waarCluster.DeelGraph.DeelGraphId < DeelGraphList.Count, "WG_GR_G_CONCONGRI_CLDGPLEK1");
            }

            if (nCheckErr0 == nCheckErr)
            {
              nCheckErr += DhDbLog.LogCheckConditie ((Object)(DeelGraphList[waarCluster.DeelGraph.DeelGraphId]) == (Object)waarCluster.DeelGraph, "WG_GR_G_CONCONGRI_CLDGPLEK2");
            }
          }
          else
          {
            nCheckErr += DhDbLog.LogCheckConditie (false, "WG_GR_G_CONCONGRI_CLSCONDNS");
          }
        }
        else
        {
          WcGrGraphNode waarNode = ( WcGrGraphNode ) loopElem;
          nNode++;

          nCheckErr += DhDbLog.LogCheckConditie (waarNode.GraphElementId == nId, "WG_GR_G_CONCONGRI_NODEID");

          if (!waarNode.IsRoot) DhDbQueueElement.TelAantalQItemsInQueue (waarNode.QOmvatOuderEdges);
          if (!waarNode.IsLeaf) DhDbQueueElement.TelAantalQItemsInQueue (waarNode.QOmvatKindEdges);

          bool headvierendeWaarop = (waarNode.ZitInCluster != null);

          if (IsGecondenseerd)
          {
            if (headvierendeWaarop)
            {
              nMicroElem++;

              nCheckErr += DhDbLog.LogCheckConditie (!waarNode.IsRoot, "WG_GR_G_CONCONGRI_ISROOT1");
              nCheckErr += DhDbLog.LogCheckConditie (!waarNode.IsLeaf, "WG_GR_G_CONCONGRI_ISLEAF1");

              CheckEdgeTypenEnAantal (waarNode, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeClusterNodeOuder, MinAantal: 0, MaxAantal: -1, nError: ref nCheckErr);
              CheckEdgeTypenEnAantal (waarNode, IsOuder: false, WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeClusterNodeKind, MinAantal: 0, MaxAantal: -1, nError: ref nCheckErr);

              nCheckErr += DhDbLog.LogCheckConditie (waarNode.IndexInCluster != WcGrGraphNode.GEEN_INDEX_IN_CLUSTER, "WG_GR_G_CONCONGRI_NODCLSREL1");
              nCheckErr += DhDbLog.LogCheckConditie ((Object)waarNode.ZitInCluster.BevatNodes[waarNode.IndexInCluster] == (Object)waarNode, "WG_GR_G_CONCONGRI_NODCLSREL2");

              if ((waarNode.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0) // lint !e655
              {
                DhDbLog.LogWarning ("WG_GR_G_CONCONGRI_WRMCHCLSND1", DhDbLogSeverity.Warning, ApplicatieGraphIdStr,
                                   "Node " + waarNode.GeefNodeIdStr (true, true) + " is WarmCached " + waarNode.EvalNodeCacheType2String () + 
                                   " (KoudCache-size=" + waarNode.NodeEvalWarmCacheB.GeefSollKc2SizeStr () + ") maar zit in Cluster " + 
                                   waarNode.ZitInCluster.GeefClusterIdStr ());
              }
              else if (waarNode.EvalNodeCacheType == WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)
              {
                DhDbLog.LogWarning ("WG_GR_G_CONCONGRI_NOCHCLSND1", DhDbLogSeverity.Warning, ApplicatieGraphIdStr,
                                   "Node " + waarNode.GeefNodeIdStr (true, true) + " is NoCached maar zit in Cluster " + waarNode.ZitInCluster.GeefClusterIdStr ());
              }

              nCheckErr += DhDbLog.LogCheckConditie ((Object)waarNode.ZitInCluster.DeelGraph == (Object)waarNode.DeelGraph, "WG_GR_G_CONCONGRI_CLNDDG");
            }
            else
            {
              nMacroElem++;

              nCheckErr += DhDbLog.LogCheckConditie (waarNode.IndexInCluster             == WcGrGraphNode.GEEN_INDEX_IN_CLUSTER, "WG_GR_G_CONCONGRI_NODCLSREL3");
              nCheckErr += DhDbLog.LogCheckConditie (!waarNode.HeeftMarkering (WcGrGraphElement.eWcGrElementMark.LusKind      |
                                                                               WcGrGraphElement.eWcGrElementMark.LusOuder     |
                                                                               WcGrGraphElement.eWcGrElementMark.BepalendeLusOuder |
                                                                               WcGrGraphElement.eWcGrElementMark.ClusterExitNode), 
                                                                               "WG_GR_G_CONCONGRI_WRMCLSMRK");
              nCheckErr += DhDbLog.LogCheckConditie (!waarNode.HeeftMarkering (WcGrGraphElement.eWcGrElementMark.ClusterExitNode), "WG_GR_G_CONCONGRI_CLSXTNOD");

              if (waarNode.IsRoot)
              {
                // SR verwijst naar dit element.
                CheckEdgeTypenEnAantal (waarNode, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeRootEnNode, MinAantal: 1, MaxAantal: 1, nError: ref nCheckErr);
              }
              else
              {
                CheckEdgeTypenEnAantal (waarNode, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNNEnCN, MinAantal: 1, MaxAantal: -1, nError: ref nCheckErr);
              }

              if (waarNode.IsLeaf)
              {
                // Element verwijst naar SL.
                CheckEdgeTypenEnAantal (waarNode, IsOuder: false,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeLeafEnNode, MinAantal: 1, MaxAantal: 1, nError: ref nCheckErr);
              }
              else
              {
                CheckEdgeTypenEnAantal (waarNode, IsOuder: false, WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNNEnNC, MinAantal: 1, MaxAantal: -1, nError: ref nCheckErr);
              }

              nCheckErr0 = nCheckErr;
              nCheckErr += DhDbLog.LogCheckConditie (waarNode.DeelGraph != null, "WG_GR_G_CONCONGRI_NDDGNL1");
              if (nCheckErr0 == nCheckErr)
              {
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.DeelGraph.DeelGraphId < DeelGraphList.Count, "WG_GR_G_CONCONGRI_NDDGPLEK1");
              }

              if (nCheckErr0 == nCheckErr)
              {
                nCheckErr += DhDbLog.LogCheckConditie ((Object)(DeelGraphList[waarNode.DeelGraph.DeelGraphId]) == (Object)waarNode.DeelGraph, "WG_GR_G_CONCONGRI_NDDGPLEK2");
              }
            }

            bool iscluster = (waarNode.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd) != 0;

            switch (waarNode.EvalNodeCacheType & ( WcGrGraphNode.eWcGrEvalNodeCacheType.Init    | // lint !e655
                                                   WcGrGraphNode.eWcGrEvalNodeCacheType.Koud    | // lint !e655
                                                   WcGrGraphNode.eWcGrEvalNodeCacheType.Warm    | // lint !e655
                                                   WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache   // lint !e655
                                                 ) )
            {
              case WcGrGraphNode.eWcGrEvalNodeCacheType.Koud:    // lint !e655
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.EvalNodeKoudCache      != null, "WG_GR_G_CONCONGRI_KODCACH1");
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.NodeEvalWarmCacheB     == null, "WG_GR_G_CONCONGRI_WRMCACH1");
                break;

              case WcGrGraphNode.eWcGrEvalNodeCacheType.Warm:    // lint !e655
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.EvalNodeKoudCache      == null, "WG_GR_G_CONCONGRI_KODCACH2");
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.NodeEvalWarmCacheB     != null, "WG_GR_G_CONCONGRI_WRMCACH2");
                break;

              case WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache:    // lint !e655
                nCheckErr += DhDbLog.LogCheckConditie (!iscluster                            , "WG_GR_G_CONCONGRI_CACHETPGRP");
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.EvalNodeKoudCache      == null, "WG_GR_G_CONCONGRI_KODCACH3");
                nCheckErr += DhDbLog.LogCheckConditie (waarNode.NodeEvalWarmCacheB     == null, "WG_GR_G_CONCONGRI_WRMCACH3");
                break;

              default:
                DhDbLog.LogAssert (false, "WG_GR_G_CONCONGRI_CACHETYP1");
                break;
            }

            if (iscluster)
            {
              nCheckErr += DhDbLog.LogCheckConditie (waarNode.AantalGroepenRow         != null, "WG_GR_G_CONCONGRI_NGRPROW1");
              nCheckErr += DhDbLog.LogCheckConditie (waarNode.InputGroepenInfo         != null, "WG_GR_G_CONCONGRI_INPGRIROW1");
            }
            else if ((waarNode.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0) // lint !e655
            {
              nCheckErr += DhDbLog.LogCheckConditie (waarNode.AantalGroepenRow         == null, "WG_GR_G_CONCONGRI_NGRPROW2");
              nCheckErr += DhDbLog.LogCheckConditie (waarNode.InputGroepenInfo         == null, "WG_GR_G_CONCONGRI_INPGRIROW2");
            }

            if (waarNode.NodeEvalWarmCacheB != null)
            {
              waarNode.NodeEvalWarmCacheB.ControleerConsistentie (ref nCheckErr);
            }
          }
          else
          {
            DhDbLog.LogAssert (waarNode.EvalNodeCacheType == WcGrGraphNode.eWcGrEvalNodeCacheType.Init, "WG_GR_G_CONCONGRI_CACHETYP2");

            nCheckErr += DhDbLog.LogCheckConditie (!waarNode.IsRoot, "WG_GR_G_CONCONGRI_ISROOT2");
            nCheckErr += DhDbLog.LogCheckConditie (!waarNode.IsLeaf, "WG_GR_G_CONCONGRI_ISLEAF2");
            nCheckErr += DhDbLog.LogCheckConditie (!headvierendeWaarop, "WG_GR_G_CONCONGRI_INCLST");

            CheckEdgeTypenEnAantal (waarNode, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNN, MinAantal: 0, MaxAantal: -1, nError: ref nCheckErr);
            CheckEdgeTypenEnAantal (waarNode, IsOuder: false, WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNN, MinAantal: 0, MaxAantal: -1, nError: ref nCheckErr);
          }
        }


        if (IsGecondenseerd)
        {
          if (loopElem != null)
          {
            if (loopElem is WcGrGraphNode && ((WcGrGraphNode)loopElem).ZitInCluster != null)
            {
              nCheckErr += DhDbLog.LogCheckConditie (loopElem.TopSortNr      == 0, "WG_GR_G_CONCONGRI_CLSNODTSNR");
              nCheckErr += DhDbLog.LogCheckConditie (loopElem.TopSort2Root   == null, "WG_GR_G_CONCONGRI_CLSNODTSRT");
              nCheckErr += DhDbLog.LogCheckConditie (loopElem.TopSort2Leaf   == null, "WG_GR_G_CONCONGRI_CLSNODTSLV");
            }
            else
            {
              nCheckErr += DhDbLog.LogCheckConditie (loopElem.TopSortNr != 0, "WG_GR_G_CONCONGRI_TSNRNVT");

              if ((Object)loopElem != (Object)SuperRoot)
              {
                nCheckErr += DhDbLog.LogCheckConditie (loopElem.TopSort2Root != null, "WG_GR_G_CONCONGRI_OTHERTSRT");

                CheckTopSortNr (loopElem.TopSort2Root, ref nCheckErr);

                for (DhDbQueueElement qRunner = loopElem.QOmvatOuderEdges.Next; (Object)qRunner != (Object)qRunner.QHead; qRunner = qRunner.Next)
                {
                  WcGrGraphElement ouderMacroElem = ((WcGrGraphEdge)qRunner.Data).GeefOuderElementMacro ();

                  nCheckErr += DhDbLog.LogCheckConditie (ouderMacroElem.TopSortNr            != 0, "WG_GR_G_CONCONGRI_ODRTSNRNVT");
                  nCheckErr += DhDbLog.LogCheckConditie (ouderMacroElem.TopSortNr            >  loopElem.TopSortNr, "WG_GR_G_CONCONGRI_ODRTSNRSML");
                }
              }

              if ((Object)loopElem != (Object)SuperLeaf)
              {
                nCheckErr += DhDbLog.LogCheckConditie (loopElem.TopSort2Leaf != null, "WG_GR_G_CONCONGRI_OTHERTSLV");

                CheckTopSortNr (loopElem, ref nCheckErr);

                for (DhDbQueueElement qRunner = loopElem.QOmvatKindEdges.Next; (Object)qRunner != (Object)qRunner.QHead; qRunner = qRunner.Next)
                {
                  WcGrGraphElement             kindMacroElem = ((WcGrGraphEdge)qRunner.Data).GeefKindElementMacro ();

                  nCheckErr += DhDbLog.LogCheckConditie (kindMacroElem.TopSortNr            != 0, "WG_GR_G_CONCONGRI_KNDTSNRNVT");
                  nCheckErr += DhDbLog.LogCheckConditie (kindMacroElem.TopSortNr            <  loopElem.TopSortNr, "WG_GR_G_CONCONGRI_KNDTSNRBIG");
                }
              }
            }
          }
        }
      }

      nCheckErr += DhDbLog.LogCheckConditie (nNode                 == AantNodes, "WG_GR_G_CONCONGRI_NNODES");
      nCheckErr += DhDbLog.LogCheckConditie (nClusterTussenNodes   == AantClusters, "WG_GR_G_CONCONGRI_NCLSTRTN");
      nCheckErr += DhDbLog.LogCheckConditie (nElemGat              == ElementFreeList.Count, "WG_GR_G_CONCONGRI_NELTGAT");
      nCheckErr += DhDbLog.LogCheckConditie (nMicroElem            == nMicroElemElemList, "WG_GR_G_CONCONGRI_NMICROELM12");

      if (IsGecondenseerd)
      {
        nCheckErr += DhDbLog.LogCheckConditie (nMicroElem          == nMicroElemTopSort, "WG_GR_G_CONCONGRI_NMICROELM1TS");
        nCheckErr += DhDbLog.LogCheckConditie (nMacroElem          == nMacroElemTopSort, "WG_GR_G_CONCONGRI_NMACROELM");
      }



      for (int nId = 0; nId < ClusterList.Count; nId++)
      {
        WcGrGraphCluster        loopCluster = ClusterList[nId];

        if (loopCluster == null)
        {
          nClusterGat++;
        }
        else
        {
          nCluster++;

          nCheckErr += DhDbLog.LogCheckConditie (loopCluster.GraphClusterId == nId, "WG_GR_G_CONCONGRI_CLSTRCID");

          int                      aantNodesInCluster = loopCluster.BevatNodes.Length;
          nMicroElemClusterList += aantNodesInCluster;

          uint                     aantInterneCluster = DhDbQueueElement.TelAantalQItemsInQueue (loopCluster.QOmvatInterneEdges);

          if (!loopCluster.IsRoot) DhDbQueueElement.TelAantalQItemsInQueue (loopCluster.QOmvatOuderEdges);
          if (!loopCluster.IsLeaf) DhDbQueueElement.TelAantalQItemsInQueue (loopCluster.QOmvatKindEdges);

          nCheckErr += DhDbLog.LogCheckConditie (aantNodesInCluster >= 2, "WG_GR_G_CONCONGRI_NNODICLS");
          nCheckErr += DhDbLog.LogCheckConditie (aantInterneCluster >= 2, "WG_GR_G_CONCONGRI_NEDGICLS");
          nCheckErr += DhDbLog.LogCheckConditie (aantInterneCluster >= aantNodesInCluster, "WG_GR_G_CONCONGRI_NEDGNODIC");

          bool isRingCluster = (aantNodesInCluster == aantInterneCluster);

          nCheckErr += DhDbLog.LogCheckConditie (isRingCluster == loopCluster.IsSimpeleRing, "WG_GR_G_CONCONGRI_ISSMPLRNG");

          if (isRingCluster) nRingCluster++;

          if (loopCluster.IsRoot)
          {
            // SR verwijst naar dit cluster.
            CheckEdgeTypenEnAantal (loopCluster, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeRootEnCluster, MinAantal: 1, MaxAantal: 1, nError: ref nCheckErr);
          }
          else
          {
            CheckEdgeTypenEnAantal (loopCluster, IsOuder: true,  WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNCEnCC, MinAantal: 1, MaxAantal: -1, nError: ref nCheckErr);
          }

          if (loopCluster.IsLeaf)
          {
            // Cluster verwijst naar SL.
            CheckEdgeTypenEnAantal (loopCluster, IsOuder: false, WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeLeafEnCluster, MinAantal: 1, MaxAantal: 1, nError: ref nCheckErr);
          }
          else
          {
            CheckEdgeTypenEnAantal (loopCluster, IsOuder: false, WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeCNEnCC, MinAantal: 1, MaxAantal: -1, nError: ref nCheckErr);
          }

          int                             checkIndex = 0;

          foreach (WcGrGraphNode checkNode in loopCluster.BevatNodes)
          {
            nCheckErr += DhDbLog.LogCheckConditie ((Object)loopCluster.BevatNodes[checkIndex].ZitInCluster == loopCluster, "WG_GR_G_CONCONGRI_CLSNODREL1");
            nCheckErr += DhDbLog.LogCheckConditie (loopCluster.BevatNodes[checkIndex].IndexInCluster      == checkIndex, "WG_GR_G_CONCONGRI_CLSNODREL2");

            if ((checkNode.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Warm) != 0) // lint !e655
            {
              DhDbLog.LogWarning ("WG_GR_G_CONCONGRI_WRMCHCLSND2", DhDbLogSeverity.Warning, ApplicatieGraphIdStr,
                                 "Node " + checkNode.GeefNodeIdStr (true, true) + " is WarmCached " + checkNode.EvalNodeCacheType2String () +
                                 " (KoudCache-size=" + checkNode.NodeEvalWarmCacheB.GeefSollKc2SizeStr () + ") maar zit in Cluster " + loopCluster.GeefClusterIdStr ());
            }
            else if (checkNode.EvalNodeCacheType == WcGrGraphNode.eWcGrEvalNodeCacheType.NoCache)
            {
              DhDbLog.LogWarning ("WG_GR_G_CONCONGRI_NOCHCLSND2", DhDbLogSeverity.Warning, ApplicatieGraphIdStr,
                                 "Node " + checkNode.GeefNodeIdStr (true, true) + " is NoCached maar zit in Cluster " + loopCluster.GeefClusterIdStr ());
            }

            checkIndex++;
          }


          int             aantalBepalendeLussen = 0;

          for (DhDbQueueElement qRunner = loopCluster.QOmvatInterneEdges.Next; (Object)qRunner != (Object)qRunner.QHead; qRunner = qRunner.Next)
          {
            WcGrGraphEdge     clsEdge = (WcGrGraphEdge)qRunner.Data;

            nCheckErr += DhDbLog.LogCheckConditie (clsEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C, "WG_GR_G_CONCONGRI_EDGTYPC");

            if (clsEdge.HeeftMarkering (WcGrGraphEdge.eWcGrEdgeMark.BepalendeLus))
            {
              aantalBepalendeLussen++;
            }
          }

          nCheckErr += DhDbLog.LogCheckConditie (aantalBepalendeLussen > 0, "WG_GR_G_CONCONGRI_NBEPLUS");
        }
      }

      nCheckErr += DhDbLog.LogCheckConditie (nCluster == AantClusters, "WG_GR_G_CONCONGRI_NCLUSTR1");
      nCheckErr += DhDbLog.LogCheckConditie (nCluster == nClusterTussenNodes, "WG_GR_G_CONCONGRI_NCLUSTR2");
      nCheckErr += DhDbLog.LogCheckConditie (nClusterGat == ClusterFreeList.Count, "WG_GR_G_CONCONGRI_NCLUSGAT");
      nCheckErr += DhDbLog.LogCheckConditie (nMicroElem == nMicroElemClusterList, "WG_GR_G_CONCONGRI_NMICROELM13");

      foreach (WcGrGraphEdge checkEdge in EdgeList)
      {
        if (checkEdge == null)
        {
          nEdgeGat++;
        }
        else
        {
          nEdge++;

          if (!IsGecondenseerd)
          {
            nCheckErr += DhDbLog.LogCheckConditie (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.N_N, "WG_GR_G_CONCONGRI_EDGTYPNN");
          }

          WcGrGraphCluster            outCluster = null;
          WcGrGraphCluster            inCluster  = null;
          WcGrGraphNode               outNode    = null;
          WcGrGraphNode               inNode     = null;

          switch (checkEdge.EdgeType)
          {
            case WcGrGraphEdge.eWcGrEdgeType.N_N:      // Ouder is een Node
            case WcGrGraphEdge.eWcGrEdgeType.N_C:
            case WcGrGraphEdge.eWcGrEdgeType.C:
            case WcGrGraphEdge.eWcGrEdgeType.N_SL:
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderNode    != null                             , "WG_GR_G_CONCONGRI_EO1NODNUL");

              WcGrGraphElement ouderElem1 = (WcGrGraphElement)checkEdge.QHoortBijOuderNode.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (ouderElem1 is WcGrGraphNode, "WG_GR_G_CONCONGRI_EO1NTNOD");
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderCluster == null                                , "WG_GR_G_CONCONGRI_EO1CLSNUL");

              if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
              {
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)ouderElem1).ZitInCluster != null                                             , "WG_GR_G_CONCONGRI_EO1NODICLS11");
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)ouderElem1).IndexInCluster != WcGrGraphNode.GEEN_INDEX_IN_CLUSTER                                          , "WG_GR_G_CONCONGRI_EO1NODICLS21");
                outCluster = ((WcGrGraphNode)ouderElem1).ZitInCluster;
              }
              else
              {
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)ouderElem1).ZitInCluster == null                                             , "WG_GR_G_CONCONGRI_EO1NODICLS12");
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)ouderElem1).IndexInCluster == WcGrGraphNode.GEEN_INDEX_IN_CLUSTER                                          , "WG_GR_G_CONCONGRI_EO1NODICLS22");
              }

              if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.N_SL)
              {
                nCheckErr += DhDbLog.LogCheckConditie (ouderElem1.IsLeaf                                   , "WG_GR_G_CONCONGRI_EO1NODLEAF1");
              }
              else
              {
                nCheckErr += DhDbLog.LogCheckConditie (!ouderElem1.IsLeaf                                  , "WG_GR_G_CONCONGRI_EO1NODLEAF2");
              }

              outNode = ouderElem1 as WcGrGraphNode;
              break;


            case WcGrGraphEdge.eWcGrEdgeType.C_N:      // Ouder is in een Cluster, wijst naar een Node
            case WcGrGraphEdge.eWcGrEdgeType.C_C:      // Ouder is in een Cluster, wijst naar een Cluster
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderNode    != null                             , "WG_GR_G_CONCONGRI_EO2NODNUL");
              WcGrGraphElement ouderElem2 = (WcGrGraphElement)checkEdge.QHoortBijOuderNode.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (ouderElem2 is WcGrGraphNode, "WG_GR_G_CONCONGRI_EO2NTNOD");
              nCheckErr += DhDbLog.LogCheckConditie (!ouderElem2.IsLeaf                                         , "WG_GR_G_CONCONGRI_EO2NODLEAF");
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderCluster != null                              , "WG_GR_G_CONCONGRI_EO2CLSNUL");

              WcGrGraphElement ouderClusterElem2 = (WcGrGraphElement)checkEdge.QHoortBijOuderCluster.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (ouderClusterElem2 is WcGrGraphCluster, "WG_GR_G_CONCONGRI_EO2NTCLS1");
              nCheckErr += DhDbLog.LogCheckConditie (!ouderClusterElem2.IsLeaf                              , "WG_GR_G_CONCONGRI_EO2CLSLEAF");
              nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)ouderElem2).ZitInCluster != null                              , "WG_GR_G_CONCONGRI_EO2NODICLS");
              WcGrGraphCluster             linCluster = ((WcGrGraphNode)ouderElem2).ZitInCluster;

              nCheckErr += DhDbLog.LogCheckConditie ((Object)ouderClusterElem2 == (Object)linCluster, "WG_GR_G_CONCONGRI_EO2SAMECLS"); // lint !e1720 - waarschuwing afdrukken, niet forceren

              outCluster = linCluster;
              outNode = ouderElem2 as WcGrGraphNode;
              break;

            case WcGrGraphEdge.eWcGrEdgeType.C_SL:     // Ouder is een Cluster, wijst naar SL
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderNode    == null,     "WG_GR_G_CONCONGRI_EO3NODNUL");
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderCluster != null,     "WG_GR_G_CONCONGRI_EO3CLSNUL");
              WcGrGraphElement ouderClusterElem3 = (WcGrGraphElement)checkEdge.QHoortBijOuderCluster.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (ouderClusterElem3 is WcGrGraphCluster, "WG_GR_G_CONCONGRI_EO3NTCLS1");
              nCheckErr += DhDbLog.LogCheckConditie (ouderClusterElem3.IsLeaf,   "WG_GR_G_CONCONGRI_EO3CLSLEAF");

              outCluster = ouderClusterElem3 as WcGrGraphCluster;
              break;


            case WcGrGraphEdge.eWcGrEdgeType.SR_N:     // Ouder is SR, wijst naar een Node
            case WcGrGraphEdge.eWcGrEdgeType.SR_C:     // Ouder is SR, wijst naar een Cluster
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderNode    != null, "WG_GR_G_CONCONGRI_EO4NODNUL");
              WcGrGraphElement ouderElem4 = (WcGrGraphElement)checkEdge.QHoortBijOuderNode.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (ouderElem4 is WcGrGraphSentinelNode, "WG_GR_G_CONCONGRI_EO4NTSNOD");
              nCheckErr += DhDbLog.LogCheckConditie ((Object)ouderElem4 == SuperRoot, "WG_GR_G_CONCONGRI_EO4NTSR"); // lint !e1720 - waarschuwing afdrukken, niet forceren

              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijOuderCluster == null, "WG_GR_G_CONCONGRI_EO4CLSNUL");
              break;


            default:
              nCheckErr += DhDbLog.LogCheckConditie (false, "WG_GR_G_CONCONGRI_SWEDGTYPO");
              break;
          }


          switch (checkEdge.EdgeType)
          {
            case WcGrGraphEdge.eWcGrEdgeType.N_N:       // Kind is een Node
            case WcGrGraphEdge.eWcGrEdgeType.C_N:
            case WcGrGraphEdge.eWcGrEdgeType.C:
            case WcGrGraphEdge.eWcGrEdgeType.SR_N:
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindNode    != null, "WG_GR_G_CONCONGRI_EK1NODNUL");
              WcGrGraphElement kindElem1 = (WcGrGraphElement)checkEdge.QHoortBijKindNode.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (kindElem1 is WcGrGraphNode, "WG_GR_G_CONCONGRI_EK1NTNOD");
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindCluster == null, "WG_GR_G_CONCONGRI_EK1CLSNUL");
              if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
              {
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)kindElem1).ZitInCluster != null, "WG_GR_G_CONCONGRI_EK1NODICLS11");
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)kindElem1).IndexInCluster != WcGrGraphNode.GEEN_INDEX_IN_CLUSTER, "WG_GR_G_CONCONGRI_EK1NODICLS21");
                inCluster = ((WcGrGraphNode)kindElem1).ZitInCluster;
              }
              else
              {
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)kindElem1).ZitInCluster == null, "WG_GR_G_CONCONGRI_EK1NODICLS12");
                nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)kindElem1).IndexInCluster == WcGrGraphNode.GEEN_INDEX_IN_CLUSTER, "WG_GR_G_CONCONGRI_EK1NODICLS22");
              }

              if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.SR_N)
              {
                nCheckErr += DhDbLog.LogCheckConditie (kindElem1.IsRoot, "WG_GR_G_CONCONGRI_EK1NODROOT1");
              }
              else
              {
                nCheckErr += DhDbLog.LogCheckConditie (!kindElem1.IsRoot, "WG_GR_G_CONCONGRI_EK1NODROOT2");
              }

              inNode = kindElem1 as WcGrGraphNode;
              break;


            case WcGrGraphEdge.eWcGrEdgeType.N_C:      // Kind wijst naar een Cluster
            case WcGrGraphEdge.eWcGrEdgeType.C_C:
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindNode    != null, "WG_GR_G_CONCONGRI_EK2NODNUL");
              WcGrGraphElement kindElem2 = (WcGrGraphElement)checkEdge.QHoortBijKindNode.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (kindElem2 is WcGrGraphNode, "WG_GR_G_CONCONGRI_EK2NTNOD");
              nCheckErr += DhDbLog.LogCheckConditie (!kindElem2.IsRoot, "WG_GR_G_CONCONGRI_EK2NODROOT");
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindCluster != null, "WG_GR_G_CONCONGRI_EK2CLSNUL");
              WcGrGraphElement kindClusterElem2 = (WcGrGraphElement)checkEdge.QHoortBijKindCluster.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (kindClusterElem2 is WcGrGraphCluster, "WG_GR_G_CONCONGRI_EK2NTCLS1");
              nCheckErr += DhDbLog.LogCheckConditie (!kindClusterElem2.IsRoot             , "WG_GR_G_CONCONGRI_EL2CLSROOT");
              nCheckErr += DhDbLog.LogCheckConditie (((WcGrGraphNode)kindElem2).ZitInCluster != null, "WG_GR_G_CONCONGRI_EK2NODICLS");
              WcGrGraphCluster         rinCluster = ((WcGrGraphNode)kindElem2).ZitInCluster;
              nCheckErr += DhDbLog.LogCheckConditie ((Object)kindClusterElem2 == (Object)rinCluster, "WG_GR_G_CONCONGRI_EK2SAMECLS"); // lint !e1720 - waarschuwing afdrukken, niet forceren

              inCluster = rinCluster;
              inNode = kindElem2 as WcGrGraphNode;
              break;


            case WcGrGraphEdge.eWcGrEdgeType.SR_C:     // Kind is een Cluster, Ouder is SR
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindNode    == null, "WG_GR_G_CONCONGRI_EK3NODNUL");
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindCluster != null, "WG_GR_G_CONCONGRI_EK3CLSNUL");
              WcGrGraphElement waarCluster = (WcGrGraphElement)checkEdge.QHoortBijKindCluster.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (waarCluster is WcGrGraphCluster, "WG_GR_G_CONCONGRI_EK3NTCLS1");
              nCheckErr += DhDbLog.LogCheckConditie (waarCluster.IsRoot              , "WG_GR_G_CONCONGRI_EK3CLSROOT");
              inCluster = waarCluster as WcGrGraphCluster;
              break;


            case WcGrGraphEdge.eWcGrEdgeType.N_SL:     // Kind is SL
            case WcGrGraphEdge.eWcGrEdgeType.C_SL:
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindNode    != null, "WG_GR_G_CONCONGRI_EK4NODNUL");
              WcGrGraphElement kindElem4 = (WcGrGraphElement)checkEdge.QHoortBijKindNode.QHead.Data;
              nCheckErr += DhDbLog.LogCheckConditie (kindElem4 is WcGrGraphSentinelNode, "WG_GR_G_CONCONGRI_EK4NTSNOD");
              nCheckErr += DhDbLog.LogCheckConditie ((Object)kindElem4 == (Object)SuperLeaf, "WG_GR_G_CONCONGRI_EK4NTSL"); // lint !e1720 - waarschuwing afdrukken, niet forceren
              nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijKindCluster == null, "WG_GR_G_CONCONGRI_EK4CLSNUL");
              break;


            default:
              DhDbLog.LogAssert (false, "WG_GR_G_CONCONGRI_SWEDGTYPK");
              break;
          }


          if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C)
          {
            // Edge binnen een Cluster
            nCheckErr += DhDbLog.LogCheckConditie (IsGecondenseerd, "WG_GR_G_CONCONGRI_CONDENS");
            nCheckErr += DhDbLog.LogCheckConditie (!checkEdge.IsKoppelEdge, "WG_GR_G_CONCONGRI_CLSKOPPEDG");
            nCheckErr += DhDbLog.LogCheckConditie ((Object)outCluster == (Object)inCluster, "WG_GR_G_CONCONGRI_CLSTREDGE1");

            if (outNode != null && inNode != null)
            {
              bool                 bepLus         = checkEdge.HeeftMarkering (WcGrGraphEdge.eWcGrEdgeMark.BepalendeLus);
              bool                 lus            = !bepLus && checkEdge.HeeftMarkering (WcGrGraphEdge.eWcGrEdgeMark.Lus);

              if (bepLus || lus)
              {
                nCheckErr += DhDbLog.LogCheckConditie (inNode.IndexInCluster                               < outNode.IndexInCluster                               , "WG_GR_G_CONCONGRI_CLSSORT1");
                nCheckErr += DhDbLog.LogCheckConditie (inNode  .HeeftMarkering (WcGrGraphElement.eWcGrElementMark.LusKind)          , "WG_GR_G_CONCONGRI_CLSNLUSK");
                nCheckErr += DhDbLog.LogCheckConditie (outNode .HeeftMarkering (WcGrGraphElement.eWcGrElementMark.LusOuder)         , "WG_GR_G_CONCONGRI_CLSNLUSO");

                if (bepLus)
                {
                  nCheckErr += DhDbLog.LogCheckConditie (outNode.HeeftMarkering (WcGrGraphElement.eWcGrElementMark.BepalendeLusOuder) , "WG_GR_G_CONCONGRI_CLSNBLUSO");
                  nCheckErr += DhDbLog.LogCheckConditie (checkEdge.HeeftMarkering (WcGrGraphEdge.eWcGrEdgeMark.Lus)                         , "WG_GR_G_CONCONGRI_CLSELUS");
                }
              }
              else
              {
                nCheckErr += DhDbLog.LogCheckConditie (inNode.IndexInCluster                               > outNode.IndexInCluster                               , "WG_GR_G_CONCONGRI_CLSSORT2");
              }
            }

            WcGrGraphElement oMicro = checkEdge.GeefOuderElementMicro ();
            WcGrGraphElement kMicro = checkEdge.GeefKindElementMicro ();

            nCheckErr += DhDbLog.LogCheckConditie (oMicro.TopSortNr == 0, "WG_GR_G_CONCONGRI_CEDGTSNROUDR");
            nCheckErr += DhDbLog.LogCheckConditie (kMicro.TopSortNr == 0, "WG_GR_G_CONCONGRI_CEDGTSNRKIND");
          }
          else
          {
            // Edge buiten een Cluster
            nCheckErr += DhDbLog.LogCheckConditie (checkEdge.QHoortBijClusterIntern == null, "WG_GR_G_CONCONGRI_CLSTREDGE2");
            nCheckErr += DhDbLog.LogCheckConditie (!checkEdge.HeeftMarkering (WcGrGraphEdge.eWcGrEdgeMark.Lus | WcGrGraphEdge.eWcGrEdgeMark.BepalendeLus), "WG_GR_G_CONCONGRI_WRMCLSEDG");

            if (IsGecondenseerd)
            {
              WcGrGraphElement oMacro = checkEdge.GeefOuderElementMacro ();
              WcGrGraphElement kMacro = checkEdge.GeefKindElementMacro ();

              nCheckErr += DhDbLog.LogCheckConditie (oMacro.TopSortNr != 0, "WG_GR_G_CONCONGRI_EDGTSNROUDR");
              nCheckErr += DhDbLog.LogCheckConditie (kMacro.TopSortNr != 0, "WG_GR_G_CONCONGRI_EDGTSNRKIND");
              nCheckErr += DhDbLog.LogCheckConditie (oMacro.TopSortNr > kMacro.TopSortNr, "WG_GR_G_CONCONGRI_EDGTSNRBOTH");
            }
          }

          if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_C)
          {
            // Cluster-verbinding, tussen verschillende Clusters.
            nCheckErr += DhDbLog.LogCheckConditie (outCluster != inCluster, "WG_GR_G_CONCONGRI_CCEDG");
          }

          if (outNode != null)
          {
            if (checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_N || checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_C)
            {
              // Alleen vanuit ClusterExitNodes tussen Clusters verbinden.

              nCheckErr += DhDbLog.LogCheckConditie (outNode.HeeftMarkering (WcGrGraphElement.eWcGrElementMark.ClusterExitNode), "WG_GR_G_CONCONGRI_OUDRCLXTN");
            }
          }


          WcGrDeelGraph            iOuderDeelGraph = null;
          WcGrDeelGraph            iKindDeelGraph = null;

          if (outNode == null)
          {
            if (outCluster != null)
            {
              iOuderDeelGraph = outCluster.DeelGraph;
            }
          }
          else
          {
            iOuderDeelGraph = outNode.DeelGraph;

            if (outCluster != null)
            {
              nCheckErr += DhDbLog.LogCheckConditie (iOuderDeelGraph == outCluster.DeelGraph, "WG_GR_G_CONCONGRI_OUDRDGDG");
            }
          }

          if (!IsGecondenseerd || checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.SR_N || checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.SR_C)
          {
            nCheckErr += DhDbLog.LogCheckConditie (iOuderDeelGraph == null, "WG_GR_G_CONCONGRI_OUDRDGNULL1");
          }
          else
          {
            nCheckErr += DhDbLog.LogCheckConditie (iOuderDeelGraph != null, "WG_GR_G_CONCONGRI_OUDRDGNULL2");
          }


          if (inNode == null)
          {
            if (inCluster != null)
            {
              iKindDeelGraph = inCluster.DeelGraph;
            }
          }
          else
          {
            iKindDeelGraph = inNode.DeelGraph;

            if (inCluster != null)
            {
              nCheckErr += DhDbLog.LogCheckConditie (iKindDeelGraph == inCluster.DeelGraph, "WG_GR_G_CONCONGRI_KINDDGDG");
            }
          }

          if (!IsGecondenseerd || checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.N_SL || checkEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C_SL)
          {
            nCheckErr += DhDbLog.LogCheckConditie (iKindDeelGraph == null, "WG_GR_G_CONCONGRI_KINDDGNULL1");
          }
          else
          {
            nCheckErr += DhDbLog.LogCheckConditie (iKindDeelGraph != null, "WG_GR_G_CONCONGRI_KINDDGNULL2");
          }

          if (iOuderDeelGraph != null && iKindDeelGraph != null)
          {
            nCheckErr += DhDbLog.LogCheckConditie (iOuderDeelGraph == iKindDeelGraph, "WG_GR_G_CONCONGRI_EDGEDGDG");
          }
        }
      }


      nCheckErr += DhDbLog.LogCheckConditie (nEdge == AantEdges, "WG_GR_G_CONCONGRI_NEDGES");
      nCheckErr += DhDbLog.LogCheckConditie (nEdgeGat == EdgeFreeList.Count, "WG_GR_G_CONCONGRI_NEDGEGAT");


      if (IsGecondenseerd)
      {
        if (AantDeelGraphs == 0)
        {
          nCheckErr += DhDbLog.LogCheckConditie (AantNodes == 0, "WG_GR_G_CONCONGRI_DGNNODES");
          nCheckErr += DhDbLog.LogCheckConditie (DeelGraphList.Count == 0, "WG_GR_G_CONCONGRI_DGRNLST");
        }
        else
        {
          HashSet<WcGrGraphElement>             reachableSet = new HashSet<WcGrGraphElement> ();

          for (int nId = 0; nId < DeelGraphList.Count; nId++)
          {
            WcGrDeelGraph       loopDG = DeelGraphList[nId];

            if (loopDG == null)
            {
              nDeelGraphGat++;
            }
            else
            {
              nDeelGraph++;

              nCheckErr += DhDbLog.LogCheckConditie (loopDG.DeelGraphId == nId, "WG_GR_G_CONCONGRI_DGPLEK");

              nCheckErr0 = nCheckErr;
              nCheckErr += DhDbLog.LogCheckConditie (loopDG.ElmMetMaxTopSortNr != null, "WG_GR_G_CONCONGRI_DGHI0");
              nCheckErr += DhDbLog.LogCheckConditie (loopDG.ElmMetMinTopSortNr != null, "WG_GR_G_CONCONGRI_DGLO0");

              int                 cnt = 0;

              if (nCheckErr0 == nCheckErr)
              {
                nCheckErr += DhDbLog.LogCheckConditie (loopDG.ElmMetMaxTopSortNr.TopSortNr >= loopDG.ElmMetMinTopSortNr.TopSortNr, "WG_GR_G_CONCONGRI_DGTSORDR");
                nCheckErr += DhDbLog.LogCheckConditie (loopDG.ElmMetMaxTopSortNr.IsRoot, "WG_GR_G_CONCONGRI_DGMAXRT");
                nCheckErr += DhDbLog.LogCheckConditie (loopDG.ElmMetMinTopSortNr.IsLeaf, "WG_GR_G_CONCONGRI_DGMINLV");
              }

              if (nCheckErr0 == nCheckErr)
              {
                WcGrGraphElement     iptr = loopDG.ElmMetMaxTopSortNr;

                while (true)
                {
                  if (iptr.DeelGraph == null)
                  {
                    nCheckErr += DhDbLog.LogCheckConditie (false, "WG_GR_G_CONCONGRI_DGELMDG1");
                    break;
                  }

                  if ((Object)iptr.DeelGraph != (Object)loopDG)
                  {
                    nCheckErr += DhDbLog.LogCheckConditie (false, "WG_GR_G_CONCONGRI_DGELMDG2");
                    break;
                  }

                  cnt++;

                  if ((Object)iptr == (Object)loopDG.ElmMetMinTopSortNr) break;

                  iptr = iptr.TopSort2Leaf;

                  if (iptr == null)
                  {
                    nCheckErr += DhDbLog.LogCheckConditie (false, "WG_GR_G_CONCONGRI_DGPTRNLL");
                    break;
                  }
                }
              }


              if (nCheckErr0 == nCheckErr)
              { 
                MaakDeelGraphInHashSet (loopDG.ElmMetMaxTopSortNr, reachableSet);

                nCheckErr += DhDbLog.LogCheckConditie (cnt == reachableSet.Count, "WG_GR_G_CONCONGRI_DGELMTEL1");

                WcGrGraphElement         iptr = loopDG.ElmMetMaxTopSortNr;

                while (true)
                {
                  bool             foundremove = reachableSet.Remove (iptr);

                  nCheckErr += DhDbLog.LogCheckConditie (foundremove, "WG_GR_G_CONCONGRI_DGELMINTS");

                  if ((Object)iptr == (Object)loopDG.ElmMetMinTopSortNr) break;
                  iptr = iptr.TopSort2Leaf;
                }

                nCheckErr += DhDbLog.LogCheckConditie (reachableSet.Count == 0, "WG_GR_G_CONCONGRI_DGELMTEL2");

                reachableSet.Clear ();
              }
            }
          }

          nCheckErr += DhDbLog.LogCheckConditie (nDeelGraph == AantDeelGraphs, "WG_GR_G_CONCONGRI_NDLGRP");
          nCheckErr += DhDbLog.LogCheckConditie (nDeelGraphGat == DeelGraphFreeList.Count, "WG_GR_G_CONCONGRI_NDLGRPGAT");
        }
      }


      if (actieveCheckSes)
      {
        string           tag2Log = Sessie.ApplicatieSessieIdStr;
        int              nEvError = 0;
        int              nInv = 0;

        WcGrGraphInstantie[] gIs;
        if (gi == null)
        {
          gIs = Sessie.GraphInstanties;
        }
        else
        {
          gIs = new WcGrGraphInstantie[1];
          gIs[0] = gi;

          tag2Log += gi.Id;
        }

        for (int checkElId = 0; checkElId < ElementList.Count; checkElId++)
        {
          WcGrGraphElement            checkElem = ElementList[checkElId];

          if (checkElem != null)
          {
            foreach (WcGrGraphInstantie checkGI in gIs)
            {
              nCheckErr += DhDbLog.LogCheckConditie (checkGI.ElementStatusRow[checkElId].NextGraphInstantieIndex == cPropNextIndex_NietInWerk, "WG_GR_G_CONCONGRI_NEXTUSED");

              // Elementen die niet naar Node verwijzen moeten een Neutrale status hebben & geen markeringen ingesteld hebben
              if (!(checkElem is WcGrGraphNode))
              {
                nCheckErr += DhDbLog.LogCheckConditie (checkGI.ElementStatusRow[checkElId].IsNeutraal, "WG_GR_G_CONCONGRI_NTNEUTRL");

                if (!(checkElem is WcGrGraphCluster))
                {
                  nCheckErr += DhDbLog.LogCheckConditie (checkGI.ElementStatusRow[checkElId].MarkeringIsGelijk (sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.Geen), "WG_GR_G_CONCONGRI_MARKUSED");
                }
              }
              else
              {
                sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark checkMark;

                if (checkGI.ElementStatusRow[checkElId].HeeftMarkering (sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid))
                {
                  nInv++;
                  checkMark = sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid;
                }
                else
                {
                  checkMark = sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.Geen;
                }

                nCheckErr += DhDbLog.LogCheckConditie (checkGI.ElementStatusRow[checkElId].MarkeringIsGelijk (checkMark), "WG_GR_G_CONCONGRI_NODSTTMRK");


                if (checkElem is WcGrGraphNode)
                {
                  WcGrGraphNode             checkNode = (WcGrGraphNode)checkElem;
                  EvalueerCheckNode (checkNode, checkGI, Sessie, ref nEvError);
                }
              }
            }
          }
        }

        nCheckErr += DhDbLog.LogCheckConditie (Sessie.GraphInstantieWerkLijsten.Length >= ElementList.Count, "WG_GR_G_CONCONGRI_SESLNGIWL");
        nCheckErr += DhDbLog.LogCheckConditie (Sessie.DeelGraphWorkListIndexRow.Length >= DeelGraphList.Count, "WG_GR_G_CONCONGRI_SESLNDGWLI");
        nCheckErr += DhDbLog.LogCheckConditie (Sessie.DeelGraphWorkListIndexRow.Length == Sessie.DeelGraphWorkList.Length, "WG_GR_G_CONCONGRI_SESLNDGWL");
        nCheckErr += DhDbLog.LogCheckConditie (Sessie.AantalDeelGraphsInWorkList == 0, "WG_GR_G_CONCONGRI_SESNDGIWL");

        {
          int               cnt1 = 0;

          foreach (ushort giWaarde in Sessie.GraphInstantieWerkLijsten)
          {
            if (giWaarde != cPropInstantieId_WerkLijstLeeg)
            {
              cnt1++;
            }
          }

          nCheckErr += DhDbLog.LogCheckConditie (cnt1 == 0, "WG_GR_G_CONCONGRI_SESGIWRKLST");
        }
        
        {
          int               cnt1 = 0;

          foreach (ushort dgIndex in Sessie.DeelGraphWorkListIndexRow)
          {
            if (dgIndex != 0)
            {
              cnt1++;
            }
          }

          nCheckErr += DhDbLog.LogCheckConditie (cnt1 == 0, "WG_GR_G_CONCONGRI_SESDGWRKLSTI");
        }

        {
          int               cnt1 = 0;

          foreach (WcGrSessie.sWcGrDeelGraphPropagatieData dgWaarde in Sessie.DeelGraphWorkList)
          {
            if (!dgWaarde.IsNeutraal ())
            {
              cnt1++;
            }
          }

          nCheckErr += DhDbLog.LogCheckConditie (cnt1 == 0, "WG_GR_G_CONCONGRI_SESDGWRKLST");
        }

        DhDbLog.LogTrace ("WG_GR_G_CONCONGRI_RPREVLCH", DhDbLogSeverity.Debug16, tag2Log,
                          "#EvalCheckNode-errors=" + nEvError + ",#NodeMetInvalidWaarde=" + nInv);

        nCheckErr += nEvError;
      }


      DhDbLog.LogTrace ("WG_GR_G_CONCONGRI_RPRTALG", DhDbLogSeverity.Debug16, ApplicatieGraphIdStr, 
                        "Controle Graph, rapportage, [" + Tag + "]" +
                        ", #Node=" + nNode + 
                        ", #ElemGat=" + nElemGat + 
                        ", #ClusterTussenNodes=" + nClusterTussenNodes + 
                        ", #Cluster=" + nCluster + 
                        ", #RingCluster=" + nRingCluster + 
                        ", #ClusterGat=" + nClusterGat + 
                        ", #Edge=" + nEdge + 
                        ", #EdgeGat=" + nEdgeGat + 
                        ", #DeelGraph=" + nDeelGraph + 
                        ", #DeelgraphGat=" + nDeelGraphGat );
      DhDbLog.LogTrace ("WG_GR_G_CONCONGRI_EIND", DhDbLogSeverity.Debug16, ApplicatieGraphIdStr, "Controle Graph, einde, [" + Tag + "], #Error=" + nCheckErr);

      if (GeefExceptionBijFouten && nCheckErr != 0)
      {
        throw new DhDbException ("WG_GR_G_CONCONGRI_NERROR", DhDbLogSeverity.Error, ApplicatieGraphIdStr, "Bij controleren consistentie van Graph fouten gevonden: #" + nCheckErr,
                                 (Exception)null);
      }

      return nCheckErr;
    }

  }
}
