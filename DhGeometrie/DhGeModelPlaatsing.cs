/*
 * Defines a model placement: a 0D element that refers to a model definition by code, keeps its own
 * local frame and may hold a set of text mappings. It also defines a 2D definition variant that
 * adds three flags. A placement finds its definition by its code in
 * NaarContainer().ModelDefinities and then hands itself to that definition, either to place the
 * dependent elements or to split them off into a separate 2D or 3D model; a placement with an
 * empty code stands for itself. Both classes write a version number first, then their own fields,
 * then the base class data, and Read accepts versions 1 to 3 in that same order. Static helpers
 * convert between flip states and transformations, normalise height ranges and rewrite parameter
 * codes.
 */
using System;
using System.Collections.Generic ;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices ;
using System.Diagnostics;
using LorsaLin ;
using IDhGeometrie ;
using System.Xml.Serialization ;

namespace DhGeometrie
{
	/// <summary>
	/// Modelplaatsingen zijn 0DElementen met alle verdere attributen van een 0D object.
	/// Bovendien wordt hierbij de modelcode bijgehouden. De modelplaatsing neemt het 
	/// punt als oorsprong van het model waar het naar verwijst.
	/// 
	/// De modeldefinitie bij de code wordt opgezocht bij het containerobject.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), Guid("4F8EE160-D037-4214-8D9C-A5B3CE2D340A")]
	[DebuggerDisplay("{ToString(),nq}: {Code,nq}")]
	public class DhGeModelPlaatsing : DhGe0DElement, IDhGeModelPlaatsing
	{
		/// <summary>
		/// Model code used as the key into the container's ModelDefinities; an empty string means
		/// the placement refers to no definition.
		/// </summary>
		private string mCode ;
		/// <summary>
		/// Optional key/value text mappings; null and an empty mapping are treated differently by
		/// GeometrieEquals and Write.
		/// </summary>
		private DhStringMappings mTekstWaardes ;
		/// <summary>
		/// Local frame of the placement; Normaal, the transformations, the placement direction and
		/// the handedness are all read from it.
		/// </summary>
		private DhGeBasisVlakPlat mLokaalStelsel ;

	#region Constructoren en destructor

		public DhGeModelPlaatsing() : base()
		{
			mCode = "" ;
			mTekstWaardes = null ;
			mLokaalStelsel = new DhGeBasisVlakPlat () ;
		}

		/// <summary>
		/// Copy constructor: the text mappings and the frame are built anew from the source's,
		/// while the code string is shared.
		/// </summary>
		public DhGeModelPlaatsing(DhGeModelPlaatsing Object)
			: base (Object) 
		{
			mCode = Object.mCode ;
			if (Object.mTekstWaardes == null) {
				mTekstWaardes = null ;
			} else {
				mTekstWaardes = new DhStringMappings(Object.mTekstWaardes) ;
			}
			mLokaalStelsel = new DhGeBasisVlakPlat(Object.mLokaalStelsel) ;
		}

		public DhGeModelPlaatsing(string ModelCode) : base()
		{
			mCode = ModelCode	;
			mTekstWaardes = null ;
			mLokaalStelsel = new DhGeBasisVlakPlat() ;
		}

		/// <summary>
		/// The point goes both to the base element and into the frame origin, so GeefOorsprong
		/// returns this point.
		/// </summary>
		public DhGeModelPlaatsing(string ModelCode, DhGePunt Punt)
			: base(Punt) 
		{
			mCode = ModelCode	;
			mTekstWaardes = null ;
			mLokaalStelsel = new DhGeBasisVlakPlat() ;
			mLokaalStelsel.Oorsprong = Punt ;
		}
		
		/// <summary>
		/// The frame keeps its default origin here, even though a scale set is given.
		/// </summary>
		public DhGeModelPlaatsing(string ModelCode, DhGeSchaalSet ISchaalSet)
			: base(ISchaalSet) 
		{
			mCode = ModelCode	;
			mTekstWaardes = null ;
			mLokaalStelsel = new DhGeBasisVlakPlat() ;
		}
		
		public DhGeModelPlaatsing(string ModelCode, DhGePunt Punt, DhGeSchaalSet ISchaalSet)
			: base(Punt, ISchaalSet) 
		{
			mCode = ModelCode	;
			mTekstWaardes = null ;
			mLokaalStelsel = new DhGeBasisVlakPlat() ;
			mLokaalStelsel.Oorsprong = Punt ;
		}

		public DhGeModelPlaatsing(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) : base(Element, AfbInfo)
		{
			mCode = "" ;
			mTekstWaardes = null ;
			mLokaalStelsel = new DhGeBasisVlakPlat() ;
		}

		/// <summary>
		/// This constructor takes the given frame as it is, leaves the code empty and leaves the
		/// text values unset.
		/// </summary>
		public DhGeModelPlaatsing(DhGeBasisVlakPlat basisvlak)
		{
			mCode = "" ;
			mLokaalStelsel = basisvlak ;
		}

		#endregion Constructoren en destructor

		#region Eigenschappen

		public string Code
		{
			get
			{
				return(mCode) ;
			}
			// Changing the code calls ClearCurrency, and so does a change of frame or handedness;
			// the TekstWaardes setter does not.
			set
			{
				mCode = value ;
				ClearCurrency() ;
			}
		}

		public DhStringMappings TekstWaardes
		{
			get
			{
				return(mTekstWaardes) ;
			}
			set
			{
				mTekstWaardes = value ;
			}
		}
		
