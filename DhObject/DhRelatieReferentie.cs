/*
 * A reference whose emptiness depends only on its object id; binary and XML output write a version
 * marker of 1 before handing off to DhReferentie.
 */
using LorsaLin;
using System;
using System.Runtime.InteropServices;

namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhRelatieReferentie: DhReferentie
    {
        private const string mKlasseNaam = "DhObject.DhRelatieReferentie";
		
        public DhRelatieReferentie() 
        { 
        }
        public DhRelatieReferentie(DhRelatieReferentie Object) : base(Object)
        {
        }
		/// <summary>
		/// Only the id is set here; other inherited state stays as the base default constructor
		/// leaves it.
		/// </summary>
		public DhRelatieReferentie(Guid ObjectGuid)
		{
			ObjectId = ObjectGuid;
		}
        public override bool IsLeeg
        {
            get 
            {
                // For example, new DhRelatieReferentie(Guid.Empty) reports IsLeeg as true.
                return ObjectId == Guid.Empty;
            }
        }
        public override bool Equals(IDhBasisObject obj)
        {
            return base.Equals(obj);
        }
        public override IDhBasisObject Copy()
        {
            return new DhRelatieReferentie(this);
        }
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Read expects this int before the base data, so both methods must change together.
            int lVersie = 1;
            Bestand.Write(lVersie);
        
            base.Write(Bestand);
        }	
        public override void Read(System.IO.BinaryReader Bestand)
        {
            int lVersie = Bestand.ReadInt32();
            // Only version 1 passes; 0 or 2 throws before any base data is read.
            if (lVersie < 1 || lVersie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhRelatieReferentie");
            if (lVersie >= 1)
            {
                base.Read(Bestand);
            }
        }
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);
            base.Dump();
        }
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement lNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lNode, 1);
            base.XmlWrite(lNode);
        }
        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement lElem = DhXml.XmlGetElement(Node);
            int lVersie = DhXml.XmlReadVersion(lElem, 1, mKlasseNaam);
            // XmlWrite nests the base output inside this class's element, so it is read from the
            // first child node.
            if (lVersie >= 1)
                base.XmlRead(lElem.ChildNodes[0]);
        }
    }
}
