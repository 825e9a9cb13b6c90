/*
 * Keeps the in-memory records that link a parent object to one of its build-up items, keyed by the
 * pair of ids. A record is built from a database row, from a delta-file stream or from a relation
 * object. Each path sets the ids, a sequence byte and a flag byte, links the record into its
 * parent's queue and gives it its own queue head for sub-relations. The database-row and
 * relation-object paths also cache the key hash and link the record into its item's queue; the
 * stream path does so only when NaarMemDb is set. BinWrite and the diff methods write the record
 * and its sub-relations to a binary stream, and BinVerwerkVerschilFile applies a change read back
 * from one. The marking members work against a Mark property that always reads zero and ignores
 * writes.
 */
namespace DhDbData.MemoryDb
{
	using DorviNo;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// Equality compares both ids, while the hash is cached in HashCode, so code that changes an id
	/// directly must also recompute HashCode, as Vul does.
	/// </summary>
	internal class DhDbOpbouwItemRelatieKeyRec
	{
		internal System.Guid	BovenObjectId;
		internal System.Guid	OpbouwItemId;
		internal int			HashCode;

		internal DhDbOpbouwItemRelatieKeyRec(System.Guid BovenObjectId, System.Guid OpbouwItemId)
		{
			this.BovenObjectId	= BovenObjectId;
			this.OpbouwItemId	= OpbouwItemId;
			// XOR of the two Guid hashes; swapping the two ids gives the same hash, but Equals
			// still tells them apart.
			this.HashCode		= BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode();
		}

		/// <summary>
		/// Leaves the ids and HashCode at their defaults until Vul fills them.
		/// </summary>
		internal DhDbOpbouwItemRelatieKeyRec()
		{
		}

		public override int GetHashCode()
		{
			return HashCode;
		}

		public override bool Equals(object obj)
		{
			return obj is DhDbOpbouwItemRelatieKeyRec RecRef &&	BovenObjectId.Equals(RecRef.BovenObjectId) && OpbouwItemId.Equals(RecRef.OpbouwItemId);
		}

		/// <summary>
		/// Refills an existing key in place and recomputes the hash, so one instance can be reused
		/// for other id pairs.
		/// </summary>
		internal void	Vul(System.Guid BovenObjectId, System.Guid OpbouwItemId)
		{
			this.BovenObjectId	= BovenObjectId;
			this.OpbouwItemId	= OpbouwItemId;
			this.HashCode		= BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode();
		}
	}

	internal class DhDbOpbouwItemRelatieRec : DhDbOpbouwItemRelatieKeyRec
	{
		internal byte					PresentatieVolgnummer;	// Relevant in BOItem-BrowseManagers.
		/// <summary>
		/// Holds 255 until a constructor runs; each constructor overwrites it from its source.
		/// </summary>
		internal byte					OirVlaggen			= 255;
		internal DhDbQueueItem			QHoortBijBovenObject;	// Geheel...
		internal DhDbQueueItem			QHoortBijItem;			// ...//...
		internal DhDbQueueItem			QOmvatOpbouwRelaties;	// ...zelfstandig.

