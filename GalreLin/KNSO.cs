/*
 * Declares eight Guid identifiers and one shared list built from seven of them during class
 * initialization. Field initializers run top to bottom, so the list copies the Guid fields after
 * they are set. Moving the list above them would make it copy the fields before they are set.
 */
using System;
using System.Collections.Generic;

namespace GalreLin
{
    public class KNSO
    {
        public static readonly Guid KnoopDak_dak = new Guid("a9a5dab4-cf56-4cee-aba9-8ea7f0ad8866");
        public static readonly Guid KnoopDak_wand = new Guid("bd129f60-c883-4d7a-ad5d-3efb3c711b71");
        public static readonly Guid KnoopWandWand = new Guid("75734184-031a-4ee4-ae53-212063987342");
        public static readonly Guid KnoopWandKozijn = new Guid("857d6a75-b533-4846-89ff-109ada8d7e3c");
        public static readonly Guid KnoopVloerWand = new Guid("6bfae4c1-3df4-4813-a7f9-aba150eb5212");
        public static readonly Guid KnoopVloerDak = new Guid("fcdd90ab-fdbd-4867-bd20-e40cb6abf5ea");
        public static readonly Guid KnoopDak_dakkapel = new Guid("1d89c1dd-9971-437d-984c-82f462808f15");
        public static readonly Guid KnoopVloer_wand_vloer = new Guid("fe7d8b53-d76f-4182-91d9-ac3faeb54131");

        /// <summary>
        /// KnoopVloer_wand_vloer is not in this list, so code that iterates the list skips that id.
        /// The field is readonly, but the List is a single shared instance whose contents any
        /// caller can add to or clear, and every other reader sees such changes.
        /// </summary>
        public static readonly List<Guid> TemporaryAllKNSOs = new List<Guid>()
        {
            KnoopDak_dak,
            KnoopDak_wand,
            KnoopWandWand,
            KnoopWandKozijn,
            KnoopVloerWand,
            KnoopVloerDak,
            KnoopDak_dakkapel
        };
    }
}
