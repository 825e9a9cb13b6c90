/*
 * Groups three filter sets, for user preference (gebruikersmaak), view mode (kijkwijze) and
 * dimension, and uses Bevat to decide whether a DhGeAfbeeldInfo seen from a DhGeInvalshoek passes
 * all three. Copying, comparison and storage are passed on to the sets in a fixed order:
 * gebruikersmaak, kijkwijze, dimensie. Version 1 data, binary or XML, has no separate dimension
 * set, so there the dimension set is produced by the kijkwijze set's Versie1 reader through an out
 * parameter. XmlRead leaves a set null when its element is missing, while Dump, BoomViewerInfo,
 * Write and Bevat use all three sets without a null check.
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
    // Informatie relevant voor het aanzien van afbeeldingen bij technische tekeningen
    [Guid("4EE5C567-D295-4CBB-AD44-5A689ADCD1AB")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeAfbeeldInfoSet : DhGeObject
    {
        // private
        private DhGeGebruikerSmaakSet mGebruikerSmaakSet;
        /// <summary>
        /// When old version 1 data is read, this set is replaced by the one produced from the
        /// kijkwijze data.
        /// </summary>
        private DhGeDimensieSet mDimensieSet;
        private DhGeKijkwijzeSet mKijkwijzeSet;

        private const string mKlasseNaam = "DhGeometrie.DhGeAfbeeldInfoSet";

        //-----------------------------------------------------------------
        // public
        //-----------------------------------------------------------------
        
        // constructoren
        public DhGeAfbeeldInfoSet()
        {
            // Each set is built with the argument true, whereas XmlRead builds them with their
            // parameterless constructors before reading their contents.
            mGebruikerSmaakSet = new DhGeGebruikerSmaakSet(true);
            mKijkwijzeSet = new DhGeKijkwijzeSet(true);
            mDimensieSet = new DhGeDimensieSet(true);
        }

        /// <summary>
        /// Each set is taken through its own Copy and cast back with as. A null set in the source
        /// throws here.
        /// </summary>
        public DhGeAfbeeldInfoSet(DhGeAfbeeldInfoSet Object)
            : base(Object)
        {
            mGebruikerSmaakSet = Object.mGebruikerSmaakSet.Copy() as DhGeGebruikerSmaakSet;
            mKijkwijzeSet = Object.mKijkwijzeSet.Copy() as DhGeKijkwijzeSet;
            mDimensieSet = Object.mDimensieSet.Copy() as DhGeDimensieSet;
        }
                      
        // haal eigenschappen van de uitvinder op
        public override string TypeNaam { get { return ("Afbeeld info set"); } }

        // gebruikersmaak-set
        public DhGeGebruikerSmaakSet GebruikerSmaakSet
        {
            get { return (mGebruikerSmaakSet); }
            set { mGebruikerSmaakSet = value;  }
        }

        // kijkwijze-set
        public DhGeKijkwijzeSet KijkwijzeSet
        {
            get { return (mKijkwijzeSet); }
            set { mKijkwijzeSet = value; }
        }

        // Dimensie-set
        public DhGeDimensieSet DimensieSet
        {
            get { return (mDimensieSet); }
            set { mDimensieSet = value; }
        }

        // Methoden
        public override Object Copy()
        {
            // gebruik van de standaard versie hiervan is niet toereikend
            return (new DhGeAfbeeldInfoSet(this));
        }

        /// <summary>
        /// Equal only when all three sets are equal by their own Equals; for any other argument
        /// type, the DhGeObject comparison decides.
        /// </summary>
        public override bool Equals(object P)
        {
            if (P is DhGeAfbeeldInfoSet)
            {
                DhGeAfbeeldInfoSet ASet = P as DhGeAfbeeldInfoSet;

                if (!mGebruikerSmaakSet.Equals(ASet.mGebruikerSmaakSet))
                {
                    return (false);
                }

                if (!mKijkwijzeSet.Equals(ASet.mKijkwijzeSet))
                {
                    return (false);
                }

                if (!mDimensieSet.Equals(ASet.mDimensieSet))
                {
                    return (false);
                }
                return (true);
            }
            return (base.Equals(P));
        }

        // controleer of twee schikkingen gelijk zijn
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            // Works like Equals but reports differences. Each set first compares itself and passes
            // Verschillen on, and only when that fails is a difference for the whole set reported.
            // The helper's result then decides whether to stop with false or go on.
            if (!(GeometrieObject is DhGeAfbeeldInfoSet))
            {
                return (DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("ObjectType", this), Verschillen));
            }

            DhGeAfbeeldInfoSet ASet = GeometrieObject as DhGeAfbeeldInfoSet;

            if (!mGebruikerSmaakSet.GeometrieEquals(ASet.mGebruikerSmaakSet, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Gebruikersmaak set", this), Verschillen))
            {
                return (false);
            }

            if (!mKijkwijzeSet.GeometrieEquals(ASet.mKijkwijzeSet, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Kijkwijze set", this), Verschillen))
            {
                return (false);
            }

            if (!mDimensieSet.GeometrieEquals(ASet.mDimensieSet, Verschillen) &&
                !DhGeObject.DoVerschilGevondenFunctie(new DhResultaat("Dimensie set", this), Verschillen))
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Returns only the base hash, so the three sets play no part in it.
        /// </summary>
        public override int GetHashCode()
        {
 	       return base.GetHashCode();
        }

        /// <summary>
        /// Always writes version 2: the version number, then the three sets in the order Read
        /// expects.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            Int32 VersieNummer = 2;

            Bestand.Write(VersieNummer);

            mGebruikerSmaakSet.Write(Bestand);
            mKijkwijzeSet.Write(Bestand);
            mDimensieSet.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            Int32 VersieNummer = Bestand.ReadInt32();

            // Only versions 1 and 2 are accepted; any other value throws before a set is touched.
            if (VersieNummer < 1 || VersieNummer > 2)
            {
                throw new DhException("Versienummer bij lezen van DhGeAfbeeldInfoSet onjuist");
            }
            else if (VersieNummer == 1)
            {
                // deze set is niet bruibaar voor oude systemen daarom worden
                // de gegevens hier weggelezen

                for (int i = 0; i < 12; i++)        // 0 - 11
                {
                    // Version 1 starts with twelve Int32 values that this class has no use for;
                    // they are read and dropped to reach the sets.
                    Bestand.ReadInt32();
                }

                mGebruikerSmaakSet.Read(Bestand);
                // Version 1 keeps dimension data inside the kijkwijze data, so ReadVersie1 hands
                // back the dimension set through out, replacing the one made by the constructor.
                mKijkwijzeSet.ReadVersie1(Bestand, out mDimensieSet);
            }

            // This is a separate if rather than an else, but after the version 1 branch its
            // condition is false, so at most one branch runs.
            if (VersieNummer >= 2)
            {
                mGebruikerSmaakSet.Read(Bestand);
                mKijkwijzeSet.Read(Bestand);
                mDimensieSet.Read(Bestand);
            }
        }

        //-----------------------------------------------------------------
        // Serialisatie in XML
        //			XmlWrite en XmlRead.
        //-----------------------------------------------------------------

        // Wegschrijven als XML-tak.
        public override void XmlWrite(XmlNode ParentNode)
        {
            // Each non-null set goes into its own wrapper element named after the set. A null set
            // is left out, and XmlRead turns that absence back into null.
            XmlElement LocalRoot = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(LocalRoot, 2);

            if (mGebruikerSmaakSet != null)
            {
                XmlElement SubRoot = DhXml.XmlCreateElement(LocalRoot, (String)"GebruikerSmaakSet");
                mGebruikerSmaakSet.XmlWrite(SubRoot);
            }

            if (mKijkwijzeSet != null)
            {
                XmlElement SubRoot = DhXml.XmlCreateElement(LocalRoot, (String)"KijkwijzeSet");
                mKijkwijzeSet.XmlWrite(SubRoot);
            }

            if (mDimensieSet != null)
            {
                XmlElement SubRoot = DhXml.XmlCreateElement(LocalRoot, (String)"DimensieSet");
                mDimensieSet.XmlWrite(SubRoot);
            }
        }

        // Lezen van een XML-tak.
        public override void XmlRead(XmlNode Node)
        {
            XmlElement LocalRoot = DhXml.XmlGetElement(Node);

            Int32 VersieNummer = DhXml.XmlReadVersion(LocalRoot, 2, mKlasseNaam);

            if (VersieNummer == 1)
            {
                // Version 1 XML: a missing wrapper element leaves the field null. The set's own
                // element is read as the first child of its wrapper.
                int NodeNr = DhXml.XmlFindNode(LocalRoot, "GebruikerSmaakSet");
                mGebruikerSmaakSet = null;
                if (NodeNr >= 0)
                {
                    XmlElement SubRoot = DhXml.XmlGetElement(LocalRoot, NodeNr, "GebruikerSmaakSet", mKlasseNaam);

                    mGebruikerSmaakSet = new DhGeGebruikerSmaakSet();
                    mGebruikerSmaakSet.XmlRead(SubRoot.ChildNodes[0]);
                }

                NodeNr = DhXml.XmlFindNode(LocalRoot, "KijkwijzeSet");
                mKijkwijzeSet = null;
                if (NodeNr >= 0)
                {
                    XmlElement SubRoot = DhXml.XmlGetElement(LocalRoot, NodeNr, "KijkwijzeSet", mKlasseNaam);

                    mKijkwijzeSet = new DhGeKijkwijzeSet();
                    // The dimension set comes out of the version 1 kijkwijze data through out.
                    // Without a KijkwijzeSet element, mDimensieSet keeps the value it had before.
                    mKijkwijzeSet.XmlReadVersie1(SubRoot.ChildNodes[0], out mDimensieSet);
                }
            }
            // Current XML: each of the three sets is looked up on its own, reset to null first and
            // rebuilt only when its element exists.
            if (VersieNummer >= 2)
            {
                int NodeNr = DhXml.XmlFindNode(LocalRoot, "GebruikerSmaakSet");
                mGebruikerSmaakSet = null;
                if (NodeNr >= 0)
                {
                    XmlElement SubRoot = DhXml.XmlGetElement(LocalRoot, NodeNr, "GebruikerSmaakSet", mKlasseNaam);

                    mGebruikerSmaakSet = new DhGeGebruikerSmaakSet();
                    mGebruikerSmaakSet.XmlRead(SubRoot.ChildNodes[0]);
                }

                NodeNr = DhXml.XmlFindNode(LocalRoot, "KijkwijzeSet");
                mKijkwijzeSet = null;
                if (NodeNr >= 0)
                {
                    XmlElement SubRoot = DhXml.XmlGetElement(LocalRoot, NodeNr, "KijkwijzeSet", mKlasseNaam);

                    mKijkwijzeSet = new DhGeKijkwijzeSet();
                    mKijkwijzeSet.XmlRead(SubRoot.ChildNodes[0]);
                }

                NodeNr = DhXml.XmlFindNode(LocalRoot, "DimensieSet");
                mDimensieSet = null;
                if (NodeNr >= 0)
                {
                    XmlElement SubRoot = DhXml.XmlGetElement(LocalRoot, NodeNr, "DimensieSet", mKlasseNaam);

                    mDimensieSet = new DhGeDimensieSet();
                    mDimensieSet.XmlRead(SubRoot.ChildNodes[0]);
                }
            }
        }
        
        /// <summary>
        /// Prints each set through its own Dump after a label, then the base data.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeAfbeeldInfoSet");

            Console.Write("GebruikerSmaak set: ");
            mGebruikerSmaakSet.Dump();

            Console.Write("Kijkwijze set: ");
            mKijkwijzeSet.Dump();

            Console.Write("Dimensie set: ");
            mDimensieSet.Dump();

            base.Dump();
        }

        /// <summary>
        /// Joins the three sets' tree-view texts behind fixed labels, with no separator between one
        /// set's text and the next label.
        /// </summary>
        public override String BoomViewerInfo
        {
            get
            {
                StringBuilder Info = new StringBuilder();

                Info.Append("Geldige gebruikersmaken: ");
                Info.Append(mGebruikerSmaakSet.BoomViewerInfo);

                Info.Append("Geldige kijkwijzes: ");
                Info.Append(mKijkwijzeSet.BoomViewerInfo);

                Info.Append("Geldige dimensies: ");
                Info.Append(mDimensieSet.BoomViewerInfo);

                return (Info.ToString());
            }
        }

        /// <summary>
        /// Passes only when the invalshoek's gebruikersmaak and dimensie are enabled in their sets
        /// and the tested kijkwijze is enabled too. The checks stop at the first false.
        /// </summary>
        public bool Bevat(DhGeAfbeeldInfo AfbeeldInfo, DhGeInvalshoek Invalshoek)
        {
            if (mGebruikerSmaakSet[Invalshoek.GebruikerSmaak] == false)
            {
                return (false);
            }

            if (mDimensieSet[Invalshoek.Dimensie] == false)
            {
                return (false);
            }

            // The tested view mode is the info's own, unless the invalshoek is Aanzicht, which
            // forces Aanzicht. For example, an info with Snede seen from an Aanzicht invalshoek is
            // tested as mKijkwijzeSet[Aanzicht], while from a Snede invalshoek it is tested as
            // Snede.
            KijkwijzeType K = AfbeeldInfo.Kijkwijze;
            if (Invalshoek.Kijkwijze == KijkwijzeType.Aanzicht)
            {
                K = KijkwijzeType.Aanzicht;
            }

            if (mKijkwijzeSet[K] == false)
            {
                return (false);
            }


            return (true);
        }
    }
}
