using System.Collections.Generic;
using System.Windows.Forms;
using CYMELIA;
using DhObject;
using W = TelroRix.DhKozijnConst.Instellingen.Wizard;

namespace TelroRix
{
    /// <summary>
    /// Gemeenschappelijke basis van de kozijn wizards: welke wizards inzetbaar zijn, de meldingen
    /// en de start.
    /// </summary>
    public class DhKozijnWzKern
    {
        /// <summary>
        /// Toont de test- en controle wizards en de debug opties van de editor.
        /// </summary>
        public static bool DebugOpties { get; set; }

        /// <summary>
        /// De kozijn wizards zijn altijd inzetbaar; de test- en controle wizards alleen met DebugOpties.
        /// </summary>
        public static List<string> GeefNamenVanInzetbareWizards()
        {
            List<string> namen = new List<string> { W.TitelBasis, W.TitelPlus, W.TitelProfiel, W.TitelPlaats };
            if (DebugOpties)
                namen.AddRange(new[] { W.TitelControleData, W.TitelValidatie, W.TitelMaakCompleet, W.DoeIetsMetKleuren, W.DoeIetsMetGlas, W.WoningKoning });
            return namen;
        }

        public static DialogResult ToonMelding(string melding, MessageBoxButtons knoppen, MessageBoxIcon icoon)
        {
            return MessageBox.Show(melding, W.TitelBasis, knoppen, icoon);
        }

        /// <summary>
        /// Haalt het projectmodel op of maakt het.
        /// </summary>
        public static void GeefOfMaakProjectModel()
        {
            DhKozijnSessieFactory.Huidig().Project.Forceer();
        }

        /// <summary>
        /// The frame editor form that these wizards open is not in the code: the start reports it
        /// and is aborted.
        /// </summary>
        public virtual DhWzResultaat Start(DhInstantie Target, DhWzCommunicatie Communicatie)
        {
            ToonMelding("De kozijn editor is niet beschikbaar.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return DhWzResultaat.MaakAfgebrokenResultaat();
        }
    }
}
