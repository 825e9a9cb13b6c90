/*
 * Adds a DhGeElement model collection, an orientation toggle and a GedragFilters setting to the
 * mapper viewer contract.
 */
using System.Collections.Generic;


namespace FenleRex
{
  public interface IFenleRexMapperViewer3D : IFenleRexMapperViewer, IFenleRexKern
  {
    ICollection<DhGeometrie.DhGeElement> Model { get; set; }

    bool ToonOrientatie { get; set; }

    GedragFilters GedragFilter { get; set; }

  } // End of interface IFenleRexMapperViewer3D
}
