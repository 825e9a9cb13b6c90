/*
 * Builds static in-memory lookup tables from database reads. BOTInfo.Initieer slices the search
 * maps into a BOT, DOT and DO tree. Each constructor fills itself through its Laad and then adds
 * itself to its class's static Hashtable keyed by ID, so a duplicate ID throws from Hashtable.Add.
 * EigInfo.Initieer finds each property's DOT through DOTInfo.DOTBijDOTID, so it must run after
 * BOTInfo.Initieer; BedrInfo.Initieer does not depend on either. Each Initieer is guarded by its
 * own mIsGeinitialiseerd flag, set only at the end, and each Sluit clears the tables and resets
 * that flag so Initieer can rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using Common.Logging;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhDbData.Info;
using DhDbData.MemoryDb;
using DhObject;

namespace CYMELIA
{
	/// <summary>
	/// Holds one BOT with its DOTs; the static members hold the whole tree built by Initieer and a
	/// lookup of every BOTInfo by ID.
	/// </summary>
	[DebuggerDisplay ("BOT info, TrivNaam={TrivNaam}, KlasseEnum={KlasseEnum}, ID={ID}")]
	public class BOTInfo
	{
		private Guid mID = Guid.Empty;
		private string mTrivNaam = string.Empty;
		private DhDbKlasseEnum mKlasseEnum;
		private bool mHeeftKenmerk;
		private bool mHeeftGroepsKenmerk;
		private List<DOTInfo> mDOTs;

		/// <summary>
		/// Filled by the BOTInfo constructor, keyed by Guid ID, and cleared only by Sluit.
		/// </summary>
		private static Hashtable mBOTBijBOTID = new Hashtable();
		/// <summary>
		/// Null until Initieer runs, and null again after Sluit.
		/// </summary>
		private static List<BOTInfo> mBOTDOTDOBoom = null;
		private static bool mIsGeinitialiseerd = false;

		public static Hashtable BOTBijBOTID
		{
			get { return mBOTBijBOTID; }
		}

		public static List<BOTInfo> BOTDOTDOBoom
		{
			get { return mBOTDOTDOBoom; }
		}

		public Guid ID
		{
			get { return mID; }
		}

		/// <summary>
		/// Stays Guid.Empty unless EigInfo.Initieer finds a property named cCylebexGoedgekeurd on
		/// one of this BOT's DOTs.
		/// </summary>
		public Guid CylebexGoedgekeurdEigId { get; internal set; } = Guid.Empty;

		public DhDbKlasseEnum KlasseEnum
		{
			get { return mKlasseEnum; }
		}

		public string TrivNaam
		{
			get { return mTrivNaam; }
		}

		public bool HeeftKenmerk
		{
			get { return mHeeftKenmerk; }
		}

		public bool HeeftGroepsKenmerk
		{
			get { return mHeeftGroepsKenmerk; }
		}

		public List<DOTInfo> DOTs
		{
			get { return mDOTs; }
		}

		/// <summary>
		/// Laad creates the DOTs, which register themselves in DOTInfo.DOTBijDOTID, before this BOT
		/// is added to mBOTBijBOTID. If Laad throws, the BOT is not registered, but DOTs already
		/// created stay in that table.
		/// </summary>
		internal BOTInfo (Guid BOTID, List<Guid> DOTIDs, List<DhDbInfoAlgObject> DOs)
		{
			mID = BOTID;
			Laad (DOTIDs, DOs);
			mBOTBijBOTID.Add (mID, this);
		}

		internal static void Initieer (List<DhDbZkBotZoekMap> BOTZoekMaps, List<DhDbZkDotZoekMap> DOTZoekMaps)
		{
			if (mIsGeinitialiseerd)
				return;

			// Reads all active Deelobject records once and hands the full list to every DOT, which
			// picks out its own records by KlasseId.
			List<DhDbInfoAlgObject> DOs = DhDbAlgObject.LeesLijst
			(
				DhDbDataManager.WildCardGuid,
				DhDbAlgObjectType.Deelobject,
				true,
				false,
				Zoektocht.DBProjectID,
				(byte)DhDbObjectStatus.Actueel
			);

			mBOTDOTDOBoom = new List<BOTInfo>();

			// Each map's DotIndex marks where its DOTs start in DOTZoekMaps, and the next map's
			// DotIndex marks where they end. The last map therefore only serves as an end bound
			// and yields no BOT. With DotIndex values 0, 3 and 5, the first BOT gets DOT maps 0 to
			// 2 and the second gets 3 to 4.
			for (int z = 0; z < BOTZoekMaps.Count - 1; z++)
			{
				Guid BOT_ID = BOTZoekMaps[z].BotId;

				int DOTIdx = BOTZoekMaps[z].DotIndex;
				int DOTIdxNext = BOTZoekMaps[z + 1].DotIndex;

				List<Guid> DOTIDs = new List<Guid>();
				for (int tel = DOTIdx; tel < DOTIdxNext; tel++)
#pragma warning disable CA1806 // Do not ignore method results
					DOTIDs.Add(DOTZoekMaps[tel].DotId);
#pragma warning restore CA1806 // Do not ignore method results

				BOTInfo BOT = new BOTInfo (BOT_ID, DOTIDs, DOs);
				mBOTDOTDOBoom.Add (BOT);
			}

			mIsGeinitialiseerd = true;
		}

		/// <summary>
		/// Also clears the DOT and DO lookup tables, since those are filled while the BOT tree is
		/// built; the EigInfo and BedrInfo tables are left to their own Sluit.
		/// </summary>
		internal static void Sluit ()
		{
			if (!mIsGeinitialiseerd)
				return;

			mBOTBijBOTID.Clear();
			DOTInfo.DOTBijDOTID.Clear();
			DOInfo.DOBijDOID.Clear();
			mBOTDOTDOBoom = null;
			mIsGeinitialiseerd = false;
		}

		private void Laad (List<Guid> DOTIDs, List<DhDbInfoAlgObject> DOs)
		{
			if (DOTIDs == null || DOs == null)
				throw new ArgumentNullException ("Null argument aangeleverd");

			// Type data comes from AldeRenDictionary; an ID for which it returns null aborts the
			// whole load with an exception.
			DhDbObjectType BOT = AldeRenDictionary.ObjectType(mID);
			if (BOT == null)
				throw new Exception ("Onbekende BOT ID aangetroffen");

			mKlasseEnum = BOT.KlasseEnum;
			mTrivNaam = BOT.AfbeeldNaam.Trim();
			// A BOT counts as having a Kenmerk or GroepsKenmerk when the matching item Guid is not
			// empty.
			mHeeftKenmerk = BOT.KenmerkItemGuid != Guid.Empty;
			mHeeftGroepsKenmerk = BOT.GroepsKenmerkItemGuid != Guid.Empty;
			mDOTs = new List<DOTInfo>();

			// DOTs keep the order of DOTIDs, which is the order of DOTZoekMaps.
			for (int z = 0; z < DOTIDs.Count; z++)
				mDOTs.Add (new DOTInfo (DOTIDs[z], this, DOs));
		}
	}

	/// <summary>
	/// Holds one DOT, its parent BOT and its DOs sorted by SysNaam; every instance is registered in
	/// DOTBijDOTID.
	/// </summary>
	[DebuggerDisplay ("DOT info, TrivNaam={TrivNaam}, KlasseEnum={KlasseEnum}, ID={ID}")]
	public class DOTInfo
	{
		private Guid mID = Guid.Empty;
		private string mTrivNaam = string.Empty;
		private DhDbKlasseEnum mKlasseEnum;
		private BOTInfo mBOT;
		private List<DOInfo> mDOs;
		private DhDbDeelobjectType mDOTType;

		private static Hashtable mDOTBijDOTID = new Hashtable();

		public static Hashtable DOTBijDOTID
		{
			get { return mDOTBijDOTID; }
		}

		public Guid ID
		{
			get { return mID; }
		}

		public DhDbKlasseEnum KlasseEnum
		{
			get { return mKlasseEnum; }
		}

		public string TrivNaam
		{
			get { return mTrivNaam; }
		}

		public BOTInfo BOT
		{
			get { return mBOT; }
		}

		public List<DOInfo> DOs
		{
			get { return mDOs; }
		}

		/// <summary>
		/// All three flags compare the single mDOTType value, so at most one of them is true.
		/// </summary>
		public bool IsKenmerk
		{
			get { return mDOTType == DhDbDeelobjectType.Kenmerk; }
		}

		public bool IsGroepsKenmerk
		{
			get { return mDOTType == DhDbDeelobjectType.GroepsKenmerk; }
		}

		public bool IsOpbouw
		{
			get { return mDOTType == DhDbDeelobjectType.Opbouw; }
		}

		internal DOTInfo (Guid DOTID, BOTInfo BOT, List<DhDbInfoAlgObject> DOs)
		{
			mID = DOTID;
			mBOT = BOT;
			Laad (DOs);
			mDOTBijDOTID.Add (mID, this);
		}

		private void Laad (List<DhDbInfoAlgObject> DOs)
		{
			if (DOs == null)
				throw new ArgumentNullException ("Null argument aangeleverd");

			DhDbObjectType DOT = AldeRenDictionary.ObjectType(mID);
			if (DOT == null)
				throw new Exception ("Onbekende DOT ID aangetroffen");

			mKlasseEnum = DOT.KlasseEnum;
			mTrivNaam = DOT.AfbeeldNaam.Trim();
			mDOTType = DOT.DbDeelobjectType;

			// Scans the full DO list for records whose KlasseId equals this DOT's ID, so every DOT
			// walks every DO once.
			List<DhDbInfoAlgObject> DOT_DOs = DOs.FindAll(
				delegate (DhDbInfoAlgObject DO) { return DO.Record.KlasseId == this.mID; }
				);

			mDOs = new List<DOInfo>();

			for (int y = 0; y < DOT_DOs.Count; y++)
			{
				DhDbInfoAlgObject data = DOT_DOs[y];
				mDOs.Add (new DOInfo (data.Record.Id, this, data));
			}

			// Sorts with string.Compare, which uses the current culture, so the order of names can
			// differ between cultures.
			mDOs.Sort (delegate (DOInfo X, DOInfo Y) { return string.Compare (X.SysNaam, Y.SysNaam); });
		}
	}

	/// <summary>
	/// Holds one DO read from its database record; each instance is registered in DOBijDOID.
	/// </summary>
	[DebuggerDisplay ("DO info, SysNaam={SysNaam}, Pop={Populariteit}, ID={ID}")]
	public class DOInfo
	{
		private Guid mID = Guid.Empty;
		private string mSysNaam = string.Empty;
		private string[] mSysSynoniemen;
		private int mPopulariteit;
		private Guid mOuderID = Guid.Empty;
		private DOTInfo mDOT;

		private static Hashtable mDOBijDOID = new Hashtable();

		public static Hashtable DOBijDOID
		{
			get { return mDOBijDOID; }
		}

		public Guid ID
		{
			get { return mID; }
		}

		public string SysNaam
		{
			get { return mSysNaam; }
		}

		public string[] SysSynoniemen
		{
			get { return mSysSynoniemen; }
		}

		public int Populariteit
		{
			get { return mPopulariteit; }
		}

		public Guid OuderID
		{
			get { return mOuderID; }
		}

		public DOTInfo DOT
		{
			get { return mDOT; }
		}

		internal DOInfo (Guid DOID, DOTInfo DOT, DhDbInfoAlgObject DO)
		{
			mID = DOID;
			mDOT = DOT;
			Laad (DO);
			// Registration follows Laad, so a null record throws before anything is added.
			mDOBijDOID.Add (mID, this);
		}

		private void Laad (DhDbInfoAlgObject DO)
		{
			if (DO == null)
				throw new ArgumentNullException ("Null argument aangeleverd");

			// Synonyms are split on ';' with empty parts dropped, so "a;;b" gives two entries.
			// When there are no synonyms, mSysSynoniemen stays null, and callers must allow for
			// that.
			mSysNaam = DO.Record.Naam.Trim();
			if (!string.IsNullOrEmpty (DO.Record.Synoniemen))
				mSysSynoniemen = DO.Record.Synoniemen.Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			mPopulariteit = DO.Record.Populariteit;
			mOuderID = DO.Record.BoomouderAlgObjectId;
		}

		public override string ToString()
		{
			return SysNaam;
		}
	}

	/// <summary>
	/// Describes one property of a DOT; the static members split the loaded properties into a
	/// lookup by ID and a separate list of NL-SfB properties.
	/// </summary>
	[DebuggerDisplay ("Eig info, SysNaam={SysNaam}, Waardetype={Waardetype}, ID={ID}")]
	public class EigInfo
	{
		public const string cNLSfBEigSysNaam = "NL-SfB tabel 1";
		public const string cCylebexGoedgekeurd = "CYLEBEX_goedgekeurd";
		public const string cNLSfBEigTrivNaam = "NL-SfB";

		private Guid mID = Guid.Empty;
		private string mSysNaam = string.Empty;
		private string[] mSysSynoniemen;
		private eItemWaardeType mWaardetype;
		private DhItemClassificatie mClassificatie;
		private string mEenheid = string.Empty;

		private DOTInfo mDOT;

		private static Hashtable mEigBijEigID = new Hashtable();
		/// <summary>
		/// May hold several entries, one per DOT that carries the NL-SfB property; these entries
		/// are kept out of mEigBijEigID.
		/// </summary>
		private static List<EigInfo> mNLSfBEigs = new List<EigInfo>();
		private static bool mIsGeinitialiseerd = false;

		public static Hashtable EigBijEigID
		{
			get { return mEigBijEigID; }
		}

		public static List<EigInfo> NLSfBEigs
		{
			get { return mNLSfBEigs; }
		}

		public Guid ID
		{
			get { return mID; }
		}
		
		/// <summary>
		/// Set true by the constructor; other code may clear it.
		/// </summary>
		public bool Geldig { get; set; }

		public string SysNaam
		{
			get { return mSysNaam; }
		}

		public string[] SysSynoniemen
		{
			get { return mSysSynoniemen; }
		}

		public eItemWaardeType Waardetype
		{
			get { return mWaardetype; }
		}

		public string Eenheid
		{
			get { return mEenheid; }
		}

		public DhItemClassificatie Classificatie
		{
			get { return mClassificatie; }
		}

		/// <summary>
		/// Follows the DOT to its BOT, so it needs a non-null DOT.
		/// </summary>
		public BOTInfo BOT
		{
			get { return mDOT.BOT; }
		}

		public DOTInfo DOT
		{
			get { return mDOT; }
		}

		/// <summary>
		/// Rejects a null item, and any item whose DbItemType is not Eigenschap, by throwing
		/// ArgumentNullException.
		/// </summary>
		internal EigInfo (DhItem EigItem, DOTInfo DOT)
		{
			if (EigItem == null)
				throw new ArgumentNullException ("Null argument aangeleverd");

			if (EigItem.DbItemType != DhDbItemType.Eigenschap)
				throw new ArgumentNullException ("Item is geen eigenschap");

			mID = EigItem.ObjectId;
			mSysNaam = EigItem.Naam.Trim();
			if (!string.IsNullOrEmpty (EigItem.Synoniemen))
				mSysSynoniemen = EigItem.Synoniemen.Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

			mWaardetype = EigItem.WaardeType;
			mEenheid = EigItem.GeefInfo ("Eenheid");

			// Falls back to a new DhItemClassificatie, so Classificatie is never null.
			mClassificatie = EigItem.Classificatie != null? EigItem.Classificatie: new DhItemClassificatie();
			mDOT = DOT;
			Geldig = true;
		}

		internal static void Initieer (DhModel Model, List<BOTInfo> Boom)
		{
			if (mIsGeinitialiseerd)
				return;

			// Reads every active Eigenschap item of the model's database; the loop then filters
			// the items step by step.
			List<DhDbInfoItem> EigenschapsInfos = DhDbItem.LeesLijst(DhDbItemType.Eigenschap, Model.DatabaseId, (byte)DhDbObjectStatus.Actueel);

			foreach (DhDbInfoItem dbInfoEigenschap in EigenschapsInfos)
			{
				if (!IsWaardetypeRelevant (dbInfoEigenschap.Record.WaardeType))
					continue;

				// Properties with no container in the model, or not found in that container's
				// Items, are skipped.
				DhDbObject DOEigenschapContainer = Model.GeefItemContainer (dbInfoEigenschap.Record.Id); 
				if (DOEigenschapContainer == null)
					continue;

				DhItem DOEigenschap = DOEigenschapContainer.Items[dbInfoEigenschap.Record.Id];
				if (DOEigenschap == null)
					continue;

				// The DOT is found through the table that BOTInfo.Initieer fills. If that has not
				// run, every lookup gives null, nothing is added, and the check after the loop
				// throws.
				DOTInfo DOT = DOTInfo.DOTBijDOTID[dbInfoEigenschap.Record.KlasseId] as DOTInfo;

				// The approval property is recorded on the BOT before the searchability filter
				// runs, so it is kept even when the property itself is not searchable.
				if(DOEigenschap.Naam == cCylebexGoedgekeurd &&
					DOT != null)
				{
					DOT.BOT.CylebexGoedgekeurdEigId = DOEigenschap.ObjectId;
				}

				// Keeps a property only if it is searchable or overridably searchable; a property
				// whose trimmed name is the NL-SfB system name is kept either way.
				if ((!DOEigenschap.Zoekbaar && !DOEigenschap.ZoekbaarOverrulebaar) && DOEigenschap.Naam.Trim() != cNLSfBEigSysNaam)
					continue;

				if (DOT == null)
					continue;

				EigInfo e = new EigInfo(DOEigenschap, DOT);

				// NL-SfB properties go to the list and all others to the table keyed by ID, where
				// a repeated ID makes Hashtable.Add throw.
				if(e.SysNaam != cNLSfBEigSysNaam)
					mEigBijEigID.Add(e.ID, e);
				else
					mNLSfBEigs.Add(e);
			}

			// At least one NL-SfB property is required; when there is none, the flag stays false
			// while mEigBijEigID keeps what was already added.
			if (mNLSfBEigs.Count == 0)
				throw new Exception ("Geen NL-SfB eigenschappen aangetroffen");

			mIsGeinitialiseerd = true;
		}

		internal static void Sluit ()
		{
			if (!mIsGeinitialiseerd)
				return;

			mEigBijEigID.Clear();
			// The list is replaced rather than cleared, so a list obtained earlier through
			// NLSfBEigs keeps its old entries.
			mNLSfBEigs = new List<EigInfo>();
			mIsGeinitialiseerd = false;
		}

		/// <summary>
		/// Only the range, string, double and bool value types count as relevant; any other type
		/// makes Initieer skip the property.
		/// </summary>
		public static bool IsWaardetypeRelevant (eItemWaardeType WaardeType)
		{
			return
				WaardeType == eItemWaardeType.DhBereik ||
				WaardeType == eItemWaardeType.DhString ||
				WaardeType == eItemWaardeType.DhDouble ||
				WaardeType == eItemWaardeType.DhString ||
				WaardeType == eItemWaardeType.DhBool ||
				WaardeType == eItemWaardeType.DhBool;
		}

		public override string ToString()
		{
			return SysNaam;
		}
	}

	/// <summary>
	/// Holds one Bedr with the IDs of its DOs; the static members map BOID to BedrInfo and hold the
	/// single abstract one.
	/// </summary>
	[DebuggerDisplay ("Bedr info, SysNaam={Naam}, ID={BOID}")]
	public class BedrInfo
	{
		private Guid mBOID = Guid.Empty;
		private string mNaam = string.Empty;
		private string[] mSynoniemen;
		private List<Guid> mDOIDs;
		private DhDbBedrijfVlaggenEnum mVlaggen;

		private static Hashtable mBedrBijBOID = new Hashtable();
		private static BedrInfo mAbstractBedr = null;
		private static bool mIsGeinitialiseerd = false;

		public static Hashtable BedrBijBOID
		{
			get { return mBedrBijBOID; }
		}

		public static BedrInfo AbstractBedr
		{
			get { return mAbstractBedr; }
		}

		public Guid BOID
		{
			get { return mBOID; }
		}

		public string Naam
		{
			get { return mNaam; }
		}

		public string[] Synoniemen
		{
			get { return mSynoniemen; }
		}

		public List<Guid> DOIDs
		{
			get { return mDOIDs; }
		}

		public DhDbBedrijfVlaggenEnum Vlaggen
		{
			get { return mVlaggen; }
		}

		/// <summary>
		/// Each of these two flags tests its own bit of Vlaggen.
		/// </summary>
		public bool UitgebreidTonen
		{
			get { return (Vlaggen & DhDbBedrijfVlaggenEnum.UitgebreidTonen) == DhDbBedrijfVlaggenEnum.UitgebreidTonen; }
		}

		public bool HeeftProducten
		{
			get { return (Vlaggen & DhDbBedrijfVlaggenEnum.HeeftProducten) == DhDbBedrijfVlaggenEnum.HeeftProducten; }
		}

		/// <summary>
		/// Naam must not be null because it is trimmed; synonyms are split on ';' as in DOInfo and
		/// stay null when empty.
		/// </summary>
		internal BedrInfo (Guid BOID, List<Guid> DOIDs, string Naam, string Synoniemen, DhDbBedrijfVlaggenEnum Vlaggen)
		{
			mBOID = BOID;
			mDOIDs = DOIDs;
			mVlaggen = Vlaggen;
			
			mNaam = Naam.Trim();
			if (!string.IsNullOrEmpty(Synoniemen))
				mSynoniemen = Synoniemen.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		internal static void Initieer()
		{
			if (mIsGeinitialiseerd)
				return;

			List<DhDbZkInitieleBedrijfInfo> BedrijfInfos;
			List<DhDbZkDoZoekResultaat> DoResultaten;

			// Fills both lists through out parameters; each BedrijfInfos entry points into
			// DoResultaten through its DoIndex.
			DhDbZoekApi.GeefInitieleBedrijvenSet(out BedrijfInfos, out DoResultaten, Zoektocht.DBProjectID, (byte)DhDbObjectStatus.Actueel);

			// Uses the same slicing as BOTInfo.Initieer: entry z takes DoResultaten from its own
			// DoIndex up to the next entry's DoIndex, and the last entry only marks the end.
			for(int z = 0, zz = BedrijfInfos.Count - 1; z < zz; z++)
			{
				Guid BOID = BedrijfInfos[z].BoId;
				List<Guid> DOIDs = new List<Guid>();
				
				int DOIdx = BedrijfInfos[z].DoIndex;
				int DOIdxNext = BedrijfInfos[z + 1].DoIndex;
				
				for (int tel = DOIdx; tel < DOIdxNext; tel++)
					DOIDs.Add (DoResultaten[tel].DoId);

				string Naam = BedrijfInfos[z].Naam;
				string Synoniemen = BedrijfInfos[z].Synoniemen;

				BedrInfo Bedr = new BedrInfo (BOID, DOIDs, Naam, Synoniemen, BedrijfInfos[z].BedrijfVlaggen);
				mBedrBijBOID.Add (BOID, Bedr);

				// The abstract Bedr is found by exact, untrimmed name. A second match throws, and
				// no match throws after the loop.
				if(Naam == "Fabrikant Abstract")
				{
					if (mAbstractBedr != null)
						throw new Exception ("Dubbele naam voor abstract bedrijf aangetroffen");

					mAbstractBedr = Bedr;
				}
			}

			if (mAbstractBedr == null)
				throw new Exception ("Abstract bedrijf niet aangetroffen");

			mIsGeinitialiseerd = true;
		}
		
		/// <summary>
		/// Resets the abstract Bedr too, so AbstractBedr is null until Initieer runs again.
		/// </summary>
		internal static void Sluit()
		{
			if (!mIsGeinitialiseerd)
				return;

			mBedrBijBOID.Clear();
			mAbstractBedr = null;
			mIsGeinitialiseerd = false;
		}

		public override string ToString()
		{
			return mNaam;
		}
	}
}
