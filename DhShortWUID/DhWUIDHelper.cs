/*
 * Plain result record for one full-ID lookup and its service message.
 */
namespace DhShortWUID
{
    public class DhWUIDHelper
    {
        public string WUID;
        public string Mededeling;
    }
}
