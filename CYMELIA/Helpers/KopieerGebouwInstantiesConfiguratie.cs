using DhGebouwModel;
using DhObject;

namespace CYMELIA.Helpers {
    /// <summary>
    /// Wordt gebruik door het de KopERTCommando om te duiden of een instantie wordt gekopieerd na of niet
    /// </summary>
    public interface KopieerGebouwInstantiesConfiguratie {
        /// <summary>
        /// Geeft aan dat de instantie moet worden gekopieerd
        /// </summary>
        bool MoetInstantieKopieren(DhInstantie instantie);

        /// <summary>
        /// Wordt uitgevoerd met de kopie heeft plaatsgevonden
        /// </summary>
        /// <param name="nieuweInstantie">De instantie die gekopieerd</param>
        /// <param name="nieuwModel">Het model het nieuwe doelmodel</param>
        void NaKopieEvent(DhInstantie nieuweInstantie, DhGebouwModel.DhGebouwModel nieuwModel);
    }
}
