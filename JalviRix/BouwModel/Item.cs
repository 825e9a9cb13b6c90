/*
 * Wraps a DhItem together with the object that owns it and answers questions about which parts of
 * its value it holds itself. Items get their eigenschap through the model's
 * ItemEigenschapDictionary, keyed by the guid read from the DhItem reference. The factory methods
 * create the item and, depending on the variant, store it in the Items of a deelobject or building
 * object instance, keyed by that eigenschap. The DeelWaarde methods filter, read and clear one
 * part of the value: the value itself, the default, the fixed amount or the ranges.
 */
using System;
using DhObject;
using LorsaLin;
using JalviRix.Support;
using JalviRix.ObjectenLaag;
using System.Reactive;
using DhBasisUI;
using JalviRix.ViewModel;

namespace JalviRix.BouwModel
{
    public class Item : BasisObject
    {
        public enum DeelWaarde
        {
            ItemOngeldig = 0,
            ItemWaarde = 1,
            ItemDefault = 2,
            ItemForfaitaire = 3,
            ItemBereik = 4,
        }

        //DhItem
        public DhItem DhItem
        {
            get;
            protected set;
        }

        public override string ToString()
        {
            if (DhItem != null)
            {
                return DhItem.Naam;
            }
            return "(geen DhItem)";
        }

        /// <summary>
        /// In dit object is de item context vastgelegd.
        /// </summary>
        /// <returns></returns>
        public AlgemeenObject Eigenaar
        {
            get;
            protected set;
        }

        public virtual eItemWaardeType GeefWaardeType()
        {
            return DhItem.WaardeType;  
        }

        /// <summary>
        /// Guid.Empty means the guid has not been read from the DhItem yet.
        /// </summary>
        private Guid _ItemEigenschapGuid = Guid.Empty;

        /// <summary>
        /// ItemEigenschap is een deelobject
        /// </summary>
        public virtual ItemEigenschap Eigenschap
        {
            get
            {
                // Looks up the eigenschap under ItemEigenschapGuid, so it only finds one after
                // MaakItemEigenschap has registered that guid.
                return ItemEigenschap.GeefEigenschapItem(this);
            }
        }

        /// <summary>
        /// Haal eigenschap op uit eigenschapdictionary obv itemeigenschap guid
        /// </summary>
        public Guid ItemEigenschapGuid
        {
            get
            {
                if (_ItemEigenschapGuid == Guid.Empty)
                {
                    // Read once and kept afterwards, so later changes to DhItem.Referentie are not
                    // picked up; DhItem must be set by the first call.
                    _ItemEigenschapGuid = DhItem.Referentie.ItemId;
                }
                return _ItemEigenschapGuid;
            }
        }

        /// <summary>
        /// Geeft hetzelfde als itempagina
        /// </summary>
        public string Naam
        {
            get
            {
                return DhItem.Naam;
            }
        }

        /// <summary>
        /// Geeft hetzelfde als itempagina
        /// </summary>
        public string Eenheid
        {
            get
            {
                return DhItem.GeefInfo("Eenheid");
            }
        }


        private static Item MaakIntern(DhItem dhItem, AlgemeenObject context)
        {
            var itemEigenschap = new Item() { DhItem = dhItem, Eigenaar = context };
            
            return itemEigenschap;
        }

        public static Item Maak(DhItem dhItem, AlgemeenObject context)
        {
            return MaakIntern(dhItem, context);
        }

        /// <summary>
        /// Maakt een item aan het deelobject en neemt dit op in de items van het deelobject.
        /// </summary>
        /// <param name="dhItem"></param>
        /// <param name="kenmerk"></param>
        /// <returns></returns>
        public static Item MaakNieuwAanDeelObject(DhItem dhItem, DeelObject kenmerk)
        {
            var del = Item.MaakIntern(dhItem, kenmerk);
            // Items is keyed by the eigenschap, so a second item for the same eigenschap replaces
            // the first.
            kenmerk.Items[del.Eigenschap] = del;
            return del;
        }

        /// <summary>
        /// Maakt een item voor de eigenschap aan de instantie van het bouwobject.
        /// Geeft null als het bouwobject geen item voor de eigenschap heeft.
        /// </summary>
        /// <param name="bouwObjectInstantie"></param>
        /// <param name="eigenschap"></param>
        /// <returns></returns>
        internal static Item MaakInstantie(BouwObjectInstantie bouwObjectInstantie, ItemEigenschap eigenschap)
        {
            // Looked up by the eigenschap guid; a null result means the building object has no
            // item for that eigenschap and nothing is stored.
            DhItem dhItem = bouwObjectInstantie.DhBouwObject.Items[eigenschap.ItemEigenschapGuid];
            if (dhItem == null)
                return null;
            var nieuwItem = Maak(dhItem, bouwObjectInstantie);
            //Toevoeging Item aan BouwObjectInstantie
            bouwObjectInstantie.Items[eigenschap] = nieuwItem;
            return nieuwItem;
        }

