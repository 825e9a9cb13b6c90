/*
 * Opens a building model on a database partition through the vault manager, in one of three ways:
 * a partition inside a multi-partition database, a single-partition file database, or the
 * registrations of another building model. Each way that opens a partition gets a partition id and
 * registers the warehouse model. It then opens the database partition group "GebouwModelDbg" from
 * this partition, the warehouse database and, when present, the warehouse's source database, and
 * reads the model. Errors inside the open methods become a failed result instead of an exception.
 * OpenDatabasePartitie stores the hpid, name and read-only flag so that HerOpenDatabasePartitie
 * can reopen the same partition.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBasis;
using DorviNo;
using IDhDocument;
using DhObject;
using DhGeometrie;
using IDhGeometrie;
using DhAfbeeldstijl;
using DhDocument;
using System.IO;
using TorleVel;
using System.Windows.Forms;
using DhStramien;
using Common.Logging;
using DhDbData;
using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace DhGebouwModel
{
	[System.Runtime.InteropServices.Guid("04EEA90E-4015-4B42-AAFD-4829F9D9B564")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhGebouwModel : DhInstantiesModel, IDhGebouwModel
	{
		public DhGebouwModel()
		{
		}

		public IDhResultaat HerOpenDatabasePartitie()
		{
			DhResultaat _Resultaat = new DhResultaat();

			// Only the two branches of OpenDatabasePartitie set m_OpenHPid, so reopening needs a
			// prior call to it. A model opened with Open is refused here.
			if (m_OpenHPid == System.Guid.Empty)
			{
				throw new System.ApplicationException("Heropenen niet toegstaan als het model niet is geopend via OpenDatabasePartitie");
			}

			// The stored read-only flag goes into the same argument position that
			// OpenDatabasePartitie used for it, so the partition is reopened the way it was first
			// opened.
			bool _Verversen = m_OpenAlleenLezen;
			bool _IsNieuwGemaakt = false;
			DhDbData.DhDbKluis2Manager.DhDbDbPartitieType _DbPartitieType = DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Project;
			Guid _PouzePid = System.Guid.Empty;

			Guid _Pid = DhDbData.DhDbKluis2Manager.OpenBestaandeDatabasePartitie(GeefDatabaseId(), m_OpenHPid, m_OpenNaam, _DbPartitieType, false, _Verversen, -1, out _IsNieuwGemaakt);
			ZetZPid(_Pid);

			// The current group is closed before a new group is opened around the reopened
			// partition id.
			DhDbData.DhDbKluis2Manager.CloseDatabasePartitieGroep(GeefDatabaseGroep());

			_PouzePid = _Pid;

			Guid[] _databasePids;

			DhObject.DhModel _MagazijnModel = GeefBronModel();
			if (_MagazijnModel.BronModel != null)
			{
				// Group order is this partition first, then the warehouse database, then the
				// warehouse's source database when the warehouse has one.
				Guid[] _databasePids2 = { _PouzePid, _MagazijnModel.DatabaseId, _MagazijnModel.BronModel.DatabaseId };
				_databasePids = _databasePids2;
			}
			else // BronModel == null
			{
				Guid[] _databasePids2 = { _PouzePid, _MagazijnModel.DatabaseId };
				_databasePids = _databasePids2;
			}


			Guid _DatabsePidGrp = DhDbData.DhDbKluis2Manager.OpenDatabasePartitieGroep("GebouwModelDbg", _databasePids);

			// Registreer Groep en deze database
			RegistreerDatabaseGroep(_DatabsePidGrp);

			return _Resultaat;
		}

		/// <summary>
		/// Onderstaande opent een gebouw model op basis van kluis2 functionaliteit
		/// het magazijnmodel wordt als bronModel geregistreerd.
		/// het open link mechanisme kan nog direct gebruikt worden
		/// </summary>
		/// <param name="MagazijnModel"></param>
		/// <param name="DatabaseBestandsnaam"></param>
		/// <param name="Maken"></param>
		/// <param name="compleet"></param>
		/// <param name="ReadOnly"></param>
		/// <param name="Naam"></param>
		public IDhResultaat OpenDatabasePartitie(DhObject.DhModel MagazijnModel, DhGebouwModelDatabase Database,
			Guid HPid, bool Maken = false, bool compleet = false, bool ReadOnly = false, string Naam = "GebouwModel", string NieuweDbNaam = null)
		{
			DhResultaat _Resultaat = new DhResultaat();

			// This check runs before the try, so this exception reaches the caller instead of
			// being turned into a failed result.
			if (HeeftModelGeopend == true)
			{
				throw new DhException("Er is al een gebouwmodel geopend");
			}

			try
			{
				bool _Verversen = (bool)ReadOnly;
				bool _IsNieuwGemaakt = false;
				bool _AlleenLezen = ReadOnly;
				DhDbData.DhDbKluis2Manager.DhDbDbPartitieType _DbPartitieType = DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Project;
				Guid _HPid = System.Guid.Empty;
				Guid _Pid = System.Guid.Empty;

				///
				/// Eerst de database
				/// 
				if (Maken == true)
				{
					// Creating rejects read-only and needs NieuweDbNaam. A new partition stores
					// its own returned id as the hpid, while opening an existing one stores the
					// HPid passed in.
					if (_AlleenLezen)
					{
						throw new DhException("Kan geen alleen lezen model maken");
					}
					if (NieuweDbNaam == null)
					{
						throw new DhException("Bij maken van een nieuwe partitie moet de DBNaam gevuld zijn");
					}
					_Pid = DhDbData.DhDbKluis2Manager.OpenNieuweDatabasePartitieInMpDb(Database.DbId, Naam, NieuweDbNaam, _DbPartitieType, -1);

					m_OpenHPid = _Pid;
				}
				else
				{
					_Pid = DhDbData.DhDbKluis2Manager.OpenBestaandeDatabasePartitie(Database.DbId, HPid, Naam, _DbPartitieType, false, _AlleenLezen, -1, out _IsNieuwGemaakt);
					m_OpenHPid = HPid;
				}
				// These three fields are what HerOpenDatabasePartitie later reuses.
				m_OpenAlleenLezen = _AlleenLezen;
				m_OpenNaam = Naam;

				_HPid = _Pid;

				ZetDatabase(Database);
				ZetZPid(_Pid);

				RegistreerMagazijn(MagazijnModel.DatabaseId, false);

				Guid[] _databasePids;
				if (MagazijnModel.BronModel != null)
				{
					Guid[] _databasePids2 = { _HPid, MagazijnModel.DatabaseId, MagazijnModel.BronModel.DatabaseId };
					_databasePids = _databasePids2;
				}
				else  // BronModel == null
				{
					Guid[] _databasePids2 = { _HPid, MagazijnModel.DatabaseId };
					_databasePids = _databasePids2;
				}

				Guid _DatabsePidGrp = DhDbData.DhDbKluis2Manager.OpenDatabasePartitieGroep("GebouwModelDbg", _databasePids);

				// Registreer Groep en deze database
				RegistreerDatabaseGroep(_DatabsePidGrp);

				// The model is read last, once the database, the partition id and the group have
				// been registered.
				LeesModel(MagazijnModel, _HPid, compleet, Naam);

			}
			catch (Exception ex)
			{
				// The message joins the exception and every inner exception with commas; for
				// example, outer "A" with inner "B" gives "A, B".
				_Resultaat.Resultaat = false;
				_Resultaat.Melding = ex.Message;

				Exception _InnerException = (Exception)ex.InnerException;
				while (_InnerException != null)
				{
					_Resultaat.Melding += $", {_InnerException.Message}";
					_InnerException = (Exception)_InnerException.InnerException;
				}
			}

			return _Resultaat;
		}

		public IDhResultaat Open(DhObject.DhModel MagazijnModel, string ModelPad, bool Maken = false, bool compleet = false, bool ReadOnly = false, string Naam = "GebouwModel")
		{
			DhResultaat _Resultaat = new DhResultaat();

			if (HeeftModelGeopend == true)
			{
				throw new DhException("Er is al een gebouwmodel geopend");
			}

			try
			{
				// Only the folder of ModelPad is used. The partition inside that folder is found
				// by Naam.
				string _DbPath = Path.GetDirectoryName(ModelPad);

				bool _IsNieuwGemaakt = false;
				bool _IsNieuweDatabase = false;
				bool _isMemoryDatabase = false; //true = voor testdoeleinde later misschien uitbreidingsmogelijkheid
				bool _Verversen = true;
				bool _MemoryDatabaseGemaakt = false;
				bool _Compleet = ReadOnly;
				bool _AlleenLezen = ReadOnly;
				DhDbData.DhDbKluis2Manager.DhDbDbPartitieType _DbPartitieType = DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.Project;
				Guid _Pid = System.Guid.Empty;

				if (Maken == true)
				{
					if (_AlleenLezen)
					{
						throw new DhException("Kan geen alleen lezen model maken");
					}
					// Marker files in the database folder pick the upgrade action. With no marker,
					// a full upgrade is used on this path, because GeheelUpgraden is passed as the
					// default.
					_Pid = DhDbData.DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie(Naam, _DbPath, _DbPartitieType, DhDbUpgradeAction.GetUpgradeStatus(_DbPath, DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden), -1);
				}
				else
				{
					_Pid = DhDbData.DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie(Naam, _DbPath, _isMemoryDatabase, _Verversen, _AlleenLezen,
						_Compleet, _DbPartitieType, _MemoryDatabaseGemaakt, DhDbUpgradeAction.GetUpgradeStatus(_DbPath, DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden), -1, out _IsNieuwGemaakt, out _IsNieuweDatabase);
					// The access log entry is written only when an existing partition was opened,
					// not when the call had to create it.
					if (_IsNieuwGemaakt == false)
					{
						// Om het gebruik van open model enigszins transparant te maken
						// DhDbDbPartitie: DbPartitieType schrijft bij openen in fullversion log
						DhDocument.DatabaseLock.AccessDirectoryLog(_DbPath, "GebouwModel Open");
					}
				}

				// En haal de writer lock erbij
				if (DhDbData.DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(_Pid, _Pid, DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma) == false)
				{
					// Without writer access to its own partition the open fails here, before the
					// warehouse is registered or the group opened.
					throw new DhException("Geen partitiewriter toegang verleend");
				}


				// The warehouse is registered before the group that contains its database id is
				// opened.
				RegistreerMagazijn(MagazijnModel.DatabaseId, false);

				Guid[] _databasePids;

				if (MagazijnModel.BronModel != null)
				{
					Guid[] _databasePids2 = { _Pid, MagazijnModel.DatabaseId, MagazijnModel.BronModel.DatabaseId };
					_databasePids = _databasePids2;
				}
				else // BronModel == null
				{
					Guid[] _databasePids2 = { _Pid, MagazijnModel.DatabaseId };
					_databasePids = _databasePids2;
				}


				Guid _DatabsePidGrp = DhDbData.DhDbKluis2Manager.OpenDatabasePartitieGroep("GebouwModelDbg", _databasePids);

				// Registreer Groep en deze database
				RegistreerDatabaseGroep(_DatabsePidGrp);


				// The partition id from the create or open call above is the one the model is read
				// from.
				LeesModel(MagazijnModel, _Pid, compleet, Naam);
			}
			catch (Exception ex)
			{
				_Resultaat.Resultaat = false;
				_Resultaat.Melding = ex.Message;

				Exception _InnerException = (Exception)ex.InnerException;
				while (_InnerException != null)
				{
					_Resultaat.Melding += $", {_InnerException.Message}";
					_InnerException = (Exception)_InnerException.InnerException;
				}
			}

			return _Resultaat;
		}

		/// <summary>
		/// DE hele dag in meer situaties geprobeerd, waarvoor je via DbAfhankelijk objecemnten
		/// DhModelObject en DhDbObject alle mogelijkheden moet realiseren (log file, klembord, ook geen andere databasegroepen behouden, test tegels	,.....
		/// Maar kan het hier wel faciliteren met de onderliggende 
		/// </summary>
		/// <param name="BronModel"></param>
		/// <param name="compleet"></param>
		/// <param name="ReadOnly"></param>
		/// <param name="Naam"></param>
		/// <returns></returns>
		public IDhResultaat Open(DhGebouwModel BronModel, bool compleet = false, bool ReadOnly = false, string Naam = "GebouwModel")
		{
			DhResultaat _Resultaat = new DhResultaat();

			try
			{
				// No partition of its own is opened and there is no already-open check. The
				// warehouse and database group registrations of BronModel are taken over, and the
				// model is read from it.
				RegistreerMagazijnEnDatabaseGroep(BronModel, false);
				LeesModel(BronModel, compleet, Naam);
			}
			catch (Exception ex)
			{
				_Resultaat.Resultaat = false;
				_Resultaat.Melding = ex.Message;

				Exception _InnerException = (Exception)ex.InnerException;
				while (_InnerException != null)
				{
					_Resultaat.Melding += $", {_InnerException.Message}";
					_InnerException = (Exception)_InnerException.InnerException;
				}
			}

			return _Resultaat;
		}

		/// <summary>
		/// Remembered by OpenDatabasePartitie only; m_OpenHPid stays Guid.Empty otherwise, which is
		/// what HerOpenDatabasePartitie tests for.
		/// </summary>
		private bool m_OpenAlleenLezen;
		private string m_OpenNaam;
		private Guid m_OpenHPid;

		static ILog m_Logger = LogManager.GetLogger<DhGebouwModel>();
	}
}
