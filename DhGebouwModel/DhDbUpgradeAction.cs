/*
 * Chooses a database upgrade action from marker text files in the database folder: Niet_Upgraden,
 * Zacht_Upgraden or Geheel_Upgraden. A single marker selects its action, and no marker yields the
 * caller's default. Conflicting markers log an error and fall back to not upgrading.
 */
using System;
using Common.Logging;
using System.IO;
using DhDbData;

namespace DhGebouwModel
{
    public class DhDbUpgradeAction
    {
        private static readonly ILog m_Logger = LogManager.GetLogger<DhDbUpgradeAction>();

        private static Boolean MarkerExists(String databasepad, String name)
        {
            // For name Zacht_Upgraden this checks databasepad combined with Zacht_Upgraden.txt.
            String filenaamMarker = Path.Combine(databasepad, name+".txt");
            return File.Exists(filenaamMarker);
        }

        public static DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie GetUpgradeStatus(String databasepad, DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie defaultUpgradeActie = DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden)
        {
            Boolean niet = MarkerExists(databasepad, "Niet_Upgraden");
            Boolean zacht = MarkerExists(databasepad, "Zacht_Upgraden");
            Boolean heel = MarkerExists(databasepad, "Geheel_Upgraden");
            // Any two markers, including all three, count as a conflict; for example Niet and
            // Geheel together return NietUpgraden after logging, not GeheelUpgraden.
            if ((niet && zacht) || (niet && heel) || (zacht && heel))
            {
                m_Logger.ErrorFormat("Meerdere upgrade indicatie bestanden gevonden, terugval op niet");
                return DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden;
            }
            else if (niet)
            {
                return DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden;
            }
            else if (zacht)
            {
                return DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.ZachtUpgraden;
            }
            else if (heel)
            {
                return DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden;
            }
            else
            {
                // No marker present, so the argument decides, which is NietUpgraden when it is
                // omitted.
                return defaultUpgradeActie;
            }
        }
    }
}
