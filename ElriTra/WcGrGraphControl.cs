/*
 * Checks one graph node for consistency in a graph instance and session, and evaluates the choices
 * of one pivot input across a hyperplane. Cached results are read from a node's cold cache through
 * a mixed-radix index, and everything else is evaluated by the application layer. Results are
 * stored per choice in the pivot's group info, groups are split with MaakSubGroepen, and
 * HerOrdenGroepen then moves groups of size 1 behind the groups that still need evaluation. The
 * Bereken* helpers build the cache indexes by treating input 0 as the least significant digit. The
 * trace-level and consistency-check properties log each change of value.
 */
using DorviNo;
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Threading;

namespace ElriTra
{
   public partial class WcGrGraph
   {
      /// <summary>
      /// Trace level that controls logging of evaluation info; 0 turns it off, which
      /// LoggenEvalInfoIsActief relies on.
      /// </summary>
      public DhDbLogSeverity TraceLevelVoorLoggenEvalInfo
      {
         get { return mTraceLevelVoorLoggenEvalInfo; }
         set
         {
            try
            {
               // Accepted values are 0 or WarningLaag through WarningLaag+5 inclusive; any other
               // value is reported through LogAssert.
               DhDbLog.LogAssert(value >= DhDbLogSeverity.WarningLaag && value <= DhDbLogSeverity.WarningLaag + 5 || value == 0, "WG_GR_G_TRLVVLEI_LOGSEV");
               // A change is logged, with the old and new level, only when the value actually
               // differs; setting the same level again is silent.
               if (value != mTraceLevelVoorLoggenEvalInfo)
               {
                  DhDbLog.LogTrace("WG_GR_G_TRLVVLEI_WIJZIG", DhDbLogSeverity.WarningLaag, ApplicatieGraphIdStr, "TraceLevelVoorLoggenEvalInfo wijzigt van " + mTraceLevelVoorLoggenEvalInfo.ToString() + " naar " + value.ToString());
                  mTraceLevelVoorLoggenEvalInfo = value;
               }
            }
            catch (Exception ex)
            {
               // Any exception raised during validation, logging or assignment is rethrown wrapped
               // in a DhDbException with Emergency severity.
               throw new DhDbException("WG_GR_G_TRLVVLEI_EXCEP", DhDbLogSeverity.Emergency, ApplicatieGraphIdStr, "Set-property TraceLevelVoorLoggenEvalInfo faalt", ex);
            }
         }
      }
      /// <summary>
      /// True only when a nonzero level is set and it does not exceed the global
      /// DhDbLog.CurTraceLevel. For example, level WarningLaag+2 is active while CurTraceLevel is
      /// WarningLaag+3, but not while it is WarningLaag+1.
      /// </summary>
      private bool LoggenEvalInfoIsActief { get { return (mTraceLevelVoorLoggenEvalInfo != 0 && mTraceLevelVoorLoggenEvalInfo <= DhDbLog.CurTraceLevel); } }

      public bool NaMutatiesConsistentieControleren
      {
         get { return mNaMutatiesConsistentieControleren; }
         set
         {
            // Only a real change is logged and stored, so repeated sets with the same value leave
            // no trace entries.
            if (value != mNaMutatiesConsistentieControleren)
            {
               // wijziging
               DhDbLog.LogTrace("WG_GR_G_NMUTCOCO_WIJZIG", DhDbLogSeverity.WarningLaag, ApplicatieGraphIdStr, "NaMutatiesConsistentieControleren gewijzigd naar " + value);
               mNaMutatiesConsistentieControleren = value;
            }
         }
      }
      private void MaakAlleUndoBuffersInMijnSessiesLeeg()
      {
         // Sets and the whole loop are skipped when their active-session count is 0. Within a set
         // that has active sessions, every session in SessieList is visited, and only undo buffers
         // that are not null are cleared.
         if (AantalActieveSessies != 0) { foreach (var SessieSet in SessieSetList) { if (SessieSet.AantalActieveSessies != 0) { foreach (var Sessie in SessieSet.SessieList) { if (Sessie.UndoBuffer != null) Sessie.UndoBuffer.Clear(); } } } }
      }

      /// <summary>
      /// Builds a short flag marker: " Wt" when the value changed and " Wf" otherwise.
      /// </summary>
      private static string WaardeIsGewijzigdStr(bool WaardeIsGewijzigd)
      {
         string Resultaat = " W";
         if (WaardeIsGewijzigd)
         {
            Resultaat += "t";
         }
         else
         {
            Resultaat += "f";
         }
         return Resultaat;
      }

      // POGING TOT CONSISTENCY-CONTROLE

      private void EvalueerCheckNode(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, ref int AantalError)
      {
         // Controleer de meest relevante zaken t.a.v. consistency van deze Node in deze GraphInstantie voor deze Sessie
         // Opmerking: Het is wellicht zinvoller vooraf waarden door te vullen in een gegevensbuffer en een Node dan pas te evalueren

         string bericht = "Node " + Node.GeefNodeIdStr(Sessie, GraphInstantie);

         // A null list is treated further down as a root node; a non-null list must belong to a
         // non-root node.
         var OuderNodeWaardenList = BepaalOuderNodeWaarden(Node, GraphInstantie, Sessie);

         var ApplNode = Node.ApplicNode;
         var ElementRow = GraphInstantie.ElementStatusRow[Node.GraphElementId];
         var Typologie = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantie.Id].Typologie;
         // KeuzeIndex is the element's current value; 255 marks an undetermined value throughout
         // this method.
         var KeuzeIndex = ElementRow.GetWaarde(Node.GraphNodeExtensie);
         // Bitmask of the values still allowed for this element, with bit n standing for choice n.
         var MogelijkeWaarden = ElementRow.GetMogelijkeWaarden(Node.GraphNodeExtensie);
         bool IsWaardeInvalid = ElementRow.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);

