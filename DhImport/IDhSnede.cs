/*
 * COM-visible view of DhSnede; the type is readable here only as an integer through
 * GeefSoortSnede, since SoortSnede itself is not declared.
 */
using System;
using System.Runtime.InteropServices;

using LorsaLin;
using DhGeometrie;

[Guid("FEC5A347-FFC1-4950-827B-901FABFFECF2")]
public interface IDhSnede
{
    string SnedeOmschrijving { get; set; }
    string CompCode { get; set; }
    int GeefSoortSnede();
    int VolgNummer { get; set; }
    bool Spiegelen { get; set; }
    DhGeRichting XRichtingTrans { get; set; }
    DhGeRichting YRichtingTrans { get; set; }
    DhGePunt OorsprongTrans { get; set; }
}
