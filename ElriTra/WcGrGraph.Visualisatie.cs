//*********************************************************************
//* ElriTra - WcGrGraph - Maakongedaan, visualisatie en consistentie
//*
//* Afhankelijkheden:
//* - Toevoegen referenties: DorviNo
//*
//* Aandachtspunten:
//* - Bevat module-niveau-codelevensduurvariabelen
//* - MTA
//*
//* Gebruik: In eigen toepassing
//*********************************************************************
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DorviNo;

namespace ElriTra
{
    //***********************************************************************
    //* Class: WcGrGraph
    //*
    //* Omschrijving: Klasse met RalviTiaGraph-niveau-gegevens en methodes
    //*
    //* Constructie:
    //* - new()
    //*
    //* Conventies:
    //* - [In]    Input     : Procedureparameter waarmee informatie wordt doorgegeven
    //* - [Out]   Output    : Procedureparameter waarmee informatie wordt teruggegeven
    //* - [InOut] InOutput  : Procedureparameter waarmee informatie in beide richtingen wordt doorgegeven
    //* - [<->]   uitsluiten: Procedureparametercombinatie is gebruiken-of-of
    //***********************************************************************
    public partial class WcGrGraph
    {
        //***********************************************************************
        //* Procedure: BewaarMaakOngedaanInfo
        //*
        //* Omschrijving: op deze Node te bewaren informatie ten behoeve van het ongedaanmaken van (een deel van) de wijzigingen 
        //*  op de Graph opslaan
        //*
        //* Parameters:
        //*   [OudeGraphInstantieElementStatus: sWcGrGraphInstantieElementStatus ]
        //*   [GraphElementId     : Int32 ]
        //*   [GraphInstantieId   : UInt16 ]
        //*   [PropageerDownToestandsInfo - Voor interne gebruik]
        //***********************************************************************
        private static void BewaarMaakOngedaanInfo(ref sWcGrGraphInstantieElementStatus OudeGraphInstantieElementStatus,
                           Int32 GraphElementId, UInt16 GraphInstantieId,
                           WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo
                           )
        {
            //-------------------------------------
            // Komt voor deze Graphinstantie al een Maakongedaaninformatieobject voor?
            //-------------------------------------
            WcGrGraphInstantieStatusData GraphInstantieStatusData;
            // The map stores index plus one, so a stored 0 means no undo record exists yet for
            // this graph instance; subtracting 1 turns that into -1. Example: a stored 3 points at
            // MaakOngedaanInfo[2].
            Int32 GreepIndex = PropageerDownToestandsInfo.GraphInstantieMapMaakOngedaanInfo[GraphInstantieId] - 1;
            // A negative index means this graph instance gets its own undo record for the first
            // time in this propagation.
            if (GreepIndex < 0)
            {
                //-------------------------------------
                // Nee
                //-------------------------------------
                GreepIndex = PropageerDownToestandsInfo.MaakOngedaanInfo.Count;
                // Write the position before adding, so the map and the list stay in step: Count
                // before Add is the index the new record gets. Example: with 4 records, the map
                // gets 5 and the record lands at index 4. The cast to UInt16 caps the usable
                // number of records per propagation at 65535.
                PropageerDownToestandsInfo.GraphInstantieMapMaakOngedaanInfo[GraphInstantieId] = (UInt16)(GreepIndex + 1);
                // One WcGrGraphInstantieStatusData per graph instance collects every element
                // status saved for undo during this propagation.
                GraphInstantieStatusData = new WcGrGraphInstantieStatusData(GraphInstantieId);
                PropageerDownToestandsInfo.MaakOngedaanInfo.Add(GraphInstantieStatusData);

            }
            else
            {
                //-------------------------------------
                // Ja
                //-------------------------------------
                GraphInstantieStatusData = PropageerDownToestandsInfo.MaakOngedaanInfo[GreepIndex];
            }
            // The old status passed in is what gets saved, so the caller must capture it before
            // the element is changed.
            sWcGrGraphInstantieElementStatusData Data = OudeGraphInstantieElementStatus.GeefGraphInstantieElementStatusData(GraphElementId);
            // Records are appended in visiting order, and an element saved twice gets two entries.
            GraphInstantieStatusData.GraphInstantieElementStatusDataList.Add(Data);
        }
        //***********************************************************************
        //* Procedure: BewaarMaakOngedaanInfoZonodig
        //*
        //* Omschrijving: indien nodig op deze Node te bewaren informatie ten behoeve van het ongedaanmaken van (een deel van) de wijzigingen 
        //*  op de Graph opslaan
        //*
        //* Parameters:
        //*   [          Node                         ]
        //*   [GraphInstantie     : Graphinstantie - data van de graphinstantie waarop wijzigingen zijn uitgevoerd]
        //*   [OudeGraphInstantieNodeStatus: sWcGrGraphInstantieElementStatus ]
        //*   [           PropageerDownToestandsInfo - Voor interne gebruik]
        //*   [IsSowiesoWaardeWijziging    : Boolean    ]
        //***********************************************************************
        private static void BewaarMaakOngedaanInfoZonodig(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie,
                           ref sWcGrGraphInstantieElementStatus OudeGraphInstantieNodeStatus,
                           WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo,
                           Boolean IsSowiesoWaardeWijziging
                           )
        {
            // Undo information is only needed when the stored state of this node actually changed.
            Boolean OudeToestandIsGewijzigd;
            //---------------------------------
            // Wijzing waarbij een nieuwe waarde wordt ingevuld of dit een forceerwaarde is?
            //---------------------------------
            if (IsSowiesoWaardeWijziging)
            {
                // A value or force-value instruction has already changed the node, so no
                // comparison is needed.
                OudeToestandIsGewijzigd = true;
            }
            else
            {
                //---------------------------------
                // Nee, vergelijk oude met huidige toestand
                //---------------------------------
                sWcGrGraphInstantieElementStatus NewGraphInstantieNodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
                // The comparison uses the node extension, so only the parts relevant for undo
                // decide whether a record is kept.
                OudeToestandIsGewijzigd = OudeGraphInstantieNodeStatus.ToestandIsGewijzigdVoorMaakOngedaan(
                    NewGraphInstantieNodeStatus, Node.GraphNodeExtensie
                    );
            }
            //---------------------------------
            // Indien nodig maakongedaaninformatie toevoegen
            //---------------------------------
            if (OudeToestandIsGewijzigd)
            {
                // Vullen record en toevoegen
                BewaarMaakOngedaanInfo(ref OudeGraphInstantieNodeStatus, Node.GraphElementId, GraphInstantie.Id, PropageerDownToestandsInfo);
            }
        }

