/*
 * Reads the folder of definitions first, then asks for the property sets of the entity in args[1]
 * by rising index until id 0 comes back. Each set's properties are walked the same way, printing
 * type, unit and any enumeration values.
 */
using System;
using DhPSetReader;

namespace Examples
{
    /// <summary>PSet FOLDER ENTITY: the property sets of an IFC entity, read from a folder of PSD XML files.</summary>
    public static class PSet
    {
        public static void Run(string[] args)
        {
            PSetReader.ReadPSetDir(args[0]);
            int setId;
            for (int s = 0; (setId = PSetReader.GetPropertySet(args[1], s, out string naam, out _)) != 0; s++)
            {
                Console.WriteLine(naam);
                int eigId;
                for (int e = 0; (eigId = PSetReader.GetProperty(setId, e, out string eigenschap, out _)) != 0; e++)
                {
                    bool heeftEnum = PSetReader.GetPropertyDataType(eigId, out string type, out string eenheid);
                    Console.Write($"  {eigenschap}: {type} {eenheid}");
                    // Values are fetched by index until an empty string returns, and each value is
                    // requested twice: once for the test and once to print.
                    for (int i = 0; heeftEnum && PSetReader.GetPropertyDataTypeEnum(eigId, i) != ""; i++)
                        Console.Write(" " + PSetReader.GetPropertyDataTypeEnum(eigId, i));
                    Console.WriteLine();
                }
            }
        }
    }
}
