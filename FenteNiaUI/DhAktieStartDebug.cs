/*
 * Holds nothing beyond DhAktieObject; its Dump prints this class name, then runs the base dump.
 */
using System;
using System.Runtime.InteropServices;

using EldaRio;

namespace FenteNiaUI
{
  [ClassInterface(ClassInterfaceType.None)]
  public class DhAktieStartDebug : DhAktieObject
  {
    public DhAktieStartDebug()
    {
    }

    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhAktieStartDebug");
      base.Dump();
    }
  }
}
