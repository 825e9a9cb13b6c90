/*
 * Holds constant strings for the DHG export command (name, a caption split over two lines by its
 * newline, tooltip, description and two action labels) plus the integer HelpLink.
 */
namespace RevitRalviTia
{
    public class ExportDhgConstanten
    {
        public const string  Name = "ExportNaarDhg";
        public const string  Tekst = "Export\nNaar DHG";
        public const string Tooltip = "Exporteert een Revit project naar DHG";
        public const string LongDescription = "Een Revit project opslaan naar het SyveNex Geometrie opslag indeling";
        public const int HelpLink = 1;

        public const string ExportName = "Start export";
        public const string InstellingenName = "Instellingen";

    }
}
