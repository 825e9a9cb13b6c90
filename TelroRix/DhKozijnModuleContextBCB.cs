/*
 * The constructor sets no output flags of its own and only calls Push.
 */
namespace TelroRix
{
    public class DhKozijnModuleContextBCB : DhKozijnModuleContext
    {
        public DhKozijnModuleContextBCB()
        {            
            Push();
        }
    }
}
