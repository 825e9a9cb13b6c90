/*
 * Keeps a directed graph whose nodes, edges, clusters and subgraphs live in lists addressed by
 * integer id, with free-list queues and three sentinel nodes alongside. Three constructors build
 * an empty graph, a graph filled from node and edge specs, or a graph read back from a bin file.
 * The query methods return null, never an empty list, when the graph is not condensed or nothing
 * matches. VoegToeNode only does the full wiring (sentinel edges, topological chain, own subgraph,
 * cold cache, session instances) once IsGecondenseerd is set. Every public method except
 * MaakBinFile rethrows any failure as a DhDbException with Abort severity and the graph id string.
 */
using DorviNo;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ElriTra {
	/// <summary>WcGrGraph is de gerichte graaf met per edge van node1 naar node2 een directed edge.
	/// De graaf wordt gebruikt door sessies (WcGrSessie) om instanties met waarden van de nodes te evalueren.
	/// 
	/// De creatie van een gevulde Graph geschiedt vanuit een lijst van NodeSpecs en EdgeSpecs, die de nodes en directed edges
	/// van de graaf bevat, of vanuit een eerder gemaakte BinFile.
	/// </summary>
	public partial class WcGrGraph {

		/// <summary>
		/// Negative id used to mean that no element is referenced.
		/// </summary>
		private const int GEEN_ELEMENT_ID = -1;
		internal const int SUPERROOT_ELEMENTID = 0;
		internal const int SUPERLEAF_ELEMENTID = 1;
		/// <summary>
		/// Negative, so it can never clash with a list index the way the two non-negative sentinel
		/// ids above it could.
		/// </summary>
		internal const int RINGSENTINEL_ELEMENTID = -2;
		private const int AANT_SENTINELNODES = 2;
		private const byte SKIP_OPTIE0_VOOR_KC2_INACTIEF = 0;
		private const byte SKIP_OPTIE0_VOOR_KC2_ACTIEF = 1;
		private const byte SKIP_OUDERKEUZE0_INACTIEF = 0;
		private const byte SKIP_OUDERKEUZE0_ACTIEF = 1;
		/// <summary>
		/// Marker value of MogelijkeWaardenTotaal; GeefDodeOptiesVanNodes skips any node that
		/// carries it.
		/// </summary>
		private const uint MOGELIJKE_WAARDEN_GROEP_VAN_1 = UInt32.MaxValue;
		private const int TYPOLOGIE_INPUTINDEX_QUATANO = -1;
		private const int ZIT_NIET_IN_OUDE_KOUDECACHE = -1;
		/// <summary>
		/// Coverage that contains both the Keuze0 flag and the KeuzesGroterDan0 flag.
		/// </summary>
		private const eWcGrKoudCacheDekking KOUDCACHE_DEKT_ALLE_KEUZES = eWcGrKoudCacheDekking.Keuze0 | eWcGrKoudCacheDekking.KeuzesGroterDan0;
		private const string TIMESPAN_STRINGFORMAT = @"d\.hh\:mm\:ss";
		/// <summary>
		/// Computed at type load by reflection, so it follows the enum when members are added to
		/// it.
		/// </summary>
		internal static readonly int AANT_GRAPH_MUTATIE_FREQUENTIES = Enum.GetValues(typeof(eWcGrGraphMutatieFrequentieNaCondenseren)).Length;
		private static readonly string[] DeelGraphInhoudTypeNamen = Enum.GetNames(typeof(eWcGrDeelGraphInhoudType));
		private static readonly string[] BronKoudeCache2String = new string[] { "x", "O1", "O2", "N1" };
		/// <summary>
		/// The top three ulong values are reserved as markers; MIN_SPECIAL_VALUES equals ONBEKEND,
		/// so any byte count greater than or equal to it is a marker rather than a real size.
		/// </summary>
		internal const ulong KOUDCACHE_AANTBYTESNODIG_SUPEROVERFLOW = UInt64.MaxValue;
		internal const ulong KOUDCACHE_AANTBYTESNODIG_OVERFLOW = UInt64.MaxValue - 1;
		internal const ulong KOUDCACHE_AANTBYTESNODIG_ONBEKEND = UInt64.MaxValue - 2;
		internal const ulong KOUDCACHE_AANTBYTESNODIG_MIN_SPECIAL_VALUES = KOUDCACHE_AANTBYTESNODIG_ONBEKEND;
		private static readonly int AANTAL_PROCESSOREN = Environment.ProcessorCount;
		/// <summary>
		/// Taken from the processor count at startup: with 8 processors this is 2147483647 - 16 =
		/// 2147483631.
		/// </summary>
		private static readonly int PARTNR_BIJ_EXCEPTION = int.MaxValue - 2 * AANTAL_PROCESSOREN;
		/// <summary>
		/// Combined flag sets of eWcGrPropagatieModus, defined once so callers test or pass one
		/// constant.
		/// </summary>
		private const eWcGrPropagatieModus PROPMOD_VERWERK_WENSWAARDES = eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter | eWcGrPropagatieModus.WensWaarde;
		internal const eWcGrPropagatieModus PROPMOD_PROP_WEGENS_BUURKOPPELING = eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter;
		private const eWcGrPropagatieModus PROPMOD_ZETWAARDES_INIT = eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde;
		private const eWcGrPropagatieModus PROPMOD_ZETWAARDES_INIT_FORCEER = eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde | eWcGrPropagatieModus.Forceer;
		private const eWcGrPropagatieModus PROPMOD_ALLE_MODUSSEN = eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.Uitsluiting | eWcGrPropagatieModus.Alles;
		private const eWcGrPropagatieModus PROPMOD_ZETWAARDE_OF_UITSLUITING = eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.Uitsluiting;
		private static readonly bool DOE_CODE_VERSIE_2_BIJ_VOEGTOE_EDGE = true;
		private const bool DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS = true;
		private static readonly bool DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_VERWIJDER_NODE = true;
		private static readonly bool DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_VERWIJDER_EDGE = true;
		private static readonly bool DOE_PINGPONG_VERSIE_BIJ_MAKEN_DEELGRAPHS_BIJ_CONDENSEER_GRAPH = true;
		private static readonly bool OVERWEEG_OUDE_NODEWAARDE_BIJ_CLUSTER_ZONDER_OPLOSSING = false;
		private static readonly bool OVERWEEG_DEFAULT_NODEWAARDE_BIJ_CLUSTER_ZONDER_OPLOSSING = false;
		private static readonly byte[] PRIEM_ONDER_MACHT_VAN_2_ROW = new byte[] { 0, 0, 1, 1, 3, 1, 3, 1, 5, 3, 3, 9, 3, 1, 3, 19, 15, 1, 5, 1, 3, 9, 3, 15, 3, 39, 5, 39, 57, 3, 35, 1, 5, 9, 41, 31, 5, 25, 45, 7, 87, 21, 11, 57, 17, 55, 21, 115, 59, 81, 27, 129, 47, 111, 33, 55, 5, 13, 27, 55, 93, 1, 57, 25, 59, 49, 5, 19, 23, 19, 35 };
		private static readonly byte[] PRIEM_BOVEN_MACHT_VAN_2_ROW = new byte[] { 0, 0, 1, 3, 1, 5, 3, 3, 1, 9, 7, 5 };
		private static readonly ushort[] PRIEM_KLEIN_ROW = new ushort[] { 1, 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71, 73, 79, 83, 89, 97, 101, 103, 107, 109, 113, 127, 131, 137, 139, 149, 151, 157, 163, 167, 173, 179, 181, 191, 193, 197, 199, 211, 223, 227, 229, 233, 239, 241, 251, 257, 263, 269, 271, 277 };
		private static readonly byte[] PRIEM_KLEIN_INDEX_ROW = new byte[] { 0, 7, 12, 16, 19, 23, 25, 30, 32, 35, 38, 41, 44, 47, 49, 53, 55, 59 };

		/// <summary>
		/// Instance-level lock object, so two graphs do not block each other on it.
		/// </summary>
		private readonly object LOCK_ANALYSE_INPUTGROEPEN = new object();

		private int ApplicatieGraphId;
		internal string ApplicatieGraphIdStr;
		internal string ApplicatieGraphTag;

		/// <summary>
		/// Highest typology number; AantalTypologieen is kept at this plus one.
		/// </summary>
		internal byte MaxTypologie;
		private byte AantalTypologieen;

		private eWcGrGraphMutatieFrequentieNaCondenseren GraphMutatieFrequentieNaCondenseren;

		/// <summary>
		/// Gates most of the query methods and the extra wiring in VoegToeNode.
		/// </summary>
		internal bool IsGecondenseerd;
		/// <summary>
		/// ElementList, EdgeList and ClusterList are indexed by id and may hold null slots, which
		/// every loop below skips.
		/// </summary>
		internal List<WcGrGraphElement> ElementList = new List<WcGrGraphElement>();
		internal List<WcGrGraphEdge> EdgeList = new List<WcGrGraphEdge>();
		internal List<WcGrGraphEdge> KoppelEdgeList = new List<WcGrGraphEdge>();
		private List<WcGrGraphCluster> ClusterList = new List<WcGrGraphCluster>();
		private List<WcGrDeelGraph> DeelGraphList = new List<WcGrDeelGraph>();

		internal int AantNodes;
		private int AantClusters;
		private int AantEdges;
		private int AantDeelGraphs;
		internal WcGrGraphSentinelNode SuperRoot;
		internal WcGrGraphSentinelNode SuperLeaf;
		internal WcGrGraphSentinelNode RingSentinel;

		internal List<WcGrSessieSet> SessieSetList = new List<WcGrSessieSet>();
		internal int AantalSessies;
		internal int AantalActieveSessies;
		/// <summary>
		/// Starts at -1 and is passed by ref to RegelEvalNodeCacheVanNode, which can update it.
		/// </summary>
		private int EvalNodeKoudCacheWorstCaseLengte = -1;
		internal int RuimteVoorElementenInInstanties;
		internal int RuimteVoorDeelGraphsInSessies;
		internal WcGrNodeEvalWarmCacheBCommon EvalNodeWarmCacheBCommon;

		internal bool mNaMutatiesConsistentieControleren;

		/// <summary>
		/// FIFO queues of int ids, one per kind of graph object.
		/// </summary>
		private Queue<int> ElementFreeList = new Queue<int>();
		private Queue<int> ClusterFreeList = new Queue<int>();
		private Queue<int> EdgeFreeList = new Queue<int>();
		private Queue<int> DeelGraphFreeList = new Queue<int>();
		/// <summary>
		/// List created with capacity 1.
		/// </summary>
		private List<WcGrGraphNode> NodeListMet1Node = new List<WcGrGraphNode>(1);
		/// <summary>
		/// Two 255-byte scratch arrays, allocated once per graph instance and shared by everything
		/// in it.
		/// </summary>
		private byte[] OudGroep2NewGroepRow = new byte[255];
		private byte[] HulpRow = new byte[255];
		private DhDbLogSeverity mTraceLevelVoorLoggenEvalInfo = DhDbLogSeverity.ZeerDiepzinnig;

		/// <summary>
		/// Builds an empty graph: id info, typology count, settings via ConstructorSub, then the
		/// sentinel nodes.
		/// </summary>
		public WcGrGraph(int ApplicatieGraphId, string ApplicatieGraphTag, byte MaxTypologie, eWcGrGraphMutatieFrequentieNaCondenseren GraphMutatieFrequentieNaCondenseren) {
			// Called before the try so that ApplicatieGraphIdStr is already filled in when the
			// catch builds its exception.
			ZetIdInfo(ApplicatieGraphId, ApplicatieGraphTag);
			try {
				this.MaxTypologie = MaxTypologie;
				// MaxTypologie 3 gives 4 typologies; the assert after it rejects 255, for which
				// the byte cast would wrap to 0.
				AantalTypologieen = (byte)(MaxTypologie + 1);
				DhDbLog.LogTrace("WG_GR_G_CTR1_NEWGRPH", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Maak nieuwe lege Graph " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + ", MaxTypologie=" + MaxTypologie + ", MutFreq=" + GraphMutatieFrequentieNaCondenseren);
				DhDbLog.LogAssert(MaxTypologie != 255, "WG_GR_G_CTR1_MAXTYPOBIG");
				ConstructorSub(GraphMutatieFrequentieNaCondenseren);
				MaakSentinelNodes();
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_CTR1_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Lege-Graph-constructor faalt", Excp);
			}
		}

		/// <summary>
		/// Same steps as the empty constructor, followed by VerwerkNodeEnEdgeSpecs, which fills the
		/// graph from the node and edge specs.
		/// </summary>
		public WcGrGraph(int ApplicatieGraphId, string ApplicatieGraphTag, byte MaxTypologie, eWcGrGraphMutatieFrequentieNaCondenseren GraphMutatieFrequentieNaCondenseren,
			List<WcGrNodeSpecificatie> NodeSpecs, List<WcGrEdgeSpecificatie> EdgeSpecs) {
			ZetIdInfo(ApplicatieGraphId, ApplicatieGraphTag);
			try {
				this.MaxTypologie = MaxTypologie;
				AantalTypologieen = (byte)(MaxTypologie + 1);
				// The null-conditional Count lets this trace run before the asserts below check
				// the lists for null.
				DhDbLog.LogTrace("WG_GR_G_CTR2_START", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Start maken nieuwe gevulde Graph " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + ", "
					+ String.Format("MaxTypologie={0}, MutFreq={1}, ", MaxTypologie, GraphMutatieFrequentieNaCondenseren)
					+ String.Format("#NodeInSpec=[{0}], #EdgeInSpec=[{1}]", NodeSpecs?.Count, EdgeSpecs?.Count));
				DhDbLog.LogAssert(MaxTypologie != 255, "WG_GR_G_CTR2_MAXTYPOBIG");
				DhDbLog.LogAssert(NodeSpecs != null, "WG_GR_G_CTR2_NODSPECNLL");
				DhDbLog.LogAssert(EdgeSpecs != null, "WG_GR_G_CTR2_EDGSPECNLL");
				ConstructorSub(GraphMutatieFrequentieNaCondenseren);
				MaakSentinelNodes();
				VerwerkNodeEnEdgeSpecs(NodeSpecs, EdgeSpecs);
				DhDbLog.LogTrace("WG_GR_G_CTR2_EIND", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Einde maken nieuwe gevulde Graph " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + ", "
					+ String.Format("MaxTypologie={0}, MutFreq={1}, ", MaxTypologie, GraphMutatieFrequentieNaCondenseren)
					+ String.Format("#NodeInSpec=[{0}], #EdgeInSpec=[{1}]", NodeSpecs.Count, EdgeSpecs.Count));
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_CTR2_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Gevulde-Graph-constructor faalt", Excp);
			}
		}
		/// <summary>
		/// Rebuilds a graph from a bin file; this constructor takes no MaxTypologie and does not
		/// call MaakSentinelNodes itself, so both come from what LeesEnVerwerkBinFile does.
		/// </summary>
		public WcGrGraph(int ApplicatieGraphId, string ApplicatieGraphTag, eWcGrGraphMutatieFrequentieNaCondenseren GraphMutatieFrequentieNaCondenseren,
			string BinFileDir, string BinFileNaam, string VingerAfdruk,
			List<WcGrNodeSpecificatie> NodeSpecs, List<WcGrEdgeSpecificatie> EdgeSpecs) {
			ZetIdInfo(ApplicatieGraphId, ApplicatieGraphTag);
			try {
				DhDbLog.LogTrace("WG_GR_G_CTR3_START1", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Start inlezen Graph uit BinFile " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + ", "
					+ String.Format("MutFreq={0}, #NodeInSpec=[{1}], #EdgeInSpec=[{2}]", GraphMutatieFrequentieNaCondenseren, NodeSpecs?.Count, EdgeSpecs?.Count));
				DhDbLog.LogTrace("WG_GR_G_CTR3_START2", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Start inlezen Graph uit BinFile: [" + BinFileDir + "][" + BinFileNaam + "], code=[" + VingerAfdruk + "]");
				DhDbLog.LogAssert(NodeSpecs != null, "WG_GR_G_CTR3_NODSPECNLL");
				// Unlike the spec constructor, this one requires at least one node spec.
				DhDbLog.LogAssert(NodeSpecs.Count != 0, "WG_GR_G_CTR3_NONODSPEC");
				DhDbLog.LogAssert(EdgeSpecs != null, "WG_GR_G_CTR3_EDGSPECNLL");
				// The fingerprint string must be non-null and non-empty.
				DhDbLog.LogAssert(!String.IsNullOrEmpty(VingerAfdruk), "WG_GR_G_CTR3_VNGRAFDR");
				ConstructorSub(GraphMutatieFrequentieNaCondenseren);

				long AantLees;
				// AantLees receives a count that the end trace prints with thousands separators.
				LeesEnVerwerkBinFile(BinFileDir, BinFileNaam, VingerAfdruk, NodeSpecs, EdgeSpecs, out AantLees);

				ReserveerEvtElementPlekkenInSessieSetsEnSessies();     // pas na het definitief fixen van de grootte van de sets: na het in gebruik nemen.
				ReserveerEvtDeelGraphPlekkenInSessies();     // pas na het definitief fixen van de grootte van de sets: na het in gebruik nemen.

				DhDbLog.LogTrace("WG_GR_G_CTR3_EINDE1", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Einde inlezen Graph uit BinFile " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag + ", "
					+ String.Format("MutFreq={0}, MaxTypologie={1}, #NodeInSpec=[{2}], #EdgeInSpec=[{3}]", GraphMutatieFrequentieNaCondenseren, MaxTypologie, NodeSpecs.Count, EdgeSpecs.Count));
				DhDbLog.LogTrace("WG_GR_G_CTR3_EINDE2", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr,
					String.Format("Einde inlezen Graph uit BinFile: len={0:N0}, [{1}][{2}], code=[{3}]", AantLees, BinFileDir, BinFileNaam, VingerAfdruk));

			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_CTR3_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr,
					"BinFile-Graph-constructor faalt: [" + BinFileDir + "][" + BinFileNaam + "], code=[" + VingerAfdruk + "]",
					Excp);
			}
		}

		/// <summary>Sluit alle sessiesets van de graaf. Na het gebruik hiervan kan de WcGrGraph niet meer worden gebruikt;
		/// de call is bedoeld om de Graph vrij te geven voor garbage collection.
		/// </summary>
		public void Close() {
			try {
				DhDbLog.LogTrace("WG_GR_G_CLOSE_CLSGRPH", DhDbLogSeverity.Informatie, ApplicatieGraphIdStr, "Close Graph " + ApplicatieGraphIdStr + ", tag=" + ApplicatieGraphTag);

				// Walks the session sets from the last one to the first one.
				for (int i = SessieSetList.Count - 1; i >= 0; i--)
					SessieSetList[i].Close();

				// From here on SessieSetList is null, so any member that reads it, a second Close
				// included, fails and ends up as a DhDbException.
				SessieSetList = null;
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_CLOSE_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure Graph.Close faalt", Excp);
			}
		}

		/// <summary>
		/// Thin wrapper that always passes false as the fourth argument; it has no try/catch, so
		/// exceptions reach the caller as MaakBinFileIntern throws them.
		/// </summary>
		public void MaakBinFile(string BinFileDir, string BinFileNaam, string VingerAfdruk) {
			MaakBinFileIntern(BinFileDir, BinFileNaam, VingerAfdruk, false);
		}


		/// <summary>
		/// Static, so this timestamp and its sequence number are shared by all graphs in the
		/// process.
		/// </summary>
		private static string LaatsteVisualisatieTimeStamp = null;
		private static int LaatsteVisualisatieTimeStampVolgNummer = 0;
		private WcGrGraphSettings GraphSettings;
		private bool LOG_DETAILS_VAN_CACHING;
		private uint GRENS_ABS_DNC_VOOR_SKIPOUDERKEUZE0;
		private double GRENS_REL_DNC_VOOR_SKIPOUDERKEUZE0;
		private WcGrGraphBinFileGraph.eWcGrGraphBinFileVersie BinFileVersie;
		private string BinFileVingerAfdruk;
		private string BinFileApplicatieGraphIdStr;
		private string BinFileApplicatieGraphTag;
		private string BinFilePad;

		private int MAX_AANTAL_THREADS_VOOR_CPU_VRETERS;

		/// <summary>
		/// Static flag shared by every graph instance.
		/// </summary>
		private static bool TestFunctieIsBezig = false;

		/// <summary>
		/// Returns one WcGrClusterInfo for each non-null cluster, or null when the graph is
		/// uncondensed or has no clusters.
		/// </summary>
		public WcGrClusterInfo[] GeefClusterInfo() {
			WcGrClusterInfo[] Result;
			try {
				if (!IsGecondenseerd || AantClusters == 0) {
					Result = null;

				} else {
					// Sized by AantClusters, not by ClusterList.Count: slots [c0, null, c2] with
					// AantClusters 2 give an array of 2.
					WcGrClusterInfo[] Rslt = new WcGrClusterInfo[AantClusters];
					int n = 0;
					foreach (WcGrGraphCluster Cluster in ClusterList) {
						if (Cluster != null) {
							WcGrClusterInfo CI = new WcGrClusterInfo(Cluster);
							DhDbLog.LogAssert(n < AantClusters, "WG_GR_G_GCLUSINF_INDEX1");
							Rslt[n] = CI;
							n++;
						}
					}
					// The number of non-null clusters must equal AantClusters exactly.
					DhDbLog.LogAssert(n == AantClusters, "WG_GR_G_GCLUSINF_INDEX2");
					Result = Rslt;
				}
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_GCLUSINF_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure GeefClusterInfo faalt", Excp);
			}
			return Result;
		}

		/// <summary>Geeft info over de edges waarvan de afhankelijkheid in de kind-node dood is: bij eigen edges als de groep
		/// van de edge in de kind-node maar 1 waarde heeft, bij koppel-edges volgens de dode buurman-afhankelijkheden.
		/// Geeft null als de graaf niet gecondenseerd is of als er geen dode edges zijn.
		/// </summary>
		/// <returns></returns>
		public List<sWcGrEdgeInfo> GeefDodeEdgeInfo() {
			try {
				if (!IsGecondenseerd) {
					return null;
				}
				List<sWcGrEdgeInfo> Result = new List<sWcGrEdgeInfo>(20);
				foreach (WcGrGraphEdge Edge in EdgeList) {
					if (Edge != null) {
						// The as cast yields null for elements that are not WcGrGraphNode, and
						// those are skipped.
						WcGrGraphNode ParentNode = Edge.GeefKindElementMicro() as WcGrGraphNode;
						if (ParentNode != null && !ParentNode.IsRoot && ParentNode.AantalGroepenRow != null) {
							if (Edge.BuurManFlags == WcGrBuurRelatie.eWcGrBuurManFlags.Eigen) {
								// An own edge counts as dead when its group in the child node,
								// found at GroepInfoOffset, holds just 1 value.
								if (ParentNode.AantalGroepenRow[Edge.GroepInfoOffset] == 1) {
									Result.Add(new sWcGrEdgeInfo(Edge));
								}
							} else {
								// Coupling edges are judged by the flags that
								// GeefDodeDependenciesVanKoppelEdge returns; Geen means that
								// nothing is dead.
								var Flags = GeefDodeDependenciesVanKoppelEdge(Edge, ParentNode);
								if (Flags != WcGrBuurRelatie.eWcGrBuurManFlags.Geen) {
									Result.Add(new sWcGrEdgeInfo(Edge, Flags));
								}
							}
						}
					}
				}
				if (Result.Count == 0) {
					Result = null;
				}
				return Result;
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_GFDDEDGINF_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure GeefDodeEdgeInfo faalt", Excp);
			}
		}

		/// <summary>
		/// Returns application node ids, not graph ids, for proxy nodes whose typology dependency
		/// is dead; null when uncondensed or when none are found.
		/// </summary>
		public List<Int32> GeefNodesMetDodeTypologieDependency() {
			try {
				if (!IsGecondenseerd) {
					return null;
				}
				List<Int32> Result = new List<Int32>(20);
				foreach (WcGrGraphElement Elem in ElementList) {
					if ((Elem != null) && (Elem is WcGrGraphNode)) {
						WcGrGraphNode Node = (WcGrGraphNode)Elem;
						iWcGrApplicatieNode Applicnode = Node.ApplicNode;
						Boolean IsProxy;
						Byte Flags;
						// Flags is filled in but not read here; only IsProxy matters.
						VerzamelNodeInfo(Applicnode, out IsProxy, out Flags);
						if (IsProxy && Node.AantalGroepenRow != null) {
							// The typology group is the last entry of AantalGroepenRow: with row
							// [3, 2, 1] the last count is 1, so the node is listed.
							int i = Node.AantalGroepenRow.Length - 1;
							if (Node.AantalGroepenRow[i] == 1) {
								Result.Add(Applicnode.ApplicatieNodeId);
							}
						}
					}
				}
				if (Result.Count == 0) {
					Result = null;
				}
				return Result;
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_GFNODMDDTD_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure GeefNodesMetDodeTypologieDependency faalt", Excp);
			}
		}

		/// <summary>
		/// Lists application ids of nodes whose EvalNodeCacheType lacks the Koud flag; null when
		/// uncondensed or when all nodes have it.
		/// </summary>
		public List<Int32> GeefNodesZonderKoudeCache() {
			try {
				if (!IsGecondenseerd) {
					return null;
				}
				List<Int32> Result = new List<Int32>(10);
				foreach (WcGrGraphElement Elem in ElementList) {
					if ((Elem != null) && (Elem is WcGrGraphNode)) {
						WcGrGraphNode Node = (WcGrGraphNode)Elem;
						if (!Node.EvalNodeCacheType.HasFlag(WcGrGraphNode.eWcGrEvalNodeCacheType.Koud)) {
							Result.Add(Node.ApplicNode.ApplicatieNodeId);
						}
					}
				}
				if (Result.Count == 0) {
					Result = null;
				}
				return Result;
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_GFNODZKC_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure GeefNodesZonderKoudeCache faalt", Excp);
			}
		}

		/// <summary>
		/// For each node with a real value count, asks GeefDodeOpties for a bitmask and keeps nodes
		/// whose mask is non-zero.
		/// </summary>
		public List<sWcGrDodeOptiesInfo> GeefDodeOptiesVanNodes() {
			try {
				if (!IsGecondenseerd) {
					return null;
				}
				List<sWcGrDodeOptiesInfo> Result = new List<sWcGrDodeOptiesInfo>(50);
				foreach (WcGrGraphElement Elem in ElementList) {
					if ((Elem != null) && (Elem is WcGrGraphNode)) {
						WcGrGraphNode Node = (WcGrGraphNode)Elem;
						if (Node.MogelijkeWaardenTotaal != MOGELIJKE_WAARDEN_GROEP_VAN_1) {
							Byte Dummy;
							// The byte out-value is discarded; only the uint mask is used.
							UInt32 DodeOpties = GeefDodeOpties(Node.ApplicNode, Node.MogelijkeWaardenTotaal, out Dummy);
							if (DodeOpties != 0) {
								Result.Add(new sWcGrDodeOptiesInfo(Node.ApplicNode.ApplicatieNodeId, DodeOpties, Node.MogelijkeWaardenTotaal));
							}
						}
					}
				}
				if (Result.Count == 0) {
					Result = null;
				}
				return Result;
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_GFDODOPTVN_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure GeefDodeOptiesVanNodes faalt", Excp);
			}
		}

		/// <summary>
		/// Maps a graph id to its application node; out-of-range ids, empty slots and non-node
		/// elements all give null instead of an exception.
		/// </summary>
		public iWcGrApplicatieNode GeefApplicatieNode(int GraphNodeId) {
			iWcGrApplicatieNode Result;
			try {
				// Catches both GraphNodeId -1 and any id at or past the end of ElementList.
				if ((GraphNodeId >= ElementList.Count) || (GraphNodeId < 0)) {
					Result = null;
				} else {
					WcGrGraphElement Elem = ElementList[GraphNodeId];
					if (Elem == null) {
						Result = null;
					} else if (!(Elem is WcGrGraphNode)) {
						Result = null;
					} else {
						Result = ((WcGrGraphNode)Elem).ApplicNode;
					}
				}
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_GFAPLNOD_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure GeefApplicatieNode faalt", Excp);
			}
			return Result;
		}

		/// <summary>
		/// The application node is checked before MaakNieuweNode, so a rejected node never gets an
		/// id.
		/// </summary>
		public void VoegToeNode(iWcGrApplicatieNode ApplicNode, out int GraphNodeId) {
			try {
				CheckApplicatieNode(ApplicNode);
				WcGrGraphNode Node = MaakNieuweNode(ApplicNode);
				DhDbLog.LogTrace("WG_GR_G_VOTONODE_VOTONOD", DhDbLogSeverity.Diepzinnig, ApplicatieGraphIdStr, "VoegToe Node " + Node.GeefNodeIdStr(true, false));
				// An uncondensed graph only receives the bare node; the rest of this block is
				// applied only to a condensed one.
				if (IsGecondenseerd) {
					// Both sentinel edges are added so the new node has SuperRoot as predecessor
					// and SuperLeaf as successor.
					VoegToeEdgeVoorSentinelNode(SuperRoot, Node);
					VoegToeEdgeVoorSentinelNode(Node, SuperLeaf);
					// The node takes SuperRoot's current number and SuperRoot moves up by one: 57
					// gives the node 57 and SuperRoot 58.
					Node.TopSortNr = SuperRoot.TopSortNr;
					SuperRoot.TopSortNr = SuperRoot.TopSortNr + 1;
					// Splices the node into the doubly linked topological chain directly after
					// SuperRoot, in front of SuperRoot's former TopSort2Leaf neighbour.
					var OudeLeaf = SuperRoot.TopSort2Leaf;
					OudeLeaf.TopSort2Root = Node;
					Node.TopSort2Leaf = OudeLeaf;
					Node.TopSort2Root = SuperRoot;
					SuperRoot.TopSort2Leaf = Node;

					// The new node gets a subgraph of its own, with itself as both of
					// MaakDeelGraph's arguments.
					WcGrDeelGraph DeelGraaf = MaakDeelGraph(Node, Node);
					Node.DeelGraph = DeelGraaf;
					RegelEvalNodeCacheVanNode(Node, ref this.EvalNodeKoudCacheWorstCaseLengte);
					// A freshly added node must end up with the Koud cache flag.
					DhDbLog.LogAssert(Node.EvalNodeCacheType.HasFlag(WcGrGraphNode.eWcGrEvalNodeCacheType.Koud), "WG_GR_G_VOTONODE_NOKOUDCCH");

					// The undo buffers of the sessions are emptied before the node is added into
					// the session instances.
					MaakAlleUndoBuffersInMijnSessiesLeeg();
					VoegToeVerseNodeInInstanties(Node);
				}

				if (mNaMutatiesConsistentieControleren) {
					ControleerConsistentieGraph("Na VoegToe Node", true);
				}
				// Assigned only after all steps succeed; if any step throws, the exception leaves
				// without this out value.
				GraphNodeId = Node.GraphElementId;
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_VOTONODE_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure VoegToeNode faalt", Excp);
			}
		}

		/// <summary>
		/// Wraps VerwijderNodeIntern and passes on the session states it returns.
		/// </summary>
		public List<WcGrSessie.WcGrSessieToestand> VerwijderNode(int GraphNodeId) {
			try {
				return VerwijderNodeIntern(GraphNodeId);
			} catch (Exception Excp) {
				throw new DhDbException("WG_GR_G_VERWNODE_EXCEP", DhDbLogSeverity.Abort, ApplicatieGraphIdStr, "Procedure VerwijderNode faalt", Excp);
			}
		}

		/// <summary>
		/// Id 7 with tag abc gives "[G7]" and "[abc]"; a null tag gives "[]", because string
		/// concatenation treats null as empty.
		/// </summary>
		private void ZetIdInfo(int ApplicatieGraphId, string ApplicatieGraphTag) {
			this.ApplicatieGraphId = ApplicatieGraphId;
			this.ApplicatieGraphIdStr = "[G" + ApplicatieGraphId.ToString() + "]";
			this.ApplicatieGraphTag = "[" + ApplicatieGraphTag + "]";
		}




	} // class WcGrGraph
} // namespace ElriTra
