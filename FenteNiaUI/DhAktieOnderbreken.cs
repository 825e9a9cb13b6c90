/*
 * Adds no state to DhAktieObject; Dump writes the class name first, then the base dump.
 */
using System;
using System.Runtime.InteropServices;

using EldaRio;

namespace FenteNiaUI
{
  [ClassInterface(ClassInterfaceType.None)]
  public class DhAktieOnderbreken : DhAktieObject
  {
    public DhAktieOnderbreken()
    {
    }

    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhAktieOnderbreken");
      base.Dump();
    }
  }
}
