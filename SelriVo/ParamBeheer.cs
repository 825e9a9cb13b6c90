using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SelriVo
{
    /// <summary>
    /// Parameterbeheer van de actieve familie: de familieparameters als ParamData in een tabel, waarin
    /// naam, instantie/type en formule gewijzigd worden; OK voert de wijzigingen in één transactie door.
    /// </summary>
    public class ParamBeheer : Form
    {
        private readonly Document mDoc;
        private readonly List<FamilyParameter> mParameters;
        /// <summary>
        /// Parameters[i] describes mParameters[i], and VoerDoor pairs them by index, so neither
        /// list may be reordered.
        /// </summary>
        public List<ParamData> Parameters { get; }
        /// <summary>
        /// With AllowUserToAddRows false, the grid cannot append entries to Parameters and break
        /// the index pairing.
        /// </summary>
        private readonly DataGridView dgParameters = new DataGridView { Name = "dgParameters", Dock = DockStyle.Fill, AllowUserToAddRows = false };
        private readonly Button btOk = new Button { Name = "btOk", Text = "OK", Dock = DockStyle.Bottom };

        public ParamBeheer(UIApplication uiapp)
        {
            mDoc = uiapp.ActiveUIDocument.Document;
            Text = "Parameters wijzigen";
            // A project document gives an empty list, and VoerDoor's loop then never touches the
            // FamilyManager.
            mParameters = mDoc.IsFamilyDocument ? mDoc.FamilyManager.GetParameters().ToList() : new List<FamilyParameter>();
            Parameters = mParameters.Select(p => new ParamData
            {
                Naam = p.Definition.Name,
                IsInstance = p.IsInstance,
                Formule = p.Formula,
                IsDeterminedByFormula = p.IsDeterminedByFormula,
                IsSharedParameter = p.IsShared,
                IsReadOnly = p.IsReadOnly,
                StorageType = p.StorageType,
                Id = p.Id,
                AssociatedParameters = p.AssociatedParameters
            }).ToList();
            dgParameters.AutoGenerateColumns = false;
            dgParameters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Naam", HeaderText = "Naam" });
            dgParameters.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "IsInstance", HeaderText = "Instantie" });
            dgParameters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Formule", HeaderText = "Formule" });
            // The grid binds the ParamData objects themselves, so edits land in Parameters without
            // being copied back.
            dgParameters.DataSource = Parameters;
            Controls.Add(dgParameters);
            Controls.Add(btOk);
            btOk.Click += btOk_Click;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // None keeps the dialog open after a rolled-back failure, so the user can correct the
            // values and press OK again.
            DialogResult = VoerDoor() ? DialogResult.OK : DialogResult.None;
        }

        /// <summary>
        /// Voert de gewijzigde namen, soorten en formules door; een fout draait alles terug en wordt gemeld.
        /// </summary>
        public bool VoerDoor()
        {
            FamilyManager fm = mDoc.FamilyManager;
            using (Transaction t = new Transaction(mDoc, "Parameters wijzigen"))
            {
                t.Start();
                try
                {
                    for (int i = 0; i < mParameters.Count; i++)
                    {
                        FamilyParameter p = mParameters[i];
                        ParamData d = Parameters[i];
                        // Each step runs only where the edited value differs from the parameter's
                        // current one, so untouched rows change nothing.
                        if (d.Naam != p.Definition.Name) fm.RenameParameter(p, d.Naam);
                        if (d.IsInstance != p.IsInstance)
                        {
                            if (d.IsInstance) fm.MakeInstance(p); else fm.MakeType(p);
                        }
                        // Null and "" both count as no formula. An emptied cell passes null, which
                        // removes the formula.
                        if ((d.Formule ?? "") != (p.Formula ?? "")) fm.SetFormula(p, string.IsNullOrEmpty(d.Formule) ? null : d.Formule);
                    }
                    t.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // This also undoes the changes of earlier rows. The edits remain in
                    // Parameters, so a retry applies all of them again.
                    t.RollBack();
                    TaskDialog.Show("Fout", ex.Message);
                    return false;
                }
            }
        }
    }
}
