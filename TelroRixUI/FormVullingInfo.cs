/*
 * Shows a modal dialog with the measurements of an infill placement and lets the user step through
 * the infills nested inside it. ToonInfo collects the given infill and its chain of inner infills
 * into a list, shows the first entry and then opens the dialog. The plus and min buttons move an
 * index through that list. Each display first resets every value label to "..." and then fills in
 * what is available: bounding-box sizes and a lowest x + y corner for three outlines, and sizes
 * for four sections. EnableNesting must run after every index change so that the buttons never
 * move the index outside the list.
 */
namespace TelroRixUI
{
    using DhGeometrie;
    using TelroRix;
    using System;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Toont informaties van de opgegeven vulling.
    /// </summary>
    public class FormVullingInfo : Form
    {
        /// <summary>
        /// Index in mVullingLijst of the infill currently shown.
        /// </summary>
        private int mCurrent;

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private GroupBox groupBox1;
        /// <summary>
        /// The three size labels in groupBox1 show the bounding box as "b x h", each rounded
        /// through Afronden.
        /// </summary>
        private Label lbl_contourmaat;
        private Label lbl_sponningmaat;
        private Label lbl_dagmaat;
        private Label label4;
        private Label lbl_vulling;
        private GroupBox groupBox2;
        /// <summary>
        /// Each section group has an "Eigen" and a "Volledig" label, and each is filled from its
        /// own bounding box on the infill.
        /// </summary>
        private Label lbl_snede_hor_eigen;
        private Label label7;
        private Label lbl_snede_hor_volledig;
        private Label label10;
        private GroupBox groupBox3;
        private Label lbl_snede_ver_eigen;
        private Label label6;
        private Label lbl_snede_ver_volledig;
        private Label label9;
        /// <summary>
        /// The three _punt labels show the vertex that ToonVulling picks by the smallest x + y,
        /// formatted as "(x, y)".
        /// </summary>
        private Label lbl_contourmaat_punt;
        private Label lbl_sponningmaat_punt;
        private Label lbl_dagmaat_punt;
        private Label label11;
        private Label label8;
        private Label label5;
        private DBBCommonUI.DBBTextButton btn_plus;
        private ToolTip toolTip1;
        private DBBCommonUI.DBBTextButton btn_min;

        /// <summary>
        /// Lijst met kozijn vullingen.
        /// </summary>
        private System.Collections.Generic.List<DhKozijnVullingPlaatsing> mVullingLijst = new System.Collections.Generic.List<DhKozijnVullingPlaatsing>();

        public FormVullingInfo()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Toont de meegegeven vulling.
        /// </summary>
        /// <param name="eigenaar">Eigenaar van dit formulier.</param>
        /// <param name="vulling">Dit is de vulling die bekeken moet worden.</param>
        public void ToonInfo(System.Windows.Forms.IWin32Window eigenaar, DhKozijnVullingPlaatsing vulling)
        {
            // On first display this makes every measurement that is missing below (null polygon,
            // null or empty bounding box) show "...".
            this.ResetInfo();
            if (vulling != null)
            {
                // Index 0 is always the infill passed in, and each next index is the infill
                // directly inside the previous one. mCurrent and the plus/min buttons rely on this
                // outer-to-inner order.
                this.mVullingLijst.Add(vulling);
                // The loop follows InnerVullingPlaatsing until it reaches null. For example, an
                // infill with one inner infill that has no inner infill of its own yields a list
                // of two entries.
                for (var geneste_vulling = vulling.InnerVullingPlaatsing; geneste_vulling != null; geneste_vulling = geneste_vulling.InnerVullingPlaatsing)
                {
                    this.mVullingLijst.Add(geneste_vulling);
                }
                // A freshly constructed form has mCurrent at 0, so displaying the passed infill
                // matches the list position the buttons start from.
                this.ToonVulling(vulling);
                // Must run after the list is filled, because the button states depend on its
                // Count.
                this.EnableNesting();
            }
            // Modal, so this returns only after the dialog is closed. With a null infill the
            // dialog still opens, showing only "...".
            this.ShowDialog(eigenaar);
        }

