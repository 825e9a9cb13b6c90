/*
 * Calculation method whose definition is a bestek document reached through an external reference.
 * It adds that reference to equality, copying, context operations and serialization, and it
 * implements the DhMethode hooks on top of the DhBestekRegels read through the reference.
 * Execution fills each bestek variable from its mapped model value or its test value and tracks
 * changes in the last-value cache. Only when a value changed does it generate new bestek text.
 */
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using TorleVel;
using DhGeometrie;
using DhAfbeeldstijl;
using BelroRia;
using DhDocument;
using DhEval;

namespace DhObject
{
	/// <summary>Klasse DhMethodeBestek</summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhMethodeBestek : DhMethode
	{ //constanten
		private const string mKlasseNaam = "DhObject.DhMethodeBestek";

		//variabelen
		private DhExterneReferentie mReferentie;


		#region constructors
		public DhMethodeBestek()
			: base()
		{
			// The external reference to the bestek document; it is never null after construction,
			// though the setter accepts any value.
			mReferentie = new DhExterneReferentie();
		}

		public DhMethodeBestek(DhMethodeBestek Object)
			: base(Object)
		{
			mReferentie = new DhExterneReferentie(Object.mReferentie);
		}

		private DhMethodeBestek(DhMethode Methode)
		{ // bedoeld als contextcopy constructor
			// ObjectId must be set first because base.ContextReplace rejects objects with a
			// different ObjectId; the mapping context is then taken from Methode.
			this.ObjectId = Methode.ObjectId;
			base.ContextReplace(Methode);
			mReferentie = new DhExterneReferentie();
		}
		#endregion constructors



		#region public properties
		/// <summary>Geef referentie naar berekeningsmethode</summary>
		public DhExterneReferentie Referentie
		{
			get
			{
				return mReferentie;
			}
			set
			{
				mReferentie = value;
			}
		}
		#endregion public properties


		#region public methods
		/// <inherit />
		public override bool Equals(IDhBasisObject PA)
		{
			if (PA is DhMethodeBestek)
			{
				DhMethodeBestek Testobject = PA as DhMethodeBestek;
				// The reference is compared first; the variables, the mapping and the base object
				// are then compared by DhMethode.
				if (!mReferentie.Equals(Testobject.mReferentie))
					return false;
			}
			return base.Equals(PA);
		}

		/// <inherit />
		public override IDhBasisObject Copy()
		{
			return new DhMethodeBestek(this);
		}

		/// <inherit />
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhMethodeBestek))
				throw new DhException("Illegale aanroep van DhMethodeBestek.ContextEquals");
			DhMethodeBestek VergObj = Obj as DhMethodeBestek;
			// Adds the reference's context to the base check of ObjectId and mapping.
			if (!mReferentie.ContextEquals(VergObj.mReferentie))
				return false;
			if (!base.ContextEquals(Obj))
				return false;
			return true;
		}

		/// <inherit />
		public override IDhBasisObject ContextCopy()
		{
			// The base copy supplies ObjectId and mapping context; the private constructor moves
			// them into a DhMethodeBestek and the reference context is added afterwards.
			DhMethodeBestek Methode = new DhMethodeBestek(base.ContextCopy() as DhMethode);
			Methode.mReferentie = mReferentie.ContextCopy() as DhExterneReferentie;
			return Methode;
		}

		/// <inherit />
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhMethodeBestek))
				throw new DhException("Illegale aanroep van DhMethodeBestek.ContextReplace");
			DhMethodeBestek Methode = Obj as DhMethodeBestek;
			// The reference context is replaced first; the base call then checks ObjectId and
			// replaces the mapping.
			mReferentie.ContextReplace(Methode.mReferentie);
			base.ContextReplace(Obj);
		}

		/// <inherit />
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// Binary order is version, reference, then the DhMethode data; Read follows the same
			// order.
			const int mSchemaVersie = 1;
			Bestand.Write(mSchemaVersie);
			mReferentie.Write(Bestand);
			base.Write(Bestand);
		}

		/// <inherit />
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int SchemaVersie = Bestand.ReadInt32();
			if (SchemaVersie < 1 || SchemaVersie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhMethodeBestek");
			if (SchemaVersie >= 1)
			{
				mReferentie.Read(Bestand);
				base.Read(Bestand);
			}
		}

		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			// The base data is child 0 and the Referentie element is child 1, the positions
			// XmlRead uses.
			System.Xml.XmlElement MyNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(MyNode, 1);

			base.XmlWrite(MyNode);

			System.Xml.XmlElement RefNode = DhXml.XmlCreateElement(MyNode, "Referentie");
			mReferentie.XmlWrite(RefNode);
		}

		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement MyNode = DhXml.XmlGetElement(Node);
			int versie = DhXml.XmlReadVersion(MyNode, 1, mKlasseNaam);
			if (versie >= 1)
			{
				base.XmlRead(MyNode.ChildNodes[0]);

				System.Xml.XmlElement RefNode = DhXml.XmlGetElement(MyNode, 1, "Referentie", mKlasseNaam);
				mReferentie.XmlRead(RefNode.ChildNodes[0]);
			}
		}


		/// <summary>Geef parametrisatie van berekeningsmethode</summary>
		public DhBestekRegels GeefBestek()
		{
			// The as cast yields null when the content is not DhBestekRegels; callers treat null
			// as having no definition.
			return mReferentie.GeefInhoud("BelroRia.BelroRiaDocument", "BelroRia.DhBestekRegels") as DhBestekRegels;
		}


		/// <summary>Merge nieuwe variabelen</summary>
		public override void MergeVariabelen(DhMethode OudeMethode, DhDbObject DbObject, bool ItemContainersMag)
		{
			// Without a definition nothing is added and no mapping is built.
			DhBestekRegels BestekDef = GeefBestek();
			if (BestekDef == null)
				return;
			for (int i = 0; i < BestekDef.Variabelen.Count; i++)
			{
				// Each definition variable is added as a new DhBasisVariabele with its name, type
				// and value; the base merge then builds mapping rows for these names.
				DhBasisVariabele Variabele = new DhBasisVariabele();
				Variabele.Naam = BestekDef.Variabelen[i].Naam;
				Variabele.WaardeType = BestekDef.Variabelen[i].WaardeType;
				Variabele.Waarde = BestekDef.Variabelen[i].Waarde;
				Variabelen.Add(Variabele);
			}

			base.MergeVariabelen(OudeMethode, DbObject, ItemContainersMag);
		}
		#endregion public methods



		#region private methods
		// Voer Methode uit
		protected override DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie, ref object Waarde, ref DhBasisVariabelen LaatsteWaarden, ref DhAbsoluteReferentieLijst GebruikteReferenties, bool GebruikTestVars)
		{
			if (DbObject == null)
				throw new DhException("Methode wordt uitgevoerd zonder bijbehorend object");
			bool Gewijzigd = false;
			// No cache means no earlier result exists, so text is always generated and a new cache
			// is started.
			if (LaatsteWaarden == null)
			{
				Gewijzigd = true;
				LaatsteWaarden = new DhBasisVariabelen();
			}

			// Every exit must pop this frame; an early exit inside the loop pops twice because a
			// per-variable frame is also open.
			DhStackTrace.Push(DhStackTrace.LogFilter.Bestekken, "bestek", "???");
			DhResultaat Resultaat = new DhResultaat();
			DhBestekRegels BestekDef = GeefBestek();
			if (BestekDef == null)
			{
				Resultaat.Resultaat = false;
				Resultaat.Melding = "Er is geen besteksdefinitie";
				Resultaat.Object = mReferentie;
				DhStackTrace.Pop(Resultaat);
				return Resultaat;
			}

			for (int i = 0; i < BestekDef.Variabelen.Count; i++)
			{
				DhBasisVariabele BestekVar = BestekDef.Variabelen[i];
				// Every definition variable must also be a stored variable, otherwise execution
				// stops with a message.
				DhBasisVariabele Var = Variabelen[BestekVar.Naam];
				if (Var == null)
				{
					Resultaat.Resultaat = false;
					Resultaat.Melding = "Kan parameter " + BestekVar.Naam + " niet vinden in berekeningsmethode";
					Resultaat.Object = this;
					DhStackTrace.Pop(Resultaat);
					return Resultaat;
				}

				DhReferentie Ref = Mapping[Var.Naam];

				DhStackTrace.Push(DhStackTrace.LogFilter.Bestekken, "variabele", BestekVar.Naam);

				// The value is reset so nothing from an earlier run leaks in. In test mode the
				// stored value is used, and a non-null mapped model value replaces it.
				BestekVar.Waarde = null;
				if (Var != null)
				{

					if (GebruikTestVars)
					{
						BestekVar.Waarde = Var.Waarde;
						BestekVar.WaardeType = Var.WaardeType;
					}

					if (Ref != null)
					{
						// verifieer indicaties
						if (Ref is DhRelatieveReferentie)
						{
							DhRelatieveReferentie RelRef = Ref as DhRelatieveReferentie;
							// A reference to the item being computed, in the same object and with
							// the same indication, would make the item depend on itself, so it is
							// refused.
							if ((RelRef.ObjectPad == null) && (RelRef.ItemId == ItemObject.ObjectId))
							{
								if (RelRef.Indicatie == Indicatie)
								{
									Resultaat.Resultaat = false;
									Resultaat.Melding = "Te berekenen eigenschap " + ItemObject.Naam + " mag niet gebruikt worden in de besteksparametrisatie";
									Resultaat.Object = Var;
									DhStackTrace.Pop(Resultaat);
									DhStackTrace.Pop(Resultaat);
									return Resultaat;
								}
							}
						}

						eItemWaardeType VarType = eItemWaardeType.DhDouble;
						DhItem VarItem = null;
						object ResultaatVar = Ref.GeefWaarde(DbObject.Model, DbObject, true, true, out VarType, out VarItem);
						// A null model value keeps the test value, or null outside test mode.
						if (ResultaatVar != null)
						{
							BestekVar.Waarde = ResultaatVar;
							BestekVar.WaardeType = VarType;
						}
					}

					// Any one changed variable is enough to regenerate the text.
					if (!GelijkeWaarde(LaatsteWaarden, BestekVar.Naam, BestekVar.WaardeType, BestekVar.Waarde))
					{
						Gewijzigd = true;
					}
				}
				DhStackTrace.Pop(Resultaat);
			}

			// When nothing changed, Waarde is left untouched and Resultaat keeps its initial
			// state.
			if (Gewijzigd)
			{
				DhBestekRegels BestekText = new DhBestekRegels();
				BestekText.GenereerBestekstekst(BestekDef);
				Resultaat.Resultaat = true;
				Waarde = BestekText;
			}
			DhStackTrace.Pop(Resultaat);
			return Resultaat;
		}

		// Controleer of bestand bestaat
		protected override bool ControleerBestand()
		{
			// The file exists as far as this class is concerned when the reference yields a bestek
			// definition.
			return GeefBestek() != null;
		}

		// Geef bestandsnaam
		protected override string GeefBestandsNaam()
		{
			string BestandsNaam = "";
			// Without a linked document the name stays empty.
			if (mReferentie.Document != null)
				BestandsNaam = mReferentie.Document.BestandsNaam;
			return BestandsNaam;
		}

		// Geef bestandsvariabelen
		protected override DhBasisVariabelen GeefBestandsVariabelen()
		{
			DhBestekRegels BestekDef = GeefBestek();
			if (BestekDef == null)
			{
				// A missing definition gives an empty list, so ControleerParameters reports every
				// stored variable as removed.
				return new DhBasisVariabelen();
			}

			return BestekDef.Variabelen;
		}

		/// <summary>
		/// Bestek variables are always linked with this flag set when MergeVariabelen suggests a
		/// mapping.
		/// </summary>
		public override bool KoppelAanAlleenWaarde(DhBasisVariabele Variabele)
		{
			return true;
		}
		#endregion private methods
	}
}
