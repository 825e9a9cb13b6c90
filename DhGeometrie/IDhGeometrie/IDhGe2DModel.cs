using DhGeometrie;
using System;
using LorsaLin;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Geometrisch 2D model interface (vlakvrij)
  /// </summary>
  [Guid("5803BF34-80A5-4152-9CB3-5B13E3AF9280")]
  public interface IDhGe2DModel : IDhGeElementen
	{
		/// <summary>
    /// Vlak van de Snede
    /// </summary>
		DhGeBasisVlakPlat SnedeVlak {get;set;}
		
		/// <summary>
    /// Voeg een 1D element aan het model toe
    /// </summary>
    void Add(DhGe1DElement Element);

		/// <summary>
    /// Voeg een 2D element aan het model toe
    /// </summary>
    void Add(DhGe2DElement Element);

		/// <summary>
    /// Voeg een maatelement aan het model toe
    /// </summary>
    void Add(DhGeMaatElement Element);

		/// <summary>
    /// Voeg een tekstelement aan het model toe
    /// </summary>
    void Add(DhGeTekstElement Element);

		/// <summary>
    /// Voeg een 0D element aan het model toe
    /// </summary>
    void Add(DhGe0DElement Element);

    /// <summary>
    /// Snedenaam, nodig om bv bij model naar OGRA omzetting te kunnen kijken naar bepaalde detailres per model
    /// </summary>
    string SnedeNaam { get; set; }

    /// <summary>
    /// Breid uit met meegegeven elementen
    /// </summary>
    void AddRange(DhGeElementen Elementen);

		/// <summary>
    /// Voeg een 3D element aan het model toe. 
    /// De hoogte is het midden van de doorsnede met het snedevlak.
    /// </summary>
    void Add(DhGe3DElement Element);
    
    /// <summary>
    /// Transformeer het element met de meegegeven transformatie
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);

		/// <summary>
    /// Geef de controlepunten
    /// </summary>
    DhGeParameterPunt[] GeefParameterPunten();

    /// <summary>
    /// Geef een parametriseerbaar model
    /// </summary>
    DhGe2DModel Parametriseer(DhGeParameters Parameters, DhResultaat Resultaat);

		/// <summary>
    /// Geef een model voor berekeningen.
    /// </summary>
    DhGe2DModel GeefOnBedektModel();

		/// <summary>
    /// Geef een model voor berekeningen. Met meegegeven SchaalSets worden alleen objecten geplaatst waarvan de SchaalSet overeenkomt.
    /// </summary>
    DhGe2DModel GeefOnBedektModel(DhGeSchaalSet alleenDezeSchalen);

		/// <summary>
    /// Geef een model voor berekeningen met uitsluitend de meegegeven afbeeldstijlen
    /// </summary>
    DhGe2DModel GeefOnBedektModel(DhGeDefinities afbeeldstijlen);

        /// <summary>
        /// Geef de afbeeldelementen
        /// </summary>
        DhGeElementen GeefAfbeeldModel();
    }
}
