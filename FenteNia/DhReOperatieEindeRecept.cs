/*
 * Defines the recipe operation that ends the current recipe. When run, it only raises the
 * ReceptEinde flag on the runtime data and reports success, so the stop is not treated as an
 * error. It has no fields of its own. Equality, copying, context handling and both binary and XML
 * storage just add a type check or version marker around the base operation's work.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReOperatieEindeRecept : DhReOperatie
	{
		const string mKlasseNaam = "FenteNia.DhReOperatieEindeRecept";

		public DhReOperatieEindeRecept() : base()
		{
		}

		public DhReOperatieEindeRecept(Guid ObjectId) : base(ObjectId)
		{
		}

		public DhReOperatieEindeRecept(DhReOperatieEindeRecept Object) : base(Object)
		{
		}

		/// <summary>
		/// Used by ContextCopy to wrap the base's context copy: it takes over the object id and
		/// then the base context of the given operation.
		/// </summary>
		DhReOperatieEindeRecept(DhReOperatie Operatie)
		{
			ObjectId = Operatie.ObjectId;
			base.ContextReplace(Operatie);
		}

		public override string Naam
		{
			get
			{
				return "Einde Recept";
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
				return "Maak direct een einde aan het recept. Gaat wel door met het aanroepende recept. Dit wordt niet als een fout gezien (gebruik daarvoor de Foutmelding operatie). Hou er wel rekening mee dat je alle uitvoervariabelen netjes ingevuld hebt.";
			}
		}

		public override bool Equals(IDhBasisObject obj)
		{
			if(obj is DhReOperatieEindeRecept)
			{
				if (!base.Equals(obj))
					return false;

				return true;
			}

			return base.Equals(obj);
		}

		public override IDhBasisObject Copy()
		{
			return new DhReOperatieEindeRecept(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReOperatieEindeRecept)
				return base.ContextEquals(Obj);

			throw new DhException("Illegale aanroep van DhReOperatieEindeRecept.ContextEquals");
		}

		public override IDhBasisObject ContextCopy()
		{
			return new DhReOperatieEindeRecept(base.ContextCopy() as DhReOperatie);
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if(Obj is DhReOperatieEindeRecept)
				base.ContextReplace(Obj);
			else
				throw new DhException("Illegale aanroep van DhReOperatieEindeRecept.ContextReplace");
		}

		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);

			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			// Only version 1 is accepted. Any other number stops reading before the base data that
			// follows the version in the stream is touched.
			if (Versie < 1 || Versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhReOperatieEindeRecept");
		
			base.Read(Bestand);
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
		XmlNode ObjectNode = (XmlNode) DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(ObjectNode, 1);

			base.XmlWrite(ObjectNode);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement ObjectNode = DhXml.XmlGetElement(Node);
			// The base operation's XML is read from the first child element, which matches
			// XmlWrite: that creates this class's element and lets the base write inside it.
			if (DhXml.XmlReadVersion(ObjectNode, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(ObjectNode.ChildNodes[0]);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReOperatieEindeRecept");
			Console.Write("Expressie");

			base.Dump();
		}

		public override string ToString()
		{
			return "Einde Recept";
		}

		/// <summary>
		/// The work is wrapped in a stack trace Push and Pop. Returning true together with
		/// ReceptEinde leaves it to whoever reads that flag to skip the rest of this recipe, while
		/// a failure is reported through other operations.
		/// </summary>
		public override bool VoerUit(DhReRuntimeRecept RuntimeData)
		{
			DhStackTrace.Push(DhStackTrace.LogFilter.Recepten, Naam, "");

			RuntimeData.ReceptEinde = true;

			DhStackTrace.Pop(RuntimeData.Resultaat);
			return true;
		}

		public override void Controleer(DhResultaten Resultaten, DhReVariabelen Variabelen)
		{
		}

		public override void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
		{
			base.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
		}
	}
}
