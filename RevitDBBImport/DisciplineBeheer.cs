/*
 * Checks whether any enabled user setting matches one of the requested disciplines, comparing
 * setting names against the discipline strings case-insensitively.
 */
using System;
using System.Collections;
using System.Configuration;

namespace RevitDBBImport
{
    public static class DisciplineBeheer
    {
        public static bool IsGevraagdeDiscipline(string[] Disciplines)
        {
            bool IsPerDiscipline = false;

            IEnumerator enumerator = UserConfig.Default.Properties.GetEnumerator();
            enumerator.Reset();

            while (enumerator.MoveNext())
            {
                SettingsProperty property = enumerator.Current as SettingsProperty;
                Type valueType = property.PropertyType;

                // Every user setting must hold a bool or this cast throws; only settings set to
                // true are compared.
                if ((bool)UserConfig.Default[property.Name])
                {
                    foreach (string discipline in Disciplines)
                    {
                        // Matching is by substring, so an enabled setting named Bouw matches the
                        // discipline bouwkunde-A. Without any match the method returns false.
                        if (discipline.ToUpper().Contains(property.Name.ToUpper()))
                        {
                            return true;
                        }
                    }
                }
            }

            return IsPerDiscipline;
        }
    }
}
