/*
 * Defines the abstract contract that the view's value providers fulfil: reading, writing and
 * clearing one item value, refreshing it, and applying actions to items after per-item checks. A
 * derived provider fills its own cache in Refresh and then calls NieuweWaardeOpgehaald, which sets
 * IsActueel and raises Gewijzigd so listeners can read GeefWaarde again. The virtual members give
 * permissive defaults that derived classes narrow.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using DhGeometrie;
using System;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
    /// <summary>
    /// Common contract for objects that supply, write and clear one value shown in the view.
    /// </summary>
    public abstract class WaardeProvider
    {
        /// <summary>
        /// Check outcome carrying either an error or a warning; the other field stays null.
        /// </summary>
        public class Feedback
        {
            public string Fout { get; private set; }
            public string Waarschuwing { get; private set; }

            public static Feedback MaakFout(string s)
            {
                return new Feedback() { Fout = s };
            }

            public static Feedback MaakWaarschuwing(string s)
            {
                return new Feedback() { Waarschuwing = s };
            }
        }

        /// <summary>
        /// Carries no arguments, so a handler must call GeefWaarde or GeefMelding to see what
        /// changed; with no subscribers the raise does nothing.
        /// </summary>
        public event Action Gewijzigd;

        public bool IsZichtbaar { get; set; }
        /// <summary>
        /// Only this class can set it, and its one assignment sets it to true.
        /// </summary>
        public bool IsActueel { get; private set; }
        public abstract Item GeefItem();
        public abstract Item GeefSchaduwItem();
        public abstract AlgemeenObject GeefSchaduwObject();
        public abstract AlgemeenObject GeefObjectContext();
        public abstract ItemEigenschap GeefItemEigenschap();
        public abstract void Refresh(bool background, bool trace);
        public abstract bool ZetWaarde(object waarde);
        public abstract void VerwijderWaarde();

        /// <summary>
        /// The check functions return Feedback per item; DeelObjectWaardeProvider ignores them and
        /// only runs itemFunctie on its one item.
        /// </summary>
        public abstract void VoorIederItem(Func<Item, Feedback> magItem, Func<Item, Feedback> magOnderliggendItem, Action<Item> itemFunctie, Action<Item> onderliggendItemFunctie = null, Item.DeelWaarde waarde = Item.DeelWaarde.ItemWaarde, bool kopieerBestaandeWaarde = false);
        public abstract object GeefWaarde();
        public abstract eItemWaardeType GeefWaardeType();
        public abstract void ZetNieuwItem(Item nieuwItem, bool trace);

        public virtual string GeefMelding()
        {
            return "--";
        }

        /// <summary>
        /// Marks the value current and notifies listeners; derived classes call this after
        /// refreshing.
        /// </summary>
        protected void NieuweWaardeOpgehaald()
        {
            IsActueel = true;
            Gewijzigd?.Invoke();
        }

        /// <summary>
        /// The default reports an undetermined status; WaardeItemProvider returns the status cached
        /// by its last Refresh.
        /// </summary>
        internal virtual eItemWaardeStatus GeefWaardeStatus()
        {
            return eItemWaardeStatus.DhOnbepaald;
        }

        internal virtual bool IsWijzigbaarVanuitModel()
        {
            return true;
        }

        /// <summary>
        /// The default accepts any value with an empty message; WaardeItemProvider checks the
        /// shadow item's range.
        /// </summary>
        internal virtual bool IsGeldigVolgensModel(object o, out string melding)
        {
            melding = "";
            return true;
        }
    }
}
