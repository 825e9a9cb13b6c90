/*
 * Nested types of WcGrGraph that the graph's build, analysis and evaluation code works with:
 * enums, a sub-graph bounded by two elements of a topological order, a cluster snapshot, a cluster
 * solution score, grouping data for node inputs, per-thread parameter bundles, and a lock-guarded
 * index cursor. WcGrDeelGraph is rebuilt from binary-file records and written back with BinWrite.
 * The score classes keep a best and a current score and swap them rather than allocate new ones.
 * Each _MTS bundle gives its thread its own InputKeuzeRow and its own copy of the parent values.
 * The bundles pass the same shared objects, such as a part distributor or a
 * WcGrBinaryWalkCursorMetLock, to all threads.
 */
using DorviNo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
namespace ElriTra
{
	public partial class WcGrGraph
	{
		public enum eWcGrGraphMutatieFrequentieNaCondenseren : byte
		{
			VrijwelNul,
			Laag,
			Hoog
		}

		/// <summary>
		/// Source of a cold cache; the constructors of the _MTS bundles skip copying parent values
		/// when BepaalBronKoudeCache returns NieuweKC1.
		/// </summary>
		private enum eWcGrBronKoudeCache : byte
		{
			Geen,
			OudeKC1,
			OudeKC2,
			NieuweKC1
		}

		/// <summary>
		/// Flag values are powers of two and can be combined; Alles is its own bit (8), not the
		/// union of the other flags, and Geen (0) means no flag is set.
		/// </summary>
		[Flags]
		internal enum eWcGrPropagatieModus : byte
		{
			Geen = 0,
			Klassiek = 1,
			ZetWaarde = 2,
			Uitsluiting = 4,
			Alles = 8,
			Scatter = 16,
			WensWaarde = 32,
			Forceer = 64
		}

		/// <summary>
		/// A sub-graph kept by its id and two bounding elements: the element with the highest and
		/// the one with the lowest topological sort number.
		/// </summary>
		internal class WcGrDeelGraph
		{
			/// <summary>
			/// Id values below zero are markers and not real sub-graphs: -1 marks a temporary one,
			/// -2 one that Vernietig has cleared.
			/// </summary>
			internal const Int32 ID_VAN_TIJDELIJKE_DEELGRAPH = -1;
			private const Int32 ID_VAN_VERNIETIGDE_DEELGRAPH = -2;
			internal Int32 DeelGraphId;
			internal WcGrGraphElement ElmMetMaxTopSortNr;
			internal WcGrGraphElement ElmMetMinTopSortNr;

			internal WcGrDeelGraph(Int32 DeelGraphId, WcGrGraphElement ElmMetMaxTopSortNr, WcGrGraphElement ElmMetMinTopSortNr)
			{
				this.DeelGraphId = DeelGraphId;
				this.ElmMetMaxTopSortNr = ElmMetMaxTopSortNr;
				this.ElmMetMinTopSortNr = ElmMetMinTopSortNr;
			}

			/// <summary>
			/// Rebuilds a sub-graph from its binary record by resolving the two stored element ids
			/// through Graph.ElementList. Graph.ElementList must already hold the elements. The
			/// asserts check that each bound exists and that its element row in the file carries
			/// this same DeelGraphId.
			/// </summary>
			internal WcGrDeelGraph(WcGrGraphBinFileDeelGraph BinFileDeelGraph, WcGrGraphBinFileGraph BinFileGraph, WcGrGraph Graph)
			{
				DeelGraphId = BinFileDeelGraph.DeelGraphId;
				ElmMetMaxTopSortNr = Graph.ElementList[BinFileDeelGraph.ElmMetMaxTopSortNrId];
				DhDbLog.LogAssert(ElmMetMaxTopSortNr != null, "WG_GR_DG_CTR2_MAXTSNLL");
				DhDbLog.LogAssert(BinFileGraph.ElementRow[BinFileDeelGraph.ElmMetMaxTopSortNrId].DeelGraphId == DeelGraphId, "WG_GR_DG_CTR2_MAXTSDGID");
				ElmMetMinTopSortNr = Graph.ElementList[BinFileDeelGraph.ElmMetMinTopSortNrId];
				DhDbLog.LogAssert(ElmMetMinTopSortNr != null, "WG_GR_DG_CTR2_MINTSNLL");
				DhDbLog.LogAssert(BinFileGraph.ElementRow[BinFileDeelGraph.ElmMetMinTopSortNrId].DeelGraphId == DeelGraphId, "WG_GR_DG_CTR2_MINTSDGID");
			}

			/// <summary>
			/// After this call both bounds are null, so BinWrite, Verbreed and Versmal would throw
			/// a NullReferenceException on this instance.
			/// </summary>
			internal void Vernietig()
			{
				DeelGraphId = ID_VAN_VERNIETIGDE_DEELGRAPH;
				ElmMetMaxTopSortNr = null;
				ElmMetMinTopSortNr = null;
			}

