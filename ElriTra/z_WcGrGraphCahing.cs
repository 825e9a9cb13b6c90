/*
 * Caches node evaluation results, keyed by a graph node plus an input byte row, and gives a
 * marker-byte format for writing possibly-null strings to binary files. A WcGrNodeEvalKeyRecord
 * carries the node and a byte row whose trailing bytes are reserved for the result.
 * WcGrNodeEvalWarmCache looks that key up in a dictionary whose hashing and equality skip those
 * trailing bytes. On a miss it evaluates the node through the graph, writes the result into the
 * trailing bytes and stores a WcGrNodeEvalRecord sharing the same array. Each record also sits in
 * a FIFO queue that sets eviction order; the dictionary and queue must hold the same records, and
 * each cache member that touches them takes LOCK_OBJECT.
 */
using System;
using System.Collections.Generic;
using DorviNo;

namespace ElriTra
{
	internal static class WcGrGraphBinFileTools
	{
		/// <summary>
		/// Marker values start at 16; any other byte read back is treated by ReadStringOfNull as a
		/// corrupt stream.
		/// </summary>
		private enum eWcGrGraphBinFileStringMarker : byte { NullString = 16, LegeString, GevuldeString };
		// String Str == null wordt weggeschreven als "eWcGrGraphBinFileStringMarker.NullString"
		// String Str == "" (lengte  0) wordt weggeschreven als "eWcGrGraphBinFileStringMarker.LegeString"
		// String met lengte > 0 wordt weggeschreven als "eWcGrGraphBinFileStringMarker.GevuldeString" + Str
		internal static void WriteStringOfNull(string Str, System.IO.BinaryWriter BinW) {
			if (Str == null) {
				BinW.Write((byte)eWcGrGraphBinFileStringMarker.NullString);
			} else if (Str.Length == 0) {
				BinW.Write((byte)eWcGrGraphBinFileStringMarker.LegeString);
			} else {
				BinW.Write((byte)eWcGrGraphBinFileStringMarker.GevuldeString);
				// BinaryWriter.Write(string) adds its own length prefix, so the reader recovers
				// the text with ReadString after the marker byte.
				BinW.Write(Str);
			}
		}

		internal static string ReadStringOfNull(System.IO.BinaryReader BinR) {
			string Str;
			// The byte is cast to the enum without a range check; the default case catches every
			// value outside the three markers and reports the stream position just after the bad
			// byte.
			eWcGrGraphBinFileStringMarker strMarker = (eWcGrGraphBinFileStringMarker)BinR.ReadByte();
			switch (strMarker) {
			case eWcGrGraphBinFileStringMarker.NullString: Str = null; break;
			case eWcGrGraphBinFileStringMarker.LegeString: Str = ""; break;
			case eWcGrGraphBinFileStringMarker.GevuldeString: Str = BinR.ReadString(); break;
			default:
				throw new DhDbException("WG_GBC_T_RDSTRONLL_STRMRK", DhDbLogSeverity.Severe, string.Format("Foute stringmarker gelezen in BinaryReader: {0} op pos={1}",
					(byte)strMarker, BinR.BaseStream.Position), null);
			}
			return Str;
		}

	}

	// publieke class WcGrWarmCacheStatistiek
	public class WcGrWarmCacheStatistiek
	{
		public int MaxAantalRecords;
		public int AantalRecords;
		public ulong AantalRaak;
		public ulong AantalMis;
		public uint AantalVerwijderdWegensOverflow;
		public uint AantalVerwijderdNaClusterEvaluatie;
		public uint AantalVerwijderdWegensOpruimenNodeCache;

		/// <summary>
		/// Plain public fields copied from the cache; later cache activity does not change an
		/// existing instance.
		/// </summary>
		internal WcGrWarmCacheStatistiek(int MaxAantalRecords, int AantalRecords, ulong AantalRaak, ulong AantalMis,
				uint AantalVerwijderdWegensOverflow, uint AantalVerwijderdNaClusterEvaluatie,
				uint AantalVerwijderdWegensOpruimenNodeCache) {
			this.MaxAantalRecords = MaxAantalRecords;
			this.AantalRecords = AantalRecords;
			this.AantalRaak = AantalRaak;
			this.AantalMis = AantalMis;
			this.AantalVerwijderdWegensOverflow = AantalVerwijderdWegensOverflow;
			this.AantalVerwijderdNaClusterEvaluatie = AantalVerwijderdNaClusterEvaluatie;
			this.AantalVerwijderdWegensOpruimenNodeCache = AantalVerwijderdWegensOpruimenNodeCache;
		}
	}

