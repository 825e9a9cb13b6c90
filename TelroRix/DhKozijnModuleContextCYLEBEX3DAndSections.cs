/*
 * The constructor turns 3D and sections and views on, and 2.5D and dimensions off, then calls
 * Push.
 */
namespace TelroRix
{
    public class DhKozijnModuleContextCYLEBEX3DAndSections : DhKozijnModuleContext
    {
        public DhKozijnModuleContextCYLEBEX3DAndSections()
        {
            Create3D = true;
            Create2D5 = false;
            CreateSectionsAndViews = true;
            CreateDimensions = false;
            Push();
        }
    }
}
