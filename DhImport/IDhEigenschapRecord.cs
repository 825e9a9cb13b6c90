/*
 * COM-visible contract for one property record, identified by a Guid, whose value, range, limits,
 * unit and type are all held as strings.
 */
using System;
using System.Runtime.InteropServices;

[Guid("32FC1BBA-8E48-4BC7-BB17-A9B9702CF931")]
public interface IDhEigenschapRecord
{
    Guid Id { get; set; }
    string Naam { get; set; }
    string VerkorteNaam { get; set; }
    string HdhKlasseNaam { get; set; }
    string Waarde { get; set; }
    string BereikStr { get; set; }
    string Expressie { get; set; }
    string MinimaalStr { get; set; }
    string MaximaalStr { get; set; }
    string Eenheid { get; set; }
    string WaardeType { get; set; }
    string BereikKategorieStr { get; set; }
}
