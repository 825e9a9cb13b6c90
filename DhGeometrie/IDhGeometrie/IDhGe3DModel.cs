using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// 3D geometrisch model interface
  /// </summary>
  [Guid("5BFF76A9-669A-4736-BCB7-3F72372EED09")]
  public interface IDhGe3DModel : IDhGeElementen
	{
		/// <summary>
    /// Voeg een 3D element aan het model toe
    /// </summary>
    void Add(DhGe3DElement Element);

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
    /// Voeg een 1D element aan het model toe
    /// </summary>
    void Add(DhGe1DElement Element);

        /// <summary>
        /// Breid uit met meegegeven elementen
        /// </summary>
        void AddRange(DhGeElementen Elementen);

        /// <summary>
        /// Transformeer het element met de meegegeven transformatie
        /// </summary>
        void Transformeer(DhGeTransformatie Trans);

		/// <summary>
    /// Geef de controlepunten
    /// </summary>
    DhGeParameterPunt[] GeefParameterPunten();

    /// <summary>
    /// Geef de afbeeldelementen
    /// </summary>
    DhGeElementen GeefAfbeeldModel();

    /// <summary>
    /// Maak een samengesteld model bestaande uit piramides met hoogte gelijk aan de doorsnede hoogte
    /// </summary>
    DhGe3DModel Model3DNaar2D5Piramides();
    
    /// <summary>
    /// Maak een samengesteld model bestaande uit polygonen met vlakke bovenkant
    /// </summary>
    DhGe3DModel Model3DNaar2D5Polygonen();

    }
}
