using System;
using System.IO;
using LorsaLin;
using DhDocument;
using DhGeometrie;
using System.Runtime.InteropServices;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Een DhAlfaGeometrieDocument
    /// </summary>
	[ClassInterface(ClassInterfaceType.None)]
    public class DhAlfaGeometrieDocument : DhBasisDocument
    {
        /// <exclude/>
        private const string mKlasseNaam = "DhAlfaGeometrie.DhAlfaGeometrieDocument";

        /// <summary>
        /// Shared by all documents, so only one document reads through the plug-in at a time.
        /// </summary>
        private static System.Object ms_DocumentLezenLock = new System.Object();

        /// <summary>
        /// Constructor 
        /// </summary>
        public DhAlfaGeometrieDocument() : base()
        {
        }

        /// <summary>
        /// Kopieert de inhoud uit het Source document en zorgt er voor dat dit omgeving met het kophuis de Source omgeving delen.
        /// </summary>
        /// <param name="Doc">Het Source DhAlfaGeometrieDocument</param>
        public DhAlfaGeometrieDocument(DhAlfaGeometrieDocument Doc)
            : base(Doc)
        {
        }

        private DhAlfaGeometrieDocument(DhDocument.DhBasisDocument Doc)
        {
            ObjectId = Doc.ObjectId;
            // The context comes from the copy made by the base, and the object id is kept so the
            // copy stays linked to the same object.
            ContextReplace(Doc);
        }

        /// <summary>
        /// Kopieert de inhoud uit het Source document
        /// </summary>
        /// <returns>Het DhAlfaGeometrieDocument</returns>
        public override IDhBasisObject Copy()
        {
            return new DhAlfaGeometrieDocument(this);
        }

        /// <summary>
        /// Maakt een context kopie van dit document
        /// </summary>
        public override IDhBasisObject ContextCopy()
        {
            return new DhAlfaGeometrieDocument(base.ContextCopy() as DhDocument.DhBasisDocument);
        }

        /// <summary>
        /// Methode die het DhAlfaGeometrieDocument weggeschreven in de BinaryWriter
        /// </summary>
        /// <param name="Bestand">De BinaryWriter van een DhAlfaGeometrieDocument</param>
        public override void Write(BinaryWriter Bestand)
        {
            // Eerst een versienummer wegschrijven.
            int waarde = 1;
            // Version 1 is written before the base data; Read refuses any other version.
            Bestand.Write(waarde);
            base.Write(Bestand);
        }

        /// <summary>
        /// Methode die het DhAlfaGeometrieDocument leest uit de BinaryReader
        /// </summary>
        /// <param name="Bestand">De BinaryReader van een DhAlfaGeometrieDocument</param>
        public override void Read(BinaryReader Bestand)
        {
            // Eerst een versienummer lezen.
            int versie = Bestand.ReadInt32();
            // Any value other than 1 is rejected, so the version check after it always passes.
            if (versie < 1 || versie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhAlfaGeometrieDocument");
            if (versie >= 1)
                base.Read(Bestand);
        }

        /// <summary>
        /// Methode die het DhAlfaGeometrieDocument wegschrijft in ParentNode
        /// </summary>
        /// <param name="ParentNode">parennode van de te schrijven data</param>
        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // Maak een meta node
            System.Xml.XmlElement meta =
                DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            // Schrijf het versienummer
            DhXml.XmlWriteVersion(meta, 1);
            // Schrijf DhBasisDocument
            base.XmlWrite(meta);
        }

        /// <summary>
        /// Methode die het DhAlfaGeometrieDocument leest uit een node
        /// </summary>
        /// <param name="Node">De node waar het DhAlfaGeometrieDocument in zit</param>
        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement xeMeta = DhXml.XmlGetElement(Node);
            // The base data is read from the first child of the meta element, which matches the
            // layout XmlWrite produces.
            if (DhXml.XmlReadVersion(xeMeta, 1, mKlasseNaam) >= 1)
                base.XmlRead(xeMeta.ChildNodes[0]);
        }

        /// <summary>
        /// Document opslaan
        /// </summary>
        public override DhResultaat Opslaan()
        {
            DhResultaat result = null;
            // Controleer of alle mappen aan bestandsnaam bestaan anders aanmaken.
            string full = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
            // Missing folders are created first, because the native write does not get a chance to
            // create them.
            string path = Path.GetDirectoryName(full);
            if (!DhBestandsSysteem.DirectoryBestaat(path))
                DhBestandsSysteem.MaakDirectory(path);
            // Sla het document op
            // Is dit een Xml document?
            if (Path.GetExtension(full).ToLower() == ".xml")
                result = base.Opslaan();
            else
            {
                (Inhoud as DhAlfaGeometrieContainer).Write(full);
                WijzigStatus = eWijzigStatus.DhOnbepaald;
                result = new DhResultaat();
            }

            return result;
        }

        /// <summary>
        /// Document laden
        /// </summary>
        public override DhResultaat Lezen()
        {
            lock (ms_DocumentLezenLock)
            {
                DhResultaat res = new DhResultaat();
                // Strip het path.
                string path = BestandsNaam;
                // The folder is stripped so the plug-in can look up the drawing by its bare file
                // name.
                int pos = path.LastIndexOf("\\");
                if (pos > -1)
                    BestandsNaam = path.Substring(pos + 1);               // begin bij pos + 1

                // Without the plug-in nothing can be read, so the call ends early with a failed
                // result.
                if (!DhAlfaParamAPI.KnockKnock())
                {
                    res.Resultaat = false;
                    res.Melding = "AlfaParamUI is niet gevonden";
                    return res;
                }

                // Vraag volledig pad op.
                path = DhAlfaParamAPI.AlfaGeefPadNaarTekening(BestandsNaam);

                // An empty answer from the plug-in keeps the bare name, which is then resolved
                // through the file system.
                if (path.Length != 0)
                    BestandsNaam = path;

                // Controleer eerst of het document in het geheugen zit.
                if (DhDocumentBeheer.GeefInhoud(BestandsNaam) == null)
                {
                    // Niet in het geheugen
                    // Bepaal volledige bestandsnaam
                    string file = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
                    if (file == "" || !DhBestandsSysteem.BestandBestaat(file))
                    {
                        // Bestand wordt niet in het huis/buro/project map gevonden
                        res.Resultaat = false;
                        res.Melding = "Bestand " + BestandsNaam + " bestaat niet in de syvenex, buro of project map";
                        return res;
                    }
                    // Is dit een Xml document
                    else if (Path.GetExtension(file).ToLower() == ".xml")
                        // Het lezen is dezelfde methode als het opslaan
                        // kopieer de gebruikte methode
                        res = base.Lezen();
                    else
                    {
                        DhAlfaGeometrieContainer alfa = new DhAlfaGeometrieContainer();
                        // A failed read is not reported here; the document then holds a container
                        // with an empty block name.
                        alfa.Read(file);
                        Inhoud = alfa;
                        WijzigStatus = eWijzigStatus.DhOnbepaald;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Methode die het DhAlfaGeometrieDocument wegschrijft in ParentNode op een manier die geschikt is voor het opslaan in een document
        /// </summary>
        /// <param name="ParentNode">parennode van de te schrijven data</param>
        public override void XmlOpslaan(System.Xml.XmlNode ParentNode)
        {
            // Maak een meta node
            System.Xml.XmlElement meta =
                DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            // Schrijf het versienummer
            DhXml.XmlWriteVersion(meta, 1);
            // Schrijf DhBasisDocument
            base.XmlOpslaan(meta);
        }

        /// <summary>
        /// Methode die het DhAlfaGeometrieDocument leest uit een node op een manier die geschikt is voor het lezen uit een document
        /// </summary>
        /// <param name="Node">De node waar het DhAlfaGeometrieDocument in zit</param>
        public override void XmlLezen(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement xeMeta = DhXml.XmlGetElement(Node);
            // Same layout as XmlLezen writes: a versioned meta element whose first child holds the
            // base data.
            if (DhXml.XmlReadVersion(xeMeta, 1, mKlasseNaam) >= 1)
                base.XmlLezen(xeMeta.ChildNodes[0]);
        }
    }
}
