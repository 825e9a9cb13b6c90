using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Rapport object. Rapport objecten bevatten de kern informatie van een rapport.
    /// </summary>
    /// <remarks>
    /// <para>Een rapport wordt opgebouwd uit een van de volgende elementen:</para>
    /// 
    /// <para>- Voorblad: wordt altijd als eerste element van een rapport weergegeven.</para>
    /// <para>- Inhoudsopgave: zorgt voor de opbouw van de inhoudsopgave.</para>
    /// <para>- Kop- en voettekst: wordt steeds weer bij een nieuwe pagina opnieuw toegepast op de pagina.</para>
    /// </remarks>
    public class Rapport : IDisposable
    {
        /// <summary>
        /// Documentobject waar het rapport inhoud aan wordt toegevoegd.
        /// </summary>
        private C1.C1Preview.C1PrintDocument mDocument;
        
        /// <summary>
        /// Kladblad informatie.
        /// </summary>
        private RenderArea mKladBlad;
        
        /// <summary>
        /// Voorblad informatie.
        /// </summary>
        private RenderArea mVoorblad;
        
        /// <summary>
        /// Hoofd inhoud informatie.
        /// </summary>
        private RenderArea mInhoud;

        /// <summary>
        /// Inhoudsopgave informatie.
        /// </summary>
        private RenderToc mTOC;

        /// <summary>
        /// Lettertype gebruikt voor de kleine titel op het voor- en kladblad.
        /// </summary>
        private Font mFontInfoTitel = Opmaak.FontKop1;

        /// <summary>
        /// Lettertype voor de labels op het voor- en kladblad.
        /// </summary>
        private Font mFontInfoLabel = Opmaak.FontKop3;

        /// <summary>
        /// Lettertype voor de waarden op het voor- en kladblad.
        /// </summary>
        private Font mFontInfoWaarde = Opmaak.FontStandaard;

        /// <summary>
        /// Regelafstand voor de titel op het voor- en kladblad.
        /// </summary>
        private Eenheid mLineSpacingTitel = new Eenheid(3f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Regelafstand voor de labels op het voor- en kladblad.
        /// </summary>
        private Eenheid mLineSpacingLabel = new Eenheid(0f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Regelafstand voor de waarden op het voor- en kladblad.
        /// </summary>
        private Eenheid mLineSpacingWaarde = new Eenheid(1f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Regelafstand voor de inhoudsopgave.
        /// </summary>
        private Eenheid mLineSpacingTOC = new Eenheid(2f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Koptekst 1.
        /// </summary>
        private string mKoptekstKop1 = string.Empty;
        
        /// <summary>
        /// Koptekst 2.
        /// </summary>
        private string mKoptekstKop2 = string.Empty;
        
        /// <summary>
        /// Voettekst.
        /// </summary>
        private string mVoettekst = string.Empty;

        /// <summary>
        /// Hoogte van de koptekst.
        /// </summary>
        private Eenheid mKoptekstHoogte = new Eenheid(15f, EenheidTypeEnum.Mm);
        
        /// <summary>
        /// Hoogte van de voettekst.
        /// </summary>
        private Eenheid mVoettekstHoogte = new Eenheid(10f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Ruimte tussen de koptekst en de inhoud.
        /// </summary>
        private Eenheid mLineSpacingKoptekst = new Eenheid(3f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Inspringing van de regels in de koptekst.
        /// </summary>
        private Eenheid mPaddingKoptekst = new Eenheid(2f, EenheidTypeEnum.Mm);

        /// <summary>
        /// Tekstkarakter dat gebruikt wordt om de gaten in de inhoudsopgave te vullen.
        /// </summary>
        private char mTOCKarakter = ' ';

        /// <summary>
        /// Het rapport is voorbereid voor dubbelzijdige afdrukkwaliteit.
        /// </summary>
        private bool mDubbelZijdig = false;

        /// <summary>
        /// Inhoud voorblad.
        /// </summary>
        private Bitmap mAfbeeldingVoorblad = null;

        /// <summary>
        /// Inhoud koptekst.
        /// </summary>
        private Bitmap mAfbeeldingKoptekst = null;

        /// <summary>
        /// Projectgegevens op het voorblad.
        /// </summary>
        private List<InfoRegel> mInfoVoorbladProject;

        /// <summary>
        /// Rapportgegevens op het voorblad.
        /// </summary>
        private List<InfoRegel> mInfoVoorbladRapport;


        /// <summary>
        /// Is het document voorzien van de gewenste pagina indeling en inhoud?
        /// </summary>
        private bool mIsGerenderd = false;


        /// <summary>
        /// Rapport object. Rapport objecten bevatten de kern informatie van een rapport.
        /// </summary>
        public Rapport()
            : base()
        {
            mDocument = new C1.C1Preview.C1PrintDocument();
        }


        /// <summary>
        /// Afbeelding in de koptekst-blok. Maximale oppervlakte: 40mm x 10mm breedte en hoogte.
        /// </summary>
        public Bitmap AfbeeldingKoptekst
        {
            get
            {
                return mAfbeeldingKoptekst;
            }
            set
            {
                mAfbeeldingKoptekst = value;
            }
        }

        /// <summary>
        /// Afbeelding op het voorblad.
        /// </summary>
        public Bitmap AfbeeldingVoorblad
        {
            get
            {
                return mAfbeeldingVoorblad;
            }
            set
            {
                mAfbeeldingVoorblad = value;
            }
        }

        /// <summary>
        /// Het rapport is voorbereid voor dubbelzijdige afdrukkwaliteit.
        /// </summary>
        public bool DubbelZijdig
        {
            get
            {
                return mDubbelZijdig;
            }
            set
            {
                mDubbelZijdig = value;

                // Veranderen van de dubbelzijdigheidsoptie wijzigt de pagina instellingen
                // Zorg dat de voorbladen hierop kunnen inspelen.
                if (mVoorblad != null)
                {
                    // The cover page is rebuilt from the stored lists. Any change made to those
                    // lists since the last RenderVoorblad call is picked up here.
                    RenderVoorblad(mInfoVoorbladProject, mInfoVoorbladRapport);
                }
                // Every assignment triggers a full rebuild, even when the value does not change.
                // Because of this, setting DubbelZijdig before any content exists still generates
                // a document.
                RenderDocument();
            }
        }

        /// <summary>
        /// Karakter dat gebruikt wordt om de gaten in de inhoudsopgave te vullen tussen de tekst en de paginanummer.
        /// </summary>
        public char InhoudsopgaveUitvulKarakter
        {
            get
            {
                return mTOCKarakter;
            }
            set
            {
                mTOCKarakter = value;
            }
        }

        /// <summary>
        /// Hoogte van het koptekst blok.
        /// </summary>
        public Eenheid KoptekstHoogte
        {
            get
            {
                return mKoptekstHoogte;
            }
            set
            {
                mKoptekstHoogte = value;
            }
        }

        /// <summary>
        /// Padding (inspringing) van de regels in de Koptekst.
        /// </summary>
        public Eenheid KoptekstPadding
        {
            get
            {
                return mPaddingKoptekst;
            }
            set
            {
                mPaddingKoptekst = value;
            }
        }

        /// <summary>
        /// De te tonen tekst op Kop 1 van de kop- en voettekst.
        /// </summary>
        public string KoptekstKop1
        {
            get
            {
                return mKoptekstKop1;
            }
            set
            {
                mKoptekstKop1 = value;
                // Each change rebuilds the header table. When no content exists yet, this also
                // creates the body section through StartInhoud.
                RenderKoptekst();
            }
        }

        /// <summary>
        /// De te tonen tekst op Kop 2 van de kop- en voettekst.
        /// </summary>
        public string KoptekstKop2
        {
            get
            {
                return mKoptekstKop2;
            }
            set
            {
                mKoptekstKop2 = value;
                RenderKoptekst();
            }
        }

        /// <summary>
        /// Lettertype van de titel in het voor- en kladblad.
        /// </summary>
        public System.Drawing.Font LettertypeInfoTitel
        {
            get
            {
                return mFontInfoTitel;
            }
            set
            {
                mFontInfoTitel = value;
            }
        }

        /// <summary>
        /// Lettertype van de labels in het voor- en kladblad.
        /// </summary>
        public System.Drawing.Font LettertypeInfoLabel
        {
            get
            {
                return mFontInfoLabel;
            }
            set
            {
                mFontInfoLabel = value;
            }
        }

        /// <summary>
        /// Lettertype van de waarden in het voor- en kladblad.
        /// </summary>
        public System.Drawing.Font LettertypeInfoWaarde
        {
            get
            {
                return mFontInfoWaarde;
            }
            set
            {
                mFontInfoWaarde = value;
            }
        }

        /// <summary>
        /// Regelafstand tussen de regels in de inhoudsopgave.
        /// </summary>
        public Eenheid LineSpacingInhoudsopgave
        {
            get
            {
                return mLineSpacingTOC;
            }
            set
            {
                mLineSpacingTOC = value;
            }
        }

        /// <summary>
        /// Afstand tussen de koptekst en inhoud.
        /// </summary>
        public Eenheid LineSpacingKoptekst
        {
            get
            {
                return mLineSpacingKoptekst;
            }
            set
            {
                mLineSpacingKoptekst = value;
            }
        }

        /// <summary>
        /// Regelafstand in de voorbladen tussen de titel en het eerste label.
        /// </summary>
        public Eenheid LineSpacingTitel
        {
            get
            {
                return mLineSpacingTitel;
            }
            set
            {
                mLineSpacingTitel = value;
            }
        }

        /// <summary>
        /// Regelafstand in de voor- en kladbladen tussen het label en de waarden.
        /// </summary>
        public Eenheid LineSpacingLabel
        {
            get
            {
                return mLineSpacingLabel;
            }
            set
            {
                mLineSpacingLabel = value;
            }
        }

        /// <summary>
        /// Regelafstand in de voor- en kladbladen tussen de waarden en het volgende label.
        /// </summary>
        public Eenheid LineSpacingWaarde
        {
            get
            {
                return mLineSpacingWaarde;
            }
            set
            {
                mLineSpacingWaarde = value;
            }
        }

        /// <summary>
        /// Hoogte van het voettekst blok.
        /// </summary>
        public Eenheid VoettekstHoogte
        {
            get
            {
                return mVoettekstHoogte;
            }
            set
            {
                mVoettekstHoogte = value;
            }
        }

        /// <summary>
        /// De te tonen tekst in het midden van de toettekst.
        /// </summary>
        public string Voettekst
        {
            get
            {
                return mVoettekst;
            }
            set
            {
                mVoettekst = value;
                RenderVoettekst();
            }
        }


        /// <summary>
        /// Opgebouwd document.
        /// </summary>
        private C1.C1Preview.C1PrintDocument Document
        {
            get
            {
                // The document is built lazily on first use by Save or preview. This avoids a full
                // rebuild after every RenderTekst or RenderTabel call.
                if (mDocument != null && mIsGerenderd == false)
                {
                    // Voorkom dat bij iedere aanroep van RenderVoettekst, RenderTabel of RenderTekst
                    // de gehele rapportage opnieuw wordt gerenderd. 
                    RenderDocument();
                }

                return mDocument;
            }
        }

        /// <summary>
        /// Inhoudsopgave informatie.
        /// </summary>
        private bool mToonInhoudsopgave = true;

        /// <summary>
        /// Koptekst informatie.
        /// </summary>
        private bool mToonKoptekst = true;

        /// <summary>
        /// Voettekst informatie.
        /// </summary>
        private bool mToonVoettekst = true;


        /// <summary>
        /// Geeft aan of het blok met koptekst zichtbaar moet zijn op de pagina's in het rapport.
        /// </summary>
        public bool ToonKoptekst
        {
            get
            {
                return mToonKoptekst;
            }
            set
            {
                mToonKoptekst = value;
            }
        }

        /// <summary>
        /// Geeft aan of het blok met voettekst zichtbaar moet zijn op de pagina's in het rapport.
        /// </summary>
        public bool ToonVoettekst
        {
            get
            {
                return mToonVoettekst;
            }
            set
            {
                mToonVoettekst = value;
            }
        }

        /// <summary>
        /// Geeft aan of o de inhoudsopgave zichtbaar moet zijn in het rapport.
        /// </summary>
        public bool ToonInhoudsopgave
        {
            get
            {
                return mToonInhoudsopgave;
            }
            set
            {
                mToonInhoudsopgave = value;
            }
        }


        /// <summary>
        /// Maakt inhoudelijk gedeelte van het rapport als dit nog niet bestaat.
        /// </summary>
        private void StartInhoud()
        {
            if (mInhoud == null)
            {
                mInhoud = new C1.C1Preview.RenderArea();

                // The body and the table of contents share one LayoutChangeNewPage instance.
                // Header, footer and page settings assigned later through
                // mInhoud.LayoutChangeBefore therefore apply to both.
                C1.C1Preview.LayoutChangeNewPage layoutChange = new C1.C1Preview.LayoutChangeNewPage();
                layoutChange.PageLayout = new C1.C1Preview.PageLayout();
                mInhoud.LayoutChangeBefore = layoutChange;

                mTOC = new C1.C1Preview.RenderToc();
                mTOC.LayoutChangeBefore = layoutChange;

                // Spacing and fill character are copied once, when the body is first created.
                // Setting LineSpacingInhoudsopgave or InhoudsopgaveUitvulKarakter after the first
                // content call has no effect.
                mTOC.LevelSpacing = LineSpacingInhoudsopgave.Unit;
                mTOC.FillChar = mTOCKarakter;

                // RenderKoptekst and RenderVoettekst call StartInhoud when mInhoud is null.
                // mInhoud must already be assigned here so that they do not recurse.
                RenderKoptekst();
                RenderVoettekst();
            }
        }


        /// <summary>
        /// Maakt een nieuwe paginaindeling.
        /// </summary>
        /// <param name="MargeLinksMm">Instelling voor de linker rand van het rapport</param>
        /// <param name="MargeRechtsMm">Instelling voor de rechter rand van het rapport</param>
        /// <param name="MargeBovenMm">Instelling voor de boven rand van het rapport</param>
        /// <param name="MargeOnderMm">Instelling voor de onder rand van het rapport</param>
        /// <param name="Landschap">landschap is True, staand is False</param>
        /// <param name="PapierAfmeting">Enumeratie van available papierformaten.</param>
        /// <returns>Een initieel pagina layout object</returns>
        private C1.C1Preview.C1PageSettings MaakPaginaIndeling(double MargeLinksMm, double MargeRechtsMm, double MargeBovenMm, double MargeOnderMm, bool Landschap, PaperKind PapierAfmeting)
        {
            C1.C1Preview.C1PageSettings paginaindeling;
            paginaindeling = new C1.C1Preview.C1PageSettings();
            paginaindeling.BottomMargin = new C1.C1Preview.Unit(MargeOnderMm, C1.C1Preview.UnitTypeEnum.Mm);
            paginaindeling.LeftMargin = new C1.C1Preview.Unit(MargeLinksMm, C1.C1Preview.UnitTypeEnum.Mm);
            paginaindeling.RightMargin = new C1.C1Preview.Unit(MargeRechtsMm, C1.C1Preview.UnitTypeEnum.Mm);
            paginaindeling.TopMargin = new C1.C1Preview.Unit(MargeBovenMm, C1.C1Preview.UnitTypeEnum.Mm);

            paginaindeling.Landscape = Landschap;
            paginaindeling.PaperKind = PapierAfmeting;

            return paginaindeling;
        }
        
        /// <summary>
        /// Maakt een tabel object.
        /// </summary>
        /// <param name="ra">rapportage uitvoer</param>
        /// <param name="Tbl">rapportage opmaak informatie</param>
        private void RenderTabel(RenderArea ra, Tabel Tbl)
        {
            // Zorg dat het inhoudelijke gedeelte van het rapport al is opgemaakt.
            StartInhoud();

            C1.C1Preview.RenderTable rt;
            rt = new C1.C1Preview.RenderTable();
            rt.CanSplitVert = Tbl.TabelKanSplitsen;

            int y = 0;
            List<TabelHeader> hdrs;
            hdrs = Tbl.Headers;

            List<TabelRij> rijen;
            rijen = Tbl.Rijen;

            if (Tbl.ToonTitel == true)
            {
                // Voeg titel toe aan Inhoudsopgave
                if (Tbl.Titel.InhoudsopgaveNiveau > 0)
                {
                    mTOC.AddItem(Tbl.Titel.Titel, rt, Tbl.Titel.InhoudsopgaveNiveau);
                }

                rt.Cells[y, 0].RenderObject = new C1.C1Preview.RenderText(Tbl.Titel.Titel, Tbl.Titel.Lettertype);

                if (hdrs.Count > 0)
                {
                    // With no headers the title stays in a single cell. Its spacing and borders
                    // are then not set.
                    rt.Cells[y, 0].SpanCols = hdrs.Count;
                    rt.Cells[y, 0].CellStyle.Spacing.Top = Tbl.SpacingVertTitel.Unit;
                    rt.Cells[y, 0].CellStyle.Spacing.Bottom = Tbl.SpacingVertTitel.Unit;

                    if (Tbl.RandenTitel)
                    {
                        rt.Cells[y, 0].CellStyle.Spacing.Left = Tbl.SpacingHorz.Unit;
                        rt.Cells[y, 0].CellStyle.Spacing.Right = Tbl.SpacingHorz.Unit;
                    }
                }

                y++;
            }
            
            // Headers
            if (hdrs.Count > 0 && Tbl.ToonHeaders == true)
            {
                // Only the header row is marked to repeat on each page when the table splits. The
                // title row, which is row 0 when shown, is not repeated.
                rt.RowGroups[y, 1].PageHeader = true;

                for (int x = 0; x < hdrs.Count; x++)
                {
                    rt.Cells[y, x].RenderObject = new C1.C1Preview.RenderText(hdrs[x].Tekst, hdrs[x].Lettertype, hdrs[x].CelStijl.AlignHorz);
                    rt.Cells[y, x].CellStyle.Spacing.Top = Tbl.SpacingVertTabel.Unit;
                    rt.Cells[y, x].CellStyle.Spacing.Bottom = Tbl.SpacingVertTabel.Unit;
                    rt.Cells[y, x].CellStyle.Spacing.Left = Tbl.SpacingHorz.Unit;
                    rt.Cells[y, x].CellStyle.Spacing.Right = Tbl.SpacingHorz.Unit;

                    switch (hdrs[x].CelStijl.UitlijningHorizontaal)
                    {
                        case CelStijlUitlijningHorizontaalEnum.Links:
                            rt.Cells[y, x].CellStyle.Padding.Left = hdrs[x].CelStijl.Padding.Unit;
                            break;

                        case CelStijlUitlijningHorizontaalEnum.Rechts:
                            rt.Cells[y, x].CellStyle.Padding.Right = hdrs[x].CelStijl.Padding.Unit;
                            break;
                    }

                    rt.Cells[y, x].CellStyle.TextAlignVert = hdrs[x].CelStijl.AlignVert;
                    rt.Cells[y, x].Style.TextAlignVert = hdrs[x].CelStijl.AlignVert;
                }

                y++;
            }

            // Rijen
            foreach (TabelRij rij in rijen)
            {

                for (int x = 0; x < rij.Cellen.Count; x++)
                {
                    // Cells beyond the header count are dropped. When there are no headers, every
                    // cell is kept.
                    if (Tbl.Headers.Count == 0 || x < Tbl.Headers.Count)
                    {
                        if (rij.Cellen[x].Afbeelding != null)
                        {
                            rt.Cells[y, x].RenderObject = new C1.C1Preview.RenderImage(rij.Cellen[x].Afbeelding, rij.Cellen[x].AfbeeldingUitlijning.ConvertToImageAlign());
                        }
                        else
                        {
                            rt.Cells[y, x].RenderObject = new C1.C1Preview.RenderText(rij.Cellen[x].Tekst, rij.Cellen[x].Lettertype, rij.Cellen[x].CelStijl.AlignHorz);
                        }

                        rt.Cells[y, x].CellStyle.Spacing.Top = Tbl.SpacingVertTabel.Unit;
                        rt.Cells[y, x].CellStyle.Spacing.Bottom = Tbl.SpacingVertTabel.Unit;
                        rt.Cells[y, x].CellStyle.Spacing.Left = Tbl.SpacingHorz.Unit;
                        rt.Cells[y, x].CellStyle.Spacing.Right = Tbl.SpacingHorz.Unit;

                        switch (rij.Cellen[x].CelStijl.UitlijningHorizontaal)
                        {
                            case CelStijlUitlijningHorizontaalEnum.Links:
                                rt.Cells[y, x].CellStyle.Padding.Left = rij.Cellen[x].CelStijl.Padding.Unit;
                                break;

                            case CelStijlUitlijningHorizontaalEnum.Rechts:
                                rt.Cells[y, x].CellStyle.Padding.Right = rij.Cellen[x].CelStijl.Padding.Unit;
                                break;
                        }

                        rt.Cells[y, x].CellStyle.TextAlignVert = rij.Cellen[x].CelStijl.AlignVert;
                        rt.Cells[y, x].Style.TextAlignVert = rij.Cellen[x].CelStijl.AlignVert;

                        if (rij.Cellen[x].KolomSpan > 1)
                        {
                            rt.Cells[y, x].SpanCols = rij.Cellen[x].KolomSpan;
                        }

                        if (rij.Cellen[x].RijSpan > 1)
                        {
                            rt.Cells[y, x].SpanRows = rij.Cellen[x].RijSpan;
                        }

                        // Tonen en instellen celranden
                        if (rij.Cellen[x].CelStijl.Randen.Links.IsEmpty == false)
                            rt.Cells[y, x].CellStyle.Borders.Left = rij.Cellen[x].CelStijl.Randen.Links.ConvertToLineDef();

                        if (rij.Cellen[x].CelStijl.Randen.Rechts.IsEmpty == false)
                            rt.Cells[y, x].CellStyle.Borders.Right = rij.Cellen[x].CelStijl.Randen.Rechts.ConvertToLineDef();

                        if (rij.Cellen[x].CelStijl.Randen.Boven.IsEmpty == false)
                            rt.Cells[y, x].CellStyle.Borders.Top = rij.Cellen[x].CelStijl.Randen.Boven.ConvertToLineDef();

                        if (rij.Cellen[x].CelStijl.Randen.Onder.IsEmpty == false)
                            rt.Cells[y, x].CellStyle.Borders.Bottom = rij.Cellen[x].CelStijl.Randen.Onder.ConvertToLineDef();

                        // Skips the spanned columns only now, so the row span and borders above
                        // come from the first cell; the cells it covers are placeholders.
                        if (rij.Cellen[x].KolomSpan > 1)
                        {
                            x += rij.Cellen[x].KolomSpan - 1;
                        }
                    }
                }
                
                if (rij.Hoogte.IsAuto == false)
                    rt.Rows[y].Height = rij.Hoogte.Unit;

                if (rij.UitvulCel > 0)
                {
                    // Rij tot het einde vullen op basis van de kolomposistie
                    rt.Cells[y, rij.UitvulCel - 1].SpanCols = hdrs.Count - rij.UitvulCel + 1;
                }
                else
                {
                    if (rij.Cellen.Count < hdrs.Count)
                    {
                        // Rij tot het einde vullen op basis van onvolledige informatie
                        rt.Cells[y, rij.Cellen.Count - 1].SpanCols = hdrs.Count - rij.Cellen.Count + 1;
                    }
                }

                rt.Rows[y].PageBreakBehavior = rij.PageBreakBehavior;

                y++;
            }

            // Colom instellingen
            if (hdrs.Count > 0)
            {
                for (int CelX = 0; CelX < hdrs.Count; CelX++)
                {
                    rt.Cols[CelX].Width = hdrs[CelX].BreedteUnit;
                }
            }

            // Rand instellingen
            int rij2 = 0;
            if (Tbl.ToonTitel == true)
            {
                rij2++;

                if (Tbl.RandenTitel == true)
                {
                    rt.Cells[0, 0].Style.Borders.All = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);
                }
            }
            
            if (Tbl.RandenTabel == true)
            {
                // rij2 skips the title row, which gets its own frame, so the outer border starts
                // at the header row or at the first data row.
                for (int row = rij2; row < rt.Rows.Count; row++)
                {
                    rt.Cells[row, 0].Style.Borders.Left = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);
                    rt.Cells[row, rt.Cols.Count - 1].Style.Borders.Right = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);

                    // The first framed row is drawn with the heavier border line above and below.
                    // With headers shown, that row is the header row.
                    if (row == rij2)
                    {
                        for (int col = 0; col < rt.Cols.Count; col++)
                        {
                            if (Tbl.GridVerticaal == true && col < rt.Cols.Count - 1)
                            {
                                rt.Cells[row, col].Style.Borders.Right = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);
                            }

                            rt.Cells[row, col].Style.Borders.Top = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);
                            rt.Cells[row, col].Style.Borders.Bottom = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);
                        }
                    }
                    else
                    {
                        // This maps a table row back to its data row. It subtracts the title row
                        // and, when headers are shown, the header row. Row spans do not add table
                        // rows in this mapping.
                        int i = row - rij2;
                        if (Tbl.ToonHeaders == true) i--;

                        for (int col = 0; col < rijen[i].Cellen.Count; col++)
                        {
                            if (Tbl.GridHorizontaal == true)
                            {
                                rt.Cells[row, col].Style.Borders.Bottom = new LineDef(Opmaak.TabellenGridLijnDikte.Unit, Opmaak.TabellenGridKleur);
                            }

                            if (Tbl.GridVerticaal == true && col < rt.Cols.Count - 1)
                            {
                                rt.Cells[row, col].Style.Borders.Right = new LineDef(Opmaak.TabellenGridLijnDikte.Unit, Opmaak.TabellenGridKleur);
                            }
                            
                            // The last row's bottom edge uses the border style instead of the grid
                            // style. It overrides the grid line set just above.
                            if (row == rt.Rows.Count - 1) 
                            {
                                rt.Cells[row, col].Style.Borders.Bottom = new LineDef(Opmaak.TabellenRandLijnDikte.Unit, Opmaak.TabellenRandKleur);
                            }   
                        }
                    }
                }
            }

            // Zorg dat het inhoudelijke gedeelte van het rapport al is opgemaakt.
            if (mInhoud == null)
            {
                StartInhoud();
            }

            // Voeg tabel toe aan levels
            ra.Children.Add(rt);
        }
        
        /// <summary>
        /// Maakt koptekst waardes.
        /// </summary>
        private void RenderKoptekst()
        {
            if (ToonKoptekst)
            {
                C1.C1Preview.RenderArea ra;
                ra = new C1.C1Preview.RenderArea();

                C1.C1Preview.RenderTable rt;
                rt = new C1.C1Preview.RenderTable();

                if (AfbeeldingKoptekst != null)
                {
                    // Image on the left in a 1-inch column, then a 3 mm gap column. Without an
                    // image, both columns collapse to zero width, so the text columns keep the
                    // same column indexes.
                    rt.Cells[0, 0].RenderObject = new C1.C1Preview.RenderImage(AfbeeldingKoptekst, new C1.C1Preview.ImageAlign(C1.C1Preview.ImageAlignHorzEnum.Left, C1.C1Preview.ImageAlignVertEnum.Bottom, true, true, true, false, false));
                    rt.Cells[0, 0].CellStyle.ImageAlign.AlignHorz = C1.C1Preview.ImageAlignHorzEnum.Left;
                    rt.Cells[0, 0].CellStyle.ImageAlign.AlignVert = C1.C1Preview.ImageAlignVertEnum.Bottom;

                    rt.Cols[0].Width = new C1.C1Preview.Unit(1, C1.C1Preview.UnitTypeEnum.Inch);

                    rt.Cells[0, 1].RenderObject = new C1.C1Preview.RenderEmpty();
                    rt.Cols[1].Width = new C1.C1Preview.Unit(3, C1.C1Preview.UnitTypeEnum.Mm);
                }
                else
                {
                    rt.Cells[0, 0].RenderObject = new C1.C1Preview.RenderEmpty(new C1.C1Preview.Unit(0, C1.C1Preview.UnitTypeEnum.Mm), new C1.C1Preview.Unit(0, C1.C1Preview.UnitTypeEnum.Mm));
                    rt.Cols[0].Width = new C1.C1Preview.Unit(0, C1.C1Preview.UnitTypeEnum.Mm);

                    rt.Cells[0, 1].RenderObject = new C1.C1Preview.RenderEmpty(new C1.C1Preview.Unit(0, C1.C1Preview.UnitTypeEnum.Mm), new C1.C1Preview.Unit(0, C1.C1Preview.UnitTypeEnum.Mm));
                    rt.Cols[1].Width = new C1.C1Preview.Unit(0, C1.C1Preview.UnitTypeEnum.Mm);
                }

                rt.Cells[0, 2].RenderObject = new C1.C1Preview.RenderText(KoptekstKop1, Opmaak.FontKopVoetTekstKop1);
                rt.Cells[0, 3].RenderObject = new C1.C1Preview.RenderText(KoptekstKop2, Opmaak.FontKopVoetTekstKop2, C1.C1Preview.AlignHorzEnum.Right);

                rt.Cells[0, 2].CellStyle.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
                rt.Cells[0, 2].Style.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
                rt.Cells[0, 3].CellStyle.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
                rt.Cells[0, 3].Style.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;

                rt.Cells[0, 0].CellStyle.Padding.Bottom = KoptekstPadding.Unit;
                rt.Cells[0, 1].CellStyle.Padding.Bottom = KoptekstPadding.Unit;
                rt.Cells[0, 2].CellStyle.Padding.Bottom = KoptekstPadding.Unit;
                rt.Cells[0, 3].CellStyle.Padding.Bottom = KoptekstPadding.Unit;

                rt.Cells[1, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingKoptekst.Unit);
                rt.Cells[1, 0].Style.Borders.Top = C1.C1Preview.LineDef.Default;
                // The second row spans every column and carries only the top rule and the gap to
                // the body. Its height is LineSpacingKoptekst.
                rt.Cells[1, 0].SpanCols = rt.Cols.Count;

                rt.Rows[0].Height = KoptekstHoogte.Unit;
                rt.Rows[1].Height = LineSpacingKoptekst.Unit;

                // Zorg dat het inhoudelijke gedeelte van het rapport al is opgemaakt.
                if (mInhoud == null)
                {
                    StartInhoud();
                }

                // Koptekst instellingen in de pagina layout instelling
                ((C1.C1Preview.LayoutChangeNewPage)mInhoud.LayoutChangeBefore).PageLayout.PageHeader = rt;
            }
        }

        /// <summary>
        /// Maakt voettekst waardes.
        /// </summary>
        private void RenderVoettekst()
        {
            if (mInhoud == null)
            {
                StartInhoud();
            }

            if (ToonVoettekst)
            {
                C1.C1Preview.RenderTable rt;
                rt = new C1.C1Preview.RenderTable();

                // The date is read when the footer is built, not when the document is printed. For
                // example, a report rendered on one day and saved the next still shows the first
                // day.
                rt.Cells[0, 0].RenderObject = new C1.C1Preview.RenderText(System.DateTime.Now.ToString("d MMM yyyy"), Opmaak.FontKopVoetTekstStandaard);
                rt.Cells[0, 1].RenderObject = new C1.C1Preview.RenderText(Voettekst, Opmaak.FontKopVoetTekstStandaard, C1.C1Preview.AlignHorzEnum.Center);
                // [PageNo] is a C1Preview tag, filled in with the page number at render time.
                rt.Cells[0, 2].RenderObject = new C1.C1Preview.RenderText("Pagina [PageNo]", Opmaak.FontKopVoetTekstStandaard, C1.C1Preview.AlignHorzEnum.Right);

                rt.Cells[0, 0].CellStyle.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
                rt.Cells[0, 1].CellStyle.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
                rt.Cells[0, 2].CellStyle.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;

                rt.Cells[0, 0].Style.Borders.Top = C1.C1Preview.LineDef.Default;
                rt.Cells[0, 1].Style.Borders.Top = C1.C1Preview.LineDef.Default;
                rt.Cells[0, 2].Style.Borders.Top = C1.C1Preview.LineDef.Default;

                // The fixed 2-inch side columns leave the middle column the remaining width for
                // the footer text.
                rt.Cols[0].Width = new C1.C1Preview.Unit(2, C1.C1Preview.UnitTypeEnum.Inch);
                rt.Cols[2].Width = new C1.C1Preview.Unit(2, C1.C1Preview.UnitTypeEnum.Inch);

                ((C1.C1Preview.LayoutChangeNewPage)mInhoud.LayoutChangeBefore).PageLayout.PageFooter = rt;
                ((C1.C1Preview.LayoutChangeNewPage)mInhoud.LayoutChangeBefore).PageLayout.PageFooter.Height = VoettekstHoogte.Unit;
            }
        }

        /// <summary>
        /// Wijzigd de paginanummering.
        /// </summary>
        private void WijzigPaginaNummering()
        {
        }

        /// <summary>
        /// Wijzigd de paginaindeling van de ingevoerde rapportage.
        /// </summary>
        /// <param name="MargeLinksMm">Instelling voor de linker rand van het rapport</param>
        /// <param name="MargeRechtsMm">Instelling voor de rechter rand van het rapport</param>
        /// <param name="MargeBovenMm">Instelling voor de boven rand van het rapport</param>
        /// <param name="MargeOnderMm">Instelling voor de onder rand van het rapport</param>
        /// <param name="Landschap">landschap is True, staand is False</param>
        /// <param name="PapierAfmeting">Enumeratie van available papierformaten.</param>
        public void PaginaIndeling(double MargeLinksMm, double MargeRechtsMm, double MargeBovenMm, double MargeOnderMm, bool Landschap, PaperKind PapierAfmeting)
        {
            // Zorg dat het inhoudelijke gedeelte van het rapport al is opgemaakt.
            if (mInhoud == null)
            {
                StartInhoud();
            }

            // Wijzig de beschikbare paginaindeling
            ((C1.C1Preview.LayoutChangeNewPage)mInhoud.LayoutChangeBefore).PageLayout.PageSettings = MaakPaginaIndeling(MargeLinksMm, MargeRechtsMm, MargeBovenMm, MargeOnderMm, Landschap, PapierAfmeting);

        }
        
        /// <summary>
        /// Kladblad informatie.
        /// </summary>
        /// <param name="InfoRegels">Een lijst van informatie regels.</param>
        public void RenderKladblad(List<InfoRegel> InfoRegels)
        {
            mKladBlad = new C1.C1Preview.RenderArea();

            C1.C1Preview.LayoutChangeNewPage layoutChange1 = new C1.C1Preview.LayoutChangeNewPage();
            layoutChange1.PageLayout = new C1.C1Preview.PageLayout();
            // The scratch page always uses portrait A4 with zero margins, whatever the body's page
            // settings are.
            layoutChange1.PageLayout.PageSettings = MaakPaginaIndeling(0, 0, 0, 0, false, PaperKind.A4);
            
            mKladBlad.LayoutChangeBefore = layoutChange1;

            C1.C1Preview.RenderTable rt;
            rt = new C1.C1Preview.RenderTable();
            rt.Width = layoutChange1.PageLayout.PageSettings.Width;
            
            rt.Cells[0, 0].RenderObject = new C1.C1Preview.RenderEmpty();
            rt.Cells[0, 0].SpanRows = 2;
            // The wide empty columns and the 15 cm first row push the info block in cell [1, 2]
            // toward the lower right; together they fill the A4 width set above it.
            rt.Cols[0].Width = new C1.C1Preview.Unit(10, C1.C1Preview.UnitTypeEnum.Cm);

            rt.Cells[0, 1].RenderObject = new C1.C1Preview.RenderEmpty();
            rt.Cells[0, 1].SpanRows = 2;
            rt.Cols[1].Width = new C1.C1Preview.Unit(1, C1.C1Preview.UnitTypeEnum.Cm);

            rt.Rows[0].Height = new C1.C1Preview.Unit(15, C1.C1Preview.UnitTypeEnum.Cm);

            // Genereer informatie
            C1.C1Preview.RenderTable rt2;
            rt2 = new C1.C1Preview.RenderTable();

            int row = 0;
            foreach (InfoRegel regel in InfoRegels)
            {
                rt2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText(regel.Label, mFontInfoLabel);
                rt2.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoLabel.Height, C1.C1Preview.UnitTypeEnum.Pixel);
                row++;
                // Each info line takes rows in this order: label, label gap, one row per value,
                // and a gap after the values. For example, one line with 3 values takes 6 rows.
                rt2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingLabel.Unit);
                rt2.Rows[row].Height = LineSpacingLabel.Unit;
                row++;

                foreach (string waarde in regel.Waarden)
                {
                    rt2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText(waarde, mFontInfoWaarde);
                    rt2.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoWaarde.Height, C1.C1Preview.UnitTypeEnum.Pixel);
                    row++;
                }

                rt2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingWaarde.Unit);
                rt2.Rows[row].Height = LineSpacingWaarde.Unit;
                row++;
            }

            // Cell [1, 2] sits below the 15 cm row and to the right of both spacer columns.
            rt.Cells[1, 2].RenderObject = rt2;

            // Voeg de informatie toe aan het kladblad
            mKladBlad.Children.Add(rt);
            mIsGerenderd = false;
        }

        /// <summary>
        /// Voorblad informatie.
        /// </summary>
        public void RenderVoorblad(List<InfoRegel> ProjectGegevens, List<InfoRegel> RapportGegevens)
        {
            // Bewaar projectgegevens voor heropbouw van het voorblad (bij dubbelzijdigheidswijziging)
            mInfoVoorbladProject = ProjectGegevens;
            mInfoVoorbladRapport = RapportGegevens;

            mVoorblad = new C1.C1Preview.RenderArea();
            C1.C1Preview.LayoutChangeNewPage layoutChange1 = new C1.C1Preview.LayoutChangeNewPage();
            layoutChange1.PageLayout = new C1.C1Preview.PageLayout();
            // The cover page also uses fixed portrait A4 with zero margins, independent of
            // PaginaIndeling.
            layoutChange1.PageLayout.PageSettings = MaakPaginaIndeling(0, 0, 0, 0, false, PaperKind.A4);
            mVoorblad.LayoutChangeBefore = layoutChange1;

            C1.C1Preview.RenderTable rt;
            rt = new C1.C1Preview.RenderTable();
            rt.Width = layoutChange1.PageLayout.PageSettings.Width;

            rt.Cells[0, 0].RenderObject = new C1.C1Preview.RenderEmpty();
            rt.Cells[0, 0].SpanRows = 5;
            rt.Cols[0].Width = new C1.C1Preview.Unit(12, C1.C1Preview.UnitTypeEnum.Cm);

            rt.Cells[0, 1].SpanRows = 5;
            rt.Cells[0, 3].SpanRows = 5;

            rt.Cols[1].Width = new C1.C1Preview.Unit(5, C1.C1Preview.UnitTypeEnum.Mm);
            rt.Cols[3].Width = new C1.C1Preview.Unit(1, C1.C1Preview.UnitTypeEnum.Cm);

            // Informatie blokken
            C1.C1Preview.RenderArea raInfo = new C1.C1Preview.RenderArea();
            C1.C1Preview.RenderTable rtInfo = new C1.C1Preview.RenderTable();

            int row = 0;
            // The first row has auto height, so the project block is pushed down to the bottom of
            // its 13 cm cell.
            rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(new Unit(LengthBase.Auto));
            rtInfo.Rows[row].Height = new Unit(LengthBase.Auto);
            row++;

            // Projektgegevens
            rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText("Projectgegevens", mFontInfoTitel);
            rtInfo.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoTitel.Height, C1.C1Preview.UnitTypeEnum.Pixel);
            row++;
            rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty();
            rtInfo.Rows[row].Height = LineSpacingTitel.Unit;
            row++;
            foreach (InfoRegel regel in ProjectGegevens)
            {
                rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText(regel.Label, mFontInfoLabel);
                rtInfo.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoLabel.Height, C1.C1Preview.UnitTypeEnum.Pixel);
                row++;
                rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingLabel.Unit);
                rtInfo.Rows[row].Height = LineSpacingLabel.Unit;
                row++;

                foreach (string waarde in regel.Waarden)
                {
                    rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText(waarde, mFontInfoWaarde);
                    rtInfo.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoWaarde.Height, C1.C1Preview.UnitTypeEnum.Pixel);
                    row++;
                }

                rtInfo.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingWaarde.Unit);
                rtInfo.Rows[row].Height = LineSpacingWaarde.Unit;
                row++;
            }

            rt.Cells[0, 2].CellStyle.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
            rt.Cells[0, 2].Style.TextAlignVert = C1.C1Preview.AlignVertEnum.Bottom;
            rt.Cells[0, 2].RenderObject = rtInfo;
            // The stacked rows of 13, 1, 2 and 1 cm, plus the report block, make up the cover
            // page layout.
            rt.Rows[0].Height = new C1.C1Preview.Unit(13, C1.C1Preview.UnitTypeEnum.Cm);

            rt.Cells[1, 2].RenderObject = new C1.C1Preview.RenderEmpty();
            rt.Rows[1].Height = new C1.C1Preview.Unit(1, C1.C1Preview.UnitTypeEnum.Cm);

            // Afbeelding
            if (AfbeeldingVoorblad != null)
            {
                rt.Cells[2, 2].RenderObject = new C1.C1Preview.RenderImage(AfbeeldingVoorblad, new C1.C1Preview.ImageAlign(C1.C1Preview.ImageAlignHorzEnum.Center, C1.C1Preview.ImageAlignVertEnum.Center, true, true, true, false, false));
            }
            else
            {
                rt.Cells[2, 2].RenderObject = new C1.C1Preview.RenderEmpty();
            }

            rt.Cells[2, 2].CellStyle.ImageAlign.AlignHorz = C1.C1Preview.ImageAlignHorzEnum.Center;
            rt.Cells[2, 2].CellStyle.ImageAlign.AlignVert = C1.C1Preview.ImageAlignVertEnum.Center;
            rt.Rows[2].Height = new C1.C1Preview.Unit(2, C1.C1Preview.UnitTypeEnum.Cm);

            rt.Cells[3, 2].RenderObject = new C1.C1Preview.RenderEmpty();
            rt.Rows[3].Height = new C1.C1Preview.Unit(1, C1.C1Preview.UnitTypeEnum.Cm);
            
            // Informatie blokken
            C1.C1Preview.RenderArea raInfo2 = new C1.C1Preview.RenderArea();
            C1.C1Preview.RenderTable rtInfo2 = new C1.C1Preview.RenderTable();

            row = 0;
            rtInfo2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText("Rapportgegevens", mFontInfoTitel);
            rtInfo2.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoTitel.Height, C1.C1Preview.UnitTypeEnum.Pixel);
            row++;
            rtInfo2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingTitel.Unit);
            rtInfo2.Rows[row].Height = LineSpacingTitel.Unit;
            row++;

            // Leaves an empty row between the title spacing and the first label. The extra
            // increment inside the loop likewise leaves one empty row after each label gap.
            row++;
            foreach (InfoRegel regel in RapportGegevens)
            {
                rtInfo2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText(regel.Label, mFontInfoLabel);
                rtInfo2.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoLabel.Height, C1.C1Preview.UnitTypeEnum.Pixel);
                row++;

                rtInfo2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingLabel.Unit);
                rtInfo2.Rows[row].Height = LineSpacingLabel.Unit;
                row++;
                row++;

                foreach (string waarde in regel.Waarden)
                {
                    rtInfo2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderText(waarde, mFontInfoWaarde);
                    rtInfo2.Rows[row].Height = new C1.C1Preview.Unit(mFontInfoWaarde.Height, C1.C1Preview.UnitTypeEnum.Pixel);
                    row++;
                }

                rtInfo2.Cells[row, 0].RenderObject = new C1.C1Preview.RenderEmpty(LineSpacingWaarde.Unit);
                rtInfo2.Rows[row].Height = LineSpacingWaarde.Unit;
                row++;
            }

            raInfo2.Children.Add(rtInfo2);
            rt.Cells[4, 2].RenderObject = raInfo2;

            // PageBreak in LayoutChange is niet voldoende om het voorblad als eerste aan de uitvoer toe te voegen.
            //  Stel als alternatief deze eigenschap in op Break.
            rt.BreakAfter = BreakEnum.Page;

            // Voeg het voorblad van het rapport toe aan de body
            mVoorblad.Children.Add(rt);
            mIsGerenderd = false;
        }

        /// <summary>
        /// (Her)bouwt het document op basis van de ingevoerde tabel, tekst, etc. informatie.
        /// </summary>
        public void RenderDocument()
        {
            // Voorkom dat de opbouw van het document consecutief wordt opgeteld
            mDocument = new C1.C1Preview.C1PrintDocument();
            
            // KLADBLAD
            if (mKladBlad != null)
            {
                // Dubbelzijdig
                if (DubbelZijdig)
                {
                    mKladBlad.BreakAfter = BreakEnum.Page;
                }
                else
                {
                    mKladBlad.BreakAfter = BreakEnum.None;
                }

                // Voeg kladblad toe aan document
                mDocument.Body.Children.Add(mKladBlad);
                
                if (DubbelZijdig)
                {
                    C1.C1Preview.RenderArea raEmpty;
                    raEmpty = new C1.C1Preview.RenderArea();
                    // An empty render area after a page break becomes a blank back page in
                    // double-sided printing. This keeps the next section starting on a new sheet.
                    raEmpty.Children.Add(new C1.C1Preview.RenderEmpty());
                    
                    mDocument.Body.Children.Add(raEmpty);
                    mDocument.Generate();
                }
            }
            
            // VOORBLAD
            if (mVoorblad != null)
            {
                if (DubbelZijdig)
                {
                    mVoorblad.BreakAfter = BreakEnum.Page;
                }
                else
                {
                    mVoorblad.BreakAfter = BreakEnum.None;
                }

                mDocument.Body.Children.Add(mVoorblad);

                if (DubbelZijdig)
                {
                    C1.C1Preview.RenderArea raEmpty;
                    raEmpty = new C1.C1Preview.RenderArea();
                    raEmpty.Children.Add(new C1.C1Preview.RenderEmpty());

                    mDocument.Body.Children.Add(raEmpty);
                    mDocument.Generate();
                }
            }

            // A Generate is needed before each Pages.Count read. The count reflects only what has
            // been laid out so far.
            mDocument.Generate();
            
            // Bewaar tot hier het aantal toegevoegde onderdelen, gebruikt als startpositie voor inhoudsopgave
            int rStartInhoud = mDocument.Body.Children.Count;

            if (mInhoud != null)
            {
                // Inhoud toevoegen
                mDocument.Body.Children.Add(mInhoud);
            }

            mDocument.Generate();

            // Bewaar tot hier het aantal toegevoegde pagina's, gebruikt voor dubbelzijdigheid te bepalen
            int rAantalPaginaTotTeTonenInhoud = mDocument.Pages.Count;

            if (ToonInhoudsopgave && mTOC != null)
            {
                // Inhoudsopgave toevoegen
                mDocument.Body.Children.Insert(rStartInhoud, mTOC);
            }

            mDocument.Generate();

            if (DubbelZijdig)
            {
                // Aantal pagina's tot nu toe
                int rAantalPagina = mDocument.Pages.Count;
                // Het aantal pagina's dat bij de inhoud hoort
                int rAantalTeTonen = rAantalPagina - rAantalPaginaTotTeTonenInhoud;

                // Als het aantal te tonen pagina's oneven is, voeg dan "blanco" pagina toe
                if (rAantalTeTonen % 2 != 0)
                {
                    C1.C1Preview.RenderArea raInhoud;
                    raInhoud = new C1.C1Preview.RenderArea();
                    // The filler shares the body's page layout object, so it gets the same header,
                    // footer and page settings. Its RenderEmpty is as tall as the page, which
                    // pushes it onto a page of its own.
                    raInhoud.LayoutChangeBefore = mInhoud.LayoutChangeBefore;
                    // This dereferences mInhoud and its PageSettings. It assumes body content was
                    // added and PaginaIndeling was called before RenderDocument runs with
                    // double-sided on.
                    raInhoud.Children.Add(new C1.C1Preview.RenderEmpty(((C1.C1Preview.LayoutChangeNewPage)mInhoud.LayoutChangeBefore).PageLayout.PageSettings.Height));

                    // The insert position puts the filler directly after the contents pages and
                    // before the body. This keeps the body starting on the same side of the sheet.
                    mDocument.Body.Children.Insert(rStartInhoud + 1, raInhoud);

                    mDocument.Generate();
                }
            }

            // Correctie voor de paginanummers na toevoeging van inhoudsopgave
            WijzigPaginaNummering();

            // After this, the Document property rebuilds again only once content has been added.
            mIsGerenderd = true;
        }


        /// <summary>
        /// Voeg een tabel toe.
        /// </summary>
        /// <param name="Tbl">Te tonen tabel</param>
        public void RenderTabel(Tabel Tbl)
        {
            if (mInhoud == null)
            {
                StartInhoud();
            }

            RenderTabel(mInhoud, Tbl);
            mIsGerenderd = false;
        }
        
        /// <summary>
        /// Voeg een tekstblok toe.
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Te hanteren lettertype</param>
        public void RenderTekst(string Tekst, Font Lettertype)
        {
            RenderTekst(Tekst, Lettertype, 0, PaginaEindeEnum.Geen);
        }

        /// <summary>
        /// Voeg een tekstblok toe.
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Te hanteren lettertype</param>
        /// <param name="PaginaEinde">Gedrag van de einde van de pagina</param>
        public void RenderTekst(string Tekst, Font Lettertype, PaginaEindeEnum PaginaEinde)
        {
            RenderTekst(Tekst, Lettertype, 0, PaginaEinde);
        }

        /// <summary>
        /// Voeg een tekstblok toe.
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Te hanteren lettertype</param>
        /// <param name="InhoudsopgaveNiveau">Opbouw waarops deze titel wordt getoond in de inhoudsopgave</param>
        public void RenderTekst(string Tekst, Font Lettertype, int InhoudsopgaveNiveau)
        {
            RenderTekst(Tekst, Lettertype, InhoudsopgaveNiveau, PaginaEindeEnum.Geen);
        }

        /// <summary>
        /// Voeg een tekstblok toe.
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Te hanteren lettertype</param>
        /// <param name="InhoudsopgaveNiveau">Opbouw waarops deze titel wordt getoond in de inhoudsopgave</param>
        /// <param name="PaginaEinde">Gedrag van de einde van de pagina.</param>
        public void RenderTekst(string Tekst, Font Lettertype, int InhoudsopgaveNiveau, PaginaEindeEnum PaginaEinde)
        {
            if (mInhoud == null)
            {
                StartInhoud();
            }

            RenderText rt;
            // The same RenderText object is both added to the body and used as the contents
            // target. The contents entry then points to where this text falls.
            rt = new RenderText(Tekst, Lettertype);

            switch (PaginaEinde)
            {
                case PaginaEindeEnum.Na:
                    rt.BreakAfter = BreakEnum.Page;
                    break;

                case PaginaEindeEnum.Voor:
                    rt.BreakBefore = BreakEnum.Page;
                    break;
            }

            // Voeg tekst toe aan inhoud
            mInhoud.Children.Add(rt);
            mIsGerenderd = false;
            
            if (InhoudsopgaveNiveau > 0)
            {
                // Voeg titel toe aan Inhoudsopgave
                mTOC.AddItem(Tekst, rt, InhoudsopgaveNiveau);
            }
        }

        /// <summary>
        /// Voeg een afbeelding toe.
        /// </summary>
        /// <param name="uri">Te tonen afbeelding</param>
        public void RenderAfbeelding(string uri)
        {
            if (mInhoud == null)
            {
                StartInhoud();
            }

            // The bitmap is loaded from the file path given. It is never disposed here, and an
            // invalid path throws an exception from the Bitmap constructor.
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(uri);
            mInhoud.Children.Add(new RenderImage(img, new C1.C1Preview.ImageAlign(C1.C1Preview.ImageAlignHorzEnum.Left, C1.C1Preview.ImageAlignVertEnum.Bottom, true, true, true, false, false)));
            mIsGerenderd = false;
        }

        /// <summary>
        /// Voeg hoeveelheid witruimte in.
        /// </summary>
        /// <param name="Hoogte">Hoogte van de witruimte</param>
        public void RenderWitruimte(Eenheid Hoogte)
        {
            if (mInhoud == null)
            {
                StartInhoud();
            }

            mInhoud.Children.Add(new RenderEmpty(Hoogte.Unit));
            mIsGerenderd = false;
        }

        /// <summary>
        /// Voeg pagina einde toe.
        /// </summary>
        public void RenderPagebreak()
        {
            if (mInhoud == null)
            {
                StartInhoud();
            }

            Eenheid spacing = new Eenheid(1, EenheidTypeEnum.Mm);
            RenderEmpty re;
            // A 1 mm empty block carries the page break. This forces the break even when no other
            // content follows on that page.
            re = new RenderEmpty(spacing.Unit);
            re.BreakAfter = BreakEnum.Page;

            // Voeg lege informatie toe met het pagina einde attribuut
            mInhoud.Children.Add(re);
            mIsGerenderd = false;
        }

        /// <summary>
        /// Geeft de codering terug die gebruikt moet worden.
        /// </summary>
        /// <param name="prefix">Tekst ter invoeging voor het paginanummer.</param>
        /// <param name="postfix">Tekst ter invoeging na het paginanummer.</param>
        /// <returns>De te plaatsen tekst met in de juiste positie het juiste paginanummer.</returns>
        public string RenderPaginaNummer(string prefix, string postfix)
        {
            string paginanummer = "[PageNo]";

            if (string.IsNullOrEmpty(prefix) == false)
            {
                paginanummer = prefix + " " + paginanummer;
            }

            if (string.IsNullOrEmpty(postfix) == false)
            {
                paginanummer = paginanummer + " " + postfix;
            }

            return paginanummer;
        }

        /// <summary>
        /// Sluit het rapport af en geeft de opgebouwde informatie terug.
        /// </summary>
        /// <remarks>
        /// Dit object mag na het uitvoeren van deze methode niet meer worden gebruikt.
        /// </remarks>
        public void Sluit()
        {
            // Niet in gebruik
        }


        /// <summary>
        /// Sla rapport op.
        /// 
        /// Ondersteunde formaten: PDF
        /// </summary>
        /// <param name="volledigpad">Volledige pad, inclusief volledige bestandsnaam met extensie.</param>
        public void Save(string volledigpad)
        {
            string ext = Path.GetExtension(volledigpad);

            // Only the .pdf extension is accepted, in any letter case. A path without an extension
            // gives an empty string and throws.
            switch (ext.ToLower())
            {
                case ".pdf":
                    // Going through the Document property renders the document first when it has
                    // not yet been rendered.
                    Document.Export(volledigpad);
                    break;

                default:
                    throw new Exception("Het opgegeven bestandsformaat wordt niet ondersteund (" + ext + ").");
            }
        }

        /// <summary>
        /// Toon het rapport in een voorvertoning.
        /// </summary>
        /// <param name="Eigenaar">Bovenliggend object die een vaste afstand tot deze pop-up moeten hebben.</param>
        public void ShowDialog(IWin32Window Eigenaar)
        {
            ShowIntern(Eigenaar, true, false, true);
        }

        /// <summary>
        /// Toon het rapport in een voorvertoning.
        /// </summary>
        /// <param name="Eigenaar">Bovenliggend object die een vaste afstand tot deze pop-up moeten hebben.</param>
        /// <param name="Afmeting">De te tonen afmeting van het voorbeeld</param>
        /// <param name="Locatie">De te tonen locatie van het voorbeeld</param>
        /// <param name="WindowState">Het window gedrag van het voorbeeld.</param>
        public void ShowDialog(IWin32Window Eigenaar, Size Afmeting, Point Locatie, FormWindowState WindowState)
        {
            ShowIntern(Eigenaar, true, Afmeting, Locatie, WindowState, false, true);
        }

        /// <summary>
        /// Toon het rapport in een voorvertoning.
        /// </summary>
        public void ShowDialog()
        {
            ShowIntern(null, true, false, true);
        }


        /// <summary>
        /// Toon het rapport in een voorvertoning.
        /// </summary>
        /// <param name="Eigenaar">Bovenliggend object die een vaste afstand tot deze pop-up moeten hebben.</param>
        /// <param name="Afmeting">De te tonen afmeting van het voorbeeld</param>
        /// <param name="Locatie">De te tonen locatie van het voorbeeld</param>
        /// <param name="WindowState">Het window gedrag van het voorbeeld.</param>
        public void Show(IWin32Window Eigenaar, Size Afmeting, Point Locatie, FormWindowState WindowState)
        {
            ShowIntern(Eigenaar, false, Afmeting, Locatie, WindowState, false, true);
        }

        /// <summary>
        /// Voert het tonen van de voorvertoning uit.
        /// </summary>
        /// <param name="Eigenaar">Bovenliggend object die een vaste afstand tot deze pop-up moeten hebben.</param>
        /// <param name="modal">True om de pop-up zo te concipiëren dat de gebruiker deze eerst moet sluiten voordat
        /// verder gegaan kan worden met de workflow, false in alle andere gevallen.</param>
        /// <param name="InTaakbalk">True als de pop-up in de Taakbalk moet staan, false in alle andere gevallen.</param>
        /// <param name="OnthoudInstellingen">True als de laatst gebruikte instelling opgeslagen moeten worden, false 
        /// in alle andere gevallen.</param>
        private void ShowIntern(IWin32Window Eigenaar, bool modal, bool InTaakbalk, bool OnthoudInstellingen)
        {
            Size s = new Size(1000, 600);
            Point p = new Point(100, 100);
            FormWindowState fws = FormWindowState.Normal;

            // Instellingen ophalen
            Afdrukvoorbeeld.LeesPersistenceSettings(out s, out p, out fws);

            // Tonen afdrukvoorbeeld
            ShowIntern(Eigenaar, modal, s, p, fws, InTaakbalk, OnthoudInstellingen);
        }

        /// <summary>
        /// Voert het tonen van de voorvertoning uit.
        /// </summary>
        /// <param name="Eigenaar">Bovenliggend object die een vaste afstand tot deze pop-up moeten hebben.</param>
        /// <param name="modal">True om de pop-up zo te concipiëren dat de gebruiker deze eerst moet sluiten voordat
        /// verder gegaan kan worden met de workflow, false in alle andere gevallen.</param>
        /// <param name="Afmeting">De afmeting van het af te drukken voorbeeld.</param>
        /// <param name="Locatie">De locatie hoek waar het af te drukken voorbeeld wordt weergegeven.</param>
        /// <param name="WindowState">De mate van zichtbaarheid van het af te drukken voorbeeld</param>
        /// <param name="InTaakbalk">True als de pop-up in de Taakbalk moet staan, false in alle andere gevallen.</param>
        /// <param name="OnthoudInstellingen">True als de laatst gebruikte instelling opgeslagen moeten worden, false 
        /// in alle andere gevallen.</param>
        private void ShowIntern(IWin32Window Eigenaar, bool modal, Size Afmeting, Point Locatie, FormWindowState WindowState, bool InTaakbalk, bool OnthoudInstellingen)
        {
            Afdrukvoorbeeld.Show(Document, Eigenaar, modal, Afmeting, Locatie, WindowState, InTaakbalk, OnthoudInstellingen);
        }


        /// <summary>
        /// Implementatie IDisposable.
        /// </summary>
        public void Dispose()
        {
            if (mDocument != null)
            {
                mDocument.Dispose();
                // Setting this to null makes a later Document access return null instead of
                // rebuilding.
                mDocument = null;
            }
        }
    }
}
