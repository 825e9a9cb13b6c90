/*
 * Models a box-like solid between two axis-aligned rectangles, a bottom one and a top one, each
 * given by two opposite corners in a flat local frame, and keeps its surface as up to six
 * quadrilateral faces in global coordinates. The constructors and BepaalDimensie first check that
 * the input spans a real volume, then build the local frame, store the corners in it and call
 * MaakVlakken. MaakVlakken is rerun whenever corners or heights change, as in Parametriseer,
 * MaakExtrusie and BewerkVormVoorRepetitie, so the faces match the stored corners. Write and Read
 * keep a versioned binary layout that must stay in the same field order.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
	[Guid("75643176-7B2D-429A-ACA3-A32CB26CF73E")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe3DPiramide : DhGe3DElement, IDhGeometrie.IDhGe3DPiramide
	{
		#region Data
		/// <summary>
		/// Frame whose origin is the global first bottom corner and whose x-axis points from that
		/// corner toward the rotation point; every stored corner is in this frame's coordinates.
		/// </summary>
		DhGeBasisVlakPlat mLokaalStelsel;

		/// <summary>
		/// Corner points in local coordinates; MaakVlakken reads only their x and y, and the z of
		/// each face comes from the height info instead.
		/// </summary>
		DhGePunt mPunt1Onder;
		DhGePunt mPunt2Onder;
		DhGePunt mPunt1Boven;
		DhGePunt mPunt2Boven;

		/// <summary>
		/// Mirror flag; this class only stores, copies, compares and serializes it, and no geometry
		/// here depends on it.
		/// </summary>
		bool mGespiegeld;
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public DhGe3DPiramide()
		{
			mLokaalStelsel = new DhGeBasisVlakPlat();
			mPunt1Onder = new DhGePunt();
			mPunt2Onder = new DhGePunt();
			mPunt1Boven = new DhGePunt();
			mPunt2Boven = new DhGePunt();

			mGespiegeld = false;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Object">The _Object_</param>
		public DhGe3DPiramide(DhGe3DPiramide Object) :
		base(Object)
		{
			mLokaalStelsel = Object.mLokaalStelsel.Copy() as DhGeBasisVlakPlat;
			mPunt1Onder = Object.mPunt1Onder.Copy() as DhGePunt;
			mPunt2Onder = Object.mPunt2Onder.Copy() as DhGePunt;
			mPunt1Boven = Object.mPunt1Boven.Copy() as DhGePunt;
			mPunt2Boven = Object.mPunt2Boven.Copy() as DhGePunt;

			mGespiegeld = Object.mGespiegeld;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public DhGe3DPiramide(DhGePunt Punt1OnderGlobaal, DhGePunt Punt2OnderGlobaal, DhGePunt Punt1BovenGlobaal, DhGePunt Punt2BovenGlobaal,
		                      DhGePunt RotatiePuntGlobaal, DhGeHoogteInfo Hoogte, DhGeRichting Normaal)
		{
			// Validation runs before any field is set, so a flat or degenerate input throws
			// without leaving a half-built object.
			int Dimensie = BepaalDimensie(Punt1OnderGlobaal, Punt2OnderGlobaal, Punt1BovenGlobaal, Punt2BovenGlobaal, RotatiePuntGlobaal, Hoogte, Normaal);
			if (Dimensie < 3) throw new DhException("Illegale constructie van een 3D-piramide");

			// Bepaal het lokaal stelsel
			DhGeRichting RX = new DhGeRichting(Punt1OnderGlobaal, RotatiePuntGlobaal);
			// The y-axis is the cross product of the normal with the x-axis, so it lies in the
			// plane at right angles to RX.
			DhGeRichting RY = Normaal.UitProduct(RX);
			mLokaalStelsel = new DhGeBasisVlakPlat(RX, RY, Punt1OnderGlobaal);

			// Because the frame's origin is the first bottom corner, that corner gets local x and
			// y of zero; the other three corners are relative to it.
			mPunt1Onder = mLokaalStelsel.TransformeerNaarLokaal(Punt1OnderGlobaal);
			mPunt2Onder = mLokaalStelsel.TransformeerNaarLokaal(Punt2OnderGlobaal);
			mPunt1Boven = mLokaalStelsel.TransformeerNaarLokaal(Punt1BovenGlobaal);
			mPunt2Boven = mLokaalStelsel.TransformeerNaarLokaal(Punt2BovenGlobaal);

			HoogteInfo = Hoogte;

			mGespiegeld = false;

			double OnderHoogte;
			double BovenHoogte;
			// The second height is an offset above the first, so with 0 and 2.5 the bottom face
			// lies at z 0 and the top face at z 2.5.
			HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);

			MaakVlakken(OnderHoogte, OnderHoogte + BovenHoogte);
		}

		public DhGe3DPiramide(DhGe2DPiramide Piramide, DhGeHoogteInfo Hoogte) :
		base(Piramide, Piramide.AfbeeldInfo)
		{
			int Dimensie = BepaalDimensie(Piramide.GlobaalPunt1Onder, Piramide.GlobaalPunt2Onder, Piramide.GlobaalPunt1Boven, Piramide.GlobaalPunt2Boven,
			                              Piramide.GlobaalRotatiePunt, Hoogte, Piramide.LokaalStelsel.Normaal);
			if (Dimensie < 3) throw new DhException("Illegale constructie van een 3D-piramide");

			// The 2D pyramid already holds its corners in its own local frame, so they are taken
			// over directly with a copy of that frame and no retransform.
			mLokaalStelsel = new DhGeBasisVlakPlat(Piramide.LokaalStelsel);

			mPunt1Onder = Piramide.Punt1Onder;
			mPunt2Onder = Piramide.Punt2Onder;
			mPunt1Boven = Piramide.Punt1Boven;
			mPunt2Boven = Piramide.Punt2Boven;

			HoogteInfo = Hoogte;

			mGespiegeld = Piramide.Gespiegeld;

			double OnderHoogte;
			double BovenHoogte;
			HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);

			MaakVlakken(OnderHoogte, OnderHoogte + BovenHoogte);
		}

		/// <summary>
		/// Sets up only the base part: the frame and corner fields stay unassigned and the mirror
		/// flag false, so the caller must assign them and call MaakVlakken, as
		/// BewerkVormVoorRepetitie does.
		/// </summary>
		public DhGe3DPiramide(DhGeElement Element, DhGeAfbeeldInfo AfbInfo) :
		base(Element, AfbInfo)
		{
		}

		public override string TypeNaam
		{
			get
			{
				return "3D Piramide";
			}
		}

		public override bool IsPiramideAchtig
		{
			get
			{
				return true;
			}
		}

		public DhGeBasisVlakPlat LokaalStelsel
		{
			get
			{
				return mLokaalStelsel;
			}
		}

		public DhGePunt Punt1Onder
		{
			get
			{
				return mPunt1Onder;
			}
		}

		public DhGePunt Punt2Onder
		{
			get
			{
				return mPunt2Onder;
			}
		}

		public DhGePunt Punt1Boven
		{
			get
			{
				return mPunt1Boven;
			}
		}

		public DhGePunt Punt2Boven
		{
			get
			{
				return mPunt2Boven;
			}
		}

		public DhGePunt GlobaalPunt1Onder
		{
			get
			{
				return mLokaalStelsel.TransformeerNaarGlobaal(mPunt1Onder);
			}
		}

		public DhGePunt GlobaalPunt2Onder
		{
			get
			{
				return mLokaalStelsel.TransformeerNaarGlobaal(mPunt2Onder);
			}
		}

		public DhGePunt GlobaalPunt1Boven
		{
			get
			{
				return mLokaalStelsel.TransformeerNaarGlobaal(mPunt1Boven);
			}
		}

		public DhGePunt GlobaalPunt2Boven
		{
			get
			{
				return mLokaalStelsel.TransformeerNaarGlobaal(mPunt2Boven);
			}
		}

		public DhGePunt GlobaalRotatiePunt
		{
			get
			{
				// Only the direction from the first bottom corner matters for the frame, so any
				// point on the local x-axis works; 100 units along it is used to rebuild a
				// rotation point for callers.
				return mLokaalStelsel.TransformeerNaarGlobaal(mPunt1Onder + new DhGePunt(100, 0, 0));
			}
		}

		public bool Gespiegeld
		{
			get
			{
				return mGespiegeld;
			}
			set
			{
				mGespiegeld = value;
			}
		}

		/// <summary>
		/// Maakt een kopie van het object
		/// </summary>
		/// <returns>De kopie</returns>
		public override object Copy()
		{
			return (new DhGe3DPiramide(this));
		}

		/// <summary>
		/// Bepaalt of het geometrie object gelijk is aan een ander geometrie object
		/// </summary>
		/// <param name="GeometrieObject">Het object waarmee vergeleken wordt</param>
		/// <returns>True of false</returns>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
		{
			// A type mismatch returns the reporting function's answer directly, because no field
			// comparison makes sense then.
			if (!(GeometrieObject is DhGe3DPiramide))
			{
				return (DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Elementtype", this), Verschillen));
			}

			DhGe3DPiramide Object = GeometrieObject as DhGe3DPiramide;

			if (!mLokaalStelsel.GeometrieEquals(Object.mLokaalStelsel, Verschillen))
			{
				// Each difference is reported; comparison stops with false only when the reporting
				// function returns false, otherwise it goes on so every difference can be
				// collected.
				if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("LokaalStelsel", this), Verschillen))
					return false;
			}

			if (!mPunt1Onder.GeometrieEquals(Object.mPunt1Onder, Verschillen))
			{
				if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt1 onder", this), Verschillen))
					return false;
			}

			if (!mPunt2Onder.GeometrieEquals(Object.mPunt2Onder, Verschillen))
			{
				if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt2 onder", this), Verschillen))
					return false;
			}

			if (!mPunt1Boven.GeometrieEquals(Object.mPunt1Boven, Verschillen))
			{
				if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt1 boven", this), Verschillen))
					return false;
			}

			if (!mPunt2Boven.GeometrieEquals(Object.mPunt2Boven, Verschillen))
			{
				if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Punt2 boven", this), Verschillen))
					return false;
			}

			if (mGespiegeld != Object.mGespiegeld)
			{
				if (!DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Gespiegeld", this), Verschillen))
					return false;
			}

			// The base comparison runs last, and only after every field here either matched or was
			// allowed to continue.
			return (base.GeometrieEquals(GeometrieObject, Verschillen));
		}

		public override void Write(BinaryWriter Bestand)
		{
			// Version 2 adds the mirror flag after the four corners; Read depends on this exact
			// order, and the base data always comes last.
			const int VersieNummer = 2;
			Bestand.Write(VersieNummer);

			mLokaalStelsel.Write(Bestand);

			mPunt1Onder.Write(Bestand);
			mPunt2Onder.Write(Bestand);
			mPunt1Boven.Write(Bestand);
			mPunt2Boven.Write(Bestand);

			Bestand.Write(mGespiegeld);

			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int VersieNummer = Bestand.ReadInt32();
			// Only versions 1 and 2 are accepted; any other number means the stream is not
			// positioned at this object's data.
			if (VersieNummer < 1 || VersieNummer > 2) throw new DhException("Versienummer bij lezen van DhGe3DPiramide onjuist");

			if (VersieNummer >= 1)
			{
				// Read fills the existing frame and point objects in place, so they must already
				// exist, as after the parameterless constructor.
				mLokaalStelsel.Read(Bestand);
				mPunt1Onder.Read(Bestand);
				mPunt2Onder.Read(Bestand);
				mPunt1Boven.Read(Bestand);
				mPunt2Boven.Read(Bestand);
			}
			if (VersieNummer >= 2)
			{
				mGespiegeld = Bestand.ReadBoolean();
			}
			else
			{
				// Version 1 streams carry no mirror flag, so it falls back to false.
				mGespiegeld = false;
			}

			if (VersieNummer >= 1)
			{
				base.Read(Bestand);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGe3DPiramide");
			Console.Write("Lokaal stelsel: ");
			mLokaalStelsel.Dump();
			Console.Write("Punt 1 onder: ");
			mPunt1Onder.Dump();
			Console.Write("Punt 2 onder: ");
			mPunt2Onder.Dump();
			Console.Write("Punt 1 boven: ");
			mPunt1Boven.Dump();
			Console.Write("Punt 2 boven: ");
			mPunt2Boven.Dump();
			Console.Write("Spiegelvlag: ");
			Console.WriteLine(mGespiegeld);
			base.Dump();
		}

		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder Bericht = new StringBuilder();
				Bericht.Append("Lokaal stelsel: ");
				Bericht.Append(mLokaalStelsel.BoomViewerInfo);
				Bericht.AppendLine();
				Bericht.Append("Punten onder: ");
				Bericht.Append(mPunt1Onder.BoomViewerInfo);
				Bericht.Append(" en ");
				Bericht.Append(mPunt2Onder.BoomViewerInfo);
				Bericht.AppendLine();
				Bericht.Append("Punten boven: ");
				Bericht.Append(mPunt1Boven.BoomViewerInfo);
				Bericht.Append(" en ");
				Bericht.Append(mPunt2Boven.BoomViewerInfo);
				Bericht.AppendLine();
				Bericht.Append("Gespiegeld: ");
				Bericht.Append(mGespiegeld);
				Bericht.AppendLine();
				Bericht.Append(base.BoomViewerInfo);
				return Bericht.ToString();
			}
		}

		public override void Transformeer(DhGeTransformatie Trans)
		{
			double schaalX = 1.0;
			double schaalY = 1.0;

			// The frame takes the transformation and reports through schaalX and schaalY any
			// stretch along its own axes.
			mLokaalStelsel.Transformeer(Trans, ref schaalX, ref schaalY);

			// A stretch beyond the tolerance is applied to the local corner coordinates, in x and
			// y only, so the corners keep their place relative to the transformed frame; below the
			// tolerance they are left as is.
			if (Math.Abs(schaalX - 1) > DhGeRichting.HoekTolerantie || Math.Abs(schaalY - 1) > DhGeRichting.HoekTolerantie)
			{
				DhGeTransformatie transfX = new DhGeTransformatie();

				transfX.SchaalX(schaalX);
				transfX.SchaalY(schaalY);

				transfX.Transformeer(mPunt1Onder);
				transfX.Transformeer(mPunt2Onder);
				transfX.Transformeer(mPunt1Boven);
				transfX.Transformeer(mPunt2Boven);
			}

			base.Transformeer(Trans);
		}

		public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			// Works on a copy, so this element is left unchanged.
			DhGe3DPiramide Resultaat = new DhGe3DPiramide(this);

			// Height info is parametrised relative to the current origin and normal before the
			// frame itself is replaced.
			Resultaat.HoogteInfo.Parametriseer(mLokaalStelsel.Oorsprong, mLokaalStelsel.Normaal, Motor);

			// Global corners are taken from this element's unchanged frame, because the copy's
			// frame is replaced below and the corners must be converted back into the new one.
			DhGePunt PuntGlobaal1Onder = mLokaalStelsel.NaarGlobaal * mPunt1Onder;
			DhGePunt PuntGlobaal2Onder = mLokaalStelsel.NaarGlobaal * mPunt2Onder;
			DhGePunt PuntGlobaal1Boven = mLokaalStelsel.NaarGlobaal * mPunt1Boven;
			DhGePunt PuntGlobaal2Boven = mLokaalStelsel.NaarGlobaal * mPunt2Boven;

			// The box spans the bottom corners in local coordinates and is given to the frame so
			// it can parametrise itself over the element's extent.
			DhGeBoundingBox BB = new DhGeBoundingBox(mPunt1Onder, mPunt2Onder);
			Resultaat.mLokaalStelsel = mLokaalStelsel.Parametriseer(Motor, BB) as DhGeBasisVlakPlat;

			PuntGlobaal1Onder = Motor.RekPunt(PuntGlobaal1Onder);
			PuntGlobaal2Onder = Motor.RekPunt(PuntGlobaal2Onder);
			PuntGlobaal1Boven = Motor.RekPunt(PuntGlobaal1Boven);
			PuntGlobaal2Boven = Motor.RekPunt(PuntGlobaal2Boven);

			// Stretched global corners are put back into the new frame's local coordinates, then
			// faces are rebuilt from them.
			Resultaat.mPunt1Onder = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal1Onder;
			Resultaat.mPunt2Onder = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal2Onder;
			Resultaat.mPunt1Boven = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal1Boven;
			Resultaat.mPunt2Boven = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal2Boven;

			double OnderHoogte;
			double BovenHoogte;
			Resultaat.HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);
			Resultaat.MaakVlakken(OnderHoogte, OnderHoogte + BovenHoogte);

			return Resultaat;
		}

		/// <summary>
		/// Same steps as the other Parametriseer overload, except that the height info is not
		/// parametrised here.
		/// </summary>
		public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
		{
			DhGe3DPiramide Resultaat = new DhGe3DPiramide(this);

			DhGePunt PuntGlobaal1Onder = mLokaalStelsel.NaarGlobaal * mPunt1Onder;
			DhGePunt PuntGlobaal2Onder = mLokaalStelsel.NaarGlobaal * mPunt2Onder;
			DhGePunt PuntGlobaal1Boven = mLokaalStelsel.NaarGlobaal * mPunt1Boven;
			DhGePunt PuntGlobaal2Boven = mLokaalStelsel.NaarGlobaal * mPunt2Boven;

			DhGeBoundingBox BB = new DhGeBoundingBox(mPunt1Onder, mPunt2Onder);
			Resultaat.mLokaalStelsel = mLokaalStelsel.Parametriseer(Motor, BB) as DhGeBasisVlakPlat;

			PuntGlobaal1Onder = Motor.RekPunt(PuntGlobaal1Onder);
			PuntGlobaal2Onder = Motor.RekPunt(PuntGlobaal2Onder);
			PuntGlobaal1Boven = Motor.RekPunt(PuntGlobaal1Boven);
			PuntGlobaal2Boven = Motor.RekPunt(PuntGlobaal2Boven);

			Resultaat.mPunt1Onder = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal1Onder;
			Resultaat.mPunt2Onder = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal2Onder;
			Resultaat.mPunt1Boven = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal1Boven;
			Resultaat.mPunt2Boven = Resultaat.mLokaalStelsel.NaarLokaal * PuntGlobaal2Boven;

			double OnderHoogte;
			double BovenHoogte;
			Resultaat.HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);
			Resultaat.MaakVlakken(OnderHoogte, OnderHoogte + BovenHoogte);

			return Resultaat;
		}

		public override DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte)
		{
			DhGeElementen Extrusies = new DhGeElementen();

			// Rebuilds this element's own faces instead of a copy's; with RefHoogte 1 and Hoogte 2
			// the faces run from z 1 to z 3, and the returned list holds this same instance.
			MaakVlakken(RefHoogte, RefHoogte + Hoogte);

			Extrusies.Add(this);

			return (Extrusies);
		}

		/// <summary>
		/// Returns 3 for a real solid, lower for flat or degenerate input; the constructors reject
		/// anything below 3.
		/// </summary>
		static public int BepaalDimensie(DhGePunt Punt1OnderGlobaal, DhGePunt Punt2OnderGlobaal, DhGePunt Punt1BovenGlobaal, DhGePunt Punt2BovenGlobaal,
		                                 DhGePunt RotatiePuntGlobaal, DhGeHoogteInfo Hoogte, DhGeRichting Normaal)
		{
			// Bepaal het lokaal stelsel
			DhGeRichting RX = new DhGeRichting(Punt1OnderGlobaal, RotatiePuntGlobaal);
			DhGeRichting RY = Normaal.UitProduct(RX);
			DhGeBasisVlakPlat LokaalStelsel = new DhGeBasisVlakPlat(RX, RY, Punt1OnderGlobaal);

			DhGePunt Punt1Onder = LokaalStelsel.TransformeerNaarLokaal(Punt1OnderGlobaal);
			DhGePunt Punt2Onder = LokaalStelsel.TransformeerNaarLokaal(Punt2OnderGlobaal);
			DhGePunt Punt1Boven = LokaalStelsel.TransformeerNaarLokaal(Punt1BovenGlobaal);
			DhGePunt Punt2Boven = LokaalStelsel.TransformeerNaarLokaal(Punt2BovenGlobaal);

			int DimOnder = 2;

			if (Math.Abs(Punt1Onder.x - Punt2Onder.x) < DhGePunt.PuntTolerantie) DimOnder--;
			if (Math.Abs(Punt1Onder.y - Punt2Onder.y) < DhGePunt.PuntTolerantie) DimOnder--;
			int DimBoven = 2;

			if (Math.Abs(Punt1Boven.x - Punt2Boven.x) < DhGePunt.PuntTolerantie) DimBoven--;
			if (Math.Abs(Punt1Boven.y - Punt2Boven.y) < DhGePunt.PuntTolerantie) DimBoven--;

			int Dim;
			// A line bottom and a line top still make a solid when they are at right angles, such
			// as a bottom line along x and a top line along y; parallel lines only give 2.
			if (DimBoven == 2 || DimOnder == 2)
			{
				Dim = 3;
			}
			else if (DimBoven == 1 && DimOnder == 1)
			{
				Dim = 2;

				DhGeRichting RBoven = new DhGeRichting(Punt1Boven, Punt2Boven);
				DhGeRichting ROnder = new DhGeRichting(Punt1Onder, Punt2Onder);
				if (RBoven.IsLoodrecht(ROnder))
				{
					Dim = 3;
				}
			}
			else if (DimBoven == 1 || DimOnder == 1)
			{
				Dim = 2;
			}
			else
			{
				Dim = 1;
			}

			// A missing height, a variable height or a height near zero removes one dimension, so
			// for example two full rectangles with variable height give 2 and are rejected.
			bool HeeftGeenHoogte = false;
			if (Hoogte == null)
			{
				HeeftGeenHoogte = true;
			}
			else if (Hoogte.ElementHoogteVariabel)
			{
				HeeftGeenHoogte = true;
			}
			else if (Math.Abs(Hoogte.ElementHoogte) < DhGeRichting.HoekTolerantie)
			{
				HeeftGeenHoogte = true;
			}

			if (HeeftGeenHoogte)
			{
				Dim--;
			}

			return (Dim);
		}

		public override DhGeRichting GeefHoogteRichting()
		{
			return (mLokaalStelsel.Normaal);
		}

		#region Aaneengesloten elementen met repetitieobject

		public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
		{
			// Corners are added in the order bottom 1, bottom 2, top 1, top 2;
			// BewerkVormVoorRepetitie reads them back by index 0 to 3.
			DhGePunten Afmeting = new DhGePunten();

			Afmeting.Add(GlobaalPunt1Onder);
			Afmeting.Add(GlobaalPunt2Onder);
			Afmeting.Add(GlobaalPunt1Boven);
			Afmeting.Add(GlobaalPunt2Boven);

			return (Afmeting);
		}

		public override DhGeElementen BewerkVormVoorRepetitie(DhGeObject AfmetingObject, DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand, DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten)
		{
			DhGePunten AfmetingPunten = AfmetingObject as DhGePunten;

			// Each edge is turned into a two-point polyline and moved by the repetition
			// displacement before clipping.
			DhGePolylijn OnderPolylijn = new DhGePolylijn(AfmetingPunten[0].Copy() as DhGePunt, AfmetingPunten[1].Copy() as DhGePunt);
			OnderPolylijn.Transformeer(Verplaatsing);
			DhGePolylijn BovenPolylijn = new DhGePolylijn(AfmetingPunten[2].Copy() as DhGePunt, AfmetingPunten[3].Copy() as DhGePunt);
			BovenPolylijn.Transformeer(Verplaatsing);

			// An edge whose two corners coincide has no length to clip, so it is used whole.
			bool SnoeienMagIndienNodig = !AfmetingPunten[0].Equals(AfmetingPunten[1]);
			if (SnoeienMagIndienNodig) OnderPolylijn.SnijEnSplits(BuitenkantPlusGaten);

			bool SnoeienMagIndienNodigVoorBovenkant = !AfmetingPunten[2].Equals(AfmetingPunten[3]);
			if (SnoeienMagIndienNodigVoorBovenkant) BovenPolylijn.SnijEnSplits(BuitenkantPlusGaten);

			// The first polygon is taken as the outline and the rest as holes, so the list must
			// hold at least the outline.
			DhGePolygonen PG = new DhGePolygonen(BuitenkantPlusGaten.Count - 1);
			PG.AddRange(BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count - 1);
			DhGeOppervlak Gesneden = new DhGeOppervlak(new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0]);
			Gesneden.Gaten = PG;

			DhGePolylijnen PolylijnenDoorsnede = null;
			DhGePolylijnen PolylijnenDoorsnedeVoorBovenkant = null;

			int AantalDoorsneden = 1;

			if (SnoeienMagIndienNodig)
			{
				PolylijnenDoorsnede = OnderPolylijn.GeefDoorsnede(Gesneden);
			}
			if (SnoeienMagIndienNodigVoorBovenkant)
			{
				PolylijnenDoorsnedeVoorBovenkant = BovenPolylijn.GeefDoorsnede(Gesneden);
			}

			// Bottom and top pieces are paired by index, so only as many elements are made as the
			// smaller count allows; with 2 bottom pieces and 3 top pieces, 2 elements result, and
			// with neither edge clipped the count stays 1.
			if (PolylijnenDoorsnede != null && PolylijnenDoorsnedeVoorBovenkant != null)
			{
				AantalDoorsneden = PolylijnenDoorsnede.Count;
				if (PolylijnenDoorsnede.Count != PolylijnenDoorsnedeVoorBovenkant.Count)
				{
					if (AantalDoorsneden > PolylijnenDoorsnedeVoorBovenkant.Count) AantalDoorsneden = PolylijnenDoorsnedeVoorBovenkant.Count;
				}
			}
			else if (PolylijnenDoorsnede != null)
			{
				AantalDoorsneden = PolylijnenDoorsnede.Count;
			}
			else if (PolylijnenDoorsnedeVoorBovenkant != null)
			{
				AantalDoorsneden = PolylijnenDoorsnedeVoorBovenkant.Count;
			}

			// Without edge correction the clipped pieces are discarded and one element is made
			// from the whole moved edges, unless clipping left nothing inside, in which case no
			// element is made.
			if (CorrigerenTegenRand == false)
			{
				if (AantalDoorsneden > 0)
				{
					PolylijnenDoorsnede = new DhGePolylijnen();
					PolylijnenDoorsnede.Add(OnderPolylijn);

					PolylijnenDoorsnedeVoorBovenkant = new DhGePolylijnen();
					PolylijnenDoorsnedeVoorBovenkant.Add(BovenPolylijn);

					AantalDoorsneden = 1;
				}
			}

			DhGeElementen Resultaat = new DhGeElementen(AantalDoorsneden);

			for (int Index = 0; Index < AantalDoorsneden; Index++)
			{
				// Bepaal de origine van het nieuwe element in de onderkant en de boven
				DhGe3DPiramide Element = new DhGe3DPiramide(this, AfbeeldInfo);
				// Each new element keeps a copy of the original, unmoved frame, so the
				// displacement ends up in its local corner coordinates.
				Element.mLokaalStelsel = new DhGeBasisVlakPlat(mLokaalStelsel);
				Element.mGespiegeld = mGespiegeld;

				// Doorsnijd de aanwezige lijnstukken met het basisvlak
				if (PolylijnenDoorsnede == null)
				{
					// An unclipped side uses its whole moved edge for every element, while the
					// other side may change per piece.
					Element.mPunt1Onder = mLokaalStelsel.TransformeerNaarLokaal(OnderPolylijn.GeefStartPunt());
					Element.mPunt2Onder = mLokaalStelsel.TransformeerNaarLokaal(OnderPolylijn.GeefEindPunt());
				}
				else
				{
					Element.mPunt1Onder = mLokaalStelsel.TransformeerNaarLokaal(PolylijnenDoorsnede[Index].GeefStartPunt());
					Element.mPunt2Onder = mLokaalStelsel.TransformeerNaarLokaal(PolylijnenDoorsnede[Index].GeefEindPunt());
				}
				if (PolylijnenDoorsnedeVoorBovenkant == null)
				{
					Element.mPunt1Boven = mLokaalStelsel.TransformeerNaarLokaal(BovenPolylijn.GeefStartPunt());
					Element.mPunt2Boven = mLokaalStelsel.TransformeerNaarLokaal(BovenPolylijn.GeefEindPunt());
				}
				else
				{
					Element.mPunt1Boven = mLokaalStelsel.TransformeerNaarLokaal(PolylijnenDoorsnedeVoorBovenkant[Index].GeefStartPunt());
					Element.mPunt2Boven = mLokaalStelsel.TransformeerNaarLokaal(PolylijnenDoorsnedeVoorBovenkant[Index].GeefEindPunt());
				}

				double OnderHoogte;
				double BovenHoogte;
				Element.HoogteInfo.GeefAfbeeldHoogte(out OnderHoogte, out BovenHoogte);
				Element.MaakVlakken(OnderHoogte, OnderHoogte + BovenHoogte);

				Resultaat.Add(Element);
			}

			return (Resultaat);
		}
		#endregion

		/// <summary>
		/// Clears the existing faces first, since this is called again each time corners or heights
		/// change.
		/// </summary>
		private void MaakVlakken(double OnderHoogte, double BovenHoogte)
		{
			Buitenkant.Oppervlakken.Clear();

			// The corners span an axis-aligned rectangle in local x and y: LD is (x1,y1), RD
			// (x2,y1), RO (x2,y2) and LO (x1,y2), with the top using its own corners the same way.
			DhGePunt LD = new DhGePunt(mPunt1Onder.x, mPunt1Onder.y, OnderHoogte);
			DhGePunt RD = new DhGePunt(mPunt2Onder.x, mPunt1Onder.y, OnderHoogte);
			DhGePunt RO = new DhGePunt(mPunt2Onder.x, mPunt2Onder.y, OnderHoogte);
			DhGePunt LO = new DhGePunt(mPunt1Onder.x, mPunt2Onder.y, OnderHoogte);
			DhGePunt LD2 = new DhGePunt(mPunt1Boven.x, mPunt1Boven.y, BovenHoogte);
			DhGePunt RD2 = new DhGePunt(mPunt2Boven.x, mPunt1Boven.y, BovenHoogte);
			DhGePunt RO2 = new DhGePunt(mPunt2Boven.x, mPunt2Boven.y, BovenHoogte);
			DhGePunt LO2 = new DhGePunt(mPunt1Boven.x, mPunt2Boven.y, BovenHoogte);

			// All eight points are moved to global coordinates before any face is built, so the
			// faces are stored globally.
			mLokaalStelsel.NaarGlobaal.Transformeer(LD);
			mLokaalStelsel.NaarGlobaal.Transformeer(RD);
			mLokaalStelsel.NaarGlobaal.Transformeer(RO);
			mLokaalStelsel.NaarGlobaal.Transformeer(LO);
			mLokaalStelsel.NaarGlobaal.Transformeer(LD2);
			mLokaalStelsel.NaarGlobaal.Transformeer(RD2);
			mLokaalStelsel.NaarGlobaal.Transformeer(RO2);
			mLokaalStelsel.NaarGlobaal.Transformeer(LO2);

			// Faces are built as bottom, the four sides, then top; any face that collapses is left
			// out rather than added empty.
			DhGeOppervlak Vlak = MaakVlak(LD, RD, RO, LO);
			if (Vlak != null) Buitenkant.Add(Vlak);

			Vlak = MaakVlak(LD, RD, RD2, LD2);
			if (Vlak != null) Buitenkant.Add(Vlak);

			Vlak = MaakVlak(RD, RO, RO2, RD2);
			if (Vlak != null) Buitenkant.Add(Vlak);

			Vlak = MaakVlak(RO, LO, LO2, RO2);
			if (Vlak != null) Buitenkant.Add(Vlak);

			Vlak = MaakVlak(LO, LD, LD2, LO2);
			if (Vlak != null) Buitenkant.Add(Vlak);

			Vlak = MaakVlak(LD2, RD2, RO2, LO2);
			if (Vlak != null) Buitenkant.Add(Vlak);
		}

		/// <summary>
		/// Skips a corner equal to the previous one, and the last corner also when it equals the
		/// first, then returns null if fewer than 3 remain. A bottom that is a line with y1 equal
		/// to y2 keeps only LD and RD, so that face is dropped; a side whose two top corners
		/// coincide becomes a triangle.
		/// </summary>
		private DhGeOppervlak MaakVlak(DhGePunt P1, DhGePunt P2, DhGePunt P3, DhGePunt P4)
		{
			DhGePunten PT = new DhGePunten();
			PT.Add(P1);
			if (!P1.Equals(P2)) PT.Add(P2);
			if (!P2.Equals(P3)) PT.Add(P3);
			if (!P3.Equals(P4) && !P4.Equals(P1)) PT.Add(P4);
			if (PT.Count >= 3)
			{
				DhGePolygoon PG = new DhGePolygoon(PT);
				PG.Sluit();
				return (new DhGeOppervlak(PG));
			}
			return null;
		}
	}
}
