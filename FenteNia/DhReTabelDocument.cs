/*
 * Reads a separator-delimited text file into a DhReTabel and attaches it as the document's
 * content, keeping the separator as document state. Lezen decides whether the file must be read
 * again, resolves the path and calls LeesTabel. LeesTabel takes the first line as column headers
 * through LeesKolommen and the remaining lines as rows through LeesRijen. Binary and XML
 * persistence only add a version number around the base document data, and Opslaan always reports
 * failure.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using LorsaLin;
using DhDocument;

namespace FenteNia
{
    /// <summary>
    /// DhReTabelDocument beheert een tabel die wordt ingelezen.
    /// 
    /// Bestanden zijn in Tab-gescheiden CSV formaat. De eerste regel bevat kolomkoppen,
    /// de overige regels data.
    /// </summary>
    public class DhReTabelDocument : DhDocument.DhBasisDocument
    {
        public DhReTabelDocument()
            : base()
        {
            mScheidingsTeken = "\t";
        }

        public DhReTabelDocument(DhReTabelDocument Doc)
            : base(Doc)
        {
            mScheidingsTeken = Doc.mScheidingsTeken;
        }

        /// <summary>
        /// Called only from ContextCopy. It takes the id and context of an already copied base
        /// document. The separator goes back to a tab because a DhBasisDocument carries none.
        /// </summary>
        private DhReTabelDocument(DhBasisDocument Doc)
        {
            ObjectId = Doc.ObjectId;
            ContextReplace(Doc);
            mScheidingsTeken = "\t";
        }

        /// <summary>
        /// Scheidingsteken is het teken waarmee de tabelkolommen worden gescheiden
        /// </summary>
        public string ScheidingsTeken
        {
            get { return mScheidingsTeken; }
            set { mScheidingsTeken = value; }
        }

        //-------------------------------------------------------------------
        //	Copy
        //-------------------------------------------------------------------
        public override LorsaLin.IDhBasisObject Copy()
        {
            return new DhReTabelDocument(this);
        }

        //-------------------------------------------------------------------
        //	ContextCopy
        //-------------------------------------------------------------------
        public override IDhBasisObject ContextCopy()
        {
            // The base class makes the copy and the private constructor wraps it, so the result
            // uses a tab whatever this document's separator is.
            return (new DhReTabelDocument(base.ContextCopy() as DhBasisDocument));
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            //----- Versienummer ------
            int Versie = 1;
            // The version number precedes the base data, and Read expects it in that position.
            Bestand.Write(Versie);
            //----- Attributen ------
            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other value throws before the base data is read.
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhReTabelDocument");
            }

            //---- Attributen ------
            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        //-------------------------------------------------------------------
        //	XmlWrite
        //-------------------------------------------------------------------
        public override void XmlWrite(XmlNode ParentNode)
        {
            System.Xml.XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            //----- versienummer ------
            DhXml.XmlWriteVersion(Node, 1);
            //----- Data ------
            base.XmlWrite(Node);
        }

        //-------------------------------------------------------------------
        //	XmlRead
        //-------------------------------------------------------------------
        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            int Versie = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);

            // The base data is read from the element's first child node, so what base.XmlWrite
            // writes must be the first child under this element.
            if (Versie >= 1)
            {
                //----- Attributen ------
                base.XmlRead((XmlNode)Element.ChildNodes[0]);
            }
        }
        
        public override DhResultaat Opslaan()
        {
            DhResultaat Res = new DhResultaat();
            Res.Resultaat = false;
            Res.Melding = "Opslaan van tabeldocumenten wordt (nog) niet ondersteund";
            return Res;
        }

        public override DhResultaat Lezen()
        {
            // The lock is static, so reads of all table documents run one at a time; the early
            // return below also releases it.
            lock (ms_DocumentLezenLock)
            {
                DhResultaat res = new DhResultaat();
                bool LuiLaadVariantwissel = false;
                // Content already registered under the file name decides whether the file is read
                // again. Nothing registered, or a DhReTabel split with another separator, triggers
                // a read. A table with the same separator, or content of another type, is kept as
                // it is.
                DhBasisObject oldInhoud = DhDocumentBeheer.GeefInhoud(base.BestandsNaam);
                if (oldInhoud == null)
                {
                    LuiLaadVariantwissel = true;
                }
                else if (oldInhoud is DhReTabel)
                {
                    DhReTabel oldTabel = oldInhoud as DhReTabel;
                    if (oldTabel.ScheidingsTeken != mScheidingsTeken)
                    {
                        LuiLaadVariantwissel = true;
                    }
                }
                else
                {
                    LuiLaadVariantwissel = false; // blijkbaar is niet alles echt leeg 
                }
                if (LuiLaadVariantwissel)
                {
                    string pad = DhBestandsSysteem.GeefVolledigPad(base.BestandsNaam);

                    // An empty resolved path or a missing file fails with a message and leaves the
                    // current content untouched.
                    if ((pad == "") || (DhBestandsSysteem.BestandBestaat(pad) == false))
                    {
                        res.Resultaat = false;
                        res.Melding = "Bestand " + base.BestandsNaam + " bestaat niet in de syvenex, buro of project map";
                        return res;
                    }
                    DhReTabel tabel = LeesTabel();
                    // The table records the separator it was split with, so the next Lezen can
                    // compare it with mScheidingsTeken.
                    tabel.ScheidingsTeken = mScheidingsTeken;
                    base.Inhoud = tabel as DhBasisObject;
                    WijzigStatus = eWijzigStatus.DhOnbepaald;
                }
                return res;
            }
        }

        /// <summary>
        /// Verversen van de informatie als een ander scheidingsteken kan zijn aangegeven
        /// </summary>
        public void VerversVoorScheidingsTeken()
        {
            // Lezen reads the file again only when the stored table's separator differs from the
            // current one, so set ScheidingsTeken before calling this.
            Lezen();
        }

        #region private functies

        private void LeesKolommen(DhReTabel Tabel, string Kopregel)
        {
            // StringSplitOptions.None keeps empty headers, so column numbers match cell positions
            // in the rows. For example, a header of Id, tab, B, tab gives columns 0 "Id", 1 "B"
            // and 2 with an empty header.
            string[] headers = Kopregel.Split(new string[] { mScheidingsTeken }, StringSplitOptions.None);

            int Nummer = 0;
            foreach (string Header in headers)
            {
                DhTabelKolom tk = new DhTabelKolom();
                tk.KolomKop = Header.Trim();
                tk.Nummer = Nummer;
                Tabel.Kolommen.Add(tk);
                Nummer++;
            }
        }

        private void LeesRijen(DhReTabel Tabel, List<string> Regels)
        {
            for (int n = 0; n < Regels.Count; n++)
            {
                // An empty line splits into a single empty value and is skipped.
                string[] Waarden = Regels[n].Split(new string[] { mScheidingsTeken }, StringSplitOptions.None);

                // Only lines without any separator and with nothing but whitespace are skipped. A
                // line holding just a separator yields two empty values and becomes a row with an
                // empty Id.
                if (Waarden.Length == 1 && Waarden[0].Trim().Length == 0)
                {
                    // overslaan van lege regels
                }
                else
                {
                    DhTabelRij tr = new DhTabelRij();
                    // The first value becomes the row id and also stays as the first cell. For
                    // "A1", tab, " 3 " the row gets Id "A1" and cells "A1" and "3".
                    tr.Id = Waarden[0].Trim();

                    List<string> Cellen = new List<string>();
                    for (int i = 0; i < Waarden.Length; i++)
                    {
                        Cellen.Add(Waarden[i].Trim());
                    }
                    tr.CelWaarden = Cellen; ;
                    Tabel.Rijen.Add(tr);
                }
            }
        }

        private DhReTabel LeesTabel()
        {
            DhReTabel Tabel = new DhReTabel();

            if ((BestandsNaam != "") && (BestandsNaam != null) && (BestandsNaam != String.Empty))
            {                
                // Lines are split on CRLF or bare LF endings.
                string[] Regels = DhBestandsSysteem.LeesTekst(DhBestandsSysteem.GeefVolledigPad(BestandsNaam)).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                // String.Split always returns at least one element, so a header line always
                // exists. A file ending in a line break leaves a final empty string, which
                // LeesRijen skips.
                if (Regels.Length > 0)
                {
                    LeesKolommen(Tabel, Regels[0]);
                }

                List<string> RijFormaten = new List<string>();
                for (int i = 1; i < Regels.Length; i++)
                {
                    RijFormaten.Add(Regels[i]);
                }
                LeesRijen(Tabel, RijFormaten);
            }

            return Tabel;
        }

        #endregion

        #region protected data

        private string mScheidingsTeken;

        private static object ms_DocumentLezenLock = new object();

        private const string mKlasseNaam = "FenteNia.DhReTabelDocument";

        #endregion
    }
}
