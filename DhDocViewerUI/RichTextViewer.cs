/*
 * Shows the file named by a DhTekstbestandDocument in a read-only RichTextBox, with a drop-down to
 * zoom the text and clickable web and mail links. Toon checks the file's extension against
 * cOndersteundeExtensies and then either loads the file or clears the box. ToonTekst picks how the
 * file is read from the two narrower extension lists. Every extension that is in neither of those
 * lists is loaded as RTF.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using DhObject;
using System.IO;
using System.Collections.Specialized;

namespace DhDocViewerUI
{
    internal class RichTextViewer : DhWinControl
    {
        
        public const string cControlNaam = "Tekst viewer";

        /// <summary>
        /// Holds every extension that Toon accepts. The entries are lowercase and start with a dot
        /// because they are matched against the lowercased result of Path.GetExtension.
        /// </summary>
        public static StringCollection cOndersteundeExtensies;
        /// <summary>
        /// Extensions in this list are loaded as PlainText. ".rtf" is in neither this list nor the
        /// Unicode list, so it falls through to RichText.
        /// </summary>
        public static StringCollection cOndersteundeExtensies_ANSI_UTF8;
        public static StringCollection cOndersteundeExtensies_Unicode;

        private RichTextBox rtbTekst;
        private ComboBox cbZoom;
        private System.ComponentModel.IContainer components;

        public RichTextViewer()
        {
            InitializeComponent();
            // The items are listed from largest to smallest zoom, so index 3 is the 100% entry.
            cbZoom.Items.Add(new ZoomItem("500%", 5.00f));
            cbZoom.Items.Add(new ZoomItem("200%", 2.00f));
            cbZoom.Items.Add(new ZoomItem("150%", 1.50f));
            cbZoom.Items.Add(new ZoomItem("100%", 1.00f));
            cbZoom.Items.Add(new ZoomItem("75%", 0.75f));
            cbZoom.Items.Add(new ZoomItem("50%", 0.50f));
            cbZoom.Items.Add(new ZoomItem("25%", 0.25f));
            cbZoom.Items.Add(new ZoomItem("10%", 0.10f));
            // InitializeComponent has already attached cbZoom_SelectedIndexChanged, so this
            // selection fires it and sets the box's ZoomFactor to 1.0.
            cbZoom.SelectedIndex = 3;
            
            NaamObjectIn = "DhTekstbestandDocument";
            NaamObjectUit = "";
            Titel = cControlNaam;
        }

        static RichTextViewer()
        { 
            cOndersteundeExtensies = new StringCollection();
            cOndersteundeExtensies.AddRange(new string[] { 
                ".asc"                                                          
              , ".txt"
              , ".utxt"
              , ".rtf"
             });
            cOndersteundeExtensies_ANSI_UTF8 = new StringCollection();
            cOndersteundeExtensies_ANSI_UTF8.AddRange(new string[] { 
                ".asc"                                                          
              , ".txt"
             });
            cOndersteundeExtensies_Unicode = new StringCollection();
            cOndersteundeExtensies_Unicode.AddRange(new string[] { 
                ".utxt"
             });
        }
            
         /// <summary> 
         /// Verwijder alle gebruikte resources.
         /// </summary>
         protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Onderdeel van Windows Form Designer

        /// <summary> 
        /// Gereserveerde methode voor ondersteuning bij het ontwerpen.
        /// Wijzig de inhoud van deze methode niet.
        /// </summary>
        private void InitializeComponent() {
            this.rtbTekst = new RichTextBox();
            this.cbZoom = new ComboBox();
            this.SuspendLayout();
            // 
            // rtbTekst
            // 
            this.rtbTekst.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.rtbTekst.BackColor = SystemColors.Window;
            this.rtbTekst.Location = new System.Drawing.Point(3, 27);
            this.rtbTekst.Name = "rtbTekst";
            this.rtbTekst.ReadOnly = true;
            this.rtbTekst.Size = new Size(370, 283);
            this.rtbTekst.TabIndex = 2;
            this.rtbTekst.Text = "";
            this.rtbTekst.WordWrap = false;
            this.rtbTekst.LinkClicked += new LinkClickedEventHandler(this.rtbTekst_LinkClicked);
            // 
            // cbZoom
            // 
            this.cbZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbZoom.FormattingEnabled = true;
            this.cbZoom.Location = new System.Drawing.Point(3, 3);
            this.cbZoom.Name = "cbZoom";
            this.cbZoom.Size = new Size(121, 21);
            this.cbZoom.TabIndex = 1;
            this.cbZoom.SelectedIndexChanged += new EventHandler(this.cbZoom_SelectedIndexChanged);
            // 
            // RichTextViewer
            // 
            this.Controls.Add(this.cbZoom);
            this.Controls.Add(this.rtbTekst);
            this.Name = "RichTextViewer";
            this.Size = new Size(376, 312);
            this.ResumeLayout(false);
        }
        #endregion

        
        private void cbZoom_SelectedIndexChanged(Object sender, EventArgs e) {
            // Guards against a cleared selection. A DropDownList combo can still have
            // SelectedIndex set to -1.
            if (cbZoom.SelectedItem != null) {
                ZoomItem Zm = (ZoomItem) cbZoom.SelectedItem;
                rtbTekst.ZoomFactor = Zm.Zoomfactor;
            }
        }

        private void rtbTekst_LinkClicked(Object sender, LinkClickedEventArgs e) {
            Uri Link;
            // Only web, FTP and mail links are started. A link with another scheme, such as file,
            // does nothing when clicked.
            if (IsWebOfMailLink(e.LinkText, out Link)) {
                System.Diagnostics.Process.Start(Link.AbsoluteUri);
            }
        }

        private static bool IsWebOfMailLink(string LinkTekst, out Uri Link)
        {
            // Text that is not an absolute URI fails here and the method returns false.
            if (!Uri.TryCreate(LinkTekst, UriKind.Absolute, out Link))
                return false;

            return Link.Scheme == Uri.UriSchemeHttp
                || Link.Scheme == Uri.UriSchemeHttps
                || Link.Scheme == Uri.UriSchemeFtp
                || Link.Scheme == Uri.UriSchemeMailto;
        }

        /// <summary>
        /// Toont het DhTekstbestandDocument uit het dialoog als het een van de ondersteunde
        /// extensies heeft; anders wordt de tekst gewist.
        /// </summary>
        public override void Toon()
        {
            DhTekstbestandDocument Document = ObjectIn as DhTekstbestandDocument;
            // A file name with no extension gives an empty string, which matches no entry, so the
            // box is cleared. For example, "Notes.TXT" lowercases to ".txt" and is accepted.
            if (Document != null && cOndersteundeExtensies.Contains(Path.GetExtension(Document.BestandsNaam).ToLower()))
                ToonTekst(Document.BestandsNaam);
            else
                WisTekst();
        }

        private void ToonTekst(
            string Bestandsnaam)
        {
            // These checks sit outside the try, so a null or empty name surfaces as a DhException
            // instead of silently clearing the box.
            if (Bestandsnaam == null)
                throw new DhException("Bestandsnaam is null");
            else if (Bestandsnaam == String.Empty)
                throw new DhException("Bestandsnaam is een lege string");

            // If loading fails, for example because the file is missing or the RTF is malformed,
            // the box is emptied instead of throwing. Without that, the box would keep the
            // previous document's text.
            try {
                string Extensie = Path.GetExtension(Bestandsnaam).ToLower();
                // With the lists as set up, ".asc" and ".txt" are read as PlainText, ".utxt" as
                // UnicodePlainText, and everything else that reaches here (".rtf") as RichText.
                if (cOndersteundeExtensies_ANSI_UTF8.Contains(Extensie)) {
                   rtbTekst.LoadFile(Bestandsnaam, RichTextBoxStreamType.PlainText);
                } else if (cOndersteundeExtensies_Unicode.Contains(Extensie)) {
                   rtbTekst.LoadFile(Bestandsnaam, RichTextBoxStreamType.UnicodePlainText);
                } else {
                   rtbTekst.LoadFile(Bestandsnaam, RichTextBoxStreamType.RichText);
                }
            } catch {
                WisTekst();
            }
        }
        
        private void WisTekst()
        {
            rtbTekst.Clear();
        }
        
        /// <summary>
        /// Pairs a display label with a zoom factor. ToString returns the label, so the combo shows
        /// "100%" and not the type name.
        /// </summary>
        class ZoomItem
        {
            private string mTekst = String.Empty;
            private float  mZoomfactor = 1.0F;
            
            public float Zoomfactor
            {
                get { return mZoomfactor; }
            }

            public ZoomItem(string Tekst, float Zoomfactor)
            {
                // Only the label is checked. The zoom factor is stored as given.
                if (Tekst == null)
                    throw new ArgumentNullException();

                mTekst = Tekst;
                mZoomfactor = Zoomfactor;
            }

            public override string ToString()
            {
                return (mTekst);
            }
        }
    }
}
