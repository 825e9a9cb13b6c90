/*
 * Holds a fixed set of Guid identifiers as static readonly fields, which are parsed once when the
 * class is first used and compared by value.
 */
using System;

namespace GalreLin
{
    public class AKT
    {
        /// <summary>
        /// Guid cannot be a C# const, so these are static readonly; a malformed string on any line
        /// would throw during type initialization and make every field of AKT unreachable.
        /// </summary>
        public static readonly Guid VervangenCVketel = new Guid("fd5ac6d0-cd4d-4f2e-bd73-a53a54d8809b");
        public static readonly Guid DiverseAktiviteitenBijElkaar = new Guid("3055f506-1a83-4bde-9361-b86557354eac");
        
        public static readonly Guid InsulatingTheCavityComplete = new Guid("d201a7a2-1224-4009-8766-583ab4757937");
        public static readonly Guid InsulatingPitchedRoofInside = new Guid("bc7f1c95-218c-4de5-8720-5ccffe54d659");
        public static readonly Guid VloerisolatieAanbrengenThermokussensCompleet = new Guid("1bacad33-24fc-435c-8f13-1bfd2cbda32c");
        public static readonly Guid VloerisolatiePURSpuitenOnderzijdeVloerCompleet = new Guid("569446b9-cd92-4886-93b1-7b467e2d751f");
        public static readonly Guid PlaatsenPVPaneel = new Guid("8d9309cb-cf38-4a8d-b3ce-35691b9ebec6");
    }
}