        //***********************************************************************
        //* Procedure: GeefGraphInstantieToestand
        //*
        //* Omschrijving: haal instantieToestand voor aanroeper op of maakt deze hulpstructuur (tezamen met graphinstantieToestand ook)
        //* 
        //*  Speciale hulproutine
        //***********************************************************************
        internal static WcGrSessie.WcGrGraphInstantieToestand GeefGraphInstantieToestand(
            UInt16 GraphInstantieId,
            WcGrSessie Sessie,
            WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo
            )
        {
            //----------------------
            // Controleer of de graphtoestand al een graphInstantieToestandmap heeft
            //----------------------
            Int32 GreepIndex = PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand[GraphInstantieId] - 1;
            // The same one-based mapping as for undo info: a stored 0 means no changed-state entry
            // exists yet for this graph instance.
            WcGrSessie.WcGrSessieToestand SessieToestand;
            WcGrSessie.WcGrGraphInstantieToestand GraphInstantieToestand;
            // A negative index means this graph instance has no entry yet in the current session
            // state.
            if (GreepIndex < 0)
            {
                //----------------------
                // Voeg object toe vanwege dat het graphinstantieobject nog niet voorkomt
                //----------------------
                Int32 LaatsteIndex = PropageerDownToestandsInfo.GewijzigdeToestandSessieList.Count - 1;
                // New entries always go into the last session state in the list, so that list must
                // hold at least one item here; an empty list makes the index -1 and the lookup
                // fails.
                SessieToestand = PropageerDownToestandsInfo.GewijzigdeToestandSessieList[LaatsteIndex];
                GreepIndex = SessieToestand.GraphInstantieToestandList.Count;
                // The map is set before the Add, with position plus one, in the same way as the
                // undo map.
                PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand[GraphInstantieId] = (UInt16)(GreepIndex + 1);
                // The changed-state entry carries the application-level instance id, looked up in
                // the graph instance definitions, not the internal graph instance id.
                Int32 ApplicatieInstantieId = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;
                List<WcGrSessie.sWcGrInstantieNodeToestand> InstantieNodeToestandList = new List<WcGrSessie.sWcGrInstantieNodeToestand>();
                GraphInstantieToestand = new WcGrSessie.WcGrGraphInstantieToestand(ApplicatieInstantieId, InstantieNodeToestandList);
                // The new entry starts with an empty node list; BewaarGewijzigdeToestandZonodig
                // fills it.
                SessieToestand.GraphInstantieToestandList.Add(GraphInstantieToestand);
            }
            else
            {
                //----------------------
                // Het object bestaat, geef het object terug
                //----------------------
                SessieToestand = PropageerDownToestandsInfo.GewijzigdeToestandSessieList[PropageerDownToestandsInfo.GewijzigdeToestandSessieList.Count - 1];
                // The stored index is always resolved against the last session state, so the map
                // is only valid while no session state is added after it.
                GraphInstantieToestand = SessieToestand.GraphInstantieToestandList[GreepIndex];
            }
            return GraphInstantieToestand;
        }

