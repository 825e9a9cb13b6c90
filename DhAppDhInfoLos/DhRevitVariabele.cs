/*
 * Extends DhBasisVariabele with one extra text value, Trefwoord, and carries it through each
 * operation overridden here: equality, copying, context copy and replace, binary and XML storage,
 * dumping and info text. Each override handles Trefwoord first and then hands over to the base,
 * and the readers consume data in the same order the writers produce it. GeefInfo also asks the
 * registered Revit application for text about Trefwoord and Naam.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using IDhAppDhInfoLos;
using LorsaLin;


namespace DhAppDhInfoLos
{
    /// <summary>
    /// COM guid voor class DhRevitVariabele
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [GuidAttribute("C2A8C1BC-1F35-47EC-BC1A-C0C293E650C0")]
    public class DhRevitVariabele : DhBasisVariabele
    {
        public DhRevitVariabele()
        {
            mTrefwoord = "";
        }

        public DhRevitVariabele(Guid ObjectId)
            : base(ObjectId)
        {
            mTrefwoord = "";
        }
        public DhRevitVariabele(DhRevitVariabele Object)
            : base(Object)
        {
            mTrefwoord = Object.mTrefwoord;
        }
        /// <summary>
        /// Builds the result of ContextCopy. It copies the object id and takes over the context
        /// through the base implementation, because the ContextReplace override below throws for
        /// any argument that is not a DhRevitVariabele.
        /// </summary>
        private DhRevitVariabele(DhBasisVariabele Object)
        {
            this.ObjectId = Object.ObjectId;
            base.ContextReplace(Object);
            mTrefwoord = "";
        }

        /// <summary>
        /// Written as the XML element name and passed to the DhXml read helpers.
        /// </summary>
        private static string mKlasseNaam = "DhAppDhInfoLos.DhRevitVariabele";

        private string mTrefwoord;

        public string Trefwoord
        {
            get { return mTrefwoord; }
            set { mTrefwoord = value; }
        }

        public
            override bool Equals(IDhBasisObject obj)
        {
            // Only a differing Trefwoord decides the result here; any other object, including one
            // of another type, is left entirely to the base comparison.
            if ((obj is DhRevitVariabele)
                && ((obj as DhRevitVariabele).mTrefwoord != mTrefwoord))
                return false;

            return base.Equals(obj);
        }

        public override IDhBasisObject Copy()
        {
            return new DhRevitVariabele(this);
        }

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Compares Waarde and Trefwoord before the base context. An argument of another type
            // throws instead of returning false.
            if (Obj is DhRevitVariabele)
            {
                DhRevitVariabele Var = Obj as DhRevitVariabele;
                if (Var.Waarde != Waarde)
                    return false;
                if (mTrefwoord != Var.mTrefwoord)
                    return false;

                return base.ContextEquals(Obj);
            }
            throw new DhException("Illegale aanroep van DhRevitVariabele.ContextEquals");
        }

        public override IDhBasisObject ContextCopy()
        {
            // Relies on base.ContextCopy returning a DhBasisVariabele. The private constructor
            // sets Trefwoord to empty, and the initializer then restores it from this object.
            return new DhRevitVariabele(base.ContextCopy() as DhBasisVariabele)
            {
                mTrefwoord = this.mTrefwoord
            };
        }

        public
        override void ContextReplace(IDhBasisObject Obj)
        {

            if (Obj is DhRevitVariabele)
            {
                DhRevitVariabele Var = Obj as DhRevitVariabele;
                mTrefwoord = Var.mTrefwoord;

                base.ContextReplace(Obj);
            }
            else
                throw new DhException("Illegale aanroep van DhRevitVariabele.ContextReplace");
        }

        public override void Write(BinaryWriter Bestand)
        {
            // Stream layout: version int 1, the Trefwoord string, then the base's own data; Read
            // expects exactly this order.
            int VersieNummer = 1;
            Bestand.Write(VersieNummer);

            Bestand.Write(mTrefwoord);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int VersieNummer = Bestand.ReadInt32();
            // Any version other than 1 throws before anything else is read.
            if (VersieNummer < 1 || VersieNummer > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhRevitVariabele");
            if (VersieNummer >= 1)
            {
                mTrefwoord = Bestand.ReadString();
                base.Read(Bestand);      // Lees DhBasisVariabele
            }
        }

        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            XmlElement me = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(me, 1);
            DhXml.XmlWriteAttribute(me, "Trefwoord", mTrefwoord);

            base.XmlWrite(me);      // Schrijf DhBasisVariabele
        }

        public override void XmlRead(System.Xml.XmlNode Node)
        {
            XmlElement me = DhXml.XmlGetElement(Node);
            // The version check is left to DhXml.XmlReadVersion. Trefwoord comes from the
            // attribute that XmlWrite sets, and the base data from the first child node of this
            // element.
            int VersieNummer = DhXml.XmlReadVersion(me, 1, mKlasseNaam);
            if (VersieNummer >= 1)
            {
                this.mTrefwoord = DhXml.XmlReadString(me, "Trefwoord", mKlasseNaam);
                base.XmlRead(me.ChildNodes[0]); // Lees DhBasisVariabele
            }
        }

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhRevitVariabele");

            Console.Write("Trefwoord:  ");
            Console.WriteLine(this.mTrefwoord);

            base.Dump();      // Dump DhBasisVariabele
        }

        /// <summary>
        /// Omdat de codekeuzes nogal onoverzichtelijk worden bij toenemende 'Layers' van classes wordt eerst de informatie van het bovenliggend object gevraagd en daarna het eigen object gecorrigeerd.
        /// </summary>
        /// <returns>
        /// Basisvariabele informatie en vooral die van DhRevitVariabele, zoals omschrijving uit database
        /// </returns>
        public override string GeefInfo()
        {
            string result = base.GeefInfo();
            // Without a registered Revit application the result is only the base info. Otherwise
            // the application is opened on every call before its text is appended on a new line.
            DhApplicatieRevit Revit = DhApplicatieRegistratie.GeefApplicatie(DhApplicatieEnum.DhRevit) as DhApplicatieRevit;
            if (Revit != null)
            {
                Revit.Open();
                result += "\n" + Revit.GeefInfo(mTrefwoord, this.Naam); 
            }
            return result;
        }
    }
}
