/*
 * Holds a relative reference, a variable and three expression strings for value, minimum and
 * maximum, together with their deep copy, comparison and binary and XML persistence. Context
 * operations keep the object id and the parent. Each read method must consume fields in the same
 * order as its write method produces them.
 */
using LorsaLin;
using DorviNo;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhObject
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhObjectMiniWizardRegel : DhBasisObject
	{
		private const string mKlasseNaam = "DhObject.DhObjectMiniWizardRegel";
		/// <summary>
		/// Each constructor creates or copies its own reference object, so instances share it only
		/// when the setter is used.
		/// </summary>
		private DhRelatieveReferentie mRelatieveReferentie;
		private DhBasisVariabele mVariabele;
		private string mWaardeExpressie;
		private string mMinimumExpressie;
		private string mMaximumExpressie;

		public DhObjectMiniWizardRegel()
		{
			mRelatieveReferentie = new DhRelatieveReferentie();
			mVariabele = new DhBasisVariabele();
			mWaardeExpressie = "";
			mMinimumExpressie = "";
			mMaximumExpressie = "";
		}

		public DhObjectMiniWizardRegel(DhObjectMiniWizardRegel Object)
			: base(Object)
		{
			// Reference and variable are copied through their copy constructors, so edits to the
			// copy do not reach the source. The strings can be shared because they are immutable.
			mRelatieveReferentie = new DhRelatieveReferentie(Object.mRelatieveReferentie);
			mVariabele = new DhBasisVariabele(Object.mVariabele);
			mWaardeExpressie = Object.mWaardeExpressie;
			mMinimumExpressie = Object.mMinimumExpressie;
			mMaximumExpressie = Object.mMaximumExpressie;
		}

		public DhRelatieveReferentie RelatieveReferentie { get { return mRelatieveReferentie; } set { mRelatieveReferentie = value; } }
		public DhBasisVariabele Variabele { get { return mVariabele; } set { mVariabele = value; } }
		public string WaardeExpressie { get { return mWaardeExpressie; } set { mWaardeExpressie = value; } }
		public string MinimumExpressie { get { return mMinimumExpressie; } set { mMinimumExpressie = value; } }
		public string MaximumExpressie { get { return mMaximumExpressie; } set { mMaximumExpressie = value; } }

		public DhDbObject DbObject
		{
			get
			{
				// The owning database object sits two levels up. The result is null when there is
				// no parent or the grandparent is not a DhDbObject.
				if (Ouder != null)
				{
					return Ouder.Ouder as DhDbObject;
				}
				return null;
			}
		}

		public override bool Equals(IDhBasisObject PA)
		{
			// Own fields are compared only when PA is of this type; for any other type the result
			// is just the base comparison.
			if (PA is DhObjectMiniWizardRegel)
			{
				DhObjectMiniWizardRegel Regel = PA as DhObjectMiniWizardRegel;
				if (!mRelatieveReferentie.Equals(Regel.mRelatieveReferentie))
					return false;
				if (!mVariabele.Equals(Regel.mVariabele))
					return false;
				if (mWaardeExpressie != Regel.mWaardeExpressie)
					return false;
				if (mMinimumExpressie != Regel.mMinimumExpressie)
					return false;
				if (mMaximumExpressie != Regel.mMaximumExpressie)
					return false;
			}
			return base.Equals(PA);
		}

		public override IDhBasisObject Copy()
		{
			return new DhObjectMiniWizardRegel(this);
		}

		/// <summary>
		/// Unlike Equals, this treats the variable as equal when only Naam and Index match, and it
		/// does not compare the base fields at all.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhObjectMiniWizardRegel))
				throw new DhException("Illegale aanroep van DhObjectMiniWizardRegel.ContextEquals");
			DhObjectMiniWizardRegel Regel = Obj as DhObjectMiniWizardRegel;
			if (!mRelatieveReferentie.Equals(Regel.mRelatieveReferentie))
				return false;
			if (mVariabele.Naam != Regel.mVariabele.Naam)
				return false;
			if (mVariabele.Index != Regel.mVariabele.Index)
				return false;
			if (mWaardeExpressie != Regel.mWaardeExpressie)
				return false;
			if (mMinimumExpressie != Regel.mMinimumExpressie)
				return false;
			if (mMaximumExpressie != Regel.mMaximumExpressie)
				return false;
			return true;
		}

		public override IDhBasisObject ContextCopy()
		{
			// The copy keeps ObjectId and Ouder, so ContextReplace will accept it back and
			// DbObject still resolves on it.
			DhObjectMiniWizardRegel Copy = new DhObjectMiniWizardRegel
			{
				ObjectId = ObjectId,
				mRelatieveReferentie = mRelatieveReferentie.Copy() as DhRelatieveReferentie,
				mVariabele = mVariabele.ContextCopy() as DhBasisVariabele,
				mWaardeExpressie = mWaardeExpressie,
				mMinimumExpressie = mMinimumExpressie,
				mMaximumExpressie = mMaximumExpressie,
				Ouder = this.Ouder,
			};
			return Copy;
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhObjectMiniWizardRegel))
				throw new DhException("Illegale aanroep van DhObjectMiniWizardRegel.ContextReplace");
			DhObjectMiniWizardRegel Regel = Obj as DhObjectMiniWizardRegel;
			// Replacing with another object's context is an error; only data of the same object
			// may come back.
			if (this.ObjectId != Regel.ObjectId)
				throw new DhException("ObjectId verandert bij DhObjectMiniWizardRegel.ContextReplace");
			mRelatieveReferentie = Regel.mRelatieveReferentie.Copy() as DhRelatieveReferentie;
			// The variable is updated in place, so references to the existing variable object stay
			// valid. The reference object, by contrast, is replaced by a copy.
			mVariabele.ContextReplace(Regel.mVariabele);
			mWaardeExpressie = Regel.mWaardeExpressie;
			mMinimumExpressie = Regel.mMinimumExpressie;
			mMaximumExpressie = Regel.mMaximumExpressie;
		}

		public override void Write(BinaryWriter Bestand)
		{
			const int Versie = 1;
			// Binary order is version, then own fields, then base. Read consumes them in the same
			// order, so both methods must change together.
			Bestand.Write(Versie);
			// Wegschrijven van eigen variabelen
			mRelatieveReferentie.Write(Bestand);
			mVariabele.Write(Bestand);
			Bestand.Write(mWaardeExpressie);
			Bestand.Write(mMinimumExpressie);
			Bestand.Write(mMaximumExpressie);
			// Wegschrijven van inherited variabelen
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			// Only version 1 is accepted; any other number throws before any field is read.
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhObjectMiniWizardRegel");
			if (Versie >= 1)
			{
				// Lezen van eigen variabelen
				mRelatieveReferentie.Read(Bestand);
				mVariabele.Read(Bestand);
				mWaardeExpressie = Bestand.ReadString();
				mMinimumExpressie = Bestand.ReadString();
				mMaximumExpressie = Bestand.ReadString();
				// Lezen van inherited variabelen
				base.Read(Bestand);
			}
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			const int Versie = 1;
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Element, Versie);
			// In XML the base is written first so it becomes child 0, followed by Referentie as
			// child 1 and Variabele as child 2. XmlRead finds them by these positions, and the
			// expressions are stored as attributes.
			base.XmlWrite(Element);
			XmlElement ReferentieElement = DhXml.XmlCreateElement(Element, "Referentie");
			mRelatieveReferentie.XmlWrite(ReferentieElement);
			XmlElement VariabeleElement = DhXml.XmlCreateElement(Element, "Variabele");
			mVariabele.XmlWrite(VariabeleElement);
			DhXml.XmlWriteAttribute(Element, "Waarde", mWaardeExpressie);
			DhXml.XmlWriteAttribute(Element, "Minimum", mMinimumExpressie);
			DhXml.XmlWriteAttribute(Element, "Maximum", mMaximumExpressie);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
			if (Versie >= 1)
			{
				base.XmlRead(Element.ChildNodes[0]);
				XmlElement ReferentieElement = DhXml.XmlGetElement(Element, 1, "Referentie", mKlasseNaam);
				mRelatieveReferentie.XmlRead(ReferentieElement.ChildNodes[0]);
				XmlElement VariabeleElement = DhXml.XmlGetElement(Element, 2, "Variabele", mKlasseNaam);
				mVariabele.XmlRead(VariabeleElement.ChildNodes[0]);
				mWaardeExpressie = DhXml.XmlReadString(Element, "Waarde", mKlasseNaam);
				mMinimumExpressie = DhXml.XmlReadString(Element, "Minimum", mKlasseNaam);
				mMaximumExpressie = DhXml.XmlReadString(Element, "Maximum", mKlasseNaam);
			}
		}
	}
}