        //***********************************************************************
        //* Procedure: BewaarGewijzigdeToestandZonodig
        //*
        //* Omschrijving: haalt huidige waarde op en vergelijkt met oude waarde, indien verschillend dan wordt deze toegevoegd aan een Wc-toestand-lijst
        //*
        //* Parameters:
        //*   [          Node                         ]
        //*   [   GraphInstantie     : Graphinstantie - data van de graphinstantie waarop wijzigingen zijn uitgevoerd]
        //*   [OudeGraphInstantieNodeStatus: sWcGrGraphInstantieElementStatus ]
        //*   [           PropageerDownToestandsInfo - Voor interne gebruik]
        //*   [IsSowiesoWaardeWijziging    : Boolean               - Indien True dan is de node-info al gewijzigd vanwege (force)waarde-micro-instructie]
        //***********************************************************************
        private static void BewaarGewijzigdeToestandZonodig(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie,
                           ref sWcGrGraphInstantieElementStatus OudeGraphInstantieNodeStatus,
                           WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo,
                           Boolean IsSowiesoWaardeWijziging
                           )
        {
            //----------------------------------------------
            // Node-toestand ophalen
            //----------------------------------------------
            sWcGrGraphInstantieElementStatus NewGraphInstantieNodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
            // Maak van graphwaarden (volledige breedte en format afhankelijk van groepsgrootte) -> applicatieinformatie (kleinere breedte en andere format)
            Sessie.GeefInfoOverNodeVoorApplicatielaag(Node, NewGraphInstantieNodeStatus,
                      GraphInstantie,
                      out Byte NewToestandIntToCast, out UInt32 NewToestandUi4Bits, out Boolean NewToestandIsWaarde
                      );
            // Both states are first turned into application-layer form, so a change counts only if
            // it is visible to the application.
            Boolean ToestandVerschillend;
            //---------------------------------
            // Wijzing waarbij een nieuwe waarde wordt ingevuld of dit een forceerwaarde is?
            //---------------------------------
            if (IsSowiesoWaardeWijziging)
            {
                // After a value or force-value instruction the node is reported even if its
                // application form looks the same.
                ToestandVerschillend = true;
            }
            else
            {
                //---------------------------------
                // Nee, vergelijk met oude toestand
                //---------------------------------
                Sessie.GeefInfoOverNodeVoorApplicatielaag(Node, OudeGraphInstantieNodeStatus,
                      GraphInstantie,
                      out Byte OldToestandIntToCast, out UInt32 OldToestandUi4Bits, out Boolean OldToestandIsWaarde
                      );

                // A change in any of the three application fields is enough for the node to be
                // reported.
                ToestandVerschillend = NewToestandIntToCast != OldToestandIntToCast || NewToestandUi4Bits != OldToestandUi4Bits ||
                       NewToestandIsWaarde != OldToestandIsWaarde;
            }
            //----------------------------------------------
            // Bij verschil wordt de nieuwe toestand aan de lijst toegevoegd
            //----------------------------------------------
            if (ToestandVerschillend)
            {
                // The node is recorded by its application node id and its new application-layer
                // state only.
                WcGrSessie.sWcGrInstantieNodeToestand InstantieNodeToestandInfo = new WcGrSessie.sWcGrInstantieNodeToestand(
                        Node.ApplicNode.ApplicatieNodeId, NewToestandIntToCast, NewToestandUi4Bits, NewToestandIsWaarde);
                // The instance entry is fetched or created only here, so graph instances without
                // visible changes get no entry.
                WcGrSessie.WcGrGraphInstantieToestand GraphInstantieToestand = GeefGraphInstantieToestand(
                        GraphInstantie.Id, Sessie, PropageerDownToestandsInfo
                        );
                // Tenslotte het record toevoegen met toestandinformatie
                GraphInstantieToestand.InstantieNodeToestandList.Add(InstantieNodeToestandInfo);
            }
        }

        //***********************************************************************
        //* Procedure: GeefMogelijkeWaardenVanNode
        //*
        //* Omschrijving: berekent GroepMogelijkWaarde uit NodeStatus aan de hand van GroepNaamVanNode en GroepNaamVanGraph
        //*  
        //* Parameters:
        //*   [          Node                         :                              - De node]
        //*   [Status                                 : sWcGrGraphInstantieElementStatus         - Huidige status van node]
        //*   [IsUndefined                            : Boolean              - True indien waarde 'Undefined' was ]
        //*   
        //* Conventies:
        //*   [<--COP_RETURN-->: UInt32                        - Groepvalue, (High = 0)]
        //*
        //* Aandachtspunten:
        //* - Deze methode wordt vooralsnog slechts gebruikt bij condensatie, maar de naam is algemeen gebleven
        //*  
        //* MTA:
        //* - Op alleen graphniveau
        //***********************************************************************
        internal static UInt32 GeefMogelijkeWaardenVanNode(WcGrGraphNode Node, sWcGrGraphInstantieElementStatus
                                                         NodeStatus,
                                                         out Boolean IsUndefined
                                                         )
        {
            //-------------------------------
            // Nog nooit aangeraakt?
            //-------------------------------
            UInt32 GroepMogelijkenWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
            // A value equal to MOGELIJKE_WAARDEN_GROEP_VAN_1 is reported as undefined, meaning the
            // node was never touched; the raw value is still returned.
            IsUndefined = GroepMogelijkenWaarden == MOGELIJKE_WAARDEN_GROEP_VAN_1;
            // Callers receive the group value either way and must check IsUndefined themselves.
            return GroepMogelijkenWaarden;
        }

