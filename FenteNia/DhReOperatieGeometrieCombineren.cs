/*
 * Implements a recipe operation that combines two geometry elements, named by recipe variables,
 * with a boolean union, difference or intersection, and stores the result in a third variable. It
 * can be built from recipe text in the form "type van element1 en element2 tot model", which
 * ToString writes back out. The four settings are kept in step by the copy, equality, binary and
 * XML methods, and they are checked and renamed by Controleer and ZoekenVervangen. At run time
 * VoerUit takes one of three paths: solid elements, 2D offset placements, or flat surfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

using LorsaLin;
using DhGeometrie;
using DhDaken;
using BelroRia;
using DhAfbeeldstijl;
using DhObject;
using DhEval;

namespace FenteNia
{
	/// <summary>
	/// No class interface is generated for COM clients, so they reach the type only through the
	/// interfaces it implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieGeometrieCombineren : DhReOperatie
	{
		/// <summary>
		/// Used as the XML element name in XmlWrite and passed to the XML read helpers.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReOperatieGeometrieCombineren";

		/// <summary>
		/// Every constructor starts this at union; the three string fields hold variable names, not
		/// geometry, and are resolved only when VoerUit runs.
		/// </summary>
		private DhGeBooleanOperationType mCombinatieType;
		private string mElementIn1;
		private string mElementIn2;
		private string mModelUit;


		public DhReOperatieGeometrieCombineren()
		{
			mElementIn1 = "";
			mElementIn2 = "";
			mModelUit = "";
			mCombinatieType = DhGeBooleanOperationType.union;
		}


		public DhReOperatieGeometrieCombineren(Guid ObjectId) :
			base(ObjectId)
		{
			mElementIn1 = "";
			mElementIn2 = "";
			mModelUit = "";
			mCombinatieType = DhGeBooleanOperationType.union;
		}


		/// <summary>
		/// Copy constructor used by Copy; it copies the four settings and lets the base copy the
		/// rest.
		/// </summary>
		public DhReOperatieGeometrieCombineren(DhReOperatieGeometrieCombineren Object) :
			base((DhReOperatie)Object)
		{
			mElementIn1 = Object.mElementIn1;
			mElementIn2 = Object.mElementIn2;
			mModelUit = Object.mModelUit;
			mCombinatieType = Object.mCombinatieType;
		}

		/// <summary>
		/// Used only by ContextCopy: it takes the ObjectId and base context from the given
		/// operation, and the object initializer there then overwrites the four defaults.
		/// </summary>
		private DhReOperatieGeometrieCombineren(DhReOperatie Operatie)
		{
			this.ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
			mElementIn1 = "";
			mElementIn2 = "";
			mModelUit = "";
			mCombinatieType = DhGeBooleanOperationType.union;
		}

		/// <summary>
		/// Parses tokens in the form "vereniging van A en B tot M", giving type union, ElementIn1
		/// "A", ElementIn2 "B" and ModelUit "M". On each failure it reports through
		/// Lezer.MaakFoutmelding and returns early, so the fields not yet parsed keep their empty
		/// or union defaults.
		/// </summary>
		public DhReOperatieGeometrieCombineren(DhReTekstOperatieLezer Lezer, List<string> VoorCommentaar)
		{
			mElementIn1 = "";
			mElementIn2 = "";
			mModelUit = "";
			mCombinatieType = DhGeBooleanOperationType.union;

			// Drops the first ten characters of the first token before the keyword searches start.
			VoorCommentaar[0] = VoorCommentaar[0].Substring(10);

			int StartVan = Lezer.ZoekKeyword(VoorCommentaar, " van ");
			if (StartVan < 0)
			{
				Lezer.MaakFoutmelding("Geometrie combineren operatie zonder combinatietype");
				return;
			}
			List<string> CombinatieTypeTokens = new List<string>();
			List<string> Overig = new List<string>();
			Lezer.SplitsOpKeyword(VoorCommentaar, StartVan, " van ", CombinatieTypeTokens, Overig);
			// The type text is lower-cased because the CombinatieTypeString setter only matches
			// lower-case words, so "Vereniging" is accepted too.
			string CombinatieTypeString = Lezer.MaakVolledigeString(CombinatieTypeTokens).ToLower();

			// The setter throws for any word other than the three known ones; the catch turns that
			// into a reader error.
			try
			{
				this.CombinatieTypeString = CombinatieTypeString;
			}
			catch
			{
				Lezer.MaakFoutmelding("Illegaal combinatietype " + CombinatieTypeString + " in geometrie combineren operatie");
				return;
			}

			VoorCommentaar = Overig;
			int StartVolgende = Lezer.ZoekKeyword(VoorCommentaar, " en ");
			if (StartVolgende < 0)
			{
				Lezer.MaakFoutmelding("Geometrie combineren operatie zonder eerste element");
				return;
			}
			List<string> TokensElement1 = new List<string>();
			Overig = new List<string>();
			// The text before " en " becomes the first element, and everything after it is
			// searched again for " tot ".
			Lezer.SplitsOpKeyword(VoorCommentaar, StartVolgende, " en ", TokensElement1, Overig);
			mElementIn1 = Lezer.MaakVolledigeString(TokensElement1);

			VoorCommentaar = Overig;
			StartVolgende = Lezer.ZoekKeyword(VoorCommentaar, " tot ");
			if (StartVolgende < 0)
			{
				Lezer.MaakFoutmelding("Geometrie combineren operatie zonder tweede element");
				return;
			}
			TokensElement1 = new List<string>();
			Overig = new List<string>();
			Lezer.SplitsOpKeyword(VoorCommentaar, StartVolgende, " tot ", TokensElement1, Overig);
			mElementIn2 = Lezer.MaakVolledigeString(TokensElement1);

			// Whatever remains after " tot " is taken as the output model name, with no further
			// check.
			mModelUit = Lezer.MaakVolledigeString(Overig);
		}

		/// <summary>
		/// The displayed name is fixed, and trying to set it throws.
		/// </summary>
		public override string Naam
		{
			get
			{
				return "Geometrie combineren";
			}
			set
			{
				throw new DhException("Operatie naam kun je niet veranderen");
			}
		}


		public override string HelpTekst
		{
			get
			{
				return "Combineert twee geometrische elementen tot een aantal nieuwe elementen.\r\n" +
					"Er kan gekozen worden uit vereniging, verschil en doorsnede, hoewel die laatste combinatie niet ondersteund wordt voor massieve elementen.\r\n" +
					"Elementgegevens voor de nieuwe elementen worden gekopiëerd uit het eerste element.\r\n" +
					"Het teruggegeven model zit nog niet in een container.";
			}
		}


		public string ElementIn1
		{
			get
			{
				return mElementIn1;
			}
			set
			{
				mElementIn1 = value;
			}
		}


		public string ElementIn2
		{
			get
			{
				return mElementIn2;
			}
			set
			{
				mElementIn2 = value;
			}
		}


		public string ModelUit
		{
			get
			{
				return mModelUit;
			}
			set
			{
				mModelUit = value;
			}
		}


		public DhGeBooleanOperationType CombinatieType
		{
			get
			{
				return mCombinatieType;
			}
			set
			{
				mCombinatieType = value;
			}
		}

		/// <summary>
		/// Maps the enum to the Dutch word used in recipe text: difference is "verschil",
		/// intersection is "doorsnede" and union is "vereniging". The setter needs an exact match
		/// and throws otherwise, and any other enum value makes the getter throw, for example one
		/// cast from a stored integer.
		/// </summary>
		public string CombinatieTypeString
		{
			get
			{
				switch (CombinatieType)
				{
					case DhGeBooleanOperationType.difference:
						return "verschil";

					case DhGeBooleanOperationType.intersection:
						return "doorsnede";

					case DhGeBooleanOperationType.union:
						return "vereniging";
					default:
						throw new DhException("We hadden toch nog een vierde boolean operation");
				}
			}
			set
			{
				if (value == "doorsnede")
				{
					CombinatieType = DhGeBooleanOperationType.intersection;
				}
				else if (value == "vereniging")
				{
					CombinatieType = DhGeBooleanOperationType.union;
				}
				else if (value == "verschil")
				{
					CombinatieType = DhGeBooleanOperationType.difference;
				}
				else
				{
					throw new DhException("Illegaal combinatietype");
				}
			}
		}

		/// <summary>
		/// For an operation of this type, the four settings are compared through ContextEquals
		/// first and then the base equality is checked; any other object is left to the base.
		/// </summary>
		public override bool Equals(IDhBasisObject obj)
		{
			if (obj is DhReOperatieGeometrieCombineren)
			{
				DhReOperatieGeometrieCombineren Operatie = obj as DhReOperatieGeometrieCombineren;
				if (!ContextEquals(Operatie))
				{
					return false;
				}
				if (!base.Equals(obj))
				{
					return false;
				}

				return true;
			}
			else
			{
				return base.Equals(obj);
			}
		}

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieGeometrieCombineren(this);
		}

		/// <summary>
		/// Compares the four settings and then the base context. Passing an object of another type
		/// throws instead of returning false, so callers must pass an operation of this same type.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieGeometrieCombineren)
			{
				DhReOperatieGeometrieCombineren Operatie = Obj as DhReOperatieGeometrieCombineren;
				if (mElementIn1 != Operatie.mElementIn1)
				{
					return false;
				}
				if (mElementIn2 != Operatie.mElementIn2)
				{
					return false;
				}
				if (mModelUit != Operatie.mModelUit)
				{
					return false;
				}
				if (mCombinatieType != Operatie.mCombinatieType)
				{
					return false;
				}
				return base.ContextEquals(Obj);
			}
			else
			{
				throw new DhException("Illegale aanroep van DhReOperatieGeometrieCombineren.ContextEquals");
			}
		}

		/// <summary>
		/// Builds the copy from the base context copy through the private constructor, then sets
		/// the four settings directly.
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			return new DhReOperatieGeometrieCombineren(base.ContextCopy() as DhReOperatie)
			{
				mElementIn1 = mElementIn1,
				mElementIn2 = mElementIn2,
				mModelUit = mModelUit,
				mCombinatieType = mCombinatieType
			};
		}

		/// <summary>
		/// Takes over the four settings from another operation of this type before the base
		/// replaces its own part; any other type throws.
		/// </summary>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieGeometrieCombineren)
			{
				DhReOperatieGeometrieCombineren Operatie = Obj as DhReOperatieGeometrieCombineren;
				mElementIn1 = Operatie.mElementIn1;
				mElementIn2 = Operatie.mElementIn2;
				mModelUit = Operatie.mModelUit;
				mCombinatieType = Operatie.mCombinatieType;
				base.ContextReplace(Obj);
			}
			else
			{
				throw new DhException("Illegale aanroep van DhReOperatieGeometrieCombineren.ContextReplace");
			}
		}

		/// <summary>
		/// The binary layout is version 1, ElementIn1, ElementIn2, ModelUit, the combination type
		/// as an int, then the base data. Read must consume the fields in exactly this order.
		/// </summary>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);
			Bestand.Write(mElementIn1);
			Bestand.Write(mElementIn2);
			Bestand.Write(mModelUit);
			int CombinatieType = (int)mCombinatieType;
			Bestand.Write(CombinatieType);
			base.Write(Bestand);
		}

		/// <summary>
		/// Any version other than 1 is rejected. After this file's fields the base reads its own
		/// data, in the same order Write used.
		/// </summary>
		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if ((Versie < 1) ||
				(Versie > 1))
			{
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieGeometrieCombineren");
			}
			if (Versie >= 1)
			{
				mElementIn1 = Bestand.ReadString();
				mElementIn2 = Bestand.ReadString();
				mModelUit = Bestand.ReadString();
				int CombinatieType = Bestand.ReadInt32();
				mCombinatieType = (DhGeBooleanOperationType)CombinatieType;
			}
			base.Read(Bestand);
		}

		/// <summary>
		/// The base is written into the node before the attributes, and XmlRead expects the base
		/// data in ChildNodes[0], so the base must stay the first child.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
			DhXml.XmlWriteAttribute(Node, "ElementIn1", mElementIn1);
			DhXml.XmlWriteAttribute(Node, "ElementIn2", mElementIn2);
			DhXml.XmlWriteAttribute(Node, "ModelUit", mModelUit);
			int CombinatieType = (int)mCombinatieType;
			DhXml.XmlWriteAttribute(Node, "CombinatieType", CombinatieType);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement ThisNode = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(ThisNode, 1, mKlasseNaam);
			if (Versie >= 1)
			{
				base.XmlRead(ThisNode.ChildNodes[0]);
				mElementIn1 = DhXml.XmlReadString(ThisNode, "ElementIn1", mKlasseNaam);
				mElementIn2 = DhXml.XmlReadString(ThisNode, "ElementIn2", mKlasseNaam);
				mModelUit = DhXml.XmlReadString(ThisNode, "ModelUit", mKlasseNaam);
				int CombinatieType = DhXml.XmlReadInt(ThisNode, "CombinatieType", mKlasseNaam);
				// The stored int is cast back without a range check, so an unknown value only
				// shows up when CombinatieTypeString or ToString is used.
				mCombinatieType = (DhGeBooleanOperationType)CombinatieType;
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieGeometrieCombineren");
			Console.Write("ElementIn1: ");
			Console.WriteLine(mElementIn1);
			Console.Write("ElementIn2: ");
			Console.WriteLine(mElementIn2);
			Console.Write("ModelUit: ");
			Console.WriteLine(mModelUit);
			Console.Write("Combinatie type: ");
			Console.WriteLine(mCombinatieType.ToString());
			base.Dump();
		}

		/// <summary>
		/// Produces the same sentence form the text constructor parses, with "Combineer " in front.
		/// </summary>
		public override string ToString()
		{
			return "Combineer " + CombinatieTypeString + " van " + mElementIn1 +
					" en " + mElementIn2 + " tot " + mModelUit;
		}

		/// <summary>
		/// Runs the combination on the current variable values. A stack-trace entry is pushed
		/// first, and every return path pops it; the success path pops with whatever
		/// RuntimeData.Resultaat already holds. Either input that is not a DhGeElement causes a
		/// failed result.
		/// </summary>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, mModelUit);

			DhGeElement Element1 = RuntimeData.Variabelen.GeefWaarde(mElementIn1) as DhGeElement;
			if (Element1 == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mElementIn1 + " variabele van verkeerd type bij geometrie combineren";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			DhGeElement Element2 = RuntimeData.Variabelen.GeefWaarde(mElementIn2) as DhGeElement;
			if (Element2 == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mElementIn2 + " variabele van verkeerd type bij geometrie combineren";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			DhGeElementen Uitvoer = null;
			DhReVariabele ModelVar;
			// With two solids, one new solid is built from the first element and its AfbeeldInfo.
			// Its shape is a boolean operation on copies of both shapes, so the input shapes stay
			// untouched. The element is wrapped in a new 3D model that is hung under the first
			// element's grandparent.
			if (Element1 is DhGeMassiefElement && Element2 is DhGeMassiefElement)
			{
				DhGeMassiefElement Massief1 = Element1 as DhGeMassiefElement;
				DhGeMassiefElement Massief2 = Element2 as DhGeMassiefElement;
				DhGeMassiefElement UitvoerElement = new DhGeMassiefElement(Element1, Massief1.AfbeeldInfo);
				UitvoerElement.Vorm = new DhGeBooleanOperation(Massief1.Vorm.Copy() as DhGeRDFEngineConcept, Massief2.Vorm.Copy() as DhGeRDFEngineConcept, mCombinatieType);

				Uitvoer = new DhGe3DModel(DhGe3DModelType.ModelType3D);
				Uitvoer.Parent = Massief1.Parent.Parent;
				Uitvoer.Add(UitvoerElement);

			}
			else if (Element1 is DhGe2DOffsetPlaatsing && Element2 is DhGe2DOffsetPlaatsing)
			{
				DhGe2DOffsetPlaatsing OffsetPlaatsing1 = Element1 as DhGe2DOffsetPlaatsing;
				DhGe2DOffsetPlaatsing OffsetPlaatsing2 = Element2 as DhGe2DOffsetPlaatsing;

				// Offset placements do the combination through their own methods, picked by the
				// combination type.
				if (mCombinatieType == DhGeBooleanOperationType.difference)
				{
					Uitvoer = OffsetPlaatsing1.BepaalVerschil(OffsetPlaatsing2);
				}
				else if (mCombinatieType == DhGeBooleanOperationType.intersection)
				{
					Uitvoer = OffsetPlaatsing1.BepaalDoorsnede(OffsetPlaatsing2);
				}
				else if (mCombinatieType == DhGeBooleanOperationType.union)
				{
					Uitvoer = OffsetPlaatsing1.BepaalVereniging(OffsetPlaatsing2);
				}

				// Deze schuiven direct byte dezelfde ouder als de eerste, met de massieve elementen
				Uitvoer.Parent = Element1.Parent.Parent;
			}
			else
			{
				// Any other pair is handled as flat surfaces. A 2D element gives its surface as it
				// is, and a plane placement gives its global surface with the outer boundary and
				// holes converted into its base plane's local coordinates. If either element is of
				// neither kind, the operation fails.
				DhGeOppervlak Opp1 = null;
				DhGeOppervlak Opp2 = null;
				if (Element1 is DhGe2DElement)
				{
					Opp1 = (Element1 as DhGe2DElement).Oppervlak;
				}
				else if (Element1 is DhGe2DVlakvormigePlaatsing)
				{
					Opp1 = (Element1 as DhGe2DVlakvormigePlaatsing).GlobaalOppervlak;
					Opp1.Buitenkant = Opp1.BasisVlak.TransformeerNaarLokaal(Opp1.Buitenkant);
					Opp1.Gaten = Opp1.BasisVlak.TransformeerNaarLokaal(Opp1.Gaten);
				}
				if (Element2 is DhGe2DElement)
				{
					Opp2 = (Element2 as DhGe2DElement).Oppervlak;
				}
				else if (Element2 is DhGe2DVlakvormigePlaatsing)
				{
					Opp2 = (Element2 as DhGe2DVlakvormigePlaatsing).GlobaalOppervlak;
					Opp2.Buitenkant = Opp2.BasisVlak.TransformeerNaarLokaal(Opp2.Buitenkant);
					Opp2.Gaten = Opp2.BasisVlak.TransformeerNaarLokaal(Opp2.Gaten);
				}
				if (Opp1 == null || Opp2 == null)
				{
					RuntimeData.Resultaat = new DhResultaat();
					RuntimeData.Resultaat.Resultaat = false;
					RuntimeData.Resultaat.Melding = "Elementen kunnen niet gecombineerd worden bij geometrie combineren";
					RuntimeData.Resultaat.Object = this;
					DhStackTrace.Pop(RuntimeData.Resultaat);
					return false;
				}
				DhGeOppervlakken OppResultaat = null;
				DhGeOppervlakken OppLijst = new DhGeOppervlakken();
				// For a difference the order matters: the result is Opp1 minus the list that holds
				// only Opp2, while intersection and union take both surfaces as one list.
				if (mCombinatieType == DhGeBooleanOperationType.difference)
				{
					OppLijst.Add(Opp2);
					OppResultaat = DhGeOppervlak.BepaalVerschil(Opp1, OppLijst);
				}
				else if (mCombinatieType == DhGeBooleanOperationType.intersection)
				{
					OppLijst.Add(Opp1);
					OppLijst.Add(Opp2);
					OppResultaat = DhGeOppervlak.BepaalDoorsnede(OppLijst);
				}
				else if (mCombinatieType == DhGeBooleanOperationType.union)
				{
					OppLijst.Add(Opp1);
					OppLijst.Add(Opp2);
					OppResultaat = DhGeOppervlak.BepaalVereniging(OppLijst);
				}

				// Each result surface is cleaned up before it is oriented and wrapped.
				for (int i = 0; i < OppResultaat.Count; i++)
				{
					OppResultaat[i].Opschonen();
				}

				// Only when both inputs are plane placements and there is a result: a result whose
				// base-plane normal equals the negated normal of the first placement gets its
				// handedness flipped. For a first normal of (0,0,1), a result with normal (0,0,-1)
				// is flipped. This cast assumes a flat base plane.
				if (Element1 is DhGe2DVlakvormigePlaatsing &&
					Element2 is DhGe2DVlakvormigePlaatsing &&
					OppResultaat.Count > 0)
				{
					foreach (DhGeOppervlak Opp in OppResultaat)
					{
						DhGeBasisVlakPlat Vlak = Opp.BasisVlak as DhGeBasisVlakPlat;
						if (Vlak.Normaal.Equals(-(Element1 as DhGe2DVlakvormigePlaatsing).Normaal))
						{
							Opp.BasisVlak.IsRechtsDraaiend = !Opp.BasisVlak.IsRechtsDraaiend;
						}
					}
				}
				// The output container is an empty copy of the first element's parent, hung under
				// its grandparent. Each result surface goes into a copy of the first element, so
				// element data come from that element; for placements the surface is first moved
				// into the copy's local coordinates with NaarLokaal.
				Uitvoer = (Element1.Parent as DhGeElementen).CopyElementloos() as DhGeElementen;
				Uitvoer.Parent = Element1.Parent.Parent;
				for (int Index = 0; Index < OppResultaat.Count; Index++)
				{
					if (Element1 is DhGe2DElement)
					{
						DhGe2DElement UitElement = Element1.Copy() as DhGe2DElement;
						UitElement.Oppervlak = OppResultaat[Index];
						Uitvoer.Add(UitElement);
					}
					else
					{
						DhGe2DVlakvormigePlaatsing UitPlaatsing = Element1.Copy() as DhGe2DVlakvormigePlaatsing;
						OppResultaat[Index].Transformeer(UitPlaatsing.NaarLokaal);
						UitPlaatsing.Oppervlak = OppResultaat[Index];
						Uitvoer.Add(UitPlaatsing);
					}
				}
			}
			// The output variable must already exist, and ControleerEnZetWaarde rejects a value
			// whose type does not suit it; both cases give a failed result.
			if (RuntimeData.Variabelen[mModelUit] == null)
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = mModelUit + " variabele bestaat niet bij geometrie combineren";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			ModelVar = RuntimeData.Variabelen[mModelUit];
			if (!ModelVar.ControleerEnZetWaarde(Uitvoer))
			{
				RuntimeData.Resultaat = new DhResultaat();
				RuntimeData.Resultaat.Resultaat = false;
				RuntimeData.Resultaat.Melding = "Variabele " + ModelVar.Naam + " krijgt een niet-compatibele waarde";
				RuntimeData.Resultaat.Object = this;
				DhStackTrace.Pop(RuntimeData.Resultaat);
				return false;
			}
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}

		/// <summary>
		/// Checks all three variable names and adds one failed result for each name that fails, so
		/// several problems can be reported at once.
		/// </summary>
		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			if (!Variabelen.Controleer(mElementIn1))
			{
				DhResultaat NieuwResultaat = new DhResultaat();
				NieuwResultaat.Resultaat = false;
				NieuwResultaat.Melding = mElementIn1 + " variabele van geometrie combineren";
				NieuwResultaat.Object = this;
				Resultaten.Add(NieuwResultaat);
			}
			if (!Variabelen.Controleer(mElementIn2))
			{
				DhResultaat NieuwResultaat = new DhResultaat();
				NieuwResultaat.Resultaat = false;
				NieuwResultaat.Melding = mElementIn2 + " variabele van geometrie combineren";
				NieuwResultaat.Object = this;
				Resultaten.Add(NieuwResultaat);
			}
			if (!Variabelen.Controleer(mModelUit))
			{
				DhResultaat NieuwResultaat = new DhResultaat();
				NieuwResultaat.Resultaat = false;
				NieuwResultaat.Melding = mModelUit + " variabele van geometrie combineren";
				NieuwResultaat.Object = this;
				Resultaten.Add(NieuwResultaat);
			}
		}

		/// <summary>
		/// A search reports this operation once, even when several fields match. A replace changes
		/// every matching field but also reports once. Names are compared with
		/// DhBasisVariabelen.Compare, and the base is always called afterwards so it can handle its
		/// own part.
		/// </summary>
		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
				DhReEval Eval = new DhReEval();
				bool Gevonden = DhBasisVariabelen.Compare(ZoekVariabele, mElementIn1) == 0;
				if (!Gevonden)
				{
					Gevonden = DhBasisVariabelen.Compare(ZoekVariabele, mElementIn2) == 0;
				}
				if (!Gevonden)
				{
					Gevonden = DhBasisVariabelen.Compare(ZoekVariabele, mModelUit) == 0;
				}
				if (Gevonden)
				{
					DhResultaat NieuwResultaat = new DhResultaat();
					NieuwResultaat.Object = this;
					NieuwResultaat.Melding = this.ToString();
					Resultaten.Add(NieuwResultaat);
				}
			}
			else if (ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele)
			{
				string ZoekVariabele = (string)ZoekenVervangenInfo.ZoekObject;
				string VervangVariabele = (string)ZoekenVervangenInfo.VervangObject;
				bool Gevonden = false;

				if (DhBasisVariabelen.Compare(ZoekVariabele, mElementIn1) == 0)
				{
					mElementIn1 = VervangVariabele;
					Gevonden = true;
				}
				if (DhBasisVariabelen.Compare(ZoekVariabele, mElementIn2) == 0)
				{
					mElementIn2 = VervangVariabele;
					Gevonden = true;
				}
				if (DhBasisVariabelen.Compare(ZoekVariabele, mModelUit) == 0)
				{
					mModelUit = VervangVariabele;
					Gevonden = true;
				}
				if (Gevonden)
				{
					DhResultaat NieuwResultaat = new DhResultaat();
					NieuwResultaat.Object = this;
					NieuwResultaat.Melding = this.ToString();
					Resultaten.Add(NieuwResultaat);
				}
			}
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
	}
}
