/*
 * Holds the properties that every geometric element shares and defines the base operations that
 * concrete element types override. The properties are the object id, scale set, per-view display
 * flags for 2D, 2D5 and 3D, material, display info, style ids, layer, link id, model placement
 * data, height and repetition info, display, lift and chamfer statuses, and a cached bounding box.
 * Each constructor creates a fresh object id, and the copying ones rebuild the optional parts
 * through their own copy constructors. Persistence uses a versioned binary Write/Read pair whose
 * field order must match, and XmlWrite/XmlRead wrap a blob. OverschrijfPlaatsing merges a model
 * placement into the element, while the style and material helpers keep StijlObjectId and
 * StijlDefObjectId in step with a container's AfbeeldDefinities. SnijEnSplits and GeefVerschil
 * pick a typed overload from the other element's runtime type, and those overloads throw unless a
 * subclass overrides them.
 */
using System;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;

namespace DhGeometrie
{
	/// <summary>
	/// ClassInterfaceType.None means no class interface is generated for COM, so COM clients reach
	/// the class only through the interfaces it implements, and the fixed GUID gives it a stable
	/// COM identity.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None),	GuidAttribute("D32F3572-1E14-4f64-8EA5-BF96EE58E036")]

	public class DhGeElement : DhGeObject, IDhGeometrie.IDhGeElement, IDhGeometrie.IDhGeObject, LorsaLin.IDhWaarde
	{
		//  Id als element bestaat onafhankelijk van de geometrie
		private DhGeObjectId					mObjectId;
		/// <summary>
		/// Controls at which scales the element is drawn; IsZichtbaar treats an all-false set as
		/// invisible unless the check is made for splitting.
		/// </summary>
		private DhGeSchaalSet					mSchaalSet;
		/// <summary>
		/// The three display flags are combined per model kind in IsZichtbaar and are AND-ed with a
		/// placement's flags in OverschrijfPlaatsing, so a placement can only switch views off,
		/// never back on.
		/// </summary>
		private bool							mAfbeeldenIn2D;
		private bool							mAfbeeldenIn2D5;
		private bool							mAfbeeldenIn3D;
		/// <summary>
		/// Guid.Empty means no material has been set, while mZonderMateriaalId marks "without
		/// material"; IsMateriaal, ZetNietLeegMateriaal and the parameter searches all tell these
		/// two cases apart.
		/// </summary>
		private DhGeObjectId					mMateriaalId;
		private bool							mMateriaalOverschrijven;
		private DhGeAfbeeldInfo					mAfbeeldInfo;
		/// <summary>
		/// Id of the drawing style chosen for this element; Guid.Empty means none, and setting it
		/// through the property also clears the cached bounding box.
		/// </summary>
		private Guid							mStijlObjectId;
		/// <summary>
		/// Id of the display style definition in the container's AfbeeldDefinities; Guid.Empty
		/// means none, and GeometrieEquals only compares definitions when both elements have a
		/// non-empty id.
		/// </summary>
		private Guid							mStijlDefObjectId;
		private DhGeLaag						mLaag;
		private DhGeObjectId					mKoppelId;
		private DhGeObjectId					mModelPlaatsingId;
		/// <summary>
		/// Stays null until OverschrijfPlaatsing records placements while
		/// DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden is set; it is not part of the binary
		/// stream written by Write.
		/// </summary>
		private DhGeModelPlaatsingStack			mModelPlaatsingStack;	//  't hele versiebeheer
		private DhGeHoogteInfo					mHoogteInfo;					//   Lijkt me wel handig als dit informatie is die
		private DhGeRepetitieInfo				mRepetitieInfo;					//   ook per element bewaard kan worden
		/// <summary>
		/// Cached box: both copying constructors reset it to null, and ClearCurrency drops it.
		/// </summary>
		private DhGeBoundingBox					mBoundingBox;
		private WeergaveStatusType				mWeergaveStatus;
		private OptilStatusType					mOptilStatus;
		private AfschuinStatusType				mAfschuinStatus;
		/// <summary>
		/// Created lazily by VoegOperatieToe, so it may be null.
		/// </summary>
		private DhGeElementOperaties			mOperaties;
		/// <summary>
		/// Class name passed to DhXml when the blob attribute is read in XmlRead.
		/// </summary>
		private const string					mKlasseNaam = "DhGeometrie.DhGeElement";

		/// <summary>
		/// One shared marker id for "without material"; it is compared by its Guid, so every
		/// element sees the same value.
		/// </summary>
		private static DhGeObjectId	mZonderMateriaalId = new DhGeObjectId(new Guid("F8E48566-DB1A-4cb1-BDB6-F3E293B3DD20"));


		//  Constructor voor ingebouwde basiselementen
		protected DhGeElement()
		{
			// Defaults are that the element is visible in every view, has no material but may be
			// overwritten, has no style, placement, height or repetition info, is mandatory in
			// display, and is neither lifted nor chamfered.
			mObjectId				= new DhGeObjectId();
			mSchaalSet				= new DhGeSchaalSet();
			mAfbeeldenIn2D			= true;
			mAfbeeldenIn2D5			= true;
			mAfbeeldenIn3D			= true;
			mMateriaalId			= new DhGeObjectId(System.Guid.Empty);
			mMateriaalOverschrijven	= true;
			mAfbeeldInfo			= new DhGeAfbeeldInfo();
			mStijlObjectId			= Guid.Empty;
			mStijlDefObjectId		= Guid.Empty;
			mLaag					= new DhGeLaag();
			mKoppelId				= new DhGeObjectId();
			mModelPlaatsingId		= new DhGeObjectId(System.Guid.Empty);
			mModelPlaatsingStack	= null;
			mHoogteInfo				= null;
			mRepetitieInfo			= null;
			mWeergaveStatus			= WeergaveStatusType.Verplicht;
			mOptilStatus			= OptilStatusType.NietOptillen;
			mAfschuinStatus			= AfschuinStatusType.NietAfschuinen;
			mBoundingBox			= null;
			mOperaties				= null;
		}


		//  Copy constructor (wordt gebruikt bij de Copy(), wanneer een geometrie gekopieerd moet worden bv. bij gebruik
		//  van hetzelfde stroomlijnelement op meerdere plekken
		protected DhGeElement(DhGeElement Object) : base(Object)
		{
			// A copy always gets a new object id, so the copy and its source stay distinct
			// elements in a container.
			mObjectId				= new DhGeObjectId();
			mSchaalSet				= (DhGeSchaalSet) Object.mSchaalSet.Copy();
			mAfbeeldenIn2D			= Object.mAfbeeldenIn2D;
			mAfbeeldenIn2D5			= Object.mAfbeeldenIn2D5;
			mAfbeeldenIn3D			= Object.mAfbeeldenIn3D;
			mMateriaalId			= Object.mMateriaalId.Copy();
			mMateriaalOverschrijven	= Object.mMateriaalOverschrijven;
			mAfbeeldInfo			= Object.mAfbeeldInfo.Copy() as DhGeAfbeeldInfo;
			mStijlObjectId			= Object.mStijlObjectId;
			mStijlDefObjectId		= Object.mStijlDefObjectId;
			mLaag					= (DhGeLaag) Object.mLaag.Copy();
			mKoppelId				= Object.mKoppelId.Copy();
			mModelPlaatsingId		= Object.mModelPlaatsingId.Copy();
			// Optional parts are rebuilt through their copy constructors only when present, so a
			// null in the source stays null in the copy.
			if (Object.mModelPlaatsingStack == null)
			{
				mModelPlaatsingStack = null;
			}
			else
			{
				mModelPlaatsingStack = new DhGeModelPlaatsingStack(Object.mModelPlaatsingStack);
			}
			if (Object.mHoogteInfo == null)
			{
				mHoogteInfo = null;
			}
			else
			{
				mHoogteInfo = new DhGeHoogteInfo(Object.mHoogteInfo);
			}
			if (Object.mRepetitieInfo == null)
			{
				mRepetitieInfo = null;
			}
			else
			{
				mRepetitieInfo = new DhGeRepetitieInfo(Object.mRepetitieInfo);
			}
			mWeergaveStatus			= Object.mWeergaveStatus;
			mOptilStatus			= Object.mOptilStatus;
			mAfschuinStatus			= Object.mAfschuinStatus;
			// The bounding box is not copied; the copy starts with an empty cache.
			mBoundingBox			= null;
			if (Object.mOperaties == null)
			{
				mOperaties = null;
			}
			else
			{
				mOperaties = new DhGeElementOperaties(Object.mOperaties);
			}
		}


		//  Constructor voor ingebouwde basiselementen
		protected DhGeElement(DhGeSchaalSet ISchaalSet)
		{
			mObjectId				= new DhGeObjectId();
			// The given scale set is stored as it is, not copied, so the caller's object becomes
			// shared with this element.
			mSchaalSet				= ISchaalSet;
			mAfbeeldenIn2D			= true;
			mAfbeeldenIn2D5			= true;
			mAfbeeldenIn3D			= true;
			mMateriaalId			= new DhGeObjectId(System.Guid.Empty);
			mMateriaalOverschrijven	= true;
			mAfbeeldInfo			= new DhGeAfbeeldInfo();
			mStijlObjectId			= Guid.Empty;
			mStijlDefObjectId		= Guid.Empty;
			mLaag					= new DhGeLaag();
			mKoppelId				= new DhGeObjectId();
			mModelPlaatsingId		= new DhGeObjectId(System.Guid.Empty);
			mModelPlaatsingStack	= null;
			mHoogteInfo				= null;
			mRepetitieInfo			= null;
			mWeergaveStatus			= WeergaveStatusType.Verplicht;
			mOptilStatus			= OptilStatusType.NietOptillen;
			mAfschuinStatus			= AfschuinStatusType.NietAfschuinen;
			mOperaties				= null;
			mBoundingBox			= null;
		}


