/*
 * Base for operations whose data is a fixed array of strings: the input expressions first, and the
 * name of the result variable last. Subclasses fix the array length through the constructor and
 * supply the field names, the XML element name and an empty instance. A subclass's VoerUit pushes
 * a stack trace, calls Bereken for each input index, then ends with ZetResultaat or Fout; each of
 * these pops the stack trace, so the caller must not pop it again. Binary storage writes a
 * version, the fields and then the base data, and reading mirrors that order; XML writes the base
 * data first, as a child, and the fields as attributes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace FenteNia
{
	/// <summary>
	/// Basis van de operaties waarvan de gegevens een rij teksten zijn: eerst de expressies van de
	/// invoer, als laatste de variabele die het resultaat krijgt. Vergelijken, kopiëren, opslaan,
	/// controleren en zoeken/vervangen gaan voor alle velden gelijk.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public abstract class DhReOperatieMetVelden : DhReOperatie
	{
		/// <summary>
		/// The length is fixed by the constructor. Read and XmlRead fill exactly this many entries,
		/// because the stored data carries no count of its own.
		/// </summary>
		protected string[] mVelden;

		/// <summary>
		/// Every field starts as "" rather than null, so Join and BinaryWriter.Write(string) always
		/// get a string.
		/// </summary>
		protected DhReOperatieMetVelden(int Aantal) : base()
		{
			mVelden = new string[Aantal];
			for (int i = 0; i < Aantal; i++) mVelden[i] = "";
		}

		protected DhReOperatieMetVelden(int Aantal, Guid ObjectId) : base(ObjectId)
		{
			mVelden = new string[Aantal];
			for (int i = 0; i < Aantal; i++) mVelden[i] = "";
		}

		/// <summary>
		/// The array is cloned, so editing a field on the copy leaves the original unchanged.
		/// </summary>
		protected DhReOperatieMetVelden(DhReOperatieMetVelden Object) : base(Object)
		{
			mVelden = (string[])Object.mVelden.Clone();
		}

		/// <summary>De namen van de velden, voor XML en meldingen; de laatste is de resultaatvariabele.</summary>
		protected abstract string[] VeldNamen { get; }

		/// <summary>
		/// Used as the XML element name and as context when reading XML.
		/// </summary>
		protected abstract string KlasseNaam { get; }

		/// <summary>Een lege operatie van dezelfde soort.</summary>
		protected abstract DhReOperatieMetVelden MaakLeeg();

		/// <summary>De variabele die het resultaat krijgt.</summary>
		public string VarResultaat
		{
			// The last slot is the result variable, so the array needs at least one entry.
			get { return mVelden[mVelden.Length - 1]; }
			set { mVelden[mVelden.Length - 1] = value; }
		}

		public override bool Equals(IDhBasisObject obj)
		{
			DhReOperatieMetVelden Op = obj as DhReOperatieMetVelden;
			// Fields are compared only when the concrete types match: differing fields make the
			// objects unequal, and in every other case the base comparison decides.
			if (Op != null && Op.GetType() == GetType() && string.Join("\n", Op.mVelden) != string.Join("\n", mVelden))
				return false;
			return base.Equals(obj);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			DhReOperatieMetVelden Op = Obj as DhReOperatieMetVelden;
			// Unlike Equals, a different type here is treated as a caller error and throws instead
			// of returning false.
			if (Op == null || Op.GetType() != GetType())
				throw new DhException("Illegale aanroep van " + GetType().Name + ".ContextEquals");
			if (string.Join("\n", Op.mVelden) != string.Join("\n", mVelden))
				return false;
			return base.ContextEquals(Obj);
		}

		public override IDhBasisObject ContextCopy()
		{
			// Starts from an empty object of the same subclass and keeps the ObjectId.
			// ContextReplace then copies the fields and the base context.
			DhReOperatieMetVelden Op = MaakLeeg();
			Op.ObjectId = ObjectId;
			Op.ContextReplace(this);
			return Op;
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			DhReOperatieMetVelden Op = Obj as DhReOperatieMetVelden;
			if (Op == null || Op.GetType() != GetType())
				throw new DhException("Illegale aanroep van " + GetType().Name + ".ContextReplace");
			mVelden = (string[])Op.mVelden.Clone();
			base.ContextReplace(Obj);
		}

		public override void Write(BinaryWriter Bestand)
		{
			// Format version 1. Read throws on any other number.
			Bestand.Write(1);
			foreach (string Veld in mVelden) Bestand.Write(Veld);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			if (Bestand.ReadInt32() != 1)
				throw new DhException("Illegaal versienummer bij lezen van " + GetType().Name);
			// Strings are read in array order and must match the order written by Write.
			for (int i = 0; i < mVelden.Length; i++) mVelden[i] = Bestand.ReadString();
			base.Read(Bestand);
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, KlasseNaam);
			DhXml.XmlWriteVersion(Element, 1);
			// The base data is written into the element before the attributes. XmlRead reads it
			// back from the element's first child node.
			base.XmlWrite(Element);
			for (int i = 0; i < mVelden.Length; i++) DhXml.XmlWriteAttribute(Element, VeldNamen[i], mVelden[i]);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			// If the version is below 1, nothing is read and the fields keep their current values.
			if (DhXml.XmlReadVersion(Element, 1, KlasseNaam) >= 1)
			{
				base.XmlRead(Element.ChildNodes[0]);
				for (int i = 0; i < mVelden.Length; i++) mVelden[i] = DhXml.XmlReadString(Element, VeldNamen[i], KlasseNaam);
			}
		}

		/// <summary>
		/// Zet een mislukt resultaat (met de melding van de expressie als die er is), sluit de
		/// stack trace af en geeft false.
		/// </summary>
		protected bool Fout(DhReRuntimeRecept RuntimeData, DhResultaat Resultaat, string Melding)
		{
			// When an evaluation result is passed in, it is reused and its own message comes
			// first. For example, a failing Straal field produces the expression's message
			// followed by " in Straal bij Maak diffuse bitmap operatie".
			RuntimeData.Resultaat = Resultaat ?? new DhResultaat { Resultaat = false };
			RuntimeData.Resultaat.Melding = (Resultaat == null ? "" : Resultaat.Melding) + Melding;
			RuntimeData.Resultaat.Object = this;
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return false;
		}

		/// <summary>Rekent invoerveld Index uit; bij een fout is het resultaat gezet.</summary>
		protected bool Bereken(DhReRuntimeRecept RuntimeData, int Index, out object Uitkomst)
		{
			DhReEval Eval = new DhReEval();
			Eval.Expressie = mVelden[Index];
			Eval.Variabelen = RuntimeData.Variabelen;
			Uitkomst = null;
			// On failure, Uitkomst stays null and Fout has already set the result and popped the
			// stack trace, so the caller just returns false.
			if (!Eval.VoerUit())
				return Fout(RuntimeData, Eval.Resultaat, " in " + VeldNamen[Index] + " bij " + Naam + " operatie");
			Uitkomst = Eval.Uitkomst;
			return true;
		}

		/// <summary>Zet de uitkomst in de resultaatvariabele en sluit de stack trace af.</summary>
		protected bool ZetResultaat(DhReRuntimeRecept RuntimeData, object Waarde)
		{
			// A null from the indexer means no variable by this name exists.
			DhReVariabele Var = RuntimeData.Variabelen[VarResultaat];
			if (Var == null)
				return Fout(RuntimeData, null, VarResultaat + " variabele bestaat niet bij " + Naam + " operatie");
			if (!Var.ControleerEnZetWaarde(Waarde))
				return Fout(RuntimeData, null, "Variabele " + Var.Naam + " krijgt een niet-compatibele waarde");
			// On success, no new result is created; the pop uses whatever RuntimeData.Resultaat
			// already holds.
			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}

		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
			DhReEval Eval = new DhReEval();
			Eval.Variabelen = Variabelen;
			// Checks every input field and reports each failure separately instead of stopping at
			// the first. The result variable is only checked for existence.
			for (int i = 0; i < mVelden.Length - 1; i++)
			{
				Eval.Expressie = mVelden[i];
				if (!Eval.Controleer())
				{
					DhResultaat Resultaat = Eval.Resultaat;
					Resultaat.Melding += " in " + VeldNamen[i] + " bij " + Naam + " operatie";
					Resultaat.Object = this;
					Resultaten.Add(Resultaat);
				}
			}
			if (!Variabelen.Controleer(VarResultaat))
				Resultaten.Add(new DhResultaat { Resultaat = false, Melding = VarResultaat + " variabele bestaat niet bij " + Naam + " operatie", Object = this });
		}

		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			string Zoek = ZoekenVervangenInfo.ZoekObject as string;
			bool Gevonden = false;
			DhReEval Eval = new DhReEval();
			bool Vervangen = ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.VervangenVariabele;
			// Only variable search and replace actions are handled here; every other action goes
			// straight to the base.
			if (Vervangen || ZoekenVervangenInfo.Aktie == eZoekenVervangenAktie.ZoekenVariabele)
			{
				for (int i = 0; i < mVelden.Length - 1; i++)
				{
					Eval.Expressie = mVelden[i];
					if (!Vervangen)
						Gevonden = Gevonden || Eval.ZoekVariabele(Zoek);
					else if (Eval.VervangVariabele(Zoek, (string)ZoekenVervangenInfo.VervangObject))
					{
						mVelden[i] = Eval.Expressie;
						Gevonden = true;
					}
				}
				// The result variable is matched by name with DhBasisVariabelen.Compare, where 0
				// means equal.
				if (DhBasisVariabelen.Compare(Zoek, VarResultaat) == 0)
				{
					if (Vervangen) VarResultaat = (string)ZoekenVervangenInfo.VervangObject;
					Gevonden = true;
				}
			}
			if (Gevonden)
				Resultaten.Add(new DhResultaat { Object = this, Melding = ToString() });
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
	}
}
