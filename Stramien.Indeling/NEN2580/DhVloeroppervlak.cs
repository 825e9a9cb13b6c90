/*
 * Floor-area variant whose AreaForRoom returns the given inner surface itself, unchanged and not
 * copied, as the only item of a new list, with no holes cut.
 */
using DhGeometrie;
using DhObject;
using GalreLin;
using Stramien.Ruimte;

namespace Stramien.Indeling.NEN2580
{
    public class DhVloeroppervlak : DhOppervlakNEN2580
    {
        public DhVloeroppervlak(DhRuimteMagazijn dhRuimteMagazijn) : base(dhRuimteMagazijn) { }
        public override DhGeOppervlakken AreaForRoom(DhInstantie layout, DhRuimte ruimte, DhGeOppervlak BinnenOppervlak)
        {
            DhGeOppervlakken Loft = new DhGeOppervlakken();
            Loft.Add(BinnenOppervlak);
            return Loft;
        }
    }
}
