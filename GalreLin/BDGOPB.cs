/*
 * Declares five fixed Guid identifiers as static readonly fields; names such as MetPlatDak and
 * BuitenKozijnMetFrame echo BDG entries but carry values distinct from them.
 */
using System;

namespace GalreLin
{
    public class BDGOPB
    {
        public static readonly Guid BuitenKozijnMetFrame = new Guid("c2bf528a-0dda-476c-8d0d-673028eaae74");
        public static readonly Guid MetPlatDak = new Guid("b344cbe2-5f92-480f-b7c0-7d112f127ed3");
        public static readonly Guid MetSleepDak = new Guid("02379877-cb4c-4fcb-889b-dc0bb2b5fd46");
        public static readonly Guid MetZadelDak = new Guid("bfe77935-3aff-451a-ae61-cf4c3034de38");
        public static readonly Guid DakvlakMetPaneelopties = new Guid("b135ed67-bc8a-49bb-84ac-d8298236b1bd");
    }
}
