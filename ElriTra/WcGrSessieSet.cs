/*
 * Keeps, for one set of sessions over a condensed graph and one WijkInfo, a bit mask per graph
 * node of the values that are excluded. A node holds either one mask shared by all graph instances
 * or, once instances differ, a row with one mask per instance. Each public add, set, remove or
 * reset call goes from a single-id wrapper into a list-taking method. That method checks the mask,
 * moves a node between the shared mask and its row with ExpandeerUitsluitingen and
 * KrimpInUitsluitingen, and keeps three totals in step. When sessions are active, each change is
 * recorded as an old/new mutation and handed to them, and the session states that changed are
 * returned. The query methods read the mask in effect, and ControleerConsistentieUitsluitingen
 * recounts everything to verify these rules.
 */
#region Imports

using System;
using System.Collections.Generic;

using DorviNo;

#endregion

namespace ElriTra
{
/// <summary>
/// WoonConnectGraph, SessieSet.
/// </summary>
public class WcGrSessieSet
{
#region Constanten en static readonly's

/// <summary>
/// Nodige constante.
/// </summary>
public const int ALLE_GRAPHINSTATIES = Int32.MinValue;

/// <summary>
/// Nodige static readonly.
/// </summary>
static readonly List<int> ALLE_GRAPHINSTANTIES_GEWEIGERD;

/// <summary>
/// Nodige constante.
/// </summary>
const int DummyVoorExactEenGraphInstantieId = -1;

#endregion

#region Eigenschappen

/// <summary>
/// De Sessies in deze SessieSet.
/// </summary>
internal List<WcGrSessie> SessieList = new List<WcGrSessie>();

/// <summary>
/// Hulplijst met precies een GraphInstantieId, voor de varianten met een enkele GraphInstantieId.
/// </summary>
internal List<int> ExactEenGraphInstantieId = new List<int>(1);
#endregion

#region Private attributen

/// <summary>
/// Caller-supplied id; it is only used to build ApplicatieSessieSetIdStr, which tags log entries
/// and exceptions.
/// </summary>
int ApplicatieSessieSetId;
/// <summary>
/// Set to "[SS" + id + "]", so id 7 gives "[SS7]"; it is assigned before the constructor's try so
/// the catch block can still use it.
/// </summary>
internal string ApplicatieSessieSetIdStr;
internal string ApplicatieSessieSetTag;
internal WcGrGraph Graph;
/// <summary>
/// Position of this set in Graph.SessieSetList. Close keeps it right for the set that is moved into
/// a freed slot, and sets it to -1 for the closed set.
/// </summary>
int IndexInGraph;
/// <summary>
/// Linked one-to-one with this set: the constructor requires WijkInfo.SessieSet to be null, and
/// Close sets it back to null.
/// </summary>
internal WcGrWijkInfo WijkInfo;

/// <summary>
/// The methods below read this to decide whether to build mutation lists and notify sessions; at
/// zero, changes are made only in the arrays.
/// </summary>
internal int AantalActieveSessies;

/// <summary>
/// Uitsluitingsmasker per node, geldend voor alle instanties.
/// Wordt alleen gebruikt voor nodes waarvoor AantalUitsluitingenPerNodeOverDeGis[NodeId] == 0.
/// </summary>
internal uint[] UitsluitingenPerNode;

/// <summary>
/// = Het aantal GraphNodes in SessieSet.UitsluitingenPerNode met waarde != 0.
/// Afgeleid-zelfde-info.
/// </summary>
internal uint AantalNodeUitsluitingen;

/// <summary>
/// Uitsluitingsmasker per node en per instantie. Voor een node zonder specifieke uitsluitingen per instantie is de rij null.
/// </summary>
internal uint[][] UitsluitingenPerNodeEnGi;

/// <summary>
/// Het aantal instanties met een uitsluitingsmasker != 0 in UitsluitingenPerNodeEnGi, per node.
/// Als deze waarde 0 is, geldt voor de node het masker uit UitsluitingenPerNode.
/// </summary>
internal ushort[] AantalUitsluitingenPerNodeOverDeGis;

/// <summary>
/// = Het totaal aantal uitsluitingsmaskers != 0 in UitsluitingenPerNodeEnGi.
/// </summary>
internal uint AantalNodeEnGiUitsluitingen;

/// <summary>
/// = Het aantal nodes waarvoor een rij in UitsluitingenPerNodeEnGi aanwezig is.
/// </summary>
internal uint AantalActieveNodesVoorUitsluitingenPerGi;

#endregion

#region Statische constructor

/// <summary>
/// Builds the one-element marker list that holds Int32.MinValue. VoegToeUitsluitingen returns this
/// exact list when every instance is refused, and compares against it by reference.
/// </summary>
static WcGrSessieSet()
{
ALLE_GRAPHINSTANTIES_GEWEIGERD = new List<int>(1);
ALLE_GRAPHINSTANTIES_GEWEIGERD.Add(ALLE_GRAPHINSTATIES);
}
#endregion

#region Publieke constructor en methodes

/// <summary>
/// Constructor.
/// </summary>
public WcGrSessieSet(int ApplicatieSessieSetId, string ApplicatieSessieSetTag, WcGrGraph Graph, WcGrWijkInfo WijkInfo)
{
this.ApplicatieSessieSetId = ApplicatieSessieSetId;
// The id and tag strings are built before the try so the catch below can use them in the exception
// it throws.
this.ApplicatieSessieSetIdStr = "[SS" + ApplicatieSessieSetId.ToString() + "]";
this.ApplicatieSessieSetTag = "[" + ApplicatieSessieSetTag + "]";
try
{
// Graph and WijkInfo must be non-null; the trace call just below already dereferences both.
DhDbLog.LogAssert(Graph != null, "WG_SS_SS_CTR_GRPHNULL");
DhDbLog.LogAssert(WijkInfo != null, "WG_SS_SS_CTR_WKINFNULL");

DhDbLog.LogTrace("WG_SS_SS_CTR_NEWSESSET", DhDbLogSeverity.SrcInstrumentatieCallTrace,
                 ApplicatieSessieSetIdStr, "Maak nieuwe SessieSet " + ApplicatieSessieSetIdStr + ", tag=" +
                 ApplicatieSessieSetTag + ", Graph=" + Graph.ApplicatieGraphIdStr + Graph.ApplicatieGraphTag + ", WijkInfo=" +
                 WijkInfo.ApplicatieWijkInfoIdStr + WijkInfo.ApplicatieWijkInfoTag);

// The graph must already be condensed, and its MaxTypologie must be at least that of the WijkInfo.
DhDbLog.LogAssert(Graph.IsGecondenseerd, "WG_SS_SS_CTR_GRCONDENS");
DhDbLog.LogAssert(WijkInfo.SessieSet == null, "WG_SS_SS_CTR_WKINFBZET");
DhDbLog.LogAssert(Graph.MaxTypologie >= WijkInfo.MaxTypologie, "WG_SS_SS_CTR_MAXTYPO");

this.Graph = Graph;
// Registers at the end of the graph's list; the index is stored so Close can remove this set in
// constant time.
IndexInGraph = Graph.SessieSetList.Count;
Graph.SessieSetList.Add(this);

this.WijkInfo = WijkInfo;
WijkInfo.SessieSet = this;

// The helper list always holds exactly one element. The dummy -1 marks it as unused between calls
// of the single-id wrappers.
this.ExactEenGraphInstantieId.Add(DummyVoorExactEenGraphInstantieId);
AantalNodeEnGiUitsluitingen = 0;
AantalNodeUitsluitingen = 0;
AantalActieveNodesVoorUitsluitingenPerGi = 0;

// All three arrays are indexed by GraphNodeId and sized to the graph's element capacity. New
// entries start as 0 or null, which means no exclusion.
this.AantalUitsluitingenPerNodeOverDeGis = new ushort[Graph.RuimteVoorElementenInInstanties];
this.UitsluitingenPerNode = new uint[Graph.RuimteVoorElementenInInstanties];
this.UitsluitingenPerNodeEnGi = new uint[Graph.RuimteVoorElementenInInstanties][];
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_CTR_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "SessieSet-constructor faalt", Excp);
}
}

/// <summary>
/// Sluit SessieSet
/// </summary>
public void Close()
{
try
{
// After Close, IsLevend is false and the exclusion arrays are null, so no other method may be
// called on this set.
DhDbLog.LogTrace("WG_SS_SS_CLOSE_CLSSESSET", DhDbLogSeverity.SrcInstrumentatieCallTrace,
                 ApplicatieSessieSetIdStr,
                 "Close SessieSet " + ApplicatieSessieSetIdStr + ", tag=" + ApplicatieSessieSetTag + ", Graph=" +
                 Graph.ApplicatieGraphIdStr + Graph.ApplicatieGraphTag + ", WijkInfo=" + WijkInfo.ApplicatieWijkInfoIdStr +
                 WijkInfo.ApplicatieWijkInfoTag);

// Sessions are closed from the last to the first.
for(int i = SessieList.Count - 1; i >= 0; i--)
{
SessieList[i].Close();
}

SessieList = null;
// Swap-remove: the last set moves into the freed slot and takes this index. Example: with [A, B,
// C], closing A gives [C, B], and C.IndexInGraph becomes 0.
Graph.SessieSetList[IndexInGraph] = null;
int Last = Graph.SessieSetList.Count - 1;
if(IndexInGraph != Last)
{
Graph.SessieSetList[IndexInGraph] = Graph.SessieSetList[Last];
Graph.SessieSetList[IndexInGraph].IndexInGraph = IndexInGraph;
Graph.SessieSetList[Last] = null;
}

// The slot to drop is always the last one: either this set's own slot, or the old slot of the set
// that was moved.
Graph.SessieSetList.RemoveAt(Last);
Graph = null;
IndexInGraph = -1;
WijkInfo.SessieSet = null;
WijkInfo = null;

UitsluitingenPerNode = null;
UitsluitingenPerNodeEnGi = null;
AantalUitsluitingenPerNodeOverDeGis = null;
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_CLOSE_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure SessieSet.Close faalt", Excp);
}
}

/// <summary>
/// Lees eigenschap.
/// </summary>
internal bool IsLevend
{
get
{
// True from construction until Close, which clears both references.
return (Graph != null) && (WijkInfo != null);
}
}

/// <summary>
/// Vergroot de arrays met uitsluitingen tot het opgegeven aantal plekken.
/// </summary>
internal void ReserveerElementPlekken(int AantalPlekkenNodigTotaal)
{
// Grows the three arrays so they can hold more node ids. The requested size must be strictly
// larger than the current length, or the assert fires.
int OudeLengte = AantalUitsluitingenPerNodeOverDeGis.Length;
DhDbLog.LogAssert(OudeLengte < AantalPlekkenNodigTotaal, "WG_SS_SS_RSRVELMPL_LENERR");

ushort[] NieuwAantallen = new ushort[AantalPlekkenNodigTotaal];
// Array.Copy keeps existing masks, counts and rows at their indexes. The added tail stays 0 or
// null, meaning no exclusion.
Array.Copy(AantalUitsluitingenPerNodeOverDeGis, NieuwAantallen, OudeLengte);
AantalUitsluitingenPerNodeOverDeGis = NieuwAantallen;

uint[] NieuwPerNode = new uint[AantalPlekkenNodigTotaal];
Array.Copy(UitsluitingenPerNode, NieuwPerNode, OudeLengte);
UitsluitingenPerNode = NieuwPerNode;

uint[][] NieuwPerNodeEnGi = new uint[Graph.RuimteVoorElementenInInstanties][];
Array.Copy(UitsluitingenPerNodeEnGi, NieuwPerNodeEnGi, OudeLengte);
UitsluitingenPerNodeEnGi = NieuwPerNodeEnGi;
}
#endregion

#region Semi-Verkennen-gerelateerde publieke methodes

/// <summary>
/// Probeer uitsluitingen voor dit moment toe te voegen aan deze sessieset.
/// Tegenovergestelde: ZetUitsluitingen Overschrijven uitsluitingen voor dit moment in deze sessie.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> VoegToeUitsluitingen(int GraphNodeId, int GraphInstantieId, uint UitsluitingMask,
                                                                out List<int> GeweigerdeGraphInstanties)
{
try
{
List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
// A negative id, including ALLE_GRAPHINSTATIES, means all instances and is passed on as a null
// list.
if(GraphInstantieId < 0)
{
ChangedSessionList = VoegToeUitsluitingen(GraphNodeId, null, UitsluitingMask, out GeweigerdeGraphInstanties);
}
else
{
// Reuses the shared one-element list to avoid allocating. The finally block restores the dummy
// even when the inner call throws.
ExactEenGraphInstantieId[0] = GraphInstantieId;
try
{
ChangedSessionList = VoegToeUitsluitingen(GraphNodeId, ExactEenGraphInstantieId, UitsluitingMask,
                                          out GeweigerdeGraphInstanties);
}
catch
{
throw;
}
finally
{
ExactEenGraphInstantieId[0] = DummyVoorExactEenGraphInstantieId;
}
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_VOTOUTS1_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure VoegToeUitsluitingen (1) faalt", Excp);
}
}

/// <summary>
/// Probeer uitsluitingen voor dit moment toe te voegen aan deze sessieset.
/// Tegenovergestelde: ZetUitsluitingen Overschrijven uitsluitingen voor dit moment in deze sessie.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> VoegToeUitsluitingen(int GraphNodeId, List<int> GraphInstantieIds, uint UitsluitingMask,
                                                                out List<int> GeweigerdeGraphInstanties)
{
try
{
// Stays null unless something is refused. Then it holds the refused instances, translated to
// application ids, or the shared ALLE_GRAPHINSTANTIES_GEWEIGERD marker.
GeweigerdeGraphInstanties = null;
// Mutations are recorded only when at least one session is active; otherwise nothing is passed on
// to sessions.
bool DoeUndoBuffers = AantalActieveSessies != 0;
List<sWcGrUitsluitingMutatie> UitsluitingMutatieList = null;

uint AlleMogelijkheden;
WcGrGraphNode Node = CheckUitsluitingIsValideVoorNode(GraphNodeId, UitsluitingMask, out AlleMogelijkheden);
// A null or empty list means all instances; an explicit list is checked for range and duplicates
// by WijkInfo.
bool DoeAlleGraphInstanties = (GraphInstantieIds == null) || (GraphInstantieIds.Count == 0);
if(!DoeAlleGraphInstanties)
{
WijkInfo.CheckGraphInstantieIdOpRangeEnDubbelen(GraphInstantieIds);
}

bool IsNode = false;
// A count of zero means the node uses its shared mask in UitsluitingenPerNode, which may itself be
// 0, and has no row.
bool DoeNode = AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0;

if(DoeNode)
{
uint Oud = UitsluitingenPerNode[GraphNodeId];
// Adding ORs the bits in. Example: old 0b0010 with mask 0b0100 gives 0b0110. With mask 0b0010
// nothing changes, so the method returns null early.
uint Nieuw = Oud | UitsluitingMask;
if(Oud == Nieuw)
{
return(null);
}

// Overtekend
if(Nieuw == AlleMogelijkheden)
{
GeweigerdeGraphInstanties = ALLE_GRAPHINSTANTIES_GEWEIGERD;
return(null);
}

if(DoeAlleGraphInstanties)
{
UitsluitingenPerNode[GraphNodeId] = Nieuw;
// The total counts nodes whose shared mask is non-zero, so it only goes up on the step from 0 to
// non-zero.
if(Oud == 0)
{
AantalNodeUitsluitingen++;
}
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(1);
// A node-wide mutation carries instance id -1, the same value as
// sWcGrUitsluitingMutatie.GRAPH_INSTANTIE_ID_ALLEMAAL.
UitsluitingMutatieList.Add(new sWcGrUitsluitingMutatie(DummyVoorExactEenGraphInstantieId, Oud, Nieuw));
}
}
else
{
// Only some instances change, so the shared mask is first copied into a per-instance row, and the
// row path below is used.
ExpandeerUitsluitingen(GraphNodeId);
IsNode = true;
DoeNode = false;
}
}

if(!DoeNode)
{
// Row path: the row exists either from before, when the count was non-zero, or from the expansion
// just above.
uint[] Rij = UitsluitingenPerNodeEnGi[GraphNodeId];

// Counts entries that go from 0 to non-zero; afterwards it is added to both the per-node count and
// the total.
uint NeutralenAdded = 0;
if(DoeAlleGraphInstanties)
{
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(Rij.Length);
}

for(int i = 0; i < Rij.Length; i++)
{
VoegToeUitsluitingenVoorNodeEnGi(Rij, i, UitsluitingMask, AlleMogelijkheden, UitsluitingMutatieList, ref NeutralenAdded,
                                 ref GeweigerdeGraphInstanties);
}

// The mask is non-zero and a full mask is refused, so afterwards every entry is non-zero. The
// entries that were zero plus those already counted must therefore equal the row length.
DhDbLog.LogAssert((NeutralenAdded + AantalUitsluitingenPerNodeOverDeGis[GraphNodeId]) == Rij.Length,
                  "WG_SS_SS_VOTOUTS2_ONTELLER");
}
else
{
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(GraphInstantieIds.Count);
}

for(int i = 0; i < GraphInstantieIds.Count; i++)
{
int GraphInstantieId = GraphInstantieIds[i];
VoegToeUitsluitingenVoorNodeEnGi(Rij, GraphInstantieId, UitsluitingMask, AlleMogelijkheden, UitsluitingMutatieList,
                                 ref NeutralenAdded, ref GeweigerdeGraphInstanties);
}

// Overtekend is hiervoor niet toegestaan!
if(IsNode)
{
DhDbLog.LogAssert(GeweigerdeGraphInstanties == null, "WG_SS_SS_VOTOUTS2_WEIGGINLL");
}
}

