/*
 * Holds a neighbourhood of graph instances with a table of neighbour couplings between them, and
 * pushes coupling changes into the active sessions of an attached session set. The constructor
 * copies the instance definitions into an array indexed by instance id. It fills each coupling
 * slot with the no-coupling marker, except the Eigen kind, which maps each instance to itself.
 * Adding, removing and changing a coupling each validate and rewrite the table, clear the
 * sessions' undo buffers, propagate from matching graph edges and may run a consistency check.
 * Close shuts the session set and drops the table, so it comes last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using DorviNo;


namespace ElriTra
{
    public class WcGrWijkInfo
    {
        private int ApplicatieWijkInfoId;           //Applicatie-interne Id van WijkInfo
        /// <summary>
        /// Built as "[W" + id + "]" in the constructor and passed as log context on every trace and
        /// error raised here.
        /// </summary>
        internal string ApplicatieWijkInfoIdStr;    //Zelfde Id tbv debuggen

        /// <summary>
        /// Stored wrapped in square brackets and shown in the Close trace message.
        /// </summary>
        internal string ApplicatieWijkInfoTag;      //Tag tbv identificatie tijdens debuggen

        internal const byte TYPOLOGIE_DIE_ER_NIET_TOE_DOET = 0;      //Bijv willekeurige EService die afhankelijkheden illustreert, niet relevant voor v1.0
        /// <summary>
        /// Marks an empty coupling slot; the constructor caps the instance count at 65534, so a
        /// real id stored as ushort never equals this value.
        /// </summary>
        internal const ushort GEEN_BUURKOPPELING = ushort.MaxValue;

        /// <summary>
        /// Optional; every session-related step checks it for null first, so without a set a
        /// coupling change only rewrites the table and nothing is propagated.
        /// </summary>
        internal WcGrSessieSet SessieSet;

        internal int AantalInstantiesInWijk;            //Aantal GraphInstanties; deze "zijn" de nodes in de DataGraph
        /// <summary>
        /// Starts at 0, so it stays 0 when every definition has typology 0; for example typologies
        /// 2, 5, 1 give 5.
        /// </summary>
        internal byte MaxTypologie;                           //Maximale waarde van Typologie over alle GraphInstanties

        /// <summary>
        /// The index equals the instance id handed out by the constructor, which is the position in
        /// the input list; the entries also carry the per-instance marks used by the duplicate
        /// check.
        /// </summary>
        internal sWcGrGraphInstDef[] GraphInstantieDefinities;                  //#Nodes

        //Buurkoppeling betekent dat twee Instanties "samen onder het zelfde circuitje hangen", ze horen "samen"
        //De loops in de grote graphstructuur worden gevormd door de relaties tussen klassen, instanties onderling.
        //Een buurkoppeling wordt dus altijd aangebracht bij twee GraphInstanties tgv elkaar.
        //Er worden 5 verschillende soorten van buurkoppelingen onderscheiden aan de hand van de andere GraphInstantie:
        // 1. Eigen      - de andere GraphInstantie is identiek (dus PivotGraphInstantieId==EenGraphInstantieId)
        // 2. BroerOmhoog- de andere GraphInstantie "hangt hoger", verondersteld wordt dat dan lager sowieso de 1e GraphInstantie ligt.
        // 3. BroerOmlaag-de andere GraphInstantie "hangt lager", verondersteld wordt dat dan hoger sowieso de 1e GraphInstantie ligt.
        // 4. ZusjeOmhoog-de andere GraphInstantie "hangt hoger", verondersteld wordt dat er sowieso tussenin 2 andere GraphInstanties liggen.
        // 5. ZusjeOmlaag-de andere GraphInstantie "hangt lager", verondersteld wordt dat er sowieso tussenin 2 andere GraphInstanties liggen.

        internal ushort[][] BuurKoppelingen = new ushort[WcGrBuurRelatie.AANTAL_BUURMAN_ITEMS][];

        //Constructor
        public WcGrWijkInfo(int ApplicatieWijkInfoId,string ApplicatieWijkInfoTag,List<sWcGrGraphInstantieDefinitie> GraphInstantieDefinities,out int[] GraphInstantieIds)
        {
            // The ids returned through the out parameter are simply 0..n-1 in input order; an
            // input list of three definitions yields 0, 1, 2.
            GraphInstantieIds=ConstructorSub(ApplicatieWijkInfoId,ApplicatieWijkInfoTag,GraphInstantieDefinities);
        }

        /// <summary>
        /// Does the actual setup and returns the id list; any exception inside, including one from
        /// reading Count on a null list, is rethrown wrapped in a DhDbException with the original
        /// as inner exception.
        /// </summary>
        private int[] ConstructorSub(int ApplicatieWijkInfoId,string ApplicatieWijkInfoTag,List<sWcGrGraphInstantieDefinitie> pGraphInstantieDefinities)
        {
            this.ApplicatieWijkInfoId=ApplicatieWijkInfoId;
            ApplicatieWijkInfoIdStr="[W"+ApplicatieWijkInfoId+"]";
            this.ApplicatieWijkInfoTag="["+ApplicatieWijkInfoTag+"]";
            try
            {
                DhDbLog.LogAssert(pGraphInstantieDefinities!=null,"WG_WI_WI_CTRS_GIDNULL");
                AantalInstantiesInWijk=pGraphInstantieDefinities.Count;

                DhDbLog.LogTrace("WG_WI_WI_CTRS_NEWWKINF",DhDbLogSeverity.Debug04,ApplicatieWijkInfoIdStr,
                    "Maak nieuwe WijkInfo "+ApplicatieWijkInfoIdStr+", tag="+ApplicatieWijkInfoTag+", #GraphInstantie="+AantalInstantiesInWijk);
                DhDbLog.LogAssert(AantalInstantiesInWijk!=0,"WG_WI_WI_CTRS_GIDLEEG");
                // The cap leaves 65535 free for GEEN_BUURKOPPELING, since ids are stored as ushort
                // in the coupling table.
                DhDbLog.LogAssert(AantalInstantiesInWijk<=ushort.MaxValue-1,"WG_WI_WI_CTRS_NGIBIG");

                this.GraphInstantieDefinities=new sWcGrGraphInstDef[AantalInstantiesInWijk];
                int[] GraphInstantieIdList=new int[AantalInstantiesInWijk];
                MaxTypologie=0;
                for (int i=0;i<GraphInstantieIdList.Length;i++)
                {
                    GraphInstantieIdList[i]=i;
                    sWcGrGraphInstantieDefinitie GraphInstantieDefinitie=pGraphInstantieDefinities[i];
                    byte Typologie=GraphInstantieDefinitie.Typologie;
                    if (Typologie>MaxTypologie)
                    {
                        MaxTypologie=Typologie;
                    }
                    // Debug id combining application id and position; application id 42 at
                    // position 3 gives "I42*3".
                    string InstantieIdStr="I"+GraphInstantieDefinitie.ApplicatieInstantieId+"*"+i;
                    this.GraphInstantieDefinities[i]=new sWcGrGraphInstDef(GraphInstantieDefinitie,InstantieIdStr);
                }

                ushort[] GeenBuurKoppelingenList=new ushort[AantalInstantiesInWijk];
                for (int i=0;i<GeenBuurKoppelingenList.Length;i++)
                {
                    GeenBuurKoppelingenList[i]=GEEN_BUURKOPPELING;
                }
                // The loop starts at 1, so slot 0 is not filled here; slot 1 takes the template
                // array itself and later slots get their own copies, so no two slots share
                // storage.
                for (int Index=1;Index<WcGrBuurRelatie.AANTAL_BUURMAN_ITEMS;Index++)
                {
                    if (Index==1)
                    {
                        BuurKoppelingen[Index]=GeenBuurKoppelingenList;
                    }
                    else
                    {
                        BuurKoppelingen[Index]=new ushort[AantalInstantiesInWijk];
                        Array.Copy(GeenBuurKoppelingenList,BuurKoppelingen[Index],AantalInstantiesInWijk);
                    }
                }
                // The Eigen slot is replaced by an identity map where entry i holds i, and the
                // add, remove and change methods assert BuurMan is not Eigen, so this map is never
                // overwritten through them.
                BuurKoppelingen[(int)WcGrBuurRelatie.eWcGrBuurMan.Eigen]=new ushort[AantalInstantiesInWijk];
                for (ushort i=0;i<BuurKoppelingen[(int)WcGrBuurRelatie.eWcGrBuurMan.Eigen].Length;i++)
                {
                    BuurKoppelingen[(int)WcGrBuurRelatie.eWcGrBuurMan.Eigen][i]=i;
                }

                return GraphInstantieIdList;
            }
            catch(Exception e)
            {
                throw new DhDbException("WG_WI_WI_CTRS_EXCEP",DhDbLogSeverity.Error,ApplicatieWijkInfoIdStr,"WijkInfo-constructor (sub) faalt",e);
            }
        }

        /// <summary>
        /// After Close the coupling table is null, so a later add, remove or change call throws and
        /// surfaces as a DhDbException; call it last.
        /// </summary>
        public void Close()
        {
            try
            {
                DhDbLog.LogTrace("WG_WI_WI_CLOSE_CLSWKINF",DhDbLogSeverity.Debug04,ApplicatieWijkInfoIdStr,
                    "Close WijkInfo "+ApplicatieWijkInfoIdStr+", tag="+ApplicatieWijkInfoTag);
                if (SessieSet!=null)
                {
                    SessieSet.Close();
                }
                BuurKoppelingen=null;
            }
            catch(Exception e)
            {
                throw new DhDbException("WG_WI_WI_CLOSE_EXCEP",DhDbLogSeverity.Error,ApplicatieWijkInfoIdStr,"Procedure WijkInfo.Close faalt",e);
            }
        }
        /// <summary>
        /// Public input form of an instance definition: the application's own instance id plus a
        /// typology byte, copied by the constructor.
        /// </summary>
        public struct sWcGrGraphInstantieDefinitie
        {
            public int ApplicatieInstantieId;
            public byte Typologie;
            public sWcGrGraphInstantieDefinitie(int ApplicatieInstantieId,byte Typologie)
            {
                this.ApplicatieInstantieId=ApplicatieInstantieId;
                this.Typologie=Typologie;
            }
        }

        /// <summary>
        /// Internal per-instance record with a mark byte; because it is a struct, the mark methods
        /// only take effect when called directly on the array element, as the duplicate check does,
        /// not on a copied local.
        /// </summary>
        internal struct sWcGrGraphInstDef
        {
            internal int ApplicatieInstantieId;
            internal byte Typologie;
            internal string InstantieIdStr;                 //Onafhankelijke identificatie, wordt niet gebruikt in procedures
            private eWcGrGraphInstDefMark GraphInstDefMark;
            
            internal sWcGrGraphInstDef(sWcGrGraphInstantieDefinitie GraphInstantieDefinitie,string InstantieIdStr)
            {
                this.ApplicatieInstantieId=GraphInstantieDefinitie.ApplicatieInstantieId;
                this.Typologie=GraphInstantieDefinitie.Typologie;
                this.InstantieIdStr=InstantieIdStr;
                GraphInstDefMark=eWcGrGraphInstDefMark.Geen;
            }

            internal void Markeer(eWcGrGraphInstDefMark Mask)
            {
                GraphInstDefMark|=Mask;
            }

            /// <summary>
            /// Test-and-set: returns true and sets the bits when none of Mark was set, and returns
            /// false, leaving the mark unchanged, when any of them was already set.
            /// </summary>
            internal bool MarkeerAlsNodig(eWcGrGraphInstDefMark Mark)
            {
                bool Resultaat=(GraphInstDefMark&Mark)==0;
                if (Resultaat)
                {
                    GraphInstDefMark|=Mark;
                }
                return Resultaat;
            }

            internal void OnMarkeer(eWcGrGraphInstDefMark Mask)
            {
                // Clears only the mask bits through the byte value; mark 0x01 with mask 0x01 gives
                // 0x01 & 0xFE = 0x00.
                GraphInstDefMark=(eWcGrGraphInstDefMark)(((byte)GraphInstDefMark) & ~(byte)Mask);
            }

            internal void OnMarkeer()
            {
                GraphInstDefMark=eWcGrGraphInstDefMark.Geen;
            }

            internal bool HeeftMarkering(eWcGrGraphInstDefMark Mask)
            {
                // True when any bit of the mask is set, not necessarily all of them.
                return (GraphInstDefMark&Mask)!=0;
            }

            [Flags]
            internal enum eWcGrGraphInstDefMark : byte
            {
                Geen    = 0x00,
                InGebruik = 0x01
            }
        }

        /// <summary>
        /// Sets the BuurMan slot of the pivot to the neighbour and, with OokAndersom, sets the
        /// reverse kind from GeefAndersomBuurman of the neighbour back to the pivot. With pivot 3
        /// and neighbour 7, slot [BuurMan][3] becomes 7 and, two-way, slot [reverse][7] becomes 3.
        /// Returns the changed session states, or null when nothing changed or no session is
        /// active.
        /// </summary>
        public List<WcGrSessie.WcGrSessieToestand> VoegToeBuurKoppeling(int PivotGraphInstantieId,WcGrBuurRelatie.eWcGrBuurMan BuurMan,int BuurGraphInstantieId,bool OokAndersom)
        {
            try
            {
                string OokAndersomStr=null;
                if (OokAndersom)
                {
                    OokAndersomStr=" en andersom";
                }
                DhDbLog.LogTrace("WG_WI_WI_VTBRKOP_VTBRKOP",DhDbLogSeverity.Trace,ApplicatieWijkInfoIdStr,
                    "VoegToe BuurKoppeling: GI "+PivotGraphInstantieId+" krijgt als "+BuurMan+"-buur GI "+BuurGraphInstantieId+OokAndersomStr);
                // Only upper bounds are asserted here; both target slots must still hold
                // GEEN_BUURKOPPELING.
                DhDbLog.LogAssert(PivotGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_VTBRKOP_PIVOTID");
                DhDbLog.LogAssert(BuurGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_VTBRKOP_BUURID");
                DhDbLog.LogAssert(BuurMan!=WcGrBuurRelatie.eWcGrBuurMan.Eigen,"WG_WI_WI_VTBRKOP_EIGEN");
                DhDbLog.LogAssert(BuurKoppelingen[(int)BuurMan][PivotGraphInstantieId]==GEEN_BUURKOPPELING,"WG_WI_WI_VTBRKOP_ALKOPPL1");
                WcGrBuurRelatie.eWcGrBuurMan BuurManAndersom;
                if (OokAndersom)
                {
                    BuurManAndersom=WcGrBuurRelatie.GeefAndersomBuurman(BuurMan);
                    DhDbLog.LogAssert(BuurKoppelingen[(int)BuurManAndersom][BuurGraphInstantieId]==GEEN_BUURKOPPELING,"WG_WI_WI_VTBRKOP_ALKOPPL2");
                }
                else
                {
                    // Placeholder only; the propagation ignores this value when OokAndersom is
                    // false.
                    BuurManAndersom=WcGrBuurRelatie.eWcGrBuurMan.Eigen;
                }
                BuurKoppelingen[(int)BuurMan][PivotGraphInstantieId]=(ushort)BuurGraphInstantieId;
                if (OokAndersom)
                {
                    BuurKoppelingen[(int)BuurManAndersom][BuurGraphInstantieId]=(ushort)PivotGraphInstantieId;
                }

                // Undo buffers are cleared before propagating, so no session keeps undo entries
                // spanning the coupling change.
                MaakAlleUndoBuffersInMijnSessiesLeeg();
                List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList;
                PropageerWegensBuurKoppeling(PivotGraphInstantieId,BuurGraphInstantieId,BuurMan,BuurManAndersom,OokAndersom,
                    out GewijzigdeToestandSessieList);
                // The consistency check runs only when the graph asks for checks after mutations.
                if (SessieSet!=null && SessieSet.Graph.mNaMutatiesConsistentieControleren)
                {
                    SessieSet.Graph.ControleerConsistentieGraph("Na VoegToe BuurKoppeling",true);
                }

                return GewijzigdeToestandSessieList;
            }
            catch (Exception e)
            {
                throw new DhDbException("WG_WI_WI_VTBRKOP_EXCEP",DhDbLogSeverity.Error,ApplicatieWijkInfoIdStr,"Procedure VoegToeBuurKoppeling faalt",e);
            }
        }

        /// <summary>
        /// Mirror of the add: asserts each slot currently points to the expected instance, then
        /// resets it to GEEN_BUURKOPPELING, with the same undo clearing, propagation and return
        /// value.
        /// </summary>
        public List<WcGrSessie.WcGrSessieToestand> VerwijderBuurKoppeling(int PivotGraphInstantieId,WcGrBuurRelatie.eWcGrBuurMan BuurMan,int BuurGraphInstantieId,bool OokAndersom)
        {
            try
            {
                string OokAndersomStr=null;
                if (OokAndersom)
                {
                    OokAndersomStr=" en andersom";
                }
                DhDbLog.LogTrace("WG_WI_WI_VWBRKOP_VWBRKOP",DhDbLogSeverity.Trace,ApplicatieWijkInfoIdStr,
                    "Verwijder BuurKoppeling: GI "+PivotGraphInstantieId+" verliest als "+BuurMan+"-buur GI "+BuurGraphInstantieId+OokAndersomStr);
                DhDbLog.LogAssert(PivotGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_VWBRKOP_PIVOTID");
                DhDbLog.LogAssert(BuurGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_VWBRKOP_BUURID");
                DhDbLog.LogAssert(BuurMan!=WcGrBuurRelatie.eWcGrBuurMan.Eigen,"WG_WI_WI_VWBRKOP_EIGEN");
                DhDbLog.LogAssert(BuurKoppelingen[(int)BuurMan][PivotGraphInstantieId]==(ushort)BuurGraphInstantieId,"WG_WI_WI_VWBRKOP_ALKOPPL1");
                WcGrBuurRelatie.eWcGrBuurMan BuurManAndersom;
                if (OokAndersom)
                {
                    BuurManAndersom=WcGrBuurRelatie.GeefAndersomBuurman(BuurMan);
                    DhDbLog.LogAssert(BuurKoppelingen[(int)BuurManAndersom][BuurGraphInstantieId]==(ushort)PivotGraphInstantieId,"WG_WI_WI_VWBRKOP_ALKOPPL2");
                }
                else
                {
                    BuurManAndersom=WcGrBuurRelatie.eWcGrBuurMan.Eigen;
                }
                BuurKoppelingen[(int)BuurMan][PivotGraphInstantieId]=GEEN_BUURKOPPELING;
                if (OokAndersom)
                {
                    BuurKoppelingen[(int)BuurManAndersom][BuurGraphInstantieId]=GEEN_BUURKOPPELING;
                }

                MaakAlleUndoBuffersInMijnSessiesLeeg();
                List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList;
                PropageerWegensBuurKoppeling(PivotGraphInstantieId,BuurGraphInstantieId,BuurMan,BuurManAndersom,OokAndersom,
                    out GewijzigdeToestandSessieList);
                if (SessieSet!=null && SessieSet.Graph.mNaMutatiesConsistentieControleren)
                {
                    SessieSet.Graph.ControleerConsistentieGraph("Na Verwijder BuurKoppeling",true);
                }

                return GewijzigdeToestandSessieList;
            }
            catch (Exception e)
            {
                throw new DhDbException("WG_WI_WI_VWBRKOP_EXCEP",DhDbLogSeverity.Error,ApplicatieWijkInfoIdStr,"Procedure VerwijderBuurKoppeling faalt",e);
            }
        }

        /// <summary>
        /// Replaces the neighbour in one slot only; unlike add and remove there is no two-way
        /// option, and no reverse slot of the old or new neighbour is read or written.
        /// </summary>
        public List<WcGrSessie.WcGrSessieToestand> WijzigBuurKoppeling(int PivotGraphInstantieId,WcGrBuurRelatie.eWcGrBuurMan BuurMan,int OudeBuurGraphInstantieId,int NieuweBuurGraphInstantieId)
        {
            try
            {
                DhDbLog.LogTrace("WG_WI_WI_WZBRKOP_WZBRKOP",DhDbLogSeverity.Trace,ApplicatieWijkInfoIdStr,
                    "Wijzig BuurKoppeling: GI "+PivotGraphInstantieId+" krijgt als "+BuurMan+"-buur GI "+NieuweBuurGraphInstantieId+" ipv GI "+OudeBuurGraphInstantieId);
                DhDbLog.LogAssert(PivotGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_WZBRKOP_PIVOTID");
                DhDbLog.LogAssert(OudeBuurGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_WZBRKOP_OBUURID");
                DhDbLog.LogAssert(NieuweBuurGraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_WZBRKOP_NBUURID");
                DhDbLog.LogAssert(BuurMan!=WcGrBuurRelatie.eWcGrBuurMan.Eigen,"WG_WI_WI_WZBRKOP_EIGEN");
                DhDbLog.LogAssert(BuurKoppelingen[(int)BuurMan][PivotGraphInstantieId]==(ushort)OudeBuurGraphInstantieId,"WG_WI_WI_WZBRKOP_ALKOPPL");
                BuurKoppelingen[(int)BuurMan][PivotGraphInstantieId]=(ushort)NieuweBuurGraphInstantieId;

                MaakAlleUndoBuffersInMijnSessiesLeeg();
                List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList;
                // Neighbour id 0 and Eigen are placeholders: with OokAndersom false the
                // propagation reads neither, so only edges matching BuurMan are extended, starting
                // from the pivot.
                PropageerWegensBuurKoppeling(PivotGraphInstantieId,0,BuurMan,WcGrBuurRelatie.eWcGrBuurMan.Eigen,false,
                    out GewijzigdeToestandSessieList);
                if (SessieSet!=null && SessieSet.Graph.mNaMutatiesConsistentieControleren)
                {
                    SessieSet.Graph.ControleerConsistentieGraph("Na Wijzig BuurKoppeling",true);
                }

                return GewijzigdeToestandSessieList;
            }
            catch (Exception e)
            {
                throw new DhDbException("WG_WI_WI_WZBRKOP_EXCEP",DhDbLogSeverity.Error,ApplicatieWijkInfoIdStr,"Procedure WijzigBuurKoppeling faalt",e);
            }
        }

        /// <summary>
        /// Collects the child elements of the graph's coupling edges whose neighbour flags overlap
        /// the changed kinds, pairs each with the instance to start from, and propagates down from
        /// them in every active session. The out list stays null when there is no session set, no
        /// active session, no matching edge, or no session reported a change.
        /// </summary>
        private void PropageerWegensBuurKoppeling(int PivotGraphInstantieId,int BuurGraphInstantieId,
            WcGrBuurRelatie.eWcGrBuurMan BuurMan,WcGrBuurRelatie.eWcGrBuurMan BuurManAndersom,bool OokAndersom,out List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList)
        {
            GewijzigdeToestandSessieList=null;
            if (SessieSet!=null && SessieSet.AantalActieveSessies!=0)
            {
                //Init
                List<WcGrGraphElement> ElementList=new List<WcGrGraphElement>(10);
                List<int> GraphInstantieIdList=new List<int>(10);
                WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags1=WcGrBuurRelatie.Buurman2BuurmanFlags(BuurMan);
                WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags2;
                WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags;
                if (OokAndersom)
                {
                    BuurManFlags2=WcGrBuurRelatie.Buurman2BuurmanFlags(BuurManAndersom);
                    BuurManFlags=BuurManFlags1|BuurManFlags2;
                }
                else
                {
                    BuurManFlags2=WcGrBuurRelatie.eWcGrBuurManFlags.Geen;
                    BuurManFlags=BuurManFlags1;
                }

                //Bepaal te "extenden" NIET-overgeneraliseerde GraphEdges
                foreach (WcGrGraphEdge NietOGGraphEdge in SessieSet.Graph.KoppelEdgeList)
                {
                    // In two-way mode an edge matching both kinds is added twice, once with the
                    // pivot and once with the neighbour; ElementList and GraphInstantieIdList stay
                    // index-aligned.
                    if ((NietOGGraphEdge.BuurManFlags&BuurManFlags)!=0)
                    {
                        WcGrGraphElement ChildElement=NietOGGraphEdge.GeefKindElementMacro();
                        // In one-way mode every edge reaching this point matches BuurManFlags1, so
                        // it is always paired with the pivot.
                        if (!OokAndersom || (NietOGGraphEdge.BuurManFlags&BuurManFlags1)!=0)
                        {
                            ElementList.Add(ChildElement);
                            GraphInstantieIdList.Add(PivotGraphInstantieId);
                        }
                        if (OokAndersom && (NietOGGraphEdge.BuurManFlags&BuurManFlags2)!=0)
                        {
                            ElementList.Add(ChildElement);
                            GraphInstantieIdList.Add(BuurGraphInstantieId);
                        }
                    }
                }

                if (ElementList.Count!=0)
                {
                    GewijzigdeToestandSessieList=new List<WcGrSessie.WcGrSessieToestand>(SessieSet.AantalActieveSessies);
                    // One count per instance, shared across sessions and zeroed after each session
                    // that returned a state.
                    ushort[] BijlAantShareBuffer=new ushort[AantalInstantiesInWijk];
                    //Propageer (=extend) NIET-overgeneraliseerde GraphEdges
                    foreach (WcGrSessie Sessie in SessieSet.SessieList)
                    {
                        if (Sessie.IsActief)
                        {
                            List<WcGrSessie.WcGrSessieToestand> NewSessieToestandList;
                            SessieSet.Graph.PropageerDownVanuitElementen(ElementList,GraphInstantieIdList,Sessie,WcGrGraph.eWcGrPropagatieModus.Klassiek|WcGrGraph.eWcGrPropagatieModus.Scatter,BijlAantShareBuffer,
                                out NewSessieToestandList);
                            if (NewSessieToestandList!=null && NewSessieToestandList.Count!=0)
                            {
                                // Each session is expected to yield at most one state, and only
                                // the first is kept.
                                DhDbLog.LogAssert(NewSessieToestandList.Count==1,"WG_WI_WI_PRWGBRKP_SESCNT");
                                GewijzigdeToestandSessieList.Add(NewSessieToestandList[0]);
                                Array.Clear(BijlAantShareBuffer,0,AantalInstantiesInWijk);
                            }
                        }
                    }
                    // An empty list becomes null, so callers see null for every no-change outcome.
                    if (GewijzigdeToestandSessieList.Count==0)
                    {
                        GewijzigdeToestandSessieList=null;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing without a session set.
        /// </summary>
        private void MaakAlleUndoBuffersInMijnSessiesLeeg()
        {
            if (SessieSet!=null)
            {
                SessieSet.MaakAlleUndoBuffersInMijnSessiesLeeg();
            }
        }

        /// <summary>
        /// Asserts every id lies in 0..AantalInstantiesInWijk-1 and appears once. Duplicates are
        /// found by marking each instance InGebruik, where a second hit returns false. For ids 2,
        /// 5, 2, the first 2 and the 5 get marked and the second 2 fails, so the duplicate is 2.
        /// The check relies on no InGebruik mark being set on entry.
        /// </summary>
        internal void CheckGraphInstantieIdOpRangeEnDubbelen(List<int> GraphInstantieIdList)
        {
            foreach (int GraphInstantieId in GraphInstantieIdList)
            {
                DhDbLog.LogAssert(GraphInstantieId>=0,"WG_WI_WI_CHGIIDRD_GIIDNEG");
                DhDbLog.LogAssert(GraphInstantieId<AantalInstantiesInWijk,"WG_WI_WI_CHGIIDRD_GIIDBIG");
            }

            //Check dubbelen
            int FirstGraphInstantieId_Dubbel=-1;
            foreach (int GraphInstantieId in GraphInstantieIdList)
            {
                if (!GraphInstantieDefinities[GraphInstantieId].MarkeerAlsNodig(sWcGrGraphInstDef.eWcGrGraphInstDefMark.InGebruik))
                {
                    // Despite the variable name, this keeps the last duplicate seen, not the
                    // first.
                    FirstGraphInstantieId_Dubbel=GraphInstantieId;
                }
            }
            //De-markeer de gemarkeerde...
            foreach (int GraphInstantieId in GraphInstantieIdList)
            {
                // Marks are cleared for every listed id before the duplicate assert, so they do
                // not outlive the call even when a duplicate is reported.
                GraphInstantieDefinities[GraphInstantieId].OnMarkeer(sWcGrGraphInstDef.eWcGrGraphInstDefMark.InGebruik);
            }
            DhDbLog.LogAssert(FirstGraphInstantieId_Dubbel<0,"WG_WI_WI_CHGIIDRD_GIDUBBL");
        }
    }
}
