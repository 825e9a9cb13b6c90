using System;
using System.Windows.Forms;
using DhGeometrie;

namespace DhGeometrieUI {
  /// <summary>
  /// Het klembord voor geometrieobjecten, naast DhBasisKlembord voor basisobjecten: de klasse en de
  /// binaire data (Geo2Blob) van het object als tekst onder een eigen formaat.
  /// </summary>
  public static class DhGeKlembord {
    private const string mGeometrieClipFormaat = "HDH GeometrieClipFormaat";

    /// <summary>
    /// Schrijft een geometrieobject in het clipboard; wat er in stond vervalt.
    /// </summary>
    public static void ClipboardWrite(DhGeObject GeObject) {
      DataObject ClipboardObject = new DataObject();
      ClipboardObject.SetData(mGeometrieClipFormaat, GeObject.GetType().FullName + ";" + Convert.ToBase64String(GeObject.Geo2Blob()));
      Clipboard.SetDataObject(ClipboardObject, true);
    }

    /// <returns>true als er een geometrieobject in het clipboard zit</returns>
    public static bool ClipboardCheck() {
      IDataObject DataObj = Clipboard.GetDataObject();
      return DataObj != null && DataObj.GetDataPresent(mGeometrieClipFormaat);
    }

    /// <returns>Het geometrieobject uit het clipboard, null als er geen (bekend) object in zit</returns>
    public static DhGeObject ClipboardRead() {
      string[] Delen = Clipboard.GetDataObject()?.GetData(mGeometrieClipFormaat)?.ToString().Split(';');
      if (Delen == null || Delen.Length != 2) {
        return null;
      }
      DhGeObject GeObject = DhGeObject.CreateInstance(Delen[0]);
      GeObject?.Blob2Geo(Convert.FromBase64String(Delen[1]));
      return GeObject;
    }
  }
}
