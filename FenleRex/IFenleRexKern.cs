/*
 * Declares the settings every viewer shares: colours, a layer array with an order flag, paths, an
 * integer scale, and element and weergave filters. Each mapper viewer interface inherits it.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DhGeometrie;


namespace FenleRex
{
  public interface IFenleRexKern
  {
    Color AchtergrondKleur { get; set; }

    Color HulpKleur { get; set; }

    DhGeDefinities AfbeeldDefinities { get; set; }

    DhGeLaag[] Lagen { get; set; }

    Boolean LagenOmgekeerd { get; set; }

    String[] Paden { get; set; }

    Int32 Schaal { get; set; }

    ElementFilters ElementFilter { get; set; }


    /// <summary>
    /// Filter voor veranderbare elementweergave
    /// </summary>
    /// <remarks>
    /// Niet alle combinaties zijn reëel.
    /// </remarks>
    WeergaveFilters WeergaveFilter { get; set; }

    ReadOnlyCollection<ElementFilters> OndersteundeElementTypen { get; }
    
    /// <summary>
    /// Stores a WeergaveWijze per pair of ElementFilters and WeergaveStatusType.
    /// GeefWeergaveMapping reads it back with the same pair as key.
    /// </summary>
    void ZetWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz);

    WeergaveWijze GeefWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus);

  } // End of interface IFenleRexKern
}
