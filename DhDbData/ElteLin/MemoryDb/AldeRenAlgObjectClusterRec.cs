///////////////////////////////////////////////////////////////////
// Dit bestand bevat de declaratie van het AlgObjectCluster Rec object, dat
//  het record object vormt om een geinitialiseerd in-memory database object op te slaan.
// Tevens zijn hier de methodes t.b.v. het streamen opgenomen.
///////////////////////////////////////////////////////////////////
using System;
using System.IO;

using DorviNo;

namespace DhDbData.MemoryDb
{
	/// <summary>
	/// In-memory AlgObjectCluster.
	/// </summary>
	/// <remarks>
	/// AlgObjectClusters worden in de MemoryDb altijd gesorteerd opgeslagen.
	/// </remarks>
	internal class AldeRenAlgObjectClusterRec
	{

		#region Velden

		/// <summary>
		/// Key of the cluster: the constructors fill it first, BinWrite writes it first, and
		/// CompareAocs orders records by it.
		/// </summary>
		internal Guid									Id;
		internal string								Naam;
		internal DhDbAlgObjectClusterType		AlgObjectClusterType;

		/// <summary>
		/// Queueitem in AldeRenAlgObjectClusterTypeRec.QHoortBijAlgObjectClusterType.
		/// </summary>
		internal DhDbQueueItem						QHoortBijAlgObjectClusterType;

		/// <summary>
		/// Head van relaties t.o.v. AlgObjects.
		/// </summary>
		internal DhDbQueueItem						QOmvatAlgObjectClusterRelaties;

		#endregion

		#region Ctr

		/// <summary>
		/// Nieuwe AlgObjectCluster van een gegeven reeks velden.
		/// </summary>
		/// <param name="Velden">Velden uit Record.</param>
		/// <param name="AlgObjectClusterSet">Hoortbij Aoc.</param>
		internal AldeRenAlgObjectClusterRec(
			object[]							Velden,
			DhDbAlgObjectClusterSet			AlgObjectClusterSet,
			DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort
			)
		{
			// Any failure while converting the fields or linking the record is rethrown as a fatal
			// DhDbException, with the Id as far as it had been read.
			try
			{
				Id								= DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
				Naam							= DhDbDataManager.GeefStringVeldWaarde(Velden[1],  false);
				AlgObjectClusterType		= (DhDbAlgObjectClusterType)DhDbDataManager.GeefByteVeldWaarde(Velden[2], DbSoort);
				// The type is set before the record joins the type set's queue. Wijzig removes the
				// record and adds it again when the type changes, so the queue it sits in follows
				// the type.
				QHoortBijAlgObjectClusterType = AlgObjectClusterSet.AlgObjectClusterTypeSet.VoegToeAlgObjectClusterRec(this);
				// Empty head for this cluster's relation records; the relation constructors hang
				// their queue items onto it.
				QOmvatAlgObjectClusterRelaties = DhDbQueueItem.MaakQHead(this);
			}
			catch (Exception Exc)
			{
				throw new DhDbException("MDBAOCRC_CTR1_CTRERR", DhDbLogSeverity.DhFatal,
						"Aanmaken AlgObjectCluster faalt: [" + Id.ToString() + "]", Exc);
			}
		}

		/// <summary>
		/// Nieuwe AlgObjectCluster van een gegeven reeks velden.
		/// </summary>
		/// <param name="BinR">BinR</param>
		/// <param name="NaarMemDb"></param>
		/// <param name="DFileRecKop">Kop van delta-file-portie m.b.t. dit record.</param>
		/// <param name="MemDbpManager">Hoortbij Aoc.</param>
		internal AldeRenAlgObjectClusterRec(BinaryReader BinR, bool NaarMemDb,
			DhDbBinDeltaFileRecordKop DFileRecKop,
			DhDbMemDbpManager MemDbpManager)
		{
			// With a delta-file header, the Id was already read into that header, so it is not
			// read from the stream again.
			if (DFileRecKop == null)
				Id							= DhDbFiler.BinFileReadGuidFlat(BinR);
			else
				Id							= DFileRecKop.AlgObjectClusterId;
			Naam							= DhDbFiler.BinFileReadStringMarked(BinR, false);
			AlgObjectClusterType		= (DhDbAlgObjectClusterType)BinR.ReadByte();
			QOmvatAlgObjectClusterRelaties	= DhDbQueueItem.MaakQHead(this);
			// When not loading into the memory database, the record is not linked to the type set,
			// and QHoortBijAlgObjectClusterType stays null.
			if (NaarMemDb)
				QHoortBijAlgObjectClusterType
										= MemDbpManager.AlgObjectClusterSet.AlgObjectClusterTypeSet.VoegToeAlgObjectClusterRec(this);
			// Reads a count followed by that many relations, appended in stream order. Only with
			// NaarMemDb are they also put in the relation hash and linked to their AlgObject.
			MemDbpManager.AlgObjectClusterRelatieSet.BinRead(BinR, this, NaarMemDb);
		}

