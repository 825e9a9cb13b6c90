/*
 * Keeps the state of one session in a session set: one GraphInstantie status row per instance in
 * the wijk, the worklist arrays used during propagation, and an optional undo ring buffer.
 * Construction and cloning register the session in SessieSet.SessieList and keep the set's and
 * graph's session counters in step; Activeer switches the session on and runs a full downward
 * propagation, and Close undoes the registration. The query methods turn raw element status into
 * application-level state objects, and GeefInfoOverNodeVoorApplicatielaag applies the set's
 * exclusions on the way. ZetWaarde(s) and VerwerkWensWaardes hand the work to the graph, push the
 * returned undo information and return the changed state, while Undo pops a snapshot and writes it
 * back. The exclusion methods decide per instance whether to propagate again or only to report a
 * change of the valid flag.
 */
using DorviNo;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ElriTra
{
    /// <summary>
    /// WcGrSessie: Sessie binnen een SessieSet, houdt de toestand van alle GraphInstanties bij
    /// </summary>
    public class WcGrSessie
    {
        #region Velden

        /// <summary>
        /// Application-level id of the session. KloonSessie (3) rewrites it together with
        /// SessieIdStr, ApplicatieSessieIdStr and ApplicatieSessieTag, so the four always describe
        /// the same id; for example, id 7 gives SessieIdStr "S7" and ApplicatieSessieIdStr "[S7]".
        /// </summary>
        internal int ApplicatieSessieId;
        internal string SessieIdStr;
        internal string ApplicatieSessieIdStr;
        /// <summary>
        /// Stored wrapped in brackets, so a tag "abc" is kept as "[abc]". It is only used in log
        /// and trace text.
        /// </summary>
        private string ApplicatieSessieTag;
        /// <summary>
        /// Back reference to the owning set. Close sets it to null, and IsLevend reads null as
        /// "session closed", which makes the clone routines refuse the session.
        /// </summary>
        internal WcGrSessieSet SessieSet;
        /// <summary>
        /// Position of this session in SessieSet.SessieList. Close uses it to remove the session
        /// without searching the list, and it patches the index of whichever session it moves into
        /// the freed slot. It is -1 after Close.
        /// </summary>
        private int IndexInSessieSet;
        /// <summary>
        /// One GraphInstantie per instance of the wijk, indexed by GraphInstantieId (0 to
        /// AantalInstantiesInWijk - 1). Every query, undo and exclusion method reads the element
        /// status from GraphInstanties[id].ElementStatusRow.
        /// </summary>
        internal WcGrGraphInstantie[] GraphInstanties;

        /// <summary>
        /// Placeholders that fill the single slot of the ExactEen lists whenever that slot is not
        /// in use.
        /// </summary>
        internal const WcGrGraphElement DummyVoorExactEenElement = null;
        internal const byte DummyVoorExactEenWensWaarde = 255;
        private const int DummyVoorExactEenGraphInstantieId = -1;

        /// <summary>
        /// Each change of this flag is mirrored in SessieSet.AantalActieveSessies and
        /// Graph.AantalActieveSessies: in the clone constructor, in KloonSessieSub, in Activeer and
        /// in Close. A change made anywhere else would leave those counters wrong.
        /// </summary>
        internal bool IsActief;
        /// <summary>
        /// One UInt16 per element slot of the graph (RuimteVoorElementenInInstanties long). New
        /// slots always start at 65535, the largest UInt16 value, both here and in
        /// ReserveerElementPlekken.
        /// </summary>
        internal UInt16[] GraphInstantieWerkLijsten;

        internal const UInt16 DEELGRAPH_WORKLIST_INDEX_QUATANO = 0;
        /// <summary>
        /// Indexed by DeelGraphId and sized RuimteVoorDeelGraphsInSessies. It holds, per deelgraph,
        /// its worklist position plus one, as VoegToeAanDeelGraphWorkList explains.
        /// </summary>
        internal UInt16[] DeelGraphWorkListIndexRow;
        /// <summary>
        /// Number of entries in use at the front of DeelGraphWorkList; it is also the slot where
        /// the next new deelgraph is written.
        /// </summary>
        internal UInt16 AantalDeelGraphsInWorkList;
        /// <summary>
        /// Worklist entries in the order their deelgraphs were first added; each entry merges all
        /// additions for the same deelgraph.
        /// </summary>
        internal sWcGrDeelGraphPropagatieData[] DeelGraphWorkList;

        /// <summary>
        /// Each stored item is one undo step: the list of instance status snapshots recorded by one
        /// propagation. The buffer is null while the session is inactive or when UndoBufferLengte
        /// is 0.
        /// </summary>
        internal AldeRenRingBuffer<List<WcGrGraphInstantieStatusData>> UndoBuffer;
        /// <summary>
        /// Capacity of the undo ring buffer. ZetUndoBufferLengte sets it from either the default or
        /// the static setting.
        /// </summary>
        internal UInt16 UndoBufferLengte;
        internal const UInt16 DEFAULT_UNDO_BUFFER_LENGTE = 20;

        /// <summary>
        /// Each ExactEen list always holds exactly one entry, so a single-instance call can reuse
        /// the list-based methods without allocating a list. ZetWaarde fills
        /// ExactEenGraphInstantieId[0] for the length of one call and then puts the placeholder
        /// back.
        /// </summary>
        internal List<WcGrGraphElement> ExactEenElement = new List<WcGrGraphElement>(1);
        internal List<byte> ExactEenWensWaarde = new List<byte>(1);
        internal List<int> ExactEenGraphInstantieId = new List<int>(1);

        #endregion

        #region Constructors and es: publics

        /// <summary>
        /// Maak een nieuwe Sessie op basis van een gegeven SessieSet, ApplicatieSessieId en ApplicatieSessieTag
        /// </summary>
        /// <param name="ApplicatieSessieId">Applicatielaag Sessie-id: uniek binnen SessieSet, wordt verwerkt in de Applicatielaag</param>
        /// <param name="ApplicatieSessieTag">Applicatielaag Sessie-tag: vrij te kiezen tekststring, kan voor statistiek gebruikt worden</param>
        /// <param name="SessieSet">SessieSet waartoe de Sessie zal behoren.</param>
        public WcGrSessie(int ApplicatieSessieId, string ApplicatieSessieTag, WcGrSessieSet SessieSet)
        {
            // Any failure while building the session is rethrown as a DhDbException carrying the
            // session id string, with the original exception as inner exception.
            try
            {
                ConstructorSub(ApplicatieSessieId, ApplicatieSessieTag, SessieSet, null);
            }
            catch (Exception Ex)
            {
                // ConstructorSub sets this string in its second step. If that step was not
                // reached, the string is rebuilt here in the same "[S<id>]" form, so the exception
                // always names the session.
                if (this.ApplicatieSessieIdStr == null)
                {
                    this.ApplicatieSessieIdStr = "[S" + ApplicatieSessieId.ToString() + "]";
                }
                throw new DhDbException("WG_SE_SE_CTR_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Sessie-constructor faalt", Ex);
            }
        }

        /// <summary>
        /// Interne constructor, gebruikt bij KloonSessie, sla IndexInSessieSet op
        /// </summary>
        private WcGrSessie(int ApplicatieSessieId, string ApplicatieSessieTag, WcGrSessie BronSessie)
        {
            // This constructor has no try/catch of its own; KloonSessie (1) wraps the call and
            // turns failures into a DhDbException.
            ConstructorSub(ApplicatieSessieId, ApplicatieSessieTag, BronSessie.SessieSet, BronSessie);
        }

        /// <summary>
        /// Hulp-subroutine van de constructors (1) en (2)
        /// </summary>
        private void ConstructorSub(int ApplicatieSessieId, string ApplicatieSessieTag, WcGrSessieSet SessieSet, WcGrSessie BronSessie)
        {
            // The id strings are formatted before the first assertion, so any log or exception
            // produced later already carries the session id.
            this.SessieIdStr = "S" + ApplicatieSessieId.ToString();
            this.ApplicatieSessieIdStr = "[S" + ApplicatieSessieId.ToString() + "]";
            this.ApplicatieSessieTag = "[" + ApplicatieSessieTag + "]";
            // Preconditions are checked with LogAssert: the set is not null, the set is alive, and
            // its graph is condensed. SessieSet.Graph is read only after the null check.
            DhDbLog.LogAssert(SessieSet != null, "WG_SE_SE_CTRS_SSETNULL");
            DhDbLog.LogAssert(SessieSet.IsLevend, "WG_SE_SE_CTRS_SSETDOOD");
            WcGrGraph ThisGraph = SessieSet.Graph;
            DhDbLog.LogAssert(ThisGraph.IsGecondenseerd, "WG_SE_SE_CTRS_CONDENS");

            this.ApplicatieSessieId = ApplicatieSessieId;
            string StrNewSessie = "Maak nieuwe Sessie " + this.ApplicatieSessieIdStr + ", tag=" + ApplicatieSessieTag;
            string StrSessieSet = ", SessieSet=" + SessieSet.ApplicatieSessieSetIdStr + SessieSet.ApplicatieSessieSetTag;
            // The trace message differs only in whether it names a source session; a clone also
            // logs the source's id and tag.
            if (BronSessie == null)
            {
                DhDbLog.LogTrace("WG_SE_SE_CTRS_NEWSES", DhDbLogSeverity.Debug, this.ApplicatieSessieIdStr,
                                        StrNewSessie + StrSessieSet);
            }
            else
            {
                string StrVanuitSessie = " uit Sessie " + BronSessie.ApplicatieSessieIdStr + ", tag=" + BronSessie.ApplicatieSessieTag;
                DhDbLog.LogTrace("WG_SE_SE_CTRS_NEWSESKLON", DhDbLogSeverity.Debug, this.ApplicatieSessieIdStr,
                                        StrNewSessie + StrVanuitSessie + StrSessieSet);
            }
            // The index is taken before the Add, so it equals the slot Add fills: with 3 sessions
            // already in the list, this session gets index 3.
            this.SessieSet = SessieSet;
            this.IndexInSessieSet = SessieSet.SessieList.Count;
            SessieSet.SessieList.Add(this);
            // AantalSessies counts every session, active or not; only Close decrements it.
            SessieSet.Graph.AantalSessies++;

            // This has to run before AlloceerUndoBuffer in the clone branch, because the buffer is
            // sized from UndoBufferLengte.
            ZetUndoBufferLengte();

            // A new session starts with a fresh worklist array. A clone starts with a copy of the
            // source's array instead.
            if (BronSessie == null)
            {
                // ======================================================================
                this.GraphInstantieWerkLijsten = new UInt16[ThisGraph.RuimteVoorElementenInInstanties];
                // Every slot starts at 65535, the same start value ReserveerElementPlekken gives
                // to slots added later.
                for (int j = 0; j < this.GraphInstantieWerkLijsten.Length; j++)
                {
                    this.GraphInstantieWerkLijsten[j] = 65535;
                }
                // ======================================================================
            }
            else
            {
                // Clone copies the UInt16 values, so later changes to either session's worklist do
                // not affect the other.
                this.GraphInstantieWerkLijsten = (UInt16[])BronSessie.GraphInstantieWerkLijsten.Clone();

                // kloon-boolean beslissen op basis BronSessie
                if (BronSessie.IsActief)
                {
                    this.IsActief = true;
                    SessieSet.AantalActieveSessies++;
                    ThisGraph.AantalActieveSessies++;
                    AlloceerUndoBuffer();
                }
                
            }
            // geen kloon-boolean:
            // --------------
            this.DeelGraphWorkListIndexRow = new UInt16[ThisGraph.RuimteVoorDeelGraphsInSessies];
            this.AantalDeelGraphsInWorkList = 0;

            // invullen dummy-element voor ExactEenElement en ExactEenGraphInstantieId
            this.ExactEenElement.Add(null);
            this.ExactEenWensWaarde.Add(DummyVoorExactEenWensWaarde);
            this.ExactEenGraphInstantieId.Add(DummyVoorExactEenGraphInstantieId);

            // ========================================================
            this.DeelGraphWorkList = new sWcGrDeelGraphPropagatieData[ThisGraph.RuimteVoorDeelGraphsInSessies];

            // The array length comes from the wijk, so sessions in the same set have equally long
            // GraphInstanties arrays. KloonSessieSub relies on this when it copies instance by
            // instance.
            this.GraphInstanties = new WcGrGraphInstantie[SessieSet.WijkInfo.AantalInstantiesInWijk];
            
            if (BronSessie == null)
            {
                // Instance 0 is built without a template, and every other instance is built with
                // instance 0 as its template.
                this.GraphInstanties[0] = new WcGrGraphInstantie(ThisGraph, 0, null);
                WcGrGraphInstantie TemplateGraphInstantie = this.GraphInstanties[0];
                for (UInt16 i = 1; i < this.GraphInstanties.Length; i++)
                {
                    this.GraphInstanties[i] = new WcGrGraphInstantie(ThisGraph, i, TemplateGraphInstantie);
                }
            }
            else
            {
                // Each clone instance is built from the source instance with the same index. This
                // needs the source to have at least as many instances, which holds because both
                // sessions share the same SessieSet.
                for (UInt16 i = 0; i < this.GraphInstanties.Length; i++)
                {
                    this.GraphInstanties[i] = new WcGrGraphInstantie(ThisGraph, i, BronSessie.GraphInstanties[i]);
                }
            }

            // ========================================================
        }
        #endregion

        #region KloonSessie publics

        /// <summary>
        /// Inst-routine om een nieuwe kloon-Sessie te maken (1)
        /// </summary>
        public WcGrSessie KloonSessie(int KloonApplicatieSessieId, string KloonApplicatieSessieTag)
        {
            // Version (1) creates a new session in this session's set, using the private clone
            // constructor.
            try
            {
                // A closed session (SessieSet null) cannot be cloned.
                DhDbLog.LogAssert(IsLevend, "WG_SE_SE_KLONSES1_SESDOOD");
                return new WcGrSessie(KloonApplicatieSessieId, KloonApplicatieSessieTag, this);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_KLONSES1_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr,
                                        "Procedure KloonSessie (1) faalt", Ex);
            }
        }

        /// <summary>
        /// Statische routine om een bestaande Sessie te kloneren.
        /// Versie (2) kent DoelSessie.ApplicatieSessieId en DoelSessie.ApplicatieSessieTag
        /// </summary>
        public static void KloonSessie(WcGrSessie BronSessie, WcGrSessie DoelSessie)
        {
            // Version (2) copies the state into an existing DoelSessie and keeps the target's own
            // id and tag.
            try
            {
                KloonSessieSub(BronSessie, DoelSessie, false, 0, null);
            }
            catch (Exception Ex)
            {
                // The exception context lists whichever of the two sessions is non-null, for
                // example "[S1][S2]" when both are set.
                string StrSessies = null;
                if (BronSessie != null)
                {
                    StrSessies = BronSessie.ApplicatieSessieIdStr; 
                }
                if (DoelSessie != null)
                {
                    StrSessies += DoelSessie.ApplicatieSessieIdStr;
                }
                throw new DhDbException("WG_SE_SE_KLONSES2_EXCEP", DhDbLogSeverity.Error, StrSessies,
                                        "Procedure KloonSessie (2) faalt", Ex);
            }
        }
        /// <summary>
        /// Statische routine om een bestaande Sessie te kloneren.
        /// Versie (3) krijgt DoelSessie.ApplicatieSessieId en DoelSessie.ApplicatieSessieTag als argument
        /// </summary>
        public static void KloonSessie(WcGrSessie BronSessie, WcGrSessie DoelSessie,
                        int NewDoelApplicatieSessieId, string NewDoelApplicatieSessieTag)
        {
            try
            {
                // Version (3) first gives DoelSessie the new id and tag, then copies the state.
                KloonSessieSub(BronSessie, DoelSessie, true, NewDoelApplicatieSessieId, NewDoelApplicatieSessieTag);
            }
            catch (Exception Ex)
            {
                string StrSessies = null;
                if (BronSessie != null)
                {
                    StrSessies = BronSessie.ApplicatieSessieIdStr;
                }
                if (DoelSessie != null)
                {
                    StrSessies += DoelSessie.ApplicatieSessieIdStr;
                }
                throw new DhDbException("WG_SE_SE_KLONSES3_EXCEP", DhDbLogSeverity.Error, StrSessies,
                                        "Procedure KloonSessie (3) faalt", Ex);
            }
        }

        /// <summary>
        /// Hulp-routine voor de KloonSessie-varianten
        /// </summary>
        private static void KloonSessieSub(WcGrSessie BronSessie, WcGrSessie DoelSessie,
                        bool NewDoelIdentificatie, int NewDoelApplicatieSessieId, string NewDoelApplicatieSessieTag)
        {
            // Preconditions: both sessions are non-null and alive, and they belong to the same
            // SessieSet, so their instance arrays and status rows have matching sizes.
            DhDbLog.LogAssert(BronSessie != null, "WG_SE_SE_KLONSESS_BRSESNULL");
            DhDbLog.LogAssert(DoelSessie != null, "WG_SE_SE_KLONSESS_DLSESNULL");
            DhDbLog.LogAssert(BronSessie.IsLevend, "WG_SE_SE_KLONSESS_BRSESDOOD");
            DhDbLog.LogAssert(DoelSessie.IsLevend, "WG_SE_SE_KLONSESS_DLSESDOOD");
            WcGrSessieSet SessieSet = BronSessie.SessieSet;
            DhDbLog.LogAssert(SessieSet == DoelSessie.SessieSet, "WG_SE_SE_KLONSESS_SSETDIFF");

            // The target's old id and tag are kept here so the rename trace can show both the old
            // and the new identity.
            string DoelIdVoorRename = null;
            string TagDoelIdVoorRename = null;
            // The rename updates all four identity fields in the same formats ConstructorSub uses.
            // The target keeps its place in SessieList, because IndexInSessieSet is not touched.
            if (NewDoelIdentificatie == true)
            {
                DoelIdVoorRename = DoelSessie.ApplicatieSessieIdStr + ",tag=" + DoelSessie.ApplicatieSessieTag;
                TagDoelIdVoorRename = DoelSessie.ApplicatieSessieIdStr;
                DoelSessie.ApplicatieSessieId = NewDoelApplicatieSessieId;
                DoelSessie.SessieIdStr = "S" + NewDoelApplicatieSessieId;
                DoelSessie.ApplicatieSessieIdStr = "[S" + NewDoelApplicatieSessieId + "]";
                DoelSessie.ApplicatieSessieTag = "[" + NewDoelApplicatieSessieTag + "]";
            }
            string StrDoel = DoelSessie.ApplicatieSessieIdStr + ",tag=" + DoelSessie.ApplicatieSessieTag;
            string StrSessieSet = "], SessieSet=" + SessieSet.ApplicatieSessieSetIdStr + SessieSet.ApplicatieSessieSetTag;
            if (NewDoelIdentificatie == true)
            {
                DhDbLog.LogTrace("WG_SE_SE_KLONSESS_RENAM", DhDbLogSeverity.Debug,
                                 BronSessie.ApplicatieSessieTag + TagDoelIdVoorRename + DoelSessie.ApplicatieSessieIdStr,
                                 "Rename kloon-Sessie van [" + DoelIdVoorRename + "] naar [" + StrDoel + StrSessieSet);
            }
            string StrVan = BronSessie.ApplicatieSessieIdStr + ",tag=" + BronSessie.ApplicatieSessieTag + DoelSessie.ApplicatieSessieIdStr;
            DhDbLog.LogTrace("WG_SE_SE_KLONSESS_SESKLON", DhDbLogSeverity.Debug, BronSessie.ApplicatieSessieIdStr,
                                "Kloon Sessie [" + StrVan + "] naar bestaande kloon-Sessie [" + StrDoel + StrSessieSet);

            // Only the element status rows are copied, the first RuimteVoorElementenInInstanties
            // entries of each instance. The target's worklists and deelgraph arrays keep their own
            // contents.
            int TotAantNodesInclis = SessieSet.Graph.RuimteVoorElementenInInstanties;
            for (UInt16 i = 0; i < BronSessie.GraphInstanties.Length; i++)
            {                
                Array.Copy(BronSessie.GraphInstanties[i].ElementStatusRow, 0, DoelSessie.GraphInstanties[i].ElementStatusRow, 0, TotAantNodesInclis);
            }
            // The counters change only when the active flag actually changes. Cloning active onto
            // inactive adds one to both counters, and the reverse takes one from both.
            if (BronSessie.IsActief != DoelSessie.IsActief)
            {
                DoelSessie.IsActief = BronSessie.IsActief;
                if (DoelSessie.IsActief)
                {
                    SessieSet.AantalActieveSessies++;
                    SessieSet.Graph.AantalActieveSessies++;
                }
                else
                {
                    SessieSet.AantalActieveSessies--;
                    SessieSet.Graph.AantalActieveSessies--;
                }
            }
            // The target's undo history is always dropped. When the target ends up active, it gets
            // a new empty buffer, so Undo on the target can never restore a state from before the
            // copy.
            DoelSessie.ZetUndoBufferLengte();
            DoelSessie.UndoBuffer = null;
            if (DoelSessie.IsActief)
            {
                DoelSessie.AlloceerUndoBuffer();
            }
        }
        #endregion

        #region Private subroutines voor constructors

        /// <summary>
        /// Hulp-routine om SETTING_UNDO_BUFFER_LENGTE te interpreteren
        /// </summary>
        private void ZetUndoBufferLengte()
        {
            // When the config file says the application layer's tuning is to be ignored, the
            // default of 20 is used and the static SETTING_UNDO_BUFFER_LENGTE is not consulted.
            if (WcGrGraphSettings.GraphSettingsConfigFile.NEGEER_TUNING_VAN_APPLICATIELAAG)
            {
                this.UndoBufferLengte = DEFAULT_UNDO_BUFFER_LENGTE;
            }
            else
            {
                this.UndoBufferLengte = SETTING_UNDO_BUFFER_LENGTE;
            }
        }

        /// <summary>
        /// Hulp-routine om similer uit te voeren in de constructor, activatie en kloon
        /// </summary>
        private void AlloceerUndoBuffer()
        {
            // A length of 0 means no buffer is made. UndoBuffer then stays null, Undo reports
            // failure and GeefUndoAantal returns -1.
            if (this.UndoBufferLengte > 0)
            {
                this.UndoBuffer = new AldeRenRingBuffer<List<WcGrGraphInstantieStatusData>>(this.UndoBufferLengte);
            }
        }
        #endregion

        #region Activeer publics
        /// <summary>
        /// Activeer de Sessie
        /// </summary>
        public void Activeer()
        {
            // Steps run in this order: the active counters are raised, the graph propagates
            // everything down for this session, and only then is the undo buffer allocated.
            try
            {
                DhDbLog.LogTrace("WG_SE_SE_ACTIVR_ACTSTRT", DhDbLogSeverity.Debug, this.ApplicatieSessieIdStr,
                                        "Activeer Sessie start" + this.ApplicatieSessieIdStr
                                        + ", tag=" + this.ApplicatieSessieTag + ", SessieSet="
                                        + this.SessieSet.ApplicatieSessieSetIdStr + this.SessieSet.ApplicatieSessieSetTag);
                WcGrGraph Graph = this.SessieSet.Graph;
                DhDbLog.LogAssert(Graph.IsGecondenseerd, "WG_SE_SE_ACTIVR_CONDENS");
                // Calling Activeer on a session that is already active trips this assert.
                DhDbLog.LogAssert(this.IsActief == false, "WG_SE_SE_ACTIVR_ALACTIF");
                this.IsActief = true;
                this.SessieSet.AantalActieveSessies++;
                Graph.AantalActieveSessies++;

                // A full downward propagation over the whole graph for this session runs when the
                // session is switched on.
                Graph.PropageerDownAlles(this);
                // The buffer is allocated after the propagation, so UndoBuffer is still as it was
                // before Activeer while PropageerDownAlles runs.
                AlloceerUndoBuffer();
                DhDbLog.LogTrace("WG_SE_SE_ACTIVR_ACTEND", DhDbLogSeverity.Debug, this.ApplicatieSessieIdStr,
                                        "Activeer Sessie einde" + this.ApplicatieSessieIdStr 
                                        + ", tag=" + this.ApplicatieSessieTag + ", SessieSet="
                                        + this.SessieSet.ApplicatieSessieSetIdStr + this.SessieSet.ApplicatieSessieSetTag
                                        + ", UndoBuffer lengte=" + this.UndoBufferLengte);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_ACTIVR_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure Activeer faalt", Ex);
            }
        }
        #endregion

        #region Close publics

        /// <summary>
        /// Sluit de Sessie af
        /// </summary>
        public void Close()
        {
            try
            {
                // A session that is already closed has a null SessieSet, which this assert
                // reports. Any later dereference fails and is wrapped in the DhDbException below.
                DhDbLog.LogAssert(this.SessieSet != null, "WG_SE_SE_CLOSE_DOOD");
                DhDbLog.LogTrace("WG_SE_SE_CLOSE_NEWSES", DhDbLogSeverity.Debug, this.ApplicatieSessieIdStr,
                                        "Close Sessie " + this.ApplicatieSessieIdStr
                                        + ", tag=" + this.ApplicatieSessieTag + ", SessieSet="
                                        + this.SessieSet.ApplicatieSessieSetIdStr + this.SessieSet.ApplicatieSessieSetTag);

                // The total session count always drops, and the active counts drop only if the
                // session was active. This mirrors the increments made in the constructor and in
                // Activeer.
                this.SessieSet.Graph.AantalSessies--;
                if (this.IsActief)
                {
                    this.IsActief = false;
                    this.SessieSet.AantalActieveSessies--;
                    this.SessieSet.Graph.AantalActieveSessies--;
                }

                // verwijder uit SessieSet
                this.SessieSet.SessieList[this.IndexInSessieSet] = null;
                int LaatsteIndex = this.SessieSet.SessieList.Count - 1;
                // When the closing session is itself the last entry, nothing is moved and only the
                // last slot is removed.
                if (this.IndexInSessieSet != LaatsteIndex)
                {
                    this.SessieSet.SessieList[this.IndexInSessieSet] = this.SessieSet.SessieList[LaatsteIndex];
                    this.SessieSet.SessieList[this.IndexInSessieSet].IndexInSessieSet = this.IndexInSessieSet;
                    this.SessieSet.SessieList[LaatsteIndex] = null;
                }
                this.SessieSet.SessieList.RemoveAt(LaatsteIndex);

                // destructor
                this.SessieSet = null;
                this.IndexInSessieSet = -1;
                this.GraphInstanties = null;
                this.GraphInstantieWerkLijsten = null;
                this.DeelGraphWorkListIndexRow = null;
                this.DeelGraphWorkList = null;
                this.AantalDeelGraphsInWorkList = 1;
                this.UndoBuffer = null;
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_CLOSE_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure Sessie.Close faalt", Ex);
            }
        }
        #endregion

        #region GeefToestandgraphLaag publics

        #region Toestand Sessie ophalen
        /// <summary>
        /// Geef de huidige toestand van deze Sessie, in structure formaat
        /// </summary>
        public WcGrSessieToestand GeefToestandSessie()
        {
            try
            {
                // The result has one GraphInstantieToestand per instance in instance-id order, and
                // each one lists every node of the graph.
                WcGrGraph Graph = this.SessieSet.Graph;
                WcGrWijkInfo WijkInfo = this.SessieSet.WijkInfo;
                List<WcGrGraphInstantieToestand> GraphInstantieToestandList = new List<WcGrGraphInstantieToestand>(WijkInfo.AantalInstantiesInWijk);
                for (int i = 0; i < WijkInfo.AantalInstantiesInWijk; i++)
                {
                    // Results carry the application's instance id from the wijk definitions, not
                    // the internal index i.
                    int ApplicatieInstantieId = WijkInfo.GraphInstantieDefinities[i].ApplicatieInstantieId;
                    WcGrGraphInstantie GraphInstantie = this.GraphInstanties[i];
                    WcGrGraphInstantieToestand GraphInstantieToestand = GeefToestandGraphInstantieSub(GraphInstantie, Graph, ApplicatieInstantieId);
                    GraphInstantieToestandList.Add(GraphInstantieToestand);
                }
                return new WcGrSessieToestand(ApplicatieSessieId, GraphInstantieToestandList);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_GFTSSES_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure GeefToestandSessie faalt", Ex);
            }
        }
        #endregion GeefToestandSessie

        #region Toestand SessieCompact ophalen
        /// <summary>
        /// Geef een representatie van de huidige toestand van deze Sessie, in memory-zuinig en snelle array formaat
        /// </summary>
        public WcGrSessieToestandCompact GeefToestandSessieCompact()
        {
            try
            {
                WcGrSessieToestandCompact R;  // result
                WcGrGraph Graph = this.SessieSet.Graph;
                // With no nodes the result has an empty row and AantNodesInRow 0, so every lookup
                // on it returns TOESTAND_GEEN_NODE.
                if (Graph.AantNodes == 0)
                {
                    R = new WcGrSessieToestandCompact(this.ApplicatieSessieId, 0, 0, null);
                }
                else
                {
                    WcGrWijkInfo WijkInfo = this.SessieSet.WijkInfo;
                    int EersteNodeIndex, LaatsteNodeIndex;
                    // Only the stretch from the first to the last node in ElementList is stored,
                    // which trims leading and trailing non-node elements.
                    BepaalNodeRange(Graph, out EersteNodeIndex, out LaatsteNodeIndex);
                    // Example: for ElementList [cluster, node, node, cluster, node, cluster],
                    // EersteNodeIndex is 1 and LaatsteNodeIndex is 4, so AantNodesInRow is 4 and
                    // NodeOffsetInRow is 1. The cluster at index 3 is stored as
                    // TOESTAND_GEEN_NODE.
                    int AantNodesInRow = LaatsteNodeIndex - EersteNodeIndex + 1;
                    int NodeOffsetInRow = EersteNodeIndex;
                    int AantGraphInstanties = WijkInfo.AantalInstantiesInWijk;
                    // The layout is instance-major: each instance gets a block of AantNodesInRow
                    // entries, one after the other.
                    var InstantieNodeToestandRow = new sWcGrInstantieNodeToestandCompact[AantGraphInstanties * AantNodesInRow];
                    VulInstantieNodeToestandCompactRow(AantGraphInstanties, EersteNodeIndex, LaatsteNodeIndex, Graph, InstantieNodeToestandRow);

                    R = new WcGrSessieToestandCompact(ApplicatieSessieId, AantNodesInRow, NodeOffsetInRow, InstantieNodeToestandRow);
                }

                return R;
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_GFTSSESC_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure GeefToestandSessieCompact faalt", Ex);
            }
        }

        /// <summary>
        /// Hulp-routine: welke nodes te inspecteren?
        /// </summary>
        private static void BepaalNodeRange(WcGrGraph Graph, out int EersteNodeIndex, out int LaatsteNodeIndex)
        {
            // bepaal range met nodes
            EersteNodeIndex = 0;
            // Both scans assume ElementList holds at least one node, which holds because the
            // caller checks AantNodes first. Null entries fail the type test and are skipped like
            // any other non-node.
            while (!(Graph.ElementList[EersteNodeIndex] is WcGrGraphNode))
            {
                EersteNodeIndex++;
            }
            LaatsteNodeIndex = Graph.ElementList.Count - 1;
            while (!(Graph.ElementList[LaatsteNodeIndex] is WcGrGraphNode))
            {
                LaatsteNodeIndex--;
            }
        }

        /// <summary>
        /// Hulp-routine: maak de InstantieNodeToestandRow
        /// </summary>
        private void VulInstantieNodeToestandCompactRow(int AantGraphInstanties,
                        int EersteNodeIndex, int LaatsteNodeIndex, WcGrGraph Graph,
                        sWcGrInstantieNodeToestandCompact[] InstantieNodeToestandRow)
        {
            // The index runs on without reset across instances, so instance i and element j land
            // at i * AantNodesInRow + (j - EersteNodeIndex). This is the same formula
            // GeefInstantieNodeToestand uses to read the row.
            int index = 0;
            for (int i = 0; i < AantGraphInstanties; i++)
            {
                WcGrGraphInstantie GraphInstantie = this.GraphInstanties[i];
                for (int j = EersteNodeIndex; j <= LaatsteNodeIndex; j++)
                {
                    // Null entries and non-node elements inside the range both become
                    // TOESTAND_GEEN_NODE, which keeps every instance block the same length.
                    WcGrGraphNode Node = Graph.ElementList[j] as WcGrGraphNode;
                    if (Node == null)
                    {
                        InstantieNodeToestandRow[index] = sWcGrInstantieNodeToestandCompact.TOESTAND_GEEN_NODE;
                    }
                    else
                    {
                        sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
                        byte Waarde;
                        UInt32 MogelijkeWaarden;
                        bool WaardeInvalid;
                        // Value, possible values and invalid flag are computed by the same routine
                        // as the non-compact queries, so exclusions are taken into account here
                        // too.
                        this.GeefInfoOverNodeVoorApplicatielaag(Node, NodeStatus, GraphInstantie,
                                        out Waarde, out MogelijkeWaarden, out WaardeInvalid);
                        InstantieNodeToestandRow[index] = new sWcGrInstantieNodeToestandCompact(Waarde, MogelijkeWaarden, WaardeInvalid);
                    }
                    index++;
                }
            }
        }
        #endregion TOestand SessieCompact

        #region GeefToestandGraphInstantie publics

        /// <summary>
        /// Geef de toestand van een GraphInstantie in application-termen
        /// </summary>
        public WcGrSessie.WcGrGraphInstantieToestand GeefToestandGraphInstantie(int GraphInstantieId)
        {
            try
            {
                WcGrGraph Graph = this.SessieSet.Graph;
                WcGrWijkInfo WijkInfo = this.SessieSet.WijkInfo;
                // The instance id is range-checked before it is used to index the wijk
                // definitions.
                WcGrGraphInstantie GraphInstantie = CheckEnGetGraphInstantie(GraphInstantieId, WijkInfo);


                int ApplicatieInstantieId = WijkInfo.GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;

                return GeefToestandGraphInstantieSub(GraphInstantie, Graph, ApplicatieInstantieId);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_GFTSGI_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure GeefToestandGraphInstantie faalt", Ex);
            }
        }

        /// <summary>
        /// Geef de toestand van een Node in application-termen
        /// </summary>
        public sWcGrInstantieNodeToestand GeefToestandNode(int GraphInstantieId, int GraphNodeId)
        {
            try
            {
                WcGrGraph Graph = this.SessieSet.Graph;
                // The node id is checked before the instance id, so an invalid node is reported
                // first.
                WcGrGraphNode Node = CheckEnGetNode(GraphNodeId, Graph);

                // vind GraphInstantie
                WcGrWijkInfo WijkInfo = this.SessieSet.WijkInfo;
                WcGrGraphInstantie GraphInstantie = CheckEnGetGraphInstantie(GraphInstantieId, WijkInfo);

                // The returned state has the node's application id and its value after exclusions
                // are applied.
                return GeefToestandNodeSub(Node, GraphInstantie);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_GFTSNOD_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure GeefToestandNode faalt", Ex);
            }
        }

        /// <summary>
        /// The id must lie in 0 to AantalInstantiesInWijk - 1; both bounds are checked with
        /// LogAssert before the array is indexed.
        /// </summary>
        private WcGrGraphInstantie CheckEnGetGraphInstantie(int GraphInstantieId, WcGrWijkInfo WijkInfo)
        {
            DhDbLog.LogAssert(GraphInstantieId >= 0, "WG_SE_SE_CHEGGRIN_WONINSIDNEG");
            DhDbLog.LogAssert(GraphInstantieId < WijkInfo.AantalInstantiesInWijk, "WG_SE_SE_CHEGGRIN_WONINSIDBIG");
            return this.GraphInstanties[GraphInstantieId];
        }

        /// <summary>
        /// The id indexes Graph.ElementList directly. It must be in range and must point to a
        /// non-null element that is a WcGrGraphNode.
        /// </summary>
        private static WcGrGraphNode CheckEnGetNode(int GraphNodeId, WcGrGraph Graph)
        {
            DhDbLog.LogAssert(GraphNodeId >= 0, "WG_SE_SE_CHEGNOD_GNODIDNEG");
            DhDbLog.LogAssert(GraphNodeId < Graph.ElementList.Count, "WG_SE_SE_CHEGNOD_GNODIDBIG");
            WcGrGraphElement Element = Graph.ElementList[GraphNodeId];
            DhDbLog.LogAssert(Element != null, "WG_SE_SE_CHEGNOD_ELEMNULL");
            WcGrGraphNode Node = Element as WcGrGraphNode;
            DhDbLog.LogAssert(Node != null, "WG_SE_SE_CHEGNOD_ELEMNTNOD");
            return Node;
        }
        #endregion

        #region GEefToestandNodeInGraphInstanties publics

        /// <summary>
        /// Internal: check of node niet twee keer in de lijst voorkomt
        /// </summary>
        /// <param name="WensWaardeSpecList"></param>
        internal void CheckNodeEnGraphInstantieCombiOpDubbelen(List<sWcGrWensWaardeSpec> WensWaardeSpecList)
        {
            // These stay -1 unless a duplicate is found; with several duplicates, only the last
            // one found is kept.
            int StrangeGraphInstantieId = -1;
            int StrangeGraphNodeId = -1;

            // ---------
            // markeer, onthoud dubbelen
            int index;
            for (index = 0; index < WensWaardeSpecList.Count; index++)
            {
                sWcGrWensWaardeSpec WensWaardeSpec = WensWaardeSpecList[index];
                // A false result from MarkeerAlsNodig is taken to mean this instance/node
                // combination was already marked earlier in the same list, which makes it a
                // duplicate.
                if (this.GraphInstanties[WensWaardeSpec.GraphInstantieId].ElementStatusRow[WensWaardeSpec.GraphNodeId].MarkeerAlsNodig(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAangevraagd) == false)
                {
                    StrangeGraphInstantieId = WensWaardeSpec.GraphInstantieId;
                    StrangeGraphNodeId = WensWaardeSpec.GraphNodeId;
                }
            }
            // ---------
            // haal markeringen weer weg
            for (index = 0; index < WensWaardeSpecList.Count; index++)
            {
                sWcGrWensWaardeSpec WensWaardeSpec = WensWaardeSpecList[index];
                this.GraphInstanties[WensWaardeSpec.GraphInstantieId].ElementStatusRow[WensWaardeSpec.GraphNodeId].OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAangevraagd);
            }
            // ---------
            DhDbLog.LogAssert((StrangeGraphInstantieId < 0) && (StrangeGraphNodeId < 0), "WG_SE_SE_CHNEGICOD_NEGICDUBBEL");
        }

        /// <summary>
        /// Geef de toestand die voor de enkele Node geldt in afzonderlijke welbepaalde GraphInstanties, in application-termen
        /// </summary>
        public WcGrInstantieNodeInGraphInstantiesToestand GeefToestandNodeInGraphInstanties(List<int> GraphInstantieIds, int GraphNodeId)
        {
            try
            {
                // vind Node
                WcGrGraph Graph = this.SessieSet.Graph;
                WcGrGraphNode Node = CheckEnGetNode(GraphNodeId, Graph);

                // vind GraphInstanties
                WcGrWijkInfo WijkInfo = this.SessieSet.WijkInfo;
                List<sWcGrInstantieNodeInGraphInstantieToestand> InstantieNodeInGraphInstantieToestandList;
                int AantInstanties;
                // A null or empty id list means all instances, in id order.
                if ((GraphInstantieIds == null) || (GraphInstantieIds.Count == 0))
                {
                    // alle GraphInstanties:
                    AantInstanties = WijkInfo.AantalInstantiesInWijk;
                    InstantieNodeInGraphInstantieToestandList = new List<sWcGrInstantieNodeInGraphInstantieToestand>(AantInstanties);

                    for (int GraphInstantieId = 0; GraphInstantieId < AantInstanties; GraphInstantieId++)
                    {
                        WcGrGraphInstantie GraphInstantie = this.GraphInstanties[GraphInstantieId];
                        int ApplicatieInstantieId = WijkInfo.GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;
                        SlaInstantieNodeInGraphInstantieToestandOp(GraphInstantie, Node, ApplicatieInstantieId, InstantieNodeInGraphInstantieToestandList);
                    }
                }
                else
                {
                    AantInstanties = GraphInstantieIds.Count;
                    InstantieNodeInGraphInstantieToestandList = new List<sWcGrInstantieNodeInGraphInstantieToestand>(AantInstanties);
                    foreach (int GraphInstantieId in GraphInstantieIds)
                    {
                        // Explicit ids are range-checked one by one and reported in list order. An
                        // id that occurs twice gives two entries in the result.
                        WcGrGraphInstantie GraphInstantie = CheckEnGetGraphInstantie(GraphInstantieId, WijkInfo);
                        int ApplicatieInstantieId = WijkInfo.GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;
                        SlaInstantieNodeInGraphInstantieToestandOp(GraphInstantie, Node, ApplicatieInstantieId, InstantieNodeInGraphInstantieToestandList);
                    }
                }
                // The result is keyed by the node's application id, and each entry carries the
                // application instance id.
                return new WcGrInstantieNodeInGraphInstantiesToestand(Node.ApplicNode.ApplicatieNodeId, InstantieNodeInGraphInstantieToestandList);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_GFTSNIGI_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure GeefToestandNodeInGraphInstanties faalt", Ex);
            }
        }

        private void SlaInstantieNodeInGraphInstantieToestandOp(WcGrGraphInstantie GraphInstantie, WcGrGraphNode Node, int ApplicatieInstantieId, List<sWcGrInstantieNodeInGraphInstantieToestand> InstantieNodeInGraphInstantieToestandList)
        {
            // The status is read by the node's GraphElementId, which is the same index used for
            // ElementList.
            sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
            byte Waarde;
            UInt32 MogelijkeWaarden;
            bool WaardeInvalid;
            this.GeefInfoOverNodeVoorApplicatielaag(Node, NodeStatus, GraphInstantie, out Waarde, out MogelijkeWaarden, out WaardeInvalid);
            sWcGrInstantieNodeInGraphInstantieToestand InstantieNodeInGraphInstantieToestand = new sWcGrInstantieNodeInGraphInstantieToestand(ApplicatieInstantieId, Waarde, MogelijkeWaarden, WaardeInvalid);
            InstantieNodeInGraphInstantieToestandList.Add(InstantieNodeInGraphInstantieToestand);
        }

        #endregion

        #region Private Hulp-subroutines

        private WcGrGraphInstantieToestand GeefToestandGraphInstantieSub(WcGrGraphInstantie GraphInstantie, WcGrGraph Graph, int ApplicatieInstantieId)
        {
            // The capacity is the graph's node count, because the loop below adds exactly one
            // entry per node.
            List<sWcGrInstantieNodeToestand> InstantieNodeToestandList = new List<sWcGrInstantieNodeToestand>(Graph.AantNodes);
            foreach (WcGrGraphElement Element in Graph.ElementList)
            {
                // Null elements and non-node elements are skipped, so the list order follows the
                // order of nodes in ElementList.
                if ((Element != null) && (Element is WcGrGraphNode))
                {
                    WcGrGraphNode Node = Element as WcGrGraphNode;
                    sWcGrInstantieNodeToestand InstantieNodeToestand = GeefToestandNodeSub(Node, GraphInstantie);
                    InstantieNodeToestandList.Add(InstantieNodeToestand);
                }
            }
            return new WcGrGraphInstantieToestand(ApplicatieInstantieId, InstantieNodeToestandList);
        }

        /// <summary>
        /// Hulp-routine: geef de toestand van een Node in een GraphInstantie in application-termen
        /// </summary>
        private sWcGrInstantieNodeToestand GeefToestandNodeSub(WcGrGraphNode Node, WcGrGraphInstantie GraphInstantie)
        {
            sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
            byte Waarde;
            UInt32 MogelijkeWaarden;
            bool WaardeInvalid;
            this.GeefInfoOverNodeVoorApplicatielaag(Node, NodeStatus, GraphInstantie, out Waarde, out MogelijkeWaarden, out WaardeInvalid);
            return new sWcGrInstantieNodeToestand(Node.ApplicNode.ApplicatieNodeId, Waarde, MogelijkeWaarden, WaardeInvalid);
        }

        /// <summary>
        /// Hulp-routine: bepaal Waarde, MogelijkeWaarden en WaardeInvalid van een Node, rekening houdend met de uitsluitingen
        /// </summary>
        internal void GeefInfoOverNodeVoorApplicatielaag(WcGrGraphNode Node, sWcGrGraphInstantieElementStatus NodeStatus, WcGrGraphInstantie GraphInstantie,
                                        out byte Waarde, out UInt32 MogelijkeWaarden, out bool WaardeInvalid)
        {
            // The invalid flag starts from the status mark and is raised further below when the
            // value is undetermined (WAARDE_ONBEPAALD) or when exclusions rule the value out.
            WaardeInvalid = NodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
            Waarde = NodeStatus.GetWaarde(Node.GraphNodeExtensie);
            if (Waarde == sWcGrInstantieNodeToestand.WAARDE_ONBEPAALD)
            {
                WaardeInvalid = true;
            }
            bool GeenMogelijkeWaarden;
            // When the node has no possible values, MogelijkeWaarden is reported as 0 and the
            // exclusions are not consulted.
            MogelijkeWaarden = WcGrGraph.GeefMogelijkeWaardenVanNode(Node, NodeStatus, out GeenMogelijkeWaarden);
            if (GeenMogelijkeWaarden)
            {
                MogelijkeWaarden = 0;
                return;
            }
            // Exclusions are a bitmask in which bit v excludes value v. Example: MogelijkeWaarden
            // 0b1011 and Uitsluitingen 0b0010 give ToegestaneWaarden 0b1001, which replaces
            // MogelijkeWaarden, and the current value is then checked against 0b1001.
            UInt32 Uitsluitingen = this.SessieSet.GeefUitsluitingenIntern(Node.GraphElementId, GraphInstantie.Id);
            if (Uitsluitingen != 0)
            {
                UInt32 ToegestaneWaarden = MogelijkeWaarden & ~Uitsluitingen;
                // When the exclusions remove every possible value, the node is marked invalid and
                // MogelijkeWaarden keeps the unfiltered mask, because the return comes before the
                // assignment below.
                if (ToegestaneWaarden == 0)
                {
                    WaardeInvalid = true;
                    return;
                }
                MogelijkeWaarden = ToegestaneWaarden;
                // IsWaardeToegestaan is only asked when the value is not already invalid, so an
                // undetermined value never reaches it.
                if (!WaardeInvalid && !this.SessieSet.Graph.IsWaardeToegestaan(Waarde, ToegestaneWaarden, Node, false))
                {
                    WaardeInvalid = true;
                }
            }
        }
        #endregion

        #endregion

        #region  ZetWaarden%

        /// <summary>
        /// Verzet de NewValue.
        /// </summary>
        public WcGrSessieToestand ZetWaarde(int GraphInstantieId, int GraphNodeId, byte Waarde, bool Forceer)
        {
            // The id goes into the reusable one-element list so ZetWaardes can be called without
            // allocating. The finally block puts the placeholder back whether the call succeeds or
            // throws.
            this.ExactEenGraphInstantieId[0] = GraphInstantieId;
            try
            {
                return ZetWaardes(ExactEenGraphInstantieId, GraphNodeId, Waarde, Forceer);
            }
            catch
            {
                throw;
            }
            finally
            {
                this.ExactEenGraphInstantieId[0] = DummyVoorExactEenGraphInstantieId;
            }
        }

        /// <summary>
        /// Zet de Waarde van een Node in een of meer GraphInstanties en propageer de gevolgen.
        /// </summary>
        public WcGrSessie.WcGrSessieToestand ZetWaardes(List<int> GraphInstantieIdList, int GraphNodeId, byte Waarde, bool Forceer)
        {
            try
            {
                WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo;
                // The graph sets the value, propagates the effects, and returns undo information
                // and the changed session state in PropageerDownToestandsInfo.
                this.SessieSet.Graph.ZetWaardes(this, GraphInstantieIdList, GraphNodeId, Waarde,
                                        Forceer, out PropageerDownToestandsInfo);
                return VerwerkPropageerDownToestandsInfo(PropageerDownToestandsInfo);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_ZETWRDS_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure ZetWaardes faalt", Ex);
            }
        }

        private WcGrSessieToestand VerwerkPropageerDownToestandsInfo(
                                        WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo)
        {
            // The result stays null when the graph returned no information or reported no changed
            // state.
            WcGrSessieToestand WijzigingenGraphInstanties = null;
            if (PropageerDownToestandsInfo != null)
            {
                List<WcGrGraphInstantieStatusData> MaakOngedaanInfo = PropageerDownToestandsInfo.MaakOngedaanInfo;
                if (MaakOngedaanInfo != null)
                {
                    // Undo information without an undo buffer trips this assert. An empty list is
                    // not pushed, so every stored undo step holds at least one snapshot.
                    DhDbLog.LogAssert(this.UndoBuffer != null, "WG_SE_SE_VPRDTOINF_NOUNDBUF");
                    if (MaakOngedaanInfo.Count > 0)
                    {
                        this.UndoBuffer.PushA(MaakOngedaanInfo);
                    }
                }
                List<WcGrSessieToestand> GewijzigdeToestandSessieList = PropageerDownToestandsInfo.GewijzigdeToestandSessieList;
                if ((GewijzigdeToestandSessieList != null) && (GewijzigdeToestandSessieList.Count > 0))
                {
                    // Exactly one changed session state is expected here, and it is returned as
                    // the result of the call.
                    DhDbLog.LogAssert(GewijzigdeToestandSessieList.Count == 1, "WG_SE_SE_VPRDTOINF_MULTSES");
                    WijzigingenGraphInstanties = GewijzigdeToestandSessieList[0];
                }
            }
            return WijzigingenGraphInstanties;
        }
        #endregion

        #region VerwerkWensWaardes

        /// <summary>
        /// Application layer route
        /// Deze wordt gebruikt voor meerdere Node's in meerdere Graphinstanties
        /// </summary>
        public WcGrSessie.WcGrSessieToestand VerwerkWensWaardes(List<sWcGrWensWaardeSpec> WensWaardeSpecList)
        {
            try
            {
                // This entry point requires an active session; the worklists and undo buffer are
                // used during propagation.
                DhDbLog.LogAssert(IsActief, "WG_SE_SE_VWWNSWRD_SESNACT");

                // ----------
                WcGrGraph.WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo;
                // The wish values are handed to the graph as one batch, and the outcome is handled
                // the same way as in ZetWaardes.
                this.SessieSet.Graph.VerwerkWensWaardes(this, WensWaardeSpecList, out PropageerDownToestandsInfo);
                return VerwerkPropageerDownToestandsInfo(PropageerDownToestandsInfo);
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_VWWNSWRD_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure VerwerkWensWaardes faalt", Ex);
            }
        }
        #endregion

        #region Undo publics

        public WcGrSessie.WcGrSessieToestand Undo(out bool Geslaagd)
        {
            try
            {
                // Without a buffer, Geslaagd is false and the result is null, the same as for an
                // empty buffer, but the trace message differs.
                if (this.UndoBuffer == null)
                {
                    DhDbLog.LogTrace("WG_SE_SE_UNDO_NOBUF", DhDbLogSeverity.UserInput, this.ApplicatieSessieIdStr,
                                        "Undo faalt want er vindt geen Undo-buffering plaats");
                    Geslaagd = false;
                    return null;
                }
                List<WcGrGraphInstantieStatusData> WijzigingenGraphInstantiesStatus;
                // PopA reports whether an undo step was available; when it was, the step is
                // removed from the buffer.
                Geslaagd = this.UndoBuffer.PopA(out WijzigingenGraphInstantiesStatus);
                if (Geslaagd)
                {
                    // vorm data om
                    List<WcGrGraphElement> ElementList = this.SessieSet.Graph.ElementList;
                    WcGrWijkInfo.sWcGrGraphInstDef[] GraphInstantieDefinities = this.SessieSet.WijkInfo.GraphInstantieDefinities;
                    List<WcGrGraphInstantieToestand> WijzigingenGraphInstanties = new List<WcGrGraphInstantieToestand>(WijzigingenGraphInstantiesStatus.Count);
                    int AantElementToestanden = 0;
                    // For each snapshot the stored element statuses are written back into the live
                    // row, and the application-level state of each restored node is collected.
                    foreach (WcGrGraphInstantieStatusData WijzigingenGraphInstantieStatus in WijzigingenGraphInstantiesStatus)
                    {
                        int GraphInstantieId = WijzigingenGraphInstantieStatus.GraphInstantieId;
                        WcGrGraphInstantie GraphInstantie = GraphInstanties[GraphInstantieId];
                        // The result uses the application instance id, looked up by the internal
                        // instance id stored in the snapshot.
                        int ApplicatieInstantieId = GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;

                        List<sWcGrInstantieNodeToestand> WijzigingenNodes = new List<sWcGrInstantieNodeToestand>(WijzigingenGraphInstantieStatus.GraphInstantieElementStatusDataList.Count);
                        WcGrGraphInstantieToestand WijzigingenGraphInstantie = new WcGrGraphInstantieToestand(ApplicatieInstantieId, WijzigingenNodes);
                        WijzigingenGraphInstanties.Add(WijzigingenGraphInstantie);

                        sWcGrGraphInstantieElementStatus[] ElementStatusRow = GraphInstantie.ElementStatusRow;
                        // This counts all restored elements, nodes and others, for the statistics
                        // trace.
                        AantElementToestanden += WijzigingenGraphInstantieStatus.GraphInstantieElementStatusDataList.Count;
                        for (int i = 0; i < WijzigingenGraphInstantieStatus.GraphInstantieElementStatusDataList.Count; i++)
                        {

                            sWcGrGraphInstantieElementStatusData GraphInstantieElementStatusData = WijzigingenGraphInstantieStatus.GraphInstantieElementStatusDataList[i];
                            int GraphElementId = GraphInstantieElementStatusData.GraphElementId;
                            // The restored status gets NextGraphInstantieIndex 65534 and loses the
                            // propagation marks before it is written back, so a worklist link or
                            // wish mark stored in the undo snapshot is not carried back into the live row.
                            GraphInstantieElementStatusData.ElementStatus.NextGraphInstantieIndex = 65534;
                            GraphInstantieElementStatusData.ElementStatus.OnMarkeer(sWcGrGraphInstantieElementStatus.WENSWAARDEMODUS_MASK);
                            ElementStatusRow[GraphElementId] = GraphInstantieElementStatusData.ElementStatus;

                            // Only nodes appear in the returned state. Restored clusters and other
                            // elements are written back but not reported.
                            WcGrGraphElement Element = ElementList[GraphElementId];
                            if (Element is WcGrGraphNode)
                            {
                                WcGrGraphNode Node = (WcGrGraphNode)Element;
                                // The status is read back from the live row after the write, so
                                // the reported value reflects the cleaned status.
                                sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
                                byte Waarde;
                                UInt32 MogelijkeWaarden;
                                bool WaardeInvalid;
                                this.GeefInfoOverNodeVoorApplicatielaag(Node, NodeStatus, GraphInstantie,
                                                                    out Waarde, out MogelijkeWaarden, out WaardeInvalid);

                                sWcGrInstantieNodeToestand WijzigingenNodeToestand = new sWcGrInstantieNodeToestand(Node.ApplicNode.ApplicatieNodeId, Waarde, MogelijkeWaarden, WaardeInvalid);
                                WijzigingenNodes.Add(WijzigingenNodeToestand);
                            }
                        }
                    }
                    DhDbLog.LogTrace("WG_SE_SE_UNDO_STATS", DhDbLogSeverity.UserInput, this.ApplicatieSessieIdStr,
                                        string.Format("Undo gedaan op {0} elementen in {1} GraphInstanties", AantElementToestanden,
                                                        WijzigingenGraphInstantiesStatus.Count));
                    // The returned state holds only the instances and nodes that the popped undo
                    // step touched.
                    return new WcGrSessieToestand(this.ApplicatieSessieId, WijzigingenGraphInstanties);
                }
                else
                {
                    DhDbLog.LogTrace("WG_SE_SE_UNDO_BUFLEEG", DhDbLogSeverity.UserInput, this.ApplicatieSessieIdStr,
                                        "Undo faalt want UndoBuffer is leeg");
                    return null;
                }
            }
            catch (Exception Ex)
            {
                throw new DhDbException("WG_SE_SE_UNDO_EXCEP", DhDbLogSeverity.Error, this.ApplicatieSessieIdStr, "Procedure Undo faalt", Ex);
            }
        }
        
        /// <summary>
        /// -1 means no buffer exists, which is different from 0, an existing but empty buffer.
        /// </summary>
        public int GeefUndoAantal()  // management interface, hoeft niet geoptimaliseerd te worden
        {
            if (this.UndoBuffer == null)
            {
                return -1;
            }
            return this.UndoBuffer.Aantal;
        }
        #endregion

        #region Static afronding functionele laag: ResetSettings
        /// <summary>
        /// Reset alle STATIC settings
        /// </summary>
        public static void ResetSettings()
        {
            // This resets the static undo length to 20. Sessions that already exist keep the
            // UndoBufferLengte they already had.
            SETTING_UNDO_BUFFER_LENGTE = DEFAULT_UNDO_BUFFER_LENGTE;
        }
        /// <summary>
        /// Undo-buffering instellen
        /// </summary>
        public static UInt16 SETTING_UNDO_BUFFER_LENGTE = DEFAULT_UNDO_BUFFER_LENGTE;
        #endregion

        #region Internal publiekelijke routines

        /// <summary>
        /// The array only grows; the assert requires the new size to be larger. Example: growing
        /// from 10 to 16 keeps slots 0 to 9 and sets slots 10 to 15 to 65535, after which every
        /// instance grows its own status row to the same size.
        /// </summary>
        internal void ReserveerElementPlekken(int AantalPlekkenNodigTotaal)
        {
            int HuidigAantalPlekken = this.GraphInstantieWerkLijsten.Length;
            DhDbLog.LogAssert(HuidigAantalPlekken < AantalPlekkenNodigTotaal, "WG_SE_SE_RSRVELMPL_LENERR");
            UInt16[] NewGraphInstantieWerkLijsten = new UInt16[AantalPlekkenNodigTotaal];
            Array.Copy(this.GraphInstantieWerkLijsten, NewGraphInstantieWerkLijsten, HuidigAantalPlekken);
            for (int i = HuidigAantalPlekken; i < NewGraphInstantieWerkLijsten.Length; i++)
            {
                NewGraphInstantieWerkLijsten[i] = 65535;
            }
            this.GraphInstantieWerkLijsten = NewGraphInstantieWerkLijsten;
            foreach (WcGrGraphInstantie GraphInstantie in this.GraphInstanties)
            {
                GraphInstantie.ReserveerElementPlekken(AantalPlekkenNodigTotaal);
            }
        }

        /// <summary>
        /// Both deelgraph arrays are replaced by new, zero-filled arrays, so after this every index
        /// row entry reads 0.
        /// </summary>
        internal void ReserveerDeelGraphPlekken(int AantalPlekkenNodigTotaal)
        {
            int HuidigAantalPlekken = this.DeelGraphWorkListIndexRow.Length;
            DhDbLog.LogAssert(HuidigAantalPlekken < AantalPlekkenNodigTotaal, "WG_SE_SE_RSRVDGPL_LENERR1");
            // The two arrays must have had the same length before growing; they are always
            // replaced together.
            DhDbLog.LogAssert(HuidigAantalPlekken == this.DeelGraphWorkList.Length, "WG_SE_SE_RSRVDGPL_LENERR2");

            // de inhoud ahoeft niet gewijzigd te worden
            this.DeelGraphWorkListIndexRow = new UInt16[AantalPlekkenNodigTotaal];
            this.DeelGraphWorkList = new sWcGrDeelGraphPropagatieData[AantalPlekkenNodigTotaal];
        }

        /// <summary>
        /// Zet de status van het Element in alle GraphInstanties op neutraal
        /// </summary>
        /// <param name="ElementId"></param>
        internal void VerwijderElement(int ElementId)
        {
            // Every instance gets the neutral status in this element's slot.
            foreach (WcGrGraphInstantie GraphInstantie in this.GraphInstanties)
            {
                GraphInstantie.ElementStatusRow[ElementId] = sWcGrGraphInstantieElementStatus.NeutraalElementStatus;
            }
        }

        /// <summary>
        /// The same status value is written into this slot in every instance.
        /// </summary>
        internal void VoegToeNode(int ElementId, sWcGrGraphInstantieElementStatus ElmStat)
        {
            foreach (WcGrGraphInstantie GraphInstantie in this.GraphInstanties)
            {
                GraphInstantie.ElementStatusRow[ElementId] = ElmStat;
            }
        }

        /// <summary>
        /// A cluster starts with the neutral status in every instance, the same as a removed
        /// element.
        /// </summary>
        internal void VoegToeCluster(int ElementId)
        {
            foreach (WcGrGraphInstantie GraphInstantie in this.GraphInstanties)
            {
                GraphInstantie.ElementStatusRow[ElementId] = sWcGrGraphInstantieElementStatus.NeutraalElementStatus;
            }
        }

        /// <summary>
        /// Instelroutine. Het maakt niet uit of dit een nieuwe Sessie is.
        /// </summary>
        internal void VoegToeAanDeelGraphWorkList(WcGrGraphElement Element, UInt16 AantalGraphInstanties)
        {
            // The deelgraph of the element decides which worklist entry is used.
            int DeelGraphId = Element.DeelGraph.DeelGraphId;
            // DeelGraphWorkListIndexRow stores a position plus one, so the default 0
            // (DEELGRAPH_WORKLIST_INDEX_QUATANO) means "not in the worklist". For example, the first
            // deelgraph added is stored at position 0 and recorded as 1.
            int index = DeelGraphWorkListIndexRow[DeelGraphId];
            // The first time a deelgraph is seen it is appended at AantDeelGraphsInWorkList. The
            // stored index is the count after the increment, so position 0 is recorded as 1.
            if (index == DEELGRAPH_WORKLIST_INDEX_QUATANO)
            {
                DeelGraphWorkList[AantalDeelGraphsInWorkList] = 
                        new sWcGrDeelGraphPropagatieData((UInt16)DeelGraphId, (UInt16)Element.GraphElementId, AantalGraphInstanties);
                AantalDeelGraphsInWorkList++;
                DeelGraphWorkListIndexRow[DeelGraphId] = AantalDeelGraphsInWorkList;
            }
            else
            {
                // This turns the stored position-plus-one back into a position. The merge adds the
                // instance count and keeps the element with the higher TopSortNr: an entry with
                // count 3 and an element at TopSortNr 5, plus an element at TopSortNr 8 for 2
                // instances, becomes count 5 with the second element.
                index--;
                sWcGrDeelGraphPropagatieData ElementPath = DeelGraphWorkList[index];
                ElementPath.AantalElementenInitieelTeVerwerken += AantalGraphInstanties;
                WcGrGraphElement CurElement = SessieSet.Graph.ElementList[ElementPath.ElmIdMetMaxTopSortNr];
                if (Element.TopSortNr > CurElement.TopSortNr)
                {
                    ElementPath.ElmIdMetMaxTopSortNr = (UInt16)Element.GraphElementId;
                }
                // The entry is a struct, so the copy changed above has to be written back into the
                // array for the merge to take effect.
                DeelGraphWorkList[index] = ElementPath;
            }
        }

        /// <summary>
        /// Is Sessie nog levend?
        /// </summary>
        private bool IsLevend
        {
            get
            {
                // The session counts as alive until Close clears SessieSet.
                return (this.SessieSet != null);
            }
        }
        #endregion Internal functions

        #region VerwerkUitsluitingen (intern)

        internal void VerwerkUitsluitingMutaties(List<WcGrGraphElement> ElementList,
                        List<WcGrSessieSet.sWcGrUitsluitingMutatie> UitsluitingMutatieList,
                        List<int> GraphInstantieIdListVoorPropageren, List<sWcGrInstantieNodeInGraphInstantieToestand> TeMeldenValidVlagWijzigingen,
                        UInt16[] GraphInstantieMapGewijzigdeToestand,   // om dubbelen te voorkomen (performance intensive)
                        out List<WcGrSessieToestand> GewijzigdeToestandSessieList)
        {
            // The out list stays null when nothing is propagated and no valid-flag change is
            // reported.
            GewijzigdeToestandSessieList = null;

            // Only the first element of ElementList is used as the node whose exclusions changed,
            // and it is cast to a node.
            WcGrGraphNode Node = (WcGrGraphNode)ElementList[0];  // mutaties betreffen altijd "ultieme" Nodes

            // A single mutation with GraphInstantieId -1 applies to every instance. The local
            // struct copy gets ids 0, 1, 2 and so on in turn, so with 4 instances it is checked 4
            // times while the list entry itself is left unchanged.
            if ((UitsluitingMutatieList.Count == 1) && (UitsluitingMutatieList[0].GraphInstantieId == -1))
            {
                // in dit geval alle GraphInstanties
                WcGrSessieSet.sWcGrUitsluitingMutatie UitsluitingMutatie = UitsluitingMutatieList[0];
                for (int GraphInstantieId = 0; GraphInstantieId < SessieSet.WijkInfo.AantalInstantiesInWijk; GraphInstantieId++)
                {
                    UitsluitingMutatie.GraphInstantieId = GraphInstantieId;
                    BepaalVerwerkingUitsluitingMutatie(Node, UitsluitingMutatie,
                                        GraphInstantieIdListVoorPropageren, TeMeldenValidVlagWijzigingen);
                }
            }
            else
            {
                foreach (WcGrSessieSet.sWcGrUitsluitingMutatie UitsluitingMutatie in UitsluitingMutatieList)
                {
                    BepaalVerwerkingUitsluitingMutatie(Node, UitsluitingMutatie, GraphInstantieIdListVoorPropageren, TeMeldenValidVlagWijzigingen);
                }
            }

            // Propagation in exclusion mode runs only for the instances that
            // BepaalVerwerkingUitsluitingMutatie collected.
            if (GraphInstantieIdListVoorPropageren.Count > 0)
            {
                SessieSet.Graph.PropageerDownVanuitElementen(ElementList, GraphInstantieIdListVoorPropageren,
                                                                        this,
                                                                        WcGrGraph.eWcGrPropagatieModus.Uitsluiting,
                                                                        GraphInstantieMapGewijzigdeToestand,
                                                                        out GewijzigdeToestandSessieList);
            }

            // Valid-flag changes are added to the same result as the propagation. If propagation
            // produced no session state, an empty one for this session is added first, so every
            // change has an instance state to join.
            if (TeMeldenValidVlagWijzigingen.Count > 0)
            {
                if (GewijzigdeToestandSessieList == null)
                {
                    GewijzigdeToestandSessieList = new List<WcGrSessieToestand>();
                }
                int AantGewijzigdTs = GewijzigdeToestandSessieList.Count;
                WcGrGraph.WcGrPropageerDownToestandsInfo PropInf = new WcGrGraph.WcGrPropageerDownToestandsInfo(
                                        GewijzigdeToestandSessieList, null,
                                        GraphInstantieMapGewijzigdeToestand,
                                        null);
                if (AantGewijzigdTs == 0)
                {
                    PropInf.VoegToeLegeSessieGewijzigdeToestand(this);
                }
                int ApplicatieNodeId = Node.ApplicNode.ApplicatieNodeId;
                // Each flag change is appended to the instance state that
                // GeefGraphInstantieToestand returns for its id; the node's application id is set
                // on every entry.
                foreach (WcGrSessie.sWcGrInstantieNodeInGraphInstantieToestand TeMeldenValidVlagWijziging in TeMeldenValidVlagWijzigingen)
                {
                    WcGrSessie.WcGrGraphInstantieToestand InstantieToestand =
                                WcGrGraph.GeefGraphInstantieToestand((UInt16)TeMeldenValidVlagWijziging.ApplicatieInstantieId, this, PropInf);
                    WcGrSessie.sWcGrInstantieNodeToestand NodeToestand =
                                new WcGrSessie.sWcGrInstantieNodeToestand(ApplicatieNodeId, TeMeldenValidVlagWijziging.Waarde,
                                                TeMeldenValidVlagWijziging.MogelijkeWaarden, TeMeldenValidVlagWijziging.WaardeInvalid);
                    InstantieToestand.InstantieNodeToestandList.Add(NodeToestand);
                }
            }
        }

        /// <summary>
        /// Hulp-routine bij VerwerkUitsluitingMutaties
        /// </summary>
        internal void BepaalVerwerkingUitsluitingMutatie(WcGrGraphNode Node, WcGrSessieSet.sWcGrUitsluitingMutatie UitsluitingMutatie,
                                                List<int> GraphInstantieIdListVoorPropageren, List<sWcGrInstantieNodeInGraphInstantieToestand> TeMeldenValidVlagWijzigingen)
        {
            int GraphInstantieId = UitsluitingMutatie.GraphInstantieId;
            WcGrGraphInstantie GraphInstantie = this.GraphInstanties[GraphInstantieId];

            // check node in cluster niet !WaardeInvalid
            WcGrGraphCluster Cluster = Node.ZitInCluster;
            // When the node's cluster is marked invalid in this instance, the instance is neither
            // propagated nor reported.
            if (Cluster != null)
            {
                sWcGrGraphInstantieElementStatus ClusterStatus = GraphInstantie.ElementStatusRow[Cluster.GraphElementId];
                if (ClusterStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid))
                {
                    return;
                }
            }

            sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
            byte Waarde = NodeStatus.GetWaarde(Node.GraphNodeExtensie);
            // PowerOfWaarde is the bit of the current value, for example Waarde 3 gives 8. It is
            // tested against the old and new exclusion masks below.
            UInt32 PowerOfWaarde = (UInt32)(1 << Waarde);

            // If the value is not excluded now but was excluded before, and the node is not marked
            // invalid, a change to valid (false) is reported. If it was not excluded before
            // either, nothing changes.
            if ((PowerOfWaarde & UitsluitingMutatie.UitsluitingNew) == 0)
            {
                if (((PowerOfWaarde & UitsluitingMutatie.UitsluitingOld) != 0)
                                        &&
                    (NodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid) == false))
                {
                    UInt32 MogelijkeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);

                    sWcGrInstantieNodeInGraphInstantieToestand TeMeldenValidVlagWijziging = new sWcGrInstantieNodeInGraphInstantieToestand(GraphInstantieId, Waarde, MogelijkeWaarden, false);
                    TeMeldenValidVlagWijzigingen.Add(TeMeldenValidVlagWijziging);
                }
            }
            else
            {
                // If the value is now excluded and some possible value remains allowed, the
                // instance is queued for propagation. Example: MogelijkeWaarden 0b0110,
                // UitsluitingNew 0b0100 and Waarde 2 give 0b0110 & ~0b0100 = 0b0010, which is not
                // 0.
                UInt32 MogelijkeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
                if ((MogelijkeWaarden & ~UitsluitingMutatie.UitsluitingNew) != 0)
                {
                    GraphInstantieIdListVoorPropageren.Add(GraphInstantieId);
                }
                else if (((PowerOfWaarde & UitsluitingMutatie.UitsluitingOld) == 0) &&
                    (NodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid) == false))
                {
                    sWcGrInstantieNodeInGraphInstantieToestand TeMeldenValidVlagWijziging = new sWcGrInstantieNodeInGraphInstantieToestand(GraphInstantieId, Waarde, MogelijkeWaarden, true);
                    TeMeldenValidVlagWijzigingen.Add(TeMeldenValidVlagWijziging);
                }
            }
        }

        /// <summary>
        /// Verzamel de Nodes waarvan de Waarde door een reset van de uitsluitingen weer geldig wordt.
        /// </summary>
        internal WcGrSessieToestand VerzamelToestandsVeranderingenVoorUitsluitingReset(List<WcGrGraphNode> Nodes, List<int> GraphInstantieIds)
        {
            // The result lists, per instance, the nodes whose current value falls in an exclusion
            // mask and that are not marked invalid, each reported with WaardeInvalid false.
            List<WcGrGraphInstantieToestand> GraphInstantieToestandList = null;
            foreach (int GraphInstantieId in GraphInstantieIds)
            {
                WcGrGraphInstantie GraphInstantie = this.GraphInstanties[GraphInstantieId];
                List<sWcGrInstantieNodeToestand> InstantieNodeToestandList = null;
                foreach (WcGrGraphNode Node in Nodes)
                {
                    int GraphElementId = Node.GraphElementId;
                    UInt32 UitsluitingenPerNodeEnGi;
                    // The mask comes from the per-instance table when
                    // AantalUitsluitingenPerNodeOverDeGis is 0 for this node, and from the
                    // per-node table otherwise.
                    if (this.SessieSet.AantalUitsluitingenPerNodeOverDeGis[GraphElementId] == 0)
                    {
                        UitsluitingenPerNodeEnGi = SessieSet.UitsluitingenPerNodeEnGi[GraphElementId][GraphInstantieId];
                    }
                    else
                    {
                        UitsluitingenPerNodeEnGi = SessieSet.UitsluitingenPerNode[GraphElementId];
                    }
                    if (UitsluitingenPerNodeEnGi != 0)
                    {
                        sWcGrGraphInstantieElementStatus NodeStatus = GraphInstantie.ElementStatusRow[Node.GraphElementId];
                        byte Waarde = NodeStatus.GetWaarde(Node.GraphNodeExtensie);
                        // Example: a mask of 0b1000 and Waarde 3 give 8 & 8, which is not 0, so
                        // the node is reported.
                        if (((1 << Waarde) & UitsluitingenPerNodeEnGi) != 0
                            && (NodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid) == false))
                        {
                            UInt32 MogelijkeWaarden = NodeStatus.GetMogelijkeWaarden(Node.GraphNodeExtensie);
                            sWcGrInstantieNodeToestand InstantieNodeToestand = new sWcGrInstantieNodeToestand(Node.ApplicNode.ApplicatieNodeId, Waarde, MogelijkeWaarden, false);
                            // Lists are created only when the first entry is found, so instances
                            // without any reported node are left out of the result.
                            if (InstantieNodeToestandList == null)
                            {
                                InstantieNodeToestandList = new List<sWcGrInstantieNodeToestand>(16);
                            }
                            InstantieNodeToestandList.Add(InstantieNodeToestand);
                        }
                    }
                }
                if (InstantieNodeToestandList != null)
                {
                    int ApplicatieInstantieId = this.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;
                    WcGrGraphInstantieToestand GraphInstantieToestand =
                            new WcGrGraphInstantieToestand(ApplicatieInstantieId, InstantieNodeToestandList);
                    if (GraphInstantieToestandList == null)
                    {
                        GraphInstantieToestandList = new List<WcGrGraphInstantieToestand>(16);
                    }
                    GraphInstantieToestandList.Add(GraphInstantieToestand);
                }
            }
            // The result is null when no instance had a node to report.
            if (GraphInstantieToestandList == null)
            {
                return null;
            }
            return new WcGrSessieToestand(ApplicatieSessieId, GraphInstantieToestandList);
        }
        #endregion

        #region Geneste types

        /// <summary>
        /// One worklist entry per deelgraph: its id, the element with the highest TopSortNr added
        /// so far, and the accumulated instance count.
        /// </summary>
        internal struct sWcGrDeelGraphPropagatieData
        {
            internal UInt16 DeelGraphId;
            internal UInt16 ElmIdMetMaxTopSortNr;
            internal UInt16 AantalElementenInitieelTeVerwerken;

            internal sWcGrDeelGraphPropagatieData(UInt16 DeelGraphId, UInt16 ElmIdMetMaxTopSortNr, UInt16 AantalGraphInstanties)
            {
                this.DeelGraphId = DeelGraphId;
                this.ElmIdMetMaxTopSortNr = ElmIdMetMaxTopSortNr;
                this.AantalElementenInitieelTeVerwerken = AantalGraphInstanties;
            }

            /// <summary>
            /// The neutral entry is all zeros, and IsNeutraal tests exactly those three fields.
            /// </summary>
            internal void ZetNeutraal()
            {
                this.DeelGraphId = 0;
                this.ElmIdMetMaxTopSortNr = 0;
                this.AantalElementenInitieelTeVerwerken = 0;
            }

            internal bool IsNeutraal()
            {
                return (this.DeelGraphId == 0) && (this.ElmIdMetMaxTopSortNr == 0) && (this.AantalElementenInitieelTeVerwerken == 0);
            }
        }

        /// <summary>
        /// One wish: the instance, the node (an index into the graph's ElementList) and the desired
        /// value. Lists of these go to VerwerkWensWaardes and to the duplicate check.
        /// </summary>
        public struct sWcGrWensWaardeSpec
        {
            public int GraphInstantieId;
            public int GraphNodeId;
            public byte WensWaarde;

            public sWcGrWensWaardeSpec(int GraphInstantieId, int GraphNodeId, byte WensWaarde)
            {
                this.GraphInstantieId = GraphInstantieId;
                this.GraphNodeId = GraphNodeId;
                this.WensWaarde = WensWaarde;
            }
        }

        /// <summary>
        /// Waarde is typed object; this file fills it from a byte, so it holds a boxed byte.
        /// </summary>
        public struct sWcGrInstantieNodeToestand
        {
            public const byte WAARDE_ONBEPAALD = 255;
            public int ApplicatieNodeId;
            public object Waarde;
            public UInt32 MogelijkeWaarden;
            public bool WaardeInvalid;

            internal sWcGrInstantieNodeToestand(int ApplicatieNodeId, object Waarde, UInt32 MogelijkeWaarden, bool WaardeInvalid)
            {
                this.ApplicatieNodeId = ApplicatieNodeId;
                this.Waarde = Waarde;
                this.MogelijkeWaarden = MogelijkeWaarden;
                this.WaardeInvalid = WaardeInvalid;
            }
        }

        /// <summary>
        /// Compact per-node state that is stored by value in the row of WcGrSessieToestandCompact.
        /// </summary>
        public struct sWcGrInstantieNodeToestandCompact
        {
            public byte Waarde;
            public UInt32 MogelijkeWaarden;
            public eWcGrInstantieNodeToestandModus InstantieNodeToestandModus;
            public const byte WAARDE_ONBEPAALD = 255;

            /// <summary>
            /// The invalid flag is mapped to the WaardeInvalid mode, and otherwise to Normaal.
            /// </summary>
            internal sWcGrInstantieNodeToestandCompact(byte Waarde, UInt32 MogelijkeWaarden, bool WaardeInvalid)
            {
                this.Waarde = Waarde;
                this.MogelijkeWaarden = MogelijkeWaarden;
                this.InstantieNodeToestandModus = WaardeInvalid ? eWcGrInstantieNodeToestandModus.WaardeInvalid : eWcGrInstantieNodeToestandModus.Normaal;
            }

            /// <summary>
            /// Marks a non-node position or an out-of-range lookup: value WAARDE_ONBEPAALD, no
            /// possible values, and mode IsGeenNode, which the object initializer sets in place of
            /// the Normaal mode the constructor chose.
            /// </summary>
            internal static readonly sWcGrInstantieNodeToestandCompact TOESTAND_GEEN_NODE =
                        new sWcGrInstantieNodeToestandCompact(WAARDE_ONBEPAALD, 0, false)
                        {
                            InstantieNodeToestandModus = eWcGrInstantieNodeToestandModus.IsGeenNode
                        };
        }

        /// <summary>
        /// The state of one node in one instance, keyed by instance id instead of node id; Waarde
        /// is again a boxed byte.
        /// </summary>
        public struct sWcGrInstantieNodeInGraphInstantieToestand
        {
            public const byte WAARDE_ONBEPAALD = 255;
            public int ApplicatieInstantieId;
            public object Waarde;
            public UInt32 MogelijkeWaarden;
            public bool WaardeInvalid;

            internal sWcGrInstantieNodeInGraphInstantieToestand(int ApplicatieInstantieId, object Waarde, UInt32 MogelijkeWaarden, bool WaardeInvalid)
            {
                this.ApplicatieInstantieId = ApplicatieInstantieId;
                this.Waarde = Waarde;
                this.MogelijkeWaarden = MogelijkeWaarden;
                this.WaardeInvalid = WaardeInvalid;
            }
        }

        /// <summary>
        /// The state of one instance: its application instance id and the list of node states it
        /// reports.
        /// </summary>
        public class WcGrGraphInstantieToestand
        {
            public int ApplicatieInstantieId;
            public List<sWcGrInstantieNodeToestand> InstantieNodeToestandList;

            internal WcGrGraphInstantieToestand(int ApplicatieInstantieId, List<sWcGrInstantieNodeToestand> InstantieNodeToestandList)
            {
                this.ApplicatieInstantieId = ApplicatieInstantieId;
                this.InstantieNodeToestandList = InstantieNodeToestandList;
            }
        }

        /// <summary>
        /// The state of a session: its application id and the list of instance states it reports.
        /// </summary>
        public class WcGrSessieToestand
        {
            public int ApplicatieSessieId;
            public List<WcGrGraphInstantieToestand> GraphInstantieToestandList;

            internal WcGrSessieToestand(int ApplicatieSessieId, List<WcGrGraphInstantieToestand> GraphInstantieToestandList)
            {
                this.ApplicatieSessieId = ApplicatieSessieId;
                this.GraphInstantieToestandList = GraphInstantieToestandList;
            }
        }

        /// <summary>
        /// Holds the instance-major node row built by GeefToestandSessieCompact, together with the
        /// node count per instance and the element index of the first stored node.
        /// </summary>
        public class WcGrSessieToestandCompact
        {
            public readonly int ApplicatieSessieId;
            private readonly int AantNodesInRow;
            private readonly int NodeOffsetInRow;
            private readonly sWcGrInstantieNodeToestandCompact[] InstantieNodeToestandRow;

            internal WcGrSessieToestandCompact(int ApplicatieSessieId, int AantNodesInRow, int NodeOffsetInRow, sWcGrInstantieNodeToestandCompact[] InstantieNodeToestandRow)
            {
                this.ApplicatieSessieId = ApplicatieSessieId;
                this.AantNodesInRow = AantNodesInRow;
                this.NodeOffsetInRow = NodeOffsetInRow;
                // With no nodes the shared empty array is used, so every lookup falls outside it
                // and returns TOESTAND_GEEN_NODE.
                if (AantNodesInRow == 0)
                {
                    this.InstantieNodeToestandRow = LEGE_ROW;
                    return;
                }
                DhDbLog.LogAssert(InstantieNodeToestandRow != null, "WG_SE_SSTC_CTR_NOROW");
                this.InstantieNodeToestandRow = InstantieNodeToestandRow;
            }

            /// <summary>
            /// Geef de toestand van een Node in een GraphInstantie, of TOESTAND_GEEN_NODE buiten de row
            /// </summary>
            public sWcGrInstantieNodeToestandCompact GeefInstantieNodeToestand(int GraphInstantieId, int GraphNodeId)
            {
                // Example: with AantNodesInRow 4 and NodeOffsetInRow 1, instance 2 and node 3 give
                // index 2 * 4 + (3 - 1) = 10.
                int index = GraphInstantieId * this.AantNodesInRow + (GraphNodeId - this.NodeOffsetInRow);
                // Only the bounds of the whole array are checked here.
                if ((index >= this.InstantieNodeToestandRow.Length) || (index < 0))
                {
                    return sWcGrInstantieNodeToestandCompact.TOESTAND_GEEN_NODE;
                }
                return this.InstantieNodeToestandRow[index];
            }

            /// <summary>
            /// One shared empty array serves every result that has no nodes.
            /// </summary>
            private static readonly sWcGrInstantieNodeToestandCompact[] LEGE_ROW = new sWcGrInstantieNodeToestandCompact[0];
        }

        /// <summary>
        /// The state of one node across several instances, keyed by the node's application id.
        /// </summary>
        public class WcGrInstantieNodeInGraphInstantiesToestand
        {
            public int ApplicatieNodeId;
            public List<sWcGrInstantieNodeInGraphInstantieToestand> InstantieNodeInGraphInstantieToestandList;

            internal WcGrInstantieNodeInGraphInstantiesToestand(int ApplicatieNodeId, List<sWcGrInstantieNodeInGraphInstantieToestand> InstantieNodeInGraphInstantieToestandList)
            {
                this.ApplicatieNodeId = ApplicatieNodeId;
                this.InstantieNodeInGraphInstantieToestandList = InstantieNodeInGraphInstantieToestandList;
            }
        }

        /// <summary>
        /// The constructor sets either Normaal or WaardeInvalid; IsGeenNode is set only through
        /// TOESTAND_GEEN_NODE.
        /// </summary>
        [Flags]
        public enum eWcGrInstantieNodeToestandModus : byte
        {
            Normaal = 0,
            WaardeInvalid = 1,
            IsGeenNode = 2,
        }
        #endregion

    }
}
