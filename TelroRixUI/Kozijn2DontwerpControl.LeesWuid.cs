/*
 * Part of the Kozijn2Dontwerp control: it sets the border of a toggled vulDeur radio button and
 * re-runs the filling-tree handler, reads pasted WUID text from a modal dialog into the current
 * session's model and restarts the session on the result, and releases designer components on
 * disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelroRix;
using DhObject;

namespace TelroRixUI
{
    public partial class Kozijn2DontwerpControl : UserControl
    {
        /// <summary>
        /// Should be called when a radiobutton has changed state
        /// </summary>
        private void vulDeur_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = sender as RadioButton;
            Color col = Color.LightGray;
            int i = 1;

            // A checked button gets an orange border two pixels wide, switches to tabDeur and
            // refreshes the tree selection. An unchecked button gets light gray at width 1.
            if (button.Checked)
            {
                col = Color.FromArgb(255, 128, 0);
                i = 2;
                tabVullingen.SelectedTab = tabDeur;
                // The shared AfterSelect handler is re-run only when the first root node has
                // children.
                if (tree_vulDeur.Nodes.Count > 0 && tree_vulDeur.Nodes[0].Nodes.Count > 0)
                {
                    this.tree_vullingen_AfterSelect(tree_vulDeur, new TreeViewEventArgs(tree_vulDeur.SelectedNode));
                }
            }
            button.FlatAppearance.BorderColor = col;
            button.FlatAppearance.BorderSize = i;
        }

        private void leesWUIDMenuItem_Click(object sender, EventArgs e)
        {
            using (FormLeesWuid formPass = new FormLeesWuid())
            {
                formPass.Owner = this.ParentForm;
                formPass.Text = "Lees WUID";
                formPass.Info = "Plak de wuid text in het editveld";
                DialogResult result = formPass.ShowDialog();
                if (result == DialogResult.OK)
                {
                    var sessie = DhKozijnSessieFactory.Huidig();
                    var wuid = formPass.Wuid;
                    DhInstantie post = null;
                    try
                    {
                        // The instance built from the WUID text comes back through post. When post
                        // is null, the session and Segment stay unchanged.
                        sessie.KozijnModel.VoegWuidStringToe(wuid, out post);
                        if (post != null)
                        {
                            // Segment is read from the session's Kozijn only after StartSessie,
                            // then Afhandelenwijziging runs.
                            sessie.StartSessie(post, false, null);
                            this.Segment = sessie.Kozijn.ActiefSegment;
                            this.Afhandelenwijziging();
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from adding the WUID or starting the session becomes a
                        // Fout error in sessie.Errors instead of propagating.
                        sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Lees Wuid", "Geen geldige WUID"));
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not from the finalizer
            // path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