		//  Constructor voor gebruik bij afbeelden vanuit model definitie. 2D is bekend.
		//  Afhankelijk van (het element in) de 2D plaatsing kunnen een aantal velden
		//  worden overschreven:
		//		-	AfbeeldInfo
		//		-	LTypeChanged
		//		-	ColorChanged
		//		-	LTypeScale
		//		-	Laag					bij de copy constructor en aanstuurders
		public DhGeElement(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
		{
			// Same field-by-field copy as the copy constructor, except that the display info comes
			// from AfbInfo instead of Element and the DhGeObject base is not initialised from
			// Element.
			mObjectId				= new DhGeObjectId();
			mSchaalSet				= (DhGeSchaalSet) Element.mSchaalSet.Copy();
			mAfbeeldenIn2D			= Element.mAfbeeldenIn2D;
			mAfbeeldenIn2D5			= Element.mAfbeeldenIn2D5;
			mAfbeeldenIn3D			= Element.mAfbeeldenIn3D;
			mMateriaalId			= Element.mMateriaalId.Copy();
			mMateriaalOverschrijven	= Element.mMateriaalOverschrijven;
			mAfbeeldInfo			= AfbInfo.Copy() as DhGeAfbeeldInfo;
			mStijlObjectId			= Element.mStijlObjectId;
			mStijlDefObjectId		= Element.mStijlDefObjectId;
			mLaag					= (DhGeLaag) Element.mLaag.Copy();
			mKoppelId				= Element.mKoppelId.Copy();
			mModelPlaatsingId		= Element.mModelPlaatsingId.Copy();
			if (Element.mModelPlaatsingStack == null)
			{
				mModelPlaatsingStack = null;
			}
			else
			{
				mModelPlaatsingStack = new DhGeModelPlaatsingStack(Element.mModelPlaatsingStack);
			}
			if (Element.mHoogteInfo == null)
			{
				mHoogteInfo = null;
			}
			else
			{
				mHoogteInfo = new DhGeHoogteInfo(Element.mHoogteInfo);
			}
			if (Element.mRepetitieInfo == null)
			{
				mRepetitieInfo = null;
			}
			else
			{
				mRepetitieInfo = new DhGeRepetitieInfo(Element.mRepetitieInfo);
			}
			mWeergaveStatus			= Element.mWeergaveStatus;
			mOptilStatus			= Element.mOptilStatus;
			mAfschuinStatus			= Element.mAfschuinStatus;
			mBoundingBox			= null;
			if (Element.mOperaties == null)
			{
				mOperaties = null;
			}
			else
			{
				mOperaties = new DhGeElementOperaties(Element.mOperaties);
			}
		}


		/// <summary>
		/// Fixed display name for the type; subclasses override it.
		/// </summary>
		public override string TypeNaam
		{
			get
			{
				return "Geometrisch element";
			}
		}


		//  Interface
		#region "DhGeElement properties"

		public DhGeObjectId ObjectId
		{
			get
			{
				return mObjectId;
			}
			set
			{
				mObjectId = value;
			}
		}

		public DhGeSchaalSet SchaalSet
		{
			get
			{
				return mSchaalSet;
			}
			set
			{
				mSchaalSet = value;
			}
		}

		public bool AfbeeldenIn2D
		{
			get
			{
				return mAfbeeldenIn2D;
			}
			set
			{
				mAfbeeldenIn2D = value;
			}
		}

		public bool AfbeeldenIn2D5
		{
			get
			{
				return mAfbeeldenIn2D5;
			}
			set
			{
				mAfbeeldenIn2D5 = value;
			}
		}

        public bool AfbeeldenIn3D
		{
			get
			{
				return mAfbeeldenIn3D;
			}
			set
			{
				mAfbeeldenIn3D = value;
			}
		}
				
		public DhGeObjectId MateriaalId
		{
			get
			{
				return mMateriaalId;
			}
			set
			{
				mMateriaalId = value;
			}
		}

		public static DhGeObjectId ZonderMateriaalId
		{
			get
			{
				return mZonderMateriaalId;
			}
		}

		public bool MateriaalOverschrijven
		{
			get
			{
				return mMateriaalOverschrijven;
			}
			set
			{
				mMateriaalOverschrijven = value;
			}
		}

		/// <summary>
		/// True only when a real material is set: the id is not Guid.Empty and is not the shared
		/// "without material" marker.
		/// </summary>
		public bool IsMateriaal
		{
			get
			{
				return (mMateriaalId.Id != Guid.Empty) && (!mMateriaalId.Equals(mZonderMateriaalId));
			}
		}

		public DhGeAfbeeldInfo AfbeeldInfo
		{
			get
			{
				return mAfbeeldInfo;
			}
			set
			{
				mAfbeeldInfo = value;
			}
		}

		public Guid StijlObjectId
		{
			get
			{
				return mStijlObjectId;
			}
			set
			{
				mStijlObjectId = value;
				// Changing the drawing style invalidates derived state, so the cached bounding box
				// is dropped through ClearCurrency.
				ClearCurrency();
			}
		}


		public Guid StijlDefObjectId
		{
			get
			{
				return mStijlDefObjectId;
			}
			set
			{
				mStijlDefObjectId = value;
			}
		}


		public DhGeLaag Laag
		{
			get
			{
				return mLaag;
			}
			set
			{
				mLaag = value;
			}
		}


		public virtual DhGeBoundingBox BoundingBox
		{
			get
			{
				return mBoundingBox;
			}
			set
			{
				mBoundingBox = value;
			}
		}

		public DhGeObjectId KoppelId
		{
			get
			{
				return mKoppelId;
			}
			set
			{
				mKoppelId = value;
			}
		}

		public WeergaveStatusType WeergaveStatus
		{
			get
			{
				return mWeergaveStatus;
			}
			set
			{
				mWeergaveStatus = value;
			}
		}

		public OptilStatusType OptilStatus
		{
			get
			{
				return mOptilStatus;
			}
			set
			{
				mOptilStatus = value;
			}
		}

		public AfschuinStatusType AfschuinStatus
		{
			get
			{
				return mAfschuinStatus;
			}
			set
			{
				mAfschuinStatus = value;
			}
		}

		//  Voor model plaatsing
		public DhGeObjectId ModelPlaatsingId
		{
			get
			{
				return mModelPlaatsingId;
			}
			set
			{
				mModelPlaatsingId = value;
			}
		}

		//  Voor model plaatsing
		public DhGeModelPlaatsingStack ModelPlaatsingStack
		{
			get
			{
				return mModelPlaatsingStack;
			}
			set
			{
				mModelPlaatsingStack = value;
			}
		}

		//  Voor model plaatsing

		public DhGeHoogteInfo HoogteInfo
		{
			get
			{
				return mHoogteInfo;
			}
			set
			{
				mHoogteInfo = value;
			}
		}

		//  Voor model plaatsing
		public DhGeRepetitieInfo RepetitieInfo
		{
			get
			{
				return mRepetitieInfo;
			}
			set
			{
				mRepetitieInfo = value;
			}
		}

        /// <summary>
        /// Repetition only counts when info is present and its first displacement is not zero; a
        /// repetition with a zero Verplaatsing1 is treated as no repetition.
        /// </summary>
        public bool HeeftRepetitieInfo
        {
            get
            {
				if (mRepetitieInfo == null)
				{
					return false;
				}
				else if (mRepetitieInfo.Verplaatsing1.IsNul())
				{
					return false;
				}
				else
				{
					return true;
				}
            }
        }

		/// <summary>
		/// Base elements are always placed during model placement; subclasses can return false to
		/// be skipped.
		/// </summary>
		public virtual bool PlaatsenBijModelPlaatsing
		{
			get
			{
				//  Defaults worden geplaatst...
				return true;
			}
		}

		/// <summary>
		/// Base elements cannot use display style definitions, which also switches off the material
		/// logic in ZoekTekstParameters, ZoekMateriaalParameters,
		/// GeefElementenEnStijlDefsVanMateriaal and the filter in VervangStijlObjectIds.
		/// </summary>
		public virtual bool KanAfbeeldstijlDefinitieGebruiken
		{
			get
			{
				//  Defaults kunnen geen stijldefs gebruiken..
				return false;
			}
		}


		public virtual bool IsPiramideAchtig {	get { return false; } }

		/// <summary>
		/// A plain element always reports itself as unfolded, and any attempt to set a fold status
		/// throws.
		/// </summary>
		public virtual DhGeObleroKlapStatus KlapStatus
		{
			get
			{
				return DhGeObleroKlapStatus.Ongeklapt;
			}
			set
			{
				throw new LorsaLin.DhException("Je kunt een willekeurig element niet klappen");
			}
		}

		public DhGeElementOperaties Operaties
		{
			get
			{
				return mOperaties;
			}
			set
			{
				mOperaties = value;
			}
		}

		#endregion


		#region "Basis IDhGeObject/IDhGeElement methodes"

		/// <summary>
		/// Goes through the copy constructor, so the result has a new object id and an empty
		/// bounding box.
		/// </summary>
		public override object Copy()
		{
			return new DhGeElement(this);
		}

		/// <summary>
		/// Compares property by property. When a difference is found, DoVerschilGevondenFunctie
		/// decides what happens: if it returns false the comparison stops with false, otherwise the
		/// next property is compared and the method can still end with true. Object id, link id,
		/// model placement id, placement stack and operations are not compared.
		/// </summary>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			// A non-element argument is reported as an element type difference and the comparison
			// ends with that call's result.
			if (!(GeometrieObject is DhGeElement))
			{
				return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
			}
			DhGeElement Element2 = GeometrieObject as DhGeElement;

			// Schaalset
			if (!mSchaalSet.GeometrieEquals(Element2.mSchaalSet, Verschillen))
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Schaalset", this), Verschillen))
				{
					return false;
				}
			}

