/*
 * Describes a tax type by id, name and percentage; equality and hashing use only the id.
 */
namespace CylaZo.BlokDefinitie
{
    public class BtwType
    {
        public int Id { get; set; }

        public string Naam { get; set; }

        public decimal Percentage { get; set; }

        public string WeergaveTekst
        {
            get
            {
                // Naam "Hoog" with Percentage 21 gives "Hoog (21%)".
                return $"{Naam} ({Percentage}%)";
            }
        }

        public BtwType() { }

        public BtwType(int id, string naam, decimal percentage) : this()
        {
            Id = id;
            Naam = naam;
            Percentage = percentage;
        }

        public override bool Equals(object obj)
        {
            // Null and any non-BtwType return false here, so the cast below never yields null.
            if (!(obj is BtwType))
                return false;

            var type = obj as BtwType;
            return Id == type.Id;
        }

        public override int GetHashCode()
        {
            // Uses only Id, so objects equal by Id hash the same, matching Equals.
            return Id.GetHashCode();
        }
    }
}