			/// <summary>
			/// Moves the max bound one step along TopSort2Root and the min bound one step along
			/// TopSort2Leaf; Versmal makes the opposite moves, so calling Verbreed and then Versmal
			/// restores both bounds.
			/// </summary>
			internal void Verbreed()
			{
				ElmMetMaxTopSortNr = ElmMetMaxTopSortNr.TopSort2Root;
				ElmMetMinTopSortNr = ElmMetMinTopSortNr.TopSort2Leaf;
			}

			internal void Versmal()
			{
				ElmMetMaxTopSortNr = ElmMetMaxTopSortNr.TopSort2Leaf;
				ElmMetMinTopSortNr = ElmMetMinTopSortNr.TopSort2Root;
			}

			/// <summary>
			/// Writes three Int32 values in this order: the sub-graph id, then the id of the max
			/// element, then the id of the min element.
			/// </summary>
			internal void BinWrite(BinaryWriter BinW)
			{
				BinW.Write(DeelGraphId);
				BinW.Write(ElmMetMaxTopSortNr.GraphElementId);
				BinW.Write(ElmMetMinTopSortNr.GraphElementId);
			}
		}

		private enum eWcGrDeelGraphInhoudType : byte
		{
			SingleKN,
			MultiKN,
			SingleSN,
			MultiSN,
			Mix
		}

		/// <summary>
		/// Collects a sub-graph's element count and bounds during analysis; Teller and
		/// AantalAlienElmInTopSortRange keep their default of 0 until other code sets them.
		/// </summary>
		private class WcGrDeelGraphInfoVoorAnalyse
		{
			internal int DeelGraphNr;
			internal int AantalElm;
			internal int StartIndex;
			internal int AantalAlienElmInTopSortRange;
			internal WcGrGraphElement ElmMetMaxTopSortNr;
			internal WcGrGraphElement ElmMetMinTopSortNr;
			internal int Teller;

			internal WcGrDeelGraphInfoVoorAnalyse(int DeelGraphNr, Int32 StartIndex, WcGrGraphElement EersteElm)
			{
				this.DeelGraphNr = DeelGraphNr;
				this.StartIndex = StartIndex;
				AantalElm = 1;
				ElmMetMaxTopSortNr = EersteElm;
				ElmMetMinTopSortNr = EersteElm;
			}

			/// <summary>
			/// In the condensed case the bounds follow the TopSortNr values. Example: first element
			/// 5, then add 9 and 3, which gives max 9 and min 3.
			/// </summary>
			internal void VoegToeElement(WcGrGraphElement Elm, bool IsGecondenseerd)
			{
				AantalElm += 1;
				if (IsGecondenseerd)
				{
					if (Elm.TopSortNr > ElmMetMaxTopSortNr.TopSortNr)
					{
						ElmMetMaxTopSortNr = Elm;
					}
					if (Elm.TopSortNr < ElmMetMinTopSortNr.TopSortNr)
					{
						ElmMetMinTopSortNr = Elm;
					}
				}
				else
				{
					// When not condensed, no numbers are compared: each added element becomes the
					// min bound and the max stays the first element.
					ElmMetMinTopSortNr = Elm;
				}
			}
		}

		/// <summary>
		/// Flags: Keuze0 and KeuzesGroterDan0 can be set together (value 3), and Geen means neither
		/// is set.
		/// </summary>
		[Flags]
		private enum eWcGrKoudCacheDekking : byte
		{
			Geen = 0,
			Keuze0 = 1,
			KeuzesGroterDan0 = 2
		}

		/// <summary>
		/// Bundles the changed-state list, the undo data and the two ushort maps; the lists and
		/// arrays are held by reference, so additions show up for every holder of the same objects.
		/// </summary>
		internal class WcGrPropageerDownToestandsInfo
		{
			internal List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList;
			internal List<WcGrGraphInstantieStatusData> MaakOngedaanInfo;
			internal ushort[] GraphInstantieMapGewijzigdeToestand;
			internal ushort[] GraphInstantieMapMaakOngedaanInfo;

			internal WcGrPropageerDownToestandsInfo(List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList, List<WcGrGraphInstantieStatusData> MaakOngedaanInfo, ushort[] GraphInstantieMapGewijzigdeToestand, ushort[] GraphInstantieMapMaakOngedaanInfo)
			{
				this.GewijzigdeToestandSessieList = GewijzigdeToestandSessieList;
				this.MaakOngedaanInfo = MaakOngedaanInfo;
				this.GraphInstantieMapGewijzigdeToestand = GraphInstantieMapGewijzigdeToestand;
				this.GraphInstantieMapMaakOngedaanInfo = GraphInstantieMapMaakOngedaanInfo;
			}

			/// <summary>
			/// Appends a state entry for the session with its ApplicatieSessieId and a new empty
			/// instance-change list, which can be filled afterwards through that entry.
			/// </summary>
			internal void VoegToeLegeSessieGewijzigdeToestand(WcGrSessie Sessie)
			{
				List<WcGrSessie.WcGrGraphInstantieToestand> InstantieWijzigingen = new List<WcGrSessie.WcGrGraphInstantieToestand>();
				WcGrSessie.WcGrSessieToestand SessieWijzigingen = new WcGrSessie.WcGrSessieToestand(Sessie.ApplicatieSessieId, InstantieWijzigingen);
				GewijzigdeToestandSessieList.Add(SessieWijzigingen);
			}
		}

