/*
 * Compile-time text for the NLRS conversion command: one two-line label (the "\n" breaks it over
 * two lines) used for the name, hide and show text, a Dutch tooltip and long description, and an
 * integer help link value.
 */
namespace LanlaVo.ASDNLRSConversie {
  public class CommandConstants {
    public const string Name = "NLRS\nConversie";
    public const string Hide = "NLRS\nConversie";
    public const string Show = "NLRS\nConversie";
    public const string Tooltip = "SOLRADEX NLRS Conversie controleert en repareert de Families in het actieve project of Family conform de NLRS specificaties.";
    public const string LongDescription = "De Families worden nagekeken op eigenschappen en Familynaam toepassing. Ook de NL-SfB codering wordt nagelopen. Als de conversie gereed is, is er een bestand beschikbaar met de registratie van de verwerkte aanpassingen. Ongedaan maken van alle wijzigingen kan via de Revit functie 'Ongedaan maken' (Undo).";
    public const int HelpLink = 62;
  }
}
