/*
 * Base for editors that show a list of DhGeObject items as rows of input controls beside a
 * HeaderScopeControl whose columns are the DhGeSchaalSet names. A subclass supplies mHeaderLabels
 * and overrides the per-row hooks. The base then lays the header labels out left to right, stacks
 * the rows beneath them and sizes the control. ZetOpmaakElement grows the row count to fit the
 * list, never below mAantalRegelsStd, rebuilds the rows when needed and fills them.
 * GeefOpmaakElement reads every row back and rejects the whole list when one row is invalid. Edits
 * reach WaardeGewijzigd through OnWaardeGewijzigd, which stays silent while the base fills or
 * rebuilds rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using LorsaLin;
using DhGeometrie;
using BelnoNor;
using Color = System.Drawing.Color;
using ComboBox = System.Windows.Forms.ComboBox;
using ComponentResourceManager = System.ComponentModel.ComponentResourceManager;
using TextBox = System.Windows.Forms.TextBox;
using ToolTip = System.Windows.Forms.ToolTip;

namespace DhAfbeeldstijlUI
{
    internal class DhOpmaakElementControl<T> : System.Windows.Forms.UserControl
        where T : DhGeObject
    {
        internal delegate void WaardeGewijzigdDelegate();

        protected static readonly Color cStdVlakkleur = Color.White;
        public static readonly Color cStdLijnkleur = Color.Black;
        public static readonly double[] cStdLijndikten = { 0.1, 0.13, 0.18, 0.25, 0.35, 0.5, 0.7, 1, 1.4, 2, 2.8, 4 };

        protected static readonly string[] cSymbLijntypen = new[]
                                                                {
                                                                    "——————————",
                                                                    "- - - - - ",
                                                                    "··········",
                                                                    "-·-·-·-·-·",
                                                                    "-··-··-··-",
                                                                    "eigen"
                                                                };

        protected static readonly int cWeerschijnStdPercentage = 0;
        protected static readonly int cMengKleurStdPercentage = 50;
        protected static readonly int cMetalnessStdPercentage = 0;
        protected static readonly string cLeegTekst = "<geen>";
        public static readonly Color cFouteInvoer = Color.FromArgb(255, 75, 0);

        /// <summary>
        /// mAantalRegelsStd is the minimum row count; mAantalRegels is the current count, raised by
        /// ZetOpmaakElement to the item count when that is larger.
        /// </summary>
        protected int mAantalRegelsStd = 4;
        protected int mAantalRegels = 4;
        /// <summary>
        /// Must be set by the subclass before loading and hold at least one label, since Laad
        /// starts from element 0. While it is null, Laad does nothing and mGeladen stays false, so
        /// the next ZetOpmaakElement tries the build again.
        /// </summary>
        protected System.Windows.Forms.Label[] mHeaderLabels;

        /// <summary>
        /// True while the base itself sets row values, so those programmatic changes do not raise
        /// WaardeGewijzigd.
        /// </summary>
        private bool mNegeerWaardeGewijzigd;
        /// <summary>
        /// Becomes true once the rows have been built at least once.
        /// </summary>
        private bool mGeladen;

        protected HeaderScopeControl hscSchaalbereiken;
        protected ToolTip ttTip;

        #region Laad- en Tekenfuncties

        public DhOpmaakElementControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public event WaardeGewijzigdDelegate WaardeGewijzigd;

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new DhOpmaakElementControlComponentResourceManager(typeof(DhOpmaakElementControl<T>), "DhOpmaakElementControl");
            this.hscSchaalbereiken = new BelnoNor.HeaderScopeControl();
            this.ttTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // hscSchaalbereiken
            // 
            this.hscSchaalbereiken.Dock = System.Windows.Forms.DockStyle.Right;
            this.hscSchaalbereiken.Font = new System.Drawing.Font("Arial", 8F);
            this.hscSchaalbereiken.HeaderColour = System.Drawing.Color.NavajoWhite;
            this.hscSchaalbereiken.Location = new System.Drawing.Point(49, 0);
            this.hscSchaalbereiken.Name = "hscSchaalbereiken";
            this.hscSchaalbereiken.Size = new System.Drawing.Size(270, 137);
            this.hscSchaalbereiken.TabIndex = 0;
            this.hscSchaalbereiken.SelectionChanged += new System.EventHandler(this.hscSchaalbereiken_SelectionChanged);
            // 
            // ttTip
            // 
            this.ttTip.AutoPopDelay = 5000;
            this.ttTip.InitialDelay = 250;
            this.ttTip.ReshowDelay = 100;
            // 
            // DhOpmaakElementControl
            // 
            this.Controls.Add(this.hscSchaalbereiken);
            this.Name = "DhOpmaakElementControl";
            this.Size = new System.Drawing.Size(300, 137);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Any change to the selected scope cells counts as an edit.
        /// </summary>
        private void hscSchaalbereiken_SelectionChanged(object sender, EventArgs e)
        {
            OnWaardeGewijzigd();
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Builds the rows on first load only; later rebuilds go through Herlaad.
            if (!mGeladen) Laad();
        }

        private void Laad()
        {
            if (mHeaderLabels == null)
                return;
            mGeladen = true;

            SuspendLayout();
            mNegeerWaardeGewijzigd = true;
            //
            // hscSchaalbereiken
            //
            var schaalStrings = new System.Collections.Specialized.StringCollection();
            // One header per possible scale index, from 0 to MaxAantal - 1.
            for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++) {
                schaalStrings.Add(DhGeSchaalSet.GeefSchaalNaam(i));
            }
            hscSchaalbereiken.Headers = schaalStrings;

            hscSchaalbereiken.RowCount = mAantalRegels;

            // Labels are chained from (1, 1) with a 1-pixel gap; widths 40 and 60 give lefts 1 and
            // 42 and rights 41 and 102.
            var links = mHeaderLabels[0];
            links.Left = 1;
            links.Top = 1;
            for (int i = 1; i < mHeaderLabels.Length; i++) {
                var veld = mHeaderLabels[i];
                veld.Left = links.Right + 1;
                veld.Top = links.Top;
                links = veld;
            }
            var rechts = mHeaderLabels[mHeaderLabels.Length - 1];
            // The scope grid starts at the last label's right edge, and the control's width ends
            // at the grid's right edge.
            hscSchaalbereiken.Left = rechts.Right;
            Width = hscSchaalbereiken.Right;
            hscSchaalbereiken.HeaderHeight = rechts.Height + 2;
            // Rows are 21 pixels high with 1 pixel between them. With 4 rows below a label bottom
            // of 20, the tops are 20, 42, 64 and 86, and the height becomes 108 + 2 = 110.
            int hoogte = 21;
            var top = rechts.Bottom;
            for (int regelnr = 0; regelnr < mAantalRegels; regelnr++) {
                VoegRegelToe(top, hoogte);
                top += hoogte + 1;
            }
            Height = top + 2;
            //
            // Tonen
            //
            HerstelBeginwaarden();
            mNegeerWaardeGewijzigd = false;
            ResumeLayout(false);
        }

        protected void Herlaad()
        {
            SuspendLayout();
            // Wis runs first so the subclass can remove the previous rows before Laad adds a new
            // set.
            Wis();
            Laad();
            ResumeLayout(false);
        }

        protected virtual void Wis()
        {
            // The base row hooks throw, so a subclass has to override Wis, VoegRegelToe,
            // HerstelBeginwaarden and VulWaarden before any rows can be built or filled.
            throw new NotImplementedException();
        }

        protected virtual void VoegRegelToe(int RegelTop, int RegelHoogte)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each Voeg helper places one control under the given header label, taking its left and
        /// width and the row's top and height. It wires the handler, adds the control to Controls
        /// and returns it to the subclass.
        /// </summary>
        protected System.Windows.Forms.Button VoegKnopToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                                                          EventHandler Geklikt, System.Windows.Forms.ContextMenuStrip Cm = null)
        {
            var button = new System.Windows.Forms.Button();
            button.Location =
                new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            button.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            button.Click += Geklikt.Invoke;
            button.Text = string.Empty;
            if (Cm != null) {
                button.ContextMenuStrip = Cm;
            }
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Reports only on focus loss, not on every keystroke.
        /// </summary>
        protected System.Windows.Forms.TextBox VoegTekstveldToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                                                         EventHandler FocusVerloren)
        {
            var textBox = new TextBox();
            textBox.Location =
                new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            textBox.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            textBox.LostFocus += FocusVerloren.Invoke;
            Controls.Add(textBox);
            return textBox;
        }

        protected RealBox VoegGetalveldToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                                                    RealBox.WaardeVeranderdEventHandler WaardeVeranderd)
        {
            var realBox = new RealBox();
            // Shows two decimals and marks values that have more hidden decimals.
            realBox.AantalDecimalen = 2;
            realBox.ToonVerborgenDecimalenSymbool = true;
            realBox.Location =
                new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            realBox.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            realBox.WaardeVeranderd += WaardeVeranderd.Invoke;
            Controls.Add(realBox);
            return realBox;
        }

        protected System.Windows.Forms.NumericUpDown VoegNudToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                                                         EventHandler TekstVeranderd, EventHandler FocusVerloren)
        {
            var nud = new System.Windows.Forms.NumericUpDown();
            nud.Location =
                new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            nud.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            // Limited to 0 through 100 in steps of 5; both text changes and focus loss are
            // reported.
            nud.Minimum = decimal.Zero;
            nud.Maximum = new decimal(100);
            nud.Increment = new decimal(5);
            nud.TextChanged += TekstVeranderd.Invoke;
            nud.LostFocus += FocusVerloren.Invoke;
            Controls.Add(nud);
            return nud;
        }

        protected System.Windows.Forms.CheckBox VoegVinkToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                                                     EventHandler WaardeVeranderd)
        {
            var checkBox = new System.Windows.Forms.CheckBox();
            checkBox.Location =
                    new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            checkBox.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            checkBox.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            checkBox.CheckedChanged += WaardeVeranderd.Invoke;
            Controls.Add(checkBox);
            return checkBox;
        }

        protected RealComboBox VoegGetallijstveldToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                                       RealComboBox.WaardeVeranderdEventHandler WaardeVeranderd)
        {
            var rcb = new RealComboBox();
            rcb.Location =
                new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            rcb.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            // DropDown style lets the user type a value, unlike the DropDownList style of
            // VoegTekstlijstveldToe, which only allows list items.
            rcb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            rcb.WaardeVeranderd += WaardeVeranderd.Invoke;
            Controls.Add(rcb);
            return rcb;
        }

        protected System.Windows.Forms.ComboBox VoegTekstlijstveldToe(int RegelTop, int RegelHoogte, System.Windows.Forms.Label HeaderLabel,
                               EventHandler SelectieVeranderd)
        {
            var rcb = new System.Windows.Forms.ComboBox();
            rcb.Location =
                new System.Drawing.Point(HeaderLabel.Left, RegelTop);
            rcb.Size = new System.Drawing.Size(HeaderLabel.Width, RegelHoogte);
            rcb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            rcb.SelectedIndexChanged += SelectieVeranderd.Invoke;
            Controls.Add(rcb);
            return rcb;
        }

        private void HerstelBeginwaarden()
        {
            SuspendLayout();
            // Clears the scope selection before each row is reset to its start values.
            hscSchaalbereiken.ClearSelected();
            for (int regelnr = 0; regelnr < mAantalRegels; regelnr++)
            {
                HerstelBeginwaarden(regelnr);
            }
            ResumeLayout(false);
        }

        protected virtual void HerstelBeginwaarden(int RegelNr)
        {
            throw new NotImplementedException();
        }

        private void VulWaarden(List<T> OpmaakElement)
        {
            // More items than rows is an error; ZetOpmaakElement avoids it by growing
            // mAantalRegels first.
            if (OpmaakElement.Count > mAantalRegels)
                throw new DhException("Meer items dan beschikbare regels.");

            SuspendLayout();
            mNegeerWaardeGewijzigd = true;
            // All rows are reset first, so rows beyond the list keep their start values; two items
            // in four rows fill rows 0 and 1 and reset 2 and 3.
            HerstelBeginwaarden();
            for (var i = 0; i < OpmaakElement.Count; i++)
            {
                VulWaarden(i, OpmaakElement[i]);
            }
            mNegeerWaardeGewijzigd = false;
            ResumeLayout();
        }

        protected virtual void VulWaarden(int RegelNr, T OpmaakElementItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A null item marks an unused row and is skipped, while the first invalid row aborts the
        /// read with null.
        /// </summary>
        private List<T> LeesWaarden(out bool Geldigheid)
        {
            var nieuwOpmaakElement = new List<T>();
            for (int regelnr = 0; regelnr < mAantalRegels; regelnr++)
            {
                bool geldig;
                var item = LeesWaarden(regelnr, out geldig);
                if (false == geldig)
                {
                    Geldigheid = false;
                    return null;
                }
                if (item != null)
                {
                    nieuwOpmaakElement.Add(item);
                }
            }
            Geldigheid = true;
            return nieuwOpmaakElement;
        }

        /// <summary>
        /// The base version reports invalid with no item, so without an override GeefOpmaakElement
        /// always fails.
        /// </summary>
        protected virtual T LeesWaarden(int RegelNr, out bool Geldigheid)
        {
            Geldigheid = false;
            return null;
        }

        internal void ZetOpmaakElement(List<T> OpmaakElement)
        {
            if (OpmaakElement == null)
                OpmaakElement = new List<T>();

            // Null is treated as an empty list, which still shows mAantalRegelsStd rows. With a
            // standard of 4, six items give 6 rows, and a later call with two items goes back to 4
            // rows and rebuilds again.
            int aantal = Math.Max(OpmaakElement.Count, mAantalRegelsStd);
            if (aantal != mAantalRegels || !mGeladen)
            {
                mAantalRegels = aantal;
                // Herlaad runs only when the count changes or the rows were never built (a page
                // not shown yet), since rebuilding recreates every row control.
                Herlaad();
            }

            VulWaarden(OpmaakElement);
        }

        internal List<T> GeefOpmaakElement(out bool Geldigheid)
        {
            var nieuwOpmaakElement = LeesWaarden(out Geldigheid);
            if (false == Geldigheid)
                return null;
            return nieuwOpmaakElement;
        }

        protected void OnWaardeGewijzigd()
        {
            // Raised only outside base fills and only when a handler is attached.
            if (false == mNegeerWaardeGewijzigd && null != WaardeGewijzigd)
            {
                WaardeGewijzigd.Invoke();
            }
        }

        #endregion

        #region Algemene Helper functies

        protected string NaarTekst(Color Kleur)
        {
            string kleurtekst = string.Format("RGBA({0}, {1}, {2}, {3})", Kleur.R, Kleur.G, Kleur.B, Kleur.A);
            if (Kleur.A < 255)
            {
                // Alpha 128 gives 100 - 50.196 = 49.804, rounded to 50, so the text ends in "50%
                // transparant"; fully opaque colours get no suffix.
                double ptrans = Math.Round(100 - Kleur.A * 100.0 / 255, 0, MidpointRounding.AwayFromZero);
                kleurtekst = string.Format("{0}   {1}% transparant", kleurtekst, ptrans);
            }
            return kleurtekst;
        }

        protected int[] LeesSchaalSet(DhGeSchaalSet SchaalSet)
        {
            // Returns the indices of the set entries in ascending order; a null set gives an empty
            // array. Entries set at 0 and 3 give [0, 3].
            var spec = new List<int>();
            if (null != SchaalSet)
            {
                for (int i = 0; i < SchaalSet.Count; i++)
                {
                    if (SchaalSet[i])
                        spec.Add(i);
                }
            }
            return spec.ToArray();
        }

        protected void VulSchaalSet(DhGeSchaalSet SchaalSet, int[] Indices)
        {
            // Clears every entry first, then sets the listed ones; indices outside 0 through
            // MaxAantal - 1 are skipped instead of throwing.
            for (int i = 0; i < SchaalSet.Count; i++)
            {
                SchaalSet[i] = false;
            }
            for (int i = 0; i < Indices.Length; i++)
            {
                int index = Indices[i];
                if (index < 0 || index >= DhGeSchaalSet.MaxAantal)
                    continue;
                SchaalSet[index] = true;
            }
        }

        #endregion
    }

    public class DhOpmaakElementControlComponentResourceManager : ComponentResourceManager
    {
        public DhOpmaakElementControlComponentResourceManager(Type type, string resourceName)
            : base(type)
        {
            // Replaces the base name that ComponentResourceManager derives from the type with
            // resourceName, so resources are looked up under that fixed name for any T.
            BaseNameField = resourceName;
        }
    }
}
