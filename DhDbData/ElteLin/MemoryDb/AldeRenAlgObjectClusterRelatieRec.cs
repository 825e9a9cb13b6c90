///////////////////////////////////////////////////////////////////
// Dit bestand bevat de declaratie van het AlgObjectClusterRelatie Rec object, dat
//  het record object vormt om een geinitialiseerd in-memory database object op te slaan.
// Tevens zijn hier de methodes t.b.v. het streamen opgenomen.
///////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DhDbData;
using DorviNo;

namespace DhDbData.MemoryDb
{
	/// <summary>
	/// Keyrecord van AldeRenAlgObjectClusterRelatieRec.
	/// </summary>
	/// <remarks>
	/// Apart keyrecord nodig bij Iets(AlgObjectClusterId, AlgObjectId).
	/// </remarks>
	internal class AldeRenAlgObjectClusterRelatieKeyRec : Object
	{

		#region Velden

		internal Guid									AlgObjectClusterId;
		internal Guid									AlgObjectId;
		internal int									HashCode;

		#endregion

		#region Ctr

		internal AldeRenAlgObjectClusterRelatieKeyRec(
			Guid AlgObjectClusterId,
			Guid AlgObjectId
			)
		{
			this.AlgObjectClusterId = AlgObjectClusterId;
			this.AlgObjectId = AlgObjectId;
			// The hash is the XOR of both Guid hashes. It is cached at construction, so the Ids
			// must not change while the key is stored in a dictionary.
			HashCode = AlgObjectClusterId.GetHashCode() ^ AlgObjectId.GetHashCode();
		}

		/// <summary>
		/// Leaves HashCode at 0. A subclass constructor that uses this must set HashCode itself
		/// before the object is used as a key.
		/// </summary>
		internal AldeRenAlgObjectClusterRelatieKeyRec()
		{
		}

		#endregion Ctr

		#region Methods

		public override int GetHashCode()
		{
			return HashCode;
		}

