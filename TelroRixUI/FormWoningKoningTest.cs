/*
 * Dialog that lets the user pick a test dwelling by the name of a public static method of
 * TestDwellings, and set debug switches and three offsets that the caller reads back through the
 * properties. The checkboxes are kept in one array in creation order, and each property reads a
 * fixed index, so the order in the constructor and the indexes below must stay in step. The
 * switches at indexes 10 to 12 pair with the three number fields through Offset.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DhGebouwModel.Grid;

namespace TelroRixUI
{
    /// <summary>
    /// Keuze van een testwoning (een methode van TestDwellings) met de debug opties van de stramien constructies.
    /// </summary>
    public class FormWoningKoningTest : Form
    {
        private readonly ComboBox cmb_woning = new ComboBox { Dock = DockStyle.Top };
        private readonly FlowLayoutPanel mOpties = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
        private readonly CheckBox[] mKeuzes;
        /// <summary>
        /// One number field per offset, in the order gutter, facade, flat roof, each limited to
        /// -10000 to 10000.
        /// </summary>
        private readonly NumericUpDown[] mOffsets = Enumerable.Range(0, 3).Select(i => new NumericUpDown { Minimum = -10000, Maximum = 10000 }).ToArray();

        public FormWoningKoningTest()
        {
            this.Text = "Woning koning test";
            this.Width = 420;
            this.Height = 560;
            // Only method names are listed. The combo box keeps its default editable style, so a
            // name can also be typed.
            cmb_woning.Items.AddRange(typeof(TestDwellings).GetMethods(BindingFlags.Public | BindingFlags.Static).Select(m => (object)m.Name).ToArray());
            if (cmb_woning.Items.Count > 0) cmb_woning.SelectedIndex = 0;
            // A fresh overrides object gives the starting state of the first eight switches; the
            // last five always start unchecked.
            var d = new GridConstructionCreatorDebugOverrides();
            mKeuzes = new[]
            {
                Keuze("Gemeenschappelijke wanden", d.WithCommonWalls), Keuze("Ramen", d.WithWindows), Keuze("Loggia 1", d.WithLoggia1), Keuze("Loggia 2", d.WithLoggia2),
                Keuze("Balkon 1", d.WithBalcony1), Keuze("Balkon 2", d.WithBalcony2), Keuze("Overstek", d.WithOverhang), Keuze("Gemeenschappelijke wand als gevel", d.CommonWallAsFacade),
                Keuze("Basis indeling", false), Keuze("Geometrie tonen", false), Keuze("Goot offset", false), Keuze("Gevel offset", false), Keuze("Plat dak offset", false),
            };
            for (int i = 0; i < 3; i++) mOpties.Controls.Add(mOffsets[i]);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var annuleren = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // The filling panel is first in the collection, so WinForms docks it last and it takes
            // the space left after the combo box and both buttons are docked.
            this.Controls.AddRange(new Control[] { mOpties, cmb_woning, ok, annuleren });
            this.AcceptButton = ok;
            this.CancelButton = annuleren;
        }

        private CheckBox Keuze(string tekst, bool aan)
        {
            var keuze = new CheckBox { Text = tekst, Checked = aan, AutoSize = true };
            mOpties.Controls.Add(keuze);
            return keuze;
        }

        public bool WithCommonWalls => mKeuzes[0].Checked;
        public bool WithWindows => mKeuzes[1].Checked;
        public bool WithLoggia1 => mKeuzes[2].Checked;
        public bool WithLoggia2 => mKeuzes[3].Checked;
        public bool WithBalcony1 => mKeuzes[4].Checked;
        public bool WithBalcony2 => mKeuzes[5].Checked;
        public bool WithOverhang => mKeuzes[6].Checked;
        public bool WithCommonWallAsFacade => mKeuzes[7].Checked;
        public bool WithBasicLayout => mKeuzes[8].Checked;
        public bool ShowGeometrieInViewer => mKeuzes[9].Checked;

        public bool WithGutterOffset(ref int offset) => Offset(0, ref offset);
        public bool WithFacadeOffset(ref int offset) => Offset(1, ref offset);
        public bool WithFlatroofOffset(ref int offset) => Offset(2, ref offset);

        /// <summary>
        /// De naam zoals gekozen of getypt.
        /// </summary>
        public string TestWoningName() => cmb_woning.Text;

        private bool Offset(int i, ref int offset)
        {
            // When the switch is unchecked, offset is left untouched and false is returned. For
            // example, with "Gevel offset" checked and the second field at 250, WithFacadeOffset
            // sets offset to 250 and returns true.
            if (!mKeuzes[10 + i].Checked) return false;
            offset = (int)mOffsets[i].Value;
            return true;
        }
    }
}
