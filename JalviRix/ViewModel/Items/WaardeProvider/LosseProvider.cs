/*
 * Holds a single value and its value type in memory with no model item behind it. Maak sets both,
 * ZetWaarde replaces the value and always reports success, and GeefWaarde returns it unchanged.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using System;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
    public class LosseProvider : WaardeProvider
    {
		private object m_Waarde;
		private eItemWaardeType m_waardeType;

		public LosseProvider() { }

		public static LosseProvider Maak(eItemWaardeType waardeType, object waarde)
        {
			// The value type is fixed here; no member changes it afterwards.
			return new LosseProvider() { m_Waarde = waarde , m_waardeType = waardeType};
        }

        public override bool ZetWaarde(object waarde)
        {
            m_Waarde = waarde;
            return true;
        }

        public override object GeefWaarde()
        {
            return m_Waarde;
        }

        /// <summary>
        /// Nothing to reload, since the value lives only in this object.
        /// </summary>
        public override void Refresh(bool background, bool trace)
        {
        }

        public override eItemWaardeType GeefWaardeType()
        {
            return m_waardeType;
        }

        /// <summary>
        /// A new item is ignored; the stored value stays as it is.
        /// </summary>
        public override void ZetNieuwItem(Item nieuwItem, bool trace)
		{

		}

        /// <summary>
        /// No item backs this value, so callers get null.
        /// </summary>
        public override Item GeefItem()
        {
            return null;
        }

        public override ItemEigenschap GeefItemEigenschap()
        {
            throw new NotImplementedException();
        }

        public override void VoorIederItem(Func<Item, Feedback> magItem, Func<Item, Feedback> magOnderliggendItem, Action<Item> itemFunctie, Action<Item> onderliggendItemFunctie, Item.DeelWaarde waarde, bool kopieerBestaandeWaarde)
        {
            throw new NotImplementedException();
        }

        public override Item GeefSchaduwItem()
        {
            throw new NotImplementedException();
        }

        public override AlgemeenObject GeefSchaduwObject()
        {
            throw new NotImplementedException();
        }

        public override AlgemeenObject GeefObjectContext()
        {
            throw new NotImplementedException();
        }

        public override void VerwijderWaarde()
        {
            throw new NotImplementedException();
        }
    }
}
