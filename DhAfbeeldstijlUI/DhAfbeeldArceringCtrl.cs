/*
 * Hosts one DhArceerstijlControl that edits the DhGeVlakArcering entries in a DhAfbeeldDefinitie's
 * VlakStijl list, and handles PAT file import and export for them. Toon copies the arcering
 * entries from ObjectIn into the inner control. Every edit there calls Dialoog.MaakOpname, and a
 * DhAktieOpnemen action in VoerAktieUit writes the edited rows back through VanDialoog. A
 * DhAktieImExporterenPAT action instead opens an import or export dialog. An import only replaces
 * the rows shown, while an export writes the definition's current arcering entries to disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LorsaLin;
using DhBasisUI;
using EldaRio;
using DhDocument;
using DhGeometrie;
using TorleVel;
using FenleRex;

namespace DhAfbeeldstijlUI
{
    internal class DhAfbeeldArceringCtrl : DhWinControl
    {
        /// <summary>
        /// Inner row editor; it owns the rows shown and is the only source VanDialoog reads from.
        /// </summary>
        private DhArceerstijlControl dhacCtrl;
        private System.ComponentModel.Container components;

        public DhAfbeeldArceringCtrl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            Titel = "Vlakarcering";
            // NaamObjectIn is also the key VoerAktieUit uses to fetch the definition from the
            // DhContext after a recording.
            NaamObjectIn = "DhAfbeeldDefinitie";
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dhacCtrl = new DhAfbeeldstijlUI.DhArceerstijlControl();
            this.SuspendLayout();
            // 
            // dhacCtrl
            // 
            this.dhacCtrl.Location = new System.Drawing.Point(0, 0);
            this.dhacCtrl.Name = "dhacCtrl";
            this.dhacCtrl.Size = new System.Drawing.Size(913, 767);
            this.dhacCtrl.TabIndex = 0;
            this.dhacCtrl.WaardeGewijzigd += new DhAfbeeldstijlUI.DhOpmaakElementControl<DhGeometrie.DhGeVlakArcering>.WaardeGewijzigdDelegate(this.dhacCtrl_WaardeGewijzigd);
            // 
            // DhAfbeeldArceringCtrl
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.dhacCtrl);
            this.Name = "DhAfbeeldArceringCtrl";
            this.Size = new System.Drawing.Size(913, 767);
            this.ResumeLayout(false);
        }
        #endregion

        #region Events

        /// <summary>
        /// Forwards every change in the inner control to Dialoog.MaakOpname; this handler does not
        /// touch the definition itself.
        /// </summary>
        private void dhacCtrl_WaardeGewijzigd()
        {
            Dialoog.MaakOpname();
        }

        #endregion

        #region Functies - Dialogh

        public override void Toon()
        {
            // With no object the page is disabled but not cleared, so the inner control keeps its
            // last rows; a non-DhAfbeeldDefinitie object changes nothing.
            if (null == ObjectIn) {
                Enabled = false;
                return;
            }
            if (ObjectIn is DhAfbeeldDefinitie) {
                Enabled = true;
                var vlakstijl = (ObjectIn as DhAfbeeldDefinitie).Def.TekenStijl.VlakStijl;
                // Only DhGeVlakArcering entries are collected, in list order; solid, texture and
                // other VlakStijl entries stay out of the editor.
                var spec = new List<DhGeVlakArcering>();
                for (int i = 0; i < vlakstijl.Count; i++) {
                    if (vlakstijl[i] is DhGeVlakArcering) {
                        var rasterFill = (vlakstijl[i] as DhGeVlakArcering);
                        spec.Add(rasterFill);
                    }
                }
                dhacCtrl.ZetOpmaakElement(spec);
            }
        }

        /// <summary>
        /// Returns true on every path, including after a failed import or export, whose error is
        /// shown in a message box instead.
        /// </summary>
        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            if (Aktie is DhAktieOpnemen) {
                // A missing entry or one that is not a DhAfbeeldDefinitie gives null through the
                // as-cast, and then nothing is written back.
                var objectNa = (Aktie.NaAktie as DhContext)[NaamObjectIn] as DhAfbeeldDefinitie;
                if (null != objectNa) {
                    return VanDialoog(objectNa);
                }
            }
            else if (Aktie is DhAktieImExporterenPAT) {
                if ((Aktie as DhAktieImExporterenPAT).IsImport) {
                    using (FormImporterenPAT dlg = new FormImporterenPAT()) {
                        if (DialogResult.OK == dlg.ShowDialog(this)) {
                            string foutmelding;
                            // A null result means reading or parsing threw; the exception message
                            // arrives in foutmelding.
                            var arceringen = LeesPATBestand(dlg.Bestandsnaam, dlg.SchaalSet, dlg.Lijndikte, dlg.Lijnkleur, dlg.Factor, out foutmelding);
                            if (null == arceringen) {
                                string tekst = "Het importeren van het PAT-bestand is niet geslaagd.";
                                // Produces the message, a newline, "Foutdetails: ", two more
                                // newlines, then the details.
                                tekst = string.Format("{0}{1}Foutdetails: {1}{1}{2}", tekst, Environment.NewLine, foutmelding);
                                MessageBox.Show(this, tekst, "Importeerfout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return true;
                            }
                            // ZetOpmaakElement suppresses change events while filling, so the
                            // imported rows reach the definition only through a later recording.
                            this.dhacCtrl.ZetOpmaakElement(arceringen);
                        }
                    }
                }
                else {
                    using (FormExporterenPAT dlg = new FormExporterenPAT()) {
                        if (DialogResult.OK == dlg.ShowDialog(this)) {
                            // The export source is the definition carried by the action, not the
                            // rows currently in the editor, so edits that were not recorded are
                            // not part of the file.
                            var objectNa = (Aktie as DhAktieImExporterenPAT).AfbeeldDefinitie;
                            var arceringen = new List<DhGeVlakArcering>();
                            var vlakstijl = objectNa.Def.TekenStijl.VlakStijl;
                            for (int i = 0; i < vlakstijl.Count; i++) {
                                if (vlakstijl[i] is DhGeVlakArcering) {
                                    arceringen.Add(vlakstijl[i] as DhGeVlakArcering);
                                }
                            }
                            string foutmelding;
                            if (false == SchrijfPATBestand(dlg.Bestandsnaam, arceringen, dlg.Schaal, dlg.Naam, dlg.Beschrijving, out foutmelding)) {
                                string tekst = "Het exporteren van het PAT-bestand is niet geslaagd.";
                                tekst = string.Format("{0}{1}Foutdetails: {1}{1}{2}", tekst, Environment.NewLine, foutmelding);
                                MessageBox.Show(this, tekst, "Exporteerfout", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return true;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// When every row is valid, all arcering entries are removed and the edited ones appended
        /// after the remaining VlakStijl entries. When any row is invalid, the definition is left
        /// as it was.
        /// </summary>
        private bool VanDialoog(DhAfbeeldDefinitie ObjectNa)
        {
            bool geldigheid;
            var spec = this.dhacCtrl.GeefOpmaakElement(out geldigheid);
            if (geldigheid) {
                ObjectNa.VerwijderVlakArcering();
                ObjectNa.Def.TekenStijl.VlakStijl.AddRange(spec);
            }
            return true;
        }

        #endregion

        #region PAT bestand Functies

        /// <summary>
        /// Reads the whole file, lets DhGeVlakArcering.DeserialiseerVanPAT build the entries from
        /// SchaalSet and Factor, then overwrites thickness and colour of each entry's first line
        /// style with the dialog values. Any exception becomes a null result with its message in
        /// Foutmelding.
        /// </summary>
        public List<DhGeVlakArcering> LeesPATBestand(string BestandsNaam,
                                DhGeSchaalSet SchaalSet, double Lijndikte, Color Lijnkleur, double Factor, out string Foutmelding)
        {
            Foutmelding = null;

            try {
                var tekst = DhBestandsSysteem.LeesTekst(BestandsNaam);
                var arceringen = DhGeVlakArcering.DeserialiseerVanPAT(tekst, SchaalSet, Factor);
                foreach (var arcering in arceringen) {
                    var lijnstijl = arcering.LijnStijl[0];
                    lijnstijl.Dikte = Lijndikte;
                    lijnstijl.Kleur = Lijnkleur;
                }
                return arceringen;
            }
            catch (Exception ex) {
                Foutmelding = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Serialises all entries into one text and writes it as UTF-8, overwriting an existing
        /// file because append is false. Any exception becomes false with its message in
        /// Foutmelding.
        /// </summary>
        public bool SchrijfPATBestand(string BestandsNaam, List<DhGeVlakArcering> Arceringen, int Schaal,
                                      string Naam, string Beschrijving, out string Foutmelding)
        {
            Foutmelding = null;
            try {
                var regels = DhGeVlakArcering.SerialiseerNaarPAT(Arceringen, Naam, Beschrijving, Schaal);
                using (StreamWriter writer = new StreamWriter(BestandsNaam, false, Encoding.UTF8)) {
                    writer.Write(regels);
                }
                return true;
            }
            catch (Exception ex) {
                Foutmelding = ex.Message;
                return false;
            }
        }

        #endregion
    }
}
