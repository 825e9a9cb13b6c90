/*
 * Compile-time text for the window-schedule command: one two-line label for the name, hide and
 * show text, a Dutch tooltip and long description, and an integer help link value.
 */
namespace LanlaVo.SOLRADEXMaakKozijnstaat {
  public class CommandConstants {
    public const string Name = "Maak\nKozijnstaat";
    public const string Hide = "Maak\nKozijnstaat";
    public const string Show = "Maak\nKozijnstaat";
    public const string Tooltip = "Maak een kozijnstaat van alle aanwezige kozijnen in het project.";
    public const string LongDescription = "Alle kozijnen en deurkozijnen van een gekozen projectfase worden geplaatst, of herschikt, in de aangegeven projectfase. Standaard wordt hiervoor projectfase 'Renvooi' gekozen indien beschikbaar. Als er een aanzicht en/of plattegrond view 'Kozijnstaat' beschikbaar is dan worden hierin de labels (Tags) geplaatst.";
    public const int HelpLink = 55;
  }
}
