namespace DhGeometrie
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml;

    using LorsaLin;

    /// <summary>
    /// Verzameling van booleans die handig is evan grote datasets, wanneer je bij
    /// elke element kunt instellen of een gebruiker het kan zien, ofwel dat een
    /// gebruiker dat elementtype wel wil zien.
    /// </summary>
    [Guid("9E3F673D-7DA9-45FF-8F99-FD47DAE8B5EF")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeGebruikerSmaakSet : DhGeSet
    {
        // MKlasseNaam bevat klassenaam
        private const string mKlasseNaam = "DhGeometrie.DhGeGebruikersSmaakSet";

        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeGebruikerSmaakSet() : base(3)
        {
        }

        /// <summary>
        /// Constructor met overname
        /// </summary>
        public DhGeGebruikerSmaakSet(DhGeGebruikerSmaakSet Object) : base(Object)
        {
        }

        /// <summary>
        /// Constructor met init-waarde
        /// </summary>
        public DhGeGebruikerSmaakSet(bool Waarde) : base(3, Waarde)
        {
        }

        /// <summary>
        /// TypeNaam
        /// </summary>
        public override string TypeNaam
        {
            get { return "Gebruikersmaak set"; }
        }

        /// <summary>
        /// Kopie maken van dit object
        /// </summary>
        public override object Copy()
        {
            return new DhGeGebruikerSmaakSet(this);
        }

        /// <summary>
        /// Schrijf in binair bestand
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int lVersie = 1;
            // The version number goes before the base data, and Read expects it in that order.
            Bestand.Write(lVersie);
            base.Write(Bestand);
        }

        /// <summary>
        /// Lees van binair bestand
        /// </summary>
        public override void Read(BinaryReader Bestand)
        {
            // bepaal versie van file
            int lVersie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other version number read from the stream throws
            // before the base data is touched.
            if (lVersie < 1 || lVersie > 1)
            {
                throw new DhException(
                    "Versienummer bij lezen van DhGeGebruikerSmaakSet onjuist");
            }

            if (lVersie >= 1)
            {
                base.Read(Bestand);

                // Check op lengte
                if (Length != 3)
                {
                    // Forces the set back to its three flags whatever length the stored data had,
                    // so the enum indexer keeps working on files written with another size.
                    Length = 3;
                }
            }
        }

        /// <summary>
        /// Write in xml-node
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The element is named with the class name constant, which XmlReadVersion also checks
            // when reading, so both must stay equal.
            XmlElement lElt = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lElt, 1);
            base.XmlWrite(lElt);
        }

        /// <summary>
        /// Lees uit xml-node
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement lElt = DhXml.XmlGetElement(Node);
            int lVersie = DhXml.XmlReadVersion(lElt, 1, mKlasseNaam);

            if (lVersie >= 1)
            {
                // Reads the base data from the first child only, so XmlWrite must leave the base
                // element as the first child under this class's element.
                base.XmlRead(lElt.ChildNodes[0]);
            }
        }

        /// <summary>
        /// Dump
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeGebruikerSmaakSet");
            base.Dump();
        }

        /// <summary>
        /// Info voor BoomViewer
        /// </summary>
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder lBuilder = new StringBuilder();
                foreach (GebruikerSmaakType lWaarde in Enum.GetValues(typeof(GebruikerSmaakType)))
                {
                    // Onbepaald and Laatste are skipped because they mark the bounds of the enum
                    // rather than a real kind of element.
                    if (lWaarde != GebruikerSmaakType.Onbepaald
                        && lWaarde != GebruikerSmaakType.Laatste
                        && this[lWaarde])
                    {
                        lBuilder.Append(lWaarde);
                        lBuilder.Append(", ");
                    }
                }

                // Every listed name is followed by ", ", so a non-empty result ends with a
                // trailing separator and an empty set gives an empty string.
                return lBuilder.ToString();
            }
        }

        /// <summary>
        /// Index-operator met enum types
        /// </summary>
        public bool this[GebruikerSmaakType Smaak]
        {
            get
            {
                // The enum value is used directly as the position in the set.
                return base[(int)Smaak];
            }

            set
            {
                base[(int)Smaak] = value;
            }
        }
    }

}
