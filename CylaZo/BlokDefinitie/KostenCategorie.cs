/*
 * Holds a cost category as an id and a name; two instances are equal when both id and name match,
 * and the hash XORs both so equal instances hash alike.
 */
namespace CylaZo.BlokDefinitie
{
    public class KostenCategorie
    {
        public int Id { get; set; }
        public string Naam { get; set; }

        public KostenCategorie() { }
        public KostenCategorie(int id, string naam)
        {
            Id = id;
            Naam = naam;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ Naam.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is KostenCategorie && (obj as KostenCategorie).Id == Id && (obj as KostenCategorie).Naam == Naam;
        }
    }
}
