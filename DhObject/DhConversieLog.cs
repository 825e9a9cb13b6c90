/*
 * Keeps one shared append-mode log file, chosen by setting BestandsNaam, to which WriteLine adds
 * lines. Changing the name closes the old file with a stop marker and opens the new one with a
 * start marker. Writing while no file is open throws DhException with the line.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhObject
   {
   /// <summary>
   /// Interface naar logging-engine
   /// </summary>
   [ClassInterface(ClassInterfaceType.None)]
   public class DhConversieLog
      {
      private const string mKlasseNaam = "DhObject.DhConversieLog";

      private static TextWriter mLog = null;
      private static String mBestandsNaam = "";

      public static string BestandsNaam
         {
         get
            {
            return(mBestandsNaam);
            }
         set
            {
            // Assigning the current name again does nothing, so the file is not reopened or given
            // another start marker.
            if (value != BestandsNaam)
               {
               if (mLog != null)
                  {
                  mLog.WriteLine("----- Logging gestopt op " + DateTime.Now.ToString() + "-----");
                  mLog.Close();
                  mLog = null;
                  }

               mBestandsNaam = value;

               // An empty name only closes logging; mLog stays null, so later WriteLine calls
               // throw.
               if (BestandsNaam != "")
                  {
                  mLog = File.AppendText(BestandsNaam);
                  mLog.WriteLine("----- Logging gestart op " + DateTime.Now.ToString() + "-----");
                  }
               }
            }
         }

      static DhConversieLog()
         {}

      public static void WriteLine(string Line)
         {
         if (mLog == null)
            {
            throw new DhException(Line);
            }

         mLog.WriteLine(Line);
         // Flushing after each line puts every entry in the file even if it is never closed.
         mLog.Flush();
         }
      }
   }
