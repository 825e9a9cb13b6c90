/*
 * Each selection change copies the chosen item's record into Merk, WUID, Sjabloon, Serie and
 * Binnenkozijn. Each action button sets its own flag, records the sync choice and sets
 * DialogResult to OK, so the caller reads the flags and properties afterwards. SelectieKozijnMerk
 * and ShowSyncProject are only read when the form is shown, so callers set them between
 * construction and showing. With Annuleren or Escape every action flag stays false.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DhRevitDBBCommon.Family.UI
{
    /// <summary>
    /// Het overzicht van de kozijnen van het project (met hun voorbeeld): het gekozen kozijn kan als nieuw merk geplaatst,
    /// vervangen (merk blijft), gewijzigd of verwijderd worden, of er wordt een kozijnstaat gemaakt. Het gekozen item
    /// geeft Merk, WUID en Sjabloon; zonder keuze blijft het voorgestelde merk staan.
    /// </summary>
    public class DhRvKozijnOverzicht : Form
    {
        /// <summary>
        /// MultiSelect is off, so NeemKeuzeOver only needs SelectedItems[0].
        /// </summary>
        readonly ListView mLijst = new ListView { Dock = DockStyle.Fill, View = View.LargeIcon, MultiSelect = false };
        readonly CheckBox mSync = new CheckBox { Text = "Synchroniseren met het centrale model", AutoSize = true, Dock = DockStyle.Bottom };
        readonly DhKozijnListViewRecord mVorige;

        public DhRvKozijnOverzicht(List<ListViewItem> items, ImageList afbeeldingen, DhKozijnListViewRecord vorigKozijn, bool elementWasGekozen)
        {
            Text = "Kozijnen";
            Width = 640;
            Height = 480;
            mVorige = vorigKozijn;
            mLijst.LargeImageList = afbeeldingen;
            mLijst.Items.AddRange(items.ToArray());
            // This also fires for the selection made in Shown, which fills the properties from the
            // preselected item.
            mLijst.SelectedIndexChanged += (s, e) => NeemKeuzeOver();
            var knoppen = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            Knop(knoppen, "Plaats nieuw", () => PlaatsNieuwKozijnMerk = true);
            Knop(knoppen, "Vervang", () => VervangMetBehoudVanKozijnMerk = true);
            Knop(knoppen, "Wijzig", () => WijzigKozijnMerk = true);
            Knop(knoppen, "Verwijder", () => VerwijderKozijnMerk = true);
            Knop(knoppen, "Kozijnstaat", () => MaakSOLRADEXKozijnstaat = true);
            var annuleren = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel };
            knoppen.Controls.Add(annuleren);
            CancelButton = annuleren;
            // Docking runs in reverse order of adding, so the Fill list, added first, gets the
            // space left over by the two bottom bars.
            Controls.Add(mLijst);
            Controls.Add(mSync);
            Controls.Add(knoppen);
            Shown += (s, e) =>
            {
                mSync.Visible = ShowSyncProject;
                // The item is matched on its record's Code. With no match nothing is selected and
                // Merk keeps the value the caller set.
                var gekozen = mLijst.Items.Cast<ListViewItem>().FirstOrDefault(i => (i.Tag as DhKozijnListViewRecord)?.Code == SelectieKozijnMerk);
                if (gekozen != null) gekozen.Selected = true;
            };
        }

        void Knop(FlowLayoutPanel paneel, string tekst, System.Action actie)
        {
            var knop = new Button { Text = tekst, AutoSize = true };
            // The action runs first, then SyncProject is set. A hidden checkbox gives false even
            // when it is checked.
            knop.Click += (s, e) => { actie(); SyncProject = mSync.Visible && mSync.Checked; DialogResult = DialogResult.OK; };
            paneel.Controls.Add(knop);
        }

        void NeemKeuzeOver()
        {
            // When the selection moves, the event can fire while nothing is selected. This guard
            // then keeps the values of the previous choice.
            if (!(mLijst.SelectedItems.Count > 0 && mLijst.SelectedItems[0].Tag is DhKozijnListViewRecord r))
                return;
            Merk = r.Code;
            WUID = r.WUID;
            Sjabloon = r.Sjabloon;
            Serie = r.Serie;
            Binnenkozijn = r.Binnenkozijn;
        }

        public string Merk { get; set; }
        public string Serie { get; set; }
        public string BronSerieNieuwKozijn { get; set; }
        public string SelectieKozijnMerk { get; set; }
        public string WUID { get; set; }
        public string Sjabloon { get; set; }
        public bool ShowSyncProject { get; set; }
        public bool ToonPlaatsKozijnDialoog { get; set; }
        public bool SyncProject { get; private set; }
        public bool Binnenkozijn { get; set; }
        public bool PlaatsNieuwKozijnMerk { get; private set; }
        public bool VervangMetBehoudVanKozijnMerk { get; private set; }
        public bool WijzigKozijnMerk { get; private set; }
        public bool VerwijderKozijnMerk { get; private set; }
        public bool MaakSOLRADEXKozijnstaat { get; private set; }
        public DhKozijnListViewRecord VorigKozijn => mVorige;
    }
}
