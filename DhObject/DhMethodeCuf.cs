using System;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using DhGeometrie;
using TorleVel;
using Common.Logging;
using DhEval;
using System.Xml;
using System.Xml.Xsl;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security;
using DorviNo;
using BelroRia;
using DhDocument;
using DhDbData;
using DhCufDef;

namespace DhObject
{
	/// <summary>
	/// Een berekeningsmethode
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhMethodeCuf : DhMethode
	{
		private const string mKlasseNaam = "DhObject.DhMethodeCuf";		//< Klassenaam voor de opslag

		/// <summary>
		/// The linked drawing definition document; every call to GeefCuf reads its content through
		/// this reference.
		/// </summary>
		private DhExterneReferentie mReferentie;

		#region Basis

		/// <summary>
		/// Constructor
		/// </summary>
		public DhMethodeCuf()
		{
			mReferentie = new DhExterneReferentie();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object">Te kopieren object</param>
		public DhMethodeCuf(DhMethodeCuf Object) : base(Object)
		{
			mReferentie = new DhExterneReferentie(Object.mReferentie);
		}

		/// <summary>
		/// Cast constructor
		/// </summary>
		/// <param name="Methode"></param>
		private DhMethodeCuf(DhMethode Methode)
		{
			// Used only by ContextCopy: the base context is taken over and the reference is
			// replaced afterwards by the caller.
			ObjectId = Methode.ObjectId;
			base.ContextReplace(Methode);
			mReferentie = new DhExterneReferentie();
		}

		/// <summary>
		/// De externe referentie
		/// </summary>
		public DhExterneReferentie Referentie
		{
			get { return mReferentie; }
			set { mReferentie = value; }
		}

		/// <summary>
		/// Vergelijk deze methode
		/// </summary>
		/// <param name="PA">Te vergelijken PA</param>
		/// <returns>True als ze gelijk zijn</returns>
		public override bool Equals(IDhBasisObject PA)
		{
			// The reference is compared only when both sides are this type; otherwise only the
			// base comparison decides.
			if (PA is DhMethodeCuf)
			{
				DhMethodeCuf methode = PA as DhMethodeCuf;
				if (mReferentie.Equals(methode.mReferentie) == false)
					return false;
			}
			return base.Equals(PA);
		}

		/// <summary>
		/// Kopieer deze methode
		/// </summary>
		/// <returns>De kopie</returns>
		public override IDhBasisObject Copy()
		{
			return new DhMethodeCuf(this);
		}

		/// <summary>
		/// Vergelijk objecten qua context
		/// </summary>
		/// <param name="Obj">Het object waartegen wordt vergeleken</param>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Unlike Equals, context comparison demands the same type and throws otherwise.
			if (Obj is DhMethodeCuf == false)
				throw new DhException("Illegale aanroep van DhMethodeCuf.ContextEquals");
			DhMethodeCuf methode = Obj as DhMethodeCuf;
			if (mReferentie.ContextEquals(methode.mReferentie) == false)
				return false;
			return base.ContextEquals(Obj);
		}

		/// <summary>
		/// Maak een context-kopie van dit object
		/// </summary>
		public override IDhBasisObject ContextCopy()
		{
			// The base context copy has the wrong runtime type, so it is wrapped in this type and
			// the reference copied over it.
			DhMethodeCuf Object = new DhMethodeCuf(base.ContextCopy() as DhMethode);
			Object.mReferentie = mReferentie.ContextCopy() as DhExterneReferentie;
			return Object;
		}

		/// <summary>
		/// Vervang de context van dit object door via het opgegeven
		/// </summary>
		/// <param name="Obj">Het te kopieren object</param>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhMethodeCuf == false)
				throw new DhException("Illegale aanroep van DhMethodeCuf.ContextReplace");
			DhMethodeCuf methode = Obj as DhMethodeCuf;
			mReferentie.ContextReplace(methode.mReferentie);
			base.ContextReplace(Obj);
		}
		#endregion

		#region IO