			// Afbeelden in 2D
			if (mAfbeeldenIn2D != Element2.mAfbeeldenIn2D)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Afbeelden in 2D", this), Verschillen))
				{
					return false;
				}
			}
			// Afbeelden in 2D5
			if (mAfbeeldenIn2D5 != Element2.mAfbeeldenIn2D5)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Afbeelden in 2D5", this), Verschillen))
				{
					return false;
				}
			}
            // Afbeelden in 3D
			if (mAfbeeldenIn3D != Element2.mAfbeeldenIn3D)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Afbeelden in 3D", this), Verschillen))
				{
					return false;
				}
			}
			// Materiaalnaam (Nieuw vanaf 1.8 Eind nov. 2003)
			if (!mMateriaalId.Id.Equals(Element2.mMateriaalId.Id))
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Materiaal id", this), Verschillen))
				{
					return false;
				}
			}
			// Materiaal overschrijven (Nieuw vanaf 1.8 Eind nov. 2003)
			if (mMateriaalOverschrijven != Element2.mMateriaalOverschrijven)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Materiaal overschrijven", this), Verschillen))
				{
					return false;
				}
			}


			// Afbeeldinfo
			if (!mAfbeeldInfo.GeometrieEquals(Element2.mAfbeeldInfo, Verschillen))
			{
				if (!DoVerschilGevondenFunctie (new DhResultaat("afbeeld info", this), Verschillen))
				{
					return false;
				}
			}

			// Vergelijk Laag
			if (!mLaag.GeometrieEquals(Element2.mLaag, Verschillen))
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Laag", this), Verschillen))
				{
					return false;
				}
			}


			// Vergelijk Hoogte info
			if ((mHoogteInfo == null) || (Element2.mHoogteInfo == null))
			{
				if (mHoogteInfo != Element2.mHoogteInfo)
				{
					if (!DoVerschilGevondenFunctie(new DhResultaat ("Hoogte info", this), Verschillen))
					{
						return false;
					}
				}
			}
			else if (!mHoogteInfo.GeometrieEquals(Element2.mHoogteInfo, Verschillen))
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Hoogte info", this), Verschillen))
				{
					return false;
				}
			}
			// Vergelijk Repetitie info
			if ((mRepetitieInfo == null) || (Element2.mRepetitieInfo == null))
			{
				if (mRepetitieInfo != Element2.mRepetitieInfo)
				{
					if (!DoVerschilGevondenFunctie(new DhResultaat ("Repetitie info", this), Verschillen))
					{
						return false;
					}
				}
			}
			else if (!mRepetitieInfo.GeometrieEquals(Element2.mRepetitieInfo, Verschillen))
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Repetitie info", this), Verschillen))
				{
					return false;
				}
			}

			//  Weergavestatus
			if (mWeergaveStatus != Element2.mWeergaveStatus)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat ("Weergave status", this), Verschillen))
				{
					return false;
				}
			}


			//  Optilstatus
			if (mOptilStatus != Element2.mOptilStatus)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Optil status", this), Verschillen))
				{
					return false;
				}
			}


            //  Afschuinstatus
			if (mAfschuinStatus != Element2.mAfschuinStatus)
			{
				if (!DoVerschilGevondenFunctie(new DhResultaat("Afschuin status", this), Verschillen))
				{
					return false;
				}
			}


			// Vergelijken stijldef
			if ((mStijlDefObjectId != Element2.mStijlDefObjectId) && (mStijlDefObjectId != Guid.Empty) && (Element2.mStijlDefObjectId != Guid.Empty))
			{
				DhGeGeometrie Container1 = NaarContainer();
				DhGeGeometrie Container2 = Element2.NaarContainer();

				if ((Container1 != null) && (Container2 != null))
				{
					DhGeDefinitie Def1 = Container1.AfbeeldDefinities[mStijlDefObjectId];
					DhGeDefinitie Def2 = Container2.AfbeeldDefinities[Element2.mStijlDefObjectId];

					if ((Def1 == null) || (Def2 == null) || !Def1.GeometrieEquals(Def2, Verschillen))
					{
						if (!DoVerschilGevondenFunctie(new DhResultaat("stijldef objectid", this), Verschillen))
						{
							return false;
						}
					}
				}
			}

			return true;
		}

		//  Bestand is altijd geopend met BinaryWriter
		public override void Write(BinaryWriter Bestand)
		{
			//  Deze moet beginnen met het wegschrijven van een versienummer
			int Versie = 14;
			// The version number must come first and must stay equal to the highest version Read
			// accepts, which is 14. Every write below must stay in the order Read expects for
			// version 14.
			Bestand.Write(Versie);

			mObjectId.Write(Bestand);
			mSchaalSet.Write(Bestand);
			Bestand.Write(mAfbeeldenIn2D);
            Bestand.Write(mAfbeeldenIn2D5);
			Bestand.Write(mAfbeeldenIn3D);
			mMateriaalId.Write(Bestand);
			Bestand.Write(mMateriaalOverschrijven);
			mAfbeeldInfo.Write(Bestand);
			Bestand.Write(mStijlObjectId.ToByteArray());
			Bestand.Write(mStijlDefObjectId.ToByteArray());
			mLaag.Write(Bestand);
			mKoppelId.Write(Bestand);
			Bestand.Write((int) mWeergaveStatus);
			mModelPlaatsingId.Write(Bestand);
			// Optional parts are preceded by a boolean presence flag that Read checks before
			// reading the part itself.
			if (mHoogteInfo != null)
			{
				Bestand.Write(true);
				mHoogteInfo.Write(Bestand);
			}
			else
			{
				Bestand.Write(false);
			}
			if (mRepetitieInfo != null)
			{
				Bestand.Write(true);
				mRepetitieInfo.Write(Bestand);
			}
			else
			{
				Bestand.Write(false);
			}
			Bestand.Write((int) mOptilStatus);
			Bestand.Write((int) mAfschuinStatus);
		}


		/// <summary>
		/// Base elements have no compact form; each subclass that is written compactly must
		/// override this.
		/// </summary>
		public virtual void WriteCompact(System.IO.BinaryWriter Bestand)
		{
			throw new DhException("WriteCompact vergeten voor geometrisch element");
		}


		/// <summary>
		/// Reads every format version from 1 through 14 and fills in defaults for fields that older
		/// versions lack. The read order must mirror Write for version 14.
		/// </summary>
		public override void Read(BinaryReader Bestand)
		{
			//  Eerst wordt het versienummer gelezen
			int Versie = Bestand.ReadInt32();

			// Versions outside 1..14 throw; because of this check the two "Versie >= 1" tests
			// below always hold.
			if ((Versie < 1) || (Versie > 14))
			{
				throw new LorsaLin.DhException("Versienummer bij lezen van DhGeElement onjuist");
			}

			if (Versie >= 1)
				mObjectId.Read(Bestand);

			if (Versie < 2)
			{
				// Versions below 2 carry an int and a string that are read and discarded to keep
				// the stream aligned.
				Bestand.ReadInt32();  //  Oude generieke eigenschappen zie oude format klasse DhOldGEProps
				Bestand.ReadString(); //  Oude backwards compatibility methode (niet meer gebruikt)
			}

			if (Versie >= 1)
				mSchaalSet.Read(Bestand);

			if (Versie >= 8)
			{
				mAfbeeldenIn2D = Bestand.ReadBoolean();
				// From version 11 each view has its own flag. Versions 8 to 10 store one flag
				// after 2D, which is used for both 2D5 and 3D; for example, a version 10 file with
				// values true, false gives 2D true, 3D false and 2D5 false.
				if (Versie >= 11)
				{
					mAfbeeldenIn2D5 = Bestand.ReadBoolean();
					mAfbeeldenIn3D  = Bestand.ReadBoolean();
				}
				else
				{
					//  Oude afbeeldfout verwijderd met v 11
					mAfbeeldenIn3D  = Bestand.ReadBoolean();
					mAfbeeldenIn2D5 = mAfbeeldenIn3D;
				}
			}
			else
			{
				mAfbeeldenIn2D  = true;
				mAfbeeldenIn2D5 = true;
				mAfbeeldenIn3D  = true;
			}

			// Versions 2 and 3 store a display info at this point, which is read into the shared
			// DhGeReadHelp.LaatsteAfbeeldInfo rather than into this element.
			if ((Versie == 2) || (Versie == 3))
				DhGeReadHelp.LaatsteAfbeeldInfo.Read(Bestand);

			if (Versie >= 2)
			{
				mMateriaalId.Read(Bestand);
			}
			else
			{
				//  Lege plek voor oude materiaal kleuren
				Bestand.ReadInt32();
				// Version 1 stores four ints in place of the material id; they are skipped and the
				// material is left empty.
				Bestand.ReadInt32();
				Bestand.ReadInt32();
				Bestand.ReadInt32();

				mMateriaalId = new DhGeObjectId(System.Guid.Empty);
			}

			// Before version 9 the overwrite flag was not stored, so it is derived from the
			// material: false for the "without material" marker, true for anything else.
			if (Versie >= 9)
				mMateriaalOverschrijven = Bestand.ReadBoolean();
			else
				mMateriaalOverschrijven = !(mMateriaalId == mZonderMateriaalId);

			// Display info and the two style ids exist only from version 12; each id is 16 raw
			// bytes, matching Guid.ToByteArray in Write.
			if (Versie >= 12)
			{
				mAfbeeldInfo.Read(Bestand);
				mStijlObjectId		= new Guid(Bestand.ReadBytes(16));
				mStijlDefObjectId	= new Guid(Bestand.ReadBytes(16));
			}
			else
			{
				mStijlDefObjectId = Guid.Empty;
			}

			// For versions 2 and lower, a scale set equal to new DhGeSchaalSet(false) is replaced
			// by new DhGeSchaalSet(true).
			if ((Versie <= 2) && (mSchaalSet.Equals(new DhGeSchaalSet(false))))  {
				mSchaalSet = new DhGeSchaalSet(true);
			}

			if (Versie >= 5)
			{
				mLaag.Read(Bestand);
			}
			else
			{
				mLaag = new DhGeLaag();
			}

			// Missing link ids in versions before 6 become a fresh DhGeObjectId, as in the
			// constructors.
			if (Versie >= 6)
				mKoppelId.Read(Bestand);
			else
				mKoppelId = new DhGeObjectId();

			if (Versie >= 10)
			{
				int iWeergaveStatus = Bestand.ReadInt32();
				// The int is cast to the enum without a range check, so stored values outside the
				// enum are kept as they are.
				mWeergaveStatus = (WeergaveStatusType) iWeergaveStatus;
			}
			else
			{
				mWeergaveStatus = WeergaveStatusType.Verplicht;
			}

			//  Parametrisering
			if (Versie >= 7)
			{
				mModelPlaatsingId.Read(Bestand);
				// From version 7 height info is optional and is preceded by a presence flag; when
				// the flag is false, mHoogteInfo is left as it was.
				bool HoogteInfoBekend = Bestand.ReadBoolean();
				if (HoogteInfoBekend)
				{
					mHoogteInfo = new DhGeHoogteInfo();
					mHoogteInfo.Read(Bestand);
				}
			}
			else
			{
				mHoogteInfo = null;
				mModelPlaatsingId = new DhGeObjectId(System.Guid.Empty);
			}

			// Repetition info is cleared first so that versions before 13, and version 13+ files
			// with a false presence flag, both end up without repetition.
			mRepetitieInfo = null;
			if (Versie >= 13)
			{
				if (Bestand.ReadBoolean())
				{
					mRepetitieInfo = new DhGeRepetitieInfo();
					mRepetitieInfo.Read(Bestand);
				}
			}

			if (Versie >= 14)
			{
				// Version 14 stores the lift status and then the chamfer status as two ints; the
				// same local variable is used for both reads.
				int iOptilStatus = Bestand.ReadInt32();
				mOptilStatus = (OptilStatusType) iOptilStatus;
				iOptilStatus = Bestand.ReadInt32();
				mAfschuinStatus = (AfschuinStatusType)iOptilStatus;
			}
			else
			{
				mOptilStatus	= OptilStatusType.NietOptillen;
				mAfschuinStatus = AfschuinStatusType.NietAfschuinen;
			}
		}


		/// <summary>
		/// Base elements cannot read a compact form; subclasses that support it must override this.
		/// </summary>
		public virtual void ReadCompact(System.IO.BinaryReader Bestand)
		{
			throw new DhException("ReadCompact vergeten voor geometrisch element");
		}


		public override void ClearCurrency()
		{
			// Drops the cached bounding box before the base class clears its own derived state.
			mBoundingBox = null;
			base.ClearCurrency();
		}

		/// <summary>
		/// Writes each field to the console in declaration order, printing "leeg" or "Onbekend" for
		/// null optional parts, then adds the base class dump.
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeElement");

			Console.Write("ObjectId: ");
			mObjectId.Dump();
			
			Console.Write("Schaal set: ");
			mSchaalSet.Dump();

			Console.Write("Afbeelden in 2D: ");
			Console.WriteLine(mAfbeeldenIn2D);

			Console.Write("Afbeelden in 2D5: ");
			Console.WriteLine(mAfbeeldenIn2D5);

			Console.Write("Afbeelden in 3D: ");
			Console.WriteLine(mAfbeeldenIn3D);

			Console.Write("Materiaal id: ");
			mMateriaalId.Dump();

			Console.Write("Materiaal Overschrijven: ");
			Console.WriteLine(mMateriaalOverschrijven);

			Console.Write("Afbeeld info: ");
			mAfbeeldInfo.Dump();

			Console.Write("StijlObjectId: ");
			Console.WriteLine(mStijlObjectId);

			Console.Write("StijlDefObjectId: ");
			Console.WriteLine(mStijlDefObjectId);

			Console.Write("Laag: ");
			mLaag.Dump();

			Console.Write("Koppel id: ");
			mKoppelId.Dump();

			Console.Write("Model plaatsing id: ");
			mModelPlaatsingId.Dump();

			Console.Write("Model plaatsing stapel: ");
			if (mModelPlaatsingStack == null)
			{
				Console.WriteLine("leeg");
			}
			else
			{
				mModelPlaatsingStack.Dump();
			}

			Console.Write("Hoogte informatie: ");
			if (mHoogteInfo == null)
			{
				Console.WriteLine("Onbekend");
			}
			else
			{
				mHoogteInfo.Dump();
			}

			Console.Write("Repetitie informatie: ");
			if (mRepetitieInfo == null)
			{
				Console.WriteLine("Onbekend");
			}
			else
			{
				mRepetitieInfo.Dump();
			}

			Console.Write("Weergave status: ");
			Console.WriteLine(mWeergaveStatus);

			Console.Write("Optil status: ");
			Console.WriteLine(mOptilStatus);

			Console.Write("Afschuin status: ");
			Console.WriteLine(mAfschuinStatus);

			Console.Write("Bounding box: ");
			if (mBoundingBox == null)
			{
				Console.WriteLine("Onbekend");
			}
			else
			{
				mBoundingBox.Dump();
			}

			base.Dump();
		}


		#region "IDhWaarde"

		/// <summary>
		/// As an IDhWaarde an element has no text form: both overloads return the viewer
		/// placeholder string, and WaardeFromString ignores its input.
		/// </summary>
		public string WaardeToString()
		{
			return DhWaarde.ViewerString;
		}

		public string WaardeToString(CultureInfo Cultuur)
		{
			return DhWaarde.ViewerString;
		}

		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
		{
		}

		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
		{
		}

		public eItemWaardeType WaardeToType()
		{
			return eItemWaardeType.DhOnbepaald;
		}

		/// <summary>
		/// Copying as a value goes through Copy, so the result is a new element with its own object
		/// id.
		/// </summary>
		public IDhWaarde WaardeCopy()
		{
			return Copy() as IDhWaarde;
		}

		/// <summary>
		/// All elements count as equal values and compare as 0, so value-based sorting or equality
		/// never tells elements apart.
		/// </summary>
		public bool WaardeEquals(IDhWaarde Waarde)
		{
			return true;
		}

		public int WaardeCompare(IDhWaarde Waarde)
		{
			return 0;
		}

		public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
		{
			// Changing an element through a text value is always refused with a result whose
			// Resultaat is false and which carries a message.
			return new DhResultaat() { Resultaat = false, Melding = "Deze waarde kan niet op deze manier veranderd worden" };
		}

		public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
		{
			// Only the object's type is checked, and any DhGeElement or subclass instance is
			// accepted whatever WaardeType says.
			return Waarde is DhGeElement;
		}

		#endregion


		public override void XmlWrite(XmlNode ParentNode)
		{
			// The XML node is named after the runtime type's full name and holds the whole element
			// as one "Blob" attribute made by Geo2Blob, with XML version 1.
			XmlElement ElementNode = DhXml.XmlCreateElement(ParentNode, GetType().FullName);
			DhXml.XmlWriteVersion(ElementNode, 1);
			DhXml.XmlWriteAttribute(ElementNode, "Blob", Geo2Blob());
		}


		public override void XmlRead(XmlNode Node)
		{
			XmlElement ElementNode = DhXml.XmlGetElement(Node);
			int XmlVersie = DhXml.XmlReadVersion(ElementNode, 1, GetType().FullName);
			// Only XML version 1 is decoded; for other versions nothing is read here.
			if (XmlVersie == 1)
			{
				byte[] Blob = DhXml.XmlReadBytes(ElementNode, "Blob", mKlasseNaam);
				Blob2Geo(Blob);
			}
		}


		/// <summary>
		/// Builds a multi-line text of all fields for a tree viewer, then adds a display bounding
		/// box whose source depends on the element kind.
		/// </summary>
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder Info = new StringBuilder();

				Info.Append("ObjectId: ").Append(mObjectId.Id).AppendLine();
				Info.Append("Schaalset: ").Append(mSchaalSet.BoomViewerInfo).AppendLine();
				Info.Append("Afbeelden in 2D: ").Append(mAfbeeldenIn2D).AppendLine();
				Info.Append("Afbeelden in 2D5: ").Append(mAfbeeldenIn2D5).AppendLine();
				Info.Append("Afbeelden in 3D: ").Append(mAfbeeldenIn3D).AppendLine();
				Info.Append("MateriaalId: ").Append(mMateriaalId.Id).AppendLine();
				Info.Append("Materiaal overschrijven: ").Append(mMateriaalOverschrijven).AppendLine();
				Info.Append("Afbeeld info: ").Append(mAfbeeldInfo.BoomViewerInfo).AppendLine();
				Info.Append("StijlObjectId: ").AppendLine(mStijlObjectId.ToString());
				Info.Append("StijlDefObjectId: ").AppendLine(mStijlDefObjectId.ToString());
				Info.Append("Laag: ").Append(mLaag.BoomViewerInfo).AppendLine();
				Info.Append("KoppelId: ").Append(mKoppelId.Id).AppendLine();
				Info.Append("ModelPlaatsingId: ").Append(mModelPlaatsingId.Id).AppendLine();

				Info.Append("Model plaatsing stapel: ");
				Info.Append(mModelPlaatsingStack == null ? "geen" : mModelPlaatsingStack.BoomViewerInfo);
				Info.AppendLine();

				Info.Append("Hoogte informatie: ");
				Info.Append(mHoogteInfo == null ? "geen" : mHoogteInfo.BoomViewerInfo);
				Info.AppendLine();

				Info.Append("Repetitie informatie: ");
				Info.Append(mRepetitieInfo == null ? "geen" : mRepetitieInfo.BoomViewerInfo);
				Info.AppendLine();

				Info.Append("Optil status: ").Append(mOptilStatus).AppendLine();
				Info.Append("Afschuin status: ").Append(mAfschuinStatus).AppendLine();

				Info.Append("Bounding box: ");
				Info.Append(mBoundingBox == null ? "geen bekend" : mBoundingBox.BoomViewerInfo);
				Info.AppendLine();

				Info.AppendLine("Display bounding box: ");
				// The offset placement check must come before the model placement check so that
				// offset placements are not treated as ordinary model placements.
				if (this is DhGe2DOffsetPlaatsing)
				{
					Info.AppendLine("Offset plaatsingen hebben geen bounding box");
				}
				else if (this is DhGeModelPlaatsing)
				{
					//  De afhankelijke elementen in een tijdelijk model plaatsen om de box te bepalen
					DhGeElementen Afhankelijk;
					// A temporary model of the same kind as the parent is created under the
					// parent's parent, the dependent elements are placed into it, and the box of
					// that model is shown. The element's own container is not changed.
					if (Parent is DhGe2DModel)
					{
						Afhankelijk = new DhGe2DModel() { Parent = Parent.Parent };
					}
					else
					{
						Afhankelijk = new DhGe3DModel() { Parent = Parent.Parent };
					}
					(this as DhGeModelPlaatsing).PlaatsAfhankelijkeElementen(Afhankelijk);
					Info.Append(Afhankelijk.BoundingBox.BoomViewerInfo);
				}
				else
				{
					// For other elements the box shown is taken from a fresh copy instead of from
					// this element's cached field.
					Info.Append((Copy() as DhGeElement).BoundingBox.BoomViewerInfo);
				}

				Info.Append("Weergave status: ").Append(mWeergaveStatus).AppendLine();

				return Info.ToString();
			}
		}



		/// <summary>
		/// Wraps this element in a new DhGeGeometrie that holds one temporary model or
		/// cross-section, so the element can be handled as a geometry of its own. The new geometry
		/// takes over the display and model definitions of the element's real container.
		/// </summary>
		public override DhGeGeometrie NaarDhg()
		{
			// Dit kan alleen bij model plaatsingen / 2D/3DOffset plaatsingen
			DhGeObject OriginalContainer = Parent;
			DhGeObject OriginalParent = null;
			if (OriginalContainer != null)
			{
				OriginalParent = OriginalContainer.Parent;
			}

			DhGeGeometrie Geometrie = new DhGeGeometrie();
			// A 3D container gives a temporary 3D model of the same model type, stored as Model2D5
			// for the 2D5 type and as Model3D otherwise.
			if (OriginalContainer is DhGe3DModel)
			{
					DhGe3DModel Model = new DhGe3DModel();
					Model.ZetInfo("SnedeNaam", "Tijdelijk 3D-model");
					((DhGeObjecten<DhGeElement>) Model).Add(this);
					Model.ModelType = (OriginalContainer as DhGe3DModel).ModelType;
					if (Model.ModelType == DhGe3DModelType.ModelType2D5)
					{
						Geometrie.Model2D5 = Model;
					}
					else
					{
						Geometrie.Model3D = Model;
					}
					if (OriginalParent != null)
						Model.Parent = OriginalParent;
			}
			else
			{
					DhGe2DModel Model = null;
					// In 2D, an offset placement with thickness is wrapped in a planar definition
					// and one without in a linear definition; any other element gets a plain 2D
					// model added as a cross-section.
					if (this is DhGe2DOffsetPlaatsing)
					{
				
						if ((this as DhGe2DOffsetPlaatsing).HeeftDikte())
						{
							Model = new DhGe2DVlakvormigeDefinitie();
						}
						else
						{
							Model = new DhGe2DLijnvormigeDefinitie();
						}
					}
					else
					{
						Model = new DhGe2DModel();
					}	
					Model.SnedeNaam = "Tijdelijke snede";
					((DhGeObjecten<DhGeElement>) Model).Add(this);
					Geometrie.Snedes.Add(Model);
					// The temporary model hangs under the original container's parent, so lookups
					// that walk upward from it reach the same surroundings.
					if (OriginalParent != null)
						Model.Parent = OriginalParent;
			}
			// Parent is set back to the original container after the element was added to the
			// temporary model, so the element keeps its place in its real container.
			Parent = OriginalContainer;

		
			// Dan stijldefs/modeldefs
			DhGeGeometrie OriginalGeometrie = NaarContainer();
			if (OriginalGeometrie != null)
			{
				Geometrie.AfbeeldDefinities = OriginalGeometrie.AfbeeldDefinities;
				Geometrie.ModelDefinities = OriginalGeometrie.ModelDefinities;
				// After the definitions are assigned to the new geometry, their Parent is set back
				// to the original geometry, which still owns them.
				OriginalGeometrie.ModelDefinities.Parent = OriginalGeometrie;
			}

			return Geometrie;
		}

		public virtual bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
		{
			// Als het optil/afschuinstatus niet is blijft kan er geometrisch relatie met zijn.
			if (mOptilStatus != OptilStatusType.NietOptillen)
				return true;
			if (mAfschuinStatus != AfschuinStatusType.NietAfschuinen)
				return true;

			return false;
		}

		public void VoegOperatieToe(DhGeElementOperatie Operatie)
		{
			// The operation list is created on first use, so elements without operations keep a
			// null list.
			if (mOperaties == null)
			{
				mOperaties = new DhGeElementOperaties();
			}
			mOperaties.Add(Operatie);
		}

        #endregion


        /// <summary>
        /// Applies a transformation on which Schakel3DUit has been called. For an unfolded element
        /// that is all it does. For a negative Z fold the height info is mirrored first, for
        /// example a reference height of 500 and an element height of 300 become -500 and -300. The
        /// element itself is changed and returned, and every other fold status gives null.
        /// </summary>
        protected DhGeElement DeelObleroKlapUit(DhGeObleroKlapStatus KlapStatus, DhGeAfbeeldInfo AfbeeldInfo)
		{
			DhGeTransformatie Transformatie = new DhGeTransformatie();
			Transformatie.Schakel3DUit();
			if (KlapStatus == DhGeObleroKlapStatus.Ongeklapt)
			{
				Transformeer(Transformatie);
				return this;
			}
			else if (KlapStatus == DhGeObleroKlapStatus.NegatieveKlapZ)
			{
				if (HoogteInfo != null)
				{
					HoogteInfo.ReferentieHoogte = -HoogteInfo.ReferentieHoogte;
					HoogteInfo.ElementHoogte	= -HoogteInfo.ElementHoogte;
				}
				Transformeer(Transformatie);
				return this;
			}
			return null;
		}


		#region "Basis IDhGeometrieElement methodes (met dummy implementatie)"

		/// <summary>
		/// The geometric operations in this region are the ones concrete element types must
		/// override; the base versions throw.
		/// </summary>
		public virtual void Transformeer(DhGeTransformatie Trans)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeElementen KapAf(DhGeBasisVlakPlat Vlak)
		{
			throw new DhException("Override van methode vergeten");
		}

		public virtual DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Picks the typed overload by testing the runtime type of the other element in a fixed
		/// order, and throws for any element type not listed.
		/// </summary>
		public virtual void SnijEnSplits(DhGeElement AnderElement)
		{
			//  Default dispatch mechanisme
			if (AnderElement is DhGe0DElement)
			{
				SnijEnSplits((DhGe0DElement) AnderElement);
			}
			else if (AnderElement is DhGe1DElement)
			{
				SnijEnSplits((DhGe1DElement) AnderElement);
			}
			else if (AnderElement is DhGe2DElement)
			{
				SnijEnSplits((DhGe2DElement) AnderElement);
			}
			else if (AnderElement is DhGe3DElement)
			{
				SnijEnSplits((DhGe3DElement) AnderElement);
			}
			else if (AnderElement is DhGeMaatElement)
			{
				SnijEnSplits((DhGeMaatElement) AnderElement);
			}
			else if (AnderElement is DhGeTekstElement)
			{
				SnijEnSplits((DhGeTekstElement) AnderElement);
			}
			else
			{
				throw new DhException("Onbekend element type");
			}
		}

		public virtual void SnijEnSplits(DhGe0DElement AnderElement)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual void SnijEnSplits(DhGe1DElement AnderElement)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual void SnijEnSplits(DhGe2DElement AnderElement)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual void SnijEnSplits(DhGe3DElement AnderElement)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual void SnijEnSplits(DhGeMaatElement AnderElement)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual void SnijEnSplits(DhGeTekstElement AnderElement)
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Cuts against each element whose bounding box overlaps this one and skips the rest; both
		/// boxes must be available for the test.
		/// </summary>
		public virtual void SnijEnSplits(DhGeElementen Elementen)
		{
			for (int j=0; j < Elementen.Count; j++)
			{
				//  Alleen snijden met elementen waarvan de boxen overlappen
				if (BoundingBox.Overlapt(Elementen[j].BoundingBox))
				{
					SnijEnSplits(Elementen[j]);
				}
			}
		}

		public virtual DhGeElementen GeefVerschil(DhGeElement AfTeTrekken)
		{
			//  Default dispatch mechanisme
			if (AfTeTrekken is DhGe0DElement)
			{
				return GeefVerschil((DhGe0DElement) AfTeTrekken);
			}
			else if (AfTeTrekken is DhGe1DElement)
			{
				return GeefVerschil((DhGe1DElement) AfTeTrekken);
			}
			else if (AfTeTrekken is DhGe2DElement)
			{
				return GeefVerschil((DhGe2DElement) AfTeTrekken);
			}
			else if (AfTeTrekken is DhGe3DElement)
			{
				return GeefVerschil((DhGe3DElement) AfTeTrekken);
			}
			else if (AfTeTrekken is DhGeMaatElement)
			{
				return GeefVerschil((DhGeMaatElement) AfTeTrekken);
			}
			else if (AfTeTrekken is DhGeTekstElement)
			{
				return GeefVerschil((DhGeTekstElement) AfTeTrekken);
			}
			else
			{
				throw new DhException("Onbekend element type");
			}
		}

		public virtual DhGeElementen GeefVerschil(DhGe0DElement AfTeTrekken)
		{
            throw new DhException("Override van methode vergeten");
		}
		public virtual DhGeElementen GeefVerschil(DhGe1DElement AfTeTrekken)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual DhGeElementen GeefVerschil(DhGe2DElement AfTeTrekken)
		{
            throw new DhException("Override van methode vergeten");
		}
		public virtual DhGeElementen GeefVerschil(DhGe3DElement AfTeTrekken)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual DhGeElementen GeefVerschil(DhGeMaatElement AfTeTrekken)
		{
			throw new DhException("Override van methode vergeten");
		}
		public virtual DhGeElementen GeefVerschil(DhGeTekstElement AfTeTrekken)
		{
			throw new DhException("Override van methode vergeten");
		}

		/// <summary>
		/// Starts from a list holding only this element and, for each overlapping element to
		/// subtract, replaces the list with its difference against that element. For example,
		/// subtracting A and then B gives (this - A) - B. The overlap test uses this element's own
		/// box, not the boxes of the pieces produced so far.
		/// </summary>
		public virtual DhGeElementen GeefVerschil(DhGeElementen AfTeTrekken)
		{
			DhGeElementen Elementen = new DhGeElementen();
			Elementen.Add(this);

			for (int j=0; j < AfTeTrekken.Count; j++)
			{
				if (BoundingBox.Overlapt(AfTeTrekken[j].BoundingBox))
				{
					Elementen = Elementen.GeefVerschil(AfTeTrekken[j]);
				}
			}
			return Elementen;
		}
		#endregion

		
		#region "Opslaan bounding box"
		/// <summary>
		/// The base version returns BoundingBox whatever the scale; subclasses whose box depends on
		/// the scale override it.
		/// </summary>
		public virtual DhGeBoundingBox GeefBoundingBox(int Schaal)
		{
			// Hier wordt de BoundingBox van het element gegeven. De bounding box kan schaalafhandelijk zijn. Daarvoor
			// moet er worden gegeven met welke schaal we bezig zijn. DhBoundingBox->GeefWaarde(VP4ConOpt_DatForm) is f.
			// gebruikt om deze waarde af te handelen. DIt kan later eventueel worden meegegeven in het scaalingsobject
			// met daarin s.v.p. datform

			return BoundingBox;
		}

		public virtual bool OverlaptBox(DhGeBoundingBox Box)
		{
			throw new DhException("Override van methode vergeten");
		}

        /// <summary>
        /// Ignores the scale and uses the scale-free overlap test, which subclasses must provide.
        /// </summary>
        public virtual bool OverlaptBox(DhGeBoundingBox Box, int Schaal)
		{
			return OverlaptBox(Box);
		}
		#endregion


        #region "Parametriseren"
        public virtual DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			throw new DhException("Override van methode vergeten");
		}


        public virtual DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
        {
            throw new DhException("Override van methode vergeten");
        }

        #endregion



		/// <summary>
		/// Hooks that do nothing by default; subclasses override them when they have something to
		/// clean up or rounding to apply.
		/// </summary>
		public virtual void Opschonen()
		{
		}


		public virtual void VerwerkAfrondingen(DhGeParameterMotor Motor)
		{
		}


		/// <summary>
		/// By default an element is not extruded: the result is a new list that holds only this
		/// element itself, not a copy.
		/// </summary>
		public virtual DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte)
		{
			return new DhGeElementen() {this};
		}


		/// <summary>
		/// Finds the owning geometry through the parent element list; it returns null when the
		/// element has no parent or the parent is not a DhGeElementen.
		/// </summary>
		public DhGeGeometrie NaarContainer()
		{
			DhGeElementen Container = Parent as DhGeElementen;
			if (Container != null)
			{
				return Container.NaarContainer();
			}
			return null;
		}


		/// <summary>
		/// Does nothing by default; subclasses that refer to model definitions copy them here.
		/// </summary>
		public virtual void KopieerModelDefinities(DhGeGeometrie Van, DhGeGeometrie Naar)
		{
		}


		/// <summary>
		/// Makes sure Naar holds the drawing style and the style definition this element refers to,
		/// copying each from Van only when Naar lacks it. An empty id is skipped.
		/// </summary>
		public void KopieerAfbeeldStijlen(DhGeGeometrie Van, DhGeGeometrie Naar)
		{
			//  Origineel - Kopie
			if (mStijlObjectId != Guid.Empty)
			{
				if (!Naar.AfbeeldDefinities.Contains(mStijlObjectId))
				{
					Naar.AfbeeldDefinities.Add(Van.AfbeeldDefinities[mStijlObjectId]);
				}
			}
			if (mStijlDefObjectId != Guid.Empty)
			{
				if (!Naar.AfbeeldDefinities.Contains(mStijlDefObjectId))
				{
					Naar.AfbeeldDefinities.Add(Van.AfbeeldDefinities[mStijlDefObjectId]);
				}
			}
		}


		/// <summary>
		/// Merges the given display info into the element's own object in place, rather than
		/// replacing the reference.
		/// </summary>
		public void OverschrijfAfbeeldInfo(DhGeAfbeeldInfo AfbeeldInfo)
		{
			mAfbeeldInfo.Overschrijf(AfbeeldInfo);
		}


		//  Wordt gebruikt om de plaatsingsinformatie op het symbool te zetten
		public virtual void OverschrijfPlaatsing(DhGeModelPlaatsing Plaatsing, IDhGeModelDefinitie ModelDefinitie, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
		{
			//  Ivm herhaling moet hier een copy, want anders wordt de geveerde info van de definitie overschreven!!!!!!!!
			if (Plaatsing.HoogteInfo != null)
			{
				// An element without height info gets it from the placement. Reference, click,
				// control and parameter points get zero heights, massive elements stay without
				// height info, and any other element gets a copy of the placement's info with its
				// reference height set to 0.
				if (HoogteInfo == null)
				{
					if ((this is DhGeReferentiePunt) || (this is DhGeAanklikPunt) || (this is DhGeControlePunt) || (this is DhGeParameterPunt))
					{
						//  Werd exact zoals het standaard in elkaar zit..
						HoogteInfo = new DhGeHoogteInfo(0, 0);
					}
					else if (!(this is DhGeMassiefElement))
					{
						HoogteInfo = new DhGeHoogteInfo(Plaatsing.HoogteInfo);
						HoogteInfo.ReferentieHoogte = 0;
					}
				}
				else if (HoogteInfo.ElementHoogteVariabel)
				{
					// A variable element height is fixed when the element is not repeated, is
					// placed along a line and is folded positively in Y. The height becomes the
					// reference height minus the polyline length, for example 3000 - 1200 = 1800,
					// and the element is then rotated about Z by the angle of the polyline's start
					// direction.
					if (!HeeftRepetitieInfo && Plaatsing is DhGe2DLijnvormigePlaatsing && KlapStatus == DhGeObleroKlapStatus.PositieveKlapY)
					{
						HoogteInfo.ElementHoogteVariabel = false;

						//  Correctie toepassen als het element niet wordt geherhaald en lijnvormig is geplaatst
						DhGePolylijn Polylijn = (Plaatsing as DhGe2DLijnvormigePlaatsing).Polylijn;
						double Lengte = Polylijn.Lengte();
						HoogteInfo.ElementHoogte = HoogteInfo.ReferentieHoogte - Lengte;

						//  Als het 2d element in een zogenaamde gevouwen plaatsing? zit dient de 2d-tekening te worden gebruikt om het element te
						//  copieren. In het 2D-model kan het element dan worden geconrollereerd. Hier moet dan nog wel rekening mee dan worden gehouden.
						DhGeRichting KijkRichting = Polylijn.GeefStartRichting();
						DhGeTransformatie Trans = new DhGeTransformatie();
						Trans.RoteerZ(KijkRichting.HoekX());
						Transformeer(Trans);
					}
					else if (!Plaatsing.HoogteInfo.ElementHoogteVariabel)
					{
						// Otherwise, a placement with a fixed height fixes this element too,
						// measured from the element's own reference: a placement height of 2600
						// with a reference of 400 gives 2200.
						HoogteInfo.ElementHoogteVariabel = false;
						HoogteInfo.ElementHoogte = Plaatsing.HoogteInfo.ElementHoogte - HoogteInfo.ReferentieHoogte;
					}
				}
			}
			// When placement info is being kept, the element gets a new stack that copies the
			// placement's own stack and then appends this placement. The stack therefore lists the
			// outer placements first and this placement last.
			if (DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden)
			{
				DhGeModelPlaatsingInfo nPlaatsingInfo = new DhGeModelPlaatsingInfo(Plaatsing);
				if (Plaatsing.mModelPlaatsingStack == null)
				{
					mModelPlaatsingStack = new DhGeModelPlaatsingStack();
				}
				else
				{
					mModelPlaatsingStack = new DhGeModelPlaatsingStack(Plaatsing.mModelPlaatsingStack);
				}
				mModelPlaatsingStack.Add(nPlaatsingInfo);
			}
			//  Laag overschrijven met eerste van leidende laag...
			if (mLaag == null)
			{
				// A missing layer, or one of the default names "", "0.0" and "NLSfb 00", is
				// replaced by the placement's layer object itself, not by a copy.
				mLaag = Plaatsing.Laag;
			}
			else if ((mLaag.Naam == "") || (mLaag.Naam == "0.0") || (mLaag.Naam == "NLSfb 00"))
			{
				mLaag = Plaatsing.Laag;
			}
			else if ((Plaatsing.Laag != null) && (Plaatsing.Laag.Naam != "") && (Plaatsing.Laag.Naam != "0.0") && (Plaatsing.Laag.Naam != "NLSfb 00"))
			{
				//  als de laag van het element genummerd is, bij de laagnr. ook de hoofdlaag optellen van de plaatsing
				if (mLaag.Naam.StartsWith("0."))
				{
					int DotPos = Plaatsing.Laag.Naam.IndexOf(".");
					if (DotPos < 0)
					{
						DotPos = Plaatsing.Laag.Naam.Length;
					}

					string Prefix = Plaatsing.Laag.Naam.Substring(0, DotPos) + ".";
					mLaag.Naam = mLaag.Naam.Replace("0.", Prefix);
				}

				//  als de laag van het element standaard nlsfb is of nlsfb submodule, bij de nlsfb laag ook
				//  de nlsfb hoofdlaag optellen van de plaatsing
				if (mLaag.Naam.StartsWith("NLSfb 00."))
				{
					int DotPos = Plaatsing.Laag.Naam.IndexOf(".");
					if (DotPos < 0)
					{
						DotPos = Plaatsing.Laag.Naam.Length;
					}

					//  ...daarbij moet de hoofdlaag worden vermeld
					string Prefix = Plaatsing.Laag.Naam.Substring(0, DotPos) + ".";
					mLaag.Naam = mLaag.Naam.Replace("NLSfb 00.", Prefix);
				}
			}


			//  Nu de schaalset gebruiken om te tekenen
			SchaalSet = (SchaalSet.And(Plaatsing.SchaalSet)) as DhGeSchaalSet;
			mAfbeeldenIn2D	= mAfbeeldenIn2D  && Plaatsing.mAfbeeldenIn2D;
			mAfbeeldenIn2D5 = mAfbeeldenIn2D5 && Plaatsing.mAfbeeldenIn2D5;
			mAfbeeldenIn3D	= mAfbeeldenIn3D  && Plaatsing.mAfbeeldenIn3D;

			OverschrijfAfbeeldInfo(ModelDefinitie.PlaatsAfbeeldInfo);
			// The link id is only taken over when the placement has one, so an empty placement
			// link id leaves the element's own link id alone.
			if (!Plaatsing.KoppelId.Empty)
			{
				KoppelId = Plaatsing.KoppelId;
			}

			// The display status can only rise to the placement's value, following the enum order,
			// and is never lowered.
			if (Plaatsing.WeergaveStatus > mWeergaveStatus)
			{
				mWeergaveStatus = Plaatsing.WeergaveStatus;
			}

		}


		//  Sommige elementen zoals Line collection en Circle kunnen dit best doen.
		public virtual DhGeElement DeelObleroKlapUit(DhGeObleroKlapStatus KlapStatus, DhGeRichting HoogteRichting)
		{
			//  Alleenstaande of dubbelzijdig page
			if ((KlapStatus == DhGeObleroKlapStatus.Ongeklapt) || (KlapStatus == DhGeObleroKlapStatus.NegatieveKlapZ))
			{
				return DeelObleroKlapUit(KlapStatus, AfbeeldInfo);
			}
			return null;
		}


		//  Uitsluitend in modeldefinitie opslaan van materiaal
		public void ZetNietLeegMateriaal(DhGeObjectId Materiaal)
		{
			if (mMateriaalId.Id == Guid.Empty)
			{
				mMateriaalId = Materiaal;
			}
			else if (mMateriaalId.Id == mZonderMateriaalId.Id)
			{
				if (mMateriaalOverschrijven)
					mMateriaalId = Materiaal;
			}
		}


		/// <summary>
		/// Adds the material id and material code parameter names to TekstParameters when this
		/// element may take its material from elsewhere. That is the case when its material is
		/// empty, or when it is the "without material" marker and overwriting is allowed.
		/// </summary>
		public virtual void ZoekTekstParameters(List<string> TekstParameters)
		{
			if (KanAfbeeldstijlDefinitieGebruiken)
			{
				bool ZonderMateriaalOfOverschrijven = false;

				if (mMateriaalId.Id == Guid.Empty)
				{
					//  Geen materiaal id ingevuld. Vinkje moet mogelijk zijn
					ZonderMateriaalOfOverschrijven = true;
				}
				else if (mMateriaalId.Id == mZonderMateriaalId.Id)
				{
					//  Ergens anders een materiaal bepaald. Als er overschreven mag worden, geldt de tekenstijl hier niet
					if (mMateriaalOverschrijven)
						ZonderMateriaalOfOverschrijven = true;
				}

				if (ZonderMateriaalOfOverschrijven)
				{
					//  Standaardparameters zaaien
					int I = 0;
					bool Gevonden = false;
					// The search is case-insensitive and only looks for the material id name. When
					// that name is already present nothing is added, even if the code name is
					// missing, so the two names are never added twice.
					while ((I < TekstParameters.Count) && !Gevonden)
					{
						if (String.Compare(DhGeParameter.MateriaalIdParameterNaam, TekstParameters[I], true) == 0)
						{
							Gevonden = true;
						}
						else
						{
							I++;
						}
					}

					if (!Gevonden)
					{
						TekstParameters.Add(DhGeParameter.MateriaalIdParameterNaam);
						TekstParameters.Add(DhGeParameter.MateriaalCodeParameterNaam);
					}
				}
			}
		}


		/// <summary>
		/// Collects the material id of each element that can use style definitions and may be
		/// overwritten, unless that id is the "without material" marker, and adds each id only
		/// once. An empty material id is collected as Guid.Empty.
		/// </summary>
		public void ZoekMateriaalParameters(DhBasisGuidLijst MateriaalParameters)
		{
			if (KanAfbeeldstijlDefinitieGebruiken && mMateriaalOverschrijven && (mMateriaalId.Id != mZonderMateriaalId.Id))
			{
				Guid Id = mMateriaalId.Id;

				if (!MateriaalParameters.Contains(Id))
				{
					MateriaalParameters.Add(Id);
				}
			}
		}

		/// <summary>
		/// Gathers the elements that use the given material and may be overwritten, together with
		/// the distinct non-empty style definition ids they refer to. The element list is not
		/// checked for duplicates.
		/// </summary>
		public void GeefElementenEnStijlDefsVanMateriaal(Guid MateriaalId, List<DhGeElement> MateriaalElementen, DhBasisGuidLijst StijlDefIds)
		{
			if (KanAfbeeldstijlDefinitieGebruiken && mMateriaalOverschrijven && (mMateriaalId.Id == MateriaalId))
			{
				MateriaalElementen.Add(this);
				if ((mStijlDefObjectId != Guid.Empty) && (!StijlDefIds.Contains(mStijlDefObjectId)))
				{
					StijlDefIds.Add(mStijlDefObjectId);
				}
			}
		}


		//  Als een element een repetitie is van een lijnvormige plaatsing van een vlakvormige
		//  adaptatieplaatsing wordt er gecontroleerd of het element binnen de adaptatieplaatsing
		//  valt alvorens geplaatst te worden. Om te kunnen controleren moeten er aanroepen
		//  worden verzorgd: AfmetingVoorRepetitie->BewerkVormVoorRepetitie
		//  Normaliter is AfmetingVoorRepetitie : nullpunt omdat er alleen een punt gecontroleerd wordt
		public virtual DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
		{
			return new DhGePunt();
		}

		//  ModelDef is voorlopig niet gebruikt
		//  CorrigerenTegenRand is gebruikt voor het geval een adaptatieplaatsing uitwendig is ten opzichte van a-groot
		//  TerugTegenRand = True ; de repetitie wordt, ingevolge VMK-II, over de rand tegen the binnenkant aangesloten
		//						Toegepast bij de contourlijnen
		//  TerugTegenRand = False; de repetitie wordt, ingevolge VMK-II, deels overschilderd
		public virtual DhGeElementen BewerkVormVoorRepetitie(DhGeObject										AfmetingObject,
															 DhGeTransformatie									Verplaatsing,
															 bool												CorrigerenTegenRand,
															 DhGeOppervlak										Oppervlak,
															 DhGePolygonen										BuitenkantPlusGaten)
		{
			// Moves the measure object by the repetition displacement and decides whether the
			// repeated element is needed; if it is, the result holds a displaced copy of this
			// element, otherwise it is empty. A point is needed when it lies on the surface. A
			// polygon or polyline is first split against the outer boundary and holes, and then
			// tested on its count and on LiggenPuntenBinnen.
			bool ElementNodig = false;
			if (AfmetingObject is DhGePunt)
			{
				DhGePunt MeetPunt = AfmetingObject.Copy() as DhGePunt;
				Verplaatsing.Transformeer(MeetPunt);
				if (Oppervlak.PuntOp(MeetPunt))
				{
					ElementNodig = true;
				}
			}
			else if (AfmetingObject is DhGePolygoon)
			{
				DhGePolygoon MeetVorm = AfmetingObject.Copy() as DhGePolygoon;
				MeetVorm.Transformeer(Verplaatsing);
				MeetVorm.SnijEnSplits(BuitenkantPlusGaten);
				if (CorrigerenTegenRand)
				{
					// With correction against the edge, a polygon is kept only when its count
					// after splitting is exactly 4 and its points lie inside. Without correction,
					// a count above 4 or points lying inside are enough.
					ElementNodig = (MeetVorm.Count == 4) && LiggenPuntenBinnen(MeetVorm.PolylijnPunten, Oppervlak, BuitenkantPlusGaten);
				}
				else
				{
					ElementNodig = (MeetVorm.Count > 4) || LiggenPuntenBinnen(MeetVorm.PolylijnPunten, Oppervlak, BuitenkantPlusGaten);
				}
			}
			else if (AfmetingObject is DhGePolylijn)
			{
				//  alles snijden en splitsen,
				//  daarna controleren of één van de polylijnstukken binnen de A-groot vlakken ligt...
				DhGePolylijn MeetVorm = AfmetingObject.Copy() as DhGePolylijn;
				MeetVorm.Transformeer(Verplaatsing);
				MeetVorm.SnijEnSplits(BuitenkantPlusGaten);
				if (CorrigerenTegenRand)
				{
					// For polylines the same rule is applied with a count of 1 instead of 4.
					ElementNodig = (MeetVorm.Count == 1) && LiggenPuntenBinnen(MeetVorm.PolylijnPunten, Oppervlak, BuitenkantPlusGaten);
				}
				else
				{
					ElementNodig = (MeetVorm.Count > 1) || LiggenPuntenBinnen(MeetVorm.PolylijnPunten, Oppervlak, BuitenkantPlusGaten);
				}
			}
			
			DhGeElementen Elementen = new DhGeElementen();
			if (ElementNodig)
			{
				// De repetitie overlapt de polylijn met buiten-a een gat(fan)
				// dus opnemen in berekening.
				DhGeElement Element = Copy() as DhGeElement;
				Element.Transformeer(Verplaatsing);
				Elementen.Add(Element);
			}
			
			return Elementen;
		}


		/// <summary>
		/// Defaults for the origin and the height direction, which is the Z axis; subclasses with
		/// their own origin or orientation override them.
		/// </summary>
		public virtual DhGePunt GeefOorsprong()
		{
			return new DhGePunt();
		}


		public virtual DhGeRichting GeefHoogteRichting()
		{
			return DhGeRichting.ZAs();
		}

		
		//  Is wederom een a-maat ingreep. 
		//  De verplaatsing is ten opzichte van de plaatsingsvlak, zie VMK II
		private bool LiggenPuntenBinnen(DhGePunten Punten, DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten)
		{
			// Points that lie on any boundary polygon (PuntOp of 0 or more) are skipped. The first
			// point that touches no boundary decides the result through the surface test. When
			// every point touches a boundary, or the list is empty, the result is true.
			for (int Pnt = 0; Pnt < Punten.Count; Pnt++)
			{
				bool AangeslotenAanGat = false;
				for (int G = 0; (G < BuitenkantPlusGaten.Count) && !AangeslotenAanGat; G++)
				{
					AangeslotenAanGat = BuitenkantPlusGaten[G].PuntOp(Punten[Pnt]) >= 0;
				}
				if (!AangeslotenAanGat)
				{
					return Oppervlak.PuntOp(Punten[Pnt]);
				}
			}
			return true;
		}


		// Als het element als oppervlak wordt geplaatst op een model wordt deze methode opgeroepen tijdens het plaatsproces
		public virtual DhGeElement PlaatsAlsOppervlak(DhGeOppervlak Oppervlak)
		{
			//  Als dit element wordt geplaatst als oppervlak, dan wordt er een kopie gebruikt omdat er bv.
			//  een 3d element veel verschillende keren kan worden geplaatst
			return Copy() as DhGeElement;
		}


		public virtual DhGeElement PlaatsAlsLijn(DhGePolylijn Polylijn)
		{
			//  Als dit element wordt geplaatst, dan wordt er een kopie gebruikt omdat er bv.
			//  een 2d element veel verschillende keren kan worden geplaatst.
			return Copy() as DhGeElement;
		}


		public bool IsZichtbaar(DhGeElementen Elementen, bool VoorSplitsen)
		{
			// An all-false scale set hides the element, except when visibility is checked for
			// splitting.
			if (mSchaalSet.AllFalse && !VoorSplitsen)
			{
				return false;
			}

			if (Elementen is DhGe2DModel)
			{
				return mAfbeeldenIn2D;
			}
			else if (Elementen is DhGe3DModel)
			{
				// For 3D models the model type picks the flag: unknown types accept either the 2D5
				// or the 3D flag, and any type not listed throws.
				switch((Elementen as DhGe3DModel).ModelType)
				{
					case DhGe3DModelType.ModelTypeOnbekend:
						return (mAfbeeldenIn2D5 || mAfbeeldenIn3D);

					case DhGe3DModelType.ModelType2D5:
						return mAfbeeldenIn2D5;

					case DhGe3DModelType.ModelType3D:
						return mAfbeeldenIn3D;

					default:
						throw new DhException("Als je een modeltype toevoegt, moet je dat goed doen...");
				}
			}
			// Outside a 2D or 3D model the element counts as visible when any of the three view
			// flags is set.
			return (mAfbeeldenIn2D || mAfbeeldenIn2D5 || mAfbeeldenIn3D);			// indien geen geometrie deel -> true
		}


		public void ZetStijlObjectIds(DhGeAfbeeldstijlDefinitie AfbeeldDef, DhGeInvalshoek Invalshoek, DhGeGeometrie Container)
		{
			// Reuses an equal definition that already exists in the container instead of adding a
			// duplicate, and points the element at whichever definition ends up in the container.
			DhGeAfbeeldstijlDefinitie GevondenAfbeeldDef = Container.AfbeeldDefinities.ZoekAfbeeldstijlDefinitie(AfbeeldDef);
			if (GevondenAfbeeldDef == null)
			{
				Container.AfbeeldDefinities.Add(AfbeeldDef);
			}
			else
			{
				AfbeeldDef = GevondenAfbeeldDef;
			}

			mStijlDefObjectId = AfbeeldDef.ObjectId;

			// The drawing style is chosen from the definition by the element's display info and
			// the viewing angle. When none matches, the current StijlObjectId is kept, and the
			// style is added to the container only if it is missing.
			DhGeTekenStijlDefinitie TekenStijlDef = AfbeeldDef.ZoekTekenStijlDef(mAfbeeldInfo, Invalshoek);
			if (TekenStijlDef != null)
			{
				if (!Container.AfbeeldDefinities.Contains(TekenStijlDef.TekenStijl.ObjectId))
				{
					Container.AfbeeldDefinities.Add(TekenStijlDef.TekenStijl);
				}
				mStijlObjectId = TekenStijlDef.TekenStijl.ObjectId;
			}
		}


		//  Wordt gebruikt bij het creeeren van het zichtmodel om gekoppelde tekenstijl in te gaan stellen...
		public void ZetStijlObjectIdsUitDef(DhGeGeometrie Container, DhGeInvalshoek Invalshoek)
		{
			// Sets the drawing style from the element's existing style definition for the given
			// viewing angle. It does nothing when there is no definition id, when the id is not a
			// display style definition in the container, or when no style matches.
			if (mStijlDefObjectId != Guid.Empty)
			{
				DhGeAfbeeldstijlDefinitie AfbeeldDef = (Container.AfbeeldDefinities[mStijlDefObjectId] as DhGeAfbeeldstijlDefinitie);
				if (AfbeeldDef != null)
				{
					DhGeTekenStijlDefinitie TekenStijlDef = AfbeeldDef.ZoekTekenStijlDef(mAfbeeldInfo, Invalshoek);
					if (TekenStijlDef != null)
					{
						if (!Container.AfbeeldDefinities.Contains(TekenStijlDef.TekenStijl.ObjectId))
						{
							Container.AfbeeldDefinities.Add(TekenStijlDef.TekenStijl);
						}
						mStijlObjectId = TekenStijlDef.TekenStijl.ObjectId;
					}
				}
			}
		}


		public bool VervangStijlObjectIds(System.Guid _MateriaalId, Dictionary<Guid, Guid> TekenstijlMappings)
		{
			bool Vervangen = false;
			// A non-empty material id acts as a filter: an element that uses style definitions,
			// may be overwritten and has a different material is left alone and false is returned.
			// Guid.Empty switches the filter off.
			if ((_MateriaalId != Guid.Empty) && KanAfbeeldstijlDefinitieGebruiken && mMateriaalOverschrijven && (mMateriaalId.Id != _MateriaalId))
			{
				return false;
			}

			Guid NieuweTekenstijl;
			// Both ids are looked up in the same map, so one dictionary can rename drawing styles
			// and style definitions together. The result is true when at least one id was
			// replaced.
			if (TekenstijlMappings.TryGetValue(mStijlObjectId, out NieuweTekenstijl))
			{
				mStijlObjectId = NieuweTekenstijl;
				Vervangen = true;
			}
			if (TekenstijlMappings.TryGetValue(mStijlDefObjectId, out NieuweTekenstijl))
			{
				mStijlDefObjectId = NieuweTekenstijl;
				Vervangen = true;
			}
			return Vervangen;
		}
	}
}
