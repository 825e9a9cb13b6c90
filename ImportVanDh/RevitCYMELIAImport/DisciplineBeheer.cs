/*
 * Decides whether any of the given discipline strings matches a settings property that is switched
 * on.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using DhRevitAlgemeen;
using System.Configuration;
using ImportVanDh;
using ZenneZo;

namespace RevitCYMELIAImport
{
    public static class DisciplineBeheer
    {
        /// <summary>
        /// For each settings property whose value is true, a discipline matches when its
        /// upper-cased text contains the upper-cased property name. For example, a true property
        /// Bouw matches STRUCTUUR_BOUW_1. Every property must hold a bool, or the cast throws.
        /// </summary>
        public static Boolean IsGevraagdeDiscipline(string[] Disciplines, SettingsBase Settings)
        {
            bool resultaatDisc = false;
            System.Collections.IEnumerator myEnumerator = Settings.Properties.GetEnumerator();
            myEnumerator.Reset();
            while (myEnumerator.MoveNext())
            {

                SettingsProperty property = myEnumerator.Current as SettingsProperty;
                if ((bool)Settings[property.Name])
                {
                    foreach (string D in Disciplines)
                        if (D.ToUpper().Contains(property.Name.ToUpper()))
                        {
                            return true;
                        }
                }
            }
            return resultaatDisc;
        }
    }
}
