using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    /// <summary>
    /// Basis voor alle data objekten in de bibliotheek
    /// </summary>
    [GuidAttribute("099D270B-E00D-4D3B-BF7A-AA6850BD0027"), ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class DhBasisObject : IDhBasisObject
    {
        private static string mKlasseNaam = "DhBasis.DhBasisObject";

        /// <summary>
        /// Ouder is the object that holds this one; once it is set, ObjectId may no longer change.
        /// </summary>
        private DhBasisObject mOuder;
        private Guid mObjectId;
        private eWijzigStatus mWijzigStatus;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DhBasisObject()
        {
            mObjectId = Guid.NewGuid();
            mOuder = null;
            mWijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="Object"></param>
        public DhBasisObject(DhBasisObject Object)
        {
            // A copy always gets a new identifier and no Ouder; only the change status is taken
            // over.
            mObjectId = Guid.NewGuid();
            mOuder = null;
            mWijzigStatus = Object.mWijzigStatus;
        }

        /// <summary>
        /// Geconstrueer met een Guid
        /// </summary>
        /// <param name="guid"></param>
        public DhBasisObject(Guid guid)
        {
            mObjectId = guid;
            mOuder = null;
            mWijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        /// <summary>
        /// ObjectId is een guid waarmee het object gekenmerkt wordt.
        /// Deze guid is uniek over de hele wereld. Zodra het object ergens in zit wordt het object ID
        /// onveranderlijk
        /// </summary>
		public virtual Guid ObjectId
		{
			get
			{
				return mObjectId;
			}
			set
			{
				// Changing the identifier of an object that is held somewhere would leave it
				// stored under its old key.
				if (mOuder != null)
				{
					throw new DhException("Als een object ergens in zit, mag je het objectid niet wijzigen!");
				}
				mObjectId = value;
			}
		}

        /// <summary>
        /// Ouder is het object wat het huidige object bevat. Het root element in het bevatteden object heeft geen ouder
        /// </summary>
        public DhBasisObject Ouder
        {
            get
            {
                return mOuder;
            }
            set
            {
                mOuder = value;
            }
        }

        /// <summary>
        /// WijzigStatus is onbepaald, nieuw of gewijzigd
        /// </summary>
        public virtual eWijzigStatus WijzigStatus
        {
            get
            {
                return mWijzigStatus;
            }
            set
            {
                // A new or instantiated object stays in that state when it is marked as changed,
                // so a new object is still seen as new.
                if (value != eWijzigStatus.DhGewijzigd || (mWijzigStatus != eWijzigStatus.DhNieuw && mWijzigStatus != eWijzigStatus.DhGeinstantieerd))
                {
                    mWijzigStatus = value;
                }
                // Every real change is passed up as Gewijzigd through all Ouder objects to the
                // root. Onbepaald is not passed up. The single & evaluates both sides, but both
                // sides have no side effects.
                if (mOuder != null & value != eWijzigStatus.DhOnbepaald)
                {
                    mOuder.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
            }
        }

        /// <summary>
        /// Is een object hetzelfde als een ander
        /// </summary>
        /// <param name="PA"></param>
        public virtual bool Equals(IDhBasisObject PA)
        {
            if (PA is DhBasisObject)
            {
                DhBasisObject Object = PA as DhBasisObject;
                // Base equality is identity only: two objects are equal when their identifiers are
                // equal.
                return mObjectId.CompareTo(Object.mObjectId) == 0;
            }
            return base.Equals(PA);
        }

        /// <summary>
        /// Maak een kopie van een object
        /// </summary>
        public virtual IDhBasisObject Copy()
        {
            return new DhBasisObject(this);
        }

        public virtual bool ContextEquals(IDhBasisObject Obj)
        {
            throw new DhException("Geen override van ContextEquals");
        }

        public virtual IDhBasisObject ContextCopy()
        {
            throw new DhException("Geen override van ContextCopy");
        }

        public virtual void ContextReplace(IDhBasisObject Obj)
        {
            throw new DhException("Geen override van ContextReplace");
        }

        /// <summary>
        /// Schrijf een object
        /// </summary>
        /// <param name="Bestand"></param>
        public virtual void Write(BinaryWriter Bestand)
        {
            // Version 3 writes only the identifier. Read also accepts versions 1 and 2.
            int Versie = 3;
            Bestand.Write(Versie);
            Bestand.Write(mObjectId.ToByteArray());
        }

        /// <summary>
        /// schrijf een compacte voorstelling van zaak
        /// </summary>
        /// <param name="Bestand"></param>
        public void WriteCompact(BinaryWriter Bestand)
        {
            Write(Bestand);
        }

        /// <summary>
        /// Lees een object
        /// </summary>
        /// <param name="Bestand"></param>
        public virtual void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 3)
            {
                throw new DhException("Versienummer bij lezen van DhBasisObject onjuist");
            }
            if (Versie >= 1)
            {
                mObjectId = new Guid(Bestand.ReadBytes(16));
            }
            if (Versie == 2)
            {
                // Version 2 has an extra 32-bit field, which is read to keep the stream position
                // right and then dropped.
                Int32 Bedrijf = Bestand.ReadInt32();
            }
            // After reading, the change status is always reset to Onbepaald, because it is not
            // stored.
            mWijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        /// <summary>
        /// Lees een compacte voorstelling van zaken
        /// </summary>
        /// <param name="Bestand"></param>
        public void ReadCompact(BinaryReader Bestand)
        {
            Read(Bestand);
        }
        /// <summary>
        /// Dump object naar bestand
        /// </summary>
        /// <param name="BestandsNaam"></param>
        public virtual void Dump(string BestandsNaam)
        {
            StreamWriter Out = new StreamWriter(new FileStream(BestandsNaam, FileMode.Append));
            TextWriter SaveConsoleOut = Console.Out;
            // Dump writes to Console, so Console.Out is redirected for the call. If Dump throws,
            // the console stays redirected and the file stays open.
            Console.SetOut(Out);
            Dump();
            Out.Close();
            Console.SetOut(SaveConsoleOut);
        }

        public void Dump(out string s)
        {
            TextWriter SaveConsoleOut = Console.Out;
            StringWriter Out = new StringWriter(new StringBuilder());
            Console.SetOut(Out);
            Dump();
            s = Out.ToString();
            Out.Close();
            Console.SetOut(SaveConsoleOut);
        }

        /// <summary>
        /// Geef object op het scherm
        /// </summary>
        public virtual void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhBasisObject");
            Console.Write("Id: ");
            Console.WriteLine(mObjectId.ToString());
            Console.Write("Wijzig status: ");
            Console.WriteLine(mWijzigStatus.ToString());
            Console.WriteLine();
        }

        /// <summary>
        /// Schrijf instantie weg
        /// </summary>
        /// <param name="ParentNode">Node waaronder de instantie geplaatst moet worden</param>
        public virtual void XmlWrite(XmlNode ParentNode)
        {
            // The element name is this class name, not the runtime type; XmlCheck accepts this
            // name for a plain DhBasisObject.
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, DhBasisObject.mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            DhXml.XmlWriteAttribute(Node, "Guid", mObjectId);
        }

        /// <summary>
        /// Schrijf instantie weg naar string
        /// </summary>
        public virtual string XmlWriteString()
        {
            XmlDocument doc = new XmlDocument();
            this.XmlWrite(doc);
            return doc.InnerXml;
        }

        /// <summary>
        /// Lees instantie vanuit een XML node
        /// </summary>
        /// <param name="Node">Node vanwaaruit de instantie ingelezen moet worden</param>
        public virtual void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(Element, 1, DhBasisObject.mKlasseNaam) >= 1)
            {
                mObjectId = DhXml.XmlReadGuid(Element, "Guid", mKlasseNaam);
            }
        }

        /// <summary>
        /// Lees instantie vanuit XML string
        /// </summary>
        /// <param name="XmlString"></param>
        public static IDhBasisObject XmlReadString(string XmlString)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.InnerXml = XmlString;
            }
            catch
            {
                throw new DhException("Illegale xml: " + XmlString);
            }
            string Klassenaam = DhXml.XmlGetClassName(doc);
            // An unknown class name gives null instead of an exception.
            if (DhRegistratie.ZoekType(Klassenaam) == null)
            {
                return null;
            }
            DhBasisObject Result = DhRegistratie.Maak(Klassenaam) as DhBasisObject;
            Result.XmlRead(doc);
            return Result;
        }

        /// <summary>
        /// Check of xml chunk klopt
        /// </summary>
        /// <param name="Node"></param>
        public bool XmlCheck(XmlNode Node)
        {
            string Naam = DhXml.XmlGetElement(Node).Name;
            return Naam == this.GetType().FullName || (this.GetType() == typeof(DhBasisObject) && Naam == DhBasisObject.mKlasseNaam);
        }

        /// <summary>
        /// Genereer een guid
        /// </summary>
        public static Guid MaakGuid()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Lees object uit blob
        /// </summary>
        /// <param name="blob"></param>
        public virtual void BlobRead(byte[] blob)
        {
            BinaryReader Bestand = new BinaryReader(new MemoryStream(blob));
            Read(Bestand);
            Bestand.Close();
        }

        /// <summary>
        /// Schrijf object naar blob
        /// </summary>
        public virtual byte[] BlobWrite()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter Bestand = new BinaryWriter(stream);
            Write(Bestand);
            byte[] blob = stream.ToArray();
            Bestand.Close();
            return blob;
        }

        /// <summary>
        /// Zet in noodgevallen handmatig iets anders dan nieuw of gewijzigd
        /// </summary>
        /// <param name="Status"></param>
        public void ForceerWijzigStatus(eWijzigStatus Status)
        {
            // Sets the status directly, without the Nieuw rule and without passing the change up
            // to Ouder.
            mWijzigStatus = Status;
        }
    }
}
