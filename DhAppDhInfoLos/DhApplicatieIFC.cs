/*
 * Loads IFC property-set definitions from an IFCPSet folder and turns them into variables for a
 * given IFC class. OpenPSetDir finds the folder and hands it to PSetReader once per instance,
 * guarded by mPSetDirGeopend; GeefParameters and Open call it on first use. GeefParameters walks
 * every property set of the class and every property in it, naming each variable "property set" so
 * DhIFCVariabele can split the name again. GeefPropertySets and FilterOpPropertySets group an
 * existing list by those set names.
 */
using System;
using System.IO;
using LorsaLin;
using DhPSetReader;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security;
using System.Runtime.ExceptionServices;

namespace DhAppDhInfoLos
{
  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhApplicatieIFC stelt de applicatie instellingen van IFC voor.
  /// </summary>
  //////////////////////////////////////////////////////////
  [Guid("C1D426D7-5109-452D-9201-A610ABFD00D0")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhApplicatieIFC : DhApplicatie
  {
    public DhApplicatieIFC() : base(DhApplicatieEnum.DhIFC)
    {
      mPSetDirGeopend=false;
    }

    /// <summary>
    /// Set only after PSetReader.ReadPSetDir returns, so a failed load is tried again on the next
    /// call.
    /// </summary>
    bool mPSetDirGeopend;

    public override string TrefwoordBepalendeEigenschap
    {
      get{return "IFCClass";}
    }


    /// <summary>
    /// These attributes let the catch below also receive corrupted-state exceptions, such as access
    /// violations, from the reader calls on .NET Framework.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    public override DhBasisVariabelen GeefParameters(string Trefwoord)
    {
      DhBasisVariabelen Lijst=new DhBasisVariabelen();
      if(!mPSetDirGeopend) {OpenPSetDir();}
      int PsetIndex=0;
      string PSetNaam;
      string Omschrijving;
      int PSetId=1;
      string Bron=Trefwoord;
      // PSetReader returns id 0 to end an enumeration, and PSetId and PropertyId start at 1 only
      // to enter their loops. Both indices count up from 0 until that 0 arrives.
      while (PSetId != 0)
      {
        PSetId=PSetReader.GetPropertySet(Bron,PsetIndex,out PSetNaam,out Omschrijving);
        if (PSetId != 0)
        {
          string PropertyNaam;
          int PropertyId=1;
          int PropertyIndex=0;
          while (PropertyId != 0)
          {
            try
            {
              PropertyId=PSetReader.GetProperty(PSetId,PropertyIndex,out PropertyNaam,out Omschrijving);
              if (PropertyId != 0)
              {
                string DataTypeName,UnitType;
                PSetReader.GetPropertyDataType(PropertyId,out DataTypeName,out UnitType);
                DhIFCVariabele Var=new DhIFCVariabele();
                // Property and set names are joined with a space, so "Breedte" and "Set_A" give
                // "Breedte Set_A". PropertyNaam and PropertySetNaam split at the first space, so a
                // property name that contains a space is not recovered intact.
                Var.Naam=PropertyNaam+" "+PSetNaam;
                Var.WaardeType=IFCTypeToWaardeType(DataTypeName);
                Var.Trefwoord=Bron;
                Lijst.Add(Var);
              }
            }
            catch(Exception)
            {
              // Any failure while reading a property surfaces as a DhException that carries only
              // the IFC class name.
              throw (new DhException(string.Format("{0}",Bron)));
            }
            ++PropertyIndex;

          }
        }
        ++PsetIndex;
      }
      return Lijst;
    }

    public void Open()
    {
      if(!mPSetDirGeopend) {OpenPSetDir();}
    }

    /// <summary>
    /// Returns distinct, non-empty set names in first-seen order. A null or empty Trefwoord skips
    /// the keyword filter, and items that are not DhIFCVariabele are ignored.
    /// </summary>
    public List<string> GeefPropertySets(DhBasisVariabelen Variabelen, string Trefwoord)
    {
      List<string> Lijst=new List<string>();
      for(int i=0; i<Variabelen.Count; ++i)
      {
        DhIFCVariabele Var=Variabelen[i] as DhIFCVariabele;
        if (Var !=null)
        {
          bool TrefwoordOK=true;
          if (!string.IsNullOrEmpty(Trefwoord))
          {
            TrefwoordOK=Var.Trefwoord==Trefwoord;
          }
          if (TrefwoordOK)
          {
            string VarPropertySetNaam=Var.PropertySetNaam;
            if (VarPropertySetNaam!="" && Lijst.IndexOf(VarPropertySetNaam)<0)
            {
              Lijst.Add(VarPropertySetNaam);
            }
          }
        }
      }
      return Lijst;
    }

    public DhBasisVariabelen FilterOpPropertySets(DhBasisVariabelen Variabelen, string PropertySetNaam)
    {
      DhBasisVariabelen Lijst=new DhBasisVariabelen();
      for(int i=0; i<Variabelen.Count; ++i)
      {
        DhIFCVariabele Var=Variabelen[i] as DhIFCVariabele;
        if (Var !=null)
        {
          // Compared exactly and case-sensitively.
          if (PropertySetNaam==Var.PropertySetNaam)
          {
            Lijst.Add(Var);
          }
        }
      }
      return Lijst;
    }

    private void OpenPSetDir()
    {
      // The search order is Buro, then Project, then DigiHuis. The first level with an IFCPSet
      // subfolder wins, and the path keeps a trailing separator.
      string PropertySetHoofdPad=DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Buro);
      string PropertySetPad=Path.Combine(PropertySetHoofdPad,"IFCPSet")+Path.DirectorySeparatorChar;
      if(!Directory.Exists(PropertySetPad))
      {
        PropertySetHoofdPad=DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);
        PropertySetPad=Path.Combine(PropertySetHoofdPad,"IFCPSet")+Path.DirectorySeparatorChar;
        if(!Directory.Exists(PropertySetPad))
        {
          PropertySetHoofdPad=DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.DigiHuis);
          PropertySetPad=Path.Combine(PropertySetHoofdPad,"IFCPSet")+Path.DirectorySeparatorChar;
          if(!Directory.Exists(PropertySetPad))
          {
            throw new DhException("Kan IFC Property set data niet vinden");
          }
        }
      }
      PSetReader.ReadPSetDir(PropertySetPad);
      mPSetDirGeopend=true;
    }

    private static eItemWaardeType IFCTypeToWaardeType(string DataTypeIn)
    {
      string DataType=DataTypeIn.Trim();
      // Matching is case-insensitive after trimming. ifcdescriptivemeasure is tested before the
      // suffix rule below, which would otherwise make it DhDouble. For example, "IfcLengthMeasure"
      // falls through to that rule and gives DhDouble, while an unlisted name gives DhOnbepaald.
      if (string.Compare(DataType,"ifclabel",true)==0) {return eItemWaardeType.DhString;}
      if (string.Compare(DataType,"ifcidentifier",true)==0) {return eItemWaardeType.DhString;}
      if (string.Compare(DataType,"ifctext",true)==0) {return eItemWaardeType.DhString;}
      if (string.Compare(DataType,"ifcdescriptivemeasure",true)==0) {return eItemWaardeType.DhString;}
      if (string.Compare(DataType,"ifclogical",true)==0) {return eItemWaardeType.DhBool;}
      if (string.Compare(DataType,"ifcboolean",true)==0) {return eItemWaardeType.DhBool;}
      if (string.Compare(DataType,"ifcreal",true)==0) {return eItemWaardeType.DhDouble;}
      if (string.Compare(DataType,"ifcparametervalue",true)==0) {return eItemWaardeType.DhDouble;}
      if (string.Compare(DataType,"ifcinteger",true)==0) {return eItemWaardeType.DhInt;}
      if (DataType.EndsWith("measure",StringComparison.OrdinalIgnoreCase)) {return eItemWaardeType.DhDouble;}
      return eItemWaardeType.DhOnbepaald;
    }

  }
}
