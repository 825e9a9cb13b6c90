namespace DhDbData.Opdrachten.AlgObject
{
    using DhDbData.Info;

    /// <summary>
    /// Hashkey voor een algobject; gebaseerd op de Id van algobject
    /// </summary>
    internal class DhDbHashKeyAlgObject
    {
        /// <summary>
        /// Info-object van het algobject
        /// </summary>
        internal DhDbInfoAlgObject Info;

        #region private data
        /// <summary>
        /// The hash is computed once from the record's Id at construction, so the Id must not
        /// change while the key is in a dictionary.
        /// </summary>
        private int hashCode;
        #endregion private data

        // ------------------------------------------------------------
        /// <summary>
        /// Initialiseert alle (niet-statische) data van een instantie
        /// </summary>
        /// <param name="o">Algobject</param>
        // ------------------------------------------------------------
        internal DhDbHashKeyAlgObject(DhDbInfoAlgObject o)
        {
            this.Info = o;
            // Hash and equality both use only Record.Id, so two keys for different info objects
            // with the same Id count as the same key.
            this.hashCode = this.Info.Record.Id.GetHashCode();
        }

        /// <summary>
        /// Geeft true als het object hetzelfde is als het huidige Hash-object.
        /// </summary>
        /// <param name="obj">Het object dat met het huidige Hash-object moet worden vergeleken.</param>
        /// <returns>true als het opgegeven object gelijk is aan het huidige object; in andere gevallen, false.</returns>
        public override bool Equals(object obj)
        {
            bool o = false;
            if (obj is DhDbHashKeyAlgObject)
            {
                // Any other type, including null, compares unequal.
                o = ((DhDbHashKeyAlgObject)obj).Info.Record.Id == this.Info.Record.Id;
            }

            return o;
        }

        /// <summary>
        /// Geeft de hashfunctie voor dit Hash-object.
        /// </summary>
        /// <returns>Een hash-code voor het huidige Hash-object.</returns>
        public override int GetHashCode()
        {
            return this.hashCode;
        }
    }
}
