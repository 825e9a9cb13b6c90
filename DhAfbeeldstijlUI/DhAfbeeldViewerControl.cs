/*
 * Previews a drawing definition's styles in an embedded 2D viewer. Checkboxes choose which style
 * parts are applied, radio buttons choose the square size, and a scale picker sets the viewer
 * scale. Checkbox, radio and definition changes all go through Ververs, which refreshes texture
 * paths, builds a one-element model, attaches a freshly assembled style, then zooms to fit and
 * redraws. The picker and the viewer keep each other's scale in step through their events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FenleRex;

using DhGeometrie;
using LorsaLin;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Previews the line and face styles of a DhAfbeeldDefinitie on a square. The square's model
    /// and style are rebuilt on every option change.
    /// </summary>
    public class DhAfbeeldViewerControl : UserControl
    {
        /// <summary>
        /// Stays null until the AfbeeldDefinitie setter runs, so until then Ververs shows an empty
        /// model.
        /// </summary>
        private DhAfbeeldDefinitie mAfbeeldDefinitie;
        /// <summary>
        /// Starts null, so the first VerversPaden call assigns paths unless the current project is
        /// null too.
        /// </summary>
        private string             mHuidigProject;

        private IContainer              components;
        private CheckBox                cbOmlijning;
        private CheckBox                cbVlakkleur;
        private CheckBox                cbVlaktextuur;
        private CheckBox                cbArcering;
        private Dh2DViewer.Dh2DViewer   v2DViewer;
        private SchaalKeuze             skSchaalkeuze;
        private RadioButton             rbKlein;
        private RadioButton             rbGroot;
        private RadioButton             rbMiddel;

        public DhAfbeeldViewerControl()
        {
            InitializeComponent();

            // Each index 0 to MaxAantal-1 gets its name in order, so a name's list position is the
            // scale index it stands for.
            ArrayList schaalNamen = new ArrayList();
            for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++) {
                schaalNamen.Add(DhGeSchaalSet.GeefSchaalNaam(i));
            }
            skSchaalkeuze.SchaalNamen = schaalNamen;

            // Only the texture paths are set here. No model is built until the setter or an option
            // change calls Ververs.
            VerversPaden();
        }

        public DhAfbeeldDefinitie AfbeeldDefinitie
        {
            get { return mAfbeeldDefinitie; }
            set
            {
                // Null becomes an empty definition, so after this setter the field is never null
                // and a preview is always drawn.
                mAfbeeldDefinitie = value != null ? value : new DhAfbeeldDefinitie();
                Ververs();
            }
        }

        private void Vink_CheckedChanged(object sender, EventArgs e)
        {
            Ververs();
        }

        private void RadioKnop_CheckedChanged(object sender, EventArgs e)
        {
            // Switching radio buttons raises CheckedChanged on both the cleared and the newly
            // checked button. Only the checked one refreshes, so one switch redraws once.
            if ((sender as RadioButton).Checked) {
                Ververs();
            }
        }

        private void skSchaalkeuze_AndereSchaalGekozen(int SchaalIndex)
        {
            // This only redraws. It does not call Ververs, so the model and zoom are not rebuilt.
            v2DViewer.Schaal = SchaalIndex;
            v2DViewer.ToonModel();
        }

        private void v2DViewer_SchaalVeranderd(object sender, SchaalVeranderdEventArgs e)
        {
            // Keeps the picker in step when the viewer reports a scale change of its own.
            skSchaalkeuze.SchaalIndex = e.Schaal;
        }

        private void VerversPaden()
        {
            // Ververs runs this on every refresh, but the paths are only reassigned when the
            // current project has changed. They are listed as project, office, base (DigiHuis).
            if (mHuidigProject != DhConfiguratie.HuidigProject) {
                mHuidigProject = DhConfiguratie.HuidigProject;

                v2DViewer.Paden = new string[] { DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Project),
                                                 DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.Buro),
                                                 DhConfiguratie.GeefTexturesPad(DhConfiguratie.NivoType.DigiHuis) };
            }
        }

        private void Ververs()
        {
            VerversPaden();

            // A new model is made on every refresh, and the previous one is replaced rather than
            // edited.
            DhGe2DModel model = new DhGe2DModel();

            if (mAfbeeldDefinitie != null) {
                // The side follows the button labels in mm: 100 mm, 1 m (1000) or 10 m (10000).
                double breedte = rbKlein.Checked ? 100 :
                                (rbMiddel.Checked ? 1000 : 10000);

                // The corners run (0,0), (0,b), (b,b), (b,0) at z=0. For the 1 m option that is
                // (0,0), (0,1000), (1000,1000), (1000,0).
                DhGePunten punten = new DhGePunten();
                punten.Add(new DhGePunt(   0,      0, 0));
                punten.Add(new DhGePunt(   0, breedte, 0));
                punten.Add(new DhGePunt(breedte, breedte, 0));
                punten.Add(new DhGePunt(breedte,      0, 0));

                DhGePolygoon polygoon = new DhGePolygoon(punten);
                polygoon.Sluit();

                // The surface lies on a flat base plane through the origin spanned by the X and Y
                // axes, the same plane as the corners.
                DhGe2DElement element = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.YAs(), new DhGePunt(0, 0, 0)), polygoon), new DhGeSchaalSet(true));
                model.Add(element);

                // The style starts empty, so with Omlijning unchecked the line style stays at its
                // default.
                DhGeTekenStijl tekenStijl = new DhGeTekenStijl();

                if (cbOmlijning.Checked) {
                    tekenStijl.LijnStijl = mAfbeeldDefinitie.Def.TekenStijl.LijnStijl;
                }

                // Only solid, hatch and texture face styles whose box is checked are copied, in
                // their original order. Other kinds are always left out.
                for (int i = 0; i < mAfbeeldDefinitie.Def.TekenStijl.VlakStijl.Count; i++) {
                    DhGeSchaalVlakStijl vlakStijl = mAfbeeldDefinitie.Def.TekenStijl.VlakStijl[i];

                    // For a definition with a solid fill and a hatch, unchecking Arcering leaves
                    // only the solid fill in the preview.
                    if ((cbVlakkleur.Checked   && vlakStijl is DhGeVlakMassief) ||
                        (cbArcering.Checked    && vlakStijl is DhGeVlakArcering) ||
                        (cbVlaktextuur.Checked && vlakStijl is DhGeVlakTexture)) {

                        tekenStijl.VlakStijl.Add(vlakStijl);
                    }
                }

                // The element finds its style by ObjectId. The style is the only entry in defs, so
                // the link resolves.
                element.StijlObjectId = tekenStijl.ObjectId;

                DhGeDefinities defs = new DhGeDefinities();
                defs.Add(tekenStijl);

                // This is set only when a definition exists. Without one, the viewer keeps
                // whatever definitions it had before.
                v2DViewer.AfbeeldDefinities = defs;
            }

            // This also runs without a definition, which shows an empty model.
            v2DViewer.Model = model;
            // The view is zoomed to fit after every rebuild, so moving from the 100 mm to the 10 m
            // square still fills the viewer.
            v2DViewer.ZetZoomGeheel();
            v2DViewer.ToonModel();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here. The child controls are left to
            // base.Dispose.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The option checkboxes start checked, 100 mm is the default size, and selection and tools
        /// are off in the viewer. Each handler is attached after its control's initial Checked
        /// value is set, so building the form triggers no refresh.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.cbOmlijning = new CheckBox();
            this.cbVlakkleur = new CheckBox();
            this.cbVlaktextuur = new CheckBox();
            this.cbArcering = new CheckBox();
            this.v2DViewer = new Dh2DViewer.Dh2DViewer();
            this.skSchaalkeuze = new SchaalKeuze();
            this.rbKlein = new RadioButton();
            this.rbMiddel = new RadioButton();
            this.rbGroot = new RadioButton();
            GroupBox groupBox1 = new GroupBox();
            Label label1 = new Label();
            GroupBox groupBox2 = new GroupBox();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            this.SuspendLayout();
            //
            // groupBox1
            //
            groupBox1.Controls.Add(this.cbOmlijning);
            groupBox1.Controls.Add(this.cbVlakkleur);
            groupBox1.Controls.Add(this.cbVlaktextuur);
            groupBox1.Controls.Add(this.cbArcering);
            groupBox1.Location = new Point(7, 6);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(125, 106);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Opmaak";
            //
            // cbOmlijning
            //
            this.cbOmlijning.AutoSize = true;
            this.cbOmlijning.Checked = true;
            this.cbOmlijning.CheckState = CheckState.Checked;
            this.cbOmlijning.Location = new Point(8, 20);
            this.cbOmlijning.Name = "cbOmlijning";
            this.cbOmlijning.Size = new Size(68, 17);
            this.cbOmlijning.TabIndex = 0;
            this.cbOmlijning.Text = "&Omlijning";
            this.cbOmlijning.UseVisualStyleBackColor = true;
            this.cbOmlijning.CheckedChanged += new EventHandler(this.Vink_CheckedChanged);
            //
            // cbVlakkleur
            //
            this.cbVlakkleur.AutoSize = true;
            this.cbVlakkleur.Checked = true;
            this.cbVlakkleur.CheckState = CheckState.Checked;
            this.cbVlakkleur.Location = new Point(8, 40);
            this.cbVlakkleur.Name = "cbVlakkleur";
            this.cbVlakkleur.Size = new Size(70, 17);
            this.cbVlakkleur.TabIndex = 1;
            this.cbVlakkleur.Text = "Vlak&kleur";
            this.cbVlakkleur.UseVisualStyleBackColor = true;
            this.cbVlakkleur.CheckedChanged += new EventHandler(this.Vink_CheckedChanged);
            //
            // cbVlaktextuur
            //
            this.cbVlaktextuur.AutoSize = true;
            this.cbVlaktextuur.Checked = true;
            this.cbVlaktextuur.CheckState = CheckState.Checked;
            this.cbVlaktextuur.Location = new Point(8, 60);
            this.cbVlaktextuur.Name = "cbVlaktextuur";
            this.cbVlaktextuur.Size = new Size(79, 17);
            this.cbVlaktextuur.TabIndex = 2;
            this.cbVlaktextuur.Text = "Vlak&textuur";
            this.cbVlaktextuur.UseVisualStyleBackColor = true;
            this.cbVlaktextuur.CheckedChanged += new EventHandler(this.Vink_CheckedChanged);
            //
            // cbArcering
            //
            this.cbArcering.AutoSize = true;
            this.cbArcering.Checked = true;
            this.cbArcering.CheckState = CheckState.Checked;
            this.cbArcering.Location = new Point(8, 80);
            this.cbArcering.Name = "cbArcering";
            this.cbArcering.Size = new Size(65, 17);
            this.cbArcering.TabIndex = 3;
            this.cbArcering.Text = "&Arcering";
            this.cbArcering.UseVisualStyleBackColor = true;
            this.cbArcering.CheckedChanged += new EventHandler(this.Vink_CheckedChanged);
            //
            // label1
            //
            label1.Location = new Point(8, 120);
            label1.Name = "label1";
            label1.Size = new Size(50, 13);
            label1.TabIndex = 0;
            label1.Text = "Schaal:";
            //
            // v2DViewer
            //
            this.v2DViewer.AchtergrondKleur = Color.FromArgb(255, 255, 255);
            this.v2DViewer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.v2DViewer.BackColor = SystemColors.Control;
            this.v2DViewer.ForeColor = SystemColors.Window;
            this.v2DViewer.Location = new Point(138, 3);
            this.v2DViewer.MultiselectieToestaan = false;
            this.v2DViewer.Name = "v2DViewer";
            this.v2DViewer.SelectieKleur = Color.FromArgb(255, 255, 255);
            this.v2DViewer.SelectieToestaan = false;
            this.v2DViewer.Size = new Size(231, 270);
            this.v2DViewer.TabIndex = 3;
            this.v2DViewer.ToolsVisible = false;
            this.v2DViewer.SchaalVeranderd += new SchaalVeranderdDelegate(this.v2DViewer_SchaalVeranderd);
            //
            // skSchaalkeuze
            //
            this.skSchaalkeuze.Location = new Point(8, 139);
            this.skSchaalkeuze.Name = "skSchaalkeuze";
            this.skSchaalkeuze.Size = new Size(95, 26);
            this.skSchaalkeuze.TabIndex = 1;
            this.skSchaalkeuze.AndereSchaalGekozen += new SchaalKeuze.AndereSchaalGekozenDelegate(this.skSchaalkeuze_AndereSchaalGekozen);
            //
            // groupBox2
            //
            groupBox2.Controls.Add(this.rbGroot);
            groupBox2.Controls.Add(this.rbMiddel);
            groupBox2.Controls.Add(this.rbKlein);
            groupBox2.Location = new Point(7, 174);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(125, 93);
            groupBox2.TabIndex = 2;
            groupBox2.TabStop = false;
            groupBox2.Text = "Grootte van vierkant";
            //
            // rbKlein
            //
            this.rbKlein.AutoSize = true;
            this.rbKlein.Checked = true;
            this.rbKlein.Location = new Point(8, 20);
            this.rbKlein.Name = "rbKlein";
            this.rbKlein.Size = new Size(62, 17);
            this.rbKlein.TabIndex = 0;
            this.rbKlein.Text = "100 mm";
            this.rbKlein.UseVisualStyleBackColor = true;
            this.rbKlein.CheckedChanged += new EventHandler(this.RadioKnop_CheckedChanged);
            //
            // rbMiddel
            //
            this.rbMiddel.AutoSize = true;
            this.rbMiddel.Location = new Point(8, 43);
            this.rbMiddel.Name = "rbMiddel";
            this.rbMiddel.Size = new Size(42, 17);
            this.rbMiddel.TabIndex = 1;
            this.rbMiddel.Text = "1 m";
            this.rbMiddel.UseVisualStyleBackColor = true;
            this.rbMiddel.CheckedChanged += new EventHandler(this.RadioKnop_CheckedChanged);
            //
            // rbGroot
            //
            this.rbGroot.AutoSize = true;
            this.rbGroot.Location = new Point(8, 66);
            this.rbGroot.Name = "rbGroot";
            this.rbGroot.Size = new Size(48, 17);
            this.rbGroot.TabIndex = 2;
            this.rbGroot.Text = "10 m";
            this.rbGroot.UseVisualStyleBackColor = true;
            this.rbGroot.CheckedChanged += new EventHandler(this.RadioKnop_CheckedChanged);
            //
            // DhAfbeeldViewerControl
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.NavajoWhite;
            this.Controls.Add(groupBox2);
            this.Controls.Add(label1);
            this.Controls.Add(this.skSchaalkeuze);
            this.Controls.Add(this.v2DViewer);
            this.Controls.Add(groupBox1);
            this.Name = "DhAfbeeldViewerControl";
            this.Size = new Size(372, 276);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