		/// <summary>
		/// Public snapshot of a cluster: its ids, the ApplicatieNodeId of each node in BevatNodes
		/// order, and an sWcGrEdgeInfo for each internal edge.
		/// </summary>
		public class WcGrClusterInfo
		{
			public Int32 ClusterId;
			public Int32 ElementId;
			public Int32[] ApplicatieNodeIds;
			public sWcGrEdgeInfo[] InterneEdges;

			internal WcGrClusterInfo(WcGrGraphCluster Cluster)
			{
				ClusterId = Cluster.GraphClusterId;
				ElementId = Cluster.GraphElementId;
				ApplicatieNodeIds = new Int32[Cluster.BevatNodes.Length];
				uint AantalInterneEdges;
				for (int i = 0; i <= ApplicatieNodeIds.Length - 1; i++)
				{
					WcGrGraphNode CldNode = Cluster.BevatNodes[i];
					ApplicatieNodeIds[i] = CldNode.ApplicNode.ApplicatieNodeId;
				}
				// The queue is counted first to size the array, so the walk below must find the
				// same number of items as this count.
				AantalInterneEdges = DhDbQueueElement.TelAantalQItemsInQueue(Cluster.QOmvatInterneEdges);
				InterneEdges = new WcGrGraph.sWcGrEdgeInfo[(int)AantalInterneEdges];
				int EdgeIndex = 0;
				DhDbQueueElement DbqE = Cluster.QOmvatInterneEdges.Next;
				// The queue is circular with a head item: the walk starts at the head's Next and
				// stops when it comes back to the item that is its own QHead.
				while (!object.ReferenceEquals(DbqE, DbqE.QHead))
				{
					WcGrGraphEdge ChdEdge = (WcGrGraphEdge)DbqE.Data;
					InterneEdges[EdgeIndex] = new WcGrGraph.sWcGrEdgeInfo(ChdEdge);
					DbqE = DbqE.Next;
					EdgeIndex++;
				}
			}
		}

		/// <summary>
		/// Score of one cluster solution, made of five counters that CompareTo checks in a fixed
		/// order; the three weight constants are not read in this class.
		/// </summary>
		private class WcGrClusterOplossingScore
		{
			internal const int ScoreDefault2NonDefault = 3;
			internal const int ScoreNonDefault2NonDefault = 1;
			internal const int ScoreOnbepaald2NonDefault = 1;
			internal uint ScoreNonDefault;
			internal ushort ScoreClusterExitNodeGewijzigd;
			internal ushort ScoreUitgesloten;
			internal ushort ScoreWensWaardeMisluktVoorNonClusterExitNode;
			internal ushort ScoreWensWaardeMisluktVoorClusterExitNode;

			/// <summary>
			/// true starts from the worst case so that the first real solution compares lower;
			/// false starts at zero, ready for counting.
			/// </summary>
			internal WcGrClusterOplossingScore(bool WorstCase)
			{
				if (WorstCase)
				{
					VulMetWorstCase();
				}
				else
				{
					Clear();
				}
			}

			internal void Clear()
			{
				ScoreNonDefault = 0;
				ScoreClusterExitNodeGewijzigd = 0;
				ScoreUitgesloten = 0;
				ScoreWensWaardeMisluktVoorNonClusterExitNode = 0;
				ScoreWensWaardeMisluktVoorClusterExitNode = 0;
			}

			internal void VulMetWorstCase()
			{
				// The four ushort counters get ushort.MaxValue, so no real count can be higher;
				// ScoreNonDefault gets the constant MOGELIJKE_WAARDEN_GROEP_VAN_1.
				ScoreNonDefault = MOGELIJKE_WAARDEN_GROEP_VAN_1;
				ScoreClusterExitNodeGewijzigd = ushort.MaxValue;
				ScoreUitgesloten = ushort.MaxValue;
				ScoreWensWaardeMisluktVoorNonClusterExitNode = ushort.MaxValue;
				ScoreWensWaardeMisluktVoorClusterExitNode = ushort.MaxValue;
			}

			/// <summary>
			/// Compares the counters in lexicographic order, and a later counter decides only on a
			/// tie. The order is: wish value failed on cluster exit nodes, failed on other nodes,
			/// excluded, exit node changed, non-default.
			/// </summary>
			internal int CompareTo(WcGrClusterOplossingScore Ander)
			{
				int R = ScoreWensWaardeMisluktVoorClusterExitNode.CompareTo(Ander.ScoreWensWaardeMisluktVoorClusterExitNode);
				if (R == 0)
				{
					R = ScoreWensWaardeMisluktVoorNonClusterExitNode.CompareTo(Ander.ScoreWensWaardeMisluktVoorNonClusterExitNode);
					if (R == 0)
					{
						R = ScoreUitgesloten.CompareTo(Ander.ScoreUitgesloten);
						if (R == 0)
						{
							R = ScoreClusterExitNodeGewijzigd.CompareTo(Ander.ScoreClusterExitNodeGewijzigd);
							if (R == 0)
							{
								R = ScoreNonDefault.CompareTo(Ander.ScoreNonDefault);
							}
						}
					}
				}
				return R;
			}