        //***********************************************************************
        //* Method: VisualiseerGraph
        //*
        //* Omschrijving: Toont de Graph in de logbestanden genaamd 'pad~TimeStamp_KNP.xls' en 'pad~TimeStamp_TAK.xls'
        //*   waarin: pad=logpad, TimeStamp in HHMMSSmmmm-vorm
        //*
        //* Parameters:
        //*   [ToonTopologicalSortAlsTakken: Boolean - Indien True dan bevat gecondenseerd logbestand ook topological sort - hulptakken]  
        //*   [GebruikTimeStampInFileNaam  : Boolean - Indien True dan bevat de bestandsnaam een timestamp]
        //*
        //* Aandachtspunten:
        //* - Informatief
        //* - Voor gebruik in debugsessies
        //*   
        //* MTA:
        //* - Op alleen graphniveau
        //***********************************************************************
        public void VisualiseerGraph(Boolean ToonTopologicalSortAlsTakken, Boolean GebruikTimeStampInFileNaam,
                                     Boolean GebruikNodeElementId, Boolean GebruikClusterElementId
                                     )
        {
            // Any failure, including file I/O, is wrapped in a DhDbException tagged with the graph
            // id.
            try
            {
                // An id of -1 and a null session select the plain graph view, without instance
                // data.
                VisualiseerGraphIntern(-1, null, ToonTopologicalSortAlsTakken, GebruikTimeStampInFileNaam, GebruikNodeElementId, GebruikClusterElementId);
            }
            catch (Exception exc)
            {
                // The original exception is kept as the inner exception.
                throw new DhDbException("WG_GR_G_VISUAGRI1_EXCEP", DhDbLogSeverity.Error, this.ApplicatieGraphIdStr, "Procedure VisualiseerGraph (1) faalt", exc);
            }
        }

        //***********************************************************************
        //* Method: VisualiseerGraph
        //*
        //* Omschrijving: Toont de Graph van gegeven instantie/sessie in 'pad~TimeStamp_KNP.xls' en 'pad~TimeStamp_TAK.xls'
        //*   waarin: pad=logpad, TimeStamp in HHMMSSmmmm-vorm
        //*
        //* Parameters:
        //*   [ToonTopologicalSortAlsTakken: Boolean - Indien True dan bevat gecondenseerd logbestand ook topological sort - hulptakken]  
        //*   [GebruikTimeStampInFileNaam  : Boolean - Indien True dan bevat de bestandsnaam een timestamp]
        //*
        //* Aandachtspunten:
        //* - Informatief
        //* - Voor gebruik in debugsessies
        //*   
        //* MTA:
        //* - Op alleen graphniveau
        //***********************************************************************
        public void VisualiseerGraph(Int32 GraphInstantieId, WcGrSessie Sessie,
                                     Boolean ToonTopologicalSortAlsTakken, Boolean GebruikTimeStampInFileNaam,
                                     Boolean GebruikNodeElementId, Boolean GebruikClusterElementId
                                     )
        {
            // Same wrapping as in the overload without an instance, but with its own message code.
            try
            {
                // An instance id of -1 or a null session still falls back to the plain graph view.
                VisualiseerGraphIntern(GraphInstantieId, Sessie, ToonTopologicalSortAlsTakken, GebruikTimeStampInFileNaam, GebruikNodeElementId, GebruikClusterElementId);
            }
            catch (Exception exc)
            {
                // The original exception is kept as the inner exception.
                throw new DhDbException("WG_GR_G_VISUAGRI2_EXCEP", DhDbLogSeverity.Error, this.ApplicatieGraphIdStr, "Procedure VisualiseerGraph (2) faalt", exc);
            }
        }

