using System;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	/// <summary>
	/// Basis voor alle bomen in de bibliotheek
	/// LET OP: Bomen zijn geen collecties, dus geen object intern door elkaar gooien, 
	/// of objecten references en kopieen opslaan.
	/// </summary>
	[Guid("AE69E5DF-56FC-4A87-BAC6-91EFD00DB7C2"), ClassInterface(ClassInterfaceType.None)]
	public class DhBasisObjectenBoom : DhBasisObjecten
	{
		private static string mKlasseNaam = "DhBasis.DhBasisObjectenBoom";
		Guid mRoot;

		/// <summary>
		/// Default constructor, maakt een root element
		/// </summary>
		public DhBasisObjectenBoom()
			: base()
		{
			DhBasisBoomObject B = new DhBasisBoomObject();
			mRoot = B.ObjectId;
			// Every tree starts with a root node that has no parent; mRoot is its identifier.
			Add(B);
		}


		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object"></param>
		public DhBasisObjectenBoom(DhBasisObjectenBoom Object)
			: base(Object)
		{
			// mRoot is copied as it is, but the base copy gives every element a new identifier.
			// The Parent and Kinderen links still point to the old identifiers.
			mRoot = Object.mRoot;
		}

		/// <summary>
		/// Maak een kopie van een object
		/// </summary>
		public override IDhBasisObject Copy()
		{
			return new DhBasisObjectenBoom(this);
		}


		/// <summary>
		/// Schrijf een object
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);
			Bestand.Write(mRoot.ToByteArray());
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees een object
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Read(BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			if (Versie < 1 || Versie > 1)
			{
				throw new DhException("Versienummer bij lezen van DhBasisObjectenBoom onjuist");
			}
			if (Versie >= 1)
			{
				mRoot = new Guid(Bestand.ReadBytes(16));
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Geef object op het scherm
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);
			Console.Write("Root Id: ");
			Console.WriteLine(mRoot.ToString());
			base.Dump();
		}

		/// <summary>
		/// Schrijf instantie weg
		/// </summary>
		/// <param name="ParentNode">Node waaronder de instantie geplaatst moet worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, DhBasisObjectenBoom.mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
			DhXml.XmlWriteAttribute(Node, "Root", mRoot);
		}

		/// <summary>
		/// Lees instantie vanuit een XML node
		/// </summary>
		/// <param name="Node"></param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(Element, 1, DhBasisObjectenBoom.mKlasseNaam) >= 1)
			{
				// The root identifier is an attribute; the base data is in child 0.
				mRoot = DhXml.XmlReadGuid(Element, "Root", DhBasisObjectenBoom.mKlasseNaam);
				base.XmlRead(Element.ChildNodes[0]);
			}
		}

        public bool Contains(Guid Kind, Guid Vader) 
        {
			// Throws when the child is missing or is not a tree node.
			DhBasisBoomObject Vrouw = this[Kind] as DhBasisBoomObject;
			if (Vrouw == null)
			{
				throw new DhException("Boomelement niet gevonden");
			}
			return Vrouw.Parent.CompareTo(Vader) == 0;
		}

		public Guid GeefParent(Guid Kind)
		{
			DhBasisBoomObject Object = this[Kind] as DhBasisBoomObject;
			if (Object == null)
			{
				throw new DhException("Boomelement niet gevonden");
			}
			return Object.Parent;
		}

        public DhBasisGuidLijst GeefKinderen(Guid Vader)
		{
			DhBasisBoomObject Object = this[Vader] as DhBasisBoomObject;
			if (Object == null)
			{
				throw new DhException("Boomelement niet gevonden");
			}
			// Returns the node's own list, not a copy, so changes to it change the tree.
			return Object.Kinderen;
		}


		protected void Add(DhBasisBoomObject Element, Guid Vader)
		{
			DhBasisBoomObject Object = this[Vader] as DhBasisBoomObject;
			if (Object == null)
			{
				throw new DhException("Vader van boomelement niet gevonden");
			}
			// The parent link and the parent's child list are set first. If Add then throws on a
			// duplicate, the parent still lists the identifier.
			Element.Parent = Vader;
			Object.Kinderen.Add(Element.ObjectId);
			Add(Element);
		}

		/// <summary>
		/// For the root, Parent is Guid.Empty and the lookup gives null, so this throws. The
		/// children of the removed node are not removed and keep pointing to it.
		/// </summary>
		public void Remove(DhBasisBoomObject Object)
		{
			(this[Object.Parent] as DhBasisBoomObject).Kinderen.Remove(Object.ObjectId);
			Object.Parent = Guid.Empty;
			base.Remove(Object);
		}

		public override void Remove(Guid objid)
		{
			Remove(this[objid] as DhBasisBoomObject);
		}

        /// <summary>
        /// There is no check against moving a node under itself or under one of its own children,
        /// which would make a cycle.
        /// </summary>
        public void Move(Guid ElementId, Guid NieuweVader)
        {
            DhBasisBoomObject Vader = this[NieuweVader] as DhBasisBoomObject;
            if (Vader == null)
            {
                throw new DhException("Vader van boomelement niet gevonden");
            }
            DhBasisBoomObject Object = this[ElementId] as DhBasisBoomObject;
            if (Object == null)
            {
                throw new DhException("Boomelement niet gevonden");
            }
            (this[Object.Parent] as DhBasisBoomObject).Kinderen.Remove(Object.ObjectId);
            Object.Parent = NieuweVader;
            Vader.Kinderen.Add(Object.ObjectId);
        }

	}
}
