/*
 * Evaluates one graph node. It looks up the node's new mask of possible values in a per-node cache
 * and then picks the node's value. Three variants build the cache key from the parent nodes'
 * current values, which may be read from linked neighbour graph instances, plus the instance
 * typology. The cold-cache variant turns them into a mixed-radix number that indexes a bit-packed
 * byte table. The warm-cache variant lays them out as a byte input row. Variant B builds a 64-bit
 * number plus a list of inputs and hands both to the node. Every variant then writes the changed
 * mask into the status row, lets HerbepaalNodeWaarde choose the value, writes the status back and
 * optionally logs a trace line.
 */
using System;
using System.Collections.Generic;
using DorviNo;

namespace ElriTra
  { public partial class WcGrGraph
  {

    #region evaluatie node via EvalNodeKoudCache


    /// <summary>
    /// Returns true when HerbepaalNodeWaarde changed or cleared the node value. The key is a
    /// mixed-radix number with the typology as the most significant digit, when the node uses it,
    /// followed by one digit per parent value. Example without grouping or corrections: typology 1,
    /// queue-order parents A and B with 3 choices and values 2 and 1. B is handled first, giving
    /// 1*3+1=4, then A gives 4*3+2=14, so the first parent in the queue ends up as the least
    /// significant digit.
    /// </summary>
    private Boolean EvalueerNodeViaEvalNodeKoudCache(WcGrGraphNode Node,
                                                     WcGrGraphInstantie GraphInstantie,
                                                     WcGrSessie Sessie,
                                                     Byte WensWaarde,
                                                     Boolean BepaalNodeWaarde,
                                                     Boolean LogEvalInfo
                                                    )
    { // De eigenlijke evaluatie via de koude cache
      // We gaan eerst het getal opbouwen
      sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
      // Kept so the new mask is only written when it actually differs.
      UInt32 HuidigeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
      // Both strings stay null unless tracing is on, so the string work costs nothing in normal
      // runs.
      String NodeStatusLogStr = null;
      String LogStr = null;
      if (LogEvalInfo)
        { NodeStatusLogStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
          LogStr = "|";
        }

      // Verzamel de eigenschappen van de applicatie node, afhankelijk van het type
      Boolean       Bbh;
      Byte          NBits;
      // Bbh tells whether the typology is part of the key; NBits is the width of one packed entry
      // in the cold cache table.
      VerzamelNodeInfo(Node.ApplicNode, out Bbh, out NBits);
      // The typology comes from the definition of this graph instance in the session set, not from
      // the node.
      Byte          Typologie     = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantie.Id].Typologie;
      // verzamel enkele 'kc2' info
      Boolean KC2 = (Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd) != 0;
      // In grouped (KC2) mode GetalIndex walks down one position per digit and must end at -1; the
      // node's StartKc2EvalProduct/UpdateKc2EvalProduct methods do the arithmetic.
      Int32 GetalIndex = 0;
      Int32 GetalKc2;
      // Without typology the number starts at 0 and, in KC2 mode, every position of
      // AantalGroepenRow is left for the parent digits.
      if (Bbh)
        { if (KC2)
            { Node.StartKc2EvalProduct(out GetalKc2, Typologie, out GetalIndex); }
          else
            { GetalKc2 = Typologie; }
        }
      else
        { GetalKc2 = 0;
          if (KC2)
            { GetalIndex = Node.AantalGroepenRow.Length - 1; }
        }

      // Nu gaan we de invloed van alle 'ouders' node berekenen: de buren.
      // De queue wordt in omgekeerde richting doorlopen, zodat het eerste getal eerst in het resultaat opgebouwd wordt.
      if (!Node.IsRoot)
        { for (DhDbQueueElement e = Node.QOmvatOuderEdges.Prev;
               (e != e.QHead);
               e = e.Prev
              )
            { WcGrGraphEdge Eg = (WcGrGraphEdge)(e.Data);
              // The parent node is found through the edge's queue head.
              WcGrGraphNode Bn = (WcGrGraphNode)Eg.QHoortBijOuderNode.QHead.Data;
              // Kijk eerst of de edge markering 'resultaat buur voor impact wordt geskipt' van toepassing is.
              Byte OuderKeuze0Correctie = BepaalSkipOuderKeuze0Correctie(Eg);
              // Bepaal AantalKeuzes-corrigeren in evalueren
              Byte Bnk;
              // Bnkm1 is the radix of this parent's digit: its choice count minus one when choice
              // 0 is skipped on this edge.
              Byte Bnkm1;
              // In KC2 mode 255 marks the choice count as not read yet; it is only fetched when a
              // neighbour is missing.
              if (KC2)
                { Bnk = 255;
                  Bnkm1 = 255;
                }
              else
                { Bnk = Bn.AantalKeuzes;
                  // Example: 4 choices with SkipOuderKeuze0 gives radix 3, and the value is later
                  // lowered by 1 so that choices 1..3 map to digits 0..2.
                  Bnkm1 = (Byte)(Bnk - OuderKeuze0Correctie);
                }

              Byte Bnw;
              Int32 BMFlags;
              // Each set bit in BuurManFlags names a neighbour relation whose copy of the parent
              // influences this node; bit 0 (value 1) is the node's own instance.
              BMFlags = (Int32)(Eg.BuurManFlags);
              DhDbLog.LogAssert(BMFlags != 0, "WG_GR_G_EVALNVENKC_NOBURMAN");
              DhDbLog.LogAssert((BMFlags & ((Int32)WcGrBuurRelatie.BUURMANFLAGS_MASKER)) == BMFlags,
                                "WG_GR_G_EVALNVENKC_XTRABITS"
                               );
              // Only the own instance is involved, so the parent value is read directly from this
              // graph instance.
              if (BMFlags == 1)
                { Bnw = GraphInstantie.ElementStatusRow[Bn.GraphElementId].GetWaarde(Bn.GraphNodeExtensie);
                  // 255 means the parent has no value yet; the key would be meaningless.
                  DhDbLog.LogAssert(Bnw != 255, "WG_GR_G_EVALNVENKC_ODRWRDOBP1");
                  if (LogEvalInfo)
                    { LogStr = '|' + Bnw.ToString() + LogStr; }
                  // The trace string is prepended, so it lists the parents in queue order even
                  // though the queue is walked backwards.
                  if (KC2)
                    { Node.UpdateKc2EvalProduct(ref GetalKc2, Bnw, OuderKeuze0Correctie, ref GetalIndex); }
                  else
                    { GetalKc2 = GetalKc2 * Bnkm1 + Bnw - OuderKeuze0Correctie;}
                }
              else
                // Meer dan 1 buurman betrokken
                // Overloop van hoog naar laag/lokaal, zodat het eerste getal het eerst berekend wordt.
                { for (WcGrBuurRelatie.eWcGrBuurMan Bnr = WcGrBuurRelatie.HOOGSTE_BUURMAN;
                       BMFlags != 0;
                       BMFlags = (BMFlags & (Byte)WcGrBuurRelatie.BUURMANFLAGS_MASKER_EXCL_HOOGSTE) << 1,
                       Bnr--
                      )
                    { // Heeft deze buur impact?
                      // The loop shifts each lower flag into the highest position in turn, so this
                      // test always checks the relation currently in Bnr, going from the highest
                      // neighbour down to the own instance.
                      if ((BMFlags & (Int32)WcGrBuurRelatie.HOOGSTE_BUURMANFLAGS) != 0)
                        { UInt16 KoppelBuurIndex = Sessie.SessieSet.WijkInfo.BuurKoppelingen[(Byte)Bnr][GraphInstantie.Id];
                          // UInt16.MaxValue in BuurKoppelingen means this instance has no
                          // neighbour for that relation.
                          if (KoppelBuurIndex != UInt16.MaxValue)
                            { Bnw = Sessie.GraphInstanties[KoppelBuurIndex].ElementStatusRow[Bn.GraphElementId].
                                    GetWaarde(Bn.GraphNodeExtensie);
                              DhDbLog.LogAssert(Bnw != 255, "WG_GR_G_EVALNVENKC_ODRWRDOBP2");
                              if (LogEvalInfo)
                                { LogStr = '|' + Bnw.ToString() + LogStr; }
                            }
                          else
                            // Geen buur, dus gebruik het aantal keuzes
                            { DhDbLog.LogAssert((Byte)Bnr != 0, "WG_GR_G_EVALNVENKC_EGNINACT");
                              // The choice count is fetched lazily in KC2 mode and cached in Bnk
                              // for the remaining neighbours of this edge.
                              if (KC2 && Bnk == 255)
                                { Bnk = Bn.AantalKeuzes;
                                  Bnkm1 = (Byte)(Bnk - OuderKeuze0Correctie);
                                }
                              // A missing neighbour is encoded as the digit equal to the choice
                              // count, one past the highest real choice.
                              Bnw = Bnk;
                              if (LogEvalInfo)
                                { LogStr = "|-" + LogStr; }
                            }
                          if (KC2)
                            { Node.UpdateKc2EvalProduct(ref GetalKc2, Bnw, OuderKeuze0Correctie, ref GetalIndex); }
                          else
                            { // Een niet-eigen buur heeft een extra keuze voor 'geen buur'
                              // Non-own neighbours get one extra digit value for "no neighbour".
                              // Example: 3 choices and no skip correction give radix 4, and a
                              // missing neighbour adds digit 3.
                              Byte NegenDisplayBnkm1 = Bnkm1;
                              if ((Byte)Bnr != 0)
                                { ++NegenDisplayBnkm1;
                                }
                              // Own-instance relation (Bnr 0) keeps the plain radix because that
                              // parent is always present.
                              GetalKc2 = GetalKc2 * NegenDisplayBnkm1 + Bnw - OuderKeuze0Correctie;
                            }
                        }
                    }
                }
            }
        }

      // Records whether the stored entry omits bit 0, so the general lookup below is skipped.
      Boolean WaardeKanBuitenDeBootVallen;
      // Rond de evaluatie af: stop de gevonden waarde in de daarvoor bestemde bak.
      UInt32 NieuweWaarde = 0;
      // In KC2 mode every group position must have been consumed, leaving GetalIndex at -1.
      if (KC2)
        { DhDbLog.LogAssert(GetalIndex == -1, "WG_GR_G_EVALNVENKC_INPTINDX");
          // Kan de eigenschap skip optie 0 gezet zijn?
          if ((Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.SkipOptie0) != 0)
            { NieuweWaarde = HaalOpUitEvalNodeKoudCache(GetalKc2, Node.EvalNodeKoudCache, NBits - 1);
              // With SkipOptie0 the table stores only NBits-1 bits per entry; shifting left
              // restores the layout and leaves option 0 cleared. Example: stored 0b101 becomes
              // mask 0b1010.
              NieuweWaarde <<= 1;
              WaardeKanBuitenDeBootVallen = true; // Want we hebben een shift naar links gedaan!
            }
          else
            { WaardeKanBuitenDeBootVallen = false; }
        }
      else
        { WaardeKanBuitenDeBootVallen = false;
        }

      // The computed number is used as the entry index in the packed table.
      if (!WaardeKanBuitenDeBootVallen)
        { NieuweWaarde = HaalOpUitEvalNodeKoudCache(GetalKc2, Node.EvalNodeKoudCache, NBits);
        }
      // An empty mask would leave the node without any possible value.
      DhDbLog.LogAssert(NieuweWaarde != 0, "WG_GR_G_EVALNVENKC_MOGWRD0");

      // Avoids rewriting the mask when it is unchanged.
      if (NieuweWaarde != HuidigeWaarden)
        { NodeStatus.ZetMogelijkeWaarden(NieuweWaarde, Node.GraphNodeExtensie); }
      // Wat is de wensWaarde?
      Boolean WaardeIsGewijzigd = HerbepaalNodeWaarde(Node,
                                                      Typologie,
                                                      WensWaarde,
                                                      BepaalNodeWaarde,
                                                      false,
                                                      GraphInstantie,
                                                      Sessie,
                                                      ref NodeStatus,
                                                      out String WensWaardeStatus
                                                     );
      // Bewaar de nieuwe status in de databank
      GraphInstantie.ElementStatusRow[Node.GraphElementId] = NodeStatus;

      // En log
      if (LogEvalInfo)
        { String NodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
          // All log pieces are built only here, after the evaluation, to show the status before
          // and after.
          String WensWaardeLogStr = MaakWensWaardeString(WensWaarde, WensWaardeStatus);
          String TypologieLogStr = MaakTypologieString(Typologie, Bbh);
          String NodeStatusAfterEvalStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
          String EvalLogStr = "Node-evaluatie via "+Node.EvalNodeCacheType2String()+": "
                              + NodeIdStr + "[" + LogStr + "]"
                              + WensWaardeLogStr + TypologieLogStr
                              + ": " + NodeStatusLogStr
                              + " => " + NodeStatusAfterEvalStr + WaardeIsGewijzigdStr(WaardeIsGewijzigd);
          DhDbLog.LogTrace("WG_GR_G_EVALNVENKC_LOGEVAL", DhDbLogSeverity.Informational,
                           Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), EvalLogStr);
        }

      // The result reports the outcome of HerbepaalNodeWaarde, not whether the possible-values
      // mask changed.
      return WaardeIsGewijzigd;
    }


    #endregion


    #region evaluatie node via EvalNodeWarmCache


    /// <summary>
    /// Builds the cache input as a byte row instead of a number. The parents are walked in forward
    /// queue order and each neighbour relation from the own instance upward. ByteIndex first counts
    /// the fixed bytes (one for the typology when Bbh) and ends as the length of the input part of
    /// the row.
    /// </summary>
    private Boolean EvalueerNodeViaEvalNodeWarmCache(WcGrGraphNode Node,
                                                     WcGrGraphInstantie GraphInstantie,
                                                     WcGrSessie Sessie,
                                                     Byte WensWaarde,
                                                     Boolean BepaalNodeWaarde,
                                                     Boolean LogEvalInfo
                                                    )
    { // De eigenlijke evaluatie via de warme cache
      // De input row opbouwen
      sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
      // The starting mask is kept for the comparison before the write-back.
      UInt32 HuidigeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
      String NodeStatusLogStr = null;
      String LogStr = null;
      if (LogEvalInfo)
        { NodeStatusLogStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
          LogStr = "|";
        }
      UInt32 NieuweWaarden;

      // Verzamel de eigenschappen van de applicatie node, afhankelijk van het type
      Byte          Typologie     = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantie.Id].Typologie;
      Boolean       Bbh;
      Byte          NBits;
      VerzamelNodeInfo(Node.ApplicNode, out Bbh, out NBits);

      // Verzamel enkele 'kc2' info
      Boolean KC2 = (Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd) != 0;
      // Starts as 1 when the typology byte will be appended at the end of the row.
      Int32 ByteIndex;
      if (Bbh)
        { ByteIndex = 1; }
      else
        { ByteIndex = 0; }

      // Nu gaan we de input row opbouwen
      List<WcGrNodeInputWaarde> InputNodeWaarden;
      // The row is created in different places: up front in KC2 mode, for a root without KC2, or
      // after the parent loop once its size is known.
      Byte[] InputRow = null;
      // Write position in InputRow, advanced once per byte written.
      Int32 InputRowIndex = 0;

      // In KC2 mode the row has one byte per group position, and the typology slot is included in
      // AantalGroepenRow's length, followed by ResultAantalBytes.
      if (KC2)
        { // Bereken aantal bytes voor het resultaat
          ByteIndex = Node.AantalGroepenRow.Length;
          // Initialiseer input row
          InputRow = new Byte[ByteIndex + Node.GraphNodeExtensie.ResultAantalBytes];
        }
      // A root node has no parents, so its row holds at most the typology byte.
      if (Node.IsRoot)
        { InputNodeWaarden = null;
          // Maak de input row aan, als dit nog niet gedaan is bij het berekenen van de #groepen.
          if (!KC2)
            { InputRow = new Byte[ByteIndex + Node.GraphNodeExtensie.ResultAantalBytes];
            }
        }
      else
        { // Nu gaan we de invloed van alle 'ouders' node berekenen: de buren.
          // One bit per non-own neighbour slot: 1 when that neighbour is missing, 0 when present;
          // each new slot is shifted in at bit 0.
          UInt32 BurenGelijk = 0;
          // Counts the non-own neighbour slots, which sets how many bytes the BurenGelijk mask
          // needs.
          Int32 BurenKuranteIndex = 0;
          // The list is pre-sized from AantalGroepenRow when it exists, otherwise 16.
          InputNodeWaarden = new List<WcGrNodeInputWaarde>(Node.AantalGroepenRow == null ? 16 : Node.AantalGroepenRow.Length);
          List<Byte> BurenKurant = null;
          // Without KC2 the raw parent values are collected first, because the row size depends on
          // the neighbour count.
          if (!KC2)
            { BurenKurant = new List<byte>(Node.AantalGroepenRow == null ? 16 : Node.AantalGroepenRow.Length);
            }
          // Forward order here, unlike the cold cache, so the row bytes follow the queue order of
          // the parent edges.
          for (DhDbQueueElement e = Node.QOmvatOuderEdges.Next;
               (e != e.QHead);
               e = e.Next
              )
            { WcGrGraphEdge Eg = (WcGrGraphEdge)(e.Data);
              WcGrGraphNode Bn = (WcGrGraphNode)Eg.QHoortBijOuderNode.QHead.Data;
              // 255 marks the parent's choice count as not yet read.
              Byte Bnk = 255;
              Byte Bnw;
              Int32 BMFlags;
              BMFlags = (Int32)(Eg.BuurManFlags);
              DhDbLog.LogAssert(BMFlags != 0, "WG_GR_G_EVALNVENWC_NOBURMAN");
              DhDbLog.LogAssert((BMFlags & ((Int32)WcGrBuurRelatie.BUURMANFLAGS_MASKER)) == BMFlags,
                                "WG_GR_G_EVALNVENWC_XTRABITS"
                               );
              // Only the own instance is involved; the value comes from this graph instance and is
              // recorded with relation 0.
              if (BMFlags == 1)
                { Bnw = GraphInstantie.ElementStatusRow[Bn.GraphElementId].GetWaarde(Bn.GraphNodeExtensie);
                  if (LogEvalInfo)
                    { LogStr = LogStr + Bnw + "|"; }
                  // In KC2 mode each value is replaced by its group through GeefGroepBijKeuze for
                  // that row position.
                  if (KC2)
                    { InputRow[InputRowIndex] = Node.GeefGroepBijKeuze(Bnw, InputRowIndex, 0);
                      ++InputRowIndex;
                    }
                  else
                    { BurenKurant.Add(Bnw);  }
                  // Every input, present or missing, is also recorded with its application node id
                  // and relation.
                  WcGrNodeInputWaarde NodeWaarde = new WcGrNodeInputWaarde(Bn.ApplicNode.ApplicatieNodeId,
                                                                           Bnw,
                                                                           (WcGrBuurRelatie.eWcGrBuurMan)0
                                                                          );
                  InputNodeWaarden.Add(NodeWaarde);
                }
              else
                // Meer dan 1 buurman betrokken
                // Overloop van laag naar hoog.
                { for (WcGrBuurRelatie.eWcGrBuurMan Bnr = WcGrBuurRelatie.eWcGrBuurMan.Eigen;
                       BMFlags != 0;
                       BMFlags >>= 1, Bnr = (WcGrBuurRelatie.eWcGrBuurMan)((Byte)Bnr + 1)
                      )
                    { // Heeft deze buur impact?
                      // BMFlags is shifted right each pass, so bit 0 always belongs to the
                      // relation in Bnr, going from Eigen upward.
                      if ((BMFlags & 1) != 0)
                        { UInt16 KoppelBuurIndex = Sessie.SessieSet.WijkInfo.BuurKoppelingen[(Byte)Bnr][GraphInstantie.Id];
                          // UInt16.MaxValue means this instance has no neighbour for the relation.
                          if (KoppelBuurIndex != UInt16.MaxValue)
                            { Bnw = Sessie.GraphInstanties[KoppelBuurIndex].ElementStatusRow[Bn.GraphElementId].
                                    GetWaarde(Bn.GraphNodeExtensie);
                              if (LogEvalInfo)
                                { LogStr = LogStr + Bnw + "|"; }
                              if (KC2)
                                { InputRow[InputRowIndex] = Node.GeefGroepBijKeuze(Bnw, InputRowIndex, 0);
                                  ++InputRowIndex;
                                }
                              else
                                { BurenKurant.Add(Bnw);
                                  // A present non-own neighbour adds a 0 bit to BurenGelijk; the
                                  // own instance adds no bit.
                                  if ((Byte)Bnr != 0)
                                    { BurenGelijk <<= 1;
                                      ++BurenKuranteIndex;
                                    }
                                }
                              // The relation is kept so the consumer can tell which neighbour
                              // supplied the value.
                              WcGrNodeInputWaarde NodeWaarde = new WcGrNodeInputWaarde(Bn.ApplicNode.ApplicatieNodeId, Bnw, Bnr);
                              InputNodeWaarden.Add(NodeWaarde);
                            }
                          else
                            // Geen buur: bij kuranten wordt een bitje 1 gezet, bij kc2 wordt het aantal keuzes gebruikt
                            { DhDbLog.LogAssert((Byte)Bnr != 0, "WG_GR_G_EVALNVENWC_EGNINACT");
                              // A missing neighbour appears as "-" in the trace.
                              if (LogEvalInfo)
                                { LogStr = LogStr + "-|"; }
                              // KC2 encodes a missing neighbour as the choice count, then maps it
                              // to a group like a real value.
                              if (KC2)
                                { if (Bnk == 255)
                                    { Bnk = Bn.AantalKeuzes; }
                                  Bnw = Bnk;
                                  InputRow[InputRowIndex] = Node.GeefGroepBijKeuze(Bnw, InputRowIndex, 0);
                                  ++InputRowIndex;
                                }
                              else
                                { BurenGelijk <<= 1;
                                  // Without KC2 a missing neighbour adds only a 1 bit and no value
                                  // byte.
                                  BurenGelijk |= 1;
                                  ++BurenKuranteIndex;
                                }
                              // A null value in the input list marks the missing neighbour.
                              WcGrNodeInputWaarde NodeWaarde = new WcGrNodeInputWaarde(Bn.ApplicNode.ApplicatieNodeId, null, Bnr);
                              InputNodeWaarden.Add(NodeWaarde);
                            }
                        }
                    }
                }
            }
          // Afronden van ByteIndex, kc2 heeft dit al gedaan.
          if (!KC2)
            { // Dat invullen van eerste bytes met BurenGelijk
              // BurenGelijk is a UInt32, so at most 32 neighbour bits fit.
              DhDbLog.LogAssert(BurenKuranteIndex <= 32, "WG_GR_G_EVALNVENWC_NBUREN");
              // Rounds up to whole bytes. Example: 9 neighbour slots need 2 bytes.
              Int32 BurenAantBytes = (BurenKuranteIndex + 7) >> 3;
              // Row layout: mask bytes, then one byte per present value, then the typology byte
              // counted at the start.
              ByteIndex = BurenAantBytes + BurenKurant.Count + ByteIndex;
              // ResultAantalBytes extra bytes follow the input part.
              InputRow = new Byte[ByteIndex + Node.GraphNodeExtensie.ResultAantalBytes];
              // The mask is written least significant byte first.
              for (Int32 BytesLeft = BurenAantBytes; BytesLeft>0; --BytesLeft)
                { InputRow[InputRowIndex] = (Byte)BurenGelijk;
                  ++InputRowIndex;
                  BurenGelijk >>= 8;
                }
              // en toevoegen buren kuranten
              for (Int32 i = 0; i<BurenKurant.Count; ++i)
                { InputRow[InputRowIndex] = BurenKurant[i];
                  ++InputRowIndex;
                }
            }
        }

      // Zet de typologie erbij
      if (Bbh)
        { if (KC2)
            { InputRow[InputRowIndex] = Node.GeefGroepBijKeuze(Typologie, InputRowIndex, 0); }
          else
            { InputRow[InputRowIndex] = Typologie; }
          // The typology always goes last in the input part.
          ++InputRowIndex;
        }
      // Checks that the bytes written match the computed input length.
      DhDbLog.LogAssert(InputRowIndex == ByteIndex, "WG_GR_G_EVALNVENWC_BYTROWIDX");

      NieuweWaarden = 0;
      DhDbLog.LogAssert(NieuweWaarden != 0, "WG_GR_G_EVALNVENWC_MOGWRD0");

      // The mask is written back only when it differs from the mask read at the start.
      if (NieuweWaarden != HuidigeWaarden)
        { NodeStatus.ZetMogelijkeWaarden(NieuweWaarden, Node.GraphNodeExtensie); }
      // Wat is de wensWaarde?
      Boolean WaardeIsGewijzigd = HerbepaalNodeWaarde(Node,
                                                      Typologie,
                                                      WensWaarde,
                                                      BepaalNodeWaarde,
                                                      false,
                                                      GraphInstantie,
                                                      Sessie,
                                                      ref NodeStatus,
                                                      out String WensWaardeStatus
                                                     );
      // Bewaar de nieuwe status in de databank
      GraphInstantie.ElementStatusRow[Node.GraphElementId] = NodeStatus;

      // En log
      if (LogEvalInfo)
        { String NodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
          // Logging uses the same format as the cold cache variant, with its own trace id.
          String WensWaardeLogStr = MaakWensWaardeString(WensWaarde, WensWaardeStatus);
          String TypologieLogStr = MaakTypologieString(Typologie, Bbh);
          String NodeStatusAfterEvalStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
          String EvalLogStr = "Node-evaluatie via "+Node.EvalNodeCacheType2String()+": "
                              + NodeIdStr + "[" + LogStr + "]"
                              + WensWaardeLogStr + TypologieLogStr
                              + ": " + NodeStatusLogStr
                              + " => " + NodeStatusAfterEvalStr + WaardeIsGewijzigdStr(WaardeIsGewijzigd);
          DhDbLog.LogTrace("WG_GR_G_EVALNVENWC_LOGEVAL",
                           DhDbLogSeverity.Informational,
                           Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                           EvalLogStr
                          );
        }

      // Returns the result of HerbepaalNodeWaarde.
      return WaardeIsGewijzigd;
    }
    #endregion

    #region evaluatie node via EvalNodeWarmCache_B

    /// <summary>
    /// Builds the same mixed-radix key as the cold cache variant, but in a UInt64 using the Wc2
    /// product helpers. It also collects the inputs as a list in the order the digits are built.
    /// Node.HaalOpUitEvalNodeWarmCacheB receives the number, the list (null for a root) and the
    /// typology, and returns the possible-values mask.
    /// </summary>
    private Boolean EvalueerNodeViaEvalNodeWarmCacheB(WcGrGraphNode Node,
                                                      WcGrGraphInstantie GraphInstantie,
                                                      WcGrSessie Sessie,
                                                      Byte WensWaarde,
                                                      Boolean BepaalNodeWaarde,
                                                      Boolean LogEvalInfo
                                                     )
    { // De eigenlijke evaluatie via de warme cache B
      // We gaan eerst het getal opbouwen
      sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
      UInt32 HuidigeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
      String NodeStatusLogStr = null;
      String LogStr = null;
      if (LogEvalInfo)
        { NodeStatusLogStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
          LogStr = "|";
        }

      // Verzamel de eigenschappen van de applicatie node, afhankelijk van het type
      UInt32 NieuweWaarden;
      Boolean Bbh;
      Byte    NBits;
      VerzamelNodeInfo(Node.ApplicNode, out Bbh, out NBits);
      Byte Typologie     = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantie.Id].Typologie;
      // verzamel enkele 'kc2' info
      Boolean KC2 = (Node.EvalNodeCacheType & WcGrGraphNode.eWcGrEvalNodeCacheType.Gegroepeerd) != 0;
      // Must reach -1 in KC2 mode, checked after the parent loop.
      Int32 GetalIndex = 0;
      // A 64-bit number allows more or wider digits than the Int32 used by the cold cache.
      UInt64 Getal;
      // Typology becomes the most significant digit when Bbh; otherwise the number starts at 0.
      if (Bbh)
        { if (KC2)
            { Node.StartWc2EvalProduct(out Getal, Typologie, out GetalIndex); }
          else
            { Getal = Typologie; }
        }
      else
        { Getal = 0;
          // Without typology all group positions are left for parent digits.
          if (KC2)
            { GetalIndex = Node.AantalGroepenRow.Length - 1; }
        }

      // Nu gaan we de invloed van alle 'ouders' node berekenen: de buren.
      // De queue wordt in omgekeerde richting doorlopen, zodat het eerste getal eerst in het resultaat opgebouwd wordt.
      List<WcGrNodeInputWaarde> InputNodeWaarden = null;
      // A root keeps a null input list and the number holds only the typology, or 0.
      if (!Node.IsRoot)
        { InputNodeWaarden = new List<WcGrNodeInputWaarde>(Node.AantalGroepenRow == null ? 16 : Node.AantalGroepenRow.Length);
          // Walked backwards, so the first parent in the queue ends as the least significant
          // digit, and the list is filled from the last parent to the first.
          for (DhDbQueueElement e = Node.QOmvatOuderEdges.Prev;
               (e != e.QHead);
               e = e.Prev
              )
            { WcGrGraphEdge Eg = (WcGrGraphEdge)(e.Data);
              WcGrGraphNode Bn = (WcGrGraphNode)Eg.QHoortBijOuderNode.QHead.Data;
              // Kijk eerst of de edge markering 'resultaat buur voor impact wordt geskipt' van toepassing is.
              Byte OuderKeuze0Correctie = BepaalSkipOuderKeuze0Correctie(Eg);
              // Bepaal AantalKeuzes-corrigeren in evalueren
              Byte Bnk;
              Byte Bnkm1;
              // In KC2 mode the Wc2 helpers set the digit radices, so the choice count is read
              // only for a missing neighbour.
              if (KC2)
                { Bnk = 255;
                  Bnkm1 = 255;
                }
              else
                { Bnk = Bn.AantalKeuzes;
                  Bnkm1 = (Byte)(Bnk - OuderKeuze0Correctie);
                }

              Byte Bnw;
              Int32 BMFlags;
              BMFlags = (Int32)(Eg.BuurManFlags);
              DhDbLog.LogAssert(BMFlags != 0, "WG_GR_G_EVALNVENWCB_NOBURMAN");
              DhDbLog.LogAssert((BMFlags & ((Int32)WcGrBuurRelatie.BUURMANFLAGS_MASKER)) == BMFlags,
                                "WG_GR_G_EVALNVENWCB_XTRABITS"
                               );
              // Own instance only: the value is read from this graph instance.
              if (BMFlags == 1)
                { Bnw = GraphInstantie.ElementStatusRow[Bn.GraphElementId].GetWaarde(Bn.GraphNodeExtensie);
                  DhDbLog.LogAssert(Bnw != 255, "WG_GR_G_EVALNVENWCB_ODRWRDOBP1");
                  if (LogEvalInfo)
                    { LogStr = '|' + Bnw.ToString() + LogStr; }
                  if (KC2)
                    { Node.UpdateWc2EvalProduct(ref Getal, Bnw, OuderKeuze0Correctie, ref GetalIndex); }
                  else
                    { Getal = Getal * Bnkm1 + Bnw - OuderKeuze0Correctie; }
                  // Relation 0 is recorded for a value from the own instance.
                  WcGrNodeInputWaarde NodeWaarde = new WcGrNodeInputWaarde(Bn.ApplicNode.ApplicatieNodeId, Bnw,
                                                                           (WcGrBuurRelatie.eWcGrBuurMan)0
                                                                          );
                  InputNodeWaarden.Add(NodeWaarde);
                }
              else
                // Meer dan 1 buurman betrokken
                // Overloop van hoog naar laag/lokaal, zodat het eerste getal het eerst berekend wordt.
                { for (WcGrBuurRelatie.eWcGrBuurMan Bnr = WcGrBuurRelatie.HOOGSTE_BUURMAN;
                       BMFlags != 0;
                       BMFlags = (BMFlags & (Byte)WcGrBuurRelatie.BUURMANFLAGS_MASKER_EXCL_HOOGSTE) << 1,
                       Bnr--
                      )
                    { // Heeft deze buur impact?
                      // Neighbour relations are handled from the highest down to the own instance,
                      // matching the digit order of the cold cache.
                      if ((BMFlags & (Int32)WcGrBuurRelatie.HOOGSTE_BUURMANFLAGS) != 0)
                        { UInt16 KoppelBuurIndex = Sessie.SessieSet.WijkInfo.BuurKoppelingen[(Byte)Bnr][GraphInstantie.Id];
                          // UInt16.MaxValue marks a relation without a linked neighbour instance.
                          if (KoppelBuurIndex != UInt16.MaxValue)
                            { Bnw = Sessie.GraphInstanties[KoppelBuurIndex].ElementStatusRow[Bn.GraphElementId].GetWaarde(Bn.GraphNodeExtensie);
                              DhDbLog.LogAssert(Bnw != 255, "WG_GR_G_EVALNVENWCB_ODRWRDOBP2");
                              if (LogEvalInfo)
                                { LogStr = '|' + Bnw.ToString() + LogStr; }
                              WcGrNodeInputWaarde NodeWaarde = new WcGrNodeInputWaarde(Bn.ApplicNode.ApplicatieNodeId, Bnw, Bnr);
                              InputNodeWaarden.Add(NodeWaarde);
                            }
                          else
                            // Geen buur, dus gebruik het aantal keuzes
                            { DhDbLog.LogAssert((Byte)Bnr != 0, "WG_GR_G_EVALNVENWCB_EGNINACT");
                              // The lazily fetched choice count also fixes Bnkm1 for the later
                              // digits of this edge.
                              if (KC2 && Bnk == 255)
                                { Bnk = Bn.AantalKeuzes;
                                  Bnkm1 = (Byte)(Bnk - OuderKeuze0Correctie);
                                }
                              Bnw = Bnk;
                              if (LogEvalInfo)
                                { LogStr = "|-" + LogStr; }
                              WcGrNodeInputWaarde NodeWaarde = new WcGrNodeInputWaarde(Bn.ApplicNode.ApplicatieNodeId, null, Bnr);
                              InputNodeWaarden.Add(NodeWaarde);
                            }
                          // Present and missing neighbours share this digit step; a missing one
                          // contributes Bnw = choice count.
                          if (KC2)
                            { Node.UpdateWc2EvalProduct(ref Getal, Bnw, OuderKeuze0Correctie, ref GetalIndex); }
                          else
                            { // Een niet-eigen buur heeft een extra keuze voor 'geen buur'
                              // Non-own relations get the extra "no neighbour" digit value, so the
                              // radix grows by one.
                              Byte NegenDisplayBnkm1 = Bnkm1;
                              if ((Byte)Bnr != 0)
                                { ++NegenDisplayBnkm1;
                                }
                              Getal = Getal * NegenDisplayBnkm1 + Bnw - OuderKeuze0Correctie;
                            }
                        }
                    }
                }
            }
        }
      // Every group position must have been consumed.
      if (KC2)
        { DhDbLog.LogAssert(GetalIndex == -1, "WG_GR_G_EVALNVENWCB_INPTINDX"); }
      // The cache lookup is done by the node itself, with the raw inputs available alongside the
      // number.
      NieuweWaarden = Node.HaalOpUitEvalNodeWarmCacheB(Getal, InputNodeWaarden, Typologie);
      // An empty mask would leave no value to choose.
      DhDbLog.LogAssert(NieuweWaarden != 0, "WG_GR_G_EVALNVENWCB_MOGWRD0");

      // Rond de evaluatie af: stop de gevonden waarde in de daarvoor bestemde bak.
      if (NieuweWaarden != HuidigeWaarden)
        { NodeStatus.ZetMogelijkeWaarden(NieuweWaarden, Node.GraphNodeExtensie); }
      // Wat is de wensWaarde?
      Boolean WaardeIsGewijzigd = HerbepaalNodeWaarde(Node,
                                                      Typologie,
                                                      WensWaarde,
                                                      BepaalNodeWaarde,
                                                      false,
                                                      GraphInstantie,
                                                      Sessie,
                                                      ref NodeStatus,
                                                      out String WensWaardeStatus
                                                     );
      // Bewaar de nieuwe status in de databank
      GraphInstantie.ElementStatusRow[Node.GraphElementId] = NodeStatus;

      // En log
      if (LogEvalInfo)
        { String NodeIdStr = Node.GeefNodeIdStr(Sessie, GraphInstantie);
          String WensWaardeLogStr = MaakWensWaardeString(WensWaarde, WensWaardeStatus);
          String TypologieLogStr = MaakTypologieString(Typologie, Bbh);
          String NodeStatusAfterEvalStr = NodeStatus.MaakString(Node, GraphInstantie, Sessie);
          String EvalLogStr = "Node-evaluatie via "+Node.EvalNodeCacheType2String()+": "
                              + NodeIdStr + "[" + LogStr + "]"
                              + WensWaardeLogStr + TypologieLogStr
                              + ": " + NodeStatusLogStr
                              + " => " + NodeStatusAfterEvalStr + WaardeIsGewijzigdStr(WaardeIsGewijzigd);
          DhDbLog.LogTrace("WG_GR_G_EVALNVENWCB_LOGEVAL", DhDbLogSeverity.Informational,
                           Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), EvalLogStr);
        }

      return WaardeIsGewijzigd;
    }
    #endregion


    #region constructie evaluatie manageressen


    /// <summary>
    /// Returns 1 when the edge carries SkipOuderKeuze0 and 0 otherwise. The callers subtract it
    /// from both the radix and the parent value, so choice 0 of that parent takes no digit slot.
    /// </summary>
    private static Byte BepaalSkipOuderKeuze0Correctie(WcGrGraphEdge Edge)
    { Byte OuderKeuze0Correctie;

      if (Edge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.SkipOuderKeuze0))
        { OuderKeuze0Correctie = 1; }
      else
        { OuderKeuze0Correctie = 0; }
      return OuderKeuze0Correctie;
    }

    /// <summary>
    /// Chooses the node value after its possible-values mask was updated. Returns true when the
    /// value was cleared, set to the wish value or recomputed, and false when the current value may
    /// stay. WensWaardeStatus is "=" when the wish equals the current value, "X" when the wish is
    /// not allowed, otherwise null. NodeStatus is changed in place, and the caller must store it
    /// back.
    /// </summary>
    private Boolean HerbepaalNodeWaarde(WcGrGraphNode Node,
                                        Byte Typologie,
                                        Byte WensWaarde,
                                        Boolean BepaalNodeWaarde,
                                        Boolean WaardeMoetWijzigen,
                                        WcGrGraphInstantie GraphInstantie,
                                        WcGrSessie Sessie,
                                        ref sWcGrGraphInstantieElementStatus NodeStatus,
                                        out String WensWaardeStatus
                                       )
    { // Na de eigenlijk evaluatie van de node: kijk welke waarde de node moet hebben.
      iWcGrApplicatieNode ApplicNode = Node.ApplicNode;
      // When no value is wanted the value is cleared and the call counts as a change.
      if (!BepaalNodeWaarde)
        { NodeStatus.WisWaarde(Node.GraphNodeExtensie);
          WensWaardeStatus = null;
          return true;
        }

      // The mask written by the caller; an empty mask is a broken precondition.
      UInt32 HuidigeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
      DhDbLog.LogAssert(HuidigeWaarden != 0, "WG_GR_G_HBPNDWRD_MOGWRD0");
      // Exclusions set in the session set for this element and instance are taken out of the
      // possible values.
      UInt32 NodeUitgesloten = Sessie.SessieSet.GeefUitsluitingenIntern(Node.GraphElementId, GraphInstantie.Id);
      UInt32 ToegestaneWaarden = BepaalToegestaneWaarden(HuidigeWaarden, NodeUitgesloten);

      // The current value is read before the status is marked WaardeInvalid.
      Byte NodeWaarde = NodeStatus.GetWaarde(Node.GraphNodeExtensie);
      // The mark is set before the wish and re-evaluation decisions below.
      NodeStatus.OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);

      // Is de wensWaarde al geëvalueerd?
      if (WensWaarde == 255)
        { WensWaardeStatus = null; }
      else
        { if (WensWaarde == NodeWaarde)
            { WensWaardeStatus = "="; }
          else
            { if (IsWaardeToegestaan(WensWaarde, ToegestaneWaarden, Node, false))
                { NodeStatus.ZetWaarde(WensWaarde, Node.GraphNodeExtensie);
                  WensWaardeStatus = null;
                  return true;
                }
              else
                { WensWaardeStatus = "X"; }
            }
        }

      // Kijken of we de node moeten evalueren
      Boolean NodeMoetGeevalueerdWorden;
      // 255 means the node has no value yet, so one must be chosen.
      if (NodeWaarde == 255)
        { NodeMoetGeevalueerdWorden = true;
        }
      else
        { if (WaardeMoetWijzigen)
            { NodeMoetGeevalueerdWorden = true; }
          else
            { NodeMoetGeevalueerdWorden = !IsWaardeToegestaan(NodeWaarde, ToegestaneWaarden, Node, false); }
        }

      // A value is chosen when none exists, a change is forced, or the current value is no longer
      // allowed.
      if (NodeMoetGeevalueerdWorden)
        { if (ApplicNode is WcGrKeuzeNode)
            { WcGrKeuzeNode KcNode = (WcGrKeuzeNode)ApplicNode;
              // 255 from GeefDefaultKeuze means no default; KiesKeuzeNodeWaarde then takes the
              // first allowed choice.
              Byte DfltKeuze;
              try
                { DfltKeuze = KcNode.GeefDefaultKeuze(Typologie); }
              catch (Exception e)
                { throw new DhDbException("WG_GR_G_HBPNDWRD_KNGDEFKZ", DhDbLogSeverity.Critical, ApplicatieGraphIdStr,
                                          "KeuzeNode "+Node.GeefNodeIdStr()+" crasht in call naar GeefDefaultKeuze, "
                                          + "Typologie="+Typologie,
                                          e
                                         );
                }
              // A real default may not be choice 0 and must be below the choice count.
              if (DfltKeuze != 255)
                { DhDbLog.LogAssert(DfltKeuze != 0, "WG_GR_G_HBPNDWRD_OPTNOTTGST");
                  DhDbLog.LogAssert(DfltKeuze < KcNode.AantalKeuzes, "WG_GR_G_HBPNDWRD_DFKEUZBIG");
                }
              // A default that is not allowed is replaced by the lowest allowed choice.
              KiesKeuzeNodeWaarde(Node, DfltKeuze, ToegestaneWaarden, ref NodeStatus);
            }
          else if (ApplicNode is WcGrSetNode)
            { WcGrSetNode SetNode = (WcGrSetNode)ApplicNode;
              // Set nodes choose through their own GeefDefaultOfGeldigeKeuze.
              KiesSetNodeWaarde(Node, SetNode, ToegestaneWaarden, Typologie, ref NodeStatus);
            }
          else
            { DhDbLog.LogAssert(false, "WG_GR_G_HBPNDWRD_APLNODTP2"); }
          // True even if the chosen value happens to equal the old one.
          return true;
        }
      // The current value stays.
      return false;
    }


    /// <summary>
    /// Removes excluded values from the possible ones, but never returns an empty mask. Example:
    /// possible 0b1110 with exclusions 0b0110 gives 0b1000; with exclusions 0b1110 everything would
    /// vanish, so 0b1110 is returned.
    /// </summary>
    private static UInt32 BepaalToegestaneWaarden(UInt32 MogelijkeWaarden, UInt32 Uitsluitingen)
    { UInt32 ToegestaneWaarden;

      ToegestaneWaarden = MogelijkeWaarden & ~Uitsluitingen;
      if (ToegestaneWaarden == 0)
        // Alles is uitgesloten: dan geven we terug wat we hebben.
        { ToegestaneWaarden = MogelijkeWaarden; }
      return ToegestaneWaarden;
    }


    /// <summary>
    /// Checks whether SollWaarde may be used given the allowed-values mask. For a choice node, bit
    /// SollWaarde must be set. For a set node, the node itself decides through IsKeuzeMogelijk.
    /// WaardeKanBuitenDeBootVallen allows an out-of-range value without an assertion and then
    /// returns false.
    /// </summary>
    internal Boolean IsWaardeToegestaan(Byte SollWaarde,
                                        UInt32 ToegestaneWaarden,
                                        WcGrGraphNode Node,
                                        Boolean WaardeKanBuitenDeBootVallen
                                       )
    { Boolean Res;
      // An empty mask means nothing is allowed, which the callers never pass.
      DhDbLog.LogAssert(ToegestaneWaarden != 0, "WG_GR_G_IWRDTGST_TGSTWRD0");
      iWcGrApplicatieNode ApplicNode = Node.ApplicNode;
      if (ApplicNode is WcGrKeuzeNode)
        { WcGrKeuzeNode KcNode = (WcGrKeuzeNode)ApplicNode;
          // The range check comes first so the bit shift below stays within the choice count.
          Res = SollWaarde < KcNode.AantalKeuzes;
          if (!WaardeKanBuitenDeBootVallen)
            { DhDbLog.LogAssert(Res, "WG_GR_G_IWRDTGST_WRDBTDBKN"); }
          if (Res)
            { UInt32 KeuzeBit = (UInt32)1 << SollWaarde;
              // Example: value 2 with mask 0b0101 tests bit 0b0100, which is set, so it is
              // allowed.
              Res = (ToegestaneWaarden & KeuzeBit) != 0;
            }
        }
      else if (ApplicNode is WcGrSetNode)
        { WcGrSetNode SetNode = (WcGrSetNode)ApplicNode;
          Res = SollWaarde < SetNode.AantalKeuzes;
          if (!WaardeKanBuitenDeBootVallen)
            { DhDbLog.LogAssert(Res, "WG_GR_G_IWRDTGST_WRDBTDBSN"); }
          // Errors thrown by the set node are rethrown as a critical DhDbException that names the
          // node, value and mask.
          if (Res)
            { try
                { Res = SetNode.IsKeuzeMogelijk(SollWaarde, ToegestaneWaarden); }
              catch (Exception e)
                { throw new DhDbException("WG_GR_G_IWRDTGST_SNISKZMOG", DhDbLogSeverity.Critical, ApplicatieGraphIdStr,
                                          "SetNode "+Node.GeefNodeIdStr()+" crasht in call naar IsKeuzeMogelijk, Waarde="
                                          + SollWaarde+",MogelijkeSets="+ToegestaneWaarden.ToString("X"),
                                          e
                                         );
                }
            }
        }
      else
        { DhDbLog.LogAssert(false, "WG_GR_G_IWRDTGST_APLNODTP");
          // Unknown node types are never allowed.
          Res = false;
        }

      return Res;
    }


    /// <summary>
    /// Sets the default when it is given and allowed, otherwise the lowest allowed choice.
    /// </summary>
    private static void KiesKeuzeNodeWaarde(WcGrGraphNode Node,
                                            Byte DefaultWaarde,
                                            UInt32 ToegestaneWaarden,
                                            ref sWcGrGraphInstantieElementStatus NodeStatus
                                           )
    // Neem de default waarde als die toegestaan is, anders de eerste toegestane waarde
    { Boolean UseFirst;
      // 255 means no default.
      if (DefaultWaarde == 255)
        { UseFirst = true; }
      else
        { UInt32 KeuzeBit = (UInt32)1 << DefaultWaarde;
          // The default's bit must be set in the allowed mask.
          if ((ToegestaneWaarden & KeuzeBit) == 0)
            { UseFirst = true; }
          else
            { NodeStatus.ZetWaarde(DefaultWaarde, Node.GraphNodeExtensie);
              UseFirst = false;
            }
        }
      if (UseFirst)
        { DhDbLog.LogAssert(ToegestaneWaarden != 0, "WG_GR_G_KSKNODWRD_MOGWRD0");
          // The lowest set bit gives the first allowed choice. Example: mask 0b0110 gives choice
          // 1.
          UInt32 Eerste = ToegestaneWaarden;
          Byte Keuze = 0;
          // The scan relies on a nonzero mask, which the assertion checks first.
          while ((Eerste & ((UInt32)1)) == 0)
            { Eerste >>= 1;
              ++Keuze;
            }
          NodeStatus.ZetWaarde(Keuze, Node.GraphNodeExtensie);
        }
    }


    /// <summary>
    /// Lets the set node choose a value from the allowed sets and the typology, then stores it in
    /// NodeStatus.
    /// </summary>
    private void KiesSetNodeWaarde(WcGrGraphNode Node,
                                   WcGrSetNode SetNode,
                                   UInt32 ToegestaneSets,
                                   Byte Typologie,
                                   ref sWcGrGraphInstantieElementStatus NodeStatus
                                  )
    { Byte DfltSetKeuze;
      // Errors from the set node are rethrown as a critical DhDbException with the mask in hex.
      try
        { DfltSetKeuze = SetNode.GeefDefaultOfGeldigeKeuze(ToegestaneSets, Typologie); }
      catch (Exception e)
       { throw new DhDbException("WG_GR_G_KSSTNDWRD_SNGDFOGKZ", DhDbLogSeverity.Critical, ApplicatieGraphIdStr,
                                 "SetNode "+Node.GeefNodeIdStr()+" crasht in call naar GeefDefaultOfGeldigeKeuze, "
                                 + "MogelijkeSets="+ToegestaneSets.ToString("X")+",Typologie="+Typologie,
                                 e
                                );
       }
      // A mask of only bit 0 must yield choice 0; any other mask must yield a nonzero choice below
      // the choice count.
      if (ToegestaneSets == 1)
        { DhDbLog.LogAssert(DfltSetKeuze == 0, "WG_GR_G_KSSTNDWRD_OPTNOTTGST1"); }
      else
        { DhDbLog.LogAssert(DfltSetKeuze != 0, "WG_GR_G_KSSTNDWRD_OPTNOTTGST2");
          DhDbLog.LogAssert(DfltSetKeuze < SetNode.AantalKeuzes, "WG_GR_G_KSSTNDWRD_KEUZBIG");
        }
      NodeStatus.ZetWaarde(DfltSetKeuze, Node.GraphNodeExtensie);
    }


   #endregion


   #region statics

   /// <summary>
   /// Reads entry number GetalIndex of NBits bits from a packed row, counting entries from the end
   /// of the row. Entry 0 sits in the lowest bits of the last byte. Example with a 2-byte row and
   /// NBits 3: index 0 is bits 0..2 of Row[1]. Index 2 starts at bit 7, so it is bit 0 of Row[0]
   /// followed by bits 6..7 of Row[1].
   /// </summary>
   static private UInt32 HaalOpUitEvalNodeKoudCache(Int32 GetalIndex, Byte[] Row, Int32 NBits)
    { Int32 TeLaatstBekekenIndex = (Row.Length<<3) - (GetalIndex + 1) * NBits,
            RowIndex          = TeLaatstBekekenIndex >> 3,
            // Aantal bits in de eerste byte die niet bij het getal horen
            RestByte          = TeLaatstBekekenIndex - (RowIndex << 3);
      // De verteller wordt bijgehouden in een UInt64, zodat er geen bitjes verloren gaan.
      UInt64 Verteller        = 0;
      // Counts the bits read past the start of the entry; the leading RestByte bits of the first
      // byte belong to other entries.
      Int32  TeVerteller      = -RestByte;
      // Bytes are added big-endian until the whole entry has been read.
      do
        { Verteller <<= 8;
          Verteller |= Row[RowIndex];
          ++RowIndex;
          TeVerteller += 8;
        }
      while (TeVerteller < NBits);
      // Drops the trailing bits of the last byte, which belong to lower-numbered entries.
      Verteller >>= (TeVerteller-NBits);
      UInt32 Res = (UInt32)Verteller;
      // When the entry does not start on a byte boundary, the high bits from the first byte are
      // cleared by shifting left and back.
      if (RestByte != 0)
        { Res <<= 32-NBits;
          Res >>= 32-NBits;
        }
      return Res;
    }

    /// <summary>
    /// Stores one NBits number into a row that is filled from the highest byte down. The running
    /// state lives in the caller's variables, so consecutive calls pack numbers back to back in the
    /// layout HaalOpUitEvalNodeKoudCache reads. Example with NBits 3: after three numbers, 9 bits
    /// are pending. The low 8 go to Row[GetalIndex], and bit 2 of the third number stays in
    /// RestByte.
    /// </summary>
    static private void BergOpInEvalNodeKoudCache(UInt32 Getal,
                                                  Byte[] Row,
                                                  Byte NBits,
                                                  ref Int32 GetalIndex,
                                                  ref Byte RestByte,
                                                  ref Byte NBitInRestByte
                                                 )
    { UInt64 verteller = Getal;
      // Pending bits from earlier calls stay in the low positions; the new number goes above them.
      if (NBitInRestByte != 0)
        { // Schuif het getal op en neem de rest byte erbij
          verteller <<= NBitInRestByte;
          verteller |= RestByte;
          NBits += NBitInRestByte;
        }
      // Each full byte is written and GetalIndex moves one byte toward the start of the row.
      while (NBits >= 8)
        { Row[GetalIndex] = (Byte)verteller;
          verteller >>= 8;
          --GetalIndex;
          NBits -= 8;
        }
      // Fewer than 8 bits remain and are carried into the next call.
      RestByte = (Byte)verteller;
      NBitInRestByte = NBits;
    }
    #endregion
  }
}