		protected DhGeBasisVlakPlat LokaalStelsel
		{
			get
			{
				return (mLokaalStelsel) ;
			}
			set 
			{
				mLokaalStelsel = value ;
				ClearCurrency() ;
			}
		}

		public DhGeRichting Normaal
		{
			get 
			{
				return mLokaalStelsel.Normaal;
			}
		}

		public DhGeTransformatie NaarGlobaal
		{
			get 
			{
				return mLokaalStelsel.NaarGlobaal ;
			}
		}
		public DhGeTransformatie NaarLokaal
		{
			get 
			{
				return mLokaalStelsel.NaarLokaal ;
			}
		}
		public virtual DhGeRichting PlaatsRichting
		{
			get 
			{
				return mLokaalStelsel.XAs ;
			}
		}
		public bool IsRechtsDraaiend//property
		{
			get 
			{
				return mLokaalStelsel.IsRechtsDraaiend;
			}
			set 
			{
				mLokaalStelsel.IsRechtsDraaiend = value;
				ClearCurrency() ;
			}
		}
		/// <summary>
		/// True exactly when the frame is not right-handed.
		/// </summary>
		public virtual bool PlaatsingIsGespiegeld
		{
			get 
			{
				return !mLokaalStelsel.IsRechtsDraaiend ;
			}
		}

		public override bool PlaatsenBijModelPlaatsing 
		{
			get
			{
				return false ;
			}
		}

		public override Color Kleur
		{
			get
			{
				return (Color.Transparent) ;
			}
		}

		public override object Copy()
		{
			return new DhGeModelPlaatsing(this) ;
		}

		/// <summary>
		/// Every difference is reported through DoVerschilGevondenFunctie; when that returns true
		/// the comparison stops with false, otherwise it goes on collecting differences and ends
		/// with the base comparison.
		/// </summary>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			DhGeModelPlaatsing PlaatsingObject = GeometrieObject as DhGeModelPlaatsing ;
			if (PlaatsingObject == null)	{
				return(DoVerschilGevondenFunctie(new DhResultaat("Elementtype",this),Verschillen)) ;
			}
			if (!mLokaalStelsel.GeometrieEquals(PlaatsingObject.mLokaalStelsel, Verschillen 	)){
				if (DoVerschilGevondenFunctie(new DhResultaat("Lokaal stelsel",this),Verschillen)) {
					return false ;
				}
			}
			if (mCode != PlaatsingObject.mCode)	{
				if (DoVerschilGevondenFunctie(new DhResultaat("Code",this),Verschillen)) {
					return false ;
				}
			}
			// If either side has no mappings, only two nulls match; a null mapping and an empty
			// one count as different.
			if (mTekstWaardes == null || PlaatsingObject.mTekstWaardes == null) {
				if (mTekstWaardes !=  PlaatsingObject.mTekstWaardes) {
					if (DoVerschilGevondenFunctie(new DhResultaat("Tekstwaardes",this),Verschillen)) {
						return false ;
					}
				}
			} else {
				if (mTekstWaardes.Count != PlaatsingObject.mTekstWaardes.Count) {
					if (DoVerschilGevondenFunctie(new DhResultaat("Tekstwaardes aantal",this),Verschillen)) {
						return false ;
					}
				}
				// Each entry of this side is looked up on the other side through GeefTekstWaarde,
				// which yields "" for a missing key, so an entry with an empty value matches an
				// absent key.
				for (int i = 0 ; i < mTekstWaardes.Count ; i++) {
					string PlaatsingObjectDoel = PlaatsingObject.GeefTekstWaarde(mTekstWaardes[i].Bron) ;
					if (mTekstWaardes[i].Doel != PlaatsingObjectDoel)	{
						if (DoVerschilGevondenFunctie(new DhResultaat("Tekstwaarde " + mTekstWaardes[i].Bron +  " is verschillend",this),Verschillen)) {
							return false ;
						}
					}
				}

				
			}
			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		#endregion Eigenschappen

		#region Write en Read

		/// <summary>
		/// Layout of version 3: version, code, a flag saying whether mappings follow, the mappings,
		/// the frame, then the base element data; Read must consume the fields in this same order.
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand) 
		{
			int Versie = 3 ;			// versienummer
			Bestand.Write(Versie)	;				

			Bestand.Write(mCode)	;
			bool IsNietNull = mTekstWaardes != null ;
			Bestand.Write(IsNietNull) ;
			if (IsNietNull == true) {
				mTekstWaardes.Write(Bestand) ;
			}
			mLokaalStelsel.Write(Bestand) ;
			base.Write(Bestand) ;
			return ;
		}

		public override void Read(System.IO.BinaryReader Bestand) 
		{
			int Versie = Bestand.ReadInt32() ;			// versienummer

			// Version 2 data carries no frame and version 1 data carries neither the flag nor the
			// mappings; in both cases a default frame is created.
			if (Versie == 3)
			{
				mCode = Bestand.ReadString()	;
				bool IsNietNull = Bestand.ReadBoolean() ;
				if (IsNietNull == true) {
					mTekstWaardes = new DhStringMappings() ;
					mTekstWaardes.Read(Bestand) ;
				} else {
					mTekstWaardes = null ;
				}
				mLokaalStelsel = new DhGeBasisVlakPlat() ;
				mLokaalStelsel.Read(Bestand) ;
			} 
			else if (Versie == 2)
			{		
				mCode = Bestand.ReadString()	;
				bool IsNietNull = Bestand.ReadBoolean() ;
				if (IsNietNull == true) {
					mTekstWaardes = new DhStringMappings() ;
					mTekstWaardes.Read(Bestand) ;
				} else {
					mTekstWaardes = null ;
				}
				mLokaalStelsel = new DhGeBasisVlakPlat() ;
			}
			else if (Versie == 1)
			{				
				mCode = Bestand.ReadString()	;
				mTekstWaardes = null ;
				mLokaalStelsel = new DhGeBasisVlakPlat() ;
			}
			else 
			{				
				throw new DhException("Versienummer bij lezen van DhGeModelPlaatsing onjuist") ;
			}
				
			if (Versie >= 1) {
				base.Read(Bestand) ;
			}

			return ;
		}

