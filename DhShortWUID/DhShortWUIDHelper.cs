/*
 * Plain result record for one short-ID lookup and its service message.
 */
namespace DhShortWUID
{
    public class DhShortWUIDHelper
    {
        public string ShortWUID;
        public string Mededeling;

    }
}
