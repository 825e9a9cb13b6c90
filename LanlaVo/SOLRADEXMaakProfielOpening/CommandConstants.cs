/*
 * Compile-time text for the profile-opening command: one two-line label for the name, hide and
 * show text, a Dutch tooltip and long description, and an integer help link value.
 */
namespace LanlaVo.SOLRADEXMaakProfielOpening {
  public class CommandConstants {
    public const string Name = "Maak Profiel\nOpening";
    public const string Hide = "Maak Profiel\nOpening";
    public const string Show = "Maak Profiel\nOpening";
    public const string Tooltip = "Maak een 3D profiel opening (void) op basis van een getekende 2D arcering (Filled Region).";
    public const string LongDescription = "De mogelijkheid wordt gegeven om een filled region te selecteren en daarvan lijnvormige opening (void) te maken en te plaatsen. Gebruik het Revit 'Cut'-commando om de opening effectief te maken op de gewenste elementen.";
    public const int HelpLink = 58;
  }
}
