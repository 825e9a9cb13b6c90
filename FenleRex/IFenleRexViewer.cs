/*
 * Adds selection permission switches and a parameterless ToonModel to the mapper viewer contract.
 */
using System;


namespace FenleRex
{
  public interface IFenleRexViewer : IFenleRexMapperViewer, IFenleRexKern
  {
    Boolean MultiselectieToestaan { get; set; }

    Boolean SelectieToestaan { get; set; }


    void ToonModel();


  } // End of interface IFenleRexViewer
}