		/// <summary>
		/// Schrijf deze methode naar een output-stream
		/// </summary>
		/// <param name="Bestand">Het bestand waarin je schrijft</param>
		public override void Write(BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);
			// The reference is written before the base data, while in XML the base comes first;
			// each reader follows its own writer.
			mReferentie.Write(Bestand);
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees deze methode uit een input-stream
		/// </summary>
		/// <param name="Bestand">Het bestand vanwaar je leest</param>
		public override void Read(BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			if (versie < 1 || versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhMethodeCuf");
			if (versie >= 1)
			{
				mReferentie.Read(Bestand);
				base.Read(Bestand);
			}
		}
		#endregion

		#region XML IO

		/// <summary>
		/// Schrijf deze methode naar XML
		/// </summary>
		/// <param name="ParentNode">XML-Knoop waaronder dit object wordt bewaard</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
			XmlElement RefNode = DhXml.XmlCreateElement(Node, "Referentie");
			mReferentie.XmlWrite(RefNode);
		}

		/// <summary>
		/// Lees deze methode uit XML
		/// </summary>
		/// <param name="Node">XML-Knoop vanwaar dit object wordt gelezen</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement eNode = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(eNode, 1, mKlasseNaam) >= 1) {
				base.XmlRead(eNode.ChildNodes[0]);
				// The reference is read from the child element named "Referentie", expected as the
				// second child of this element.
				XmlElement RefNode = DhXml.XmlGetElement(eNode, 1, "Referentie", mKlasseNaam);
				mReferentie.XmlRead(RefNode.ChildNodes[0]);
			}
		}
		#endregion

		#region Methode

		/// <summary>
		/// Geef de cuf
		/// </summary>
		/// <returns></returns>
		public DhCuInhoud GeefCuf()
		{
			// Null when the document is missing or its content is not a drawing definition
			// content; callers treat this as no definition.
			return mReferentie.GeefInhoud("DhCufDef.DhCuDocument", "DhCufDef.DhCuInhoud") as DhCuInhoud;
		}

		/// <summary>
		/// Geef de lijst met uitvoerparameters
		/// </summary>
		/// <returns></returns>
		public override DhReferentieLijst GeefUitvoerReferenties()
		{
			DhReferentieLijst Result = new DhReferentieLijst();
			DhCuInhoud Cuf = GeefCuf();
			if (Cuf == null)
				return Result;
			// Only variables named UIT yield an output reference, and only when a mapping exists
			// for them.
			for (int i = 0; i < Cuf.Variabelen.Count; i++)
			{
				DhBasisVariabele Var = Cuf.Variabelen[i];
				if (IsCufUitVariabele(Var))
				{
					DhReferentie Ref = GeefCufUitMapping(Var);
					if (Ref != null)
						Result.Add(Ref);
				}
			}
			return Result;
		}

		/// <summary>
		/// Controleer dat het betreffende cufvariabele van het type UIT is.
		/// </summary>
		/// <param name="Var"></param>
		/// <returns></returns>
		static private bool IsCufUitVariabele(DhBasisVariabele Var)
		{
			// Output is marked by the variable name alone, compared without case, so "uit" and
			// "Uit" both count.
			return Var.Naam.Equals("UIT", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Bepaal de target voor een parameter
		/// </summary>
		/// <param name="Var"></param>
		/// <returns></returns>
		private DhReferentie GeefCufUitMapping(DhBasisVariabele Var)
		{
			// First an exact lookup by name; if that fails, a case-insensitive scan of the mapping
			// sources, matching the case rule of IsCufUitVariabele.
			DhReferentie Ref = Mapping[Var.Naam];
			if (Ref == null)
			{
				for (int i = 0; i < Mapping.Count; i++)
				{
					DhItemMapping Map = Mapping[i];
					if (Map.Bron.Equals(Var.Naam, StringComparison.InvariantCultureIgnoreCase))
						return Map.Doel;
				}
			}
			return Ref;
		}

		/// <summary>
		/// Merge de variabelen
		/// </summary>
		/// <param name="OudeMethode"></param>
		/// <param name="DbObject"></param>
		public override void MergeVariabelen(DhMethode OudeMethode, DhDbObject DbObject, bool ItemContainersMag) {
			DhCuInhoud NieuweCuf = GeefCuf();
			if (NieuweCuf == null)
				return;
			for (int i = 0; i < NieuweCuf.Variabelen.Count; i++) {
				// Fresh copies are added, so later writes to the definition do not alter the
				// method variables; the base merge then combines them with the old method.
				DhBasisVariabele Var = new DhBasisVariabele();
				Var.Naam = NieuweCuf.Variabelen[i].Naam;
				Var.WaardeType = NieuweCuf.Variabelen[i].WaardeType;
				Var.Waarde = NieuweCuf.Variabelen[i].Waarde;
				Variabelen.Add(Var);
			}
			base.MergeVariabelen(OudeMethode, DbObject, ItemContainersMag);
		}

		/// <summary>
		/// Voer de methode uit
		/// </summary>
		/// <param name="DbObject">Het db-object</param>
		/// <param name="Indicatie">Indicatie van waaruit de waarde gevraagd wordt.</param>
		/// <param name="LaatsteWaarden">De laatste waarden van de variabelen die uitgevoerd zijn, null indien geen argumenten vergeleken moeten worden</param>
		/// <param name="Waarde">De waarde te retourneren</param>
		/// <param name="GebruikteReferenties">De lijst met gebruikte relatieve referenties</param>
		/// <param name="GebruikTestVars">Parameter die aangeeft of testvariabelen moeten worden gebruikt</param>
		/// <returns>Het resultaat van de uitvoering</returns>
		protected override DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde, ref DhBasisVariabelen LaatsteWaarden, ref DhAbsoluteReferentieLijst GebruikteReferenties, bool GebruikTestVars)
		{
			if (DbObject == null)
				throw new DhException("Methode wordt uitgevoerd zonder bijbehorend object");
			bool WaardenGewijzigd = false;
			// With no earlier values to compare, the drawing is always recomputed and a fresh
			// store is handed back through the ref argument.
			if (LaatsteWaarden == null)
			{
				WaardenGewijzigd = true;
				LaatsteWaarden = new DhBasisVariabelen();
			}
			// Every return after this point must pop this frame; inner returns also pop the frame
			// pushed per variable.
			DhStackTrace.Push(DhStackTrace.LogFilter.CUF, "CUF", "???", null);
			DhResultaat Result = new DhResultaat();
			DhBasisVariabele CufUit = null;

			// We vraag het CUF-object en gebruiken dit om de waarde te berekenen
			DhCuInhoud Inhoud = GeefCuf();
			if (Inhoud == null)
			{
				Result.Resultaat = false;
				Result.Melding = "Er is geen cufdefinitie";
				Result.Object = mReferentie;
				DhStackTrace.Pop(Result, null);
				return Result;
			}

			// Nu bekijken we of onze ingaven veranderd zijn
			for (int i = 0; i < Inhoud.Variabelen.Count; i++)
			{
				DhBasisVariabele NieuwVar = Inhoud.Variabelen[i];
				// Each definition variable must already be a method variable, normally ensured by
				// MergeVariabelen; a missing one stops the run.
				DhBasisVariabele BekendeVar = Variabelen[NieuwVar.Naam];
				if (BekendeVar == null)
				{
					// Dit kan niet
					Result.Resultaat = false;
					Result.Melding = "Kan parameter " + NieuwVar.Naam + " niet vinden in berekeningsmethode";
					Result.Object = this;
					DhStackTrace.Pop(Result, null);
					return Result;
				}
				DhReferentie Ref = Mapping[BekendeVar.Naam];
				DhStackTrace.Push(DhStackTrace.LogFilter.CUF, "variabele", NieuwVar.Naam, null);

				// Het onderscheid tussen uitgaven en te verwerken ingaven
				if (IsCufUitVariabele(NieuwVar))
				{
					// The output variable is only remembered; its value is written after the
					// drawing is generated.
					CufUit = NieuwVar;
					DhStackTrace.Pop(null, null);
				}
				else
				{
					// Hij kijkt of de aanvankelijke waarde is ingelezen
					NieuwVar.Waarde = null;
					if (BekendeVar != null)
					{
						if (GebruikTestVars)
						{
							// De huidige invoerwaarde wordt als beginwaarde ingesteld.
							NieuwVar.Waarde = BekendeVar.Waarde;
							NieuwVar.WaardeType = BekendeVar.WaardeType;
						}
						// A mapped reference overrides the test value, but only when it yields a
						// non-null value.
						if (Ref != null)
						{
							// De te berekenen eigenschap mag niet naar zichzelf verwijzen
							DhRelatieveReferentie EigenRef = Ref as DhRelatieveReferentie;
							// A relative reference without an object path, to the item being
							// computed, with the same indication, would make the computation
							// depend on itself, so it is refused.
							if (EigenRef != null && EigenRef.ObjectPad == null && EigenRef.ItemId == ItemObject.ObjectId && EigenRef.Indicatie == Indicatie)
							{
								Result.Resultaat = false;
								Result.Melding = "Te berekenen eigenschap " + ItemObject.Naam + " mag niet gebruikt worden in de cufparametrisatie";
								Result.Object = BekendeVar;
								// Two pops: one for the variable frame and one for the frame
								// pushed at the start.
								DhStackTrace.Pop(Result, null);
								DhStackTrace.Pop(Result, null);
								return Result;
							}
							eItemWaardeType LeesWaardeType;
							DhItem Item;
							object LeesWaarde = Ref.GeefWaarde(DbObject.Model, DbObject, true, true, out LeesWaardeType, out Item);
							if (LeesWaarde != null)
							{
								// Hij leest de eerste, niet-lege waarde
								NieuwVar.Waarde = LeesWaarde;
								NieuwVar.WaardeType = LeesWaardeType;
							}
						}
						// Any input that differs from the last run marks the drawing for
						// regeneration.
						if (!GelijkeWaarde(LaatsteWaarden, NieuwVar.Naam, NieuwVar.WaardeType, NieuwVar.Waarde))
						{
							WaardenGewijzigd = true;
						}
					}
					DhStackTrace.Pop(Result, null);
				}
			}
			if (WaardenGewijzigd)
			{
				// De tekening wordt gemaakt
				DhCuInhoud CufWaarde = new DhCuInhoud();
				CufWaarde.GenereerCuf(Inhoud);
				// Het resultaat berekenen
				if (!CufWaarde.IsCompleet)
				{
					Result.Resultaat = true;
					Waarde = CufWaarde;
					DhStackTrace.Pop(Result, null);
					return Result;
				}
				Result.Resultaat = true;
				Waarde = CufWaarde;

				// Mogelijkerwijs eis je de relatieve referentie op die in een cufparameter staat met type UIT
				if (CufUit != null)
				{
					DhRelatieveReferentie RelRef = GeefCufUitMapping(CufUit) as DhRelatieveReferentie;
					if (RelRef != null)
					{
						DhItem Item = RelRef.GeefItem(DbObject.Model, DbObject);
						if (Item != null)
						{
							// We berekenen de CUF-tekening en retourneren hem in de items conform de "UIT" mapping
							double Uitkomst;
							// Only the numeric result of the XML generation is written back;
							// integer items get it rounded by Convert.ToInt32, for example 2.5 to
							// 2 and 3.5 to 4.
							CufWaarde.GenereerCufXml(out Uitkomst);
							// Het resultaat doorgeven
							if (Item.WaardeType == eItemWaardeType.DhInt)
								Item.Waarde = Convert.ToInt32(Uitkomst);
							else
								Item.Waarde = Uitkomst;
							// A value that must be computed keeps its status; otherwise it is
							// marked as stored.
							if (!DhWaarde.MoetBerekend(Item.WaardeStatus))
								Item.WaardeStatus = eItemWaardeStatus.DhInvoer;
						}
					}
				}
			}
			// Het resultaat retourneren
			DhStackTrace.Pop(Result, null);
			return Result;
		}

		/// <summary>
		/// Controleer dat het bestand kan worden gelezen
		/// </summary>
		/// <returns></returns>
		protected override bool ControleerBestand()
		{
			return GeefCuf() != null;
		}

		/// <summary>
		/// Geef de bestandsnaam
		/// </summary>
		/// <returns></returns>
		protected override string GeefBestandsNaam()
		{
			// Empty when no document is linked.
			string Result = "";
			if (mReferentie.Document != null)
				Result = mReferentie.Document.BestandsNaam;
			return Result;
		}

		/// <summary>
		/// Geef de bestandsvariabelen
		/// </summary>
		/// <returns></returns>
		protected override DhBasisVariabelen GeefBestandsVariabelen()
		{
			DhCuInhoud Cuf = GeefCuf();
			// An empty list is returned when there is no definition, so callers need no null
			// check.
			if (Cuf == null)
				return new DhBasisVariabelen();
			return Cuf.Variabelen;
		}
		#endregion
	}
}