			/// <summary>
			/// Shows the counters in the same order as CompareTo, separated by dots, e.g.
			/// "(0.2.1.0.7)".
			/// </summary>
			internal string MaakString()
			{
				string R = "(" + ScoreWensWaardeMisluktVoorClusterExitNode.ToString() + "." + ScoreWensWaardeMisluktVoorNonClusterExitNode.ToString() + "." + ScoreUitgesloten.ToString() + "." + ScoreClusterExitNodeGewijzigd.ToString() + "." + ScoreNonDefault.ToString() + ")";
				return R;
			}
		}

		/// <summary>
		/// Working pair used while solutions are tried: BesteScore starts as the worst case,
		/// CurrentScore starts at zero; AantalOplossingen is not changed here.
		/// </summary>
		private class WcGrClusterOplossingScoreWerkData
		{
			internal WcGrClusterOplossingScore BesteScore;
			internal WcGrClusterOplossingScore CurrentScore;
			internal int AantalOplossingen;

			internal WcGrClusterOplossingScoreWerkData()
			{
				BesteScore = new WcGrClusterOplossingScore(true);
				CurrentScore = new WcGrClusterOplossingScore(false);
				AantalOplossingen = 0;
			}

			/// <summary>
			/// Keeping the current score swaps the two references, so the old best object is reused
			/// as the new current one and then cleared. Both paths end with a zeroed CurrentScore
			/// and allocate nothing.
			/// </summary>
			internal void SluitCurrentScore(bool BewaarCurrentScoreAlsBeste)
			{
				if (BewaarCurrentScoreAlsBeste)
				{
					WcGrClusterOplossingScore tmp = BesteScore;
					BesteScore = CurrentScore;
					CurrentScore = tmp;
				}
				CurrentScore.Clear();
			}
		}

		/// <summary>
		/// Grouping state for the choices of one node input. GroepPerKeuzeRow maps each choice to
		/// its group. KeuzesGegroepeerdRow lists the choices ordered by group, and
		/// GroepStartIndexenRow and GroepsAantallenRow give each group's start and size in it.
		/// </summary>
		private class WcGrInputGroepenInfoVoorEval
		{
			/// <summary>
			/// 255 marks both "groups not yet determined" for AantalGroepen and "group unknown" in
			/// GroepPerKeuzeRow.
			/// </summary>
			internal const byte GROEPEN_NIET_BEPAALD = 255;
			internal const byte GROEP_ONBEKEND = 255;
			internal byte AantalKeuzes;
			internal byte AantalKeuzesMetSkipOuderKeuze0Correctie;
			internal byte SkipOuderKeuze0Correctie;
			internal byte AantalGroepenMet1Keuze;
			internal byte OudeAantalKeuzesMetSkipOuderKeuze0Correctie;
			internal byte OudeSkipOuderKeuze0Correctie;
			internal byte AantalGroepen = 255;
			internal byte[] GroepPerKeuzeRow;
			internal uint[] MogelijkeWaardenPerKeuzeRow;
			internal byte[] KeuzesGegroepeerdRow;
			internal byte[] GroepStartIndexenRow;
			internal byte[] GroepsAantallenRow;
			internal WcGrGraphEdge OuderEdge;
			internal WcGrBuurRelatie.eWcGrBuurMan OuderEdgeBuurMan;

			/// <summary>
			/// Requires AantalKeuzes of at least 1, because index 0 of the group arrays is written
			/// below and the arrays have exactly AantalKeuzes entries.
			/// </summary>
			internal WcGrInputGroepenInfoVoorEval(byte AantalKeuzes, WcGrGraphEdge OuderEdge, WcGrBuurRelatie.eWcGrBuurMan OuderEdgeBuurMan, byte OudeSkipOuderKeuze0Correctie)
			{
				this.AantalKeuzes = AantalKeuzes;
				AantalKeuzesMetSkipOuderKeuze0Correctie = AantalKeuzes;
				this.OuderEdge = OuderEdge;
				this.OuderEdgeBuurMan = OuderEdgeBuurMan;
				this.OudeSkipOuderKeuze0Correctie = OudeSkipOuderKeuze0Correctie;
				// Byte arithmetic: 4 choices with an old skip correction of 1 gives 3.
				OudeAantalKeuzesMetSkipOuderKeuze0Correctie = (byte)(AantalKeuzes - OudeSkipOuderKeuze0Correctie);
				GroepPerKeuzeRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				MogelijkeWaardenPerKeuzeRow = new uint[(int)(AantalKeuzes - 1 + 1)];
				KeuzesGegroepeerdRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				GroepStartIndexenRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				GroepsAantallenRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				// Start state: each choice has group 255, and KeuzesGegroepeerdRow is the identity
				// 0..n-1.
				for (int i = 0; i < AantalKeuzes; i++)
				{
					GroepPerKeuzeRow[i] = 255;
					KeuzesGegroepeerdRow[i] = (byte)i;
				}
				// All choices form one group that starts at 0.
				GroepStartIndexenRow[0] = 0;
				GroepsAantallenRow[0] = AantalKeuzes;
				if (AantalKeuzes == 1)
				{
					AantalGroepenMet1Keuze = 1;
				}
				else
				{
					AantalGroepenMet1Keuze = 0;
				}
			}

