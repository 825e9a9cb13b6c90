/*
 * Holds a fixed set of Guid values, one for each named installation or building-part variant, so
 * other code in the assembly can refer to a variant by field name instead of repeating the
 * literal. Each value is parsed from its string once, when the class is first used, and is then
 * shared by every reader. The class has no methods and no state beyond these fields.
 */
using System;

namespace Regelgeving.Ezie
{
    /// <summary>
    /// Static and internal, so no instance is needed and the values can be reached only inside this
    /// assembly. All the field initializers run together before the first field read; if any string
    /// failed to parse, that first read would throw a TypeInitializationException and the class
    /// would stay unusable.
    /// </summary>
    internal static class EzieInstantieIds
    {
        /// <summary>
        /// These fields are not readonly, so any code in the assembly can assign a new Guid.
        /// Because they are static, such an assignment changes what every later reader sees. Guid
        /// is a struct, so comparisons against these fields test the value, not the field that
        /// holds it.
        /// </summary>
        internal static Guid KoelsysteemAbsorptie = new Guid("e4df4bf1-4c18-418c-ac7a-5b4ed016d1af");
        internal static Guid KoelsysteemCompressieElektrisch = new Guid("def95f90-e5c6-46b5-b1cb-3ba2285e6cd0");
        internal static Guid KoelsysteemCompressieGas = new Guid("4c95435f-29ef-470f-97fd-77430796acd4");
        internal static Guid KoelsysteemDauwpunt = new Guid("d61d1fa9-6e3d-422b-a7a2-93ef39ea93d0");
        internal static Guid KoelsysteemExterneKoudelevering = new Guid("d61d1fa9-6e3d-422b-a7a2-93ef39ea93d0");
        /// <summary>
        /// Field order carries no meaning, because every value is read by name.
        /// </summary>
        internal static Guid PVSysteem = new Guid("fba2b8f3-f7e0-48ad-82c9-c55b6b671156");
        internal static Guid VerwarmingssysteemExterneWarmtelevering = new Guid("a319bee0-2445-4f86-b2e1-d4a9624db1ea");
        internal static Guid VerwarmingssysteemGasCR = new Guid("de2008b7-46e0-4318-96a6-dbc7dad76abf");
        internal static Guid VerwarmingssysteemGasHR = new Guid("1ba3cb26-5615-46f8-a92b-279c2ded1b81");
        internal static Guid VerwarmingssysteemGasVR = new Guid("b4fccbe0-aac0-4abb-9913-405ff4fb783f");
        internal static Guid VerwarmingssysteemDirectLucht = new Guid("d2a817f3-05ee-40d2-a838-120a53c78112");
        internal static Guid VerwarmingssysteemLokaal = new Guid("292c7a0b-d5c8-4d8d-bb4b-9d131930d7fe");
        internal static Guid VerwarmingssysteemWarmtepompBodemWater = new Guid("acb4e03e-7d5b-48d1-9ce0-9ebead9eaec9");
        internal static Guid VerwarmingssysteemWarmtepompGrondwaterWater = new Guid("3a32ff91-ad55-4e44-86b5-dc43b4cad8e7");
        internal static Guid VerwarmingssysteemWarmtepompLuchtWater = new Guid("4f99fba5-ace3-457a-8c8a-72014f914c60");
        internal static Guid VerwarmingssysteemWarmtepompOppervlaktewaterWater = new Guid("8c93c48b-4d66-43ff-9475-7e701bc5e758");
        internal static Guid VerwarmingssysteemWKK = new Guid("824b4adc-687a-4443-864a-6ab43a29752f");
        internal static Guid TapwatersysteemElektroboiler = new Guid("bc45fef5-cbb8-4fa0-a830-bb2f978e1830");
        internal static Guid TapwatersysteemGeiser = new Guid("798c5fcd-1475-45a1-96e5-2a0e22538325");
        internal static Guid TapwatersysteemCW = new Guid("01704c64-2cb5-4484-aa45-139d90a9ec78");
        internal static Guid TapwatersysteemCombiCW = new Guid("7ee550f1-edfc-4533-a47e-882226672a2b");
        internal static Guid TapwatersysteemWarmtepompboiler = new Guid("b727904e-7f75-481c-82c5-78bf2c710d70");
        internal static Guid TapwaterDouchepijpWTW = new Guid("6a1c34c7-ea15-4435-add0-d2a9cd5d61eb");
        /// <summary>
        /// The Ventilatiesysteem fields differ only in their name suffixes, and each has its own
        /// string.
        /// </summary>
        internal static Guid VentilatiesysteemMechToeMechAfMetWTW = new Guid("f53cc5fb-0a78-4b65-b253-d412731f1376");
        internal static Guid VentilatiesysteemMechToeMechAfZonderWTW = new Guid("b3af6dd8-f62f-4d5c-9389-67f5d86a0145");
        internal static Guid VentilatiesysteemMechToeMechAfDecMetWTW = new Guid("16b2a66e-e8fc-4c94-98ac-4c154ca34d91");
        internal static Guid VentilatiesysteemNatToeMechAf = new Guid("e07f3e06-dbc0-4e7c-9f61-d89618b4e689");
        internal static Guid VentilatiesysteemMechToeNatAf = new Guid("3e8db909-e6d6-4eb1-b6ad-373ff11260c3");
        internal static Guid VentilatiesysteemNatToeNatAf = new Guid("58300e2f-9da1-4c98-a9e4-c4b7661a60e0");
        internal static Guid KlimaatsysteemExterneWarmtelevering = new Guid("9b67f835-5885-4082-9f07-5fe12536d693");
        internal static Guid ZonneboilerNaverwarmerElektrisch = new Guid("f2026bf0-70a5-4714-93e6-623f9d6c9f69");
        internal static Guid ZonneboilerNaverwarmerGas = new Guid("e7b194f7-2e76-4d5f-9fb7-862ec1cba129");
        internal static Guid ZonneboilerNaverwarmerLos = new Guid("66134468-5a1a-4028-a76b-bd046bc8a13d");
        internal static Guid KozijnMetGlas = new Guid("7ff63454-46b6-49fe-ac66-2b58ea565629");
    }
}