		/// <summary>
		/// Equality compares only the two Ids, so a key record and a full record with the same pair
		/// count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return (obj is AldeRenAlgObjectClusterRelatieKeyRec &&
				AlgObjectClusterId == ((AldeRenAlgObjectClusterRelatieKeyRec)obj).AlgObjectClusterId &&
				AlgObjectId == ((AldeRenAlgObjectClusterRelatieKeyRec)obj).AlgObjectId);
		}

		#endregion Methods
	}

	/// <summary>
	/// Record van AldeRenAlgObjectClusterRelatie.
	/// </summary>
	/// <remarks>
	/// We kunnen aan een record geen queue-items hangen, dat
	/// snappen die generics nou eenmaal niet.
	/// </remarks>
	internal class AldeRenAlgObjectClusterRelatieRec : AldeRenAlgObjectClusterRelatieKeyRec
	{
		#region Velden

		/// <summary>
		/// Queueitem in AldeRenAlgObjectClusterRec.QOmvatAlgObjectClusterRelaties.
		/// </summary>
		internal DhDbQueueItem						QHoortBijAlgObjectCluster;

		/// <summary>
		/// Queueitem in AldeRenAlgObjectRec.QOmvatAlgObjectClusterRelaties.
		/// </summary>
		internal DhDbQueueItem						QHoortBijAlgObject;

		#endregion

		#region Ctr

		/// <summary>
		/// Nieuwe AlgObjectClusterRelatie van een gegeven reeks velden.
		/// </summary>
		/// <param name="Velden">Velden uit Record.</param>
		/// <param name="MemDbpManager">Manager</param>
		internal AldeRenAlgObjectClusterRelatieRec(
			Object[] Velden,
			DhDbMemDbpManager MemDbpManager
			)
		{
				AlgObjectClusterId		= DhDbDataManager.GeefGuidVeldWaarde(Velden[0]);
				AlgObjectId				= DhDbDataManager.GeefGuidVeldWaarde(Velden[1]);
				HashCode				= AlgObjectClusterId.GetHashCode() ^ AlgObjectId.GetHashCode();

				//--- Zoek record in AlgObjectClusterSet en AlgObjectSet, en koppel
				//  er naar toe.
				QHoortBijAlgObjectCluster = MemDbpManager.AlgObjectClusterSet.VoegToeAlgObjectClusterRelatieRec(this);
				// The record is added to both owners here. The caller still has to add it to
				// DHash.
				QHoortBijAlgObject = MemDbpManager.AlgObjectSet.VoegToeAlgObjectClusterRelatieRec(this);
		}

		/// <summary>
		/// Nieuwe AlgObjectClusterRelatie van een gegeven reeks velden.
		/// </summary>
		/// <param name="BinR">BinR</param>
		/// <param name="AocRec">Van AOC die record hoortbij.</param>
		/// <param name="NaarMemDb"></param>
		/// <param name="DFileRecKop">Kop van delta-file-portie m.b.t. dit record.</param>
		/// <param name="MemDbpManager">MemDbpManager</param>
		internal AldeRenAlgObjectClusterRelatieRec(BinaryReader BinR,
			AldeRenAlgObjectClusterRec AocRec,
			bool NaarMemDb,
			DhDbBinDeltaFileRecordKop DFileRecKop,
			DhDbMemDbpManager MemDbpManager)
		{
			// In a full snapshot the cluster Id comes from the enclosing cluster and only the
			// object Id follows in the stream. In a delta file both Ids come from the header that
			// was already read.
			if (DFileRecKop == null)
			{
				//--- AocRec is gegeven omdat we het record nog gaan toevoegen 
				//  aan de AOC (liggend in een ordered queue).
				AlgObjectClusterId = AocRec.Id;
				AlgObjectId = DhDbFiler.BinFileReadGuidFlat(BinR);
			}
			else
			{
				AlgObjectClusterId	= DFileRecKop.AlgObjectClusterId;
				AlgObjectId			= DFileRecKop.AlgObjectId1;
			}

			// AocRec is null on the delta path. There the caller places the record in the queue
			// with VoegAanQToeVlakVoor, to keep the order by AlgObjectId.
			if (AocRec != null)
			{
				QHoortBijAlgObjectCluster = AocRec.QOmvatAlgObjectClusterRelaties.VoegAanQToe(this);
			}
			// HashCode and the object link are set only for records meant for the in-memory
			// database. Records made for comparison keep hash 0 and are not added to DHash.
			if (NaarMemDb)
			{
				HashCode = AlgObjectClusterId.GetHashCode() ^ AlgObjectId.GetHashCode();

				//--- Zoek record in AlgObjectSet, en koppel er naar toe.
				QHoortBijAlgObject = MemDbpManager.AlgObjectSet.VoegToeAlgObjectClusterRelatieRec(this);
			}
		}

		/// <summary>
		/// Nieuwe record van een van de boven-liggende structuren.
		/// </summary>
		/// <param name="AlgObjClusRel">AldeRenAlgObjectClusterRelatie</param>
		/// <param name="MemDbpManager">MemDbpManager</param>
		internal AldeRenAlgObjectClusterRelatieRec(AldeRenAlgObjectClusterRelatie AlgObjClusRel,
			DhDbMemDbpManager MemDbpManager)
		{
			AlgObjectClusterId		= AlgObjClusRel.AlgObjectClusterId;
			AlgObjectId				= AlgObjClusRel.AlgObjectId;
			HashCode				= AlgObjectClusterId.GetHashCode() ^ AlgObjectId.GetHashCode();
			QHoortBijAlgObjectCluster = MemDbpManager.AlgObjectClusterSet.VoegToeAlgObjectClusterRelatieRec(this);
			QHoortBijAlgObject = MemDbpManager.AlgObjectSet.VoegToeAlgObjectClusterRelatieRec(this);
		}

		#endregion

		#region Methods

		internal void Verwijder()
		{
			QHoortBijAlgObjectCluster.VerwijderUitQ();
			QHoortBijAlgObject.VerwijderUitQ();
		}

		/// <summary>
		/// Wijzig is not a valid action for a relation. Opsomming writes only the object Id,
		/// because the enclosing cluster has already written its own Id.
		/// </summary>
		internal void BinWrite(BinaryWriter BinW, DhDbBinFileActie Actie,
			DhDbMemDbpManager MemDbpManager)
		{
			DhDbLog.LogAssert(Actie != DhDbBinFileActie.Wijzig, "MDBAOCRRC_BINWRI_ACTERR");
			if (Actie != DhDbBinFileActie.Opsomming)
			{
				BinW.Write((byte)DhDbMemDbpTabellen.AlgObjectClusterRelatie);
				BinW.Write((byte)(Actie));
				DhDbFiler.BinFileWriteGuidFlat(BinW, AlgObjectClusterId);
			}
			DhDbFiler.BinFileWriteGuidFlat(BinW, AlgObjectId);
			MemDbpManager.OutputBinFileBoekhouding.NAlgObjClusterRelaties++;
		}

		#endregion
	}


	/// <summary>
	/// Set met records van AlgObjectClusterRelatieRec.
	/// </summary>
	/// <remarks>
	/// De structuur is een queue + 2 dictionaries.
	/// </remarks>
	internal class AldeRenAlgObjectClusterRelatieSet
	{
		#region Velden

		/// <summary>
		/// Hashtable op basis van Id.
		/// </summary>
		internal Dictionary<AldeRenAlgObjectClusterRelatieKeyRec, AldeRenAlgObjectClusterRelatieRec> DHash;

		/// <summary>
		/// Al geinitialiseerd
		/// </summary>
		private bool									Geinitialiseerd;

		internal DhDbMemDbpManager						MemDbpManager;

		#endregion

		#region Ctr

		static AldeRenAlgObjectClusterRelatieSet()
		{
		}

		internal AldeRenAlgObjectClusterRelatieSet(DhDbMemDbpManager MemDbpManager)
		{
			this.MemDbpManager = MemDbpManager;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Eenmalige initialisatie aan de hand van aantal aanwezige records.
		/// </summary>
		/// <param name="AantAlgObjectClusterRelaties">Aantal record in de database.</param>
		internal void Init(int AantAlgObjectClusterRelaties)
		{
			// Init may run only once until Reset. The count is only a capacity hint for the
			// dictionary.
			DhDbLog.LogAssert(!Geinitialiseerd, "MDBAOCRST_INIT_ALINIT");

			//--- Maak hashtable aan.
			DHash = new Dictionary<AldeRenAlgObjectClusterRelatieKeyRec, AldeRenAlgObjectClusterRelatieRec>(AantAlgObjectClusterRelaties);
			Geinitialiseerd = true;
		}

		/// <summary>
		/// Reset de set tijdens de opbouw van AldeRenMemDbpManager
		/// </summary>
		internal void Reset()
		{
			DHash = null;
			Geinitialiseerd = false;
		}

		internal void VoegToe(Object[] Velden)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_VOTO1_NOINIT");

			AldeRenAlgObjectClusterRelatieRec NewRec = new AldeRenAlgObjectClusterRelatieRec(Velden, MemDbpManager);
			// Dictionary.Add throws on a duplicate pair, so double relations in the input stop the
			// load.
			DHash.Add(NewRec, NewRec);
		}

		internal void BinRead(BinaryReader BinR, AldeRenAlgObjectClusterRec AocRec,
				bool NaarMemDb)
		{
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_BINREA_NOINIT");
			uint AantAlgObjectClusterRelaties = DorviNo.DhDbFiler.BinFileReadAantal(BinR);
			for (uint ii = 0; ii < AantAlgObjectClusterRelaties; ii++)
			{
				AldeRenAlgObjectClusterRelatieRec AlgObjClusRelRec = new AldeRenAlgObjectClusterRelatieRec(BinR, AocRec,
						NaarMemDb, null, MemDbpManager);
				// Records read only for comparison stay out of DHash, because they have no valid
				// hash.
				if (NaarMemDb)
				{
					DHash.Add(AlgObjClusRelRec, AlgObjClusRelRec);
				}
			}
		}

		/// <summary>
		/// Voeg een nieuwe AlgObjectClusterRelatie toe nav verzoek van de user.
		/// </summary>
		/// <param name="AlgObjClusRel">AlgObjectClusterRelatie</param>
		internal void VoegToeDoorUser(AldeRenAlgObjectClusterRelatie AlgObjClusRel)
		{
			DhDbLog.LogTrace("MDBAOCRST_VOTOUS_START",
					Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser,
					"VoegToe AlgObjectClusterRelatie " + AlgObjClusRel.AlgObjectClusterId.ToString() +
							"|" + AlgObjClusRel.AlgObjectId.ToString());
			// After the first call the trace level is lowered for later calls, so only the first
			// call logs at the level set by the caller. The same pattern is used in the other
			// DoorUser methods.
			Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbDoorUser = DhDbLogSeverity.DhStructuredStart + 2;
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_VOTOUS_NOINIT");

			AldeRenAlgObjectClusterRelatieRec AlgObjClusRelRec = new AldeRenAlgObjectClusterRelatieRec(AlgObjClusRel, MemDbpManager);
			DHash.Add(AlgObjClusRelRec, AlgObjClusRelRec);
		}

		/// <summary>
		/// Verifieer voegtoe van AldeRenAlgObjectClusterRelatie
		/// </summary>
		/// <param name="AlgObjClusRel"></param>
		/// <exception cref="DorviNo.AldeRenException">MDBAOCRST_VVOTOUS_IDUNIEK</exception>
		/// <exception cref="DorviNo.AldeRenException">MDBAOCRST_VVOTOUS_NOEIG</exception>
		/// <exception cref="DorviNo.AldeRenException">MDBAOCRST_VVOTOUS_NOAOBJ</exception>
		internal void VerifieerVoegToeDoorUser(AldeRenAlgObjectClusterRelatie
			AlgObjClusRel)
		{
			DhDbLog.LogTrace("MDBAOCRST_VVOTOUS_START",
					Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser,
					"Verificatie VoegToe AlgObjectClusterRelatie " + 
					AlgObjClusRel.AlgObjectClusterId.ToString() +
							"|" + AlgObjClusRel.AlgObjectId.ToString());
			Opdrachten.AldeRenOpdrachtVoegToe.TraceLevelMemDbVerifieerDoorUser = DhDbLogSeverity.DhStructuredStart + 2;
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_VVOTOUS_NOINIT");

			// Checks in order: the pair must be unique, the cluster must exist, and the object
			// must exist. The first failure throws, and nothing is changed.
			AldeRenAlgObjectClusterRelatieKeyRec KeyRec =
				new AldeRenAlgObjectClusterRelatieKeyRec(AlgObjClusRel.AlgObjectClusterId,
				AlgObjClusRel.AlgObjectId);
			if (DHash.ContainsKey(KeyRec))
			{
				throw new DhDbException("MDBAOCRST_VVOTOUS_IDUNIEK", DhDbLogSeverity.DhFout,
					"Id van toe te voegen AlgObjectClusterRelatie bestaat al: " +
					AlgObjClusRel.AlgObjectClusterId.ToString() +
							"|" + AlgObjClusRel.AlgObjectId.ToString(),
					null);
			}
			if (!MemDbpManager.AlgObjectClusterSet.DHash.ContainsKey(
					AlgObjClusRel.AlgObjectClusterId))
			{
				throw new DhDbException("MDBAOCRST_VVOTOUS_NOEIG", DhDbLogSeverity.DhFout,
					"AlgObjectCluster van toe te voegen AlgObjectClusterRelatie "+
					"bestaat niet: " +
					AlgObjClusRel.AlgObjectClusterId.ToString(),
					null);
			}
			if (!MemDbpManager.AlgObjectSet.DHash.ContainsKey(
					AlgObjClusRel.AlgObjectId))
			{
				throw new DhDbException("MDBAOCRST_VVOTOUS_NOAOBJ", DhDbLogSeverity.DhFout,
					"AlgObject van toe te voegen AlgObjectClusterRelatie bestaat niet: " +
					AlgObjClusRel.AlgObjectId.ToString(),
					null);
			}
		}

		/// <summary>
		/// Verifieer of verwijder toelaatbaar is.
		/// </summary>
		internal AldeRenAlgObjectClusterRelatieRec VerifieerVerwijderDoorUser(Guid AlgObjectClusterId, Guid AlgObjectId)
		{
			DhDbLog.LogTrace("MDBAOCRST_VVERWUS_START",
				Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser,
				"Verificatie Verwijder AlgObjectClusterRelatie " + 
				AlgObjectClusterId.ToString() + "|" + AlgObjectId.ToString());
			Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbVerifieerDoorUser =
					DhDbLogSeverity.DhStructuredStart + 2;
			DhDbLog.LogAssert(Geinitialiseerd, "MDAOCRST_VVERWUS_NOINIT");
			AldeRenAlgObjectClusterRelatieKeyRec KeyRec =
				new AldeRenAlgObjectClusterRelatieKeyRec(AlgObjectClusterId, AlgObjectId);
			AldeRenAlgObjectClusterRelatieRec Rec;
			DHash.TryGetValue(KeyRec, out Rec);
			// Returns null when the pair does not exist. The caller decides whether that counts as
			// an error.
			if (Rec == null)
				return null;
			return Rec;
		}

		/// <summary>
		/// Verwijder een AlgObjectClusterRelatie nav verzoek van de user.
		/// </summary>
		internal void VerwijderDoorUser(AldeRenAlgObjectClusterRelatieRec AlgObjClusRelRec)
		{
			DhDbLog.LogTrace("MDBAOCRST_VERWUS_START",
					Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser,
					"Verwijder AlgObjectClusterRelatie " + AlgObjClusRelRec.AlgObjectClusterId.ToString()
					+ "|" + AlgObjClusRelRec.AlgObjectId.ToString());
			Opdrachten.AldeRenOpdrachtVerwijder.TraceLevelMemDbDoorUser = DhDbLogSeverity.DhStructuredStart + 2;
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_VERWUS_NOINIT");
			// Unlinks the record from both queues and then removes it from DHash. The record must
			// come from VerifieerVerwijderDoorUser, so that it is the stored instance.
			AlgObjClusRelRec.Verwijder();
			DHash.Remove(AlgObjClusRelRec);
		}

		/// <summary>
		/// Test of AlgObjectClusterRelatie reeds bestaat nav verzoek van de user.
		/// </summary>
		/// <param name="AlgObjectClusterId">AlgObjectClusterId</param>
		/// <param name="AlgObjectId">AlgObjectId</param>
		/// <returns>Locatie-info van AldeRenAlgObjectClusterRelatie met clusterId en algObjectId.</returns>
		internal DhDbLocatieInfo BestaatDoorUser(Guid AlgObjectClusterId, Guid AlgObjectId)
		{
			DhDbLog.LogTrace("MDBAOCRST_BESTUS_START",
					Opdrachten.DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser,
					"Bestaat AlgObjectClusterRelatie " + AlgObjectClusterId.ToString()
					+ "|" + AlgObjectId.ToString());
			Opdrachten.DhDbOpdrachtBestaat.TraceLevelMemDbDoorUser = DhDbLogSeverity.DhStructuredStart + 2;
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_BESTUS_NOINIT");

			AldeRenAlgObjectClusterRelatieKeyRec KeyRec =
				new AldeRenAlgObjectClusterRelatieKeyRec(AlgObjectClusterId, AlgObjectId);
			DhDbLocatieInfo LocInfo = new DhDbLocatieInfo();
			LocInfo.InDefaultNivo = DHash.ContainsKey(KeyRec);
			// Relations exist only at the default level, so the alternate level is always reported
			// as False.
			LocInfo.InAlternatiefNivo = DhDbInDbNivo.False;
			return LocInfo;
		}

		/// <summary>
		/// Geef lijst van AlgObjectClusterRelaties onder de sleutel clusterid of objectid.
		/// </summary>
		/// <param name="AlgObjectClusterId">Id of WildCard</param>
		/// <param name="AlgObjectId">Id of WildCard</param>
		/// <returns>Lijst</returns>
		internal List<DhDbData.Info.DhDbInfoAlgObjectClusterRelatie>
			LeesLijstDoorUser(Guid AlgObjectClusterId, Guid AlgObjectId)
		{
			DhDbLog.LogTrace("MDBAOCRST_LELYUS_START", Opdrachten.AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser,
					"LeesLijst AlgObjectClusterRelatie: par=" +
					AlgObjectClusterId.ToString() + "|" + AlgObjectId.ToString());
			Opdrachten.AldeRenOpdrachtLeesLijst.TraceLevelMemDbDoorUser = DhDbLogSeverity.DhStructuredStart + 2;
			DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCRST_LELYUS_NOINIT");

			// Despite the names, a flag is true when that Id is not the wildcard, meaning a
			// concrete Id was given.
			Boolean CluIsWcGuid = (AlgObjectClusterId != DhDbDataManager.WildCardGuid);
			Boolean ObjIsWcGuid = (AlgObjectId != DhDbDataManager.WildCardGuid);

			//--- Maak de lijst van records.
			List<DhDbData.Info.DhDbInfoAlgObjectClusterRelatie> RecordLijst;
			// Both Ids concrete: direct lookup, giving a list of 0 or 1 items.
			if (CluIsWcGuid && ObjIsWcGuid)
			{
				//---Geef precies dit element.
				RecordLijst = new List<DhDbData.Info.DhDbInfoAlgObjectClusterRelatie>(1);
				AldeRenAlgObjectClusterRelatieKeyRec KeyRec =
					new AldeRenAlgObjectClusterRelatieKeyRec(AlgObjectClusterId, AlgObjectId);
				AldeRenAlgObjectClusterRelatieRec Rec;
				DHash.TryGetValue(KeyRec, out Rec);
				if (Rec != null)
				{
					DhDbData.Info.DhDbInfoAlgObjectClusterRelatie InfoAlgObjClusRel =
						AlgObjClusRelRec2InfoAlgObjClusRel(Rec);
					RecordLijst.Add(InfoAlgObjClusRel);
				}
			}
			else if (! CluIsWcGuid && ! ObjIsWcGuid)
			{
				//---Wildcard: geef hele opsomming.
				RecordLijst = new List<DhDbData.Info.DhDbInfoAlgObjectClusterRelatie>(DHash.Count);
				foreach (KeyValuePair<AldeRenAlgObjectClusterRelatieKeyRec, AldeRenAlgObjectClusterRelatieRec> KeyValue in DHash)
				{
					DhDbData.Info.DhDbInfoAlgObjectClusterRelatie InfoAlgObjClusRel =
						AlgObjClusRelRec2InfoAlgObjClusRel(KeyValue.Value);
					RecordLijst.Add(InfoAlgObjClusRel);
				}
			}
			else
			{
				//--- Moeder-child relatie: geef alle childs van de moeder.
				RecordLijst = new List<DhDbData.Info.DhDbInfoAlgObjectClusterRelatie>();
				DhDbQueueItem HeadQ;
				if (CluIsWcGuid)
				{
					//--- Zoek de AlgObjectCluster op en zet in hoofdqueue
					AldeRenAlgObjectClusterRec Aoc;
					MemDbpManager.AlgObjectClusterSet.DHash.TryGetValue(AlgObjectClusterId, out Aoc);
					if (Aoc == null)
						return RecordLijst;
					HeadQ = Aoc.QOmvatAlgObjectClusterRelaties.Next;
				}
				else
				{
					//--- Zoek de AlgObject op en zet in hoofdqueue
					DhDbAlgObjectRec Aob;
					MemDbpManager.AlgObjectSet.DHash.TryGetValue(AlgObjectId, out Aob);
					if (Aob == null)
						return RecordLijst;
					HeadQ = Aob.QOmvatAlgObjectClusterRelaties.Next;
				}
				// The queue is circular. The walk stops when it comes back to the head item.
				while (HeadQ != HeadQ.QHead)
				{
					DhDbData.Info.DhDbInfoAlgObjectClusterRelatie InfoAlgObjClusRel =
						AlgObjClusRelRec2InfoAlgObjClusRel(
						(AldeRenAlgObjectClusterRelatieRec)HeadQ.Data);
					RecordLijst.Add(InfoAlgObjClusRel);
					HeadQ = HeadQ.Next;
				}
			}

			//--- Geef lijst terug
			return RecordLijst;
		}

		private static DhDbData.Info.DhDbInfoAlgObjectClusterRelatie
			AlgObjClusRelRec2InfoAlgObjClusRel(
					AldeRenAlgObjectClusterRelatieRec AlgObjClusRelRec)
		{
			// This conversion fills no Record. Record stays null.
			DhDbLog.LogAssert(false, "MDBAOCRST_AOCRR2IAOCR_CLSNTUSED");
			AldeRenAlgObjectClusterRelatie AlgObjClusRel = null;
			DhDbData.Info.DhDbInfoAlgObjectClusterRelatie
					InfoAlgObjClusRel =
						new DhDbData.Info.DhDbInfoAlgObjectClusterRelatie();
				InfoAlgObjClusRel.Record = AlgObjClusRel;
				InfoAlgObjClusRel.LocatieInfo = new DhDbLocatieInfo();
				InfoAlgObjClusRel.LocatieInfo.InDefaultNivo = true;
				InfoAlgObjClusRel.LocatieInfo.InAlternatiefNivo = DhDbInDbNivo.False;
			return InfoAlgObjClusRel;
		}

		private static Boolean DeltaFileRecTabelIsFamilie(DhDbBinDeltaFileRecordKop DFileRecKop)
		{
			return (DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectClusterRelatie);
		}


		/// <summary>
		/// Verwerk verschilfile van AldeRenAlgObjectClusterRelatie's als onderdeel
		/// van AldeRenAlgObjectCluster.
		/// </summary>
		/// <param name="BinR">BinaryReader</param>
		/// <param name="DFileRecKop">Een record via een eerdere aanroep gelezen.</param>
		/// <param name="MoederAocObject">AlgObjectCluster waar de relaties bij horen.</param>
		internal void BinVerwerkVerschilFile(BinaryReader BinR,
			DhDbBinDeltaFileRecordKop DFileRecKop,
			AldeRenAlgObjectClusterRec MoederAocObject)
		{
			// Only relation records of this cluster belong here. Otherwise the header is left
			// unread for the caller.
			Boolean SluitIn = DeltaFileRecTabelIsFamilie(DFileRecKop) &&
				(DFileRecKop.AlgObjectClusterId == MoederAocObject.Id);
			if (! SluitIn)
				return;
			// Merges the sorted delta records into the sorted queue of this cluster. Queue items
			// whose AlgObjectId is lower are skipped. A matching Verwijder removes the item. A
			// lower or trailing file Id is inserted just before the current item. Example: queue
			// {2,5}, with Verwijder 2 then VoegToe 3, gives {3,5}.
			DhDbQueueItem HeadQ, Q;
			HeadQ = MoederAocObject.QOmvatAlgObjectClusterRelaties;
			Q = HeadQ.Next;
			AldeRenAlgObjectClusterRelatieRec AlgObjClusRelRec = null;
			do
			{
				Boolean DelOld = false;
				Boolean NewAdd = false;
				Boolean FileRecReadDone = false;
				if (AlgObjClusRelRec == null && Q != HeadQ)
					AlgObjClusRelRec = (AldeRenAlgObjectClusterRelatieRec)Q.Data;
				if (AlgObjClusRelRec != null)
				{
					int Cmp = AlgObjClusRelRec.AlgObjectId.CompareTo(DFileRecKop.AlgObjectId1);
					if (Cmp < 0)
						DelOld = true;
					else if (Cmp > 0)
						NewAdd = true;
					else
					{

						if (DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectClusterRelatie &&
							DFileRecKop.Actie == DhDbBinFileActie.Verwijder)
						{
							Q = Q.VerwijderUitQEnStapVerder();
							AlgObjClusRelRec = null;
							DFileRecKop.Read(BinR);
							FileRecReadDone = true;
						}
						else
						{
							// A matching Id that is not a Verwijder means the file and the queue
							// disagree.
							DhDbLog.LogAssert(false, "MDBAOCRST_BINVVF_HIERCHERR");
						}
					}
				}
				else
				{
					// When the queue is used up, every remaining record for this cluster must be a
					// VoegToe, added before the head, which means at the end.
					NewAdd = true;
				}
				if (DelOld)
				{
					AlgObjClusRelRec = null;
					Q = Q.Next;
				}
				else if (NewAdd)
				{
					DhDbLog.LogAssert(DFileRecKop.Tabel == DhDbMemDbpTabellen.AlgObjectClusterRelatie,
							"MDBAOCRST_BINVVF_TABERR");
					DhDbLog.LogAssert(DFileRecKop.Actie == DhDbBinFileActie.VoegToe,
							"MDBAOCRST_BINVVF_ACTERR");
					AldeRenAlgObjectClusterRelatieRec NewAlgObjClusRelRec = new AldeRenAlgObjectClusterRelatieRec(BinR, 
						null, false, DFileRecKop, MemDbpManager);
					NewAlgObjClusRelRec.QHoortBijAlgObjectCluster = Q.VoegAanQToeVlakVoor(NewAlgObjClusRelRec);
					DFileRecKop.Read(BinR);
					FileRecReadDone = true;
				}
				if (FileRecReadDone)
				{
					// The next header is checked again only after one has been read. Skipping a
					// queue item keeps the same header.
					SluitIn = DeltaFileRecTabelIsFamilie(DFileRecKop) && (DFileRecKop.AlgObjectClusterId == MoederAocObject.Id);
				}
			}
			while (SluitIn);
		}

		#endregion Methods
	}
}
