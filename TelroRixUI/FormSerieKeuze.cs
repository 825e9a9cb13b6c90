using System;
using System.Windows.Forms;
using TelroRix;
using TelroRixUI.Controls;

namespace TelroRixUI
{
    /// <summary>
    /// Dialoog om een kozijnserie te kiezen (SerieKeuzeControl).
    /// </summary>
    public class FormSerieKeuze : Form
    {
        private readonly SerieKeuzeFilterControl mFilter = new SerieKeuzeFilterControl { Dock = DockStyle.Fill };
        private readonly Button btn_ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

        public FormSerieKeuze()
        {
            this.Text = "Kies serie";
            this.Width = 500;
            this.Height = 450;
            this.AcceptButton = btn_ok;
            this.Controls.Add(mFilter);
            this.Controls.Add(btn_ok);
            mFilter.DubbelKlik += (s, e) => { this.DialogResult = DialogResult.OK; };
        }

        public DhKozijnSerie SelectedItem
        {
            get { return mFilter.SelectedItem; }
        }

        /// <summary>
        /// Toont de series met de gegeven serie gekozen; true bij OK met een gekozen serie.
        /// </summary>
        public bool Selecteer(IWin32Window eigenaar, DhKozijnSerie serie)
        {
            mFilter.Laad();
            if (serie != null)
                mFilter.SelectedItem = serie;
            return this.ShowDialog(eigenaar) == DialogResult.OK && SelectedItem != null;
        }
    }
}