        public bool DeelFilter(DeelWaarde waarde)
        {
            // A collection passes only when every member passes; an empty collection returns true.
            if (this is ItemVerzameling)
            {
                foreach (Item i in (this as ItemVerzameling).ItemVerzamelingItems)
                {
                    if (!i.DeelFilter(waarde))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                // ItemOngeldig matches no case and returns false. For example, ItemWaarde is true
                // when the DhItem has its own value or its own method.
                switch (waarde)
                {
                    case DeelWaarde.ItemWaarde:
                        return DhItem.HeeftEigenWaarde || DhItem.HeeftEigenMethode;
                    case DeelWaarde.ItemBereik:
                        return DhItem.HeeftEigenBereik;
                    case DeelWaarde.ItemForfaitaire:
                        return DhItem.HeeftEigenForfaitaireWaarde;
                    case DeelWaarde.ItemDefault:
                        return DhItem.HeeftEigenDefaultWaarde;
                }
            }
            return false;
        }

        public void DeelReset(DeelWaarde waarde)
        {
            // ItemBereik clears the bouwkundig and courant ranges but leaves AbsoluutBereik
            // untouched; ItemOngeldig changes nothing.
            switch (waarde)
            {
                case DeelWaarde.ItemWaarde: DhItem.Waarde = null; break;
                case DeelWaarde.ItemBereik:
                    DhItem.BouwkundigBereik = null;
                    DhItem.CourantBereik = null;
                    break;
                case DeelWaarde.ItemForfaitaire: DhItem.ForfaitaireWaarde = null; break;
                case DeelWaarde.ItemDefault: DhItem.DefaultWaarde = null; break;
            }
        }

        public bool HeeftMethode
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                return DhItem.Methode != null;
            }
        }

        public bool HeeftEigenMethode
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                return DhItem.HeeftEigenMethode;
            }
        }

        /// <summary>
        /// Het item is een itemcontainer als het zelf de eigenschap is.
        /// </summary>
        public bool IsItemContainer
        {
            get
            {
                if (this.DhItem == null)
                {
                    return false;
                }
                // Reference comparison with the eigenschap found under its own guid, so only the
                // registered ItemEigenschap object itself counts as a container; ordinary items
                // with the same guid do not.
                return this == Eigenschap;
            }
        }

        public bool HeeftEigenBereik
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                // A range counts only when it is set and also marked as the item's own; a set but
                // inherited range does not make this true.
                if (DhItem.AbsoluutBereik != null)
                {
                    if (DhItem.HeeftEigenAbsoluutBereik)
                        return true;
                }

                if (DhItem.BouwkundigBereik != null)
                {
                    if (DhItem.HeeftEigenBouwkundigBereik)
                        return true;
                }

                if (DhItem.CourantBereik != null)
                {
                    if (DhItem.HeeftEigenCourantBereik)
                        return true;
                }

                return false;
            }
        }

        public bool HeeftWaardeIngevuld
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                // Unlike HeeftEigenWaarde, any value counts here, whether the item's own or not,
                // including a default or a fixed amount.
                return ItemDiensten.GeefDhItemWaarde(DhItem, "Bepalen waarde ingevuld") != null 
                    || DhItem.DefaultWaarde != null 
                    || DhItem.ForfaitaireWaarde != null;
            }
        }

        public bool HeeftEigenWaarde
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                return DhItem.HeeftEigenWaarde;
            }
        }
        
        public bool HeeftEigenForfaitaireWaarde
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                return DhItem.HeeftEigenForfaitaireWaarde;
            }
        }

        public bool HeeftEigenDefaultWaarde
        {
            get
            {
                if (DhItem == null)
                {
                    return false;
                }
                return DhItem.HeeftEigenDefaultWaarde;
            }
        }

        internal object GeefDeelWaarde(DeelWaarde deelWaarde)
        {
            if (DhItem == null)
                return null;

            // ItemBereik and ItemOngeldig have no single value and give null.
            switch (deelWaarde)
            {
                case DeelWaarde.ItemWaarde: return ItemDiensten.GeefDhItemWaarde(DhItem, "GeefDeelWaarde");
                case DeelWaarde.ItemForfaitaire: return DhItem.ForfaitaireWaarde;
                case DeelWaarde.ItemDefault: return DhItem.DefaultWaarde;
            }
            return null;

        }

        internal bool HeeftEigenDeelWaarde(DeelWaarde deelWaarde)
        {
            if (DhItem == null)
                return false;

            switch (deelWaarde)
            {
                case DeelWaarde.ItemWaarde: return DhItem.HeeftEigenWaarde;
                case DeelWaarde.ItemForfaitaire: return DhItem.HeeftEigenForfaitaireWaarde;
                case DeelWaarde.ItemDefault: return DhItem.HeeftEigenDefaultWaarde;
            }
            return false;
        }

        internal bool IsStringSerialiseerbaarType(eItemWaardeType eItemWaardeType)
        {
            // Only bool, date, int, double and string value types count; any other type gives
            // false.
            switch (eItemWaardeType)
            {
                case eItemWaardeType.DhBool:
                case eItemWaardeType.DhDatum:
                case eItemWaardeType.DhInt:
                case eItemWaardeType.DhDouble:
                case eItemWaardeType.DhString:
                    return true;
            }
            return false;
        }
    }
}