         // The stored state is validated only for active sessions; inactive sessions must carry
         // the group-of-1 marker and no invalid mark, as checked in the else branch.
         if (Sessie.IsActief)
         {
            // An active node must hold a real mask, so neither the group-of-1 marker nor an empty
            // mask is accepted. The return value of each LogCheckConditie is added to the error
            // count.
            AantalError += DhDbLog.LogCheckConditie(MogelijkeWaarden != MOGELIJKE_WAARDEN_GROEP_VAN_1, "WG_GR_G_EVALCHKN_MOGWRDU1");

            AantalError += DhDbLog.LogCheckConditie(MogelijkeWaarden != (uint)0, "WG_GR_G_EVALCHKN_MOGWRD01");

            var WaardeIsOnbepaald = (KeuzeIndex == 255);

            if (WaardeIsOnbepaald)
            {
               DhDbLog.LogError("WG_GR_G_EVALCHKN_WRDONBP", DhDbLogSeverity.Emergency, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, bericht + " in actieve Sessie heeft onbepaalde waarde");
               AantalError++;
            }
            else if (ApplNode is WcGrKeuzeNode)
            {
               // The chosen value must be a live bit in MogelijkeWaardenTotaal. For example,
               // KeuzeIndex 3 tests mask 0x8, so with a total of 0x5 the result is 0 and a
               // dead-option error is logged.
               if ((((int)1 << KeuzeIndex) & Node.MogelijkeWaardenTotaal) == 0)
               {
                  DhDbLog.LogError("WG_GR_G_EVALCHKN_DODKNOPT", DhDbLogSeverity.Emergency, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, bericht + " heeft dode optie als waarde " + KeuzeIndex + ", levend=" + Node.MogelijkeWaardenTotaal.ToString("X"));
                  AantalError++;
               }
            }
            else if (ApplNode is WcGrSetNode)
            {
               // A total equal to the group-of-1 marker is not a real set mask, so the SetNode
               // liveness test is skipped for it.
               if (Node.MogelijkeWaardenTotaal != MOGELIJKE_WAARDEN_GROEP_VAN_1)
               {
                  var ThisSetNode = (WcGrSetNode)ApplNode;
                  try
                  {
                     // For SetNodes, liveness is decided by the node's own IsKeuzeMogelijk against
                     // the set mask, not by a single bit test.
                     if (!ThisSetNode.IsKeuzeMogelijk(KeuzeIndex, Node.MogelijkeWaardenTotaal))
                     {
                        DhDbLog.LogError("WG_GR_G_EVALCHKN_DODSNOPT", DhDbLogSeverity.Emergency, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, "SetNode " + bericht + " heeft waarde " + KeuzeIndex + " die niet past in de levende Sets " + Node.MogelijkeWaardenTotaal.ToString("X"));
                        AantalError++;
                     }
                  }
                  catch (Exception ex)
                  {
                     AantalError++;
                     // The exception object is built but not thrown, so the error count is raised
                     // and the checks go on with the next rule.
                     new DhDbException("WG_GR_G_EVALCHKN_SNISKZMOG1", DhDbLogSeverity.Emergency, ApplicatieGraphIdStr, "SetNode " + Node.GeefNodeIdStr() + " crasht in call naar IsKeuzeMogelijk, Waarde=" + KeuzeIndex + ",MogelijkeSets=" + Node.MogelijkeWaardenTotaal.ToString("X"), ex);
                  }
               }
            }
            else
            {
               // Mogelijk is dit een Rechtstreeks koppel-node. Hij kent geen Choices
               DhDbLog.LogAssert(false, "WG_GR_G_EVALCHKN_APLNODTP1");
            }

            // Second pass: the value is checked against this element's own allowed mask rather
            // than the node-wide live total.
            if (ApplNode is WcGrKeuzeNode)
            {
               var ThisKeuzeNode = (WcGrKeuzeNode)ApplNode;
               // The element mask may not contain bits outside the node's full choice range, so
               // MogelijkeWaarden & ~AlleMogelijkeKeuzes must be 0.
               AantalError += DhDbLog.LogCheckConditie((MogelijkeWaarden & ~ThisKeuzeNode.AlleMogelijkeKeuzes) == 0, "WG_GR_G_EVALCHK_MOGWRDBITS1");

               // Values marked invalid or undetermined are not tested against the mask; an
               // undetermined value is already counted above.
               if ((!IsWaardeInvalid) && (KeuzeIndex != 255))
               {
                  var BitMask = (uint)1 << KeuzeIndex;
                  if ((MogelijkeWaarden & BitMask) == 0)
                  {
                     DhDbLog.LogError("WG_GR_G_EVALCHKN_KNWRDERR", DhDbLogSeverity.Emergency, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, bericht + " heeft foute waarde " + KeuzeIndex + ", toegestaan=" + MogelijkeWaarden.ToString());
                     AantalError++;
                  }
               }
            }
            else if (ApplNode is WcGrSetNode)
            {
               var MogelijkeSets = MogelijkeWaarden;
               var ThisSetNode = (WcGrSetNode)ApplNode;
               // Same rule for SetNodes: no set bits beyond AlleMogelijkeSets.
               AantalError += DhDbLog.LogCheckConditie((MogelijkeSets & ~ThisSetNode.AlleMogelijkeSets) == 0, "WG_GR_G_EVALCHK_MOGSETBITS1");

               if ((!IsWaardeInvalid) && (KeuzeIndex != 255))
               {
                  try
                  {
                     if (!ThisSetNode.IsKeuzeMogelijk(KeuzeIndex, MogelijkeSets))
                     {
                        DhDbLog.LogError("WG_GR_G_EVALCHKN_SNWRDERR", DhDbLogSeverity.Emergency, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, bericht + " heeft foute waarde " + KeuzeIndex + ", toegestane sets=" + MogelijkeSets.ToString());
                        AantalError++;
                     }
                  }
                  catch (Exception ex)
                  {
                     AantalError++;
                     new DhDbException("WG_GR_G_EVALCHKN_SNISKZMOG2", DhDbLogSeverity.Emergency, ApplicatieGraphIdStr, "SetNode " + Node.GeefNodeIdStr() + " crasht in call naar IsKeuzeMogelijk, Waarde=" + KeuzeIndex + ",MogelijkeSets=" + MogelijkeSets.ToString("X"), ex);
                  }
               }
            }
            else
            {
               // Mogelijk is dit een Rechtstreeks koppel-node. Hij kent geen Choices
               DhDbLog.LogAssert(false, "WG_GR_G_EVALCHKN_APLNODTP2");
            }

         }
         else
         {
            // Inactive session: the element must not be marked invalid, and its mask must equal
            // the group-of-1 marker.
            AantalError += DhDbLog.LogCheckConditie(!IsWaardeInvalid, "WG_GR_G_EVALCHKN_ISWRDINVAL");
            AantalError += DhDbLog.LogCheckConditie(MogelijkeWaarden == MOGELIJKE_WAARDEN_GROEP_VAN_1, "WG_GR_G_EVALCHKN_ISMOGWRDU");
         }