		public override void Dump()
		{
			System.Console.Write("Object: ") ;
			System.Console.WriteLine("DhGeModelPlaatsing") ; 

			System.Console.Write("Modelcode: ") ;
			System.Console.WriteLine(mCode) ;

			System.Console.Write("Tekstwaardes: ") ;
			if (mTekstWaardes == null) {
				System.Console.WriteLine("Geen") ;
			} else {
				mTekstWaardes.Dump() ;
			}

			System.Console.Write("Lokaal Stelsel: ") ;
			mLokaalStelsel.Dump() ;

			base.Dump() ;
			return ;
		}
		public override string BoomViewerNaam 
		{
			get
			{
 				// The node name is built from the code, e.g. code "K1" gives "K1: " followed by
 				// TypeNaam.
 				return mCode + ": " + TypeNaam;
			}
		}


		public override string BoomViewerInfo 
		{
			get
			{
				StringBuilder Info = new StringBuilder() ;
				Info.Append("Info: ") ;
				// Each mapping is shown as one line "Bron: Doel"; without mappings the text "Geen"
				// is shown.
				if (mTekstWaardes != null) {
					Info.AppendLine() ;
					for (int i = 0 ; i < mTekstWaardes.Count ; i++) {
						Info.Append(mTekstWaardes[i].Bron + ": " + mTekstWaardes[i].Doel) ;
						Info.AppendLine() ;
					}
				} else {
					Info.AppendLine("Geen") ;
				}
				Info.Append("Lokaal stelsel: ") ;
				Info.Append(mLokaalStelsel.BoomViewerInfo) ;
				Info.AppendLine() ;
				Info.Append(base.BoomViewerInfo);
				return (Info.ToString()) ;
			}
		}
		#endregion Write en Read

		#region Public operaties DhGeModelPlaatsing

		/// <summary>
		/// Does nothing when the parent is not a DhGeElementen collection.
		/// </summary>
		public void PlaatsAfhankelijkeElementen()
		{
			DhGeElementen tgeEle = Parent as DhGeElementen;
			if (tgeEle != null)
			{				
				PlaatsAfhankelijkeElementen(tgeEle) ;
			}
		}
		
		/// <summary>
		/// Passes this placement's own ObjectId and no last non-symbol placement on to the full
		/// overload.
		/// </summary>
		public void PlaatsAfhankelijkeElementen(DhGeElementen Model) 
		{
			PlaatsAfhankelijkeElementen(Model, ObjectId, null) ;
		}

		/// <summary>
		/// With an empty code a copy of the placement is added to Model, unless Model is already
		/// its parent; otherwise the definition does the placing, with the fourth argument false
		/// (Splits passes true instead).
		/// </summary>
		public void PlaatsAfhankelijkeElementen(DhGeElementen Model, DhGeObjectId DefObjectId, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing) 
		{
			if (mCode == "") {
				if (Parent != Model) {
					Model.Add(Copy() as DhGeElement);
				}
			} else {
				IDhGeModelDefinitie tgeModelDef = ZoekModelDefinitie() ;
				if (tgeModelDef == null) {
					// A missing definition is an error here, and the message gives the code and
					// the placement id.
					throw new DhException("Modeldefinitie " + mCode + " kwijt van modelplaatsing " + ObjectId.Id.ToString()) ;
				}
				tgeModelDef.PlaatsAfhankelijkeElementen(this, Model, DefObjectId, false, LaatsteNietSymboolPlaatsing) ;
			}
		}

		/// <summary>
		/// Copies the definition for this code from Van to Naar when Naar lacks it, then runs the
		/// same copying for each element of that definition, so nested placements bring their
		/// definitions and display styles along.
		/// </summary>
		public override void KopieerModelDefinities(DhGeGeometrie Van, DhGeGeometrie Naar) {
			if (mCode == "") {
				return ;
			}
			if (Naar.ModelDefinities[mCode] == null) {
				IDhGeModelDefinitie vanDef = Van.ModelDefinities[mCode] ;
				if (vanDef == null) {
					throw new DhException("Modeldefinitie met code " + mCode + " is niet aanwezig");
				}
				// The definition is added before the loop, so a nested placement with the same
				// code finds it already in Naar and the recursion stops.
				Naar.ModelDefinities.Add(vanDef.Copy() as IDhGeModelDefinitie) ;
				for (int i = 0 ; i < vanDef.Elementen.Count ; i++) {
					vanDef.Elementen[i].KopieerModelDefinities(Van, Naar) ;
					vanDef.Elementen[i].KopieerAfbeeldStijlen(Van, Naar) ;
				}
			}
		}

		/// <summary>
		/// Looks the code up in the container's definitions; callers treat a null result as not
		/// found.
		/// </summary>
		public IDhGeModelDefinitie ZoekModelDefinitie()
		{
			IDhGeModelDefinitie im = NaarContainer().ModelDefinities[mCode];
			return im ;
		}

