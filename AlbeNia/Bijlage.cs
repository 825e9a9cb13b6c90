/*
 * Renders an appendix of a report and later puts its source files into the finished PDF.
 * RenderElement lays out the section's own elements. It then gives each image file in Documenten
 * its own new page and reserves one blank page per page of each PDF file. VervangPaginas runs
 * afterwards on the generated PdfDocument and walks Documenten in the same order, starting from
 * StartPagina. It swaps each run of blank pages for the PDF's real pages. Both methods must
 * classify files the same way and see the same page counts, or the replaced pages shift.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PdfSharp.Pdf;
using System.IO;
using C1.C1Preview;
using PdfSharp.Pdf.IO;

namespace AlbeNia
{
    /// <summary>
    /// Een bijlage bij het rapport.
    /// </summary>
    [DataContract]
    public class Bijlage : SectieElement
    {
        private int mStartPagina = 0;
        private string mNummer=string.Empty;
        private string mNaam = string.Empty;
        /// <summary>
        /// The setter turns null into an empty list, so the loops over Documenten never meet null.
        /// </summary>
        private List<string> mDocumenten=new List<string>();
        private float mDPI = 96;

        /// <summary>
        /// Een instantie van Bijlage
        /// </summary>
        /// <param name="naam">De naam van de bijlage.</param>
        public Bijlage( string naam)
        {
            mNaam=naam;
        }

        /// <summary>
        /// Een instantie van Bijlage
        /// </summary>
        /// <param name="nummer">Het bijlagenummer.</param>
        /// <param name="naam">De naam van de bijlage.</param>
        public Bijlage(string nummer, string naam)
        {
            mNummer = nummer;
            mNaam = naam;
        }

        /// <summary>
        /// Het nummer van de bijlage.
        /// </summary>
        public string Nummer
        {
            get
            {
                return mNummer;
            }
            set
            {
                mNummer = value;
            }
        }
        /// <summary>
        /// De naam van de bijlage
        /// </summary>
        public string Naam
        {
            get
            {
                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }
        /// <summary>
        /// Een opsomming van bestanden op schijf, die als bron voor de bijlage gebruikt worden.
        /// </summary>
        public List<string> Documenten
        {
            get
            {
                return mDocumenten;
            }
            set
            {
                mDocumenten = value;
                if (mDocumenten == null)
                {
                    mDocumenten = new List<string>();
                }
            }
        }

        /// <summary>
        /// VervangPaginas starts counting from this value plus two.
        /// </summary>
        internal int StartPagina
        {
            set
            {
                mStartPagina = value;
            }
            get
            {
                return mStartPagina;
            }
        }



        /// <summary>
        /// This hides the base method with new, so only calls made through a Bijlage reference
        /// reach this version. A section without its own elements gets one blank line, so it is not
        /// empty.
        /// </summary>
        internal new RenderObject RenderElement(Unit maxWidth)
        {
            RenderArea uiElement = base.RenderElement(maxWidth) as RenderArea;

            try
            {
                if (this.Elementen.Count == 0)
                {
                    uiElement.Children.Add(LeegElement.LegeRegel.RenderElement(maxWidth));
                }
                else
                {
                    foreach (DocumentElement de in this.Elementen)
                    {
                        uiElement.Children.Add(de.RenderElement(maxWidth));
                    }
                }

                // Files that are neither an existing image nor a .pdf add nothing here.
                // VervangPaginas skips them the same way, which keeps the page indexes aligned.
                foreach (string s in this.Documenten)
                {
                    //Afbeeldingen op een nieuwe blz plaatsen
                    if (IsAfbeelding(s))
                    {
                        RenderArea ra = new RenderArea();
                        LayoutChangeNewPage lcnp = new LayoutChangeNewPage();
                        // Each image area starts a new page laid out with default page settings
                        // and spans that page's full width.
                        lcnp.PageLayout = new PageLayout(PaginaInstellingen.Default.ConvertToPageSettings());
                        ra.LayoutChangeBefore = lcnp;
                        ra.Width = lcnp.PageLayout.PageSettings.Width;
                        AfbeeldingElement afb = new AfbeeldingElement(s);
                        afb.Uitlijning = AfbeeldingUitlijning.Gecentreerd;
                        ra.Children.Add(afb.RenderElement(maxWidth));
                        uiElement.Children.Add(ra);
                    }

                    //Bij pdf een lege bladzijde per blz toevoegen, die later door de pagina's van de bijlage wordt vervangen
                    else if (Path.GetExtension(s).ToLowerInvariant() == ".pdf")
                    {
                        // The PDF is opened here only to count its pages. For a file rapport.pdf,
                        // the blank pages are titled "rapport (1)", "rapport (2)" and so on.
                        PdfDocument doc = CompatiblePdfReader.Open(s, PdfDocumentOpenMode.ReadOnly);
                        string naam = Path.GetFileNameWithoutExtension(s);
                        for (int i = 0; i < doc.PageCount; i++)
                        {
                            string bijlage = string.Format("{0} ({1})", naam, i + 1);
                            HoofdstukElement he = HoofdstukElement.LegeBladzijde(bijlage);
                            uiElement.Children.Add(he.RenderElement(he.PaginaInstelling.Breedte));
                        }

                    }
                }
                // This is stored only when rendering succeeded.
                mRenderElement = uiElement;


            }
            catch (Exception ex)
            {
                // On failure the exception text is rendered into the area instead of being thrown.
                // It follows any children already added.
                uiElement.Children.Add(new C1.C1Preview.RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", GetType().ToString(), ex.Message)));
            }

            return uiElement;
        }



        /// <summary>
        /// Vervangt lege pagina's met de bijlages
        /// </summary>    
        internal void VervangPaginas(PdfDocument doc)
        {
            // Example: StartPagina 5 gives index 7. An image moves it to 8. A three-page PDF then
            // removes pages 8, 9 and 10, inserts its own pages at 8, 9 and 10, and leaves the
            // index at 11.
            int nPag = this.StartPagina + 2; //+2 voor voorblad en openingstekst
            foreach (string s in this.Documenten)
            {
                // An image advances the index by one page, matching the one new page RenderElement
                // started for it.
                if (IsAfbeelding(s))
                {
                    //Afbeeldingen komen op een nieuwe pagina
                    nPag++;
                }
                else if (Path.GetExtension(s).ToLowerInvariant() == ".pdf")
                {
                    PdfDocument pdfDoc = null;
                    try
                    {
                        // Import mode lets these pages be added to another document. An open
                        // failure is rethrown with the file name.
                        pdfDoc = CompatiblePdfReader.Open(s, PdfDocumentOpenMode.Import);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Kan bijlage {0} niet openen. Mogelijk is deze beveiligd.", s), ex);
                    }

                    try
                    {
                        // All blank placeholders are removed first. Each RemoveAt shifts the later
                        // pages down, so the same index is removed once per source page.
                        for (int i = 0; i < pdfDoc.PageCount; i++)
                        {
                            doc.Pages.RemoveAt(nPag);
                        }
                        for (int i = 0; i < pdfDoc.PageCount; i++)
                        {
                            // Pages that would land past the end of the document are appended
                            // instead of inserted.
                            if (nPag + i >= doc.PageCount)
                            {
                                doc.Pages.Add(pdfDoc.Pages[i]);
                            }
                            else
                            {
                                doc.Pages.Insert(nPag + i, pdfDoc.Pages[i]);
                            }
                        }
                        nPag += pdfDoc.PageCount;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Kan pagina's niet vervangen bij bijlage {0}.", s), ex);
                    }
                }
            }
        }

        private Boolean IsAfbeelding(string document)
        {
            Boolean result = false;
            //Afbeeldingen op een nieuwe blz plaatsen
            if (File.Exists(document))
            {
                string ext = Path.GetExtension(document);
                // The extension match ignores case, so .JPG counts too. A file that does not exist
                // is never treated as an image.
                switch (ext.ToLowerInvariant())
                {
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                    case ".tif":
                    case ".tiff":
                    case ".bmp":
                    case ".gif":
                        result = true;
                        break;
                }
            }
            return result;
        }
    }
}
