/*
 * Shows each possible product with the outcome of a silent license check, and lets the user act on
 * the selected rows. InitializeUC must be called first: it builds the columns, creates the shared
 * ClientLogic that ApplyMove_Click uses, and fills the list through ToonLicenties. Row selection
 * and row checkboxes are kept equal in both directions, and each change ends in UpdateUI, which
 * enables the request, trial and activation controls. Requesting and applying both end by calling
 * ToonLicenties, which rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DorlaLor.SoftwareLicenseService;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.ServiceModel;

namespace DorlaLor.Controls
{
	public partial class LicentiesOverzicht : UserControl
	{
		public LicentiesOverzicht()
		{
			InitializeComponent();
			// Each row shows a checkbox that is kept equal to its selection.
			Licenties.CheckBoxes = true;
		}

		/// <summary>
		/// Raw check results from the last ToonLicenties pass; the list is recreated on each pass
		/// and handed to LicenseReminder when non-empty.
		/// </summary>
		private List<string[]> LicenceCheckResults { get; set; }

		/// <summary>
		/// Set only in InitializeUC; ApplyMove_Click reads its BackOfficeApproved and calls
		/// EnableOrDisableLicense on it.
		/// </summary>
		ClientLogic cl;
		public void InitializeUC()
		{
			Cursor.Current = Cursors.WaitCursor;
            InitLV();
            cl = new ClientLogic("BCB", false);
            // A non-empty WSMessage is written to the parent's Text, so the control must already
            // have a parent here.
            if (!string.IsNullOrEmpty(cl.WSMessage)) 
                this.Parent.Text = cl.WSMessage;
			ToonLicenties();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Pending selection action, set by the context menu or by ToonLicenties, and reset to
		/// Niets once HandleSelectieContextMenu has applied it.
		/// </summary>
		private Actie cMenuActie = Actie.Niets;
		/// <summary>
		/// Matches on the designer item names; an unmatched name leaves Niets, and the handler then
		/// only syncs checkboxes and calls UpdateUI.
		/// </summary>
		private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem.Name == "selecteerAllesToolStripMenuItem") { cMenuActie = Actie.SelecteerAlles; }
			if (e.ClickedItem.Name == "deselecteerAllesToolStripMenuItem") { cMenuActie = Actie.DeselecteerAlles; }
			if (e.ClickedItem.Name == "inverteerSelectieToolStripMenuItem") { cMenuActie = Actie.InverteerSelectie; }
			if (e.ClickedItem.Name == "selecteerAlleActieveLicentiesToolStripMenuItem") { cMenuActie = Actie.SelecteerAllesActief; }
			if (e.ClickedItem.Name == "selecteerAlleInactieveLicentiesToolStripMenuItem") { cMenuActie = Actie.SelecteerAllesInActief; }
			HandleSelectieContextMenu();
		}

		private void HandleSelectieContextMenu()
		{
			foreach (ListViewItem Item in Licenties.Items)
			{
				CheckLicense lic = Item.Tag as CheckLicense;
				switch (cMenuActie)
				{
					case Actie.SelecteerAlles:
						Item.Selected = true;
						break;
					case Actie.DeselecteerAlles:
						Item.Selected = false;
						break;
					case Actie.InverteerSelectie:
						Item.Selected = !Item.Selected;
						break;
					case Actie.SelecteerAllesActief:
						// Rows without a CheckLicense tag keep their current selection for the
						// active and inactive actions.
						if (lic != null) { Item.Selected = !lic.Deactivated; }
						break;
					case Actie.SelecteerAllesInActief:
						if (lic != null) { Item.Selected = lic.Deactivated; }
						break;
				}
				// Copies the new selection into the checkbox so both stay equal.
				Item.Checked = Item.Selected;
			}
			cMenuActie = Actie.Niets;
			UpdateUI();
		}

        /// <summary>
        /// Rebuilds the list: one row per product from GetPossibleProducts, whose value is the
        /// shown name and whose key is checked. It then shows a reminder if any results exist, and
        /// preselects whichever group is larger.
        /// </summary>
        private void ToonLicenties()
        {
            string naam = StorageHelper.LoadData(StorageSetting.li, "");
            naam = StorageHelper.LoadData(StorageSetting.li, "");
            if (!string.IsNullOrEmpty(naam))
                LicentieOverzichtGroep.Text = "Licenties van " + naam;
            Dictionary<string, string> PP = StorageHelper.GetPossibleProducts();
            Licenties.Items.Clear();
            int actieve = 0, inactieve = 0;
            LicenceCheckResults = new List<string[]>();
            foreach (var PPP in PP)
            {
                ListViewItem Licentie = new ListViewItem();
                Licentie.Text = PPP.Value;
                ListViewItem.ListViewSubItem ValidUntil = new ListViewItem.ListViewSubItem();
                // This local shadows the cl field; each row keeps its own CheckLicense in Tag.
                CheckLicense cl = new CheckLicense();
                string message;
                bool SuspendedByBackoffice;
                cl.LicenseCheckSilent(PPP.Key, false, out message, out SuspendedByBackoffice, silent: true, resetantiseed: true);
                if (cl.LicenceCheckResult != null)
                {
                    LicenceCheckResults.Add(cl.LicenceCheckResult);
                }
                Licentie.Tag = cl;
                // Case-insensitive substring match; such rows get cGeenLicentie in column 1 and no
                // grace column, and UpdateUI and VraagTrialAan recognize them by that exact text.
                if (message.ToLower().Contains("geen geldige licentie"))
                {
                    message = cGeenLicentie;
                    ValidUntil.Text = message;
                    Licentie.SubItems.Add(ValidUntil);
                }
                else
                {
                    DateTime EndDate = cl.ValidUntil;
                    // DateTime.MinValue means no end date, so the check message is shown instead;
                    // a deactivated license overwrites either text.
                    ValidUntil.Text = EndDate == DateTime.MinValue ? message : EndDate.ToShortDateString();
                    if (cl.Deactivated) // licentie is inactief
                    {
                        inactieve++;
                        ValidUntil.Text = "Gedeactiveerd voor deze computer, u kunt zelf activeren";
                    }
                    else
                        actieve++;
                    Licentie.SubItems.Add(ValidUntil);
                    ListViewItem.ListViewSubItem GraceTime = new ListViewItem.ListViewSubItem();
                    Licentie.SubItems.Add(GraceTime);
                    // The offline date is shown only while it lies in the future, otherwise the
                    // cell stays empty.
                    GraceTime.Text = (cl.GraceTimeExpirationDate > DateTime.Now) ? cl.GraceTimeExpirationDate.ToShortDateString() : null;
                }
                Licenties.View = View.Details;
                Licenties.Items.Add(Licentie);
            }
            if (LicenceCheckResults != null)
                if (LicenceCheckResults.Count > 0)
                {
                    LicenseReminder lr = new LicenseReminder(LicenceCheckResults, naam);
                    // Modal, so the refresh waits until the dialog closes; this happens on each
                    // rebuild.
                    lr.ShowDialog();
                }
            // Example: 3 active and 1 inactive selects all active rows; 2 and 2 preselects
            // nothing. Rows without a license count in neither group.
            if (actieve > inactieve) { cMenuActie = Actie.SelecteerAllesActief; }
			if(actieve < inactieve) { cMenuActie =Actie.SelecteerAllesInActief; }
			if (actieve != inactieve) { HandleSelectieContextMenu(); }				
			UpdateUI();
		}

		private void InitLV()
		{
			// Columns are added only while none exist, so repeated initialization does not
			// duplicate them.
			if (Licenties.Columns.Count == 0)
			{
				Licenties.FullRowSelect = true;
				Licenties.Columns.Add("Product");
				Licenties.Columns.Add("Licentie geldig tot");
				Licenties.Columns.Add("Offline beschikbaar tot");
				Licenties.Columns[0].Width = 300;
				Licenties.Columns[1].Width = 300;
				Licenties.Columns[2].Width = 135;
				
			}
		}
		
		private void Licenties_SelectedIndexChanged(object sender, EventArgs e)
		{
			foreach (ListViewItem Item in Licenties.Items)
			{
				Item.Checked = Item.Selected;
			}
			UpdateUI();
		}
         
        const string cGeenLicentie = "Geen geldige licentie aanwezig";

		/// <summary>
		/// Recomputes button states from the selected rows. Aanvragen and TrailButton take
		/// BackOfficeApproved from the last selected row without a license. A null
		/// PositiveValidation counts as false.
		/// </summary>
		private void UpdateUI()
		{
			Aanvragen.Enabled = false;
			TrailButton.Enabled = false;
			bool ReActivateEnabled = false;
			bool DeActivateEnabled = false;
			foreach (ListViewItem Item in Licenties.SelectedItems)
			{
				CheckLicense lic = Item.Tag as CheckLicense;
				if (lic != null) 
				{
					bool PosValid = (lic.PositiveValidation ?? false) ;
					if (!DeActivateEnabled) { DeActivateEnabled = ((!lic.Deactivated) && PosValid); }
					if (!ReActivateEnabled) { ReActivateEnabled = lic.Deactivated; }					
					if (Item.SubItems[1].Text == cGeenLicentie)
					{
						Aanvragen.Enabled = lic.BackOfficeApproved;
						TrailButton.Enabled = lic.BackOfficeApproved;
					}
				}
			}
			// Example: selecting one validated active row and one deactivated row sets both flags,
			// so both radio buttons end disabled and unchecked, and ApplyMove stays off.
			ReActivate.Enabled = ReActivate.Checked = ReActivateEnabled && !DeActivateEnabled;
			DeActivate.Enabled = DeActivate.Checked =  DeActivateEnabled && !ReActivateEnabled;
			ApplyMove.Enabled = ReActivate.Checked || DeActivate.Checked;
            Licenties.Focus();
		}

		private void Aanvragen_Click(object sender, EventArgs e)
		{
			VraagTrialAan();
		}

		private void TrailButton_Click(object sender, EventArgs e)
		{
			VraagTrialAan();
		}

		/// <summary>
		/// Both buttons lead here. Each selected row without a license gets its own non-silent
		/// ClientLogic for its product and calls CreateLicenseRequest(true), then the list is
		/// rebuilt.
		/// </summary>
		private void VraagTrialAan()
		{
			Cursor.Current = Cursors.WaitCursor;
			foreach (ListViewItem Item in Licenties.SelectedItems)
			{
				if (Item.SubItems[1].Text == cGeenLicentie)
				{
					CheckLicense lic = Item.Tag as CheckLicense;
					Aanvragen.Enabled = true;
					ClientLogic cl = new ClientLogic(lic.Product, silent:false);
                    cl.CreateLicenseRequest(true);
				}
			}
			ToonLicenties();
			Cursor.Current = Cursors.Default;
		}

		private void ApplyMove_Click(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
            // The whole control is disabled while the service calls run, then re-enabled before
            // the rebuild.
            Enabled = false;
			foreach (ListViewItem Item in Licenties.SelectedItems)
			{
				CheckLicense lic = Item.Tag as CheckLicense;
				Aanvragen.Enabled = true;
                if (cl.BackOfficeApproved)
                {
                    string message;
                    bool DisableSucces;
                    // DeActivate.Checked true disables the license for this PC, and false enables
                    // it; nothing is sent unless the shared client is BackOfficeApproved.
                    cl.EnableOrDisableLicense(lic.Product, DeActivate.Checked, out message, out DisableSucces);
                }
			}
            Enabled = true;
			ToonLicenties();
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// gebeurt als een checkbox over aangeklikt wordt.
		/// </summary>
		private void Licenties_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Mirrors the checkbox into the selection, which in turn triggers
			// Licenties_SelectedIndexChanged and UpdateUI.
			e.Item.Selected = e.Item.Checked;
		}

	}
}
