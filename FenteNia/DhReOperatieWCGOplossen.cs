/*
 * A recipe operation that reads a geometry variable named by DhgIn, evaluates an optional
 * PadVoorKnooplijnen expression to a directory path, runs a private routine on both, and stores
 * the resulting geometry in the variable named by DhgUit. The three name strings are the
 * operation's only state. Every copy, compare, binary, XML and text round-trip carries all three
 * and then defers to the base operation. Controleer validates the names before a run. VoerUit
 * performs the run and reports each failure through RuntimeData.Resultaat instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhDocument;

namespace FenteNia
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieWCGOplossen : DhReOperatie
	{
		#region constructoren
		public DhReOperatieWCGOplossen()
		{
			DhgIn = "";
			PadVoorKnooplijnen = "";
			DhgUit = "";
		}

		public DhReOperatieWCGOplossen(System.Guid ObjectId)
			: base(ObjectId)
		{
			DhgIn = "";
			PadVoorKnooplijnen = "";
			DhgUit = "";
		}

		public DhReOperatieWCGOplossen(DhReOperatieWCGOplossen Object)
			: base(Object)
		{
			DhgIn = Object.DhgIn;
			PadVoorKnooplijnen = Object.PadVoorKnooplijnen;
			DhgUit = Object.DhgUit;
		}

		/// <summary>
		/// Used only by ContextCopy: it takes the id and context of a base-class context copy, and
		/// ContextCopy then fills in the three names.
		/// </summary>
		private DhReOperatieWCGOplossen(DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			DhgIn = "";
			PadVoorKnooplijnen = "";
			DhgUit = "";
		}

		/// <summary>
		/// Parses the single-line text form written by Write(TextWriter, int), for example "uit :=
		/// Los in op; PadVoorKnooplijnen: pad". VarNaam supplies the part left of the assignment.
		/// On a malformed line it reports an error through the reader and returns with DhgIn and
		/// the path left empty.
		/// </summary>
		public DhReOperatieWCGOplossen(DhReTekstOperatieLezer Lezer, string VarNaam, List<string> VoorCommentaar)
		{
			DhgIn = "";
			PadVoorKnooplijnen = "";
			DhgUit = VarNaam;

			// Drops the first four characters of the first line before searching for keywords, so
			// the " op" search runs on the text that follows them.
			VoorCommentaar[0] = VoorCommentaar[0].Substring(4);
			int Index = Lezer.ZoekKeyword(VoorCommentaar, " op");
			if (Index < 0)
			{
				Lezer.MaakFoutmelding("Illegale WCGOplossen operatie");
				return;
			}

			List<string> DeelString = new List<string>();
			List<string> Rest = new List<string>();
			Lezer.SplitsOpKeyword(VoorCommentaar, Index, " op", DeelString, Rest);

			if (Lezer.ZoekKeyword(VoorCommentaar, "; PadVoorKnooplijnen: ") < 0)
			{
				Lezer.MaakFoutmelding("Illegale WCGOplossen operatie");
				return;
			}

			List<string> DhgInDelen = new List<string>();
			List<string> PadDelen = new List<string>();
			Lezer.SplitsOpKeyword(Rest, Index, "; PadVoorKnooplijnen: ", DhgInDelen, PadDelen);

			// DeelString holds the text before " op", which becomes the input variable name. The
			// path is the text after the PadVoorKnooplijnen keyword.
			mDhgIn = Lezer.MaakVolledigeString(DeelString);
			mPadVoorKnooplijnen = Lezer.MaakVolledigeString(PadDelen);
		}
		#endregion

		#region operatie properties
		/// <summary>
		/// Used both as the XML element name and as the context string in XML read errors.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReOperatieWCGOplossen";

		public override string Naam
		{
			get
			{
				return "WCG Oplossen";
			}
			// The display name is fixed, so any attempt to rename the operation throws.
			set
			{
				throw new LorsaLin.DhException("Operatie naam kun je niet veranderen");
			}
		}
		#endregion operatie properties

		#region properties
		private string mDhgIn;
		public string DhgIn
		{
			get { return mDhgIn; }
			set { mDhgIn = value; }
		}

		private string mPadVoorKnooplijnen;
		public string PadVoorKnooplijnen
		{
			get { return mPadVoorKnooplijnen; }
			set { mPadVoorKnooplijnen = value; }
		}

		private string mDhgUit;
		public string DhgUit
		{
			get { return mDhgUit; }
			set { mDhgUit = value; }
		}
		#endregion properties

		#region HelpTekst
		public override string HelpTekst
		{
			get
			{
				return "Lost knopen op en maakt gaten voor kozijnen in RalviTia-modellen.";
			}
		}
		#endregion HelpTekst

		#region basis methodes
		/// <summary>
		/// Compares the three names only when both objects are this type. Otherwise the decision is
		/// left entirely to the base class.
		/// </summary>
		public override bool Equals(LorsaLin.IDhBasisObject obj)
		{
			if (obj is DhReOperatieWCGOplossen)
			{
				if (!base.Equals(obj))
					return false;

				DhReOperatieWCGOplossen Object = obj as DhReOperatieWCGOplossen;

				if (Object.mDhgIn != mDhgIn)
					return false;
				if (Object.mPadVoorKnooplijnen != mPadVoorKnooplijnen)
					return false;
				if (Object.mDhgUit != mDhgUit)
					return false;

				return true;
			}
			return base.Equals(obj);
		}

		public override LorsaLin.IDhBasisObject Copy()
		{
			return new DhReOperatieWCGOplossen(this);
		}

		/// <summary>
		/// Unlike Equals, this throws when given an object of another type rather than answering
		/// false.
		/// </summary>
		public override bool ContextEquals(LorsaLin.IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieWCGOplossen)
			{
				DhReOperatieWCGOplossen Object = Obj as DhReOperatieWCGOplossen;
				if (Object.mDhgIn != mDhgIn)
					return false;
				if (Object.mPadVoorKnooplijnen != mPadVoorKnooplijnen)
					return false;
				if (Object.mDhgUit != mDhgUit)
					return false;

				return base.ContextEquals(Obj);
			}
			throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieWCGOplossen.ContextEquals");
		}

		public override LorsaLin.IDhBasisObject ContextCopy()
		{
			DhReOperatieWCGOplossen Operatie = new DhReOperatieWCGOplossen(base.ContextCopy() as DhReOperatie);
			Operatie.mDhgIn = mDhgIn;
			Operatie.mPadVoorKnooplijnen = mPadVoorKnooplijnen;
			Operatie.mDhgUit = mDhgUit;
			return Operatie;
		}

		public override void ContextReplace(LorsaLin.IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieWCGOplossen)
			{
				DhReOperatieWCGOplossen Object = Obj as DhReOperatieWCGOplossen;
				mDhgIn = Object.mDhgIn;
				mPadVoorKnooplijnen = Object.mPadVoorKnooplijnen;
				mDhgUit = Object.mDhgUit;
				base.ContextReplace(Obj);
			}
			else
				throw new LorsaLin.DhException("Illegale aanroep van DhReOperatieWCGOplossen.ContextReplace");
		}

		/// <summary>
		/// Field order here (version, DhgIn, path, DhgUit, then base data) must stay in step with
		/// Read.
		/// </summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int Versie = 2;
			Bestand.Write(Versie);

			Bestand.Write(mDhgIn);
			Bestand.Write(mPadVoorKnooplijnen);
			Bestand.Write(mDhgUit);

			base.Write(Bestand);
		}

		public override void Read(System.IO.BinaryReader Bestand)
		{
			// Accepts versions 1 and 2 only. A version 1 stream has no path string between DhgIn
			// and DhgUit, so the path keeps whatever value the object already had ("" after the
			// default constructor).
			int Versie = Bestand.ReadInt32();

			if (Versie < 1 || Versie > 2)
				throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhReOperatieWCGOplossen");

			if (Versie >= 1)
			{
				mDhgIn = Bestand.ReadString();
				if (Versie >= 2)
				{
					mPadVoorKnooplijnen = Bestand.ReadString();
				}
				mDhgUit = Bestand.ReadString();
			}

			base.Read(Bestand);
		}

		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			// Base data is written as the first child element before the attributes are added.
			// XmlRead relies on this by reading the base from ChildNodes[0].
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(Node, 2);
			base.XmlWrite(Node);

			DhXml.XmlWriteAttribute(Node, "DhgIn", mDhgIn);
			DhXml.XmlWriteAttribute(Node, "PadVoorKnooplijnen", mPadVoorKnooplijnen);
			DhXml.XmlWriteAttribute(Node, "DhgUit", mDhgUit);

		}

		public override void XmlRead(System.Xml.XmlNode Node)
		{
			XmlElement ElemNode = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(ElemNode, 1, mKlasseNaam);

			if (Versie >= 1)
			{
				base.XmlRead(ElemNode.ChildNodes[0]);

				mDhgIn = DhXml.XmlReadString(ElemNode, "DhgIn", mKlasseNaam);
				// Version 1 XML has no PadVoorKnooplijnen attribute, so it is read only for
				// version 2 and above.
				if (Versie >= 2)
				{
					mPadVoorKnooplijnen = DhXml.XmlReadString(ElemNode, "PadVoorKnooplijnen", mKlasseNaam);
				}
				mDhgUit = DhXml.XmlReadString(ElemNode, "DhgUit", mKlasseNaam);
			}
		}

		public override void Dump()
		{
			System.Console.Write("Object: ");
			System.Console.WriteLine("DhReOperatieWCGOplossen");
			System.Console.Write("DhgIn: ");
			System.Console.WriteLine(mDhgIn);
			System.Console.Write("PadVoorKnooplijnen: ");
			System.Console.WriteLine(mPadVoorKnooplijnen);
			System.Console.Write("DhgUit: ");
			System.Console.WriteLine(mDhgUit);

			base.Dump();
		}

		/// <summary>
		/// Emits the line that the parsing constructor reads back: ToString() followed by ";
		/// PadVoorKnooplijnen: " and the raw expression text.
		/// </summary>
		public override void Write(TextWriter Schrijver, int Nivo)
		{
			WriteBegin(Schrijver);
			Schrijver.WriteTabs(Nivo, false);
			Schrijver.Write(ToString());
			Schrijver.Write($"; PadVoorKnooplijnen: {PadVoorKnooplijnen}");
			WriteEnd(Schrijver);
		}

		public override string ToString()
		{
			return $"{DhgUit} := Los {DhgIn} op";
		}

		#endregion basis methodes

		#region Operatie methodes
		/// <summary>
		/// Each exit pops the stack-trace entry pushed on entry. The success path pops with
		/// whatever Resultaat the runtime already held.
		/// </summary>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mDhgIn);

			// The input must both exist and hold a DhGeGeometrie. These are separate checks so the
			// message can say whether the variable is missing or has the wrong type.
			if (RuntimeData.Variabelen[mDhgIn] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhgIn + " variabele bestaat niet bij WCGOplossen operatie";
				RuntimeData.Resultaat.Object = this;

				DhStackTrace.Pop(RuntimeData.Resultaat); return false;
			}
			DhGeGeometrie GeometrieIn = RuntimeData.Variabelen.GeefWaarde(mDhgIn) as DhGeGeometrie;
			if (GeometrieIn == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhgIn + " variabele van verkeerd type bij WCGOplossen operatie";
				RuntimeData.Resultaat.Object = this;

				DhStackTrace.Pop(RuntimeData.Resultaat); return false;
			}

			// An empty expression is not evaluated and yields an empty path. A non-empty one must
			// evaluate successfully and produce a string.
			string KnoopPad = "";
			if (mPadVoorKnooplijnen != "")
			{
				DhReEval knoopPadString = new DhReEval();
				knoopPadString.Expressie = mPadVoorKnooplijnen;
				knoopPadString.Variabelen = RuntimeData.Variabelen;
				if (!knoopPadString.VoerUit())
				{
					RuntimeData.Resultaat = knoopPadString.Resultaat;
					// The evaluator's own result is reused so that its message is kept, with this
					// operation's context appended to it.
					RuntimeData.Resultaat.Melding += " bij bepalen pad voor knooplijnen in WCGOplossen operatie";
					RuntimeData.Resultaat.Object = this;

					DhStackTrace.Pop(RuntimeData.Resultaat); return false;
				}
				if (knoopPadString.Uitkomst as string == null)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = mPadVoorKnooplijnen + " expressie van verkeerd type bij WCGOplossen operatie";
					RuntimeData.Resultaat.Object = this;

					DhStackTrace.Pop(RuntimeData.Resultaat); return false;
				}
				KnoopPad = knoopPadString.Uitkomst as string;
			}
			// The result is computed before the output variable is looked up. A missing DhgUit is
			// therefore reported only after this work has been done.
			DhGeGeometrie GeometrieUit = WCGOplossen(GeometrieIn, KnoopPad);
			
			DhReVariabele VarUit = RuntimeData.Variabelen[mDhgUit];
			if (VarUit == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mDhgUit + " variabele bestaat niet bij WCGOplossen operatie";
				RuntimeData.Resultaat.Object = this;

				DhStackTrace.Pop(RuntimeData.Resultaat); return false;
			}
			// ControleerEnZetWaarde both type-checks and assigns. A false result means the
			// geometry was not accepted by that variable.
			if (!VarUit.ControleerEnZetWaarde(GeometrieUit))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Variabele " + VarUit.Naam + " krijgt een niet-compatibele waarde";
				RuntimeData.Resultaat.Object = this;

				DhStackTrace.Pop(RuntimeData.Resultaat); return false;
			}

			DhStackTrace.Pop(RuntimeData.Resultaat); return true;
		}

		/// <summary>
		/// Collects every problem into Resultaten instead of stopping at the first, so one check
		/// can report a missing input, a bad path expression and a missing output together.
		/// </summary>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			DhReEval expressie = new DhReEval();

			if (!Variabelen.Controleer(mDhgIn))
			{
				DhResultaat Resultaat = new DhResultaat();
				Resultaat.Resultaat = false;
				Resultaat.Melding = mDhgIn + " variabele bestaat niet bij WCGOplossen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
			}

			// The path expression is checked even when it is the empty string.
			expressie.Expressie = mPadVoorKnooplijnen;
			expressie.Variabelen = Variabelen;
			if (!expressie.Controleer())
			{
				DhResultaat Resultaat = expressie.Resultaat;
				Resultaat.Melding += " in element uit WCGOplossen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
			}
			
			if (!Variabelen.Controleer(mDhgUit))
			{
				DhResultaat Resultaat = new DhResultaat();
				Resultaat.Resultaat = false;
				Resultaat.Melding = mDhgUit + " variabele bestaat niet bij WCGOplossen operatie";
				Resultaat.Object = this;
				Resultaten.Add(Resultaat);
			}
		}

		/// <summary>
		/// Names are matched against the whole path expression text, so the path matches only when
		/// the expression is exactly that variable name. Base-class handling always runs
		/// afterwards.
		/// </summary>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, LorsaLin.DhResultaten Resultaten)
		{
			switch (ZoekenVervangenInfo.Aktie)
			{
				case eZoekenVervangenAktie.ZoekenVariabele:
					{
						string Naam = (string)ZoekenVervangenInfo.ZoekObject;

						bool Gevonden = (DhBasisVariabelen.Compare(Naam, mDhgIn) == 0);
						if (!Gevonden)
							Gevonden = (DhBasisVariabelen.Compare(Naam, mPadVoorKnooplijnen) == 0);
						if (!Gevonden)
							Gevonden = (DhBasisVariabelen.Compare(Naam, mDhgUit) == 0);

						if (Gevonden)
						{
							DhResultaat Resultaat = new DhResultaat();
							Resultaat.Object = this;
							Resultaat.Melding = ToString();
							Resultaten.Add(Resultaat);
						}
					}
					break;
				// Each field is tested independently. A name equal to DhgIn and DhgUit renames
				// both, yet produces one result entry.
				case eZoekenVervangenAktie.VervangenVariabele:
					{
						string Naam = (string)ZoekenVervangenInfo.ZoekObject;
						string NieuweNaam = (string)ZoekenVervangenInfo.VervangObject;
						bool Gevonden = false;

						if (DhBasisVariabelen.Compare(Naam, mDhgIn) == 0)
						{
							mDhgIn = NieuweNaam;
							Gevonden = true;
						}
						if (DhBasisVariabelen.Compare(Naam, mPadVoorKnooplijnen) == 0)
						{
							mPadVoorKnooplijnen = NieuweNaam;
							Gevonden = true;
						}
						if (DhBasisVariabelen.Compare(Naam, mDhgUit) == 0)
						{
							mDhgUit = NieuweNaam;
							Gevonden = true;
						}

						if (Gevonden)
						{
							DhResultaat Resultaat = new DhResultaat();
							Resultaat.Object = this;
							Resultaat.Melding = ToString();
							Resultaten.Add(Resultaat);
						}
					}
					break;
			}
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}

		#endregion Operatie methodes

		#region private functies
		/// <summary>
		/// Loads every file matched by the knot path into a dictionary of geometries keyed by file
		/// path. It then builds an extrusion for each planar placement whose "Markering" text is
		/// non-empty. With no such placement it returns a copy of the input at once.
		/// </summary>
		private DhGeGeometrie WCGOplossen(DhGeGeometrie dhgIn, string knoopPad)
		{
			// ik lees alle bestanden in knoopPad in als DhGeometrie, omdat ik ze later weer nodig heb.
			var knoopDefinities = DhBasisVariabele.GetFilesMetWildcardsInPad(DhBestandsSysteem.GeefVolledigPad(knoopPad), 0)
				.ToDictionary(pad => pad, pad => { var x = new DhGeGeometrie(); x.Read(pad); return x; });

			// The input geometry is copied first, so the variable that held it is not the object
			// handed back.
			DhGeGeometrie dhgUit = dhgIn.Copy() as DhGeGeometrie;

			// De vlakvormige plaatsingen met markering
			var vlakPlaatsingenMetMarkering =
				from plaatsing in dhgIn.Model3D.OfType<DhGe2DVlakvormigePlaatsing>()
				let markering = plaatsing.TekstWaardes["Markering"]
				where !string.IsNullOrEmpty(markering)
				select new { plaatsing, markering };

			// The list is materialised with ToList so the extrusions are built once and then
			// indexed by position in the pair searches that follow.
			var meetMassas = vlakPlaatsingenMetMarkering.Select(
				combo => {
							return new{
								markering = combo.markering,
								plaatsing = combo.plaatsing,
								volume = VlakVormigePlaatsingNaarExtrusie(combo.plaatsing)
								};
						}).ToList ();

			// Als er geen vlakvormige massa's zijn, hebben we niks te doen:
			if(meetMassas.Count==0)
				return dhgUit;

			// paren meetmassa's die elkaar doorsnijden:
			Enumerable.Range(0, meetMassas.Count)
				.SelectMany(x => Enumerable.Range(0, meetMassas.Count), (x, y) => new { x, y })
				.Where(c => c.x != c.y)
				.Where(c => HeeftBoolPolygonen(meetMassas[c.x].volume, meetMassas[c.y].volume, DhGeBooleanOperationType.intersection))
				.Select(c => new { c.x, c.y, massa1 = meetMassas[c.x], massa2 = meetMassas[c.y] })
				.ToList();

			// alleen kustvlakken (overlap met elkaars BB):
			Enumerable.Range(0, meetMassas.Count - 1)
				.SelectMany(x => Enumerable.Range(x + 1, meetMassas.Count - x - 1), (x, y) => new { x, y })
				.Where(c => meetMassas[c.x].volume.BoundingBox.OverlaptRuim(meetMassas[c.y].volume.BoundingBox)
					&& !meetMassas[c.x].volume.BoundingBox.BoxIn(meetMassas[c.y].volume.BoundingBox)
					&& !meetMassas[c.y].volume.BoundingBox.BoxIn(meetMassas[c.x].volume.BoundingBox))
				.Select(c => new { c.x, c.y, massa1 = meetMassas[c.x], massa2 = meetMassas[c.y] })
				.ToList()
				.Select(combo => knoopDefinities.Where( kv => 
											{
												// For one loaded knot file, this gathers the
												// markings of all its planar placements.
												var markeringen = kv.Value.Model3D.OfType<DhGe2DVlakvormigePlaatsing>().Select(plaatsing => plaatsing.TekstWaardes["Markering"]).ToList();
												// A knot file matches a pair of masses only when
												// both masses' markings occur in it. For example,
												// markings A and B match a file containing A, B and
												// C, but not one containing only A.
												return markeringen.Contains(combo.massa1.markering) && markeringen.Contains(combo.massa2.markering); 
											}).ToList())
				.ToList();

			return dhgUit;
		}
		/// <summary>
		/// Creeert een extrusie van het parallelogram dat de vorm van een VlakVormigePlaatsing bepaalt.
		/// </summary>
		private DhGeExtrudedPolygon VlakVormigePlaatsingNaarExtrusie(DhGe2DVlakvormigePlaatsing plaatsing)
		{
			// Works on a copy of the outer boundary, so the placement's own surface is left
			// untouched by the transformations below.
			var profiel = plaatsing.GlobaalOppervlak.Buitenkant.Copy() as DhGePolygoon;
			// roteer de normaal van het plaatsingOppervlak naar de Z-as en verplaats de plaatsing zo dat het polygoon
			// beneden-voor ligt
			DhGeTransformatie roteer = new DhGeTransformatie();
			roteer.RoteerRelatief(plaatsing.Normaal, DhGeRichting.ZAs());
			profiel.Transformeer(roteer);

			DhGeTransformatie verplaats = new DhGeTransformatie();
			// After rotating the normal onto the Z axis, the profile is lifted so its lowest point
			// sits at z = 0. For example, a ZMin of 3.0 gives a shift of -3.0.
			verplaats.Verplaats(new DhGePunt(0.0, 0.0, -(profiel.BoundingBox).ZMin));
			profiel.Transformeer(verplaats);		// transformeren van profiel hoeft niet terug, want een extrusie moet aan X,Y,Z=0,0,0 data liggen, dus start-draaiing ongedaan maken creeeert
													// het goede nullijnoppervlak.
			roteer *= verplaats;

			DhGeTransformatie plaats = new DhGeTransformatie();
			// The rotation, the lift and this shift by the negative reference height are combined
			// into one transformation. Its inverse is handed to the extrusion, placing the z = 0
			// profile back in its global position.
			plaats.Verplaats(new DhGePunt(0.0, 0.0, -(plaatsing.HoogteInfo.ReferentieHoogte)));
			roteer *= plaats;

			DhGeExtrudedPolygon extrusieFutie = new DhGeExtrudedPolygon(
				profiel,							// profiel ligt nu in de juiste oriëntatie, maar wel op z = 0
				plaatsing.HoogteInfo.ElementHoogte,	// extrusie_lengte
				roteer.Inverteer ()					// Vrijwel de omgekeerde transformatie 
			);

			var boxInlocalCoordinaten = plaatsing.GlobaalOppervlak.BoundingBox;
			var boxInGlobaleCoordinaten = extrusieFutie.BoundingBox;

			return extrusieFutie;
		}

		/// <summary>
		/// Returns false straight away when the bounding boxes do not overlap, before any boolean
		/// geometry is built. Otherwise it evaluates the boolean operation of the two elements and
		/// returns true only when the polygon output has no entries in basisVlak.
		/// </summary>
		private bool HeeftBoolPolygonen(DhGeRDFEngineConcept elem1, DhGeRDFEngineConcept elem2, DhGeBooleanOperationType type)
		{
			if (!elem1.BoundingBox.Overlapt(elem2.BoundingBox))
				return false;

			DhGeMassiefElement doorsnede = new DhGeMassiefElement()
			{
				Vorm = new DhGeBooleanOperation(elem1, elem2, type)
			};

			double[] coördinaten;
			int[] basisVlak;
			long[] grenzen;
			long[] grensIdx;
			doorsnede.GeefPolygonen(out coördinaten, out basisVlak, out grenzen, out grensIdx, true);

			return !basisVlak.Any();

		}

		private DhGeExtrudedPolygon RekGatOp(
			DhGeExtrudedPolygon extrusie)
		{
			// Every change is made to a copy, so the extrusion passed in stays unchanged.
			var resultaat = extrusie.Copy() as DhGeExtrudedPolygon;

			resultaat.Profiel.Opschonen();

			// This branch covers a profile that, after cleanup, is not four points or has every
			// side longer than the extrusion length. Such a profile is moved 500 back along the Z
			// column of its global transformation, and its length grows by 1000.
			if (
				resultaat.Profiel.Count != 4 ||
				resultaat.Profiel.Segmenten.All(seg => seg.Lengte() > resultaat.ExtrusionLength))
			{
				// ik neem de Z-kolom van de geometrietransformatie als domeinvector:
				DhGePunt domein = resultaat.GeefTransformatieNaarGlobaal().GeefKolommen()[2];

				DhGeTransformatie versner = new DhGeTransformatie();
				versner.Verplaats(-domein * 500.0);
				resultaat.Profiel.Transformeer(versner);
				resultaat.ExtrusionLength += 1000.0;
			}
			else
			{
				var indicesUitSegmentLengtes = Enumerable.Range(0, 4);
				// This picks the index of the shortest of the four sides, and its start direction
				// becomes the stretch direction.
				var topIndexVanKortsteElementsijde = indicesUitSegmentLengtes.OrderBy(i => resultaat.Profiel.Segmenten[i].Lengte()).First();
				DhGeRichting veldRichting = resultaat.Profiel.Segmenten[topIndexVanKortsteElementsijde].GeefStartRichting().Genormaliseerd();
				var nieuwPolyLijn = indicesUitSegmentLengtes.Select(
					i =>
					{
						DhGePunt element = resultaat.Profiel.PolylijnPunten[(topIndexVanKortsteElementsijde + i) % 4];
						// Points at offsets 0 and 3 move 500 against the direction and points 1
						// and 2 move 500 along it. If side k runs from point k to point k+1, both
						// short sides grow by 1000; a 100-long side becomes 1100.
						int uitbreidingsRichting = (i == 0 | i == 3 ? -1 : 1);
						return element + (DhGePunt)(500.0 * uitbreidingsRichting * veldRichting);
					});
				resultaat.Profiel = new DhGePolygoon(nieuwPolyLijn);
			}

			resultaat.ClearCurrency();
			return resultaat;
		}
		#endregion
	}
}
