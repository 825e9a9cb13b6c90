using System;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;


namespace LorsaLin
{
	/// <summary>
	/// Basis voor een object in een boom.
	/// In zo'n boom hebben de bladeren geen kinderen, de takken wel.
	/// De root heeft leeg mParent.
	/// </summary>
	[Guid("90640077-BBBE-458F-951E-D252BDC9241E"), ClassInterface(ClassInterfaceType.None)]
	public class DhBasisBoomObject : DhBasisObject
	{
		private static string mKlasseNaam = "DhBasis.DhBasisBoomObject";

		/// <summary>
		/// Guid.Empty marks the root; a node whose parent is Guid.Empty has no parent node in the
		/// tree.
		/// </summary>
		private Guid mParent;
        private DhBasisGuidLijst mKinderen;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public DhBasisBoomObject()
			: base()
		{
			mParent = Guid.Empty;
			mKinderen = new DhBasisGuidLijst();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object"></param>
		public DhBasisBoomObject(DhBasisBoomObject Object)
			: base(Object)
		{
			mParent = Object.mParent;
            // The child list is copied, so later changes to the children of either node do not
            // reach the other.
            mKinderen = new DhBasisGuidLijst(Object.mKinderen);
		}

		/// <summary>
		/// Constructor met een guid
		/// </summary>
		/// <param name="guid"></param>
		public DhBasisBoomObject(Guid guid)
			: base(guid)
		{
			mParent = Guid.Empty;
            mKinderen = new DhBasisGuidLijst();
		}

		internal Guid Parent
		{
			get { return mParent; }
			set { mParent = value; }
		}

		internal DhBasisGuidLijst Kinderen
		{
			get { return mKinderen; }
		}

		/// <summary>
		/// Is een object hetzelfde als een ander
		/// </summary>
		/// <param name="PA"></param>
		public override bool Equals(IDhBasisObject PA)
		{
			// Parent and children are compared only when both sides are tree nodes; the object
			// identifier is always compared in the base.
			if (PA is DhBasisBoomObject)
			{
				DhBasisBoomObject Object = PA as DhBasisBoomObject;
				if (mParent.CompareTo(Object.mParent) != 0)
				{
					return false;
				}
                if (!mKinderen.Equals(Object.mKinderen))
                {
                    return false;
                }
			}
			return base.Equals(PA);
		}

		/// <summary>
		/// Maak een kopie van een object
		/// </summary>
		public override IDhBasisObject Copy()
		{
			return new DhBasisBoomObject(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhBasisBoomObject))
			{
				throw new DhException("Illegale aanroep van DhBasisBoomObject.ContextEquals");
			}
			DhBasisBoomObject Object = Obj as DhBasisBoomObject;

			if (mParent.CompareTo(Object.mParent) != 0)
			{
				return false;
			}
			if (!mKinderen.Equals(Object.mKinderen))
			{
				return false;
			}
			return true;
		}

		public override IDhBasisObject ContextCopy()
		{
			// The copy constructor gives a new identifier and no Ouder, so both are set back here;
			// this works because Ouder is still null while ObjectId is set.
			return new DhBasisBoomObject(this) { ObjectId = ObjectId, Ouder = Ouder };
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhBasisBoomObject))
			{
				throw new DhException("Illegale aanroep van DhBasisBoomObject.ContextReplace");
			}
			DhBasisBoomObject Object = Obj as DhBasisBoomObject;
			// ObjectId is set before Ouder, because the ObjectId setter throws once Ouder is not
			// null.
			ObjectId = Object.ObjectId;
			Ouder = Object.Ouder;
			mParent = Object.mParent;
			mKinderen = new DhBasisGuidLijst(Object.mKinderen);
		}

		/// <summary>
		/// Schrijf een object
		/// </summary>
		/// <param name="Bestand"></param>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie = 1;
			Bestand.Write(Versie);
			// Binary layout: version, 16 parent bytes, child list, then the base fields. Read must
			// follow exactly this order.
			Bestand.Write(mParent.ToByteArray());
			mKinderen.Write(Bestand);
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
				throw new DhException("Versienummer bij lezen van DhBasisBoomObject onjuist");
			}
			if (Versie >= 1)
			{
				mParent = new Guid(Bestand.ReadBytes(16));
				mKinderen.Read(Bestand);
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Geef object op het scherm
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhBasisBoomObject");
			Console.Write("ParentId: ");
			Console.WriteLine(mParent.ToString());
            Console.Write("Kinderen: ");
            mKinderen.Dump();
            base.Dump();
		}

		/// <summary>
		/// Schrijf instantie weg
		/// </summary>
		/// <param name="ParentNode">Node waaronder de instantie geplaatst moet worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, DhBasisBoomObject.mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			// In XML the base element is written first, so it is child 0 and the Kinderen element
			// is child 1; XmlRead depends on these positions.
			base.XmlWrite(Node);
			DhXml.XmlWriteAttribute(Node, "Parent", mParent);
            XmlElement Node2 = DhXml.XmlCreateElement(Node, "Kinderen");
			mKinderen.XmlWrite(Node2);
		}

		/// <summary>
		/// Lees instantie vanuit een XML node
		/// </summary>
		/// <param name="Node"></param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(Element, 1, DhBasisBoomObject.mKlasseNaam) >= 1)
			{
				// Child 0 holds the base data written by XmlWrite.
				base.XmlRead(Element.ChildNodes[0]);
				mParent = DhXml.XmlReadGuid(Element, "Parent", DhBasisBoomObject.mKlasseNaam);
                XmlNode Node2 = DhXml.XmlGetElement(Element, 1, "Kinderen", DhBasisBoomObject.mKlasseNaam);
                mKinderen.XmlRead(Node2.ChildNodes[0]);
			}
		}
	}
}
