/*
 * Passes a fixed-shape placement and its string mappings unchanged to
 * DhGeometrie.KopieTekstwaardes.
 */
using DhGeometrie;
using LorsaLin;

namespace CYMELIA.Wizards
{
    public partial class WizardViewData
    {
        private static void KopieTekstwaardes(DhGe3DVormvastePlaatsing vormvast, DhStringMappings info)
        {
            DhGeometrie.DhGeometrie.KopieTekstwaardes(vormvast, info);
        }
    }
}