AantalNodeEnGiUitsluitingen += NeutralenAdded;
// The per-node count is a ushort, so a node can count at most 65535 instances with a mask.
AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] += (ushort)NeutralenAdded;
}

if(GeweigerdeGraphInstanties != null)
{
string GeweigerdeStringTag;
// Reference comparison with the shared marker; the static list itself is never translated or
// changed.
if(GeweigerdeGraphInstanties == ALLE_GRAPHINSTANTIES_GEWEIGERD)
{
GeweigerdeStringTag = "allemaal";
}
else
{
GeweigerdeStringTag = null;
for(int i = 0; i < GeweigerdeGraphInstanties.Count; i++)
{
int GraphInstantieId = GeweigerdeGraphInstanties[i];
int ApplInstantieId = WijkInfo.GraphInstantieDefinities[GraphInstantieId].ApplicatieInstantieId;
GeweigerdeStringTag += WijkInfo.GraphInstantieDefinities[GraphInstantieId].InstantieIdStr + "|";
// Replaces each graph instance id in place with the application's instance id, so the caller gets
// application ids back; the log string uses the instance id strings.
GeweigerdeGraphInstanties[i] = ApplInstantieId;
}
}

DhDbLog.LogTrace("WG_SS_SS_VOTOUTS2_WEIGCMPLTUTS", DhDbLogSeverity.Monitoring, ApplicatieSessieSetIdStr,
                 "Node " + Node.GeefNodeIdStr() + ": Complete Uitsluitingen geweigerd voor GraphInstanties: |" + GeweigerdeStringTag);
}

