/*
 * Collects the kozijnstaat settings in a dialog built on BasisDialoog. The caller fills the phase
 * and tag lists through the write-only list properties, may preset the selections, and reads the
 * chosen values back through the getters after the dialog closes. ZetOK recomputes whether OK is
 * enabled, from mGenereerBeschikbaar and the two phase boxes, whenever either phase selection
 * changes or btnGenereerKozijnstaatBeschikbaar is called.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RevitDBBImport;

namespace LanlaVo.Kozijnen.UI
{
    /// <summary>
    /// Instellingen van de kozijnstaat: de projectfase en de fase van de staat, de labels voor deuren en ramen, de marges
    /// (m) tussen de kozijnen, de views voor labels, type- of instantieparameters (1, 2) en de sorteervolgorde.
    /// OK kan pas als beide fasen gekozen zijn.
    /// </summary>
    public class frmKozijnstaat : BasisDialoog
    {
        private readonly ComboBox cbFase = Keuzelijst(), cbFaseStaat = Keuzelijst(), cbDeurTag = Keuzelijst(), cbRaamTag = Keuzelijst();
        private readonly ComboBox cbViewLabels = Keuzelijst("< Geen >", "Aanzichten", "Plattegronden");
        private readonly ComboBox cbParameters = Keuzelijst("Typeparameters", "Instantieparameters");
        private readonly ComboBox cbVolgorde = Keuzelijst("< Geen >", "Model", "Buiten - Binnen", "Vensters - Deuren", "Buiten - Binnen - Vensters - Deuren",
            "Model - Merk", "Model - Merk - Buiten - Binnen - Vensters - Deuren");
        private readonly TextBox tbMargeX = new TextBox { Text = "1" }, tbMargeY = new TextBox { Text = "1" };
        /// <summary>
        /// Starts true, so the OK button does not depend on the phase choices until
        /// btnGenereerKozijnstaatBeschikbaar(false) is called.
        /// </summary>
        private bool mGenereerBeschikbaar = true;

        public frmKozijnstaat() : base("Kozijnstaat")
        {
            Height = 560;
            Veld(cbFase, "Projectfase");
            Veld(cbFaseStaat, "Fase kozijnstaat");
            Veld(cbDeurTag, "Label deuren");
            Veld(cbRaamTag, "Label ramen");
            Veld(tbMargeX, "Marge tussen de kozijnen (m)");
            Veld(tbMargeY, "Marge tot de labels (m)");
            Veld(cbViewLabels, "Labels in");
            Veld(cbParameters, "Parameters");
            Veld(cbVolgorde, "Sorteervolgorde");
            // The chained assignment selects the first item of all three fixed lists: no label
            // view, type parameters and no sort order.
            cbViewLabels.SelectedIndex = cbParameters.SelectedIndex = cbVolgorde.SelectedIndex = 0;
            cbFase.SelectedIndexChanged += (s, e) => ZetOK();
            cbFaseStaat.SelectedIndexChanged += (s, e) => ZetOK();
        }

        private static ComboBox Keuzelijst(params string[] items)
        {
            // DropDownList limits each box to its listed items, so the getters return either one
            // of them or null when nothing is selected.
            var cb = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 360 };
            cb.Items.AddRange(items);
            return cb;
        }

        private static void Vul(ComboBox cb, List<string> items)
        {
            // Clearing drops any current selection, so selections must be set again after a list
            // is refilled; a null list leaves the box empty.
            cb.Items.Clear();
            cb.Items.AddRange((items ?? new List<string>()).ToArray());
        }

        /// <summary>
        /// OK is enabled while mGenereerBeschikbaar is true. Once it is false, both cbFase and
        /// cbFaseStaat need a selection; for example, a chosen project phase alone leaves OK
        /// disabled.
        /// </summary>
        private void ZetOK()
        {
            ((Button)AcceptButton).Enabled = mGenereerBeschikbaar || (cbFase.SelectedIndex >= 0 && cbFaseStaat.SelectedIndex >= 0);
        }

        /// <summary>
        /// Both phase boxes get the same list, so the staat phase is chosen from the project
        /// phases.
        /// </summary>
        public List<string> ProjectFases { set { Vul(cbFase, value); Vul(cbFaseStaat, value); } }
        public string SelectedProjectFase { get => cbFase.SelectedItem as string; set => cbFase.SelectedItem = value; }
        public string SelectedProjectFaseKozijnstaat { get => cbFaseStaat.SelectedItem as string; set => cbFaseStaat.SelectedItem = value; }
        public bool RenvooiFaseBeschikbaar { get; set; }
        public List<string> ListDoorTags { set => Vul(cbDeurTag, value); }
        public List<string> ListWindowTags { set => Vul(cbRaamTag, value); }
        public string SelectedDoorTag { get => cbDeurTag.SelectedItem as string; set => cbDeurTag.SelectedItem = value; }
        public string SelectedWindowTag { get => cbRaamTag.SelectedItem as string; set => cbRaamTag.SelectedItem = value; }
        public double MargeXPos => Getal(tbMargeX, 1);
        public double MargeYPos => Getal(tbMargeY, 1);
        public string SelectedViewMetLabels => cbViewLabels.SelectedItem as string;
        /// <summary>
        /// The index plus one: Typeparameters gives 1, Instantieparameters gives 2, and no
        /// selection would give 0.
        /// </summary>
        public int SelectedInstantieParameters => cbParameters.SelectedIndex + 1;
        public string SelectedSorteerVolgorde => cbVolgorde.SelectedItem as string;

        public void btnGenereerKozijnstaatBeschikbaar(bool beschikbaar)
        {
            mGenereerBeschikbaar = beschikbaar;
            ZetOK();
        }

        /// <summary> Zet de cursor in de fasekeuze, waar de gebruiker nog iets moet kiezen. </summary>
        public void ToonInstellingen(bool toon)
        {
            if (toon)
            {
                // Focus goes to the project phase while it is unset, and otherwise to the staat
                // phase, even when that one is already chosen.
                ActiveControl = cbFase.SelectedIndex < 0 ? cbFase : cbFaseStaat;
            }
        }
    }
}
