/*
 * Declares another set of Guid identifiers for lookup and comparison; they are read-only once the
 * type initializer has parsed them.
 */
using System;

namespace GalreLin
{
    public class CONKM
    {
        public static readonly Guid Nieuw1 = new Guid("23f5298b-2849-47a9-8090-2a99ea5ec189");
        public static readonly Guid Nieuw2 = new Guid("0f629aad-9591-4803-9601-bc63b905b082");
        public static readonly Guid Nieuw3 = new Guid("25199405-f335-4421-8982-3ad47963d0ee");
        public static readonly Guid Nieuw4 = new Guid("aa66980c-a6b4-4eaf-8be3-4907923db098");
        public static readonly Guid Nieuw6 = new Guid("b5546a8c-0406-489c-9d05-0d40aeedf2b5");
        public static readonly Guid Nieuw7 = new Guid("389c92fe-f6e0-4257-bf56-79590eb9428b");
        public static readonly Guid Nieuw8 = new Guid("bcbd66db-7cc5-495d-9ea5-ab1090f8cf11");
        public static readonly Guid Onderlegger = new Guid("6dda7269-c837-47ca-83b1-39518f037a35");
        public static readonly Guid OnderleggerTrapgat = new Guid("870c05ce-eabb-48ce-ad59-566af3dfb1b0");
        public static readonly Guid OnderleggerLoggiagat = new Guid("b45b5271-8836-4e08-b876-e5a13d368e3c");
        public static readonly Guid OnderleggerDakraam = new Guid("5f163b50-f92e-4134-b885-371a70a71c41");
        public static readonly Guid OnderleggerDakkapel = new Guid("61b3854a-a2e8-428e-87ee-4c45995e64ef");
        public static readonly Guid OnderleggerDakdoorvoer = new Guid("7a50b556-0203-4be8-b3dc-cac631a17bd7");
        /// <summary>
        /// EmptyEPGInstallatie and EmptyRekenConstructie hold the identical value, so an equality
        /// test cannot tell them apart and either matches wherever the other is expected. Giving
        /// one of them a new string makes them compare unequal from then on.
        /// </summary>
        public static readonly Guid EmptyEPGInstallatie = new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395");
        public static readonly Guid OnderleggerBalkon = new Guid("c5ac3cc4-d79c-4118-aef5-275508c24fe7");
        public static readonly Guid OnderleggerVide = new Guid("bdaf56a9-f0bc-4e9a-a49d-a94fab1d32cb");
        /// <summary>
        /// This matches EmptyEPGInstallatie above, yet neither equals the like-named fields of
        /// CONST or CONVO, which hold other values.
        /// </summary>
        public static readonly Guid EmptyRekenConstructie = new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395");
    }
}
