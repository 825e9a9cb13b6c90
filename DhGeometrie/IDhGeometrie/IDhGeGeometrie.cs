using DhGeometrie;
using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace IDhGeometrie
{
  /// <summary>
  /// Geometrie interface
  /// </summary>
  [Guid("C0D42FE2-49F5-4144-B60B-4194F6E64EAB")]
  public interface IDhGeGeometrie : IDhGeObject
  {
    /// <summary>
    /// Verzameling van snedes op diverse bouwpeilen
    /// </summary>
    DhGe2DModellen Snedes { get; }

    /// <summary>
    /// Parametersets
    /// </summary>
    DhGeParameters Parameters { get; set;}

    /// <summary>
    /// Het 2.5D model van de geometrie. Er zijn gewoon polyvlakken.
    /// </summary>
    DhGe3DModel Model2D5 { get; }

    /// <summary>
    /// Het 3D model van de geometrie
    /// </summary>
    DhGe3DModel Model3D { get; }

    /// <summary>
    /// Afbeelddefinities bovenaan de boomviewer
    /// </summary>
    DhGeDefinities AfbeeldDefinities { get; set;}

    /// <summary>
    /// Modeldefinities onderaan de boomviewer
    /// </summary>
    DhGeModelDefinities ModelDefinities { get; }

    /// <summary>
    /// Parametriseren
    /// </summary>
    DhResultaat Parametriseer(DhGeGeometrie Definitie);

    /// <summary>
    /// Hernoem ModelDefinitie in referenties door
    /// </summary>
    int HernoemModelDefinitie(string OudeCode, string NieuweCode);

    /// <summary>
    /// Schoon ongebruikte modeldefinities op en evt ook de elementen (is hiermee in principe overbodig)
    /// </summary>
    void SchoonModelDefinitiesOp();

    /// <summary>
    /// Schoon afbeelddefinities op
    /// </summary>
    void SchoonAfbeeldDefinitiesOp();

    /// <summary>
    /// Geef de toegestane vrijheides, gevuld met DhGeRichtingen.
    /// </summary>
    DhGeRichtingen GeefVrijheidsRichtingen();

    /// <summary>
    /// Haal alle complexe symboolelementen op en breng ze onderling terug
    /// </summary>
    DhGeGeometrie GeefOnBedekteGeometrie();

    /// <summary>
    /// Haal alle complexe symboolelementen op en breng ze onderling terug
    /// Voeg alleen de objects met meegegeven schalen toe
    /// </summary>
    DhGeGeometrie GeefOnBedekteGeometrie(DhGeSchaalSet alleenDezeSchalen);

    /// <summary>
    /// Zet de afbeeldstijl datum parameters naar tekst elementen. Dit is bv noodzakelijk als de 
    /// originele tekstelementen zijn verwijderd en de tekstparameters nodig zijn bij een omzetting 
    /// naar DO naar DG.
    /// </summary>
    void ZetTekstParameters();

    /// <summary>
    /// Zet de parameters naar materiaal
    /// </summary>
    void ZetMateriaalParameters();
    
    /// <summary>
    /// Merge de definities in de container evt aanwezig in sub containers met de definities in de container zelf
    /// </summary>
    void MergeDefinities(DhGeGeometrie Container);
  }
}