		// Opbouwitem relatie-instantie die aanwezig is in database.
		internal DhDbOpbouwItemRelatieRec(object[] Velden, DhDbMemDbpManager MemDbpManager, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
		{
			// Velden holds the row columns in a fixed order: parent id, item id, sequence number,
			// then four boolean flags.
			BovenObjectId				= DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
			OpbouwItemId				= DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);

			// In a multi-partition database the stored values are translated through GetIdAdhvTid
			// of the object set and the item set before use.
			if (MemDbpManager.IsMultiPartitieDb)
			{
				this.BovenObjectId		= MemDbpManager.AlgObjectSet.GetIdAdhvTid(this.BovenObjectId);
				this.OpbouwItemId		= MemDbpManager.ItemSet.GetIdAdhvTid(this.OpbouwItemId);
			}

			PresentatieVolgnummer		= DhDbDataManager.GeefByteVeldWaarde(Velden[2],	DbSoort);

			// The four booleans pack into bits 1, 2, 4 and 8; for example true, false, true, false
			// gives 1 | 4 = 5.
			OirVlaggen					= 0;
			if (DhDbDataManager.GeefBoolVeldWaarde(Velden[3],	DbSoort))	OirVlaggen |= 1;
			if (DhDbDataManager.GeefBoolVeldWaarde(Velden[4],	DbSoort))	OirVlaggen |= 2;
			if (DhDbDataManager.GeefBoolVeldWaarde(Velden[5],	DbSoort))	OirVlaggen |= 4;
			if (DhDbDataManager.GeefBoolVeldWaarde(Velden[6],	DbSoort))	OirVlaggen |= 8;

			// Computed after the id translation, so the hash matches the ids actually kept in the
			// record.
			HashCode					= this.BovenObjectId.GetHashCode() ^ this.OpbouwItemId.GetHashCode();
			QHoortBijBovenObject		= MemDbpManager.AlgObjectSet.VoegToeOpbouwItemRelatieRec(this);
			QHoortBijItem				= MemDbpManager.ItemSet.	 VoegToeOpbouwItemRelatieRec(this);
			QOmvatOpbouwRelaties		= DhDbQueueItem.MaakQHead(this);
		}

		// Opbouwitem relatie-instantie uit delta-file.
		internal DhDbOpbouwItemRelatieRec(BinaryReader BinR, DhDbAlgObjectRec AoRec, bool NaarMemDb, DhDbBinDeltaFileRecordKop DFileRecKop, DhDbMemDbpManager MemDbpManager)
		{
			// Without a record header, the parent comes from AoRec and the item id is read from
			// the stream; with a header, both ids come from the header.
			if (DFileRecKop == null)
			{
				BovenObjectId	= AoRec.Id;
				OpbouwItemId	= DhDbFiler.BinFileReadGuidFlat(BinR);
			}
			else
			{
				BovenObjectId	= DFileRecKop.AlgObjectId1;
				OpbouwItemId	= DFileRecKop.ItemId1;
			}

			// Two bytes follow in the stream, sequence number then flags, in the order BinWrite
			// writes them.
			PresentatieVolgnummer = BinR.ReadByte();
			OirVlaggen			  = BinR.ReadByte();

			if (AoRec != null)
			{
				// The parent's queue is created only when its first relation arrives; Verwijder
				// sets it back to null once it is empty.
				if (AoRec.QOmvatOpbouwItemRelaties == null)
					AoRec.QOmvatOpbouwItemRelaties = DhDbQueueItem.MaakQHead(AoRec);
				QHoortBijBovenObject = AoRec.QOmvatOpbouwItemRelaties.VoegAanQToe(this);
			}

			QOmvatOpbouwRelaties	= DhDbQueueItem.MaakQHead(this);

			// Only records bound for the memory database get a hash and a link in the item queue;
			// otherwise HashCode stays zero and QHoortBijItem stays null.
			if (NaarMemDb)
			{
				HashCode			= BovenObjectId.GetHashCode() ^ OpbouwItemId.GetHashCode();
				QHoortBijItem		= MemDbpManager.ItemSet.VoegToeOpbouwItemRelatieRec(this);
			}

			// Reads the sub-relations that follow in the stream, so it must come after the two
			// bytes above.
			MemDbpManager.OpbouwRelatieSet.BinRead(BinR, this, NaarMemDb);
		}

		// Opbouw-opbouw relatie-instantie uit XRefObj-Array.
		internal DhDbOpbouwItemRelatieRec(DhDbOpbouwItemRelatie OpbItmRel, DhDbMemDbpManager MemDbpManager)
		{
			// Copies the values from the relation object and links the record the same way as the
			// database constructor, without id translation.
			this.BovenObjectId			= OpbItmRel.BovenObjectId;
			this.OpbouwItemId			= OpbItmRel.OpbouwItemId;
			this.PresentatieVolgnummer	= OpbItmRel.PresentatieVolgnummer;
			this.OirVlaggen				= OpbItmRel.OirVlaggen;
			this.HashCode				= this.BovenObjectId.GetHashCode() ^ this.OpbouwItemId.GetHashCode();
			QHoortBijBovenObject		= MemDbpManager.AlgObjectSet.VoegToeOpbouwItemRelatieRec(this);
			QHoortBijItem				= MemDbpManager.ItemSet.	 VoegToeOpbouwItemRelatieRec(this);
			QOmvatOpbouwRelaties		= DhDbQueueItem.MaakQHead(this);
		}

