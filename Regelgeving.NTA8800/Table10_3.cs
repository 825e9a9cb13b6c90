
/*
 * Three fixed values with no inputs: Delta_Theta_im_ctr returns -0.3 and the other two methods
 * return 0.
 */
namespace Regelgeving.NTA8800
{
    //FT1060
    internal static class Table10_3
    {
        internal static double Delta_Theta_im_ctr()
        {
            return -0.3;
        }

        internal static double Delta_Theta_im_emt()
        {
            return 0;
        }

        internal static double Delta_Theta_rad()
        {
            return 0;
        }

    }
}
