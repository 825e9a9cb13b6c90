/*
 * Abstract profile base whose constructors pass straight to the base object; it reads a numeric
 * value from one item of its instance and offers two static comparisons for sorting profiles, by
 * deviating execution and size or by name.
 */
using DhGebouwModel;
using DhObject;
using System;
using System.Collections.Generic;

namespace TelroRix
{
    public abstract class DhKozijnBasisProfiel : DhKozijnBasisObject
    {
        protected DhKozijnBasisProfiel()
        {
        }

        public DhKozijnBasisProfiel(DhInstantie instantie) : base(instantie)
        {
        }

        internal DhKozijnBasisProfiel(DhInstantie instantie, DhInstantiesModel project) : base(instantie, project)
        {
        }

        protected DhKozijnBasisProfiel(DhKozijnProfiel bron, bool temp)
            : base(bron, temp)
        {
        }

        /// <summary>
        /// Looks up the item with a fixed Guid and parses its Waarde as a double. DefaultWaarde is
        /// tried only when Waarde is null, so a non-numeric Waarde yields null with no fallback; a
        /// missing item also yields null.
        /// </summary>
        public double? Uwaarde
        {
            get
            {
                double result = -1;
                DhItem item = Instantie.Items[new Guid("b5f140d3-f8b8-495c-ba34-425b46db3490")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        if (double.TryParse(item.Waarde.ToString(), out result))
                        {
                            return result;
                        }
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        if (double.TryParse(item.DefaultWaarde.ToString(), out result))
                        {
                            return result;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Base behaviour reports nothing missing and hands back an empty list; derived classes may
        /// override it.
        /// </summary>
        internal virtual bool OntbrekendePasvormen(out List<string> ontbreken)
        {
            ontbreken = new List<string>();
            return false;
        }

        /// <summary>
        /// Profiles without a deviating execution come first, then Breedte ascending, then Diepte
        /// ascending. Example: plain x with Breedte 60 against deviating y with Breedte 40 gives
        /// -1, since the deviation check outranks width. A non-null x against a null y gives 1.
        /// </summary>
        public static int SorteerOpAfwijking(DhKozijnBasisProfiel x, DhKozijnBasisProfiel y)
        {
            if (x != null
                && y != null)
            {
                if (
                    !x.HeeftAfwijkendeUitvoering
                    && y.HeeftAfwijkendeUitvoering
                    )
                {
                    return -1;
                }
                else if (
                    x.HeeftAfwijkendeUitvoering
                    && !y.HeeftAfwijkendeUitvoering
                    )
                {
                    return +1;
                }
                else if (x.Breedte < y.Breedte)
                {
                    return -1;
                }
                else if (x.Breedte > y.Breedte)
                {
                    return +1;
                }
                else if (x.Diepte < y.Diepte)
                {
                    return -1;
                }
                else if (x.Diepte > y.Diepte)
                {
                    return +1;
                }
                return 0;
            }
            else if (x != null)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// String.Compare orders Naam culture-sensitively, and a null Naam sorts before any
        /// non-null one.
        /// </summary>
        public static int SorteerOpNaam(DhKozijnBasisProfiel x, DhKozijnBasisProfiel y)
        {
            return String.Compare(x.Naam, y.Naam);
        }
    }
}
