/*
 * Instance definition type that adds only two things to DhInstantie: a type check on context
 * comparison and replacement, and a version number around the base binary and XML forms. Its
 * copies keep the object id, so a copy stands for the same object.
 */
using LorsaLin;
using DorviNo;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhObject
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhInstantieDefinitie : DhInstantie
	{
		private const string mKlasseNaam = "DhObject.DhInstantieDefinitie";

		public DhInstantieDefinitie()
		{
		}

		public DhInstantieDefinitie(DhInstantieDefinitie Object)
			: base(Object)
		{
		}

		public DhInstantieDefinitie(System.Guid Id)
			: base(Id)
		{
		}

		public DhInstantieDefinitie(DhDbKlasseEnum KlasseEnum)
			: base(KlasseEnum)
		{
		}

		/// <summary>
		/// Same as the next constructor with GenereerEigenschappen set to true.
		/// </summary>
		public DhInstantieDefinitie(DhModel Model, System.Guid BouwObjectId, DhBasisGuidLijst DeelObjectIds)
			: base(Model, BouwObjectId, DeelObjectIds, true)
		{
		}

		public DhInstantieDefinitie(DhModel Model, System.Guid BouwObjectId, DhBasisGuidLijst DeelObjectIds, bool GenereerEigenschappen)
			: base(Model, BouwObjectId, DeelObjectIds, GenereerEigenschappen)
		{
		}

		/// <summary>
		/// Wraps the result of the base ContextCopy in this type. It calls the base ContextReplace
		/// directly, so this class's type check, which would reject a plain DhInstantie, is not
		/// applied.
		/// </summary>
		private DhInstantieDefinitie(DhInstantie DbObject)
		{
			ObjectId = DbObject.ObjectId;          // Betreft een Kopie waarvan de Id gelijk is gemaakt (zie ook de Copy en Clone methode)
			base.ContextReplace(DbObject);
		}

		public override bool Equals(IDhBasisObject PA)
		{
			return base.Equals(PA);
		}

		public override IDhBasisObject Copy()
		{
			return new DhInstantieDefinitie(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Comparing with any other type is treated as a programming error and throws rather
			// than returning false.
			if (!(Obj is DhInstantieDefinitie))
				throw new DhException("Illegale aanroep van DhInstantieDefinitie.ContextEquals");
			DhInstantie InstantieDef = Obj as DhInstantieDefinitie;
			return base.ContextEquals(InstantieDef);
		}

		public override IDhBasisObject ContextCopy()
		{
			return new DhInstantieDefinitie(base.ContextCopy() as DhInstantie);
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhInstantieDefinitie))
				throw new DhException("Illegale aanroep van DhInstantieDefinitie.ContextReplace");
			base.ContextReplace(Obj);
		}

		public override void Write(BinaryWriter Bestand)
		{
			const int Versie = 1;
			// The version is written before the base data. Read accepts only version 1 and throws
			// on any other number.
			Bestand.Write(Versie);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhInstantieDefinitie");
			if (Versie >= 1)
			{
				base.Read(Bestand);
			}
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			const int Versie = 1;
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Element, Versie);
			base.XmlWrite(Element);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
			if (Versie >= 1)
			{
				// The base data is expected as the first child of this class's element, which is
				// where XmlWrite lets the base write it.
				base.XmlRead(Element.ChildNodes[0]);
			}
		}
	}
}
