using System;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace SelriVo
{
    public partial class BatchConverterForm : Form
    {
        private bool mConverting;
        private BatchConverter mConverter=null;
        
        /// <summary>
        /// Must be assigned before any start button is clicked, since every handler dereferences
        /// mConverter.
        /// </summary>
        public BatchConverter Converter
        {
            set
            {
                mConverter = value;
            }
        }

        public BatchConverterForm()
        {
            // Makes "Toevoegen/updaten" the default choice for the parameter button.
            InitializeComponent();

            // Pre-select
            rbSegPrecToevoegen.Select();
        }

        private void BatchConverterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel the close event if we are converting.  We don't want to
            // shut down while we're in the middle of converting!
            if (mConverting)
            {
                // Cancelling also covers the title-bar close, which btnClose_Click does not guard.
                e.Cancel = true;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (!mConverting)
            {
                // Hide instead of Close keeps the form and its converter reusable. The button's
                // DialogResult.Cancel still routes Escape here through CancelButton.
                Hide();
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                txtPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

              
        private void btnBrowse2_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                txtFamiliesPath.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            // Set the busy flag before anything else so closing is refused. All start buttons and
            // inputs are disabled so only one job, and one set of handlers, exists at a time.
            mConverting = true;
            btnConvert.Enabled = false;
            btnVisibility.Enabled = false;
            btnChkMaterial.Enabled = false;
            txtPath.Enabled = false;
            txtFamiliesPath.Enabled = false;
            txtSegPrec.Enabled = false;
            btnSegPrecOk.Enabled = false;
            
            // We're going to subscribe to the converter's events, so that we can
            // receive progress/completion updates and update the UI/display a
            // messagebox or whatever the heck we want to do.
            mConverter.VoortgangUpdate += new BatchConverter.VoortgangUpdateEventHandler(mConverter_VoortgangUpdate);
            mConverter.ConversieKlaar += new BatchConverter.ConversieKlaarEventHandler(mConverter_ConversieKlaar);

            // Fire and forget
            mConverter.Convert(txtPath.Text, txtFamiliesPath.Text);
        }

        /// <summary>
        /// Called when the converter is done converting.  We'll unsubscribe from
        /// the converter, and re-enable the UI.
        /// </summary>
        /// <param name="sender">The converter</param>
        /// <param name="e">Event arguments</param>
        private void mConverter_ConversieKlaar(object sender, BatchConverter.ConversieKlaarEventArgs e)
        {
            // unsubscribe from the events
            mConverter.VoortgangUpdate -= new BatchConverter.VoortgangUpdateEventHandler(mConverter_VoortgangUpdate);
            // A new delegate instance still removes the earlier subscription because delegates
            // compare equal on target and method. Every start path subscribes exactly once, so
            // this removal must stay paired with it or later runs get duplicate callbacks.
            mConverter.ConversieKlaar -= new BatchConverter.ConversieKlaarEventHandler(mConverter_ConversieKlaar);

            // These calls to update the UI need to be marshalled, because
            // the convert is happening on a wholesale different thread, and
            // WinForms controls are not thread-safe.
            MethodInvoker methodInvoker = delegate
            {
                mConverting = false;
                btnConvert.Enabled = true;
                btnVisibility.Enabled = true;
                btnChkMaterial.Enabled = true;
                txtPath.Enabled = true;
                txtFamiliesPath.Enabled = true;
                txtSegPrec.Enabled = true;
                btnSegPrecOk.Enabled = true;
                // Reset so the next job starts from an empty bar.
                progressBar1.Value = 0;
            };
            // Invoke is synchronous, so the raising thread waits until the UI is unlocked.
            // mConverting stays true until then, which keeps FormClosing cancelling the close.
            progressBar1.Invoke(methodInvoker);

            // Now show the message that we got
            TaskDialog taskDialog = new TaskDialog("Melding");
            taskDialog.MainContent = e.Melding;
            taskDialog.Show();
        }

        private void mConverter_VoortgangUpdate(object sender, BatchConverter.VoortgangUpdateEventArgs e)
        {
            // This progress update needs to be marshalled, because
            // the update is coming from a wholesale different thread, and
            // WinForms controls are not thread-safe.
            MethodInvoker methodInvoker = delegate { progressBar1.Value = e.HuidigeVoortgang; };
            // Invoke blocks the sender per update. HuidigeVoortgang must stay within the bar's
            // range (default 0 to 100), or setting Value throws.
            progressBar1.Invoke(methodInvoker);
        }

        private void btnVisibility_Click(object sender, EventArgs e)
        {
            mConverting = true;
            btnConvert.Enabled = false;
            btnVisibility.Enabled = false;
            btnChkMaterial.Enabled = false;
            txtPath.Enabled = false;
            txtFamiliesPath.Enabled = false;
            txtSegPrec.Enabled = false;
            btnSegPrecOk.Enabled = false;
            // We're going to subscribe to the converter's events, so that we can
            // receive progress/completion updates and update the UI/display a
            // messagebox or whatever the heck we want to do.
            mConverter.VoortgangUpdate += new BatchConverter.VoortgangUpdateEventHandler(mConverter_VoortgangUpdate);
            mConverter.ConversieKlaar += new BatchConverter.ConversieKlaarEventHandler(mConverter_ConversieKlaar);

            // Fire and forget
            mConverter.ZetVisibility(txtPath.Text, txtFamiliesPath.Text, cbCoarse.Checked, cbMedium.Checked, cbFine.Checked, cbPlanRCP.Checked, cbFrontBack.Checked, cbLeftRight.Checked, cbCut.Checked);
        }

        /// <summary>
        /// This check only reads the input path; the output path is not passed.
        /// </summary>
        private void btnChkMaterial_Click(object sender, EventArgs e)
        {
            mConverting = true;
            btnConvert.Enabled = false;
            btnVisibility.Enabled = false;
            btnChkMaterial.Enabled = false;
            txtPath.Enabled = false;
            txtFamiliesPath.Enabled = false;
            txtSegPrec.Enabled = false;
            btnSegPrecOk.Enabled = false;

            // We're going to subscribe to the converter's events, so that we can
            // receive progress/completion updates and update the UI/display a
            // messagebox or whatever the heck we want to do.
            mConverter.VoortgangUpdate += new BatchConverter.VoortgangUpdateEventHandler(mConverter_VoortgangUpdate);
            mConverter.ConversieKlaar += new BatchConverter.ConversieKlaarEventHandler(mConverter_ConversieKlaar);

            // Fire and forget
            mConverter.CheckFamilies(txtPath.Text, cbMateriaal.Checked, cbProfilefamily.Checked, cbGroups.Checked);
        }

        /// <summary>
        /// TryParse and the later double.Parse both use the current culture, so they accept the
        /// same text. Empty text fails and turns the box OrangeRed.
        /// </summary>
        private void txtSegPrec_TextChanged(object sender, EventArgs e)
        {
            double dPrec;

            // Check of tekst een getal is
            if (!double.TryParse(txtSegPrec.Text, out dPrec))
            {
                txtSegPrec.BackColor = System.Drawing.Color.OrangeRed;
            }
            else
            {
                txtSegPrec.BackColor = System.Drawing.Color.White;
            }

        }

        /// <summary>
        /// The back colour doubles as the validity flag. The designer starts it at
        /// SystemColors.Window (named "Window"), and txtSegPrec_TextChanged only ever sets White or
        /// OrangeRed, so any other colour assigned to this box would block the button.
        /// </summary>
        private void btnSegPrecOk_Click(object sender, EventArgs e)
        {
            // Check of waarde in precisie-veld ok is
            if (txtSegPrec.BackColor.Name!="Window" && txtSegPrec.BackColor.Name != "White")
                return;

            mConverting = true;
            btnConvert.Enabled = false;
            btnVisibility.Enabled = false;
            btnChkMaterial.Enabled = false;
            txtPath.Enabled = false;
            txtFamiliesPath.Enabled = false;
            txtSegPrec.Enabled = false;
            btnSegPrecOk.Enabled = false;
            mConverter.VoortgangUpdate += new BatchConverter.VoortgangUpdateEventHandler(mConverter_VoortgangUpdate);
            mConverter.ConversieKlaar += new BatchConverter.ConversieKlaarEventHandler(mConverter_ConversieKlaar);

            // Zet parameter
            if (rbSegPrecToevoegen.Checked)
            {
                // Fire and forget
                mConverter.ZetSegPrecParam(txtPath.Text, double.Parse(txtSegPrec.Text));
            }
            else if (rbSegPrecVerwijderen.Checked)
            {
                // Fire and forget
                mConverter.VerwijderSegPrecParam(txtPath.Text);
            }
        }

        
    }
}