List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
// Does nothing when the list is null or empty. Otherwise it notifies the active sessions and
// collects their changed states.
VerwerkUitsluitingMutatiesInSessies(Node, UitsluitingMutatieList, out ChangedSessionList);

// An optional full check of the graph after each change, switched on through the graph's flag.
if(Graph.mNaMutatiesConsistentieControleren)
{
Graph.ControleerConsistentieGraph("Na VoegToe Uitsluitingen", true);
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_VOTOUTS2_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure VoegToeUitsluitingen (2) faalt", Excp);
}
}

/// <summary>
/// Overschrijf uitsluitingen voor dit moment in het algoritme.
/// Tegenovergestelde: VoegToeUitsluitingen Probeer uitsluitingen voor dit moment toe te voegen aan deze sessieset.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> ZetUitsluitingen(int GraphNodeId, int GraphInstantieId, uint UitsluitingMask)
{
try
{
List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
// Same wrapper pattern as VoegToeUitsluitingen: a negative id means all instances, and the shared
// one-element list is restored in finally.
if(GraphInstantieId < 0)
{
ChangedSessionList = ZetUitsluitingen(GraphNodeId, null, UitsluitingMask);
}
else
{
ExactEenGraphInstantieId[0] = GraphInstantieId;
try
{
ChangedSessionList = ZetUitsluitingen(GraphNodeId, ExactEenGraphInstantieId, UitsluitingMask);
}
catch
{
throw;
}
finally
{
ExactEenGraphInstantieId[0] = DummyVoorExactEenGraphInstantieId;
}
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_ZETUTS1_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure ZetUitsluitingen (1) faalt", Excp);
}
}

/// <summary>
/// Overschrijf uitsluitingen voor dit moment in het algoritme.
/// Tegenovergestelde: VoegToeUitsluitingen Probeer uitsluitingen voor dit moment toe te voegen aan deze sessieset.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> ZetUitsluitingen(int GraphNodeId, List<int> GraphInstantieIds, uint UitsluitingMask)
{
try
{
bool DoeUndoBuffers = AantalActieveSessies != 0;
List<sWcGrUitsluitingMutatie> UitsluitingMutatieList = null;

uint AlleMogelijkheden;
WcGrGraphNode Node = CheckUitsluitingIsValideVoorNode(GraphNodeId, UitsluitingMask, out AlleMogelijkheden);
bool DoeAlleGraphInstanties = (GraphInstantieIds == null) || (GraphInstantieIds.Count == 0);
if(!DoeAlleGraphInstanties)
{
WijkInfo.CheckGraphInstantieIdOpRangeEnDubbelen(GraphInstantieIds);
}

bool DoeNode = AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0;

if(DoeNode)
{
uint Oud = UitsluitingenPerNode[GraphNodeId];
// Setting replaces the mask outright instead of ORing it. There is no refusal step here; only
// CheckUitsluitingIsValideVoorNode checks the mask.
uint Nieuw = UitsluitingMask;
if(Oud == Nieuw)
{
return(null);
}

if(DoeAlleGraphInstanties)
{
UitsluitingenPerNode[GraphNodeId] = Nieuw;
if(Oud == 0)
{
AantalNodeUitsluitingen++;
}
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(1);
UitsluitingMutatieList.Add(new sWcGrUitsluitingMutatie(DummyVoorExactEenGraphInstantieId, Oud, Nieuw));
}
}
else
{
// Only some instances get the new mask, so the node switches to a per-instance row that starts as
// a copy of the old shared mask.
ExpandeerUitsluitingen(GraphNodeId);
DoeNode = false;
}
}

if(!DoeNode)
{
uint[] Rij = UitsluitingenPerNodeEnGi[GraphNodeId];

uint NeutralenAdded = 0;
if(DoeAlleGraphInstanties)
{
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(Rij.Length);
}

// Every instance gets the same mask, so after the loop the row collapses back to one shared mask.
for(int i = 0; i < Rij.Length; i++)
{
ZetUitsluitingenVoorNodeEnGi(Rij, i, UitsluitingMask, UitsluitingMutatieList, ref NeutralenAdded);
}

// Each entry is now the non-zero mask, so the entries that were zero plus those already counted
// equal the row length.
DhDbLog.LogAssert((NeutralenAdded + AantalUitsluitingenPerNodeOverDeGis[GraphNodeId]) == Rij.Length,
                  "WG_SS_SS_ZETUTS_ONTELLER");

// The row is dropped before the shared mask is set, because KrimpInUitsluitingen asserts the
// shared mask is still 0.
KrimpInUitsluitingen(GraphNodeId);
UitsluitingenPerNode[GraphNodeId] = UitsluitingMask;
AantalNodeUitsluitingen++;
// The per-node count was not raised by NeutralenAdded on this path, so taking it off the total
// removes exactly this row's old entries.
AantalNodeEnGiUitsluitingen -= AantalUitsluitingenPerNodeOverDeGis[GraphNodeId];
AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] = 0;
}
else
{
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(GraphInstantieIds.Count);
}

for(int i = 0; i < GraphInstantieIds.Count; i++)
{
int GraphInstantieId = GraphInstantieIds[i];
ZetUitsluitingenVoorNodeEnGi(Rij, GraphInstantieId, UitsluitingMask, UitsluitingMutatieList, ref NeutralenAdded);
}

// Explicit ids: the row stays, and entries that went from 0 to non-zero raise both counts.
AantalNodeEnGiUitsluitingen += NeutralenAdded;
AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] += (ushort)NeutralenAdded;
}
}

List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
VerwerkUitsluitingMutatiesInSessies(Node, UitsluitingMutatieList, out ChangedSessionList);