		/// <summary>
		/// Returns "" when there are no mappings or the key is missing, so callers cannot tell a
		/// missing key from an empty value.
		/// </summary>
		public string GeefTekstWaarde(string Code)
		{
		
			string sWaarde ;
			if (mTekstWaardes != null) {
				sWaarde = mTekstWaardes[Code] ;
				if (sWaarde != null) {
					return sWaarde ;
				}
			}
            return "";
        }

		/// <summary>
		/// An empty value removes the key, a new key is added and an existing key is overwritten.
		/// The mapping is created first even when only removing, so afterwards it is empty but not
		/// null.
		/// </summary>
		public void ZetTekstWaarde(string Code, string TekstWaarde)
		{
			if (mTekstWaardes == null) {
				mTekstWaardes = new DhStringMappings() ;
			}
			if (TekstWaarde == "") {
				if (mTekstWaardes.IndexOf(Code) >= 0) {
					mTekstWaardes.RemoveAt(Code) ;
				}
			} else if (mTekstWaardes.IndexOf(Code) < 0) {
				mTekstWaardes.Add(Code,TekstWaarde) ;
			} else {
				mTekstWaardes[Code] = TekstWaarde ;
			}
		}
		/// <summary>
		/// Copies each mapping into the target's Info only where that key is still absent, so
		/// values already on the target are kept.
		/// </summary>
		public void SchrijfTekstWaardes(DhGeMassiefElement doelElement)
		{
			if (mTekstWaardes != null)
			{
				for (int i = 0 ; i < mTekstWaardes.Count ; i++) {
					if (doelElement.Info == null || doelElement.Info[mTekstWaardes[i].Bron] == null) {
						doelElement.ZetInfo(mTekstWaardes[i].Bron,mTekstWaardes[i].Doel) ;
					}
				}
			}
		}
		/// <summary>
		/// The reverse direction: Info entries are added only for keys this placement lacks, and
		/// the mapping is created on the first key added.
		/// </summary>
		public void LeesTekstWaardes(DhGeMassiefElement bronElement)
		{
			if (bronElement.Info != null) {
				for (int i = 0 ; i < bronElement.Info.Count ; i++) {
					if (mTekstWaardes == null || mTekstWaardes[bronElement.Info[i].Bron] == null) {
						if (mTekstWaardes == null) {
							mTekstWaardes = new DhStringMappings() ;
						}
						mTekstWaardes.Add(bronElement.Info[i].Bron, bronElement.Info[i].Doel) ;
					}
				}
			}
		}

		#endregion Public operaties DhGeModelPlaatsing
		#region Static operaties

		/// <summary>
		/// Builds the transformation for a flip state: a quarter turn about X or Y, or a mirror for
		/// NegatieveKlapZ. Ongeklapt and any other value give the plain transformation from the
		/// constructor.
		/// </summary>
		public static DhGeTransformatie GeefKlapTransformatie(DhGeObleroKlapStatus KlapStatus)
		{
			DhGeTransformatie KlapTrans = new DhGeTransformatie() ;
			// transformeer het element zodat het de goede oriëntatie krijgt.
			switch (KlapStatus) 
			{
				case DhGeObleroKlapStatus.PositieveKlapX :
					KlapTrans.RoteerX(Math.PI / 2.0) ;
					break;
				case DhGeObleroKlapStatus.PositieveKlapY :
					KlapTrans.RoteerY(-Math.PI / 2.0) ;
					break;
				case DhGeObleroKlapStatus.NegatieveKlapZ :
					KlapTrans.SpiegelX(0.0) ;
					break;
				case DhGeObleroKlapStatus.NegatieveKlapX :
					KlapTrans.RoteerX(-Math.PI / 2.0) ;
					break;
				case DhGeObleroKlapStatus.NegatieveKlapY :
					KlapTrans.RoteerY(Math.PI / 2.0) ;
					break;
			}
			return(KlapTrans) ;
		}

		/// <summary>
		/// The inverse of GeefKlapTransformatie: each quarter turn has its sign reversed, and the
		/// mirror is kept because mirroring twice restores the original.
		/// </summary>
		public static DhGeTransformatie GeefAntiKlapTransformatie(DhGeObleroKlapStatus KlapStatus)
		{
			DhGeTransformatie Trans = new DhGeTransformatie() ;
			// transformeer het element zodat het de goede oriëntatie krijgt.
			switch (KlapStatus) 
			{
				case DhGeObleroKlapStatus.PositieveKlapX :
					Trans.RoteerX(-Math.PI / 2.0) ;
					break;
				case DhGeObleroKlapStatus.PositieveKlapY :
					Trans.RoteerY(Math.PI / 2.0) ;
					break;
				case DhGeObleroKlapStatus.NegatieveKlapZ :
					Trans.SpiegelX(0.0);
					break;
				case DhGeObleroKlapStatus.NegatieveKlapX :
					Trans.RoteerX(Math.PI / 2.0) ;
					break;
				case DhGeObleroKlapStatus.NegatieveKlapY :
					Trans.RoteerY(-Math.PI / 2.0) ;
					break;
			}
			return(Trans) ;
		}