			/// <summary>
			/// Copy constructor: the five arrays get new storage with copied contents, so the
			/// copy's grouping can change without touching Bron; OuderEdge stays the same object.
			/// </summary>
			internal WcGrInputGroepenInfoVoorEval(WcGrInputGroepenInfoVoorEval Bron)
			{
				AantalKeuzes = Bron.AantalKeuzes;
				AantalKeuzesMetSkipOuderKeuze0Correctie = Bron.AantalKeuzesMetSkipOuderKeuze0Correctie;
				SkipOuderKeuze0Correctie = Bron.SkipOuderKeuze0Correctie;
				AantalGroepen = Bron.AantalGroepen;
				AantalGroepenMet1Keuze = Bron.AantalGroepenMet1Keuze;
				OudeAantalKeuzesMetSkipOuderKeuze0Correctie = Bron.OudeAantalKeuzesMetSkipOuderKeuze0Correctie;
				OudeSkipOuderKeuze0Correctie = Bron.OudeSkipOuderKeuze0Correctie;
				GroepPerKeuzeRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				MogelijkeWaardenPerKeuzeRow = new uint[(int)(AantalKeuzes - 1 + 1)];
				KeuzesGegroepeerdRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				GroepStartIndexenRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				GroepsAantallenRow = new byte[(int)(AantalKeuzes - 1 + 1)];
				Bron.GroepPerKeuzeRow.CopyTo(GroepPerKeuzeRow, 0);
				Bron.MogelijkeWaardenPerKeuzeRow.CopyTo(MogelijkeWaardenPerKeuzeRow, 0);
				Bron.KeuzesGegroepeerdRow.CopyTo(KeuzesGegroepeerdRow, 0);
				Bron.GroepStartIndexenRow.CopyTo(GroepStartIndexenRow, 0);
				Bron.GroepsAantallenRow.CopyTo(GroepsAantallenRow, 0);
				OuderEdge = Bron.OuderEdge;
				OuderEdgeBuurMan = Bron.OuderEdgeBuurMan;
			}

			/// <summary>
			/// Removes choice 0 from group 0. Example: with 3 choices the effective count becomes
			/// 2, group 0 starts at 1 with size 2, and AantalGroepenMet1Keuze becomes 1 only if one
			/// choice is left. Only group 0 is edited, which fits the single-group layout the
			/// constructor sets up. A second call would lower the counts again.
			/// </summary>
			internal void PasAanVoorSkipOuderKeuze0()
			{
				AantalKeuzesMetSkipOuderKeuze0Correctie--;
				SkipOuderKeuze0Correctie = 1;
				// byte.MaxValue marks the removed first slot in the grouped order.
				KeuzesGegroepeerdRow[0] = byte.MaxValue;
				GroepStartIndexenRow[0] = 1;
				GroepsAantallenRow[0]--;
				if (AantalKeuzesMetSkipOuderKeuze0Correctie == 1)
				{
					AantalGroepenMet1Keuze = 1;
				}
			}

			/// <summary>
			/// Label for logs: "Typologie" when there is no parent edge. Otherwise the id string of
			/// the parent node, which must be a WcGrGraphNode for the cast, followed by a neighbour
			/// abbreviation when the edge is not Eigen.
			/// </summary>
			internal string GeefInputStr()
			{
				string R;
				if (OuderEdge == null)
				{
					R = "Typologie";
				}
				else
				{
					R = ((WcGrGraphNode)OuderEdge.GeefOuderElementMicro()).GeefNodeIdStr(true, true);
					if (OuderEdge.BuurManFlags != WcGrBuurRelatie.eWcGrBuurManFlags.Eigen)
					{
						R = R + "." + WcGrBuurRelatie.Buurman2Afko(OuderEdgeBuurMan);
					}
				}
				return R;
			}

			/// <summary>
			/// Shows the uncorrected AantalKeuzes with a trailing "-" once choice 0 is skipped,
			/// e.g. "4-".
			/// </summary>
			internal string AantalKeuzesLogString
			{
				get
				{
					if (SkipOuderKeuze0Correctie == 1)
					{
						return AantalKeuzes.ToString() + "-";
					}
					else
					{
						return AantalKeuzes.ToString();
					}
				}
			}
		}

		private class WcGrInputGroepenSorteerInfo
		{
			internal int InputIndex;
			internal byte AantalKeuzes;
			internal bool IsTypologie;

