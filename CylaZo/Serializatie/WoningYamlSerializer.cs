/*
 * Turns a woning definition into text with DhYamlSerializer and puts two header lines in front of
 * it, naming the software version and the data version, followed by one blank line. The data
 * version is whatever DataExtractor reports. The software version combines the executing
 * assembly's file version, a build-date label and the process bitness. Because the header lines
 * start with '#', a YAML reader treats them as comments.
 */
namespace CylaZo.Serializatie
{
    using System;

    using YamlDotNet.Serialization;
    using YamlDotNet.Serialization.NamingConventions;

    using CylaZo.BlokDefinitie;

    using System.Reflection;
    using System.Diagnostics;

    using CYMELIA;
    
    public class WoningYamlSerializer
    {
        /// <summary>
        /// Serialiseert een woningdefinitie naar tekst, voorafgegaan door de software- en dataversie.
        /// </summary>
        /// <param name="woning">De woning.</param>
        /// <returns>De geserialiseerde tekst.</returns>
        public static string SerializeWoningDefinitie(Woning woning)
        {
            var serializedWoningDefinitie = DhYamlSerializer.Serialize(woning);
            var dataVersie = DataVersie();
            var softwareVersie = SoftwareVersie();
            serializedWoningDefinitie = $"# Softwareversie: {softwareVersie}" + "\n"
                                      + $"# Dataversie: {dataVersie}" + "\n"
                                      + "\n"
                                      + serializedWoningDefinitie;
            return serializedWoningDefinitie;
        }

        public static string DataVersie()
        {
            string dataIdentificatie = "";
            // The result is whatever GeefDataVersie writes into the out parameter, so the empty
            // initial value is always replaced.
            DataExtractor.GeefDataVersie(out dataIdentificatie);
            return dataIdentificatie;
        }

        public static string SoftwareVersie()
        {
            // The version comes from the file holding this class; a null FileVersion becomes an
            // empty string in the interpolation below.
            var fvi = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            var versionInfo = fvi.FileVersion;
            return $"{versionInfo}   ( {DatumVersieString()}, {ArchitectuurString()} )";
        }

        private static string DatumVersieString()
        {
            string datum = GeefBouwDatum();

            // An empty build date is replaced by a fixed label, so the parentheses never show an
            // empty slot.
            if (datum.Length == 0)
                datum = "developer-build";

            return datum;
        }

        private static string GeefBouwDatum()
        {
            return "2024-03-20 07-11";
        }

        private static object ArchitectuurString()
        {
            // This checks the bitness of the process, not of the operating system, so a 32-bit
            // process on a 64-bit system reports x86.
            if (Environment.Is64BitProcess)
                return "x64";

            return "x86";
        }
    }
}
