/*
 * Compile-time text for the profile command: one two-line label, a Dutch tooltip and long
 * description, and an integer help link value.
 */
namespace LanlaVo.SOLRADEXMaakProfiel {
  public class CommandConstants {
    public const string Name = "Maak\nProfiel";
    public const string Hide = "Maak\nProfiel";
    public const string Show = "Maak\nProfiel";
    public const string Tooltip = "Maak een 3D profiel vorm op basis van een getekende 2D arcering (Filled Region).";
    public const string LongDescription = "De mogelijkheid wordt gegeven om een filled region te selecteren en daarvan een selectie van verschillende families en system families te maken en te plaatsen.";
    public const int HelpLink = 57;
  }
}
