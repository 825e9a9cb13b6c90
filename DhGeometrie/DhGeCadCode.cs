/*
 * A static lookup table of fixed text codes: four properties return constant marker names, and the
 * GeefProjectieTypeCode overloads turn a model type, a section or view type, a free-drawing type
 * or a shell strategy into a one-character projection-type code. Two reverse lookups turn a code
 * back into a SnedeType or SchillenEnum value. The class holds no state, so calls need no order.
 * Inputs the tables do not cover give an empty string or a fallback enum value, except the
 * numbered-alternative overload, which can return null.
 */
namespace DhGeometrie
{
    public class DhGeCadCode
    {
        /// <summary>
        /// Code gatdefinitie in Cad.
        /// </summary>
        public static string GatDefinitieCode
        {
            get { return "DhGatDefinitie"; }
        }


        /// <summary>
        /// Code verlies in Cad.
        /// </summary>
        public static string VerliesOppervlakCode
        {
            get { return "verlies_oppervlak"; }
        }

        /// <summary>
        /// Code voor verwijzing naar object.
        /// </summary>
        public static string ObjectVerwijzingCode
        {
            get { return "ObjectVerwijzing"; }
        }

        /// <summary>
        /// Code voor bouwlaagnaam.
        /// </summary>
        public static string StoreyLevel
        {
            get { return "StoreyLevel"; }
        }

        /// <summary>
        /// Geef code bij projectietype.
        /// </summary>
        /// <param name="ModelType">Het tekentype van het model.</param>
        /// <returns>De projectietypecode.</returns>
        public static string GeefProjectieTypeCode(DhGe3DModelType ModelType)
        {
            // Case matters: a 3D model gets upper-case "Z" and a 2.5D model gets lower-case "z".
            switch (ModelType)
            {
                case (DhGe3DModelType.ModelType3D):
                    return "Z";
                case (DhGe3DModelType.ModelType2D5):
                    return "z";
            }
            // Any other model type falls through to the empty string instead of throwing.
            return "";
        }

        /// <summary>
        /// Geef code bij projectietype.
        /// </summary>
        /// <param name="_SnedeType">Het type snede.</param>
        /// <returns>De projectietypecode.</returns>
        public static string GeefProjectieTypeCode(SnedeType _SnedeType)
        {
            switch (_SnedeType)
            {
                case (SnedeType.Symbool):
                    return "9";
                case (SnedeType.VoorAanzicht):
                    return "I";
                case (SnedeType.LinkerAanzicht):
                    return "J";
                case (SnedeType.AchterAanzicht):
                    return "L";
                case (SnedeType.RechterAanzicht):
                    return "K";
                case (SnedeType.BovenAanzicht):
                    return "M";
                case (SnedeType.OnderAanzicht):
                    return "N";
                case (SnedeType.SnedeNaarOnder):
                    return "O";
                case (SnedeType.SnedeNaarLinks):
                    return "P";
                case (SnedeType.SnedeNaarAchter):
                    return "R";
                case (SnedeType.SnedeNaarRechts):
                    return "Q";
                case (SnedeType.SnedeNaarVoor):
                    return "S";
                case (SnedeType.SnedeNaarBoven):
                    return "T";
            }
            // Values without a case, such as SnedeType.OnbekendeSnede, give the empty string.
            return "";
        }

        /// <summary>
        /// Geef het type snede bij de projectie type code.
        /// </summary>
        /// <param name="ProjectieTypeCode">De projectie type code.</param>
        /// <returns>Het type snede.</returns>
        public static SnedeType GeefSnedeTypeBijProjectieTypeCode(string ProjectieTypeCode)
        {
            // This reverses only the single-argument SnedeType overload; codes from the Invoegbaar
            // table decode differently, e.g. "I" gives VoorAanzicht, not LinkerAanzicht.
            // Comparison is exact and case-sensitive, so "i" gives OnbekendeSnede, and a null
            // argument throws on the first Equals call.
            if (ProjectieTypeCode.Equals("9"))
                return SnedeType.Symbool;
            if (ProjectieTypeCode.Equals("I"))
                return SnedeType.VoorAanzicht;
            if (ProjectieTypeCode.Equals("J"))
                return SnedeType.LinkerAanzicht;
            if (ProjectieTypeCode.Equals("L"))
                return SnedeType.AchterAanzicht;
            if (ProjectieTypeCode.Equals("K"))
                return SnedeType.RechterAanzicht;
            if (ProjectieTypeCode.Equals("M"))
                return SnedeType.BovenAanzicht;
            if (ProjectieTypeCode.Equals("N"))
                return SnedeType.OnderAanzicht;
            if (ProjectieTypeCode.Equals("O"))
                return SnedeType.SnedeNaarOnder;
            if (ProjectieTypeCode.Equals("P"))
                return SnedeType.SnedeNaarLinks;
            if (ProjectieTypeCode.Equals("R"))
                return SnedeType.SnedeNaarAchter;
            if (ProjectieTypeCode.Equals("Q"))
                return SnedeType.SnedeNaarRechts;
            if (ProjectieTypeCode.Equals("S"))
                return SnedeType.SnedeNaarVoor;
            if (ProjectieTypeCode.Equals("T"))
                return SnedeType.SnedeNaarBoven;
            // Every unmatched code, including the empty string, ends here.
            return SnedeType.OnbekendeSnede;
        }

