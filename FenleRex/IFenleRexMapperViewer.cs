/*
 * Extends IFenleRexKern with selection state and axis and assertion settings. It also adds
 * rendering, which hands the caller a new Bitmap through an out parameter.
 */
using System;
using System.Drawing;
using DhGeometrie;


namespace FenleRex
{
  public interface IFenleRexMapperViewer : IFenleRexKern
  {
    DhGeObjectIds Selectie { get; set; }

    Color SelectieKleur { get; set; }

    Boolean SelectiePerElement { get; set; }

    Boolean ToonAssen { get; set; }

    Debug.AssertieNiveau AssertieNiveau { get; set; }


    void ToonModel(out Bitmap NieuweBitmap);


    void ZetZichtStandaard();

  } // End of interface IFenleRexMapperViewer
}
