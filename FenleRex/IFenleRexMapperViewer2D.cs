/*
 * Adds a writable collection of DhGeElement as the model to the mapper viewer contract.
 */
using System.Collections.Generic;

using DhGeometrie;


namespace FenleRex
{
  public interface IFenleRexMapperViewer2D : IFenleRexMapperViewer, IFenleRexKern
  {
    ICollection<DhGeElement> Model { get; set; }

  } // End of interface IFenleRexMapperViewer2D
}
