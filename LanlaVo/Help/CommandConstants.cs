/*
 * Fixed texts and a link number for a help command; the long description tells users to point at a
 * function and press F1.
 */
namespace LanlaVo.Help
{
   public class CommandConstants
   {
      public const string Name = "SOLRADEX Help";
      public const string Tooltip = "Help van SOLRADEX voor Revit";
      public const string LongDescription = @"Om direct de juiste helptekst voor een functie te openen: wijs met de muis een functie aan en klik op toets F1. De help wordt direct geopend op de juiste positie.";

      public const int HelpLink = 1;
   }
}
