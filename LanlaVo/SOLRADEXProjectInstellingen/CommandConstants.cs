/*
 * Compile-time text for the project settings command: one two-line label for the name, hide and
 * show text, a Dutch tooltip and long description, and an integer help link value.
 */
namespace LanlaVo.SOLRADEXProjectInstellingen {
  public class CommandConstants {
    public const string Name = "Project\nInstellingen";
    public const string Hide = "Project\nInstellingen";
    public const string Show = "Project\nInstellingen";
    public const string Tooltip = "SOLRADEX Project Instellingen biedt de mogelijkheid om diverse schakelingen en aanpassingen te doen in het actieve project.";
    public const string LongDescription = "Onder andere is het mogelijk om Families voor annotatie over te halen van het SOLRADEX projectsjabloon. Families die al in het project aanwezig zijn worden niet overschreven. Lettertypes in te stellen, NLRS conversie te doen en gebruikersinstellingen op te geven.";
    public const int HelpLink = 26;
  }
}