        /// <summary>
        /// Toont de specifieke vulling informatie.
        /// </summary>
        private void ToonVulling(DhKozijnVullingPlaatsing vulling)
        {
            // Resetting here clears the values of the previously shown infill when the user
            // navigates. Any measurement the new infill lacks then reads "..." instead of a stale
            // number.
            this.ResetInfo();
            // Fills the name label at the top of the dialog, next to the "Vulling" caption.
            this.lbl_vulling.Text = vulling.ToepassingOmschrijving;

            DhGePolygoon contourmaat = vulling.GeefContourmaat();
            if (contourmaat != null)
            {
                // Shows the size of the bounding box, not of the polygon's edges, so a
                // non-rectangular outline reports its enclosing rectangle.
                this.lbl_contourmaat.Text = string.Format("{0} x {1}", contourmaat.BoundingBox.Lengte.Afronden(), contourmaat.BoundingBox.Hoogte.Afronden());
                // Picks the vertex with the smallest x + y as the reported corner. For example,
                // the points (0,0), (1000,0), (1000,2000) and (0,2000) give sums 0, 1000, 3000 and
                // 2000, so (0,0) is shown. On a tie, First keeps the earliest point in polyline
                // order.
                var min_hoek = contourmaat.PolylijnPunten.AsEnumerable().Select(c => c.x + c.y).Min();
                // First throws if the point list is empty, so a non-null outline must have at
                // least one point.
                DhGePunt min_punt = contourmaat.PolylijnPunten.AsEnumerable().First(c => c.x + c.y == min_hoek);
                this.lbl_contourmaat_punt.Text = string.Format("({0}, {1})", min_punt.x.Afronden(), min_punt.y.Afronden());
            }

            // The daylight outline follows the same steps as the contour, filling the middle
            // column of groupBox1.
            DhGePolygoon dagmaat = vulling.GeefDagmaat();
            if (dagmaat != null)
            {
                this.lbl_dagmaat.Text = string.Format("{0} x {1}", dagmaat.BoundingBox.Lengte.Afronden(), dagmaat.BoundingBox.Hoogte.Afronden());
                var min_hoek = dagmaat.PolylijnPunten.AsEnumerable().Select(c => c.x + c.y).Min();
                DhGePunt min_punt = dagmaat.PolylijnPunten.AsEnumerable().First(c => c.x + c.y == min_hoek);
                this.lbl_dagmaat_punt.Text = string.Format("({0}, {1})", min_punt.x.Afronden(), min_punt.y.Afronden());
            }

            // The rebate outline follows the same steps again, filling the right column of
            // groupBox1.
            DhGePolygoon sponningmaat = vulling.GeefSponningMaat();
            if (sponningmaat != null)
            {
                this.lbl_sponningmaat.Text = string.Format("{0} x {1}", sponningmaat.BoundingBox.Lengte.Afronden(), sponningmaat.BoundingBox.Hoogte.Afronden());
                var min_hoek = sponningmaat.PolylijnPunten.AsEnumerable().Select(c => c.x + c.y).Min();
                DhGePunt min_punt = sponningmaat.PolylijnPunten.AsEnumerable().First(c => c.x + c.y == min_hoek);
                this.lbl_sponningmaat_punt.Text = string.Format("({0}, {1})", min_punt.x.Afronden(), min_punt.y.Afronden());
            }

            // A null or empty section leaves its label at "...".
            if (vulling.BoundingBoxSnedeHorizontaal != null && !vulling.BoundingBoxSnedeHorizontaal.Empty)
            {
                this.lbl_snede_hor_volledig.Text = string.Format("{0} x {1}", vulling.BoundingBoxSnedeHorizontaal.Lengte.Afronden(), vulling.BoundingBoxSnedeHorizontaal.Hoogte.Afronden());
            }
            // The "Eigen" and "Volledig" boxes are checked separately, so one can show a size
            // while the other stays at "...".
            if (vulling.BoundingBoxSnedeHorizontaalEigen != null && !vulling.BoundingBoxSnedeHorizontaalEigen.Empty)
            {
                this.lbl_snede_hor_eigen.Text = string.Format("{0} x {1}", vulling.BoundingBoxSnedeHorizontaalEigen.Lengte.Afronden(), vulling.BoundingBoxSnedeHorizontaalEigen.Hoogte.Afronden());
            }

            if (vulling.BoundingBoxSnedeVerticaal != null && !vulling.BoundingBoxSnedeVerticaal.Empty)
            {
                this.lbl_snede_ver_volledig.Text = string.Format("{0} x {1}", vulling.BoundingBoxSnedeVerticaal.Lengte.Afronden(), vulling.BoundingBoxSnedeVerticaal.Hoogte.Afronden());
            }
            if (vulling.BoundingBoxSnedeVerticaalEigen != null && !vulling.BoundingBoxSnedeVerticaalEigen.Empty)
            {
                this.lbl_snede_ver_eigen.Text = string.Format("{0} x {1}", vulling.BoundingBoxSnedeVerticaalEigen.Lengte.Afronden(), vulling.BoundingBoxSnedeVerticaalEigen.Hoogte.Afronden());
            }
        }

