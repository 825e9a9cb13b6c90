using DhObject;
using System;

namespace JalviRix.BouwModel
{
    public class Kenmerk : DeelObject
    {
        /// <summary>
        /// Koppel aan DhKenmerk, dit is tijdens de DhModel context.
        /// </summary>
        public DhKenmerk DhKenmerk
        {
            get
            {
                return DhDbObject as DhKenmerk;
            }
            private set
            {
                DhDbObject = value;
            }
        }
        private static Kenmerk MaakIntern(DhKenmerk dhKenmerk)
        {
            Kenmerk kenmerk = new Kenmerk();

            kenmerk.DhKenmerk = dhKenmerk;
            // The cache holds only weak references, so unused characteristics can be collected. A
            // live entry is kept, and only a dead one is replaced.
            BouwModel.HuidigModel.KenmerkDictionary.AddOrUpdate(
                dhKenmerk,
                new WeakReference(kenmerk),
                (p, r) => r.Target == null ? new WeakReference(kenmerk) : r);
            return kenmerk;
        }

        /// <summary>
        /// Zoek het kenmerk via een weak referentie in de cache of maak het kenmerk opnieuw.
        /// </summary>
        /// <param name="dhKenmerk"></param>
        /// <returns></returns>
        public static Kenmerk MaakOfZoekKenmerk(DhKenmerk dhKenmerk)
        {
            Kenmerk kenmerk = null;
            WeakReference referentie = null;

            if (!BouwModel.HuidigModel.KenmerkDictionary.TryGetValue(dhKenmerk, out referentie))
            {
                kenmerk = MaakIntern(dhKenmerk);
            }
            else
            {
                // The target can be collected between the lookup and this read; a new instance is
                // then made and cached.
                kenmerk = referentie.Target as Kenmerk;
                if (kenmerk == null)
                {
                    kenmerk = MaakIntern(dhKenmerk);
                }
            }

            // The type is set again on every lookup, so a class without a registered type sets it
            // to null.
            kenmerk.DeelObjectType = DeelObjectType.Geef(dhKenmerk.KlasseId);

            return kenmerk;
        }

        /// <summary>
        /// Als een kenmerk onderdeel uitmaakt van een itemcontainer wordt het niet gezocht maar is de indirecte variant afdoende.
        /// </summary>
        public static Kenmerk MaakKenmerkVoorItemContainer(DhKenmerk dhKenmerk)
        {
            return MaakIntern(dhKenmerk);
        }
    }
}