if(Graph.mNaMutatiesConsistentieControleren)
{
Graph.ControleerConsistentieGraph("Na Zet Uitsluitingen", true);
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_ZETUTS2_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure ZetUitsluitingen (2) faalt", Excp);
}
}

/// <summary>
/// Verwijder uitsluitingen.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> VerwijderUitsluitingen(int GraphNodeId, int GraphInstantieId, uint UitsluitingMask)
{
try
{
List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
if(GraphInstantieId < 0)
{
ChangedSessionList = VerwijderUitsluitingen(GraphNodeId, null, UitsluitingMask);
}
else
{
ExactEenGraphInstantieId[0] = GraphInstantieId;
try
{
ChangedSessionList = VerwijderUitsluitingen(GraphNodeId, ExactEenGraphInstantieId, UitsluitingMask);
}
catch
{
throw;
}
finally
{
ExactEenGraphInstantieId[0] = DummyVoorExactEenGraphInstantieId;
}
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_VERWUTS1_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure VerwijderUitsluitingen (1) faalt", Excp);
}
}

/// <summary>
/// Verwijder uitsluitingen.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> VerwijderUitsluitingen(int GraphNodeId, List<int> GraphInstantieIds, uint UitsluitingMask)
{
try
{
bool DoeUndoBuffers = AantalActieveSessies != 0;
List<sWcGrUitsluitingMutatie> UitsluitingMutatieList = null;

uint AlleMogelijkheden;
WcGrGraphNode Node = CheckUitsluitingIsValideVoorNode(GraphNodeId, UitsluitingMask, out AlleMogelijkheden);
bool DoeAlleGraphInstanties = (GraphInstantieIds == null) || (GraphInstantieIds.Count == 0);
if(!DoeAlleGraphInstanties)
{
WijkInfo.CheckGraphInstantieIdOpRangeEnDubbelen(GraphInstantieIds);
}

bool DoeNode = AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0;

if(DoeNode)
{
uint Oud = UitsluitingenPerNode[GraphNodeId];
// A node with neither a shared mask nor a row has nothing to remove, so the call does nothing.
if(Oud == 0)
{
return(null);
}
// Clears the mask bits. Example: old 0b0110 with mask 0b0100 gives 0b0010; with mask 0b1000
// nothing changes, and the method returns null.
uint Nieuw = Oud & ~UitsluitingMask;

if(Oud == Nieuw)
{
return(null);
}

if(DoeAlleGraphInstanties)
{
UitsluitingenPerNode[GraphNodeId] = Nieuw;
// The shared-mask total only drops when the mask becomes fully clear.
if(Nieuw == 0)
{
AantalNodeUitsluitingen--;
}
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(1);
UitsluitingMutatieList.Add(new sWcGrUitsluitingMutatie(DummyVoorExactEenGraphInstantieId, Oud, Nieuw));
}
}
else
{
// The expansion copies the non-zero shared mask into every entry, so the count becomes the
// instance count before the chosen entries are cleared.
ExpandeerUitsluitingen(GraphNodeId);
DoeNode = false;
}
}

if(!DoeNode)
{
uint[] Rij = UitsluitingenPerNodeEnGi[GraphNodeId];

// On this path the counter holds entries that went from non-zero to 0, so it is subtracted below.
uint NeutralenAdded = 0;
if(DoeAlleGraphInstanties)
{
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(Rij.Length);
}

for(int i = 0; i < Rij.Length; i++)
{
VerwijderUitsluitingenVoorNodeEnGi(Rij, i, UitsluitingMask, UitsluitingMutatieList, ref NeutralenAdded);
}
}
else
{
if(DoeUndoBuffers)
{
UitsluitingMutatieList = new List<sWcGrUitsluitingMutatie>(GraphInstantieIds.Count);
}

for(int i = 0; i < GraphInstantieIds.Count; i++)
{
int GraphInstantieId = GraphInstantieIds[i];
VerwijderUitsluitingenVoorNodeEnGi(Rij, GraphInstantieId, UitsluitingMask, UitsluitingMutatieList, ref NeutralenAdded);
}
}

AantalNodeEnGiUitsluitingen -= NeutralenAdded;
AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] -= (ushort)NeutralenAdded;

// With no instance mask left, the row is dropped and the node falls back to a shared mask of 0.
if(AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0)
{
KrimpInUitsluitingen(GraphNodeId);
}
}

List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
VerwerkUitsluitingMutatiesInSessies(Node, UitsluitingMutatieList, out ChangedSessionList);

if(Graph.mNaMutatiesConsistentieControleren)
{
Graph.ControleerConsistentieGraph("Na Verwijder Uitsluitingen", true);
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_VERWUTS2_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure VerwijderUitsluitingen (2) faalt", Excp);
}
}

