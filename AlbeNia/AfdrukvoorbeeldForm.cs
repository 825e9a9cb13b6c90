using System.Windows.Forms;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Venster met het afdrukvoorbeeld van een document en enkel een knop om te sluiten.
    /// </summary>
    internal class AfdrukvoorbeeldForm : Form
    {
        private C1PrintPreviewControl mVoorbeeld = new C1PrintPreviewControl();
        private Button mSluiten = new Button();

        internal AfdrukvoorbeeldForm(C1PrintDocument document)
        {
            this.Text = "Afdrukvoorbeeld";
            // Show zet de locatie zelf.
            this.StartPosition = FormStartPosition.Manual;

            mSluiten.Text = "Sluiten";
            mSluiten.Dock = DockStyle.Bottom;
            mSluiten.Click += (s, e) => this.Close();
            this.CancelButton = mSluiten;

            mVoorbeeld.Dock = DockStyle.Fill;
            mVoorbeeld.Document = document;

            this.Controls.Add(mVoorbeeld);
            this.Controls.Add(mSluiten);
        }
    }
}
