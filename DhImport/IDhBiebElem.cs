using System;
using System.Runtime.InteropServices;

using DhGeometrie;

/// <summary>
/// Library element as imported: code, material, geometry file, parent link and placement by origin,
/// mirroring, angles and displacement.
/// </summary>
[Guid("3F21D78A-AAFF-469D-B0D1-715AD3B09BB6")]
public interface IDhBiebElem
{
    string Code { get; set; }
    string ComponentType { get; set; }
    string Omschrijving { get; set; }
    string SolradexMateriaalCode { get; set; } // SOLRADEX materiaal code
    bool IsMat { get; set; }
    bool IsGevormd { get; set; }
    string GeometrieFileNaam { get; set; }
    string Parent { get; set; }
    int ParentIndex { get; set; }
    DhGePunt Oorsprong { get; set; }
    bool Gespiegeld { get; set; }
    double HoekX { get; set; }
    double HoekY { get; set; }
    double HoekZ { get; set; }
    DhGePunt Verplaatsing { get; set; }
    /// <summary>
    /// True when the element comes from a component; false when it is entered manually.
    /// </summary>
    bool IsComponent { get; set; } // Indien manueel invoeren of uit component
    bool UitSolradexGeexporteerd { get; set; }
    DhGePunten ReferentiePunten { get; set; } // tbv component / aangelegd in solradex en geexporteerd
    DhGePunten ControlePunten { get; set; } // tbv component / aangelegd in solradex en geexporteerd
    DhGePunten ControlePuntenPlaatsing { get; set; } // tbv component geplaatst
    DhGePolylijn Poly { get; set; }
    DhGeOppervlak Oppervlak { get; set; }
}
