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
        /// Start de zoeksessie en de kozijnsessie op het doel (zonder doel een nieuw kozijn), met het project van de
        /// gebouwcontroller van de wizard, en opent de kozijn
        /// editor; na OK wordt het kozijn in het doel of een nieuwe instantie opgeslagen.
        /// </summary>
        public virtual DhWzResultaat Start(DhInstantie Target, DhWzCommunicatie Communicatie)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Project = new DhKozijnProject(DhKozijnGebouwmodelCommunicator.Maak(Communicatie.GebouwController));
            sessie.StartZoekSessie();
            try
            {
                sessie.StartSessie(Target, false);
                using (var editor = new TelroRixUI.FormKozijnEditor())
                {
                    if (editor.ShowDialog() != DialogResult.OK)
                        return DhWzResultaat.MaakGeannuleerdResultaat();
                }
                if (!sessie.Kozijn.OpslaanAls(Target, null, out DhKozijnDocument document, out DhInstantie instantie))
                    return DhWzResultaat.MaakGefaaldResultaat();
                return DhWzResultaat.MaakGeslaagdResultaat(true, instantie, true);
            }
            finally
            {
                sessie.SluitZoekSessie();
            }
        }
    }
}
