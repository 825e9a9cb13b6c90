/*
 * Dummy test that passes the fixed address 42, rather than allocated memory, to
 * Marshal.StructureToPtr, so that the harness's survival of a fatal crash in a test can be
 * observed; true is returned only if that call comes back.
 */
using System;

namespace DhTestProgramma
{
   class DhTestCrash : DhDummyTestRoutine
   {
      public override string TestNaam
      {
         get { return "Dummy Crash Test"; }
      }

      public override string AanspreekPersoon
      {
         get { return "Sander Mulder"; }
      }

      public override string HelpTekst()
      {
         return "Deze test is een Dummy Crash test. Gebruikt om te zien of het test programma fatale diepe crashes kan overleven";
      }

      public override bool StartTest()
      {
         IntPtr ptr = new IntPtr(42);
         System.Runtime.InteropServices.Marshal.StructureToPtr(42, ptr, true);
         return true;
      }
   }
}
