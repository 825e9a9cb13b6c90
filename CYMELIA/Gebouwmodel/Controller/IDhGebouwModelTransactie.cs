namespace CYMELIA.Gebouwmodel.Controller {
    /// <summary>
    /// De transactie interface van een model (DataMap).
    /// </summary>
    public interface IDhGebouwModelTransactie {
        /// <summary>
        /// Commit a transaction in the gebouwmodel model.
        /// </summary>
        bool Commit();

        /// <summary>
        /// Undo een transaction in het gebouwmodel model.
        /// </summary>
        bool Undo();
    }
}
