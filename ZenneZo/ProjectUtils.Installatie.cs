using System.Diagnostics;
using System.IO;

namespace ZenneZo
{
    public static partial class ProjectUtils
    {
        /// <summary>
        /// De map waarin Revit van de gegeven versie staat, als die niet op de standaardplek staat: de add-ins draaien in
        /// Revit zelf en vragen naar de versie van hun eigen document, dus dat is de map van het lopende programma.
        /// </summary>
        public static string GetRevitInstallLocation(string product, string versie) =>
            Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
    }
}