	// interne class voor het bijhouden van detail-statistiek van warm cache per graphnode
	internal class WcGrNodeWarmCacheInfo
	{
		internal uint AantalRaak;
		internal uint AantalMis;
		internal ulong SollKc2Size;
		// constructor
		internal WcGrNodeWarmCacheInfo(ulong SollKc2Size) {
			this.SollKc2Size = SollKc2Size;
		}
		internal void Reset(ulong SollKc2Size) {
			// Clears both counters while replacing the size, so counting for the node restarts
			// from zero.
			this.AantalRaak = 0;
			this.AantalMis = 0;
			this.SollKc2Size = SollKc2Size;
		}
		internal string GeefSollKc2SizeStr() {
			// The three highest ulong values print as "?"; anything lower is formatted with group
			// separators, e.g. 1234567 becomes "1,234,567" in an English culture.
			return (SollKc2Size < ulong.MaxValue - 2) ? SollKc2Size.ToString("N0") : "?";
		}
	}

	// interne class WcGrNodeEvalKeyRecord, gemaakt voor het opzoeken van WcGrNodeEvalRecords: daar is de waarde mogelijk al aanwezig
	internal class WcGrNodeEvalKeyRecord : iWcGrNodeEvalRecord
	{
		internal readonly WcGrGraphNode Node;
		/// <summary>
		/// The array is not copied: on a miss the cache writes the result into its trailing bytes
		/// and the stored record keeps this same array, so the caller must not change it
		/// afterwards.
		/// </summary>
		internal readonly byte[] ByteRow; // laatste byte's zijn plaats voor resultaat
		internal readonly int HashCode;
		// constructor met parameters
		internal WcGrNodeEvalKeyRecord(WcGrGraphNode Node, byte[] ByteRow) {
			this.Node = Node;
			this.ByteRow = ByteRow;
			// The hash skips the trailing result bytes, so computing it before the result is
			// filled in gives the value the stored record will also report.
			this.HashCode = WcGrNodeEvalWarmCache.BerekenHashCodeGeneriek(Node, ByteRow);
		}
		// override-methoden op Object
		public override int GetHashCode() {
			return HashCode;
		}

		public override bool Equals(Object Obj) { //Let op: Object, niet object
			// Equality is only answered by delegating to a stored record; comparing with anything
			// else logs an assertion and returns false.
			if (Obj is WcGrNodeEvalRecord) {
				return ((WcGrNodeEvalRecord)Obj).Equals(this);
			} else {
				DhDbLog.LogAssert(false, "WG_WC_KR_EQUALS_RECRDTYP");
				return false;
			}
		} // Equals

		// internal-methoden
		// gebruikt vanuit HaalWarmCacheRecordOpVoorGebruik om het resultaat in de laatste byte's te zetten
		internal void ZetResultInByteRow(uint Getal, int AantalByte) {
			// Example: a row of length 5 with ResultAantalBytes 2 gives EersteIndex 3; writing
			// 0x0102 over 2 bytes sets ByteRow[3]=0x02 and ByteRow[4]=0x01, least significant byte
			// first.
			int EersteIndex = this.ByteRow.Length - Node.GraphNodeExtensie.ResultAantalBytes;
			ZetGetalInByteRow(Getal, EersteIndex, AantalByte);
		}
		// private methodes
		private void ZetGetalInByteRow(uint Getal, int EersteIndex, int AantalByte) {
			// Bits of Getal beyond AantalByte bytes are dropped without warning.
			for (int i = EersteIndex; i < EersteIndex + AantalByte; i++) {
				this.ByteRow[i] = (byte)Getal;
				Getal >>= 8;
			}
		}
	} // WcGrNodeEvalKeyRecord