/// <summary>
/// Reset Uitsluitingen: Verwijder alle uitsluitingen.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> ResetUitsluitingen(int GraphNodeId, int GraphInstantieId)
{
try
{
List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
if(GraphInstantieId < 0)
{
ChangedSessionList = ResetUitsluitingen(GraphNodeId, null);
}
else
{
ExactEenGraphInstantieId[0] = GraphInstantieId;
try
{
ChangedSessionList = ResetUitsluitingen(GraphNodeId, ExactEenGraphInstantieId);
}
catch
{
throw;
}
finally
{
ExactEenGraphInstantieId[0] = DummyVoorExactEenGraphInstantieId;
}
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_RESETUTS1_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure ResetUitsluitingen (1) faalt", Excp);
}
}

/// <summary>
/// Reset Uitsluitingen: Verwijder alle uitsluitingen.
/// </summary>
public List<WcGrSessie.WcGrSessieToestand> ResetUitsluitingen(int GraphNodeId, List<int> GraphInstantieIds)
{
try
{
// Fast exit when the set holds no exclusion at all.
if((AantalNodeUitsluitingen == 0) && (AantalNodeEnGiUitsluitingen == 0))
{
return(null);
}

bool DoeAlleGraphInstanties = (GraphInstantieIds == null) || (GraphInstantieIds.Count == 0);
if(!DoeAlleGraphInstanties)
{
WijkInfo.CheckGraphInstantieIdOpRangeEnDubbelen(GraphInstantieIds);
}

List<WcGrGraphNode> GraphNodes = null;
// A negative node id resets every node that has a shared mask or a row; the capacity counts
// exactly those nodes.
if(GraphNodeId < 0)
{
int AantalNodes = (int)(AantalNodeUitsluitingen + AantalActieveNodesVoorUitsluitingenPerGi);
GraphNodes = new List<WcGrGraphNode>(AantalNodes);
for(int i = 0; i < Graph.ElementList.Count; i++)
{
if((AantalUitsluitingenPerNodeOverDeGis[i] != 0) || (UitsluitingenPerNode[i] != 0))
{
GraphNodes.Add((WcGrGraphNode)Graph.ElementList[i]);
}
}

// Verifies that the scan found as many nodes as the two totals say exist.
DhDbLog.LogAssert(GraphNodes.Count == AantalNodes, "WG_SS_SS_RSTUTS2_NNODES");
}
else
{
WcGrGraphNode Node = Graph.GetNodeBijGraphNodeId(GraphNodeId);
if((AantalUitsluitingenPerNodeOverDeGis[Node.GraphElementId] != 0) || (UitsluitingenPerNode[Node.GraphElementId] != 0))
{
GraphNodes = new List<WcGrGraphNode>(1);
GraphNodes.Add(Node);
}
}

// A single node without any exclusion has nothing to reset, so the call is a no-op like the fast
// exit above.
if(GraphNodes == null)
{
return(null);
}

// Undo buffers are emptied, and sessions are asked for their state changes, while the masks still
// hold their old values; the reset itself follows.
MaakAlleUndoBuffersInMijnSessiesLeeg();

List<WcGrSessie.WcGrSessieToestand> ChangedSessionList;
VerzamelToestandsVeranderingenVoorUitsluitingResetInSessies(GraphNodes, GraphInstantieIds, out ChangedSessionList);

if(GraphNodeId < 0)
{
for(int i = 0; i < GraphNodes.Count; i++)
{
WcGrGraphNode Node = GraphNodes[i];
ResetUitsluitingenVoorNode(Node.GraphElementId, GraphInstantieIds, DoeAlleGraphInstanties);
}

if(DoeAlleGraphInstanties)
{
// A full reset of all nodes and instances must bring all three totals back to zero.
DhDbLog.LogAssert(AantalNodeUitsluitingen == 0, "WG_SS_SS_RESETUTS2_TOTAANT1");
DhDbLog.LogAssert(AantalNodeEnGiUitsluitingen == 0, "WG_SS_SS_RESETUTS2_TOTAANT2");
DhDbLog.LogAssert(AantalActieveNodesVoorUitsluitingenPerGi == 0, "WG_SS_SS_RESETUTS2_TOTAANT3");
}
}
else
{
// Only reached for a node that has some exclusion, see the early return above.
ResetUitsluitingenVoorNode(GraphNodeId, GraphInstantieIds, DoeAlleGraphInstanties);
}

if(Graph.mNaMutatiesConsistentieControleren)
{
Graph.ControleerConsistentieGraph("Na Reset Uitsluitingen", true);
}

return(ChangedSessionList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_RESETUTS2_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure ResetUitsluitingen (2) faalt", Excp);
}
}
#endregion

#region Publieke informatieve methodes

/// <summary>
/// Geef het op dit moment geldende uitsluitingsmasker van een node en een instantie.
/// </summary>
public uint GeefUitsluitingen(int GraphNodeId, int GraphInstantieId)
{
try
{
// Called only for its check that the node id is valid; the instance id must lie within the
// WijkInfo's range.
Graph.GetNodeBijGraphNodeId(GraphNodeId);
DhDbLog.LogAssert(GraphInstantieId >= 0, "WG_SS_SS_GEEFUTS1_GIIDNEG");
DhDbLog.LogAssert(GraphInstantieId < WijkInfo.AantalInstantiesInWijk, "WG_SS_SS_GEEFUTS1_GIIDBIG");

return(GeefUitsluitingenIntern(GraphNodeId, GraphInstantieId));
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_GEEFUTS1_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure GeefUitsluitingen (1) faalt", Excp);
}
}

/// <summary>
/// Geef de op dit moment geldende uitsluitingsmaskers van een node en een lijst met instanties.
/// </summary>
public uint[] GeefUitsluitingen(int GraphNodeId, List<int> GraphInstantieIds)
{
try
{
Graph.GetNodeBijGraphNodeId(GraphNodeId);

uint[] Uitkomsten;
// An empty or null list is refused through the assert, and the result is null.
if( GraphInstantieIds == null || GraphInstantieIds.Count == 0 )
{
DhDbLog.LogAssert(false, "WG_SS_SS_GEEFUTS2_NOGIIDS");
Uitkomsten = null;
}
else
{
Uitkomsten = new uint[GraphInstantieIds.Count];

uint DegenerateMask;
uint[] Rij;
int AantPerNode = AantalUitsluitingenPerNodeOverDeGis[GraphNodeId];
// Without a row, every requested instance gets the same shared mask, which may be 0.
if( AantPerNode == 0 )
{
DegenerateMask  = UitsluitingenPerNode[GraphNodeId];
Rij = null;
}
else
{
DegenerateMask = 0;
Rij = UitsluitingenPerNodeEnGi[GraphNodeId];
}

for(int i = 0; i < GraphInstantieIds.Count; i++)
{
int GraphInstantieId = GraphInstantieIds[i];
DhDbLog.LogAssert(GraphInstantieId >= 0, "WG_SS_SS_GEEFUTS2_GIIDNEG");
DhDbLog.LogAssert(GraphInstantieId < WijkInfo.AantalInstantiesInWijk, "WG_SS_SS_GEEFUTS2_GIIDBIG");

if( AantPerNode == 0 )
{
Uitkomsten[i] = DegenerateMask;
}
else
{
Uitkomsten[i] = Rij[GraphInstantieId];
}
}
}

return(Uitkomsten);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_GEEFUTS2_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure GeefUitsluitingen (2) faalt", Excp);
}
}

/// <summary>
/// Geef de op dit moment actieve uitsluitingen van een node, of van alle nodes als GraphNodeId negatief is.
/// </summary>
public List<sWcGrUitsluitingInfo> GeefActieveUitsluitingen(int GraphNodeId)
{
try
{
List<sWcGrUitsluitingInfo> ActieveUitsluitingenList;
if( GraphNodeId < 0 )
{
ActieveUitsluitingenList = GeefAlleActieveUitsluitingen();
}
else
{
WcGrGraphNode Node = Graph.GetNodeBijGraphNodeId(GraphNodeId);

// A node reports either one entry with an undefined instance id for its shared mask, one entry per
// instance with a non-zero mask, or null when it has no mask.
int AantPerNode = AantalUitsluitingenPerNodeOverDeGis[GraphNodeId];
if( AantPerNode == 0 )
{
uint DegenerateMask = UitsluitingenPerNode[GraphNodeId];
if( DegenerateMask == 0 )
{
ActieveUitsluitingenList = null;
}
else
{
int NodeApplicId = Node.ApplicNode.ApplicatieNodeId;
ActieveUitsluitingenList = new List<sWcGrUitsluitingInfo>(1);
sWcGrUitsluitingInfo Uit = new sWcGrUitsluitingInfo(NodeApplicId, sWcGrUitsluitingInfo.APPLICATIE_INSTANTIE_ID_ONBEPAALD, DegenerateMask);
ActieveUitsluitingenList.Add(Uit);
}
}
else
{
int NodeApplicId = Node.ApplicNode.ApplicatieNodeId;
// The capacity equals the per-node count, which the loop confirms through Tel.
ActieveUitsluitingenList = new List<sWcGrUitsluitingInfo>(AantPerNode);

uint[] Rij = UitsluitingenPerNodeEnGi[GraphNodeId];

int Tel = 0;
for(int i = 0; i < Rij.Length; i++)
{
uint UitsluitingMask = Rij[i];
if( UitsluitingMask != 0 )
{
Tel++;
int ApplInstantieId = WijkInfo.GraphInstantieDefinities[i].ApplicatieInstantieId;
sWcGrUitsluitingInfo Uit = new sWcGrUitsluitingInfo(NodeApplicId, ApplInstantieId, UitsluitingMask);
ActieveUitsluitingenList.Add(Uit);
}
}

DhDbLog.LogAssert(AantPerNode == Tel, "WG_SS_SS_GEFACUTS_TELLER");
}
}

return(ActieveUitsluitingenList);
}
catch(Exception Excp)
{
throw new DhDbException("WG_SS_SS_GEFACUTS_EXCEP", DhDbLogSeverity.Failure, ApplicatieSessieSetIdStr,
                        "Procedure GeefActieveUitsluitingen faalt", Excp);
}
}
#endregion

#region Consistentiecontoles

/// <summary>
/// Controleer de consistentie van de uitsluitingen.
/// </summary>
internal void ControleerConsistentieUitsluitingen(ref int AantError)
{
/// Het aantal "fouttellingen" aan het begin.
int AantError0 = AantError;

int ArrayLengte = UitsluitingenPerNode.Length;
// If the three array lengths differ, the per-node checks below could index past an array, so the
// method returns after these two checks.
AantError += DhDbLog.LogCheckConditie(UitsluitingenPerNodeEnGi.Length == ArrayLengte, "WG_SS_SS_CONCONUTS_LEN1");
AantError += DhDbLog.LogCheckConditie(AantalUitsluitingenPerNodeOverDeGis.Length == ArrayLengte, "WG_SS_SS_CONCONUTS_LEN2");

if(AantError0 != AantError)
{
return;
}

AantError += DhDbLog.LogCheckConditie(ArrayLengte == Graph.RuimteVoorElementenInInstanties, "WG_SS_SS_CONCONUTS_LENBASIS");

// The loop runs over the full capacity, including slots at or past ElementCount, which must hold
// no exclusions.
int ElementCount = Graph.ElementList.Count;
int AantalNodesHalfNietUitgesloten = 0;
int AantalNodesHalfVerboden = 0;
int AantalNodesVerbodenEnHalf = 0;

/// Controle bruteforce per GraphNode...
for(int NodeId = 0; NodeId < ArrayLengte; NodeId++)
{
WcGrGraphNode Node = null;
if((NodeId < ElementCount) && (Graph.ElementList[NodeId] != null))
{
Node = Graph.ElementList[NodeId] as WcGrGraphNode;
}

if(Node == null)
{
/// Geen node: er mogen geen uitsluitingen zijn.
AantError += DhDbLog.LogCheckConditie(UitsluitingenPerNode[NodeId] == 0, "WG_SS_SS_CONCONUTS_NTNINSPN");
AantError += DhDbLog.LogCheckConditie(UitsluitingenPerNodeEnGi[NodeId] == null, "WG_SS_SS_CONCONUTS_NTNINSPNGI");
AantError += DhDbLog.LogCheckConditie(AantalUitsluitingenPerNodeOverDeGis[NodeId] == 0, "WG_SS_SS_CONCONUTS_NTNNUPNOGI");
}
else
{
uint AlleMogelijkheden = Node.GeefAlleMogelijkheden();

uint Uitsluiting = UitsluitingenPerNode[NodeId];
if(Uitsluiting != 0)
{
/// Uitsluiting bedoeld voor/in alle instanties.
AantalNodesHalfNietUitgesloten++;
// A node with a shared mask must have neither a row nor a count.
AantError += DhDbLog.LogCheckConditie(AantalUitsluitingenPerNodeOverDeGis[NodeId] == 0, "WG_SS_SS_CONCONUTS_NUPNOB0");
AantError += DhDbLog.LogCheckConditie(UitsluitingenPerNodeEnGi[NodeId] == null, "WG_SS_SS_CONCONUTS_IPNGNNL");

ControleerConsistentieUitsluitingWaarde(Uitsluiting, AlleMogelijkheden, ref AantError);
}
else
{
// Without a shared mask, the row must exist exactly when the count is non-zero.
bool IsdoenodeenGi          = (AantalUitsluitingenPerNodeOverDeGis[NodeId] == 0);
bool IsdoenodeenGiIsniet0   = (UitsluitingenPerNodeEnGi[NodeId] == null);
AantError += DhDbLog.LogCheckConditie(IsdoenodeenGi == IsdoenodeenGiIsniet0, "WG_SS_SS_CONCONUTS_RLEEGN0");
if(!IsdoenodeenGiIsniet0)
{
/// Uitsluitingsrij ook nog eens bruteforce bekijken!
AantalNodesVerbodenEnHalf++;
uint[] Rij = UitsluitingenPerNodeEnGi[NodeId];

int RijNieuw = 0;
int RijVol = 0;

// A row has one entry per instance. Its non-zero entries must match the node's count and be at
// least one; an all-zero row is an error.
AantError += DhDbLog.LogCheckConditie(Rij.Length == WijkInfo.AantalInstantiesInWijk, "WG_SS_SS_CONCONUTS_ROWLEN");
for(int j = 0; j < Rij.Length; j++)
{
Uitsluiting = Rij[j];
if(Uitsluiting == 0)
{
RijNieuw++;
}
else
{
RijVol++;
ControleerConsistentieUitsluitingWaarde(Uitsluiting, AlleMogelijkheden, ref AantError);
}
}

AantalNodesHalfVerboden += RijVol;

AantError += DhDbLog.LogCheckConditie(RijVol == AantalUitsluitingenPerNodeOverDeGis[NodeId], "WG_SS_SS_CONCONUTS_NLOCAL1");
AantError += DhDbLog.LogCheckConditie(RijVol > 0, "WG_SS_SS_CONCONUTS_NLOCAL2");
AantError += DhDbLog.LogCheckConditie(RijNieuw != Rij.Length, "WG_SS_SS_CONCONUTS_ALLNTRL");
}
}
}
}

// The three totals are recomputed from scratch and compared with the kept counters.
AantError += DhDbLog.LogCheckConditie(AantalNodesHalfNietUitgesloten == AantalNodeUitsluitingen, "WG_SS_SS_CONCONUTS_NGLOBAL1");
AantError += DhDbLog.LogCheckConditie(AantalNodesHalfVerboden == AantalNodeEnGiUitsluitingen, "WG_SS_SS_CONCONUTS_NGLOBAL2");
AantError += DhDbLog.LogCheckConditie(AantalNodesVerbodenEnHalf == AantalActieveNodesVoorUitsluitingenPerGi, "WG_SS_SS_CONCONUTS_NGLOBAL3");
}

/// <summary>
/// Controleer de (geldigheids-)waarden van een uitsluitingsmasker.
/// </summary>
static void ControleerConsistentieUitsluitingWaarde(uint CurUitsluiting, uint AlleMogelijkheden, ref int AantError)
{
/// Het masker mag alleen bits bevatten die voor deze node mogelijk zijn.
AantError += DhDbLog.LogCheckConditie((CurUitsluiting & ~AlleMogelijkheden) == 0, "WG_SS_SS_CONCONUTSW_VERBODBTS");

/// Alle mogelijkheden uitsluiten is niet toegestaan.
AantError += DhDbLog.LogCheckConditie(CurUitsluiting != AlleMogelijkheden, "WG_SS_SS_CONCONUTSW_ALLUITS");
}
#endregion

#region Interne methodes

/// <summary>
/// Controleer of het uitsluitingsmasker geldig is voor deze node, en geef de node en al zijn mogelijkheden terug.
/// </summary>
WcGrGraphNode CheckUitsluitingIsValideVoorNode(int GraphNodeId, uint UitsluitingMask, out uint AlleMogelijkheden)
{
// Returns the node together with its full possibility mask for the caller's refusal check. The
// asserts require a mask that is non-zero, inside the possibilities, and not all of them.
WcGrGraphNode Node = Graph.GetNodeBijGraphNodeId(GraphNodeId);
AlleMogelijkheden = Node.GeefAlleMogelijkheden();

/// Het masker mag alleen bits bevatten die voor deze node mogelijk zijn.
DhDbLog.LogAssert((UitsluitingMask & ~AlleMogelijkheden) == 0, "WG_SS_SS_CHUTSVVND_VERBODBTS");

/// Alle mogelijkheden uitsluiten is niet toegestaan.
DhDbLog.LogAssert(UitsluitingMask != AlleMogelijkheden, "WG_SS_SS_CHUTSVVND_ALLUITS");

/// Een leeg masker is niet toegestaan.
DhDbLog.LogAssert(UitsluitingMask != 0, "WG_SS_SS_CHUTSVVND_NOUITS");

return(Node);
}

/// <summary>
/// Geef het geldende uitsluitingsmasker voor een node en graphinstantie.
/// </summary>
internal uint GeefUitsluitingenIntern(int GraphNodeId, int GraphInstantieId)
{
uint Resultaat;

// Same rule as everywhere: a count of zero means the shared mask is in effect, otherwise the
// instance's row entry.
if(AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0)
{
Resultaat = UitsluitingenPerNode[GraphNodeId];
}
else
{
Resultaat = UitsluitingenPerNodeEnGi[GraphNodeId][GraphInstantieId];
}

return(Resultaat);
}

/// <summary>
/// Bepaal of een waarde niet door het uitsluitingsmasker wordt uitgesloten bij een bepaalde node en GraphInstantieId.
/// </summary>
internal bool WaardeIsIngesloten(byte Waarde, int GraphNodeId, int GraphInstantieId)
{
// Value n is excluded when bit n of the mask is set. Example: value 3 gives bit 0b1000, and a mask
// of 0b1010 returns false. An int shift uses only the low five bits of the count, so values must
// stay below 32.
int BitMask = 1 << Waarde;
uint Uitsluitingenmask = GeefUitsluitingenIntern(GraphNodeId, GraphInstantieId);
bool Resultaat = (BitMask & ((int)Uitsluitingenmask)) == 0;
return(Resultaat);
}

/// <summary>
/// Geeft als [sWcGrUitsluitingInfo] een lijst van alle momenteel geldende uitsluitingen in deze Sessieset.
/// </summary>
List<sWcGrUitsluitingInfo> GeefAlleActieveUitsluitingen()
{
// The list capacity is the number of non-zero masks: shared masks plus per-instance masks.
int AantalNodes = (int)(AantalNodeUitsluitingen + AantalNodeEnGiUitsluitingen);
if(AantalNodes == 0)
{
return(null);
}

List<sWcGrUitsluitingInfo> ActieveUitsluitingenList = new List<sWcGrUitsluitingInfo>(AantalNodes);

int AantNodes = 0;
int AantNodesGis = 0;
for(int i = 0; i < Graph.ElementList.Count; i++)
{
// Each node contributes either its non-zero shared mask, with an undefined instance id, or all
// non-zero entries of its row; the counts are cross-checked at the end.
if(AantalUitsluitingenPerNodeOverDeGis[i] == 0)
{
uint UitsluitingMask = UitsluitingenPerNode[i];
if(UitsluitingMask != 0)
{
AantNodes++;
WcGrGraphNode Node = Graph.ElementList[i] as WcGrGraphNode;
DhDbLog.LogAssert(Node != null, "WG_SS_SS_GFALACUTS_NONODE1");
int NodeApplicId = Node.ApplicNode.ApplicatieNodeId;
sWcGrUitsluitingInfo Uit = new sWcGrUitsluitingInfo(NodeApplicId, sWcGrUitsluitingInfo.APPLICATIE_INSTANTIE_ID_ONBEPAALD, UitsluitingMask);
ActieveUitsluitingenList.Add(Uit);
}
}
else
{
WcGrGraphNode Node = Graph.ElementList[i] as WcGrGraphNode;
DhDbLog.LogAssert(Node != null, "WG_SS_SS_GFALACUTS_NONODE2");

int NodeApplicId = Node.ApplicNode.ApplicatieNodeId;
uint[] Rij = UitsluitingenPerNodeEnGi[i];

int Tel = 0;
for(int j = 0; j < Rij.Length; j++)
{
uint UitsluitingMask = Rij[j];
if(UitsluitingMask != 0)
{
Tel++;
int ApplInstantieId = WijkInfo.GraphInstantieDefinities[j].ApplicatieInstantieId;
sWcGrUitsluitingInfo Uit = new sWcGrUitsluitingInfo(NodeApplicId, ApplInstantieId, UitsluitingMask);
ActieveUitsluitingenList.Add(Uit);
}
}

DhDbLog.LogAssert(AantalUitsluitingenPerNodeOverDeGis[i] == Tel, "WG_SS_SS_GFALACUTS_TELLERGI");
AantNodesGis += Tel;
}
}

DhDbLog.LogAssert(AantalNodeEnGiUitsluitingen == AantNodesGis, "WG_SS_SS_GFALACUTS_TELLERNGI");
DhDbLog.LogAssert(AantalNodeUitsluitingen == AantNodes, "WG_SS_SS_GFALACUTS_TELLERN");

return(ActieveUitsluitingenList);
}

/// <summary>
/// VoegToeUitsluitingen voor 1 GraphNode en 1 instantie.
/// </summary>
void VoegToeUitsluitingenVoorNodeEnGi(uint[] UitsluitingRow, int GraphInstantieId, uint UitsluitingMask, uint AlleMogelijkheden,
                                      List<sWcGrUitsluitingMutatie> UitsluitingMutatieList, ref uint OldNeutraalTeller,
                                      ref List<int> GeweigerdeGraphInstanties)
{
// The refusal rule is applied per instance: an entry that would become the full possibility mask
// is left as it was, and its instance id is collected.
uint Oud = UitsluitingRow[GraphInstantieId];
uint Nieuw = Oud | UitsluitingMask;
if(Oud != Nieuw)
{
/// Weiger als hiermee alle mogelijkheden uitgesloten zouden worden.
if(Nieuw == AlleMogelijkheden)
{
if(GeweigerdeGraphInstanties == null)
{
// The refusal list is created on first use, so a call without any refusal leaves it null.
GeweigerdeGraphInstanties = new List<int>(8);
}
GeweigerdeGraphInstanties.Add(GraphInstantieId);
return;
}

UitsluitingRow[GraphInstantieId] = Nieuw;
if(Oud == 0)
{
// Counts only steps from 0 to non-zero, which the caller adds to the per-node count.
OldNeutraalTeller++;
}
// Recorded only while sessions are active; the caller created the list under the same condition,
// so it is non-null here.
if(AantalActieveSessies != 0)
{
UitsluitingMutatieList.Add(new sWcGrUitsluitingMutatie(GraphInstantieId, Oud, Nieuw));
}
}
}

/// <summary>
/// ZetUitsluitingen voor 1 GraphNode en 1 instantie.
/// </summary>
void ZetUitsluitingenVoorNodeEnGi(uint[] UitsluitingRow, int GraphInstantieId, uint UitsluitingMask,
                                  List<sWcGrUitsluitingMutatie> UitsluitingMutatieList, ref uint OldNeutraalTeller)
{
uint Oud = UitsluitingRow[GraphInstantieId];
uint Nieuw = UitsluitingMask;
// An entry that already equals the mask is left alone and produces no mutation.
if(Oud != Nieuw)
{
UitsluitingRow[GraphInstantieId] = Nieuw;
if(Oud == 0)
{
OldNeutraalTeller++;
}
if(AantalActieveSessies != 0)
{
UitsluitingMutatieList.Add(new sWcGrUitsluitingMutatie(GraphInstantieId, Oud, Nieuw));
}
}
}

/// <summary>
/// VerwijderUitsluitingen voor 1 GraphNode en 1 instantie.
/// </summary>
void VerwijderUitsluitingenVoorNodeEnGi(uint[] UitsluitingRow, int GraphInstantieId, uint UitsluitingMask,
                                        List<sWcGrUitsluitingMutatie> UitsluitingMutatieList, ref uint NewNeutraalTeller)
{
uint Oud = UitsluitingRow[GraphInstantieId];
// A zero entry has nothing to remove. The counter counts entries that become 0, which the caller
// subtracts.
if(Oud != 0)
{
uint Nieuw = Oud & ~UitsluitingMask;
if(Oud != Nieuw)
{
UitsluitingRow[GraphInstantieId] = Nieuw;
if(Nieuw == 0)
{
NewNeutraalTeller++;
}
if(AantalActieveSessies != 0)
{
UitsluitingMutatieList.Add(new sWcGrUitsluitingMutatie(GraphInstantieId, Oud, Nieuw));
}
}
}
}

/// <summary>
/// ResetUitsluitingen voor 1 GraphNode.
/// DoeAlleGraphInstanties kun je ook afleiden uit GraphInstantieIds, maar is ook gewoon handig om te hebben: scheelt wat checks.
/// </summary>
void ResetUitsluitingenVoorNode(int GraphNodeId, List<int> GraphInstantieIds, bool DoeAlleGraphInstanties)
{
// For a shared mask with explicit ids, the node is expanded first, so the count becomes the
// instance count and the chosen entries are then cleared.
int AantalUitsluitingen = AantalUitsluitingenPerNodeOverDeGis[GraphNodeId];
bool DoeNode = AantalUitsluitingen == 0;
if(DoeNode)
{
// Reset is only called for nodes with an exclusion, so a node without a row must have a non-zero
// shared mask.
DhDbLog.LogAssert(UitsluitingenPerNode[GraphNodeId] != 0, "WG_SS_SS_RESETUTSVN_UTSNEQ0");

if(DoeAlleGraphInstanties)
{
UitsluitingenPerNode[GraphNodeId] = 0;
AantalNodeUitsluitingen--;
}
else
{
ExpandeerUitsluitingen(GraphNodeId);
DoeNode = false;
AantalUitsluitingen = WijkInfo.AantalInstantiesInWijk;
}
}

if(!DoeNode)
{
uint[] Rij = UitsluitingenPerNodeEnGi[GraphNodeId];

uint NeutralenAdded = 0;
if(DoeAlleGraphInstanties)
{
for(int i = 0; i < Rij.Length; i++)
{
ResetUitsluitingenVoorNodeEnGi(Rij, i, ref NeutralenAdded);
}

// Clearing all instances must clear exactly as many entries as the count held.
DhDbLog.LogAssert(NeutralenAdded == AantalUitsluitingen, "WG_SS_SS_RESETUTSVN_NNTELLER");
}
else
{
for(int i = 0; i < GraphInstantieIds.Count; i++)
{
int GraphInstantieId = GraphInstantieIds[i];
ResetUitsluitingenVoorNodeEnGi(Rij, GraphInstantieId, ref NeutralenAdded);
}
}

AantalNodeEnGiUitsluitingen -= NeutralenAdded;
AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] -= (ushort)NeutralenAdded;

// When no instance mask is left, the row is dropped and the node is back to a shared mask of 0.
if(AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0)
{
KrimpInUitsluitingen(GraphNodeId);
}
}
}

/// <summary>
/// ResetUitsluitingen voor 1 GraphNode en 1 instantie.
/// </summary>
static void ResetUitsluitingenVoorNodeEnGi(uint[] UitsluitingRow, int GraphInstantieId, ref uint NewNeutraalTeller)
{
if(UitsluitingRow[GraphInstantieId] != 0)
{
UitsluitingRow[GraphInstantieId] = 0;
NewNeutraalTeller++;
}
}

/// <summary>
/// Drops a node's row and lowers the row total. The shared mask must already be 0, because a node
/// never has both a row and a shared mask.
/// </summary>
void KrimpInUitsluitingen(int GraphNodeId)
{
DhDbLog.LogAssert(UitsluitingenPerNodeEnGi[GraphNodeId] != null, "WG_SS_SS_KRMPNUTS_UPNGINL");
UitsluitingenPerNodeEnGi[GraphNodeId] = null;
AantalActieveNodesVoorUitsluitingenPerGi--;

DhDbLog.LogAssert(UitsluitingenPerNode[GraphNodeId] == 0, "WG_SS_SS_KRMPNUTS_UPN0");
}

/// <summary>
/// Turns a node's shared mask into a row with one entry per instance. Example: 4 instances and mask
/// 0b0010 give the row [2,2,2,2]. The shared-mask total then drops by 1, the per-instance total
/// rises by 4, and the count becomes 4.
/// </summary>
void ExpandeerUitsluitingen(int GraphNodeId)
{
DhDbLog.LogAssert(UitsluitingenPerNodeEnGi[GraphNodeId] == null, "WG_SS_SS_EXPNDUTS_ROWNTNLL");
DhDbLog.LogAssert(AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] == 0, "WG_SS_SS_EXPNDUTS_NPRNODNT0");

uint UitsluitingMask = UitsluitingenPerNode[GraphNodeId];

uint[] Rij = new uint[WijkInfo.AantalInstantiesInWijk];
UitsluitingenPerNodeEnGi[GraphNodeId] = Rij;
AantalActieveNodesVoorUitsluitingenPerGi++;

// With a shared mask of 0 the row stays all zeros and the count stays 0; the caller's changes then
// fill it, or it is dropped again.
if(UitsluitingMask != 0)
{
for(int i = 0; i < Rij.Length; i++)
{
Rij[i] = UitsluitingMask;
}

UitsluitingenPerNode[GraphNodeId] = 0;
AantalNodeUitsluitingen--;

AantalNodeEnGiUitsluitingen += (uint)Rij.Length;
AantalUitsluitingenPerNodeOverDeGis[GraphNodeId] = (ushort)Rij.Length;
}
}

