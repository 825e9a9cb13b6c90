/*
 * Describes one application as an enum value and maps between that enum and a display name. The
 * base class returns an empty keyword property and an empty parameter list. Application-specific
 * subclasses override both. GeefApplicatieEnum reverses GeefApplicatieNaam by trying every enum
 * value in turn.
 */
using LorsaLin;
using System;
using System.Runtime.InteropServices;

namespace DhAppDhInfoLos
{
  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhApplicatie stelt een applicatie voor
  /// </summary>
  //////////////////////////////////////////////////////////
  [Guid("1C8FD60F-FD98-430A-9C67-DCBA00B3230F")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhApplicatie:DhBasisObject
  {
    DhApplicatieEnum mApplicatie;

    public DhApplicatie()
    {
      mApplicatie=DhApplicatieEnum.DhOnbekend;
    }

    public DhApplicatie(DhApplicatieEnum App)
    {
      mApplicatie=App;
    }


    public DhApplicatieEnum Applicatie
    {
      get{return mApplicatie;}
    }

    /// <summary>
    /// Subclasses return the property name that selects their parameters, such as "revit_category"
    /// for Revit; the base class has none.
    /// </summary>
    public virtual string TrefwoordBepalendeEigenschap
    {
      get{return "";}
    }

    public virtual DhBasisVariabelen GeefParameters(string Trefwoord)
    {
      return new DhBasisVariabelen();
    }

    public static string GeefApplicatieNaam(DhApplicatieEnum Applicatie)
    {
      switch(Applicatie)
      {
        case DhApplicatieEnum.DhOnbekend: {return "Onbekend";}
        case DhApplicatieEnum.DhDBB: {return "BCB";}
        case DhApplicatieEnum.DhKnaakBaak: {return "KnaakBaak";}
        case DhApplicatieEnum.DhWoordPoort: {return "WoordPoort";}
        case DhApplicatieEnum.DhACAD: {return "AutoCAD";}
        case DhApplicatieEnum.DhALFA: {return "Alfa";}
        case DhApplicatieEnum.DhSOLRADEX: {return "SOLRADEX";}
        case DhApplicatieEnum.DhPragma: {return "Pragma (niet meer gebruikt)";}
        case DhApplicatieEnum.DhRevit: {return "Revit";}
        case DhApplicatieEnum.DhIFC: {return "IFC";}
        // Any enum value without a case here throws. GeefApplicatieEnum then throws as well if its
        // loop reaches such a value before it finds a match.
        default: {throw new DhException("Illegale applicatie enum");}
      }
    }

    /// <summary>
    /// The match is exact and case-sensitive: "Revit" gives DhRevit, while "revit" or an unknown
    /// name gives DhOnbekend.
    /// </summary>
    public static DhApplicatieEnum GeefApplicatieEnum(string Applicatie)
    {
      DhApplicatieEnum[] Enums=(DhApplicatieEnum[])System.Enum.GetValues(typeof(DhApplicatieEnum));
      foreach(DhApplicatieEnum EnumApplicatie in Enums)
      {
        if (GeefApplicatieNaam(EnumApplicatie)==Applicatie) {return EnumApplicatie;}
      }
      return DhApplicatieEnum.DhOnbekend;
    }
  }
}