	// interne class WcGrNodeEvalRecord, gemaakt in WcGrNodeEvalWarmCache.HaalWarmCacheRecordOpVoorGebruik
	// Bevat een verwijzing naar het QueueElement in de Fifo-queue van de warm cache
	internal class WcGrNodeEvalRecord : iWcGrNodeEvalRecord
	{
		private byte[] ByteRow; // laatste byte's zijn plaats voor resultaat
		/// <summary>
		/// Queue element of this record, used to requeue or unlink it without searching the FIFO.
		/// </summary>
		internal DhDbQueueElement QHoortBijWarmCacheFifo;
		internal WcGrGraphNode Node;
		private int HashCode;
		internal bool ClusterEvalInProgress; // true tijdens cluster-evaluatie, wordt teruggezet in RuimOpNaClusterEvaluatie
		internal WcGrNodeEvalRecord(WcGrNodeEvalKeyRecord NodeEvalKeyRecord, bool ClusterEvalInProgress) {
			this.Node = NodeEvalKeyRecord.Node;
			// Shares the key's array rather than copying it, including the result already written
			// into its trailing bytes.
			this.ByteRow = NodeEvalKeyRecord.ByteRow;
			this.HashCode = NodeEvalKeyRecord.HashCode;
			this.ClusterEvalInProgress = ClusterEvalInProgress;
		}
		// override-methoden op Object
		public override int GetHashCode() {
			return HashCode;
		}

		public override bool Equals(Object Obj) { //Let op: Object, niet object
			if (Obj is WcGrNodeEvalRecord) {
				WcGrNodeEvalRecord Ander = (WcGrNodeEvalRecord)Obj;
				if (this.Node != Ander.Node) {
					return false;
				}
				if (this.ByteRow.Length != Ander.ByteRow.Length) {
					return false;
				}
				// Node is compared by reference and only the leading input bytes are compared; the
				// trailing result bytes are ignored, matching BerekenHashCodeGeneriek.
				int AantalByteVoorResult = this.ByteRow.Length - Node.GraphNodeExtensie.ResultAantalBytes;
				for (int i = 0; i < AantalByteVoorResult; i++) {
					if (this.ByteRow[i] != Ander.ByteRow[i]) {
						return false;
					}
				}
				return true;
			} else if (Obj is WcGrNodeEvalKeyRecord) {
				// Same comparison against a lookup key, for when the dictionary is probed with a
				// WcGrNodeEvalKeyRecord.
				WcGrNodeEvalKeyRecord Ander = (WcGrNodeEvalKeyRecord)Obj;
				if (this.Node != Ander.Node) {
					return false;
				}
				if (this.ByteRow.Length != Ander.ByteRow.Length) {
					return false;
				}
				int AantalByteVoorResult = this.ByteRow.Length - Node.GraphNodeExtensie.ResultAantalBytes;
				for (int i = 0; i < AantalByteVoorResult; i++) {
					if (this.ByteRow[i] != Ander.ByteRow[i]) {
						return false;
					}
				}
				return true;
			} else {
				DhDbLog.LogAssert(false, "WG_WC_R_EQUALS_RECRDTYP");
				return false;
			}
		} // Equals

		// internal-methoden
		internal uint GeefValueTypeCacheResult() {
			int LaatsteIndex = this.ByteRow.Length - 1;
			return GeefGetalUitByteRow(LaatsteIndex, Node.GraphNodeExtensie.ResultAantalBytes);
		}
		// private methodes
		private uint GeefGetalUitByteRow(int LaatsteIndex, int AantalByte) {
			uint Getal = 0;
			// Reads from the last byte backwards, so the last byte ends up most significant:
			// ByteRow[3]=0x02 and ByteRow[4]=0x01 give 0x0102, the inverse of ZetResultInByteRow.
			for (int i = LaatsteIndex; i > LaatsteIndex - AantalByte; i--) {
				Getal <<= 8;
				Getal += this.ByteRow[i];
			}
			return Getal;
		}
	} // WcGrNodeEvalRecord

