using System.Windows.Forms;

namespace TelroRixUI
{
    /// <summary>
    /// De kozijn editor die de wizards openen: het 2D ontwerp van het kozijn van de sessie, met OK
    /// om het op te slaan en Annuleren.
    /// </summary>
    public class FormKozijnEditor : Form
    {
        public FormKozijnEditor()
        {
            this.Text = "Kozijn";
            this.Width = 900;
            this.Height = 650;
            Ontwerp = new Kozijn2DontwerpControl { Dock = DockStyle.Fill };
            Ontwerp.KozijnInfoGewijzigd += (s, e) => this.Text = "Kozijn " + e.Merk;
            var knoppen = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var annuleren = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            knoppen.Controls.AddRange(new Control[] { annuleren, ok });
            this.Controls.AddRange(new Control[] { Ontwerp, knoppen });
            this.CancelButton = annuleren;
        }

        public Kozijn2DontwerpControl Ontwerp { get; private set; }
    }
}