		/// <summary>
		/// Nieuwe AlgObjectCluster van een van de boven-liggende structuren.
		/// </summary>
		/// <param name="AlgObjClus">AldeRenAlgObjectCluster</param>
		/// <param name="AlgObjectClusterSet">AlgObjectClusterSet</param>
		internal AldeRenAlgObjectClusterRec(AldeRenAlgObjectCluster AlgObjClus,
			DhDbAlgObjectClusterSet AlgObjectClusterSet)
		{
			Id					= AlgObjClus.Id;
			Naam				= AlgObjClus.Naam;
			AlgObjectClusterType			= AlgObjClus.AlgObjectClusterType;
			QHoortBijAlgObjectClusterType = AlgObjectClusterSet.AlgObjectClusterTypeSet.VoegToeAlgObjectClusterRec(this);
			QOmvatAlgObjectClusterRelaties	= DhDbQueueItem.MaakQHead(this);
		}

		#endregion

		#region Methods (intern)

		/// <summary>
		/// Unlinks the record only from its type queue; the relation queue is left as it is.
		/// </summary>
		internal void Verwijder()
		{
			QHoortBijAlgObjectClusterType.VerwijderUitQ();
		}

		internal void Wijzig(AldeRenAlgObjectCluster AlgObjClus,
			DhDbAlgObjectClusterSet AlgObjectClusterSet)
		{
			Naam				= AlgObjClus.Naam;

			// Only a type change moves the record to another queue; a new name is simply
			// overwritten.
			if (AlgObjectClusterType != AlgObjClus.AlgObjectClusterType)
			{
				QHoortBijAlgObjectClusterType.VerwijderUitQ();
				AlgObjectClusterType = AlgObjClus.AlgObjectClusterType;
				QHoortBijAlgObjectClusterType = AlgObjectClusterSet.AlgObjectClusterTypeSet.VoegToeAlgObjectClusterRec(this);
			}
		}

		/// <summary>
		/// For any action other than Opsomming, a table byte and an action byte come first, then
		/// the Id. Wijzig writes the name marked against DefaultRec plus the type. Verwijder writes
		/// nothing more. Other actions write the whole record plus its relations. Each call
		/// increments the cluster counter.
		/// </summary>
		internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie,
				AldeRenAlgObjectClusterRec DefaultRec, DhDbMemDbpManager MemDbpManager)
		{
			if (Actie != DhDbBinFileActie.Opsomming)
			{
				BinW.Write((byte)DhDbMemDbpTabellen.AlgObjectCluster);
				BinW.Write((byte)Actie);
			}
			DhDbFiler.BinFileWriteGuidFlat(BinW, Id);
			if (Actie == DhDbBinFileActie.Wijzig)
			{
				DhDbFiler.BinFileWriteStringMarked(BinW, Naam, DefaultRec.Naam, true);
				BinW.Write((byte)AlgObjectClusterType);
			}
			else if (Actie != DhDbBinFileActie.Verwijder)
			{
				DhDbFiler.BinFileWriteStringMarked(BinW, Naam, false);
				BinW.Write((byte)AlgObjectClusterType);
				// The count goes before the items because BinRead reads the count first.
				uint AantAlgObjectClusterRelaties = DhDbQueueItem.TelAantalQItemsInQueue(
						QOmvatAlgObjectClusterRelaties);
				DhDbFiler.BinFileWriteAantal(BinW, AantAlgObjectClusterRelaties);
				DhDbQueueItem Q = QOmvatAlgObjectClusterRelaties;
				for (uint ii = 0; ii < AantAlgObjectClusterRelaties; ii++)
				{
					// The head is a sentinel, so the loop steps forward before taking Data and the
					// head itself is never written.
					Q = Q.Next;
					AldeRenAlgObjectClusterRelatieRec AlgObjClusRelRec = (AldeRenAlgObjectClusterRelatieRec)Q.Data;
					AlgObjClusRelRec.BinWrite(BinW, DhDbBinFileActie.Opsomming, MemDbpManager);
				}
			}
			MemDbpManager.OutputBinFileBoekhouding.NAlgObjClusters++;
		}