	// Interne class WcGrNodeEvalWarmCache
	// bevat Dictionary van:
	//  - key: WcGrNodeEvalKeyRecord of WcGrNodeEvalRecord (node + ByteRow)
	//  - value: WcGrNodeEvalRecord dat het resultaat als laatste byte's van de ByteRow bevat
	internal class WcGrNodeEvalWarmCache
	{
		private readonly object LOCK_OBJECT = new object();

		/// <summary>
		/// Head element of the queue: Next is the oldest record, Prev the newest, and loops end
		/// when they reach the head again.
		/// </summary>
		private DhDbQueueElement QOmvatNodeEvalRecordFifo; // QHead
		private Dictionary<iWcGrNodeEvalRecord, WcGrNodeEvalRecord> DHash; // GetHashCode en Equals worden in WcGrNodeEvalRecords gedefinieerd

		/// <summary>
		/// Target number of records: non-cluster misses evict down to it at once, while cluster
		/// evaluations may exceed it until RuimOpNaClusterEvaluatie.
		/// </summary>
		private int MAX_LENGTE_EVAL_NODE_WARM_CACHE;

		private ulong mAantalRaak;
		private ulong mAantalMis;
		private uint mAantalVerwijderdWegensOverflow;
		private uint mAantalVerwijderdNaClusterEvaluatie;
		private uint mAantalVerwijderdWegensOpruimenNodeCache;
		private readonly WcGrGraph Graph; // immutable

		internal WcGrNodeEvalWarmCache(WcGrGraph Graph) {
			this.Graph = Graph;
			this.MAX_LENGTE_EVAL_NODE_WARM_CACHE = 0;
			this.QOmvatNodeEvalRecordFifo = DhDbQueueElement.MaakQHead(this); // objectparameter hoeft niets te hebben behalve != null
			// Capacity leaves room for the one extra record that exists between Add and the
			// eviction that follows it.
			this.DHash = new Dictionary<iWcGrNodeEvalRecord, WcGrNodeEvalRecord>(MAX_LENGTE_EVAL_NODE_WARM_CACHE + 1);
		}
		// globale wereld functionaliteit
		internal static int BerekenHashCodeGeneriek(WcGrGraphNode Node, byte[] ByteRow) {
			// ResultAantalBytes here holds the number of leading input bytes to hash, the row
			// length minus the result bytes; a null ByteRow hashes only the node id.
			int ResultAantalBytes = (ByteRow == null) ? 0 : ByteRow.Length - Node.GraphNodeExtensie.ResultAantalBytes;
			// 32-bit Jenkins hash function (https://en.wikipedia.org/wiki/Jenkins_hash_function)
			uint Getal = 0;
			// The node id is fed in as four bytes, low byte first, before the input bytes, each
			// step using the same add-shift-xor mixing.
			uint Node32bit = (uint)Node.GraphElementId;
			for (int V = 0; V < 4; V++) {
				byte Knoop8bit = (byte)Node32bit;
				Node32bit >>= 8;
				Getal += Knoop8bit;
				Getal += (Getal << 10);
				Getal ^= (Getal >> 6);
			}
			for (int V = 0; V < ResultAantalBytes; V++) {
				Getal += ByteRow[V];
				Getal += (Getal << 10);
				Getal ^= (Getal >> 6);
			}
			// Final mixing, applied once after all bytes.
			Getal += (Getal << 3);
			Getal ^= (Getal >> 11);
			Getal += (Getal << 15);
			return (int)Getal; // Let op: er mag negatief resultaat uitkomen
		}

