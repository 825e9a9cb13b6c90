/*
 * Holds the computed values for one storey: top-of-floor level, free height and floor thickness.
 * They are set once in the constructor and cannot change.
 */
namespace CylaZo.BlokDefinitie
{
    public class UitgerekendeBouwlaagWaardes
    {
        public int BovenkantVloer { get; }
        public int VrijeHoogte { get; }
        public int VloerDikte { get; }

        public UitgerekendeBouwlaagWaardes(int bovenkantVloer, int vrijeHoogte, int vloerDikte)
        {
            BovenkantVloer = bovenkantVloer;
            VrijeHoogte = vrijeHoogte;
            VloerDikte = vloerDikte;
        }
    }
}