		internal void	Verwijder()
		{
			// The parent is fetched through the queue head before this record is unlinked from
			// that queue.
			DhDbAlgObjectRec	AoRec	= (DhDbAlgObjectRec)QHoortBijBovenObject.QHead.Data;
			QHoortBijBovenObject.VerwijderUitQ();

			DhDbItemRec	ItemRec	= (DhDbItemRec)QHoortBijItem.QHead.Data;				// Kan niet null zijn.
			DhDbLog.LogAssert(ItemRec.ItemType == DhDbItemType.Opbouw || ItemRec.ItemType == DhDbItemType.VrijeRelatie, "MDBOIRRC_VERWYD_ITEMTP");

			// If the item names this record as its container relation, that link is cleared so the
			// item does not point to a removed record.
			if (ItemRec.ItemContainerOpbouwItemRelatie == this)
			{
				ItemRec.ItemContainerOpbouwItemRelatie = null;
			}
			QHoortBijItem.VerwijderUitQ();

			// Drops the parent's queue once its last relation is gone, matching its lazy creation
			// in the delta constructor.
			if (AoRec.QOmvatOpbouwItemRelaties.IsQHeadLeeg()) AoRec.QOmvatOpbouwItemRelaties = null;
		}

		internal void	Wijzig(DhDbOpbouwItemRelatie OpbItmRel)
		{
			PresentatieVolgnummer	= OpbItmRel.PresentatieVolgnummer;
			OirVlaggen				= OpbItmRel.OirVlaggen;
		}

		internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie, DhDbOpbouwItemRelatieRec DefaultRec, DhDbMemDbpManager MemDbpManager)
		{
			// Every action except Opsomming starts with a table byte, an action byte and the
			// parent id. The item id is always written. Wijzig then adds the two bytes, and
			// Verwijder adds nothing more. Any other action adds the two bytes, a count and each
			// sub-relation written as Opsomming.
			if (Actie != DhDbBinFileActie.Opsomming)
			{
				BinW.Write((byte)DhDbMemDbpTabellen.OpbouwItemRelatie);
				BinW.Write((byte)Actie);
				
				DhDbFiler.BinFileWriteGuidFlat(BinW, BovenObjectId);
			}

			DhDbFiler.BinFileWriteGuidFlat(BinW, OpbouwItemId);

			if (Actie == DhDbBinFileActie.Wijzig)
			{
				BinW.Write(PresentatieVolgnummer);
				BinW.Write(OirVlaggen);
			}
			else if (Actie != DhDbBinFileActie.Verwijder)
			{
				BinW.Write(PresentatieVolgnummer);
				BinW.Write(OirVlaggen);

				// The queue is circular with the head as sentinel, so stepping Next from the head
				// NAntRecs times visits each sub-relation once.
				uint	NAntRecs = DhDbQueueItem.TelAantalQItemsInQueue(QOmvatOpbouwRelaties);
				DhDbFiler.BinFileWriteAantal(BinW, NAntRecs);

				var	QItem = QOmvatOpbouwRelaties;
				for (int i = 0; i < NAntRecs; i++)
				{
					QItem = QItem.Next;
					((AldeRenOpbouwRelatieRec)QItem.Data).BinWrite(BinW, DhDbBinFileActie.Opsomming,	null, MemDbpManager);
				}
			}

			// Counted for every action, including Verwijder and Opsomming.
			MemDbpManager.OutputBinFileBoekhouding.NOpbouwItemRelaties++;
		}

