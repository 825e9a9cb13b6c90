using System.Linq;

namespace DhGeometrieUI
{
    /// <summary> De WUID in de code van een modelplaatsing of modeldefinitie. </summary>
    public static class DhGeWuid
    {
        /// <summary>
        /// Het eerste deel van de code (gescheiden door '|' of spatie) dat langer is dan 30 tekens, "Ag" bevat
        /// en niet op '}' of ']' eindigt, vanaf "Ag" (twee voorlooptekens vervallen); null als er geen is.
        /// </summary>
        public static string WuidPart(this string Code)
        {
            string Deel = Code.Split('|', ' ').FirstOrDefault(d => d.Length > 30 && d.Contains("Ag") && !d.EndsWith("}") && !d.EndsWith("]"));
            return Deel != null && !Deel.StartsWith("Ag") ? Deel.Substring(2) : Deel;
        }
    }
}
