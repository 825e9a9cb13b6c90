using System;
using System.IO;
using System.Linq;
using AlroVik;
using Autodesk.Revit.DB;
using LorsaLin;
using SharedParameters;
using ZenneZo;

namespace Examples
{
    /// <summary>
    /// Eigenschappen PROJECT FAMILIE.rfa OBJECT.xml [PARAMETERS.txt]: opens PROJECT in the Revit host, loads
    /// FAMILIE.rfa, reads the Dh object's properties from OBJECT.xml (the BIM data of a Dh object: Eigenschappen,
    /// groups, Eigenschap Naam/Waarde/WaardeType/Eenheid) as its byte array, and writes them into the family as
    /// the upgrade of families does (ImportNaarDh.VerwerkEigenschappen in one transaction), named by the mapping
    /// list, shared ones from the BCB file PARAMETERS.txt. Lists the properties read and the family's parameters
    /// with the values of its current type.
    /// </summary>
    public static class Eigenschappen
    {
        public static void Run(string[] args)
        {
            var host = new RevitHost();
            Autodesk.Revit.DB.Document doc = host.Open(args[0]);
            if (args.Length > 3) SharedParamConfig.Default.BCBSharedParamFolder = Path.GetFullPath(args[3]);
            Family fam;
            using (var t = new Transaction(doc, "Familie laden")) { t.Start(); doc.LoadFamily(Path.GetFullPath(args[1]), out fam); t.Commit(); }

            var bim = new DhByteArray();
            bim.AddRange(File.ReadAllBytes(args[2]));
            var eigenschappen = new EigenschapVanDh(bim).Eigenschappen;
            foreach (EigenschapDh e in eigenschappen) Console.WriteLine("eigenschap " + e.Naam + " = " + e.Waarde + " " + e.Eenheid + " (" + e.WaardeType + ")");

            Autodesk.Revit.DB.Document famDoc = doc.EditFamily(fam);
            DBBTransaction.Create(famDoc, "Eigenschappen verwerken");
            DBBTransaction.Start();
            ImportNaarDh.VerwerkEigenschappen(doc, famDoc, eigenschappen, true, true, null, BuiltInCategory.INVALID);
            DBBTransaction.Commit();

            FamilyManager fm = famDoc.FamilyManager;
            foreach (FamilyParameter p in fm.GetParameters())
                Console.WriteLine("parameter " + p.Definition.Name + (p.IsShared ? " (gedeeld)" : "") + (p.IsInstance ? " instantie" : " type") + " " + p.Definition.ParameterType
                    + " = " + Utils.FamilyParamValueString(famDoc, fm.CurrentType, p, true) + (string.IsNullOrEmpty(p.Formula) ? "" : " formule " + p.Formula));
        }
    }
}
