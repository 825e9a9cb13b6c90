/*
 * Holds distinct Guid identifiers whose names repeat the Dakvlak and Dakkapel entries of BDG, with
 * the Dakvlak prefix dropped. Each value is parsed once at type initialization.
 */
using System;

namespace GalreLin
{
    public class BDGKM
    {
        public static readonly Guid KozijnZonderDeur = new Guid("7493ccf2-78a8-44ec-a841-cdcf2720fdd4");
        public static readonly Guid KozijnMetDeur = new Guid("9ce998a5-eb1b-4886-aea5-e67555cc6344");
        public static readonly Guid KleineDakkapelHoutGeisoleerd = new Guid("5d7f6b87-ee62-4846-9665-b3a480e98194");
        public static readonly Guid GroteDakkapelHoutGeisoleerd = new Guid("5600f2d5-a804-4b85-99f7-897a11e83f4d");
        public static readonly Guid DakkapelSleepDak = new Guid("399ac6e1-e2a4-4bb3-b0f0-185aca2dbdc7");
        /// <summary>
        /// Shares its name with BDG.DakkapelMetZadelDak but holds a different value, so references
        /// must name the class as well.
        /// </summary>
        public static readonly Guid DakkapelMetZadelDak = new Guid("6b655a78-6cc7-4189-b463-1c49eab8b0ca");
        /// <summary>
        /// EmptyDakkapel here differs in value from the EmptyDakkapel fields in BDGMS and BDGPAT.
        /// </summary>
        public static readonly Guid EmptyDakkapel = new Guid("fd843c50-d0a5-4614-aeb3-20e501efb2f3");
        public static readonly Guid HellendZonderPanelen = new Guid("cf16290e-e8a4-4c35-a427-36be54e5d4e6");
        public static readonly Guid HellendMetPanelen = new Guid("6dbeb31b-c345-468b-9050-99e2dcbaa324");
        public static readonly Guid HellendMetInDakPanelen = new Guid("d3a62df2-1b7f-4050-92c6-a3191ba39a1e");
        public static readonly Guid PlatZonderPanelen = new Guid("aed32e85-1162-46fa-8a29-5c477adf52f7");
        public static readonly Guid PlatMetPanelen = new Guid("8732afe5-7dbd-4964-9c54-d127b8126954");
    }
}
