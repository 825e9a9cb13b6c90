using DhObject;

namespace JalviRix.BouwModel
{
    public class BouwObjectInstantie : BouwObject
    {
        private BouwObjectInstantie()
            : base(true)
        { }

        // een bouwobject heeft altijd een onderliggend dhDbBouwObject 
        // Sowieso heeft een bouwobject een type 
        public DhBouwObject Instantie { get; private set; }

        /// <summary>
        /// Items are created lazily per property and cached in Items.
        /// </summary>
        internal override Item GeefOfMaak(Item m_Item)
        {
            return MaakItem(m_Item.Eigenschap);
        }

        /// <summary>
        /// Maak een instantie van dhbouwobject.  Gebruikt het BouwObject voor generieke informatie en het dhbouwobject
        /// voor specifieke informatie.
        /// </summary>
        /// <param name="instantie">Het onderliggende DhBouwObject.</param>
        /// <param name="bouwobject">Het generieke BouwObject.</param>
        /// <returns></returns>
        public static BouwObjectInstantie MaakInstantie(DhBouwObject instantie, BouwObject bouwobject)
        {
            // The type comes from the generic object, while the data comes from the instance;
            // instances are not registered in the model.
            var bouwObjectInstantie = new BouwObjectInstantie
                                          {
                                              BouwObjectType = BouwObjectType.Geef(bouwobject.DhBouwObject.KlasseId),
                                              DhBouwObject = instantie,
                                              Instantie = instantie
                                          };
            bouwObjectInstantie.DeelObjecten = bouwObjectInstantie.LaadDeelObjecten();
            return bouwObjectInstantie;
        }

        internal Item MaakItem(ItemEigenschap eigenschap)
        {
            Item item = GeefItem(eigenschap);
            if (item == null)
            {
                item = Item.MaakInstantie(this, eigenschap);
                Items[eigenschap] = item;
            }
            return item;
        }
    }
}