			internal WcGrInputGroepenSorteerInfo(int InputIndex, byte AantalKeuzes)
			{
				this.InputIndex = InputIndex;
				this.AantalKeuzes = AantalKeuzes;
			}

			/// <summary>
			/// The negated result sorts by AantalKeuzes from high to low (5 comes before 2);
			/// IsTypologie does not affect the order, and equal counts return 0.
			/// </summary>
			internal static int Compare(WcGrInputGroepenSorteerInfo Rec1, WcGrInputGroepenSorteerInfo Rec2)
			{
				int R = -Rec1.AantalKeuzes.CompareTo(Rec2.AantalKeuzes);
				return R;
			}
		}

		/// <summary>
		/// Parameters for one thread that fills part of a cold cache. KoudCacheArray,
		/// PartNrVerdeler, Tuning and MogelijkeWaardenTotaal are the objects passed in, which can
		/// be shared by several threads. InputKeuzeRow and OuderNodeWaarden belong to this instance
		/// only.
		/// </summary>
		private class WcGrVulEvalNodeKoudCacheByteArrayPartParameters_MTS
		{
			internal WcGrGraphNode Node;
			internal int ThreadNr;
			internal List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList;
			internal List<WcGrNodeInputWaarde> OuderNodeWaarden;
			internal byte[] InputKeuzeRow;
			internal byte[] KoudCacheArray;
			internal int AantalPart;
			internal int AantalInputCombinaties;
			internal int AantalInputCombinatiesPerPart;
			internal int TotaalAantalBytesNodig;
			internal int AantalBytesPerPart;
			internal int TypologieIndex;
			internal byte NBits;
			internal WcGrInterlockedInt PartNrVerdeler;
			internal WcGrTuningVoorVullenKoudCache Tuning;
			internal WcGrBoxedUint MogelijkeWaardenTotaal;

			internal WcGrVulEvalNodeKoudCacheByteArrayPartParameters_MTS(WcGrGraphNode Node, int ThreadNr, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaardenBron, byte[] KoudCacheArray, int AantalPart, int AantalInputCombinaties, int AantalInputCombinatiesPerPart, Int32 TotaalAantalBytesNodig, Int32 AantalBytesPerPart, Int32 TypologieIndex, byte NBits, WcGrInterlockedInt PartNrVerdeler, WcGrTuningVoorVullenKoudCache Tuning, WcGrBoxedUint MogelijkeWaardenTotaal)
			{
				this.Node = Node;
				this.ThreadNr = ThreadNr;
				this.InputGroepenInfoList = InputGroepenInfoList;
				this.KoudCacheArray = KoudCacheArray;
				this.AantalPart = AantalPart;
				this.AantalInputCombinaties = AantalInputCombinaties;
				this.AantalInputCombinatiesPerPart = AantalInputCombinatiesPerPart;
				this.TotaalAantalBytesNodig = TotaalAantalBytesNodig;
				this.AantalBytesPerPart = AantalBytesPerPart;
				this.TypologieIndex = TypologieIndex;
				this.NBits = NBits;
				this.PartNrVerdeler = PartNrVerdeler;
				this.Tuning = Tuning;
				this.MogelijkeWaardenTotaal = MogelijkeWaardenTotaal;
				// One byte per input to hold this thread's current choice for each input.
				InputKeuzeRow = new byte[InputGroepenInfoList.Count];
				// Each entry is rebuilt as a new WcGrNodeInputWaarde from the source entry; with a
				// null or empty source the list stays null.
				if (OuderNodeWaardenBron != null && OuderNodeWaardenBron.Count != 0)
				{
					this.OuderNodeWaarden = new List<WcGrNodeInputWaarde>(OuderNodeWaardenBron.Count);
					foreach (WcGrNodeInputWaarde OuderNodeWaarde in OuderNodeWaardenBron)
					{
						this.OuderNodeWaarden.Add(new WcGrNodeInputWaarde(OuderNodeWaarde));
					}
				}
			}
		}

		/// <summary>
		/// The same per-thread bundle for the grouped cold cache, with the extra
		/// SkipOptie0VoorKc2Correctie byte.
		/// </summary>
		private class WcGrVulEvalNodeKoudCacheByteArrayVoorGroepenPartParameters_MTS
		{
			internal WcGrGraphNode Node;
			internal int ThreadNr;
			internal List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList;
			internal List<WcGrNodeInputWaarde> OuderNodeWaarden;
			internal byte[] InputKeuzeRow;
			internal byte[] GroepKoudCacheArray;
			internal int AantalPart;
			internal int AantalInputCombinaties;
			internal int AantalInputCombinatiesPerPart;
			internal int TotaalAantalBytesNodig;
			internal int AantalBytesPerPart;
			internal int TypologieIndex;
			internal byte NBits;
			internal byte SkipOptie0VoorKc2Correctie;
			internal WcGrInterlockedInt PartNrVerdeler;
			internal WcGrTuningVoorVullenKoudCache Tuning;
			internal WcGrBoxedUint MogelijkeWaardenTotaal;

