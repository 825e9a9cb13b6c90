/*
 * Offers VoegGeometrieToe, taking a container, a DhInvoegDorpel and solved insertion points, and
 * leaves them as they are.
 */
using LorsaLin;
using DhGeometrie;
using TelroRix;
using DhObject;
using Microsoft.Win32;

namespace DhInvoegen
{
    public class DhInvoegLood
    {

        public void VoegGeometrieToe(DhGeGeometrie Container, DhInvoegDorpel Dorpel, DhInvoegPunten OplossingsPunten)
        {

        }
    }
}
