/*
 * The constructor turns only 3D on, turns 2.5D, sections and views, and dimensions off, then calls
 * Push.
 */
namespace TelroRix
{
    public class DhKozijnModuleContextCYLEBEX3D : DhKozijnModuleContext
    {
        public DhKozijnModuleContextCYLEBEX3D()
        {
            Create3D = true;
            Create2D5 = false;
            CreateSectionsAndViews = false;
            CreateDimensions = false;

            Push();
        }

    }
}
