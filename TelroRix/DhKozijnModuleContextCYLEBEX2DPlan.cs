/*
 * These constructors choose which outputs a module run produces: the parameterless one turns every
 * flag on, and the other turns 3D and 2.5D off and takes rooms, areas and dimensions from its
 * arguments.
 */
namespace TelroRix
{
    public class DhKozijnModuleContextCYLEBEX2DPlan : DhKozijnModuleContext
    {
        public bool CreateRooms { get; protected set; }

        public bool CreateNen2580Areas { get; protected set; }

        public DhKozijnModuleContextCYLEBEX2DPlan()
        {
            Create3D = true;
            Create2D5 = true;
            CreateSectionsAndViews = true;
            
            CreateRooms = true;
            CreateNen2580Areas = true;
            CreateDimensions = true;
            Push();
        }

        /// <summary>
        /// Sections and views stay on whatever the three arguments are.
        /// </summary>
        public DhKozijnModuleContextCYLEBEX2DPlan(bool WithRooms,bool WithNEN2580Areas, bool WithDimensions)
        {
            Create3D = false;
            Create2D5 = false;
            CreateSectionsAndViews = true;

            CreateRooms = WithRooms;
            CreateNen2580Areas = WithNEN2580Areas;
            CreateDimensions = WithDimensions;
            Push();
        }
    }

}