			internal WcGrVulEvalNodeKoudCacheByteArrayVoorGroepenPartParameters_MTS(WcGrGraphNode Node, int ThreadNr, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaardenBron, byte[] GroepKoudCacheArray, int AantalPart, int AantalInputCombinaties, int AantalInputCombinatiesPerPart, Int32 TotaalAantalBytesNodig, Int32 AantalBytesPerPart, Int32 TypologieIndex, byte NBits, byte SkipOptie0VoorKc2Correctie, WcGrInterlockedInt PartNrVerdeler, WcGrTuningVoorVullenKoudCache Tuning, WcGrBoxedUint MogelijkeWaardenTotaal)
			{
				this.Node = Node;
				this.ThreadNr = ThreadNr;
				this.InputGroepenInfoList = InputGroepenInfoList;
				this.GroepKoudCacheArray = GroepKoudCacheArray;
				this.AantalPart = AantalPart;
				this.AantalInputCombinaties = AantalInputCombinaties;
				this.AantalInputCombinatiesPerPart = AantalInputCombinatiesPerPart;
				this.TotaalAantalBytesNodig = TotaalAantalBytesNodig;
				this.AantalBytesPerPart = AantalBytesPerPart;
				this.TypologieIndex = TypologieIndex;
				this.NBits = NBits;
				this.SkipOptie0VoorKc2Correctie = SkipOptie0VoorKc2Correctie;
				this.PartNrVerdeler = PartNrVerdeler;
				this.Tuning = Tuning;
				this.MogelijkeWaardenTotaal = MogelijkeWaardenTotaal;
				InputKeuzeRow = new byte[InputGroepenInfoList.Count];
				// The parent values are also not copied when the node's cold cache source is
				// NieuweKC1, which leaves OuderNodeWaarden null then.
				if (OuderNodeWaardenBron != null && OuderNodeWaardenBron.Count != 0 && BepaalBronKoudeCache(Node) != eWcGrBronKoudeCache.NieuweKC1)
				{
					this.OuderNodeWaarden = new List<WcGrNodeInputWaarde>(OuderNodeWaardenBron.Count);
					foreach (WcGrNodeInputWaarde OuderNodeWaarde in OuderNodeWaardenBron)
					{
						this.OuderNodeWaarden.Add(new WcGrNodeInputWaarde(OuderNodeWaarde));
					}
				}
			}
		}

		/// <summary>
		/// Per-thread parameters for processing the parts of a hyperplane. The cursor, the
		/// evaluation counter, the tuning and the two per-choice arrays are the references passed
		/// in and can be shared by threads. InputKeuzeRow is always this instance's own, and so is
		/// OuderNodeWaarden when it is copied.
		/// </summary>
		private class WcGrVerwerkHypervlakPartsParameters_MTS
		{
			internal int ThreadNr;
			internal WcGrGraphNode Node;
			internal ulong AantalPart;
			internal ulong AantalInputCombinatiesVanHypervlak;
			internal int PivotIndex;
			internal WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo;
			internal byte Typologie;
			internal int TypologieIndex;
			internal byte NBits;
			internal int AantalThreads;
			internal List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList;
			internal List<WcGrNodeInputWaarde> OuderNodeWaarden;
			internal byte[] InputKeuzeRow;
			internal bool[] KeuzeIsGroepMet1KeuzeRow;
			internal byte[] GroepPerKeuzeRow;
			internal WcGrBinaryWalkCursorMetLock BinaryWalkCursor;
			internal WcGrBoxedLong AantalEvals;
			internal WcGrTuningVoorInputGroepenAnalyse Tuning;

			internal WcGrVerwerkHypervlakPartsParameters_MTS(int ThreadNr, WcGrGraphNode Node, ulong AantalPart, ulong AantalInputCombinatiesVanHypervlak, int PivotIndex, WcGrInputGroepenInfoVoorEval PivotInputGroepenInfo, byte Typologie, int TypologieIndex, byte NBits, int AantalThreads, List<WcGrInputGroepenInfoVoorEval> InputGroepenInfoList, List<WcGrNodeInputWaarde> OuderNodeWaardenBron, bool[] KeuzeIsGroepMet1KeuzeRow, byte[] GroepPerKeuzeRow, WcGrBinaryWalkCursorMetLock BinaryWalkCursor, WcGrBoxedLong AantalEvals, WcGrTuningVoorInputGroepenAnalyse Tuning)
			{
				this.ThreadNr = ThreadNr;
				this.Node = Node;
				this.AantalPart = AantalPart;
				this.AantalInputCombinatiesVanHypervlak = AantalInputCombinatiesVanHypervlak;
				this.PivotIndex = PivotIndex;
				this.PivotInputGroepenInfo = PivotInputGroepenInfo;
				this.Typologie = Typologie;
				this.TypologieIndex = TypologieIndex;
				this.NBits = NBits;
				this.AantalThreads = AantalThreads;
				this.InputGroepenInfoList = InputGroepenInfoList;
				this.KeuzeIsGroepMet1KeuzeRow = KeuzeIsGroepMet1KeuzeRow;
				this.GroepPerKeuzeRow = GroepPerKeuzeRow;
				this.BinaryWalkCursor = BinaryWalkCursor;
				this.AantalEvals = AantalEvals;
				this.Tuning = Tuning;
				InputKeuzeRow = new byte[InputGroepenInfoList.Count];
				if (OuderNodeWaardenBron != null && OuderNodeWaardenBron.Count != 0 && BepaalBronKoudeCache(Node) != eWcGrBronKoudeCache.NieuweKC1)
				{
					this.OuderNodeWaarden = new List<WcGrNodeInputWaarde>(OuderNodeWaardenBron.Count);
					foreach (WcGrNodeInputWaarde OuderNodeWaarde in OuderNodeWaardenBron)
					{
						this.OuderNodeWaarden.Add(new WcGrNodeInputWaarde(OuderNodeWaarde));
					}
				}
			}
		}

