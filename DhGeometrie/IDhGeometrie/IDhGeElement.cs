using DhGeometrie;
using System;
using LorsaLin;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Object interface
  /// </summary>
  [Guid("A964011C-81F5-4A3D-BEAB-C21A745A88AA")]
  public interface IDhGeElement : IDhGeObject 
	{
    /// <summary>
    /// De SchaalSet geeft aan bij welke schaal dit element moet worden afgebeeld.
    /// </summary>
    DhGeSchaalSet SchaalSet {get;set;}

		/// <summary>
    /// Wil het element wel of niet worden afgebeeld in een 2D model
    /// </summary>
    bool AfbeeldenIn2D { get; set; }

    
    /// <summary>
    /// Wil het element wel of niet worden afgebeeld in een 2.5D model
    /// </summary>
    bool AfbeeldenIn2D5 { get; set;}

    
    /// <summary>
    /// Wil het element wel of niet worden afgebeeld in een 3D model
    /// </summary>
    bool AfbeeldenIn3D { get; set;}

    /// <summary>
    /// Het materiaal van het element
    /// </summary>
    DhGeObjectId MateriaalId { get; set; }
  
		/// <summary>
    /// Geeft aan of het materiaal van het gekozen object wordt overschreven
    /// </summary>
    bool MateriaalOverschrijven { get; set; }

    
    /// <summary>
    /// De ObjectId van een object wat de stijl definieert, eventueel nodig bij afbeelden
    /// </summary>
    Guid StijlObjectId { get; set;}

    /// <summary>
    /// De ObjectId van een StijlDefinitie, zodat het later geen probleem is om zonder
    /// een externe container opnieuw te kunnen kijken naar de beste stijl.
    /// </summary>
    Guid StijlDefObjectId { get; set;}

    
    /// <summary>
    /// De laag van het element (obv. de modelplaatsing)
    /// </summary>
		DhGeLaag Laag { get; set;}

    /// <summary>
    /// De HoogteInfo van het element: elementhoogte, referentiehoogte en Variabeliteit van de elementhoogte
    /// </summary>
    DhGeHoogteInfo  HoogteInfo { get; set; }

    
    /// <summary>
    /// Heeft RepetitieInfo
    /// </summary>
		bool HeeftRepetitieInfo { get;}

    /// <summary>
    /// Repetitie Info
    /// </summary>
		DhGeRepetitieInfo RepetitieInfo { get; set;}

    
		/// <summary>
    /// De WeergaveStatus van het element (zichtbaar / niet-zichtbaar)
    /// </summary>
		WeergaveStatusType WeergaveStatus { get; set; }

    
    /// <summary>
    /// Geef de info die met deze afbeeldstijl te maken hebben
    /// </summary>
    DhGeAfbeeldInfo AfbeeldInfo { get; set;}

    
    /// <summary>
    /// Is het object een materiaal     
    /// </summary>
    bool IsMateriaal { get; }

    
    /// <summary>
    /// Transformeer het object
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);

    /// <summary>
    /// Van welke ModelPlaatsing is dit graffelement het graffelement. (let op: alleen voor interne plaatsingen)
    /// </summary>
    DhGeObjectId ModelPlaatsingId { get;}

    /// <summary>
    /// Maak een kopie van het object
    /// </summary>
    new object Copy();

    /// <summary>
    /// Bepaal het juiste stijlobject id obv Invalshoek
    /// </summary>
    void ZetStijlObjectIds(DhGeAfbeeldstijlDefinitie AfbeeldDef, DhGeInvalshoek Invalshoek, DhGeGeometrie Container);
  }
}
