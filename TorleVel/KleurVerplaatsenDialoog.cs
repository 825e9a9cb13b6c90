using System.Drawing;
using System.Windows.Forms;

namespace TorleVel
{
    /// <summary>
    /// Vraagt wat er moet gebeuren als het doelniveau al een kleur met dezelfde naam en hetzelfde
    /// gamma heeft: omleiden (Yes), hernoemen (No) of annuleren (Cancel).
    /// </summary>
    public class KleurVerplaatsenDialoog : Form
    {
        public KleurVerplaatsenDialoog()
        {
            Text = "Kleur verplaatsen";
            RGBADialoog.ZetDialoogStijl(this);
            ClientSize = new Size(312, 145);
            Controls.Add(new Label
            {
                Text = "Het doelniveau heeft al een kleur met deze naam en dit gamma." + "\n\n" +
                    "Omleiden: gebruik de kleur van het doelniveau.\nHernoemen: verplaats onder een nieuwe naam.",
                Bounds = new Rectangle(12, 12, 290, 95)
            });
            AcceptButton = RGBADialoog.MaakKnop(this, "Omleiden", DialogResult.Yes, 12, 112);
            RGBADialoog.MaakKnop(this, "Hernoemen", DialogResult.No, 112, 112);
            CancelButton = RGBADialoog.MaakKnop(this, "Annuleren", DialogResult.Cancel, 212, 112);
        }
    }
}
