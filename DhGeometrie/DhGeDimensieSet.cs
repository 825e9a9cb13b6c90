/*
 * Stores a three-entry set of flags indexed by DimensieType, built on DhGeSet. Binary and XML
 * serialization wrap the base data with version 1, and a binary read restores the length to three.
 * BoomViewerInfo lists the dimensions that are set.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using LorsaLin;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
    [Guid("7897CDC4-2F72-4986-A8F0-E7C45C889E75")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeDimensieSet : DhGeSet
    {
        private const string mKlasseNaam = "DhGeometrie.DhGeDimensieSet";

        /// <summary>
        /// Creates three entries with the base class's default value; the bool constructor sets all
        /// three to Waarde.
        /// </summary>
        public DhGeDimensieSet() : base(3) { }

        public DhGeDimensieSet(DhGeDimensieSet Object) : base(Object) { }

        public DhGeDimensieSet(bool Waarde) : base(3, Waarde) { }

        public override string TypeNaam
        {
            get { return "Dimensie set"; }
        }

        public override object Copy()
        {
            return new DhGeDimensieSet(this);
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
            // Only version 1 is accepted.
            if (Versie < 1 || Versie > 1)
                throw new DhException("Versienummer bij lezen van DhGeDimensieSet onjuist");

            if (Versie >= 1)
            {
                base.Read(Bestand);
                // Whatever length the base data held, the set ends up with three entries again.
                if (Length != 3) Length = 3;
            }
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            var Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Element, 1);

            base.XmlWrite(Element);
        }

        public override void XmlRead(XmlNode Node)
        {
            var Element = DhXml.XmlGetElement(Node);
            var Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

            if (Versie >= 1)
            {
                base.XmlRead(Element.ChildNodes[0]);
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeDimensieSet");
            base.Dump();
        }

        public override string BoomViewerInfo
        {
            get
            {
                var B = new StringBuilder();
                // Skips Onbepaald and Laatste and puts ", " after each dimension that is set, for
                // example "Dimensie2D, Dimensie3D, ".
                foreach (DimensieType Dimensie in Enum.GetValues(typeof(DimensieType)))
                    if ((Dimensie != DimensieType.Onbepaald) && (Dimensie != DimensieType.Laatste) && this[Dimensie])
                    {
                        B.Append(Dimensie);
                        B.Append(", ");
                    }
                return B.ToString();
            }
        }

        /// <summary>
        /// The enum value cast to int is the position in the base set.
        /// </summary>
        public bool this[DimensieType Dimensie]
        {
            get { return base[(int)Dimensie]; }
            set { base[(int)Dimensie] = value; }
        }
    }
}
