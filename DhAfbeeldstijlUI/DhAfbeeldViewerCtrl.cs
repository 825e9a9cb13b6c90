/*
 * Windows Forms control that shows an incoming DhAfbeeldDefinitie in an embedded viewer filling
 * its area. Toon, ToonHuidig and VerwerkAktieVisueel each pass ObjectIn to the viewer, and Toon
 * also disables the control when there is no input.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EldaRio;
using LorsaLin;
using DhGeometrie;

namespace DhAfbeeldstijlUI
{
    public class DhAfbeeldViewerCtrl : DhWinControl
    {
        private IContainer             components;
        private DhAfbeeldViewerControl dhavCtrl;

        public DhAfbeeldViewerCtrl()
        {
            InitializeComponent();

            Titel = "Toon afbeelddefinitie";
            NaamObjectIn = "DhAfbeeldDefinitie";
        }

        public override void Toon()
        {
            if (ObjectIn == null) {
                Enabled = false;

                dhavCtrl.AfbeeldDefinitie = null;
            } else if (ObjectIn is DhAfbeeldDefinitie) {
                Enabled = true;

                dhavCtrl.AfbeeldDefinitie = ObjectIn as DhAfbeeldDefinitie;
            }
        }

        public override void ToonHuidig()
        {
            // Unlike Toon, input of another type becomes null through the cast and clears the
            // viewer, while Enabled stays unchanged.
            dhavCtrl.AfbeeldDefinitie = ObjectIn as DhAfbeeldDefinitie;
        }

        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            // Every action is reported as handled without doing anything.
            return true;
        }

        public override void VerwerkAktieVisueel(DhAktieObject Aktie)
        {
            dhavCtrl.AfbeeldDefinitie = ObjectIn as DhAfbeeldDefinitie;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The viewer matches this control's size and is anchored on all sides, so it fills the
        /// control as it resizes.
        /// </summary>
        private void InitializeComponent()
        {
            this.dhavCtrl = new DhAfbeeldViewerControl();
            this.SuspendLayout();
            //
            // dhavCtrl
            //
            this.dhavCtrl.AfbeeldDefinitie = null;
            this.dhavCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dhavCtrl.BackColor = Color.NavajoWhite;
            this.dhavCtrl.Location = new Point(0, 0);
            this.dhavCtrl.Name = "dhavCtrl";
            this.dhavCtrl.Size = new Size(370, 230);
            this.dhavCtrl.TabIndex = 0;
            //
            // DhAfbeeldViewerCtrl
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.dhavCtrl);
            this.Name = "DhAfbeeldViewerCtrl";
            this.Size = new Size(370, 230);
            this.ResumeLayout(false);
        }
    }
}