		/// <summary>
		/// Hands out indices 0..Aantal-1 in passes with halving step sizes; every read and change
		/// of Step and Indx in DoeStap, GebruikNoodrem and NoodremIsGebruikt happens under
		/// lock(this), so concurrent callers never get the same index.
		/// </summary>
		private class WcGrBinaryWalkCursorMetLock
		{
			/// <summary>
			/// Negative values that DoeStap returns: -1 when the walk is done, -2 after
			/// GebruikNoodrem.
			/// </summary>
			internal const long EIND_WAARDE = -1L;
			internal const long NOODREM_WAARDE = -2L;
			private long Aantal;
			private long Step;
			private long Indx;

			private bool LOG_DETAILS_VAN_CACHING;

			internal WcGrBinaryWalkCursorMetLock(long Aantal, bool LOG_DETAILS_VAN_CACHING)
			{
				this.Aantal = Aantal;
				this.LOG_DETAILS_VAN_CACHING = LOG_DETAILS_VAN_CACHING;
				Reset();
				if (LOG_DETAILS_VAN_CACHING)
				{
					DhDbLog.LogTrace("WG_GR_BW_CTR_INIT", DhDbLogSeverity.Trace, "BinWalk start: Step=" + Step.ToString("N0") + ",Index0=" + Indx.ToString("N0") + ",N=" + Aantal.ToString("N0"));
				}
			}

			/// <summary>
			/// Sets Step to 2 raised to DhDbTools.Log2 of Aantal+1 and starts at Step/2-1. Example:
			/// Aantal 7 gives Log2 of 8 = 3, so Step is 8 and the first index is 3. Reset takes no
			/// lock, so concurrent DoeStap calls must not run while it does.
			/// </summary>
			internal void Reset()
			{
				byte _MachtVan2 = DhDbTools.Log2((ulong)(Aantal + 1L), true);
				Step = (long)(1uL << (int)_MachtVan2);
				Indx = (Step >> 1) - 1L;
			}

			internal long DoeStap()
			{
				return DoeStap(false);
			}

			/// <summary>
			/// Returns the current index, then moves it by Step. Past the end the step is halved
			/// and the walk restarts at Step/2-1, and it ends when the step reaches 1. Example for
			/// Aantal 7: 3, then 1, 5, then 0, 2, 4, 6, then -1. Silent only turns off the trace.
			/// </summary>
			internal long DoeStap(bool Silent)
			{
				long R;
				lock (this)
				{
					R = Indx;
					// A negative index (done or emergency brake) is returned unchanged without
					// moving, so callers keep getting the same value.
					if (Indx >= 0L)
					{
						Indx += Step;
						if (Indx >= Aantal)
						{
							Step >>= 1;
							if (Step == 1L)
							{
								Indx = -1L;
								if (LOG_DETAILS_VAN_CACHING && !Silent)
								{
									DhDbLog.LogTrace("WG_GR_BW_DOESTAP_END", DhDbLogSeverity.Trace, "BinWalk einde: N=" + Aantal.ToString("N0"));
								}
							}
							else
							{
								Indx = (Step >> 1) - 1L;
								if (LOG_DETAILS_VAN_CACHING && !Silent)
								{
									DhDbLog.LogTrace("WG_GR_BW_DOESTAP_NEWSTEP", DhDbLogSeverity.Trace, "BinWalk: Step=" + Step.ToString("N0") + ",Index0=" + Indx.ToString("N0") + ",N=" + Aantal.ToString("N0"));
								}
							}
						}
					}
				}
				return R;
			}

			/// <summary>
			/// Forces Indx to -2 under the lock, so each later DoeStap returns NOODREM_WAARDE to
			/// every thread.
			/// </summary>
			internal void GebruikNoodrem()
			{
				lock (this)
				{
					Step = 1L;
					Indx = -2L;
				}
			}

			/// <summary>
			/// Tells a stop by GebruikNoodrem (-2) from a normal end (-1).
			/// </summary>
			internal bool NoodremIsGebruikt
			{
				get
				{
					bool R;
					lock (this)
					{
						R = Indx == -2L;
					}
					return R;
				}
			}
		}
	}
}