         // Parent checks: the allowed mask is recomputed from the parent values and compared with
         // the stored mask.
         if (Sessie.IsActief)
         {
            var OuderHeeftBepaaldeWaarden = false;
            if (OuderNodeWaardenList != null)
            {
               // A parent list exists, so the node must not be a root.
               AantalError += DhDbLog.LogCheckConditie(!Node.IsRoot, "WG_GR_G_EVALCHKN_ROOT1");
               foreach (var dit in OuderNodeWaardenList)
               {
                  var Value = dit.Waarde;
                  // A parent with value 255 is undetermined and is counted as an error. The flag
                  // set here makes the method skip the recomputation below, which would otherwise
                  // run on unusable input.
                  if ((Value != null) && ((byte)Value == 255))
                  {
                     DhDbLog.LogError("WG_GR_G_EVALCHKN_WRDOUDROB", DhDbLogSeverity.Emergency, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id, bericht + " heeft ouder met onbepaalde waarde");
                     AantalError++;
                     OuderHeeftBepaaldeWaarden = true;
                  }
               }
            }
            else
            {
               // No parent list, so the node must be a root.
               AantalError += DhDbLog.LogCheckConditie(Node.IsRoot, "WG_GR_G_EVALCHKN_ROOT2");
            }

            if (!OuderHeeftBepaaldeWaarden)
            {
               if (ApplNode is WcGrKeuzeNode)
               {
                  var ThisKeuzeNode = (WcGrKeuzeNode)ApplNode;
                  try
                  {
                     // Recomputes the allowed choices from the parent values and the instance
                     // typology for comparison with the stored mask.
                     var MogelijkeKeuzes = ThisKeuzeNode.MogelijkeKeuzes(OuderNodeWaardenList, Typologie);
                     AantalError += DhDbLog.LogCheckConditie(MogelijkeKeuzes != MOGELIJKE_WAARDEN_GROEP_VAN_1, "WG_GR_G_EVALCHKN_MOGWRDU2");

                     AantalError += DhDbLog.LogCheckConditie(MogelijkeKeuzes != (uint)0, "WG_GR_G_EVALCHKN_MOGWRD02");
                     AantalError += DhDbLog.LogCheckConditie((MogelijkeKeuzes & ~ThisKeuzeNode.AlleMogelijkeKeuzes) == 0, "WG_GR_G_EVALCHK_MOGWRDBITS2");

                     // Bit 0 must be exclusive: either only bit 0 is set or only higher bits are.
                     // For example, 0x1 and 0x6 pass, while 0x7 sets both flags and fails the
                     // check.
                     bool b_OptieIsolatieConnected = (MogelijkeKeuzes & ~(uint)0x00000001) != 0;
                     bool b_OptieIsolatie = (MogelijkeKeuzes & (uint)0x00000001) != 0;

                     AantalError += DhDbLog.LogCheckConditie(b_OptieIsolatieConnected != b_OptieIsolatie, "WG_GR_G_EVALCHKN_KNOPTBOTS");

                     if (!IsWaardeInvalid)
                     {
                        // The recomputed mask is compared only for nodes outside a cluster, whose
                        // stored mask can be expected to match a plain recompute.
                        if (Node.ZitInCluster == null)
                        {
                           AantalError += DhDbLog.LogCheckConditie(MogelijkeWaarden == MogelijkeKeuzes, "WG_GR_G_EVALCHKN_CALCAFW1");
                        }
                     }

                  }
                  catch (Exception ex)
                  {
                     AantalError++;
                     // The parent input values are rendered as text so the exception can report
                     // the inputs that made MogelijkeKeuzes fail.
                     var Inputs = NodeInputWaardeListNaarString(OuderNodeWaardenList);
                     new DhDbException("WG_GR_G_EVALCHKN_KNMOGKZ", DhDbLogSeverity.Emergency, ApplicatieGraphIdStr, "KeuzeNode " + Node.GeefNodeIdStr() + " crasht in call naar MogelijkeKeuzes, Inputs=" + Inputs + ",Typologie=" + Typologie, ex);

                  }
               }
               else if (ApplNode is WcGrSetNode)
               {
                  var MogelijkeSets = MogelijkeWaarden;
                  var ThisSetNode = (WcGrSetNode)ApplNode;
                  try
                  {
                     // Same recomputation for a SetNode, producing a set mask from parents and
                     // typology.
                     var BerekendeSets = ThisSetNode.MogelijkeSets(OuderNodeWaardenList, Typologie);
                     AantalError += DhDbLog.LogCheckConditie(BerekendeSets != MOGELIJKE_WAARDEN_GROEP_VAN_1, "WG_GR_G_EVALCHKN_MOGSETU2");

                     AantalError += DhDbLog.LogCheckConditie(BerekendeSets != (uint)0, "WG_GR_G_EVALCHKN_MOGSET02");
                     AantalError += DhDbLog.LogCheckConditie((BerekendeSets & ~ThisSetNode.AlleMogelijkeSets) == 0, "WG_GR_G_EVALCHK_MOGSETBITS2");

                     bool b_OptieIsolatieConnected = (BerekendeSets & ~(uint)0x00000001) != 0;
                     bool b_OptieIsolatie = (BerekendeSets & (uint)0x00000001) != 0;

                     AantalError += DhDbLog.LogCheckConditie(b_OptieIsolatieConnected != b_OptieIsolatie, "WG_GR_G_EVALCHKN_SNOPTBOTS");

                     // SetNodes are expected never to sit in a cluster.
                     AantalError += DhDbLog.LogCheckConditie(Node.ZitInCluster == null, "WG_GR_G_EVALCHKN_SNINCLS");
                     if (!IsWaardeInvalid)
                     {
                        // For valid values the stored set mask must equal the recomputed one
                        // exactly.
                        AantalError += DhDbLog.LogCheckConditie(MogelijkeSets == BerekendeSets, "WG_GR_G_EVALCHKN_CALCAFW2");

                     }

                  }
                  catch (Exception ex)
                  {
                     AantalError++;
                     string Inputs = NodeInputWaardeListNaarString(OuderNodeWaardenList);
                     new DhDbException("WG_GR_G_EVALCHKN_SNMOGST", DhDbLogSeverity.Emergency, ApplicatieGraphIdStr, "SetNode " + Node.GeefNodeIdStr() + " crasht in call naar MogelijkeSets, Inputs=" + Inputs + ",Typologie=" + Typologie, ex);
                  }
               }
               else
               {
                  // Mogelijk is dit een Rechtstreeks koppel-node. Hij kent geen Choices
                  DhDbLog.LogAssert(false, "WG_GR_G_EVALCHKN_APLNODTP3");
               }
            }

         }
      }
      /// <summary>
      /// Evaluates, for one point of the other inputs, every still-ungrouped choice of the pivot
      /// input. It stores a mask per choice in PivotInputGroepenInfo and splits and reorders groups
      /// so that later points evaluate fewer choices. AantalEvals counts the evaluations that were
      /// requested.
      /// </summary>
      private void Verwerk1HypervlakPunt_MT(WcGrGraphNode Node, ulong InputCombinatieVanHypervlak,
                                            int PivotIndex, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
                                            byte Typologie, int TypologieIndex, byte NBits, eWcGrBronKoudeCache BronKoudeCache, byte OudeSkipOptie0VoorKc2Correctie,
                                            List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte[] InputKeuzeRow, bool[] KeuzeIsGroepMet1KeuzeRow,
                                            int ThreadNr, ulong PartTeller, long NrInPart,
                                            ref long AantalEvals)
      {
         // Aangeroepen vanuit WcGrSessie.EvalueerNode_MT. Stellen zelf ook onderdeel uit van de opzet van WcGrSessie.EvalueerNode_MT in relatie met multi-threading.
         // Deze routine evalueert 1 hypervlakpunt in een hypervlak waarin voor 1 dimensie alle punten worden geevalueerd en de anderen niet.
         // We zoeken de grenzen van gevonden groepen punten met zelfde waarden

         eWcGrKoudCacheDekking KoudCacheDekking;

         // Fills InputKeuzeRow and OuderNodeWaarden for this hyperplane point, can adjust
         // Typologie, and reports how far the cold cache covers this point.
         BepaalKeuzesInHypervlak(InputCombinatieVanHypervlak, InputGroepenInfoList, PivotIndex, TypologieIndex, BronKoudeCache, InputKeuzeRow, OuderNodeWaarden, ref Typologie, out KoudCacheDekking);

         int Prod = 0;
         int PivotProd = 0;

         // The cache base index and the pivot stride are needed only when some cache coverage
         // exists; otherwise both stay 0 and all choices are evaluated directly.
         if (KoudCacheDekking != 0)
         {
            BerekenProductVoorLezenKoudCacheMetPivot(Node, BronKoudeCache, InputGroepenInfoList, InputKeuzeRow, PivotIndex, out Prod, out PivotProd);
         }

         // Evalueer enkel keuze-groepen die voor minimaal een keuze nog moeten worden bepaald

         byte AantalGroepenBijBegin = PivotInputGroepenInfo.AantalGroepen;
         // The loop bound assumes groups with more than one choice sit at the front, which
         // HerOrdenGroepen arranges after each point. For example, 5 groups of which 2 are
         // singletons gives 3 groups to evaluate.
         byte EightBitGroepeNr = (byte)(AantalGroepenBijBegin - PivotInputGroepenInfo.AantalGroepenMet1Keuze);
         string InternalMsg = null;
         int GroepDelta = 0;
         string ExternalMsg = null;
         for (int GroepIndex = 0; GroepIndex < EightBitGroepeNr; GroepIndex++)
         {
            DhDbLog.LogAssert(PivotInputGroepenInfo.GroepsAantallenRow[GroepIndex] != 1, "WG_GR_G_VW1HYVLPT_NINGNEQ1");
            var StartIndex = PivotInputGroepenInfo.GroepStartIndexenRow[GroepIndex];
            // A group covers positions StartIndex through StartIndex+count-1 of
            // KeuzesGegroepeerdRow; a start of 4 with 3 choices gives StopIndex 6.
            var StopIndex = (byte)(StartIndex + PivotInputGroepenInfo.GroepsAantallenRow[GroepIndex] - 1);

            for (int GrIdx = StartIndex; GrIdx <= StopIndex; GrIdx++)
            {
               var CurKeuze = PivotInputGroepenInfo.KeuzesGegroepeerdRow[GrIdx];
               // Other threads can flag a choice as belonging to a group of one, so the flag is
               // read with Volatile.Read. A flagged choice gets the group-of-1 marker instead of
               // an evaluation.
               if (Volatile.Read(ref KeuzeIsGroepMet1KeuzeRow[CurKeuze]))
               {
                  PivotInputGroepenInfo.MogelijkeWaardenPerKeuzeRow[CurKeuze] = MOGELIJKE_WAARDEN_GROEP_VAN_1;
                  if (LOG_DETAILS_VAN_CACHING)
                  {
                     ExternalMsg = ExternalMsg + CurKeuze.ToString() + "|";
                     GroepDelta++;
                  }
                  // het punt valt in een groep van Type G1. Hoeft hier niet opnieuw te worden geevalueerd
               }
               else
               {
                  // Result comes from the cold cache when possible, otherwise from the application
                  // layer.
                  var EvalNodeResult = BepaalMogelijkeWaardenMetPivot(Node, PivotInputGroepenInfo, OuderNodeWaarden, BronKoudeCache, KoudCacheDekking, PivotIndex, TypologieIndex, NBits, OudeSkipOptie0VoorKc2Correctie, Prod, PivotProd, CurKeuze, ref Typologie);
                  PivotInputGroepenInfo.MogelijkeWaardenPerKeuzeRow[CurKeuze] = EvalNodeResult;
                  AantalEvals++;
               }
            }
            // Splits this group into subgroups of choices with equal masks, using the masks just
            // stored.
            MaakSubGroepen(PivotInputGroepenInfo, (byte)GroepIndex, StartIndex, StopIndex, KeuzeIsGroepMet1KeuzeRow, ref InternalMsg);
         } // for 
         // Must run after all groups are split, so that the next point's loop bound again covers
         // only the multi-choice groups.
         HerOrdenGroepen(PivotInputGroepenInfo, AantalGroepenBijBegin);

         if (LOG_DETAILS_VAN_CACHING)
         {
            if (AantalGroepenBijBegin != PivotInputGroepenInfo.AantalGroepen)
            {
               // Groups gained beyond those explained by externally flagged singletons are
               // reported as an internal delta.
               bool LoggenInternalDelta = !((AantalGroepenBijBegin + GroepDelta) == PivotInputGroepenInfo.AantalGroepen);
               string InternalDeltaMsg = null;
               if (LoggenInternalDelta)
               {
                  InternalDeltaMsg = ",Interne Delta";
               }
               if (GroepDelta != 0)
               {
                  ExternalMsg = ",G1-extern=|" + ExternalMsg;
               }
               if (InternalMsg != null)
               {
                  InternalMsg = ",G1-intern=|" + InternalMsg;
               }
               var Groepen = MaakGroepenString(PivotInputGroepenInfo);
               DhDbLog.LogTrace("WG_GR_G_VW1HYVLPNT_GROEPDELT", DhDbLogSeverity.WarningLaag, ApplicatieGraphIdStr, "GroepDelta: " + Node.GeefNodeIdStr() + ",pivot=" + PivotIndex + ",thread=" + ThreadNr + ",PartCnt=" + PartTeller + ",NrInPart=" + NrInPart.ToString("N0") + InternalDeltaMsg + InternalMsg + ExternalMsg + ",groepen=" + Groepen);
            }
         }
      }

      /// <summary>
      /// Returns the allowed-value mask for one pivot choice, read from the cold cache according to
      /// its source and coverage, or evaluated by the application layer. Typologie is passed by ref
      /// because the direct evaluation path can change it.
      /// </summary>
      private uint BepaalMogelijkeWaardenMetPivot(WcGrGraphNode Node, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo,
                                              List<WcGrNodeInputWaarde> OuderNodeWaarden, eWcGrBronKoudeCache BronKoudeCache,
                                              eWcGrKoudCacheDekking KoudCacheDekking, int PivotIndex, int TypologieIndex, byte NBits, byte OudeSkipOptie0VoorKc2Correctie,
                                              int Prod, int PivotProd,
                                              byte CurKeuze, ref byte Typologie)
      {
         // Deze method evalueert 1 WcGrGraphNode en geeft de opgehaalde result terug
         // Opmerking: TypologieIndex is constant voor een call van WcGrSessie.EvalueerNode_MT

         uint EvalNodeResult = 0;
         var AnalyseerKeuzeOpLater = true;
         switch (BronKoudeCache)
         {
            case eWcGrBronKoudeCache.NieuweKC1:
               // The skipped choice 0 is removed from the digit. For example, CurKeuze 3 with a
               // correction of 1 reads slot Prod + PivotProd*2.
               byte Keuze = (byte)(CurKeuze - PivotInputGroepenInfo.SkipOuderKeuze0Correctie);
               // NieuweKC1 always reads from the cache, with no coverage test.
               EvalNodeResult = HaalOpUitEvalNodeKoudCache(Prod + (PivotProd * Keuze), Node.EvalNodeKoudCache, NBits);
               AnalyseerKeuzeOpLater = false; // De Evaluatie is opgehaald uit de KoudCache
               break;

            case eWcGrBronKoudeCache.OudeKC1:
               // Haal de evaluatie-result op uit KoudeCache
               if ((KoudCacheDekking == (eWcGrKoudCacheDekking.Keuze0 | eWcGrKoudCacheDekking.KeuzesGroterDan0)) || ((CurKeuze != 0) && (KoudCacheDekking == eWcGrKoudCacheDekking.KeuzesGroterDan0)))
               {
                  var OudeKeuze = (byte)(CurKeuze - PivotInputGroepenInfo.OudeSkipOuderKeuze0Correctie);
                  EvalNodeResult = HaalOpUitEvalNodeKoudCache(Prod + (PivotProd * OudeKeuze), Node.EvalNodeKoudCache, NBits);
                  AnalyseerKeuzeOpLater = false; // De Evaluatie is opgehaald uit de KoudCache
               }
               break;

            case eWcGrBronKoudeCache.OudeKC2:
               // Haal de evaluatie-result op uit KoudeCache
               if ((KoudCacheDekking == (eWcGrKoudCacheDekking.Keuze0 | eWcGrKoudCacheDekking.KeuzesGroterDan0)) || ((CurKeuze != 0) && (KoudCacheDekking == eWcGrKoudCacheDekking.KeuzesGroterDan0)))
               {
                  // This cache stores per group of choices, so the pivot choice is first mapped to
                  // its group number.
                  var GroepIndex = Node.GeefGroepBijKeuze(CurKeuze, PivotIndex, PivotInputGroepenInfo.OudeSkipOuderKeuze0Correctie);
                  byte[] KoudCache = Node.EvalNodeKoudCache;

                  // Entries are read with NBits minus the correction bits and then shifted back
                  // left. For example, a correction of 1 turns a stored 0b011 into 0b110,
                  // restoring the bit position that was left out.
                  var ResAsInt = HaalOpUitEvalNodeKoudCache(Prod + (PivotProd * GroepIndex), KoudCache, NBits - OudeSkipOptie0VoorKc2Correctie);
                  EvalNodeResult = (uint)ResAsInt << OudeSkipOptie0VoorKc2Correctie;
                  AnalyseerKeuzeOpLater = false; // De Evaluatie is opgehaald uit de KoudCache
               }
               break;

            // No cache source: AnalyseerKeuzeOpLater stays true and the choice is evaluated
            // directly.
            case eWcGrBronKoudeCache.Geen:
               break;
            default:
               DhDbLog.LogAssert(false, "WG_GR_G_BPLMWMPIV_BRONKDCACH");
               break;
         }

         if (AnalyseerKeuzeOpLater)
         {
            // Writes the pivot choice into the parent input values, and can adjust Typologie,
            // before the application layer evaluates the node.
            ZetEvalInputWaarde(CurKeuze, PivotInputGroepenInfo.AantalKeuzes, OuderNodeWaarden, PivotIndex, TypologieIndex, ref Typologie);
            EvalNodeResult = EvalueerNodeViaApplicatieLaag(Node, OuderNodeWaarden, Typologie);
         }
         return EvalNodeResult;
      }
      #region SorteerFuncties
      /// <summary>
      /// Swaps the start index and count of groups of size 1 in the front region with groups from
      /// the back region, so that groups needing evaluation come first. For example, counts
      /// [1,3,2,1] with 2 singletons become [2,3,1,1]. Only the start indexes and counts are
      /// swapped; KeuzesGegroepeerdRow stays as it is.
      /// </summary>
      private static void HerOrdenGroepen(WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo, byte AantalGroepenBijBegin)
      {
         // de GroepStartIndexRow en GroepsAantallenRow van PivotInputGroepenInfo wordt gereorganiseerd waarbij
         // de Groepen bij aanvang met Aantal=1 worden gewisseld met (laatste-Aantal) groepen met nog meer keuzen. De groepen met Aantal=1
         // hoeven niet meer te worden geevalueerd.
         //
         // Omdat groepen kunnen splitsen wordt eerst gecontroleerd of er nog groepen met Aantal=1 zijn en met die met meer waarden wordt gewisseld
         // Bij het wisselen is het mogelijk dat de met Aantal>1 voorop komen en er dan bij veel data relatief veel wordt gewisseld. Echter gebruikelijk zal zijn
         // dat met name aan het begin van een evaluatie het aantal groepen met 1 keuze relatief groot is, terwijl later slechts groepen met meer groepen extra
         // groepen met Aantal=1 opleveren
         //
         if (AantalGroepenBijBegin != PivotInputGroepenInfo.AantalGroepen)
         {
            // Er zijn meerdere groepen gevormd
            if (PivotInputGroepenInfo.AantalGroepenMet1Keuze != 0)
            {
               // Er zijn groepen erbij gekomen met Aantal=1
               if (PivotInputGroepenInfo.AantalGroepenMet1Keuze != PivotInputGroepenInfo.AantalGroepen)
               {
                  // Er zijn ook nog groepen met Aantal>1
                  byte DeelCnt = 0;
                  // Front region size equals the number of multi-choice groups; positions from
                  // here on should hold the singletons.
                  var GrensIndex = (byte)(PivotInputGroepenInfo.AantalGroepen - PivotInputGroepenInfo.AantalGroepenMet1Keuze);
                  var A1EvalGrpCnt = GrensIndex;
                  do
                  {
                     // The same DeelCnt is tested again after a swap, because the incoming group
                     // can itself have size 1.
                     if (PivotInputGroepenInfo.GroepsAantallenRow[DeelCnt] == 1)
                     {
                        // Start-Index en Aantal van de groep met Aantal=1 wisselen met die
                        // van de groep op positie A1EvalGrpCnt; deze positie wordt daarna opnieuw bekeken
                        byte Tmp = PivotInputGroepenInfo.GroepStartIndexenRow[DeelCnt];
                        PivotInputGroepenInfo.GroepStartIndexenRow[DeelCnt] = PivotInputGroepenInfo.GroepStartIndexenRow[A1EvalGrpCnt];
                        PivotInputGroepenInfo.GroepStartIndexenRow[A1EvalGrpCnt] = Tmp;

                        Tmp = PivotInputGroepenInfo.GroepsAantallenRow[DeelCnt];
                        PivotInputGroepenInfo.GroepsAantallenRow[DeelCnt] = PivotInputGroepenInfo.GroepsAantallenRow[A1EvalGrpCnt];
                        PivotInputGroepenInfo.GroepsAantallenRow[A1EvalGrpCnt] = Tmp;

                        A1EvalGrpCnt++;
                        // Once every back position has been swapped in, no multi-choice group can
                        // be left behind, so the method stops.
                        if (A1EvalGrpCnt == PivotInputGroepenInfo.AantalGroepen) return;
                        continue;
                     }
                     DeelCnt++;
                  } while (DeelCnt != GrensIndex);
               } // != PivotInputGroepenInfo.AantalGroepen
            }
         }
      }
      /// <summary>
      /// Builds the same base index and pivot stride as the method below, but only for the
      /// NieuweKC1 layout with SkipOuderKeuze0Correctie.
      /// </summary>
      private static void BerekenProductVoorLezenKoudCacheMetPivot_OLD(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, byte[] InputKeuzeRow, int PivotIndex, out int Prod, out int PivotProd)
      {
         Prod = 0;
         PivotProd = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];

            if (CurInputIndex == PivotIndex)
            {
               // The pivot adds no digit. Its stride starts at 1 here and is multiplied by the
               // sizes of all lower-index inputs handled afterwards.
               Prod = (Prod * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie);

               PivotProd = 1;
            }
            else
            {
               Prod = (Prod * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie) + InputKeuzeRow[CurInputIndex] - InpInfo.SkipOuderKeuze0Correctie;
               if (PivotProd != 0)
               {
                  PivotProd = PivotProd * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie;
               }
            }
         }
      }
      /// <summary>
      /// Builds a mixed-radix cache index with input 0 as the least significant digit and the pivot
      /// digit left at 0. Slot = Prod + PivotProd*pivotDigit. For example, sizes [3,4], pivot 1 and
      /// input0 = 2 give Prod 2 and PivotProd 3, so pivot choice k reads slot 2+3k.
      /// </summary>
      private static void BerekenProductVoorLezenKoudCacheMetPivot(WcGrGraphNode Node,
                                                                   eWcGrBronKoudeCache BronKoudeCache,
                                                                   List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
                                                                   byte[] InputKeuzeRow, int PivotIndex,
                                                                   out int Prod, out int PivotProd)
      {
         Prod = 0;
         PivotProd = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];

            var KeuzeIndex = InputKeuzeRow[CurInputIndex];
            // Despite its name, the flag is true for every input except the pivot, and only those
            // inputs compute a digit.
            bool IsPivot = (CurInputIndex != PivotIndex);
            int KeuzesCount;
            int BerekendeKeuze = 0;
            switch (BronKoudeCache)
            {
               case eWcGrBronKoudeCache.NieuweKC1:
                  KeuzesCount = InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie;

                  if (IsPivot)
                  {
                     DhDbLog.LogAssert((InpInfo.SkipOuderKeuze0Correctie == 0) || (KeuzeIndex != 0)
                        , "WG_GR_G_BRPRDLKCMP_MIS1");
                     // A skipped choice 0 moves every later choice down by one, so choice 3 with
                     // correction 1 becomes digit 2; the assertion rejects choice 0 in that case.
                     BerekendeKeuze = KeuzeIndex - InpInfo.SkipOuderKeuze0Correctie;
                  }
                  break;

               case eWcGrBronKoudeCache.OudeKC1:
                  KeuzesCount = InpInfo.OudeAantalKeuzesMetSkipOuderKeuze0Correctie;
                  if (IsPivot)
                  {
                     DhDbLog.LogAssert((InpInfo.OudeSkipOuderKeuze0Correctie == 0) || (KeuzeIndex != 0)
                        , "WG_GR_G_BRPRDLKCMP_MIS2");
                     BerekendeKeuze = KeuzeIndex - InpInfo.OudeSkipOuderKeuze0Correctie;
                  }

                  break;
               case eWcGrBronKoudeCache.OudeKC2:
                  // For OudeKC2, each input's radix is its group count and its digit is the group
                  // number of the chosen value.
                  KeuzesCount = Node.AantalGroepenRow[CurInputIndex];

                  if (IsPivot)
                  {
                     DhDbLog.LogAssert((InpInfo.OudeSkipOuderKeuze0Correctie == 0) || (KeuzeIndex != 0)
                        , "WG_GR_G_BRPRDLKCMP_MIS3");

                     BerekendeKeuze = Node.GeefGroepBijKeuze(KeuzeIndex, CurInputIndex, InpInfo.OudeSkipOuderKeuze0Correctie);
                  }

                  break;
               default:
                  DhDbLog.LogAssert(false, "WG_GR_G_BRPRDLKCMP_BRNKODCACH");
                  // An unknown source yields radix 0, which resets Prod and the stride for this
                  // input.
                  KeuzesCount = 0;
                  break;
            }
            if (CurInputIndex == PivotIndex)
            {
               // Multiplying by the pivot's size also shifts the digits of the higher-index inputs
               // past the pivot position.
               Prod = Prod * KeuzesCount;
               PivotProd = 1;
            }
            else
            {
               Prod = (Prod * KeuzesCount) + BerekendeKeuze;
               if (PivotProd != 0)
               {
                  PivotProd = PivotProd * KeuzesCount;
               }
            }
         }
      }

      /// <summary>
      /// Coverage index in Int64. An input whose AantalGroepen is 255 is treated as ungrouped and
      /// uses its corrected choice as the digit; other non-pivot inputs use their group number with
      /// AantalGroepen as radix.
      /// </summary>
      private static void BerekenProductVoorCoverageAnalyse(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList,
                                                                   byte[] InputKeuzeRow, int PivotIndex,
                                                                   out Int64 Prod, out Int64 PivotProd)
      {
         Prod = 0;
         PivotProd = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];

            if (CurInputIndex == PivotIndex)
            {
               Prod = (Prod * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie);

               PivotProd = 1;
            }
            else if (InpInfo.AantalGroepen == 255)
            {
               // Ungrouped input: same digit and radix as the NieuweKC1 cache index.
               Prod = Prod * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie + InputKeuzeRow[CurInputIndex] - InpInfo.SkipOuderKeuze0Correctie;
               if (PivotProd != 0)
               {
                  PivotProd = PivotProd * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie;
               }
            }
            else
            {
               // Grouped input: the chosen value is mapped to its group, so all choices of one
               // group share an index.
               byte GroupNr = InpInfo.GroepPerKeuzeRow[InputKeuzeRow[CurInputIndex]];
               Prod = (Prod * InpInfo.AantalGroepen) + GroupNr;
               if (PivotProd != 0)
               {
                  PivotProd = PivotProd * InpInfo.AantalGroepen;
               }
            }
         }
      }

      /// <summary>
      /// Full mixed-radix index with no pivot, where every input adds (choice - correction) with
      /// radix AantalKeuzesMetSkipOuderKeuze0Correctie. For example, sizes [3,4] and choices [2,1]
      /// without correction give 2 + 3*1 = 5.
      /// </summary>
      private static int BerekenProductVoorLezenKoudCache(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, byte[] InputKeuzeRow)
      {
         // Nagenoeg gelijk aan BerekenProductVoorLezenOudeKoudCache, maar het is nadrukkelijk niet toegestaan dat 
         // SkipOuderKeuze0Correctie = 1 EN InputKeuzeRow[i] = 0

         int Prod = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];

            Prod = (Prod * InpInfo.AantalKeuzesMetSkipOuderKeuze0Correctie) + InputKeuzeRow[CurInputIndex] - InpInfo.SkipOuderKeuze0Correctie;
         }
         return Prod;
      }

      private static int BerekenProductVoorLezenOudeKoudCache(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, byte[] InputKeuzeRow)
      {
         // Nagenoeg gelijk aan BerekenProductVoorLezenKoudCache, maar geeft -1 als OudeSkipOuderKeuze0Correctie = 1 EN InputKeuzeRow[i] = 0
         int Prod = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];
            var InputKeuze = InputKeuzeRow[CurInputIndex];
            // A skipped choice 0 has no slot in the old cache, so -1 is returned instead of an
            // index.
            if (InpInfo.OudeSkipOuderKeuze0Correctie == 1 && InputKeuze == 0)
            {
               return -1;
            }
            Prod = (Prod * InpInfo.OudeAantalKeuzesMetSkipOuderKeuze0Correctie) + InputKeuze - InpInfo.OudeSkipOuderKeuze0Correctie;
         }
         return Prod;
      }

      /// <summary>
      /// Index built from group numbers: InputGroepRow holds one group number per input, with
      /// AantalGroepen as radix.
      /// </summary>
      private static int BerekenProductVoorLezenKoudCacheMetGroepen(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, byte[] InputGroepRow)
      {
         int Prod = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];
            Prod = (Prod * InpInfo.AantalGroepen) + InputGroepRow[CurInputIndex];
         }
         return Prod;
      }

      /// <summary>
      /// Old grouped-cache index from raw choices; inputs with a single group add no digit, since
      /// their radix would be 1.
      /// </summary>
      private static int BerekenProductVoorLezenOudeKoudCacheMetGroepen(List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, byte[] InputKeuzeRow, WcGrGraphNode Node)
      {
         // Geeft -1 als OudeSkipOuderKeuze0Correctie = 1 EN InputKeuzeRow[i] = 0
         int Prod = 0;
         for (int CurInputIndex = InputGroepenInfoList.Count - 1; CurInputIndex >= 0; CurInputIndex--)
         {
            var InpInfo = InputGroepenInfoList[CurInputIndex];
            var KeuzeIndex = InputKeuzeRow[CurInputIndex];
            if (InpInfo.OudeSkipOuderKeuze0Correctie == 1 && KeuzeIndex == 0)
            {
               return -1;
            }
            var AantalGroepen = Node.AantalGroepenRow[CurInputIndex];
            if (AantalGroepen != 1)
            {
               // Without a group table the corrected choice is used directly; with one, the table
               // maps the choice to its group number.
               var SkipTabInfo = Node.InputGroepenInfo[CurInputIndex];
               if (SkipTabInfo == null)
               {
                  Prod = (Prod * AantalGroepen) + KeuzeIndex - InpInfo.OudeSkipOuderKeuze0Correctie;
               }
               else
               {
                  Prod = (Prod * AantalGroepen) + SkipTabInfo[KeuzeIndex];
               }
            }
         }
         return Prod;
      }
      #endregion
   }
}