        /// <summary>
        /// Reset alle informatie.
        /// </summary>
        private void ResetInfo()
        {
            // "..." is also the designer's initial text, so a reset dialog looks the same as a
            // newly built one.
            this.lbl_contourmaat.Text = "...";
            this.lbl_contourmaat_punt.Text = "...";
            this.lbl_dagmaat.Text = "...";
            this.lbl_dagmaat_punt.Text = "...";
            this.lbl_snede_hor_eigen.Text = "...";
            this.lbl_snede_hor_volledig.Text = "...";
            this.lbl_snede_ver_eigen.Text = "...";
            this.lbl_snede_ver_volledig.Text = "...";
            this.lbl_sponningmaat.Text = "...";
            this.lbl_sponningmaat_punt.Text = "...";
            // ToonVulling overwrites this right after the reset, so it stays "..." only when
            // ToonInfo receives a null infill.
            this.lbl_vulling.Text = "...";
        }

        /// <summary>
        /// Toont de genestelde vulling.
        /// </summary>
        private void btn_plus_Click(object sender, EventArgs e)
        {
            // Only reachable while btn_plus is enabled, so the next index exists.
            this.mCurrent++;
            // The labels are refreshed before EnableNesting. For example, with three entries,
            // pressing plus at index 1 shows index 2 and then disables plus.
            this.ToonVulling(this.mVullingLijst[this.mCurrent]);
            this.EnableNesting();
        }

        /// <summary>
        /// Toont de omhullende vulling.
        /// </summary>
        private void btn_min_Click(object sender, EventArgs e)
        {
            // Only reachable while btn_min is enabled, meaning mCurrent is above 0, so the index
            // stays at 0 or higher.
            this.mCurrent--;
            this.ToonVulling(this.mVullingLijst[this.mCurrent]);
            this.EnableNesting();
        }