/// <summary>
/// Verwerk deze mutaties in de Sessies, en geef als resultaat-lijst met gewijzigde sessies terug.
/// </summary>
void VerwerkUitsluitingMutatiesInSessies(WcGrGraphNode Node, List<sWcGrUitsluitingMutatie> UitsluitingMutatieList,
                                         out List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList)
{
GewijzigdeToestandSessieList = null;
if( UitsluitingMutatieList != null && UitsluitingMutatieList.Count > 0 )
{
// Mutations are only recorded while sessions are active, so a non-empty list without active
// sessions breaks that rule.
DhDbLog.LogAssert(AantalActieveSessies != 0, "WG_SS_SS_VWUTSMTISS_NACTSES0");

// All session undo buffers are emptied before the sessions apply the new mutations.
MaakAlleUndoBuffersInMijnSessiesLeeg();

List<WcGrGraphElement> Nodes = new List<WcGrGraphElement>(1);
Nodes.Add(Node);

GewijzigdeToestandSessieList = new List<WcGrSessie.WcGrSessieToestand>(AantalActieveSessies);

List<WcGrSessie.WcGrSessieToestand> ChangedStateSessionList;
// These scratch lists are shared by all sessions in the loop. The two lists are cleared after
// every session; the array is cleared only after a session that reported a change.
ushort[] NeutralesToegenomenList = new ushort[WijkInfo.AantalInstantiesInWijk];
List<int> DisturbedIntList = new List<int>(WijkInfo.AantalInstantiesInWijk);
List<WcGrSessie.sWcGrInstantieNodeInGraphInstantieToestand> ChangedGraphInstantieList =
new List<WcGrSessie.sWcGrInstantieNodeInGraphInstantieToestand>(10);

foreach( WcGrSessie Sessie in SessieList )
{
if(Sessie.IsActief)
{
Sessie.VerwerkUitsluitingMutaties(Nodes, UitsluitingMutatieList, DisturbedIntList, ChangedGraphInstantieList, NeutralesToegenomenList,
                                  out ChangedStateSessionList);
DisturbedIntList.Clear();
ChangedGraphInstantieList.Clear();

if(ChangedStateSessionList != null && ChangedStateSessionList.Count > 0)
{
// Each session reports at most one changed state of its own, which is added to the result.
DhDbLog.LogAssert(ChangedStateSessionList.Count == 1, "WG_SS_SS_VWUTSMTISS_SESCNT");
GewijzigdeToestandSessieList.Add(ChangedStateSessionList[0]);
Array.Clear(NeutralesToegenomenList, 0, WijkInfo.AantalInstantiesInWijk);
}
}
}

// The result is null rather than empty when no session changed state.
if(GewijzigdeToestandSessieList.Count == 0)
{
GewijzigdeToestandSessieList = null;
}
}
}