        //***********************************************************************
        //* Method: VisualiseerGraphIntern
        //*
        //* Omschrijving: Toont de Graph van gegeven instantie/sessie in 'pad~TimeStamp_KNP.xls' en 'pad~TimeStamp_TAK.xls'
        //*   waarin: pad=logpad, TimeStamp in HHMMSSmmmm-vorm
        //*
        //* Parameters:
        //*   [ToonTopologicalSortAlsTakken: Boolean - Indien True dan bevat gecondenseerd logbestand ook topological sort - hulptakken]  
        //*   [GebruikTimeStampInFileNaam  : Boolean - Indien True dan bevat de bestandsnaam een timestamp]
        //*
        //* Aandachtspunten:
        //* - Informatief
        //* - Voor gebruik in debugsessies
        //*   
        //* MTA:
        //* - Op alleen graphniveau
        //***********************************************************************
        private void VisualiseerGraphIntern(Int32 GraphInstantieId, WcGrSessie Sessie,
                                     Boolean ToonTopologicalSortAlsTakken, Boolean GebruikTimeStampInFileNaam,
                                     Boolean GebruikNodeElementId, Boolean GebruikClusterElementId
                                     )
        {
            // Without an instance the labels are built from graph data only.
            WcGrGraphInstantie GraphInstantie;
            String GraphLogStr;
            // A negative id or a missing session gives the graph-only view, and the session is
            // cleared so the instance data is not used half-way.
            if (GraphInstantieId < 0 || Sessie == null)
            {
                GraphInstantie = null;
                // Cleared so that later code cannot use a session without an instance.
                Sessie = null;
                GraphLogStr = this.ApplicatieGraphIdStr;
            }
            else
            {
                // Instance data is only read from an active session whose instance array covers
                // the given id.
                DhDbLog.LogAssert(Sessie.IsActief, "WG_GR_G_VISUAGRI_SESACTF");
                DhDbLog.LogAssert(GraphInstantieId < Sessie.GraphInstanties.Length, "WG_GR_G_VISUAGRI_GIIDBIG");
                GraphInstantie = Sessie.GraphInstanties[GraphInstantieId];
                // The log tag joins the graph, session and instance ids.
                GraphLogStr = this.ApplicatieGraphIdStr + Sessie.ApplicatieSessieIdStr + GraphInstantieId.ToString();
            }
            Int32 AantElements = 0;
            Int32 AantNodes = 0;
            Int32 AantClusters = 0;
            Int32 AantEdges = 0;
            // A fixed base name overwrites the files of the previous run.
            String FileNaamBasis;
            if (GebruikTimeStampInFileNaam)
            {
                FileNaamBasis = DhDbTools.GeefTimeStampHMSM();
            }
            else
            {
                // Without a timestamp every run shares this one base name, so the counter below
                // numbers later runs.
                FileNaamBasis = "XXX";
            }
            // Vanwege de mogelijke parallelle executie van de DhDbGraph-analysevisualisaties is dit veldwaarde static 
            if (FileNaamBasis == LaatsteVisualisatieTimeStamp)
            {
                // Calls within the same timestamp tick, or repeated calls with the fixed base, get
                // a suffix so they do not overwrite each other's files. Example: a third call with
                // the same base gives "XXX_2".
                LaatsteVisualisatieTimeStampVolgNummer++;
                FileNaamBasis = FileNaamBasis + '_' + LaatsteVisualisatieTimeStampVolgNummer.ToString();
            }
            else
            {
                // A new base name resets the counter, so the first file of each base has no
                // suffix.
                LaatsteVisualisatieTimeStamp = FileNaamBasis;
                LaatsteVisualisatieTimeStampVolgNummer = 0;
            }
            // -----------------------
            // Naam geven lokaal bestand
            // -----------------------
            String FileNaam = "GRAPH_" + FileNaamBasis;
            // -----------------------
            // Logpad bepalen
            // -----------------------
            String LogPadBasis = DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), FileNaam);
            // -----------------------
            // Write (gecondenseerd) naar bestand
            // -----------------------
            StreamWriter FileStreamKnp_ = new StreamWriter(LogPadBasis + "_KNP.xls", false, Encoding.Default);
            // Both files are overwritten, not appended. Because they are only closed at the end,
            // an exception in between leaves them unclosed until they are collected.
            StreamWriter FileStreamTak = new StreamWriter(LogPadBasis + "_TAK.xls", false, Encoding.Default);
            // -----------------------
            // (Headerregel toevoegen aan GraphKnooP-bestand)
            // -----------------------
            FileStreamKnp_.WriteLine("Id" + '\t' + "Label");
            // (Headerregel toevoegen aan GraphTAK-bestand)
            FileStreamTak.WriteLine("Source" + '\t' + "Target" + '\t' + "Type" + '\t' + "Id" + '\t' + "Label" + '\t' + "Weight");
            // -----------------------
            // Sentinelknopen toevoegen
            // -----------------------
            FileStreamKnp_.WriteLine("SR" + '\t' + "SR");
            // The super-root and super-leaf sentinels are written with fixed ids, SR and SL, so
            // edges to them can refer to those ids.
            FileStreamKnp_.WriteLine("SL" + '\t' + "SL");
            // These two count as sentinels in the log line, not as nodes.
            AantElements = AantElements + 2;
            // -----------------------
            // Alle Node-gegevens toevoegen aan knp (knoop)-bestand
            // -----------------------
            for (Int32 I = 2; I < this.ElementList.Count; I++)
            {
                // The loop starts at index 2, which skips the first two entries of the element
                // list; null slots are skipped too.
                WcGrGraphElement NextElement = this.ElementList[I];
                if (NextElement != null)
                {
                    // Clusters in the element list are not counted here; they are written from
                    // ClusterList below.
                    if (NextElement is WcGrGraphNode)
                    {
                        // This count must match this.AantNodes, which is checked by an assert at
                        // the end.
                        AantNodes++;
                        WcGrGraphNode NextNode = ((WcGrGraphNode)(NextElement));
                        // The id string is also used as the label, so it must be unique for the
                        // viewer.
                        String NodeIdStr = MaakNodeIdStrVisualiseer(NextNode, GraphInstantie, GebruikNodeElementId);
                        String NodeLabelStr = NodeIdStr;
                        // Node-information
                        FileStreamKnp_.WriteLine(NodeIdStr + '\t' + NodeLabelStr);
                        // Only a condensed graph has clusters, so links from a cluster to its
                        // nodes are only written then.
                        if (this.IsGecondenseerd)
                        {
                            // A node outside any cluster gets no helper link.
                            WcGrGraphCluster Cluster = NextNode.ZitInCluster;
                            if (Cluster != null)
                            {
                                //----------------------------
                                // Naar node behorende cluster:
                                //----------------------------
                                String ClusterIdStr = MaakClusterIdStrVisualiseer(Cluster, GebruikClusterElementId); //naam
                                // Hulptak van cluster naar knoop naar tak-bestand "TAK.xls"

                                FileStreamTak.WriteLine(ClusterIdStr + '\t' + NodeIdStr + '\t' + "Directed" + '\t' + ClusterIdStr + '|' + NodeIdStr + '\t' + ClusterIdStr + '|' + NodeIdStr + '\t' + "6");
                            }
                        }
                    }
                }
            }
            // Cluster rows are only written for a condensed graph; otherwise AantClusters stays 0.
            if (this.IsGecondenseerd)
            {
                // Alle Cluster-gegevens toevoegen aan knp (knoop)-bestand
                foreach (WcGrGraphCluster NextCluster in this.ClusterList)
                {
                    // Null slots in the cluster list are skipped and not counted.
                    if (NextCluster != null)
                    {
                        // This count must match this.AantClusters, which is checked by an assert
                        // at the end.
                        AantClusters++;
                        //---------------------
                        // Toon cluster als bestaand
                        //---------------------
                        String ClusterIdStr = MaakClusterIdStrVisualiseer(NextCluster, GebruikClusterElementId);
                        // As with nodes, the id is reused as the label.
                        String ClusterLabelStr = ClusterIdStr;
                        // Cluster-informatie
                        FileStreamKnp_.WriteLine(ClusterIdStr + '\t' + ClusterLabelStr);
                    }
                }
            }
            // Null slots in the edge list are skipped and not counted, to match this.AantEdges.
            foreach (WcGrGraphEdge NextEdge in this.EdgeList)
            {
                if (NextEdge != null)
                {
                    // Every non-null edge is counted, even one that ends up going to a sentinel.
                    AantEdges++;
                    // Gegevens over tak
                    // Bepaal id voor tak
                    String SourceIdStr;
                    // The C variant puts the cluster before the node id, so edge ids in a
                    // condensed graph stay unique across clusters.
                    String SourceIdCStr;
                    // Default weight 5; edges to or from a sentinel get weight 1.
                    String WeightStr = "5";
                    // In a condensed graph an edge end can be a cluster instead of a node.
                    if (this.IsGecondenseerd)
                    {
                        // Tak naar ouder
                        if (NextEdge.QHoortBijOuderNode == null)
                        {
                            // In dit geval is er geen koppeling naar Parent-knoop, dus naar cluster
                            SourceIdStr = MaakClusterIdStrVisualiseer((WcGrGraphCluster)NextEdge.QHoortBijOuderCluster.QHead.Data,
                                              GebruikClusterElementId
                                              );
                            // The "|X" suffix marks an edge end that is a cluster rather than a
                            // node.
                            SourceIdCStr = SourceIdStr + "|X";
                        }
                        else
                        {
                            // The parent is read from the head of the parent queue; only that
                            // first entry is shown.
                            WcGrGraphElement OudElement = ((WcGrGraphElement)NextEdge.QHoortBijOuderNode.QHead.Data);
                            // An edge from the super-root uses the fixed sentinel id written at
                            // the top of the node file.
                            if (OudElement == this.SuperRoot)
                            {
                                // Uses the SR id written as a sentinel row at the top of the node
                                // file.
                                SourceIdStr = "SR";
                                SourceIdCStr = "SR";
                                // Edges touching a sentinel get weight 1, lower than normal edges.
                                WeightStr = "1";
                            }
                            else
                            {
                                // In dit geval is wel koppeling naar parent-knoop
                                SourceIdStr = MaakNodeIdStrVisualiseer(((WcGrGraphNode)OudElement), GraphInstantie, GebruikNodeElementId);
                                // A parent node outside a cluster is given the placeholder cluster
                                // prefix "CX".
                                WcGrGraphCluster OuderCluster = ((WcGrGraphNode)OudElement).ZitInCluster;
                                // No cluster means the placeholder prefix CX is used.
                                if (OuderCluster == null)
                                {
                                    // Example: node id "N7" with no cluster gives "CX|N7".
                                    SourceIdCStr = "CX|" + SourceIdStr;
                                }
                                else
                                {
                                    // Example: cluster "C2" and node "N7" give "C2|N7".
                                    SourceIdCStr = MaakClusterIdStrVisualiseer(OuderCluster, GebruikClusterElementId) + "|" + SourceIdStr;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In a graph that is not condensed both ends are always treated as nodes;
                        // a cluster end here fails the cast.
                        SourceIdStr = MaakNodeIdStrVisualiseer(((WcGrGraphNode)(NextEdge.QHoortBijOuderNode.QHead.Data)), GraphInstantie, GebruikNodeElementId);
                        // Without clusters the plain id is unique enough.
                        SourceIdCStr = SourceIdStr;
                    }
                    // Tak naar kind
                    String TargetIdStr;
                    // Built the same way as the source, with the super-leaf taking the place of
                    // the super-root.
                    String TargetIdCStr;
                    // Condensed graphs can point at a cluster instead of a child node.
                    if (this.IsGecondenseerd)
                    {
                        // A missing child node means the edge points at a cluster.
                        if (NextEdge.QHoortBijKindNode == null)
                        {
                            // In dit geval is er geen koppeling naar child-knoop, dus naar cluster
                            TargetIdStr = MaakClusterIdStrVisualiseer((WcGrGraphCluster)NextEdge.QHoortBijKindCluster.QHead.Data,
                                                GebruikClusterElementId
                                                );
                            // The "|X" suffix marks a cluster end.
                            TargetIdCStr = TargetIdStr + "|X";
                        }
                        else
                        {
                            // Only the first child in the child queue is shown.
                            WcGrGraphElement KindElement = (WcGrGraphElement)(NextEdge.QHoortBijKindNode.QHead.Data);
                            // An edge into the super-leaf uses the SL sentinel id.
                            if (KindElement == this.SuperLeaf)
                            {
                                // Uses the SL id written as a sentinel row at the top of the node
                                // file.
                                TargetIdStr = "SL";
                                TargetIdCStr = "SL";
                                // Also drops the weight to 1; this overrides a weight already set
                                // for the source.
                                WeightStr = "1";
                            }
                            else
                            {
                                // In dit geval is wel koppeling naar child-knoop
                                TargetIdStr = MaakNodeIdStrVisualiseer(((WcGrGraphNode)KindElement), GraphInstantie, GebruikNodeElementId);
                                // A child node outside a cluster gets the CX prefix.
                                WcGrGraphCluster KindCluster = ((WcGrGraphNode)(KindElement)).ZitInCluster;
                                // No cluster means the placeholder prefix CX is used.
                                if (KindCluster == null)
                                {
                                    // Example: node id "N9" with no cluster gives "CX|N9".
                                    TargetIdCStr = "CX|" + TargetIdStr;
                                }
                                else
                                {
                                    // Example: cluster "C3" and node "N9" give "C3|N9".
                                    TargetIdCStr = MaakClusterIdStrVisualiseer(KindCluster, GebruikClusterElementId) + "|" + TargetIdStr;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Both ends are nodes in a graph that is not condensed.
                        TargetIdStr = MaakNodeIdStrVisualiseer(((WcGrGraphNode)(NextEdge.QHoortBijKindNode.QHead.Data)), GraphInstantie, GebruikNodeElementId);
                        // Without clusters the plain id is used.
                        TargetIdCStr = TargetIdStr;
                    }
                    // The edge id also serves as the label.
                    String EdgeIdStr;
                    // A condensed id includes the edge type, since two clusters can be joined by
                    // edges of several types.
                    if (this.IsGecondenseerd)
                    {
                        // Example: "[C2|N7]" + type + "[CX|N9]".
                        EdgeIdStr = "[" + SourceIdCStr + "]" + NextEdge.EdgeType.ToString() + "[" + TargetIdCStr + "]";
                    }
                    else
                    {
                        // Example: "N7|N9".
                        EdgeIdStr = SourceIdCStr + "|" + TargetIdCStr;
                    }
                    // Label
                    String EdgeLabelStr = EdgeIdStr;
                    // -----------------------
                    // Edge-information naar het TAK.xls bestand schrijven
                    // -----------------------
                    FileStreamTak.WriteLine(SourceIdStr + '\t' + TargetIdStr + '\t' + "Directed" + '\t' + EdgeIdStr + '\t' + EdgeLabelStr + '\t' + WeightStr);
                }
            }
            // The topological-sort chain is only drawn for a condensed graph and only on request.
            if (this.IsGecondenseerd && ToonTopologicalSortAlsTakken)
            {
                // -----------------------
                // Topological sort - hulptakken van rootsentinel-knoop naar leafsentinel knoop toevoegen
                // -----------------------
                WcGrGraphElement NextElement = this.SuperRoot;
                // Follows TopSort2Leaf from the super-root until the super-leaf; a chain that
                // never reaches SuperLeaf makes this loop endless.
                while (NextElement != this.SuperLeaf)
                {
                    // Id of the current element in the chain.
                    String ElementIdStr = MaakElementIdStrVisualiseer(NextElement, GraphInstantie, GebruikNodeElementId, GebruikClusterElementId);
                    // Id of the next element towards the leaf.
                    String TopSortGraphElementIdStr = MaakElementIdStrVisualiseer(NextElement.TopSort2Leaf, GraphInstantie,
                                                             GebruikNodeElementId, GebruikClusterElementId
                                                             );
                    // The helper edge is written from the next element back to the current one,
                    // marked "TS".
                    String EdgeIdStr = "[" + TopSortGraphElementIdStr + "]" + "TS" + "[" + ElementIdStr + "]";
                    // Weight 4 sets these helper edges apart from normal edges (5) and sentinel
                    // edges (1).
                    String WeightStr = "4";
                    //...............................
                    // Hulptak-informatie toevoegen
                    //...............................
                    FileStreamTak.WriteLine(TopSortGraphElementIdStr + '\t' + ElementIdStr + '\t' + "Directed" + '\t' + EdgeIdStr + '\t' + EdgeIdStr + '\t' + WeightStr);
                    // Step one element further towards the leaf.
                    NextElement = NextElement.TopSort2Leaf;
                }
            }
            // The files are closed before the asserts, so the output is complete even when a count
            // does not match.
            FileStreamKnp_.Close();
            // The edge file is closed as well before the count checks.
            FileStreamTak.Close();
            // The sentinel count is always 2, from the two sentinel rows.
            DhDbLog.LogTrace("WG_GR_G_VISUAGRI_STATS", DhDbLogSeverity.Trace, GraphLogStr, "Visualiseer graph: #Node=" + AantNodes.ToString() + ",#Cluster=" +
                AantClusters.ToString() + ", #Sentinel=" + AantElements.ToString() + ", #Edge=" + AantEdges.ToString()
                );
            // A mismatch between the written and the stored counts points to stray entries or
            // nulls in the element or edge lists.
            DhDbLog.LogAssert(AantNodes == this.AantNodes, "WG_GR_G_VISUAGRI_AANTNOD");
            // Clusters are only counted for a condensed graph, so a graph that is not condensed
            // must have this.AantClusters equal to 0.
            DhDbLog.LogAssert(AantClusters == this.AantClusters, "WG_GR_G_VISUAGRI_AANTCLUST");
            // Edge count written must equal the stored edge count.
            DhDbLog.LogAssert(AantEdges == this.AantEdges, "WG_GR_G_VISUAGRI_AANTEDG");
        }

        //***********************************************************************
        //* Method: ControleerConsistentieGraph
        //*
        //* Omschrijving: Controleert of de gegevens van de graph nog logisch consistent zijn, 
        //*   indien Exception-parameter gevuld is dan tevens eventueel een exception met melding
        //*
        //* Parameters:
        //*   [GeefExceptionBijFouten: Boolean]
        //*     
        //* Conventies:             
        //*   [<--COP_RETURN-->: Int32]
        //*   
        //* MTA:
        //* - Puur op Graphniveau, relatief dure methode om te gebruiken, let op
        //***********************************************************************
        public Int32 ControleerConsistentieGraph(String Tag, Boolean GeefExceptionBijFouten)
        {
            // Any failure inside the check is wrapped in a DhDbException tagged with the graph id.
            try
            {
                // With more than one session no session is used, so the check runs at graph level
                // only.
                WcGrSessie SessieTbvControle = null;
                // Only with exactly one session is that session's data included in the check.
                if (this.AantalSessies == 1)
                {
                    // slechts 1 sessie?
                    foreach (WcGrSessieSet NextSessieSet in this.SessieSetList)
                    {
                        // Empty session sets are skipped; the first session found is used.
                        if (NextSessieSet.SessieList.Count > 0)
                        {
                            // The first session of the first non-empty set is the one checked.
                            SessieTbvControle = NextSessieSet.SessieList[0];
                            // Stop at the first session found.
                            break;
                        }
                    }
                }
                // An id of -1 means the check covers no specific graph instance.
                return ControleerConsistentieGraphIntern(Tag, -1, SessieTbvControle, GeefExceptionBijFouten);
            }
            catch (Exception exc)
            {
                // The original exception is kept as the inner exception.
                throw new DhDbException("WG_GR_G_CONCONGR1_EXCEP", DhDbLogSeverity.Error, this.ApplicatieGraphIdStr, "Procedure ControleerConsistentieGraph (1) faalt", exc);
            }
        }

        //***********************************************************************
        //* Method: ControleerConsistentieGraph
        //*
        //* Omschrijving: Controleert of de gegevens van de graph nog logisch consistent zijn, 
        //*   indien Exception-parameter gevuld is dan tevens eventueel een exception met melding
        //*
        //* Parameters:
        //*   [GeefExceptionBijFouten: Boolean]
        //*     
        //* Conventies:             
        //*   [<--COP_RETURN-->: Int32]
        //*   
        //* MTA:
        //* - Puur op Graphniveau, relatief dure methode om te gebruiken, let op
        //***********************************************************************
        public Int32 ControleerConsistentieGraph(String Tag, Int32 GraphInstantieId, WcGrSessie Sessie, Boolean GeefExceptionBijFouten)
        {
            // Same wrapping as in the other overload, but with its own message code.
            try
            {
                // The caller chooses the instance and session to check.
                return ControleerConsistentieGraphIntern(Tag, GraphInstantieId, Sessie, GeefExceptionBijFouten);
            }
            catch (Exception exc)
            {
                // The original exception is kept as the inner exception.
                throw new DhDbException("WG_GR_G_CONCONGR2_EXCEP", DhDbLogSeverity.Error, this.ApplicatieGraphIdStr, "Procedure ControleerConsistentieGraph (2) faalt", exc);
            }
        }
    }
}
