/*
 * Models a decision rule as one condition expression and an ordered list of value expressions,
 * both kept as plain strings. It supports copying, equality checks, binary and XML persistence, a
 * console dump, and a one-line text form. The binary Write and Read methods, and the XML write and
 * read methods, each use one fixed field order, so each pair must be changed together. Only
 * version 1 of either format exists, and both readers reject or skip any other version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;

using LorsaLin;
using DhDaken;
using DhGeometrie;
using IFenteNia;

namespace FenteNia
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReBeslissingsRegel: DhBasisObject
    {
        /// <summary>
        /// Used as the XML element name on write and passed as context to every XML read helper.
        /// </summary>
        private const string mKlasseNaam = "FenteNia.DhReBeslissingsRegel";

        /// <summary>
        /// De conditie van de beslissingsregel
        /// </summary>
        private string mConditieExpressie;

        /// <summary>
        /// Als de DhReBeslissingsRegel voldoet aan de conditie, dan worden de waarde expressies toegekend
        /// </summary>
        private List<string> mWaardeExpressies;
        
        //defaultConstructor
        public DhReBeslissingsRegel()
        {
            // Starts as an empty string, not null, because IsLeeg and Equals compare it against
            // strings directly.
            mConditieExpressie = "";
            mWaardeExpressies = new List<string>();
        }

        //copyConstructor
        public DhReBeslissingsRegel(DhReBeslissingsRegel Object) :
            base(Object)
        {
            mConditieExpressie = Object.mConditieExpressie;
            // Gives the copy its own list, so adding or removing values on either rule does not
            // affect the other.
            mWaardeExpressies = new List<string>(Object.mWaardeExpressies);
        }

        public string ConditieExpressie
        {
            get { return mConditieExpressie; }
            set { mConditieExpressie = value; }
        }

        /// <summary>
        /// No setter is needed because the live list is returned, and callers change the rule's
        /// values in place through it.
        /// </summary>
        public List<string> WaardeExpressies
        {
            get { return mWaardeExpressies; }
        }

        /// <summary>
        /// True only when the condition is "" and every value is "", so an empty list counts as
        /// empty. For example, condition "" with values ["", ""] gives true, while values ["", "x"]
        /// returns false at the second entry.
        /// </summary>
        public bool IsLeeg
        {
            get
            {
                if (mConditieExpressie != "") return false;
                for (int i = 0; i < mWaardeExpressies.Count; i++)
                {
                    if (mWaardeExpressies[i] != "") return false;
                }
                return true;
            }
        }

        /// <summary>
        /// For another rule, compares the condition and then the values pairwise in order, without
        /// calling base.Equals. Two rules that differ only in base state therefore count as equal.
        /// Any other type falls through to base.Equals.
        /// </summary>
        public override Boolean Equals(IDhBasisObject obj)
        {
	        if ((obj is DhReBeslissingsRegel))
	        {
                DhReBeslissingsRegel verg = obj as DhReBeslissingsRegel;

                if (mConditieExpressie != verg.mConditieExpressie)
                    return false;
                if (mWaardeExpressies.Count != verg.mWaardeExpressies.Count)
                    return false;
                for (int i = 0; i < mWaardeExpressies.Count; i++)
                {
                    if (mWaardeExpressies[i] != verg.mWaardeExpressies[i])
                        return false;
                }
                return true;
	        }
	        else
                return base.Equals(obj);
        }

        public override IDhBasisObject Copy()
        {
            DhReBeslissingsRegel result = new DhReBeslissingsRegel(this);

            return result;
        }

        /// <summary>
        /// Same result as Equals for a rule; any other object type throws instead of returning
        /// false.
        /// </summary>
        public override Boolean ContextEquals(IDhBasisObject Obj)
        {
            if ((Obj is DhReBeslissingsRegel))
            {
                DhReBeslissingsRegel b = Obj as DhReBeslissingsRegel;

                return Equals(b);
            }
            throw new DhException("Illegale aanroep van DhReBeslissingsRegel.ContextEquals");
        }

        /// <summary>
        /// Unlike Copy, this explicitly carries over ObjectId, so the copy can stand in for this
        /// rule in its context.
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            DhReBeslissingsRegel result = new DhReBeslissingsRegel(this);
            result.ObjectId = ObjectId;

            return result;
        }

        /// <summary>
        /// Replaces only the condition and values; base state is left as it was.
        /// </summary>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if ((Obj is DhReBeslissingsRegel))
            {
                DhReBeslissingsRegel b = Obj as DhReBeslissingsRegel;
                mConditieExpressie = b.mConditieExpressie;
                // The list is copied from the source object, so later changes to either list
                // stay separate.
                mWaardeExpressies = new List<string>(b.mWaardeExpressies);
            }
            else
                throw new DhException("Illegale aanroep van DhReBeslissingsRegel.ContextReplace");
        }

        /// <summary>
        /// Layout is int version 1, condition, int count, each value in order, then the base data.
        /// Read consumes these in exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            int versie = 1;
            Bestand.Write(versie);
            Bestand.Write(mConditieExpressie);
            Bestand.Write(mWaardeExpressies.Count);
            for (int i = 0; i < mWaardeExpressies.Count; i++)
            {
                Bestand.Write(mWaardeExpressies[i]);
            }
            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int versie = Bestand.ReadInt32();
            // Only version 1 is accepted, so the versie >= 1 branch below always runs.
            if ((versie < 1) || (versie > 1))
                { throw new DhException("Illegaal versienummer bij lezen van DhReBeslissingsRegel"); };

            if (versie >= 1)
            {
                mConditieExpressie = Bestand.ReadString();
                int grootte = Bestand.ReadInt32();
                // The list is pre-sized from the stored count. A negative count makes the List
                // constructor throw before any value is read.
                mWaardeExpressies = new List<string>(grootte);
                for (int i = 0; i < grootte; i++)
                {
                    string obj = Bestand.ReadString();
                    mWaardeExpressies.Add(obj);
                }
                base.Read(Bestand);
            };
        }

        /// <summary>
        /// Writes a version, then the base element as the first child, a Conditie attribute, and a
        /// Waardes child with an Aantal attribute and Waarde0, Waarde1, … attributes.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            System.Xml.XmlElement xmlel = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xmlel, 1);
            base.XmlWrite(xmlel);
            DhXml.XmlWriteAttribute(xmlel, "Conditie", mConditieExpressie);
            System.Xml.XmlElement xmlExpressies = DhXml.XmlCreateElement(xmlel, "Waardes");
            DhXml.XmlWriteAttribute(xmlExpressies, "Aantal", mWaardeExpressies.Count);
            for (int i = 0; i < mWaardeExpressies.Count; i++)
            {
                DhXml.XmlWriteAttribute(xmlExpressies, "Waarde"+i.ToString(), mWaardeExpressies[i]);
            }
        }

        public override void XmlRead(XmlNode Node)
        {
            System.Xml.XmlElement xmlel = DhXml.XmlGetElement(Node);
            int versie = DhXml.XmlReadVersion((XmlNode) xmlel, 1, mKlasseNaam);
            if (versie >= 1)
            {
                // Relies on XmlWrite emitting the base element first (child 0) and Waardes second
                // (child index 1, fetched on the next lines).
                base.XmlRead(xmlel.ChildNodes[0]);
                mConditieExpressie = DhXml.XmlReadString(xmlel, "Conditie", mKlasseNaam);
                System.Xml.XmlElement xmlElExpressies = DhXml.XmlGetElement(xmlel, 1, "Waardes", mKlasseNaam);
                int grootte = DhXml.XmlReadInt(xmlElExpressies, "Aantal", mKlasseNaam);
                mWaardeExpressies = new List<string>(grootte);
                for (int i = 0; i < grootte; i++)
                {
                    string obj = DhXml.XmlReadString(xmlElExpressies, "Waarde" + i.ToString(), mKlasseNaam);
                    mWaardeExpressies.Add(obj);
                }
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhReBeslissingsRegel");
            Console.Write("Conditie Expressie: ");
            Console.WriteLine(mConditieExpressie);
            Console.Write("Waarde Expressies: ");
            Console.Write("Aantal: ");
            Console.WriteLine(mWaardeExpressies.Count);
            for (int i = 0; i < mWaardeExpressies.Count; i++)
            {
                Console.Write(i);Console.Write(" :");
                Console.WriteLine(mWaardeExpressies[i]);
            }
            base.Dump();
        }

        /// <summary>
        /// Writes one line: indentation, the condition, ": ", then each value followed by "; ". For
        /// example, condition "a&gt;1" with values ["x=2","y=3"] produces "a&gt;1: x=2; y=3; ".
        /// </summary>
        public void Write(TextWriter Schrijver, int Nivo)
        {
            Schrijver.WriteTabs(Nivo, true);
            Schrijver.Write(mConditieExpressie);
            Schrijver.Write(": ");
            for (int i = 0; i < mWaardeExpressies.Count; i++)
            {
                Schrijver.Write(mWaardeExpressies[i]);
                Schrijver.Write("; ");
            }
            Schrijver.WriteLine();
        }
    }
}