/// <summary>
/// Stel vast welke sessies van toestand veranderen bij het resetten van de uitsluitingen voor een lijst van GraphNodes
/// en/of GraphInstantieIds.
/// </summary>
internal void VerzamelToestandsVeranderingenVoorUitsluitingResetInSessies(List<WcGrGraphNode> Nodes, List<int> GraphInstantieIds,
                                                                           out List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList)
{
// Stays null unless some active session reports a state change for the reset.
GewijzigdeToestandSessieList = null;
if(AantalActieveSessies != 0)
{
foreach( WcGrSessie Sessie in SessieList )
{
if(Sessie.IsActief)
{
WcGrSessie.WcGrSessieToestand SessieToestand = Sessie.VerzamelToestandsVeranderingenVoorUitsluitingReset(Nodes, GraphInstantieIds);
if(SessieToestand != null)
{
if(GewijzigdeToestandSessieList == null)
{
GewijzigdeToestandSessieList = new List<WcGrSessie.WcGrSessieToestand>(AantalActieveSessies);
}
GewijzigdeToestandSessieList.Add(SessieToestand);
}
}
}
}
}

/// <summary>
/// Maak alle undobuffers van de sessies leeg.
/// </summary>
internal void MaakAlleUndoBuffersInMijnSessiesLeeg()
{
// With no active sessions nothing is cleared; otherwise every session that has an undo buffer is
// cleared, active or not.
if(AantalActieveSessies != 0)
{
foreach( WcGrSessie Sessie in SessieList )
{
if(Sessie.UndoBuffer != null)
{
Sessie.UndoBuffer.Clear();
}
}
}
}
#endregion

