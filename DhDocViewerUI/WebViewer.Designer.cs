using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LorsaLin;
using EldaRio;
using DhObject;
using System.Collections.Specialized;

namespace DhDocViewerUI
{
    internal class WebViewer : DhWinControl
    {
        
        public const string cControlNaam = "Web viewer";

        public static StringCollection cOndersteundeExtensies;

        private WebBrowser webbrHtml;
        private System.ComponentModel.IContainer components;
        
        public WebViewer()
        {
            InitializeComponent();
            NaamObjectIn = "DhTekstbestandDocument";
            NaamObjectUit = "";
            Titel = cControlNaam;
        }

        static WebViewer()
        { 
            cOndersteundeExtensies = new StringCollection();
            cOndersteundeExtensies.AddRange(new string[] { 
                ".htm"
              , ".html"
              , ".xml"
              , ".svg"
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
            this.webbrHtml = new WebBrowser();
            this.SuspendLayout();
            // 
            // webbrHtml
            // 
            this.webbrHtml.Dock = DockStyle.Fill;
            this.webbrHtml.Location = new Point(0, 0);
            this.webbrHtml.MinimumSize = new System.Drawing.Size(20, 20);
            this.webbrHtml.Name = "webbrHtml";
            this.webbrHtml.Size = new Size(376, 312);
            this.webbrHtml.TabIndex = 1;
            // 
            // WebViewer
            // 
            this.Controls.Add(this.webbrHtml);
            this.Name = "WebViewer";
            this.Size = new Size(376, 312);
            this.ResumeLayout(false);
        }
        #endregion

        
        /// <summary>
        /// Toont het DhTekstbestandDocument uit het dialoog als het een van de ondersteunde
        /// extensies heeft; anders wordt de pagina gewist.
        /// </summary>
        public override void Toon()
        {
            DhTekstbestandDocument Document = ObjectIn as DhTekstbestandDocument;
            if (Document != null && cOndersteundeExtensies.Contains(System.IO.Path.GetExtension(Document.BestandsNaam).ToLower()))
                ToonHtml(Document.BestandsNaam);
            else
                WisHtml();
        }

        private void ToonHtml(
            string Bestandsnaam)
        {
            if (Bestandsnaam == null)
                throw new DhException("Bestandsnaam is null");
            else if (Bestandsnaam == String.Empty)
                throw new DhException("Bestandsnaam is een lege string");

            try
            {
                webbrHtml.Navigate(Bestandsnaam);
            }
            catch
            {
                WisHtml();
            }
        }
                
        private void WisHtml()
        {
            if (webbrHtml.Document != null && webbrHtml.Document.Body != null)
            {
                webbrHtml.Document.Body.InnerText = String.Empty;
            }
        }
    }
}
