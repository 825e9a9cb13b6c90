/*
 * Defines Guid identifiers as static readonly fields that the type initializer sets once; after
 * that they are only read.
 */
using System;

namespace GalreLin
{
    public class CONSO
    {
        /// <summary>
        /// Each field in CONSO holds a distinct value, so any one of them can serve as a key in a
        /// Guid-keyed dictionary or a chain of equality tests without colliding.
        /// </summary>
        public static readonly Guid Vlak = new Guid("c127e8c4-85a4-4939-a915-2dc5873d7422");
        public static readonly Guid Dakconstructie = new Guid("831cb55d-df8f-412c-8106-46875b87ded8");
        public static readonly Guid GatConstructie = new Guid("80c3f2be-1cff-4001-b8c6-679a76c80e8a");
        public static readonly Guid Indelingsprincipe = new Guid("398e443b-f932-4a78-bf6d-c563f29f04c8");
        public static readonly Guid HorizontaalVlak = new Guid("8d10e4ca-3ba0-44fb-819e-2e5144e33e3a");
        public static readonly Guid VerticaalVlak = new Guid("19bda213-db78-41a7-aabf-3089c80e84e0");
        /// <summary>
        /// EPGInstallatie and RekenConstructie here differ from CON's fields of the same names, so
        /// CONSO.EPGInstallatie == CON.EPGInstallatie is false.
        /// </summary>
        public static readonly Guid EPGInstallatie = new Guid("3f306c07-45c6-4ce2-82b4-c2311ea6d5be");
        public static readonly Guid VloerBeganeGrond = new Guid("e19634db-32fb-444b-9f19-d3a62b05a4e3 ");
        public static readonly Guid VloerVerdiepings = new Guid("0a769273-d7ef-4cb1-95d9-c2d895ae2465");
        public static readonly Guid VloerKruipruimte = new Guid("7cf0c949-c248-438e-a5bb-fb51a1d23deb");
        public static readonly Guid RekenConstructie = new Guid("a9f0e645-33c6-48fe-9d99-06df0c8915c2");
    }
}
