/*
 * Keeps process-wide settings, at present a list of range options, in static state that the static
 * constructor seeds with five default entries. The settings are stored as XML: a
 * "DhGlobaleInstellingen" element with a version, holding a "BereikOpties" element that the option
 * list writes itself into. LeesInstellingen reads an Instellingen.xml file for each of three
 * levels, DigiHuis, Buro and Project, in that order. Each file that exists replaces the whole
 * list, so the last file found wins. SchrijfInstellingen writes only the Project-level file.
 */
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    [ComVisibleAttribute(false)]
    public class DhGlobaleInstellingen
    {
        /// <summary>
        /// Passed to DhXml.XmlGetElement while reading; it is set in the static constructor.
        /// </summary>
        private static string mKlasseNaam;
        
        /// <summary>
        /// Shared by all callers, but XmlRead swaps in a new instance, so a reference taken earlier
        /// from BereikOpties keeps the old list after a reload.
        /// </summary>
        private static DhBereikOpties       mBereikOpties;

        #region     ---  Constructors  ---
        static DhGlobaleInstellingen()
        {
            mKlasseNaam  = "LorsaLin.DhGlobaleInstellingen";

            mBereikOpties = new DhBereikOpties();
            // The defaults must be in place before any file is read, because a missing settings
            // file is skipped and leaves the list as it was.
            InitialiseerBereikOpties();
        }

        #endregion

        #region     ---  Public members   ---

        public static DhBereikOpties BereikOpties
        {
            get { return mBereikOpties; }
        }

        #region     ---  Writers  ---
        public static void XmlWrite(XmlNode ParentNode)
        {
            XmlElement TopNode = DhXml.XmlCreateElement(ParentNode, "DhGlobaleInstellingen");

            DhXml.XmlWriteVersion(TopNode, 1);

            XmlElement BereikOptiesNode = DhXml.XmlCreateElement(TopNode, "BereikOpties" );    //  Class naam anders dan variabele: bestandsreader werkt anders
            mBereikOpties.XmlWrite(BereikOptiesNode);
        }

        public static void XmlWrite(string BestandsNaam)
        {
            // With a null encoding the writer uses its default UTF-8. The XmlDocument acts as
            // parent node for XmlWrite(XmlNode), and its content is copied between the start and
            // end of the document.
            XmlTextWriter TextWriter = new XmlTextWriter(BestandsNaam, null);
            TextWriter.WriteStartDocument();

            XmlDocument Document = new XmlDocument();
            XmlWrite(Document);
            Document.WriteContentTo(TextWriter);

            TextWriter.WriteEndDocument();
            TextWriter.Flush();
            TextWriter.Close();
        }
        #endregion

        #region     ---  Readers  ---
        public static void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);

            int Versie = DhXml.XmlReadVersion(Element, 1, "DhGlobaleInstellingen");

            if (Versie >= 1)
            {               
                // Takes the first "BereikOpties" child. Its ChildNodes[0] is the element that
                // DhBereikOpties.XmlWrite created under it, and a fresh list is filled from that
                // element.
                XmlElement BereikOptiesNode = DhXml.XmlGetElement(Element, 0, "BereikOpties", mKlasseNaam );
                mBereikOpties   = new DhBereikOpties();
                mBereikOpties.XmlRead(BereikOptiesNode.ChildNodes[0]);
            }
        }

        public static void XmlRead(string BestandsNaam)
        {
            // A missing file is not an error; the settings loaded so far stay in effect.
            if(!File.Exists(BestandsNaam))
            {
                return;
            }

            XmlTextReader TextReader = new XmlTextReader(BestandsNaam);
            // With no resolver, external resources such as DTDs referenced by the file are not
            // fetched.
            TextReader.XmlResolver = null;

            TextReader.MoveToContent();

            XmlDocument Document = new XmlDocument();
            Document.Load(TextReader);

            TextReader.Close();

            XmlRead(Document);
        }

        #endregion

        /// <summary>
        /// The order matters: later levels override earlier ones, and the Project level is applied
        /// last.
        /// </summary>
        public static void LeesInstellingen()
        {
            XmlRead(GeefInstellingenBestand(DhConfiguratie.NivoType.DigiHuis));
            XmlRead(GeefInstellingenBestand(DhConfiguratie.NivoType.Buro));
            XmlRead(GeefInstellingenBestand(DhConfiguratie.NivoType.Project));
        }

        public static void SchrijfInstellingen()
        {
            // Only the project level is written; the DigiHuis and Buro files are only ever read
            // here.
            XmlWrite(GeefInstellingenBestand(DhConfiguratie.NivoType.Project));
        }

        public static string GeefInstellingenBestand(DhConfiguratie.NivoType Nivo)
        {
            string P = DhConfiguratie.GeefDataPad(Nivo);
            string F = "Instellingen.xml";
            // The backslash separator is hard-coded, so a data path "P" gives
            // "P\Instellingen.xml".
            return P + @"\" + F;
        }

        public static void WijzigProject()
        {
            // Switching project reloads all three levels, so the new project's file is the one
            // that ends up applied.
            DhGlobaleInstellingen.LeesInstellingen();
        }

        /// <summary>
        /// Adds one entry for each of five categories, each with its own feedback mode, in a fixed
        /// order.
        /// </summary>
        private static void InitialiseerBereikOpties()
        {
            DhBereikOptie NieuweBereikOptie = new DhBereikOptie();

            NieuweBereikOptie.Kategorie = eBereikKategorie.DhAbsoluut;
            NieuweBereikOptie.Terugkoppeling = eBereikTerugkoppeling.DhWeigeren;
            mBereikOpties.Add(NieuweBereikOptie);

            NieuweBereikOptie = new DhBereikOptie();
            NieuweBereikOptie.Kategorie = eBereikKategorie.DhBouwkundig;
            NieuweBereikOptie.Terugkoppeling = eBereikTerugkoppeling.DhAktief;
            mBereikOpties.Add(NieuweBereikOptie);

            NieuweBereikOptie = new DhBereikOptie();
            NieuweBereikOptie.Kategorie = eBereikKategorie.DhCourant;
            NieuweBereikOptie.Terugkoppeling = eBereikTerugkoppeling.DhPassief;
            mBereikOpties.Add(NieuweBereikOptie);

            NieuweBereikOptie = new DhBereikOptie();
            NieuweBereikOptie.Kategorie = eBereikKategorie.DhDynamisch;
            NieuweBereikOptie.Terugkoppeling = eBereikTerugkoppeling.DhPassief;
            mBereikOpties.Add(NieuweBereikOptie);

            NieuweBereikOptie = new DhBereikOptie();
            NieuweBereikOptie.Kategorie = eBereikKategorie.DhVoldoet;
            NieuweBereikOptie.Terugkoppeling = eBereikTerugkoppeling.DhToestaan;
            mBereikOpties.Add(NieuweBereikOptie);
        }
        #endregion
    }
}