		internal void RuimOpNaClusterEvaluatie() {
			lock (LOCK_OBJECT) {
				// bij overflow de oudste records verwijderen
				if (DHash.Count > MAX_LENGTE_EVAL_NODE_WARM_CACHE) {
					// Walks from the oldest record, removing each from the dictionary only, until
					// the count is back at the maximum; with a maximum of 3 and 5 records the two
					// oldest go and QUitDHash ends on the third oldest.
					DhDbQueueElement QUitDHash = QOmvatNodeEvalRecordFifo.Next;
					while (QUitDHash != QUitDHash.QHead) {
						WcGrNodeEvalRecord Record = (WcGrNodeEvalRecord)QUitDHash.Data;
						DHash.Remove(Record);
						mAantalVerwijderdNaClusterEvaluatie++;
						QUitDHash = QUitDHash.Next;
						if (DHash.Count == MAX_LENGTE_EVAL_NODE_WARM_CACHE) {
							break;
						}
					}
					// Relinks the head to the first kept element, cutting all removed queue
					// elements out in one step.
					QOmvatNodeEvalRecordFifo.Next = QUitDHash;
					QUitDHash.Prev = QOmvatNodeEvalRecordFifo;
					DhDbLog.LogAssert(DHash.Count == MAX_LENGTE_EVAL_NODE_WARM_CACHE, "WG_WC_WC_RMOPNCLSE_COUNTERR");
				}
				// vanaf het einde van de queue de cluster-markering terugzetten
				for (DhDbQueueElement Q = QOmvatNodeEvalRecordFifo.Prev; Q != Q.QHead; Q = Q.Prev) {
					// Starting from the newest record, clears the cluster flag on the trailing run
					// of flagged records and stops at the first unflagged one.
					WcGrNodeEvalRecord Record = (WcGrNodeEvalRecord)Q.Data;
					if (!Record.ClusterEvalInProgress) {
						break;
					}
					Record.ClusterEvalInProgress = false;
				}
			} // lock
		} // RuimOpNaClusterEvaluatie

		internal WcGrNodeEvalRecord HaalWarmCacheRecordOpVoorGebruik(WcGrNodeEvalKeyRecord NodeEvalKeyRecord, List<WcGrNodeInputWaarde> OuderNodeWaarden, byte Typologie) {
			// only cache results to prevent double evaluation
			lock (LOCK_OBJECT) {
				// A node with a ZitInCluster value counts as a cluster evaluation: its new records
				// are flagged and overflow eviction is postponed to RuimOpNaClusterEvaluatie.
				bool ClusterEvaluator = NodeEvalKeyRecord.Node.ZitInCluster != null;
				WcGrNodeEvalRecord Record;
				if (DHash.TryGetValue(NodeEvalKeyRecord, out Record)) {
					mAantalRaak++;
					DhDbQueueElement RecordInQ = Record.QHoortBijWarmCacheFifo;
					// Unflagged hits are passed to VoegOpnieuwAanQToe and, during a cluster
					// evaluation, flagged; a record already flagged is left where it is.
					if (!Record.ClusterEvalInProgress) {
						QOmvatNodeEvalRecordFifo.VoegOpnieuwAanQToe(RecordInQ);
						if (ClusterEvaluator) {
							Record.ClusterEvalInProgress = true;
						}
					}
				} else {
					mAantalMis++;
					// Evaluation runs while the lock is held, so other callers of this cache wait
					// for it.
					uint Result = Graph.EvalueerNodeViaApplicatieLaag(NodeEvalKeyRecord.Node, OuderNodeWaarden, Typologie);
					// Writes into the caller's array; the hash computed in the key's constructor
					// is unaffected because it skips these bytes.
					NodeEvalKeyRecord.ZetResultInByteRow(Result, NodeEvalKeyRecord.Node.GraphNodeExtensie.ResultAantalBytes);
					Record = new WcGrNodeEvalRecord(NodeEvalKeyRecord, ClusterEvaluator);
					DHash.Add(Record, Record);
					Record.QHoortBijWarmCacheFifo = QOmvatNodeEvalRecordFifo.VoegAanQToe(Record);
					// Evicts only the oldest record; the assertion expects this to bring the count
					// back to the maximum, which holds when the count was at most the maximum
					// before this miss.
					if (!ClusterEvaluator && DHash.Count > MAX_LENGTE_EVAL_NODE_WARM_CACHE) {
						DhDbQueueElement QUitDHash = QOmvatNodeEvalRecordFifo.Next;
						WcGrNodeEvalRecord Record2 = (WcGrNodeEvalRecord)QUitDHash.Data;
						DHash.Remove(Record2);
						mAantalVerwijderdWegensOverflow++;
						QUitDHash.VerwijderUitQ();
						DhDbLog.LogAssert(DHash.Count == MAX_LENGTE_EVAL_NODE_WARM_CACHE, "WG_WC_WC_HWCROVG_DHASHCNT");
					} // overflow verwijderen
				}
				return Record;
			} // lock
		} // HaalWarmCacheRecordOpVoorGebruik
		// verwijder alle WarmCache-Records van deze Node
		internal void VerwijderRecordsVanNodeUitWarmCache(WcGrGraphNode Node) {
			lock (LOCK_OBJECT) {
				// Scans the whole queue because the dictionary cannot be searched by node;
				// VerwijderUitQEnStapVerder's return value becomes the next element to check, so
				// the scan continues without skipping.
				DhDbQueueElement Q = QOmvatNodeEvalRecordFifo.Next;
				while (Q != Q.QHead) {
					WcGrNodeEvalRecord Record = (WcGrNodeEvalRecord)Q.Data;
					if (Record.Node == Node) {
						Q = Q.VerwijderUitQEnStapVerder();
						DHash.Remove(Record);
						mAantalVerwijderdWegensOpruimenNodeCache++;
					} else {
						Q = Q.Next;
					}
				}
			} // lock
		}

