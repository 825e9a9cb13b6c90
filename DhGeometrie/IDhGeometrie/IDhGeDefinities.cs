using DhGeometrie;
using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace IDhGeometrie
{
  /// <summary>
  /// Verzameling van definities
  /// </summary>
  [Guid("609919A6-BFBA-4CF6-970A-88B56AA9921B")]
  public interface IDhGeDefinities
  {
    /// <summary>
    /// Geef het aantal definities
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Kopieer het object
    /// </summary>
    IDhBasisObject Copy();

    /// <summary>
    /// Voeg een definitie toe
    /// </summary>
    void Add(DhGeDefinitie Definitie);

    /// <summary>
    /// Geef definitie op objid. Nil = onbekend
    /// </summary>
    DhGeDefinitie this[Guid objid]{ set; get; }

    /// <summary>
    /// Retourneert de eerste tekenstijl met LijnStijl en/of Vlakstijl.
    /// Wordt er nul opgegeven dan wordt het bijbehorende criterium op true gezet.
    /// Als geen waarde wordt opgegeven, retourneert deze methode een nil tekenstijl.
    /// </summary>
    DhGeTekenStijl ZoekTekenStijl(DhGeLijnStijl LijnStijl, DhGeVlakStijl VlakStijl);

    /// <summary>
    /// Retourneert de eerste tekenstijl met de meegegeven naam
    /// </summary>
    DhGeTekenStijl ZoekTekenStijl(String Naam);

    /// <summary>
    /// Retourneert de eerste tekenstijl met criteria uit meegegeven tekenstijldefinitie.
    /// Nil wordt geretourneerd als aan geen enkel criterium wordt voldaan.
    /// </summary>
    DhGeTekenStijlDefinitie ZoekTekenStijlDefinitie(DhGeAfbeeldInfo AfbeeldInfo, DhGeInvalshoek Invalshoek);

    /// <summary>
    /// Breid uit met meegegeven definities
    /// </summary>
    void AddRange(DhGeDefinities Definities);
  }
}
