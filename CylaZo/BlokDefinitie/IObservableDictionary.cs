/*
 * Dictionary with object keys, a read-only switch and on-demand hash population.
 */
namespace CylaZo.BlokDefinitie
{
    public interface IObservableDictionary
    {
        void PopulateHashesIfNecessary();

        bool ReadOnly { get; set; }

        bool ContainsKey(object key);

        object this[object key] { get; set; }
    }
}
