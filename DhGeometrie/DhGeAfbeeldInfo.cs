/*
 * Holds two drawing attributes of a geometry element, a construction status and a view mode, and
 * carries them through copying, comparison, binary and XML storage and a merge. Write always emits
 * binary version 3, and Read takes version 3 as is while converting versions 1 and 2 from an older
 * phase-based layout. XmlWrite emits version 2, and XmlRead converts older XML in the same way as
 * Read. Overschrijf merges another instance in, with Onbepaald meaning "keep the current value".
 */
using System.Text;
using System.Xml;
using System.IO;
using System;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
    // Informatie relevant voor het aanzien van geometrie bij technische tekeningen
    // binnen de uitvraag van projectwijzigingen naar GWE's
    [Guid("5A778645-6025-48CD-AA7D-A75824B79714")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeAfbeeldInfo : DhGeObject, IDhGeAfbeeldInfo
    {
        //-----------------------------------------------------------------
        // private
        //-----------------------------------------------------------------

        // BouwSituatie
        private BouwStatusType mBouwStatus;

        // Kijkwijze
        private KijkwijzeType mKijkwijze;

        /// <summary>
        /// Used as the XML element name and passed to the DhXml read helpers for their messages.
        /// </summary>
        private const string mKlasseNaam = "DhGeometrie.DhGeAfbeeldInfo";

        //-----------------------------------------------------------------  
        // public
        //-----------------------------------------------------------------

        // constructoren
        public DhGeAfbeeldInfo()
        {
            // The default pair is Nieuwbouw with Snede, the same pair the bool constructor gives
            // for false.
            mBouwStatus = BouwStatusType.Nieuwbouw;
            mKijkwijze = KijkwijzeType.Snede;
        }

        /// <summary>
        /// The base constructor handles the DhGeObject part, then both enum values are taken over
        /// from the source.
        /// </summary>
        public DhGeAfbeeldInfo(DhGeAfbeeldInfo Object)
            : base(Object)
        {
            mBouwStatus = Object.mBouwStatus;
            mKijkwijze = Object.mKijkwijze;
        }

        public DhGeAfbeeldInfo(bool Onbepaald)
        {
            // With true both fields become Onbepaald, which Overschrijf treats as "no value", so
            // merging such an instance changes nothing.
            if (Onbepaald == true)
            {
                mBouwStatus = BouwStatusType.Onbepaald;
                mKijkwijze = KijkwijzeType.Onbepaald;
            }
            else
            {
                mBouwStatus = BouwStatusType.Nieuwbouw;
                mKijkwijze = KijkwijzeType.Snede;
            }
        }  

        // haal eigenschappen van de uitvinder op
        public override string TypeNaam { get { return ("Afbeeld info"); } }

        // BouwStatus
        public BouwStatusType BouwStatus
        {
            get { return (mBouwStatus); }
            set { mBouwStatus = value; }
        }

        // Kijkwijze, snede, aanzicht of traplijn
        public KijkwijzeType Kijkwijze
        {
            get { return (mKijkwijze); }
            set { mKijkwijze = value; }
        }

        // Methoden
        public override Object Copy()
        {
            return (new DhGeAfbeeldInfo(this));
        }

        /// <summary>
        /// Compares only the two enum fields. Each difference is handed with a label to
        /// DoVerschilGevondenFunctie, and that helper's result decides the outcome. False ends the
        /// comparison with false, while true lets it go on, so the method can still return true
        /// after differences were reported.
        /// </summary>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // A different object type is reported under "Objecttype", and the helper's result is
            // returned without comparing any fields.
            if (!(GeometrieObject is DhGeAfbeeldInfo))
            {
                return (DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen));
            }

            DhGeAfbeeldInfo Ai = GeometrieObject as DhGeAfbeeldInfo;

            if (mBouwStatus != Ai.mBouwStatus &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Bouwstatus", this), Verschillen))
            {
                return (false);
            }

            if (mKijkwijze != Ai.mKijkwijze &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Kijkwijze", this), Verschillen))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// The order here (version, status, view mode, each as Int32) must match the version 3
        /// branch of Read.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            Int32 VersieNummer = 3;

            Bestand.Write(VersieNummer);

            Bestand.Write((Int32)mBouwStatus);
            Bestand.Write((Int32)mKijkwijze);
        }

        public override void Read(BinaryReader Bestand)
        {
            Int32 VersieNummer = Bestand.ReadInt32();

            // Current layout: two Int32 values are cast straight back to the enums without a range
            // check.
            if (VersieNummer == 3)
            {
                int Ins = Bestand.ReadInt32();
                mBouwStatus = (BouwStatusType)Ins;

                Ins = Bestand.ReadInt32();
                mKijkwijze = (KijkwijzeType)Ins;
            }
            else if (VersieNummer == 1 || VersieNummer == 2)
            {
                // The older layout has five Int32 values after the version; this first one is read
                // only to move past it.
                int Verschillend = Bestand.ReadInt32();
                Int32 BouwFase = Bestand.ReadInt32();
                mBouwStatus = (BouwStatusType)BouwFase;

                // Old status values collapse to two: TijdelijkAfwezig becomes Onbepaald, and any
                // other value becomes Nieuwbouw.
                if (mBouwStatus == BouwStatusType.TijdelijkAfwezig)
                {
                    mBouwStatus = BouwStatusType.Onbepaald;
                }
                else
                {
                    mBouwStatus = BouwStatusType.Nieuwbouw;
                }

                // All three phase values go into one variable, so only the last one read decides
                // the view mode.
                BouwFase = Bestand.ReadInt32(); // mFaseGeldig
                BouwFase = Bestand.ReadInt32(); // mFaseNieuw
                BouwFase = Bestand.ReadInt32(); // mFaseAfgebroken

                // That last value maps as follows: 0 or 2 gives Snede, 1 or 3 gives Aanzicht, and
                // anything else gives Onbepaald. For example, 3 yields Aanzicht.
                if (BouwFase == 0 || BouwFase == 2)
                {
                    mKijkwijze = KijkwijzeType.Snede;
                }
                else if (BouwFase == 1 || BouwFase == 3)
                {
                    mKijkwijze = KijkwijzeType.Aanzicht;
                }
                else
                {
                    mKijkwijze = KijkwijzeType.Onbepaald;
                }

            }
            else
            {
                // Any version other than 1, 2 or 3 stops reading with an exception, with only the
                // version number consumed.
                throw new DhException("Versienummer bij lezen van DhGeAfbeeldInfo onjuist");
            }
        }

        /// <summary>
        /// Prints the class name and both enum values before the base data.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeAfbeeldInfo");

            Console.Write("BouwStatus: ");
            Console.WriteLine(mBouwStatus);

            Console.Write("Kijkwijze: ");
            Console.WriteLine(mKijkwijze);

            base.Dump();
        }

        /// <summary>
        /// Builds text such as " BouwStatus=Nieuwbouw Kijkwijze=Snede" from the enum names.
        /// </summary>
        public override String BoomViewerInfo
        {
            get
            {
                StringBuilder Info = new StringBuilder();

                Info.Append(" BouwStatus=");
                Info.Append(mBouwStatus);
                Info.Append(" Kijkwijze=");
                Info.Append(mKijkwijze);

                return (Info.ToString());
            }
        }

        /// <summary>
        /// Merge step: each field is taken from AfbeeldInfo only when that value is not Onbepaald.
        /// For example, Nieuwbouw/Snede merged with Onbepaald/Aanzicht becomes Nieuwbouw/Aanzicht.
        /// </summary>
        public void Overschrijf(DhGeAfbeeldInfo AfbeeldInfo)
        {
            if (AfbeeldInfo.BouwStatus != BouwStatusType.Onbepaald)
            {
                mBouwStatus = AfbeeldInfo.BouwStatus;
            }

            if (AfbeeldInfo.Kijkwijze != KijkwijzeType.Onbepaald)
            {
                mKijkwijze = AfbeeldInfo.Kijkwijze;
            }
        }
        //-----------------------------------------------------------------
        // Serialisatie in XML
        //			XmlWrite en XmlRead.
        //-----------------------------------------------------------------

        // Wegschrijven als XML-tak.
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Writes version 2 with both enums as integer attributes, which the version 2 branch
            // of XmlRead reads back.
            XmlElement LocalRoot = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(LocalRoot, 2);

            DhXml.XmlWriteAttribute(LocalRoot, "BouwStatus", (Int32)mBouwStatus);

            DhXml.XmlWriteAttribute(LocalRoot, "Kijkwijze", (Int32)mKijkwijze);
        }

        // Lezen van een XML-tak.
        public override void XmlRead(XmlNode Node)
        {
            // eigen eigenschappen
            XmlElement LocalRoot = DhXml.XmlGetElement(Node);

            Int32 VersieNummer = DhXml.XmlReadVersion(LocalRoot, 2, mKlasseNaam);

            // From version 2 on the integers are the enum values themselves. A missing attribute
            // leaves the field at whatever the constructor set.
            if (VersieNummer >= 2)
            {
                // Bouw status
                if (DhXml.XmlExistsAttribute(LocalRoot, "BouwStatus") == true)
                {
                    mBouwStatus = (BouwStatusType)DhXml.XmlReadInt(LocalRoot, "BouwStatus", mKlasseNaam);
                }

                // Kijkwijze
                if (DhXml.XmlExistsAttribute(LocalRoot, "Kijkwijze") == true)
                {
                    mKijkwijze = (KijkwijzeType)DhXml.XmlReadInt(LocalRoot, "Kijkwijze", mKlasseNaam);
                }
            }
            else
            {
                // Bouw status
                if (DhXml.XmlExistsAttribute(LocalRoot, "BouwStatus") == true)
                {
                    // Version 1 status is converted as in binary versions 1 and 2:
                    // TijdelijkAfwezig becomes Onbepaald, and every other value becomes Nieuwbouw.
                    mBouwStatus = (BouwStatusType)DhXml.XmlReadInt(LocalRoot, "BouwStatus", mKlasseNaam);

                    if (mBouwStatus == BouwStatusType.TijdelijkAfwezig)
                    {
                        mBouwStatus = BouwStatusType.Onbepaald;
                    }
                    else
                    {
                        mBouwStatus = BouwStatusType.Nieuwbouw;
                    }
                }

                // Kijkwijze
                if (DhXml.XmlExistsAttribute(LocalRoot, "Kijkwijze") == true)
                {
                    // In version 1 this attribute holds the old phase value and is mapped like the
                    // binary layout: 0 or 2 to Snede, 1 or 3 to Aanzicht, and anything else to
                    // Onbepaald.
                    int BouwFase = DhXml.XmlReadInt(LocalRoot, "Kijkwijze", mKlasseNaam);

                    if (BouwFase == 0 || BouwFase == 2)
                    {
                        mKijkwijze = KijkwijzeType.Snede;
                    }
                    else if (BouwFase == 1 || BouwFase == 3)
                    {
                        mKijkwijze = KijkwijzeType.Aanzicht;
                    }
                    else
                    {
                        mKijkwijze = KijkwijzeType.Onbepaald;
                    }
                }
            }
        }
    }
}
