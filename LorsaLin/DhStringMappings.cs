/*
 * Ordered list of DhStringMapping pairs from a Bron string to a Doel string, built on
 * DhBasisObjectenLijst. Lookups by Bron or Doel are linear scans that return the first match.
 * Add(string, string) refuses a Bron that is already present, but Add(DhStringMapping) adds
 * without checking. In binary form a version int comes before the base list content; in XML an
 * element named after the class carries the version and wraps the base content. The Context
 * methods copy or overwrite contents while keeping ObjectId and Ouder.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;


namespace LorsaLin
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7EF7B571-2CE4-4861-938B-5B68420CDDD0")]
    public class DhStringMappings : DhBasisObjectenLijst
    {
        /// <summary>
        /// Used as the XML element name, as the version label when reading, and in Dump output.
        /// </summary>
        private static string mKlasseNaam = "LorsaLin.DhStringMappings";
        
        #region     ---  Constructors  ---
        public DhStringMappings()
        {
        }

        public DhStringMappings(DhStringMappings Objecten)
            : base(Objecten)
        {
        }

        public DhStringMappings(int Aantal)
            : base(Aantal)
        {
        }

        #endregion

        #region     ---  Standard Member  ---

        public override IDhBasisObject Copy()
        {
            return new DhStringMappings(this);
        }
        #endregion

        #region     ---  Context Members  ---

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (Obj is DhStringMappings)
            {
                // Only DhStringMappings can be compared; any other argument throws instead of
                // returning false.
                return Equals(Obj);
            }

            throw new DhException("Illegale aanroep van DhStringMappings.ContextEquals");
        }

        public override IDhBasisObject ContextCopy()
        {
            // The copy gets this object's ObjectId and Ouder, so it stands for the same object in
            // its context.
            DhStringMappings NewObject = Copy() as DhStringMappings;
            NewObject.ObjectId  = this.ObjectId;
            NewObject.Ouder     = this.Ouder;
            return NewObject;
        }

        /// <summary>
        /// Updates the list in place, so existing mapping objects keep their identity. For example,
        /// if this list has 3 items and Obj has 2, the first two are overwritten and the third
        /// removed. If this list has 1 and Obj has 3, one is overwritten and two are added.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (Obj is DhStringMappings)
            {
                DhStringMappings Object = Obj as DhStringMappings;

                this.ObjectId = Object.ObjectId;
                this.Ouder = Object.Ouder;

                for (int n = 0; n < Object.Count; n++)
                {   // Vervang wat er in zit.
                    if (n < this.Count)
                    {
                        this[n].Bron = Object[n].Bron;
                        this[n].Doel = Object[n].Doel;
                    }
                    else
                    {   // Voeg items toe om het aantal te realiseren.
                        this.Add(Object[n].Bron, Object[n].Doel);
                    }
                }

                while (this.Count > Object.Count)
                {   // Verwijder feitelijk overtollige items.
                    this.RemoveLast();
                }
            }
            else
            {
                throw new DhException("Illegale aanroep van DhStringMappings.ContextReplace");
            }
        }
        #endregion

        #region     ---  Disk Member  ---

        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            // The version comes before the base content, and Read consumes them in the same order.
            Bestand.Write(Versie);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();

            // Only version 1 is accepted; any other value throws before the base content is read.
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhStringMappings onjuist");
            }

            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine(mKlasseNaam);

            System.Console.Write("Variabele Mappings: ");
            base.Dump();
        }
        #endregion

        #region     ---  Property Members  ---

        /// <summary>
        /// Property: Index
        /// </summary>
        public DhStringMapping this[int Index]
        {
            // The cast assumes every item in the list is a DhStringMapping.
            get { return (DhStringMapping)base[Index]; }
            set { base[Index] = value; }
        }

        /// <summary>
        /// Property: Doel
        /// </summary>
        public string this[string Bron]
        {
            get
            {
                // Reading an unknown Bron returns null, while the setter below throws; the setter
                // never adds a new mapping.
                int n = IndexOf(Bron);

                if (n < 0)
                {
                    return null;
                }

                return this[n].Doel;
            }

            set
            {
                int n = IndexOf(Bron);

                if (n < 0)
                {
                    throw (new DhException("Index bestaat niet in DhStringMappings"));
                }

                this[n].Doel = value;
            }
        }

        /// <summary>
        /// Returns the first index whose Bron equals the argument; string == is case-sensitive. It
        /// returns -1 when there is no match, including on an empty list.
        /// </summary>
        public int IndexOf(string Bron)
        {
            for (int n = 0; n < Count; n++)
            {
                if (this[n].Bron == Bron)
                {
                    return n;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the index, not the value, of the first mapping whose Doel equals the argument,
        /// or -1.
        /// </summary>
        public int Doel(string doel)
        {
            for (int n = 0; n < Count; n++)
            {
                if (this[n].Doel == doel)
                {
                    return n;
                }
            }

            return -1;
        }

        public void Add(string Bron, string Doel)
        {
            // The duplicate-Bron check happens only on this path.
            if (IndexOf(Bron) >= 0)
            {
                throw new DhException("Bron bestaat al in DhStringMappings");
            }

            DhStringMapping NieuwMapping = new DhStringMapping();

            NieuwMapping.Bron = Bron;
            NieuwMapping.Doel = Doel;

            Add(NieuwMapping);
        }

        /// <summary>
        /// Hides the base Add with the same behaviour and no duplicate check, so two mappings with
        /// the same Bron can be added this way.
        /// </summary>
        new public void Add(DhStringMapping VarMap)
        {
            base.Add(VarMap);
        }

        /// <summary>
        /// Removes by Bron rather than by position, and throws when the Bron is absent.
        /// </summary>
        public void RemoveAt(string Bron)
        {
            int n = IndexOf(Bron);

            if (n < 0)
            {
                throw new DhException("Bron bestaat niet in DhStringMappings");
            }

            base.RemoveAt(n);
        }
        #endregion

        #region     ---  Disk Member  ---

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement MijnNode = DhXml.XmlCreateElement(ParentNode, DhStringMappings.mKlasseNaam);

            // Written as version 1, which XmlRead accepts as its highest supported version.
            DhXml.XmlWriteVersion(MijnNode, 1);

            base.XmlWrite(MijnNode);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);

            int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

            if (Versie >= 1)
            {
                // Expects the first child node of this element to be the list content written by
                // base.XmlWrite.
                base.XmlRead(Element.ChildNodes[0]);
            }
        }
        #endregion
    }
}