		/// <summary>
		/// Transforms the Z axis direction and classifies it by its largest component, with ties
		/// going to z and then to x. Example: Z mapped to (0.2, -0.9, 0.1) has |y| largest and y
		/// &lt; 0, giving PositieveKlapX.
		/// </summary>
		public static DhGeObleroKlapStatus BepaalKlapTrans(DhGeTransformatie Trans3D)
		{			
			DhGeObleroKlapStatus Status ;
			DhGeRichting TempZAsRich  = DhGeRichting.ZAs() ;
			Trans3D.Transformeer(TempZAsRich) ;
			if (Math.Abs(TempZAsRich.z) >= Math.Abs(TempZAsRich.x) &&  Math.Abs(TempZAsRich.z) >= Math.Abs(TempZAsRich.y)) {
				if (TempZAsRich.z < 0) {
					Status = DhGeObleroKlapStatus.NegatieveKlapZ ;
				} else {
					Status = DhGeObleroKlapStatus.Ongeklapt ;
				}
			} else if ( Math.Abs(TempZAsRich.x) >=  Math.Abs(TempZAsRich.y)) {
				if (TempZAsRich.x < 0) {
					Status = DhGeObleroKlapStatus.PositieveKlapY ;
				} else {
					Status = DhGeObleroKlapStatus.NegatieveKlapY ;
				}
			} else {
				if (TempZAsRich.y < 0) {
					Status = DhGeObleroKlapStatus.PositieveKlapX ;
				} else {
					Status = DhGeObleroKlapStatus.NegatieveKlapX ;
				}
			}
		
			return(Status) ;
		}
		/// <summary>
		/// Returns a new transformation as made by the default constructor; AfmetingVoorRepetitie
		/// combines it with NaarGlobaal, and derived placements can override it.
		/// </summary>
		public virtual DhGeTransformatie GeefLokatieTransformatie()
		{
			DhGeTransformatie Trans = new DhGeTransformatie() ;
			return (Trans) ;
		}

		/// <summary>
		/// Maakt een frame rondom een bestaand element op basis van de hoogteinfo
		/// </summary>
		/// <param name="HoogteInfo">Hoogte instellingen</param>
		/// <param name="Element">Element waar de hoogteinfo op toegepast wordt</param>
		/// <param name="IsRechtsDraaiend">rechtsdraaienheid van de modelplaatsing</param>
		/// <returns>frame</returns>
		public static DhGeElementen VerwerkHoogte(DhGeHoogteInfo HoogteInfo, DhGeElement Element, bool IsRechtsDraaiend)
		{
			bool Vast = false ;
			double RefHoogte = 0.0 ;
			double Hoogte = 0.0 ;
			if (HoogteInfo != null) {
				Vast = HoogteInfo.GeefAfbeeldHoogte(out RefHoogte, out Hoogte) ;
			}
		
			// For elements that are not pyramid-like, the range is normalised so that Hoogte ends
			// up non-negative and RefHoogte is its lower bound.
			if (Element.IsPiramideAchtig == false) {
				// rechtsdraaiend
				if (IsRechtsDraaiend == true) {
					// Right-handed example: RefHoogte 2 and Hoogte -3 cover [-1, 2]; this gives
					// RefHoogte -1 and Hoogte 3, the same range.
					if (Hoogte < 0) {
						RefHoogte +=Hoogte ;
						Hoogte = -Hoogte ;
					}
				} else {
					// linksdraaiend
					if (Hoogte < 0 ) {
						RefHoogte = -RefHoogte ;
						Hoogte = -Hoogte ;
					} else {
						RefHoogte = -RefHoogte - Hoogte ;
					}
				}
			}
			
			// A fixed height returns the extrusion directly, without the move or the wrapping
			// below.
			if (Vast == true) {
				// maak de extrusie
				return Element.MaakExtrusie(RefHoogte, Hoogte);
			}
			
			// verplaats het element
			if (RefHoogte != 0.0 && Element.IsPiramideAchtig == false) {
				DhGeTransformatie Verplaats = new DhGeTransformatie();
				Verplaats.Verplaats(new DhGePunt(0, 0, RefHoogte));
				Element.Transformeer(Verplaats);
			}
			DhGeElementen Frame = new DhGeElementen();	
			Frame.Add(Element);	
			return Frame;
		}

		#endregion Static operaties

		#region Symbolen splitsen

		public DhGeElementen Splits()
		{
			return(Splits(null)) ;
		}

		/// <summary>
		/// The result is a 3D model of the parent's model type when the parent is a DhGe3DModel,
		/// and a 2D model otherwise. It is filled by the definition with an empty object id and
		/// with the flag set to true.
		/// </summary>
		public DhGeElementen Splits(DhGeModelPlaatsing LaatsteNietSymboolPlaatsing) 
		{
			DhGeElementen Model = null ;

			if (Parent is DhGe3DModel) {
				Model = new DhGe3DModel((Parent as DhGe3DModel).ModelType);
			}else {
				Model = new DhGe2DModel();
			}

			IDhGeModelDefinitie Def = ZoekModelDefinitie() ;
			if (Def == null) {
				throw new DhException("Kan de modeldefinitie met code " + Code + " van een te splitsen modelplaatsing niet vinden") ;
			}
			Def.PlaatsAfhankelijkeElementen(this, Model, new DhGeObjectId(Guid.Empty), true, LaatsteNietSymboolPlaatsing) ;
			return Model ;
		}

