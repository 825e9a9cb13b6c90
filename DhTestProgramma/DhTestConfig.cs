/*
 * Keeps the test program's settings in the current user's registry under
 * DhTestProgrammaUI\Instellingen, as static properties whose getters read a named value with a
 * built-in default and whose setters write it back. Readers open the keys read-only and fall back
 * to the default when a key, sub-key or value is missing, so a fresh machine needs no setup.
 * Writers create both key levels when needed. String and bool properties use matching overloads of
 * the private read and write helpers.
 */
using System;
using Microsoft.Win32;

namespace DhTestProgramma
{
   public class DhTestConfig
   {
      #region Register

      /// <summary>
      /// With nothing stored, the getter returns the hard-coded default path; setting a property
      /// stores the value, and later reads return that instead.
      /// </summary>
      public static String LoggingPad
      {
         get { return LeesUitRegister("LoggingPad", @"c:\temp\dhtest"); }
         set { SchrijfNaarRegister("LoggingPad", value); }
      }
      public static String ProgrammaPad
      {
         get { return LeesUitRegister("ProgrammaPad", @"c:\digihuis\bin"); }
         set { SchrijfNaarRegister("ProgrammaPad", value); }
      }
      public static String DataPad
      {
         get { return LeesUitRegister("DataPad", @"c:\ProgramData\SellaVel\Digihuis"); }
         set { SchrijfNaarRegister("DataPad", value); }
      }

      public static String ReferentieFolder
      {
         get { return LeesUitRegister("ReferentieFolder", @"c:\temp\dhtest\referenties"); }
         set { SchrijfNaarRegister("ReferentieFolder", value); }
      }

      public static String EnigeEchteDataPad
      {
         get { return LeesUitRegister("EnigeEchteDataPad", @"N:\HDH\Data-goed\de-enige-echte"); }
         set { SchrijfNaarRegister("EnigeEchteDataPad", value); }
      }

      public static bool KopieerEnigeEchte
      {
         get { return LeesUitRegister("KopieerEnigeEchte", false); }
         set { SchrijfNaarRegister("KopieerEnigeEchte", value); }
      }

      public static bool TestsAutomatischStarten
      {
         get { return LeesUitRegister("TestsAutomatischStarten", false); }
         set { SchrijfNaarRegister("TestsAutomatischStarten", value); }
      }


      public static bool GrafiekLogaritmischSchaal
      {
         get { return LeesUitRegister("GrafiekLogaritmischSchaal", true); }
         set { SchrijfNaarRegister("GrafiekLogaritmischSchaal", value); }
      }
      public static bool GrafiekToonAlles
      {
         get { return LeesUitRegister("GrafiekToonAlles", true); }
         set { SchrijfNaarRegister("GrafiekToonAlles", value); }
      }


      /// <summary>
      /// Kept as text even though it holds a count, so it uses the string helpers; callers have to
      /// parse it themselves.
      /// </summary>
      public static String GrafiekToonAantalLaatste
      {
         get { return LeesUitRegister("GrafiekToonAantalLaatste", "15"); }
         set { SchrijfNaarRegister("GrafiekToonAantalLaatste", value); }
      }
      public static String TestTijdStarten
      {
         // The empty default means that no start time is set.
         get { return LeesUitRegister("TestTijdStarten", ""); }
         set { SchrijfNaarRegister("TestTijdStarten", value); }
      }

      /// <summary>
      /// CreateSubKey opens the key if it exists and creates it otherwise, so the first write also
      /// works when the key is missing; the sub-key is disposed before the outer key is closed.
      /// </summary>
      private static void SchrijfNaarRegister(string key, string waarde)
      {
         RegistryKey rk = Registry.CurrentUser.CreateSubKey("DhTestProgrammaUI");
         using (RegistryKey sk1 = rk.CreateSubKey("Instellingen"))
         {
            sk1.SetValue(key, waarde);
         }
         rk.Close();
      }
      /// <summary>
      /// The registry has no boolean kind, so SetValue stores a bool as its string form, "True" or
      /// "False", and the bool reader turns that back with Convert.ToBoolean.
      /// </summary>
      private static void SchrijfNaarRegister(string key, bool waarde)
      {
         RegistryKey rk = Registry.CurrentUser.CreateSubKey("DhTestProgrammaUI");
         using (RegistryKey sk1 = rk.CreateSubKey("Instellingen"))
         {
            sk1.SetValue(key, waarde);
         }
         rk.Close();
      }
      /// <summary>
      /// An int passed to SetValue is stored as a DWORD value.
      /// </summary>
      private static void SchrijfNaarRegister(string key, int waarde)
      {
         RegistryKey rk = Registry.CurrentUser.CreateSubKey("DhTestProgrammaUI");
         using (RegistryKey sk1 = rk.CreateSubKey("Instellingen"))
         {
            sk1.SetValue(key, waarde);
         }
         rk.Close();
      }

      /// <summary>
      /// OpenSubKey returns null for a missing key, which leaves waarde at the default instead of
      /// throwing.
      /// </summary>
      private static string LeesUitRegister(string key, string defaultWaarde)
      {
         string waarde = defaultWaarde;
         RegistryKey rk = Registry.CurrentUser.OpenSubKey("DhTestProgrammaUI");
         if (rk != null)
         {
            using (RegistryKey sk1 = rk.OpenSubKey("Instellingen"))
            {
               if (sk1 != null)
               {
                  // GetValue returns defaultWaarde when the name is absent; ToString also turns a
                  // stored DWORD into its digits, for example 15 becomes "15".
                  waarde = sk1.GetValue(key, defaultWaarde).ToString();
               }
            }
            rk.Close();
         }
         return waarde;
      }
      private static bool LeesUitRegister(string key, bool defaultWaarde)
      {
         bool waarde = defaultWaarde;
         RegistryKey rk = Registry.CurrentUser.OpenSubKey("DhTestProgrammaUI");
         if (rk != null)
         {
            using (RegistryKey sk1 = rk.OpenSubKey("Instellingen"))
            {
               if (sk1 != null)
               {
                  object o = sk1.GetValue(key, defaultWaarde);
                  if (o != null)
                  {
                     // Convert.ToBoolean accepts "True" or "false" in any case; any other stored
                     // text throws FormatException to the caller.
                     waarde = Convert.ToBoolean(o);
                  }
               }
            }
            rk.Close();
         }
         return waarde;
      }
      private static int LeesUitRegister(string key, int defaultWaarde)
      {
         int waarde = defaultWaarde;
         RegistryKey rk = Registry.CurrentUser.OpenSubKey("DhTestProgrammaUI");
         if (rk != null)
         {
            using (RegistryKey sk1 = rk.OpenSubKey("Instellingen"))
            {
               if (sk1 != null)
               {
                  object o = sk1.GetValue(key, defaultWaarde);
                  if (o != null)
                  {
                     // A stored DWORD or numeric string converts; non-numeric text throws
                     // FormatException.
                     waarde = Convert.ToInt32(o);
                  }
               }
            }
            rk.Close();
         }
         return waarde;
      }
      #endregion
   }
}
