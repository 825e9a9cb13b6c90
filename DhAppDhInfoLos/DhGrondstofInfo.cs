/*
 * Holds one raw-material record as filled by the DhGrondstoffenDbInfo text readers and exposed
 * through IDhGrondstofInfo; it does no validation, and its properties start as null, zero or
 * false.
 */
using System;
using System.Runtime.InteropServices;
using IDhAppDhInfoLos;

namespace DhAppDhInfoLos
{
    [Guid("17540005-F682-4CD7-9CD1-E58E610F5B07")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGrondstofInfo : IDhGrondstofInfo
    {
        public string GrondstofId { get; set; }
        public string Omschrijving { get; set; }
        public string DOT { get; set; }
        public string StoragePad { get; set; }
        public string CadCode { get; set; }
        public Int32 ALFACode { get; set; }
        public bool Steenachtig { get; set; }
        public string Afbeeldstijl { get; set; }
        public string RevitGrondstofId { get; set; }
    } // class
}
