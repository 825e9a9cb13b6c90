/*
 * COM-visible contract for a component's geometry: description and file location strings, adding
 * sections and properties, and writing geometry info to a named file.
 */
using System;
using System.Runtime.InteropServices;
using DhImport;

[Guid("66CAC671-7505-4EAF-BBF5-AC99C76A1292")]
public interface IDhCompGeometrie
{
    string Omschrijving { get; set; }
    string GeometrieFileNaam { get; set; }
    string GeometrieDirectory { get; set; }
    string DefinitieCadTekening { get; set; }
    int VoegSnedeToe(DhSnede Snede);
    int AantalEigenschappen();
    int VoegEigenschapToe(DhEigenschapRecord Eigenschap);
    bool SchrijfGeometrieInfo(string BestandsNaam);
    string GeefVoorportaalPad();
}
