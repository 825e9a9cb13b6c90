/*
 * Has no fields of its own; Dump labels the output with this class name before the base dump.
 */
using System;
using System.Runtime.InteropServices;

using EldaRio;

namespace FenteNiaUI
{
  [ClassInterface(ClassInterfaceType.None)]
  public class DhAktieStopDebug : DhAktieObject
  {
    public DhAktieStopDebug()
    {
    }

    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhAktieStopDebug");
      base.Dump();
    }
  }
}
