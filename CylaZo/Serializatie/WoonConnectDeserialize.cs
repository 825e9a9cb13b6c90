using CylaZo.BlokDefinitie;

namespace CylaZo.Serializatie
{
    /// <summary>
    /// Deserializeert woningdefinities e.d.
    /// </summary>
    public class WoonConnectDeserialize
    {
        /// <summary>
        /// Functie die andere functies post-koppelt in edit mode.
        /// </summary>
        /// <param name="input">Het input object.</param>
        /// <returns>Het object.</returns>
        public static object WoonConnectPostProcessEditMode(object input)
        {
            // Only IObservableDictionary inputs are changed. Any other input is returned
            // unchanged, and the same instance is always returned.
            if (input is IObservableDictionary)
            {
                (input as IObservableDictionary).PopulateHashesIfNecessary();
                return input;
            }

            return input;
        }

        /// <summary>
        /// Functie die andere functies post-koppelt in readonly mode.
        /// </summary>
        /// <param name="input">Het input object.</param>
        /// <returns>Het object.</returns>
        public static object WoonConnectPostProcessReadOnlyMode(object input)
        {
            // Hashes are filled before ReadOnly is set, so they are populated while the dictionary
            // is still writable.
            if (input is IObservableDictionary)
            {
                (input as IObservableDictionary).PopulateHashesIfNecessary();
                (input as IObservableDictionary).ReadOnly = true;

                return input;
            }

            return input;
        }
    }
}
