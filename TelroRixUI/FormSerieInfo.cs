/*
 * Shows a read-only text summary of the current session's active series. The text is built once in
 * the constructor, so the form does not follow later changes to the series or its licence.
 */
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Toont de gegevens van de actieve serie van de kozijn sessie.
    /// </summary>
    public class FormSerieInfo : Form
    {
        private readonly TextBox mInfo = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public FormSerieInfo()
        {
            this.Text = "Serie informatie";
            this.Width = 400;
            this.Height = 300;
            this.Controls.Add(mInfo);
            // With no active series the box holds one message line. Otherwise it shows one line
            // per property: the profile and glazing lines show list counts, and the licence line
            // asks the session's licence list about this series.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            DhKozijnSerie serie = sessie.ActieveSerie;
            mInfo.Lines = serie == null ? new[] { "Er is geen actieve serie." } : new[]
            {
                "Serie: " + serie.Naam,
                "Merk: " + serie.InfoMerk.Record.Waarde,
                "Grondstof: " + serie.KenmerkendeGrondstof,
                "Laag: " + serie.Laag,
                "U-waarde: " + serie.Uwaarde,
                "Kozijnprofielen: " + serie.Kozijnprofielen.Count,
                "Vleugelprofielen: " + serie.VleugelDraaiProfielen.Count,
                "Beglazingsystemen: " + serie.BeglazingsystemenVast.Count,
                "Licentie: " + (sessie.SerieLicentie.HeeftLicentie(serie) ? "ja" : "nee"),
            };
        }
    }
}