#region Interne datastructuren

/// <summary>
/// Gegevens van een actieve uitsluiting voor een node.
/// </summary>
public struct sWcGrUitsluitingInfo
{
/// <summary>
/// Application id of the node, taken from its ApplicNode.
/// </summary>
public int ApplicatieNodeId;

/// <summary>
/// Symbolische constante voor het ontbreken van een instantie.
/// </summary>
public const int APPLICATIE_INSTANTIE_ID_ONBEPAALD = -1;

/// <summary>
/// The instance's application id, or APPLICATIE_INSTANTIE_ID_ONBEPAALD when the mask is the node's
/// shared mask.
/// </summary>
public int ApplicatieInstantieId;
public uint UitsluitingMask;

internal sWcGrUitsluitingInfo(int ApplicatieNodeId, int ApplicatieInstantieId, uint UitsluitingMask)
{
this.ApplicatieNodeId = ApplicatieNodeId;
this.ApplicatieInstantieId = ApplicatieInstantieId;
this.UitsluitingMask = UitsluitingMask;
}
}

/// <summary>
/// Een wijziging van een uitsluitingsmasker, door te geven aan de sessies.
/// </summary>
internal struct sWcGrUitsluitingMutatie
{
/// <summary>
/// Symbolische constante voor "ALLE instanties".
/// </summary>
internal const int GRAPH_INSTANTIE_ID_ALLEMAAL = -1;

/// <summary>
/// A graph instance id, or -1 when the mutation is for the node's shared mask.
/// </summary>
internal int GraphInstantieId;
/// <summary>
/// The mask before and after the change, so a session can see which bits were added or removed.
/// </summary>
internal uint UitsluitingOld;
internal uint UitsluitingNew;

internal sWcGrUitsluitingMutatie(int GraphInstantieId, uint UitsluitingOld, uint UitsluitingNew) : this()
{
this.GraphInstantieId = GraphInstantieId;
this.UitsluitingOld = UitsluitingOld;
this.UitsluitingNew = UitsluitingNew;
}
}

#endregion
}
}
