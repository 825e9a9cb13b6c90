/*
 * Compile-time text for the parameter-structure command. NameEx is the single-line form of the
 * label, while Name, Hide and Show split it over two lines with "\n". The class also holds a Dutch
 * tooltip and long description and an integer help link value.
 */
namespace LanlaVo.SOLRADEXParameterstructuurVerbeteren {
  public class CommandConstants {
    public const string NameEx = "Parameterstructuur verbeteren";
    public const string Name = "Parameterstructuur\nverbeteren";
    public const string Hide = "Parameterstructuur\nverbeteren";
    public const string Show = "Parameterstructuur\nverbeteren";
    public const string Tooltip = "De SOLRADEX functie Parameterstructuur verbeteren zorgt voor een eenduidige structuur van de parameternamen van de Loadable Families in het actieve project.";
    public const string LongDescription = "De Families worden nagekeken op de consistentie van de benaming van de parameters. Alleen specifieke familyparameters worden bijgewerkt, Shared Parameters (waaronder de NLRS parameters) worden niet aangepast. Als het proces gereed is, is er een bestand beschikbaar met de registratie van de verwerkte aanpassingen. Ongedaan maken van alle wijzigingen kan via de Revit functie 'Ongedaan maken' (Undo).";
    public const int HelpLink = 1;
  }
}
