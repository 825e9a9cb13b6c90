/*
 * Keeps a 2D drawing as a list of elements (inherited from DhGeElementen) together with a flat
 * base plane, mSnedeVlak, that places that drawing in 3D space and says which view or section it
 * is. The general Add and Insert overloads dispatch on the element's runtime type, and some
 * element types are checked against the plane before they are stored. Transformeer moves the
 * plane, snaps it back to a standard section plane, and maps the elements into the new plane's
 * coordinates. GeefOnBedektModel builds a visible-only copy: it filters the elements, flattens
 * overlapping elements, subtracts the section-view elements, and then puts back text, dimension
 * and point elements. Static helpers translate between SnedeType values, their lowercase names and
 * their standard planes. Binary serialization writes format version 2 and can still read version
 * 1.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using DhAppDhInfoLos;
using LorsaLin;
using DhGeometrie;

namespace DhGeometrie
{
	/// <summary>
	/// COM exposure goes only through IDhGe2DModel, because no class interface is generated. The
	/// debugger shows SnedeNaam, which is stored in the info mapping rather than in a field. The
	/// only state of its own is mSnedeVlak, the plane that every transform and classification in
	/// this class reads.
	/// </summary>
	[Guid("35CCBEB5-BF04-47CB-AD1A-ED673D403734"),
	 ClassInterface(ClassInterfaceType.None),
	 DebuggerDisplay("2D Model: {SnedeNaam}")]
	public class DhGe2DModel : DhGeElementen, IDhGeometrie.IDhGe2DModel
	{
		//
		// Member Variabelen
		//
		private DhGeBasisVlakPlat mSnedeVlak;

		//
		// Lege Constructor
		//
		public DhGe2DModel()
			: base()
		{
			// Starts with the default plane, which is the same plane SnedeNaarBasisVlak returns
			// for OnbekendeSnede.
			mSnedeVlak = new DhGeBasisVlakPlat();
		}

		//
		// Constructor vanuit een Snede Type
		// 
		public DhGe2DModel(SnedeType SType)
		{
			// SnedeNaarBasisVlak returns null for types without a plane case, such as DrieD or
			// Dakrand, and BasisVlakNaarSnede reads a null plane back as DrieD.
			mSnedeVlak = SnedeNaarBasisVlak(SType);
			// SnedeNaarString throws DhException for types outside its switch, so an unsupported
			// SType fails here after the plane has already been set.
			SnedeNaam = SnedeNaarString(SType);
		}

        //
        // Copy Constructor
        //
        public DhGe2DModel(
			DhGe2DModel Object)
			: base(Object)
		{
			// The plane is copied through Copy, so that transforming the copy's plane leaves the
			// source model's plane in place.
			mSnedeVlak = (DhGeBasisVlakPlat)Object.mSnedeVlak.Copy();
		}

		//
		// Constructor 
		//
		public DhGe2DModel(
			DhGeBasisVlakPlat Snede)
			: base()
		{
			// The plane is stored as given, with no Copy call, unlike the constructor below, so
			// later changes through either reference reach the same object.
			mSnedeVlak = Snede;
		}

		/// <summary>
		/// Takes an info mapping and a plane but no elements. CopyElementloos uses it to make an
		/// empty model with the same name and plane as this one.
		/// </summary>
		public DhGe2DModel(
			DhStringMappings Information,
			DhGeBasisVlakPlat Snede)
			: base(Information)
		{
			// If Copy returns some other type, the `as` cast leaves mSnedeVlak null.
			mSnedeVlak = Snede.Copy() as DhGeBasisVlakPlat;
		}


		//
		// Overridden Properties
		//
		public override string TypeNaam
		{
			get
			{
				// Fixed type name. BoomViewerNaam falls back to it when the model has no
				// SnedeNaam.
				return "Snede";
			}
		}

		
		/// <summary>
		/// The setter replaces the plane without copying it. Transformeer and the
		/// NaarLokaal/NaarGlobaal helpers read whichever object is assigned here.
		/// </summary>
		public DhGeBasisVlakPlat SnedeVlak
		{
			get
			{
				return (mSnedeVlak);
			}
			set
			{
				mSnedeVlak = value;
			}
		}


		public string SnedeNaam
		{
			get
			{
				// Kept in the info mapping under the key "SnedeNaam", so CopyElementloos, which
				// passes Info along, carries the name over as well.
				return GeefInfo("SnedeNaam");
			}
			set
			{
				ZetInfo("SnedeNaam", value);
			}
		}


		//
		// Overridden Methodes van DhGeObject
		//
		public override object Copy()
		{
			// Full copy, with the plane and the elements, made by the copy constructor.
			return new DhGe2DModel(this);
		}

		/// <summary>
		/// Returns an empty model that shares this model's info and a copy of its plane.
		/// VerwijderAchterliggers and Parametriseer use it as a target to refill.
		/// </summary>
		public override object CopyElementloos()
		{
			return new DhGe2DModel(
				Info,
				(mSnedeVlak.Copy()) as DhGeBasisVlakPlat);
		}

		public override bool GeometrieEquals(
			DhGeObject GeometrieObject,
			DhResultaten Verschillen)
		{
			// When the other object is a different type, the result of DoVerschilGevondenFunctie
			// with the difference "Modeltype" is returned as it stands.
			if (!(GeometrieObject is DhGe2DModel))
			{
				return (DhGeObject.DoVerschilGevondenFunctie(
					new DhResultaat("Modeltype", this),
					Verschillen));
			}

			DhGe2DModel Ding = (DhGe2DModel)(GeometrieObject as DhGe2DModel);
			// A plane difference is recorded as "Snedevlak". If DoVerschilGevondenFunctie returns
			// false, the comparison stops with false. Otherwise the base comparison still runs, so
			// more differences can be collected.
			if (!(mSnedeVlak.GeometrieEquals(Ding.mSnedeVlak, Verschillen)))
			{
				if (!(DhGeObject.DoVerschilGevondenFunctie(
					new DhResultaat("Snedevlak", this),
					Verschillen)))
				{
					return (false);
				}
			}

			// The elements and info are compared by the base class.
			return (base.GeometrieEquals(GeometrieObject, Verschillen));
		}


		public override void Write(
			BinaryWriter Bestand)
		{
			// Format version 2 writes the version, then the plane, then the base data. Read
			// accepts versions 1 and 2, so a new layout needs a higher number here and a new
			// branch there.
			Int32 Versie = 2;

			Bestand.Write(Versie);

			mSnedeVlak.Write(Bestand);

			base.Write(Bestand);
		}


		public override void Read(
			BinaryReader Bestand)
		{
			Int32 Versie = Bestand.ReadInt32();
			// Any version other than 1 or 2 is rejected before anything else is read.
			if ((Versie < 1) || (Versie > 2))
			{
				throw (new DhException("Versienummer bij lezen van DhGe2DModel onjuist"));
			}

			// The version 1 layout has the plane, an Int32 count, a separate element list and then
			// the base data. The stream has to be consumed in exactly this order.
			if (Versie == 1)
			{
				mSnedeVlak.Read(Bestand);
				Int32 Hoeveelheid = Bestand.ReadInt32();
				DhGeObjecten<DhGeElement> Lijnen = new DhGeObjecten<DhGeElement>();
				Lijnen.Read(Bestand);

				base.Read(Bestand);

				// The version 1 elements are added after base.Read and go through
				// Add(DhGeElement), so they get the same type dispatch and 3D check as new
				// additions.
				AddRange(Lijnen);
			}
			if (Versie >= 2)
			{
				// In version 2 the elements are part of the base data, so reading the plane and
				// then the base data is enough.
				mSnedeVlak.Read(Bestand);

				base.Read(Bestand);
			}
		}


		public override void Dump()
		{
			// Console debug output: the type, then the plane's Dump, then the base element dump.
			Console.Write("Object: ");
			Console.WriteLine("DhGe2DModel");

			Console.Write("Snede vlak: ");
			mSnedeVlak.Dump();

			Console.Write("Elementen:");
			base.Dump();
		}


		/// <summary>
		/// The typed Add overloads for 0D, 1D, 2D, text, hole, edge and dimension elements store
		/// the element without checks. Only the 3D overload validates.
		/// </summary>
		public virtual void Add(
			DhGe0DElement Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGe1DElement Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGe2DElement Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGe3DElement Element)
		{
			// A 3D element is accepted only while AfbeeldenIn2D is false. A 3D element marked to
			// show in 2D throws instead.
			if (Element.AfbeeldenIn2D)
			{
				throw (new DhException("Een 3D element mag niet zichtbaar in 2D in een 2D model zitten"));
			}

			base.Add(Element);
		}

		public void Add(
			DhGeTekstElement Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGeGatMaker Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGeRandAfschuiner Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGeMaatDrager Element)
		{
			base.Add(Element);
		}

		public void Add(
			DhGeMaatElement Element)
		{
			base.Add(Element);
		}

		/// <summary>
		/// The element is tested in a fixed order and the first matching type picks the overload.
		/// If one listed type derives from another, the earlier test wins. Here 3D elements reach
		/// the checked overload, while Insert rejects 3D elements outright.
		/// </summary>
		public override void Add(
			DhGeElement Element)
		{
			if (Element is DhGe0DElement)
			{
				DhGe0DElement Object = (DhGe0DElement)Element;
				Add(Object);
			}

			else if (Element is DhGe1DElement)
			{
				DhGe1DElement Object = (DhGe1DElement)Element;
				Add(Object);
			}

			else if (Element is DhGe2DElement)
			{
				DhGe2DElement Object = (DhGe2DElement)Element;
				Add(Object);
			}

			else if (Element is DhGe3DElement)
			{
				DhGe3DElement Object = (DhGe3DElement)Element;
				Add(Object);
			}

			else if (Element is DhGeTekstElement)
			{
				DhGeTekstElement Object = (DhGeTekstElement)Element;
				Add(Object);
			}

			else if (Element is DhGeMaatElement)
			{
				DhGeMaatElement Object = (DhGeMaatElement)Element;
				Add(Object);
			}

			else if (Element is DhGeGatMaker)
			{
				DhGeGatMaker Object = (DhGeGatMaker)Element;
				Add(Object);
			}

			else if (Element is DhGeRandAfschuiner)
			{
				DhGeRandAfschuiner Object = (DhGeRandAfschuiner)Element;
				Add(Object);
			}

			else if (Element is DhGeMaatDrager)
			{
				DhGeMaatDrager Object = (DhGeMaatDrager)Element;
				Add(Object);
			}

			else
			{
				// Any type not listed above throws, with a message that names the model and the
				// element's runtime type.
				throw new DhException(NietOndersteundElementFoutmelding(Element));
			}
		}

		public void AddRange(
			DhGeElementen Elementen)
		{
			// Adds the whole source collection.
			AddRange(Elementen, 0, Elementen.Count);
		}

		public void AddRange(
			DhGeElementen Elementen,
			Int32 Start,
			Int32 Aantal)
		{
			// Each element goes through Add(DhGeElement), so the type checks apply. For example,
			// Start 2 and Aantal 3 add the indices 2, 3 and 4.
			for (Int32 I = Start; I < Start + Aantal; ++I)
			{
				Add(Elementen[I]);
			}
		}

		/// <summary>
		/// Inserting 0D and 1D elements has no plane check.
		/// </summary>
		public void Insert(
			Int32 Index,
			DhGe0DElement Element)
		{
			base.Insert(Index, Element);
		}

		public void Insert(
			Int32 Index,
			DhGe1DElement Element)
		{
			base.Insert(Index, Element);
		}

		public void Insert(
			Int32 Index,
			DhGe2DElement Element)
		{
			// A surface is accepted only if its base plane equals the default plane, the xy plane
			// at height 0. Add(DhGe2DElement) has no such check, so the same surface can be added
			// but not inserted.
			DhGeBasisVlakPlat BasisVlak = new DhGeBasisVlakPlat();
			if (!(Element.Oppervlak.BasisVlak.Equals(BasisVlak)))
			{
				throw (new DhException("Basisvlak van oppervlak in 2D-model ligt niet in 2D"));
			}

			base.Insert(Index, Element);
		}

		public void Insert(
			Int32 Index,
			DhGeTekstElement Element)
		{
			DhGeBasisVlakPlat BasisVlak = new DhGeBasisVlakPlat();
			// Text follows the same rule: its base plane must equal the default plane.
			if (!Element.BasisVlak.Equals(BasisVlak))
			{
				throw (new DhException("Basisvlak van tekst in 2D-model ligt niet in 2D"));
			}

			base.Insert(Index, Element);
		}

		public void Insert(
			Int32 Index,
			DhGeMaatElement Element)
		{
			// A dimension line must have a normal of exactly +Z or -Z as judged by Equals. Any
			// other orientation throws.
			if (!(Element.Normaal.Equals(DhGeRichting.ZAs())) &&
				!(Element.Normaal.Equals(-DhGeRichting.ZAs())))
			{
				throw (new DhException("Basisvlak van maatlijn in 2D-model ligt niet in 2D"));
			}

			base.Insert(Index, Element);
		}

		/// <summary>
		/// Hole, edge and dimension carrier elements are inserted without checks.
		/// </summary>
		public void Insert(
			Int32 Index,
			DhGeGatMaker Element)
		{
			base.Insert(Index, Element);
		}

		public void Insert(
			Int32 Index,
			DhGeRandAfschuiner Element)
		{
			base.Insert(Index, Element);
		}

		public void Insert(
			Int32 Index,
			DhGeMaatDrager Element)
		{
			base.Insert(Index, Element);
		}

		/// <summary>
		/// This dispatch has the same order as Add(DhGeElement). Because 3D elements are always
		/// rejected here, the FilterElementTypen and Filter2DElementen helpers, which move elements
		/// with Insert, fail on any 3D element they select.
		/// </summary>
		public override void Insert(
			Int32 Index,
			DhGeElement Element)
		{
			if (Element is DhGe0DElement)
			{
				DhGe0DElement Object = (DhGe0DElement)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGe1DElement)
			{
				DhGe1DElement Object = (DhGe1DElement)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGe2DElement)
			{
				DhGe2DElement Object = (DhGe2DElement)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGe3DElement)
			{
				throw (new DhException("3D Element is niet toegestaan in een 2D Model"));
			}

			else if (Element is DhGeTekstElement)
			{
				DhGeTekstElement Object = (DhGeTekstElement)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGeMaatElement)
			{
				DhGeMaatElement Object = (DhGeMaatElement)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGeGatMaker)
			{
				DhGeGatMaker Object = (DhGeGatMaker)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGeRandAfschuiner)
			{
				DhGeRandAfschuiner Object = (DhGeRandAfschuiner)Element;
				Insert(Index, Object);
			}

			else if (Element is DhGeMaatDrager)
			{
				DhGeMaatDrager Object = (DhGeMaatDrager)Element;
				Insert(Index, Object);
			}

			else
			{
				throw new DhException(NietOndersteundElementFoutmelding(Element));
			}
		}


		public override string BoomViewerNaam 
		{
			get 
			{
				// Uses the section name if one is set. An empty name falls back to TypeNaam, which
				// is "Snede".
				string Resultaat = GeefInfo("SnedeNaam");
				if (Resultaat == "")
				{
					Resultaat = this.TypeNaam;
				}
				return Resultaat;
			}
		}


		public override string BoomViewerInfo 
		{
			get 
			{
				// Puts the plane's tree-view info on one line, followed by the base element info.
				StringBuilder Resultaat = new StringBuilder();

				Resultaat.Append("Snede vlak: ");
				Resultaat.Append(mSnedeVlak.BoomViewerInfo);
				Resultaat.AppendLine();
				Resultaat.Append(base.BoomViewerInfo);

				return Resultaat.ToString();
			}
		}




		//
		// Methoden van IDhGeModel
		//
		public override void Transformeer(
			DhGeTransformatie Trans)
		{
			// The old name is read before the plane changes, so the section words in it can be
			// replaced later on.
			string OudeSnedeNaam = GeefInfo("SnedeNaam");

			// For Symbool and Verzamelblad the plane is left alone and the elements get the plain
			// transformation.
			SnedeType OudeSneedType = BasisVlakNaarSnede(mSnedeVlak);
			if (IsSnedeTypeSpeciaal(OudeSneedType))
			{
				// dit is een gewone transformatie omdat we een Symbool of verzamelblad hebben
				base.Transformeer(Trans);
				return;
			}

			string OudeSnedeString = SnedeNaarString(OudeSneedType);
			// The parametric code is read only when this instance implements IDhGeModelDefinitie.
			// Otherwise it stays empty and no code replacement can match.
			string ParametrischeCode = "";
			if (this is IDhGeModelDefinitie)
			{
				ParametrischeCode = (this as IDhGeModelDefinitie).Code;
			}

			//
			// Snede vlak
			//
			DhGePunt OffSet = Trans * new DhGePunt();
			DhGeTransformatie MinimaleTransformatie =
				new DhGeTransformatie(Trans);
			MinimaleTransformatie.Verplaats(-OffSet);
			Double BasisSchaalX = 1.0;
			Double BasisSchaalY = 1.0;
			// The plane's Transformeer reports, through the two refs that start at 1.0, the scale
			// it absorbed along its own X and Y axes.
			mSnedeVlak.Transformeer(MinimaleTransformatie, ref BasisSchaalX, ref BasisSchaalY);
			DhGeTransformatie AanpassingsTransformatie = new DhGeTransformatie();
			// The scale correction is applied only when a factor differs from 1 by more than
			// HoekTolerantie. For example, factors 2.0 and 1.0 give SchaalX(2) and SchaalY(1),
			// while 1.0000001 is ignored.
			if ((Math.Abs(BasisSchaalX - 1.0) > DhGeRichting.HoekTolerantie) ||
				(Math.Abs(BasisSchaalY - 1.0) > DhGeRichting.HoekTolerantie)) 
			{
				AanpassingsTransformatie.SchaalX(BasisSchaalX);
				AanpassingsTransformatie.SchaalY(BasisSchaalY);
			}
			// The transformed plane is classified again. A tilted plane gives OnbekendeSnede,
			// whose standard plane is the default xy plane, so it is also snapped back to that
			// plane.
			SnedeType NieuweSnedeType = BasisVlakNaarSnede(mSnedeVlak);

			DhGeBasisVlakPlat NieuwBasisVlak = SnedeNaarBasisVlak(NieuweSnedeType);
			// SnedeNaarBasisVlak returns null only for types it has no plane for. In that case the
			// transformed plane is kept and no remapping is added.
			if (NieuwBasisVlak != null)
			{
                // The scale correction is combined with the mapping from the transformed plane to
                // global coordinates and from there into the new standard plane's local
                // coordinates. The elements thus keep their position while the plane is replaced
                // by its canonical form.
                AanpassingsTransformatie = AanpassingsTransformatie * mSnedeVlak.NaarGlobaal * NieuwBasisVlak.NaarLokaal;
				mSnedeVlak = NieuwBasisVlak;
			}

			// The stripped translation is expressed in the new plane's local coordinates, and its
			// out-of-plane part is dropped. For example, a local offset (5, 3, 7) shifts the
			// elements by (5, 3, 0).
			DhGePunt Pop = new DhGePunt(OffSet);
			mSnedeVlak.NaarLokaal.Transformeer(Pop);
			Pop.z = 0.0;
			AanpassingsTransformatie.Verplaats(Pop);

			// Only the elements get the combined adjustment. The plane itself has already been
			// replaced above.
			base.Transformeer(AanpassingsTransformatie);

			// The name and the parametric code are rewritten only when the type changed. For
			// example, turning a vooraanzicht 180 degrees about Z moves its plane origin from
			// (0,-1,0) to (0,1,0), which classifies as achteraanzicht, and the substring
			// "vooraanzicht" in the name is replaced by "achteraanzicht". The match is
			// case-sensitive.
			if (NieuweSnedeType != OudeSneedType)
			{
				string NieuweSnedeNaam = SnedeNaarString(NieuweSnedeType);
				if (OudeSnedeNaam.IndexOf(OudeSnedeString) >= 0)
				{
					OudeSnedeNaam = OudeSnedeNaam.Replace(OudeSnedeString, NieuweSnedeNaam);
					ZetInfo("SnedeNaam", OudeSnedeNaam);
				}
				if (ParametrischeCode.IndexOf(OudeSnedeString) >= 0)
				{
					string NieuweParametric = ParametrischeCode.Replace(OudeSnedeString, NieuweSnedeNaam);
					if (this is IDhGeModelDefinitie)
					{
                        (this as IDhGeModelDefinitie).Code = NieuweParametric;
					}
				}
			}
		}



		public DhGePunt TransformeerNaarGlobaal(
			DhGePunt Punt)
		{
			// Uses the helper below, which drops the plane origin for fixed views and special
			// types.
			DhGeTransformatie Trans = GeefTransformatieNaarGlobaal();

			return (Trans * Punt);
		}

		public DhGePunten TransformeerNaarGlobaal(
			DhGePunten Punten)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarGlobaal();

			return (Trans * Punten);
		}

		public DhGePolylijn TransformeerNaarGlobaal(
			DhGePolylijn Polylijn)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarGlobaal();

			// A new polyline is built from the argument and transformed, and that new polyline is
			// returned.
			DhGePolylijn Resultaat = new DhGePolylijn(Polylijn);
			Resultaat.Transformeer(Trans);

			return (Resultaat);
		}

		public DhGePolylijnen TransformeerNaarGlobaal(
			DhGePolylijnen Polylijnen)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarGlobaal();

			DhGePolylijnen Resultaat = new DhGePolylijnen(Polylijnen);
			Resultaat.Transformeer(Trans);

			return (Resultaat);
		}

		public DhGeBoundingBox TransformeerNaarGlobaal(
			DhGeBoundingBox LokaleBB)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarGlobaal();

			return (LokaleBB.Transformeer(Trans));
		}



		public DhGePunt TransformeerNaarLokaal(
			DhGePunt Punt)
		{
			// Mirrors TransformeerNaarGlobaal, using the inverse mapping from the same helper
			// region.
			DhGeTransformatie Trans = GeefTransformatieNaarLokaal();

			return (Trans * Punt);
		}

		public DhGeRichting TransformeerNaarLokaal(
			DhGeRichting Richting)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarLokaal();

			return (Trans * Richting);
		}

		public DhGePunten TransformeerNaarLokaal(
			DhGePunten Punten)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarLokaal();

			return (Trans * Punten);
		}

		public DhGePolylijn TransformeerNaarLokaal(
			DhGePolylijn Polylijn)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarLokaal();

			DhGePolylijn Resultaat = new DhGePolylijn(Polylijn);
			Resultaat.Transformeer(Trans);

			return (Resultaat);
		}

		public DhGePolylijnen TransformeerNaarLokaal(
			DhGePolylijnen Polylijnen)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarLokaal();

			DhGePolylijnen Resultaat = new DhGePolylijnen(Polylijnen);
			Resultaat.Transformeer(Trans);

			return (Resultaat);
		}

		public DhGeBoundingBox TransformeerNaarLokaal(
			DhGeBoundingBox GlobaleBB)
		{
			DhGeTransformatie Trans = GeefTransformatieNaarLokaal();

			return (GlobaleBB.Transformeer(Trans));
		}


		#region Opschonen 2D Model

		/// <summary>
		/// Verwijdert alle achterliggende lijnen uit elkaar.
		/// </summary>
		public void VerwijderAchterliggers()
		{
			// Splits the elements first, so that they can be compared piece by piece.
			SnijEnSplits();

			// Starts from an empty model with the same info and plane, which collects the
			// surviving pieces.
			DhGe2DModel Orginelen = this.CopyElementloos() as DhGe2DModel;

			for (Int32 Index = 0; Index < this.Count; Index++)
			{
				// Elements earlier in the list take precedence: each element contributes only what
				// GeefVerschil returns against the pieces already collected.
				DhGeElementen Achterliggers = this[Index].GeefVerschil(Orginelen);

				Orginelen.AddRange(Achterliggers);
			}

			// The contents are replaced by the collected pieces, and the info and plane are kept.
			this.Clear();

			this.AddRange(Orginelen);
		}


		/// <summary>
		/// Maak een 2D model met door parameters gecorrigeerde elementen
		/// </summary>
		public DhGe2DModel Parametriseer(
			DhGeParameters Parameters,
			DhResultaat Resultaat)
		{
			// This model itself is changed before the parameters are evaluated.
			this.VerwijderAfhankelijkeElementen();

			Resultaat.Resultaat = true;

			//
			// Haal alle elementen op die parameters hebben 
			//
			DhGeParameterPunt[] PuntLijst = GeefParameterPunten();
			// Without parameter points, a full copy is returned and Resultaat stays true.
			if (PuntLijst.Length == 0)
			{
				// De tekening heeft geen parameters in 2D
				return (Copy() as DhGe2DModel);
			}


			//
			// Maak alle parametermotoren
			//
			List<DhGeSchaalSet> SchaalLijst = VerdeelInSchaalSets();
			List<DhGeParameterMotor> Motoren = new List<DhGeParameterMotor>(SchaalLijst.Count);
			for (Int32 I = 0; I < SchaalLijst.Count; ++I)
			{
				//
				// Haal alle parameterpunten op voor deze schaalset
				// en zet de definities in de parameter motor
				//
				DhGeParameterMotor Motor = new DhGeParameterMotor();
				for (Int32 J = 0; J < PuntLijst.Length; ++J)
				{
					if (!(PuntLijst[J].SchaalSet.And(SchaalLijst[I]).AllFalse))
					{
						// A definition failure is reported through Resultaat, and the method
						// returns null without building a model.
						PuntLijst[J].ZetDefinitie(Motor, Resultaat);
						if (!(Resultaat.Resultaat))
						{
							return (null);
						}
					}
				}

				//
				// Haal alle parameter definties op
				// en zet ze in de parameter motor
				//
				Parameters.ZetDefinitie(Motor, Resultaat);
				if (!(Resultaat.Resultaat))
				{
					return (null);
				}

				//
				// Voer parameter evaluatie uit
				//
				if (!(Motor.Evalueer()))
				{
					// An evaluation failure puts the failing motor and its message into Resultaat.
					Resultaat.Resultaat = false;
					Resultaat.Object = Motor;
					Resultaat.Melding = Motor.GeefFoutmelding();
					return (null);
				}

				//
				// Resultaten ophalen
				//
				Motoren.Add(Motor);
			}

			DhGe2DModel Nieuw =	CopyElementloos() as DhGe2DModel;

			// Each element uses the motor of the first scale set that overlaps its own. Elements
			// with no overlapping set fall back to the first motor.
			for (Int32 Index = 0; Index < Count; Index++)
			{
				Int32 J = 0;
				DhGeParameterMotor Motor = null;
				while ((J < SchaalLijst.Count) && (Motor == null))
				{
					if (!(this[Index].SchaalSet.And(SchaalLijst[J]).AllFalse))
					{
						Motor = Motoren[J];
					}
					++J;
				}

				if (Motor == null)
				{
					//
					// Als de schaal niet bepaald kan worden
					// bepalen we alle parameters met de eerste motor
					//
					Motor = Motoren[0];
				}

				// Elements whose Parametriseer returns null are left out of the new model.
				DhGeElement El = this[Index].Parametriseer(Motor);
				if (El != null)
				{
					Nieuw.Add(El);
				}
			}

			return Nieuw;
		}

		#endregion Opschonen 2D Model




		public override DhGeElementen GeefAfbeeldModel()
		{
			// The copy's ObjectIds are set by index from this model's elements, so the displayed
			// elements carry the same ids as the originals.
			DhGe2DModel AfbeeldModel = Copy() as DhGe2DModel;
			for (Int32 I = 0; I < AfbeeldModel.Count; ++I)
			{
				AfbeeldModel[I].ObjectId = this[I].ObjectId;
			}

			// The parent is set before the element relations are determined, and the steps below
			// run in this order on the copy only.
			AfbeeldModel.Parent = Parent;
			List<DhGeElementRelatie> ElementRelaties = AfbeeldModel.BepaalElementRelaties();
			AfbeeldModel.VerwerkElementRelaties(ElementRelaties);

			AfbeeldModel.PlaatsAfhankelijkeElementen();
			AfbeeldModel.VerwijderModelPlaatsingen();
			AfbeeldModel.Filter2DElementen();

			return (AfbeeldModel);
		}

		/// <summary>
		/// Filter 2D Elementen bedoeld voor kijkrichtingen
		/// </summary>
		public void Filter2DElementen()
		{
			// The loop runs from the end so that RemoveAt does not shift indices still to be
			// visited. Model placements are always kept, and other elements are kept only if
			// AfbeeldenIn2D is true.
			for (Int32 I = Count - 1; I >= 0; --I)
			{
				if (!(this[I] is DhGeModelPlaatsing))
				{
					if (!(this[I].AfbeeldenIn2D))
					{
						this.RemoveAt(I);
					}
				}
			}
		}


		public DhGe2DModel GeefOnBedektModel()
		{
			// The short overloads default to a scale set with all entries true and no display
			// styles.
			return (GeefOnBedektModel(new DhGeSchaalSet(true), (DhGeDefinities)null));
		}

		public DhGe2DModel GeefOnBedektModel(
			DhGeSchaalSet alleenDezeSchalen)
		{
			return (GeefOnBedektModel(alleenDezeSchalen, (DhGeDefinities)null));
		}

		public DhGe2DModel GeefOnBedektModel(
			DhGeDefinities afbeeldstijlen)
		{
			return (GeefOnBedektModel(new DhGeSchaalSet(true), afbeeldstijlen));
		}

		public DhGe2DModel GeefOnBedektModel(
			DhGeSchaalSet alleenDezeSchalen,
			DhGeDefinities afbeeldstijlen)
		{
			bool bVerwijderDubbelen = true;
			bool bOpschonen = false;
			// These types are matched by exact runtime type in FilterElementTypen, so subclasses
			// are not pulled aside.
			Type[] kijkElementTypen = { typeof(DhGeInvoegPunt), typeof(DhGe0DElement), typeof(DhGeTekstElement), typeof(DhGeMaatElement) };

			//
			// Start met een model zonder parametrische elementen maar enkel met elementen van alleenDezeSchalen
			DhGe2DModel temp = GeefAfbeeldModel() as DhGe2DModel;
			temp.Filter2DElementen(alleenDezeSchalen);
			// Gives every element its own temporary layer named after its index, for example index
			// 7 becomes "000007". The map restores the real layer names at the end.
			Dictionary<string, string> nieuweLaagNaarOrgLaag = temp.ZetAlleElementenInEenTijdelijkeLaag();

			// 
			// Filter eerst alle snede 2d elementen regulier
			DhGe2DModel filteredSnedeRest = temp.Filter2DElementenMetKijkwijze(KijkwijzeType.Snede);
			if (bVerwijderDubbelen)
			{
				VerwijderDubbeleElementen(filteredSnedeRest);
			}

			// Filter eerst uit referentiepunten, bematingselementen, tekst, maatlijnen en kijk elementen
			DhGe2DModel temp2DKijkModel = temp.FilterElementTypen(kijkElementTypen);

			// Tot slot de VlakStijl 2D elementen. 
			if (afbeeldstijlen != null)
			{
				// With styles given, 2D elements whose drawing style has no fill style are also
				// set aside, which keeps them out of the subtraction.
				DhGe2DModel tempVlakModel = temp.Filter2DElementen(afbeeldstijlen);
				temp2DKijkModel.AddRange(tempVlakModel);
			}

			if (bVerwijderDubbelen)
			{
				VerwijderDubbeleElementen(temp);
			}

			// Haal de platte elementen op, dus het model plat drukt
			DhGe2DModel tempPlat = temp.GeefPlatModel();
			if (bVerwijderDubbelen)
			{
				VerwijderDubbeleElementen(tempPlat);
			}

			// Trek het tweede model van het eerste af of laat de elementen voorkomen in het eerste maar niet in het tweede model
			DhGe2DModel Eindresultaat = tempPlat.GeefVerschil(filteredSnedeRest, alleenDezeSchalen);

			if (bOpschonen)
			{
				OpschonenElementen();
			}

			// Voeg de afgefilterde 2dKijkwijze elementen toe
			if (temp2DKijkModel != null)
			{
				for (Int32 I = 0; I < temp2DKijkModel.Count; ++I)
				{
                    DhGeElement IE = temp2DKijkModel[I];
					// The set-aside elements are added back except reference points, which the
					// result drops.
					if (!(IE is DhGeReferentiePunt))
					{
                        Eindresultaat.Add(IE);
                    }
                }
			}

			// Zet weer alle elementen in de originele lagen
			Eindresultaat.GeefAlleElementenHunOrgLaag(nieuweLaagNaarOrgLaag);

			Eindresultaat.SnedeNaam = this.SnedeNaam;
			// The result keeps this model's section name, and its elements are then made
			// independent.
			Eindresultaat.MaakElementenOnafhankelijk();
			return Eindresultaat;
		}

		/// <summary>
		/// Filter 2D Elementen volgens de opgegeven schaalset
		/// </summary>
		public void Filter2DElementen(
			DhGeSchaalSet alleenDezeSchalen)
		{
			// The loop runs backwards, so RemoveAt is safe. An element with no shared scale is
			// removed unless it is an insertion point. The others are narrowed, for example {1,2}
			// filtered by {2,3} becomes {2}.
			for (Int32 I = Count - 1; I >= 0; --I)
			{
				DhGeElement IE = this[I];
				DhGeSet schaalSetResultaat = IE.SchaalSet.And(alleenDezeSchalen);
				if (schaalSetResultaat.AllFalse && !(IE is DhGeInvoegPunt))
				{
					this.RemoveAt(I);
				}
				else
				{
					IE.SchaalSet = new DhGeSchaalSet(schaalSetResultaat);
				}
			}
		}

		/// <summary>
		/// Filter met elementen met elementtypen
		/// </summary>
		public DhGe2DModel FilterElementTypen(
			Type[] elementTypen)
		{
			// Matching elements are moved into a new model. Walking backwards and inserting at 0
			// keeps their original relative order. Insert applies this class's checks, so a
			// selected text off the default plane throws.
			DhGe2DModel temp = new DhGe2DModel();
			for (Int32 I = Count - 1; I >= 0; --I)
			{                                
                DhGeElement IE = this[I];
				for (Int32 J = elementTypen.GetLowerBound(0); J <= elementTypen.GetUpperBound(0); ++J)
				{
					if (IE.GetType().Equals(elementTypen[J]))
					{
						temp.Insert(0, IE);
						this.RemoveAt(I);
						break;
					}
				}
			}

			return temp;
		}

		/// <summary>
		/// Filter de 2D elementen waarvan de tekenstijl geen vlakstijl heeft en plaats ze in een tijdelijk model
		/// </summary>
		public DhGe2DModel Filter2DElementen(DhGeDefinities afbeeldstijlen)
		{
			// Only 2D elements whose style resolves to a DhGeTekenStijl with an empty VlakStijl
			// are moved. A missing style or another kind of definition leaves the element in
			// place.
			DhGe2DModel temp = new DhGe2DModel();
			for (Int32 I = Count - 1; I >= 0; --I)
			{
				DhGeElement IE = this[I];
				if (IE is DhGe2DElement)
				{
                    DhGeDefinitie d = afbeeldstijlen[IE.StijlObjectId];
					DhGeTekenStijl stijl = d as DhGeTekenStijl;
					if (d != null && stijl != null)
					{
						if (stijl.VlakStijl.Count == 0)
						{
							temp.Insert(0, IE);
							this.RemoveAt(I);
						}
					}
				}
			}

			return temp;
		}

		/// <summary>
		/// Filter alle elementen met die kijkwijze
		/// </summary>
		public DhGe2DModel Filter2DElementenMetKijkwijze(KijkwijzeType elementKijkwijze)
		{
			// The value Onbepaald never matches, so asking for it moves nothing. Moved elements
			// keep their relative order.
			DhGe2DModel temp = new DhGe2DModel();
			for (Int32 I = Count - 1; I >= 0; --I)
			{
				DhGeElement IE = this[I];
				if (elementKijkwijze != KijkwijzeType.Onbepaald && IE.AfbeeldInfo.Kijkwijze == elementKijkwijze)
				{
					temp.Insert(0, IE);
					this.RemoveAt(I);
				}
			}

			return temp;
		}



		/// <summary>
		/// Accentueer elementen op dezelfde laag toevoegen
		/// </summary>
		public DhGe2DModel GeefPlatModel()
		{
			// Builds the flattened result pass by pass. Each pass takes the last element,
			// subtracts it from every earlier element, and replaces this model's contents with the
			// remains. An empty model returns an empty result.
			DhGe2DModel Eindresultaat = new DhGe2DModel();

			if (Count == 0)
			{
				return Eindresultaat;
			}

			bool doorgaan = true;
            do
            {
                // TerugkeerIndex is the end of the original list. The remains are inserted there,
                // so after the pass the first TerugkeerIndex entries are the old elements and the
                // rest are their replacements.
                int iTeBewerkenIndexOnderaan = Count - 1;
                int TerugkeerIndex = Count;
                DhGeElement IEA = this[iTeBewerkenIndexOnderaan];
                DhGeSchaalSet schaalSetIEA = IEA.SchaalSet;

                for (int J = iTeBewerkenIndexOnderaan - 1; J >= 0; J--)
                {
                    DhGeElement IEB = this[J];
                    DhGeSchaalSet schaalSetIEB = IEB.SchaalSet;
                    DhGeSchaalSet gemeenschappelijkeSchaalSet;
                    DhGeSchaalSet nietGemeenschappelijkeSchaalSet;

                    // The shared scales decide where the cut applies. Pieces get the shared
                    // scales, and the uncut element is kept again with the scales the two do not
                    // share.
                    BepaalSchaalSets(schaalSetIEB, schaalSetIEA, out gemeenschappelijkeSchaalSet, out nietGemeenschappelijkeSchaalSet);
                    if (!(gemeenschappelijkeSchaalSet.AllFalse))
                    {
                        // IEA en IEB hebben schaalSets die gemeenschappelijk zijn
                        int Aantal = Count;
                        // Elements on the same layer, or with no shared scale, are carried over
                        // unchanged into the next pass.
                        if (!(IEB.Laag.Equals(IEA.Laag)))
                        {
                            // Er zijn verschillen tussen de lagen
                            if (GeefVerschilVanElementMetAnderElement(IEB, IEA, TerugkeerIndex) > 0)
                            {
                                // Zet de schaalset van de nieuwe elementen op de gemeenschappelijke schaalset
                                int Delta = Count - Aantal;
                                // The Delta entries just inserted at TerugkeerIndex are the new
                                // pieces, because each insertion at the same index pushes earlier
                                // ones back.
                                for (int K = 0; K < Delta; K++)
                                {
                                    this[TerugkeerIndex + K].SchaalSet = new DhGeSchaalSet(gemeenschappelijkeSchaalSet);
                                }

                                // We komen terug op het niet gemeenschappelijke deel van het schaalSet deel.
                                if (!(nietGemeenschappelijkeSchaalSet.AllFalse))
                                {
                                    IEB.SchaalSet = new DhGeSchaalSet(nietGemeenschappelijkeSchaalSet);
                                    Insert(TerugkeerIndex, IEB);
                                }
                            }
                        }
                        else
                        {
                            Insert(TerugkeerIndex, IEB);
                        }
                    }
                    else
                    {
                        Insert(TerugkeerIndex, IEB);
                    }
                }
                // The cutting element is final. Inserting it at 0 means the first element taken
                // ends up last in the result.
                Eindresultaat.Insert(0, IEA);

                // When nothing was carried over, every earlier element was consumed, and the loop
                // stops. For example, with a single element the inner loop never runs and the
                // result is that element.
                if (TerugkeerIndex == Count)
                {
                    doorgaan = false;
                }
                else
                {
                    RemoveRange(0, TerugkeerIndex);
                }

            } while (doorgaan);



            return Eindresultaat;
		}

		#region Conversies tussen Dhg, NL en E

		public override DhGeGeometrie NaarDhg()
		{
			// The parent is saved before adding this model to the new geometry's Snedes and put
			// back afterwards, so the model keeps its own parent whatever that Add does.
			DhGeObject parent = Parent;
			DhGeGeometrie Ge = new DhGeGeometrie();
			Ge.Snedes.Add(this);
			Parent = parent;

			// If the model sits in a container geometry, the display and model definitions are
			// taken over by reference from it.
			DhGeGeometrie OrgGe = this.NaarContainer();
			if (OrgGe != null)
			{
				Ge.AfbeeldDefinities = OrgGe.AfbeeldDefinities;
				Ge.ModelDefinities = OrgGe.ModelDefinities;
                // geometrie adopteert de originele parent
                OrgGe.ModelDefinities.Parent = OrgGe;
			}

			return Ge;
		}

		#endregion
		public virtual DhGeElementen FixeerRichtingen(
			bool[] Fixeren,
			DhGePunt FixeerWaarden)
		{
			// Only the Z entry (index 2) is looked at, so Fixeren needs at least three entries. A
			// Z value within HoekTolerantie of 0 means nothing is fixed, and the method returns
			// null.
			if (Fixeren[2])
			{
				if (Math.Abs(FixeerWaarden.z) > DhGeRichting.HoekTolerantie)
				{
					DhGe2DModel Nieuw = Copy() as DhGe2DModel;

					// The fixing is done on a copy, so this model is not changed.
					Nieuw.FixeerVariabeleHoogte(FixeerWaarden.z);

					return (Nieuw);
				}
			}

			return (null);
		}


		private string NietOndersteundElementFoutmelding(
			DhGeElement element)
		{
			// For example, "2D-model 'bovenaanzicht' bevat niet ondersteund elementtype: X".
			// Without a name, the quoted part is left out.
			string bericht = "2D-model ";
			if (!string.IsNullOrEmpty(SnedeNaam))
			{
				bericht = bericht + "'" + SnedeNaam + "' ";
			}
			bericht = bericht + "bevat niet ondersteund elementtype: " + element.GetType().Name;
			return bericht;
		}

		#region Filter hulpmethoden

		/// <summary>
		/// Verwijder de dubbele 2D lijnen en oppervlakken
		/// </summary>
		/// <param name="model"></param>
		private void VerwijderDubbeleElementen(
			DhGe2DModel model)
		{
			// Walking backwards, an element is removed when an equal element exists at another
			// index. With duplicates at 2 and 5, index 5 is removed and index 2 survives. Only 1D
			// and 2D elements can match.
			for (Int32 I = model.Count - 1; I >= 0; --I)
			{
				DhGeElement IE = model[I];
				if (IsElementAanwezigInModel(model, IE, I))
				{
					model.RemoveAt(I);
				}
			}
		}

		/// <summary>
		/// Haal nieuw model van het huidige model
		/// </summary>
		private DhGe2DModel GeefVerschil(
			DhGe2DModel afTeTrekkenModel)
		{
			// Subtracts over all scales.
			return GeefVerschil(afTeTrekkenModel, new DhGeSchaalSet(true));
		}

		/// <summary>
		/// Haal nieuw model van het huidige model
		/// </summary>
		private DhGe2DModel GeefVerschil(
			DhGe2DModel afTeTrekkenModel,
			DhGeSchaalSet alleenDezeSchalen)
		{
			// The point tolerance is a static value, so widening it to 0.01 affects every point
			// comparison during the subtraction. It is set back to the old value just before the
			// result is returned.
			double oldTol = DhGePunt.PuntTolerantie;
			DhGePunt.PuntTolerantie = 0.01; 

			DhGe2DModel nieuw = new DhGe2DModel();
			// The result is built from a copy of this model, so this model's element list is not
			// changed here.
			DhGe2DModel origineel = new DhGe2DModel(this);
			DhGe2DModel eindeBestellijning = new DhGe2DModel();

			// begin met het verplaatsen van de niet 2D elementen naar eindeBestelling
			for (Int32 I = afTeTrekkenModel.Count - 1; I >= 0; --I)
			{
				if (!(afTeTrekkenModel[I] is DhGe2DElement))
				{
					eindeBestellijning.Add(afTeTrekkenModel[I]);
					afTeTrekkenModel.RemoveAt(I);
				}
			}
           
			//Union Oppervlak Test
			bool BoolOKUnionTest = true;

			// Array met de te unenen oppervlakken
			DhGeOppervlakken lijstTeUnenOppervlakken = new DhGeOppervlakken();

			// Vergaar een model met kandidaat oppervlakken
			DhGe2DModel oppervlakModel = new DhGe2DModel();

			// Maak een dictionary aan met daarin een lijst met kandidaat oppervlakken met stijlen
			Dictionary<Guid, int> LijstMetStijlCounters = new Dictionary<Guid, int>();
                                                          
			// 2D elements that clean up without error are collected for a union and their style
			// ids are counted. Elements that fail cleanup are dropped from the argument model.
			for (Int32 I = afTeTrekkenModel.Count - 1; I >= 0; --I)
			{
				DhGeElement Te = afTeTrekkenModel[I] as DhGe2DElement;
				if (Te != null)
				{
					if (OpschonenElement(Te))
					{
						if (BoolOKUnionTest)
						{
							// Occurances van stijl bijhouden voor de unionstest
							DhGeAfbeeldInfo Ingebouwd = Te.AfbeeldInfo;

							Guid bestIngebouwd = Te.StijlObjectId;
							if (!LijstMetStijlCounters.ContainsKey(bestIngebouwd))
							{
								LijstMetStijlCounters.Add(bestIngebouwd, 1);
							}
							else
							{
								LijstMetStijlCounters[bestIngebouwd] += 1;
							}

							lijstTeUnenOppervlakken.Add((Te as DhGe2DElement).Oppervlak);
							oppervlakModel.Add(Te as DhGe2DElement);
							afTeTrekkenModel.RemoveAt(I);
						}
					}
					else
					{
						// Oppervlak wat niet wordt opgeschoond wordt verwijderd
						afTeTrekkenModel.RemoveAt(I);
					}
				}
			}

			// Indien we meer dan 1 element hebben vergaar dan eerst een unionVlak
			if (BoolOKUnionTest && (lijstTeUnenOppervlakken.Count > 1))
			{
				// Union en aanleggen van de elementen
				try 
				{                   
					// Unites the collected surfaces. Each resulting surface becomes a new 2D
					// element with the requested scales and the most frequent style.
					DhGeOppervlakken NietAangelegdeOppervlakken = 
						DhGeOppervlak.BepaalVereniging(lijstTeUnenOppervlakken);

					// Bepaal de meest frequent voorkomende ingebouwde stijl
					Guid BestIngebouwdeStijl = Guid.Empty;
					// The count must be strictly greater, so with a tie the first key enumerated
					// wins. For example, with counts A:2, B:3 and C:3, B wins if it is enumerated
					// before C.
					if (LijstMetStijlCounters.Count > 0)
					{
						int Count = 0;
						IEnumerator<Guid> EN = LijstMetStijlCounters.Keys.GetEnumerator();
						while (EN.MoveNext())
						{
							if (LijstMetStijlCounters[EN.Current] > Count)
							{
								Count = LijstMetStijlCounters[EN.Current];
								BestIngebouwdeStijl = EN.Current;
							}
						}
					}

					for (Int32 I = 0; I < NietAangelegdeOppervlakken.Count; ++I)
					{
						DhGe2DElement NietAangelegdeOppervlak = new DhGe2DElement(NietAangelegdeOppervlakken[I]);
						bool Ok = OpschonenElement(NietAangelegdeOppervlak);
						if (Ok)
						{
							NietAangelegdeOppervlak.SchaalSet = new DhGeSchaalSet(alleenDezeSchalen);
							NietAangelegdeOppervlak.StijlObjectId = BestIngebouwdeStijl;
							afTeTrekkenModel.Add(NietAangelegdeOppervlak);
						}
					}  
				}
				catch
				{
					// Gebruik de oorspronkelijke oppervlakken als de vereniging mislukt
					afTeTrekkenModel.AddRange(oppervlakModel);
				}
			}
			else
			{
				// With zero or one surface, or after a failed union, the original surfaces are
				// subtracted one by one instead.
				afTeTrekkenModel.AddRange(oppervlakModel);
			}

			// Controle voor elk element in dit model voor het voorkomen in het achterliggende model
			// en ook gehandled een schaalset speling.
			for (Int32 I = afTeTrekkenModel.Count - 1; I >= 0; --I)
			{
				DhGeElement IE = afTeTrekkenModel[I];
				DhGeSchaalSet schaalSetIE = IE.SchaalSet;
				for (Int32 J = origineel.Count - 1; J >= 0; --J)
				{
					DhGeElement IO = origineel[J];
					DhGeSchaalSet schaalSetIO = IO.SchaalSet;
					DhGeSchaalSet gemeenschappelijkeSchaalSet;
					DhGeSchaalSet nietGemeenschappelijkeSchaalSet;

					// kijk overeenkomst schaalsets
					BepaalSchaalSets(schaalSetIO, schaalSetIE, out gemeenschappelijkeSchaalSet, out nietGemeenschappelijkeSchaalSet);
					if (!(gemeenschappelijkeSchaalSet.AllFalse))
					{
						// IE en IO hebben schaalSets die gemeenschappelijk zijn
						if (IO.OverlaptBox(IE.BoundingBox))
						{
							// After splitting, GeefVerschil gives IO minus IE. An empty result
							// with no unshared scales drops IO entirely.
							IO.SnijEnSplits(IE);
							DhGeElementen Aftrekresultaten = IO.GeefVerschil(IE);

							if (!(IsHeelGebleven(IO, Aftrekresultaten)))
							{
								// When IO was cut, its cleaned pieces that are not already in
								// nieuw get the shared scales, and IO itself stays for the scales
								// IE does not cover.
								VerwijderDuplicaten(Aftrekresultaten);
								for (Int32 K = 0; K < Aftrekresultaten.Count; K++)
								{
									DhGeElement IA = Aftrekresultaten[K];
									if (OpschonenElement(IA) && !(IsElementAanwezigInModel(nieuw, IA)))
									{
										IA.SchaalSet = new DhGeSchaalSet(gemeenschappelijkeSchaalSet);
										nieuw.Insert(0, IA);
									}
								}

								if (!(nietGemeenschappelijkeSchaalSet.AllFalse))
								{
									if (OpschonenElement(IO))
									{
										IO.SchaalSet = new DhGeSchaalSet(nietGemeenschappelijkeSchaalSet);
										nieuw.Insert(0, IO);
									}
								}
							}
							else
							{
								// Het element kan heel gelaten worden
								if ((Aftrekresultaten.Count > 0) && OpschonenElement(IO))
								{
									nieuw.Insert(0, IO);
								}
							}
							// IE is cleaned up, and the return value is not used.
							OpschonenElement(IE);
						}
						else
						{
							// Elements whose box does not overlap, or whose scales are disjoint,
							// pass through unchanged.
							nieuw.Insert(0, IO);
						}
					}
					else
					{
						nieuw.Insert(0, IO);
					}
				}
				origineel.Clear();
				// nieuw becomes the working set for the next subtracting element and is then
				// emptied.
				origineel = new DhGe2DModel(nieuw);
				nieuw.Clear();
			}

			// Voeg de nog over elementen toe aan het origineel.
			for (Int32 I = 0; I < afTeTrekkenModel.Count; I++)
			{
				DhGeElement IE = afTeTrekkenModel[I];
				if (OpschonenElement(IE))
				{
					origineel.Add(IE);
				}
			}

			// Voeg aan het einde de elementen toe die geen oppervlakken zijn.
			for (Int32 I = 0; I < eindeBestellijning.Count; I++)
			{
				DhGeElement IE = eindeBestellijning[I];
				if (OpschonenElement(IE))
				{
					origineel.Add(IE);
				}
			}

			DhGePunt.PuntTolerantie = oldTol;
			return origineel;
		}

		private bool IsElementAanwezigInModel(
			DhGe2DModel model,
			DhGeElement element)
		{
			// Only 1D and 2D elements in the model are compared. Other types never count as
			// present.
			bool result = false;
			for (Int32 I = model.Count - 1; I >= 0; --I)
			{
				if ((model[I] is DhGe1DElement) || (model[I] is DhGe2DElement))
				{
					if (ZelfdeElement(model[I], element))
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		private bool IsElementAanwezigInModel(
			DhGe2DModel model,
			DhGeElement element,
			int dezeIndexNiet)
		{
			// The same search, skipping the element's own index so that it does not match itself.
			bool result = false;
			for (Int32 I = model.Count - 1; I >= 0; --I)
			{
				if ((model[I] is DhGe1DElement) || (model[I] is DhGe2DElement))
				{
					if ((I != dezeIndexNiet) && ZelfdeElement(model[I], element))
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

		
		/// <summary>
		/// Two elements match if they have the same runtime type and equal scale sets, and then the
		/// same polyline points for 1D, or the same outer boundary and holes in global coordinates
		/// for 2D. For any other type, the type and scale set are enough.
		/// </summary>
		private bool ZelfdeElement(DhGeElement Dit, DhGeElement Ander)
		{
			if (Dit.GetType() != Ander.GetType())
			{
				return (false);
			}

			if (!(Dit.SchaalSet.Equals(Ander.SchaalSet)))
			{
				return (false);
			}

			if (Dit is DhGe1DElement)
			{
				return ((Dit as DhGe1DElement).Polylijn.PolylijnPunten.Equals(((Ander as DhGe1DElement).Polylijn.PolylijnPunten)));
			}

			if (Dit is DhGe2DElement)
			{
				DhGeOppervlak Dit2d = (Dit as DhGe2DElement).Oppervlak;
				DhGeOppervlak Ander2d = (Ander as DhGe2DElement).Oppervlak;

				// Comparing in global coordinates lets surfaces defined on different base planes
				// count as equal when they coincide.
				DhGePunten DitButPunten = Dit2d.BasisVlak.TransformeerNaarGlobaal(Dit2d.Buitenkant.PolylijnPunten);
				DhGePunten AnderButPunten = Ander2d.BasisVlak.TransformeerNaarGlobaal(Ander2d.Buitenkant.PolylijnPunten);

				if (DitButPunten.Equals(AnderButPunten))
				{
					// buitenkant OK
					if (Dit2d.Gaten.Count != Ander2d.Gaten.Count)
					{
						return false;
					}

					for (Int32 I = 0; I < Dit2d.Gaten.Count; I++)
					{
						DhGePunten DitGatPunten = Dit2d.BasisVlak.TransformeerNaarGlobaal(Dit2d.Gaten[I].PolylijnPunten);
						AnderButPunten = Ander2d.BasisVlak.TransformeerNaarGlobaal(Ander2d.Gaten[I].PolylijnPunten);
						if (!(DitGatPunten.Equals(AnderButPunten)))
						{
							return false;
						}
					}
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Maak tijdelijke lagen voor alle elementen
		/// </summary>
		private Dictionary<string, string> ZetAlleElementenInEenTijdelijkeLaag()
		{
			// bewaar de originele lagen naam van het nu in te vullen model vullen.
			Dictionary<string, string> nieuweLaagNaarOrgLaag = new Dictionary<string, string>();

			for (Int32 I = 0; I < this.Count; I++)
			{
				DhGeElement element = this[I];
				// The "d6" format pads the index to six digits, for example 42 becomes "000042",
				// so every element gets a distinct layer name.
				string nieuweLaagNaam = string.Format("{0:d6}", I);
				nieuweLaagNaarOrgLaag.Add(nieuweLaagNaam, element.Laag.Naam);
				element.Laag = new DhGeLaag(nieuweLaagNaam);
			}

			return nieuweLaagNaarOrgLaag;
		}

		/// <summary>
		/// Zet alle elementen van het model terug in de originele laag 
		/// </summary>
		private void GeefAlleElementenHunOrgLaag(Dictionary<string, string> nieuweLaagNaarOrgLaag)
		{
			for (Int32 I = 0; I < this.Count; I++)
			{
				DhGeElement element = this[I];
				// Elements created during subtraction keep a temporary name only if their layer is
				// not in the map, in which case they are left as they are.
				if (nieuweLaagNaarOrgLaag.ContainsKey(element.Laag.Naam))
				{
					string orgLaagNaam = nieuweLaagNaarOrgLaag[element.Laag.Naam];
					element.Laag = new DhGeLaag(orgLaagNaam);
				}
			}
		}

		/// <summary>
		/// Bepaal het verschil van element vanElement met afElement
		/// </summary>
		/// <param name="vanElement">trek af van dit element</param>
		/// <param name="afElement">haal dit element ervan af</param>
		/// <param name="index">index van het element in dit model</param>
		/// <returns>aantal aangemaakte</returns>
		int GeefVerschilVanElementMetAnderElement(DhGeElement vanElement, DhGeElement afElement, int index)
		{
			// Subtraction is done only for 1D minus 2D and 2D minus 2D. Any other pair inserts
			// vanElement unchanged at index and returns 0.
			int result = 0;
			if (vanElement is DhGe1DElement)
			{
				DhGe1DElement temp = vanElement as DhGe1DElement;
				if (afElement is DhGe2DElement)
				{
					DhGe2DElement temp2 = afElement as DhGe2DElement;
					result = GeefVerschilVanPolylijnMetOppervlak(temp, temp2, index);
				}
				else
				{
					Insert(index, vanElement);
				}
			}
			else if (vanElement is DhGe2DElement)
			{
				DhGe2DElement temp = vanElement as DhGe2DElement;
				if (afElement is DhGe2DElement)
				{
					DhGe2DElement temp2 = afElement as DhGe2DElement;
					result = GeefVerschilVanOppervlakMetAnderOppervlak(temp, temp2, index);
				}
				else
				{
					Insert(index, vanElement);
				}
			}
			else
			{
				Insert(index, vanElement);
			}

			return result;
		}

		/// <summary>
		/// Bepaal het verschil van twee oppervlakken en plaats de resultaten in dit model op index
		/// </summary>
		/// <param name="vanOppervlakElement">trek af van dit element</param>
		/// <param name="afOppervlakElement">trekt af dit element</param>
		/// <param name="index">index van het element in dit model</param>
		/// <returns>aantal gevonden elementen</returns>        
		private int GeefVerschilVanOppervlakMetAnderOppervlak(
			DhGe2DElement vanOppervlakElement,
			DhGe2DElement afOppervlakElement,
			int index)
		{
			int result = 0;
			// doe een range overlap test
			bool ok = false;
			// If the box test throws DhException or NullReferenceException, ok stays false and the
			// element is inserted unchanged.
			try
			{
				ok = vanOppervlakElement.OverlaptBox(afOppervlakElement.BoundingBox);
			}
			catch (DhException e)
			{
				string msg = e.Message;
			}
			catch (NullReferenceException e)
			{
				string msg = e.Message;
			}

			if (ok)
			{
				try
				{
					// A non-whole difference inserts the pieces and returns their count. A whole
					// one inserts the original if it cleans up, and returns 0. An empty one
					// inserts nothing, so the covered element disappears. If this block throws,
					// nothing is inserted either.
					vanOppervlakElement.SnijEnSplits(afOppervlakElement);
					DhGeElementen Verschillen = vanOppervlakElement.GeefVerschil(afOppervlakElement);
					if (Verschillen.Count > 0)
					{
						if (!IsHeelGebleven(vanOppervlakElement, Verschillen))
						{
							VoegElementenToeAanModel(this, Verschillen, index);
							result = Verschillen.Count;
						}
						else if (OpschonenElement(vanOppervlakElement))
						{
							Insert(index, vanOppervlakElement);
						}
					}
					OpschonenElement(afOppervlakElement);
				}
				catch (DhException e)
				{
					string msg = e.Message;
				}
				catch (Exception e)
				{
					string msg = e.Message;
				}
			}
			else
			{  
				Insert(index, vanOppervlakElement);
			}

			return result;
		}

		/// <summary>
		/// Bepaal het verschil tussen een polylijn en oppervlak en plaats de resultaten in dit model op index
		/// </summary>
		/// <param name="polylineElement">trek af van dit element</param>
		/// <param name="oppervlakElement">trekt af dit element</param>
		/// <param name="index">index van het element in dit model</param>
		/// <returns>aantal gevonden elementen</returns>
		private int GeefVerschilVanPolylijnMetOppervlak(
			DhGe1DElement polylineElement,
			DhGe2DElement oppervlakElement,
			int index)
		{
			int result = 0;
			bool ok = false;
			// Same flow as for two surfaces. Here any exception from the box test is caught, but
			// only DhException and NullReferenceException from the split and difference are
			// caught, and the others propagate.
			try
			{
				ok = polylineElement.OverlaptBox(oppervlakElement.BoundingBox);
			}
			catch (DhException e)
			{
				string msg = e.Message;
			}
			catch (Exception e)
			{
				string msg = e.Message;
			}

			if (ok)
			{
				try
				{
					polylineElement.SnijEnSplits(oppervlakElement);
					DhGeElementen Verschillen = polylineElement.GeefVerschil(oppervlakElement);
					if (Verschillen.Count > 0)
					{
						if (!IsHeelGebleven(polylineElement, Verschillen))
						{
							VoegElementenToeAanModel(this, Verschillen, index);
							result = Verschillen.Count;
						}
						else if (OpschonenElement(polylineElement))
						{
							Insert(index, polylineElement);
						}
					}
					OpschonenElement(oppervlakElement);
				}
				catch (DhException e)
				{
					string msg = e.Message;
				}
				catch (NullReferenceException e)
				{
					string msg = e.Message;
				}
			}
			else
			{
				Insert(index, polylineElement);
			}

			return result;
		}

		/// <summary>
		/// Als Nieuw slechts 1 element bevat dan is het oude element niet doorgesneden of gesplit.
		/// De Nieuw moet dan wel de oppervlakte van Oud hebben, let op de ongerekenbare foutmarges 
		/// </summary>
		/// <param name="Oud"></param>
		/// <param name="Nieuw"></param>
		/// <returns>true als het oude element heel is gebleven</returns>
		private bool IsHeelGebleven(
			DhGeElement Oud,
			DhGeElementen Nieuw)
		{
			// The element counts as whole only if it yielded exactly one result of the same size.
			// For lines, the lengths must agree within PuntTolerantie, so 10.000 against 10.004 is
			// whole while the tolerance is 0.01. For surfaces, the areas must agree within
			// HoekTolerantie. Any other single result counts as whole.
			if (Nieuw.Count != 1)
			{
				return false;
			}

			DhGeElement NieuwElement = Nieuw[0];
			if (NieuwElement is DhGe1DElement)
			{
				DhGe1DElement OudPolylijn = Oud as DhGe1DElement;
				DhGe1DElement NieuwPolylijn = NieuwElement as DhGe1DElement;
				if (Math.Abs(OudPolylijn.Polylijn.Lengte() - NieuwPolylijn.Polylijn.Lengte()) < DhGePunt.PuntTolerantie)
				{
					return true;
				}
			}
			else if (NieuwElement is DhGe2DElement)
			{
				DhGe2DElement OudOppervlak = Oud as DhGe2DElement;
				DhGe2DElement NieuwOppervlak = NieuwElement as DhGe2DElement;
				if (Math.Abs(OudOppervlak.Oppervlak.Oppervlakte() - NieuwOppervlak.Oppervlak.Oppervlakte()) < DhGeRichting.HoekTolerantie)
				{
					return true;
				}
			}
			else
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Voeg deze elementen samen en op de betreffende plaats in de lijst toe
		/// </summary>
		/// <param name="model"></param>
		/// <param name="nieuweElementen"></param>
		/// <param name="index"></param>
		private void VoegElementenToeAanModel(
			DhGe2DModel model,
			DhGeElementen nieuweElementen,
			int index)
		{
			// The pieces are deduplicated and then inserted one by one at the same index, so they
			// end up in reverse order. Pieces that fail cleanup are skipped.
			VerwijderDuplicaten(nieuweElementen);

			for (int I = 0; I < nieuweElementen.Count; I++)
			{
				DhGeElement element = nieuweElementen[I];
				if (OpschonenElement(element))
				{
					model.Insert(index, element);
				}
			}
		}

		/// <summary>
		/// Hetzelfde als IsElementAanwezigInModel maar dan alleen met de nieuwe elementen wat een veel beperkter bereik heeft.
		/// </summary>
		/// <param name="nieuweElementen"></param>
		private void VerwijderDuplicaten(
			DhGeElementen nieuweElementen)
		{
			// Only neighbouring entries are compared, and the first of each run is kept. For
			// example, [A, A, B, A] becomes [A, B, A].
			for (int I = nieuweElementen.Count - 2; I >= 0; I--)
			{
				if (ZelfdeElement(nieuweElementen[I], nieuweElementen[I + 1]))
				{
					nieuweElementen.RemoveAt(I + 1);
				}
			}
		}

		/// <summary>
		/// Optimalizeer de elementen van dit model.
		/// </summary>
		private void OpschonenElementen()
		{
			// Each element is cleaned in place. A DhException skips that element and the loop
			// continues.
			for (int I = 0; I < Count; ++I)
			{
				DhGeElement element = this[I];
				try
				{
					OpschonenElement(element);
				}
				catch (DhException e)
				{
					string msg = e.Message;
				}
			}
		}

		/// <summary>
		/// Optimalizeer het element
		/// </summary>
		private bool OpschonenElement(DhGeElement element)
		{
			// Returns false only if cleanup throws DhException. Types other than 1D and 2D count
			// as successful without any change, and other exceptions propagate.
			bool result = false;
			try
			{
				if (element is DhGe1DElement)
				{
					OpschonenPolylijn(element as DhGe1DElement);
				}
				else if (element is DhGe2DElement)
				{
					OpschonenOppervlakElement(element as DhGe2DElement);
				}
				result = true;
			}
			catch (DhException e)
			{
				string msg = e.Message;
			}

			return result;
		}

		/// <summary>
		/// Optimalizeer een 2d oppervlak element, verwijder alle rechte segmenten in de gemarkeerde polygons
		/// </summary>
		private void OpschonenOppervlakElement(
			DhGe2DElement oppervlakElement)
		{
			bool verwijderAllesBehalveArcs = true;
			bool verwijderLegePolylijnen = true;

			//
			// Verwijder aaneengesloten colineare punten 
			//
			if (verwijderAllesBehalveArcs)
			{
				// The arc segments of the outer boundary and each hole are cleaned up first, and
				// then the element's own Opschonen runs.
				oppervlakElement.Oppervlak.Buitenkant.OpschonenBoogSegmenten();

				for (Int32 I = 0; I < oppervlakElement.Oppervlak.Gaten.Count; ++I)
				{
					oppervlakElement.Oppervlak.Gaten[I].OpschonenBoogSegmenten();
				}
			}

			// 
			// Verwijder alle lege polylijnen
			//
			if (verwijderLegePolylijnen)
			{
				oppervlakElement.Opschonen();
			}
		}

		/// <summary>
		/// Optimalizeer een 1d polyline element, verwijder alle rechte segmenten in de gemarkeerde polygons
		/// </summary>
		private void OpschonenPolylijn(
			DhGe1DElement polylineElement)
		{
			//
			// Verwijder aaneengesloten colineare punten 
			//
			bool verwijderAlleSegmentBehalveArcs = true;

			if (verwijderAlleSegmentBehalveArcs)
			{
				// The polyline's arc segments are cleaned up before the element's own Opschonen.
				polylineElement.Polylijn.OpschonenBoogSegmenten();
			}

			// 
			// Verwijder alle lege polylijnen
			//
			bool verwijderLegePolylijnen = true;

			if (verwijderLegePolylijnen)
			{
				polylineElement.Opschonen();
			}
		}

		/// <summary>
		/// Bepaal de doorsnee en de verschillen
		/// </summary>
		/// <param name="schaalSetVanElement">gebruikt als basis voor bepaling doorsnede en verschil</param>
		/// <param name="schaalSetAfTeTrekkenElement">gebruikt als basis voor doorsnede en verschil</param>
		/// <param name="gemeenschappelijkeSchaalSet">terug te geven doorsnede</param>
		/// <param name="nietGemeenschappelijkeSchaalSet">terug te geven verschil</param>
		private void BepaalSchaalSets(DhGeSchaalSet schaalSetVanElement, DhGeSchaalSet schaalSetAfTeTrekkenElement, out DhGeSchaalSet gemeenschappelijkeSchaalSet, out DhGeSchaalSet nietGemeenschappelijkeSchaalSet)
		{
			// For each index, the shared set is true where both sets are true, and the non-shared
			// set is true where exactly one is true. For example, {1,2} with {2,3} gives {2} and
			// {1,3}. Only indices below the count of the subtracted set are visited.
			gemeenschappelijkeSchaalSet = new DhGeSchaalSet();
			nietGemeenschappelijkeSchaalSet = new DhGeSchaalSet();

			DhGeSchaalSet trektafSchaalSet = schaalSetAfTeTrekkenElement;
			DhGeSchaalSet bronSchaalSet = schaalSetVanElement;
			for (int I = 0; I < trektafSchaalSet.Count; I++)
			{
				gemeenschappelijkeSchaalSet[I] = false;
				nietGemeenschappelijkeSchaalSet[I] = false;

				if (trektafSchaalSet[I] && bronSchaalSet[I])
				{
					gemeenschappelijkeSchaalSet[I] = true;
				}
				else if (trektafSchaalSet[I] || bronSchaalSet[I])
				{
					nietGemeenschappelijkeSchaalSet[I] = true;
				}
			}
		}
		#endregion Filter Model Hulpmethoden


		#region Transformaties2DNaar3D

		//
		// Hulp methoden voor de transformaties naar en van lokaal.
		// 

		private DhGeTransformatie GeefTransformatieNaarLokaal()
		{
			// For views in the VoorAanzicht..RechterAanzicht value range and for the special
			// types, a copy of the plane is moved to the origin, so only its orientation is
			// applied. Section planes and other types use the full plane, including its origin.
			SnedeType type = BasisVlakNaarSnede(mSnedeVlak);

			if ((type >= SnedeType.VoorAanzicht && type <= SnedeType.RechterAanzicht) || IsSnedeTypeSpeciaal(type))
			{
				// Basisvlak in de oorsprong van de vaste aanzichten
				DhGeBasisVlakPlat vlakInOorsprong = new DhGeBasisVlakPlat(mSnedeVlak);
				vlakInOorsprong.Oorsprong = new DhGePunt();
				return vlakInOorsprong.NaarLokaal;
			}
			else
			{
				return mSnedeVlak.NaarLokaal;
			}
		}
		
		private DhGeTransformatie GeefTransformatieNaarGlobaal()
		{
			SnedeType type = BasisVlakNaarSnede(mSnedeVlak);
			// Same choice as for the local transformation, so the global and local mappings stay
			// each other's counterpart.
			if ((type >= SnedeType.VoorAanzicht && type <= SnedeType.RechterAanzicht) || IsSnedeTypeSpeciaal(type))
			{
				// Basisvlak in de oorsprong van de vaste aanzichten
				DhGeBasisVlakPlat vlakInOorsprong = new DhGeBasisVlakPlat(mSnedeVlak);
				vlakInOorsprong.Oorsprong = new DhGePunt();
				return vlakInOorsprong.NaarGlobaal;
			}
			else
			{
				return mSnedeVlak.NaarGlobaal;
			}
		}

		#endregion
		#region Vertaalmethodes

		/// <summary>
		/// These lowercase names are the substrings that Transformeer replaces in SnedeNaam and in
		/// the parametric code. A type outside the switch throws.
		/// </summary>
		public static String SnedeNaarString(
			SnedeType Snede)
		{
			switch (Snede)
			{
				case SnedeType.OnbekendeSnede:
					return ("Onbekende snede of aanzicht");
				case SnedeType.VoorAanzicht:
					return ("vooraanzicht");
				case SnedeType.AchterAanzicht:
					return ("achteraanzicht");
				case SnedeType.BovenAanzicht:
					return ("bovenaanzicht");
				case SnedeType.OnderAanzicht:
					return ("onderaanzicht");
				case SnedeType.LinkerAanzicht:
					return ("linkeraanzicht");
				case SnedeType.RechterAanzicht:
					return ("rechteraanzicht");
				case SnedeType.SnedeNaarVoor:
					return ("snede naar voor");
				case SnedeType.SnedeNaarAchter:
					return ("snede naar achter");
				case SnedeType.SnedeNaarBoven:
					return ("snede naar boven");
				case SnedeType.SnedeNaarOnder:
					return ("snede naar onder");
				case SnedeType.SnedeNaarLinks:
					return ("snede naar links");
				case SnedeType.SnedeNaarRechts:
					return ("snede naar rechts");
				case SnedeType.Symbool:
					return ("symbool");
				case SnedeType.Verzamelblad:
					return ("verzamelblad");
				case SnedeType.DrieD:
					return ("3D");
				case SnedeType.Dakrand:
					return ("dakrand");
				// the sections a dormer (024) draws in
				case SnedeType.Wand:
					return ("wand");
				case SnedeType.Dak:
					return ("dak");
				case SnedeType.Dwarsdoorsnede:
					return ("dwarsdoorsnede");
				case SnedeType.Plattegrond:
					return ("plattegrond");
				case SnedeType.SNEDE_BUIZEN:
					return ("buizen");

				default:
					throw(new DhException("Ongeldig snedetype"));
			}
		}

		public static SnedeType StringNaarSnede(
			String Naam)
		{
			// The name is lowercased and searched for substrings in a fixed order, and the first
			// hit wins. "snede" anywhere picks the section variant, so "Snede naar boven" gives
			// SnedeNaarBoven and "Bovenaanzicht" gives BovenAanzicht. Strings such as
			// "dwarsdoorsnede" match none of the words and give OnbekendeSnede.
			String LowerNaam = Naam.ToLower();

			if (LowerNaam.IndexOf("voor") >= 0)
			{
				if (LowerNaam.IndexOf("snede") >= 0)
				{
					return (SnedeType.SnedeNaarVoor);
				}
				else
				{
					return (SnedeType.VoorAanzicht);
				}
			}

			if (LowerNaam.IndexOf("achter") >= 0)
			{
				if (LowerNaam.IndexOf("snede") >= 0)
				{
					return (SnedeType.SnedeNaarAchter);
				}
				else
				{
					return (SnedeType.AchterAanzicht);
				}
			}

			if (LowerNaam.IndexOf("boven") >= 0)
			{
				if (LowerNaam.IndexOf("snede") >= 0)
				{
					return (SnedeType.SnedeNaarBoven);
				}
				else
				{
					return (SnedeType.BovenAanzicht);
				}
			}

			if (LowerNaam.IndexOf("onder") >= 0)
			{
				if (LowerNaam.IndexOf("snede") >= 0)
				{
					return (SnedeType.SnedeNaarOnder);
				}
				else
				{
					return (SnedeType.OnderAanzicht);
				}
			}

			if (LowerNaam.IndexOf("link") >= 0)
			{
				if (LowerNaam.IndexOf("snede") >= 0)
				{
					return (SnedeType.SnedeNaarLinks);
				}
				else
				{
					return (SnedeType.LinkerAanzicht);
				}
			}

			if (LowerNaam.IndexOf("recht") >= 0)
			{
				if (LowerNaam.IndexOf("snede") >= 0)
				{
					return (SnedeType.SnedeNaarRechts);
				}
				else
				{
					return (SnedeType.RechterAanzicht);
				}
			}

			// "Plattegrond" contains none of the direction words above and ends up here as a top
			// view.
			if (LowerNaam.IndexOf("platte") >= 0)
			{
				return (SnedeType.BovenAanzicht);
			}

			if (LowerNaam.IndexOf("symbool") >= 0)
			{
				return (SnedeType.Symbool);
			}

			if (LowerNaam.IndexOf("verzamelblad") >= 0)
			{
				return (SnedeType.Verzamelblad);
			}

			if (LowerNaam.IndexOf("3d") >= 0)
			{
				return (SnedeType.DrieD);
			}

			if (LowerNaam.IndexOf("dried") >= 0)
			{
				return (SnedeType.DrieD);
			}

			return (SnedeType.OnbekendeSnede);
		}

		public static DhGeBasisVlakPlat SnedeNaarBasisVlak(
			SnedeType Snede)
		{
			// Each plane is given by its X axis, its Y axis and its origin. The view planes lie
			// one unit off the origin along an axis and the section planes pass through the
			// origin, which is the difference BasisVlakNaarSnede tests. Symbool and Verzamelblad
			// are xy planes at heights 2 and 3, which keeps them apart from BovenAanzicht.
			switch (Snede)
			{
				case SnedeType.VoorAanzicht:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(0, -1, 0)));

				case SnedeType.AchterAanzicht:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(-1, 0, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(0, 1, 0)));

				case SnedeType.BovenAanzicht:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, 1, 0),
						new DhGePunt(0, 0, 1)));

				case SnedeType.OnderAanzicht:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, -1, 0),
						new DhGePunt(0, 0, -1)));

				case SnedeType.LinkerAanzicht:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(0, -1, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(-1, 0, 0)));

				case SnedeType.RechterAanzicht:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(0, 1, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(1, 0, 0)));

				case SnedeType.SnedeNaarVoor:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(-1, 0, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(0, 0, 0)));

				case SnedeType.SnedeNaarAchter:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(0, 0, 0)));

				case SnedeType.SnedeNaarBoven:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, -1, 0),
						new DhGePunt(0, 0, 0)));

				case SnedeType.SnedeNaarOnder:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, 1, 0),
						new DhGePunt(0, 0, 0)));

				case SnedeType.SnedeNaarLinks:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(0, 1, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(0, 0, 0)));

				case SnedeType.SnedeNaarRechts:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(0, -1, 0),
						new DhGeRichting(0, 0, 1),
						new DhGePunt(0, 0, 0)));

				case SnedeType.Symbool:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, 1, 0),
						new DhGePunt(0, 0, 2)));

				case SnedeType.Verzamelblad:
					return (new DhGeBasisVlakPlat(
						new DhGeRichting(1, 0, 0),
						new DhGeRichting(0, 1, 0),
						new DhGePunt(0, 0, 3)));

				case SnedeType.OnbekendeSnede:
					return (new DhGeBasisVlakPlat());    // Default xy vlak op hoogte 0

				default:
					// Types with no plane, such as DrieD and Dakrand, give null. Callers such as
					// Transformeer test for that.
					return null;
			}
		}

		public static SnedeType BasisVlakNaarSnede(
			DhGeBasisVlakPlat Plat)
		{
			// A missing plane is classified as DrieD.
			if (Plat == null)
			{
				return (SnedeType.DrieD);
			}
			// The normal must lie along an axis within HoekTolerantie, or the plane falls through
			// to OnbekendeSnede. The origin's coordinate along that axis then decides: 0 gives a
			// section type, and anything else gives a view.
			DhGeRichting Normaal = Plat.GeefNormaal(Plat.Oorsprong);

			// X Richting
			if (Math.Abs(Normaal.x - 1) <= DhGeRichting.HoekTolerantie)
			{
				if (Math.Abs(Plat.Oorsprong.x) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.SnedeNaarLinks);		// x = 1, o = 0
				}
				else
				{
					return (SnedeType.RechterAanzicht);	    // x = 1, o = !0
				}
			}
			if (Math.Abs(Normaal.x + 1) <= DhGeRichting.HoekTolerantie)
			{
				if (Math.Abs(Plat.Oorsprong.x) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.SnedeNaarRechts);	    // x = -1, o = 0
				}
				else
				{
					return (SnedeType.LinkerAanzicht);	    // x = -1, o = !0
				}
			}

			// Y Richting
			if (Math.Abs(Normaal.y - 1) <= DhGeRichting.HoekTolerantie)
			{
				if (Math.Abs(Plat.Oorsprong.y) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.SnedeNaarVoor);		// y = 1, o = 0
				}
				else
				{
					return (SnedeType.AchterAanzicht);	    // y = 1, o = !0
				}
			}
			if (Math.Abs(Normaal.y + 1) <= DhGeRichting.HoekTolerantie)
			{
				if (Math.Abs(Plat.Oorsprong.y) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.SnedeNaarAchter);	    // y = -1, o = 0
				}
				else
				{
					return (SnedeType.VoorAanzicht);	    // y = -1, o = !0
				}
			}

			// Z Richting
			if (Math.Abs(Normaal.z - 1) <= DhGeRichting.HoekTolerantie)
			{
				// For a +Z normal, the origin height splits further: 0 gives SnedeNaarOnder, 2
				// gives Symbool, 3 gives Verzamelblad, and any other height, such as 1 or 5, gives
				// BovenAanzicht.
				if (Math.Abs(Plat.Oorsprong.z) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.SnedeNaarOnder);		// z = 1, o = 0
				}
				if (Math.Abs(Plat.Oorsprong.z - 2f) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.Symbool);
				}
				if (Math.Abs(Plat.Oorsprong.z - 3f) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.Verzamelblad);
				}
				else
				{
					return (SnedeType.BovenAanzicht);	    // z = 1, o = !0
				}
			}
			if (Math.Abs(Normaal.z + 1) <= DhGeRichting.HoekTolerantie)
			{
				if (Math.Abs(Plat.Oorsprong.z) <= DhGeRichting.HoekTolerantie)
				{
					return (SnedeType.SnedeNaarBoven);	    // z = -1, o = 0
				}
				else
				{
					return (SnedeType.OnderAanzicht);	    // z = -1, o = !0
				}
			}

			// Default
			return (SnedeType.OnbekendeSnede);		        // Alle overige combinaties
		}

		public static SnedeType SnedeNaarAanzicht(
			SnedeType Type)
		{
			// Each section type is paired with the view that SnedeNaarBasisVlak gives the same X
			// and Y axes. For example, SnedeNaarAchter and VoorAanzicht both use X (1,0,0) and Y
			// (0,0,1). Types without a case throw.
			switch (Type)
			{
				case SnedeType.OnbekendeSnede:
					return (SnedeType.OnbekendeSnede);

				case SnedeType.VoorAanzicht:
				case SnedeType.SnedeNaarAchter:
					return (SnedeType.VoorAanzicht);

				case SnedeType.AchterAanzicht:
				case SnedeType.SnedeNaarVoor:
					return (SnedeType.AchterAanzicht);

				case SnedeType.BovenAanzicht:
				case SnedeType.SnedeNaarOnder:
					return (SnedeType.BovenAanzicht);

				case SnedeType.OnderAanzicht:
				case SnedeType.SnedeNaarBoven:
					return (SnedeType.OnderAanzicht);

				case SnedeType.LinkerAanzicht:
				case SnedeType.SnedeNaarRechts:
					return (SnedeType.LinkerAanzicht);

				case SnedeType.RechterAanzicht:
				case SnedeType.SnedeNaarLinks:
					return (SnedeType.RechterAanzicht);

				case SnedeType.Symbool:
				case SnedeType.Verzamelblad:
					return (Type);

				case SnedeType.DrieD:
					return (SnedeType.DrieD);

				default:
					throw(new DhException("Ongeldig snedetype"));
			}
		}

		public static Boolean IsSnedeTypeSpeciaal(
			SnedeType Type)
		{
			// Symbool and Verzamelblad bypass the plane remapping in Transformeer and use an
			// origin-free plane in the local and global mappings.
			return ((Type == SnedeType.Symbool) || (Type == SnedeType.Verzamelblad));
		}

		public static Boolean IsSnedeTypeAanzicht(
			SnedeType Type)
		{
			// The test covers every SnedeType value that lies numerically between VoorAanzicht and
			// RechterAanzicht.
			return ((Type >= SnedeType.VoorAanzicht) && (Type <= SnedeType.RechterAanzicht));
		}
		#endregion
	}
}
