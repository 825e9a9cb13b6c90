/*
 * Instance placement type that adds only two things to DhInstantie: a type check on context
 * comparison and replacement, and a version number around the base binary and XML forms. Its copy
 * and serialization paths match DhInstantieDefinitie except for the type checked and the element
 * name.
 */
using LorsaLin;
using DorviNo;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace DhObject
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhInstantiePlaatsing : DhInstantie
	{
		private const string mKlasseNaam = "DhObject.DhInstantiePlaatsing";

		public DhInstantiePlaatsing()
		{
		}

		public DhInstantiePlaatsing(DhInstantiePlaatsing Object)
			: base(Object)
		{
		}

		public DhInstantiePlaatsing(System.Guid Id)
			: base(Id)
		{
		}

		public DhInstantiePlaatsing(DhDbKlasseEnum KlasseEnum)
			: base(KlasseEnum)
		{
		}

		/// <summary>
		/// Used by ContextCopy to give the base copy this type and the same id. Calling the base
		/// ContextReplace skips this class's type check, which a plain DhInstantie would fail.
		/// </summary>
		private DhInstantiePlaatsing(DhInstantie DbObject)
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
			return new DhInstantiePlaatsing(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			// Another type counts as a programming error and throws instead of returning false.
			if (!(Obj is DhInstantiePlaatsing))
				throw new DhException("Illegale aanroep van DhInstantiePlaatsing.ContextEquals");
			DhInstantie InstantieDef = Obj as DhInstantiePlaatsing;
			return base.ContextEquals(InstantieDef);
		}

		public override IDhBasisObject ContextCopy()
		{
			return new DhInstantiePlaatsing(base.ContextCopy() as DhInstantie);
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhInstantiePlaatsing))
				throw new DhException("Illegale aanroep van DhInstantiePlaatsing.ContextReplace");
			base.ContextReplace(Obj);
		}

		public override void Write(BinaryWriter Bestand)
		{
			const int Versie = 1;
			Bestand.Write(Versie);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			// Only version 1 is accepted; any other number throws before the base data is read.
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhInstantiePlaatsing");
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
				// The base data is read from the first child, which is where XmlWrite let the base
				// write it.
				base.XmlRead(Element.ChildNodes[0]);
			}
		}
	}
}
