/*
 * Pairs a source text (Bron) with a target text (Doel) as a DhBasisObject, with equality, copying,
 * binary and XML persistence and a console dump. The binary form is a version int of 1, then Bron,
 * Doel and the base data, and Read consumes them in exactly that order. The XML form is an element
 * named after the class, with a version, the base data as its first child and Bron and Doel as
 * attributes. XmlRead depends on that layout.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    /// <summary>
    /// Maps one source text to one target text.
    /// </summary>
    [DebuggerDisplay("{Bron} => {Doel}")] 
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9BF3A6FB-FB5D-4C31-AF98-B2DFE2F01D67")]
    public class DhStringMapping : DhBasisObject
    {
        /// <summary>
        /// Serves as the XML element name and is passed to the XML read helpers and printed by
        /// Dump.
        /// </summary>
        private static string mKlasseNaam = "LorsaLin.DhStringMapping";
    
        #region
        // Constructors
        public DhStringMapping()
        {
            // Empty strings rather than null let the copy constructor and binary Write work on a
            // fresh mapping.
            mBron = "";
            mDoel = "";
        }

        public DhStringMapping(DhStringMapping Object)
            : base(Object)
        {
            // string.Copy throws if either text is null.
            mBron = string.Copy(Object.mBron);
            mDoel = string.Copy(Object.mDoel);
        }
        #endregion

        #region     ---  Properties  ---

        /// <summary>
        /// Property: Bron
        /// </summary>
        public string Bron
        {
            get { return mBron; }
            set { mBron = value; }
        }
        /// <summary>
        /// Property: Doel
        /// </summary>
        public string Doel
        {
            get { return mDoel; }
            set { mDoel = value; }
        }
        #endregion

        #region     ---  Standard Members  ---

        /// <summary>
        /// Other types fall back to the base comparison.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            // String equality is ordinal and case-sensitive, so "A" and "a" differ. For two
            // mappings the base data, such as the id, is not compared.
            if(obj is DhStringMapping)
            {
                DhStringMapping varmap  = obj as DhStringMapping;

                if(varmap.Bron != this.Bron)
                    return false;
                if(varmap.Doel != this.Doel)
                    return false;
                return true;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns a new mapping that has its own copies of both texts.
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return new DhStringMapping(this);
        }

        /// <summary>
        /// Field order must match Read: version, Bron, Doel, then base data.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            // Written as a 4-byte int; Read takes it with ReadInt32 before anything else.
            Bestand.Write(Versie);

            // BinaryWriter writes each string with a length prefix and throws on a null text.
            Bestand.Write(mBron);
            Bestand.Write(mDoel);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();

            // Only version 1 is accepted; any other number is refused before reading further.
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhStringMapping");
            }

            if (Versie >= 1)
            {
                mBron = Bestand.ReadString();
                mDoel = Bestand.ReadString();
            }

            // Base data comes last in the stream, matching the order used by Write.
            base.Read(Bestand);
        }

        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine(mKlasseNaam);
            System.Console.Write("Bron: ");
            System.Console.WriteLine(mBron);
            System.Console.Write("Doel: ");
            System.Console.WriteLine(mDoel);
            base.Dump();
        }
        #endregion

        #region     ---  Xml Members  ---
        /// <summary>
        /// Base data goes in as the first child element; Read expects it at ChildNodes[0].
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement MijnNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(MijnNode, 1);
            // The base element has to be written before any other child, because XmlRead takes
            // ChildNodes[0] as the base data.
            base.XmlWrite(MijnNode);

            DhXml.XmlWriteAttribute(MijnNode, "Bron", mBron);
            DhXml.XmlWriteAttribute(MijnNode, "Doel", mDoel);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);

            int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

            if (Versie >= 1)
            {
                // Attributes are not child nodes, so Bron and Doel do not move the base element
                // away from index 0.
                base.XmlRead(Element.ChildNodes[0]);

                mBron = DhXml.XmlReadString(Element, "Bron", mKlasseNaam);
                mDoel = DhXml.XmlReadString(Element, "Doel", mKlasseNaam);
            }
        }
        #endregion

        /// <summary>
        /// Hold the source and target texts behind Bron and Doel.
        /// </summary>
        private string mBron;
        private string mDoel;
    }
}
