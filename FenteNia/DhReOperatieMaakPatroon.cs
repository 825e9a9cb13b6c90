/*
 * Builds a pattern bitmap as one step of a recipe. It fills a canvas of a given pixel size with a
 * background image or colour, then places fill images, or a plain fill colour, at the positions,
 * sizes and angles listed in a size series. It adds shadows, can produce a matching height map,
 * and saves the result as PNG in the session's temporary folder. Every parameter is held as a
 * string, either a variable name or an expression, and is resolved only when VoerUit runs against
 * the runtime variables. The parameters also travel through a text form (read by the reader
 * constructor, written by Write(TextWriter)) and through versioned binary and XML forms. During
 * VoerUit, BepaalBitmap chooses a bitmap per tile, VoegBitmapToe draws it, and MaakSchaduw draws
 * the shadows.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Drawing.Imaging;
using LorsaLin;
using DhDocument;
using DhObject;
using TorleVel;
using DhAfbeeldstijl;

namespace FenteNia
{
	/// <summary>
	/// Klasse met DhReOperatieMaakPatroon operatie parameters
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieMaakPatroon : DhReOperatie
	{
		/// <summary>
		/// Used as the XML element name in XmlWrite and passed to every DhXml read call, so XML
		/// written under this name can only be read back while the constant is unchanged.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReOperatieMaakPatroon";

		/// <summary>
		/// VullingAfbeeldingen, VullingBumpMaps, AchtergrondAfbeelding, MaatReeks and
		/// ResultaatAfbeelding hold variable names that VoerUit looks up. The colour, size,
		/// PixelsPerMm, shadow, file name and DPI fields hold expressions that a DhReEval evaluates
		/// at run time.
		/// </summary>
		private string mVullingAfbeeldingen;
		private string mVullingBumpMaps;
		private string mVullingKleurR;
		private string mVullingKleurG;
		private string mVullingKleurB;
		private string mAchtergrondAfbeelding;
		private string mAchtergrondKleurR;
		private string mAchtergrondKleurG;
		private string mAchtergrondKleurB;
		/// <summary>
		/// Names a variable that must hold an ArrayList in groups of five values per tile: x and y
		/// in millimetres, width and height in millimetres, and a rotation angle in degrees.
		/// </summary>
		private string mMaatReeks;
		private string mResultaatBreedteInPx;
		private string mResultaatHoogteInPx;
		private string mPixelsPerMm;
		/// <summary>
		/// Shadow offsets, used as pixel distances without PixelsPerMm scaling; empty means 0 and
		/// negative values are allowed. The text form writes both as one "Schaduw: X,Y" parameter.
		/// </summary>
		private string mSchaduwX;
		private string mSchaduwY;
		/// <summary>
		/// When true, MaakSchaduw builds the shadow from many small steps between start and end
		/// offset instead of one draw at the end offset.
		/// </summary>
		private bool mGeleidelijkeSchaduw;
		/// <summary>
		/// When true, BepaalBitmap prefers tiles not yet marked ReedsGebruikt and clears the marks
		/// once every fitting tile has been used.
		/// </summary>
		private bool mEvenredigGebruikAfbeeldingen;
		/// <summary>
		/// Expression for the output file name. When it is empty or whitespace, VoerUit generates a
		/// random name.
		/// </summary>
		private string mResultaatBestandsnaam;
		private string mResultaatAfbeelding;
		/// <summary>
		/// Defaults to true in every constructor, in old binary and XML versions and in text
		/// without the parameter. In that mode tiles crossing an edge are repeated on the opposite
		/// side. Bump maps from VullingBumpMaps are then ignored, and the height map is derived
		/// from the shadow instead.
		/// </summary>
		private bool mWrapAround;
		/// <summary>
		/// Expression for the resolution stored in the saved PNG. When it is empty, VoerUit uses
		/// 96.
		/// </summary>
		private string mAantalDPI;
		
		/// <summary>
		/// All string parameters start empty. The defaults for WrapAround, GeleidelijkeSchaduw and
		/// EvenredigGebruikAfbeeldingen match the values that Read, XmlRead and the text parser
		/// fall back to.
		/// </summary>
		public DhReOperatieMaakPatroon()
		{
			mVullingAfbeeldingen = "";
			mVullingBumpMaps = "";
			mVullingKleurR = "";
			mVullingKleurG = "";
			mVullingKleurB = "";
			mAchtergrondAfbeelding = "";
			mAchtergrondKleurR = "";
			mAchtergrondKleurG = "";
			mAchtergrondKleurB = "";
			mMaatReeks = "";
			mResultaatBreedteInPx = "";
			mResultaatHoogteInPx = "";
			mPixelsPerMm = "";
			mSchaduwX = "";
			mSchaduwY = "";
			mResultaatBestandsnaam = "";
			mResultaatAfbeelding = "";
			mWrapAround = true;
			mGeleidelijkeSchaduw = false;
			mEvenredigGebruikAfbeeldingen = false;
			mAantalDPI = "";
		}
		
		public DhReOperatieMaakPatroon(Guid ObjectId) : base (ObjectId)
		{
			mVullingAfbeeldingen = "";
			mVullingBumpMaps = "";
			mVullingKleurR = "";
			mVullingKleurG = "";
			mVullingKleurB = "";
			mAchtergrondAfbeelding = "";
			mAchtergrondKleurR = "";
			mAchtergrondKleurG = "";
			mAchtergrondKleurB = "";
			mMaatReeks = "";
			mResultaatBreedteInPx = "";
			mResultaatHoogteInPx = "";
			mPixelsPerMm = "";
			mSchaduwX = "";
			mSchaduwY = "";
			mResultaatBestandsnaam = "";
			mResultaatAfbeelding = "";
			mWrapAround = true;
			mGeleidelijkeSchaduw = false;
			mEvenredigGebruikAfbeeldingen = false;
			mAantalDPI = "";
		}

		/// <summary>
		/// Copies every parameter of this class and leaves the inherited part to the base copy
		/// constructor; Copy() relies on this.
		/// </summary>
		public DhReOperatieMaakPatroon(DhReOperatieMaakPatroon Object) : base (Object)
		{
			mVullingAfbeeldingen = Object.mVullingAfbeeldingen;
			mVullingBumpMaps = Object.mVullingBumpMaps;
			mVullingKleurR = Object.mVullingKleurR;
			mVullingKleurG = Object.mVullingKleurG;
			mVullingKleurB = Object.mVullingKleurB;
			mAchtergrondAfbeelding = Object.mAchtergrondAfbeelding;
			mAchtergrondKleurR = Object.mAchtergrondKleurR;
			mAchtergrondKleurG = Object.mAchtergrondKleurG;
			mAchtergrondKleurB = Object.mAchtergrondKleurB;
			mMaatReeks = Object.mMaatReeks;
			mResultaatBreedteInPx = Object.mResultaatBreedteInPx;
			mResultaatHoogteInPx = Object.mResultaatHoogteInPx;
			mPixelsPerMm = Object.mPixelsPerMm;
			mSchaduwX = Object.mSchaduwX;
			mSchaduwY = Object.mSchaduwY;
			mResultaatBestandsnaam = Object.mResultaatBestandsnaam;
			mResultaatAfbeelding = Object.mResultaatAfbeelding;
			mWrapAround = Object.mWrapAround;
			mGeleidelijkeSchaduw = Object.mGeleidelijkeSchaduw;
			mEvenredigGebruikAfbeeldingen = Object.mEvenredigGebruikAfbeeldingen;
			mAantalDPI = Object.mAantalDPI;
		}

		/// <summary>
		/// Used by ContextCopy to turn the base class's context copy into an instance of this
		/// class. The ObjectId and inherited state come from that copy, and the parameters start at
		/// their defaults until the caller's object initializer overwrites them.
		/// </summary>
		private DhReOperatieMaakPatroon(DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			// This calls the base implementation directly. The override in this class throws for
			// anything that is not a DhReOperatieMaakPatroon, and Operatie here is only a
			// DhReOperatie.
			base.ContextReplace(Operatie);
			mVullingAfbeeldingen = "";
			mVullingBumpMaps = "";
			mVullingKleurR = "";
			mVullingKleurG = "";
			mVullingKleurB = "";
			mAchtergrondAfbeelding = "";
			mAchtergrondKleurR = "";
			mAchtergrondKleurG = "";
			mAchtergrondKleurB = "";
			mMaatReeks = "";
			mResultaatBreedteInPx = "";
			mResultaatHoogteInPx = "";
			mPixelsPerMm = "";
			mSchaduwX = "";
			mSchaduwY = "";
			mResultaatBestandsnaam = "";
			mResultaatAfbeelding = "";
			mWrapAround = true;
			mGeleidelijkeSchaduw = false;
			mEvenredigGebruikAfbeeldingen = false;
			mAantalDPI = "";
		}

		/// <summary>
		/// Builds the operation from one statement of recipe text. VarNaam becomes the result
		/// variable and VoorCommentaar holds the statement's text. The text is split at " met "
		/// into the fill-image part and a remainder, then the remainder at "; " into the background
		/// part and a parameter tail. On any mismatch the reader records an error through
		/// MaakFoutmelding and the constructor returns, keeping whatever fields were filled so far.
		/// </summary>
		public DhReOperatieMaakPatroon(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
		{
			mVullingAfbeeldingen = "";
			mVullingBumpMaps = "";
			mVullingKleurR = "";
			mVullingKleurG = "";
			mVullingKleurB = "";
			mAchtergrondAfbeelding = "";
			mAchtergrondKleurR = "";
			mAchtergrondKleurG = "";
			mAchtergrondKleurB = "";
			mMaatReeks = "";
			mResultaatBreedteInPx = "";
			mResultaatHoogteInPx = "";
			mPixelsPerMm = "";
			mSchaduwX = "";
			mResultaatBestandsnaam = "";
			mResultaatAfbeelding = VarNaam;
			// Drops the first 17 characters of the first line before the keyword search, so the
			// fill-image part starts right after them.
			VoorCommentaar[0] = VoorCommentaar[0].Substring(17);
			int i = Lezer.ZoekKeyword(VoorCommentaar, " met ");
			if(i < 0)
			{
				Lezer.MaakFoutmelding("Illegale Maak Patroon operatie");
				return;
			}
			List<string> lVullingLijst = new List<string>();
			List<string> lKleurLijst = new List<string>();
			// lVullingLijst receives the text before " met " and lKleurLijst the text after it;
			// MaakVolledigeString joins the fill part back into a single variable name.
			Lezer.SplitsOpKeyword(VoorCommentaar, i, " met ", lVullingLijst, lKleurLijst);
			this.mVullingAfbeeldingen = Lezer.MaakVolledigeString(lVullingLijst);
			int j = Lezer.ZoekKeyword(lKleurLijst, "; ");
			if(j < 0)
			{
				Lezer.MaakFoutmelding("Illegale Maak Patroon operatie");
				return;
			}
			List<string> lAchterGrondLijst = new List<string>();
			List<string> lAchterGrondLijst2 = new List<string>();
			// The part before the "; " is the background image variable name. The part after it is
			// the list of labelled parameters.
			Lezer.SplitsOpKeyword(lKleurLijst, j, "; ", lAchterGrondLijst, lAchterGrondLijst2);
			this.mAchtergrondAfbeelding = Lezer.MaakVolledigeString(lAchterGrondLijst);
			List<string> lParLijst = new List<string>();
			Lezer.SplitsStringLijst(lAchterGrondLijst2, "; ", lParLijst);
			// Twelve parameters are mandatory (MaatReeks, width, height, PixelsPerMm, Schaduw,
			// three fill colours, three background colours and ResultaatBestandsnaam). Up to five
			// more are optional: VullingBumpMaps, WrapAround, GeleidelijkeSchaduw,
			// EvenredigGebruikAfbeeldingen and AantalDPI. That gives a range of 12 to 17.
			if(lParLijst.Count < 12 || lParLijst.Count > 17)
			{
				Lezer.MaakFoutmelding("Illegale Maak Patroon operatie");
				return;
			}
			int k = 0;
			// Each parameter is recognised by its label, and the Substring offset equals the label
			// length. For example, "MaatReeks: " has 11 characters, so "MaatReeks: maten" yields
			// "maten".
			if(lParLijst[k].StartsWith("MaatReeks: "))
			{
				this.mMaatReeks = lParLijst[k].Substring(11);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen MaatReeks bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[1].StartsWith("ResultaatBreedteInPx: "))
			{
				this.mResultaatBreedteInPx = lParLijst[k].Substring(22);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen ResultaatBreedteInPx bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("ResultaatHoogteInPx: "))
			{
				this.mResultaatHoogteInPx = lParLijst[k].Substring(21);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen ResultaatHoogteInPx bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("PixelsPerMm: "))
			{
				this.mPixelsPerMm = lParLijst[k].Substring(13);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen PixelsPerMm bij Maak Patroon operatie");
				return;
			}
			k++;
			// Schaduw takes one or two comma-separated values. "3" sets both X and Y to "3", and
			// "3,5" gives X "3" and Y "5". A third part, as in "3,5,7", is rejected.
			if(lParLijst[k].StartsWith("Schaduw: "))
			{
				string lTemp = lParLijst[4].Substring(9);
				char[] lScheidingstekens = { ',' };
				string[] lSchaduwonderdelen = lTemp.Split(lScheidingstekens);
				if(lSchaduwonderdelen.Length < 1 || lSchaduwonderdelen.Length > 2)
				{
					Lezer.MaakFoutmelding("Illegale Schaduw bij Maak Patroon operatie");
					return;
				}
				this.mSchaduwX = lSchaduwonderdelen[0];
				if (lSchaduwonderdelen.Length == 1)
				{
					this.mSchaduwY = lSchaduwonderdelen[0];
				}
				else
				{
					this.mSchaduwY = lSchaduwonderdelen[1];
				}
			}
			else
			{
				Lezer.MaakFoutmelding("Geen Schaduw bij Maak Patroon operatie");
				return;
			}
			k++;
			// VullingBumpMaps is optional and moves k forward only when present, so every later
			// parameter shifts by one. VullingKleurR is at index 5 without bump maps and at index
			// 6 with them.
			if(lParLijst[k].StartsWith("VullingBumpMaps: "))
			{
				this.mVullingBumpMaps = lParLijst[k].Substring(17);
				k++;
			}
			else
				this.mVullingBumpMaps = "";
			if(lParLijst[k].StartsWith("VullingKleurR: "))
			{
				this.mVullingKleurR = lParLijst[k].Substring(15);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen VullingKleurR bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("VullingKleurG: "))
			{
				this.mVullingKleurG = lParLijst[k].Substring(15);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen VullingKleurG bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("VullingKleurB: "))
			{
				this.mVullingKleurB = lParLijst[k].Substring(15);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen VullingKleurB bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("AchtergrondKleurR: "))
			{
				this.mAchtergrondKleurR = lParLijst[k].Substring(19);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen AchtergrondKleurR bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("AchtergrondKleurG: "))
			{
				this.mAchtergrondKleurG = lParLijst[k].Substring(19);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen AchtergrondKleurG bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("AchtergrondKleurB: "))
			{
				this.mAchtergrondKleurB = lParLijst[k].Substring(19);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen AchtergrondKleurB bij Maak Patroon operatie");
				return;
			}
			k++;
			if(lParLijst[k].StartsWith("ResultaatBestandsnaam: "))
			{
				this.mResultaatBestandsnaam = lParLijst[k].Substring(23);
			}
			else
			{
				Lezer.MaakFoutmelding("Geen ResultaatBestandsnaam bij Maak Patroon operatie");
				return;
			}
			k++;
			// The trailing flags are optional but, when present, must appear in this order with
			// their labels. Only the exact text "false" switches WrapAround off; any other value
			// keeps the default true.
			this.mWrapAround = true;
			if(lParLijst.Count > k)
			{
				if(lParLijst[k].StartsWith("WrapAround: "))
				{
					if(lParLijst[k].Substring(12) == "false")
						this.mWrapAround = false;
				}
				else
				{
					Lezer.MaakFoutmelding("Geen WrapAround parameter bij Maak Patroon operatie");
					return;
				}
			}
			k++;
			// Only the exact lowercase text "true" turns the flag on. This is why
			// Write(TextWriter) writes lowercase booleans rather than bool.ToString's "True".
			this.mGeleidelijkeSchaduw = false;
			if(lParLijst.Count > k)
			{
				if(lParLijst[k].StartsWith("GeleidelijkeSchaduw: "))
				{
					if(lParLijst[k].Substring(21) == "true")
						this.mGeleidelijkeSchaduw = true;
				}
				else
				{
					Lezer.MaakFoutmelding("Geen GeleidelijkeSchaduw parameter bij Maak Patroon operatie");
					return;
				}
			}
			k++;
			this.mEvenredigGebruikAfbeeldingen = false;
			if(lParLijst.Count > k)
			{
				if(lParLijst[k].StartsWith("EvenredigGebruikAfbeeldingen: "))
				{
					if(lParLijst[k].Substring(30) == "true")
						this.mEvenredigGebruikAfbeeldingen = true;
				}
				else
				{
					Lezer.MaakFoutmelding("Geen EvenredigGebruikAfbeeldingen parameter bij Maak Patroon operatie");
					return;
				}
			}
			k++;
			// AantalDPI is the last optional parameter. When it is absent, the field stays empty
			// and VoerUit uses 96.
			this.mAantalDPI = "";
			if(lParLijst.Count > k)
			{
				if(lParLijst[k].StartsWith("AantalDPI: "))
					this.mAantalDPI = lParLijst[k].Substring(11);
				else
				{
					Lezer.MaakFoutmelding("Geen AantalDPI parameter bij Maak Patroon operatie");
					return;
				}
			}
		}
		

		/// <summary>
		/// Naam van de operatie
		/// </summary>
	    public override string Naam
		{
			get { return "Maak Patroon"; }
			// The operation name is fixed. Assigning it throws, because the name identifies the
			// operation kind.
			set { throw new DhException("Operatie naam kun je niet veranderen"); }
		}

		/// <summary>
		/// Variabele waarin de lijst met vullingafbeeldingen staat
		/// </summary>
	    public string VullingAfbeeldingen
		{
			get { return mVullingAfbeeldingen; }
			set { mVullingAfbeeldingen = value; }
		}

		/// <summary>
		/// Variabele waarin de lijst met vulling bump maps staat
		/// </summary>
	    public string VullingBumpMaps
		{
			get { return mVullingBumpMaps; }
			set { mVullingBumpMaps = value; }
		}

		/// <summary>
		/// Variabele waarin de rood deel van kleur staat voor de vullingkleur
		/// </summary>
	    public string VullingKleurR
		{
			get { return mVullingKleurR; }
			set { mVullingKleurR = value; }
		}

		/// <summary>
		/// Variabele waarin de groen deel van kleur staat voor de vullingkleur
		/// </summary>
	    public string VullingKleurG
		{
			get { return mVullingKleurG; }
			set { mVullingKleurG = value; }
		}

		/// <summary>
		/// Variabele waarin de blauw deel van kleur staat voor de vullingkleur
		/// </summary>
	    public string VullingKleurB
		{
			get { return mVullingKleurB; }
			set { mVullingKleurB = value; }
		}

		/// <summary>
		/// Variabele waarin de achtergrondafbeelding staat
		/// </summary>
	    public string AchtergrondAfbeelding
		{
			get { return mAchtergrondAfbeelding; }
			set { mAchtergrondAfbeelding = value; }
		}

		/// <summary>
		/// Variabele waarin de rood deel van kleur staat voor de achtergrondkleur
		/// </summary>
	    public string AchtergrondKleurR
		{
			get { return mAchtergrondKleurR; }
			set { mAchtergrondKleurR = value; }
		}

		/// <summary>
		/// Variabele waarin de groen deel van kleur staat voor de achtergrondkleur
		/// </summary>
		public string AchtergrondKleurG
		{
			get { return mAchtergrondKleurG; }
			set { mAchtergrondKleurG = value; }
		}

		/// <summary>
		/// Variabele waarin de blauw deel van kleur staat voor de achtergrondkleur
		/// </summary>
		public string AchtergrondKleurB
		{
			get { return mAchtergrondKleurB; }
			set { mAchtergrondKleurB = value; }
		}

		/// <summary>
		/// Variabele waarin de maatreeks staat die bepaalt waar vullingen getekend moeten worden
		/// </summary>
	    public string MaatReeks
		{
			// Holds the variable name, not the list itself. VoerUit resolves it at run time and
			// requires a number of values that is a multiple of five.
			get { return mMaatReeks; }
			set { mMaatReeks = value; }
		}

		/// <summary>
		/// Variabele waarin het getal uit de resultaat breedte in px staat
		/// </summary>
		public string ResultaatBreedteInPx
		{
			get { return mResultaatBreedteInPx; }
			set { mResultaatBreedteInPx = value; }
		}

		/// <summary>
		/// Variabele waarin het getal uit de resultaat hoogte in px staat
		/// </summary>
		public string ResultaatHoogteInPx
		{
			get { return mResultaatHoogteInPx; }
			set { mResultaatHoogteInPx = value; }
		}

		/// <summary>
		/// Variabele waarin het getal uit de pixels per mm staat
		/// </summary>
		public string PixelsPerMm
		{
			get { return mPixelsPerMm; }
			set { mPixelsPerMm = value; }
		}

		/// <summary>
		/// Variabele waarin de waarde staat voor de breedte van de schaduw
		/// </summary>
	    public string SchaduwX
		{
			get { return mSchaduwX; }
			set { mSchaduwX = value; }
		}

		/// <summary>
		/// Variabele waarin de waarde staat voor de hoogte van de schaduw
		/// </summary>
		public string SchaduwY
		{
			get { return mSchaduwY; }
			set { mSchaduwY = value; }
		}

		/// <summary>
		/// Variabele waarin de bestandsnaam van de resultaat afbeelding staat
		/// </summary>
	    public string ResultaatBestandsnaam
		{
			get { return mResultaatBestandsnaam; }
			set { mResultaatBestandsnaam = value; }
		}

		/// <summary>
		/// Variabele waaraan de resultaat afbeelding gekoppeld moet worden
		/// </summary>
	    public string ResultaatAfbeelding
		{
			get { return mResultaatAfbeelding; }
			set { mResultaatAfbeelding = value; }
		}

		/// <summary>
		/// Het wordt wel of niet wrap around naar de andere kant (true/false)
		/// </summary>
	    public bool WrapAround
		{
			get { return mWrapAround; }
			set { mWrapAround = value; }
		}

		/// <summary>
		/// Moet er een geleidelijkle schaduw op tafel? (true/false)
		/// </summary>
		public bool GeleidelijkeSchaduw
		{
			get { return mGeleidelijkeSchaduw; }
			set { mGeleidelijkeSchaduw = value; }
		}

		/// <summary>
		/// Moeten alle afbeeldingen gelijkmatig aan bod komen? (true/false)
		/// </summary>
		public bool EvenredigGebruikAfbeeldingen
		{
			get { return mEvenredigGebruikAfbeeldingen; }
			set { mEvenredigGebruikAfbeeldingen = value; }
		}

		/// <summary>
		/// Variabele waarin het getal uit de aantal te gebruiken dpi's staat.
		/// </summary>
		public string AantalDPI
		{
			get { return mAantalDPI; }
			set { mAantalDPI = value; }
		}

		/// <summary>
		/// Geeft een zo kort mogelijk tekst die deze operatie beschrijft
		/// </summary>
	    public override string HelpTekst
		{
			get { return "Maakt een Patroon Bitmap"; }
		}

		/// <summary>
		/// Test op gelijkheid met een ander object
		/// </summary>
		/// <param name="obj">Object waarmee vergeleken moet worden</param>
		/// <returns>true, indien gelijk</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// For another instance of this class, the result requires base equality and equal
			// values for every parameter field. For any other type it defers wholly to the base
			// comparison.
			if (obj is DhReOperatieMaakPatroon)
			{
				if (!base.Equals(obj))
					return false;
				DhReOperatieMaakPatroon lOperatie = obj as DhReOperatieMaakPatroon;
				if (lOperatie.mVullingAfbeeldingen != this.mVullingAfbeeldingen)
					return false;
				if (lOperatie.mVullingBumpMaps != this.mVullingBumpMaps)
					return false;
				if (lOperatie.mVullingKleurR != this.mVullingKleurR)
					return false;
				if (lOperatie.mVullingKleurG != this.mVullingKleurG)
					return false;
				if (lOperatie.mVullingKleurB != this.mVullingKleurB)
					return false;
				if (lOperatie.mAchtergrondAfbeelding != this.mAchtergrondAfbeelding)
					return false;
				if (lOperatie.mAchtergrondKleurR != this.mAchtergrondKleurR)
					return false;
				if (lOperatie.mAchtergrondKleurG != this.mAchtergrondKleurG)
					return false;
				if (lOperatie.mAchtergrondKleurB != this.mAchtergrondKleurB)
					return false;
				if (lOperatie.mMaatReeks != this.mMaatReeks)
					return false;
				if (lOperatie.mResultaatBreedteInPx != this.mResultaatBreedteInPx)
					return false;
				if (lOperatie.mResultaatHoogteInPx != this.mResultaatHoogteInPx)
					return false;
				if (lOperatie.mPixelsPerMm != this.mPixelsPerMm)
					return false;
				if (lOperatie.mSchaduwX != this.mSchaduwX)
					return false;
				if (lOperatie.mSchaduwY != this.mSchaduwY)
					return false;
				if (lOperatie.mResultaatBestandsnaam != this.mResultaatBestandsnaam)
					return false;
				if (lOperatie.mResultaatAfbeelding != this.mResultaatAfbeelding)
					return false;
				if (lOperatie.mWrapAround != this.mWrapAround)
					return false;
				if (lOperatie.mGeleidelijkeSchaduw != this.mGeleidelijkeSchaduw)
					return false;
				if (lOperatie.mEvenredigGebruikAfbeeldingen != this.mEvenredigGebruikAfbeeldingen)
					return false;
				if (lOperatie.mAantalDPI != this.mAantalDPI)
					return false;
				return true;
			}
			else
				return base.Equals(obj);
		}
		
		/// <summary>
		/// Kopieert operatie naar een nieuwe operatie
		/// </summary>
		/// <returns>resultaat object van het type IDhBasisObject</returns>
		public override IDhBasisObject Copy()
		{
			// Goes through the copy constructor, so the copy keeps the same ObjectId as handled by
			// the base copy constructor.
			return new DhReOperatieMaakPatroon(this);
		}

		/// <summary>
		/// Test op gelijkheid binnen de recipecontext
		/// </summary>
		/// <param name="Obj">Object waarmee vergeleken moet worden</param>
        /// <returns>true, indien gelijk</returns>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Compares the parameters first and only then asks the base for its context
			// comparison. Any other type throws instead of returning false, so callers must pass
			// an object of this class.
			if (Obj is DhReOperatieMaakPatroon)
			{
				DhReOperatieMaakPatroon lOperatie = Obj as DhReOperatieMaakPatroon;
				if (lOperatie.mVullingAfbeeldingen != this.mVullingAfbeeldingen)
					return false;
				if (lOperatie.mVullingBumpMaps != this.mVullingBumpMaps)
					return false;
				if (lOperatie.mVullingKleurR != this.mVullingKleurR)
					return false;
				if (lOperatie.mVullingKleurG != this.mVullingKleurG)
					return false;
				if (lOperatie.mVullingKleurB != this.mVullingKleurB)
					return false;
				if (lOperatie.mAchtergrondAfbeelding != this.mAchtergrondAfbeelding)
					return false;
				if (lOperatie.mAchtergrondKleurR != this.mAchtergrondKleurR)
					return false;
				if (lOperatie.mAchtergrondKleurG != this.mAchtergrondKleurG)
					return false;
				if (lOperatie.mAchtergrondKleurB != this.mAchtergrondKleurB)
					return false;
				if (lOperatie.mMaatReeks != this.mMaatReeks)
					return false;
				if (lOperatie.mResultaatBreedteInPx != this.mResultaatBreedteInPx)
					return false;
				if (lOperatie.mResultaatHoogteInPx != this.mResultaatHoogteInPx)
					return false;
				if (lOperatie.mPixelsPerMm != this.mPixelsPerMm)
					return false;
				if (lOperatie.mSchaduwX != this.mSchaduwX)
					return false;
				if (lOperatie.mSchaduwY != this.mSchaduwY)
					return false;
				if (lOperatie.mResultaatBestandsnaam != this.mResultaatBestandsnaam)
					return false;
				if (lOperatie.mResultaatAfbeelding != this.mResultaatAfbeelding)
					return false;
				if (lOperatie.mGeleidelijkeSchaduw != this.mGeleidelijkeSchaduw)
					return false;
				if (lOperatie.mEvenredigGebruikAfbeeldingen != this.mEvenredigGebruikAfbeeldingen)
					return false;
				if (lOperatie.mAantalDPI != this.mAantalDPI)
					return false;
				return base.ContextEquals(Obj);
			}
			else
				throw new DhException("Illegale aanroep van DhReOperatieMaakPatroon.ContextEquals");
		}

		/// <summary>
		/// Kopieert Operatie in de recipecontext, zodat copy/paste goed werkt
		/// </summary>
		/// <returns>Kopie object IDhBasisObject</returns>
		public override IDhBasisObject ContextCopy()
		{
			// The object initializer runs after the private constructor has reset the fields to
			// defaults. The parameters of this instance therefore overwrite those defaults, while
			// identity and inherited context come from base.ContextCopy.
			return new DhReOperatieMaakPatroon(base.ContextCopy() as DhReOperatie)
			{
				mVullingAfbeeldingen = this.mVullingAfbeeldingen,
				mVullingBumpMaps = this.mVullingBumpMaps,
				mVullingKleurR = this.mVullingKleurR,
				mVullingKleurG = this.mVullingKleurG,
				mVullingKleurB = this.mVullingKleurB,
				mAchtergrondAfbeelding = this.mAchtergrondAfbeelding,
				mAchtergrondKleurR = this.mAchtergrondKleurR,
				mAchtergrondKleurG = this.mAchtergrondKleurG,
				mAchtergrondKleurB = this.mAchtergrondKleurB,
				mMaatReeks = this.mMaatReeks,
				mResultaatBreedteInPx = this.mResultaatBreedteInPx,
				mResultaatHoogteInPx = this.mResultaatHoogteInPx,
				mPixelsPerMm = this.mPixelsPerMm,
				mSchaduwX = this.mSchaduwX,
				mSchaduwY = this.mSchaduwY,
				mResultaatBestandsnaam = this.mResultaatBestandsnaam,
				mResultaatAfbeelding = this.mResultaatAfbeelding,
				mWrapAround = this.mWrapAround,
				mGeleidelijkeSchaduw = this.mGeleidelijkeSchaduw,
				mEvenredigGebruikAfbeeldingen = this.mEvenredigGebruikAfbeeldingen,
				mAantalDPI = this.mAantalDPI
			};
		}

		/// <summary>
		/// Kopieert Obj object naar object
		/// </summary>
		/// <param name="Obj">DhReOperatieMaakPatroon toe te kennen object</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			// Takes over all parameters from Obj and then lets the base replace its own context.
			// Passing any other type throws.
			if (Obj is DhReOperatieMaakPatroon)
			{
				DhReOperatieMaakPatroon lOperatie = Obj as DhReOperatieMaakPatroon;
				this.mVullingAfbeeldingen = lOperatie.mVullingAfbeeldingen;
				this.mVullingBumpMaps = lOperatie.mVullingBumpMaps;
				this.mVullingKleurR = lOperatie.mVullingKleurR;
				this.mVullingKleurG = lOperatie.mVullingKleurG;
				this.mVullingKleurB = lOperatie.mVullingKleurB;
				this.mAchtergrondAfbeelding = lOperatie.mAchtergrondAfbeelding;
				this.mAchtergrondKleurR = lOperatie.mAchtergrondKleurR;
				this.mAchtergrondKleurG = lOperatie.mAchtergrondKleurG;
				this.mAchtergrondKleurB = lOperatie.mAchtergrondKleurB;
				this.mMaatReeks = lOperatie.mMaatReeks;
				this.mResultaatBreedteInPx = lOperatie.mResultaatBreedteInPx;
				this.mResultaatHoogteInPx = lOperatie.mResultaatHoogteInPx;
				this.mPixelsPerMm = lOperatie.mPixelsPerMm;
				this.mSchaduwX = lOperatie.mSchaduwX;
				this.mSchaduwY = lOperatie.mSchaduwY;
				this.mResultaatBestandsnaam = lOperatie.mResultaatBestandsnaam;
				this.mResultaatAfbeelding = lOperatie.mResultaatAfbeelding;
				this.mWrapAround = lOperatie.mWrapAround;
				this.mGeleidelijkeSchaduw = lOperatie.mGeleidelijkeSchaduw;
				this.mEvenredigGebruikAfbeeldingen = lOperatie.mEvenredigGebruikAfbeeldingen;
				this.mAantalDPI = lOperatie.mAantalDPI;
				base.ContextReplace(Obj);
			}
			else
				throw new DhException("Illegale aanroep van DhReOperatieMaakPatroon.ContextReplace");
		}
		
		/// <summary>
		/// Schrijft het object naar het bestand Bestand
		/// </summary>
		/// <param name="Bestand">BinaryWriter bestand waarin object weggeschreven moet worden</param>
		public override void Write(BinaryWriter Bestand)
		{
			// The order of the writes below is the binary format. Read must consume the fields in
			// exactly this order for version 8, and the base part must stay last in both methods.
			int lVersie = 8;
			Bestand.Write(lVersie);

			Bestand.Write(mVullingAfbeeldingen);
			Bestand.Write(mVullingBumpMaps);
			Bestand.Write(mAchtergrondAfbeelding);
			Bestand.Write(mMaatReeks);
			Bestand.Write(mResultaatBreedteInPx);
			Bestand.Write(mResultaatHoogteInPx);
			Bestand.Write(mPixelsPerMm);
			Bestand.Write(mSchaduwX);
			Bestand.Write(mSchaduwY);
			Bestand.Write(mResultaatAfbeelding);
			Bestand.Write(mVullingKleurR);
			Bestand.Write(mVullingKleurG);
			Bestand.Write(mVullingKleurB);
			Bestand.Write(mAchtergrondKleurR);
			Bestand.Write(mAchtergrondKleurG);
			Bestand.Write(mAchtergrondKleurB);
			Bestand.Write(mResultaatBestandsnaam);
			Bestand.Write(mWrapAround);
			Bestand.Write(mGeleidelijkeSchaduw);
			Bestand.Write(mEvenredigGebruikAfbeeldingen);
			Bestand.Write(mAantalDPI);
			base.Write(Bestand);
		}

		/// <summary>
		/// Leest het object uit het bestand Bestand
		/// </summary>
		/// <param name="Bestand">BinaryReader bestand waarin object staat zodat die uitgelezen kan worden</param>
		public override void Read(BinaryReader Bestand)
		{
			// Files from versions 1 to 8 are accepted. Take a version 4 file as an example. It has
			// no bump map string, and its single shadow string is used for both X and Y. It has
			// colours (version 2 and up), a file name (3 and up) and the WrapAround flag (4 and
			// up). Both newer flags become false and AantalDPI keeps its current value.
			int lVersie = Bestand.ReadInt32();
			if (lVersie < 1 || lVersie > 8)
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieMaakPatroon");
			if (lVersie >= 1)
				mVullingAfbeeldingen = Bestand.ReadString();
			if (lVersie >= 6)
				mVullingBumpMaps = Bestand.ReadString();
			else
				mVullingBumpMaps = "";
			if (lVersie >= 1)
			{
				mAchtergrondAfbeelding = Bestand.ReadString();
				mMaatReeks = Bestand.ReadString();
				mResultaatBreedteInPx = Bestand.ReadString();
				mResultaatHoogteInPx = Bestand.ReadString();
				mPixelsPerMm = Bestand.ReadString();
			}
			// Before version 5 only one shadow value was stored, and it serves as both X and Y.
			// This mirrors the text form, where a single Schaduw value sets both.
			if (lVersie >= 5)
			{
				mSchaduwX = Bestand.ReadString();
				mSchaduwY = Bestand.ReadString();
			}
			else
			{
				mSchaduwX = Bestand.ReadString();
				mSchaduwY = mSchaduwX;
			}
			if (lVersie >= 1)
				mResultaatAfbeelding = Bestand.ReadString();
			if (lVersie >= 2)
			{
				mVullingKleurR = Bestand.ReadString();
				mVullingKleurG = Bestand.ReadString();
				mVullingKleurB = Bestand.ReadString();
				mAchtergrondKleurR = Bestand.ReadString();
				mAchtergrondKleurG = Bestand.ReadString();
				mAchtergrondKleurB = Bestand.ReadString();
			}
			else
			{
				mVullingKleurR = "";
				mVullingKleurG = "";
				mVullingKleurB = "";
				mAchtergrondKleurR = "";
				mAchtergrondKleurG = "";
				mAchtergrondKleurB = "";
			}
			if (lVersie >= 3)
				mResultaatBestandsnaam = Bestand.ReadString();
			else
				mResultaatBestandsnaam = "";
			if (lVersie >= 4)
				mWrapAround = Bestand.ReadBoolean();
			else
				mWrapAround = true;
			if (lVersie >= 7)
			{
				mGeleidelijkeSchaduw = Bestand.ReadBoolean();
				mEvenredigGebruikAfbeeldingen = Bestand.ReadBoolean();
			}
			else
			{
				mGeleidelijkeSchaduw = false;
				mEvenredigGebruikAfbeeldingen = false;
			}
			// Only version 8 stores AantalDPI. Older files leave the field as it was before Read
			// was called.
			if (lVersie >= 8)
				mAantalDPI = Bestand.ReadString();
			// The base part follows the fields of this class, matching the order in which Write
			// stores them.
			base.Read(Bestand);
		}

		/// <summary>
		/// Schrijft het object volgens XML notatie naar Node
		/// </summary>
		/// <param name="ParentNode">XmlNode waaronder object weggeschreven moet worden in XML notatie</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// The XML version number is separate from the binary one: XML is at 7, while the
			// binary format is at 8.
			DhXml.XmlWriteVersion(lNode, 7);
			// XmlRead takes the inherited part from the element's first child node, so the base
			// must be written before anything else is added under lNode.
			base.XmlWrite(lNode);
			DhXml.XmlWriteAttribute(lNode, "VullingAfbeeldingen", this.mVullingAfbeeldingen);
			DhXml.XmlWriteAttribute(lNode, "VullingBumpMaps", this.mVullingBumpMaps);
			DhXml.XmlWriteAttribute(lNode, "AchtergrondAfbeelding", this.mAchtergrondAfbeelding);
			DhXml.XmlWriteAttribute(lNode, "MaatReeks", this.mMaatReeks);
			DhXml.XmlWriteAttribute(lNode, "ResultaatBreedteInPx", this.mResultaatBreedteInPx);
			DhXml.XmlWriteAttribute(lNode, "ResultaatHoogteInPx", this.mResultaatHoogteInPx);
			DhXml.XmlWriteAttribute(lNode, "PixelsPerMm", this.mPixelsPerMm);
			DhXml.XmlWriteAttribute(lNode, "SchaduwX", this.mSchaduwX);
			DhXml.XmlWriteAttribute(lNode, "SchaduwY", this.mSchaduwY);
			// The attribute is named ResultaatBitmap although the field is mResultaatAfbeelding.
			// XmlRead uses the same name, so both must change together.
			DhXml.XmlWriteAttribute(lNode, "ResultaatBitmap", this.mResultaatAfbeelding);
			DhXml.XmlWriteAttribute(lNode, "VullingKleurR", this.mVullingKleurR);
			DhXml.XmlWriteAttribute(lNode, "VullingKleurG", this.mVullingKleurG);
			DhXml.XmlWriteAttribute(lNode, "VullingKleurB", this.mVullingKleurB);
			DhXml.XmlWriteAttribute(lNode, "AchtergrondKleurR", this.mAchtergrondKleurR);
			DhXml.XmlWriteAttribute(lNode, "AchtergrondKleurG", this.mAchtergrondKleurG);
			DhXml.XmlWriteAttribute(lNode, "AchtergrondKleurB", this.mAchtergrondKleurB);
			DhXml.XmlWriteAttribute(lNode, "ResultaatBestandsnaam", this.mResultaatBestandsnaam);
			DhXml.XmlWriteAttribute(lNode, "WrapAround", this.mWrapAround);
			DhXml.XmlWriteAttribute(lNode, "GeleidelijkeSchaduw", this.mGeleidelijkeSchaduw);
			DhXml.XmlWriteAttribute(lNode, "EvenredigGebruikAfbeeldingen", this.mEvenredigGebruikAfbeeldingen);
			DhXml.XmlWriteAttribute(lNode, "AantalDPI", mAantalDPI);
		}

		/// <summary>
		/// Leest het object volgens XML notatie uit Node
		/// </summary>
		/// <param name="Node">XmlNode uit welke object gelezen moet worden in XML notatie</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement lNode = DhXml.XmlGetElement(Node);
			// XmlReadVersion checks the element against mKlasseNaam and accepts up to version 7.
			// The branches below then fall back to defaults for attributes that older versions did
			// not write.
			int lVersie = DhXml.XmlReadVersion(lNode, 7, mKlasseNaam);
			if (lVersie >= 1)
			{
				base.XmlRead(lNode.ChildNodes[0]);
				mVullingAfbeeldingen = DhXml.XmlReadString(lNode, "VullingAfbeeldingen", mKlasseNaam);
			}
			if (lVersie >= 5)
				mVullingBumpMaps = DhXml.XmlReadString(lNode, "VullingBumpMaps", mKlasseNaam);
			else
				mVullingBumpMaps = "";
			if (lVersie >= 1)
			{
				mAchtergrondAfbeelding = DhXml.XmlReadString(lNode, "AchtergrondAfbeelding", mKlasseNaam);
				mMaatReeks = DhXml.XmlReadString(lNode, "MaatReeks", mKlasseNaam);
				mResultaatBreedteInPx = DhXml.XmlReadString(lNode, "ResultaatBreedteInPx", mKlasseNaam);
				mResultaatHoogteInPx = DhXml.XmlReadString(lNode, "ResultaatHoogteInPx", mKlasseNaam);
				mPixelsPerMm = DhXml.XmlReadString(lNode, "PixelsPerMm", mKlasseNaam);
			}
			if (lVersie >= 4)
			{
				mSchaduwX = DhXml.XmlReadString(lNode, "SchaduwX", mKlasseNaam);
				mSchaduwY = DhXml.XmlReadString(lNode, "SchaduwY", mKlasseNaam);
			}
			else
			{
				// Versions below 4 stored a single "Schaduw" attribute, which is copied to both
				// offsets.
				mSchaduwX = DhXml.XmlReadString(lNode, "Schaduw", mKlasseNaam);
				mSchaduwY = mSchaduwX;
			}
			if (lVersie >= 1)
			{
				mResultaatAfbeelding = DhXml.XmlReadString(lNode, "ResultaatBitmap", mKlasseNaam);
				mVullingKleurR = DhXml.XmlReadString(lNode, "VullingKleurR", mKlasseNaam);
				mVullingKleurG = DhXml.XmlReadString(lNode, "VullingKleurG", mKlasseNaam);
				mVullingKleurB = DhXml.XmlReadString(lNode, "VullingKleurB", mKlasseNaam);
				mAchtergrondKleurR = DhXml.XmlReadString(lNode, "AchtergrondKleurR", mKlasseNaam);
				mAchtergrondKleurG = DhXml.XmlReadString(lNode, "AchtergrondKleurG", mKlasseNaam);
				mAchtergrondKleurB = DhXml.XmlReadString(lNode, "AchtergrondKleurB", mKlasseNaam);
			}
			if (lVersie >= 2)
				mResultaatBestandsnaam = DhXml.XmlReadString(lNode, "ResultaatBestandsnaam", mKlasseNaam);
			else
				mResultaatBestandsnaam = "";
			if (lVersie >= 3)
				mWrapAround = DhXml.XmlReadBool(lNode, "WrapAround", mKlasseNaam);
			else
				mWrapAround = true;
			if (lVersie >= 6)
			{
				mGeleidelijkeSchaduw = DhXml.XmlReadBool(lNode, "GeleidelijkeSchaduw", mKlasseNaam);
				mEvenredigGebruikAfbeeldingen = DhXml.XmlReadBool(lNode, "EvenredigGebruikAfbeeldingen", mKlasseNaam);
			}
			else
			{
				mGeleidelijkeSchaduw = false;
				mEvenredigGebruikAfbeeldingen = false;
			}
			// Only version 7 and later carry AantalDPI. Older XML leaves the current value
			// untouched.
			if (lVersie >= 7)
				mAantalDPI = DhXml.XmlReadString(lNode, "AantalDPI", mKlasseNaam);
		}

		/// <summary>
		/// Dumps de inhoud van het object waarop het wordt gecalled naar de Standaard Uitvoer in leesbare vorm
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieMaakPatroon");
			Console.Write("VullingAfbeeldingen: ");
			Console.WriteLine(mVullingAfbeeldingen);
			Console.Write("VullingBumpMaps: ");
			Console.WriteLine(mVullingBumpMaps);
			Console.Write("VullingKleurR: ");
			Console.WriteLine(mVullingKleurR);
			Console.Write("VullingKleurG: ");
			Console.WriteLine(mVullingKleurG);
			Console.Write("VullingKleurB: ");
			Console.WriteLine(mVullingKleurB);
			Console.Write("AchtergrondAfbeelding: ");
			Console.WriteLine(mAchtergrondAfbeelding);
			Console.Write("AchtergrondKleurR: ");
			Console.WriteLine(mAchtergrondKleurR);
			Console.Write("AchtergrondKleurG: ");
			Console.WriteLine(mAchtergrondKleurG);
			Console.Write("AchtergrondKleurB: ");
			Console.WriteLine(mAchtergrondKleurB);
			Console.Write("MaatReeks: ");
			Console.WriteLine(mMaatReeks);
			Console.Write("ResultaatBreedteInPx: ");
			Console.WriteLine(mResultaatBreedteInPx);
			Console.Write("ResultaatHoogteInPx: ");
			Console.WriteLine(mResultaatHoogteInPx);
			Console.Write("PixelsPerMm: ");
			Console.WriteLine(mPixelsPerMm);
			// The shadow is printed as "X,Y", the same shape the text form uses.
			Console.Write("Schaduw: ");
			Console.Write(mSchaduwX);
			Console.Write(",");
			Console.WriteLine(mSchaduwY);
			Console.Write("ResultaatBestandsnaam: ");
			Console.WriteLine(mResultaatBestandsnaam);
			Console.Write("ResultaatAfbeelding: ");
			Console.WriteLine(mResultaatAfbeelding);
			Console.Write("WrapAround: ");
			Console.WriteLine(mWrapAround);
			Console.Write("GeleidelijkeSchaduw: ");
			Console.WriteLine(mGeleidelijkeSchaduw);
			Console.Write("EvenredigGebruikAfbeeldingen: ");
			Console.WriteLine(mEvenredigGebruikAfbeeldingen);
			Console.Write("AantalDPI: ");
			Console.WriteLine(mAantalDPI);
			base.Dump();
		}

		/// <summary>
		/// Schrijft het object opgemaakt als tekst naar een tekst bestand
		/// </summary>
		/// <param name="Schrijver">Stream waarin geschreven moet worden</param>
		/// <param name="Nivo">Het nivo van insprings tekens</param>
		public override void Write(TextWriter Schrijver, int Nivo)
		{
			// Lowercase literals are written because the parser compares against "false" and
			// "true" exactly. For example, "WrapAround: False" would be read back as true.
			string lWrapAround = "true";
			if (!mWrapAround)
				lWrapAround = "false";

			string lGeleidelijkeSchaduw = "false";
			if (mGeleidelijkeSchaduw)
				lGeleidelijkeSchaduw = "true";

			string lEvenredigGebruikAfbeeldingen = "false";
			if (mEvenredigGebruikAfbeeldingen)
				lEvenredigGebruikAfbeeldingen = "true";

			WriteBegin(Schrijver);
			Schrijver.WriteTabs(Nivo, false);
			Schrijver.Write(this.ToString());
			// Arguments 0, 1 and 14 are not used here because ToString has already written the
			// fill images, background and result variable. The labels follow the order the reader
			// constructor expects, VullingBumpMaps is written even when empty, and {16} is
			// SchaduwY.
			Schrijver.Write(string.Format("; MaatReeks: {2}; ResultaatBreedteInPx: {3}; ResultaatHoogteInPx: {4}; PixelsPerMm: {5}; Schaduw: {6},{16}; VullingBumpMaps: {17}; VullingKleurR: {7}; VullingKleurG: {8}; VullingKleurB: {9}; AchtergrondKleurR: {10}; AchtergrondKleurG: {11}; AchtergrondKleurB: {12}; ResultaatBestandsnaam: {13}; WrapAround: {15}; GeleidelijkeSchaduw: {18}; EvenredigGebruikAfbeeldingen: {19}; AantalDPI: {20}", this.mVullingAfbeeldingen, this.mAchtergrondAfbeelding, this.mMaatReeks, this.mResultaatBreedteInPx, this.mResultaatHoogteInPx, this.mPixelsPerMm, this.mSchaduwX, this.mVullingKleurR, this.mVullingKleurG, this.mVullingKleurB, this.mAchtergrondKleurR, this.mAchtergrondKleurG, this.mAchtergrondKleurB, this.mResultaatBestandsnaam, this.mResultaatAfbeelding, lWrapAround, this.mSchaduwY, this.mVullingBumpMaps, lGeleidelijkeSchaduw, lEvenredigGebruikAfbeeldingen, mAantalDPI));
			WriteEnd(Schrijver);
		}

		/// <summary>
		/// Geeft de operatie weer in Recipe taal
		/// </summary>
		/// <returns>De operatie in Recipe taal</returns>
		public override string ToString()
		{
			// Only arguments 0, 1 and 14 appear in the pattern, and string.Format ignores the
			// rest. With result "P", fills "Tegels" and background "Grond", this gives "P := Maak
			// Patroon van Tegels met Grond".
			return string.Format("{14} := Maak Patroon van {0} met {1}", this.VullingAfbeeldingen, this.AchtergrondAfbeelding, this.MaatReeks, this.ResultaatBreedteInPx, this.ResultaatHoogteInPx, this.PixelsPerMm, this.mSchaduwX, this.VullingKleurR, this.VullingKleurG, this.VullingKleurB, this.AchtergrondKleurR, this.AchtergrondKleurG, this.AchtergrondKleurB, this.ResultaatBestandsnaam, this.ResultaatAfbeelding);
		}

		/// <summary>
		/// Deze procedure wordt bij de runtime aangeroepen.  Hierbij wordt de operatie uitgevoerd.
		/// </summary>
		/// <param name="RuntimeData">De runtime variabelen lijst</param>
		/// <returns>true indien de operatie succesvol was uitgevoerd</returns>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			// Each return below pops this stack-trace entry, after first filling
			// RuntimeData.Resultaat on failure.
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mVullingAfbeeldingen);

			// The fill images start as an empty list, so an empty name or a variable without a
			// value leaves no images. BepaalBitmap then falls back to the fill colour.
			DhExterneReferentieLijst lVullingen = new DhExterneReferentieLijst();
			ArrayList lVullingenLijst = new ArrayList();
			if (this.mVullingAfbeeldingen != "")
			{
				DhReVariabele lVullingAfbeeldingenVariabele = RuntimeData.Variabelen[this.mVullingAfbeeldingen];
				if (lVullingAfbeeldingenVariabele == null)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mVullingAfbeeldingen + " variabele bestaat niet bij MaakPatroon operatie (VullingAfbeeldingen)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (lVullingAfbeeldingenVariabele.Waarde != null)
				{
					// The value may be a DhExterneReferentieLijst, where every image gets weight
					// 1, or an ArrayList of alternating (reference list, weight) pairs. The cast
					// that does not match yields null, and the drawing code later picks its branch
					// on which one is non-null.
					lVullingen = lVullingAfbeeldingenVariabele.Waarde as DhExterneReferentieLijst;
					lVullingenLijst = lVullingAfbeeldingenVariabele.Waarde as ArrayList;
					if (lVullingen == null && lVullingenLijst == null)
					{
						RuntimeData.Resultaat = new DhResultaat();
						RuntimeData.Resultaat.Resultaat = false;
						RuntimeData.Resultaat.Melding = this.mVullingAfbeeldingen + " variabele van verkeerd type bij MaakPatroon operatie (VullingAfbeeldingen)";
						RuntimeData.Resultaat.Object = this;
						DhStackTrace.Pop(RuntimeData.Resultaat);
						return false;
					}
				}
			}

			DhExterneReferentieLijst lVullingBumpMaps = new DhExterneReferentieLijst();
			if (this.mVullingBumpMaps != "")
			{
				DhReVariabele lVullingBumpMapsVar = RuntimeData.Variabelen[this.mVullingBumpMaps];
				if (lVullingBumpMapsVar == null)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mVullingBumpMaps + " variabele bestaat niet bij MaakPatroon operatie (VullingBumpMaps)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (lVullingBumpMapsVar.Waarde != null)
				{
					// Bump maps may be a single reference, a reference list, or an ArrayList whose
					// items are all reference lists concatenated in order. A value of any other
					// type leaves the list empty, and no bump maps are used.
					if (lVullingBumpMapsVar.Waarde is DhExterneReferentie)
						lVullingBumpMaps.Add(lVullingBumpMapsVar.Waarde as DhExterneReferentie);
					else if (lVullingBumpMapsVar.Waarde is DhExterneReferentieLijst)
						lVullingBumpMaps = lVullingBumpMapsVar.Waarde as DhExterneReferentieLijst;
					else if (lVullingBumpMapsVar.Waarde is ArrayList)
					{
						ArrayList lVullingBumpMapsLijst = lVullingBumpMapsVar.Waarde as ArrayList;
						for (int i = 0; i < lVullingBumpMapsLijst.Count; i++)
						{
							DhExterneReferentieLijst lVullingBumpMap = lVullingBumpMapsLijst[i] as DhExterneReferentieLijst;
							if (lVullingBumpMap == null)
							{
								RuntimeData.Resultaat = new DhResultaat();
								RuntimeData.Resultaat.Resultaat = false;
								RuntimeData.Resultaat.Melding = this.mVullingBumpMaps + " variabele heeft een ongeldige waarde in zijn lijst bij MaakPatroon operatie (VullingBumpMaps)";
								RuntimeData.Resultaat.Object = this;
								DhStackTrace.Pop(RuntimeData.Resultaat);
								return false;
							}
							lVullingBumpMaps.AddRange(lVullingBumpMap);
						}
					}
				}
			}

			// -1 marks a colour channel that was not given. A fill colour is built only when all
			// three channels are given and lie within 0 to 255; otherwise it stays Color.Empty.
			// For example, R "200", G "0" and an empty B leave no fill colour.
			int lVullingKleurR = -1;
			int lVullingKleurG = -1;
			int lVullingKleurB = -1;
			Color lVullingKleur = Color.Empty;
			// A single evaluator is reused for the three fill channels. Expressie and Variabelen
			// are set again before each VoerUit.
			DhReEval lEvalRood = new DhReEval();
			if (this.mVullingKleurR != "")
			{
				lEvalRood.Expressie = this.mVullingKleurR;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij VullingKleurR in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lVullingKleurRIsInt;
				lVullingKleurR = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lVullingKleurRIsInt);
				if (lVullingKleurRIsInt == false || lVullingKleurR < 0 || lVullingKleurR > 255)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mVullingKleurR + " expressie van verkeerd type bij MaakPatroon operatie (VullingKleurR)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			if (this.mVullingKleurG != "")
			{
				lEvalRood.Expressie = this.mVullingKleurG;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij VullingKleurG in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lVullingKleurGIsInt;
				lVullingKleurG = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lVullingKleurGIsInt);
				if (lVullingKleurGIsInt == false || lVullingKleurG < 0 || lVullingKleurG > 255)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mVullingKleurG + " expressie van verkeerd type bij MaakPatroon operatie (VullingKleurG)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			if (this.VullingKleurB != "")
			{
				lEvalRood.Expressie = this.mVullingKleurB;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij VullingKleurB in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lVullingKleurBIsInt;
				lVullingKleurB = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lVullingKleurBIsInt);
				if (lVullingKleurBIsInt == false || lVullingKleurB < 0 || lVullingKleurB > 255)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mVullingKleurB + " expressie van verkeerd type bij MaakPatroon operatie (VullingKleurB)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			if (lVullingKleurR != -1 && lVullingKleurG != -1 && lVullingKleurB != -1)
			{
				lVullingKleur = Color.FromArgb(lVullingKleurR, lVullingKleurG, lVullingKleurB);
			}

			// Walking backwards lets RemoveAt drop entries without shifting the ones not yet
			// visited. Entries without a document, or whose file DhReBitmap does not accept as an
			// image, are removed.
			DhExterneReferentieLijst lAchtergrondAfbeelding = new DhExterneReferentieLijst();
			if (this.mAchtergrondAfbeelding != "")
			{
				if (RuntimeData.Variabelen[this.mAchtergrondAfbeelding] == null)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mAchtergrondAfbeelding + " variabele bestaat niet bij MaakPatroon operatie (AchtergrondAfbeelding)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				lAchtergrondAfbeelding = RuntimeData.Variabelen.GeefWaarde(this.mAchtergrondAfbeelding) as DhExterneReferentieLijst;
				if (lAchtergrondAfbeelding == null)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mAchtergrondAfbeelding + " variabele van verkeerd type bij MaakPatroon operatie (AchtergrondAfbeelding)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				for (int i = lAchtergrondAfbeelding.Count - 1; i >= 0; i--)
				{
					DhBasisDocument lDocument = lAchtergrondAfbeelding[i].Document;
					if (lDocument == null || !DhReBitmap.IsGeldigeAfbeelding(lDocument.BestandsNaam))
					{
						lAchtergrondAfbeelding.RemoveAt(i);
					}
				}
			}

			int lAchtergrondKleurR = -1;
			int lAchtergrondKleurG = -1;
			int lAchtergrondKleurB = -1;
			Color lAchtergrondKleur = Color.Empty;
			// The background colour is evaluated only when no usable background image is left. In
			// that case all three channel expressions must yield integers from 0 to 255.
			if (lAchtergrondAfbeelding.Count == 0)
			{
				lEvalRood = new DhReEval();
				lEvalRood.Expressie = this.mAchtergrondKleurR;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij AchtergrondKleurR in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lAchtergrondKleurRIsInt;
				lAchtergrondKleurR = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lAchtergrondKleurRIsInt);
				if (lAchtergrondKleurRIsInt == false || lAchtergrondKleurR < 0 || lAchtergrondKleurR > 255)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mAchtergrondKleurR + " expressie van verkeerd type bij MaakPatroon operatie (AchtergrondKleurR)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}

				lEvalRood = new DhReEval();
				lEvalRood.Expressie = this.mAchtergrondKleurG;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij AchtergrondKleurG in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				lAchtergrondKleurG = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lAchtergrondKleurRIsInt);
				if (lAchtergrondKleurRIsInt == false || lAchtergrondKleurG < 0 || lAchtergrondKleurG > 255)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mAchtergrondKleurG + " expressie van verkeerd type bij MaakPatroon operatie (AchtergrondKleurG)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}

				lEvalRood = new DhReEval();
				lEvalRood.Expressie = this.mAchtergrondKleurB;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij AchtergrondKleurB in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lAchtergrondKleurBIsInt;
				lAchtergrondKleurB = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lAchtergrondKleurBIsInt);
				if (lAchtergrondKleurBIsInt == false || lAchtergrondKleurB < 0 || lAchtergrondKleurB > 255)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mAchtergrondKleurB + " expressie van verkeerd type bij MaakPatroon operatie (AchtergrondKleurB)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (lAchtergrondKleurR == -1 || lAchtergrondKleurG == -1 || lAchtergrondKleurB == -1)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "AchtergrondAfbeelding niet gevuld. Ook geen geldige RGB waarde (" + lAchtergrondKleurR + "," + lAchtergrondKleurG + "," + lAchtergrondKleurB + ") aanwezig";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				lAchtergrondKleur = Color.FromArgb(lAchtergrondKleurR, lAchtergrondKleurG, lAchtergrondKleurB);
			}

			// MaatReeks must exist, hold an ArrayList, and contain a non-zero multiple of five
			// values. For example, 10 values describe two tiles, while 7 values are rejected.
			if(RuntimeData.Variabelen[this.mMaatReeks] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mMaatReeks + " variabele bestaat niet bij MaakPatroon operatie (MaatReeks)";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			System.Collections.ArrayList lMaatReeks = RuntimeData.Variabelen.GeefWaarde(this.mMaatReeks) as System.Collections.ArrayList;
			if(lMaatReeks == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mMaatReeks + " variabele van verkeerd type bij MaakPatroon operatie (MaatReeks)";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			if(lMaatReeks.Count == 0 || lMaatReeks.Count % 5 != 0)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mMaatReeks + " variabele bevat geen inhoud bij MaakPatroon operatie (MaatReeks)";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}

			lEvalRood = new DhReEval();
			lEvalRood.Expressie = this.mResultaatBreedteInPx;
			lEvalRood.Variabelen = RuntimeData.Variabelen;
			if(lEvalRood.VoerUit() == false)
			{
				RuntimeData.Resultaat = lEvalRood.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij ResultaatBreedteInPx in MaakPatroon operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			bool lResultaatBreedteInPxIsInt;
			// Width and height must convert to integers of at least 1, because they become the
			// Bitmap dimensions below.
			int lResultaatBreedteInPx = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lResultaatBreedteInPxIsInt);
			if(lResultaatBreedteInPxIsInt == false)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mResultaatBreedteInPx + " expressie van verkeerd type bij MaakPatroon operatie voor ResultaatBreedteInPx ( " + lEvalRood.Uitkomst.ToString() + " )";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			if(lResultaatBreedteInPx < 1)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mResultaatBreedteInPx + " waarde is te klein in MaakPatroon operatie (ResultaatBreedteInPx)";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}

			lEvalRood = new DhReEval();
			lEvalRood.Expressie = this.mResultaatHoogteInPx;
			lEvalRood.Variabelen = RuntimeData.Variabelen;
			if(lEvalRood.VoerUit() == false)
			{
				RuntimeData.Resultaat = lEvalRood.Resultaat;
				RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij ResultaatHoogteInPx in MaakPatroon operatie";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			bool lResultaatHoogteInPxIsInt;
			int lResultaatHoogteInPx = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lResultaatHoogteInPxIsInt);
			if(lResultaatHoogteInPxIsInt == false)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mResultaatHoogteInPx + " expressie van verkeerd type bij MaakPatroon operatie (ResultaatHoogteInPx)";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			if(lResultaatHoogteInPx < 1)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = this.mResultaatHoogteInPx + " waarde is te klein in MaakPatroon operatie (ResultaatHoogteInPx)";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}

			// Without PixelsPerMm the factor is 1.0, so MaatReeks values act directly as pixels. A
			// given value must be a positive number. For example, at 2.5 an x of 4 mm becomes
			// pixel 10.
			double lPixelsPerMmWaarde = 1.0;
			if(this.mPixelsPerMm != "")
			{
				lEvalRood.Expressie = this.mPixelsPerMm;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if(lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij PixelsPerMm in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lPixelsPerMmIsDouble;
				lPixelsPerMmWaarde = DhWaarde.ObjectToDouble(lEvalRood.Uitkomst, out lPixelsPerMmIsDouble);
				if(lPixelsPerMmIsDouble == false)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mPixelsPerMm + " expressie van verkeerd type bij MaakPatroon operatie (PixelsPerMm)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if(lPixelsPerMmWaarde <= 0.0)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mPixelsPerMm + " waarde is te klein in MaakPatroon operatie (PixelsPerMm)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}

			// Shadow offsets default to 0, and a shadow is drawn only when at least one of them is
			// non-zero.
			int lSchaduwX = 0;
			if(this.mSchaduwX != "")
			{
				lEvalRood.Expressie = this.mSchaduwX;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if(lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij SchaduwX in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lSchaduwXIsInt;
				lSchaduwX = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lSchaduwXIsInt);
				if (lSchaduwXIsInt == false)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mSchaduwX + " expressie van verkeerd type bij MaakPatroon operatie (Schaduw)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}
			int lSchaduwY = 0;
			if (this.mSchaduwY != "")
			{
				lEvalRood.Expressie = this.mSchaduwY;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij SchaduwY in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				bool lSchaduwYIsInt;
				lSchaduwY = DhWaarde.ObjectToInt(lEvalRood.Uitkomst, out lSchaduwYIsInt);
				if (lSchaduwYIsInt == false)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mSchaduwY + " expressie van verkeerd type bij MaakPatroon operatie (Schaduw)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
			}

			// The file name is an expression whose result must be a string. An empty or whitespace
			// expression leaves it empty, and a random name is generated when saving.
			string lResultaatBestandsnaam = "";
			if (!string.IsNullOrWhiteSpace(mResultaatBestandsnaam))
			{
				lEvalRood = new DhReEval();
				lEvalRood.Expressie = this.mResultaatBestandsnaam;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij ResultaatBestandsnaam in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (!(lEvalRood.Uitkomst is string))
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mResultaatBestandsnaam + " expressie van verkeerd type bij MaakPatroon operatie (ResultaatBestandsnaam)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				lResultaatBestandsnaam = (string)lEvalRood.Uitkomst;
			}

			// The result must be a boxed int exactly, so an expression yielding a double is
			// rejected. The value only sets the resolution stored in the PNG, not the pixel size.
			int lAantalDPI = 96; //standaard voor een goed scherm
			if(!string.IsNullOrWhiteSpace(mAantalDPI))
			{
				lEvalRood = new DhReEval();
				lEvalRood.Expressie = this.mAantalDPI;
				lEvalRood.Variabelen = RuntimeData.Variabelen;
				if (lEvalRood.VoerUit() == false)
				{
					RuntimeData.Resultaat = lEvalRood.Resultaat;
					RuntimeData.Resultaat.Melding = RuntimeData.Resultaat.Melding + " bij AantalDPI in MaakPatroon operatie";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				if (!(lEvalRood.Uitkomst is int))
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = this.mAantalDPI + " expressie van verkeerd type bij MaakPatroon operatie (AantalDPI)";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				lAantalDPI = (int)lEvalRood.Uitkomst;
			}

			// Every disposable created from here on goes into this list, and the finally block
			// disposes it on success, on an early return and on an exception. Bitmaps returned by
			// BepaalBitmap that already belong to the list are not added again.
			List<IDisposable> lTeDisposenObjecten = new List<IDisposable>();
			try
			{
				Bitmap lResultaatBitmap = new Bitmap(lResultaatBreedteInPx, lResultaatHoogteInPx);
				lTeDisposenObjecten.Add(lResultaatBitmap);
				if (lAchtergrondAfbeelding.Count == 0)
				{
					using (Graphics gr = Graphics.FromImage(lResultaatBitmap))
					{
						gr.Clear(lAchtergrondKleur);
					}
				}
				else
				{
					// Only the first remaining background image is used, painted as a brush over
					// the whole result rectangle.
					using (var lAchtergrondTextureBrush = DhBestandsSysteem.LeesBitmapInTextureBrush(DhBestandsSysteem.GeefVolledigPad(lAchtergrondAfbeelding[0].Document.BestandsNaam)))
					{
						using (Graphics lGraphics = Graphics.FromImage(lResultaatBitmap))
						{
							lGraphics.FillRectangle(lAchtergrondTextureBrush, 0, 0, lResultaatBitmap.Width, lResultaatBitmap.Height);
						}
					}
				}

				// Every loaded fill image becomes a weighted candidate. BepaalBitmap later filters
				// the candidates by size per tile and chooses between them by weight or by the
				// even-use marks.
				List<BitmapMetGewicht> lBitmaps = new List<BitmapMetGewicht>();
				if (lVullingen is DhExterneReferentieLijst)
				{
					for (int i = 0; i < lVullingen.Count; i++)
					{
						DhBasisDocument lDocument = lVullingen[i].Document;
						if (lDocument != null && DhReBitmap.IsGeldigeAfbeelding(lDocument.BestandsNaam))
						{
							Bitmap lVullingBitmap = DhReBitmap.LaadBitmap(lDocument.BestandsNaam);
							lTeDisposenObjecten.Add(lVullingBitmap);
							lBitmaps.Add(new BitmapMetGewicht(lVullingBitmap, 1));
						}
					}
				}
				else if (lVullingenLijst != null)
				{
					for (int i = 0; i < lVullingenLijst.Count; i += 2)
					{
						DhExterneReferentieLijst lVullingReferenties = lVullingenLijst[i] as DhExterneReferentieLijst;
						// A group's weight is shared equally among its references. For example,
						// the list [groupA (3 images), 6, groupB (1 image), 2] gives each image of
						// groupA weight 2 and the groupB image weight 2. Images that fail to load
						// still count in the divisor.
						double lGewichtGemiddeld = Convert.ToDouble(lVullingenLijst[i + 1]);
						lGewichtGemiddeld = lGewichtGemiddeld / (double)lVullingReferenties.Count;
						for (int j = 0; j < lVullingReferenties.Count; j++)
						{
							DhBasisDocument lDocument = lVullingReferenties[j].Document;
							if (lDocument != null && DhReBitmap.IsGeldigeAfbeelding(lDocument.BestandsNaam))
							{
								Bitmap lVullingBitmap = DhReBitmap.LaadBitmap(lDocument.BestandsNaam);
								lTeDisposenObjecten.Add(lVullingBitmap);
								lBitmaps.Add(new BitmapMetGewicht(lVullingBitmap, lGewichtGemiddeld));
							}
						}
					}
				}
				
				// Bump maps are attached only when WrapAround is off. A single bump map is shared
				// by every fill image. With several, the i-th bump map goes to the i-th fill
				// image, up to the shorter of the two lists. Then a black height canvas of result
				// size is created, and VoegBitmapToe draws each tile's bump map onto it.
				Bitmap lVullingBumpMap = null;
				//bij uitbreng buiten het plaatje laten we de bumpmap buiten spel
				if (lVullingBumpMaps.Count > 0 && !mWrapAround)
				{
					if (lVullingBumpMaps.Count == 1)
					{
						DhBasisDocument lBumpDocument = lVullingBumpMaps[0].Document;
						if (lBumpDocument != null && DhReBitmap.IsGeldigeAfbeelding(lBumpDocument.BestandsNaam))
						{
							Bitmap lBumpMap = DhReBitmap.LaadBitmap(lBumpDocument.BestandsNaam);
							lTeDisposenObjecten.Add(lBumpMap);
							for (int i = 0; i < lBitmaps.Count; i++)
							{
								lBitmaps[i].BumpMap = lBumpMap;
							}
						}
					}
					else
					{
						int lAantalPassend = Math.Min(lBitmaps.Count, lVullingBumpMaps.Count);
						for (int i = 0; i < lAantalPassend; i++)
						{
							DhBasisDocument lBumpDocument = lVullingBumpMaps[i].Document;
							if (lBumpDocument != null && DhReBitmap.IsGeldigeAfbeelding(lBumpDocument.BestandsNaam))
							{
								Bitmap lBumpMap = DhReBitmap.LaadBitmap(lBumpDocument.BestandsNaam);
								lTeDisposenObjecten.Add(lBumpMap);
								lBitmaps[i].BumpMap = lBumpMap;
							}
						}
					}
					//alle bump maps moeten dezelfde werkingen hebben en de achtergrond en afbeeldingen zijn al gebruikt, dus nieuwe bitmap
					lVullingBumpMap = new Bitmap(lResultaatBitmap.Width, lResultaatBitmap.Height);
					lTeDisposenObjecten.Add(lVullingBumpMap);
					using (Graphics gr2 = Graphics.FromImage(lVullingBumpMap))
					{
						gr2.Clear(Color.Black);
					}
				}

				// The shadow layer has the result's size and is composited over the result after
				// all tiles are placed. In wrap-around mode it is also the source for the height
				// map.
				using (Bitmap lSchaduwBitmap = new Bitmap(lResultaatBitmap.Width, lResultaatBitmap.Height))
				{
					Random lKies = new Random();
					RandAdministratie lRandAdmin = new RandAdministratie();
					// Each tile takes five consecutive values, and the `i + 4` bound keeps the
					// five reads inside the list.
					for (int i = 0; i + 4 < lMaatReeks.Count; i += 5)
					{
						double lX = Convert.ToDouble(lMaatReeks[i]);
						double lY = Convert.ToDouble(lMaatReeks[i + 1]);
						int lGroote1 = Convert.ToInt32(lMaatReeks[i + 2]);
						int lGroote2 = Convert.ToInt32(lMaatReeks[i + 3]);
						float lHoekGraden = float.Parse(lMaatReeks[i + 4].ToString());

						Bitmap lGekozenBumpMap;
						bool lIsGecreeerd;
						// BepaalBitmap returns null only when no fitting image exists and no fill
						// colour was given; that stops the whole operation. A tile it creates
						// itself is flagged through lIsGecreeerd and must be disposed here.
						Bitmap bmp_in = BepaalBitmap(lRandAdmin, lKies, lBitmaps, lX, lY, lGroote1, lGroote2, lPixelsPerMmWaarde, lVullingKleur, lResultaatBreedteInPx, lResultaatHoogteInPx, out lIsGecreeerd, out lGekozenBumpMap);
						if (bmp_in == null)
						{
							RuntimeData.Resultaat = new DhResultaat();
							RuntimeData.Resultaat.Resultaat = false;
							RuntimeData.Resultaat.Melding = "Geen passende vullingafbeelding gevonden. Ook geen geldige RGB waarde (" + lVullingKleurR + "," + lVullingKleurG + "," + lVullingKleurB + ") aanwezig";
							RuntimeData.Resultaat.Object = this;
							DhStackTrace.Pop(RuntimeData.Resultaat);
							return false;
						}

						if(lIsGecreeerd)
						{
							lTeDisposenObjecten.Add(bmp_in);
						}

						VoegBitmapToe(lX, lY, bmp_in, lGekozenBumpMap, lHoekGraden, lPixelsPerMmWaarde, lSchaduwX, lSchaduwY, lResultaatBitmap, lVullingBumpMap);
					}
					// In wrap-around mode the shadow is drawn once for the whole result, not per
					// tile. Each offset gets the in-place position plus a copy shifted by one
					// image width or height. For example, with X offset 5, Y offset 0 and width
					// 100, the X steps are -95 and 5 and the Y step is 0, which gives two
					// MaakSchaduw calls.
					if (lSchaduwX != 0 || lSchaduwY != 0)
					{
						if (mWrapAround)
						{
							List<int> lXStepsLijst = new List<int>();
							List<int> lYStepsLijst = new List<int>();
							if(lSchaduwX == 0)
								lXStepsLijst.Add(0);
							else if(lSchaduwX < 0)
							{
								lXStepsLijst.Add(lSchaduwX);
								lXStepsLijst.Add(lSchaduwX + lResultaatBitmap.Width);
							}
							else if (lSchaduwX > 0)
							{
								lXStepsLijst.Add(lSchaduwX - lResultaatBitmap.Width);
								lXStepsLijst.Add(lSchaduwX);
							}
							if (lSchaduwY == 0)
								lYStepsLijst.Add(0);
							else if (lSchaduwY < 0)
							{
								lYStepsLijst.Add(lSchaduwY);
								lYStepsLijst.Add(lSchaduwY + lResultaatBitmap.Height);
							}
							else if (lSchaduwY > 0)
							{
								lYStepsLijst.Add(lSchaduwY - lResultaatBitmap.Height);
								lYStepsLijst.Add(lSchaduwY);
							}
							foreach (var xStep in lXStepsLijst)
							{
								foreach (var yStap in lYStepsLijst)
								{
									// The start position is the step minus the offset, so each
									// call runs from there to the step itself. The first call
									// above runs from (-100, 0) to (-95, 0).
									MaakSchaduw(lResultaatBitmap, lSchaduwBitmap, xStep - lSchaduwX, yStap - lSchaduwY, xStep, yStap);
								}
							}
						}
					}
					using (Graphics gr3 = Graphics.FromImage(lResultaatBitmap))
					{
						gr3.DrawImage(lSchaduwBitmap, 0, 0, lSchaduwBitmap.Width, lSchaduwBitmap.Height);
					}

					// In wrap-around mode, lVullingBumpMap is still null here because the bump map
					// branch requires WrapAround off. A height map is now derived from the shadow
					// layer instead.
					if (mWrapAround)
					{
						lVullingBumpMap = new Bitmap(lResultaatBitmap.Width, lResultaatBitmap.Height);
						lTeDisposenObjecten.Add(lVullingBumpMap);
						using (Graphics gr2 = Graphics.FromImage(lVullingBumpMap))
						{
							gr2.Clear(Color.Black);

							// Create a color matrix object  
							ColorMatrix matrix = new ColorMatrix();

							// The zeroed diagonal removes the original RGB, alpha is kept, and the
							// translation row adds 1 to R, G and B. Each shadow pixel becomes
							// white with its own alpha, so on the black canvas the brightness
							// follows the shadow's opacity.
							matrix.Matrix00 = 0.0f;
							matrix.Matrix11 = 0.0f;
							matrix.Matrix22 = 0.0f;
							matrix.Matrix33 = 1.0f;
							matrix.Matrix40 = 1.0f;
							matrix.Matrix41 = 1.0f;
							matrix.Matrix42 = 1.0f;
							// Create image attributes  
							using(var attributes = new ImageAttributes())
							{
								// Set the color matrix attribute  
								attributes.SetColorMatrix(matrix);
								var lRect = new Rectangle(0, 0, lSchaduwBitmap.Width, lSchaduwBitmap.Height);
								gr2.DrawImage(lSchaduwBitmap, lRect, lRect.X, lRect.Y, lRect.Width, lRect.Height, GraphicsUnit.Pixel, attributes);
							}
						}
					}
				}
				DhProgrammaSessie lProgrammaSessie = DhProgrammaSessies.HuidigeProgrammaSessie;
				string lVolledigResultaatBestandsnaam;
				if (string.IsNullOrWhiteSpace(lResultaatBestandsnaam))
				{
					//bestandsnaam is niet opgegeven, doen eigen temp maken
					lResultaatBestandsnaam = Path.GetRandomFileName() + ".png";
					// The generated name is placed directly in the session's temporary folder and
					// registered so the session can clean it up.
					lVolledigResultaatBestandsnaam = Path.Combine(lProgrammaSessie.TijdelijkeMapNaam, lResultaatBestandsnaam);
					//automatische cleaning op basis van naam
					lProgrammaSessie.RegistreerTijdelijkBestand(lVolledigResultaatBestandsnaam);
				}
				else
				{
					//bestandsnaam wel opgegeven, doen temp map en daarin de bestandsnaam zoals hier gebruikt
					string lTempSubMapNaam = Path.GetRandomFileName();
					// A chosen name gets its own random subfolder, so runs with the same name
					// write to different paths. Both the file and the folder, with a trailing
					// separator, are registered for cleanup.
					string lVolledigTempSubMapNaam = Path.Combine(lProgrammaSessie.TijdelijkeMapNaam, lTempSubMapNaam);
					if (!Directory.Exists(lVolledigTempSubMapNaam))
					{
						Directory.CreateDirectory(lVolledigTempSubMapNaam);
					}
					lVolledigResultaatBestandsnaam = Path.Combine(lVolledigTempSubMapNaam, lResultaatBestandsnaam);
					//automatische cleaning op basis van map zodat de hele subdirectory wordt opgeruimd
					lProgrammaSessie.RegistreerTijdelijkBestand(lVolledigResultaatBestandsnaam);
					lProgrammaSessie.RegistreerTijdelijkeMap(lVolledigTempSubMapNaam + Path.DirectorySeparatorChar);
				}

				// Only the stored DPI metadata changes; the pixel dimensions stay as computed.
				lResultaatBitmap.SetResolution(lAantalDPI, lAantalDPI);
				lResultaatBitmap.Save(lVolledigResultaatBestandsnaam, ImageFormat.Png);
				string lVullingBumpMapBestandsNaam = null;
				if (lVullingBumpMap != null)
				{
					// The height map sits next to the result with "_height" before the extension.
					// For example, "tegel.png" gives "tegel_height.png".
					lVullingBumpMapBestandsNaam = Path.Combine(Path.GetDirectoryName(lVolledigResultaatBestandsnaam), Path.GetFileNameWithoutExtension(lVolledigResultaatBestandsnaam) + "_height" + Path.GetExtension(lVolledigResultaatBestandsnaam));
					lVullingBumpMap.SetResolution(lAantalDPI, lAantalDPI);
					lVullingBumpMap.Save(lVullingBumpMapBestandsNaam, ImageFormat.Png);
					lProgrammaSessie.RegistreerTijdelijkBestand(lVullingBumpMapBestandsNaam);
				}

				// The result variable receives a reference list with the pattern PNG first and the
				// height map second, when one was made.
				DhExterneReferentieLijst lReferenties = new DhExterneReferentieLijst();
				DhExterneReferentie lReferentie = new DhExterneReferentie();
				lReferentie.Document = new DhBasisDocument();
				lReferentie.Document.BestandsNaam = lVolledigResultaatBestandsnaam;
				lReferenties.Add(lReferentie);
				if(lVullingBumpMapBestandsNaam != null)
				{
					lReferentie = new DhExterneReferentie();
					lReferentie.Document = new DhBasisDocument();
					lReferentie.Document.BestandsNaam = lVullingBumpMapBestandsNaam;
					lReferenties.Add(lReferentie);
				}

				// ControleerEnZetWaarde refuses a value that does not fit the variable's type;
				// that is reported as a failure of the operation.
				DhReVariabele lResultaatAfbeeldingVariabele = RuntimeData.Variabelen[this.mResultaatAfbeelding];
				if (lResultaatAfbeeldingVariabele.ControleerEnZetWaarde(lReferenties) == false)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Variabele " + lResultaatAfbeeldingVariabele.Naam + " krijgt een niet-compatibele waarde";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return true;
			}
			finally
			{
				// The result bitmap is disposed here too, so after the save above only the files
				// on disk and the references in the variable remain.
				foreach(var lTeDisposenObject in lTeDisposenObjecten)
				{
					if (lTeDisposenObject != null)
						lTeDisposenObject.Dispose();
				}
			}
		}

		/// <summary>
		/// Controleert of alle variabelen op het juiste type zijn ingesteld
		/// De resultaten worden doorgegeven via de Resultaten collectie
		/// De Resultaten worden niet gewist voor invoeren
		/// </summary>
		/// <param name="Resultaten">De collectie waar de resultaten in komen te staan</param>
		/// <param name="Variabelen">De collectie met variabelen</param>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			// Checks the parameters at design time and appends each problem to Resultaten without
			// stopping at the first one. Existing results are kept. One evaluator is reused for
			// all expressions.
			DhReEval lEval = new DhReEval();
			lEval.Variabelen = Variabelen;

			// A fill needs either a fill-image variable or all three fill colour expressions. For
			// example, an empty image name with only R and G filled is reported.
			if (this.mVullingAfbeeldingen == "")
			{
				if(this.mVullingKleurR == "" || this.mVullingKleurG == "" || this.mVullingKleurB == "")
				{
					DhResultaat lResultaat = new DhResultaat();
					lResultaat.Resultaat = false;
					lResultaat.Melding = "VullingAfbeeldingen of VullingKleur moet ingevuld zijn bij MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}

			if (this.mVullingAfbeeldingen != "" && Variabelen.Controleer(this.mVullingAfbeeldingen) == false)
			{
				DhResultaat lResultaat = new DhResultaat();
				lResultaat.Resultaat = false;
				lResultaat.Melding = this.mVullingAfbeeldingen + " variabele bestaat niet bij MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}

			if (this.mVullingBumpMaps != "" && Variabelen.Controleer(this.mVullingBumpMaps) == false)
			{
				DhResultaat lResultaat = new DhResultaat();
				lResultaat.Resultaat = false;
				lResultaat.Melding = this.mVullingBumpMaps + " variabele bestaat niet bij MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}

			if (this.mVullingKleurR != "")
			{
				lEval.Expressie = this.mVullingKleurR;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in VullingKleurRood uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mVullingKleurG != "")
			{
				lEval.Expressie = this.mVullingKleurG;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in VullingKleurGroen uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mVullingKleurB != "")
			{
				lEval.Expressie = this.mVullingKleurB;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in VullingKleurBlauw uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}

			// The same rule applies to the background: either an image variable or all three
			// background colour expressions.
			if (this.mAchtergrondAfbeelding == "")
			{
				if(this.mAchtergrondKleurR == "" || this.mAchtergrondKleurG == "" || this.mAchtergrondKleurB == "")
				{
					DhResultaat lResultaat = new DhResultaat();
					lResultaat.Resultaat = false;
					lResultaat.Melding = "AchtergrondAfbeeldingen of AchtergrondKleur moet ingevuld zijn bij MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}

			if (this.mAchtergrondAfbeelding != "" && Variabelen.Controleer(this.mAchtergrondAfbeelding) == false)
			{
				DhResultaat lResultaat = new DhResultaat();
				lResultaat.Resultaat = false;
				lResultaat.Melding = this.mAchtergrondAfbeelding + " variabele bestaat niet bij MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}

			if (this.mAchtergrondKleurR != "")
			{
				lEval.Expressie = this.mAchtergrondKleurR;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in AchtergrondKleurRood uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mAchtergrondKleurG != "")
			{
				lEval.Expressie = this.mAchtergrondKleurG;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in AchtergrondKleurGroen uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mAchtergrondKleurB != "")
			{
				lEval.Expressie = this.mAchtergrondKleurB;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in AchtergrondKleurBlauw uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}

			// The size series and result variables are checked as names, while width and height
			// are checked as expressions even when empty.
			if (Variabelen.Controleer(this.mMaatReeks) == false)
			{
				DhResultaat lResultaat = new DhResultaat();
				lResultaat.Resultaat = false;
				lResultaat.Melding = this.mMaatReeks + " variabele bestaat niet bij MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}
			lEval.Expressie = this.mResultaatBreedteInPx;
			if (lEval.Controleer() == false)
			{
				DhResultaat lResultaat = lEval.Resultaat;
				lResultaat.Melding = lResultaat.Melding + " in Breedte uit MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}
			lEval.Expressie = this.mResultaatHoogteInPx;
			if (lEval.Controleer() == false)
			{
				DhResultaat lResultaat = lEval.Resultaat;
				lResultaat.Melding = lResultaat.Melding + " in Hoogte uit MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}
			if (this.mPixelsPerMm != "")
			{
				lEval.Expressie = this.mPixelsPerMm;
				lEval.Variabelen = Variabelen;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in element uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mSchaduwX != "")
			{
				lEval.Expressie = this.mSchaduwX;
				lEval.Variabelen = Variabelen;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in element uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mSchaduwY != "")
			{
				lEval.Expressie = this.mSchaduwY;
				lEval.Variabelen = Variabelen;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in element uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (this.mResultaatBestandsnaam != "")
			{
				lEval.Expressie = this.mResultaatBestandsnaam;
				lEval.Variabelen = Variabelen;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in element uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
			if (Variabelen.Controleer(this.mResultaatAfbeelding) == false)
			{
				DhResultaat lResultaat = new DhResultaat();
				lResultaat.Resultaat = false;
				lResultaat.Melding = this.mResultaatAfbeelding + " variabele bestaat niet bij MaakPatroon operatie";
				lResultaat.Object = this;
				Resultaten.Add(lResultaat);
			}
			// AantalDPI passes when it is the name of a known variable; otherwise it is checked as
			// an expression.
			if (Variabelen.Controleer(mAantalDPI) == false)
			{
				lEval.Expressie = this.mAantalDPI;
				lEval.Variabelen = Variabelen;
				if (lEval.Controleer() == false)
				{
					DhResultaat lResultaat = lEval.Resultaat;
					lResultaat.Melding = lResultaat.Melding + " in element uit MaakPatroon operatie";
					lResultaat.Object = this;
					Resultaten.Add(lResultaat);
				}
			}
		}

		/// <summary>
		/// Met deze procedure worden de Zoek->Variabelen en Vervang->Variabelen figuren afgehandeld
		/// </summary>
		/// <param name="ZoekenVervangenInfo"></param>
		/// <param name="Resultaten">De DhFormulierResultaten waarbij nieuwe resultaten toegevoegd kunnen worden</param>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			// Searching stops at the first parameter that uses the variable and adds one result
			// showing the statement. Replacing visits every parameter and adds one result when
			// anything changed. Name fields are compared whole with DhBasisVariabelen.Compare,
			// while expression fields go through DhReEval, so references inside an expression are
			// also found and renamed.
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				string lZoekWaarde = (string)ZoekenVervangenInfo.ZoekObject;
				DhReEval lEval = new DhReEval();
				bool ldoe = DhBasisVariabelen.Compare(lZoekWaarde, this.mVullingAfbeeldingen) == 0;
				if (!ldoe)
					ldoe = DhBasisVariabelen.Compare(lZoekWaarde, this.mVullingBumpMaps) == 0;
				if (!ldoe)
					ldoe = DhBasisVariabelen.Compare(lZoekWaarde, this.mAchtergrondAfbeelding) == 0;
				if (!ldoe)
					ldoe = DhBasisVariabelen.Compare(lZoekWaarde, this.mMaatReeks) == 0;
				if (!ldoe)
				{
					lEval.Expressie = this.mVullingKleurR;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mVullingKleurG;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mVullingKleurB;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mAchtergrondKleurR;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mAchtergrondKleurG;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mAchtergrondKleurB;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mResultaatBreedteInPx;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mResultaatHoogteInPx;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mPixelsPerMm;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mSchaduwX;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
				{
					lEval.Expressie = this.mSchaduwY;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}
				if (!ldoe)
					ldoe = DhBasisVariabelen.Compare(lZoekWaarde, this.mResultaatAfbeelding) == 0;
				// ResultaatBestandsnaam is compared as a whole name here, not searched inside as
				// an expression.
				if (!ldoe)
					ldoe = DhBasisVariabelen.Compare(lZoekWaarde, this.mResultaatBestandsnaam) == 0;
				if (!ldoe)
				{
					lEval.Expressie = this.mAantalDPI;
					ldoe = lEval.ZoekVariabele(lZoekWaarde);
				}

				if (ldoe)
				{
					DhResultaat lResultaat = new DhResultaat();
					lResultaat.Object = this;
					lResultaat.Melding = this.ToString();
					Resultaten.Add(lResultaat);
				}
			}
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				string lZoekWaarde = (string)ZoekenVervangenInfo.ZoekObject;
				string lVervangWaarde = (string)ZoekenVervangenInfo.VervangObject;
				bool lIsVervangen = false;
				DhReEval lEval = new DhReEval();
				if (DhBasisVariabelen.Compare(lZoekWaarde, this.mVullingAfbeeldingen) == 0)
				{
					this.mVullingAfbeeldingen = lVervangWaarde;
					lIsVervangen = true;
				}
				if (DhBasisVariabelen.Compare(lZoekWaarde, this.mVullingBumpMaps) == 0)
				{
					this.mVullingBumpMaps = lVervangWaarde;
					lIsVervangen = true;
				}
				if (DhBasisVariabelen.Compare(lZoekWaarde, this.mAchtergrondAfbeelding) == 0)
				{
					this.mAchtergrondAfbeelding = lVervangWaarde;
					lIsVervangen = true;
				}
				if (DhBasisVariabelen.Compare(lZoekWaarde, this.mMaatReeks) == 0)
				{
					this.mMaatReeks = lVervangWaarde;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mVullingKleurR;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mVullingKleurR = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mVullingKleurG;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mVullingKleurG = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mVullingKleurB;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mVullingKleurB = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mAchtergrondKleurR;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mAchtergrondKleurR = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mAchtergrondKleurG;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mAchtergrondKleurG = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mAchtergrondKleurB;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mAchtergrondKleurB = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mResultaatBreedteInPx;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mResultaatBreedteInPx = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mResultaatHoogteInPx;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mResultaatHoogteInPx = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mPixelsPerMm;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mPixelsPerMm = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mSchaduwX;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mSchaduwX = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mSchaduwY;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mSchaduwY = lEval.Expressie;
					lIsVervangen = true;
				}
				lEval.Expressie = this.mAantalDPI;
				if (lEval.VervangVariabele(lZoekWaarde, lVervangWaarde))
				{
					this.mAantalDPI = lEval.Expressie;
					lIsVervangen = true;
				}
				if (DhBasisVariabelen.Compare(lZoekWaarde, this.mResultaatAfbeelding) == 0)
				{
					this.mResultaatAfbeelding = lVervangWaarde;
					lIsVervangen = true;
				}
				if (DhBasisVariabelen.Compare(lZoekWaarde, this.mResultaatBestandsnaam) == 0)
				{
					this.mResultaatBestandsnaam = lVervangWaarde;
					lIsVervangen = true;
				}
				if (lIsVervangen)
				{
					DhResultaat lResultaat = new DhResultaat();
					lResultaat.Object = this;
					lResultaat.Melding = this.ToString();
					Resultaten.Add(lResultaat);
				}
			}
			// The base handles its own fields for both actions after this class's parameters.
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}

		/// <summary>
		/// Draws one tile onto the result and, when both bump maps are given, its bump map onto the
		/// height canvas. StartX and StartY arrive in millimetres. In wrap-around mode, a tile that
		/// leaves the canvas is drawn again shifted by the canvas size, so it reappears on the
		/// opposite edge.
		/// </summary>
		private void VoegBitmapToe(double StartX, double StartY, Bitmap bmp_in, Bitmap BumpMapIn, float AantalGradenRoteren, double PixelsPerMmWaarde, int SchaduwXWaarde, int SchaduwYWaarde, Bitmap bmp_resultaat, Bitmap BumpMapResultaat)
		{
			List<IDisposable> lTeDisposenObjecten = new List<IDisposable>();
			try
			{
				// Millimetres become pixels through PixelsPerMm, and Convert.ToInt32 rounds to the
				// nearest whole pixel. For example, 4.3 mm at 2.5 pixels per mm is 10.75, which
				// gives pixel 11.
				StartX *= PixelsPerMmWaarde; 
				StartY *= PixelsPerMmWaarde;
				int lStartX = Convert.ToInt32(StartX);
				int lStartY = Convert.ToInt32(StartY);

				// Rotation produces new bitmaps, which are disposed at the end. The unrotated
				// bmp_in and BumpMapIn belong to the caller and are left alone.
				if (AantalGradenRoteren != 0)
				{
					bmp_in = DhReBitmap.RoteerBitmap(bmp_in, AantalGradenRoteren);
					lTeDisposenObjecten.Add(bmp_in);

					if (BumpMapIn != null && BumpMapResultaat != null)
					{
						BumpMapIn = DhReBitmap.RoteerBitmap(BumpMapIn, AantalGradenRoteren);
						lTeDisposenObjecten.Add(BumpMapIn);
					}
				}

				int lIngangHoogteInPixels = bmp_in.Height;
				int lIngangBreedteInPixels = bmp_in.Width;
				int lUitgangHoogteInPixels = bmp_resultaat.Height;
				int lUitgangBreedteInPixels = bmp_resultaat.Width;

				// Each axis gets the start position plus one wrapped copy per crossed edge. On a
				// canvas 100 wide, a tile 30 wide at -10 gives X steps -10 and 90, and one at 85
				// gives 85 and -15. The X and Y lists are combined, so a corner tile is drawn up
				// to four times.
				List<int> lXStepsLijst = new List<int>() { lStartX };
				if (mWrapAround)
				{
					if (lStartX < 0)
					{
						lXStepsLijst.Add(lStartX + lUitgangBreedteInPixels);
					}
					if (lStartX + lIngangBreedteInPixels > lUitgangBreedteInPixels)
					{
						lXStepsLijst.Add(lStartX - lUitgangBreedteInPixels);
					}
				}
				List<int> lYStepsLijst = new List<int>() { lStartY };
				if (mWrapAround)
				{
					if (lStartY < 0)
					{
						lYStepsLijst.Add(lStartY + lUitgangHoogteInPixels);
					}
					if (lStartY + lIngangHoogteInPixels > lUitgangHoogteInPixels)
					{
						lYStepsLijst.Add(lStartY - lUitgangHoogteInPixels);
					}
				}

				Graphics gra = Graphics.FromImage(bmp_resultaat);
				lTeDisposenObjecten.Add(gra);

				Graphics graBump = null;
				if (BumpMapResultaat != null)
				{
					graBump = Graphics.FromImage(BumpMapResultaat);
					lTeDisposenObjecten.Add(graBump);
				}
				foreach (var lXStap in lXStepsLijst)
				{
					foreach (var lYStap in lYStepsLijst)
					{
						// Without wrap-around, the shadow is drawn per tile just before the tile
						// itself. In wrap-around mode, VoerUit draws it once after all tiles.
						if (SchaduwXWaarde != 0 || SchaduwYWaarde != 0)
						{
							if (!mWrapAround)
							{
								//bij alleen aan 1 kant raand moet je de schaduw nu pas tekenen, anders tekenen over de randmaker
								int lVanSchaduwX = lXStap + SchaduwXWaarde;
								int lVanSchaduwY = lYStap + SchaduwYWaarde;
								MaakSchaduw(bmp_resultaat, bmp_in, lXStap, lYStap, lVanSchaduwX, lVanSchaduwY);
							}
						}
						// The tile is drawn at its own pixel size. Its size was matched to the
						// MaatReeks dimensions in BepaalBitmap, not scaled here.
						gra.DrawImage(bmp_in, lXStap, lYStap, bmp_in.Width, bmp_in.Height);
						if (graBump != null && BumpMapIn != null)
						{
							graBump.DrawImage(BumpMapIn, lXStap, lYStap, BumpMapIn.Width, BumpMapIn.Height);
						}
					}
				}
			}
			finally
			{
				foreach(var lDispose in lTeDisposenObjecten)
				{
					if (lDispose != null)
						lDispose.Dispose();
				}
			}
		}

		/// <summary>
		/// Chooses the bitmap for one tile, together with its bump map, from recorded edge tiles,
		/// size-matching candidates or a plain colour tile. MaxX and MaxY are the result's pixel
		/// width and height. IsGecreeerd tells the caller that the returned bitmap is new and must
		/// be disposed; otherwise it is owned elsewhere.
		/// </summary>
		private Bitmap BepaalBitmap(RandAdministratie RandAdmin, Random Kies, List<BitmapMetGewicht> Bitmaps, double X, double Y, int Breedte, int Hoogte, double PixelsPerMmWaarde, Color VullingKleur, int MaxX, int MaxY, out bool IsGecreeerd, out Bitmap GekozenBumpMap)
		{
			Bitmap lResultaat = null;
			IsGecreeerd = false;
			GekozenBumpMap = null;

			// The tile's position and size are converted to pixels here for the edge bookkeeping
			// and for a possible plain tile.
			int lXInPixels = Convert.ToInt32(X*PixelsPerMmWaarde);
			int lYInPixels = Convert.ToInt32(Y*PixelsPerMmWaarde);
			int lBreedteInPixels = Convert.ToInt32(Breedte*PixelsPerMmWaarde);
			int lHoogteInPixels = Convert.ToInt32(Hoogte*PixelsPerMmWaarde);

			bool lToevoegenXRand = false;
			bool lToevoegenYRand = false;
			// Without wrap-around, RandAdmin reports whether the tile cuts the horizontal or
			// vertical edge. If it holds a bitmap for that edge position, that bitmap is returned
			// at once. The X edge is checked first, so when both are cut only the X lookup is
			// tried, although both edges are recorded further down.
			if(!mWrapAround)
			{
				lToevoegenXRand = RandAdmin.SnijdtRand(lXInPixels, lBreedteInPixels, MaxX);
				lToevoegenYRand = RandAdmin.SnijdtRand(lYInPixels, lHoogteInPixels, MaxY);
				if(lToevoegenXRand)
				{
					lResultaat = RandAdmin.GeefXRandBitmap(lYInPixels, MaxY, out GekozenBumpMap);
					if(lResultaat != null)
						return lResultaat;
					//anders een passende afbeelding zoeken
				}
				else if(lToevoegenYRand)
				{
					lResultaat = RandAdmin.GeefYRandBitmap(lXInPixels, MaxX, out GekozenBumpMap);
					if(lResultaat != null)
						return lResultaat;
					//anders een passende afbeelding zoeken
				}
			}

			// lBitmaps collects every candidate whose pixel size lies within one pixel of the
			// requested size. For example, 10 mm at 2.5 pixels per mm accepts widths from 24 to
			// 26. lBitmapsPassend keeps only those not yet used, and only in even-use mode.
			List<BitmapMetGewicht> lBitmaps = new List<BitmapMetGewicht>();
			List<BitmapMetGewicht> lBitmapsPassend = new List<BitmapMetGewicht>();

			//Bitmaps bestaan uit (bestandsnaam of afbeelding, gewicht)
			//Eerst alle passende bitmaps die bekend zijn in een lijst
			for (int i = 0; i < Bitmaps.Count; i++)
			{
				//Bitmap is geladen uit bestand of is lege bitmap met achtergondWaarde)
				if (Bitmaps[i].Bitmap != null &&
					Bitmaps[i].Bitmap.Width >= Breedte * PixelsPerMmWaarde - 1 &&
					Bitmaps[i].Bitmap.Width <= Breedte * PixelsPerMmWaarde + 1 &&
					Bitmaps[i].Bitmap.Height >= Hoogte * PixelsPerMmWaarde - 1 &&
					Bitmaps[i].Bitmap.Height <= Hoogte * PixelsPerMmWaarde + 1)
				{
					lBitmaps.Add(Bitmaps[i]);
					if(mEvenredigGebruikAfbeeldingen && !Bitmaps[i].ReedsGebruikt)
					{
						//Alle bitmaps die nog niet gebruikt zijn op dit moment
						lBitmapsPassend.Add(Bitmaps[i]);
					}
				}
			}

			//Besluiten via evenredige verdeling
			if(mEvenredigGebruikAfbeeldingen)
			{
				// When every fitting candidate has been used, the marks are cleared and no bitmap
				// is chosen yet. The weighted choice below then picks from all of them, so the
				// next round starts again.
				if (lBitmapsPassend.Count == 0)
				{
					//Nog niets mee tekenen, van alle lege de vlaggen weer verwijderen
					for(var i = 0; i < lBitmaps.Count; i++)
					{
						lBitmaps[i].ReedsGebruikt = false;
					}
				}
				else if (lBitmapsPassend.Count == 1)
				{
					lResultaat = lBitmapsPassend[0].Bitmap;
					GekozenBumpMap = lBitmapsPassend[0].BumpMap;
					lBitmapsPassend[0].ReedsGebruikt = true;
				}
				else
				{
					// Among unused candidates the choice is uniform; the chosen one is marked so
					// later tiles prefer the others.
					int lRandomValue = (int)Kies.Next(lBitmapsPassend.Count);
					lResultaat = lBitmapsPassend[lRandomValue].Bitmap;
					GekozenBumpMap = lBitmapsPassend[lRandomValue].BumpMap;
					lBitmapsPassend[lRandomValue].ReedsGebruikt = true;
				}
			}
			//Als niet passend gebruik of nog niks passends gebruikt kunnen we nu of een kleur nemen of lege bitmap, of uit alle oude kiezen
			if(lResultaat == null)
			{
				// Without any fitting candidate, a plain tile in the fill colour is made. Without
				// a fill colour, null is returned and VoerUit fails the operation.
				if (lBitmaps.Count == 0)
				{
					//als Colour.Empty kun je geen patroon maken.
					//Beter om dit te voorkomen dan om met een legege afbeelding te werken waar
					//bijvoorbeeld het midden uitgesneden bij voorbaat al wordt gehouden
					if (VullingKleur == Color.Empty)
					{
						return null;
					}

					//Geen gewogen bitmaps, creeer lege bitmap
					lResultaat = new Bitmap(lBreedteInPixels, lHoogteInPixels);
					// The plain tile is new to this call, so the caller must dispose it.
					IsGecreeerd = true;
					using (Graphics gr = Graphics.FromImage(lResultaat))
					{
						gr.Clear(VullingKleur);
					}
				}
				else if (lBitmaps.Count == 1)
				{
					lResultaat = lBitmaps[0].Bitmap;
					GekozenBumpMap = lBitmaps[0].BumpMap;
					// The mark is set to the current even-use setting. Outside that mode it is
					// cleared rather than set.
					lBitmaps[0].ReedsGebruikt = mEvenredigGebruikAfbeeldingen;
				}
				else
				{
					GekozenBumpMap = null;
					//Kies random op basis van gewicht
					double lSomGewicht = lBitmaps.Select(bitmapMetGewicht => bitmapMetGewicht.Gewicht).Sum();
					// Weighted draw: a random fraction of the total weight is walked through the
					// candidates, subtracting each weight until one covers the remainder. With
					// weights 1 and 3 and a random value of 0.6, the target is 2.4. It exceeds 1,
					// leaving 1.4, which is covered by 3, so the second candidate is chosen.
					double lRandom = Kies.NextDouble();
					double lResultaatGewicht = lRandom * lSomGewicht;
					foreach (var bitmapMetGewicht in lBitmaps)
					{
						if (lResultaatGewicht <= bitmapMetGewicht.Gewicht)
						{
							lResultaat = bitmapMetGewicht.Bitmap;
							GekozenBumpMap = bitmapMetGewicht.BumpMap;
							//heeft zin om het bij te houden want in demmodus kun je al het aanwezig zijn van dhafbeeldingen soms ook gebruiken
							//om alles gelijkmatig te krijgen
							bitmapMetGewicht.ReedsGebruikt = mEvenredigGebruikAfbeeldingen;	
							break;
						}
						lResultaatGewicht -= bitmapMetGewicht.Gewicht;
					}
				}
			}
			// The chosen bitmap is recorded for every edge the tile cuts. Later tiles that cut the
			// same edge position can then get the same bitmap from RandAdmin.
			if (lToevoegenXRand)
			{
				RandAdmin.VoegToeAanXRand(lYInPixels, MaxY, lResultaat, GekozenBumpMap);
			}
			if(lToevoegenYRand)
			{
				RandAdmin.VoegToeAanYRand(lXInPixels, MaxX, lResultaat, GekozenBumpMap);
			}

			return lResultaat;
		}

		/// <summary>
		/// Draws a shadow between bmp_doel and bmp_schaduw through DhReBitmap.DrawBitmapSchaduw,
		/// from offset (XVan, YVan) towards (XTot, YTot). In both callers start and end differ by
		/// the shadow offset, which is non-zero there, so the number of steps is at least 1.
		/// </summary>
		private void MaakSchaduw(Bitmap bmp_doel, Bitmap bmp_schaduw, int XVan, int YVan, int XTot, int YTot)
		{
			if(mGeleidelijkeSchaduw)
			{
				// The step count is the larger axis distance, and each step passes 1/steps as the
				// last argument, against 0.5 for the single draw. For example, from (0,0) to (4,2)
				// gives 4 steps of 0.25 each. With Math.Round rounding halves to even, the points
				// are (1,0), (2,1), (3,2) and (4,2).
				int lAantalStappen = Math.Max(Math.Abs(XTot - XVan), Math.Abs(YTot - YVan));
				float lCopyStap = 1.0f / lAantalStappen;
				double lXStap = XTot - XVan;
				lXStap /= lAantalStappen;
				double lYStap = YTot - YVan;
				lYStap /= lAantalStappen;
				for(int lHuidigeStap = 1; lHuidigeStap <= lAantalStappen; lHuidigeStap++)
				{
					int lStapXTot = Convert.ToInt32(Math.Round(XVan + lHuidigeStap * lXStap));
					int lStapYTot = Convert.ToInt32(Math.Round(YVan + lHuidigeStap * lYStap));
					DhReBitmap.DrawBitmapSchaduw(bmp_doel, bmp_schaduw, new Point(lStapXTot, lStapYTot), lCopyStap);
				}
			}
			else
				DhReBitmap.DrawBitmapSchaduw(bmp_doel, bmp_schaduw, new Point(XTot, YTot), 0.5);
		}
	}
}
