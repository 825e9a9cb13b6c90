using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhDbData.Info;

namespace DhObject
{
    /// <summary>
    /// Klasse met specifieke eigenschappen voor Opbouw-item
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
	public class DhItemOpbouw : DhItem
	{
		//----------------------------------------------------------------------------------------------------------------------------
		//	Declaraties
		//----------------------------------------------------------------------------------------------------------------------------

		//	Data
		private int? mVolgNummer;
		private bool? mVerplicht;
		private bool? mMeerMag;
		private bool mVastgelegd;
		private bool mVerborgen;
		private bool? mIsVrijeRelatie;
		private DhBasisGuidLijst mDefaultRelatieIds;

		//	Meta
		private const string mKlasseNaam = "DhObject.DhItemOpbouw";
		//----------------------------------------------------------------------------------------------------------------------------
		//	Constructors
		//----------------------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Constructor
		/// </summary>
		public DhItemOpbouw()
		{
			mVerplicht = null;
			mVolgNummer = null;
			mMeerMag = null;
			mVastgelegd = false;
			mVerborgen = false;
			mIsVrijeRelatie = null;
			mDefaultRelatieIds = new DhBasisGuidLijst();
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Copy Constructor
		/// </summary>
		public DhItemOpbouw(DhItemOpbouw Object)
			: base(Object)
		{
			mVerplicht = Object.mVerplicht;
			mVolgNummer = Object.mVolgNummer;
			mMeerMag = Object.mMeerMag;
			mVastgelegd = Object.mVastgelegd;
			mVerborgen = Object.mVerborgen;
			mIsVrijeRelatie = Object.mIsVrijeRelatie;
			mDefaultRelatieIds = new DhBasisGuidLijst(Object.mDefaultRelatieIds);
			// Only an item with its own value owns the copied relation. Set its parent to the
			// copy, because the base copy constructor does not set it.
			if (HeeftEigenWaarde && Relatie != null)
			{
				Relatie.Ouder = this;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Constructor met Id
		/// </summary>
		public DhItemOpbouw(Guid ItemId)
			: base(ItemId)
		{
			mVerplicht = null;
			mVolgNummer = null;
			mMeerMag = null;
			mVastgelegd = false;
			mVerborgen = false;
			mIsVrijeRelatie = null;
			mDefaultRelatieIds = new DhBasisGuidLijst();
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Constructor op basis van DhItem
		/// </summary>
		private DhItemOpbouw(DhItem Item)
		{
			ObjectId = Item.ObjectId;
			base.ContextReplace(Item);
			mVerplicht = null;
			mVolgNummer = null;
			mMeerMag = null;
			mVastgelegd = false;
			mVerborgen = false;
			mIsVrijeRelatie = null;
			mDefaultRelatieIds = new DhBasisGuidLijst();
		}

		//----------------------------------------------------------------------------------------------------------------------------
		//	Properties
		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Basis klasse...
		/// </summary>
		public override string KlasseAfbeeldNaam
		{
			get
			{
				return "Opbouw";
			}
		}

    //----------------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Type van de waarde
    /// </summary>
    public override eItemWaardeType WaardeType
		{
			get
			{
				return eItemWaardeType.DhOpbouw;
			}
			set
			{
				throw new DhException("WaardeType van DhItemOpbouw kan niet gezet worden");
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Relatie die is vastgelegd?
		/// </summary>
		public override object Waarde
		{
			get
			{
				return base.Waarde;
			}
			set
			{
				// Zet context-relaties eventueel!
				DhRelatie Relatie = value as DhRelatie;
				if (Relatie != null)
				{
					Relatie.Ouder = this;
				}
				base.Waarde = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Relatie die is vastgelegd?
		/// </summary>
		public DhRelatie Relatie
		{
			get
			{
				return Waarde as DhRelatie;
			}
			set
			{
				Waarde = value;
				if (value != null)
				{
					value.Ouder = this;
				}
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Default-Id voor relatie
		/// </summary>
		private DhBasisGuidLijst DefaultRelatieIds
		{
			// The lookup is used only while this item has no defaults of its own. It tries
			// KenmerkItem, then GroepsKenmerkItem, then BronItem. An item without a source returns
			// its own list, which may be empty.
			get
			{
				// Wellicht defaults overnemen van kenmerk of groepskenmerk of bron
				if (mDefaultRelatieIds.Count == 0)
				{
					// A KenmerkItem counts only when it has defaults of its own. A BronItem is
					// followed without that check, so the lookup can run recursively up the source
					// chain.
					if (KenmerkItem is DhItemOpbouw && ((DhItemOpbouw)KenmerkItem).HeeftEigenDefaultRelatie)
					{
						return ((DhItemOpbouw)KenmerkItem).DefaultRelatieIds;
					}
					if (GroepsKenmerkItem is DhItemOpbouw && ((DhItemOpbouw)GroepsKenmerkItem).HeeftEigenDefaultRelatie)
					{
						return ((DhItemOpbouw)GroepsKenmerkItem).DefaultRelatieIds;
					}
					if (BronItem is DhItemOpbouw)
					{
						return ((DhItemOpbouw)BronItem).DefaultRelatieIds;
					}
				}
				return mDefaultRelatieIds;
			}
			set
			{
				mDefaultRelatieIds = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Heeft eigen default
		/// </summary>
		public bool HeeftEigenDefaultRelatie
		{
			// An item without BronItem has nothing to inherit from, so its own list counts as its
			// own even when it is empty.
			get
			{
				if (BronItem == null)
				{
					return true;
				}
				return mDefaultRelatieIds.Count > 0;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Type van item
		/// </summary>
		public override DhDbItemType DbItemType
		{
			get
			{
				if (IsVrijeRelatie)
				{
					return DhDbItemType.VrijeRelatie;
				}
				return DhDbItemType.Opbouw;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Overnemen kenmerken en opbouw gewenst?
		/// </summary>
		public override bool OvernemenInBouwObject
		{
			get
			{
				return true;
			}
		}
    //----------------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Verplicht
    /// </summary>
    public bool Verplicht
		{
			get
			{
				if (!mVerplicht.HasValue)
				{
					if (!(BronItem is DhItemOpbouw))
					{
						return false;
					}
					return ((DhItemOpbouw)BronItem).Verplicht;
				}
				return mVerplicht.Value;
			}
			set
			{
				mVerplicht = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Volgnummer in BouwObject
		/// </summary>
		public int VolgNummer
		{
			get
			{
				if (!mVolgNummer.HasValue)
				{
					if (!(BronItem is DhItemOpbouw))
					{
						return 0;
					}
					return ((DhItemOpbouw)BronItem).VolgNummer;
				}
				return mVolgNummer.Value;
			}
			set
			{
				mVolgNummer = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Kenmerk verborgen
		/// </summary>
		public bool Verborgen
		{
			// Unlike the other flags, a BronItem that is an DhItemOpbouw always decides this
			// value, even when the local flag has been set.
			get
			{
				if (BronItem is DhItemOpbouw)
				{
					return ((DhItemOpbouw)BronItem).Verborgen;
				}
				return mVerborgen;
			}
			set
			{
				mVerborgen = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// In UI wordt de mogelijkheid geboden om te kiezen tussen meerdere bouwobjecten in 1 of 2 opbouw-relaties
		/// </summary>
		public bool MeerMag
		{
			get
			{
				// This follows the same order as DefaultRelatieIds. When nothing is found, the
				// second null check gives false.
				if (mMeerMag == null)
				{
					if (KenmerkItem is DhItemOpbouw && ((DhItemOpbouw)KenmerkItem).HeeftEigenMeerMag)
					{
						return ((DhItemOpbouw)KenmerkItem).MeerMag;
					}
					if (GroepsKenmerkItem is DhItemOpbouw && ((DhItemOpbouw)GroepsKenmerkItem).HeeftEigenMeerMag)
					{
						return ((DhItemOpbouw)GroepsKenmerkItem).MeerMag;
					}
					if (BronItem is DhItemOpbouw)
					{
						return ((DhItemOpbouw)BronItem).MeerMag;
					}
				}
				if (mMeerMag == null)
				{
					return false;
				}
				return mMeerMag.Value;
			}
			set
			{
				mMeerMag = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		///<summary>
		/// Heeft eigen MeerMag
		/// </summary>

		public bool HeeftEigenMeerMag
		{
			get
			{
				if (BronItem == null)
				{
					return true;
				}
				return mMeerMag != null;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Relatie is vastgelegd
		/// </summary>
		public bool Vastgelegd
		{
			get
			{
				return mVastgelegd;
			}
			set
			{
				mVastgelegd = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Is het een vrije relatie?
		/// </summary>
		public bool IsVrijeRelatie
		{
			get
			{
				if (!mIsVrijeRelatie.HasValue)
				{
					if (!(BronItem is DhItemOpbouw))
					{
						return false;
					}
					return ((DhItemOpbouw)BronItem).IsVrijeRelatie;
				}
				return mIsVrijeRelatie.Value;
			}
			set
			{
				mIsVrijeRelatie = value;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Het item is niet tgv BronItem er 1, niet tgv van overnemen ouder, maar met eigen waarde/default relatie
		/// </summary>
		public override bool IsZelfstandig
		{
			get
			{
				if (base.IsZelfstandig)
				{
					return true;
				}
				return HeeftEigenDefaultRelatie;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		//	Methods
		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Equals voor DhItemOpbouw
		/// </summary>
		public override bool Equals(IDhBasisObject PA)
		{
			if (PA is DhItemOpbouw)
			{
				DhItemOpbouw Item = PA as DhItemOpbouw;
				// Only the raw fields are compared, not inherited values. Two items that show the
				// same Verplicht through different sources are therefore not equal.
				if (mVerplicht != Item.mVerplicht)
				{
					return false;
				}
				if (mVolgNummer != Item.mVolgNummer)
				{
					return false;
				}
				if (!mDefaultRelatieIds.Equals(Item.mDefaultRelatieIds))
				{
					return false;
				}
				if (mVastgelegd != Item.mVastgelegd)
				{
					return false;
				}
				if (mVerborgen != Item.mVerborgen)
				{
					return false;
				}
				if (mMeerMag != Item.mMeerMag)
				{
					return false;
				}
				if (mIsVrijeRelatie != Item.mIsVrijeRelatie)
				{
					return false;
				}
			}
			return base.Equals(PA);
		}
        //----------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Kopie van dit item
        /// </summary>
        public override LorsaLin.IDhBasisObject Copy()
        {
            return new DhItemOpbouw(this);
        }

        //-----------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Context-specifieke vergelijker
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhItemOpbouw))
			{
				throw new DhException("Illegale aanroep van DhItemOpbouw.ContextEquals");
			}
			DhItemOpbouw Item = (DhItemOpbouw)Obj;
			// IsVrijeRelatie is not part of this comparison, although ContextCopy and
			// ContextReplace do carry it.
			if (mVerplicht != Item.mVerplicht)
			{
				return false;
			}
			if (mVolgNummer != Item.mVolgNummer)
			{
				return false;
			}
			if (!mDefaultRelatieIds.Equals(Item.mDefaultRelatieIds))
			{
				return false;
			}
			if (mVastgelegd != Item.mVastgelegd)
			{
				return false;
			}
			if (mVerborgen != Item.mVerborgen)
			{
				return false;
			}
			if (mMeerMag != Item.mMeerMag)
			{
				return false;
			}
			return base.ContextEquals(Obj);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Context-specifieke copy
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			// The private constructor takes the id and context of the base copy. The properties of
			// this class are then set on top of it.
			DhItem Item = base.ContextCopy() as DhItem;
			return new DhItemOpbouw(Item)
			{
				Ouder = Ouder,
				mVerplicht = mVerplicht,
				mVolgNummer = mVolgNummer,
				mDefaultRelatieIds = mDefaultRelatieIds.Copy(),
				mVastgelegd = mVastgelegd,
				mMeerMag = mMeerMag,
				mVerborgen = mVerborgen,
				mIsVrijeRelatie = mIsVrijeRelatie
			};
		}
		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Context-specifieke replace
		/// </summary>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhItemOpbouw))
			{
				throw new DhException("Illegale aanroep van DhItemOpbouw.ContextReplace");
			}
			DhItemOpbouw Item = (DhItemOpbouw)Obj;
			mVerplicht = Item.mVerplicht;
			mVolgNummer = Item.mVolgNummer;
			// This goes through the property, so an item without defaults of its own passes on a
			// copy of its inherited list.
			mDefaultRelatieIds = Item.DefaultRelatieIds.Copy();
			mVerborgen = Item.mVerborgen;
			mMeerMag = Item.mMeerMag;
			mVastgelegd = Item.mVastgelegd;
			mIsVrijeRelatie = Item.mIsVrijeRelatie;
			base.ContextReplace(Obj);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Schrijf object naar binair bestand
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Versienummer schrijven
			Int32 iVersie = 8;
			// The field order written below must match Read for version 8: flags with presence
			// markers, Verborgen, Vastgelegd, MeerMag, defaults, VrijeRelatie, then the base
			// class.
			Bestand.Write(iVersie);

			bool bHeeftVerplicht = mVerplicht != null;
			Bestand.Write(bHeeftVerplicht);
			if (bHeeftVerplicht)
			{
				bool bVerplicht = mVerplicht.Value;
				Bestand.Write(bVerplicht);
			}
			bool bHeeftVolgnummer = mVolgNummer != null;
			Bestand.Write(bHeeftVolgnummer);
			if (bHeeftVolgnummer)
			{
				int iVolgnummer = mVolgNummer.Value;
				Bestand.Write(iVolgnummer);

			}
			Bestand.Write(mVerborgen);
			Bestand.Write(mVastgelegd);

			bHeeftVolgnummer = mMeerMag != null;
			Bestand.Write(bHeeftVolgnummer);
			if (bHeeftVolgnummer)
			{
				bool bMeerMag = mMeerMag.Value;
				Bestand.Write(bMeerMag);

			}

			mDefaultRelatieIds.Write(Bestand);

			bHeeftVolgnummer = mIsVrijeRelatie != null;
			Bestand.Write(bHeeftVolgnummer);
			if (bHeeftVolgnummer)
			{
				bool bIsVrijeRelatie = mIsVrijeRelatie.Value;
				Bestand.Write(bIsVrijeRelatie);
			}

			// Basis-class wegschrijven
			base.Write(Bestand);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Lees object van binair bestand
		/// </summary>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Versienummer lezen
			Int32 iVersie = Bestand.ReadInt32();
			// Accepts every binary format from version 1 up to the version 8 that Write produces;
			// any other number throws before any field is read.
			if (iVersie < 1 || iVersie > 8)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhItemOpbouw");
			}
			// Both fields are reset here so that a version 1 stream, which carries neither of
			// them, leaves them unset and the getters fall back to BronItem.
			mVerplicht = null;
			mVolgNummer = null;

			if (iVersie >= 2)
			{
				bool bHeeftVerplicht = Bestand.ReadBoolean();
				if (bHeeftVerplicht)
				{
					mVerplicht = Bestand.ReadBoolean();
				}

				bool bHeeftVolgnummer = Bestand.ReadBoolean();
				if (bHeeftVolgnummer)
				{
					mVolgNummer = Bestand.ReadInt32();
				}
			}

			if (iVersie >= 4)
			{
				mMeerMag = null;
				mVerborgen = Bestand.ReadBoolean();
				mVastgelegd = Bestand.ReadBoolean();
				bool bHeeftVolgnummer = Bestand.ReadBoolean();
				if (bHeeftVolgnummer)
				{
					mMeerMag = Bestand.ReadBoolean();
				}
			}
			else
			{
				mMeerMag = null;
				mVerborgen = false;
				mVastgelegd = false;
			}

			mDefaultRelatieIds = new DhBasisGuidLijst();

			if (iVersie >= 3)
			{
				// Versions 3 to 5 store exactly one default as 16 raw Guid bytes; from version 6
				// on, the list serialises itself. An item read as version 3 therefore always has
				// one default, even if it is Guid.Empty.
				if (iVersie <= 5)
				{
					Guid DefaultRelatieId = new Guid(Bestand.ReadBytes(16));
					mDefaultRelatieIds.Add(DefaultRelatieId);
				}
				else
				{
					mDefaultRelatieIds.Read(Bestand);
				}
			}

			mIsVrijeRelatie = null;
			if (iVersie >= 5)
			{
				bool bHeeftVolgnummer = Bestand.ReadBoolean();
				if (bHeeftVolgnummer)
				{
					mIsVrijeRelatie = Bestand.ReadBoolean();
				}
			}

			// Only version 7 has an extra block of 16+16 byte pairs after the flags. It must be
			// skipped here so that base.Read starts at the right offset; its content is not kept.
			if (iVersie == 7)
			{
				Int32 iAantalRelaties = Bestand.ReadInt32();
				if (iAantalRelaties > 0)
				{
					for (int i = 0; i < iAantalRelaties; i++)
					{
						Bestand.ReadBytes(16);
						Bestand.ReadBytes(16);
					}
				}
			}

			// Basis-class lezen
			if (iVersie >= 1)
			{
				base.Read(Bestand);
			}

			// Reparenting runs after base.Read because the relation value is only loaded by the
			// base class.
			if (HeeftEigenWaarde && Relatie != null)
			{
				Relatie.Ouder = this;
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Schrijf object naar XML
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement NodeObject = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// Version 9 is written. XmlRead must be able to read this version, and every older
			// version it still handles.
			DhXml.XmlWriteVersion(NodeObject, 9);
			// The base element is written first, because XmlRead takes it from ChildNodes[0]. The
			// Defaults element therefore ends up as child 1.
			base.XmlWrite(NodeObject);
			if (mVerplicht != null)
			{
				bool bVerplicht = mVerplicht.Value;
				DhXml.XmlWriteAttribute(NodeObject, "Verplicht", bVerplicht);
			}
			if (mVolgNummer != null)
			{
				int iVolgnummer = mVolgNummer.Value;
				DhXml.XmlWriteAttribute(NodeObject, "Volgnummer", iVolgnummer);
			}
			DhXml.XmlWriteAttribute(NodeObject, "Verborgen", mVerborgen);
			DhXml.XmlWriteAttribute(NodeObject, "Vastgelegd", mVastgelegd);
			if (mMeerMag != null)
			{
				bool bMeerMag = mMeerMag.Value;
				DhXml.XmlWriteAttribute(NodeObject, "MeerMag", bMeerMag);
			}
			XmlElement NodeDefaults = DhXml.XmlCreateElement(NodeObject, "Defaults");
			mDefaultRelatieIds.XmlWrite(NodeDefaults);
			if (mIsVrijeRelatie != null)
			{
				bool bIsVrijeRelatie = mIsVrijeRelatie.Value;
				DhXml.XmlWriteAttribute(NodeObject, "VrijeRelatie", bIsVrijeRelatie);
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Lees object uit XML
		/// </summary>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement NodeObject = DhXml.XmlGetElement(Node);
			int iVersie = DhXml.XmlReadVersion(NodeObject, 9, mKlasseNaam);
			if (iVersie >= 1)
			{
				base.XmlRead(NodeObject.ChildNodes[0]);
			}
			mVerplicht = null;
			// As in the binary path, a missing Volgnummer stays unset, so VolgNummer inherits from
			// BronItem after an XML load.
			mVolgNummer = null;
			if (iVersie >= 3)
			{
				if (DhXml.XmlExistsAttribute(NodeObject, "Verplicht"))
				{
					mVerplicht = DhXml.XmlReadBool(NodeObject, "Verplicht", mKlasseNaam);
				}
				if (DhXml.XmlExistsAttribute(NodeObject, "Volgnummer"))
				{
					mVolgNummer = DhXml.XmlReadInt(NodeObject, "Volgnummer", mKlasseNaam);
				}
			}
			mVerborgen = false;
			mVastgelegd = false;
			mMeerMag = null;
			if (iVersie >= 5)
			{
				mVerborgen = DhXml.XmlReadBool(NodeObject, "Verborgen", mKlasseNaam);
				mVastgelegd = DhXml.XmlReadBool(NodeObject, "Vastgelegd", mKlasseNaam);
				if (DhXml.XmlExistsAttribute(NodeObject, "MeerMag"))
				{
					mMeerMag = DhXml.XmlReadBool(NodeObject, "MeerMag", mKlasseNaam);
				}
			}

			mDefaultRelatieIds = new DhBasisGuidLijst();

			if (iVersie >= 4)
			{
				// XML versions 4 to 6 keep a single default in a "DefaultRelatie" attribute; from
				// version 7 on, a "Defaults" child element holds the list.
				if (iVersie <= 6)
				{
					Guid RelatieId = DhXml.XmlReadGuid(NodeObject, "DefaultRelatie", mKlasseNaam);
					mDefaultRelatieIds.Add(RelatieId);
				}
				else
				{
					XmlElement NodeDefaults = DhXml.XmlGetElement(NodeObject, 1, "Defaults", mKlasseNaam);
					mDefaultRelatieIds.XmlRead(NodeDefaults.ChildNodes[0]);
				}
			}

			mIsVrijeRelatie = null;
			if (iVersie >= 6)
			{
				if (DhXml.XmlExistsAttribute(NodeObject, "VrijeRelatie"))
				{
					mIsVrijeRelatie = DhXml.XmlReadBool(NodeObject, "VrijeRelatie", mKlasseNaam);
				}
			}
			// For version 1 the relation is not reparented, even when a Waarde is present.
			if (iVersie >= 2)
			{
				if (HeeftEigenWaarde && Relatie != null)
				{
					Relatie.Ouder = this;
				}
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Bouwt nieuw item af op dit item als bron
		/// </summary>
		public override DhItem MaakAfhankelijkItem(DhItem ItemBron)
		{
			return new DhItemOpbouw(ObjectId)
			{
				BronItem = ItemBron
			};
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Geeft aan of een bouwobject in beginsel mag worden opgebouwd
		/// Dit betekent namelijk niet dat het sowieso mogelijk is
		/// Vaak moeten er nog bepaalde checks plaatsvinden
		/// </summary>
		public bool MagOpbouwen(DhBouwObject BouwObject)
		{
			// Voer eerst een aantal algemene checks uit

			// MagOpbouwen kan niet worden uitgevoerd op items zonder object
			// Bovenliggende item etc, krijgt deze property niet goed gezet!
			bool bOpbouwenMag = false;

			var OpbouwObject = DbObject as DhOpbouwObject;
			if (OpbouwObject != null)
			{
				if (!OpbouwObject.Model.IsItemContainer(OpbouwObject))
				{
					// Items on an item container cannot be built up. A free relation may skip the
					// MagBouwObject check, but not the check against duplicates.
					if (OpbouwObject.MagBouwObject(BouwObject) || IsVrijeRelatie)
					{	 // bij een vrije relatie mag het wel
						bOpbouwenMag = true;

						// Opgebouwde relatie mag niet al in relatie voorkomen...
						if (Relatie != null && Relatie.IndexOf(BouwObject.ObjectId) >= 0)
						{
							bOpbouwenMag = false;
						}
					}
				}
			}
			return bOpbouwenMag;
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Schrijf item weg
		/// </summary>
		public override void DbSchrijf(bool VoegToe, Guid DatabaseId)
		{
			Guid BovenObjectId = DbObject.ObjectId;

			// Vanwege optimalisatie eerst minimale volgnummer aanhouden
			if (VolgNummer < 0)
			{
				mVolgNummer = 0;
			}
			if (VolgNummer > byte.MaxValue)
			{
				mVolgNummer = byte.MaxValue;
			}

			// Opbouwrelatie voor Item wegschrijven
			DhDbInfoOpbouwItemRelatie Info = DhDbOpbouwItemRelatie.Lees(BovenObjectId, ObjectId, DatabaseId, 0);
			bool bWijzigen = false;
			if (Info != null)
			{
				// Update the row only when it exists at the default level or directly at the
				// alternative level. Otherwise a new row is added for this database.
				if (Info.LocatieInfo.InDefaultNivo ||
					Info.LocatieInfo.InAlternatiefNivo == DhDbInDbNivo.True)
				{
					bWijzigen = true;
				}
			}

			if (bWijzigen)
			{
				DhDbOpbouwItemRelatie OpbouwItemRelatie = Info.Record;
				OpbouwItemRelatie.VerplichtBijSamenstellen = Verplicht;
				OpbouwItemRelatie.PresentatieVolgnummer = (byte)VolgNummer;
				OpbouwItemRelatie.MeerMag = MeerMag;
				OpbouwItemRelatie.Vastgelegd = Vastgelegd;
				OpbouwItemRelatie.Verborgen = Verborgen;
				DhDbOpbouwItemRelatie.Wijzig(OpbouwItemRelatie, DatabaseId, 0);
			}
			else
			{
				DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie
				{
					BovenObjectId = BovenObjectId,
					OpbouwItemId = ObjectId,
					VerplichtBijSamenstellen = Verplicht,
					PresentatieVolgnummer = (byte)VolgNummer,
					MeerMag = MeerMag,
					Vastgelegd = Vastgelegd,
					Verborgen = Verborgen
				}, DatabaseId, 0);
			}

			// Relaties wegschrijven
			List<DhDbInfoOpbouwRelatie> OpbouwRelaties = DhDbOpbouwRelatie.LeesLijst(DbObject.ObjectId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, 0);
			DhRelatie Relaties = Relatie;
			if (Relaties == null)
			{
				Relaties = new DhRelatie();
			}
			int index;
			// This is a matching pass. Every relation in the item updates or inserts its row, and
			// each matched database row is removed from the list, so the leftovers are the stale
			// rows.
			for (index = 0; index < Relaties.Count; index++)
			{
				bool aanwezig = false;
				int j = 0;
				while ((j < OpbouwRelaties.Count) && !aanwezig)
				{
					aanwezig = Relaties[index] == OpbouwRelaties[j].Record.OnderBouwobjectId;
					j = j + 1;
				}

				if (aanwezig)
				{
					// The while loop has already moved j one position past the match, so j - 1 is
					// the index of the matching row.
					DhDbOpbouwRelatie OpbouwRelatie = OpbouwRelaties[j - 1].Record;
					bool isDefault = mDefaultRelatieIds.Contains(OpbouwRelatie.OnderBouwobjectId);
					if (isDefault != OpbouwRelatie.IsDefault)
					{
						OpbouwRelatie.IsDefault = isDefault;
						DhDbOpbouwRelatie.Wijzig(OpbouwRelatie, DatabaseId, 0);
					}
					OpbouwRelaties.RemoveAt(j - 1);
				}
				else
				{
					DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie
					{
						BovenObjectId = BovenObjectId,
						OnderBouwobjectId = Relaties[index],
						OpbouwItemId = ObjectId,
						IsDefault = mDefaultRelatieIds.Contains(Relaties[index])
					}, DatabaseId, 0);
				}
			}
			// De relaties die nog overblijven in de lijst zijn
			// relaties die wel in de db aanwezig zijn, maar niet in dit item
			// Deze verwijderen uit de db
			for (index = 0; index < OpbouwRelaties.Count; index++)
			{
				if (Relaties.IndexOf(OpbouwRelaties[index].Record.OnderBouwobjectId) < 0)
				{
					Guid Bo = OpbouwRelaties[index].Record.BovenObjectId;
					Guid Opb = OpbouwRelaties[index].Record.OpbouwItemId;
					Guid Od = OpbouwRelaties[index].Record.OnderBouwobjectId;
					DhDbOpbouwRelatie.Verwijder(Bo, Opb, Od, DatabaseId, 0);
				}
			}
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Verwijder opgebouwde relaties van opgegeven item
		/// Verwijder niet de relaties van het DbObject!
		/// </summary>
		public void DbVerwijderTeOntkoppelenRelaties(DhDbObject DbObjectVanItem, Guid DatabaseId)
		{
			// Only the rows that no longer appear in the current relation are deleted. With no
			// relation at all, every row for this item is removed.
			List<DhDbInfoOpbouwRelatie> OpbouwRelaties = DhDbOpbouwRelatie.LeesLijst(DbObjectVanItem.ObjectId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, 0);
			for (int i = 0; i < OpbouwRelaties.Count; i++)
			{
				if (Relatie == null || Relatie.IndexOf(OpbouwRelaties[i].Record.OnderBouwobjectId) < 0)
				{
					Guid Bo = OpbouwRelaties[i].Record.BovenObjectId;
					Guid Opb = OpbouwRelaties[i].Record.OpbouwItemId;
					Guid Od = OpbouwRelaties[i].Record.OnderBouwobjectId;
					DhDbOpbouwRelatie.Verwijder(Bo, Opb, Od, DatabaseId, 0);
				}
			}
		}
		public override void DbVerwijderRelaties(DhDbObject DbObjectVanItem, Guid DatabaseId)
		{
			// Opbouw koppelen (kan hier: base)
			Guid BovenObjectId = DbObjectVanItem.ObjectId;

			List<DhDbInfoOpbouwRelatie> OpbouwRelaties = DhDbOpbouwRelatie.LeesLijst(BovenObjectId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, 0);
			for (int Index = 0; Index < OpbouwRelaties.Count; Index++)
			{
				Guid OnderBouwobjectId = OpbouwRelaties[Index].Record.OnderBouwobjectId;
				DhDbOpbouwRelatie.Verwijder(BovenObjectId, ObjectId, OnderBouwobjectId, DatabaseId, 0);
			}

			// The relation rows are deleted before the item-relation row itself.
			DhDbOpbouwItemRelatie.Verwijder(BovenObjectId, ObjectId, DatabaseId, 0);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Laadt het item in uit de DataBank
		/// </summary>
		public override bool DbLees(DhDbObject DbObjectVanItem, Guid DatabaseId)
		{
			Guid ObjId = DbObjectVanItem.ObjectId;
			List<DhDbInfoOpbouwItemRelatie> OpbouwItemRelaties = DhDbOpbouwItemRelatie.LeesLijst(ObjId, ObjectId, DatabaseId, 0);
			if (OpbouwItemRelaties.Count == 0)
			{
				return false;
			}
			// Only the first matching row is used; extra rows are ignored.
			DhDbOpbouwItemRelatie OpbouwItemRelatie = OpbouwItemRelaties[0].Record;
			mVerplicht = OpbouwItemRelatie.VerplichtBijSamenstellen;
			mVolgNummer = OpbouwItemRelatie.PresentatieVolgnummer;
			mMeerMag = OpbouwItemRelatie.MeerMag;
			mVastgelegd = OpbouwItemRelatie.Vastgelegd;
			mVerborgen = OpbouwItemRelatie.Verborgen;

			// Opbouw lezen
			List<DhDbInfoOpbouwRelatie> OpbouwRelaties = DhDbOpbouwRelatie.LeesLijst(ObjId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, 0);

			// Detach the parent while the relation is rebuilt, so the relation is not re-owned
			// through the parent. Restore it afterwards.
			DhBasisObject Ouder = base.Ouder;
			base.Ouder = null;
			Relatie = new DhRelatie();
			mDefaultRelatieIds = new DhBasisGuidLijst();
			for (int index = 0; index < OpbouwRelaties.Count; index++)
			{
				DhDbOpbouwRelatie OpbouwRelatie = OpbouwRelaties[index].Record;
				// Overname relatie zonder eigenaarswijziging!
				Relatie.Add(OpbouwRelatie.OnderBouwobjectId);
				if (OpbouwRelatie.IsDefault)
				{
					mDefaultRelatieIds.Add(OpbouwRelatie.OnderBouwobjectId);
				}
			}
			base.Ouder = Ouder;

			return true;
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Maakt een nieuw zelfstandig item op basis van dit item
		/// </summary>
		/// <returns></returns>
		public override DhItem MaakZelfstandigItem()
		{
			DhItemOpbouw NieuwItem = new DhItemOpbouw();
			// The values are flattened through the getters, so the new item holds the inherited
			// values as its own. The defaults are the exception: only the local list is copied.
			NieuwItem.mVerplicht = Verplicht;
			NieuwItem.mVolgNummer = VolgNummer;
			NieuwItem.mVerborgen = Verborgen;
			NieuwItem.mVastgelegd = Vastgelegd;
			NieuwItem.mMeerMag = MeerMag;
			NieuwItem.mDefaultRelatieIds = mDefaultRelatieIds.Copy();
			NieuwItem.mIsVrijeRelatie = IsVrijeRelatie;
			VulZelfstandigItemIn(NieuwItem);
			return NieuwItem;
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Instantieer het opbouwItem op basis van de bron die onder DeOpbouwRelaties wordt meegegeven
		/// </summary>
		/// <param name="magazijnModel">Het magazijn model</param>
		/// <param name="Model">De instantie die opgehaald moeten worden</param>
		/// <param name="bronOpbouw">De bron opbouw waarop het OpbouwItem gebaseerd moet worden</param>
		public void InstantieerOpbouwItem(DhModel magazijnModel, DhModel Model, DhItemOpbouw bronOpbouw)
		{
			var gevonden = false;

			// De bronOpbouw kan niks zijn als je het OpbouwItem nieuw opbouwt
			// Dan moet er niet worden geïnstantieerd
			if (bronOpbouw == null)
				return;
			// De DeOpbouwRelaties moeten gevuld zijn anders komt het niet in aanmerking voor instantiëren
			if (bronOpbouw.Relatie == null)
				return;
			// An empty relation list counts the same as no relation, and leaves this item
			// unchanged.
			if (bronOpbouw.Relatie.Count == 0)
				return;

			// Een enkele relatie naar een enkelvoudig bouwobject wordt direct geïnstantieerd
			if (!gevonden && bronOpbouw.Relatie.Count == 1)
			{
				// A source with exactly one relation pointing to a simple building object gets its
				// single instance directly. That instance replaces any relation this item already
				// had.
				var bob = Model[bronOpbouw.Relatie[0]] as DhBouwObject;
				if (bob != null && bob.IsEnkelvoudig)
				{
					// Maak de instantie aan
					DhDbObjectenLijst BouwObjecten = new DhDbObjectenLijst();
					bob.GenereerInstanties(BouwObjecten, Model);

					if (BouwObjecten.Count != 1)
					{
						// Dit kan nooit !
						throw new DhException("Enkelvoudig bouwobject genereert meer dan 1 instantie in InstantieerOpbouwItem");
					}

					// Het OpbouwItem van de relatie is Enkelvoudig en moet daarom een instantie hebben
					// Deze is reeds gegenereerd en moet nu alleen nog worden vastegelegd.
					// Model is het model waarvan de rapportage loopt.
					DhRelatie r = new DhRelatie();
					// De enkele instantie wordt nu aan de relatie toegevoegd
					r.Add(BouwObjecten[0].ObjectId);
					Relatie = r;
					Vastgelegd = true;
					gevonden = true;
				}
			}

			// Anders de default relaties naar enkelvoudige bouwobjecten instantiëren
			if (!gevonden)
			{
				// Every default that points to a simple building object adds its instance to the
				// existing relation. The gevonden flag does not stop the loop, so several
				// instances can be added.
				foreach (Guid DefaultRelatieId in bronOpbouw.DefaultRelatieIds)
				{
					// Het enkelvoudige bouwobject wordt opgevraagd uit het gerapporteerde model
					var bob = Model[DefaultRelatieId] as DhBouwObject;
					if (bob != null && bob.IsEnkelvoudig)
						{
							// Maak de instantie aan
							DhDbObjectenLijst BouwObjecten = new DhDbObjectenLijst();
							bob.GenereerInstanties(BouwObjecten, Model);

							if (BouwObjecten.Count != 1)
							{
								// Dit kan nooit !
								throw new DhException("Default enkelvoudig bouwobject genereert meer dan 1 instantie in InstantieerOpbouwItem");
							}

							// Het OpbouwItem van de relatie is Enkelvoudig en moet daarom een instantie hebben
							// Deze is reeds gegenereerd en moet nu alleen nog worden vastegelegd.

							// Relatie kan ook leeg zijn..
							if (Relatie == null)
								Relatie = new DhRelatie();
							// De enkele instantie wordt nu aan de relatie toegevoegd
							Relatie.Add(BouwObjecten[0].ObjectId);

							Vastgelegd = true;

							gevonden = true;
						}
				}
			}
		}
		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Is het item een relatie voor speciale instantie?
		/// </summary>
		/// <returns></returns>
		public bool IsSpecialeInstantieRelatie(DhDbObjectType ObjectType)
		{
			// Vrije relatie is per definitie speciale instantierelatie
			if (IsVrijeRelatie)
			{
				return true;
			}
			// Relatie naar instantie-opbouw onder 1-2 is speciale relatie
			return ObjectType.IsInstantieOpbouwGuid(ObjectId);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Geef aantal defaults
		/// </summary>
		public int GeefAantalDefaults()
		{
			return DefaultRelatieIds.Count;
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Geef een default
		/// </summary>
		public Guid GeefDefault(int Index)
		{
			return DefaultRelatieIds[Index];
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Vraag op of een relatie default is
		/// Default wil zeggen dat er geen gebruiker-invoer nodig is
		/// </summary>
		public bool IsDefault(Guid RelatieId)
		{
			return DefaultRelatieIds.Contains(RelatieId);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Vergelijk de defaults van twee OpbouwItems
		/// </summary>
		public bool DefaultsZijnGelijk(DhItemOpbouw ItemOpbouw)
		{
			return DefaultRelatieIds.Equals(ItemOpbouw.DefaultRelatieIds);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Voegt RelatieId toe aan de defaults
		/// </summary>
		public void VoegDefaultToe(Guid RelatieId)
		{
			// When the defaults are still inherited, copy them first. Changing them in place would
			// otherwise alter the source item's list.
			if (!HeeftEigenDefaultRelatie)
			{
				mDefaultRelatieIds = DefaultRelatieIds.Copy();
			}

			mDefaultRelatieIds.Add(RelatieId);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Kopieert de defaults van BronItemOpbouw naar dit OpbouwItem
		/// </summary>
		public void KopieerDefaults(DhItemOpbouw BronItemOpbouw)
		{
			// The copy is taken through the property, so inherited defaults of the source are
			// included.
			mDefaultRelatieIds = BronItemOpbouw.DefaultRelatieIds.Copy();
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Verwijder relatieId uit de defaults
		/// </summary>
		public void VerwijderDefault(Guid RelatieId)
		{
			if (!HeeftEigenDefaultRelatie)
			{
				mDefaultRelatieIds = DefaultRelatieIds.Copy();
			}

			mDefaultRelatieIds.Remove(RelatieId);
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Verwijdert alle defaults
		/// </summary>
		public void VerwijderDefaults()
		{
			// After this call, an item that has a BronItem inherits its defaults again, because an
			// empty list counts as not having its own.
			mDefaultRelatieIds = new DhBasisGuidLijst();
		}

		//----------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Vervangt OudeRelatieId in de defaults, indien aanwezig, door NieuweRelatieId 
		/// </summary>
		public void VervangDefault(Guid OudeRelatieId, Guid NieuweRelatieId)
		{
			if (!HeeftEigenDefaultRelatie)
			{
				mDefaultRelatieIds = DefaultRelatieIds.Copy();
			}

			// Only the first occurrence is replaced. When the old id is absent, nothing changes,
			// apart from a possible copy of inherited defaults.
			int Index = mDefaultRelatieIds.IndexOf(OudeRelatieId);
			if (Index >= 0)
			{
				mDefaultRelatieIds[Index] = NieuweRelatieId;
			}
		}
	}
}
