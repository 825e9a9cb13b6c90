using System.Text;

namespace TelteNor.Helpers
{
    /// <summary>
    /// Mapnamen voor de adressen van het portaal.
    /// </summary>
    public static class PadenHelper
    {
        /// <summary>
        /// Een naam als mapnaam in een adres: kleine letters en cijfers, al het andere een enkel streepje ("Jansen &amp; Zn." wordt "jansen-zn").
        /// </summary>
        public static string SEOfolder(string naam)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in (naam ?? "").ToLowerInvariant())
            {
                if ((c >= 'a' && c <= 'z') || (c >= '0' && c <= '9')) sb.Append(c);
                else if (sb.Length > 0 && sb[sb.Length - 1] != '-') sb.Append('-');
            }
            return sb.ToString().TrimEnd('-');
        }
    }
}