		internal void BinWriteVerschillen(BinaryWriter BinW,
			AldeRenAlgObjectClusterRec DefaultRec, DhDbMemDbpManager MemDbpManager)
		{
			// DefaultRec holds the earlier state. A Wijzig record is written only when the name or
			// type differs, but the relations are compared regardless.
			if (AlgObjectClusterType != DefaultRec.AlgObjectClusterType ||
					Naam != DefaultRec.Naam)
			{
				BinWrite(BinW, DhDbBinFileActie.Wijzig, DefaultRec, MemDbpManager);
			}

			BinWriteVerschillenAlgObjectClusterRelaties(BinW, DefaultRec, MemDbpManager);
		}

		/// <summary>
		/// Merges two relation queues, both expected to be sorted ascending on AlgObjectId, keeping
		/// one pending record per side. Example with old {A,C} and new {B,C}: A&lt;B writes
		/// Verwijder A; next, B&lt;C writes VoegToe B; then C equals C and both are consumed;
		/// finally both sides are empty and the loop ends.
		/// </summary>
		private void BinWriteVerschillenAlgObjectClusterRelaties(BinaryWriter BinW,
				AldeRenAlgObjectClusterRec OldRec, DhDbMemDbpManager MemDbpManager)
		{
			DhDbQueueItem OldQ = OldRec.QOmvatAlgObjectClusterRelaties;
			DhDbQueueItem NewQ = QOmvatAlgObjectClusterRelaties;
			DhDbQueueItem OldQI = OldQ.Next;
			DhDbQueueItem NewQI = NewQ.Next;
			AldeRenAlgObjectClusterRelatieRec OldRec1 = null;
			AldeRenAlgObjectClusterRelatieRec NewRec1 = null;
			bool Notdone = true;
			do
			{
				bool DelOld = false;
				bool NewAdd = false;
				if (OldRec1 == null && OldQI != OldQ)
				{
					OldRec1 = (AldeRenAlgObjectClusterRelatieRec)OldQI.Data;
					OldQI = OldQI.Next;
				}
				if (NewRec1 == null && NewQI != NewQ)
				{
					NewRec1 = (AldeRenAlgObjectClusterRelatieRec)NewQI.Data;
					NewQI = NewQI.Next;
				}
				if (OldRec1 != null && NewRec1 != null)
				{
					// Both queues belong to the same cluster, so the cluster Ids must match.
					DhDbLog.LogAssert(OldRec1.AlgObjectClusterId == NewRec1.AlgObjectClusterId,
							"MDBAOCLUSRC_BWVAOCR_AOCIDERR");
					int Cmp = OldRec1.AlgObjectId.CompareTo(NewRec1.AlgObjectId);
					if (Cmp < 0)
						DelOld = true;
					else if (Cmp > 0)
						NewAdd = true;
					else
					{
						OldRec1 = null;
						NewRec1 = null;
					}
				}
				else if (OldRec1 != null)
				{
					DelOld = true;
				}
				else if (NewRec1 != null)
				{
					NewAdd = true;
				}
				else
				{
					Notdone = false;
				}
				if (DelOld)
				{
					OldRec1.BinWrite(BinW, DhDbBinFileActie.Verwijder, MemDbpManager);
					OldRec1 = null;
				}
				else if (NewAdd)
				{
					NewRec1.BinWrite(BinW, DhDbBinFileActie.VoegToe, MemDbpManager);
					NewRec1 = null;
				}
			}
			while (Notdone);
		}

		/// <summary>
		/// Counterpart of BinWriteVerschillen. A header for the cluster table must be a Wijzig; its
		/// name and type are applied, and then the relation changes are merged into this cluster's
		/// queue.
		/// </summary>
		internal void BinVerwerkVerschilFile(BinaryReader BinR,
			DhDbBinDeltaFileRecordKop DFileRecKop,
			AldeRenAlgObjectClusterRelatieSet AlgObjectClusterRelatieSet)
		{
			if (DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectCluster)
			{
				DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig,
						"MDBAOCLUSRC_BVVF_ACTERR");
				DhDbFiler.BinFileReadStringMarked(BinR, ref Naam, true);
				AlgObjectClusterType			= (DhDbAlgObjectClusterType)BinR.ReadByte();
				// The next header is read here so that the relation set gets the header following
				// this record; it checks that header's table and cluster Id.
				DFileRecKop.Read(BinR);
			}
			AlgObjectClusterRelatieSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this);
		}

		internal static int CompareAocs(AldeRenAlgObjectClusterRec Aoc1, AldeRenAlgObjectClusterRec Aoc2)
		{
			// Compares on Id alone, so records with equal Ids are treated as equal.
			return Aoc1.Id.CompareTo(Aoc2.Id);
		}

		#endregion
	}
}
