using System;
using LorsaLin;

using System.Windows.Forms;
using System.Xml;

namespace DhBasisUI {
  public static class DhBasisKlembord {
    /// <summary>
    /// Sender and receiver must use this exact name to exchange data through the clipboard or drag
    /// and drop.
    /// </summary>
    private static string mDigiHuisClipFormaat = "HDH ClipFormaat";
    private static DataFormats.Format mHDHClipFormaat = null;

    /// <summary>
    /// Schrijft een BasisObject in het clipboard. Let op, schoont ook het clipboard op!
    /// </summary>
    /// <param name="BasisObject">Het te verzenden recept</param>
    /// <param name="Aktie">Om pasted aan te geven wat dit recept betekent</param>
    public static void ClipboardWrite(DhBasisObject BasisObject, eClipboardAktie Aktie) {
      // Passing true keeps the data on the clipboard after the application exits; it replaces
      // whatever the clipboard held before.
      Clipboard.SetDataObject(DragDropWrite(BasisObject, Aktie), true); // Doe kopie
    }
    /// <summary>
    /// Past het clipboard. We hebben twee formaten: XML en HDH Clipformaat
    /// </summary>
    /// <returns>true als er een recept aanwezig is, false als er geen recept aanwezig is</returns>
    public static bool ClipboardCheck() {
      return DragDropCheck(Clipboard.GetDataObject());
    }
    /// <summary>
    /// Leest de verzend aktie uit het clipboard
    /// </summary>
    /// <returns>De verzend aktie</returns>
    public static eClipboardAktie ClipboardReadAktie() {
      return DragDropReadAktie(Clipboard.GetDataObject());
    }
    /// <summary>
    /// Leest de de klasse van het recept dat in het clipboard zit
    /// </summary>
    /// <returns>De klasse van het object</returns>
    public static string ClipboardReadKlasse() {
      return DragDropReadKlasse(Clipboard.GetDataObject());
    }
    /// <summary>
    /// Leest een DhBasisObject uit het clipboard
    /// </summary>
    /// <returns>Zo goed mogelijk gedecodeerd DhBasisopbject</returns>
    public static IDhBasisObject ClipboardRead() {
      return DragDropRead(Clipboard.GetDataObject());
    }
    /// <summary>
    /// Maakt een IDataObject van een DhBasisObject
    /// </summary>
    /// <param name="BasisObject">De te kopieren basisobject</param>
    /// <param name="Aktie">Drag, Paste of Link</param>
    /// <returns></returns>
    public static IDataObject DragDropWrite(DhBasisObject BasisObject, eClipboardAktie Aktie) {
      XmlDocument Doc = new XmlDocument();
      BasisObject.XmlWrite(Doc);
      // De aktie meegeven
      XmlNode RecNode = DhXml.XmlGetElement(Doc);
      // The action is stored as its integer value on the root element, so reordering
      // eClipboardAktie changes how existing clipboard contents are read.
      DhXml.XmlWriteAttribute(RecNode, "ClipboardAktie", ((int)Aktie).ToString());
      DataObject ClipboardObject = new DataObject();
      // Must run before mHDHClipFormaat is used below, otherwise the first write dereferences
      // null.
      Initialiseer();
      // The payload is stored as the XML string under the registered format name, so every reader
      // must call ToString or test for string on the value it gets back.
      ClipboardObject.SetData(mHDHClipFormaat.Name, Doc.InnerXml); // de XML string
      return ClipboardObject;
    }
    /// <summary>
    /// Kijkt of er een recept met formaat SyveNexObject in het klembord zit.
    /// </summary>
    /// <param name="DataObj">Het dataObject uit het clipboard</param>
    /// <returns>true als er een recept aanwezig is</returns>
    public static bool DragDropCheck(IDataObject DataObj) {
      // A null data object, such as an empty clipboard, counts as no object rather than an error.
      if (DataObj == null) {
        return false;
      }
      Initialiseer();
      return DataObj.GetDataPresent(mHDHClipFormaat.Name);
    }
    /// <summary>
    /// Leest de verzend aktie uit het clipboard
    /// </summary>
    /// <param name="DataObj">Het dataobject uit het clipboard</param>
    /// <returns>De verzend aktie</returns>
    public static eClipboardAktie DragDropReadAktie(IDataObject DataObj) {
      Initialiseer();
      // Unlike DragDropCheck, a null DataObj is not handled here and throws before the format
      // test.
      if (!DataObj.GetDataPresent(mHDHClipFormaat.Name)) {
        throw new DhException("Geen SyveNex data");
      }
      XmlDocument Doc = new XmlDocument();
      // Data that is not well-formed XML makes this assignment throw rather than return a default
      // action.
      Doc.InnerXml = DataObj.GetData(mHDHClipFormaat.Name).ToString();
      XmlNode RecNode = DhXml.XmlGetElement(Doc);
      // The stored integer is cast without a range check, so an unknown number yields an undefined
      // enum value.
      return (eClipboardAktie)DhXml.XmlReadInt(RecNode, "ClipboardAktie", "DhBasisKlembord");
    }
    /// <summary>
    /// Leest de de klasse van het recept dat in het clipboard zit
    /// </summary>
    /// <param name="DataObj">Het dataobject uit het clipboard</param>
    /// <returns>De klasse van het object</returns>
    public static string DragDropReadKlasse(IDataObject DataObj) {
      Initialiseer();
      if (!DataObj.GetDataPresent(mHDHClipFormaat.Name)) {
        throw new DhException("Geen SyveNex data");
      }
      XmlDocument Doc = new XmlDocument();
      Doc.InnerXml = DataObj.GetData(mHDHClipFormaat.Name).ToString();
      XmlNode RecNode = DhXml.XmlGetElement(Doc);
      return DhXml.XmlGetClassName(RecNode);
    }
    /// <summary>
    /// Leest een DhbasisObject uit het clipboard
    /// </summary>
    /// <param name="DataObj">Het dataobject uit het clipboard</param>
    /// <returns>Zo goed mogelijk gedecodeerd DhBasisopbject</returns>
    public static IDhBasisObject DragDropRead(IDataObject DataObj) {
      Initialiseer();
      if (!DataObj.GetDataPresent(mHDHClipFormaat.Name)) {
        throw new DhException("Geen SyveNex data");
      }
      // Present but null data returns null instead of throwing.
      object Object = DataObj.GetData(mHDHClipFormaat.Name);
      if (Object == null) {
        return null;
      }
      // Only string data is decoded; any other type is reported as null, the same as absent data.
      if (Object is string) {
        string HdhTekst = (string)Object;
        return DhBasisObject.XmlReadString(HdhTekst);
      }
      return null;
    }

    /// <summary>
    /// Registers the format once and caches it; every method that uses mHDHClipFormaat.Name must
    /// call this first, because the field starts as null.
    /// </summary>
    private static void Initialiseer() {
      if (mHDHClipFormaat == null) {
        mHDHClipFormaat = DataFormats.GetFormat(mDigiHuisClipFormaat);
      }
    }

  } // class DhBasisKlembord
} // namespace DhBasisUI
