using System;
using System.Linq;
using System.Reflection;
using ValleZa;

namespace Examples
{
    /// <summary>
    /// DhDbModel VERSIE...: prints the stored data model of each version (vHuidig, v03, v04) from the
    /// resource, and for vHuidig also checks it against the model that MaakHdhDatamodel builds.
    /// </summary>
    public static class DhDbModel
    {
        public static void Run(string[] args)
        {
            // DhDbDataModelResourceLezer is internal to the library; it is reached as its callers would.
            MethodInfo lees = typeof(DhDbDataModel).Assembly.GetType("ValleZa.DhDbDataModelResourceLezer").GetMethod("Lees");
            foreach (string a in args)
            {
                var versie = (DhDbDataModelVersies)Enum.Parse(typeof(DhDbDataModelVersies), a);
                string model = (string)lees.Invoke(null, new object[] { versie });
                Console.WriteLine("== " + versie + ": " + (string.IsNullOrEmpty(model) ? "(geen model)" : model.Split('\n').Count(r => r != "") + " tabellen"));
                Console.Write(model);
                if (versie != DhDbDataModelVersies.vHuidig) continue;
                foreach (DhDbTabel t in DhDbDataModel.MaakHdhDatamodel().Tabellen)
                {
                    string regel = t.Naam + ": " + string.Join(", ", t.Velden.Select(v => v.Naam));
                    if (!model.Contains(regel + "\n")) Console.WriteLine("anders in MaakHdhDatamodel: " + regel);
                }
            }
        }
    }
}