		// overschrijf speciale teksten
		public override void OverschrijfPlaatsing(DhGeModelPlaatsing Plaatsing, IDhGeModelDefinitie ModelDefinitie, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
		{
			// overschrijf tekstwaardes met speciale tekens
			if ( mTekstWaardes != null && Plaatsing.mTekstWaardes != null ) {
				for ( int i = 0 ; i < mTekstWaardes.Count ; i++ ) {
					if ( mTekstWaardes[i].Doel.Contains("$") ) {
						mTekstWaardes[i].Doel = DhGeTekstElement.OverschrijfSpecialeTeksten(Plaatsing, mTekstWaardes[i].Doel, false, LaatsteNietSymboolPlaatsing) ; 
					}
				}
			}
			base.OverschrijfPlaatsing(Plaatsing, ModelDefinitie, LaatsteNietSymboolPlaatsing) ;
		}

		/// <summary>
		/// Bepaalt de bounding box met de hulp van het model definitie element.
		/// </summary>
		public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
		{
			// als er geen modelDefinitie is dan bepaalt de basisklasse de afmeting
			if (ModelDef == null){
				return base.AfmetingVoorRepetitie(ModelDef);
			}
			// er is wel een modeldefinitie, maak dan een box met de aanwezige aanklik- en controlepunten
			DhGeBoundingBox BoundingBox = new DhGeBoundingBox(new DhGePunt());

			for (int i = 0 ; i < ModelDef.Elementen.Count ; i++) {
				
				DhGe0DElement PuntObject = null ;
				if (ModelDef.Elementen[i] is DhGeAanklikPunt) {
					PuntObject = ModelDef.Elementen[i] as DhGeAanklikPunt ;
				} else if (ModelDef.Elementen[i] is DhGeControlePunt) {
					PuntObject = ModelDef.Elementen[i] as DhGeControlePunt ;
				}
				if (PuntObject != null) {
					// Only click and control points of the definition are worked through
					// BewerkVorm, and only the 0D results add their points to the box.
					DhGeElementen Model = ModelDef.BewerkVorm(this, PuntObject, true) ;

					int iNModel = Model.Count ;
					for (int j = 0 ; j < iNModel ; j++) {
						if (Model[j] is DhGe0DElement) {
							BoundingBox.Verenig((Model[j] as DhGe0DElement).Punt);
						}
					}
				}
			}
			
			DhGeTransformatie Trans = GeefLokatieTransformatie() * NaarGlobaal;
			DhGeObject g ;
			// Degenerate boxes are reduced: a point when both extents are within PuntTolerantie, a
			// two-point polyline along the left edge or the bottom edge when one extent is, and
			// otherwise a closed four-corner polygon of the front face. Each result is transformed
			// to global coordinates.
			if ((BoundingBox.Lengte < DhGePunt.PuntTolerantie) && (BoundingBox.Hoogte < DhGePunt.PuntTolerantie)) {
				DhGePunt p = new DhGePunt(BoundingBox.LinksOnderVoor);
				Trans.Transformeer(p);
				g = p;
			} else if (BoundingBox.Lengte < DhGePunt.PuntTolerantie) {
				DhGePolylijn l = new DhGePolylijn(BoundingBox.LinksOnderVoor, BoundingBox.LinksBovenVoor);
				l.Transformeer(Trans);
				g = l;
			} else if (BoundingBox.Hoogte < DhGePunt.PuntTolerantie) {
				DhGePolylijn l = new DhGePolylijn(BoundingBox.LinksOnderVoor, BoundingBox.RechtsOnderVoor);
				l.Transformeer(Trans);
				g = l;
			} else {
				DhGePunten Punten = new DhGePunten(4);
				Punten.Add(BoundingBox.LinksOnderVoor);
				Punten.Add(BoundingBox.LinksBovenVoor);
				Punten.Add(BoundingBox.RechtsBovenVoor);
				Punten.Add(BoundingBox.RechtsOnderVoor) ;
				Trans.Transformeer(Punten);
				DhGePolygoon p = new DhGePolygoon(Punten);
				p.Sluit();
				g = p;
			}
			return g;
		}

		// een paar kleine functies voor de moeite
		public override DhGePunt GeefOorsprong()
		{
			// Returns the frame origin rather than the point of the base element; after the
			// parameterless constructor the two need not be the same.
			return mLokaalStelsel.Oorsprong ;
		}

		public override DhGeRichting GeefHoogteRichting()
		{
			return Normaal ;
		}

		/// <summary>
		/// De functie levert de punten waarop het object zou kunnen 
		/// invoegen.
		/// </summary>
		public virtual DhGePunten GeefInvoegPunten(IDhGeModelDefinitie ModelDef)
		{
			// The base version returns an empty list.
			return new DhGePunten() ;
		}

		/// <summary>
		/// Each parameter entry is expected to look like "code=...]". When the code is found, the
		/// text from that position through the next "]" is replaced by the whole entry; otherwise
		/// the entry is appended. Example: "A[x=1]" with "x=2]" becomes "A[x=2]". An entry without
		/// "=", or a found code with no "]" after it, throws.
		/// </summary>
		public static string VervangParameterCodes(string OudeCode, List<string> ParameterCodes)
		{
			string s = OudeCode ;
			for (int i = 0 ; i < ParameterCodes.Count ; i++) {
				int EqualPos = ParameterCodes[i].IndexOf("=") ;
				string ParCode = ParameterCodes[i].Substring(0,EqualPos) ;
				int Pos = s.IndexOf(ParCode) ;
				if (Pos < 0) {
					s = s + ParameterCodes[i] ;
				} else {
					int EndPos = s.IndexOf("]",Pos) ;
					s = s.Remove(Pos, EndPos - Pos + 1);
					s = s.Insert(Pos,ParameterCodes[i]) ;
				}
			}
			return s ;
		}   

		// geeft  VoorHoogteTrans, de transformatie die toegepast moet worden voordat alle
		// elementen onder een bepaalde hoogte getransformeerd worden in hoogterichting
		// plus de transformatie die daarna toegepast moet worden, zodat het model
		// weer op de goede plaats staat
		protected void ParametriseerHoogteInfo(DhGeParameterMotor Motor, out DhGeTransformatie VoorParam, out DhGeTransformatie NaParam)
		{
			VoorParam = new DhGeTransformatie();
			NaParam = new DhGeTransformatie();
			// The two outputs shift by +ReferentieHoogte and -ReferentieHoogte along z, so they
			// undo each other; without HoogteInfo both stay as newly constructed.
			if (HoogteInfo != null) {
				VoorParam.Verplaats(new DhGePunt(0.0, 0.0, HoogteInfo.ReferentieHoogte));
				HoogteInfo.Parametriseer(mLokaalStelsel.Oorsprong, mLokaalStelsel.Normaal, Motor);
				NaParam.Verplaats(new DhGePunt(0.0, 0.0, -HoogteInfo.ReferentieHoogte));
			}
		}

		#endregion

	}

