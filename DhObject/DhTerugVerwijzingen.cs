/*
 * Describes one back-reference entry: a target object given by a DhReferentie, the kind of
 * reference, and the list of referrers pointing at it. The constructors and the Referentie setter
 * store a Copy of the reference passed in, while the Verwijzers setter keeps the list it is given.
 * Binary and XML persistence write the reference's runtime type name beside its data. Reading can
 * therefore create the matching DhReferentie subclass through DhRegistratie.Maak before that
 * object fills itself.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;      // Voor XmlWriter en XmlReader

using LorsaLin;

namespace DhObject
{
    //=====================
    // Class DhTerugVerwijzingen
    //=====================
    // Deze class wordt gebruikt bij het beheren van terugverwijzingslijsten.
    [ClassInterface(ClassInterfaceType.None)]
    public class DhTerugVerwijzingen : DhBasisObject
    {
        /// <summary>
        /// Class name used as the XML element name and passed to the DhXml readers.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhTerugVerwijzingen";

        private DhReferentie mReferentie;
        /// <summary>
        /// Stored as its int value in both formats, so renumbering eVerwijzingsType members changes
        /// how existing files are read.
        /// </summary>
        private eVerwijzingsType mVerwijzingsType;
        private DhReferentieLijst mVerwijzers;

        /// <summary>
        /// Empty reference, kind DhOnbepaald and no referrers; Read and XmlRead replace the
        /// reference with one of the stored type.
        /// </summary>
        public DhTerugVerwijzingen()
        {
            mReferentie = new DhReferentie();
            mVerwijzingsType = eVerwijzingsType.DhOnbepaald;
            mVerwijzers = new DhReferentieLijst();
        }

        /// <summary>
        /// Copies the reference with Copy and builds a new referrer list from the source's, so the
        /// copy does not hold the source's list object.
        /// </summary>
        public DhTerugVerwijzingen(DhTerugVerwijzingen Object)
            : base(Object)
        {
            mReferentie = Object.mReferentie.Copy() as DhReferentie;
            mVerwijzingsType = Object.mVerwijzingsType;
            mVerwijzers = new DhReferentieLijst(Object.mVerwijzers);
        }

        public DhTerugVerwijzingen(DhReferentie Ref)
        {
            mReferentie = Ref.Copy() as DhReferentie;
            mVerwijzingsType = eVerwijzingsType.DhOnbepaald;
            mVerwijzers = new DhReferentieLijst();
        }

        /// <summary>
        /// The kind is given and the referrer list starts empty; callers add referrers through
        /// Verwijzers.
        /// </summary>
        public DhTerugVerwijzingen(DhReferentie Ref, eVerwijzingsType Type)
        {
            mReferentie = Ref.Copy() as DhReferentie;
            mVerwijzingsType = Type;
            mVerwijzers = new DhReferentieLijst();
        }

        public DhReferentie Referentie
        {
            get { return mReferentie; }
            set { mReferentie = value.Copy() as DhReferentie; }
        }

        public eVerwijzingsType VerwijzingsType
        {
            get { return mVerwijzingsType; }
            set { mVerwijzingsType = value; }
        }

        /// <summary>
        /// The setter keeps the given list object itself, unlike the Referentie setter, which
        /// stores a copy.
        /// </summary>
        public DhReferentieLijst Verwijzers
        {
            get { return mVerwijzers; }
            set { mVerwijzers = value; }
        }

        /// <summary>
        /// For another DhTerugVerwijzingen the reference, kind and referrers must all match before
        /// the base comparison decides; for other types only the base comparison counts.
        /// </summary>
        public override Boolean Equals(IDhBasisObject PA)
        {
            if (PA is DhTerugVerwijzingen)
            {
                DhTerugVerwijzingen DhTerugVerwijzingen = PA as DhTerugVerwijzingen;
                if (!mReferentie.Equals(DhTerugVerwijzingen.mReferentie))
                    return false;
                if (mVerwijzingsType != DhTerugVerwijzingen.mVerwijzingsType)
                    return false;
                if (!mVerwijzers.Equals(DhTerugVerwijzingen.mVerwijzers))
                    return false;
            }

            return base.Equals(PA);
        }

        //------
        // Copy
        //------
        // Hiertoe wordt in een hierarchie tak de diepe kopie gemaakt
        // van een object in de hierarchie tak. Als men een diepe
        // kopie wil maken moet men in de bovenliggende tak een 
        // opdracht geven tot het maken van de kopie (ook hierbij zal
        // de Copy opnieuw opgeroepen worden).
        //
        public override IDhBasisObject Copy()
        {
            return new DhTerugVerwijzingen(this);
        }

        //-------
        // Write
        //-------
        // Eerst wordt de klasse naam van de referentie weggeschreven, zodat
        // bij het lezen het juiste referentie type aangemaakt kan worden.
        //
        public override void Write(BinaryWriter Bestand)
        {
            // Layout: version, reference type name, reference data, kind as int, referrers, then
            // base data; Read depends on exactly this order.
            int Versie = 1;
            Bestand.Write(Versie);

            string KlasseNaam = mReferentie.GetType().FullName; // Niet uitbreiden met de Assemblynaam.
            Bestand.Write(KlasseNaam);
            mReferentie.Write(Bestand);

            int XVerwijzingsType = (int)mVerwijzingsType;
            Bestand.Write(XVerwijzingsType);

            mVerwijzers.Write(Bestand);

            // De basis klasse wordt bewust onderaan geschreven
            base.Write(Bestand);
        }

        //------
        // Read
        //------
        // Zoek de class aan de hand van de string. 
        //
        public override void Read(BinaryReader Bestand)
        {
            Int32 Versie = Bestand.ReadInt32();
            if ((Versie < 1) || (Versie > 1))
                throw new DhException("Illegaal versienummer bij lezen van DhTerugVerwijzingen");

            if (Versie >= 1)
            {
                // The type name comes first so DhRegistratie.Maak can create the right
                // DhReferentie subclass, which then reads its own data.
                String KlasseNaam = Bestand.ReadString(); // Niet uitbreiden met de Assemblynaam.
                mReferentie = DhRegistratie.Maak(KlasseNaam) as DhReferentie;
                mReferentie.Read(Bestand);

                int XVerwijzingsType = Bestand.ReadInt32();
                mVerwijzingsType = (eVerwijzingsType)XVerwijzingsType;

                // Reads into the existing referrer list rather than a new one.
                mVerwijzers.Read(Bestand);

                // De basis klasse wordt bewust onderaan geschreven
                base.Read(Bestand);
            }
        }

        //----------
        // XmlWrite
        //----------
        //
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The kind goes in an attribute. The base data, Referentie and Verwijzers become
            // children 0, 1 and 2, the positions XmlRead asks for.
            XmlElement XmlNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(XmlNode, 1);
            DhXml.XmlWriteAttribute(XmlNode, "VerwijzingsType", (int)mVerwijzingsType);

            base.XmlWrite(XmlNode);

            XmlElement ReferentieNode = DhXml.XmlCreateElement(XmlNode, "Referentie");
            mReferentie.XmlWrite(ReferentieNode);

            XmlElement VerwijzersNode = DhXml.XmlCreateElement(XmlNode, "Verwijzers");
            mVerwijzers.XmlWrite(VerwijzersNode);
        }

        //---------
        // XmlRead
        //---------
        public override void XmlRead(XmlNode Node)
        {

            XmlElement XmlNode = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(XmlNode, 1, mKlasseNaam);
            if (Versie >= 1)
            {
                int XVerwijzingsType = DhXml.XmlReadInt(XmlNode, "VerwijzingsType", mKlasseNaam);
                mVerwijzingsType = (eVerwijzingsType)XVerwijzingsType;

                base.XmlRead(XmlNode.ChildNodes[0]);

                XmlElement ReferentieNode = DhXml.XmlGetElement(XmlNode, 1, "Referentie", mKlasseNaam);
                // The class name is taken from the first child of the Referentie element, so the
                // matching subclass exists before it reads itself.
                string KlasseNaam = DhXml.XmlGetClassName(ReferentieNode.ChildNodes[0]);
                mReferentie = DhRegistratie.Maak(KlasseNaam) as DhReferentie;
                mReferentie.XmlRead(ReferentieNode.ChildNodes[0]);

                XmlElement VerwijzersNode = DhXml.XmlGetElement(XmlNode, 2, "Verwijzers", mKlasseNaam);
                mVerwijzers.XmlRead(VerwijzersNode.ChildNodes[0]);
            }
        }
    }
}
