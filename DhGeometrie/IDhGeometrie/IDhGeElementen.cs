using DhGeometrie;
using System;
using LorsaLin;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Objecten interface
  /// </summary>
  [Guid("177D3239-75C5-4117-BBD0-5D410C6DFBB1")]
  public interface IDhGeElementen : IDhGeObjecten
  {
    /// <summary>
    /// Geeft eventueel meer info
    /// </summary>
    DhGeBoundingBox BoundingBox { get; }

		/// <summary>
    /// Geef info uit lijst
    /// </summary>
    string GeefInfo(string Key);

		/// <summary>
    /// Zet info in lijst
    /// </summary>
    void ZetInfo(string Key, string Info);

		/// <summary>
    /// Verwijder alles uit de lijst
    /// </summary>
    void Clear();

		/// <summary>
    /// Plaats afhankelijke elementen die uit de inhoud van een modelplaatsing voortkomen
    /// </summary>
    void PlaatsAfhankelijkeElementen();

		/// <summary>
    /// Verwijder afhankelijke elementen
    /// </summary>
    void VerwijderAfhankelijkeElementen();

		/// <summary>
    /// Verwijder afhankelijke elementen
    /// </summary>
    void VerwijderAfhankelijkeElementen(DhGeObjectId ModelPlaatsingId);

		/// <summary>
    /// Verwijder eventueel aanwezige modelplaatsingen
    /// </summary>
    void VerwijderModelPlaatsingen();

		/// <summary>
		/// Bepaal het juiste stijlobject id AfbeeldDef op Invalshoek
		///</summary>
		void ZetStijlObjectIdsUitDef(DhGeGeometrie Container, DhGeInvalshoek Invalshoek);
  }
}
