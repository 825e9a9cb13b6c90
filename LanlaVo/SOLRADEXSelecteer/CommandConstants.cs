/*
 * Compile-time text for the mirrored-element selection command: one two-line label, a Dutch
 * tooltip and long description, and an integer help link value.
 */
namespace LanlaVo.SOLRADEXSelecteer {
  public class CommandConstants {
    public const string Name = "Selecteer\nGespiegelde";
    public const string Hide = "Selecteer\nGespiegelde";
    public const string Show = "Selecteer\nGespiegelde";
    public const string Tooltip = "Selecteer gespiegelde elementen in dit project.";
    public const string LongDescription = "De mogelijkheid wordt gegeven om alle gespiegelde elementen in dit project geselecteerd te maken. Een filtering van de elementen kan daarna met de Revit functie Filter.";
    public const int HelpLink = 61;
  }
}
