/*
 * Shows a read-only snapshot of the current session, taken once in the constructor: search session
 * id, frame, series counts, cache, memory use, threads and number of messages.
 */
using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Toont de toestand van de kozijn sessie: kozijn, series, cache, geheugen en meldingen.
    /// </summary>
    public class FormSessieInfo : Form
    {
        private readonly TextBox mInfo = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };

        public FormSessieInfo()
        {
            this.Text = "Sessie informatie";
            this.Width = 400;
            this.Height = 300;
            this.Controls.Add(mInfo);
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            // A missing frame or active series shows "geen". The thread line shows MaximumThreads
            // only when the session is multi-threaded, and 1 otherwise.
            mInfo.Lines = new[]
            {
                "Zoeksessie: " + sessie.ZoekSessieId,
                "Kozijn: " + (sessie.Kozijn == null ? "geen" : sessie.Kozijn.Naam + " (" + sessie.Kozijn.KozijnMerk + ")"),
                "Series: " + sessie.KozijnSeries.Count,
                "Actieve serie: " + (sessie.ActieveSerie?.Naam ?? "geen"),
                "Cache: " + sessie.CacheCount,
                "Geheugen: " + sessie.GeheugenGebruik,
                "Threads: " + (sessie.IsMultiThread ? sessie.MaximumThreads : 1),
                "Meldingen: " + sessie.Errors.Count,
            };
        }
    }
}
