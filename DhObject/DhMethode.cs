/*
 * Base for calculation methods that belong to a model item. It keeps a list of variables and a
 * mapping from variable names to references into the model. Equality, copying, context
 * copy/replace and binary and XML serialization are built from those two fields plus the base
 * object. Subclasses supply the protected VoerUit and the file hooks (ControleerBestand,
 * GeefBestandsNaam, GeefBestandsVariabelen, KoppelAanAlleenWaarde, GeefUitvoerReferenties), which
 * default here to neutral results. ControleerParameters and MergeVariabelen compare the stored
 * variables with the file's variables and fill the mapping. GelijkeWaarde keeps a cache of last
 * values so an execution can tell whether any input changed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using LorsaLin;
using BelroRia;
using DhAfbeeldstijl;
using DhGeometrie;
using DhEval;

namespace DhObject
{
	/// <summary>Klasse Methode</summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhMethode : DhBasisObject
	{
		// variabelen
		private const string mKlasseNaam = "DhObject.DhMethode";

		/// <summary>
		/// Variables known to the method; compared in Equals and written in Write, but left alone
		/// by the context operations.
		/// </summary>
		private DhBasisVariabelen mVariabelen;
		/// <summary>
		/// Mapping rows pair a variable name (Bron) with a model reference (Doel); the mapping's
		/// Ouder must point back to this method.
		/// </summary>
		private DhItemMappings mMapping;



		#region constructors
		public DhMethode()
			: base()
		{
			mVariabelen = new DhBasisVariabelen();
			// A fresh mapping gets this method as its parent so the mapping can reach the owning
			// method.
			mMapping = new DhItemMappings();
			mMapping.Ouder = this;
		}

		// Copyconstructor
		public DhMethode(DhMethode Object)
			: base(Object)
		{
			mVariabelen = new DhBasisVariabelen(Object.mVariabelen);
			// The copied mapping is re-parented to the new object; otherwise it would still point
			// at the source method.
			mMapping = new DhItemMappings(Object.mMapping);
			mMapping.Ouder = this;
		}
		#endregion constructors



		#region public properties
		#region Ouders

		/// <summary>Geeft DhItem waarin object is opgenomen</summary>
		public DhItem ItemObject
		{
			get
			{
				// Null when the parent is not a DhItem; Model and DbObject then also return null.
				return Ouder as DhItem;
			}
		}

		/// <summary>Geeft DhModel waarin object is opgenomen</summary>
		public DhModel Model
		{
			get
			{
				if (ItemObject == null)
					return null;
				return ItemObject.Model;
			}
		}

		/// <summary>Geeft DhDbObject waarin object is opgenomen</summary>
		public DhDbObject DbObject
		{
			get
			{
				if (ItemObject == null)
					return null;
				return ItemObject.DbObject;
			}
		}
		#endregion Ouders


		/// <summary>Geeft/zet DhVariabelen object</summary>
		public DhBasisVariabelen Variabelen
		{
			get
			{
				return mVariabelen;
			}
			set
			{
				mVariabelen = value;
			}
		}
		
		/// <summary>Geeft/zet mapping van variabelen naar modelobjecten</summary>
		public DhItemMappings Mapping
		{
			get
			{
				return mMapping;
			}
			// Unlike Variabelen, the mapping may not become null, and every assigned mapping is
			// re-parented to this method.
			set
			{
				if (value == null)
					throw new DhException("Mapping kan niet null worden in DhMethode");
				mMapping = value;
				mMapping.Ouder = this;
			}
		}
		#endregion public properties



		#region public methods
		/**
		 * <inherit />
		 */
		public override bool Equals(IDhBasisObject PA)
		{ 
			// When PA is another kind of object, only the base comparison decides.
			if (PA is DhMethode)
			{
				DhMethode Testobject = PA as DhMethode;
				if (!mVariabelen.Equals(Testobject.mVariabelen))
					return false;
				if (!mMapping.Equals(Testobject.mMapping))
					return false;
			}
			return base.Equals(PA);
		}

		/**
		 * <inherit />
		 */
		public override IDhBasisObject Copy()
		{
			return new DhMethode(this);
		}

		/**
		 * <inherit />
		 */
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhMethode))
				throw new DhException("Illegale aanroep van DhMethode.ContextEquals");
			DhMethode VergObj = Obj as DhMethode;
			// Context equality looks only at ObjectId and the mapping's context, not at the
			// variables.
			if (!this.ObjectId.Equals(VergObj.ObjectId))
				return false;
			if (!mMapping.ContextEquals(VergObj.mMapping))
				return false;
			return true;
		}

		/**
		 * <inherit />
		 */
		public override IDhBasisObject ContextCopy()
		{
			// The copy carries only ObjectId and the mapping's context; its variables stay empty.
			DhMethode Methode = new DhMethode();
			Methode.ObjectId = this.ObjectId;
			Methode.Mapping = mMapping.ContextCopy() as DhItemMappings;
			return Methode;
		}

		/**
		 * <inherit />
		 */
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhMethode))
				throw new DhException("Illegale aanroep van DhMethode.ContextReplace");
			DhMethode Methode = Obj as DhMethode;
			// Replacing context is allowed only between objects with the same ObjectId; only the
			// mapping takes over the other object's context.
			if (this.ObjectId != Methode.ObjectId)
				throw new DhException("ObjectId verandert bij DhMethode.ContextReplace");
			// don't touch mVariabelen
			mMapping.ContextReplace(Methode.mMapping);
		}

		/**
		 * <inherit />
		 */
		public override void Write(BinaryWriter Bestand)
		{
			// Binary order is version, variables, mapping, base object; Read must consume them in
			// exactly this order.
			const int mSchemaVersie = 1;
			Bestand.Write(mSchemaVersie);
			mVariabelen.Write(Bestand);
			mMapping.Write(Bestand);
			base.Write(Bestand);
		}

		/**
		 * <inherit />
		 */
		public override void Read(BinaryReader Bestand)
		{
			int SchemaVersie = Bestand.ReadInt32();
			// Only schema version 1 is accepted, so the block below always runs after this check.
			if (SchemaVersie < 1 || SchemaVersie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhMethode");
			if (SchemaVersie >= 1)
			{
				mVariabelen.Read(Bestand);
				mMapping.Read(Bestand);
				base.Read(Bestand);
			}
		}

		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			// The base object is written as the first child, then the Variabelen and Mapping
			// elements. XmlRead relies on these positions: child 0 for the base, 1 for Variabelen,
			// 2 for Mapping.
			System.Xml.XmlElement MyNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(MyNode, 1);

			base.XmlWrite(MyNode);

			System.Xml.XmlElement VarNode = DhXml.XmlCreateElement(MyNode, "Variabelen");
			mVariabelen.XmlWrite(VarNode);

			System.Xml.XmlElement MapNode = DhXml.XmlCreateElement(MyNode, "Mapping");
			mMapping.XmlWrite(MapNode);
		}

		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement MyNode = DhXml.XmlGetElement(Node);
			int versie = DhXml.XmlReadVersion(MyNode, 1, mKlasseNaam);
			if (versie >= 1)
			{
				base.XmlRead(MyNode.ChildNodes[0]);

				System.Xml.XmlElement VarNode = DhXml.XmlGetElement(MyNode, 1, "Variabelen", mKlasseNaam);
				mVariabelen.XmlRead(VarNode.ChildNodes[0]);

				System.Xml.XmlElement MapNode = DhXml.XmlGetElement(MyNode, 2, "Mapping", mKlasseNaam);
				mMapping.XmlRead(MapNode.ChildNodes[0]);
			}
		}


		/// <summary>Voer Methode uit</summary>
		public DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde, ref DhBasisVariabelen LaatsteWaarden, ref DhAbsoluteReferentieLijst GebruikteReferenties)
		{
			// Normal execution: the subclass reads model values rather than the stored test
			// values.
			return VoerUit(DbObject, Indicatie, ref Waarde, ref LaatsteWaarden, ref GebruikteReferenties, false);
		}

		public DhResultaat VoerTestUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde)
		{
			// No last-value cache is passed in, so the execution starts without knowledge of
			// earlier values and uses the stored variable values as test input.
			DhBasisVariabelen LaatsteWaarden = null;
			DhAbsoluteReferentieLijst GebruikteReferenties = null; // wordt niet gevuld, diende alleen initialized te worden
			return VoerUit(DbObject, Indicatie, ref Waarde, ref LaatsteWaarden, ref GebruikteReferenties, true);
		}


		/// <summary>Verwijder objecten uit mapping met bepaalde ObjectId </summary>
		public void VerwijderObjectId(Guid ObjectId)
		{
			// Walks backwards so RemoveAt does not shift rows that have not yet been checked.
			for (int i = mMapping.Count - 1; i >= 0; i--)
			{
				if ((mMapping[i].Doel.ObjectId == ObjectId))
					mMapping.RemoveAt(i);
			}
		}

		/// <summary>Controleer parameters</summary>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]
		public void ControleerParameters()
		{
			// Set before the try so the catch message can still show a name, or an empty one if
			// GeefBestandsNaam itself failed.
			string BestandsNaam = "";
			// The HandleProcessCorruptedStateExceptions attribute lets this catch also receive
			// corrupted-state exceptions raised while the file is being opened.
			try
			{
				BestandsNaam = GeefBestandsNaam();
				if (!ControleerBestand())
				{
					DhConversieLog.WriteLine(DbObject.TypeNaam + " " + DbObject.Naam + " " + DbObject.ObjectId.ToString() + ", eigenschap " + ItemObject.Naam + ": bestand " + BestandsNaam + " niet gevonden");
					return;
				}
			}
			catch (Exception e)
			{
				DhConversieLog.WriteLine("Fatale fout: " + e.Message + " in bestand " + BestandsNaam);
				return;
			}

			// Without stored variables there is nothing to compare, so the check stops after one
			// log line.
			if (Variabelen.Count == 0)
			{
				DhConversieLog.WriteLine(DbObject.TypeNaam + " " + DbObject.Naam + " " + DbObject.ObjectId.ToString() + ", eigenschap " + ItemObject.Naam + ": geen variabelen gevonden");
				return;
			}

			// One flag per stored variable, in the same order. Each file variable found by name
			// sets its flag; unknown file variables are logged as added. Flags still false after
			// the loop are logged as removed.
			var Gevonden = new List<bool>(Variabelen.Count);
			for (int i = 0; i < Variabelen.Count; i++)
				Gevonden.Add(false);
			var BestandsVariabelen = GeefBestandsVariabelen();
			for (int i = 0; i < BestandsVariabelen.Count; i++)
			{
				string BVarNaam = BestandsVariabelen[i].Naam;
				int iv = Variabelen.IndexOf(BVarNaam);
				if (iv < 0)
					DhConversieLog.WriteLine(DbObject.TypeNaam + " " + DbObject.Naam + " " + DbObject.ObjectId.ToString() + ", eigenschap " + ItemObject.Naam + ": variabele " + BVarNaam + " is toegevoegd");
				else
					Gevonden[iv] = true;

				// controleer of een numerieke parameter (geen tonen-variabele) met waarde 0 gekoppeld is aan <alleen waarde>
				if (BestandsVariabelen[i] is DhGeParameter)
				{
					DhGeParameter par = BestandsVariabelen[i] as DhGeParameter;
					// Parameters whose names end in "tonen" are exempt from the zero-value check.
					if (!IsTonenParameter(par.Naam))
					{
						// A double parameter with value 0.0 that is mapped through a relative
						// reference with any indication other than AlleenWaardeIndicatie is
						// reported.
						if ((par.WaardeType == eItemWaardeType.DhDouble) && (par.Waarde != null) && ((double)par.Waarde == 0.0))
						{
							DhRelatieveReferentie Ref = Mapping[BVarNaam] as DhRelatieveReferentie;
							if ((Ref != null) && (Ref.Indicatie != eRefWaardeIndicatie.AlleenWaardeIndicatie))
								DhConversieLog.WriteLine(DbObject.TypeNaam + " " + DbObject.Naam + " " + DbObject.ObjectId.ToString() + ", eigenschap " + ItemObject.Naam + ": variabele " + BVarNaam + " is niet gekoppeld aan <alleen waarde>!");
						}
					}
				}
			}
			for (int i = 0; i < Variabelen.Count; i++)
			{
				if (!Gevonden[i])
					DhConversieLog.WriteLine(DbObject.TypeNaam + " " + DbObject.Naam + " " + DbObject.ObjectId.ToString() + ", eigenschap " + ItemObject.Naam + ": variabele " + Variabelen[i].Naam + " is verwijderd");
			}
		}


		/// <summary>Controleer en retourneer ItemLijst van Cad Codes in de berekening</summary>
		public virtual DhItemLijst ControleerCadCodes(DhDbObject DbObject)
		{
			return new DhItemLijst();
		}
		#endregion public methods


		#region public virtual methods
		/// <summary>Geef alle referenties die invoerende getallen in de berekening zijn</summary>
		public virtual DhReferentieLijst GeefInvoerReferenties()
		{
			// Collects the non-null Doel of each mapping row, in mapping order.
			DhReferentieLijst InvoerReferenties = new DhReferentieLijst();
			for (int i = 0; i < mMapping.Count; i++)
			{
				DhReferentie Ref = Mapping[i].Doel;
				if (Ref != null)
					InvoerReferenties.Add(Ref);
			}
			return InvoerReferenties;
		}

		/// <summary>Geef alle referenties die uitvoerend zijn in de berekening</summary>
		public virtual DhReferentieLijst GeefUitvoerReferenties()
		{
			return new DhReferentieLijst();
		}

		/// <summary>Kijk of variabele een in-/uitvoer parameter is (maw als deze meegegeven moet worden naar het berkeningsbestand)</summary>
		public virtual bool IsUitVariabele(string VarNaam)
		{
			return false;
		}

		/// <summary>Kijk of een itemId uitvoerend is in de huidige berekening</summary>
		public bool ItemInHuidigObjectIsUitvoer(Guid ItemId, bool WaardeIndicatie)
		{
			// With the base's empty output list this always returns false; only subclasses that
			// report output references can yield true.
			DhReferentieLijst uitvoer = GeefUitvoerReferenties();
			for (int i = 0; i < uitvoer.Count; i++)
			{
				DhRelatieveReferentie Ref = uitvoer[i] as DhRelatieveReferentie;
				if (Ref != null)
				{
					// A null ObjectPad means the reference points into the same object, so only
					// items of this object count.
					if ((Ref.ObjectPad == null) && (uitvoer[i].ItemId == ItemId))
					{ // item is uitvoerend in dit object
						if (WaardeIndicatie)
						{
							// WaardeIndicatie true accepts any value indication; false accepts
							// only DynamischBereikIndicatie.
							if (DhRelatieveReferentie.IsWaardeIndicatie(Ref.Indicatie))
								return true;
						}
						else
						{ // dynamische versie bepalen
							if (Ref.Indicatie == eRefWaardeIndicatie.DynamischBereikIndicatie)
								return true;
						}
					}
				}
			}
			return false;
		}


		/// <summary>Merge nieuwe variabelen</summary>
		public virtual void MergeVariabelen(DhMethode OudeMethode, DhDbObject DbObject, bool ItemContainersMag)
		{
			// Each variable gets a mapping in up to three steps: the old method's non-empty
			// reference for the same name, then an item of DbObject whose Naam or "Verkort" info
			// matches case-insensitively, then, if ItemContainersMag, an item in the containers of
			// related object types.
			for (int i = 0; i < Variabelen.Count; i++)
			{
				string BVarNaam = Variabelen[i].Naam;

				if (OudeMethode != null)
				{
					DhBasisVariabele OVar = OudeMethode.Variabelen[BVarNaam];
					if (OVar != null)
					{
						DhReferentie MapRef = OudeMethode.Mapping[OVar.Naam];
						if ((MapRef != null) && !MapRef.IsLeeg)
						{
							DhItemMapping MapRegel = new DhItemMapping();
							MapRegel.Bron = BVarNaam;
							MapRegel.Doel = MapRef.Copy() as DhReferentie;
							Mapping.Add(MapRegel);
						}
					}
				}

				// Searches only when no mapping exists yet for this name, including one just
				// copied from the old method.
				if (Mapping[BVarNaam] == null)
				{ // suggestie
					foreach (DhItem Item in DbObject.Items)
					{
						bool Gevonden = false;
						if (string.Compare(Item.Naam, BVarNaam, true) == 0)
							Gevonden = true;
						else if (string.Compare(Item.GeefInfo("Verkort"), BVarNaam, true) == 0)
							Gevonden = true;
						if (Gevonden)
						{
							DhItemMapping MapRegel = new DhItemMapping();
							MapRegel.Bron = BVarNaam;
							// A null object path keeps the reference inside DbObject; the third
							// argument comes from KoppelAanAlleenWaarde, which is false in this
							// class.
							MapRegel.Doel = new DhRelatieveReferentie(null, Item.ObjectId, KoppelAanAlleenWaarde(Variabelen[i]));
							Mapping.Add(MapRegel);
							break;
						}
					}
				}

				if (Mapping[BVarNaam] == null && ItemContainersMag)
				{ // suggestie in objecten van andere types
					// Gets the object-type indices for the BOTIndex of DbObject's type; each is
					// tried in order until a mapping exists.
					List<Int32> OTIndexen = DorviNo.AldeRenDictionary.GeefDOTsVanBOT(DorviNo.AldeRenDictionary.ObjectType(DbObject.Klasse).BOTIndex);
					int otIndex = 0;
					// Stops at the first object type whose container yields a match.
					while (otIndex < OTIndexen.Count && Mapping[BVarNaam] == null)
					{
						DorviNo.DhDbObjectType ObjectType = DorviNo.AldeRenDictionary.ObjectType(OTIndexen[otIndex]);
						DhDbObject ItemContainer = DbObject.Model.GeefItemContainer(ObjectType.KlasseEnum);
						foreach (DhItem Item in ItemContainer.Items)
						{
							bool Gevonden = false;
							if (string.Compare(Item.Naam, BVarNaam, true) == 0)
								Gevonden = true;
							else if (string.Compare(Item.GeefInfo("Verkort"), BVarNaam, true) == 0)
								Gevonden = true;
							if (Gevonden)
							{
								DhItemMapping MapRegel = new DhItemMapping();
								MapRegel.Bron = BVarNaam;
								MapRegel.Doel = new DhRelatieveReferentie(null, Item.ObjectId, KoppelAanAlleenWaarde(Variabelen[i]));
								Mapping.Add(MapRegel);
								break;
							}
						}
						otIndex++;
					}
				}
			}

		}


		/// <summary>Kijk of variabele aan alleenwaarde moet worden gekoppeld</summary>
		public virtual bool KoppelAanAlleenWaarde(DhBasisVariabele Variabele)
		{
			return false;
		}


		/// <summary>Geef bestandsvariabele</summary>
		public DhBasisVariabele GeefBestandsVariabele(string Naam)
		{
			DhBasisVariabelen BestandsVariabelen = GeefBestandsVariabelen();
			return BestandsVariabelen[Naam];
		}
		#endregion public virtual methods



		#region private methods
		// Voer Methode uit
		protected virtual DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde, ref DhBasisVariabelen LaatsteWaarden, ref DhAbsoluteReferentieLijst GebruikteReferenties, bool GebruikTestVars)
		{
			// Every concrete method must override this; calling it on a plain DhMethode fails.
			throw new DhException("DhMethode.VoerUit moet overridden worden");
		}

		/// <summary>
		/// Returns true only if the cache already holds this name with the same type and an equal
		/// value; otherwise it updates the cache and returns false. Example: first call "L", 2.0
		/// adds the entry and gives false; a second call with 2.0 gives true; a call with 3.0
		/// stores 3.0 and gives false.
		/// </summary>
		protected bool GelijkeWaarde(DhBasisVariabelen LaatsteWaarden, string VarNaam, eItemWaardeType VarType, object VarWaarde)
		{
			DhBasisVariabele Var = LaatsteWaarden[VarNaam];
			if (Var == null)
			{
				Var = new DhBasisVariabele();
				Var.Naam = VarNaam;
				Var.WaardeType = VarType;
				Var.Waarde = WaardeCopy(VarType, VarWaarde);
				LaatsteWaarden.Add(Var);
				return false;
			}
			if (Var.WaardeType != VarType)
			{
				Var.WaardeType = VarType;
				Var.Waarde = VarWaarde;
				return false;
			}
			if (!WaardeEquals(VarType, Var.Waarde, VarWaarde))
			{
				Var.Waarde = WaardeCopy(VarType, VarWaarde);
				return false;
			}
			return true;
		}

		// Controleer of bestand bestaat
		protected virtual bool ControleerBestand()
		{
			return true;
		}

		// Geef bestandsnaam
		protected virtual string GeefBestandsNaam()
		{
			return "";
		}

		// Geef bestandsvariabelen
		protected virtual DhBasisVariabelen GeefBestandsVariabelen()
		{
			return new DhBasisVariabelen();
		}

		/// <summary>
		/// Case-sensitive and the name must be longer than the suffix: "lijntonen" gives true,
		/// while "tonen" alone gives false.
		/// </summary>
		protected static bool IsTonenParameter(string ParameterNaam)
		{
			if (ParameterNaam.Length > 5 && ParameterNaam.Substring(ParameterNaam.Length - 5) == "tonen")
				return true;
			return false;
		}

		private object WaardeCopy(eItemWaardeType WaardeType, object Waarde)
		{
			// Geometry and bestek rules are kept by reference; an instance is cached as its
			// WriteWuid bytes; everything else is copied by type through DhWaarde.Copy.
			if (Waarde is DhGeGeometrie)
				return Waarde; // waarde is copysafe
			if (Waarde is DhBestekRegels)
				return Waarde; // waarde is copysafe
			if (Waarde is DhInstantie)
				return (Waarde as DhInstantie).WriteWuid();
			return DhWaarde.Copy(WaardeType, Waarde);
		}

		private bool WaardeEquals(eItemWaardeType WaardeType, object Waarde1, object Waarde2)
		{
			// Geometry and bestek rules match only when they are the same object, which mirrors
			// how WaardeCopy stores them.
			if (Waarde1 is DhGeGeometrie || Waarde2 is DhGeGeometrie)
				return (Waarde1 == Waarde2); // waarde is copysafe
			if (Waarde1 is DhBestekRegels || Waarde2 is DhBestekRegels)
				return (Waarde1 == Waarde2); // waarde is copysafe
			if (Waarde1 is DhInstantie || Waarde2 is DhInstantie)
			{
				// Either side may be the cached byte form or a live instance; both are reduced to
				// WriteWuid bytes and compared byte by byte.
				byte[] bytes1 = Waarde1 as byte[];
				if ((bytes1 == null) && (Waarde1 is DhInstantie))
					bytes1 = (Waarde1 as DhInstantie).WriteWuid();
				byte[] bytes2 = Waarde2 as byte[];
				if ((bytes2 == null) && (Waarde2 is DhInstantie))
					bytes2 = (Waarde2 as DhInstantie).WriteWuid();
				if (bytes1 == null || bytes2 == null || (bytes1.Length != bytes2.Length))
					return false;
				for (int i = 0; i < bytes1.Length; i++)
					if (bytes1[i] != bytes2[i])
						return false;
				return true; 
			}
			// Database objects never compare equal, so such an input always counts as changed.
			if (Waarde1 is DhDbObject || Waarde2 is DhDbObject)
				return false; // vergelijken niet toestaan
			return DhWaarde.Equals(WaardeType, Waarde1, Waarde2);
		}
		#endregion private methods
	}
}