		// interne methode ControleerConsistentieWarmCache
		internal void ControleerConsistentieWarmCache(ref int AantError) {
			lock (LOCK_OBJECT) {
				// The per-record check runs only when queue and dictionary hold the same number of
				// records; AantError grows by whatever LogCheckConditie returns for each check.
				bool OK = DhDbQueueElement.TelAantalQItemsInQueue(QOmvatNodeEvalRecordFifo) == DHash.Count;
				AantError += DhDbLog.LogCheckConditie(OK, "WG_WC_WC_CONTRWC_NEVALREC");
				if (OK) {
					for (DhDbQueueElement Q = QOmvatNodeEvalRecordFifo.Next; Q != Q.QHead; Q = Q.Next) {
						WcGrNodeEvalRecord r1 = (WcGrNodeEvalRecord)Q.Data;
						WcGrNodeEvalRecord r2;
						OK = DHash.TryGetValue(r1, out r2);
						AantError += DhDbLog.LogCheckConditie(OK, "WG_WC_WC_CONTRWC_EVLRCLOST");
						if (OK) {
							// The dictionary must map a record to the very instance held by its
							// queue element, since a hit hands that dictionary value to the
							// caller.
							AantError += DhDbLog.LogCheckConditie(r1 == r2, "WG_WC_WC_CONTRWC_EVLRCADRS");
						}
					}
				}
			}
		}

		// interne properties
		internal int Count { // DHash.Count gaat altijd mee met aantal queueelementen
			get { lock (LOCK_OBJECT) { return DHash.Count; } } }

		/// <summary>
		/// Each counter is read under its own lock, so reading several separately can mix moments;
		/// GeefWarmCacheStatistiek reads them all under one lock.
		/// </summary>
		internal ulong AantalRaak { get { lock (LOCK_OBJECT) { return mAantalRaak; } } }
		internal ulong AantalMis { get { lock (LOCK_OBJECT) { return mAantalMis; } } }
		internal uint AantalVerwijderdWegensOverflow { get { lock (LOCK_OBJECT) { return mAantalVerwijderdWegensOverflow; } } }
		internal uint AantalVerwijderdNaClusterEvaluatie { get { lock (LOCK_OBJECT) { return mAantalVerwijderdNaClusterEvaluatie; } } }
		internal uint AantalVerwijderdWegensOpruimenNodeCache { get { lock (LOCK_OBJECT) { return mAantalVerwijderdWegensOpruimenNodeCache; } } }

		internal WcGrWarmCacheStatistiek GeefWarmCacheStatistiek() {
			lock (LOCK_OBJECT) {
				return new WcGrWarmCacheStatistiek(MAX_LENGTE_EVAL_NODE_WARM_CACHE, DHash.Count, mAantalRaak, mAantalMis, mAantalVerwijderdWegensOverflow, mAantalVerwijderdNaClusterEvaluatie, mAantalVerwijderdWegensOpruimenNodeCache);
			}
		}

	} // WcGrNodeEvalWarmCache

} // namespace ElriTra
