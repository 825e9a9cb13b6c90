/*
 * Text constants for the navigator's ribbon button. Name equals the item key "NavigatorDock" that
 * ApplicationCommand passes to GetRibbonItem. Show and Hide carry the same caption, matching the
 * fixed "Navigator" text set on the button in both states.
 */
namespace LanlaVo.Navigator
{
    public class CommandConstants
    {
        public const string Name = "NavigatorDock";
        public const string Hide = "Navigator";
        public const string Show = "Navigator";
        public const string Tooltip = "SOLRADEX Navigator toont een overzicht van alle views, tabellen, afdrukbladen en families in het project.";
        public const string LongDescription =
        "SOLRADEX Navigator vervangt vele functies van de Revit Project Browser. Via deze dialoog is het mogelijk om alle verschillende views te maken, op te zoeken en te tonen, en te beheren. De hoofdknoppen 3D, Plg, Aanz, Drsn en Det onthouden de laatste views voor elk viewtype. Bij het aanmaken worden automatisch de views voorzien van een naam en diverse parameters. De dialoog kan op dezelfde positie als de Project Browser worden geplaatst.";
        public const int HelpLink = 3;
    }
}