		internal void BinWriteVerschillen(BinaryWriter BinW, DhDbOpbouwItemRelatieRec DefaultRec, DhDbMemDbpManager MemDbpManager)
		{
			// A Wijzig record is written only when one of the two bytes differs from the old
			// record; the sub-relations are compared in every case.
			if (this.PresentatieVolgnummer != DefaultRec.PresentatieVolgnummer || this.OirVlaggen != DefaultRec.OirVlaggen)
			{
				BinWrite(BinW, DhDbBinFileActie.Wijzig, DefaultRec, MemDbpManager);
			}

			BinWriteVerschillenOpbouwRelaties(BinW, DefaultRec, MemDbpManager);
		}

		/// <summary>
		/// Merges the old and new sub-relation queues as two sorted lists, which requires both to
		/// be in ascending OnderBouwobjectId order. For example, old A, C and new B, C produce a
		/// delete for A, an add for B and then the differences for C.
		/// </summary>
		private void BinWriteVerschillenOpbouwRelaties(BinaryWriter BinW, DhDbOpbouwItemRelatieRec OldRec, DhDbMemDbpManager MemDbpManager)
		{
			DhDbQueueItem			QHeadOudeRecs	= OldRec.QOmvatOpbouwRelaties;
			DhDbQueueItem			QHeadNieuweRecs	= this.QOmvatOpbouwRelaties;
			DhDbQueueItem			QItemOud		= QHeadOudeRecs.Next;
			DhDbQueueItem			QItemNieuw		= QHeadNieuweRecs.Next;
			AldeRenOpbouwRelatieRec	OudOrRec		= null;
			AldeRenOpbouwRelatieRec	NieuwOrRec		= null;
			bool					Doorgaan		= true;

			do
			{
				bool	Verwijderen	= false;
				bool	Toevoegen	= false;

				// Each side pulls its next record only after its previous one was consumed and set
				// to null.
				if (OudOrRec == null && QItemOud != QHeadOudeRecs)
				{
					OudOrRec	= (AldeRenOpbouwRelatieRec)QItemOud.Data;
					QItemOud	= QItemOud.Next;
				}

				if (NieuwOrRec == null && QItemNieuw != QHeadNieuweRecs)
				{
					NieuwOrRec	= (AldeRenOpbouwRelatieRec)QItemNieuw.Data;
					QItemNieuw	= QItemNieuw.Next;
				}

				if (OudOrRec != null && NieuwOrRec != null)
				{
					DhDbLog.LogAssert(OudOrRec.BovenObjectId == NieuwOrRec.BovenObjectId, "MDBOIRRC_BWVOR_ODOIDERR");
					DhDbLog.LogAssert(OudOrRec.OpbouwItemId == NieuwOrRec.OpbouwItemId, "MDBOIRRC_BWVOR_ITIDERR");

					int	Vergelijking = OudOrRec.OnderBouwobjectId.CompareTo(NieuwOrRec.OnderBouwobjectId);
					// A smaller old id has no partner in the new list, so it is deleted; a larger
					// old id means the new record has no partner in the old list, so it is added.
					if (Vergelijking < 0)
					{
						Verwijderen = true;
					}
					else if (Vergelijking > 0)
					{
						Toevoegen = true;
					}
					else
					{
						NieuwOrRec.BinWriteVerschillen(BinW, OudOrRec, MemDbpManager);
						OudOrRec	= null;
						NieuwOrRec	= null;
					}
				}
				else if (OudOrRec != null)
				{
					Verwijderen = true;
				}
				else if (NieuwOrRec != null)
				{
					Toevoegen = true;
				}
				else
				{
					// Ends the loop once both sides are exhausted.
					Doorgaan = false;
				}

				if (Verwijderen)
				{
					OudOrRec.BinWrite(BinW, DhDbBinFileActie.Verwijder, null, MemDbpManager);
					OudOrRec = null;
				}
				else if (Toevoegen)
				{
					NieuwOrRec.BinWrite(BinW, DhDbBinFileActie.VoegToe, null, MemDbpManager);
					NieuwOrRec = null;
				}
			}
			while (Doorgaan);
		}