        /// <summary>
        /// Controleert de nesting en de buttons.
        /// </summary>
        private void EnableNesting()
        {
            // Plus is enabled only while a deeper infill exists, and min only above index 0. This
            // keeps the click handlers' index within 0..Count-1. With a single infill both buttons
            // are disabled.
            this.btn_plus.Enabled = this.mCurrent < this.mVullingLijst.Count - 1;
            // With three entries: at index 0, plus is on and min is off; at index 1, both are on;
            // at index 2, plus is off and min is on.
            this.btn_min.Enabled = this.mCurrent > 0;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it also releases the tooltip.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            // The base Form disposal releases the form's own controls and window handle.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout in three parts. groupBox1 is a grid with the columns Contourmaat,
        /// Dagmaat and Sponningmaat and the rows "Meetmethode", "Afmeting (b x h)" and "Locatie (x,
        /// y)". groupBox2 and groupBox3 hold the horizontal and vertical sections. The plus and min
        /// buttons sit at the top right and are wired to their click handlers. Layout is suspended
        /// while the controls are added and resumed at the end, so positioning happens once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.groupBox1 = new GroupBox();
            this.lbl_contourmaat_punt = new Label();
            this.lbl_sponningmaat_punt = new Label();
            this.lbl_contourmaat = new Label();
            this.lbl_sponningmaat = new Label();
            this.lbl_dagmaat_punt = new Label();
            this.label11 = new Label();
            this.label8 = new Label();
            this.label5 = new Label();
            this.lbl_dagmaat = new Label();
            this.label4 = new Label();
            this.lbl_vulling = new Label();
            this.groupBox2 = new GroupBox();
            this.lbl_snede_hor_eigen = new Label();
            this.label7 = new Label();
            this.lbl_snede_hor_volledig = new Label();
            this.label10 = new Label();
            this.groupBox3 = new GroupBox();
            this.lbl_snede_ver_eigen = new Label();
            this.label6 = new Label();
            this.lbl_snede_ver_volledig = new Label();
            this.label9 = new Label();
            this.btn_plus = new DBBCommonUI.DBBTextButton();
            this.btn_min = new DBBCommonUI.DBBTextButton();
            this.toolTip1 = new ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(38, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Vulling";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(104, 24);
            this.label2.Name = "label2";
            this.label2.Size = new Size(67, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Contourmaat";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(208, 24);
            this.label3.Name = "label3";
            this.label3.Size = new Size(50, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Dagmaat";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lbl_contourmaat_punt);
            this.groupBox1.Controls.Add(this.lbl_sponningmaat_punt);
            this.groupBox1.Controls.Add(this.lbl_contourmaat);
            this.groupBox1.Controls.Add(this.lbl_sponningmaat);
            this.groupBox1.Controls.Add(this.lbl_dagmaat_punt);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lbl_dagmaat);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new Point(16, 40);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(432, 120);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Vulling afmetingen";
            // 
            // lbl_contourmaat_punt
            // 
            this.lbl_contourmaat_punt.AutoSize = true;
            this.lbl_contourmaat_punt.Location = new Point(104, 88);
            this.lbl_contourmaat_punt.Name = "lbl_contourmaat_punt";
            this.lbl_contourmaat_punt.Size = new Size(16, 13);
            this.lbl_contourmaat_punt.TabIndex = 0;
            this.lbl_contourmaat_punt.Text = "...";
            // 
            // lbl_sponningmaat_punt
            // 
            this.lbl_sponningmaat_punt.AutoSize = true;
            this.lbl_sponningmaat_punt.Location = new Point(320, 88);
            this.lbl_sponningmaat_punt.Name = "lbl_sponningmaat_punt";
            this.lbl_sponningmaat_punt.Size = new Size(16, 13);
            this.lbl_sponningmaat_punt.TabIndex = 0;
            this.lbl_sponningmaat_punt.Text = "...";
            // 
            // lbl_contourmaat
            // 
            this.lbl_contourmaat.AutoSize = true;
            this.lbl_contourmaat.Location = new Point(104, 56);
            this.lbl_contourmaat.Name = "lbl_contourmaat";
            this.lbl_contourmaat.Size = new Size(16, 13);
            this.lbl_contourmaat.TabIndex = 0;
            this.lbl_contourmaat.Text = "...";
            // 
            // lbl_sponningmaat
            // 
            this.lbl_sponningmaat.AutoSize = true;
            this.lbl_sponningmaat.Location = new Point(320, 56);
            this.lbl_sponningmaat.Name = "lbl_sponningmaat";
            this.lbl_sponningmaat.Size = new Size(16, 13);
            this.lbl_sponningmaat.TabIndex = 0;
            this.lbl_sponningmaat.Text = "...";
            // 
            // lbl_dagmaat_punt
            // 
            this.lbl_dagmaat_punt.AutoSize = true;
            this.lbl_dagmaat_punt.Location = new Point(208, 88);
            this.lbl_dagmaat_punt.Name = "lbl_dagmaat_punt";
            this.lbl_dagmaat_punt.Size = new Size(16, 13);
            this.lbl_dagmaat_punt.TabIndex = 0;
            this.lbl_dagmaat_punt.Text = "...";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(16, 56);
            this.label11.Name = "label11";
            this.label11.Size = new Size(80, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Afmeting (b x h)";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(16, 88);
            this.label8.Name = "label8";
            this.label8.Size = new Size(67, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Locatie (x, y)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(16, 24);
            this.label5.Name = "label5";
            this.label5.Size = new Size(72, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Meetmethode";
            // 
            // lbl_dagmaat
            // 
            this.lbl_dagmaat.AutoSize = true;
            this.lbl_dagmaat.Location = new Point(208, 56);
            this.lbl_dagmaat.Name = "lbl_dagmaat";
            this.lbl_dagmaat.Size = new Size(16, 13);
            this.lbl_dagmaat.TabIndex = 0;
            this.lbl_dagmaat.Text = "...";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(320, 24);
            this.label4.Name = "label4";
            this.label4.Size = new Size(75, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Sponningmaat";
            // 
            // lbl_vulling
            // 
            this.lbl_vulling.AutoSize = true;
            this.lbl_vulling.Location = new Point(120, 16);
            this.lbl_vulling.Name = "lbl_vulling";
            this.lbl_vulling.Size = new Size(16, 13);
            this.lbl_vulling.TabIndex = 0;
            this.lbl_vulling.Text = "...";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lbl_snede_hor_eigen);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.lbl_snede_hor_volledig);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Location = new Point(16, 168);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(208, 88);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Horizontale snede";
            // 
            // lbl_snede_hor_eigen
            // 
            this.lbl_snede_hor_eigen.AutoSize = true;
            this.lbl_snede_hor_eigen.Location = new Point(72, 24);
            this.lbl_snede_hor_eigen.Name = "lbl_snede_hor_eigen";
            this.lbl_snede_hor_eigen.Size = new Size(16, 13);
            this.lbl_snede_hor_eigen.TabIndex = 0;
            this.lbl_snede_hor_eigen.Text = "...";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(16, 24);
            this.label7.Name = "label7";
            this.label7.Size = new Size(34, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Eigen";
            // 
            // lbl_snede_hor_volledig
            // 
            this.lbl_snede_hor_volledig.AutoSize = true;
            this.lbl_snede_hor_volledig.Location = new Point(72, 56);
            this.lbl_snede_hor_volledig.Name = "lbl_snede_hor_volledig";
            this.lbl_snede_hor_volledig.Size = new Size(16, 13);
            this.lbl_snede_hor_volledig.TabIndex = 0;
            this.lbl_snede_hor_volledig.Text = "...";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(16, 56);
            this.label10.Name = "label10";
            this.label10.Size = new Size(44, 13);
            this.label10.TabIndex = 0;
            this.label10.Text = "Volledig";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lbl_snede_ver_eigen);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.lbl_snede_ver_volledig);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Location = new Point(240, 168);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(208, 88);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Verticale snede";
            // 
            // lbl_snede_ver_eigen
            // 
            this.lbl_snede_ver_eigen.AutoSize = true;
            this.lbl_snede_ver_eigen.Location = new Point(72, 24);
            this.lbl_snede_ver_eigen.Name = "lbl_snede_ver_eigen";
            this.lbl_snede_ver_eigen.Size = new Size(16, 13);
            this.lbl_snede_ver_eigen.TabIndex = 0;
            this.lbl_snede_ver_eigen.Text = "...";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(16, 24);
            this.label6.Name = "label6";
            this.label6.Size = new Size(34, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Eigen";
            // 
            // lbl_snede_ver_volledig
            // 
            this.lbl_snede_ver_volledig.AutoSize = true;
            this.lbl_snede_ver_volledig.Location = new Point(72, 56);
            this.lbl_snede_ver_volledig.Name = "lbl_snede_ver_volledig";
            this.lbl_snede_ver_volledig.Size = new Size(16, 13);
            this.lbl_snede_ver_volledig.TabIndex = 0;
            this.lbl_snede_ver_volledig.Text = "...";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(16, 56);
            this.label9.Name = "label9";
            this.label9.Size = new Size(44, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Volledig";
            // 
            // btn_plus
            // 
            this.btn_plus.Location = new Point(403, 13);
            this.btn_plus.Name = "btn_plus";
            this.btn_plus.Size = new Size(20, 19);
            this.btn_plus.TabIndex = 2;
            this.btn_plus.Text = "+";
            this.toolTip1.SetToolTip(this.btn_plus, "Toon info geneste vulling");
            this.btn_plus.UseVisualStyleBackColor = true;
            this.btn_plus.Click += new EventHandler(this.btn_plus_Click);
            // 
            // btn_min
            // 
            this.btn_min.Location = new Point(427, 13);
            this.btn_min.Name = "btn_min";
            this.btn_min.Size = new Size(20, 19);
            this.btn_min.TabIndex = 2;
            this.btn_min.Text = "-";
            this.toolTip1.SetToolTip(this.btn_min, "Toon info omhullende vulling");
            this.btn_min.UseVisualStyleBackColor = true;
            this.btn_min.Click += new EventHandler(this.btn_min_Click);
            // 
            // FormVullingInfo
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(465, 273);
            this.Controls.Add(this.btn_min);
            this.Controls.Add(this.btn_plus);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lbl_vulling);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormVullingInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Vulling informatie";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
