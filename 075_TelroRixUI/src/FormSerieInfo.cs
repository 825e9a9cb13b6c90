using System.Windows.Forms;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// Toont de actieve serie van de kozijnsessie: naam, fabrikant en wat zij aan profielen en
    /// vullingen kent.
    /// </summary>
    public class FormSerieInfo : Form
    {
        public FormSerieInfo()
        {
            this.Text = "Serie informatie";
            this.Width = 400;
            this.Height = 300;
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            DhKozijnSerie serie = sessie.ActieveSerie;
            this.Controls.Add(new TextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                ReadOnly = true,
                Text = serie == null ? "Geen serie gekozen." : string.Join("\r\n",
                    "Serie: " + serie.Naam,
                    "Fabrikant: " + sessie.ActieveFabrikant,
                    "Kozijnprofielen: " + serie.Kozijnprofielen.Count,
                    "Vaste vullingen: " + serie.VullingVast.Count,
                    "Ramen: " + serie.VullingVleugelRaam.Count,
                    "Deuren: " + serie.VullingVleugelDeur.Count)
            });
        }
    }
}
