/*
 * Supplies Guid identifiers as shared static readonly values, parsed once when the class is first
 * used and read-only afterwards.
 */
using System;

namespace GalreLin
{
    public class CONST
    {
        /// <summary>
        /// Empty, EmptyEPGInstallatie and EmptyRekenConstructie all hold the same value, so testing
        /// a Guid against any one of them also matches the other two.
        /// </summary>
        public static readonly Guid Empty = new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a");
        public static readonly Guid Binnenwand = new Guid("935d504e-567c-4b15-9aa6-59b5e68a3abd");
        public static readonly Guid Gevel = new Guid("9b094b41-d691-4c1a-9847-aa75b80e2b31");
        public static readonly Guid Woningscheider = new Guid("d63df051-5b7b-49f5-8780-6ecc86a06b54");
        public static readonly Guid PrincipePlattegrond = new Guid("fd8db6d9-b676-4497-873e-93d038b5282e");
        public static readonly Guid Vloer = new Guid("8c82b48b-5eb3-42dc-b07a-42f33505ab3b");
        /// <summary>
        /// CONST.Ruimtevlak differs in value from CON.Ruimtevlak, so the two are not
        /// interchangeable in comparisons.
        /// </summary>
        public static readonly Guid Ruimtevlak = new Guid("9d9fafa5-d5fc-4b72-9c12-2d21ca2ced0d");
        public static readonly Guid Dak = new Guid("64d589de-ce62-4824-bfc1-9fcf9e37fd16");
        public static readonly Guid Dakraam = new Guid("bbe726e1-7df4-4ab3-a3fa-2f8d156085dd");
        public static readonly Guid Dakkapel = new Guid("e0d8f30a-f157-4527-a971-05d5573386f9");
        public static readonly Guid Dakdoorvoer = new Guid("9e6ec259-4646-4c5c-8a3a-95b9fe337be5");
        public static readonly Guid Kozijn = new Guid("d9fed196-74cf-4040-a3f2-fc2e70b2cc1c");
        public static readonly Guid Trapgat = new Guid("fd11d531-2042-418c-982d-88fee519d5fb");
        public static readonly Guid LoggiaGat = new Guid("cd0511bc-8cc5-443f-b2fa-23c020f126f4");
        /// <summary>
        /// This equals Empty above. A dictionary keyed on Guid sees this field and Empty as one
        /// key, and adding both with Add throws ArgumentException for the second.
        /// </summary>
        public static readonly Guid EmptyEPGInstallatie = new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a");
        public static readonly Guid Balkon = new Guid("ee95af35-06be-4989-ac68-677683fb4b91");
        public static readonly Guid VideGat = new Guid("2e7aa2e3-f471-4910-b6e8-3801bd421ace");
        public static readonly Guid EmptyRekenConstructie = new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a");
    }
}
