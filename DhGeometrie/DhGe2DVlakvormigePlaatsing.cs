/*
 * Places a planar 2D surface in a model. It keeps a DhGeOppervlak whose outline and holes sit in
 * the coordinates of its own base plane, which in turn sits inside the placement's LokaalStelsel.
 * It also holds optional slope data, an axes flag and an annotation point. The property getters
 * and setters convert between that nested form and global coordinates. Write and Read store the
 * fields with a version number, while Transformeer, both Parametriseer overloads and the
 * repetition methods build changed copies through the copy constructor.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;
using static System.Math;

namespace DhGeometrie
{
	[Guid("1A3C3033-C148-4E37-92A5-AA8D674470BC")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe2DVlakvormigePlaatsing : DhGeModelPlaatsing, IDhGe2DVlakvormigePlaatsing, IDhGeModelPlaatsing
	{
		/// <summary>
		/// Outline and holes are local to mOppervlak.BasisVlak; that base plane is local to
		/// LokaalStelsel, so reaching global coordinates always takes both transforms in that
		/// order.
		/// </summary>
		private DhGeOppervlak mOppervlak;
		/// <summary>
		/// Null means no slope. The copy constructor, Write, Read, Dump and BoomViewerInfo handle
		/// the two chamfer fields only when this is non-null, and Write and Dump call them without
		/// null checks, so setting a slope requires both chamfers to be set too.
		/// </summary>
		private DhGeHellingInfo mHellingInfo;
		private DhGeRandAfschuiningInfo mAfschuining, mAfschuiningVoorRotatieAs;
		private bool mAssenstelselAbsoluut;
		/// <summary>
		/// Kept in the same coordinates as the outline, since Parametriseer converts it through the
		/// base plane exactly like the outline.
		/// </summary>
		private DhGePunt mAnnotatiePunt;

		/// <summary>
		/// Empty surface, no slope, absolute axes and an annotation point built with the
		/// parameterless point constructor.
		/// </summary>
		public DhGe2DVlakvormigePlaatsing() : base()
		{
			mOppervlak = new DhGeOppervlak();
			mHellingInfo = null;
			mAfschuining = null;
			mAfschuiningVoorRotatieAs = null;
			mAssenstelselAbsoluut = true;
			mAnnotatiePunt = new DhGePunt();
		}

		/// <summary>
		/// Makes new surface, slope, chamfer and annotation objects from the source, so later edits
		/// to the copy do not reach the source; the chamfers are copied only together with the
		/// slope data.
		/// </summary>
		public DhGe2DVlakvormigePlaatsing(DhGe2DVlakvormigePlaatsing Object) : base(Object)
		{
			mOppervlak = new DhGeOppervlak(Object.mOppervlak);
			if (Object.mHellingInfo == null)
			{
				mHellingInfo = null;
				mAfschuining = null;
				mAfschuiningVoorRotatieAs = null;
			}
			else
			{
				mHellingInfo = new DhGeHellingInfo(Object.mHellingInfo);
				mAfschuining = new DhGeRandAfschuiningInfo(Object.mAfschuining);
				mAfschuiningVoorRotatieAs = new DhGeRandAfschuiningInfo(Object.mAfschuiningVoorRotatieAs);
			}
			mAssenstelselAbsoluut = Object.mAssenstelselAbsoluut;
			mAnnotatiePunt = new DhGePunt(Object.mAnnotatiePunt);
		}

		/// <summary>
		/// Vlak is stored as given, so the caller and this placement share one surface object. The
		/// base point and the annotation point both start at the outline's start point, still in
		/// surface coordinates.
		/// </summary>
		public DhGe2DVlakvormigePlaatsing(string ModelCode, DhGeOppervlak Vlak) : base(ModelCode)
		{
			mOppervlak = Vlak;
			base.Punt = mOppervlak.Buitenkant.GeefStartPunt();
			mHellingInfo = null;
			mAfschuining = null;
			mAfschuiningVoorRotatieAs = null;
			mAssenstelselAbsoluut = true;
			mAnnotatiePunt = base.Punt.Copy() as DhGePunt;
		}

		/// <summary>
		/// Same as the constructor above, with a scale set passed on to the base class.
		/// </summary>
		public DhGe2DVlakvormigePlaatsing(string ModelCode, DhGeOppervlak Vlak, DhGeSchaalSet ISchaalSet) : base(ModelCode, ISchaalSet)
		{
			mOppervlak = Vlak;
			base.Punt = mOppervlak.Buitenkant.GeefStartPunt();
			mHellingInfo = null;
			mAfschuining = null;
			mAfschuiningVoorRotatieAs = null;
			mAssenstelselAbsoluut = true;
			mAnnotatiePunt = base.Punt.Copy() as DhGePunt;
		}

		/// <summary>
		/// The base class builds from the element and display info; the surface starts empty here.
		/// </summary>
		public DhGe2DVlakvormigePlaatsing(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) : base(Element, AfbInfo)
		{
			mOppervlak = new DhGeOppervlak();
			mHellingInfo = null;
			mAfschuining = null;
			mAfschuiningVoorRotatieAs = null;
			mAssenstelselAbsoluut = true;
			mAnnotatiePunt = new DhGePunt();
		}

		public override string TypeNaam
		{
			get { return "2D Vlakvormige plaatsing"; }
		}

		public DhGeOppervlak Oppervlak
		{
			get { return mOppervlak; }
			set { mOppervlak = value; }
		}

		/// <summary>
		/// The getter maps base plane to LokaalStelsel and then to global, and returns a new
		/// surface built on the same BasisVlak.
		/// </summary>
		public DhGeOppervlak GlobaalOppervlak
		{
			get
			{
				DhGeOppervlak SVlak = new DhGeOppervlak(mOppervlak.BasisVlak);
				SVlak.Buitenkant = ((DhGeBasisVlak)LokaalStelsel).TransformeerNaarGlobaal(mOppervlak.BasisVlak.TransformeerNaarGlobaal(mOppervlak.Buitenkant));
				SVlak.Gaten = ((DhGeBasisVlak)LokaalStelsel).TransformeerNaarGlobaal(mOppervlak.BasisVlak.TransformeerNaarGlobaal(mOppervlak.Gaten));
				return SVlak;
			}
			// Applies the getter's steps in reverse: global to LokaalStelsel, then into
			// value.BasisVlak, which becomes the base plane of the new surface.
			set
			{
				mOppervlak = new DhGeOppervlak(value.BasisVlak);
				mOppervlak.Buitenkant = value.BasisVlak.TransformeerNaarLokaal(((DhGeBasisVlak)LokaalStelsel).TransformeerNaarLokaal(value.Buitenkant));
				mOppervlak.Gaten = value.BasisVlak.TransformeerNaarLokaal(((DhGeBasisVlak)LokaalStelsel).TransformeerNaarLokaal(value.Gaten));
				ClearCurrency();
			}
		}

		/// <summary>
		/// Read-only here; it always derives the point from the current outline start rather than
		/// from a stored value, following the same chain as GlobaalOppervlak.
		/// </summary>
		public override DhGePunt Punt
		{
			get 
			{
				DhGePunt LokPunt = mOppervlak.Buitenkant.GeefStartPunt();
				DhGePunt GlobPunt = mOppervlak.BasisVlak.TransformeerNaarGlobaal(LokPunt);
				return LokaalStelsel.TransformeerNaarGlobaal(GlobPunt);
			}
		}

		public DhGeHellingInfo HellingInfo
		{
			get { return mHellingInfo; }
			set { mHellingInfo = value; }
		}

		public DhGeRandAfschuiningInfo Afschuining
		{
			get { return mAfschuining; }
			set { mAfschuining = value; }
		}

		public DhGeRandAfschuiningInfo AfschuiningVoorRotatieAs
		{
			get { return mAfschuiningVoorRotatieAs; }
			set { mAfschuiningVoorRotatieAs = value; }
		}

		public bool AssenstelselAbsoluut
		{
			get { return mAssenstelselAbsoluut; }
			set { mAssenstelselAbsoluut = value; }
		}

		public DhGePunt AnnotatiePunt
		{
			get { return mAnnotatiePunt; }
			set { mAnnotatiePunt = value; }
		}

		/// <summary>
		/// Deep copy via the copy constructor.
		/// </summary>
		public override object Copy()
		{
			return new DhGe2DVlakvormigePlaatsing(this);
		}

		/// <summary>
		/// On each difference it calls DoVerschilGevondenFunctie with a label and stops with false
		/// only when that callback returns false, so the callback decides whether to keep
		/// collecting differences. A type mismatch returns the callback's result directly.
		/// </summary>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			if (!(GeometrieObject is DhGe2DVlakvormigePlaatsing))
			{
				return DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen);
			}
			DhGe2DVlakvormigePlaatsing NieuweObject = (DhGe2DVlakvormigePlaatsing) GeometrieObject;
			if (!mOppervlak.GeometrieEquals(NieuweObject.mOppervlak, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Oppervlak", this), Verschillen))
			{
				return false;
			}
			// If either side has no slope, they differ only when exactly one is null; two nulls
			// count as equal and the chamfers are then skipped.
			if (mHellingInfo == null || NieuweObject.mHellingInfo == null)
			{
				if (mHellingInfo != NieuweObject.mHellingInfo && !DoVerschilGevondenFunctie(new DhResultaat("Helling informatie", this), Verschillen))
				{
					return false;
				}
			}
			else
			{
				if (!mHellingInfo.GeometrieEquals(NieuweObject.mHellingInfo, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Helling informatie", this), Verschillen))
				{
					return false;
				}
				if (!mAfschuining.GeometrieEquals(NieuweObject.mAfschuining, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Afschuining", this), Verschillen))
				{
					return false;
				}
				if (!mAfschuiningVoorRotatieAs.GeometrieEquals(NieuweObject.mAfschuiningVoorRotatieAs, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Afschuining voor rotatie-as", this), Verschillen))
				{
					return false;
				}
			}
			if (mAssenstelselAbsoluut != NieuweObject.mAssenstelselAbsoluut && !DoVerschilGevondenFunctie(new DhResultaat("Assenstelsel absoluut", this), Verschillen))
			{
				return false;
			}
			if (!mAnnotatiePunt.GeometrieEquals(NieuweObject.mAnnotatiePunt, Verschillen) && !DoVerschilGevondenFunctie(new DhResultaat("Annotatie punt", this), Verschillen))
			{
				return false;
			}
			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <summary>
		/// Format version 2 writes the surface, a presence flag, then the slope data and both
		/// chamfers if present, the axes flag, the annotation point and finally the base class
		/// data. Read must consume fields in this exact order.
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int VersieNummer = 2;
			Bestand.Write(VersieNummer);
			mOppervlak.Write(Bestand);
			bool BoolHellingInfo = (mHellingInfo != null);
			Bestand.Write(BoolHellingInfo);
			if (BoolHellingInfo)
			{
				mHellingInfo.Write(Bestand);
				mAfschuining.Write(Bestand);
				mAfschuiningVoorRotatieAs.Write(Bestand);
			}
			Bestand.Write(mAssenstelselAbsoluut);
			mAnnotatiePunt.Write(Bestand);
			base.Write(Bestand);
		}

		/// <summary>
		/// Accepts versions 1 and 2 and throws for anything else. Version 1 streams carry only the
		/// surface and the base data.
		/// </summary>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int VersieNummer = Bestand.ReadInt32();
			if (VersieNummer < 1 || VersieNummer > 2)
			{
				throw new DhException("Versienummer bij lezen van DhGe2DVlakvormigePlaatsing onjuist");
			}
			if (VersieNummer >= 1)
			{
				mOppervlak.Read(Bestand);
			}
			if (VersieNummer >= 2)
			{
				// The flag written by Write tells whether slope and chamfer data follow; without
				// it all three are cleared.
				bool BoolHellingInfo = Bestand.ReadBoolean();
				if (BoolHellingInfo)
				{
					mHellingInfo = new DhGeHellingInfo();
					mHellingInfo.Read(Bestand);
					mAfschuining = new DhGeRandAfschuiningInfo();
					mAfschuining.Read(Bestand);
					mAfschuiningVoorRotatieAs = new DhGeRandAfschuiningInfo();
					mAfschuiningVoorRotatieAs.Read(Bestand);
				}
				else
				{
					mHellingInfo = null;
					mAfschuining = null;
					mAfschuiningVoorRotatieAs = null;
				}
				mAssenstelselAbsoluut = Bestand.ReadBoolean();
				mAnnotatiePunt = new DhGePunt();
				mAnnotatiePunt.Read(Bestand);
			}
			else
			{
				// Version 1 defaults match the string constructors: no slope, absolute axes, and
				// the annotation point at the outline start. This needs mOppervlak to have been
				// read first.
				mHellingInfo = null;
				mAfschuining = null;
				mAfschuiningVoorRotatieAs = null;
				mAssenstelselAbsoluut = true;
				mAnnotatiePunt = mOppervlak.Buitenkant.GeefStartPunt().Copy() as DhGePunt;
			}
			// Base data comes last for every version, mirroring Write.
			if (VersieNummer >= 1)
			{
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Console dump in the same field order as Write, ending with the base class.
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGe2DVlakvormigePlaatsing");
			Console.Write("Oppervlak: ");
			mOppervlak.Dump();
			Console.Write("Helling informatie: ");
			if (mHellingInfo == null)
			{
				Console.WriteLine("geen");
			}
			else
			{
				mHellingInfo.Dump();
				mAfschuining.Dump();
				mAfschuiningVoorRotatieAs.Dump();
			}
			Console.Write("assenstelsel is absoluut: ");
			Console.WriteLine(mAssenstelselAbsoluut);
			Console.Write("annotatiepunt: ");
			mAnnotatiePunt.Dump();
			base.Dump();
		}

		/// <summary>
		/// Multi-line text, one labelled line per field, with the chamfers shown only when slope
		/// data exists and the base text appended last.
		/// </summary>
		public override string BoomViewerInfo
		{
		  get
		  { 
		    System.Text.StringBuilder SB = new System.Text.StringBuilder();
		    SB.Append("Oppervlak: ");
		    SB.Append(mOppervlak.BoomViewerInfo);
				SB.AppendLine();
		    SB.Append("Helling informatie: ");
		    if (mHellingInfo == null)
			{
				SB.AppendLine("geen");
			}
			else
			{
				SB.AppendLine(mHellingInfo.BoomViewerInfo);
				SB.Append("Randafschuining algemeen: ");
				SB.AppendLine(mAfschuining.BoomViewerInfo);
				SB.Append("Randafschuining rotatie-as: ");
				SB.AppendLine(mAfschuiningVoorRotatieAs.BoomViewerInfo);
			}
			SB.Append("Assenstelsel absoluut: ");
			SB.Append(mAssenstelselAbsoluut);
			SB.AppendLine();
			SB.Append("Annotatiepunt: ");
			SB.AppendLine(mAnnotatiePunt.BoomViewerInfo);
			SB.Append(base.BoomViewerInfo);
			return SB.ToString();
		  }
		}

		/// <summary>
		/// The local system takes the transformation and reports any scaling through FactorX and
		/// FactorY, both starting at 1.0. If either factor differs from 1 by more than the
		/// tolerance, that scale is applied to the surface and annotation point instead. For
		/// example, FactorX 2.0 with FactorY 1.0 scales only X by 2.
		/// </summary>
		public override void Transformeer(DhGeTransformatie Trans)
		{
			double FactorX = 1.0, FactorY = 1.0;
			LokaalStelsel.Transformeer(Trans, ref FactorX, ref FactorY);
			if ((Abs(FactorX - 1.0) > DhGeRichting.HoekTolerantie) || (Abs(FactorY - 1.0) > DhGeRichting.HoekTolerantie))
			{
				DhGeTransformatie SchaalTrans = new DhGeTransformatie();
				SchaalTrans.SchaalX(FactorX);
				SchaalTrans.SchaalY(FactorY);
				mOppervlak.Transformeer(SchaalTrans);
				mAnnotatiePunt = SchaalTrans * mAnnotatiePunt;
			}
			ClearCurrency();
		}

		/// <summary>
		/// Works on a copy: outline, holes and annotation are taken to global through the base
		/// plane and then through the height displacement and LokaalStelsel. There they are run
		/// through the motor and brought back into the new local system and parametrised base
		/// plane. It returns null when cleaning the resulting surface fails.
		/// </summary>
		public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			DhGe2DVlakvormigePlaatsing En = new DhGe2DVlakvormigePlaatsing(this);
			DhGeTransformatie Verplaatsing, HetLokaalStelsel;
			// Gives the height displacement, applied before LokaalStelsel.NaarGlobaal, and a
			// transform applied to the shapes after they return into the new local system.
			En.ParametriseerHoogteInfo(Motor, out Verplaatsing, out HetLokaalStelsel);
			// HetElementBBox uses outline coordinates and feeds the base plane parametrisation.
			// VlakBBox is taken before the outline is moved to global below, so it covers
			// base-plane-global coordinates and feeds the local system parametrisation.
			DhGeBoundingBox HetElementBBox = mOppervlak.Buitenkant.BoundingBox; //De oorspronkelijke bounding box
			DhGePolygoon Buitenkant = mOppervlak.BasisVlak.TransformeerNaarGlobaal(mOppervlak.Buitenkant); //De buitenkant belineerd vanaf de globaal eindresultaat
			DhGeBoundingBox VlakBBox = Buitenkant.BoundingBox; //De bounding box van de totale buitenkant
			DhGePolygonen Gaten = mOppervlak.BasisVlak.TransformeerNaarGlobaal(mOppervlak.Gaten); //De gaten belineerd vanaf de globaal eindresultaat
			DhGePunt Anot = mOppervlak.BasisVlak.TransformeerNaarGlobaal(mAnnotatiePunt); //Het annotatiepunt belineerd vanaf de globaal eindresultaat
			//De volgende drie regels brengen de vormen en het annotatiepunt naar globaal.
			DhGeTransformatie LokaalNaarGlobaal = Verplaatsing * LokaalStelsel.NaarGlobaal;
			Buitenkant.Transformeer(LokaalNaarGlobaal); //Vanaf de huidige referentie naar eindresultaat references
			Gaten.Transformeer(LokaalNaarGlobaal); //Vanaf de huidige referentie naar eindresultaat references
			LokaalNaarGlobaal.Transformeer(Anot); //Vanaf de huidige referentie naar eindresultaat references
			//Het bepalen van de parameters van het element
			DhGeBasisVlak OrigineelBasiVlak = mOppervlak.BasisVlak.Copy() as DhGeBasisVlak;
			// Both values start at 1.0 and pass by ref through both base plane transforms, so
			// whatever the first transform writes is carried into the second.
			double Factor2 = 1.0, Rot2 = 1.0;
			OrigineelBasiVlak.Transformeer(LokaalStelsel.NaarGlobaal, ref Factor2, ref Rot2);
			DhGeBasisVlak ParBasisVlak = OrigineelBasiVlak.Parametriseer(Motor, HetElementBBox);
			DhGePolygoon ParBuitenkant = Buitenkant.Parametriseer(Motor);
			DhGePolygonen ParGaten = Gaten.Parametriseer(Motor);

			DhGeBasisVlakPlat NieuwLokaalStelsel = LokaalStelsel.Parametriseer(Motor, VlakBBox) as DhGeBasisVlakPlat;
			En.LokaalStelsel = NieuwLokaalStelsel;
			DhGePunt NieuwAnnotatie = Motor.RekPunt(Anot);

			// The order matters: first into the new local system, then the transform from the
			// height info, then into the parametrised base plane.
			DhGePolygoon ParBuitenkantLok = ((DhGeBasisVlak)NieuwLokaalStelsel).TransformeerNaarLokaal(ParBuitenkant);
			ParBuitenkantLok.Transformeer(HetLokaalStelsel);
			DhGePolygonen ParGatenLok = ((DhGeBasisVlak)NieuwLokaalStelsel).TransformeerNaarLokaal(ParGaten);
			ParGatenLok.Transformeer(HetLokaalStelsel);
			ParBasisVlak.Transformeer(NieuwLokaalStelsel.NaarLokaal, ref Factor2, ref Rot2);
			NieuwAnnotatie = NieuwLokaalStelsel.TransformeerNaarLokaal(NieuwAnnotatie);
			En.Oppervlak.BasisVlak = ParBasisVlak;
			DhGePolygoon BuitenkantParRes = ParBasisVlak.TransformeerNaarLokaal(ParBuitenkantLok);
			En.Oppervlak.Buitenkant = BuitenkantParRes;
			DhGePolygonen GatenParRes = ParBasisVlak.TransformeerNaarLokaal(ParGatenLok);
			En.Oppervlak.Gaten = GatenParRes;
			// The annotation point is set only once cleanup succeeds; on failure the caller gets
			// null instead of an element.
			if (!En.Oppervlak.Opschonen()) return null;
			En.AnnotatiePunt = ParBasisVlak.TransformeerNaarLokaal(NieuwAnnotatie);
			return En;
		}

		/// <summary>
		/// Same pipeline as the overload above, but without height info, so there is no
		/// displacement and no extra local transform. The surface's own bounding box drives both
		/// the base plane and the local system parametrisation.
		/// </summary>
		public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
		{
			DhGe2DVlakvormigePlaatsing En = new DhGe2DVlakvormigePlaatsing(this);
			DhGeBoundingBox HetElementBBox = mOppervlak.BoundingBox; //De oorspronkelijke bounding box

			DhGePolygoon Buitenkant = mOppervlak.BasisVlak.TransformeerNaarGlobaal(mOppervlak.Buitenkant); //De buitenkant belineerd vanaf de globaal eindresultaat
			DhGePolygonen Gaten = mOppervlak.BasisVlak.TransformeerNaarGlobaal(mOppervlak.Gaten); //De gaten belineerd vanaf de globaal eindresultaat
			DhGePunt Anot = mOppervlak.BasisVlak.TransformeerNaarGlobaal(mAnnotatiePunt); //Het annotatiepunt belineerd vanaf de globaal eindresultaat
			//De volgende drie regels brengen de vormen en het annotatiepunt naar globaal
			Buitenkant.Transformeer(LokaalStelsel.NaarGlobaal); //Vanaf de huidige referentie naar eindresultaat references
			Gaten.Transformeer(LokaalStelsel.NaarGlobaal); //Vanaf de huidige referentie naar eindresultaat references
			LokaalStelsel.NaarGlobaal.Transformeer(Anot); //Vanaf de huidige referentie naar eindresultaat references
			//Het bepalen van de parameters van het element
			DhGeBasisVlak OrigineelBasiVlak = mOppervlak.BasisVlak.Copy() as DhGeBasisVlak;
			double Factor2 = 1.0, Rot2 = 1.0;
			OrigineelBasiVlak.Transformeer(LokaalStelsel.NaarGlobaal, ref Factor2, ref Rot2);
			DhGeBasisVlak ParBasisVlak = OrigineelBasiVlak.Parametriseer(Motor, HetElementBBox);
			DhGePolygoon ParBuitenkant = Buitenkant.Parametriseer(Motor);
			DhGePolygonen ParGaten = Gaten.Parametriseer(Motor);
			DhGeBasisVlakPlat NieuwLokaalStelsel = LokaalStelsel.Parametriseer(Motor, HetElementBBox) as DhGeBasisVlakPlat;
			En.LokaalStelsel = NieuwLokaalStelsel;
			DhGePunt NieuwAnnotatie = Motor.RekPunt(Anot);

			DhGePolygoon ParBuitenkantLok = ((DhGeBasisVlak)NieuwLokaalStelsel).TransformeerNaarLokaal(ParBuitenkant);
			DhGePolygonen ParGatenLok = ((DhGeBasisVlak)NieuwLokaalStelsel).TransformeerNaarLokaal(ParGaten);
			ParBasisVlak.Transformeer(NieuwLokaalStelsel.NaarLokaal, ref Factor2, ref Rot2);
			NieuwAnnotatie = NieuwLokaalStelsel.TransformeerNaarLokaal(NieuwAnnotatie);
			En.Oppervlak.BasisVlak = ParBasisVlak;
			DhGePolygoon BuitenkantParRes = ParBasisVlak.TransformeerNaarLokaal(ParBuitenkantLok);
			En.Oppervlak.Buitenkant = BuitenkantParRes;
			DhGePolygonen GatenParRes = ParBasisVlak.TransformeerNaarLokaal(ParGatenLok);
			En.Oppervlak.Gaten = GatenParRes;
			if (!En.Oppervlak.Opschonen()) return null;
			En.AnnotatiePunt = ParBasisVlak.TransformeerNaarLokaal(NieuwAnnotatie);
			return En;
		}

		/// <summary>
		/// Returns a copy holding the given surface, stored as given, only when LokaalStelsel's
		/// normal is the Z axis and both base planes have equal normals at the origin point;
		/// otherwise it returns null.
		/// </summary>
		public override DhGeElement PlaatsAlsOppervlak(DhGeOppervlak Oppervlak)
		{
			if (LokaalStelsel.Normaal.Equals(DhGeRichting.ZAs()))
			{
				DhGePunt NullPunt = new DhGePunt();
				if (Oppervlak.BasisVlak.GeefNormaal(NullPunt).Equals(mOppervlak.BasisVlak.GeefNormaal(NullPunt)))
				{
					DhGe2DVlakvormigePlaatsing Plaatsing = new DhGe2DVlakvormigePlaatsing(this);
					Plaatsing.Oppervlak = Oppervlak;
					return Plaatsing;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the live surface object itself, so changes made through the result affect this
		/// placement.
		/// </summary>
		public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
		{
			return mOppervlak;
		}

		/// <summary>
		/// The repetition cell is taken to global through its base plane and moved by Verplaatsing.
		/// BuitenkantPlusGaten[0] is the outer boundary and the rest are holes, so with 3 polygons
		/// [0] is the outline and [1] and [2] are holes; at least one polygon is required. Both
		/// shapes are put on flat base planes and intersected.
		/// </summary>
		public override DhGeElementen BewerkVormVoorRepetitie(DhGeObject AfmetingObject, DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand, DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten)
		{
			DhGeOppervlak AfmetingOppervlak = AfmetingObject as DhGeOppervlak;
			DhGePolygoon BuitenkantVak = AfmetingOppervlak.BasisVlak.TransformeerNaarGlobaal(AfmetingOppervlak.Buitenkant);
			DhGePolygonen GatenVak = AfmetingOppervlak.BasisVlak.TransformeerNaarGlobaal(AfmetingOppervlak.Gaten);
			BuitenkantVak.Transformeer(Verplaatsing);
			GatenVak.Transformeer(Verplaatsing);
            DhGeOppervlakken DoorsnedeVakken = new DhGeOppervlakken();
            DhGePolygonen GatenRest = new DhGePolygonen(BuitenkantPlusGaten.Count - 1);
            GatenRest.AddRange((DhGeObjecten<DhGePolygoon>)BuitenkantPlusGaten, 1, (BuitenkantPlusGaten.Count - 1));
			DhGeOppervlak Res1 = new DhGeOppervlak((DhGeBasisVlak)new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0]);
            Res1.Gaten = GatenRest;
            DoorsnedeVakken.Add(Res1);
            DhGeOppervlak St1 = new DhGeOppervlak((DhGeBasisVlak)new DhGeBasisVlakPlat(), BuitenkantVak);
            St1.Gaten = GatenVak;
			DoorsnedeVakken.Add(St1);

			DhGeOppervlakken DoorsnedeVakkenZn = DhGeOppervlak.BepaalDoorsnede(DoorsnedeVakken);
			// Intersection found but trimming not allowed: only the uncut cell St1 is placed. An
			// empty intersection yields no elements in either case.
			if ((!CorrigerenTegenRand) && (DoorsnedeVakkenZn.Count > 0))
			{
				//Wanneer de doorsnede er wel is, maar niet bijgesneden mag worden, dan enkel het ongesneden vak plaatsen.
				DoorsnedeVakkenZn = new DhGeOppervlakken();
				DoorsnedeVakkenZn.Add(St1);
			}
			DhGeElementen Resultaten = new DhGeElementen(DoorsnedeVakkenZn.Count);
			for (int I = 0; I < DoorsnedeVakkenZn.Count; I++)
			{
				// Each piece becomes a copy of this placement that keeps the slope, annotation and
				// local system and swaps in the piece as its surface.
				DhGe2DVlakvormigePlaatsing TobeAdded = new DhGe2DVlakvormigePlaatsing(this);
				TobeAdded.Oppervlak = DoorsnedeVakkenZn[I];
				Resultaten.Add(TobeAdded);
			}
			return Resultaten;
		}

		/// <summary>
		/// Same base plane, then LokaalStelsel, chain as the Punt getter.
		/// </summary>
		public override DhGePunt GeefOorsprong()
		{
			DhGePunt Kant = mOppervlak.Buitenkant.GeefStartPunt();
			return LokaalStelsel.TransformeerNaarGlobaal(mOppervlak.BasisVlak.TransformeerNaarGlobaal(Kant));
		}

		/// <summary>
		/// Only a variable-height slope reacts. When the other placement's height is fixed, the
		/// slope becomes a fixed value equal to that height minus this placement's reference
		/// height, or minus 0 without height info; for example 3.5 with reference 1.0 gives 2.5.
		/// The base class then applies its own overrides.
		/// </summary>
		public override void OverschrijfPlaatsing(DhGeModelPlaatsing Plaatsing, IDhGeModelDefinitie ModelDefinitie, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
		{
			if ((mHellingInfo != null) && (mHellingInfo.HellingType == HellingInfoType.HoogteIsVariabel) && (Plaatsing.HoogteInfo != null))
			{
				double Add = 0;
				if (HoogteInfo != null)
				{
					Add = HoogteInfo.ReferentieHoogte;
				}
				if (!Plaatsing.HoogteInfo.ElementHoogteVariabel)
				{
					//Helling dan de parameter gelijkzetten aan de waarde.
					mHellingInfo.HellingType = HellingInfoType.WaardeIsHoogte;
					mHellingInfo.HellingWaarde = Plaatsing.HoogteInfo.ElementHoogte - Add;
				}
			}
			base.OverschrijfPlaatsing(Plaatsing, ModelDefinitie, LaatsteNietSymboolPlaatsing);
		}

		/// <summary>
		/// Returns true for every container, without inspecting it.
		/// </summary>
		public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
		{
			return true;
		}
	}
}
