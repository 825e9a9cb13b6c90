namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Interface met de basis methodes voor een HuurPunten formulier.
    /// </summary>
    public interface IHuurpunten {
        /// <summary>
        /// Berekent de punten met het data model.
        /// Dit data model is al gevuld bij het initialiseer proces.
        /// De taak van dit object is om dit data object te vullen de geselecteerde criteria.
        /// </summary>
        void BerekenPunten(HuurPuntenModel model);
    }
}