        /// <summary>
        /// Geef code bij projectietype.
        /// </summary>
        /// <param name="_SnedeType">Het type snede.</param>
        /// <param name="AlternatiefNummer">Het alternatieve nummer</param>
        /// <returns>De projectietypecode.</returns>
        public static string GeefProjectieTypeCode(SnedeType _SnedeType, int AlternatiefNummer)
        {
            // The section type is not used; only the number picks a letter. Example: 0 gives "U"
            // and 4 gives "Y".
            string retourString = "UVWXY";
            // Numbers from 5 upward skip the indexer, but a negative number passes this test and
            // makes the string indexer throw IndexOutOfRangeException.
            if (AlternatiefNummer < retourString.Length)
                return retourString[AlternatiefNummer].ToString();
            // Unlike the other overloads, an out-of-range number gives null, not the empty string.
            return null;
        }

        /// <summary>
        /// Geef code bij projectietype.
        /// </summary>
        /// <param name="_SnedeType">Het type snede.</param>
        /// <param name="Invoegbaar">Of het om een invoegbaar bouwdeel gaat.</param>
        /// <returns>De projectietypecode.</returns>
        public static string GeefProjectieTypeCode(SnedeType _SnedeType, bool Invoegbaar)
        {
            // For non-insertable parts the result is the same as the single-argument overload.
            if (!Invoegbaar)
                return GeefProjectieTypeCode(_SnedeType);
            // This table reuses letters for different directions: "I", "J" and "K" each belong to
            // both a view and a section direction, and "6" and "7" also appear in the
            // shell-strategy codes, so a code from here cannot be mapped back to one direction.
            switch (_SnedeType)
            {
                case SnedeType.VoorAanzicht:
                    return "6";
                case SnedeType.LinkerAanzicht:
                    return "I";
                case SnedeType.AchterAanzicht:
                    return "7";
                case SnedeType.RechterAanzicht:
                    return "J";
                case SnedeType.BovenAanzicht:
                    return "K";
                case SnedeType.OnderAanzicht:
                    return "L";
                case SnedeType.SnedeNaarOnder:
                    return "H";
                case SnedeType.SnedeNaarLinks:
                    return "N";
                case SnedeType.SnedeNaarAchter:
                    return "I";
                case SnedeType.SnedeNaarRechts:
                    return "O";
                case SnedeType.SnedeNaarVoor:
                    return "J";
                case SnedeType.SnedeNaarBoven:
                    return "K";
            }
            // SnedeType.Symbool has no case here, so an insertable symbol gets the empty string.
            return "";
        }

        /// <summary>
        /// Geef code bij projectietype.
        /// </summary>
        /// <param name="VrijTekenen">Type geometrie vrij tekenen.</param>
        /// <returns>De projectietypecode.</returns>
        public static string GeefProjectieTypeCode(VrijTekenenEnum VrijTekenen)
        {
            // The digits "0" to "5" follow the declaration order of VrijTekenenEnum, but the
            // switch names each member, so reordering the enum does not change the codes.
            switch (VrijTekenen)
            {
                case VrijTekenenEnum.VrijTekenenAanzichtLijn:
                    return "0";
                case VrijTekenenEnum.VrijTekenenAanzichtArcering:
                    return "1";
                case VrijTekenenEnum.VrijTekenenAanzichtCompleet:
                    return "2";
                case VrijTekenenEnum.VrijTekenenSnedeLijn:
                    return "3";
                case VrijTekenenEnum.VrijTekenenSnedeArcering:
                    return "4";
                case VrijTekenenEnum.VrijTekenenSnedeCompleet:
                    return "5";
            }
            return "";
        }

        /// <summary>
        /// Geef code bij schilstrategie.
        /// </summary>
        /// <param name="Schillen">Schilstrategie.</param>
        /// <returns>De projectietypecode.</returns>
        public static string GeefProjectieTypeCode(SchillenEnum Schillen)
        {
            // SchillenEnum.Geen has no case and gives the empty string.
            switch (Schillen)
            {
                case SchillenEnum.SnedeSchil:
                    return "6";
                case SchillenEnum.AanzichtSchil:
                    return "7";
                case SchillenEnum.VlakaanzichtSchil:
                    return "8";
                case SchillenEnum.NietOmlijndAanzichtSchil:
                    return "G";
            }
            return "";
        }

        /// <summary>
        /// Geef het schilstrategie bij de projectie type code.
        /// </summary>
        /// <param name="ProjectieTypeCode">De projectie type code.</param>
        /// <returns>Het type schilstrategie.</returns>
        public static SchillenEnum GeefSchillenTypeBijProjectieTypeCode(string ProjectieTypeCode)
        {
            // A switch on a null string matches no case, so null or an unknown code gives
            // SchillenEnum.Geen without throwing.
            switch (ProjectieTypeCode)
            {
                case "6":
                    return SchillenEnum.SnedeSchil;
                case "7":
                    return SchillenEnum.AanzichtSchil;
                case "8":
                    return SchillenEnum.VlakaanzichtSchil;
                case "G":
                    return SchillenEnum.NietOmlijndAanzichtSchil;
            }
            return SchillenEnum.Geen;
        }

        /// <summary>
        /// De enumeraties voor vrij tekenen.
        /// </summary>
        public enum VrijTekenenEnum
        {
            /// <summary>
            /// Member order matches the digit codes, but nothing in this file reads the numeric
            /// values.
            /// </summary>
            VrijTekenenAanzichtLijn,
            VrijTekenenAanzichtArcering,
            VrijTekenenAanzichtCompleet,
            VrijTekenenSnedeLijn,
            VrijTekenenSnedeArcering,
            VrijTekenenSnedeCompleet
        }

        /// <summary>
        /// De enumeraties voor schilstrategie.
        /// </summary>
        public enum SchillenEnum
        {
            SnedeSchil,
            AanzichtSchil,
            VlakaanzichtSchil,
            NietOmlijndAanzichtSchil,
            /// <summary>
            /// Fallback value of the reverse lookup; it has no code of its own.
            /// </summary>
            Geen
        }
    }
}
