using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhGeometrie;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// One scale of a view definition: the definition's layers seen at that scale. Its name is
    /// the definition's name with the scale, e.g. "Gevel (1:50)".
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Naam}")]
    public class Invalshoek
    {
        public InvalshoekDefinitie Definitie { get; private set; }
        public int SchaalIndex { get; private set; }

        public Invalshoek(InvalshoekDefinitie definitie, int schaalIndex)
        {
            Definitie = definitie;
            SchaalIndex = schaalIndex;
        }

        public string Naam => $"{Definitie.Naam} ({DhGeSchaalSet.GeefSchaalNaam(SchaalIndex)})";

        public override string ToString() => Naam;
    }

    /// <summary>
    /// The view definitions of a data map: each file "*.invalshoek" in it holds one definition
    /// as InvalshoekDefinitie.Write gives it.
    /// </summary>
    public static class InvalshoekStorage
    {
        public const string Extensie = ".invalshoek";

        public static List<Invalshoek> LeesInvalshoeken(string dataMap)
        {
            if (string.IsNullOrEmpty(dataMap) || !Directory.Exists(dataMap))
                return new List<Invalshoek>();
            return Directory.GetFiles(dataMap, "*" + Extensie).OrderBy(pad => pad)
                .Select(pad => InvalshoekDefinitie.Read(File.ReadAllText(pad)))
                .SelectMany(definitie => definitie.GeefInvalshoeken()).ToList();
        }

        public static void SchrijfInvalshoek(string dataMap, InvalshoekDefinitie definitie)
        {
            File.WriteAllText(Path.Combine(dataMap, definitie.Naam + Extensie), definitie.Write());
        }
    }
}
