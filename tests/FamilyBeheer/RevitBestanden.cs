/*
 * Writes the inputs of the Revit helper tests into a new temp folder: a project text file opened
 * through RevitHost, family files in a Families subfolder, and a shared parameter file. It also
 * runs an action inside a committed transaction. Map has to come first, because Familie writes
 * into the Families subfolder that only Map creates.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Examples;

namespace FamilyBeheerTests
{
    /// <summary> Stand-in files of the Revit helper tests: a project, families, a shared parameter file, in a new temp folder. </summary>
    static class RevitBestanden
    {
        public static string Map()
        {
            // The GUID in "N" form gives every call its own folder, so tests never see each
            // other's files.
            string map = Path.Combine(Path.GetTempPath(), "familiebeheer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(map, "Families"));
            return map;
        }

        public static Document Project(string map, RevitHost host = null)
        {
            string pad = Path.Combine(map, "project.txt");
            // One level, the wall type Buitenwand, and one wall that refers to both by name.
            File.WriteAllLines(pad, new[] { "niveau; Begane grond; 0", "wandtype; Buitenwand; 300", "wand; Begane grond; Buitenwand; 0,0; 6000,0; 2700" });
            // With no host given, a new RevitHost opens the file.
            return (host ?? new RevitHost()).Open(pad);
        }

        public static string Familie(string map, string naam, string categorie, params string[] typen)
        {
            string pad = Path.Combine(map, "Families", naam + ".rfa");
            // Every type gets Breedte=900 whatever its name, and an existing file of the same name
            // is overwritten; for example, Familie(map, "Deur", "OST_Doors", "900x2100") writes
            // one type line.
            File.WriteAllText(pad, "#revit-standin family\ncategorie; " + categorie + "\nparameter; Breedte; Length; 0\n" + string.Concat(Array.ConvertAll(typen, t => "type; " + t + "; Breedte=900\n")));
            return pad;
        }

        /// <summary> The BCB shared parameter file: group BCB with NAAM:TYPE definitions. </summary>
        public static string Parameters(string map, params string[] definities)
        {
            string pad = Path.Combine(map, "BCB_master_shared_parameters.txt");
            // Each definition is split at ':' into name and type, so "Dagmaat:LENGTH" becomes a
            // tab-separated PARAM line with a new GUID, under the one group BCB.
            File.WriteAllText(pad, "GROUP\t1\tBCB\n" + string.Concat(Array.ConvertAll(definities, d => "PARAM\t" + Guid.NewGuid() + "\t" + d.Split(':')[0] + "\t" + d.Split(':')[1] + "\t1\t1\t\n")));
            return pad;
        }

        public static void InTransactie(Document doc, Action doe)
        {
            // Commit is reached only when the action returns normally; if it throws, the using
            // block disposes the transaction without committing it.
            using (var t = new Transaction(doc, "test")) { t.Start(); doe(); t.Commit(); }
        }
    }
}
