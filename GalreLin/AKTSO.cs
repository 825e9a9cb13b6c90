/*
 * Declares a larger list of fixed Guid identifiers, and several of the names extend entries in
 * AKT, such as PlaatsenPVPaneelPlatDak and PlaatsenPVPaneelSchuinDak beside AKT.PlaatsenPVPaneel.
 * None of the values here match any value in AKT, so a Guid taken from one class never equals a
 * field of the other. Code must therefore compare against the class it expects.
 */
using System;

namespace GalreLin
{
    public class AKTSO
    {
        /// <summary>
        /// Each field is its own static readonly Guid, so it can be read without creating an AKTSO
        /// instance and cannot be reassigned after type initialization.
        /// </summary>
        public static readonly Guid VervangenCVCombiketelCompleet = new Guid("626d191f-982c-4e2e-9283-8f08862a167a");
        public static readonly Guid CombiwarmtepompBodemCompleet = new Guid("27553c00-69ea-4a32-bb93-2098418ff6c6");
        public static readonly Guid CombiwarmtepompLuchtWaterCompleet = new Guid("06ae1f74-5319-4802-8f38-44210d5885da");
        public static readonly Guid VloerverwarmingAanleggenCompleet = new Guid("da4ef886-4b51-45ff-97fc-aa1e025910ed");
        public static readonly Guid LTConvectorenPlaatsen = new Guid("bcc73f4d-2824-4edd-9701-725f2546784a");
        public static readonly Guid PlaatsenPVPaneelPlatDak = new Guid("e87aefb2-e1e3-4776-a234-d3e6b6beea79");
        public static readonly Guid PlaatsenPVPaneelSchuinDak = new Guid("0e489a88-c701-4f18-ad13-48fb86afc338");
        public static readonly Guid PlaatsenOmvormerEnBekabelingNaarMeterkast = new Guid("039910ff-4e2b-44f5-a64a-2eb396862d4f");
        public static readonly Guid InductieKookplaatPlaatsen = new Guid("7abce9e6-6c38-44c2-8527-5992329931e4");
        public static readonly Guid ExtraGroepTBVZwareApparatuurCompleet = new Guid("dcdbfc21-bb0f-4222-9095-e8fa6821a74b");
        public static readonly Guid GlasVervangenVoorHrPlusPlusGlas = new Guid("d1643e99-273a-4b1f-8b44-b45fcef2e1a8");
        public static readonly Guid PlatDakNaisolerenBinnenzijde = new Guid("7a4a6b35-fda6-4161-a705-4f4302012a53");
        public static readonly Guid PlatDakNaisolerenBuitenzijde = new Guid("4fe3a7f1-5772-4872-b6ea-81cb3507b558");
        public static readonly Guid BuitenGevelIsolatieAanbrengenSteenstrips = new Guid("e30e2508-36a8-4d4a-93e8-ca082cab4cc5");
        public static readonly Guid BuitenGevelIsolatieAanbrengenStucwerk = new Guid("756bab3e-2bfe-465a-adb8-c5bca8d8985e");
        public static readonly Guid VoorzetWandPlaatsenCompleet = new Guid("557da885-ac12-4a35-9dd9-1f6d5418267d");
        /// <summary>
        /// InsulatingPitchedRoofExterior pairs by name with AKT.InsulatingPitchedRoofInside, but it
        /// holds its own separate value.
        /// </summary>
        public static readonly Guid InsulatingPitchedRoofExterior = new Guid("7d2e483d-745d-42c3-ba65-cce0d27f7618");

        public static readonly Guid FacadeApplyInsulatedCarpentry = new Guid("5349cd72-4b76-4eda-a168-6e11c9768779");
    }
}
