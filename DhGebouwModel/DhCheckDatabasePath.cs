/*
 * Offers a static path check whose empty body lets any path pass.
 */
namespace DhGebouwModel
{
    public class DhCheckDatabasePath
    {
        public static void CheckNetworkPathForDebugger(string path)
        {
        }
    }
}