		internal void	BinVerwerkVerschilFile(BinaryReader BinR, DhDbBinDeltaFileRecordKop DFileRecKop)
		{
			// A header for this table must be a Wijzig: its two bytes are read and the next header
			// is loaded before the sub-relation records are processed.
			if (DFileRecKop.Tabel == DhDbMemDbpTabellen.OpbouwItemRelatie)
			{
				DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.Wijzig, "MDBOIRRC_BVVF_ACTERR");
				PresentatieVolgnummer	 = BinR.ReadByte();
				OirVlaggen				 = BinR.ReadByte();
				DFileRecKop.Read(BinR);
			}

			DhDbOpbouwRelatieSet.BinVerwerkVerschilFile(BinR, DFileRecKop, this);
		}

		/// <summary>
		/// Orders by class abbreviation, then by parent object name, then by item name, using
		/// string CompareTo, which is culture-sensitive; the signature fits
		/// Comparison&lt;DhDbOpbouwItemRelatieRec&gt; for List.Sort.
		/// </summary>
		internal static int	CompareOpbouwItemRelatieRecsOpKlasseAfkoEnAlgObjNaamEnItemNaam(DhDbOpbouwItemRelatieRec OirRec1, DhDbOpbouwItemRelatieRec OirRec2)
		{
			DhDbAlgObjectRec	AoRec1	= (DhDbAlgObjectRec)OirRec1.QHoortBijBovenObject.QHead.Data;
			DhDbAlgObjectRec	AoRec2	= (DhDbAlgObjectRec)OirRec2.QHoortBijBovenObject.QHead.Data;

			DhDbKlasseRec	KlasseRec1	= AoRec1.GeefKlasseRec();
			DhDbKlasseRec	KlasseRec2	= AoRec2.GeefKlasseRec();
			int ret = KlasseRec1.KlasseBasisRec.NaamAfkorting.CompareTo(KlasseRec2.KlasseBasisRec.NaamAfkorting);
			if (ret == 0)
            {
				ret = AoRec1.Naam.CompareTo(AoRec2.Naam);
				if (ret == 0)
				{
					DhDbItemRec ItemRec1 = (DhDbItemRec)OirRec1.QHoortBijItem.QHead.Data;
					DhDbItemRec ItemRec2 = (DhDbItemRec)OirRec2.QHoortBijItem.QHead.Data;
					ret = ItemRec1.Naam.CompareTo(ItemRec2.Naam);
				}
			}

			return ret;
		}


		internal void	Markeer(ushort Mark, List<DhDbOpbouwItemRelatieRec> OirLijst)
		{
			// Because Mark reads as zero, this test holds on every call, so the record is appended
			// to OirLijst each time it is marked.
			if ((Mark & this.Mark) == 0)
			{
				OirLijst.Add(this);
				this.Mark |= Mark;
			}
		}

		internal void	MarkeerAlsGetal(ushort MarkGetal)
		{
			Mark = MarkGetal;
		}

		internal void OnMarkeer(ushort Mask)
		{
			Mark &= (ushort)~Mask;
		}

		internal void	OnMarkeer()
		{
			Mark = 0;
		}

		internal void	OnMarkeerAlsGetal()
		{
			Mark = 0;
		}

		internal static void OnMarkeerOpbouwItemRelaties(List<DhDbOpbouwItemRelatieRec> OirLijst, bool Purge)
        {
			// MARK_IN_OIRREC_IS_DUMMY is true, so only this branch runs: no mark is reset, and the
			// list is cleared only when Purge is set.
			if (MARK_IN_OIRREC_IS_DUMMY)
            {
				if (Purge && OirLijst != null)
					OirLijst.Clear();
			}
			else
            {
				if (OirLijst != null)
				{
					for (int OirReci = 0; OirReci < OirLijst.Count; OirReci++)
						OirLijst[OirReci].Mark = 0;
					if (Purge)
						OirLijst.Clear();
				}
			}
		}

		/// <summary>
		/// Reads always return zero and writes are dropped, so none of the marking methods above
		/// leaves any state in the record.
		/// </summary>
		internal ushort Mark
        {
            get
            {
				return 0;
            }

            set
            {
            }
        }

		internal static readonly bool MARK_IN_OIRREC_IS_DUMMY = true;
	}
}
