/*
 * Carries the data of a debug action: a step type, a result and a DhReOperatie, each a plain
 * read/write property with no checks. Dump tags its output with the class name before the base
 * dump.
 */
using System;
using System.Runtime.InteropServices;

using LorsaLin;
using EldaRio;
using FenteNia;

namespace FenteNiaUI
{
  [ClassInterface(ClassInterfaceType.None)]
  public class DhAktieDebug : DhAktieObject
  {
    private DhReDebugStepType     mStepType;
    private DhResultaat           mResultaat;
    private DhReOperatie          mOnderbrekingsOperatie;

    /// <summary>
    /// Starts at StepOver, while the result and operation stay null until set, so readers must
    /// allow for null.
    /// </summary>
    public DhAktieDebug()
    {
      mStepType = DhReDebugStepType.StepOver;
      mResultaat = null;
      mOnderbrekingsOperatie = null;
    }

    public DhReDebugStepType StepType
    {
      get
      {
        return mStepType;
      }
      set
      {
        mStepType = value;
      }
    }

    public DhResultaat Resultaat
    {
      get
      {
        return mResultaat;
      }
      set
      {
        mResultaat = value;
      }
    }

    public DhReOperatie OnderbrekingsOperatie
    {
      get
      {
        return mOnderbrekingsOperatie;
      }
      set
      {
        mOnderbrekingsOperatie = value;
      }
    }

    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhAktieDebug");
      base.Dump();
    }
  }
}
