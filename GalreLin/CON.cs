/*
 * Holds a fixed set of Guid identifiers as static readonly fields that other code reads for
 * comparison or assignment. Each value is parsed from its string once, when the class is first
 * touched, and never changes afterwards. The class has no methods or instance state.
 */
using System;

namespace GalreLin
{
    public class CON
    {
        /// <summary>
        /// Each value is parsed by the Guid(string) constructor inside the type initializer. A
        /// mistyped string throws there, and from then on any access to any field of CON fails with
        /// TypeInitializationException.
        /// </summary>
        public static readonly Guid Ruimtevlak = new Guid("9f557711-4c2d-423f-9beb-0850b5594213");
        public static readonly Guid CylebexVerticaalVlakGevel = new Guid("943f4084-5ffd-45ac-a12a-74b22c052665");
        public static readonly Guid CylebexVerticaalVlakWoningScheider = new Guid("c6234c3e-b848-4900-8b19-91814483c9f2");
        public static readonly Guid CylebexVerticaalVlakBinnenwand = new Guid("a877f711-cadc-41a8-b005-8609fac110da");
        public static readonly Guid CylebexDakConstructie = new Guid("5c13c64b-2577-4f1e-959d-7c788cf3011c");
        public static readonly Guid CylebexHorizontaalVlakVloer = new Guid("b806e2a3-c041-4427-a704-5a152e0b97a3");
        public static readonly Guid CylebexIndelingsprincipePrincipePlattegrond = new Guid("e18f9ef1-229d-452a-8af9-34faedab9ec7");
        public static readonly Guid CylebexVlakRuimtevlak = new Guid("d70a88f2-c21d-4fea-998a-ab418562ea72");
        public static readonly Guid CylebexGatConstructieKozijn = new Guid("aa12fa5b-63f6-42f9-a74a-45ed4ee41781");
        public static readonly Guid CylebexGatConstructieTrapgat = new Guid("92cd35a2-e0e4-4a3b-abe3-809c2f10f448");
        public static readonly Guid CylebexGatConstructieLoggia = new Guid("2d5c8e8f-50ad-4b60-b6ea-a125c9776a5d");
        public static readonly Guid CylebexGatConstructieDakraam = new Guid("6d972c89-9916-48db-aac3-0387719eab35");
        public static readonly Guid CylebexGatConstructieDakkapel = new Guid("415ac2cf-5f95-4965-bbbf-fd3ce5256586");
        public static readonly Guid CylebexGatConstructieDakdoorvoer = new Guid("3b2b0a60-1ba2-4c98-8b6d-be0766156716");
        /// <summary>
        /// EPGInstallatie and RekenConstructie share names with CONSO fields but hold different
        /// values, so write the owning class wherever they are compared.
        /// </summary>
        public static readonly Guid EPGInstallatie = new Guid("e2c8f2d9-3584-4b2b-a441-b93858f2df01");
        public static readonly Guid CylebexHorizontaalVlakBalkon = new Guid("5a299da9-e6b6-40b0-bb1e-f1a15b5e17a0");
        public static readonly Guid GatConstructieVide = new Guid("100a1609-a77e-4dea-aac6-180922586adb");
        public static readonly Guid RekenConstructie = new Guid("b8b74b23-7a25-49b8-accb-45cdccec14c3");
    }
}
