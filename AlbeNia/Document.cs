/*
 * Builds a C1PrintDocument from a model of cover pages, document elements, attachments and an
 * optional table of contents, and can show it in a preview window, save it as PDF, or round-trip
 * the model through XML. Render fills the C1 body in a fixed order: cover pages, then elements,
 * then attachments with their start pages recorded, and last the table of contents, inserted back
 * at the position right after the cover pages. C1Document renders on first use, so Save and the
 * Show methods need no explicit Render call. TOCFonts and TOCSpacing keep one value per level,
 * with a fallback for levels that were never set.
 */
using System;
using System.Windows.Forms;
using C1.C1Preview;
using System.Drawing;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace AlbeNia
{   
    /// <summary>
    /// Per-level font list whose two lookups differ for unset levels: the indexer falls back to
    /// Instellingen.Lettertype.Inhoudsopgave, while GeefLevel repeats the deepest level that was
    /// stored.
    /// </summary>
    public class TOCFonts
    {
        /// <summary>
        /// List position is the level; the setter fills gaps with the default font and turns null
        /// into it, so no entry set through the indexer is null.
        /// </summary>
        List<System.Drawing.Font> mFonts= new List<System.Drawing.Font>();
        public Font this[Int32 level]
        {
            get
            {
                // Example: with fonts set for levels 0 and 1, this[3] returns the default font
                // because Count 2 is not greater than 3.
                Font res = Instellingen.Lettertype.Inhoudsopgave;
                if (mFonts.Count > level)
                {
                    res = mFonts[level];
                }
                return res;
            }
            set
            {
                if (value == null)
                {
                    value = Instellingen.Lettertype.Inhoudsopgave;
                }
                // Pads with the default font up to the requested level, so setting level 2 on an
                // empty list gives [default, default, value].
                while (mFonts.Count <= level)
                {
                    mFonts.Add(Instellingen.Lettertype.Inhoudsopgave);
                }
                mFonts[level] = value;
            }
        }
        /// <summary>
        /// Unlike the getter, a level past the end is clamped to the last stored entry: with fonts
        /// for levels 0 and 1, GeefLevel(3) returns the level 1 font, and only an empty list yields
        /// the default.
        /// </summary>
        internal Font GeefLevel(Int32 level)
        {
            if(mFonts.Count==0)
            {
                return Instellingen.Lettertype.Inhoudsopgave;
            }
            Int32 tmp = level;
            if (tmp >= mFonts.Count)
            {
                tmp = mFonts.Count - 1;
            }

            return mFonts[tmp];
        }
    }
    /// <summary>
    /// Same per-level scheme as TOCFonts, with a new Eenheid() as fallback and padding value
    /// instead of a font.
    /// </summary>
    public class TOCSpacing
    {
        List<Eenheid> mAfstanden = new List<Eenheid>();
        public Eenheid this[Int32 level]
        {
            get
            {
                // Each unset level read here gets its own new Eenheid instance.
                Eenheid res = new Eenheid();
                if (mAfstanden.Count > level)
                {
                    res = mAfstanden[level];
                }
                return res;
            }
            set
            {
                if (value == null)
                {
                    value = new Eenheid();
                }
                while (mAfstanden.Count <= level)
                {
                    mAfstanden.Add(new Eenheid());
                }
                mAfstanden[level] = value;
            }
        }
        /// <summary>
        /// Clamps past-the-end levels to the last stored spacing; with two entries, GeefLevel(5)
        /// returns entry 1.
        /// </summary>
        internal Eenheid GeefLevel(Int32 level)
        {
            if (mAfstanden.Count == 0)
            {
                return new Eenheid();
            }
            Int32 tmp = level;
            if (tmp >= mAfstanden.Count)
            {
                tmp = mAfstanden.Count - 1;
            }

            return mAfstanden[tmp];
        }
    }
    /// <summary>
    /// Owns the model lists and one C1PrintDocument; mIsGerenderd records whether Render has run
    /// and gates both on-demand rendering in C1Document and the work done by MaakInhoudsopgave.
    /// </summary>
    public class Document
    {
        #region Private
        /// <summary>
        /// Single-sided, default page settings, no table of contents.
        /// </summary>
        public Document() : this(false, PaginaInstellingen.Default, false)
        {
            mDocument = new C1PrintDocument();
        }
        public Document(Boolean dubbelzijdig) : this(dubbelzijdig, PaginaInstellingen.Default, false)
        {
            mDocument = new C1PrintDocument();
        }

        private PaginaInstellingen mPagSettings = PaginaInstellingen.Default;
        /// <summary>
        /// Fill character handed to the table of contents as UitvulKarakter when Render builds it.
        /// </summary>
        private String mTocChar = " ";
        private InhoudsopgaveElement mTOC = new InhoudsopgaveElement();
        private List<DocumentElement> mElementen = new List<DocumentElement>();
        private List<VoorbladElement> mVoorbladen = new List<VoorbladElement>();
        private List<Bijlage> mBijlagen = new List<Bijlage>();

        #endregion
        #region Constructors
        public Document(Boolean dubbelzijdig, PaginaInstellingen paginaInstelling, Boolean metInhoudsopgave)
        {
            mDocument = new C1PrintDocument();
            mDubbelZijdig = dubbelzijdig;
            mPagSettings = paginaInstelling;
            mMetInhoudsopgave = metInhoudsopgave;
        }
        #endregion
        #region properties
        /// <summary>
        /// Render appends to mDocument.Body without clearing it, so this getter only calls it when
        /// nothing has been rendered yet or after Dispose has set mDocument to null.
        /// </summary>
        [IgnoreDataMember]
        private C1PrintDocument C1Document
        {
            get
            {
                if (mDocument == null || !mIsGerenderd)
                {
                    Render();
                }
                return mDocument;
            }
        }
        public List<Bijlage> Bijlagen
        {
            get
            {
                return mBijlagen;
            }
            set
            {
                mBijlagen = value;
                // A null assignment becomes an empty list, so Render and Save can iterate
                // attachments without a null check.
                if (mBijlagen == null)
                {
                    mBijlagen = new List<Bijlage>();
                }
            }
        }
        public Boolean Dubbelzijdig
        {
            get
            {
                return mDubbelZijdig;
            }
            set
            {
                mDubbelZijdig = value;
            }
        }
        public List<DocumentElement> Elementen
        {
            get
            {
                return mElementen;
            }
            set
            {
                mElementen = value;
            }
        }
        public Boolean InhoudsopgaveTonen
        {
            get
            {
                return mMetInhoudsopgave;
            }
            set
            {
                mMetInhoudsopgave = value;
            }
        }
        public InhoudsopgaveElement Inhoudsopgave
        {
            get
            {
                return mTOC;
            }
            set
            {
                mTOC = value;
                // Null is replaced by an empty element so Render always has an object to fill and
                // render.
                if (mTOC == null)
                {
                    mTOC = new InhoudsopgaveElement();
                }
            }
        }
        public String InhoudsopgaveOpvulKarakter
        {
            get
            {
                return mTocChar;
            }
            set
            {
                mTocChar = value;
            }
        }
        public PaginaInstellingen PaginaInstelling
        {
            get
            {
                return mPagSettings;
            } 
            set
            {
                mPagSettings = value;
            }
        }
        #endregion
        public List<VoorbladElement> Voorbladen
        {
            get
            {
                return mVoorbladen;
            }
            set
            {
                mVoorbladen = value;
            }
        }
        #region methods
        /// <summary>
        /// Does nothing until mIsGerenderd is true, leaving mTOC unchanged before the first Render.
        /// Only HoofdstukElement entries directly in Elementen are collected, in list order, and
        /// the TOC receives the same Bijlagen whose StartPagina values Render has just set.
        /// </summary>
        public void MaakInhoudsopgave(String uitvulKarakter)
        {
            if (mIsGerenderd)
            {
                List<HoofdstukElement> hoofdstukken = new List<HoofdstukElement>();
                foreach (DocumentElement elem in Elementen)
                {
                    if (elem is HoofdstukElement)
                    {
                        hoofdstukken.Add(elem as HoofdstukElement);
                    }
                }
                mTOC.UitvulKarakter = uitvulKarakter;
                mTOC.Hoofdstukken = hoofdstukken;
                mTOC.Bijlagen = Bijlagen;
            }
        }

        /// <summary>
        /// Writes the field directly, bypassing the Inhoudsopgave setter that would substitute an
        /// empty element.
        /// </summary>
        public void VerwijderInhoudsopgave()
        {
            mTOC = null;
        }
        #region rendering
        /// <summary>
        /// The order below matters: Generate runs before each attachment so Pages.Count gives the
        /// page count up to that point, and the table of contents is built last, after the final
        /// layout, and then inserted ahead of the elements.
        /// </summary>
        public void Render()
        {
            if (mDocument == null)
            {
                mDocument = new C1PrintDocument();
            }
            
            // Cover pages are always rendered at the document's width, even when a cover page
            // carries its own PaginaInstelling.
            Unit defWidth = PaginaInstelling.Breedte;
            
            //VOORBLADEN
            foreach (VoorbladElement voorblad in Voorbladen)
            {
                // A cover page still on default settings takes over the document's settings; this
                // changes the model itself, so the substitution remains after rendering.
                if (voorblad.PaginaInstelling.IsDefault)
                {
                    voorblad.PaginaInstelling = PaginaInstelling;
                }
                mDocument.Body.Children.Add(voorblad.RenderElement(defWidth));
                // Generate runs after each cover page.
                mDocument.Generate();
            }
            
            //INHOUDSOPGAVE;
            Int32 tocIndex=0;
            // tocIndex is a position in Body.Children, directly after the cover pages.
            // With no cover pages it stays 0.
            if (mDocument.Body.HasChildren)
            {
                // Counted before any element is added; with two cover pages Count is 2, so the
                // table of contents later goes in at index 2, ahead of the first element.
                tocIndex = mDocument.Body.Children.Count;
            }
            
            //DOCUMENT
            foreach (DocumentElement elem in Elementen)
            {
                // Non-chapter elements use the document width; a chapter uses the width of its own
                // settings, after default settings have been replaced by the document's.
                Unit elemWidth = PaginaInstelling.Breedte;
                if (elem is HoofdstukElement)
                {
                    if ((elem as HoofdstukElement).PaginaInstelling.IsDefault)
                    {
                        (elem as HoofdstukElement).PaginaInstelling = PaginaInstelling;
                    }
                    elemWidth = (elem as HoofdstukElement).PaginaInstelling.Breedte;
                }
                mDocument.Body.Children.Add(elem.RenderElement(elemWidth));
            }
            // Must be true before MaakInhoudsopgave runs below, otherwise that call would leave
            // the table of contents unfilled.
            mIsGerenderd = true;
            
            //BIJLAGES;
            foreach (var bijlage in Bijlagen)
            {
                // Generate lays out everything added so far, so Pages.Count is the page total
                // before this attachment: if covers and elements fill 7 pages, the first
                // attachment gets StartPagina 7, and the next one also counts the pages the first
                // added.
                mDocument.Generate();
                Int32 paginanummer = mDocument.Pages.Count;
                bijlage.StartPagina = paginanummer;
                mDocument.Body.Children.Add(bijlage.RenderElement(PaginaInstelling.Breedte));
            }
            // Lays out the last attachment before the table of contents is built from the finished
            // page layout.
            mDocument.Generate();
            //TABLE OF CONTENTS;
            if (InhoudsopgaveTonen)
            {
                MaakInhoudsopgave(InhoudsopgaveOpvulKarakter);
                // Inserted at tocIndex, so it appears after the cover pages and before the first
                // element even though it was built after all of them.
                mDocument.Body.Children.Insert(tocIndex, mTOC.RenderElement(PaginaInstelling.Breedte));
            }
            
            // Lays out again so the inserted table of contents is included.
            mDocument.Generate();
        }
        #endregion
        #region opbergen en ophalen
        /// <summary>
        /// Slaat het document op als pdf.
        /// </summary>
        /// <param name="volledigpad">volledigpad, inclusief de bestandsnaam.</param>
        public void Save(string volledigpad)
        {
            // Only a .pdf extension, compared case-insensitively, is accepted; a path without
            // extension gives an empty string here and also throws.
            string extension = Path.GetExtension(volledigpad);
            if (extension.ToLower() == ".pdf")
            {
                // Reading C1Document renders the model first if needed; the exported file is then
                // reopened with PdfSharp in Modify mode so each Bijlage can call VervangPaginas on
                // it before it is saved over the same path.
                C1Document.Export(volledigpad);
                try
                {

                    PdfSharp.Pdf.PdfDocument file = CompatiblePdfReader.Open(volledigpad, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
                    foreach (var bijlage in Bijlagen)
                    {
                        bijlage.VervangPaginas(file);
                    }
                    file.Save(volledigpad);
                }
                catch (Exception ex)
                {
                    // Only failures after the export are wrapped here; an exception from Export
                    // itself propagates unchanged.
                    throw new Exception("Kan bijlages niet verwerken.", ex);
                }
            }
            else
            {
                throw new Exception(String.Format("Het opgegeven bestandsformaat wordt niet ondersteund ({0}).", extension));
            }

        }
        public void ShowDialog(IWin32Window Eigenaar)
        {
            // Modal, with InTaakbalk false and OnthoudInstellingen true; size, location and window
            // state come from the stored settings.
            ShowIntern(Eigenaar, true, false, true);
        }
        public void ShowDialog(IWin32Window Eigenaar, Size Afmeting, Point Locatie, FormWindowState WindowState, Boolean InTaakbalk, Boolean OnthoudInstellingen)
        {
            ShowIntern(Eigenaar, true, Afmeting, Locatie, WindowState, InTaakbalk, OnthoudInstellingen);
        }
        public void ShowDialog()
        {
            ShowIntern(null, true, false, true);
        }
        public void Show(IWin32Window Eigenaar, Size Afmeting, Point Locatie, FormWindowState WindowState, Boolean InTaakbalk, Boolean OnthoudInstellingen)
        {
            ShowIntern(Eigenaar, false, Afmeting, Locatie, WindowState, InTaakbalk, OnthoudInstellingen);
        }
        private void ShowIntern(IWin32Window Eigenaar, Boolean modal, Boolean InTaakbalk, Boolean OnthoudInstellingen)
        {
            Size Afmeting= new Size(1000,600);
            Point Locatie= new Point(100,100);
            FormWindowState WindowState=FormWindowState.Normal;
            // The geometry passed on is whatever LeesPersistenceSettings returns through its out
            // parameters.
            Afdrukvoorbeeld.LeesPersistenceSettings(out Afmeting, out Locatie, out WindowState);
            
            ShowIntern(Eigenaar, modal, Afmeting, Locatie, WindowState, InTaakbalk, OnthoudInstellingen);
        }
        private void ShowIntern(IWin32Window Eigenaar, Boolean modal, Size Afmeting, Point Locatie, FormWindowState WindowState, Boolean InTaakbalk, Boolean OnthoudInstellingen)
        {
            // Reading C1Document here renders the document if it has not been rendered yet.
            Afdrukvoorbeeld.Show(C1Document, Eigenaar, modal, Afmeting, Locatie, WindowState, InTaakbalk, OnthoudInstellingen);
        }

        public string Serialize()
        {
            // The known types let derived element classes appear in the lists; Int32.MaxValue
            // lifts the object-count limit, and preserveObjectReferences is true, so an object
            // referenced twice is written once and referred to by id.
            var serializer = new DataContractSerializer(this.GetType(),
                    new Type[] { 
                        typeof(DocumentElement),
                        typeof(SectieElement),
                        typeof(HoofdstukElement),
                        typeof(ParagraafElement),
                        typeof(Bijlage),
                        typeof(Eenheid),
                        typeof(PaginaInstellingen)},
                        Int32.MaxValue,true,true,null);

            StringWriter writer = new StringWriter();
            XmlTextWriter myxmlwriter = new XmlTextWriter(writer);
            myxmlwriter.Formatting = System.Xml.Formatting.Indented;
            serializer.WriteObject(myxmlwriter, this);

            return writer.ToString();

        }
        public static Document Deserialize(String xml)
        {
            // Null or empty input yields a fresh default Document instead of an error.
            if (String.IsNullOrEmpty(xml))
            {
                return new Document();
            }
            else
            {
                // preserveObjectReferences is true here as well, so the id references written by
                // Serialize are resolved back to shared objects.
                var serializer = new DataContractSerializer(typeof(Document),
                new Type[] { 
                        typeof(DocumentElement),
                        typeof(SectieElement),
                        typeof(HoofdstukElement),
                        typeof(ParagraafElement),
                        typeof(Bijlage),
                        typeof(PaginaInstellingen)},
                     Int32.MaxValue,false,true,null);


                StringReader reader = new StringReader(xml);
                XmlTextReader myreader = new XmlTextReader(reader);
                // DTDs are rejected and no external resources are resolved; input containing a
                // DOCTYPE raises an XmlException, which the catch below wraps.
                myreader.DtdProcessing = DtdProcessing.Prohibit;
                myreader.XmlResolver = null;

                // Read the XML
                try
                {
                    // DataContractSerializer does not run constructors, so mDocument is null on
                    // the result; C1Document creates and fills it through Render on first use.
                    Document document = serializer.ReadObject(myreader) as Document;

                    return document;

                }
                catch (Exception ex)
                {
                    throw new Exception("Fout bij het deserialiseren van het document.", ex);
                }
                
            }

        }
        #endregion
        #endregion
        internal static float Dpi = 600f;
        private C1PrintDocument mDocument;
        /// <summary>
        /// Set by Render and not reset anywhere in this class, including Dispose.
        /// </summary>
        private Boolean mIsGerenderd = false;

        private Boolean mDubbelZijdig;
        private Boolean mMetInhoudsopgave;

        /// <summary>
        /// Deze methode meet de breedte van een tekst met het opgegeven lettertype
        /// </summary>
        /// <param name="tekst">De te meten tekst</param>
        /// <param name="lettertype">Het lettertype</param>
        /// <returns>De breedte van de tekst in millimeters</returns>
        public Eenheid Opmeten(String tekst, Font lettertype)
        {
            // Reads mDocument directly, so no rendering is triggered, and leaves the creation
            // graphics' PageUnit set to Point. The width is measured in points and converted with
            // CreationDpi to millimetres; for example 72 pt becomes 25.4 mm.
            Graphics g = mDocument.CreationGraphics;
            g.PageUnit = GraphicsUnit.Point;
            SizeF size = g.MeasureString(tekst, lettertype);
            Unit breedte = new Unit(size.Width, UnitTypeEnum.Point);
            double breedteMM = breedte.ConvertUnit(mDocument.CreationDpi, UnitTypeEnum.Mm, mDocument.CreationDpi);
            Eenheid res = new Eenheid(breedteMM, EenheidTypeEnum.Mm);
            return res;
        }

        public void Dispose()
        {
            // After this, C1Document sees mDocument as null, and Render builds a new
            // C1PrintDocument and appends the model to it again.
            if (mDocument != null)
            {
                mDocument.Dispose();
                mDocument = null;
            }
        }
    }
}