	[ClassInterface(ClassInterfaceType.None), Guid("07569C70-6BAF-4E7B-97F9-862B5C6A4C0D") ]
	public class DhGe2DVormvasteDefinitie : DhGe2DModelDefinitie, IDhGe2DVormvasteDefinitie
	{
		/// <summary>
		/// Three flags of the 2D definition: hoekoplossing, inkortbaar and uiteinden onderdrukken.
		/// They are part of GeometrieEquals and of the version 3 data.
		/// </summary>
		private bool mHeeftHoekoplossing ;
		private bool mInkortbaar ;
		private bool mUiteindenOnderdrukken ;

	#region Constructoren en destructor

		/// <summary>
		/// Creeert een nieuwe DhGe2DVormvasteDefinitie
		/// </summary>
		public DhGe2DVormvasteDefinitie()
		{
			mHeeftHoekoplossing = false ;
			mInkortbaar = false ;
			mUiteindenOnderdrukken = false ;
		}

		/// <summary>
		/// Creeert een nieuwe DhGe2DVormvasteDefinitie met de eigenschappen van het 
		/// object Object
		/// </summary>
		public DhGe2DVormvasteDefinitie(DhGe2DVormvasteDefinitie Object) : base(Object)
		{
			mHeeftHoekoplossing = Object.mHeeftHoekoplossing ;
			mInkortbaar = Object.mInkortbaar ;
			mUiteindenOnderdrukken = Object.mUiteindenOnderdrukken ;
		}

		/// <summary>
		/// Creeert een nieuwe DhGe2DVormvasteDefinitie met de code Code 
		/// </summary>
		public DhGe2DVormvasteDefinitie(string Code) : base(Code)
		{
			mHeeftHoekoplossing = false ;
			mInkortbaar = false ;
			mUiteindenOnderdrukken = false ;
		}

		/// <summary>
		/// Creeert een nieuwe DhGe2DVormvasteDefinitie met de informatie,
		/// snede en code 
		/// </summary>
		public DhGe2DVormvasteDefinitie(DhStringMappings Information, DhGeBasisVlakPlat Snede, string Code, DhGeLaag Laag, DhGeAfbeeldInfo AfbeeldInfo) 
					: base(Information, Snede, Code, Laag, AfbeeldInfo)
		{
			mHeeftHoekoplossing = false ;
			mInkortbaar = false ;
			mUiteindenOnderdrukken = false ;
		}

		/// <summary>
		/// Creeert een nieuwe DhGe2DVormvasteDefinitie op basis van een bestaande modeldefinitie.
		/// </summary>
		public DhGe2DVormvasteDefinitie(DhGe2DModelDefinitie ModelDef) : base(ModelDef)
		{
		}

		/// <summary>
		/// Creeert een nieuwe DhGe2DVormvasteDefinitie op basis van een parametrische arkeydefinitie.
		/// </summary>
		public DhGe2DVormvasteDefinitie(DhGe2DObleroParametrischeDefinitie ModelDef) : base(ModelDef)
		{
			mHeeftHoekoplossing = ModelDef.HeeftHoekoplossingen ;
			mInkortbaar = ModelDef.Inkortbaar ;
			mUiteindenOnderdrukken = ModelDef.UiteindenOnderdrukken ;
		}

	#endregion Constructoren en destructor

	#region Eigenschappen

		public override string TypeNaam
		{
			get
			{
				return("2D Vormvaste definitie") ;
			}
		}

		public bool HeeftHoekoplossingen 
		{
			get
			{
				return(mHeeftHoekoplossing) ;
			}
			set 
			{
				mHeeftHoekoplossing = value ;
			}
		}

		public bool Inkortbaar 
		{
			get
			{
				return(mInkortbaar) ;
			}
			set 
			{
				mInkortbaar = value ;
			}
		}

		public bool UiteindenOnderdrukken 
		{
			get
			{
				return(mUiteindenOnderdrukken) ;
			}
			set 
			{
				mUiteindenOnderdrukken = value ;
			}
		}	
	
		public override object Copy()
		{
			return new DhGe2DVormvasteDefinitie(this) ;
		}

		/// <summary>
		/// Rebuilds the definition from info, a copy of the section frame, the code, the layer and
		/// the display info, without copying the elements, and then copies the three flags.
		/// </summary>
		public override object CopyElementloos()
		{
			DhGe2DVormvasteDefinitie Object = new DhGe2DVormvasteDefinitie(Info, SnedeVlak.Copy() as DhGeBasisVlakPlat, Code, PlaatsLaag, PlaatsAfbeeldInfo) ;
			Object.mHeeftHoekoplossing = mHeeftHoekoplossing ;
			Object.mInkortbaar = mInkortbaar ;
			Object.mUiteindenOnderdrukken = mUiteindenOnderdrukken ;
			return (Object) ;
		}

