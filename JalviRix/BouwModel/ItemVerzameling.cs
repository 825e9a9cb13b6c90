/*
 * Groups several items so they act as one. The first item fixes the owner, the value type and the
 * eigenschap, so the group must not be empty; Item.DeelFilter checks each member.
 */
using LorsaLin;
using System.Collections.Generic;

namespace JalviRix.BouwModel
{
    public class ItemVerzameling : Item
    {
        List<Item> m_Items;
        
        public static ItemVerzameling MaakItemVerzameling(Item eersteItem)
        {
            var iv = new ItemVerzameling();
            iv.m_Items = new List<Item>();
            iv.m_Items.Add(eersteItem);
            iv.Eigenaar = eersteItem.Eigenaar;
            return iv;
        }

        public override eItemWaardeType GeefWaardeType()
        {
            return m_Items[0].GeefWaardeType();
        }

        public override JalviRix.BouwModel.ItemEigenschap Eigenschap
        {
            get
            {
                return m_Items[0].Eigenschap;
            }

        }
        public List<Item> ItemVerzamelingItems
        { get
            {
                return m_Items;
            }
        }
    }

    class GelijkeWaarden
    {

    }
}
