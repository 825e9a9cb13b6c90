/*
 * Keeps one registered DhApplicatie instance per DhApplicatieEnum value in a static list indexed
 * by the enum's integer value. Other code can then fetch an application, such as the IFC one,
 * without creating it.
 */
using LorsaLin;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace DhAppDhInfoLos
{
  //////////////////////////////////////////////////////////
  /// <summary>
  /// De class DhApplicatieRegistratie bevat eveneens alle
  /// applicatieinformatie
  /// </summary>
  //////////////////////////////////////////////////////////
  [ComVisible(false)]
  public class DhApplicatieRegistratie: DhBasisObject
  {

    static private List<DhApplicatie> mApplicaties;

    static DhApplicatieRegistratie()
    {
      // Pre-filling with null makes every index below the enum's value count addressable and marks
      // each slot as unregistered.
      int Aantal=Enum.GetValues(typeof(DhApplicatieEnum)).Length;
      mApplicaties=new List<DhApplicatie>(Aantal);
      for(int i=0; i<Aantal; ++i) {mApplicaties.Add(null);}
    }

    public static void RegistreerApplicatie(DhApplicatie Applicatie)
    {
      int Pos=(int)Applicatie.Applicatie;
      if (Pos<0 || Pos>=Enum.GetValues(typeof(DhApplicatieEnum)).Length) {throw new DhException("Onbekende applicatie bij registereren");}
      // Registering a second instance for the same enum value throws.
      if (mApplicaties[Pos]!=null) {throw new DhException("Applicatie al geregistreerd");}
      mApplicaties[Pos]=Applicatie;
    }

    public static DhApplicatie GeefApplicatie(DhApplicatieEnum ApplicatieEnum)
    {
      int Pos=(int)ApplicatieEnum;
      if (Pos<0 || Pos>=Enum.GetValues(typeof(DhApplicatieEnum)).Length) {throw new DhException("Onbekende applicatie bij opvragen");}
      // Returns null when nothing was registered for this value.
      return (mApplicaties[Pos]);
    }
  }
}