		public override bool GeometrieEquals(DhGe2DModelDefinitie GeometrieObject, DhResultaten Verschillen)
		{		
			DhGe2DVormvasteDefinitie ModelDef = GeometrieObject as DhGe2DVormvasteDefinitie ;
			if (ModelDef == null)	{
				return(DoVerschilGevondenFunctie(new DhResultaat("Modeldefinitietype",this),Verschillen)) ;
			}
		
			if (mHeeftHoekoplossing != ModelDef.mHeeftHoekoplossing)	{
				if (DoVerschilGevondenFunctie(new DhResultaat("Heeft hoekoplossing",this),Verschillen)) {
					return false ;
				}
			}
		
			if (mInkortbaar != ModelDef.mInkortbaar)	{
				if (DoVerschilGevondenFunctie(new DhResultaat("Inkortbaar",this),Verschillen)) {
					return false ;
				}
			}
			
			if (mUiteindenOnderdrukken != ModelDef.mUiteindenOnderdrukken)	{
				if (DoVerschilGevondenFunctie(new DhResultaat("Uiteinden onderdrukken",this),Verschillen)) {
					return false ;
				}
			}

			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}
	#endregion Eigenschappen

	#region Write en Read

		/// <summary>
		/// Layout of version 3: version, the three flags in this order, then the base definition
		/// data.
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int Versie = 3 ;			// versienummer
			Bestand.Write(Versie)	;				

			Bestand.Write(mHeeftHoekoplossing)	;				
			Bestand.Write(mInkortbaar)	;		
			Bestand.Write(mUiteindenOnderdrukken);			
			base.Write(Bestand) ;
			return ;
		}	

		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32() ;			// versienummer

			// Version 2 data lacks the third flag and version 1 data has no flags at all; missing
			// flags are set to false before the base data is read.
			if (Versie == 3)
			{
				mHeeftHoekoplossing = Bestand.ReadBoolean()	;				
				mInkortbaar = Bestand.ReadBoolean()	;		
				mUiteindenOnderdrukken = Bestand.ReadBoolean();			
			} 
			else if (Versie == 2)
			{				
				mHeeftHoekoplossing = Bestand.ReadBoolean()	;				
				mInkortbaar = Bestand.ReadBoolean()	;		
				mUiteindenOnderdrukken = false;			
			}
			else if (Versie == 1)
			{				
				mHeeftHoekoplossing = false	;				
				mInkortbaar = false	;						
				mUiteindenOnderdrukken = false;
			}
			else 
			{				
				throw new DhException("Versienummer bij lezen van DhGe2DVormvasteDefinitie onjuist") ;
			}
				
			if (Versie >= 1) {
				base.Read(Bestand) ;
			}

			return ;
		}

		public override void Dump()
		{
			System.Console.Write("Object: ") ;
			System.Console.WriteLine("DhGe2DVormvasteDefinitie") ; 
		
			System.Console.Write("Heeft hoekoplossing: ") ;
			System.Console.WriteLine(mHeeftHoekoplossing.ToString()) ;

			System.Console.Write("Inkortbaar: ") ;
			System.Console.WriteLine(mInkortbaar.ToString()) ;

			System.Console.Write("Uiteinden onderdrukken: ") ;
			System.Console.WriteLine(mUiteindenOnderdrukken.ToString()) ;

			base.Dump() ;

			return ;
		}
	#endregion Write en Read

		public override string BoomViewerInfo 
		{
			get
			{
				StringBuilder Info = new StringBuilder();
				Info.Append("Heeft hoekoplossing: ");
				Info.Append(mHeeftHoekoplossing);
				Info.AppendLine();
				Info.Append("Inkortbaar: ");
				Info.Append(mInkortbaar);
				Info.AppendLine();
				Info.Append("Uiteinden onderdrukken: ");
				Info.Append(mUiteindenOnderdrukken);
				Info.AppendLine();
				Info.Append(base.BoomViewerInfo);
				return (Info.ToString()) ;
			}
		}	
		/// <summary>
		/// Only DhGe2DVormvastePlaatsing placements match this definition type.
		/// </summary>
		public override bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing)
		{
			return Plaatsing is DhGe2DVormvastePlaatsing;
		}

		/// <summary>
		/// Creates a placement with the plain transformation and a DhGeSchaalSet(true). A height
		/// entry is added only when |ZRekking| exceeds PuntTolerantie: ZRekking 2.5 gives
		/// HoogteInfo(0.0, 2.5), and -2.5 counts as well.
		/// </summary>
		public override DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
		{
			DhGeTransformatie Rek = new DhGeTransformatie();
			DhGe2DVormvastePlaatsing Plaatsing = new DhGe2DVormvastePlaatsing(Code, Rek, new DhGeSchaalSet(true));
			if (Math.Abs(ZRekking) > DhGePunt.PuntTolerantie)
			{
				DhGeHoogteInfo HoogteInfo = new DhGeHoogteInfo(0.0, ZRekking);
				Plaatsing.HoogteInfo = HoogteInfo;
			}
			return Plaatsing;
		}

		public override DhGeModelPlaatsing MaakPlaatsing()
		{
			DhGeTransformatie Rek = new DhGeTransformatie();
			return new DhGe2DVormvastePlaatsing(Code, Rek, new DhGeSchaalSet(true));
		}
	}
}
