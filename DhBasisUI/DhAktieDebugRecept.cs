using LorsaLin;
using EldaRio;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DhBasisUI {
  /// <summary>
  /// Hier kunnen we de inhoud van een recept tonen
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhAktieDebugRecept : DhAktieObject {
    IDhBasisObject mRecept;
    /// <summary>
    /// Constructor
    /// </summary>
    public DhAktieDebugRecept() {
      // The object starts without a recept; Dump prints "Geen" until one is set.
      mRecept = null;
    }
    /// <summary>
    /// Get / Set het recept
    /// </summary>
    public IDhBasisObject Recept {
      get { return mRecept; }
      set { mRecept = value; }
    }
    /// <summary>
    /// Voor debugging
    /// </summary>
    public override void Dump() {
      Console.Write("Object: "); Console.WriteLine ("DhAktieDebugRecept");
      Console.Write("Recept: ");
      if (mRecept == null) {
        Console.WriteLine("Geen");
      } else {
        // The output depends entirely on the object's own ToString override.
        Console.WriteLine(mRecept.ToString());
      }
      // Own fields are printed before the base class adds its part of the dump.
      base.Dump();
    }
  } // class DhAktieDebugRecept
} // namespace DhBasisUI
