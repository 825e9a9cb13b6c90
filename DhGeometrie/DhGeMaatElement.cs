using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace DhGeometrie
{
	/// <summary>
	/// Geeft klasse DhGeMaatElement.
	/// </summary>
	[Guid("74995097-16C3-4C49-A14D-BA6366A16F59")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGeMaatElement : DhGeElement, IDhGeometrie.IDhGeMaatElement, IDhGeometrie.IDhGeElement, IDhGeometrie.IDhGeObject, IDhGeometrie.IDhGeTekstOndersteunendElement
	{
		#region Data

		private DhGeBasisVlakPlat mBasisVlak;
		private DhGeMaatPunten mMaatPunten;
		private DhGeLijnStijl mMaatlijnStijl;
		private MaatlijnSymboolType mSymboolType;
		private DhGeTekstStijl mMaatTekstStijl;
		private string mPrefix;
		private string mPostfix;
		private DhGeHorizontaleUitlijning mHorizontaleUitlijning;
		private DhGeVerticaleUitlijning mVerticaleUitlijning;
		private DhGeLijnStijl mAanhaalStijl;
		private DhGeBoundingBox[] mBoundingBoxen;
		private DhGeOppervlakken[] mMaattekstOppervlakken;
		private DhGeBoundingBox[][] mMaattekstRechthoeken;

		#endregion Data

		#region Constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public DhGeMaatElement()
		{
			mBasisVlak = new DhGeBasisVlakPlat();
			mMaatPunten = new DhGeMaatPunten();
			mMaatlijnStijl = new DhGeLijnStijl();
			mSymboolType = MaatlijnSymboolType.Ruit;
			mMaatTekstStijl = new DhGeTekstStijl();
			mPrefix = "";
			mPostfix = "";
			mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
			mVerticaleUitlijning = DhGeVerticaleUitlijning.Op;
			mAanhaalStijl = new DhGeLijnStijl();
			WeergaveStatus = WeergaveStatusType.Informatief;
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public DhGeMaatElement(DhGeMaatElement Object) : base(Object)
		{
			mBasisVlak = (DhGeBasisVlakPlat)Object.mBasisVlak.Copy();
			mMaatPunten = (DhGeMaatPunten)Object.mMaatPunten.Copy();
			mMaatlijnStijl = (DhGeLijnStijl)Object.mMaatlijnStijl.Copy();
			mSymboolType = Object.mSymboolType;
			mMaatTekstStijl = (DhGeTekstStijl)Object.mMaatTekstStijl.Copy();
			mPrefix = Object.mPrefix;
			mPostfix = Object.mPostfix;
			mHorizontaleUitlijning = Object.mHorizontaleUitlijning;
			mVerticaleUitlijning = Object.mVerticaleUitlijning;
			mAanhaalStijl = (DhGeLijnStijl)Object.mAanhaalStijl.Copy();
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Constructor o.b.v. basis vlak.
		/// </summary>
		/// <param name="Basis"></param>
		public DhGeMaatElement(DhGeBasisVlakPlat Basis)
		{
			mBasisVlak = Basis;
			mMaatPunten = new DhGeMaatPunten();
			mMaatlijnStijl = new DhGeLijnStijl();
			mSymboolType = MaatlijnSymboolType.Ruit;
			mMaatTekstStijl = new DhGeTekstStijl();
			mPrefix = "";
			mPostfix = "";
			mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
			mVerticaleUitlijning = DhGeVerticaleUitlijning.Op;
			mAanhaalStijl = new DhGeLijnStijl();
			WeergaveStatus = WeergaveStatusType.Informatief;
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Geeft klasse DhGeMaatElement met oorsprong Punt en oriëntatie Richting + loodrecht
		/// daarop de Normaal
		/// </summary>
		public DhGeMaatElement(DhGePunt Punt, DhGeRichting Richting, DhGeRichting Normaal)
		{
			mBasisVlak = new DhGeBasisVlakPlat(Richting, Normaal.UitProduct(Richting), Punt);
			mMaatPunten = new DhGeMaatPunten();
			mMaatlijnStijl = new DhGeLijnStijl();
			mSymboolType = MaatlijnSymboolType.Ruit;
			mMaatTekstStijl = new DhGeTekstStijl();
			mPrefix = "";
			mPostfix = "";
			mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
			mVerticaleUitlijning = DhGeVerticaleUitlijning.Op;
			mAanhaalStijl = new DhGeLijnStijl();
			WeergaveStatus = WeergaveStatusType.Informatief;
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Geeft klasse DhGeMaatElement met maat van Van naar Tot met normaal Normaal
		/// </summary>
		public DhGeMaatElement(DhGePunt Van, DhGePunt Tot, DhGeRichting Normaal)
		{
			var MaatRichting = new DhGeRichting(Van, Tot);
			mBasisVlak = new DhGeBasisVlakPlat(MaatRichting, Normaal.UitProduct(MaatRichting), Van);
			mMaatPunten = new DhGeMaatPunten();
			var MP1 = new DhGeMaatPunt(Van);
			mMaatPunten.Add(MP1);
			var MP2 = new DhGeMaatPunt(Tot);
			mMaatPunten.Add(MP2);
			mMaatlijnStijl = new DhGeLijnStijl();
			mSymboolType = MaatlijnSymboolType.Ruit;
			mMaatTekstStijl = new DhGeTekstStijl();
			mPrefix = "";
			mPostfix = "";
			mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
			mVerticaleUitlijning = DhGeVerticaleUitlijning.Op;
			mAanhaalStijl = new DhGeLijnStijl();
			WeergaveStatus = WeergaveStatusType.Informatief;
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Geeft klasse DhGeMaatElement met schaalset.
		/// </summary>
		public DhGeMaatElement(DhGeSchaalSet ISchaalSet)
			: base(ISchaalSet)
		{
			mBasisVlak = new DhGeBasisVlakPlat();
			mMaatPunten = new DhGeMaatPunten();
			mMaatlijnStijl = new DhGeLijnStijl();
			mSymboolType = MaatlijnSymboolType.Ruit;
			mMaatTekstStijl = new DhGeTekstStijl();
			mPrefix = "";
			mPostfix = "";
			mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
			mVerticaleUitlijning = DhGeVerticaleUitlijning.Op;
			mAanhaalStijl = new DhGeLijnStijl();
			WeergaveStatus = WeergaveStatusType.Informatief;
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Geeft klasse DhGeMaatElement met element Element tbv. benutting in een plaatsingsmodel.
		/// Bij gebruik van deze constructor, dient deze functie unieke elementeninformatie te bezitten, zoals
		/// element id's.
		/// </summary>
		public DhGeMaatElement(DhGeElement Element, DhGeAfbeeldInfo AfbInfo)
			: base(Element, AfbInfo)
		{
			mBasisVlak = new DhGeBasisVlakPlat();
			mMaatPunten = new DhGeMaatPunten();
			mMaatlijnStijl = new DhGeLijnStijl();
			mSymboolType = MaatlijnSymboolType.Ruit;
			mMaatTekstStijl = new DhGeTekstStijl();
			mPrefix = "";
			mPostfix = "";
			mHorizontaleUitlijning = DhGeHorizontaleUitlijning.Midden;
			mVerticaleUitlijning = DhGeVerticaleUitlijning.Op;
			mAanhaalStijl = new DhGeLijnStijl();
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}

		/// <summary>
		/// Geeft klasse DhGeMaatElement tbv. benutting in een plaatsingsmodel o.b.v. element Element.
		/// Bij gebruik van deze constructor, dient deze functie unieke elementeninformatie te bezitten, zoals
		/// element id's.
		/// </summary>
		public DhGeMaatElement(DhGeMaatElement Element, DhGeAfbeeldInfo AfbInfo)
			: base(Element, AfbInfo)
		{
			mBasisVlak = new DhGeBasisVlakPlat();
			mMaatPunten = new DhGeMaatPunten();
			mMaatlijnStijl = Element.MaatlijnStijl;
			mSymboolType = Element.SymboolType;
			mMaatTekstStijl = Element.mMaatTekstStijl;
			mPrefix = Element.Prefix;
			mPostfix = Element.Postfix;
			mHorizontaleUitlijning = Element.HorizontaleUitlijning;
			mVerticaleUitlijning = Element.VerticaleUitlijning;
			mAanhaalStijl = Element.AanhaalStijl;
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
		}
		#endregion Constructors

		#region Properties

		public override string TypeNaam
		{
			get
			{
				return "Maat element";
			}
		}

		/// <summary>
		/// Geeft het basisvlak van het maatelement.
		/// </summary>
		public DhGeBasisVlakPlat BasisVlak { get { return mBasisVlak; } }

		/// <summary>
		/// Deze property geeft of zet de richting van de maatlijn.
		/// </summary>
		public DhGeRichting MaatRichting
		{
			get { return mBasisVlak.XAs; }
			set
			{
				mBasisVlak.XAs = value;
				// A new axis changes the sort key. The points are inserted again through Add, so
				// they stay ordered along the new direction.
				var OldMaatPunten = mMaatPunten;
				mMaatPunten = new DhGeMaatPunten();
				AddRange(OldMaatPunten);
				ClearCurrency();
			}
		}

		/// <summary>
		/// Deze property geeft of zet de normaalrichting van het vlak van de maatlijn.
		/// </summary>
		public DhGeRichting Normaal
		{
			get { return mBasisVlak.Normaal; }
			set
			{
				mBasisVlak.Normaal = value;
				// A new normal can change the x axis, so the points are sorted again in the same
				// way.
				var OldMaatPunten = mMaatPunten;
				mMaatPunten = new DhGeMaatPunten();
				AddRange(OldMaatPunten);
				ClearCurrency();
			}
		}

		/// <summary>
		/// Read-only property Count geeft het aantal maatpunten van de maatlijn.
		/// </summary>
		public int Count => mMaatPunten.Count;

		/// <summary>
		/// Deze property geeft of zet de lijnstijl van de maatlijn.
		/// </summary>
		public DhGeLijnStijl MaatlijnStijl { get { return mMaatlijnStijl; } set { mMaatlijnStijl = value; } }

		/// <summary>
		/// Deze property geeft of zet het type lijneindsymbool van de maatlijn.
		/// </summary>
		public MaatlijnSymboolType SymboolType { get { return mSymboolType; } set { mSymboolType = value; } }

		/// <summary>
		/// Get functie voor type lijneinde van de maatlijn.
		/// </summary>
		public int GeefSymboolType()
		{
			return (int)SymboolType;
		}

		/// <summary>
		/// Set functie voor type lijneinde van de maatlijn.
		/// </summary>
		public void ZetSymboolType(int Type)
		{
			SymboolType = (MaatlijnSymboolType)Type;
		}

		/// <summary>
		/// Deze property geeft of zet de horizontale uitlijning van de
		/// maattekst t.o.v. de maatpunten van het betreffende maatlijndeel.
		/// </summary>
		public DhGeHorizontaleUitlijning HorizontaleUitlijning
		{
			get { return mHorizontaleUitlijning; }
			set
			{
				// Only the values 0 to 2 are accepted, which are the three cases handled when the
				// text box is built.
				if ((int)value < 0 || (int)value > 2)
				{
					throw new LorsaLin.DhException("Ongeldige horizontale uitlijning");
				}
				mHorizontaleUitlijning = value;
				ClearCurrency();
			}
		}

		/// <summary>
		/// Deze property geeft of zet de verticale uitlijning van de
		/// maattekst t.o.v. de maatlijn.
		/// </summary>
		public DhGeVerticaleUitlijning VerticaleUitlijning
		{
			get { return mVerticaleUitlijning; }
			set
			{
				// Only the values 0 to 3 are accepted, which are the four cases handled when the
				// text box is built.
				if ((int)value < 0 || (int)value > 3)
				{
					throw new LorsaLin.DhException("Ongeldige verticale uitlijning");
				}
				mVerticaleUitlijning = value;
				ClearCurrency();
			}
		}

		/// <summary>
		/// Deze property geeft de TekstStijl van het DhGeMaatElement.
		/// </summary>
		public DhGeTekstStijl TekstStijl { get { return mMaatTekstStijl; } set { mMaatTekstStijl = value; ClearCurrency(); } }

		/// <summary>
		/// Geeft het aantal maatteksten, één minder dan het aantal maatpunten.
		/// Maatteksten worden gegeven door GeefMaatTekst.
		/// </summary>
		public int AantalTekstDelen { get { return this.Count - 1; } }

		/// <summary>
		/// Deze property geeft of zet het prefix van de maattekst. Het prefix mag niet meerregelig zijn.
		/// </summary>
		public string Prefix
		{
			get
			{
				return mPrefix;
			}
			set
			{
				// Null is stored as an empty string. A line break throws, because the text box is
				// measured as a single line.
				value = value ?? "";
				if (value.IndexOfAny(new char[] { '\n', '\r' }) != -1)
				{
					throw new LorsaLin.DhException("Prefix van maattekst mag niet meerregelig zijn");
				}
				mPrefix = value;
				ClearCurrency();
			}
		}

		/// <summary>
		/// Deze property geeft of zet het postfix van de maattekst. Het postfix mag niet meerregelig zijn.
		/// </summary>
		public string Postfix
		{
			get
			{
				return mPostfix;
			}
			set
			{
				// Null is stored as an empty string. A line break throws, because the text box is
				// measured as a single line.
				value = value ?? "";
				if (value.IndexOfAny(new char[] { '\n', '\r' }) != -1)
				{
					throw new LorsaLin.DhException("Postfix van maattekst mag niet meerregelig zijn");
				}
				mPostfix = value;
				ClearCurrency();
			}
		}

		/// <summary>
		/// Deze property geeft of zet de lijnstijl van de aanhaallijn.
		/// </summary>
		public DhGeLijnStijl AanhaalStijl { get { return mAanhaalStijl; } set { mAanhaalStijl = value; } }

		#endregion Properties

		#region Mementoesque Methods

		public override DhGeBoundingBox BoundingBox
		{
			get
			{
				return GeefBoundingBox(0);
			}
		}

		/// <summary>
		/// Maakt object aan en kopieert inhoud. Heeft overerving tot gevolg.
		/// </summary>
		public override object Copy()
		{
			return new DhGeMaatElement(this);
		}

		/// <summary>
		/// Test twee objecten op gelijkheid wat betreft tekeningaspecten.
		/// </summary>
		public override bool GeometrieEquals(DhGeObject GeometrieObject, LorsaLin.DhResultaten Verschillen)
		{
			// Controleer, in volgorde van weergave in Properties Window, niet geërfde variabelen
			if (!(GeometrieObject is DhGeMaatElement))
			{
				return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Elementtype", this), Verschillen);
			}

			var DhGeMaatElement = GeometrieObject as DhGeMaatElement;

			if (!mBasisVlak.GeometrieEquals(DhGeMaatElement.mBasisVlak, Verschillen) &&
				!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Basisvlak", this), Verschillen))
				return false;

			if (!mMaatPunten.GeometrieEquals(DhGeMaatElement.mMaatPunten, Verschillen) &&
				!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Maatpunten", this), Verschillen))
				return false;

			if (!mMaatlijnStijl.GeometrieEquals(DhGeMaatElement.mMaatlijnStijl, Verschillen) &&
				!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Maatlijn stijl ", this), Verschillen))
				return false;

			if (mHorizontaleUitlijning != DhGeMaatElement.mHorizontaleUitlijning
				&& !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Horizontale uitlijning", this), Verschillen))
				return false;

			if (mVerticaleUitlijning != DhGeMaatElement.mVerticaleUitlijning
				&& !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Verticale uitlijning", this), Verschillen))
				return false;

			if (mSymboolType != DhGeMaatElement.mSymboolType
				&& !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Symbool type", this), Verschillen))
				return false;

			if (mPrefix != DhGeMaatElement.mPrefix
				&& !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Prefix", this), Verschillen))
				return false;

			if (mPostfix != DhGeMaatElement.mPostfix
				&& !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Postfix", this), Verschillen))
				return false;

			if (!mMaatTekstStijl.GeometrieEquals(DhGeMaatElement.mMaatTekstStijl, Verschillen) &&
				!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Maat tekststijl", this), Verschillen))
				return false;

			if (!mAanhaalStijl.GeometrieEquals(DhGeMaatElement.mAanhaalStijl, Verschillen) &&
				!DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Aanhaalstijl", this), Verschillen))
				return false;

			return base.GeometrieEquals(GeometrieObject, Verschillen);
		}

		/// <inheritdoc/>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Writes version 8. Read must handle every version from 1 to 8, so a new field needs a
			// new version number and a matching branch in Read.
			int Versie = 8;
			Bestand.Write(Versie);

			mBasisVlak.Write(Bestand);
			mMaatPunten.Write(Bestand);
			mMaatlijnStijl.Write(Bestand);
			mMaatTekstStijl.Write(Bestand);
			int iHorizontaleUitlijning = (int)mHorizontaleUitlijning;
			Bestand.Write(iHorizontaleUitlijning);
			iHorizontaleUitlijning = (int)mVerticaleUitlijning;
			Bestand.Write(iHorizontaleUitlijning);
			mAanhaalStijl.Write(Bestand);
			// Nieuw in Versie 4
			int Type = (int)mSymboolType;
			Bestand.Write(Type);

			// Nieuw in Versie 5
			Bestand.Write(mPrefix);
			Bestand.Write(mPostfix);

			base.Write(Bestand);
		}

		/// <inheritdoc/>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			// The fields must be read in exactly the order Write writes them.
			if (Versie < 1 || Versie > 8)
			{
				throw new LorsaLin.DhException("Versienummer bij lezen van DhGeMaatElement onjuist");
			}

			if (Versie >= 1)
			{
				mBasisVlak.Read(Bestand);
				mMaatPunten.Read(Bestand);
				mMaatlijnStijl.Read(Bestand);
				mMaatTekstStijl.Read(Bestand);
				// Verwijderd in Versie 7 (niet gebruikte property)
				if (Versie < 7)
				{
					Bestand.ReadDouble(); // ArrowLength;
				}
				int iHorizontaleUitlijning = Bestand.ReadInt32();
				mHorizontaleUitlijning = (DhGeHorizontaleUitlijning)iHorizontaleUitlijning;
				iHorizontaleUitlijning = Bestand.ReadInt32();
				mVerticaleUitlijning = (DhGeVerticaleUitlijning)iHorizontaleUitlijning;
				mAanhaalStijl.Read(Bestand);
			}
			// Versions 2 to 7 stored AfbeeldInfo here. It must still be read to keep the stream
			// position right.
			if (Versie >= 2 && Versie <= 7)
			{
				// Verwijderd in Versie 8
				AfbeeldInfo.Read(Bestand);
			}

			// Nieuw in versie 4
			if (Versie >= 4)
			{
				int Type = Bestand.ReadInt32();
				mSymboolType = (MaatlijnSymboolType)Type;
			}
			else
			{
				mSymboolType = MaatlijnSymboolType.Ruit;
			}

			// Nieuw in versie 5
			if (Versie >= 5)
			{
				mPrefix = Bestand.ReadString();
				mPostfix = Bestand.ReadString();
			}
			else
			{
				mPrefix = "";
				mPostfix = "";
			}

			base.Read(Bestand);
			// Version 1 had no AfbeeldInfo of its own, so the one last read is used.
			if (Versie == 1)
			{
				AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
			}

			if (Versie < 3)
			{
				WeergaveStatus = WeergaveStatusType.Informatief;
			}
		}

		/// <summary>
		/// Dump de inhoud naar de debug stream
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhGeMaatElement");
			Console.Write("Basisvlak: ");
			mBasisVlak.Dump();
			Console.Write("Maat punten: ");
			mMaatPunten.Dump();
			Console.Write("Maatlijn stijl: ");
			mMaatlijnStijl.Dump();
			Console.Write("Type maatlijnbeeindigingssymbool: ");
			Console.WriteLine(mSymboolType.ToString());
			Console.Write("Maat tekst stijl: ");
			mMaatTekstStijl.Dump();
			Console.Write("Prefix: ");
			Console.WriteLine(mPrefix);
			Console.Write("Postfix: ");
			Console.WriteLine(mPostfix);
			Console.Write("Horizontale uitlijning: ");
			Console.WriteLine(mHorizontaleUitlijning.ToString());
			Console.Write("Verticale uitlijning: ");
			Console.WriteLine(mVerticaleUitlijning.ToString());
			Console.Write("Aanhaallijn stijl: ");
			mAanhaalStijl.Dump();
			base.Dump();
		}

		/// <inheritdoc/>
		public override void ClearCurrency()
		{
			mBoundingBoxen = null;
			mMaattekstOppervlakken = null;
			mMaattekstRechthoeken = null;
			base.ClearCurrency();
		}

		#endregion Mementoesque Methods

		#region General methods

		/// <summary>
		/// Deze public accessor geeft de maatpunten met de index Index.
		/// </summary>
		/// <param name="Index">Index van de op te vragen maatpunten.</param>
		public DhGeMaatPunt this[int Index]
		{
			get
			{
				return mMaatPunten[Index];
			}
			set
			{
				mMaatPunten[Index] = value;
			}
		}

		/// <summary>
		/// Deze method voegt een maatpunt toe aan de maatlijn; de maatpunten worden gesorteerd
		/// in oplopende volgorde langs de richting van de maatlijn.
		/// Het aantal punten moet groter dan of gelijk aan 2 zijn om een geldige tekening op te leveren.
		/// De functie retourneert de index van het toegevoegde punt.
		/// </summary>
		public int Add(DhGeMaatPunt MaatPunt)
		{
			// The position along the line is the dot product with the x axis. A point goes in
			// before the first point that lies strictly further along, so a point at an equal
			// position goes after the existing ones. The order of insertion is kept for ties.
			var MP = mBasisVlak.XAs.InProduct(MaatPunt.Punt);
			var i = 0;
			var Found = false;
			while (i < mMaatPunten.Count && !Found)
			{
				if (MP < mBasisVlak.XAs.InProduct(mMaatPunten[i].Punt))
				{
					Found = true;
				}
				else i++;
			}
			mMaatPunten.Insert(i, MaatPunt);
			ClearCurrency();
			return i;
		}

		/// <summary>
		/// Deze method voegt een maatpunt toe aan de maatlijn.
		/// Het aantal punten moet groter dan of gelijk aan 2 zijn om een geldige tekening op te leveren.
		/// De functie retourneert de index van het toegevoegde punt.
		/// </summary>
		public int Add(DhGePunt Punt)
		{
			var MaatPunt = new DhGeMaatPunt(Punt);
			return Add(MaatPunt);
		}

		/// <summary>
		/// Add voegt maatpunten toe via MaatPunt parameter. Maatpunten worden geordend.
		/// </summary>
		/// <param name="MaatPunten">Maat punten</param>
		public void AddRange(DhGeMaatPunten MaatPunten)
		{
			for (var i = 0; i < MaatPunten.Count; i++)
			{
				Add(MaatPunten[i]);
			}
		}

		/// <summary>
		/// Add voegt maatpunten toe via array van DhGePunt. Maatpunten worden geordend.
		/// </summary>
		/// <param name="Punten">Punten</param>
		public void AddRange(DhGePunten Punten)
		{
			for (var i = 0; i < Punten.Count; i++)
			{
				var MP = new DhGeMaatPunt(Punten[i]);
				Add(MP);
			}
		}

		/// <inheritdoc/>
		public override string BoomViewerInfo
		{
			get
			{
				var b = new StringBuilder();
				b.Append("Basisvlak: ");
				b.Append(mBasisVlak.BoomViewerInfo);
				b.AppendLine();
				b.Append("Maatpunten: ");
				b.Append(mMaatPunten.BoomViewerInfo);
				b.AppendLine();
				b.Append("Maatlijn stijl: ");
				b.Append(mMaatlijnStijl.BoomViewerInfo);
				b.AppendLine();
				b.Append("Type maatlijnbeeindigingssymbool: ");
				b.Append(mSymboolType);
				b.AppendLine();
				b.Append("Maattekst stijl: ");
				b.Append(mMaatTekstStijl.BoomViewerInfo);
				b.AppendLine();
				b.Append("Prefix: ");
				b.Append(mPrefix);
				b.AppendLine();
				b.Append("Postfix: ");
				b.Append(mPostfix);
				b.AppendLine();
				b.Append("Horizontale uitlijning: ");
				b.Append(mHorizontaleUitlijning);
				b.AppendLine();
				b.Append("Verticale uitlijning: ");
				b.Append(mVerticaleUitlijning);
				b.AppendLine();
				b.Append("Aanhaal stijl: ");
				b.Append(mAanhaalStijl.BoomViewerInfo);
				b.AppendLine();
				b.Append(base.BoomViewerInfo);
				return b.ToString();
			}
		}

		/// <inheritdoc/>
		public override void Transformeer(DhGeTransformatie Trans)
		{
			double sx = 1, sy = 1;
			mBasisVlak.Transformeer(Trans, ref sx, ref sy);
			mMaatPunten.Transformeer(Trans);
			ClearCurrency();
		}

		/// <inheritdoc/>
		public override DhGeElementen KapAf(DhGeBasisVlakPlat Vlak)
		{
			var Result = (DhGeMaatElement)Copy();
			var MaatPunten = Result.mMaatPunten;
			// Points are removed from back to front so the indices stay valid. A result with fewer
			// than 2 points is left out.
			for (var i = MaatPunten.Count - 1; i >= 0; i--)
			{
				if (Vlak.PuntInNormaalRichting(MaatPunten[i].Punt) == 1)
				{
					MaatPunten.RemoveAt(i);
				}
			}
			var Ret = new DhGeElementen();
			if (MaatPunten.Count >= 2) Ret.Add(Result);
			return Ret;
		}

		/// <inheritdoc/>
		public override DhGeElementen Projecteer(DhGeBasisVlakPlat Vlak)
		{
			var Ret = new DhGeElementen();
			// When the two planes are perpendicular the projection has no extent, so the result is
			// empty.
			if (DhGeRichting.IsLoodrecht(mBasisVlak.Normaal, Vlak.Normaal))
			{
				return Ret;
			}
			var Result = (DhGeMaatElement)Copy();
			var NieuweOorsprong = Vlak.Projecteer(Result.mBasisVlak.Oorsprong);
			// The new x axis is the projection of a point one unit along the old axis. The normal
			// follows from the target plane.
			var NieuweXAs = new DhGeRichting(NieuweOorsprong, Vlak.Projecteer(Result.mBasisVlak.Oorsprong + (DhGePunt)Result.mBasisVlak.XAs));
			var NieuweNormaal = DhGeRichting.UitProduct(Vlak.Normaal, NieuweXAs);
			Result.mBasisVlak = new DhGeBasisVlakPlat(NieuweXAs, NieuweNormaal, NieuweOorsprong);
			var MaatPunten = Result.mMaatPunten;
			for (var i = MaatPunten.Count - 1; i >= 0; i--)
			{
				var MP = MaatPunten[i];
				MP.Punt = Vlak.Projecteer(MP.Punt);
			}
			Ret.Add(Result);
			return Ret;
		}

		/// <inheritdoc/>
		public override void SnijEnSplits(DhGe0DElement AnderElement)
		{
		}

		/// <inheritdoc/>
		public override void SnijEnSplits(DhGe1DElement AnderElement)
		{
		}

		/// <inheritdoc/>
		public override void SnijEnSplits(DhGe2DElement AnderElement)
		{
		}

		/// <inheritdoc/>
		public override void SnijEnSplits(DhGe3DElement AnderElement)
		{
			throw new LorsaLin.DhException("Nog niet geïmplementeerd");
		}

		/// <inheritdoc/>
		public override void SnijEnSplits(DhGeMaatElement AnderElement)
		{
		}

		/// <inheritdoc/>
		public override void SnijEnSplits(DhGeTekstElement AnderElement)
		{
		}

		/// <inheritdoc/>
		public override DhGeElementen GeefVerschil(DhGe0DElement AfTeTrekken)
		{
			return new DhGeElementen(this);
		}

		/// <inheritdoc/>
		public override DhGeElementen GeefVerschil(DhGe1DElement AfTeTrekken)
		{
			return new DhGeElementen(this);
		}

		/// <inheritdoc/>
		public override DhGeElementen GeefVerschil(DhGe2DElement AfTeTrekken)
		{
			var Polylijn = new DhGePolylijn(GeefStartPunt(), GeefEindPunt());
			var Oppervlak = new DhGeOppervlak(AfTeTrekken.Oppervlak);
			Oppervlak.SnijEnSplits(Polylijn);
			var Result = Polylijn.GeefVerschil(Oppervlak);
			if (Result.Count != 1)
			{
				return new DhGeElementen();
			}
			// The element is kept only when the surface leaves the line whole. Any cut makes the
			// result empty.
			if (Math.Abs(Polylijn.Lengte() - Result[0].Lengte()) > DhGePunt.PuntTolerantie)
			{
				return new DhGeElementen();
			}
			return new DhGeElementen(this);
		}

		/// <inheritdoc/>
		public override DhGeElementen GeefVerschil(DhGe3DElement AfTeTrekken)
		{
			throw new LorsaLin.DhException("Nog niet geïmplementeerd");
		}

		/// <inheritdoc/>
		public override DhGeElementen GeefVerschil(DhGeMaatElement AfTeTrekken)
		{
			return new DhGeElementen(this);
		}

		/// <inheritdoc/>
		public override DhGeElementen GeefVerschil(DhGeTekstElement AfTeTrekken)
		{
			return new DhGeElementen(this);
		}

		/// <inheritdoc/>
		public override DhGeBoundingBox GeefBoundingBox(int Schaal)
		{
			// The scale must be within 0 and MaxAntal-1, because it indexes the caches.
			if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
			{
				throw new LorsaLin.DhException("Schaal buiten bereik");
			}
			BepaalBounds(Schaal);
			return new DhGeBoundingBox(mBoundingBoxen[Schaal]);
		}

		/// <inheritdoc/>
		public override bool OverlaptBox(DhGeBoundingBox Box)
		{
			return OverlaptBox(Box, 0);
		}

		/// <inheritdoc/>
		public override bool OverlaptBox(DhGeBoundingBox Box, int Schaal)
		{
			if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
			{
				throw new LorsaLin.DhException("Schaal buiten bereik");
			}
			BepaalBounds(Schaal);

			// The cheap box test comes first. After it come the line, the points, the extension
			// lines and the text outlines.
			if (!mBoundingBoxen[Schaal].Overlapt(Box))
			{
				return false;
			}

			// Controleer de lijn tussen eerste en laatste maatpunt.
			{
				var Result = new DhGePolylijn(GeefStartPunt(), GeefEindPunt());
				if (Result.OverlaptBox(Box))
				{
					return true;
				}
			}

			var Base = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs);
			for (int i = 0; i < mMaatPunten.Count; i++)
			{
				if (Box.PuntIn(mMaatPunten[i].Punt))
				{
					return true;
				}
				if (mMaatPunten[i].AanhaalLijn)
				{
					var Proj = Base.Projecteer(mMaatPunten[i].Punt);
					var Result = new DhGePolylijn(mMaatPunten[i].Punt, Proj);
					if (Result.OverlaptBox(Box))
					{
						return true;
					}
				}
			}

			for (int i = 0; i < mMaattekstOppervlakken[Schaal].Count; i++)
			{
				if (mMaattekstOppervlakken[Schaal][i].OverlaptBox(Box))
				{
					return true;
				}
			}

			return false;
		}

		/// <inheritdoc/>
		public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			// The copy constructor used here starts with empty points and a default plane. Both
			// are filled below after stretching.
			var Result = new DhGeMaatElement(this, AfbeeldInfo);
			Result.mMaatTekstStijl = (DhGeTekstStijl)mMaatTekstStijl.Copy();
			Result.mMaatlijnStijl = (DhGeLijnStijl)mMaatlijnStijl.Copy();
			Result.mSymboolType = mSymboolType;
			Result.mHorizontaleUitlijning = mHorizontaleUitlijning;
			Result.mVerticaleUitlijning = mVerticaleUitlijning;
			Result.mAanhaalStijl = (DhGeLijnStijl)mAanhaalStijl.Copy();

			// Bepaal boundingbox van alle eigenschassen
			var Box = new DhGeBoundingBox(new DhGePunt());
			for (int i = 0; i < mMaatPunten.Count; i++)
			{
				// Transformeer maatpunten naar lokaal xy-stelsel
				DhGePunt LP = mBasisVlak.TransformeerNaarLokaal(mMaatPunten[i].Punt);
				Box.Verenig(LP);
			}

			// Rekken van het basisvlak
			Result.mBasisVlak = (DhGeBasisVlakPlat)mBasisVlak.Parametriseer(Motor, Box);
			// The origin is stretched on its own, after the plane is stretched within the box.
			Result.mBasisVlak.Oorsprong = Motor.RekPunt(mBasisVlak.Oorsprong);

			// Rekken van de punten
			for (int i = 0; i < mMaatPunten.Count; i++)
			{
				var MP = mMaatPunten[i].Parametriseer(Motor);
				Result.mMaatPunten.Add(MP);
			}

			#region 2DParametriseerHoogteInfo

			// Hoogte
			if (Result.HoogteInfo != null)
			{
				Result.HoogteInfo.Parametriseer(mBasisVlak.Oorsprong, mBasisVlak.Normaal, Motor);
			}

			#endregion 2DParametriseerHoogteInfo

			return Result;
		}

		public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
		{
			var Result = new DhGeMaatElement(this, AfbeeldInfo);
			Result.mMaatTekstStijl = (DhGeTekstStijl)mMaatTekstStijl.Copy();
			Result.mMaatlijnStijl = (DhGeLijnStijl)mMaatlijnStijl.Copy();
			Result.mSymboolType = mSymboolType;
			Result.mHorizontaleUitlijning = mHorizontaleUitlijning;
			Result.mVerticaleUitlijning = mVerticaleUitlijning;
			Result.mAanhaalStijl = (DhGeLijnStijl)mAanhaalStijl.Copy();

			// Bepaal boundingbox van alle eigenschassen
			var Box = new DhGeBoundingBox(new DhGePunt());
			for (int i = 0; i < mMaatPunten.Count; i++)
			{
				// Transformeer maatpunten naar lokaal xy-stelsel
				DhGePunt LP = mBasisVlak.TransformeerNaarLokaal(mMaatPunten[i].Punt);
				Box.Verenig(LP);
			}

			// Rekken van het basisvlak
			Result.mBasisVlak = mBasisVlak.Parametriseer(Motor, Box) as DhGeBasisVlakPlat;
			Result.mBasisVlak.Oorsprong = Motor.RekPunt(mBasisVlak.Oorsprong);
			// Rekken van de punten
			for (int i = 0; i < mMaatPunten.Count; i++)
			{
				var MP = mMaatPunten[i].Parametriseer(Motor);
				Result.mMaatPunten.Add(MP);
			}

			return Result;
		}

		/// <summary>
		/// GeefStartPunt geeft het begin punt van de maatlijn: de projectie van het eerste maatpunt
		/// op de maatlijn.
		/// </summary>
		/// <returns>DhGePunt</returns>
		public DhGePunt GeefStartPunt()
		{
			DhGePunt LP1;
			// At least one point is needed.
			if (mMaatPunten.Count < 1)
			{
				throw new LorsaLin.DhException("Maatlijn heeft geen maatpunten");
			}
			var Base = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs);
			LP1 = Base.Projecteer(mMaatPunten[0].Punt);
			return LP1;
		}

		/// <summary>
		/// GeefEindPunt geeft het eind punt van de maatlijn: de projectie van het laatste maatpunt
		/// op de maatlijn.
		/// </summary>
		/// <returns>DhGePunt</returns>
		public DhGePunt GeefEindPunt()
		{
			DhGePunt LP;
			// At least two points are needed, so the line has a length.
			if (mMaatPunten.Count < 2)
			{
				throw new LorsaLin.DhException("Maatlijn heeft te weinig maatpunten");
			}
			var Base = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs);
			LP = Base.Projecteer(mMaatPunten.Last.Punt);
			return LP;
		}

		/// <summary>
		/// GeefPunt geeft van alle punten die horen bij de maatlijn het punt met de index Index.
		/// </summary>
		/// <returns>DhGePunt</returns>
		public DhGePunt GeefPunt(int Index)
		{
			var Base = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs);
			var LP = Base.Projecteer(mMaatPunten[Index].Punt);
			return LP;
		}

		/// <summary>
		/// Deze  functie geeft de maattekst tussen de twee DhGeMaatPunten met gegeven index.
		/// Zonder eigen tekst van het maatpunt wordt de afgeronde afstand gebruikt.
		/// De string bevat het prefix en postfix.
		/// </summary>
		public string GeefMaatTekst(int Index)
		{
			var MT = mMaatPunten[Index].Tekst;
			if (string.IsNullOrEmpty(MT))
			{
				var lineSegment = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs);
				var Punt1 = lineSegment.Projecteer(mMaatPunten[Index].Punt);
				var Punt2 = lineSegment.Projecteer(mMaatPunten[Index + 1].Punt);
				// The distance between the projected points is rounded to a whole number by
				// Convert.ToInt32, which rounds halves to even. For example, 1234.5 becomes
				// "1234".
				MT = Convert.ToInt32(Punt1.Afstand(Punt2)).ToString();
			}
			if (!string.IsNullOrEmpty(mPrefix))
			{
				MT = mPrefix + MT;
			}
			if (!string.IsNullOrEmpty(mPostfix))
			{
				MT += mPostfix;
			}
			return MT;
		}

		/// <summary>
		/// Geeft de aanhaallijn, of null als deze ontbreekt.
		/// In het geval niet null wordt teruggegeven, gaat de aanhaallijn van de maatlijn naar het
		/// maatpunt.
		/// </summary>
		public DhGeLijnSegment GeefAanhaalLijn(int Index)
		{
			if (mMaatPunten[Index].AanhaalLijn)
			{
				var Proj = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs).Projecteer(mMaatPunten[Index].Punt);
				// When the point already lies on the line, no zero-length extension line is
				// returned.
				if (Proj.Equals(mMaatPunten[Index].Punt))
				{
					return null;
				}

				return new DhGeLijnSegment(Proj, mMaatPunten[Index].Punt);
			}
			return null;
		}

		/// <summary>
		/// Geeft de te tonen maattekst tussen MaatIndex en het daaropvolgende maatpunt.
		/// </summary>
		public string GeefTekstDeel(int MaatIndex)
		{
			// Valid indices are 0 to Count-2. Anything outside returns null instead of throwing.
			if (MaatIndex < 0 || MaatIndex >= mMaatPunten.Count - 1)
			{
				return null;
			}

			return GeefMaatTekst(MaatIndex);
		}
		/// <summary>
		/// Geeft de omtrek van de te tonen maattekst met index MaatIndex in vlak van maatlijn met normaal in kijkrichting.
		/// Functie geeft null bij een ongeldige index.
		/// </summary>
		public DhGeOppervlak GeefTekstDeelOmtrek(int MaatIndex, int Schaal)
		{
			if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
			{
				throw new LorsaLin.DhException("Schaal buiten bereik");
			}

			if (MaatIndex < 0 || MaatIndex >= mMaatPunten.Count - 1)
			{
				return null;
			}

			BepaalBounds(Schaal);
			// A copy is returned so the cache cannot be changed from outside.
			return mMaattekstOppervlakken[Schaal][MaatIndex].Copy() as DhGeOppervlak;
		}

		/// <summary>
		/// Calculeert rechthoek waar maattekst in past.
		/// </summary>
		public DhGeBoundingBox GeefTekstDeelBox(int MaatIndex, int Schaal)
		{
			if (Schaal < 0 || Schaal >= DhGeSchaalSet.MaxAantal)
			{
				throw new LorsaLin.DhException("Schaal buiten bereik");
			}

			if (MaatIndex < 0 || MaatIndex >= mMaatPunten.Count - 1)
			{
				return null;
			}

			BepaalBounds(Schaal);
			return mMaattekstRechthoeken[Schaal][MaatIndex].Copy() as DhGeBoundingBox;
		}

		/// <summary>
		/// GeefTekstRichting geeft de richting van de maattekst, d.w.z. de XAs van het basisvlak
		/// van de omtrek van de eerste maattekst.
		/// </summary>
		public DhGeRichting GeefTekstRichting()
		{
			// This uses the first text at scale 0, so it needs at least 2 points, otherwise the
			// omtrek is null.
			return new DhGeRichting(((DhGeBasisVlakPlat)this.GeefTekstDeelOmtrek(0, 0).BasisVlak).XAs);
		}

		/// <summary>
		/// GeefSymboolRichting geeft in het Maatvlak de richting van het symbool. Deze is afhankelijk 
		/// van de XAs en de draairichting van het Basisvlak van het maatelement. 
		/// </summary>
		public DhGeRichting GeefSymboolRichting()
		{
			var Look = new DhGeRichting(mBasisVlak.XAs);
			// On a mirrored plane the symbol direction is reversed.
			if (!mBasisVlak.IsRechtsDraaiend)
			{
				Look *= -1;
			}
			return Look;
		}

		/// <inheritdoc/>
		public override DhGePunt GeefOorsprong()
		{
			return mBasisVlak.Oorsprong;
		}

		/// <inheritdoc/>
		public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
		{
			return false;
		}

		#endregion General methods

		#region Internal methods

		/// <summary>
		/// Update interne data wanneer nodig om, in dit geval, van de maatlijn, te kunnen tonen m.b.v. OverlaptBox:
		/// (a) Bounding box
		/// (b) Omtrek maattekst
		/// (c) Rechthoek die eenvoudigweg maattekst omvat
		/// Schaal: De schaal
		/// </summary>
		private void BepaalBounds(int Schaal)
		{
			// The three caches are built together and per scale, so they are only valid together.
			// ClearCurrency clears all three, and it must be called after any change to points,
			// plane or text.
			if (mBoundingBoxen == null)
			{
				mBoundingBoxen = new DhGeBoundingBox[DhGeSchaalSet.MaxAantal];
				mMaattekstOppervlakken = new DhGeOppervlakken[DhGeSchaalSet.MaxAantal];
				mMaattekstRechthoeken = new DhGeBoundingBox[DhGeSchaalSet.MaxAantal][];
			}

			if (mBoundingBoxen[Schaal] == null)
			{
				// There is one text per pair of neighbouring points, so n is the point count minus
				// 1. With fewer than 2 points n is 0 or less, no text is built and the array
				// length is clamped to 0.
				int n = mMaatPunten.Count - 1;

				// Ontwerp tekstoppervlakken
				mMaattekstOppervlakken[Schaal] = new DhGeOppervlakken();
				mMaattekstRechthoeken[Schaal] = new DhGeBoundingBox[Math.Max(n, 0)];

				DhGePunt LinksBoven = null, RechtsOnder = null;
				var Bounds = new DhGeBoundingBox();
				// The font is made once for all texts of this scale and is disposed of afterwards.
				using (Font TekstFont = mMaatTekstStijl.GeefFont())
				{
					for (int i = 0; i < n; i++)
					{
						DhGeOppervlak Opp = BepaalMaattekstRechthoek(Schaal, i, TekstFont, out LinksBoven, out RechtsOnder);
						mMaattekstOppervlakken[Schaal].Add(Opp);
						DhGeBoundingBox R = new DhGeBoundingBox(LinksBoven);
						R.Verenig(RechtsOnder);
						mMaattekstRechthoeken[Schaal][i] = R;
						Bounds.Verenig(Opp.BoundingBox);
					}
				}

				// The bounds include both the measure points and their projections on the line, so
				// extension lines fall inside the box.
				var Base = new DhGeLijnSegment(mBasisVlak.Oorsprong, mBasisVlak.XAs);
				for (int i = 0; i < mMaatPunten.Count; i++)
				{
					DhGePunt Proj = Base.Projecteer(mMaatPunten[i].Punt);
					Bounds.Verenig(Proj);
					Bounds.Verenig(mMaatPunten[i].Punt);
				}
				mBoundingBoxen[Schaal] = Bounds;
			}
		}

		/// <summary>
		/// Calculeert rechthoek in de schaal attribuut waar maattekst in past (met dezelfde afmetingen van model, dus niet afgestemd op tekenvlak).
		/// De linkerbovenhoek van de rechthoek wordt in LinksBoven geretourneerd, de rechteronderhoek in RechtsOnder.
		/// Beide punten liggen op hetzelfde vlak als het maatelement, i.e., de normaal is identiek.
		/// </summary>
		private DhGeOppervlak BepaalMaattekstRechthoek(int Schaal, int MaatIndex, Font TekstFont, out DhGePunt LinksBoven, out DhGePunt RechtsOnder)
		{
			string MT;
			double Ratio;
			MT = GeefMaatTekst(MaatIndex);

			if (!string.IsNullOrEmpty(MT))
			{
				using (var TekstBox = new Bitmap(1, 1))
				{
					var TekstMaker = Graphics.FromImage(TekstBox);
					var TekstFormat = new StringFormat(StringFormat.GenericTypographic);
					TekstFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					// Trailing spaces are measured so a prefix or postfix ending in a space widens
					// the box. Only the width-to-height ratio is kept, so the font size used for
					// measuring does not matter.
					SizeF TekstSize = TekstMaker.MeasureString(MT, TekstFont, int.MaxValue, TekstFormat);
					Ratio = TekstSize.Width / TekstSize.Height;
				}
			}
			else
			{
				Ratio = 0;
			}

			double RecH;   // Hoogte
			double RecB;   // Breedte
			double DyOffs; // Offset in Y t.o.v. de maatlijn
			double doSchaal = DhGeSchaalSet.GeefSchaal(Schaal);

			RecH = mMaatTekstStijl.GeefHoogteInMm(Schaal);
			// The text box width follows the measured ratio at the scale's text height. For
			// example, a ratio of 3.2 at a height of 2.5 mm gives a width of 8 mm.
			RecB = Ratio * RecH;
			// Minimum breedte reduceert optische zelfsnijding van schuine lijnen.
			RecB = Math.Max(RecB, 1);

			// With an absolute text height the model height is the height in mm times the scale
			// factor.
			double TekstHoogte = mMaatTekstStijl.HoogteInMm;
			if (mMaatTekstStijl.HoogteAbsoluut)
			{
				TekstHoogte *= doSchaal;
			}

			// A plane that is not right-handed is mirrored, so the text may have to be turned
			// round to stay readable.
			bool OmDraaien = !mBasisVlak.IsRechtsDraaiend;
			// This is a new plane with the same normal, origin and x axis. It is built separately
			// so that turning it round never changes mBasisVlak.
			var BasisVlak = new DhGeBasisVlakPlat(mBasisVlak.Normaal, mBasisVlak.Oorsprong);
			BasisVlak.XAs = mBasisVlak.XAs;
			bool Omdraai = false, Vierkwart = false;
			// Turning the text only happens when the parent is a 2D model. Anywhere else the text
			// keeps the direction of the dimension line.
			if (Parent is DhGe2DModel)
			{
				if (mMaatTekstStijl.OnderstebovenMag)
				{
					var Draai = OmDraaien;
					Omdraai = Draai;
				}
				else
				{
					// The angle of the dimension line is normalised and divided by pi, so half a
					// turn gives 1.0. Text is turned round when the value lies between 3/4 and
					// 7/4, that is when it would otherwise read upside down. On a mirrored plane
					// the lower bound 3/4 is included, otherwise it is not.
					var TekstHoek = DhGeRichting.NormaliseerHoek(mBasisVlak.XAs.HoekX(), 0) / Math.PI;
					if (((OmDraaien == true) && (TekstHoek >= (3.0 / 4.0))) || ((OmDraaien == false) && (TekstHoek > (3.0 / 4.0))))
					{
						if (TekstHoek <= (7.0 / 4.0))
						{
							Omdraai = true;
							Vierkwart = true;
						}
					}
					// Omdraai speelt bij gespiegeld ook nog eens mee!
					if (OmDraaien)
						Vierkwart = !Vierkwart;
				}
			}

			// DyOffs is first a fraction of the text height and is scaled by RecH below. Op and
			// Onder both use 1.0, In uses 0.5 and Boven uses 0. Any other value throws.
			DyOffs = 0;
			switch (mVerticaleUitlijning)
			{
				case DhGeVerticaleUitlijning.In:
					DyOffs = 1.0 / 2.0;
					break;
				case DhGeVerticaleUitlijning.Op:
					DyOffs = 1.0;
					break;
				case DhGeVerticaleUitlijning.Onder:
					DyOffs = 1.0;
					break;
				case DhGeVerticaleUitlijning.Boven:
					break;
				default:
					throw new LorsaLin.DhException("Onbekende verticale uitlijning");
			}
			DyOffs *= RecH;
			DyOffs += mMaatTekstStijl.GeefYOffset(mVerticaleUitlijning, Schaal);
			// There is a gap between the line and the text of 1/20 of the text height, or 17/60
			// when the text is turned. For example, a text height of 3 gives 0.15 or 0.85.
			if (!Vierkwart)
			{
				DyOffs += TekstHoogte * (1.0 / 20.0);
			}
			else
			{
				DyOffs += TekstHoogte * (17.0 / 60.0);
			}

			var PosVan = mBasisVlak.TransformeerNaarLokaal(GeefPunt(MaatIndex));
			var PosTot = mBasisVlak.TransformeerNaarLokaal(GeefPunt(MaatIndex + 1));
			var PosOrigin = default(DhGePunt);
			var Verschuiving = 0.0;
			// Verschuiving is the shift along the line as a fraction of the box width. Links uses 0,
			// Midden uses -1/2 and Rechts uses -1, so the box starts at, is centred on, or ends at
			// the anchor point.
			switch (mHorizontaleUitlijning)
			{
				case DhGeHorizontaleUitlijning.Links:
					PosOrigin = PosVan;
					break;
				case DhGeHorizontaleUitlijning.Midden:
					PosOrigin = 0.5 * (PosVan + PosTot);
					Verschuiving = -1.0 / 2.0;
					break;
				case DhGeHorizontaleUitlijning.Rechts:
					PosOrigin = PosTot;
					Verschuiving = -1;
					break;
				default:
					throw new LorsaLin.DhException("Onbekende horizontale uitlijning");
			}

			Verschuiving *= RecB;

			LinksBoven = new DhGePunt(0, 0, 0);
			RechtsOnder = new DhGePunt(RecB, -RecH, 0);

			var basisVlakTekst = new DhGeRichting(PosOrigin) + new DhGeRichting(Verschuiving, DyOffs, 0);
			LinksBoven = LinksBoven + (DhGePunt)basisVlakTekst;
			RechtsOnder = RechtsOnder + (DhGePunt)basisVlakTekst;
			// Turning reverses the x axis of the text plane, so the x values are negated and
			// swapped to keep LinksBoven on the left of RechtsOnder.
			if (Omdraai)
			{
				BasisVlak.XAs = -BasisVlak.XAs;
				double Temp = LinksBoven.x;
				LinksBoven.x = -RechtsOnder.x;
				RechtsOnder.x = -Temp;
			}

			var Rec = new DhGePolygoon();
			Rec.AddLijn(new DhGePunt(LinksBoven), new DhGePunt(RechtsOnder.x, LinksBoven.y, 0));
			Rec.AddLijn(new DhGePunt(RechtsOnder));
			Rec.AddLijn(new DhGePunt(LinksBoven.x, RechtsOnder.y, 0));
			Rec.Sluit();
			return new DhGeOppervlak(BasisVlak, Rec);
		}

		#endregion Internal methods
	}
}
